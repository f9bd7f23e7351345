/*
 * Covers each job of the plug-in end to end. Loading must report all three hooks patched. The
 * creation screen gets a docked box that filters preset tiles, and the selection screen gets a box
 * left of its title that filters character slots. The selection box exists only during a roguelike
 * run, and closing the windows undoes the filter. Queries are typed through InputField.text, so
 * every change raises onValueChanged. Results are read back as the names of the active tiles or
 * slots, joined in screen order as in AllPresets and AllCharacters.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>One test a job, through the plug-in loaded as the loader does and the game's own calls.</summary>
    public class JobTests
    {
        private const string AllPresets = "Knight, Élan Vital, Shadow Rogue, Mage";
        private const string AllCharacters = "Aria, Bram, Célia, Dorn";

        [Fact]
        public void LoadingPatchesAllThreeHooks()
        {
            Assert.Contains("RCS: 3/3 ganchos aplicados.", PluginHost.Load());
        }

        [Fact]
        public void CreationDocksBoxLeftOfWindowAndFiltersPresets()
        {
            GameScreens screens = PluginHost.Open();
            InputField box = screens.CreationBox;
            RectTransform dock = (RectTransform)box.transform.parent;
            RectTransform window = (RectTransform)screens.Creation.RogulikeWindow.transform;
            RectTransform header = (RectTransform)window.Find("Header");
            // The dock's right edge meets the window's left edge in world x to three decimal
            // places, and the dock is centred vertically on the header.
            Assert.Equal(window.TransformPoint(window.rect.xMin, 0f, 0f).x, dock.TransformPoint(dock.rect.xMax, 0f, 0f).x, 3);
            Assert.Equal(header.TransformPoint(header.rect.center).y, dock.TransformPoint(dock.rect.center).y, 3);
            Assert.Equal(new Vector2(236f, 50f), dock.rect.size);
            Assert.Equal(new Vector2(200f, 30f), ((RectTransform)box.transform).rect.size);

            // Mage stays listed for every query here. An empty query gives back all four presets
            // in their original order.
            box.text = "shadow";
            Assert.Equal("Shadow Rogue, Mage", screens.ActivePresets());
            box.text = "ladino";
            Assert.Equal("Shadow Rogue, Mage", screens.ActivePresets());
            box.text = "zz";
            Assert.Equal("Mage", screens.ActivePresets());
            box.text = "";
            Assert.Equal(AllPresets, screens.ActivePresets());
        }

        [Fact]
        public void TilesTheGameRebuildsAreFilteredToo()
        {
            GameScreens screens = PluginHost.Open();
            screens.CreationBox.text = "knight";
            // Calls the game's private tile rebuild by reflection, as the game itself would. The
            // rebuilt tiles must still follow the "knight" query.
            typeof(PresetManager).GetMethod("UpdateRoguelikeCharacterPresetTiles",
                BindingFlags.Instance | BindingFlags.NonPublic).Invoke(screens.Creation, null);
            Assert.Equal("Knight, Mage", screens.ActivePresets());
        }

        [Fact]
        public void SelectionPlacesBoxLeftOfTitleAndFiltersSlots()
        {
            GameScreens screens = PluginHost.Open();
            InputField box = screens.SelectionBox;
            RectTransform rect = (RectTransform)box.transform;
            RectTransform title = (RectTransform)rect.parent.Find("Title");
            RectTransform header = (RectTransform)rect.parent.parent;
            Assert.True(box.gameObject.activeSelf);
            Assert.True(rect.rect.width <= 128f);
            Assert.True(rect.TransformPoint(rect.rect.xMin, 0f, 0f).x >= header.TransformPoint(header.rect.xMin, 0f, 0f).x);
            Assert.True(rect.TransformPoint(rect.rect.xMax, 0f, 0f).x <= title.TransformPoint(title.rect.xMin, 0f, 0f).x);

            box.text = "bram";
            Assert.Equal("Bram", screens.ActiveCharacters());
            box.text = "mage";
            Assert.Equal("Célia", screens.ActiveCharacters());
            // Once Dorn is the selected slot, it stays listed even under "zz". Reopening the
            // window and running 15 frames then empties the box and lists everyone again.
            screens.Selection.selectedCharacterChoiceItem = PluginHost.Slot(screens, "Dorn");
            box.text = "zz";
            Assert.Equal("Dorn", screens.ActiveCharacters());

            screens.Selection.OpenWindow();
            PluginHost.RunFrames(15);
            Assert.Equal("", box.text);
            Assert.Equal(AllCharacters, screens.ActiveCharacters());
        }

        [Fact]
        public void SelectionHasNoBoxWhileNoRoguelikeRunIsPlayed()
        {
            PluginHost.Load();
            GameScreens screens = GameScreens.Build();
            // With no roguelike run, no box appears even after 15 frames. Once a run starts, one
            // frame is enough. Clearing NetworkingManager.Instance then removes the box on the
            // next open and undoes its "zz" filter.
            NetworkingManager.Instance.NetworkManager.Root.PlayingRoguelike = false;
            screens.Selection.OpenWindow();
            PluginHost.RunFrames(15);
            Assert.Null(screens.SelectionBox);

            NetworkingManager.Instance.NetworkManager.Root.PlayingRoguelike = true;
            screens.Selection.OpenWindow();
            Time.RunFrame();
            screens.SelectionBox.text = "zz";
            NetworkingManager.Instance = null;
            screens.Selection.OpenWindow();
            Assert.Null(screens.SelectionBox);
            Assert.Equal(AllCharacters, screens.ActiveCharacters());
        }

        [Fact]
        public void ClosingWindowsGivesBackWhatTheFilterHidAndNoMore()
        {
            GameScreens screens = PluginHost.Open();
            // Knight and Aria are hidden by the game before any query. After both windows close
            // and a frame runs, they stay hidden while everything the filter hid returns.
            screens.Creation.CharacterPresetTiles[0].gameObject.SetActive(false);
            PluginHost.Slot(screens, "Aria").gameObject.SetActive(false);
            screens.CreationBox.text = "zz";
            screens.SelectionBox.text = "zz";
            Assert.Equal("Mage", screens.ActivePresets());
            Assert.Equal("", screens.ActiveCharacters());

            screens.Creation.RogulikeWindow.SetActive(false);
            screens.Selection.gameObject.SetActive(false);
            Time.RunFrame();
            Assert.Equal("Élan Vital, Shadow Rogue, Mage", screens.ActivePresets());
            Assert.Equal("Bram, Célia, Dorn", screens.ActiveCharacters());
        }
    }
}
