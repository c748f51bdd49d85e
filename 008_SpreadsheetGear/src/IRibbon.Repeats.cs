using System;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;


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

