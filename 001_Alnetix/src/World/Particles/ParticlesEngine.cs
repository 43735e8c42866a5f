using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Alnetix.Graphics;
using Alnetix.World.Clusters;
using Alnetix.World.GameObjects;
using Alnetix.World.GameObjects.Weapons;

namespace Alnetix.World.Particles
{
    /// <summary>
    /// Handles creation, destruction, updating, and drawing of particles
    /// </summary>
    class ParticlesEngine : IShiftDimensionListener
    {
        // name of directory where particle textures are found
        const string PARTICLES_DIRECTORY = @"Textures\Particles\";

        // type of the particle type enumeration
        static readonly Type gTypeOfParticleType = typeof(ParticleType);

        // map of ParticleType to its texture
        static Dictionary<ParticleType, Texture2D> gParticlesTextureMap = new Dictionary<ParticleType, Texture2D>();

        // vertex declarations
        static VertexDeclaration gBasicVertexDeclaration;
        static VertexDeclaration gDynamicVertexDeclaration;
        static VertexDeclaration gBillboardVertexDeclaration;

        // current loop time
        int mTime;

        // map of ParticleType to BillboardParticlesManager
        // cloud type particles are mapped to the same instance of a billboard manager
        // (Dictionary<ParticleType, BillboardParticlesManager>[])
        Dictionary<ParticleType, BillboardParticlesManager>[] mBillboardManagerMap = new Dictionary<ParticleType, BillboardParticlesManager>[Enum.GetValues(typeof(ParticleType)).Length];

        // map of ParticleType to BasicParticlesManager
        // (Dictionary<ParticleType, BasicParticlesManager>)
        Dictionary<ParticleType, BasicParticlesManager> mBasicParticlesManager = new Dictionary<ParticleType, BasicParticlesManager>();

        // map of DynamicParticleType to DynamicParticlesManager
        // (Dictionary<DynamicParticleType, DynamicParticlesManager>)
        Dictionary<DynamicParticleType, DynamicParticlesManager> mDynamicParticlesManager = new Dictionary<DynamicParticleType, DynamicParticlesManager>();

        // map of ParticleType to BillboardParticlesManager
        // (Dictionary<ParticleType, BillboardParticlesManager>)
        Dictionary<ParticleType, BillboardParticlesManager> mBillboardParticlesManager = new Dictionary<ParticleType, BillboardParticlesManager>();

        // managers for non-additive particles
        Dictionary<ParticleType, BillboardParticlesManager> mNonAdditiveParticlesManager = new Dictionary<ParticleType, BillboardParticlesManager>();

        // managers for cloud type particles
        Dictionary<ParticleType, BillboardParticlesManager> mCloudParticlesManager = new Dictionary<ParticleType, BillboardParticlesManager>();

        // cloud color being lerped to
        Vector3 mNewCloudColor = Vector3.Zero;

        /// <summary>
        /// Constructor
        /// </summary>
        public ParticlesEngine()
        {
            // map cloud types to cloud particle manager, nearly all else to the other map
            for (int i = 0; i < mBillboardManagerMap.Length; i++)
            {
                // Indexes follow the numeric ParticleType values: 2 to 11 are clouds, 25 to 34 are
                // non-additive billboards, and everything else goes to additive billboards.
                // Reordering the enum changes which map and which draw pass a type gets.
                if (i >= (int)ParticleType.Cloud1 && i <= (int)ParticleType.Cloud10)
                    mBillboardManagerMap[i] = mCloudParticlesManager;
                else if (i >= (int)ParticleType.NonAdditive1 && i <= (int)ParticleType.NonAdditiveAnimated4)
                    mBillboardManagerMap[i] = mNonAdditiveParticlesManager;
                else
                    mBillboardManagerMap[i] = mBillboardParticlesManager;
            }
        }

        #region Static Methods

        /// <summary>
        /// Static initialization
        /// </summary>
        public static void Initialize()
        {
            // load particle textures
            foreach (ParticleType type in Enum.GetValues(gTypeOfParticleType))
                gParticlesTextureMap.Add(type, AssetLoader.LoadTexture2D(GameEngine.ContentManager, PARTICLES_DIRECTORY + type.ToString()));

            // create vertex declarations
            gBasicVertexDeclaration = new VertexDeclaration(GameEngine.Graphics, VertexPointSprite.VertexElements);
            // Each layout must match the vertex struct its managers fill: point sprites, dynamic
            // point sprites and billboards.
            gDynamicVertexDeclaration = new VertexDeclaration(GameEngine.Graphics, VertexDynamicPointSprite.VertexElements);
            gBillboardVertexDeclaration = new VertexDeclaration(GameEngine.Graphics, VertexBillboard.VertexElements);
        }

        /// <summary>
        /// Static dispose
        /// </summary>
        public static void Uninitialize()
        {
            // Clearing the map lets Initialize run again; its Dictionary.Add would throw on a
            // duplicate type otherwise.
            gParticlesTextureMap.Clear();
            gBasicVertexDeclaration.Dispose();
            gDynamicVertexDeclaration.Dispose();
            gBillboardVertexDeclaration.Dispose();
        }

        /// <summary>
        /// Set this to lerp cloud color
        /// </summary>
        public Color NewCloudColor
        {
            get { return new Color(mNewCloudColor); }
            set
            {
                // While the stored target is zero, as before the first assignment, the color is
                // applied at once. Later values are only stored and reached gradually by the lerp
                // in Update.
                if (mNewCloudColor == Vector3.Zero)
                {
                    EffectsFactory.BillboardEffect.CloudColor = value.ToVector3();
                }

                mNewCloudColor = value.ToVector3();
            }
        }

        /// <summary>
        /// Create a particle manager based on its type
        /// </summary>
        public static BasicParticlesManager CreateBasicParticlesManager(ParticleType particleType)
        {
            // Throws KeyNotFoundException if Initialize has not loaded the textures yet.
            return new BasicParticlesManager(gParticlesTextureMap[particleType], particleType);
        }

        /// <summary>
        /// Create a particle manager based on its type
        /// </summary>
        public static DynamicParticlesManager CreateDynamicParticlesManager(DynamicParticleType particleType)
        {
            // Every dynamic particle type shares the Charge1 texture, whatever particleType is.
            return new DynamicParticlesManager(gParticlesTextureMap[ParticleType.Charge1], particleType);
        }

        /// <summary>
        /// Create a particle manager based on its type
        /// </summary>
        public static BillboardParticlesManager CreateBillboardParticlesManager(ParticleType particleType)
        {
            return new BillboardParticlesManager(gParticlesTextureMap[particleType], particleType);
        }
           
        /// <summary>
        /// Prepare the GPU to draw basic particles
        /// </summary>
        public static void LoadBasicVertexDeclaration()
        {
            // Basic and dynamic particles first select their effect mode, then bind the vertex
            // layout matching their vertex struct.
            EffectsFactory.ParticleEffect.DrawBasicParticles();
            GameEngine.Graphics.VertexDeclaration = gBasicVertexDeclaration;
        }

        /// <summary>
        /// Prepare the GPU to draw dynamic particles
        /// </summary>
        public static void LoadDynamicVertexDeclaration()
        {
            EffectsFactory.ParticleEffect.DrawDynamicParticles();
            GameEngine.Graphics.VertexDeclaration = gDynamicVertexDeclaration;
        }

        /// <summary>
        /// Prepare the GPU to draw billboard particles
        /// </summary>
        public static void LoadBillboardVertexDeclaration()
        {
            GameEngine.Graphics.VertexDeclaration = gBillboardVertexDeclaration;
        }
        #endregion

        #region Add Particle Methods

        /// <summary>
        /// Adds a BasicParticle to the particle set
        /// </summary>
        /// <param name="type">The type of particle being added</param>
        /// <param name="particle">The particle being added</param>
        public void Add(ParticleType type, BasicParticle particle)
        {
            // Managers are created lazily on the first particle of each type and kept afterwards,
            // even once empty.
            if (!mBasicParticlesManager.ContainsKey(type))
                mBasicParticlesManager.Add(type, CreateBasicParticlesManager(type));
            mBasicParticlesManager[type].Add(particle);
        }

        /// <summary>
        /// Adds a DynamicParticle to the particle set
        /// </summary>
        /// <param name="particle">The particle being added</param>
        public void Add(DynamicParticle particle)
        {
            DynamicParticleType type = particle.DynamicParticleType;
            // Managers are keyed by the particle's own DynamicParticleType, not by a ParticleType.
            if (!mDynamicParticlesManager.ContainsKey(type))
                mDynamicParticlesManager.Add(type, CreateDynamicParticlesManager(type));
            mDynamicParticlesManager[type].Add(particle);
        }

        /// <summary>
        /// Adds a BillboardParticle to the particle set
        /// </summary>
        /// <param name="type">The type of particles being added</param>
        /// <param name="particle">The particle being added</param>
        public void Add(ParticleType type, BillboardParticle particle)
        {
            // Indexed by the enum's integer value, so ParticleType values must run from 0 without
            // gaps, or this throws IndexOutOfRangeException. Several types share one dictionary,
            // but it is keyed by type, so each type still gets its own manager and texture.
            Dictionary<ParticleType, BillboardParticlesManager> managerMap = mBillboardManagerMap[(int)type];
            if (!managerMap.ContainsKey(type))
                managerMap.Add(type, CreateBillboardParticlesManager(type));
            managerMap[type].Add(particle);
        }

        /// <summary>
        /// Adds a new ChargeParticle to the particle set of life type specified
        /// </summary>
        /// <param name="pos">The starting position of the particle</param>
        /// <param name="color">The color of the trail particle</param>
        /// <param name="size">The size of the particle</param>
        /// <param name="life">The remaining life of the particle</param>
        /// <returns>The new ChargeParticle created</returns>
        public ChargeParticle AddTrailParticle(Vector3 pos, Color color, float size, float life)
        {
            // With maxLife equal to life, the particle begins at its maximum life.
            return AddTrailParticle(pos, color, size, life, life);
        }

        /// <summary>
        /// Adds a new ChargeParticle to the particle set of life type specified
        /// </summary>
        /// <param name="pos">The starting position of the particle</param>
        /// <param name="color">The color of the trail particle</param>
        /// <param name="size">The size of the particle</param>
        /// <param name="life">The remaining life of the particle</param>
        /// <param name="maxLife">The maximum life value which scales the particle size</param>
        /// <returns>The new ChargeParticle created</returns>
        public ChargeParticle AddTrailParticle(Vector3 pos, Color color, float size, float life, float maxLife)
        {
            ChargeParticle particle = new ChargeParticle(pos, color, size, life, maxLife);
            Add(ParticleType.Trail1, particle);
            return particle;
        }

        /// <summary>
        /// Adds a new CloudParticle to the particle set
        /// </summary>
        /// <param name="pos">Position of the particle</param>
        /// <param name="size">Size of the SpriteBillboard</param>
        /// <returns>The new Cloud Particle created</returns>
        public CloudParticle AddCloudParticle(Vector3 pos, float size, bool inGameCloud)
        {
           // The cloud type is picked at random per particle. It must stay within the range 2 to
           // 11 that the constructor maps to the cloud manager, or the particle joins another map
           // and draw pass.
           ParticleType cloudType = (ParticleType)RandomHelper.Random(2, 12);
           CloudParticle particle = new CloudParticle(pos, size, inGameCloud);
           Add(cloudType, particle);
           return particle;
        }

        /// <summary>
        /// Adds a new EnergyParticle to the particle set
        /// </summary>
        /// <param name="pos">Initial position of the particle</param>
        /// <param name="vel">Initial velocity of the particle</param>
        /// <returns>The new Energy Particle created</returns>
        public EnergyParticle AddEnergyParticle(Vector3 pos, Vector3 vel)
        {
           EnergyParticle particle = new EnergyParticle(pos, vel);
           Add(ParticleType.Energy1, particle);
           return particle;
        }

        /// <summary>
        /// Adds a new BondParticle to the particle set
        /// </summary>
        /// <param name="controller">The controller the bond particle is attached to</param>
        /// <param name="cluster">The cluster the bond particle is attached to</param>
        /// <param name="offset">The offset of the particle from the middle of the bond</param>
        /// <param name="color">The color of the bond particle</param>
        /// <returns>The new bond particle created</returns>
        public BondParticle AddBondParticle(ControllerObject controller, AtomCluster cluster, float offset, Color color)
        {
            BondParticle particle = new BondParticle(controller, cluster, offset, color);
            Add(particle);
            return particle;
        }

        /// <summary>
        /// Adds a new ChargeUpParticle to the particle set
        /// </summary>
        /// <param name="controller">The controllerObject that the particle is attached to</param>
        /// <param name="color">The color of the particle</param>
        /// <param name="size">The size of the particle</param>
        /// <param name="offset">The offset position of the particle from the core controller</param>
        /// <param name="lifeOffset">The time difference between the current time and the start of the particle's life</param>
        /// <param name="life">The remaining life of the particle</param>
        /// <returns>The new ChargeUpParticle which is created</returns>
        public ChargeUpParticle AddChargeUpParticle(ControllerObject controller, Color color, float size, Vector3 offset, float lifeOffset, float life)
        {
            ChargeUpParticle particle = new ChargeUpParticle(controller, color, size, offset, lifeOffset, life);
            Add(particle);
            return particle;
        }

        /// <summary>
        /// Adds a new DestinationParticle type to the particle set
        /// </summary>
        /// <param name="controller">The destination controller that the particle is following</param>
        /// <returns>The new destination particle created</returns>
        public DestinationParticle AddDestinationParticle(ControllerObject controller)
        {
            DestinationParticle particle = new DestinationParticle(controller);
            Add(ParticleType.Destination1, particle);
            return particle;
        }

        /// <summary>
        /// Adds a new ExplosionParticle to the particle set
        /// </summary>
        /// <param name="position">The position of the particle</param>
        /// <param name="size">The size of the particle</param>
        /// <returns>The new ExplosionParticle which was created</returns>
        public ExplosionParticle AddExplosionParticle(Vector3 position, float size)
        {
            ExplosionParticle particle = new ExplosionParticle(position, size);
            // A random type from this range is chosen per particle, so explosions mix the textures
            // of several types.
            Add((ParticleType)RandomHelper.Random(14, 20), particle);
            return particle;
        }

        /// <summary>
        /// Adds a new TrailingBulletParticle to the particle set
        /// </summary>
        /// <param name="bullet">The bullet being followed by the particle</param>
        /// <param name="offset">The offset off the bullet</param>
        /// <param name="color">The color of the particle</param>
        /// <param name="size">The size of the particle</param>
        /// <returns>The trailing bullet particle created</returns>
        public TrailingBulletParticle AddTrailingBulletParticle(Bullet bullet, float offset, Color color, float size)
        {
            TrailingBulletParticle particle = new TrailingBulletParticle(bullet, offset, color, size);
            Add(particle);
            return particle;
        }

        /// <summary>
        /// Adds a new TinyExplosionParticle to the particle set
        /// </summary>
        /// <param name="controllerObj">The ControllerObject the particle is in relation to</param>
        /// <param name="offset">The offset of this particle from the given ControllerObject</param>
        /// <param name="size">The size of this particle</param>
        /// <returns>The new TinyExplosionParticle created</returns>
        public TinyExplosionParticle AddTinyExplosionParticle(ControllerObject controllerObj, Vector3 offset, float size)
        {
            TinyExplosionParticle particle = new TinyExplosionParticle(controllerObj, offset, size);
            // Uses the same random type range as AddExplosionParticle.
            Add((ParticleType)RandomHelper.Random(14, 20), particle);
            return particle;
        }

        /// <summary>
        /// Adds a new DimensionCoreParticle to the particle set
        /// </summary>
        public DimensionCoreParticle AddDimensionCoreParticle(ParticleType particleType, float size, float rotationSpeed, float scalingSpeed)
        {
            DimensionCoreParticle particle = new DimensionCoreParticle(size, rotationSpeed, scalingSpeed);
            Add(particleType, particle);
            return particle;
        }
        #endregion

        #region Update & Dispose
        /// <summary>
        /// Removes all particles
        /// </summary>
        public void Clear()
        {
            // iterate through each basic particle manager
            foreach (BasicParticlesManager manager in mBasicParticlesManager.Values)
            {
                // Only particles are removed; managers and their maps stay for reuse.
                manager.Clear();
            }

            // iterate through each dynamic particle manager
            foreach (DynamicParticlesManager manager in mDynamicParticlesManager.Values)
            {
                manager.Clear();
            }

            // iterate through each billboard particle manager
            foreach (BillboardParticlesManager manager in mBillboardParticlesManager.Values)
            {
                manager.Clear();
            }

            // iterate through each cloud manager
            foreach (BillboardParticlesManager manager in mCloudParticlesManager.Values)
            {
                manager.Clear();
            }

            // iterate through each non additive manager
            foreach (BillboardParticlesManager manager in mNonAdditiveParticlesManager.Values)
            {
                manager.Clear();
            }
        }

        /// <summary>
        /// Disposes of all resources used by this particle engine
        /// </summary>
        public void Dispose()
        {
            // iterate through each basic particle manger
            foreach (BasicParticlesManager manager in mBasicParticlesManager.Values)
            {
                manager.Dispose();
            }

            // iterate through each dynamic particle manager
            foreach (DynamicParticlesManager manager in mDynamicParticlesManager.Values)
            {
                manager.Dispose();
            }

            // iterate through each billboard particle manager
            foreach (BillboardParticlesManager manager in mBillboardParticlesManager.Values)
            {
                manager.Dispose();
            }

            // iterate through each cloud manager
            foreach (BillboardParticlesManager manager in mCloudParticlesManager.Values)
            {
                manager.Dispose();
            }

            // iterate through each non additive manager
            foreach (BillboardParticlesManager manager in mNonAdditiveParticlesManager.Values)
            {
                manager.Dispose();
            }

            // After Dispose the maps are null, so any later Add, Update, Draw, Clear or shift call
            // throws NullReferenceException.
            mBasicParticlesManager = null;
            mDynamicParticlesManager = null;
            mBillboardParticlesManager = null;
            mCloudParticlesManager = null;
            mNonAdditiveParticlesManager = null;
        }

        /// <summary>
        /// Performs necessary accounting for dimension shifting
        /// </summary>
        public void BeginShiftDimension()
        {
            // Cloud color changing occurs here
            NewCloudColor = GameWorld.Dimension.DimensionColor;

            // iterate through each basic particle
            foreach (BasicParticlesManager manager in mBasicParticlesManager.Values)
            {
                manager.BeginShiftDimension();
            }

            // iterate through each dynamic particle manager
            foreach (DynamicParticlesManager manager in mDynamicParticlesManager.Values)
            {
                manager.BeginShiftDimension();
            }

            // iterate through each billboard particle manager
            foreach (BillboardParticlesManager manager in mBillboardParticlesManager.Values)
            {
                manager.BeginShiftDimension();
            }

            // iterate through each cloud particle manager
            foreach (BillboardParticlesManager manager in mCloudParticlesManager.Values)
            {
                manager.BeginShiftDimension();
            }

            // iterate through each non additive particle manager
            foreach (BillboardParticlesManager manager in mNonAdditiveParticlesManager.Values)
            {
                manager.BeginShiftDimension();
            }
        }

        /// <summary>
        /// Performs necessary accounting in response to the completion of a dimension shift
        /// </summary>
        public void EndShiftDimension()
        {
            // iterate through each basic particle manager
            foreach (BasicParticlesManager manager in mBasicParticlesManager.Values)
            {
                manager.EndShiftDimension();
            }

            // iterate through each dynamic particle manager
            foreach (DynamicParticlesManager manager in mDynamicParticlesManager.Values)
            {
                manager.EndShiftDimension();
            }

            // iterate through each billboard particle manager
            foreach (BillboardParticlesManager manager in mBillboardParticlesManager.Values)
            {
                manager.EndShiftDimension();
            }

            // iterate through each cloud particle manager
            foreach (BillboardParticlesManager manager in mCloudParticlesManager.Values)
            {
                manager.EndShiftDimension();
            }

            // iterate through each non additive particle manager
            foreach (BillboardParticlesManager manager in mNonAdditiveParticlesManager.Values)
            {
                manager.EndShiftDimension();
            }
        }

        /// <summary>
        /// Loop once through each particle manager and update all particles
        /// </summary>
        public void Update()
        {
            // Particle time wraps within 0 to 359; after 359 the next value is 0.
            mTime = (mTime + 1) % 360;
            EffectsFactory.ParticleEffect.Time = mTime;
            EffectsFactory.BillboardEffect.Time++;
            // Each Update closes 2% of the remaining gap to the target color, so the gap halves in
            // about 34 updates (0.98^34 ≈ 0.50).
            EffectsFactory.BillboardEffect.CloudColor = Vector3.Lerp(EffectsFactory.BillboardEffect.CloudColor, mNewCloudColor, 0.02f);

            // iterate through each basic particle
            foreach (BasicParticlesManager manager in mBasicParticlesManager.Values)
            {
                manager.Update();
            }

            // iterate through each dynamic particle manager
            foreach (DynamicParticlesManager manager in mDynamicParticlesManager.Values)
            {
                manager.Update();
            }

            // iterate through each billboard particle manager
            foreach (BillboardParticlesManager manager in mBillboardParticlesManager.Values)
            {
                manager.Update();
            }

            // iterate through each cloud particle manager
            foreach (BillboardParticlesManager manager in mCloudParticlesManager.Values)
            {
                manager.Update();
            }

            // iterate through each non additive particle manager
            foreach (BillboardParticlesManager manager in mNonAdditiveParticlesManager.Values)
            {
                manager.Update();
            }
        }
        #endregion

        #region Particle Drawing
        /// <summary>
        /// Prepare the GPU for drawing particles
        /// </summary>
        public static void BeginDraw()
        {
            RenderState state = GameEngine.Graphics.RenderState;
            // SourceAlpha with One adds each particle's color onto what is behind it. Depth writes
            // are off so overlapping particles don't hide one another.
            state.PointSpriteEnable = true;
            state.AlphaBlendEnable = true;
            state.SourceBlend = Blend.SourceAlpha;
            state.DestinationBlend = Blend.One;
            state.DepthBufferWriteEnable = false;
        }

        /// <summary>
        /// Return the GPU to it's previous state
        /// </summary>
        public static void EndDraw()
        {
            RenderState state = GameEngine.Graphics.RenderState;
            // Restores state for whatever is drawn next. DestinationBlend returns to One because
            // Draw switches it to InverseSourceAlpha.
            state.DepthBufferWriteEnable = true;
            state.DestinationBlend = Blend.One;
            state.AlphaBlendEnable = false;
            state.PointSpriteEnable = false;
        }

        /// <summary>
        /// Draws currently active particles to screen
        /// </summary>
        public void Draw()
        {
            // Particles are given in world coordinates, so the model view-projection serves
            // directly as their world-view-projection.
            EffectsFactory.ParticleEffect.WorldViewProjection = EffectsFactory.ModelEffect.ViewProjection;
            EffectsFactory.BillboardEffect.ViewProjection = EffectsFactory.ModelEffect.ViewProjection;

            // A blend change applies to every pass drawn after it, which fixes the order below:
            // additive basic, dynamic and billboard particles first, then clouds, then
            // non-additive particles.
            BeginDraw();

            // load basic vertex declarations
            LoadBasicVertexDeclaration();
            DrawParticleManagers(mBasicParticlesManager.Values);

            // load dynamic vertex declarations
            LoadDynamicVertexDeclaration();
            DrawParticleManagers(mDynamicParticlesManager.Values);

            // load billboard vertex declarations
            LoadBillboardVertexDeclaration();
            DrawParticleManagers(mBillboardParticlesManager.Values);

            // clouds that are drawn in game
            if (GameWorld.IsInitialized && GameWorld.Dimension.EnergyRatio == 1f)
            {
                // At full energy in an initialized world, clouds are drawn at a fixed brightness
                // with a zero tint, and with SourceAlpha/InverseSourceAlpha blending instead of
                // additive.
                EffectsFactory.BillboardEffect.CloudBrightness = 1.4f;
                EffectsFactory.BillboardEffect.CloudColor = Vector3.Zero;

                GameEngine.Graphics.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
            }

            // draw cloud particles
            DrawParticleManagers(mCloudParticlesManager.Values);

            // From here until EndDraw, non-additive particles cover what is behind them instead of
            // brightening it. They must stay after the additive passes, since this state is not
            // reset in between.
            GameEngine.Graphics.RenderState.DestinationBlend = Blend.InverseSourceAlpha;

            // draw non additive particles
            DrawParticleManagers(mNonAdditiveParticlesManager.Values);

            EndDraw();
        }

        /// <summary>
        /// Draws all the billboard particle managers
        /// </summary>
        void DrawParticleManagers(ICollection<BillboardParticlesManager> managers)
        {
            // Called once per group, so every manager in the group draws inside the same effect
            // Begin and End.
            EffectsFactory.BillboardEffect.Begin();

            // iterate through each billboard manager
            foreach (BillboardParticlesManager manager in managers)
            {
                manager.Draw(EffectsFactory.BillboardEffect);
            }

            EffectsFactory.BillboardEffect.End();
        }

        /// <summary>
        /// Draws all the basic particle managers
        /// </summary>
        void DrawParticleManagers(ICollection<BasicParticlesManager> managers)
        {
            // Each manager begins and ends its own pass between these calls, choosing the pass
            // from its particle type.
            EffectsFactory.ParticleEffect.Begin();

            // iterate through each basic manager
            foreach (BasicParticlesManager manager in managers)
            {
                manager.Draw(EffectsFactory.ParticleEffect);
            }

            EffectsFactory.ParticleEffect.End();
        }

        /// <summary>
        /// Draws all the dynamic particle managers
        /// </summary>
        void DrawParticleManagers(ICollection<DynamicParticlesManager> managers)
        {
            EffectsFactory.ParticleEffect.Begin();

            // iterate through each dynamic manager
            foreach (DynamicParticlesManager manager in managers)
            {
                manager.Draw(EffectsFactory.ParticleEffect);
            }

            EffectsFactory.ParticleEffect.End();
        }
        #endregion
    }
}
