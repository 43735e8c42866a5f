/*
 * Popup shown at game over: a 200 by 180 dialog with a header image and three buttons, fading in
 * and out over 250 ms. Options opens an OptionsScreen with no transitions and hides this dialog
 * until that screen closes. Main Menu removes every screen and adds a fresh MainMenu, and Exit
 * Game ends the game.
 */
using System;
using Alnetix.UI.Controls;
using AlnetixUtil;
using Config;
using Inputs;
using Microsoft.Xna.Framework;
using ControlButton = Alnetix.UI.Controls.Button;
using ControlLabel = Alnetix.UI.Controls.Label;

namespace Alnetix.UI.Screens
{
	internal class GameOverScreen : Screen
	{
		#region Constructors and Destructors

		public GameOverScreen()
		{
			IsPopup = true;
			transitionOnTime = transitionOffTime = TimeSpan.FromMilliseconds(250);
			container.Size = new Vector2(200, 180);
			container.Style = ControlStyle.CreateFromFolder(@"Textures\UI\Dialogs");
			ControlLabel headerLabel = container.Add(new ControlLabel(float.NegativeInfinity, -80, 200, 47));
			headerLabel.ImageAlignment = ContentAlignment.MiddleCenter;
			headerLabel.Image = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\UI\GameOverHeader");
			ControlButton button;
			// Buttons are 40 high and spaced 55 apart, leaving 15 pixels between them.
			button = container.Add(new ControlButton(float.NegativeInfinity, 10, 150, 40, "Options"));
			button.Click += btnOptions_Click;
			button = container.Add(new ControlButton(float.NegativeInfinity, 65, 150, 40, "Main Menu"));
			button.Click += btnMainScreen_Click;
			button = container.Add(new ControlButton(float.NegativeInfinity, 120, 150, 40, "Exit Game"));
			button.Click += btnExitGame_Click;
		}

		#endregion


		#region Methods

		private void btnExitGame_Click(object sender, InputType type, InputSource source)
		{
			GameEngine.Game.Exit();
		}

		private void btnOptions_Click(object sender, InputType type, InputSource source)
		{
			var optionScreen = new OptionsScreen { TransitionOffTime = TimeSpan.Zero, TransitionOnTime = TimeSpan.Zero };
			optionScreen.ScreenClosed += os_ScreenClosed;
			// Hiding the container instead of removing the screen keeps this popup in place, and
			// os_ScreenClosed shows it again.
			container.Visible = false;
			UIEngine.AddScreen(optionScreen);
		}

		private void os_ScreenClosed(Screen screen)
		{
			container.Visible = true;
		}

		private void btnMainScreen_Click(object sender, InputType type, InputSource source)
		{
			UIEngine.RemoveAllScreens();
			UIEngine.AddScreen(new MainMenu());
		}

		#endregion
	}
}
