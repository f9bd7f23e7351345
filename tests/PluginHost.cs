using System;
using System.IO;
using System.Linq;
using RoguelikeCharacterSearchBar;
using UnityEngine;
using Xunit;

// The plug-in's patches, the frame count and the live objects are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Plays the loader once per process, and the game's part for each test.</summary>
    internal static class PluginHost
    {
        private static readonly Lazy<string> LoadLog = new Lazy<string>(
            () => Capture(() => new GameObject("BepInEx_Manager").AddComponent<Plugin>()));

        /// <summary>Loads the plug-in as the loader does, once; returns what it logged then.</summary>
        internal static string Load()
        {
            return LoadLog.Value;
        }

        /// <summary>New screens, both opened through the game's own OpenWindow, and one frame run.</summary>
        internal static GameScreens Open()
        {
            Load();
            GameScreens screens = GameScreens.Build();
            screens.Creation.OpenWindow();
            screens.Selection.OpenWindow();
            Time.RunFrame();
            return screens;
        }

        internal static void RunFrames(int count)
        {
            for (int frame = 0; frame < count; frame++) Time.RunFrame();
        }

        internal static CharacterChoiceItem Slot(GameScreens screens, string characterName)
        {
            return screens.Selection.GetComponentsInChildren<CharacterChoiceItem>(true)
                .Single(slot => slot.Character.CharacterName == characterName);
        }

        internal static string Capture(Action action)
        {
            TextWriter console = Console.Out;
            StringWriter captured = new StringWriter();
            Console.SetOut(captured);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return captured.ToString();
        }
    }
}
