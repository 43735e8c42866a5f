using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using AlnetixUtil;
using Inputs;
using VelraRix;
using VelraRix.Configs;
using Xunit;
using Keys = Microsoft.Xna.Framework.Input.Keys;

// The game and its settings share static state and one data folder, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Alnetix.Tests
{
    /// <summary>
    /// The settings program's jobs: the settings dialog and the key configuration write config.xml,
    /// read back at the next start, and the fall-back on a missing or broken file.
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

        /// <summary>Shows the dialog as the programs do and, once it is on screen, works it and clicks the button.</summary>
        private static DialogResult ShowAndClick(Form window, string button, Action work)
        {
            window.Shown += delegate
            {
                work();
                ((Button)window.Controls[button]).PerformClick();
            };
            using (window)
                return window.ShowDialog();
        }

        [Fact]
        public void ConfigWindowStartSavesTheChosenSettingsAndQuitWritesNothing()
        {
            File.Delete(gConfigFile);
            Restart();
            foreach (string button in new[] { "mQuit_btn", "mStart_btn" })
            {
                ConfigWindow window = new ConfigWindow();
                DialogResult result = ShowAndClick(window, button, delegate
                {
                    ((ComboBox)window.Controls["mResolution_combo"]).SelectedItem = DisplayResolution.MODE_1024X768;
                    ((CheckBox)window.Controls["mFullscreen_check"]).Checked = true;
                    ((CheckBox)window.Controls["mShowAtStartup_check"]).Checked = false;
                    ((CheckBox)window.Controls["mPlayBGM_check"]).Checked = false;
                });
                Assert.Equal(button == "mStart_btn" ? DialogResult.OK : DialogResult.Cancel, result);
                Assert.Equal(button == "mStart_btn", File.Exists(gConfigFile));
            }

            Restart();
            StartupConfig loaded = StartupConfig.CurrentConfig;
            Assert.Equal(1024, loaded.DisplayWidth);
            Assert.Equal(768, loaded.DisplayHeight);
            Assert.True(loaded.Fullscreen);
            Assert.False(loaded.ShowDialog);
            Assert.False(loaded.PlayBGM);
            Assert.True(loaded.PlaySounds);
            File.Delete(gConfigFile);
            Restart();
        }

        /// <summary>A key typed in the window: the keyboard reports it and the window gets its key down.</summary>
        private static void Type(Form window, Keys key)
        {
            GameFixture.KeyDown(key);
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(window, new object[] { new KeyEventArgs((System.Windows.Forms.Keys)key) });
        }

        [Fact]
        public void KeyConfigAddsUpToFiveNewKeysClearsARowAndSavesOnlyOnSave()
        {
            File.Delete(gConfigFile);
            Restart();
            // Each action's row holds its name, its keys, Add and Clear, after Save and Cancel.
            KeyConfigWindow window = new KeyConfigWindow();
            Func<InputType, int, Control> row = (type, column) => window.Controls[2 + 4 * (int)type + column];
            Assert.Equal(DialogResult.OK, ShowAndClick(window, "mSave_btn", delegate
            {
                foreach (Keys key in new[] { Keys.B, Keys.B, Keys.C, Keys.D, Keys.E, Keys.F })
                {
                    ((RadioButton)row(InputType.STOP, 2)).PerformClick();
                    Type(window, key);
                }
                Assert.Equal("Space - B - C - D - E", row(InputType.STOP, 1).Text);
                ((Button)row(InputType.MOVE_FORWARD, 3)).PerformClick();
            }));
            Restart();
            Assert.Equal(new[] { Keys.Space, Keys.B, Keys.C, Keys.D, Keys.E }, StartupConfig.CurrentConfig.KeysConfig.GetKeyBinding(InputType.STOP));
            Assert.Empty(StartupConfig.CurrentConfig.KeysConfig.GetKeyBinding(InputType.MOVE_FORWARD));

            window = new KeyConfigWindow();
            Assert.Equal(DialogResult.Cancel, ShowAndClick(window, "mCancel_btn", delegate
            {
                ((Button)row(InputType.STOP, 3)).PerformClick();
            }));
            Restart();
            Assert.Equal(5, StartupConfig.CurrentConfig.KeysConfig.GetKeyBinding(InputType.STOP).Length);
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
