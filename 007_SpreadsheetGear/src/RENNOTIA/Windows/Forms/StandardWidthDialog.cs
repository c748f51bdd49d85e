namespace RENNOTIA.Windows.Forms
{
	using SpreadsheetGear;

	/// <summary>
	/// Sets the active worksheet's standard width, which every column without a width of its own
	/// takes. The value is checked when OK is pressed; a value out of range keeps the dialog open with
	/// its error shown.
	/// </summary>
	internal partial class StandardWidthDialog : DialogFormBase
	{
		private ColumnWidthValidator _validatorWidth;

		internal StandardWidthDialog(IWorkbookSet workbookSet)
			: base(workbookSet)
		{
			InitializeComponent();
			_validatorWidth = CreateColumnWidthBinding(textBoxWidth, textBoxWidth, ValidationRules.Ranged, 0d, 255d);
			_validatorWidth.Required = true;
		}

		internal override void InitEx()
		{
			IWorksheet worksheet = GetActiveWorksheet();
			_validatorWidth.SetText(worksheet != null ? worksheet.StandardWidth.ToString() : "");
		}

		internal override void SetEx(object sender)
		{
			ExecuteCommand(new WorksheetCommands.SetStandardWidthCommand(GetActiveWorksheet(), _validatorWidth.GetValue()));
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
