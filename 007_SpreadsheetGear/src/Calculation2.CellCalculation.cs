using System;

internal partial class Calculation2
{
	/// <summary>
	/// A formula cell of a column as the engine walks it: the column, the row, where the cell
	/// lies in the column's cells, and, for a visitor walking a chain, the block and how many
	/// rows after this one the visitor takes in one step. A cell whose column is null is empty.
	/// The engine's callers know the row as GetIndex, GetRow, GetColumn, Position, Row and ᜨ, the
	/// column index as Column and ᜪ, and the offset as GetValueIndex, Index, CellIndex and ᜦ.
	/// </summary>
	internal struct CellCalculation
	{
		private Calculation2 context;
		private int row;
		private int offset;
		private int length;
		private int format;

		internal CellCalculation(Calculation2 context, int row)
		{
			this.context = null;
			this.row = 0;
			this.offset = -1;
			this.length = 0;
			this.format = 0;
			this.ᜀ(context, row);
		}

		internal static CellCalculation Create()
		{
			return default(CellCalculation);
		}

		internal static CellCalculation ᜀ()
		{
			return default(CellCalculation);
		}

		/// <summary>Moves the cell to row of context (an empty cell when the row holds no formula).</summary>
		internal void ᜀ(Calculation2 context, int row)
		{
			this.context = context;
			this.row = row;
			this.length = 0;
			this.offset = context == null ? -1 : context.CellOffset(row);
			this.format = this.offset < 0 ? 0 : context.cells.values[this.offset].Index2();
			if (this.offset < 0)
			{
				this.context = null;
			}
		}

		internal void Attach(Calculation2 context, ref Cursor2 cursor)
		{
			this.ᜀ(context, cursor.Row);
		}

		internal bool IsEmpty()
		{
			return this.context == null;
		}

		internal bool IsAttached()
		{
			return this.context != null && this.context.CellOffset(this.row) == this.offset;
		}

		internal void Reset()
		{
			this = default(CellCalculation);
		}

		#region position
		internal Calculation2 GetContext()
		{
			return this.context;
		}

		internal Calculation2 GetOwner()
		{
			return this.context;
		}

		internal Calculation2 GetContainer()
		{
			return this.context;
		}

		internal int GetIndex() { return this.row; }
		internal int GetRow() { return this.row; }
		internal int GetColumn() { return this.row; }
		internal int Position() { return this.row; }
		internal int Row() { return this.row; }
		internal int ᜨ() { return this.row; }

		internal int Column() { return this.context.contextId; }
		internal int ᜪ() { return this.context.contextId; }

		internal int GetValueIndex() { return this.offset; }
		internal int GetSinkIndex() { return this.offset; }
		internal int Index() { return this.offset; }
		internal int CellIndex() { return this.offset; }
		internal int ᜦ() { return this.offset; }

		internal Worksheet2.ValueSink[] GetValues() { return this.context.cells.values; }
		internal Worksheet2.ValueSink[] GetSinks() { return this.context.cells.values; }
		internal Worksheet2.ValueSink[] Values() { return this.context.cells.values; }
		internal Worksheet2.ValueSink[] Cells() { return this.context.cells.values; }
		internal Worksheet2.ValueSink[] ᜤ() { return this.context.cells.values; }

		internal Worksheet2 GetWorksheet() { return this.context.context; }
		internal Worksheet2 Sheet() { return this.context.context; }
		internal Worksheet2 hen() { return this.context.context; }
		internal Worksheet2 fec() { return this.context.context; }

		internal CalcEngine GetWorkbook()
		{
			return this.context.GetWorkbook();
		}

		/// <summary>The block of the cell's formula (in the workbook set's block table).</summary>
		internal int GetFormatIndex() { return this.format; }
		internal int GetStoreIndex() { return this.format; }

		internal CellNode[] GetFormats()
		{
			return this.context.GetWorkbook().GetCellBlocks();
		}

		internal CellNode[] ᜉ()
		{
			return this.GetFormats();
		}

		internal BondFunctions.Expression GetFormula()
		{
			return this.GetFormats()[this.format].GetExpression();
		}

		internal BondFunctions.Expression Expression() { return this.GetFormula(); }
		internal BondFunctions.Expression Formula() { return this.GetFormula(); }
		internal BondFunctions.Expression her() { return this.GetFormula(); }
		internal BondFunctions.Expression Holder() { return this.GetFormula(); }
		internal BondFunctions.Expression feg() { return this.GetFormula(); }

		/// <summary>The chain the cell's block is calculated on.</summary>
		internal CellChain hek()
		{
			return this.GetFormats()[this.format].GetSequence();
		}

		internal CellChain[] ᜈ()
		{
			return this.context.SheetBase.GetSequences();
		}
		#endregion

		#region walking
		/// <summary>Moves to the next row; past the block's last row, to the first row of the next block of its chain.</summary>
		internal void Advance()
		{
			this.MoveTo(this.row + 1);
		}

		internal void heo()
		{
			this.Advance();
		}

		/// <summary>A visitor's step took this row and the length rows after it (see SetLength).</summary>
		internal void SetLength(int length)
		{
			this.length = length;
		}

		internal void ᜄ(int length)
		{
			this.SetLength(length);
		}

		internal void SetFormatIndex(int format)
		{
			this.format = format;
		}

		internal void ᜁ(int format)
		{
			this.SetFormatIndex(format);
		}

		/// <summary>Moves this cell past the run step took.</summary>
		internal void AdvancePast(ref CellCalculation step)
		{
			this.MoveTo(step.row + step.length + 1);
		}

		internal void ᜀ(ref CellCalculation step)
		{
			this.AdvancePast(ref step);
		}

		private void MoveTo(int next)
		{
			CellNode[] blocks = this.GetFormats();
			int block = this.format;
			if (next <= blocks[block].Last && blocks[block].Owner == this.context)
			{
				this.ᜀ(this.context, next);
				return;
			}
			block = blocks[block].NextIndex;
			if (block == 0 || blocks[block].Owner == null)
			{
				this = default(CellCalculation);
				return;
			}
			this.ᜀ(blocks[block].Owner, blocks[block].First);
		}
		#endregion

		#region calculation state
		internal bool IsDirty()
		{
			return !this.IsEmpty() && this.context.cells.values[this.offset].IsDirty();
		}

		internal bool IsCalculated()
		{
			return this.IsEmpty() || !this.IsDirty();
		}

		/// <summary>The cell waits on the engine's change list.</summary>
		internal bool IsChanged()
		{
			return !this.IsEmpty() && this.context.cells.values[this.offset].IsPendingChange();
		}

		internal bool ᜫ()
		{
			return this.IsChanged();
		}

		internal void ᜬ()
		{
			this.context.cells.values[this.offset].SetPendingChange(true);
		}

		internal void ClearPending()
		{
			if (!this.IsEmpty())
			{
				this.context.cells.values[this.offset].SetPendingChange(false);
			}
		}

		internal void ᜭ()
		{
			this.ClearPending();
		}

		/// <summary>The cell is calculated again (the start of a run of touched rows).</summary>
		internal void MarkStart()
		{
			this.context.MarkDirty(this.row, this.row);
			this.hek().SetFlag(false);
		}

		internal void MarkEnd()
		{
			this.MarkStart();
		}

		/// <summary>Before the cell is calculated on its own: dirty, and on no change list.</summary>
		internal void Prepare()
		{
			this.context.cells.values[this.offset].SetDirty(true);
		}

		internal void Evaluate(ref CalculationEngine.EvalState state)
		{
			state.EvaluateCell(this.context, this.row);
		}

		/// <summary>After the cell was calculated on its own: its block's chain has changed values.</summary>
		internal void Results()
		{
			CellChain chain = this.hek();
			if (chain != null)
			{
				chain.SetChanged(true);
			}
		}

		internal bool IsVolatile()
		{
			CellChain chain = this.hek();
			return chain != null && chain.IsVolatile();
		}

		/// <summary>The cell's calculation options (a file writes ca for a cell always calculated).</summary>
		internal CellCalculation GetOptions()
		{
			return this;
		}

		internal bool AlwaysCalculate()
		{
			return this.IsVolatile();
		}

		/// <summary>A dirty cell is calculated first, so that its chain knows whether it is volatile or circular.</summary>
		internal void InvalidateIfControlParentIsCell()
		{
			this.context.cells.values[this.offset].EnsureCalculated(this.GetWorkbook(), this.row);
		}

		/// <summary>The cell at the cursor's row of context (a file writer walking a column).</summary>
		internal void Load(Calculation2 context, ref Cursor2 cursor)
		{
			this.Attach(context, ref cursor);
		}

		/// <summary>The chain the cell's block is calculated on.</summary>
		internal CellChain Owner()
		{
			return this.hek();
		}

		internal int SharedIndex()
		{
			return this.format;
		}

		internal Worksheet2.CalcResult ResultKind()
		{
			return this.context.cells.values[this.offset].ValueKind();
		}

		internal double NumberValue()
		{
			return this.context.cells.values[this.offset].NumberValue;
		}

		internal bool BoolValue()
		{
			return this.context.cells.values[this.offset].GetBoolean();
		}

		internal SpreadsheetGear.ValueError ErrorValue()
		{
			return this.context.cells.values[this.offset].ReadError();
		}

		/// <summary>The cell's text result.</summary>
		internal void GetText(out CharBuffer text)
		{
			text = new CharBuffer(ref Worksheet2.ValueSink.SheetTexts(this.context.context)[this.context.cells.values[this.offset].TextSlot()]);
		}

		/// <summary>The cell is not calculated yet: a file asks the reader to calculate it on loading.</summary>
		internal bool CalcOnLoad()
		{
			return this.IsDirty();
		}

		internal bool IsCalcOnLoad()
		{
			return this.IsDirty();
		}

		internal bool ArrayCalcOnLoad()
		{
			return this.IsDirty() && this.GetFormula().IsVolatileLeaf();
		}

		internal void WriteFormula(ref CalculationEngine.EvalState state, ref CharBuffer buffer, SpreadsheetGear.ReferenceStyle style, bool asArray)
		{
			this.context.cells.values[this.offset].WriteReference(this.GetWorkbook(), ref state, this.row, ref buffer, style, asArray);
		}
		#endregion
	}
}
