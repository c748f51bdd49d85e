using System;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

#region internal enum WorkbookAction

internal enum WorkbookAction
{
	Save,
	SaveAs,
	Close,
	Open,
	New,
	Print,
	Protect,
	Unprotect,
}

#endregion

//****************************************************************
#region internal enum WorkbookFlag

internal enum WorkbookFlag
{
	Default,
}

#endregion

//****************************************************************
#region internal enum ViewMode

internal enum ViewMode
{
	Normal,
	Maximized,
	Minimized,
	Hidden,
}

#endregion

//****************************************************************
#region internal enum WorkbookWindowAction

internal enum WorkbookWindowAction
{
	Show,
	Hide,
	Minimize,
	Maximize,
	Restore,
	Activate,
}

#endregion

//****************************************************************
#region internal enum WorksheetWindowAction

internal enum WorksheetWindowAction
{
	Show,
	Hide,
	Freeze,
	Unfreeze,
	SplitHorizontal,
	SplitVertical,
	Zoom,
	ScrollTo,
	Select,
}

#endregion

//****************************************************************
#region internal interface IWorkbookEvents

internal interface IWorkbookEvents
{
	ᢗ Handler { get; }
	void Active(bool active);
	void OnAction(StateKind state);
	void OnChartAction(SpreadsheetGear.Charts.IChart chart, CommandKind command);
	void OnIdle();
	void OnRangeChanged(SpreadsheetGear.IRange range, FormatKind format);
	void OnEvent(IShapeList shapes, LayerKind layer);
	void SetBusy(bool busy);
	void OnCellClick(SpreadsheetGear.IWorksheet worksheet, int row, int column);
	void OnSheetAction(SpreadsheetGear.ISheet sheet, AlignKind align);
	void OnCellEdit(SpreadsheetGear.IWorksheet worksheet, int row, int column, bool flag);
	/// <summary>
	/// The range is given by two corners, row1 and column1 to row2 and column2.
	/// </summary>
	void OnRangeSelect(SpreadsheetGear.IWorksheet worksheet, int row1, int column1, int row2, int column2, bool flag);
	void OnWorkbookFlag(SpreadsheetGear.IWorkbook workbook, WorkbookFlag flag);
	void OnWorkbookAction(SpreadsheetGear.IWorkbook workbook, WorkbookAction action);
	void OnWorkbookOpen(SpreadsheetGear.IWorkbook workbook);
	/// <summary>
	/// Setting cancel to true asks for the close to be stopped; it is a ref so each handler sees
	/// the value left by the one before.
	/// </summary>
	void OnWorkbookClosing(SpreadsheetGear.IWorkbook workbook, ref bool cancel);
	void OnWorkbookSave(SpreadsheetGear.IWorkbook workbook);
	void OnWorkbookClose(SpreadsheetGear.IWorkbook workbook);
	void OnViewMode(ViewMode mode);
	void OnWorkbookWindow(SpreadsheetGear.IWorkbookWindowInfo windowInfo, WorkbookWindowAction action);
	void OnWorksheetWindow(SpreadsheetGear.IWorksheetWindowInfo windowInfo, WorksheetWindowAction action);
}

#endregion

//****************************************************************
#region internal enum ResizeFlags

[Flags]
internal enum ResizeFlags
{
	/// <summary>
	/// Standard is Left, Top and Right combined (value 7), and Horizontal is Top and Right (value
	/// 6); Bottom is left out of both.
	/// </summary>
	Standard = (1 << 0) | (1 << 1) | (1 << 2),
	Horizontal = (1 << 1) | (1 << 2),
	Left = (1 << 0),
	Top = (1 << 1),
	Right = (1 << 2),
	/// <summary>
	/// Each flag from Bottom on is a single bit, so flags can be combined and tested with bitwise
	/// and.
	/// </summary>
	Bottom = (1 << 3),
	Center = (1 << 4),
	Middle = (1 << 5),
	Stretch = (1 << 6),
}

#endregion
