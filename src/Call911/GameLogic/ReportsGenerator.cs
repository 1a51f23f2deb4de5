/*
 * Picks which emergency report to spawn next and builds search reports from existing ones. It uses
 * report types loaded from an XML resource, weighted by popularity. The constructor loads the
 * types and adjusts their weights. checkForNewReport is then polled to decide when to spawn, and
 * getNewRandomReport makes a weighted draw. createSearch splits a report into a hidden target and
 * a visible marker with a search area. Each change to popularities must be followed by
 * updatePopularity, because getNewReportType draws against the cached popularitySum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Assets.Scripts.General;
using UnityEngine;
using Call911.Report;
using Call911.Managers;
using Call911.General;
using Random = UnityEngine.Random;
using Debug = UnityEngine.Debug;

namespace Call911.GameLogic {
	public class ReportsGenerator {
		public CityData cityData;
		public NiceDictionary<string, ReportType> reportTypes = new NiceDictionary<string, ReportType> ();
		/// <summary>
		/// Cached total of all type popularities; getNewReportType scales its random draw by this.
		/// </summary>
		private int popularitySum;
		internal float timeToNextGeneration = 5;

		public ReportsGenerator () {
			//timeleft will be set to some default value
			timeToNextGeneration = UnityEngine.Random.Range (3, 7);
			LoadReportsTypes ();

			// hide search reports until the search tutorial is done, outside career
			if (!Preferences.searchTutorialCompleted && GameManager.instance.levelData.globalStatistics.dutiesDone == 0 && !LevelData.isCareer) {
				foreach (var type in reportTypes.Values) {
					if (type.type == "search") {
						type.popularity = 0;
					}
				}
			}

			if (ConsoleManager.instance.checkSteamVersion()) {
				UnityEngine.Debug.Log ("Special Mode");
				reportTypes ["rep_piracy"].popularity = 400;
				updatePopularity ();
			}
		}

		public void LoadReportsTypes () {

			XmlDocument reportsDB = new XmlDocument ();
			UnityEngine.Debug.Log ("Loading report types... \n ");
			TextAsset textAsset = Resources.Load (Preferences.reportsDB) as TextAsset;
			reportsDB.LoadXml (textAsset.text);

			XmlElement root = reportsDB.DocumentElement;
			XmlNode types = root.SelectSingleNode ("reportTypes");

			// Types tied to a DLC code are kept only when that DLC is enabled; an empty code means
			// base content.
			foreach (XmlElement elem in types.ChildNodes) {
				ReportType type = new ReportType (elem);
				if (type.dlc == string.Empty || GameContent.instance.isDLCenalbedByCode (type.dlc)) {
					reportTypes.Add (type.id, type);
				}
			}

			//create sum of all pop
			foreach (var rep in reportTypes.Values) {
				popularitySum += rep.popularity;
			}

			Debug.Log ("Loading report types COMPLETE! types no: " + reportTypes.Count + " pop sum: " + popularitySum);
		}

		public bool checkForNewReport () {
			var gm = GameManager.instance;
			// Instant mode ignores the timer and allows a report whenever at most one is queued.
			if (Preferences.instantReports) {
				if (gm.queuedReportsList.Count > 1) {
					return false;
				} else {
					return true;
				}
			}

			//testing if there is not enough reports
			if (gm.reportList.Count > gm.policeList.Count * GameManager.instance.levelData.difficulty) {
				return false;
			}

			if (gm.levelData.difficulty > 2 && GameManager.instance.timeLeft < 30) {
				return false;
			}

			// Counts the timer down by game time; on expiry it is rearmed and one report is
			// allowed.
			timeToNextGeneration -= GameManager.instance.getGameTimeDelta ();
			if (timeToNextGeneration < 0) {
				// Higher difficulty shortens the interval; with min 10, max 20 and difficulty 3,
				// the range becomes 4 to 10.
				timeToNextGeneration = UnityEngine.Random.Range (GameManager.instance.levelData.reportTimesMin - (GameManager.instance.levelData.difficulty - 1) * 3, GameManager.instance.levelData.reportTimesMax - (GameManager.instance.levelData.difficulty - 1) * 5);
				return true;
			}

			return false;

		}

		public ReportInstance getNewRandomReport () {
			ReportType type;
			// getNewReportType yields null when its pick falls on a type whose POI has no entries,
			// so this keeps drawing until a usable type comes back.
			do {
				type = getNewReportType ();
			} while (type == null);

			return new ReportInstance (type);
		}

		public ReportType getNewReportType () {
			// Example: weights 10 and 30 with value 0.5 give pick 20. The first type is skipped,
			// leaving 10, which is below 30, so the second is picked. A value of exactly 1 matches
			// no type and yields null.
			int pick = (int)(UnityEngine.Random.value * popularitySum);

			foreach (ReportType rep in reportTypes.Values) {
				if (pick < rep.popularity) {
					//test is POI has null entries

					if (rep.poi == string.Empty || (GameManager.instance.cityData.POIs.ContainsKey (rep.poi) && GameManager.instance.cityData.POIs [rep.poi].Count > 0)) {
						return rep;
					} else {
						return null;
					}
				} else {
					pick -= rep.popularity;
				}
			}

			return null;
		}

		public void setPopularities () {
			// The level can clear every weight first, so only its listed types can spawn.
			if (GameManager.instance.levelData.reportsNullPopulatities) {
				foreach (var rep in reportTypes.Values) {
					rep.popularity = 0;
				}
			}

			foreach (var repPop in GameManager.instance.levelData.reportPopularities) {
				// Each listed id is looked up directly in reportTypes and gets the level's weight.
				reportTypes [repPop.id].popularity = repPop.pop;
				Debug.Log (reportTypes [repPop.id].id + " popularity: " + reportTypes [repPop.id].popularity);
			}
			// Recomputes the sum so draws reflect the new weights.
			updatePopularity ();
		}

		public void updatePopularity () {
			popularitySum = 0;
			//create sum of all pop
			foreach (var rep in reportTypes.Values) {
				popularitySum += rep.popularity;
			}
		}

		/**
		 * Create a report by its id.
		 * @id report id. Reports id are in database
		 */
		public ReportInstance newReportByID (string id) {
			if (reportTypes.ContainsKey (id)) {
				return new ReportInstance (reportTypes [id]);
			}

			Debug.LogError ("No such ID! " + id);
			return null;
		}

		public ReportInstance createReportBasedOn (ReportInstance rep) {
			// A fresh type that copies only the description, name and search area, so the original
			// type stays untouched.
			ReportType report = new ReportType ();
			report.description = rep.ofType.description;
			report.name = rep.ofType.name;
			report.searchArea = rep.ofType.searchArea;
			// The copy keeps the original's position and address, and its reaction timer starts
			// from the original type's timeToReact.
			return new ReportInstance (report) {
				timeLeftToReact = rep.ofType.timeToReact,
					lat = rep.lat,
					lon = rep.lon,
					address = rep.address
			};
		}

		public ReportBase createSearch (ReportInstance searchRep) {
			ReportInstance rep = createReportBasedOn (searchRep);

			ReportBase reportBase, reportBaseOld;

			if (searchRep.conversation != null) {

				// The copy becomes the search target and reportBaseOld; the original stays visible
				// as a marker.
				rep.ofType.type = "search";
				reportBaseOld = GameManager.instance.createReportBase (rep);

				searchRep.ofType.type = "marker";

				// The elements are snapshotted before eventScene is cleared, because
				// createReportBase must give searchRep a new scene for them to be re-added to.
				var toRemove = new List<EventElement> (searchRep.eventScene.getElements ().Values);

				searchRep.eventScene = null;
				reportBase = GameManager.instance.createReportBase (searchRep);

				foreach (var elem in toRemove) {
					// Elements tagged toSearch move to the hidden target; all others return to the
					// marker's new scene.
					if (elem.elementProperties.Contains ("toSearch")) {
						elem.scene = rep.eventScene;
						rep.eventScene.addElement (elem.id, elem);
					} else {
						searchRep.eventScene.addElement (elem.id, elem);
					}
				}

				rep.ofType.iconSprite = rep.refreshIcon ();
				// The SEARCH element is linked to the hidden base, with searchWork as the amount
				// of work to find it.
				searchRep.eventScene.addElement ("SEARCH", new SearchElement ((float)searchRep.ofType.searchWork, reportBaseOld, searchRep.eventScene));
				ScenarioEvent.setEventIcon (searchRep, ScenarioEvent.iconType.search);
			} else {

				// Without a conversation, the roles swap: the copy is the visible marker and the
				// original's base is the hidden target.
				rep.ofType.type = "marker";
				reportBase = GameManager.instance.createReportBase (rep);

				reportBaseOld = searchRep.eventScene.reportBase;
				rep.eventScene.addElement ("SEARCH", new SearchElement ((float)searchRep.ofType.searchWork, reportBaseOld, rep.eventScene));
				ScenarioEvent.setEventIcon (rep, ScenarioEvent.iconType.search);

				if (
					(
						searchRep.ofType.id == "rep_takenchild" ||
						searchRep.ofType.id == "rep_missingchild"
					)
				) {
					// The hidden person in these report types is given a child or elderly
					// appearance.
					setSceneElemType (searchRep, "injured0", "Children");
				} else if (
					(
						searchRep.ofType.id == "rep_missingold"
					)
				) {
					setSceneElemType (searchRep, "injured0", "Old");
				}
			}

			reportBase.spawnSearchArea ();

			BoxCollider2D[] searchBoxes = reportBase.searchAreaPanel.GetComponentsInChildren<BoxCollider2D> (false);
			BoxCollider2D searchChosenBox = searchBoxes [UnityEngine.Random.Range (0, searchBoxes.Length)];
			// The point is offset half the box's width right and half its height down from the
			// box's transform position.
			Vector2 pos = new Vector2 ((searchChosenBox).transform.position.x + searchChosenBox.GetComponent<RectTransform> ().rect.width / 2, (searchChosenBox).transform.position.y - (searchChosenBox).GetComponent<RectTransform> ().rect.height / 2);
			// During the START_SEARCH tutorial phase the target is not moved or flagged, and the
			// area images stay visible.
			if (TutorialManager.instance.state != TutorialManager.TUTORIAL_PHASE.START_SEARCH) {
				reportBaseOld.setNearestPossiblePosition (pos, 3);
				searchChosenBox.GetComponentInChildren<SearchCollider> ().containsReport = true;

				foreach (var img in reportBase.searchAreaPanel.GetComponentsInChildren<UnityEngine.UI.Image> ()) {
					img.enabled = false;
				}
			}

			// The target base is hidden and its Tag child turned off until it is found.
			reportBaseOld.hided = true;
			reportBaseOld.transform.Find ("Tag").gameObject.SetActive (false);

			return reportBase;
		}

		private void setSceneElemType (ReportInstance rep, string elementId, string type) {
			var toRemove = new List<EventElement> (rep.eventScene.getElements ().Values);
			foreach (var elem in toRemove) {
				if (elem.id == elementId) {
					// Assumes the element with this id is an EventPerson; it rebuilds the face for
					// the new type and randomizes the rest of the appearance.
					var details = (elem as EventPerson).appearance;
					details.type = type;
					details.setFaceroot ();
					details.randomizeRest ();
				}
			}
		}
	}
}
