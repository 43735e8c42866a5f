using Alnetix.Sound;
using Alnetix.UI.Controls;
using VelraRix.Configs;

namespace Alnetix.UI.Screens
{
    /// <summary>
    /// Lets the player pick a saved game to load. Empty slots start nothing.
    /// </summary>
    internal class LoadGameScreen : PickProfileScreen
    {
        /// <summary>
        /// Initializes this call.
        /// </summary>
        public sealed override void Initialize()
        {
            base.Initialize();

            lblTitle.Text = "Select Saved Game to Load";
        }

        /// <summary>
        /// Called when a save slot is selected.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="slot">The index of the slot that got selected. (-1 means nothing was selected, -2 means close)</param>
        public sealed override void saveSlotSelector_SlotSelected(SaveSlotSelector sender, int slot)
        {
            // Slot codes as in NewGameScreen: an index of 0 or more is a slot, -2 closes the
            // screen, and any other negative value clears the selection.
            if (slot > -1)
            {
                if (savedGames[slot] != null)
                {
                    SoundEngine.Play(UISoundEffect.ProfileSelected);
                    // As with a quick load, the loaded slot becomes the one Resume starts.
                    StartupConfig c = StartupConfig.CurrentConfig;
                    c.LastSaveSlot = slot;
                    c.Save();
                    UIEngine.RemoveAllScreens();
                    // The saved game's own difficulty is used.
                    UIEngine.AddScreen(new GameplayScreen(savedGames[slot].DifficultyLevel, slot, savedGames[slot]));
                }
                else
                {
                    // An empty slot has nothing to load; clearing the selection lets it be
                    // clicked again.
                    saveSlotSelector.SelectedSlice = -1;
                }
            }
            else if (slot == -2)
            {
                this.ExitScreen();
            }
            else
            {
                saveSlotSelector.SelectedSlice = -1;
            }
        }
    }
}
