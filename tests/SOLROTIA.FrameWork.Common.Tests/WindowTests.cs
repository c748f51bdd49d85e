/*
 * Opens the library's About, splash and Register windows the way the add-in opens them, and works
 * their controls from the test thread. WaitFor polls a probe every 50 ms until it returns non-null
 * or a timeout is thrown, and OpenForm, WaitUntil and the splash tests all build on it. The splash
 * form belongs to its own thread, so clicks and text changes are posted with BeginInvoke, and the
 * form itself is read through reflection from the private field __frm.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace SOLROTIA.FrameWork.Common.Tests
{
    /// <summary>
    /// The windows of the library, opened as the add-in opens them: About.Show, the splash on its
    /// own thread, and License.Register's dialog. No serial used here passes the licence check.
    /// </summary>
    public class WindowTests
    {
        private const string FailingSerial = "ABCDE-FGHJK-LMNPR-STVWX-YZ012";
        private static readonly CultureInfo Culture = CultureInfo.InvariantCulture;

        private static T WaitFor<T>(Func<T> probe, string what, int ms = 10000) where T : class
        {
            // Polling in 50 ms steps means the default 10000 ms allows 200 probes before a
            // TimeoutException carrying the description is thrown.
            for (var waited = 0; waited < ms; waited += 50)
            {
                try
                {
                    var found = probe();
                    if (found != null)
                        return found;
                }
                catch (InvalidOperationException)
                {
                    // Application.OpenForms changed while it was read on another thread.
                }
                Thread.Sleep(50);
            }
            throw new TimeoutException(what);
        }

        private static void WaitUntil(Func<bool> condition, string what, int ms = 10000)
        {
            // A true condition maps to a non-null string, which ends the wait; false maps to null
            // and keeps polling.
            WaitFor(() => condition() ? "" : null, what, ms);
        }

        private static T OpenForm<T>() where T : Form
        {
            // Only a visible form counts, so one that exists but is hidden does not end the wait.
            return WaitFor(() => Application.OpenForms.Cast<Form>().OfType<T>().FirstOrDefault(f => f.Visible), typeof(T).Name + " to open");
        }

        private static Control Find(Control parent, string name)
        {
            // Controls.Find searches all descendants, and Single throws if the name is missing or
            // appears more than once.
            return parent.Controls.Find(name, true).Single();
        }

        private static Form SplashOf(SplashScreenThread splash)
        {
            // A null result means no splash form is currently held, which the tests use as the
            // closed state.
            return (Form)typeof(SplashScreenThread).GetField("__frm", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(splash);
        }

        [Fact]
        public void AboutShowsTheTextsItIsGiven()
        {
            var read = "";
            // The results are read only after About.Show returns, so this Forms timer has to tick
            // from this thread's message loop while Show is running, reading the labels and
            // clicking OK.
            using (var poll = new System.Windows.Forms.Timer { Interval = 100 })
            {
                var ticks = 0;
                poll.Tick += (s, e) =>
                {
                    var about = Application.OpenForms.OfType<SolrotiaAbout>().FirstOrDefault(f => f.Visible);
                    // Polling gives up after 100 ticks of 100 ms, about ten seconds, leaving read
                    // empty so that the final assertion fails.
                    if (about == null && ++ticks < 100)
                        return;
                    poll.Stop();
                    if (about == null)
                        return;
                    // Both lblTitelÜberschrift and lblTitel carry the title, which is why Title
                    // appears twice in the expected string.
                    read = string.Join("|", about.lblTitelÜberschrift.Text, about.lblTitel.Text, about.lblBeschreibung.Text, about.lblVersion.Text,
                        about.lblCopyright.Text, about.lblProdukt.Text, about.lblMarke.Text);
                    about.cmdOK.PerformClick();
                };
                poll.Start();
                About.Show("Title", "Description", "1.2.3.4", "(c) Maker", "Product", "Trademark", "<html><body><p>Info</p></body></html>",
                    new License("APP", "KEY", FailingSerial), Culture);
            }
            Assert.Equal("Title|Title|Description|1.2.3.4|(c) Maker|Product|Trademark", read);
        }

        [Fact]
        public void SplashClosesItselfAfterSecondsForShow()
        {
            var splash = new SplashScreenThread();
            splash.Show("Title", "Description", "Version 1.0", "(c)", 1, 0, false, Culture, new License("APP", "KEY", ""));
            var form = WaitFor(() => SplashOf(splash), "splash to open");
            Assert.Equal("Description", Find(form, "lblDescription").Text);
            Assert.False(Find(form, "cmdClose").Visible);
            // With these arguments the close button is hidden, and the test waits for the field to
            // clear and the form to be hidden without any click.
            WaitUntil(() => SplashOf(splash) == null && !form.Visible, "splash to close itself");
        }

        [Fact]
        public void SplashCountsDownBeforeItCanBeClosed()
        {
            var splash = new SplashScreenThread();
            splash.Show("Title", "Description", "Version 1.0", "(c)", 0, 2, false, Culture, new License("APP", "KEY", ""));
            var form = WaitFor(() => SplashOf(splash), "splash to open");
            var close = Find(form, "cmdClose");
            Assert.False(close.Enabled);
            // While disabled, the button shows the seconds remaining; once enabled it reads
            // Schließen.
            Assert.Equal("2 Sek.", close.Text);
            WaitUntil(() => close.Enabled, "close button to be enabled");
            Assert.Equal("Schließen", close.Text);
            // The click is posted to the form's own thread, because the form was created on the
            // splash thread.
            form.BeginInvoke((MethodInvoker)(() => ((Button)close).PerformClick()));
            WaitUntil(() => SplashOf(splash) == null, "splash to close");
        }

        [Fact]
        public void SplashRegisterWithFailingSerialLeavesSplashOpen()
        {
            var lic = new License("APP", "KEY", "");
            var splash = new SplashScreenThread();
            splash.Show("Title", "Description", "Version 1.0", "(c)", 0, 0, true, Culture, lic);
            var form = WaitFor(() => SplashOf(splash), "splash to open");
            RegisterWithFailingSerial(form, 0);

            // After the refusal the same splash form is shown again, and the License holds the
            // serial that was entered even though it still fails the check.
            WaitUntil(() => form.Visible, "splash to show again");
            Assert.Same(form, SplashOf(splash));
            Assert.Equal(FailingSerial, lic.Sn);
            Assert.False(lic.CheckLicenseKey());
            form.BeginInvoke((MethodInvoker)((Button)Find(form, "cmdClose")).PerformClick);
            WaitUntil(() => SplashOf(splash) == null, "splash to close");
        }

        [Fact]
        public void SplashWhoseTimeRunsOutDuringRegisterClosesAfterTheRefusal()
        {
            var splash = new SplashScreenThread();
            splash.Show("Title", "Description", "Version 1.0", "(c)", 1, 0, true, Culture, new License("APP", "KEY", ""));
            var form = WaitFor(() => SplashOf(splash), "splash to open");
            // Waiting 2000 ms in the dialog outlasts the splash's one second, and the splash is
            // then expected to be disposed once the refusal message is closed.
            RegisterWithFailingSerial(form, 2000);
            WaitUntil(() => form.IsDisposed, "splash to close after the refusal");
        }

        /// <summary>Register on the splash, the failing serial entered after waitMs, OK, and the refusal's message closed.</summary>
        private static void RegisterWithFailingSerial(Form form, int waitMs)
        {
            var register = (Button)Find(form, "cmdRegister");
            WaitUntil(() => form.IsHandleCreated && register.Visible, "splash to show");
            // BeginInvoke only queues the click, so the test waits for the dialog to open rather
            // than for the click to return.
            form.BeginInvoke((MethodInvoker)register.PerformClick);

            var dialog = OpenForm<Register>();
            // The splash is hidden while the Register dialog is open.
            Assert.False(form.Visible);
            Thread.Sleep(waitMs);
            dialog.BeginInvoke((MethodInvoker)(() =>
            {
                Find(dialog, "txtLicense").Text = FailingSerial;
                ((Button)Find(dialog, "cmdOK")).PerformClick();
            }));
            // License.Register reports the failed check in a message box.
            var message = WaitFor(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "MessageBoxForm"), "failure message");
            message.BeginInvoke((MethodInvoker)message.Close);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void RegisterDialogOkHandsOnTheSerialAndCancelKeepsIt(bool ok)
        {
            var lic = new License("APP", "KEY", "OLD");
            using (var dialog = new Register(lic, Culture))
            {
                // ShowDialog blocks this thread, so the text and click are queued from Shown and
                // run inside the dialog's own loop.
                dialog.Shown += (s, e) => dialog.BeginInvoke((MethodInvoker)(() =>
                {
                    Find(dialog, "txtLicense").Text = FailingSerial;
                    ((Button)Find(dialog, ok ? "cmdOK" : "cmdCancel")).PerformClick();
                }));
                Assert.Equal(ok ? DialogResult.OK : DialogResult.Cancel, dialog.ShowDialog());
                // After OK, dialog.Lic carries the new serial while the License passed in still
                // reads OLD, so the two are distinct objects; Cancel leaves OLD in both.
                Assert.Equal(ok ? FailingSerial : "OLD", dialog.Lic.Sn);
                Assert.Equal("OLD", lic.Sn);
            }
        }
    }
}
