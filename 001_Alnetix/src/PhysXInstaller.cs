/*
 * Registers a local PhysX runtime in the registry after installation, and removes it again after
 * uninstallation if it still belongs to this install. AfterInstall writes the runtime key only
 * when none exists, pointing it at the "ip" install parameter, and records that same path as a
 * marker under the Zenvaria\Alnetix key. AfterUninstall uses that marker to decide what to delete.
 */
using System;
using System.ComponentModel;
using System.Configuration.Install;
using Microsoft.Win32;

namespace Alnetix {
	[RunInstaller(true)]
	public class PhysXInstaller : Installer {
		public PhysXInstaller() {
			InitializeComponent();

			AfterInstall += PhysXInstaller_AfterInstall;
			AfterUninstall += PhysXInstaller_AfterUninstall;
		}

        void PhysXInstaller_AfterUninstall(object sender, InstallEventArgs e) {
            object zenvariaPhysXPath;

            // The marker exists only if AfterInstall created the runtime key, so a missing marker
            // leaves every key untouched.
            if((zenvariaPhysXPath = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Zenvaria\\Alnetix", "InstalledLocalPhysX", null)) != null) {
                // Opened, not created, so a runtime key already gone is not made again.
                var physx = Registry.LocalMachine.OpenSubKey("SOFTWARE\\AGEIA Technologies");
                var ourPath = physx == null ? null : (string)physx.GetValue("PhysXCore Path", "");
                // The runtime tree is deleted only while its core path still equals the recorded
                // path. A missing runtime key gives a null path, which never equals the recorded
                // string.
                if(ourPath == (string)zenvariaPhysXPath) { // Our input
                    physx.Close();
                    // physx now refers to the SOFTWARE key, so the later null check closes that
                    // key rather than the one already closed.
                    physx = Registry.LocalMachine.CreateSubKey("SOFTWARE");
                    physx.DeleteSubKeyTree("AGEIA Technologies");
                }
                if(physx != null) physx.Close();

                physx = Registry.LocalMachine.CreateSubKey("SOFTWARE");
                physx.DeleteSubKeyTree("Zenvaria");
                physx.Close();
            }
        }

        private void PhysXInstaller_AfterInstall(object sender, InstallEventArgs e) {
            // This path is stored both as the runtime core path and as the uninstall marker, so
            // the two compare equal later.
            var ip = Context.Parameters["ip"];

            // An existing runtime is never overwritten, and in that case no marker is written
            // either.
            if(Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\AGEIA Technologies", "PhysX Version", null) == null) {
                RegistryKey physx = Registry.LocalMachine.CreateSubKey("SOFTWARE\\AGEIA Technologies");

                physx.SetValue("PhysX Version", 9090203, RegistryValueKind.DWord);
                physx.SetValue("PhysX BuildCL", 0, RegistryValueKind.DWord);
                physx.SetValue("PhysXCore Path", ip, RegistryValueKind.String);
                physx.SetValue("HwSelection", "GPU", RegistryValueKind.String);

                var q = physx.CreateSubKey("EnableQuietMode");
                q.Close();

                var a3 = physx.CreateSubKey("PhysX_A32_Engines");
                a3.SetValue("2.8.1", 21);
                a3.Close();

                physx.Close();

                

                physx = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Zenvaria");

                 a3 = physx.CreateSubKey("Alnetix");                
                a3.SetValue("InstalledLocalPhysX", ip, RegistryValueKind.String);
                a3.Close();

                physx.Close();
            }
        }

		#region Component Designer generated code

		private System.ComponentModel.IContainer components;

		private void InitializeComponent() {
			components = new System.ComponentModel.Container();
		}

		protected sealed override void Dispose(bool disposing) {
			if(disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion
	}
}
