/*
 * Fixes a billboard's vertices when it is built: white, at one position and size, with MAX_LIFE 16
 * passed to each vertex. It does no per-frame work.
 */
using Alnetix.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Alnetix.World.Particles
{
    class AnimatedBillboardParticle : BillboardParticle
    {
        #region consts
        const int MAX_LIFE = 16;
        #endregion

        #region ctors
        public AnimatedBillboardParticle(Vector3 position, float size)
            : base(position)
        {
            for (int i = 0; i < Vertices.Length; i++)
            {
                // The corner coordinates come from i % 2 and i / 2, so vertices 0 to 3 get (0,0),
                // (1,0), (0,1) and (1,1).
                Vertices[i] = new VertexBillboard(position, new Vector2(i % 2, i / 2), Color.White, size, 0, MAX_LIFE);
            }
        }
        #endregion

        #region game services
        //update does nothing
        public override void Update()
        {
        }
        #endregion
    }
}
