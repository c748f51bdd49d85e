using System.Configuration;

namespace Fenmetia.Insight.Configuration
{
    /// <summary>
    /// Reads the program's appSettings (App.config).
    /// </summary>
    public static class AppSettingshelpers
    {
        public static string ProductName
        {
            get { return ConfigurationManager.AppSettings["ProductName"]; }
        }
    }
}
