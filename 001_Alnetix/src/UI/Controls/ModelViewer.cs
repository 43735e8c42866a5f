/*
 * Renders models into a UI control through the subclass's DrawHelper, using an orthographic camera
 * whose orientation is rebuilt from yaw and pitch with zero roll. It has two modes. In cached mode
 * the models are drawn once into an offscreen render target sized to the control, and only redrawn
 * when needRedraw is set by rotation, Redraw or RecalculateControl. In continuous mode they are
 * drawn straight to the back buffer every frame, with a translation that moves the projected
 * origin to the control's centre. Draw closes the UI sprite batch for 3D drawing and reopens it
 * afterwards, so it expects to be called while that batch is open.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Alnetix.Graphics;
using Alnetix.World;

namespace Alnetix.UI.Controls
{
    /// <summary>
    /// Subclasses only supply DrawHelper. Camera setup, caching and placement on screen are handled
    /// here.
    /// </summary>
    internal abstract class ModelViewer : Control
    {
        #region Static fields
        /// <summary>
        /// Radians per Rotate call. Pitch is limited to pi/2 (about 1.571), so about 79 calls of
        /// RotateUp or RotateDown take a level view to its limit.
        /// </summary>
        private const float ROTATION_SPEED = 0.02f;
        #endregion

        #region Instance fields
        /// <summary>
        /// Copied from Bounds at construction. Its width and height size the render target.
        /// </summary>
        private Rectangle drawRectangle;
        /// <summary>
        /// Starts as (0, 0, width, height): the part of the render target that is shown inside
        /// Bounds.
        /// </summary>
        private Rectangle sourceRectangle;
        private Camera camera;
        // We will render models into this render target
        private RenderTarget2D renderTarget;
        /// <summary>
        /// Only computed in continuous mode. It stays at its default value while the control is in
        /// cached mode.
        /// </summary>
        private Matrix translation;
        // Yaw and pitch are the only two values we need 
        // to store, becase the camera does not have a "lookat" point,
        // it is move freely using these two values
        private float yaw, pitch;
        /// <summary>
        /// Rebuilt whenever Yaw or Pitch is set and then pushed to the camera, so the camera never
        /// holds a stale rotation.
        /// </summary>
        private Quaternion orientation = Quaternion.Identity;
        // We don't need to redraw unless something has changed
        private bool needRedraw = true;
        // Whether we need to redraw in every frame
        private bool needContinuousRedraw;
        #endregion

        /// <summary>
        /// The projection spans w by h world units with a near plane of 0.5 and a far plane of
        /// 1000. Anything outside that depth range is clipped.
        /// </summary>
        public ModelViewer(float x, float y, float w, float h, bool continuousRedraw)
            : base(x, y, w, h)
        {
            // Runs while camera is still null, so the setter skips recalculation. The explicit
            // RecalculateControl call below does that work once the rectangles exist.
            this.NeedContinuousRedraw = continuousRedraw;
            camera = new Camera();
            // Create an orthographic projection matrix
            camera.ProjectionTransform = Matrix.CreateOrthographic(w, h, 0.5f, 1000);
            // Must be set before RecalculateControl, because the render target is created at this
            // rectangle's size.
            this.drawRectangle = Bounds;
            this.sourceRectangle = new Rectangle(0, 0, drawRectangle.Width, drawRectangle.Height);
            this.RecalculateControl();
        }

        /// <summary>
        /// The render target is disposed only on an explicit dispose. The references are cleared in
        /// both paths.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                if (this.renderTarget != null)
                {
                    this.renderTarget.Dispose();
                }
            }

            this.renderTarget = null;
            this.camera = null;

            base.Dispose(isDisposing);
        }

        public Camera Camera
        {
            get { return this.camera; }
        }

        protected RenderTarget2D RenderTarget
        {
            get
            {
                return this.renderTarget;
            }
        }

        public Rectangle DrawRectangle
        {
            get
            {
                return this.drawRectangle;
            }
            protected set
            {
                this.drawRectangle = value;
            }
        }

        protected Rectangle SourceRectangle
        {
            get
            {
                return this.sourceRectangle;
            }
            set
            {
                this.sourceRectangle = value;
            }
        }

        /// <summary>
        /// Setting the value rebuilds the orientation from the new yaw and the current pitch, and
        /// requests a redraw. Yaw is not wrapped, so repeated rotation lets it grow without bound.
        /// </summary>
        public float Yaw
        {
            get
            {
                return this.yaw;
            }
            set
            {
                this.yaw = value;
                this.orientation = Quaternion.CreateFromYawPitchRoll(this.Yaw, this.Pitch, 0);
                this.camera.Orientation = this.orientation;
                this.needRedraw = true;
            }
        }

        /// <summary>
        /// Example: setting 2.0 stores pi/2 (about 1.571), so RotateDown has no further effect once
        /// the limit is reached.
        /// </summary>
        public float Pitch
        {
            get
            {
                return this.pitch;
            }
            set
            {
                // Clamp pitch value to [-pi/2, pi/2], so the objects does never upside down
                this.pitch = MathHelper.Clamp(value, -MathHelper.PiOver2, MathHelper.PiOver2);
                this.orientation = Quaternion.CreateFromYawPitchRoll(this.Yaw, this.Pitch, 0);
                this.camera.Orientation = this.orientation;
                this.needRedraw = true;
            }
        }

        protected bool NeedRedraw
        {
            get
            {
                return this.needRedraw;
            }
            set
            {
                this.needRedraw = value;
            }
        }

        public bool NeedContinuousRedraw
        {
            get
            {
                return this.needContinuousRedraw; 
            }
            set
            {
                // A change after construction (the camera is made after the first set) needs the
                // render target or translation of the new mode.
                bool recalculate = this.camera != null && this.needContinuousRedraw != value;
                this.needContinuousRedraw = value;
                // Switching continuous mode on forces a redraw. Switching it off keeps whatever
                // redraw request was pending.
                this.needRedraw = this.needRedraw || this.needContinuousRedraw;
                if (recalculate)
                    this.RecalculateControl();
            }
        }

        public Matrix Translation
        {
            get
            {
                return this.translation;
            }
        }

        /// <summary>
        /// RotateLeft and RotateRight go through the Yaw setter, so each call also marks the view
        /// for redraw.
        /// </summary>
        public void RotateLeft()
        {
            Yaw += ROTATION_SPEED;
        }

        public void RotateRight()
        {
            Yaw -= ROTATION_SPEED;
        }

        /// <summary>
        /// Lowers pitch. The Pitch setter clamps the result.
        /// </summary>
        public void RotateUp()
        {
            this.Pitch -= ROTATION_SPEED;
        }

        public void RotateDown()
        {
            this.Pitch += ROTATION_SPEED;
        }

        public void Redraw()
        {
            this.needRedraw = true;
        }

        /// <summary>
        /// The camera is updated every frame in both modes. In cached mode the picture is still
        /// only re-rendered when needRedraw is set.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            this.Camera.Update();
        }

        /// <summary>
        /// Sealed so the batch End/Begin pairing and the render-target switching stay consistent.
        /// Subclasses only draw models.
        /// </summary>
        public sealed override void Draw()
        {
            if (!needContinuousRedraw)
            {
                if (needRedraw)
                {
                    // Get the drawing information
                    UIEngine.End();
                    // The back buffer is copied into ResolveTexture before the render target is
                    // switched, so what was already on screen can be restored afterwards.
                    GraphicsDevice device = GameEngine.Graphics;
                    device.ResolveBackBuffer(GameEngine.ResolveTexture);

                    // Draw into the texture
                    device.SetRenderTarget(0, this.RenderTarget);

                    UIEngine.Begin(SpriteBlendMode.None);
                    // Fills the render target with the screen area behind the control. The models
                    // are then drawn over that background, with no blending.
                    UIEngine.DrawTexture(GameEngine.ResolveTexture, this.SourceRectangle, this.Bounds, Color.White);
                    UIEngine.End();

                    // No translation is applied here, because the render target is the control's
                    // own size and the models are centred in it.
                    EffectsFactory.ModelEffect.ViewProjection = this.Camera.ViewProjection;
                    EffectsFactory.ModelEffect.EyePosition = this.Camera.CameraPosition;
                    this.DrawHelper();

                    // Switching back to the back buffer makes the render target's texture
                    // available for drawing.
                    device.SetRenderTarget(0, null);

                    UIEngine.Begin(SpriteBlendMode.None);
                    // Draws the saved copy of the screen back over the title-safe area, so UI
                    // drawn before this control appears again.
                    UIEngine.DrawTexture(GameEngine.ResolveTexture, device.Viewport.TitleSafeArea, Color.White);
                    UIEngine.End();

                    // Reopens the batch for the caller. The cached texture below is drawn inside
                    // it.
                    UIEngine.Begin();
                    this.needRedraw = false;
                }

                // We cached the drawing result in the RenderTarget. All we need to do is to present that to the screen
                UIEngine.DrawTexture(this.RenderTarget.GetTexture(), Bounds, this.SourceRectangle, Color.White);
            }
            else
            {
                // Continuous mode draws straight into the back buffer, so the batch only has to be
                // closed around DrawHelper.
                UIEngine.End();
                // The translation is multiplied after the projection, so it shifts clip space and
                // moves the models to the control's centre.
                EffectsFactory.ModelEffect.ViewProjection = this.Camera.ViewProjection * this.translation;
                EffectsFactory.ModelEffect.EyePosition = this.Camera.CameraPosition;
                this.DrawHelper();
                UIEngine.Begin();
            }
        }

        /// <summary>
        /// Creates whichever resource the current mode needs and always requests a redraw.
        /// </summary>
        protected override void RecalculateControl()
        {
            GraphicsDevice device = GameEngine.Graphics;
            if (!this.NeedContinuousRedraw)
            {
                PresentationParameters pp = device.PresentationParameters;
                if (this.renderTarget != null)
                {
                    // The old target is released before a new one is created at the current size.
                    this.renderTarget.Dispose();
                }
                // Uses one mip level and the back buffer's format and multisampling, so the cached
                // image matches the screen it is copied from.
                this.renderTarget = new RenderTarget2D(device, this.drawRectangle.Width, this.drawRectangle.Height,
                    1, pp.BackBufferFormat, pp.MultiSampleType,
                    pp.MultiSampleQuality);
            }
            else
            {
                // Maps the control's centre to clip coordinates. Example: viewport 800x600 and
                // Bounds (500, 100, 200, 200) give a centre of (600, 200), which becomes x =
                // 600/400 - 1 = 0.5 and y = 1 - 200/300 ≈ 0.333.
                this.translation = Matrix.CreateTranslation(
                    (Bounds.X + Bounds.Width / 2f) / UIEngine.ViewportWidthOverTwoF - 1,
                    1 - (Bounds.Y + Bounds.Height / 2f) / UIEngine.ViewportHeightOverTwoF,
                    0);
            }

            this.needRedraw = true;
        }

        /// <summary>
        /// Called with ModelEffect's ViewProjection and EyePosition already set for this control.
        /// The implementation draws into whichever target is active.
        /// </summary>
        protected abstract void DrawHelper();
    }
}
