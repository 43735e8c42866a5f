using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Alnetix.Graphics;

namespace Alnetix.World.Particles
{
    /// <summary>
    /// Manages particles of the same type
    /// </summary>
    /// <remarks>
    /// Used for "basic" particles which directly expose their PointSprite
    /// </remarks>
    class BasicParticlesManager : IShiftDimensionListener
    {
        // texture used for particles
        Texture2D mParticleTexture;

        // particles
        List<BasicParticle> mParticles = new List<BasicParticle>();
        /// <summary>
        /// Holds one sprite per surviving particle. Update resizes it before RemoveAll writes into
        /// it, so its length is never below the particle count at write time.
        /// </summary>
        VertexPointSprite[] mPointSprites = new VertexPointSprite[0];
        bool mNeedArrayUpdate;
        /// <summary>
        /// Cached once, so each Update passes the same delegate instead of creating a new one from
        /// the method group.
        /// </summary>
        Predicate<BasicParticle> mRemoveAndUpdate;

        // number of particles written to mPointSprites array
        int mNumParticles;

        // pass index for drawing
        int mPassIndex;

        public BasicParticlesManager(Texture2D texture, ParticleType type)
        {
            mParticleTexture = texture;

            // Types other than Trail1 and Energy1 keep pass index 0.
            switch (type)
            {
                case ParticleType.Trail1:
                    mPassIndex = 1;
                    break;
                case ParticleType.Energy1:
                    mPassIndex = 2;
                    break;
            }

            mRemoveAndUpdate = RemoveAndUpdate;
        }

        public int Count { get { return mParticles.Count; } }

        /// <summary>
        /// Add a new particle
        /// </summary>
        public void Add(BasicParticle particle)
        {
            mParticles.Add(particle);
            mNeedArrayUpdate = true;
        }

        /// <summary>
        /// Remove all particles
        /// </summary>
        public void Clear()
        {
            mParticles.Clear();
            mNeedArrayUpdate = true;
        }

        /// <summary>
        /// Dispose of all resources
        /// </summary>
        public void Dispose()
        {
            mParticles.ForEach(delegate(BasicParticle particle)
            {
                particle.Dispose();
            });

            // Particles are disposed before Clear because Clear drops the only references to them.
            // After this, any further call on the manager throws, since the list is null.
            Clear();

            mPointSprites = null;
            mParticles = null;
        }

        /// <summary>
        /// Inform particles that they are shifting worlds
        /// </summary>
        public void BeginShiftDimension()
        {
            mParticles.ForEach(delegate(BasicParticle particle)
            {
                particle.BeginShiftDimension();
            });
        }

        /// <summary>
        /// Inform particles that the world shift is complete
        /// </summary>
        public void EndShiftDimension()
        {
            mParticles.ForEach(delegate(BasicParticle particle)
            {                
                particle.EndShiftDimension();
            });
        }

        /// <summary>
        /// Returns true if the particle requires removal
        /// </summary>
        bool RemoveAndUpdate(BasicParticle particle)
        {
            // Removed particles are disposed here. They are neither updated nor written to the
            // sprite array.
            if (particle.NeedRemoval)
            {
                particle.Dispose();
                return true;
            }

            particle.Update();
            // Survivors are packed in list order from index 0, so sprites 0 to mNumParticles-1 are
            // exactly the live particles.
            particle.LoadPointSprite(out mPointSprites[mNumParticles++]);

            return false;
        }

        /// <summary>
        /// Update all particles and point sprite array
        /// </summary>
        /// <remarks>
        /// Also responsible for trimming excess size of mPointSprites array
        /// </remarks>
        public void Update()
        {
            if (mNeedArrayUpdate)
            {
                // Grows to twice the count so that later adds don't force a reallocation every
                // frame. For example, 10 particles get room for 20.
                if (mParticles.Count > mPointSprites.Length)
                {
                    mPointSprites = new VertexPointSprite[2 * mParticles.Count];
                    mParticles.Capacity = 2 * mParticles.Count;
                }
                // leave a little room for easier array updates
                else if (4 * mParticles.Count < mPointSprites.Length)
                {
                    // Shrinks only when under a quarter of the array is used. For example, 4
                    // particles in a 20-slot array drop to 4 slots, and an empty list gives a
                    // zero-length array.
                    mPointSprites = new VertexPointSprite[mParticles.Count];
                    mParticles.Capacity = 2 * mParticles.Count;
                }

                mNeedArrayUpdate = false;
            }

            // thorough comment of this hack:
            // called with the predicate RemoveAndUpdate
            // loops through all particles once and removes all particles
            // whose NeedRemoval flag returns true
            // loop also calls Update method of all particles and writes
            // any particles that don't need removal to the pointsprite array
            mNumParticles = 0;
            // A resize check is flagged only when something was removed; Add and Clear set the
            // flag themselves.
            if (mParticles.RemoveAll(mRemoveAndUpdate) > 0)
                mNeedArrayUpdate = true;
        }

        /// <summary>
        /// Draw particles
        /// </summary>
        public void Draw(ParticleEffect effect)
        {
            // list is empty
            if (mNumParticles == 0) return;

            // mNumParticles comes from the last Update, so particles added since then are not
            // drawn until the next Update.
            effect.Texture = mParticleTexture;
            effect.CurrentTechnique.Passes[mPassIndex].Begin();

            GameEngine.Graphics.DrawUserPrimitives(PrimitiveType.PointList,
                mPointSprites,
                0,
                mNumParticles
                );

            effect.CurrentTechnique.Passes[mPassIndex].End();
        }
    }
}
