/*
 * Runs the concert scenario event over duties 0 and 1. generateOnDeploy places the concert report,
 * kept in a static field, at a named park in the Miami campaign or a city-centre park elsewhere,
 * and hides its timer in the reports tab. After the start delay, iterate starts a coroutine that
 * plays festival music, keeps the concert's elements from finishing, spawns reports around it,
 * plays the duty conversations and removes the report when time runs out. spawnChance lowers spawn
 * odds as more kinds of service stand on site.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Call911.General;
using Call911.GameLogic;
using Call911.Managers;
using Call911.Police;
using Call911.Report;

namespace Call911.GameLogic {
	public class ScenarioEventConcert : ScenarioEvent {

		/// <summary>
		/// loadEventConversations places calls next to this report's base, so generateOnDeploy has
		/// to have run first.
		/// </summary>
		private static ReportInstance concertReport;

		public ScenarioEventConcert ()
		{
			for (int i = 0; i < 2; i++)
				duties.Add (i);
			
			warningBeforeStart = true;
			eventsTypes = new string[34] {	"rep_drinking_in_public",
											"rep_pickpocket", "rep_vandals", 
											"rep_drug_usage", "rep_drug_dealer", 
											"rep_beating", "rep_fight", "rep_drunken_driver", 
											"rep_rape", "rep_bombing_threat", 
											"rep_assault",  "rep_epilepsy", "rep_drunkdriver",
											"rep_pedehit", "rep_broken", "rep_twist",
											"rep_overuse", "rep_intoxication",
											"rep_uncons", "rep_caraccident", "rep_carblock",
											"rep_trashfire", "rep_gunwound", "rep_shoplifting",
											"rep_atm", "rep_wrongway", "rep_loud_party", "rep_smashed",
											"rep_panic", "rep_psex", "rep_lying", "rep_notickets", 
											"rep_pole", "rep_drowning"
											};
		}

		public override void generateOnDeploy ()
		{
			concertReport = GameManager.instance.levelData.scenarioConversations.loadConversationByID("concert", null, false).reportInstance;
			concertReport.conversation = null;
			concertReport.ignorable = false;

			if (Preferences.cityID == "campaign_miami") {
				List<MapPoint> parks = GameManager.instance.cityData.POIs ["park"];
				Way parkWay = null;
				// The campaign_miami city data must hold a park named exactly Bay Front Park II,
				// since parkWay stays null otherwise and its name is read below.
				for (int i = 0; i < parks.Count; i++) {
					if (parks [i].name == "Bay Front Park II") {
						parkWay = GameManager.instance.cityData.ways [parks [i].wayidx];
						concertReport.lat = parks [i].lat;
						concertReport.lon = parks [i].lon;
						break;
					}
				}
				concertReport.address = concertReport.setAdress (UnityEngine.Random.Range (100, 300).ToString (), parkWay.name);
				// The report base goes on the path nearest to the park's map position.
				concertReport.createReportBase (ReportBase.getNearestPath (GameManager.instance.latLonToVect (concertReport.lat, concertReport.lon)), true);
			} else {
				concertReport.setInCityCentre ("park");
			}
			setEventIcon (concertReport, iconType.scenarioEvent);
			// Finds this report's panel in the reports tab and hides its time display, stopping at
			// the first match.
			for (int i = 0; i < Singleton<ReportsTab>.instance.tabController.container.childCount; i++) {
				if (Singleton<ReportsTab>.instance.tabController.container.GetChild (i).GetComponent<ReportPanel> ().related.reportInstance == concertReport) {
					Singleton<ReportsTab>.instance.tabController.container.GetChild (i).GetComponent<ReportPanel> ().time.gameObject.SetActive (false);
					break;
				}
			}
			setEventWindow (concertReport, true, true, true);
		}

		public override void iterate ()
		{
			if ((toStart -= GameManager.instance.getGameTimeDelta ()) < 0f) {
				if (roll && !GameManager.instance.isRollingConversation ()) {
					roll = false;
					GameManager.instance.StartCoroutine (concert ());
				}
			}
		}

		private IEnumerator concert ()
		{
			UnityEngine.Debug.LogWarning ("CONCERT START!");
			// Sets 500 to react, and the huge work and resolve times below keep fire jobs and
			// other elements from finishing during the duty.
			concertReport.timeLeftToReact = 500f;
			Singleton<global::Assets.Scripts.GameLogic.ScenarioEventBehaviour>.instance.playBackgroundMusic ("Audio/bg_festival");
			foreach (EventElement eventElement in concertReport.eventScene.elements.Values) {
				if (eventElement.GetType () == typeof(FireJob)) {
					(eventElement as FireJob).workChange = 1000000f;
				} else {
					(eventElement).timeToResolve = 1000000f;
				}
			}
			// spawnAround runs alongside; this coroutine waits 10 gameplay seconds, plays the
			// conversations, then waits out the whole remaining time before removing the report.
			GameManager.instance.StartCoroutine (spawnAround (concertReport.eventScene.reportBase, 10f));
			yield return waitByGameplayTime (10f);
			yield return playConversations (null, 10f);
			yield return waitByGameplayTime (GameManager.instance.timeLeft);
			removeEventReport (concertReport);
			yield break;
		}

		public override void loadEventConversations ()
		{
			EventLog eventLog = GameManager.instance.levelData.eventsLog.Find  ((EventLog x) => {
				return x.id == "event_concert";
			});
			// Duty 0 puts mia1noise within 0.006 of the concert and mia2alarm at Bay Front Park in
			// Miami or within 0.002 of the concert elsewhere; duty 1 loads the water, snake and
			// breathing calls; other duty numbers add nothing.
			if (eventLog.dutyNo == 0) {
				Conversation conversation = GameManager.instance.levelData.scenarioConversations.loadConversationByID ("mia1noise", null, false);
				conversation.reportInstance.setCallNextToReport (concertReport.eventScene.reportBase, 0.006f);
				dutyConversations.Add (conversation);
				dutyConversations.Add (GameManager.instance.levelData.scenarioConversations.loadConversationByID ("genvandals", new List<string> {
					"2a",
					"pedestrian",
					"destroybuild",
					"park",
					"shop"
				}, false));
				Conversation conversation2 = GameManager.instance.levelData.scenarioConversations.loadConversationByID ("mia2alarm", null, false);
				
				if (Preferences.cityID == "campaign_miami") {
					// Expects a park named exactly Bay Front Park among the Miami campaign park
					// points.
					MapPoint parkBayFront = GameManager.instance.cityData.POIs ["park"].Find (delegate(MapPoint x) {
						return x.name == "Bay Front Park";
					});
					Way parkWay = GameManager.instance.cityData.ways [parkBayFront.wayidx];

					// Random placement is turned off and the park's coordinates plus an address
					// with a house number from 100 to 299 on the park's way are set directly.
					conversation2.reportInstance.randLocation = false;
					conversation2.reportInstance.lat = parkBayFront.lat;
					conversation2.reportInstance.lon = parkBayFront.lon;
					
					conversation2.reportInstance.address = conversation2.reportInstance.setAdress (UnityEngine.Random.Range (100, 300).ToString (), parkWay.name);
				} else {
					conversation2.reportInstance.setCallNextToReport (concertReport.eventScene.reportBase, 0.002f);
				}
				dutyConversations.Add (conversation2);
				return;
			}
			if (eventLog.dutyNo == 1) {
				dutyConversations.Add (GameManager.instance.levelData.scenarioConversations.loadConversationByID ("mia4water", new List<string> {
					"introa",
					"introc",
					"conyes",
					"shark",
					"nothing"
				}, false));
				dutyConversations.Add (GameManager.instance.levelData.scenarioConversations.loadConversationByID ("mia3snake", null, false));
				dutyConversations.Add (GameManager.instance.levelData.scenarioConversations.loadConversationByID ("genbreath", new List<string> {
					"2gym",
					"2house",
					"2street",
					"3gym",
					"heartattackgym",
					"heartattackhouse",
					"heartattackstreet"
				}, false));
			}
		}

		public override float spawnChance (ReportInstance hostingEvent, Squad[] squadsOnSite)
		{
			// Counts squads per service: all three present give 0.05, two give 0.3, one gives 0.6,
			// none gives 0.9; two police and one medical squad give 0.3. The final 0 is reached
			// only when a count is negative.
			int numPolice = GameManager.getSpecificTeamCount ("police", squadsOnSite);
			int numMedical = GameManager.getSpecificTeamCount ("medical", squadsOnSite);
			int numFire = GameManager.getSpecificTeamCount ("fire", squadsOnSite);
			
			if (numPolice > 0 && numMedical > 0 && numFire > 0)
				return 0.05f;

			else if ((numPolice == 0 && numMedical > 0 && numFire > 0) || (numPolice > 0 && numMedical == 0 && numFire > 0) || (numPolice > 0 && numMedical > 0 && numFire == 0))
				return 0.3f;

			else if ((numPolice > 0 && numMedical == 0 && numFire == 0) || (numPolice == 0 && numMedical > 0 && numFire == 0) || (numPolice == 0 && numMedical == 0 && numFire > 0))
				return 0.6f;

			else if (numPolice == 0 && numMedical == 0 && numFire == 0)
				return 0.9f;

			return 0.0f;
		}
	}
}
