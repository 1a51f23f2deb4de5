/*
 * A vehicle the player owns, linking a shared vehicle type to the squad it is assigned to. Only
 * ofTypeId is serialized; getSprite restores ofType from it through GameContent, while getTooltip
 * and getMaintenance expect ofType to be set already.
 */
using Call911.Managers;
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace Call911.GameLogic
{
    [Serializable]
    public class PoliceVehicleInstance : GameLogicObject
    {
        [NonSerialized]
        [XmlIgnore]
        public PoliceVehicleType ofType;

        [NonSerialized]
        [XmlIgnore]
        public PoliceSquad assignedTo;

        /// <summary>
        /// Lets XmlSerializer create instances; ofType stays null until getSprite resolves it.
        /// </summary>
        public PoliceVehicleInstance()
        {
        }

        public PoliceVehicleInstance(PoliceVehicleType type)
        {
            this.ofType = type;
            this.ofTypeId = type.id;
        }

        public override Sprite getSprite()
        {
            if (this.ofType == null)
                this.ofType = GameContent.instance.getVehicleTypeById(this.ofTypeId);

            // Loads the icon from Resources on every call and caches it on the shared type.
            this.ofType.iconSprite = Resources.Load<Sprite>("Icons/Teams/" + this.ofType.icon);

            return this.ofType.iconSprite;
        }

        /// <summary>
        /// Requires a current squad; the squad removes the vehicle before the link is cleared.
        /// </summary>
        public void unassignThis()
        {
            this.assignedTo.unassignVehicle(this);
            this.assignedTo = null;
        }

        public override string getTooltip()
        {
            if (this.assignedTo != null)
            {
                int places;
                // Medical vehicles show their places for the injured, all others their seats for
                // criminals.
                if (this.ofType.type == "medical")
                    places = this.ofType.placesInjuried;
                else
                    places = this.ofType.criminalsSeats;

                string result = this.ofType.name;
                result += "\n\n" + LocalizationEditor.LEManager.Get("management.vehiclelabel.speed").Replace("{1}", ((int)this.assignedTo.getMaxSpeed()).ToString())
                                 + "\n" + LocalizationEditor.LEManager.Get("management.vehiclelabel.crew").Replace("{1}", this.ofType.teammembersSeats.ToString())
                                 + "\n" + LocalizationEditor.LEManager.Get("management.vehiclelabel.places").Replace("{1}", places.ToString())
                                 + "\n" + LocalizationEditor.LEManager.Get("management.vehiclelabel.maintenance").Replace("{1}", this.getMaintenance().ToString());
                return result + "\n\n" + this.ofType.getTooltip();
            }
            return this.ofType.getTooltip();
        }

        internal int getMaintenance()
        {
            // Integer division: a price of 2550 gives 25.
            return this.ofType.price / 100;
        }
    }
}
