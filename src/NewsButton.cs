/*
 * Raises a police selection event for its stored reporter when clicked; the click listener is
 * added in Start.
 */
using Call911.General;
using Call911.Managers;
using Call911.Police;
using UnityEngine;
using UnityEngine.UI;

public class NewsButton : MonoBehaviour
{
    public PoliceBase reporter;

    public void click()
    {
        GameManager.instance.gameEvents.RaiseOnPoliceSelect(reporter);
    }

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => click());
    }

    void Update()
    {

    }
}
