/*
 * Holds a cluster of atoms at the fixed local offset (0, 0.5, -0.5) from its controller instead of
 * letting it spin: each update zeroes the rotation speed and sets the direction to that offset
 * rotated by the current orientation.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Alnetix.World;
using Alnetix.World.GameObjects;

namespace Alnetix.World.Clusters
{
    class BatteryCluster : DirectedCluster
    {
        private Vector3 stationaryPos;

        public BatteryCluster(ControllerObject c, AtomCollection pieces)
            : base(new Vector3(0, .5f, -.5f), c, -Vector3.UnitZ, Vector3.UnitY, pieces)
        {
            this.orbitDist = .3f;
            this.stationaryPos = new Vector3(0, .5f, -.5f);
            this.radius = 2f;

            this.relPos = this.stationaryPos;
        }

        /// <summary>
        /// Fills the cluster with num atoms of the Capacity type.
        /// </summary>
        public BatteryCluster(ControllerObject c, int num)
            : this(c, new AtomCollection(AlnetixUtil.ConfigType.Capacity, num))
        {
        }

        public sealed override void Update()
        {
            this.RotationSpeed = 0;

            // Set before base.Update, so the base call sees this frame's direction.
            this.direction = Vector3.Transform(stationaryPos, this.Orientation);
            base.Update();

        }
    }
}
