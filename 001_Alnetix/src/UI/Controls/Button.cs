using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Alnetix;
using Inputs;
using Alnetix.Sound;
using Alnetix.UI;
using Alnetix.UI.Particles;

namespace Alnetix.UI.Controls
{
    /// <summary>
    /// A label that switches colors and style between normal, hot and pressed. Update reapplies
    /// them every frame from isHot and isPressed, so setting Style or colors directly on a button
    /// is overwritten on the next update.
    /// </summary>
    internal class Button : Label
    {
        #region Fields
        // static client info
        private static ControlStyle STYLE_NORMAL;
        private static ControlStyle STYLE_HOT;
        private static ControlStyle STYLE_PRESSED;

        // Properties
        private Color normalBorderColor = Color.DarkBlue; // Border color when button's status is neutral
        private Color hotBorderColor = Color.Yellow;  // Border color when button is active
        private Color pressedBorderColor = Color.Orange;  // Border color when button is actively being pressed

        private Color normalBackgroundColor = Color.TransparentBlack; // Background color when button's status is neutral
        private Color hotBackgroundColor = Color.DarkGray;  // Background color when button is active
        private Color pressedBackgroundColor = Color.Gray;  // Background color when button is actively being pressed

        // Internal variables
        private bool isPressed;
        private bool isHot;

        // Particles
        private List<ParticlesRectEmitter> particlesEmitter = new List<ParticlesRectEmitter>();
#pragma warning disable 169, 414
        // Mouse click tracking
        private bool trackingMouseDown;
#pragma warning restore 169, 414

        /// <summary>
        /// Creates a new Button control with the specified bounds and text.
        /// </summary>
        /// <param name="x">The x-coordinate of the upper left corner of the button.</param>
        /// <param name="y">The y-coordinate of the upper left corner of the button.</param>
        /// <param name="w">The width of the button's bounding rectangle.</param>
        /// <param name="h">The height of the button's bounding rectangle.</param>
        public Button(float x, float y, float w, float h) : this(x, y, w, h, "", 0) { }

        /// <summary>
        /// Creates a new Button control with the specified bounds and text.
        /// </summary>
        /// <param name="x">The x-coordinate of the upper left corner of the button.</param>
        /// <param name="y">The y-coordinate of the upper left corner of the button.</param>
        /// <param name="w">The width of the button's bounding rectangle.</param>
        /// <param name="h">The height of the button's bounding rectangle.</param>
        /// <param name="text">The text that will be displayed by the button.</param>
        public Button(float x, float y, float w, float h, string text) : this(x, y, w, h, text, 0) { }
        #endregion
        #region "Methods"

        /// <summary>
        /// Creates a new Button control with the specified bounds, text, and border width.
        /// </summary>
        /// <param name="x">The x-coordinate of the upper left corner of the button.</param>
        /// <param name="y">The y-coordinate of the upper left corner of the button.</param>
        /// <param name="w">The width of the button's bounding rectangle.</param>
        /// <param name="h">The height of the button's bounding rectangle.</param>
        /// <param name="text">The text that will be displayed by the button.</param>
        /// <param name="borderWidth">The width of the button's border.</param>
        public Button(float x, float y, float w, float h, string text, int borderWidth)
            : base(x, y, w, h, text, borderWidth)
        {
            // The styles are static: the first Button constructed loads them, and every button
            // shares them afterwards.
            if (STYLE_HOT == null)
                STYLE_HOT = ControlStyle.CreateFromFolder(@"Textures\UI\Controls\Button\Hot");
            if (STYLE_NORMAL == null)
                STYLE_NORMAL = ControlStyle.CreateFromFolder(@"Textures\UI\Controls\Button\Normal");
            if (STYLE_PRESSED == null)
                STYLE_PRESSED = ControlStyle.CreateFromFolder(@"Textures\UI\Controls\Button\Pressed");

            this.normalBorderColor = this.BorderColor;

            this.TextAlignment = ContentAlignment.MiddleCenter;
            this.TextColor = Color.White;

            // Create particles
            for (int i = 0; i < 4; i += 2)
            {
                particlesEmitter.Add(new ParticlesRectEmitter(i));
            }
        }

        protected sealed override void Dispose(bool isDisposing)
        {
            // Drops all Click subscribers so the disposed button no longer holds references to
            // their handlers.
            Click = null;

            base.Dispose(isDisposing);
        }

        public sealed override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // The pressed look applies only while the button is hot, and the emitters advance only
            // while it is hot.
            if (isHot)
            {
                if (isPressed)
                {
                    base.BorderColor = pressedBorderColor;
                    BackgroundColor = pressedBackgroundColor;
                    Style = STYLE_PRESSED;
                }
                else
                {
                    base.BorderColor = hotBorderColor;
                    BackgroundColor = hotBackgroundColor;
                    Style = STYLE_HOT;
                }

                particlesEmitter.ForEach(delegate(ParticlesRectEmitter emitter)
                {
                    emitter.Update(Parent.ParticlesEngine);
                });
            }
            else
            {
                base.BorderColor = normalBorderColor;
                BackgroundColor = normalBackgroundColor;
                Style = STYLE_NORMAL;
            }
        }

        public sealed override Color BorderColor
        {
            get { return normalBorderColor; }
            set { normalBorderColor = value; }
        }

        /// <summary>
        /// Border color used when button is actively being pressed.
        /// </summary>
        public Color PressedBorderColor
        {
            get { return pressedBorderColor; }
            set { pressedBorderColor = value; }
        }

        /// <summary>
        /// Border color used when button is hot.
        /// </summary>
        public Color HotBorderColor
        {
            get { return hotBorderColor; }
            set { hotBorderColor = value; }
        }

        /// <summary>
        /// Background color when control is neutral (or loosing focus)
        /// </summary>
        public Color NormalBackgroundColor
        {
            get { return normalBackgroundColor; }
            set { normalBackgroundColor = value; }
        }

        /// <summary>
        /// Background color when control is hot
        /// </summary>
        public Color HotBackgroundColor
        {
            get { return hotBackgroundColor; }
            set { hotBackgroundColor = value; }
        }

        /// <summary>
        /// Background color when button is actively being pressed.
        /// </summary>
        public Color PressedBackgroundColor
        {
            get { return pressedBackgroundColor; }
            set { pressedBackgroundColor = value; }
        }

        /// <summary>
        /// Returns true iff the mouse is hovering over this control.
        /// </summary>
        /// <remarks>The value of this property will only change when the 
        ///  mouse is over the window or when it leaves the window in such 
        ///  away that it cannot determine if the mouse is still over the 
        ///  window or not.</remarks>
        public bool IsHot
        {
            get { return isHot; }
        }

        /// <summary>
        /// Returns true iff the mouse is being pressed and is over this 
        /// control.
        /// </summary>
        public bool IsPressed
        {
            get { return isPressed; }
        }

        /// <summary>
        /// The emitter list is created by its field initializer, which C# runs before the base
        /// constructor, so it is never null here even during construction.
        /// </summary>
        protected sealed override void RecalculateControl()
        {
            base.RecalculateControl();

            // update emitters
            particlesEmitter.ForEach(delegate(ParticlesRectEmitter emitter)
            {
                emitter.SetRectangle(screenRect);
            });
        }

        protected sealed override void OnHasFocusChanged()
        {
            if (HasFocus)
            {
                isHot = true;
                // A button entered while the left mouse button is held shows as pressed, and
                // releasing over it raises Click.
                isPressed = trackingMouseDown = InputController.GetMouseButtonState(MouseButton.LEFT_BUTTON);
                OnEnter();
            }
            else
            {
                // Losing focus clears both states, so the button drops back to the normal look on
                // the next Update.
                isPressed = isHot = false;
                OnLeave();
            }
        }

        private void OnClicked(InputType type, InputSource source)
        {
            SoundEngine.Play(UISoundEffect.Click);
            
            // The click sound plays even when nobody is subscribed. Handlers receive the type and
            // source of the release.
            if(Click != null)
                Click(this, type, source);
        }

        private void OnEnter()
        {
            SoundEngine.Play(UISoundEffect.HoverOn);
        }

        private void OnLeave()
        {
            SoundEngine.Play(UISoundEffect.HoverOff);
        }

        public sealed override bool DiscreteInputPressed(InputType type, InputSource source)
        {
            if (source == InputSource.MOUSE && type == InputType.LEFT_BUTTON)
            {
                trackingMouseDown = true;
                isPressed = true;
            }

            return base.DiscreteInputPressed(type, source);
        }

        public sealed override bool DiscreteInputReleased(InputType type, InputSource source)
        {
            // The release is matched on the same LEFT_BUTTON type as the press.
            if (source == InputSource.MOUSE && type == InputType.LEFT_BUTTON)
            {
                isPressed = false;
                
                // Click event will be raised iff mouse was pressed and release onto the button
                if (trackingMouseDown)
                    OnClicked(type, source);

                // Reset so that a later release without a new press, or a new entry while held,
                // raises no extra click.
                trackingMouseDown = false;
            }

            return base.DiscreteInputReleased(type, source);
        }

        public sealed override bool MousePositionChanged(Vector2 currPos, Vector2 posDelta)
        {
            return true; // Always eat mouse position changed event
        }

        /// <summary>
        /// Represents a method that will handle click events.
        /// </summary>
        /// <param name="sender">This Control</param>
        /// <param name="type">Type of command: pressed or released</param>
        /// <param name="source">Source of command: mouse or keyboard</param>
        public delegate void InputEventHandler(Button sender, InputType type, InputSource source);
        /// <summary>
        /// Occurs when the user "clicks" this button by pressing and releasing 
        /// the left button of the mouse while the mouse cursor is positioned 
        /// over the button.
        /// </summary>
        public event InputEventHandler Click;
        #endregion
    }
}
