/*
 * Shows the local and global settings in two property grids for editing, with texts in the
 * configured language. Both grids start on the live settings objects held by MacroSheetMain.
 * Changing the global settings path in the local grid swaps in a GlobalSettings loaded from that
 * path. Saving writes both objects and installs a swapped global object in MacroSheetMain;
 * cancelling calls Cancel on both live objects.
 */
using System;
using TalteVan.My.Resources.Languages;
using System.Threading;
using System.Globalization;
using TalteVan.MacroSheet;
using System.Windows.Forms;


namespace TalteVan.Configuration
{

	public partial class SettingsEditor : Form
	{

		public SettingsEditor()
		{

			InitializeComponent();

			// The UI culture is set before the resource strings below are read, so they come from
			// the configured language.
			Thread.CurrentThread.CurrentUICulture = new CultureInfo(MacroSheetMain.GetInstance().Settings.LocalSettings.Language);
			Text = Language.Dlg_SettingsEditor_Header;
			lblInfo.Text = Language.Dlg_SettingsEditor_lblInfo;
			btnSaveSettings.Text = Language.Dlg_SettingsEditor_btnSaveSettings;
			btnCancel.Text = Language.Dlg_AssemblyOptions_btnCancel;

			_localSettings = MacroSheetMain.GetInstance().Settings.LocalSettings;
			_globalSettings = MacroSheetMain.GetInstance().Settings.GlobalSettings;

			propLocal.SelectedObject = _localSettings;
			propGlobal.SelectedObject = _globalSettings;

		}

		private readonly LocalSettings _localSettings;
		private GlobalSettings _globalSettings;

		private void btnSaveSettings_Click(object sender, EventArgs e)
		{

			// The template name follows the language, e.g. language "de-DE" gives
			// "Template-de-DE.msf".
			_globalSettings.MasterSheetFileName = "Template-" + MacroSheetMain.GetInstance().Settings.LocalSettings.Language + ".msf";
			_localSettings.Save();
			_globalSettings.Save();

			// This is a reference comparison, so it is true only after
			// changedValue_PropertyValueChanged replaced the object for a new path.
			if (_globalSettings != MacroSheetMain.GetInstance().Settings.GlobalSettings)
			{
				// Neue globale Settings Datei laden
				MacroSheetMain.GetInstance().Settings.GlobalSettings = _globalSettings;
			}

			Close();
		}


		private void changedValue_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
		{

            if (sender == propLocal)
			{
				var propName = e.ChangedItem.PropertyDescriptor.Name;

				if (propName == "GlobalSettingsPath")
				{
					// Reloads only when the path really points elsewhere, compared without case,
					// so retyping the same path keeps unsaved global edits.
					if ((!_localSettings.GlobalSettingsPath.Equals(_globalSettings.GetConfigFile(), StringComparison.OrdinalIgnoreCase)))
					{
						_globalSettings = new GlobalSettings(_localSettings.GlobalSettingsPath);
						propGlobal.SelectedObject = _globalSettings;
					}
				}

			}

			// Both grids are refreshed after every change, whichever grid raised it.
			propLocal.Refresh();
			propGlobal.Refresh();

		}


		private void btnCancel_Click(object sender, EventArgs e)
		{
			MacroSheetMain.GetInstance().Settings.GlobalSettings.Cancel();
			MacroSheetMain.GetInstance().Settings.LocalSettings.Cancel();
		}

	}
}
