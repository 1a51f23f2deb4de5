using UnityEngine;
using Call911.General;
using UnityEngine.UI;
using Call911.Assets;
using Call911.Managers;

public class BcgControll : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
        // Until the pointer is over the background, the camera aims where it stands.
        MainCamera.instance.dest = MainCamera.instance.transform.position;
	}
	
	// Update is called once per frame
	void Update ()
	{
	    RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out hit))
        {
            // The camera aims at the mouse's hit point in x and y and keeps its own z; a miss
            // keeps the last aim.
            MainCamera.instance.dest = new Vector3 (hit.point.x , hit.point.y, MainCamera.instance.gameObject.transform.position.z);
        }
    }

}
