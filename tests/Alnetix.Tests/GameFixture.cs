using System;
using System.Reflection;
using Microsoft.Xna.Framework;
using Alnetix.UI;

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
    }
}
