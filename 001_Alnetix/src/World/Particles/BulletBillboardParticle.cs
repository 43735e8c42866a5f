/*
 * A billboard particle that does nothing on update, storing its Rotation in the base Life field.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Alnetix.World.Particles {
	class BulletBillboardParticle : StaticBillboardParticle {

		public BulletBillboardParticle(Vector3 position, float size, Color color, float rotation) : base ( position, color, size, rotation ) {
		}

		public float Rotation {
			get { return Life; }
			set { Life = value; }
		}

		public override void Update ( ) {
		}
	}
}
