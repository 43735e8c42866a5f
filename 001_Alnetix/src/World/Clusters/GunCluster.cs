using System;
using Microsoft.Xna.Framework;

using Alnetix.World.GameObjects;

namespace Alnetix.World.Clusters
{
    /// <summary>
    /// Cluster that is shooting projectiles
    /// </summary>
    class GunCluster : DirectedCluster
    {
        #region Methods

        /// <summary>
        /// Constructor
        /// </summary>
        public GunCluster(ControllerObject c, AtomCollection pieces)
            : base(4, c, Vector3.UnitY, -Vector3.UnitZ, pieces)
        {
            // Orbit distance
            orbitDist = 0.25f;

            // When this controller isn't the player controller, 
            // the direction of the guns are random
            if (!c.IsPlayer)
            {
                // An AI gun's direction is picked once here. Update overrides direction only for
                // the player.
                direction = RandomHelper.RandomNormalizedVector3();
            }

            // Random offset of length 1.5
            offset = RandomHelper.RandomNormalizedVector3(1.5f);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public GunCluster(ControllerObject c, int numGuns) 
            : this(c, new AtomCollection(AlnetixUtil.ConfigType.Attack, numGuns))
        { }

        /// <summary>
        /// Updates the gun
        /// </summary>
        public override sealed void Update()
        {
            if (ParentController.IsPlayer)
            {
                // Player guns follow the mouse ray direction each frame, not TargetDirection.
                direction = GameWorld.MouseSelector.MouseDirection;
            }

            // relPos is refreshed before base.Update so the base update sees this frame's offset.
            relPos = Position - parentPos + Offset;
            base.Update(); // Call Base update
        }     

        #endregion
    }
}
