using System;
using Microsoft.Xna.Framework;

using Alnetix.UI;
using Alnetix.World.GameObjects;

namespace Alnetix.World
{
    /// <summary>
    /// A camera that orbits a target point. The camera sits at the target plus Offset, rotated
    /// by Orientation and scaled by ZoomScale, and looks at the target. With a FocusObject the
    /// target follows that object. Call Update after changing any setting.
    /// </summary>
    class Camera
    {
        #region Data
        /// <summary>
        /// Offset that new cameras start with: 30 units behind the target.
        /// </summary>
        static Vector3 gDefaultOffset = new Vector3(0, 0, -30);

        /// <summary>
        /// Number of updates a shake lasts
        /// </summary>
        const int SHAKE_DURATION = 20;

        /// <summary>
        /// Largest shake displacement, at the start of a shake
        /// </summary>
        const float SHAKE_MAGNITUDE = 1f;

        Vector3 mOffset = gDefaultOffset;
        Quaternion mOrientation = Quaternion.Identity;
        Matrix mProjectionTransform;
        Matrix mViewTransform;
        Matrix mViewProjection;
        Vector3 mCameraPosition;
        Vector3 mUpDirection = Vector3.Up;
        Vector3 mTarget = Vector3.Zero;
        DisposableGameObject mFocusObject;
        float mShiftTargetDown;
        float mZoomScale = 1f;

        /// <summary>
        /// Updates left in the current shake; 0 when the camera is still
        /// </summary>
        int mShakeTimer;
        #endregion

        #region Methods
        /// <summary>
        /// Creates a camera with the default offset and a perspective projection that fills the
        /// viewport.
        /// </summary>
        public Camera()
        {
            mProjectionTransform = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4,
                UIEngine.ViewportWidthF / UIEngine.ViewportHeightF, 0.5f, 10000f);
            Update();
        }

        /// <summary>
        /// Moves the camera to the target (the focus object's position when there is one) and
        /// recomputes the view.
        /// </summary>
        public void Update()
        {
            if (mFocusObject != null)
                mTarget = mFocusObject.Position;

            mUpDirection = Vector3.Transform(Vector3.Up, mOrientation);

            // The point looked at lies below the target along the camera's up direction, and the
            // camera keeps its offset from that point, so the target shows above the centre of
            // the screen. Zooming scales both, so the target stays at the same place on screen.
            Vector3 lookAt = mTarget - mUpDirection * mShiftTargetDown * mZoomScale;
            mCameraPosition = lookAt + Vector3.Transform(mOffset * mZoomScale, mOrientation);

            // A shake moves the whole view by a random displacement that shrinks to nothing.
            if (mShakeTimer > 0)
            {
                Vector3 shake = RandomHelper.RandomNormalizedVector3(
                    SHAKE_MAGNITUDE * mZoomScale * mShakeTimer / SHAKE_DURATION);
                mCameraPosition += shake;
                lookAt += shake;
                mShakeTimer--;
            }

            mViewTransform = Matrix.CreateLookAt(mCameraPosition, lookAt, mUpDirection);
            mViewProjection = mViewTransform * mProjectionTransform;
        }

        /// <summary>
        /// Starts a short shake, for example when the player is hit.
        /// </summary>
        public void ShakeCamera()
        {
            mShakeTimer = SHAKE_DURATION;
        }

        /// <summary>
        /// Finds where a point in the world shows on the screen.
        /// On screen, the result is in screen pixels. Off screen (outside the viewport or behind
        /// the camera), it is relative to the screen centre with Y pointing up and points
        /// toward the point: clamped to the edge of the screen if clampToEdge is set, otherwise a
        /// unit vector.
        /// </summary>
        /// <param name="position">The point in the world</param>
        /// <param name="clampToEdge">Whether an off-screen result is placed on the screen edge</param>
        /// <param name="onScreen">Whether the point is in front of the camera and inside the viewport</param>
        /// <param name="depth">Distance of the point in front of the camera; negative behind it</param>
        public Vector2 GetScreenPos(Vector3 position, bool clampToEdge, out bool onScreen, out int depth)
        {
            // View space looks down -Z, with X to the right and Y up.
            Vector3 viewPosition = Vector3.Transform(position, mViewTransform);
            depth = (int)-viewPosition.Z;

            Vector3 projection = GameEngine.Graphics.Viewport.Project(position, mProjectionTransform,
                mViewTransform, Matrix.Identity);

            onScreen = viewPosition.Z < 0 &&
                projection.X >= 0 && projection.X <= UIEngine.ViewportWidthF &&
                projection.Y >= 0 && projection.Y <= UIEngine.ViewportHeightF;

            if (onScreen)
                return new Vector2(projection.X, projection.Y);

            // The view-space X and Y give the way to turn, also for a point behind the camera.
            Vector2 direction = new Vector2(viewPosition.X, viewPosition.Y);
            if (direction == Vector2.Zero)
                direction = -Vector2.UnitY;
            direction.Normalize();

            if (!clampToEdge)
                return direction;

            // Stretched until it meets the nearer of the vertical and horizontal edges.
            float scale = Math.Min(UIEngine.ViewportWidthOverTwoF / Math.Abs(direction.X),
                UIEngine.ViewportHeightOverTwoF / Math.Abs(direction.Y));
            return direction * scale;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Sets the offset that cameras created afterwards start with
        /// </summary>
        public static Vector3 DefaultOffset
        {
            set { gDefaultOffset = value; }
        }

        /// <summary>
        /// Gets and sets the position of the camera relative to the target, before rotation and
        /// zoom
        /// </summary>
        public Vector3 Offset
        {
            get { return mOffset; }
            set { mOffset = value; }
        }

        /// <summary>
        /// Gets and sets the rotation of the offset and of the up direction
        /// </summary>
        public Quaternion Orientation
        {
            get { return mOrientation; }
            set { mOrientation = value; }
        }

        public Matrix ProjectionTransform
        {
            get { return mProjectionTransform; }
            set
            {
                mProjectionTransform = value;
                mViewProjection = mViewTransform * mProjectionTransform;
            }
        }

        public Matrix ViewTransform
        {
            get { return mViewTransform; }
        }

        public Matrix ViewProjection
        {
            get { return mViewProjection; }
        }

        public Vector3 CameraPosition
        {
            get { return mCameraPosition; }
        }

        public Vector3 UpDirection
        {
            get { return mUpDirection; }
        }

        /// <summary>
        /// Gets and sets the point the camera orbits. Update replaces it with the focus object's
        /// position when there is one.
        /// </summary>
        public Vector3 Target
        {
            get { return mTarget; }
            set { mTarget = value; }
        }

        /// <summary>
        /// Gets and sets the object the camera follows; null keeps Target where it is
        /// </summary>
        public DisposableGameObject FocusObject
        {
            get { return mFocusObject; }
            set { mFocusObject = value; }
        }

        /// <summary>
        /// Gets and sets how far below the target the camera looks, in world units at zoom 1
        /// </summary>
        public float ShiftTargetDown
        {
            get { return mShiftTargetDown; }
            set { mShiftTargetDown = value; }
        }

        /// <summary>
        /// Gets and sets the zoom: 1 keeps the offset, smaller values bring the camera closer
        /// </summary>
        public float ZoomScale
        {
            get { return mZoomScale; }
            set { mZoomScale = value; }
        }
        #endregion
    }
}
