using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Resources;
using System.Security;
using Microsoft.VisualBasic;
using Fenmetia.Insight.Configuration;

namespace Fenmetia.XDIF
{
    /// <summary>
    /// Installer that checks which API's are available for each version of Excel installed on the system against
    /// a specifed array of strings and then writes the registry keys to the appropriate places.
    /// Also includes the ability to register and unregister
    /// </summary>
    /// <remarks></remarks>
    public class Registration
    {

        internal const string ROOTKEYNAME = @"software\microsoft\Office";

        internal const string XLANAME = @"Solution 7.xla";

        static string[] _insightAddIns = new[] { "Solution 7.xla", "Insight.xla", "Solution 7.xla", "Insight.Windows.xll" };

        /// <summary>
        /// InstallPath must end with a separator, e.g. C:\App\ gives C:\App\Solution 7.xla.
        /// </summary>
        private static string _insightAddInPath = RegistryManager.InstallPath + "Solution 7.xla";

        /// <summary>
        /// The version scan runs once per process. The managers and the registry keys they hold
        /// open are reused by every later call.
        /// </summary>
        private static readonly Lazy<IEnumerable<ExcelRegistryManager>> _excelRegistryManagers = new Lazy<IEnumerable<ExcelRegistryManager>>(GetExcelRegistryManagers);

        private static COMExcelAddInHelper _comExcelAddInHelper = null;

        /// <summary>
        /// One shared helper, so the startup path read from Excel on the first call is reused by
        /// later calls.
        /// </summary>
        private static COMExcelAddInHelper COMExcelAddInHelper
        {
            get
            {
                if (_comExcelAddInHelper == null)
                {
                    _comExcelAddInHelper = new COMExcelAddInHelper();
                }

                return _comExcelAddInHelper;
            }

        }

        private static IEnumerable<ExcelRegistryManager> ExcelRegistryManagers
        {
            get
            {
                return _excelRegistryManagers.Value;
            }
        }

        /// <summary>
        /// Register the Add-In for Exceland enable it
        /// </summary>
        /// <remarks></remarks>
        public static void RegisterAddIn()
        {

            //UnRegister first to avoid duplicate entries
            UnRegisterAddIn();

            // The startup-folder copy is used only when no Excel version has Options keys for this
            // user.
            if (ExcelRegistryManagers.Count() > 0)
            {
                foreach (ExcelRegistryManager registryManager in ExcelRegistryManagers)
                {
                    // AddAddIn reuses an OPEN slot that already holds this path, so repeated runs
                    // do not add a second entry.
                    registryManager.AddAddIn(_insightAddInPath);
                    registryManager.EnableAddIn(_insightAddInPath, Insight.Configuration.AppSettingshelpers.ProductName);
                }
            }
            else
            {
                //Work around for running on a 64bit machine installed with 32Bit Office.
                COMExcelAddInHelper.AddAddIn(_insightAddInPath);
            }
        }

        /// <summary>
        /// Unregister the Add In's for Excel
        /// </summary>
        /// <remarks></remarks>
        public static void UnRegisterAddIn() 
        {
            // This check runs before any work. RegisterAddIn comes through here first, so a
            // missing install path also stops registration.
            if(string.IsNullOrEmpty(RegistryManager.InstallPath))
            {
                throw new InvalidOperationException("Install Path not found");
            }

            if (ExcelRegistryManagers.Count() > 0)
            {
                foreach (ExcelRegistryManager registryManager in ExcelRegistryManagers)
                {
                    registryManager.DeleteAddIns(_insightAddIns);
                    registryManager.RemoveFromDisabledAddins(Insight.Configuration.AppSettingshelpers.ProductName);
                }
            }

            // This runs even when registry entries were found, so Excel is started to find its
            // startup folder on every unregister, and so on every register too.
            COMExcelAddInHelper.RemoveAddIns(_insightAddIns);
        }

        /// <summary>
        /// Gets the ExcelRegistry Manager
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        private static IEnumerable<ExcelRegistryManager> GetExcelRegistryManagers()
        {
            List<ExcelRegistryManager> registryManagers = new List<ExcelRegistryManager>();

            // Loop Through Excel  Versions
            foreach (ExcelVersion excelVersion in new ExcelVersionCollection())
            {
                // create a registry manager for each version of excel
                ExcelRegistryManager excelRegistryManager = new ExcelRegistryManager(ROOTKEYNAME, excelVersion);

                // A version counts as installed only when its Options key exists under
                // HKEY_CURRENT_USER.
                if (excelRegistryManager.ExcelVersionIsInstalled())
                {
                    Trace.WriteLine(string.Format("Found {0} registry keys.", excelVersion.VersionName));
                    registryManagers.Add(excelRegistryManager);
                }
                else
                {
                    Trace.WriteLine(string.Format("{0} registry keys not found.", excelVersion.VersionName));
                }
            }

            return registryManagers;
        }

    }
}
