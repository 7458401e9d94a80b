// Stand-in for Unity's Canvas and the Unity UI package (UnityEngine.UI): the components keep their state
// (colour, sprite, text, interactable, value) and draw nothing. Each visible one has a Describe() that gives
// the host one short line for the screen dump. Clicks and pointer events come from EventSystems.cs.
using System;
using System.Globalization;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }

        public string Describe() => enabled ? "[canvas]" : "[canvas] off";
    }
}

namespace UnityEngine.UI
{
    /// <summary>What the UI components draw with: a colour, and whether the pointer's raycast hits it.</summary>
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }

        /// <summary>A colour as #RRGGBB, with AA added when it is not opaque.</summary>
        internal static string Hex(Color c)
        {
            Color32 k = c;
            return $"#{k.r:X2}{k.g:X2}{k.b:X2}" + (k.a < 255 ? $"{k.a:X2}" : "");
        }

        /// <summary>A text on one line, quoted, with line breaks shown as \n.</summary>
        internal static string Quote(string s) => "\"" + (s ?? "").Replace("\r", "").Replace("\n", "\\n") + "\"";
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }

        public string Describe() => "[image] " + Hex(color) + (m_Sprite ? " " + m_Sprite.name : "");
    }

    /// <summary>The legacy UI text.</summary>
    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = "";

        public Text() { m_Color = new Color(50 / 255f, 50 / 255f, 50 / 255f); }
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }

        public string Describe() => "[text] " + Quote(m_Text) + (color != new Color(50 / 255f, 50 / 255f, 50 / 255f) ? " " + Hex(color) : "");
    }

    /// <summary>A control the user can work, or not when it is not interactable.</summary>
    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public virtual bool IsInteractable() => m_Interactable;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        // A pointer click presses only an active, enabled and interactable button.
        void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }

        public virtual void OnPointerClick(PointerEventData eventData) => Press();

        public string Describe() => "[button] " + (interactable ? "interactable" : "locked");
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_MinValue = 0;
        [SerializeField] float m_MaxValue = 1;
        [SerializeField] protected float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        public float minValue { get => m_MinValue; set { if (m_MinValue == value) return; m_MinValue = value; Set(m_Value); } }
        public float maxValue { get => m_MaxValue; set { if (m_MaxValue == value) return; m_MaxValue = value; Set(m_Value); } }
        /// <summary>Kept between minValue and maxValue; a change raises onValueChanged.</summary>
        public virtual float value { get => m_Value; set => Set(value); }
        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        protected virtual void Set(float input, bool sendCallback = true)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) m_OnValueChanged.Invoke(v);
        }

        public string Describe() => "[slider] " + N(m_Value) + " (" + N(m_MinValue) + ".." + N(m_MaxValue) + ")" + (interactable ? "" : " locked");
        static string N(float f) => f.ToString("0.###", CultureInfo.InvariantCulture);
    }
}
