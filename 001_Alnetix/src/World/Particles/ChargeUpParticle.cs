/*
 * Keeps a charge-up sprite on its controller while Offset, advanced by the elapsed update time,
 * stays at or below Speed.
 */
using Alnetix.Graphics;
using Alnetix.World.GameObjects;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Alnetix.World.Particles {
	class ChargeUpParticle : DynamicParticle {
		private ControllerObject mController;

		public ChargeUpParticle(ControllerObject controller, Color color, float size, Vector3 offset, float lifeOffset, float life) {
			mController = controller;
			this.PointSprite = new VertexDynamicPointSprite(controller.Position, color, size, offset, lifeOffset, life, (int)DynamicParticleType.ChargeUp);
		}

		public sealed override void Update() {
			this.Offset += GameWorld.ElapsedUpdateTime;

			// The assignment both sets and tests NeedRemoval. Once it is true, the sprite stops
			// following the controller.
			if (NeedRemoval = mController.NeedRemoval || this.Offset > this.Speed) return;
			Position = mController.Position;
		}
	}
}
