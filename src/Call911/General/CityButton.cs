namespace Call911.General
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// A city's name on a menu card, renamed when the language changes.
    /// </summary>
    public class CityButton : MonoBehaviour
    {
        public string cityId;
        public string cityName;
        public Sprite citySprite;
        public Text nameText;

        public void setName(string name)
        {
            cityName = name;
            nameText.text = name;
        }
    }
}
