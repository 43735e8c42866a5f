using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Alnetix.Graphics;
using Alnetix.World;

namespace Alnetix.Graphics
{
    static class EffectsFactory
    {
        // Fields.
        private static BasicEffect mBasicEffect;
        private static BillboardEffect mBillboardEffect;
        private static ModelEffect mModelEffect;
        private static ParticleEffect mParticleEffect;
        private static SkyboxEffect mSkyboxEffect;

        /// <summary>
        /// Initialize custom effect objects that are required in runtime.
        /// Note: This function need to be run before any sorts of drawing.
        /// </summary>
        public static void Initialize()
        {
            // Create Basic Effect.
            mBasicEffect = new BasicEffect(GameEngine.Graphics, new EffectPool());

            // Create Billboard Effect.
            mBillboardEffect = new BillboardEffect();

            // Create Model Effect.
            mModelEffect = new ModelEffect();
            // Lighting is enabled before copying, so the model effect inherits the default lights.
            mBasicEffect.EnableDefaultLighting();
            mModelEffect.CopyFromBasicEffect(mBasicEffect);
            // White specular at power 40 is applied after the copy, so it overrides whatever the
            // copy set.
            mModelEffect.SpecularColor = Microsoft.Xna.Framework.Graphics.Color.White.ToVector3();
            mModelEffect.SpecularPower = 40f;

            // Create Particle Effect.
            mParticleEffect = new ParticleEffect();

            // Create Skybox Effect.
            mSkyboxEffect = new SkyboxEffect();
        }

        /// <summary>
        /// For sprites and stuffs.
        /// </summary>
        public static BasicEffect BasicEffect
        {
            get { return mBasicEffect; }
        }

        /// <summary>
        /// For billboarding particle effects.
        /// </summary>
        public static BillboardEffect BillboardEffect
        {
            get { return mBillboardEffect;  }
        }

        /// <summary>
        /// For game models only.
        /// </summary>
        public static ModelEffect ModelEffect
        {
            get { return mModelEffect; }
        }

        /// <summary>
        /// For particle effects.
        /// </summary>
        public static ParticleEffect ParticleEffect
        {
            get { return mParticleEffect; }
        }

        /// <summary>
        /// For the skybox.
        /// </summary>
        public static SkyboxEffect SkyboxEffect
        {
            get {return mSkyboxEffect; }
        }
    }
}
