using System;

/// <summary>
/// The formula blocks of the workbook set: a block is a run of formula cells of one column
/// (rows First..Last) that share one parsed formula. Each formula cell keeps the index of its
/// block (ValueSink.Index2); the blocks stand in one table (CellBlockManager), slot 0 unused so
/// that index 0 can end a chain (see CellChain for the links).
/// </summary>
internal partial class Calculation2
{
	internal partial struct CellNode
	{
		internal Calculation2 Owner;
		internal int First;
		internal int Last;
		private BondFunctions.Expression expression;
		private int kind;
		private bool reference;
		private int calculatedRow;

		/// <summary>The column the block belongs to (the name the file readers use).</summary>
		internal Calculation2 hev
		{
			get { return this.Owner; }
		}

		/// <summary>Makes the block the one cell at the row.</summary>
		internal int Row
		{
			set
			{
				this.First = value;
				this.Last = value;
			}
		}

		internal void Initialize(Calculation2 owner, int first, int last, int kind, BondFunctions.Expression expression)
		{
			this.Owner = owner;
			this.First = first;
			this.Last = last;
			this.kind = kind;
			this.expression = expression;
			this.reference = false;
			this.calculatedRow = first - 1;
			this.NextIndex = 0;
			this.PrevIndex = 0;
			this.Sequence = null;
		}

		internal BondFunctions.Expression GetExpression()
		{
			return this.expression;
		}

		/// <summary>The block as the sheet writers see a shared formula: its formula, last row and column.</summary>
		internal BondFunctions.Expression Expression()
		{
			return this.expression;
		}

		internal int LastRow
		{
			get { return this.Last; }
		}

		internal Calculation2 Column
		{
			get { return this.Owner; }
		}

		/// <summary>The block takes another formula; the old one loses a use.</summary>
		internal void SetExpression(BondFunctions.Expression expression)
		{
			BondFunctions.Expression old = this.expression;
			if (object.ReferenceEquals(old, expression))
			{
				return;
			}
			if (expression != null)
			{
				expression.Prepare();
			}
			this.expression = expression;
			if (old != null && this.Owner != null)
			{
				old.Release(this.Owner.GetWorkbook().calcEngine);
			}
		}

		internal int GetKind()
		{
			return this.kind;
		}

		/// <summary>The chain the block is calculated on, null while it waits in none.</summary>
		internal CellChain GetParent()
		{
			return this.Sequence;
		}

		internal bool IsSingle()
		{
			return this.First == this.Last;
		}

		internal int Count()
		{
			return this.Last - this.First + 1;
		}

		/// <summary>The block covers size rows from its first.</summary>
		internal void Resize(int size)
		{
			this.Last = this.First + size - 1;
		}

		internal bool Contains(int row)
		{
			return row >= this.First && row <= this.Last;
		}

		internal bool StartsAt(int row)
		{
			return this.First == row;
		}

		internal void SetLast(int last)
		{
			this.Last = last;
		}

		/// <summary>A cell of the block holds a reference result, so the whole block does.</summary>
		internal void MarkReference()
		{
			this.reference = true;
		}

		internal bool IsReference()
		{
			return this.reference;
		}

		internal void MarkReferenced()
		{
			this.reference = true;
		}

		internal int EndRow
		{
			get { return this.Last; }
		}

		internal int lastRow
		{
			get { return this.Last; }
		}

		/// <summary>The row of the block last calculated on its own (see CalculateCell).</summary>
		internal void SetChar(int row)
		{
			this.calculatedRow = row;
		}

		internal int CalculatedRow()
		{
			return this.calculatedRow;
		}

		internal void Reset()
		{
			this.calculatedRow = this.First - 1;
		}

		/// <summary>
		/// The block's formula changed: its cells are calculated again, and the block waits in the
		/// engine's queue until it is calculated and moves on to its column's chain.
		/// </summary>
		internal void Refresh(int index)
		{
			if (this.Owner == null)
			{
				return;
			}
			this.Owner.MarkDirty(this.First, this.Last);
			this.Owner.GetWorkbook().calcEngine.MarkQueued(index);
		}

		/// <summary>Rows first..last of column changed: the block's cells among them are calculated again.</summary>
		internal void Notify(Calculation2 column, int first, int last)
		{
			if (this.Owner != column)
			{
				return;
			}
			first = Math.Max(first, this.First);
			last = Math.Min(last, this.Last);
			if (first > last)
			{
				return;
			}
			column.MarkDirty(first, last);
			if (this.Sequence != null)
			{
				this.Sequence.SetFlag(false);
			}
		}

		/// <summary>
		/// This slot (index) becomes a block of rows first..last with the state of source; the
		/// formula cells of those rows point at it from now on. It is linked into no chain.
		/// </summary>
		internal void CopyFrom(ref CellNode source, int index, int first, int last)
		{
			this.Initialize(source.Owner, first, last, source.kind, source.expression);
			this.reference = source.reference;
			if (this.expression != null)
			{
				this.expression.Prepare();
			}
			if (this.Owner != null)
			{
				this.Owner.SetBlock(first, last, index);
			}
		}

		/// <summary>The cells of rows first..last are calculated again: they are about to change formula.</summary>
		internal void DetachRange(int index, int first, int last)
		{
			if (this.Owner != null)
			{
				this.Owner.MarkDirty(Math.Max(first, this.First), Math.Min(last, this.Last));
			}
		}

		/// <summary>The cell at row left the block (index is the block's slot).</summary>
		internal void RemoveRow(int index, int row)
		{
			this.RemoveRange(index, row, row);
		}

		/// <summary>
		/// Rows first..last left the block. An emptied block is freed; a block cut in the middle
		/// keeps its head, and its tail moves to a new block next to it on its chain.
		/// </summary>
		internal void RemoveRange(int index, int first, int last)
		{
			if (first <= this.First && last >= this.Last)
			{
				this.Release(index);
				return;
			}
			if (first <= this.First)
			{
				this.First = last + 1;
				return;
			}
			if (last >= this.Last)
			{
				this.Last = first - 1;
				return;
			}
			// The allocation can replace the block table, so this slot is read again through it.
			CalcEngine book = this.Owner.GetWorkbook();
			int tailFirst = last + 1;
			int tailLast = this.Last;
			int tail = book.cellStore.Allocate();
			CellNode[] blocks = book.GetCellBlocks();
			blocks[index].Last = first - 1;
			blocks[tail].CopyFrom(ref blocks[index], tail, tailFirst, tailLast);
			if (blocks[index].Sequence != null)
			{
				blocks[index].Sequence.LinkAfter(tail, index, false, false);
			}
		}

		/// <summary>The block is no longer used: it leaves its chain, its formula loses a use and the slot is free again.</summary>
		internal void Release(int index)
		{
			if (this.Owner == null)
			{
				return;
			}
			CalcEngine book = this.Owner.GetWorkbook();
			if (this.Sequence != null)
			{
				this.Sequence.Remove(index);
			}
			if (this.expression != null)
			{
				this.expression.Release(book.calcEngine);
			}
			book.cellStore.Free(index);
		}

		/// <summary>The table of the workbook set's blocks: slots are handed out and taken back.</summary>
		internal sealed class CellBlockManager
		{
			private readonly CalcEngine book;
			internal CellNode[] hfz;
			private int used;
			private int[] free;
			private int freeCount;

			internal CellBlockManager(CalcEngine book)
			{
				this.book = book;
				this.hfz = new CellNode[16];
				this.used = 1;
				this.free = new int[16];
			}

			internal CalcEngine Book
			{
				get { return this.book; }
			}

			/// <summary>A free slot; the table grows (and is replaced) when none is left.</summary>
			internal int Allocate()
			{
				if (this.freeCount != 0)
				{
					return this.free[--this.freeCount];
				}
				return this.Allocate(1);
			}

			/// <summary>count slots side by side, at the end of the table; the first one's index.</summary>
			internal int Allocate(int count)
			{
				int index = this.used;
				if (index + count > this.hfz.Length)
				{
					Array.Resize<CellNode>(ref this.hfz, Math.Max(index + count, this.hfz.Length * 2));
				}
				this.used += count;
				return index;
			}

			internal void Free(int index)
			{
				this.hfz[index] = default(CellNode);
				if (this.freeCount == this.free.Length)
				{
					Array.Resize<int>(ref this.free, this.free.Length * 2);
				}
				this.free[this.freeCount++] = index;
			}
		}
	}

	/// <summary>The formula cells of rows first..last belong to block from now on.</summary>
	internal void SetBlock(int first, int last, int block)
	{
		Cursor2 cursor;
		for (int count = this.BeginRun(out cursor, first, last); count != 0; count = this.ContinueRun(ref cursor, last))
		{
			if (cursor.Kind == BlockKind.Cell)
			{
				for (int i = 0; i < count; i++)
				{
					this.cells.values[cursor.Offset + i].SetBlock(block);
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
	/// count blocks side by side, one a row from firstRow on, each with the formula descriptor;
	/// the first one's index. Their cells are set up by the caller (see FillRange).
	/// </summary>
	internal int CreateNodes(int firstRow, int count, BondFunctions.Expression descriptor)
	{
		int first = this.GetWorkbook().cellStore.Allocate(count);
		CellNode[] nodes = this.GetNodes();
		for (int i = 0; i < count; i++)
		{
			nodes[first + i].Initialize(this, firstRow + i, firstRow + i, -1, descriptor);
			descriptor.Prepare();
		}
		return first;
	}

	/// <summary>Where new blocks wait until they are calculated and move on to their column's chain.</summary>
	internal CellChain GetPending()
	{
		return this.GetWorkbook().calcEngine.mainQueue;
	}

	/// <summary>The blocks the formula cells of the column point at (ValueSink.DependentIndex).</summary>
	internal CellNode[] GetDependents()
	{
		return this.GetNodes();
	}
}
