/*
 * A drop target that reparents the dragged tag only while it is empty. It sets the tag's Origin to
 * ManagmentManager's SquadList on every drop with a tag, even when the slot is already occupied.
 */
using UnityEngine;
using Call911.General;
using Call911.Managers;
using UnityEngine.EventSystems;

using UnityEngine.UI;
using UnityEngine.Events;
using Call911.GameLogic;
using Call911.Assets;
public class PolicemanSlotResources : MonoBehaviour, IDropHandler {

	public GameObject item
	{
		get
		{
			if(this.transform.childCount > 0) return this.transform.GetChild(0).gameObject;
			else return null;
		}
	}

	public void OnDrop(PointerEventData eventData)
	{


		if (!item && DragHandeler.instance.tagBeingDragged != null) {

			DragHandeler.instance.tagBeingDragged.transform.SetParent (this.transform);

		}
		if (DragHandeler.instance.tagBeingDragged != null) {
			DragHandeler.instance.tagBeingDragged.Origin = ManagmentManager.instance.SquadList;
		}
	}
}
