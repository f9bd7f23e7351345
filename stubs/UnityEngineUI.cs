// Stand-in for Unity's UI (namespaces UnityEngine.Events, UnityEngine.UI and TMPro): the members
// that the plug-in and the example call, plain. Not Unity.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> listener in listeners.ToArray()) listener(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public Material material { get; set; }
        public bool raycastTarget { get; set; } = true;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = string.Empty;
    }

    public class Image : Graphic
    {
        public enum Type
        {
            Simple,
        }

        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public bool fillCenter { get; set; } = true;
        public float pixelsPerUnitMultiplier { get; set; } = 1f;

        /// <summary>The sprite shown; nothing here sets an override, so it is sprite.</summary>
        public Sprite overrideSprite
        {
            get { return sprite; }
        }
    }

    public class LayoutElement : MonoBehaviour
    {
        public bool ignoreLayout { get; set; }
    }

    public class InputField : MonoBehaviour
    {
        public enum ContentType
        {
            Standard,
        }

        public enum LineType
        {
            SingleLine,
        }

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public class EndEditEvent : UnityEvent<string>
        {
        }

        public class SubmitEvent : UnityEvent<string>
        {
        }

        private string value = string.Empty;

        public Text textComponent { get; set; }
        public Graphic placeholder { get; set; }
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public EndEditEvent onEndEdit { get; set; } = new EndEditEvent();
        public SubmitEvent onSubmit { get; set; } = new SubmitEvent();
        public OnValidateInput onValidateInput { get; set; }
        public int characterLimit { get; set; }
        public ContentType contentType { get; set; }
        public LineType lineType { get; set; }
        public bool shouldActivateOnSelect { get; set; } = true;
        public bool customCaretColor { get; set; }
        public Color caretColor { get; set; }
        public int caretWidth { get; set; } = 1;
        public float caretBlinkRate { get; set; } = 0.85f;
        public bool isFocused { get; private set; }

        /// <summary>Cut to characterLimit; a change raises onValueChanged.</summary>
        public string text
        {
            get { return value; }
            set
            {
                string next = value ?? string.Empty;
                if (characterLimit > 0 && next.Length > characterLimit) next = next.Substring(0, characterLimit);
                if (next == this.value) return;
                this.value = next;
                onValueChanged.Invoke(next);
            }
        }

        public void SetTextWithoutNotify(string input)
        {
            // characterLimit is not applied here, unlike Unity, which cuts the text to the limit
            // whether or not it notifies.
            value = input ?? string.Empty;
        }

        public void ActivateInputField()
        {
            // Focus is set at once here, while Unity's InputField takes focus only on its next
            // update.
            isFocused = true;
        }

        public void DeactivateInputField()
        {
            isFocused = false;
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        public string text { get; set; } = string.Empty;
    }
}
