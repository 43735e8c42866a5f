/*
 * A homing bullet that flies its normal course for a startup period and then launches itself at a
 * fixed target. After 60 updates, counted only while the target is not marked for removal, it
 * drops its velocity and takes one impulse of 50 toward the target's position at that moment.
 */
namespace Alnetix.World.GameObjects.Weapons
{
    using System;

    using Microsoft.Xna.Framework;
    using StillDesign.PhysX;

    internal class FangUnit : Bullet
    {
        /// <summary>
        /// Counts down once per Update. When it reaches zero the launch fires, and after that the
        /// countdown does nothing.
        /// </summary>
        private int mRemainingStartupTime = 60;

        private DisposableGameObject mTarget = null;

        public FangUnit(ControllerObject parent, WeaponProperty weaponProperty,
            Vector3 direction, DisposableGameObject target) :
            base(parent, weaponProperty, direction)
        {
            mTarget = target;
        }

        protected sealed override void Dispose(bool isDisposing)
        {
            // The target reference is released before the base dispose runs.
            mTarget = null;

            base.Dispose(isDisposing);
        }

        public sealed override void Update()
        {
            base.Update();

            // While the target is marked for removal, the countdown is frozen. The base bullet
            // update still runs.
            if (mTarget.NeedRemoval)
            {
                return;
            }

            if (mRemainingStartupTime > 0)
            {
                if (--mRemainingStartupTime == 0)
                {
                    // Startup sequence complete
                    Actor.LinearVelocity = Vector3.Zero;
                    // The direction is normalized, so the impulse has the same strength at any
                    // distance.
                    Actor.AddLocalForce(50f * Vector3.Normalize(mTarget.Position - Position),
                        ForceMode.Impulse);
                }
            }
        }
    }
}
