/*
 * Integration tests that start the "Game" scene on one city map and then drive calls, generated
 * reports and incident scenes through EngineHost, checking game state, statistics and UI. xUnit
 * builds a new instance for every test, so each test gets a fresh scene from the constructor. The
 * helpers build on each other: startDuty opens the duty, answer and choose step a phone
 * conversation through its talk panel, searchCall chains them, unit and arrive pick and place
 * squads, and runUntil advances game time in half-second steps until a condition holds. Most tests
 * call startDuty before anything else.
 */
using System.IO;
using System.Linq;
using Call911.GameLogic;
using Call911.GUI;
using Call911.Managers;
using Call911.Police;
using Call911.Report;
using Scenes;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Calls, reports and incident scenes in a duty of the first city.
    /// </summary>
    public class ReportTests : EngineTest
    {
        /// <summary>
        /// The same ID is passed to copyMap and to Preferences.cityID, so the copied map and the
        /// selected city match.
        /// </summary>
        private const string Kapolei = "150921582";

        /// <summary>
        /// Read only after the scene has run for half a second, so every test works on the
        /// GameManager that the started scene set as its instance.
        /// </summary>
        private GameManager game;

        public ReportTests()
        {
            // Scenes are registered before StartScene is asked for "Game" by name.
            SceneBuilder.RegisterScenes();
            // Both tutorial preferences are written before the scene starts, so the scene can read
            // them while it loads.
            PlayerPrefs.SetInt("showTutorial", 0);
            PlayerPrefs.SetInt("searchTutorialCompleted", 1);
            copyMap(Kapolei);
            Preferences.cityID = Kapolei;
            // The half-second run that follows lets the scene come up before GameManager.instance
            // is read.
            EngineHost.StartScene("Game");
            EngineHost.RunSeconds(0.5f);
            game = GameManager.instance;
        }

        /// <summary>
        /// Deploys the level's squads and starts the duty by the screen's buttons; with quiet set,
        /// no call or random report comes by itself.
        /// </summary>
        private void startDuty(bool quiet = true)
        {
            // The one-second run after deployment gives the duty screen time to come up before its
            // StartDutyButton is looked up by path.
            EngineHost.Click(GameObject.Find("UIRoot (Management)/Canvas/StartDeployment"));
            EngineHost.RunSeconds(1f);
            EngineHost.Click(GameObject.Find("DutyUI/TopPanel/StartDutyButton"));
            EngineHost.RunSeconds(0.2f);
            // Every test that starts a duty relies on this, so a failed start stops the test here
            // instead of causing a less clear failure later.
            Assert.True(game.dutyMode);
            if (quiet)
            {
                // Both timers are pushed to 1000 seconds. That is longer than any wait in these
                // tests (the longest is 120 s plus 300 s), so only the calls and reports a test
                // creates itself appear.
                game.levelData.scenarioConversations.timeToNextCall = 1000;
                game.reportGenerator.timeToNextGeneration = 1000;
            }
        }

        private PoliceBase unit(string type)
        {
            // Takes the first entry in policeList whose first vehicle has this type. First throws
            // if no squad matches, and if several match, the order of policeList decides which one
            // is used.
            return game.policeList.First(p => p.squad.vehicles[0].ofType.type == type);
        }

        private static bool runUntil(System.Func<bool> done, float seconds)
        {
            // Checks the condition before each half-second step. For seconds = 20 that is at most
            // 40 steps; 0.5 is exact in binary, so t reaches 20 exactly and the loop stops there.
            for (float t = 0; t < seconds && !done(); t += 0.5f)
            {
                EngineHost.RunSeconds(0.5f);
            }
            // Checks again after the last step, so a condition that became true during the final
            // half second still counts. If seconds is zero, no time passes and only the current
            // state is checked.
            return done();
        }

        private static TalkDetailsPanel talk(Conversation call)
        {
            // The talk panel is reached through the call's report window, so it is there only once
            // the call has a report instance with a window.
            return call.reportInstance.reportWindow.talkDetailsPanel;
        }

        private static void choose(Conversation call, string option)
        {
            // Waits up to 20 s for a button whose element id is the option.
            // GetComponentsInChildren without includeInactive skips inactive objects, so only
            // buttons that are shown count. If the option never appears, the test fails here
            // instead of with a null click.
            Assert.True(runUntil(() => talk(call).GetComponentsInChildren<TalkButton>().Any(b => b.getElement().id == option), 20));
            // If several buttons share the id, the first one found is clicked.
            EngineHost.Click(talk(call).GetComponentsInChildren<TalkButton>().First(b => b.getElement().id == option).gameObject);
        }

        /// <summary>
        /// A new call of the duty: the indicator rings it and the answer button opens it.
        /// </summary>
        private Conversation answer(string id)
        {
            game.startCall(id);
            // The conversation is read from the ringing indicator before the click answers it.
            Conversation call = game.newCallButton.conversation;
            EngineHost.Click(game.newCallButton.gameObject);
            // A short run lets the report window open, so the caller can reach talk(call) right
            // away.
            EngineHost.RunSeconds(0.2f);
            return call;
        }

        /// <summary>
        /// A search call answered up to the hang-up: its report is now the marker.
        /// </summary>
        private Conversation searchCall()
        {
            // The "where" choice comes before "bye". The test then waits until the call stops
            // rolling, which is the point where the report turns into a marker.
            Conversation call = answer("gensearch");
            choose(call, "where");
            choose(call, "bye");
            Assert.True(runUntil(() => !call.rolling, 20));
            return call;
        }

        [Fact]
        public void TheFirstCallOfTheDaysListRingsAndFailsWhenNotAnswered()
        {
            // Scenario calls keep their own timer here, and only random reports are silenced, so
            // the first call of the day's list is the only thing that can ring.
            startDuty(false);
            game.reportGenerator.timeToNextGeneration = 1000;
            string first = game.levelData.scenarioConversations.conversations[0].id;

            Assert.True(runUntil(() => game.newCallButton.conversation != null, 70));
            Conversation call = game.newCallButton.conversation;
            Assert.Equal(first, call.id);
            Assert.False(game.newCallButton.hidden);

            // One second past the answer window, so the call has surely run out.
            EngineHost.RunSeconds(NewCallInd.TIME_TO_ANSWER + 1);
            Assert.True(game.newCallButton.hidden);
            Assert.Equal(ReportInstance.ResolveType.NOREACTION, call.reportInstance.wayResolved);
            Assert.Contains(call.reportInstance, game.levelData.statistics.removedReports);
            // The missed call counts as exactly one unresolved report, because nothing else
            // happened during this duty.
            Assert.Equal(1, game.levelData.statistics.unresolvedReports);
        }

        [Fact]
        public void AnAnsweredCallTalksRemindsSkipsAndPlacesItsReport()
        {
            startDuty();
            Conversation call = answer("81");
            Assert.True(call.rolling);
            Assert.Same(call.reportInstance, game.DisplayedReport);

            choose(call, "where");
            // The caller's reminder shows up when the operator waits after "where". Clicking the
            // scroll area skips it, and the check after the click expects time to run at normal
            // speed.
            Assert.True(runUntil(() => talk(call).convText.text.Contains("Are you still there?"), 20));
            EngineHost.Click(talk(call).scrollArea.gameObject);
            Assert.Equal(1f, game.getTimeMultiplexer());

            // The report is placed on the map during the conversation. The wait holds until the
            // scene's reportBase is set, and the report must then be in both reportList and the
            // reports tab.
            Assert.True(runUntil(() => call.reportInstance.eventScene.reportBase != null, 20));
            ReportBase report = call.reportInstance.eventScene.reportBase;
            Assert.Contains(report, game.reportList);
            Assert.Contains(ReportsTab.instance.tabController.container.GetComponentsInChildren<ReportPanel>(), p => p.related == report);
            Assert.Equal(call.reportInstance.address, call.reportInstance.reportWindow.addressPanel.address.text);

            choose(call, "ask");
            Assert.True(runUntil(() => !call.rolling, 30));
            // The "ask" choice, followed by the end of the call, leaves a final opinion of 2 and
            // adds the caller's quote to the report entries.
            Assert.Equal(2f, call.reportInstance.finalOpinion);
            Assert.Contains("The caller said: He says his hip hurts a lot.", call.reportInstance.reportEntries);
            bool awarded;
            // The Steamworks achievement is read through its out parameter, and the test expects
            // it to be set after this call.
            Steamworks.SteamUserStats.GetAchievement("achiv_field", out awarded);
            Assert.True(awarded);
            Assert.True(call.reportInstance.reportWindow.btClose.gameObject.activeSelf);
        }

        [Fact]
        public void RandomReportsComeByTypeAndAreListedInTheReportsTab()
        {
            startDuty();
            // A zero timer makes the generator produce reports right away, and the wait asks for
            // at least two within 60 s.
            game.reportGenerator.timeToNextGeneration = 0;
            Assert.True(runUntil(() => game.reportList.Count >= 2, 60));

            ReportPanel[] panels = ReportsTab.instance.tabController.container.GetComponentsInChildren<ReportPanel>();
            // Markers and hidden reports are left out. The checks below apply to visible,
            // generated reports: their type belongs to the generator, they are queued, and each
            // has a panel in the tab.
            foreach (ReportBase report in game.reportList.Where(r => r.reportInstance.ofType.type != "marker" && !r.hided))
            {
                Assert.Contains(report.reportInstance.ofType, game.reportGenerator.reportTypes.Values);
                Assert.NotEmpty(report.reportInstance.eventScene.getElements());
                Assert.Contains(report.reportInstance, game.queuedReportsList);
                Assert.Contains(panels, p => p.related == report);
            }
        }

        [Fact]
        public void AFireCrewPutsOutAFireAndTheReportCountsWithItsAfterActionReport()
        {
            startDuty();
            ReportInstance fire = game.addReportByID("rep_trashfire");
            PoliceBase firemen = unit("fire");
            // GoToReport is called on the PoliceBase, not on its behaviour, so the crew drives
            // there on its own.
            firemen.GoToReport(fire.eventScene.reportBase);

            Assert.True(runUntil(() => fire.wayResolved != ReportInstance.ResolveType.NONEYET, 300));
            Assert.Equal(ReportInstance.ResolveType.RESOLVED, fire.wayResolved);
            Assert.Equal(1, game.levelData.statistics.reportsDoneTotal);
            // No other report was settled during this duty, so the reputation equals this one
            // report's opinionEffect.
            Assert.Equal(fire.ofType.opinionEffect, game.levelData.statistics.reputation);
            Assert.DoesNotContain(fire.eventScene.reportBase, game.reportList);
            Assert.Contains(LocalizationEditor.LEManager.Get("afterActionReport.successfully_resolved"), fire.reportEntries);
        }

        [Fact]
        public void ASearchCallBecomesAMarkerWhoseSearchedSectorRevealsTheReport()
        {
            startDuty();
            Conversation call = searchCall();

            ReportBase marker = call.reportInstance.eventScene.reportBase;
            Assert.Equal("marker", call.reportInstance.ofType.type);
            SearchCollider[] sectors = marker.searchAreaPanel.GetComponentsInChildren<SearchCollider>();
            Assert.True(sectors.Length > 1);
            // The SEARCH element of the marker's scene holds the report that the search is meant
            // to find.
            ReportBase hidden = (call.reportInstance.eventScene.getElement("SEARCH") as SearchElement).searchedReport;
            Assert.True(hidden.hided);
            Assert.NotNull(hidden.reportInstance.eventScene.getElement("son"));
            // While the report is hidden it has no panel in the reports tab.
            Assert.DoesNotContain(ReportsTab.instance.tabController.container.GetComponentsInChildren<ReportPanel>(), p => p.related == hidden);

            // The sectors take the report type's scale, and a patrol standing in one searches it.
            Bounds found = sectors.Single(s => s.containsReport).GetComponent<BoxCollider>().bounds;
            // The sector's width equals the report type's searchArea.
            Assert.Equal(call.reportInstance.ofType.searchArea, found.size.x);
            PoliceBase police = unit("police");
            // The patrol is placed back at the sector's center on every frame, for up to 400
            // frames, so it stays inside the sector until the report is revealed.
            for (int frame = 0; frame < 400 && hidden.hided; frame++)
            {
                police.transform.position = found.center;
                EngineHost.Frame();
            }
            Assert.False(hidden.hided);
            Assert.Contains(ReportsTab.instance.tabController.container.GetComponentsInChildren<ReportPanel>(), p => p.related == hidden);
            // After the reveal, some unit has the revealed report as its target.
            Assert.Contains(game.policeList, p => p.behaviour.getTargetReport() == hidden);
        }

        [Fact]
        public void AUnitThatSearchedTheMarkerGoesOnToTheRevealedReportAndTreatsItsPerson()
        {
            startDuty();
            Conversation call = searchCall();
            ReportInstance hidden = (call.reportInstance.eventScene.getElement("SEARCH") as SearchElement).searchedReport.reportInstance;
            // The unit is sent only to the marker. Reaching the hidden report and treating its
            // person both depend on the unit moving on by itself.
            unit("police").GoToReport(call.reportInstance.eventScene.reportBase);

            Assert.True(runUntil(() => hidden.wayResolved != ReportInstance.ResolveType.NONEYET, 300));
            Assert.Equal(ReportInstance.ResolveType.RESOLVED, hidden.wayResolved);
            // The person behind the "son" element counts as resolved, not just the report as a
            // whole.
            Assert.True(hidden.eventScene.getElement("son").isResolved());
        }

        [Fact]
        public void ImportlocTurnsRawConversationsIntoACallThatRetestcRings()
        {
            // The raw XML is written to the data folder, where the importloc console command reads
            // it. The <dialog/> and <_dialog/> tags (and likewise <scene/> and <_scene/>) enclose
            // the parts of the conversation.
            File.WriteAllText(dataFolder + "/rawConversations.xml", string.Join("\n",
                "<data>",
                "<conversation id=\"mycall\" texten=\"My call\" elementProperties=\"\" />",
                "<dialog />",
                "<operator id=\"1\" texten=\"911, what happened?\" answer1=\"2\" />",
                "<caller id=\"2\" texten=\"My cat is gone!\" answer1=\"end\" />",
                "<operator id=\"end\" texten=\"We will look.\" />",
                "<_dialog />",
                "<scene />",
                "<injured id=\"cat\" texten=\"Cat\" />",
                "<_scene />",
                "<_conversation />",
                "</data>"));
            // importloc writes its output into this folder. The finally block deletes it, so a
            // failed assertion does not leave the custom call behind.
            string folder = Application.streamingAssetsPath + "/CustomCalls/mycall/";
            try
            {
                console("importloc");
                Assert.True(File.Exists(folder + "mycall.xml"));
                // The key is built from the conversation id and the caller element's id 2, and it
                // maps to that element's English text.
                Assert.Contains("\"call.mycall.dialog.2\": \"My cat is gone!\"", File.ReadAllText(folder + "lang/default.txt"));

                // retestc rings whatever conversation is set in testConversation, so the imported
                // one is set first.
                PreferencesEdit.instance.testConversation = "mycall";
                console("retestc");
                Conversation call = game.newCallButton.conversation;
                Assert.Equal("mycall", call.id);
                Assert.Equal("My cat is gone!", call.getElementByID("2").getConvText());
                // The injured entry from the raw scene comes back as an Injuried element under its
                // own id.
                Assert.IsType<Injuried>(call.reportInstance.eventScene.getElement("cat"));
            }
            finally
            {
                // The true flag also deletes the files inside the folder, such as mycall.xml and
                // lang/default.txt.
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// The squad arrives at the report as its unit's on-way state would bring it.
        /// </summary>
        private PoliceBase arrive(string type, ReportBase report)
        {
            // Arrival is simulated without any driving. The unit targets the report, its on-site
            // state is made active, and its squad is added to the scene. All three are done so
            // that the unit and the scene agree the squad is present.
            PoliceBase police = unit(type);
            police.behaviour.GoToReport(report);
            police.behaviour.stateOnsite.setActive();
            report.reportInstance.eventScene.addSquad(police.squad);
            return police;
        }

        [Fact]
        public void AnElementWaitsForTheElementThatBlocksIt()
        {
            // Loading the conversation builds its scene directly, with no duty and no report on
            // the map.
            EventScene scene = game.levelData.scenarioConversations.loadConversationByID("gen21").reportInstance.eventScene;
            EventElement victim = scene.getElement("victim");
            TeamMember medic = game.levelData.squads.First(s => s.vehicles[0].ofType.type == "medical").members[0];
            medic.getBehavior().initiate(scene);

            // While the attacker is in the scene, the victim is blocked by it, so one iteration
            // leaves the medic without a work target.
            medic.getBehavior().iterate(1);
            Assert.Same(scene.getElement("attacker"), victim.getBlockingElement());
            Assert.Null(medic.getBehavior().workTarget);

            // Once the blocking element is removed, the next iteration lets the medic pick the
            // victim.
            scene.removeElement(scene.getElement("attacker"));
            medic.getBehavior().iterate(1);
            Assert.Null(victim.getBlockingElement());
            Assert.Same(victim, medic.getBehavior().workTarget);
        }

        [Fact]
        public void AnElementsEndActionsSetTheElementTheyNameAndWithALeadingDotTheElementItself()
        {
            EventScene scene = game.levelData.scenarioConversations.loadConversationByID("gen21").reportInstance.eventScene;
            EventElement victim = scene.getElement("victim");
            // The actions are separated by semicolons. A name before the dot selects that element,
            // and a leading dot with no name selects the element that runs the actions.
            victim.actionOnEnd = "attacker.active=false;.active=false";

            victim.executeActionsOnEnd();
            Assert.False(scene.getElement("attacker").isActive);
            Assert.False(victim.isActive);
        }

        [Fact]
        public void AnOrderedMemberWorksOnWhatHeIsSentToAndLetsGoOfHisFormerTask()
        {
            startDuty();
            EventScene scene = game.addReportByID("rep_beating").eventScene;
            EventElement suspect = scene.getElement("criminal0");
            // An extra injured person is added, so the officer has a first task to drop later.
            Injuried bystander = new Injuried(scene);
            scene.addElement("injured1", bystander);
            TeamMember officer = unit("police").squad.members[0];
            officer.getBehavior().initiate(scene);

            // One iteration after the order, the officer is working on the bystander.
            officer.tryToResolve(bystander);
            officer.getBehavior().iterate(1);
            Assert.Equal(MemberBehavior.MemberState.WORKING, officer.getBehavior().state);
            Assert.Same(bystander, officer.getBehavior().workTarget);

            // The second order switches the work target at once, without an iteration. The officer
            // is moved from the bystander's resolvers to the suspect's resolvers.
            officer.tryToResolve(suspect);
            Assert.Same(suspect, officer.getBehavior().workTarget);
            Assert.Contains(officer, suspect.resolvers);
            Assert.DoesNotContain(officer, bystander.resolvers);
        }

        [Fact]
        public void AnAggressiveCriminalStartsAFightThatEndsWhenHeIsHurt()
        {
            startDuty();
            ReportInstance fight = game.addReportByID("rep_fight");
            EventCriminal criminal = (EventCriminal)fight.eventScene.getElement("criminal0");
            // The criminal is set to fight with 60 hp before the police arrive.
            criminal.setParameters("fight=1;hp=60");
            PoliceBase police = arrive("police", fight.eventScene.reportBase);

            // The fight must start within 10 s of arrival, and it must end within the next 60 s.
            Assert.True(runUntil(() => fight.eventScene.fightOnGoing, 10));
            Assert.Equal(CRIMINAL_STATES.STATE_FIGHTING, criminal.state);
            Assert.Equal("FIGHT", police.behaviour.getStateName());
            Assert.True(runUntil(() => !fight.eventScene.fightOnGoing, 60));
            // When the fight ends, criminal0 has been replaced in the scene by an Injuried
            // element.
            Assert.IsType<Injuried>(fight.eventScene.getElement("criminal0"));
            Assert.Contains(fight.reportEntries, e => e.Contains(criminal.getName()));
        }

        [Fact]
        public void AlwaysfightMakesEveryCriminalFight()
        {
            startDuty();
            // The console reply confirms that the switch is on.
            Assert.Equal("AlwaysFight is True", console("alwaysfight"));
            try
            {
                ReportInstance theft = game.addReportByID("rep_beating");
                EventCriminal partner = new EventCriminal(theft.eventScene);
                // A second criminal is added, so the check covers every criminal and not only the
                // one the report had.
                theft.eventScene.addElement("criminal1", partner);
                arrive("police", theft.eventScene.reportBase);

                Assert.True(runUntil(() => theft.eventScene.fightOnGoing, 10));
                Assert.Equal(CRIMINAL_STATES.STATE_FIGHTING, ((EventCriminal)theft.eventScene.getElement("criminal0")).state);
                Assert.Equal(CRIMINAL_STATES.STATE_FIGHTING, partner.state);
            }
            finally
            {
                // alwaysFight is a static preference, so it is reset here. Static state persists
                // across test instances in the same process and would otherwise leak into later
                // tests.
                Preferences.alwaysFight = false;
            }
        }

        [Fact]
        public void ResolveallEmptiesTheReportsTabAndTheNewReports()
        {
            startDuty();
            game.addReportByID("rep_beating");
            game.addReportByID("rep_uncons");

            Assert.Equal("All reports are resolved!", console("resolveall"));
            // One frame lets the reports tab and the new-report panel catch up before they are
            // checked.
            EngineHost.Frame();
            Assert.Equal(0, ReportsTab.instance.tabController.container.childCount);
            Assert.Empty(game.queuedReportsList);
            Assert.Equal("Hidden", game.newReportPanel.GetComponent<Animator>().playedState);
        }

        [Fact]
        public void TheInjuredIsTreatedAndTakenToHospital()
        {
            startDuty();
            ReportInstance accident = game.addReportByID("rep_uncons");
            Injuried injured = (Injuried)accident.eventScene.getElement("injured0");
            // The injured person's hpChange is set before the ambulance arrives.
            injured.hpChange = -0.1f;
            PoliceBase ambulance = arrive("medical", accident.eventScene.reportBase);

            Assert.True(runUntil(() => accident.wayResolved == ReportInstance.ResolveType.RESOLVED, 120));
            // The report resolves once first aid is given, and the patient must reach the hospital
            // within a further 300 s, leaving the ambulance's car empty.
            Assert.Equal(1, game.levelData.statistics.firstAidGiven);
            Assert.True(runUntil(() => game.levelData.statistics.injuriedInHospital == 1, 300));
            Assert.Empty(ambulance.injuriedInCar);
        }

        [Fact]
        public void AnArrestedCriminalIsTakenToPrison()
        {
            startDuty();
            ReportInstance theft = game.addReportByID("rep_beating");
            PoliceBase police = arrive("police", theft.eventScene.reportBase);

            // An arrest replaces criminal0 with an EventCriminalInChains element whose code is
            // CRIMINAL.INCHAINS.
            Assert.True(runUntil(() => theft.eventScene.getElement("criminal0") is EventCriminalInChains, 120));
            Assert.Equal("CRIMINAL.INCHAINS", theft.eventScene.getElement("criminal0").getCode());
            Assert.True(runUntil(() => theft.wayResolved == ReportInstance.ResolveType.RESOLVED, 60));
            Assert.True(runUntil(() => game.levelData.statistics.criminalsCatched == 1, 300));
            // The criminal is counted as caught only when delivered, so the police car must be
            // empty afterwards.
            Assert.Empty(police.criminalsInCar);
        }

        [Fact]
        public void AReportFailsWhenItsTimeRunsOutAndItsUnitsTurnBack()
        {
            startDuty();
            ReportInstance report = game.addReportByID("rep_fight");
            PoliceBase police = unit("police");
            police.GoToReport(report.eventScene.reportBase);
            // Half a second puts the unit on its way before the timer is cut.
            EngineHost.RunSeconds(0.5f);
            // 0.2 s is shorter than the next 0.5 s run, so the report times out during that run.
            report.timeLeftToReact = 0.2f;

            EngineHost.RunSeconds(0.5f);
            Assert.Equal(ReportInstance.ResolveType.TIMEOUT, report.wayResolved);
            Assert.Equal(1, game.levelData.statistics.unresolvedReports);
            // The timeout costs the report type's opinionEffect, and because nothing else
            // happened, the reputation is exactly its negative.
            Assert.Equal(-report.ofType.opinionEffect, game.levelData.statistics.reputation);
            Assert.Null(police.behaviour.getTargetReport());
            Assert.Empty(game.reportList);
        }

        [Fact]
        public void EveryUnitLeavingAResolvedSceneTakesItsPrisonerOrPatientToBase()
        {
            startDuty();
            ReportInstance theft = game.addReportByID("rep_beating");
            theft.eventScene.addElement("criminal1", new EventCriminal(theft.eventScene));
            theft.eventScene.addElement("injured1", new Injuried(theft.eventScene) { hpChange = -0.1f });
            // Every ve_polcar crew plus the first medical unit is sent. The scene now holds two
            // criminals and one injured person, which is what the final counts of 2 and 1 require.
            foreach (PoliceBase crew in game.policeList.Where(p => p.squad.vehicles[0].ofType.id == "ve_polcar").Append(unit("medical")))
            {
                crew.GoToReport(theft.eventScene.reportBase);
            }

            Assert.True(runUntil(() => theft.wayResolved == ReportInstance.ResolveType.RESOLVED, 200));
            // Once resolved, the scene must be left by every unit, each carrying its prisoner or
            // patient. Both counts must be reached within 300 s.
            Assert.True(runUntil(() => game.levelData.statistics.criminalsCatched == 2 && game.levelData.statistics.injuriedInHospital == 1, 300));
        }

        [Fact]
        public void ADutyWhoseUnitsAreAllOffEndsWithASummaryOfWhatHappenedToTheCrews()
        {
            startDuty();
            ReportBase report = game.addReportByID("rep_fight").eventScene.reportBase;
            // Every squad is placed on site at the fight with each member at 40 health points.
            foreach (PoliceBase crew in game.policeList)
            {
                crew.behaviour.GoToReport(report);
                crew.behaviour.stateOnsite.setActive();
                report.reportInstance.eventScene.addSquad(crew.squad);
                crew.squad.members.ForEach(m => m.fighter.healthPoints = 40f);
            }

            EngineHost.RunSeconds(1f);
            // After one second the duty has ended, and the report, which was left unsettled, is
            // counted as NOREACTION.
            Assert.False(game.dutyMode);
            Assert.Equal(ReportInstance.ResolveType.NOREACTION, report.reportInstance.wayResolved);
            UnityEngine.UI.Text[] rows = game.dutySummary.teamMembersParent.GetComponentsInChildren<UnityEngine.UI.Text>();
            Assert.NotEmpty(rows);
            // No summary row may contain the localizer's not-found marker, which means every text
            // in the summary was resolved.
            Assert.All(rows, r => Assert.DoesNotContain(LocalizationEditor.LEMConstants.ErrorKeyNotFound, r.text));
        }
    }
}
