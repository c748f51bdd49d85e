using System;
using System.Collections.Generic;

/// <summary>
/// How far the engine's change list has got in a calculation pass (see CalculatePendingItems).
/// </summary>
internal enum ArrayCache
{
	None,
	Processing,
	Completed
}

/// <summary>Settings of the host the engine runs in.</summary>
internal static class IHostOwner
{
	/// <summary>
	/// Whether independent chains are calculated on several threads. Off unless the host turns
	/// it on: cells read across chains are then calculated by whichever thread gets there first.
	/// </summary>
	internal static bool ParallelEnabled;
}

/// <summary>A seed that differs between runs, for the states' random numbers.</summary>
internal static class TickSource
{
	internal static int Seed()
	{
		return Environment.TickCount;
	}
}

/// <summary>
/// A state's random numbers (RAND, RANDBETWEEN): every value added mixes into the seed, and Next
/// gives the next number of a xorshift sequence in [0, 1).
/// </summary>
internal sealed class HashAccumulator
{
	private ulong state = 0x9E3779B97F4A7C15UL;

	internal void Add(int value)
	{
		this.state ^= (ulong)(uint)value * 0xBF58476D1CE4E5B9UL;
		if (this.state == 0UL)
		{
			this.state = 0x9E3779B97F4A7C15UL;
		}
	}

	internal double Next()
	{
		ulong x = this.state;
		x ^= x << 13;
		x ^= x >> 7;
		x ^= x << 17;
		this.state = x;
		return (x >> 11) * (1.0 / 9007199254740992.0);
	}
}

/// <summary>
/// Items of a workbook collection (TColl) in the order a file lists them: the file's formulas
/// refer to them by that position.
/// </summary>
internal sealed class RangeCollection<TItem, TColl> where TItem : class
{
	private readonly TColl collection;
	private readonly List<TItem> items = new List<TItem>();

	internal RangeCollection(TColl collection)
	{
		this.collection = collection;
	}

	internal TColl Collection
	{
		get { return this.collection; }
	}

	internal int Count
	{
		get { return this.items.Count; }
	}

	internal TItem ᜀ(int index)
	{
		return this.items[index];
	}

	internal void Add(TItem item)
	{
		this.items.Add(item);
	}
}

/// <summary>
/// What a formula being parsed created on the way (references, defined names): it is kept while
/// the parse runs and let go at its end (EndSession).
/// </summary>
internal struct CalcSlot
{
	private List<object> items;

	internal void Track(BondFunctions.AreaReference area)
	{
		this.Add(area);
	}

	internal void Track(BondFunctions.DefinedName name)
	{
		this.Add(name);
	}

	internal void Track(BondFunctions.NameReference name)
	{
		this.Add(name);
	}

	internal void ᜀ(BondFunctions.AreaReference area)
	{
		this.Add(area);
	}

	internal void ᜀ(BondFunctions.DefinedName name)
	{
		this.Add(name);
	}

	internal void ᜀ(BondFunctions.NameReference name)
	{
		this.Add(name);
	}

	/// <summary>A linked book the parse looked up: it is held until the parse ends.</summary>
	internal void ᜀ(IBufferedCounter counter)
	{
		counter.Reserve();
		this.Add(counter);
	}

	private void Add(object item)
	{
		if (this.items == null)
		{
			this.items = new List<object>();
		}
		this.items.Add(item);
	}

	internal void ᜁ()
	{
		if (this.items != null)
		{
			for (int i = 0; i < this.items.Count; i++)
			{
				IBufferedCounter counter = this.items[i] as IBufferedCounter;
				if (counter != null)
				{
					counter.Release();
				}
			}
			this.items.Clear();
		}
	}
}

internal sealed partial class CalculationEngine : CalcBase
{
	private bool clockRead;

	/// <summary>Reads the clock once a pass: NOW and TODAY give the same moment in every cell of a pass.</summary>
	internal void RefreshClock()
	{
		if (this.clockRead)
		{
			return;
		}
		this.timeStamp = DateTime.Now.ToOADate();
		this.nowTicks = Math.Floor(this.timeStamp);
		this.cachedIndex = (int)this.nowTicks;
		this.clockRead = true;
	}

	/// <summary>Before a pass: the clock is read again, the queues are merged.</summary>
	internal void PrepareCalculation()
	{
		this.clockRead = false;
		this.MergeQueues();
	}

	/// <summary>Everything is calculated again at the next pass.</summary>
	internal void ddn()
	{
		this.Deactivate();
		this.MarkFormulasDirty();
	}

	/// <summary>Whether a formula cell was calculated since all were marked dirty (at first: loaded cells hold results).</summary>
	internal bool calculatedSinceMark = true;

	/// <summary>
	/// A cell changed: every formula cell of the set is calculated again when it is next read, so
	/// each dependant of the cell, on any sheet or book, gets the new value.
	/// </summary>
	internal void MarkFormulasDirty()
	{
		if (!this.calculatedSinceMark)
		{
			return;
		}
		this.calculatedSinceMark = false;
		// Values kept for one generation (RefWrapNode) are read again.
		this.ConsumeGeneration();
		this.MarkGenerationChanged();
		Calculation2.CellNode[] blocks = this.Book.GetCellBlocks();
		for (int i = 1; i < blocks.Length; i++)
		{
			if (blocks[i].Owner != null)
			{
				blocks[i].Owner.MarkDirty(blocks[i].First, blocks[i].Last);
			}
		}
	}

	private bool calculatingBlocks;

	/// <summary>
	/// Calculates the dirty formula cells of every block, in the order the blocks were made (a
	/// column filled top down is calculated top down), so that a long run of cells each reading
	/// the one above is calculated without nesting one calculation in the next.
	/// </summary>
	internal void CalculateDirtyBlocks()
	{
		if (this.calculatingBlocks)
		{
			return;
		}
		this.calculatingBlocks = true;
		try
		{
			for (int i = 1; i < this.Book.GetCellBlocks().Length; i++)
			{
				if (this.Book.GetCellBlocks()[i].Owner != null)
				{
					this.Context.Context.EvaluateBlock(i);
				}
			}
			// The data tables among them are calculated after the cells (see Area3DToken).
			this.CalculatePendingItems();
		}
		finally
		{
			this.calculatingBlocks = false;
		}
	}

	/// <summary>The formulas that read other nodes and the volatile ones are calculated again (F9).</summary>
	internal void ᝠ()
	{
		this.MarkAncestorsEnabled();
		this.ClearHighSlots();
		this.MarkFormulasDirty();
	}

	/// <summary>A parse begins: what an earlier parse left tracked is let go.</summary>
	internal void ᜎ()
	{
		this.Session.ᜁ();
	}

	/// <summary>A parse begins after calculation was suspended: pending refreshes are brought up to date first.</summary>
	internal void ᜍ()
	{
		this.RefreshPending();
		this.ᜎ();
	}

	/// <summary>Whether something waits to be calculated.</summary>
	internal bool ddg()
	{
		return this.IsDirty();
	}

	internal void ᝢ()
	{
		this.MarkEnabled();
	}

	/// <summary>The change list is dropped with the state (see ResetState).</summary>
	internal void ᜟ()
	{
		while (this.changeList.First != null)
		{
			Calculation2.CellCalculation cell = this.changeList.First.Value;
			this.changeList.RemoveFirst();
			cell.ClearPending();
		}
	}

	/// <summary>Another pass is needed: of everything when all is set, else of what is dirty.</summary>
	internal void RequestRecalculation(bool all)
	{
		if (all)
		{
			this.ddn();
			return;
		}
		this.MarkAncestorsEnabled();
	}

	/// <summary>
	/// A relative row of a formula record as the reference nodes keep it: an offset from the
	/// formula's cell, modulo the sheet's rows. A shared formula stores the offset itself (16 bits,
	/// signed), any other record the absolute row.
	/// </summary>
	private int ᜁ(bool shared, int row, RecordWriter reader)
	{
		if (shared)
		{
			return (short)row & 1048575;
		}
		return (row - reader.Row()) & 1048575;
	}

	/// <summary>The same for a column: a shared formula stores a signed 8-bit offset.</summary>
	private int ᜀ(bool shared, int column, RecordWriter reader)
	{
		if (shared)
		{
			return (sbyte)column & 16383;
		}
		return (column - reader.Column()) & 16383;
	}

	internal BondFunctions.Expression CreateRangeNode(BondFunctions.Criteria.CriteriaOperator op, Worksheet2 sheet, int firstRow, bool firstRowRelative, int firstColumn, bool firstColumnRelative, int lastRow, bool lastRowRelative, int lastColumn, bool lastColumnRelative, ItemState mode)
	{
		return this.CreateArea(op, sheet, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, mode);
	}

	internal BondFunctions.Expression CreateRangeNode(BondFunctions.Criteria.CriteriaOperator op, BondFunctions.AreaReference area, int firstRow, bool firstRowRelative, int firstColumn, bool firstColumnRelative, int lastRow, bool lastRowRelative, int lastColumn, bool lastColumnRelative, ItemState mode)
	{
		return this.CreateArea3d(op, area, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, mode);
	}

	/// <summary>The operands at start..start+count-1 of the operand stack are made ready for an operator (see NormalizeOperands).</summary>
	internal void ReserveNodes(int start, int count)
	{
		this.NormalizeOperands(start, count);
	}

	internal void TrimOperands(int start, int count)
	{
		this.NormalizeOperands(start, count);
	}

	/// <summary>The chain a formula evaluated outside any cell is counted on: the engine's own.</summary>
	internal CellChain ddd
	{
		get { return this.Primary; }
	}

	internal BondFunctions.Expression CreateAddNode(BondFunctions.Expression left, BondFunctions.Expression right, int position)
	{
		return this.CreateAddition(left, right, position);
	}

	internal BondFunctions.Expression CreateDivideNode(BondFunctions.Expression left, BondFunctions.Expression right, int position)
	{
		return this.CreateDivision(left, right, position);
	}

	internal BondFunctions.Expression CreateBoolNode(bool value)
	{
		return this.GetBoolNode(value);
	}

	internal BondFunctions.Expression CreateErrorNode(SpreadsheetGear.ValueError error)
	{
		return this.GetErrorNode(error);
	}

	internal BondFunctions.Expression CreateIntNode(int value)
	{
		return this.GetIntNode(value);
	}
}

/// <summary>Where a state's token output stood when a nested formula began (EvalState.TokenFrame).</summary>
internal struct FrameMarker
{
}

/// <summary>A state's cached lookup (EvalState.cacheEntry); the state starts without one.</summary>
internal sealed class CacheEntry
{
}

/// <summary>A saved evaluation position of a state (EvalState.cellEntries); nested cells save the whole state instead.</summary>
internal struct CellEntry
{
}

/// <summary>The arguments a state hands a custom function (EvalState.scratchPool); the state starts without them.</summary>
internal sealed class ScratchBuffer
{
}
