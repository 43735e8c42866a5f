#region Using Statements
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#endregion

namespace Alnetix.UI.Particles
{
    /// <summary>
    /// Holds, updates and draws a set of 2D particles in screen space. Draw goes through the UI
    /// sprite batch, so the caller must have begun it (ParticleCursor, ParticleTitle and
    /// CreditsScreen begin it additive).
    /// </summary>
    class Particles2DEngine
    {
        #region Fields

        // texture every 2D particle is drawn with
        const string PARTICLE_TEXTURE = @"Textures\Particles\Trail1";

        static Texture2D gParticleTexture;
        static Vector2 gParticleOrigin;

        private List<Particle2D> mParticles = new List<Particle2D>();

        #endregion

        #region Static Methods

        /// <summary>
        /// Loads the particle texture. Must run before any engine draws.
        /// </summary>
        public static void Initialize()
        {
            gParticleTexture = AssetLoader.LoadTexture2D(GameEngine.ContentManager, PARTICLE_TEXTURE);
            // Particles are centred on their position.
            gParticleOrigin = new Vector2(gParticleTexture.Width / 2f, gParticleTexture.Height / 2f);
        }

        #endregion

        #region Methods

        public void Add(Particle2D particle)
        {
            mParticles.Add(particle);
        }

        /// <summary>
        /// Updates every particle, then drops the ones that need removal.
        /// </summary>
        public void Update()
        {
            foreach (Particle2D particle in mParticles)
                particle.Update();

            mParticles.RemoveAll(particle => particle.NeedRemoval);
        }

        public void Draw()
        {
            foreach (Particle2D particle in mParticles)
                UIEngine.DrawTexture(gParticleTexture, particle.Position, particle.Color, 0f, gParticleOrigin, particle.Size);
        }

        #endregion
    }
}
