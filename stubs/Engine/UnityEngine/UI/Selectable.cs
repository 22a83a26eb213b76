// Stand-in for UnityEngine.UI Selectable, Button, Toggle, ToggleGroup and Slider (Unity UI): values and events, no input or drawing.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.interactable) return false;
            }
            return true;
        }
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
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] ToggleGroup m_Group;
        [SerializeField] bool m_IsOn;
        public ToggleGroup group { get => m_Group; set => SetGroup(value, true); }
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (m_Group != null && m_Group.isActiveAndEnabled && IsActive() && (m_IsOn || !m_Group.allowSwitchOff && !m_Group.AnyTogglesOn()))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(m_IsOn);
            }
        }

        void SetGroup(ToggleGroup g, bool setMember)
        {
            if (m_Group != null) m_Group.toggles.Remove(this);
            if (setMember) m_Group = g;
            if (g == null || !IsActive()) return;
            g.toggles.Add(this);
            if (m_IsOn) g.NotifyToggleOn(this);
        }

        void OnEnable() => SetGroup(m_Group, false);
        void OnDisable() => SetGroup(null, false);
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] bool m_AllowSwitchOff;
        public bool allowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }
        internal readonly List<Toggle> toggles = new List<Toggle>();
        /// <summary>
        /// Unity throws ArgumentException when the toggle is not in this group; this stub has no
        /// such check and just switches the others off.
        /// </summary>
        public void NotifyToggleOn(Toggle toggle) { foreach (var t in toggles.ToArray()) if (t != toggle) t.isOn = false; }
        public bool AnyTogglesOn() => toggles.Exists(t => t.isOn);
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        [SerializeField] float m_MinValue, m_MaxValue = 1, m_Value;
        [SerializeField] bool m_WholeNumbers;
        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value); } }
        public bool wholeNumbers { get => m_WholeNumbers; set { m_WholeNumbers = value; Set(m_Value); } }
        public float value { get => m_WholeNumbers ? MathF.Round(m_Value) : m_Value; set => Set(value); }

        void Set(float v)
        {
            v = Mathf.Clamp(v, m_MinValue, m_MaxValue);
            if (m_WholeNumbers) v = MathF.Round(v);
            if (m_Value == v) return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }
}
