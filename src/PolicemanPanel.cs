/*
 * Holds the team member shown in a panel. assignEquip stores equipment dropped on either slot in
 * that member's matching field and links the equipment back to the member.
 */
using UnityEngine;
using UnityEngine.Events;
using Call911.GameLogic;
using Call911.General;

public class PolicemanPanel : MonoBehaviour {

	public TeamMember policeman;
	public PolicemanSlot memberSlot;
	public PolicemanEquipSlot equipSlot1;
	public PolicemanEquipSlot equipSlot2;
	// Use this for initialization
	void Start () {
		
	}
	public void fillFor(TeamMember pman){
		policeman = pman;

	}

	internal void assignEquip(EquipmentInstance equipInstance, PolicemanEquipSlot policemanEquipSlot)
	{
		if (policemanEquipSlot==equipSlot1)
		{
			policeman.equipment1 = equipInstance;
		}
		else if (policemanEquipSlot==equipSlot2){
			policeman.equipment2 = equipInstance;
		}
		
        equipInstance.assignedToPoliceman = policeman;

    }
}
