/*
 * Starts the app by showing ConfigWindow as a standalone modal dialog, then closes and disposes it
 * if the dialog ends with OK.
 */
using System;
using System.Windows.Forms;

namespace VelraRix
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            ConfigWindow win = new ConfigWindow();
            win.ShowAsStandAlone();
            // ShowDialog blocks until the window closes.
            if (win.ShowDialog() == DialogResult.OK)
            {
                win.Close();
                win.Dispose();
            }
        }
    }
}
