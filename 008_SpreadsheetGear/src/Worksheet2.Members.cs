using System;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

/// <summary>
/// Sheet members the range, copy and layout code calls that the sheet's other parts do not hold:
/// cell values as objects, merge lookups, change notices and the filter mode, written over the
/// sheet's own stores.
/// </summary>
internal partial class Worksheet2
{
	#region cell values
	/// <summary>
	/// The value of a cell as IRange.Value gives it: a double, string, bool or ValueError, or null
	/// for an empty cell.
	/// </summary>
	internal object GetCellValue(int row, int column)
	{
		SpreadsheetGear.Advanced.Cells.IValue value = GetValue(row, column);
		if (value == null)
			return null;
		switch (value.Type)
		{
			case SpreadsheetGear.Advanced.Cells.ValueType.Number:
				return value.Number;
			case SpreadsheetGear.Advanced.Cells.ValueType.Text:
				return value.Text;
			case SpreadsheetGear.Advanced.Cells.ValueType.Logical:
				return value.Logical;
			case SpreadsheetGear.Advanced.Cells.ValueType.Error:
				return value.Error;
		}
		return null;
	}

	private bool HasCellValue(int row, int column)
	{
		return column < Columns2.Length && Columns2[column].HasCell(row);
	}

	private bool HasValuesIn(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		return AnyColumnHasContent(false, firstRow, firstColumn, lastRow, lastColumn);
	}

	/// <summary>
	/// The per-column cell stores, by the name the layout code reads them under.
	/// </summary>
	private Calculation2[] CellContexts
	{
		get { return Columns2; }
	}

	/// <summary>
	/// The formula of a cell in A1 or R1C1 style, into the set's shared formula buffer.
	/// </summary>
	internal void GetFormulaText(int row, int column, bool r1c1, out CharBuffer text)
	{
		Workbook.gli.ᜅ(0);
		dix(column).ᜀ(ref Workbook.glc.Context.fnc, row, ref Workbook.gli, r1c1 ? ReferenceStyle.R1C1 : Workbook.GetReferenceStyle(), false);
		text = Workbook.gli;
	}

	/// <summary>
	/// Text read from a file field that starts with an apostrophe: stored as text, the apostrophe
	/// kept as the cell's prefix character.
	/// </summary>
	internal void SetTextLiteral(int row, int column, ref CharBuffer text)
	{
		bool formatChanged;
		SetFormulaCell(row, column, text, ReferenceStyle.A1, false, false, out formatChanged, false);
	}

	/// <summary>
	/// Clears the cells of a box, constants too (an undo state writes its saved cells back over
	/// them).
	/// </summary>
	internal void ClearFormulas(int firstRow, int firstColumn, int lastRow, int lastColumn, bool notify)
	{
		ClearCellRange(firstRow, firstColumn, lastRow, lastColumn, false);
		if (notify)
			NotifyAreaChanged(firstRow, firstColumn, lastRow, lastColumn, false);
	}

	/// <summary>
	/// A data table is written over its area: what the area held goes first.
	/// </summary>
	internal void ClearDataTableArea(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		ClearCellRange(firstRow, firstColumn, lastRow, lastColumn, false);
	}

	/// <summary>
	/// Stores a data table's formula in every cell of its result area (the rows and columns past
	/// the input row and column).
	/// </summary>
	internal void SetDataTableFormula(BondFunctions.Expression table, int inputRow, int inputColumn, int firstRow, int firstColumn, int lastRow, int lastColumn, bool notify)
	{
		for (int column = firstColumn; column <= lastColumn; column++)
		{
			for (int row = firstRow; row <= lastRow; row++)
				GetColumns(column)[column].SetFormula(row, table, true);
		}
		SetRangeFlag(firstColumn, lastColumn, true);
		if (notify)
			NotifyAreaChanged(inputRow, inputColumn, lastRow, lastColumn, false);
	}
	#endregion

	#region merges
	/// <summary>
	/// A cell inside a merge area other than the top-left cell of a one-row merge is covered:
	/// it is left to the merge area. isAnchor tells the top-left cell of a one-row merge.
	/// </summary>
	private bool IsCoveredByMerge(int row, int column, out bool isAnchor)
	{
		isAnchor = false;
		for (int i = 0; i < MergeAreaCount; i++)
		{
			Range2 merge = MergeAreas[i];
			if (merge.Contains(row, column))
			{
				if (merge.FirstRow() == row && merge.FirstColumn() == column && merge.RowCount() == 1)
				{
					isAnchor = true;
					return false;
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The last row and column of the merge area holding the cell, or the cell itself.
	/// </summary>
	private void GetMergeEnd(int row, int column, out int lastRow, out int lastColumn)
	{
		Range2 area = new Range2(row, column);
		TryGetMergeArea(ref area);
		lastRow = area.LastRow();
		lastColumn = area.LastColumn();
	}

	/// <summary>
	/// The cells a merge covers take the top-left cell's format: each row of the box takes the
	/// format of the cell just above (a column block) or just left of it (a row block).
	/// </summary>
	internal void MarkMerged(int firstRow, int firstColumn, int lastRow, int lastColumn, bool copyFormat)
	{
		if (!copyFormat)
			return;
		bool columnBlock = firstColumn == lastColumn && firstRow > 0;
		CellRecord anchor = columnBlock ? GetCell(firstRow - 1, firstColumn) : GetCell(firstRow, Math.Max(0, firstColumn - 1));
		SetFormatRange(firstRow, firstColumn, lastRow, lastColumn, anchor);
	}

	/// <summary>
	/// The merge list changed: holders of a range version see it.
	/// </summary>
	private void OnMergeAreasChanged()
	{
		BumpRangeVersion();
		InvalidateVersion(false);
	}

	private void dib()
	{
		OnMergeAreasChanged();
	}

	/// <summary>
	/// Cell comments of a box go with the values a merge clears.
	/// </summary>
	internal void ClearNotes(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		if (ShapeCollection != null)
			ShapeCollection.RemoveInRange(firstRow, firstColumn, lastRow, lastColumn);
	}
	#endregion

	#region checks and notices
	/// <summary>
	/// While set, copies and sorts act on the rows the filter shows only.
	/// </summary>
	internal bool FilterMode
	{
		get { return hasHyperlinks; }
		set { hasHyperlinks = value; }
	}

	/// <summary>
	/// Inserting and deleting partial rows or columns is refused while a filter hides rows.
	/// </summary>
	internal bool HasShiftRestrictions()
	{
		return hasHyperlinks;
	}

	private bool HasHiddenRows()
	{
		return hasHyperlinks;
	}

	internal bool HasHyperlinkList()
	{
		return PivotTables.Count() != 0;
	}

	internal bool HasLockedCells(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		return ContainsLockedCells(firstRow, firstColumn, lastRow, lastColumn);
	}

	/// <summary>
	/// A sort may not move locked cells of a protected sheet.
	/// </summary>
	internal void CheckRangeEditable(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		CheckRangeEdit(false, false, true, true, firstRow, firstColumn, lastRow, lastColumn);
	}

	/// <summary>
	/// An edit of row heights or outline levels needs the workbook set's lock.
	/// </summary>
	internal void PrepareEdit()
	{
		EnsureLock();
	}

	internal void EnsureLayout()
	{
		EnsureLock();
	}

	internal void CheckDirty()
	{
		EnsureLock();
		FlushPendingUpdates(false);
	}

	internal bool NeedsRefresh
	{
		get { return pendingUpdates != 0; }
	}

	internal void Synchronize()
	{
		FlushPendingUpdates(false);
	}

	internal void FlushPendingChanges()
	{
		FlushPendingUpdates(false);
	}

	internal long ChangeVersion()
	{
		return GetVersion();
	}

	internal CalcEngine ajb
	{
		get { return Workbook; }
	}

	/// <summary>
	/// The cells of a box are about to be written by a fill: their display is stale.
	/// </summary>
	internal void InvalidateRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		NotifyAreaChanged(firstRow, firstColumn, lastRow, lastColumn, false);
	}

	/// <summary>
	/// Row heights change: the cells of the rows are shown again, and with recalc also the formulas
	/// of their columns are calculated again.
	/// </summary>
	private void InvalidateCells(int firstRow, int firstColumn, int lastRow, int lastColumn, bool display, bool recalc, bool shapes)
	{
		if (display)
			NotifyAreaChanged(firstRow, firstColumn, lastRow, lastColumn, false);
		if (recalc)
			SetRangeFlag(firstColumn, lastColumn, true);
		if (shapes)
			NotifyShapeRows(firstRow, lastRow);
	}

	/// <summary>
	/// Hidden rows changed: the sheet's view and the shapes over the rows follow.
	/// </summary>
	private void OnRowsChanged()
	{
		InvalidateVersion(false);
		NotifyShapeRows(0, RangeUtil.LastRow);
	}

	/// <summary>
	/// Rows were hidden or shown: the formulas that skip hidden rows (SUBTOTAL) are calculated
	/// again.
	/// </summary>
	internal void InvalidateCalculation()
	{
		SetRangeFlag(0, Columns2.Length - 1, true);
		OnRowsChanged();
	}

	internal void UpdateCalculation()
	{
		EnsureLock();
	}

	private void InvalidateOutline()
	{
		DisplayOptions.MarkRowsDirty();
		DisplayOptions.MarkColumnsDirty();
	}

	private void InvalidateView()
	{
		InvalidateVersion(false);
	}

	internal void RefreshArea(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		NotifyAreaChanged(firstRow, firstColumn, lastRow, lastColumn, false);
	}

	/// <summary>
	/// Marks the formulas of a box's columns for calculation; false when the box holds nothing to
	/// calculate and force is not set.
	/// </summary>
	internal bool MarkDirty(bool force, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		if (!force && !AnyColumnHasContent(true, firstRow, firstColumn, lastRow, lastColumn))
			return false;
		SetRangeFlag(firstColumn, lastColumn, true);
		return true;
	}

	internal void NotifyRange(RangeImpl range)
	{
		OnRangeChanged(range, PageState.Value1);
	}

	internal void RaiseRangeChanged(RangeImpl range, PageState kind)
	{
		OnRangeChanged(range, kind);
	}

	internal void SetWindowInfo(RangeCache window, WorksheetWindowAction action)
	{
		OnWindowChanged(window, action);
	}

	/// <summary>
	/// A cell was written from a queued change: its display and dependants follow.
	/// </summary>
	internal void ᜂ(int row, int column, bool value)
	{
		NotifyCellChanged(row, column, value);
	}

	/// <summary>
	/// A format change can change row heights: every fitted row is fitted again when next read.
	/// </summary>
	private void ᜆ()
	{
		CellFlags.SetBits(0, RangeUtil.LastRow, 256, false);
	}

	private void ᝆ()
	{
		FlushPendingUpdates(true);
	}

	/// <summary>
	/// Rows were inserted: the rows from there on are fitted again when read.
	/// </summary>
	private void ᜌ(int firstRow, int lastRow)
	{
		CellFlags.SetBits(firstRow, RangeUtil.LastRow, 256, false);
		NotifyLinesChanged(firstRow, lastRow, true);
	}

	private void ᜅ(int firstColumn, int lastColumn, bool recalc)
	{
		SetRangeFlag(firstColumn, lastColumn, recalc);
		NotifyLinesChanged(firstColumn, lastColumn, false);
	}

	private void ᜅ()
	{
		RefreshDrawings();
	}

	private void ᜉ(int firstRow, int lastRow)
	{
		NotifyShapeRows(firstRow, lastRow);
	}

	/// <summary>
	/// The cells' chains are recalculated from their column flags.
	/// </summary>
	internal void ClearSequenceCache()
	{
		SetFlagsUpward(true);
	}

	internal bool IsDefaultRowFormat(CellRecord format)
	{
		return format == WorkbookContext2.GetNormalFormat();
	}

	/// <summary>
	/// With precision as displayed, a number entered is stored as its cell shows it.
	/// </summary>
	internal bool ᜮ()
	{
		return WorkbookContext2.PrecisionAsDisplayed;
	}

	internal NumberFormat2 ᜏ(int row, int column)
	{
		return GetNumberFormat(row, column);
	}

	/// <summary>
	/// New cells of a sheet whose stored numbers are not rounded start plain; kind 2 marks a cell
	/// whose number is kept as displayed.
	/// </summary>
	internal bool UsesDefaultFlag()
	{
		return WorkbookContext2 != null && WorkbookContext2.PrecisionAsDisplayed;
	}
	#endregion

	#region copy and layout
	/// <summary>
	/// Paste of column widths: the widths of the source columns repeat over the target columns.
	/// </summary>
	internal void CopyColumnWidths(Worksheet2 source, int firstColumn, int lastColumn, int targetFirstColumn, int targetLastColumn)
	{
		int count = lastColumn - firstColumn + 1;
		for (int column = targetFirstColumn; column <= targetLastColumn; column++)
		{
			int from = firstColumn + (column - targetFirstColumn) % count;
			ProtectionOptions.SetRange(column, column, source.ProtectionOptions.GetValue(from));
		}
		NotifyLinesChanged(targetFirstColumn, targetLastColumn, false);
	}

	/// <summary>
	/// The entry of a cell on this sheet as it is edited: its formula (A1 or R1C1 references) or
	/// its constant's text.
	/// </summary>
	internal string GetCellEntry(int row, int column, bool r1c1)
	{
		IRange cell = ((IWorksheet)this).Cells[row, column];
		return r1c1 ? cell.FormulaR1C1 : cell.Formula;
	}

	/// <summary>
	/// The chain a formula cell of this sheet is put on: its column's chain.
	/// </summary>
	internal CellChain GetCalcChain(CalcEngine book, int column)
	{
		CellChain[] chains = GetSequences();
		if (chains != null && column >= 0 && column < chains.Length)
			return chains[column];
		return CalcChain;
	}

	/// <summary>
	/// Walks the shapes of the sheet in their order.
	/// </summary>
	internal void ᜀ(Action<ShapeSortKey> action)
	{
		if (ShapeCollection == null)
			return;
		ShapeSortKey key = new ShapeSortKey(this);
		for (int i = 0; i < ShapeCollection.Count; i++)
		{
			key.SetShape(ShapeCollection[i]);
			action(key);
		}
	}
	#endregion
	internal partial class RangeImpl
	{
		/// <summary>
		/// Wrapped text lays out on more lines: the rows of the range are fitted again when next
		/// read.
		/// </summary>
		private void _RemoteDependentUpdate()
		{
			for (int i = 0; i < AreaCount2(); i++)
			{
				Range2 range = GetArea2(i);
				sheet.CellFlags.SetBits(range.FirstRow(), range.LastRow(), 256, false);
			}
			sheet.InvalidateVersion(false);
		}

		/// <summary>
		/// Only a range of a sheet that is still in its workbook can become the active cell.
		/// </summary>
		private void _CheckActivatable()
		{
			if (!sheet.IsAttached())
				throw new InvalidOperationException("The worksheet is no longer part of a workbook.");
		}
	}

	/// <summary>
	/// Whether the formula at row, column heads a shared formula of the part being written: the
	/// same formula object (formulas are kept relative and shared) down the column to maxRow,
	/// then over the next columns that hold it on all those rows and are not in a group yet; at
	/// most maxCells cells, at least minCells. The group's columns take sharedIndex and its last
	/// row in spans. Without a group lastRow, lastColumn are the cell itself.
	/// </summary>
	private bool TryFindSharedFormula(Calculation2.CellCalculation calcCell, int row, int column, int maxRow, out int lastRow, out int lastColumn, CellSpan[] spans, int sharedIndex, int minCells, int maxCells)
	{
		BondFunctions.Expression expression = calcCell.her();
		Calculation2 cells = Columns2[column];
		lastRow = row;
		lastColumn = column;
		int limit = Math.Min(maxRow, row + maxCells - 1);
		while (lastRow < limit && object.ReferenceEquals(cells.GetFormula(lastRow + 1), expression))
			lastRow++;
		while (lastColumn + 1 < Columns2.Length && lastColumn + 1 < spans.Length && spans[lastColumn + 1].Bottom < row && (lastColumn - column + 2) * (lastRow - row + 1) <= maxCells)
		{
			Calculation2 next = Columns2[lastColumn + 1];
			int r = row;
			while (r <= lastRow && object.ReferenceEquals(next.GetFormula(r), expression))
				r++;
			if (r <= lastRow)
				break;
			lastColumn++;
		}
		if ((lastRow - row + 1) * (lastColumn - column + 1) < minCells)
		{
			lastRow = row;
			lastColumn = column;
			return false;
		}
		for (int c = column; c <= lastColumn; c++)
		{
			spans[c].Top = sharedIndex;
			spans[c].Bottom = lastRow;
		}
		return true;
	}

	/// <summary>The width in pixels of the visible columns firstColumn..lastColumn.</summary>
	internal int ᜀ(TextMetrics metrics, int firstColumn, int lastColumn)
	{
		int width = 0;
		for (int column = firstColumn; column <= lastColumn; column++)
		{
			int first, last, extra;
			flags.ᜀ(column, out first, out last, out extra);
			if ((extra & HiddenBit) != 0)
				column = Math.Max(column, Math.Min(last, lastColumn));
			else
				width += metrics.ToPixels(ProtectionOptions.ᜈ(column));
		}
		return width;
	}

	/// <summary>Whether the sheet keeps cell formats of its own (per column, per row or column defaults).</summary>
	internal bool HasFormats()
	{
		return columns.Length != 0 || !CellValues.IsUniform() || !DefaultFormat.IsUniform();
	}

	/// <summary>A shape read from a file keeps its id; new shapes are numbered after the highest.</summary>
	internal void RegisterShapeId(int id)
	{
		EnsureDrawingId(id);
	}

	internal int NextShapeId()
	{
		return NextDrawingId();
	}
}
