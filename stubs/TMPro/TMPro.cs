// Stand-in for TMPro (TextMesh Pro): text components and the input field; nothing is drawn.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    [Flags]
    public enum FontStyles
    {
        Normal = 0,
        Italic = 2
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        public string text = string.Empty;
        public float fontSize = 36f;
        public FontStyles fontStyle;
        public Vector4 margin;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    // Focus is a flag: Select/ActivateInputField set it, DeactivateInputField clears it and ends the edit.
    public class TMP_InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string>
        {
        }

        public class OnChangeEvent : UnityEvent<string>
        {
        }

        /// <summary>
        /// Nothing in this stub raises onSubmit, unlike TextMesh Pro, which fires it on Enter, so a
        /// caller must invoke it.
        /// </summary>
        public SubmitEvent onSubmit = new SubmitEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        [SerializeField] string m_Text = string.Empty;

        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? string.Empty;
                if (value == m_Text)
                {
                    return;
                }
                m_Text = value;
                onValueChanged.Invoke(m_Text);
            }
        }

        public bool isFocused { get; private set; }

        public override void Select()
        {
            base.Select();
            ActivateInputField();
        }

        public void ActivateInputField()
        {
            // This takes effect at once; TextMesh Pro activates the field on its next update.
            isFocused = true;
        }

        public void DeactivateInputField(bool clearSelection = false)
        {
            if (!isFocused)
            {
                return;
            }
            isFocused = false;
            onEndEdit.Invoke(m_Text);
        }
    }
}
