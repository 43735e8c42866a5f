/*
 * Saves and restores one game slot as an XML file built from a snapshot of the live world. Save
 * copies the difficulty, equipped core, position, play-time and start/save times, the inventory
 * grid's enabled flags, every profile with its equipped cluster positions, per-atom records and
 * the tutorial state into a new SavedGame, then hands it to SaveLoadUtil. Load reads a SavedGame
 * back, and LoadInventory then pushes its inventory, profiles and records into the current
 * GameWorld.Player. Profiles are rebuilt from grid positions, so the grid flags must be restored
 * before the profiles that point into it.
 */
using System;
using System.Collections.Generic;
using Alnetix.World;
using Alnetix.World.Inventories;
using Microsoft.Xna.Framework;
using Alnetix.World.Controllers;
using AlnetixUtil;
using Alnetix.World.GameObjects;
using Alnetix.World.Configurations;
using Alnetix.UI.Controls;
using Alnetix.World.Generators;

namespace Alnetix.Persistence
{
    [Serializable]
    public class SavedGame
    {
        /// <summary>
        /// Equal to the atom count, so the normal inventory is a square grid of NumAtoms rows and
        /// columns, plus one special row of NumAtoms slots.
        /// </summary>
        private static readonly int ITEMS_PER_ROW = AlnetixUtil.ConfigTypeHelper.NumAtoms;
        public const string SAVE_GAME_PREFIX = "SaveGame";

        /// <summary>
        /// Sizes every array from the atom count: with 4 atoms, InventoryItems gets 16 entries,
        /// SpecialItems 4, and each per-atom record array 4, indexed by (int)ConfigType.
        /// </summary>
        private SavedGame()
        {
            InventoryItems = new InvItemInfo[ITEMS_PER_ROW * ITEMS_PER_ROW];
            SpecialItems = new InvItemInfo[ITEMS_PER_ROW];
            AtomsCollected = new int[ConfigTypeHelper.NumAtoms];
            EnemiesKilled = new int[ConfigTypeHelper.NumAtoms];
            EnergiesConsumed = new int[ConfigTypeHelper.NumAtoms];
            BossesKilled = new bool[ConfigTypeHelper.NumAtoms];
            ProfilesObtained = new List<CoreProfile>();
        }

        public DifficultyLevel DifficultyLevel { get; set; }

        public ConfigType EquippedCore { get; set; }

        public Vector3 Position { get; set; }

        public int TotalPlayTime { get; set; }

        public DateTime GameStarted { get; set; }

        public DateTime GameSaved { get; set; }

        public InvItemInfo[] InventoryItems { get; set; }

        public InvItemInfo[] SpecialItems { get; set; }

        public TutorialState TutorialState { get; set; }

        #region Record-Related
        public int[] AtomsCollected { get; set; }

        public int[] EnemiesKilled { get; set; }

        public int[] EnergiesConsumed { get; set; }

        public bool[] BossesKilled { get; set; }

        public List<CoreProfile> ProfilesObtained { get; set; }

        public ConfigType CurrDimensionConfigType { get; set; }

        #endregion

        /// <summary>
        /// Returns whatever SaveLoadUtil.Save reports. The snapshot reads GameWorld.Player, its
        /// inventory, the generator engine and the dimension, so all must exist when this is
        /// called.
        /// </summary>
        public static bool Save(int slot)
        {
            SavedGame currGame = new SavedGame();

            #region Game Properties
            currGame.DifficultyLevel = GameWorld.DifficultyLevel;
            Player player = GameWorld.Player;
            currGame.EquippedCore = player.ActiveProfile.ControllerCore.ConfigType;
            currGame.Position = player.PlayerObject.Position;

            currGame.GameStarted = GameWorld.GameStarted;
            currGame.GameSaved = DateTime.Now;
            currGame.TotalPlayTime = GameWorld.TotalPlayTime;
            #endregion
            Inventory inventory = player.Inventory;
            #region Inventory
            // The grid is flattened row by row: with 4 atoms, row 2, col 3 lands at index 2 * 4 +
            // 3 = 11.
            for (int row = 0; row < ITEMS_PER_ROW; row++)
            { // normal items
                for (int col = 0; col < ITEMS_PER_ROW; col++)
                {
                    currGame.InventoryItems[row * ITEMS_PER_ROW + col].Enabled = inventory.Get(row, col).Enabled;
                    // The special row is written on every pass of the outer loop, so each special
                    // slot is copied once per grid row with the same value.
                    currGame.SpecialItems[col].Enabled = inventory.GetSpecialItem(col).Enabled;
                }
            }
            #endregion
            // Each profile is stored as its core type plus the row, column and special flag of
            // each cluster config it holds, not the configs themselves.
            foreach (Profile coreProfile in inventory.Profiles)
            { // profiles
                CoreProfile savedGameCoreProfile = new CoreProfile();
                savedGameCoreProfile.CoreType = coreProfile.ControllerCore.ConfigType;
                coreProfile.Clusters.ForEach((config) =>
                {
                    savedGameCoreProfile.EquippedConfigs.Add(new ConfigInfo()
                        {
                            Row = config.Row,
                            Col = config.Col,
                            IsSpecial = config.IsSpecial
                        });
                });
                currGame.ProfilesObtained.Add(savedGameCoreProfile);
            }

            // primitives
            FreeEnergyGenerator freeGen = GameWorld.GeneratorEngine.FreeEnergyGenerator;
            // Records are stored at (int)configType, so the enum's integer values must fall within
            // 0..NumAtoms-1.
            ConfigTypeHelper.ForEachAtom((configType) =>
            {
                int configTypeInt = (int)configType;
                currGame.AtomsCollected[configTypeInt] = inventory.PrimitivesCollected[configType];
                currGame.EnemiesKilled[configTypeInt] = player.KilledRecords[configType];
                currGame.BossesKilled[configTypeInt] = player.BossKilledRecords[configTypeInt];
                currGame.EnergiesConsumed[configTypeInt] = GameWorld.Dimension.GetConsumedEnergy(configType);

            });
            
            #region Other Things
            currGame.CurrDimensionConfigType = GameWorld.Dimension.PrimaryType;
            #endregion

            currGame.TutorialState = GameWorld.TutorialState;

            #region Save/load
            // Slot 3 appends "SaveGame3.xml" to Utilities.SavedGamePath; Load and Exists build the
            // same name.
            string savedGamePath = Utilities.SavedGamePath + string.Format("{0}{1}.xml", SAVE_GAME_PREFIX, slot);
            SaveLoadUtil<SavedGame> game = new SaveLoadUtil<SavedGame>
            {
                Filename = savedGamePath
            };
            return game.Save(currGame);
            #endregion
       }

        /// <summary>
        /// Only reads the file; the world is unchanged until LoadInventory is called on the result.
        /// </summary>
        public static SavedGame Load(int slot)
        {
            string savedGamePath = Utilities.SavedGamePath + string.Format("{0}{1}.xml", SAVE_GAME_PREFIX, slot);
            SaveLoadUtil<SavedGame> game = new SaveLoadUtil<SavedGame>
            {
                Filename = savedGamePath
            };
            return game.Load();
        }

        public static bool Exists(int slot)
        {
            string savedGamePath = Utilities.SavedGamePath + string.Format("{0}{1}.xml", SAVE_GAME_PREFIX, slot);
            // Slots outside 0..7 report false even when such a file exists.
            return slot > -1 && slot < 8 && System.IO.File.Exists(savedGamePath);
        }

        /// <summary>
        /// Applies this save to GameWorld.Player: grid flags first, then profiles rebuilt from
        /// those grid items, then records, then the active profile.
        /// </summary>
        public void LoadInventory()
        {
            Player player = GameWorld.Player;
            Inventory inventory = player.Inventory;
            for (int row = 0; row < ITEMS_PER_ROW; row++)
            { // normal items
                for (int col = 0; col < ITEMS_PER_ROW; col++)
                {
                    inventory.Get(row, col).Enabled = InventoryItems[row * ITEMS_PER_ROW + col].Enabled;
                    inventory.GetSpecialItem(col).Enabled = SpecialItems[col].Enabled;
                }
            }

            /* clean up inventory and delete all profile */
            inventory.Profiles.ForEach((profile) => profile.Dispose());
            // The old profiles are disposed before the list is cleared, so none of them stays in
            // use after the rebuild.
            inventory.Profiles.Clear();
            // Each saved profile becomes a new ControllerCore on the player object with its saved
            // core type, filled with the grid items its ConfigInfo entries name.
            ProfilesObtained.ForEach((coreProfile) =>
            {
                // set player's core
                Profile profile = new Profile(new ControllerCore(player.PlayerObject, coreProfile.CoreType, 2f));

                // add clusters to center part of core
                coreProfile.EquippedConfigs.ForEach(config =>
                {
                    // A special entry is looked up by Col alone; Row only counts for normal grid
                    // items.
                    InventoryItem equippedConfig = config.IsSpecial ?
                        inventory.GetSpecialItem(config.Col) : inventory.Get(config.Row, config.Col); // inventory should have already been loaded by now
                    profile.AddConfig(equippedConfig.ClusterConfig);
                });
                inventory.Profiles.Add(profile);
            });

            // primitives
            ConfigTypeHelper.ForEachAtom((configType) =>
            {
                int configTypeInt = (int)configType;
                inventory.PrimitivesCollected[configType] = AtomsCollected[(int)configType];
                player.KilledRecords[configType] = EnemiesKilled[configTypeInt];
                player.BossKilledRecords[configTypeInt] = BossesKilled[configTypeInt];
            });

            // active profile
            inventory.ActiveProfile = inventory.Profiles.Find(profile => profile.ControllerCore.ConfigType == this.EquippedCore);
            // Find yields null when no rebuilt profile has the saved EquippedCore type, and that
            // null is what gets switched to.
            GameWorld.Player.SwitchCoreProfile(inventory.ActiveProfile);
            // apply primitives
            ConfigTypeHelper.ForEachAtom((configType) =>
            {
                // The collected counts are written again after the core switch, so the saved
                // values are what stands once loading ends.
                inventory.PrimitivesCollected[configType] = AtomsCollected[(int)configType];
            });
        }

        #region Classes

        /// <summary>
        /// Only the enabled flag of each slot is kept; item contents come from the existing
        /// inventory.
        /// </summary>
        public struct InvItemInfo
        {
            public bool Enabled { get; set; }
        }

        /// <summary>
        /// One saved profile: the core type and the grid positions of its clusters.
        /// </summary>
        public class CoreProfile
        {
            public CoreProfile()
            {
                EquippedConfigs = new List<ConfigInfo>();
            }

            public ConfigType CoreType { get; set; }

            public List<ConfigInfo> EquippedConfigs { get; set; }
        }

        /// <summary>
        /// Row and Col index the normal grid; when IsSpecial is true only Col indexes the special
        /// row.
        /// </summary>
        public struct ConfigInfo
        {
            public int Row { get; set; }

            public int Col { get; set; }

            public bool IsSpecial { get; set; }
        }

        #endregion
    }
}
