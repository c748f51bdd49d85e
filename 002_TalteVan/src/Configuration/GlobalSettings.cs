/*
 * Exposes the appSettings section of a mapped executable configuration file as typed properties,
 * with attributes that control how each one is shown and edited in a property grid. The
 * constructor calls Load, which opens the file, fills an empty file with default values and
 * prepares the macro sheet work folder. Getters read through GetValue and fall back to a
 * per-property default. Setters write through SetValue into the in-memory configuration only, and
 * nothing reaches disk until Save. Cancel reopens the same file, which throws away edits that were
 * not saved.
 */
using TalteVan.My.Resources.Languages;
using System;
using System.ComponentModel;
using System.Configuration;
using System.Drawing.Design;
using System.IO;
using System.Linq;

namespace TalteVan.Configuration
{
    public class GlobalSettings
    {
        /// <summary>
        /// Loaded configuration, reset to null by the constructor before Load runs. GetValue,
        /// SetValue and Save check it for null, so while it is unset reads return defaults and
        /// writes are dropped.
        /// </summary>
        private System.Configuration.Configuration _config;
        /// <summary>
        /// Key names as stored in the file. GetValue and SetValue look them up case-insensitively,
        /// so a file entry "debugmode" still matches.
        /// </summary>
        private const string CGlobalSettingDebugmode = "Debugmode";
        private const string CGlobalSettingEpdmVaultName = "EPDMVaultName";
        private const string CGlobalSettingEpdmSerialGenerator = "EPDMSerialGenerator";
        private const string CGlobalSettingUiidPropName = "UIID_PROPNAME";
        private const string CGlobalSettingUiidEpdmName = "UIID_EPDMNAME";
        private const string CGlobalSettingFileNameProp = "FileNameProp";
        private const string CGlobalSettingFilePathProp = "FilePathProp";
        private const string CGlobalSettingSolrotiaMsWorkpath = "SOLROTIA_MS_WORKPATH";
        private const string CGlobalSettingMasterSheetFileName = "MasterSheetFileName";
        private const string CGlobalSettingExcelExtension = "ExcelExtention";
        private const string CGlobalSettingUseFingerprint = "UseFingerprint";

        /// <summary>
        /// settingsConfig is a file name that Load resolves against the application base directory.
        /// </summary>
        public GlobalSettings(string settingsConfig)
        {
            _config = null;
            Load(settingsConfig);
        }

        [DefaultValue(false)]
        [Browsable(false)]
        public bool DebugMode
        {
            get
            {
                // Booleans are stored as text. Only "True", in any casing, reads as true, so a
                // stored "1" or "yes" reads as false.
                return GetValue(CGlobalSettingDebugmode, "False").Equals("True", StringComparison.OrdinalIgnoreCase);
            }
            set
            {
                // Writes the canonical "True" or "False", which the getter above reads back
                // correctly.
                SetValue(CGlobalSettingDebugmode, value ? "True" : "False");
            }
        }

        [MultiLanguageCategory(nameof(GlobalSettings))]
        [ReadOnly(false)]
        [MultiLanguageDescription(nameof(Language.Setting_EPDMVaultName_Desc))]
        [DefaultValue("EPDM_Tresor")]
        [MultiLanguageDisplayName(nameof(Language.Setting_EPDMVaultName))]
        public string EpdmVaultName
        {
            get
            {
                // This fallback, the DefaultValue attribute and the value Load seeds are the same
                // literal and have to be changed together.
                return GetValue(CGlobalSettingEpdmVaultName, "EPDM_Tresor");
            }
            set
            {
                SetValue(CGlobalSettingEpdmVaultName, value);
            }
        }

        [DefaultValue("EPDM_NummernGenerator")]
        [MultiLanguageCategory(nameof(GlobalSettings))]
        [ReadOnly(false)]
        [MultiLanguageDescription(nameof(Language.Setting_EPDMSerialGenerator_Desc))]
        [MultiLanguageDisplayName(nameof(Language.Setting_EPDMSerialGenerator))]
        public string EpdmSerialGenerator
        {
            get
            {
                return GetValue(CGlobalSettingEpdmSerialGenerator, "EPDM_NummernGenerator");
            }
            set
            {
                SetValue(CGlobalSettingEpdmSerialGenerator, value);
            }
        }

        [MultiLanguageDisplayName(nameof(Language.Setting_UIIDinProperties))]
        [MultiLanguageDescription(nameof(Language.Setting_UIIDinProperties_Desc))]
        [MultiLanguageCategory(nameof(GlobalSettings))]
        [ReadOnly(false)]
        [DefaultValue("DOKID")]
        public string UiidPropName
        {
            get
            {
                return GetValue(CGlobalSettingUiidPropName, "DOKID");
            }
            set
            {
                SetValue(CGlobalSettingUiidPropName, value);
            }
        }

        [MultiLanguageDescription(nameof(Language.Setting_UIIDinEPDM_Desc))]
        [MultiLanguageDisplayName(nameof(Language.Setting_UIIDinEPDM))]
        [DefaultValue("UIID")]
        [ReadOnly(false)]
        [MultiLanguageCategory(nameof(GlobalSettings))]
        public string UiidEpdmName
        {
            get
            {
                return GetValue(CGlobalSettingUiidEpdmName, "UIID");
            }
            set
            {
                SetValue(CGlobalSettingUiidEpdmName, value);
            }
        }

        [DefaultValue("DPSMS_SAVENAME")]
        [MultiLanguageCategory(nameof(GlobalSettings))]
        [MultiLanguageDisplayName(nameof(Language.Setting_SaveName))]
        [ReadOnly(false)]
        [MultiLanguageDescription(nameof(Language.Setting_SaveName_Desc))]
        public string FileNameProp
        {
            get
            {
                return GetValue(CGlobalSettingFileNameProp, "DPSMS_SAVENAME");
            }
            set
            {
                SetValue(CGlobalSettingFileNameProp, value);
            }
        }

        [MultiLanguageDisplayName(nameof(Language.Setting_SavePath))]
        [DefaultValue("DPSMS_SAVEPATH")]
        [MultiLanguageDescription(nameof(Language.Setting_SavePath_Desc))]
        [ReadOnly(false)]
        [MultiLanguageCategory(nameof(GlobalSettings))]
        public string FilePathProp
        {
            get
            {
                return GetValue(CGlobalSettingFilePathProp, "DPSMS_SAVEPATH");
            }
            set
            {
                SetValue(CGlobalSettingFilePathProp, value);
            }
        }

        [MultiLanguageCategory(nameof(GlobalSettings))]
        [Editor(typeof(PropertyGridTypeEditors.FolderSelectionTypeEditor), typeof(UITypeEditor))]
        [MultiLanguageDisplayName(nameof(Language.Setting_MacroSheetsDirectory))]
        [ReadOnly(false)]
        [MultiLanguageDescription(nameof(Language.Setting_MacroSheetsDirectory_Desc))]
        public string SolrotiaMsWorkPath
        {
            get
            {
                // The fallback is built from AppConfig.ProgramDataPath, so it matches the path
                // Load seeds and later compares against.
                return GetValue(CGlobalSettingSolrotiaMsWorkpath, Path.Combine(AppConfig.ProgramDataPath, "MacroSheets"));
            }
            set
            {
                // A folder that does not exist is ignored without any error, and the stored path
                // keeps its previous value.
                if (Directory.Exists(value))
                {
                    SetValue(CGlobalSettingSolrotiaMsWorkpath, value);
                }
            }
        }

        [DefaultValue("Template-de.msf")]
        [Browsable(false)]
        public string MasterSheetFileName
        {
            get
            {
                // Hidden from the property grid, so it can only be changed in code or in the file.
                return GetValue(CGlobalSettingMasterSheetFileName, "Template-de.msf");
            }
            set
            {
                SetValue(CGlobalSettingMasterSheetFileName, value);
            }
        }

        [Browsable(false)]
        [DefaultValue(".msf")]
        public string ExcelExtension
        {
            get
            {
                return GetValue(CGlobalSettingExcelExtension, ".msf");
            }
            set
            {
                SetValue(CGlobalSettingExcelExtension, value);
            }
        }

        [MultiLanguageCategory(nameof(GlobalSettings))]
        [TypeConverter(typeof(YesNoTypeConverter))]
        [MultiLanguageDescription(nameof(Language.Setting_UseFingerprint_Desc))]
        [MultiLanguageDisplayName(nameof(Language.Setting_UseFingerprint))]
        [ReadOnly(false)]
        [DefaultValue(false)]
        public bool UseFingerprint
        {
            get
            {
                // Parsed the same way as DebugMode: any stored text other than a case-insensitive
                // "True" gives false.
                return GetValue(CGlobalSettingUseFingerprint, "False").Equals("True", StringComparison.OrdinalIgnoreCase);
            }
            set
            {
                SetValue(CGlobalSettingUseFingerprint, value ? "True" : "False");
            }
        }

        /// <summary>
        /// Returns the default when no configuration is loaded or the key is absent. A key that is
        /// present with an empty value returns the empty string, not the default.
        /// </summary>
        private string GetValue(string key, string @default = "")
        {
            if (_config != null)
            {
                var settings = _config.AppSettings.Settings;
                // The presence check ignores case, so callers never need to match the casing used
                // in the file.
                if (settings.AllKeys.Contains(key, StringComparer.InvariantCultureIgnoreCase) == true)
                {
                    return settings[key].Value;
                }
            }

            return @default;
        }

        /// <summary>
        /// Updates the key if it exists, otherwise adds it. The change stays in memory until Save,
        /// and it is dropped when no configuration is loaded.
        /// </summary>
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
        /// Reloads from the full path of the current file. Path.Combine returns a rooted second
        /// argument unchanged, so Load opens the same file, and the new Configuration object
        /// replaces the one holding unsaved edits.
        /// </summary>
        public void Cancel()
        {
            string settingsConfig = _config.FilePath;
            Load(settingsConfig);
        }

        /// <summary>
        /// Returns the full resolved path of the loaded file, not the name passed to the
        /// constructor.
        /// </summary>
        internal string GetConfigFile()
        {
            return _config.FilePath;
        }

        /// <summary>
        /// Steps run in a fixed order: open the file, seed it if it is empty, then make sure the
        /// default macro sheet folder exists and has content. The work-path steps read
        /// SolrotiaMsWorkPath, so they depend on the file being opened first.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
        private void Load(string settingsConfig)
        {
            // Any exception while loading is caught and discarded. The object then falls back to
            // property defaults if _config was never assigned.
            try
            {
                // The mapping between a file and a configuration file.
                ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap();

                // Set the path and file name of the configuration file.
                fileMap.ExeConfigFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, settingsConfig);

                // Load the configuration file into a Configuration object.
                _config = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
                var settings = _config.AppSettings.Settings;

                // Seeding happens only when the section has no entries at all. A file that holds
                // just some of the keys is not topped up, and its missing keys fall back to the
                // getter defaults.
                if (settings.Count == 0)
                {
                    // Eleven keys are written, one for each property, using the same values as the
                    // getter fallbacks.
                    settings.Add(CGlobalSettingDebugmode, "False");
                    settings.Add(CGlobalSettingEpdmVaultName, "EPDM_Tresor");
                    settings.Add(CGlobalSettingEpdmSerialGenerator, "EPDM_NummernGenerator");
                    settings.Add(CGlobalSettingUiidPropName, "DOKID");
                    settings.Add(CGlobalSettingUiidEpdmName, "UIID");
                    settings.Add(CGlobalSettingFileNameProp, "DPSMS_SAVENAME");
                    settings.Add(CGlobalSettingFilePathProp, "DPSMS_SAVEPATH");
                    settings.Add(CGlobalSettingSolrotiaMsWorkpath, Path.Combine(AppConfig.ProgramDataPath, "MacroSheets"));
                    settings.Add(CGlobalSettingMasterSheetFileName, "Template-de.msf");
                    settings.Add(CGlobalSettingExcelExtension, ".msf");
                    settings.Add(CGlobalSettingUseFingerprint, "False");
                    // The seeded file is saved at once, so the defaults are on disk before the
                    // caller changes anything.
                    _config.Save();
                    AppConfig.SetFileAccess(settingsConfig);
                }

                // Only a work path under the default program data MacroSheets folder is created or
                // filled here. A folder the user chose elsewhere is left untouched.
                if (SolrotiaMsWorkPath.StartsWith(Path.Combine(AppConfig.ProgramDataPath, "MacroSheets")))
                {
                    // Recorded before the folder is created, so the copy step below still knows
                    // the folder was new after CreateDirectory succeeds.
                    bool workPathMissing = Directory.Exists(SolrotiaMsWorkPath) == false;
                    if (workPathMissing)
                    {
                        try
                        {
                            Directory.CreateDirectory(SolrotiaMsWorkPath);
                            AppConfig.SetDirectoryAccess(SolrotiaMsWorkPath);
                        }
                        catch (Exception exc)
                        {
                            // A failure to create the folder is logged, and loading continues.
                            MacroSheet.MacroSheetLog.WriteLogMessage(string.Format("Could not create path '{0}'", SolrotiaMsWorkPath), NLog.LogLevel.Error, 0, exc);
                        }
                    }

                    // Copies the MacroSheets folder shipped beside the application only when the
                    // work folder was missing at load. Existing user content is therefore never
                    // overwritten on later starts, even though the copy call itself overwrites
                    // files.
                    if (workPathMissing && Directory.Exists(Path.Combine(My.MyProject.Application.Info.DirectoryPath, "MacroSheets")))
                    {
                        My.MyProject.Computer.FileSystem.CopyDirectory(Path.Combine(My.MyProject.Application.Info.DirectoryPath, "MacroSheets"), SolrotiaMsWorkPath, true);
                        AppConfig.SetDirectoryAccess(SolrotiaMsWorkPath);
                        // Directory.GetFiles without options lists only top-level files, so files
                        // in subfolders of the copy do not get SetFileAccess.
                        foreach (string file in Directory.GetFiles(SolrotiaMsWorkPath))
                        {
                            AppConfig.SetFileAccess(file);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Writes all pending SetValue changes to disk. Nothing is written when no configuration is
        /// loaded.
        /// </summary>
        public void Save()
        {
            if (_config != null)
                _config.Save();
        }
    }
}
