namespace RENNOTIA.Windows.Forms
{
	using System;
	using System.Drawing;
	using System.Globalization;
	using System.Windows.Forms;
	using SpreadsheetGear;
	using SpreadsheetGear.Windows.Forms.Properties;

	/// <summary>
	/// The designer's general options, kept on the workbook set: the number of sheets in a new
	/// workbook, the standard font and size, and the alternate startup folder. "Default" as font or
	/// size is stored in the settings and leaves the set's font as it is. The designer saves its
	/// settings when the dialog returns OK.
	/// </summary>
	internal partial class OptionsDialog : DialogFormBase
	{
		private const string DefaultText = "Default";

		private ControlBinding _validatorFontSize;

		internal OptionsDialog(IWorkbookSet workbookSet)
			: base(workbookSet)
		{
			InitializeComponent();
			_validatorFontSize = CreateControlBinding(comboBoxFontSize, true);
			_validatorFontSize.RequiredErrorMessage = "The font size must be Default or a number from 1 to 409.";
			_validatorFontSize.Required = true;
		}

		internal override void InitEx()
		{
			IWorkbookSet workbookSet = GetWorkbookSet();
			numericUpDownSheets.Value = Math.Max(1, Math.Min(255, workbookSet.SheetsInNewWorkbook));
			textBoxStartupPath.Text = workbookSet.AltStartupPath;
			comboBoxFontName.Items.Clear();
			comboBoxFontName.Items.Add(DefaultText);
			foreach (FontFamily family in FontFamily.Families)
				comboBoxFontName.Items.Add(family.Name);
			comboBoxFontName.Text = Settings.Default.DefaultFontName;
			comboBoxFontSize.Text = Settings.Default.DefaultFontSize;
		}

		internal override bool ValidateEx(object sender)
		{
			double size;
			return sender != comboBoxFontSize || IsDefault(comboBoxFontSize.Text) || (TryGetSize(out size) && size >= 1 && size <= 409);
		}

		internal override void SetEx(object sender)
		{
			IWorkbookSet workbookSet = GetWorkbookSet();
			workbookSet.SheetsInNewWorkbook = (int)numericUpDownSheets.Value;
			workbookSet.AltStartupPath = textBoxStartupPath.Text.Trim();
			string fontName = IsDefault(comboBoxFontName.Text) ? DefaultText : comboBoxFontName.Text.Trim();
			Settings.Default.DefaultFontName = fontName;
			if (fontName != DefaultText)
				workbookSet.DefaultFontName = fontName;
			double size;
			if (TryGetSize(out size))
			{
				Settings.Default.DefaultFontSize = comboBoxFontSize.Text.Trim();
				workbookSet.DefaultFontSize = size;
			}
			else
				Settings.Default.DefaultFontSize = DefaultText;
		}

		private static bool IsDefault(string text)
		{
			text = text.Trim();
			return text.Length == 0 || string.Compare(text, DefaultText, StringComparison.OrdinalIgnoreCase) == 0;
		}

		private bool TryGetSize(out double size)
		{
			return double.TryParse(comboBoxFontSize.Text.Trim(), NumberStyles.Float, CultureInfo.CurrentCulture, out size);
		}

		private void OK_Click(object sender, EventArgs e)
		{
			if (_validatorFontSize.IsValidWithErrorProvider())
			{
				DialogResult = DialogResult.OK;
				SetValues(sender, true);
			}
		}
	}
}
