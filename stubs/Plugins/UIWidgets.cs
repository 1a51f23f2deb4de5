// Stand-in for the Unitycoding UI Widgets plug-in (UI controls): a tooltip trigger that holds its
// text.
using UnityEngine;

namespace Unitycoding.UIWidgets
{
    public class TooltipTrigger : MonoBehaviour
    {
        public string tooltip;

        public void setTooltip(string tooltip)
        {
            this.tooltip = tooltip;
        }
    }
}
