// Part of the stand-in for the Unity engine: pointer handler interfaces, event data, EventTrigger.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface IDropHandler : IEventSystemHandler
    {
        void OnDrop(PointerEventData eventData);
    }

    public abstract class AbstractEventData
    {
    }

    public class BaseEventData : AbstractEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        /// <summary>
        /// 2 for the second click on the same object within 0.3 seconds, and so on.
        /// </summary>
        public int clickCount { get; set; }

        /// <summary>
        /// The object being dragged (the one that handles the drag).
        /// </summary>
        public GameObject pointerDrag { get; set; }
    }

    /// <summary>
    /// Only six types exist here, while Unity's EventTriggerType also has PointerEnter,
    /// PointerExit, PointerDown, Scroll, Select and others and numbers its members differently
    /// (PointerUp is 3 there and 0 here), so a type stored as an int maps to a different one.
    /// </summary>
    public enum EventTriggerType
    {
        PointerUp,
        PointerClick,
        Drag,
        Drop,
        BeginDrag,
        EndDrag
    }

    /// <summary>
    /// Runs the callbacks of its entries whose eventID matches the pointer event it receives.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler
    {
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers { get; set; } = new List<Entry>();

        private void Run(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry entry in triggers.ToArray())
            {
                if (entry.eventID == id)
                {
                    entry.callback.Invoke(eventData);
                }
            }
        }

        public void OnPointerUp(PointerEventData eventData) => Run(EventTriggerType.PointerUp, eventData);

        public void OnPointerClick(PointerEventData eventData) => Run(EventTriggerType.PointerClick, eventData);

        public void OnBeginDrag(PointerEventData eventData) => Run(EventTriggerType.BeginDrag, eventData);

        public void OnDrag(PointerEventData eventData) => Run(EventTriggerType.Drag, eventData);

        public void OnEndDrag(PointerEventData eventData) => Run(EventTriggerType.EndDrag, eventData);

        public void OnDrop(PointerEventData eventData) => Run(EventTriggerType.Drop, eventData);
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }
    }
}
