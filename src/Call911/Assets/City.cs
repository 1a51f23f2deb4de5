namespace Call911.Assets
{
    using System.Collections;
    using System.IO;
    using Call911.GameLogic;
    using Call911.General;
    using Call911.Managers;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    /// <summary>
    /// A city's card on the campaign screen: its name and description, whether it is locked,
    /// whether its map is downloaded and whether it has a save; it is named from its map once that
    /// is downloaded. Clicking an unlocked card opens the city in the career mode shown.
    /// </summary>
    public class City : MonoBehaviour, IPointerClickHandler
    {
        public string cityId;
        public string cityName;
        public bool singleCareerMode;
        public Text description;
        public Scenario scenario;
        public GameObject lockImage;
        public GameObject saveInfo;
        public GameObject downloadInfo;

        private bool locked;

        void Start()
        {
            CityButton button = GetComponent<CityButton>();
            button.cityId = cityId;
            button.setName(File.Exists(Application.persistentDataPath + "/Maps/" + cityId + ".xml") ? GameContent.instance.getLocalizedName(cityId) : cityName);
        }

        public void lockImg()
        {
            locked = true;
            lockImage.SetActive(true);
        }

        public void unlockImg()
        {
            locked = false;
            lockImage.SetActive(false);
        }

        /// <summary>
        /// Marks a city whose map is not yet in Maps/.
        /// </summary>
        public void checkiIfDownloaded()
        {
            downloadInfo.SetActive(!File.Exists(Application.persistentDataPath + "/Maps/" + cityId + ".xml"));
        }

        /// <summary>
        /// Marks a city with a save in the career mode shown.
        /// </summary>
        public void CheckSaves()
        {
            string path = singleCareerMode ? PlayerProfileManager.oneCityLastSave(cityId)
                : Application.persistentDataPath + (LevelData.careerMode == CareerModes.DAILYROUTINE ? "/Career/" : "/Stories/") + cityId + ".xml";
            saveInfo.SetActive(File.Exists(path));
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!locked)
                StartCoroutine(open());
        }

        /// <summary>
        /// Fetches the city's map if it is missing, then opens the city (only with its map); a
        /// campaign card opens its scenario's hand-built level.
        /// </summary>
        private IEnumerator open()
        {
            yield return StartCoroutine(MapDownloader.instance.checkMaps(cityId, cityName));
            checkiIfDownloaded();
            if (downloadInfo.activeSelf)
                yield break;
            Preferences.cityID = cityId;
            Preferences.currentScenario = scenario;
            LevelData.isCareer = true;
            yield return StartCoroutine(TipManager.instance.levelLoadCoroutine());
        }
    }
}
