namespace Call911.Managers
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// How a report looks on the map: its icon, blinking to draw the eye.
    /// </summary>
    public class ReportVisual : MonoBehaviour
    {
        public Image icon;

        /// <summary>
        /// A new or opened report blinks.
        /// </summary>
        public void blink()
        {
            GetComponent<Animator>().Play("ReportBlink");
        }

        /// <summary>
        /// A unit sent to the report blinks it another way.
        /// </summary>
        public void blinkOnSet()
        {
            GetComponent<Animator>().Play("ReportBlinkOnSet");
        }
    }
}
