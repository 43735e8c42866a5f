/*
 * Main menu screen. It has a column of six buttons and a hidden difficulty panel beside New,
 * joined to it by drawn lines. Behind them are a skybox, a particle title and six clouds tinted
 * with the colour of the last save's dimension. Button handlers open sub-screens. While the New
 * and Load screens are open, the menu is hidden, hovering a save slot changes the cloud colour,
 * and closing the screen restores both. Update advances the 3D scene each frame. Draw always
 * renders the 3D scene but draws the UI only when no other screen has focus.
 */
namespace Alnetix.UI.Screens
{
    using System;
    using System.Collections.Generic;

    using Alnetix.Graphics;
    using Alnetix.UI.Controls;
    using Alnetix.World;
    using Alnetix.World.GameObjects;
    using Alnetix.World.Particles;

    using Inputs;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    using Alnetix.Sound;
    using Alnetix.Persistence;

    using VelraRix.Configs;

    /// <summary>
    /// first screen, displayed when the game starts
    /// </summary>
    class MainMenu : Screen
    {
        #region Fields

        /// <summary>
        /// One direction per cube face. The constructor places one cloud along each.
        /// </summary>
        private static readonly Vector3[] FACES_DIR = new Vector3[] 
        {
            Vector3.Forward,
            Vector3.Backward,
            Vector3.Left,
            Vector3.Right,
            Vector3.Up,
            Vector3.Down
        };

        private Skybox mSkybox;
        private Camera mCamera;

        private Button btnNewGame;
        private Button btnLoadGame;
        private Button btnCredits;

        private Container difficultyLevels;
        /// <summary>
        /// One stub per difficulty button, then a vertical bar, then a link from the New button;
        /// drawn only while the panel is visible.
        /// </summary>
        private Rectangle[] difficultyLevelLines;

        private ParticleTitle particleTitle;
        private ParticlesEngine particlesEngine;
        private List<CloudParticle> cloudParticles = new List<CloudParticle>();
        /// <summary>
        /// Cloud colour used when no save slot is hovered.
        /// </summary>
        private Color lastSavedGameColor;

        #endregion

        /// <summary>
        /// Initialize main menu UI:
        /// Buttons: Resume, New, Load, Options, Credits, Exit
        /// </summary>
        public MainMenu()
        {
            this.bgmType = BGMType.MainMenu;

            Button btn;
            Container mainCtrl = this.container.Add(new Container(0, 0, 165, 298));
            mainCtrl.AlignmentWithinContainer = ContentAlignment.MiddleCenter;
            mainCtrl.AlignmentWithinContainer = ContentAlignment.None;
            mainCtrl.Position = new Vector2(mainCtrl.Position.X, mainCtrl.Position.Y + 60);

            btn = mainCtrl.Add(new Button(float.NegativeInfinity, 0, 150, 40, "Resume"));
            btn.Click += new Button.InputEventHandler(btnResumeGame_Click);
            // Resume is shown only if the last save slot still holds a save.
            btn.Visible = SavedGame.Exists(StartupConfig.CurrentConfig.LastSaveSlot);

            if (!btn.Visible)
            {
                // Otherwise the stale slot number is reset to -1 and saved to the config.
                StartupConfig.CurrentConfig.LastSaveSlot = -1;
                StartupConfig.CurrentConfig.Save();
            }

            btn = btnNewGame = mainCtrl.Add(new Button(float.NegativeInfinity, 50, 150, 40, "New"));
            btn.Click += new Button.InputEventHandler(btnNewGame_Click);

            btn = btnLoadGame = mainCtrl.Add(new Button(float.NegativeInfinity, 100, 150, 40, "Load"));
            btn.Click += new Button.InputEventHandler(btnLoadGame_Click);

            btn = mainCtrl.Add(new Button(float.NegativeInfinity, 150, 150, 40, "Options"));
            btn.Click += new Button.InputEventHandler(btnOptions_Click);

            btn = btnCredits = mainCtrl.Add(new Button(float.NegativeInfinity, 200, 150, 40, "Credits"));
            btn.Click += new Button.InputEventHandler(btnCredits_Click);

            btn = mainCtrl.Add(new Button(float.NegativeInfinity, 250, 150, 40, "Exit"));
            btn.Click += new Button.InputEventHandler(btnExit_Click);


            difficultyLevels = this.container.Add(new Container(0, 0, 50, 50));

            int c = 0;
            foreach (DifficultyLevel level in Enum.GetValues(typeof(DifficultyLevel)))
            {
                // Buttons are spaced 50 apart: the button with c = 2 sits at y = 80 + 20 = 100.
                btn = difficultyLevels.Add(new Button(0, c * 40 + (c >= 0 ? c : 0) * 10, 150, 40, level.ToString()));
                // The tag carries the level to btnDifficultyLevel_Click.
                btn.Tag = level;
                btn.Click += new Button.InputEventHandler(btnDifficultyLevel_Click);
                c++;
            }

            // The height includes a trailing 10-pixel gap; three levels give 150.
            difficultyLevels.Size = new Vector2(150, c * 40 + (c >= 0 ? c : 0) * 10);
            // Placed 40 pixels right of New and centred on it vertically: top = New's top + (40 −
            // height) / 2, which can start above New.
            difficultyLevels.Position = new Vector2(
                btnNewGame.Bounds.Right + 40,
                btnNewGame.Bounds.Top + (btnNewGame.Size.Y - difficultyLevels.Size.Y) / 2);
            difficultyLevels.Offset = Vector2.Zero;
            difficultyLevels.Visible = false;


            // Holds c stubs, the bar at index c and the link at index c + 1; the bar reads stubs 0
            // and c − 1, so at least one level is needed.
            this.difficultyLevelLines = new Rectangle[c + 2];
            Rectangle bounds;
            for (int i = 0; i < c; i++)
            {
                bounds = difficultyLevels.Controls[i].Bounds;
                // Each stub is 20 × 2, ends at its button's left edge and is centred on the
                // button's height.
                this.difficultyLevelLines[i] = new Rectangle(bounds.X - 20, bounds.Y + bounds.Height / 2 - 1, 20, 2);
            }
            // A 2-pixel bar just left of the stubs, running from the first stub's top to the last
            // stub's bottom.
            this.difficultyLevelLines[c] = new Rectangle(this.difficultyLevelLines[0].Left - 2,
                this.difficultyLevelLines[0].Top, 2, this.difficultyLevelLines[c - 1].Bottom - this.difficultyLevelLines[0].Top);
            // Joins New's right edge, at mid-height, to the bar.
            this.difficultyLevelLines[c + 1] = new Rectangle(btnNewGame.Bounds.Right, btnNewGame.Bounds.Top + btnNewGame.Bounds.Height / 2,
                this.difficultyLevelLines[c].Left - btnNewGame.Bounds.Right, 2);

            this.mSkybox = new Skybox(false);
            this.particleTitle = new ParticleTitle();
            particlesEngine = new ParticlesEngine();

            Vector3 dir;
            for (int i = 0; i < FACES_DIR.Length; i++)
            {
                // Use the empty-slot colour unless the last slot holds a save; in that case use
                // the colour of the save's current dimension.
                lastSavedGameColor = SaveSlotSelector.SelectedEmptySliceColor;
                if (SavedGame.Exists(StartupConfig.CurrentConfig.LastSaveSlot))
                {
                    lastSavedGameColor = ColorMap.GetModelColor(SavedGame.Load(StartupConfig.CurrentConfig.LastSaveSlot).CurrDimensionConfigType);
                }
                // Set before AddCloudParticle so the new cloud takes this colour.
                particlesEngine.NewCloudColor = lastSavedGameColor;

                dir = FACES_DIR[i];
                // One cloud per face, 50 units out along that direction, jittered by RandomHelper.
                this.cloudParticles.Add(particlesEngine.AddCloudParticle(dir * 50 + RandomHelper.RandomVector3(10),
                    RandomHelper.Random(30, 60), false));
            }

            this.mCamera = new Camera();
        }

        public sealed override void Uninitialize()
        {
            base.Uninitialize();
            // The particle engine is disposed after the base cleanup.
            particlesEngine.Dispose();
        }

        void btnDifficultyLevel_Click(Button sender, InputType type, InputSource source)
        {
            this.difficultyLevels.Visible = false;
            // The whole menu is hidden while the new-game screen is open; gs_ScreenClosed shows it
            // again.
            this.container.Visible = false;


            NewGameScreen newGameScreen = new NewGameScreen((DifficultyLevel)sender.Tag);
            // Hovering a slot recolours the clouds; closing the screen restores the menu.
            newGameScreen.SlotHovered += new PickProfileScreen.ProfileSelectHandler(gs_SlotHovered);
            newGameScreen.ScreenClosed += new ScreenClosedEventHandler(gs_ScreenClosed);
            UIEngine.AddScreen(newGameScreen);
        }

        void btnExit_Click(object sender, InputType type, InputSource source)
        {
            GameEngine.Game.Exit();
        }

        void btnCredits_Click(object sender, InputType type, InputSource source)
        {
            // Drops focus from Credits and dims the clouds to 150 alpha; cs_ScreenClosed brings
            // them back to 255.
            this.btnCredits.HasFocus = false;
            this.difficultyLevels.Visible = false;
            cloudParticles.ForEach(cloud => cloud.Alpha = 150);

            CreditsScreen screen = new CreditsScreen();
            screen.ScreenClosed += new ScreenClosedEventHandler(cs_ScreenClosed);
            UIEngine.AddScreen(screen);
        }

        private void cs_ScreenClosed(Screen screen)
        {
            cloudParticles.ForEach(cloud => cloud.Alpha = 255);
        }

        void btnOptions_Click(object sender, InputType type, InputSource source)
        {
            this.difficultyLevels.Visible = false;
            UIEngine.AddScreen(new OptionsScreen());
        }

        void btnLoadGame_Click(object sender, InputType type, InputSource source)
        {
            this.btnLoadGame.HasFocus = false;
            this.difficultyLevels.Visible = false;
            this.container.Visible = false;

            LoadGameScreen loadGameScreen = new LoadGameScreen();
            loadGameScreen.SlotHovered += new PickProfileScreen.ProfileSelectHandler(gs_SlotHovered);
            loadGameScreen.ScreenClosed += new ScreenClosedEventHandler(gs_ScreenClosed);
            UIEngine.AddScreen(loadGameScreen);
        }

        void btnResumeGame_Click(object sender, InputType type, InputSource source)
        {
            // Clears every screen and starts the game from the last slot, always passing Normal as
            // the difficulty.
            UIEngine.RemoveAllScreens();
            UIEngine.AddScreen(new GameplayScreen(DifficultyLevel.Normal, StartupConfig.CurrentConfig.LastSaveSlot, SavedGame.Load(StartupConfig.CurrentConfig.LastSaveSlot)));
        }

        void btnNewGame_Click(object sender, InputType type, InputSource source)
        {
            // New only toggles the difficulty panel; a level button starts the next screen.
            this.difficultyLevels.Visible = !this.difficultyLevels.Visible;
        }

        private void gs_ScreenClosed(Screen screen)
        {
            this.container.Visible = true;
            // Sets the existing clouds' colour directly back to the last save's colour.
            cloudParticles.ForEach(cloud => cloud.Color = lastSavedGameColor);
        }

        private void gs_SlotHovered(SavedGame savedGame)
        {
            if (savedGame == null)
            {
                // A null save falls back to the last save's colour.
                particlesEngine.NewCloudColor = lastSavedGameColor;
                return;
            }

            // Only the engine's NewCloudColor changes here; the existing clouds are not touched.
            particlesEngine.NewCloudColor = ColorMap.GetModelColor(savedGame.CurrDimensionConfigType);
        }

        public sealed override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            this.mSkybox.Update();


            // The shared particle effect's time advances by one per update.
            EffectsFactory.ParticleEffect.Time += 1;
            this.mCamera.Update();
            this.particleTitle.Update();
            this.particlesEngine.Update();

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public sealed override void Draw()
        {
            #region 3D
            this.mSkybox.Draw();

            // Gives models the skybox's view-projection so the particles line up with the skybox
            // view.
            EffectsFactory.ModelEffect.ViewProjection = EffectsFactory.SkyboxEffect.ViewProjection;

            this.particlesEngine.Draw();
            #endregion
            #region UI
            // The 3D background is still drawn when another screen has focus; only the menu UI is
            // skipped.
            if (!this.OtherScreenHasFocus)
            {
                this.particleTitle.Draw();

                base.Draw();

                if (this.difficultyLevels.Visible)
                {
                    // The lines are drawn in their own batch after base.Draw.
                    UIEngine.Begin();

                    for (int i = 0; i < this.difficultyLevelLines.Length; i++)
                        UIEngine.DrawSolidColor(this.difficultyLevelLines[i], Color.White);

                    UIEngine.End();
                }
            }
            #endregion
        }
    }
}
