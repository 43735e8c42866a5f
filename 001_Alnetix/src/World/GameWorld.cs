/*
 * Holds the running game session as a single static instance and exposes its subsystems through
 * static accessors. Initialize builds the content manager, physics, particles, dimension, camera,
 * AI, the player's ship and the level generators in a fixed order, either from a saved game or as
 * a new game that is saved at once. Each frame, Update advances the subsystems in turn and Draw
 * renders them, with an optional motion-blur pass. An active OmegaScene takes over Update and
 * blocks input until it reports completion. Uninitialize releases the subsystems and clears the
 * shared instance.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Alnetix.World.Generators;
using Alnetix.World.Particles;
using Alnetix.World.Controllers.AI;
using Alnetix.World.Controllers;
using Alnetix.World.Physics;
using Alnetix.World.GameObjects;
using Alnetix.World.Inventories;
using Alnetix.Persistence;
using Alnetix.UI.Controls;
using static Alnetix.Graphics.EffectsFactory;
using AlnetixUtil;
using VelraRix.Configs;
using Inputs;
#endregion

namespace Alnetix.World
{
    class GameWorld
    {
        #region Fields

        /// <summary>
        /// The one live world; set at the start of Initialize and cleared by Uninitialize.
        /// </summary>
        private static GameWorld instance;

        private Camera gCamera;
        private GeneratorEngine gGeneratorEngine;
        private ParticlesEngine gParticlesEngine;
        private PhysicsEngine gPhysicsEngine;
        private AIManager gAIManager;
        private Dimension gDimension;
        private Player gPlayer;
        private ControllerObject gBoss;
        private MouseSelector gMouseSelector;
        private ContentManager gContentManager;
        private DifficultyLevel gDifficulty;
        private DimensionCore gDimensionCore;
        private SavedGame gSavedGame;
        private TutorialState gTutorialState;
        private OmegaScene gNukeScene;

        private bool pauseDraw;
        private bool pauseUpdate;
        private int elapsedUpdateTime;
        private int totalPlayTime;
        private DateTime gameStarted;

        /// <summary>
        /// -1 means no save slot, so SaveGame writes nothing.
        /// </summary>
        private int saveSlot = -1;
        private bool gIsInitialized;

        #endregion

        #region Initialization

        /// <summary>
        /// Only one world is live at a time: a previous instance is torn down before this one takes
        /// over the static accessors.
        /// </summary>
        public void Initialize(DifficultyLevel difficulty, int saveSlot, SavedGame savedGame)
        {
            if (gIsInitialized) 
                throw new InvalidOperationException("Game World has already been initialized");

            if (instance != null)
                instance.Uninitialize();

            // Assigned before any subsystem is built, because the setup below reads this world
            // back through static accessors such as DifficultyLevel and Player.
            instance = this;

            this.gDifficulty = difficulty;
            this.saveSlot = saveSlot;
            this.gSavedGame = savedGame;

            this.gContentManager = new ContentManager(GameEngine.ContentManager.ServiceProvider, GameEngine.ContentManager.RootDirectory);
            this.gPhysicsEngine = new PhysicsEngine();
            EnergyParticle.ResetParticlesCount();
            this.gParticlesEngine = new ParticlesEngine();
            this.gDimensionCore = new DimensionCore();

            Viewport viewPort = GameEngine.Graphics.Viewport;
            ModelFactory.Initialize();

            // Load the Dimension
            this.gDimension = new Dimension(DifficultyLevel, savedGame);
            // A new game gets a random dimension bounded by DimensionCount; a loaded game reuses
            // the saved dimension type.
            this.gDimension.LoadDimension(savedGame == null ? 
                RandomHelper.Random(this.gDimension.DimensionCount)  :
                (int)savedGame.CurrDimensionConfigType);

            this.gParticlesEngine.NewCloudColor = this.gDimension.DimensionColor;
            ModelEffect.SpecularColor = this.gDimension.DimensionColor.ToVector3();
            // The offset scales with viewport width: 800 gives a Z of -30 and 1600 gives -60.
            Camera.DefaultOffset = new Vector3(0, 0, UI.UIEngine.ViewportWidthF * -30 / 800);
            this.gCamera = new Camera()
            {
                ShiftTargetDown = 8,
            };
            this.gMouseSelector = new MouseSelector(viewPort, gCamera);

            this.gAIManager = new AIManager();
            ControllerObject.Initialize();

            // Starting depth depends on difficulty: an enum value of 2 gives (5 - 2) * -2000 -
            // 2000 = -8000, and a value of 4 gives -4000.
            ControllerObject mainShip = new ControllerObject(ConfigType.Special, new Vector3(100, -100, (5 - (int)this.gDifficulty) * -2000 - 2000), 50, true, false);
            // Every atom config type starts with a base stat of 3.
            ConfigTypeHelper.ForEachAtom(delegate(ConfigType configType)
            {
                mainShip.SetBaseStat(configType, 3);
            });

            this.gPlayer = new Player(mainShip);

            // Inventory setup runs while the idle scene is active; the world scene is restored
            // before mainShip is added below.
            PhysicsEngine.UseIdleScene();
            this.gPlayer.InitializeInventory();
            PhysicsEngine.UseWorldScene();

            InventoryItem item;
            if (savedGame != null) // if load game
            {
                // Player state comes from the save, and the tutorial state carries over too.
                savedGame.LoadInventory();

                this.gPlayer.PlayerObject.Position = savedGame.Position;
                this.totalPlayTime = savedGame.TotalPlayTime;
                this.gameStarted = savedGame.GameStarted;
                this.gDimension.ConsumedEnergy = this.gDimension.ConsumedEnergy;
                this.gTutorialState = savedGame.TutorialState;
            }
            else // if play new game
            {
                // For a new game, the items in inventory slots (0,0) and (2,0) are equipped and
                // their cluster configs added to the player.
                this.gameStarted = DateTime.Now;

                // Spawn the player bond with initial atom
                item = this.gPlayer.Inventory.Get(0,0);
                item.Equipped = true;
                this.gPlayer.AddConfig(item.ClusterConfig);
                item = this.gPlayer.Inventory.Get(2,0);
                item.Equipped = true;
                this.gPlayer.AddConfig(item.ClusterConfig);

                // One atom each of types 0 and 2 is taken from the collected primitives, the same
                // types as the two items equipped above.
                this.gPlayer.Inventory.PrimitivesCollected.Atoms[0]--;
                this.gPlayer.Inventory.PrimitivesCollected.Atoms[2]--;
            }

            // Runs after both branches have added any configs, so the bond reflects the equipped
            // atoms.
            this.gPlayer.PlayerObject.ParticlesManager.UpdateBond();
            PhysicsEngine.Add(mainShip);
            this.gCamera.FocusObject = mainShip;

            // Generator constructors read GameWorld.Player and GameWorld.Dimension, so the engine
            // must be created after both exist.
            this.gGeneratorEngine = new GeneratorEngine(this.gDifficulty, this.gSavedGame);
            this.gGeneratorEngine.GenerateLevel();

            // A new game gets its save file right away and becomes the last-used slot in the
            // startup config.
            if (savedGame == null) // we are creating a new save if the game is new
            {
                // Save our game!
                SavedGame.Save(this.saveSlot);

                // Setup the startup config
                StartupConfig.CurrentConfig.LastSaveSlot = this.saveSlot;
                StartupConfig.CurrentConfig.Save();
            }

            // Set last, so IsInitialized stays false until every subsystem is in place.
            this.gIsInitialized = true;
        }

        /// <summary>
        /// Throws if called twice; after it runs, every static accessor except Instance and
        /// IsInitialized dereferences null.
        /// </summary>
        public void Uninitialize()
        {
            if (!gIsInitialized)
                throw new InvalidOperationException("Game World has not yet been initialized");

            this.gIsInitialized = false;
            SkyboxEffect.LightIncrease = 0;

            ModelFactory.Uninitialize();
            ControllerObject.Uninitialize();

            this.gParticlesEngine.Dispose();
            this.gPhysicsEngine.Dispose();
            this.gAIManager.Clear();
            this.gPlayer.Dispose();
            this.gContentManager.Unload();
            this.gDimensionCore = null;

            instance = null;
        }

        #endregion

        #region Event Handler OnInput[]
        /// <summary>
        /// This handler and the input handlers below hand the event to the player unchanged.
        /// </summary>
        public void ContinuousInputPressed(InputType type, InputSource source)
        {
            this.gPlayer.ContinuousInputPressed(type, source);
        }

        public void DiscreteInputReleased(InputType type, InputSource source)
        {
            this.gPlayer.DiscreteInputReleased(type, source);
        }

        public void DiscreteInputPressed(InputType type, InputSource source)
        {
            this.gPlayer.DiscreteInputPressed(type, source);
        }

        public void InputPressedTwice(InputType type, InputSource source)
        {
            this.gPlayer.InputPressedTwice(type, source);
        }

        public void MousePositionChanged(Vector2 currPos, Vector2 posDelta)
        {
            this.gPlayer.MousePositionChanged(currPos, posDelta);
        }

        public void MouseScrollValueChanged(int currValue, int scrollDelta)
        {
            this.gPlayer.MouseScrollValueChanged(currValue, scrollDelta);
        }
        #endregion

        #region Attributes
        /// <summary>
        /// These accessors read the shared instance with no null check, so callers need
        /// IsInitialized to be true first.
        /// </summary>
        public static ContentManager ContentManager
        {
            get { return instance.gContentManager; }
        }

        public static bool IsInitialized
        {
            // The only accessor that is null-safe, which makes it the guard for the others.
            get { return instance != null && instance.gIsInitialized; }
        }

        public static GameWorld Instance
        {
            get { return instance; }
        }

        public static Camera Camera
        {
            get { return instance.gCamera; }
            set { instance.gCamera = value; }
        }

        public static GeneratorEngine GeneratorEngine { get { return instance.gGeneratorEngine; } }

        public static ParticlesEngine ParticlesEngine
        {
            get { return instance.gParticlesEngine; }
        }

        public static int SaveSlot
        {
            get { return instance.saveSlot; }
        }

        public static PhysicsEngine PhysicsEngine { get { return instance.gPhysicsEngine; } }

        public static AIManager AIManager
        {
            get { return instance.gAIManager; }
        }

        public static Player Player { get { return instance.gPlayer; } }

        public static DifficultyLevel DifficultyLevel { get { return instance.gDifficulty; } }

        public static Dimension Dimension { get { return instance.gDimension; } }

        public static DimensionCore DimensionCore
        {
            get { return instance.gDimensionCore; }
        }

        public static MouseSelector MouseSelector { get { return instance.gMouseSelector; } }

        /// <summary>
        /// Milliseconds of the last Update call, truncated to an int.
        /// </summary>
        public static int ElapsedUpdateTime { get { return instance.elapsedUpdateTime; } }

        /// <summary>
        /// These two ranges are static rather than per-world, so values set here carry over when a
        /// new world is initialized.
        /// </summary>
        private static int gPlayerVisibleRange = 600;
        public static int PlayerVisibleRange
        {
            get { return gPlayerVisibleRange; }
            set { gPlayerVisibleRange = value; }
        }
        private static int gObjectsRemovalRange = 1000;
        public static int ObjectsRemovalRange
        {
            get { return gObjectsRemovalRange; }
            set { gObjectsRemovalRange = value; }
        }

        public static bool PauseUpdate
        {
            get { return instance.pauseUpdate; }
            set { instance.pauseUpdate = value; }
        }

        /// <summary>
        /// Setting this also stops Update, not just Draw.
        /// </summary>
        public static bool PauseDraw
        {
            get { return instance.pauseDraw; }
            set { instance.pauseDraw = value; }
        }

        public static bool IsAcceptingInput
        {
            get
            {
                // Input is refused while the Omega scene is running.
                return IsInitialized && instance.gNukeScene == null;
            }
        }

        public static ControllerObject Boss
        {
            get { return instance.gBoss; }
            set { instance.gBoss = value; }
        }

        public static int TotalPlayTime
        {
            get { return instance.totalPlayTime; }
        }

        public static DateTime GameStarted
        {
            get { return instance.gameStarted; }
        }

        public static TutorialState TutorialState
        {
            get { return instance.gTutorialState; }
            set { instance.gTutorialState = value; }
        }

        private bool gUseMotionBlur;
        public static bool UseMotionBlur
        {
            get { return instance.gUseMotionBlur; }
            set
            {
                // When blur is switched on from off, the resolve flag is cleared so the first
                // blurred frame does not blend in a stale texture from an earlier run.
                if (!instance.gUseMotionBlur && value)
                {
                    instance.gTextureResolved = false;
                }
                instance.gUseMotionBlur = value;
            }
        }

        #endregion

        /// <summary>
        /// Tests each axis on its own, so the region is a cube: with a range of 1000, a difference
        /// of (1200, 0, 0) is out of range, while (900, 900, 900) is inside even though its true
        /// distance is about 1559.
        /// </summary>
        public static bool IsOutOfRange(Vector3 position)
        {
            Vector3 diff = position - Player.PlayerObject.Position;

            return Math.Abs(diff.X) > ObjectsRemovalRange ||
                Math.Abs(diff.Y) > ObjectsRemovalRange ||
                Math.Abs(diff.Z) > ObjectsRemovalRange;
        }


        #region Methods

        /// <summary>
        /// Pairs with EndShiftDimension; the three subsystems enter the shift in this order.
        /// </summary>
        public static void BeginShiftDimension()
        {
            instance.gParticlesEngine.BeginShiftDimension();
            instance.gPhysicsEngine.BeginShiftDimension();
            instance.gDimensionCore.BeginShiftDimension();
        }

        public static void EndShiftDimension()
        {
            // The level is reloaded before the subsystems leave the shift state.
            instance.gGeneratorEngine.ReloadLevel();
            instance.gParticlesEngine.EndShiftDimension();
            instance.gPhysicsEngine.EndShiftDimension();
            instance.gDimensionCore.EndShiftDimension();
        }

        /// <returns>Whether the game was written.</returns>
        public static bool SaveGame()
        {
            // A slot of -1 writes nothing and returns false; otherwise the startup config is
            // updated and saved whatever SavedGame.Save returned.
            if (instance.saveSlot > -1)
            {
                // Save our game!
                bool saved = SavedGame.Save(instance.saveSlot);

                // Setup the startup config
                StartupConfig.CurrentConfig.LastSaveSlot = instance.saveSlot;
                StartupConfig.CurrentConfig.Save();
                return saved;
            }
            return false;
        }

        public static void ActivateOmega13()
        {
            // While this scene exists, Update runs only the dimension and the scene, and
            // IsAcceptingInput is false.
            instance.gNukeScene = new OmegaScene();
        }

        #endregion

        #region Update
        /// <summary>
        /// Allows the game component to update itself.
        /// </summary>
        /// <param name="gt">Provides a snapshot of timing values.</param>
        public void Update(GameTime gt)
        {
            // Either pause flag skips the frame, so paused time is not added to totalPlayTime.
            if (pauseUpdate || pauseDraw)
                return;

            // Fractions are dropped: an elapsed time of 16.67 ms counts as 16.
            this.elapsedUpdateTime = (int)gt.ElapsedGameTime.TotalMilliseconds;
            this.totalPlayTime += this.elapsedUpdateTime;

            // The dimension keeps updating even while the Omega scene is active.
            this.gDimension.Update();

            if (gNukeScene != null)
            {
                // The scene reports completion by returning true; it is then torn down and normal
                // updates resume next frame.
                if (gNukeScene.Update())
                {
                    gNukeScene.Uninitialize();
                    gNukeScene = null;
                }
                return;
            }

            // The player acts first, then generation, physics, particles, AI and the core; the
            // camera follows after the objects have moved.
            this.gPlayer.Update();
            this.gGeneratorEngine.Update();
            this.gPhysicsEngine.Update();
            this.gParticlesEngine.Update();
            this.gAIManager.Update();
            this.gDimensionCore.Update();

            this.gCamera.Update();
            // Cleared at the end of each update, so a mouse selection lasts for a single frame.
            this.gMouseSelector.Reset();
        }

        #endregion

        #region Draw
        
        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        public void Draw()
        {
            
            // The dimension is drawn even while drawing is paused; everything after the check is
            // skipped.
            this.gDimension.Draw();

            if (this.pauseDraw)
                return;

            this.gPhysicsEngine.Draw();
            this.gDimensionCore.Draw();
            this.gParticlesEngine.Draw();
            // Each frame, the previous blended frame is drawn over the scene at alpha 205 of 255
            // (about 80%), and the result is resolved and kept for the next frame. The trail
            // therefore fades geometrically: after three frames an image keeps about 0.8^3,
            // roughly 51%.
            if (gUseMotionBlur)
            {
                if (gTextureResolved)
                {
                    UI.UIEngine.Begin();
                    UI.UIEngine.DrawTexture(GameEngine.ResolveTexture, GameEngine.Graphics.Viewport.TitleSafeArea, new Color(255, 255, 255, 205));
                    UI.UIEngine.End();
                }
                // Resolving copies the back buffer into ResolveTexture; drawing it back opaque
                // puts the same blended frame on screen as the one kept.
                GameEngine.Graphics.ResolveBackBuffer(GameEngine.ResolveTexture);
                UI.UIEngine.Begin();
                UI.UIEngine.DrawTexture(GameEngine.ResolveTexture, GameEngine.Graphics.Viewport.TitleSafeArea, new Color(255, 255, 255, 255));
                UI.UIEngine.End();
                gTextureResolved = true;
            }
        }
        /// <summary>
        /// True once ResolveTexture holds a frame from the current blur run.
        /// </summary>
        private bool gTextureResolved;

        #endregion
    }
}
