/*
 * Connects to a PDM vault named in the global settings, builds an SwxAssembly, loads its dialog
 * data, then shows the part exchange dialog modally. The vault is kept in a static property, so
 * the static SearchInVault can use it once a connection has succeeded. The dialog gets a reference
 * to this object, so it can read the SwxAssembly filled in before it opens.
 */
using System;
using System.Windows.Forms;
using TalteVan.Configuration;
using TalteVan.DPDialog;
using TalteVan.My.Resources.Languages;
using EdmLib;
using Microsoft.VisualBasic.CompilerServices;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace TalteVan.EPDM
{
    sealed class EpdmPartExchanger
    {
        private readonly bool _debugMode;
        private readonly AppConfig _applicationSettings;

        private readonly PartExchangeDialog _exchangeDialog;

        private SwxAssembly _swxAssembly;
        private static EdmVault5 _epdmVault;

        public static EdmVault5 EpdmVault
        {
            get { return _epdmVault; }
            private set { _epdmVault = value; }
        }

        public SwxAssembly SwxAssembly
        {
            get { return _swxAssembly; }
        }

        internal EpdmPartExchanger(AppConfig settings)
        {
            this._debugMode = settings.LocalSettings.IsDebugMode;
            
            this._applicationSettings = settings;
            this._exchangeDialog = new PartExchangeDialog(this);
        }

        internal void RunExchangeDialog()
        {
            // Each run reconnects and replaces the shared static vault, so a failed attempt leaves
            // it null for SearchInVault as well.
            EpdmVault = AutoConnectToEpdm(this._applicationSettings.GlobalSettings.EpdmVaultName);

            if (EpdmVault == null)
            {
                MessageBox.Show(Language.Error_EpdmLoginFailed, Language.Error_EpdmLoginFailed_Header, MessageBoxButtons.OK, MessageBoxIcon.Error);
                
                return;
            }

            // A new assembly object is created on each run and must load its data before the
            // dialog opens.
            this._swxAssembly = new SwxAssembly(this._debugMode);
            this._swxAssembly.GetDialogData();

            this._exchangeDialog.ShowDialog();
        }

        /// <summary>
        /// Returns null instead of throwing when creating the vault object or logging in fails;
        /// login is skipped if the session is already logged in.
        /// </summary>
        private static EdmVault5 AutoConnectToEpdm(string vaultName)
        {
            EdmVault5 tmpVault = null;

            try
            {
                if (tmpVault == null)
                {
                    tmpVault = new EdmVault5();
                }

                if (!((IEdmVault7)tmpVault).IsLoggedIn)
                {
                    ((IEdmVault7)tmpVault).LoginAuto(vaultName, 0);
                }
            }
            catch (Exception)
            {
                tmpVault = null;
            }

            return tmpVault;
        }

        /// <summary>
        /// Needs a prior successful connection because it uses the static vault directly; it adds
        /// one variable condition and returns only the first matching result.
        /// </summary>
        internal static IEdmSearchResult5 SearchInVault(string searchItem, string searchVariable)
        {
            IEdmSearch5 search = ((IEdmVault7)EpdmVault).CreateSearch();
            object variable = searchVariable;
            object item = searchItem;
            search.AddVariable(ref variable, ref item);
            searchItem = Conversions.ToString(item);
            searchVariable = Conversions.ToString(variable);
            return search.GetFirstResult();
        }
    }
}
