/*
 * Builds the Game scene from code. Build creates every object under one holder, adds its
 * components, and hands each component the objects it refers to through Wire, as pairs of a field
 * name and an object. Objects are made before anything refers to them: GameManager is wired only
 * after the map, management screen, duty UI and summary exist, and the button listeners are
 * attached after that. Some panels are switched off right after they are built, so they start
 * hidden. The loader is added last, followed by Open.
 */
namespace Scenes
{
    using System.Linq;
    using Assets.Scripts.GameLogic;
    using Call911.Assets;
    using Call911.General;
    using Call911.GUI;
    using Call911.Loaders;
    using Call911.Managers;
    using Call911.Map;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityStandardAssets.ImageEffects;

    /// <summary>
    /// The "Game" scene: the city map, the management screen, the duty screen (top panel, units
    /// and reports tabs, call indicator), the duty summary, pop-ups and the console. Its last
    /// object loads the chosen city's map and level.
    /// </summary>
    public class GameScene : SceneBuilder
    {
        public static void Build()
        {
            Transform scene = Holder("Game");

            Transform rig = Obj(scene, "CameraRig", typeof(CameraWork)).transform;
            GameObject camera = Obj(rig, "Main Camera", typeof(Camera), typeof(Blur), typeof(Animator));
            camera.tag = "MainCamera";
            // Places the camera 10 units in front of the z = 0 plane, where road points are put,
            // under the rig that carries CameraWork.
            camera.transform.localPosition = new Vector3(0f, 0f, -10f);
            RadioControllerNew radio = Obj(scene, "Radio", typeof(AudioSource), typeof(RadioControllerNew)).GetComponent<RadioControllerNew>();
            // The radio's chatter field gets the AudioSource on the radio's own object.
            Wire(radio, ("chatter", radio.GetComponent<AudioSource>()));

            // All managers share one object, so the ScenarioEventBehaviour below gets the
            // AudioSource on this same object, and GameManager is taken from it later with
            // GetComponent.
            GameObject managers = Obj(scene, "Managers", typeof(PreferencesEdit), typeof(GameContent), typeof(PrefabsDatabase),
                typeof(PlayerProfileManager), typeof(AchievementManager), typeof(WorkShopTest), typeof(MapDownloader),
                typeof(GameManager), typeof(DragHandeler), typeof(UnitsColors),
                typeof(ScenarioEventBehaviour), typeof(AudioSource), typeof(Screenshoter));
            Wire(managers.GetComponent<ScenarioEventBehaviour>(), ("audioSource", managers.GetComponent<AudioSource>()));

            MenuAudio music = Obj(scene, "MenuAudio", typeof(AudioSource), typeof(MenuAudio)).GetComponent<MenuAudio>();
            Wire(music, ("music", music.GetComponent<AudioSource>()));

            // CityData sits beside MapBase on the map object; GameManager is later given this same
            // CityData.
            MapBase map = Obj(scene, "Map", typeof(MapBase), typeof(CityData), typeof(CityImput), typeof(BoxCollider)).GetComponent<MapBase>();
            foreach (string node in new[] { "PathsNode", "OtherNode", "PoliceNode", "ReportNode" })
            {
                // Each of the four nodes becomes a child of the map and is wired to the MapBase
                // field of the same name.
                Wire(map, (node, Obj(map.transform, node)));
            }

            ManagmentManager management = Ui(scene, "UIRoot (Management)", typeof(ManagmentManager)).GetComponent<ManagmentManager>();
            Transform assignment = Ui(scene, "UIRoot (Assignment)", typeof(AssignmentManager)).transform;
            Transform assignmentCanvas = Ui(assignment, "Canvas", typeof(Canvas)).transform;
            Button(assignmentCanvas, "ReturnButton", "Return");
            Label(Ui(assignmentCanvas, "InfoMessage").transform, "Text");
            Button(Ui(assignmentCanvas, "Auto", typeof(BaseWindow)).transform, "Button", "Auto");
            // Finds the panel by the name given on the line above, so renaming one breaks the
            // other.
            assignmentCanvas.Find("Auto").gameObject.SetActive(false);
            // The assignment root starts inactive; the management manager holds it through
            // UIRootAssignment.
            assignment.gameObject.SetActive(false);
            Wire(management, ("UIRootAssignment", assignment));
            Transform managementCanvas = Ui(management.transform, "Canvas", typeof(Canvas)).transform;
            ScrollRect squads = Scroll(managementCanvas, "SquadList");
            Transform resources = Ui(managementCanvas, "Resources", typeof(AllResources)).transform;
            // SquadsGrid is the SquadList scroll view's content, so squads placed in it scroll
            // with that list.
            Wire(management, ("cashButton", Button(managementCanvas, "CashButton")), ("SquadList", squads), ("SquadsGrid", squads.content),
                ("equipmentGrid", Ui(resources, "Equipment")), ("staffGrid", Ui(resources, "Staff")), ("infrastructureGrid", Ui(managementCanvas, "Infrastructure")),
                ("vehicleShop", Ui(managementCanvas, "VehicleShop")), ("equipmentShop", Ui(managementCanvas, "EquipmentShop")),
                ("infrastructureShop", Ui(managementCanvas, "InfrastructureShop")), ("PolicemanRec", Ui(managementCanvas, "Recruits")));
            Ui(managementCanvas, "Market", typeof(Image), typeof(Market));
            // Kept so that its click can go to game.startDeployment once GameManager is wired.
            Button startDeployment = Button(managementCanvas, "StartDeployment", "Start deployment");
            Button(managementCanvas, "SaveButton", "Save", typeof(SaveButton));
            Button(managementCanvas, "BackButton", "Back", typeof(BackButton));

            TutorialManager tutorial = Ui(scene, "Tutorial", typeof(TutorialManager)).GetComponent<TutorialManager>();
            Wire(tutorial, ("hint", Label(tutorial.transform, "Hint")));
            CreditsManager credits = Ui(scene, "Credits", typeof(CreditsManager)).GetComponent<CreditsManager>();
            Transform chapter = Ui(credits.transform, "ChapterPanel", typeof(Image)).transform;
            Wire(credits, ("chapterPanel", chapter), ("chapterText", Label(chapter, "Text")));
            // The chapter panel starts hidden.
            chapter.gameObject.SetActive(false);

            Canvas duty = Ui(scene, "DutyUI", typeof(Canvas)).GetComponent<Canvas>();
            TopPanel top = Ui(duty.transform, "TopPanel", typeof(TopPanel)).GetComponent<TopPanel>();
            NewsTopPanel news = Ui(top.transform, "News", typeof(NewsTopPanel)).GetComponent<NewsTopPanel>();
            Button latest = Button(news.transform, "Latest", "", typeof(NewsButton));
            Transform rest = Ui(news.transform, "Rest").transform;
            Wire(news, ("latest", latest), ("restPanel", rest), ("restContainer", Ui(rest, "Container")));
            Button(news.transform, "History", "History").onClick.AddListener(news.showhide);
            // This button, held as finish, is wired to both the top panel and GameManager's
            // finishDeployment, and its click calls game.startDuty.
            Button finish = Button(top.transform, "StartDutyButton", "Start duty", typeof(Animator));
            TimeLeft clock = Ui(top.transform, "Clock", typeof(Animator), typeof(TimeLeft)).GetComponent<TimeLeft>();
            // The speed buttons go into the array in the order of the names, from x0 to x4.
            Wire(clock, ("timeText", Label(clock.transform, "Time")), ("timeAnimator", clock.GetComponent<Animator>()),
                ("speedButtons", new[] { "x0", "x0.2", "x1", "x2", "x4" }.Select(speed => SpeedButton(clock.transform, speed)).ToArray()));
            Wire(top, ("newsTopPanel", news), ("clock", clock), ("startDutyButton", finish));
            Button(top.transform, "BackButton", "Back", typeof(BackButton));

            UnitsTab units = Ui(duty.transform, "UnitsTab", typeof(TabScrollController), typeof(UnitsTab)).GetComponent<UnitsTab>();
            ScrollRect unitList = Tab(units.GetComponent<TabScrollController>(), "Units");
            // The reinforcement list has no header of its own; it starts hidden beside the units
            // list.
            ScrollRect reinforcementList = TabList(units.transform, "Reinforcements");
            reinforcementList.gameObject.SetActive(false);
            // The units list is wired as both activeTab and unitTab, so it is the tab in use at
            // start.
            Wire(units, ("reinforcementButton", Button(units.transform, "ReinforcementButton", "Reinforcements")),
                ("activeTab", unitList), ("unitTab", unitList), ("reinforcementsTab", reinforcementList));
            ReportsTab reports = Ui(duty.transform, "ReportsTab", typeof(TabScrollController), typeof(ReportsTab)).GetComponent<ReportsTab>();
            // The list is not kept here; the tab controller reaches it through its container.
            Tab(reports.GetComponent<TabScrollController>(), "Reports");
            Wire(reports, ("tabController", reports.GetComponent<TabScrollController>()));

            // The answer button carries the indicator's Animator, AudioSource and NewCallInd, and
            // the indicator is taken from it.
            NewCallInd newCall = Button(duty.transform, "NewCall", "Answer", typeof(Animator), typeof(AudioSource), typeof(NewCallInd)).GetComponent<NewCallInd>();
            Wire(newCall, ("timeToAnswer", Ui<Image>(newCall.transform, "TimeToAnswer")));
            Transform newReport = Ui(duty.transform, "NewReport", typeof(Animator), typeof(AudioSource)).transform;
            Button newReportButton = Button(newReport, "Button", "New report");

            InfoPanel info = Ui(duty.transform, "InfoPanel", typeof(InfoPanel)).GetComponent<InfoPanel>();
            Wire(info, ("cashText", Label(info.transform, "Cash")), ("reputationText", Label(info.transform, "Reputation")), ("reportsText", Label(info.transform, "Reports")));

            DutySummary summary = Ui(scene, "DutySummary", typeof(DutySummary)).GetComponent<DutySummary>();
            Wire(summary, ("teamMembersParent", Ui(summary.transform, "TeamMembers")), ("reputationText", Label(summary.transform, "Reputation")),
                ("reportsText", Label(summary.transform, "Reports")), ("payText", Label(summary.transform, "Pay")), ("cashText", Label(summary.transform, "Cash")),
                ("closeButton", Button(summary.transform, "Close", "Close")));
            summary.gameObject.SetActive(false);

            GameManager game = managers.GetComponent<GameManager>();
            // Wired last among the managers because its fields point at objects from every part
            // built above.
            Wire(game, ("map", map), ("cityData", map.GetComponent<CityData>()), ("dutyUI", duty),
                ("topPanel", top), ("managementUI", management), ("newCallButton", newCall), ("newReportPanel", newReport),
                ("finishDeployment", finish), ("dutySummary", summary), ("infoPanel", info));

            // Listeners are added only after wiring, so each target component already holds its
            // references.
            newCall.GetComponent<Button>().onClick.AddListener(newCall.newCallAnswered);
            newReportButton.onClick.AddListener(game.newReportGet);
            finish.onClick.AddListener(game.startDuty);
            startDeployment.onClick.AddListener(game.startDeployment);

            // The pop-ups and the console come from MenuScene's builder.
            MenuScene.PopUps(scene);
            MenuScene.Console(scene);
            Obj(scene, "Loader", typeof(MapLoader));
            Open(scene);
        }

        /// <summary>
        /// A speed button of the clock: a TimeButton whose image shows its highlight.
        /// </summary>
        private static TimeButton SpeedButton(Transform clock, string name)
        {
            TimeButton button = Ui(clock, name, typeof(Image), typeof(TimeButton)).GetComponent<TimeButton>();
            // A Selectable tints its targetGraphic with its state, so pointing this at its own
            // Image shows the highlight.
            button.targetGraphic = button.GetComponent<Image>();
            // The label shows the button's name, such as "x0.2".
            Label(button.transform, "Text", name);
            return button;
        }

        /// <summary>
        /// A sliding tab: a header that shows and hides it, and a list whose content is the
        /// tab's container.
        /// </summary>
        private static ScrollRect Tab(TabScrollController tab, string listName)
        {
            Transform header = Ui(tab.transform, "Header").transform;
            ScrollRect list = TabList(tab.transform, listName);
            // The list's first child is taken as the scrollbar, so the child order that Scroll
            // creates must hold.
            Wire(tab, ("container", list.content), ("headerPanel", header), ("thisWindow", tab.transform),
                ("scrollbar", list.transform.GetChild(0)), ("clicker", Button(header, "Clicker")));
            return list;
        }

        /// <summary>
        /// A tab's list: a scroll view whose viewport scrolls the content too, as
        /// TabScrollController reads it.
        /// </summary>
        private static ScrollRect TabList(Transform tab, string listName)
        {
            ScrollRect list = Scroll(tab, listName);
            // The content's parent is taken as the viewport, which relies on the content being the
            // viewport's direct child.
            list.content.parent.gameObject.AddComponent<ScrollRect>().content = list.content;
            return list;
        }
    }
}
