using System;
using System.Collections.Generic;

using SpreadsheetGear;

/// <summary>
/// The write side of a column store and the sheet's calls on it: cells are set, read as copies,
/// cleared, moved and copied; rows are inserted and deleted; the extent of the column is kept.
/// Text cells hold the index of their entry in the workbook's text table (ValueRecorder); a
/// formula cell holds its result and the block of its formula (see CellNode).
/// </summary>
internal partial class Calculation2
{
	/// <summary>
	/// A copy of one cell of a column store, taken to move the cell (sort, paste) or to put it back
	/// later (a queued change). fft tells which field holds the cell: ffq for a number, ffs for the
	/// text table entry of a text, the code for a code cell, ffr (the result) and formula for a
	/// formula cell; an empty cell holds none.
	/// </summary>
	internal partial struct CellFormula
	{
		internal BlockKind fft;
		internal double ffq;
		internal int ffs;
		internal int code;
		internal Worksheet2.ValueSink ffr;
		internal BondFunctions.Expression formula;

		internal int ᜀ()
		{
			return code;
		}

		internal bool HasFormula()
		{
			return fft == BlockKind.Formula;
		}

		/// <summary>
		/// The formula of a formula cell (taken when the cell was read; its block may be gone).
		/// </summary>
		internal BondFunctions.Expression GetExpression(CellNode[] blocks)
		{
			return formula != null ? formula : blocks[ffr.Index2()].GetExpression();
		}

		internal BondFunctions.Expression ᜀ(CellNode[] blocks)
		{
			return GetExpression(blocks);
		}

		internal double GetNumber()
		{
			if (fft == BlockKind.Formula)
			{
				return ffr.GetValue();
			}
			return fft == BlockKind.Number ? ffq : 0d;
		}

		internal void SetNumber(double value)
		{
			fft = BlockKind.Number;
			ffq = value;
		}

		internal void SetError(ValueError error)
		{
			fft = BlockKind.Code;
			code = ToCode(error);
		}

		/// <summary>The kind of the value the cell holds (a formula cell's by its result).</summary>
		internal Worksheet2.CalcResult GetResultKind()
		{
			switch (fft)
			{
			case BlockKind.Number:
				return Worksheet2.CalcResult.Number;
			case BlockKind.Shared:
				return Worksheet2.CalcResult.Text;
			case BlockKind.Code:
				return IsBooleanCode(code) ? Worksheet2.CalcResult.Logical : Worksheet2.CalcResult.Error;
			case BlockKind.Formula:
				return ffr.ValueKind();
			}
			return Worksheet2.CalcResult.Empty;
		}

		/// <summary>
		/// The cell as a constant formula (paste with an operation): its number, text, truth value
		/// or error; a formula cell by its result.
		/// </summary>
		internal BondFunctions.Expression ToExpression(Calculation2 context, EvaluationContext book)
		{
			CalculationEngine engine = context.GetWorkbook().calcEngine;
			switch (GetResultKind())
			{
			case Worksheet2.CalcResult.Number:
				return engine.GetNumberNode(GetNumber());
			case Worksheet2.CalcResult.Logical:
				return engine.CreateBoolNode(fft == BlockKind.Code ? ToBoolean(code) : ffr.GetBoolean());
			case Worksheet2.CalcResult.Error:
				return engine.CreateErrorNode(fft == BlockKind.Code ? ToError(code) : ffr.ReadError());
			case Worksheet2.CalcResult.Text:
				CharBuffer text = new CharBuffer(fft == BlockKind.Shared ? context.TextAt(ffs) : Worksheet2.ValueSink.SheetTexts(context.context)[ffr.TextSlot()].ToString());
				return engine.CreateEmptyOrValueNode(ref text, book);
			}
			return engine.EmptyExpression;
		}

		/// <summary>
		/// Writes the cell at destRow of dest. A formula goes as a formula when formulas is set
		/// (moved by shifter from fromRow of from, when given), else as its result. True when a
		/// formula was written.
		/// </summary>
		internal bool CopyTo(Calculation2 from, int fromRow, Calculation2 dest, int destRow, bool formulas, BondFunctions.RangeShiftVisitor shifter, bool notify, bool copyFormats)
		{
			CellFormula cell = this;
			if (cell.fft == BlockKind.Formula)
			{
				if (!formulas)
				{
					cell.ToResult(from, dest);
				}
				else if (shifter != null && fromRow >= 0)
				{
					bool relative;
					ItemState mode = Worksheet2.ValueSink.GetBooleanResult(cell.formula, out relative);
					cell.formula = shifter.Rebase(cell.formula, fromRow, from.contextId, destRow, dest.contextId, mode, dest.context, relative);
				}
			}
			else if (cell.fft == BlockKind.Shared && from.SheetBase.Recorder != dest.SheetBase.Recorder)
			{
				// Another workbook's text table: the text is entered in the target's.
				CharBuffer text = new CharBuffer(from.TextAt(cell.ffs));
				cell.ffs = dest.SheetBase.Recorder.AddString(ref text);
			}
			dest.ᜀ(destRow, ref cell, false, false, notify);
			return cell.fft == BlockKind.Formula;
		}

		/// <summary>A formula cell of source becomes the constant it last calculated (a text in target's text table).</summary>
		internal void ToResult(Calculation2 source, Calculation2 target)
		{
			switch (ffr.ValueKind())
			{
			case Worksheet2.CalcResult.Number:
				SetNumber(ffr.NumberValue);
				break;
			case Worksheet2.CalcResult.Logical:
				fft = BlockKind.Code;
				code = ffr.GetBoolean() ? 1 : 0;
				break;
			case Worksheet2.CalcResult.Error:
				SetError(ffr.ReadError());
				break;
			case Worksheet2.CalcResult.Text:
			case Worksheet2.CalcResult.EmptyText:
				CharBuffer text = ffr.ValueKind() == Worksheet2.CalcResult.Text ? new CharBuffer(ref Worksheet2.ValueSink.SheetTexts(source.context)[ffr.TextSlot()]) : new CharBuffer(0);
				fft = BlockKind.Shared;
				ffs = target.SheetBase.Recorder.AddString(ref text);
				break;
			default:
				fft = BlockKind.Empty;
				break;
			}
			formula = null;
		}
	}

	/// <summary>
	/// A text cell's entry in the text table it is recorded in.
	/// </summary>
	internal struct CellValueRef
	{
		private ValueRecorder recorder;
		private int index;

		internal void Set(ValueRecorder recorder, int index)
		{
			this.recorder = recorder;
			this.index = index;
		}

		internal ValueRecorder GetRecorder()
		{
			return recorder;
		}

		internal int GetIndex()
		{
			return index;
		}

		internal Worksheet2.TextSegment[] GetSegments()
		{
			return recorder.Entries();
		}

		/// <summary>
		/// The length of the text.
		/// </summary>
		internal int GetLength()
		{
			return recorder.Entries()[index].Length();
		}
	}

	/// <summary>What kind of entry a row of a column holds (see CellPosition).</summary>
	internal enum EntryKind
	{
		Empty,
		Value,
		Formula,
		Error
	}

	/// <summary>A row of a column as the layout code measures it: the row (hdj), its run (hdl) and what it holds.</summary>
	internal struct CellPosition
	{
		internal int hdj;
		internal int hdl;
		internal EntryKind Kind;

		internal void Load(Calculation2 column, int row)
		{
			hdj = row;
			hdl = column.FindSegment(row);
			Segment run = column.segments.items[hdl];
			if (row < run.FirstRow || row > run.LastRow())
			{
				Kind = EntryKind.Empty;
				return;
			}
			int offset = run.Offset + row - run.FirstRow;
			switch (run.Kind)
			{
			case BlockKind.Cell:
				Kind = EntryKind.Formula;
				break;
			case BlockKind.Code:
				Kind = IsBooleanCode(column.ints.values[offset]) ? EntryKind.Value : EntryKind.Error;
				break;
			default:
				Kind = EntryKind.Value;
				break;
			}
		}
	}

	internal partial struct Segment
	{
		/// <summary>The value at row of the run into sink (see GetValue).</summary>
		internal void ᜀ(Calculation2 store, int row, BondFunctions.NumericResult sink, bool refresh)
		{
			if (refresh && this.Kind == BlockKind.Cell && row >= this.FirstRow && row <= this.LastRow())
			{
				store.cells.values[this.Offset + row - this.FirstRow].EnsureCalculated(store.GetWorkbook(), row);
			}
			if (this.Kind == BlockKind.Shared && row >= this.FirstRow && row <= this.LastRow())
			{
				sink.SetText(store.TextAt(store.ints.values[this.Offset + row - this.FirstRow]));
				return;
			}
			this.GetValue(store, row, sink, refresh);
		}

		/// <summary>The formatting runs of the text at row, null when it has none.</summary>
		internal CharBuffer.NumberSection[] ᜁ(Calculation2 store, int row)
		{
			return store.GetNumberSections(row);
		}
	}

	internal sealed partial class SegmentList
	{
		internal Segment[] ihd
		{
			get { return this.items; }
		}
	}

	/// <summary>One past the last row the column counts as used even without a cell there (see fcw).</summary>
	private int rowExtent;

	#region extent and runs
	/// <summary>One past the last used row: 0 for an empty column.</summary>
	internal int ᜉ()
	{
		Segment[] items = this.segments.items;
		return Math.Max(items[items.Length - 1].LastRow() + 1, this.rowExtent);
	}

	internal int Count()
	{
		return this.ᜉ();
	}

	internal int GetLength()
	{
		return this.ᜉ();
	}

	internal int RowCount()
	{
		return this.ᜉ();
	}

	internal int GetRowLimit()
	{
		return this.ᜉ();
	}

	/// <summary>The column counts rows up to count - 1 as used.</summary>
	internal void fcw(int count)
	{
		if (count > this.rowExtent)
		{
			this.rowExtent = count;
		}
	}

	/// <summary>The first used row.</summary>
	internal int ᜊ()
	{
		Segment[] items = this.segments.items;
		return items.Length > 1 ? items[1].FirstRow : this.ᜉ() - 1;
	}

	/// <summary>The row itself when it holds a cell, else the next row that does (1048576 for none).</summary>
	internal int ᜇ(int row)
	{
		return this.NextBoundary(row);
	}

	internal int NextUsedRow(int row)
	{
		return this.NextBoundary(row);
	}

	/// <summary>The last row of the gap row lies in (row itself when it holds a cell).</summary>
	internal int fct(int row)
	{
		int next = this.NextBoundary(row);
		return next > row ? next - 1 : row;
	}

	/// <summary>The first row of the gap row lies in (row itself when it holds a cell).</summary>
	internal int fcv(int row)
	{
		int index = this.FindSegment(row);
		int last = this.segments.items[index].LastRow();
		if (row <= last)
		{
			return row;
		}
		return index == 0 ? 0 : last + 1;
	}

	internal int FindBlock(int row)
	{
		return this.FindSegment(row);
	}

	internal int FindIndex(int row)
	{
		return this.FindSegment(row);
	}

	internal int IndexOfRow(int row)
	{
		return this.FindSegment(row);
	}

	/// <summary>The kind at row when it lies in run index (from FindBlock), else Empty.</summary>
	internal BlockKind GetKind(int row, int index)
	{
		Segment run = this.segments.items[index];
		return row >= run.FirstRow && row <= run.LastRow() ? run.Kind : BlockKind.Empty;
	}

	internal bool TryGetStyle(int row, out int next)
	{
		return this.TryGetRunEnd(row, out next);
	}

	internal bool ᜁ(int row, out int next)
	{
		return this.TryGetRunEnd(row, out next);
	}
	#endregion

	#region what a row holds
	internal bool HasCell(int row)
	{
		Cursor2 cursor = new Cursor2(row, 0);
		return this.LocateCursor(ref cursor) != BlockKind.Empty;
	}

	internal bool ᜈ(int row)
	{
		return this.HasCell(row);
	}

	internal bool HasValue(int row)
	{
		return this.HasCell(row);
	}

	internal bool HasFormulaResult(int row)
	{
		return this.HasCell(row);
	}

	/// <summary>The cursor on row; whether the row holds a cell.</summary>
	internal bool ᜀ(ref Cursor2 cursor, int row)
	{
		cursor.Row = row;
		return this.LocateCursor(ref cursor) != BlockKind.Empty;
	}

	/// <summary>Whether row holds a formula.</summary>
	internal bool ᜉ(int row)
	{
		return this.CellOffset(row) >= 0;
	}

	/// <summary>Whether any of rows first..last holds a cell.</summary>
	internal bool ᜂ(int first, int last)
	{
		return this.CoversRange(first, last);
	}

	internal bool HasCellsIn(int first, int last)
	{
		return this.CoversRange(first, last);
	}

	internal bool HasCellsInRange(int first, int last)
	{
		return this.CoversRange(first, last);
	}

	internal bool HasCells(int first, int last)
	{
		return this.CoversRange(first, last);
	}

	/// <summary>
	/// Whether rows first..last hold content: with includeAll any cell, else a cell whose value is
	/// neither empty nor empty text. calculate calculates dirty formulas before they are looked at.
	/// </summary>
	internal bool HasContent(bool includeAll, int first, int last, bool calculate)
	{
		if (includeAll)
		{
			return this.CoversRange(first, last);
		}
		Cursor2 cursor;
		for (int count = this.BeginRun(out cursor, first, last); count != 0; count = this.ContinueRun(ref cursor, last))
		{
			for (int i = 0; i < count; i++)
			{
				switch (cursor.Kind)
				{
				case BlockKind.Shared:
					if (this.TextLength(this.ints.values[cursor.Offset + i]) != 0)
					{
						return true;
					}
					break;
				case BlockKind.Cell:
					if (calculate)
					{
						this.cells.values[cursor.Offset + i].EnsureCalculated(this.GetWorkbook(), cursor.Row + i);
					}
					Worksheet2.CalcResult kind = this.cells.values[cursor.Offset + i].ValueKind();
					if (kind != Worksheet2.CalcResult.Empty && kind != Worksheet2.CalcResult.EmptyText)
					{
						return true;
					}
					break;
				default:
					return true;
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
	#endregion

	#region reading cells
	/// <summary>The text of a text table entry.</summary>
	internal string TextAt(int index)
	{
		ValueRecorder recorder = this.SheetBase.Recorder;
		return recorder.Entries()[index].GetString(recorder);
	}

	private int TextLength(int index)
	{
		return this.SheetBase.Recorder.Entries()[index].Length();
	}

	/// <summary>The text table (ValueRecorder) the column's text cells point into.</summary>
	internal ValueRecorder ᜄ()
	{
		return this.SheetBase.Recorder;
	}

	internal Worksheet2.TextSegment[] ᜃ()
	{
		return this.SheetBase.Recorder.Entries();
	}

	internal CalculationEngine ᜅ()
	{
		return this.GetWorkbook().calcEngine;
	}

	internal Worksheet2 hda
	{
		get { return this.context; }
	}

	internal SegmentList hcv
	{
		get { return this.segments; }
	}

	/// <summary>
	/// The value at row into result; false (result empty) for an empty row. With calculate a
	/// dirty formula is calculated first.
	/// </summary>
	internal bool ᜀ(int row, BondFunctions.NumericResult result, bool calculate)
	{
		Cursor2 cursor = new Cursor2(row, 0);
		BlockKind kind = this.LocateCursor(ref cursor);
		if (kind == BlockKind.Cell && calculate)
		{
			this.cells.values[cursor.Offset].EnsureCalculated(this.GetWorkbook(), row);
			kind = this.LocateCursor(ref cursor);
		}
		switch (kind)
		{
		case BlockKind.Number:
			result.SetNumber(this.doubles.values[cursor.Offset]);
			return true;
		case BlockKind.Shared:
			result.SetText(this.TextAt(this.ints.values[cursor.Offset]));
			return true;
		case BlockKind.Code:
			int code = this.ints.values[cursor.Offset];
			if (IsBooleanCode(code))
			{
				result.SetBoolean(ToBoolean(code));
			}
			else
			{
				result.SetError(ToError(code));
			}
			return true;
		case BlockKind.Cell:
			this.cells.values[cursor.Offset].ReadResult(this.context, result);
			return true;
		}
		result.SetEmpty();
		return false;
	}

	internal void GetValue(int row, BondFunctions.NumericResult result, bool calculate)
	{
		this.ᜀ(row, result, calculate);
	}

	/// <summary>The number at row (a formula's number result); false when the row holds no number.</summary>
	internal bool ᜀ(int row, ref double value, bool calculate)
	{
		Cursor2 cursor = new Cursor2(row, 0);
		switch (this.LocateCursor(ref cursor))
		{
		case BlockKind.Number:
			value = this.doubles.values[cursor.Offset];
			return true;
		case BlockKind.Cell:
			if (calculate)
			{
				this.cells.values[cursor.Offset].EnsureCalculated(this.GetWorkbook(), row);
				this.LocateCursor(ref cursor);
			}
			if (this.cells.values[cursor.Offset].ValueKind() == Worksheet2.CalcResult.Number)
			{
				value = this.cells.values[cursor.Offset].NumberValue;
				return true;
			}
			break;
		}
		return false;
	}

	internal bool TryGetNumber(int row, ref double value, bool calculate)
	{
		return this.ᜀ(row, ref value, calculate);
	}

	/// <summary>The text table entry of the text at row; false when the row holds no text.</summary>
	internal bool ᜀ(int row, ref CellValueRef value)
	{
		Cursor2 cursor = new Cursor2(row, 0);
		if (this.LocateCursor(ref cursor) != BlockKind.Shared)
		{
			return false;
		}
		value.Set(this.SheetBase.Recorder, this.ints.values[cursor.Offset]);
		return true;
	}

	/// <summary>A copy of the cell at row (see CellFormula); false for an empty row.</summary>
	internal bool ᜀ(ref CellFormula formula, int row)
	{
		Cursor2 cursor = new Cursor2(row, 0);
		return this.TryFind(row, ref cursor, ref formula);
	}

	internal bool TryFind(int row, ref Cursor2 cursor, ref CellFormula formula)
	{
		formula = default(CellFormula);
		cursor.Row = row;
		formula.fft = this.LocateCursor(ref cursor);
		switch (formula.fft)
		{
		case BlockKind.Number:
			formula.ffq = this.doubles.values[cursor.Offset];
			return true;
		case BlockKind.Shared:
			formula.ffs = this.ints.values[cursor.Offset];
			return true;
		case BlockKind.Code:
			formula.code = this.ints.values[cursor.Offset];
			return true;
		case BlockKind.Cell:
			formula.ffr = this.cells.values[cursor.Offset];
			formula.formula = this.GetNodes()[formula.ffr.Index2()].GetExpression();
			return true;
		}
		return false;
	}

	internal T ᜀ<T>(int row, afw<T> accessor)
	{
		return accessor(this, row);
	}

	/// <summary>handler sees the formula cell at row.</summary>
	internal void ᜀ(int row, ItemUpdateHandler handler)
	{
		int offset = this.CellOffset(row);
		if (offset >= 0)
		{
			handler(this.GetWorkbook(), ref this.cells.values[offset]);
		}
	}

	/// <summary>handler sees every formula cell of rows first..last.</summary>
	internal void SetUpdateHandler(int first, int last, ItemUpdateHandler handler)
	{
		Cursor2 cursor;
		for (int count = this.BeginRun(out cursor, first, last); count != 0; count = this.ContinueRun(ref cursor, last))
		{
			if (cursor.Kind == BlockKind.Cell)
			{
				for (int i = 0; i < count; i++)
				{
					handler(this.GetWorkbook(), ref this.cells.values[cursor.Offset + i]);
				}
			}
			cursor.Row += count;
			if (cursor.Row > last)
			{
				break;
			}
		}
	}

	internal CellCalculation ᜋ(int row)
	{
		return new CellCalculation(this, row);
	}

	/// <summary>The cell at row as the Advanced API reads it, null for an empty row.</summary>
	internal SpreadsheetGear.Advanced.Cells.IValue ᜐ(int row)
	{
		Cursor2 cursor = new Cursor2(row, 0);
		switch (this.LocateCursor(ref cursor))
		{
		case BlockKind.Number:
			return new Worksheet2.NumberValue(this.doubles.values[cursor.Offset]);
		case BlockKind.Shared:
			return new Worksheet2.TextValue(this.SheetBase.Recorder, this.ints.values[cursor.Offset]);
		case BlockKind.Code:
			int code = this.ints.values[cursor.Offset];
			if (IsBooleanCode(code))
			{
				return Worksheet2.BooleanValue.FromBool(ToBoolean(code));
			}
			return Worksheet2.ErrorValue.FromError(ToError(code));
		case BlockKind.Cell:
			return new Worksheet2.FormulaValue(this, row);
		}
		return null;
	}

	/// <summary>The value at row as an object: double, string, bool or ValueError; null when empty.</summary>
	internal object ᜎ(int row)
	{
		Cursor2 cursor = new Cursor2(row, 0);
		switch (this.LocateCursor(ref cursor))
		{
		case BlockKind.Number:
			return this.doubles.values[cursor.Offset];
		case BlockKind.Shared:
			return this.TextAt(this.ints.values[cursor.Offset]);
		case BlockKind.Code:
			int code = this.ints.values[cursor.Offset];
			if (IsBooleanCode(code))
			{
				return ToBoolean(code);
			}
			return ToError(code);
		case BlockKind.Cell:
			this.cells.values[cursor.Offset].EnsureCalculated(this.GetWorkbook(), row);
			this.LocateCursor(ref cursor);
			Worksheet2.ValueSink cell = this.cells.values[cursor.Offset];
			switch (cell.ValueKind())
			{
			case Worksheet2.CalcResult.Number:
				return cell.NumberValue;
			case Worksheet2.CalcResult.Text:
				return Worksheet2.ValueSink.SheetTexts(this.context)[cell.TextSlot()].ToString();
			case Worksheet2.CalcResult.EmptyText:
				return "";
			case Worksheet2.CalcResult.Logical:
				return cell.GetBoolean();
			case Worksheet2.CalcResult.Error:
				return cell.ReadError();
			}
			return 0d;
		}
		return null;
	}

	internal SpreadsheetGear.ValueType GetValueType(int row)
	{
		Cursor2 cursor = new Cursor2(row, 0);
		switch (this.LocateCursor(ref cursor))
		{
		case BlockKind.Number:
			return SpreadsheetGear.ValueType.Number;
		case BlockKind.Shared:
			return SpreadsheetGear.ValueType.Text;
		case BlockKind.Code:
			return IsBooleanCode(this.ints.values[cursor.Offset]) ? SpreadsheetGear.ValueType.Logical : SpreadsheetGear.ValueType.Error;
		case BlockKind.Cell:
			return this.cells.values[cursor.Offset].GetSimpleValueType(this.GetWorkbook(), row);
		}
		return SpreadsheetGear.ValueType.Empty;
	}

	/// <summary>The formula of the cell at row (null when it holds none).</summary>
	internal BondFunctions.Expression FindFormula(int row)
	{
		return this.GetFormula(row);
	}

	/// <summary>The formatting runs of the rich text at row, null for any other cell.</summary>
	internal CharBuffer.NumberSection[] GetNumberSections(int row)
	{
		CellValueRef text = default(CellValueRef);
		if (!this.ᜀ(row, ref text))
		{
			return null;
		}
		CharBuffer.NumberSection[] runs = this.SheetBase.Recorder.GetSections(text.GetIndex());
		return runs.Length != 0 ? runs : null;
	}

	/// <summary>
	/// The cell as entered into buffer: a formula as "=..." in style ("{=...}" for an array formula
	/// with asArray), a constant as it is typed.
	/// </summary>
	internal void ᜀ(ref CalculationEngine.EvalState state, int row, ref CharBuffer buffer, ReferenceStyle style, bool asArray)
	{
		buffer.SetLength(0);
		CodeMap locale = this.GetWorkbook().GetLocale();
		Cursor2 cursor = new Cursor2(row, 0);
		switch (this.LocateCursor(ref cursor))
		{
		case BlockKind.Number:
			buffer.AppendNumber(this.doubles.values[cursor.Offset], locale);
			break;
		case BlockKind.Shared:
			buffer.Append(this.TextAt(this.ints.values[cursor.Offset]));
			break;
		case BlockKind.Code:
			int code = this.ints.values[cursor.Offset];
			buffer.Append(IsBooleanCode(code) ? locale.BooleanText(ToBoolean(code)) : locale.GetErrorText(ToError(code)));
			break;
		case BlockKind.Cell:
			this.cells.values[cursor.Offset].WriteReference(this.GetWorkbook(), ref state, row, ref buffer, style, asArray);
			break;
		}
	}

	/// <summary>The text of the cell at row: as shown (formatted) with asDisplayed, else as entered.</summary>
	internal void GetText(int row, bool asDisplayed, out CharBuffer result)
	{
		if (asDisplayed && this.context != null)
		{
			this.context.TryGetValue2(row, this.contextId, out result);
			return;
		}
		CalcEngine book = this.GetWorkbook();
		result = new CharBuffer(16);
		this.ᜀ(ref book.calcEngine.Context.State, row, ref result, book.GetReferenceStyle(), false);
	}

	/// <summary>The numbers of rows first..last (and the sum's count) into sum (see SearchRange).</summary>
	internal void Sum(int first, int last, ref double sum, ref int count)
	{
		this.SearchRange(first, last, ref sum, ref count);
	}

	/// <summary>action sees each number of rows first..last, formula results included.</summary>
	internal void ForEachNumber(int first, int last, Action<double> action)
	{
		Cursor2 cursor;
		for (int count = this.BeginRun(out cursor, first, last); count != 0; count = this.ContinueRun(ref cursor, last))
		{
			for (int i = 0; i < count; i++)
			{
				if (cursor.Kind == BlockKind.Number)
				{
					action(this.doubles.values[cursor.Offset + i]);
				}
				else if (cursor.Kind == BlockKind.Cell)
				{
					this.cells.values[cursor.Offset + i].EnsureCalculated(this.GetWorkbook(), cursor.Row + i);
					if (this.cells.values[cursor.Offset + i].ValueKind() == Worksheet2.CalcResult.Number)
					{
						action(this.cells.values[cursor.Offset + i].NumberValue);
					}
				}
			}
			cursor.Row += count;
			if (cursor.Row > last)
			{
				break;
			}
		}
	}
	#endregion

	#region measuring (row heights and column widths)
	/// <summary>Whether row holds a formula, position loaded on it; end is cut to the last row of the run row lies in.</summary>
	internal bool HasFormula(ref CellPosition position, int row, ref int end)
	{
		position.Load(this, row);
		Segment run = this.segments.items[position.hdl];
		int last = position.Kind != EntryKind.Empty ? run.LastRow() : this.NextBoundary(row) - 1;
		if (last < end)
		{
			end = last;
		}
		return position.Kind == EntryKind.Formula;
	}

	internal bool MoveTo(ref CellPosition position, int row)
	{
		position.Load(this, row);
		return position.Kind != EntryKind.Empty;
	}

	/// <summary>The kind of the value at position, a dirty formula calculated first.</summary>
	internal Worksheet2.CalcResult Evaluate(ref CellPosition position)
	{
		Cursor2 cursor = new Cursor2(position.hdj, 0);
		if (this.LocateCursor(ref cursor) == BlockKind.Cell)
		{
			this.cells.values[cursor.Offset].EnsureCalculated(this.GetWorkbook(), position.hdj);
			this.LocateCursor(ref cursor);
		}
		return this.GetValueKind(ref cursor);
	}

	internal Worksheet2.CalcResult ResultKind(ref CellPosition position)
	{
		return this.Evaluate(ref position);
	}

	/// <summary>The cells of block (one of this column's) are calculated again.</summary>
	internal void Invalidate(int block)
	{
		CellNode[] blocks = this.GetNodes();
		if (blocks[block].Owner == this)
		{
			this.MarkDirty(blocks[block].First, blocks[block].Last);
		}
	}

	/// <summary>The column moved to another index of its sheet.</summary>
	internal int Index
	{
		set { this.contextId = value; }
	}

	internal int fcp
	{
		set { this.contextId = value; }
	}
	#endregion

	#region writing cells
	/// <summary>
	/// Makes row a cell of kind in store and returns the offset of its value. What row held goes
	/// first; a cell right below a run of its kind whose values end the store joins that run.
	/// </summary>
	private int Place<T, C>(ref C store, int used, int row, BlockKind kind, bool notify) where C : struct, IChunk<T>
	{
		this.ClearRange(row, row);
		int index = this.FindSegment(row);
		Segment before = this.segments.items[index];
		if (index != 0 && before.Kind == kind && before.LastRow() == row - 1 && before.Offset + before.Count == used && (index + 1 >= this.segments.items.Length || this.segments.items[index + 1].FirstRow > row))
		{
			int offset = store.Take(1);
			this.segments.items[index].Count++;
			if (notify && this.context != null)
			{
				this.context.SetColumnFlag(this.contextId, true);
			}
			return offset;
		}
		return this.Allocate<T, C>(ref store, row, 1, kind, false, notify);
	}

	internal void SetValue(int row, double value, bool notify)
	{
		int offset = this.Place<double, Chunk<double>>(ref this.doubles, this.doubles.used, row, BlockKind.Number, notify);
		this.doubles.values[offset] = value;
	}

	/// <summary>Row becomes a text cell: index is its entry in the workbook's text table.</summary>
	internal void SetValue(int row, int index, bool notify)
	{
		int offset = this.Place<int, Chunk<int>>(ref this.ints, this.ints.used, row, BlockKind.Shared, notify);
		this.ints.values[offset] = index;
	}

	internal void ᜁ(int row, int index, bool notify)
	{
		this.SetValue(row, index, notify);
	}

	internal void SetValue(int row, bool value, bool notify)
	{
		this.SetCode(row, value ? 1 : 0, notify);
	}

	internal void SetValue(int row, ValueError error, bool notify)
	{
		this.SetCode(row, ToCode(error), notify);
	}

	private void SetCode(int row, int code, bool notify)
	{
		int offset = this.Place<int, Chunk<int>>(ref this.ints, this.ints.used, row, BlockKind.Code, notify);
		this.ints.values[offset] = code;
	}

	/// <summary>Row becomes a formula cell of its own block; it waits to be calculated.</summary>
	internal void SetFormula(int row, BondFunctions.Expression formula, bool notify)
	{
		int offset = this.Place<Worksheet2.ValueSink, Chunk>(ref this.cells, this.cells.used, row, BlockKind.Cell, notify);
		int node = this.CreateNodes(row, 1, formula);
		this.cells.values[offset].InitializeEmpty(this.context, node);
		this.cells.values[offset].SetDirty(true);
		this.GetPending().Add(node);
		if (formula.IsTable())
		{
			this.context.LockLayout();
		}
		else if (formula.IsConstantLeaf())
		{
			this.context.MarkConditionalFormats();
		}
	}

	internal void SetValue(int row, BondFunctions.Expression formula, bool notify)
	{
		this.SetFormula(row, formula, notify);
	}

	/// <summary>The formula cell at row takes result as its last calculated value (a file's cached value).</summary>
	internal void SetResult(int row, BondFunctions.NumericResult result)
	{
		int offset = this.CellOffset(row);
		if (offset < 0)
		{
			return;
		}
		CalcEngine book = this.GetWorkbook();
		switch (result.GetKind())
		{
		case BondFunctions.OperandKind.Number2:
			this.cells.values[offset].SetKind(book, Worksheet2.CalcResult.Number);
			this.cells.values[offset].NumberValue = result.GetNumber();
			break;
		case BondFunctions.OperandKind.Invalid:
			this.cells.values[offset].SetKind(book, Worksheet2.CalcResult.Logical);
			this.cells.values[offset].SetBoolean(result.GetBoolean());
			break;
		case BondFunctions.OperandKind.Error2:
			this.cells.values[offset].SetError(book, result.GetError());
			break;
		case BondFunctions.OperandKind.Text2:
			if (result.Text.Length() == 0)
			{
				this.cells.values[offset].SetKind(book, Worksheet2.CalcResult.EmptyText);
			}
			else
			{
				this.cells.values[offset].SetText(this.context, ref result.Text);
			}
			break;
		default:
			this.cells.values[offset].SetKind(book, Worksheet2.CalcResult.Empty);
			break;
		}
	}

	/// <summary>
	/// Row takes the copied cell (see CellFormula). A formula goes into a block of its own and keeps
	/// the result it had; it is calculated again with its block (dirty and record are kept for the
	/// callers: a written formula always waits to be calculated).
	/// </summary>
	internal void ᜀ(int row, ref CellFormula formula, bool dirty, bool record, bool notify)
	{
		switch (formula.fft)
		{
		case BlockKind.Number:
			this.SetValue(row, formula.ffq, notify);
			return;
		case BlockKind.Shared:
			this.SetValue(row, formula.ffs, notify);
			return;
		case BlockKind.Code:
			this.SetCode(row, formula.code, notify);
			return;
		case BlockKind.Cell:
			BondFunctions.Expression expression = formula.GetExpression(this.GetNodes());
			this.SetFormula(row, expression, notify);
			int offset = this.CellOffset(row);
			Worksheet2.ValueSink cell = formula.ffr;
			cell.SetBlock(this.cells.values[offset].Index2());
			cell.SetDirty(true);
			cell.SetPendingChange(false);
			this.cells.values[offset] = cell;
			return;
		}
		this.ClearRange(row, row);
		if (notify && this.context != null)
		{
			this.context.SetColumnFlag(this.contextId, true);
		}
	}
	#endregion

	#region clearing, moving, copying
	/// <summary>Empties count rows from first.</summary>
	internal void ᜂ(int first, int count, bool notify)
	{
		if (count <= 0)
		{
			return;
		}
		this.ClearRange(first, first + count - 1);
		if (notify && this.context != null)
		{
			this.context.SetColumnFlag(this.contextId, true);
		}
	}

	internal void ClearCells(int first, int count, bool notify)
	{
		this.ᜂ(first, count, notify);
	}

	internal void RemoveCells(int first, int count, bool notify)
	{
		this.ᜂ(first, count, notify);
	}

	internal void ClearRows(int first, int count, bool notify)
	{
		this.ᜂ(first, count, notify);
	}

	/// <summary>The formula cells of rows first..last are calculated again.</summary>
	internal void ClearRows(int first, int last)
	{
		this.MarkDirty(first, last);
	}

	/// <summary>Rows first..last changed: their formulas are calculated again and the column's chain has work.</summary>
	internal void ᜄ(int first, int last)
	{
		this.MarkDirty(first, last);
		if (this.context != null)
		{
			this.context.SetColumnFlag(this.contextId, true);
		}
	}

	internal void ᜉ(int first, int last)
	{
		this.ᜄ(first, last);
	}

	internal void RefreshRows(int first, int last)
	{
		this.ᜄ(first, last);
	}

	internal void ᜃ(int first, int last)
	{
		this.MarkDirty(first, last);
	}

	/// <summary>Every formula cell of rows first..last gets a block of its own, so that it can move alone.</summary>
	internal void ᜅ(int first, int last)
	{
		CalcEngine book = this.GetWorkbook();
		Cursor2 cursor;
		for (int count = this.BeginRun(out cursor, first, last); count != 0; count = this.ContinueRun(ref cursor, last))
		{
			if (cursor.Kind == BlockKind.Cell)
			{
				for (int i = 0; i < count; i++)
				{
					this.cells.values[cursor.Offset + i].PlaceAt(book, cursor.Row + i);
				}
			}
			cursor.Row += count;
			if (cursor.Row > last)
			{
				break;
			}
		}
	}

	/// <summary>The cell at source moves to target (source is empty afterwards); true when it is a formula.</summary>
	internal bool MoveCell(int source, int target)
	{
		if (source == target)
		{
			return false;
		}
		CellFormula cell = default(CellFormula);
		this.ᜀ(ref cell, source);
		this.ᜀ(target, ref cell, false, false, true);
		this.ClearRange(source, source);
		return cell.fft == BlockKind.Cell;
	}

	/// <summary>
	/// Rows targetRow.. (targetCount of them) take the cells of source's rows sourceRow..
	/// (sourceCount of them, repeated when fewer). Formulas go as formulas with copyFormulas (moved
	/// by shifter when given), else as their results. True when a formula was written.
	/// </summary>
	internal bool CopyCells(Calculation2 source, int sourceRow, int targetRow, int targetCount, int sourceCount, bool tile, bool copyFormulas, BondFunctions.RangeShiftVisitor shifter, bool keepResults, bool record, bool notify)
	{
		if (sourceCount <= 0 || targetCount <= 0)
		{
			return false;
		}
		int taken = Math.Min(sourceCount, targetCount);
		CellFormula[] copies = new CellFormula[taken];
		for (int i = 0; i < taken; i++)
		{
			source.ᜀ(ref copies[i], sourceRow + i);
		}
		bool changed = false;
		for (int i = 0; i < targetCount; i++)
		{
			changed |= copies[i % taken].CopyTo(source, sourceRow + i % taken, this, targetRow + i, copyFormulas, shifter, notify, false);
		}
		return changed;
	}

	internal bool CopyFrom(Calculation2 source, int sourceRow, int targetRow, int targetCount, int sourceCount, bool tile, bool copyFormulas, BondFunctions.RangeShiftVisitor shifter, bool keepResults, bool record, bool notify)
	{
		return this.CopyCells(source, sourceRow, targetRow, targetCount, sourceCount, tile, copyFormulas, shifter, keepResults, record, notify);
	}

	internal void CopyRows(Calculation2 source, int sourceRow, int targetRow, int targetCount, int sourceCount, bool tile, bool copyFormulas, BondFunctions.RangeShiftVisitor shifter, bool keepResults, bool record, bool notify)
	{
		this.CopyCells(source, sourceRow, targetRow, targetCount, sourceCount, tile, copyFormulas, shifter, keepResults, record, notify);
	}

	internal void CopyCellsFrom(Calculation2 source, int sourceRow, int targetRow, int targetCount, int sourceCount, bool tile, bool copyFormulas, BondFunctions.RangeShiftVisitor shifter, bool keepResults, bool record, bool notify)
	{
		this.CopyCells(source, sourceRow, targetRow, targetCount, sourceCount, tile, copyFormulas, shifter, keepResults, record, notify);
	}

	/// <summary>Rows targetRow.. take count cells of source from row on, formulas as formulas.</summary>
	internal void ᜀ(Calculation2 source, int row, int targetRow, int count, bool notify)
	{
		this.CopyCells(source, row, targetRow, count, count, false, true, null, true, false, notify);
	}

	/// <summary>count rows from first are deleted; the rows below move up.</summary>
	internal void DeleteRows(int first, int count)
	{
		if (count <= 0)
		{
			return;
		}
		this.ClearRange(first, first + count - 1);
		this.ShiftRows(first + count, -count);
		if (this.rowExtent > first)
		{
			this.rowExtent = Math.Max(first, this.rowExtent - count);
		}
	}

	/// <summary>shift rows are inserted at first; the rows from first on move down, the last ones off the sheet.</summary>
	internal void ᜋ(int first, int shift)
	{
		if (shift <= 0)
		{
			return;
		}
		this.ClearRange(1048576 - shift, RangeUtil.LastRow);
		int index = this.FindSegment(first);
		Segment run = this.segments.items[index];
		if (run.FirstRow < first && first <= run.LastRow())
		{
			// The run is cut at first, so that its tail moves alone; a formula block across the cut
			// is split the same way.
			if (run.Kind == BlockKind.Cell)
			{
				this.cells.values[run.Offset + first - run.FirstRow].SplitAt(this.GetWorkbook(), first);
			}
			Segment tail = run;
			tail.FirstRow = first;
			tail.Offset = run.Offset + first - run.FirstRow;
			tail.Count = run.LastRow() - first + 1;
			this.segments.items[index].Count = first - run.FirstRow;
			this.segments.Insert(index + 1, tail);
		}
		this.ShiftRows(first, shift);
		if (this.rowExtent > first)
		{
			this.rowExtent = Math.Min(1048576, this.rowExtent + shift);
		}
	}

	/// <summary>The runs from row first on move by delta rows, and the formula blocks of their cells with them.</summary>
	private void ShiftRows(int first, int delta)
	{
		Segment[] items = this.segments.items;
		CellNode[] blocks = this.GetNodes();
		HashSet<int> moved = new HashSet<int>();
		for (int i = 1; i < items.Length; i++)
		{
			if (items[i].FirstRow < first)
			{
				continue;
			}
			if (items[i].Kind == BlockKind.Cell)
			{
				for (int j = 0; j < items[i].Count; j++)
				{
					int block = this.cells.values[items[i].Offset + j].Index2();
					if (moved.Add(block) && blocks[block].Owner == this)
					{
						blocks[block].First += delta;
						blocks[block].Last += delta;
					}
				}
			}
			items[i].FirstRow += delta;
		}
		if (delta != 0 && this.context != null)
		{
			this.context.SetColumnFlag(this.contextId, true);
		}
	}

	/// <summary>The column is dropped from its sheet: its formula cells leave their blocks and it holds nothing more.</summary>
	internal void Detach()
	{
		Segment[] items = this.segments.items;
		for (int i = 1; i < items.Length; i++)
		{
			if (items[i].Kind == BlockKind.Cell)
			{
				this.ReleaseCells(items[i].Offset, items[i].FirstRow, items[i].Count);
			}
		}
		this.segments = new SegmentList();
		this.doubles = default(Chunk<double>);
		this.ints = default(Chunk<int>);
		this.cells = default(Chunk);
		this.rowExtent = 0;
	}

	/// <summary>The value chunks keep only the values the runs use, side by side in row order.</summary>
	internal void ᜎ()
	{
		Segment[] items = this.segments.items;
		double[] numbers = this.doubles.IsEmpty() ? null : new double[this.CountOf(BlockKind.Number)];
		int[] codes = this.ints.IsEmpty() ? null : new int[this.CountOf(BlockKind.Shared) + this.CountOf(BlockKind.Code)];
		Worksheet2.ValueSink[] formulas = this.cells.IsEmpty() ? null : new Worksheet2.ValueSink[this.CountOf(BlockKind.Cell)];
		int numberCount = 0;
		int codeCount = 0;
		int formulaCount = 0;
		for (int i = 1; i < items.Length; i++)
		{
			switch (items[i].Kind)
			{
			case BlockKind.Number:
				Array.Copy(this.doubles.values, items[i].Offset, numbers, numberCount, items[i].Count);
				items[i].Offset = numberCount;
				numberCount += items[i].Count;
				break;
			case BlockKind.Shared:
			case BlockKind.Code:
				Array.Copy(this.ints.values, items[i].Offset, codes, codeCount, items[i].Count);
				items[i].Offset = codeCount;
				codeCount += items[i].Count;
				break;
			case BlockKind.Cell:
				Array.Copy(this.cells.values, items[i].Offset, formulas, formulaCount, items[i].Count);
				items[i].Offset = formulaCount;
				formulaCount += items[i].Count;
				break;
			}
		}
		this.doubles.values = numbers;
		this.doubles.used = numberCount;
		this.ints.values = codes;
		this.ints.used = codeCount;
		this.cells.values = formulas;
		this.cells.used = formulaCount;
	}

	internal void ᜌ()
	{
		this.ᜎ();
	}

	private int CountOf(BlockKind kind)
	{
		int count = 0;
		Segment[] items = this.segments.items;
		for (int i = 1; i < items.Length; i++)
		{
			if (items[i].Kind == kind)
			{
				count += items[i].Count;
			}
		}
		return count;
	}

	/// <summary>The offset of the number at row in the column's numbers (-1 when row holds none).</summary>
	internal int ᜆ(int row)
	{
		Cursor2 cursor = new Cursor2(row, 0);
		return this.LocateCursor(ref cursor) == BlockKind.Number ? cursor.Offset : -1;
	}
	#endregion

	#region the engine's range operations (rows EvalDepth..RecursionLevel of the state)
	/// <summary>The values of the rows to the function collecting them (EvaluateAndStore of an area).</summary>
	internal void ᜂ(ref CalculationEngine.EvalState state)
	{
		this.PushValues(ref state);
	}

	internal void ᜄ(ref CalculationEngine.EvalState state)
	{
		this.PushValues(ref state);
	}

	/// <summary>The numbers of the rows into the state's range accumulator (ApplyRangeResult of an area).</summary>
	internal void ᜌ(ref CalculationEngine.EvalState state)
	{
		this.CopyValues(ref state);
	}

	internal void ᜋ(ref CalculationEngine.EvalState state)
	{
		this.CopyValues(ref state);
	}

	/// <summary>The number of blank rows: empty, empty text, or a formula whose result is empty or empty text.</summary>
	internal double ᜁ(ref CalculationEngine.EvalState state)
	{
		int last = state.RecursionLevel;
		double blanks = 0;
		Cursor2 cursor;
		for (int count = this.BeginBoundedRun(out cursor, state.EvalDepth, last); count != 0; count = this.ContinueBoundedRun(ref cursor, last))
		{
			switch (cursor.Kind)
			{
			case BlockKind.Empty:
				blanks += count;
				break;
			case BlockKind.Shared:
				for (int i = 0; i < count; i++)
				{
					if (this.TextLength(this.ints.values[cursor.Offset + i]) == 0)
					{
						blanks++;
					}
				}
				break;
			case BlockKind.Cell:
				for (int i = 0; i < count; i++)
				{
					this.cells.values[cursor.Offset + i].EnsureCalculated(ref state, this, cursor.Row + i);
					Worksheet2.CalcResult kind = this.cells.values[cursor.Offset + i].ValueKind();
					if (kind == Worksheet2.CalcResult.Empty || kind == Worksheet2.CalcResult.EmptyText)
					{
						blanks++;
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
		return blanks;
	}

	internal double Matches(ref CalculationEngine.EvalState state)
	{
		return this.ᜁ(ref state);
	}

	/// <summary>The values of the rows to evaluator (a function taking a range argument): text as the number it reads as.</summary>
	internal void SetValue(ref CalculationEngine.EvalState state, BondFunctions.Operand operand, BondFunctions.ArgumentEvaluator evaluator)
	{
		int last = state.RecursionLevel;
		Cursor2 cursor;
		for (int count = this.BeginRun(out cursor, state.EvalDepth, last); count != 0; count = this.ContinueRun(ref cursor, last))
		{
			for (int i = 0; i < count; i++)
			{
				switch (cursor.Kind)
				{
				case BlockKind.Number:
					evaluator.PushNumber(ref state, this.doubles.values[cursor.Offset + i]);
					break;
				case BlockKind.Shared:
					operand.SetText(this.TextAt(this.ints.values[cursor.Offset + i]));
					evaluator.PushNumber(ref state, evaluator.ReadNumberValue(ref state, operand));
					break;
				case BlockKind.Code:
					int code = this.ints.values[cursor.Offset + i];
					if (IsBooleanCode(code))
					{
						evaluator.PushBoolean(ref state, ToBoolean(code));
					}
					else
					{
						state.SetError(ToError(code));
						if (state.FormulaResult.IsNumericOnly())
						{
							state.ReturnZero();
						}
					}
					break;
				case BlockKind.Cell:
					this.cells.values[cursor.Offset + i].EnsureCalculated(ref state, this, cursor.Row + i);
					this.cells.values[cursor.Offset + i].WriteResult(ref state, operand, evaluator);
					break;
				}
			}
			cursor.Row += count;
			if (cursor.Row > last)
			{
				break;
			}
		}
	}

	/// <summary>The numbers of the rows into values from offset on (0 for a row without a number).</summary>
	internal void SetValue(ref CalculationEngine.EvalState state, double[] values, int offset)
	{
		for (int row = state.EvalDepth; row <= state.RecursionLevel; row++)
		{
			double value = 0d;
			this.ᜀ(row, ref value, true);
			values[offset + row - state.EvalDepth] = value;
		}
	}

	internal void ReadInlineString(ref CalculationEngine.EvalState state, double[] values, int offset)
	{
		this.SetValue(ref state, values, offset);
	}

	/// <summary>The values of the rows into result's column from rowOffset on.</summary>
	internal void ᜀ(ref CalculationEngine.EvalState state, BondFunctions.ArrayResult result, int rowOffset, int columnOffset)
	{
		for (int row = state.EvalDepth; row <= state.RecursionLevel; row++)
		{
			this.ᜀ(row, result.GetItem(rowOffset + row - state.EvalDepth, columnOffset), true);
		}
	}

	/// <summary>The dirty formulas of the rows are calculated; false when one of them cannot be yet (it is being calculated).</summary>
	internal bool InvalidateRange(ref CalculationEngine.EvalState state, BondFunctions.Operand operand)
	{
		int last = state.RecursionLevel;
		Cursor2 cursor;
		for (int count = this.BeginRun(out cursor, state.EvalDepth, last); count != 0; count = this.ContinueRun(ref cursor, last))
		{
			if (cursor.Kind == BlockKind.Cell)
			{
				for (int i = 0; i < count; i++)
				{
					this.cells.values[cursor.Offset + i].EnsureCalculated(ref state, this, cursor.Row + i);
					if (this.cells.values[cursor.Offset + i].IsDirty())
					{
						return false;
					}
				}
			}
			cursor.Row += count;
			if (cursor.Row > last)
			{
				break;
			}
		}
		return true;
	}

	/// <summary>The formula of the cell the state's cursor is on is calculated; false when it cannot be yet.</summary>
	internal bool EnsureCalculated(ref CalculationEngine.EvalState state)
	{
		Cursor2 cursor = state.CursorInfo;
		if (this.LocateCursor(ref cursor) != BlockKind.Cell)
		{
			return true;
		}
		this.cells.values[cursor.Offset].EnsureCalculated(ref state, this, cursor.Row);
		return !this.cells.values[cursor.Offset].IsDirty();
	}

	/// <summary>The cells an argument reads are calculated; true when one of them could not be (calculation takes over elsewhere).</summary>
	internal bool Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Expression expression, BondFunctions.OperandRank rank, bool isCurrent)
	{
		if (rank == BondFunctions.OperandRank.None)
		{
			return false;
		}
		return !this.InvalidateRange(ref state, null);
	}

	/// <summary>Every formula of the column is calculated again.</summary>
	internal void fcw(ref CalculationEngine.EvalState state)
	{
		this.MarkDirty(0, this.ᜉ() - 1);
	}

	internal void Calculate(ref CalculationEngine.EvalState state)
	{
		this.Calculate(state.EvalDepth, state.RecursionLevel);
	}

	/// <summary>Whether rows first..last hold formulas to calculate.</summary>
	internal bool Prepare(bool all, int first, int last, bool notify)
	{
		return this.HasDirty(first, last);
	}

	/// <summary>
	/// SUBTOTAL's walk: the numbers of the rows into the state's running result, errors recorded,
	/// formulas that hold SUBTOTAL or AGGREGATE themselves left out.
	/// </summary>
	internal void Visit(ref CalculationEngine.EvalState state, BondFunctions.RangeVisitor visitor, BondFunctions.RangeVisitor.VisitorMode mode)
	{
		int last = state.RecursionLevel;
		Cursor2 cursor;
		for (int count = this.BeginRun(out cursor, state.EvalDepth, last); count != 0; count = this.ContinueRun(ref cursor, last))
		{
			for (int i = 0; i < count; i++)
			{
				switch (cursor.Kind)
				{
				case BlockKind.Number:
					state.RangeState.Add(this.doubles.values[cursor.Offset + i]);
					break;
				case BlockKind.Code:
					ReadCode(ref state, this.ints.values[cursor.Offset + i]);
					break;
				case BlockKind.Cell:
					if (!BondFunctions.RangeVisitor.HoldsSubtotal(this.GetNodes()[this.cells.values[cursor.Offset + i].Index2()].GetExpression()))
					{
						this.cells.values[cursor.Offset + i].EnsureCalculated(ref state, this, cursor.Row + i);
						this.cells.values[cursor.Offset + i].Push(ref state);
					}
					break;
				}
			}
			cursor.Row += count;
			if (cursor.Row > last)
			{
				break;
			}
		}
	}

	/// <summary>
	/// The filter's criteria over rows row..last: rows that fail are hidden. The first column of a
	/// filter (first) also shows the rows that pass; later columns only hide.
	/// </summary>
	internal void ApplyCriteria(int row, int last, bool first, Worksheet2.AutoFilterState.FilterColumn.AutoFilterCriteria criteria)
	{
		CalcEngine book = this.GetWorkbook();
		int runStart = row;
		bool runHidden = false;
		for (int r = row; r <= last; r++)
		{
			bool match;
			Cursor2 cursor = new Cursor2(r, 0);
			switch (this.LocateCursor(ref cursor))
			{
			case BlockKind.Number:
				match = criteria.MatchesNumber(r, this.contextId, this.doubles.values[cursor.Offset]);
				break;
			case BlockKind.Shared:
				match = criteria.MatchesCellValue(r, this.contextId, new CharBuffer(this.TextAt(this.ints.values[cursor.Offset])));
				break;
			case BlockKind.Code:
				int code = this.ints.values[cursor.Offset];
				match = IsBooleanCode(code) ? criteria.MatchesBoolean(r, this.contextId, ToBoolean(code)) : criteria.MatchesError(r, this.contextId, ToError(code));
				break;
			case BlockKind.Cell:
				this.cells.values[cursor.Offset].EnsureCalculated(book, r);
				this.LocateCursor(ref cursor);
				match = this.cells.values[cursor.Offset].Visit(book, r, criteria);
				break;
			default:
				match = criteria.MatchesBlank(r, this.contextId);
				break;
			}
			if (r > row && !match != runHidden)
			{
				this.ApplyHidden(runStart, r - 1, runHidden, first);
				runStart = r;
			}
			runHidden = !match;
		}
		if (last >= row)
		{
			this.ApplyHidden(runStart, last, runHidden, first);
		}
	}

	private void ApplyHidden(int first, int last, bool hidden, bool show)
	{
		if (hidden || show)
		{
			this.context.SetRowsHidden(first, last, hidden);
		}
	}

	/// <summary>
	/// The column's statistics into the set's totals: runs, numbers, texts, truth values, errors,
	/// formulas, dirty formulas, formulas with a number, a text or an error result, distinct
	/// blocks; size0 the bytes the values take, size1 the sum of the numbers.
	/// </summary>
	internal void ᜀ(ref long total0, ref long total1, ref long total2, ref long total3, ref long total4, ref long total5, ref long total6, ref long total7, ref long total8, ref long total9, ref long total10, ref double size0, ref double size1)
	{
		Segment[] items = this.segments.items;
		HashSet<int> blocks = new HashSet<int>();
		total0 += items.Length - 1;
		for (int i = 1; i < items.Length; i++)
		{
			for (int j = 0; j < items[i].Count; j++)
			{
				int offset = items[i].Offset + j;
				switch (items[i].Kind)
				{
				case BlockKind.Number:
					total1++;
					size0 += 8;
					size1 += this.doubles.values[offset];
					break;
				case BlockKind.Shared:
					total2++;
					size0 += 4;
					break;
				case BlockKind.Code:
					if (IsBooleanCode(this.ints.values[offset]))
					{
						total3++;
					}
					else
					{
						total4++;
					}
					size0 += 4;
					break;
				case BlockKind.Cell:
					Worksheet2.ValueSink cell = this.cells.values[offset];
					total5++;
					size0 += 16;
					if (cell.IsDirty())
					{
						total6++;
					}
					switch (cell.ValueKind())
					{
					case Worksheet2.CalcResult.Number:
						total7++;
						size1 += cell.NumberValue;
						break;
					case Worksheet2.CalcResult.Text:
						total8++;
						break;
					case Worksheet2.CalcResult.Error:
						total9++;
						break;
					}
					if (blocks.Add(cell.Index2()))
					{
						total10++;
					}
					break;
				}
			}
		}
	}
	#endregion
}

internal partial class Worksheet2
{
	internal partial struct ValueSink
	{
		/// <summary>The cell moved to row of column: a block of its own follows it there.</summary>
		internal void ᜁ(Calculation2 column, int row)
		{
			Calculation2.CellNode[] blocks = column.GetNodes();
			if (blocks[this.blockIndex].Owner == column && blocks[this.blockIndex].IsSingle())
			{
				blocks[this.blockIndex].Row = row;
			}
		}
	}
}
