using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Alnetix.UI;
using Alnetix.UI.Controls;
using Alnetix.UI.Screens;
using Inputs;

namespace Alnetix.Tests
{
    /// <summary>
    /// Starts the game engine once per test run, as GameEngine.Run does before its first frame
    /// (device, Initialize and LoadContent, main menu), without running the window's loop. Tests
    /// then step the game themselves.
    /// </summary>
    internal static class GameFixture
    {
        private const BindingFlags NonPublic = BindingFlags.NonPublic | BindingFlags.Instance;
        public const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        private static GameEngine gEngine;

        /// <summary>One frame at the game's fixed 60 Hz.</summary>
        public static readonly GameTime Frame = (GameTime)typeof(GameTime)
            .GetConstructor(NonPublic, null, new[] { typeof(TimeSpan) }, null)
            .Invoke(new object[] { TimeSpan.FromSeconds(1.0 / 60.0) });

        public static GameEngine Start()
        {
            if (gEngine == null)
            {
                gEngine = new GameEngine();
                typeof(GraphicsDeviceManager).GetMethod("CreateDevice", NonPublic).Invoke(GameEngine.GraphicsManager, null);
                typeof(GameEngine).GetMethod("Initialize", NonPublic).Invoke(gEngine, null);
            }
            return gEngine;
        }

        /// <summary>
        /// Updates the screens (and through them the world) the given number of frames, as the
        /// engine's Update does while its window is active.
        /// </summary>
        public static void Step(int frames)
        {
            Start();
            for (int i = 0; i < frames; ++i)
                UIEngine.Update(Frame);
        }

        /// <summary>A System.Random whose RandomHelper.Random(max) rolls all come out 0.</summary>
        private class LowestRoll : Random
        {
            public override int Next(int maxValue) { return 0; }
        }

        /// <summary>Runs the action with every RandomHelper.Random(max) roll coming out 0.</summary>
        public static void WithLowestRolls(Action action)
        {
            FieldInfo random = typeof(RandomHelper).GetField("gRandomizer", Any);
            object oldRandom = random.GetValue(null);
            random.SetValue(null, new LowestRoll());
            try
            {
                action();
            }
            finally
            {
                random.SetValue(null, oldRandom);
            }
        }

        /// <summary>Raises one of InputController's events, as its Update does for a key or button.</summary>
        public static void Raise(string inputEvent, params object[] args)
        {
            ((MulticastDelegate)typeof(InputController).GetField(inputEvent, Any).GetValue(null)).DynamicInvoke(args);
        }

        public static void MoveMouse(Vector2 position)
        {
            InputController.SetMousePosition(position);
            InputController.Update(Frame);
        }

        /// <summary>Moves the mouse to a point of the 800 x 600 screen and clicks there.</summary>
        public static void Click(float x, float y)
        {
            MoveMouse(new Vector2(x, y));
            Raise("DiscreteInputPressed", InputType.LEFT_BUTTON, InputSource.MOUSE);
            Raise("DiscreteInputReleased", InputType.LEFT_BUTTON, InputSource.MOUSE);
        }

        public static void Press(InputType type)
        {
            Raise("DiscreteInputPressed", type, InputSource.KEYBOARD);
            Raise("DiscreteInputReleased", type, InputSource.KEYBOARD);
        }

        /// <summary>Tells the keyboard that the keys went down, as a window's key messages do.</summary>
        public static void KeyDown(params Keys[] keys)
        {
            ((HashSet<Keys>)typeof(Keyboard).GetField("gSeen", Any).GetValue(null)).UnionWith(keys);
        }

        public static T Get<T>(object o, string field)
        {
            return (T)o.GetType().GetField(field, Any).GetValue(o);
        }

        /// <summary>The texts of the notifications at the bottom right, oldest first.</summary>
        public static string[] Notifications(GameplayScreen screen)
        {
            return Get<IList>(screen, "notifications").Cast<object>().Select(n => Get<Label>(n, "label").Text).ToArray();
        }

        /// <summary>Leaves a game for the main menu, as the other tests expect to find it.</summary>
        public static void EndGame()
        {
            UIEngine.RemoveAllScreens();
            UIEngine.AddScreen(new MainMenu());
        }
    }
}
