/*
 * Runs the program's Main with no switch and answers its dialogs through Home.Answer, whose
 * callback receives each form as it is shown. RunManager turns a script of button words into
 * clicks and records the type name of every form in order. Each test seeds the Office 16.0 OPEN
 * values, runs a script, and then checks both the sequence of forms and the OPEN values left
 * behind. Two tests start Excel first so that the close-Excel prompt appears, and they end that
 * process themselves if the program did not.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Win32;
using Xunit;

namespace Fenmetia.XDIF.Tests
{
    /// <summary>
    /// The program started with no switch: the ManageAddin dialog, its buttons and the close-Excel prompt.
    /// </summary>
    public class ManagerTests
    {
        private const string Other = "\"/x/Other.xla\"";

        private static string Quoted => "\"" + Home.Xla + "\"";

        /// <summary>
        /// Starts the program with no switch; clicking follows the script, keyed by the type of the form shown, and
        /// message boxes are closed. Returns the type names of the forms in the order they were shown.
        /// Main reads the switches from the process's command line: the child runner's holds none.
        /// </summary>
        private static List<string> RunManager(params string[] script)
        {
            var shown = new List<string>();
            using (Home.Answer(form =>
            {
                shown.Add(form.GetType().Name);
                // step is the form's zero-based place in the order shown, so the first form takes
                // script[0], and once the script runs out every later form is closed. For example,
                // RunManager("Enable") with ManageAddin and then MessageBoxForm gives "Enable" at
                // step 0 and "Close" at step 1.
                int step = shown.Count - 1;
                string click = step < script.Length ? script[step] : "Close";
                // On the manager any word other than "Enable" clicks Disable, and on the prompt
                // any word other than "OK" clicks Cancel; "Close", or any other kind of form, is
                // simply closed.
                if (form is ManageAddin manager && click != "Close")
                    (click == "Enable" ? manager.EnableButton : manager.DisableButton).PerformClick();
                else if (form is KillProcessDialog prompt && click != "Close")
                    (click == "OK" ? prompt.OKButton : prompt.CancelDialogButton).PerformClick();
                else
                    form.Close();
            }))
            {
                Startup.Main(new string[0]);
            }
            return shown;
        }

        [Fact]
        public void Enable_in_the_manager_registers_the_addin()
        {
            if (Home.RunInChild()) return;
            using (RegistryKey options = Home.Office("16.0", "Options")) options.SetValue("OPEN", Other);

            // The message box after the manager is closed because the script has no second word.
            Assert.Equal(new[] { "ManageAddin", "MessageBoxForm" }, RunManager("Enable"));
            Assert.Equal(new[] { Other, Quoted }, Home.OpenValues("16.0"));
        }

        [Fact]
        public void Disable_in_the_manager_unregisters_the_addin_and_the_visualisation_addin()
        {
            if (Home.RunInChild()) return;
            using (RegistryKey options = Home.Office("16.0", "Options"))
            {
                // The add-in sits in OPEN and the other entry in OPEN1, so after disabling the
                // remaining entry has to be read without the add-in ahead of it.
                options.SetValue("OPEN", Quoted);
                options.SetValue("OPEN1", Other);
            }
            VisualisationAddinManager.RegisterAddin();

            Assert.Equal(new[] { "ManageAddin", "MessageBoxForm" }, RunManager("Disable"));
            Assert.Equal(new[] { Other }, Home.OpenValues("16.0"));
            Assert.Null(Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office\Excel\Addins\Insight.Visualisation"));
            // The VSTO inclusion key is expected to be gone as well, alongside the visualisation
            // add-in's key.
            Assert.Null(Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\VSTO\Security\Inclusion\7465871b-2e39-448a-81bb-c40f46ac1995"));
        }

        [Fact]
        public void With_Excel_running_OK_in_the_prompt_ends_Excel_then_enables()
        {
            if (Home.RunInChild()) return;
            using (RegistryKey options = Home.Office("16.0", "Options")) options.SetValue("OPEN", Other);
            Process excel = Home.StartExcel();
            try
            {
                Assert.Equal(new[] { "ManageAddin", "KillProcessDialog", "MessageBoxForm" }, RunManager("Enable", "OK"));
                // WaitForExit(5000) requires that OK ended the Excel process within five seconds,
                // and this is checked before the OPEN values are read.
                Assert.True(excel.WaitForExit(5000));
            }
            finally
            {
                // Excel is killed only if it is still running, so a failed assertion leaves no
                // process behind.
                if (!excel.HasExited) excel.Kill();
            }
            Assert.Equal(new[] { Other, Quoted }, Home.OpenValues("16.0"));
        }

        [Fact]
        public void With_Excel_running_Cancel_in_the_prompt_changes_nothing_and_shows_the_manager_again()
        {
            if (Home.RunInChild()) return;
            using (RegistryKey options = Home.Office("16.0", "Options")) options.SetValue("OPEN", Quoted);
            Process excel = Home.StartExcel();
            try
            {
                // Cancel brings the manager back instead of changing anything, and that second
                // ManageAddin is closed because the script has ended.
                Assert.Equal(new[] { "ManageAddin", "KillProcessDialog", "ManageAddin" }, RunManager("Disable", "Cancel"));
                Assert.False(excel.HasExited);
            }
            finally
            {
                // There is no HasExited check here, because the assertion above expects Excel to
                // be still running.
                excel.Kill();
            }
            Assert.Equal(new[] { Quoted }, Home.OpenValues("16.0"));
        }
    }
}
