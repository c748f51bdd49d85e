namespace RENNOTIA.Windows.Forms
{
	using SpreadsheetGear;

	/// <summary>
	/// Sets the height, in points, of the rows of the selection. The value is checked when OK is
	/// pressed; a value out of range keeps the dialog open with its error shown.
	/// </summary>
	internal partial class RowHeightDialog : DialogFormBase
	{
		private ColumnWidthValidator _validatorHeight;

		internal RowHeightDialog(IWorkbookSet workbookSet)
			: base(workbookSet)
		{
			InitializeComponent();
			_validatorHeight = CreateColumnWidthBinding(textBoxHeight, textBoxHeight, ValidationRules.Ranged, 0d, 409d);
			_validatorHeight.Required = true;
		}

		internal override void InitEx()
		{
			IRange range = GetWorksheetRange();
			// Rows of differing heights leave the box empty.
			_validatorHeight.SetText(range != null && range.RowHeightDefined ? range.RowHeight.ToString() : "");
		}

		internal override void SetEx(object sender)
		{
			ExecuteCommand(new CellCommands.SetRowHeightCommand(GetWorksheetRange(), _validatorHeight.GetValue(), false));
		}

		internal override void ValidateUIStateEx()
		{
			bool enabled = GetActiveValidator().CanFormatRowCol;
			labelHeight.Enabled = enabled;
			textBoxHeight.Enabled = enabled;
			buttonOK.Enabled = enabled;
		}

		private void OK_Click(object sender, System.EventArgs e)
		{
			if (_validatorHeight.IsValidWithErrorProvider())
				SetValues(sender, true);
		}
	}
}
