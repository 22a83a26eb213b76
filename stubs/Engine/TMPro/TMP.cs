// Stand-in for TMPro (TextMesh Pro): TMP_Text, TextMeshProUGUI and TMP_InputField as text state and events.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        public virtual string text { get => m_text; set => m_text = value ?? ""; }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        [SerializeField] protected string m_Text = "";
        public bool isFocused { get; private set; }

        public string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                if (m_Text == value) return;
                m_Text = value;
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>
        /// Focus is set at once here and only checks IsInteractable, unlike TextMesh Pro, which
        /// activates the field on its next update.
        /// </summary>
        public void ActivateInputField() => isFocused = IsInteractable();
    }
}
