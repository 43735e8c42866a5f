using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using StillDesign.PhysX;

using Alnetix.World.Particles;
using Alnetix.World.Physics;

namespace Alnetix.World.GameObjects.Weapons
{
    /// <summary>
    /// A projectile shot by a ControllerObject's weapon. It flies as a PhysX actor of the bullet
    /// collision group, so the contact report hands it to PhysicsEngine when it touches a core. It
    /// never hits its own shooter, damages the first core it touches and expires when its life
    /// runs out or it leaves its shooter's range. A plain bullet shows a trail of particles in its shooter's colour; the subclasses
    /// bring their own particles.
    /// </summary>
    class Bullet : DisposableGameObject
    {
        #region constants

        /// <summary>
        /// Size unit of the bullets: half the width of a plain bullet's cube, and the spacing of
        /// the trail particles.
        /// </summary>
        public const float BULLET_SCALE = 0.5f;

        /// <summary>
        /// Mass of every bullet body. Impulses added to a bullet change its velocity by ten times
        /// their size.
        /// </summary>
        public const float BULLET_MASS = 0.1f;

        /// <summary>
        /// Number of updates a bullet lives unless it is given another life. At a speed of 200 it
        /// flies 1000 units, as far as a target can be kept.
        /// </summary>
        private const int DEFAULT_LIFE = 300;

        /// <summary>
        /// Farthest a shot reaches from its shooter: as far as a plain bullet flies in its life,
        /// and as far as a target can be kept.
        /// </summary>
        protected const float MAX_RANGE = 1000f;

        #endregion

        #region shapes

        /// <summary>
        /// The shared collision shapes of the bullets. Every shape reports contacts without
        /// pushing the bodies it touches.
        /// </summary>
        internal static ShapeDescription
            gMediumBulletShape,
            gBigBulletShape;

        static Bullet()
        {
            gMediumBulletShape = new SphereShapeDescription(2f * BULLET_SCALE) { Flags = ShapeFlag.DisableResponse };
            gBigBulletShape = new SphereShapeDescription(6f * BULLET_SCALE) { Flags = ShapeFlag.DisableResponse };
        }

        /// <summary>
        /// The shape of a plain bullet: the unit cube ModelFactory builds for each game session.
        /// </summary>
        internal static ShapeDescription gBulletShape
        {
            get { return ModelFactory.BulletShapeDesc; }
        }

        #endregion

        #region variables

        private Actor mActor;
        private ControllerObject mParentController;
        private WeaponProperty mWeaponProperty;
        private Vector3 mPrevPosition;
        private int mLife = DEFAULT_LIFE;

        /// <summary>
        /// Trail particles that follow this bullet. They never remove themselves, so the bullet
        /// flags them when it is disposed. Null when the bullet has no trail.
        /// </summary>
        private List<TrailingBulletParticle> mTrailParticles;

        #endregion

        #region ctors

        /// <summary>
        /// Creates a plain bullet with the default shape and a trail in the shooter's colour.
        /// </summary>
        /// <param name="parent">The shooter, which the bullet never hits</param>
        /// <param name="weaponProperty">Properties of the weapon that shot it</param>
        /// <param name="velocity">Initial velocity</param>
        public Bullet(ControllerObject parent, WeaponProperty weaponProperty, Vector3 velocity)
            : this(parent, weaponProperty, velocity, gBulletShape, true)
        {
        }

        /// <summary>
        /// Creates a bullet at the shooter's weapon position, flying at the given velocity.
        /// </summary>
        /// <param name="parent">The shooter, which the bullet never hits</param>
        /// <param name="weaponProperty">Properties of the weapon that shot it</param>
        /// <param name="velocity">Initial velocity</param>
        /// <param name="shape">Collision shape of the bullet</param>
        /// <param name="generateTrail">
        /// True to give the bullet the default trail in the shooter's colour. Subclasses that show
        /// their own particles pass false.
        /// </param>
        public Bullet(ControllerObject parent, WeaponProperty weaponProperty, Vector3 velocity,
            ShapeDescription shape, bool generateTrail)
        {
            mParentController = parent;
            mWeaponProperty = weaponProperty;
            // The shooter's weapon power coefficient (Overpower) scales this bullet's own copy.
            mWeaponProperty.Power *= parent.WeaponPowerCoeff;

            #region actor initialization
            ActorDescription actorDesc = new ActorDescription()
            {
                GlobalPose = Matrix.CreateTranslation(parent.WeaponPosition),
                BodyDescription = new BodyDescription(BULLET_MASS),
                Group = PhysicsEngine.BULLET_GROUP
            };
            actorDesc.Shapes.Add(shape);

            mActor = GameWorld.PhysicsEngine.CreateActor(actorDesc);

            // The shape description is shared and stays alive.
            actorDesc.BodyDescription.Dispose();
            actorDesc.Dispose();

            mActor.UserData = this;
            mActor.LinearVelocity = velocity;
            PhysicsEngine.SetActorCollisionGroup(mActor, PhysicsEngine.BULLET_GROUP);
            // A bullet starts inside its shooter, which it must never hit.
            GameWorld.PhysicsEngine.SetActorPairFlags(parent.MainActor, mActor, ContactPairFlag.Ignore);
            #endregion

            mPrevPosition = Position;

            if (generateTrail)
            {
                GenerateTrailParticles(5, BULLET_SCALE, 1500, parent.DiffuseColor);
            }
        }

        #endregion

        #region properties

        public Actor Actor { get { return mActor; } }

        public ControllerObject ParentController { get { return mParentController; } }

        public WeaponProperty WeaponProperty { get { return mWeaponProperty; } }

        /// <summary>
        /// Sets the remaining number of updates. The bullet is flagged for removal when it reaches
        /// 0.
        /// </summary>
        public int Life
        {
            set { mLife = value; }
        }

        public override Vector3 Position
        {
            get { return mActor.GlobalPosition; }
            set { mActor.GlobalPosition = value; }
        }

        /// <summary>
        /// Sets where the bullet's next step begins: its position at the end of its last update,
        /// or where it was placed before its first one.
        /// </summary>
        public Vector3 PrevPosition
        {
            set { mPrevPosition = value; }
        }

        public Vector3 LinearVelocity
        {
            get { return mActor.LinearVelocity; }
            set { mActor.LinearVelocity = value; }
        }

        #endregion

        #region particles

        /// <summary>
        /// Adds a trail of particles that follows this bullet until it is disposed.
        /// </summary>
        /// <param name="count">Number of particles in the trail</param>
        /// <param name="spacing">Offset between two consecutive particles</param>
        /// <param name="size">Size of each particle</param>
        /// <param name="color">Colour of the particles</param>
        protected void GenerateTrailParticles(int count, float spacing, float size, Color color)
        {
            if (mTrailParticles == null)
            {
                mTrailParticles = new List<TrailingBulletParticle>(count);
            }

            ParticlesEngine engine = GameWorld.ParticlesEngine;
            for (int i = 0; i < count; i++)
            {
                mTrailParticles.Add(engine.AddTrailingBulletParticle(this, i * spacing, color, size));
            }
        }

        #endregion

        #region collision

        /// <summary>
        /// Called by PhysicsEngine when this bullet touches a core: the shooter damages it with
        /// this bullet, and a leech shot also fastens a Leech that drains the core into the
        /// shooter. PhysicsEngine then flags the bullet for removal, so it hits only once.
        /// </summary>
        public void CollideWithController(ControllerObject controller)
        {
            mParentController.BulletDamage(controller, this);
            if (mWeaponProperty.WeaponType == AlnetixUtil.WeaponType.LeechShot)
                mParentController.AddLeech(new Configurations.ConfigImpl.Leech(mParentController, controller));
        }

        #endregion

        #region Destructor and Dispose

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                if (mTrailParticles != null)
                {
                    mTrailParticles.ForEach(particle => particle.NeedRemoval = true);
                }

                mActor.Dispose();
            }

            this.NeedRemoval = true;

            mTrailParticles = null;
            mActor = null;
            mParentController = null;

            base.Dispose(isDisposing);
        }

        #endregion

        #region game services

        /// <summary>
        /// Counts the life down, ends the bullet out of its shooter's range, and keeps the trail
        /// on the bullet. Subclasses call it first.
        /// </summary>
        public override void Update()
        {
            if (--mLife <= 0 || Vector3.Distance(Position, mParentController.Position) > MAX_RANGE)
            {
                NeedRemoval = true;
            }

            if (mTrailParticles != null)
            {
                Vector3 position = Position;
                Vector3 velocity = LinearVelocity;
                foreach (TrailingBulletParticle particle in mTrailParticles)
                {
                    particle.Position = position;
                    particle.Position2 = velocity;
                }
            }

            mPrevPosition = Position;
        }

        /// <summary>
        /// Draws nothing: a bullet is seen through its particles, which the ParticlesEngine draws.
        /// </summary>
        public override void Draw()
        {
        }

        #endregion
    }
}
