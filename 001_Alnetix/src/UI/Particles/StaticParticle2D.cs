#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#endregion

namespace Alnetix.UI.Particles
{
    /// <summary>
    /// Represents a special behavior particle that wouldn't be affected by
    /// changes in the environement like velocity and gravity.
    /// </summary>
    class StaticParticle2D : Particle2D
    {
        #region Fields

        private int mMaxLife;
        private int mCurrLife;

        #endregion

        #region Lifecycle

        public StaticParticle2D(Vector2 initPos, Color color, int life, float size)
            : base(initPos, color, size)
        {
            mMaxLife = life;
            mCurrLife = life;
        }

        public sealed override void Update()
        {
            // Life is decremented before the test, so a life of 1 is removed on its first update.
            // Otherwise alpha fades linearly, e.g. 30 of 60 gives 127.
            NeedRemoval = (--mCurrLife <= 0);
            if (!NeedRemoval)
                Color.A = (byte)(mCurrLife * 255 / mMaxLife);
        }

        #endregion
    }
}
