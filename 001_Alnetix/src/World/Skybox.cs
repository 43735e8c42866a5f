using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Alnetix.Graphics;

namespace Alnetix.World
{
    /// <summary>
    /// A skybox
    /// Dimension requires the Skybox to change the vertex colors of its model
    /// This is done through a custom shader which we pass 6 different version of CloudColor
    /// This custom shader use CloudColor whenever it requires a color
    /// </summary>
    class Skybox
    {
        #region Data
        /// <summary>
        /// Where each face color should be from
        /// </summary>
        static readonly int[] FACE_COLOR_INDICES = { 2, 0, 1, 5, 4, 3 };

        /// <summary>
        /// 6 faces here, but only 2 colors used
        /// </summary>
        static readonly int[] UP_FACE_COLOR_INDICES = { 2, 2, 2, 2, 2, 3 };

        /// <summary>
        /// 6 faces here, but only 6 colors used
        /// </summary>
        static readonly int[] LEFT_FACE_COLOR_INDICES = { 2, 5, 4, 1, 0, 3 };

        /// <summary>
        /// 6 faces here, but only 2 colors used
        /// </summary>
        static readonly int[] DOWN_FACE_COLOR_INDICES = { 2, 3, 3, 3, 3, 3 };

        /// <summary>
        /// Default setting for the brightness
        /// </summary>
        const float ORIGINAL_BRIGHTNESS = 1f;

        /// <summary>
        /// All textures used for rendering the Skybox... nothing special
        /// </summary>
        static Texture2D[] gCloudTextures = new Texture2D[FACE_COLOR_INDICES.Length];

        /// <summary>
        /// The only thing other than the Camera ViewProjection that we apply to the Skybox
        /// </summary>
        static Matrix gWorldMatrix = Matrix.CreateScale(50f); // Greater scale value = bigger skybox 

        /// <summary>
        /// Model used for the Skybox drawing
        /// </summary>
        static Model gBoxModel;

        /// <summary>
        /// Face colors of the box model
        /// An array of 6 since each side needs a different color
        /// </summary>
        Color[] mFaceColors;
        /// <summary>
        /// New face colors which the box should use after finish cloud
        /// An array of 6 since each side needs a different color
        /// </summary>
        Color[] mNewFaceColor;

        /// <summary>
        /// Brightness of the Skybox
        /// </summary>
        float mBrightness;

        /// <summary>
        /// Whether the skybox should stick with the player
        /// </summary>
        bool mStickWithPlayer;

        /// <summary>
        /// The Camera used if the Skybox does not stick with the player
        /// Used for Menu
        /// </summary>
        Camera mCamera;

        /// <summary>
        /// Orientation of the Skybox
        /// Default at <0, 0, 0>, or Quaternion.Identity
        /// </summary>
        Quaternion mOrientation;
        /// <summary>
        /// Rotation of the Skybox as yaw, pitch and roll
        /// Default at <0, 0, 0>
        /// </summary>
        Vector3 mRotation = Vector3.Zero;
        #endregion

        #region Methods
        /// <summary>
        /// Empty constructor
        /// Default to be stick with the player
        /// </summary>
        public Skybox() : this(true) { }
        /// <summary>
        /// Creates a new skybox
        /// Set the color AFTER the Initialize
        /// </summary>
        public Skybox(bool stickWithPlayer)
        {
            // Going through the setter also pushes the value onto EffectsFactory.SkyboxEffect,
            // which Draw never sets again, so the last brightness set by any Skybox is the one
            // drawn.
            Brightness = ORIGINAL_BRIGHTNESS; // The brightness
            EffectsFactory.SkyboxEffect.UseNormalSkyboxTechnique();

            // If the skybox does not stick with the player
            // Initialize the camera
            mStickWithPlayer = stickWithPlayer;
            // A menu skybox has its own camera and fixed colours because no level supplies them.
            // LoadLevel walks gBoxModel here, so Initialize must already have run.
            if (!mStickWithPlayer)
            {
                mCamera = new Camera()
                {
                    Offset = new Vector3(0, 0, -30)
                };
    
                // Exactly six colours, one per face; LoadLevel throws on any other count.
                LoadLevel(new Color[] { 
                    Color.Red, Color.Yellow, Color.Green, Color.Cyan, Color.Blue, Color.Purple
                });
            }
        }
                
        /// <summary>
        /// Initializes the Skybox
        /// Only need to be called once for setting up the static gBoxModel
        /// </summary>
        public static void Initialize()
        {
            // Counts mesh parts across every mesh, so the model may hold at most six parts in
            // total. Draw reads the textures per mesh, so the two agree only when each mesh has
            // one part.
            int modelIndex = 0;
            gBoxModel = AssetLoader.LoadModel(GameEngine.ContentManager, "Models\\Skybox");
            foreach (ModelMesh mesh in gBoxModel.Meshes)
            {
                // The texture is read before the effect is replaced, because the replacement drops
                // the BasicEffect that held it.
                foreach (ModelMeshPart meshPart in mesh.MeshParts)
                {
                    // Assign basic effect the loaded models uses to the cloud model
                    gCloudTextures[modelIndex ++] = ((BasicEffect)meshPart.Effect).Texture;

                    // Set skybox effect
                    meshPart.Effect = EffectsFactory.SkyboxEffect;
                }
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets and sets the brightness of the Skybox
        /// Surprisingly not a lot of changes to be seen
        /// </summary>
        public float Brightness
        {
            set
            {
                mBrightness = value;
                // The effect keeps the value, so brightness survives until the next set, even
                // across Skybox instances.
                EffectsFactory.SkyboxEffect.Brightness = mBrightness;
            }
            get
            {
                return mBrightness;
            }
        }

        /// <summary>
        /// Gets the current orientation of the Skybox
        /// </summary>
        public Quaternion Orientation
        {
            get
            {
                return mOrientation;
            }
        }
        #endregion

        /// <summary>
        /// Loads a level to the skybox
        /// Applies a new set of face colors
        /// </summary>
        /// <param name="faceColors">The colors which are used to update the skybox</param>
        public void LoadLevel(Color[] faceColors)
        {
            // Six entries are needed because every index table below reads slots 0 to 5.
            if (faceColors.Length != FACE_COLOR_INDICES.Length)
            {
                throw new InvalidOperationException("Face colors need to have a length 6");
            }

            // Only the reference is kept, so later changes the caller makes to this array become
            // the new target.
            mNewFaceColor = faceColors;

            // Only the first load shows its colours at once. Later loads only set the target, and
            // Update moves towards it only while the dimension is shifting.
            if (mFaceColors == null)
            {
                // A copy, so the lerp in Update changes the current colours and not the target.
                // With one shared array the lerp would never move.
                mFaceColors = mNewFaceColor.Clone()as Color[];

                // Update effect
                // Does not need to be updated everytime
                int modelIndex = 0;
                SkyboxEffect skyboxEffect = EffectsFactory.SkyboxEffect;

                // Sets colours per mesh index. Draw repeats this for every mesh, so after this
                // loop only the last face is left on the effect.
                foreach (ModelMesh mesh in gBoxModel.Meshes)
                {
                    // Update face color
                    UpdateFaceColor(skyboxEffect, modelIndex++);
                }
            }
        }

        /// <summary>
        /// Set the brightness decrement
        /// This depend on the input of decrementPercentage
        /// If decrement percentage = 0, nothing will happen
        /// If decrement = 1, then the skybox will be completely black
        /// </summary>
        /// <param name="decrementPercentage">The percentage of decrement in the range of 0-1, where 0 = max</param>
        public void SetBrightnessDecrementPercentage(float decrementPercentage)
        {
            // Example: 0.25 gives 0.75 and 1 gives 0. The input is not clamped, so values above 1
            // give a negative brightness.
            Brightness = ORIGINAL_BRIGHTNESS - ORIGINAL_BRIGHTNESS * decrementPercentage;
        }

        /// <summary>
        /// Updates the skybox
        /// </summary>
        public void Update()
        {
            // Set orientation
            Quaternion.CreateFromYawPitchRoll(mRotation.X, mRotation.Y, mRotation.Z, out mOrientation);
            // The step is per Update call, not per second, so the spin rate follows the update
            // rate. The orientation built above uses the previous step's angles.
            mRotation += new Vector3(0.0003f, 0.0005f, 0.0007f);

            if (mStickWithPlayer)
            {
                #region while shifting Dimension
                // Moves 5% of the remaining gap per Update. After 60 updates about 0.95^60 ≈ 4.6%
                // of the original difference is left.
                if (GameWorld.Dimension.IsShiftingDimension)
                {
                    for (int i = 0; i < mFaceColors.Length; i++)
                    {
                        // Since Color is a struct and cannot be modified internally, just assign to make sure its still the same object
                        mFaceColors[i] = Color.Lerp(mFaceColors[i], mNewFaceColor[i], 0.05f);
                    }
                }
                #endregion
            }
            else
            {
                // The menu box stays put and its camera turns instead.
                mCamera.Orientation = mOrientation;
                mCamera.Update();
            }
        }

        /// <summary>
        /// Draws the skybox
        /// </summary>
        public void Draw()
        {
            GraphicsDevice graphicsDevice = GameEngine.Graphics;
            // The sky must not write depth, or it would hide everything drawn after it. This is
            // turned back on at the end of Draw.
            graphicsDevice.RenderState.DepthBufferWriteEnable = false;

            Viewport viewport = graphicsDevice.Viewport;
            SkyboxEffect skyboxEffect = EffectsFactory.SkyboxEffect;
            // Matrix is a struct, so this copy leaves the static scale untouched.
            Matrix currWorldMatrix = gWorldMatrix;
            if (mStickWithPlayer)
            {
                Camera camera = GameWorld.Camera;

                // Order is scale, then rotate, then move to the player, so the box stays centred
                // on the ship and can never be reached.
                currWorldMatrix *= Matrix.CreateFromQuaternion(mOrientation) 
                    * Matrix.CreateTranslation(GameWorld.Player.PlayerObject.Position);
                skyboxEffect.ViewProjection = camera.ViewProjection;
            }
            else
            {
                skyboxEffect.ViewProjection = mCamera.ViewProjection;
            }


            int modelIndex = 0;
            foreach (ModelMesh mesh in gBoxModel.Meshes)
            {
                skyboxEffect.World = mesh.ParentBone.Transform * currWorldMatrix;
                
                // All meshes share one effect, so each face's colours and texture must be set
                // right before its own mesh.Draw.
                UpdateFaceColor(skyboxEffect, modelIndex);
                skyboxEffect.CloudTexture = gCloudTextures[modelIndex ++];

                mesh.Draw();
            }

            graphicsDevice.RenderState.DepthBufferWriteEnable = true;
        }

        /// <summary>
        /// Updates the skybox face color
        /// </summary>
        /// <param name="skyboxEffect">The Skybox Effect</param>
        /// <param name="face">The face index</param>
        private void UpdateFaceColor(SkyboxEffect skyboxEffect, int face)
        {
            // The tables map a face index, which must be 0 to 5, to slots in mFaceColors; up, left
            // and down use their own lookups.
            skyboxEffect.FaceColor = mFaceColors[FACE_COLOR_INDICES[face]].ToVector3();
            skyboxEffect.UpFaceColor = mFaceColors[UP_FACE_COLOR_INDICES[face]].ToVector3();
            skyboxEffect.LeftFaceColor = mFaceColors[LEFT_FACE_COLOR_INDICES[face]].ToVector3();
            skyboxEffect.DownFaceColor = mFaceColors[DOWN_FACE_COLOR_INDICES[face]].ToVector3();
        }
    }
}
