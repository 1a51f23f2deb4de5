using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.GameLogic;
using Call911.GameLogic;
using Call911.General;
using Call911.Managers;
using Call911.Report;
using Call911.Follower;

namespace Call911.GameLogic
{
    public class ScenarioEventBigfire : ScenarioEvent
    {
        public ReportInstance fireRepInstance;
        #region Initialize scenario event

        // set on what duty should scenario event happens, and whether warning should be played before the event
        public ScenarioEventBigfire() : base()
        {
            // Career mode runs the event on duty 1, other modes on duty 0.
            if (LevelData.isCareer)
                    duties.Add(1);
            else
                duties.Add(0);

            // Time to start begining of first big fire effects
            toStart = UnityEngine.Random.Range(15, 25);
            // Fire-related reports that can spawn around the big fire.
            eventsTypes = new string[] {"rep_firealarmtru","rep_firehouse",
            "rep_firebuilding","rep_warehouse", "rep_trashfire",
            "rep_parkonfire", "rep_gasstation", "rep_schoolfire", "rep_prisonfire", "rep_parkinglot" };
        }

        // every Update we can increment countdown which should happen if duty is correcct
        public override void iterate()
        {
            toStart -= GameManager.instance.getGameTimeDelta();

            if (toStart < 0 && roll && !GameManager.instance.isRollingConversation())
            {

                roll = false; // checking is to not stop to early
                

                // Sets fire popularity to zero so the random generator stops making fires while
                // scripted ones run.
                foreach (ReportType rep in GameManager.instance.reportGenerator.reportTypes.Values)
                {
                    if (rep.type == "fire")
                        rep.popularity = 0;
                }

                GameManager.instance.StartCoroutine(bigfire()); // start effects
            }
        }
        /// <summary>
        /// Places the fire report in the centre on a building when the call was not taken.
        /// </summary>
        public void setIfNoConversation()
       {
            
                fireRepInstance.conversation = null;
                fireRepInstance.setInCityCentre("building");
                setEventIcon(fireRepInstance, iconType.scenarioEvent);
        } 
        IEnumerator bigfire()
        {
            Debug.LogWarning("BIGFIRE START!");
            // Removed from the list so playConversations does not replay the opening call.
            Conversation bigFireConv = dutyConversations.Find(x => x.id == "det1fireworks");
            dutyConversations.Remove(bigFireConv);
            Debug.LogWarning("FIRST CALL");

            GameManager.instance.newCallButton.newCall(bigFireConv);
            // to delete first call
            GameManager.instance.levelData.scenarioConversations.timeToNextCall = 1000;

            // Wait to first call is accepted by call center
            while (bigFireConv.reportInstance.wayResolved == ReportInstance.ResolveType.NONEYET )
            {
                if(bigFireConv.rolling) // if call is still in progress
                {
                    yield return null;
                }
                else // if not died (probably)
                {
                    break;
                }
            }
            // if not accepted, resend call
            if(bigFireConv.reportInstance.wayResolved == ReportInstance.ResolveType.NOREACTION)
            {
                GameManager.instance.levelData.statistics.removedReports.Remove(bigFireConv.reportInstance);
                yield return waitByGameplayTime(5);
                bigFireConv = GameManager.instance.levelData.scenarioConversations.loadConversationByID("det1fireworks");
                Debug.LogWarning("SECOND CALL");
                GameManager.instance.newCallButton.newCall(bigFireConv);
                // Wait to first call is accepted by call center
                while (bigFireConv.reportInstance.wayResolved == ReportInstance.ResolveType.NONEYET)
                {
                    if (bigFireConv.rolling) // if call is still in progress
                    {
                        yield return null;
                    }
                    else // if not died (probably)
                    {
                        break;
                    }

                }
            }

            // first big fire started
            
            fireRepInstance = bigFireConv.reportInstance;
            
            Singleton<ScenarioEventBehaviour>.instance.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/fireworks_start");
            Singleton<ScenarioEventBehaviour>.instance.GetComponent<AudioSource>().Play();
            yield return waitByGameplayTime(5);
            // If the call still gave no location, the fire is placed on its own so the event goes
            // on.
            if(fireRepInstance.wayResolved == ReportInstance.ResolveType.NONEYET || fireRepInstance.wayResolved == ReportInstance.ResolveType.NOREACTION)
            {
                 setIfNoConversation();
            }
            // to let model load first
            while (fireRepInstance.eventScene.reportBase == null)
            {
                yield return null;
            }

            // to launch event as first
            FireJob fire = fireRepInstance.eventScene.elements["megafire"] as FireJob;
            // Large work with fast growth makes this fire the most pressing incident.
            fire.work = 1000;
            fire.workChange = 40;
            bigFireConv.timeLeftToLocalize = 0;
            if (fireRepInstance.reportWindow)
            {
                fireRepInstance.reportWindow.talkDetailsPanel.checkCloseButtons();
            }
            fireRepInstance.ignorable = false;
            // Gives the player 480 seconds to react to the main fire.
            fireRepInstance.timeLeftToReact = 480;
            GameManager.instance.StartCoroutine(spawnAround(fireRepInstance.eventScene.reportBase,30)); // spawn calls around the fire
            GameManager.instance.StartCoroutine(spawnMoreFires());
            GameManager.instance.StartCoroutine(waitForSupport());
            // Scripted calls start only after the fireworks sound has finished.
            while (Singleton<ScenarioEventBehaviour>.instance.GetComponent<AudioSource>().isPlaying)
            {
                yield return null;
            }
            yield return playConversations(null);

            
            yield break;



        }
        IEnumerator spawnMoreFires()
        {
            // Spawn other fires to help and prevent instant wrong decision
            while (fireRepInstance.wayResolved != ReportInstance.ResolveType.RESOLVED && GameManager.instance.timeLeft > 0)
            {
                yield return waitByGameplayTime(30);
                List<ReportBase> reportsCopy = new List<ReportBase>(GameManager.instance.reportList);
                foreach (ReportBase rb in reportsCopy)
                {
                    checkEventSpawn(rb.reportInstance);
                    yield return waitByGameplayTime(5);
                }
            }
            yield break;
        }
        IEnumerator waitForSupport()
        {
            Conversation det6support = dutyConversations.Find(x => x.id == "det6support");
            dutyConversations.Remove(det6support);

            // If fire is to easy without player, division is under fire, so you need more support turn on
            det6support.timeLeftToLocalize = 1000000;
            //wait to fire without resolving

            if (isFireNOTResolved())
            {
                // After 240 seconds unresolved, fire growth is slowed to 10, and after 55 more
                // seconds and any rolling call, the support call comes if the fire still burns.
                yield return waitByGameplayTime(240);

                // again to check, if last bigfire is still on
                if (isFireNOTResolved())
                {
                    (fireRepInstance.eventScene.elements["megafire"] as FireJob).workChange = 10;
                    yield return waitByGameplayTime(55);
                    while (GameManager.instance.isRollingConversation())
                    {
                        yield return null;
                    }
                    yield return waitByGameplayTime(5);
                    // if fire is still not RESOLVED
                    // another call will generate and not repeate conversation if repeateable is set
                    if (isFireNOTResolved())
                    {
                        GameManager.instance.newCallAnswered(det6support);
                    }
                }
            }
            yield break;
        }
        // conpare to the current event type, just and easy trick
        public override float spawnChance(ReportInstance reportInstance, Squad[] squadsOnSite)
        {
            int fireTrucks = GameManager.getSpecificTeamCount("fire", squadsOnSite);
            // The main fire spawns less with more fire trucks: 0.9, 0.6, 0.3, then 0.05 at three
            // or more.
            if (reportInstance.ofType.id == fireRepInstance.ofType.id)
            {
                if (fireTrucks >= 3)
                    return 0.05f;
                else if (fireTrucks == 2)
                {
                    return 0.3f;
                }
                else if (fireTrucks == 1)
                {
                    return 0.6f;
                }
                return 0.9f;
            }
            else if (reportInstance.ofType.type == "fire")
            {
                if (fireTrucks > 0)
                    return 0.05f;
                return 0.9f;
            }
            return 0;
        }
        
        // all conversations used in this scenario
        public override void loadEventConversations()
        {
            EventLog eventsLog = GameManager.instance.levelData.eventsLog.Find(x => x.id == "event_bigfire");
            if (LevelData.isCareer)
            {
                // if it is first duty use other conversations
                if (eventsLog.dutyNo == 1)
                {
                    FirstDayEvent();
                }

            }
            else
            {
                if (eventsLog.dutyNo == 0)
                {
                    FirstDayEvent();
                }
            }
        }

        private void FirstDayEvent()
        {
            dutyConversations.Add(GameManager.instance.levelData.scenarioConversations.loadConversationByID("det1fireworks"));
            dutyConversations.Add(GameManager.instance.levelData.scenarioConversations.loadConversationByID("det4interupt"));
            dutyConversations.Add(GameManager.instance.levelData.scenarioConversations.loadConversationByID("det2trapped"));
            dutyConversations.Add(GameManager.instance.levelData.scenarioConversations.loadConversationByID("det5garage"));
            dutyConversations.Add(GameManager.instance.levelData.scenarioConversations.loadConversationByID("det3burnt"));
            dutyConversations.Add(GameManager.instance.levelData.scenarioConversations.loadConversationByID("det6support"));
        }
        #endregion

        bool isFireNOTResolved()
        {
            // Counts the fire as unresolved only when the report and its scene exist and the
            // megafire element is still present.
            return fireRepInstance != null && fireRepInstance.wayResolved != ReportInstance.ResolveType.RESOLVED && fireRepInstance.eventScene != null && fireRepInstance.eventScene.elements.ContainsKey("megafire");
        }
    }
}
