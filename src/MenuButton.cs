/*
 * On Awake, binds this button to switch the menu state to its window, which defaults to the
 * button's parent object.
 */
using Call911.Managers;
using UnityEngine;
using UnityEngine.UI;

public class MenuButton : MonoBehaviour
{
    public GameObject window;

    public void Awake()
    {
        if (!window)
        {
            window = transform.parent.gameObject;
        }
        gameObject.GetComponent<Button>().onClick.AddListener(() =>
        {
            GUIMenuManager.instance.changeStateWindow(window);
        });
    }
}
