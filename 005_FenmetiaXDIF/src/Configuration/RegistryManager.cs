using System.IO;
using Microsoft.Win32;

namespace Fenmetia.Insight.Configuration
{
    /// <summary>
    /// Reads the product's installation settings that setup writes to HKEY_LOCAL_MACHINE\SOFTWARE\Fenmetia\&lt;ProductName&gt;.
    /// </summary>
    public static class RegistryManager
    {
        /// <summary>
        /// The InstallPath value, ending with a directory separator; null when it is not in the registry.
        /// </summary>
        public static string InstallPath
        {
            get
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Fenmetia\" + AppSettingshelpers.ProductName))
                {
                    if (key == null)
                    {
                        return null;
                    }
                    string path = key.GetValue("InstallPath") as string;
                    if (string.IsNullOrEmpty(path) || path.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    {
                        return path;
                    }
                    return path + Path.DirectorySeparatorChar;
                }
            }
        }
    }
}
