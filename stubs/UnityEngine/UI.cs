// Stand-in for the Unity engine: the UI components (UnityEngine.UI), holding their values.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] ToggleGroup m_Group;
        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get => m_Group;
            set
            {
                m_Group?.UnregisterToggle(this);
                m_Group = value;
                if (value != null && isActiveAndEnabled) value.RegisterToggle(this);
                if (m_IsOn && value != null && isActiveAndEnabled) value.NotifyToggleOn(this);
            }
        }
        public bool isOn { get => m_IsOn; set => Set(value, true); }

        // In a group that allows no switch-off the last toggle on stays on; turning one on turns the others off.
        internal void Set(bool value, bool notify)
        {
            bool was = m_IsOn;
            m_IsOn = value;
            if (m_Group != null && m_Group.isActiveAndEnabled && isActiveAndEnabled)
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this, notify);
                }
            if (notify && was != m_IsOn) onValueChanged.Invoke(m_IsOn);
        }

        void OnEnable() { if (m_Group != null) m_Group.RegisterToggle(this); }
        void OnDisable() { if (m_Group != null) m_Group.UnregisterToggle(this); }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        readonly List<Toggle> toggles = new List<Toggle>();

        public void RegisterToggle(Toggle toggle) { if (!toggles.Contains(toggle)) toggles.Add(toggle); }
        public void UnregisterToggle(Toggle toggle) => toggles.Remove(toggle);
        /// <summary>
        /// No check here that the toggle belongs to this group; Unity's ToggleGroup throws an
        /// ArgumentException when it does not.
        /// </summary>
        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            foreach (var t in toggles.ToArray())
                if (t != toggle) t.Set(false, sendCallback);
        }
        public bool AnyTogglesOn() => toggles.Any(t => t.isOn);
        public IEnumerable<Toggle> ActiveToggles() => toggles.Where(t => t.isOn).ToArray();
    }

    // The content's anchoredPosition.y runs from 0 (top, 1) to content height less view height (bottom, 0).
    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content;
        public RectTransform viewport;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        float m_Vertical = 1;

        float Range => content == null ? 0 : content.sizeDelta.y - ((viewport != null ? viewport : (RectTransform)transform).sizeDelta.y);

        public float verticalNormalizedPosition
        {
            get => Range > 0 ? 1 - content.anchoredPosition.y / Range : m_Vertical;
            set
            {
                if (Range > 0) content.anchoredPosition = new Vector2(content.anchoredPosition.x, (1 - value) * Range);
                m_Vertical = value;
                // Calls back at once with x always 0; Unity's ScrollRect sends its whole
                // normalizedPosition when the position changes.
                onValueChanged.Invoke(new Vector2(0, value));
            }
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [SerializeField] string m_Text = "";
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        public string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                if (value == m_Text) return;
                m_Text = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class CanvasScaler : UIBehaviour { }
}
