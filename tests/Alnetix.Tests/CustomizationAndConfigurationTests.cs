/*
 * Each test starts a fresh Easy game through StartGame and then drives it. Input goes in as named
 * input events and mouse moves through the GameFixture helpers Raise and MoveMouse, and private
 * fields are read by name through Get. Results are checked on the shared static state: GameWorld,
 * its Player and Boss, and the UIEngine screen stack. Every test finishes with EndGame. The
 * tutorial test writes a save slot and config.xml to disk, deletes both and then calls
 * StartupConfigTests.Restart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Alnetix.Persistence;
using Alnetix.UI;
using Alnetix.UI.Controls;
using Alnetix.UI.Screens;
using Alnetix.World;
using Alnetix.World.Configurations;
using Alnetix.World.GameObjects;
using Alnetix.World.GameObjects.Weapons;
using Alnetix.World.Inventories;
using AlnetixUtil;
using Inputs;
using Microsoft.Xna.Framework;
using Xunit;
using static Alnetix.Tests.GameFixture;

namespace Alnetix.Tests
{
    /// <summary>
    /// The pie menu, customization and its help pages, the gameplay
    /// tutorial, and the configurations' effects once their clusters are attached.
    /// </summary>
    public class CustomizationAndConfigurationTests
    {
        /// <summary>
        /// Centre of the rectangle as a float screen position, so a mouse moved there lands inside
        /// the cell. For example, (10, 20, 30, 40) gives (25, 40); dividing by 2f keeps the half
        /// pixel of an odd width.
        /// </summary>
        private static Vector2 Middle(Rectangle r)
        {
            return new Vector2(r.X + r.Width / 2f, r.Y + r.Height / 2f);
        }

        /// <summary>
        /// Starts a new Easy game as the slot picker does and answers the tutorial prompt: Yes,
        /// No, or nothing (the prompt just closed).
        /// </summary>
        private static void StartGame(int slot, DialogResult answer)
        {
            GameFixture.Start();
            // Clearing the stack first means the PromptScreen found below can only belong to this
            // new game; Single throws if there is none or more than one.
            UIEngine.RemoveAllScreens();
            // A null third argument starts a new game; the tutorial test passes a loaded SavedGame
            // there instead.
            UIEngine.AddScreen(new GameplayScreen(DifficultyLevel.Easy, slot, null));
            UIEngine.Draw();
            GameFixture.Step(2);
            PromptScreen prompt = UIEngine.Screens.OfType<PromptScreen>().Single();
            // Cancel closes the prompt without either handler running. Yes and No call the private
            // click handler by reflection, with a null sender and the arguments of a left mouse
            // click.
            if (answer == DialogResult.Cancel)
                prompt.ExitScreen();
            else
                typeof(PromptScreen).GetMethod(answer == DialogResult.Yes ? "btnYes_Click" : "btnNo_Click", Any)
                    .Invoke(prompt, new object[] { null, InputType.LEFT_BUTTON, InputSource.MOUSE });
            GameFixture.Step(2);
        }

        /// <summary>The cluster a configuration put on the core, which is what the player removes.</summary>
        private static World.Clusters.AtomCluster Attached(ClusterConfiguration config)
        {
            // Single fails the test if no cluster, or several, on the core use this configuration,
            // so it must be attached exactly once.
            return GameWorld.Player.PlayerObject.AtomClusterList.Single(c => c.ClusterConfig == config);
        }

        private static Bullet Shot(ControllerObject shooter, WeaponType type)
        {
            // The bullet is built at the origin and handed straight to damage and collision calls.
            // The Overpower check shows that its power reflects the shooter's configurations at
            // the time it is built.
            return new Bullet(shooter, Weapon.GetWeaponProperty(type), Vector3.Zero);
        }

        #region Pie menu (13)

        [Fact]
        public void PieMenuSwitchesToAnOwnedCoreOrOpensCustomization()
        {
            StartGame(-1, DialogResult.Cancel);
            World.Controllers.Player player = GameWorld.Player;
            // A second core profile on Agility gives slice 1 an owned core to switch to.
            Profile agility = new Profile(new ControllerCore(player.PlayerObject, ConfigType.Agility, 2f));
            player.Inventory.Profiles.Add(agility);
            // Half health lets the check below show that switching keeps the health fraction, 0.5
            // to three decimals, even if MaxHealth changes.
            player.PlayerObject.Health = player.PlayerObject.MaxHealth / 2;

            // Hold the menu button, move right onto slice 1 (Agility), release.
            Raise("DiscreteInputPressed", InputType.CORE_MENU, InputSource.MOUSE);
            MoveMouse(InputController.ScreenCenter + new Vector2(50, 0));
            Raise("DiscreteInputReleased", InputType.CORE_MENU, InputSource.MOUSE);
            Assert.Same(agility, player.ActiveProfile);
            Assert.Equal(0.5f, player.PlayerObject.Health / player.PlayerObject.MaxHealth, 3);

            // Slice 5 (Defense) is not owned: nothing happens.
            Raise("DiscreteInputPressed", InputType.CORE_MENU, InputSource.KEYBOARD);
            MoveMouse(InputController.ScreenCenter - new Vector2(50, 0));
            Raise("DiscreteInputReleased", InputType.CORE_MENU, InputSource.KEYBOARD);
            Assert.Same(agility, player.ActiveProfile);
            // The gameplay screen is still on top, so an unowned slice neither switches nor opens
            // customization.
            Assert.IsType<GameplayScreen>(UIEngine.Screens.Last());

            // No choice: customization opens.
            Raise("DiscreteInputPressed", InputType.CORE_MENU, InputSource.MOUSE);
            Raise("DiscreteInputReleased", InputType.CORE_MENU, InputSource.MOUSE);
            Assert.IsType<CustomizationScreen>(UIEngine.Screens.Last());
            EndGame();
        }

        #endregion

        #region Customization (14, 15)

        [Fact]
        public void CustomizationBondsOnDoubleClickAndBreaksOnRightClick()
        {
            StartGame(-1, DialogResult.Cancel);
            Inventory inventory = GameWorld.Player.Inventory;
            List<World.Clusters.AtomCluster> attached = GameWorld.Player.PlayerObject.AtomClusterList;
            GameWorld.Player.PlayerObject.SetBaseStat(ConfigType.Agility, 14f);  // the Thruster fills the bar
            CustomizationScreen screen = new CustomizationScreen();
            UIEngine.AddScreen(screen);
            // The names passed to Get must match CustomizationScreen's private fields; renaming
            // inventoryViewer or statBars breaks this test.
            InventoryViewer viewer = Get<InventoryViewer>(screen, "inventoryViewer");
            StatBar agilityBar = Get<Dictionary<ConfigType, StatBar>>(screen, "statBars")[ConfigType.Agility];
            // Taken before bonding: the Thruster costs one Agility atom, as the atoms - 1 check
            // shows, and breaking it refunds that atom.
            int atoms = inventory.GetAtomCount(ConfigType.Agility);

            // Hovering the creatable Thruster (row 1, column 0) previews it being added.
            Rectangle cell = viewer.GetItemBounds(1, 0);
            MoveMouse(Middle(cell));
            Assert.Equal(StatBar.StatBarState.Adding, agilityBar.State);
            Assert.Equal(1f, agilityBar.AddRemoveStatValue);

            // A double click on the hovered cell creates and bonds the Thruster. The core goes
            // from two clusters to three, and the bar's value follows the core's Agility stat.
            Raise("InputPressedTwice", InputType.LEFT_BUTTON, InputSource.MOUSE);
            Assert.True(inventory.Get(1, 0).Equipped);
            Assert.Equal(3, attached.Count);
            Assert.Equal(atoms - 1, inventory.GetAtomCount(ConfigType.Agility));
            Assert.Equal(GameWorld.Player.PlayerObject.GetStat(ConfigType.Agility), agilityBar.StatValue);
            Assert.Equal("Molecules Attached: 3/8", Get<Label>(screen, "lblAttachPointsRemaining").Text);

            // Hovering it again previews its removal from the full bar.
            MoveMouse(Vector2.Zero);
            MoveMouse(Middle(cell));
            Assert.Equal(StatBar.StatBarState.Removing, agilityBar.State);
            Assert.True(Get<Rectangle>(agilityBar, "rAddRemove").Height > 0);

            // A right click, press then release, breaks the bond and returns the atom.
            Raise("DiscreteInputPressed", InputType.RIGHT_BUTTON, InputSource.MOUSE);
            Raise("DiscreteInputReleased", InputType.RIGHT_BUTTON, InputSource.MOUSE);
            Assert.False(inventory.Get(1, 0).Equipped);
            Assert.Equal(2, attached.Count);
            Assert.Equal(atoms, inventory.GetAtomCount(ConfigType.Agility));

            // Escape closes it and the world runs again.
            Raise("DiscreteInputPressed", InputType.PAUSE_MENU, InputSource.KEYBOARD);
            // Thirty steps let the closing screen finish before the stack is checked.
            GameFixture.Step(30);
            Assert.IsType<GameplayScreen>(UIEngine.Screens.Last());
            Assert.False(GameWorld.PauseUpdate);
            EndGame();
        }

        [Fact]
        public void BondIsRefusedWithoutAtomsForADisabledOrAttachedItemOrWhenFull()
        {
            StartGame(-1, DialogResult.Cancel);
            World.Controllers.Player player = GameWorld.Player;
            Inventory inventory = player.Inventory;

            inventory.PrimitivesCollected[ConfigType.Attack] = 2;
            Assert.False(inventory.TryCreateCluster(0, 2));              // needs 3 attack atoms
            inventory.PrimitivesCollected[ConfigType.Attack] = 3;
            Assert.True(inventory.CanCreate(0, 2));                      // exactly enough
            Assert.False(inventory.TryCreateCluster(0, 6));              // not yet discovered
            Assert.False(inventory.TryCreateCluster(0, 0));              // already attached
            Assert.False(player.AddConfig(inventory.Get(0, 0).ClusterConfig));

            // 7 places plus one per core profile: the 9th is refused.
            foreach (ConfigType t in new[] { ConfigType.Agility, ConfigType.Gravity, ConfigType.Capacity })
                inventory.PrimitivesCollected[t] = 10;
            // The game starts with two clusters, and these six bring the core to eight, filling
            // the 7 + 1 places, so (4, 1) is refused though affordable.
            int[][] cells = { new[] { 1, 0 }, new[] { 1, 1 }, new[] { 1, 2 }, new[] { 3, 0 }, new[] { 3, 1 }, new[] { 4, 0 } };
            foreach (int[] c in cells)
            {
                Assert.True(inventory.TryCreateCluster(c[0], c[1]));
                inventory.Bond(inventory.Get(c[0], c[1]));
            }
            Assert.Equal(8, player.PlayerObject.AtomClusterList.Count);
            Assert.True(inventory.CanCreate(4, 1));
            Assert.False(inventory.TryCreateCluster(4, 1));
            // The expected 4 is 10 Agility atoms minus 1 + 2 + 3 spent on the bonds above.
            Assert.Equal(10 - 1 - 2 - 3, inventory.GetAtomCount(ConfigType.Agility));

            // Breaking gives the atoms back.
            player.RemoveClusterConfig(Attached(inventory.Get(1, 2).ClusterConfig));
            inventory.Break(inventory.Get(1, 2));
            Assert.Equal(7, inventory.GetAtomCount(ConfigType.Agility));
            Assert.True(inventory.TryCreateCluster(4, 1));
            EndGame();
        }

        [Fact]
        public void SwitchingCoreSwapsTheAttachedClustersAndRefundsTheirAtoms()
        {
            StartGame(-1, DialogResult.Cancel);
            World.Controllers.Player player = GameWorld.Player;
            Inventory inventory = player.Inventory;
            Profile first = player.ActiveProfile;
            Profile attack = new Profile(new ControllerCore(player.PlayerObject, ConfigType.Attack, 2f));
            inventory.Profiles.Add(attack);
            int atoms = inventory.GetAtomCount(ConfigType.Attack);

            // SwitchCoreProfile returns the profile that was active. The new core starts with no
            // clusters, the old ones are unequipped, and their refund raises the Attack count by
            // one.
            Assert.Same(first, player.SwitchCoreProfile(attack));
            Assert.Empty(player.PlayerObject.AtomClusterList);
            Assert.False(inventory.Get(0, 0).Equipped);
            Assert.Equal(atoms + 1, inventory.GetAtomCount(ConfigType.Attack));
            // The base attack now comes from the Attack core's own stat table.
            Assert.Equal(ControllerCore.GetStats(ConfigType.Attack)[ConfigType.Attack], player.PlayerObject.BaseAttack, 3);

            // Back on the first core its two clusters are bonded again.
            player.SwitchCoreProfile(first);
            Assert.Equal(2, player.PlayerObject.AtomClusterList.Count);
            Assert.True(inventory.Get(0, 0).Equipped);
            Assert.Equal(atoms, inventory.GetAtomCount(ConfigType.Attack));
            EndGame();
        }

        [Fact]
        public void HelpPagesTurnOnAnyPressAndCloseAfterTheLast()
        {
            StartGame(-1, DialogResult.Cancel);
            CustomizationScreen screen = new CustomizationScreen();
            UIEngine.AddScreen(screen);
            Rectangle help = Get<Button>(screen, "btnHelp").Bounds;
            MoveMouse(Middle(help));
            Raise("DiscreteInputPressed", InputType.LEFT_BUTTON, InputSource.MOUSE);
            Raise("DiscreteInputReleased", InputType.LEFT_BUTTON, InputSource.MOUSE);
            CustomizationTutorial tutorial = UIEngine.Screens.OfType<CustomizationTutorial>().Single();

            // Three presses from three different inputs (left mouse, the STOP key, right mouse)
            // each turn one page, taking CurrPage to 3.
            Raise("DiscreteInputPressed", InputType.LEFT_BUTTON, InputSource.MOUSE);
            Raise("DiscreteInputPressed", InputType.STOP, InputSource.KEYBOARD);
            Raise("DiscreteInputPressed", InputType.RIGHT_BUTTON, InputSource.MOUSE);
            Assert.Equal(3, tutorial.CurrPage);
            // One more press after the last page closes the help; after 30 steps the customization
            // screen is on top again.
            Raise("DiscreteInputPressed", InputType.LEFT_BUTTON, InputSource.MOUSE);
            GameFixture.Step(30);
            Assert.Same(screen, UIEngine.Screens.Last());
            EndGame();
        }

        #endregion

        #region Gameplay tutorial (16)

        [Fact]
        public void TutorialAdvancesOnItsInputAndIsSavedWithTheGame()
        {
            // Slot 6 is written by SaveGame below and its file deleted at the end.
            const int slot = 6;
            StartGame(slot, DialogResult.Yes);
            Assert.Equal(TutorialState.ForwardBackward, GameWorld.TutorialState);

            Raise("DiscreteInputPressed", InputType.STRAFE_LEFT, InputSource.KEYBOARD);   // not this step's input
            Raise("DiscreteInputPressed", InputType.MOVE_FORWARD, InputSource.KEYBOARD);
            // The step has not changed after 250 steps but has after 260, so the fade ends in
            // between; making it longer than 260 steps breaks both waits here.
            GameFixture.Step(250);
            Assert.Equal(TutorialState.ForwardBackward, GameWorld.TutorialState);   // "Well Done" still fading
            GameFixture.Step(10);
            Assert.Equal(TutorialState.SideStrafe, GameWorld.TutorialState);

            GameWorld.SaveGame();
            // Loading the slot back shows that the tutorial step is stored in the save.
            SavedGame saved = SavedGame.Load(slot);
            Assert.Equal(TutorialState.SideStrafe, saved.TutorialState);

            // A loaded game goes on from the saved step.
            UIEngine.RemoveAllScreens();
            UIEngine.AddScreen(new GameplayScreen(DifficultyLevel.Easy, slot, saved));
            UIEngine.Draw();
            GameFixture.Step(2);
            Assert.Equal(TutorialState.SideStrafe, GameWorld.TutorialState);
            Raise("DiscreteInputPressed", InputType.STRAFE_RIGHT, InputSource.KEYBOARD);
            // The same 260-step wait as for the first step carries SideStrafe on to MoveReticle.
            GameFixture.Step(260);
            Assert.Equal(TutorialState.MoveReticle, GameWorld.TutorialState);

            EndGame();
            // The files this test wrote are deleted before StartupConfigTests.Restart runs.
            File.Delete(Utilities.SavedGamePath + "SaveGame" + slot + ".xml");
            File.Delete(Utilities.DataPath + "config.xml");
            StartupConfigTests.Restart();
        }

        [Fact]
        public void AttackingStepWaitsForThePlayersHitAndInfoStepsGoOnByThemselves()
        {
            StartGame(-1, DialogResult.Cancel);
            // The true argument lets Activator use a non-public constructor, so only TutorialState
            // has to be set.
            SavedGame saved = (SavedGame)Activator.CreateInstance(typeof(SavedGame), true);
            saved.TutorialState = TutorialState.Attacking;
            // This tutorial is driven directly through its Update calls rather than by
            // GameFixture.Step.
            GameplayTutorial tutorial = new GameplayTutorial(saved);
            ControllerObject player = GameWorld.Player.PlayerObject, enemy = GameWorld.Boss;

            // A hit on the player does not count: after 300 updates the step is still Attacking.
            enemy.BulletDamage(player, Shot(enemy, WeaponType.Basic));
            for (int i = 0; i < 300; i++) tutorial.Update();
            Assert.Equal(TutorialState.Attacking, GameWorld.TutorialState);

            // Only the player's hit on the boss moves it on to LosingHealth.
            player.BulletDamage(enemy, Shot(player, WeaponType.Basic));
            for (int i = 0; i < 300; i++) tutorial.Update();
            Assert.Equal(TutorialState.LosingHealth, GameWorld.TutorialState);
            // An information step moves on after its text has shown, with no input.
            for (int i = 0; i < 1001; i++) tutorial.Update();
            // 1001 updates with no input carry LosingHealth on to DimensionCenter; a longer text
            // time would break this count.
            Assert.Equal(TutorialState.DimensionCenter, GameWorld.TutorialState);
            EndGame();
        }

        #endregion

        #region Configurations

        [Fact]
        public void OnShotShieldsHalveBackShotsTurnDamageIntoEnergyReflectOrGambleIt()
        {
            StartGame(-1, DialogResult.Cancel);
            World.Controllers.Player player = GameWorld.Player;
            ControllerObject core = player.PlayerObject, enemy = GameWorld.Boss;
            Inventory inventory = player.Inventory;
            Vector3 fromBehind = -core.ForwardDirection, fromAhead = core.ForwardDirection;
            // The Shield Of Gamble check at the end relies on this wrapper: under it, a 30 hit
            // comes back as 60.
            WithLowestRolls(() =>
            {
                player.AddConfig(inventory.Get(5, 1).ClusterConfig);                        // Rear Guard
                // Rear Guard halves 30 to 15 only for the direction -ForwardDirection; the
                // opposite direction passes the full 30.
                Assert.Equal(15f, EffectsOf(core).OnShot(enemy, fromBehind, 30f));
                Assert.Equal(30f, EffectsOf(core).OnShot(enemy, -fromBehind, 30f));
                // The shield turns toward the nearest enemy.
                enemy.Position = core.Position + 40f * core.RightDirection;
                GameFixture.Step(40);
                Vector3 aim = Get<Vector3>(Attached(inventory.Get(5, 1).ClusterConfig), "direction");
                Assert.True(Vector3.Dot(Vector3.Normalize(aim), Vector3.Normalize(enemy.Position - core.Position)) > 0.9f);
                player.RemoveClusterConfig(Attached(inventory.Get(5, 1).ClusterConfig));

                player.AddConfig(inventory.Get(5, 3).ClusterConfig);                        // Shield Of Life
                // Shield Of Life returns -30 for a 30 hit, a negative damage value.
                Assert.Equal(-30f, EffectsOf(core).OnShot(enemy, fromAhead, 30f));
                player.RemoveClusterConfig(Attached(inventory.Get(5, 3).ClusterConfig));

                player.AddConfig(inventory.Get(5, 5).ClusterConfig);                        // Shield Of Vengence
                float enemyHealth = enemy.Health;
                // Shield Of Vengence lets none of the 30 through and takes all of it off the
                // shooter's health.
                Assert.Equal(0f, EffectsOf(core).OnShot(enemy, fromAhead, 30f));
                Assert.Equal(enemyHealth - 30f, enemy.Health);
                player.RemoveClusterConfig(Attached(inventory.Get(5, 5).ClusterConfig));

                player.AddConfig(inventory.Get(5, 6).ClusterConfig);                        // Shield Of Gamble
                Assert.Equal(60f, EffectsOf(core).OnShot(enemy, fromAhead, 30f));
            });
            EndGame();
        }

        private static EffectsManager EffectsOf(ControllerObject core)
        {
            // Reads the core's private mEffectManager field; its OnShot returns the damage left
            // after the attached shields.
            return Get<EffectsManager>(core, "mEffectManager");
        }

        [Fact]
        public void StatConfigsActWhileAttachedAndAreUndoneWhenRemoved()
        {
            StartGame(-1, DialogResult.Cancel);
            World.Controllers.Player player = GameWorld.Player;
            ControllerObject core = player.PlayerObject, enemy = GameWorld.Boss;
            Inventory inventory = player.Inventory;
            float thrust = core.ForwardThrustCoefficient, side = core.SideThrustCoefficient, cost = core.WeaponCostCoeff;
            // Each of these six must attach; the checks below read their effects and then their
            // removal.
            int[][] cells = { new[] { 1, 1 }, new[] { 2, 2 }, new[] { 2, 3 }, new[] { 3, 1 }, new[] { 4, 1 }, new[] { 3, 3 } };
            foreach (int[] c in cells)
                Assert.True(player.AddConfig(inventory.Get(c[0], c[1]).ClusterConfig));

            // Two configs add 0.05 and 0.2, so a base thrust of 1.0 would be expected to read 1.25
            // to four decimals.
            Assert.Equal(thrust + 0.05f + 0.2f, core.ForwardThrustCoefficient, 4);     // Journeyman, Adventurer
            Assert.Equal(side + 0.05f, core.SideThrustCoefficient, 4);
            Assert.True(core.GetState(ControllerObjectState.Boost));
            Assert.True(core.GetState(ControllerObjectState.Calm));
            // Efficiency scales weapon cost by 0.75 rather than subtracting a fixed amount.
            Assert.Equal(cost * 0.75f, core.WeaponCostCoeff, 4);                       // Efficiency
            // Friction Field slows an enemy in the gravity field until it leaves.
            float enemyThrust = enemy.ForwardThrustCoefficient;
            // Friction Field takes 0.3 off the enemy's thrust on entering and gives back exactly
            // that on leaving.
            core.EnterGravField(enemy);
            Assert.Equal(enemyThrust - 0.3f, enemy.ForwardThrustCoefficient, 4);
            core.LeaveGravField(enemy);
            Assert.Equal(enemyThrust, enemy.ForwardThrustCoefficient, 4);

            foreach (int[] c in cells)
                player.RemoveClusterConfig(Attached(inventory.Get(c[0], c[1]).ClusterConfig));
            // Removing every cluster must restore each value read before, so each effect has to
            // undo exactly what it applied.
            Assert.Equal(thrust, core.ForwardThrustCoefficient, 4);
            Assert.Equal(side, core.SideThrustCoefficient, 4);
            Assert.False(core.GetState(ControllerObjectState.Boost));
            Assert.False(core.GetState(ControllerObjectState.Calm));
            Assert.Equal(cost, core.WeaponCostCoeff, 4);
            EndGame();
        }

        [Fact]
        public void MiracleResurrectsOnceAMinute()
        {
            StartGame(-1, DialogResult.Cancel);
            ControllerObject core = GameWorld.Player.PlayerObject, enemy = GameWorld.Boss;
            Assert.True(GameWorld.Player.AddConfig(GameWorld.Player.Inventory.Get(4, 4).ClusterConfig));

            // Health + 1 is a lethal hit. The first time, Miracle keeps the core and sets its
            // health to half of MaxHealth.
            enemy.Damage(core, core.Health + 1);
            Assert.False(core.NeedRemoval);
            Assert.Equal(core.MaxHealth / 2, core.Health);

            // A second lethal hit straight after is not saved; the test does not wait for the
            // interval to pass.
            enemy.Damage(core, core.Health + 1);
            Assert.True(core.NeedRemoval);
            EndGame();
        }

        [Fact]
        public void HitsApplyTheGunsEffectsLeechAndOverpower()
        {
            StartGame(-1, DialogResult.Cancel);
            World.Controllers.Player player = GameWorld.Player;
            ControllerObject core = player.PlayerObject, enemy = GameWorld.Boss;
            Inventory inventory = player.Inventory;

            // Overpower makes the shots 20% stronger.
            player.AddConfig(inventory.Get(0, 3).ClusterConfig);
            // With Overpower attached, the bullet's power is the Basic power times 1.2, so 10
            // would become 12.
            Assert.Equal(Weapon.GetWeaponProperty(WeaponType.Basic).Power * 1.2f, Shot(core, WeaponType.Basic).WeaponProperty.Power, 3);

            // A slowing spark slows what it hits (its thrust is halved while it lasts).
            Assert.Equal(0, Get<int>(enemy, "mSlowTimer"));
            core.BulletDamage(enemy, Shot(core, WeaponType.SlowingShot));
            Assert.Equal(500, Get<int>(enemy, "mSlowTimer"));

            // A leech spark drains its host into the shooter, one point a frame.
            core.Health = core.MaxHealth / 2;
            // The collision puts the leech on the enemy. Ten EffectsManager updates then give the
            // core +10 and the enemy -10.
            Shot(core, WeaponType.LeechShot).CollideWithController(enemy);
            float coreHealth = core.Health, enemyHealth = enemy.Health;
            for (int i = 0; i < 10; i++)
                EffectsOf(core).Update();
            Assert.Equal(coreHealth + 10, core.Health);
            Assert.Equal(enemyHealth - 10, enemy.Health);
            EndGame();
        }

        #endregion
    }
}
