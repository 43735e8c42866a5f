/*
 * Flies a large bullet that sprays short-lived trailing billboards of its particle type around its
 * current position each frame. Each billboard gets a random colour.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using StillDesign.PhysX;
using AlnetixUtil;
using Alnetix.World.Particles;

namespace Alnetix.World.GameObjects.Weapons
{
    class DynamicBillboardBullet : Bullet
    {
        #region variables
        ParticleType mBillboardType;
        #endregion

        #region ctors

        public DynamicBillboardBullet(ControllerObject parent, WeaponProperty weaponProperty, Vector3 direction, ParticleType particleType)
            : base(parent, weaponProperty, direction, gBigBulletShape, false)
        {
            mBillboardType = particleType;
        }
        #endregion

        #region game services
        public sealed override void Update()
        {
            // A bullet already marked for removal emits nothing.
            if (NeedRemoval)
                return;
            base.Update();
            var engine = GameWorld.ParticlesEngine;

            var centerPos = Position;
            // Runs for i = 0, .2, .4, .6 and .8, adding five particles per frame.
            for (float i = 0; i < 1; i += .2f)
            {
                // The offset is RandomVector3(1000) divided by 1000, a point within the unit
                // sphere. Each colour channel is 0 to 254, the sizes are 2 to 4, the life is 10 to
                // 19 and the direction has length 0.5.
                engine.Add(mBillboardType, new TrailingBillboardParticle
                    (centerPos + RandomHelper.RandomVector3(1000) / 1000, //random offset for the animation
                     RandomHelper.Random(2, 5), //size
                     new Color((byte)RandomHelper.Random(255), (byte)RandomHelper.Random(255), (byte)RandomHelper.Random(255)), //color
                     RandomHelper.RandomNormalizedVector3(.5f), //direction
                    RandomHelper.Random(2, 5), //individual size
                    RandomHelper.Random(10, 20))); //life
            }
        }
        #endregion
    }
}
