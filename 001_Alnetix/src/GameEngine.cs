using System;
using System.Windows.Forms;

using Alnetix.Graphics;
using Alnetix.Sound;
using Alnetix.UI;
using Alnetix.UI.Screens;

using VelraRix.Configs;
using Bnoerj.Winshoked;
using Inputs;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Alnetix
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class GameEngine : Game
    {
        private static GameEngine gGame = null;

        private static GraphicsDeviceManager gGraphics;
        private static ResolveTexture2D gResolveTexture;

        private static FrameRateCalculator gFrameRateCalculator = new FrameRateCalculator();

        private bool mTakeScreenShot = false;
        private int mScreenShotNum = 1;

        public GameEngine()
        {
            // Only one instance may exist, because the static accessors all read gGame;
            // UnloadContent clears it so a later instance can be created.
            if (gGame != null)
            {
                throw new InvalidOperationException("Cannot start more than one game at once");
            }

            gGame = this;

            gGraphics = new GraphicsDeviceManager(this);
            // Any exception from the Winshoked component is swallowed, so the game still starts,
            // just without accessibility shortcut keys disabled.
            try
            {
                WinshokedComponent wshd = new WinshokedComponent(this);
                wshd.DisableAccessibilityShortcutKeys = true;
                Components.Add(wshd);
            }
            catch { }


            Window.Title = "Alnetix";
            Content.RootDirectory = "Content";
        }

        public static GameEngine Game
        {
            get { return gGame; }
        }

        public static ContentManager ContentManager
        {
            get { return GameEngine.Game.Content; }
        }

        public static GraphicsDeviceManager GraphicsManager
        {
            get { return gGraphics; }
        }

        public static GraphicsDevice Graphics
        {
            get { return GameEngine.GraphicsManager.GraphicsDevice; }
        }

        public static ResolveTexture2D ResolveTexture
        {
            get { return gResolveTexture; }
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected sealed override void Initialize()
        {
            // Update runs at a fixed 60 Hz, 1/60 s being about 16.67 ms per tick.
            this.IsFixedTimeStep = true;
            this.TargetElapsedTime = TimeSpan.FromSeconds(1.0 / 60.0);

            GameEngine.GraphicsManager.SynchronizeWithVerticalRetrace = true;
            
            GameEngine.GraphicsManager.PreferMultiSampling = StartupConfig.CurrentConfig.Multisample;
            GameEngine.GraphicsManager.PreferredBackBufferWidth = StartupConfig.CurrentConfig.DisplayWidth;
            GameEngine.GraphicsManager.PreferredBackBufferHeight = StartupConfig.CurrentConfig.DisplayHeight;
            GameEngine.GraphicsManager.IsFullScreen = StartupConfig.CurrentConfig.Fullscreen;
            // Settings apply here, so the PresentationParameters read below reflect the device's
            // actual back buffer rather than the preferred values.
            GameEngine.GraphicsManager.ApplyChanges();

            PresentationParameters pp = GraphicsManager.GraphicsDevice.PresentationParameters;
            // ResolveBackBuffer needs a target that matches the back buffer's size and format, so
            // this has to follow ApplyChanges.
            gResolveTexture = new ResolveTexture2D(GraphicsManager.GraphicsDevice, pp.BackBufferWidth, pp.BackBufferHeight, 1, pp.BackBufferFormat);

            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected sealed override void LoadContent()
        {
            InputController.Initialize(new Vector2(UIEngine.ViewportWidthOverTwo, UIEngine.ViewportHeightOverTwo));
            KeysConfig kc = StartupConfig.CurrentConfig.KeysConfig;
            // Every InputType value gets a binding taken from the saved keys configuration.
            foreach (InputType t in Enum.GetValues(typeof(InputType)))
            {
                InputController.AddKeyMap(t, kc.GetKeyBinding(t));
            }
            // Discrete presses only set a flag; the capture itself happens in Draw, where the back
            // buffer is resolved.
            InputController.DiscreteInputPressed += new InputDetectedHandler(InputController_DiscreteInputPressed);
            
            AssetLoader.Initialize();

            SoundEngine.Initialize();

            EffectsFactory.Initialize();
            Alnetix.World.Skybox.Initialize();
            Alnetix.World.Particles.ParticlesEngine.Initialize();

            UIEngine.Initialize();
            // The main menu is added only after UIEngine.Initialize, as the first screen shown.
            UIEngine.AddScreen(new Alnetix.UI.Screens.MainMenu());
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected sealed override void UnloadContent()
        {
            // Clean up
            
            UIEngine.Uninitialize();

            Alnetix.World.Particles.ParticlesEngine.Uninitialize();
            SoundEngine.Uninitialize();

            AssetLoader.Uninitialize();

            InputController.Uninitialize();

            gResolveTexture.Dispose();
            this.Content.Unload();
            
            // Clearing the instance lets a new GameEngine pass the single-instance check in the
            // constructor.
            gGame = null;
        }

        private void InputController_DiscreteInputPressed(InputType type, InputSource source)
        {
            if (type == InputType.SCREEN_SHOT)
            {
                mTakeScreenShot = true;
            }
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected sealed override void Update(GameTime gameTime)
        {
            // While the window is inactive, input, sound and UI updates are all skipped, so the
            // game state is frozen.
            if (!IsActive)
                return;

            InputController.Update(gameTime);
            SoundEngine.Update();
            UIEngine.Update(gameTime);

            base.Update(gameTime);
        }
        
        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected sealed override void Draw(GameTime gameTime)
        {
            // This runs before the UI draws this frame, and even when the window is inactive.
            // Files are named ss1.png, ss2.png and so on in the working directory; the counter
            // restarts at 1 each run, so earlier files with the same name are overwritten.
            if (mTakeScreenShot)
            {
                Graphics.ResolveBackBuffer(ResolveTexture);
                GameEngine.ResolveTexture.Save(string.Format("ss{0}.png", mScreenShotNum++), ImageFileFormat.Png);
                mTakeScreenShot = false;
            }

            if (!IsActive)
            {
                // Music is paused while inactive and resumed on each active frame, but only when
                // PlayBGM is set.
                SoundEngine.PauseBgm();
                return;
            }
                
            if (StartupConfig.CurrentConfig.PlayBGM)
            {
                SoundEngine.ResumeBgm();
            }

            UIEngine.Draw();

            base.Draw(gameTime);
        }

        #region Helper Methods

        /// <summary>
        /// These are float wrappers over the double-precision System.Math functions, each casting
        /// the result back to float.
        /// </summary>
        public static float Cos(float th)
        {
            return (float)Math.Cos(th);
        }

        public static float Sin(float th)
        {
            return (float)Math.Sin(th);
        }

        public static float Tan(float th)
        {
            return (float)Math.Tan(th);
        }

        public static float Acos(float th)
        {
            return (float)Math.Acos(th);
        }

        public static float Asin(float th)
        {
            return (float)Math.Asin(th);
        }

        public static float Atan(float th)
        {
            return (float)Math.Atan(th);
        }

        public static float Sqrt(float x)
        {
            return (float)Math.Sqrt(x);
        }

        public static float Pow(float x, float y)
        {
            return (float)Math.Pow(x, y);
        }

        public static float Exp(float x)
        {
            return (float)Math.Exp(x);
        }

        public static float Atan2(float x, float y)
        {
            return (float)Math.Atan2(x, y);
        }

        /// <summary>
        /// Gets the quaternion that rotates start to dest
        /// </summary>
        /// <param name="start"></param>
        /// <param name="dest"></param>
        public static Quaternion RotateToVector(Vector3 start, Vector3 dest)
        {
            Vector3 dest_normalized = Vector3.Normalize(dest);
            Vector3 rot_axis = Vector3.Normalize(Vector3.Cross(dest_normalized, start));

            float rot_angle = -GameEngine.Acos(Vector3.Dot(start, dest_normalized));
            return Quaternion.CreateFromAxisAngle(rot_axis, rot_angle);
        }
        #endregion

    }
}
