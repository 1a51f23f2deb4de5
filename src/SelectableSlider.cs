/*
 * Plays this object's AudioSource whenever a press on the slider is released.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SelectableSlider : MonoBehaviour, IPointerUpHandler
{
    public void OnPointerUp(PointerEventData eventData)
    {
        GetComponent<AudioSource>().Play();
    }
}
