/*
 * Wraps the particle shader as an Effect and exposes its parameters as typed properties. Callers
 * pick one of two techniques through DrawBasicParticles or DrawDynamicParticles before drawing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using AlnetixUtil;
using Alnetix.UI;

namespace Alnetix.Graphics
{
    /// <summary>
    /// This class loads and interfaces with the ParticleEffect shader included with the Alnetix Engine.
    /// </summary>
    class ParticleEffect : Effect
    {
        /// <summary>
        /// Needs GameEngine and UIEngine set up first. The size ratio averages the width and height
        /// ratios, so 1600x1200 gives (2 + 2) / 2 = 2.
        /// </summary>
        public ParticleEffect() : base(GameEngine.Graphics, GameEngine.ContentManager.Load<Effect>("Effects\\ParticleEffect"))
        {
            // The default controller's rotation slot starts as identity, so particles using it are
            // not rotated.
            SetRotations(VertexDynamicPointSprite.DEFAULT_CONTROLLER_ID, Matrix.Identity);

            //What is the ration of the current resolution to a resolution of 800x600 (aka the minimum supported resolution)
            SizeRatio = ((UIEngine.ViewportWidthF / 800f) + (UIEngine.ViewportHeightF / 600f)) / 2f;
        }

        public Matrix WorldViewProjection
        {
            get { return Parameters["xWorldViewProjection"].GetValueMatrix(); }
            set { Parameters["xWorldViewProjection"].SetValue(value); }
        }

        public Texture2D Texture
        {
            get { return Parameters["xTexture"].GetValueTexture2D(); }
            set { Parameters["xTexture"].SetValue(value); }
        }

        public int Time
        {
            get { return Parameters["xTime"].GetValueInt32(); }
            set
            {
                Parameters["xTime"].SetValue(value);
                Parameters["xTimeRadian"].SetValue(MathHelper.ToRadians(Time));
            }
        }

        public float SizeRatio
        {
            get { return Parameters["xSizeRatio"].GetValueSingle(); }
            set { Parameters["xSizeRatio"].SetValue(value); }
        }

        public Matrix GetRotations(int index)
        {
            // The index must lie within the shader's xRotations array.
            return Parameters["xRotations"].Elements[index].GetValueMatrix();
        }

        public void SetRotations(int index, Matrix rotation)
        {
            Parameters["xRotations"].Elements[index].SetValue(rotation);
        }

        public void DrawBasicParticles()
        {
            // The technique names must match those defined in the loaded shader.
            CurrentTechnique = Techniques["PointSprites"];
        }

        public void DrawDynamicParticles()
        {
            CurrentTechnique = Techniques["DynamicPointSprites"];
        }
    }
}
