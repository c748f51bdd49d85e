using System;
using SpreadsheetGear;

/// <summary>
/// The sheet's workbook and workbook set under the names the sheet's code uses for them, and the
/// sheet's part in creating and naming sheets.
/// </summary>
internal partial class Worksheet2
{
	#region the workbook
	internal EvaluationContext WorkbookContext2
	{
		get { return Context; }
	}

	internal EvaluationContext Application
	{
		get { return Context; }
	}

	internal EvaluationContext Book
	{
		get { return Context; }
	}

	internal EvaluationContext book
	{
		get { return Context; }
	}

	internal EvaluationContext BookImpl
	{
		get { return Context; }
	}

	internal EvaluationContext WorkbookImpl
	{
		get { return Context; }
	}

	internal EvaluationContext OwnerWorkbook
	{
		get { return Context; }
	}

	internal EvaluationContext OwnerBook
	{
		get { return Context; }
	}

	internal EvaluationContext Changes
	{
		get { return Context; }
	}

	internal EvaluationContext dir
	{
		get { return Context; }
	}

	internal EvaluationContext cellStorage
	{
		get { return Context; }
	}

	/// <summary>
	/// The workbook set, whose calculation engine the sheet's formulas run in.
	/// </summary>
	internal CalcEngine Owner
	{
		get { return Workbook; }
	}

	internal EvaluationContext flo
	{
		get { return Context; }
	}

	/// <summary>
	/// The workbook set, whose shared buffers the sheet formats text into.
	/// </summary>
	internal CalcEngine SetImpl
	{
		get { return Workbook; }
	}

	internal CalcEngine GetWorkbookSet()
	{
		return Workbook;
	}

	internal CalculationEngine GetEngine()
	{
		return Workbook.calcEngine;
	}

	internal CodeMap GetCodeMap()
	{
		return Workbook.GetLocale();
	}

	internal TextMetrics GetTextMetrics()
	{
		return GetMetrics();
	}

	/// <summary>
	/// Takes the workbook set's lock for the calling thread, or throws when it is held elsewhere.
	/// </summary>
	internal void Lock()
	{
		EnsureLock();
	}
	#endregion

	#region change notification
	internal void RaiseChanged(AlignKind kind)
	{
		OnSheetChanged(kind);
	}

	internal void NotifyCellChanged(int row, int column, bool value)
	{
		NotifyAreaChanged(row, column, row, column, value);
	}

	internal void MarkCellChanged(int row, int column, bool value)
	{
		NotifyAreaChanged(row, column, row, column, value);
	}

	internal void MarkRangeChanged(int firstRow, int firstColumn, int lastRow, int lastColumn, bool value)
	{
		NotifyAreaChanged(firstRow, firstColumn, lastRow, lastColumn, value);
	}
	#endregion

	#region cells and formats by column
	/// <summary>
	/// The cell format in effect at a cell: its own, else its row's, else its column's.
	/// </summary>
	internal CellRecord GetCellRecord(int row, int column)
	{
		return GetCell(row, column);
	}

	internal CellRecord bzl(int row, int column)
	{
		return GetCell(row, column);
	}

	/// <summary>
	/// The per-column cell stores; every slot holds a store whose index is its position.
	/// </summary>
	internal Calculation2[] dit
	{
		get { return Columns2; }
	}

	internal int ᝐ()
	{
		return Columns2.Length;
	}

	/// <summary>
	/// The cell store of a column to be written, growing the stores to reach it.
	/// </summary>
	internal Calculation2 dix(int column)
	{
		return GetColumns(column)[column];
	}

	/// <summary>
	/// Grows the cell stores so that index column exists.
	/// </summary>
	internal void djd(int column)
	{
		GetColumns(column);
	}

	/// <summary>
	/// The cell store of a column to be read; past the stored columns, the shared empty store.
	/// </summary>
	internal Calculation2 GetColumnContext(int column)
	{
		return GetColumn(column);
	}

	internal Calculation2 ColumnAt(int column)
	{
		return GetColumn(column);
	}

	internal Calculation2 ColumnStore(int column)
	{
		return GetColumn(column);
	}

	internal Calculation2 GetColumnCells(int column)
	{
		return GetColumn(column);
	}

	internal Calculation2 GetColumnData(int column)
	{
		return GetColumn(column);
	}

	internal Calculation2 flu(int column)
	{
		return GetColumn(column);
	}

	/// <summary>
	/// Grows the column format stores so that index column exists.
	/// </summary>
	internal void EnsureColumn(int column)
	{
		EnsureColumnCapacity(column);
	}

	internal void EnsureColumnStore(int column)
	{
		EnsureColumnCapacity(column);
	}
	#endregion

	#region checks
	/// <summary>
	/// The sheet's access check before its outline is read or changed: the calling thread must
	/// hold the workbook set's lock.
	/// </summary>
	internal void EnsureCalculated()
	{
		EnsureLock();
	}

	/// <summary>
	/// Throws when the sheet's contents are protected.
	/// </summary>
	internal void CheckNotProtected()
	{
		if (((SpreadsheetGear.IWorksheet)this).ProtectContents)
			throw new InvalidOperationException(GetLocale().SheetProtectedMessage);
	}

	/// <summary>
	/// The edit check of one box of cells: protection, partial merges, and the cells' handlers.
	/// </summary>
	internal CopyFlags GetCellStateIn(bool updateHandlers, bool resetHandlers, bool checkMerges, bool checkProtection, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		return CheckRangeEdit(updateHandlers, resetHandlers, checkMerges, checkProtection, firstRow, firstColumn, lastRow, lastColumn);
	}
	#endregion

	internal partial class RangeImpl
	{
		/// <summary>
		/// The range's areas; a single-area range keeps no list of its own.
		/// </summary>
		internal Range2[] AreaList()
		{
			Range2[] areas = GetAreas();
			return areas ?? new Range2[] { area };
		}

		/// <summary>
		/// Every member of the range first checks that the calling thread holds the lock.
		/// </summary>
		internal void CheckValid()
		{
			MergeCells2();
		}

		/// <summary>
		/// The sheet's text measurements, for fitting and filling the range's cells.
		/// </summary>
		internal TextMetrics GetTextMetrics()
		{
			return sheet.GetMetrics();
		}

		internal bool IsSingleCellArea()
		{
			return IsSingleCell();
		}

		/// <summary>
		/// Whether the range stands for its columns or for its rows (IRange.Columns, IRange.Rows).
		/// </summary>
		internal bool _CompleteColumns
		{
			get { return IsEntireColumn(); }
		}

		internal bool _CompleteRows
		{
			get { return IsEntireRow(); }
		}

		/// <summary>
		/// The range's format, as read through IRange's format members.
		/// </summary>
		private RangeImpl.CellFormat _GetFormat()
		{
			return GetHyperlinks();
		}

		internal void _OnlySingleSelectionAcceptable()
		{
			CheckSingleArea();
		}

		internal void _OnlySingleCellAcceptable()
		{
			CheckSingleCellOnly();
		}

		/// <summary>
		/// The range and another one must be on the same sheet.
		/// </summary>
		internal void _OnlySame(SpreadsheetGear.IRange other)
		{
			CheckSameSheet(other);
		}

		/// <summary>
		/// Checks that cells of the range may be changed (protection, partial merges) and tells
		/// whether a merge area matches the range exactly.
		/// </summary>
		internal CopyFlags _CheckModifyOrFormat(bool updateHandlers, bool resetHandlers, bool checkMerges, bool checkProtection)
		{
			return GetCellState(updateHandlers, resetHandlers, checkMerges, checkProtection);
		}

		/// <summary>
		/// Raises the sheet's change for the range.
		/// </summary>
		internal void _DoAction(PageState change)
		{
			RaiseChange(change);
		}

		/// <summary>
		/// Whether one of the range's areas holds the cell. The area at index keeps the index when
		/// it holds the cell; otherwise index moves to the first area that does.
		/// </summary>
		internal bool _ContainsRef(int row, int column, ref int index)
		{
			int count = AreaCount2();
			if (index >= 0 && index < count && GetArea2(index).Contains(row, column))
				return true;
			for (int i = 0; i < count; i++)
			{
				if (GetArea2(i).Contains(row, column))
				{
					index = i;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Fills a block from the row or column next to it (FillDown, FillUp, FillRight,
		/// FillLeft): the source row (vertical) or column is copied, values, formulas and formats,
		/// over every row or column of the target, as one change.
		/// </summary>
		internal void _FillInteriorArea(int firstRow, int firstColumn, int lastRow, int lastColumn, int targetFirstRow, int targetFirstColumn, int targetLastRow, int targetLastColumn, bool vertical)
		{
			_CheckModifyOrFormat(true, false, true, true);
			PageState action = PageState.Value1;
			sheet.Changes.BeginUpdate();
			try
			{
				if (vertical)
				{
					for (int row = targetFirstRow; row <= targetLastRow; row++)
						sheet.CopyCells(sheet, firstRow, firstColumn, lastRow, lastColumn, row, targetFirstColumn, row, targetLastColumn, true, false, false, true, true, false, false, PasteOperation.None, false, ref action, false, true, true, false, false);
				}
				else
				{
					for (int column = targetFirstColumn; column <= targetLastColumn; column++)
						sheet.CopyCells(sheet, firstRow, firstColumn, lastRow, lastColumn, targetFirstRow, column, targetLastRow, column, true, false, false, true, true, false, false, PasteOperation.None, false, ref action, false, true, true, false, false);
				}
			}
			finally
			{
				sheet.Changes.EndUpdate();
			}
			_DoAction(action);
		}
	}

	/// <summary>
	/// The sheet's own dependency chain.
	/// </summary>
	internal CellChain CalcChain
	{
		get { return Primary; }
	}

	/// <summary>
	/// Gives a sheet just made by its workbook its type and name.
	/// </summary>
	internal void InitializeSheet(SheetType type, string name)
	{
		sheetType = type;
		formatCache = new CharBuffer(name);
	}
}
