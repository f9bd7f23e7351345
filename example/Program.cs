// The start: plays the loader (adds the real Plugin, whose Awake patches the game) and the game
// (builds and opens both screens, runs frames, types each line read on standard input into both
// search boxes) and prints what is visible.
using System;
using RoguelikeCharacterSearchBar;
using UnityEngine;
using UnityEngine.UI;

internal static class Program
{
    private static void Main()
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        Console.InputEncoding = System.Text.Encoding.UTF8;
        GameScreens screens = GameScreens.Build();
        new GameObject("BepInEx_Manager").AddComponent<Plugin>();

        screens.Creation.OpenWindow();
        screens.Selection.OpenWindow();
        RunFrames(15);
        Print(screens);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Type(screens.CreationBox, line);
            Type(screens.SelectionBox, line);
            RunFrames(15);
            Print(screens);
        }

        screens.Creation.RogulikeWindow.SetActive(false);
        screens.Selection.gameObject.SetActive(false);
        RunFrames(1);
        Print(screens);
    }

    private static void Type(InputField box, string text)
    {
        if (box != null) box.text = text;
    }

    private static void RunFrames(int count)
    {
        for (int frame = 0; frame < count; frame++) Time.RunFrame();
    }

    private static void Print(GameScreens screens)
    {
        Console.WriteLine("creation: " + screens.ActivePresets());
        Console.WriteLine("selection: " + screens.ActiveCharacters());
    }
}
