/*
 * A Button whose look is switched by code. setHightlight makes the highlighted color the normal
 * one or restores a fixed color set in Awake. The empty OnDeselect keeps losing selection from
 * changing that look.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TimeButton : Button
{
    bool isHighlighted;
    Color colorBackup;
    protected override void Awake()
    {
        colorBackup = new Color(0.6f, 0.5764706f, 0.8509804f, 1.0f);
    }

    void Update()
    {

    }

    public override void OnDeselect(BaseEventData baseData)
    {
    }

    public void setHightlight(bool highlighted)
    {
        isHighlighted = highlighted;
        if (highlighted)
        {
            // ColorBlock is a struct, so it is copied, changed and assigned back to take effect.
            var tmpColor = colors;
            tmpColor.normalColor = colors.highlightedColor;
            colors = tmpColor;

            targetGraphic.color = colors.highlightedColor;
        }
        else
        {
            var tmpColor = colors;
            tmpColor.normalColor = colorBackup;
            colors = tmpColor;

            targetGraphic.color = colorBackup;
        }
    }

}
