/*
 * A base drop slot. OnDrop reparents a dragged tag while the slot is empty and marks the tag's
 * origin as SquadList on any drop. Subclasses override item, OnDrop, buyByDrag and dropToSlot,
 * calling the base versions to charge the price and to reparent and mark the tag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Call911.General;
using Call911.Managers;
using Call911.GameLogic;
using UnityEngine.UI;
using UnityEngine.Events;
public class Slot : MonoBehaviour,IDropHandler
{	
	public GameObject counter;
	public virtual GameObject item
	{
		get
		{
			if(this.transform.childCount > 0) return this.transform.GetChild(0).gameObject;
			else return null;
		}
	}
	public virtual void OnDrop(PointerEventData eventData){
		if (!item && DragHandeler.instance.tagBeingDragged != null) {
			DragHandeler.instance.tagBeingDragged.transform.SetParent (this.transform);
		}
		if (DragHandeler.instance.tagBeingDragged != null) {
			DragHandeler.instance.tagBeingDragged.Origin = ManagmentManager.instance.SquadList;
		}
	}

	public virtual void buyByDrag(GameLogicObject glo)
	{

		Singleton<ManagmentManager>.instance.subtractAmount (glo.price);
		
	}

	public virtual void dropToSlot(DragableTag dragableTag, GameLogicObject glo){

		// Passing false keeps the tag's local layout relative to the slot rather than its world
		// position.
		dragableTag.transform.SetParent(this.transform,false);
		dragableTag.Origin=ManagmentManager.instance.SquadList;

	}

}
