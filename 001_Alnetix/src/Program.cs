/*
 * Sets up visual styles and exception handling with the data path, then quits with a message if
 * the PhysX runtime check fails. If the startup config asks for it, a config dialog is shown, and
 * cancelling it ends the program. Otherwise the game engine is created and run.
 */
using System;
using System.Windows.Forms;
using VelraRix;

namespace Alnetix
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();

            GenericExceptions.InitializeExceptions(AlnetixUtil.Utilities.DataPath);

            if (!StillDesign.PhysX.Core.CheckAllPhysXRuntimeFiles()) 
            {
                MessageBox.Show("The PhysX runtimes could not be loaded. Please reinstall Alnetix.");
                return;
            }

            // Config only need to show up if Configs.StartupConfig opted for it
            if (VelraRix.Configs.StartupConfig.CurrentConfig.ShowDialog)
            {
                ConfigWindow configForm = new ConfigWindow();
                // Any dialog result other than OK disposes the window and returns before the
                // engine is created.
                if (configForm.ShowDialog() == DialogResult.OK)
                {
                    configForm.Close();
                    configForm.Dispose();
                    configForm = null;
                }
                else
                {
                    configForm.Dispose();
                    configForm = null;
                    return;
                }
            }

            // The using block disposes the engine once Run returns, including when Run throws.
            using (GameEngine engine = new GameEngine())
                engine.Run();
        }
    }
}
