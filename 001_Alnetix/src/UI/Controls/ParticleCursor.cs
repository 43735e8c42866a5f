/*
 * Draws the mouse cursor in the mode held in CursorType. In Arrow mode, each Update spawns three
 * randomly coloured trail particles around the mouse and advances the particle engine, and a left
 * mouse press adds a ring of particles. Otherwise the cursor texture is drawn rotating at the
 * mouse. Update and the press handler share mPrevMousePos.
 */
#region Using Statements

using System.Collections.Generic;
using Alnetix.UI.Particles;
using Inputs;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Alnetix.UI.Controls
{
    class ParticleCursor
    {
        #region Fields

        private readonly Dictionary<CursorType, Texture2D> cursorTextures = new Dictionary<CursorType, Texture2D>();
        private readonly Dictionary<CursorType, Vector2> cursorOrigins = new Dictionary<CursorType, Vector2>();
        private readonly Particles2DEngine mParticlesEngine = new Particles2DEngine();

        /// <summary>
        /// Set at the end of Update, so particles spawned there and in the press handler trail the
        /// live mouse by one update.
        /// </summary>
        private Vector2 mPrevMousePos;
        private CursorType mCursorType;
        private float mRotation;

        #endregion

        #region Initializations

        public ParticleCursor()
        {
            Texture2D tex;
            cursorTextures.Add(CursorType.Arrow, tex = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\UI\Arrow"));
            cursorOrigins.Add(CursorType.Arrow, Vector2.Zero);

            cursorTextures.Add(CursorType.Reticle, tex = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\UI\Reticle"));
            // The reticle pivots on its centre so rotation spins it in place, while the arrow
            // keeps a zero origin at its top-left corner.
            cursorOrigins.Add(CursorType.Reticle, new Vector2(tex.Width / 2, tex.Height / 2));
        }

        #endregion

        #region Public Members

        public CursorType CursorType
        {
            get { return mCursorType; }
            set { mCursorType = value; }
        }

        /// <summary>
        /// Occurs when an input is signaled.
        /// </summary>
        /// <param name="type">Type of the input.</param>
        /// <param name="source">The source of the input.</param>
        public void InputController_DiscreteInputPressed(InputType type, InputSource source)
        {
            if (CursorType != CursorType.Arrow || source != InputSource.MOUSE || type != InputType.LEFT_BUTTON)
                return;

            // Steps of 0.20 radians give 32 directions (0 to 6.2), each particle moving outward at
            // speed 2.
            for (float f = 0f; f < MathHelper.TwoPi; f += 0.20f)
            {
                mParticlesEngine.Add(new TrailParticle2D(mPrevMousePos, 2f * new Vector2(GameEngine.Cos(f), GameEngine.Sin(f)),
                                            Color.White,
                                            15, 0.04f));
            }
        }

        public void Update()
        {
            if (CursorType != CursorType.Arrow)
                return;

            // Random offsets scatter particles a few pixels around the mouse with slight drift,
            // use light colours with each channel from 128 up, and vary life and size.
            for (int i = 0; i < 3; i++)
            {
                mParticlesEngine.Add(new TrailParticle2D(mPrevMousePos + new Vector2(RandomHelper.Random(-500, 501) / 100f, RandomHelper.Random(-500, 501) / 100f),
                                          new Vector2(RandomHelper.Random(-500, 501) / 1000f, RandomHelper.Random(-500, 501) / 1000f),
                                          new Color((byte)RandomHelper.Random(128, 256), (byte)RandomHelper.Random(128, 256), (byte)RandomHelper.Random(128, 256)),
                                          RandomHelper.Random(10, 30),
                                          RandomHelper.Random(100, 200) / 5000f));
            }
            mPrevMousePos = InputController.MousePos;

            mParticlesEngine.Update();
        }

        public void Draw()
        {
            if (CursorType == CursorType.None)
                return;

            UIEngine.Begin(SpriteBlendMode.Additive);
            // If any asset load has failed, Arrow mode falls back to the texture branch instead of
            // particles.
            if (CursorType == CursorType.Arrow && !AssetLoader.AssetLoadFailedAtLeastOnce)
            {
                mParticlesEngine.Draw();
            }
            else
            {
                // Turns 0.01 radians per Draw, and the modulo keeps the angle within one turn.
                mRotation = (mRotation + 0.01f) % MathHelper.TwoPi;

                UIEngine.DrawTexture(cursorTextures[CursorType], InputController.MousePos, Color.White,
                        mRotation, cursorOrigins[CursorType], 1f);
            }
            UIEngine.End();
        }

        #endregion
    }
}
