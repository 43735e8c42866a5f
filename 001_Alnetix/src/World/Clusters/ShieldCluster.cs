/*
 * Turns a shield cluster toward the nearest target of its parent controller. Every few frames it
 * rescans with NearestTarget, and on each frame it eases its direction toward that target before
 * the base cluster update runs.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Alnetix.World.Particles;
using Alnetix.World.GameObjects;
using AlnetixUtil;


namespace Alnetix.World.Clusters
{
    class ShieldCluster : DirectedCluster
    {
        #region constants
        /// <summary>
        /// Frames between rescans. The timer counts down from 10 past 0, so a rescan happens every
        /// 11 updates.
        /// </summary>
        const int
            SCAN_COOLDOWN = 10;
        #endregion




        #region variables


        ControllerObject aimTarget;
        int scanTimer;

        #endregion
        #region ctors

        public ShieldCluster(ControllerObject c, AtomCollection pieces) : base(3.5f, c, Vector3.UnitY, -Vector3.UnitZ, pieces)
        {
            orbitDist = .5f;
            scanTimer = 0;
        }
        /// <summary>
        /// Builds its pieces as num Defense atoms.
        /// </summary>
        public ShieldCluster(ControllerObject c, int num) : this(c, new AtomCollection(ConfigType.Defense, num)) { }

        #endregion
        #region managed resources

        protected sealed override void Dispose(bool isDisposing)
        {
            aimTarget = null;
            base.Dispose(isDisposing);
        }

        #endregion

        #region game services
        public sealed override void Update()
        {
            scanTimer--;
            var parentPos = ParentController.Position;
            // On the first update the timer drops from 0 to -1, so the cluster scans straight
            // away.
            if (scanTimer < 0)
            {
                scanTimer = SCAN_COOLDOWN;
                if (aimTarget != null && aimTarget.NeedRemoval)
                {
                    aimTarget = null;
                }

                //If scan target does not exist, or scan is over
                aimTarget = ParentController.NearestTarget();
            }


            //stop when there is no aim target
            if (aimTarget != null && !aimTarget.NeedRemoval)
            {
                relPos = aimTarget.Position - parentPos;
                // Only NaN is unequal to itself, so a NaN X makes the cluster fall back to its own
                // Position.
                if (relPos.X != relPos.X)
                    relPos = Position;
                // Each frame moves the direction 10% of the way toward the unit vector that points
                // at the target.
                direction = Vector3.Lerp(direction, Vector3.Normalize(relPos), .1f);
            }
            base.Update();
        }


        #endregion
    }
}
