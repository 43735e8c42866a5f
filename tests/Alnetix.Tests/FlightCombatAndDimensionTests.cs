/*
 * Drives a started game through the UI engine and input events raised through the fixture,
 * stepping the world a set number of updates and then checking the player's core, the boss, the
 * dimension, the inventory and the startup config. Most tests share StartGame as setup, which
 * builds a gameplay screen, closes its prompt and disables every AI in the list, and those tests
 * finish with EndGame. Tests that change StartupConfig keep the prior flag values and write them
 * back and save at the end. Private state is reached by name through the fixture's Get helper and
 * through reflection.
 */
using System;
using System.Linq;
using System.Reflection;
using Alnetix.UI;
using Alnetix.UI.Controls;
using Alnetix.UI.Screens;
using Alnetix.World;
using Alnetix.World.GameObjects;
using Alnetix.World.Inventories;
using Alnetix.World.Particles;
using AlnetixUtil;
using Inputs;
using Microsoft.Xna.Framework;
using VelraRix.Configs;
using Xunit;
using static Alnetix.Tests.GameFixture;

namespace Alnetix.Tests
{
    /// <summary>
    /// Flying the core, firing and targeting, collecting energy and
    /// atoms, shifting dimension, and the end game with the unlocks and easter eggs.
    /// </summary>
    public class FlightCombatAndDimensionTests
    {
        /// <summary>
        /// Raises one continuous keyboard press and then steps one update, once per frame, so
        /// presses and updates alternate; the default is one of each.
        /// </summary>
        private static void Hold(InputType type, int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                Raise("ContinuousInputPressed", type, InputSource.KEYBOARD);
                GameFixture.Step(1);
            }
        }

        /// <summary>
        /// Starts a new Easy game as the slot picker does, closes the tutorial prompt and lets the
        /// core fade in. The AIs are switched off so that nothing shoots at the player. With
        /// lowest rolls the game starts in the Attack dimension, whose boss carries only the Twin
        /// Spark, the Adventurer and the Basic Spark, and the skybox faces show the other six
        /// dimensions in order: Agility on +X, Speed on -X, ... Stealth on -Z.
        /// </summary>
        private static GameplayScreen StartGame(bool lowestRolls = false)
        {
            // The fixture starts before the screen is built, and the screen list is cleared so
            // that Single can later find only the new gameplay screen.
            GameFixture.Start();
            Action start = () =>
            {
                UIEngine.RemoveAllScreens();
                UIEngine.AddScreen(new GameplayScreen(DifficultyLevel.Easy, -1, null));
                UIEngine.Draw();
                GameFixture.Step(2);
            };
            // Only construction and the first two updates run under lowest rolls, so the level
            // layout is fixed while later updates use ordinary rolls.
            if (lowestRolls)
                WithLowestRolls(start);
            else
                start();
            // Single throws unless exactly one prompt screen is up, so the new game must have
            // shown the tutorial prompt.
            UIEngine.Screens.OfType<PromptScreen>().Single().ExitScreen();
            GameFixture.Step(2);
            // AIs are switched off after the prompt closes and before the 25 fade-in updates.
            GameWorld.AIManager.AIList.ForEach(ai => ai.Enabled = false);
            GameFixture.Step(25);
            return UIEngine.Screens.OfType<GameplayScreen>().Single();
        }

        /// <summary>
        /// Creates an enemy of the given type with every atom base stat set to 1, registers it with
        /// physics and the AI manager, and disables the last AI in the list, the one just added.
        /// </summary>
        private static ControllerObject AddEnemy(ConfigType type, Vector3 position)
        {
            ControllerObject enemy = new ControllerObject(type, position, 5, false, false);
            ConfigTypeHelper.ForEachAtom(stat => enemy.SetBaseStat(stat, 1));
            GameWorld.PhysicsEngine.Add(enemy);
            GameWorld.AIManager.AddAI(enemy);
            GameWorld.AIManager.AIList.Last().Enabled = false;
            return enemy;
        }

        /// <summary>Sets the energy consumed in a dimension, as pickups there add it up.</summary>
        private static void SetConsumed(ConfigType type, int energy)
        {
            // Writes straight into the dimension's private consumed-energy collection by type,
            // without any pickup; the shift and end-game checks below react to these values.
            Get<AtomCollection>(GameWorld.Dimension, "mConsumedEnergy")[type] = energy;
        }

        private static float Degrees(Vector3 a, Vector3 b)
        {
            // Angle in degrees from the arccosine of the dot product, so the inputs should be unit
            // vectors; the clamp keeps rounding just past ±1 from turning Acos into NaN. Example:
            // (1,0,0) and (0,0,1) give acos(0) = 90.
            return (float)(Math.Acos(MathHelper.Clamp(Vector3.Dot(a, b), -1f, 1f)) * 180 / Math.PI);
        }

        #region Flight (9)

        [Fact]
        public void FlightKeysThrustStrafeAndStopTheCore()
        {
            StartGame();
            ControllerObject core = GameWorld.Player.PlayerObject;
            Vector3 start = core.Position;

            // Thirty held updates must bring thrust to MaxForwardThrust and carry the core more
            // than 10 units along its forward axis.
            Hold(InputType.MOVE_FORWARD, 30);
            Assert.Equal(core.MaxForwardThrust, core.ForwardThrust);
            Assert.True(Vector3.Dot(core.Position - start, core.ForwardDirection) > 10f);

            // One held update sets side thrust to minus SideSpeed for a left strafe, and the
            // release clears it at once, with no update in between.
            Hold(InputType.STRAFE_LEFT);
            Assert.Equal(-core.SideSpeed, core.SideThrust);
            Raise("DiscreteInputReleased", InputType.STRAFE_LEFT, InputSource.KEYBOARD);
            Assert.Equal(0f, core.SideThrust);

            // STOP zeroes forward thrust at once, and a single backward update then gives the full
            // minus ForwardSpeed rather than a ramp.
            Raise("DiscreteInputPressed", InputType.STOP, InputSource.KEYBOARD);
            Assert.Equal(0f, core.ForwardThrust);
            Hold(InputType.MOVE_BACKWARD);
            Assert.Equal(-core.ForwardSpeed, core.ForwardThrust);
            EndGame();
        }

        [Fact]
        public void HeldLeftButtonTurnsTowardTheMouseAndTheWheelZooms()
        {
            StartGame();
            ControllerObject core = GameWorld.Player.PlayerObject;
            Vector3 forward = core.ForwardDirection, right = core.RightDirection;

            // Free flight starts once the button has been held for 8 updates, and the core then
            // turns toward the side the mouse is on: about 10 degrees in the first second at 300
            // pixels from the centre.
            MoveMouse(InputController.ScreenCenter + new Vector2(300, 0));
            Raise("DiscreteInputPressed", InputType.LEFT_BUTTON, InputSource.MOUSE);
            GameFixture.Step(7);
            Assert.False(GameWorld.Player.IsFreeFlight);
            GameFixture.Step(1);
            Assert.True(GameWorld.Player.IsFreeFlight);
            GameFixture.Step(60);
            Assert.InRange(Degrees(forward, core.ForwardDirection), 5f, 45f);
            Assert.True(Vector3.Dot(core.ForwardDirection, right) > 0f);
            Raise("DiscreteInputReleased", InputType.LEFT_BUTTON, InputSource.MOUSE);
            Assert.False(GameWorld.Player.IsFreeFlight);

            // Each wheel step zooms by 0.1, whatever its size, within 0.1 to 2.0.
            float zoom = GameWorld.Camera.ZoomScale;
            // One scroll event moves the zoom by one step whatever its size, and a positive change
            // lowers ZoomScale.
            Raise("MouseScrollValueChanged", 240, 240);
            Assert.Equal(zoom - 0.1f, GameWorld.Camera.ZoomScale, 3);
            // Thirty steps of 0.1 would add 3.0, more than the whole range spans, so ending at
            // exactly 2.0 shows the upper clamp.
            for (int i = 0; i < 30; i++)
                Raise("MouseScrollValueChanged", 0, -120);
            Assert.Equal(2.0f, GameWorld.Camera.ZoomScale, 3);
            EndGame();
        }

        [Fact]
        public void DoubleTapBoostsOnlyWithTheBoostClusterAndCoolsDown()
        {
            StartGame();
            World.Controllers.Player player = GameWorld.Player;
            ControllerObject core = player.PlayerObject;

            // Without the Boost cluster a double tap does nothing, and motion blur stays off.
            Raise("InputPressedTwice", InputType.MOVE_FORWARD, InputSource.KEYBOARD);
            Assert.False(GameWorld.UseMotionBlur);

            // Cell (2, 3) of the inventory holds the cluster, and AddConfig must report that it
            // was attached.
            Assert.True(player.AddConfig(player.Inventory.Get(2, 3).ClusterConfig));   // Boost
            Raise("InputPressedTwice", InputType.MOVE_FORWARD, InputSource.KEYBOARD);
            // The dash sets linear velocity directly to forward times Speed times 50; for example,
            // Speed 4 gives a velocity of length 200 along ForwardDirection.
            Assert.Equal(core.ForwardDirection * core.Speed * 50f, core.MainActor.LinearVelocity);
            Assert.True(GameWorld.UseMotionBlur);
            Hold(InputType.MOVE_FORWARD);                                               // ignored while dashing
            Assert.Equal(0f, core.ForwardThrust);
            // After 59 more updates, 60 counting the held one, the dash is over: blur is off and
            // linear damping reads 5.
            GameFixture.Step(59);
            Assert.False(GameWorld.UseMotionBlur);
            Assert.Equal(5f, core.MainActor.LinearDamping);

            // The cooldown runs 120 updates from the start of the dash.
            Vector3 velocity = core.MainActor.LinearVelocity;
            // At 60 updates into the cooldown, a backward double tap leaves the velocity
            // unchanged.
            Raise("InputPressedTwice", InputType.MOVE_BACKWARD, InputSource.KEYBOARD);
            Assert.Equal(velocity, core.MainActor.LinearVelocity);
            // Sixty more updates bring the count to 120 from the start of the dash, so the
            // backward dash now applies with the direction reversed.
            GameFixture.Step(60);
            Raise("InputPressedTwice", InputType.MOVE_BACKWARD, InputSource.KEYBOARD);
            Assert.Equal(-core.ForwardDirection * core.Speed * 50f, core.MainActor.LinearVelocity);
            EndGame();
        }

        #endregion

        #region Fire and target (10)

        [Fact]
        public void AShotHitsThroughPhysicsAndAKillIsCounted()
        {
            // Lowest rolls fix the dimension as Attack and fix the boss's clusters, so the Attack
            // records below can be predicted.
            GameplayScreen screen = StartGame(true);
            World.Controllers.Player player = GameWorld.Player;
            ControllerObject core = player.PlayerObject, boss = GameWorld.Boss;
            // The boss is placed 60 units straight ahead, well within shot range.
            boss.Position = core.Position + 60f * core.ForwardDirection;
            float health = boss.Health;

            // The starting Basic Spark fires on the right button; the hit targets the boss.
            core.Fire(boss.Position - core.Position);
            // Stepping stops at the first update that lowers the boss's health, after at most 30
            // updates.
            for (int i = 0; i < 30 && boss.Health == health; i++)
                GameFixture.Step(1);
            Assert.True(boss.Health < health);
            Assert.Same(boss, core.Target);

            // The kill is counted, the boss's core becomes a profile, its undiscovered cluster
            // is unlocked, and it drops energy and (with a lowest roll) an atom.
            Assert.True(boss.AddConfig(player.Inventory.Get(0, 6).ClusterConfig));     // Alnetix Spark
            // Health of 1 makes the next hit lethal.
            boss.Health = 1f;
            // The counts are taken before the kill so that the drop can be measured as a
            // difference.
            int particles = EnergyParticle.CurrEnergyParticleCount, atoms = GameWorld.PhysicsEngine.FreeAtomsCount;
            WithLowestRolls(() =>
            {
                // The 20 updates and the second shot run inside the lowest-roll scope, so the drop
                // roll is the lowest one.
                GameFixture.Step(20);
                core.Fire(boss.Position - core.Position);
                for (int i = 0; i < 30 && !boss.NeedRemoval; i++)
                    GameFixture.Step(1);
            });
            Assert.True(boss.NeedRemoval);
            Assert.Equal(1, player.KilledRecords[ConfigType.Attack]);
            Assert.True(player.BossKilledRecords[(int)ConfigType.Attack]);
            Assert.Contains(player.Inventory.Profiles, p => p.ControllerCore.ConfigType == ConfigType.Attack);
            Assert.True(player.Inventory.IsEnabled(0, 6));
            // With the lowest roll, the kill yields 49 new energy particles and exactly one new
            // free atom.
            Assert.Equal(49, EnergyParticle.CurrEnergyParticleCount - particles);
            Assert.Equal(atoms + 1, GameWorld.PhysicsEngine.FreeAtomsCount);
            Assert.Contains("Attack core obtained", Notifications(screen));
            Assert.Contains("Alnetix Spark unlocked", Notifications(screen));
            EndGame();
        }

        [Fact]
        public void TargetKeysPickTheNextOrNearestEnemyAndFarTargetsAreDropped()
        {
            StartGame();
            ControllerObject core = GameWorld.Player.PlayerObject, boss = GameWorld.Boss;
            // Both enemies lie on +Z from the core, 200 and 400 units away, with their AI switched
            // off.
            ControllerObject near = AddEnemy(ConfigType.Speed, core.Position + new Vector3(0, 0, 200));
            ControllerObject far = AddEnemy(ConfigType.Defense, core.Position + new Vector3(0, 0, 400));
            MoveMouse(Vector2.Zero);
            GameFixture.Step(1);

            // The boss comes first in the list but, thousands of units off, out of reach.
            Assert.True(boss.DistanceTo(core) > 1000f);
            // NEXT_TARGET cycles near, far, near and never picks the boss, which is beyond reach.
            Raise("DiscreteInputPressed", InputType.NEXT_TARGET, InputSource.KEYBOARD);
            Assert.Same(near, core.Target);
            Raise("DiscreteInputPressed", InputType.NEXT_TARGET, InputSource.KEYBOARD);
            Assert.Same(far, core.Target);
            Raise("DiscreteInputPressed", InputType.NEXT_TARGET, InputSource.KEYBOARD);
            Assert.Same(near, core.Target);
            near.NeedRemoval = true;                                        // a killed one is skipped
            Raise("DiscreteInputPressed", InputType.NEXT_TARGET, InputSource.KEYBOARD);
            Assert.Same(far, core.Target);

            // With near marked for removal, far is the only enemy in reach, so NEAREST_TARGET
            // picks it.
            Raise("DiscreteInputPressed", InputType.NEAREST_TARGET, InputSource.KEYBOARD);
            Assert.Same(far, core.Target);
            far.Position = core.Position + new Vector3(600, 0, 900);        // 1082 away, in range on each axis
            // Within two updates the target is cleared once it is beyond reach.
            GameFixture.Step(2);
            Assert.Null(core.Target);
            EndGame();
        }

        [Fact]
        public void ShotsReachNoFartherThanTheirRange()
        {
            StartGame();
            ControllerObject core = GameWorld.Player.PlayerObject, boss = GameWorld.Boss;
            // Clearing first leaves the boss with only the two clusters added next, so only their
            // shots are fired.
            boss.ClearClusters();
            Assert.True(boss.AddConfig(GameWorld.Player.Inventory.Get(0, 4).ClusterConfig));      // Hex Spark
            Assert.True(boss.AddConfig(GameWorld.Player.Inventory.Get(1, 2).ClusterConfig));      // Homing Spark
            float health = core.Health;

            // Fired at the player from 2000 units, the hexagon of shots stops at 1000, and the
            // homing shot, which speeds up as it seeks, ends 1000 units from the boss.
            boss.Position = core.Position + new Vector3(0, 0, 2000);
            // Unchanged health after 300 updates shows that no shot covered the 2000 units.
            boss.Fire(core.Position - boss.Position);
            GameFixture.Step(300);
            Assert.Equal(health, core.Health);

            // From 100 units the same volley hits within 30 updates, which shows that the boss
            // does fire and hit.
            boss.Position = core.Position + new Vector3(0, 0, 100);
            boss.Fire(core.Position - boss.Position);
            GameFixture.Step(30);
            Assert.True(core.Health < health);
            EndGame();
        }

        [Fact]
        public void AFarBossTurnsBackToTheCentre()
        {
            StartGame();
            // A Speed boss far out and at rest, already facing the centre, heads back to it, as
            // Gravity, Capacity, Defense and Stealth bosses do.
            ControllerObject boss = new ControllerObject(ConfigType.Speed, new Vector3(600, 0, 800), 50, false, true);
            ConfigTypeHelper.ForEachAtom(type => boss.SetBaseStat(type, 5));
            // The orientation turns +Z toward minus the position, that is, toward the origin.
            boss.Orientation = GameEngine.RotateToVector(Vector3.UnitZ, -boss.Position);
            GameWorld.PhysicsEngine.Add(boss);
            GameWorld.AIManager.AddAI(boss);
            GameFixture.Step(600);
            // After 600 updates it must be within 900 units of the origin, at least 100 units
            // closer than its start.
            Assert.True(boss.Position.Length() < 900f);
            EndGame();
        }

        #endregion

        #region Pickups (11)

        [Fact]
        public void EnergyRestoresHealthAndAtomsGoToTheInventoryWithTheirNotice()
        {
            GameplayScreen screen = StartGame();
            World.Controllers.Player player = GameWorld.Player;
            ControllerObject core = player.PlayerObject;
            Dimension dimension = GameWorld.Dimension;
            // Health starts at 1000, so one energy particle must add 100, plus up to 60 updates of
            // regeneration.
            core.Health = 1000f;
            int consumed = dimension.ConsumedEnergy;

            // The particle is placed 40 units along +Z at rest, and the loop steps until
            // ConsumedEnergy changes, for at most 60 updates.
            GameWorld.ParticlesEngine.AddEnergyParticle(core.Position + new Vector3(0, 0, 40), Vector3.Zero);
            for (int i = 0; i < 60 && dimension.ConsumedEnergy == consumed; i++)
                GameFixture.Step(1);
            Assert.Equal(consumed + 1, dimension.ConsumedEnergy);
            Assert.InRange(core.Health, 1100f, 1100f + 60 * core.RegenHealthRate);

            int atoms = player.Inventory.GetAtomCount(ConfigType.Speed);
            for (int n = 1; n <= 2; n++)
            {
                // Each atom is placed 30 units above the core and given 30 updates to be
                // collected.
                GameWorld.PhysicsEngine.Add(new Atom(null, ConfigType.Speed, core.Position + new Vector3(0, 30, 0)));
                GameFixture.Step(30);
            }
            Assert.Equal(atoms + 2, player.Inventory.GetAtomCount(ConfigType.Speed));
            // Each atom also counts one unit of consumed energy, so one particle and two atoms
            // give consumed + 3.
            Assert.Equal(consumed + 3, dimension.ConsumedEnergy);
            // The two pickups merge into a single notice with a count of 2.
            Assert.Equal("Picked up 2 speed atoms", Notifications(screen).Last());
            EndGame();
        }

        #endregion

        #region Dimension shift (12)

        [Fact]
        public void ShiftIsRefusedOnAnExhaustedFaceAndOtherwiseChangesTheDimension()
        {
            StartGame();
            Dimension dimension = GameWorld.Dimension;
            ConfigType primary = dimension.PrimaryType;
            // With the mouse at the centre, projecting through the skybox orientation and the
            // camera view gives the direction whose face GetColor maps to a type.
            MoveMouse(InputController.ScreenCenter);
            Vector3 aim = GameWorld.MouseSelector.ProjectMouse(Matrix.CreateFromQuaternion(dimension.Skybox.Orientation) * GameWorld.Camera.ViewTransform);
            ConfigType aimed = (ConfigType)dimension.GetColor(aim);

            // Consuming the aimed dimension's whole maximum exhausts it, so the shift key is
            // ignored.
            SetConsumed(aimed, dimension.MaxRemainingEnergy);
            Raise("DiscreteInputPressed", InputType.SHIFT_DIMENSION, InputSource.KEYBOARD);
            Assert.False(dimension.IsShiftingDimension);

            SetConsumed(aimed, 0);
            Raise("DiscreteInputPressed", InputType.SHIFT_DIMENSION, InputSource.KEYBOARD);
            Assert.True(dimension.IsShiftingDimension);
            Assert.Equal(aimed, dimension.NewPrimaryType);
            // The shift takes 101 updates: after 100 the old primary type is still set, and one
            // update later the new one is.
            GameFixture.Step(100);
            Assert.Equal(primary, dimension.PrimaryType);
            GameFixture.Step(1);
            Assert.Equal(aimed, dimension.PrimaryType);
            Assert.False(dimension.IsShiftingDimension);
            Assert.Equal(aimed, GameWorld.Boss.ConfigType);                 // the level is made anew
            EndGame();
        }

        [Fact]
        public void ShiftIsRefusedWhileShiftingAndOnABlackFace()
        {
            StartGame(true);
            Dimension dimension = GameWorld.Dimension;
            // ShiftDimension(Vector3) is looked up with the fixture's binding flags so that a face
            // can be chosen by direction rather than by mouse.
            MethodInfo shift = typeof(Dimension).GetMethod("ShiftDimension", Any, null, new[] { typeof(Vector3) }, null);
            Assert.Equal(ConfigType.Attack, dimension.PrimaryType);
            // Under lowest rolls +X shows Agility and -X shows Speed.
            Assert.Equal((int)ConfigType.Agility, dimension.GetColor(Vector3.UnitX));
            Assert.Equal((int)ConfigType.Speed, dimension.GetColor(-Vector3.UnitX));

            // A face whose dimension is used up turns black at the next load and matches none.
            SetConsumed(ConfigType.Speed, dimension.MaxRemainingEnergy);
            // Reloading Attack under lowest rolls keeps the layout, but the used-up Speed face now
            // reads -1.
            WithLowestRolls(() => dimension.LoadDimension((int)ConfigType.Attack));
            Assert.Equal(-1, dimension.GetColor(-Vector3.UnitX));
            shift.Invoke(dimension, new object[] { -Vector3.UnitX });
            Assert.False(dimension.IsShiftingDimension);

            // A valid face starts the shift and sets the new type, and a second request made while
            // it runs leaves NewPrimaryType unchanged.
            shift.Invoke(dimension, new object[] { Vector3.UnitX });
            Assert.Equal(ConfigType.Agility, dimension.NewPrimaryType);
            shift.Invoke(dimension, new object[] { Vector3.UnitY });        // Gravity's face, refused
            Assert.Equal(ConfigType.Agility, dimension.NewPrimaryType);
            EndGame();
        }

        #endregion

        #region End game and unlocks (22)

        [Fact]
        public void ConsumingEveryDimensionEndsTheGameAndUnlocksImpossibleMode()
        {
            StartupConfig config = StartupConfig.CurrentConfig;
            uint flags = config.Flags;
            GameplayScreen screen = StartGame();
            Dimension dimension = GameWorld.Dimension;
            ControllerObject core = GameWorld.Player.PlayerObject;
            // Every dimension is marked fully consumed and then the current one is set two short,
            // so exactly two more units end the game.
            ConfigTypeHelper.ForEachAtom(type => SetConsumed(type, dimension.MaxRemainingEnergy));
            SetConsumed(dimension.PrimaryType, dimension.MaxRemainingEnergy - 2);
            // Clearing the unlock first means the assert after the restart can only pass if the
            // end game sets it.
            config.ImpossibleModeUnlocked = false;

            // One unit added through ConsumedEnergy is not yet enough, and the atom pickup
            // supplies the last one.
            dimension.ConsumedEnergy++;
            Assert.False(GameWorld.Player.IsEndGame);
            GameWorld.PhysicsEngine.Add(new Atom(null, ConfigType.Speed, core.Position + new Vector3(0, 30, 0)));
            GameFixture.Step(30);
            Assert.True(GameWorld.Player.IsEndGame);
            // The unlock is checked through the config that the restart leaves current.
            StartupConfigTests.Restart();
            Assert.True(StartupConfig.CurrentConfig.ImpossibleModeUnlocked);

            // Input is ignored, and after 600 updates the HUD gives way to the ejection message.
            Hold(InputType.MOVE_FORWARD);
            Assert.Equal(0f, core.ForwardThrust);
            GameFixture.Step(600);
            // The screen's private endGameTimer reads 0 once the 600 updates have run.
            Assert.Equal(0, Get<int>(screen, "endGameTimer"));
            EndGame();
            // Only Flags were changed, so only Flags are restored and saved.
            StartupConfig.CurrentConfig.Flags = flags;
            StartupConfig.CurrentConfig.Save();
        }

        [Fact]
        public void EasterEggsSetTheirFlagsAndEnableTheirSpecialItems()
        {
            StartupConfig config = StartupConfig.CurrentConfig;
            uint flags = config.Flags, eggs = config.EFlags;
            // All easter-egg flags are cleared first, so each assert sees its egg go from off to
            // on.
            config.EFlags = 0;
            StartGame();
            World.Controllers.Player player = GameWorld.Player;
            Inventory inventory = player.Inventory;
            try
            {
                player.PlayerObject.Position = new Vector3(10, 0, 0);          // 0: near the centre
                GameFixture.Step(2);
                Assert.True(config.GetEasterEggEnabled(0));

                GameWorld.Dimension.RemainingEnergy = 0;                        // 2: a dimension drained
                Assert.True(config.GetEasterEggEnabled(2));

                // Egg 3 stays off until the seventh boss type is recorded; each record is followed
                // by a call to UpdateNumEngines.
                for (int i = 0; i < 7; i++)                                     // 3: every boss type
                {
                    Assert.False(config.GetEasterEggEnabled(3));
                    player.BossKilledRecords[i] = true;
                    player.UpdateNumEngines();
                }
                Assert.True(config.GetEasterEggEnabled(3));

                // Every atom count is set to 100 except Stealth at 99, so the Attack pickup leaves
                // Stealth short and the Stealth pickup completes the set.
                ConfigTypeHelper.ForEachAtom(type => inventory.PrimitivesCollected[type] = 100);
                inventory.PrimitivesCollected[ConfigType.Stealth] = 99;
                inventory.PickUp(ConfigType.Attack);
                Assert.False(config.GetEasterEggEnabled(4));
                inventory.PickUp(ConfigType.Stealth);                          // 4: 100 of every atom
                Assert.True(config.GetEasterEggEnabled(4));

                // 6: firing with six special clusters attached (Omega 13 left off).
                foreach (int col in new[] { 0, 1, 2, 3, 5, 6 })
                {
                    // Firing before each attachment keeps egg 6 off with five or fewer clusters,
                    // and it turns on only when the button is pressed after the sixth.
                    Hold(InputType.RIGHT_BUTTON);
                    Assert.False(config.GetEasterEggEnabled(6));
                    Assert.True(player.AddConfig(inventory.GetSpecialItem(col).ClusterConfig));
                }
                Hold(InputType.RIGHT_BUTTON);
                Assert.True(config.GetEasterEggEnabled(6));

                // 5: the strip left of the special items, shown once an egg is found.
                CustomizationScreen customization = new CustomizationScreen();
                UIEngine.AddScreen(customization);
                // The strip is read from the screen's private specialItems field.
                SpecialItemsViewer special = Get<SpecialItemsViewer>(customization, "specialItems");
                Assert.True(special.Visible);
                // The click lands 10 pixels inside the strip's left edge, at half its height.
                MoveMouse(new Vector2(special.Bounds.X + 10, special.Bounds.Y + special.Bounds.Height / 2));
                Raise("DiscreteInputPressed", InputType.LEFT_BUTTON, InputSource.MOUSE);
                Assert.True(config.GetEasterEggEnabled(5));

                // Each found egg enables the special item with the same index, and egg 1, set only
                // on the credits screen, leaves item 1 disabled.
                foreach (int egg in new[] { 0, 2, 3, 4, 5, 6 })
                    Assert.True(inventory.IsEnabledSpecial(egg));
                Assert.False(inventory.IsEnabledSpecial(1));
                StartupConfigTests.Restart();
                Assert.True(StartupConfig.CurrentConfig.EasterEggsUnlocked);
                Assert.Equal(config.EFlags, StartupConfig.CurrentConfig.EFlags);
            }
            finally
            {
                // The finally block restores and saves both flag words even when an assert throws.
                EndGame();
                StartupConfig.CurrentConfig.Flags = flags;
                StartupConfig.CurrentConfig.EFlags = eggs;
                StartupConfig.CurrentConfig.Save();
            }
        }

        [Fact]
        public void ACreditsPortraitClickSetsEasterEggOne()
        {
            StartupConfig config = StartupConfig.CurrentConfig;
            uint flags = config.Flags, eggs = config.EFlags;
            // Clearing EFlags makes egg 1 start off.
            config.EFlags = 0;
            GameFixture.Start();
            CreditsScreen credits = new CreditsScreen();
            UIEngine.AddScreen(credits);
            GameFixture.Step(1);

            // The portraits fill 150 x 165 pixels from (100, 225) of the 800 x 600 UI.
            MoveMouse(new Vector2(90, 300));
            credits.DiscreteInputPressed(InputType.LEFT_BUTTON, InputSource.MOUSE);
            Assert.False(config.GetEasterEggEnabled(1));
            credits = new CreditsScreen();
            UIEngine.AddScreen(credits);
            GameFixture.Step(1);
            // x = 150 and y = 300 fall inside the portrait area, 100 to 250 across and 225 to 390
            // down.
            MoveMouse(new Vector2(150, 300));
            credits.DiscreteInputPressed(InputType.LEFT_BUTTON, InputSource.MOUSE);
            Assert.True(config.GetEasterEggEnabled(1));
            // Within 30 updates after the hit, the credits screen has left the screen list.
            GameFixture.Step(30);
            Assert.DoesNotContain(UIEngine.Screens, s => s is CreditsScreen);
            // These restores run only when every assert has passed, since there is no finally
            // here.
            config.Flags = flags;
            config.EFlags = eggs;
            config.Save();
        }

        #endregion
    }
}
