using System;
using System.Threading.Tasks;

using SpreadsheetGear;

internal sealed partial class CalculationEngine : CalcBase
{
	internal partial class EvaluationContext
	{
		/// <summary>The state under the name the engine's older callers use.</summary>
		internal ref EvalState fnc
		{
			get { return ref this.Context; }
		}

		internal ref EvalState State
		{
			get { return ref this.Context; }
		}

		internal ref EvalState evalContext
		{
			get { return ref this.Context; }
		}

		internal ref EvalState Current
		{
			get { return ref this.Context; }
		}

		internal ref EvalState compareOptions
		{
			get { return ref this.Context; }
		}
	}

	internal partial struct EvalState
	{
		/// <summary>No arguments: what a custom function call gets before it is set up.</summary>
		internal static readonly object[] emptyArgs = new object[0];

		/// <summary>
		/// The running total of a sum over cells (SUM and its kin): the total and the last value
		/// added, to tell a true small total from what is left when large values cancel.
		/// </summary>
		internal partial struct RangeAccumulator
		{
			private double total;
			private double last;

			internal void Reset()
			{
				this.total = 0.0;
			}

			internal void Add(double value)
			{
				this.total += value;
				this.last = value;
			}

			internal void ᜀ(double value)
			{
				this.Add(value);
			}

			internal void Push(double value)
			{
				this.Add(value);
			}

			internal void PushNumber(double value)
			{
				this.Add(value);
			}

			/// <summary>count must be at least 1.</summary>
			internal void AddRange(double[] values, int start, int count)
			{
				this.last = values[start + count - 1];
				double sum = this.total;
				for (int i = 0; i < count; i++)
				{
					sum += values[start + i];
				}
				this.total = sum;
			}

			/// <summary>Adds the numbers of calculated formula cells (see Calculation2.CountCalculated).</summary>
			internal void AddRange(Worksheet2.ValueSink[] cells, int start, int count)
			{
				this.last = cells[start + count - 1].GetValue();
				double sum = this.total;
				for (int i = 0; i < count; i++)
				{
					sum += cells[start + i].GetValue();
				}
				this.total = sum;
			}

			/// <summary>
			/// The total, or #NUM! when it overflowed. A total more than 49 binary orders below the
			/// last value added is what is left of cancelling values, and counts as 0.
			/// </summary>
			internal double GetSum(ref EvalState state)
			{
				double size = Math.Abs(this.total);
				if (size > double.MaxValue || double.IsNaN(this.total))
				{
					state.SetError(ValueError.Num);
					return 0.0;
				}
				if (size < 2.2250738585072014E-308)
				{
					return 0.0;
				}
				if (this.last != 0.0 && this.last != -this.total && Math.Log(size / Math.Abs(this.last), 2.0) < -49.0)
				{
					return 0.0;
				}
				return this.total;
			}
		}

		#region the calculation loop
		/// <summary>
		/// Calculates the formula cell at row of column when it is dirty. Cells it reads are
		/// calculated first, each through this method again, so the state is saved before and
		/// restored after. A cell met again while it is calculated (a circular reference) keeps
		/// its last value.
		/// </summary>
		internal void EvaluateCell(Calculation2 column, int row)
		{
			int offset = column.CellOffset(row);
			if (offset < 0 || !column.cells.values[offset].NeedsCalculation(ref this))
			{
				return;
			}
			int block = column.cells.values[offset].Index2();
			BondFunctions.Expression expression = this.Book.GetCellBlocks()[block].GetExpression();
			if (expression == null)
			{
				column.cells.values[offset].EndEvaluate();
				return;
			}
			EvalState saved = this;
			this.Engine.calculatedSinceMark = true;
			column.cells.values[offset].BeginEvaluate();
			try
			{
				this.BindCell(column, row);
				this.CursorInfo = new Calculation2.Cursor2(row, 0);
				this.errorValue = ValueError.None;
				expression.EvaluateAsRecord(ref this, ref column.cells.values[column.CellOffset(row)]);
			}
			finally
			{
				offset = column.CellOffset(row);
				if (offset >= 0)
				{
					column.cells.values[offset].EndEvaluate();
				}
				this = saved;
			}
		}

		/// <summary>Calculates the dirty cells of a block, row by row; true when calculation was interrupted.</summary>
		internal bool EvaluateBlock(int block)
		{
			Calculation2.CellNode[] blocks = this.Book.GetCellBlocks();
			Calculation2 column = blocks[block].Owner;
			if (column == null)
			{
				return false;
			}
			int last = blocks[block].Last;
			for (int row = blocks[block].First; row <= last; row++)
			{
				if (this.IsCalcSuspended())
				{
					return true;
				}
				this.EvaluateCell(column, row);
			}
			return false;
		}

		/// <summary>
		/// Calculates every block of chain in its order. Blocks calculated from one of the engine's
		/// queues move on to the chain of their column afterwards. True when interrupted.
		/// </summary>
		internal bool EvaluateChain(CellChain chain)
		{
			this.SetCurrentNode(chain);
			int block = chain.First();
			while (block != 0)
			{
				int next = this.Book.GetCellBlocks()[block].NextIndex;
				if (this.EvaluateBlock(block))
				{
					return true;
				}
				if (chain.GetMode() == CalcMode.ᜀ)
				{
					CellChain home = this.HomeChain(block);
					if (home != null && home != chain)
					{
						home.Add(block);
					}
				}
				block = next;
			}
			return false;
		}

		/// <summary>The chain a block is calculated on once it left a queue: its column's, else its sheet's.</summary>
		private CellChain HomeChain(int block)
		{
			Calculation2 column = this.Book.GetCellBlocks()[block].Owner;
			if (column == null)
			{
				return null;
			}
			CellChain[] chains = column.SheetBase.GetSequences();
			if (chains != null && column.contextId < chains.Length && chains[column.contextId] != null)
			{
				return chains[column.contextId];
			}
			return column.SheetBase.Primary;
		}

		internal bool EvaluateRange(CellChain chain, int block)
		{
			this.SetCurrentNode(chain);
			return this.EvaluateBlock(block);
		}

		/// <summary>Calculates the current chain (see SetCurrentNode), count blocks of it.</summary>
		internal bool EvaluateCells(int count)
		{
			return this.EvaluateChain(this.GetCurrentNode());
		}

		internal bool EvaluateDirect(CellChain chain)
		{
			return this.EvaluateChain(chain);
		}

		/// <summary>
		/// Runs body over 0..count-1 in parallel, each thread with a context of its own rented from
		/// the engine. True when an iteration broke off (calculation was interrupted).
		/// </summary>
		internal bool RunParallel(int count, Func<int, ParallelLoopState, EvaluationContext, EvaluationContext> body)
		{
			CalculationEngine engine = this.Engine;
			ParallelLoopResult result = Parallel.For<EvaluationContext>(0, count, new Func<EvaluationContext>(engine.RentContext), body, new Action<EvaluationContext>(engine.ReturnContext));
			return !result.IsCompleted;
		}

		/// <summary>A calculation pass starts: no cell is being calculated, no error is pending.</summary>
		internal void BeginPass()
		{
			this.IsCalculating = true;
			this.errorValue = ValueError.None;
			this.PendingNode = null;
			this.visitStack.Clear();
		}

		internal void EndPass()
		{
			this.IsCalculating = false;
			this.IsTracing = false;
			this.PendingNode = null;
		}

		/// <summary>A formula is evaluated on its own (outside the calculation pass): no cell, no error.</summary>
		internal void fri()
		{
			this.errorValue = ValueError.None;
			this.PendingNode = null;
			this.Cursor = default(Calculation2.CellCalculation);
		}

		/// <summary>The pass collects the chains that have work.</summary>
		internal void EnterCollectPhase()
		{
			this.IsTracing = true;
		}

		/// <summary>The pass calculates the chains it collected.</summary>
		internal void EnterEvaluatePhase()
		{
			this.IsTracing = false;
		}

		/// <summary>The state lets go of the cell it was attached to.</summary>
		internal void RestoreState()
		{
			this.ClearCell();
			this.currentNode = null;
		}

		/// <summary>Whether a cell is being calculated, so that calculating another now is nested.</summary>
		internal bool IsCyclic()
		{
			return this.Cursor.IsDirty();
		}
		#endregion

		#region the cell and the position formulas are read at
		internal void ᜂ(Calculation2.CellCalculation cell)
		{
			this.AttachCursor(cell);
		}

		internal void ClearCell()
		{
			this.Cursor = default(Calculation2.CellCalculation);
			this.sheetRef = null;
		}

		internal void ᜰ()
		{
			this.ClearCell();
		}

		internal void ᜀ(Worksheet2 sheet)
		{
			this.SetSheet(sheet);
		}

		/// <summary>The row relative references are read from.</summary>
		internal void ᜂ(int row)
		{
			this.baseIndex = row;
		}

		internal void ᜄ(int row)
		{
			this.FirstIndex = row;
		}

		internal void SetRow(int row)
		{
			this.baseIndex = this.FirstIndex = row;
		}

		/// <summary>The column relative references are read from.</summary>
		internal void ᜁ(int column)
		{
			this.currentRow = column;
		}

		internal void ᜃ(int column)
		{
			this.LastIndex = column;
		}

		internal void Matches(int column)
		{
			this.currentRow = this.LastIndex = column;
		}

		internal SpreadsheetGear.ReferenceStyle fpn
		{
			get { return this.RefStyle; }
			set { this.RefStyle = value; }
		}

		/// <summary>Formulas are evaluated outside any cell (while a formula is built): no error is pending.</summary>
		internal void ᜯ()
		{
			this.errorValue = ValueError.None;
		}

		/// <summary>A calculation ended: the state keeps no cell.</summary>
		internal void ᜱ()
		{
			this.RestoreState();
		}
		#endregion

		#region errors
		internal void ClearError()
		{
			this.errorValue = ValueError.None;
		}

		internal void ᜀ(ValueError error)
		{
			this.SetError(error);
		}

		internal bool fra()
		{
			return this.HasError();
		}

		internal void ᜀ(global::EvaluationContext book)
		{
			this.SetCalcBook(book);
		}

		/// <summary>The next random number of the state, in [0, 1).</summary>
		internal double NextRandom()
		{
			return this.hashState.Next();
		}

		/// <summary>Puts back an error set aside before a nested evaluation (None clears it).</summary>
		internal void RestoreError(ValueError error)
		{
			this.errorValue = error;
		}
		#endregion

		#region frames: the operands of the operator or function being evaluated
		/// <summary>Takes the next frame (a fresh, empty operand) on the frame stack.</summary>
		internal void PushFrame()
		{
			this.frameIndex++;
			if (this.frames == null)
			{
				this.frames = new BondFunctions.Operand[16];
			}
			else if (this.frameIndex == this.frames.Length)
			{
				Array.Resize<BondFunctions.Operand>(ref this.frames, this.frames.Length * 2);
			}
			if (this.frames[this.frameIndex] == null)
			{
				this.frames[this.frameIndex] = new BondFunctions.Operand();
			}
			else
			{
				this.frames[this.frameIndex].Reset();
			}
		}

		internal void PopFrame()
		{
			this.frames[this.frameIndex].Release();
			this.frameIndex--;
		}

		internal void PushFrames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				this.PushFrame();
			}
		}

		internal void PopFrames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				this.PopFrame();
			}
		}

		internal void ᝀ() { this.PushFrame(); }
		internal void hql() { this.PushFrame(); }
		internal void frn() { this.PopFrame(); }
		internal void hqh() { this.PopFrame(); }

		internal BondFunctions.Operand ᜍ()
		{
			return this.GetCurrentFrame();
		}

		internal BondFunctions.Operand[] ᜨ()
		{
			return this.GetFrames();
		}
		#endregion

		#region results
		/// <summary>A computed number as a result: NaN and infinities are #NUM! (and 0).</summary>
		internal double ᜇ(double value)
		{
			if (double.IsNaN(value) || double.IsInfinity(value))
			{
				this.SetError(ValueError.Num);
				return 0.0;
			}
			return value;
		}

		internal void ReturnNumber(double value)
		{
			this.GetCurrentFrame().SetNumber(value);
		}

		internal void ReturnZero()
		{
			this.GetCurrentFrame().SetZero();
		}

		internal void ReturnBoolean(bool value)
		{
			this.GetCurrentFrame().SetBoolean(value);
		}

		/// <summary>The pending error goes into the cell (a cell written while no error is pending gets #VALUE!).</summary>
		internal void ᜃ(ref Worksheet2.ValueSink sink)
		{
			sink.SetError(this.Book, this.HasError() ? this.errorValue : ValueError.Value);
		}

		/// <summary>Text as the cell's result, or the error pending.</summary>
		internal void ᜀ(ref Worksheet2.ValueSink sink, ref CharBuffer text)
		{
			if (this.HasError())
			{
				this.ᜃ(ref sink);
				return;
			}
			sink.StoreText(sink.GetTextStore(this.Book), ref text);
		}

		/// <summary>Text read as a number in the book's language: a number, a percentage, a date or a time; else #VALUE!.</summary>
		internal double TextToNumber(ref CharBuffer text)
		{
			FormatCursor cursor = new FormatCursor(this.GetBookContext(), text);
			double value = 0.0;
			int format = 0;
			if (cursor.TryParseNumber(ref value, ref format, true, false))
			{
				return value;
			}
			cursor = new FormatCursor(this.GetBookContext(), text);
			if (cursor.ParseDateTime(ref value, ref format, this.IsDate1904(), DateTime.Now.Year, false))
			{
				return value;
			}
			this.SetError(ValueError.Value);
			return 0.0;
		}

		/// <summary>Text read as TRUE or FALSE in the book's language; else #VALUE!.</summary>
		internal bool TextToBoolean(ref CharBuffer text)
		{
			FormatCursor cursor = new FormatCursor(this.GetBookContext(), text);
			bool value;
			if (cursor.TryParseBoolean(out value))
			{
				return value;
			}
			this.SetError(ValueError.Value);
			return false;
		}

		/// <summary>The date a text gives, without its time (DATEVALUE); false for text that is no date.</summary>
		internal bool TryParseDateValue(ref CharBuffer text, ref double value)
		{
			if (!this.TryParseDateTime(ref text, ref value) || !DateValue.IsInDateRange(value, this.IsDate1904()))
			{
				return false;
			}
			value = Math.Floor(value);
			return true;
		}

		/// <summary>The time of day a text gives, as a fraction of a day (TIMEVALUE); false for text that is no time.</summary>
		internal bool TryParseTimeValue(ref CharBuffer text, ref double value)
		{
			if (!this.TryParseDateTime(ref text, ref value) || !DateValue.IsValidTime(value, this.IsDate1904()))
			{
				return false;
			}
			value -= Math.Floor(value);
			return true;
		}

		private bool TryParseDateTime(ref CharBuffer text, ref double value)
		{
			FormatCursor cursor = new FormatCursor(this.GetBookContext(), text);
			int format = 0;
			return cursor.ParseDateTime(ref value, ref format, this.IsDate1904(), DateTime.Now.Year, false);
		}
		#endregion
	}
}
