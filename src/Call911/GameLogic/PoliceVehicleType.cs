namespace Call911.GameLogic
{
    using Call911.Managers;
    using UnityEngine;

    /// <summary>
    /// A kind of vehicle, read from vehicleTypes2 by GameContent.loadVehicles. type is the service
    /// ("police", "medical", "fire", "army"), terrain "ground" or "air"; bonus lists the work codes
    /// (e.g. "INJURED", "SEARCH") the vehicle helps its crew with.
    /// </summary>
    public class PoliceVehicleType : GameLogicObject
    {
        public string id;
        public string name;
        public string description;
        public string type;
        public string dlc;
        public string terrain;
        public string icon;
        public Sprite iconSprite;
        public Sprite iconSpriteBlack;
        public float armour;
        public int criminalsSeats;
        public int teammembersSeats;
        public int placesInjuried;
        public int maxInTeam;
        public float maxSpeed;
        public float acceleration;
        public float speedModif;
        public float visibility;
        public bool patrols;
        public string bonus;
        public int upkeep;

        public string getBuff()
        {
            return bonus;
        }

        public override string getName()
        {
            return name;
        }

        public override string getTooltip()
        {
            return description;
        }

        public override Sprite getSprite()
        {
            return iconSprite;
        }

        /// <summary>
        /// Adds a new vehicle of this type to the level, in a squad of its own without crew.
        /// </summary>
        public override void buyThisType()
        {
            GameManager.instance.levelData.buyVehicle(this);
        }
    }
}
