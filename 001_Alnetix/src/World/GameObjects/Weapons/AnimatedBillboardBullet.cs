/*
 * Bullet drawn as an animated billboard particle registered with the world's particle engine.
 * Update keeps the particle in step with the bullet, and Dispose flags the particle for removal.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Alnetix.World.Particles;

namespace Alnetix.World.GameObjects.Weapons
{
    class AnimatedBillboardBullet : Bullet
    {
        private AnimatedBillboardParticle mBillboardParticle;
        private float mAnimatedSpeed = 0.2f;

        public float AnimatedSpeed { get { return this.mAnimatedSpeed; } set { this.mAnimatedSpeed = value; } }
        public AnimatedBillboardParticle BillboardParticle { get { return this.mBillboardParticle; } }

        public AnimatedBillboardBullet(ControllerObject parent, WeaponProperty weaponProperty, Vector3 direction, ParticleType particleType)
            : base(parent, weaponProperty, direction, gBigBulletShape, false)
        {
            mBillboardParticle = new AnimatedBillboardParticle(parent.Position, 20f);
            // The bullet starts 5 units ahead along its direction while the particle starts at the
            // shooter, and the first Update moves the particle onto the bullet.
            this.Position += 5f * Vector3.Normalize(direction);
            GameWorld.ParticlesEngine.Add(particleType, mBillboardParticle);
        }

        protected override void Dispose(bool isDisposing)
        {
            // Flagging the particle lets the particle engine drop it, after which this bullet no
            // longer holds a reference to it.
            mBillboardParticle.NeedRemoval = true;
            mBillboardParticle = null;
            base.Dispose(isDisposing);
        }

        public override void Update()
        {
            if (this.NeedRemoval == true)
                return;

            base.Update();

            // Life wraps within 0 to 16; with a speed of 0.2, a Life of 15.9 becomes 16.1 % 16 =
            // 0.1.
            mBillboardParticle.Life = (mBillboardParticle.Life + mAnimatedSpeed) % 16;
            mBillboardParticle.Position = this.Position;
        }
    }
}
