/*
 * Lays out and draws a rectangular control with an optional border, an optional image and a line
 * of text over the background that the base Control draws. RecalculateControl turns Bounds, Style,
 * the alignments, padding and border width into cached rectangles and positions (screenRect,
 * textPos, shadowPos, imageRect and the four border strips), and Draw only reads those caches.
 * Setters for anything that changes layout (font, text, image, stretching, alignments, border
 * width and padding) call RecalculateControl at once. Color, rotation and origin setters do not,
 * because Draw reads those values directly.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Alnetix;
using Alnetix.UI;
using StillDesign.PhysX;


namespace Alnetix.UI.Controls
{
    internal class Label : Control
    {
        #region Fields
        /// <summary>
        /// Where the image is drawn, in screen coordinates and clipped to the inner area; it is
        /// only updated by RecalculateControl while an image is set.
        /// </summary>
        protected Rectangle imageRect = Rectangle.Empty;
        protected Rectangle screenRect = Rectangle.Empty;

        // No properties for these because they're mutable structs
        protected Vector2 textPos = Vector2.Zero;   // current position of label text, if any
        protected Vector2 shadowPos = Vector2.Zero; // current position of label shadow, if any

        // Internal variables
        private int ix, iy, w, h, tx, ty, x, y, iw, ih, tw, th;

        // Borders
        private Rectangle brTop = Rectangle.Empty;
        private Rectangle brLeft = Rectangle.Empty;
        private Rectangle brRight = Rectangle.Empty;
        private Rectangle brBottom = Rectangle.Empty;

        // "Properties"
        private int borderWidth; // Width of border
        private float imageRotation; // Rotation to apply if image is drawn
        private bool stretchImage;  // Stretch image?
        
        // Label's text
        private string text = "";
        private Color textColor = Color.White;
        private SpriteFont font;
        private ContentAlignment textAlignment; // Label's text alignment
        private Color borderColor = Color.Yellow;
        // Label's image
        private Texture2D image; // Image to display, can be null

        private Color imageTintColor = Color.White; // Tint color of image

        private ContentAlignment imageAlignment; // Alignment of label's image
        /// <summary>
        /// Used together with borderWidth as the inset for edge-aligned text and images; centered
        /// alignments ignore it.
        /// </summary>
        private int padding = 2; // Padding of text and image
        private Vector2 imageOrigin = Vector2.Zero;

        #endregion
        #region Methods

        public Label(Rectangle bounds) : this(bounds, "")
        { }

        public Label(Rectangle bounds, string text)
            : this(bounds.X, bounds.Y, bounds.Width, bounds.Height, text)
        { }

        public Label(float x, float y, float w, float h) : this(x, y, w, h, "", 0)
        { }

        public Label(float x, float y, float w, float h, string text) : this(x, y, w, h, text, 0)
        { }

        public Label(float x, float y, float w, float h, string text, int borderWidth)
            : base(x, y, w, h)
        {
            this.text = text;
            this.borderWidth = borderWidth;
        }

        /// <summary>
        /// Drops the references to the text, image and font before the base disposes; the texture
        /// and font are only unreferenced here, not disposed.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            text = null;
            image = null;
            font = null;

            base.Dispose(isDisposing);
        }

        /// <summary>
        /// Layers are painted back to front: style background, border strips, image, then the text
        /// on top. Text is drawn even when empty, with UIEngine's default font when no font was
        /// set.
        /// </summary>
        public override void Draw()
        {
            // Draw background style
            base.Draw();

            // Draw border
            if (borderWidth > 0)
            {
                UIEngine.DrawSolidColor(brTop, borderColor);
                UIEngine.DrawSolidColor(brBottom, borderColor);
                UIEngine.DrawSolidColor(brLeft, borderColor);
                UIEngine.DrawSolidColor(brRight, borderColor);
            }


            // Draw image
            if (image != null)
                UIEngine.DrawTexture(image, imageRect, imageTintColor, imageRotation, imageOrigin);

            // Draw text
            if (font == null)
                UIEngine.DrawString(text, textPos, textColor);
            else
                UIEngine.DrawString(text, textPos, textColor, font);
        }


        /// <summary>
        /// Computes the inner area first, then measures the text with the current font and places
        /// the text, shadow, image and border from that area, so it has to rerun whenever any of
        /// those inputs change.
        /// </summary>
        protected override void RecalculateControl()
        {
            // Recalculate Some values
            x = Bounds.X;
            y = Bounds.Y;
            w = Bounds.Width;
            h = Bounds.Height;

            // Readapt bounds if style is present and wants to be aware of its presence
            if (Style != null && !Style.IsBackgroundOnly)
            {
                // Shrinks the area by the style's edge pieces: with left and right edges 8 wide
                // and top and bottom edges 6 high, bounds (0, 0, 100, 40) become (8, 6, 84, 28).
                // Background-only styles leave Bounds as they are.
                x += Style.MiddleLeftBounds.Width;
                y += Style.TopCenterBounds.Height;
                w = w - Style.MiddleLeftBounds.Width - Style.MiddleRightBounds.Width;
                h = h - Style.TopCenterBounds.Height - Style.BottomCenterBounds.Height;
            }

            // Keeps the inner area for derived classes; Button passes it to its particle emitters.
            screenRect = new Rectangle(x, y, w, h);


            // Get text size
            Vector2 textSize = font == null ? UIEngine.MeasureString(text) : UIEngine.MeasureString(text, font);

            tw = (int)textSize.X;
            th = (int)textSize.Y;

            // Align text
            tx = x; ty = y;
            // Left and right cases inset by padding plus border width, while center cases ignore
            // both and split the spare space with integer division. With x = 10, w = 100, tw = 40,
            // padding 2 and border 3, MiddleCenter gives tx = 10 + 30 = 40 and TopRight gives tx =
            // 10 + 100 - 40 - 5 = 65. Text wider than the area makes (w - tw) negative, so it
            // starts left of x. Any value outside these nine cases leaves the text at the area's
            // top-left corner.
            switch (textAlignment)
            {
                case ContentAlignment.TopLeft:
                    tx += padding + borderWidth;
                    ty += padding + borderWidth;
                    break;
                case ContentAlignment.TopCenter:
                    tx = tx + (w - tw) / 2;
                    ty += padding + borderWidth;
                    break;
                case ContentAlignment.TopRight:
                    tx = tx + w - tw - padding - borderWidth;
                    ty += padding + borderWidth;
                    break;
                case ContentAlignment.MiddleLeft:
                    tx += padding + borderWidth;
                    ty = ty + (h - th) / 2;
                    break;
                case ContentAlignment.MiddleCenter:
                    tx = tx + (w - tw) / 2;
                    ty = ty + (h - th) / 2;
                    break;
                case ContentAlignment.MiddleRight:
                    tx = tx + w - tw - padding - borderWidth;
                    ty = ty + (h - th) / 2;
                    break;
                case ContentAlignment.BottomLeft:
                    tx += padding + borderWidth;
                    ty = ty + h - th - padding - borderWidth;
                    break;
                case ContentAlignment.BottomCenter:
                    tx = tx + (w - tw) / 2;
                    ty = ty + h - th - padding - borderWidth;
                    break;
                case ContentAlignment.BottomRight:
                    tx = tx + w - tw - padding - borderWidth;
                    ty = ty + h - th - padding - borderWidth;
                    break;
            }

            textPos.X = tx;
            textPos.Y = ty;

            // Update Shadow position
            shadowPos.X = tx + 1;
            // The shadow sits one pixel right of and below the text; Label's own Draw never reads
            // it.
            shadowPos.Y = ty + 1;

            // Align image...
            if (image != null)
            {
                ix = x; iy = y;
                // Stretching fills the whole inner area and skips alignment, so the image starts
                // at the area's corner.
                if (stretchImage)
                {
                    iw = w;
                    ih = h;
                }
                else
                {
                    iw = image.Width;
                    ih = image.Height;

                    // Follows the same placement rules as the text, using the image's own pixel
                    // size.
                    switch (imageAlignment)
                    {
                        case ContentAlignment.TopLeft:
                            ix += padding + borderWidth;
                            iy += padding + borderWidth;
                            break;
                        case ContentAlignment.TopCenter:
                            ix = ix + (w - iw) / 2;
                            iy += padding + borderWidth;
                            break;
                        case ContentAlignment.TopRight:
                            ix = ix + w - iw - padding - borderWidth;
                            iy += padding + borderWidth;
                            break;
                        case ContentAlignment.MiddleLeft:
                            ix += padding + borderWidth;
                            iy = iy + (h - ih) / 2;
                            break;
                        case ContentAlignment.MiddleCenter:
                            ix = ix + (w - iw) / 2;
                            iy = iy + (h - ih) / 2;
                            break;
                        case ContentAlignment.MiddleRight:
                            ix = ix + w - iw - padding - borderWidth;
                            iy = iy + (h - ih) / 2;
                            break;
                        case ContentAlignment.BottomLeft:
                            ix += padding + borderWidth;
                            iy = iy + h - ih - padding - borderWidth;
                            break;
                        case ContentAlignment.BottomCenter:
                            ix = ix + (w - iw) / 2;
                            iy = iy + h - ih - padding - borderWidth;
                            break;
                        case ContentAlignment.BottomRight:
                            ix = ix + w - iw - padding - borderWidth;
                            iy = iy + h - ih - padding - borderWidth;
                            break;
                    }
                }

                // clip image if too big
                iw = iw > w ? w : iw;
                // Clamping happens after alignment, so the offset comes from the full size: an
                // image 150 wide, centered in a 100-wide area, gets ix = x - 25 and iw = 100.
                ih = ih > h ? h : ih;

                imageRect.X = ix;
                imageRect.Y = iy;
                imageRect.Width = iw;
                imageRect.Height = ih;
            }

            // Recalculate bouding boxes for the border
            if (borderWidth > 0)
            {
                // Top and bottom strips span the full width of the inner area, and the side strips
                // fit between them with height h - 2 * borderWidth, so no corner is painted twice.
                // For an area (0, 0, 100, 40) with border 2: top (0, 0, 100, 2), bottom (0, 38,
                // 100, 2), left (0, 2, 2, 36), right (98, 2, 2, 36).
                brTop.X = x;
                brTop.Y = y;
                brTop.Width = w;
                brTop.Height = borderWidth;

                brBottom.X = x;
                brBottom.Y = y + h - borderWidth;
                brBottom.Width = w;
                brBottom.Height = borderWidth;

                brLeft.X = x;
                brLeft.Y = y + borderWidth;
                brLeft.Width = borderWidth;
                brLeft.Height = h - 2 * borderWidth;

                brRight.X = x + w - borderWidth;
                brRight.Y = y + borderWidth;
                brRight.Width = borderWidth;
                brRight.Height = h - 2 * borderWidth;
            }
        }
        #endregion
        #region "Properties"
        public SpriteFont Font
        {
            get { return font; }
            set
            {
                font = value;
                RecalculateControl();
            }
        }

        public bool StretchImage
        {
            get { return stretchImage; }
            set
            {
                stretchImage = value;
                RecalculateControl();
            }
        }

        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                RecalculateControl();
            }
        }

        /// <summary>
        /// Measured text width from the last RecalculateControl call, truncated to whole pixels.
        /// </summary>
        public int TextWidth
        {
            get { return tw; }
        }

        public Texture2D Image
        {
            get { return image; }
            set
            {
                image = value;
                RecalculateControl();
            }
        }

        /// <summary>
        /// Rotation and origin go straight to UIEngine.DrawTexture at draw time, so changing them
        /// needs no relayout.
        /// </summary>
        public float ImageRotation
        {
            get { return imageRotation; }
            set { imageRotation = value; }
        }

        public Vector2 ImageOrigin
        {
            get { return imageOrigin; }
            set { imageOrigin = value; }
        }

        /// <summary>
        /// Alignment of the text that is displayed by this control.
        /// </summary>
        public ContentAlignment TextAlignment
        {
            get { return textAlignment; }
            set
            {
                textAlignment = value;
                RecalculateControl();
            }
        }

        public ContentAlignment ImageAlignment
        {
            get { return imageAlignment; }
            set
            {
                imageAlignment = value;
                RecalculateControl();
            }
        }

        public Color TextColor
        {
            get { return textColor; }
            set { textColor = value; }
        }

        /// <summary>
        /// Virtual so that Button can return its neutral color here while its Update writes the
        /// current state color through base.BorderColor, which is the field that Draw paints.
        /// </summary>
        public virtual Color BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; }
        }

        public Color ImageTintColor
        {
            get { return imageTintColor; }
            set { imageTintColor = value; }
        }

        public int BorderWidth
        {
            get { return borderWidth; }
            set
            {
                borderWidth = value;
                RecalculateControl();
            }
        }

        public int Padding
        {
            get { return padding; }
            set
            {
                padding = value;
                RecalculateControl();
            }
        }
        #endregion
    }
}
