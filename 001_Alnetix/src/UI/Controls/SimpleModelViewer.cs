/*
 * Shows one ISimpleDrawable inside a ModelViewer control. The constructors set the camera offset
 * and the object. RecalculateControl fits the rectangles and the projection to the control bounds,
 * and DrawHelper hands each redraw to the object's DrawSimple.
 */
using Alnetix.World;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;


namespace Alnetix.UI.Controls
{
    class SimpleModelViewer : ModelViewer
    {
        #region variables

        ISimpleDrawable gameObject;

        #endregion

        #region ctors

        /// <summary>
        /// Uses the default camera offset (0, 0, -2.5) and turns continuous redraw off.
        /// </summary>
        public SimpleModelViewer(float x, float y, float w, float h, ISimpleDrawable gameObj)
            : this(x, y, w, h, gameObj, new Vector3(0, 0, -2.5f), false)
        {
        }

        public SimpleModelViewer(Rectangle bounds, ISimpleDrawable gameObj)
            : this(bounds.X, bounds.Y, bounds.Width, bounds.Height, gameObj, new Vector3(0, 0, -2.5f), false)
        {
        }

        public SimpleModelViewer(float x, float y, float w, float h, ISimpleDrawable gameObj, Vector3 cameraOffset, bool continuousRedraw)
            : base(x, y, w, h, continuousRedraw)
        {
            Camera.Offset = cameraOffset;
            gameObject = gameObj;

        }

        #endregion



        #region managed resources
        protected sealed override void Dispose(bool isDisposing)
        {
            gameObject = null;
            base.Dispose(isDisposing);
        }
        #endregion



        #region properties

        public ISimpleDrawable GameObject
        {
            get { return gameObject; }
            // Redraw runs right after the swap so the view shows the new object instead of the old
            // one.
            set { gameObject = value; Redraw(); }
        }
        #endregion


        #region game services

        protected sealed override void DrawHelper()
        {
            gameObject.DrawSimple();
        }



        protected sealed override void RecalculateControl()
        {
            DrawRectangle = Bounds;
            SourceRectangle = new Rectangle(0, 0, Bounds.Width, Bounds.Height);
            // The aspect ratio is width over height, so 200 by 100 gives 2. The field of view is
            // 45 degrees, with near and far clip planes at 0.5 and 1000.
            Camera.ProjectionTransform = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, (float)Bounds.Width / (float)Bounds.Height, 0.5f, 1000);
            base.RecalculateControl();
        }

        #endregion

    }
}
