// Stand-in for TextMesh Pro (TMPro): the UI text and the dropdown, keeping their state and drawing nothing.
// Describe() gives the host one short line for the screen dump. A click on a dropdown opens its list of
// items, as in Unity, and a click on an item chooses it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";

        public virtual string text { get => m_text; set => m_text = value ?? ""; }

        public string Describe() => "[text] " + Quote(m_text) + (color != Color.white ? " " + Hex(color) : "");
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_Dropdown : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class OptionData
        {
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public string text { get; set; }
        }

        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] TMP_Text m_CaptionText;
        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] int m_Value;
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

        /// <summary>The text that shows the chosen option.</summary>
        public TMP_Text captionText { get => m_CaptionText; set { m_CaptionText = value; RefreshShownValue(); } }
        public List<OptionData> options { get => m_Options; set { m_Options = value; RefreshShownValue(); } }
        /// <summary>The chosen option's index; a change (with options to choose from) raises onValueChanged.</summary>
        public int value { get => m_Value; set => Set(value); }
        public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        void Set(int v)
        {
            if (v == m_Value || m_Options.Count == 0) return;
            m_Value = Mathf.Clamp(v, 0, m_Options.Count - 1);
            RefreshShownValue();
            m_OnValueChanged.Invoke(m_Value);
        }

        public void AddOptions(List<string> options)
        {
            foreach (var o in options) m_Options.Add(new OptionData(o));
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        /// <summary>Opens the list: a child "Dropdown List" holding an "Item i: text" per option.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable() || transform.Find("Dropdown List") != null) return;
            var list = new GameObject("Dropdown List", typeof(RectTransform));
            list.transform.SetParent(transform, false);
            for (int i = 0; i < m_Options.Count; i++)
            {
                var item = new GameObject("Item " + i + ": " + m_Options[i].text, typeof(RectTransform));
                item.transform.SetParent(list.transform, false);
                var toggle = item.AddComponent<DropdownItem>();
                toggle.dropdown = this;
                toggle.index = i;
            }
        }

        public void RefreshShownValue()
        {
            if (!m_CaptionText) return;
            m_CaptionText.text = m_Options.Count > 0 && m_Value >= 0 ? m_Options[Mathf.Clamp(m_Value, 0, m_Options.Count - 1)].text ?? "" : "";
        }

        public string Describe() =>
            "[dropdown] " + m_Value + " of [" + string.Join(", ", m_Options.Select(o => o.text)) + "]" + (interactable ? "" : " locked");
    }

    /// <summary>An option in an open dropdown list: a click chooses it and closes the list.</summary>
    public class DropdownItem : UIBehaviour, IPointerClickHandler
    {
        internal TMP_Dropdown dropdown;
        internal int index;

        public void OnPointerClick(PointerEventData eventData)
        {
            Destroy(transform.parent.gameObject);
            dropdown.value = index;
        }

        public string Describe() => "[toggle] " + (dropdown.value == index ? "on" : "off");
    }
}
