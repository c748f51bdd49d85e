/*
 * Checks two pieces of UI plumbing on the Windows Forms message loop. Error messages must reach a
 * rich text box, found by form and control name, prefixed with their row, while Debug messages do
 * not. The dimension option dialog must return the checked option only when closed with OK, which
 * a timer tests from inside the dialog's modal loop.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using NLog;
using TalteVan.Forms;
using TalteVan.Forms.DialogEnums;
using TalteVan.MacroSheet;
using TalteVan.SwxObjectDataGetters;
using Xunit;

namespace TalteVan.Tests
{
    public class LogAndDialogTests
    {
        [Fact]
        public void LogMessagesReachTheRichTextBoxOfTheOpenFormWithTheirRow()
        {
            // Clears any logging configuration left by other tests so the rich text box target set
            // up below is the only one; the reset at the end keeps it from leaking out.
            LogManager.Configuration = null;
            using (var form = new Form { Name = "ExcelUser" })
            {
                var box = new RichTextBox { Name = "rtbLog" };
                form.Controls.Add(new Panel { Controls = { box } });
                form.Show();
                MacroSheetLog.InitializeRichTextBoxLogger("UserRichTextBox", "ExcelUser", "rtbLog");
                // A repeated identical call must not add a second target; the single-line
                // assertion below would fail if each message were written twice.
                MacroSheetLog.InitializeRichTextBoxLogger("UserRichTextBox", "ExcelUser", "rtbLog");
                MacroSheetLog.WriteLogMessage("dimension missing", LogLevel.Error, 12);
                MacroSheetLog.WriteLogMessage("not shown", LogLevel.Debug);
                // Pumps pending messages so updates posted to the box are applied before its lines
                // are read.
                Application.DoEvents();
                string[] lines = box.Lines.Where(l => l.Length > 0).ToArray();
                Assert.Single(lines);
                Assert.EndsWith("ERROR: Row 12: dimension missing", lines[0]);
            }
            LogManager.Configuration = null;
        }

        [Theory]
        [InlineData("rbReadDimension", true, DimensionOptionsEnum.ReadDimension)]
        [InlineData("rbReadDimension", false, DimensionOptionsEnum.None)]
        public void TheDimensionDialogGivesTheCheckedOptionOnlyOnOk(string option, bool ok, DimensionOptionsEnum expected)
        {
            // The Windows Forms timer ticks on the UI thread while the dialog's modal loop runs,
            // so it can find and close the dialog; it polls until the dialog exists.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.OfType<DimensionOptionsDialog>().FirstOrDefault();
                if (dialog == null) return;
                // Stopping before clicking makes the handler act on the dialog only once.
                timer.Stop();
                ((RadioButton)dialog.Controls[option]).Checked = true;
                (ok ? dialog.btnOK : dialog.btnCancel).PerformClick();
            };
            timer.Start();
            Assert.Equal(expected, SwxObjectDataGetterDialogs.ShowDimensionDialogAndGetChoice());
            timer.Dispose();
        }
    }
}
