/*
 * Turns drops onto this area into sell or dismiss prompts. A dragged tag qualifies when its object
 * says it can be sold and its Origin is not ManagmentManager.instance.PolicemanRec. Team members
 * get a dismissal prompt. Vehicles and equipment are resolved to their type and offered at half
 * that type's price. sell adds the amount to level cash and refreshes the cash button.
 */
using UnityEngine;
using Call911.General;
using Call911.Managers;
using Call911.GameLogic;
using UnityEngine.EventSystems;
using LocalizationEditor;
using UnityEngine.UI;
using UnityEngine.Events;

public class Market : MonoBehaviour, IDropHandler
{

    public void OnDrop(PointerEventData eventData)
    {
        
        if (DragHandeler.instance.tagBeingDragged != null && DragHandeler.instance.tagBeingDragged.gameLogicObject.canSell() && DragHandeler.instance.tagBeingDragged.Origin != ManagmentManager.instance.PolicemanRec)
        {
            GameLogicObject objectToSell=DragHandeler.instance.tagBeingDragged.gameLogicObject;
            // IsSubclassOf is false for TeamMember itself, so only objects of a type derived from
            // it take the dismissal branch.
            if (objectToSell.GetType().IsSubclassOf(typeof(TeamMember)))
            {
                Singleton<PopUpManager>.instance.displayPopUp(LEManager.Get("popup.message.dismissMember").Replace("{1}", objectToSell.getName()), () =>
                {
                    ManagmentManager.instance.removeEquipmentsFromMember(objectToSell as TeamMember);
                }, () => {
                    ManagmentManager.instance.addUnassignedMember(objectToSell as TeamMember);
                });
            }
            else
            {

                // These are exact type checks. An instance is swapped for the type looked up by
                // its ofTypeId, so the name and price shown come from the type.
                if (objectToSell.GetType() == typeof(PoliceVehicleInstance))
                {
                    objectToSell = Singleton<GameContent>.instance.getVehicleTypeById(objectToSell.ofTypeId);
                }
                else if (objectToSell.GetType()==typeof(EquipmentInstance))
                {
                    objectToSell = Singleton<GameContent>.instance.getEquipmentTypeById(objectToSell.ofTypeId);
                }

                // Integer division truncates, so a price of 75 yields 37.
                int price = objectToSell.price/2;

                Singleton<PopUpManager>.instance.displayPopUp(Singleton<PopUpManager>.instance.replaceValues("popup.message.sellResource", objectToSell.getName(), price.ToString()), () =>
                {
                sell(price);
                    
                }, ()=> {
                    objectToSell.buyThisType();
                });


            }
            // This is set right after the popup is requested, not from its callbacks, and it
            // applies to dismissals too.
            Singleton<PopUpManager>.instance.showSaleWindow = true;
        }


    }

    public void sell(int price)
    {
        Singleton<GameManager>.instance.levelData.cash += price;
        // The button is refreshed with the new total so the display matches levelData.
        Singleton<ManagmentManager>.instance.setCashButton(Singleton<GameManager>.instance.levelData.cash);


    }


}
