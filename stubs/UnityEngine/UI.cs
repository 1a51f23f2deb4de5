// Part of the stand-in for the Unity engine: UI components, which hold their values, raise their events and draw nothing.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }

    public class Image : MaskableGraphic
    {
        private float fill = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get => fill;
            set => fill = Mathf.Clamp01(value);
        }
    }

    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public ColorBlock colors { get; set; }
        public Graphic targetGraphic { get; set; }
        public bool interactable { get; set; } = true;

        public virtual void Select()
        {
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
        }
    }

    /// <summary>
    /// A click on an interactable button invokes onClick.
    /// </summary>
    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (interactable)
            {
                onClick.Invoke();
            }
        }
    }

    /// <summary>
    /// A click on an interactable toggle flips isOn; a change of isOn raises onValueChanged.
    /// </summary>
    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool on;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public bool isOn
        {
            get => on;
            set
            {
                if (on != value)
                {
                    on = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (interactable)
            {
                isOn = !isOn;
            }
        }
    }

    /// <summary>
    /// Focused from ActivateInputField or Select; DeactivateInputField ends the edit and raises onEndEdit.
    /// </summary>
    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string>
        {
        }

        private string value = "";

        public string text
        {
            get => value;
            set => this.value = value ?? "";
        }

        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

        public bool isFocused { get; private set; }

        public void ActivateInputField() => isFocused = true;

        public void DeactivateInputField()
        {
            if (isFocused)
            {
                isFocused = false;
                onEndEdit.Invoke(text);
            }
        }

        public override void Select() => ActivateInputField();
    }

    /// <summary>
    /// value is kept between minValue and maxValue; a change raises onValueChanged.
    /// </summary>
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float current;

        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float value
        {
            get => current;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v != current)
                {
                    current = v;
                    onValueChanged.Invoke(v);
                }
            }
        }
    }

    /// <summary>
    /// Holds the scroll state only; content is not moved.
    /// </summary>
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }
        public float verticalNormalizedPosition { get; set; }
        public Vector2 velocity { get; set; }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class LayoutElement : UIBehaviour
    {
        public virtual float preferredHeight { get; set; } = -1f;
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Nothing is laid out, so there is nothing to rebuild.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}
