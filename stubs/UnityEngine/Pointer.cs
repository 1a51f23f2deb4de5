// Part of the stand-in for the Unity engine: the host's pointer actions (click, drag and drop, typing).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        private static GameObject lastPress;
        private static float lastPressTime;
        private static int clicks;

        /// <summary>
        /// A click on an active object. Pointer-up and click each go to the nearest object, the
        /// given one or a parent, with an enabled handler of that kind (Button and Toggle handle
        /// clicks). Returns whether any handler got it.
        /// </summary>
        public static bool Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy)
            {
                return false;
            }
            GameObject press = HandlerOf<IPointerClickHandler>(go);
            // As in Unity, a click on the same object within 0.3 s (unscaled) counts on.
            clicks = press != null && press == lastPress && Time.unscaledTime - lastPressTime < 0.3f ? clicks + 1 : 1;
            lastPress = press;
            lastPressTime = Time.unscaledTime;
            PointerEventData data = new PointerEventData { clickCount = clicks };
            bool up = Deliver<IPointerUpHandler>(HandlerOf<IPointerUpHandler>(go), h => h.OnPointerUp(data));
            return Deliver<IPointerClickHandler>(press, h => h.OnPointerClick(data)) || up;
        }

        /// <summary>
        /// Drags the nearest object (from or a parent) with a drag handler, as Unity does: begin
        /// drag on it, the pointer moved onto to and drag, the 2D triggers between the dragged
        /// object and to, drop on the nearest drop handler at to, then end drag. Returns false
        /// when there is nothing to drag.
        /// </summary>
        public static bool Drag(GameObject from, GameObject to)
        {
            GameObject dragged = from != null && from.activeInHierarchy ? HandlerOf<IDragHandler>(from) : null;
            if (dragged == null)
            {
                return false;
            }
            bool over = to != null && to.activeInHierarchy;
            PointerEventData data = new PointerEventData { pointerDrag = dragged };
            Deliver<IBeginDragHandler>(dragged, h => h.OnBeginDrag(data));
            if (over)
            {
                SetMouse(to.transform.position);
            }
            Deliver<IDragHandler>(dragged, h => h.OnDrag(data));
            if (over)
            {
                Carried(dragged, to);
                Deliver<IDropHandler>(HandlerOf<IDropHandler>(to), h => h.OnDrop(data));
            }
            Deliver<IEndDragHandler>(dragged, h => h.OnEndDrag(data));
            return true;
        }

        /// <summary>
        /// Types the text into the object's InputField and ends the edit (onEndEdit).
        /// </summary>
        public static bool SetInput(GameObject go, string text)
        {
            InputField field = go != null ? go.GetComponent<InputField>() : null;
            if (field == null || !field.isActiveAndEnabled || !field.interactable)
            {
                return false;
            }
            field.text = text;
            field.ActivateInputField();
            field.DeactivateInputField();
            return true;
        }

        private static List<T> HandlersOn<T>(GameObject go) where T : class, IEventSystemHandler
        {
            List<T> found = new List<T>();
            foreach (T h in go.GetComponents<T>())
            {
                if (!(h is Behaviour b) || b.isActiveAndEnabled)
                {
                    found.Add(h);
                }
            }
            return found;
        }

        private static GameObject HandlerOf<T>(GameObject go) where T : class, IEventSystemHandler
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (HandlersOn<T>(t.gameObject).Count > 0)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        private static bool Deliver<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
        {
            if (go == null)
            {
                return false;
            }
            List<T> handlers = HandlersOn<T>(go);
            foreach (T h in handlers)
            {
                try
                {
                    call(h);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0;
        }
    }
}
