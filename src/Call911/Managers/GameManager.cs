/*
 * Runs one city session of a dispatch game in three phases: management, deployment (squads are
 * placed on the map) and a timed duty in which reports and calls arrive and units are sent to
 * them. startDeployment and endDuty run their coroutines behind a loader. startDeploymentCtn
 * checks the squads and spawns the units, startDuty records where they start and starts the clock,
 * Update drives the duty, and endDutyCtn settles money, statistics, recruits and health. Map
 * objects come from the prefab database, are wired to the shared gameEvents by InitializeObject,
 * and are tracked in policeList, reportList and infastructureList. Positions convert between
 * lat/lon and map vectors through cityData's origin and factors.
 */
using System;
using System.Runtime.CompilerServices;
using Assets.Scripts.GameLogic;
using Call911.Assets;
using Call911.Behaviour;
using Call911.Follower;
using Call911.GameLogic;
using Call911.GUI;
using Call911.General;
using Call911.Map;
using Call911.Police;
using Call911.Report;
using LocalizationEditor;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TouchScript.Gestures;
using UnityEngine.Events;
using UnityStandardAssets.ImageEffects;

namespace Call911.Managers
{
    /// <summary>
    /// Singleton that holds the session state. As an IEventSubscriber it hooks SelectPolice onto
    /// its own gameEvents in InitializeSingleton, so any raise of OnPoliceSelect updates
    /// SelectedPoliceTeam.
    /// </summary>
    public class GameManager : Call911.General.Singleton<GameManager>, Call911.General.IEventSubscriber
    {
        private UnitsColors unitsColors;
        [SerializeField]
        private float timeSpeed = 1f;
        /// <summary>
        /// Speed that newCallFailed restores. This class reads it but never assigns it.
        /// </summary>
        internal float lastTimeSpeed = 1f;
        /// <summary>
        /// Shared scale from squad and report speeds to follower units. For example, a squad max
        /// speed of 100 becomes a follower maxSpeed of 2.
        /// </summary>
        public static float SPEED_DIVIDOR = 50f;
        /// <summary>
        /// Duty time remaining, reset to PreferencesEdit.dutyTimeDef at deployment and reduced each
        /// frame by scaled game time. Update clamps it at 0, and once it reaches 0 no new random
        /// reports or conversations are started.
        /// </summary>
        public float timeLeft;
        /// <summary>
        /// True from startDuty until endDuty. It selects whether Update runs the duty loop or only
        /// the management Escape handling.
        /// </summary>
        public bool dutyMode;
        /// <summary>
        /// Set true once deployment begins and false in startDuty; nothing in this class reads it.
        /// </summary>
        public bool deploymentMode;
        /// <summary>
        /// Unit that map clicks and Tab cycling act on. SelectPolice writes it, and it is null when
        /// nothing is selected.
        /// </summary>
        public PoliceBase SelectedPoliceTeam;
        /// <summary>
        /// Report whose window is open. isRollingConversation and the Escape handling both ask it
        /// whether a conversation is running.
        /// </summary>
        public ReportInstance DisplayedReport;
        /// <summary>
        /// Search report whose area panel images are currently shown; changeActiveSearchState
        /// toggles them.
        /// </summary>
        public ReportBase activeSearchRep;
        public List<PoliceBase> policeList = new List<PoliceBase>();
        public List<ObjectBase> infastructureList = new List<ObjectBase>();
        public List<ReportBase> reportList = new List<ReportBase>();
        /// <summary>
        /// Reports created but not yet opened. Their count appears on the new-report button, and
        /// newReportGet opens the first one.
        /// </summary>
        public List<ReportInstance> queuedReportsList = new List<ReportInstance>();
        /// <summary>
        /// Answered conversations that Update ticks every duty frame. startDuty replaces the list
        /// with an empty one.
        /// </summary>
        public List<Conversation> unlocalizedCalls = new List<Conversation>();
        public InfoPanel infoPanel;
        [SerializeField]
        private MapBase map;
        public LevelData levelData;
        public CityData cityData;
        public ReportsGenerator reportGenerator;
        [SerializeField]
        private float overtimeValue;
        [SerializeField]
        public Canvas dutyUI;
        public TopPanel topPanel;
        public ManagmentManager managementUI;
        public NewCallInd newCallButton;
        public RectTransform newReportPanel;
        [SerializeField]
        public Button finishDeployment;
        [SerializeField]
        public DutySummary dutySummary;
        /// <summary>
        /// Toggled by showAll. It controls whether unit status and infrastructure pins are shown.
        /// </summary>
        public bool allDisplayed = true;
        /// <summary>
        /// Set while the quit popup of QuitDuty is open. SetTimeSpeedMx does nothing while it is
        /// true, so it must be cleared before any speed change.
        /// </summary>
        private bool gamePaused;
        /// <summary>
        /// Event hub shared with spawned objects. InitializeObject subscribes their
        /// IEventSubscriber components, and ClearAll unsubscribes police components before
        /// despawning them.
        /// </summary>
        public GameEvents gameEvents = new GameEvents();

        public bool IsGamePaused()
        {
            return this.gamePaused;
        }

        /// <summary>
        /// Only a difficulty of exactly 4 counts as expert. Expert blocks the P pause and stepping
        /// from 0.2 down to 0, and it doubles overtime cost.
        /// </summary>
        public bool IsExpertDifficulty
        {
            get
            {
                return this.levelData.difficulty == 4.0;
            }
        }

        /// <summary>
        /// Opens in the management view, with the duty UI hidden and the camera blurred. It builds
        /// a fresh ReportsGenerator, then starts the tutorial when the preference asks for it.
        /// </summary>
        private void Start()
        {
            GoogleAnalyticsV3.getInstance().LogEvent("GAME", "STARTED", Preferences.cityID, 0L);
            this.dutyUI.gameObject.SetActive(false);
            this.managementUI.gameObject.SetActive(true);
            Camera.main.GetComponent<Blur>().enabled = true;
            this.reportGenerator = new ReportsGenerator();
            if (!Preferences.showTutorial)
                return;
            Singleton<TutorialManager>.instance.startTutorial();
        }

        /// <summary>
        /// Loads the conversation by id from the scenario set, passing forcereload through, and
        /// gives it to the new-call button.
        /// </summary>
        internal void startCall(string conversationId, bool forcereload = false)
        {
            Singleton<GameManager>.instance.newCallButton.newCall(this.levelData.scenarioConversations.loadConversationByID(conversationId, null, forcereload));
        }

        /// <summary>
        /// Spawns an interactable unit for each squad. A squad is skipped only when its first
        /// vehicle has speedModif 0 while a blizzard is active. Later vehicles are not checked.
        /// </summary>
        private void setForLevelData(LevelData ld)
        {
            foreach (PoliceSquad squad in ld.squads)
            {
                if (squad.vehicles[0].ofType.speedModif != 0.0 || !ScenarioEvent.isBlizzard())
                    this.CreatePoliceBase(squad, true, false);
            }
        }

        /// <summary>
        /// Makes reportBase the active search, shows its area images, and moves the camera to
        /// follow it.
        /// </summary>
        internal void selectSearch(ReportBase reportBase)
        {
            activeSearchRep = reportBase;
            changeActiveSearchState(true);
            reportBase.showAndFollow();
        }

        /// <summary>
        /// Spawns a map object for each infrastructure entry in levelData.
        /// </summary>
        public void createObjects()
        {
            foreach (InfrastructureInst infastructure in levelData.infrastructure)
                this.createInfrastructureBase(infastructure);
        }

        /// <summary>
        /// Projected net result of the current duty: awards plus ticket value plus base income,
        /// minus salaries and maintenance. For example, 200 + 50 + 1000 - 800 - 150 gives 300.
        /// Overtime pay is not included.
        /// </summary>
        internal int getBaseIncome()
        {
            return (levelData.statistics.financialAwards + levelData.statistics.ticketsGivenTotalValue + levelData.baseIncome - levelData.getSalaries() - levelData.getVehiclesMaintenance());
        }

        /// <summary>
        /// Runs startDeploymentCtn behind the loader.
        /// </summary>
        public void startDeployment()
        {
            StartCoroutine(loaderBeforeCoroutine(startDeploymentCtn()));
        }

        /// <summary>
        /// dutyMode is cleared before the coroutine starts, so Update stops the duty loop at once.
        /// While timeLeft stays at 0, Update would otherwise call endDuty again on the next frame.
        /// </summary>
        public void endDuty()
        {
            ScenarioEventBehaviour.instance.resetMusic();
            dutyMode = false;
            StartCoroutine(loaderBeforeCoroutine(endDutyCtn()));
        }


        /// <summary>
        /// Shows the loader, then yields one frame so it is drawn before the possibly long
        /// coroutine starts. It hides the loader only after the inner coroutine finishes,
        /// including when that coroutine stops early with yield break.
        /// </summary>
        IEnumerator loaderBeforeCoroutine(IEnumerator coroutine){
            TipManager.instance.displayLoaderWithTip (LEManager.Get ("popup.loader.please_wait"), false, true);
            yield return null; 
            yield return coroutine;
            TipManager.instance.loader.SetActive (false);
        }

        /// <summary>
        /// Checks that deployment may start and shows a popup on the first failed check. If all
        /// pass, it loads conversations, handles the scenario event warning, switches to the
        /// deployment view and spawns the units.
        /// </summary>
        public IEnumerator startDeploymentCtn()
        {

            // The tutorial can refuse deployment. Returning here changes nothing.
            if (!TutorialManager.instance.canStartDeployment())
                yield break;
            // Old path markers are removed before the checks below, so they are gone even when a
            // check stops deployment.
            foreach (Transform child in this.map.PathsNode)
                UnityEngine.Object.Destroy(child.gameObject);
            // Checks run in this order: at least one squad, valid teams, then at least one police,
            // medical and fire vehicle. Counts are by vehicle, not by squad.
            if (levelData.squads.Count == 0)
            {
                PopUpManager.instance.displayPopUp(LEManager.Get("popup.message.no_team"), null);
                yield break;
            }
            else if (!ManagmentManager.instance.validateTeams())
            {
                PopUpManager.instance.displayPopUp(LEManager.Get("popup.message.invalidTeams"), null);
                yield break;
            }
            else if (getSpecificTeamCount("police", levelData.squads.ToArray()) < 1)
            {
                PopUpManager.instance.displayPopUp(LEManager.Get("pol.team.valid"), null);
                yield break;
            }
            else if (getSpecificTeamCount("medical", levelData.squads.ToArray()) < 1)
            {
                PopUpManager.instance.displayPopUp(LEManager.Get("med.team.valid"), null);
                yield break;
            }
            else if (getSpecificTeamCount("fire", levelData.squads.ToArray()) < 1)
            {
                PopUpManager.instance.displayPopUp(LEManager.Get("fire.team.valid"), null);
                yield break;
            }
            else if (levelData.scenarioConversations.conversations.Count == 0 && levelData.answerCalls)
                yield return StartCoroutine(levelData.scenarioConversations.loadConversationsList());


            // The event block runs only outside the tutorial, when loadScenarioEvent succeeds and
            // the search tutorial cannot start. The outer if has no braces around the inner one,
            // so the deployment steps after the block run either way.
            if (!TutorialManager.instance.tutorialBegan && levelData.loadScenarioEvent())
            if (!TutorialManager.instance.canStartSearchTutorial())
                {
                    
                    // Confirming the popup starts closingWarning, and cancelling clears
                    // canStartDeployment. The loader is hidden so the popup can be seen. The loop
                    // then polls each frame until warningBeforeStart turns false, and it abandons
                    // deployment if the player cancelled.
                    if (levelData.scenarioEvent.warningBeforeStart)
                    {
                        bool canStartDeployment = true;
                        PopUpManager.instance.displayPopUp(LEManager.Get(this.levelData.scenarioEventid + ".desc"), () =>
                       {
                           StartCoroutine(this.levelData.scenarioEvent.closingWarning());
                       }, () => canStartDeployment = false);
                        TipManager.instance.loader.SetActive(false);
                        while (this.levelData.scenarioEvent.warningBeforeStart)
                        {
                            if (!canStartDeployment)
                                yield break;
                            yield return null;
                        }
                        
                    }

                // After any warning has passed, the event builds its deployment content and loads
                // its conversations.
                this.levelData.scenarioEvent.generateOnDeploy();
                this.levelData.scenarioEvent.loadEventConversations();
            }
            TutorialManager.instance.notifyAction(TutorialManager.TUTORIALACTION.DEPLOYMENT);
            // Enters deployment. The clock is reset to the default duty length, overtime is
            // zeroed, the duty UI replaces management, and units are spawned from the squads.
            deploymentMode = true;
            timeLeft = PreferencesEdit.instance.dutyTimeDef;
            overtimeValue = 0.0f;
            managementUI.gameObject.SetActive(false);
            dutyUI.gameObject.SetActive(true);
            finishDeployment.gameObject.SetActive(true);
            setForLevelData(levelData);
            if (levelData.scenario == null)
                levelData.scenario = new Scenario();
            newCallButton.hideIndicator();
            newReportPanel.GetComponent<Animator>().Play("Hidden");
            Camera.main.GetComponent<Blur>().enabled = false;
            // Deployment runs at 10x speed. startDuty later drops it to 1.
            SetTimeSpeedMx(10f, false);
            // The save is written before statistics are replaced by a fresh Statistics object, so
            // it holds the figures that existed before this deployment.
            levelData.SaveXML();
            levelData.statistics = new Statistics();
            UnitsTab.instance.addReinforcementPanels();
            infoPanel.UpdateInfoPanel();
        }

        /// <summary>
        /// With a 17% chance per call, picks a random event from the possible ones whose id is not
        /// yet in eventsLog. For example, with possible [a, b, c] and b logged, it returns a or c.
        /// It returns null when the roll fails or every possible event is already logged.
        /// </summary>
        internal EventLog getEventChance()
        {
            const float chance = 0.17f;
            if (chance > UnityEngine.Random.value)
            {
                var allBuyedEvents = levelData.getPossibleEvents();
                var availableEvents = new List<string>();
                for (int i = 0; i < allBuyedEvents.Count; i++)
                {
                    if (!levelData.eventsLog.Exists(x => x.id == allBuyedEvents[i]))
                        availableEvents.Add(allBuyedEvents[i]);
                }
                if (availableEvents.Count > 0)
                    return new EventLog(availableEvents [UnityEngine.Random.Range (0, availableEvents.Count)]);
            }
            return null;
        }
        public void startDuty()
        {
            

            // The tutorial can block the start of the duty. In that case nothing changes and
            // deployment stays active.
            if (!TutorialManager.instance.canStartDuty() )
                return;
            TutorialManager.instance.notifyAction(TutorialManager.TUTORIALACTION.STARTDUTY);
            topPanel.clear();
            this.unlocalizedCalls = new List<Conversation>();
            // Report popularities are set before the clock starts. Scenario conversations are
            // prepared only when calls are answered.
            this.reportGenerator.setPopularities();
            if (levelData.answerCalls)
                this.levelData.scenarioConversations.prepare();
            else this.levelData.scenarioConversations.timeToNextCall = 1000;
            // Drops from the 10x deployment speed to normal speed.
            SetTimeSpeedMx(1f);
            finishDeployment.gameObject.SetActive(false);
            Singleton<MenuAudio>.instance.fadeout();
            Singleton<RadioControllerNew>.instance.play();
            deploymentMode = false;
            dutyMode = true;
            Singleton<ManagmentManager>.instance.clearScreen();
            finishDeployment.gameObject.GetComponent<Animator>().Play("Pressed");
            // Stores each squad's starting point as lat/lon from its unit's local position,
            // matching units by squadNo; the first match wins. A squad without a spawned unit,
            // such as one skipped in a blizzard, keeps its previous assignedToPlace.
            for (int i = 0; i < this.levelData.squads.Count; ++i)
            {
                for (int j = 0; j < this.policeList.Count; ++j)
                {
                    if (this.levelData.squads[i].squadNo == this.policeList[j].squad.squadNo)
                    {
                        this.levelData.squads[i].assignedToPlace = VectToLatLon(this.policeList[j].transform.localPosition.x, this.policeList[j].transform.localPosition.y);
                        break;
                    }
                }
            }
            if(TutorialManager.instance.canStartSearchTutorial())
                TutorialManager.instance.startSearchTutorial();


        }

        /// <summary>
        /// Works only during a duty. It finds the "spawnpoint" nearest to the unit, converts it
        /// back to map space, and drives the unit there. The unit is removed only when it arrives.
        /// </summary>
        public void takeBackReinforcement(PoliceBase p)
        {
            if (!dutyMode)
                return;
            var warehouse = new NearestPoint(Singleton<GameManager>.instance.VectToLatLon(p.transform.position.x, p.transform.position.y),"spawnpoint");
            var position = Singleton<GameManager>.instance.latLonToVect(warehouse.lat, warehouse.lon);
            p.Follower.GoTo(position, () => this.removeReinforcement(p));
        }

        /// <summary>
        /// Takes the unit out of policeList, switches its behaviour off and hides it. It then
        /// checks whether any operative unit is left, since this may have been the last one.
        /// </summary>
        public void removeReinforcement(PoliceBase p)
        {
            this.policeList.Remove(p);
            p.behaviour.stateOff.setActive();
            p.gameObject.SetActive(false);
            this.checkIfEndDuty();
        }

        /// <summary>
        /// In a duty, this advances the clock, starts conversations and random reports, ticks
        /// reports and calls, and handles the keyboard. Outside a duty, only Escape is handled.
        /// </summary>
        private void Update()
        {
            if (dutyMode)
            {
                timeLeft -= getGameTimeDelta();
                // At time 0, the duty ends only when no report is open and neither a conversation
                // nor the tutorial is running. Otherwise, on difficulty above 2, overtime builds
                // up and the clock animation plays once. On lower difficulty, the clock simply
                // waits at 0.
                if (this.timeLeft <= 0.0)
                {
                    this.timeLeft = 0.0f;
                    if (this.reportList.Count == 0 && !this.isRollingConversation() && !TutorialManager.instance.isRolling())
                        this.endDuty();
                    else if (levelData.difficulty > 2f)
                    {
                        this.overtimeValue = this.overtimeValue + this.getGameTimeDelta();
                        if (!this.levelData.statistics.overtime)
                        {
                            this.levelData.statistics.overtime = true;
                            this.topPanel.clock.timeAnimator.Play("DiutyTimeOver");
                        }
                    }
                }
                // New conversations need time left. Below difficulty 3 any time will do. Above
                // difficulty 2 more than 30 must remain, so difficulty 4 with 25 left gets none,
                // while difficulty 2.5 passes the first test.
                if (!TutorialManager.instance.isRolling()
                && this.timeLeft > 0.0 && (this.levelData.difficulty < 3.0 || this.levelData.difficulty > 2.0 && this.timeLeft > 30.0))
                        this.levelData.scenarioConversations.checkConversation();

                // The loops run over copies, so reports and calls can be added or removed during
                // their own iterate without breaking enumeration.
                var tmpReports = new List<ReportBase>(reportList);
                foreach (var rep in tmpReports)
                {
                    rep.reportInstance.eventScene.iterate(getGameTimeDelta());
                    rep.reportInstance.iterate(getGameTimeDelta());
                }
                var tmpConvs =  new List<Conversation>(this.unlocalizedCalls);
                foreach (var c in tmpConvs)
                {
                    c.iterate();
                }
                // A random report needs the tutorial to be idle, the generator to say it is due,
                // and time left. It is placed with randSafeLocation(20, 5).
                if (!TutorialManager.instance.isRolling() &&  reportGenerator.checkForNewReport() && timeLeft > 0f)
                {
                    TutorialManager.instance.notifyAction(TutorialManager.TUTORIALACTION.NEWREPORT);
                    ReportInstance newRep = reportGenerator.getNewRandomReport();
                    newRep.randSafeLocation(20f, 5);
                    addReport(newRep);
                }
                levelData.checkScenarioEvent();
                // Escape acts on one thing, in priority order: close the open report unless its
                // conversation is running, else clear the selection, else offer to quit when not
                // already paused.
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    if (DisplayedReport != null  && !DisplayedReport.isRollingConversation())
                        hideDisplayed();
                    else if (SelectedPoliceTeam != null)
                        this.gameEvents.RaiseOnPoliceSelect(null);
                    else if (!this.gamePaused)
                        this.QuitDuty();
                }
                if (Input.GetKeyDown(KeyCode.Space))
                    this.showAll();
                if (Input.GetKeyDown(KeyCode.Tab))
                    this.selectNextUnit();
                // P pauses the game, except during a conversation or on expert difficulty.
                if (Input.GetKeyDown(KeyCode.P)&&!isRollingConversation() && !IsExpertDifficulty)
                    SetTimeSpeedMx(0.0f, false);
                if (Input.GetKeyDown(KeyCode.Z))
                    this.changeTimeReqestDelta(-1);
                else if (Input.GetKeyDown(KeyCode.X))
                    this.changeTimeReqestDelta(1);
            }
            else
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Outside a duty, Escape closes the duty summary first. Only when no summary is
                // shown does it ask to quit to the menu.
                if (this.dutySummary.gameObject.activeSelf)
                    this.dutySummary.hideSummary();
                else this.QuitManagement();
            }
        }

        /// <summary>
        /// Moves the selection to the unit after the selected one, wrapping to 0. Units whose
        /// PressGesture is disabled cannot be selected, so the search jumps past the last such
        /// unit. For example, in [A, B(off), C] with A selected, the next is B, the last disabled
        /// index is 1, and C is chosen. When no listed unit matches the selection, nothing is
        /// raised.
        /// </summary>
        private void selectNextUnit()
        {
            for (int i = 0; i < this.policeList.Count; ++i)
            {
                if (this.policeList[i] == this.SelectedPoliceTeam)
                {
                    int next = i + 1;
                    if (next >= this.policeList.Count)
                        next = 0;
                    if (!this.policeList[next].transform.GetChild(0).GetComponentInChildren<PressGesture>().enabled)
                    {
                        next = this.policeList.FindLastIndex(x => !x.transform.GetChild(0).GetComponentInChildren<PressGesture>().enabled) + 1;
                        if (next >= this.policeList.Count)
                            next = 0;
                    }
                    this.gameEvents.RaiseOnPoliceSelect(this.policeList[next]);
                    this.gameEvents.RaiseOnPoliceSelect(this.policeList[next]);
                    break;
                }
            }
        }

    /// <summary>
    /// Closes the open report window, if any, and forgets it.
    /// </summary>
    public void hideDisplayed()
    {
            if (this.DisplayedReport == null)
                return;
            DisplayedReport.hideReportWindow();
            DisplayedReport = null;
        }

        /// <summary>
        /// The button is refreshed only when the report was actually in the queue.
        /// </summary>
        internal void removeFromQueue(ReportInstance reportInstance)
        {
            if (queuedReportsList.Contains(reportInstance))
            {
                queuedReportsList.Remove(reportInstance);
                setReportsButton();
            }
        }

        /// <summary>
        /// Creates a report from its type id, gives it a random location and adds it.
        /// </summary>
        public ReportInstance addReportByID(string id)
        {
            var newRep = reportGenerator.newReportByID(id);
            newRep.randSafeLocation(20f, 5);
            this.addReport(newRep);
            return newRep;
        }

        //return the report - it can differ from input if it's 'search' type
        public ReportBase addReport(ReportInstance ri)
        {
            // For search reports, the base just made is replaced by the one createSearch returns,
            // and ri switches to that base's instance. The queue therefore holds the search
            // instance.
            var report = createReportBase(ri);
            if (ri.ofType.type == "search")
            {
                report = reportGenerator.createSearch(ri);
                ri = report.reportInstance;
            }
            report.GetComponent<ReportVisual>().blink();
            // The queue grows before the button refresh, so the refresh shows the new count and
            // plays the slide-up sound.
            queuedReportsList.Add(ri);
            setReportsButton();
            Debug.Log("New Report! " + ri.ofType.name + " ");
            return report;
        }

        /// <summary>
        /// Flips allDisplayed and applies the new value to every unit status and infrastructure
        /// pin.
        /// </summary>
        public void showAll()
        {
            this.allDisplayed = !this.allDisplayed;
            foreach (PoliceBase policeBase in this.policeList)
                policeBase.GetComponent<PoliceVisual>().showStatus(this.allDisplayed);
            foreach (ObjectBase infastructure in this.infastructureList)
                infastructure.pin.gameObject.SetActive(this.allDisplayed);
        }


        /// <summary>
        /// Hooks SelectPolice onto the shared events and creates an AssetDLCManager object when the
        /// scene has none.
        /// </summary>
        protected override void InitializeSingleton()
        {
            Debug.Log("GameManager InitializeSingleton");
            SubscribeToEvents(this.gameEvents);
            if(!FindObjectOfType<AssetDLCManager>())
                new GameObject("AssetDLCManager", typeof(AssetDLCManager));
        }

        public void StartGameOnMap(string mapName)
        {
            Application.LoadLevel(mapName);
        }

        /// <summary>
        /// When no unit is operative, every open report gets its ignore opinion and NOREACTION, is
        /// failed, and the duty ends.
        /// </summary>
        public void checkIfEndDuty()
        {
            if (!this.anyTeamOperative())
            {
                // failReport reaches FailReport, which removes the report from reportList, so
                // the loop runs over a copy.
                foreach (ReportBase reportBase in new List<ReportBase>(this.reportList))
                {
                    reportBase.reportInstance.finalOpinion = reportBase.reportInstance.getIgnoreOpinion();
                    reportBase.reportInstance.wayResolved = ReportInstance.ResolveType.NOREACTION;
                    reportBase.failReport();
                }
                this.endDuty();
            }
        }

        /// <summary>
        /// True as soon as any unit's state name is not "OFF". An empty policeList gives false, so
        /// checkIfEndDuty then ends the duty.
        /// </summary>
        private bool anyTeamOperative()
        {
            foreach (PoliceBase policeBase in this.policeList)
            {
                if (policeBase.behaviour.getStateName() != "OFF")
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Settles a finished duty. It adds reputation awards, advances a running scenario event,
        /// folds duty statistics into global ones, pays cash, reshapes the recruit pool, heals or
        /// injures members, checks achievements and shows the summary in the management view.
        /// </summary>
        public IEnumerator endDutyCtn()
        {
            TutorialManager.instance.notifyAction(TutorialManager.TUTORIALACTION.ENDDUTY);
            Singleton<RadioControllerNew>.instance.mute();
            Call911.General.Singleton<MenuAudio>.instance.fadein();
            // Two reputation awards, each clamped at 0. With reputation 20 and dutiesDone 0, the
            // first is 20 * 500 = 10000. The second is (20 / 10) * 5000 / ((0 + 10) / 10) = 10000.
            // dutiesDone is read here before it is incremented below.
            levelData.statistics.financialAwards += (int)Math.Max(0.0,(levelData.statistics.reputation * 500.0));
            levelData.statistics.financialAwards += (int)Math.Max(0, ((levelData.statistics.reputation / 10.0f)* 5000.0f /((levelData.globalStatistics.dutiesDone + 10)/10)));

            // A logged scenario event whose final listed duty is still at or past its dutyNo moves
            // to its next duty, except during the tutorial.
            EventLog runningEvent = levelData.eventsLog.Find(x => x.id == this.levelData.scenarioEventid);
            if (runningEvent != null &&
                ScenarioEvent.getEventByID(runningEvent.id).duties.Last() >= runningEvent.dutyNo
                && !TutorialManager.instance.tutorialBegan)//avoid hurting tutorial
                runningEvent.dutyNo++;


            levelData.globalStatistics.dutiesDone++;
            if (LevelData.careerMode == CareerModes.SINGLECITY && LevelData.isCareer)
            {
                levelData.globalStatistics.dutiesOneCityMode++;
            }
            levelData.globalStatistics.criminalsCatched += levelData.statistics.criminalsCatched;
            levelData.globalStatistics.injuriedInHospital += levelData.statistics.injuriedInHospital;
            levelData.globalStatistics.reportsDoneTotal += levelData.statistics.reportsDoneTotal;
            levelData.globalStatistics.ticketsGivenTotal += levelData.statistics.ticketsGivenTotal;
            levelData.globalStatistics.unresolvedReports += levelData.statistics.unresolvedReports;
            levelData.globalStatistics.reputation += levelData.statistics.reputation;
            levelData.globalStatistics.death += levelData.statistics.death;
            levelData.globalStatistics.firstAidGiven += levelData.statistics.firstAidGiven;

            levelData.globalStatistics.ticketsGivenTotalValue += levelData.statistics.ticketsGivenTotalValue;
            levelData.globalStatistics.financialAwards += levelData.statistics.financialAwards;

            // Cash is changed by salaries, maintenance, base income and awards, and awards now
            // include the reputation amounts. getOvertimePay returns a negative value, so overtime
            // lowers cash.
            levelData.addCash(-levelData.getSalaries());
            levelData.addCash(-levelData.getVehiclesMaintenance());
            levelData.addCash(levelData.baseIncome);
            levelData.addCash(levelData.statistics.financialAwards);
            if (levelData.statistics.overtime)
                levelData.addCash(getOvertimePay());
            else
            {
                // The overtime achievement is unlocked only when a duty on difficulty above 2
                // finished without overtime.
                if (levelData.difficulty > 2f)
                    AchievementManager.instance.unlockAchievement("achiv_overtime");
            }
            //compute rep
            levelData.statistics.maxReputationToGet = levelData.statistics.getMaxDutyReputation();
            levelData.globalStatistics.maxReputationToGet += levelData.statistics.maxReputationToGet;
            // Efficiency is sent to analytics only when it is at most 100. The event name carries
            // the career mode, or FREEGAME outside a career.
            var cityEfficiency = levelData.statistics.getEfficiency(levelData.statistics.maxReputationToGet);
            if (cityEfficiency <= 100)
                GoogleAnalyticsV3.getInstance().LogEvent(string.Format("DUTYEFFICIENCY_{0}", LevelData.isCareer ? LevelData.careerMode.ToString() : "FREEGAME"), levelData.cityId, levelData.globalStatistics.dutiesDone.ToString(), cityEfficiency);

            Singleton<ManagmentManager>.instance.setCashButton(levelData.cash);
            // Time stops before ClearAll despawns the units and reports.
            SetTimeSpeedMx(0f);
            ClearAll();
            levelData.scenarioEvent = null;


            // The candidate pool is capped at 7 plus the city level, and excess candidates are
            // removed at random. For example, at level 2 with 12 candidates the cap is 9, so 3 are
            // dropped.
            int clevel = cityData.getCityLevel();
            const int minCandidates = 7;
            var maxCandidates = minCandidates + clevel;
            var toQuit = levelData.recruitablePoliceman.Count - maxCandidates;
            while (toQuit > 0)
            {
                var quit = UnityEngine.Random.Range(0, levelData.recruitablePoliceman.Count);
                levelData.recruitablePoliceman.RemoveAt(quit);
                toQuit--;
            }

            //new candidates
            for (var toRecruit = (0.5f + UnityEngine.Random.value) * (1 + clevel / 5); toRecruit > 0; toRecruit--)
            {
                // Each recruit loop runs ceil(toRecruit) times. The scale (1 + clevel / 5) uses
                // integer division, so it is 1 for levels 0 to 4. A roll of 0.5 to 1.5 then adds
                // one or two policemen, and level 5 doubles that to one to three.
                Debug.LogWarning("adding policeman to recruitable");
                levelData.recruitablePoliceman.Add(new Policeman());
            }
            for (var toRecruit = (0.25f + UnityEngine.Random.value) * (1 + clevel / 5); toRecruit > 0; toRecruit--)
            {
                // The base for medics is 0.25, so at levels 0 to 4 the roll of 0.25 to 1.25 still
                // adds one or two, with two less likely.
                Debug.LogWarning("adding medic to recruitable");
                levelData.recruitablePoliceman.Add(new Medic());
            }
            for (var toRecruit = (0.5f + UnityEngine.Random.value) * (1 + clevel / 5); toRecruit > 0; toRecruit--)
            {
                Debug.LogWarning("adding fireman to recruitable");
                levelData.recruitablePoliceman.Add(new Fireman());
            }

            //recover health
            foreach (var squad in levelData.squads)
            {
                // A member at or above 100 minus hpRecoveryPerDuty is healed to 100. Any other
                // member not already unassigned moves to injured and is logged. With a recovery of
                // 20, 85 heals fully while 70 is injured. The loop runs over a copy, so
                // squad.members may change during moveToInjured.
                foreach (var teamMember in squad.members.ToList())
                {
                    if (teamMember.fighter.healthPoints >= 100-TeamMember.hpRecoveryPerDuty)
                        teamMember.fighter.healthPoints = 100;
                    else if (!levelData.unassignedPoliceman.Contains(teamMember))
                        {
                            teamMember.moveToInjured();
                            levelData.statistics.addTeamMemberEvent(teamMember, TeamMemberEvent.TeamMemberEventType.INJURED);
                        }
                }
            }
            //recover heath for injured
            foreach (var teamMember in levelData.unassignedPoliceman)
            {
                // Unassigned members recover hpRecoveryPerDuty, capped at 100. If any is still
                // below 50 afterwards, the heart achievement is unlocked.
                var health = teamMember.fighter.healthPoints;
                if (health < 100)
                {
                    health += TeamMember.hpRecoveryPerDuty;
                    if (health > 100)
                        health = 100;
                    teamMember.fighter.healthPoints = health;
                }

                if (health < 50)
                  AchievementManager.instance.unlockAchievement("achiv_heart");
            }
            // An exception from the Steam stats calls is logged as a warning, so the rest of the
            // end-of-duty flow still runs.
            try
            {
                checkAchievements();
            }
            catch (Exception ex)
            {
                Debug.LogWarning("Steam error " + ex);
            }

            dutyUI.gameObject.SetActive(false);
            Camera.main.GetComponent<Blur>().enabled = true;
            Singleton<ManagmentManager>.instance.gameObject.SetActive(true);
            updateShopsInSingleMode();
            Singleton<ManagmentManager>.instance.fillScreen(levelData);
            Singleton<ManagmentManager>.instance.setCashButton(levelData.cash);
            dutySummary.showSummary();
            dutySummary.canCheckConditions = true;

            // Clearing the conversations makes the next deployment fetch them again.
            levelData.scenarioConversations.conversations.Clear();
            yield return null;
        }

        /// <summary>
        /// Only in a single-city career with non-negative reputation: when the duty count and
        /// global efficiency reach the city's end conditions and another chapter exists, it moves
        /// to the next chapter. The next chapter's buyable equipment and vehicles are merged in
        /// without duplicates.
        /// </summary>
        private void updateShopsInSingleMode(){
            if (LevelData.careerMode == CareerModes.SINGLECITY && LevelData.isCareer && levelData.statistics.reputation >= 0) {
                PlayerProfileManager.profileInstance.campaign.LoadChapters();
                int chapter = levelData.globalStatistics.chapter;
                if (chapter < PlayerProfileManager.profileInstance.campaign.GetChaptersCount && levelData.globalStatistics.dutiesDone >= levelData.endCityAfterDuties && levelData.globalStatistics.getEfficiency (levelData.globalStatistics.maxReputationToGet) >= levelData.endConditions.efficiency) {
                    LevelData newCity = PlayerProfileManager.profileInstance.campaign.getChapterByNumber (chapter + 1);
                    levelData.globalStatistics.chapter = chapter + 1;
                    foreach (string s in newCity.buyableEquipent) {
                        if (!levelData.buyableEquipent.Contains (s))
                            levelData.buyableEquipent.Add (s);
                    }
                    foreach (string s in newCity.buyableVehicle) {
                        if (!levelData.buyableVehicle.Contains (s))
                            levelData.buyableVehicle.Add (s);
                    }
                }
            }

        }

        /// <summary>
        /// Overtime cost as a share of salaries. With overtimeValue 60, dutyTimeDef 300 and
        /// salaries 1000, the factor is 0.2 and the result is -200. Expert doubles it to -400, and
        /// the fraction is truncated toward zero by the int cast.
        /// </summary>
        public int getOvertimePay()
        {
            var overtimeFactor = overtimeValue / Singleton<PreferencesEdit>.instance.dutyTimeDef;
            var overtimePay = -levelData.getSalaries() * overtimeFactor;
            if (IsExpertDifficulty)
                overtimePay *= 2;
            return (int) overtimePay;
        }

        /// <summary>
        /// Calls onEnd when the career mode's end condition is met. A single city that reaches its
        /// duty count with too little efficiency shows a failure popup instead, offering the
        /// checkpoint or the menu. A mode not listed does nothing.
        /// </summary>
        internal void checkIfSuccess(System.Action onEnd)
        {
            switch (LevelData.careerMode)
            {
                case CareerModes.CAMPAIGN:
                    if (levelData.globalStatistics.dutiesDone >= levelData.endCityAfterDuties)
                    {
                        onEnd();
                    }
                    break;
                case CareerModes.DAILYROUTINE:
                    if (levelData.endConditions.checkReputation())
                        onEnd();
                    break;
                case CareerModes.SINGLECITY:
                    if (levelData.globalStatistics.dutiesDone >= levelData.endCityAfterDuties)
                    {
                        
                        var efficiency = levelData.globalStatistics.getEfficiency(levelData.globalStatistics.maxReputationToGet);
                        if (efficiency >= levelData.endConditions.efficiency)
                            onEnd();
                        else
                            PopUpManager.instance.displayPopUp(LEManager.Get("popup.message.failedCity"), LoadCheckpoint, LoadToMenu);
                    }
                    break;
            }
        }

        /// <summary>
        /// Deletes this city's single-city save before going to the menu.
        /// </summary>
        private void LoadToMenu()
        {
            File.Delete(PlayerProfileManager.oneCityLastSave(Preferences.cityID));
            StartCoroutine(menuCoroutine());
        }

        /// <summary>
        /// Deletes the single-city save, then replays the current chapter's animation.
        /// </summary>
        private void LoadCheckpoint()
        {
            File.Delete(PlayerProfileManager.oneCityLastSave(Preferences.cityID));
            CreditsManager.instance.LoadChapterAnimation(levelData.globalStatistics.chapter, true);
        }

        /// <summary>
        /// A negative duty reputation counts as failure. The popup offers a level reload or the
        /// menu, and the method returns true.
        /// </summary>
        internal bool checkIfFailure()
        {
            if (levelData.statistics.reputation < 0)
            {
                PopUpManager.instance.displayPopUp(LEManager.Get("popup.message.failedCity"), () => StartCoroutine(TipManager.instance.levelLoadCoroutine()), () => StartCoroutine(menuCoroutine()));
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Sets the flag before the menu loads so the menu can show the unlocked city.
        /// </summary>
        internal void showUnlockedCity()
        {
            ScenarioManager.canShowUnlockedCity = true;
            this.StartCoroutine(menuCoroutine());
        }

        /// <summary>
        /// Stats are requested from Steam first and stored after all updates. The duty counter and
        /// the fire and road counters go through setAchievementStat, and the other achievements are
        /// unlocked directly.
        /// </summary>
        private void checkAchievements()
        {
            SteamUserStats.RequestCurrentStats();

            //meritorious award
            AchievementManager.instance.setAchievementStat("stat_dutiesDone", 1, "achiv_meritorius");
            //Valor award for succeeding 3 duties in row whitout innocent criminal deaths
            bool badOpinionFound = false;
                // Any removed report with a final opinion of -3 or below breaks the streak. The
                // streak also needs zero deaths across all duties, not just this one.
                foreach (ReportInstance report in levelData.statistics.removedReports)
                {
                    if (report.finalOpinion <= -3.0f)
                    {
                        badOpinionFound = true;
                        break;
                    }
                }
            // The streak grows on a clean duty and resets otherwise. Valor unlocks only when the
            // count is exactly 3, so later clean duties do not unlock it again.
            if (!badOpinionFound && levelData.globalStatistics.death == 0)
            {
                levelData.succeedDutyInRow++;
                if (levelData.succeedDutyInRow == 3)
                {
                    AchievementManager.instance.unlockAchievement("achiv_valor");
                }
            }
            else
            {
                levelData.succeedDutyInRow = 0;
            }

            if (levelData.statistics.reputation >= 100)
                AchievementManager.instance.unlockAchievement("achiv_community");
            // Only RESOLVED reports count. Fire and road reports raise their stats, and the
            // sacrifice achievement needs a scene where criminals did not escape and an EventDead
            // with whatWasIt set.
            foreach (ReportInstance report in levelData.statistics.removedReports) {
                if (report.wayResolved == ReportInstance.ResolveType.RESOLVED) {
                    //firefighter for absolute NoFire responsing
                    if (report.ofType.type == "fire") {
                        AchievementManager.instance.setAchievementStat("stat_fireworksDone", 1, "achiv_fires");
                    }
                    else if (report.ofType.type == "road") {
                        AchievementManager.instance.setAchievementStat("stat_roadworksDone", 1, "achiv_driving");
                    }
                    //if at least one report resolved with a victim sacrefice
                    if (!report.eventScene.criminalsEscaped) {
                        foreach (var ev in report.eventScene.getElements().Values) {
                            if (ev is EventDead && (ev as EventDead).whatWasIt != null) { //ignore unidentified psychos
                                AchievementManager.instance.unlockAchievement("achiv_sacrefice");
                                break;
                            }
                        }
                    }
                }
            }
            SteamUserStats.StoreStats();
        }

        /// <summary>
        /// Empties the map and lists after a duty. Police components are unsubscribed from
        /// gameEvents before despawning, and report bases are despawned too. The tabs, queue and
        /// open window are cleared, and the tutorial is reset and hidden.
        /// </summary>
        private void ClearAll()
        {
            foreach (PoliceBase policeBase in this.policeList)
            {
                policeBase.GetComponent<PoliceBehaviourComponent>().UnSubscribeFromEvents(this.gameEvents);
                policeBase.GetComponent<PoliceVisual>().UnSubscribeFromEvents(this.gameEvents);
                Singleton<PrefabsDatabase>.instance.Despawn(policeBase.gameObject);
            }
            foreach (Transform child in this.map.OtherNode)
                Destroy(child.gameObject);
            foreach (Transform child in this.map.PathsNode)
                Destroy(child.gameObject);
            foreach (ReportBase reportBase in this.reportList)
                Singleton<PrefabsDatabase>.instance.Despawn(reportBase.gameObject);
            Singleton<UnitsTab>.instance.clearReinforcements();
            Singleton<UnitsTab>.instance.tabController.clearAll();
            Singleton<ReportsTab>.instance.tabController.clearAll();
            this.policeList.Clear();
            this.reportList.Clear();
            this.queuedReportsList.Clear();
            this.newCallButton.hideIndicator();
            this.hideDisplayed();
            TutorialManager.instance.tutorialBegan = false;
            if (TutorialManager.instance.gameObject.activeSelf)
                TutorialManager.instance.gameObject.SetActive(false);
        }

        /// <summary>
        /// The speed to restore is taken before pausing: 0.2 during a conversation, otherwise the
        /// current speed. SetTimeSpeedMx(0) must run before gamePaused is set, because it does
        /// nothing once paused.
        /// </summary>
        public void QuitDuty()
        {
            float gameSpeed = isRollingConversation() ? 0.2f : timeSpeed;
            SetTimeSpeedMx(0f, isRollingConversation());
            gamePaused = true;
            if (TutorialManager.instance.state == TutorialManager.TUTORIAL_PHASE.OFF)
            {
                PopUpManager.instance.displayPopUp(LEManager.Get("popup.message.quitDuty"), () => StartCoroutine(menuCoroutine()), () => UnPauseGame(gameSpeed));
            }
            else
            {
                // In the search tutorial only the text up to the first '?' is kept, so "Skip? More
                // text" becomes "Skip?".
                string message;
                if (TutorialManager.instance.searchTutorialEnabled)
                    message = LEManager.Get("tutorial.SURESKIP").Split('?')[0]+"?";
                else
                    message = LEManager.Get("tutorial.SURESKIP");
                PopUpManager.instance.displayPopUp(message, () => TurnOffTutorial(gameSpeed), () => UnPauseGame(gameSpeed));
            }
        }

        /// <summary>
        /// gamePaused is cleared first, because SetTimeSpeedMx returns early while it is set.
        /// </summary>
        private void UnPauseGame(float gameSpeed)
        {
            gamePaused = false;
            SetTimeSpeedMx(gameSpeed, isRollingConversation());
        }

        private void TurnOffTutorial(float gameSpeed)
        {
            UnPauseGame(gameSpeed);
            TutorialManager.instance.turnOffTutorial();
        }

        /// <summary>
        /// Outside the tutorial, confirming saves and goes to the menu. In the tutorial, confirming
        /// turns the tutorial off.
        /// </summary>
        internal void QuitManagement()
        {
            if (TutorialManager.instance.state == TutorialManager.TUTORIAL_PHASE.OFF)
                PopUpManager.instance.displayPopUp(LEManager.Get("popup.message.quitToMenu"), () => this.goToMenu(true), null);
            else
                PopUpManager.instance.displayPopUp(LEManager.Get("tutorial.SURESKIP"), TutorialManager.instance.turnOffTutorial, null);

        }

        /// <summary>
        /// Optionally saves levelData, then loads the menu behind a loader.
        /// </summary>
        public void goToMenu(bool save)
        {
            if (save)
                levelData.SaveXML();
            StartCoroutine(menuCoroutine());
        }

        /// <summary>
        /// Shows the loader and yields one frame so it is drawn. It then leaves career mode and
        /// loads the Menu scene.
        /// </summary>
        public IEnumerator menuCoroutine()
        {
            
            TipManager.instance.displayLoaderWithTip(LEManager.Get("popup.loader.loading_menu"), true, true);
            yield return null;
            LevelData.isCareer = false;
            SceneManager.LoadScene("Menu");

        }

        /// <summary>
        /// Frame time scaled by speed. For example, a 0.016 s frame at 4x gives 0.064 of game time.
        /// </summary>
        public float getGameTimeDelta()
        {
            return Time.deltaTime * getTimeMultiplexer();
        }

        public float getTimeMultiplexer()
        {
            return timeSpeed;
        }

        /// <summary>
        /// Asks the clock for the next speed among 0, 0.2, 1, 2 and 4. Up from 4, down from 0, or
        /// any value outside the list asks for nothing. On expert, 0.2 cannot step down to 0.
        /// </summary>
        private void changeTimeReqestDelta(int dir)
        {
            if (dir > 0)
            {
                if (getTimeMultiplexer() == 0f)
                    topPanel.clock.changeTimeRequest(0.2f);
                else if (getTimeMultiplexer() == 0.2f)
                    topPanel.clock.changeTimeRequest(1f);
                else if (getTimeMultiplexer() == 1f)
                    topPanel.clock.changeTimeRequest(2f);
                else if (getTimeMultiplexer() == 2f)
                    topPanel.clock.changeTimeRequest(4f);
            }
            else if (getTimeMultiplexer() == 4f)
                topPanel.clock.changeTimeRequest(2f);
            else if (getTimeMultiplexer() == 0.2f && !IsExpertDifficulty)
                this.topPanel.clock.changeTimeRequest(0.0f);
            else if (getTimeMultiplexer() == 1f)
                this.topPanel.clock.changeTimeRequest(0.2f);
            else if (getTimeMultiplexer() == 2f)
                this.topPanel.clock.changeTimeRequest(1f);
        }

        /// <summary>
        /// Passing false lets a caller that updates the panel itself, such as CollectReport, avoid
        /// a second refresh.
        /// </summary>
        internal void addReputation(float finalOpinion, bool updateInfoPanel = true)
        {
            levelData.statistics.reputation += finalOpinion;
            if (updateInfoPanel)
            infoPanel.UpdateInfoPanel();
        }

        /// <summary>
        /// Requests are ignored outside a duty and while a conversation is running.
        /// </summary>
        public void changeTimeRequest(float mx)
        {
            if (!dutyMode || isRollingConversation())
                return;
            this.SetTimeSpeedMx(mx);
        }

        /// <summary>
        /// lockbuttons is passed to the clock along with the highlighted speed.
        /// </summary>
        public void SetTimeSpeedMx(float mx, bool lockbuttons = false)
        {
            if (this.gamePaused)
                return;
            this.timeSpeed = mx;
            this.topPanel.clock.setSpeedHighlight(mx, lockbuttons);
        }

        /// <summary>
        /// Removes the report from the queue. While a conversation is running, it only reminds the
        /// player on the open talk panel. Otherwise it switches the window to this report and makes
        /// its map marker blink.
        /// </summary>
        public void showReportPanel(ReportInstance report)
        {
            TutorialManager.instance.notifyAction(TutorialManager.TUTORIALACTION.NEWREPORTCLICK);

            
            this.removeFromQueue(report);
            if (this.isRollingConversation())
            {
                this.DisplayedReport.reportWindow.talkDetailsPanel.remind();
            }
            else
            {
                this.hideDisplayed();
                this.DisplayedReport = report;
                this.DisplayedReport.showReportWindow();
                if (this.DisplayedReport.eventScene.reportBase != null)
                    this.DisplayedReport.eventScene.reportBase.GetComponent<ReportVisual>().blink();

                // A marker report makes its base the active search, hiding the area of any other
                // search first. Any other report type hides and clears the active search.
                if (report.ofType.type == "marker")
                {
                    if (this.DisplayedReport.eventScene.reportBase != this.activeSearchRep && this.activeSearchRep != null)
                        this.changeActiveSearchState(false);
                    this.activeSearchRep = this.DisplayedReport.eventScene.reportBase;
                    this.changeActiveSearchState(true);
                }
                else if (activeSearchRep != null)
                {
                    changeActiveSearchState(false);
                    activeSearchRep = null;
                }
            }
        }

        /// <summary>
        /// Toggles every Image under the active search's area panel. activeSearchRep must be set
        /// before this is called.
        /// </summary>
        public void changeActiveSearchState(bool visible)
        {
            foreach (var image in this.activeSearchRep.searchAreaPanel.GetComponentsInChildren<Image>())
                image.enabled = visible;
        }

        /// <summary>
        /// A missed call counts as ignored with NOREACTION, and the speed returns to lastTimeSpeed.
        /// </summary>
        public void newCallFailed(Conversation c)
        {
            TutorialManager.instance.notifyAction(TutorialManager.TUTORIALACTION.CALLFAILED);
            Debug.Log("Call Failed to answer...");
            c.reportInstance.ReactionIgnore();
            c.reportInstance.wayResolved = ReportInstance.ResolveType.NOREACTION;
            SetTimeSpeedMx(lastTimeSpeed);
        }

        /// <summary>
        /// With an empty queue the panel slides away. Otherwise the button shows the label followed
        /// directly by the count, and the panel slides up with a sound.
        /// </summary>
        public void setReportsButton()
        {
            string text = LEManager.Get("NewReport.Button.NewReport");

            if(queuedReportsList.Count == 0)
            {
                this.newReportPanel.GetComponent<Animator>().Play("Hidden");
            }
            else
            {
                this.newReportPanel.transform.FindChild("Button/Text").GetComponent<Text>().text = text + queuedReportsList.Count;

                this.newReportPanel.GetComponent<Animator>().Play("NewReportSlidingUp");
                this.newReportPanel.GetComponent<AudioSource>().Play();
            }
        }

        /// <summary>
        /// Opens the oldest queued report. If its scene has no map base, nothing happens and it
        /// stays queued.
        /// </summary>
        public void newReportGet()
        {
            if (queuedReportsList.Count == 0)
                return;
            ReportInstance ri = queuedReportsList[0];
            ReportBase report = ri.eventScene.reportBase;
            if (report != null)
            {
                report.showAndFollow();
                showReportPanel(ri);
            }
        }

        /// <summary>
        /// An id found in GameContent's generable-once list is added to generatedOnceCalls. The
        /// call joins unlocalizedCalls, and its report is placed at the POI centre or at a random
        /// spot with the wider randSafeLocation(35, 10) before it opens.
        /// </summary>
        public void newCallAnswered(Conversation conv)
        {
            if(Singleton<GameContent>.instance.getAllGenerableOnceConversations().Find(item => item == conv.id) != null )
                levelData.scenarioConversations.generatedOnceCalls.Add(conv.id);

            unlocalizedCalls.Add(conv);
            Debug.Log("Call Answered");
            this.hideDisplayed();
            if (conv.reportInstance.inCentre)
                conv.reportInstance.getLatLonCentre(conv.reportInstance.ofType.poi); else
            if (conv.reportInstance.randLocation)
                conv.reportInstance.randSafeLocation(35f, 10);

            showReportPanel(conv.reportInstance);
            this.newCallButton.hideIndicator();
        }

        /// <summary>
        /// With the reinforcement handler active on the first right click, a reinforcement spawns
        /// if allowed. The callback then sends SelectedPoliceTeam as it stands when the spawn
        /// completes. Otherwise the selected unit is sent directly.
        /// </summary>
        public void mapPointSelected(Vector3 point)
        {
            if (UnitsTab.instance.checkReinforceHandler() && CityImput.rightClickNum == 1 )
            {
                if (UnitsTab.instance.canSendReinforcement())
                    StartCoroutine(UnitsTab.instance.startSpawnReinforcement(() =>
                    {
                        this.SelectedPoliceTeam.GoToPoint(point);
                    }, true));
            }
            else if (SelectedPoliceTeam != null)
                SelectedPoliceTeam.GoToPoint(point);
        }

        /// <summary>
        /// Hooks SelectPolice onto OnPoliceSelect; UnSubscribeFromEvents removes it.
        /// </summary>
        public void SubscribeToEvents(GameEvents events)
        {
            events.OnPoliceSelect += this.SelectPolice;
        }

        public void UnSubscribeFromEvents(GameEvents events)
        {
            events.OnPoliceSelect -= this.SelectPolice;
        }

        /// <summary>
        /// Ignored while a popup is open. Null clears the selection, and the tutorial is told of
        /// the selection either way. In the search, not-found and clear phases the unit is recorded
        /// for the tutorial.
        /// </summary>
        public void SelectPolice(PoliceBase police)
        {

            if (PopUpManager.instance.popUp.activeSelf)
                return;
            SelectedPoliceTeam = police;
            TutorialManager.instance.notifyAction(TutorialManager.TUTORIALACTION.SELECT);
            TutorialManager.instance.notifyAction(TutorialManager.TUTORIALACTION.SELECT_UNIT_TO_SEARCH);

            

            if(TutorialManager.instance.state == TutorialManager.TUTORIAL_PHASE.SEND_UNIT_TO_SEARCH || TutorialManager.instance.state == TutorialManager.TUTORIAL_PHASE.NOTFOUND || TutorialManager.instance.state == TutorialManager.TUTORIAL_PHASE.CLEAR)
                TutorialManager.instance.unitToSearch = police;

            if (police)
                police.selectThis();
        }


        /// <summary>
        /// Spawns and sets up a unit for a squad. Its first vehicle decides the follower type,
        /// icon, pin colour and seats. Acceleration is the vehicle value times (0.5 + the first
        /// member's driving skill), divided by 50, so 10 with skill 0.5 gives 0.2.
        /// </summary>
        public PoliceBase CreatePoliceBase(PoliceSquad ps, bool interactable = true, bool reinforcements = false)
        {
            var unitObject = Singleton<PrefabsDatabase>.instance.Spawn("PoliceBase");
            if (this.map)
                unitObject.transform.SetParent(this.map.PoliceNode);

            // The follower is added before InitializeObject, so it is initialized and subscribed
            // with the other components.
            if (ps.vehicles[0].ofType.terrain == "air")
            {
                unitObject.AddComponent<AirFollower>();
            }
            else
            {
                unitObject.AddComponent<GroundFollower>();
            }
            this.InitializeObject(unitObject);
            var component = unitObject.GetComponent<PoliceBase>();
            component.squad = ps;
            component.Follower.maxSpeed = ps.getMaxSpeed() / SPEED_DIVIDOR;
            component.Follower.acceleration = ps.vehicles[0].ofType.acceleration * (0.5f + ps.members[0].drivingSkill) / SPEED_DIVIDOR;
            ps.uiElement = component;

            ps.vehicles[0].ofType.iconSpriteBlack = Resources.Load<Sprite>("Icons/Teams/" + ps.vehicles[0].ofType.icon);
            Image image = component.GetComponent<PoliceVisual>().icon;
            image.sprite = ps.vehicles[0].ofType.iconSpriteBlack;
            component.GetComponent<PoliceVisual>().pin.color = UnitsColors.instance.getColor(ps.vehicles[0].ofType.type);

            var seatsTransform = component.GetComponent<PoliceVisual>().seatsTransform;
            // Police units get a seat for each criminal they can carry, and medical units a seat
            // for each injured person.
            if (ps.vehicles[0].ofType.type == "police")
            {
                for (int i = 0; i < ps.getMaxCriminals(); i++)
                {
                    component.GetComponent<PoliceVisual>().addSeat(seatsTransform, image.color);
                }
            }
            if (ps.vehicles[0].ofType.type == "medical")
            {
                for (int i = 0; i < ps.getMaxInjuried(); i++)
                {
                    component.GetComponent<PoliceVisual>().addSeat(seatsTransform, image.color);
                }
            }
            // Reinforcements skip the default location, so the caller decides where they appear.
            if(!reinforcements)
                component.setDefaultLocation();

            component.behaviour = component.GetComponent<PoliceBehaviourComponent>();
            if (component)
                this.policeList.Add(component);
            // A non-interactable unit gets no panel, and its PressGesture is disabled;
            // selectNextUnit checks that gesture to skip it.
            if (interactable)
                UnitsTab.instance.tabController.addPanels("UnitPanel", component);
            else
                component.transform.GetChild(0).GetComponentInChildren<PressGesture>().enabled = false; //show only - loses ability to select
            ps.reinforcements = reinforcements;
            
            CameraWork.instance.setObjectScale(component.transform);
            return component;
        }

        /// <summary>
        /// Chooses the station type from the first vehicle: fire_station for fire, hospital for
        /// medical, and police otherwise. It falls back to police POIs when that type has none, and
        /// retries up to 10 times to avoid an unnamed station, which can still be kept.
        /// </summary>
        public void assignToRandomStation(PoliceBase police)
        {
            var place = "police";
            if (police.squad.vehicles[0].ofType.type == "fire")
                place = "fire_station";
            if (police.squad.vehicles[0].ofType.type == "medical")
                place = "hospital";
            var stations = cityData.POIs[place];
            if(stations.Count == 0)
                stations = cityData.POIs["police"];
            var randomStation = stations[UnityEngine.Random.Range(0,stations.Count)];
            for(var i = 0; i < 10 && randomStation.name == string.Empty;i ++)
                randomStation = stations[UnityEngine.Random.Range(0, stations.Count)];
            police.transform.localPosition = latLonToVect(randomStation.lat, randomStation.lon);
        }

        /// <summary>
        /// Places the building under the city transform at its map position and sets its sprite. It
        /// is then initialized and tracked for showAll.
        /// </summary>
        public ObjectBase createInfrastructureBase(InfrastructureInst building)
        {
            var buildingObject = Singleton<PrefabsDatabase>.instance.Spawn("ObjectBase");
            buildingObject.transform.SetParent(cityData.transform);
            buildingObject.transform.position = latLonToVect(building.lat, building.lon);
            var holder = buildingObject.transform.GetComponentInChildren<SpriteRenderer>();
            holder.sprite = building.ofType.getSprite();
            ObjectBase component = buildingObject.GetComponent<ObjectBase>();
            component.infrastructure = building;
            this.InitializeObject(buildingObject);
            this.infastructureList.Add(component);
            return buildingObject.GetComponent<ObjectBase>();
        }

        public void destroyObjectBase(ObjectBase obj)
        {
            this.infastructureList.Remove(obj);
            Destroy(obj);
        }

        /// <summary>
        /// Returns null when the report already has a map base. Otherwise it builds the scene if
        /// needed and links base and instance both ways. Search reports are listed in reportList
        /// but get no ReportsTab panel.
        /// </summary>
        public ReportBase createReportBase(ReportInstance newestReport)
        {
            if (newestReport.eventScene != null)
                if (newestReport.eventScene.reportBase != null)
                    return null;
            var reportObject = Singleton<PrefabsDatabase>.instance.Spawn("ReportBase");
            if (this.map)
                reportObject.transform.SetParent(this.map.ReportNode);
            reportObject.transform.position = this.latLonToVect(newestReport.lat, newestReport.lon);
            this.InitializeObject(reportObject);
            reportObject.GetComponent<ReportVisual>().icon.sprite = newestReport.ofType.iconSprite;
            var component = reportObject.GetComponent<ReportBase>();
            component.reportInstance = newestReport;
            if (newestReport.eventScene == null)
                newestReport.makeScene(component);
            newestReport.eventScene.reportBase = component;
            component.Follower.maxSpeed = newestReport.ofType.maxSpeed / SPEED_DIVIDOR;
            component.startBehaviour();
            if(component)
            {
                reportList.Add(component);
                if (newestReport.ofType.type != "search")
                    Singleton<ReportsTab>.instance.tabController.addPanels("ReportPanel", component);
            }

            reportObject.GetComponent<GroundFollower>().setAttached();
            
            CameraWork.instance.setObjectScale(component.transform);
            return component;
        }

        /// <summary>
        /// All IInitializable components are initialized before any component subscribes to
        /// gameEvents.
        /// </summary>
        private void InitializeObject(GameObject baseObject)
        {
            IInitializable[] initializables = baseObject.GetComponents<IInitializable>();
            foreach (IInitializable initializable in initializables)
                initializable.Initialize();
            IEventSubscriber[] subscribers = baseObject.GetComponents<IEventSubscriber>();
            foreach (IEventSubscriber subscriber in subscribers)
                subscriber.SubscribeToEvents(this.gameEvents);
        }

        /// <summary>
        /// Resolves a report for the given unit. It detaches the assigned units, reports on the
        /// radio, counts the report as done and adds its opinion to reputation. It then records and
        /// destroys the report and refreshes the panel once.
        /// </summary>
        public void CollectReport(ReportBase report, PoliceBase who)
        {
            TutorialManager.instance.notifyAction(TutorialManager.TUTORIALACTION.REPORTRESOLVED);
            if (report.reportInstance.conversation != null)
                TutorialManager.instance.notifyAction(TutorialManager.TUTORIALACTION.CONVRESOLVED);
            report.reportInstance.detachAllAsigned("resolved");
            who.tellOnRadio("resolved", 3, true, string.Empty, false);
            if (report == null)
                return;
            report.reportInstance.removeFromQueue();
            this.levelData.statistics.reportsDoneTotal = this.levelData.statistics.reportsDoneTotal + 1;
            report.reportInstance.wayResolved = ReportInstance.ResolveType.RESOLVED;
            this.addReputation(report.reportInstance.finalOpinion, false);
            this.levelData.statistics.removedReports.Add(report.reportInstance);
            this.DestroyReportBase(report);
            this.infoPanel.UpdateInfoPanel();
        }

        /// <summary>
        /// If the report is open, its window is closed and despawned too. The base leaves
        /// reportList and its tab.
        /// </summary>
        public void DestroyReportBase(ReportBase report)
        {
            if (this.DisplayedReport == report.reportInstance)
            {
                this.hideDisplayed();
                Singleton<PrefabsDatabase>.instance.Despawn(report.reportInstance.reportWindow.gameObject);
            }
            this.reportList.Remove(report);
            if(report.gameObject)
            Singleton<PrefabsDatabase>.instance.Despawn(report.gameObject);
            Singleton<ReportsTab>.instance.tabController.removeReport(report);
        }

        /// <summary>
        /// Counts the report as unresolved, adds its opinion to reputation with a panel refresh,
        /// and destroys its map base if present.
        /// </summary>
        public void FailReport(ReportInstance report)
        {
            report.removeFromQueue();
            levelData.statistics.unresolvedReports++;
            levelData.statistics.removedReports.Add(report);
            addReputation(report.finalOpinion);
            if(report.eventScene.reportBase)
                DestroyReportBase(report.eventScene.reportBase);
        }

        public Vector3 mapPointToVect(MapPoint mp)
        {
            return latLonToVect(mp.lat, mp.lon);
        }

        /// <summary>
        /// Linear mapping from the city origin: x = (lon - xmin) * lonFactor and y = (lat - ymin) *
        /// latFactor. A lon 0.01 past xmin with lonFactor 1000 gives x = 10. VectToLatLon inverts
        /// this, returning lon as x and lat as y, with float precision.
        /// </summary>
        public Vector3 latLonToVect(double lat, double lon)
        {
            return new Vector3((float) ((lon - cityData.xmin) * cityData.lonFactor), (float) ((lat - cityData.ymin) * cityData.latFactor), 0.0f);
        }

        public Vector2 VectToLatLon(double x, double y)
        {
            return new Vector2((float) (x / cityData.lonFactor + cityData.xmin), (float) (y / cityData.latFactor + cityData.ymin));
        }

        /// <summary>
        /// False when no report window is open.
        /// </summary>
        public bool isRollingConversation()
        {
            if (this.DisplayedReport != null)
                return DisplayedReport.isRollingConversation();
            return false;
        }

        /// <summary>
        /// Adds a row to the duty summary with the member's tag, name and localized description.
        /// </summary>
        public void fillMemberEvents(TeamMember teamMember, string desc)
        {
            var summaryRow = Singleton<PrefabsDatabase>.instance.Spawn("TeamMemeberSummary");
            summaryRow.transform.SetParent(this.dutySummary.teamMembersParent, false);
            var memberTag = Singleton<ManagmentManager>.instance.createTeamMemberTag(teamMember);
            memberTag.transform.SetParent(summaryRow.transform.FindChild("teamMemberSlot"));
            memberTag.transform.localScale = Vector3.one;
            summaryRow.transform.FindChild("information").GetComponent<Text>().text = teamMember.appearance.name + "\n" + LEManager.Get(desc);
        }

        internal void answerCalls(bool answer)
        {
            levelData.answerCalls = answer;
            Debug.LogWarning("answer calls now: " + answer);
        }

        /// <summary>
        /// Counts vehicles, not squads. One squad with two fire vehicles counts 2 for "fire".
        /// </summary>
        public static int getSpecificTeamCount(string type, Squad[] squads)
        {
            var typeCount = 0;

            foreach (var squad in squads)
            foreach (var vehicle in squad.vehicles)
                {
                    if (vehicle.ofType.type == type)
                        typeCount++;
                }
            
            return typeCount;
        }

        public void checkIfOldSave()
        {
            // Runs only when a save has no end conditions. Three specific city ids get
            // conversation specs, call and report timings, a duty limit, a starting event log
            // entry and a reputation border. Two of them also need their DLC, and any other city
            // just gets default end conditions.
            if (levelData.endConditions == null)
            {
                levelData.endConditions = new ScenarioEndConditions();
                //LAS VEGAS
                if (levelData.cityId == "158368533"){

                    if (LevelData.careerMode == CareerModes.DAILYROUTINE)
                    {
                        levelData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("wa3",0,3)); //fancy clinic
                        levelData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("wa1",1,2));
                        levelData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("steve",1,4));
                        levelData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("wa2",2,3));
                        levelData.callTimesMin = 25;
                        levelData.callTimesMax = 35;
                        levelData.reportTimesMin = 10;
                        levelData.reportTimesMax = 30;
                    }
                    else if (LevelData.careerMode == CareerModes.CAMPAIGN)
                    {
                        levelData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("wa3", 0, 0));
                        levelData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen10_3", 0, 1, new List<string> { "wheny", "injured1", "injured2", "carsno", "cars1", "whoi", "whoother" }));
                        levelData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen11_2", 0, 2, new List<string> { "2", "whenm", "whenh", "injured1", "injured2", "finea", "way" }));
                        levelData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen13_2", 0, 3, new List<string> { "faintno", "breathno", "drunkyes", "breathsmell", "breathno" }));
                        levelData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen14", 0, 4, new List<string> { "w1", "w3" }));

                        levelData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen16", 1, 0, new List<string> { "now", "idk", "gta" }));
                        levelData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen20_2", 1, 1, new List<string> { "2b", "garbage", "garage", "burnout", "cause1", "teens" }));
                        levelData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("wa1", 1, 2));
                        levelData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen19", 1, 3, new List<string> { "weeks", "headache", "othersym", "noeat", "burritoeat" })); 
                        levelData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("steve", 1, 4));

                        levelData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen20_2", 2, 0, new List<string> { "room", "garage", "2b" }));
                        levelData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen16", 2, 1, new List<string> { "now", "ok", "ok2", "gta", "parking", "hour" }));
                        levelData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen10", 2, 2, new List<string> { "whenm", "whenh", "injured1", "injured2" }));
                        levelData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("wa2", 2, 3));
                        
                        levelData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen22", 1, 3, new List<string> { "2", "2b", "side", "mall", "illegal", "blocking", "myspot", "nospace", "privat"}));

                        levelData.callTimesMin = 88;
                        levelData.callTimesMax = 93;
                        levelData.reportTimesMin = 10;
                        levelData.reportTimesMax = 28;
                        levelData.endCityAfterDuties = 4;
                    }
                    levelData.eventsLog.Add(new EventLog("event_wa", 0));
                    levelData.endConditions = new ScenarioEndConditions();
                    levelData.endConditions.reputationBorder = 500;
                }
                else if (levelData.cityId == "158809705" && Singleton<GameContent>.instance.hasDLCELM())
                {
                    if (LevelData.careerMode == CareerModes.CAMPAIGN)
                    {
                        levelData.endCityAfterDuties = 3;
                    }
                    levelData.callTimesMin = 135;
                    levelData.callTimesMax = 170;
                    levelData.reportTimesMin = 20;
                    levelData.reportTimesMax = 30;
                    levelData.eventsLog.Add(new EventLog("event_riot", 0));
                    levelData.endConditions = new ScenarioEndConditions();
                    levelData.endConditions.reputationBorder = 400;
                }
                else if (levelData.cityId == "campaign_detroit" && Singleton<GameContent>.instance.hasDLCSaR())
                {
                    if (LevelData.careerMode == CareerModes.CAMPAIGN)
                    {
                        levelData.endCityAfterDuties = 2;
                    }
                    levelData.callTimesMin = 88;
                    levelData.callTimesMax = 93;
                    levelData.reportTimesMin = 20;
                    levelData.reportTimesMax = 40;
                    levelData.eventsLog.Add(new EventLog("event_bigfire", 0));
                    levelData.endConditions = new ScenarioEndConditions();
                    levelData.endConditions.reputationBorder = 360;
                }

            }
            
        }

        /// <summary>
        /// Removes a report without touching statistics or reputation, unlike FailReport and
        /// CollectReport. Its scene is emptied, its units are detached with "unable", and its map
        /// base is destroyed.
        /// </summary>
        internal void destroyReportWithoutStats(ReportInstance repInst)
        {
            repInst.eventScene.removeAll();
            repInst.detachAllAsigned("unable");
            if (repInst.eventScene.reportBase)
                DestroyReportBase(repInst.eventScene.reportBase);
        }
    }
}
