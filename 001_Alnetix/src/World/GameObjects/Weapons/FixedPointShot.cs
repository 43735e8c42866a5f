using System;
using Microsoft.Xna.Framework;

namespace Alnetix.World.GameObjects.Weapons
{
    /// <summary>
    /// A laser-like shot that flies straight from where it is placed to a fixed point, reaching it
    /// when its life runs out, and is then removed. Its life is in milliseconds, like the life of
    /// the trail particles drawn along the same line; a life shorter than one update crosses the
    /// whole line in a single step.
    /// </summary>
    class FixedPointShot : Bullet
    {
        #region constants

        /// <summary>
        /// Milliseconds the physics advances in each update (PhysicsEngine steps 1/60 s).
        /// </summary>
        private const float STEP_TIME = 1000f / 60f;

        #endregion

        #region variables

        private Vector3 mTargetPoint;

        /// <summary>
        /// Milliseconds left until the shot reaches its point.
        /// </summary>
        private float mRemainingTime;

        #endregion

        #region ctors

        /// <summary>
        /// Creates the shot. The caller places it afterwards; the flight starts from wherever it
        /// is at its first update.
        /// </summary>
        /// <param name="parent">Parent object of this shot</param>
        /// <param name="weaponProperty">Properties of the weapon</param>
        /// <param name="direction">Initial velocity, until the first update aims the shot</param>
        /// <param name="targetPoint">The fixed point the shot flies to</param>
        /// <param name="life">Milliseconds to reach the point</param>
        public FixedPointShot(ControllerObject parent, WeaponProperty weaponProperty,
            Vector3 direction, Vector3 targetPoint, float life)
            : base(parent, weaponProperty, direction)
        {
            mTargetPoint = targetPoint;
            mRemainingTime = life;
        }

        #endregion

        #region game services

        public sealed override void Update()
        {
            base.Update();

            if (NeedRemoval)
                return;

            // The point is reached; the shot ends there.
            if (mRemainingTime <= 0)
            {
                NeedRemoval = true;
                return;
            }

            // A point out of range is brought back along the way to the range's end.
            Vector3 way = mTargetPoint - Position;
            if (way.Length() > MAX_RANGE)
                mTargetPoint = Position + Vector3.Normalize(way) * MAX_RANGE;

            // The velocity covers the rest of the way in the remaining time, but in no less than
            // one physics step, so the shot lands on the point instead of overshooting it.
            Actor.LinearVelocity = (mTargetPoint - Position) * 1000f / Math.Max(mRemainingTime, STEP_TIME);
            mRemainingTime -= GameWorld.ElapsedUpdateTime;
        }

        #endregion
    }
}
