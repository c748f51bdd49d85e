namespace RENNOTIA.Windows.Forms
{
	using SpreadsheetGear;

	/// <summary>
	/// Ungroups the rows or the columns of the selection; the designer asks with this dialog when the
	/// selection does not say which (both or neither are wholly selected).
	/// </summary>
	internal partial class UngroupDialog : DialogFormBase
	{
		internal UngroupDialog(IWorkbookSet workbookSet)
			: base(workbookSet)
		{
			InitializeComponent();
		}

		internal override void SetEx(object sender)
		{
			ExecuteCommand(new CellCommands.UngroupCommand(GetWorksheetRange(), radioButtonRows.Checked));
		}

		internal override void ValidateUIStateEx()
		{
			bool enabled = GetActiveValidator().CanSetOutlineGroupVisible;
			groupBoxUngroup.Enabled = enabled;
			buttonOK.Enabled = enabled;
		}

		private void OK_Click(object sender, System.EventArgs e)
		{
			SetValues(sender, true);
		}
	}
}
