using Call911.GUI;
using UnityEngine;
using UnityEngine.UI;
using Call911.Managers;

public class DetailsPanel : BaseWindow
{
    public ReportWindow mainFrame;

    internal void configurePanel(ReportWindow dp)
    {
        GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        // The world transform is kept while reparenting, so local scale is reset below. Sibling
        // index 1 places the panel just after the window's first child.
        this.gameObject.transform.SetParent(dp.transform, true);
        this.gameObject.SetActive(true);
        this.transform.SetSiblingIndex(1);
        this.transform.localScale = new Vector3(1f, 1f, 1f);
        this.mainFrame = dp;
    }
}
