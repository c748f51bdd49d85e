/*
 * Navigation, measuring and bounds logic for a worksheet, built over run-based flag stores
 * (CellFlags on the row side, flags on the column side), per-column layouts (Columns2), and
 * layered format stores (per-column, CellValues by row, DefaultFormat by column). The scanning
 * helpers read each entry together with the bounds of the run around it and then jump past that
 * run, so their cost grows with the number of runs, not with the number of indices. Outline code
 * keeps a level in the low bits of each entry, plus a hidden bit and a collapsed bit.
 * RefreshBounds caches the used, scroll, drawing and selection extents until hasChanges is set
 * again.
 */
using System;

internal partial class Worksheet2 : WorksheetBase, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, IWorksheetExtras, SpreadsheetGear.ITab, IEqualityKey<Worksheet2>
{
	/// <summary>
	/// The low three bits hold an outline level from 0 to 7, which is why AdjustOutlineLevel clamps
	/// to 7.
	/// </summary>
	private const int OutlineLevelMask = 7;
	private const int HiddenBit = 8;
	private const int CollapsedBit = 16;

	/// <summary>
	/// Grows range until no merge area crosses its edge and returns true if it grew. One pass can
	/// pull in an area that then overlaps another area, so the passes repeat until nothing changes.
	/// Example: cell (5,2) with a merge area over rows 4–6, columns 2–3 becomes rows 4–6, columns
	/// 2–3; the next pass finds nothing new and stops.
	/// </summary>
	private bool ExpandToCover(ref Range2 range)
	{
		bool expanded = false;
		int numMergeAreas = MergeAreaCount;
		if (numMergeAreas != 0)
		{
			int n1 = range.FirstRow();
			int n2 = range.FirstColumn();
			int n3 = range.LastRow();
			int n4 = range.LastColumn();
			for (;;)
			{
				int i = 0;
				// The do-while runs at least once, which is safe here because the count was
				// checked to be non-zero.
				do
				{
					if (MergeAreas[i].OverlapsBox(n1, n2, n3, n4))
					{
						Range2 area = MergeAreas[i];
						if (area.FirstRow() < n1)
							n1 = area.FirstRow();
						if (area.LastRow() > n3)
							n3 = area.LastRow();
						if (area.FirstColumn() < n2)
							n2 = area.FirstColumn();
						if (area.LastColumn() > n4)
							n4 = area.LastColumn();
					}
				}
				while (++i < numMergeAreas);
				if (range.EqualsBounds(n1, n2, n3, n4))
					break;
				range = new Range2(n1, n2, n3, n4);
				expanded = true;
			}
		}
		return expanded;
	}

	/// <summary>
	/// Picks the row-side store when useCellFlags is set and the column-side store otherwise, then
	/// searches forward.
	/// </summary>
	internal int FindOutlineBoundaryAt(int index, int limit, int level, bool matchLevel, bool useCellFlags)
	{
		FlagArray ptrs = useCellFlags ? CellFlags : flags;
		return FindNextLevelChange(ref ptrs, index, limit, level, matchLevel);
	}

	internal bool TryScanRowsBackward(int row, int col, ref int rTop, ref int rBottom)
	{
		return ScanBackward(ref CellFlags, row, col, ref rTop, ref rBottom);
	}

	internal bool TryScanColumnsBackward(int row, int col, ref int rTop, ref int rBottom)
	{
		return ScanBackward(ref flags, row, col, ref rTop, ref rBottom);
	}

	/// <summary>
	/// Walks down from row to the lower bound col, one run at a time. On success rTop..rBottom is
	/// the visible run clipped at col. On failure both hold the last hidden run seen.
	/// </summary>
	private bool ScanBackward(ref FlagArray ptrs, int row, int col, ref int rTop, ref int rBottom)
	{
		for (; row >= col; row = rTop - 1)
		{
			int c1, c2, extra;
			ptrs.ᜀ(row, out c1, out c2, out extra);
			rTop = Math.Max(col, c1);
			rBottom = row;
			if ((extra & HiddenBit) == 0)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Returns the first visible index after row, or Int32.MaxValue if every index up to col is
	/// hidden. Example: rows 4–6 hidden and row 7 visible gives 7 for row 3, because rTop is
	/// written into row.
	/// </summary>
	internal int NextVisibleRow(int row, int col)
	{
		int result = 0;
		if (!TryScanRowsForward(row + 1, col, ref row, ref result))
			return Int32.MaxValue;
		return row;
	}

	/// <summary>
	/// Mirror of NextVisibleRow. Here the row variable receives rBottom, which is the nearest
	/// visible index below, and Int32.MinValue means none was found.
	/// </summary>
	internal int PreviousVisibleRow(int row, int col)
	{
		int result = 0;
		if (!TryScanRowsBackward(row - 1, col, ref result, ref row))
			return Int32.MinValue;
		return row;
	}

	internal int NextVisibleColumn(int index, int limit)
	{
		int num1 = 0;
		if (!TryScanColumnsForward(index + 1, limit, ref index, ref num1))
			return int.MaxValue;
		else
			return index;
	}

	internal int PreviousVisibleColumn(int index, int limit)
	{
		int num1 = 0;
		if (!TryScanColumnsBackward(index - 1, limit, ref num1, ref index))
			return int.MinValue;
		else
			return index;
	}

	internal bool TryScanRowsForward(int row, int col, ref int rTop, ref int rBottom)
	{
		return ScanForward(ref CellFlags, row, col, ref rTop, ref rBottom);
	}

	internal bool TryScanColumnsForward(int row, int col, ref int rTop, ref int rBottom)
	{
		return ScanForward(ref flags, row, col, ref rTop, ref rBottom);
	}

	/// <summary>
	/// Walks up from row to the upper bound col, one run at a time, and returns true at the first
	/// run without the hidden bit. That run is reported clipped to col.
	/// </summary>
	private bool ScanForward(ref FlagArray ptrs, int row, int col, ref int rTop, ref int rBottom)
	{
		for (; row <= col; row = rBottom + 1)
		{
			int c1, c2, extra;
			ptrs.ᜀ(row, out c1, out c2, out extra);
			rTop = row;
			rBottom = Math.Min(col, c2);
			if ((extra & HiddenBit) == 0)
				return true;
		}
		return false;
	}

	internal int CountVisibleRows(int first, int last)
	{
		return CountVisibleRange(ref CellFlags, first, last);
	}

	/// <summary>
	/// Adds up the visible indices in first..last run by run, clipping the last run. Example: 0–2
	/// visible, 3–5 hidden and 6–20 visible over 0..9 gives 3 + 4 = 7. If first &gt; last, the
	/// result is 0.
	/// </summary>
	private int CountVisibleRange(ref FlagArray ptrs, int first, int last)
	{
		int num1 = 0;
		while (first <= last)
		{
			int c1, c2, extra;
			ptrs.ᜀ(first, out c1, out c2, out extra);
			if (c2 > last)
				c2 = last;
			if ((extra & HiddenBit) == 0)
				num1 += c2 - first + 1;
			first = c2 + 1;
		}
		return num1;
	}

	/// <summary>
	/// Finds the first index in the given direction whose level is below level, which is where a
	/// group at that depth ends. Level 0 has no group, so it returns int.MinValue. If no such index
	/// exists, the result lies past the ptrs.ᜈ() bound going forward, or below 0 going backward.
	/// </summary>
	private int FindEdgeForLevel(ref FlagArray ptrs, int index, int level, bool forward)
	{
		if (level == 0)
			return int.MinValue;
		int c1, c2, extra;
		if (forward)
		{
			while (index <= ptrs.ᜈ())
			{
				ptrs.ᜀ(index, out c1, out c2, out extra);
				if ((extra & OutlineLevelMask) < level)
					return index;
				index = c2 + 1;
			}
			return index;
		}
		while (index >= 0)
		{
			ptrs.ᜀ(index, out c1, out c2, out extra);
			if ((extra & OutlineLevelMask) < level)
				return index;
			index = c1 - 1;
		}
		return index;
	}

	/// <summary>
	/// Finds the index that ends the outline group holding index. If index opens its run and the
	/// neighbor before it (or after it, going backward) is deeper, index itself is that end.
	/// Otherwise the search continues past the run for the first shallower entry.
	/// </summary>
	private int FindRunEdge(ref FlagArray ptrs, int index, bool forward)
	{
		int c1, c2, extra;
		ptrs.ᜀ(index, out c1, out c2, out extra);

		int maxGroupLevel = extra & OutlineLevelMask;
		if (forward)
		{
			if (index != 0 && index == c1 && (ptrs.ᜈ(index - 1) & OutlineLevelMask) > maxGroupLevel)
				return index;

			return FindEdgeForLevel(ref ptrs, c2 + 1, maxGroupLevel, true);
		}

		if (index < ptrs.ᜈ() && index == c2 && (ptrs.ᜈ(index + 1) & OutlineLevelMask) > maxGroupLevel)
			return index;

		return FindEdgeForLevel(ref ptrs, c1 - 1, maxGroupLevel, false);
	}

	private bool IsRunEdgeVisible(ref FlagArray ptrs, int index, bool forward)
	{
		index = FindRunEdge(ref ptrs, index, forward);
		// An edge of -1, or an edge without the collapsed bit, counts as visible.
		return index == -1 || ((ptrs.ᜈ(index) & CollapsedBit) == 0);
	}

	/// <summary>
	/// Sets the hidden bit on every run at level, walking from index, and recurses into deeper runs
	/// at level + 1. A deeper group is shown only if show is true and the last same-level run
	/// before it was not collapsed; flag starts as !show, so a deeper group reached first simply
	/// follows show. It returns the near edge of the first shallower run, or the index where the
	/// walk left the store.
	/// </summary>
	private int FindOutlineBoundary(ref FlagArray ptrs, int index, int level, bool backward, bool show)
	{
		bool flag = !show;
		bool changed = false;
		do
		{
			int c1, c2, extra;
			ptrs.ᜀ(index, out c1, out c2, out extra);

			int num = extra & OutlineLevelMask;
			if (num == level)
			{
				// changed records whether any run's visibility actually flipped, so OnRowsChanged
				// fires only for real changes on the row store.
				if (((extra & HiddenBit) == 0) != show)
					changed = true;
				ptrs.ᜀ(c1, c2, HiddenBit, !show);
				index = backward ? c1 - 1 : c2 + 1;
				flag = (extra & CollapsedBit) != 0;
			}
			else
			{
				if (num < level)
					return backward ? c2 : c1;
				index = FindOutlineBoundary(ref ptrs, index, level + 1, backward, !flag && show);
			}
		}
		while (index >= 0 && index <= ptrs.ᜈ());
		if (changed && IsRowStore(ref ptrs))
			OnRowsChanged();
		return index;
	}

	/// <summary>
	/// Expands or collapses the group whose edge FindRunEdge finds from index. The collapsed bit is
	/// set or cleared on that edge entry, and then the detail at the next level is hidden or shown,
	/// walking away from the edge. Forward passes forward as the backward argument, so the detail
	/// is taken to lie before the edge.
	/// </summary>
	private void ToggleOutlineDetail(ref FlagArray ptrs, int index, bool forward, bool show)
	{
		int index1 = FindRunEdge(ref ptrs, index, forward);
		// int.MinValue comes from FindEdgeForLevel when the entry has level 0, so there is no
		// group to toggle.
		if (index1 == Int32.MinValue)
			throw new InvalidOperationException("No detail to show or hide.");
		int newExtra = 0;
		if (index1 >= 0 && index1 <= ptrs.ᜈ())
		{
			newExtra = ptrs.ᜈ(index1);
			if (show)
				newExtra &= ~CollapsedBit;
			else
				newExtra |= CollapsedBit;
			ptrs.ᜂ(index1, newExtra);
		}
		// If the edge fell outside the store, newExtra stays 0 and the detail level becomes 1.
		FindOutlineBoundary(ref ptrs, forward ? index1 - 1 : index1 + 1, (newExtra & OutlineLevelMask) + 1, forward, show);
	}

	/// <summary>
	/// Compares stored level + 1 against level, so level is one-based. With matchLevel it returns
	/// the first index at that level; otherwise it returns the first index at a different level.
	/// Each run is skipped whole by setting index = c2 before the pre-increment. Example: level 0
	/// on 0–4 and level 2 on 5–8, with index 0 and level 1 (not matching), skips to 4 and returns
	/// 5. It returns -1 once it passes limit.
	/// </summary>
	internal int FindNextLevelChange(ref FlagArray ptrs, int index, int limit, int level, bool matchLevel)
	{
		int c1;
		int c2;
		while ((index = index + 1) <= limit)
		{
			int extra;
			ptrs.ᜀ(index, out c1, out c2, out extra);
			int num1 = (extra & OutlineLevelMask) + 1;
			if (matchLevel)
			{
				if (num1 == level)
					return index;
			}
			else if (num1 != level)
				return index;
			index = c2;
		}
		return -1;
	}

	internal int FindPreviousLevelChangeAt(int index, int limit, int level, bool matchLevel, bool useCellFlags)
	{
		FlagArray ptrs = useCellFlags ? CellFlags : flags;
		return FindPreviousLevelChange(ref ptrs, index, limit, level, matchLevel);
	}

	/// <summary>
	/// Backward twin of FindNextLevelChange. It jumps to c1 and then pre-decrements, returning -1
	/// once below limit.
	/// </summary>
	internal int FindPreviousLevelChange(ref FlagArray ptrs, int index, int limit, int level, bool matchLevel)
	{
		int c1;
		int c2;
		while ((index = index - 1) >= limit)
		{
			int extra;
			ptrs.ᜀ(index, out c1, out c2, out extra);
			int num1 = (extra & OutlineLevelMask) + 1;
			if (matchLevel)
			{
				if (num1 == level)
					return index;
			}
			else if (num1 != level)
				return index;
			index = c1;
		}
		return -1;
	}

	/// <summary>
	/// Uses the first merge area that contains the cell. If there is none, the cell's own column is
	/// both bounds.
	/// </summary>
	private void FindMergedRange(int row, int col, out int firstCol, out int lastCol)
	{
		for (int i = 0; i < MergeAreaCount; ++i)
		{
			if (MergeAreas[i].Contains(row, col))
			{
				firstCol = MergeAreas[i].FirstColumn();
				lastCol = MergeAreas[i].LastColumn();
				return;
			}
		}
		firstCol = lastCol = col;
	}

	/// <summary>
	/// Unlike ExpandToLayout, this overwrites first and last instead of widening them.
	/// RefreshBounds uses it to seed the row span from the first and last non-empty layouts.
	/// </summary>
	private static bool TryExtendLast(Calculation2 layout, ref int first, ref int last)
	{
		int col = layout.ᜉ() - 1;
		if (col >= 0)
		{
			last = col;
			first = layout.ᜊ();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Moves row ahead within the current run using the layout's fct/fcv results, but never past
	/// runEnd going forward or before runStart going backward.
	/// </summary>
	private int ClampToLayout(int row, int dir, int runStart, int runEnd, Calculation2 layout)
	{
		if (dir > 0)
		{
			if (row < runEnd)
				row = Math.Min(runEnd, layout.fct(row));
		}
		else if (row > runStart)
			row = Math.Max(runStart, layout.fcv(row));
		return row;
	}

	/// <summary>
	/// Columns past lastUsed have no Columns2 entry, so they all behave alike and the rest of the
	/// run can be skipped. Example: dir -1, index 500, run 100..600, lastUsed 49 gives max(100, 50)
	/// = 100.
	/// </summary>
	private int ClampToRange(int index, int dir, int runStart, int runEnd, int lastUsed)
	{
		if (dir > 0)
		{
			if (index < runEnd && index > lastUsed)
				index = runEnd;
		}
		else if (index > runStart && index > lastUsed)
			index = Math.Max(runStart, lastUsed + 1);
		return index;
	}

	/// <summary>
	/// Moves along row column by column in direction dir, skipping hidden columns. From a flagged
	/// cell it stops at the last flagged cell before a gap. If the very next cell is unflagged, it
	/// jumps the gap to the next flagged cell. From an unflagged cell it stops at the first flagged
	/// cell. Example: columns 2–4 flagged and 5 not, from 2 going right gives 4. At the sheet edge
	/// it returns the last column reached.
	/// </summary>
	private int FindNearestVisibleRow(int row, int col, int dir)
	{
		bool startFlagged = IsRowFlagged(row, col);
		bool firstTime = true;
		int num1 = col;
		int num2 = Columns2.Length - 1;
		for (;;)
		{
			int num3 = col + dir;
			if (num3 >= 0 && num3 <= 16383)
			{
				int c1, c2, extra;
				flags.ᜀ(num3, out c1, out c2, out extra);
				if ((extra & HiddenBit) == 0)
				{
					if (IsRowFlagged(row, num3))
					{
						num1 = num3;
						if (!startFlagged)
							break;
					}
					else
					{
						if (startFlagged)
						{
							if (!firstTime)
								break;
							startFlagged = false;
						}
						num3 = ClampToRange(num3, dir, c1, c2, num2);
						num1 = num3;
					}
					firstTime = false;
				}
				else
					num3 = ClampToRange(num3, dir, c1, c2, num2);
				col = num3;
			}
			else
				break;
		}
		return num1;
	}

	/// <summary>
	/// Walks from col in direction dir, adding metrics.ToPixels for each visible column, and
	/// returns the first flagged column it reaches. If width exceeds maxWidth first, or the walk
	/// hits the sheet edge, it returns col unchanged; width holds the running total either way.
	/// </summary>
	internal int MeasureVisibleExtent(TextMetrics metrics, int row, int col, int dir, int maxWidth, out int width)
	{
		width = 0;
		int num1 = col;
		int num2 = Columns2.Length - 1;
		for (;;)
		{
			int num3 = col + dir;
			if (num3 >= 0 && num3 <= 16383)
			{
				int c1, c2, extra;
				flags.ᜀ(num3, out c1, out c2, out extra);
				if ((extra & HiddenBit) == 0)
				{
					width = width + metrics.ToPixels(ProtectionOptions.ᜈ(num3));
					if (!IsRowFlagged(row, num3))
					{
						col = ClampToRange(num3, dir, c1, c2, num2);
						// Backs off one step so the next pass examines the clamped index itself.
						// Example: dir +1, column 60 in run 60..200 past the used columns clamps
						// to 200 and becomes 199, so 61..199 are measured in one call and 200 is
						// checked next.
						if (col != num3)
							col -= dir;
						if (col != num3 && col > 0 && col < 16383)
						{
							int startCol;
							int endCol;
							if (dir > 0)
							{
								startCol = num3 + dir;
								endCol = col;
							}
							else
							{
								startCol = col;
								endCol = num3 + dir;
							}
							width = width + ᜀ(metrics, startCol, endCol);
						}
						if (width <= maxWidth)
							continue;
						break;
					}
					num1 = num3;
					break;
				}
				// A hidden column run is skipped without adding width. Setting col to the run's
				// far end lets the next pass land just beyond it.
				if (dir > 0)
				{
					col = c2;
					continue;
				}
				col = c1;
				continue;
			}
			break;
		}
		return num1;
	}

	/// <summary>
	/// Row-wise counterpart of FindNearestVisibleRow within the single layout dix(col), bounded by
	/// 1048575 and skipping hidden rows. Starting from an unflagged cell, the first flagged row
	/// ends the search. Runs of unflagged rows are skipped through ClampToLayout.
	/// </summary>
	private int FindNearestVisibleColumn(int row, int col, int dir)
	{
		Calculation2 layout = dix(col);
		bool startFlagged = layout.ᜈ(row);
		bool firstTime = true;
		int num1 = row;
		for (;;)
		{
			int num2 = row + dir;
			if (num2 >= 0 && num2 <= 1048575)
			{
				int c1, c2, extra;
				CellFlags.ᜀ(num2, out c1, out c2, out extra);
				if ((extra & HiddenBit) == 0)
				{
					if (layout.ᜈ(num2))
					{
						if (!startFlagged)
						{
							num1 = num2;
							break;
						}
					}
					else if (startFlagged)
					{
						if (!firstTime)
							break;
						startFlagged = false;
					}
					num2 = ClampToLayout(num2, dir, c1, c2, layout);
					num1 = num2;
					firstTime = false;
				}
				else
					num2 = ClampToLayout(num2, dir, c1, c2, layout);
				row = num2;
			}
			else
				break;
		}
		return num1;
	}

	internal FontSpec GetValueSnapshot(int row, int col)
	{
		return GetCell(row, col).ᜂ();
	}

	internal string GetValueText(int row, int col)
	{
		CharBuffer r;
		TryGetValue2(row, col, out r);

		return r.ToString();
	}

	/// <summary>
	/// The evaluation is bracketed by fnc.ᝀ() and fnc.frn(), and smVar is taken between them. The
	/// formatted text goes through the workbook-wide Workbook.iki buffer, so it is read out at
	/// once. A failed evaluation gives CharBuffer.EmptyText.
	/// </summary>
	internal bool TryGetValue2(int row, int col, out CharBuffer rValue)
	{
		CalculationEngine engine = Ranges();
		engine.Context.fnc.ᝀ();
		BondFunctions.NumericResult smVar = engine.Context.fnc.ᜍ();

		bool flag = TryEvaluate(row, col, smVar, true);
		if (flag)
		{
			GetCell(row, col).ᜃ().ᜀ(dir, smVar, ref Workbook.iki, 10, CellGrid.DisplayZeros);
			rValue = Workbook.iki.Output();
		}
		else
			rValue = CharBuffer.EmptyText;

		engine.Context.fnc.frn();
		return flag;
	}

	/// <summary>
	/// Builds tab-separated columns and CRLF-separated rows with no trailing separators, for
	/// example "a\tb\r\nc\td" for two by two cells. Both loops run at least once, so the bounds are
	/// expected to be ordered. When smVar.ᜨ() is true, a cell adds no text but keeps its tab, so
	/// columns stay aligned.
	/// </summary>
	internal string GetRangeText(int firstRow, int firstCol, int lastRow, int lastCol)
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		CalculationEngine engine = Ranges();
		engine.Context.fnc.ᝀ();
		try
		{
			BondFunctions.NumericResult smVar = engine.Context.fnc.ᜍ();
			int num;
			for (;;)
			{
				num = firstCol;
				while (true)
				{
					dix(num).ᜀ(firstRow, smVar, true);
					if (!smVar.ᜨ())
					{
						GetCell(firstRow, num).ᜃ().ᜀ(dir, smVar, ref Workbook.iki, 10, CellGrid.DisplayZeros);
						Workbook.iki.Output().ᜀ(stringBuilder);
					}
					if (++num > lastCol)
						break;
					stringBuilder.Append("\t");
				}
				if (++firstRow > lastRow)
					break;
				stringBuilder.Append("\r\n");
			}
			return stringBuilder.ToString();
		}
		finally
		{
			engine.Context.fnc.frn();
		}
	}

	/// <summary>
	/// Writes into the workbook-wide Workbook.gli buffer and returns its text only when gli.ᜆ() is
	/// non-zero; otherwise it returns an empty string.
	/// </summary>
	internal string GetFormulaAt(int row, int col, SpreadsheetGear.ReferenceStyle referenceStyle)
	{
		Workbook.gli.ᜅ(0);
		dix(col).ᜀ(ref Workbook.glc.Context.fnc, row, ref Workbook.gli, referenceStyle, false);
		if (Workbook.gli.ᜆ() != 0)
			return Workbook.gli.ToString();
		return "";
	}

	internal void SetName(ref CharBuffer name)
	{
		name.ᜅ(ref formatCache);
	}

	/// <summary>
	/// Trims whole-column or whole-row ranges to the content extent from RefreshBounds, never below
	/// the range's own start. Example: a full column with content to row 99 ends at 99; if the
	/// range starts at row 20 and content ends at 10, it ends at 20.
	/// </summary>
	internal void ClampBounds(ref Range2 range)
	{
		if (range.IsFullColumn() | range.IsFullRow())
		{
			RefreshBounds();
			if (range.IsFullColumn() && SelectionRange.LastRow() < range.LastRow())
				range.LastRow(Math.Max(range.FirstRow(), SelectionRange.LastRow()));
			if (range.IsFullRow() && SelectionRange.LastColumn() < range.LastColumn())
				range.LastColumn(Math.Max(range.FirstColumn(), SelectionRange.LastColumn()));
		}
	}

	/// <summary>
	/// Recomputes the cached extents only when hasChanges is set and otherwise returns the cached
	/// hasContent. The sentinels 1048576/16384 and -1 mean "nothing yet". Each stage only widens
	/// the box, and usedBounds, ScrollRange and drawingBounds are snapshots taken after different
	/// stages.
	/// </summary>
	internal bool RefreshBounds()
	{
		if (hasChanges)
		{
			cachedPrintArea = null;
			hasChanges = false;
			int firstRow = 1048576;
			int firstCol = 16384;
			int lastRow = -1;
			int lastCol = -1;

			Calculation2[] layouts = Columns2;
			// Takes the first non-empty layout from the left and the last from the right. Only the
			// layouts between them are merged by ExpandToLayout, which saves scanning each column.
			for (int i = 0; i < layouts.Length; ++i)
			{
				if (TryExtendLast(layouts[i], ref firstRow, ref lastRow))
				{
					firstCol = lastCol = i;
					int otherFirst = 0;
					int otherLast = 0;
					for (int j = layouts.Length - 1; j > firstCol; --j)
					{
						if (TryExtendLast(layouts[j], ref otherFirst, ref otherLast))
						{
							lastCol = j;
							if (otherFirst < firstRow)
								firstRow = otherFirst;
							if (otherLast > lastRow)
								lastRow = otherLast;
							for (int k = firstCol + 1; k < lastCol; ++k)
								ExpandToLayout(layouts[k], ref firstRow, ref lastRow);
							break;
						}
					}
					break;
				}
			}
			if (firstRow <= lastRow)
				usedBounds = new Range2(firstRow, firstCol, lastRow, lastCol);
			else
				usedBounds = default(Range2);

			int n;
			for (n = 0; n < MergeAreaCount; ++n)
				MergeAreas[n].ExpandRefs(ref firstRow, ref firstCol, ref lastRow, ref lastCol);

			int formatFirstRow = firstRow;
			int formatFirstCol = firstCol;
			int formatLastRow = lastRow;
			int formatLastCol = lastCol;
			for (n = 0; n < columns.Length; ++n)
			{
				if (columns[n].ᜅ() != 0)
				{
					if (n < firstCol)
						firstCol = n;
					if (n > lastCol)
						lastCol = n;
					columns[n].ᜀ(ref firstRow, ref lastRow);
					if (columns[n].ᜁ(ref formatFirstRow, ref formatLastRow))
					{
						if (n < formatFirstCol)
							formatFirstCol = n;
						if (n > formatLastCol)
							formatLastCol = n;
					}
				}
			}
			if (firstRow <= lastRow)
				ScrollRange = new Range2(firstRow, firstCol, lastRow, lastCol);
			else
				ScrollRange = default(Range2);
			if (formatFirstRow <= formatLastRow)
				drawingBounds = new Range2(formatFirstRow, formatFirstCol, formatLastRow, formatLastCol);
			else
				drawingBounds = default(Range2);

			DefaultFormat.ᜂ(ref firstCol, ref lastCol);

			flags.ᜀ(ref firstCol, ref lastCol, 23);

			CellValues.ᜀ(ref firstRow, ref lastRow);
			CellFlags.ᜀ(ref firstRow, ref lastRow, 23);

			if (ShapeCollection != null)
			{
				int shapeFirstRow = 1048576;
				int shapeFirstCol = 16384;
				int shapeLastRow = -1;
				int shapeLastCol = -1;
				ShapeCollection.ᜀ(ref shapeFirstRow, ref shapeFirstCol, ref shapeLastRow, ref shapeLastCol);
				if (shapeFirstRow < firstRow)
					firstRow = shapeFirstRow;
				if (shapeFirstCol < firstCol)
					firstCol = shapeFirstCol;
				if (shapeLastRow > lastRow)
					lastRow = shapeLastRow;
				if (shapeLastCol > lastCol)
					lastCol = shapeLastCol;
				if ((int)get_PageSetup().PrintComments == 0)
					drawingBounds.ExpandToRect(shapeFirstRow, shapeFirstCol, shapeLastRow, shapeLastCol);
				if (dir.DisplayDrawingObjects != SpreadsheetGear.DisplayDrawingObjects.Hide)
					ShapeCollection.ᜀ(ref drawingBounds);
			}

			// If only one axis has content, the other axis is set to 0..0, so the selection is
			// never left half-empty.
			if (lastRow != -1 || lastCol != -1)
			{
				if (lastRow == -1)
					firstRow = lastRow = 0;
				if (lastCol == -1)
					firstCol = lastCol = 0;
				SelectionRange = new Range2(firstRow, firstCol, lastRow, lastCol);
				return hasContent = true;
			}
			SelectionRange = default(Range2);
			return hasContent = false;
		}
		return hasContent;
	}

	/// <summary>
	/// A row-level record takes priority over the column default; per-cell stores are not consulted
	/// here.
	/// </summary>
	internal CellRecord GetCellFormat(int row, int col)
	{
		CellRecord fVar = CellValues.ᜇ(row);
		if (fVar != null)
			return fVar;
		return DefaultFormat.ᜇ(col);
	}

	/// <summary>
	/// Returns the explicit format at (row, col) and, through lastCol, how far the same record
	/// object extends to the right. The format is null when it is the same object as the inherited
	/// row or column format. The run also stops before a column whose layout reports ᜈ(row). When
	/// the cursor reports no flag, it returns null with lastCol = c2.
	/// </summary>
	internal CellRecord FindFormatRun(int row, int col, out int lastCol, ref CellCursor cursor)
	{
		int c1, c2;
		bool flag;
		cursor.ᜀ(col, out c1, out c2, out flag);

		if (flag)
		{
			CellRecord format = null;
			int i = col;
			c1 = 0;
			c2 = 16383;
			CellRecord columnFormat = null;
			CellRecord rowFormat = CellValues.ᜇ(row);
			if (rowFormat == null)
				DefaultFormat.ᜀ(col, out c1, out c2, out columnFormat);
			if (col < columns.Length)
			{
				if (c2 > columns.Length - 1)
					c2 = columns.Length - 1;
				CellRecord cell = columns[col].ᜇ(row);
				format = cell;
				if (format != null)
				{
					CellRecord inherited = rowFormat;
					if (inherited == null)
						inherited = columnFormat;
					if (object.ReferenceEquals(format, inherited))
						format = null;
				}
				if (col < Columns2.Length)
				{
					if (c2 > Columns2.Length - 1)
						c2 = Columns2.Length - 1;
					while (i < c2 && !Columns2[i + 1].ᜈ(row))
					{
						// Formats are compared by reference, so equal but distinct records break
						// the run.
						if (object.ReferenceEquals(cell, columns[i + 1].ᜇ(row)))
							++i;
						else
							break;
					}
				}
				else
				{
					while (i < c2)
					{
						if (object.ReferenceEquals(cell, columns[i + 1].ᜇ(row)))
							++i;
						else
							break;
					}
				}
			}
			else if (col < Columns2.Length)
			{
				if (c2 > Columns2.Length - 1)
					c2 = Columns2.Length - 1;
				Calculation2.Cursor2 cs = default(Calculation2.Cursor2);
				while (i < c2 && !Columns2[i + 1].ᜀ(ref cs, row))
					++i;
			}
			lastCol = i;
			return format;
		}

		lastCol = c2;
		return null;
	}

	/// <summary>
	/// Returns the cell's explicit format only when it differs, by reference, from the row or
	/// column format it would inherit. nextRow is the first row after the shorter of the cell run
	/// and the row run. Columns without a store give null and 1048576.
	/// </summary>
	internal CellRecord FindFormatEnd(int row, int col, out int nextRow)
	{
		if (col < columns.Length)
		{
			int c1, c2;
			CellRecord cell;
			columns[col].ᜀ(row, out c1, out c2, out cell);

			nextRow = c2 + 1;
			if (cell != null)
			{
				CellRecord rsRow;
				CellValues.ᜀ(row, out c1, out c2, out rsRow);

				if (c2 + 1 < nextRow)
					nextRow = c2 + 1;
				if (rsRow == null)
					rsRow = DefaultFormat.ᜇ(col);

				if (!object.ReferenceEquals(cell, rsRow))
					return cell;
			}
		}
		else
			nextRow = 1048576;
		return null;
	}

	/// <summary>
	/// Lets visitor replace each record in place and writes the result back. store.ᜌ() is called
	/// after every entry has been visited.
	/// </summary>
	private void ApplyToFormats(ref ColumnStore store, CellVisitor2 visitor)
	{
		int count = store.ᜅ();
		var entries = store.ᜍ();
		for (int index = 0; index < count; ++index)
		{
			int slot = store.ᜉ(index);
			CellRecord format = entries[slot].ᜂ();
			visitor(ref format);
			entries[slot].ᜀ(format);
		}
		store.ᜌ();
	}

	internal void ApplyToAllFormats(CellVisitor2 visitor)
	{
		ApplyToFormats(ref DefaultFormat, visitor);
		ApplyToFormats(ref CellValues, visitor);
		for (int index = 0; index < columns.Length; ++index)
			ApplyToFormats(ref columns[index], visitor);
	}

	/// <summary>
	/// Precedence is per-cell record, then row record, then column default. FindCell keeps the same
	/// order using the ᜆ lookups.
	/// </summary>
	internal CellRecord GetCell(int row, int col)
	{
		if (col < columns.Length)
		{
			CellRecord cell = columns[col].ᜇ(row);
			if (cell != null)
				return cell;
		}

		CellRecord rsRow = CellValues.ᜇ(row);
		if (rsRow != null)
			return rsRow;
		return DefaultFormat.ᜇ(col);
	}

	internal CellRecord FindCell(int row, int col)
	{
		if (col < columns.Length)
		{
			CellRecord cell = columns[col].ᜆ(row);
			if (cell != null)
				return cell;
		}

		CellRecord rsRow = CellValues.ᜆ(row);
		if (rsRow != null)
			return rsRow;
		return DefaultFormat.ᜆ(col);
	}

	/// <summary>
	/// Returns the format effective at row and, through spanEnd, the last row up to lastRow that
	/// shares it. When the column store has no format, lastRow is cut to that store's run so the
	/// span cannot cross into a later cell format.
	/// </summary>
	internal CellRecord GetFormatForSpan(int row, int lastRow, int col, out int spanEnd)
	{
		int c1, c2;
		CellRecord format;
		if (col < columns.Length)
		{
			if (columns[col].ᜀ(row, out c1, out c2, out format))
			{
				spanEnd = Math.Min(lastRow, c2);
				return format;
			}
			if (c2 < lastRow)
				lastRow = c2;
		}
		CellValues.ᜀ(row, out c1, out c2, out format);

		if (format == null)
			format = DefaultFormat.ᜇ(col);
		spanEnd = Math.Min(lastRow, c2);
		return format;
	}

	internal void ClampToMaxExtent(ref int row, int col)
	{
		// With no store for col, the column side contributes 1048576, so only CellValues limits
		// row.
		row = Math.Min(col < columns.Length ? columns[col].ᜈ(row) : 1048576, CellValues.ᜈ(row));
	}

	/// <summary>
	/// Only widens first..last, unlike TryExtendLast.
	/// </summary>
	private static void ExpandToLayout(Calculation2 layout, ref int first, ref int last)
	{
		int col = layout.ᜉ() - 1;
		if (col >= 0)
		{
			if (col > last)
				last = col;
			int num = layout.ᜊ();
			if (num < first)
				first = num;
		}
	}

	/// <summary>
	/// Shifts the level of each run in first..last by delta, clamped to 0..7, and rewrites only the
	/// runs that change, clipped at last. Example: level 6 with delta +3 becomes 7. It returns true
	/// if anything changed. The do-while handles first even when first &gt; last.
	/// </summary>
	internal bool AdjustOutlineLevel(ref FlagArray ptrs, int first, int last, int delta)
	{
		bool flag = false;
		int index1 = first;
		do
		{
			int c1, c2, extra;
			ptrs.ᜀ(index1, out c1, out c2, out extra);

			if (c2 > last)
				c2 = last;
			int level = extra & OutlineLevelMask;
			int num = level + delta;
			if (num < 0)
				num = 0;
			else if (num > 7)
				num = 7;
			if (level != num)
			{
				flag = true;
				ptrs.ᜂ(index1, c2, extra & ~OutlineLevelMask | num);
			}
			index1 = c2 + 1;
		}
		while (index1 <= last);
		return flag;
	}

	/// <summary>
	/// Columns past Columns2 have no layout, so they always read as unflagged.
	/// </summary>
	private bool IsRowFlagged(int row, int col)
	{
		if (col < Columns2.Length)
			return Columns2[col].ᜈ(row);
		return false;
	}

	private bool IsRowCollapsed(int row, int col)
	{
		if (col < Columns2.Length)
			return Columns2[col].ᜉ(row);
		return false;
	}

	/// <summary>
	/// lastCol is clipped to the existing layouts before the loop.
	/// </summary>
	private bool HasMatchingRow(int row, int firstCol, int limit, int lastCol)
	{
		if (lastCol >= Columns2.Length)
			lastCol = Columns2.Length - 1;
		for (int index = firstCol; index <= lastCol; ++index)
		{
			if (Columns2[index].ᜂ(row, limit))
				return true;
		}
		return false;
	}

	/// <summary>
	/// Lowers next to the nearest stop reported by the layout or by FindFormatEnd. A layout hit
	/// returns true without consulting the format stores.
	/// </summary>
	private bool TryGetMinVisible(int row, int col, ref int next)
	{
		int rt;
		if (col < Columns2.Length)
		{
			bool flag = Columns2[col].ᜁ(row, out rt);

			if (rt < next)
				next = rt;
			if (flag)
				return true;
		}
		bool flag1 = FindFormatEnd(row, col, out rt) != null;
		if (rt < next)
			next = rt;
		return flag1;
	}

	private bool HasVisibleContent(int row, int col)
	{
		return col < Columns2.Length && row < Columns2[col].ᜉ() || col < columns.Length && row <= columns[col].ᜇ();
	}

	/// <summary>
	/// This overload also sets sheetType and stores rSelected in isDirty. The string overload below
	/// leaves both unchanged.
	/// </summary>
	internal void Initialize(CharBuffer rName, SpreadsheetGear.SheetType type, SpreadsheetGear.SheetVisibility rVisState, bool rSelected)
	{
		formatCache = new CharBuffer(ref rName);
		sheetType = type;
		visibility = rVisState;
		isDirty = rSelected;
	}

	internal void Initialize(string name, SpreadsheetGear.SheetVisibility rVisState)
	{
		formatCache = new CharBuffer(name);
		visibility = rVisState;
	}

	internal void SetSheetType(SpreadsheetGear.SheetType type)
	{
		sheetType = type;
	}

	/// <summary>
	/// Only when ShapeCollection.ᜊ() is true does it call ᜉ over all rows 0..1048575.
	/// </summary>
	internal void RefreshDrawings()
	{
		if (ShapeCollection != null && ShapeCollection.ᜊ())
			ᜉ(0, 1048575);
	}

	/// <summary>
	/// isDrawingUpdating is true only while ShapeCollection is laid out, and ᜅ() runs afterward
	/// only when no changes are pending.
	/// </summary>
	internal void ApplyDrawingLayout(int firstRow, int firstCol, int lastRow, int lastCol, bool option1, bool option2, bool option3)
	{
		if (ShapeCollection != null)
		{
			isDrawingUpdating = true;
			ShapeCollection.ᜀ(firstRow, firstCol, lastRow, lastCol, option1, option2, option3);
			isDrawingUpdating = false;
		}
		if (!hasPendingChanges)
			ᜅ();
	}

	/// <summary>
	/// Takes the smallest index after start reported by flags, DefaultFormat and ProtectionOptions,
	/// capped at max + 1. If that leaves a gap, it scans Columns2 inside the gap for a layout whose
	/// ᜉ() is non-zero. It returns max + 1 when nothing is found.
	/// </summary>
	internal int FindNextUsedRow(int start, int max)
	{
		int num1 = max + 1;
		int num2 = start;
		if (flags.ᜀ(ref num2) && num2 < num1)
			num1 = num2;
		num2 = start;
		if (DefaultFormat.ᜀ(ref num2) && num2 < num1)
			num1 = num2;
		num2 = start;
		if (ProtectionOptions.ᜀ(ref num2) && num2 < num1)
			num1 = num2;
		if (num1 > start + 1)
		{
			Calculation2[] layouts = Columns2;
			while (++start < layouts.Length && start < num1)
			{
				if (layouts[start].ᜉ() != 0)
					return start;
			}
		}
		return num1;
	}

	/// <summary>
	/// Same search down one column: the cell, CellFlags, CellValues and CellLevels stores each
	/// offer a candidate. The layout's ᜇ(start + 1) is asked only when the gap exceeds one and
	/// start is below layout.ᜉ(). It returns rMaxRow + 1 when nothing is found.
	/// </summary>
	internal int FindNextUsedColumn(int col, int start, int rMaxRow)
	{
		int num1 = rMaxRow + 1;
		int num2 = start;
		if (col < columns.Length && columns[col].ᜀ(ref num2) && num2 < num1)
			num1 = num2;
		num2 = start;
		if (CellFlags.ᜀ(ref num2) && num2 < num1)
			num1 = num2;
		num2 = start;
		if (CellValues.ᜀ(ref num2) && num2 < num1)
			num1 = num2;
		num2 = start;
		if (CellLevels.ᜀ(ref num2) && num2 < num1)
			num1 = num2;
		if (num1 > start + 1)
		{
			Calculation2 layout = dix(col);
			if (layout.ᜉ() > start)
			{
				num2 = layout.ᜇ(start + 1);
				if (num2 < num1)
					num1 = num2;
			}
		}
		return num1;
	}
}
