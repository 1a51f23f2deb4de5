/*
 * Holds references to a badge's title, description, image and light effects object.
 */
using UnityEngine;
using UnityEngine.UI;

public class Badge : MonoBehaviour {
	public Text title;
	public Text description;
	public Image imageBadge;
	public GameObject lightEffects;
}
