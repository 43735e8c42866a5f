using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using AlnetixUtil;
using Alnetix.World.Controllers;
using Alnetix.World.Inventories;
using Alnetix.Sound;
using Alnetix.World;

namespace Alnetix.UI.Controls
{
    /// <summary>
    /// A control that displays a pie menu and tracks mouse movements to allow for selecting among its slices.
    /// </summary>
    class PieMenu : Control
    {
        /// <summary>
        /// Determines how the smooth the relative pos of the mouse is clamped to the size of the pie menu.
        /// </summary>
        private const int SMOOTHNESS = 50;

        /// <summary>
        /// The amount of movement that must occur before the menu attempts to update the user selected slice.
        /// </summary>
        private const int INITIAL_DEADZONE = 64;

        private Texture2D sliceTexture;
        private Texture2D sliceActiveTexture;
        private Texture2D centerIconTexture;
        private Texture2D centerArrowTexture;
        private Texture2D[] sliceIcons;

        private Color[] sliceColors;
        private Color[] activeSliceColors;

        private float[] rotations;
        private Vector2 rotationOrigin;

        private float[] iconRotations;

        private Vector2 menuCenter;
        private Vector2 centerIconOrigin;

        private Vector2 iconRotationOrigin;

        /// <summary>
        /// -1 means no slice picked since the menu was shown, and -2 is set when focus is lost.
        /// Both fail the "&gt; -1" checks in Draw, OnVisibleChanged and ActiveSliceColor.
        /// </summary>
        private int activeSlice = -1;
        private float centerRotation;
        /// <summary>
        /// Accumulated mouse direction. It stays zero until the first move past the deadzone, and
        /// after each accepted move it is rescaled to length SMOOTHNESS.
        /// </summary>
        private Vector2 clampedPos = Vector2.Zero;

        /// <summary>
        /// Initializes a new pie menu to the specified postion and size. This menu cannot be moved or resized arbitrarily
        /// as the resize event triggers a readjustment of all of the UI elements which maintain the ratio of the optimal resolution.
        /// </summary>
        /// <param name="x">The initial x position of the menu.</param>
        /// <param name="y">The initial y position of the menu.</param>
        /// <param name="w">The initial width of the menu.</param>
        /// <param name="h">The initial height of the menu.</param>
        public PieMenu(float x, float y, float w, float h) : base(x, y, w, h)
        {
            // A negative origin pushes each icon away from menuCenter before rotation, so the icon
            // sits out on its slice rather than on the center.
            iconRotationOrigin = new Vector2(-85, -85);

            sliceTexture = AssetLoader.LoadTexture2D(GameEngine.ContentManager, "Textures\\UI\\Controls\\PieMenu\\SliceOff");
            sliceActiveTexture = AssetLoader.LoadTexture2D(GameEngine.ContentManager, "Textures\\UI\\Controls\\PieMenu\\SliceOn");
            centerIconTexture = AssetLoader.LoadTexture2D(GameEngine.ContentManager, "Textures\\UI\\Controls\\PieMenu\\MenuCenter");
            // centerArrowTexture is drawn with this origin too, so it only pivots on its middle if
            // it is the same size as the center icon.
            centerIconOrigin = new Vector2(centerIconTexture.Width / 2, centerIconTexture.Height / 2);
            centerArrowTexture = AssetLoader.LoadTexture2D(GameEngine.ContentManager, "Textures\\UI\\Controls\\PieMenu\\CenterArrow");

            // Eight slices, one per ConfigType value: slice i shows the profile whose ConfigType
            // casts to i.
            rotations = new float[8];
            iconRotations = new float[8];
            sliceColors = new Color[8];
            activeSliceColors = new Color[8];
            sliceIcons = new Texture2D[8];

            Player player = GameWorld.Player;
            //Initialize slice rotations, icons and colors.
            for (int i = 0; i < 8; ++i)
            {
                // Each slice covers 45 degrees, so slice 3 is turned 135 degrees.
                rotations[i] = i * MathHelper.PiOver4;
                // This is the slice angle less a quarter turn, wrapped: i = 0 gives 6 * PiOver4
                // (270 degrees), and i = 2 gives 0.
                iconRotations[i] = ((i + 6) % 8) * MathHelper.PiOver4;
            }

            RecalculateVisibleCores();

            // Slices pivot about their bottom-left corner, which is placed at menuCenter.
            rotationOrigin = new Vector2(0f, sliceTexture.Height);

            player.ProfileObtained += new ProfileUpdatedEventHandler(player_ProfileObtained);

            OnSizeChanged();
        }

        private void player_ProfileObtained(Profile profile)
        {
            RecalculateVisibleCores();
        }

        /// <summary>
        /// Updates the colors and icons of every slice depending on whether the player owns a profile of that core type.
        /// </summary>
        private void RecalculateVisibleCores()
        {
            Player player = GameWorld.Player;
            for (int i = 0; i < 8; ++i)
            {
                // Only the first profile of a core type is used. A slice with no match stays grey
                // with a null icon, and a null icon makes the slice unselectable on close.
                Profile profile = player.Inventory.Profiles.Find(p => (int)p.ControllerCore.ConfigType == i);
                if (profile != null)
                {
                    // Idle slices use alpha 75, and the hovered slice uses alpha 210.
                    sliceColors[i] = new Color(ColorMap.GetModelColor((ConfigType)i), (byte)75);
                    activeSliceColors[i] = new Color(ColorMap.GetModelColor((ConfigType)i), (byte)210);
                    sliceIcons[i] = AssetLoader.LoadTexture2D(GameEngine.ContentManager, "Textures\\UI\\Controls\\PieMenu\\Icons\\" + (ConfigType)i + "\\" + i);
                }
                else
                {
                    // Unowned slices use the same grey for both states, so hovering them only
                    // swaps the slice texture.
                    sliceColors[i] = activeSliceColors[i] = new Color(Color.Gray, (byte)75);
                    sliceIcons[i] = null;
                }
            }
        }

        protected sealed override void Dispose(bool isDisposing)
        {
            sliceTexture = null;
            sliceActiveTexture = null;
            centerIconTexture = null;
            centerArrowTexture = null;
            sliceIcons = null;
            sliceColors = null;
            activeSliceColors = null;
            rotations = null;
            iconRotations = null;

            base.Dispose(isDisposing);
        }

        public sealed override void Draw()
        {
            for (int i = 0; i < 8; ++i)
            {
                UIEngine.DrawTexture(i == activeSlice ? sliceActiveTexture : sliceTexture, menuCenter, i == activeSlice ? activeSliceColors[i] : sliceColors[i], rotations[i], rotationOrigin, 0.5f);
                if (sliceIcons[i] != null)
                {
                    UIEngine.DrawTexture(sliceIcons[i], menuCenter, Color.White, iconRotations[i], iconRotationOrigin, 0.6f);
                }
            }

            UIEngine.DrawTexture(centerIconTexture, menuCenter, Color.White, 0, centerIconOrigin, 1f);
            // The arrow shows only after a mouse move has picked a slice. It stays hidden for both
            // -1 and -2.
            if (activeSlice > -1)
            {
                UIEngine.DrawTexture(centerArrowTexture, menuCenter, Color.White, centerRotation, centerIconOrigin, 1f);
            }
        }

        protected sealed override void RecalculateControl()
        {
            base.RecalculateControl();
            menuCenter = Position + Offset + (Size / 2f);
        }

        public sealed override bool MousePositionChanged(Vector2 currPos, Vector2 posDelta)
        {
            //If the movement is less than the initial deadzone, ignore it. 
            if (posDelta.LengthSquared() < INITIAL_DEADZONE && clampedPos.LengthSquared() == 0)
            {
                // The squared length is compared, so 64 means moves shorter than 8 pixels. This
                // applies only while clampedPos is still zero after the menu is shown.
                return true;
            }

            clampedPos.X += posDelta.X;
            // Screen Y grows downward, so Y is flipped to make Atan2 measure angles
            // counterclockwise.
            clampedPos.Y -= posDelta.Y;

            // Normalizing a zero vector would give NaN components.
            if (clampedPos.X != 0 || clampedPos.Y != 0)
            {
                clampedPos.Normalize();

                centerRotation = (float)Math.Atan2(clampedPos.Y, clampedPos.X);
                // Degrees are made positive and shifted by 67.5. Pointing right (0) gives 67.5,
                // which is slice 1. Up (90) gives 157.5, slice 3. Down (-90) gives 337.5, slice 7.
                float angle = (((centerRotation * 180 / MathHelper.Pi) + 360) + 67.5f) % 360;
                // The cast binds to angle first, and angle is below 360, so the result is always 0
                // to 7.
                activeSlice = (int)angle / 45;

                // Keeping the length at 50 damps later moves: a 50-pixel move at a right angle
                // turns the direction only 45 degrees.
                clampedPos *= SMOOTHNESS;
            }

            return true;
        }

        protected sealed override void OnHasFocusChanged()
        {
            if (!HasFocus)
            {
                activeSlice = -2; //This value is intentionally out of bounds as to not play an unneeded SFX.
            }
        }

        protected sealed override void OnVisibleChanged()
        {
            if (Visible)
            {
                // Zeroing clampedPos re-arms the deadzone, and -1 makes sure no slice is
                // preselected on open.
                clampedPos = Vector2.Zero;
                activeSlice = -1;
            }
            else
            {
                // The sound plays only when the menu closes on an owned slice. The -1 and -2
                // values are also kept out of the array index.
                if (activeSlice > -1 && sliceIcons[activeSlice] != null)
                {
                    SoundEngine.Play(UISoundEffect.ProfileSelected);
                }
            }
        }

        /// <summary>
        /// The slice that is currently active. If -1, then the menu is not active. 
        /// </summary>
        public int ActiveSlice
        {
            get { return activeSlice; }
        }

        /// <summary>
        /// The color of the active slice in this pie menu. If no slices are active, then Color.TransparentBlack is returned.
        /// </summary>
        public Color ActiveSliceColor
        {
            get 
            {
                // This covers both -1 and -2.
                if (activeSlice <= -1)
                {
                    return Color.TransparentBlack; 
                }

                // This is the idle color with alpha 75, not the active color.
                return sliceColors[activeSlice];
            }
        }
    }
}
