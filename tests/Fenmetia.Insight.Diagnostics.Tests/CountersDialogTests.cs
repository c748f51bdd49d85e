using System.Reflection;
using System.Windows.Forms;
using Fenmetia.Insight.Diagnostics;
using Xunit;

namespace Fenmetia.Insight.Diagnostics.Tests
{
    public class CountersDialogTests
    {
        // The key goes through Form.ProcessDialogKey, the path a real key press takes once the
        // focused control has not used it: Enter reaches AcceptButton, Esc reaches CancelButton.
        [Theory]
        [InlineData(Keys.Enter)]
        [InlineData(Keys.Escape)]
        public void EnterAndEscCloseWithCancel(Keys key)
        {
            using (var dialog = new CountersDialog())
            using (var guard = new Timer { Interval = 5000 })
            {
                // Ends a dialog that the key did not close, so the test fails instead of hanging.
                guard.Tick += (s, e) => { guard.Stop(); dialog.DialogResult = DialogResult.Abort; };
                guard.Start();
                var press = typeof(Form).GetMethod("ProcessDialogKey", BindingFlags.Instance | BindingFlags.NonPublic);
                dialog.Shown += (s, e) => dialog.BeginInvoke((MethodInvoker)(() => press.Invoke(dialog, new object[] { key })));
                Assert.Equal(DialogResult.Cancel, dialog.ShowDialog());
                Assert.False(dialog.Visible);
            }
        }
    }
}
