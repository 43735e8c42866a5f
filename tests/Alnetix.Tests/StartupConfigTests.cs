using System.IO;
using AlnetixUtil;
using Inputs;
using Microsoft.Xna.Framework.Input;
using VelraRix.Configs;
using Xunit;

// The game and its settings share static state and one data folder, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Alnetix.Tests
{
    /// <summary>
    /// The settings program's jobs: config.xml written by Save and read back at the next start,
    /// the default keys, and the fall-back on a missing or broken file.
    /// </summary>
    public class StartupConfigTests
    {
        private static readonly string gConfigFile = Utilities.DataPath + "config.xml";

        /// <summary>
        /// Runs StartupConfig's static constructor again, as a new start of the program would.
        /// </summary>
        internal static void Restart()
        {
            typeof(StartupConfig).TypeInitializer.Invoke(null, null);
        }

        [Fact]
        public void SavedSettingsAreReadAtTheNextStart()
        {
            StartupConfig config = StartupConfig.CurrentConfig;
            config.Resolution = DisplayResolution.MODE_1024X768;
            config.Fullscreen = true;
            config.ShowDialog = false;
            config.PlayBGM = false;
            config.ImpossibleModeUnlocked = true;
            config.KeysConfig.SetKeyBinding(InputType.STOP, Keys.B, Keys.N);
            config.Save();

            Restart();

            StartupConfig loaded = StartupConfig.CurrentConfig;
            Assert.NotSame(config, loaded);
            Assert.Equal(1024, loaded.DisplayWidth);
            Assert.Equal(768, loaded.DisplayHeight);
            Assert.True(loaded.Fullscreen);
            Assert.False(loaded.ShowDialog);
            Assert.False(loaded.PlayBGM);
            Assert.True(loaded.ImpossibleModeUnlocked);
            Assert.False(loaded.ImpossibleMode);
            Assert.Equal(new[] { Keys.B, Keys.N }, loaded.KeysConfig.GetKeyBinding(InputType.STOP));
            File.Delete(gConfigFile);
            Restart();
        }

        [Fact]
        public void MissingOrBrokenFileGivesTheDefaults()
        {
            File.Delete(gConfigFile);
            Restart();
            Assert.True(StartupConfig.CurrentConfig.ShowDialog);
            Assert.Equal(-1, StartupConfig.CurrentConfig.LastSaveSlot);

            File.WriteAllText(gConfigFile, "<StartupConfig><PlaySounds>maybe");
            Restart();
            Assert.Equal(800, StartupConfig.CurrentConfig.DisplayWidth);
            Assert.True(StartupConfig.CurrentConfig.PlaySounds);
            Assert.Equal(new[] { Keys.Escape }, StartupConfig.CurrentConfig.KeysConfig.GetKeyBinding(InputType.PAUSE_MENU));
            File.Delete(gConfigFile);
        }

        [Fact]
        public void FlagsKeepTheirOwnFields()
        {
            StartupConfig config = new StartupConfig();
            config.DebuggingMode = true;
            config.ImpossibleMode = true;
            config.ImpossibleMode = false;
            Assert.True(config.DebuggingMode);
            Assert.False(config.EasterEggsUnlocked);

            config.SetEasterEggEnabled(2, true);
            Assert.True(config.GetEasterEggEnabled(2));
            Assert.False(config.GetEasterEggEnabled(1));
            Assert.True(config.EasterEggsUnlocked);
            Assert.Equal(6u << 8, config.EFlags);
            config.SetEasterEggEnabled(2, false);
            Assert.False(config.GetEasterEggEnabled(2));
            File.Delete(gConfigFile);
        }

        [Fact]
        public void EveryKeyboardActionHasADefaultKey()
        {
            KeysConfig keys = new KeysConfig();
            keys.LoadDefaultConfig();
            foreach (InputType type in new[] { InputType.MOVE_FORWARD, InputType.MOVE_BACKWARD, InputType.STRAFE_LEFT,
                InputType.STRAFE_RIGHT, InputType.STOP, InputType.SHIFT_DIMENSION, InputType.NEAREST_TARGET,
                InputType.NEXT_TARGET, InputType.PAUSE_MENU, InputType.SCREEN_SHOT, InputType.QUICK_SAVE,
                InputType.QUICK_LOAD, InputType.ACCEPT })
                Assert.NotEmpty(keys.GetKeyBinding(type));
            Assert.Equal(new[] { Keys.W, Keys.Up }, keys.GetKeyBinding(InputType.MOVE_FORWARD));
        }

        [Fact]
        public void ReloadKeepsStoredKeysAndFillsTheRest()
        {
            KeysConfig keys = new KeysConfig();
            keys.BindingInfo = new[] { new KeysConfig.KeysBindingInfo(InputType.STOP) { Keys = new[] { Keys.Q } } };
            keys.ReloadKeysConfig();
            Assert.Equal(new[] { Keys.Q }, keys.GetKeyBinding(InputType.STOP));
            Assert.Null(keys.GetKeyBinding(InputType.MOVE_FORWARD));
            Assert.Equal((int)InputType.NumInputs + 1, keys.BindingInfo.Length);
        }
    }
}
