using System;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Alnetix.Graphics;
using Alnetix.World;
using Alnetix.World.Particles;

namespace Alnetix.UI.Controls
{
    /// <summary>
    /// A pie menu of 8 save slots around a center back icon.
    /// </summary>
    internal class SaveSlotSelector : Control
    {
        struct SlotInfo
        {
            internal bool HasSavedGame;
            internal float Rotation;
            internal float IconRotation;
            internal AlnetixUtil.ConfigType ConfigType;
            internal Color SliceColor;
            internal Color ActiveSliceColor;
            internal Color SelectedSliceColor;
            internal Texture2D SliceIcon;
        }

        public delegate void SlotSelectedEventHandler(SaveSlotSelector sender, int slot);
        public event SlotSelectedEventHandler SlotSelected;
        public event SlotSelectedEventHandler SlotHovered;

        public static readonly Color EmptySliceColor = new Color (60, 60, 60, 50);
        public static readonly Color ActiveEmptySliceColor = new Color (160,160,160,160); 
        public static readonly Color SelectedEmptySliceColor = new Color (160,160,160,255);

        /// <summary>
        /// Squared radius compared against LengthSquared, so no square root is taken: (150/2)² =
        /// 75² = 5625, a 75-pixel centre.
        /// </summary>
        private const int CENTER_RADIUS = 150 * 150 / 4;
        /// <summary>
        /// Same scheme for the outer edge: (312/2)² = 156² = 24336, so slices span 75 to 156 pixels
        /// from the centre.
        /// </summary>
        private const int OUTER_RADIUS = 312 * 312 / 4;

        private Texture2D sliceTexture;
        private Texture2D sliceActiveTexture;
        private Texture2D backIconOff,backIconOn;
        private SlotInfo [] slots;

        private Vector2 rotationOrigin, menuCenter;
        private Vector2 iconRotationOrigin = new Vector2 (-85,-85);
        private Vector2 centerIconOrigin;

        private int activeSlice = -1;
        private int selectedSlice = -1;
        private bool shouldSelect = true;
        private bool mouseIsInCenter;
        private bool mouseIsOutsidePieMenu;

        // We are going to use Character Core particles to display the core of the selected character
        // scaled up 3 times
        private DynamicParticlesManager particlesManager;
        private Alnetix.World.GameObjects.ControllerCore controllerCore;

        // Simply use this instead of calculating it over and over again.
        private Matrix viewProjection;

        public SaveSlotSelector (float x, float y, float w, float h)
            : base (x,y,w,h)
        {
            sliceTexture = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\UI\Controls\PieMenu\SliceOff");
            sliceActiveTexture = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\UI\Controls\PieMenu\SliceOn");
            backIconOff = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\UI\Controls\PieMenu\BackIconOff");
            backIconOn = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\UI\Controls\PieMenu\BackIconOn");
            centerIconOrigin = new Vector2(backIconOff.Width / 2, backIconOff.Height / 2);

            slots = new SlotInfo[8];
            for (int i = 0; i < 8; i++)
            {
                SlotInfo c = new SlotInfo();

                c.HasSavedGame = Persistence.SavedGame.Exists(i);
                if (c.HasSavedGame)
                {
                    Persistence.SavedGame save = Persistence.SavedGame.Load(i);
                    c.ConfigType = save.EquippedCore;
                    c.ActiveSliceColor = new Color (ColorMap.GetModelColor (save.EquippedCore), (byte)150);
                    c.SelectedSliceColor = new Color (ColorMap.GetModelColor (save.EquippedCore), (byte)255);
                    c.SliceColor = new Color(ColorMap.GetModelColor(save.EquippedCore), (byte)75);
                    c.SliceIcon = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\UI\Controls\PieMenu\Icons\" + save.EquippedCore + @"\" + i);
                }
                else
                {
                    c.ActiveSliceColor = ActiveEmptySliceColor;
                    c.SelectedSliceColor = SelectedEmptySliceColor;
                    c.SliceColor = EmptySliceColor;
                }

                // Slice i is turned i * 45 degrees about its corner, so the eight slices tile the
                // full circle.
                c.Rotation = i * MathHelper.PiOver4; // local
                // Icons are turned two slices behind their slice: slot 0 gets 270 degrees, slot 2
                // gets 0, slot 7 gets 225.
                c.IconRotation = ((i + 6) % 8) * MathHelper.PiOver4; // local

                slots[i] = c;
            }

            // Slices pivot on their bottom-left corner, which is drawn at menuCenter.
            rotationOrigin = new Vector2(0, sliceTexture.Height);
            OnSizeChanged();

            // just for safety of null
            SlotHovered += this.Refresh_CoreParticles;

            // Need to call this to recalculate view projection of particle effect.
            RecalculateControl();

            // A default manager exists from the start so Update, Draw and Dispose have one before
            // any slice is hovered.
            particlesManager = ParticlesEngine.CreateDynamicParticlesManager(DynamicParticleType.SimpleLerp);
        }

        protected sealed override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                // controllerCore is null whenever no saved slot is hovered, hence the check below.
                particlesManager.Dispose();
                if (controllerCore != null)
                {
                    controllerCore.Dispose();
                }
            }

            // precaution for memory management
            particlesManager = null;
            controllerCore = null;

            sliceTexture = null;
            sliceActiveTexture = null;
            backIconOff = null;
            backIconOn = null;

            // Dropping the handlers also removes the self-subscription to SlotHovered.
            SlotSelected = null;
            SlotHovered = null;

            base.Dispose(isDisposing);
        }

        public sealed override void Update(GameTime gameTime)
        {
            // Particles keep updating every frame, even while none are drawn.
            particlesManager.Update();

            base.Update(gameTime);
        }

        public sealed override void Draw()
        {
            for (int i = 0; i < 8; i++)
            {
                // SlotInfo is a struct, so this is a copy; changes to it would not reach the
                // array.
                SlotInfo slot = slots[i];

                // The transparency for the selected slice is confusing.
                // Simple enough -- 
                // - selectedSlice is the highlight one.
                // - activeSlice is the hover one. It should be immediately changed to selectedSlice when mouse hover off.,
                // - shouldSelect is there because sometimes we may not want to select another slice
                UIEngine.DrawTexture(
                    i == this.selectedSlice || i == this.activeSlice ? sliceActiveTexture : sliceTexture,
                    menuCenter,
                    i == this.selectedSlice && this.shouldSelect ?
                    // If this is the selected slice (i means we're actually drawing it)
                    // We check if it should draw non-transparent
                        slot.SelectedSliceColor :
                    // Next, we check if it's the selected slice, but we're not selecting because of ShouldSelect being false
                        i == this.selectedSlice && !this.shouldSelect ?
                        // Means it's the selected slice. Draw it dimmed
                            new Color (slots[this.selectedSlice].SelectedSliceColor, (byte) 50) :
                        // Means it's the active (hovered) slice
                            i == this.activeSlice ? slot.ActiveSliceColor :
                    // Finally, it must be a non-active slice. The only color left to draw it in is... darker value
                        slot.SliceColor,
                    slot.Rotation,
                    rotationOrigin,
                    0.5F);

                // Empty slots never load an icon, so SliceIcon stays null for them.
                if (slot.SliceIcon != null)
                {
                    UIEngine.DrawTexture(
                    slot.SliceIcon,
                    menuCenter,
                    Color.White,
                    slot.IconRotation,
                    iconRotationOrigin,
                    .6f);
                }
            }

            // The particle effect doesn't render in the sprite batch,
            // so the batch is ended around it.
            if (activeSlice > -1)
            {
                // The sprite batch must be ended before the particle effect begins and reopened
                // afterwards, or the back icon drawn below has no batch.
                UIEngine.End();

                // viewProjection comes from RecalculateControl and places the particles over the
                // menu centre.
                EffectsFactory.ParticleEffect.WorldViewProjection = viewProjection;
                ParticlesEngine.BeginDraw();
                ParticlesEngine.LoadDynamicVertexDeclaration();
                EffectsFactory.ParticleEffect.Begin();

                particlesManager.Draw(EffectsFactory.ParticleEffect);

                EffectsFactory.ParticleEffect.End();
                ParticlesEngine.EndDraw();

                UIEngine.Begin();
            }

            // Draw the center back icon on top
            if (!this.mouseIsInCenter)
            {
                // A hovered slot with a saved game shows its core particles in the centre, so the
                // back icon is hidden then.
                if (this.activeSlice == -1 || !slots[this.activeSlice].HasSavedGame)
                    UIEngine.DrawTexture(backIconOff,
                        menuCenter,
                        Color.White,
                        0f,
                        centerIconOrigin,
                        1F);
            }

            if (this.mouseIsInCenter)
            {
                UIEngine.DrawTexture(backIconOn,
                    menuCenter,
                    Color.White,
                    0f,
                    centerIconOrigin,
                    1F);
            }
        }

        protected sealed override void RecalculateControl()
        {
            base.RecalculateControl();

            // menuCenter is where the slices pivot, the icons turn and the mouse is measured from.
            this.menuCenter = this.Position + Offset + Size / 2;

            Camera cam = new Camera
            {
                Offset = new Vector3(0, 0, -45 * UIEngine.ViewportWidthF / 800)
            };

            cam.Update();

            Matrix all = cam.ViewProjection;
            // Applied after the projection, so this is a shift in device coordinates: with an
            // 800-pixel viewport, a centre at x 400 gives 0 and at x 600 gives 0.5. Only X is
            // shifted.
            Matrix trans = Matrix.CreateTranslation(new Vector3(menuCenter.X / UIEngine.ViewportWidthOverTwoF - 1f, 0.0f, 0.0f));

            viewProjection = all * trans;
        }

        /// <summary>
        /// Rebuilds the preview for the hovered slot; slot -1 means the mouse left the slices or
        /// focus went back to no selection.
        /// </summary>
        void Refresh_CoreParticles (SaveSlotSelector sender, int slot)
        {
            // Discard the current core particles
            if (controllerCore != null)
            {
                // The old core is disposed before a new one replaces it, and on an empty slot it
                // is also set to null so it is not disposed again, and its particles are cleared.
                controllerCore.Dispose();
            }

            // If there isn't a char core there or it's a backward slice (-1)
            if (slot < 0 || !slots [slot].HasSavedGame)
            {
                controllerCore = null;
                particlesManager.Clear ();
                return;
            }
            // The third argument matches the threefold scale described at the field.
            controllerCore = new Alnetix.World.GameObjects.ControllerCore (null, slots [slot].ConfigType, 3f);

            // just call clear to be safe (even though it's going to be recleared upon entry)
            if (particlesManager != null)
            {
                particlesManager.Clear ();
            }

            // The manager takes its particle type from the first core particle, so CoreParticles
            // must not be empty.
            particlesManager = ParticlesEngine.CreateDynamicParticlesManager(controllerCore.CoreParticles[0].DynamicParticleType);

            foreach (CoreParticle p in controllerCore.CoreParticles)
            {
                particlesManager.Add(p);
            }
        }

        public sealed override bool MousePositionChanged(Vector2 currPos, Vector2 posDelta)
        {
            // While selection is off, hover state is frozen and the mouse is not tracked.
            if (!this.shouldSelect)
                return false;

            Vector2 relativeDelta = currPos - this.menuCenter;

            // Points between the two radii fall inside neither test; exactly on a radius counts as
            // inside the ring.
            this.mouseIsInCenter = relativeDelta.LengthSquared () < CENTER_RADIUS;
            this.mouseIsOutsidePieMenu = relativeDelta.LengthSquared () > OUTER_RADIUS;

            // If it is in the center, automatically consider the tracked slot to be null
            if (this.mouseIsInCenter || this.mouseIsOutsidePieMenu)
            {
                // just some precaution...
                if (this.activeSlice != -1 && this.SlotHovered != null)
                {
                    // Sending -1 lets listeners, including the particle preview, clear the hovered
                    // core; it is sent only once per exit.
                    this.SlotHovered (this, -1);
                }
                this.activeSlice = -1;
                return true;
            }

            int oldActiveSlice;
            // Skips a zero-length delta, which cannot be normalized.
            if (relativeDelta.X != 0 || relativeDelta.Y != 0)
            {
                // Capture the active slot change
                oldActiveSlice = this.activeSlice;

                relativeDelta.Normalize();
                // Degrees in (-180, 180], +360 keeps it positive, +67.5 rotates the boundaries
                // onto the slices. Mouse right: 67.5 gives slice 1; mouse above (negative Y): -90
                // becomes 337.5, slice 7; mouse below: 90 becomes 157.5, slice 3.
                float angle = (float)(Math.Atan2(relativeDelta.Y, relativeDelta.X) * 180 / Math.PI + 360 + 67.5f) % 360;                
                // Truncation then integer division; angle is below 360, so the result is 0 to 7.
                this.activeSlice = (int)angle / 45;

                // Listeners hear only real changes, not every mouse move within one slice.
                if (this.activeSlice != oldActiveSlice && SlotHovered != null)
                {
                    SlotHovered(this, this.activeSlice);
                }
            }
            return true;
        }

        public sealed override bool DiscreteInputPressed(Inputs.InputType type, Inputs.InputSource source)
        {
            if (type == Inputs.InputType.LEFT_BUTTON)
            {
                // A click outside the ring leaves selectedSlice unchanged.
                int oldSelectedSlice = this.selectedSlice;

                // Mouse inside the center region
                if (this.mouseIsInCenter)
                {
                    this.selectedSlice = AlnetixConstants.GoBackPieSlot;
                }
                else if (!this.mouseIsOutsidePieMenu)
                {
                    this.selectedSlice = this.activeSlice;
                }

                if (this.SlotSelected != null)
                {
                    // Reselecting the same slot fires nothing; -1 fires on every click.
                    if (this.selectedSlice == -1 ||
                        oldSelectedSlice != this.selectedSlice)
                    {
                        Sound.SoundEngine.Play(Alnetix.Sound.UISoundEffect.Click);
                        SlotSelected(this, this.selectedSlice);
                    }
                }
            }

            // The click is reported as handled wherever the mouse is.
            return true;
        }

        protected sealed override void OnHasFocusChanged()
        {
            if (!this.HasFocus)
            {
                // On losing focus the hover snaps back to the selection, and listeners are told so
                // the preview shows the selected core.
                if (this.activeSlice != this.selectedSlice && this.SlotHovered != null)
                {
                    this.SlotHovered(this, this.selectedSlice);
                }

                this.activeSlice = this.selectedSlice;
            }
        }

        public int ActiveSlice
        {
            get { return activeSlice; }
        }

        public int SelectedSlice
        {
            get { return selectedSlice; }
            // Setting this raises no events and refreshes no preview.
            set { selectedSlice = value; }
        }

        public bool ShouldSelect
        {
            get { return shouldSelect; }
            set { shouldSelect = value; }
        }
    }
}
