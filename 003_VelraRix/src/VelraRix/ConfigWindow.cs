/*
 * Loads the shared StartupConfig.CurrentConfig into a dialog of settings controls, lets the user
 * edit them, and writes them back and saves when Start is clicked. The constructor fills the
 * resolution list from the DisplayResolution enum before selecting the stored value, so the
 * selection can match an item. Key Config opens a separate modal window.
 */
using System;
using System.Windows.Forms;
using VelraRix.Configs;

namespace VelraRix
{
    /// <summary>
    /// The Window for displaying start-up settings
    /// </summary>
    public partial class ConfigWindow : Form
    {
        /// <summary>
        /// Initializes the Window.
        /// </summary>
        public ConfigWindow()
        {
            InitializeComponent();

            // Items are added as enum values rather than strings, so the SelectedItem assignment
            // below and the cast in the click handler use the same type; this loop must run before
            // that assignment.
            foreach (DisplayResolution res in Enum.GetValues(typeof(DisplayResolution)))
            {
                mResolution_combo.Items.Add(res);
            }

            mFullscreen_check.Checked = StartupConfig.CurrentConfig.Fullscreen;
            mShowAtStartup_check.Checked = StartupConfig.CurrentConfig.ShowDialog;
            mResolution_combo.SelectedItem = StartupConfig.CurrentConfig.Resolution;
            mPlaySounds_check.Checked = StartupConfig.CurrentConfig.PlaySounds;
            mPlayBGM_check.Checked = StartupConfig.CurrentConfig.PlayBGM;
            mMultisample_check.Checked = StartupConfig.CurrentConfig.Multisample;
            mDebugMode_check.Checked = StartupConfig.CurrentConfig.DebuggingMode;
            mImpossibleMode_check.Checked = StartupConfig.CurrentConfig.ImpossibleMode;
            mImpossibleModeUnlocked_check.Checked = StartupConfig.CurrentConfig.ImpossibleModeUnlocked;
            mEasterEggsUnlocked_check.Checked = StartupConfig.CurrentConfig.EasterEggsUnlocked;

            // Hiding these settings for now. They're for my debugging settings and easter eggs.
            // final game doesn't need these options.
            mDebugMode_check.Visible = false;
            mEasterEggsUnlocked_check.Visible = false;
            mImpossibleMode_check.Visible = false;
            mImpossibleModeUnlocked_check.Visible = false;
            // The four hidden checkboxes sit in two rows, so the window shrinks by two row
            // heights; the bottom-anchored buttons move up with it.
            Height -= mDebugMode_check.Height;
            Height -= mImpossibleMode_check.Height;

            Icon = Config.Properties.Resources.ApplicationIcon;
        }

        /// <summary>
        /// Makes the form "stand alone", which means it changes button
        /// text names and other things for use at run-time.
        /// </summary>
        internal void ShowAsStandAlone()
        {
            // Only the caption changes; clicking still saves and returns OK.
            mStart_btn.Text = "Save";
        }

        private void mStart_btn_Click(object sender, EventArgs e)
        {
            StartupConfig.CurrentConfig.Fullscreen = mFullscreen_check.Checked;
            StartupConfig.CurrentConfig.ShowDialog = mShowAtStartup_check.Checked;
            StartupConfig.CurrentConfig.PlaySounds = mPlaySounds_check.Checked;
            StartupConfig.CurrentConfig.PlayBGM = mPlayBGM_check.Checked;
            StartupConfig.CurrentConfig.Multisample = mMultisample_check.Checked;
            // If no item is selected, SelectedItem is null and this unboxing cast throws.
            StartupConfig.CurrentConfig.Resolution = (DisplayResolution)mResolution_combo.SelectedItem;

            // Hidden checkboxes keep the values loaded in the constructor, so these writes leave
            // those settings unchanged.
            StartupConfig.CurrentConfig.DebuggingMode = mDebugMode_check.Checked;
            StartupConfig.CurrentConfig.ImpossibleMode = mImpossibleMode_check.Checked;
            StartupConfig.CurrentConfig.ImpossibleModeUnlocked = mImpossibleModeUnlocked_check.Checked;
            StartupConfig.CurrentConfig.EasterEggsUnlocked = mEasterEggsUnlocked_check.Checked;
            StartupConfig.CurrentConfig.Save();
            DialogResult = DialogResult.OK;
        }

        private void mKeyConfig_btn_Click(object sender, EventArgs e)
        {
            KeyConfigWindow keyConfigWindow = new KeyConfigWindow();
            keyConfigWindow.ShowDialog();
            // A form shown with ShowDialog is not disposed when it closes, so it is disposed here.
            keyConfigWindow.Dispose();
        }

    }
}
