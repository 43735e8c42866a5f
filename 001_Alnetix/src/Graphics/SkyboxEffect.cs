/*
 * Wraps a compiled shader loaded from content and exposes its parameters as typed properties.
 * Every getter and setter reads or writes the named shader parameter directly, so the class keeps
 * no copy of any value. The constructor loads the effect and zeroes LightIncrease. Two methods
 * switch the active technique between the plain and the white-out variant. Each string must match
 * a parameter or technique name in the shader, or the lookup fails when it is used.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Alnetix.Graphics
{
    class SkyboxEffect : Effect
    {
        /// <summary>
        /// The effect is loaded from content again for each instance. LightIncrease is zeroed so a
        /// new skybox starts with no added light, whatever default the compiled shader holds.
        /// </summary>
        public SkyboxEffect() : base(GameEngine.Graphics, AssetLoader.LoadEffect(GameEngine.ContentManager, "Effects\\SkyboxEffect")) {
            this.LightIncrease = 0f;
        }

        public Matrix World {
            get {
                return Parameters["xWorld"].GetValueMatrix();
            }
            set {
                Parameters["xWorld"].SetValue(value);
            }
        }

        public Matrix ViewProjection {
            get {
                return Parameters["xViewProjection"].GetValueMatrix();
            }
            set {
                Parameters["xViewProjection"].SetValue(value);
            }
        }

        public Texture2D CloudTexture {
            get {
                return Parameters["xCloudTexture"].GetValueTexture2D();
            }
            set {
                Parameters["xCloudTexture"].SetValue(value);
            }
        }

        public Vector3 FaceColor {
            get {
                return Parameters["xFaceColor"].GetValueVector3();
            }
            set {
                Parameters["xFaceColor"].SetValue(value);
            }
        }

        public Vector3 UpFaceColor {
            get {
                return Parameters["xUpFaceColor"].GetValueVector3();
            }
            set {
                Parameters["xUpFaceColor"].SetValue(value);
            }
        }

        public Vector3 DownFaceColor {
            get {
                return Parameters["xDownFaceColor"].GetValueVector3();
            }
            set {
                Parameters["xDownFaceColor"].SetValue(value);
            }
        }

        public Vector3 LeftFaceColor {
            get {
                return Parameters["xLeftFaceColor"].GetValueVector3();
            }
            set {
                Parameters["xLeftFaceColor"].SetValue(value);
            }
        }

        public float Brightness {
            get {
                return Parameters["xBrightness"].GetValueSingle();
            }
            set {
                Parameters["xBrightness"].SetValue(value);
            }
        }

        public float LightIncrease {
            get {
                return Parameters["xLightIncrease"].GetValueSingle();
            }
            set {
                Parameters["xLightIncrease"].SetValue(value);
            }
        }

        /// <summary>
        /// Technique names are matched exactly, and the two differ in case ("Skybox" against
        /// "WhiteOutSkyBox"), so copy them as written.
        /// </summary>
        public void UseNormalSkyboxTechnique() {
            CurrentTechnique = Techniques["Skybox"];
        }

        public void UseWhiteOutSkyboxTechnique() {
            CurrentTechnique = Techniques["WhiteOutSkyBox"];
        }
    }
}
