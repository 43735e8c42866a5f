/*
 * A checkbox built on Label: the label's own image slot holds the empty box, and Draw paints one
 * of three state textures and, when checked, a checkmark over the same image rectangle. A left
 * mouse press marks the control pressed and starts tracking. The release that follows flips the
 * checked value, plays a toggle sound and raises CheckedChanged. Focus changes drive the hover
 * look. Layout pushes left-aligned text past the box.
 */
using System;

using Alnetix.Graphics;
using Alnetix.Sound;

using Inputs;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Alnetix.UI.Controls
{
    /// <summary>
    /// Checkbox with a text aligned to the left
    ///     Note: gamepad support isn't implemented by this control
    /// NOTE: Must use input handling methods in this class for mouse input detection
    /// to work
    /// </summary>
    class Checkbox : Label, IDisposable
    {
        public delegate void CheckedEventHandler(Checkbox sender, bool isChecked);
        public event CheckedEventHandler CheckedChanged;

        // state tracking
        bool isPressed;
        bool isHot;           // "mouse hovering" state
        bool isChecked;
        /// <summary>
        /// Set by a left press on this control and cleared by every left release; the value only
        /// toggles on a release while this is set.
        /// </summary>
        bool trackingMouseDown;   // flags that we're currently tracking the mouse button

        // images
        Texture2D checkNormal;
        Texture2D checkHot;
        Texture2D checkPressed;

        Texture2D checkMark;

        public Checkbox(float x, float y, float w, float h, string text)
            : this(x, y, w, h, text, false)
        { }

        public Checkbox(float x, float y, float w, float h, string text, bool isChecked)
            : base(x, y, w, h, text)
        {
            this.isChecked = isChecked;

            // The box sits at the middle left, which is what RecalculateControl expects when it
            // moves the text past imageRect.
            this.ImageAlignment = ContentAlignment.MiddleLeft;

            // Image is the Label's own image, drawn by base.Draw; the four textures below are
            // drawn by Draw over the same imageRect.
            this.Image = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\UI\Controls\Checkbox\Box");
            this.checkNormal = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\UI\Controls\Checkbox\CheckNormal");
            this.checkPressed = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\UI\Controls\Checkbox\CheckPressed");
            this.checkHot = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\UI\Controls\Checkbox\CheckHot");
            this.checkMark = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\UI\Controls\Checkbox\Checkmark");
        }

        protected override sealed void Dispose(bool isDisposing)
        {
            // Removes every subscriber at once, so the disposed control holds no handlers.
            this.CheckedChanged = null;

            this.checkNormal = null;
            this.checkHot = null;
            this.checkPressed = null;
            this.checkMark = null;

            base.Dispose(isDisposing);
        }

        public override sealed void Draw()
        {
            // The base draws the box and text first, so the state textures and checkmark land on
            // top.
            base.Draw();

            // draw the current image for the control
            if (this.isPressed)
                UIEngine.DrawTexture(this.checkPressed, this.imageRect, Color.White);
            else if (this.isHot)
                UIEngine.DrawTexture(this.checkHot, this.imageRect, Color.White);
            else
                UIEngine.DrawTexture(this.checkNormal, this.imageRect, Color.White);

            if (this.isChecked)
                UIEngine.DrawTexture(this.checkMark, this.imageRect, Color.White);
        }

        protected override sealed void RecalculateControl()
        {
            base.RecalculateControl();

            // Only left alignments are shifted. For example, a 16-pixel-wide box moves the text 22
            // pixels right, and the shadow moves the same amount so it keeps its offset.
            if (TextAlignment == ContentAlignment.BottomLeft || TextAlignment == ContentAlignment.MiddleLeft || TextAlignment == ContentAlignment.TopLeft)
            {
                textPos.X += imageRect.Width + 6;
                shadowPos.X += imageRect.Width + 6;
            }
        }

        public bool Checked
        {
            get { return this.isChecked; }
            // Setting the value here calls no OnCheckedChanged, so no sound plays and no event is
            // raised.
            set { this.isChecked = value; }
        }

        protected override sealed void OnHasFocusChanged()
        {
            // On regaining focus, the pressed look comes back only if a left press is still being
            // tracked. Losing focus clears both looks but keeps tracking, so a later release still
            // toggles.
            if (this.HasFocus == true)
            {
                this.isHot = true;
                this.isPressed = this.trackingMouseDown;
            }
            else
            {
                this.isPressed = this.isHot = false;
            }
        }

        protected virtual void OnCheckedChanged()
        {
            // The sound and the event both use the value after the toggle.
            SoundEngine.Play(isChecked ? UISoundEffect.ToggledOn : UISoundEffect.ToggledOff);
            if (this.CheckedChanged != null)
                this.CheckedChanged(this, this.isChecked);
        }

        public override sealed bool DiscreteInputPressed(InputType type, InputSource source)
        {
            if (source == InputSource.MOUSE && type == InputType.LEFT_BUTTON)
            {
                this.trackingMouseDown = true;
                this.isPressed = true;
            }

            // The base still receives the input, and its result is passed on.
            return base.DiscreteInputPressed(type, source);
        }

        public override sealed bool DiscreteInputReleased(InputType type, InputSource source)
        {
            if (source == InputSource.MOUSE && type == InputType.LEFT_BUTTON)
            {
                this.isPressed = false;

                if (this.trackingMouseDown)
                {
                    // Toggle before notifying, so handlers read the new state.
                    this.isChecked = !this.isChecked;
                    this.OnCheckedChanged();
                }

                // Cleared after the toggle so one press toggles at most once.
                this.trackingMouseDown = false;
            }

            return base.DiscreteInputReleased(type, source);
        }

        public override sealed bool MousePositionChanged(Vector2 currPos, Vector2 posDelta)
        {
            // Reports every position change as handled and does not call the base.
            return true;
        }
    }
}
