using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using StillDesign.PhysX;

using Alnetix.Graphics;

namespace Alnetix.World.GameObjects
{
    /// <summary>
    /// A game object drawn as a model with the shared model effect. Its position and orientation
    /// are carried by a PhysX actor built from the given shape, so it can take part in the
    /// physics like any other object.
    /// </summary>
    class ModelGameObject : DisposableGameObject, ISimpleDrawable
    {
        #region Fields
        private Model mModel;
        private Actor mActor;
        private Vector3 mPosition;
        private Color mDiffuseColor;
        private float mAlpha;
        private float mScale;
        private bool mShowGlow;
        #endregion

        #region Constructor
        /// <summary>
        /// Creates the object and its actor in the current scene of the physics engine.
        /// </summary>
        /// <param name="parent">The molecule owning this object; null when it has none. Not kept.</param>
        /// <param name="model">The model drawn, whose mesh parts use EffectsFactory.ModelEffect.</param>
        /// <param name="diffuseColor">The colour the model is drawn with.</param>
        /// <param name="position">The starting position.</param>
        /// <param name="scale">The uniform scale of the model.</param>
        /// <param name="shape">The collision shape of the actor. It stays owned by the caller,
        /// so one shape can be shared by many objects.</param>
        /// <param name="body">The body of the actor, also owned by the caller. Null builds a
        /// static actor, which is enough for a model that is only shown.</param>
        /// <param name="alpha">The opacity, 0 to 1.</param>
        /// <param name="id">The id of the object.</param>
        public ModelGameObject(ControllerObject parent, Model model, Color diffuseColor, Vector3 position,
            float scale, ShapeDescription shape, BodyDescription body, float alpha, int id)
        {
            this.mModel = model;
            this.mDiffuseColor = diffuseColor;
            this.mScale = scale;
            this.mAlpha = alpha;
            this.id = id;

            ActorDescription actorDesc = new ActorDescription()
            {
                GlobalPose = Matrix.CreateTranslation(position),
                BodyDescription = body
            };
            actorDesc.Shapes.Add(shape);

            mActor = GameWorld.PhysicsEngine.CreateActor(actorDesc);

            // Only the actor description is ours to release; the shape and body stay with the
            // caller.
            actorDesc.Dispose();

            // Lets contact handling map the actor back to this object.
            mActor.UserData = this;
            mPosition = mActor.GlobalPosition;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the physx actor of this object.
        /// </summary>
        public Actor Actor { get { return mActor; } }

        public override Vector3 Position
        {
            get { return mPosition; }
            // Writes both the field and the actor so they never diverge.
            set { mActor.GlobalPosition = mPosition = value; }
        }

        public Quaternion Orientation
        {
            get { return mActor.GlobalOrientationQuat; }
            set { mActor.GlobalOrientationQuat = value; }
        }

        public Color DiffuseColor
        {
            get { return mDiffuseColor; }
        }

        /// <summary>
        /// Gets or sets the opacity, 0 to 1.
        /// </summary>
        public float Alpha
        {
            get { return mAlpha; }
            set { mAlpha = value; }
        }

        /// <summary>
        /// Sets whether the model is drawn with the selection glow.
        /// </summary>
        public bool ShowGlow
        {
            set { mShowGlow = value; }
        }

        /// <summary>
        /// Gets the world transform: scale, then orientation, then position.
        /// </summary>
        private Matrix WorldTransform
        {
            get
            {
                return Matrix.CreateScale(mScale) * Matrix.CreateFromQuaternion(Orientation) *
                    Matrix.CreateTranslation(mPosition);
            }
        }
        #endregion

        #region Methods
        public void SetScale(float scale)
        {
            mScale = scale;
        }

        /// <summary>
        /// Takes the position the physics engine moved the actor to.
        /// </summary>
        public override void Update()
        {
            mPosition = mActor.GlobalPosition;
        }

        /// <summary>
        /// Draws the model in the world. The view and projection must already be set on
        /// EffectsFactory.ModelEffect.
        /// </summary>
        public override void Draw()
        {
            DrawModel(WorldTransform, mAlpha);
        }

        /// <summary>
        /// Draws the model at the origin and at full opacity, for showing it in isolation.
        /// </summary>
        public virtual void DrawSimple()
        {
            DrawModel(Matrix.CreateScale(mScale) * Matrix.CreateFromQuaternion(Orientation), 1.0f);
        }

        private void DrawModel(Matrix world, float alpha)
        {
            ModelEffect effect = EffectsFactory.ModelEffect;
            // Every object shares the one effect, so its own values are set before each draw.
            effect.DiffuseColor = mDiffuseColor.ToVector3();
            effect.Alpha = alpha;
            effect.ShowGlow = mShowGlow;

            foreach (ModelMesh mesh in mModel.Meshes)
            {
                effect.World = mesh.ParentBone.Transform * world;
                mesh.Draw();
            }
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                mActor.Dispose();
            }

            // Ready for removal
            NeedRemoval = true;
            mActor = null;
            mModel = null;
            base.Dispose(isDisposing);
        }
        #endregion
    }
}
