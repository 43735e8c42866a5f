/*
 * A billboard particle for clouds. Every vertex shares the cloud's position, and its corner
 * coordinate comes from its index: i % 2 and i / 2. Clouds that are not in-game start at full life
 * and never update. In-game clouds count their life up to MAX_LIFE, are flagged for removal when
 * outside the world's range, and are counted in a static total that is decreased again on dispose.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using AlnetixUtil;
using Alnetix.Graphics;

using StillDesign.PhysX;

namespace Alnetix.World.Particles
{
    class CloudParticle : BillboardParticle
    {
        #region Static constant variables
        private const int MAX_LIFE = 200;
        /// <summary>
        /// Counts live in-game clouds. The public setter lets other code reset it directly.
        /// </summary>
        private static int gNumParticle = 0;
        #endregion

        #region Instance variables
        private bool mInGameCloud;
        #endregion

        #region Constructor
        public CloudParticle(Vector3 position, float size, bool inGameCloud)
            : base(position)
        {
            for (int i = 0; i < this.Vertices.Length; i++)
            {
                // Example: index 0 maps to (0, 0), index 1 to (1, 0), index 2 to (0, 1) and index
                // 3 to (1, 1).
                this.Vertices[i] = new VertexBillboard(
                    position,
                    new Vector2(i % 2, i / 2),
                    Color.White,
                    size, 
                    0, MAX_LIFE);
            }
            this.mInGameCloud = inGameCloud;
            if (!this.mInGameCloud)
            {
                this.Life = MAX_LIFE;
            }
            else
            {
                gNumParticle++;
            }
        }
        #endregion

        protected override void Dispose(bool isDisposing)
        {
            if (this.mInGameCloud)
            {
                gNumParticle--;
            }
            base.Dispose(isDisposing);
        }

        #region Static property

        public static int NumParticle
        {
            get { return CloudParticle.gNumParticle; }
            set { CloudParticle.gNumParticle = value; }
        }

        #endregion

        #region Methods
        public sealed override void Update()
        {
            if (!this.mInGameCloud)
            {
                return;
            }

            // Life stops increasing once it reaches MAX_LIFE.
            if (this.Life < MAX_LIFE)
            {
                this.Life++;
            }

            this.NeedRemoval = GameWorld.IsOutOfRange(Position);
        }
        #endregion
    }
}
