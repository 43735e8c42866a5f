/*
 * Wraps a custom shader effect loaded from content so callers can set its named parameters through
 * typed properties instead of string lookups. Each property reads or writes the matching
 * "x"-prefixed parameter on the effect itself, so no value is cached in this class. The two
 * directional lights are exposed through a nested wrapper bound to elements 0 and 1 of the
 * "xLights" array parameter. CopyFromBasicEffect pulls lighting from a BasicEffect, and the two
 * technique methods choose which technique the next draw uses.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Alnetix.Graphics
{
    class ModelEffect : Effect
    {
        private ModelDirectionalLight[] mLights;

        public ModelEffect()
            : base(GameEngine.Graphics, AssetLoader.LoadEffect(GameEngine.ContentManager, "Effects\\ModelEffect"))
        {
            // Binds one wrapper to each of the first two elements of the shader's xLights array,
            // so the effect file must declare at least two light entries.
            mLights = new ModelDirectionalLight[2] {
                new ModelDirectionalLight(Parameters["xLights"].Elements[0]),
                new ModelDirectionalLight(Parameters["xLights"].Elements[1])
            };
        }

        public Matrix World
        {
            get { return Parameters["xWorld"].GetValueMatrix(); }
            set { Parameters["xWorld"].SetValue(value); }
        }

        public Matrix ViewProjection
        {
            get { return Parameters["xViewProjection"].GetValueMatrix(); }
            set { Parameters["xViewProjection"].SetValue(value); }
        }

        public Vector3 EyePosition
        {
            get { return Parameters["xEyePosition"].GetValueVector3(); }
            set { Parameters["xEyePosition"].SetValue(value); }
        }

        public Vector3 AmbientColor
        {
            get { return Parameters["xAmbientColor"].GetValueVector3(); }
            set { Parameters["xAmbientColor"].SetValue(value); }
        }

        public Vector3 DiffuseColor
        {
            get { return Parameters["xDiffuseColor"].GetValueVector3(); }
            set { Parameters["xDiffuseColor"].SetValue(value); }
        }

        public Vector3 SpecularColor
        {
            get { return Parameters["xSpecularColor"].GetValueVector3(); }
            // Besides the effect-level value, this overwrites the specular color of both lights. A
            // later per-light assignment, such as the one in CopyFromBasicEffect, replaces it
            // again. The getter reports only the effect-level parameter.
            set {
                Parameters["xSpecularColor"].SetValue(value);
                DirectionalLight0.SpecularColor = value;
                DirectionalLight1.SpecularColor = value;
            }
        }

        public float SpecularPower
        {
            get { return Parameters["xSpecularPower"].GetValueSingle(); }
            set { Parameters["xSpecularPower"].SetValue(value); }
        }

        public float Alpha
        {
            get { return Parameters["xAlpha"].GetValueSingle(); }
            set { Parameters["xAlpha"].SetValue(value); }
        }

        public bool ShowGlow
        {
            get { return Parameters["xShowGlow"].GetValueBoolean(); }
            set { Parameters["xShowGlow"].SetValue(value); }
        }

        public ModelDirectionalLight DirectionalLight0
        {
            get { return mLights[0]; }
        }

        public ModelDirectionalLight DirectionalLight1
        {
            get { return mLights[1]; }
        }

        public void CopyFromBasicEffect(BasicEffect effect)
        {
            // A disabled BasicEffect light is skipped rather than zeroed, so the matching light
            // here keeps whatever direction and colors it had before.
            if (effect.DirectionalLight0.Enabled)
            {
                DirectionalLight0.Direction = effect.DirectionalLight0.Direction;
                DirectionalLight0.DiffuseColor = effect.DirectionalLight0.DiffuseColor;
                DirectionalLight0.SpecularColor = effect.DirectionalLight0.SpecularColor;
            }

            if (effect.DirectionalLight1.Enabled)
            {
                DirectionalLight1.Direction = effect.DirectionalLight1.Direction;
                DirectionalLight1.DiffuseColor = effect.DirectionalLight1.DiffuseColor;
                DirectionalLight1.SpecularColor = effect.DirectionalLight1.SpecularColor;
            }

            // Ambient color is copied whether or not either light is enabled.
            AmbientColor = effect.AmbientLightColor;
        }

        public void UseModelTechnique()
        {
            // Techniques are looked up by name, so this name must match a technique defined in the
            // effect file.
            CurrentTechnique = Techniques["Model"];
        }

        public void UseGravFieldTechnique()
        {
            CurrentTechnique = Techniques["GravFieldModel"];
        }

        /// <summary>
        /// Views one element of the light array as a structure. Each property reads or writes a
        /// structure member by name directly on the effect parameter, so changes take effect
        /// without any separate apply step.
        /// </summary>
        internal class ModelDirectionalLight
        {
            private EffectParameter mParameterCollection;

            public ModelDirectionalLight(EffectParameter parameterCollection)
            {
                mParameterCollection = parameterCollection;
            }

            public Vector3 Direction
            {
                get { return mParameterCollection.StructureMembers["Direction"].GetValueVector3(); }
                set { mParameterCollection.StructureMembers["Direction"].SetValue(value); }
            }

            public Vector3 DiffuseColor
            {
                get { return mParameterCollection.StructureMembers["DiffuseColor"].GetValueVector3(); }
                set { mParameterCollection.StructureMembers["DiffuseColor"].SetValue(value); }
            }

            public Vector3 SpecularColor
            {
                get { return mParameterCollection.StructureMembers["SpecularColor"].GetValueVector3(); }
                set { mParameterCollection.StructureMembers["SpecularColor"].SetValue(value); }
            }
        }
    }
}
