#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#endregion

namespace Alnetix.UI.Particles
{
    /// <summary>
    /// A particle that drifts by a fixed velocity and fades out over its life.
    /// </summary>
    class TrailParticle2D : Particle2D
    {
        #region Fields

        private Vector2 mVelocity;
        private int mMaxLife;
        private int mCurrLife;
        private byte mStartAlpha;

        #endregion

        #region Lifecycle

        public TrailParticle2D(Vector2 initPos, Vector2 velocity, Color color, int life, float size)
            : base(initPos, color, size)
        {
            mVelocity = velocity;
            mMaxLife = life;
            mCurrLife = life;
            mStartAlpha = color.A;
        }

        public sealed override void Update()
        {
            // Velocity is in pixels per update.
            Position += mVelocity;

            // As in StaticParticle2D, a life of 1 is removed on its first update. The alpha falls
            // linearly from the starting one, e.g. 255 at 30 of 60 gives 127.
            NeedRemoval = (--mCurrLife <= 0);
            if (!NeedRemoval)
                Color.A = (byte)(mCurrLife * mStartAlpha / mMaxLife);
        }

        #endregion
    }
}
