/*
 * Each frame, moves the camera toward dest at one unit per second, then clamps it into a fixed
 * box, so a target outside the box leaves the camera at the box's edge.
 */
using UnityEngine;
using Call911.General;

public class MainCamera : Singleton<MainCamera>
{
	public Vector3 dest;
	float MIN_Z = -60;
	float MAX_Z = -20;
	float MAX_Y = 1.7f;
	float MIN_Y = 1f;
	float MAX_X = 1f;
	float MIN_X = -1f;
    void Start()
    {
    }

    void Update()
    {
        transform.position = Vector3.MoveTowards(transform.position, dest, Time.deltaTime);
        transform.position = new Vector3(Mathf.Clamp(transform.position.x, MIN_X, MAX_X),
			Mathf.Clamp(transform.position.y, MIN_Y, MAX_Y), Mathf.Clamp(transform.position.z, MIN_Z, MAX_Z));
    }
}
