namespace Alnetix.World.Clusters {
    using System;
    using Alnetix.World.GameObjects;
    using Alnetix.World.Physics;
    using AlnetixUtil;
    using Inputs;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using StillDesign.PhysX;

    /// <summary>
    /// A collection of Atoms, whose orientation changes according to the direction vector
    /// that is specified.
    /// They orbit around the direction at a set orbit distange while in motion.
    /// (Direction inputted does not have to be a unit vector)
    /// </summary>
    abstract class DirectedCluster : AtomCluster {

        /// <summary>
        /// Is the radius of the cluster from the center of the spaceship
        /// when at rest.
        /// </summary>
        protected float radius;
        protected Vector3 parentPos;
        protected Vector3 relPos;
        protected Vector3 direction = Vector3.UnitZ;
        /// <summary>
        /// Is the orientation of the model, which is not changed compared to UnitY
        /// in world coordinates.
        /// </summary>
        protected Vector3 frontAxis;
        /// <summary>
        /// The current angle of the atoms orbiting around the direction.
        /// </summary>
        private float rotationAngle;
        /// <summary>
        /// At a speed of 1, each Update advances 2π/200, so one full orbit takes 200 updates.
        /// </summary>
        private float rotationSpeed = 1f, rotationUnit = MathHelper.TwoPi / 200; 
        public DirectedCluster(Vector3 pos, ControllerObject c, Vector3 front, Vector3 up, AtomCollection pieces)
            : base(pos, c, pieces) {
            // The resting radius is the starting distance from the parent. Subclasses may
            // overwrite it after this constructor runs.
            this.radius = (pos - (parentPos = ParentController.Position)).Length();
            relPos = pos;
            frontAxis = front;
        }

        public DirectedCluster(Vector3 pos, ControllerObject c, Vector3 front, Vector3 up)
            : this(pos, c, front, up, null) { }
        /// <summary>
        /// This sets the cluster's offset from the orgin at random.
        /// </summary>
        public DirectedCluster(float range, ControllerObject c, Vector3 front, Vector3 up, AtomCollection pieces)
            : this(c.Position + RandomHelper.RandomNormalizedVector3(range), c, front, up, pieces) { }

        public override sealed void AddAtom(Atom a) {
            base.AddAtom(a);
        }

        /// <summary>
        /// Removes a total number of atoms from this cluster via removal from the end of the list.
        /// 
        /// WARNING: This DISPOSES of the atoms!! If they are ALSO on the foreground, there will be a disposed atoms there, leading to an error ASAP.
        /// </summary>
        public void RemoveAtoms(int num) {
            // num must also not exceed the atom count, otherwise the start index is negative and
            // indexing throws.
            if (num <= 0) throw new ArgumentException("Cannot remove 0 or fewer atoms from a cluster.");
            int count = children.Count;
            // Atoms are disposed before they are removed, while they can still be reached by
            // index.
            for (int i = count - num; i < count; ++i) children[i].Dispose();
            children.RemoveRange(count - num, num);
        }

        /// <summary>
        /// Places the cluster along its direction from the parent, advances the
        /// orbit angle and positions the atoms in a circle around the direction.
        /// </summary>
        public override void Update() {
            
                Position = (parentPos = ParentController.Position) + direction * radius + offset;
                rotationAngle += rotationUnit * rotationSpeed;
                if (rotationAngle > MathHelper.TwoPi) rotationAngle -= MathHelper.TwoPi;

                Orientation = ParentController.Orientation;
                // The orbit circle is built in the XZ plane, whose normal is UnitY. This rotation
                // turns that plane so the circle lies perpendicular to direction.
                var rotation = GameEngine.RotateToVector(Vector3.UnitY, direction);
                var atomOrientation = GameEngine.RotateToVector(frontAxis, direction);
                int i = 0;
                // Spreads the atoms evenly, for example four atoms sit π/2 apart. With no atoms
                // the ForEach does nothing.
                float thetaOffset = MathHelper.TwoPi / children.Count;
                // A single atom sits at the cluster center instead of on the orbit circle.
                if (children.Count == 1) {
                    children[0].Position = Position;
                    children[0].Actor.SetCenterOfMassOffsetGlobalPosition(Position);
                    children[0].Orientation = atomOrientation;
                }
                else children.ForEach((child) => {
                    float angle = i * thetaOffset + rotationAngle;
                    float x = orbitDist * GameEngine.Cos(angle), z = orbitDist * GameEngine.Sin(angle);
                    Vector3 rotated_atom_pos = new Vector3(x, 0, z);
                    child.Position = Position + Vector3.Transform(rotated_atom_pos, rotation);
                    child.Orientation = atomOrientation;
                    child.Actor.SetCenterOfMassOffsetGlobalPosition(Position);
                    ++i;
                });
                // Refreshed only here, so BondOriginPosition is current only after Update.
                bondOriginPosition = Position + BondOffset;
            }

        public float RotationSpeed {
            get {
                return rotationSpeed;
            }
            set {
                rotationSpeed = value;
            }
        }
    }
}
