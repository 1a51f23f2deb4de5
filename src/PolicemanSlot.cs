/*
 * A drop target that, only while it has no child, reparents the dragged tag under itself and
 * resets the tag's scale to one, leaving Origin untouched.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Call911.General;
using Call911.Managers;
public class PolicemanSlot : MonoBehaviour, IDropHandler {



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

			DragHandeler.instance.tagBeingDragged.transform.SetParent (this.transform);
			DragHandeler.instance.tagBeingDragged.transform.localScale = Vector3.one;
		}
	}
}
