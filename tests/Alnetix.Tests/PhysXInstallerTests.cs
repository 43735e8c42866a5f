using System.Collections;
using System.Configuration.Install;
using System.Reflection;
using Microsoft.Win32;
using Xunit;

namespace Alnetix.Tests
{
    /// <summary>
    /// The PhysX installer's setup-time jobs against the machine registry (under Mono, files in
    /// /etc/mono/registry): it registers the runtime only where none is, and its uninstall removes the
    /// registration only while the marker still matches it.
    /// </summary>
    public class PhysXInstallerTests
    {
        private const string gRuntimeKey = "SOFTWARE\\AGEIA Technologies";
        private const string gMarkerKey = "SOFTWARE\\Zenvaria";

        /// <summary>
        /// Raises an installer event as an installer tool run with "/ip=<paramref name="ip"/>" does.
        /// Mono's Installer.Install and Uninstall raise no events, so the event methods are called
        /// directly, as Mono's installutil calls them.
        /// </summary>
        private static void Run(string step, string ip)
        {
            PhysXInstaller installer = new PhysXInstaller();
            installer.Context = new InstallContext(null, new[] { "ip=" + ip });
            typeof(Installer).GetMethod(step, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(installer, new object[] { new Hashtable() });
        }

        private static object Value(string key, string name)
        {
            return Registry.GetValue("HKEY_LOCAL_MACHINE\\" + key, name, null);
        }

        [Fact]
        public void RegistersOnlyWhereNoneIsAndRemovesOnlyItsOwn()
        {
            // Runs only on a machine without a PhysX registration or marker, as the keys go at the end.
            Assert.Null(Registry.LocalMachine.OpenSubKey(gRuntimeKey));
            Assert.Null(Registry.LocalMachine.OpenSubKey(gMarkerKey));
            try
            {
                Run("OnAfterInstall", "/opt/physx");
                Assert.Equal(9090203, Value(gRuntimeKey, "PhysX Version"));
                Assert.Equal("/opt/physx", Value(gMarkerKey + "\\Alnetix", "InstalledLocalPhysX"));

                // An existing registration stays as it is, and so does the marker.
                Run("OnAfterInstall", "/other");
                Assert.Equal("/opt/physx", Value(gRuntimeKey, "PhysXCore Path"));
                Assert.Equal("/opt/physx", Value(gMarkerKey + "\\Alnetix", "InstalledLocalPhysX"));

                Run("OnAfterUninstall", null);
                Assert.Null(Registry.LocalMachine.OpenSubKey(gRuntimeKey));
                Assert.Null(Registry.LocalMachine.OpenSubKey(gMarkerKey));

                // Another setup takes the runtime key: uninstall leaves it and removes only the marker.
                Run("OnAfterInstall", "/opt/physx");
                Registry.SetValue("HKEY_LOCAL_MACHINE\\" + gRuntimeKey, "PhysXCore Path", "/other");
                Run("OnAfterUninstall", null);
                Assert.Equal("/other", Value(gRuntimeKey, "PhysXCore Path"));
                Assert.Null(Registry.LocalMachine.OpenSubKey(gMarkerKey));
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(gRuntimeKey, false);
                Registry.LocalMachine.DeleteSubKeyTree(gMarkerKey, false);
            }
        }
    }
}
