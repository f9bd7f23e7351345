/*
 * Hides or shows one tile using the result of VisibilityFilter.Decide, which receives the tile's
 * active state, whether it matches and whether it is already recorded. The shared hiddenByUs set
 * is kept in step with each change. RestoreAll reactivates each recorded object that still exists
 * and is inactive, then empties the set.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RoguelikeCharacterSearchBar
{
    internal static class TileVisibility
    {
        internal static void Apply(GameObject target, bool matches, HashSet<GameObject> hiddenByUs)
        {
            if (target == null) return;
            switch (VisibilityFilter.Decide(target.activeSelf, matches, hiddenByUs.Contains(target)))
            {
                case VisibilityAction.Hide: target.SetActive(false); hiddenByUs.Add(target); break;
                case VisibilityAction.Show: target.SetActive(true); hiddenByUs.Remove(target); break;
            }
        }

        internal static void RestoreAll(HashSet<GameObject> hiddenByUs)
        {
            foreach (GameObject target in hiddenByUs)
                if (target != null && !target.activeSelf) target.SetActive(true);
            hiddenByUs.Clear();
        }
    }
}
