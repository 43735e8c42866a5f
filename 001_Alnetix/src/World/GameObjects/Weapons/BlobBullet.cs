/*
 * Blob-styled animated bullet that also sheds small child particles along its path while it is
 * alive.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Alnetix.World.Particles;

namespace Alnetix.World.GameObjects.Weapons
{
    class BlobBullet : AnimatedBillboardBullet
    {
        /// <summary>
        /// Child spawns are paced by this cycle of 10 instead of happening on every Update.
        /// </summary>
        private Cycle mChildGenerationCycle = new Cycle(10);

        //###
        //# Constructor/Destructor
        //###
        public BlobBullet(ControllerObject parent, WeaponProperty weaponProperty, Vector3 direction)
            : base(parent, weaponProperty, direction, ParticleType.NonAdditiveAnimated1)
        {

        }

        //###
        //# Updating methods
        //###
        public override void Update()
        {

            // Returns before spawning so that a removed bullet leaves no more children.
            if (this.NeedRemoval == true)
                return;

            base.Update();

            if (mChildGenerationCycle.TickComplete())
            {
                // Each child starts at the bullet's current position with a random vector from
                // RandomHelper, sized by BULLET_SCALE.
                GameWorld.ParticlesEngine.Add(ParticleType.NonAdditiveAnimated2, new BlobChildParticle(this.Position, 5f, RandomHelper.RandomNormalizedVector3(BULLET_SCALE)));
            }
        }
    }
}
