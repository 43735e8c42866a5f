/*
 * Short-lived billboard particle that holds a fixed offset from a controller object and flags
 * itself for removal when its life runs out.
 */
using Alnetix.Graphics;
using Alnetix.World.GameObjects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Alnetix.World.Particles
{
	internal class TinyExplosionParticle : BillboardParticle
	{
		#region Fields

		private const int MAX_LIFE = 16;

		private ControllerObject mController;

		private Vector3 mOffset;

		#endregion

		#region Constructors and Destructors

		public TinyExplosionParticle(ControllerObject controller, Vector3 offset, float size)
			: base(controller.Position)
		{
			mController = controller;
			mOffset = offset;

			/* Create vertices */
			for (int i = 0; i < Vertices.Length; i++)
			{
				// For indices 0 to 3, i % 2 and i / 2 give texture corners (0,0), (1,0), (0,1),
				// (1,1); every vertex starts white at the given size, with MAX_LIFE as its
				// lifetime.
				Vertices[i] = new VertexBillboard(mController.Position + mOffset,
													new Vector2(i % 2, i / 2),
													Color.White, size, 0, MAX_LIFE);
			}
		}

		#endregion


		#region Methods

		protected sealed override void Dispose(bool isDisposing)
		{
			mController = null;

			base.Dispose(isDisposing);
		}

		public sealed override void Update()
		{
			// Life grows by 0.5 per update, so starting from 0, removal is flagged on the 32nd
			// call, which then returns without moving the particle.
			if ((NeedRemoval = (Life += 0.5f) >= MAX_LIFE))
			{
				return;
			}
			// Once the controller is flagged for removal, the particle stays where it last was.
			if (!mController.NeedRemoval)
			{
				Position = mController.Position + mOffset;
			}
		}

		#endregion
	}
}
