  /*
   * Loads all eight saved-game slots when the screen initializes, then builds a slot selector, a
   * title label and a stats panel that starts hidden. Hovering a slot goes through
   * saveSlotSelector_SlotHovered, which raises SlotHovered with that slot's saved game. For a slot
   * that holds a save, it also copies the dates, play time, difficulty and per-atom counts into
   * the panel's labels and shows the panel. Choosing a slot goes to the abstract
   * saveSlotSelector_SlotSelected, so each subclass decides what a selection does. The title label
   * gets no text here. The three label arrays are indexed by atom type and must hold a label at
   * every index the hover loop reads.
   */
  using System;
  using Microsoft.Xna.Framework;
  using Inputs;
  using Alnetix.UI.Controls;
  using Microsoft.Xna.Framework.Graphics;
  using Alnetix.Sound;

  namespace Alnetix.UI.Screens {
      /// <summary>
      /// The abstract base class of all screens that allow to select a profile (i.e. saved game slot).
      /// </summary>
      abstract class PickProfileScreen : Screen {
          #region Events

          /// <summary>
          /// Receives the saved game for the hovered slot, or null when the selector reports slot
          /// -1 or the slot holds no save.
          /// </summary>
          internal delegate void ProfileSelectHandler(Alnetix.Persistence.SavedGame selectedGame);

          /// <summary>
          /// Raised on every hover change before the stats panel is updated, including with null,
          /// so listeners can clear their own display too.
          /// </summary>
          public event ProfileSelectHandler SlotHovered;
          /// <summary>
          /// Subscribed to the selector's SlotSelected event in Initialize; the slot number indexes
          /// savedGames, whose entry may be null for an empty slot.
          /// </summary>
          public abstract void saveSlotSelector_SlotSelected(SaveSlotSelector sender, int slot);
          #endregion

          /// <summary>
          /// Indexed by slot number; Initialize fills entries 0 to 7 from
          /// Persistence.SavedGame.Load, and the hover handler treats a null entry as an empty
          /// slot.
          /// </summary>
          protected Persistence.SavedGame[] savedGames = new Persistence.SavedGame[8];
          /// <summary>
          /// Count labels for atoms collected; Initialize fills indices 0 to 6 in the order Attack,
          /// Agility, Speed, Gravity, Capacity, Defense, Stealth, matching the icon placed beside
          /// each.
          /// </summary>
          private Label[] lblAtomsCollected = new Label[AlnetixUtil.ConfigTypeHelper.NumAtoms];
          private Label[] lblEnemiesKilled = new Label[AlnetixUtil.ConfigTypeHelper.NumAtoms];
          /// <summary>
          /// Boss icons rather than text: the hover handler only toggles each one's visibility from
          /// the save's BossesKilled flag at the same index.
          /// </summary>
          private Label[] lblBossesKilled = new Label[AlnetixUtil.ConfigTypeHelper.NumAtoms];

          protected SaveSlotSelector saveSlotSelector;
          protected Label lblTitle;
          /// <summary>
          /// The stats panel; Initialize creates it hidden, and the hover handler shows it only
          /// while a slot holding a save is hovered.
          /// </summary>
          Container ctrStats;
          Label lblGameStarted, lblDifficulty, lblLastSaved, lblTotalPlayTime;
          SpriteFont font;

          public override void Initialize() {
              // Exposed to callers through Screen.BgmType; set before any controls are built.
              this.bgmType = BGMType.MainMenu;

              // One font shared by every stat caption and value label built below.
              font = AssetLoader.LoadSpriteFont(GameEngine.ContentManager, @"Fonts\AtomDescriptionFont");

              SoundEngine.Play(UISoundEffect.ScreenShown);

              // Every slot is loaded up front, before the selector exists, so the hover handler
              // only ever reads this array.
              for (int i = 0; i < 8; i++)
                  savedGames[i] = Persistence.SavedGame.Load(i);

              // Save slot selector
              this.saveSlotSelector = container.Add(new SaveSlotSelector(100, float.NegativeInfinity, 320, 320));
              // SlotSelected goes to the abstract handler that subclasses implement; SlotHovered
              // goes to the virtual handler below, and an override that skips the base call leaves
              // both the SlotHovered event and the stats panel unchanged.
              saveSlotSelector.SlotSelected += new SaveSlotSelector.SlotSelectedEventHandler(this.saveSlotSelector_SlotSelected);
              saveSlotSelector.SlotHovered += new SaveSlotSelector.SlotSelectedEventHandler(this.saveSlotSelector_SlotHovered);

              // Title
              this.lblTitle = container.Add(new Label(float.NegativeInfinity, 15, 300, 50));
              lblTitle.TextAlignment = ContentAlignment.MiddleCenter;

              // Reused name for the stats panel, which is placed 50 pixels right of the selector's
              // right edge and aligned to its top, so the selector must already be added and
              // sized.
              Container mainContainer;

              // Stats screen
              mainContainer = container.Add(new Container(saveSlotSelector.Bounds.Right + 50, saveSlotSelector.Bounds.Top, 240, 320));
              mainContainer.Offset = Vector2.Zero;
              this.ctrStats = mainContainer;
              // Stays hidden until the hover handler finds a populated slot.
              mainContainer.Visible = false;
              mainContainer.Style = ControlStyle.CreateFromFolder(@"Textures\UI\Dialogs");
              // A white tint with alpha 100 of 255 dims the dialog background texture.
              mainContainer.BackgroundTint = new Color(Color.White, (byte) 100);
              {
                  // Captions sit at x 0 and their value labels at x 65, in rows 15 pixels apart
                  // starting at y -5; the difficulty value starts at x 90 because its caption is
                  // 85 wide.
                  Label lbl;

                  // Labels for simple stats
                  lbl = mainContainer.Add(new Label(0, -5, 60, 20, "Started:"));
                  lbl.Font = font;
                  lbl = mainContainer.Add(new Label(0, 10, 60, 20, "Last Saved:"));
                  lbl.Font = font;
                  lbl = mainContainer.Add(new Label(0, 25, 60, 20, "Play Time:"));
                  lbl.Font = font;
                  lbl = mainContainer.Add(new Label(0, 40, 85, 20, "Difficulty Level:"));
                  lbl.Font = font;

                  // Values for simple stats
                  lbl = mainContainer.Add(new Label(65, -5, 95, 20));
                  // Value labels are kept in fields so the hover handler can rewrite their text;
                  // the caption labels are never referenced again.
                  lblGameStarted = lbl;
                  lbl.Font = font;
                  lbl = mainContainer.Add(new Label(65, 10, 95, 20));
                  lblLastSaved = lbl;
                  lbl.Font = font;
                  lbl = mainContainer.Add(new Label(65, 25, 95, 20));
                  lblTotalPlayTime = lbl;
                  lbl.Font = font;
                  lbl = mainContainer.Add(new Label(90, 40, 95, 20));
                  lblDifficulty = lbl;
                  lbl.Font = font;

                  // Atoms Collected
                  lbl = mainContainer.Add(new Label(0, 65, 120, 20, "Atoms Collected:"));
                  lbl.Font = font;
                  {
                      // Three-column grid in which each cell starts at a multiple of 65, with the
                      // icon label at the cell's x and the count label 28 pixels to its right.
                      // Rows are 22 pixels apart at y 85, 107 and 129, so for example the Speed
                      // count sits at 28 + 65 * 2 = 158, y 85, and Stealth fills the third row
                      // alone.
                      const float EACH_WIDTH = 65;

                      lbl = mainContainer.Add(new Label(0, 85, 60, 24));
                      lbl.Image = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\UI\SavedGameStats\Atoms\Attack");
                      lbl.ImageAlignment = ContentAlignment.MiddleLeft;
                      lbl = mainContainer.Add(new Label(0 + 28, 85, 60, 24));
                      // Index 0 here pairs with index 0 in the save's AtomsCollected array;
                      // enemies and bosses use the same index order.
                      lblAtomsCollected[0] = lbl;
                      lbl.Font = font;
                      lbl.TextAlignment = ContentAlignment.MiddleLeft;

                      lbl = mainContainer.Add(new Label(0 + EACH_WIDTH, 85, 60, 24));
                      lbl.Image = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\UI\SavedGameStats\Atoms\Agility");
                      lbl.ImageAlignment = ContentAlignment.MiddleLeft;
                      lbl = mainContainer.Add(new Label(0 + 28 + EACH_WIDTH, 85, 60, 24));
                      lblAtomsCollected[1] = lbl;
                      lbl.Font = font;
                      lbl.TextAlignment = ContentAlignment.MiddleLeft;

                      lbl = mainContainer.Add(new Label(0 + (EACH_WIDTH * 2), 85, 60, 24));
                      lbl.Image = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\UI\SavedGameStats\Atoms\Speed");
                      lbl.ImageAlignment = ContentAlignment.MiddleLeft;
                      lbl = mainContainer.Add(new Label(0 + 28 + (EACH_WIDTH * 2), 85, 60, 24));
                      lblAtomsCollected[2] = lbl;
                      lbl.Font = font;
                      lbl.TextAlignment = ContentAlignment.MiddleLeft;

                      lbl = mainContainer.Add(new Label(0, 107, 60, 24));
                      lbl.Image = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\UI\SavedGameStats\Atoms\Gravity");
                      lbl.ImageAlignment = ContentAlignment.MiddleLeft;
                      lbl = mainContainer.Add(new Label(0 + 28, 107, 60, 24));
                      lblAtomsCollected[3] = lbl;
                      lbl.Font = font;
                      lbl.TextAlignment = ContentAlignment.MiddleLeft;

                      lbl = mainContainer.Add(new Label(0 + EACH_WIDTH, 107, 60, 24));
                      lbl.Image = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\UI\SavedGameStats\Atoms\Capacity");
                      lbl.ImageAlignment = ContentAlignment.MiddleLeft;
                      lbl = mainContainer.Add(new Label(0 + 28 + EACH_WIDTH, 107, 60, 24));
                      lblAtomsCollected[4] = lbl;
                      lbl.Font = font;
                      lbl.TextAlignment = ContentAlignment.MiddleLeft;
                      lbl = mainContainer.Add(new Label(0 + (EACH_WIDTH * 2), 107, 60, 24));
                      lbl.Image = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\UI\SavedGameStats\Atoms\Defense");
                      lbl.ImageAlignment = ContentAlignment.MiddleLeft;
                      lbl = mainContainer.Add(new Label(0 + 28 + (EACH_WIDTH * 2), 107, 60, 24));
                      lblAtomsCollected[5] = lbl;
                      lbl.Font = font;
                      lbl.TextAlignment = ContentAlignment.MiddleLeft;

                      lbl = mainContainer.Add(new Label(0, 129, 60, 24));
                      lbl.Image = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\UI\SavedGameStats\Atoms\Stealth");
                      lbl.ImageAlignment = ContentAlignment.MiddleLeft;
                      lbl = mainContainer.Add(new Label(0 + 28, 129, 60, 24));
                      lblAtomsCollected[6] = lbl;
                      lbl.Font = font;
                      lbl.TextAlignment = ContentAlignment.MiddleLeft;
                  }

                  // Enemies Killed
                  lbl = mainContainer.Add(new Label(0, 154, 95, 20, "Enemies Killed:"));
                  lbl.Font = font;
                  {
                      // Same three-column grid as atoms collected, placed at rows y 174, 196 and
                      // 223.
                      const float EACH_WIDTH = 65;

                      lbl = mainContainer.Add(new Label(0, 174, 60, 24));
                      lbl.Image = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\UI\SavedGameStats\Enemies\Attack");
                      lbl.ImageAlignment = ContentAlignment.MiddleLeft;
                      lbl = mainContainer.Add(new Label(0 + 28, 174, 60, 24));
                      lblEnemiesKilled[0] = lbl;
                      lbl.Font = font;
                      lbl.TextAlignment = ContentAlignment.MiddleLeft;

                      lbl = mainContainer.Add(new Label(0 + EACH_WIDTH, 174, 60, 24));
                      lbl.Image = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\UI\SavedGameStats\Enemies\Agility");
                      lbl.ImageAlignment = ContentAlignment.MiddleLeft;
                      lbl = mainContainer.Add(new Label(0 + 28 + EACH_WIDTH, 174, 60, 24));
                      lblEnemiesKilled[1] = lbl;
                      lbl.Font = font;
                      lbl.TextAlignment = ContentAlignment.MiddleLeft;

                      lbl = mainContainer.Add(new Label(0 + (EACH_WIDTH * 2), 174, 60, 24));
                      lbl.Image = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\UI\SavedGameStats\Enemies\Speed");
                      lbl.ImageAlignment = ContentAlignment.MiddleLeft;
                      lbl = mainContainer.Add(new Label(0 + 28 + (EACH_WIDTH * 2), 174, 60, 24));
                      lblEnemiesKilled[2] = lbl;
                      lbl.Font = font;
                      lbl.TextAlignment = ContentAlignment.MiddleLeft;

                      lbl = mainContainer.Add(new Label(0, 196, 60, 24));
                      lbl.Image = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\UI\SavedGameStats\Enemies\Gravity");
                      lbl.ImageAlignment = ContentAlignment.MiddleLeft;
                      lbl = mainContainer.Add(new Label(0 + 28, 196, 60, 24));
                      lblEnemiesKilled[3] = lbl;
                      lbl.Font = font;
                      lbl.TextAlignment = ContentAlignment.MiddleLeft;

                      lbl = mainContainer.Add(new Label(0 + EACH_WIDTH, 196, 60, 24));
                      lbl.Image = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\UI\SavedGameStats\Enemies\Capacity");
                      lbl.ImageAlignment = ContentAlignment.MiddleLeft;
                      lbl = mainContainer.Add(new Label(0 + 28 + EACH_WIDTH, 196, 60, 24));
                      lblEnemiesKilled[4] = lbl;
                      lbl.Font = font;
                      lbl.TextAlignment = ContentAlignment.MiddleLeft;
                      lbl = mainContainer.Add(new Label(0 + (EACH_WIDTH * 2), 196, 60, 24));
                      lbl.Image = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\UI\SavedGameStats\Enemies\Defense");
                      lbl.ImageAlignment = ContentAlignment.MiddleLeft;
                      lbl = mainContainer.Add(new Label(0 + 28 + (EACH_WIDTH * 2), 196, 60, 24));
                      lblEnemiesKilled[5] = lbl;
                      lbl.Font = font;
                      lbl.TextAlignment = ContentAlignment.MiddleLeft;

                      lbl = mainContainer.Add(new Label(0, 223, 60, 24));
                      lbl.Image = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\UI\SavedGameStats\Enemies\Stealth");
                      lbl.ImageAlignment = ContentAlignment.MiddleLeft;
                      lbl = mainContainer.Add(new Label(0 + 28, 223, 60, 24));
                      lblEnemiesKilled[6] = lbl;
                      lbl.Font = font;
                      lbl.TextAlignment = ContentAlignment.MiddleLeft;
                  }

                  // Bosses Killed
                  lbl = mainContainer.Add(new Label(0, 243, 95, 20, "Bosses Killed:"));
                  lbl.Font = font;
                  {
                      // Bosses use a single row of seven icons 27 pixels apart (x 0 to 162) with
                      // no count labels, reusing the enemy icon textures.
                      const float EACH_WIDTH = 27;

                      lbl = mainContainer.Add(new Label(0, 263, 60, 24));
                      lblBossesKilled[0] = lbl;
                      // Every boss icon starts hidden; only a hover over a populated slot can show
                      // it.
                      lbl.Visible = false;
                      lbl.Image = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\UI\SavedGameStats\Enemies\Attack");

                      lbl = mainContainer.Add(new Label(0 + EACH_WIDTH, 263, 60, 24));
                      lblBossesKilled[1] = lbl;
                      lbl.Visible = false;
                      lbl.Image = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\UI\SavedGameStats\Enemies\Agility");

                      lbl = mainContainer.Add(new Label(0 + (EACH_WIDTH * 2), 263, 60, 24));
                      lblBossesKilled[2] = lbl;
                      lbl.Visible = false;
                      lbl.Image = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\UI\SavedGameStats\Enemies\Speed");

                      lbl = mainContainer.Add(new Label(0 + (EACH_WIDTH * 3), 263, 60, 24));
                      lblBossesKilled[3] = lbl;
                      lbl.Visible = false;
                      lbl.Image = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\UI\SavedGameStats\Enemies\Gravity");

                      lbl = mainContainer.Add(new Label(0 + (EACH_WIDTH * 4), 263, 60, 24));
                      lblBossesKilled[4] = lbl;
                      lbl.Visible = false;
                      lbl.Image = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\UI\SavedGameStats\Enemies\Capacity");

                      lbl = mainContainer.Add(new Label(0 + (EACH_WIDTH * 5), 263, 60, 24));
                      lblBossesKilled[5] = lbl;
                      lbl.Visible = false;
                      lbl.Image = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\UI\SavedGameStats\Enemies\Defense");

                      lbl = mainContainer.Add(new Label(0 + (EACH_WIDTH * 6), 263, 60, 24));
                      lblBossesKilled[6] = lbl;
                      lbl.Visible = false;
                      lbl.Image = AssetLoader.LoadTexture2D(GameEngine.ContentManager, @"Textures\UI\SavedGameStats\Enemies\Stealth");
                  }
              }
          }

          /// <summary>
          /// Virtual so subclasses can extend the hover behaviour; slot -1 means no slot is
          /// hovered.
          /// </summary>
          public virtual void saveSlotSelector_SlotHovered(SaveSlotSelector sender, int slot) {
              // The event is raised before the empty-slot check, so listeners also hear about slot
              // -1 and empty slots and receive null for both.
              if (SlotHovered != null)
                  SlotHovered(slot == -1 ? null : savedGames[slot]);

              // Hiding the panel is enough for empty slots: the labels keep the previous slot's
              // text but are not drawn.
              if (slot == -1 || savedGames[slot] == null) {
                  ctrStats.Visible = false;
                  return;
              }

              Persistence.SavedGame game = savedGames[slot];
              
              lblGameStarted.Text = game.GameStarted.ToString();
              lblLastSaved.Text = game.GameSaved.ToString();
              // TotalPlayTime is treated as milliseconds, and Hours, Minutes and Seconds are
              // components rather than totals, so 93,784,000 ms shows as 1d, 2h, 3m, 4s.
              TimeSpan ts = TimeSpan.FromMilliseconds(game.TotalPlayTime);
              lblTotalPlayTime.Text = ts.Days + "d, " + ts.Hours + "h, " + ts.Minutes + "m, " + ts.Seconds + "s";
              lblDifficulty.Text = game.DifficultyLevel.ToString();

              // Atom and enemies killed stats
              for (int i = 0; i < AlnetixUtil.ConfigTypeHelper.NumAtoms; i++) {
                  // Index i selects the same atom type in all three label arrays and in the save's
                  // AtomsCollected, EnemiesKilled and BossesKilled arrays.
                  lblAtomsCollected[i].Text = game.AtomsCollected[i].ToString();
                  lblEnemiesKilled[i].Text = game.EnemiesKilled[i].ToString();
                  lblBossesKilled[i].Visible = game.BossesKilled[i];
              }

              // Reached only for a slot holding a save, after every label has been filled.
              ctrStats.Visible = true;
          }

          void btnBack_Click(Button sender, InputType type, InputSource source) {
              ExitScreen();
          }

          /// <summary>
          /// Sealed, so every subclass shares this teardown: it drops the references to the labels,
          /// font and selector, then lets Screen dispose the control tree those controls were added
          /// to.
          /// </summary>
          public sealed override void Uninitialize() {
              this.lblAtomsCollected = null;
              this.lblEnemiesKilled = null;
              this.lblBossesKilled = null;
              this.lblTitle = null;
              this.font = null;
              this.saveSlotSelector = null;
              base.Uninitialize();
          }

          public override void DiscreteInputPressed(InputType type, Inputs.InputSource source) {
              // Pause-menu input leaves the screen but is still passed to the base, so the
              // controls also receive it.
              if (type == InputType.PAUSE_MENU)
                  ExitScreen();

              base.DiscreteInputPressed(type, source);
          }
      }
  }
