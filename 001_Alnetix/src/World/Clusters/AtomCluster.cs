namespace Alnetix.World.Clusters {
    using System.Collections.Generic;
    using Alnetix.World.Configurations;
    using Alnetix.World.Configurations.Effects;
    using StillDesign.PhysX;
    using Microsoft.Xna.Framework;
    using Alnetix.World.GameObjects;
    using Alnetix.World.Inventories;
    using Alnetix.World.Physics;
    using AlnetixUtil;
    /// <summary>
    /// A collection of Atoms, which are held together
    /// </summary>
    abstract class AtomCluster : DisposableGameObject, ISimpleDrawable {
        /// <summary>
        /// Description for an AtomCluster
        /// Cluster's actors have a single small sphere shape.
        /// </summary>
        static readonly ActorDescription CLUSTER_ACTOR_DESCRIPTION = new ActorDescription() {
            BodyDescription = new BodyDescription(1.0f)
        };

        /// <summary>
        /// The sphere shape is added once to the shared description, so every cluster actor created
        /// from it gets the same single shape. Adding it again per instance would stack extra
        /// shapes on later actors.
        /// </summary>
        static AtomCluster(){
            CLUSTER_ACTOR_DESCRIPTION.Shapes.Add(new SphereShapeDescription(0.1f));
        }

        /// <summary>
        /// Stats returns this one shared instance when no configuration is set, so callers never
        /// receive null.
        /// </summary>
        static readonly ConfigStats EMPTY_STATS = new ConfigStats();
        protected float orbitDist = 0.5f;
        protected Vector3 position, bondOriginPosition;
        private Actor actor;
        private ControllerObject parentController;
        private ClusterConfiguration mClusterConfig;
        private HasEffect mEffect;
        protected List<Atom> children = new List<Atom>();
        protected Vector3 offset = Vector3.Zero, bond_offset = Vector3.Zero;

        public AtomCluster(Vector3 pos, ControllerObject parent, AtomCollection col) {
            this.parentController = parent;
            // The actor has collisions disabled. It only carries the cluster's position and
            // orientation.
            actor = GameWorld.PhysicsEngine.CreateActor(CLUSTER_ACTOR_DESCRIPTION);
            actor.RaiseActorFlag(ActorFlag.DisableCollision);
            // The chained assignment keeps the cached field and the actor position identical from
            // the start.
            position = actor.GlobalPosition = pos;
            this.id = parent.ID;
            if (col != null) {
                // The array index is cast straight to ConfigType, so the order of the counts must
                // match the enum order. A zero count adds no atoms.
                int[] atomCounts = col.Atoms;
                for (int i = 0; i < atomCounts.Length; ++i) {
                    AddAtoms(atomCounts[i], (ConfigType)i);
                }
            }
        }

        /// <summary>
        /// Gets the game object that owns this Atom typed object
        /// </summary>
        public ControllerObject ParentController {
            get {
                return parentController;
            }
        }

        /// <summary>
        /// Gets the physx actor of this cluster.
        /// </summary>
        public Actor Actor {
            get {
                return actor;
            }
        }

        public override Vector3 Position {
            get {
                return position;
            }
            set {
                // Writes both the field and the actor so Position and the actor position never
                // diverge.
                actor.GlobalPosition = position = value;
            }
        }

        /// <summary>
        /// Gets the position clusters where the children of the cluster's 
        /// BondAtom should bond to initially.
        /// Update the position before accessing this value.
        /// </summary>
        public Vector3 BondOriginPosition {
            get {
                return bondOriginPosition;
            }
        }

        /// <summary>
        /// Get or set the offset for this cluter.
        /// Setting it also sets the bond offset to half of the value.
        /// </summary>
        public Vector3 Offset {
            get {
                return offset;
            }
            set {
                offset = value;
                // The bond offset is always half the offset. For example, an offset of (0, 0, 2)
                // gives a bond offset of (0, 0, 1).
                bond_offset = value / 2f;
            }
        }

        /// <summary>
        /// This is the position between the cluster and the center of mass
        /// when bonded.
        /// The default value is half of the offset.
        /// </summary>
        public Vector3 BondOffset {
            get {
                return bond_offset;
            }
        }
        /// <summary>
        /// Gets the position of the visible model: the actor's local center of mass,
        /// rotated by the actor's orientation and added to the cluster's position.
        /// </summary>
        public Vector3 ModelPosition {
            get {
                // Example: with a local center of mass of (0, 0, 1), an identity orientation and a
                // position of (5, 0, 0), the model position is (5, 0, 1).
                return Vector3.Transform(actor.CenterOfMassLocalPosition, actor.GlobalOrientationQuat) + position;
            }
        }

        public Quaternion Orientation {
            get {
                return actor.GlobalOrientationQuat;
            }
            set {
                actor.GlobalOrientationQuat = value;
            }
        }
        /// <summary>
        /// Gets or sets the cluster configuration
        /// for the configuration item this Cluster belongs to.
        /// </summary>
        public ClusterConfiguration ClusterConfig {
            get {
                return mClusterConfig;
            }
            set {
                mClusterConfig = value;
            }
        }
        /// <summary>
        /// Gets the stats for the configuration item 
        /// this Atom Cluster belongs to .
        /// </summary>
        public ConfigStats Stats {
            get {
                return mClusterConfig == null ? EMPTY_STATS : mClusterConfig.Stats;
            }
        }
        /// <summary>
        /// Gets or sets the Effect (e.g. engine effect) of this Atom Cluster
        /// </summary>
        public HasEffect Effect {
            get {
                return mEffect;
            }
            set {
                mEffect = value;
            }
        }

        /// <summary>
        /// Gets the list of atoms which are a part of this cluster.
        /// </summary>
        public List<Atom> Children {
            get {
                return children;
            }
        }

        /// <summary>
        /// Adds an atom to this Atom Cluster.
        /// </summary>
        public virtual void AddAtom(Atom a) {
            children.Add(a);
            // Every atom passes through here, so scale, disabled collision and collision group are
            // applied the same way to all children.
            a.SetScale(0.09f);
            a.Actor.RaiseActorFlag(ActorFlag.DisableCollision);
            PhysicsEngine.SetActorCollisionGroup(a.Actor, PhysicsEngine.ATOM_GROUP);
        }

        /// <summary>
        /// The total number of new Atoms to add to this cluster is given as an argument,
        /// as well as the type of the atom. Each new atom starts at the parent's position.
        /// </summary>
        public void AddAtoms(int num, ConfigType type) {
            for (int i = 0; i < num; ++i) {
                // Each atom is built at the parent's current position and with the parent's ID. A
                // num of zero or less adds nothing.
                AddAtom(new Atom(ParentController, type, ParentController.Position, ParentController.ID));
            }
        }

        /// <summary>
        /// Shows or hides the selection glow on all atoms of this cluster.
        /// </summary>
        public void SetMouseSelected(bool isSelected) {
            children.ForEach(atom => atom.ShowGlow = isSelected);
        }

        /// <summary>
        /// Prepares to draw this cluster to a mouse selector
        /// via a mouse selector visit.
        /// </summary>
        /// <param name="mouseSelector">The mouse selector to add this cluster to</param>
        public virtual void MouseSelectorVisit(MouseSelector mouseSelector) {
            mouseSelector.Visit(this, position, 10f);
        }

        #region ISimpleDrawable Members

        /// <summary>
        /// Draws all atoms of this cluster.
        /// </summary>
        public override void Draw() {
            children.ForEach(a => a.Draw());
        }

        /// <summary>
        /// An implementation of ISimpleDrawable
        /// </summary>
        public virtual void DrawSimple() {
            children.ForEach(a => {
                // The atom is drawn at full alpha and relative to the cluster's position, for
                // drawing the model in isolation. Alpha and position are restored after Draw, so
                // the atom's world state is unchanged afterwards.
                float alpha = a.Alpha;
                a.Alpha = 1.0f;
                a.Position -= position;
                a.Draw();
                a.Position += position;
                a.Alpha = alpha;
            });
        }
        #endregion

        /// <summary>
        /// Disposes unmanaged resources of this cluster and all children atoms
        /// </summary>
        protected override void Dispose(bool isDisposing) {
            // Atoms are disposed before the cluster's own actor. Afterwards children and actor are
            // null, so the cluster must not be updated or drawn again.
            if (isDisposing) {
                // First dispose all atoms
                children.ForEach(atom => atom.Dispose());
                // Then cleanly release neccesary resources
                actor.Dispose();
            }
            // Ready for removal
            NeedRemoval = true;
            children = null;
            actor = null;
            mEffect = null;
            base.Dispose(isDisposing);
        }
    }


}
