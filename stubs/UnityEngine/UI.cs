// Stand-in for Unity's UnityEngine.UI components and UnityEngine.CanvasGroup: data holders, nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>Groups the UI below it: alpha, interactable and blocksRaycasts, as in Unity.</summary>
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.UI
{
    /// <summary>Base of the visible UI elements: a colour and the enabled flag.</summary>
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    /// <summary>A text label; its text is never null.</summary>
    public class Text : Graphic
    {
        private string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }

    /// <summary>An image; only its colour and enabled flag are kept.</summary>
    public class Image : Graphic
    {
    }

    /// <summary>Base of the controls the pointer can use.</summary>
    public class Selectable : MonoBehaviour, IPointerDownHandler
    {
        public bool interactable = true;

        /// <summary>
        /// As in Unity: interactable, and no enabled CanvasGroup on this object or above it has
        /// interactable off.
        /// </summary>
        public bool IsInteractable()
        {
            if (!interactable)
            {
                return false;
            }
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.gameObject.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.interactable)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>A Selectable takes the pointer-down, so it does not reach the objects above it.</summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }
    }

    /// <summary>A button whose onClick runs when it is clicked (see PointerEvents.Click).</summary>
    public class Button : Selectable
    {
        /// <summary>The type of onClick, as in Unity.</summary>
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    /// <summary>A text field; setting text also sets the textComponent's text at once, as Unity does.</summary>
    public class InputField : Selectable
    {
        public Text textComponent;
        public Graphic placeholder;
        private string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set
            {
                m_Text = value ?? "";
                if (textComponent != null)
                {
                    textComponent.text = m_Text;
                }
                if (placeholder != null)
                {
                    placeholder.enabled = m_Text.Length == 0;
                }
            }
        }
    }

    /// <summary>A slider; value stays between minValue and maxValue.</summary>
    public class Slider : Selectable
    {
        public float minValue = 0f;
        public float maxValue = 1f;
        private float m_Value;

        public float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp(value, minValue, maxValue); }
        }
    }

    /// <summary>A dropdown: a list of options and the index of the chosen one.</summary>
    public class Dropdown : Selectable
    {
        /// <summary>One entry of the list.</summary>
        public class OptionData
        {
            public string text;

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        public List<OptionData> options = new List<OptionData>();
        private int m_Value;

        /// <summary>As in Unity: ignored while there are no options, else kept within the options.</summary>
        public int value
        {
            get { return m_Value; }
            set
            {
                if (options.Count == 0)
                {
                    return;
                }
                m_Value = Mathf.Clamp(value, 0, options.Count - 1);
            }
        }
    }
}
