using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Alnetix.Graphics;
using Alnetix.World.GameObjects;

namespace Alnetix.World.Particles
{
    /// <summary>
    /// Dynamic point particle which is meant to follow the core
    /// </summary>
    class ShinyCoreParticle : BasicParticle
    {
        // controller being followed
        ControllerObject mController;

        /// <summary>
        /// Creates a new instance and initializes the point sprite
        /// </summary>
        public ShinyCoreParticle(ControllerObject controller)
        {
            mController = controller;
            // Starts at the controller's current position, so the sprite is placed correctly
            // before its first Update.
            PointSprite = new VertexPointSprite(controller.Position, Color.White, 1700f, -1f, -1f, 0f);
        }

        /// <summary>
        /// Dispose of resources used by this particle
        /// </summary>
        protected sealed override void Dispose(bool isDisposing)
		{
			// Drops the reference so that the disposed particle no longer keeps the controller
			// reachable.
			mController = null;
			
			base.Dispose(isDisposing);
		}

        /// <summary>
        /// Update its position
        /// </summary>
        public sealed override void Update()
        {
            // exit if needed
            if (NeedRemoval) return;

            // update position
            Position = mController.Position;
        }
    }
}
