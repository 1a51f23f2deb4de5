/*
 * Keeps one live instance of each subclass in a static field. Awake makes the newest component the
 * instance, destroys the GameObject of any earlier one, then calls InitializeSingleton for
 * subclass setup. OnDestroy clears the field only if it still points at this object, so destroying
 * a replaced duplicate leaves the live instance in place.
 */
namespace Call911.General
{
    using System.Xml.Serialization;
    using UnityEngine;

    public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        [XmlIgnore]
        public static T instance;

        protected Singleton()
        {
        }

        //getInstance() for CTors etc
        public static T getInstance()
        {
            if (instance == null)
            {
                Debug.LogError("UNINITIALIZED ACESSS");
            }
            return instance;
        }

        /// <summary>
        /// DestroyImmediate removes the earlier instance's whole GameObject at once, along with any
        /// other components on it.
        /// </summary>
        protected Singleton<T> InstanceCheck(Singleton<T> instanceCheck)
        {
            if (instanceCheck != null && instanceCheck != this)
            {
                DestroyImmediate(instanceCheck.gameObject);
            }
            return this;
        }

        protected virtual void Awake()
        {
            instance = InstanceCheck(instance) as T;
            InitializeSingleton();
        }

        protected virtual void InitializeSingleton()
        {
        }

        protected void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }
    }
}
