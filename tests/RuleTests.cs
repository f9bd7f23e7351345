/*
 * Unit-tests the plug-in's pure rules without any screens: query normalization, token matching,
 * the visibility decision, and the bookkeeping of objects hidden by the filter.
 */
using System.Collections.Generic;
using RoguelikeCharacterSearchBar;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class RuleTests
    {
        [Fact]
        public void NormalizeFoldsAccentsCaseAndSpaces()
        {
            // Accents and case are folded, runs of spaces and tabs shrink to one space, and the
            // ends are trimmed.
            Assert.Equal("elan vital", SearchQuery.Normalize("  Élan \t VITAL "));
        }

        [Fact]
        public void MatchesNeedsEveryTokenInsideOneField()
        {
            Assert.True(SearchQuery.Matches("vi EL", "Élan Vital"));
            Assert.False(SearchQuery.Matches("el zz", "Élan Vital"));
            // "wr" fails because no single field contains it. "w r" passes, with w found in Shadow
            // and r in Rogue. A blank query matches anything.
            Assert.False(SearchQuery.Matches("wr", "Shadow", "Rogue"));
            Assert.True(SearchQuery.Matches("w r", "Shadow", "Rogue"));
            Assert.True(SearchQuery.Matches("  ", "Knight"));
        }

        [Fact]
        public void FilterHidesOnlyWhatIsActiveAndShowsOnlyWhatItHid()
        {
            Assert.Equal(VisibilityAction.Hide, VisibilityFilter.Decide(true, false, false));
            Assert.Equal(VisibilityAction.None, VisibilityFilter.Decide(false, false, false));
            // Of these cases only (false, true, true) gives Show; the same call with a false third
            // argument gives None.
            Assert.Equal(VisibilityAction.Show, VisibilityFilter.Decide(false, true, true));
            Assert.Equal(VisibilityAction.None, VisibilityFilter.Decide(false, true, false));
        }

        [Fact]
        public void TilesHiddenByTheGameStayHiddenAndRestoreAllGivesBackTheRest()
        {
            HashSet<GameObject> hiddenByUs = new HashSet<GameObject>();
            GameObject ours = new GameObject("ours");
            GameObject games = new GameObject("games");
            GameObject destroyed = new GameObject("destroyed");
            games.SetActive(false);
            TileVisibility.Apply(ours, false, hiddenByUs);
            TileVisibility.Apply(games, false, hiddenByUs);
            // Only the two objects that were active are recorded, so the object the game hid is
            // never shown again. RestoreAll shows ours, does not fail on the object destroyed
            // meanwhile, and empties the set.
            TileVisibility.Apply(destroyed, false, hiddenByUs);
            Assert.False(ours.activeSelf);
            Assert.Equal(2, hiddenByUs.Count);

            TileVisibility.Apply(games, true, hiddenByUs);
            Assert.False(games.activeSelf);
            Object.Destroy(destroyed);
            TileVisibility.RestoreAll(hiddenByUs);
            Assert.True(ours.activeSelf);
            Assert.Empty(hiddenByUs);
        }
    }
}
