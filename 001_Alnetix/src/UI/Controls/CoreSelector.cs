using System.Collections.Generic;
using Inputs;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using AlnetixUtil;
using Alnetix.World.GameObjects;
using Alnetix.Sound;
using Alnetix.Graphics;
using Alnetix.World.Particles;
using Alnetix.World;
using Alnetix.World.Inventories;

namespace Alnetix.UI.Controls
{
    /// <summary>
    /// A Core selector button
    /// Contain Controller, Cluster and Modifier slots
    /// </summary>
    class CoreSelector : Control
    {
        internal delegate void ProfileSelectedEventHandler(Profile oldProfile, Profile newProfile);
        public event ProfileSelectedEventHandler ProfileSelected;

        #region Data
        /// <summary>
        /// -1 means no slot is under the cursor. It is also reset when focus is lost.
        /// </summary>
        int selectedProfile = -1;
        #endregion

        #region Properties
        // Used for rendering the ControllerCore
        #region CoreRenders
        // Cameras
        Camera[] cameras;
        Profile[] profiles;
        DynamicParticlesManager[] particleManagers;
        #endregion
        // Used for drawing which core is selected by the mouse cursor
        #region CoreSelection
        float selectionWidth;
        Rectangle selectionLeft;
        Rectangle selectionRight;
        Rectangle selectionTop;
        Rectangle selectionBottom;
        #endregion
        #endregion

        #region Methods
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="x">Left position of the control</param>
        /// <param name="y">Top position of the control</param>
        /// <param name="w">Width of the control</param>
        /// <param name="h">Height of the control</param>
        public CoreSelector(float x, float y, float w, float h) : base(x, y, w, h) 
        {
            Inventory inventory = GameWorld.Player.Inventory;
            List<Profile> profileList = inventory.Profiles;

            // Eight slots, one per ConfigType value 0 to 7, cast directly below.
            // ConfigType.Special must fall in that range as well.
            cameras = new Camera[ConfigTypeHelper.NumTypes];
            profiles = new Profile[ConfigTypeHelper.NumTypes];
            particleManagers = new DynamicParticlesManager[ConfigTypeHelper.NumTypes];

            // Used when the current active profile is trying to show itself
            Profile defaultCore = profileList.Find(delegate(Profile profile)
            {
                return profile.ControllerCore.ConfigType == AlnetixUtil.ConfigType.Special;
            });

            for (int i = 0; i < ConfigTypeHelper.NumTypes; i ++)
            {
                // The whole list is scanned for every slot. If two profiles share a type, the
                // later one takes the slot and the earlier particles manager is cleared.
                profileList.ForEach(delegate(Profile profile)
                {
                    if (profile.ControllerCore.ConfigType == (AlnetixUtil.ConfigType)i)
                    {
                        // The active profile's own slot shows the default core instead.
                        if (profile == inventory.ActiveProfile)
                        {
                            profiles[i] = defaultCore;
                        }
                        else
                        {
                            profiles[i] = profile;
                        }

                        cameras[i] = new Camera();
                            
                        RefreshParticlesManager(i, profiles[i].ControllerCore);
                    }
                });
            }
          
            RecalculateControl();
        }


        #region Base Methods
        /// <summary>
        /// Disposal
        /// </summary>
        protected override sealed void Dispose(bool isDisposing)
        {
            ProfileSelected = null;

            cameras = null;
            profiles = null;

            // Slots without a profile never get a manager.
            foreach (DynamicParticlesManager dpManager in particleManagers)
            {
                if (dpManager != null)
                {
                    dpManager.Clear();
                }
            }
            particleManagers = null;

            base.Dispose(isDisposing);
        }

        /// <summary>
        /// Event invoked whenever a new profile is selected
        /// Pass in two profiles here, since the new profile is actually the one that should be displayed in the inventory
        /// While the oldProfile is the profile that should be displayed on the core render
        /// </summary>
        void OnProfileSelected(Profile oldProfile, Profile newProfile)
        {
            // Play sound
            SoundEngine.Play(UISoundEffect.ProfileSelected);

            if (ProfileSelected != null)
                ProfileSelected(oldProfile, newProfile);
        }

        /// <summary>
        /// Event for scene changes
        /// </summary>
        protected override sealed void OnHasFocusChanged()
        {
            if (HasFocus == false)
            {
                // Remove focus once changed
                selectedProfile= -1;
            }
        }

        /// <summary>
        /// Input updates
        /// </summary>
        public override sealed bool DiscreteInputPressed(InputType type, InputSource source)
        {
            // Uses mouse left to select the core
            if (source == InputSource.MOUSE && type == InputType.LEFT_BUTTON)
            {
                // A click with nothing under the cursor is still reported as handled.
                if (selectedProfile < 0 || profiles[selectedProfile] == null)
                {
                    return true; // Nothing found
                }

                // Switch the profile of the controller core and cluster core of current active index
                Profile newProfile = profiles[selectedProfile];
                Profile oldProfile = GameWorld.Player.SwitchCoreProfile(newProfile);
                ConfigType oldConfigType = oldProfile.ControllerCore.ConfigType;
                
                // If its default, just assign
                // Else, need to also switch the profile in the profile array
                if (oldConfigType == ConfigType.Special)
                {
                    // Default only gets assigned once, throughout the program will never be touched
                    profiles[selectedProfile] = oldProfile;
                }
                else
                {
                    profiles[selectedProfile] = profiles[(int)oldConfigType];
                    profiles[(int)oldConfigType] = oldProfile;
                    RefreshParticlesManager((int)oldConfigType, profiles[(int)oldConfigType].ControllerCore);
                }
                // Default will be set for the active
                profiles[(int)ConfigType.Special] = newProfile;

                RefreshParticlesManager(selectedProfile, profiles[selectedProfile].ControllerCore);
                RefreshParticlesManager((int)ConfigType.Special, profiles[(int)ConfigType.Special].ControllerCore);

                // Switch the profile of the selected index to the new profile and swap the core
                OnProfileSelected(oldProfile, newProfile);
            }

            return true;
        }

        /// <summary>
        /// Event for mouse position changes
        /// Gets the index name for current mouse position
        /// </summary>
        public override sealed bool MousePositionChanged(Vector2 currPos, Vector2 posDelta)
        {
            // Project onto a linear function that returns the index
            selectedProfile = (int)((currPos.X - Bounds.X) / selectionWidth);

            // Update the selection bound
            selectionTop.X = selectionBottom.X = selectionLeft.X 
                = Bounds.X + (int)(selectedProfile * selectionWidth);
            selectionRight.X = selectionLeft.X + (int)selectionWidth;

            return true;
        }

        /// <summary>
        /// Draw the ControllerCore using the draw method
        /// Since 3d rendering (or quads), we need to first end the UIEngine manager
        /// </summary>
        public override sealed void Draw()
        {
            // The UI batch must be ended before the 3D particle pass. It is begun again below
            // before the outline, and later controls rely on that.
            UIEngine.End();

            ParticleEffect particleEffect = EffectsFactory.ParticleEffect;
            particleEffect.SetRotations(0, 
                Matrix.CreateTranslation(GameWorld.Player.PlayerObject.Position));

            ParticlesEngine.BeginDraw();
            ParticlesEngine.LoadDynamicVertexDeclaration();
            particleEffect.Begin();

            Viewport viewport = GameEngine.Graphics.Viewport;
            // Only seven columns are drawn, matching the seven-way split in RecalculateControl, so
            // a profile in slot 7 is set up but never shown.
            for (int i = 0; i < 7; i ++)
            {
                if (profiles[i] != null)
                {
                    // Each camera's projection carries its own column shift, so one effect draws
                    // every slot in place.
                    particleEffect.WorldViewProjection = cameras[i].ViewProjection;
                    particleManagers[i].Draw(particleEffect);
                }
            }
            
            particleEffect.End();
            ParticlesEngine.EndDraw();

            UIEngine.Begin();

            if (selectedProfile > -1 && profiles[selectedProfile] != null)
            {
                // Selection outline
                UIEngine.DrawSolidColor(selectionLeft, Color.White);
                UIEngine.DrawSolidColor(selectionRight, Color.White);
                UIEngine.DrawSolidColor(selectionTop, Color.White);
                UIEngine.DrawSolidColor(selectionBottom, Color.White);
            }
        }

        /// <summary>
        /// Refreshes the entire CoreSelector Scene
        /// </summary>
        protected override sealed void RecalculateControl()
        {
            // Seven columns: one slot width in pixels.
            base.RecalculateControl();

            // Width
            selectionWidth = Size.X / 7f;
            // Offset in terms of actual distance
            float vectorOffset = 2f * selectionWidth / UIEngine.ViewportWidthF; 

            // Center
            Vector3 center = new Vector3((Bounds.X + Bounds.Width / 2f)
                / UIEngine.ViewportWidthOverTwoF - 1f,
                1f - (Bounds.Y + Bounds.Height / 2f)
                / UIEngine.ViewportHeightOverTwoF, 0f);

            for (int i = 0; i < ConfigTypeHelper.NumTypes; i ++)
            {
                // Only if the profile isn't null
                if(profiles[i] != null)
                {
                    // The viewing distance scales with viewport width and is -45 at 800 pixels
                    // wide.
                    cameras[i].Target = new Vector3(0, 0, -45 * UIEngine.ViewportWidthF / 800f) + GameWorld.Player.PlayerObject.Position;
                    // The translation comes after the projection, so it moves the image in device
                    // coordinates. Column 3 sits at the control centre and column 0 three columns
                    // to the left. The aspect is fixed at 4:3 whatever the viewport.
                    cameras[i].ProjectionTransform = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, 4f / 3f, 0.5f, 1000f) * Matrix.CreateTranslation((i - 3)* vectorOffset + center.X, center.Y, center.Z);
                    cameras[i].Offset = new Vector3(0, 0, -45);
                    cameras[i].Update();
                }
            }

            // Selection outline
            selectionLeft.Width = selectionRight.Width = 2;
            // The outline is 2 pixels thick. The full control height is used for the sides and one
            // column width for the top and bottom.
            selectionLeft.Height = selectionRight.Height = (int)Size.Y;
            selectionTop.Width = selectionBottom.Width = (int)selectionWidth;
            selectionTop.Height = selectionBottom.Height = 2;

            // Set y for left and right
            selectionBottom.Y = Bounds.Bottom - selectionBottom.Height;
            selectionTop.Y = selectionLeft.Y = selectionRight.Y = Bounds.Top;

        }
        #endregion

        /// <summary>
        /// Clears the old manager before replacing it. CoreParticles must not be empty, since its
        /// first entry sets the particle type for the whole manager.
        /// </summary>
        private void RefreshParticlesManager(int particleManagerIndex, ControllerCore core)
        {
            if (particleManagers[particleManagerIndex] != null)
            {
                particleManagers[particleManagerIndex].Clear();
            }

            // Create a ParticlesManager
            DynamicParticlesManager  particlesManager =
                ParticlesEngine.CreateDynamicParticlesManager(core.CoreParticles[0].DynamicParticleType);

            core.CoreParticles.ForEach(delegate(CoreParticle particle)
            {
                particlesManager.Add(particle);
            });
            particlesManager.Update();

            particleManagers[particleManagerIndex] = particlesManager;
        }
        #endregion
    }
}
