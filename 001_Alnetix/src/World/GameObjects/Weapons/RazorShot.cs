using System;
using Microsoft.Xna.Framework;

using Alnetix.World.GameObjects;

namespace Alnetix.World.GameObjects.Weapons
{
    class RazorShot : Bullet
    {
        #region Data
        int targetIndex;
        float speed;
        Vector3[] target;

        /// <summary>
        /// Start position of the current path segment
        /// </summary>
        Vector3 originalPos;
        float distSquaredFromOrigPos;
        #endregion

        #region Methods
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent">Parent object of this shot</param>
        /// <param name="weaponProperty">Properties of the weapon</param>
        /// <param name="direction">Initial direction of the shot</param>
        /// <param name="speed">Speed along the path</param>
        /// <param name="target">Points of the path</param>
        public RazorShot(ControllerObject parent, WeaponProperty weaponProperty,
            Vector3 direction, float speed, Vector3[] target)
            : base(parent, weaponProperty, direction, gMediumBulletShape, false)
        {
            // target must hold at least one point, because the first leg is measured to target[0]
            // below.
            this.target = target;

            // Get the original position
            originalPos = Position;

            this.speed = speed;
            // No velocity is set here. The first leg follows the initial direction until the shot
            // has gone as far as target[0] is from the spawn point.
            distSquaredFromOrigPos = Vector3.DistanceSquared(target[targetIndex], originalPos);
        }

        /// <summary>
        /// Updates the razor
        /// </summary>
        public sealed override void Update()
        {
            // Regular update for expiring
            base.Update();

            // The RazorShot actually begins to pull towards its target
            if (targetIndex >= target.Length)
            {
                return; // Return once the path is finished
            }

            // Route checker
            if (Vector3.DistanceSquared(Position, originalPos) > distSquaredFromOrigPos)
            {
                // After the last point the index moves past the end, so later Updates return early
                // and the shot keeps its last velocity.
                if (targetIndex + 1 >= target.Length)
                {
                    // Let the shot go forward
                    targetIndex ++;
                    return;
                }
                // The next leg starts from where the shot actually is, overshoot included.
                originalPos = Position;

                targetIndex ++;

                distSquaredFromOrigPos = Vector3.DistanceSquared(target[targetIndex], originalPos);

                // Every leg uses the same speed; only the direction changes.
                Actor.LinearVelocity = speed * Vector3.Normalize(target[targetIndex] - originalPos);
            }
        }
        #endregion
    }
}
