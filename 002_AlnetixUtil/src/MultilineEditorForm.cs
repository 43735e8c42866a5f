/*
 * Modal window with a multiline text box filling it and an OK button; Edit loads a string, shows
 * the window and returns the non-empty lines joined with line breaks, or the input unchanged on
 * cancel.
 */
using System.Text;
using System.Windows.Forms;

namespace AlnetixUtil
{
    public class MultilineEditorForm : Form
    {
        TextBox mTextbox;
        Button mButton;

        public MultilineEditorForm()
        {
            SuspendLayout();

            Size = new System.Drawing.Size(200, 150);
            Controls.Add(mTextbox = new TextBox
            {
                Multiline = true,
                Dock = DockStyle.Fill,
                WordWrap = false
            });

            Controls.Add(mButton = new Button
            {
                Text = "OK",
                Dock = DockStyle.Bottom,
                DialogResult = DialogResult.OK
            });
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterParent;

            ResumeLayout(false);
        }

        public string Edit(string value)
        {
            // Bare \n characters are widened to \r\n so the TextBox shows them as line breaks.
            mTextbox.Text = value.Replace("\n", "\r\n");
            if (ShowDialog() == DialogResult.Cancel)
            {
                return value;
            }
            StringBuilder result = new StringBuilder(mTextbox.Lines.Length);
            foreach (string s in mTextbox.Lines)
            {
                // Blank lines are dropped, so empty lines between paragraphs are lost.
                if (s != "")
                {
                    result.AppendLine(s);
                }
            }
            return result.ToString();
        }
    }
}
