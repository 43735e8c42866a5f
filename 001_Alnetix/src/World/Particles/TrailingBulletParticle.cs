using Alnetix.Graphics;
using Alnetix.World.GameObjects.Weapons;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Alnetix.World.Particles {
	class TrailingBulletParticle : DynamicParticle {
		private const int MAX_LIFE = 3000;

		private Bullet mBullet;

		public TrailingBulletParticle(Bullet bullet, float offset, Color color, float size) {
			mBullet = bullet;
			// Update does nothing: the bullet moves the sprite with it each update and flags its
			// removal.
			this.PointSprite = new VertexDynamicPointSprite(bullet.Position, color, size, mBullet.LinearVelocity, offset, -1f, (int)DynamicParticleType.BulletTrail);
		}

		public sealed override void Update() {

		}
	}
}
