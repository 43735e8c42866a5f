/*
 * Walks a point around the outline of a rectangle and, on each Update, adds one trail particle at
 * that point to the engine passed in, with random drift, a random bright colour and other random
 * parameters.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Alnetix.UI.Particles {
    internal class ParticlesRectEmitter {
          /// <summary>
          /// Corners in order top-left, top-right, bottom-right, bottom-left, each pushed 2 pixels
          /// outside the rectangle.
          /// </summary>
          private readonly Vector2[] cornersPositions = new Vector2[4];
          /// <summary>
          /// The integer part is the current edge index (0 to 3) and the fraction is the position
          /// along that edge, so the constructor's offset must lie in [0, 4) and SetRectangle must
          /// be called before Update.
          /// </summary>
          private float particleTime;
 
          #region Constructors and Destructors
 
          public ParticlesRectEmitter(float timeOffset) {
                this.particleTime = timeOffset;
          }
 
          #endregion
 
          #region Public Methods and Operators
 
          public void SetRectangle(Rectangle rect) {
                this.cornersPositions[0] = new Vector2(rect.X - 2, rect.Y - 2);
                this.cornersPositions[1] = new Vector2(rect.X + rect.Width + 2, rect.Y - 2);
                this.cornersPositions[2] = new Vector2(rect.X + rect.Width + 2, rect.Y + rect.Height + 2);
                this.cornersPositions[3] = new Vector2(rect.X - 2, rect.Y + rect.Height + 2);
          }
 
          public void Update(Particles2DEngine particlesEngine) {
                float rest = this.particleTime - (int)this.particleTime;
                int startInd = (int)this.particleTime;
                Vector2 start = this.cornersPositions[startInd];
                Vector2 end = this.cornersPositions[(startInd + 1) % 4];
                Vector2 pos = Vector2.Lerp(start, end, rest);
                // Stepping by 4 divided by the edge length moves the point the same number of
                // pixels per update on every edge: on a 100-pixel edge the step is 0.04 of the
                // edge, which is 4 pixels.
                this.particleTime = (this.particleTime + (4f / Vector2.Distance(start, end))) % 4;
                particlesEngine.Add(new TrailParticle2D(pos,
                      new Vector2(RandomHelper.Random(-500, 501) / 3000f, RandomHelper.Random(-500, 501) / 3000f),
                      new Color((byte)RandomHelper.Random(128, 256), (byte)RandomHelper.Random(128, 256),
                            (byte)RandomHelper.Random(128, 256)), RandomHelper.Random(10, 30),
                      RandomHelper.Random(100, 200) / 5000f));
          }
 
          #endregion
    }
}
