using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace Fenmetia.XDIF.Tests
{
    /// <summary>
    /// Mono reads HOME (HKEY_CURRENT_USER, XLSTART) and MONO_REGISTRY_PATH (HKEY_LOCAL_MACHINE) once per process,
    /// and Registration keeps its Office scan in statics: so each test runs again in a child runner with a new home.
    /// </summary>
    internal static class Home
    {
        private const string Flag = "XDIF_TEST_HOME";

        public static string Folder => Environment.GetEnvironmentVariable(Flag);

        public static string InstallPath => Folder + "/app/";

        public static string Xla => InstallPath + "Solution 7.xla";

        public static string XlStart => Folder + "/Excel/XLSTART";

        /// <summary>
        /// In the runner: runs the calling test in a child runner with a new home, asserts that it passed and returns true.
        /// In the child: records the install path (unless told not to) with the .xla there, and returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool RunInChild(bool installed = true)
        {
            if (Folder == null)
            {
                MethodBase test = new StackFrame(1).GetMethod();
                string home = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "xdif-" + Guid.NewGuid().ToString("N"))).FullName;
                string dll = typeof(Home).Assembly.Location;
                var start = new ProcessStartInfo("mono", string.Format("\"{0}\" {1} -method {2}.{3} -noshadow -parallel none -nologo -nocolor",
                    Environment.GetCommandLineArgs()[0], Path.GetFileName(dll), test.DeclaringType.FullName, test.Name))
                { WorkingDirectory = Path.GetDirectoryName(dll), UseShellExecute = false, RedirectStandardOutput = true };
                start.EnvironmentVariables["HOME"] = home;
                start.EnvironmentVariables["MONO_REGISTRY_PATH"] = home + "/machine";
                start.EnvironmentVariables[Flag] = home;
                try
                {
                    using (Process child = Process.Start(start))
                    {
                        if (!child.WaitForExit(120000))
                        {
                            child.Kill();
                        }
                        string output = child.StandardOutput.ReadToEnd();
                        Assert.True(child.ExitCode == 0 && output.Contains("Total: 1, Errors: 0, Failed: 0"), output);
                    }
                }
                finally
                {
                    Directory.Delete(home, true);
                }
                return true;
            }
            if (installed)
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Fenmetia\Insight"))
                {
                    key.SetValue("InstallPath", InstallPath);
                    key.Flush();
                }
                Directory.CreateDirectory(InstallPath);
                File.WriteAllText(Xla, "add-in");
            }
            return false;
        }

        /// <summary>
        /// An Office version's Excel key under HKEY_CURRENT_USER, e.g. Office("16.0", "Options"), created when missing.
        /// </summary>
        public static RegistryKey Office(string version, string subKey)
        {
            return Registry.CurrentUser.CreateSubKey(@"software\microsoft\Office\" + version + @"\Excel\" + subKey);
        }

        /// <summary>
        /// The OPEN values of an Options key, in slot order (OPEN, OPEN1, ...).
        /// </summary>
        /// <remarks>The key stays open: under Mono, closing a key also closes every other key open on the same path.</remarks>
        public static string[] OpenValues(string version)
        {
            RegistryKey options = Office(version, "Options");
            return options.GetValueNames().Where(n => n.StartsWith("OPEN")).OrderBy(n => n.Length).ThenBy(n => n)
                .Select(n => (string)options.GetValue(n)).ToArray();
        }

        /// <summary>
        /// A process named EXCEL (a copy of sleep), standing in for a running Excel.
        /// </summary>
        public static Process StartExcel()
        {
            string excel = Path.Combine(Folder, "EXCEL");
            File.Copy("/bin/sleep", excel, true);
            // Its output is redirected, so it holds no pipe of the runner open.
            return Process.Start(new ProcessStartInfo(excel, "600") { UseShellExecute = false, RedirectStandardOutput = true });
        }

        /// <summary>
        /// Runs the program as it is started, with the given switches, in a process of its own, and returns its exit code.
        /// </summary>
        public static int RunProgram(string switches)
        {
            var start = new ProcessStartInfo("mono", "Fenmetia.XDIF.exe " + switches)
            { WorkingDirectory = Path.GetDirectoryName(typeof(Startup).Assembly.Location), UseShellExecute = false };
            using (Process program = Process.Start(start))
            {
                // A program that waits on a dialog is ended and reported as -1.
                if (!program.WaitForExit(60000))
                {
                    program.Kill();
                    return -1;
                }
                return program.ExitCode;
            }
        }

        /// <summary>
        /// While the returned timer lives, each tick (0.3 s) hands the newest visible form (dialog or message box) to answer.
        /// </summary>
        public static IDisposable Answer(Action<Form> answer)
        {
            var timer = new Timer { Interval = 300 };
            timer.Tick += (sender, e) =>
            {
                Form shown = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                if (shown != null)
                {
                    // Answered after the tick returns: a timer does not tick again while its Tick runs.
                    shown.BeginInvoke(answer, shown);
                }
            };
            timer.Start();
            return timer;
        }
    }
}
