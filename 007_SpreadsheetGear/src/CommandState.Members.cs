using System;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

/// <summary>
/// The members of the validator that the designer's menus and the context menu read under their
/// own names; each reads the state FetchState cached.
/// </summary>
internal partial class Validator
{
	internal IWorkbook ActiveWorkbook { get { return GetWorkbook(); } }
	internal ISheet ActiveSheet { get { return GetSheet(); } }
	internal IWorksheet ActiveWorksheet { get { return GetWorksheet(); } }
	internal IWorksheetWindowInfo ActiveWindowInfo { get { return GetWindowInfo(); } }
	internal IRange RangeSelection { get { return GetSelectedArea(); } }
	internal IRange ActiveCell { get { return GetActiveCell(); } }

	/// <summary>
	/// The sheets of the active workbook, or null without one.
	/// </summary>
	internal ISheets ActiveWorkbookSheets
	{
		get
		{
			IWorkbook workbook = GetWorkbook();
			return workbook == null ? null : workbook.Sheets;
		}
	}

	/// <summary>
	/// Shapes are selected and all of them hold text (Flag11 of the combined flags).
	/// </summary>
	internal bool HasTextShape { get { FetchState(); return HasShapeSelection && (_shapeFlags & ReadFlags2.Flag11) != ReadFlags2.None; } }

	/// <summary>
	/// Every selected shape is a picture.
	/// </summary>
	internal bool HasPictureSelection
	{
		get
		{
			IShapeRange shapes = GetShapeRange();
			if (shapes == null || shapes.Count == 0)
				return false;
			for (int i = 0; i < shapes.Count; i++)
			{
				if (shapes[i].Type != ShapeType.Picture)
					return false;
			}
			return true;
		}
	}

	internal bool HasMergedCells
	{
		get
		{
			IRange selection = GetSelectedArea();
			return selection != null && selection.MergeCells;
		}
	}

	/// <summary>
	/// The active worksheet holds nothing: its used range is one blank cell.
	/// </summary>
	internal bool IsSheetEmpty
	{
		get
		{
			IWorksheet worksheet = GetWorksheet();
			if (worksheet == null)
				return true;
			IRange used = worksheet.UsedRange;
			return used.RowCount == 1 && used.ColumnCount == 1 && used.Formula.Length == 0;
		}
	}

	/// <summary>
	/// A selected shape is locked, which only counts while the sheet's contents are protected.
	/// </summary>
	internal bool HasLockedShapes
	{
		get
		{
			IShapeRange shapes = GetShapeRange();
			IWorksheet worksheet = GetWorksheet();
			if (shapes == null || worksheet == null)
				return false;
			for (int i = 0; i < shapes.Count; i++)
			{
				bool locked, textLocked;
				AutoShapeGeometry.GetLockState(worksheet, shapes[i], out locked, out textLocked);
				if (locked)
					return true;
			}
			return false;
		}
	}

	/// <summary>
	/// The page break item inserts unless a manual break already stands above or left of the
	/// active cell.
	/// </summary>
	internal bool IsInsert
	{
		get
		{
			IRange cell = GetActiveCell();
			IWorksheet worksheet = GetWorksheet();
			if (cell == null || worksheet == null)
				return true;
			IHPageBreaks rowBreaks = worksheet.HPageBreaks;
			for (int i = 0; i < rowBreaks.Count; i++)
			{
				if (rowBreaks[i].Location.Row == cell.Row)
					return false;
			}
			IVPageBreaks columnBreaks = worksheet.VPageBreaks;
			for (int i = 0; i < columnBreaks.Count; i++)
			{
				if (columnBreaks[i].Location.Column == cell.Column)
					return false;
			}
			return true;
		}
	}
}
