/*
 * Drives InputController through real Update calls and records the events each call raises. The
 * key test adds F9 to MOVE_FORWARD and marks F9 as down through GameFixture.KeyDown, which puts it
 * in Keyboard's seen-key set. The mouse test writes Mouse's gClicked field instead. Both tests run
 * twelve idle updates first, because input state is static and shared with the other tests. Both
 * also unsubscribe their handlers in finally and end with an all-up update.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Inputs;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using MouseButtons = System.Windows.Forms.MouseButtons;
using Xunit;

namespace Alnetix.Tests
{
    /// <summary>
    /// The input library as the game maps and updates it: a key's held, pressed and released
    /// events, and the double tap or click, from the keyboard's and mouse's state at each Update.
    /// </summary>
    public class InputControllerTests
    {
        [Fact]
        public void AMappedKeyIsHeldPressedReleasedAndDoubleTappedWithinTenUpdates()
        {
            GameFixture.Start();
            InputController.AddKeyMap(InputType.MOVE_FORWARD, Keys.F9);
            List<string> events = new List<string>();
            // note builds one handler per event kind that appends that kind's name, so the list
            // keeps the order the events fire in across updates.
            Func<string, InputDetectedHandler> note = name => (type, source) =>
            {
                if (type == InputType.MOVE_FORWARD)
                    events.Add(name);
            };
            InputDetectedHandler held = note("held"), pressed = note("pressed"), released = note("released"), twice = note("twice");
            InputController.ContinuousInputPressed += held;
            InputController.DiscreteInputPressed += pressed;
            InputController.DiscreteInputReleased += released;
            InputController.InputPressedTwice += twice;
            // update(true) reports F9 down before the Update; update(false) reports nothing, which
            // the assertions read as the key being up.
            Action<bool> update = down =>
            {
                if (down)
                    GameFixture.KeyDown(Keys.F9);
                InputController.Update(GameFixture.Frame);
            };
            try
            {
                // More than ten updates after any earlier press, a press is a single one.
                for (int i = 0; i < 12; i++)
                    update(false);
                update(true);
                update(true);
                update(false);
                // Traced: the first down update raises held and pressed, the second only held, and
                // the up update released.
                Assert.Equal(new[] { "held", "pressed", "held", "released" }, events);
                // This press comes within ten updates of the last one, so it is a double tap;
                // Assert.Single checks exactly one "twice" entry.
                update(true);
                Assert.Single(events, "twice");
            }
            finally
            {
                InputController.ContinuousInputPressed -= held;
                InputController.DiscreteInputPressed -= pressed;
                InputController.DiscreteInputReleased -= released;
                InputController.InputPressedTwice -= twice;
                // With the handlers gone, this update lets the controller see F9 up, so it stays
                // held for no later test.
                update(false);
            }
        }

        [Fact]
        public void ASecondLeftClickIsOneDoubleClickAndNoOtherButtonDoubles()
        {
            GameFixture.Start();
            // gClicked holds the MouseButtons that the next Update reads as down.
            FieldInfo clicked = typeof(Mouse).GetField("gClicked", GameFixture.Any);
            Action<MouseButtons> update = buttons =>
            {
                clicked.SetValue(null, buttons);
                InputController.Update(GameFixture.Frame);
            };
            List<InputType> doubled = new List<InputType>();
            InputDetectedHandler twice = (type, source) => doubled.Add(type);
            InputController.SetMousePosition(new Vector2(5, 5));
            InputController.InputPressedTwice += twice;
            try
            {
                for (int i = 0; i < 12; i++)
                    update(MouseButtons.None);
                // Left, None, Left is a press, a release and a second press within the window: one
                // LEFT_BUTTON double.
                update(MouseButtons.Left);
                update(MouseButtons.None);
                update(MouseButtons.Left);
                // The right button pressed while the left one is held is a single press.
                update(MouseButtons.Left | MouseButtons.Right);
                // Single also fails if the last update had doubled the left button again.
                Assert.Equal(InputType.LEFT_BUTTON, Assert.Single(doubled));
            }
            finally
            {
                InputController.InputPressedTwice -= twice;
                // The buttons are released so no later test starts with them down.
                update(MouseButtons.None);
            }
        }
    }
}
