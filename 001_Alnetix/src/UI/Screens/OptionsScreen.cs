/*
 * Shows a popup options dialog bound to the current startup config. Each checkbox handler writes
 * its flag into StartupConfig.CurrentConfig as soon as it changes, and only OK persists the config
 * through Save. The impossible-mode row, and the extra 30 units of height, appear only once that
 * mode is unlocked. The constructor records the impossible-mode value when the dialog opens, so
 * that OK can restart the background music of the first screen if the value changed. Keyboard
 * accept acts as OK.
 */
using System;
using VelraRix.Configs;
using Alnetix.Sound;
using Alnetix.UI.Controls;
using Inputs;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Alnetix.UI.Screens {
	class OptionsScreen : Screen {
		private bool isImpossibleMode;

		public OptionsScreen() {
			IsPopup = true;
			transitionOnTime = transitionOffTime = TimeSpan.FromMilliseconds(250);

			container.Style = ControlStyle.CreateFromFolder(@"Textures\UI\Dialogs");
			// 200 against 170 leaves room for the extra checkbox row at y 100, which also pushes
			// the OK button from 110 to 140.
			container.Size = new Vector2(225.0f, VelraRix.Configs.StartupConfig.CurrentConfig.ImpossibleModeUnlocked ? 200.0f : 170.0f);

			Label header = container.Add(new Label(float.NegativeInfinity, -80.0f, 225.0f, 50.0f));
			header.ImageAlignment = ContentAlignment.MiddleCenter;
			header.Image = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\UI\OptionsHeader");

			Checkbox checkbox = container.Add(new Checkbox(float.NegativeInfinity, 10.0f, 200.0f, 24f, "Play Sound Effects", StartupConfig.CurrentConfig.PlaySounds));
			checkbox.CheckedChanged += new Checkbox.CheckedEventHandler(chkPlaySoundEffects_CheckedChanged);

			checkbox = container.Add(new Checkbox(float.NegativeInfinity, 40.0f, 200.0f, 24f, "Play Music", StartupConfig.CurrentConfig.PlayBGM));
			checkbox.CheckedChanged += new Checkbox.CheckedEventHandler(chkPlayMusic_CheckedChanged);

			checkbox = container.Add(new Checkbox(float.NegativeInfinity, 70.0f, 200.0f, 24f, "Show Config Dialog", StartupConfig.CurrentConfig.ShowDialog));
			checkbox.CheckedChanged += new Checkbox.CheckedEventHandler(chkShowConfigDialog_CheckedChanged);

			if (StartupConfig.CurrentConfig.ImpossibleModeUnlocked) {
				checkbox = container.Add(new Checkbox(float.NegativeInfinity, 100.0f, 200.0f, 24f, "Impossible Mode", StartupConfig.CurrentConfig.ImpossibleMode));
				checkbox.CheckedChanged += new Checkbox.CheckedEventHandler(chkImpossibleMode_CheckedChanged);
			}

			Button button = container.Add(new Button(float.NegativeInfinity, VelraRix.Configs.StartupConfig.CurrentConfig.ImpossibleModeUnlocked ? 140.0f : 110.0f, 150.0f, 40.0f, "OK"));
			button.Click += new Button.InputEventHandler(this.btnOK_Click);

			// Recorded before any handler can change it, so btnOK_Click can tell whether the mode
			// was toggled.
			this.isImpossibleMode = VelraRix.Configs.StartupConfig.CurrentConfig.ImpossibleMode;

			SoundEngine.Play(UISoundEffect.ScreenShown);
		}

		private void btnOK_Click(Button sender, InputType type, InputSource source) {
			VelraRix.Configs.StartupConfig.CurrentConfig.Save();
			
			if (isImpossibleMode != StartupConfig.CurrentConfig.ImpossibleMode) {
				SoundEngine.PlayBgm(UIEngine.Screens[0].BgmType);
			}

			ExitScreen();
		}

		private void chkPlayMusic_CheckedChanged(Checkbox sender, bool isChecked) {
			// Takes effect immediately: checking starts the background music of
			// UIEngine.Screens[0], and unchecking pauses it.
			VelraRix.Configs.StartupConfig.CurrentConfig.PlayBGM = isChecked;
			if (isChecked) {
				SoundEngine.PlayBgm(UIEngine.Screens[0].BgmType);
			} else {
				SoundEngine.PauseBgm();
			}
		}

		private void chkPlaySoundEffects_CheckedChanged(Checkbox sender, bool isChecked) {
			VelraRix.Configs.StartupConfig.CurrentConfig.PlaySounds = isChecked;
		}

		private void chkShowConfigDialog_CheckedChanged(Checkbox sender, bool isChecked) {
			VelraRix.Configs.StartupConfig.CurrentConfig.ShowDialog = isChecked;
		}

		private void chkImpossibleMode_CheckedChanged(Checkbox sender, bool isChecked) {
			VelraRix.Configs.StartupConfig.CurrentConfig.ImpossibleMode = isChecked;
		}

		public sealed override void DiscreteInputPressed(InputType type, InputSource source) {
			if (source == InputSource.KEYBOARD && type == InputType.ACCEPT) {
				// btnOK_Click never reads sender, so null is passed. Returning here keeps the base
				// class from also handling the key.
				this.btnOK_Click(null, type, source);
				return;
			}
			base.DiscreteInputPressed(type, source);
		}
	}
}
