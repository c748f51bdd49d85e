using System;

using SpreadsheetGear;

/// <summary>
/// Reading a column store run by run, as the file writers, the sorter and the sheet do: cursors
/// sought to a row, the values of a run by their offset or row, and views of the value chunks.
/// </summary>
internal partial class Calculation2
{
	/// <summary>A chunk of values seen as an array (Items) or item by item (GetAt, GetByIndex).</summary>
	internal struct ValueView<T>
	{
		internal readonly T[] Items;

		internal ValueView(T[] items)
		{
			this.Items = items;
		}

		internal T GetAt(int offset)
		{
			return this.Items[offset];
		}

		internal T GetByIndex(int offset)
		{
			return this.Items[offset];
		}
	}

	internal partial struct Segment
	{
		internal int Start
		{
			get { return this.FirstRow; }
		}

		internal int End()
		{
			return this.LastRow();
		}

		/// <summary>The number of the cell at offset (a formula cell's number result, a truth value as 0 or 1).</summary>
		internal double GetNumber(Calculation2 store, int offset)
		{
			switch (this.Kind)
			{
			case BlockKind.Number:
				return store.doubles.values[offset];
			case BlockKind.Cell:
				return store.cells.values[offset].NumberValue;
			case BlockKind.Code:
				return Calculation2.IsBooleanCode(store.ints.values[offset]) ? store.ints.values[offset] : 0.0;
			}
			return 0.0;
		}

		/// <summary>The text of the cell at offset, copied into buffer (empty for a cell without text).</summary>
		internal CharBuffer GetText(Calculation2 store, int offset, ref CharBuffer buffer, bool keep)
		{
			buffer.SetLength(0);
			if (this.Kind == BlockKind.Shared)
			{
				buffer.Append(ref store.GetSharedValues()[store.ints.values[offset]]);
			}
			else if (this.Kind == BlockKind.Cell && store.cells.values[offset].ValueKind() == Worksheet2.CalcResult.Text)
			{
				buffer.Append(ref Worksheet2.ValueSink.SheetTexts(store.context)[store.cells.values[offset].TextSlot()]);
			}
			return buffer;
		}

		internal bool GetBoolean(Calculation2 store, int offset)
		{
			if (this.Kind == BlockKind.Cell)
			{
				return store.cells.values[offset].GetBoolean();
			}
			return this.Kind == BlockKind.Code && Calculation2.IsBooleanCode(store.ints.values[offset]) && Calculation2.ToBoolean(store.ints.values[offset]);
		}

		/// <summary>The value of the cell at offset into target, as it is stored (a formula cell's last result).</summary>
		internal void ReadValue(Calculation2 store, int offset, BondFunctions.NumericResult target, bool keep)
		{
			switch (this.Kind)
			{
			case BlockKind.Number:
				target.SetNumber(store.doubles.values[offset]);
				return;
			case BlockKind.Shared:
				target.SetText(ref store.GetSharedValues()[store.ints.values[offset]]);
				return;
			case BlockKind.Code:
				if (Calculation2.IsBooleanCode(store.ints.values[offset]))
				{
					target.SetBoolean(Calculation2.ToBoolean(store.ints.values[offset]));
				}
				else
				{
					target.SetError(Calculation2.ToError(store.ints.values[offset]));
				}
				return;
			case BlockKind.Cell:
				store.cells.values[offset].ReadResult(store.context, target);
				return;
			}
			target.SetEmpty();
		}

		/// <summary>The value of the cell at row (in this run) into target.</summary>
		internal void GetValue(Calculation2 store, int row, BondFunctions.NumericResult target, bool keep)
		{
			if (row < this.FirstRow || row > this.LastRow())
			{
				target.SetEmpty();
				return;
			}
			this.ReadValue(store, this.Offset + row - this.FirstRow, target, keep);
		}

		internal void LoadValue(Calculation2 store, int row, BondFunctions.NumericResult target, bool keep)
		{
			this.GetValue(store, row, target, keep);
		}
	}

	internal sealed partial class SegmentList
	{
		internal Segment[] Blocks
		{
			get { return this.items; }
		}
	}

	internal partial struct Cursor2
	{
		internal BlockKind kind
		{
			get { return this.Kind; }
		}

		internal int offset
		{
			get { return this.Offset; }
		}

		internal int blockIndex
		{
			get { return this.SegmentIndex; }
		}

		internal int BlockIndex
		{
			get { return this.SegmentIndex; }
		}

		internal int ValueIndex
		{
			get { return this.Offset; }
		}

		internal int Index
		{
			get { return this.Offset; }
		}

		internal int StringIndex
		{
			get { return this.Offset; }
		}

		/// <summary>
		/// The cursor at row of column. hint is the run an earlier seek of the same column ended in
		/// (rows sought in order mostly stay in it or the next) and is moved to the run found.
		/// </summary>
		internal void Seek(Calculation2 column, ref int hint, int row)
		{
			Segment[] items = column.segments.items;
			this.Row = row;
			if (hint < 0 || hint >= items.Length || items[hint].FirstRow > row)
			{
				hint = column.FindSegment(row);
			}
			else
			{
				while (hint + 1 < items.Length && items[hint + 1].FirstRow <= row)
				{
					hint++;
				}
			}
			this.SegmentIndex = hint;
			items[hint].Locate(ref this);
		}

		internal Calculation2 Seek(Calculation2 column, int row)
		{
			this.Row = row;
			column.LocateCursor(ref this);
			return column;
		}

		/// <summary>The cursor at row of column, looked for from where another cursor of the column stands.</summary>
		internal void SeekFrom(Calculation2 column, ref Cursor2 from, int row)
		{
			int hint = from.SegmentIndex;
			this.Seek(column, ref hint, row);
		}
	}

	internal ValueView<double> Numbers
	{
		get { return new ValueView<double>(this.doubles.values); }
	}

	internal ValueView<int> TextIndices
	{
		get { return new ValueView<int>(this.ints.values); }
	}

	/// <summary>The text runs' indices into the sheet's texts (as TextIndices).</summary>
	internal ValueView<int> Strings
	{
		get { return new ValueView<int>(this.ints.values); }
	}

	internal ValueView<Worksheet2.ValueSink> FormulaRefs
	{
		get { return new ValueView<Worksheet2.ValueSink>(this.cells.values); }
	}

	internal ValueView<Worksheet2.ValueSink> Cells
	{
		get { return new ValueView<Worksheet2.ValueSink>(this.cells.values); }
	}

	internal Worksheet2.ValueSink[] Formulas
	{
		get { return this.cells.values; }
	}

	/// <summary>The column's cells (the name the copy code reads Formulas through).</summary>
	internal Calculation2 Store
	{
		get { return this; }
	}

	internal SegmentList Runs
	{
		get { return this.segments; }
	}

	internal BlockKind KindOf(ref Cursor2 cursor)
	{
		return cursor.Kind;
	}

	/// <summary>The kind of the value at the cursor (a formula cell's by its result).</summary>
	internal Worksheet2.CalcResult GetValueKind(ref Cursor2 cursor)
	{
		switch (cursor.Kind)
		{
		case BlockKind.Number:
			return Worksheet2.CalcResult.Number;
		case BlockKind.Shared:
			return Worksheet2.CalcResult.Text;
		case BlockKind.Code:
			return Calculation2.IsBooleanCode(this.ints.values[cursor.Offset]) ? Worksheet2.CalcResult.Logical : Worksheet2.CalcResult.Error;
		case BlockKind.Cell:
			return this.cells.values[cursor.Offset].ValueKind();
		}
		return Worksheet2.CalcResult.Empty;
	}

	/// <summary>The formula of the cell at row (null when the row holds no formula).</summary>
	internal BondFunctions.Expression GetFormula(int row)
	{
		int offset = this.CellOffset(row);
		if (offset < 0)
		{
			return null;
		}
		return this.GetWorkbook().GetCellBlocks()[this.cells.values[offset].Index2()].GetExpression();
	}

	internal CellNode[] GetFormulas()
	{
		return this.GetWorkbook().GetCellBlocks();
	}
}

internal partial class Worksheet2
{
	internal partial struct ValueSink
	{
		/// <summary>The cell's last result into target (texts are the sheet's).</summary>
		internal void ReadResult(Worksheet2 sheet, BondFunctions.NumericResult target)
		{
			switch (this.ValueKind())
			{
			case Worksheet2.CalcResult.Number:
				target.SetNumber(this.NumberValue);
				return;
			case Worksheet2.CalcResult.Text:
				target.SetText(ref Worksheet2.ValueSink.SheetTexts(sheet)[this.TextSlot()]);
				return;
			case Worksheet2.CalcResult.Logical:
				target.SetBoolean(this.GetBoolean());
				return;
			case Worksheet2.CalcResult.Error:
				target.SetError(this.ReadError());
				return;
			case Worksheet2.CalcResult.EmptyText:
				target.SetEmptyText();
				return;
			}
			target.SetEmpty();
		}
	}
}
