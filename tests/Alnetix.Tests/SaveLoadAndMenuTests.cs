/*
 * Plays whole game flows through UIEngine screens and the fixture's Click and Press helpers. It
 * then checks three things: the slot files under Utilities.SavedGamePath,
 * StartupConfig.CurrentConfig and GameWorld. Each test uses its own slot numbers, so a file left
 * by one test does not change another, and most delete their slot at the end. Click points are on
 * the 800 x 600 UI. Frames is used wherever a game loads, and the tests leave the main menu on top
 * with no world loaded.
 */
using System.IO;
using System.Linq;
using Alnetix.Persistence;
using Alnetix.UI;
using Alnetix.UI.Controls;
using Alnetix.UI.Screens;
using Alnetix.World;
using AlnetixUtil;
using Inputs;
using Microsoft.Xna.Framework;
using VelraRix.Configs;
using Xunit;
using static Alnetix.Tests.GameFixture;

namespace Alnetix.Tests
{
    /// <summary>
    /// A new game and its save slot, loading and resuming, quick save and load,
    /// the tutorial prompt, the pause menu and game over, driven through the screens' inputs.
    /// </summary>
    public class SaveLoadAndMenuTests
    {
        /// <summary>Frames as the engine runs them; the loading screen hands over after a draw.</summary>
        private static void Frames(int n)
        {
            // Each frame draws before it updates, so Frames(2) gives a new GameplayScreen a draw,
            // an update, a draw and an update.
            for (int i = 0; i < n; ++i)
            {
                UIEngine.Draw();
                GameFixture.Step(1);
            }
        }

        /// <summary>
        /// The last screen in UIEngine.Screens is the one the tests treat as on top and receiving
        /// input.
        /// </summary>
        private static Screen Top { get { return UIEngine.Screens.Last(); } }

        /// <summary>
        /// For example, slot 6 gives SavedGamePath + "SaveGame6.xml".
        /// </summary>
        private static string SlotFile(int slot)
        {
            return Utilities.SavedGamePath + "SaveGame" + slot + ".xml";
        }

        /// <summary>Starts a new game in the slot as the slot picker does, and answers No to the tutorial.</summary>
        private static void NewGame(DifficultyLevel difficulty, int slot)
        {
            GameFixture.Start();
            // Deleting first means any file found later was written by this game.
            File.Delete(SlotFile(slot));
            UIEngine.RemoveAllScreens();
            UIEngine.AddScreen(new GameplayScreen(difficulty, slot, null));
            Frames(2);
            Press(InputType.PAUSE_MENU);
        }

        private static void BackToMainMenu()
        {
            UIEngine.RemoveAllScreens();
            UIEngine.AddScreen(new MainMenu());
            // Removing the screens must also unload the world; the next game or load starts from
            // that.
            Assert.False(GameWorld.IsInitialized);
        }

        // Slot picker ring centre (260, 300); slot k lies at -45 + 45k degrees, 115 px out.
        private static readonly Vector2[] SLOT_AT = Enumerable.Range(0, 8).Select(k => new Vector2(
            260 + 115 * (float)System.Math.Cos(MathHelper.ToRadians(-45 + 45 * k)),
            300 + 115 * (float)System.Math.Sin(MathHelper.ToRadians(-45 + 45 * k)))).ToArray();

        [Fact]
        public void NewGameWritesItsSlotAndQuickLoadRestoresIt()
        {
            GameFixture.Start();
            File.Delete(SlotFile(6));
            UIEngine.RemoveAllScreens();
            UIEngine.AddScreen(new GameplayScreen(DifficultyLevel.Lunatic, 6, null));
            Frames(2);
            // The new game writes its slot and records it as the last slot before the tutorial is
            // answered.
            Assert.True(File.Exists(SlotFile(6)));
            Assert.Equal(6, StartupConfig.CurrentConfig.LastSaveSlot);
            Assert.IsType<PromptScreen>(Top);
            Assert.Equal(TutorialState.ForwardBackward, SavedGame.Load(6).TutorialState);
            Press(InputType.PAUSE_MENU); // Back answers No: tutorial finished and saved
            Assert.IsType<GameplayScreen>(Top);
            Assert.Equal(TutorialState.Finish, SavedGame.Load(6).TutorialState);

            // Distinct values go into inventory, kill records, boss records, a grid cell and
            // position, so the reload can be checked field by field.
            var player = GameWorld.Player;
            player.Inventory.PrimitivesCollected[ConfigType.Speed] = 7;
            player.KilledRecords[ConfigType.Stealth] = 4;
            player.BossKilledRecords[(int)ConfigType.Agility] = true;
            player.Inventory.Get(3, 3).Enabled = true;
            player.PlayerObject.Position = new Vector3(10, 20, -300);
            // The dimension's primary type is kept to check that loading restores the same
            // dimension.
            ConfigType dimension = GameWorld.Dimension.PrimaryType;
            Press(InputType.QUICK_SAVE);
            Assert.Contains("Game saved!", Notifications((GameplayScreen)Top));

            // Zeroing the position after the save makes a restored Z of -300 come only from the
            // load.
            player.PlayerObject.Position = Vector3.Zero;
            Press(InputType.QUICK_LOAD);
            Frames(2);
            Assert.IsType<GameplayScreen>(Top); // no tutorial prompt for a loaded game
            // This is read again so the asserts look at whatever player the load put in GameWorld.
            player = GameWorld.Player;
            Assert.Equal(DifficultyLevel.Lunatic, GameWorld.DifficultyLevel);
            Assert.Equal(7, player.Inventory.PrimitivesCollected[ConfigType.Speed]);
            Assert.Equal(4, player.KilledRecords[ConfigType.Stealth]);
            Assert.True(player.BossKilledRecords[(int)ConfigType.Agility]);
            Assert.True(player.Inventory.Get(3, 3).Enabled);
            // Precision 0 compares Z rounded to whole units with -300.
            Assert.Equal(-300, player.PlayerObject.Position.Z, 0);
            Assert.Equal(dimension, GameWorld.Dimension.PrimaryType);
            Assert.Equal(TutorialState.Finish, GameWorld.TutorialState);
            // Neither the profile nor the cluster count was set above, so these check the starting
            // loadout survives the save and load.
            Assert.Equal(ConfigType.Special, Assert.Single(player.Inventory.Profiles).ControllerCore.ConfigType);
            Assert.Equal(2, player.ActiveProfile.Clusters.Count);

            // A save that cannot be written is not reported as saved.
            File.Delete(SlotFile(6));
            // A directory at the file's path makes writing the save fail.
            Directory.CreateDirectory(SlotFile(6));
            Press(InputType.QUICK_SAVE);
            // The directory goes before the assertion, so the slot path is free for later tests.
            Directory.Delete(SlotFile(6));
            Assert.DoesNotContain("Game saved!", Notifications((GameplayScreen)Top));

            BackToMainMenu();
        }

        [Fact]
        public void QuickLoadWithoutTheFileGoesBackToTheMenuWithoutResume()
        {
            NewGame(DifficultyLevel.Easy, 5);
            // With the slot file gone, quick load finds nothing to load.
            File.Delete(SlotFile(5));
            Press(InputType.QUICK_LOAD);
            Assert.IsType<MainMenu>(Assert.Single(UIEngine.Screens));
            Assert.False(GameWorld.IsInitialized);
            // Resume is hidden for a missing last slot, and the slot is forgotten.
            Assert.Equal(-1, StartupConfig.CurrentConfig.LastSaveSlot);
            // Restart reads config.xml again, so -1 afterwards shows the forgotten slot was
            // written there.
            StartupConfigTests.Restart();
            Assert.Equal(-1, StartupConfig.CurrentConfig.LastSaveSlot);
        }

        [Fact]
        public void OverwritePromptNoKeepsTheSaveAndYesStartsOver()
        {
            NewGame(DifficultyLevel.Hard, 2);
            // The slot keeps the Hard game's save, whose text is kept as before.
            BackToMainMenu();
            string before = File.ReadAllText(SlotFile(2));

            // Easy differs from the saved Hard, so the difficulty afterwards shows which game won.
            UIEngine.AddScreen(new NewGameScreen(DifficultyLevel.Easy));
            // SLOT_AT[2] is at 45 degrees: (260 + 81.3, 300 + 81.3), about (341, 381).
            Click(SLOT_AT[2].X, SLOT_AT[2].Y);
            Assert.IsType<PromptScreen>(Top);
            // Back answers No on this prompt.
            Press(InputType.PAUSE_MENU); // No
            Assert.IsType<NewGameScreen>(Top);
            Assert.Equal(before, File.ReadAllText(SlotFile(2)));

            Click(SLOT_AT[2].X, SLOT_AT[2].Y);
            Click(345, 321); // Yes
            Frames(2);
            Assert.Equal(DifficultyLevel.Easy, GameWorld.DifficultyLevel);
            // Both the running world and the rewritten file must carry the new Easy difficulty.
            Assert.Equal(DifficultyLevel.Easy, SavedGame.Load(2).DifficultyLevel);
            BackToMainMenu();
            File.Delete(SlotFile(2));
        }

        [Fact]
        public void LoadAndResumeStartTheSavedSlotAtItsDifficulty()
        {
            NewGame(DifficultyLevel.Hard, 1);
            BackToMainMenu();
            // Slot 4 is made empty for the click below.
            File.Delete(SlotFile(4));

            UIEngine.AddScreen(new LoadGameScreen());
            // SLOT_AT[1] is at 0 degrees, (375, 300); SLOT_AT[4] is at 135 degrees, about (179,
            // 381).
            MoveMouse(SLOT_AT[1]);
            Click(SLOT_AT[4].X, SLOT_AT[4].Y); // empty slot starts nothing
            Assert.IsType<LoadGameScreen>(Top);
            // and shows no core, though a saved slot's core was shown just before.
            SaveSlotSelector selector = Get<SaveSlotSelector>(Top, "saveSlotSelector");
            Assert.Equal(0, Get<World.Particles.DynamicParticlesManager>(selector, "particlesManager").Count);
            // LastSaveSlot is set to 4 so that reading 1 later shows loading slot 1 updated it.
            StartupConfig.CurrentConfig.LastSaveSlot = 4;
            Click(SLOT_AT[1].X, SLOT_AT[1].Y);
            Frames(2);
            Assert.IsType<GameplayScreen>(Top);
            Assert.Equal(DifficultyLevel.Hard, GameWorld.DifficultyLevel);
            Assert.Equal(1, GameWorld.SaveSlot);
            Assert.Equal(1, StartupConfig.CurrentConfig.LastSaveSlot);

            BackToMainMenu();
            // Resume loads LastSaveSlot, now 1, at its saved Hard difficulty.
            Click(400, 230); // Resume
            Frames(2);
            Assert.Equal(DifficultyLevel.Hard, GameWorld.DifficultyLevel);
            Assert.Equal(1, GameWorld.SaveSlot);
            BackToMainMenu();
            File.Delete(SlotFile(1));
        }

        [Fact]
        public void PauseMenuSavesOnlyWhenAsked()
        {
            NewGame(DifficultyLevel.Normal, 7);
            Press(InputType.PAUSE_MENU);
            Assert.IsType<PauseMenu>(Top);
            Frames(20);
            // The file is removed so its presence after the click proves Save wrote it.
            File.Delete(SlotFile(7));
            Click(400, 302); // Save
            Assert.True(File.Exists(SlotFile(7)));
            Frames(20);
            // After Save the pause menu gives way to the game.
            Assert.IsType<GameplayScreen>(Top);

            Press(InputType.PAUSE_MENU);
            Frames(20);
            // Deleted here so the No path below can be checked for writing nothing.
            File.Delete(SlotFile(7));
            Click(400, 357); // Main Menu
            Assert.IsType<PromptScreen>(Top);
            // Back on the prompt cancels and returns to the pause menu.
            Press(InputType.PAUSE_MENU); // Cancel
            Assert.IsType<PauseMenu>(Top);
            Click(400, 357);
            // No leaves for the main menu without saving and unloads the world.
            Click(400, 321); // No
            Assert.IsType<MainMenu>(Assert.Single(UIEngine.Screens));
            Assert.False(File.Exists(SlotFile(7)));
            Assert.False(GameWorld.IsInitialized);

            NewGame(DifficultyLevel.Normal, 7);
            Press(InputType.PAUSE_MENU);
            Frames(20);
            Click(400, 357);
            // The prompt is already open; deleting now makes the file afterwards come from Yes.
            File.Delete(SlotFile(7));
            Click(290, 321); // Yes
            Assert.True(File.Exists(SlotFile(7)));
            Assert.IsType<MainMenu>(Assert.Single(UIEngine.Screens));
            File.Delete(SlotFile(7));
        }

        [Fact]
        public void GameOverOffersTheMenuWithoutSaving()
        {
            NewGame(DifficultyLevel.Normal, 3);
            File.Delete(SlotFile(3));
            var player = GameWorld.Player.PlayerObject;
            // Damage one above the player's health takes it past zero.
            GameWorld.Boss.Damage(player, player.Health + 1);
            // Seventy frames let the death play out until the game-over screen is on top.
            Frames(70);
            Assert.IsType<GameOverScreen>(Top);
            Frames(20);
            Click(400, 302); // Main Menu
            Assert.IsType<MainMenu>(Assert.Single(UIEngine.Screens));
            Assert.False(GameWorld.IsInitialized);
            // The slot was deleted at the start, so no file means game over saved nothing.
            Assert.False(File.Exists(SlotFile(3)));
        }
    }
}
