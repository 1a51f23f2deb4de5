/*
 * A window whose return button, wired in Start, undoes a pending infrastructure purchase. It
 * removes the item from the level's infrastructure list, clears the info message and hides the
 * Auto panel if it is shown.
 */
using UnityEngine;

using Call911.General;
using Call911.Managers;
using Call911.GUI;

using UnityEngine.UI;

public class AssignmentManager : BaseWindow
{
    public Transform auto;

    public AssignmentManager()
    {

    }

    void Start()
    {
        transform.Find("Canvas/ReturnButton").GetComponent<Button>().onClick.AddListener(doNotBuyThis);
    }

    public void doNotBuyThis()
    {
        // The item removed is whatever ManagmentManager currently returns through getInfra.
        Singleton<GameManager>.instance.levelData.infrastructure.Remove(Singleton<ManagmentManager>.instance.getInfra);
        //reset text and hide auto buttons
        transform.Find("Canvas/InfoMessage/Text").GetComponent<Text>().text = string.Empty;
        
        auto = transform.Find("Canvas/Auto");
        if (auto.gameObject.activeSelf)
        {
            auto.gameObject.SetActive(false);
        }
        Debug.Log(Singleton<GameManager>.instance.levelData.infrastructure.Count);        
    }
}
