namespace VelraRix
{
    partial class ConfigWindow
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.mResolution_combo = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.mFullscreen_check = new System.Windows.Forms.CheckBox();
            this.mShowAtStartup_check = new System.Windows.Forms.CheckBox();
            this.mStart_btn = new System.Windows.Forms.Button();
            this.mQuit_btn = new System.Windows.Forms.Button();
            this.mPlaySounds_check = new System.Windows.Forms.CheckBox();
            this.mPlayBGM_check = new System.Windows.Forms.CheckBox();
            this.mKeyConfig_btn = new System.Windows.Forms.Button();
            this.mDebugMode_check = new System.Windows.Forms.CheckBox();
            this.mImpossibleMode_check = new System.Windows.Forms.CheckBox();
            this.mImpossibleModeUnlocked_check = new System.Windows.Forms.CheckBox();
            this.mEasterEggsUnlocked_check = new System.Windows.Forms.CheckBox();
            this.mMultisample_check = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // mResolution_combo
            // 
            this.mResolution_combo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mResolution_combo.FormattingEnabled = true;
            this.mResolution_combo.Location = new System.Drawing.Point(100, 12);
            this.mResolution_combo.Name = "mResolution_combo";
            this.mResolution_combo.Size = new System.Drawing.Size(175, 21);
            this.mResolution_combo.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(60, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Resolution:";
            // 
            // mFullscreen_check
            // 
            this.mFullscreen_check.AutoSize = true;
            this.mFullscreen_check.Location = new System.Drawing.Point(100, 39);
            this.mFullscreen_check.Name = "mFullscreen_check";
            this.mFullscreen_check.Size = new System.Drawing.Size(80, 17);
            this.mFullscreen_check.TabIndex = 2;
            this.mFullscreen_check.Text = "Fullscreen?";
            this.mFullscreen_check.UseVisualStyleBackColor = true;
            // 
            // mShowAtStartup_check
            // 
            this.mShowAtStartup_check.AutoSize = true;
            this.mShowAtStartup_check.Location = new System.Drawing.Point(100, 62);
            this.mShowAtStartup_check.Name = "mShowAtStartup_check";
            this.mShowAtStartup_check.Size = new System.Drawing.Size(156, 17);
            this.mShowAtStartup_check.TabIndex = 3;
            this.mShowAtStartup_check.Text = "Show this dialog at startup?";
            this.mShowAtStartup_check.UseVisualStyleBackColor = true;
            // 
            // mStart_btn
            // 
            this.mStart_btn.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.mStart_btn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.mStart_btn.Location = new System.Drawing.Point(108, 215);
            this.mStart_btn.Name = "mStart_btn";
            this.mStart_btn.Size = new System.Drawing.Size(75, 23);
            this.mStart_btn.TabIndex = 8;
            this.mStart_btn.Text = "Start";
            this.mStart_btn.UseVisualStyleBackColor = true;
            this.mStart_btn.Click += new System.EventHandler(this.mStart_btn_Click);
            // 
            // mQuit_btn
            // 
            this.mQuit_btn.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.mQuit_btn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.mQuit_btn.Location = new System.Drawing.Point(200, 215);
            this.mQuit_btn.Name = "mQuit_btn";
            this.mQuit_btn.Size = new System.Drawing.Size(75, 23);
            this.mQuit_btn.TabIndex = 9;
            this.mQuit_btn.Text = "Quit";
            this.mQuit_btn.UseVisualStyleBackColor = true;
            // 
            // mPlaySounds_check
            // 
            this.mPlaySounds_check.AutoSize = true;
            this.mPlaySounds_check.Location = new System.Drawing.Point(100, 85);
            this.mPlaySounds_check.Name = "mPlaySounds_check";
            this.mPlaySounds_check.Size = new System.Drawing.Size(83, 17);
            this.mPlaySounds_check.TabIndex = 5;
            this.mPlaySounds_check.Text = "Play sounds";
            this.mPlaySounds_check.UseVisualStyleBackColor = true;
            // 
            // mPlayBGM_check
            // 
            this.mPlayBGM_check.AutoSize = true;
            this.mPlayBGM_check.Location = new System.Drawing.Point(100, 108);
            this.mPlayBGM_check.Name = "mPlayBGM_check";
            this.mPlayBGM_check.Size = new System.Drawing.Size(136, 17);
            this.mPlayBGM_check.TabIndex = 6;
            this.mPlayBGM_check.Text = "Play background music";
            this.mPlayBGM_check.UseVisualStyleBackColor = true;
            // 
            // mKeyConfig_btn
            // 
            this.mKeyConfig_btn.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.mKeyConfig_btn.Location = new System.Drawing.Point(15, 215);
            this.mKeyConfig_btn.Name = "mKeyConfig_btn";
            this.mKeyConfig_btn.Size = new System.Drawing.Size(75, 23);
            this.mKeyConfig_btn.TabIndex = 7;
            this.mKeyConfig_btn.Text = "Key Config";
            this.mKeyConfig_btn.UseVisualStyleBackColor = true;
            this.mKeyConfig_btn.Click += new System.EventHandler(this.mKeyConfig_btn_Click);
            // 
            // mDebugMode_check
            // 
            this.mDebugMode_check.AutoSize = true;
            this.mDebugMode_check.Location = new System.Drawing.Point(99, 155);
            this.mDebugMode_check.Name = "mDebugMode_check";
            this.mDebugMode_check.Size = new System.Drawing.Size(88, 17);
            this.mDebugMode_check.TabIndex = 10;
            this.mDebugMode_check.Text = "Debug Mode";
            this.mDebugMode_check.UseVisualStyleBackColor = true;
            // 
            // mImpossibleMode_check
            // 
            this.mImpossibleMode_check.AutoSize = true;
            this.mImpossibleMode_check.Location = new System.Drawing.Point(99, 178);
            this.mImpossibleMode_check.Name = "mImpossibleMode_check";
            this.mImpossibleMode_check.Size = new System.Drawing.Size(105, 17);
            this.mImpossibleMode_check.TabIndex = 11;
            this.mImpossibleMode_check.Text = "Impossible Mode";
            this.mImpossibleMode_check.UseVisualStyleBackColor = true;
            // 
            // mImpossibleModeUnlocked_check
            // 
            this.mImpossibleModeUnlocked_check.AutoSize = true;
            this.mImpossibleModeUnlocked_check.Location = new System.Drawing.Point(210, 178);
            this.mImpossibleModeUnlocked_check.Name = "mImpossibleModeUnlocked_check";
            this.mImpossibleModeUnlocked_check.Size = new System.Drawing.Size(72, 17);
            this.mImpossibleModeUnlocked_check.TabIndex = 12;
            this.mImpossibleModeUnlocked_check.Text = "Unlocked";
            this.mImpossibleModeUnlocked_check.UseVisualStyleBackColor = true;
            // 
            // mEasterEggsUnlocked_check
            // 
            this.mEasterEggsUnlocked_check.AutoSize = true;
            this.mEasterEggsUnlocked_check.Location = new System.Drawing.Point(210, 155);
            this.mEasterEggsUnlocked_check.Name = "mEasterEggsUnlocked_check";
            this.mEasterEggsUnlocked_check.Size = new System.Drawing.Size(83, 17);
            this.mEasterEggsUnlocked_check.TabIndex = 13;
            this.mEasterEggsUnlocked_check.Text = "Easter Eggs";
            this.mEasterEggsUnlocked_check.UseVisualStyleBackColor = true;
            // 
            // mMultisample_check
            // 
            this.mMultisample_check.AutoSize = true;
            this.mMultisample_check.Location = new System.Drawing.Point(99, 131);
            this.mMultisample_check.Name = "mMultisample_check";
            this.mMultisample_check.Size = new System.Drawing.Size(120, 17);
            this.mMultisample_check.TabIndex = 14;
            this.mMultisample_check.Text = "Prefer Multisampling";
            this.mMultisample_check.UseVisualStyleBackColor = true;
            // 
            // ConfigWindow
            // 
            this.AcceptButton = this.mStart_btn;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.mQuit_btn;
            this.ClientSize = new System.Drawing.Size(294, 250);
            this.Controls.Add(this.mMultisample_check);
            this.Controls.Add(this.mEasterEggsUnlocked_check);
            this.Controls.Add(this.mImpossibleModeUnlocked_check);
            this.Controls.Add(this.mImpossibleMode_check);
            this.Controls.Add(this.mDebugMode_check);
            this.Controls.Add(this.mKeyConfig_btn);
            this.Controls.Add(this.mPlayBGM_check);
            this.Controls.Add(this.mPlaySounds_check);
            this.Controls.Add(this.mQuit_btn);
            this.Controls.Add(this.mStart_btn);
            this.Controls.Add(this.mShowAtStartup_check);
            this.Controls.Add(this.mFullscreen_check);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.mResolution_combo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfigWindow";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Alnetix - Startup Configuration";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox mResolution_combo;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox mFullscreen_check;
        private System.Windows.Forms.CheckBox mShowAtStartup_check;
        private System.Windows.Forms.Button mStart_btn;
        private System.Windows.Forms.Button mQuit_btn;
        private System.Windows.Forms.CheckBox mPlaySounds_check;
        private System.Windows.Forms.CheckBox mPlayBGM_check;
        private System.Windows.Forms.Button mKeyConfig_btn;
        private System.Windows.Forms.CheckBox mDebugMode_check;
        private System.Windows.Forms.CheckBox mImpossibleMode_check;
        private System.Windows.Forms.CheckBox mImpossibleModeUnlocked_check;
        private System.Windows.Forms.CheckBox mEasterEggsUnlocked_check;
        private System.Windows.Forms.CheckBox mMultisample_check;
    }
}
