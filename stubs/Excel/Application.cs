// Stand-in for the Excel host's late-bound Application object (Excel is not available here).
// Only the members the add-in manager calls: StartupPath, Visible, DisplayAlerts, Hwnd, Quit.
using System;
using System.Configuration;
using System.IO;
using System.Runtime.InteropServices;

namespace Excel
{
    [ComVisible(true)]
    [ProgId("Excel.Application")]
    public class Application
    {
        public bool Visible { get; set; }

        public bool DisplayAlerts { get; set; }

        /// <summary>
        /// This stand-in opens no window.
        /// </summary>
        public int Hwnd
        {
            get { return 0; }
        }

        /// <summary>
        /// The XLSTART folder, from this stand-in's own appSetting "Excel.StartupPath" (App.config beside it, %VAR% expanded),
        /// whichever process hosts it; created when missing.
        /// </summary>
        public string StartupPath
        {
            get
            {
                string path = ConfigurationManager.OpenExeConfiguration(typeof(Application).Assembly.Location).AppSettings.Settings["Excel.StartupPath"]?.Value;
                if (string.IsNullOrEmpty(path))
                {
                    return "";
                }
                path = Environment.ExpandEnvironmentVariables(path);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public void Quit()
        {
        }
    }
}
