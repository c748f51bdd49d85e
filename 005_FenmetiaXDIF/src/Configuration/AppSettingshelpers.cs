using System.Configuration;

namespace Fenmetia.Insight.Configuration
{
    /// <summary>
    /// Reads the program's appSettings (its App.config), whichever process hosts it (e.g. an installer).
    /// </summary>
    public static class AppSettingshelpers
    {
        public static string ProductName
        {
            get
            {
                KeyValueConfigurationElement setting = ConfigurationManager.OpenExeConfiguration(typeof(AppSettingshelpers).Assembly.Location).AppSettings.Settings["ProductName"];
                if (setting == null)
                {
                    return null;
                }
                return setting.Value;
            }
        }
    }
}
