// Stand-in for Unity's UI package (com.unity.ugui): InputField, which keeps its text (limited and validated), shows it in its Text, and fires onValueChanged and onEndEdit; no keyboard is read.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, IUpdateSelectedHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler, ISubmitHandler, ICanvasElement
    {
        public enum ContentType
        {
            Standard = 0,
            Autocorrected = 1,
            IntegerNumber = 2,
            DecimalNumber = 3,
            Alphanumeric = 4,
            Name = 5,
            EmailAddress = 6,
            Password = 7,
            Pin = 8,
            Custom = 9,
        }

        public enum InputType
        {
            Standard = 0,
            AutoCorrect = 1,
            Password = 2,
        }

        public enum CharacterValidation
        {
            None = 0,
            Integer = 1,
            Decimal = 2,
            Alphanumeric = 3,
            Name = 4,
            EmailAddress = 5,
        }

        public enum LineType
        {
            SingleLine = 0,
            MultiLineSubmit = 1,
            MultiLineNewline = 2,
        }

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField]
        protected Text m_TextComponent;

        [SerializeField]
        protected Graphic m_Placeholder;

        [SerializeField]
        private ContentType m_ContentType = ContentType.Standard;

        [SerializeField]
        private InputType m_InputType = InputType.Standard;

        [SerializeField]
        private char m_AsteriskChar = '*';

        [SerializeField]
        private LineType m_LineType = LineType.SingleLine;

        [SerializeField]
        private CharacterValidation m_CharacterValidation = CharacterValidation.None;

        [SerializeField]
        private int m_CharacterLimit = 0;

        [SerializeField]
        private SubmitEvent m_OnEndEdit = new SubmitEvent();

        [SerializeField]
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        [SerializeField]
        private OnValidateInput m_OnValidateInput;

        [SerializeField]
        private Color m_CaretColor = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f);

        [SerializeField]
        private Color m_SelectionColor = new Color(168f / 255f, 206f / 255f, 255f / 255f, 192f / 255f);

        [SerializeField]
        protected string m_Text = string.Empty;

        [Range(0f, 4f)]
        [SerializeField]
        private float m_CaretBlinkRate = 0.85f;

        [SerializeField]
        private bool m_ReadOnly = false;

        protected int m_CaretPosition = 0;
        protected int m_CaretSelectPosition = 0;

        private bool m_AllowInput;

        protected InputField()
        {
        }

        public Text textComponent
        {
            get { return m_TextComponent; }
            set
            {
                m_TextComponent = value;
                UpdateLabel();
            }
        }

        public Graphic placeholder
        {
            get { return m_Placeholder; }
            set
            {
                m_Placeholder = value;
                UpdateLabel();
            }
        }

        public float caretBlinkRate { get { return m_CaretBlinkRate; } set { m_CaretBlinkRate = value; } }

        public Color caretColor { get { return m_CaretColor; } set { m_CaretColor = value; } }

        public Color selectionColor { get { return m_SelectionColor; } set { m_SelectionColor = value; } }

        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }

        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        [Obsolete("onValueChange has been renamed to onValueChanged")]
        public OnChangeEvent onValueChange { get { return onValueChanged; } set { onValueChanged = value; } }

        public OnValidateInput onValidateInput { get { return m_OnValidateInput; } set { m_OnValidateInput = value; } }

        // A limit above 0 cuts the text to that many characters.
        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set
            {
                int limit = Math.Max(0, value);
                if (m_CharacterLimit == limit)
                {
                    return;
                }
                m_CharacterLimit = limit;
                if (m_CharacterLimit > 0 && m_Text.Length > m_CharacterLimit)
                {
                    text = m_Text;
                }
            }
        }

        // Choosing a content type sets the line type, input type and validation it stands for.
        public ContentType contentType
        {
            get { return m_ContentType; }
            set
            {
                m_ContentType = value;
                EnforceContentType();
            }
        }

        public LineType lineType
        {
            get { return m_LineType; }
            set
            {
                m_LineType = value;
                SetToCustomIfContentTypeIsNot(ContentType.Standard, ContentType.Autocorrected);
            }
        }

        public InputType inputType
        {
            get { return m_InputType; }
            set
            {
                m_InputType = value;
                SetToCustom();
            }
        }

        public CharacterValidation characterValidation
        {
            get { return m_CharacterValidation; }
            set
            {
                m_CharacterValidation = value;
                SetToCustom();
            }
        }

        public bool readOnly { get { return m_ReadOnly; } set { m_ReadOnly = value; } }

        public bool multiLine
        {
            get { return m_LineType == LineType.MultiLineNewline || m_LineType == LineType.MultiLineSubmit; }
        }

        public char asteriskChar
        {
            get { return m_AsteriskChar; }
            set
            {
                m_AsteriskChar = value;
                UpdateLabel();
            }
        }

        public bool isFocused
        {
            get { return m_AllowInput; }
        }

        public int caretPosition
        {
            get { return m_CaretSelectPosition; }
            set
            {
                selectionAnchorPosition = value;
                selectionFocusPosition = value;
            }
        }

        public int selectionAnchorPosition
        {
            get { return m_CaretPosition; }
            set { m_CaretPosition = Mathf.Clamp(value, 0, m_Text.Length); }
        }

        public int selectionFocusPosition
        {
            get { return m_CaretSelectPosition; }
            set { m_CaretSelectPosition = Mathf.Clamp(value, 0, m_Text.Length); }
        }

        public string text
        {
            get { return m_Text; }
            set { SetText(value); }
        }

        public void SetTextWithoutNotify(string input)
        {
            SetText(input, false);
        }

        // Strips what the line type forbids, runs each character through the validator, applies the limit,
        // updates the label, then reports the change.
        protected virtual void SetText(string value, bool sendCallback = true)
        {
            if (text == value)
            {
                return;
            }
            if (value == null)
            {
                value = "";
            }
            value = value.Replace("\0", string.Empty);
            if (m_LineType == LineType.SingleLine)
            {
                value = value.Replace("\n", "").Replace("\t", "");
            }
            if (onValidateInput != null || characterValidation != CharacterValidation.None)
            {
                m_Text = "";
                OnValidateInput validatorMethod = onValidateInput ?? Validate;
                int charactersToCheck = characterLimit > 0 ? Math.Min(characterLimit, value.Length) : value.Length;
                for (int i = 0; i < charactersToCheck; ++i)
                {
                    char c = validatorMethod(m_Text, m_Text.Length, value[i]);
                    if (c != 0)
                    {
                        m_Text += c;
                    }
                }
            }
            else
            {
                m_Text = characterLimit > 0 && value.Length > characterLimit ? value.Substring(0, characterLimit) : value;
            }
            // Both caret ends jump to the end of the new text here. Unity's InputField leaves the
            // caret where it was and only pulls each end back when it lies past the new length.
            m_CaretPosition = m_CaretSelectPosition = m_Text.Length;
            UpdateLabel();
            if (sendCallback)
            {
                SendOnValueChanged();
            }
        }

        private void SendOnValueChanged()
        {
            if (onValueChanged != null)
            {
                onValueChanged.Invoke(text);
            }
        }

        protected void SendOnSubmit()
        {
            if (onEndEdit != null)
            {
                onEndEdit.Invoke(m_Text);
            }
        }

        // The label shows the text (as asterisks for passwords); the placeholder shows only while it is empty.
        protected void UpdateLabel()
        {
            if (m_Placeholder != null)
            {
                m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
            }
            if (m_TextComponent == null)
            {
                return;
            }
            // The whole text goes to the Text component. Unity's InputField also adds the IME
            // composition string and shows only the part that fits the Text's rectangle, scrolling
            // it with the caret.
            string processed = inputType == InputType.Password ? new string(asteriskChar, m_Text.Length) : m_Text;
            m_TextComponent.text = processed;
        }

        // The character to add for the current validation, or 0 to refuse it.
        protected char Validate(string text, int pos, char ch)
        {
            if (characterValidation == CharacterValidation.None || !enabled)
            {
                return ch;
            }
            if (characterValidation == CharacterValidation.Integer || characterValidation == CharacterValidation.Decimal)
            {
                bool cursorBeforeDash = pos == 0 && text.Length > 0 && text[0] == '-';
                bool dashInSelection = text.Length > 0 && text[0] == '-' && m_CaretPosition == 0 && m_CaretSelectPosition > 0;
                if (!cursorBeforeDash || dashInSelection)
                {
                    if (ch >= '0' && ch <= '9')
                    {
                        return ch;
                    }
                    if (ch == '-' && (pos == 0 || dashInSelection))
                    {
                        return ch;
                    }
                    if (ch == '.' && characterValidation == CharacterValidation.Decimal && !text.Contains("."))
                    {
                        return ch;
                    }
                }
                return (char)0;
            }
            if (characterValidation == CharacterValidation.Alphanumeric)
            {
                if ((ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9'))
                {
                    return ch;
                }
                return (char)0;
            }
            if (characterValidation == CharacterValidation.Name)
            {
                if (char.IsLetter(ch))
                {
                    if (char.IsLower(ch) && (pos == 0 || text[pos - 1] == ' '))
                    {
                        return char.ToUpper(ch);
                    }
                    if (char.IsUpper(ch) && pos > 0 && text[pos - 1] != ' ' && text[pos - 1] != '\'')
                    {
                        return char.ToLower(ch);
                    }
                    return ch;
                }
                if (ch == '\'' && pos > 0 && text[pos - 1] != ' ' && text[pos - 1] != '\'' && !text.Contains("'"))
                {
                    return ch;
                }
                if (ch == ' ' && pos > 0 && text[pos - 1] != ' ' && text[pos - 1] != '\'')
                {
                    return ch;
                }
                return (char)0;
            }
            if (characterValidation == CharacterValidation.EmailAddress)
            {
                if ((ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9'))
                {
                    return ch;
                }
                if (ch == '@' && text.IndexOf('@') == -1)
                {
                    return ch;
                }
                const string kEmailSpecialCharacters = "!#$%&'*+-/=?^_`{|}~";
                if (kEmailSpecialCharacters.IndexOf(ch) != -1)
                {
                    return ch;
                }
                if (ch == '.')
                {
                    char lastChar = text.Length > 0 ? text[Mathf.Clamp(pos, 0, text.Length - 1)] : ' ';
                    char nextChar = text.Length > 0 ? text[Mathf.Clamp(pos + 1, 0, text.Length - 1)] : '\n';
                    if (lastChar != '.' && nextChar != '.')
                    {
                        return ch;
                    }
                }
                return (char)0;
            }
            return ch;
        }

        private void EnforceContentType()
        {
            switch (contentType)
            {
                case ContentType.Standard:
                    m_InputType = InputType.Standard;
                    m_CharacterValidation = CharacterValidation.None;
                    break;
                case ContentType.Autocorrected:
                    m_InputType = InputType.AutoCorrect;
                    m_CharacterValidation = CharacterValidation.None;
                    break;
                case ContentType.IntegerNumber:
                    m_LineType = LineType.SingleLine;
                    m_InputType = InputType.Standard;
                    m_CharacterValidation = CharacterValidation.Integer;
                    break;
                case ContentType.DecimalNumber:
                    m_LineType = LineType.SingleLine;
                    m_InputType = InputType.Standard;
                    m_CharacterValidation = CharacterValidation.Decimal;
                    break;
                case ContentType.Alphanumeric:
                    m_LineType = LineType.SingleLine;
                    m_InputType = InputType.Standard;
                    m_CharacterValidation = CharacterValidation.Alphanumeric;
                    break;
                case ContentType.Name:
                    m_LineType = LineType.SingleLine;
                    m_InputType = InputType.Standard;
                    m_CharacterValidation = CharacterValidation.Name;
                    break;
                case ContentType.EmailAddress:
                    m_LineType = LineType.SingleLine;
                    m_InputType = InputType.Standard;
                    m_CharacterValidation = CharacterValidation.EmailAddress;
                    break;
                case ContentType.Password:
                    m_LineType = LineType.SingleLine;
                    m_InputType = InputType.Password;
                    m_CharacterValidation = CharacterValidation.None;
                    break;
                case ContentType.Pin:
                    m_LineType = LineType.SingleLine;
                    m_InputType = InputType.Password;
                    m_CharacterValidation = CharacterValidation.Integer;
                    break;
            }
            UpdateLabel();
        }

        private void SetToCustomIfContentTypeIsNot(params ContentType[] allowedContentTypes)
        {
            if (contentType == ContentType.Custom)
            {
                return;
            }
            for (int i = 0; i < allowedContentTypes.Length; i++)
            {
                if (contentType == allowedContentTypes[i])
                {
                    return;
                }
            }
            contentType = ContentType.Custom;
        }

        private void SetToCustom()
        {
            if (contentType == ContentType.Custom)
            {
                return;
            }
            contentType = ContentType.Custom;
        }

        // Starts editing: the field takes input until it is deactivated.
        public void ActivateInputField()
        {
            // In this stub the field takes focus at once and its interactable state is not
            // checked. Unity's InputField also requires an interactable field whose Text has a
            // font, and it only marks the field to activate on its next update.
            if (m_TextComponent == null || !isActiveAndEnabled)
            {
                return;
            }
            m_AllowInput = true;
            m_CaretPosition = m_CaretSelectPosition = m_Text.Length;
        }

        // Ends editing and reports the text through onEndEdit.
        public void DeactivateInputField()
        {
            if (!m_AllowInput)
            {
                return;
            }
            m_AllowInput = false;
            if (m_Placeholder != null)
            {
                m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
            }
            SendOnSubmit();
        }

        public void MoveTextEnd(bool shift)
        {
            m_CaretSelectPosition = m_Text.Length;
            if (!shift)
            {
                m_CaretPosition = m_CaretSelectPosition;
            }
        }

        public void MoveTextStart(bool shift)
        {
            m_CaretSelectPosition = 0;
            if (!shift)
            {
                m_CaretPosition = m_CaretSelectPosition;
            }
        }

        public void ForceLabelUpdate()
        {
            UpdateLabel();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (m_Text == null)
            {
                m_Text = string.Empty;
            }
            UpdateLabel();
        }

        protected override void OnDisable()
        {
            DeactivateInputField();
            base.OnDisable();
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

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            ActivateInputField();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            if (!isFocused)
            {
                ActivateInputField();
            }
            else
            {
                DeactivateInputField();
            }
        }

        public virtual void OnUpdateSelected(BaseEventData eventData)
        {
        }

        /// <summary>
        /// The drag handlers are empty in this stub. Unity's InputField extends the selection as
        /// the pointer is dragged across the text.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }

        /// <summary>
        /// Empty here. Unity's InputField rebuilds its caret and selection highlight mesh during
        /// the canvas's late pre-render update.
        /// </summary>
        public virtual void Rebuild(CanvasUpdate update)
        {
        }

        public virtual void LayoutComplete()
        {
        }

        public virtual void GraphicUpdateComplete()
        {
        }
    }
}
