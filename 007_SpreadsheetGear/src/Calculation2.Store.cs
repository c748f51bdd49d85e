using System;

using SpreadsheetGear;

/// <summary>
/// Where a column store's classes meet the engine: its base has no members of its own.
/// </summary>
internal abstract class StoreBase : ObjectBase
{
}

/// <summary>
/// The cells of one column of a sheet, kept as segments: runs of rows of one kind (numbers, formula
/// cells, codes for booleans and errors, shared texts). Each kind keeps its values in its own
/// chunk; a segment points at its first value there, so the values of a run lie side by side.
/// Segment 0 is an empty sentinel before row 0, so every row has a segment at or before it.
/// </summary>
internal partial class Calculation2
{
	/// <summary>The kind of a run of cells (the other names are those the file readers use).</summary>
	internal enum BlockKind : byte
	{
		Empty,
		Number,
		Shared,
		Code,
		Cell,
		FrameKind = Empty,
		Text = Shared,
		Formula = Cell,
		ᜀ = Number,
		ᜁ = Cell,
		ᜂ = Shared,
		ᜃ = Code,
		ᜄ = Empty
	}

	/// <summary>Values of one kind: the array and how much of it is handed out.</summary>
	internal interface IChunk<T>
	{
		T[] Items();
		int Take(int count);
		bool IsEmpty();
	}

	internal struct Chunk<T> : IChunk<T>
	{
		internal T[] values;
		internal int used;

		public T[] Items()
		{
			return this.values;
		}

		/// <summary>Hands out count new values at the end and returns the first one's offset.</summary>
		public int Take(int count)
		{
			int offset = this.used;
			if (this.values == null || this.used + count > this.values.Length)
			{
				int size = Math.Max(Math.Max(4, this.used + count), this.used * 3 / 2);
				Array.Resize<T>(ref this.values, size);
			}
			this.used += count;
			return offset;
		}

		public bool IsEmpty()
		{
			return this.used == 0;
		}
	}

	/// <summary>The formula cells of a column.</summary>
	internal struct Chunk : IChunk<Worksheet2.ValueSink>
	{
		internal Worksheet2.ValueSink[] values;
		internal int used;

		public Worksheet2.ValueSink[] Items()
		{
			return this.values;
		}

		public int Take(int count)
		{
			int offset = this.used;
			if (this.values == null || this.used + count > this.values.Length)
			{
				int size = Math.Max(Math.Max(4, this.used + count), this.used * 3 / 2);
				Array.Resize<Worksheet2.ValueSink>(ref this.values, size);
			}
			this.used += count;
			return offset;
		}

		public bool IsEmpty()
		{
			return this.used == 0;
		}
	}

	/// <summary>A run of rows of one kind.</summary>
	internal partial struct Segment
	{
		internal int FirstRow;
		internal int Count;
		internal BlockKind Kind;
		internal int Offset;

		internal int LastRow()
		{
			return this.FirstRow + this.Count - 1;
		}

		/// <summary>Points cursor (at its row) into this run, or marks it Empty when the row lies past the run.</summary>
		internal BlockKind Locate(ref Cursor2 cursor)
		{
			if (cursor.Row >= this.FirstRow && cursor.Row <= this.LastRow())
			{
				cursor.Kind = this.Kind;
				cursor.Offset = this.Offset + cursor.Row - this.FirstRow;
				return this.Kind;
			}
			cursor.Kind = BlockKind.Empty;
			return BlockKind.Empty;
		}

		/// <summary>Moves cursor to the start of this run; the count of its rows up to endRow, 0 past it.</summary>
		internal int Enter(ref Cursor2 cursor, int endRow)
		{
			if (this.FirstRow > endRow)
			{
				return 0;
			}
			cursor.Row = this.FirstRow;
			cursor.Kind = this.Kind;
			cursor.Offset = this.Offset;
			return Math.Min(this.LastRow(), endRow) - this.FirstRow + 1;
		}

		internal int Enter(ref CalculationEngine.EvalState builder)
		{
			return this.Enter(ref builder.CursorInfo, builder.RecursionLevel);
		}

		/// <summary>
		/// Like Enter, but the rows between the cursor and this run come first, as one Empty run
		/// (the cursor then stays on the segment before).
		/// </summary>
		internal int EnterBounded(ref Cursor2 cursor, int endRow, int index)
		{
			if (cursor.Row < this.FirstRow)
			{
				cursor.Kind = BlockKind.Empty;
				return Math.Min(endRow, this.FirstRow - 1) - cursor.Row + 1;
			}
			cursor.SegmentIndex = index;
			cursor.Kind = this.Kind;
			cursor.Offset = this.Offset + cursor.Row - this.FirstRow;
			return Math.Min(this.LastRow(), endRow) - cursor.Row + 1;
		}

		internal int Skip(ref CalculationEngine.EvalState builder, int index)
		{
			return this.EnterBounded(ref builder.CursorInfo, builder.RecursionLevel, index);
		}

		/// <summary>
		/// Adds the numbers of the run that lie in startRow..endRow to result and counts them; true
		/// while the rows go on past the run.
		/// </summary>
		internal bool Search(Calculation2 owner, int startRow, int endRow, ref double result, ref int count)
		{
			int first = Math.Max(startRow, this.FirstRow);
			int last = Math.Min(endRow, this.LastRow());
			for (int row = first; row <= last; row++)
			{
				int offset = this.Offset + row - this.FirstRow;
				if (this.Kind == BlockKind.Number)
				{
					result += owner.doubles.values[offset];
					count++;
				}
				else if (this.Kind == BlockKind.Cell && owner.cells.values[offset].ValueKind() == Worksheet2.CalcResult.Kind1)
				{
					result += owner.cells.values[offset].NumberValue;
					count++;
				}
			}
			return this.LastRow() < endRow;
		}
	}

	/// <summary>The segments of a column, in row order (index 0 is the sentinel).</summary>
	internal sealed partial class SegmentList
	{
		internal Segment[] items;

		internal SegmentList()
		{
			this.items = new Segment[1];
			this.items[0].FirstRow = -1;
		}

		internal Segment[] Items
		{
			get { return this.items; }
		}

		internal int GetNextIndex(int index)
		{
			return index + 1;
		}

		internal void Insert(int index, Segment segment)
		{
			Segment[] grown = new Segment[this.items.Length + 1];
			Array.Copy(this.items, 0, grown, 0, index);
			grown[index] = segment;
			Array.Copy(this.items, index, grown, index + 1, this.items.Length - index);
			this.items = grown;
		}

		internal void RemoveAt(int index)
		{
			Segment[] shrunk = new Segment[this.items.Length - 1];
			Array.Copy(this.items, 0, shrunk, 0, index);
			Array.Copy(this.items, index + 1, shrunk, index, shrunk.Length - index);
			this.items = shrunk;
		}
	}

	/// <summary>A position in a column: a row, the segment it was looked up in, and where its value is.</summary>
	internal partial struct Cursor2
	{
		internal int Row;
		internal int SegmentIndex;
		internal BlockKind Kind;
		internal int Offset;

		internal Cursor2(int row, int segmentIndex)
		{
			this.Row = row;
			this.SegmentIndex = segmentIndex;
			this.Kind = BlockKind.Empty;
			this.Offset = 0;
		}

		/// <summary>Moves count rows on within the same run.</summary>
		internal void Advance(int count)
		{
			this.Row += count;
			this.Offset += count;
		}

		internal void CopyFrom(ref Cursor2 other)
		{
			this = other;
		}
	}

	internal readonly WorksheetBase SheetBase;
	internal readonly Worksheet2 context;
	internal int contextId;
	internal SegmentList segments;
	internal Chunk<double> doubles;
	internal Chunk<int> ints;
	internal Chunk cells;

	internal Calculation2(WorksheetBase sheet, int column)
	{
		this.SheetBase = sheet;
		this.context = sheet as Worksheet2;
		this.contextId = column;
		this.segments = new SegmentList();
	}

	internal int Column
	{
		get { return this.contextId; }
	}

	internal Worksheet2 Worksheet
	{
		get { return this.context; }
	}

	internal SegmentList Blocks
	{
		get { return this.segments; }
	}

	internal CalcEngine GetWorkbook()
	{
		return this.SheetBase.Workbook;
	}

	internal CalcEngine GetBuildInfo()
	{
		return this.SheetBase.Workbook;
	}

	internal CalcEngine GetOwner()
	{
		return this.SheetBase.Workbook;
	}

	/// <summary>The last segment that starts at or before row (0, the sentinel, when none does).</summary>
	internal int FindSegment(int row)
	{
		Segment[] items = this.segments.items;
		int low = 0;
		int high = items.Length - 1;
		while (low < high)
		{
			int middle = (low + high + 1) >> 1;
			if (items[middle].FirstRow <= row)
			{
				low = middle;
			}
			else
			{
				high = middle - 1;
			}
		}
		return low;
	}

	/// <summary>Looks up the cursor's row: its segment, kind and value offset (Empty in a gap).</summary>
	internal BlockKind LocateCursor(ref Cursor2 cursor)
	{
		cursor.SegmentIndex = this.FindSegment(cursor.Row);
		return this.segments.items[cursor.SegmentIndex].Locate(ref cursor);
	}

	/// <summary>The offset of the formula cell at row in cells, or -1 when the row holds none.</summary>
	internal int CellOffset(int row)
	{
		Cursor2 cursor = new Cursor2(row, 0);
		if (this.LocateCursor(ref cursor) == BlockKind.Cell)
		{
			return cursor.Offset;
		}
		return -1;
	}

	internal CellCalculation GetCalculation(int row)
	{
		return new CellCalculation(this, row);
	}

	/// <summary>Marks the formula cells of rows first..last to be calculated again.</summary>
	internal void MarkDirty(int first, int last)
	{
		Cursor2 cursor;
		for (int count = this.BeginRun(out cursor, first, last); count != 0; count = this.ContinueRun(ref cursor, last))
		{
			if (cursor.Kind == BlockKind.Cell)
			{
				for (int i = 0; i < count; i++)
				{
					this.cells.values[cursor.Offset + i].SetDirty(true);
				}
			}
			cursor.Row += count;
			if (cursor.Row > last)
			{
				break;
			}
		}
	}

	/// <summary>A call for one formula cell of a column (ForEachCell).</summary>
	internal delegate void FormulaCellVisitor(ref CellCalculation cell);

	/// <summary>Calls visitor for each formula cell of rows first..last, top to bottom.</summary>
	internal void ForEachCell(int first, int last, FormulaCellVisitor visitor)
	{
		Cursor2 cursor;
		for (int count = this.BeginRun(out cursor, first, last); count != 0; count = this.ContinueRun(ref cursor, last))
		{
			if (cursor.Kind == BlockKind.Cell)
			{
				for (int i = 0; i < count; i++)
				{
					CellCalculation cell = new CellCalculation(this, cursor.Row + i);
					visitor(ref cell);
				}
			}
			cursor.Row += count;
			if (cursor.Row > last)
			{
				break;
			}
		}
	}

	/// <summary>The formula cell at row is calculated again; with notify its chain has work.</summary>
	internal void MarkDirty(int row, bool notify)
	{
		this.MarkDirty(row, row);
		if (notify)
		{
			CellCalculation cell = new CellCalculation(this, row);
			if (!cell.IsEmpty() && cell.hek() != null)
			{
				cell.hek().SetFlag(false);
			}
		}
	}

	internal bool HasDirty(int first, int last)
	{
		Cursor2 cursor;
		for (int count = this.BeginRun(out cursor, first, last); count != 0; count = this.ContinueRun(ref cursor, last))
		{
			if (cursor.Kind == BlockKind.Cell)
			{
				for (int i = 0; i < count; i++)
				{
					if (this.cells.values[cursor.Offset + i].IsDirty())
					{
						return true;
					}
				}
			}
			cursor.Row += count;
			if (cursor.Row > last)
			{
				break;
			}
		}
		return false;
	}

	/// <summary>
	/// The number of leading cells of the run at the builder's cursor (count at most) that need
	/// no calculation and hold a number (callers read them as numbers). With calculate, dirty cells
	/// are calculated on the way, so a cell still being calculated (a circular reference) stops it.
	/// </summary>
	internal int CountCalculated(ref CalculationEngine.EvalState builder, int count, bool calculate)
	{
		int offset = builder.CursorInfo.Offset;
		for (int i = 0; i < count; i++)
		{
			if (this.cells.values[offset + i].IsDirty())
			{
				if (!calculate)
				{
					return i;
				}
				this.cells.values[offset + i].EnsureCalculated(ref builder, this, builder.CursorInfo.Row + i);
				if (this.cells.values[offset + i].IsDirty())
				{
					return i;
				}
			}
			if (this.cells.values[offset + i].ValueKind() != Worksheet2.CalcResult.Kind1)
			{
				return i;
			}
		}
		return count;
	}

	/// <summary>
	/// Makes rows startRow..startRow+count-1 a run of kind with fresh values taken from store and
	/// returns the offset of the first. What the rows held before is dropped (formula cells leave
	/// their blocks). notify marks the column's chain as having work.
	/// </summary>
	internal int Allocate<T, C>(ref C store, int startRow, int count, BlockKind kind, bool clear, bool notify) where C : struct, IChunk<T>
	{
		int endRow = startRow + count - 1;
		if (clear)
		{
			this.ClearRange(startRow, endRow);
		}
		int offset = store.Take(count);
		Segment segment = new Segment();
		segment.FirstRow = startRow;
		segment.Count = count;
		segment.Kind = kind;
		segment.Offset = offset;
		this.segments.Insert(this.FindSegment(startRow) + 1, segment);
		if (notify && this.context != null)
		{
			this.context.SetColumnFlag(this.contextId, true);
		}
		return offset;
	}

	/// <summary>Empties rows first..last: segments are cut back, split or removed.</summary>
	internal void ClearRange(int first, int last)
	{
		int index = this.FindSegment(first);
		if (first > this.segments.items[index].LastRow())
		{
			index++;
		}
		while (index < this.segments.items.Length && this.segments.items[index].FirstRow <= last)
		{
			Segment segment = this.segments.items[index];
			int from = Math.Max(first, segment.FirstRow);
			int to = Math.Min(last, segment.LastRow());
			if (segment.Kind == BlockKind.Cell)
			{
				this.ReleaseCells(segment.Offset + from - segment.FirstRow, from, to - from + 1);
			}
			if (from == segment.FirstRow && to == segment.LastRow())
			{
				this.segments.RemoveAt(index);
				continue;
			}
			if (from == segment.FirstRow)
			{
				this.segments.items[index].FirstRow = to + 1;
				this.segments.items[index].Offset += to + 1 - segment.FirstRow;
				this.segments.items[index].Count = segment.LastRow() - to;
			}
			else if (to == segment.LastRow())
			{
				this.segments.items[index].Count = from - segment.FirstRow;
			}
			else
			{
				this.segments.items[index].Count = from - segment.FirstRow;
				Segment tail = segment;
				tail.FirstRow = to + 1;
				tail.Offset = segment.Offset + to + 1 - segment.FirstRow;
				tail.Count = segment.LastRow() - to;
				this.segments.Insert(index + 1, tail);
			}
			index++;
		}
	}

	/// <summary>The formula cells of rows row.. (count of them) leave their blocks.</summary>
	private void ReleaseCells(int offset, int row, int count)
	{
		CalcEngine book = this.GetWorkbook();
		for (int i = 0; i < count; i++)
		{
			int block = this.cells.values[offset + i].Index2();
			book.GetCellBlocks()[block].RemoveRow(block, row + i);
		}
	}

	/// <summary>What a cell holds as its column keeps it, to be put in a cell or back (a data table's what-if values).</summary>
	internal struct HeldCell
	{
		internal BlockKind Kind;
		internal double Number;
		internal int Code;
	}

	/// <summary>The number, code, shared text or emptiness at row; false for a formula cell.</summary>
	internal bool HoldCell(int row, out HeldCell held)
	{
		Cursor2 cursor = new Cursor2(row, 0);
		held = default(HeldCell);
		held.Kind = this.LocateCursor(ref cursor);
		switch (held.Kind)
		{
		case BlockKind.Number:
			held.Number = this.doubles.values[cursor.Offset];
			return true;
		case BlockKind.Code:
		case BlockKind.Shared:
			held.Code = this.ints.values[cursor.Offset];
			return true;
		case BlockKind.Empty:
			return true;
		}
		return false;
	}

	/// <summary>Row takes what held keeps (see HoldCell).</summary>
	internal void PutCell(int row, ref HeldCell held)
	{
		this.ClearRange(row, row);
		switch (held.Kind)
		{
		case BlockKind.Number:
			// The store may grow as it is allocated, so the array is read afterwards.
			int number = this.Allocate<double, Chunk<double>>(ref this.doubles, row, 1, BlockKind.Number, false, true);
			this.doubles.values[number] = held.Number;
			break;
		case BlockKind.Code:
		case BlockKind.Shared:
			int code = this.Allocate<int, Chunk<int>>(ref this.ints, row, 1, held.Kind, false, true);
			this.ints.values[code] = held.Code;
			break;
		}
	}

	#region codes of booleans and errors
	/// <summary>
	/// A code run holds booleans and errors as ints: 0 and 1 are FALSE and TRUE, an error is its
	/// ValueError number plus 2.
	/// </summary>
	internal static bool IsBooleanCode(int code)
	{
		return code < 2;
	}

	internal static bool ToBoolean(int code)
	{
		return code == 1;
	}

	internal static ValueError ToError(int code)
	{
		return (ValueError)(code - 2);
	}

	internal static int ToCode(ValueError error)
	{
		return (int)error + 2;
	}

	/// <summary>A code cell read among a range's values: booleans in a range are skipped, an error is recorded.</summary>
	internal static void ReadCode(ref CalculationEngine.EvalState builder, int code)
	{
		if (!Calculation2.IsBooleanCode(code))
		{
			builder.SetError(Calculation2.ToError(code));
		}
	}

	internal static bool MatchesCode(ref CalculationEngine.EvalState builder, ref CalculationEngine.CriteriaMatcher filter, int code)
	{
		if (Calculation2.IsBooleanCode(code))
		{
			return filter.MatchesBoolean(ref builder, Calculation2.ToBoolean(code));
		}
		return filter.MatchesError(ref builder, Calculation2.ToError(code));
	}
	#endregion
}

internal partial class Calculation2
{
	/// <summary>The texts the column's Shared runs point at (the workbook's text table, by index).</summary>
	internal CharBuffer[] GetSharedValues()
	{
		return this.SheetBase.Recorder.Texts();
	}

	/// <summary>What the column's formula cells are calculated through: the column itself and the workbook set's blocks.</summary>
	internal Calculation2 GetNodeStore()
	{
		return this;
	}

	/// <summary>
	/// Hands the values of rows EvalDepth..RecursionLevel to the function collecting them
	/// (state.FormulaResult.CurrentFunction, through its Push methods), as Operand.AccumulateValues
	/// hands an array: numbers always, an error ends with the error; when the function takes text
	/// (not IsNumericOnly) a truth value as 1 or 0 and text as 0; empty cells never. Formula cells
	/// are calculated first when dirty.
	/// </summary>
	internal void PushValues(ref CalculationEngine.EvalState state)
	{
		BondFunctions.Expression owner = state.FormulaResult.CurrentFunction;
		if (owner == null)
		{
			return;
		}
		bool withText = !state.FormulaResult.IsNumericOnly();
		int last = state.RecursionLevel;
		Cursor2 cursor;
		for (int count = this.BeginRun(out cursor, state.EvalDepth, last); count != 0 && !state.HasError(); count = this.ContinueRun(ref cursor, last))
		{
			switch (cursor.Kind)
			{
			case BlockKind.Number:
				owner.PushNumberArray(ref state, this.doubles.values, cursor.Offset, count);
				break;
			case BlockKind.Shared:
				for (int i = 0; i < count && withText; i++)
				{
					owner.PushNumber(ref state, 0.0);
				}
				break;
			case BlockKind.Code:
				for (int i = 0; i < count; i++)
				{
					int code = this.ints.values[cursor.Offset + i];
					if (!IsBooleanCode(code))
					{
						state.SetError(ToError(code));
						return;
					}
					if (withText)
					{
						owner.PushNumber(ref state, ToBoolean(code) ? 1.0 : 0.0);
					}
				}
				break;
			case BlockKind.Cell:
				for (int i = 0; i < count; i++)
				{
					this.cells.values[cursor.Offset + i].EnsureCalculated(ref state, this, cursor.Row + i);
					Worksheet2.ValueSink cell = this.cells.values[cursor.Offset + i];
					switch (cell.ValueKind())
					{
					case Worksheet2.CalcResult.Kind1:
						owner.PushNumber(ref state, cell.NumberValue);
						break;
					case Worksheet2.CalcResult.Kind4:
						state.SetError(cell.ErrorCode());
						return;
					case Worksheet2.CalcResult.Kind3:
						if (withText)
						{
							owner.PushNumber(ref state, cell.IsTrue() ? 1.0 : 0.0);
						}
						break;
					case Worksheet2.CalcResult.Kind2:
					case Worksheet2.CalcResult.Kind5:
						if (withText)
						{
							owner.PushNumber(ref state, 0.0);
						}
						break;
					}
				}
				break;
			}
			cursor.Row += count;
			if (cursor.Row > last)
			{
				break;
			}
		}
	}

	/// <summary>Adds the numbers of rows EvalDepth..RecursionLevel to the state's running sum.</summary>
	internal void AccumulateRange(ref CalculationEngine.EvalState builder)
	{
		this.CopyValues(ref builder);
	}

	internal CellNode[] GetNodes()
	{
		return this.GetWorkbook().GetCellBlocks();
	}
}
