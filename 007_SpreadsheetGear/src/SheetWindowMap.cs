using System;
using System.Collections.Generic;
using SpreadsheetGear;

/// <summary>
/// One sheet as a workbook window shows it: the sheet, its window info, the rows and columns the
/// view may reach (a worksheet's full grid) and the sheet's tab in the strip.
/// </summary>
internal class SheetWindowMap
{
	private const int LastRowIndex = 1048575;
	private const int LastColumnIndex = 16383;

	private readonly IWorkbookWindow window;
	private readonly ISheet sheet;

	internal SheetWindowMap(IWorkbookWindow window, ISheet sheet)
	{
		this.window = window;
		this.sheet = sheet;
	}

	internal ISheet GetSheet()
	{
		return sheet;
	}

	internal IWorksheet Worksheet()
	{
		return sheet as IWorksheet;
	}

	internal IWorksheetWindowInfo WindowInfo()
	{
		IWorksheet worksheet = this.Worksheet();
		return worksheet == null ? null : worksheet.WindowInfo;
	}

	internal string GetName()
	{
		return sheet.Name;
	}

	internal ITab GetTab()
	{
		return sheet.Tab;
	}

	/// <summary>
	/// The tab of the active sheet is shown selected.
	/// </summary>
	internal bool IsSelected()
	{
		IWorkbook book = sheet.Workbook;
		return book != null && book.ActiveSheet != null && book.ActiveSheet.Index == sheet.Index;
	}

	/// <summary>
	/// A hidden sheet cannot be made active, nor can one the window refuses.
	/// </summary>
	internal bool CanActivate()
	{
		return sheet.Visible == SheetVisibility.Visible && window.CanSelectSheet(sheet, sheet.Index);
	}

	/// <summary>
	/// Makes the sheet the window's active sheet; with notify the window reports the change.
	/// </summary>
	internal void Activate(bool notify)
	{
		if (!this.CanActivate())
		{
			return;
		}
		if (notify)
		{
			window.PerformAction(ActionKind.Value21);
		}
		window.ActiveSheet = sheet;
		if (notify)
		{
			window.PerformAction(ActionKind.Value20);
		}
	}

	internal int MinRow()
	{
		return 0;
	}

	internal int MaxRow()
	{
		return LastRowIndex;
	}

	internal int MinColumn()
	{
		return 0;
	}

	internal int MaxColumn()
	{
		return LastColumnIndex;
	}

	internal int FirstRow()
	{
		return this.MinRow();
	}

	internal int LastRow()
	{
		return this.MaxRow();
	}

	internal int FirstColumn()
	{
		return this.MinColumn();
	}

	internal int LastColumn()
	{
		return this.MaxColumn();
	}

	/// <summary>
	/// Whether a selection of whole columns keeps its rows (and whole rows keep their columns)
	/// when it is extended: the grid of a worksheet locks neither.
	/// </summary>
	internal bool RowsLocked()
	{
		return false;
	}

	internal bool ColumnsLocked()
	{
		return false;
	}

	internal bool IsEntireColumns(Range2 range)
	{
		return range.FirstRow() <= this.MinRow() && range.LastRow() >= this.MaxRow();
	}

	internal bool IsEntireRows(Range2 range)
	{
		return range.FirstColumn() <= this.MinColumn() && range.LastColumn() >= this.MaxColumn();
	}

	/// <summary>
	/// The range kept inside the rows and columns the view reaches.
	/// </summary>
	internal Range2 ClampRange(Range2 range)
	{
		range.SetBounds(ClampRow(range.FirstRow()), ClampColumn(range.FirstColumn()), ClampRow(range.LastRow()), ClampColumn(range.LastColumn()));
		return range;
	}

	/// <summary>
	/// Clamps the area and keeps the active cell inside it.
	/// </summary>
	internal void ClampActiveCell(ref Range2 area, ref Range2 activeCell)
	{
		area = this.ClampRange(area);
		int row = Math.Max(area.FirstRow(), Math.Min(activeCell.FirstRow(), area.LastRow()));
		int column = Math.Max(area.FirstColumn(), Math.Min(activeCell.FirstColumn(), area.LastColumn()));
		activeCell = new Range2(row, column);
	}

	/// <summary>
	/// The index of the selection area that holds the active cell.
	/// </summary>
	internal int ActiveAreaIndex()
	{
		IWorksheetWindowInfo info = this.WindowInfo();
		return info == null ? 0 : info.ActiveCellAreaIndex;
	}

	private int ClampRow(int row)
	{
		return Math.Max(this.MinRow(), Math.Min(row, this.MaxRow()));
	}

	private int ClampColumn(int column)
	{
		return Math.Max(this.MinColumn(), Math.Min(column, this.MaxColumn()));
	}
}

/// <summary>
/// The sheets of a window's workbook as the tab strip lists them, in workbook order. Each sheet
/// keeps its SheetWindowMap from one refresh to the next, so tabs can be compared by reference.
/// </summary>
internal class SheetWindowList
{
	private readonly IWorkbookWindow window;
	private readonly List<SheetWindowMap> items = new List<SheetWindowMap>();

	internal SheetWindowList(IWorkbookWindow window)
	{
		this.window = window;
	}

	/// <summary>
	/// Brings the list up to the workbook's sheets; maps of sheets still there are kept.
	/// </summary>
	internal SheetWindowList Refresh()
	{
		IWorkbook book = window.ActiveWorkbook;
		int count = book == null ? 0 : book.Sheets.Count;
		List<SheetWindowMap> previous = new List<SheetWindowMap>(items);
		items.Clear();
		for (int i = 0; i < count; i++)
		{
			ISheet sheet = book.Sheets[i];
			SheetWindowMap item = null;
			foreach (SheetWindowMap old in previous)
			{
				if (old.GetSheet() == sheet)
				{
					item = old;
					break;
				}
			}
			items.Add(item ?? new SheetWindowMap(window, sheet));
		}
		return this;
	}

	internal int Count()
	{
		return items.Count;
	}

	internal SheetWindowMap GetAt(int index)
	{
		return items[index];
	}

	internal int IndexOf(ISheet sheet)
	{
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i].GetSheet() == sheet)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// The position of the window's active sheet, -1 without one.
	/// </summary>
	internal int ActiveIndex()
	{
		ISheet active = window.ActiveSheet;
		return active == null ? -1 : this.IndexOf(active);
	}
}
