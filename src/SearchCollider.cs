/*
 * Counts down one search sector's time while a police squad searches it, then clears the empty
 * sector or, if it holds the searched report, finishes the search element. Each call to
 * startSearchingArea subtracts game time scaled by the squad's vehicle buff; during the tutorial
 * it first routes by phase and may return early. While time remains and the game is not paused,
 * each call also adds to the reaction time of the parent and searched reports.
 */
using Call911.Behaviour;
using Call911.Managers;
using UnityEngine;
using Call911.General;
using Call911.GameLogic;
using Call911.Police;
using Call911.Report;

public class SearchCollider : MonoBehaviour {

	public float remainedSearchTime;
	public bool containsReport;
	
	void Awake() {
		// A timeToSearch of 0 counts as unset and is replaced by 6, written back to the shared
		// preferences.
		if (Singleton<PreferencesEdit>.instance.timeToSearch == 0) {
			Singleton<PreferencesEdit>.instance.timeToSearch = 6;
		}
		setTimeToSearch (Singleton<PreferencesEdit>.instance.timeToSearch);
	}

	void setTimeToSearch(float value) {
		remainedSearchTime = value;
	}


	public void startSearchingArea(PoliceBehaviourComponent controller, bool patrolling) {
		// blockSearch stops everything; SEND_UNIT_TO_SEARCH only reports the chosen unit once its
		// area was clicked; STAY only starts the animation; CLEAR clears the sector at once;
		// NOTFOUND proceeds only for a clicked area.
		if (Call911.General.Singleton<TutorialManager>.instance.state != TutorialManager.TUTORIAL_PHASE.OFF) {
			if (Call911.General.Singleton<TutorialManager>.instance.blockSearch()) {
				return;
			} else {
				if (Call911.General.Singleton<TutorialManager>.instance.state == TutorialManager.TUTORIAL_PHASE.SEND_UNIT_TO_SEARCH) {
					if (controller.policeBase == Call911.General.Singleton<TutorialManager>.instance.unitToSearch && this.GetComponentInParent<SearchArea> ().clickedInTutorial) {
						Call911.General.Singleton<TutorialManager>.instance.notifyAction (TutorialManager.TUTORIALACTION.SEND_UNIT_TO_SEARCH);
						// Resets the flag on every SearchArea under the grandparent, so another
						// send needs a fresh click.
						foreach (SearchArea sa in transform.parent.parent.GetComponentsInChildren <SearchArea> ()) {
							sa.clickedInTutorial = false;
						}
					}
					return;
				} else {
					if (Call911.General.Singleton<TutorialManager>.instance.state == TutorialManager.TUTORIAL_PHASE.STAY) {
						if (controller.policeBase == Call911.General.Singleton<TutorialManager>.instance.unitToSearch) {
							transform.parent.gameObject.GetComponent<Animator> ().enabled = true;
						}
						return;
					}  else {
						if (Call911.General.Singleton<TutorialManager>.instance.state == TutorialManager.TUTORIAL_PHASE.CLEAR) {
							if (controller.policeBase == Call911.General.Singleton<TutorialManager>.instance.unitToSearch) {
								clearEmptySector (controller);
								Call911.General.Singleton<TutorialManager>.instance.notifyAction (TutorialManager.TUTORIALACTION.NOTFOUND);
							}
							return;
						} else {
							if (Call911.General.Singleton<TutorialManager>.instance.state == TutorialManager.TUTORIAL_PHASE.NOTFOUND && !this.GetComponentInParent<SearchArea> ().clickedInTutorial) {
								return;
							}
						}
					}
				}
			}
		}
				
		transform.parent.gameObject.GetComponent<Animator> ().enabled = true;
		// With 6 remaining, a ground search vehicle on patrol (buff 1.5) empties it after 4 units
		// of game time, an air one (5.5) after about 1.1, a vehicle without the buff after 6.
		if ((remainedSearchTime -= (Call911.General.Singleton<GameManager>.instance.getGameTimeDelta () * (controller.policeBase.squad.getVehBuff (patrolling)))) < 0f) {
			if (this.containsReport){
				finishSearching(controller, patrolling);
			} else{								
				//Check if tutorial only: 
				if (Call911.General.Singleton<TutorialManager>.instance.state == TutorialManager.TUTORIAL_PHASE.NOTFOUND) {
					Call911.General.Singleton<TutorialManager>.instance.notifyAction(TutorialManager.TUTORIALACTION.FOUND);
					finishSearching (controller, patrolling, true);
					return;
				}
				clearEmptySector(controller);
			}
		} else {
			// Paused time adds nothing; each unpaused call adds 1, so reaction time grows with the
			// number of calls rather than with game time.
			if (GameManager.instance.getTimeMultiplexer () > 0f) {
				addTimeToReact ();
			}
		}
	}

	private void addTimeToReact() {
		ReportBase parentReportBase = this.GetComponentInParent<ReportBase>();
		parentReportBase.reportInstance.timeLeftToReact++;
		// The searched report is reached through the parent's SEARCH element, only when one is
		// present.
		if (parentReportBase.reportInstance.eventScene.elements.ContainsKey ("SEARCH")) {
			SearchElement searchElement = parentReportBase.reportInstance.eventScene.elements ["SEARCH"] as SearchElement;
			ReportBase searchedReportBase = searchElement.searchedReport;
			searchedReportBase.reportInstance.timeLeftToReact++;
		}
	}

	/// <summary>
	/// Hides the whole sector object and radios sectorClear.
	/// </summary>
	void clearEmptySector(PoliceBehaviourComponent controller) {
		transform.parent.gameObject.SetActive(false);
		controller.policeBase.tellOnRadio("sectorClear", 3, true, string.Empty, false);
	}

    /// <summary>
    /// Runs the SEARCH element's end actions, sends a patrolling squad to the found report, hides
    /// the search panel for reports with a conversation, and removes the element. If that resolves
    /// the parent scene, every squad there heads to the found report and the parent is resolved by
    /// this squad or, without a conversation, destroyed.
    /// </summary>
    void finishSearching(PoliceBehaviourComponent controller, bool patrolling, bool isTutorial = false)
	{
		ReportBase parentReportBase = this.GetComponentInParent<ReportBase>();
		SearchElement searchElement = parentReportBase.reportInstance.eventScene.elements ["SEARCH"] as SearchElement;
		ReportBase searchedReportBase = searchElement.searchedReport;
		if (isTutorial) {
			searchedReportBase.transform.position = ReportBase.getNearestPath (new Vector2 (this.transform.position.x, this.transform.position.y));
		}
		searchElement.executeActionsOnEnd ();
		
		if (patrolling)
			controller.GoToReport (searchedReportBase);

		if (parentReportBase.reportInstance.conversation != null) {
			parentReportBase.searchAreaPanel.gameObject.SetActive(false);
			parentReportBase.reportInstance.refreshIcon();
		}
        parentReportBase.reportInstance.eventScene.removeElement(searchElement);

        if (parentReportBase.reportInstance.eventScene.isResolved ()) {
			foreach (Squad squad in parentReportBase.reportInstance.eventScene.getSquads().ToArray()) {
				squad.uiElement.GoToReport(searchedReportBase);
			}
			if (parentReportBase.reportInstance.conversation != null) {
				parentReportBase.resolvedBy(controller.policeBase);
			} else {
				Singleton<GameManager>.instance.DestroyReportBase(parentReportBase);
			}
		}
		controller.policeBase.tellOnRadio("finishSearch", 3, true, string.Empty, true);
	}
}
