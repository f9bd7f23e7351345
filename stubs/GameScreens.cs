// Stand-in for the game's scenes and data: builds the two screens in code with just the objects
// that the plug-in looks up or copies, shared by the example and the tests. Not the game.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public sealed class GameScreens
{
    private GameScreens(PresetManager creation, CharacterChoiceManager selection)
    {
        Creation = creation;
        Selection = selection;
    }

    public PresetManager Creation { get; }
    public CharacterChoiceManager Selection { get; }

    /// <summary>The search box that the plug-in added to the creation window, or null.</summary>
    public InputField CreationBox
    {
        get { return OtherField(Creation.RogulikeWindow.transform, Creation.nameFieldRoguelike); }
    }

    /// <summary>The search box that the plug-in added to the choice screen, or null.</summary>
    public InputField SelectionBox
    {
        get { return OtherField(Selection.transform, Selection.renameCharacterInput); }
    }

    /// <summary>
    /// Presets "Knight", "Élan Vital", "Shadow Rogue", "Mage" (loaded); "Shadow Rogue" reads
    /// "Ladino Sombrio" in the language table; characters Aria, Bram, Célia, Dorn; a roguelike
    /// run is being played. Both windows start closed.
    /// </summary>
    public static GameScreens Build()
    {
        List<CharacterPresetFile> presets = new[] { "Knight", "Élan Vital", "Shadow Rogue", "Mage" }
            .Select(name => new CharacterPresetFile { PresetName = name }).ToList();
        OptionsManager.Language.Clear();
        OptionsManager.Language["Shadow Rogue"] = "Ladino Sombrio";
        NetworkingManager.Instance = new NetworkingManager
        {
            NetworkManager = new NetworkManager { Root = new NetworkRoot { PlayingRoguelike = true } },
        };

        PresetManager creation = new GameObject("PresetManager").AddComponent<PresetManager>();
        creation.Presets = presets;
        creation.CharacterPreset = presets[3];
        RectTransform window = Child("RogulikeWindow", creation.transform, new Vector2(500f, 600f), typeof(Image));
        creation.RogulikeWindow = window.gameObject;
        window.gameObject.SetActive(false);
        RectTransform header = Child("Header", window, new Vector2(0f, 60f));
        header.anchorMin = new Vector2(0f, 1f);
        header.anchorMax = new Vector2(1f, 1f);
        header.pivot = new Vector2(0.5f, 1f);
        creation.nameFieldRoguelike = Field("NameField", window);

        RectTransform screen = Child("CharacterChoice", null, new Vector2(800f, 600f), typeof(CharacterChoiceManager));
        screen.gameObject.SetActive(false);
        CharacterChoiceManager selection = screen.GetComponent<CharacterChoiceManager>();
        RectTransform choiceHeader = Child("Header", screen, new Vector2(-200f, 60f));
        choiceHeader.anchorMin = new Vector2(0f, 1f);
        choiceHeader.anchorMax = new Vector2(1f, 1f);
        choiceHeader.pivot = new Vector2(0.5f, 1f);
        RectTransform row = Child("Row", choiceHeader, Vector2.zero);
        row.anchorMin = Vector2.zero;
        row.anchorMax = new Vector2(1f, 1f);
        Child("Title", row, new Vector2(240f, 40f), typeof(TextMeshProUGUI))
            .GetComponent<TextMeshProUGUI>().text = "Available Characters";
        selection.renameCharacterInput = Field("RenameField", screen);
        string[][] characters =
        {
            new[] { "Aria", "Knight" }, new[] { "Bram", "Shadow Rogue" },
            new[] { "Célia", "Mage" }, new[] { "Dorn", "Élan Vital" },
        };
        foreach (string[] character in characters)
            selection.Characters.Add(new Character
            {
                CharacterName = character[0],
                CharacterPresetFile = presets.First(preset => preset.PresetName == character[1]),
            });
        return new GameScreens(creation, selection);
    }

    /// <summary>The preset names of the active tiles, in order, joined by ", ".</summary>
    public string ActivePresets()
    {
        return string.Join(", ", Creation.CharacterPresetTiles
            .Where(tile => tile.gameObject.activeSelf)
            .Select(tile => tile.CharacterPresetFile.PresetName));
    }

    /// <summary>The names of the characters whose slots are active, in order, joined by ", ".</summary>
    public string ActiveCharacters()
    {
        return string.Join(", ", Selection.GetComponentsInChildren<CharacterChoiceItem>(true)
            .Where(slot => slot.gameObject.activeSelf)
            .Select(slot => slot.Character.CharacterName));
    }

    private static RectTransform Child(string name, Transform parent, Vector2 size, params Type[] components)
    {
        GameObject child = new GameObject(name, components.Append(typeof(RectTransform)).ToArray());
        RectTransform rect = (RectTransform)child.transform;
        rect.SetParent(parent, false);
        rect.sizeDelta = size;
        return rect;
    }

    /// <summary>A 200x30 input field with a Text for its text and one for its placeholder.</summary>
    private static InputField Field(string name, Transform parent)
    {
        InputField field = Child(name, parent, new Vector2(200f, 30f), typeof(InputField)).GetComponent<InputField>();
        field.textComponent = Child("Text", field.transform, new Vector2(200f, 30f), typeof(Text)).GetComponent<Text>();
        field.placeholder = Child("Placeholder", field.transform, new Vector2(200f, 30f), typeof(Text)).GetComponent<Text>();
        return field;
    }

    private static InputField OtherField(Transform root, InputField native)
    {
        return root.GetComponentsInChildren<InputField>(true).FirstOrDefault(field => field != native);
    }
}
