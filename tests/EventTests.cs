/*
 * Drives whole scenes through EngineHost: it registers and starts the Game or Menu scene, runs
 * simulated seconds, clicks objects found by their path, types developer console commands, and
 * then checks game state, log lines, audio, popups and money. Add-on ownership is switched through
 * SteamApps.SetDlcOwned for two app IDs, always both together, and dropped again when the test is
 * disposed. Every Debug line is collected in log from the constructor on, so a test can wait for a
 * warning. The helpers set the pace: openGame waits half a second for the scene to start,
 * startDuty deploys and starts a duty, and runUntil polls a condition in half-second steps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.GameLogic;
using Call911.GameLogic;
using Call911.GUI;
using Call911.Managers;
using Call911.Police;
using Call911.Report;
using LocalizationEditor;
using Scenes;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Scenario events, the add-on cities and chapters, and reinforcements, on the first city's
    /// map; the add-ons are owned only where a test says so.
    /// </summary>
    public class EventTests : EngineTest, IDisposable
    {
        private const string Kapolei = "150921582";
        /// <summary>
        /// The two add-ons' app IDs. own always switches both at once.
        /// </summary>
        private static readonly AppId_t ELM = new AppId_t(580731), SaR = new AppId_t(606971);

        /// <summary>
        /// Filled by the subscription in the constructor and emptied only by disposal. Tests search
        /// it for warning lines such as the earthquake's.
        /// </summary>
        private readonly List<string> log = new List<string>();
        private GameManager game;

        public EventTests()
        {
            // The scenes must be registered before StartScene can build them.
            SceneBuilder.RegisterScenes();
            // Both tutorials are kept off unless a test turns one on, as the search tutorial test
            // does.
            PlayerPrefs.SetInt("showTutorial", 0);
            Preferences.searchTutorialCompleted = true;
            // The Game scene loads the city's map, so the file must be in the Maps folder first.
            copyMap(Kapolei);
            Preferences.cityID = Kapolei;
            Debug.logged += log.Add;
        }

        /// <summary>
        /// IDisposable is listed again on this class, so this explicit method is the one Dispose
        /// through the interface runs. It unsubscribes and drops ownership first, then calls
        /// EngineTest's public Dispose, which resets the engine and deletes the data folder.
        /// </summary>
        void IDisposable.Dispose()
        {
            Debug.logged -= log.Add;
            own(false);
            Dispose();
        }

        private static void own(bool owned)
        {
            SteamApps.SetDlcOwned(ELM, owned);
            SteamApps.SetDlcOwned(SaR, owned);
        }

        /// <summary>
        /// Half a simulated second lets the scene start up before GameManager.instance is taken.
        /// The instance is taken again on each call, because every StartScene builds a new manager.
        /// </summary>
        private void openGame()
        {
            EngineHost.StartScene("Game");
            EngineHost.RunSeconds(0.5f);
            game = GameManager.instance;
        }

        /// <summary>
        /// Deploys by the screen's button, accepting the event's warning if one comes (its text is
        /// returned), and starts the duty.
        /// </summary>
        private string startDuty()
        {
            // Stays null when no popup shows, so a test can check that no event warning came.
            string warning = null;
            // Deploying can raise an event's warning popup. It is read and accepted before the
            // duty-start button exists to be clicked.
            EngineHost.Click(GameObject.Find("UIRoot (Management)/Canvas/StartDeployment"));
            EngineHost.RunSeconds(1f);
            if (PopUpManager.instance.popUp.activeSelf)
            {
                warning = PopUpManager.instance.message.text;
                EngineHost.Click(PopUpManager.instance.okButton.gameObject);
                EngineHost.RunSeconds(1f);
            }
            EngineHost.Click(GameObject.Find("DutyUI/TopPanel/StartDutyButton"));
            EngineHost.RunSeconds(0.2f);
            // Every caller relies on the duty running, so a failed start stops the test here.
            Assert.True(game.dutyMode);
            return warning;
        }

        /// <summary>
        /// The condition is checked before each half-second step, and once more after the loop. A
        /// condition met during the last step still counts. For example, 20 seconds allows up to 40
        /// steps.
        /// </summary>
        private static bool runUntil(Func<bool> done, float seconds)
        {
            for (float t = 0; t < seconds && !done(); t += 0.5f)
            {
                EngineHost.RunSeconds(0.5f);
            }
            return done();
        }

        private static AudioSource eventAudio
        {
            // Read fresh each time, because each started scene has its own ScenarioEventBehaviour.
            get { return ScenarioEventBehaviour.instance.audioSource; }
        }

        [Theory]
        [InlineData("event_sf")]
        [InlineData("event_earthq")]
        public void AnEarthquakeShakesTheCityAndSpawnsItsAftermathReports(string id)
        {
            openGame();
            if (id == "event_sf")
            {
                // San Francisco's own event, logged by its level, comes on its third duty.
                game.levelData.eventsLog.Add(new EventLog(id, 2));
            }
            else
            {
                // The console's last line joins "event started!" to the event's id, with no space
                // between them.
                Assert.Equal("event started!event_earthq", console("startevent earthq"));
            }
            startDuty();
            // Both routes, the event log and the console, must end in an event of the type
            // getEventByID makes for the id.
            Assert.Equal(ScenarioEvent.getEventByID(id).GetType(), game.levelData.scenarioEvent.GetType());

            // Within 150 seconds the quake must be logged. Then its sound, the camera shake and
            // the higher popularity of collapsed-house (40) and water (20) reports follow. After
            // that, 20 more seconds must bring at least 5 earthquake reports.
            Assert.True(runUntil(() => log.Contains("Warning: EARTHQUAKE!"), 150));
            Assert.Equal(Resources.Load<AudioClip>("Audio/earthquake2").name, eventAudio.clip.name);
            Assert.Equal("CamShake", CameraWork.instance.GetComponentInChildren<Animator>().playedState);
            Assert.Equal(new[] { 40, 20 }, new[] { "rep_collhouse", "rep_water" }.Select(r => game.reportGenerator.reportTypes[r].popularity));
            Assert.True(runUntil(() => game.reportList.Count(r => r.reportInstance.ofType.type == "earthq") >= 5, 20));
        }

        [Fact]
        public void ALoggedEventWaitsForItsDutyWhoseNumberCountsUpAtEachDutyEnd()
        {
            openGame();
            // Logged for duty 0: the duty starts with the event's id known but no event running,
            // as loadScenarioEvent does for an entry that is one duty short.
            EventLog sf = new EventLog("event_sf", 0);
            game.levelData.eventsLog.Add(sf);
            startDuty();
            Assert.Null(game.levelData.scenarioEvent);
            Assert.Equal("event_sf", game.levelData.scenarioEventid);

            // finishd ends the duty. A second later the entry's dutyNo has gone from 0 to 1.
            console("finishd");
            EngineHost.RunSeconds(1f);
            Assert.Equal(1, sf.dutyNo);
        }

        [Fact]
        public void InABlizzardAUnitOnItsWayGetsStuckInTheSnow()
        {
            own(true);
            openGame();
            console("startevent blizzard");
            startDuty();
            // Pushes the next call far off, so that no call comes in while the units drive.
            game.levelData.scenarioConversations.timeToNextCall = 1000;
            EngineHost.RunSeconds(25f);
            foreach (PoliceBase unit in game.policeList)
            {
                // latLonToVect takes latitude first. ymax and xmax therefore give the map's far
                // corner, a long drive away.
                unit.GoToPoint(game.latLonToVect(game.cityData.ymax, game.cityData.xmax));
            }
            EngineHost.RunSeconds(10f);

            // A unit stuck in the snow shows up as a rep_squadblock report and a popup. Pressing
            // OK clears showStuckInSnowPopUp.
            Assert.Contains(game.reportList, r => r.reportInstance.ofType.id == "rep_squadblock");
            Assert.Equal(LEManager.Get("popup.message.stuckinsnow"), PopUpManager.instance.message.text);
            EngineHost.Click(PopUpManager.instance.okButton.gameObject);
            Assert.False(Preferences.showStuckInSnowPopUp);
        }

        [Theory]
        [InlineData("bomber", "wa_b1")]
        [InlineData("bigfire", "det1fireworks")]
        public void TheBomberAndTheBigFireOpenWithTheirFirstCall(string id, string firstCall)
        {
            own(true);
            openGame();
            console("startevent " + id);
            startDuty();

            // Each of these events must open with its own first call within 40 seconds.
            Assert.True(runUntil(() => game.newCallButton.conversation != null && game.newCallButton.conversation.id == firstCall, 40));
        }

        [Fact]
        public void ABlastHurtsALoneCrewOnSiteAndASecondBlastHitsTheInjuredAgain()
        {
            openGame();
            startDuty();
            // No calls come in, so the only scene is the beating added here.
            game.levelData.scenarioConversations.timeToNextCall = 1000;
            EventScene scene = game.addReportByID("rep_beating").eventScene;
            PoliceBase police = game.policeList.First(p => p.squad.vehicles[0].ofType.type == "police");
            police.behaviour.GoToReport(scene.reportBase);
            // The unit is put on site directly, and its squad is added to the scene, so the blast
            // finds a lone crew there.
            police.behaviour.stateOnsite.setActive();
            scene.addSquad(police.squad);
            List<TeamMember> crew = police.squad.members.ToList();
            // 40 health points each, so a blast of at least 10 is seen as a drop to 30 or below.
            crew.ForEach(m => m.fighter.healthPoints = 40f);

            scene.executeBombEffect();
            Assert.All(crew, m => Assert.True(m.getHealthPoints() <= 30f));
            // Injured members leave their squad and appear exactly once among the unassigned
            // staff.
            Assert.Empty(police.squad.members);
            Assert.All(crew, m => Assert.Single(game.levelData.unassignedPoliceman, m));

            // The injured lie on the scene sharing the crew's health, so the next blast hits them.
            var health = crew.Select(m => m.getHealthPoints()).ToList();
            scene.executeBombEffect();
            Assert.All(crew.Zip(health), c => Assert.True(c.First.getHealthPoints() <= c.Second - 10f));
            // The second blast must not add anyone to the unassigned list a second time.
            Assert.All(crew, m => Assert.Single(game.levelData.unassignedPoliceman, m));
        }

        [Theory]
        [InlineData("blizzard", "Audio/bg_blizzard", null)]
        [InlineData("concert", "Audio/bg_festival", "CONCERT")]
        [InlineData("riot", "Audio/bg_protest", "PROTEST")]
        public void TheAddOnEventsWarnBeforeTheDutyThenPlayTheirMusic(string id, string music, string eventReport)
        {
            own(true);
            openGame();
            console("startevent " + id);

            // startDuty returns the warning popup's text, which must be the event's localized
            // description.
            Assert.Equal(LEManager.Get("event_" + id + ".desc"), startDuty());
            Assert.True(runUntil(() => eventAudio.isPlaying && eventAudio.loop && eventAudio.clip.name == Resources.Load<AudioClip>(music).name, 30));
            // Concert and riot must also add a report of their name that cannot be ignored.
            // Blizzard, given null, must add none, because the check passes only when Any is
            // false.
            Assert.Equal(eventReport != null, game.reportList.Any(r => r.reportInstance.ofType.name == eventReport && !r.reportInstance.ignorable));
        }

        [Fact]
        public void AnOwnedAddOnAddsItsCitiesToTheCampaignUnlockedOnlyAfterACompletedCity()
        {
            // Without an add-on the campaign holds 6 cities. The list is built when the Menu scene
            // starts, so the scene is restarted after each change of ownership.
            EngineHost.StartScene("Menu");
            EngineHost.RunSeconds(0.2f);
            Assert.Equal(6, PlayerProfileManager.profileInstance.campaign.levelList.Count);
            LevelData.isCareer = true;
            LevelData.careerMode = CareerModes.CAMPAIGN;
            // A campaign save whose single duty is done counts as a completed city. The checks
            // below need it before any add-on city is unlocked.
            new LevelData { endCityAfterDuties = 1, globalStatistics = { dutiesDone = 1 } }.SaveXML();

            own(true);
            EngineHost.StartScene("Menu");
            EngineHost.RunSeconds(0.2f);
            List<Scenario> cities = PlayerProfileManager.profileInstance.campaign.levelList;
            // The add-on cities are fitted into the order, and only the first two are unlocked.
            // The menu shows a card for each of the 10.
            Assert.Equal(new[] { Kapolei, "campaign_miami", "151364049", "150921144", "153388690", "campaign_detroit", "26819236", "61785451", "158809705", "158368533" }, cities.Select(c => c.cityId));
            Assert.Equal(new[] { Kapolei, "campaign_miami" }, cities.Where(c => !c.locked).Select(c => c.cityId));
            Assert.Equal(10, GameObject.Find("Canvas/CityWindow/RegularCareerCities").GetComponentsInChildren<Call911.Assets.City>().Length);

            own(false);
            EngineHost.StartScene("Menu");
            EngineHost.RunSeconds(0.2f);
            Assert.Equal(6, PlayerProfileManager.profileInstance.campaign.levelList.Count);
        }

        [Fact]
        public void AnAddOnCityCardOpensItsOwnLevelWhoseConcertWarnsBeforeTheFirstDuty()
        {
            LevelData.isCareer = true;
            LevelData.careerMode = CareerModes.CAMPAIGN;
            // The completed-city save comes first. The Menu is then started without the add-on and
            // again with it, as in the previous test.
            new LevelData { endCityAfterDuties = 1, globalStatistics = { dutiesDone = 1 } }.SaveXML();
            EngineHost.StartScene("Menu");
            EngineHost.RunSeconds(0.2f);
            own(true);
            EngineHost.StartScene("Menu");
            EngineHost.RunSeconds(0.2f);

            // Clicking the add-on card starts its level in the Game scene. Its cash, 20000, shows
            // which level opened.
            EngineHost.Click(GameObject.Find("Canvas/CityWindow/RegularCareerCities").GetComponentsInChildren<Call911.Assets.City>().First(c => c.cityId == "campaign_miami").gameObject);
            EngineHost.RunSeconds(1f);
            game = GameManager.instance;
            Assert.Equal(20000, game.levelData.cash);
            // Each squad without crew gets the first unassigned person, who is taken off that list
            // here, so that the deployment has crewed units.
            foreach (PoliceSquad squad in game.levelData.squads.Where(s => s.members.Count == 0).ToList())
            {
                squad.assignPoliceman(game.levelData.unassignedPoliceman[0], true);
                game.levelData.unassignedPoliceman.RemoveAt(0);
            }
            Assert.Equal(LEManager.Get("event_concert.desc"), startDuty());
            Assert.IsType<ScenarioEventConcert>(game.levelData.scenarioEvent);
            // The concert's report is placed on a street of the level's own map.
            Assert.Contains(game.reportList, r => r.reportInstance.ofType.name == "CONCERT" && r.reportInstance.address.Contains("NE 14th Street"));
        }

        [Fact]
        public void ASingleCityDutyEndLoadsTheChaptersOfTheOwnedAddOns()
        {
            LevelData.isCareer = true;
            // Single-city mode: the duty end is where the owned add-ons' chapters are added to the
            // campaign.
            LevelData.careerMode = CareerModes.SINGLECITY;
            own(true);
            openGame();
            startDuty();
            console("finishd");
            EngineHost.RunSeconds(1f);

            Campaign campaign = PlayerProfileManager.profileInstance.campaign;
            // With both add-ons owned the campaign has 9 chapters, and the first duty end moves to
            // chapter 1.
            Assert.Equal(9, campaign.GetChaptersCount);
            Assert.Equal(1, game.levelData.globalStatistics.chapter);
            startDuty();
            console("finishd");
            EngineHost.RunSeconds(1f);
            // The second chapter's shop: its add-on pepper spray.
            Assert.Contains("e_peppers", game.levelData.buyableEquipent);
            // Chapters 6 to 9 each open with one add-on event, in this order.
            Assert.Equal(new[] { "event_blizzard", "event_concert", "event_bigfire", "event_riot" }, Enumerable.Range(6, 4).Select(n => campaign.getChapterByNumber(n).eventsLog[0].id));
        }

        [Fact]
        public void WithoutTheSearchAddOnTheSecondFreeDutysSearchTutorialStartsFromTheSearchCall()
        {
            Preferences.searchTutorialCompleted = false;
            openGame();
            // Marks one free duty done, so the duty started next is the second, which is the one
            // that starts the search tutorial.
            game.levelData.globalStatistics.dutiesDone = 1;
            startDuty();

            Assert.Equal(TutorialManager.TUTORIAL_PHASE.START_SEARCH, TutorialManager.instance.state);
            Conversation call = game.newCallButton.conversation;
            Assert.Equal("gensearch", call.id);
            Assert.False(game.newCallButton.hidden);

            // Answered and hung up, the call's report is the marker; a right press over a sector
            // beside the unit on site there (inside its sight) sends it to search that sector.
            EngineHost.Click(game.newCallButton.gameObject);
            foreach (string option in new[] { "where", "bye" })
            {
                // The panel is searched again on each poll, because the option buttons appear only
                // as the conversation rolls on.
                Func<TalkButton> button = () => call.reportInstance.reportWindow.talkDetailsPanel.GetComponentsInChildren<TalkButton>().FirstOrDefault(b => b.getElement().id == option);
                Assert.True(runUntil(() => button() != null, 20));
                EngineHost.Click(button().gameObject);
            }
            Assert.True(runUntil(() => !call.rolling, 20));
            ReportBase marker = call.reportInstance.eventScene.reportBase;
            game.policeList[0].GoToReport(marker);
            Assert.True(runUntil(() => TutorialManager.instance.state == TutorialManager.TUTORIAL_PHASE.SEND_UNIT_TO_SEARCH, 30));
            // The left sector gives NOTFOUND, and the right one ends the tutorial. Each press
            // comes after the unit is selected again.
            foreach (var (sector, next) in new[] { (new Vector3(-0.5f, 0.5f, 0f), TutorialManager.TUTORIAL_PHASE.NOTFOUND), (new Vector3(0.5f, 0.5f, 0f), TutorialManager.TUTORIAL_PHASE.OFF) })
            {
                game.SelectPolice(game.policeList[0]);
                EngineHost.SetMouse(marker.transform.position + sector);
                EngineHost.PressMouse(1);
                Assert.True(runUntil(() => TutorialManager.instance.state == next, 30));
            }
            // Once the tutorial ends, the scene holds no SEARCH element.
            Assert.False(marker.reportInstance.eventScene.elements.ContainsKey("SEARCH"));
        }

        [Fact]
        public void ReinforcementsAndAddOnEventsNeedAnAddOnAndAReinforcementCostsItsUpkeep()
        {
            openGame();
            // Without the add-on the console refuses the event (its message joins the id and "is"
            // with no space), and the reinforcement button stays hidden.
            Assert.Equal("event_concertis non available!", console("startevent concert"));
            startDuty();
            Assert.False(UnitsTab.instance.reinforcementButton.gameObject.activeSelf);

            own(true);
            // The scene is started again after taking the add-on, so that the button is set up
            // with ownership in place.
            openGame();
            startDuty();
            EngineHost.Click(UnitsTab.instance.reinforcementButton.gameObject);
            EngineHost.RunSeconds(0.2f);
            Assert.False(UnitsTab.instance.tabController.hidden);
            UnitPanel[] offers = UnitsTab.instance.reinforcementsTab.GetComponentsInChildren<UnitPanel>();
            // 11 offers. Judged by the unit that arrives, the second, offers[1], is the police
            // van.
            Assert.Equal(11, offers.Length);
            // The van leaves less cash than any offer's upkeep.
            game.levelData.cash = GameContent.instance.allTypeVehicle["ve_policevan"].upkeep + 10;
            int cash = game.levelData.cash;
            // Choosing an offer only raises the placement popup. Nothing is paid until the right
            // press on the map.
            EngineHost.Click(offers[1].gameObject);
            Assert.Equal(LEManager.Get("popUp.reinforcements"), PopUpManager.instance.message.text);
            Vector3 place = game.policeList[0].transform.position + new Vector3(3f, 0f, 0f);
            EngineHost.SetMouse(place);
            EngineHost.PressMouse(1);
            EngineHost.Frame();
            // Exactly the van's upkeep is taken, which leaves 10. The popup closes.
            Assert.Equal(cash - GameContent.instance.allTypeVehicle["ve_policevan"].upkeep, game.levelData.cash);
            Assert.False(PopUpManager.instance.popUp.activeSelf);
            // Cash-priced offers are greyed out; the army's (the last), priced in reputation, is not.
            Assert.False(offers[0].GetComponent<Button>().interactable);
            Assert.True(offers[10].GetComponent<Button>().interactable);

            // After 3.5 seconds the van is the newest unit, on its way, with its path ending at
            // the pressed point.
            EngineHost.RunSeconds(3.5f);
            PoliceBase van = game.policeList.Last();
            Assert.Equal("ve_policevan", van.squad.vehicles[0].ofType.id);
            Assert.Equal("ONWAY", van.behaviour.getStateName());
            Assert.Equal(place, van.Follower.myPath.Last());
        }

        [Fact]
        public void TheArmedFirePlaneIsSentOnlyToAClickedFire()
        {
            own(true);
            openGame();
            // Enough cash for the plane, so that only the target can stop it.
            game.levelData.cash = 100000;
            startDuty();
            ReportBase beating = game.addReportByID("rep_beating").eventScene.reportBase;
            ReportBase fire = game.addReportByID("rep_trashfire").eventScene.reportBase;
            EngineHost.Click(UnitsTab.instance.reinforcementButton.gameObject);
            EngineHost.RunSeconds(0.2f);
            EngineHost.Click(UnitsTab.instance.reinforcementsTab.GetComponentsInChildren<UnitPanel>()[2].gameObject);
            int cash = game.levelData.cash;

            // A right press with the beating clicked takes no money, so no plane is sent there.
            EngineHost.Click(beating.gameObject);
            EngineHost.PressMouse(1);
            EngineHost.Frame();
            Assert.Equal(cash, game.levelData.cash);
            EngineHost.Click(fire.gameObject);
            EngineHost.PressMouse(1);
            EngineHost.RunSeconds(3.5f);
            PoliceBase plane = game.policeList.Last();
            Assert.Equal("ve_fireplane", plane.squad.vehicles[0].ofType.id);
            // After 3.5 seconds the newest unit is the fire plane, aimed at the fire.
            Assert.Same(fire, plane.behaviour.getTargetReport());
        }
    }
}
