/*
 * Base for particles whose data lives in a single point-sprite field, with every property
 * forwarding to it. Update counts LifeTime down by the elapsed update time and flags removal once
 * it reaches zero.
 */
using Alnetix.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Alnetix.World.Particles {
	internal abstract class BasicParticle : Particle {
		public static int PARTICLE_ID_POOL;

		private VertexPointSprite mPointSprite;

		public sealed override Vector3 Position {
			get { return mPointSprite.Position; }
			set { mPointSprite.Position = value; }
		}

		public Color Color {
			get { return mPointSprite.Color; }
			set { mPointSprite.Color = value; }
		}

		public byte Alpha {
			get { return mPointSprite.Color.A; }
			set { mPointSprite.Color.A = value; }
		}

		public float PointSize {
			get { return mPointSprite.PointSize; }
			set { mPointSprite.PointSize = value; }
		}

		public float LifeTime {
			get { return mPointSprite.Life; }
			set { mPointSprite.Life = value; }
		}

		public float MaxLifeTime {
			get { return mPointSprite.MaxLife; }
			set { mPointSprite.MaxLife = value; }
		}

		public VertexPointSprite PointSprite {
			get { return mPointSprite; }
			protected set { mPointSprite = value; }
		}

		public void LoadPointSprite(out VertexPointSprite outPointSprite) {
			outPointSprite = mPointSprite;
		}

		public override void Update() {
			// With MaxLifeTime at zero or below, the && short-circuits, so life is never
			// decremented and the particle never expires. For example, with MaxLife 2, LifeTime
			// 0.5 and an elapsed time of 0.5, LifeTime reaches 0 and NeedRemoval becomes true.
			NeedRemoval = MaxLifeTime > 0 && (LifeTime -= GameWorld.ElapsedUpdateTime) <= 0;
		}
	}
}
