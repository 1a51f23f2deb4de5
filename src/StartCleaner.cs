/*
 * On Awake, the three flags optionally hide, destroy or move to the origin this component's own
 * GameObject.
 */
using UnityEngine;

public class StartCleaner : MonoBehaviour {

  
    public bool hideOnStart, deleteOnStart, nullLocation;

    void Awake () {
        this.gameObject.SetActive(!hideOnStart);
        if (deleteOnStart) Destroy(this.gameObject);
        if (nullLocation) transform.position = Vector3.zero;
	}

}
