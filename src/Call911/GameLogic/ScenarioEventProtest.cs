/*
 * Runs a protest and riot scenario spread over several duties, in career or non-career play. The
 * constructor picks the duties and whether a warning plays. iterate counts down the start delay
 * and launches mainEventProtest once. That coroutine branches on the event_riot log's duty number:
 * career duty 0 only holds one call back until the duty's closing seconds, while later duties
 * spawn three moving protest reports and, in the riot case, end the duty by script.
 * loadEventConversations must have filled dutyConversations beforehand, because the coroutines
 * find their calls there by id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts.GameLogic;
using Call911.General;
using Call911.Managers;
using Call911.Follower;
using Call911.Report;

namespace Call911.GameLogic
{
    public class ScenarioEventProtest : ScenarioEvent
    {
        /// <summary>
        /// Always three slots; every loop over protests uses this length, so the protest count and
        /// the reportList check in riotEvent both follow it.
        /// </summary>
        ReportInstance[] protestRaports = new ReportInstance[3];
        /// <summary>
        /// Seconds before the duty ends at which the closing call is triggered; in riotEvent it
        /// also sets when the army arrives.
        /// </summary>
        float timerToLastCall = 15;
        #region Initialize scenario event

        // set on what duty should scenario event happens, and whether warning should be played before the event
        public ScenarioEventProtest() : base()
        {
            // Career play covers duties 0 to 2, with no warning only when the riot log is still at
            // duty 0; non-career play covers duties 0 and 1 and always warns.
            if (LevelData.isCareer)
            {
                for(int i =0; i  < 3; i++)
                    duties.Add(i);
                if (GameManager.instance.levelData.eventsLog.Find(x=> x.id == "event_riot").dutyNo != 0)
                {
                    warningBeforeStart = true;
                    return;
                }
                warningBeforeStart = false;
            }
            else
            {
                for (int i = 0; i < 2; i++)
                    duties.Add(i);
                warningBeforeStart = true;
            }
        }

        // every Update we can increment countdown which should happen if duty is correcct
        public override void iterate()
        {
            toStart -= GameManager.instance.getGameTimeDelta();

            // Clearing roll before the coroutine starts makes this fire once, and waiting for no
            // rolling conversation keeps the event from starting during a call.
            if (toStart < 0 && roll && !GameManager.instance.isRollingConversation())
            {
                
                roll = false; // checking is to not stop to early
                GameManager.instance.StartCoroutine(mainEventProtest()); // start effects
            }
        }

        /// <summary>
        /// Builds one protest (or riot) report from its scenario conversation, places it, slows its
        /// walker and starts it moving, then begins spawning side calls around it; eventsTypes is
        /// overwritten with the riot or protest list on every call.
        /// </summary>
        public ReportInstance createProtestRep(bool setInCentre,bool isRiot)
        {
            ReportInstance repInstance;
            if (isRiot)
            {
                 repInstance = GameManager.instance.levelData.scenarioConversations.loadConversationByID("riot").reportInstance;
                // Riot reports get a fixed 1000 to react, while a protest gets whatever duty time
                // remains when it is created.
                repInstance.timeLeftToReact = 1000;
                eventsTypes = new string[] {"rep_vandals", "rep_beating", "rep_fight", "rep_rape", "rep_bombing_threat", "rep_assault",
                "rep_pedehit", "rep_uncons","rep_trashfire","rep_gunwound","rep_shoplifting", "rep_atm","rep_masstheft", "rep_burningcar", "rep_attackedcar",
                "rep_blockedroad", "rep_busstop", "rep_roadsign", "rep_passerby", "rep_hydrant", "rep_beatenbypol", "rep_beatenbypol2","rep_gun_raid","rep_gang_war" };
            }
            else
            {
                repInstance = GameManager.instance.levelData.scenarioConversations.loadConversationByID("protest").reportInstance;
                repInstance.timeLeftToReact = GameManager.instance.timeLeft;
                eventsTypes = new string[]{"rep_blockedroad","rep_faint", "rep_beatenbypol","rep_beatenbypol2","rep_pedehit",
                "rep_uncons","rep_trashfire","rep_passerby","rep_pickpocket","rep_panic","rep_lying"};
            }
            // The conversation id is copied into the type id before the conversation is dropped;
            // spawnChance later tells riots from protests by that id.
            repInstance.ofType.id = repInstance.conversation.id;
            repInstance.conversation = null;
            repInstance.ignorable = false;
            // The first element of the report's scene gets a very large time to resolve.
            repInstance.eventScene.getElements().Values.ToList()[0].timeToResolve = 1000000;
        
            // Only the off-centre branch calls addReport and moves the camera onto the new report.
            if (setInCentre)
                repInstance.setInCityCentre();
            else
            {
                repInstance.randSafeLocation(); // random location
                CameraWork.instance.follow(GameManager.instance.addReport(repInstance).transform); // add report to gframe
            }
            setEventIcon(repInstance, iconType.scenarioEvent);
            (repInstance.eventScene.reportBase).GetComponent<GroundFollower>().maxSpeed = 0.07f; // reduce protest npc speed to let use spawn around event
            repInstance.eventScene.reportBase.startMove(); // start moving
            GameManager.instance.StartCoroutine(spawnAround(repInstance.eventScene.reportBase, 60)); // spawn calls around protests

            setEventWindow(repInstance); // protests should be in calling sequence
            return repInstance;
            
        }

        // main coroutine
        IEnumerator mainEventProtest()
        {
            Debug.LogWarning("PROTEST START!");
            EventLog eventsLog = GameManager.instance.levelData.eventsLog.Find(x => x.id == "event_riot");
            if (LevelData.isCareer)
            {
                if (eventsLog.dutyNo == 0)
                {
                    // bos1incident is taken out of dutyConversations before playConversations runs
                    // and is answered by hand near the end of the duty.
                    Conversation call1b = dutyConversations.Find(x => x.id == "bos1incident");
                    dutyConversations.Remove(call1b);
                    yield return playConversations(null);
                    // The remaining time is read after playConversations returns. Example: with
                    // 300 left, it waits 285, sets timeToNextCall to 1000 to hold back other
                    // calls, waits 10 more, and the call is answered with about 5 seconds left.
                    yield return waitByGameplayTime(GameManager.instance.timeLeft - timerToLastCall);
                    GameManager.instance.levelData.scenarioConversations.timeToNextCall = 1000;
                    yield return waitByGameplayTime(timerToLastCall - 5);
                    GameManager.instance.newCallAnswered(call1b);
                    
                }
                else if (eventsLog.dutyNo == 1)
                {
                    // StartCoroutine runs generateProtests up to its first yield at once, and slot
                    // 0 is filled before that yield, so protestRaports[0] already exists on the
                    // next line.
                    GameManager.instance.StartCoroutine(generateProtests(false));
                    yield return playConversations(protestRaports[0].eventScene.reportBase);
                }
                else if (eventsLog.dutyNo == 2)
                {
                    GameManager.instance.StartCoroutine(riotEvent());
                }
            }
            else if (eventsLog.dutyNo == 0)
            {
                GameManager.instance.StartCoroutine(generateProtests(false));
                    yield return playConversations(protestRaports[0].eventScene.reportBase);
            }
            else if (eventsLog.dutyNo == 1)
            {
                GameManager.instance.StartCoroutine(riotEvent());
            }
        }

        // all conversations used in this scenario
        public override void loadEventConversations()
        {
            // The same duty number selects both the conversations loaded here and the branch
            // mainEventProtest takes, so the two switches must stay matched.
            EventLog eventsLog = GameManager.instance.levelData.eventsLog.Find(x => x.id == "event_riot");
            if (LevelData.isCareer)
            {
                // if it is first duty use other conversations
                if (eventsLog.dutyNo == 0)
                {
                    // These two conversations are loaded with lists of ids passed to
                    // loadConversationByID.
                    dutyConversations.Add(GameManager.instance.levelData.scenarioConversations.loadConversationByID("genbreath", new List<string>() { "2gym", "2house", "2street", "3gym", "3street", "heartattackgym", "heartattackstreet" }));
                    dutyConversations.Add(GameManager.instance.levelData.scenarioConversations.loadConversationByID("mia4water", new List<string>() { "introb", "introc", "sureno", "men", "swimyes", "swimrescue", "rescueryes"}));
                    dutyConversations.Add(GameManager.instance.levelData.scenarioConversations.loadConversationByID("bos1incident"));

                }
                else if (eventsLog.dutyNo == 1)
                {
                    loadProtestCalls();
                }
                else if (eventsLog.dutyNo == 2)
                {
                    loadRiotCalls(true);
                }
               

            }
            else
            {
                if (eventsLog.dutyNo == 0)
                {
                    loadProtestCalls();
                }
                else if (eventsLog.dutyNo == 1)
                {
                    loadRiotCalls(false);
                }
            }
        }
        public void loadProtestCalls()
        {
            // bos2tjam joins the protest calls only in career play.
            if (LevelData.isCareer)
                dutyConversations.Add(GameManager.instance.levelData.scenarioConversations.loadConversationByID("bos2tjam"));
            dutyConversations.Add(GameManager.instance.levelData.scenarioConversations.loadConversationByID("bos3polbeat"));
            dutyConversations.Add(GameManager.instance.levelData.scenarioConversations.loadConversationByID("genvandals", new List<string>() { "2a", "bus", "two", "group", "destroybuild", "pedestrian", "door", "graffiti", "firen", "injuriesyes", "injfight" }));
        }
        /// <summary>
        /// Only career play passes true, which matches riotEvent looking up bos6nguard only in
        /// career play.
        /// </summary>
        public void loadRiotCalls(bool includeNationalGuard)
        {

            dutyConversations.Add(GameManager.instance.levelData.scenarioConversations.loadConversationByID("bos4polfight"));
            dutyConversations.Add(GameManager.instance.levelData.scenarioConversations.loadConversationByID("bos5shoplift"));
            if(includeNationalGuard)
                dutyConversations.Add(GameManager.instance.levelData.scenarioConversations.loadConversationByID("bos6nguard"));
        }
       

        #endregion

        public IEnumerator generateProtests(bool isRiot)
        {
            // The first report appears at the city centre with the background music; each later
            // one waits 80 gameplay seconds and appears at a random safe location, so the third
            // one comes about 160 seconds after the first.
            for(int i =0; i < protestRaports.Length; i++)
            {
                if (i == 0)
                {
                    Singleton<ScenarioEventBehaviour>.instance.playBackgroundMusic("Audio/bg_protest",true);
                    protestRaports[i] = createProtestRep(true, isRiot);
                }
                else
                {
                    float timeToNextRep = 80f;
                    yield return waitByGameplayTime(timeToNextRep);
                    protestRaports[i] = createProtestRep(false, isRiot);
                }
            }

            // Protests are removed once the time left at this point has passed; riot reports are
            // kept because riotEvent ends the duty itself.
            if (!isRiot) {
                yield return waitByGameplayTime(GameManager.instance.timeLeft);
                for (int i = 0; i < protestRaports.Length; i++)
                {
                    removeEventReport(protestRaports[i]);
                }
            }
            
        }
        #region riot event
        IEnumerator riotEvent()
        {
            GameManager.instance.StartCoroutine(generateProtests(true));
            // Other scenario calls are held back so the scripted riot calls come in order.
            GameManager.instance.levelData.scenarioConversations.timeToNextCall = 1000;
            yield return waitByGameplayTime(30);
            // Thirty seconds in, bos4polfight is answered directly; bos5shoplift then only rings,
            // 20 seconds earlier than the usual call gap.
            getCall("bos4polfight", true, protestRaports[0].eventScene.reportBase);
            yield return waitByGameplayTime(ScenarioConversations.getTimeToNextCall() - 20f);
            getCall("bos5shoplift", false, protestRaports[0].eventScene.reportBase);

            if (LevelData.isCareer)
            {
                // wait to army
                Debug.LogWarning("Army arrives in: " + (GameManager.instance.timeLeft - timerToLastCall));
                // Computed like the closing call in mainEventProtest: the army comes
                // timerToLastCall seconds before the duty ends.
                yield return waitByGameplayTime(GameManager.instance.timeLeft - timerToLastCall);
                Conversation nationalguard = getCall("bos6nguard", true);
                nationalguard.timeLeftToLocalize = 1000000;
                for (int i = 0; i < protestRaports.Length; i++)
                {
                    // Army-van support is requested for each of the three protest reports, all in
                    // parallel.
                    GameManager.instance.StartCoroutine(callSupport(2, "ve_armyvan", false, protestRaports[i].eventScene.reportBase));
                }

                // The outcome is judged only after the national guard conversation stops rolling.
                while (nationalguard.rolling)
                {
                    yield return null;
                }
                // failed
                if (nationalguard.reportInstance.wayResolved == ReportInstance.ResolveType.NONEYET || nationalguard.reportInstance.wayResolved == ReportInstance.ResolveType.TIMEOUT)
                {
                    // A report still unresolved or timed out once the call ends means the scenario
                    // fails.
                    GameManager.instance.StartCoroutine(failedScenario(nationalguard.reportInstance));
                }
                else
                {
                    nationalguard.reportInstance.reportWindow.btWait.gameObject.SetActive(true);
                    List<ReportInstance> supportedRiots = new List<ReportInstance>();
                    // wait to all protests receive support
                    while (supportedRiots.Count < protestRaports.Length)
                    {
                        // Each frame this marks every protest whose scene holds one of the support
                        // squads, and the loop exits once all three are marked.
                        for (int i = 0; i < supportSquads.Count; i++)
                        {
                            for (int q = 0; q < protestRaports.Length; q++)
                            {
                                if (protestRaports[q].eventScene.getSquads().Contains(supportSquads[i]) && !supportedRiots.Contains(protestRaports[q]))
                                {
                                    supportedRiots.Add(protestRaports[q]);
                                }
                            }
                        }
                        yield return null;
                    }
                    //regular police support failed
                    bool canceledUnit = true;
                    // After support arrives, any protest that still has a squad whose first
                    // vehicle is of police type fails the scenario, and the loop stops at the
                    // first such protest.
                    foreach (ReportInstance riot in protestRaports)
                    {
                        if (riot.eventScene.getSquads().Any(x => x.vehicles[0].ofType.type == "police"))
                        {
                            Debug.Log("Ignored order");
                            GameManager.instance.StartCoroutine(failedScenario(nationalguard.reportInstance));
                            canceledUnit = false;
                            break;
                        }
                    }
                    // replied units canceled
                    if (canceledUnit)
                    {
                        Debug.Log("Units are canceled");
                        yield return waitByGameplayTime(5);
                        // On success the report is fixed at an opinion of 50, passed through
                        // setBiggerFinalOpinionEVER, credited to reputation, stored as resolved
                        // and the duty is ended with the clock set to zero.
                        nationalguard.reportInstance.finalOpinion = 50;
                        nationalguard.reportInstance.setBiggerFinalOpinionEVER();
                        GameManager.instance.addReputation(nationalguard.reportInstance.finalOpinion, true);
                        nationalguard.reportInstance.wayResolved = ReportInstance.ResolveType.RESOLVED;
                        GameManager.instance.levelData.statistics.removedReports.Add(nationalguard.reportInstance);
                        GameManager.instance.endDuty();
                        GameManager.instance.timeLeft = 0;
                    }

                }
            }
            else
            {
                // Non-career riots end only when time is up and the report list has shrunk back to
                // no more than the three protests.
                while (GameManager.instance.timeLeft > 0 || GameManager.instance.reportList.Count > protestRaports.Length)
                {  
                    yield return null;
                }
                GameManager.instance.endDuty();
                GameManager.instance.timeLeft = 0;
            }
            
        }

        #endregion
        Conversation getCall(string callId, bool callAnswered, ReportBase reportBase= null)
        {
            // The call stays in dutyConversations after it is found here.
            Conversation bosCall = dutyConversations.Find(x => x.id == callId);
            if (reportBase)
            {
                // Whatever report is passed, the call is placed next to the first protest report.
                bosCall.reportInstance.setCallNextToReport(protestRaports[0].eventScene.reportBase);
            }
            // An answered call goes straight into conversation through newCallAnswered; otherwise
            // it rings as a new call through the call button.
            if (callAnswered)
            {
                GameManager.instance.newCallAnswered(bosCall);
            }
            else
            {
                GameManager.instance.newCallButton.newCall(bosCall);
            }
            return bosCall;
        }
        

        // how big chance to start in the current situation (what is present on the scene)
        public override float spawnChance(ReportInstance hostingEvent,Squad[] squadsOnSite)
        {
            // Chance that a side event starts at a host report, given the squads on site; report
            // types other than riot or protest give 0.
            int policeCount = GameManager.getSpecificTeamCount("police", squadsOnSite);
            // Riot: two or more police teams give 0.05, one gives 0.5, none gives 0.9.
            if (hostingEvent.ofType.id == "riot")
            {
                if (policeCount > 1)
                    return 0.05f;
                else if (policeCount == 1)
                {
                    return 0.5f;
                }
                return 0.9f;
            }
            else if (hostingEvent.ofType.id == "protest") {
                int medCount = GameManager.getSpecificTeamCount("medical", squadsOnSite);
                int fireCount = GameManager.getSpecificTeamCount("fire", squadsOnSite);
                // Protest: two police teams, or one police team plus any medical or fire team,
                // give 0.05. Example: one police and one fire team gives 0.05, while one fire team
                // alone gives 0.5.
                if (policeCount > 1 || (policeCount > 0 && (medCount > 0 || fireCount >0)))
                {
                    return 0.05f;
                }
                else if (policeCount == 1 || medCount == 1 || fireCount == 1)
                {
                    return 0.5f;
                }
                else if(policeCount == 0)
                {
                    // This branch is reached only with no police; with no police, no single
                    // medical team and no single fire team, for instance no medical team and two
                    // fire teams, the chance is 0.9.
                    return 0.9f;
                }
            }
            return 0;
        }
    }
}
