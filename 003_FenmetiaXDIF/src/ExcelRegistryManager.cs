using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Win32;
using Microsoft.VisualBasic;

namespace Fenmetia.XDIF
{
    /// <summary>
    /// Provides a class to manipulate the Registry settings for Excel
    /// </summary>
    /// <remarks></remarks>
    public class ExcelRegistryManager
    {

        /// <summary>
        /// OPEN slots are searched from index 0 to 999 inclusive.
        /// </summary>
        private const int MaxKeyIndex = 999;

        private const string OpenKeyName = "OPEN";

        private RegistryKey _optionsKey;

        private RegistryKey _addInManagerKey;

        private RegistryKey _securityKey;

        private RegistryKey _disabledItemsKey;

        /// <summary>
        ///  Initializes a new instance of the <see cref="ExcelRegistryManager"/> class. 
        /// </summary>
        /// <param name="excelVersion"></param>
        /// <remarks></remarks>
        public ExcelRegistryManager(ExcelVersion excelVersion) : this(Registration.ROOTKEYNAME, excelVersion)
        {
        }

        /// <summary>
        /// Initialize 
        /// </summary>
        /// <param name="officeRootKeyName"></param>
        /// <param name="registryPath"></param>
        /// <remarks></remarks>
        internal ExcelRegistryManager(string officeRootKeyName, ExcelVersion registryPath)
        {
            _securityKey = null;
            _disabledItemsKey = null;

            // ROOTKEYNAME is joined without a separator, so each ExcelVersion path must start with
            // a backslash. Keys are opened writable under HKEY_CURRENT_USER, and a missing key
            // gives null.
            _optionsKey = Registry.CurrentUser.OpenSubKey(officeRootKeyName + registryPath.OptionsPath, true);
            _addInManagerKey = Registry.CurrentUser.OpenSubKey(officeRootKeyName + registryPath.AddInManagerPath, true);
            // The security and disabled-items keys are optional. Blank paths leave them null and
            // the steps that use them are skipped.
            if (!string.IsNullOrWhiteSpace(registryPath.SecurityPath))
            {
                _securityKey = Registry.CurrentUser.OpenSubKey(officeRootKeyName + registryPath.SecurityPath, true);
            }

            if (!string.IsNullOrWhiteSpace(registryPath.DisabledAddInsPath))
            {
                _disabledItemsKey = Registry.CurrentUser.OpenSubKey(officeRootKeyName + registryPath.DisabledAddInsPath, true);
            }
        }

        /// <summary>
        /// checks for required installation registry keys
        /// </summary>
        /// <returns>true if the version if excel is installed</returns>
        /// <exception cref="InvalidOperationException"></exception>
        /// <remarks></remarks>
        internal bool ExcelVersionIsInstalled()
        {
            return _optionsKey != null;

        }

        /// <summary>
        /// Writes the add-in key
        /// </summary>
        /// <param name="addInPath"></param>
        /// <remarks></remarks>
        internal void AddAddIn(string addInPath)
        {

            int index = 0;
            do
            {
                // Example: index 0 reads OPEN, index 1 reads OPEN1.
                string keyName = GenerateOpenKeyName(index);

                object addInKey = _optionsKey.GetValue(keyName);

                // The loop stops at the first empty slot or at a slot already holding this path.
                // Stored values are quoted, so quotes are trimmed before the exact, case-sensitive
                // comparison. If every slot up to 999 holds another path, the loop ends with index
                // 1000 and OPEN1000 is written.
                if ((addInKey == null) || Convert.ToString(addInKey).Trim(new[] { '"' }).Equals(addInPath))
                {
                    break;
                }

                index += 1;

            } while (index <= MaxKeyIndex);

            AddAddIn(addInPath, index);
        }

        /// <summary>
        /// Add Excel Registry keys to open a specified addin
        /// </summary>
        /// <param name="addInPath"></param>
        /// <param name="index"></param>
        /// <exception cref="Exception"></exception>
        /// <remarks> The added key to AddInManager (OpenXLL)  is not required for the AddIn to work
        /// but cannot be deleted from LocalMachine or AppData registry keys 
        /// </remarks>
        internal void AddAddIn(string addInPath, int index)
        {
            Trace.WriteLine("Adding " + addInPath + " as first Add-in");

            string keyName = GenerateOpenKeyName(index);

            // The value is stored in double quotes, e.g. "C:\App\Solution 7.xla", which is what
            // the search above trims.
            _optionsKey.SetValue(keyName, "\"" + addInPath + "\"");

            if (_securityKey != null)
            {
                // The subkey is named after the product, and Path gets the add-in's folder, e.g.
                // C:\App.
                RegistryKey subProduct = _securityKey.OpenSubKey(Insight.Configuration.AppSettingshelpers.ProductName, true);

                if (subProduct == null)
                {
                    subProduct = _securityKey.CreateSubKey(Insight.Configuration.AppSettingshelpers.ProductName);
                }

                subProduct.SetValue("Path", Path.GetDirectoryName(addInPath));
                subProduct.SetValue("Description", Insight.Configuration.AppSettingshelpers.ProductName);
            }
        }

        /// <summary>
        /// Deletes an array of addins
        /// </summary>
        /// <param name="addIns"></param>
        /// <remarks></remarks>
        internal void DeleteAddIns(string[] addIns)
        {
            Trace.WriteLine(string.Format("Deleting Solution 7 Add-ins"));

            if (_optionsKey != null)
            {

                foreach (string addInName in addIns)
                {
                    // Any OPEN value whose unquoted text ends with the add-in name matches,
                    // whatever folder it points to. EndsWith here is case-sensitive.
                    foreach (string valueName in _optionsKey.GetValueNames())
                    {
                        if (valueName.StartsWith(OpenKeyName) && Convert.ToString(_optionsKey.GetValue(valueName)).Trim(new[] { '"' }).EndsWith(addInName))
                        {
                            Trace.WriteLine("Deleting addin manager key: " + addInName);
                            DeleteOptionsKey(valueName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the disabled flag and creates a trusted Key
        /// </summary>
        /// <param name="addInPath"></param>
        /// <param name="appName"></param>
        /// <remarks></remarks>
        internal void EnableAddIn(string addInPath, string appName)
        {
            // AddInManager values are named by the full add-in path, so only an entry for exactly
            // this path is removed.
            if (_addInManagerKey != null && _addInManagerKey.GetValue(addInPath) != null)
            {
                _addInManagerKey.DeleteValue(addInPath);
            }

            RemoveFromDisabledAddins(appName);
        }

        /// <summary>
        /// Checks if the AddIn is disabled
        /// </summary>
        /// <param name="appName"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public bool IsAddinDisabled(string appName)
        {
            if (_disabledItemsKey != null)
            {
                foreach (string name in _disabledItemsKey.GetValueNames())
                {
                    // Only binary values are checked. They are decoded as UTF-16 text and match
                    // when they contain appName, ignoring case.
                    byte[] item = _disabledItemsKey.GetValue(name) as byte[];

                    if (item != null)
                    {
                        string addInPath = Encoding.Unicode.GetString(item);
                        if (Insight.Configuration.String_Contains.Contains(addInPath, appName, StringComparison.OrdinalIgnoreCase))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Removes the disabled flag
        /// </summary>
        /// <param name="appName"></param>
        /// <remarks></remarks>
        public void RemoveFromDisabledAddins(string appName)
        {
            if (_disabledItemsKey != null)
            {
                foreach (string name in _disabledItemsKey.GetValueNames())
                {
                    byte[] item = _disabledItemsKey.GetValue(name) as byte[];

                    if (item != null)
                    {
                        string addInPath = Encoding.Unicode.GetString(item);
                        if (Insight.Configuration.String_Contains.Contains(addInPath, appName, StringComparison.OrdinalIgnoreCase))
                        {
                            // GetValueNames returns an array, so deleting the current value does
                            // not disturb the loop. Every matching entry is removed, not just the
                            // first.
                            _disabledItemsKey.DeleteValue(name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the OPEN key and moves all the items up
        /// </summary>
        /// <param name="key"></param>
        /// <remarks></remarks>
        private void DeleteOptionsKey(string key)
        {
            var index = GetNextOpenKeyName(key);

            object addInKey = _optionsKey.GetValue(index);

            while (addInKey != null)
            {

                _optionsKey.SetValue(key, addInKey);
                key = GetNextOpenKeyName(key);
                addInKey = _optionsKey.GetValue(GetNextOpenKeyName(key));
            }

            _optionsKey.DeleteValue(key);
        }


        // static methods

        /// <summary>
        /// retreives the next OPEN key name index
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        private static string GetNextOpenKeyName(string key)
        {
            int index = 0;

            // A name with no number, such as OPEN, fails to parse and counts as 0. Example: OPEN
            // gives OPEN1, and OPEN3 gives OPEN4.
            int.TryParse(key.Replace(OpenKeyName, ""), out index);

            return GenerateOpenKeyName(index + 1);
        }

        /// <summary>
        /// Builds the OPEN key name for the given index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        private static string GenerateOpenKeyName(int index)
        {
            // The "#" format writes nothing for 0, so index 0 gives OPEN and 12 gives OPEN12.
            return OpenKeyName + index.ToString("#");
        }

    }
}
