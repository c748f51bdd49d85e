/*
 * Runs the program as its own process through Home.RunProgram with command-line switches, then
 * checks the exit code and the registry values or files it leaves. SetOpenValues rewrites the
 * Office 16.0 OPEN values first and flushes them so that the other process reads them from disk.
 * The switch tests loop over upper and lower case and over both orders of /S. One test seeds no
 * Office key and checks the copy in XLSTART instead.
 */
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace Fenmetia.XDIF.Tests
{
    /// <summary>
    /// The program started with switches: no dialog opens, and the process ends by itself.
    /// </summary>
    public class SwitchTests
    {
        private const string Other = "\"/x/Other.xla\"";

        private static string Quoted => "\"" + Home.Xla + "\"";

        /// <summary>
        /// Writes the OPEN values of Office 16.0 (to disk, where the program's process reads them).
        /// </summary>
        private static void SetOpenValues(params string[] values)
        {
            using (RegistryKey options = Home.Office("16.0", "Options"))
            {
                // Every existing value is deleted first, so nothing survives from an earlier loop
                // pass. values[0] then goes to OPEN and values[i] to OPENi; for example, two
                // values give OPEN and OPEN1.
                foreach (string name in options.GetValueNames()) options.DeleteValue(name);
                for (int i = 0; i < values.Length; i++) options.SetValue(i == 0 ? "OPEN" : "OPEN" + i, values[i]);
                options.Flush();
            }
        }

        [Fact]
        public void Enable_switch_registers_the_addin_with_or_without_S()
        {
            if (Home.RunInChild()) return;
            foreach (string switches in new[] { "/ENABLE", "/enable /s" })
            {
                SetOpenValues(Other);
                // Exit code 0 is expected for every switch combination, including the one with /S
                // alone.
                Assert.Equal(0, Home.RunProgram(switches));
                Assert.Equal(new[] { Other, Quoted }, Home.OpenValues("16.0"));
            }
        }

        [Fact]
        public void Disable_switch_unregisters_the_addin_with_or_without_S()
        {
            if (Home.RunInChild()) return;
            foreach (string switches in new[] { "/DISABLE", "/S /DISABLE" })
            {
                SetOpenValues(Quoted, Other);
                Assert.Equal(0, Home.RunProgram(switches));
                Assert.Equal(new[] { Other }, Home.OpenValues("16.0"));
            }
        }

        [Fact]
        public void S_alone_changes_nothing()
        {
            if (Home.RunInChild()) return;
            SetOpenValues(Other);
            Assert.Equal(0, Home.RunProgram("/S"));
            Assert.Equal(new[] { Other }, Home.OpenValues("16.0"));
        }

        [Fact]
        public void Without_Office_Enable_copies_the_xla_into_XLSTART_and_Disable_removes_it()
        {
            if (Home.RunInChild()) return;
            string copy = Path.Combine(Home.XlStart, "Solution 7.xla");

            // With no Office key seeded, Enable is expected to place Solution 7.xla in
            // Home.XlStart, and Disable to delete it again.
            Assert.Equal(0, Home.RunProgram("/ENABLE /S"));
            Assert.Equal("add-in", File.ReadAllText(copy));

            Assert.Equal(0, Home.RunProgram("/DISABLE /S"));
            Assert.False(File.Exists(copy));
        }
    }
}
