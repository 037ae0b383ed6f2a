// Stand-in for UnityEngine.UI.InputField: typed text (raising onValueChanged) and the end of an edit (raising onEndEdit).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        private string m_Text = "";
        private int m_CharacterLimit;
        private bool m_AllowInput;
        private SubmitEvent m_OnEndEdit = new SubmitEvent();
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }

        private void SetText(string value, bool sendCallback)
        {
            if (value == null)
                value = "";
            value = value.Replace("\0", string.Empty);
            if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit)
                value = value.Substring(0, m_CharacterLimit);
            if (m_Text == value)
                return;
            m_Text = value;
            if (sendCallback)
                m_OnValueChanged.Invoke(m_Text);
        }

        // Focus for typing; only an active, interactable field takes it.
        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable())
                return;
            m_AllowInput = true;
        }

        // The end of the edit: raises onEndEdit with the text.
        public void DeactivateInputField()
        {
            if (!m_AllowInput)
                return;
            m_AllowInput = false;
            m_OnEndEdit.Invoke(m_Text);
        }

        protected override void OnDisable()
        {
            DeactivateInputField();
            base.OnDisable();
        }
    }
}
