/*
 * Describes one kind of buyable equipment: a localized name and description, an icon, damage, fire
 * speed, a category string and a bonus. Buying it creates an EquipmentInstance, puts it in the
 * current level's unassigned pool and adds a management label for it. The icon is not serialized,
 * and getSprite loads it again.
 */
using System.Xml.Serialization;
using Call911.General;
using UnityEngine;


namespace Call911.GameLogic
{
    [System.Serializable]
    public class EquipmentType : GameLogicObject
    {
        public string id;
        public string name;
        public string description;

        [XmlIgnore]
        [System.NonSerialized]
        public Sprite icon;

        //stats
        public int damage;
        /// <summary>
        /// A damage above zero is what makes an instance count as a weapon.
        /// </summary>
        public float fireSpeed;

        public string type;
        public string bonus = "none";

        public EquipmentType() { }

        public EquipmentType(string id, string type, int price, string bonus = "none", int damage = 0, float fireSpeed = 1)
        {
            this.id = id;

            this.damage = damage;
            this.fireSpeed = fireSpeed;
            this.price = price;
            this.type = type;
            this.bonus = bonus;

            // The name and description come from localization keys built from the id, so each id
            // needs matching entries.
            this.name = LocalizationEditor.LEManager.Get("management.equipment.name." + id);
            this.description = LocalizationEditor.LEManager.Get("management.equipment.description." + id);

            // Falls back to the default icon when no sprite exists under Icons/Equipment/ plus the
            // id.
            this.icon = Resources.Load<Sprite>("Icons/Equipment/" + id);
            if (icon == null)
            {
                this.icon = Resources.Load<Sprite>("Icons/Equipment/default");
            }
        }

        public override void buyThisType()
        {
            EquipmentInstance instance = new EquipmentInstance(this);
            Managers.GameManager.instance.levelData.unassignedEquipent.Add(instance);

            Managers.ManagmentManager.instance.addEquipmentLabelForTag(instance);
        }

        public override Sprite getSprite()
        {
            // Reloads the sprite named after the id; without one, the icon set before (the
            // constructor's default) stays.
            Sprite sprite = Resources.Load<Sprite>("Icons/Equipment/" + id);
            if (sprite != null)
                this.icon = sprite;
            return icon;
        }

        public override string getName() { return name; }

        public override string getTooltip()
        {
            // The empty, fire and medical categories each add a localized line after the
            // uppercased description. Any other value, null included, returns the description
            // alone.
            if (type == string.Empty)
            {
                return description.ToUpper() + '\n' + LocalizationEditor.LEManager.Get("management.equipment.description.universalEquipment");
            }
            else if (type == "fire")
            {
                return description.ToUpper() + '\n' + LocalizationEditor.LEManager.Get("management.fire.equipment.description");
            }
            else if (type == "medical")
            {
                return description.ToUpper() + '\n' + LocalizationEditor.LEManager.Get("management.med.equipment.description");
            }
            return description.ToUpper();
        }
    }
}
