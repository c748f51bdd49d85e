using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using SpreadsheetGear;
using SpreadsheetGear.Commands;

/// <summary>
/// The Windows Forms side of one workbook set: its command manager, the custom UIManager, the open
/// dialogs and the active window. There is one context a workbook set; GetUIManager finds or makes it.
/// </summary>
internal partial class PanelContext
{
	private static readonly ConditionalWeakTable<IWorkbookSet, PanelContext> contexts = new ConditionalWeakTable<IWorkbookSet, PanelContext>();

	private readonly IWorkbookSet workbookSet;
	private readonly DialogManager dialogManager;
	private CommandManager commandManager;
	private SpreadsheetGear.Windows.Forms.UIManager uiManager;
	private IWorkbookWindow activeWindow;
	private SortDefinitionCache sortDefinitionCache;
	private ErrorState errorState;
	private int updateCount;

	private PanelContext(IWorkbookSet workbookSet)
	{
		this.workbookSet = workbookSet;
		this.dialogManager = new DialogManager(this);
	}

	/// <summary>
	/// The context of the workbook set, made on first use and kept as long as the set lives.
	/// </summary>
	internal static PanelContext GetUIManager(IWorkbookSet workbookSet)
	{
		if (workbookSet == null)
			throw new ArgumentNullException("workbookSet");
		lock (contexts)
		{
			return contexts.GetValue(workbookSet, set => new PanelContext(set));
		}
	}

	internal IWorkbookSet GetWorkbookSet()
	{
		return workbookSet;
	}

	/// <summary>
	/// The set's command manager; the first call makes it, and it registers itself through
	/// SetCommandManager.
	/// </summary>
	internal CommandManager GetCommandManager()
	{
		if (commandManager == null)
			CommandManager.CreateCommandManager(workbookSet);
		return commandManager;
	}

	internal void SetCommandManager(CommandManager manager)
	{
		commandManager = manager;
		((CalcEngine)workbookSet).SetCommandManager(manager);
	}

	internal SpreadsheetGear.Windows.Forms.UIManager GetUIManager()
	{
		return uiManager;
	}

	internal void SetIUIManager(SpreadsheetGear.Windows.Forms.UIManager manager)
	{
		uiManager = manager;
	}

	/// <summary>
	/// The control the custom UIManager supplies for the shape, or null when there is none.
	/// </summary>
	internal object GetControl(SpreadsheetGear.Shapes.IShape shape)
	{
		return uiManager == null ? null : ((IShapeFormatter)uiManager).FormatShape(shape);
	}

	internal DialogManager GetDialogManager()
	{
		return dialogManager;
	}

	/// <summary>
	/// The window whose selection the commands and panels act on; a window sets itself here when it
	/// becomes active and clears itself when it goes away.
	/// </summary>
	internal IWorkbookWindow GetActiveWindow()
	{
		return activeWindow;
	}

	internal void SetActiveWindow(IWorkbookWindow window)
	{
		activeWindow = window;
	}

	internal EditManager GetEditManager()
	{
		IWorkbookWindow window = activeWindow;
		if (window == null || window.EditSession == null)
			return null;
		return window.EditSession.GetEditManager();
	}

	/// <summary>
	/// True while a cell of the active window is being edited; panels and dialogs stay disabled
	/// meanwhile.
	/// </summary>
	internal bool IsEditing
	{
		get
		{
			EditManager editManager = GetEditManager();
			return editManager != null && editManager.IsEditing;
		}
	}

	/// <summary>
	/// Every change a panel or dialog makes is bracketed by BeginUpdate and EndUpdate, which hold the
	/// workbook set's lock; the brackets nest.
	/// </summary>
	internal void BeginUpdate()
	{
		workbookSet.GetLock();
		updateCount++;
	}

	internal void EndUpdate()
	{
		if (updateCount == 0)
			throw new InvalidOperationException("EndUpdate without BeginUpdate.");
		updateCount--;
		workbookSet.ReleaseLock();
	}

	internal bool IsUpdating()
	{
		return updateCount > 0;
	}

	/// <summary>
	/// An evaluation build, as the licence check that ran when the workbook set was made reported it.
	/// </summary>
	internal bool IsEvaluation()
	{
		CalcEngine engine = workbookSet as CalcEngine;
		return engine != null && engine.IsTrial;
	}

	/// <summary>
	/// Nothing may be changed through the UI once the evaluation period has run out: the licence check
	/// sets licenseExpired while the licence (or the evaluation period) holds, despite its name.
	/// </summary>
	internal bool IsReadOnly()
	{
		return !CalcEngine.licenseExpired && !CalcEngine.evaluationBlocked;
	}

	internal SortDefinitionCache GetSortDefinitionCache()
	{
		if (sortDefinitionCache == null)
			sortDefinitionCache = new SortDefinitionCache(this);
		return sortDefinitionCache;
	}

	internal ErrorState GetErrorState()
	{
		return errorState;
	}

	/// <summary>
	/// Keeps the error and shows its message over the active dialog or window.
	/// </summary>
	internal void ReportError(Exception exception)
	{
		errorState = new ErrorState(exception);
		IWin32Window owner = Form.ActiveForm;
		MessageBox.Show(owner, exception.Message, owner == null ? null : ((Form)owner).Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
	}

	/// <summary>
	/// Shows an item an explorer points at in the active window: a workbook, a sheet, or a range,
	/// which is selected. Other items leave the window as it is.
	/// </summary>
	internal void ShowItem(object sender, object item)
	{
		IWorkbookWindow window = activeWindow;
		if (window == null || item == null)
			return;
		IRange range = item as IRange;
		ISheet sheet = range != null ? range.Worksheet : item as ISheet;
		IWorkbook workbook = sheet != null ? sheet.Workbook : item as IWorkbook;
		if (workbook == null)
			return;
		BeginUpdate();
		try
		{
			window.ActiveWorkbook = workbook;
			if (sheet != null)
				window.ActiveSheet = sheet;
			if (range != null)
				window.RangeSelection = range;
			window.Focus();
		}
		finally
		{
			EndUpdate();
		}
	}

	/// <summary>
	/// Tells every open dialog that the sender's state changed (for example a panel's status text).
	/// </summary>
	internal void FireStateChanged(object sender, StateChangedEventArgs e)
	{
		dialogManager.OnStateChanged(sender, e);
	}
}

/// <summary>
/// The last error a panel, dialog or command reported to the context.
/// </summary>
internal class ErrorState
{
	private readonly Exception exception;

	internal ErrorState(Exception exception)
	{
		this.exception = exception;
	}

	internal Exception GetException()
	{
		return exception;
	}
}

/// <summary>
/// The dialogs open on a workbook set. Each registers itself when it is made and is dropped when it
/// closes; changes are passed on to all of them.
/// </summary>
internal partial class DialogManager
{
	private readonly PanelContext context;
	private readonly List<IDialogForm> dialogs = new List<IDialogForm>();

	internal DialogManager(PanelContext context)
	{
		this.context = context;
	}

	internal void RegisterDialog(IDialogForm dialog)
	{
		if (!dialogs.Contains(dialog))
			dialogs.Add(dialog);
	}

	/// <summary>
	/// Drops a dialog that closed; the other dialogs stay open.
	/// </summary>
	internal void DisposeSecondaryForms(IDialogForm dialog)
	{
		dialogs.Remove(dialog);
	}

	internal void CloseDialogs()
	{
		foreach (IDialogForm dialog in dialogs.ToArray())
			dialog.Close();
		dialogs.Clear();
	}

	internal void OnStateChanged(object sender, StateChangedEventArgs e)
	{
		foreach (IDialogForm dialog in dialogs.ToArray())
			dialog.OnStateChanged(sender, e);
	}

	internal void OnWorkbookEvent(object sender, WorkbookEventArgs e)
	{
		foreach (IDialogForm dialog in dialogs.ToArray())
			dialog.OnWorkbookEvent(sender, e);
	}
}
