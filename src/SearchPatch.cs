/*
 * Harmony postfixes run after the game's two window-open methods and its preset tile rebuild, and
 * pass the instance to SearchCoordinator. Each goes through Run, which catches any exception and
 * logs it as a warning labelled with the surface name, so a search failure is not raised into the
 * game's method.
 */
using System;
using HarmonyLib;

namespace RoguelikeCharacterSearchBar
{
    internal static class SearchPatch
    {
        internal static void Run(Action update, string surface)
        {
            try { update(); }
            catch (Exception error) { Plugin.Log.LogWarning("RCS: " + surface + ": " + error); }
        }
    }

    [HarmonyPatch(typeof(PresetManager), nameof(PresetManager.OpenWindow), new Type[0])]
    internal static class Patch_CreationWindow
    {
        [HarmonyPostfix]
        private static void Postfix(PresetManager __instance)
        {
            SearchPatch.Run(() => SearchCoordinator.OnCreationOpened(__instance), "creation");
        }
    }

    /// <summary>
    /// The target is named by a string because it is looked up by name; the empty Type array
    /// selects the overload with no parameters.
    /// </summary>
    [HarmonyPatch(typeof(PresetManager), "UpdateRoguelikeCharacterPresetTiles", new Type[0])]
    internal static class Patch_PresetTiles
    {
        [HarmonyPostfix]
        private static void Postfix(PresetManager __instance)
        {
            SearchPatch.Run(() => SearchCoordinator.OnPresetTilesRebuilt(__instance), "preset list");
        }
    }

    [HarmonyPatch(typeof(CharacterChoiceManager), nameof(CharacterChoiceManager.OpenWindow), new Type[0])]
    internal static class Patch_SelectionWindow
    {
        [HarmonyPostfix]
        private static void Postfix(CharacterChoiceManager __instance)
        {
            SearchPatch.Run(() => SearchCoordinator.OnSelectionOpened(__instance), "selection");
        }
    }
}
