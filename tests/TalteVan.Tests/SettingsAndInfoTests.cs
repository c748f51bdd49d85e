/*
 * Tests the settings editor and the about box. The editor's property grids are bound to the very
 * objects held by MacroSheetMain's AppConfig. Its OK and Cancel handlers, invoked through Click by
 * reflection, must write both sets of settings to disk or restore them. The about test opens the
 * box through the add-in's info command and reads its title and version with a polling timer.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TalteVan.Configuration;
using TalteVan.MacroSheet;
using Xunit;

namespace TalteVan.Tests
{
    public class SettingsAndInfoTests
    {
        private static void Click(Form form, string handler)
        {
            // The handlers are private, so they are looked up by name and invoked with a null
            // sender; a wrong name makes GetMethod return null and the call throw.
            form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
        }

        [Fact]
        public void SettingsEditorSavesBothGridsOnOkAndReloadsThemOnCancel()
        {
            using (new TestHost("Plate.SLDPRT"))
            {
                AppConfig settings = MacroSheetMain.GetInstance().Settings;
                using (var editor = new SettingsEditor())
                {
                    Assert.Same(settings.LocalSettings, editor.propLocal.SelectedObject);
                    var global = (GlobalSettings)editor.propGlobal.SelectedObject;
                    Assert.Same(settings.GlobalSettings, global);
                    // A unique vault name proves that the value reread below came from this save.
                    global.EpdmVaultName = "Vault-" + Guid.NewGuid().ToString("N");
                    settings.LocalSettings.Language = "en";
                    Click(editor, "btnSaveSettings_Click");

                    // OK writes the files and sets the template name from the language.
                    var reread = new GlobalSettings(settings.GlobalSettings.GetConfigFile());
                    Assert.Equal(global.EpdmVaultName, reread.EpdmVaultName);
                    // The master sheet name follows the language: "en" gives Template-en.msf.
                    Assert.Equal("Template-en.msf", reread.MasterSheetFileName);
                    Assert.Equal("en", new AppConfig().LocalSettings.Language);
                }

                string saved = settings.GlobalSettings.EpdmVaultName;
                using (var editor = new SettingsEditor())
                {
                    settings.GlobalSettings.EpdmVaultName = "changed";
                    settings.LocalSettings.Language = "pl";
                    // Cancel undoes both unsaved changes in the shared objects, restoring the last
                    // saved values.
                    Click(editor, "btnCancel_Click");
                }
                Assert.Equal(saved, settings.GlobalSettings.EpdmVaultName);
                Assert.Equal("en", settings.LocalSettings.Language);

                // Save with no local value changed keeps the local settings.
                using (var editor = new SettingsEditor())
                    Click(editor, "btnSaveSettings_Click");
                // A new AppConfig rereads the local settings from disk.
                Assert.Equal("en", new AppConfig().LocalSettings.Language);
            }
        }

        [Fact]
        public void InfoShowsTheAboutBoxOfTheAddin()
        {
            using (new TestHost("Plate.SLDPRT"))
            {
                string title = null, version = null;
                var timer = new Timer { Interval = 500 };
                timer.Tick += (s, e) =>
                {
                    // The about form is matched by its type name, and its labels are searched
                    // recursively.
                    Form about = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "SolrotiaAbout");
                    if (about == null) return;
                    timer.Stop();
                    title = about.Controls.Find("lblTitel", true)[0].Text;
                    version = about.Controls.Find("lblVersion", true)[0].Text;
                    about.Close();
                };
                timer.Start();
                new TalteVanAddin().OnInfo();
                timer.Dispose();
                Assert.Equal("TalteVan", title);
                // The shown version is the add-in assembly's version.
                Assert.Equal(typeof(TalteVanAddin).Assembly.GetName().Version.ToString(), version);
            }
        }
    }
}
