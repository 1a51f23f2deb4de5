/*
 * The vehicle slot of a squad panel. An owned PoliceVehicleInstance is placed directly. A
 * PoliceVehicleType goes through confirmPurchase and a popup before buyByDrag charges the price,
 * builds an instance and a coloured tag, and places it. Placement assigns the vehicle to the squad
 * and rebuilds the member rows to match the vehicle's seat count.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Call911.General;
using Call911.Managers;

using UnityEngine.UI;
using UnityEngine.Events;
using Call911.GameLogic;
using Call911.Assets;

public class SlotVehicleSquad : Slot
{
	public SquadPanel squadPanel;

	public override GameObject item
	{
		get
		{
			// The slot is treated as empty with up to three children, so only a fourth child marks
			// it occupied.
			if(this.transform.childCount > 3) return this.transform.GetChild(0).gameObject;
			else return null;
		}
	}
	public void addEmptySlot(Transform parent)
	{
		
		GameObject emptySlot=Singleton<PrefabsDatabase>.instance.Spawn("EmptyPolicemanSlotsPanel");
		emptySlot.transform.SetParent (parent);

	}
	public override void OnDrop(PointerEventData eventData){
		DragableTag dTag = DragHandeler.instance.tagBeingDragged;
		
		if (dTag && !item) {
			if (dTag.gameLogicObject.GetType () == typeof(PoliceVehicleInstance)) {

				dropToSlot (dTag, dTag.gameLogicObject as PoliceVehicleInstance);



			} else if (dTag.gameLogicObject.GetType () == typeof(PoliceVehicleType)) {

				PoliceVehicleType pvt= dTag.gameLogicObject as PoliceVehicleType;
				Singleton<ManagmentManager>.instance.confirmPurchase (() => {
					Singleton<PopUpManager>.instance.displayPopUp (Singleton<PopUpManager>.instance.replaceValues ("popup.message.buyResource", pvt.name, pvt.price.ToString ()), () => {
						buyByDrag (pvt);
					},null);
				});

			}
					
		}
	}
	//Ejecuta la logica para comprar
	public override void buyByDrag(GameLogicObject glo){

		base.buyByDrag (glo);
		PoliceVehicleType pvt = glo as PoliceVehicleType;
		PoliceVehicleInstance pvi = new PoliceVehicleInstance(pvt);

		DragableTag dTag = ManagmentManager.instance.CreateTag (pvi);
		
		// The tag colour comes from UnitsColors, keyed by the vehicle type's type string.
		dTag.GetComponent<Image> ().color= Call911.General.Singleton<UnitsColors>.instance.getColor(pvt.type);
		dropToSlot(dTag, pvi);




	}

	public override void dropToSlot(DragableTag dragableTag, GameLogicObject glo){
		
		base.dropToSlot (dragableTag, glo);


		squadPanel.policeSquad.assignVehicle (glo as PoliceVehicleInstance);
		addSeats (Singleton<GameContent>.instance.getVehicleTypeById(glo.ofTypeId).teammembersSeats);

	}


	public void addSeats(int membersSeats)
	{
		
		Transform parent = squadPanel.policemanLabels;
		
		int memberCount = squadPanel.policeSquad.members.Count;
		//Destroy the slots that are not the original
		foreach (Transform item in parent.transform) {
			// Rows that contain a PolicemanSlot_1/DragableTagPoliceman child are kept. Unity
			// defers Destroy to the end of the frame, so the old rows still exist while the new
			// ones are added.
			if(!item.Find("PolicemanSlot_1/DragableTagPoliceman")){
				Destroy(item.gameObject);
			}

		}
		// With 2 members and 3 seats, one member slot (i=2) and one empty slot (i=3) are added.
		// With 2 members and 1 seat, the else branch adds 4-2=2 empty slots. With more than 4
		// seats, no empty slots are added.
		if (memberCount <= membersSeats) {
			for (int i = memberCount; i < membersSeats; i++) {
				Singleton<ManagmentManager>.instance.spawnMemberSlot (parent, squadPanel.policeSquad);
			}
			for(int i = membersSeats; i<4; i++)
			{
				addEmptySlot (parent);
			}

		} else {
			
			for (int i = 0; i < 4-memberCount; i++) {
				addEmptySlot (parent);
			}
		}
	


	}
}
