namespace RENNOTIA.Windows.Forms
{
	using SpreadsheetGear;

	/// <summary>
	/// Sets the width, in characters, of the columns of the selection. The value is checked when OK
	/// is pressed; a value out of range keeps the dialog open with its error shown.
	/// </summary>
	internal partial class ColumnWidthDialog : DialogFormBase
	{
		private ColumnWidthValidator _validatorWidth;

		internal ColumnWidthDialog(IWorkbookSet workbookSet)
			: base(workbookSet)
		{
			InitializeComponent();
			_validatorWidth = CreateColumnWidthBinding(textBoxWidth, textBoxWidth, ValidationRules.Ranged, 0d, 255d);
			_validatorWidth.Required = true;
		}

		internal override void InitEx()
		{
			IRange range = GetWorksheetRange();
			// Columns of differing widths leave the box empty.
			_validatorWidth.SetText(range != null && range.ColumnWidthDefined ? range.ColumnWidth.ToString() : "");
		}

		internal override void SetEx(object sender)
		{
			ExecuteCommand(new CellCommands.ColumnWidthCommand(GetWorksheetRange(), _validatorWidth.GetValue(), false));
		}

		internal override void ValidateUIStateEx()
		{
			bool enabled = GetActiveValidator().CanFormatRowCol;
			labelWidth.Enabled = enabled;
			textBoxWidth.Enabled = enabled;
			buttonOK.Enabled = enabled;
		}

		private void OK_Click(object sender, System.EventArgs e)
		{
			if (_validatorWidth.IsValidWithErrorProvider())
				SetValues(sender, true);
		}
	}
}
