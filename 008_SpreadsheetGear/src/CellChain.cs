using System;

/// <summary>
/// A dependency chain: the formula blocks (runs of formula cells of one column, entries of the
/// workbook set's block table, see Calculation2.CellNode) that are calculated at one level of
/// the calculation tree. The blocks are linked through their NextIndex and PrevIndex; index 0
/// ends the chain. A chain is complete once it has been calculated; any change to a cell marks
/// it (and the chains above it) as having work again.
/// </summary>
internal sealed class CellChain
{
	/// <summary>The empty chain array a node starts with before it has chains below it.</summary>
	internal static readonly CellChain[] Initial = new CellChain[0];

	private readonly CalcEngine book;
	private readonly LayoutNode owner;
	private readonly CalcMode mode;
	private readonly LayoutNode.Kind kind;
	private readonly int index;
	private int first;
	private int last;
	private int count;
	private bool complete;
	private bool pending;
	private bool active;
	private bool changed;
	private bool custom;
	private BondFunctions.NodeVisitor visitor;

	internal CellChain(CalcEngine book, LayoutNode owner, CalcMode mode, LayoutNode.Kind kind, int index)
	{
		this.book = book;
		this.owner = owner;
		this.mode = mode;
		this.kind = kind;
		this.index = index;
		this.complete = true;
	}

	internal static CellChain[] gej
	{
		get { return Initial; }
	}

	private Calculation2.CellNode[] Blocks()
	{
		return this.book.GetCellBlocks();
	}

	internal CalcBase GetOwner()
	{
		return this.owner as CalcBase;
	}

	internal CalcMode GetMode()
	{
		return this.mode;
	}

	internal CalcMode GetElementKind()
	{
		return this.mode;
	}

	/// <summary>The level the chain is calculated at; a deeper chain has a higher level.</summary>
	internal CalcMode GetLevel()
	{
		return this.mode;
	}

	/// <summary>The column (or slot) the chain stands for below its owner.</summary>
	internal int Index
	{
		get { return this.index; }
	}

	/// <summary>The first block of the chain, 0 when it is empty.</summary>
	internal int First()
	{
		return this.first;
	}

	internal int Count()
	{
		return this.count;
	}

	internal bool IsEmpty()
	{
		return this.count == 0;
	}

	#region linking
	/// <summary>Appends a block at the end of the chain; a block is on one chain at a time.</summary>
	internal void Add(int block)
	{
		Calculation2.CellNode[] blocks = this.Blocks();
		if (blocks[block].Sequence != null)
		{
			blocks[block].Sequence.Remove(block);
		}
		blocks[block].Sequence = this;
		blocks[block].PrevIndex = this.last;
		blocks[block].NextIndex = 0;
		if (this.last != 0)
		{
			blocks[this.last].NextIndex = block;
		}
		else
		{
			this.first = block;
		}
		this.last = block;
		this.count++;
	}

	/// <summary>Queues a block; with markDirty the chain has work again.</summary>
	internal void ᜀ(int block, bool markDirty)
	{
		this.Add(block);
		if (markDirty)
		{
			this.SetFlag(false);
		}
	}

	internal void Remove(int block)
	{
		Calculation2.CellNode[] blocks = this.Blocks();
		if (blocks[block].Sequence != this)
		{
			return;
		}
		int prev = blocks[block].PrevIndex;
		int next = blocks[block].NextIndex;
		if (prev != 0)
		{
			blocks[prev].NextIndex = next;
		}
		else
		{
			this.first = next;
		}
		if (next != 0)
		{
			blocks[next].PrevIndex = prev;
		}
		else
		{
			this.last = prev;
		}
		blocks[block].Sequence = null;
		blocks[block].NextIndex = blocks[block].PrevIndex = 0;
		this.count--;
	}

	/// <summary>Links block newIndex into the chain just before block index (both of this chain's owner).</summary>
	internal void LinkBefore(int newIndex, int index, bool markValues, bool markFormats)
	{
		Calculation2.CellNode[] blocks = this.Blocks();
		if (blocks[newIndex].Sequence != null)
		{
			blocks[newIndex].Sequence.Remove(newIndex);
		}
		int prev = blocks[index].PrevIndex;
		blocks[newIndex].Sequence = this;
		blocks[newIndex].PrevIndex = prev;
		blocks[newIndex].NextIndex = index;
		blocks[index].PrevIndex = newIndex;
		if (prev != 0)
		{
			blocks[prev].NextIndex = newIndex;
		}
		else
		{
			this.first = newIndex;
		}
		this.count++;
		this.Touched(markValues, markFormats);
	}

	internal void LinkAfter(int newIndex, int index, bool markValues, bool markFormats)
	{
		Calculation2.CellNode[] blocks = this.Blocks();
		if (blocks[newIndex].Sequence != null)
		{
			blocks[newIndex].Sequence.Remove(newIndex);
		}
		int next = blocks[index].NextIndex;
		blocks[newIndex].Sequence = this;
		blocks[newIndex].PrevIndex = index;
		blocks[newIndex].NextIndex = next;
		blocks[index].NextIndex = newIndex;
		if (next != 0)
		{
			blocks[next].PrevIndex = newIndex;
		}
		else
		{
			this.last = newIndex;
		}
		this.count++;
		this.Touched(markValues, markFormats);
	}

	private void Touched(bool markValues, bool markFormats)
	{
		if (markValues)
		{
			this.SetFlag(false);
		}
		if (markFormats)
		{
			this.changed = true;
		}
	}

	/// <summary>Moves every block of other to the end of this chain (other is left empty).</summary>
	internal void ᜀ(CellChain other)
	{
		if (other == this)
		{
			return;
		}
		bool work = other.HasWork();
		while (other.first != 0)
		{
			this.Add(other.first);
		}
		if (work)
		{
			this.SetFlag(false);
		}
	}

	/// <summary>Unlinks every block; the chain is empty and complete afterwards.</summary>
	internal void ᜫ()
	{
		while (this.first != 0)
		{
			this.Remove(this.first);
		}
		this.complete = true;
		this.active = false;
	}

	/// <summary>Removes the blocks whose cells belong to the workbook being closed.</summary>
	internal void ᜀ(global::EvaluationContext workbook)
	{
		Calculation2.CellNode[] blocks = this.Blocks();
		int block = this.first;
		while (block != 0)
		{
			int next = blocks[block].NextIndex;
			Calculation2 owner = blocks[block].Owner;
			if (owner != null && owner.SheetBase.Context == workbook)
			{
				this.Remove(block);
			}
			block = next;
		}
	}

	/// <summary>
	/// The chain a cell of this chain moves to when it needs a value of this chain's level: this
	/// chain, when it lies deeper than the cell's present one, else the present one.
	/// </summary>
	internal CellChain Combine(CellChain current, Calculation2 context)
	{
		if (current != null && current.GetLevel() > this.GetLevel())
		{
			return current;
		}
		return this;
	}
	#endregion

	#region state
	/// <summary>
	/// Sets whether the chain is calculated. A chain that has work again gets every cell of its
	/// blocks marked dirty, so that cells read during the pass are calculated first.
	/// </summary>
	internal void SetFlag(bool complete)
	{
		if (!complete && this.complete)
		{
			this.MarkCellsDirty();
		}
		this.complete = complete;
	}

	internal void ᜀ(bool complete)
	{
		this.SetFlag(complete);
	}

	internal bool HasWork()
	{
		return !this.complete;
	}

	/// <summary>All blocks are calculated again at the next pass (the set was invalidated).</summary>
	internal void ᜬ()
	{
		this.complete = true;
		this.SetFlag(false);
	}

	internal void SetState(bool pending)
	{
		this.pending = pending;
	}

	internal bool IsPending()
	{
		return this.pending;
	}

	internal bool Left()
	{
		return this.pending;
	}

	internal bool IsActive()
	{
		return this.active;
	}

	/// <summary>The chain is being calculated.</summary>
	internal void Begin()
	{
		this.active = true;
		this.pending = false;
	}

	/// <summary>The chain has been calculated.</summary>
	internal void Complete()
	{
		this.active = false;
		this.complete = true;
	}

	internal void Finish()
	{
		this.active = false;
		this.pending = false;
	}

	/// <summary>Every block is calculated again: the chain returns to its state after loading.</summary>
	internal void Reset()
	{
		this.active = false;
		this.pending = false;
		this.changed = false;
		this.SetFlag(false);
	}

	/// <summary>Drops the pending work without calculating.</summary>
	internal void Flush()
	{
		this.active = false;
		this.pending = false;
		this.complete = true;
	}

	internal bool IsChanged()
	{
		return this.changed;
	}

	internal void SetChanged(bool value)
	{
		this.changed = value;
	}

	internal void MarkClean()
	{
		this.changed = false;
	}

	/// <summary>Cells of the column changed: the chain has work, and so has every chain that depends on it.</summary>
	internal void SetDirty(bool mustRecalcDependencies)
	{
		this.SetFlag(false);
		this.changed = true;
		if (mustRecalcDependencies && this.owner != null)
		{
			this.owner.SetSlotFlags(this.mode, false);
		}
	}

	internal void SetCustom(bool value)
	{
		this.custom = value;
	}

	internal bool IsCustom()
	{
		return this.custom;
	}

	/// <summary>The chain of a node's volatile formulas, calculated at every pass.</summary>
	internal bool IsVolatile()
	{
		return this.kind == LayoutNode.Kind.High;
	}

	/// <summary>The chain of the formulas that other nodes' formulas read.</summary>
	internal bool HasDependents()
	{
		return this.kind == LayoutNode.Kind.Low;
	}

	/// <summary>The chain belongs to a workbook or the set rather than to one sheet.</summary>
	internal bool IsShared()
	{
		return !(this.owner is WorksheetBase);
	}

	internal bool ᜋ()
	{
		return this.IsShared();
	}

	/// <summary>Volatile chains are calculated block by block, without a parallel pass.</summary>
	internal bool IsDirectMode()
	{
		return this.kind == LayoutNode.Kind.High;
	}
	#endregion

	#region walking the blocks
	private void MarkCellsDirty()
	{
		Calculation2.CellNode[] blocks = this.Blocks();
		for (int block = this.first; block != 0; block = blocks[block].NextIndex)
		{
			Calculation2 column = blocks[block].Owner;
			if (column != null)
			{
				column.MarkDirty(blocks[block].First, blocks[block].Last);
			}
		}
	}

	/// <summary>Calls handler for every formula cell of the chain.</summary>
	internal void Apply(ItemUpdateHandler handler)
	{
		Calculation2.CellNode[] blocks = this.Blocks();
		for (int block = this.first; block != 0; block = blocks[block].NextIndex)
		{
			Calculation2 column = blocks[block].Owner;
			if (column == null)
			{
				continue;
			}
			for (int row = blocks[block].First; row <= blocks[block].Last; row++)
			{
				int offset = column.CellOffset(row);
				if (offset >= 0)
				{
					handler(this.book, ref column.cells.values[offset]);
				}
			}
		}
	}

	/// <summary>The expressions of the chain's blocks, rewritten by binder.</summary>
	internal void Traverse(BondFunctions.NodeVisitor binder)
	{
		this.Accept(binder);
	}

	/// <summary>
	/// Lets visitor rewrite every formula of the chain: each step takes a run of cells from the
	/// cell's position and moves the cell past the run (see NodeVisitor.ApplyStep).
	/// </summary>
	internal void Accept(BondFunctions.NodeVisitor visitor)
	{
		Calculation2.CellNode[] blocks = this.Blocks();
		int block = this.first;
		while (block != 0)
		{
			int next = blocks[block].NextIndex;
			Calculation2 column = blocks[block].Owner;
			if (column != null)
			{
				Calculation2.CellCalculation cell = new Calculation2.CellCalculation(column, blocks[block].First);
				int last = blocks[block].Last;
				while (!cell.IsEmpty() && cell.GetIndex() <= last)
				{
					int row = cell.GetIndex();
					visitor.ApplyStep(ref cell);
					if (cell.GetIndex() <= row)
					{
						break;
					}
				}
			}
			blocks = this.Blocks();
			block = next;
		}
	}

	internal void ᜀ(BondFunctions.NodeVisitor visitor)
	{
		this.Accept(visitor);
	}

	/// <summary>The visitor also sees the blocks that join the chain later, at the next merge.</summary>
	internal void AddVisitor(BondFunctions.NodeVisitor visitor)
	{
		this.visitor = visitor;
		this.Accept(visitor);
	}

	/// <summary>A run of count cells from cell was rewritten: its block is calculated again.</summary>
	internal void Update(Calculation2.CellCalculation cell, int count)
	{
		Calculation2 column = cell.GetContext();
		if (column != null)
		{
			column.MarkDirty(cell.GetIndex(), cell.GetIndex() + count - 1);
		}
		this.complete = false;
		this.changed = true;
	}

	internal void ᜀ(Calculation2.CellCalculation cell, int count)
	{
		this.Update(cell, count);
	}

	/// <summary>
	/// For a parallel pass: every block whose cells do not read one another is a range on its
	/// own. The first pass hands out all blocks with dirty cells; later passes find none left.
	/// </summary>
	internal bool CollectDirtyRanges(CalculationEngine engine, int pass)
	{
		if (pass > 0)
		{
			return false;
		}
		bool any = false;
		Calculation2.CellNode[] blocks = this.Blocks();
		for (int block = this.first; block != 0; block = blocks[block].NextIndex)
		{
			Calculation2 column = blocks[block].Owner;
			if (column != null && column.HasDirty(blocks[block].First, blocks[block].Last))
			{
				engine.AddDirtyRange(this, block);
				any = true;
			}
		}
		return any;
	}
	#endregion
}

/// <summary>A block of a chain handed to a parallel pass.</summary>
internal struct DirtyRange
{
	internal CellChain Sequence;
	internal int Index;
}

internal partial class Calculation2
{
	/// <summary>The links of a formula block in the chain it is calculated on (see CellChain).</summary>
	internal partial struct CellNode
	{
		internal int NextIndex;
		internal int PrevIndex;
		internal CellChain Sequence;

		internal CellChain GetSequence()
		{
			return this.Sequence;
		}

		internal CellChain ᜍ()
		{
			return this.Sequence;
		}

		/// <summary>The block's cells are calculated again.</summary>
		internal void ᜆ()
		{
			if (this.Owner != null)
			{
				this.Owner.MarkDirty(this.First, this.Last);
			}
		}

		/// <summary>The next block of the chain, 0 at its end.</summary>
		internal int ᜊ()
		{
			return this.NextIndex;
		}
	}
}
