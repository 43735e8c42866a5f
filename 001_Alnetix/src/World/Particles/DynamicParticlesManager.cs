using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Alnetix.Graphics;

namespace Alnetix.World.Particles
{
    /// <summary>
    /// Keeps its particles in a list and copies the live ones each frame into one point-sprite
    /// array, so that Draw needs only a single DrawUserPrimitives call with one texture and one
    /// effect pass.
    /// </summary>
    internal class DynamicParticlesManager : IShiftDimensionListener
    {
        #region Fields
        // Texture used for all particles
        private Texture2D mParticleTexture;

        // List of particles
        private List<DynamicParticle> mParticles = new List<DynamicParticle>();

        // Number of particles to draw
        private int mNumParticles;

        // Array of view-oriented vertices
        private VertexDynamicPointSprite[] mPointSprites = new VertexDynamicPointSprite[0];

        // If true, array of particles will be refreshed
        private bool mNeedArrayUpdate;

        // Predicate used to update particles. Used only for a sake of optimization (avoid allocation of delegate)
        private Predicate<DynamicParticle> mRemoveAndUpdate;

        // Draw pass index
        private int mPassIndex;
        #endregion

        #region Methods
        public DynamicParticlesManager(Texture2D texture, DynamicParticleType type)
        {
            mParticleTexture = texture;

            // The pass index is the numeric value of the particle type, so the order of that enum
            // has to match the order of the passes in the effect technique.
            mPassIndex = (int)type;

            mRemoveAndUpdate = new Predicate<DynamicParticle>(RemoveAndUpdate);
        }

        public int Count
        {
            get { return mParticles.Count; }
        }

        public void Add(DynamicParticle particle)
        {
            mParticles.Add(particle);

            mNeedArrayUpdate = true;
        }

        public void Clear()
        {
            mParticles.Clear();

            mNeedArrayUpdate = true;
        }

        /// <summary>
        /// After this both the list and the array are null, so any later call on this manager
        /// throws.
        /// </summary>
        public void Dispose()
        {
            foreach (DynamicParticle particle in mParticles)
                particle.Dispose();

            Clear();

            mPointSprites = null;
            mParticles = null;
        }

        public void BeginShiftDimension()
        {
            mParticles.ForEach((DynamicParticle particle) => particle.BeginShiftDimension());
        }

        public void EndShiftDimension()
        {
            mParticles.ForEach((DynamicParticle particle) => particle.EndShiftDimension());
        }

        // Update particle and remove it if needed
        private bool RemoveAndUpdate(DynamicParticle particle)
        {
            if (particle.NeedRemoval)
            {
                particle.Dispose();

                return true;
            }
            else
            {
                particle.Update();
                // mNumParticles is both the write slot and the draw count. The array must hold a
                // slot for every particle that survives, which Update makes sure of by resizing
                // first whenever the list has changed.
                particle.LoadPointSprite(out mPointSprites[mNumParticles++]);

                return false;
            }
        }

        public void Update()
        {
            if (mNeedArrayUpdate)
            {
                int particlesCount = mParticles.Count;

                // Grows to twice the count and shrinks only once the count falls below a quarter
                // of the array. For example, 50 particles give 100 slots, and 100 slots shrink
                // only at 24 particles or fewer. This stops a count that moves up and down a
                // little from reallocating every frame.
                if (particlesCount > mPointSprites.Length)
                {
                    // grow array
                    mPointSprites = new VertexDynamicPointSprite[2 * particlesCount];
                    mParticles.Capacity = 2 * particlesCount; // Resize mParticles Capacity for a sake of optimization (less memory movement later)
                }
                else if (4 * particlesCount < mPointSprites.Length)
                {
                    // shrink array
                    mPointSprites = new VertexDynamicPointSprite[particlesCount];
                    mParticles.Capacity = 2 * particlesCount; // Resize mParticles Capacity for a sake of optimization (less memory movement later)
                }

                mNeedArrayUpdate = false;
            }

            // This must be reset before RemoveAll, because the predicate writes sprites from slot
            // 0 upward.
            mNumParticles = 0;

            // RemoveAll calls the predicate once for each particle, so disposal, update and sprite
            // copying all happen in this one pass. Removals mark the array so that the next Update
            // can shrink it.
            if (mParticles.RemoveAll(mRemoveAndUpdate) > 0)
                mNeedArrayUpdate = true;
        }

        public void Draw(ParticleEffect effect)
        {
            // Nothing survived the last Update, so the effect pass is not begun at all.
            if (mNumParticles == 0)
                return;

            effect.Texture = mParticleTexture;

            effect.CurrentTechnique.Passes[mPassIndex].Begin();

            GameEngine.Graphics.DrawUserPrimitives(PrimitiveType.PointList, mPointSprites, 0, mNumParticles);

            effect.CurrentTechnique.Passes[mPassIndex].End();
        }
        #endregion
    }
}
