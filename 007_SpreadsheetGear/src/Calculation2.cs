/*
 * Keeps one column's cell values in segments of rows, reached in order through FindSegment and
 * GetNextIndex, and answers lookups, aggregation and recalculation over row ranges. Each segment
 * has a kind: plain numbers live in doubles.values, formula cells in cells.values, and Code or
 * Shared entries are ints in ints.values (a code, or an index into GetSharedValues). Every range
 * walk follows one pattern: a Begin/Count call positions a cursor and returns how many rows of the
 * current segment fall inside the bound, then a Continue/Next call jumps to the next segment until
 * it returns 0. Callers using an EvalState keep the cursor in builder.CursorInfo, with EvalDepth
 * as the first row and RecursionLevel as the last row.
 */
using System;
using System.Collections.Generic;

using SpreadsheetGear;

internal partial class Calculation2 : StoreBase
{
	/// <summary>
	/// Returns the absolute row of the first value that compares equal to range, or -1 when none
	/// does before RecursionLevel is passed. Rows are visited segment by segment, and the row is
	/// CursorInfo.Row plus the position inside the run.
	/// </summary>
	internal int FindMatch(ref CalculationEngine.EvalState builder, BondFunctions.Operand range)
	{
		for (int count = this.CountRun(ref builder); count != 0; count = this.NextRun(ref builder))
		{
			Calculation2.BlockKind kind = builder.CursorInfo.Kind;
			switch (kind)
			{
			case Calculation2.BlockKind.Number:
			{
				for (int i = 0; i < count; i++)
				{
					if (range.CompareNumber(ref builder, ref this.doubles.values[builder.CursorInfo.Offset + i]) == 0)
					{
						return builder.CursorInfo.Row + i;
					}
				}
				break;
			}
			case Calculation2.BlockKind.Cell:
			{
				// CountCalculated splits the run. The first calculated cells are compared through
				// their stored NumberValue, and the remaining cells go through Match, which takes
				// the builder.
				int calculated = this.CountCalculated(ref builder, count, false);
				for (int i = 0; i < calculated; i++)
				{
					if (range.CompareNumber(ref builder, ref this.cells.values[builder.CursorInfo.Offset + i].NumberValue) == 0)
					{
						return builder.CursorInfo.Row + i;
					}
				}
				for (int i = calculated; i < count; i++)
				{
					if (this.cells.values[builder.CursorInfo.Offset + i].Match(ref builder, range) == 0)
					{
						return builder.CursorInfo.Row + i;
					}
				}
				break;
			}
			case Calculation2.BlockKind.Shared:
			{
				// Shared entries are tested only when the operand looks for an empty target; for
				// any other operand, Shared rows are never reported as matches.
				if (range.IsEmptyTarget())
				{
					for (int i = 0; i < count; i++)
					{
						if (this.GetSharedValues()[this.ints.values[builder.CursorInfo.Offset + i]].Compare() == 0)
						{
							return builder.CursorInfo.Row + i;
						}
					}
				}
				break;
			}
			default:
				// For any other block kind, the int entries are compared as codes, and only when
				// the operand's state is Any, Boolean or Error.
				switch (range.GetState())
				{
				case BondFunctions.OperandKind.Any:
				case BondFunctions.OperandKind.Boolean:
				case BondFunctions.OperandKind.Error:
				{
					for (int i = 0; i < count; i++)
					{
						if (range.CompareCode(ref builder, this.ints.values[builder.CursorInfo.Offset + i]) == 0)
						{
							return builder.CursorInfo.Row + i;
						}
					}
					break;
				}
				}
				break;
			}
			// The row is advanced past the whole run before the bound check, so a run that crosses
			// RecursionLevel still ends the loop once it is done.
			builder.CursorInfo.Row += count;
			if (builder.CursorInfo.Row > builder.RecursionLevel)
			{
				break;
			}
		}
		return -1;
	}
	/// <summary>
	/// Like FindMatch, but with a plain double. Number entries and calculated cells use ==, so a
	/// NaN value never matches there. Shared rows are skipped.
	/// </summary>
	internal int FindDoubleMatch(ref CalculationEngine.EvalState builder, double value)
	{
		for (int count = this.CountRun(ref builder); count != 0; count = this.NextRun(ref builder))
		{
			Calculation2.BlockKind kind = builder.CursorInfo.Kind;
			switch (kind)
			{
			case Calculation2.BlockKind.Number:
			{
				for (int i = 0; i < count; i++)
				{
					if (this.doubles.values[builder.CursorInfo.Offset + i] == value)
					{
						return builder.CursorInfo.Row + i;
					}
				}
				break;
			}
			case Calculation2.BlockKind.Cell:
			{
				int calculated = this.CountCalculated(ref builder, count, false);
				for (int i = 0; i < calculated; i++)
				{
					if (this.cells.values[builder.CursorInfo.Offset + i].NumberValue == value)
					{
						return builder.CursorInfo.Row + i;
					}
				}
				for (int i = calculated; i < count; i++)
				{
					if (this.cells.values[builder.CursorInfo.Offset + i].MatchNumber(ref builder, ref value) == 0)
					{
						return builder.CursorInfo.Row + i;
					}
				}
				break;
			}
			case Calculation2.BlockKind.Shared:
				break;
			}
			builder.CursorInfo.Row += count;
			if (builder.CursorInfo.Row > builder.RecursionLevel)
			{
				break;
			}
		}
		return -1;
	}
	/// <summary>
	/// Appends every value from EvalDepth to RecursionLevel to builder.FormulaResult. Number runs
	/// are copied in bulk, Cell and Code entries are read one at a time, and Shared and Empty runs
	/// add nothing.
	/// </summary>
	internal void ReadValues(ref CalculationEngine.EvalState builder)
	{
		for (int count = this.CountRun(ref builder); count != 0; count = this.NextRun(ref builder))
		{
			Calculation2.BlockKind kind = builder.CursorInfo.Kind;
			switch (kind)
			{
			case Calculation2.BlockKind.Number:
			{
				builder.FormulaResult.AddRange(this.doubles.values, builder.CursorInfo.Offset, count);
				break;
			}
			case Calculation2.BlockKind.Cell:
			{
				int i = 0;
				while (i < count)
				{
					this.cells.values[builder.CursorInfo.Offset + i].ReadValue(ref builder);
					i++;
				}
				break;
			}
			case Calculation2.BlockKind.Code:
			{
				for (int i = 0; i < count; i++)
				{
					Calculation2.ReadCode(ref builder, this.ints.values[builder.CursorInfo.Offset + i]);
				}
				break;
			}
			}
			builder.CursorInfo.Row += count;
			if (builder.CursorInfo.Row > builder.RecursionLevel)
			{
				break;
			}
		}
	}
	/// <summary>
	/// Returns row itself when it lies inside the segment FindSegment picks for it; otherwise it
	/// returns the first row of the next segment. For example, if that segment ends at 19 and the
	/// next one starts at 30, row 25 gives 30 and row 15 gives 15.
	/// </summary>
	internal int NextBoundary(int row)
	{
		int index = this.FindSegment(row);
		if (row <= this.segments.items[index].LastRow())
		{
			return row;
		}
		if ((index = this.segments.GetNextIndex(index)) < this.segments.items.Length)
		{
			return this.segments.items[index].FirstRow;
		}
		// No later segment exists, so the fixed value 1048576 is returned, which is one past the
		// 1048575 limit used by CountRemaining.
		return 1048576;
	}
	internal bool SeekTo(ref Calculation2.Cursor2 cursor, int row)
	{
		cursor.Row = row;
		return this.LocateCursor(ref cursor) != Calculation2.BlockKind.Empty;
	}
	internal bool IsInRange(int row)
	{
		return row <= this.segments.items[this.FindSegment(row)].LastRow();
	}
	/// <summary>
	/// Returns true, with end one past the segment's last row, when row is covered. Otherwise it
	/// returns false, with end at the next segment's first row or 1048576, so end is always the
	/// first row where coverage changes.
	/// </summary>
	internal bool TryGetRunEnd(int row, out int end)
	{
		int index = this.FindSegment(row);
		int lastRow = this.segments.items[index].LastRow();
		if (row <= lastRow)
		{
			end = lastRow + 1;
			return true;
		}
		int next = this.segments.GetNextIndex(index);
		index = next;
		end = ((next < this.segments.items.Length) ? this.segments.items[index].FirstRow : 1048576);
		return false;
	}
	internal bool HasValues()
	{
		return !this.cells.IsEmpty();
	}
	/// <summary>
	/// True only when row falls inside a segment of kind Cell, not in a gap after it.
	/// </summary>
	internal bool IsCellAt(int row)
	{
		int index = this.FindSegment(row);
		Calculation2.Segment[] items = this.segments.items;
		return items[index].Kind == Calculation2.BlockKind.Cell && row <= items[index].LastRow();
	}
	/// <summary>
	/// True when startRow is inside a segment, or when the next segment starts no later than
	/// endRow. With segments 10-19 and 30-39, the range 25-35 gives true and 25-28 gives false.
	/// </summary>
	internal bool CoversRange(int startRow, int endRow)
	{
		int index = this.FindSegment(startRow);
		if (startRow > this.segments.items[index].LastRow())
		{
			index = this.segments.GetNextIndex(index);
			if (index >= this.segments.items.Length || endRow < this.segments.items[index].FirstRow)
			{
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// Runs eax on every formula cell between startRow and endRow, passing the node store and the
	/// cell's absolute row. Other kinds are stepped over, and nothing runs when the cell store is
	/// empty.
	/// </summary>
	internal void Calculate(int startRow, int endRow)
	{
		if (this.HasValues())
		{
			Calculation2.Cursor2 cursor;
			int count = this.BeginRun(out cursor, startRow, endRow);
			while (count != 0)
			{
				if (cursor.Kind == Calculation2.BlockKind.Cell)
				{
					int i = 0;
					while (i < count)
					{
						this.cells.values[cursor.Offset + i].eax(this.GetNodeStore(), cursor.Row + i);
						i++;
					}
				}
				cursor.Row += count;
				if (cursor.Row > endRow)
				{
					break;
				}
				count = this.ContinueRun(ref cursor, endRow);
			}
		}
	}
	/// <summary>
	/// Each formula cell in the range looks up its entry in GetDependents by DependentIndex and
	/// notifies it with the whole requested range, not just its own row.
	/// </summary>
	internal void NotifyDependents(int startRow, int endRow)
	{
		if (this.HasValues())
		{
			Calculation2.Cursor2 cursor;
			int count = this.BeginRun(out cursor, startRow, endRow);
			while (count != 0)
			{
				if (cursor.Kind == Calculation2.BlockKind.Cell)
				{
					int i = 0;
					while (i < count)
					{
						this.GetDependents()[this.cells.values[cursor.Offset + i].DependentIndex()].Notify(this, startRow, endRow);
						i++;
					}
				}
				cursor.Row += count;
				if (cursor.Row > endRow)
				{
					break;
				}
				count = this.ContinueRun(ref cursor, endRow);
			}
		}
	}
	/// <summary>
	/// Only the two end rows are touched: the start is marked with MarkStart and the end with
	/// MarkEnd, each only if not yet calculated. The end is skipped when startRow is not below
	/// endRow, so a single-row range is marked once.
	/// </summary>
	internal void TouchRange(int startRow, int endRow)
	{
		if (this.HasValues())
		{
			Calculation2.CellCalculation calculation = this.GetCalculation(startRow);
			if (!calculation.IsCalculated())
			{
				calculation.MarkStart();
			}
			if (startRow < endRow)
			{
				calculation = this.GetCalculation(endRow);
				if (!calculation.IsCalculated())
				{
					calculation.MarkEnd();
				}
			}
		}
	}
	/// <summary>
	/// Number runs write their values into the sheet's cells at this column. Cell runs apply
	/// formatting through their own values.
	/// </summary>
	internal void ApplyFormat(int startRow, int endRow)
	{
		Calculation2.Cursor2 cursor;
		Worksheet2 sheet = this.context;
		// HasFormats is asked once and the answer is reused for every Cell entry in the range.
		bool flag = sheet.HasFormats();
		int column = this.contextId;
		int count = this.BeginRun(out cursor, startRow, endRow);
		while (count != 0)
		{
			switch (cursor.Kind)
			{
			case Calculation2.BlockKind.Number:
			{
				for (int i = 0; i < count; i++)
				{
					sheet.GetCell(cursor.Row + i, column).SetNumber(ref this.doubles.values[cursor.Offset + i]);
				}
				break;
			}
			case Calculation2.BlockKind.Cell:
			{
				for (int j = 0; j < count; j++)
				{
					this.cells.values[cursor.Offset + j].ApplyFormat(flag);
				}
				break;
			}
			}
			cursor.Row += count;
			if (cursor.Row > endRow)
			{
				break;
			}
			count = this.ContinueRun(ref cursor, endRow);
		}
	}
	/// <summary>
	/// Turns rows startRow..endRow into new formula cells built from descriptor, one piece at a
	/// time. Each pass of the outer loop covers rows up to the next segment or up to the excluded
	/// row, then moves startRow past them.
	/// </summary>
	internal void FillRange(BondFunctions.Expression descriptor, int excludeRow, int excludeColumn, bool overwrite, int startRow, int endRow)
	{
		int column = this.contextId;
		while (startRow <= endRow)
		{
			int index = this.FindSegment(startRow);
			int lastRow = endRow;
			int segmentEnd = this.segments.items[index].LastRow();
			// Inside an existing segment: without overwrite, the whole segment is skipped. With
			// overwrite, the cell at excludeRow in excludeColumn is left out. For example, with
			// excludeRow 5 and rows 2-8 in a segment, the pieces become 2-4 and 6-8.
			if (startRow <= segmentEnd)
			{
				if (!overwrite)
				{
					startRow = segmentEnd + 1;
					continue;
				}
				if (column == excludeColumn)
				{
					if (startRow == excludeRow)
					{
						startRow = startRow + 1;
						continue;
					}
					if (startRow < excludeRow && lastRow >= excludeRow)
					{
						lastRow = excludeRow - 1;
					}
				}
			}
			int next = this.segments.GetNextIndex(index);
			// The piece is clipped to end just before the next segment, so one Allocate call never
			// crosses into a later segment.
			if (next < this.segments.items.Length && lastRow >= this.segments.items[next].FirstRow)
			{
				lastRow = this.segments.items[next].FirstRow - 1;
			}
			// Allocate reserves lastRow - startRow + 1 Cell slots starting at offset, and
			// CreateNodes makes the same number of nodes starting at nodeIndex. The two indexes
			// then advance together, one per row.
			int offset = this.Allocate<Worksheet2.ValueSink, Calculation2.Chunk>(ref this.cells, startRow, lastRow - startRow + 1, Calculation2.BlockKind.Cell, true, true);
			int nodeIndex = this.CreateNodes(startRow, lastRow - startRow + 1, descriptor);
			// The value and node arrays are read only after Allocate and CreateNodes, so the loop
			// works on the arrays as they stand after allocation.
			Worksheet2.ValueSink[] values = this.cells.values;
			Calculation2.CellNode[] nodes = this.GetNodeStore().GetNodes();
			for (;;)
			{
				values[offset].InitializeEmpty(this.context, nodeIndex);
				values[offset].SetDirty(true);
				nodes[nodeIndex].Row = startRow;
				// Every new cell starts empty and dirty, with its node's Row set. Nodes without a
				// parent are queued in GetPending.
				if (nodes[nodeIndex].GetParent() == null)
				{
					this.GetPending().Add(nodeIndex);
				}
				offset = offset + 1;
				nodeIndex = nodeIndex + 1;
				startRow = startRow + 1;
				if (startRow > lastRow)
				{
					break;
				}
			}
		}
	}
	/// <summary>
	/// Calls Search on each segment in turn, starting at startRow's segment, while it returns true
	/// and segments remain. result and count accumulate across segments by reference.
	/// </summary>
	internal void SearchRange(int startRow, int endRow, ref double result, ref int count)
	{
		int i = this.FindSegment(startRow);
		while (this.segments.items[i].Search(this, startRow, endRow, ref result, ref count))
		{
			int next = this.segments.GetNextIndex(i);
			i = next;
			if (next >= this.segments.items.Length)
			{
				break;
			}
		}
	}
	/// <summary>
	/// Starts a walk at EvalDepth. Inside a segment, the count runs to the segment's end or
	/// RecursionLevel, whichever is first. For example, row 5 in a segment ending at 9 with
	/// RecursionLevel 7 gives 3. In a gap, the walk moves straight to the next segment.
	/// </summary>
	internal int CountRun(ref CalculationEngine.EvalState builder)
	{
		builder.CursorInfo.Row = builder.EvalDepth;
		if (this.LocateCursor(ref builder.CursorInfo) != Calculation2.BlockKind.Empty)
		{
			return Math.Min(this.segments.items[builder.CursorInfo.SegmentIndex].LastRow(), builder.RecursionLevel) - builder.CursorInfo.Row + 1;
		}
		return this.NextRun(ref builder);
	}
	/// <summary>
	/// Same steps and result as CountRun.
	/// </summary>
	internal int CountSpan(ref CalculationEngine.EvalState builder)
	{
		builder.CursorInfo.Row = builder.EvalDepth;
		if (this.LocateCursor(ref builder.CursorInfo) != Calculation2.BlockKind.Empty)
		{
			return Math.Min(this.segments.items[builder.CursorInfo.SegmentIndex].LastRow(), builder.RecursionLevel) - builder.CursorInfo.Row + 1;
		}
		return this.NextRun(ref builder);
	}
	/// <summary>
	/// Moves CursorInfo to the next segment and lets that segment's Enter set up the cursor and
	/// return the run length. It returns 0 when no segment is left, which ends the caller's loop.
	/// </summary>
	internal int NextRun(ref CalculationEngine.EvalState builder)
	{
		int index = this.segments.GetNextIndex(builder.CursorInfo.SegmentIndex);
		if (index < this.segments.items.Length)
		{
			builder.CursorInfo.SegmentIndex = index;
			return this.segments.items[index].Enter(ref builder);
		}
		return 0;
	}
	/// <summary>
	/// The explicit-cursor form of CountRun, bounded by endRow. A gap at startRow is skipped, so
	/// the first run returned is always inside a segment or 0.
	/// </summary>
	internal int BeginRun(out Calculation2.Cursor2 cursor, int startRow, int endRow)
	{
		cursor = new Calculation2.Cursor2(startRow, this.FindSegment(startRow));
		if (this.segments.items[cursor.SegmentIndex].Locate(ref cursor) != Calculation2.BlockKind.Empty)
		{
			return Math.Min(this.segments.items[cursor.SegmentIndex].LastRow(), endRow) - startRow + 1;
		}
		return this.ContinueRun(ref cursor, endRow);
	}
	/// <summary>
	/// The explicit-cursor form of NextRun: it advances to the next segment and returns 0 after the
	/// last one.
	/// </summary>
	internal int ContinueRun(ref Calculation2.Cursor2 cursor, int endRow)
	{
		int index = this.segments.GetNextIndex(cursor.SegmentIndex);
		if (index < this.segments.items.Length)
		{
			cursor.SegmentIndex = index;
			return this.segments.items[index].Enter(ref cursor, endRow);
		}
		return 0;
	}
	/// <summary>
	/// Counts rows from EvalDepth to the end of whatever holds that row, capped at RecursionLevel.
	/// In a gap, the gap ends just before the next segment, or at 1048575. For example, row 12 in a
	/// gap before a segment at 20, with RecursionLevel 30, gives 19 - 12 + 1 = 8.
	/// </summary>
	internal int CountRemaining(ref CalculationEngine.EvalState builder)
	{
		builder.CursorInfo.Row = builder.EvalDepth;
		int lastRow;
		int end;
		if (this.LocateCursor(ref builder.CursorInfo) != Calculation2.BlockKind.Empty)
		{
			lastRow = this.segments.items[builder.CursorInfo.SegmentIndex].LastRow();
		}
		else
		{
			int next = this.segments.GetNextIndex(builder.CursorInfo.SegmentIndex);
			if (next < this.segments.items.Length)
			{
				lastRow = this.segments.items[next].FirstRow - 1;
			}
			else
			{
				lastRow = 1048575;
			}
		}
		end = Math.Min(builder.RecursionLevel, lastRow);
		return end - builder.CursorInfo.Row + 1;
	}
	/// <summary>
	/// Lets the next segment's Skip work out the run. When no segment is left, the rest of the rows
	/// up to RecursionLevel form one run of kind Empty.
	/// </summary>
	internal int SkipRun(ref CalculationEngine.EvalState builder)
	{
		int index = this.segments.GetNextIndex(builder.CursorInfo.SegmentIndex);
		if (index < this.segments.items.Length)
		{
			return this.segments.items[index].Skip(ref builder, index);
		}
		builder.CursorInfo.Kind = Calculation2.BlockKind.Empty;
		return builder.RecursionLevel - builder.CursorInfo.Row + 1;
	}
	/// <summary>
	/// Unlike BeginRun, a gap at startRow is returned as its own run (the cursor kind from
	/// LocateCursor) instead of being skipped. This lets callers act on empty rows.
	/// </summary>
	internal int BeginBoundedRun(out Calculation2.Cursor2 cursor, int startRow, int endRow)
	{
		cursor = new Calculation2.Cursor2(startRow, this.FindSegment(startRow));
		int lastRow;
		int end;
		if (this.LocateCursor(ref cursor) != Calculation2.BlockKind.Empty)
		{
			lastRow = this.segments.items[cursor.SegmentIndex].LastRow();
		}
		else
		{
			int next = this.segments.GetNextIndex(cursor.SegmentIndex);
			if (next < this.segments.items.Length)
			{
				lastRow = this.segments.items[next].FirstRow - 1;
			}
			else
			{
				lastRow = 1048575;
			}
		}
		end = Math.Min(endRow, lastRow);
		return end - startRow + 1;
	}
	/// <summary>
	/// Bounded counterpart of ContinueRun. After the last segment, it still returns the rows left
	/// up to endRow as an Empty run, so empty tails are reported too.
	/// </summary>
	internal int ContinueBoundedRun(ref Calculation2.Cursor2 cursor, int endRow)
	{
		int index = this.segments.GetNextIndex(cursor.SegmentIndex);
		if (index < this.segments.items.Length)
		{
			return this.segments.items[index].EnterBounded(ref cursor, endRow, index);
		}
		cursor.Kind = Calculation2.BlockKind.Empty;
		return endRow - cursor.Row + 1;
	}
	/// <summary>
	/// Pushes every value from EvalDepth to RecursionLevel into builder.RangeState. Calculated
	/// cells are copied in bulk, other cells are pushed one by one, and Code entries only set an
	/// error.
	/// </summary>
	internal void CopyValues(ref CalculationEngine.EvalState builder)
	{
		for (int count = this.CountRun(ref builder); count != 0; count = this.NextRun(ref builder))
		{
			Calculation2.BlockKind kind = builder.CursorInfo.Kind;
			switch (kind)
			{
			case Calculation2.BlockKind.Number:
			{
				builder.RangeState.AddRange(this.doubles.values, builder.CursorInfo.Offset, count);
				break;
			}
			case Calculation2.BlockKind.Cell:
			{
				int calculated = this.CountCalculated(ref builder, count, true);
				if (calculated != 0)
				{
					builder.RangeState.AddRange(this.cells.values, builder.CursorInfo.Offset, calculated);
				}
				int i = calculated;
				while (i < count)
				{
					this.cells.values[builder.CursorInfo.Offset + i].Push(ref builder);
					i = i + 1;
				}
				break;
			}
			case Calculation2.BlockKind.Code:
			{
				for (int i = 0; i < count; i++)
				{
					Calculation2.ReportError(ref builder, this.ints.values[builder.CursorInfo.Offset + i]);
				}
				break;
			}
			}
			builder.CursorInfo.Row += count;
			if (builder.CursorInfo.Row > builder.RecursionLevel)
			{
				break;
			}
		}
	}
	/// <summary>
	/// Boolean codes are ignored here. Any other code is turned into a ValueError and set on the
	/// builder.
	/// </summary>
	private static void ReportError(ref CalculationEngine.EvalState builder, int code)
	{
		if (!Calculation2.IsBooleanCode(code))
		{
			builder.SetError(Calculation2.ToError(code));
		}
	}
	/// <summary>
	/// Records into visitor.segments the positions, relative to EvalDepth, whose value fails
	/// visitor.range. GetNextSpan limits each test to the spans still selected. SelectSegment and
	/// FlushSegment bracket the walk.
	/// </summary>
	internal void CountMatches(ref CalculationEngine.EvalState builder, ref CalculationEngine.RangeCursor visitor)
	{
		visitor.segments.SelectSegment(visitor.index);
		Calculation2.Cursor2 cursor;
		bool flag = true;
		int count;
		// Bounded runs are used while flag is true, so gaps come through as Empty runs. Once empty
		// rows are known to match, the loop switches to ContinueRun, which skips gaps.
		for (count = this.BeginBoundedRun(out cursor, builder.EvalDepth, builder.RecursionLevel); count != 0; count = flag ? this.ContinueBoundedRun(ref cursor, builder.RecursionLevel) : this.ContinueRun(ref cursor, builder.RecursionLevel))
		{
			switch (cursor.Kind)
			{
			case Calculation2.BlockKind.Number:
			{
				int index = 0;
				while (index < count)
				{
					for (int end = visitor.segments.GetNextSpan(cursor.Row - builder.EvalDepth, ref index, count); index < end; index = index + 1)
					{
						if (!visitor.range.Matches(ref builder, this.doubles.values[cursor.Offset + index]))
						{
							visitor.segments.ExtendRun(cursor.Row + index - builder.EvalDepth);
						}
					}
				}
				break;
			}
			case Calculation2.BlockKind.Cell:
			{
				// CountCalculated reads the builder's cursor, so it is set to this run first.
				builder.CursorInfo = cursor;
				int calculated = this.CountCalculated(ref builder, count, true);
				for (int index = 0; index < calculated; index++)
				{
					for (int end = visitor.segments.GetNextSpan(cursor.Row - builder.EvalDepth, ref index, calculated); index < end; index = index + 1)
					{
						if (!visitor.range.Matches(ref builder, this.cells.values[cursor.Offset + index].GetValue()))
						{
							visitor.segments.ExtendRun(cursor.Row + index - builder.EvalDepth);
						}
					}
				}
				int rest = calculated;
				while (rest < count)
				{
					for (int end = visitor.segments.GetNextSpan(cursor.Row - builder.EvalDepth, ref rest, count); rest < end; rest = rest + 1)
					{
						if (!this.cells.values[cursor.Offset + rest].Matches(ref builder, this.context, ref visitor.range))
						{
							visitor.segments.ExtendRun(cursor.Row + rest - builder.EvalDepth);
						}
					}
				}
				break;
			}
			case Calculation2.BlockKind.Shared:
			{
				int index = 0;
				while (index < count)
				{
					for (int end = visitor.segments.GetNextSpan(cursor.Row - builder.EvalDepth, ref index, count); index < end; index = index + 1)
					{
						if (!this.GetSharedValues()[this.ints.values[cursor.Offset + index]].Matches(this.GetOwner(), ref builder, ref visitor.range))
						{
							visitor.segments.ExtendRun(cursor.Row + index - builder.EvalDepth);
						}
					}
				}
				break;
			}
			case Calculation2.BlockKind.Code:
			{
				int index = 0;
				while (index < count)
				{
					for (int end = visitor.segments.GetNextSpan(cursor.Row - builder.EvalDepth, ref index, count); index < end; index = index + 1)
					{
						if (!Calculation2.MatchesCode(ref builder, ref visitor.range, this.ints.values[cursor.Offset + index]))
						{
							visitor.segments.ExtendRun(cursor.Row + index - builder.EvalDepth);
						}
					}
				}
				break;
			}
			// An Empty run that fails the criteria is recorded whole with AddRun. One that matches
			// clears flag, since later gaps would need no recording.
			case Calculation2.BlockKind.Empty:
			{
				if (!visitor.range.MatchesEmpty)
				{
					visitor.segments.AddRun(cursor.Row - builder.EvalDepth, count);
				}
				else
				{
					flag = false;
				}
				break;
			}
			}
			cursor.Row = cursor.Row + count;
			if (cursor.Row > builder.RecursionLevel)
			{
				break;
			}
		}
		visitor.segments.FlushSegment(visitor.index);
	}
	/// <summary>
	/// Adds the values of the rows still selected in visitor.segments to builder.RangeState.
	/// GetSpanBounds first narrows first..last, which start as 0..RecursionLevel - EvalDepth, and
	/// the walk stops at once when nothing remains.
	/// </summary>
	internal void SumMatches(ref CalculationEngine.EvalState builder, ref CalculationEngine.RangeCursor visitor)
	{
		int first = 0;
		int last = builder.RecursionLevel - builder.EvalDepth;
		visitor.segments.GetSpanBounds(visitor.index, ref first, ref last);
		if (first > last)
		{
			return;
		}
		first += builder.EvalDepth;
		last += builder.EvalDepth;
		Calculation2.Cursor2 cursor;
		int count = this.BeginRun(out cursor, first, last);
		while (count != 0)
		{
			switch (cursor.Kind)
			{
			case Calculation2.BlockKind.Number:
			{
				int index = 0;
				while (index < count)
				{
					int end = visitor.segments.GetNextSpan(cursor.Row - builder.EvalDepth, ref index, count);
					if (index < end)
					{
						// position grows by the number of values added in bulk, here the whole
						// span end - index.
						visitor.position += end - index;
						builder.RangeState.AddRange(this.doubles.values, cursor.Offset + index, end - index);
						index = end;
					}
				}
				break;
			}
			case Calculation2.BlockKind.Cell:
			{
				int index = 0;
				while (index < count)
				{
					int end = visitor.segments.GetNextSpan(cursor.Row - builder.EvalDepth, ref index, count);
					if (index < end)
					{
						// The builder's cursor is moved to the span start so CountCalculated
						// counts calculated cells from there. Uncalculated cells after them are
						// handed to Visit one by one.
						builder.CursorInfo = cursor;
						builder.CursorInfo.Advance(index);
						int calculated = this.CountCalculated(ref builder, end - index, true);
						if (calculated != 0)
						{
							visitor.position += calculated;
							builder.RangeState.AddRange(this.cells.values, builder.CursorInfo.Offset, calculated);
							index += calculated;
						}
						while (index < end)
						{
							this.cells.values[cursor.Offset + index++].Visit(ref builder, ref visitor);
						}
					}
				}
				break;
			}
			case Calculation2.BlockKind.Code:
			{
				int index = 0;
				while (index < count)
				{
					int end = visitor.segments.GetNextSpan(cursor.Row - builder.EvalDepth, ref index, count);
					while (index < end)
					{
						int code = this.ints.values[cursor.Offset + index];
						if (!Calculation2.IsBooleanCode(code))
						{
							builder.SetError(Calculation2.ToError(code));
							// Setting index to count ends both loops, so only the first
							// non-boolean code in the span sets an error. Boolean codes are
							// skipped.
							index = count;
							break;
						}
						index++;
					}
				}
				break;
			}
			}
			cursor.Row += count;
			if (cursor.Row > last)
			{
				break;
			}
			count = this.ContinueRun(ref cursor, last);
		}
	}
	/// <summary>
	/// Walks EvalDepth..RecursionLevel, testing each value against filter.criteria. When isLower
	/// and rightOperand are both set, matching rows go to TestRange. Otherwise, a match that also
	/// passes Evaluate is added to RangeState or reported as an error.
	/// </summary>
	internal void ᜀ(ref CalculationEngine.EvalState builder, ref CalculationEngine.RangeVisitor filter)
	{
		Calculation2.Cursor2 cursor;
		bool flag = true;
		int count;
		for (count = this.BeginBoundedRun(out cursor, builder.EvalDepth, builder.RecursionLevel); count != 0; count = flag ? this.ContinueBoundedRun(ref cursor, builder.RecursionLevel) : this.ContinueRun(ref cursor, builder.RecursionLevel))
		{
			switch (cursor.Kind)
			{
			case Calculation2.BlockKind.Number:
			{
				if (filter.isLower && filter.rightOperand != null)
				{
					for (int i = 0; i < count; i++)
					{
						if (filter.criteria.Matches(ref builder, this.doubles.values[cursor.Offset + i]))
						{
							filter.TestRange(ref builder, cursor.Row + i - builder.EvalDepth);
						}
					}
				}
				else
				{
					for (int i = 0; i < count; i++)
					{
						if (filter.criteria.Matches(ref builder, this.doubles.values[cursor.Offset + i]) && filter.Evaluate(ref builder, cursor.Row + i - builder.EvalDepth))
						{
							builder.RangeState.Add(this.doubles.values[cursor.Offset + i]);
						}
					}
				}
				break;
			}
			case Calculation2.BlockKind.Cell:
			{
				builder.CursorInfo = cursor;
				int calculated = this.CountCalculated(ref builder, count, true);
				if (filter.isLower && filter.rightOperand != null)
				{
					for (int i = 0; i < calculated; i++)
					{
						if (filter.criteria.Matches(ref builder, this.cells.values[cursor.Offset + i].GetValue()))
						{
							filter.TestRange(ref builder, cursor.Row + i - builder.EvalDepth);
						}
					}
					for (int i = calculated; i < count; i++)
					{
						if (this.cells.values[cursor.Offset + i].Matches(ref builder, this.context, ref filter.criteria))
						{
							filter.TestRange(ref builder, cursor.Row + i - builder.EvalDepth);
						}
					}
				}
				else
				{
					for (int i = 0; i < calculated; i++)
					{
						if (filter.criteria.Matches(ref builder, this.cells.values[cursor.Offset + i].GetValue()) && filter.Evaluate(ref builder, cursor.Row + i - builder.EvalDepth))
						{
							builder.RangeState.Add(this.cells.values[cursor.Offset + i].GetValue());
						}
					}
					for (int i = calculated; i < count; i++)
					{
						if (this.cells.values[cursor.Offset + i].Matches(ref builder, this.context, ref filter.criteria) && filter.Evaluate(ref builder, cursor.Row + i - builder.EvalDepth))
						{
							this.cells.values[cursor.Offset + i].Push(ref builder);
						}
					}
				}
				break;
			}
			case Calculation2.BlockKind.Shared:
			{
				// Shared rows are looked at only when neither isUpper nor isLower is set, or when
				// rightOperand exists. In the second loop, the result of Evaluate is not used.
				if ((!filter.isUpper && !filter.isLower) || filter.rightOperand != null)
				{
					if (filter.isLower)
					{
						for (int i = 0; i < count; i++)
						{
							if (this.GetSharedValues()[this.ints.values[cursor.Offset + i]].Matches(this.GetOwner(), ref builder, ref filter.criteria))
							{
								filter.TestRange(ref builder, cursor.Row + i - builder.EvalDepth);
							}
						}
					}
					else
					{
						for (int i = 0; i < count; i++)
						{
							if (this.GetSharedValues()[this.ints.values[cursor.Offset + i]].Matches(this.GetOwner(), ref builder, ref filter.criteria))
							{
								filter.Evaluate(ref builder, cursor.Row + i - builder.EvalDepth);
							}
						}
					}
				}
				break;
			}
			case Calculation2.BlockKind.Code:
			{
				// Without isLower, a matching code that passes Evaluate only reports its error,
				// and booleans add nothing. With isLower, boolean codes go to TestRange if
				// leftOperand is set, and error codes if rightOperand is set.
				if (!filter.isLower)
				{
					for (int i = 0; i < count; i++)
					{
						int code = this.ints.values[cursor.Offset + i];
						if (Calculation2.MatchesCode(ref builder, ref filter.criteria, code) && filter.Evaluate(ref builder, cursor.Row + i - builder.EvalDepth))
						{
							Calculation2.ReportError(ref builder, code);
						}
					}
				}
				else
				{
					for (int i = 0; i < count; i++)
					{
						int code = this.ints.values[cursor.Offset + i];
						if (Calculation2.MatchesCode(ref builder, ref filter.criteria, code))
						{
							if (Calculation2.IsBooleanCode(code))
							{
								if (filter.leftOperand != null)
								{
									filter.TestRange(ref builder, cursor.Row + i - builder.EvalDepth);
								}
							}
							else if (filter.rightOperand != null)
							{
								filter.TestRange(ref builder, cursor.Row + i - builder.EvalDepth);
							}
							else if (filter.Evaluate(ref builder, cursor.Row + i - builder.EvalDepth))
							{
								Calculation2.ReportError(ref builder, code);
							}
						}
					}
				}
				break;
			}
			// Gaps that fail the criteria clear flag, so later gaps are no longer produced.
			// Matching gaps are passed row by row to TestRange, or handed to FillRange as one
			// block.
			case Calculation2.BlockKind.Empty:
			{
				if (!filter.criteria.MatchesEmpty)
				{
					flag = false;
				}
				else if (filter.isLower)
				{
					for (int i = 0; i < count; i++)
					{
						filter.TestRange(ref builder, cursor.Row + i - builder.EvalDepth);
					}
				}
				else
				{
					filter.FillRange(ref builder, cursor.Row - builder.EvalDepth, count);
				}
				break;
			}
			}
			cursor.Row = cursor.Row + count;
			if (cursor.Row > builder.RecursionLevel)
			{
				break;
			}
		}
	}
	/// <summary>
	/// Adds the single value at the cursor to RangeState. Number values are added directly, Cell
	/// values resolve themselves, and Code entries only set an error. Shared and Empty add nothing.
	/// </summary>
	internal void Resolve(ref CalculationEngine.EvalState builder)
	{
		switch (this.LocateCursor(ref builder.CursorInfo))
		{
		default:
			return;
		case Calculation2.BlockKind.Number:
			builder.RangeState.Add(this.doubles.values[builder.CursorInfo.Offset]);
			return;
		case Calculation2.BlockKind.Cell:
			this.cells.values[builder.CursorInfo.Offset].Resolve(ref builder);
			return;
		case Calculation2.BlockKind.Code:
			break;
		case Calculation2.BlockKind.Shared:
			return;
		}
		Calculation2.ReportError(ref builder, this.ints.values[builder.CursorInfo.Offset]);
	}
	/// <summary>
	/// Like Resolve, but reports whether a value was produced: true for Number, the cell's own
	/// answer for Cell, and false for Code, Shared and Empty.
	/// </summary>
	internal bool TryResolve(ref CalculationEngine.EvalState builder)
	{
		switch (this.LocateCursor(ref builder.CursorInfo))
		{
		case Calculation2.BlockKind.Number:
			builder.RangeState.Add(this.doubles.values[builder.CursorInfo.Offset]);
			return true;
		case Calculation2.BlockKind.Cell:
			return this.cells.values[builder.CursorInfo.Offset].TryResolve(ref builder);
		case Calculation2.BlockKind.Code:
			Calculation2.ReportError(ref builder, this.ints.values[builder.CursorInfo.Offset]);
			break;
		}
		return false;
	}
	/// <summary>
	/// Maps the value at the cursor to a key from Operand.KeyOf. For an error code, the error is
	/// also set on the builder before its key is returned. Empty rows give 0.
	/// </summary>
	internal int ToNumber(ref CalculationEngine.EvalState builder)
	{
		switch (this.LocateCursor(ref builder.CursorInfo))
		{
		case Calculation2.BlockKind.Number:
			return BondFunctions.Operand.KeyOf(ref this.doubles.values[builder.CursorInfo.Offset]);
		case Calculation2.BlockKind.Cell:
			return this.cells.values[builder.CursorInfo.Offset].EvaluateCriteriaDouble(ref builder);
		case Calculation2.BlockKind.Shared:
			return this.GetSharedValues()[this.ints.values[builder.CursorInfo.Offset]].EvaluateCriteriaDouble(ref builder);
		case Calculation2.BlockKind.Code:
		{
			int code = this.ints.values[builder.CursorInfo.Offset];
			if (Calculation2.IsBooleanCode(code))
			{
				return BondFunctions.Operand.KeyOf(Calculation2.ToBoolean(code));
			}
			ValueError valueError = Calculation2.ToError(code);
			builder.SetError(valueError);
			return BondFunctions.Operand.KeyOf(valueError);
		}
		default:
			return 0;
		}
	}
	/// <summary>
	/// Compares the value at the cursor with a boolean. Number rows return -2. Empty rows count as
	/// false: 0 against false, -1 against true.
	/// </summary>
	internal int CompareTo(ref CalculationEngine.EvalState builder, bool value)
	{
		switch (this.LocateCursor(ref builder.CursorInfo))
		{
		case Calculation2.BlockKind.Number:
			return -2;
		case Calculation2.BlockKind.Cell:
			return this.cells.values[builder.CursorInfo.Offset].CompareTo(ref builder, value);
		case Calculation2.BlockKind.Shared:
			return this.GetSharedValues()[this.ints.values[builder.CursorInfo.Offset]].CompareTo(ref builder, value);
		case Calculation2.BlockKind.Code:
		{
			int code = this.ints.values[builder.CursorInfo.Offset];
			if (Calculation2.IsBooleanCode(code))
			{
				// The difference of the two booleans as 0/1. A stored true against false gives 1,
				// and a stored false against true gives -1.
				return (Calculation2.ToBoolean(code) ? 1 : 0) - (value ? 1 : 0);
			}
			builder.SetError(Calculation2.ToError(code));
			return 1;
		}
		default:
			if (!value)
			{
				return 0;
			}
			return -1;
		}
	}
	/// <summary>
	/// Compares the value at the cursor with a double. Boolean codes return 2, and error codes
	/// return 3 after setting the error.
	/// </summary>
	internal int CompareDouble(ref CalculationEngine.EvalState builder, ref double value)
	{
		switch (this.LocateCursor(ref builder.CursorInfo))
		{
		case Calculation2.BlockKind.Number:
			return global::DoubleBits.Compare(ref this.doubles.values[builder.CursorInfo.Offset], ref value);
		case Calculation2.BlockKind.Cell:
			return this.cells.values[builder.CursorInfo.Offset].CompareDouble(ref builder, ref value);
		case Calculation2.BlockKind.Shared:
			return this.GetSharedValues()[this.ints.values[builder.CursorInfo.Offset]].CompareDouble(ref builder, ref value);
		case Calculation2.BlockKind.Code:
		{
			int code = this.ints.values[builder.CursorInfo.Offset];
			if (Calculation2.IsBooleanCode(code))
			{
				return 2;
			}
			builder.SetError(Calculation2.ToError(code));
			return 3;
		}
		default:
			// Empty rows count as 0.0. For example, value 5 gives -1, value -2 gives 1, and 0 or
			// NaN gives 0, because both tests are false for NaN.
			if (0.0 < value)
			{
				return -1;
			}
			if (0.0 > value)
			{
				return 1;
			}
			return 0;
		}
	}
}
