/*
 * Routes the three hook events to UI components on the manager's GameObject. The component is
 * added on first use and reused after that.
 */
namespace RoguelikeCharacterSearchBar
{
    internal static class SearchCoordinator
    {
        internal static void OnCreationOpened(PresetManager manager)
        {
            if (manager == null || manager.RogulikeWindow == null
                || !manager.RogulikeWindow.activeInHierarchy) return;
            CreationSearchUi ui = manager.GetComponent<CreationSearchUi>();
            if (ui == null) ui = manager.gameObject.AddComponent<CreationSearchUi>();
            ui.Ensure(manager);
        }

        internal static void OnPresetTilesRebuilt(PresetManager manager)
        {
            // A tile rebuild only reapplies the filter when a creation UI already exists; it never
            // creates one.
            if (manager == null) return;
            CreationSearchUi ui = manager.GetComponent<CreationSearchUi>();
            if (ui != null) ui.Apply();
        }

        internal static void OnSelectionOpened(CharacterChoiceManager manager)
        {
            if (manager == null) return;
            SelectionSearchUi ui = manager.GetComponent<SelectionSearchUi>();

            // Sem partida roguelike ativa a barra fica ausente.
            NetworkingManager net = NetworkingManager.Instance;
            // PlayingRoguelike must be exactly true; a null anywhere along the chain counts as no
            // roguelike run, and any existing bar is torn down.
            if (net == null || net.NetworkManager?.Root?.PlayingRoguelike != true)
            {
                if (ui != null) ui.Deactivate();
                return;
            }

            if (ui == null) ui = manager.gameObject.AddComponent<SelectionSearchUi>();
            ui.Ensure(manager);
        }
    }
}
