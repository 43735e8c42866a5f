#region Using Statements

using Inputs;
using Alnetix.UI.Controls;
using Alnetix.UI.Screens;
using Alnetix.World;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using System.Collections.Generic;

#endregion

namespace Alnetix.UI {

    /// <summary>
    /// Static owner of the screen stack and the shared SpriteBatch. The last entry in screens is
    /// the topmost. Input is routed top-down and drawing goes bottom-up.
    /// </summary>
    internal static class UIEngine {

        #region Private Variables

        private static SpriteBatch spriteBatch;
        private static Texture2D blankTexture;
        private static SpriteFont defaultFont, fpsFont;
        private static List<Screen> screens = new List<Screen>();
        private static Rectangle fadeRect;

        public static readonly Rectangle UI_SCREEN_RECT = new Rectangle(0, 0, 800, 600);

        private static GraphicsDevice device;

        #endregion Private Variables

        #region Public Methods

        /// <summary>
        /// Allocates all textures,fonts,and shaders and spritebatches needed to render the UI.
        /// Also configures Parameters that rely on calculations that could not be
        /// done at compile time.
        /// </summary>
        public static void Initialize() {
            // The system cursor is hidden while the UI runs. Uninitialize shows it again.
            GameEngine.Game.IsMouseVisible = false;
            GameplayTutorial.Initialize();
            Alnetix.UI.Particles.Particles2DEngine.Initialize();
            cursorParticleManager = new ParticleCursor();

            device = GameEngine.Graphics;

            spriteBatch = new SpriteBatch(device);
            // White, so the tint passed to DrawSolidColor comes out as exactly the requested
            // color.
            blankTexture = CreateSolidColorTexture(Color.White);
            defaultFont = AssetLoader.LoadSpriteFont(GameEngine.ContentManager, @"Fonts\DefaultFont");
            fpsFont = AssetLoader.LoadSpriteFont(GameEngine.ContentManager, @"Fonts\FPSFont");

            // Uses the viewport size captured by the static constructor.
            fadeRect = new Rectangle(0, 0, ViewportWidth, ViewportHeight);

            InputController.MousePositionChanged += InputController_MousePositionChanged;
            InputController.DiscreteInputPressed += InputController_DiscreteInputPressed;
            InputController.DiscreteInputReleased += InputController_DiscreteInputReleased;
            InputController.InputPressedTwice += InputController_InputPressedTwice;
            InputController.ContinuousInputPressed += InputController_ContinuousInputPressed;
            InputController.MouseScrollValueChanged += InputController_MouseScrollValueChanged;
        }

        /// <summary>
        /// Removes all screens and disposes the loaded textures
        /// and spritebatch.
        /// </summary>
        public static void Uninitialize() {
            InputController.MousePositionChanged -= InputController_MousePositionChanged;
            InputController.DiscreteInputPressed -= InputController_DiscreteInputPressed;
            InputController.DiscreteInputReleased -= InputController_DiscreteInputReleased;
            InputController.InputPressedTwice -= InputController_InputPressedTwice;
            InputController.ContinuousInputPressed -= InputController_ContinuousInputPressed;
            InputController.MouseScrollValueChanged -= InputController_MouseScrollValueChanged;
            // Screens are uninitialized topmost first.
            for (int i = screens.Count - 1; i >= 0; i--) {
                screens[i].Uninitialize();
            }
            screens.Clear();
            spriteBatch.Dispose();
            blankTexture.Dispose();
            cursorParticleManager = null;
            GameEngine.Game.IsMouseVisible = true;
        }

        private static void InputController_ContinuousInputPressed(InputType type, InputSource source) {
            // Each router delivers the event only to the topmost screen not flagged
            // OtherScreenHasFocus, then stops. Screens below never see it.
            for (int i = screens.Count - 1; i >= 0; i--) {
                if (!screens[i].OtherScreenHasFocus) {
                    screens[i].ContinuousInputPressed(type, source);
                    break;
                }
            }
        }

        private static void InputController_DiscreteInputReleased(InputType type, InputSource source) {
            for (int i = screens.Count - 1; i >= 0; i--) {
                if (!screens[i].OtherScreenHasFocus) {
                    screens[i].DiscreteInputReleased(type, source);
                    break;
                }
            }
        }

        private static ParticleCursor cursorParticleManager;
        private static void InputController_DiscreteInputPressed(InputType type, InputSource source) {
            for (int i = screens.Count - 1; i >= 0; i--) {
                if (!screens[i].OtherScreenHasFocus) {
                    screens[i].DiscreteInputPressed(type, source);
                    break;
                }
            }
            // The cursor effect receives every press, whether or not a screen took it.
            cursorParticleManager.InputController_DiscreteInputPressed(type, source);
        }

        private static void InputController_InputPressedTwice(InputType type, InputSource source) {
            for (int i = screens.Count - 1; i >= 0; i--) {
                if (!screens[i].OtherScreenHasFocus) {
                    screens[i].InputPressedTwice(type, source);
                    break;
                }
            }
        }

        private static void InputController_MousePositionChanged(Vector2 currPos, Vector2 posDelta) {
            for (int i = screens.Count - 1; i >= 0; i--) {
                if (!screens[i].OtherScreenHasFocus) {
                    screens[i].MousePositionChanged(currPos, posDelta);
                    break;
                }
            }
        }

        private static void InputController_MouseScrollValueChanged(int currValue, int scrollDelta) {
            for (int i = screens.Count - 1; i >= 0; i--) {
                if (!screens[i].OtherScreenHasFocus) {
                    screens[i].MouseScrollValueChanged(currValue, scrollDelta);
                    break;
                }
            }
        }

        /// <summary>
        /// Updates each screen and their respective controls depending on
        /// whether or not a given screen is a popup or has focus. Also performs
        /// Screen to Screen transitions and invokes each screen's discrete
        /// input handlers.
        /// </summary>
        /// <param name="gameTime"></param>
        public static void Update(GameTime gameTime) {
            // Walks top-down, updating each screen with flags set by the screens above it. The
            // topmost visible screen gets focus, and every screen below sees otherScreenHasFocus.
            // A visible non-popup sets coveredByOtherScreen for everything beneath, while a popup
            // leaves lower screens uncovered. Invisible screens change neither flag.
            bool otherScreenHasFocus = false, coveredByOtherScreen = false;
            for (int i = screens.Count - 1; i >= 0; i--) {
                Screen screen = screens[i];
                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                if (screen.Visible) {
                    if (!otherScreenHasFocus && !coveredByOtherScreen) {
                        otherScreenHasFocus = true;
                    }
                    if (!screen.IsPopup) {
                        coveredByOtherScreen = true;
                    }
                }
            }
            // Assumes at least one screen. The topmost screen picks the cursor type.
            cursorParticleManager.CursorType = screens[screens.Count - 1].CursorType;
            cursorParticleManager.Update();
        }

        /// <summary>
        /// Draws the topmost screen and any screens beneath it if
        /// its a pop up.
        /// </summary>
        public static void Draw() {
            GameEngine.Graphics.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.Black, 1f, 0);
            // Bottom to top, so the topmost screen is painted last and the cursor lands over
            // everything.
            foreach (Screen screen in screens) {
                screen.Draw();
            }
            cursorParticleManager.Draw();
        }

        /// <summary>
        /// Fades the current BackBuffer to black with the specified amount.
        /// Transparent if 0 Opaque if 255;
        /// </summary>
        /// <param name="alpha"></param>
        public static void FadeBackBufferToBlack(int alpha) {
            // Must run between Begin and End. alpha is cast to byte; 128 darkens by about half.
            spriteBatch.Draw(blankTexture, fadeRect,
                new Color(0, 0, 0, (byte)alpha));
        }

        /// <summary>
        /// Begins UI SpriteBatch
        /// </summary>
        public static void Begin() {
            // SaveState restores the device state the batch changed when End runs. Deferred draws
            // sprites in call order.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
        }

        public static void Begin(SpriteBlendMode spriteBlendMode) {
            spriteBatch.Begin(spriteBlendMode, SpriteSortMode.Deferred, SaveStateMode.SaveState);
        }

        /// <summary>
        /// Ends UI SpriteBatch
        /// </summary>
        public static void End() {
            spriteBatch.End();
        }

        /// <summary>
        /// Draws specified texture onto the spritebatch
        /// </summary>
        /// <param name="texture"></param>
        /// <param name="destinationRect"></param>
        /// <param name="color"></param>
        public static void DrawTexture(Texture2D texture, Rectangle destinationRect, Color color) {
            if (texture == null)
                return;
            spriteBatch.Draw(texture, destinationRect, color);
        }


        public static void DrawTexture(Texture2D texture, Rectangle destinationRect, Rectangle sourceRect, Color color) {
            if (texture == null)
                return;
            spriteBatch.Draw(texture, destinationRect, sourceRect, color);
        }

        public static void DrawTexture(Texture2D texture, Rectangle destinationRect, Color color, float rotation, Vector2 origin) {
            if (texture == null)
                return;
            spriteBatch.Draw(texture, destinationRect, null, color, rotation, origin, SpriteEffects.None, 0f);
        }

        public static void DrawTexture(Texture2D texture, Vector2 destinationPoint, Color color, float rotation, Vector2 origin, float scale) {
            spriteBatch.Draw(texture, destinationPoint, null, color, rotation, origin, scale, SpriteEffects.None, 0f);
        }

        /// <summary>
        /// Draws the given solid color unto the spritebatch
        /// </summary>
        /// <param name="destinationRect"></param>
        /// <param name="color"></param>
        public static void DrawSolidColor(Rectangle destinationRect, Color color) {
            spriteBatch.Draw(blankTexture, destinationRect, color);
        }

        /// <summary>
        /// Draws a string with a drop shadow
        /// </summary>
        public static void DrawString(string text, Vector2 position, Color color) {
            DrawString(text, position, color, defaultFont);
        }

        /// <summary>
        /// Draws a string with a drop shadow using the specified Font
        /// </summary>
        /// <param name="text"></param>
        /// <param name="position"></param>
        /// <param name="color"></param>
        /// <param name="font"></param>
        public static void DrawString(string text, Vector2 position, Color color, SpriteFont font) {
            // The shadow sits one pixel right and down, black with the text's alpha so it fades
            // along with the text. It is drawn first so the text lands on top.
            Vector2 shadowPosition = position + Vector2.One;
            DrawStringUnshadowed(text, shadowPosition, new Color(Color.Black, color.A), font);
            DrawStringUnshadowed(text, position, color, font);
        }

        /// <summary>
        /// Draws a string w/o a drop shadow
        /// </summary>
        /// <param name="text"></param>
        /// <param name="position"></param>
        /// <param name="color"></param>
        /// <param name="font"></param>
        public static void DrawStringUnshadowed(string text, Vector2 position, Color color, SpriteFont font) {
            spriteBatch.DrawString(font, text, position, color);
        }

        /// <summary>
        /// Adds a screen to the list of updated and drawwn screens
        /// </summary>
        /// <param name="screen"></param>
        public static void AddScreen(Screen screen) {
            // The flag is cleared before wrapping, so a later AddScreen of this screen adds it
            // directly instead of wrapping it again.
            if (screen.ShowLoadingScreen) {
                screen.ShowLoadingScreen = false;
                AddScreen(new LoadingScreen(screen));
                return;
            }
            screen.Initialize();
            // With more than one screen and a popup at the bottom, the new screen goes in below
            // the top two and no focus is cleared. Otherwise it is pushed on top, and the previous
            // top screen loses focus when the stack holds more than one.
            if (screens.Count > 1 && screens[0].IsPopup) {
                screens.Insert(screens.Count - 2, screen);
            }
            else {
                if (screens.Count > 1) {
                    screens[screens.Count - 1].ClearFocus();
                }
                screens.Add(screen);
            }

            // Popups never change the music. Other screens switch it only when it differs.
            if (!screen.IsPopup && Sound.SoundEngine.CurrentBgmType != screen.BgmType)
                Sound.SoundEngine.PlayBgm(screen.BgmType);
        }

        public static List<Screen> Screens {
            get { return screens; }
        }

        /// <summary>
        /// Removes a screen from the list of updated and drawn screens
        /// </summary>
        /// <param name="screen"></param>
        public static void RemoveScreen(Screen screen) {
            // Taken off the stack before Uninitialize, so by then it is no longer routed input or
            // drawn.
            screens.Remove(screen);
            screen.Uninitialize();
        }

        public static void RemoveAllScreens() {
            for (int i = screens.Count - 1; i >= 0; i--) {
                screens[i].Uninitialize();
            }
            screens.Clear();
        }

        public static SpriteFont FPSFont {
            get { return fpsFont; }
        }

        /// <summary>
        /// Measures the string using the default font
        /// </summary>
        /// <param name="text"></param>
        /// <returns>Measured string</returns>
        public static Vector2 MeasureString(string text) {
            return MeasureString(text, defaultFont);
        }

        /// <summary>
        /// Measures the string using a given font
        /// </summary>
        /// <param name="text"></param>
        /// <param name="font"></param>
        /// <returns>Measured string</returns>
        public static Vector2 MeasureString(string text, SpriteFont font) {
            return font.MeasureString(text);
        }

        /// <summary>
        /// Lighten Color by given amount(%)
        /// </summary>
        /// <param name="amount"></param>
        /// <param name="source"></param>
        /// <returns>Lightened Color</returns>
        public static Color LightenColor(Color source, float amount) {
            // amount is a fraction of full intensity added to each channel and clamped at 1. For
            // example, R 200 (0.78) + 0.3 gives 1.0. The float constructor makes the result
            // opaque, so source alpha is dropped.
            float r = source.R / 255.0f, g = source.G / 255.0f, b = source.B / 255.0f;
            return new Color(r + amount < 1f ? r + amount : 1f,
                g + amount < 1f ? g + amount : 1f,
                b + amount < 1f ? b + amount : 1f);
        }

        /// <summary>
        /// Mirror of LightenColor. It subtracts, clamps at 0, and also returns an opaque color.
        /// </summary>
        public static Color DarkenColor(Color source, float amount) {
            float r = source.R / 255.0f, g = source.G / 255.0f, b = source.B / 255.0f;
            return new Color(r - amount > 0 ? r - amount : 0,
                g - amount > 0 ? g - amount : 0,
                b - amount > 0 ? b - amount : 0);
        }

        /// <summary>
        /// Provide a way to lerp between 2 colors.
        /// </summary>
        /// <param name="c1"></param>
        /// <param name="c2"></param>
        /// <param name="f"></param>
        /// <returns></returns>
        public static Color Lerp(Color c1, Color c2, float f) {
            // f is expected in 0..1. A channel going from 0 to 200 at f 0.25 gives 50. The byte
            // casts truncate and do not clamp values outside that range.
            byte a = (byte)(c1.A + (c2.A - c1.A) * f);
            byte r = (byte)(c1.R + (c2.R - c1.R) * f);
            byte g = (byte)(c1.G + (c2.G - c1.G) * f);
            byte b = (byte)(c1.B + (c2.B - c1.B) * f);
            return new Color(r, g, b, a);
        }

        /// <summary>
        /// Creates a 1x1 texture of the given color
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public static Texture2D CreateSolidColorTexture(Color color) {
            // A 1x1 texture, stretched to whatever destination rectangle it is drawn into.
            Texture2D texture = new Texture2D(GameEngine.Graphics, 1, 1, 1, TextureUsage.None, SurfaceFormat.Color);
            Color[] content = new Color[1] { color };
            texture.SetData(content);
            return texture;
        }

        #endregion Public Methods


        public static readonly int ViewportWidth, ViewportHeight,
            ViewportWidthOverTwo, ViewportHeightOverTwo;
        public static readonly float ViewportWidthF, ViewportHeightF,
            ViewportWidthOverTwoF, ViewportHeightOverTwoF;
        /// <summary>
        /// Runs once, on first use of UIEngine, so GameEngine.Graphics must exist by then. Later
        /// viewport changes do not reach these fields. An 800x600 viewport gives halves of 400 and
        /// 300.
        /// </summary>
        static UIEngine() {
            Viewport v = GameEngine.Graphics.Viewport;
            ViewportWidth = v.Width;
            ViewportHeight = GameEngine.Graphics.Viewport.Height;
            ViewportWidthOverTwo = ViewportWidth / 2;
            ViewportHeightOverTwo = ViewportHeight / 2;
            ViewportWidthF = ViewportWidth;
            ViewportHeightF = ViewportHeight;
            ViewportWidthOverTwoF = ViewportWidth / 2f;
            ViewportHeightOverTwoF = ViewportHeight / 2f;
        }
    }
}
