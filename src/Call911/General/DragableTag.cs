namespace Call911.General
{
    using Call911.GameLogic;
    using Call911.Managers;
    using UnityEngine;
    using UnityEngine.EventSystems;

    /// <summary>
    /// A draggable label of a vehicle, piece of equipment, crew member or shop item on the
    /// management screen. Origin tells where it belongs: the recruits list (PolicemanRec) or the
    /// player's own (SquadList). Drop targets read it from DragHandeler while it is dragged.
    /// </summary>
    public class DragableTag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public GameLogicObject gameLogicObject;
        public GameObject Origin;

        private bool lifted;

        /// <summary>
        /// Only tags of the management screen are dragged (not those of the duty summary).
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            lifted = transform.IsChildOf(ManagmentManager.instance.transform);
            if (!lifted)
                return;
            DragHandeler.instance.tagBeingDragged = this;
            ManagmentManager.instance.liftTag(this);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (lifted)
                transform.position = Input.mousePosition;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (!lifted)
                return;
            lifted = false;
            DragHandeler.instance.tagBeingDragged = null;
            ManagmentManager.instance.dropTag(this);
        }
    }
}
