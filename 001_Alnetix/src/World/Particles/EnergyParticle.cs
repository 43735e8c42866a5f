/*
 * Energy particles are point sprites that move with a PhysX actor built from one shared sphere
 * description, drift from a spawn impulse and, once given a target, steer straight at it. Static
 * tallies keep a count per dimension primary type and a live total; the constructor raises both
 * and disposal settles them. During a dimension shift a particle stops following physics and
 * counts down a short fade before it asks for removal.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using StillDesign.PhysX;
using Alnetix.Graphics;
using Alnetix.World.GameObjects;
using Alnetix.World.Physics;

namespace Alnetix.World.Particles
{
    internal class EnergyParticle : BasicParticle, IAttractable, IDisposeListener
    {
        /// <summary>
        /// Keyed by the current dimension's primary type; a particle disposed after crashing into
        /// the player is not subtracted, so those stay counted.
        /// </summary>
        private static AtomCollection gEnergyParticleCount = new AtomCollection();
        /// <summary>
        /// Raised in the constructor and lowered only on a disposing Dispose.
        /// </summary>
        private static int gCurrParticleCount = 0;
        private Vector3 velocity;
        private Actor mActor;
        private static ActorDescription gActorDescription;
        private DisposableGameObject target = null;
        private bool crashed;
        private bool fadingOut;

        public static int CrashedEnergyParticleCount
        {
            get { return gEnergyParticleCount[GameWorld.Dimension.PrimaryType]; }
        }

        public static int CurrEnergyParticleCount
        {
            get { return gCurrParticleCount; }
        }

        public bool Crashed
        {
            get { return crashed; }
            set { crashed = value; }
        }

        public Actor Actor
        {
            get { return mActor; }
        }

        /// <summary>
        /// Every particle's actor is created from this one description.
        /// </summary>
        static EnergyParticle()
        {
            gActorDescription = new ActorDescription();
            gActorDescription.BodyDescription = new BodyDescription(1);
            gActorDescription.Shapes.Add(new SphereShapeDescription(0.1f));
        }

        public EnergyParticle(Vector3 initPos, Vector3 vel)
        {
            RandomHelper.Random(0, 256);

            //Load the models
            PointSprite = new VertexPointSprite(initPos, Color.White, RandomHelper.Random(1000, 2000), 30, 30, 2);
            velocity = vel;
                        
            mActor = GameWorld.PhysicsEngine.CreateActor(gActorDescription);
            mActor.GlobalPosition = initPos;
            // One impulse of twenty times the given velocity; after this the actor moves under
            // physics alone until a target takes over.
            mActor.AddLocalForce(vel * 20, ForceMode.Impulse);
            PhysicsEngine.SetActorCollisionGroup(mActor, PhysicsEngine.FREE_GROUP);
            mActor.Group = PhysicsEngine.FREE_GROUP;
            // The actor still sits in the physics scene, but contacts no longer push it or
            // anything it touches.
            mActor.RaiseActorFlag(ActorFlag.DisableResponse);
            // Lets code that holds only the actor find its particle.
            mActor.UserData = this;

            gEnergyParticleCount.Add(GameWorld.Dimension.PrimaryType);
            gCurrParticleCount++;
        }

        public static void ResetParticlesCount()
        {
            gEnergyParticleCount = new AtomCollection();
            gCurrParticleCount = 0;
        }

        public sealed override void BeginShiftDimension()
        {
            fadingOut = true;
            MaxLifeTime = 30;
            LifeTime = MaxLifeTime;
        }

        protected sealed override void Dispose(bool isDisposing)
        {
            if (isDisposing) mActor.Dispose();
            // The counts and the world are the game thread's, so the finalizer leaves them.
            if (isDisposing && GameWorld.IsInitialized)
            {
                // A crash into the player counts as consumed energy; any other end hands the
                // energy back to the dimension's remaining pool.
                if (crashed && target == GameWorld.Player.PlayerObject)
                {
                    GameWorld.Dimension.ConsumedEnergy++;
                }
                else
                {
                    gEnergyParticleCount[GameWorld.Dimension.PrimaryType]--;
                    GameWorld.Dimension.RemainingEnergy++;
                }
            }
            if (isDisposing) gCurrParticleCount--;
            mActor = null;
            target = null;
            base.Dispose(isDisposing);
        }

        public sealed override void Update()
        {
            if (fadingOut)
            {
                // The check reads LifeTime before the decrement, so a fade starting at 30 sees 30
                // down to 0 and asks for removal on the 31st update.
                NeedRemoval = (LifeTime--) <= 0;
                return;
            }
            Position = mActor.GlobalPosition;
            if (Target != null)
            {
                Vector3 diff = Target.Position - Position;
                var distance = diff.Length();
                // Sets the speed to 200 along the unit direction, e.g. diff (3,4,0) has distance 5
                // and gives (120,160,0); a zero distance is skipped so nothing divides by it.
                if (distance != 0) Actor.LinearVelocity = 200*diff/distance;
            }
            NeedRemoval = crashed || GameWorld.IsOutOfRange(this.Position);
        }



        public DisposableGameObject Target
        {
            get
            {
                return target;
            }
            set
            {
                // Only the first target sticks, so the dispose listener is added once.
                if (target != null) return;
                target = value;
                target.AddDiposeListener(this);
            }
        }

        public void OnDispose(DisposableGameObject obj)
        {
            // A particle already leaving keeps its target so Dispose can still tell whether it hit
            // the player.
            if(NeedRemoval) return;
            if (target.ID == obj.ID)
            {
                target = null;
            }
        }
    }
}
