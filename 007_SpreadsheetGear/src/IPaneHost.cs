using SpreadsheetGear;
using SpreadsheetGear.Shapes;

/// <summary>
/// What a pane model asks of what it shows cells for: a pane of a worksheet view, or a part of a
/// printed page. It gives the rows and columns in reach, where scrolling stands, the display
/// options of the window, the sheet and its selections, and the text measurer to lay out with.
/// </summary>
internal interface IPaneHost
{
	bool DisplayFormulas();
	bool DisplayZeros();
	int GetScrollColumn();
	void SetScrollColumn(int column);
	int GetScrollRow();
	void SetScrollRow(int row);
	bool CanScrollRows();
	int GetVisibleColumnCount();
	int GetVisibleRowCount();
	int GetFirstVisibleColumn();
	int GetFirstVisibleRow();
	bool IsActive();
	CellCache GetSheetLayer();
	SelectionModel GetSelectionModel();
	RangeGroup GetRangeGroup();
	IWorksheet GetWorksheet();
	IWorksheetWindowInfo GetWindowInfo();
	int GetZoom();
	ShapeFilter3 BuildShapeLayer(ShapeBase.ShapeCommand command, IShape shape);
	ShapeFilter3 BuildShapeHandle(ShapeBase.ShapeCommand command, IShape shape);
	bool IsShapeVisible(IShape shape);
	void GetGridlineInfo(out Color color, out int colorIndex, out bool visible);
	TextMetrics AcquireDrawContext();
	void ReleaseDrawContext();
}
