namespace VelraRix
{
  partial class KeyConfigWindow
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.mSave_btn = new System.Windows.Forms.Button();
      this.mCancel_btn = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // mSave_btn
      // 
      this.mSave_btn.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.mSave_btn.Location = new System.Drawing.Point(145, 477);
      this.mSave_btn.Name = "mSave_btn";
      this.mSave_btn.Size = new System.Drawing.Size(75, 23);
      this.mSave_btn.TabIndex = 0;
      this.mSave_btn.TabStop = false;
      this.mSave_btn.Text = "Save";
      this.mSave_btn.UseVisualStyleBackColor = true;
      this.mSave_btn.Click += new System.EventHandler(this.mSave_btn_Click);
      // 
      // mCancel_btn
      // 
      this.mCancel_btn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.mCancel_btn.Location = new System.Drawing.Point(250, 477);
      this.mCancel_btn.Name = "mCancel_btn";
      this.mCancel_btn.Size = new System.Drawing.Size(75, 23);
      this.mCancel_btn.TabIndex = 1;
      this.mCancel_btn.TabStop = false;
      this.mCancel_btn.Text = "Cancel";
      this.mCancel_btn.UseVisualStyleBackColor = true;
      // 
      // KeyConfigWindow
      // 
      this.AcceptButton = this.mSave_btn;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.mCancel_btn;
      this.ClientSize = new System.Drawing.Size(494, 512);
      this.Controls.Add(this.mCancel_btn);
      this.Controls.Add(this.mSave_btn);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.KeyPreview = true;
      this.MaximizeBox = false;
      this.Name = "KeyConfigWindow";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Alnetix - Key Configuration";
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.Button mSave_btn;
    private System.Windows.Forms.Button mCancel_btn;
  }
}
