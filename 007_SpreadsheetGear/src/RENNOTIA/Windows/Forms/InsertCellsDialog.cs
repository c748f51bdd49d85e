/*
 * Turns the radio choice made in the dialog into one insert command on the selected worksheet
 * range and runs it; the choices and OK are disabled whenever the active validator reports that
 * cells cannot be inserted.
 */
namespace RENNOTIA.Windows.Forms
{
	using SpreadsheetGear;
	using SpreadsheetGear.Commands;

	/// <summary>
	/// Inserts cells at the selection, shifting the cells there right or down, or inserts entire rows
	/// or columns through it.
	/// </summary>
	internal partial class InsertCellsDialog : DialogFormBase
	{
		internal InsertCellsDialog(IWorkbookSet workbookSet)
			: base(workbookSet)
		{
			InitializeComponent();
		}

		internal override void SetEx(object sender)
		{
			IRange range = GetWorksheetRange();
			CommandManager manager = GetCommandManager();
			Command command;
			// When none of the first three buttons is checked, the entire columns of the range are
			// inserted.
			if (radioButtonShiftRight.Checked)
				command = manager.CreateCommandInsert(range, InsertShiftDirection.Right);
			else if (radioButtonShiftDown.Checked)
				command = manager.CreateCommandInsert(range, InsertShiftDirection.Down);
			else if (radioButtonEntireRow.Checked)
				command = manager.CreateCommandInsert(range.EntireRow);
			else
				command = manager.CreateCommandInsert(range.EntireColumn);
			ExecuteCommand(command);
		}

		internal override void ValidateUIStateEx()
		{
			bool enabled = GetActiveValidator().CanInsertCells;
			// Disabling the group box also disables the radio buttons inside it.
			groupBoxInsert.Enabled = enabled;
			buttonOK.Enabled = enabled;
		}

		private void OK_Click(object sender, System.EventArgs e)
		{
			SetValues(sender, true);
		}
	}
}
