/*
 * Creates a search box beside a header title and keeps it fitted to the space left of that title.
 * FindTitle finds the title label by its exact text. CreateBox clones an InputField template into
 * the header, leaves it inactive and outside layout control, resets its events and attaches one
 * change listener. TryFitLeftOfTitle sizes and moves the box between the header's left edge and
 * the title, and writes only values that changed, so it can be called again whenever the layout
 * may have moved.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace RoguelikeCharacterSearchBar
{
    internal static class UiPlacement
    {
        private const float MaxWidth = 128f;                   // teto da largura
        private const float MinWidth = 68f;                    // piso; abaixo disso a caixa nao e posicionada
        private const float BoxHeight = 30f;
        private const float Margin = 10f;

        internal static RectTransform FindTitle(Transform root, string title)
        {
            if (root == null || string.IsNullOrEmpty(title))
            {
                return null;
            }

            // Inactive children are searched too, and the text must match exactly; with
            // duplicates, the first in hierarchy order wins.
            foreach (TextMeshProUGUI text in root.GetComponentsInChildren<TextMeshProUGUI>(true))
            {
                if (text != null && text.text == title)
                {
                    return text.rectTransform;
                }
            }

            return null;
        }

        internal static InputField CreateBox(InputField template, RectTransform header,
            string boxName, UnityAction<string> onChanged)
        {
            if (template == null || header == null)
            {
                return null;
            }

            // Passing false keeps the template's local values under the header, which are then
            // overwritten below; the clone stays inactive until the caller turns it on.
            GameObject copy = Object.Instantiate(template.gameObject, header, false);
            copy.SetActive(false);
            copy.name = boxName;
            RectTransform rect = (RectTransform)copy.transform;
            rect.anchorMin = new Vector2(1f, 0.5f);
            rect.anchorMax = new Vector2(1f, 0.5f);
            rect.pivot = new Vector2(1f, 0.5f);                // levanta a direita; a esquerda cresce ate o titulo
            rect.anchoredPosition = Vector2.zero;              // provisorio, TryFitLeftOfTitle reposiciona
            rect.sizeDelta = new Vector2(MaxWidth, BoxHeight);
            rect.localScale = Vector3.one;
            rect.localRotation = Quaternion.identity;

            // Sem ignoreLayout, os grupos de layout do cabecalho reposicionariam e esticariam a caixa.
            LayoutElement le = copy.GetComponent<LayoutElement>();
            if (le == null)
            {
                le = copy.AddComponent<LayoutElement>();
            }
            le.ignoreLayout = true;

            InputField input = copy.GetComponent<InputField>();
            if (input == null)
            {
                Plugin.Log.LogWarning("RCS: o modelo clonado nao tem InputField; caixa descartada.");
                Object.Destroy(copy);
                return null;
            }
            // New event objects drop the listeners copied from the template, so editing the clone
            // cannot fire the template's handlers; only onChanged is added back.
            input.onValueChanged = new InputField.OnChangeEvent();
            input.onEndEdit = new InputField.EndEditEvent();
            input.onSubmit = new InputField.SubmitEvent();
            input.onValidateInput = null;
            // Clears any copied text without raising onValueChanged, so onChanged is not called
            // during setup.
            input.SetTextWithoutNotify(string.Empty);
            input.characterLimit = 32;
            input.contentType = InputField.ContentType.Standard;
            input.lineType = InputField.LineType.SingleLine;
            input.onValueChanged.AddListener(onChanged);
            SetPlaceholder(input, OptionsManager.Localize("Search", LanguageGender.Normal, Gender.Neuter));
            if (input.placeholder != null && input.textComponent != null)
            {
                input.placeholder.color = input.textComponent.color;
            }

            return input;
        }

        internal static bool TryFitLeftOfTitle(RectTransform box, RectTransform title)
        {
            // A header or title with zero or negative width returns false and leaves the box
            // untouched.
            if (box == null || title == null
                || !(title.parent is RectTransform row)
                || !(row.parent is RectTransform header)
                || header.rect.width <= 0f || title.rect.width <= 0f)
            {
                return false;
            }

            // Both edges are converted into the row's local space so they can be compared, and
            // Margin leaves a 10-unit gap on each side.
            float leftLimit = row.InverseTransformPoint(header.TransformPoint(header.rect.xMin, 0f, 0f)).x + Margin;
            float titleLeft = row.InverseTransformPoint(title.TransformPoint(title.rect.xMin, 0f, 0f)).x - Margin;
            // Example: leftLimit -190 and titleLeft -40 leave 150, which is capped to 128; a gap
            // of 60 is below MinWidth, so false is returned and the box keeps its old size and
            // position.
            float width = Mathf.Min(MaxWidth, titleLeft - leftLimit);
            if (width < MinWidth)
            {
                return false;
            }

            Vector2 desiredSize = new Vector2(width, BoxHeight);
            // The box's right edge should sit at leftLimit + width, written as an offset from
            // row.rect.xMax to suit its right-side anchor and pivot: with row xMax 200, the offset
            // is -190 + 128 - 200 = -262.
            Vector2 desiredPos = new Vector2(leftLimit + width - row.rect.xMax, 0f);

            // Escrever apenas quando muda evita marcar o layout como sujo sem necessidade.
            if (box.sizeDelta != desiredSize)
            {
                box.sizeDelta = desiredSize;
            }
            if (box.anchoredPosition != desiredPos)
            {
                box.anchoredPosition = desiredPos;
            }
            return true;
        }

        internal static void SetPlaceholder(InputField input, string label)
        {
            Graphic placeholder = input.placeholder;
            if (placeholder == null)
            {
                return;
            }
            if (placeholder is TextMeshProUGUI tmp)
            {
                tmp.text = label;
                return;
            }
            if (placeholder is Text legacy)
            {
                legacy.text = label;
                return;
            }
            // When the placeholder is not a text component, only the first TextMeshPro text under
            // it gets the label.
            foreach (TextMeshProUGUI child in placeholder.GetComponentsInChildren<TextMeshProUGUI>(true))
            {
                child.text = label;
                break;
            }
        }
    }
}
