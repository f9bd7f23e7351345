/*
 * Builds the strings a query is matched against: a character gives its name plus its preset name,
 * localized and raw, and a preset gives its name localized and raw. Null input gives one empty
 * field, which only an empty query matches.
 */
namespace RoguelikeCharacterSearchBar
{
    internal static class SearchTargets
    {
        internal static string[] Fields(Character character)
        {
            if (character == null) return new[] { string.Empty };
            CharacterPresetFile preset = character.CharacterPresetFile;
            string presetName = preset != null ? preset.PresetName : string.Empty;
            return new[] { character.CharacterName, Localized(presetName), presetName };
        }

        internal static string[] Fields(CharacterPresetFile preset)
        {
            if (preset == null) return new[] { string.Empty };
            return new[] { Localized(preset.PresetName), preset.PresetName };
        }

        private static string Localized(string presetName)
        {
            return string.IsNullOrEmpty(presetName)
                ? string.Empty
                : OptionsManager.Localize(presetName);
        }
    }
}
