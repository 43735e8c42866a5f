/*
 * Shows a popup walk-through of four image pages over a frozen, darkened copy of what was on
 * screen when the popup opened. The constructor copies the back buffer into a render target once,
 * without the bottom 65 pixels. Draw reuses that copy every frame, fades it, and draws the current
 * page on top. Any discrete input moves to the next page, and the press after the last page closes
 * the screen. On page 2 it can also highlight a question mark and an unavailable item at
 * rectangles given by the caller.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Alnetix.UI.Screens
{
    class CustomizationTutorial : Screen
    {
        //###
        //# File scope constants
        //###
        private const string TUTORIAL_IMAGES_PATH = @"Textures\UI\Customization\Tutorials\page";
        /// <summary>
        /// Pages are indexed 0 to 3; on the last index, the next input exits.
        /// </summary>
        private const int TUTORIAL_PAGES = 4;

        //###
        //# Variable declarations
        //###
        private int mCurrPage;
        private Texture2D mTutorialImage;
        private Texture2D questionMark;
        private Rectangle questionMarkRect;
        private Rectangle unavailableItemRect;
        private Rectangle screenshotRect;
        private RenderTarget2D renderTarget;
        private bool showQuestionMark;
        private bool showUnavailableItem;
        //###
        //# Properties
        //###
        public int CurrPage 
        { 
            get { return this.mCurrPage; }
            // Every assignment reloads the page texture, so a value of 2 loads "...page2"; a
            // missing page falls back to the default texture instead of failing.
            set {
                this.mCurrPage = value;
                this.mTutorialImage = AssetLoader.LoadTexture2D(GameEngine.ContentManager, TUTORIAL_IMAGES_PATH + this.mCurrPage);
            }
        }

        //###
        //# Constructor/Destructor
        //###
        public CustomizationTutorial(Rectangle questionMarkRect, Rectangle unavailableItemRect)
        {
            this.IsPopup = true;
            this.questionMark = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\UI\Customization\QuestionMark");
            // Goes through the setter so that page 0's image is loaded now.
            this.CurrPage = 0;

            // take a screenshot of the current draw. crop away the bottom 65 pixles because of
            // all that nasty health/ammo bar stuff
            GraphicsDevice device = GameEngine.Graphics;

            PresentationParameters pp = device.PresentationParameters;
            // Copies what is on screen now into the shared resolve texture before the render
            // target is switched.
            device.ResolveBackBuffer(GameEngine.ResolveTexture);
            // Sized to the container minus the 65-pixel strip, with one mip level and the back
            // buffer's format and multisampling.
            this.renderTarget = new RenderTarget2D(device, this.container.Bounds.Width, this.container.Bounds.Height - 65, 
                1, pp.BackBufferFormat, pp.MultiSampleType, pp.MultiSampleQuality);
            // this (very strangely) doesnt' keep the drawn buffer
            device.SetRenderTarget(0, this.renderTarget);
            UIEngine.Begin(SpriteBlendMode.None);
            // Both the container and the full UI screen rectangle lose 65 pixels of height, so the
            // copied region and its target match and both leave out the strip.
            Rectangle void65StandardRect = this.container.Bounds;
            void65StandardRect.Height -= 65;
            Rectangle void65ScreenRect = UIEngine.UI_SCREEN_RECT;
            void65ScreenRect.Height -= 65;

            UIEngine.DrawTexture(GameEngine.ResolveTexture, void65ScreenRect, void65StandardRect, Color.White);
            UIEngine.End();
            this.screenshotRect = void65StandardRect;
            // Restores the back buffer as the render target so that later drawing goes to the
            // screen.
            device.SetRenderTarget(0, null);
            this.questionMarkRect = questionMarkRect;
            this.unavailableItemRect = unavailableItemRect;
            // Passing Rectangle.Empty turns the matching highlight off.
            this.showQuestionMark = questionMarkRect != Rectangle.Empty;
            this.showUnavailableItem = unavailableItemRect != Rectangle.Empty;

        }

        public override void Uninitialize()
        {
            // The render target belongs to this screen and is freed here.
            this.renderTarget.Dispose();
            base.Uninitialize();
        }

        //###
        //# Overrides
        //###
        public sealed override void DiscreteInputPressed(Inputs.InputType type, Inputs.InputSource source)
        {
            // For example, on page 3 the check 3+1 < 4 is false, so the screen exits; starting
            // from page 0, the fourth press closes it.
            if (this.CurrPage + 1 < TUTORIAL_PAGES)
            {
                this.CurrPage++;
            }
            else
            {
                this.ExitScreen();
            }
        }

        public sealed override void Draw()
        {
            // first draw a copy of the last frame
            UIEngine.Begin(SpriteBlendMode.None);
            // The screenshot is drawn opaque first. The blended pass below fades it and draws the
            // page on top.
            UIEngine.DrawTexture(this.renderTarget.GetTexture(), this.screenshotRect, Color.White);
            UIEngine.End();

            // now go on to draw the actual tutorial
            UIEngine.Begin(SpriteBlendMode.AlphaBlend);
            UIEngine.FadeBackBufferToBlack(90);

            if (this.CurrPage == 2) // 2 hard coded for unavailable item page
            {
                // The highlights are drawn after the fade and before the page image, inside the
                // same blended pass.
                if (this.showQuestionMark)
                {
                    UIEngine.DrawTexture(this.questionMark, this.questionMarkRect, Color.White);
                }
                if (showUnavailableItem)
                {
                    // draw a semi-transparent rect over the unavailabe item
                    UIEngine.DrawSolidColor(this.unavailableItemRect, Alnetix.UI.Controls.InventoryViewer.DISABLED_CELL_BACKGROUND_COLOR);
                }
            }
            // The page image covers the whole container.
            UIEngine.DrawTexture(this.mTutorialImage, this.container.Bounds, Color.White);
            UIEngine.End();
        }
    }
}
