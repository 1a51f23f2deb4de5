using Call911.GUI;
using UnityEngine;
using UnityEngine.UI;
using Call911.Managers;

public class DetailsPanel : BaseWindow
{
    public ReportWindow mainFrame;

    internal void configurePanel(ReportWindow window)
    {
        GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        // The local transform is kept while reparenting, so the anchored position above holds in
        // the window. Sibling index 1 places the panel just after the window's first child.
        this.gameObject.transform.SetParent(window.transform, false);
        this.gameObject.SetActive(true);
        this.transform.SetSiblingIndex(1);
        this.transform.localScale = new Vector3(1f, 1f, 1f);
        this.mainFrame = window;
    }
}
