/*
 * Registers loadGame as the click handler of the Button on this GameObject when it wakes, so that
 * object needs a Button component.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class LoadButton : MonoBehaviour {

    void Awake()
    {
        gameObject.GetComponent<Button>().onClick.AddListener(loadGame);
    }

    public void loadGame()
    {
        if (File.Exists("Assets/Resources/saveLevelData.txt"))
        {
        }
    }
}
