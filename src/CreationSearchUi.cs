/*
 * Keeps one creation-screen search box per preset manager and filters that manager's preset tiles
 * by the typed query. Ensure builds the box under RogulikeWindow, or reuses one already there.
 * OnChanged and a reapply every 15 frames refresh the filter. hiddenByUs records the tiles this
 * component hid, so closing the window or disabling the component brings back only those.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RoguelikeCharacterSearchBar
{
    internal sealed class CreationSearchUi : MonoBehaviour
    {
        private const string BoxName = "RCS Search (Creation)";
        /// <summary>
        /// Shared with TileVisibility, which adds and removes entries as it hides and shows tiles.
        /// </summary>
        private readonly HashSet<GameObject> hiddenByUs = new HashSet<GameObject>();
        private PresetManager manager;
        private CreationSearchField field;
        private string query = string.Empty;
        private bool announcedDiagnostics;

        internal void Ensure(PresetManager presetManager)
        {
            if (presetManager == null) return;
            manager = presetManager;
            GameObject target = presetManager.RogulikeWindow;
            if (target == null || !(target.transform is RectTransform panel))
            {
                Plugin.Log.LogWarning(
                    "RCS: RogulikeWindow nulo; caixa de busca da criacao nao criada.");
                return;
            }
            // An inactive window is skipped without a warning; the box is built on a later call
            // while the window is open.
            if (!target.activeInHierarchy) return;
            if (field != null)
            {
                // A box still parented to the same panel is kept and the current query reapplied;
                // a box under any other parent is torn down and rebuilt.
                if (field.transform.parent == panel)
                {
                    Apply();
                    return;
                }
                DestroyBox();
            }
            RectTransform header = panel.Find("Header") as RectTransform;
            field = CreationSearchField.Create(
                panel,
                header,
                presetManager.nameFieldRoguelike,
                BoxName,
                OnChanged);
            if (field == null)
            {
                Plugin.Log.LogWarning(
                    "RCS: cabecalho ou campo de nome nativo indisponivel; busca da criacao nao criada.");
                return;
            }
            // A new box starts empty, matching the text cleared in Create.
            query = string.Empty;
            LogDiagnostics(panel, field.transform as RectTransform);
            Plugin.Log.LogInfo(
                "RCS: caixa de busca criada na tela de criacao.");
        }

        private void LateUpdate()
        {
            if (field == null || manager == null) return;
            GameObject target = manager.RogulikeWindow;
            if (target == null || !target.activeInHierarchy)
            {
                // The window closed or vanished: hidden tiles are brought back on the next frame.
                Restore();
                return;
            }
            // Reapplies every 15th frame so tiles the game rebuilds or toggles are filtered again.
            if (Time.frameCount % 15 == 0) Apply();
        }

        internal void Apply()
        {
            if (manager == null || !(manager.CharacterPresetTiles is List<CharacterPresetTile> tiles))
                return;
            CharacterPresetFile current = manager.CharacterPreset;
            foreach (CharacterPresetTile tile in tiles)
            {
                if (tile == null) continue;
                CharacterPresetFile preset = tile.CharacterPresetFile;
                // Tiles without a preset and the tile of the currently chosen preset always count
                // as matching, so the filter does not hide the current choice.
                bool matches = preset == null || preset == current
                    || SearchQuery.Matches(query, SearchTargets.Fields(preset));
                TileVisibility.Apply(tile.gameObject, matches, hiddenByUs);
            }
        }

        private void OnChanged(string value)
        {
            query = value ?? string.Empty;
            Apply();
        }

        private void Restore()
        {
            if (hiddenByUs.Count > 0) TileVisibility.RestoreAll(hiddenByUs);
        }

        /// <summary>
        /// Disabling the component shows again every tile it hid.
        /// </summary>
        private void OnDisable() { Restore(); }

        private void DestroyBox()
        {
            Restore();
            if (field != null)
            {
                field.gameObject.SetActive(false);
                Destroy(field.gameObject);
                field = null;
            }
            query = string.Empty;
        }

        private void LogDiagnostics(RectTransform panel, RectTransform dock)
        {
            // Logged once per component, even if the box is rebuilt later.
            if (announcedDiagnostics) return;
            announcedDiagnostics = true;
            Plugin.Log.LogInfo(
                "RCS DIAG criacao layout=left-of-panel panel='" + panel.name
                + "' dock=" + dock.rect.width.ToString("F1")
                + "x" + dock.rect.height.ToString("F1"));
        }
    }
}
