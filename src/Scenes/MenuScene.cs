namespace Scenes
{
    using System;
    using Call911.Assets;
    using Call911.GameLogic;
    using Call911.General;
    using Call911.Loaders;
    using Call911.Managers;
    using LocalizationEditor;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// The "Menu" scene: the campaign screen with a card per city and the career mode buttons, the
    /// options and language list, the detected cities, the achievements window, the version line,
    /// the background camera and the console.
    /// </summary>
    public class MenuScene : SceneBuilder
    {
        public static void Build()
        {
            Transform scene = Holder("Menu");

            GameObject camera = Obj(scene, "Main Camera", typeof(Camera), typeof(MainCamera));
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0f, 1f, -40f);
            Obj(scene, "Background", typeof(BcgControll), typeof(BoxCollider)).GetComponent<BoxCollider>().size = new Vector3(20f, 20f, 1f);

            GameObject managers = Obj(scene, "Managers", typeof(PreferencesEdit), typeof(WorkShopTest), typeof(GameContent), typeof(PrefabsDatabase),
                typeof(MapDownloader), typeof(ScenarioManager), typeof(Screenshoter), typeof(Launcher), typeof(PlayerLoader));

            Transform canvas = Ui(scene, "Canvas", typeof(Canvas), typeof(GUIMenuManager)).transform;
            GUIMenuManager menu = canvas.GetComponent<GUIMenuManager>();

            CityWindow cities = Ui(canvas, "CityWindow", typeof(ScrollRect), typeof(CityWindow)).GetComponent<CityWindow>();
            ((RectTransform)cities.transform).sizeDelta = new Vector2(800f, 600f);
            RectTransform regular = (RectTransform)Ui(cities.transform, "RegularCareerCities").transform;
            RectTransform single = (RectTransform)Ui(cities.transform, "SingleCities").transform;
            // Only the regular career container starts shown. It is also the one wired as
            // activeContainer and given to the scroll rect as content below, so all three must
            // name the same container.
            single.gameObject.SetActive(false);
            Wire(cities, ("scrollRect", cities.GetComponent<ScrollRect>()), ("regularCareerCities", regular), ("singleCitiesContainer", single),
                ("activeContainer", regular), ("prevButton", Button(cities.transform, "PrevButton", "<")), ("nextButton", Button(cities.transform, "NextButton", ">")));
            // The scroll rect starts on the regular career cities, matching activeContainer above.
            cities.GetComponent<ScrollRect>().content = regular;
            Transform modes = Ui(canvas, "CareerModes").transform;
            // One button per CareerModes value, named and labelled by the value's name.
            foreach (CareerModes mode in Enum.GetValues(typeof(CareerModes)))
            {
                // Since C# 5 each foreach pass has its own mode variable, so every listener passes
                // its own value to chooseMode.
                Button(modes, mode.ToString(), mode.ToString()).onClick.AddListener(() => menu.chooseMode(mode));
            }

            Ui(canvas, "Version", typeof(Text), typeof(VersionDisplay));

            Button play = Button(canvas, "PlayButton");
            // Passing true lets GetComponentInChildren also find a Text on an inactive child.
            play.GetComponentInChildren<Text>(true).gameObject.AddComponent<LELocalize>();

            Transform options = Ui(canvas, "Options", typeof(OptionsWindow)).transform;
            Wire(Button(canvas, "OptionsButton", "Options", typeof(MenuButton)).GetComponent<MenuButton>(), ("window", options));
            Toggle tutorial = Ui<Toggle>(options, "TutorialToggle");
            Label(tutorial.transform, "Label", "Tutorial");
            Transform languages = Ui(options, "Languages", typeof(LanguagePanel)).transform;
            Wire(Button(options, "LanguageButton", "Language", typeof(MenuButton)).GetComponent<MenuButton>(), ("window", languages));
            // The current language label sits in the options window, but the list goes inside the
            // Languages panel that LanguageButton is wired to.
            Wire(options.GetComponent<OptionsWindow>(), ("actualLanguage", Label(options, "ActualLanguage")), ("languageList", Ui(languages, "List")));
            // The inner panel and the options window are switched off only after their children
            // are built and wired, so the menu opens with both closed.
            languages.gameObject.SetActive(false);
            options.gameObject.SetActive(false);

            Transform achievementsWindow = Ui(canvas, "Achievements").transform;
            Transform badges = Ui(achievementsWindow, "BadgesGrid").transform;
            Button hideAchievements = Button(achievementsWindow, "Close", "X");
            achievementsWindow.gameObject.SetActive(false);
            Button showAchievements = Button(canvas, "AchievementsButton", "Achievements");

            // citiesList gets the same regular career container the city window starts on.
            Wire(menu, ("cityWindow", cities), ("options", options), ("citiesList", regular), ("playButton", play), ("tutorialToggle", tutorial),
                ("detectedCitiesList", Ui(canvas, "DetectedCities")));
            // The pop-ups get their own canvas under the scene root, not under the menu canvas.
            PopUps(scene);

            managers.AddComponent<PlayerProfileManager>();
            // AchievementManager is wired to the achievements window, its grid and both of its
            // buttons, so it is added only after they are built.
            Wire(managers.AddComponent<AchievementManager>(), ("badgesGrid", badges), ("achievementsWindow", achievementsWindow),
                ("achievementButton", showAchievements), ("hideAchievWindow", hideAchievements));

            Console(scene);
            Open(scene);
        }

        /// <summary>
        /// The pop-up window with its message and OK and Cancel buttons, and the loading screen
        /// with its tip, both closed.
        /// </summary>
        internal static void PopUps(Transform scene)
        {
            // PopUpManager and TipManager share one object, and each is wired to its own panel
            // under it.
            Transform popUps = Ui(scene, "PopUps", typeof(Canvas), typeof(PopUpManager), typeof(TipManager)).transform;
            Transform popUp = Ui(popUps, "PopUp").transform;
            Transform alert = Ui(popUp, "AlertPanel", typeof(Image)).transform;
            Wire(popUps.GetComponent<PopUpManager>(), ("popUp", popUp), ("alertPanel", alert), ("message", Label(alert, "Message")),
                ("okButton", Button(alert, "OK", "OK")), ("cancelButton", Button(alert, "Cancel", "Cancel")));
            Transform loader = Ui(popUps, "Loader", typeof(Image)).transform;
            Wire(popUps.GetComponent<TipManager>(), ("loader", loader), ("loaderText", Label(loader, "LoaderText")), ("tipText", Label(loader, "Tip")));
            // Both panels are closed only after wiring, so the managers hold references to objects
            // that start inactive.
            popUp.gameObject.SetActive(false);
            loader.gameObject.SetActive(false);
        }

        /// <summary>
        /// The developer console, closed: BackQuote opens it, Return submits its input.
        /// </summary>
        internal static void Console(Transform scene)
        {
            ConsoleManager console = Obj(scene, "Console", typeof(ConsoleManager)).GetComponent<ConsoleManager>();
            Transform canvas = Ui(console.transform, "Canvas", typeof(Canvas)).transform;
            Transform panel = Ui(canvas, "ConsolePanel").transform;
            Transform input = Ui(panel, "InputPanel").transform;
            Field(input, "InputField");
            Button(input, "Button", "Submit");
            Label(Ui(Ui(panel, "TextField").transform, "Image", typeof(Image)).transform, "Message");
            // Only the panel is closed. The Console object stays active, so ConsoleManager keeps
            // getting its per-frame messages while the console is hidden.
            panel.gameObject.SetActive(false);
            Wire(console, ("consolePanel", panel));
        }
    }
}
