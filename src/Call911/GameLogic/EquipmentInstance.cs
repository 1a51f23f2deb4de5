/*
 * Wraps one owned piece of equipment. It points at a shared EquipmentType and at whoever it is
 * assigned to, and it passes stat, sprite and tooltip requests on to that type. Only the type id
 * lasts through saving, and the type reference is rebuilt from that id when needed. The squad and
 * policeman links are skipped by both XML and [Serializable]-based serialization.
 */
using System.Xml.Serialization;
using Call911.General;
using UnityEngine;

namespace Call911.GameLogic
{
    [System.Serializable]
    public class EquipmentInstance : GameLogicObject
    {
        [XmlIgnore]
        public EquipmentType ofType;

        [XmlIgnore]
        [System.NonSerialized]
        public PoliceSquad assignedTo;

        [XmlIgnore]
        [System.NonSerialized]
        public TeamMember assignedToPoliceman;

        public EquipmentInstance() { }

        public EquipmentInstance(EquipmentType type)
        {
            this.ofType = type;
            // The id is kept next to the reference so the type can be looked up again after
            // loading, when ofType is empty.
            this.ofTypeId = type.id;
        }

        public override Sprite getSprite()
        {
            if (this.ofType == null)
            {
                this.ofType = GameContent.instance.getEquipmentTypeById(this.ofTypeId);
            }
            // The shared type reloads its sprite and keeps its default icon when none exists
            // under the id.
            return ofType.getSprite();
        }

        public void unassignEquipPol() { assignedToPoliceman.unassingEquipmentFromPoliceman(this); }

        public float getTimeToShoot() { return ofType.fireSpeed; }

        public bool isWeapon()
        {
            if (ofType == null) return false;
            return ofType.damage > 0;
        }

        public int getDamage() { return ofType.damage; }

        public override string getTooltip()
        {
            // Weapon stats appear only while a policeman holds the item, and fire speed is shown
            // as shots per second: fireSpeed 0.3 gives 1/0.3 rounded to 3.33/s.
            if (this.assignedToPoliceman != null)
            {
                string tooltip = ofType.name;

                if (ofType.damage > 0 && ofType.fireSpeed > 0)
                {
                    tooltip += "\n\n" + LocalizationEditor.LEManager.Get("Management.EquipmentLabel.Damage").Replace("{1}", ofType.damage.ToString()) + '\n' +
                    LocalizationEditor.LEManager.Get("Management.EquipmentLabel.FireSpeed").Replace("{1}", System.Math.Round((double)(1f / ofType.fireSpeed), 2).ToString() + "/s");
                }
                return tooltip + '\n' + '\n' + ofType.getTooltip();
            }
            else
            {
                return ofType.getTooltip();
            }
        }
    }
}
