/*
 * A bullet with the big bullet shape that, on each update, leaves a short trail of explosion
 * particles behind it along its direction of travel.
 */
using System;

namespace Alnetix.World.GameObjects.Weapons
{
    using Microsoft.Xna.Framework;
    using GameEngine = Alnetix.GameEngine;
    using VelraRix.Configs;

    class FireShot : Bullet
    {
        private Vector3 direction;

        public FireShot(ControllerObject parent, WeaponProperty weaponProperty, Vector3 direction)
            : base(parent, weaponProperty, direction, gBigBulletShape, false)
        {
            // Normalized so the trail offsets are distances along the direction of travel.
            this.direction = Vector3.Normalize(direction);
        }

        public override sealed void Update()
        {
            // A shot marked for removal neither moves nor leaves a trail.
            if (this.NeedRemoval) return;

            base.Update();

            // Leave small amount of explosion particle
            var particlesEngine = GameWorld.ParticlesEngine;
            Vector3 pos = this.Position;
            // Trail points sit behind the shot at multiples of BULLET_MASS below 0.5; a value of
            // 0.1 would give points at 0.1, 0.2, 0.3 and 0.4.
            for (float currLength = BULLET_MASS; currLength < 0.5f; currLength += BULLET_MASS)
                particlesEngine.AddExplosionParticle(pos - direction * currLength, 10f);
        }
    }
}
