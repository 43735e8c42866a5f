using Alnetix.Graphics;
using AlnetixUtil;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Alnetix.World.Particles
{
    /// <summary>
    /// A particle that reuses a CoreParticle's point sprite and does nothing in Update, so it stays
    /// wherever other code places it.
    /// </summary>
    class DuplicateCoreParticle : DynamicParticle
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of a DuplicateCoreParticle from an existing CoreParticle.
        /// </summary>
        /// <param name="particle">The CoreParticle whose point sprite is shared.</param>
        public DuplicateCoreParticle(CoreParticle particle)
        {
            this.PointSprite = particle.PointSprite;
            // Every duplicate gets the same fixed controller id.
            this.ControllerId = 42;
        }
        #endregion

        #region Methods
        /// <summary>
        /// A duplicate particle has no behaviour of its own.
        /// </summary>
        public sealed override void Update()
        {
        }
        #endregion
    }
}
