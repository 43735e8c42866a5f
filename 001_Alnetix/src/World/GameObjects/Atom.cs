using System;
using Microsoft.Xna.Framework;
using StillDesign.PhysX;

using AlnetixUtil;
using Alnetix.World.Physics;

namespace Alnetix.World.GameObjects
{
    /// <summary>
    /// An atom of one ConfigType. Free atoms float in the world until a core touches them and
    /// picks them up; bonded atoms are the children of an AtomCluster, which places and draws
    /// them.
    /// </summary>
    class Atom : ModelGameObject, IAttractable, IShiftDimensionListener
    {
        #region Constants
        /// <summary>
        /// Model scale of a new atom. AtomCluster sets its own children to 0.09.
        /// </summary>
        private const float ATOM_SCALE = 0.1f;
        /// <summary>
        /// Speed at which an atom flies to the core attracting it.
        /// </summary>
        private const float ATTRACTION_SPEED = 200f;
        /// <summary>
        /// Alpha lost per update while fading out of a shifting dimension.
        /// </summary>
        private const float FADE_STEP = 0.05f;
        #endregion

        #region Fields
        /// <summary>
        /// One shape and one body are shared by all atoms: a sphere of radius 0.3 with a mass of
        /// 1.
        /// </summary>
        private static ShapeDescription gAtomShape;
        private static BodyDescription gAtomBody;

        private ConfigType mConfigType;
        private Vector3 mOrbitDirection;
        private DisposableGameObject mTarget;
        private bool mFadingOut;
        #endregion

        #region Constructors
        static Atom()
        {
            gAtomShape = new SphereShapeDescription(0.3f);
            gAtomBody = new BodyDescription(1f);
        }

        public Atom(ControllerObject parent, ConfigType configType, Vector3 position)
            : this(parent, configType, position, 0)
        {
        }

        /// <summary>
        /// Creates an atom with the model and colour of its type. It starts as a free atom: its
        /// actor is in the free group, reports contacts without pushing what it touches, and maps
        /// back to the atom. AtomCluster.AddAtom turns the collision off for bonded atoms.
        /// </summary>
        public Atom(ControllerObject parent, ConfigType configType, Vector3 position, int id)
            : base(parent, ModelFactory.GetModel(configType), ColorMap.GetModelColor(configType), position,
                ATOM_SCALE, gAtomShape, gAtomBody, 1.0f, id)
        {
            mConfigType = configType;

            PhysicsEngine.SetActorCollisionGroup(Actor, PhysicsEngine.FREE_GROUP);
            Actor.Group = PhysicsEngine.FREE_GROUP;
            Actor.RaiseActorFlag(ActorFlag.DisableResponse);
        }
        #endregion

        #region Properties
        public ConfigType ConfigType { get { return mConfigType; } }

        /// <summary>
        /// Sets the axis the atom orbits its cluster around.
        /// </summary>
        public Vector3 OrbitDirection
        {
            set { mOrbitDirection = value; }
        }

        /// <summary>
        /// The core whose field the atom entered; the atom flies to it.
        /// </summary>
        public DisposableGameObject Target
        {
            get { return mTarget; }
            set { mTarget = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Updates a free atom: it follows its actor, flies to the core attracting it, and is
        /// removed once out of range. Its unit of dimension energy goes back to the pool when it
        /// is removed without being picked up.
        /// </summary>
        public sealed override void Update()
        {
            if (NeedRemoval)
                return;

            base.Update();

            if (mFadingOut)
            {
                Alpha = Math.Max(0.0f, Alpha - FADE_STEP);
                return;
            }

            // A target that is gone no longer attracts.
            if (mTarget != null && mTarget.NeedRemoval)
                mTarget = null;

            if (mTarget != null)
            {
                Vector3 diff = mTarget.Position - Position;
                float distance = diff.Length();
                if (distance != 0)
                    Actor.LinearVelocity = ATTRACTION_SPEED * diff / distance;
            }

            if (GameWorld.IsOutOfRange(Position))
            {
                NeedRemoval = true;
                GameWorld.Dimension.RemainingEnergy++;
            }
        }

        public void BeginShiftDimension()
        {
            mFadingOut = true;
        }

        /// <summary>
        /// Atoms of the old dimension are removed, and their energy goes back to its pool.
        /// </summary>
        public void EndShiftDimension()
        {
            if (mFadingOut && !NeedRemoval)
            {
                NeedRemoval = true;
                GameWorld.Dimension.RemainingEnergy++;
            }
        }
        #endregion
    }
}
