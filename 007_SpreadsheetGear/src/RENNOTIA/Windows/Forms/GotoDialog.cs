namespace RENNOTIA.Windows.Forms
{
	using System.Drawing;
	using SpreadsheetGear;
	using SpreadsheetGear.Windows.Forms.Properties;

	/// <summary>
	/// Goes to a reference or defined name: the range is selected on its sheet in the active window.
	/// The list holds the defined names the name box offers; choosing one puts it in the reference
	/// box. A reference that resolves to no range keeps the dialog open with its error shown.
	/// </summary>
	internal partial class GotoDialog : DialogFormBase
	{
		private ControlBinding _validatorReference;

		internal GotoDialog(IWorkbookSet workbookSet)
			: base(workbookSet)
		{
			InitializeComponent();
			_validatorReference = CreateControlBinding(textBoxReference, true);
			_validatorReference.RequiredErrorMessage = "Reference is not valid.";
			_validatorReference.Required = true;
		}

		internal override Size SettingDefaultSize
		{
			get { return new Size(260, 280); }
		}

		internal override Size SettingSize
		{
			get { return Settings.Default.GotoDialogSize; }
			set { Settings.Default.GotoDialogSize = value; }
		}

		internal override void InitEx()
		{
			listBoxNames.Items.Clear();
			foreach (string name in GetValidationHost().ᜄ(false))
				listBoxNames.Items.Add(name);
		}

		internal override bool ValidateEx(object sender)
		{
			return sender != textBoxReference || Reference != null;
		}

		internal override void SetEx(object sender)
		{
			GetValidationHost().ShowItem(this, Reference);
		}

		internal override void ValidateUIStateEx()
		{
			bool enabled = GetActiveValidator().CanGoTo;
			listBoxNames.Enabled = enabled;
			textBoxReference.Enabled = enabled;
			buttonOK.Enabled = enabled;
		}

		/// <summary>
		/// The range the reference box names, read on the active worksheet (another sheet's range when
		/// the reference names its sheet), or null when it names none.
		/// </summary>
		private IRange Reference
		{
			get
			{
				IWorksheet worksheet = GetActiveWorksheet();
				try
				{
					return worksheet == null ? null : worksheet.EvaluateRange(textBoxReference.Text.Trim());
				}
				catch (System.Exception)
				{
					return null;
				}
			}
		}

		private void Names_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (listBoxNames.SelectedItem != null)
				textBoxReference.Text = (string)listBoxNames.SelectedItem;
		}

		private void Names_DoubleClick(object sender, System.EventArgs e)
		{
			OK_Click(buttonOK, e);
		}

		private void OK_Click(object sender, System.EventArgs e)
		{
			if (_validatorReference.IsValidWithErrorProvider())
				SetValues(sender, true);
		}
	}
}
