/*
 * Same pattern for folder paths: the property grid shows a modal button for an edited instance,
 * and EditValue opens a folder browser and returns the selected directory.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using TalteVan.My.Resources.Languages;

namespace TalteVan.Configuration.PropertyGridTypeEditors
{
	public class FolderSelectionTypeEditor : UITypeEditor
	{

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return context == null || context.Instance == null ? base.GetEditStyle(context) : UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// If the context, instance or provider is missing, the value is left unchanged.
			if (context == null || context.Instance == null || provider == null)
			{
				return value;
			}

			IWindowsFormsEditorService srv = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

			using (var folderDialog = new FolderBrowserDialog())
			{
				folderDialog.Description = Language.Dlg_SettingsEditor_FolderSelection_Description;

				var directory = (string)value;
				// An existing folder is preselected; a folder that has vanished becomes null,
				// which is also what Cancel then returns.
				directory = Directory.Exists(directory) ? directory : null;
				folderDialog.SelectedPath = directory;

				if (folderDialog.ShowDialog() == DialogResult.OK)
				{
					directory = folderDialog.SelectedPath;
				}
				return directory;
			}
		}

	}
}
