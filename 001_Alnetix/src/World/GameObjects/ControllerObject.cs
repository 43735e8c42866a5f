/*
 * Simulates one molecule (the player, an AI enemy or a boss) as a PhysX body with a second,
 * response-free sphere actor that marks its gravity field. The molecule carries a list of atom
 * clusters whose stats feed its health, attack, speed and other values. The static Initialize must
 * run before any instance is built, because the constructor and UpdateGravityField use the shared
 * shape and sphere descriptions it creates; Uninitialize releases them. Each Update either
 * advances a fade or reads pose and velocity back from the actor, applies thrust impulses,
 * regenerates health, runs effects and updates clusters. Combat flows BulletDamage → Damage → Die,
 * with the caller as shooter and the argument as the molecule hit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using StillDesign.PhysX;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using AlnetixUtil;
using Alnetix.Sound;
using Alnetix.World.Clusters;
using Alnetix.World.Controllers;
using Alnetix.World.Controllers.AI;
using Alnetix.World.Configurations;
using Alnetix.World.Configurations.ConfigImpl;
using Alnetix.World.Configurations.Effects;
using Alnetix.World.GameObjects.Weapons;
using Alnetix.World.Inventories;
using Alnetix.World.Particles;
using Alnetix.World.Physics;

namespace Alnetix.World.GameObjects
{
    /// <summary>
    /// Represents a Molecule in the game.
    /// </summary>
    internal class ControllerObject : DisposableGameObject, ISimpleDrawable,
        IShiftDimensionListener, IDisposeListener
    {
        /// <summary>
        /// Radius of the core sphere shape; bosses use twice this (6) through BOSS_CORE_RADIUS.
        /// </summary>
        public const float CORE_RADIUS = 3.0f;
        public const float BOSS_CORE_RADIUS = CORE_RADIUS * 2;

        /// <summary>
        /// Next id to hand out; the constructor post-increments it and Initialize resets it to 1,
        /// so ids are unique only between two Initialize calls.
        /// </summary>
        private static int gControllerId = 1;

        /// <summary>
        /// This collection of ActorDescriptions (of Sphere Shapes) are used to
        /// check for contact and compute the gravity coefficient felt by the
        /// Molecule.
        /// </summary>
        private static ActorDescription[] gGravityDescription;

        /// <summary>
        /// Triangle-cube CCD shapes built by Initialize with size 2 (normal) or 4 (boss) and shared
        /// by every instance's actor description.
        /// </summary>
        private static ShapeDescription gMainModelShapeCCD,
                                        gBossMainModelShapeCCD;
        /// <summary>
        /// Core sphere shapes, radius CORE_RADIUS or BOSS_CORE_RADIUS, shared like the CCD shapes
        /// above.
        /// </summary>
        private static ShapeDescription gMainModelShape,
                                        gBossMainModelShape;

        /// <summary>
        /// Target that the ControllerObject is tailing.
        /// </summary>
        private ControllerObject mTarget = null;
        /// <summary>
        /// The actor representing the Molecule object
        /// </summary>
        private Actor mMainActor;
        /// <summary>
        /// Separate actor created by UpdateGravityField, not by the constructor; Update and Dispose
        /// use it without a null check, so UpdateGravityField must have run before either of them.
        /// </summary>
        private Actor mGravityLimit;
        /// <summary>
        /// All the AtomClusters currently active in the Molecule.
        /// </summary>
        private List<AtomCluster> mClusters = new List<AtomCluster>();

        /// <summary>
        /// Owns the core and bond particles; clusters register bonds here and fading sets its
        /// alpha.
        /// </summary>
        private ControllerParticlesGenerator mParticlesManager;
        /// <summary>
        /// Receives firing, gravity-field, hit and shot notifications and holds the active
        /// HasEffect and Leech effects.
        /// </summary>
        private EffectsManager mEffectManager;

        /// <summary>
        /// ClusterConfiguration to drop when this ControllerObject is
        /// defeated.
        /// </summary>
        private ClusterConfiguration mConfigToDrop;
        /// <summary>
        /// Chooses the diffuse color and the actor name, and gives the atom type dropped by Die.
        /// </summary>
        private ConfigType mConfigType;
        private Color mDiffuseColor;

        #region stats
        /// <summary>
        /// There are different kind of stats that are used to represent how
        /// functional the ControllerObject is.
        /// </summary>
        private ControllerStats mStats;

        /// <summary>
        /// Number of energy items released by Die; Dispose adds it back to the dimension's
        /// RemainingEnergy for non-players.
        /// </summary>
        private int mEnergies;
        #endregion

        #region fading heads or tails
        /// <summary>
        /// New molecules start in FadeIn and BeginShiftDimension moves non-players to FadeOut;
        /// while the state is not Normal, Update does nothing but fade.
        /// </summary>
        private enum FadeState
        {
            FadeIn, FadeOut, Normal
        }
        private FadeState mFadeState = FadeState.FadeIn;
        /// <summary>
        /// Steps by 0.05 per Fading call, so a fade-in reaches Normal after roughly 20 updates.
        /// </summary>
        private float mFadeAlpha  = 0.0f;
        #endregion

        /// <summary>
        /// Thrust values: the setters store a clamped Base, while the getters read Value, which
        /// also carries Coeff.
        /// </summary>
        private AlnetixUtil.Stat mForwardThrust = new AlnetixUtil.Stat();
        private AlnetixUtil.Stat mSideThrust = new AlnetixUtil.Stat();

        /// <summary>
        /// One counter per state rather than a flag: SetState(true) increments, SetState(false)
        /// decrements, and GetState is true while the count is above zero, so overlapping sources
        /// of the same state stack.
        /// </summary>
        private byte[] mStates = new byte[ControllerObjectStateHelper.NumState];

        /// <summary>
        /// Cached copies refreshed from the actor in UpdateMovement; the Position and
        /// LinearVelocity setters write both the cache and the actor.
        /// </summary>
        private Vector3 mPosition;
        private Vector3 mVelocity;
        // used for turning the ships around between places
        private Quaternion mDesiredOrientation = Quaternion.Identity;
        /// <summary>
        /// Distance from the world origin, computed in the constructor and after each movement
        /// update.
        /// </summary>
        private float mDistanceFromCenter;
        /// <summary>
        /// While true, Update lerps the orientation toward mDesiredOrientation by
        /// TurnOrientationFactor each frame.
        /// </summary>
        private bool mIsTurningTowardDirection;

        private bool isPlayer = false;
        private bool mIsBoss = false;

        /// <summary>
        /// When true, the Move methods ignore input and leave the thrust unchanged.
        /// </summary>
        private bool mForceFieldPushed = false;

        private int mListId;
        // timeOfDeath for miracle effect.  make sure i can resurrect only
        // once per min
        private DateTime mTimeOfDeath = DateTime.MinValue;

        // attack and defence calculation coefficient
        private const float mAtt_Def_Coeff = 10f;

        // stun and slow behavior 
        private int mStunTimer;
        /// <summary>
        /// Frame counters decremented once per UpdateMovement call: a stun zeroes the thrust and a
        /// slow halves it, and a stun takes precedence over a slow.
        /// </summary>
        private int mSlowTimer;

        // damage cooldown based on gravity
        private int mDamageCoolTimer = 0;
        
        #region events
        /// <summary>
        /// Raised by CollideWithEnergy and CollideWithAtom; Dispose clears all four events.
        /// </summary>
        public event EnergyPickedUpEventHandler EnergyPickedUp;
        public event ItemPickedUpEventHandler ItemPickedUp;

        /// <summary>
        /// Raised on both the shooter and the victim by Damage and BulletDamage.
        /// </summary>
        public event ControllerObjectKilledEventHandler Killed;
        public event ControllerObjectDamagedEventHandler Damaged;
        #endregion

        /// <summary>
        /// Requires Initialize to have run, because the shared shape descriptions are added to this
        /// actor's description; the energy passed here is what Die later spreads as particles.
        /// </summary>
        public ControllerObject(ConfigType type, Vector3 position, int energy,
            bool isPlayer, bool isBoss)
        {
            this.mEnergies = energy;
            this.mEffectManager = new EffectsManager(this);
            this.IsPlayer = isPlayer;
            this.mStats = new ControllerStats(this);

            // Takes the current static id, then advances the counter.
            id = gControllerId++;
            mConfigType = type;
            mDiffuseColor = ColorMap.GetModelColor(mConfigType);

            // A NaN X coordinate is treated as an invalid spawn point and replaced by the origin.
            if (float.IsNaN(position.X))
                position = Vector3.Zero;

            #region actor initialization
            ActorDescription actorDesc = new ActorDescription()
            {
                GlobalPose = Matrix.CreateTranslation(position)
            };

            // Bosses get a body description of 20 instead of 10, plus the larger CCD cube and core
            // sphere.
            if (isBoss)
            {
                actorDesc.BodyDescription = new BodyDescription(20f);
                actorDesc.Shapes.Add(gBossMainModelShapeCCD);
                actorDesc.Shapes.Add(gBossMainModelShape);
            }
            else
            {
                actorDesc.BodyDescription = new BodyDescription(10f);
                actorDesc.Shapes.Add(gMainModelShapeCCD);
                actorDesc.Shapes.Add(gMainModelShape);
            }

            mMainActor = GameWorld.PhysicsEngine.CreateActor(actorDesc);

            // Only the body description and actor description are disposed here; the shared shape
            // descriptions they held stay alive for later instances until Uninitialize.
            actorDesc.BodyDescription.Dispose();
            actorDesc.Dispose();

            mMainActor.CCDMotionThreshold = 5f;
            mMainActor.Name = type.ToString();
            // UserData links the actor back to this molecule.
            mMainActor.UserData = this;
            // Reads Agility from stats that have no clusters yet, so this is the damping for the
            // base stats.
            mMainActor.AngularDamping = AngularDamping;
            mMainActor.LinearDamping = 5f;
            mMainActor.Group = PhysicsEngine.PLAYER_GROUP;
            #endregion

            // Seeds the position cache and the distance from center from the created actor, before
            // the first Update.
            this.mPosition = mMainActor.GlobalPosition;
            this.mDistanceFromCenter = mPosition.Length();

            mParticlesManager = new ControllerParticlesGenerator(this);
            mParticlesManager.InitializeParticles(isBoss ? 5f : 2f);

            // Set after mParticlesManager exists, since the IsBoss setter calls LoadBossParticles
            // on it.
            IsBoss = isBoss;
        }

        #region reentrant code accross ControllerObject

        /// <summary>
        /// Builds 16 gravity-field sphere descriptions with radius i * 30 + 10, e.g. index 0 → 10,
        /// index 3 → 100 and index 15 → 460. UpdateGravityField indexes this array with
        /// (int)Gravity, so Gravity must stay in [0, 16). Also builds the four shared main-model
        /// shapes and resets the id counter.
        /// </summary>
        public static void Initialize()
        {
            gControllerId = 1;

            gGravityDescription = new ActorDescription[16];
            for (int i = 0; i < gGravityDescription.Length; i++)
            {
                gGravityDescription[i] = new ActorDescription()
                {
                    BodyDescription = new BodyDescription(0.001f),
                    Group = PhysicsEngine.LIMIT_GROUP
                };
                gGravityDescription[i].Shapes.Add(new SphereShapeDescription(
                    i * 30f + 10f)
                );
            }

            gMainModelShapeCCD = ModelFactory.GetTriangleCubeDesc(2f);
            gMainModelShapeCCD.Flags |= ShapeFlag.DynamicDynamicCCD;
            gMainModelShape = new SphereShapeDescription(CORE_RADIUS);
            gBossMainModelShapeCCD = ModelFactory.GetTriangleCubeDesc(4f);
            gBossMainModelShapeCCD.Flags |= ShapeFlag.DynamicDynamicCCD;
            gBossMainModelShape = new SphereShapeDescription(BOSS_CORE_RADIUS);
        }

        /// <summary>
        /// Disposes each gravity description's sphere shapes, then its body description, then the
        /// description itself, followed by the shared model shapes. Initialize must run again
        /// before any new instance is created.
        /// </summary>
        public static void Uninitialize()
        {
            foreach (ActorDescription desc in gGravityDescription)
            {
                foreach (ShapeDescription shapeDesc in desc.Shapes)
                    shapeDesc.Dispose();

                desc.BodyDescription.Dispose();
                desc.Dispose();
            }
            gGravityDescription = null;

            gMainModelShapeCCD.Dispose(); gMainModelShapeCCD = null;
            gMainModelShape.Dispose(); gMainModelShape = null;

            gBossMainModelShapeCCD.Dispose(); gBossMainModelShapeCCD = null;
            gBossMainModelShape.Dispose(); gBossMainModelShape = null;
        }

        #endregion

        #region getters

        /// <summary>
        /// Stat-driven opacity; Fading applies the minimum of this and the fade alpha.
        /// </summary>
        public float Alpha { get { return mStats.Alpha; } }

        /// <summary>
        /// Returns the live list, so callers see and affect the molecule's clusters directly.
        /// </summary>
        public List<AtomCluster> AtomClusterList { get { return mClusters; } }
        public ClusterConfiguration ConfigToDrop { get { return mConfigToDrop; } }
        public ConfigType ConfigType { get { return mConfigType; } }
        public Color DiffuseColor
        {
            get { return mDiffuseColor; }
            set { mDiffuseColor = value; }
        }

        public Actor MainActor { get { return mMainActor; } }

        public float DistanceFromCenter { get { return mDistanceFromCenter; } }

        /// <summary>
        /// Indicates if the ControllerObject is close enough to the
        /// MainPlayer to be drawn.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                // Axis-aligned box test, not a sphere test: with visible range r, an offset of
                // (r-1, r-1, r-1) counts as visible although its distance is about 1.73(r-1).
                Vector3 diff = Position - GameWorld.Player.PlayerObject.Position;
                return Math.Abs(diff.X) < GameWorld.PlayerVisibleRange &&
                    Math.Abs(diff.Y) < GameWorld.PlayerVisibleRange &&
                    Math.Abs(diff.Z) < GameWorld.PlayerVisibleRange;
            }
        }

        public int ListId
        {
            get { return mListId; }
            set { mListId = value; }
        }

        public ControllerParticlesGenerator ParticlesManager
        {
            get { return mParticlesManager; }
        }

        public ControllerStats Stats { get { return mStats; } }

        public Vector3 WeaponPosition { get { return Position; } }

        /// <summary>
        /// Indicates if the ControllerObject is a boss.
        /// </summary>
        public bool IsBoss
        {
            get { return mIsBoss; }
            // Setting true loads the boss particles; setting false leaves any loaded particles in
            // place.
            set
            {
                mIsBoss = value;

                if (mIsBoss)
                    mParticlesManager.LoadBossParticles();
            }
        }

        /// <summary>
        /// Indicates to the GameWorld that this controller object is considered the
        /// MainPlayer.
        /// </summary>
        public bool IsPlayer
        {
            get { return isPlayer; }
            set { isPlayer = value; }
        }


        public ControllerObject Target
        {
            get { return mTarget; }
            // Moves the dispose-listener registration from the old target to the new one, so
            // OnDispose can clear mTarget once the tracked object is disposed.
            set
            {
                // remove dispose listener for previous target
                if (mTarget != null)
                    mTarget.RemoveDisposeListener(this);
                // add dispose listener for next target
                if (value != null)
                    value.AddDiposeListener(this);

                mTarget = value;
            }
        }

        #region stats getters and setters

        public float MaxHealth { get { return mStats.MaxHealth; } }

        public float Health
        {
            get { return mStats.Health; }
            set { mStats.Health = value; }
        }

        public float RegenHealthRate { get { return mStats.RegenHealthRate; } }

        public float Attack { get { return mStats.Attack; } }
        public float BaseAttack
        {
            get { return mStats.BaseAttack; }
            set { mStats.BaseAttack = value; }
        }
        public float AttackCoeff
        {
            get { return mStats.AttackCoeff; }
            set { mStats.AttackCoeff = value; }
        }

        public float Agility { get { return mStats.Agility; } }
        public float BaseAgility
        {
            get { return mStats.BaseAgility; }
            set { mStats.BaseAgility = value; }
        }
        public float AgilityCoeff
        {
            get { return mStats.AgilityCoeff; }
            set { mStats.AgilityCoeff = value; }
        }

        public float Speed { get { return mStats.Speed; } }
        public float BaseSpeed
        {
            get { return mStats.BaseSpeed; }
            set { mStats.BaseSpeed = value; }
        }
        public float SpeedCoeff
        {
            get { return mStats.SpeedCoeff; }
            set { mStats.SpeedCoeff = value; }
        }

        public float Gravity { get { return mStats.Gravity; } }
        public float BaseGravity
        {
            get { return mStats.BaseGravity; }
            set { mStats.BaseGravity = value; }
        }
        public float GravityCoeff
        {
            get { return mStats.GravityCoeff; }
            set { mStats.GravityCoeff = value; }
        }

        public float Capacity { get { return mStats.Capacity; } }
        public float BaseCapacity
        {
            get { return mStats.BaseCapacity; }
            set { mStats.BaseCapacity = value; }
        }
        public float CapacityCoeff
        {
            get { return mStats.CapacityCoeff; }
            set { mStats.CapacityCoeff = value; }
        }

        public float Defense { get { return mStats.Defense; } }
        public float BaseDefense
        {
            get { return mStats.BaseDefense; }
            set { mStats.BaseDefense = value; }
        }
        public float DefenseCoeff
        {
            get { return mStats.DefenseCoeff; }
            set { mStats.DefenseCoeff = value; }
        }

        public float Stealth { get { return mStats.Stealth; } }
        public float BaseStealth
        {
            get { return mStats.BaseStealth; }
            set { mStats.BaseStealth = value; }
        }
        public float StealthCoeff
        {
            get { return mStats.StealthCoeff; }
            set { mStats.StealthCoeff = value; }
        }

        public float WeaponFireRate
        {
            get { return mStats.WeaponFireRate; }
            set { mStats.WeaponFireRate = value; }
        }

        public float WeaponPowerCoeff
        {
            get { return mStats.WeaponPowerCoeff; }
            set { mStats.WeaponPowerCoeff = value; }
        }
        public float WeaponCostCoeff
        {
            get { return mStats.WeaponCostCoeff; }
            set { mStats.WeaponCostCoeff = value; }
        }

        /// <summary>
        /// The +1 keeps the divisor positive at Agility 0, which gives 15; Agility 4 gives 3.
        /// </summary>
        public float AngularDamping { get { return 15f /
            (Agility + 1f); } }
        /// <summary>
        /// Speed 5 gives 2. The constructor sets the actor's linear damping to 5 directly rather
        /// than using this value.
        /// </summary>
        public float LinearDamping { get { return 10f / (Speed); } }
        public Vector3 LinearVelocity
        {
            get { return mVelocity; }
            // Writes both the actor and the cache, so LinearVelocity returns the new value before
            // the next UpdateMovement.
            set { mMainActor.LinearVelocity = mVelocity = value; }
        }

        /// <summary>
        /// Used for automatically turtling the molecule to face the target. 
        /// </summary>
        public bool IsTurningTowardDirection
        {
            get { return mIsTurningTowardDirection; }
            set { mIsTurningTowardDirection = value; }
        }

        /// <summary>
        /// Per-frame lerp fraction toward the desired orientation; Agility 10 gives 0.1, and values
        /// above 100 go past 1.
        /// </summary>
        public float TurnOrientationFactor { get { return Agility / 100f; } }

        public float ForwardSpeed { get { return Speed * 1.0f; } }

        public float SideSpeed { get { return Agility * 5f; } }

        public float ForwardThrust
        {
            get { return mForwardThrust.Value; }
            set
            {
                // Clamped to ±MaxForwardThrust on Base, e.g. Speed 2 limits Base to [-50, 50].
                mForwardThrust.Base = MathHelper.Clamp(value, -MaxForwardThrust, MaxForwardThrust);
            }
        }

        public float ForwardThrustCoefficient
        {
            get { return mForwardThrust.Coeff; }
            set { mForwardThrust.Coeff = value; }
        }

        public float SideThrust
        {
            get { return mSideThrust.Value; }
            set
            {
                mSideThrust.Base = MathHelper.Clamp(value, -MaxSideThrust, MaxSideThrust);
            }
        }

        public float SideThrustCoefficient
        {
            get { return mSideThrust.Coeff; }
            set { mSideThrust.Coeff = value; }
        }

        /// <summary>
        /// Thrust limits grow with the stats: Speed 2 → 50 forward, Agility 3 → 31 sideways.
        /// </summary>
        public float MaxForwardThrust { get { return 30f + Speed * 10f; } }
        public float MaxSideThrust { get { return 10f + Agility * 7f; } }
        #endregion

        /// <summary>
        /// Setting the position teleports the actor and the cache together.
        /// </summary>
        public sealed override Vector3 Position
        {
            get
            { return mPosition; }
            set
            { mMainActor.GlobalPosition = mPosition = value; }
        }
        public Quaternion Orientation
        {
            get { return mMainActor.GlobalOrientationQuat; }
            set { mMainActor.GlobalOrientationQuat = value; }
        }
        public Matrix GlobalPose { get { return mMainActor.GlobalPose; } }

        /// <summary>
        /// The Molecule's position it is predicted to reach in the next frame.
        /// </summary>
        public Vector3 NewPosition
        {
            // A point 5 units ahead along the current velocity; a still molecule stays where it is.
            get { return LinearVelocity == Vector3.Zero ? Position : Position + Vector3.Normalize(LinearVelocity) * 5f; }
        }

        /// <summary>
        /// Local axes: up is +Y, forward is +Z and right is -X, matching UpdateMovement, which
        /// pushes a positive SideThrust along -X.
        /// </summary>
        public Vector3 UpDirection
        {
            get { return Vector3.Transform(Vector3.UnitY, Orientation); }
        }
        public Vector3 RightDirection
        {
            get { return Vector3.Transform(-Vector3.UnitX, Orientation); }
        }
        public Vector3 ForwardDirection
        {
            get { return Vector3.Transform(Vector3.UnitZ, Orientation); }
        }
        #endregion

        /// <summary>
        /// For a non-player, the gravity field's contact with the player's actor is set to Ignore
        /// before the field is disposed, unless the player is itself being removed. Actors,
        /// clusters and particles are then released. NeedRemoval is set before the fields and
        /// events are nulled, and Update and Draw return early on that flag.
        /// </summary>
        protected sealed override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                if (!IsPlayer && !GameWorld.Player.PlayerObject.NeedRemoval)
                    GameWorld.PhysicsEngine.SetActorPairFlags(mGravityLimit,
                        GameWorld.Player.PlayerObject.MainActor,
                        ContactPairFlag.Ignore
                    );

                mMainActor.Dispose();
                mGravityLimit.Dispose();

                mClusters.ForEach(delegate(AtomCluster ac)
                {
                    ac.Dispose();
                });

                mParticlesManager.Dispose();
            }

            // The energy goes back to the pool only for non-players and only while the world is
            // initialized, even when Die already spawned it as particles.
            if (GameWorld.IsInitialized && !IsPlayer)
                GameWorld.Dimension.RemainingEnergy += mEnergies;

            this.NeedRemoval = true;

            mMainActor = null;
            mClusters = null;
            mForwardThrust = null;
            mSideThrust = null;
            mStats = null;
            mParticlesManager = null;
            mConfigToDrop = null;

            EnergyPickedUp = null;
            ItemPickedUp = null;

            Killed = null;
            Damaged = null;

            base.Dispose(isDisposing);
        }

        #region auxiliary functions

        /// <summary>
        /// The player keeps its fade state across a dimension shift, so only other molecules fade
        /// out.
        /// </summary>
        public void BeginShiftDimension()
        {
            if (!IsPlayer)
                mFadeState = FadeState.FadeOut;
        }

        /// <summary>
        /// Only molecules still in FadeOut when the shift ends are marked for removal.
        /// </summary>
        public void EndShiftDimension()
        {
            if (mFadeState == FadeState.FadeOut)
                this.NeedRemoval = true;
        }

        public void Fire(Vector3 direction)
        {
            mEffectManager.Fire(direction);
        }

        public void EnterGravField(ControllerObject enemy)
        {
            mEffectManager.EnterGravField(enemy);
        }

        public void LeaveGravField(ControllerObject enemy)
        {
            mEffectManager.LeaveGravField(enemy);
        }

        /// <summary>
        /// Both methods go through the ControllerStats indexer keyed by ConfigType.
        /// </summary>
        public float GetStat(ConfigType type)
        {
            return mStats[type];
        }

        public void SetBaseStat(ConfigType type, float value)
        {
            mStats[type] = value;
        }

        public bool GetState(ControllerObjectState state)
        {
            return mStates[(int)state] > 0;
        }

        /// <summary>
        /// Increments on true and decrements on false, floored at 0: two true calls and one false
        /// call leave the state active. A count of 255 incremented again wraps to 0 in the byte
        /// cast.
        /// </summary>
        public void SetState(ControllerObjectState state, bool value)
        {
            mStates[(int)state] = (byte)Math.Max(0, mStates[(int)state] +
                (value ? 1 : -1));
        }

        /// <summary>
        /// Adds an AtomCluster generated from the configuration to the
        /// molecule, unless the molecule is full or already holds it.
        /// </summary>
        /// <param name="config">
        /// The configuration of the AtomCluster to add to the Molecule.
        /// </param>
        public bool AddConfig(ClusterConfiguration config)
        {
            // The capacity is 7 clusters, plus the number of inventory profiles for the player;
            // e.g. with 3 profiles the player holds 10. A configuration already in use is
            // rejected. An enemy equipping a configuration whose inventory slot is not yet enabled
            // remembers it as its drop. Returns false when nothing was added.
            Inventory inventory = GameWorld.Player.Inventory;
            int maxSize = 7 + (IsPlayer ?
                inventory.Profiles.Count : 0);

            if (mClusters.Count >= maxSize ||
                mClusters.Exists(delegate(AtomCluster cluster)
                { return cluster.ClusterConfig == config; })
            )
                return false;

            AddCluster(config.GenerateAtomCluster(this));

            // Each qualifying configuration overwrites mConfigToDrop, so the last one added wins.
            if (!IsPlayer && !inventory.Get(config.Row, config.Col).Enabled)
                mConfigToDrop = config;

            if (config is HasEffect)
                AddEffect(config as HasEffect);

            return true;
        }

        /// <summary>
        /// Registers the bond and adds the cluster's stats, then stamps this molecule's ID on the
        /// cluster and every atom in it.
        /// </summary>
        private void AddCluster(AtomCluster ac)
        {
            mClusters.Add(ac);
            ParticlesManager.AddBond(ac);
            mStats.AddAtomClusterStats(ac);

            ac.ID = ID;
            ac.Children.ForEach(delegate(Atom a) { a.ID = ID; });
        }

        /// <summary>
        /// Reverses AddCluster and disposes the cluster; any effect registered for its
        /// configuration stays in the effect manager.
        /// </summary>
        public void RemoveCluster(AtomCluster ac)
        {
            mClusters.Remove(ac);
            ParticlesManager.RemoveBond(ac);
            mStats.RemoveAtomClusterStats(ac);

            ac.Dispose();
        }

        public void AddEffect(HasEffect e)
        {
            mEffectManager.Add(e);
        }

        public void RemoveEffect(HasEffect e)
        {
            mEffectManager.Remove(e);
        }

        /// <summary>
        /// Uses the main player's inventory whichever molecule is cleared: each cluster's required
        /// primitives are returned and its item is unequipped. Bonds and stats are then removed.
        /// RemoveAll disposes each cluster inside its predicate and empties the list, and all
        /// effects are dropped last.
        /// </summary>
        public void ClearClusters()
        {
            Inventory inventory = GameWorld.Player.Inventory;

            // put back primitives
            mClusters.ForEach(delegate(AtomCluster atomCluster)
            {
                ClusterConfiguration config = atomCluster.ClusterConfig;
                inventory.PrimitivesCollected.AddCollection(
                    config.RequiredPrimitives);

                if (config.IsSpecial)
                    inventory.GetSpecialItem(config.Col).Equipped = false;
                else
                    inventory.Get(config.Row, config.Col).Equipped = false;

                mParticlesManager.RemoveBond(atomCluster);
                mStats.RemoveAtomClusterStats(atomCluster);
            });
            mClusters.RemoveAll(delegate(AtomCluster atomCluster)
            {
                atomCluster.Dispose();
                return true;
            });
            mEffectManager.Clear();
        }

        public ControllerCore ReplaceCore(ControllerCore core)
        {
            return mParticlesManager.ReplaceCore(core);
        }

        public void PrintStats()
        {
        }

        #region collision callback functions

        /// <summary>
        /// Causes the Molecule's health to be recovered.
        /// </summary>
        /// <param name="particle">
        /// The charge balloon picked up.
        /// </param>
        public void CollideWithEnergy(EnergyParticle particle)
        {
            // Adds a flat 100 health through the Health setter before the sound plays and the
            // event fires.
            Health += 100f;
            SoundEngine.Play(GameSoundEffect.ChargePickedUp, Position,
                Vector3.Zero);

            if (EnergyPickedUp != null)
                EnergyPickedUp(particle);
        }

        public void CollideWithAtom(Atom a)
        {
            SoundEngine.Play(GameSoundEffect.PrimitivePickedUp, Position,
                Vector3.Zero);

            if (ItemPickedUp != null)
                ItemPickedUp(a);
        }

        #endregion

        /// <summary>
        /// Rebuilds the gravity-field actor at the sphere size for the current Gravity, e.g.
        /// Gravity 2.7 → index 2 → radius 70. Before the old actor is disposed, a non-player's
        /// contact with the player is set to Ignore. The new actor has DisableResponse, is placed
        /// in LIMIT_GROUP and ignores its own main actor. For non-players, touches between it and
        /// the player's main actor are reported on start and end.
        /// </summary>
        public void UpdateGravityField()
        {
            if (mGravityLimit != null)
            {
                if (!IsPlayer)
                    GameWorld.PhysicsEngine.SetActorPairFlags(mGravityLimit,
                        GameWorld.Player.PlayerObject.mMainActor,
                        ContactPairFlag.Ignore);

                mGravityLimit.Dispose();
            }

            mGravityLimit = GameWorld.PhysicsEngine.CreateActor(
                gGravityDescription[(int)Gravity]);
            mGravityLimit.RaiseActorFlag(ActorFlag.DisableResponse);
            PhysicsEngine.SetActorCollisionGroup(mGravityLimit, PhysicsEngine.LIMIT_GROUP);
            GameWorld.PhysicsEngine.SetActorPairFlags(mGravityLimit,
                mMainActor,
                ContactPairFlag.Ignore);

            if (!IsPlayer)
                GameWorld.PhysicsEngine.SetActorPairFlags(mGravityLimit,
                    GameWorld.Player.PlayerObject.mMainActor,
                    ContactPairFlag.OnStartTouch | ContactPairFlag.OnEndTouch);

            mGravityLimit.UserData = this;
        }

        public void AddLocalTorque(Vector3 torque, ForceMode forceMode)
        {
            mMainActor.AddLocalTorque(torque, forceMode);
        }

        public void AddLocalForce(Vector3 force, ForceMode forceMode)
        {
            mMainActor.AddLocalForce(force, forceMode);
        }

        #region movement functions

        /// <summary>
        /// Adds ForwardSpeed to Base on each call, so holding the input builds thrust up to the
        /// clamp. If the current thrust Value is below -1, 1.5 times the step is added to reverse
        /// faster: with Speed 4 and Base -20, Base becomes -14.
        /// </summary>
        public void MoveForward()
        {
            if (mForceFieldPushed)
                return;

            if (ForwardThrust < -1)
                ForwardThrust = mForwardThrust.Base + 1.5f * ForwardSpeed;
            else
                ForwardThrust = mForwardThrust.Base + ForwardSpeed;
        }

        /// <summary>
        /// Mirrors MoveForward: it subtracts the step, or 1.5 times the step when the thrust Value
        /// is above 1.
        /// </summary>
        public void MoveBackward()
        {
            if (mForceFieldPushed)
                return;

            if (ForwardThrust > 1)
                ForwardThrust = mForwardThrust.Base - 1.5f * ForwardSpeed;
            else
                ForwardThrust = mForwardThrust.Base - ForwardSpeed;
        }

        /// <summary>
        /// Side thrust steps by Agility * 5 per call and is clamped to ±MaxSideThrust by the
        /// SideThrust setter.
        /// </summary>
        public void MoveLeft()
        {
            if (mForceFieldPushed)
                return;

            SideThrust = mSideThrust.Base - SideSpeed;
        }

        public void MoveRight()
        {
            if (mForceFieldPushed)
                return;

            SideThrust = mSideThrust.Base + SideSpeed;
        }

        /// <summary>
        /// Zeroes Base on both axes; since UpdateMovement skips zero thrust, no impulse follows.
        /// </summary>
        public void Stop() { StopLateral(); StopForwardBackward(); }
        public void StopLateral() { SideThrust = 0f; }
        public void StopForwardBackward() { ForwardThrust = 0f; }

        #endregion

        /// <summary>
        /// Calculates the distance between two ControllerObjects
        /// </summary>
        /// <param name="obj">ControllerObject that will interact with this
        /// ControllerObject.</param>
        /// <returns>
        /// The distance between this ControllerObject and the ControllerObject
        /// specified as obj
        /// </returns>
        public float DistanceTo(ControllerObject obj)
        {
            return Vector3.Distance(obj.Position, Position);
        }

        public float DistanceSquaredTo(ControllerObject obj)
        {
            return Vector3.DistanceSquared(obj.Position, Position);
        }

        public void TurnTowardDirection(Vector3 direction)
        {
            // x != x is true only for NaN, so an invalid direction leaves the turn state
            // untouched.
            if (direction.X != direction.X)
                return;

            mIsTurningTowardDirection = true;

            Quaternion rotation = GameEngine.RotateToVector(Vector3.UnitZ,
                direction);
            // A NaN rotation is discarded, so the previous desired orientation is kept while the
            // turn flag stays set.
            if (rotation.X == rotation.X)
                mDesiredOrientation = rotation;
        }

        /// <summary>
        /// This molecule is the shooter and enemy is the one hit. A shooter cooldown of
        /// (int)Gravity updates starts on each accepted hit, e.g. Gravity 3 ignores this shooter's
        /// hits for the next 3 updates. OnHit may change attack and defense before the formula is
        /// applied, and the victim's OnShot may then change the damage.
        /// </summary>
        public void BulletDamage(ControllerObject enemy, Bullet bullet)
        {
            if (NeedRemoval || enemy.NeedRemoval)
                return;

            if (mDamageCoolTimer > 0)
                return;
            mDamageCoolTimer = (int)Gravity;

            float healthBefore = enemy.Health;
            float attack = 10f * Attack;
            float defense = 10f * enemy.Defense;
            mEffectManager.OnHit(enemy, bullet, ref attack, ref defense);

            // Damage is Power + 100 × Attack − 10 × Defense plus a random term, floored at 0.
            // Example with no effects: Power 20, Attack 2 and Defense 5 give 20 + 200 − 50 = 170,
            // plus RandomHelper.Random(1, 51).
            float damage = Math.Max(0f, bullet.WeaponProperty.Power +
                attack * mAtt_Def_Coeff - defense + RandomHelper.Random(1,
                (int)defense + 1));

            // velocity of the bullet at the moment of collision
            Vector3 direction = -bullet.Actor.LinearVelocity;
            // gets the update on the damage that the enemy applies
            // after it is hit by this ControllerObject's particular shot
            damage = enemy.mEffectManager.OnShot(this,
                direction, damage);

            Damage(enemy, damage);

            SoundEngine.Play(GameSoundEffect.BulletHit, enemy.Position,
                Vector3.Zero);

            // Both Damaged events fire only if the hit actually changed health; a hit absorbed to
            // no change raises neither.
            if (enemy.Health != healthBefore)
            {
                if (Damaged != null)
                    Damaged(this, enemy, direction);

                if (enemy.Damaged != null)
                    enemy.Damaged(this, enemy, direction);
            }
        }

        /// <summary>
        /// A kill happens only when health crosses from positive to zero or below.
        /// ResurrectionPossible is evaluated only on that crossing, and a successful resurrection
        /// suppresses both Killed events and Die.
        /// </summary>
        public void Damage(ControllerObject enemy, float damage)
        {
            if (NeedRemoval || enemy.NeedRemoval)
                return;

            float oldHealth = enemy.Health;
            enemy.Health -= damage;

            if (enemy.Health <= 0f && oldHealth > 0f &&
                !enemy.ResurrectionPossible())
            {
                enemy.NeedRemoval = true;

                if (Killed != null)
                    Killed(this, enemy);

                if (enemy.Killed != null)
                    enemy.Killed(this, enemy);

                enemy.Die();
            }
        }

        /// <summary>
        /// Runs on the molecule that was killed, after NeedRemoval is already set.
        /// </summary>
        private void Die()
        {
            int energies = mEnergies;

            Atom a;
            // A non-Special molecule may drop an Atom of its own ConfigType in place of one energy
            // particle. Every item spawned subtracts one from Dimension.RemainingEnergy. For
            // example, mEnergies 5 with an atom drop gives 4 particles and 5 subtracted in total.
            if (ConfigType != ConfigType.Special &&
                RandomHelper.Random(10) < 1)
            {
                a = new Atom(null, ConfigType, Position);
                GameWorld.PhysicsEngine.Add(a);
                GameWorld.Dimension.RemainingEnergy -= 1;
                energies--;
            }

            ParticlesEngine particlesEngine = GameWorld.ParticlesEngine;
            // Each particle starts one unit from the center along a random unit direction, which
            // also serves as its velocity direction.
            for (int i = 0; i < energies; i++)
            {
                Vector3 dir = RandomHelper.RandomNormalizedVector3();
                GameWorld.Dimension.RemainingEnergy -= 1;
                particlesEngine.AddEnergyParticle(Position + dir, dir);
            }

            SoundEngine.Play(GameSoundEffect.EnemyDeath, Position, 
                Vector3.Zero);

            // The player object is not disposed: its clusters raise their dispose events and are
            // dropped, the particles go invisible and the gravity field stops colliding.
            if (isPlayer)
            {
                mClusters.ForEach(delegate(AtomCluster cluster)
                    { cluster.DispatchDisposeEvent(); });
                mClusters.Clear();
                mParticlesManager.SetAlpha(0);
                mGravityLimit.RaiseActorFlag(ActorFlag.DisableCollision);
            }
        }

        /// <summary>
        /// Requires the Miracle state and at least one minute of wall-clock time since the last
        /// resurrection; mTimeOfDeath starts at MinValue, so the first check passes. Success
        /// records the time and restores half of MaxHealth, so the caller must not apply the death
        /// as well.
        /// </summary>
        public bool ResurrectionPossible()
        {
            if (!GetState(ControllerObjectState.Miracle))
                return false;

            if (mTimeOfDeath.AddMinutes(1) > DateTime.Now)
                return false;

            mTimeOfDeath = DateTime.Now;
            Health = MaxHealth * 0.5f;

            if (IsPlayer)
                GameWorld.Player.DisplayMessage("Miracle: Player resurrected");

            return true;
        }

        public void MouseSelectorVisit(MouseSelector mouseSelector)
        {
            mClusters.ForEach(delegate(AtomCluster atomCluster)
            {
                atomCluster.MouseSelectorVisit(mouseSelector);
            });
        }

        /// <summary>
        /// Returns the ControllerObject that is closest to the current one.
        /// </summary>
        /// <returns>
        /// ControllerObject corresponding to the target for collision and
        /// motion.
        /// </returns>
        public ControllerObject NearestTarget()
        {
            // Non-player molecules target the player. The player scans the AI list for the nearest
            // molecule that is not being removed and is not itself, and gets null when none
            // qualifies.
            if (!isPlayer)
                return GameWorld.Player.PlayerObject;

            ControllerObject target = null;
            float closestDistSquared = float.MaxValue;

            GameWorld.AIManager.AIList.ForEach(delegate(AI ai)
            {
                ControllerObject molecule = ai.Molecule;
                if (molecule.NeedRemoval || molecule == this)
                    return;

                Vector3 diff = molecule.Position - mPosition;
                float distSquared = diff.LengthSquared();

                if (target == null || distSquared < closestDistSquared)
                {
                    target = molecule;
                    closestDistSquared = distSquared;
                }
            });

            return target;
        }

        /// <summary>
        /// Stuns for 180 updates and shortens an active slow by 180; the slow may go negative,
        /// which UpdateMovement treats as inactive.
        /// </summary>
        public void Stun()
        {
            mStunTimer = 180;
            if (mSlowTimer > 0)
            {
                mSlowTimer -= 180;
            }
        }

        /// <summary>
        /// The slow starts counting only after the stun ends, so subtracting the remaining stun
        /// makes the slow end 500 updates after this call: 120 stun updates left gives a slow of
        /// 380.
        /// </summary>
        public void Slowing()
        {
            mSlowTimer = 500;
            if (mStunTimer > 0)
            {
                mSlowTimer -= mStunTimer;
            }
        }
        
        public void AddLeech(Leech leech)
        {
            mEffectManager.Add(leech);
        }

        /// <summary>
        /// Fade-in raises the alpha until it exceeds 1, then switches to Normal. Fade-out lowers it
        /// to a floor of 0 and stays in FadeOut until EndShiftDimension removes the molecule. The
        /// applied alpha is the minimum of the fade value and the stat alpha, pushed to the
        /// particles and every atom.
        /// </summary>
        private void Fading()
        {
            if (mFadeState == FadeState.FadeIn)
            {
                mFadeAlpha += 0.05f;
                if (mFadeAlpha > 1.0f)
                    mFadeState = FadeState.Normal;
            }
            else
            {
                mFadeAlpha = Math.Max(0.0f, mFadeAlpha - 0.05f);
            }

            float alpha = Math.Min(mFadeAlpha, Alpha);
            mParticlesManager.SetAlpha(alpha);
            mClusters.ForEach(delegate(AtomCluster cluster)
            {
                cluster.Children.ForEach(delegate(Atom atom)
                {
                    atom.Alpha = alpha;
                });
            });
        }

        /// <summary>
        /// Syncs the cache from the actor, then applies the stored thrusts as local impulses every
        /// update. Thrust persists between frames until changed, and the timers only scale the
        /// applied copy, not the stored Base.
        /// </summary>
        private void UpdateMovement()
        {
            mPosition = mMainActor.GlobalPosition;
            mVelocity = mMainActor.LinearVelocity;

            float forwardThrust = ForwardThrust;
            float sideThrust = SideThrust;
            if (mStunTimer > 0)
            {
                forwardThrust = 0f;
                sideThrust = 0f;
                mStunTimer--;
            }
            else if (mSlowTimer > 0)
            {
                forwardThrust *= 0.5f;
                sideThrust *= 0.5f;
                mSlowTimer--;
            }

            if (forwardThrust != 0f)
                mMainActor.AddLocalForce(Vector3.UnitZ * forwardThrust,
                    ForceMode.Impulse);
            if (sideThrust != 0f)
                mMainActor.AddLocalForce(-Vector3.UnitX * sideThrust,
                    ForceMode.Impulse);

            mDistanceFromCenter = mPosition.Length();
        }

        /// <summary>
        /// A fading molecule skips everything else, including movement, regeneration and
        /// gravity-field tracking. Otherwise the steps run in order: cooldown tick, movement,
        /// moving the gravity field onto the body, regeneration, effects, orientation easing,
        /// clusters, particles and mouse selection within radius 30. A non-boss is marked for
        /// removal when out of range or when its position becomes NaN.
        /// </summary>
        public sealed override void Update()
        {
            if (NeedRemoval)
                return;

            // fading process - appear & dissapear
            if (mFadeState != FadeState.Normal)
            {
                Fading();
                return;
            }

            if (mDamageCoolTimer > 0)
                mDamageCoolTimer--;

            this.UpdateMovement();

            // update stats
            mGravityLimit.GlobalPosition = Position;
            mStats.RegenHealth();
            mEffectManager.Update();

            if (mIsTurningTowardDirection)
                Orientation = Quaternion.Lerp(Orientation, mDesiredOrientation,
                    TurnOrientationFactor);

            mClusters.ForEach(delegate(AtomCluster cluster) { cluster.Update(); });
            mParticlesManager.Update();
            GameWorld.MouseSelector.Visit(this, 30.0f);

            NeedRemoval = NeedRemoval || (!IsBoss && (GameWorld.IsOutOfRange(
                Position) || Position.X != Position.X));
        }

        public sealed override void Draw()
        {
            // Only clusters are drawn here; the particles are not drawn by this method.
            if (NeedRemoval || !IsVisible)
                return;

            mClusters.ForEach(delegate(AtomCluster ac) { ac.Draw(); });
        }

        /// <summary>
        /// Draws at full opacity, then restores the stat alpha rather than the fade alpha.
        /// </summary>
        private void DrawSimpleCluster(AtomCluster ac)
        {
            ac.Children.ForEach(delegate(Atom atom) { atom.Alpha = 1; });
            ac.Draw();
            ac.Children.ForEach(delegate(Atom atom) { atom.Alpha = Alpha; });
        }

        /// <summary>
        /// Draws the AtomClusters at full opacity.
        /// </summary>
        public void DrawSimple()
        {
            mClusters.ForEach(DrawSimpleCluster);
        }

        /// <summary>
        /// Handles the event where the a connected ControllerObject is disposed. 
        /// </summary>
        /// <param name="obj">The ControllerObject disposed.</param>
        public void OnDispose(DisposableGameObject obj)
        {
            // Compares by ID and is skipped once this molecule is itself being removed.
            if (!NeedRemoval && mTarget.ID == obj.ID)
            {
                mTarget = null;
            }
        }

        #endregion
    }
}
