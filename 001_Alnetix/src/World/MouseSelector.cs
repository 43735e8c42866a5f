using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Inputs;

using Alnetix.World.GameObjects;
using Alnetix.UI;

namespace Alnetix.World
{
    /// <summary>
    /// Simply some helper method for project mouse onto the 3d world
    /// </summary>
    class MouseSelector
    {
        #region Data
        /// <summary>
        /// The current viewport
        /// </summary>
        Viewport mViewport;

        /// <summary>
        /// Used for viewMatrix computation
        /// </summary>
        Camera mCamera;

        /// <summary>
        /// The ray casted from the mouse point
        /// Using Ray because
        /// 1) Origin of ray is basically the camera position in the world
        /// 2) Direction of ray is the vector from origin to whatever point the mouse is pointing to after projection
        /// </summary>
        Ray mMouseRay = new Ray(Vector3.Zero, Vector3.UnitZ);

        /// <summary>
        /// Default duration needed for a new target to get hooked onto the mouse
        /// </summary>
        int mTargetSelectionDuration = 60; 
        #endregion

        #region Variables
        /// <summary>
        /// The closest pointTo from mouse to an actual GameObject
        /// </summary>
        DisposableGameObject mMouseTarget;

        /// <summary>
        /// The closest projected position
        /// Will be 0 if nothing is on the way
        /// Have to use this to get the closest even if the mouse target is null
        /// </summary>
        float mTime;

        /// <summary>
        /// Current index of the target selection
        /// If too much time is spent, just set it to the mouse target
        /// </summary>
        int mTargetSelectionTime;
        
        /// <summary>
        /// The new best target will be assigned here for comparison for every visit
        /// </summary>
        DisposableGameObject mNewBestTarget;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the mouse Ray
        /// </summary>
        public Ray MouseRay
        {
            get
            {
                return mMouseRay;
            }
        }

        /// <summary>
        /// Gets the mouse direction
        /// </summary>
        public Vector3 MouseDirection
        {
            get
            {
                return mMouseRay.Direction;
            }
        }

        /// <summary>
        /// Gets the target direction of mouse
        /// From player to where the player should point to
        /// </summary>
        public Vector3 TargetDirection
        {
            get
            {
                float time;
                if (Target == null)
                {
                    // If mouse target is null, just project a fixed distance along the mouse ray
                    time = 1000f;
                }
                else
                {
                    // Intersect with target
                    Vector3 targetDirection = Vector3.Normalize(Target.Position - mMouseRay.Position);
                    Ray targetRay = new Ray(mMouseRay.Position, targetDirection);
                    // The sphere has a fixed radius of 2 around the target. The hit distance is
                    // measured along the ray towards the target and then applied along the mouse
                    // direction below.
                    float? collisionTime = targetRay.Intersects(new BoundingSphere(Target.Position, 2));

                    // If nothing
                    time = collisionTime.HasValue ? collisionTime.Value : 0f;
                }
                // Just to be sure, make sure gWeaponPosition is initialized before this
                return mMouseRay.Position + mMouseRay.Direction * time - GameWorld.Player.PlayerObject.WeaponPosition;
            }
        }

        /// <summary>
        /// Gets the mouse target
        /// </summary>
        public DisposableGameObject Target
        {
            get
            {
                // An object marked for removal reads as null, although the field keeps it until
                // the next selection.
                if (mMouseTarget == null || mMouseTarget.NeedRemoval)
                {
                    // Remove mouse target
                    return null;
                }
                else
                {
                    return mMouseTarget;
                }
            }
        }
        /// <summary>
        /// Gets the closest time
        /// </summary>
        public float ClosestTime { get { return mTime; } }

        /// <summary>
        /// The duration before a new object is confirmed to be safe to be selected
        /// </summary>
        public int TargetSelectionDuration
        {
            set
            {
                mTargetSelectionDuration = value;
            }
            get
            {
                return mTargetSelectionDuration;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Initializes the MouseSelector
        /// </summary>
        /// <param name="viewport">The current viewport</param>
        /// <param name="camera">Camera providing the view and projection transforms</param>
        public MouseSelector(Viewport viewport, Camera camera)
        {
            mViewport = viewport;
            mCamera = camera;
        }

        /// <summary>
        /// Projects mouse onto a certain viewMatrix
        /// </summary>
        /// <param name="viewMatrix">The view matrix</param>
        /// <returns>Direction of projected mouse</returns>
        public Vector3 ProjectMouse(Matrix viewMatrix)
        {
            // Depth 0 and 1 are the near and far planes, so their difference gives the direction
            // through the cursor.
            Vector3 nearSource = mViewport.Unproject(new Vector3(InputController.MousePos, 0), mCamera.ProjectionTransform, viewMatrix, Matrix.Identity);
            Vector3 farSource = mViewport.Unproject(new Vector3(InputController.MousePos, 1), mCamera.ProjectionTransform, viewMatrix, Matrix.Identity);
            return Vector3.Normalize(farSource - nearSource);
        }

        /// <summary>
        /// Reset for everyloop call
        /// </summary>
        public void Reset()
        {
            // Mouse
            Vector3 nearSource = mViewport.Unproject(new Vector3(InputController.MousePos, 0), mCamera.ProjectionTransform, mCamera.ViewTransform, Matrix.Identity);
            Vector3 farSource = mViewport.Unproject(new Vector3(InputController.MousePos, 1), mCamera.ProjectionTransform, mCamera.ViewTransform, Matrix.Identity);
            // The ray starts at the camera position rather than on the near plane.
            mMouseRay = new Ray(mCamera.CameraPosition, Vector3.Normalize(farSource - nearSource));

            // Target
            mTime = int.MaxValue; // Set to be a very large value
            // Target selection scene, for slightly better comfort when selecting
            // and to avoid glitches when randomly drawing
            if (mTargetSelectionTime > 0)
            {
                // Reset judges the candidate from the Visit calls since the previous Reset, so all
                // Visits must come first. The target changes only after mTargetSelectionDuration
                // resets (60 by default) in which the candidate differs, and any reset where the
                // candidate matches the target restarts the countdown.
                if (mNewBestTarget == mMouseTarget)
                {
                    // If new target is the same as the last target
                    // Reset the target selection time
                    mTargetSelectionTime = mTargetSelectionDuration;
                }
                else
                {
                    // Decrement by one
                    mTargetSelectionTime--;
                }
            }
            else
            {
                // The countdown is rearmed only for a real candidate. A null candidate clears the
                // target but leaves the timer at 0, so the next object under the cursor is taken
                // at once.
                if (mNewBestTarget != null)
                {
                    // Reset the target selection time
                    mTargetSelectionTime = mTargetSelectionDuration;
                    
                    // Print stats
                    ControllerObject controller = mNewBestTarget as ControllerObject;
                    if (controller != null)
                    {
                        controller.PrintStats();
                    }
                }
                // Always target mouse target
                mMouseTarget = mNewBestTarget;
            }
            // Each frame's Visits start from no candidate.
            mNewBestTarget = null; // Clear the new best target
        }
        /// <summary>
        /// Visits the GameObj to see if it is the closest to mouse
        /// </summary>
        /// <param name="gameObj">The object</param>
        /// <param name="rad">The radius to the mouse point that is considered close enough</param>
        public void Visit(DisposableGameObject gameObj, float rad)
        {
            Visit(gameObj, gameObj.Position, rad); 
        }

        /// <summary>
        /// Visits the GameObj to see if it is the closest to mouse
        /// </summary>
        /// <param name="gameObj">The object</param>
        /// <param name="objPosition">Position of the object</param>
        /// <param name="rad">The radius to the mouse point that is considered close enough</param>
        public void Visit(DisposableGameObject gameObj, Vector3 objPosition, float rad)
        {
            // The player's own object is never a candidate.
            if (gameObj == GameWorld.Player.PlayerObject)
                return; // Don't chekc for player

            Vector3 projection = mViewport.Project(objPosition, 
                mCamera.ProjectionTransform, 
                mCamera.ViewTransform,
                Matrix.Identity);

            float px = projection.X, py = projection.Y, pz = projection.Z;

            // If the object is in front of the camera
            // If the object is located within the screen
            // Else just.... ignore them
            if (pz < 1 && // Object have to be in front of the camera's raycast range
                px > 0 && px < UIEngine.ViewportWidthF &&
                py > 0 && py < UIEngine.ViewportHeightF)
            {
                // Target the closest object to mouse
                Vector2 projectionToVec2 = new Vector2(projection.X, projection.Y);
                // Both points are in screen pixels, so rad is a pixel radius around the cursor.
                float distance = Vector2.Distance(InputController.MousePos, projectionToVec2);
                if (distance < rad)
                {
                    // Among objects within rad, the one closest to the player wins, not the one
                    // closest to the cursor. The stored candidate is measured at its Position even
                    // if it was visited with another position, and ties keep the earlier one.
                    if (mNewBestTarget != null)
                    {
                        // Get the closest to the player
                        if (Vector3.Distance(mNewBestTarget.Position, GameWorld.Player.PlayerObject.Position) 
                            > Vector3.Distance(GameWorld.Player.PlayerObject.Position, objPosition)) 
                        {
                            // To differentiate between weapon and controller object
                            mNewBestTarget = gameObj;
                        }
                    }
                    else
                    {
                        mNewBestTarget = gameObj;
                    }
                }
            }
        }
        #endregion
    }
}
