/*
 * Holds the per-machine settings of the local config file: admin and debug flags, license key,
 * interface language, and the path of the global config file that AppConfig loads next. Values are
 * read and written through GetValue and SetValue on the appSettings section and stay in memory
 * until Save. Load seeds defaults into an empty file. Otherwise it turns a global path that starts
 * with a backslash into an absolute one, looking first under ProgramDataPath and then under the
 * application folder; a file found in the application folder is copied into ProgramDataPath.
 * Setting Language also switches the current thread's UI culture.
 */
using TalteVan.My.Resources.Languages;
using TalteVan.MacroSheet;
using System;
using System.ComponentModel;
using System.Configuration;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Resources;
using TalteVan.Configuration.PropertyGridTypeEditors;

namespace TalteVan.Configuration
{
    public class LocalSettings
    {
        private System.Configuration.Configuration _config;
        /// <summary>
        /// Accepted language codes. The check is case-sensitive, so de is accepted and DE is
        /// ignored.
        /// </summary>
        private readonly string[] _allowedLanguages;

        private const string CLocalSettingIsAdmin = "isAdmin";
        private const string CLocalSettingIsDebugMode = "isDebugMode";
        private const string CLocalSettingLicenseKey = "LicenseKey";
        private const string CLocalSettingLanguage = "Language";
        private const string CLocalSettingGlobalSettingsPath = "GlobalSettingsPath";

        public LocalSettings(string settingsConfig)
        {
            _config = null;
            _allowedLanguages = new string[] { "de", "en", "pl" };
            Load(settingsConfig);
        }

        [Browsable(false)]
        public bool IsAdmin
        {
            get
            {
                // A missing key reads as True, here and in IsDebugMode, which matches the seeded
                // defaults.
                return GetValue(CLocalSettingIsAdmin, "True").Equals("True", StringComparison.OrdinalIgnoreCase);
            }
            set
            {
                SetValue(CLocalSettingIsAdmin, value ? "True" : "False");
            }
        }

        [Browsable(false)]
        public bool IsDebugMode
        {
            get
            {
                return GetValue(CLocalSettingIsDebugMode, "True").Equals("True", StringComparison.OrdinalIgnoreCase);
            }
            set
            {
                SetValue(CLocalSettingIsDebugMode, value ? "True" : "False");
            }
        }

        [MultiLanguageCategory(nameof(LocalSettings))]
        [MultiLanguageDescription("LocalSetting_LicenseKey_Desc")]
        [ReadOnly(true)]
        [MultiLanguageDisplayName("LocalSetting_LicenseKey")]
        public string LicenseKey
        {
            get
            {
                // Reads with the literal key LicenseKey, which equals the constant, and an empty
                // default; the grid shows it read-only.
                return GetValue("LicenseKey");
            }
            set
            {
                SetValue(CLocalSettingLicenseKey, value);
            }
        }

        [ReadOnly(false)]
        [DefaultValue("de")]
        [MultiLanguageDisplayName("LocalSetting_Language")]
        [TypeConverter(typeof(DropDownSelectionList))]
        [MultiLanguageDescription("LocalSetting_Language_Desc")]
        [MultiLanguageCategory(nameof(LocalSettings))]
        public string Language
        {
            get
            {
                return GetValue("Language", "de");
            }
            set
            {
                // A value outside the allowed list is ignored without an error. An accepted value
                // also changes the UI culture, but only of the calling thread.
                if (_allowedLanguages.Contains(value))
                {
                    SetValue(CLocalSettingLanguage, value);
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(value);
                }
            }
        }

        [MultiLanguageDescription("LocalSetting_GlobalSettingsPath_Desc")]
        [MultiLanguageCategory(nameof(LocalSettings))]
        [ReadOnly(false)]
        [MultiLanguageDisplayName("LocalSetting_GlobalSettingsPath")]
        [Editor(typeof(PropertyGridTypeEditors.FileSelectionTypeEditor), typeof(UITypeEditor))]
        public string GlobalSettingsPath
        {
            get
            {
                return GetValue(CLocalSettingGlobalSettingsPath, Path.Combine(AppConfig.ProgramDataPath, "TalteVan.global.config"));
            }
            set
            {
                // Only existing files are stored, so entering a path to a missing file leaves the
                // old value.
                if (File.Exists(value))
                {
                    SetValue(CLocalSettingGlobalSettingsPath, value);
                }
            }
        }

        /// <summary>
        /// Matches the key while ignoring case; the default is used only for an absent key or when
        /// no configuration is loaded.
        /// </summary>
        private string GetValue(string key, string @default = "")
        {
            if (_config != null)
            {
                var settings = _config.AppSettings.Settings;
                if (settings.AllKeys.Contains(key, StringComparer.InvariantCultureIgnoreCase) == true)
                {
                    return settings[key].Value;
                }
            }

            return @default;
        }

        private void SetValue(string key, string value)
        {
            if (_config != null)
            {
                var settings = _config.AppSettings.Settings;
                if (settings.AllKeys.Contains(key, StringComparer.InvariantCultureIgnoreCase) == true)
                {
                    settings[key].Value = value;
                }
                else
                {
                    settings.Add(key, value);
                }
            }
        }

        /// <summary>
        /// Requires an earlier successful Load; reloading discards edits that were not saved.
        /// </summary>
        public void Cancel()
        {
            string settingsConfig = _config.FilePath;
            Load(settingsConfig);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
        private void Load(string settingsConfig)
        {
            try
            {
                // The mapping between a file and a configuration file.
                ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap();

                // Set the path and file name of the configuration file.
                fileMap.ExeConfigFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, settingsConfig);

                // Load the configuration file into a Configuration object.
                _config = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);


                var settings = _config.AppSettings.Settings;

                // An empty section is seeded with defaults, including an empty license key, then
                // saved and opened to all authenticated users.
                if (settings.Count == 0)
                {
                    settings.Add(CLocalSettingIsAdmin, "True");
                    settings.Add(CLocalSettingIsDebugMode, "True");
                    settings.Add(CLocalSettingLicenseKey, "");
                    settings.Add(CLocalSettingLanguage, "de");
                    settings.Add(CLocalSettingGlobalSettingsPath, Path.Combine(AppConfig.ProgramDataPath, "TalteVan.global.config"));
                    _config.Save();
                    AppConfig.SetFileAccess(settingsConfig);
                }
                else
                {
                    // A leading backslash marks a path relative to a base folder. Plain
                    // concatenation is used because Path.Combine would treat such a path as rooted
                    // and drop the base. Example: \TalteVan.global.config becomes
                    // ProgramDataPath\TalteVan.global.config.
                    if (GlobalSettingsPath.StartsWith("\\"))
                    {
                        string AppLocalDataPath = AppConfig.ProgramDataPath;
                        if (File.Exists(AppLocalDataPath + GlobalSettingsPath))
                        {
                            // The setter accepts the absolute path because that file exists, and
                            // saving right away means the conversion happens only once.
                            GlobalSettingsPath = AppLocalDataPath + GlobalSettingsPath;
                            Save();
                        }
                        else if (File.Exists(My.MyProject.Application.Info.DirectoryPath + GlobalSettingsPath))
                        {
                            // Found only beside the application: the file is copied over the
                            // default global file in ProgramDataPath, opened to authenticated
                            // users, and the setting is pointed at the copy.
                            string FileName = Path.Combine(AppLocalDataPath, "TalteVan.global.config");
                            string Source = My.MyProject.Application.Info.DirectoryPath + GlobalSettingsPath;
                            File.Copy(Source, FileName, true);
                            AppConfig.SetFileAccess(FileName);
                            GlobalSettingsPath = FileName;
                            Save();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public void Save()
        {
            // Full writes every setting: a save with none changed would write an empty file.
            if (_config != null)
                _config.Save(ConfigurationSaveMode.Full);
        }
    }
}
