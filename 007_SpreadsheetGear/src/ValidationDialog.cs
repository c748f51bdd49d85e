using System.Windows.Forms;
using SpreadsheetGear;

/// <summary>
/// A dialog a command has the view show before it goes on; the command reads the answer after it
/// closed (OK 1, Cancel 2, Retry 4, Yes 6, No 7, as a message box answers).
/// </summary>
internal abstract class ᜍ
{
	private SheetState result;

	internal SheetState GetResult()
	{
		return result;
	}

	internal SheetState ᜀ()
	{
		return result;
	}

	/// <summary>
	/// Shows the dialog modally over owner and keeps the answer.
	/// </summary>
	internal SheetState Show(IWin32Window owner)
	{
		result = ShowCore(owner);
		return result;
	}

	protected abstract SheetState ShowCore(IWin32Window owner);

	/// <summary>
	/// The error alert of a cell's data validation, shown when an entry fails it: Stop offers Retry
	/// and Cancel, Warning asks whether to keep the entry (Yes, No, Cancel), Information offers OK
	/// and Cancel.
	/// </summary>
	internal sealed class ValidationDialog : ᜍ
	{
		private const string DefaultMessage = "The value you entered is not valid.\r\nA user has restricted values that can be entered into this cell.";

		private readonly IValidation validation;

		internal ValidationDialog(IValidation validation)
		{
			this.validation = validation;
		}

		protected override SheetState ShowCore(IWin32Window owner)
		{
			string message = validation.ErrorMessage;
			if (message == null || message.Length == 0)
				message = DefaultMessage;
			string title = validation.ErrorTitle == null ? "" : validation.ErrorTitle;
			LookupOptions buttons;
			MessageIcon icon;
			switch (validation.AlertStyle)
			{
				case ValidationAlertStyle.Warning:
					buttons = LookupOptions.YesNoCancel;
					icon = MessageIcon.Warning;
					message += "\r\n\r\nContinue?";
					break;
				case ValidationAlertStyle.Information:
					buttons = LookupOptions.OKCancel;
					icon = MessageIcon.Information;
					break;
				default:
					buttons = LookupOptions.RetryCancel;
					icon = MessageIcon.Error;
					break;
			}
			return (SheetState)SpreadsheetUiHelpers.ShowMessageBoxFull(owner, message, title, buttons, icon, DefaultButton.Button1);
		}
	}
}
