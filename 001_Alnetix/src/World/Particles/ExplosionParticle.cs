/*
 * A white billboard explosion that advances Life by 0.5 each update and marks itself for removal
 * once Life reaches 15, which takes 30 updates.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Alnetix.Graphics;

namespace Alnetix.World.Particles
{
    class ExplosionParticle : BillboardParticle
    {
        private const int MAX_LIFE = 15;

        public ExplosionParticle(Vector3 position, float size) : base(position)
        {
            for (int i = 0; i < Vertices.Length; i++)
            {
                // i % 2 and i / 2 give texture corners (0,0), (1,0), (0,1) and (1,1) for indices 0
                // to 3.
                Vertices[i] = new VertexBillboard(position,
                    new Vector2(i % 2, i / 2),
                    Color.White,
                    size, 0, 16);
            }
        }

        public sealed override void Update()
        {
            // Life goes up by 0.5 before the comparison, so removal is flagged on the 30th update.
            NeedRemoval = (Life += 0.5f) >= MAX_LIFE;
        }
    }
}
