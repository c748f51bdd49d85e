/*
 * Lets a property grid edit a file path through an open-file dialog. GetEditStyle offers the modal
 * button only when an edited instance exists, and EditValue returns the chosen path.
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
	public class FileSelectionTypeEditor : UITypeEditor
	{

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// Without a context or an instance, the base style applies and no dialog button
			// appears.
			return context == null || context.Instance == null ? base.GetEditStyle(context) : UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (context == null || context.Instance == null || provider == null)
			{
				return value;
			}

			IWindowsFormsEditorService srv = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

			using (var fileDialog = new OpenFileDialog())
			{

				fileDialog.Title = Language.GlobalSettings;
				fileDialog.Filter = Language.FileSelectionTypeEditor_EditValue_Filter;

				fileDialog.CheckFileExists = true;
				var filename = (string)value;
				// A path that no longer exists is dropped, so cancelling the dialog returns null
				// instead of the old value.
				filename = File.Exists(filename) ? filename : null;
				fileDialog.FileName = filename;

				if (fileDialog.ShowDialog() == DialogResult.OK)
				{
					filename = fileDialog.FileName;
				}
				return filename;
			}

		}

	}

}
