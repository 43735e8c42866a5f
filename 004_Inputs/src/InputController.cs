/*
 * Polls the keyboard and mouse once per Update and turns their raw state into input events keyed
 * by InputType. Keys are bound to InputType values through AddKeyMap, several keys per type, while
 * Initialize ties the three mouse buttons to types and must run before Update so the mouse states
 * and button map exist. Each Update compares this poll with the last one, kept in static state
 * arrays. It raises a continuous event on every tick an input is held and discrete events on the
 * tick it goes down or up. Update ticks also serve as the clock for spotting a quick second press
 * of the left button, MOVE_FORWARD or MOVE_BACKWARD.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Inputs
{
    /// <summary>
    /// Tells handlers whether an event came from a key binding or a mouse button.
    /// </summary>
    public enum InputSource
    {
        KEYBOARD,
        MOUSE
    }

    /// <summary>
    /// Values index the mouse button state arrays, so their order and count set those arrays'
    /// layout.
    /// </summary>
    public enum MouseButton
    {
        LEFT_BUTTON,
        MIDDLE_BUTTON,
        RIGHT_BUTTON,
    }

    /// <summary>
    /// Values index gPrevKeyState; NumInputs is last and only counts the members, yet it also gets
    /// a slot because the array is sized from every enum value.
    /// </summary>
    [Serializable]
    public enum InputType
    {
        MOVE_FORWARD,
        MOVE_BACKWARD,
        STRAFE_LEFT,
        STRAFE_RIGHT,
        STOP,
        SHIFT_DIMENSION,
        NEAREST_TARGET,
        NEXT_TARGET,
        CORE_MENU,
        PAUSE_MENU,        
        SCREEN_SHOT,
        QUICK_SAVE,
        QUICK_LOAD,
        /// <summary>
        /// LEFT_BUTTON and RIGHT_BUTTON are what the left and right mouse buttons report; the
        /// middle button reports CORE_MENU instead.
        /// </summary>
        LEFT_BUTTON,
        RIGHT_BUTTON,
        ACCEPT,
        NumInputs
    }

    public delegate void InputDetectedHandler(InputType type, InputSource source);
    /// <summary>
    /// posDelta follows MousePosDelta, so its Y is positive when the mouse moves up the screen.
    /// </summary>
    public delegate void MousePositionChangedHandler(Vector2 currPos, Vector2 posDelta);
    public delegate void MouseScrollValueChangedHandler(Int32 currValue, Int32 scrollDelta);

    public static class InputController
    {
        /// <summary>
        /// Raised on every Update in which a bound key or mapped button is held, so a held input
        /// fires once per tick.
        /// </summary>
        public static event InputDetectedHandler ContinuousInputPressed;
        public static event InputDetectedHandler DiscreteInputReleased;
        /// <summary>
        /// Raised only on the tick an input goes from up to down; the double-press check runs only
        /// inside this event's null check, so InputPressedTwice needs a handler here too before it
        /// can fire.
        /// </summary>
        public static event InputDetectedHandler DiscreteInputPressed;
        public static event InputDetectedHandler InputPressedTwice;
        public static event MousePositionChangedHandler MousePositionChanged;
        public static event MouseScrollValueChangedHandler MouseScrollValueChanged;

        /// <summary>
        /// Each InputType can list several keys; the input counts as down when any of them is down.
        /// </summary>
        private static Dictionary<InputType, List<Keys>> gKeyInputMap = new Dictionary<InputType, List<Keys>>();
        private static Dictionary<MouseButton, InputType> gMouseButtonMap = new Dictionary<MouseButton, InputType>();

        /// <summary>
        /// Whether each InputType was down at the last keyboard poll, indexed by the InputType
        /// value; it drives the pressed and released transitions.
        /// </summary>
        private static bool[] gPrevKeyState = new bool[Enum.GetValues(typeof(InputType)).Length];
        /// <summary>
        /// Indexed by the integer value of MouseButton, as UpdateMouse fills them.
        /// </summary>
        private static bool[] gPrevMouseButtonState = new bool[Enum.GetValues(typeof(MouseButton)).Length];
        private static bool[] gCurrMouseButtonState = new bool[Enum.GetValues(typeof(MouseButton)).Length];

        private static MouseState gPrevMouseState;
        private static MouseState gCurrMouseState;

        private static Vector2 gScreenCenter;

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so a second call without Uninitialize in
        /// between throws. Setting both mouse states to the same read makes the first Update
        /// measure deltas from the real position rather than from a default state.
        /// </summary>
        public static void Initialize(Vector2 screenCenter)
        {
            gCurrMouseState = Mouse.GetState();
            gPrevMouseState = gCurrMouseState;

            gMouseButtonMap.Add(MouseButton.LEFT_BUTTON, InputType.LEFT_BUTTON);
            gMouseButtonMap.Add(MouseButton.MIDDLE_BUTTON, InputType.CORE_MENU);
            gMouseButtonMap.Add(MouseButton.RIGHT_BUTTON, InputType.RIGHT_BUTTON);

            gScreenCenter = screenCenter;
        }

        /// <summary>
        /// Clears only the bindings; the held-state arrays and mouse states keep their values.
        /// </summary>
        public static void Uninitialize()
        {
            gKeyInputMap.Clear();
            gMouseButtonMap.Clear();
        }

        public static Vector2 MousePos
        {
            get
            {
                return new Vector2(gCurrMouseState.X, gCurrMouseState.Y);
            }
        }

        public static Vector2 MousePosDelta
        {
            get
            {
                // Y is previous minus current, so with screen Y growing downward a move up is
                // positive: Y going from 300 to 280 gives a delta of +20.
                return new Vector2(gCurrMouseState.X - gPrevMouseState.X,
                                   gPrevMouseState.Y - gCurrMouseState.Y);
            }
        }

        public static Vector2 MouseDeltaFromCenter
        {
            get
            {
                // Offset of the cursor from the center passed to Initialize, in screen axes, so
                // its Y grows downward, unlike MousePosDelta.
                return MousePos - gScreenCenter;
            }
        }

        public static Vector2 ScreenCenter
        {
            get
            {
                return gScreenCenter;
            }
        }

        public static Int32 MouseScrollValue
        {
            get
            {
                return gCurrMouseState.ScrollWheelValue;
            }
        }

        public static Int32 MouseScrollDelta
        {
            get
            {
                // The scroll value is cumulative, so this is the change since the last poll, e.g.
                // 240 to 360 gives 120.
                return gCurrMouseState.ScrollWheelValue - gPrevMouseState.ScrollWheelValue;
            }
        }

        public static Boolean GetMouseButtonState(MouseButton mouseButton)
        {
            // Returns the state from the last UpdateMouse, not a fresh read.
            return gCurrMouseButtonState[(Int32)mouseButton];
        }

        public static String GetMappedKey(InputType inputType)
        {
            // Only the first bound key is named; a missing entry or an empty list gives the
            // placeholder.
            if (gKeyInputMap.ContainsKey(inputType) && gKeyInputMap[inputType].Count > 0)
            {
                return gKeyInputMap[inputType][0].ToString();
            }
            return "[Not mapped]";
        }

        public static void CenterMouse(Boolean countAsPosDelta)
        {
            SetMousePosition(gScreenCenter);
            // With countAsPosDelta false, the state is read and UpdateMouse run right after the
            // warp, leaving previous and current both at the center, so neither that call nor the
            // next Update reports the jump as movement; it also raises button events without
            // advancing gCurrTime.
            if (countAsPosDelta == false)
            {
                gPrevMouseState = gCurrMouseState;
                gCurrMouseState = Mouse.GetState();

                UpdateMouse();
            }
        }

        public static void SetMousePosition(Vector2 pos)
        {
            Mouse.SetPosition((Int32)pos.X, (Int32)pos.Y);
        }

        /// <summary>
        /// A fresh press counts as the second of a pair when fewer than 10 Update ticks have passed
        /// since the input was last recorded as held; firing sets a 10-tick cooldown that keeps
        /// that held time from being refreshed.
        /// </summary>
        private static void InputPressedTwiceEvent(InputType type, InputSource source)
        {
            if (source == InputSource.MOUSE)
            {
                // Only the left button's last held time is kept, so only its press can double.
                if (type == InputType.LEFT_BUTTON && gCurrMouseButtonState[(Int32)MouseButton.LEFT_BUTTON] == true)
                {
                    // The held time comes from an earlier tick, since UpdateMouse refreshes it
                    // only after the button loop; e.g. held until tick 100 and pressed again on
                    // tick 105 gives 5, which fires if the cursor moved under 5 pixels on each
                    // axis since the last poll.
                    if (gCurrTime - gPrevMouseLeftButtonDownTime < 10 &&
                        Math.Abs(gPrevMouseState.X - gCurrMouseState.X) < 5 &&
                        Math.Abs(gPrevMouseState.Y - gCurrMouseState.Y) < 5)
                    {
                        if (InputPressedTwice != null)
                        {
                            gMouseLeftButtonCooldownTime = 10;
                            InputPressedTwice(type, source);
                        }
                    }
                }
            }
            else if (source == InputSource.KEYBOARD)
            {
                if (type == InputType.MOVE_FORWARD)
                {
                    // The forward time is recorded only on ticks the key was already down, so a
                    // press lasting one tick leaves no time; held through tick 52 and pressed
                    // again on 58 gives 6, which fires.
                    if (gCurrTime - gPrevKeyMoveForwardDownTime < 10)
                    {
                        if (InputPressedTwice != null)
                        {
                            gKeyMoveForwardCooldownTime = 10;
                            InputPressedTwice(type, source);
                        }
                    }
                }
                if (type == InputType.MOVE_BACKWARD)
                {
                    if (gCurrTime - gPrevKeyMoveBackwardDownTime < 10)
                    {
                        if (InputPressedTwice != null)
                        {
                            gKeyMoveBackwardCooldownTime = 10;
                            InputPressedTwice(type, source);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keys are appended, so repeated calls add to a binding and duplicates are kept; an empty
        /// array still creates an entry with no keys.
        /// </summary>
        public static void AddKeyMap(InputType type, params Keys[] key)
        {
            if (key == null)
            {
                return;
            }

            if (gKeyInputMap.ContainsKey(type) == true)
            {
                gKeyInputMap[type].AddRange(key);
            }
            else
            {
                gKeyInputMap.Add(type, new List<Keys>(key));
            }
        }

        /// <summary>
        /// Counts calls to Update and is the clock for all the double-press times and cooldowns
        /// below.
        /// </summary>
        private static Int32 gCurrTime = 0;
        private static Int32 gPrevMouseLeftButtonDownTime = 0;
        /// <summary>
        /// Ticks left during which a fired double press holds the recorded left-button time fixed.
        /// </summary>
        private static Int32 gMouseLeftButtonCooldownTime = 0;
        private static Int32 gPrevKeyMoveForwardDownTime = 0;
        private static Int32 gKeyMoveForwardCooldownTime = 0;
        private static Int32 gPrevKeyMoveBackwardDownTime = 0;
        private static Int32 gKeyMoveBackwardCooldownTime = 0;

        public static void Update(GameTime gameTime)
        {            
            gCurrTime++;
            
            // Cooldowns drop before polling, so one set to 10 keeps the held time fixed through
            // the next nine polls and frees it on the tenth.
            if (gMouseLeftButtonCooldownTime > 0)
            {
                gMouseLeftButtonCooldownTime--;
            }
            if (gKeyMoveForwardCooldownTime > 0)
            {
                gKeyMoveForwardCooldownTime--;
            }
            if (gKeyMoveBackwardCooldownTime > 0)
            {
                gKeyMoveBackwardCooldownTime--;
            }

            // The keyboard is polled first, so on one tick key events are raised before button
            // events.
            UpdateKeyboard();
            UpdateMouse();
        }

        private static void UpdateKeyboard()
        {
            KeyboardState keyState = Keyboard.GetState();

            // Handlers run while this dictionary is enumerated, so one that adds a new InputType
            // through AddKeyMap or calls Uninitialize makes the enumeration throw.
            foreach (InputType inputType in gKeyInputMap.Keys)
            {
                if (gKeyInputMap.ContainsKey(inputType) == true)
                {
                    List<Keys> keys = gKeyInputMap[inputType];
                    Boolean keyDown = keys.Exists(key => keyState.IsKeyDown(key));
                    Int32 inputTypeIdx = (Int32)inputType;

                    if (keyDown == true)
                    {
                        if (inputType == InputType.MOVE_FORWARD)
                        {
                            if (gKeyMoveForwardCooldownTime == 0)
                            {
                                // Recording only when the key was also down last poll makes the
                                // time mark the latest held tick before a later release.
                                if (gPrevKeyState[(Int32)InputType.MOVE_FORWARD] == true)
                                {
                                    gPrevKeyMoveForwardDownTime = gCurrTime;
                                }
                            }
                        }
                        else if (inputType == InputType.MOVE_BACKWARD)
                        {
                            if (gKeyMoveBackwardCooldownTime == 0)
                            {
                                if (gPrevKeyState[(Int32)InputType.MOVE_BACKWARD] == true)
                                {
                                    gPrevKeyMoveBackwardDownTime = gCurrTime;
                                }
                            }
                        }

                        if (ContinuousInputPressed != null)
                        {
                            ContinuousInputPressed(inputType, InputSource.KEYBOARD);
                        }
                        if (gPrevKeyState[inputTypeIdx] == false)
                        {
                            if (DiscreteInputPressed != null)
                            {
                                DiscreteInputPressed(inputType, InputSource.KEYBOARD);
                                InputPressedTwiceEvent(inputType, InputSource.KEYBOARD);
                            }
                        }

                        gPrevKeyState[inputTypeIdx] = true;
                    }
                    else
                    {
                        if (gPrevKeyState[inputTypeIdx] == true)
                        {
                            if (DiscreteInputReleased != null)
                            {
                                DiscreteInputReleased(inputType, InputSource.KEYBOARD);
                            }
                        }
                        
                        gPrevKeyState[inputTypeIdx] = false;
                    }
                }
            }
        }

        private static void UpdateMouse()
        {
            // The previous button states are copied before the new read so the loop below can find
            // press and release transitions per button.
            gPrevMouseState = gCurrMouseState;
            gCurrMouseButtonState.CopyTo(gPrevMouseButtonState, 0);
            gCurrMouseState = Mouse.GetState();
            gCurrMouseButtonState[(Int32)MouseButton.LEFT_BUTTON] = gCurrMouseState.LeftButton == ButtonState.Pressed;
            gCurrMouseButtonState[(Int32)MouseButton.MIDDLE_BUTTON] = gCurrMouseState.MiddleButton == ButtonState.Pressed;
            gCurrMouseButtonState[(Int32)MouseButton.RIGHT_BUTTON] = gCurrMouseState.RightButton == ButtonState.Pressed;

            foreach (MouseButton mouseButton in gMouseButtonMap.Keys)
            {
                Int32 mouseButtonIdx = (Int32)mouseButton;
                InputType inputType = gMouseButtonMap[mouseButton];

                // A mapped button raises the same events as a key, with MOUSE as the source.
                if (gCurrMouseButtonState[mouseButtonIdx] == true)
                {
                    if (ContinuousInputPressed != null)
                    {
                        ContinuousInputPressed(inputType, InputSource.MOUSE);
                    }
                    if (gPrevMouseButtonState[mouseButtonIdx] == false)
                    {
                        if (DiscreteInputPressed != null)
                        {                            
                            DiscreteInputPressed(inputType, InputSource.MOUSE);
                            InputPressedTwiceEvent(inputType, InputSource.MOUSE);
                        }
                    }                    
                }
                else
                {
                    if (gPrevMouseButtonState[mouseButtonIdx] == true)
                    {
                        if (DiscreteInputReleased != null)
                        {
                            DiscreteInputReleased(inputType, InputSource.MOUSE);
                        }
                    }
                }
            }

            // Runs after the button loop, so a fresh press is compared with the earlier held time
            // before this tick overwrites it; while the cooldown runs, the time stays put.
            if (gMouseLeftButtonCooldownTime == 0)
            {
                if (gCurrMouseButtonState[(Int32)MouseButton.LEFT_BUTTON] == true)
                {
                    gPrevMouseLeftButtonDownTime = gCurrTime;
                }
            }

            if (MouseScrollValueChanged != null)
            {
                // Reports the cumulative value together with the change since the last poll.
                if (gCurrMouseState.ScrollWheelValue != gPrevMouseState.ScrollWheelValue)
                {
                    MouseScrollValueChanged(MouseScrollValue, MouseScrollDelta);
                }
            }
            
            if (MousePositionChanged != null)
            {                
                // Fires on any change of X or Y, passing the screen position and the up-positive
                // delta.
                if (gCurrMouseState.X != gPrevMouseState.X ||
                    gCurrMouseState.Y != gPrevMouseState.Y)
                {
                    MousePositionChanged(MousePos, MousePosDelta);
                }
            }             
        }
    }
}
