// Stand-in for the game's classes (global namespace, as the plug-in names them): the managers,
// tiles, slots, characters, network state and language table that the plug-in reads and patches,
// plain. Not the game.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public sealed class CharacterPresetFile
{
    public string PresetName;
}

public sealed class Character
{
    public string CharacterName;
    public CharacterPresetFile CharacterPresetFile;
    public bool IsDeleted;
    public bool SelectedForBattle;
}

public sealed class CharacterPresetTile : MonoBehaviour
{
    public CharacterPresetFile CharacterPresetFile;
}

public sealed class CharacterChoiceItem : MonoBehaviour
{
    public Character Character;
}

/// <summary>The character-creation screen. Its patched methods are never inlined into a caller.</summary>
public sealed class PresetManager : MonoBehaviour
{
    public GameObject RogulikeWindow;
    public InputField nameFieldRoguelike;
    public List<CharacterPresetTile> CharacterPresetTiles = new List<CharacterPresetTile>();
    public CharacterPresetFile CharacterPreset;
    public List<CharacterPresetFile> Presets = new List<CharacterPresetFile>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OpenWindow()
    {
        RogulikeWindow.SetActive(true);
        UpdateRoguelikeCharacterPresetTiles();
    }

    /// <summary>Destroys the old tiles and makes one active tile per preset under the window.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UpdateRoguelikeCharacterPresetTiles()
    {
        foreach (CharacterPresetTile tile in CharacterPresetTiles) Destroy(tile.gameObject);
        CharacterPresetTiles.Clear();
        foreach (CharacterPresetFile preset in Presets)
        {
            GameObject tileObject = new GameObject(preset.PresetName, typeof(RectTransform), typeof(CharacterPresetTile));
            tileObject.transform.SetParent(RogulikeWindow.transform, false);
            CharacterPresetTile tile = tileObject.GetComponent<CharacterPresetTile>();
            tile.CharacterPresetFile = preset;
            CharacterPresetTiles.Add(tile);
        }
    }
}

/// <summary>The character-choice screen: slot i of notInPartySlots shows character i.</summary>
public sealed class CharacterChoiceManager : MonoBehaviour
{
    public InputField renameCharacterInput;
    public CharacterChoiceItem selectedCharacterChoiceItem;
    public List<Character> Characters = new List<Character>();
    private List<CharacterChoiceItem> notInPartySlots = new List<CharacterChoiceItem>();
    private List<Character> notInPartyChars = new List<Character>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OpenWindow()
    {
        gameObject.SetActive(true);
        foreach (CharacterChoiceItem slot in notInPartySlots) Destroy(slot.gameObject);
        notInPartySlots = new List<CharacterChoiceItem>();
        notInPartyChars = new List<Character>();
        foreach (Character character in Characters)
        {
            GameObject slotObject = new GameObject(character.CharacterName, typeof(RectTransform), typeof(CharacterChoiceItem));
            slotObject.transform.SetParent(transform, false);
            CharacterChoiceItem slot = slotObject.GetComponent<CharacterChoiceItem>();
            slot.Character = character;
            notInPartySlots.Add(slot);
            notInPartyChars.Add(character);
        }
    }
}

public sealed class NetworkingManager
{
    public static NetworkingManager Instance;
    public NetworkManager NetworkManager;
}

public sealed class NetworkManager
{
    public NetworkRoot Root;
}

public sealed class NetworkRoot
{
    public bool PlayingRoguelike;
}

public enum LanguageGender
{
    Normal,
}

public enum Gender
{
    Neuter,
}

public static class OptionsManager
{
    /// <summary>The current language's texts by key; the game's data, filled by whoever plays the game.</summary>
    public static readonly Dictionary<string, string> Language = new Dictionary<string, string>();

    /// <summary>The current language's text for the key, the key itself where it has none.</summary>
    public static string Localize(string key)
    {
        return key != null && Language.TryGetValue(key, out string text) ? text : key;
    }

    public static string Localize(string key, LanguageGender languageGender, Gender gender)
    {
        return Localize(key);
    }
}
