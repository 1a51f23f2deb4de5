namespace Call911.Managers
{
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Call911.Assets;
    using Call911.GameLogic;
    using Call911.General;
    using LocalizationEditor;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// The menu: its windows, the career modes and their cards (CityWindow), the play button, the
    /// options with the tutorial switch and the language list, and the detected cities.
    /// </summary>
    public class GUIMenuManager : Singleton<GUIMenuManager>
    {
        public CityWindow cityWindow;
        public OptionsWindow options;
        public Transform citiesList;
        public Button playButton;
        public Toggle tutorialToggle;
        public Transform detectedCitiesList;

        /// <summary>
        /// The menu opens on the career mode last chosen. Its cards are made when the profile is
        /// loaded (in the Start pass), so they are set up a frame later.
        /// </summary>
        IEnumerator Start()
        {
            tutorialToggle.onValueChanged.AddListener(v =>
            {
                Preferences.showTutorial = v;
                PlayerPrefs.SetInt("showTutorial", v ? 1 : 0);
            });
            setTutorialToggle();
            addListenerAndTitle(Preferences.showTutorial ? "Menu.button.startTutorial" : "Menu.button.play");
            if (Preferences.searchTowns)
                StartCoroutine(listDetectedCities());
            yield return null;
            cityWindow.CheckMode();
            if (Preferences.preloadImages)
                StartCoroutine(preloadAll());
            if (ScenarioManager.canShowUnlockedCity)
            {
                ScenarioManager.canShowUnlockedCity = false;
                PopUpManager.instance.displayPopUp(LEManager.Get("popup.message.cityUnlocked"));
            }
        }

        /// <summary>
        /// Opens a closed window and closes an open one.
        /// </summary>
        public void changeStateWindow(GameObject window)
        {
            window.SetActive(!window.activeSelf);
        }

        /// <summary>
        /// A career mode button: the mode's cards show.
        /// </summary>
        public void chooseMode(CareerModes mode)
        {
            LevelData.careerMode = mode;
            cityWindow.CheckMode();
        }

        /// <summary>
        /// The regular campaign cards describe their city.
        /// </summary>
        public void setCityDescription()
        {
            foreach (Transform card in cityWindow.regularCareerCities)
            {
                City city = card.GetComponent<City>();
                string key = "career.citydesc." + city.cityId;
                city.description.GetComponent<LELocalize>().localized_string_key = key;
                city.description.text = LEManager.Get(key);
            }
        }

        /// <summary>
        /// The play button opens the chosen city as a free game; its title is the key's text.
        /// </summary>
        public void addListenerAndTitle(string titleKey)
        {
            Text title = playButton.GetComponentInChildren<Text>();
            title.GetComponent<LELocalize>().localized_string_key = titleKey;
            title.text = LEManager.Get(titleKey);
            playButton.onClick.RemoveAllListeners();
            playButton.onClick.AddListener(() => StartCoroutine(play(Preferences.cityID)));
        }

        /// <summary>
        /// Fetches the city's map if it is missing, then opens the city (only with its map), named
        /// from its map when that is there.
        /// </summary>
        private IEnumerator play(string cityId)
        {
            string map = Application.persistentDataPath + "/Maps/" + cityId + ".xml";
            yield return StartCoroutine(MapDownloader.instance.checkMaps(cityId, File.Exists(map) ? GameContent.instance.getLocalizedName(cityId) : cityId));
            if (!File.Exists(map))
                yield break;
            LevelData.isCareer = false;
            Preferences.currentScenario = null;
            yield return StartCoroutine(TipManager.instance.levelLoadCoroutine());
        }

        public void setTutorialToggle()
        {
            tutorialToggle.isOn = Preferences.showTutorial;
        }

        /// <summary>
        /// Fetches the maps of the campaign's cities that are not downloaded yet, one a frame.
        /// </summary>
        public IEnumerator preloadAll()
        {
            foreach (Scenario city in PlayerProfileManager.profileInstance.campaign.levelList)
            {
                if (!File.Exists(Application.persistentDataPath + "/Maps/" + city.cityId + ".xml"))
                    MapDownloader.instance.downloadCity(city.cityId);
                yield return null;
            }
        }

        /// <summary>
        /// A tag for each city that the content server's translator names; choosing one makes it
        /// the chosen city.
        /// </summary>
        private IEnumerator listDetectedCities()
        {
            WWW www = new WWW(MapDownloader.instance.serverUrl + "translator.txt");
            yield return www;
            foreach (string line in www.text.Split('\n'))
            {
                string[] pair = line.Trim().Split(';');
                if (pair.Length != 2)
                    continue;
                GameObject tag = PrefabsDatabase.instance.Spawn("DetectedCityTag");
                tag.transform.SetParent(detectedCitiesList, false);
                tag.GetComponent<DetectedCityTag>().cityName = pair[0];
                tag.GetComponentInChildren<Text>().text = pair[0];
            }
        }

        /// <summary>
        /// A button in the language list for each language file.
        /// </summary>
        public void GetLanguages()
        {
            foreach (string file in allLanguageFiles())
            {
                GameObject button = PrefabsDatabase.instance.Spawn("LanguageButton");
                button.transform.SetParent(options.languageList.transform, false);
                button.GetComponent<LanguageButton>().initalize(file);
            }
        }

        /// <summary>
        /// The language files: the game's own (StreamingAssets/Languages), the player's
        /// (StreamingAssets/CustomLanguages) and, once the workshop is read, the subscribed ones.
        /// </summary>
        public static List<string> allLanguageFiles()
        {
            List<string> files = languageFiles(Application.streamingAssetsPath + "/Languages");
            files.AddRange(languageFiles(Application.streamingAssetsPath + "/CustomLanguages"));
            if (WorkShopTest.instance)
                files.AddRange(WorkShopTest.instance.languageFiles);
            return files;
        }

        private static List<string> languageFiles(string folder)
        {
            if (!Directory.Exists(folder))
                return new List<string>();
            return Directory.GetFiles(folder, "*.txt").OrderBy(x => x).ToList();
        }
    }
}
