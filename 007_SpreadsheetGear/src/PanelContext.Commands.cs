using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

/// <summary>
/// The context as the command manager, the context menu and hyperlinks use it: the Windows Forms
/// clipboard and print commands, the designer's undo menus, the property dialogs, the default size
/// of a form control, and the windows that show a workbook or a sheet.
/// </summary>
internal partial class PanelContext
{
	private IPrintCommands commandManagerDelegate = new ClipboardHost();

	/// <summary>
	/// The clipboard and print commands of Windows Forms.
	/// </summary>
	internal IPrintCommands GetCommandManagerDelegate()
	{
		return commandManagerDelegate;
	}

	internal bool HasCommandManagerDelegate()
	{
		return commandManagerDelegate != null;
	}

	/// <summary>
	/// The designer, whose undo and redo menus follow the command manager.
	/// </summary>
	internal bool HasFormUIManager()
	{
		return designer != null;
	}

	internal SpreadsheetGear.Windows.Forms.IInternalWorkbookDesigner GetFormUIManager()
	{
		return designer;
	}

	/// <summary>
	/// A command finished: an error it reported belongs to it and is dropped.
	/// </summary>
	internal void ResetOnCommandEvents()
	{
		errorState = null;
	}

	/// <summary>
	/// A modeless explorer of the set took the focus (or lost it): the window it acts on is marked
	/// active meanwhile.
	/// </summary>
	internal void Activate()
	{
		if (activeWindow != null)
			activeWindow.SetActive(true);
	}

	internal void Deactivate()
	{
		if (activeWindow != null)
			activeWindow.SetActive(false);
	}

	/// <summary>
	/// The user closed a dialog. Nothing in this library starts an office mode (a mode of the host
	/// that would end with its last dialog), so there is nothing to end.
	/// </summary>
	internal void PossibleOfficeModeEnd()
	{
	}

	#region workbook designer

	/// <summary>
	/// Inside the workbook designer, items may always be shown in another designer window.
	/// </summary>
	internal bool AllowWorkbookDesigner()
	{
		return designer != null;
	}

	/// <summary>
	/// A view of an application shows the set; that view decides whether the designer is allowed.
	/// </summary>
	internal bool IsSingleUserApplication()
	{
		return activeWindow != null;
	}

	internal IWorkbookWindow GetSingleUserApplication()
	{
		return activeWindow;
	}

	#endregion workbook designer

	#region property dialogs

	/// <summary>
	/// The range explorer at the node of the target (a node name or an item it shows) and the
	/// control named page; modal when asked, the node expanded when apply is set.
	/// </summary>
	internal void ShowRangeDialog(object owner, object target, string page, bool modal, bool apply)
	{
		ShowForm(owner, typeof(SpreadsheetGear.Windows.Forms.RangeExplorer), EditCommandFactory.CreateNode(target, page, apply, false, true, modal));
	}

	internal void ShowShapeDialog(object owner, object target, string page, bool modal, bool apply)
	{
		ShowForm(owner, typeof(SpreadsheetGear.Windows.Forms.ShapeExplorer), EditCommandFactory.CreateNode(target, page, apply, false, true, modal));
	}

	internal void ShowChartDialog(object owner, object target, string page, bool modal, bool apply)
	{
		ShowForm(owner, typeof(SpreadsheetGear.Windows.Forms.ChartExplorer), EditCommandFactory.CreateNode(target, page, apply, false, true, modal));
	}

	/// <summary>
	/// A worksheet's settings (its page setup, say) are shown in the workbook explorer.
	/// </summary>
	internal void ShowSheetDialog(object owner, object target, string page, bool modal, bool apply)
	{
		ShowForm(owner, typeof(SpreadsheetGear.Windows.Forms.WorkbookExplorer), EditCommandFactory.CreateNode(target, page, apply, false, true, modal));
	}

	#endregion property dialogs

	/// <summary>
	/// The size, in points, a new form control of the type gets: the default size of the Windows
	/// Forms control that draws it.
	/// </summary>
	internal void GetFormControlSize(FormControlType controlType, out double width, out double height)
	{
		Control control;
		switch (controlType)
		{
			case FormControlType.CheckBox: control = new CheckBox(); break;
			case FormControlType.DropDown: control = new ComboBox(); break;
			case FormControlType.EditBox: control = new TextBox(); break;
			case FormControlType.GroupBox: control = new GroupBox(); break;
			case FormControlType.Label: control = new Label(); break;
			case FormControlType.ListBox: control = new ListBox(); break;
			case FormControlType.OptionButton: control = new RadioButton(); break;
			case FormControlType.ScrollBar: control = new VScrollBar(); break;
			case FormControlType.Spinner: control = new NumericUpDown(); break;
			default: control = new Button(); break;
		}
		using (control)
		{
			width = control.Width * 72.0 / 96.0;
			height = control.Height * 72.0 / 96.0;
		}
	}

	#region windows and hyperlinks

	/// <summary>
	/// Finds the windows that show a workbook or a sheet.
	/// </summary>
	internal WindowFinder ᜭ()
	{
		return new WindowFinder(this);
	}

	/// <summary>
	/// The views of the set: the designer's windows, else the active window.
	/// </summary>
	private List<IWorkbookWindow> GetViews()
	{
		List<IWorkbookWindow> views = new List<IWorkbookWindow>();
		if (designer != null)
		{
			foreach (SpreadsheetGear.Windows.Forms.IWorkbookWindow window in designer.GetWindows())
			{
				IWorkbookWindow view = window.ActiveWorkbookView as IWorkbookWindow;
				if (view != null && !views.Contains(view))
					views.Add(view);
			}
		}
		if (activeWindow != null && !views.Contains(activeWindow))
			views.Add(activeWindow);
		return views;
	}

	internal class WindowFinder
	{
		private readonly PanelContext context;

		internal WindowFinder(PanelContext context)
		{
			this.context = context;
		}

		/// <summary>
		/// The window showing the workbook, the active window first; null when none does.
		/// </summary>
		internal IWorkbookWindow ᜀ(IWorkbook workbook)
		{
			IWorkbookWindow active = context.activeWindow;
			if (active != null && active.ActiveWorkbook == workbook)
				return active;
			foreach (IWorkbookWindow view in context.GetViews())
				if (view.ActiveWorkbook == workbook)
					return view;
			return null;
		}

		/// <summary>
		/// The sheet as the window showing its workbook shows it; null when no window does.
		/// </summary>
		internal SheetWindowMap ᜀ(ISheet sheet)
		{
			IWorkbookWindow window = ᜀ(sheet.Workbook);
			return window == null ? null : new SheetWindowMap(window, sheet);
		}
	}

	/// <summary>
	/// Goes to a place in the active window's workbook: a reference or a defined name.
	/// </summary>
	internal void ᜁ(string subAddress)
	{
		IWorkbookWindow window = activeWindow;
		if (window == null || window.ActiveWorkbook == null || subAddress == null)
			return;
		ISheet sheet = window.ActiveSheet ?? window.ActiveWorkbook.ActiveSheet;
		IWorksheet worksheet = sheet as IWorksheet ?? window.ActiveWorkbook.Worksheets[0];
		ᜀ(worksheet, subAddress, PasteOperationKind.Value1);
	}

	/// <summary>
	/// Hyperlinks may open workbook files where each workbook gets a window of its own (the
	/// designer).
	/// </summary>
	internal bool ᜊ()
	{
		return designer != null;
	}

	/// <summary>
	/// Opens the workbook file of a hyperlink in a window of its own.
	/// </summary>
	internal IWorkbook ᜃ(string address)
	{
		bool executed;
		ReplaceCommands.AddWorkbookCommand command = NewWorkbook(address, out executed);
		return executed ? command.Workbook : null;
	}

	/// <summary>
	/// Brings the workbook to the front: the window showing it, else the active window shows it.
	/// </summary>
	internal void ᜀ(IWorkbook workbook)
	{
		IWorkbookWindow window = ᜭ().ᜀ(workbook);
		if (window == null)
		{
			window = activeWindow;
			if (window == null)
				return;
			BeginUpdate();
			try
			{
				window.ActiveWorkbook = workbook;
			}
			finally
			{
				EndUpdate();
			}
		}
		activeWindow = window;
		if (designer != null)
			designer.Activate(window as SpreadsheetGear.Windows.Forms.IWorkbookView);
		window.Focus();
	}

	/// <summary>
	/// Selects the place a sub-address names (evaluated on the sheet, so it may name another sheet
	/// or a defined name) in the window showing its workbook.
	/// </summary>
	internal void ᜀ(IWorksheet worksheet, string subAddress, PasteOperationKind mode)
	{
		IWorkbookWindow window = ᜭ().ᜀ(worksheet.Workbook);
		if (window == null)
			return;
		BeginUpdate();
		try
		{
			IRange range = worksheet.EvaluateRange(subAddress);
			if (range == null)
				throw new ArgumentException("Reference is not valid.");
			window.ActiveSheet = range.Worksheet;
			window.RangeSelection = range;
		}
		finally
		{
			EndUpdate();
		}
	}

	#endregion windows and hyperlinks
}
