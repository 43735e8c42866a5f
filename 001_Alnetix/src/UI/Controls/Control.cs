using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Inputs;

namespace Alnetix.UI.Controls
{
    /// <summary>
    /// Abstract class that defines an onscreen user interface element.
    /// </summary>
    abstract class Control : IDisposable
    {
        private Vector2 position = Vector2.Zero;
        private Vector2 size = new Vector2(50.0F,50.0F);
        private Vector2 offset = Vector2.Zero;
        private bool visible = true;
        private bool hasFocus = false;
        private Color backgroundColor = Color.TransparentBlack;
        private Color backgroundTint = Color.White;
        private ControlStyle style;
        private ControlStyle styleOrig;	// style before any adjustments made to the drawn parts (e.g. scrollbars)
        private Rectangle brControl = Rectangle.Empty;
        private Rectangle brBackground = Rectangle.Empty;
        private Container parent = null;
        private bool stretchToFillContainer = false;
        private ContentAlignment containerAlignment = ContentAlignment.None;
        private object tag = null;
        /// <summary>
        /// Stays false until the constructor finishes, so RecalculateControl is not called from the
        /// base constructor, before a derived class's constructor body has run.
        /// </summary>
        private bool constructed = false;

        /// <summary>
        /// Creates a new instance of a user interface element.
        /// </summary>
        /// <param name="bounds">Outer bounds of the element including any decoration. Set to Rectangle.Empty for no constraints</param>
        public Control(Rectangle bounds)
            : this(bounds.X, bounds.Y, bounds.Width, bounds.Height)
        {
        }

        /// <summary>
        /// Creates a new instance of a user interface element.
        /// </summary>
        public Control(float x, float y, float w, float h)
            : this(x, y, w, h, null)
        {
        }

        /// <summary>
        /// Creates a new instance of a user interface element.
        /// </summary>
        public Control(float x, float y, float w, float h, ControlStyle style)
        {
            // Save parameters to member variables
            this.styleOrig = style;
            this.position = new Vector2(x, y);
            this.size = new Vector2(w, h);
            RecalculateBounds();
            constructed = true;
        }

        /// <summary>
        /// Renders the onscreen element to the screen.
        /// </summary>
        public virtual void Draw()
        {
            // Without a style, the background color fills the whole bounds and no texture or tint
            // is used.
            if (style == null)
            {
                UIEngine.DrawSolidColor(brControl, backgroundColor);
                return;
            }

            // Check to see if this control only has a background
            // (anchor points are unnecessary in this case, and the background should use the full bounds)
            if (style.IsBackgroundOnly)
            {
                // Draw background over all of the space alotted for this control
                UIEngine.DrawTexture(style.Background, brControl, backgroundTint);
            }
            else
            {
                // Draw background layer beneath the anchor points
                UIEngine.DrawTexture(style.Background, brBackground, backgroundTint);

                // Draw bordering anchor points
                UIEngine.DrawTexture(style.TopLeft, style.TopLeftBounds, backgroundTint);
                // No middle-center piece is drawn because the inset background fills that area.
                // The pieces use the style copy's bounds, which RecalculateBounds keeps in step
                // with this control.
                UIEngine.DrawTexture(style.TopCenter, style.TopCenterBounds, backgroundTint);
                UIEngine.DrawTexture(style.TopRight, style.TopRightBounds, backgroundTint);
                UIEngine.DrawTexture(style.MiddleLeft, style.MiddleLeftBounds, backgroundTint);
                UIEngine.DrawTexture(style.MiddleRight, style.MiddleRightBounds, backgroundTint);
                UIEngine.DrawTexture(style.BottomLeft, style.BottomLeftBounds, backgroundTint);
                UIEngine.DrawTexture(style.BottomCenter, style.BottomCenterBounds, backgroundTint);
                UIEngine.DrawTexture(style.BottomRight, style.BottomRightBounds, backgroundTint);
            }
        }

        /// <summary>
        /// Updates the onscreen element.
        /// </summary>
        public virtual void Update(GameTime gameTime)
        {
        }

        /// <summary>
        /// Called when a continues input has been pressed.
        /// </summary>
        public virtual bool ContinuousInputPressed(InputType type, InputSource source)
        {
            return false;
        }

        /// <summary>
        /// Called when a discrete input is released.
        /// </summary>
        public virtual bool DiscreteInputReleased(InputType type, InputSource source)
        {
            return false;
        }

        /// <summary>
        /// Called when a discrete input is pressed.
        /// </summary>
        public virtual bool DiscreteInputPressed(InputType type, InputSource source)
        {
            return false;
        }

        /// <summary>
        /// Called when a discrete input is pressed twice within a fixed amount of time.
        /// </summary>
        public virtual bool InputPressedTwice(InputType type, InputSource source)
        {
            return false;
        }

        /// <summary>
        /// Called when the mouse position changes.
        /// </summary>
        public virtual bool MousePositionChanged(Vector2 currPos, Vector2 posDelta)
        {
            return false;
        }

        /// <summary>
        /// Called when the mouse scroll value changes.
        /// </summary>
        public virtual bool MouseScrollValueChanged(int currValue, int scrollDelta)
        {
            return false;
        }

        /// <summary>
        /// Gets or sets the style of the Control.
        /// </summary>
        public ControlStyle Style
        {
            // Returns the copy built by RecalculateBounds for the current bounds, not the object
            // that was assigned.
            get { return style; }
            set
            {
                // Only the original is stored; the drawn style is rebuilt from it on every bounds
                // recalculation.
                styleOrig = value;
                RecalculateBounds();
            }
        }
        
        /// <summary>
        /// Gets or sets the background color of the Control.
        /// </summary>
        public Color BackgroundColor
        {
            get { return backgroundColor; }
            set { backgroundColor = value; }
        }

        /// <summary>
        /// Gets or sets the background tint of the Control.
        /// </summary>
        public Color BackgroundTint
        {
            get { return backgroundTint; }
            set { backgroundTint = value; }
        }

        /// <summary>
        /// Gets or sets the upper-left corner coordinates of the onscreen element.
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
            set
            {
                // Alignment is cleared before recalculating, so RecalculateBounds neither
                // overwrites the new position nor raises OnPositionChanged; the setter raises it
                // once itself.
                position = value;
                containerAlignment = ContentAlignment.None;	// disable alignment if position is set manually
                RecalculateBounds();	// recalculate bounds
                OnPositionChanged();	// alert anybody who cares
            }
        }

        /// <summary>
        /// Gets or sets the dimensions of the onscreen element.
        /// </summary>
        public Vector2 Size
        {
            get { return size; }
            set
            {
                size = value;
                RecalculateBounds();	// recalculate bounds
                OnSizeChanged();	// alert anybody who cares
            }
        }

        /// <summary>
        /// Gets the outer bounds of the onscreen element.
        /// </summary>
        public Rectangle Bounds
        {
            get { return brControl; }
        }

        /// <summary>
        /// Gets or sets an offset added to the Position and Size properties.
        /// </summary>
        public Vector2 Offset
        {
            get { return offset; }
            set
            {
                offset = value;
                RecalculateBounds();
                OnOffsetChanged();
            }
        }

        /// <summary>
        /// Gets or sets the visibility state of the onscreen element.  Invisible controls do not recieve input.
        /// </summary>
        public bool Visible
        {
            get { return visible; }
            set
            {
                // Assigning the current value raises no event; HasFocus follows the same rule.
                if (visible == value) return;
                visible = value;
                OnVisibleChanged();
            }
        }

        /// <summary>
        /// Gets or sets whether the onscreen element has focus.
        /// </summary>
        public bool HasFocus
        {
            get { return hasFocus; }
            set
            {
                if (hasFocus == value) return;
                hasFocus = value;
                OnHasFocusChanged();
            }
        }

        /// <summary>
        /// Gets or sets the parent of the element.  Set to null if the element is a toplevel control without a parent.
        /// </summary>
        public Container Parent
        {
            get { return parent; }
            set
            {
                parent = value;
                RecalculateBounds();
            }
        }

        /// <summary>
        /// Gets or set whether the control will be stretched to fill its container's client area.  Setting to true will override any alignment settings.  Both position and size properties will be handled automatically.
        /// </summary>
        public bool StretchToFillContainer
        {
            get { return stretchToFillContainer; }
            set
            {
                // When true, Parent must already be set: RecalculateBounds reads the parent's
                // style and size and throws on a null parent.
                stretchToFillContainer = value;
                RecalculateBounds();
            }
        }

        /// <summary>
        /// Gets or sets the alignment of the control to its container.  Setting this to ContentAlignment.None will result in an element that does not utilize container alignment.  Setting the position of an aligned control will set the alignment to ContentAlignment.None.
        /// </summary>
        public ContentAlignment AlignmentWithinContainer
        {
            get { return containerAlignment; }
            set
            {
                // Ignored while StretchToFillContainer is true, since recalculation resets it to
                // None.
                containerAlignment = value;
                RecalculateBounds();
            }
        }

        /// <summary>
        /// Gets or sets a tag that can be used for arbitrary purposes.
        /// </summary>
        public object Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        #region Destructor and Dispose
        ~Control()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// After disposal style is null, so Draw falls back to the solid-color path.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            parent = null;
            style = null;
            styleOrig = null;
            tag = null;
        }
        #endregion

        /// <summary>
        /// Called when the visibility state of the element changes.  Propagate this change to component parts.
        /// </summary>
        protected virtual void OnVisibleChanged()
        {
        }

        /// <summary>
        /// Called when the offset property has changed.
        /// </summary>
        protected virtual void OnOffsetChanged()
        {
        }

        /// <summary>
        /// Called when the focus of the control has changes.  Propagate this change to component parts.
        /// </summary>
        protected virtual void OnHasFocusChanged()
        {
        }

        /// <summary>
        /// Called when the position of the element has changed.
        /// </summary>
        protected virtual void OnPositionChanged()
        {
        }

        /// <summary>
        /// Called when the size of the element has changed.
        /// </summary>
        protected virtual void OnSizeChanged()
        {
        }

        /// <summary>
        /// Recalculates the bounds of the component rectangles based on current size and position information.
        /// Call this whenever new information regarding the position/size/offset/parent/container alignment
        /// of the control changes.
        /// </summary>
        private void RecalculateBounds()
        {
            // Check for stretch property
            if (stretchToFillContainer)
            {
                // Stretching overrides alignment and replaces both size and position on every
                // recalculation, so values set through Size or Position do not survive the next
                // one.
                containerAlignment = ContentAlignment.None;
                ControlStyle parentStyle = parent.style;
                size = parent.size;				// set size to size of container
                if (parentStyle != null)
                {
                    // Size is the parent's size less its border pieces; e.g. a 200x100 parent with
                    // borders 8 left, 8 right, 10 top and 6 bottom gives 184x84.
                    size.X -= parentStyle.MiddleLeftBounds.Width + parentStyle.MiddleRightBounds.Width;
                    size.Y -= parentStyle.TopCenterBounds.Height + parentStyle.BottomCenterBounds.Height;
                }
                position = Vector2.Zero;		// set position to upper left corner
                // Raised on every recalculation while stretched, even when the size did not
                // change.
                OnSizeChanged();				// alert anybody who cares
            }

            // Calculate bounding rectangle for the control as a whole
            // (alignment will be applied after component bounding rectangles are calculated)
            Vector2 realPosition = position + offset;
            // Casts truncate toward zero, e.g. 10.7 becomes 10. Only the location includes the
            // offset; width and height come from size alone.
            int x = (int)realPosition.X;
            int y = (int)realPosition.Y;
            int w = (int)size.X;
            int h = (int)size.Y;

            // Check if we have a container
            if (parent != null)
            {
                int containerWidth = parent.ClientRect.Width;
                int containerHeight = parent.ClientRect.Height;

                // Check if container alignment is desired
                if (containerAlignment != ContentAlignment.None)
                {
                    // Update base coordinates to the client area of the container
                    x = parent.ClientRect.X;
                    // An aligned control ignores its own position and offset; placement starts at
                    // the container's client origin.
                    y = parent.ClientRect.Y;
                }

                // Apply alignment if it is desired
                switch (containerAlignment)
                {
                    case ContentAlignment.TopLeft:
                        // leave things alone
                        break;
                    // Centring uses integer division, so an odd remainder leaves the extra pixel
                    // on the right or bottom. A control larger than the container gets a negative
                    // shift and starts before the client origin.
                    case ContentAlignment.TopCenter:
                        // move to center
                        x += (containerWidth - w) / 2;
                        break;
                    case ContentAlignment.TopRight:
                        // move to right
                        x += (containerWidth - w);
                        break;
                    case ContentAlignment.MiddleLeft:
                        // move to vertical center
                        y += (containerHeight - h) / 2;
                        break;
                    case ContentAlignment.MiddleCenter:
                        // move to vertical center and horizontal center
                        x += (containerWidth - w) / 2;
                        y += (containerHeight - h) / 2;
                        break;
                    case ContentAlignment.MiddleRight:
                        // move to vertical center and horizontal right
                        x += (containerWidth - w);
                        y += (containerHeight - h) / 2;
                        break;
                    case ContentAlignment.BottomLeft:
                        // move to bottom
                        y += (containerHeight - h);
                        break;
                    case ContentAlignment.BottomCenter:
                        // move to bottom and horizontal center
                        x += (containerWidth - w) / 2;
                        y += (containerHeight - h);
                        break;
                    case ContentAlignment.BottomRight:
                        // move to bottom and horizontal right
                        x += (containerWidth - w);
                        y += (containerHeight - h);
                        break;
                }
            }
            if (containerAlignment != ContentAlignment.None)
            {
                // Account for alignment differences
                position.X = x - offset.X;
                // Writing back x minus offset keeps Bounds equal to position plus offset; e.g.
                // client X 20, client width 200, w 50, TopCenter and offset.X 5 give x 95 and
                // position.X 90. With no parent, alignment moves nothing.
                position.Y = y - offset.Y;
            }

            // Apply bounds
            brControl.X = x;
            brControl.Y = y;
            brControl.Width = w;
            brControl.Height = h;
            // brControl is set first, so the copy is made after this control's new bounds are in
            // place. The anchor bounds used by Draw come from this copy.
            style = (styleOrig == null ? null : styleOrig.CopyForControl(this));	// new abs position for style stuff

            // Calculate bounding rectangle for the background region
            if (styleOrig == null || styleOrig.IsBackgroundOnly)
            {
                // With no style or a background-only style, the background covers the full bounds,
                // matching what Draw uses.
                brBackground = brControl;
            }
            else
            {
                // The background sits inside the border pieces; e.g. a 100x60 control with borders
                // 8 left, 8 right, 10 top and 6 bottom gets a background at (x+8, y+10) sized
                // 84x44.
                brBackground.X = x + style.MiddleLeftBounds.Width;
                brBackground.Y = y + style.TopCenterBounds.Height;
                brBackground.Width = w - style.MiddleLeftBounds.Width - style.MiddleRightBounds.Width;
                brBackground.Height = h - style.TopCenterBounds.Height - style.BottomCenterBounds.Height;
            }

            // Call PositionChanged event if alignment was changed.
            if (containerAlignment != ContentAlignment.None)
            {
                // Raised on every recalculation while aligned, including those caused by Size,
                // Parent, Style or Offset changes.
                OnPositionChanged();	// alert anybody who cares
            }
            if (constructed)
            {
                RecalculateControl();
            }
        }

        /// <summary>
        /// Hook for derived controls to lay out their parts after bounds change; never called
        /// during the base constructor.
        /// </summary>
        protected virtual void RecalculateControl()
        {}
    }
}
