using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Alnetix.Graphics;
using Alnetix.UI.Controls;
using Alnetix.World;
using Alnetix;

namespace Alnetix.UI.Screens
{
    /// <summary>
    /// A popup that must be drawn at least once before the next screen is added, so that "Now
    /// Loading..." is on screen while that screen loads.
    /// </summary>
    internal class LoadingScreen : Screen
    {
        private bool hasDrawn = false;
        private Screen screenToLoad;

        /// <summary>
        /// Returns the screen that is used to indicate loading is taking place.
        /// </summary>
        /// <param name="screenToLoad">The screen to be loaded.</param>
        public LoadingScreen(Screen screenToLoad)
        {
            this.IsPopup = true; //We don't want this to be the only screen on-screen.
            this.screenToLoad = screenToLoad;
            this.cursorType = CursorType.None;
            //Create loading text
            Container c = container.Add(new Container(float.NegativeInfinity, float.NegativeInfinity, 160, 50));
            c.Style = ControlStyle.CreateFromFolder(@"Textures\UI\Dialogs");
            Label l = c.Add(new Label(float.NegativeInfinity, float.NegativeInfinity, 100, 50, "Now Loading..."));
            l.TextColor = Color.White;
            l.TextAlignment = ContentAlignment.MiddleCenter;
        }

        /// <summary>
        /// Update the <see cref="T:Alnetix.UI.Screens.LoadingScreen"/> object.
        /// </summary>
        /// <param name="gameTime">Game time.</param>
        /// <param name="otherScreenHasFocus">If true, the other screen has focus.</param>
        /// <param name="coveredByOtherScreen">If true, the screen is covered by other screen.</param>
        public sealed override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime,otherScreenHasFocus,coveredByOtherScreen);

            // hasDrawn is set only in Draw, so the hand-off happens on the first Update after a
            // frame has been drawn, never in the same frame the screen was added.
            if (hasDrawn)
            {
                //Now that the loading screen has been drawn can we load the rest.
                UIEngine.AddScreen(screenToLoad);
                this.ExitScreen();
            }
        }

        /// <summary>
        /// Draw this instance.
        /// </summary>
        public sealed override void Draw()
        {
            base.Draw();
            hasDrawn = true;
        }
    }
}
