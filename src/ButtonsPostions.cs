/*
 * Keeps one panel active at a time, starting with vehiclePanel; expandPanel hides the current
 * panel and shows the requested one.
 */
using UnityEngine;

public class ButtonsPostions : MonoBehaviour
{
    public GameObject vehiclePanel;
    public GameObject ActivePanel;

    void Awake()
    {
        ActivePanel = vehiclePanel;
    }
    public void expandPanel(GameObject expandingPanel)
    {
        if (expandingPanel != ActivePanel)
        {
            ActivePanel.SetActive(false);
            ActivePanel = expandingPanel;
            expandingPanel.SetActive(true);
        }

    }
}
