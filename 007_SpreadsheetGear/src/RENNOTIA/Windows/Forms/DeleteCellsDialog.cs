namespace RENNOTIA.Windows.Forms
{
	using SpreadsheetGear;
	using SpreadsheetGear.Commands;

	/// <summary>
	/// Deletes the selected cells, shifting the cells beside them left or up, or deletes the entire
	/// rows or columns through the selection.
	/// </summary>
	internal partial class DeleteCellsDialog : DialogFormBase
	{
		internal DeleteCellsDialog(IWorkbookSet workbookSet)
			: base(workbookSet)
		{
			InitializeComponent();
		}

		internal override void SetEx(object sender)
		{
			IRange range = GetWorksheetRange();
			CommandManager manager = GetCommandManager();
			Command command;
			if (radioButtonShiftLeft.Checked)
				command = manager.CreateCommandDelete(range, DeleteShiftDirection.Left);
			else if (radioButtonShiftUp.Checked)
				command = manager.CreateCommandDelete(range, DeleteShiftDirection.Up);
			else if (radioButtonEntireRow.Checked)
				command = manager.CreateCommandDelete(range.EntireRow);
			else
				command = manager.CreateCommandDelete(range.EntireColumn);
			ExecuteCommand(command);
		}

		internal override void ValidateUIStateEx()
		{
			bool enabled = GetActiveValidator().IsCellRangeSelected;
			groupBoxDelete.Enabled = enabled;
			buttonOK.Enabled = enabled;
		}

		private void OK_Click(object sender, System.EventArgs e)
		{
			SetValues(sender, true);
		}
	}
}
