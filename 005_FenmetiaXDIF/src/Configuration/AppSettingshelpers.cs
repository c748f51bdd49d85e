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
            get { return ConfigurationManager.OpenExeConfiguration(typeof(AppSettingshelpers).Assembly.Location).AppSettings.Settings["ProductName"]?.Value; }
        }
    }
}
