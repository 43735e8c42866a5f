/*
 * Shows the credits as particle images: names, info text and portraits, each run by its own
 * ParticlesFrameAnimator over five frames that all feed one shared particle engine. The
 * constructor adds every frame with a per-frame colour and then preprocesses each animator. Update
 * advances the engine and the animators, and the screen exits once the name animator stops
 * playing. A left mouse click or the pause input also exits, and a click inside the first
 * portrait's area enables easter egg 1.
 */
using System;

using Alnetix.Graphics;
using Alnetix.Sound;
using Inputs;
using Alnetix.UI.Particles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Alnetix.UI.Screens
{
    class CreditsScreen : Screen
    {
        /// <summary>
        /// The name, info and portrait arrays are index-aligned with NAME_COLOR. Frame i of each
        /// animator is tinted with NAME_COLOR[i], so no array may be longer than NAME_COLOR.
        /// </summary>
        private static readonly string[] TYPE_SET_NAME_FILES = { "AveryStone.dat", 
                                                                 "MorganReed.dat", 
                                                                 "JordanBlake.dat", 
                                                                 "CaseyFrost.dat", 
                                                                 "RileyMarsh.dat" };

        private static readonly string[] TYPE_SET_INFO_FILES = { "AveryInfo.dat",
                                                                 "MorganInfo.dat",
                                                                 "JordanInfo.dat",
                                                                 "CaseyInfo.dat", 
                                                                 "RileyInfo.dat" };

        private static readonly string[] TYPE_SET_PORTRAIT_FILES = { "PortraitAvery.png",
                                                                     "PortraitMorgan.png",
                                                                     "PortraitJordan.png",
                                                                     "PortraitCasey.png", 
                                                                     "PortraitRiley.png" };
        private static readonly Color[] NAME_COLOR = { Color.Indigo,
                                                       Color.Green,
                                                       Color.Cyan,
                                                       Color.Red,
                                                       Color.Blue};

        private struct NameParticleDescription
        {
            private string mTypesetFile;
            private Color mColor;

            public NameParticleDescription(string typesetFile, Color color)
            {
                this.mTypesetFile = typesetFile;
                this.mColor = color;
            }

            public string TypesetFile { get { return this.mTypesetFile; } }
            public Color Color { get { return this.mColor; } }
        }

        private ParticlesFrameAnimator mNameAnimator;
        private ParticlesFrameAnimator mInfoAnimator;
        private ParticlesFrameAnimator mPortraitAnimator;
        /// <summary>
        /// Shared by all three animators, so a single Update and Draw covers every credit particle.
        /// </summary>
        private Particles2DEngine mParticlesEngine = new Particles2DEngine();

        public CreditsScreen()
        {
            this.IsPopup = false;
            this.transitionOnTime = this.transitionOffTime = new TimeSpan(0, 0, 0, 0, 250);
            this.bgmType = BGMType.MainMenu;

            int MIN_INTERVAL = 50;
            int MAX_INTERVAL = 300;

            Viewport viewport = GameEngine.Graphics.Viewport;
            // The name block starts 320 pixels left of and 260 above the screen centre.
            Vector2 offset = new Vector2(UIEngine.ViewportWidthOverTwoF - 320, UIEngine.ViewportHeightOverTwoF - 260);
            this.mNameAnimator = new ParticlesFrameAnimator(this.mParticlesEngine, MIN_INTERVAL, MAX_INTERVAL, true, false, false, 30, CreateNameParticle);
            int nameColorIndex = 0;
            foreach (string s in TYPE_SET_NAME_FILES)
            {
                // Lerp at 0.5 gives a colour halfway between the name colour and white, a lighter
                // shade for text.
                this.mNameAnimator.AddFrame(
                    s, offset,
                    2.5f, Color.Lerp(NAME_COLOR[nameColorIndex++], Color.White, 0.5f));
            }
            // Called only after every frame has been added.
            this.mNameAnimator.Preprocess();

            this.mInfoAnimator = new ParticlesFrameAnimator(this.mParticlesEngine, MIN_INTERVAL, MAX_INTERVAL, true, false, false, 90, CreateInfoParticle);
            offset = new Vector2(UIEngine.ViewportWidthOverTwoF - 30, UIEngine.ViewportHeightOverTwoF - 130);
            nameColorIndex = 0;
            foreach (string s in TYPE_SET_INFO_FILES)
            {
                this.mInfoAnimator.AddFrame(
                    s, offset,
                    1.5f, Color.Lerp(NAME_COLOR[nameColorIndex++], Color.White, 0.5f));
            }
            this.mInfoAnimator.Preprocess();

            // Portraits are loaded as images through AddImageFrame and tinted with the unlightened
            // NAME_COLOR.
            this.mPortraitAnimator = new ParticlesFrameAnimator(this.mParticlesEngine, MIN_INTERVAL, MAX_INTERVAL, true, false, true, 170, CreatePortraitParticle);
            // The click box in DiscreteInputPressed starts at this same offset, so the two must
            // change together.
            offset = new Vector2(UIEngine.ViewportWidthOverTwoF - 300, UIEngine.ViewportHeightOverTwoF - 75);
            nameColorIndex = 0;
            foreach (string s in TYPE_SET_PORTRAIT_FILES)
            {
                this.mPortraitAnimator.AddImageFrame(
                    s, offset,
                    2.5f, NAME_COLOR[nameColorIndex++]);
            }
            this.mPortraitAnimator.Preprocess();

            SoundEngine.Play(UISoundEffect.ScreenShown);
        }

        public override void DiscreteInputPressed(InputType type, InputSource source)
        {
            // && binds tighter than ||, so this fires on a left mouse press from the mouse, or
            // on PAUSE_MENU from any source.
            if (source == InputSource.MOUSE && type == InputType.LEFT_BUTTON || type == InputType.PAUSE_MENU)
            {
                Vector2 minPos = new Vector2(UIEngine.ViewportWidthOverTwoF - 300, UIEngine.ViewportHeightOverTwoF - 75);
                // Uses the portrait scale of 2.5, giving a box of 150 by 165 pixels. Example: in
                // an 800x600 viewport it spans (100, 225) to (250, 390).
                Vector2 maxPos = minPos + 2.5f * new Vector2(60, 66);
                Vector2 mousePos = InputController.MousePos;
                // The flag is only set if it is not already enabled. The screen exits whether or
                // not the click hit the box.
                if (!VelraRix.Configs.StartupConfig.CurrentConfig.GetEasterEggEnabled(1) &&
                    mousePos.X >= minPos.X && mousePos.X <= maxPos.X &&
                    mousePos.Y >= minPos.Y && mousePos.Y <= maxPos.Y)
                {
                    VelraRix.Configs.StartupConfig.CurrentConfig.SetEasterEggEnabled(1, true);
                }
                ExitScreen();
            }
            else
            {
                // Every other input goes to the base screen's handling.
                base.DiscreteInputPressed(type, source);
            }
        }

        /// <summary>
        /// Builds a trail particle at the given position with a small random drift, the frame tint,
        /// and the fixed values 45 and 0.02.
        /// </summary>
        private Particle2D CreateNameParticle(Vector2 position, int frameIndex, int nextFrameIndex, float lerpValue, Color tintColor, Color lerpOrigColor)
        {
            return new TrailParticle2D(
                    position,
                    new Vector2(RandomHelper.Random(-500, 501) / 5000f, RandomHelper.Random(-500, 501) / 5000f),
                    tintColor,
                    45, 0.02f);
        }

        private Particle2D CreateInfoParticle(Vector2 position, int frameIndex, int nextFrameIndex, float lerpValue, Color tintColor, Color lerpOrigColor)
        {
            return new TrailParticle2D(
                    position,
                    new Vector2(RandomHelper.Random(-500, 501) / 5000f, RandomHelper.Random(-500, 501) / 5000f),
                    tintColor,
                    45, 0.02f);
        }

        /// <summary>
        /// Jitters each portrait dot by a random fraction of up to about 3 pixels per axis, and
        /// blends its colour 80% towards lerpOrigColor.
        /// </summary>
        private Particle2D CreatePortraitParticle(Vector2 position, int frameIndex, int nextFrameIndex, float lerpValue, Color tintColor, Color lerpOrigColor)
        {
            return new StaticParticle2D(
                position + new Vector2(RandomHelper.Random(3000) / 1000f, RandomHelper.Random(3000) / 1000f),
                Color.Lerp(tintColor, lerpOrigColor, 0.8f),
                45,
                0.02f);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // The engine is updated before the animators, so particles they add this frame first
            // move on the next update.
            this.mParticlesEngine.Update();
            this.mNameAnimator.Update();
            this.mInfoAnimator.Update();
            this.mPortraitAnimator.Update();

            // Only the name animator decides when the screen ends.
            if (!this.mNameAnimator.IsPlaying)
            {
                this.ExitScreen();
            }
        }

        public override void Draw()
        {
            base.Draw();

            // Draw particles that represent typesets
            UIEngine.Begin(SpriteBlendMode.Additive);
            this.mParticlesEngine.Draw();
            UIEngine.End();
        }
    }
}
