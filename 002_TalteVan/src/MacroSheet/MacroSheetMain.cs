using System;
using System.Globalization;
using System.IO;
using SOLROTIA.FrameWork.Common;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using TalteVan.Configuration;

namespace TalteVan.MacroSheet
{
    /// <summary>
    /// The add-in's single state: the host application, the settings and the licence. The add-in
    /// class sets it up on connect; every job reads the active document through it.
    /// </summary>
    public sealed partial class MacroSheetMain
    {
        private const string LicenseApplicationId = "TalteVan";
        private const string LicenseKeyhole = "MacroSheet";

        private static MacroSheetMain _instance;

        private MacroSheetMain()
        {
        }

        public static MacroSheetMain GetInstance()
        {
            if (_instance == null)
            {
                _instance = new MacroSheetMain();
            }
            return _instance;
        }

        public SldWorks SwApp { get; private set; }

        public AppConfig Settings { get; private set; }

        public License License { get; private set; }

        /// <summary>True while the admin command runs, false for the user command.</summary>
        public bool ClickedAdminMode { get; set; }

        /// <summary>
        /// Keeps the host and loads the local and global settings (the settings folder is made if
        /// missing); the licence takes its serial from LocalSettings.LicenseKey.
        /// </summary>
        internal void Initialize(SldWorks swApp)
        {
            SwApp = swApp;
            Directory.CreateDirectory(AppConfig.ProgramDataPath);
            Settings = new AppConfig();
            License = new License(LicenseApplicationId, LicenseKeyhole, Settings.LocalSettings.LicenseKey);
        }

        /// <summary>
        /// The licence check: true when the serial is valid. A serial entered through Register is
        /// kept in the local settings.
        /// </summary>
        internal bool CheckLicense()
        {
            if (!License.CheckLicenseKey())
            {
                return false;
            }
            if (Settings.LocalSettings.LicenseKey != License.Sn)
            {
                Settings.LocalSettings.LicenseKey = License.Sn;
                Settings.LocalSettings.Save();
            }
            return true;
        }

        /// <summary>
        /// Shows the splash screen with its Register button for five seconds and waits until it
        /// has closed, so the host's window is not drawn from two threads at once. A serial that
        /// Register accepted is then kept in the local settings.
        /// </summary>
        internal void ShowSplashScreen()
        {
            SplashScreenThread splash = new SplashScreenThread();
            splash.Show(My.MyProject.Application.Info.Title, My.MyProject.Application.Info.Description,
                My.MyProject.Application.Info.Version.ToString(), My.MyProject.Application.Info.Copyright,
                5, 0, true, new CultureInfo(Settings.LocalSettings.Language), License);
            splash.Join();
            CheckLicense();
        }

        public ModelDoc2 GetActiveModelDoc()
        {
            return (ModelDoc2)SwApp.ActiveDoc;
        }

        public swDocumentTypes_e ActiveDocumentType
        {
            get
            {
                ModelDoc2 model = GetActiveModelDoc();
                return model == null ? swDocumentTypes_e.swDocNONE : (swDocumentTypes_e)model.GetType();
            }
        }

        public CustomPropertyManager GetActiveCustomPropMan()
        {
            return GetActiveModelDoc().Extension.get_CustomPropertyManager("");
        }

        public SelectionMgr GetActiveSelectionMan()
        {
            return GetActiveModelDoc().SelectionManager;
        }
    }
}
