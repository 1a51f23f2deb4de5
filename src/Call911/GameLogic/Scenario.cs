namespace Call911.GameLogic
{
    using System.Xml.Serialization;
    using Call911.Assets;

    /// <summary>
    /// A campaign city of the player's profile. It starts locked; the menu card showing it is not
    /// saved, and unlocks with it.
    /// </summary>
    public class Scenario
    {
        public string cityName;
        public string cityId;
        public bool locked = true;

        [XmlIgnore]
        public City menuUIelement;

        public Scenario()
        {
        }

        public Scenario(string cityName, string cityId)
        {
            this.cityName = cityName;
            this.cityId = cityId;
        }

        public void unlock()
        {
            locked = false;
            if (menuUIelement != null)
                menuUIelement.unlockImg();
        }
    }
}
