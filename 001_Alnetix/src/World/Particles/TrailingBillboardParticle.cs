namespace Alnetix.World.Particles
{
    using System;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// Represents a particle that doesn't move except to trail in its direction
    /// </summary>
    internal class TrailingBillboardParticle : StaticBillboardParticle
    {
        // Serializable Variables
        Vector3 mDirection;             // The direction the particle should move
        int mLife;                      // Approximately how long the particle lives
        int mMaxLife;                   // How long the particle's life is

        /// <summary>
        /// Initialize a particle that trails in a specified direction
        /// </summary>
        public TrailingBillboardParticle(Vector3 position, float size, Color color,
            Vector3 direction, float rotation, int life) :
            base(position, color, size, rotation)
        {
            mDirection = direction;
            mLife = life;
            // mMaxLife keeps the starting life so Update can fade alpha linearly. With life 100,
            // alpha is 99/100 * 255 = 252 after the first update. Removal is flagged on the 100th
            // update, so the particle moves 99 times.
            mMaxLife = life;
        }

        /// <summary>
        /// Update the particle
        /// </summary>
        public sealed override void Update()
        {
            // The alpha should be based on how close we are to being deleted
            if (--mLife <= 0)
            {
                // The particle needs to be deleted
                NeedRemoval = true;
            }
            else
            {
                // Adjust the position
                Position += mDirection;

                // Adjust alpha
                Alpha = (byte)(((float)mLife / (float)mMaxLife) * 255f);
            }
        }
    }
}
