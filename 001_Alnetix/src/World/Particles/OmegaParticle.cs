/*
 * A particle whose Offset advances toward 1 by Speed on each Update.
 */
using Alnetix.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Alnetix.World.Particles
{
    internal class OmegaParticle : DynamicParticle
    {
        public OmegaParticle(Vector3 initPosition, Vector3 destPosition, Color color, float speed)
        {
            PointSprite = new VertexDynamicPointSprite(initPosition, color, 1700.0f, destPosition, 0.0f, speed, (int)DynamicParticleType.Omega13);
        }

        public sealed override void Update() 
        {
            // Clamped to the range 0 to 1; for example, a Speed of 0.3 gives 0.3, 0.6, 0.9, then
            // 1.
            Offset = MathHelper.Clamp(Offset + Speed, 0, 1);
        }
    }
}
