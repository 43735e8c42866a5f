using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Alnetix.UI;
using Alnetix.UI.Controls;
using Alnetix.UI.Screens;
using AlnetixUtil;
using Inputs;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using VelraRix.Configs;
using Xunit;

namespace Alnetix.Tests
{
    /// <summary>
    /// The game's start: the engine loads its content and shows the main menu; missing art falls
    /// back to the defaults and is logged; the main menu's Options and Exit, and the screenshot key.
    /// </summary>
    public class GameStartTests
    {
        private const BindingFlags NonPublic = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        private static readonly string gConfigFile = Utilities.DataPath + "config.xml";

        [Fact]
        public void EngineStartsOnTheMainMenu()
        {
            GameFixture.Start();
            GameFixture.Step(2);
            Assert.IsType<MainMenu>(UIEngine.Screens.Last());

            // Hovering a button lights its border; leaving it brings the normal border back.
            Button credits = GameFixture.Get<Button>(UIEngine.Screens.Last(), "btnCredits");
            FieldInfo drawnBorder = typeof(Label).GetField("borderColor", NonPublic);
            GameFixture.MoveMouse(new Vector2(credits.Bounds.X + credits.Bounds.Width / 2, credits.Bounds.Y + credits.Bounds.Height / 2));
            GameFixture.Step(1);
            Assert.Equal(Color.Yellow, drawnBorder.GetValue(credits));
            GameFixture.MoveMouse(new Vector2(5, 5));
            GameFixture.Step(1);
            Assert.Equal(Color.DarkBlue, drawnBorder.GetValue(credits));
        }

        /// <summary>Reads a log the game still holds open, and so locks for this process, with cat.</summary>
        private static string ReadLog(string name)
        {
            ProcessStartInfo cat = new ProcessStartInfo("cat", "\"" + Utilities.DataPath + name + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process p = Process.Start(cat))
                return p.StandardOutput.ReadToEnd();
        }

        [Fact]
        public void MissingArtFallsBackToTheDefaultAndIsLogged()
        {
            GameFixture.Start();
            GenericExceptions.InitializeExceptions(Utilities.DataPath);
            // The warning box would wait for a click: count it as already shown.
            FieldInfo shown = typeof(AssetLoader).GetField("warningShown", NonPublic);
            object wasShown = shown.GetValue(null);
            shown.SetValue(null, true);

            Texture2D texture = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\NoSuchTexture");
            shown.SetValue(null, wasShown);

            Assert.Same(AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\DefaultTexture"), texture);
            Assert.Contains(@"Error loading Texture2D 'Textures\NoSuchTexture'", ReadLog("assetloader.log"));
            Assert.Contains(@"ContentLoadException: Error loading ""Textures\NoSuchTexture""", ReadLog("exceptions.log"));
        }

        [Fact]
        public void OptionsToggleAndEnterSavesTheConfig()
        {
            File.Delete(gConfigFile);
            StartupConfigTests.Restart();
            GameFixture.Start();
            OptionsScreen options = new OptionsScreen();
            UIEngine.AddScreen(options);
            GameFixture.Step(1);

            // The 225 x 170 dialog is centred on the 800 x 600 UI: its three 200 x 24 check
            // boxes sit at x 300, y 225, 255 and 285.
            GameFixture.Click(400, 237);
            GameFixture.Click(400, 267);
            GameFixture.Click(400, 297);
            GameFixture.Press(InputType.ACCEPT);
            GameFixture.Step(30);

            Assert.DoesNotContain(options, UIEngine.Screens);
            StartupConfigTests.Restart();
            Assert.False(StartupConfig.CurrentConfig.PlaySounds);
            Assert.False(StartupConfig.CurrentConfig.PlayBGM);
            Assert.False(StartupConfig.CurrentConfig.ShowDialog);
            File.Delete(gConfigFile);
            StartupConfigTests.Restart();
        }

        [Fact]
        public void ScreenshotKeyWritesThePngAtTheNextDraw()
        {
            GameEngine engine = GameFixture.Start();
            File.Delete("ss1.png");
            GameFixture.Raise("DiscreteInputPressed", InputType.SCREEN_SHOT, InputSource.KEYBOARD);
            typeof(GameEngine).GetMethod("Draw", NonPublic).Invoke(engine, new object[] { GameFixture.Frame });

            using (System.Drawing.Image shot = System.Drawing.Image.FromFile("ss1.png"))
                Assert.Equal(UIEngine.ViewportWidth, shot.Width);
            File.Delete("ss1.png");
        }

        [Fact]
        public void MainMenuExitEndsTheGameLoop()
        {
            GameFixture.Step(1);
            GameFixture.Click(400, 468);
            FieldInfo exit = typeof(Game).GetField("mExit", NonPublic);
            Assert.True((bool)exit.GetValue(GameFixture.Start()));
            exit.SetValue(GameFixture.Start(), false);
        }
    }
}
