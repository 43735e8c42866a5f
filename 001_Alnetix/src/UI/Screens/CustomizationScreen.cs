/*
 * Runs the ship-customization screen, where the player drags molecules from the inventory or the
 * special-items strip onto the player model and sees the stat effect first. Each viewer raises
 * events that lead to four shared helpers: PartSelected, PartUnselected, PartRemoved and
 * PartCommitted. These helpers change the inventory and the player, then refresh the stat bars and
 * the health and attachment labels. A drag keeps its state in the drag fields. A drag-start
 * handler begins it, MousePositionChanged and Update move it, and a left-button release in
 * DiscreteInputReleased ends it. Initialize pauses world updates and Uninitialize resumes them.
 */
namespace Alnetix.UI.Screens
{
    using System.Collections.Generic;

    using Microsoft.Xna.Framework;

    using Alnetix.Sound;
    using Alnetix.UI.Controls;
    using Alnetix.World;
    using Alnetix.World.Clusters;
    using Alnetix.World.Controllers;
    using Alnetix.World.GameObjects;
    using Alnetix.World.Inventories;
    using AlnetixUtil;
    using Inputs;

    internal class CustomizationScreen : Screen
    {
        /// <summary>
        /// One bar per atom ConfigType, filled in Initialize. The stat helpers index it by every
        /// type that ConfigTypeHelper.ForEachAtom yields.
        /// </summary>
        private Dictionary<ConfigType, StatBar> statBars = 
            new Dictionary<ConfigType, StatBar>();
        private Button btnReturn;
        private PlayerModelViewer playerModel;
        private DetailedModelViewer detailedViewer;
        private CoreSelector coreSelector;
        private InventoryViewer inventoryViewer;
        private AtomsViewer atomsViewer;
        private Label lblAttachPointsRemaining;
        private Label lblHealth;
        private Button btnHelp;

        private SpecialItemsViewer specialItems;

        /// <summary>
        /// isDragging is true between a drag-start event and the left-button release. While it is
        /// true, Update moves dragModel and MousePositionChanged tracks dragWillPlace.
        /// </summary>
        private bool isDragging = false;
        /// <summary>
        /// Row and column of the inventory cell from the latest selected, removed or committed
        /// event.
        /// </summary>
        private Point dragModelCell = Point.Zero;
        /// <summary>
        /// True while the pointer is over the player model during a drag, so a release commits the
        /// dragged cluster.
        /// </summary>
        private bool dragWillPlace = false;
        /// <summary>
        /// Overlay control that follows the pointer during a drag. It is added to the container at
        /// drag start and deleted on release.
        /// </summary>
        private SimpleModelViewer dragModel = null;
        private Vector2 dragOriginalLocation = Vector2.Zero;
        /// <summary>
        /// Pointer position minus the dragged item's top-left at the moment of grabbing. It keeps
        /// the grab point under the cursor.
        /// </summary>
        private Point dragOffset = Point.Zero;
        /// <summary>
        /// Last pointer position from MousePositionChanged. The drag-start handlers read it to
        /// compute dragOffset.
        /// </summary>
        private Point mousePos;
        public sealed override void Initialize()
        {
            base.Initialize();

            // World simulation stays paused while this screen is open. Uninitialize clears the
            // flag.
            GameWorld.PauseUpdate = true;

            SoundEngine.Play(UISoundEffect.Click);

            // Background
            Label background = container.Add(new Label(0, 0, 800, 600));
            background.Image = AssetLoader.LoadTexture2D(GameEngine.ContentManager,
                "Textures\\UI\\Customization\\MenuOverlay");
            
            // Stat bars on side
            ControllerObject player = GameWorld.Player.PlayerObject;
            ConfigTypeHelper.ForEachAtom(delegate(ConfigType configType)
            {
                // Bars sit side by side, 9 pixels wide at an 11-pixel pitch. A type whose value is
                // 2 gets x = 708 + 22 = 730. Each bar starts at the player's current stat.
                statBars.Add(configType, container.Add(new StatBar(708 + 11 * (int)configType,
                    118, 9, 268, player.GetStat(configType), 15,
                    ColorMap.GetModelColor(configType))));
            });

            playerModel = container.Add(new PlayerModelViewer(405, 105, 300, 225));
            playerModel.ClusterSelected += playerModel_ClusterSelected;
            playerModel.ClusterClicked += playerModel_ClusterClicked;
            playerModel.ClusterUnselected += playerModel_ClusterUnselected;

            lblHealth = container.Add(new Label(405, 361, 300, 12));
            lblHealth.Font = AssetLoader.LoadSpriteFont(GameEngine.ContentManager,
                "Fonts\\AtomDescriptionFont");
            lblHealth.TextAlignment = ContentAlignment.TopCenter;
            // The labels are created before their text is set, because the update helpers write
            // into the fields.
            UpdateHealthRemaining();

            lblAttachPointsRemaining = container.Add(new Label(405, 373, 300, 12));
            lblAttachPointsRemaining.Font = AssetLoader.LoadSpriteFont(GameEngine.ContentManager,
                "Fonts\\AtomDescriptionFont");
            lblAttachPointsRemaining.TextAlignment = ContentAlignment.TopCenter;
            UpdateAttachPointsRemaining();

            Label lblDimensionEnergy = container.Add(new Label(405, 385, 300, 15,
                "Dimension Energy Collected: " +
                GameWorld.Dimension.ConsumedEnergy + "/" +
                GameWorld.Dimension.MaxRemainingEnergy));
            lblDimensionEnergy.Font = AssetLoader.LoadSpriteFont(GameEngine.ContentManager,
                "Fonts\\AtomDescriptionFont");
            lblDimensionEnergy.TextAlignment = ContentAlignment.TopCenter;

            inventoryViewer = container.Add(new InventoryViewer(62, 105, 326, 235));
            inventoryViewer.ClusterDragStart += inventoryViewer_ClusterDragStart;
            inventoryViewer.ClusterCommitted += inventoryViewer_ClusterCommitted;
            inventoryViewer.ClusterRemoved += inventoryViewer_ClusterRemoved;
            inventoryViewer.ClusterSelected += inventoryViewer_ClusterSelected;

            atomsViewer = container.Add(new AtomsViewer(58, 463, 329, 116));
            atomsViewer.AtomSelected += atomsViewer_AtomSelected;

            detailedViewer = container.Add(new DetailedModelViewer(59, 361, 325, 83));
            // The detail panel starts on inventory cell (0, 0).
            detailedViewer.SelectedItem = GameWorld.Player.Inventory.Get(0, 0);

            coreSelector = container.Add(new CoreSelector(440, 411, 341, 53));
            coreSelector.ProfileSelected += coreSelector_ProfileSelected;

            btnHelp = container.Add(new Button(420, 548, 170, 45, "Help"));
            btnHelp.Click += helpButton_Click;

            btnReturn = container.Add(new Button(619, 548, 170, 45, "Return"));
            btnReturn.TextAlignment = ContentAlignment.MiddleCenter;

            btnReturn.Click += btnReturn_Click;

            specialItems = container.Add(new SpecialItemsViewer(414, 473, 373, 73));

            specialItems.SpecialItemSelected += specialItems_SpecialItemSelected;
            specialItems.SpecialItemCommitted += specialItems_SpecialItemCommitted;
            specialItems.SpecialItemDragStart += specialItems_SpecialItemDragStart;
            specialItems.SpecialItemRemoved += specialItems_SpecialItemRemoved;

            // The special-items strip is shown only when the startup config has easter eggs
            // unlocked. Its handlers are wired either way.
            specialItems.Visible = VelraRix.Configs.StartupConfig.CurrentConfig.EasterEggsUnlocked;
        }

        private void UpdateHealthRemaining()
        {
            lblHealth.Text = "Health: " + 
                (int)GameWorld.Player.PlayerObject.Health + "/" + 
                (int)GameWorld.Player.PlayerObject.MaxHealth;
        }

        private void UpdateAttachPointsRemaining()
        {
            // The limit is 7 plus the number of inventory profiles. With 2 profiles the label
            // reads, for example, "Molecules Attached: 4/9".
            int max = 7 + GameWorld.Player.Inventory.Profiles.Count;
            lblAttachPointsRemaining.Text = "Molecules Attached: " +
                GameWorld.Player.PlayerObject.AtomClusterList.Count + 
                "/" + max;
        }

        public sealed override void Uninitialize()
        {
            // The pause flag is cleared before the base teardown runs.
            GameWorld.PauseUpdate = false;
            base.Uninitialize();
        }

        private void inventoryViewer_ClusterDragStart(ISimpleDrawable cluster,
            Rectangle bounds, int row, int col)
        {
            // The overlay is created at the item's on-screen bounds, so the drag appears to lift
            // the item from its slot.
            dragModel = container.Add(new SimpleModelViewer(
                bounds, cluster));
            dragOriginalLocation = dragModel.Position;
            dragOffset = new Point(mousePos.X - bounds.X, mousePos.Y - bounds.Y);

            // The chained assignment sets isDragging to true and sets both dragWillPlace and
            // playerModel.ShouldSelect to false. The drop starts as not placing, and the model
            // ignores hover selection during the drag.
            dragWillPlace = playerModel.ShouldSelect =
                !(isDragging = true);
        }

        private void inventoryViewer_ClusterSelected(ISimpleDrawable cluster,
            Rectangle bounds, int row, int col)
        {
            dragModelCell.X = row;
            dragModelCell.Y = col;

            // The bars preview an addition only when a cluster exists and the inventory can create
            // the currently selected cell. An empty cell or one that can't be created shows
            // Removing.
            PartSelected(cluster as AtomCluster, cluster != null && 
                GameWorld.Player.Inventory.CanCreate(
                inventoryViewer.SelectedCell.X, 
                inventoryViewer.SelectedCell.Y) ? 
                StatBar.StatBarState.Adding :
                StatBar.StatBarState.Removing);
        }

        private void inventoryViewer_ClusterRemoved(ISimpleDrawable cluster,
            Rectangle bounds, int row, int col)
        {
            dragModelCell.X = row;
            dragModelCell.Y = col;

            PartRemoved(cluster as AtomCluster);
        }

        private void inventoryViewer_ClusterCommitted(ISimpleDrawable cluster,
            Rectangle bounds, int row, int col)
        {
            dragModelCell.X = row;
            dragModelCell.Y = col;

            PartCommitted(cluster as AtomCluster);
        }

        private void atomsViewer_AtomSelected(int index, ISimpleDrawable atom)
        {
            // Picking an atom clears the inventory and special-item selections. The value -1 marks
            // "none", so only one viewer feeds the detail panel.
            inventoryViewer.SelectedCell = new Point(-1, -1);
            specialItems.SelectedItem = -1;

            detailedViewer.SelectedItem =
                GameWorld.Player.Inventory.GetAtomItem(index);
        }

        private void specialItems_SpecialItemSelected(ISimpleDrawable item,
            Rectangle bounds, int index)
        {
            inventoryViewer.SelectedCell = new Point(-1, -1);
            atomsViewer.SelectedAtom = -1;

            detailedViewer.SelectedItem =
                GameWorld.Player.Inventory.GetSpecialItem(index);
        }

        private void specialItems_SpecialItemRemoved(ISimpleDrawable item,
            Rectangle bounds, int index)
        {
            PartRemoved(item as AtomCluster);
        }

        private void specialItems_SpecialItemDragStart(ISimpleDrawable item,
            Rectangle bounds, int index)
        {
            // The order differs from the inventory drag start, but the flags end in the same
            // state: dragging, not placing, and model selection off.
            dragWillPlace = playerModel.ShouldSelect =
                !(isDragging = true);

            dragModel = container.Add(new SimpleModelViewer(
                bounds, item as AtomCluster));
            dragOriginalLocation = dragModel.Position;
            dragOffset = new Point(mousePos.X - bounds.X, mousePos.Y - bounds.Y);

        }

        private void specialItems_SpecialItemCommitted(ISimpleDrawable item,
            Rectangle bounds, int index)
        {
            PartCommitted(item as AtomCluster);
        }

        private void playerModel_ClusterUnselected(AtomCluster cluster)
        {
            PartUnselected(cluster);
        }

        private void playerModel_ClusterSelected(AtomCluster cluster)
        {
            PartSelected(cluster, StatBar.StatBarState.Removing);
        }

        private void playerModel_ClusterClicked(AtomCluster cluster)
        {
            PartRemoved(cluster);
        }

        private void coreSelector_ProfileSelected(Profile oldProfile,
            Profile newProfile)
        {
            // A profile change can change stats and the attachment count, so both are reread from
            // the player.
            UpdateStatBars(GameWorld.Player.PlayerObject);
            UpdateAttachPointsRemaining();
        }
        #region Stat Manipulation

        private void PartRemoved(AtomCluster cluster)
        {
            Player player = GameWorld.Player;

            // The cluster's config is detached from the player before the inventory breaks the
            // cluster.
            player.RemoveClusterConfig(cluster);
            player.Inventory.Break(cluster);

            // The player object is updated before the stat bars are reread from it.
            player.PlayerObject.Update();
            ConfigTypeHelper.ForEachAtom(delegate(ConfigType t)
            {
                // Any add or remove preview on the bars is cleared, so they show only the new stat
                // values.
                statBars[t].State = StatBar.StatBarState.Neither;
                statBars[t].AddRemoveStatValue = 0;
            });
            UpdateStatBars(player.PlayerObject);
            UpdateAttachPointsRemaining();
            UpdateHealthRemaining();
        }

        private void PartUnselected(AtomCluster cluster)
        {
            ConfigTypeHelper.ForEachAtom(delegate(ConfigType t)
            {
                statBars[t].State = StatBar.StatBarState.Neither;
                statBars[t].AddRemoveStatValue = 0;
            });
        }

        /// <summary>
        /// With a null cluster, all previews are cleared. Otherwise each bar shows the cluster's
        /// stat for its type in the given state, and the cluster's source viewer gets the
        /// selection. A special cluster selects its Col in the special strip. Any other cluster
        /// selects its Row and Col cell. The atom selection is always cleared.
        /// </summary>
        private void PartSelected(AtomCluster cluster, StatBar.StatBarState state)
        {
            if (cluster == null)
            {
                ConfigTypeHelper.ForEachAtom(delegate(ConfigType t)
                {
                    statBars[t].State = StatBar.StatBarState.Neither;
                    statBars[t].AddRemoveStatValue = 0;
                });
            }
            else
            {
                ConfigTypeHelper.ForEachAtom(delegate(ConfigType t)
                {
                    statBars[t].State = state;
                    statBars[t].AddRemoveStatValue = cluster.Stats[t];
                });
                // For a special cluster, the inventory cell selection is set to (-1, -1), so the
                // detail panel shows the special item.
                if (cluster.ClusterConfig.IsSpecial)
                {
                    inventoryViewer.SelectedCell = new Point(-1, -1);
                    specialItems.SelectedItem = cluster.ClusterConfig.Col;

                    detailedViewer.SelectedItem =
                        GameWorld.Player.Inventory.GetSpecialItem(
                        specialItems.SelectedItem);
                }
                else
                {
                    inventoryViewer.SelectedCell = new Point(cluster.ClusterConfig.Row,
                        cluster.ClusterConfig.Col);
                    specialItems.SelectedItem = -1;
                    detailedViewer.SelectedItem = inventoryViewer.SelectedItem;
                }
            }
            atomsViewer.SelectedAtom = -1;
        }

        private void PartCommitted(AtomCluster cluster)
        {
            // If the inventory can't create the cluster, the method returns early. Nothing is
            // bonded and the bar preview stays as it was.
            if (!GameWorld.Player.Inventory.TryCreate(cluster))
            {
                return;
            }

            Player player = GameWorld.Player;

            // Bonding happens only after TryCreate succeeds. The bars, attach count and health are
            // then refreshed.
            player.Inventory.Bond(cluster);

            ConfigTypeHelper.ForEachAtom(delegate(ConfigType t)
            {
                statBars[t].State = StatBar.StatBarState.Neither;
                statBars[t].AddRemoveStatValue = 0;
            });
            UpdateStatBars(player.PlayerObject);
            UpdateAttachPointsRemaining();
            UpdateHealthRemaining();
        }

        /// <summary>
        /// Sets each bar's value from the given controller's current stat. It leaves State and the
        /// preview value as they are.
        /// </summary>
        private void UpdateStatBars(ControllerObject controllerObject)
        {
            ConfigTypeHelper.ForEachAtom(delegate(ConfigType configType)
            {
                statBars[configType].StatValue = controllerObject.GetStat(configType);
            });
        }
        #endregion

        #region UIEngine Events
        public void btnReturn_Click(object sender, InputType type, InputSource source)
        {
            ExitScreen();
        }

        private void helpButton_Click(object sender, InputType type, InputSource source)
        {
            // Focus is taken off the help button before the tutorial screen is pushed.
            btnHelp.HasFocus = false;

            // The tutorial gets the screen bounds of inventory cells (6, 2) and (6, 6) only when
            // CanCreate or IsEnabled holds for them. Otherwise it gets Rectangle.Empty.
            bool hasDecayer = GameWorld.Player.Inventory.CanCreate(6, 2);
            bool startedAtomDecayer = GameWorld.Player.Inventory.IsEnabled(6, 6);

            UIEngine.AddScreen(new CustomizationTutorial(
                startedAtomDecayer ? inventoryViewer.GetItemBounds(6, 6) : Rectangle.Empty, 
                hasDecayer ? inventoryViewer.GetItemBounds(6, 2) : Rectangle.Empty));
        }

        public sealed override void MousePositionChanged(
            Vector2 currPos, Vector2 posDelta)
        {
            base.MousePositionChanged(currPos, posDelta);

            // The pointer position is stored even when not dragging, because a later drag start
            // reads it.
            mousePos = new Point((int)currPos.X, (int)currPos.Y);

            if (isDragging)
            {
                bool origWillPlace = dragWillPlace;

                // The hit test is inclusive on all four edges of the player model's bounds.
                dragWillPlace = mousePos.X >= playerModel.Bounds.Left &&
                    mousePos.X <= playerModel.Bounds.Right &&
                    mousePos.Y >= playerModel.Bounds.Top &&
                    mousePos.Y <= playerModel.Bounds.Bottom;

                // Bars change only when the pointer crosses the model's edge. Entering previews an
                // Adding state and leaving clears it, so no work is repeated on every move.
                if (origWillPlace != dragWillPlace)
                {
                    if (dragWillPlace)
                    {
                        PartSelected(dragModel.GameObject as AtomCluster,
                            StatBar.StatBarState.Adding);
                    }
                    else
                    {
                        PartUnselected(dragModel.GameObject as AtomCluster);
                    }
                }
            }
        }

        public sealed override void DiscreteInputPressed(
            InputType type, InputSource source)
        {
            if (type == InputType.PAUSE_MENU)
            {
                SoundEngine.Play(UISoundEffect.Click);
                ExitScreen();
            }
            else if (type == InputType.PAUSE_MENU)
            {
                UIEngine.AddScreen(new PauseMenu());
            }

            base.DiscreteInputPressed(type, source);
        }

        public sealed override void DiscreteInputReleased(
            InputType type, InputSource source)
        {
            if (type == InputType.PAUSE_MENU)
            {
                SoundEngine.Play(UISoundEffect.Click);

                ExitScreen();
            }
            else if (source == InputSource.MOUSE && type == InputType.LEFT_BUTTON && isDragging)
            {
                // The overlay is moved back to its start position before it is deleted.
                dragModel.Position = dragOriginalLocation;
                if (dragWillPlace)
                {
                    PartCommitted(dragModel.GameObject as AtomCluster);
                }
                else
                {
                    PartUnselected(dragModel.GameObject as AtomCluster);
                }
                // The overlay is deleted and the reference set to null, so the next drag start
                // creates a fresh one.
                container.Delete(dragModel);
                dragModel = null;
                // The release is also passed straight to both source viewers.
                inventoryViewer.DiscreteInputReleased(type, source);
                specialItems.DiscreteInputReleased(type, source);

                // The chained assignment sets isDragging to false and turns the player model's
                // hover selection back on.
                playerModel.ShouldSelect = !(isDragging = false);
            }

            base.DiscreteInputReleased(type, source);
        }

        public sealed override void Update(GameTime gameTime,
            bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (isDragging)
            {
                // While dragging, the overlay keeps the grab offset. With an offset of (20, 10)
                // and the mouse at (300, 200), it is drawn at (280, 190).
                dragModel.Position = new Vector2(mousePos.X - dragOffset.X,
                    mousePos.Y - dragOffset.Y);
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
        #endregion
    }
}
