using UnityEngine;
using UnityEngine.UI;
using Call911.General;

public class TopPanel : MonoBehaviour {

    public NewsTopPanel newsTopPanel;

    public TimeLeft clock;

    public Transform startDutyButton;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Resets the clock and news bar for a new session.
    /// </summary>
    public void clear()
    {
        clock.clear();
        newsTopPanel.clear();
    }

}
