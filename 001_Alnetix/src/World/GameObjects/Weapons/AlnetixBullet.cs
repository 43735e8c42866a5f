/*
 * Bullet that carries copies of its shooter's core particles. The constructor wraps each of the
 * parent's CoreParticles in a DuplicateCoreParticle and registers it with the global
 * ParticlesEngine, and Dispose disposes each copy and drops the list.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

using StillDesign.PhysX;

using Alnetix.Graphics;
using Alnetix.Sound;
using Alnetix.World.Particles;

namespace Alnetix.World.GameObjects.Weapons
{
    internal class AlnetixBullet : Bullet
    {
        private List<DuplicateCoreParticle> mParticles;

        public AlnetixBullet(ControllerObject parent, WeaponProperty weaponProperty, Vector3 direction)
            : base(parent, weaponProperty, direction, gBigBulletShape, false)
        {
            List<CoreParticle> src = parent.ParticlesManager.CoreParticles;

            // Sized to the source count so the list never grows while copying; an empty source
            // gives a bullet with no particles.
            mParticles = new List<DuplicateCoreParticle>(src.Count);
            ParticlesEngine engine = GameWorld.ParticlesEngine;
            DuplicateCoreParticle particle;
            foreach (CoreParticle srcParticle in src)
            {
                particle = new DuplicateCoreParticle(srcParticle);
                mParticles.Add(particle);
                engine.Add(particle);
            }
        }

        protected sealed override void Dispose(bool isDisposing)
        {
            foreach (DuplicateCoreParticle particle in mParticles)
                particle.Dispose();

            mParticles.Clear();
            mParticles = null;

            base.Dispose(isDisposing);
        }

        public sealed override void Update()
        {
            base.Update();

            // Runs after the base update on every call, passing the actor's current global pose to
            // the shared particle effect.
            EffectsFactory.ParticleEffect.SetRotations(42, Actor.GlobalPose);
        }
    }
}
