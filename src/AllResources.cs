/*
 * Turns drops onto the resources area into purchase requests. A dropped vehicle or equipment type,
 * or a team member dragged from the recruitment window, goes to ManagmentManager.confirmPurchase.
 * Its callback shows a priced popup, and accepting that popup calls buyByDragToResources.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Call911.GameLogic;
using Call911.Managers;
using Call911.General;

public class AllResources : MonoBehaviour, IDropHandler {

    public void OnDrop(PointerEventData eventData)
    {
        // Unity's object test makes an unassigned or destroyed tag count as no drag, so a stray
        // drop does nothing.
        if (Singleton<DragHandeler>.instance.tagBeingDragged)
        {
            GameLogicObject glo = Singleton<DragHandeler>.instance.tagBeingDragged.gameLogicObject;
            // This is an exact type match, so a subclass of PoliceVehicleType or EquipmentType
            // falls through to the next test, which accepts only strict TeamMember subclasses
            // dragged from PolicemanRec.
            if (glo.GetType() == typeof(PoliceVehicleType) || glo.GetType() == typeof(EquipmentType))
            {
                Singleton<ManagmentManager>.instance.confirmPurchase(() =>
                {
                    Singleton<PopUpManager>.instance.displayPopUp(
                                Singleton<PopUpManager>.instance.replaceValues("popup.message.buyResource", glo.getName(), glo.price.ToString()),
                                () =>
                                {
                                    Singleton<ManagmentManager>.instance.buyByDragToResources(glo);
                                },
                                null);       
                });                
            }//creating new policemen for recruitment window
            else if (glo.GetType().IsSubclassOf(typeof(TeamMember)) && Singleton<DragHandeler>.instance.tagBeingDragged.Origin == Singleton<ManagmentManager>.instance.PolicemanRec)
            {
                Singleton<ManagmentManager>.instance.confirmPurchase(() =>
                {
                    Singleton<PopUpManager>.instance.displayPopUp(
                            Singleton<PopUpManager>.instance.replaceValues("popup.message.recruit", glo.getName(), glo.price.ToString()),
                            () =>
                            {
                                Singleton<ManagmentManager>.instance.buyByDragToResources(glo);
                            },
                            () =>
                            {
                                // Declining the recruit popup hands glo to returnShopMember.
                                Singleton<ManagmentManager>.instance.returnShopMember(glo);
                            });
                });                
                // The dragged tag object is destroyed as soon as confirmPurchase returns, without
                // waiting for the popup's answer.
                GameObject.Destroy(Singleton<DragHandeler>.instance.tagBeingDragged.gameObject);
            }
        }
    }
}
