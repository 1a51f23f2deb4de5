/*
 * Runs the scripted scenario events of a duty: a string ID picks a ScenarioEvent subclass, whose
 * iterate counts its toStart timer down by game-time delta and, once the roll flag is still set
 * and no conversation is rolling, clears roll and fires the event. The fired event is direct
 * effects or a coroutine started on GameManager. Coroutines wait in gameplay time through
 * waitByGameplayTime, push scripted calls through newCallButton, spawn side reports near a hosting
 * report, bring in support squads, and swap report icons and windows. loadEventConversations must
 * fill dutyConversations before washingtonEvent or playConversations read it.
 */
using Assets.Scripts.GameLogic;
using Call911.General;
using Call911.Managers;
using Call911.Police;
using Call911.Report;
using LocalizationEditor;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Call911.GameLogic
{
	/// <summary>
	/// Base class for Scenario Events. It covers the Scenario settings ashpects (intro and extro time, warnings, conversations). 
	/// </summary>
	public class ScenarioEvent
	{
		/// <summary>
		/// setEventIcon appends the enum member's name to "Icons/Reports/", so each name here must
		/// match a sprite under that resource path; for example, polmed loads
		/// "Icons/Reports/polmed".
		/// </summary>
		public enum iconType { scenarioEvent = 0, call = 1, fire = 2, med = 3, medfire = 4, pol = 5, polfire = 6, polmed = 7, polmedfire = 8, search = 9}
		/// <summary>
		/// Countdown in gameplay seconds that subclasses subtract from in iterate; ScenarioEventSF
		/// reloads it (8, then 1) to pace later steps.
		/// </summary>
		public float toStart;
		/// <summary>
		/// Duty numbers in which the event runs; isBlizzard checks the logged duty number against
		/// this list.
		/// </summary>
		public List<int> duties = new List<int>();
		/// <summary>
		/// Starts true and is set to false when the event fires, so each instance triggers its main
		/// sequence once.
		/// </summary>
		internal bool roll = true;
		public bool warningBeforeStart;
		/// <summary>
		/// Filled by loadEventConversations; washingtonEvent reads indexes 0 to 3 directly, and
		/// playConversations plays the list in order.
		/// </summary>
		public List<Conversation> dutyConversations = new List<Conversation>();
		/// <summary>
		/// Gains one entry for every squad that callSupport creates.
		/// </summary>
		public List<PoliceSquad> supportSquads = new List<PoliceSquad>();
		/// <summary>
		/// checkEventSpawn and earthquake pick one ID from this array uniformly, so it has to hold
		/// at least one ID when they run.
		/// </summary>
		public string[] eventsTypes; //report types IDs may be also added dynamically

		/// <summary>
		/// Base version does nothing; subclasses override it to run their countdown and start the
		/// event.
		/// </summary>
		public virtual void iterate(){
		}

		//for persistent events such as water intervention
		public static ScenarioEvent getEventByID(string id){
			switch(id){
			case "event_sf":
				return new ScenarioEventSF ();
			case "event_wa":
			case "event_bomber":
				return new ScenarioEventWA ();
			case "event_riot":
				return new ScenarioEventProtest ();
			case "event_bigfire":
				return new ScenarioEventBigfire ();
			case "event_concert":
				return new ScenarioEventConcert ();
			case "event_blizzard":
				return new ScenarioEventBlizzard ();
            case "event_earthq":
                return new ScenarioEventEarthquake();
            default:
				return null;
			}

		}

		/// <summary>
		/// Waits unit as long as gameplay time is not equal the passed param. Makes playtime pauses measured in gameplay date, not in absolute seconds.
		/// </summary>
		/// <returns>The by gameplay time.</returns>
		/// <param name="sec">Sec.</param>
		public static IEnumerator waitByGameplayTime(float sec){
			// The delta is subtracted before the test. With sec = 1 and a delta of 0.4 per frame
			// the values are 0.6, 0.2 and -0.2, so the loop yields twice. The wait also ends at
			// once when dutyMode turns false, so waits cut short at the end of a duty.
			while(((sec -= Singleton<GameManager>.instance.getGameTimeDelta()) > 0) && Singleton<GameManager>.instance.dutyMode){
				yield return null;
			}
		}

		public void checkEventSpawn(ReportInstance hostingEvent){
			// Random.value lies in 0 to 1, so the returned chance acts as a probability; the base
			// spawnChance of 0 never spawns.
			if(spawnChance(hostingEvent, hostingEvent.eventScene.getSquads().ToArray()) > UnityEngine.Random.value){
				ReportInstance sideReport = Singleton<GameManager>.instance.reportGenerator.newReportByID(eventsTypes[UnityEngine.Random.Range (0, eventsTypes.Length)]);
				// The side report must be placed before addReport, because addReport returns the
				// ReportBase whose position is then adjusted.
				sideReport.randomizeLocationNearSimple(hostingEvent, hostingEvent.eventScene.reportBase, 0.008f);
				ReportBase sideReportBase = Singleton<GameManager>.instance.addReport(sideReport);
				sideReportBase.setNearestPossiblePosition(sideReportBase.transform.position, 10);//fix samesprite error in riot event
			}
		}

		/// <summary>
		/// Override point for subclasses; the squads currently on the hosting scene are passed in
		/// so the chance can depend on them.
		/// </summary>
		public virtual float spawnChance(ReportInstance hostingEvent, Squad[] squadsOnSite){
			return 0;
		}

		/// <summary>
		/// No-op hook for subclasses.
		/// </summary>
		public virtual void generateOnDeploy(){}

		/// <summary>
		/// Updates all three places that show the icon: the report instance, the map visual of its
		/// scene, and the matching panel in the reports tab. The loop stops at the first panel
		/// whose related report is this instance.
		/// </summary>
		public static void setEventIcon(ReportInstance reportInstance, ScenarioEvent.iconType iconName){
			Sprite newIcon = Resources.Load<Sprite>("Icons/Reports/"+iconName);
			reportInstance.currentIcon = newIcon;
			reportInstance.eventScene.reportBase.GetComponent<ReportVisual>().icon.sprite = newIcon;
			for(int i = 0;i < Singleton<ReportsTab>.instance.tabController.container.childCount;i++){
				if(Singleton<ReportsTab>.instance.tabController.container.GetChild(i).GetComponent<ReportPanel>().related.reportInstance == reportInstance){
					Singleton<ReportsTab>.instance.tabController.container.GetChild(i).GetComponent<ReportPanel>().reportIcon.sprite = newIcon;
					break;
				}
			}
		}

		//not in static property, but in this class because must be accessed outside scenarios, when scenario object may not exist
		public static IEnumerator failedScenario(ReportInstance repIns){
			// Each wait here ends early if dutyMode goes false, so the teardown steps still run in
			// order.
			yield return waitByGameplayTime(5f);
			Singleton<GameManager>.instance.hideDisplayed();
			Singleton<TipManager>.instance.displayLoaderWithTip(LEManager.Get("popup.loader.loading"), false, true);
			yield return waitByGameplayTime(3f);
			// Works on a copy of the queued list, so adding repIns and failing reports never
			// changes GameManager's own list during the loop; repIns is skipped if statistics
			// already list it as removed.
			List<ReportInstance> reportsList = new List<ReportInstance>(Singleton<GameManager>.instance.queuedReportsList);
			if(!Singleton<GameManager>.instance.levelData.statistics.removedReports.Contains(repIns)){
				reportsList.Add(repIns);
			}
			foreach(ReportInstance repInstance in reportsList){
				// The ignore opinion is stored as the final opinion before FailReport is called on
				// each report.
				repInstance.finalOpinion = repInstance.getIgnoreOpinion();
				Singleton<GameManager>.instance.FailReport(repInstance);
			}
			Singleton<GameManager>.instance.endDuty();
			// Runs after endDuty, forcing timeLeft to 0; spawnAround loops stop on this value.
			Singleton<GameManager>.instance.timeLeft = 0;
			Singleton<TipManager>.instance.loader.SetActive(false);
			Singleton<PopUpManager>.instance.popUp.SetActive(false);
		}

		public static bool isBlizzard(){//double check for migh mistated occurence before intervention panel appears (misdispatched unit at season1)
			// The second condition is only evaluated when the level's scenario ID is
			// "event_blizzard". It then checks the duty number logged for that event in eventsLog
			// against the duties of a new ScenarioEventBlizzard.
			return Singleton<GameManager>.instance.levelData.scenarioEventid == "event_blizzard" && ScenarioEvent.getEventByID("event_blizzard").duties.Contains(Singleton<GameManager>.instance.levelData.eventsLog.Find(x => x.id == "event_blizzard").dutyNo);
		}

		/// <summary>
		/// In order to being continued as long as reports in eventScene get resolved, coroutine attached to eventScene reporBase is needed 
		/// </summary>
		/// <param name="hostingEvent">Hosting event.</param>
		public IEnumerator spawnAround(ReportBase hostingEvent, float timer){
			// Stops when the host report is RESOLVED or the duty clock reaches zero; each pass
			// waits timer gameplay seconds first, so the first spawn check comes after one full
			// interval.
			while(hostingEvent.reportInstance.wayResolved != ReportInstance.ResolveType.RESOLVED && Singleton<GameManager>.instance.timeLeft > 0){
				yield return waitByGameplayTime(timer);
				if(hostingEvent != null){
					Vector2 latLon = Singleton<GameManager>.instance.VectToLatLon(hostingEvent.transform.position.x,hostingEvent.transform.position.y);
					// VectToLatLon's x is stored as lon and its y as lat, which keeps the report's
					// coordinates in step with a host base that moves on the map.
					hostingEvent.reportInstance.lon = latLon.x;
					hostingEvent.reportInstance.lat = latLon.y;
				}
				checkEventSpawn(hostingEvent.reportInstance);
				yield return null;
			}
		}

		/// <summary>
		/// Used with scenario events of dynamic number of calls. Conversations are loaded dynamically to dutyConversations list.
		/// </summary>
		/// <returns>The conversations.</returns>
		public IEnumerator playConversations(ReportBase hostingEventAddr = null, float timeToFirstCall = 10){
			// Sets the next random call 1000 seconds away so the generator stays quiet while the
			// scripted list plays.
			Singleton<GameManager>.instance.levelData.scenarioConversations.timeToNextCall = 1000f;
			yield return waitByGameplayTime(timeToFirstCall);
			for(int i = 0;i < dutyConversations.Count;i++){
				if(hostingEventAddr != null)
					dutyConversations[i].reportInstance.setCallNextToReport(hostingEventAddr, 0.006f);
				// A call is only pushed once no other conversation is rolling, so the spacing
				// between calls is at least getTimeToNextCall and can be longer.
				while(Singleton<GameManager>.instance.isRollingConversation())
					yield return null;
				Singleton<GameManager>.instance.newCallButton.newCall(dutyConversations[i]);
				yield return waitByGameplayTime(ScenarioConversations.getTimeToNextCall());
			}
		}

		public void removeEventReport(ReportInstance report){
			// Squads on the scene are cleared first, and only when there is at least one.
			if(report.eventScene.getSquads().Count > 0){
				report.eventScene.removeAll();
			}
			report.finalOpinion = 0f; //for bigfire
			// Unity's object truth test is false for a missing or destroyed base, so
			// DestroyReportBase is only called on a live one.
			if(report.eventScene.reportBase){
				Singleton<GameManager>.instance.DestroyReportBase(report.eventScene.reportBase);
			}
			Singleton<ScenarioEventBehaviour>.instance.resetMusic();
		}

		public virtual void loadEventConversations(){}

		public IEnumerator closingWarning(){
			// The loader is shown first; warningBeforeStart is cleared only after the end of the
			// frame, so it stays true during that frame.
			Singleton<TipManager>.instance.displayLoaderWithTip(LEManager.Get("popup.loader.please_wait"), false, true);
			yield return new WaitForEndOfFrame();
			warningBeforeStart = false;
		}

		/// <summary>
		/// Creates count squads one at a time, with one gameplay second between them; a count of 0
		/// creates nothing.
		/// </summary>
		public IEnumerator callSupport(int count, string supportType, bool interactable, ReportBase report){
			Debug.LogWarning(count+" x "+supportType+" ARRIVED!");
			for(int i = 0;i < count;i++){
				PoliceSquad supportSquad = Singleton<GameManager>.instance.levelData.generateUnassignedRandomSquad(supportType);
				// Sets driving skill on the first member only, so the generated squad needs at
				// least one member.
				supportSquad.members[0].drivingSkill = 1f;
				supportSquads.Add(supportSquad);
				PoliceBase supportBase = Singleton<GameManager>.instance.CreatePoliceBase(supportSquad, interactable, true);
				// Riot reports bring support in from the city's (xmax, ymax) bounds; every other
				// type spawns at the report's own map position, converted to lat/lon.
				NearestPoint spawnPoint = report.reportInstance.ofType.id == "riot" ? new NearestPoint(new Vector2((float)Singleton<GameManager>.instance.cityData.xmax,(float)Singleton<GameManager>.instance.cityData.ymax), "spawnpoint") : new NearestPoint(Singleton<GameManager>.instance.VectToLatLon(report.transform.position.x, report.transform.position.y), "spawnpoint");
				supportBase.setLocation(spawnPoint.lat, spawnPoint.lon);
				yield return waitByGameplayTime (1f);
				// Checked after the wait, because the report base may be gone by then; the squad
				// stays at its spawn point if so.
				if (report != null) {
					supportBase.GoToReport (report);
				}
			}
		}

		/// <summary>
		/// Builds the report window hidden. It retitles only the intervention fields whose flags
		/// are true, then builds the on-site panel and hides the hit marker and person-type tag on
		/// every criminal element, including inactive ones.
		/// </summary>
		public void setEventWindow(ReportInstance eventReport, bool polNeeded = true, bool medNeeded = true, bool fireNeeded = true){
			eventReport.reportWindow = ReportWindow.makeMainFrame(eventReport);		
			eventReport.reportWindow.gameObject.SetActive(false);               
			if(polNeeded){
				// Keeps only the text before the first colon; for "Title: detail" it shows
				// "Title".
				eventReport.reportWindow.reportDetailsPanel.polField.GetComponentInChildren<Text>(true).text = LEManager.Get("reportDetailsPanel.policeIntervention").Split(':')[0];	//losing so much time - just to swop text on dlc title, interventions title
				}
			if(fireNeeded){
				eventReport.reportWindow.reportDetailsPanel.fireField.GetComponentInChildren<Text>(true).text = LEManager.Get("reportDetailsPanel.fireIntervention").Split(':')[0];
				}
			if(medNeeded){
				eventReport.reportWindow.reportDetailsPanel.medField.GetComponentInChildren<Text>(true).text = LEManager.Get("reportDetailsPanel.medicalAssistance").Split(':')[0];
				}
			ReportWindow.makeOnSiteDetailsPanel(eventReport.reportWindow);
			foreach(OnSiteElementUI osUI in eventReport.reportWindow.onSiteDetailsPanel.criminalsPanel.GetComponentsInChildren<OnSiteElementUI>(true)){
				osUI.hit.gameObject.SetActive(false);
				DragableTagPoliceman helperPic = osUI.icon.GetComponentInChildren<DragableTagPoliceman>(true);
				if(helperPic != null)
					helperPic.personType.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Quake scenario for duty 2. It first waits 10 seconds of idle gameplay after call index 1,
	/// then raises report popularity and drops five extra reports one second apart.
	/// </summary>
	public class ScenarioEventSF : ScenarioEvent	
	{
		public ScenarioEventSF(){
			duties.Add(2);
			toStart = 10f; 
		}

		/// <summary>
		/// init applies the call spacing only on the first iterate; spawnevent counts the follow-up
		/// reports still to be added.
		/// </summary>
		bool init = true;
		int spawnevent = 5;

		public override void iterate ()
		{
			if(init){
				Singleton<GameManager>.instance.levelData.scenarioConversations.timeToNextCall = 10f;//recurent idle time to prevent random call
				init = false;
			}
			// The countdown only moves while the last scripted call index is 1 and no conversation
			// is rolling, so time spent in a call does not count.
			if(Singleton<GameManager>.instance.levelData.scenarioConversations.lastCallIDx == 1 && roll && !Singleton<GameManager>.instance.isRollingConversation()){
				toStart -= Singleton<GameManager>.instance.getGameTimeDelta();
				if(toStart < 0){
					roll = false;
					Singleton<GameManager>.instance.levelData.scenarioConversations.timeToNextCall = 17f;
					Debug.LogWarning("EARTHQUAKE!");
					Singleton<ScenarioEventBehaviour>.instance.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/earthquake2");
					Singleton<ScenarioEventBehaviour>.instance.GetComponent<AudioSource>().Play();
					Singleton<CameraWork>.instance.GetComponentInChildren<Animator>().Play("CamShake");				
					Singleton<GameManager>.instance.levelData.scenarioConversations.timeToNextCall = 20f;

					// The changes stack. A fire type with opinionEffect 2 or less is multiplied by
					// 7 and then halved, and a low-effect earthq type is set to 40 and then
					// halved.
					foreach(ReportType rt in Singleton<GameManager>.instance.reportGenerator.reportTypes.Values){
						if(rt.type == "fire"){	//more fires occure
							rt.popularity *= 7;
						}
						if(rt.type == "earthq"){	//initial earthquake report may be also spawned, but reports about specific scenario conseuqences are spawned periodically after, so "monotony" may be broken
							rt.popularity = 40;
						}
						if(rt.opinionEffect <= 2){	//because of effect of mass effect panic, smaller importance penalty is deserved
							rt.popularity /= 2;
						}
					}
					// Must follow the popularity edits so the generator's reports-per-minute are
					// rebuilt from the new values.
					Singleton<GameManager>.instance.reportGenerator.updatePopularity();//calculations of number of reports per minute
					// Reuses toStart as the delay before the first follow-up report in the next
					// phase.
					toStart = 8f;
				}
			}
			if(!roll){
				toStart -= Singleton<GameManager>.instance.getGameTimeDelta();
				// After the first 8 seconds toStart is reset to 1, so the five reports (spawnevent
				// 5 down to 0) arrive one gameplay second apart.
				if(toStart < 0 && spawnevent > 0){
					toStart = 1f;
					spawnevent--;
					string[] repIDs = new string[]{"rep_collhouse", "rep_water", "rep_trapped", "rep_roaddamage"};
					Singleton<GameManager>.instance.addReportByID(repIDs[UnityEngine.Random.Range (0, 4)]);
				}
				// Subtracted on every iterate after the quake, for the rest of the duty, even
				// after the five reports are done.
				Singleton<GameManager>.instance.reportGenerator.timeToNextGeneration -= Singleton<GameManager>.instance.getGameTimeDelta();
			}
		}
	}

	/// <summary>
	/// Bomb scenario: duty 3 in career mode and duty 0 otherwise. "event_bomber" also creates this
	/// class.
	/// </summary>
	public class ScenarioEventWA : ScenarioEvent
	{
		public ScenarioEventWA(){
			if(LevelData.isCareer)
				duties.Add(3);
			else //demo
				duties.Add(0);
		}

		public override void iterate ()
		{			
			// No constructor sets toStart, so it starts at 0 and the first iterate with a positive
			// delta, roll set and no rolling conversation starts washingtonEvent.
			if((toStart -= Singleton<GameManager>.instance.getGameTimeDelta()) < 0 && roll && !Singleton<GameManager>.instance.isRollingConversation()){
				roll = false;
				Singleton<GameManager>.instance.StartCoroutine(washingtonEvent());
			}
		}

		/// <summary>
		/// Timeline in gameplay seconds: 6, then call 1 (repeated while ignored), 2, explosion
		/// sound, 30, call 2, 60, call 3, 60, call 4, 90, then the bomb outcome. It needs four
		/// loaded conversations.
		/// </summary>
		IEnumerator washingtonEvent(){
			Debug.LogWarning("TERRORISTS EVENT START!");

			Conversation washingtonEvent1 = dutyConversations[0];
			Conversation washingtonEvent2 = dutyConversations[1];
			Conversation washingtonEvent3 = dutyConversations[2];
			Conversation washingtonEvent4 = dutyConversations[3];

			yield return null;
			yield return ScenarioEvent.waitByGameplayTime (6f);
			Singleton<GameManager>.instance.levelData.scenarioConversations.timeToNextCall = 1000f;//recurent idle time to prevent random call
			Debug.LogWarning("FIRST CALL START!");
			Singleton<GameManager>.instance.newCallButton.newCall(washingtonEvent1);
			yield return null;
			while(washingtonEvent1.rolling){
				yield return null;
				// While call 1 is rolling, a NOREACTION or NOT_CHOOSEN result loads a new "wa_b1"
				// and places it again, so this call repeats until it gets a response.
				if(washingtonEvent1.reportInstance.wayResolved == ReportInstance.ResolveType.NOREACTION || washingtonEvent1.reportInstance.wayResolved == ReportInstance.ResolveType.NOT_CHOOSEN){
					washingtonEvent1 = Singleton<GameManager>.instance.levelData.scenarioConversations.loadConversationByID("wa_b1", null, false);
					Singleton<GameManager>.instance.newCallButton.newCall(washingtonEvent1);
				}
			}
			Debug.LogWarning("FIRST CALL END, BUM!");
			yield return ScenarioEvent.waitByGameplayTime(2f);
			// Only runs when a report window exists but no scene base has been created, so the
			// first location is set here.
			if(washingtonEvent1.reportInstance.reportWindow != null && washingtonEvent1.reportInstance.eventScene.reportBase == null){
				washingtonEvent1.reportInstance.reportWindow.talkDetailsPanel.actionSetLocation();//first location has to be set manually because of coincidence with another call - coordinates are set in above case
			}

			Singleton<ScenarioEventBehaviour>.instance.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/Explosion1");
			Singleton<ScenarioEventBehaviour>.instance.GetComponent<AudioSource>().Play();			
			yield return ScenarioEvent.waitByGameplayTime(30f);//player has additional minute to make a decision
			Debug.LogWarning("TERRORISTS CALL 2!");
			Singleton<GameManager>.instance.newCallButton.newCall(washingtonEvent2);
			yield return ScenarioEvent.waitByGameplayTime(60f);//player has additional a minute to make a decision, but call 3. is of less importance about damage on the other hand
			// Calls 3 and 4 have their final opinion raised to 15 before they are placed.
			washingtonEvent3.reportInstance.finalOpinion = 15f;
			washingtonEvent3.reportInstance.setBiggerFinalOpinionEVER();
			Singleton<GameManager>.instance.newCallButton.newCall(washingtonEvent3);
			yield return ScenarioEvent.waitByGameplayTime(60f);//allarming time at the end of round, where player has additional a minute to make a decision, where bomb blast is a ticket to other results
			Debug.LogWarning("TERRORISTS CALL 4!");
			washingtonEvent4.reportInstance.finalOpinion = 15f;
			washingtonEvent4.reportInstance.setBiggerFinalOpinionEVER();
			Singleton<GameManager>.instance.newCallButton.newCall(washingtonEvent4);
			yield return ScenarioEvent.waitByGameplayTime(90f);//last minute for a bomb disposal runs out
			// Treats NOREACTION, NOT_CHOOSEN and TIMEOUT on call 3 as the bomb not being handled.
			// It then creates the base, turns off both bomb elements and runs the blast effect.
			if(washingtonEvent3.reportInstance.wayResolved == ReportInstance.ResolveType.NOREACTION || washingtonEvent3.reportInstance.wayResolved == ReportInstance.ResolveType.NOT_CHOOSEN || washingtonEvent3.reportInstance.wayResolved == ReportInstance.ResolveType.TIMEOUT){
				Singleton<GameManager>.instance.createReportBase(washingtonEvent3.reportInstance);
				washingtonEvent3.reportInstance.eventScene.getElement("bombt").isActive = false;
				washingtonEvent3.reportInstance.eventScene.getElement("bomb").isActive = false;
				washingtonEvent3.reportInstance.eventScene.executeBombEffect();
            }
			Debug.LogWarning("TERRORISTS EVENT ENDED!!");
		}

		/// <summary>
		/// The order of these adds fixes the indexes washingtonEvent reads: "wa_b1" at 0 up to
		/// "wa_b4" at 3.
		/// </summary>
		public override void loadEventConversations(){
			dutyConversations.Add(Singleton<GameManager>.instance.levelData.scenarioConversations.loadConversationByID("wa_b1", null, false));
			dutyConversations.Add(Singleton<GameManager>.instance.levelData.scenarioConversations.loadConversationByID("wa_b2", null, false));
			dutyConversations.Add(Singleton<GameManager>.instance.levelData.scenarioConversations.loadConversationByID("wa_b3", null, false));
			dutyConversations.Add(Singleton<GameManager>.instance.levelData.scenarioConversations.loadConversationByID("wa_b4", null, false));
		}
	}

    /// <summary>
    /// Quake scenario that runs in duty 0 outside career mode; in career mode its duties list stays
    /// empty.
    /// </summary>
    public class ScenarioEventEarthquake : ScenarioEvent
    {

        public ScenarioEventEarthquake()
        {
            if (!LevelData.isCareer)
                duties.Add(0);
            eventsTypes = new string[] { "rep_collhouse", "rep_water", "rep_trapped", "rep_roaddamage" };
        }

        public override void iterate()
        {
            // Same trigger as ScenarioEventWA: toStart defaults to 0, so it fires on the first
            // eligible iterate.
            if ((toStart -= Singleton<GameManager>.instance.getGameTimeDelta()) < 0 && roll && !Singleton<GameManager>.instance.isRollingConversation())
            {
                roll = false;
                Singleton<GameManager>.instance.StartCoroutine(earthquake());
            }
        }

        public IEnumerator earthquake()
        {
            // The integer overload of Random.Range excludes its maximum, so the quake comes after
            // 15 to 59 gameplay seconds.
            yield return ScenarioEvent.waitByGameplayTime(UnityEngine.Random.Range(15,60));
            Debug.LogWarning("EARTHQUAKE!");
            Singleton<ScenarioEventBehaviour>.instance.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Audio/earthquake2");
            Singleton<ScenarioEventBehaviour>.instance.GetComponent<AudioSource>().Play();
            Singleton<CameraWork>.instance.GetComponentInChildren<Animator>().Play("CamShake");
            // The same popularity edits as ScenarioEventSF, so the multiply-then-halve stacking
            // applies here too.
            foreach (ReportType rt in Singleton<GameManager>.instance.reportGenerator.reportTypes.Values)
            {
                if (rt.type == "fire")
                {   //more fires occure
                    rt.popularity *= 7;
                }
                if (rt.type == "earthq")
                {   //initial earthquake report may be also spawned, but reports about specific scenario conseuqences are spawned periodically after, so "monotony" may be broken
                    rt.popularity = 40;
                }
                if (rt.opinionEffect <= 2)
                {   //because of effect of mass effect panic, smaller importance penalty is deserved
                    rt.popularity /= 2;
                }
            }
            Singleton<GameManager>.instance.reportGenerator.updatePopularity();//calculations of number of reports per minute
            yield return ScenarioEvent.waitByGameplayTime(8f);
            // Five reports from eventsTypes, one gameplay second apart, starting 8 seconds after
            // the shake.
            for (int wawe = 0; wawe < 5; wawe++)
            {
                Singleton<GameManager>.instance.addReportByID(eventsTypes[UnityEngine.Random.Range(0, eventsTypes.Length)]);
                yield return ScenarioEvent.waitByGameplayTime(1f);
            }
            // Unlike ScenarioEventSF, this subtracts a single frame's delta once, not on every
            // frame.
            Singleton<GameManager>.instance.reportGenerator.timeToNextGeneration -= Singleton<GameManager>.instance.getGameTimeDelta();
            // The scripted calls wait until the quake sound has finished playing.
            while(Singleton<ScenarioEventBehaviour>.instance.GetComponent<AudioSource>().isPlaying)
                yield return null;
            yield return playConversations(null, 10);
        }

        /// <summary>
        /// playConversations places these in the order they are added here.
        /// </summary>
        public override void loadEventConversations()
        {
            dutyConversations.Add(Singleton<GameManager>.instance.levelData.scenarioConversations.loadConversationByID("287", null, false));
            dutyConversations.Add(Singleton<GameManager>.instance.levelData.scenarioConversations.loadConversationByID("288", null, false));
            dutyConversations.Add(Singleton<GameManager>.instance.levelData.scenarioConversations.loadConversationByID("289", null, false));
            dutyConversations.Add(Singleton<GameManager>.instance.levelData.scenarioConversations.loadConversationByID("290", null, false));
            dutyConversations.Add(Singleton<GameManager>.instance.levelData.scenarioConversations.loadConversationByID("291", null, false));
        }
    }

}
