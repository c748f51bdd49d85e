using System;

using SpreadsheetGear;

internal partial class Worksheet2
{
	/// <summary>
	/// A formula cell's result and calculation state. extraFlag keeps the result kind
	/// (CalcResult) in its low three bits, and whether the cell waits to be calculated, is being
	/// calculated or waits on the engine's change list in the bits above. NumberValue holds the
	/// number, the boolean (0 or 1), the error number or the slot of the text in the sheet's
	/// texts, as the kind says. kindFlag keeps the cell's flags (CellFlags).
	/// </summary>
	internal partial struct ValueSink
	{
		[Flags]
		internal enum CellFlags : byte
		{
			None = 0,
			Locked = 1,
			Default = 2,
			Shared = 4
		}

		private const byte KindMask = 0x07;
		private const byte PendingBit = 0x10;
		private const byte CalculatingBit = 0x20;
		private const byte DirtyBit = 0x40;

		#region result kind and value
		internal Worksheet2.CalcResult ValueKind()
		{
			return (Worksheet2.CalcResult)(this.extraFlag & KindMask);
		}

		internal Worksheet2.CalcResult GetResultKind()
		{
			return this.ValueKind();
		}

		internal void SetKind(CalcEngine info, Worksheet2.CalcResult kind)
		{
			this.extraFlag = (byte)((this.extraFlag & ~KindMask) | (int)kind);
		}

		/// <summary>Empty text as the result (a formula of "").</summary>
		internal void ᜌ(CalcEngine info)
		{
			this.SetKind(info, Worksheet2.CalcResult.Kind5);
		}

		internal ValueError ReadError()
		{
			return (ValueError)(int)this.NumberValue;
		}

		internal void StoreError(ValueError error)
		{
			this.NumberValue = (int)error;
		}

		internal bool ReadLogical()
		{
			return this.NumberValue != 0.0;
		}

		internal bool GetBoolean()
		{
			return this.NumberValue != 0.0;
		}

		internal void SetBoolean(bool value)
		{
			this.NumberValue = value ? 1.0 : 0.0;
		}

		internal int RawIndex()
		{
			return (int)this.NumberValue;
		}

		internal int TextSlot()
		{
			return (int)this.NumberValue;
		}

		/// <summary>The number the cell holds, 0 for any other result.</summary>
		internal double GetValue()
		{
			return this.ValueKind() == Worksheet2.CalcResult.Kind1 ? this.NumberValue : 0.0;
		}

		internal bool IsEmptyCell()
		{
			return this.ValueKind() == Worksheet2.CalcResult.Kind0;
		}

		internal CellFlags GetFlags()
		{
			return (CellFlags)this.kindFlag;
		}

		internal void SetFlags(CellFlags flags)
		{
			this.kindFlag = (byte)flags;
		}

		/// <summary>Stores a calculated number, or the error pending in state; NaN and infinities are stored as #NUM!.</summary>
		internal void SetNumber(ref CalculationEngine.EvalState state, double value)
		{
			if (state.HasError())
			{
				state.ᜃ(ref this);
				return;
			}
			if (double.IsNaN(value) || double.IsInfinity(value))
			{
				this.SetError(state.Book, ValueError.Num);
				return;
			}
			this.SetKind(state.Book, Worksheet2.CalcResult.Kind1);
			this.NumberValue = value;
		}

		internal void ᜀ(ref CalculationEngine.EvalState state, double value)
		{
			this.SetNumber(ref state, value);
		}

		/// <summary>A number a function computed, unless an error is pending (then the error).</summary>
		internal void StoreNumber(ref CalculationEngine.EvalState state, double value)
		{
			if (state.HasError())
			{
				state.ᜃ(ref this);
				return;
			}
			this.SetNumber(ref state, value);
		}

		internal void SetCheckedNumber(ref CalculationEngine.EvalState state, double value)
		{
			this.StoreNumber(ref state, value);
		}

		internal void SetNumberChecked(ref CalculationEngine.EvalState state, double value)
		{
			this.StoreNumber(ref state, value);
		}

		internal void ᜂ(ref CalculationEngine.EvalState state, double value)
		{
			this.StoreNumber(ref state, value);
		}

		internal void ᜃ(ref CalculationEngine.EvalState state, double value)
		{
			this.StoreNumber(ref state, value);
		}

		/// <summary>The aggregate a function left in the state's accumulator (or its pending error).</summary>
		internal void SetFromAccumulator(ref CalculationEngine.EvalState state)
		{
			this.StoreNumber(ref state, state.Accumulator);
		}

		internal void StoreResult(ref CalculationEngine.EvalState state)
		{
			this.StoreNumber(ref state, state.Accumulator);
		}

		internal void ᜏ(ref CalculationEngine.EvalState state)
		{
			this.StoreNumber(ref state, state.Accumulator);
		}

		/// <summary>Text as the result, kept in the sheet's texts.</summary>
		internal void SetText(Worksheet2 sheet, ref CharBuffer text)
		{
			this.StoreText(sheet.formulaCache, ref text);
		}

		/// <summary>Stores text in the sheet's texts; the cell keeps its slot.</summary>
		internal void StoreText(ValuePool<CharBuffer> store, ref CharBuffer text)
		{
			this.NumberValue = store.Add(new CharBuffer(ref text));
			this.extraFlag = (byte)((this.extraFlag & ~KindMask) | (int)Worksheet2.CalcResult.Kind2);
		}
		#endregion

		#region where the cell is
		/// <summary>The column of the cell's block.</summary>
		internal Calculation2 GetContext(CalcEngine info)
		{
			return info.GetCellBlocks()[this.blockIndex].Owner;
		}

		/// <summary>The block of the cell's formula.</summary>
		internal int FormulaIndex()
		{
			return this.blockIndex;
		}

		internal int NodeIndex()
		{
			return this.blockIndex;
		}

		/// <summary>The cell's formula: an array formula is read as a whole (Option2; relative when it covers more than one cell).</summary>
		internal ItemState GetMode(CalcEngine info, out bool relative)
		{
			return this.GetBooleanResultOf(info, out relative);
		}

		internal BondFunctions.Expression ᜄ(CalcEngine info)
		{
			return this.GetExpression(info);
		}

		/// <summary>The cell's formula was rewritten: its result is calculated again.</summary>
		internal void Detach()
		{
			this.SetDirty(true);
		}

		internal void dkp()
		{
			this.SetDirty(true);
		}

		/// <summary>The cell belongs to another block (see Calculation2.CellNode).</summary>
		internal void SetBlock(int index)
		{
			this.blockIndex = index;
		}

		/// <summary>The block notified when the cell's rows change (see Calculation2.NotifyDependents).</summary>
		internal int DependentIndex()
		{
			return this.blockIndex;
		}

		internal int GetColumn(CalcEngine info)
		{
			return this.GetContext(info).contextId;
		}

		internal Worksheet2 GetOwner(CalcEngine info)
		{
			return this.GetContext(info).context;
		}

		internal ValuePool<CharBuffer> GetTextStore(CalcEngine info)
		{
			return this.GetOwner(info).formulaCache;
		}

		internal CharBuffer[] GetTexts(CalcEngine info)
		{
			return this.GetOwner(info).formulaCache.GetItems();
		}

		internal static CharBuffer[] SheetTexts(Worksheet2 sheet)
		{
			return sheet.formulaCache.GetItems();
		}
		#endregion

		/// <summary>The result as a column keeps a constant (a number, a truth value or an error); false for text.</summary>
		internal bool HoldResult(out Calculation2.HeldCell held)
		{
			held = default(Calculation2.HeldCell);
			switch (this.ValueKind())
			{
			case Worksheet2.CalcResult.Number:
				held.Kind = Calculation2.BlockKind.Number;
				held.Number = this.NumberValue;
				return true;
			case Worksheet2.CalcResult.Logical:
				held.Kind = Calculation2.BlockKind.Code;
				held.Code = this.NumberValue != 0.0 ? 1 : 0;
				return true;
			case Worksheet2.CalcResult.Error:
				held.Kind = Calculation2.BlockKind.Code;
				held.Code = Calculation2.ToCode(this.ReadError());
				return true;
			case Worksheet2.CalcResult.Empty:
				return true;
			}
			return false;
		}

		/// <summary>
		/// Precision as displayed was switched on: a formula cell of a sheet with number formats is
		/// calculated again, so that its result is rounded as shown (see BondFunctions.ui).
		/// </summary>
		internal void ApplyFormat(bool hasFormats)
		{
			if (hasFormats)
			{
				this.SetDirty(true);
			}
		}

		#region calculation state
		internal bool IsDirty()
		{
			return (this.extraFlag & DirtyBit) != 0;
		}

		internal void SetDirty(bool value)
		{
			this.extraFlag = (byte)(value ? this.extraFlag | DirtyBit : this.extraFlag & ~DirtyBit);
		}

		internal bool IsCalculating()
		{
			return (this.extraFlag & CalculatingBit) != 0;
		}

		internal void BeginEvaluate()
		{
			this.extraFlag |= CalculatingBit;
		}

		/// <summary>The cell has its new result: it is no longer dirty.</summary>
		internal void EndEvaluate()
		{
			this.extraFlag = (byte)(this.extraFlag & ~(CalculatingBit | DirtyBit));
		}

		internal bool IsPendingChange()
		{
			return (this.extraFlag & PendingBit) != 0;
		}

		internal void SetPendingChange(bool value)
		{
			this.extraFlag = (byte)(value ? this.extraFlag | PendingBit : this.extraFlag & ~PendingBit);
		}

		/// <summary>The cell is calculated again at the next pass, and its chain has work.</summary>
		internal void Invalidate(CalcEngine info)
		{
			this.SetDirty(true);
			CellChain chain = this.GetRunHead(info);
			if (chain != null)
			{
				chain.SetFlag(false);
			}
		}

		/// <summary>
		/// Whether reading the cell now needs a calculation first: it is dirty and not already being
		/// calculated (a cell read while it is calculated is a circular reference and keeps its
		/// last value).
		/// </summary>
		internal bool NeedsCalculation(ref CalculationEngine.EvalState state)
		{
			return (this.extraFlag & (DirtyBit | CalculatingBit)) == DirtyBit;
		}

		/// <summary>
		/// Calculates the cell before it is read, when it is dirty. The cell is the one at the
		/// state's cursor row in the column of its block (every reader locates the cell there first).
		/// </summary>
		internal void EnsureCalculated(ref CalculationEngine.EvalState state)
		{
			if (this.NeedsCalculation(ref state))
			{
				this.EnsureCalculated(ref state, this.GetContext(state.Book), state.CursorInfo.Row);
			}
		}

		internal void EnsureCalculated(ref CalculationEngine.EvalState state, Calculation2 context, int row)
		{
			if (this.NeedsCalculation(ref state) && context != null)
			{
				state.EvaluateCell(context, row);
			}
		}

		internal void Calculate(ref CalculationEngine.EvalState state)
		{
			this.EnsureCalculated(ref state);
		}

		/// <summary>Calculates the cell at row, when it is dirty, with the workbook set's own state.</summary>
		internal void EnsureCalculated(CalcEngine info, int row)
		{
			if ((this.extraFlag & (DirtyBit | CalculatingBit)) == DirtyBit)
			{
				info.Engine.CalculateDirtyBlocks();
				this.EnsureCalculated(ref info.Engine.Context.Context, this.GetContext(info), row);
			}
		}

		internal void EnsureCurrent(CalcEngine info, int row)
		{
			this.EnsureCalculated(info, row);
		}

		/// <summary>Calculates the cell at row of column when it is dirty (see Calculation2.Calculate).</summary>
		internal void eax(Calculation2 column, int row)
		{
			this.EnsureCalculated(column.GetWorkbook(), row);
		}
		#endregion
		#region reading the cell from a column's runs (see Calculation2)
		/// <summary>The cell's value into the running sum: numbers are added, errors recorded, the rest skipped.</summary>
		internal void Push(ref CalculationEngine.EvalState state)
		{
			this.EnsureCalculated(ref state);
			switch (this.ValueKind())
			{
				case Worksheet2.CalcResult.Kind1:
					state.RangeState.Add(this.NumberValue);
					break;
				case Worksheet2.CalcResult.Kind4:
					state.SetError(this.ErrorCode());
					break;
			}
		}

		internal void Resolve(ref CalculationEngine.EvalState state)
		{
			this.Push(ref state);
		}

		/// <summary>Like Resolve; false unless a number was added.</summary>
		internal bool TryResolve(ref CalculationEngine.EvalState state)
		{
			this.Push(ref state);
			return this.ValueKind() == Worksheet2.CalcResult.Kind1;
		}

		/// <summary>The cell's value among a range's values (numbers and empty cells).</summary>
		internal void ReadValue(ref CalculationEngine.EvalState state)
		{
			this.EnsureCalculated(ref state);
			this.WriteToSink(ref state);
		}

		internal int EvaluateCriteriaDouble(ref CalculationEngine.EvalState state)
		{
			return this.GetIntValue(ref state);
		}

		internal int CompareDouble(ref CalculationEngine.EvalState state, ref double value)
		{
			return this.CompareToNumber(ref state, ref value);
		}

		/// <summary>
		/// Compared with a boolean: a boolean cell gives the difference (TRUE against FALSE is 1),
		/// an empty cell counts as FALSE, a number gives -2 and text 2; an error is recorded and gives 1.
		/// </summary>
		internal int CompareTo(ref CalculationEngine.EvalState state, bool value)
		{
			this.EnsureCalculated(ref state);
			switch (this.ValueKind())
			{
				case Worksheet2.CalcResult.Kind3:
					return (this.GetBoolean() ? 1 : 0) - (value ? 1 : 0);
				case Worksheet2.CalcResult.Kind0:
					return value ? -1 : 0;
				case Worksheet2.CalcResult.Kind1:
					return -2;
				case Worksheet2.CalcResult.Kind4:
					state.SetError(this.ErrorCode());
					return 1;
				default:
					return 2;
			}
		}

		/// <summary>0 when the cell holds exactly value (NaN never matches).</summary>
		internal int MatchNumber(ref CalculationEngine.EvalState state, ref double value)
		{
			this.EnsureCalculated(ref state);
			return this.ValueKind() == Worksheet2.CalcResult.Kind1 && this.NumberValue == value ? 0 : 1;
		}

		/// <summary>0 when the cell equals the range's target (numbers, booleans and errors by their codes).</summary>
		internal int Match(ref CalculationEngine.EvalState state, BondFunctions.Operand range)
		{
			this.EnsureCalculated(ref state);
			switch (this.ValueKind())
			{
				case Worksheet2.CalcResult.Kind1:
					return range.CompareNumber(ref state, ref this.NumberValue);
				case Worksheet2.CalcResult.Kind3:
					return range.CompareCode(ref state, this.GetBoolean() ? 1 : 0);
				case Worksheet2.CalcResult.Kind4:
					return range.CompareCode(ref state, Calculation2.ToCode(this.ErrorCode()));
				case Worksheet2.CalcResult.Kind0:
					return range.IsEmptyTarget() ? 0 : -1;
				default:
					return -1;
			}
		}

		/// <summary>Whether the cell's value meets the criteria.</summary>
		internal bool Matches(ref CalculationEngine.EvalState state, Worksheet2 sheet, ref CalculationEngine.CriteriaMatcher criteria)
		{
			this.EnsureCalculated(ref state);
			switch (this.ValueKind())
			{
				case Worksheet2.CalcResult.Kind1:
					return criteria.MatchesNumber(ref state, this.NumberValue);
				case Worksheet2.CalcResult.Kind2:
					return criteria.MatchesValue(ref state, ref this.GetTexts(state.Book)[this.TextSlot()]);
				case Worksheet2.CalcResult.Kind3:
					return criteria.MatchesBoolean(ref state, this.GetBoolean());
				case Worksheet2.CalcResult.Kind4:
					return criteria.MatchesError(ref state, this.ErrorCode());
				case Worksheet2.CalcResult.Kind5:
					CharBuffer empty = CharBuffer.EmptyText;
					return criteria.MatchesValue(ref state, ref empty);
				default:
					return criteria.MatchesEmpty;
			}
		}

		/// <summary>A cell a sum visits past the calculated run: its number counts, an error is recorded.</summary>
		internal bool Visit(ref CalculationEngine.EvalState state, ref CalculationEngine.RangeCursor cursor)
		{
			this.EnsureCalculated(ref state);
			switch (this.ValueKind())
			{
				case Worksheet2.CalcResult.Kind1:
					cursor.position++;
					state.RangeState.Add(this.NumberValue);
					return true;
				case Worksheet2.CalcResult.Kind4:
					state.SetError(this.ErrorCode());
					return false;
				default:
					return false;
			}
		}
		#endregion
	}
}
