  using Microsoft.Xna.Framework.Graphics;
  using Microsoft.Xna.Framework;
  using Alnetix.Graphics;

  namespace Alnetix.World.Particles {
      /// <summary>
      /// Represents a billboard particle (quad) that is not affected by physics and that only travels in a straight line.
      /// <para></para>
      /// Use this class if you are craving performance boost and your particles don't require physics effects!
      /// </summary>
      abstract class StaticBillboardParticle : BillboardParticle {
          /// <summary>
          /// Every corner starts at the same particle position. Only the texture corner differs
          /// between vertices.
          /// </summary>
          public StaticBillboardParticle(Vector3 position, Color color, float size, float rotation)
              : base(position) {
              // Corner index i gets texture coordinate (i % 2, i / 2) using integer division, so
              // corners 0, 1, 2, 3 get (0,0), (1,0), (0,1), (1,1).
              for (int i = 0; i < Vertices.Length; i++)
                  Vertices[i] = new VertexBillboard(position, new Vector2(i % 2, i / 2), color, size, rotation, 0f);
          }
      }
  }
