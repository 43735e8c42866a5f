/*
 * Shows a popup pause menu over the game with Resume, Options, Save, Main Menu and Exit buttons.
 * Resume, the keyboard pause input and Save (after saving) close the menu. Options, Main Menu and
 * Exit hide the button container while another screen is on top. For Main Menu and Exit, a
 * Yes/No/Cancel prompt decides the outcome when it closes: Cancel shows the menu again, Yes saves
 * first, and any other result goes ahead without saving, either leaving the game or clearing every
 * screen and opening the main menu.
 */
using System;
using Alnetix.Sound;
using Alnetix.UI.Controls;
using Inputs;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Alnetix.World;
using Alnetix.World.GameObjects;
using Alnetix.World.Physics;
using Alnetix.World.Particles;
using Alnetix.Graphics;
using Alnetix.UI;

namespace Alnetix.UI.Screens
{
    class PauseMenu : Screen
    {
	    public PauseMenu() : base()
	    {
		    // Popup with transitions.
		    IsPopup = true;
		    // Opening and closing each take 250 ms.
		    transitionOnTime = transitionOffTime = TimeSpan.FromMilliseconds(250);

		    // Set up UI elements.
		    container.Size = new Vector2(200f, 290f);
		    container.Style = ControlStyle.CreateFromFolder(@"Textures\UI\Dialogs");

		    Label pausedHeader = container.Add(new Label(float.NegativeInfinity, -80f, 200f, 46f));
		    pausedHeader.ImageAlignment = ContentAlignment.MiddleCenter;
		    pausedHeader.Image = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\UI\PauseHeader");

		    // Buttons are 40 high and sit 55 apart (10, 65, 120, 175, 230), so the last one ends
		    // at 270, inside the container height of 290.
		    Button resumeButton = container.Add(new Button(float.NegativeInfinity, 10f, 150f, 40f, "Resume"));
		    resumeButton.Click += btnResumeGame_Click;

		    Button optionsButton = container.Add(new Button(float.NegativeInfinity, 65f, 150f, 40f, "Options"));
		    optionsButton.Click += btnOptions_Click;

		    Button saveGameButton = container.Add(new Button(float.NegativeInfinity, 120f, 150f, 40f, "Save"));
		    saveGameButton.Click += btnSaveGame_Click;

		    Button leaveWorldButton = container.Add(new Button(float.NegativeInfinity, 175f, 150f, 40f, "Main Menu"));
		    leaveWorldButton.Click += btnMainScreen_Click;

		    Button exitGameButton = container.Add(new Button(float.NegativeInfinity, 230f, 150f, 40f, "Exit"));
		    exitGameButton.Click += btnExitGame_Click;

		    SoundEngine.Play(UISoundEffect.ScreenShown);
	    }
        #region Event handlers

        void btnExitGame_Click(object sender, InputType type, InputSource source)
        {
            // Make sure they really want to exit
            PromptScreen ps = new PromptScreen(360f, 120f, DialogStyle.YesNoCancel, "Save Before Exiting?");
            ps.ScreenClosed += psExit_ScreenClosed;
            UIEngine.AddScreen(ps);
            // The menu stays hidden until the prompt closes with Cancel.
            container.Visible = false;
        }

        void psExit_ScreenClosed(Screen screen)
        {
            // The cast holds because this handler is only attached to the PromptScreen created in
            // btnExitGame_Click.
            DialogResult result = ((PromptScreen)screen).Result;
            switch (result)
            {
                case DialogResult.Cancel:
                    container.Visible = true;
                    break;
                // Covers every result except Cancel, so both Yes and No exit the game; only Yes
                // saves first.
                default:   // Exit
                    if (result == DialogResult.Yes)
                        GameWorld.SaveGame();
                    GameEngine.Game.Exit();
                    break;
            }
        }

        /// <summary>
        /// Opens the options screen
        /// </summary>
        void btnOptions_Click(object sender, InputType type, InputSource source)
        {
            OptionsScreen os = new OptionsScreen();
            // Zero transition times make the options screen open and close without animation.
            os.TransitionOffTime = TimeSpan.Zero; // Fast open/close
            os.TransitionOnTime = TimeSpan.Zero;
            // The handler is attached to ScreenClosing, not ScreenClosed, so the menu reappears as
            // soon as the options screen starts to close.
            os.ScreenClosing += os_ScreenClosing;
            container.Visible = false;
            UIEngine.AddScreen(os);
        }

        void os_ScreenClosing(Screen screen)
        {
            container.Visible = true;
        }

        void btnMainScreen_Click(object sender, InputType type, InputSource source)
        {
            PromptScreen ps = new PromptScreen(390f, 120f, DialogStyle.YesNoCancel, "Save Before Returning to the Main Menu?");
            ps.ScreenClosed += psMainScreen_ScreenClosed;
            UIEngine.AddScreen(ps);
            container.Visible = false;
        }

        void psMainScreen_ScreenClosed(Screen screen)
        {
            DialogResult result = ((PromptScreen)screen).Result;
            switch (result)
            {
                case DialogResult.Cancel:
                    container.Visible = true;
                    break;
                default:
                    if (result == DialogResult.Yes)
                        GameWorld.SaveGame();
                    // Every screen is removed first, so the main menu replaces both the game
                    // screens and this pause menu.
                    UIEngine.RemoveAllScreens();
                    UIEngine.AddScreen(new MainMenu());
                    break;
            }
        }

        /// <summary>
        /// Save the game
        /// </summary>
        void btnSaveGame_Click(object sender, InputType type, InputSource source)
        {
            // The save runs before the menu closes, so the game stays paused while it runs.
            GameWorld.SaveGame();
            ExitScreen();
        }

        /// <summary>
        /// Closes this Screen and returns back to the game
        /// </summary>
        void btnResumeGame_Click(object sender, InputType type, InputSource source)
        {
            ExitScreen();
        }

        /// <summary>
        /// Overridden for Esc key button to close the Menu
        /// </summary>
        public sealed override void DiscreteInputPressed(InputType type, InputSource source)
        {
            // Only the keyboard pause input closes the menu here; pause input from other sources
            // and all other input go to the base handler.
            if (source == InputSource.KEYBOARD && type == InputType.PAUSE_MENU)
            {
                ExitScreen();
            }
            else
                base.DiscreteInputPressed(type, source);
        }
        #endregion
    }
}
