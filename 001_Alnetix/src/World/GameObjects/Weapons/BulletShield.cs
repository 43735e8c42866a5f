/*
 * Keeps a long-lived bullet circling its parent. Each update places it on one of three paths,
 * picked at random, that are built from two advancing angles. It is marked for removal as soon as
 * the parent is.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using StillDesign.PhysX;
using AlnetixUtil;


namespace Alnetix.World.GameObjects.Weapons
{
    /// <summary>
    /// A bullet that stays around the parent, and acts as a shield for the parent.
    /// </summary>
    class BulletShield : Bullet
    {

        #region ctors

        /// <summary>
        /// Picks which axes carry the circle. Axis1 circles in X-Y with Z swinging, Axis2 circles
        /// in X-Z with Y swinging, and any other value circles in Y-Z with X swinging.
        /// </summary>
        enum RotatingType
        {
            Axis1,
            Axis2,
            Axis3,
        }
        float
            mTheta,
            mZenith,
            mRadius;
        RotatingType mRotateType;

        public BulletShield(ControllerObject parent, WeaponProperty weaponProperty, Vector3 direction)
            : base(parent, weaponProperty, direction, gBulletShape, false)
        {
            Life = 1000; //big number, ie. invincible
            LinearVelocity = Vector3.Zero; //stand still
            // Integer radius from 5 to 19, since the upper bound is exclusive.
            mRadius = RandomHelper.Random(5, 20);
            // Random(3) gives 0 to 2, which is one of the three enum values.
            mRotateType = (RotatingType)RandomHelper.Random(3);

            // The trail colour is the parent's diffuse colour moved 40% toward white.
            var c = Color.Lerp(parent.DiffuseColor, Color.White, .4f);
            GenerateTrailParticles(5, BULLET_SCALE, 1500, c);
        }
        #endregion

        #region game services

        public sealed override void Update()
        {
            //normal update
            base.Update();

            if (ParentController.NeedRemoval)
            {
                NeedRemoval = true;
                return;
            }

            //logic to determine position
            mTheta += BULLET_MASS;
            mZenith += BULLET_SCALE;
            Vector3 myPos;
            var cosZenith = GameEngine.Cos(mZenith);
            var sinZenith = GameEngine.Sin(mZenith);
            var cosTheta = GameEngine.Cos(mTheta);
            switch (mRotateType)
            {
                case RotatingType.Axis1:
                    myPos = new Vector3(cosZenith, sinZenith, cosTheta);
                    break;
                case RotatingType.Axis2:
                    myPos = new Vector3(sinZenith, cosTheta, cosZenith);
                    break;
                default:
                    myPos = new Vector3(cosTheta, cosZenith, sinZenith);
                    break;
            }
            // LinearVelocity holds the offset from the parent. Take radius 10 and both angles 0
            // under Axis1: myPos is (1, 0, 1), so the bullet sits at the parent minus (10, 0, 10),
            // about 14.1 away.
            LinearVelocity = mRadius * myPos;
            Position = ParentController.Position - LinearVelocity;
        }
        #endregion
    }
}
