/*
 * Describes a nine-slice frame for UI controls: eight corner and edge textures around a
 * background, or a background alone. The full constructor records each piece's texture size as a
 * rectangle at the origin. CopyForControl clones the style and moves and stretches those
 * rectangles to fit one control. The shared style therefore keeps origin-based rectangles, while
 * each control gets its own placed copy. CreateFromFolder loads the pieces by fixed file names,
 * and a piece that fails to load is left null with empty bounds.
 */
using Alnetix.UI.Controls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Alnetix.UI {
	internal class ControlStyle {
		private Texture2D topLeft;
		private Texture2D topCenter;
		private Texture2D topRight;
		private Texture2D middleLeft;
		private Texture2D middleRight;
		private Texture2D bottomLeft;
		private Texture2D bottomCenter;
		private Texture2D bottomRight;
		private Texture2D background;

		/// <summary>
		/// In a template these sit at (0,0) with the texture's size; in a copy from CopyForControl
		/// they hold screen placement.
		/// </summary>
		private Rectangle brTopLeft;
		private Rectangle brTopCenter;
		private Rectangle brTopRight;
		private Rectangle brMiddleLeft;
		private Rectangle brMiddleRight;
		private Rectangle brBottomLeft;
		private Rectangle brBottomCenter;
		private Rectangle brBottomRight;

		/// <summary>
		/// When set, the edge textures stay null, the bounds stay default, and CopyForControl
		/// returns this same instance.
		/// </summary>
		private bool isBackgroundOnly;

		public ControlStyle(Texture2D background) {
			this.background = background;
			this.isBackgroundOnly = true;
		}

		public ControlStyle(Texture2D background, Texture2D topLeft, Texture2D topCenter, Texture2D topRight, Texture2D middleLeft, Texture2D middleRight, Texture2D bottomLeft, Texture2D bottomCenter, Texture2D bottomRight) {
			this.background = background;
			this.topLeft = topLeft;
			this.topCenter = topCenter;
			this.topRight = topRight;
			this.middleLeft = middleLeft;
			this.middleRight = middleRight;
			this.bottomLeft = bottomLeft;
			this.bottomCenter = bottomCenter;
			this.bottomRight = bottomRight;

			this.isBackgroundOnly = false;

			// A missing piece gets Rectangle.Empty, so the layout math later counts it as zero
			// wide and zero high.
			this.brTopLeft = topLeft == null ? Rectangle.Empty : new Rectangle(0, 0, topLeft.Width, topLeft.Height);
			this.brTopCenter = topCenter == null ? Rectangle.Empty : new Rectangle(0, 0, topCenter.Width, topCenter.Height);
			this.brTopRight = topRight == null ? Rectangle.Empty : new Rectangle(0, 0, topRight.Width, topRight.Height);
			this.brMiddleLeft = middleLeft == null ? Rectangle.Empty : new Rectangle(0, 0, middleLeft.Width, middleLeft.Height);
			this.brMiddleRight = middleRight == null ? Rectangle.Empty : new Rectangle(0, 0, middleRight.Width, middleRight.Height);
			this.brBottomLeft = bottomLeft == null ? Rectangle.Empty : new Rectangle(0, 0, bottomLeft.Width, bottomLeft.Height);
			this.brBottomCenter = bottomCenter == null ? Rectangle.Empty : new Rectangle(0, 0, bottomCenter.Width, bottomCenter.Height);
			this.brBottomRight = bottomRight == null ? Rectangle.Empty : new Rectangle(0, 0, bottomRight.Width, bottomRight.Height);
		}

		public bool IsBackgroundOnly {
			get { return this.isBackgroundOnly; }
		}

		public Texture2D TopLeft {
			get { return this.topLeft; }
		}

		public Texture2D TopCenter {
			get { return this.topCenter; }
		}

		public Texture2D TopRight {
			get { return this.topRight; }
		}

		public Texture2D MiddleLeft {
			get { return this.middleLeft; }
		}

		public Texture2D MiddleRight {
			get { return this.middleRight; }
		}

		public Texture2D BottomLeft {
			get { return this.bottomLeft; }
		}

		public Texture2D BottomCenter {
			get { return this.bottomCenter; }
		}

		public Texture2D BottomRight {
			get { return this.bottomRight; }
		}

		public Texture2D Background {
			get { return this.background; }
		}

		public Rectangle TopLeftBounds {
			get { return this.brTopLeft; }
		}

		public Rectangle TopCenterBounds {
			get { return this.brTopCenter; }
		}

		public Rectangle TopRightBounds {
			get { return this.brTopRight; }
		}

		public Rectangle MiddleLeftBounds {
			get { return this.brMiddleLeft; }
		}

		public Rectangle MiddleRightBounds {
			get { return this.brMiddleRight; }
		}

		public Rectangle BottomLeftBounds {
			get { return this.brBottomLeft; }
		}

		public Rectangle BottomCenterBounds {
			get { return this.brBottomCenter; }
		}

		public Rectangle BottomRightBounds {
			get { return this.brBottomRight; }
		}

		/// <summary>
		/// MemberwiseClone copies the Rectangle fields by value, so changing s leaves the template
		/// untouched, while textures stay shared. Offset places the rectangles correctly only
		/// because template rectangles start at (0,0). For example, a control at (100,50) sized
		/// 200x120 with 10x10 corners gives top center at (110,50) width 180, top right at
		/// (290,50), middle left at (100,60) height 100, and bottom left at (100,160).
		/// </summary>
		public ControlStyle CopyForControl(Control control) {
			if (isBackgroundOnly) {
				return this;
			}

			ControlStyle s = (ControlStyle)this.MemberwiseClone();

			// Position plus Offset is the control's drawn origin; casting to int truncates
			// fractional pixels.
			Vector2 v = control.Position + control.Offset;
			int controlX = (int)v.X;
			int controlY = (int)v.Y;
			int controlWidth = (int)control.Size.X;
			int controlHeight = (int)control.Size.Y;

			int tlwidth = brTopLeft.Width;
			int tlheight = brTopLeft.Height;
			int trwidth = brTopRight.Width;
			int trheight = brTopRight.Height;
			int blwidth = brBottomLeft.Width;
			int blheight = brBottomLeft.Height;
			int brwidth = brBottomRight.Width;
			int brheight = brBottomRight.Height;

			s.brTopLeft.Offset(controlX, controlY);
			s.brTopCenter.Offset(controlX + tlwidth, controlY);
			// Center width is what the two corners leave, so it drops to zero or below when the
			// control is narrower than both corners together.
			s.brTopCenter.Width = controlWidth - (tlwidth + trwidth);
			s.brTopRight.Offset(controlX + controlWidth - trwidth, controlY);
			s.brMiddleLeft.Offset(controlX, controlY + tlheight);
			s.brMiddleLeft.Height = controlHeight - (tlheight + blheight);
			// The x position uses this piece's own width, and the y position and height use the
			// right-hand corners' heights.
			s.brMiddleRight.Offset(controlX + controlWidth - s.brMiddleRight.Width, controlY + trheight);
			s.brMiddleRight.Height = controlHeight - (trheight + brheight);
			s.brBottomLeft.Offset(controlX, controlY + controlHeight - blheight);
			// The y position uses the bottom center's own height, so the piece sits flush with the
			// control's bottom edge.
			s.brBottomCenter.Offset(controlX + blwidth, controlY + controlHeight - this.brBottomCenter.Height);
			s.brBottomCenter.Width = controlWidth - (blwidth + brwidth);
			s.brBottomRight.Offset(controlX + controlWidth - brwidth, controlY + controlHeight - brheight);

			return s;
		}

		public static ControlStyle CreateFromFolder(string path) {
			return new ControlStyle(
				SafeLoadTexture2D(path + @"\background"),
				SafeLoadTexture2D(path + @"\tl"),
				SafeLoadTexture2D(path + @"\tc"),
				SafeLoadTexture2D(path + @"\tr"),
				SafeLoadTexture2D(path + @"\ml"),
				SafeLoadTexture2D(path + @"\mr"),
				SafeLoadTexture2D(path + @"\bl"),
				SafeLoadTexture2D(path + @"\bc"),
				SafeLoadTexture2D(path + @"\br")
				);
		}

		/// <summary>
		/// Any exception while loading becomes null. A missing piece then simply yields empty
		/// bounds instead of stopping the style from being built.
		/// </summary>
		private static Texture2D SafeLoadTexture2D(string path) {
			try {
				return AssetLoader.LoadTexture2D(GameEngine.ContentManager, path);
			} catch {
				return null;
			}
		}
	}
}
