/*
 * Makes a cluster of atoms circle its parent controller instead of holding a position of its own.
 * The position getter adds a fixed random offset, rotated by the physics actor's orientation, to
 * the parent's position. Because the actor spins at a constant angular velocity with no damping,
 * the cluster orbits. Each added atom is placed at a random offset in the same way and spun around
 * the cluster's position. Draw moves every atom to its rotated spot, draws it, and then puts it
 * back. Orbit is a plain bundle of start position, center, direction and radius.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using AlnetixUtil;
using Alnetix.World.GameObjects;
using Alnetix.Graphics;

namespace Alnetix.World.Clusters
{
    class OrbitingCluster : AtomCluster
    {
        private Orbit orbit;

        private Vector3 orbitOffset;      // rand normalized vector * orbit radius

        public OrbitingCluster(Orbit orbit, ControllerObject controller, AtomCollection pieces)
            : base(orbit.InitialPosition, controller, pieces)
        {
            this.orbit = orbit;

            // The overriding getter never reads the base position, so this only resets what the
            // base stores. The visible position always comes from the parent plus the rotated
            // offset.
            Position = Vector3.Zero;
                    
            // Init dist from satellite position (offset to satellite placer)
            orbitOffset = RandomHelper.RandomNormalizedVector3(orbit.Radius);

            Vector3 toFromDir = Vector3.Normalize(-orbitOffset);

            // Calculate orbit direction
            Vector3 randomOrbitDir = RandomHelper.RandomNormalizedVector3();
            // Removes the part of the random axis that lies along the line to the center, leaving
            // an axis perpendicular to the offset. For example, toward (0,0,-1) with random
            // (0.6,0,0.8) gives a dot of -0.8, leaves (0.6,0,0), and normalizes to (1,0,0).
            randomOrbitDir -= toFromDir * Vector3.Dot(randomOrbitDir, toFromDir);
            randomOrbitDir = Vector3.Normalize(randomOrbitDir);

            Actor.AngularDamping = 0.0f;
            // Pi radians per physics time unit is one full orbit every two units. It never slows,
            // because damping was just set to zero.
            Actor.AngularVelocity = randomOrbitDir * MathHelper.Pi;
        }

        public OrbitingCluster(Orbit orbit, ControllerObject controller, ConfigType type, int num) : this(orbit, controller, new AtomCollection(type, num)) { }

         public OrbitingCluster(Orbit orbit, ControllerObject parent, ConfigType type) : this(orbit, parent, new AtomCollection(type, 1)) { }

         /// <summary>
         /// Position
         /// </summary>
         public sealed override Vector3 Position
         {
             // The offset is fixed; only the actor's orientation changes, which moves the cluster
             // around the parent while keeping the same distance.
             get { return ParentController.Position + Vector3.Transform(orbitOffset, Actor.GlobalOrientation); }
             set { base.Position = value; }
         }

         /// <summary>
         /// Add atom
         /// </summary>
         public sealed override void AddAtom(Atom atom)
         {
             base.AddAtom(atom);

             // Calc offset from satellite
             Vector3 offset = RandomHelper.RandomNormalizedVector3(orbitDist);

             // Calculate position relative to satellite
             Vector3 objectPosition = Position + offset;
             // This uses the same perpendicular-axis construction as the constructor, here
             // relative to the atom's own offset from the cluster.
             Vector3 toFromDir = Vector3.Normalize(-offset);

             // Calculate orbit direction
             Vector3 randomOrbitDir = RandomHelper.RandomNormalizedVector3();
             randomOrbitDir -= toFromDir * Vector3.Dot(randomOrbitDir, toFromDir);
             randomOrbitDir = Vector3.Normalize(randomOrbitDir);
             atom.OrbitDirection = randomOrbitDir;

             atom.Position = objectPosition;
             // Putting the atom's center of mass at the cluster position makes its spin sweep it
             // around the cluster rather than turning it in place.
             atom.Actor.SetCenterOfMassOffsetGlobalPosition(Position);
             // TwoPi spins each atom twice as fast as the cluster's own Pi rate.
             atom.Actor.AngularVelocity = randomOrbitDir * MathHelper.TwoPi;
             atom.Actor.AngularDamping = 0.0f;
         }

        /// <summary>
        /// Satellite mouse selector visit
        /// </summary>
        public sealed override void MouseSelectorVisit(MouseSelector mouseSelector)
        {
            mouseSelector.Visit(this, 10);
        }

        /// <summary>
        /// Nothing is done per frame here; the orbiting comes entirely from the actors' angular
        /// velocities set at construction and in AddAtom.
        /// </summary>
        public sealed override void Update()
        {
        }

        public sealed override void Draw()
        {
            Vector3 originalPos;
            foreach (Atom atom in children)
            {
                originalPos = atom.Position;
                // Places the atom at its center-of-mass offset rotated by its current orientation
                // around the cluster. Its stored position is restored straight after drawing, so
                // the physics state is untouched.
                atom.Position = Position + Vector3.Transform(atom.Actor.CenterOfMassLocalPosition, atom.Orientation);
                atom.Draw();
                atom.Position = originalPos;
            }
        }

        public sealed override void DrawSimple()
        {
            float prev;
            Vector3 orig;
            foreach (Atom atom in children)
            {
                // This pass forces full opacity and draws each atom at its local center-of-mass
                // position without the cluster offset. It then restores both alpha and position,
                // so stealth transparency set elsewhere is preserved.
                prev = atom.Alpha;
                atom.Alpha = 1.0f;
                orig = atom.Position;
                atom.Position = atom.Actor.CenterOfMassLocalPosition;
                atom.Draw();
                atom.Position = orig;
                atom.Alpha = prev;
            }
        }

        public Orbit Orbit
        {
            get { return orbit; }
        }
    }

    /// <summary>
    /// Among these fields, only InitialPosition and Radius are read in this file; the cluster
    /// ignores Center and Direction.
    /// </summary>
    public struct Orbit
    {
        public Vector3 InitialPosition;
        public Vector3 Center;
        public Vector3 Direction;
        public float Radius;

        /// <summary>
        /// Constructor
        /// </summary>
        public Orbit(Vector3 initialPosition, Vector3 center, Vector3 direction, float radius)
        {
            InitialPosition = initialPosition;
            Center = center;
            Direction = direction;
            Radius = radius;
        }
    }
}
