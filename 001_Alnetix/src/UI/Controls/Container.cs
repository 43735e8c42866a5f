/*
 * Holds a list of child controls: it draws and updates them, and passes input to the child that is
 * on top under the cursor. Input goes through the children from last to first, and dispatch stops
 * at the first child that reports handling it. Add, a change of position or offset, and a change
 * of BorderIsPadding all reapply the child offset: this control's own origin, moved inside the
 * left and top border. RecalculateControl computes ClientRect, and AdjustControlOffset reads it to
 * centre children.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Alnetix.UI.Particles;
using Inputs;

namespace Alnetix.UI.Controls
{
	/// <summary>
	/// A base control for controls that handle their own input.
	/// </summary>
	internal class Container : Control
	{
		/// <summary>
		/// Each input loop checks this after calling a child handler, because that handler may have
		/// disposed this container and left the child list null.
		/// </summary>
		private bool mIsDisposed;
		private List<Control> controls = new List<Control>();
		private bool borderIsPadding = true;
		private Rectangle clientRect = Rectangle.Empty;
		private Particles2DEngine particlesEngine = new Particles2DEngine();

		public Container(float x, float y, float w, float h)
			: base(x, y, w, h)
		{
			RecalculateControl();
		}

		public Container(Rectangle bounds)
			: base(bounds.X, bounds.Y, bounds.Width, bounds.Height)
		{ }

		/// <summary>
		/// Children are disposed only when isDisposing is true, but the list is cleared and
		/// released in either case.
		/// </summary>
		protected override void Dispose(bool isDisposing)
		{
			if (isDisposing)
			{
				foreach (Control c in controls)
					c.Dispose();
			}

			controls.Clear();
			controls = null;
			mIsDisposed = true;
			base.Dispose(isDisposing);
		}

		public override void Draw()
		{
			base.Draw();
			// Visible children draw in list order, so later ones paint over earlier ones, and
			// particles draw above all children.
			foreach (Control c in controls)
			{
				if (!c.Visible) continue;
				c.Draw();
			}
			particlesEngine.Draw();
		}

		public override void Update(GameTime gameTime)
		{
			base.Update(gameTime);
			// Hidden children are updated too.
			foreach (Control c in controls)
				c.Update(gameTime);
			particlesEngine.Update();
		}

		/// <summary>
		/// Handles the input for all controls bound by this form.
		/// </summary>
		public sealed override bool ContinuousInputPressed(InputType type, InputSource source)
		{
			// With children A then B both under the cursor, B is asked first and A only if B
			// declines.
			for (int i = controls.Count - 1; i >= 0; i--)
			{
				Control c = controls[i];
				if (!c.Visible) continue;
				if (!IsCursorInBounds(c)) continue;
				if (c.ContinuousInputPressed(type, source) || mIsDisposed)
					return true;
			}
			return false;
		}

		public override bool DiscreteInputReleased(InputType type, InputSource source)
		{
			for (int i = controls.Count - 1; i >= 0; i--)
			{
				Control c = controls[i];
				if (!c.Visible) continue;
				if (!IsCursorInBounds(c)) continue;
				if (c.DiscreteInputReleased(type, source) || mIsDisposed)
					return true;
			}
			return false;
		}

		public override bool DiscreteInputPressed(InputType type, InputSource source)
		{
			for (int i = controls.Count - 1; i >= 0; i--)
			{
				Control c = controls[i];
				if (!c.Visible) continue;
				if (!IsCursorInBounds(c)) continue;
				if (c.DiscreteInputPressed(type, source) || mIsDisposed)
					return true;
			}
			return false;
		}

		public override bool InputPressedTwice(InputType type, InputSource source)
		{
			for (int i = controls.Count - 1; i >= 0; i--)
			{
				Control c = controls[i];
				if (!c.Visible) continue;
				if (!IsCursorInBounds(c)) continue;
				if (c.InputPressedTwice(type, source) || mIsDisposed)
					return true;
			}
			return false;
		}

		public override bool MousePositionChanged(Vector2 currPos, Vector2 posDelta)
		{
			// Set at the first child that handles the move. Later, hidden or unhovered children
			// lose focus, while a hovered child that declined keeps its focus state.
			bool flag = false;
			for (int i = controls.Count - 1; i >= 0; i--)
			{
				Control c = controls[i];
				if (c.Visible && !flag && IsCursorInBounds(c))
				{
					if (c.MousePositionChanged(currPos, posDelta) || mIsDisposed)
					{
						c.HasFocus = flag = true;
						// A handler that disposed this container leaves no children to visit.
						if (mIsDisposed)
							break;
					}
				}
				else
				{
					c.HasFocus = false;
				}
			}
			return flag;
		}

		private bool IsCursorInBounds(Control c)
		{
			float x = InputController.MousePos.X;
			float y = InputController.MousePos.Y;
			// All four edges count as inside. For a child at X 10 with width 20, a cursor at X 30
			// is in bounds.
			return x >= c.Bounds.Left && x <= c.Bounds.Right && y >= c.Bounds.Top && y <= c.Bounds.Bottom;
		}

		public List<Control> Controls
		{
			get { return controls; }
		}

		/// <summary>
		/// Whether or not the control border is treated as padding.
		/// </summary>
		public bool BorderIsPadding
		{
			get { return borderIsPadding; }
			// The client rect is recomputed before children are re-offset, because centring reads
			// its size.
			set { borderIsPadding = value; RecalculateControl(); OnPositionChanged(); }
		}

		/// <summary>
		/// Current client drawing boundaries (Position + Offset + (border || Vector2.Zero)
		/// </summary>
		public Rectangle ClientRect
		{
			get { return clientRect; }
		}

		public Particles2DEngine ParticlesEngine
		{
			get { return particlesEngine; }
		}

		protected sealed override void OnPositionChanged()
		{
			foreach (Control c in controls)
				AdjustControlOffset(c);
		}

		protected sealed override void OnOffsetChanged()
		{
			foreach (Control c in controls)
				AdjustControlOffset(c);
		}

		protected sealed override void OnHasFocusChanged()
		{
			base.OnHasFocusChanged();
			if (!HasFocus)
			{
				foreach (Control c in controls)
					c.HasFocus = false;
			}
		}

		protected override void RecalculateControl()
		{
			base.RecalculateControl();
			Vector2 size = Size;
			Vector2 offset = Position + Offset;
			// For example, Size 200×100 at origin (10,20) with side widths 4 and top and bottom
			// heights 6 gives ClientRect (14,26,192,88). Values are truncated to int.
			if (Style != null && !Style.IsBackgroundOnly && borderIsPadding)
			{
				size.X -= (Style.MiddleLeftBounds.Width + Style.MiddleRightBounds.Width);
				size.Y -= (Style.TopCenterBounds.Height + Style.BottomCenterBounds.Height);
				offset.X += Style.MiddleLeftBounds.Width;
				offset.Y += Style.TopCenterBounds.Height;
			}
			clientRect.X = (int)offset.X;
			clientRect.Y = (int)offset.Y;
			clientRect.Width = (int)size.X;
			clientRect.Height = (int)size.Y;
		}

		private void AdjustControlOffset(Control c)
		{
			Vector2 cOffset = Offset + Position;
			if (Style != null && !Style.IsBackgroundOnly && borderIsPadding)
			{
				cOffset.X += Style.MiddleLeftBounds.Width;
				cOffset.Y += Style.TopCenterBounds.Height;
			}
			c.Offset = cOffset;
			// On either axis, negative infinity means centre the child in the client rect, and the
			// result replaces it. A client width of 192 and a child width of 50 give X 71.
			if (c.Position.X == float.NegativeInfinity)
				c.Position = new Vector2((ClientRect.Width - c.Size.X) / 2.0f, c.Position.Y);
			if (c.Position.Y == float.NegativeInfinity)
				c.Position = new Vector2(c.Position.X, (ClientRect.Height - c.Size.Y) / 2.0f);
		}

		/// <summary>
		/// Adds a control to the form and returns the control.
		/// </summary>
		public T Add<T>(T c) where T : Control
		{
			// The typed instance comes back, so callers can keep a SimpleModelViewer or other
			// subtype without a cast.
			controls.Add(c);
			c.Parent = this;
			AdjustControlOffset(c);
			return c;
		}

		/// <summary>
		/// Removes a control from the form and returns the control.
		/// </summary>
		public Control Remove(Control c)
		{
			// The child is detached but not disposed.
			controls.Remove(c);
			c.Parent = null;
			return c;
		}

		/// <summary>
		/// Removes a control from the form and disposes it.
		/// </summary>
		public void Delete(Control c)
		{
			controls.Remove(c);
			c.Dispose();
		}
	}
}
