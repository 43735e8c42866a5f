/*
 * Two bullet kinds. TornadoShot replaces its velocity every tick with a forward push plus a push
 * that rotates around a circle, so it spirals. StaticBillboardBullet carries a rotating billboard
 * particle along with it and marks that particle for removal when disposed.
 */
using Alnetix.World.Particles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Alnetix.World.GameObjects.Weapons
{
    internal class TornadoShot : Bullet
    {
        private int mTime = 0;
        private Vector3 mDirection;
        private Quaternion mOrientation;

        public TornadoShot(ControllerObject parent, WeaponProperty weaponProperty, Vector3 direction, int index)
            : base(parent, weaponProperty, direction)
        {
            mOrientation = parent.Orientation;
            mDirection = direction;
            // Phase offset in degrees: indexes 0, 1 and 2 start 120 degrees apart, so shots fired
            // together spiral evenly spaced.
            mTime = index * 120;
        }

        public sealed override void Update()
        {
            base.Update();

            // 30 degrees per Update, which makes one full turn every 12 Updates.
            mTime += 30;
            var angle = MathHelper.ToRadians(mTime);

            // Clearing the velocity first means the two impulses set the motion anew each tick
            // instead of adding up.
            Actor.LinearVelocity = Vector3.Zero;

            Actor.AddLocalForce(mDirection, StillDesign.PhysX.ForceMode.Impulse);
            // The circular push is rotated by the parent's orientation captured at creation, so
            // the circle keeps that orientation even if the parent turns later.
            Actor.AddLocalForce(
                Vector3.Transform(
                    5.0f * new Vector3(
                        GameEngine.Cos(angle),
                        GameEngine.Sin(angle),
                        0.0f),
                    mOrientation),
                StillDesign.PhysX.ForceMode.Impulse);
        }
    }

    internal class StaticBillboardBullet : Bullet
    {
        BulletBillboardParticle mBillboardParticle;
        float mRotationSpeed;

        public StaticBillboardBullet(
            ControllerObject parent, WeaponProperty weaponProperty,
            Vector3 direction, ParticleType particleType, float rotationSpeed)
            : base(
            parent, weaponProperty,
            direction, gBigBulletShape, false)
        {
            mBillboardParticle = new BulletBillboardParticle(parent.Position, 20.0f, Color.White, 0.0f);
                
            // Spawns 5 units ahead along the normalized firing direction.
            Position += 5.0f * Vector3.Normalize(direction);
            mRotationSpeed = rotationSpeed;

            GameWorld.ParticlesEngine.Add(particleType, mBillboardParticle);
        }

        protected override void Dispose(bool isDisposing)
        {
            // Marking the particle lets the particle engine drop it along with the bullet.
            mBillboardParticle.NeedRemoval = true;
            mBillboardParticle = null;

            base.Dispose(isDisposing);
        }

        public override void Update()
        {
            // Skips the update once the bullet is marked for removal, since Dispose may already
            // have released the particle.
            if (NeedRemoval) return;

            base.Update();
            mBillboardParticle.Rotation += mRotationSpeed;
            mBillboardParticle.Position = Position;
        }
    }
}
