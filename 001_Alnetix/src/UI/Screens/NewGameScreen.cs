using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Inputs;
using Alnetix.Sound;
using Alnetix.UI.Controls;
using Alnetix.World;

namespace Alnetix.UI.Screens
{
    /// <summary>
    /// Lets the player pick a save slot for a new game at the chosen difficulty, asking before
    /// overwriting an occupied slot.
    /// </summary>
    internal class NewGameScreen : PickProfileScreen
    {
        private DifficultyLevel difficulty;

        /// <summary>
        /// Initializes a new instance of the <see cref="NewGameScreen"/> class.
        /// </summary>
        /// <param name="difficulty">Difficulty.</param>
        public NewGameScreen(DifficultyLevel difficulty)
        {
            this.difficulty = difficulty;
        }

        /// <summary>
        /// Initializes this call.
        /// </summary>
        public sealed override void Initialize()
        {
            base.Initialize();

            lblTitle.Text = "Select Save Slot for New Game";
        }

        /// <summary>
        /// Called when a save slot is selected.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="slot">The index of the slot that got selected. (-1 means nothing was selected, -2 means close)</param>
        public sealed override void saveSlotSelector_SlotSelected(SaveSlotSelector sender, int slot)
        {
            // Slot codes: an index of 0 or more is a slot, -2 closes the screen, and any other
            // negative value clears the selection.
            if (slot > -1)
            {
                // The selected slice stays in SelectedSlice while the prompt is open, and
                // ps_ScreenClosed reads it back from there.
                if (savedGames[slot] != null)
                {
                    //Mark as not selectable
                    saveSlotSelector.ShouldSelect = false;
                    //Prompt for overwrite
                    PromptScreen ps = new PromptScreen(300, 120, DialogStyle.YesNo, "Overwrite This Saved Game?");
                    ps.ScreenClosed += new ScreenClosedEventHandler(ps_ScreenClosed);
                    UIEngine.AddScreen(ps);
                }
                else
                {
                    SoundEngine.Play(UISoundEffect.ProfileSelected);
                    UIEngine.RemoveAllScreens();
                    UIEngine.AddScreen(new GameplayScreen(difficulty, slot, null));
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

        private void ps_ScreenClosed(Screen screen)
        {
            PromptScreen ps = (PromptScreen)screen;
            switch (ps.Result)
            {
                case DialogResult.Yes:
                    // Clearing the entry first makes the call below take the empty-slot branch, so
                    // the new game starts in that slot.
                    savedGames[saveSlotSelector.SelectedSlice] = null;
                    saveSlotSelector_SlotSelected(saveSlotSelector,saveSlotSelector.SelectedSlice);
                    break;
                case DialogResult.No:
                    saveSlotSelector.ShouldSelect = true;
                    // Unlocks the selector and clears the selection so that another slot can be
                    // picked.
                    saveSlotSelector.SelectedSlice = -1;
                    //We need to update the mouse position because the slice didn't know the mouse 
                    //was on it when the dialog was shown.
                    saveSlotSelector.MousePositionChanged(InputController.MousePos, Vector2.Zero);
                    break;
            }
        }
    }
}
