#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#endregion

namespace Alnetix.UI.Particles
{
    /// <summary>
    /// Base of the UI's screen-space particles. Particles2DEngine draws each one as its particle
    /// texture centred on Position, tinted by Color and scaled by Size.
    /// </summary>
    abstract class Particle2D
    {
        #region Fields

        /// <summary>
        /// Screen position in pixels.
        /// </summary>
        public Vector2 Position;

        /// <summary>
        /// Tint, alpha included. A field, so subclasses can set a single channel such as Color.A.
        /// </summary>
        public Color Color;

        /// <summary>
        /// Scale applied to the particle texture.
        /// </summary>
        public float Size;

        #endregion

        #region Lifecycle

        protected Particle2D(Vector2 initPos, Color color, float size)
        {
            Position = initPos;
            Color = color;
            Size = size;
        }

        /// <summary>
        /// Called once per engine Update. The engine drops the particle once NeedRemoval is true.
        /// </summary>
        public virtual void Update()
        {
        }

        public bool NeedRemoval { get; set; }

        #endregion
    }
}
