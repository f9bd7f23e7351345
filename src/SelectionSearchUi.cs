/*
 * Adds a search box beside the "Available Characters" title on the character selection screen and
 * hides bench slots that do not match. The game's private slot and character lists are read by
 * reflection and paired by index. Ensure binds to a manager and builds or reuses the box.
 * LateUpdate refits the box to the title every 15 frames, and every frame while the box is hidden,
 * then reapplies the filter. ResetQuery clears the text and restores the slots, so each opening
 * starts unfiltered.
 */
using System.Collections.Generic;
using System.Reflection;
using HarmonyLib;
using UnityEngine;
using UnityEngine.UI;

namespace RoguelikeCharacterSearchBar
{
    internal sealed class SelectionSearchUi : MonoBehaviour
    {
        private const string BoxName = "RCS Search (Selection)";
        /// <summary>
        /// Looked up once; a missing field leaves null here, and Ensure then refuses to build
        /// anything.
        /// </summary>
        private static readonly FieldInfo SlotsField =
            AccessTools.Field(typeof(CharacterChoiceManager), "notInPartySlots");
        private static readonly FieldInfo CharactersField =
            AccessTools.Field(typeof(CharacterChoiceManager), "notInPartyChars");

        private readonly HashSet<GameObject> hiddenByUs = new HashSet<GameObject>();
        private CharacterChoiceManager manager;
        private InputField box;
        private RectTransform title;
        private string query = string.Empty;
        private bool announcedDiagnostics;

        internal void Ensure(CharacterChoiceManager choiceManager)
        {
            if (choiceManager == null) return;
            // Contrato de implementacao do jogo: se os campos nao baterem,
            // o recurso fica ausente para sempre, nao temporariamente pior.
            if (SlotsField?.FieldType != typeof(List<CharacterChoiceItem>)
                || CharactersField?.FieldType != typeof(List<Character>))
            {
                Plugin.Log.LogWarning(
                    "RCS: lista nativa de personagens indisponivel; busca da selecao desativada.");
                return;
            }
            // Moving to a different manager first tears down the box and restores the slots of the
            // previous one.
            if (manager != choiceManager)
            {
                Deactivate();
                manager = choiceManager;
            }
            if (box != null)
            {
                // A box still beside the title is reused, with its query cleared so the reopened
                // list is complete.
                if (title != null && box.transform.parent == title.parent)
                {
                    ResetQuery();
                    return;
                }
                DestroyBox();
            }
            // The title is found by its localized text, and its parent becomes the box's host.
            title = UiPlacement.FindTitle(choiceManager.transform,
                OptionsManager.Localize("Available Characters"));
            if (title == null || !(title.parent is RectTransform host))
            {
                Plugin.Log.LogWarning(
                    "RCS: cabecalho 'Available Characters' nao encontrado na selecao; caixa nao criada.");
                return;
            }
            box = UiPlacement.CreateBox(
                choiceManager.renameCharacterInput,
                host,
                BoxName,
                OnChanged);
            ResetQuery();
        }

        private void LateUpdate()
        {
            if (box == null || manager == null) return;
            // Painel fechado sem OnDisable: devolve a lista integra.
            if (!manager.gameObject.activeInHierarchy)
            {
                Restore();
                return;
            }
            bool reconcile = Time.frameCount % 15 == 0;
            // Sem titulo compativel o filtro fica inoperante (lista integra e
            // sem caixa).
            if (reconcile || !box.gameObject.activeSelf)
            {
                bool fitted = UiPlacement.TryFitLeftOfTitle(
                    (RectTransform)box.transform, title);
                if (box.gameObject.activeSelf != fitted)
                {
                    // Perdeu o titulo: volta com a lista integra.
                    if (!fitted) ResetQuery();
                    box.gameObject.SetActive(fitted);
                }
                if (fitted && !announcedDiagnostics)
                {
                    announcedDiagnostics = true;
                    Plugin.Log.LogInfo(
                        "RCS: caixa de busca criada na tela de selecao.");
                }
            }
            // The filter is reapplied only while the box is showing.
            if (reconcile && box.gameObject.activeSelf) Apply();
        }

        private void Apply()
        {
            ApplyToNativeSlots(query);
            // With an empty query every checked slot is passed as matching, after which the record
            // of hidden slots is dropped.
            if (query.Length == 0) hiddenByUs.Clear();
        }

        private void ApplyToNativeSlots(string filter)
        {
            if (manager == null
                || !(SlotsField.GetValue(manager) is List<CharacterChoiceItem> slots)
                || !(CharactersField.GetValue(manager) is List<Character> characters))
                return;
            CharacterChoiceItem selected = manager.selectedCharacterChoiceItem;
            // Slots and characters are paired by index up to the shorter list; with 5 slots and 4
            // characters, only the first 4 pairs are checked.
            int count = Mathf.Min(slots.Count, characters.Count);
            for (int i = 0; i < count; i++)
            {
                CharacterChoiceItem slot = slots[i];
                Character character = characters[i];
                // Mismatched pairs, deleted characters and characters already chosen for battle
                // are skipped, so this filter never changes their visibility.
                if (slot == null || character == null
                    || slot.Character != character
                    || character.IsDeleted
                    || character.SelectedForBattle) continue;
                // The selected slot always counts as matching and is not hidden by the query.
                bool matches = filter.Length == 0 || slot == selected
                    || SearchQuery.Matches(filter, SearchTargets.Fields(character));
                TileVisibility.Apply(slot.gameObject, matches, hiddenByUs);
            }
        }

        private void OnChanged(string value)
        {
            query = value ?? string.Empty;
            Apply();
        }

        // Invariante central: o painel so reaparece vazio/nao montado. A
        // procedencia vive por referencia de tile no TileVisibility.
        private void ResetQuery()
        {
            if (box != null) box.SetTextWithoutNotify(string.Empty);
            query = string.Empty;
            Restore();
        }

        private void Restore()
        {
            if (hiddenByUs.Count > 0)
            {
                // Replays an empty filter over the native slots rather than walking the hidden
                // set, then clears the record.
                ApplyToNativeSlots(string.Empty);
                hiddenByUs.Clear();
            }
        }

        private void OnDisable() { Restore(); }

        private void DestroyBox()
        {
            Restore();
            if (box != null)
            {
                box.gameObject.SetActive(false);
                Destroy(box.gameObject);
                box = null;
            }
            query = string.Empty;
        }

        /// <summary>
        /// Used when there is no roguelike run or when the manager changes; afterwards Ensure
        /// rebuilds from scratch.
        /// </summary>
        internal void Deactivate()
        {
            DestroyBox();
            manager = null;
            title = null;
        }
    }
}
