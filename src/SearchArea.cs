/*
 * Sets clickedInTutorial when the area is right-clicked during the tutorial's search or not-found
 * phase with a police team selected; SearchCollider reads and clears it.
 */
using UnityEngine;
using Call911.General;
using Call911.Managers;
                    
public class SearchArea : MonoBehaviour {

	public bool clickedInTutorial;

	void Start() {
		clickedInTutorial = false;
	}

	void OnMouseOver () {
		if (Input.GetMouseButtonDown(1)) {
			if (Singleton<TutorialManager>.instance.state == TutorialManager.TUTORIAL_PHASE.SEND_UNIT_TO_SEARCH || Singleton<TutorialManager>.instance.state == TutorialManager.TUTORIAL_PHASE.NOTFOUND) {
				if (Singleton<GameManager>.instance.SelectedPoliceTeam != null) {
					clickedInTutorial = true;
				}
			}
		}
	}
}
