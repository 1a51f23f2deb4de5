/*
 * Shows a news ticker: one latest entry, plus a hidden, toggleable list of older entries; clicking
 * an entry raises a police selection for its reporter.
 */
using Call911.Assets;
using Call911.General;
using Call911.Police;
using UnityEngine;
using UnityEngine.UI;

public class NewsTopPanel : MonoBehaviour
{
    public NewsButton latest;
    public Transform restPanel;
    public Transform restContainer;

    public void showhide()
    {
        restPanel.gameObject.SetActive(!restPanel.gameObject.activeSelf);
    }

    internal void clear()
    {
        latest.gameObject.SetActive(false);
        foreach (Transform tc in restContainer)
        {
            PrefabsDatabase.instance.Despawn(tc.gameObject);
        }
    }

    public void addNewText(PoliceBase reporter, string text)
    {
        // Line breaks are removed so each entry stays on one line.
        text = text.Replace("\n", string.Empty);
        // Before the latest entry is overwritten, its text and reporter move into a new entry at
        // the top of the older list; once that list holds 15 or more entries, the one at index 14
        // is despawned.
        if (latest.gameObject.activeSelf)
        {
            var entry = PrefabsDatabase.instance.Spawn("NewsButtonDown");
            entry.transform.SetParent(restContainer, false);
            entry.transform.SetAsFirstSibling();
            entry.GetComponentInChildren<Text>(true).text = latest.GetComponentInChildren<Text>().text;
            entry.GetComponent<NewsButton>().reporter = latest.GetComponent<NewsButton>().reporter;
            if (restContainer.childCount >= 15) { PrefabsDatabase.instance.Despawn(restContainer.GetChild(14).gameObject); }
        }
        latest.gameObject.SetActive(true);
        latest.reporter = reporter;
        latest.GetComponentInChildren<Text>().text = text;
    }

    void Start()
    {
        restPanel.gameObject.SetActive(false);
        latest.gameObject.SetActive(false);
    }

    void Update()
    {

    }
}
