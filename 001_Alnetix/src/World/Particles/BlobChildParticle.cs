/*
 * Moves an animated billboard by a fixed direction every frame. For its first 60 frames it only
 * moves. After that, each frame adds 0.5 to Life, and the particle is marked for removal once Life
 * reaches 15.
 */
using Alnetix.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Alnetix.World.Particles
{
    class BlobChildParticle : AnimatedBillboardParticle
    {
        #region consts
        /// <summary>
        /// Hides the base class's 16, and only this class's removal check uses it.
        /// </summary>
        const int
            MAX_LIFE = 15;
        #endregion

        #region variables
        Vector3 mDirection;
        int mChildLife = 60;
        #endregion

        #region ctors
        public BlobChildParticle(Vector3 position, float size, Vector3 direction)
            : base(position, size)
        {
            mDirection = direction;
            for (int i = 0; i < Vertices.Length; i++)
            {
                // Repeats the base constructor's vertex layout, with 16 passed as the last value.
                Vertices[i] = new VertexBillboard(position, new Vector2(i % 2, i / 2), Color.White, size, 0, 16);
            }
        }
        #endregion

        #region game services
        public sealed override void Update()
        {

            //make it travel inward
            Position += mDirection;
            if (mChildLife == 0)
            {
                //update life counter
                NeedRemoval = (Life = Life + 0.5f) >= MAX_LIFE;
            }
            else
                mChildLife--;
        }
        #endregion
    }
}
