/*
 * Runs the blizzard scenario event over two duties. Once the start delay passes and no
 * conversation is rolling, iterate reweights report popularities toward accident and weather calls
 * and starts the blizzard coroutine. That coroutine plays music, collects squads whose vehicle
 * type is slowed by snow, and starts a loop that every 30 gameplay seconds may send one of them,
 * if on its way, to a squad-block report. loadEventConversations picks the duty's conversations
 * from the event log entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Call911.Behaviour;
using Call911.General;
using Call911.Managers;
using Call911.Report;
using UnityEngine;
using UnityEngine.Events;
using LocalizationEditor;
using Call911.Police;

namespace Call911.GameLogic {

	public class ScenarioEventBlizzard : ScenarioEvent
	{
		/// <summary>
		/// Filled once, when the blizzard starts, from the police list at that moment.
		/// </summary>
		private List<PoliceBase> blockableSquad = new List<PoliceBase>();

		public ScenarioEventBlizzard ()
		{
			// Career mode uses duty numbers 1 and 2, other modes 0 and 1; loadEventConversations
			// maps them back to the first and second day the same way.
			if (LevelData.isCareer) {
				for (int i = 1; i < 3; i++)
					duties.Add (i);
			} else {
				for (int i = 0; i <2; i++)
					duties.Add (i);
			}
			warningBeforeStart = true;
			eventsTypes = new string[14] { "rep_bridgejam",
				"rep_broken", "rep_caraccident",
				"rep_car_accident", "rep_car_bump",
				"rep_tree", "rep_electric", "rep_elevator", 
				"rep_pedehit", "rep_twist", "rep_contrincident",
				"rep_flulike", "rep_collapse", "rep_fall"
			};
		}
		
		public override void iterate ()
		{
			// toStart counts down by game time on every call; clearing roll makes the setup run
			// once, and while a conversation is rolling it waits past the delay.
			if ((toStart -= GameManager.instance.getGameTimeDelta ()) < 0f) {
				if (roll && !GameManager.instance.isRollingConversation ()) {
					roll = false;
					string[] crimeTypes = new string[] {
						"rep_house_invade",
						"rep_family_abuse",
						"rep_beating"
					};
					// Anch types get 10, rep_bridgejam 3, other blizzard event types 7 to 9 since
					// the integer Range excludes 10, the three crime types 1 to 6, and every other
					// type 0.
					foreach (ReportType reportType in GameManager.instance.reportGenerator.reportTypes.Values) {
						if (reportType.type == "anch") {
							reportType.popularity = 10;
						} else {
							if (eventsTypes.Contains (reportType.id)) {
								if (reportType.id == "rep_bridgejam") { 
									reportType.popularity = 3;
								} else {
									reportType.popularity = UnityEngine.Random.Range (7, 10);
								}
							} else {
								if (crimeTypes.Contains (reportType.id)) {
									reportType.popularity = UnityEngine.Random.Range (1, 7);
								} else {
									reportType.popularity = 0;
								}
							}
						}
					}
					GameManager.instance.reportGenerator.updatePopularity ();
					GameManager.instance.StartCoroutine (blizzard ());
				}
			}
		}

		private IEnumerator blizzard ()
		{
			UnityEngine.Debug.LogWarning ("BLIZZARD START!");
			Singleton<global::Assets.Scripts.GameLogic.ScenarioEventBehaviour>.instance.playBackgroundMusic ("Audio/bg_blizzard");
			for (int i = 0; i < Singleton<GameManager>.instance.policeList.Count; i++) {
				// A squad is blockable when its first vehicle's type has speedModif below 1, so
				// every listed squad needs at least one vehicle.
				if (Singleton<GameManager>.instance.policeList [i].squad.vehicles [0].ofType.speedModif < 1f)
					blockableSquad.Add (Singleton<GameManager>.instance.policeList [i]);
			}
			// Runs as its own coroutine so the block loop goes on while this one plays the duty
			// conversations.
			Singleton<GameManager>.instance.StartCoroutine (makeBlizzard ());
			yield return playConversations (null, 10f);
			yield break;
		}

		private IEnumerator makeBlizzard ()
		{
			// One random blockable squad is tried per 30 gameplay seconds until time runs out; a
			// squad not in its on-the-way state is skipped for that round.
			while (GameManager.instance.timeLeft > 0f) {
				yield return waitByGameplayTime (30f);
				// No squad can get stuck when none drives a vehicle slowed by snow.
				if (blockableSquad.Count == 0)
					continue;
				int teamIndex = UnityEngine.Random.Range (0, blockableSquad.Count);
				PoliceBehaviourComponent randomBlockableSquad = blockableSquad [teamIndex].GetComponent <PoliceBehaviourComponent> ();
				if (randomBlockableSquad.getState () == randomBlockableSquad.stateOnway) {
					if (Preferences.showStuckInSnowPopUp) {
						// With the pop-up enabled, a rolling conversation skips this round's block
						// altogether; with it disabled, the block is spawned without any pop-up.
						if (!Singleton<GameManager>.instance.isRollingConversation ()) {
							ReportBase stuckInSnowBase = SpawnStuckInSnow (blockableSquad [teamIndex]);
							Singleton<GameManager>.instance.showReportPanel (stuckInSnowBase.reportInstance);
							// Waits frame by frame until the report window has built its on-site
							// details panel before opening it.
							while (stuckInSnowBase.reportInstance.reportWindow.onSiteDetailsPanel == null) {
								yield return null;
							}
							// Time stays paused while the pop-up shows; the saved speed is
							// restored only from the pop-up's callback.
							float previousTimeSpeed = Singleton<GameManager>.instance.getTimeMultiplexer();
							Singleton<GameManager>.instance.SetTimeSpeedMx(0f, false);
							stuckInSnowBase.reportInstance.reportWindow.showReportDetailsPanel();
							yield return new WaitForSeconds(0.5f);
							stuckInSnowBase.showAndFollow();
							yield return new WaitForSeconds(1f);
							Singleton<PopUpManager>.instance.displayPopUp(LEManager.Get("popup.message.stuckinsnow"), delegate {
								this.TurnOffStuckInSnowPopUp(previousTimeSpeed);
							});
						}
					} else {
						SpawnStuckInSnow(blockableSquad[teamIndex]);
					}
				}
			}
			yield break;
		}

		/// <summary>
		/// Runs when the stuck-in-snow pop-up is dismissed: disables the pop-up for later blocks,
		/// stores that in PlayerPrefs, and restores the time speed saved before pausing.
		/// </summary>
		private void TurnOffStuckInSnowPopUp(float timeSpeed) {
			Preferences.showStuckInSnowPopUp = false;
			PlayerPrefs.SetInt("showStuckInSnowPopUp", 0);
			Singleton<GameManager>.instance.SetTimeSpeedMx(timeSpeed, false);
		}

		/// <summary>
		/// Creates a non-ignorable rep_squadblock report at the squad's position and sends the
		/// squad there, then sets longitude from x and latitude from y of the converted position
		/// and an address with a house number from 100 to 299 on the nearest way.
		/// </summary>
		private ReportBase SpawnStuckInSnow(PoliceBase squadToBlock) {	
			ReportInstance reportInstance = Singleton<GameManager>.instance.reportGenerator.newReportByID ("rep_squadblock");
			reportInstance.ignorable = false;
			ReportBase squadBlockReportBase = reportInstance.createReportBase (squadToBlock.transform.position, true);
			squadToBlock.GetComponent <PoliceBehaviourComponent> ().GoToReport (squadBlockReportBase);
			Vector2 latLon = Singleton<GameManager>.instance.VectToLatLon (squadBlockReportBase.transform.position.x, squadBlockReportBase.transform.position.y);
			reportInstance.lon = latLon.x;
			reportInstance.lat = latLon.y;
			reportInstance.address = reportInstance.setAdress (UnityEngine.Random.Range (100, 300).ToString (), Singleton<GameManager>.instance.cityData.getWayNameFor (reportInstance.lat, reportInstance.lon));
			return squadBlockReportBase;
		}

		public override void loadEventConversations ()
		{
			// Expects an event_blizzard entry in the events log; its duty number picks the first
			// or second day's conversations, and any other number adds none.
			EventLog eventLog = GameManager.instance.levelData.eventsLog.Find (delegate(EventLog x) {
				return x.id == "event_blizzard";
			});
			if (LevelData.isCareer) {
				if (eventLog.dutyNo == 1) {
					FirstDayConversations ();
				} else {
					if (eventLog.dutyNo == 2) {
						SecondDayConversations ();
					}
				}
			} else {
				if (eventLog.dutyNo == 0) {
					FirstDayConversations ();
				} else {
					if (eventLog.dutyNo == 1) {
						SecondDayConversations ();
					}
				}
			}
		}

		private void FirstDayConversations() {
			dutyConversations.Add (GameManager.instance.levelData.scenarioConversations.loadConversationByID ("anch1iceman", null, false));
			dutyConversations.Add (GameManager.instance.levelData.scenarioConversations.loadConversationByID ("anch3nopower", null, false));
			// Outside daily routine each conversation is loaded with a fixed list of ids; in daily
			// routine it is loaded with none and random conversations pad the duty.
			if (LevelData.careerMode != CareerModes.DAILYROUTINE) {
				dutyConversations.Add (GameManager.instance.levelData.scenarioConversations.loadConversationByID ("anch2truck", new List<string> {
					"intro2",
					"noadress",
					"yesing",
					"ask1",
					"desc1",
					"desc3",
					"trap",
					"outside",
					"car1",
					"car2",
					"yesleakp",
					"noleak",
					"water"
				}, false));
			} else {
				dutyConversations.Add (GameManager.instance.levelData.scenarioConversations.loadConversationByID ("anch2truck", null, false));
				// Pads up to timeLeft divided by callTimesMax: with 600 left, callTimesMax 60 and
				// 3 already loaded, 7 random conversations are added; a negative count adds none.
				int dailyReportsNumber = (int)(GameManager.instance.timeLeft / GameManager.instance.levelData.callTimesMax) - dutyConversations.Count;
				for (int i = 0; i < dailyReportsNumber; i++) {
					dutyConversations.Add (GameManager.instance.levelData.scenarioConversations.getConversation ());
				}
			}
		}

		private void SecondDayConversations() {
			if (LevelData.careerMode != CareerModes.DAILYROUTINE) {
				dutyConversations.Add (GameManager.instance.levelData.scenarioConversations.loadConversationByID ("genhomeless", new List<string> {
					"introc",
					"introa",
					"lay",
					"lay2",
					"agressivehom"
				}, false));
				dutyConversations.Add (GameManager.instance.levelData.scenarioConversations.loadConversationByID ("gensearch", new List<string> {
					"napped",
					"daught",
					"baby",
					"grandma"
				}, false));
				dutyConversations.Add (GameManager.instance.levelData.scenarioConversations.loadConversationByID ("anch2truck", new List<string> {
					"intro",
					"adress",
					"nosign",
					"ask2",
					"desc2",
					"exp",
					"outside",
					"poison1",
					"car3",
					"leak"
				}, false));
			} else {
				dutyConversations.Add (GameManager.instance.levelData.scenarioConversations.loadConversationByID ("genhomeless", null, false));
				dutyConversations.Add (GameManager.instance.levelData.scenarioConversations.loadConversationByID ("gensearch", null, false));
				int dailyReportsNumber = (int)(GameManager.instance.timeLeft / GameManager.instance.levelData.callTimesMax) - dutyConversations.Count;
				for (int i = 0; i < dailyReportsNumber; i++) {
					dutyConversations.Add (GameManager.instance.levelData.scenarioConversations.getConversation ());
				}
			}
		}
	}
}
