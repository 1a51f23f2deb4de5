// Part of the stand-in for the Unity engine: UnityEvent and its listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Listeners added from code, called in order. One that throws is logged and the next runs;
    /// one whose target object was destroyed is skipped, as in Unity.
    /// </summary>
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> calls = new List<Delegate>();

        public void RemoveAllListeners() => calls.Clear();

        protected void Add(Delegate call)
        {
            if (call != null)
            {
                calls.Add(call);
            }
        }

        protected void Each<T>(Action<T> run) where T : Delegate
        {
            foreach (T call in calls.ToArray())
            {
                if (call.Target is UnityEngine.Object target && target == null)
                {
                    continue;
                }
                try
                {
                    run(call);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);

        public void Invoke() => Each<UnityAction>(call => call());
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);

        public void Invoke(T0 arg0) => Each<UnityAction<T0>>(call => call(arg0));
    }
}
