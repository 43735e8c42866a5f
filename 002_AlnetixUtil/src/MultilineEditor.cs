/*
 * Opens a modal multiline text window from a property grid and returns the edited string with its
 * trailing line breaks trimmed.
 */
using System.Drawing.Design;
using System;
using System.Windows.Forms;

namespace AlnetixUtil
{
    public class MultilineEditor : UITypeEditor
    {
        /// <summary>
        /// One form instance is reused for every edit.
        /// </summary>
        MultilineEditorForm mEditorForm = new MultilineEditorForm();
        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            string result = mEditorForm.Edit(value.ToString());
            // Edit ends each kept line with a line break.
            result = result.TrimEnd('\r', '\n');
            return base.EditValue(context, provider, result);
        }

        public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
    }
}
