/*
 * Wraps a point sprite built at initPos with the given color, size, life and maxLife, plus a fixed
 * 1.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Alnetix.Graphics;

namespace Alnetix.World.Particles
{
    class ChargeParticle : BasicParticle
    {
        public ChargeParticle(Vector3 initPos, Color color, float size, float life, float maxLife)
        {
            this.PointSprite = new VertexPointSprite(initPos, color, size, life, maxLife, 1f);
        }
    }
}
