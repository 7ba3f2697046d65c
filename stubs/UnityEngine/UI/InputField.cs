// Stand-in for Unity's UnityEngine.UI.InputField: setting text validates it and raises onValueChanged; leaving an active field raises onEndEdit.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public enum ContentType { Standard = 0, Autocorrected = 1, IntegerNumber = 2, DecimalNumber = 3, Alphanumeric = 4, Name = 5, EmailAddress = 6, Password = 7, Pin = 8, Custom = 9 }
        public enum LineType { SingleLine = 0, MultiLineSubmit = 1, MultiLineNewline = 2 }

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] ContentType m_ContentType = ContentType.Standard;
        [SerializeField] LineType m_LineType = LineType.SingleLine;
        [SerializeField] int m_CharacterLimit;
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        OnValidateInput m_OnValidateInput;
        [SerializeField] protected string m_Text = "";
        bool m_AllowInput, m_WasCanceled;
        string m_OriginalText = "";

        public Text textComponent
        {
            get { return PlaceholderParts.Part(this, ref m_TextComponent, "Text"); }
            set { m_TextComponent = value; UpdateLabel(); }
        }
        public Graphic placeholder
        {
            get
            {
                if (m_Placeholder == null) { Text t = null; m_Placeholder = PlaceholderParts.Part(this, ref t, "Placeholder"); }
                return m_Placeholder;
            }
            set { m_Placeholder = value; UpdateLabel(); }
        }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public OnValidateInput onValidateInput { get { return m_OnValidateInput; } set { m_OnValidateInput = value; } }
        public bool isFocused { get { return m_AllowInput; } }
        public bool wasCanceled { get { return m_WasCanceled; } }

        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }

        // As Unity does, the new text goes through onValidateInput character by character, within the character limit.
        void SetText(string value, bool sendCallback)
        {
            if (m_Text == value) return;
            if (value == null) value = "";
            value = value.Replace("\0", string.Empty);
            if (m_LineType == LineType.SingleLine) value = value.Replace("\n", "").Replace("\t", "");
            // Only a set onValidateInput filters characters in this stub, unlike Unity, which also
            // filters by the validation that the content type implies, such as IntegerNumber
            // keeping only an integer.
            if (m_OnValidateInput != null)
            {
                m_Text = "";
                int n = m_CharacterLimit > 0 ? Math.Min(m_CharacterLimit, value.Length) : value.Length;
                for (int i = 0; i < n; i++)
                {
                    char c = m_OnValidateInput(m_Text, m_Text.Length, value[i]);
                    if (c != 0) m_Text += c;
                }
            }
            else
                m_Text = m_CharacterLimit > 0 && value.Length > m_CharacterLimit ? value.Substring(0, m_CharacterLimit) : value;
            UpdateLabel();
            if (sendCallback) m_OnValueChanged.Invoke(m_Text);
        }

        void UpdateLabel()
        {
            if (m_TextComponent != null)
                m_TextComponent.text = m_ContentType == ContentType.Password || m_ContentType == ContentType.Pin ? new string('*', m_Text.Length) : m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (m_Text == null) m_Text = "";
            UpdateLabel();
        }

        protected override void OnDisable()
        {
            DeactivateInputField();
            base.OnDisable();
        }

        // There is no keyboard: the field takes input at once, and the caller sets text.
        public void ActivateInputField()
        {
            if (m_AllowInput || !IsActive() || !IsInteractable()) return;
            m_AllowInput = true;
            m_WasCanceled = false;
            m_OriginalText = m_Text;
            if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject != gameObject) EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public void DeactivateInputField()
        {
            if (!m_AllowInput) return;
            m_AllowInput = false;
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
            if (IsInteractable())
            {
                // Nothing in this stub sets m_WasCanceled, so the original text is never restored,
                // unlike Unity, where cancelling with Escape sets it and brings the old text back.
                if (m_WasCanceled) text = m_OriginalText;
                m_OnEndEdit.Invoke(m_Text);
            }
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }
    }
}
