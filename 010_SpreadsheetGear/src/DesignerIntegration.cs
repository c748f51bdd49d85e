using System;
using System.Drawing;
using System.Windows.Forms;
using SpreadsheetGear.Windows.Forms;

/// <summary>
/// What the workbook set's dialog manager asks of the window it works for: message boxes,
/// dialogs owned by the right form, and the control's picture.
/// </summary>
internal interface IDialogManagerDelegate
{
	void GetFormControlDefaultSize(SpreadsheetGear.Shapes.FormControlType formControlType, out double width, out double height);
	GridRectangle GetShapeViewRenderer();
	DialogChoice GetStandardDialogStrings(ValueKey code);
	void GetImage();
	DialogChoice Show(string message, LookupOptions buttons);
	void ShowError(string message);
	DialogChoice ShowReportableException(LookupName exception);
	DialogChoice ShowCommandDialog(CommandKind kind, string text, bool flag, out string result);
	ExecutionResult ShowDialog(object dialog);
	ExecutionResult ShowDialog(object owner, object dialog);
}

/// <summary>
/// How a dialog was closed; the values are those of DialogResult.
/// </summary>
internal enum ExecutionResult
{
	None = 0,
	OK = 1,
	Cancel = 2,
	Abort = 3,
	Retry = 4,
	Ignore = 5,
	Yes = 6,
	No = 7,
}

/// <summary>
/// The standard questions the dialog manager asks.
/// </summary>
internal enum ValueKey
{
	SaveChanges,
	ReplaceContents,
	DeleteSheet,
}

/// <summary>
/// The Windows Forms side of a view's or designer's dialogs: which form owns them, how they are
/// shown, and the standard questions.
/// </summary>
internal class DesignerIntegration
{
	private PanelContext _module;
	private PanelContext _uiManager;

	internal void SetModule(PanelContext module)
	{
		_module = module;
	}

	internal void Init(PanelContext uiManager)
	{
		_uiManager = uiManager;
	}

	/// <summary>
	/// The window a dialog of the given owner is parented to: the owner itself when it is a
	/// window, otherwise the active form.
	/// </summary>
	internal IWin32Window GetActualParent(object owner)
	{
		IWin32Window window = owner as IWin32Window;
		if (window != null)
			return window;
		return Form.ActiveForm;
	}

	/// <summary>
	/// The form that holds the given control, or the object itself when it is not a control.
	/// </summary>
	internal object GetWindowsFormsOwner(object owner)
	{
		Control control = owner as Control;
		if (control == null)
			return owner;
		Form form = control.FindForm();
		return form != null ? (object)form : control;
	}

	/// <summary>
	/// Puts a picture of the owner control on the clipboard.
	/// </summary>
	internal void GetImage(object owner)
	{
		Control control = owner as Control;
		if (control == null || control.Width <= 0 || control.Height <= 0)
			return;
		using (Bitmap bitmap = new Bitmap(control.Width, control.Height))
		{
			control.DrawToBitmap(bitmap, new Rectangle(0, 0, control.Width, control.Height));
			Clipboard.SetImage(bitmap);
		}
	}

	/// <summary>
	/// No shape view renderer of its own: the view's shapes are drawn by the sheet's renderer.
	/// </summary>
	internal GridRectangle GetShapeViewRenderer()
	{
		return null;
	}

	/// <summary>
	/// Asks one of the standard questions.
	/// </summary>
	internal DialogChoice GetStandardDialogStrings(ValueKey code)
	{
		switch (code)
		{
			case ValueKey.SaveChanges:
				return SpreadsheetUiHelpers.ShowMessageBox("Do you want to save the changes?", Application.ProductName, LookupOptions.YesNoCancel);
			case ValueKey.ReplaceContents:
				return SpreadsheetUiHelpers.ShowMessageBox("Do you want to replace the contents of the destination cells?", Application.ProductName, LookupOptions.OKCancel);
		}
		return SpreadsheetUiHelpers.ShowMessageBox("This sheet will be permanently deleted from the workbook.", Application.ProductName, LookupOptions.OKCancel);
	}

	/// <summary>
	/// Asks for a line of text with the given prompt; an empty answer counts as Cancel and leaves
	/// the result null.
	/// </summary>
	internal DialogChoice ShowCommandDialog(CommandKind kind, string text, bool flag, out string result)
	{
		string answer = Microsoft.VisualBasic.Interaction.InputBox(text, Application.ProductName, "", -1, -1);
		result = answer.Length == 0 ? null : answer;
		return result == null ? DialogChoice.Cancel : DialogChoice.OK;
	}

	/// <summary>
	/// Shows a dialog form modally over the owner.
	/// </summary>
	internal ExecutionResult ShowMessage(WorkbookView view, object owner, object dialog, bool first, bool second, bool third)
	{
		Form form = dialog as Form;
		if (form == null)
			return ExecutionResult.None;
		return (ExecutionResult)form.ShowDialog(GetActualParent(owner));
	}
}
