/*
 * Batches billboard particles of one type. Add and Clear flag the arrays, and Update resizes them
 * when flagged, drops particles marked for removal and copies every live particle's vertices into
 * one shared array. Draw renders that array in one indexed call, using the shader pass mapped from
 * the particle type. It depends on the vertex count that the latest Update left behind.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Alnetix.Graphics;
using System.Collections.Generic;
using StillDesign.PhysX;
using Alnetix.World.Particles;

namespace Alnetix.World.Particles
{
    class BillboardParticlesManager : IShiftDimensionListener
    {
        #region consts
        #endregion

        #region variables
        List<BillboardParticle> mParticles = new List<BillboardParticle>();
        /// <summary>
        /// Shader pass per ParticleType value, filled once by the static constructor.
        /// </summary>
        static int[] gPassIndicesMap;
        Texture2D mTexture;

        bool mNeedArrayUpdate;
        /// <summary>
        /// Holds four vertices per particle slot. It starts empty, so the first Add forces a
        /// resize.
        /// </summary>
        VertexBillboard[] mVertices = new VertexBillboard[0];
        short[] mIndices = new short[0];
        /// <summary>
        /// Counts vertices written this frame, not particles, and Draw uses it as the vertex count.
        /// </summary>
        int mNumParticles;

        int mPassIndex;
        #endregion

        #region ctors
        public BillboardParticlesManager(Texture2D texture, ParticleType type)
        {
            mTexture = texture;
            mPassIndex = gPassIndicesMap[(int)type];
        }
        static BillboardParticlesManager()
        {
            var numParticleTypes = Enum.GetValues(typeof(ParticleType)).Length;
            gPassIndicesMap = new int[numParticleTypes];

            for (int i = 0; i < numParticleTypes; i++)
            {
                // Clouds use pass 3, explosions and non-additive animated types pass 1, glows pass
                // 2, and every other type pass 0. The ranges rely on the enum's declaration order.
                if (i >= (int)ParticleType.Cloud1 && i <= (int)ParticleType.Cloud10)
                {
                    gPassIndicesMap[i] = 3;
                }
                else if ((i >= (int)ParticleType.Explosion1 && i <= (int)ParticleType.Explosion6) || (i >= (int)ParticleType.NonAdditiveAnimated1 && i <= (int)ParticleType.NonAdditiveAnimated4))
                {
                    gPassIndicesMap[i] = 1;
                }
                else if (i >= (int)ParticleType.Glow1 && i <= (int)ParticleType.Glow2)
                {
                    gPassIndicesMap[i] = 2;
                }
                else
                {
                    gPassIndicesMap[i] = 0;
                }
            }
        }
        #endregion

        #region properties
        public int Count { get { return mParticles.Count; } }
        #endregion

        #region public interface
        public void Add(BillboardParticle particle)
        {
            mParticles.Add(particle);
            mNeedArrayUpdate = true;
        }

        public void Clear()
        {
            foreach (var particle in mParticles)
            {
                particle.Dispose();
            }
            mParticles.Clear();
            mNeedArrayUpdate = true;
        }

        public void Dispose()
        {
            Clear();
            mParticles = null;
            mVertices = null;
            mIndices = null;
        }

        /// <summary>
        /// Predicate for RemoveAll. It disposes and drops particles that are already marked.
        /// Otherwise it updates the particle and appends its vertices at mNumParticles. A particle
        /// marked during its own Update still draws this frame and goes on the next.
        /// </summary>
        bool RemoveAndUpdate(BillboardParticle particle)
        {
            if (particle.NeedRemoval)
            {
                particle.Dispose();
                return true;
            }
            particle.Update();

            var newVertices = particle.Vertices;
            for (int i = 0; i < newVertices.Length; i++)
                mVertices[mNumParticles++] = newVertices[i];
            return false;
        }
        #endregion

        #region IShiftDimensionListener interface
        public void BeginShiftDimension()
        {
            mParticles.ForEach(delegate(BillboardParticle particle) { particle.BeginShiftDimension(); });
        }
        public void EndShiftDimension()
        {
            mParticles.ForEach(delegate(BillboardParticle particle) { particle.EndShiftDimension(); });
        }
        #endregion

        #region game services
        public void Update()
        {
            if (mNeedArrayUpdate)
            {
                // Capacity in particles, at four vertices each.
                var numParticles = mVertices.Length / 4;
                bool needSizeChange = true;
                if (mParticles.Count > numParticles)
                {
                    // Growing leaves room for twice the particles: 30 particles over a capacity of
                    // 20 gives 240 vertices, room for 60.
                    mVertices = new VertexBillboard[mParticles.Count * 8];
                    mParticles.Capacity = mParticles.Count * 2;
                }
                else if (mParticles.Count * 4 < numParticles)
                {
                    // Shrinks to an exact fit once particles fall below a quarter of capacity: 20
                    // particles against a capacity of 100 gives 80 vertices, room for 20.
                    mVertices = new VertexBillboard[mParticles.Count * 4];
                    mParticles.Capacity = mParticles.Count * 2;
                }
                else
                    needSizeChange = false;

                if (needSizeChange)
                {
                    //resize index buffer
                    numParticles = mVertices.Length / 4;
                    mIndices = new short[numParticles * 6];
                    for (int i = 0; i < numParticles; i++)
                    {
                        int indexOffset = i * 6;
                        int vertexOffset = i * 4;
                        // Each quad's vertices 0 to 3 become the triangles (0, 1, 2) and (1, 3,
                        // 2), which is six indices per particle.
                        mIndices[indexOffset + 0] = (short)(0 + vertexOffset);
                        mIndices[indexOffset + 1] = (short)(1 + vertexOffset);
                        mIndices[indexOffset + 2] = (short)(2 + vertexOffset);

                        mIndices[indexOffset + 3] = (short)(1 + vertexOffset);
                        mIndices[indexOffset + 4] = (short)(3 + vertexOffset);
                        mIndices[indexOffset + 5] = (short)(2 + vertexOffset);
                    }
                }
                mNeedArrayUpdate = false;
            }
            // Resizing comes before the copy so that the vertex array can hold every particle
            // still in the list.
            mNumParticles = 0;
            // Removals shrink the count, so the next Update checks the array size again.
            if (mParticles.RemoveAll(RemoveAndUpdate) > 0)
                mNeedArrayUpdate = true;
        }
        public void Draw(BillboardEffect effect)
        {
            if (mNumParticles == 0) return;

            effect.Texture = mTexture;
            effect.CurrentTechnique.Passes[mPassIndex].Begin();
            // Four vertices make two triangles, so the primitive count is half the vertex count: 3
            // particles give 12 vertices and 6 triangles.
            GameEngine.Graphics.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, mVertices, 0, mNumParticles, mIndices, 0, mNumParticles / 2);
            effect.CurrentTechnique.Passes[mPassIndex].End();
        }
        #endregion
    }
}
