/*
 * A camera-facing particle stored as four vertices that always share the same position, color,
 * size and life values. Each setter writes all four vertices so they stay equal, and each getter
 * reads vertex 0. The Vertices array is handed out directly for rendering.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Alnetix.Graphics;
#endregion

namespace Alnetix.World.Particles
{
    abstract class BillboardParticle : Particle
    {
        #region Fields

        /// <summary>
        /// Kept apart from the vertices: the constructor sets only this field, so the vertex
        /// positions stay at their default until Position is assigned.
        /// </summary>
        private Vector3 mPosition;

        // The billboard particle have 2 triangles, hence 4 vertices
        private VertexBillboard[] mVertices = new VertexBillboard[4];
        #endregion

        public BillboardParticle(Vector3 position)
        {
            this.mPosition = position;
        }

        /// <summary>
        /// After disposal the vertex array is gone, so any property except Position's getter throws
        /// NullReferenceException.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            this.mVertices = null;

            base.Dispose(isDisposing);
        }

        public sealed override Vector3 Position
        {
            get
            {
                return this.mPosition;
            }
            set
            {
                // Every vertex gets the same center point.
                this.mPosition = value;
                for (int i = 0; i < this.mVertices.Length; i++)
                {
                    this.mVertices[i].Position = value;
                }
            }
        }

        public Color Color
        {
            get { return this.mVertices[0].Color; }
            set
            {
                for (int i = 0; i < this.mVertices.Length; i++)
                {
                    this.mVertices[i].Color = value;
                }
            }
        }

        public byte Alpha
        {
            get { return this.mVertices[0].Color.A; }
            set
            {
                for (int i = 0; i < this.mVertices.Length; i++)
                {
                    // Array elements are variables, so this changes the alpha inside the stored
                    // struct instead of a copy.
                    this.mVertices[i].Color.A = value;
                }
            }
        }

        public float Size
        {
            get { return this.mVertices[0].Size; }
            set
            {
                for (int i = 0; i < this.mVertices.Length; i++)
                {
                    this.mVertices[i].Size = value;
                }
            }
        }

        public float Life
        {
            get { return this.mVertices[0].Life; }
            set
            {
                for (int i = 0; i < this.mVertices.Length; i++)
                {
                    this.mVertices[i].Life = value;
                }
            }
        }

        public float MaxLife
        {
            get { return this.mVertices[0].MaxLife; }
            set
            {
                for (int i = 0; i < this.mVertices.Length; i++)
                {
                    this.mVertices[i].MaxLife = value;
                }
            }
        }

        public VertexBillboard[] Vertices
        {
            // The live array, not a copy: changes made through it affect this particle directly.
            get { return this.mVertices; }
        }

        public enum FlipMode
        {
            None,
            Horizontal,
            Vertical,
        }
    }
}
