/*
 * Drives the add-in's Installer directly, as an install host would, and checks what it leaves in
 * the per-user Excel registry. One test runs Install and then Uninstall with one shared state
 * table and checks that the add-in's quoted path is added to and then removed from the OPEN values
 * while an unrelated entry stays. The other test leaves the install path unset and checks that
 * Install writes a trace message and returns without throwing.
 */
using System.Collections;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace Fenmetia.XDIF.Tests
{
    /// <summary>
    /// The runner is not handed the program's App.config: as under an installer host, the Installer finds its settings itself.
    /// </summary>
    public class InstallerTests
    {
        private static Installer NewInstaller()
        {
            // An InstallContext with no log file and no parameters gives the Installer a context
            // to read, unlike the second test, which leaves Context unset.
            return new Installer { Context = new InstallContext(null, new string[0]) };
        }

        [Fact]
        public void Install_registers_the_addin_and_Uninstall_removes_it_with_the_visualisation_addin()
        {
            // When RunInChild returns true the test returns at once; the rest of the body runs
            // only where it returns false.
            if (Home.RunInChild()) return;
            using (RegistryKey options = Home.Office("15.0", "Options")) options.SetValue("OPEN", "\"/x/Other.xla\"");
            VisualisationAddinManager.RegisterAddin();
            var state = new Hashtable();
            Installer installer = NewInstaller();

            installer.Install(state);
            Assert.Equal(new[] { "\"/x/Other.xla\"", "\"" + Home.Xla + "\"" }, Home.OpenValues("15.0"));

            // Uninstall receives the same Hashtable that Install was given, as an install host
            // passes saved state from one call to the other.
            installer.Uninstall(state);
            Assert.Equal(new[] { "\"/x/Other.xla\"" }, Home.OpenValues("15.0"));
            Assert.Null(Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office\Excel\Addins\Insight.Visualisation"));
        }

        [Fact]
        public void Install_without_an_install_path_logs_the_failure_and_completes()
        {
            if (Home.RunInChild(installed: false)) return;
            var log = new StringWriter();
            var listener = new TextWriterTraceListener(log);
            Trace.Listeners.Add(listener);
            try
            {
                // Made as Mono's installutil makes it: with no Context.
                new Installer().Install(new Hashtable());
            }
            finally
            {
                // Trace.Listeners is shared by the process, so the listener is removed in finally,
                // even when Install throws.
                Trace.Listeners.Remove(listener);
            }
            Assert.Contains("Failed to register AddIn - Install Path not found", log.ToString());
        }
    }
}
