/*
 * Renders the dimension core: two glow particles registered with the world particle engine, and a
 * random set of lens flares drawn in screen space along the line from the core through the screen
 * centre. Draw makes the glows flicker from the energy ratio and hides them during shifts or at
 * full energy. When the core is off screen, Draw shows a ray pointing at it and sends the flares
 * into a shrink. Update runs the fade state machine that scales flare alpha through
 * mTimeOffsetScale. Dimension shift notifications clear the flares and fade out, then regenerate
 * the flares and reapply the energy ratio.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Alnetix.UI;
using Alnetix.World.Particles;
using Inputs;

namespace Alnetix.World {
    class DimensionCore : IShiftDimensionListener{
        private enum BrinkState { On,Off,Brink };
        private enum FadeState { FadeIn, FadeOut, Normal, Glow, Shrink, Invisible };

        /// <summary>
        /// An immutable description of one lens flare, set once by GenerateFlares and read each
        /// Draw.
        /// </summary>
        struct Flare {
            float mTimeOffset;
            float mScale;
            Color mColor;
            int mTextureID;

            public Flare(float timeOffset, float scale, Color color, int textureID) {
                this.mTimeOffset = timeOffset;
                this.mScale = scale;
                this.mColor = color;
                this.mTextureID = textureID;
            }

            public float TimeOffset {
                get { return mTimeOffset; }
            }

            public float Scale {
                get { return mScale; }
            }

            public Color Color {
                get { return mColor; }
            }

            public int TextureID {
                get { return mTextureID; }
            }
        }

        const float DIMENSION_CORE_SIZE_1=200f;
        const float DIMENSION_CORE_SIZE_2 = 300f;
        const int FLARE_TYPES=3;

        DimensionCoreParticle mDimensionCore1;
        DimensionCoreParticle mDimensionCore2;

        Texture2D mShinyRayTexture;
        Texture2D[] mFlareTextures=new Texture2D[FLARE_TYPES];
        

        /// <summary>
        /// Starting in Glow means the flares grow in from zero alpha when the core is first shown.
        /// </summary>
        FadeState mFadeState=FadeState.Glow;
        Flare[] mFlares;
        
        Vector2[] flareTextureCenters;
        Vector2 rotOffset;

        BrinkState mBrinkState;
        int mBrinkStateTimer;
        int mBrinkTimer;

        /// <summary>
        /// The number of Draw calls that scales the flicker timers. SetEnergyRatio recomputes it.
        /// </summary>
        int mBrinkingRate=1000;        
        float mEnergyRatio;
        /// <summary>
        /// Multiplies flare alpha. Glow raises it by 0.1 per Update to 1, FadeOut lowers it by 0.1,
        /// Shrink lowers it by 0.03, and Invisible pins it at 0.
        /// </summary>
        float mTimeOffsetScale;
        int mWaitTimer;

        public DimensionCore() {

            flareTextureCenters = new Vector2[FLARE_TYPES];
            
            for (int i = 0; i < FLARE_TYPES; i++) {

                // Adding i to an enum member and concatenating it names consecutive ParticleType
                // members starting at Flare1, so the three flare textures follow that enum's
                // order.
                mFlareTextures[i] = AssetLoader.LoadTexture2D(GameWorld.ContentManager, @"Textures\Particles\" + (Alnetix.World.Particles.ParticleType.Flare1 + i));
                // Half the texture size is used as the draw origin, so each flare is centred on
                // its computed position.
                flareTextureCenters[i] = new Vector2(mFlareTextures[i].Width, mFlareTextures[i].Height) / 2;
            }

            mShinyRayTexture = AssetLoader.LoadTexture2D(GameWorld.ContentManager, @"Textures\Particles\Glow1");
            rotOffset = new Vector2(mShinyRayTexture.Width / 2 - 50, mShinyRayTexture.Height / 2);

            ParticlesEngine particlesEngine = GameWorld.ParticlesEngine;

            this.mDimensionCore1 = particlesEngine.AddDimensionCoreParticle(ParticleType.Glow1, DIMENSION_CORE_SIZE_1, (0.004f), (0f));

            this.mDimensionCore2 = particlesEngine.AddDimensionCoreParticle(ParticleType.Glow2, DIMENSION_CORE_SIZE_2, (-0.008f), (0.03f));

            GenerateFlares();
        }

        public float CoreSize {
            get { return this.mDimensionCore1.OriginalSize; }
        }        

        public void SetEnergyRatio(float energyRatio) {
            this.mEnergyRatio = energyRatio;
            // Full energy gives a rate of 0; otherwise the rate is (1 - ratio) * 200 with a floor
            // of 3. A ratio of 0.5 gives 100.
            mBrinkingRate = energyRatio == 1f ? 0 : (int)Math.Max(3, (1f - energyRatio) * 200);
            this.mFadeState = FadeState.Normal;
        }

        void GenerateFlares() {
            // Picks a new random flare count; each flare's offset, scale, colour and texture is
            // also random.
            this.mFlares = new Flare[RandomHelper.Random(5, 15)];

            for (int i = 0; i < mFlares.Length; i++) {

                // The offset lies between -2 and 3 along the core-to-centre line: 0 is on the core
                // and 1 is the screen centre. The scale lies between 0.05 and 3.
                mFlares[i] = new Flare(RandomHelper.Random(-2000, 3000) / 1000f,
                    RandomHelper.Random(50, 3000) / 1000f,
                    new Color((byte)RandomHelper.Random(256), 
                              (byte)RandomHelper.Random(256), 
                              (byte)RandomHelper.Random(256)), 
                              RandomHelper.Random(FLARE_TYPES));


            }
        }
        
        public  void BeginShiftDimension() {
            this.mFadeState = FadeState.FadeOut;
            // An empty array makes the flare loop in Draw draw nothing until EndShiftDimension
            // regenerates it.
            this.mFlares = new Flare[0];
        }

        public  void EndShiftDimension() {
            GenerateFlares();
            this.mFadeState = FadeState.FadeIn;

            // SetEnergyRatio sets the state to Normal, replacing the FadeIn assigned just above in
            // this same call.
            SetEnergyRatio(GameWorld.Dimension.NewEnergyRatio);
        }

        public  void Update() {           

            switch (mFadeState) {

                //when fading out, decrease the time offset scale
                case FadeState.FadeOut:
                    this.mTimeOffsetScale = Math.Max(this.mTimeOffsetScale - 0.1f, 0f);
                    break;

                    //when glowing, increase the time offset scale and fall to normal
                    //when the offset scale hits 1
                case FadeState.Glow:
                    this.mTimeOffsetScale = Math.Min(this.mTimeOffsetScale + 0.1f, 1f);
                    if (this.mTimeOffsetScale >= 1f) {
                        this.mFadeState = FadeState.Normal;
                        this.mWaitTimer = 100;
                    }
                    break;

                    //when shrinking, slowly shrink over time to a point
                case FadeState.Shrink:
                    this.mTimeOffsetScale = Math.Max(this.mTimeOffsetScale - 0.03f, 0f);
                    if (this.mTimeOffsetScale <= 0f) {
                        this.mFadeState = FadeState.Invisible;
                    }
                    break;

                    //when invisible, the time offset scale stays at 0, meaning,
                    //the flares will not show
                case FadeState.Invisible:
                    this.mTimeOffsetScale = 0f;
                    break;

                case FadeState.FadeIn:
                    break;

                    //otherwise, wait for the wait timer before shrinking
                default:

                    // The check uses the value before the decrement. A timer of 100 switches to
                    // Shrink on the 102nd Normal update and leaves the timer at -2, so an in-range
                    // Invisible core does not regrow flares until an off-screen visit sets the
                    // timer to 1.
                    if ((mWaitTimer--) < 0) {
                        this.mFadeState = FadeState.Shrink;
                    }
                    break;
            }

            

        }

        /// <summary>
        /// Called once per Draw, so all its timers count Draw calls. When the state timer expires,
        /// it picks On, Off or Brink with a duration of 2.5 to 5 times the rate. On is scaled by (1
        /// - ratio); Off and Brink are scaled by the ratio. At rate 100 and ratio 0.5, every state
        /// lasts 125 to 250 calls.
        /// </summary>
        void BrinkingTransition() {

            if (mBrinkStateTimer <= 0) {

                mBrinkState = (BrinkState)RandomHelper.Random(3);

                mBrinkStateTimer = RandomHelper.Random(mBrinkingRate * 5 / 2, mBrinkingRate * 5);

                switch (mBrinkState) {
                    case BrinkState.On:
                        mBrinkStateTimer = (int)(mBrinkStateTimer * (1f - mEnergyRatio));
                        break;
                    case BrinkState.Off:
                        mBrinkStateTimer = (int)(mBrinkStateTimer * mEnergyRatio);
                        break;
                    case BrinkState.Brink:
                        mBrinkStateTimer = (int)(mBrinkStateTimer * mEnergyRatio);
                        break;
                }
            }
            else {
                this.mBrinkStateTimer--;
            }
            

            

            switch (mBrinkState) {
                case BrinkState.On:
                    this.mDimensionCore1.Alpha = this.mDimensionCore2.Alpha = 255;
                    break;
                case BrinkState.Off:
                    this.mDimensionCore1.Alpha = this.mDimensionCore2.Alpha = 0;
                    break;
                case BrinkState.Brink:
                    // In Brink, the glows stay visible while the brink timer counts down, then
                    // vanish for one call and restart the timer at rate/2 to rate. At rate 100,
                    // they blink off once every 50 to 100 calls.
                    if (mBrinkTimer <= 0) {
                        mBrinkTimer = RandomHelper.Random(mBrinkingRate / 2, mBrinkingRate);
                        this.mDimensionCore1.Alpha = this.mDimensionCore2.Alpha = 0;
                    }
                    else {
                        this.mBrinkTimer--;
                        this.mDimensionCore1.Alpha = this.mDimensionCore2.Alpha = 255;
                    }
                    break;
            }
        }

        
        public  void Draw() {

            // During shifts or at full energy, both glows are hidden and no flicker, ray or flares
            // are processed.
            if (mFadeState == FadeState.FadeIn ||
                mFadeState == FadeState.FadeOut ||
                GameWorld.Dimension.EnergyRatio == 1f) {

                this.mDimensionCore1.Alpha = 0;
                this.mDimensionCore2.Alpha = 0;
                return;
            }

            BrinkingTransition();

            //if the core is not showing, there is no reason to process any of the following code
            if (mDimensionCore1.Alpha==0) {
                return;
            }

            Vector3 playerPos = GameWorld.Player.PlayerObject.Position;
            
           

            float distance = playerPos.Length();
            // Beyond 900 units from the origin, the core is placed 900 units from the player
            // toward the origin; a player at (1500, 0, 0) puts it at (600, 0, 0). Otherwise it
            // sits at the origin.
            Vector3 pos = (distance > 900f) ? playerPos - (playerPos / distance) * (900f) : Vector3.Zero;



            bool inRange;
            int depth;
            Vector2 dimensionCorePos = GameWorld.Camera.GetScreenPos(pos,false,out inRange,out depth);

            if (!inRange) {

                // The ray is drawn at the screen position shifted by half the viewport and rotated
                // by the angle atan2(-Y, X) of the returned coordinates.
                Vector2 arrowPos = new Vector2(dimensionCorePos.X + UIEngine.ViewportWidthOverTwoF, UIEngine.ViewportHeightOverTwoF - dimensionCorePos.Y);
                float rot = (float)Math.Atan2(-dimensionCorePos.Y, dimensionCorePos.X);

                UIEngine.Begin(SpriteBlendMode.Additive);
                UIEngine.DrawTexture(mShinyRayTexture, arrowPos, Color.White, rot, rotOffset, 2f);
                UIEngine.End();

                // Leaving view starts a shrink and sets the wait timer to 1. The branch below uses
                // that timer to regrow the flares once the core is back in range.
                if (mFadeState != FadeState.Invisible) {
                    mFadeState = FadeState.Shrink;
                    this.mWaitTimer = 1;
                }
            }
            else if (this.mFadeState == FadeState.Invisible && mWaitTimer > 0) {
                this.mFadeState = FadeState.Glow;
                this.GenerateFlares();
            }

            //do not draw the core if it is not visible
            if (distance > 1000) {
                return;                
            }

            

           
            Vector2 mid = new Vector2(dimensionCorePos.X, dimensionCorePos.Y);
            Vector2 toCenter = InputController.ScreenCenter - mid;

            UIEngine.Begin(SpriteBlendMode.Additive);

            Vector2 flarePos;
            Texture2D flareTexture;

            foreach (Flare flare in mFlares) {
                flarePos = mid + flare.TimeOffset * toCenter;
                flareTexture = mFlareTextures[flare.TextureID];

                // Alpha is mTimeOffsetScale times the distance falloff. At distance 400 with full
                // scale, that is 1 * (1000 - 400) / 1000 = 0.6.
                UIEngine.DrawTexture(flareTexture,
                    flarePos,
                    new Color(flare.Color, this.mTimeOffsetScale * MathHelper.Clamp((1000f - distance) / 1000f, 0f, 1f)),
                    0f,
                    this.flareTextureCenters[flare.TextureID],
                    flare.Scale);
            }

            UIEngine.End();
        }
    }
}
