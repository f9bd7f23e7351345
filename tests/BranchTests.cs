/*
 * Covers the edge branches of the plug-in. Each test loads the plug-in with PluginHost.Load or
 * opens both screens with PluginHost.Open, and then changes one thing in the scene or in the
 * search box. It then runs frames before it checks what is active, the box's text or the captured
 * log. Deactivating a window needs no frame, because the stub calls OnDisable at once.
 */
using System;
using RoguelikeCharacterSearchBar;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The branches that the jobs rest on.</summary>
    public class BranchTests
    {
        [Fact]
        public void SelectionBoxShowsOnlyWhileItFitsLeftOfTitle()
        {
            PluginHost.Load();
            GameScreens screens = GameScreens.Build();
            RectTransform title = (RectTransform)screens.Selection.transform.Find("Header").Find("Row").Find("Title");
            // With a 500-wide title there is no room on its left. After the window opens and 15
            // frames pass, the box stays inactive and TryFitLeftOfTitle reports false.
            title.sizeDelta = new Vector2(500f, 40f);
            screens.Selection.OpenWindow();
            PluginHost.RunFrames(15);
            InputField box = screens.SelectionBox;
            Assert.False(box.gameObject.activeSelf);
            Assert.False(UiPlacement.TryFitLeftOfTitle((RectTransform)box.transform, title));

            // Shrinking the title to 40 is enough: one frame later the box is shown at its full
            // width of 128.
            title.sizeDelta = new Vector2(40f, 40f);
            Time.RunFrame();
            Assert.True(box.gameObject.activeSelf);
            Assert.Equal(128f, ((RectTransform)box.transform).sizeDelta.x);

            // Text typed before the box is hidden again is cleared along with the box, and all
            // four characters come back in their original order.
            box.text = "zz";
            title.sizeDelta = new Vector2(500f, 40f);
            PluginHost.RunFrames(15);
            Assert.False(box.gameObject.activeSelf);
            Assert.Equal("", box.text);
            Assert.Equal("Aria, Bram, Célia, Dorn", screens.ActiveCharacters());
        }

        [Fact]
        public void HookExceptionIsLoggedNotThrown()
        {
            PluginHost.Load();
            string log = PluginHost.Capture(
                () => SearchPatch.Run(() => throw new InvalidOperationException("boom"), "creation"));
            Assert.Contains("RCS: creation: System.InvalidOperationException: boom", log);
        }

        [Fact]
        public void NoDockWhenNameFieldIsNotDirectChildOfWindow()
        {
            PluginHost.Load();
            GameScreens screens = GameScreens.Build();
            Transform window = screens.Creation.RogulikeWindow.transform;
            screens.Creation.nameFieldRoguelike.transform.SetParent(window.Find("Header"), false);
            string log = PluginHost.Capture(() => screens.Creation.OpenWindow());
            Assert.Null(screens.CreationBox);
            Assert.Null(window.Find("RCS Search Dock (Creation)"));
            Assert.Contains("busca da criacao nao criada", log);
        }

        [Fact]
        public void DeletedAndInBattleSlotsAreLeftAsTheGameSetThem()
        {
            GameScreens screens = PluginHost.Open();
            // Slot 0 is marked deleted and slot 1 is marked in battle. Since "zz" matches no name,
            // only those two stay listed.
            screens.Selection.Characters[0].IsDeleted = true;
            screens.Selection.Characters[1].SelectedForBattle = true;
            screens.SelectionBox.text = "zz";
            Assert.Equal("Aria, Bram", screens.ActiveCharacters());
        }

        [Fact]
        public void CreationPlaceholderHidesWhileFocusedAndComesBack()
        {
            GameScreens screens = PluginHost.Open();
            InputField box = screens.CreationBox;
            CanvasGroup placeholder = box.placeholder.GetComponent<CanvasGroup>();
            box.ActivateInputField();
            Time.RunFrame();
            Assert.Equal(0f, placeholder.alpha);
            box.DeactivateInputField();
            Time.RunFrame();
            Assert.Equal(1f, placeholder.alpha);

            // The box is focused when the window is deactivated. The placeholder's alpha is back
            // to 1 without another frame.
            box.ActivateInputField();
            Time.RunFrame();
            screens.Creation.RogulikeWindow.SetActive(false);
            Assert.Equal(1f, placeholder.alpha);
        }
    }
}
