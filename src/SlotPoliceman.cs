/*
 * Behaves like Slot.OnDrop. The dragged tag is reparented only when there is no child, and its
 * Origin becomes SquadList whenever a tag is being dragged.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Call911.General;
using Call911.Managers;
public class SlotPoliceman : MonoBehaviour, IDropHandler
{


	public GameObject item
	{
		get
		{
			if(this.transform.childCount > 0) return this.transform.GetChild(0).gameObject;
			else return null;
		}
	}
	public void OnDrop(PointerEventData eventData){

		if (!item && DragHandeler.instance.tagBeingDragged != null) {
		
			DragHandeler.instance.tagBeingDragged.transform.SetParent(this.transform);

		}
		if (DragHandeler.instance.tagBeingDragged != null) {
			DragHandeler.instance.tagBeingDragged.Origin = ManagmentManager.instance.SquadList;
		}
	
	}
}
