/*
 * A shop entry whose Buy button purchases the object held by the tag under its "Slot" child. When
 * canBuy allows, a purchase deducts the price and calls buyThisType. Team-member entries are then
 * destroyed, while other entries stay for repeat purchases.
 */
using UnityEngine;
using UnityEngine.UI;
using Call911.General;
using Call911.Managers;
using Call911.GameLogic;
public class ShopLabel : MonoBehaviour {

	public GameLogicObject gameLogicObject;
	// Use this for initialization
	void Start () {

		// Assumes the tag is the first child of "Slot". The object is read once, in Start.
		Transform tr = this.transform.Find ("Slot").GetChild (0);

		this.transform.Find ("Buy").GetComponent<Button>().onClick.AddListener(buyThis);
		gameLogicObject = tr.GetComponent<DragableTag> ().gameLogicObject;

	}

	private void buyThis(){
		
		if (Singleton<ManagmentManager>.instance.canBuy(this.gameLogicObject))
		{
			Singleton<ManagmentManager>.instance.subtractAmount (gameLogicObject.price);
			gameLogicObject.buyThisType ();
			if (gameLogicObject.GetType ().IsSubclassOf (typeof(TeamMember))) {
				Destroy (this.gameObject);
			}
        }
        
		
	}
}
