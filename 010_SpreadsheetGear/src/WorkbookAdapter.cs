/*
 * Adapts dialog requests from a dialog manager to the host the adapter was built with, either a
 * view or a designer. The constructor fixes that choice, and IsWorkbookView tests it on every
 * call. Most requests go to the host's integration object, which also supplies the owner window.
 * Message boxes, errors and custom dialogs are shown while the host is locked, and each releases
 * the lock in a finally block so a throwing dialog does not leave the host locked. Errors shown
 * for a view first pass through its ShowError event, which may rewrite or suppress them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using SpreadsheetGear.Shapes;
using SpreadsheetGear.Windows.Forms;

// Connects the dialog manager to a WorkbookView or a WorkbookDesigner, routing
// message boxes, error messages and dialogs through their integration.
internal class WorkbookAdapter : IDialogManagerDelegate
{
	/// <summary>
	/// Leaves workbookDesigner null, so every host-dependent member takes the view branch.
	/// </summary>
	internal WorkbookAdapter(WorkbookView view)
	{
		this.workbookView = view;
	}

	/// <summary>
	/// Leaves workbookView null, so IsWorkbookView is false and every host-dependent member uses
	/// the designer.
	/// </summary>
	internal WorkbookAdapter(WorkbookDesigner designer)
	{
		this.workbookDesigner = designer;
	}

	/// <summary>
	/// Builds a throwaway control of the matching kind with sample text and font, reads its
	/// preferred size, and reports it in points; the control is disposed in the finally block
	/// whether or not measuring succeeds.
	/// </summary>
	void IDialogManagerDelegate.GetFormControlDefaultSize(FormControlType formControlType, out double width, out double height)
	{
		Control control = null;
		try
		{
			switch (formControlType)
			{
				case FormControlType.ButtonControl:
					control = new Button();
					control.Text = "Button 100";
					control.Font = new Font("Tahoma", 10);
					break;
				case FormControlType.CheckBox:
					control = new CheckBox();
					control.Padding = new Padding(5, 5, 5, 5);
					control.Text = "Check Box 100";
					control.Font = new Font("Tahoma", 8);
					break;
				case FormControlType.DropDown:
					control = new ComboBox();
					control.Font = new Font("Tahoma", 8);
					break;
				case FormControlType.Label:
					control = new Label();
					control.Padding = new Padding(5, 5, 5, 5);
					control.Text = "Label 100";
					control.Font = new Font("Tahoma", 8);
					break;
				case FormControlType.ListBox:
					control = new ListBox();
					control.Font = new Font("Tahoma", 8);
					break;
				case FormControlType.ScrollBar:
					control = new VScrollBar();
					control.Font = new Font("Tahoma", 8);
					break;
				case FormControlType.Spinner:
					control = new NumericUpDown();
					control.Font = new Font("Tahoma", 8);
					break;
			}
			Size size = control.PreferredSize;
			// At 96 pixels and 72 points per inch, a preferred width of 96 pixels becomes 72
			// points, and a height of 24 pixels becomes 18.
			width = 72.0 * size.Width / 96.0;  // convert from pixels to points
			height = 72.0 * size.Height / 96.0;  // convert from pixels to points
		}
		finally
		{
			if (control != null)
				control.Dispose();
		}
	}

	GridRectangle IDialogManagerDelegate.GetShapeViewRenderer()
	{
		return this.RuntimeInternal.GetShapeViewRenderer();
	}

	DialogChoice IDialogManagerDelegate.GetStandardDialogStrings(ValueKey code)
	{
		return this.RuntimeInternal.GetStandardDialogStrings(code);
	}

	void IDialogManagerDelegate.GetImage()
	{
		this.RuntimeInternal.GetImage(this.ActiveOwner);
	}

	DialogChoice IDialogManagerDelegate.Show(string message, LookupOptions buttons)
	{
		return this.ShowMessage(message, buttons);
	}

	void IDialogManagerDelegate.ShowError(string message)
	{
		ShowErrorMessage(message);
	}

	DialogChoice IDialogManagerDelegate.ShowReportableException(LookupName exception)
	{
		return SpreadsheetUiHelpers.ShowReportableException(exception);
	}

	DialogChoice IDialogManagerDelegate.ShowCommandDialog(CommandKind kind, string text, bool flag, out string result)
	{
		return this.RuntimeInternal.ShowCommandDialog(kind, text, flag, out result);
	}

	/// <summary>
	/// Uses the host's own owner window when the caller supplies none; the overload below takes an
	/// explicit owner instead.
	/// </summary>
	ExecutionResult IDialogManagerDelegate.ShowDialog(object dialog)
	{
		return this.ShowMessage(this.ActiveOwner, dialog);
	}

	ExecutionResult IDialogManagerDelegate.ShowDialog(object owner, object dialog)
	{
		return this.ShowMessage(owner, dialog);
	}

	/// <summary>
	/// Decided only by whether a view was passed in, so an adapter built from a designer always
	/// reports false.
	/// </summary>
	private bool IsWorkbookView
	{
		get { return this.WorkbookView != null; }
	}

	private DesignerIntegration RuntimeInternal
	{
		get 
		{
			if (this.IsWorkbookView) 
				return this.WorkbookView.Integration; 
			else
				return this.WorkbookDesigner.Integration;
		} 
	}
	
	private object ActiveOwner
	{
		get
		{
			if (this.IsWorkbookView)
				return this.RuntimeInternal.GetWindowsFormsOwner(this.WorkbookView);
			else
				return this.RuntimeInternal.GetWindowsFormsOwner(this.WorkbookDesigner);
		}
	}

	private PanelContext UIManager
	{
		get
		{
			if (IsWorkbookView)
				return WorkbookView.ActiveUIManagerInternal;
			else
				return WorkbookDesigner.UIManager;
		}
	}

	private WorkbookDesigner WorkbookDesigner
	{
		get { return this.workbookDesigner; }
	}
	
	private WorkbookView WorkbookView
	{
		get { return this.workbookView; }
	}

	// Locks the owning view or designer while a dialog is shown.
	private void GetLock()
	{
		if (IsWorkbookView)
			WorkbookView.GetLock();
		else
			WorkbookDesigner.GetLock();
	}
	
	/// <summary>
	/// Undoes GetLock; every caller here calls it from a finally block after a matching GetLock.
	/// </summary>
	private void ReleaseLock()
	{
		if (IsWorkbookView)
			WorkbookView.ReleaseLock();
		else
			WorkbookDesigner.ReleaseLock();
	}

	private DialogChoice ShowMessage(string message, LookupOptions buttons)
	{
		GetLock();
		try
		{
			// Fixed caption; unlike error messages, plain messages have no event that can change
			// it.
			string title = "SpreadsheetGear";
			return SpreadsheetUiHelpers.ShowMessageBox(message, title, buttons);
		}
		finally
		{
			ReleaseLock();
		}
	}

	private void ShowErrorMessage(string message)
	{
		GetLock();
		try
		{
			string title = "SpreadsheetGear";
			ShowErrorEventArgs showErrorArgs = null;
			// Only a view raises the ShowError event; for a designer, showErrorArgs stays null and
			// the error box is always shown.
			if (IsWorkbookView)
			{
				showErrorArgs = this.WorkbookView.FireShowError(title, message);
				if (showErrorArgs != null)
				{
					// A handler may replace the caption and message before they are displayed.
					title = showErrorArgs.Caption;
					message = showErrorArgs.Message;
				}
			}

			// The box is skipped only when a handler set Handled; a null result from the event
			// counts as unhandled.
			if (showErrorArgs == null || !showErrorArgs.Handled)
				SpreadsheetUiHelpers.ShowErrorMessageTitled(message, title);

		}
		finally
		{
			ReleaseLock();
		}
	}
	
	private ExecutionResult ShowMessage(object owner, object dialog)
	{
		GetLock();
		try
		{
			// The view is passed even in designer mode, where it is null.
			return this.RuntimeInternal.ShowMessage(WorkbookView, owner, dialog, false, true, false);
		}
		finally
		{
			ReleaseLock();
		}
	}

	private WorkbookDesigner workbookDesigner;
	private WorkbookView workbookView;
}
