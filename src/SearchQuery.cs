/*
 * Text matching for both search boxes. The query and the fields are normalized the same way, and
 * every query word must appear as a substring somewhere in the joined fields.
 */
using System;
using System.Globalization;
using System.Text;

namespace RoguelikeCharacterSearchBar
{
    public static class SearchQuery
    {
        /// <summary>
        /// Decomposes to FormD and drops non-spacing marks, which removes accents, then lower-cases
        /// invariantly and collapses whitespace; "  Élan  Vital " becomes "elan vital".
        /// </summary>
        public static string Normalize(string value)
        {
            if (string.IsNullOrEmpty(value)) return string.Empty;
            string decomposed = value.Normalize(NormalizationForm.FormD);
            StringBuilder builder = new StringBuilder(decomposed.Length);
            bool space = false;
            foreach (char character in decomposed)
            {
                if (CharUnicodeInfo.GetUnicodeCategory(character) == UnicodeCategory.NonSpacingMark)
                    continue;
                if (char.IsWhiteSpace(character))
                {
                    // A pending space is only recorded after something has been written, and it is
                    // only emitted before a following character, so leading and trailing
                    // whitespace vanish.
                    space = builder.Length > 0;
                    continue;
                }
                if (space)
                {
                    builder.Append(' ');
                    space = false;
                }
                builder.Append(char.ToLowerInvariant(character));
            }
            return builder.ToString();
        }

        public static bool Matches(string query, params string[] fields)
        {
            string needle = Normalize(query);
            // An empty or all-whitespace query matches anything, including null fields.
            if (needle.Length == 0) return true;
            StringBuilder haystack = new StringBuilder();
            if (fields != null)
                foreach (string field in fields)
                {
                    string normalized = Normalize(field);
                    if (normalized.Length == 0) continue;
                    if (haystack.Length > 0) haystack.Append(' ');
                    haystack.Append(normalized);
                }
            string target = haystack.ToString();
            // Tokens are unordered substrings: "vit el" matches a field "Élan Vital".
            foreach (string token in needle.Split(' '))
                if (token.Length > 0 && target.IndexOf(token, StringComparison.Ordinal) < 0)
                    return false;
            return true;
        }
    }
}
