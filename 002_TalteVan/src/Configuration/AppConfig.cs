/*
 * Builds the configuration on construction. If no local config exists in the shared program-data
 * folder, one is seeded from the config file shipped beside the application, and it is then loaded
 * as LocalSettings. Next the global config path is chosen: the program-data default, unless the
 * local settings name another file. GlobalSettings is loaded from that path, so local settings
 * must load first. The static helpers add an allow rule that gives Authenticated Users full
 * control, so files and folders created here stay writable for every signed-in user.
 */
using TalteVan.My.Resources.Languages;
using System;
using System.Configuration;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace TalteVan.Configuration
{
    public class AppConfig
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private LocalSettings _LocalSettings;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private GlobalSettings _GlobalSettings;

        public LocalSettings LocalSettings
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return _LocalSettings;
            }
            [System.Diagnostics.DebuggerNonUserCode]
            set
            {
                _LocalSettings = value;
            }
        }

        public GlobalSettings GlobalSettings
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return _GlobalSettings;
            }
            [System.Diagnostics.DebuggerNonUserCode]
            set
            {
                _GlobalSettings = value;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining | System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
        public AppConfig()
        {
            string sGlobalSettingsPath;
            // Fixed local config path, ProgramDataPath plus TalteVan.local.config, in the
            // machine-wide common application data folder.
            string sLocalConfigPath = Path.Combine(ProgramDataPath, "TalteVan.local.config");

            // wenn noch keine alte Konfigurationsdatei vorhanden ist, dann kopiere die ursprüngliche
            if (File.Exists(sLocalConfigPath) == false)
            {
                // The shipped template is copied only when it is present; otherwise LocalSettings
                // opens a missing file, finds no settings and seeds its own defaults.
                string DirectoryPath = Path.Combine(My.MyProject.Application.Info.DirectoryPath, "TalteVanAddin.dll.config");
                if (File.Exists(DirectoryPath))
                {
                    File.Copy(DirectoryPath, sLocalConfigPath, true);
                    SetFileAccess(sLocalConfigPath);
                }
            }

            this.LocalSettings = new LocalSettings(sLocalConfigPath);

            sGlobalSettingsPath = Path.Combine(ProgramDataPath, "TalteVan.global.config");

            // An empty path, or one equal to the default ignoring case, keeps the default; any
            // other path is checked and then used in its place.
            if (!string.IsNullOrEmpty(this.LocalSettings.GlobalSettingsPath) && !this.LocalSettings.GlobalSettingsPath.Equals(sGlobalSettingsPath, StringComparison.OrdinalIgnoreCase))
            {
                if (File.Exists(this.LocalSettings.GlobalSettingsPath) == false)
                {
                    // A missing custom file is reported together with its path, and then an exit
                    // of the Windows Forms application is requested.
                    System.Windows.Forms.MessageBox.Show(Language.Error_GlobalConfigNotFound + Environment.NewLine + Environment.NewLine + this.LocalSettings.GlobalSettingsPath, Language.Error_GlobalConfigNotFound_Header, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    System.Windows.Forms.Application.Exit();
                }
                sGlobalSettingsPath = this.LocalSettings.GlobalSettingsPath;
            }

            this.GlobalSettings = new GlobalSettings(sGlobalSettingsPath);
        }

        internal static void SetFileAccess(string file)
        {

            FileInfo FileInfo = new FileInfo(file);
            FileSecurity FileSecurity = FileInfo.GetAccessControl();
            // Authenticated Users is resolved by its well-known SID rather than by a localized
            // account name.
            SecurityIdentifier SecurityIdentifier = new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null);
            // The rule is added to the existing access list; rules already on the file stay in
            // place.
            FileSecurity.AddAccessRule(new FileSystemAccessRule(SecurityIdentifier, FileSystemRights.FullControl, AccessControlType.Allow));
            FileInfo.SetAccessControl(FileSecurity);
        }

        internal static void SetDirectoryAccess(string directory)
        {
            DirectoryInfo DirectoryInfo = new DirectoryInfo(directory);
            DirectorySecurity DirectorySecurity = DirectoryInfo.GetAccessControl();
            SecurityIdentifier SecurityIdentifier = new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null);
            // No inheritance flags are given, so this rule covers the folder itself and not files
            // placed in it later; callers grant file rights separately.
            DirectorySecurity.AddAccessRule(new FileSystemAccessRule(SecurityIdentifier, FileSystemRights.FullControl, AccessControlType.Allow));
            DirectoryInfo.SetAccessControl(DirectorySecurity);
        }

        internal static string ProgramDataPath
        {
            get
            {
                // Computed on each read from the common application data folder plus two fixed
                // subfolders, so it needs no initialisation and both settings classes share the
                // same root.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "SOLROTIA Software", "MacroSheet");
            }
        }

    }
}
