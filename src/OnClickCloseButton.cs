/*
 * Wires this object's Button so that a click deactivates its parent GameObject, hiding the
 * enclosing panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnClickCloseButton : MonoBehaviour {
	public GameObject b;
	// Use this for initialization
	public void Awake () {
		b = gameObject;
		b.GetComponent<Button> ().onClick.AddListener (closeParent);
	}


	public void closeParent () {
		b.transform.parent.gameObject.SetActive (false);
	}
}
