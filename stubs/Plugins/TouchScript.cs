// Stand-in for the TouchScript plug-in (touch and mouse gestures): a press gesture raised by the
// host's pointer click on its object.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TouchScript.Gestures
{
    public class PressGesture : MonoBehaviour, IPointerClickHandler
    {
        public event EventHandler<EventArgs> Pressed;

        /// <summary>A click counts as a press only while the gesture is enabled.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (enabled && Pressed != null)
            {
                Pressed(this, EventArgs.Empty);
            }
        }
    }
}
