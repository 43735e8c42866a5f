using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Alnetix.World.GameObjects;
using Alnetix.Graphics;

namespace Alnetix.World.Particles
{
    /// <summary>
    /// Particle that follows the position of an atom
    /// </summary>
    class EngineParticle : BasicParticle
    {
        #region Data
        /// <summary>
        /// Atom this particle follows
        /// </summary>
        Atom mAtom;
        #endregion

        #region CoreParticle Methods
        /// <summary>
        /// Initializes the EngineParticle
        /// </summary>
        /// <param name="atom">Atom to make it follow</param>
        public EngineParticle(Atom atom, Color color)
        {
            mAtom = atom;
            // Starts at the atom's position so the particle is in place before its first Update.
            PointSprite = new VertexPointSprite(mAtom.Position, color, 1000f, -1f, -1f, 0f);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        protected override sealed void Dispose(bool isDisposing)
        {
            // Lets go of the atom so this particle does not keep it referenced.
            mAtom = null;

            base.Dispose(isDisposing);
        }

        /// <summary>
        /// Updates the EngineParticle
        /// </summary>
        public override sealed void Update()
        {
            // Stops following once marked for removal.
            if (NeedRemoval)
                return;

            Position = mAtom.Position;
        }
        #endregion
    }
}
