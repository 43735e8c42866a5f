/*
 * Marks the controller's NewPosition only while the mouse selector targets that controller.
 * Otherwise an alpha of 0 hides the sprite without removing it.
 */
using Alnetix.Graphics;
using Alnetix.World.GameObjects;
using Microsoft.Xna.Framework.Graphics;

namespace Alnetix.World.Particles {
	class DestinationParticle : BasicParticle {
		private ControllerObject mController;

		public DestinationParticle(ControllerObject controller) {
			mController = controller;
			this.PointSprite = new VertexPointSprite(controller.Position, controller.DiffuseColor, 2000.0f, -1, -1, 0);
		}

		protected sealed override void Dispose(bool isDisposing) {
			mController = null;
			base.Dispose(isDisposing);
		}

		public sealed override void Update() {
			if (this.NeedRemoval) return;

			if (GameWorld.MouseSelector.Target == mController)
			{
				Alpha = 255;
				Position = mController.NewPosition;
			}
			else
			{
				Alpha = 0;
			}
		}
	}
}
