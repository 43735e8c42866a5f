/*
 * Steers a bullet toward its target every frame. As soon as the target is marked for removal, the
 * bullet is marked too.
 */
using Microsoft.Xna.Framework;
using StillDesign.PhysX;
using Alnetix.World.Particles;
using Alnetix.Graphics;


namespace Alnetix.World.GameObjects.Weapons
{
    /// <summary>
    /// A projectile that acts to seek a target within a certain range.
    /// </summary>
    class HomingShot : Bullet
    {

        #region variables

        /// <summary>
        /// Set once in the constructor and released in Dispose.
        /// </summary>
        DisposableGameObject target;

        #endregion

        #region ctors

        public HomingShot(ControllerObject parent, WeaponProperty weaponProperty, Vector3 direction, DisposableGameObject target)
            : base(parent, weaponProperty, direction)
        {
            this.target = target;
        }

        #endregion
        #region managed resources

        //dispose target
        protected sealed override void Dispose(bool isDisposing)
        {
            target = null;
            base.Dispose(isDisposing);
        }

        #endregion

        #region game services

        public sealed override void Update()
        {
            //use base update
            base.Update();

            //do homing logic
            if (!target.NeedRemoval)
            {
                var dir = target.Position - Position;
                float len = dir.Length();
                // Within 50 units, the velocity is set straight to 300 along the unit vector
                // toward the target. Farther out, an impulse of 5 along that unit vector nudges
                // the bullet, so a target 100 away is pushed along dir / 100 times 5.
                if (len < 50)
                {
                    Actor.LinearVelocity = 300 * dir / len;
                    return;
                }
                else
                {
                    Actor.AddLocalForce(5 * dir / len, ForceMode.Impulse);
                    return;
                }
            }
            // Reached only when the target is marked for removal.
            NeedRemoval = true;


        }

        #endregion



    }
}
