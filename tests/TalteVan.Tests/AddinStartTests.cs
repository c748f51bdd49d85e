using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SolidWorks.Interop.swconst;
using TalteVan.MacroSheet;
using Xunit;

namespace TalteVan.Tests
{
    public class AddinStartTests
    {
        [Fact]
        public void ConnectRegistersTheCommandsAndWithoutLicenceShowsTheSplashScreenWithRegister()
        {
            using (var host = new TestHost("Frame.SLDASM"))
            {
                // The splash screen runs on its own thread while the connect waits for it; its
                // Register button is shown.
                bool? registerShown = null;
                var watcher = new Thread(() =>
                {
                    for (int i = 0; i < 100 && registerShown == null; i++)
                    {
                        Thread.Sleep(100);
                        Form splash = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "SolrotiaSplashScreen");
                        if (splash != null)
                            registerShown = (bool)splash.Invoke(new System.Func<bool>(() => splash.Controls.Find("cmdRegister", true)[0].Visible));
                    }
                });
                watcher.Start();
                var addin = new TalteVanAddin();
                Assert.True(addin.ConnectToSW(host.App, 7));
                watcher.Join();
                Assert.True(registerShown);

                MacroSheetMain main = MacroSheetMain.GetInstance();
                Assert.Same(host.App, main.SwApp);
                Assert.Equal(main.Settings.LocalSettings.LicenseKey, main.License.Sn);
                Assert.False(main.CheckLicense());
                Assert.Equal(swDocumentTypes_e.swDocASSEMBLY, main.ActiveDocumentType);

                string Items(swDocumentTypes_e type) => string.Join(",", host.App.Menu.Where(m => m.DocumentType == (int)type).Select(m => m.Path.Split('@')[0]));
                Assert.Equal("Admin,User,Settings,Part exchange,Info", Items(swDocumentTypes_e.swDocASSEMBLY));
                Assert.Equal("Admin,User,Settings,Info", Items(swDocumentTypes_e.swDocPART));
                Assert.All(host.App.Menu, m => Assert.Equal("TalteVan", m.Path.Split('@')[1]));

                Assert.True(addin.DisconnectFromSW());
                Assert.Empty(host.App.Menu);
            }
        }

        [Fact]
        public void AKeyThatIsNotTheLicenceKeyDoesNotPassTheCheck()
        {
            using (var host = new TestHost("Plate.SLDPRT"))
            {
                MacroSheetMain main = MacroSheetMain.GetInstance();
                main.License.Sn = "ABCDE-FGHJK-LMNPR-STVWX-YZ012";
                Assert.False(main.CheckLicense());
                Assert.Equal("", main.Settings.LocalSettings.LicenseKey);
            }
        }
    }
}
