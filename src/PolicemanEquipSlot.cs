/*
 * An equipment slot on a policeman panel that accepts dragged equipment. An owned
 * EquipmentInstance is placed directly. An EquipmentType first goes through confirmPurchase and a
 * popup, and then buyByDrag charges the price, builds an instance and tag, and places it. Both
 * paths require checkType to accept the equipment's type. Placement hands the equipment to
 * PolicemanPanel.assignEquip.
 */
using UnityEngine;
using Call911.Managers;
using Call911.General;
using Call911.Assets;
using Call911.GameLogic;
using UnityEngine.EventSystems;
using LocalizationEditor;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
public class PolicemanEquipSlot : Slot {
	public PolicemanPanel policemanPanel;

	public override GameObject item
	{
		get
		{
			// The slot counts as occupied only with two or more children. dropToSlot moves a
			// placed tag to index 0, so that tag is the child returned.
			if(this.transform.childCount > 1) return this.transform.GetChild(0).gameObject;
			else return null;
		}
	}

	public override void OnDrop(PointerEventData eventData){
		
		DragableTag dTag = DragHandeler.instance.tagBeingDragged;

		if (dTag&&!item) {
			// When checkType fails, it shows an incorrect-type popup itself, so a rejected drop
			// still gives feedback.
			if (dTag.gameLogicObject.GetType () == typeof(EquipmentInstance) && checkType(Singleton<GameContent>.instance.getEquipmentTypeById(dTag.gameLogicObject.ofTypeId).type)) {
				EquipmentInstance eq = dTag.gameLogicObject as EquipmentInstance;
				//Aqui llega cuado es manipulacion de objetos vivos
				dropToSlot (dTag, eq);


			} else if (dTag.gameLogicObject.GetType () == typeof(EquipmentType) && checkType(((EquipmentType)dTag.gameLogicObject).type)) {
				EquipmentType equipType = dTag.gameLogicObject as EquipmentType;
				Singleton<ManagmentManager>.instance.confirmPurchase (() => {
					Singleton<PopUpManager>.instance.displayPopUp (Singleton<PopUpManager>.instance.replaceValues ("popup.message.buyResource", equipType.name.ToLower (), equipType.price.ToString ()), () => {

						buyByDrag (equipType);

					}, null);
				});



			} 

		}

	}
	public override void dropToSlot(DragableTag dragableTag, GameLogicObject glo){

		base.dropToSlot (dragableTag, glo);

		dragableTag.transform.SetAsFirstSibling();

		// Hides the tag's "xframe" child while the tag sits in this slot.
		dragableTag.transform.FindChild ("xframe").gameObject.SetActive (false);

		policemanPanel.assignEquip (glo as EquipmentInstance,this);


	}
	public override void buyByDrag(GameLogicObject glo){

		base.buyByDrag (glo);

		// A fresh instance is built from the bought type and given its own tag, then placed the
		// same way as a dragged instance.
		EquipmentInstance eq = new EquipmentInstance (glo as EquipmentType);
		DragableTag dtag = ManagmentManager.instance.CreateTag (eq);
		dropToSlot (dtag, eq);



	}

	/// <summary>
	/// Passes when the equipment type equals the policeman's type or equals string.Empty. With no
	/// policeman set, it always fails and shows the popup.
	/// </summary>
	public bool checkType(string equipType){

		if (policemanPanel.policeman != null) {
			if(equipType==policemanPanel.policeman.type || equipType==string.Empty){
				return true;
			}
		}
		Singleton<PopUpManager>.instance.displayPopUp (LEManager.Get("popup.message.incorrectType"), null);
		return false;
	}



}
