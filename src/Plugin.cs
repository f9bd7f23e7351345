/*
 * BepInEx entry point: it applies each of the three Harmony hook classes separately, so a hook
 * that throws is logged and the others still load. The last log line reports how many of the three
 * were applied.
 */
using BepInEx;
using BepInEx.Logging;
using HarmonyLib;
using System;

namespace RoguelikeCharacterSearchBar
{
    [BepInPlugin(Guid, "Roguelike Character Search Bar", Version)]
    [BepInIncompatibility("com.obberix.roguelikecharactersearch")]
    public sealed class Plugin : BaseUnityPlugin
    {
        public const string Guid = "com.obberix.roguelikecharactersearchbar";
        public const string Version = "0.1.0";
        internal static ManualLogSource Log { get; private set; }

        private void Awake()
        {
            Log = Logger;
            Harmony harmony = new Harmony(Guid);
            int patched = 0;
            foreach (Type hook in new[]
            {
                typeof(Patch_CreationWindow),
                typeof(Patch_PresetTiles),
                typeof(Patch_SelectionWindow)
            })
            {
                try
                {
                    // CreateClassProcessor reads the class's HarmonyPatch attributes and patches
                    // the method they name.
                    harmony.CreateClassProcessor(hook).Patch();
                    patched++;
                    Log.LogInfo("RCS: gancho " + hook.Name + " aplicado.");
                }
                catch (Exception error)
                {
                    Log.LogError("RCS: gancho " + hook.Name + " FALHOU: " + error);
                }
            }
            Log.LogInfo("Roguelike Character Search Bar " + Version + " carregado.");
            Log.LogInfo("RCS: " + patched + "/3 ganchos aplicados.");
        }
    }
}
