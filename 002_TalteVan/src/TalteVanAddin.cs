using System.Globalization;
using System.Runtime.InteropServices;
using SOLROTIA.FrameWork.Common;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SolidWorks.Interop.swpublished;
using TalteVan.Configuration;
using TalteVan.EPDM;
using TalteVan.MacroSheet;
using TalteVan.My.Resources.Languages;

namespace TalteVan
{
    /// <summary>
    /// The add-in class the host calls on connect and disconnect. It sets up MacroSheetMain and
    /// adds the commands to the host's menu; without a valid licence it shows the splash screen
    /// with its Register button on connect.
    /// </summary>
    [ComVisible(true)]
    [ProgId("TalteVan.TalteVanAddin")]
    public partial class TalteVanAddin : ISwAddin
    {
        private const string MenuName = "TalteVan";

        private SldWorks _swApp;
        private int _cookie;

        public bool ConnectToSW(object ThisSW, int Cookie)
        {
            _swApp = (SldWorks)ThisSW;
            _cookie = Cookie;
            _swApp.SetAddinCallbackInfo2(0, this, Cookie);

            MacroSheetMain.GetInstance().Initialize(_swApp);

            foreach (swDocumentTypes_e docType in new[] { swDocumentTypes_e.swDocPART, swDocumentTypes_e.swDocASSEMBLY })
            {
                AddCommand(docType, "Admin", "OnAdmin");
                AddCommand(docType, "User", "OnUser");
                AddCommand(docType, "Settings", nameof(OnSettings));
                // Part exchange walks an assembly's components, so it is offered for assemblies only.
                if (docType == swDocumentTypes_e.swDocASSEMBLY)
                {
                    AddCommand(docType, "Part exchange", nameof(OnPartExchange));
                }
                AddCommand(docType, "Info", nameof(OnInfo));
            }

            if (!MacroSheetMain.GetInstance().CheckLicense())
            {
                MacroSheetMain.GetInstance().ShowSplashScreen();
            }
            return true;
        }

        public bool DisconnectFromSW()
        {
            foreach (swDocumentTypes_e docType in new[] { swDocumentTypes_e.swDocPART, swDocumentTypes_e.swDocASSEMBLY })
            {
                foreach (string item in new[] { "Admin", "User", "Settings", "Part exchange", "Info" })
                {
                    _swApp.RemoveMenu((int)docType, item + "@" + MenuName, "");
                }
            }
            _swApp = null;
            return true;
        }

        private void AddCommand(swDocumentTypes_e docType, string item, string callback)
        {
            _swApp.AddMenuItem5((int)docType, _cookie, item + "@" + MenuName, -1, callback, "", item, null);
        }

        /// <summary>Local and global settings in the settings editor.</summary>
        public void OnSettings()
        {
            using (var editor = new SettingsEditor())
            {
                editor.ShowDialog();
            }
        }

        /// <summary>Exchanges or saves the assembly's parts against the vault.</summary>
        public void OnPartExchange()
        {
            new EpdmPartExchanger(MacroSheetMain.GetInstance().Settings).RunExchangeDialog();
        }

        /// <summary>The about box with the licence.</summary>
        public void OnInfo()
        {
            About.Show(My.MyProject.Application.Info.Title,
                Language.MenuHint,
                My.MyProject.Application.Info.Version.ToString(),
                My.MyProject.Application.Info.Copyright,
                My.MyProject.Application.Info.ProductName,
                My.MyProject.Application.Info.Trademark,
                "",
                MacroSheetMain.GetInstance().License,
                new CultureInfo(MacroSheetMain.GetInstance().Settings.LocalSettings.Language));
        }
    }
}
