/*
 * Builds a search box for the preset creation panel by cloning the panel's own name input into a
 * new dock object that sits against the panel's left edge, centred on its header. Create checks
 * its inputs, builds the dock while it is inactive, sizes and places the clone inside it, strips
 * the clone's copied events and caret, and wires onChanged as its only listener. It then adds this
 * component, which ConfigureFocus sets up, and activates everything last. LateUpdate reads the
 * input and placeholder fields that ConfigureFocus stored, hiding the placeholder while the box
 * has focus.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace RoguelikeCharacterSearchBar
{
    internal sealed class CreationSearchField : MonoBehaviour
    {
        /// <summary>
        /// Margin between the dock's edges and the cloned field, added on both sides: the dock is
        /// 36 wider and 20 taller than the field.
        /// </summary>
        private const float HorizontalInset = 18f;
        private const float VerticalInset = 10f;
        private InputField input;
        private CanvasGroup placeholder;
        private float placeholderAlpha;

        internal static CreationSearchField Create(
            RectTransform panel,
            RectTransform header,
            InputField template,
            string boxName,
            UnityAction<string> onChanged)
        {
            // Returns null unless the template has a text component and is a direct child of the
            // panel; the caller treats null as "box not created".
            if (panel == null || header == null || template == null
                || template.textComponent == null
                || !(template.transform is RectTransform source)
                || source.parent != panel)
                return null;

            GameObject dockObject = new GameObject("RCS Search Dock (Creation)",
                typeof(RectTransform), typeof(LayoutElement));
            // Perigo: so recebe o layout do campo quando terminar
            // de montar. Instanciar o template ja ativo o acopla ao VerticalLayoutGroup
            // antes da configuracao e a posicao fica latente ate apagar/reabrir.
            dockObject.SetActive(false);
            RectTransform dock = (RectTransform)dockObject.transform;
            dock.SetParent(panel, false);
            // Ancorado no canto superior esquerdo do painel com o pivot na borda
            // direita: o dock fica encostado a esquerda do painel e verticalmente
            // centrado no cabecalho nativo (coordenada derivada das posicoes
            // atuais dos dois RectTransforms).
            dock.anchorMax = dock.anchorMin = new Vector2(0f, 1f);
            dock.pivot = new Vector2(1f, 0.5f);
            // The header centre is converted into panel-local space; subtracting panel.rect.yMax
            // turns it into an offset from the top anchor, so a header centred at y 260 in a panel
            // whose top is 300 gives anchoredPosition.y of -40.
            float centerY = panel.InverseTransformPoint(header.TransformPoint(header.rect.center)).y;
            dock.anchoredPosition = new Vector2(0f, centerY - panel.rect.yMax);
            // O dock envolve o campo com uma margem fixa.
            dock.sizeDelta = Vector2.Scale(source.rect.size, source.localScale)
                + new Vector2(2f * HorizontalInset, 2f * VerticalInset);
            // ignoreLayout keeps any layout group on the panel from moving or resizing the dock.
            dockObject.GetComponent<LayoutElement>().ignoreLayout = true;
            CopyPanelSkin(dockObject, panel.GetComponent<Image>());

            // The clone is created under the still-inactive dock, so it stays inactive in the
            // hierarchy until the dock is activated at the end of Create.
            InputField box = Object.Instantiate(template, dock, false);
            box.name = boxName;
            RectTransform boxRect = (RectTransform)box.transform;
            // With anchor and pivot on the dock's right-middle and a shift left by
            // HorizontalInset, the field sits inside the dock's right margin; the copied size and
            // scale make it match the native field.
            boxRect.anchorMax = boxRect.anchorMin = new Vector2(1f, 0.5f);
            boxRect.pivot = new Vector2(1f, 0.5f);
            boxRect.anchoredPosition = new Vector2(-HorizontalInset, 0f);
            boxRect.sizeDelta = source.rect.size;
            boxRect.localScale = source.localScale;
            boxRect.localRotation = Quaternion.identity;
            // A caret child named after the template is a copy of the native field's runtime
            // caret; it is deactivated first because Destroy only takes effect at the end of the
            // frame.
            Transform caret = box.transform.Find(template.name + " Input Caret");
            if (caret != null)
            {
                caret.gameObject.SetActive(false);
                Object.Destroy(caret.gameObject);
            }
            // New event objects replace the copied ones, so typing in the search box does not
            // reach the native field's listeners.
            box.onValueChanged = new InputField.OnChangeEvent();
            box.onEndEdit = new InputField.EndEditEvent();
            box.onSubmit = new InputField.SubmitEvent();
            box.onValidateInput = null;
            // Clears any name copied from the template without raising onValueChanged.
            box.SetTextWithoutNotify(string.Empty);
            box.characterLimit = 32;
            box.contentType = InputField.ContentType.Standard;
            box.lineType = InputField.LineType.SingleLine;
            box.onValueChanged.AddListener(onChanged);

            // The component lives on the dock, so destroying the dock removes this behaviour and
            // the box together.
            CreationSearchField component = dockObject.AddComponent<CreationSearchField>();
            component.ConfigureFocus(box);
            box.gameObject.SetActive(true);
            dockObject.SetActive(true);
            return component;
        }

        /// <summary>
        /// Mirrors the panel's Image onto the dock so the dock matches the panel's look; nothing is
        /// added when the panel has no Image.
        /// </summary>
        private static void CopyPanelSkin(GameObject dock, Image source)
        {
            if (source == null) return;

            Image image = dock.AddComponent<Image>();
            image.sprite = source.overrideSprite;
            image.type = source.type;
            image.fillCenter = source.fillCenter;
            image.pixelsPerUnitMultiplier = source.pixelsPerUnitMultiplier;
            image.color = source.color;
            image.material = source.material;
            // The backdrop takes no pointer raycasts.
            image.raycastTarget = false;
        }

        /// <summary>
        /// Makes the caret visible: it uses the text colour at full opacity and is at least 2 wide,
        /// and it blinks at 0.85 when the copied rate is zero or negative.
        /// </summary>
        private void ConfigureFocus(InputField search)
        {
            input = search;

            Color textColor = input.textComponent.color;
            textColor.a = 1f;
            input.shouldActivateOnSelect = true;
            input.customCaretColor = true;
            input.caretColor = textColor;
            input.caretWidth = Mathf.Max(2, input.caretWidth);
            input.caretBlinkRate = input.caretBlinkRate > 0f
                ? input.caretBlinkRate
                : 0.85f;

            Graphic text = input.placeholder;
            // Without a placeholder graphic, placeholder stays null and LateUpdate does nothing.
            if (text == null) return;
            UiPlacement.SetPlaceholder(input,
                OptionsManager.Localize("Search"));
            text.color = textColor;
            placeholder = text.GetComponent<CanvasGroup>();
            if (placeholder == null)
                placeholder = text.gameObject.AddComponent<CanvasGroup>();
            // This starting alpha is what LateUpdate shows when the box is unfocused and what
            // OnDisable restores.
            placeholderAlpha = placeholder.alpha;
        }

        private void LateUpdate()
        {
            if (input == null || placeholder == null) return;
            float target = input.isFocused ? 0f : placeholderAlpha;
            // Writes only when the value differs.
            if (placeholder.alpha != target) placeholder.alpha = target;
        }

        private void OnDisable()
        {
            // Puts the placeholder back to its starting alpha so it does not stay hidden while the
            // component is disabled.
            if (placeholder != null) placeholder.alpha = placeholderAlpha;
        }
    }
}
