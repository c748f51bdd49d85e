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
