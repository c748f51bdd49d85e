/*
 * Area-reference nodes of a formula tree. Each holds a rectangle whose corners may be absolute or
 * relative to the evaluating cell, and turns it into formula text, a binary token, a reference
 * operand or one cell's value. ArrayNode2 holds the shared steps: ResolveBounds shifts relative
 * corners by the current cell and leaves the ordered bounds in four state fields, and
 * GetCellFromSheet reads those fields right after to pick one cell. SheetAreaNode binds the area
 * to a fixed worksheet. SheetRef binds it to an AreaReference, whose sheet counts only when its
 * first and last bindings are one object. The value-kind subclasses reduce the area to one cell
 * unless HasRecalc is set.
 */
using SpreadsheetGear;

internal partial class BondFunctions
{
	internal partial class ArrayNode2 : Expression
	{
		#region GetCell
		/// <summary>
		/// ResolveBounds compares this sheet with the state's current sheet. The base node has no
		/// sheet of its own, so it answers with the state's sheet.
		/// </summary>
		internal virtual Worksheet2 GetTargetSheet(ref CalculationEngine.EvalState state)
		{
			return state.GetSheet();
		}
		/// <summary>
		/// The base mapping keeps the sheet it is given. SheetRef overrides this.
		/// </summary>
		internal virtual Worksheet2 MapTargetSheet(Worksheet2 sheet)
		{
			return sheet;
		}
		#endregion

		#region OutsideRange
		/// <summary>
		/// Resolves the area for the given row and column, then answers true when that area does
		/// not fit: its last row passes 65535 or its last column passes 255.
		/// </summary>
		protected override bool ContainsArgument(int row, int column)
		{
			Range2 range;
			GetRange(row, column, out range);
			return range.LastRow() > 65535 || range.LastColumn() > 255;
		}
		#endregion

		#region ParseFormula
		/// <summary>
		/// Writes the area as formula text for the current cell. Relative corners are shifted by
		/// the cell's row and column, and AppendAreaReference renders the result in state.RefStyle.
		/// </summary>
		internal override void Compare(ref CalculationEngine.EvalState state, Expression parent, ref CharBuffer text)
		{
			WritePrefix(parent, ref text);

			bool firstRowRelative = IsRowStartRelative();
			bool firstColumnRelative = IsColStartRelative();
			bool lastRowRelative = IsRowEndRelative();
			bool lastColumnRelative = IsColEndRelative();

			// Adjust for current cell.
			int currentCellRow = state.GetFirstIndex();
			// The sum is masked with 1048575, so a shift past either end wraps around. An offset
			// of -10 at row 3 gives -7 & 1048575 = 1048569.
			int resultR1 = firstRowRelative ? (RowStart + currentCellRow) & 1048575 : RowStart;
			int resultR2 = lastRowRelative ? (RowEnd + currentCellRow) & 1048575 : RowEnd;

			int currentCellCol = state.GetLastIndex();
			// Columns wrap the same way, within 0..16383.
			int resultC1 = firstColumnRelative ? (ColStart + currentCellCol) & 16383 : ColStart;
			int resultC2 = lastColumnRelative ? (ColEnd + currentCellCol) & 16383 : ColEnd;

			// A relative corner can land beyond the other one: a relative first row of offset 2 at
			// row 0 gives 2, while an absolute last row may be 1. The pair is then swapped so the
			// text reads low to high, and the relative flags move with their bounds.
			// IsRowStartRelative is read again because firstRowRelative has already been
			// overwritten.
			if (resultR1 > resultR2)
			{
				// When the state is locked and either row is relative, the rows keep the order
				// just computed.
				if (!state.IsLocked || !(firstRowRelative | lastRowRelative))
				{
					firstRowRelative = lastRowRelative;
					lastRowRelative = IsRowStartRelative();
					int r = resultR1;
					resultR1 = resultR2;
					resultR2 = r;
				}
			}

			// Columns follow the same swap rule as rows, with the same lock exception.
			if (resultC1 > resultC2)
			{
				if (!state.IsLocked || !(firstColumnRelative | lastColumnRelative))
				{
					firstColumnRelative = lastColumnRelative;
					lastColumnRelative = IsColStartRelative();
					int c = resultC1;
					resultC1 = resultC2;
					resultC2 = c;
				}
			}

			// AppendAreaReference takes absolute flags, so each relative flag is negated.
			state.Book.AppendAreaReference(resultR1, resultC1, resultR2, resultC2, state.GetBaseIndex(), state.GetCurrentRow(), !firstRowRelative, !firstColumnRelative, !lastRowRelative, !lastColumnRelative, true, false, state.RefStyle, ref text);
			// The collection indexer and the suffix follow the reference text, closing what
			// WritePrefix opened.
			WriteCollectionIndexer(ref state, ref text);
			WriteSuffix(parent, ref text);
		}
		#endregion

		#region WriteBinary
		/// <summary>
		/// Encodes the area as a binary token. The raw bounds are staged in state fields: rows in
		/// EvalDepth and RecursionLevel, columns in Counter and FnNesting. This lets FixAddress
		/// adjust them in place. If either call fails, only a reference-error token is written.
		/// </summary>
		internal override void WriteBinary(ref CalculationEngine.EvalState state)
		{
			Criteria.CriteriaOperator kind = GetNodeKind();
			state.EvalDepth = RowStart;
			state.RecursionLevel = RowEnd;
			state.Counter = ColStart;
			state.FnNesting = ColEnd;
			if (!FixAddress(ref state.EvalDepth, ref state.RecursionLevel, 65535, RangeUtil.LastRow, state.PreviousToken.Tag, IsRowStartRelative(), IsRowEndRelative(), state.GetFirstIndex(), state.UseRelativeTokens)
				|| !FixAddress(ref state.Counter, ref state.FnNesting, 255, RangeUtil.LastColumn, state.PreviousToken.Code, IsColStartRelative(), IsColEndRelative(), state.GetLastIndex(), state.UseRelativeTokens))
			{
				state.WriteRefError();
				return;
			}
			// With relative tokens on and relative rows present, the token kind is moved 8 codes
			// further.
			if (state.UseRelativeTokens & HasRelativeRows())
			{
				kind = (Criteria.CriteriaOperator)((int)kind + 8);
			}
			state.PreviousToken.WriteToken(kind);
			state.PreviousToken.WriteWord(state.EvalDepth);
			state.PreviousToken.WriteWord(state.RecursionLevel);
			// Each column word carries its corner's row-relative flag in bit 15 and its
			// column-relative flag in bit 14. For example, column 3 with both flags set is written
			// as 3 | 32768 | 16384 = 49155.
			int tmp = state.Counter;
			if (IsRowStartRelative())
				tmp |= (1 << 15);
			if (IsColStartRelative())
				tmp |= (1 << 14);
			state.PreviousToken.WriteWord(tmp);
			tmp = state.FnNesting;
			if (IsRowEndRelative())
				tmp |= (1 << 15);
			if (IsColEndRelative())
				tmp |= (1 << 14);
			state.PreviousToken.WriteWord(tmp);
		}
		#endregion

		/// <summary>
		/// Picks the one cell of this area that applies to the current cell, on the state's sheet.
		/// </summary>
		protected Calculation2 GetCellOnCurrentSheet(ref CalculationEngine.EvalState state)
		{
			return GetCellFromSheet(ref state, state.GetSheet());
		}

		/// <summary>
		/// After ResolveBounds, EvalDepth..RecursionLevel is the row span and Counter..FnNesting is
		/// the column span. Without a pending update, the cell comes from intersecting those spans
		/// with the row from GetBaseIndex and the column from GetCurrentRow, and a miss gives
		/// #VALUE!. With a pending update, the cell is found by position inside the area, and a
		/// miss gives #N/A.
		/// </summary>
		protected Calculation2 GetCellFromSheet(ref CalculationEngine.EvalState state, WorksheetBase sheet)
		{
			ResolveBounds(ref state);
			if (!state.HasPendingUpdate())
			{
				int row = state.GetBaseIndex();
				int column = state.GetCurrentRow();
				// When the row is inside the span, the result uses the same column if that is
				// inside too, or else the only column of a one-column area. For example, rows 1..4
				// in the single column 1, seen from row 3 and column 4, give column 1 at row 3.
				if (row >= state.EvalDepth && row <= state.RecursionLevel)
				{
					if (column >= state.Counter && column <= state.FnNesting)
					{
						return state.CursorInfo.GetCell(sheet.GetColumn(column), row);
					}
					if (state.Counter == state.FnNesting)
					{
						return state.CursorInfo.GetCell(sheet.GetColumn(state.Counter), row);
					}
				}
				else if (column >= state.Counter && column <= state.FnNesting)
				{
					if (state.EvalDepth == state.RecursionLevel)
					{
						return state.CursorInfo.GetCell(sheet.GetColumn(column), state.EvalDepth);
					}
				}
				else if (state.EvalDepth == state.RecursionLevel && state.Counter == state.FnNesting)
				{
					return state.CursorInfo.GetCell(sheet.GetColumn(state.Counter), state.EvalDepth);
				}
			}
			else
			{
				// A one-row or one-column span keeps its only index; otherwise MinIndex steps into
				// the rows and MaxIndex into the columns. With rows 2..4 and MinIndex 1 the row is
				// 3. With MinIndex 5 it is 7, which is past row 4, so an error is counted and the
				// result is #N/A.
				int row = state.EvalDepth == state.RecursionLevel ? state.EvalDepth : state.EvalDepth + state.MinIndex;
				int column = state.Counter == state.FnNesting ? state.Counter : state.Counter + state.MaxIndex;
				if (row <= state.RecursionLevel && column <= state.FnNesting)
				{
					return state.CursorInfo.GetCell(sheet.GetColumn(column), row);
				}
				state.IncrementErrorCount();
				return WorksheetBase.ErrorColumn(ref state, ValueError.NA);
			}
			return WorksheetBase.ErrorColumn(ref state, ValueError.Value);
		}

		/// <summary>
		/// Stores this area's corners for the current cell in the four bound fields, each pair in
		/// ascending order. Unlike Compare, it always orders the pair, whatever IsLocked says.
		/// </summary>
		protected void ResolveBounds(ref CalculationEngine.EvalState state)
		{
			int offset = state.GetFirstIndex();
			int first = IsRowStartRelative() ? (RowStart + offset) & 1048575 : RowStart;
			int last = IsRowEndRelative() ? (RowEnd + offset) & 1048575 : RowEnd;
			if (first <= last)
			{
				state.EvalDepth = first;
				state.RecursionLevel = last;
			}
			else
			{
				state.EvalDepth = last;
				state.RecursionLevel = first;
			}
			offset = state.GetLastIndex();
			first = IsColStartRelative() ? (ColStart + offset) & 16383 : ColStart;
			last = IsColEndRelative() ? (ColEnd + offset) & 16383 : ColEnd;
			if (first <= last)
			{
				state.Counter = first;
				state.FnNesting = last;
			}
			else
			{
				state.Counter = last;
				state.FnNesting = first;
			}
			// Nothing more is done unless IsDirty is set and HasRelativeRows is true.
			if (!state.IsDirty)
			{
				return;
			}
			if (!HasRelativeRows())
			{
				return;
			}
			// Applies when the target sheet is the current sheet and neither recalculation nor
			// spill is pending. The resolved area must then contain CurrentValue; if it does not,
			// the state gets #REF!. In both outcomes the bounds stay as resolved.
			if (!(state.HasRecalc() | state.HasSpill()) && object.ReferenceEquals(GetTargetSheet(ref state), state.CurrentSheet))
			{
				if (!state.CurrentValue.IsWithin(state.EvalDepth, state.Counter, state.RecursionLevel, state.FnNesting))
				{
					state.SetError(ValueError.Ref);
				}
				return;
			}
			// In the remaining cases the rows are resolved again from the offset GetBaseIndex
			// minus MinIndex, while the columns keep their values. For example, base 10 with
			// MinIndex 4 gives offset 6, so a relative first row of 1 becomes 7.
			offset = state.GetBaseIndex() - state.MinIndex;
			first = IsRowStartRelative() ? (RowStart + offset) & 1048575 : RowStart;
			last = IsRowEndRelative() ? (RowEnd + offset) & 1048575 : RowEnd;
			if (first <= last)
			{
				state.EvalDepth = first;
				state.RecursionLevel = last;
				return;
			}
			state.EvalDepth = last;
			state.RecursionLevel = first;
		}

		protected WorksheetBase GetSheetBase(ref CalculationEngine.EvalState state)
		{
			return state.GetSheet();
		}

		/// <summary>
		/// Builds a node of another kind through the calculator, on the context's target, keeping
		/// the same corners and relative flags.
		/// </summary>
		protected override Expression CloneWithKind(ref CalculationEngine.CellRefContext context, Criteria.CriteriaOperator kind)
		{
			return context.Calculator.CreateRangeNode(kind, context.Target, RowStart, IsRowStartRelative(), ColStart, IsColStartRelative(), RowEnd, IsRowEndRelative(), ColEnd, IsColEndRelative(), context.Reference);
		}
	}

	/// <summary>
	/// Area on the evaluating sheet that yields a single cell's value.
	/// </summary>
	internal sealed class AreaValueNode : ArrayNode2
	{
		internal AreaValueNode(int r1, bool r1Relative, int c1, bool c1Relative, int r2, bool r2Relative, int c2, bool c2Relative)
			: base(Criteria.CriteriaOperator.AreaValue, r1, r1Relative, c1, c1Relative, r2, r2Relative, c2, c2Relative)
		{
		}
		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			// Pushes the value of the cell chosen by GetCellOnCurrentSheet.
			GetCellOnCurrentSheet(ref state).PushValue(ref state, operand);
		}
		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand operand)
		{
			// An array formula takes the area whole and spreads over its cells.
			if (state.HasRecalc())
			{
				base.PrepareOperand(ref state, operand);
				return;
			}
			GetCellOnCurrentSheet(ref state).PushValue(ref state, operand);
		}
	}

	/// <summary>
	/// Area bound to the worksheet held in sheet. Every reference and cell lookup uses that sheet
	/// instead of the state's.
	/// </summary>
	internal class SheetAreaNode : ArrayNode2
	{
		protected readonly Worksheet2 sheet;

		/// <summary>
		/// Equal only when the base parts match and both nodes hold the same worksheet instance.
		/// GetHashCode mixes in that sheet, so equal nodes hash alike.
		/// </summary>
		internal override bool KeyEquals(Expression other)
		{
			if (!base.KeyEquals(other))
			{
				return false;
			}
			SheetAreaNode node = (SheetAreaNode)other;
			return object.ReferenceEquals(sheet, node.sheet);
		}
		public override int GetHashCode()
		{
			return HashUtil.CombineTwo(sheet.GetBaseHashCode(), base.GetHashCode());
		}

		#region Constructor
		internal SheetAreaNode(Criteria.CriteriaOperator kind, Worksheet2 sheet, int r1, bool r1Relative, int c1, bool c1Relative, int r2, bool r2Relative, int c2, bool c2Relative, ItemState mode)
			: base(kind, ComputeFlags(r1Relative, c1Relative, r2Relative, c2Relative, mode, kind), r1, r1Relative, c1, c1Relative, r2, r2Relative, c2, c2Relative)
		{
			this.sheet = sheet;
		}
		#endregion

		/// <summary>
		/// Builds the flags from how relative the corners are. One bit group is added when any
		/// corner is relative, with its variant chosen by whether mode is Option2. Another group is
		/// added when not all corners are relative, then ReturnsValue or Optional according to
		/// IsSecondGroupRange.
		/// </summary>
		private static FunctionFlags ComputeFlags(bool firstRowRelative, bool firstColumnRelative, bool lastRowRelative, bool lastColumnRelative, ItemState mode, Criteria.CriteriaOperator kind)
		{
			bool anyRelative = firstRowRelative | firstColumnRelative | lastRowRelative | lastColumnRelative;
			bool allRelative = firstRowRelative & firstColumnRelative & lastRowRelative & lastColumnRelative;
			FunctionFlags flags = (FunctionFlags)((anyRelative ? 32769 | (mode == ItemState.Option2 ? 32 : 16) : 0)
				| (!allRelative ? 32802 : 0)
				| (int)(BondFunctions.IsSecondGroupRange(kind) ? FunctionFlags.ReturnsValue : FunctionFlags.Optional));
			// When a start and end differ in relativity, such as a relative first row with an
			// absolute last row, Unshared is added.
			if (firstRowRelative ^ lastRowRelative | firstColumnRelative ^ lastColumnRelative)
			{
				flags |= FunctionFlags.Unshared;
			}
			return flags;
		}

		/// <summary>
		/// ResolveBounds runs first, so the state already carries this area's bounds when it goes
		/// to AssignReference with the fixed sheet.
		/// </summary>
		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			ResolveBounds(ref state);
			operand.AssignReference(GetOwnSheetBase(ref state), ref state);
		}
		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand operand)
		{
			ResolveBounds(ref state);
			operand.AssignReference(GetOwnSheetBase(ref state), ref state);
		}
		/// <summary>
		/// This and the scalar conversions that follow all work on the one cell that GetCellOnSheet
		/// picks from the fixed sheet.
		/// </summary>
		internal override int EvaluateAsInt(ref CalculationEngine.EvalState state)
		{
			return GetCellOnSheet(ref state).ᜎ(ref state);
		}
		internal override int EvaluateAsBoolean(ref CalculationEngine.EvalState state, bool value)
		{
			return GetCellOnSheet(ref state).ToBoolean(ref state, value);
		}
		internal override int EvaluateAsDouble(ref CalculationEngine.EvalState state, ref double value)
		{
			return GetCellOnSheet(ref state).ToDouble(ref state, ref value);
		}
		internal override int EvaluateAsReference(ref CalculationEngine.EvalState state, ref CharBuffer text)
		{
			return GetCellOnSheet(ref state).ToText(ref state, ref text);
		}
		internal override int EvaluateAsNode(ref CalculationEngine.EvalState state, Expression node)
		{
			return GetCellOnSheet(ref state).ToNode(ref state, node);
		}
		internal override int EvaluateAsOperand(ref CalculationEngine.EvalState state, Operand operand)
		{
			return GetCellOnSheet(ref state).ToOperand(ref state, operand);
		}
		internal override int EvaluateAsErrorCode(ref CalculationEngine.EvalState state)
		{
			return GetCellOnSheet(ref state).ᜏ(ref state);
		}
		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			GetCellOnSheet(ref state).ToRecord(ref state, ref sink);
		}
		/// <summary>
		/// Resolves the bounds, then hands the whole area to the sheet's ForEachCell.
		/// </summary>
		internal override void EvaluateAndStore(ref CalculationEngine.EvalState state)
		{
			ResolveBounds(ref state);
			GetOwnSheetBase(ref state).ForEachCell(ref state);
		}
		internal override bool EvaluateAsLogical(ref CalculationEngine.EvalState state)
		{
			return GetCellOnSheet(ref state).ᜐ(ref state);
		}
		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			return GetCellOnSheet(ref state).ᜑ(ref state);
		}
		/// <summary>
		/// Resolves the bounds before the sheet's ClearRange is called with the state.
		/// </summary>
		internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
		{
			ResolveBounds(ref state);
			GetOwnSheetBase(ref state).ClearRange(ref state);
		}
		internal override void ApplyReferenceResult(ref CalculationEngine.EvalState state, ref CharBuffer text)
		{
			GetCellOnSheet(ref state).ᜂ(ref state, ref text);
		}
		/// <summary>
		/// Returning the fixed sheet makes the current-sheet check in ResolveBounds compare against
		/// it.
		/// </summary>
		internal override Worksheet2 GetTargetSheet(ref CalculationEngine.EvalState state)
		{
			return sheet;
		}
		protected Calculation2 GetCellOnSheet(ref CalculationEngine.EvalState state)
		{
			return GetCellFromSheet(ref state, sheet);
		}
		protected WorksheetBase GetOwnSheetBase(ref CalculationEngine.EvalState state)
		{
			return sheet;
		}
	}

	/// <summary>
	/// Value kind of the fixed-sheet area. Like AreaValueNode, it reduces to one cell unless
	/// HasRecalc is set.
	/// </summary>
	internal sealed class SheetAreaValueNode : SheetAreaNode
	{
		internal SheetAreaValueNode(Worksheet2 sheet, int r1, bool r1Relative, int c1, bool c1Relative, int r2, bool r2Relative, int c2, bool c2Relative, ItemState mode)
			: base(Criteria.CriteriaOperator.AreaValue, sheet, r1, r1Relative, c1, c1Relative, r2, r2Relative, c2, c2Relative, mode)
		{
		}
		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			GetCellOnSheet(ref state).PushValue(ref state, operand);
		}
		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand operand)
		{
			// An array formula takes the area whole and spreads over its cells.
			if (state.HasRecalc())
			{
				base.PrepareOperand(ref state, operand);
				return;
			}
			GetCellOnSheet(ref state).PushValue(ref state, operand);
		}
	}

	/// <summary>
	/// Area whose sheet comes from an AreaReference. Single-cell access needs that reference to
	/// resolve to one binding with a sheet; otherwise it gives #REF!.
	/// </summary>
	internal class SheetRef : ArrayNode2
	{
		protected AreaReference area;

		internal override bool KeyEquals(Expression other)
		{
			return base.KeyEquals(other) && object.ReferenceEquals(area, ((SheetRef)other).area);
		}
		public override int GetHashCode()
		{
			return HashUtil.CombineTwo(base.GetHashCode(), area.GetBaseHashCode());
		}

		#region Constructor
		/// <summary>
		/// Flags follow the same scheme as SheetAreaNode.ComputeFlags, but with different bit
		/// groups and no Unshared step.
		/// </summary>
		internal SheetRef(Criteria.CriteriaOperator kind, AreaReference area, int r1, bool r1Relative, int c1, bool c1Relative, int r2, bool r2Relative, int c2, bool c2Relative, ItemState mode)
			: base(kind, (FunctionFlags)((r1Relative | c1Relative | r2Relative | c2Relative ? 32777 | (mode == ItemState.Option2 ? 32 : 16) : 0)
				| (!(r1Relative & c1Relative & r2Relative & c2Relative) ? 32810 : 0)
				| (int)(BondFunctions.IsSecondGroupRange(kind) ? FunctionFlags.ReturnsValue : FunctionFlags.Optional)), r1, r1Relative, c1, c1Relative, r2, r2Relative, c2, c2Relative)
		{
			this.area = area;
		}
		#endregion

		internal AreaReference Area
		{
			get { return area; }
		}

		/// <summary>
		/// On pass count 0, the area is detached before the base preparation. Initialize attaches
		/// it again after the base initialization on pass count 0.
		/// </summary>
		internal override void Prepare()
		{
			if (GetPassCount() == 0u)
			{
				area.Detach();
			}
			base.Prepare();
		}
		/// <summary>
		/// As in SheetAreaNode, the bounds are resolved first; here the reference goes to the
		/// AreaReference instead of a worksheet.
		/// </summary>
		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			ResolveBounds(ref state);
			operand.AssignReference(area, ref state);
		}
		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand operand)
		{
			ResolveBounds(ref state);
			operand.AssignReference(area, ref state);
		}
		internal override int EvaluateAsInt(ref CalculationEngine.EvalState state)
		{
			return GetCellOnSheet(ref state).ᜎ(ref state);
		}
		internal override int EvaluateAsBoolean(ref CalculationEngine.EvalState state, bool value)
		{
			return GetCellOnSheet(ref state).ToBoolean(ref state, value);
		}
		internal override int EvaluateAsDouble(ref CalculationEngine.EvalState state, ref double value)
		{
			return GetCellOnSheet(ref state).ToDouble(ref state, ref value);
		}
		internal override int EvaluateAsReference(ref CalculationEngine.EvalState state, ref CharBuffer text)
		{
			return GetCellOnSheet(ref state).ToText(ref state, ref text);
		}
		internal override int EvaluateAsNode(ref CalculationEngine.EvalState state, Expression node)
		{
			return GetCellOnSheet(ref state).ToNode(ref state, node);
		}
		internal override int EvaluateAsOperand(ref CalculationEngine.EvalState state, Operand operand)
		{
			return GetCellOnSheet(ref state).ToOperand(ref state, operand);
		}
		internal override int EvaluateAsErrorCode(ref CalculationEngine.EvalState state)
		{
			return GetCellOnSheet(ref state).ᜏ(ref state);
		}
		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			GetCellOnSheet(ref state).ToRecord(ref state, ref sink);
		}
		/// <summary>
		/// The whole area is filled through the AreaReference once the bounds are in the state.
		/// </summary>
		internal override void EvaluateAndStore(ref CalculationEngine.EvalState state)
		{
			ResolveBounds(ref state);
			area.FillValue(ref state);
		}
		internal override bool EvaluateAsLogical(ref CalculationEngine.EvalState state)
		{
			return GetCellOnSheet(ref state).ᜐ(ref state);
		}
		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			return GetCellOnSheet(ref state).ᜑ(ref state);
		}
		/// <summary>
		/// The Area3DValue kind evaluates only the intersected cell. Other kinds prepare the result
		/// slot and push a frame before ResolveBounds, so the reference lands in the new current
		/// frame with this node's bounds.
		/// </summary>
		internal override void ApplyOperatorResult(ref CalculationEngine.EvalState state)
		{
			if (GetNodeKind() == Criteria.CriteriaOperator.Area3DValue)
			{
				GetCellOnSheet(ref state).EvaluateValue(ref state);
				return;
			}
			state.PrepareResultSlot();
			state.PushFrame();
			ResolveBounds(ref state);
			state.GetCurrentFrame().AssignReference(area, ref state);
		}
		/// <summary>
		/// The whole area is assigned through the AreaReference once the bounds are in the state.
		/// </summary>
		internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
		{
			ResolveBounds(ref state);
			area.Assign(ref state);
		}
		internal override void ApplyReferenceResult(ref CalculationEngine.EvalState state, ref CharBuffer text)
		{
			GetCellOnSheet(ref state).ᜂ(ref state, ref text);
		}
		internal override Expression Visit(NodeVisitor visitor)
		{
			return visitor.VisitCellRange(this);
		}
		internal override Expression.ExpressionResult EvaluateArguments(ref CalculationEngine.EvalState state, int index, OperandRank rank)
		{
			ResolveBounds(ref state);
			// The bounds are resolved as for ApplyRangeResult. When the area cannot fill directly,
			// the caller is asked for both array and cell handling.
			if (area.TryFill(ref state, this, rank))
			{
				return Expression.ExpressionResult.Complete;
			}
			return Expression.ExpressionResult.NeedsArray | Expression.ExpressionResult.NeedsCells;
		}
		/// <summary>
		/// The whole area is evaluated through the AreaReference once the bounds are in the state.
		/// </summary>
		internal override void ApplyToChildren(ref CalculationEngine.EvalState state)
		{
			ResolveBounds(ref state);
			area.Evaluate(ref state);
		}
		internal override AreaReference GetSubexpression()
		{
			return area;
		}
		/// <summary>
		/// A sheet is known only when the area's first and last bindings are the same object. An
		/// area with no binding, or with two different ones, gives null.
		/// </summary>
		internal override Worksheet2 GetTargetSheet(ref CalculationEngine.EvalState state)
		{
			ResolvedRef.Binding part = area.GetFirstCellRef();
			if (part != null && object.ReferenceEquals(part, area.GetLastCellRef()))
			{
				return part.GetSheet();
			}
			return null;
		}
		/// <summary>
		/// Ignores the sheet it is given and answers as GetTargetSheet does.
		/// </summary>
		internal override Worksheet2 MapTargetSheet(Worksheet2 sheet)
		{
			ResolvedRef.Binding part = area.GetFirstCellRef();
			if (part != null && object.ReferenceEquals(part, area.GetLastCellRef()))
			{
				return part.GetSheet();
			}
			return null;
		}
		internal override void Initialize(CalculationEngine engine)
		{
			base.Initialize(engine);
			if (GetPassCount() == 0u)
			{
				area.Attach();
			}
		}

		#region ParseFormula
		/// <summary>
		/// TryWriteTo writes the area's sheet part. Only when it succeeds does the base write the
		/// corners, and it is given a null parent because BeginFormat and EndFormat here already do
		/// the wrapping.
		/// </summary>
		internal override void Compare(ref CalculationEngine.EvalState state, Expression parent, ref CharBuffer text)
		{
			BeginFormat(parent, ref text);
			if (area.TryWriteTo(ref state, ref text))
			{
				base.Compare(ref state, null, ref text);
			}
			EndFormat(parent, ref text);
		}
		#endregion

		#region WriteBinary
		/// <summary>
		/// Same layout as the base token, with four differences: the area reference comes before
		/// the four bound words, TryAdjustBounds runs with relative tokens off, the kind is never
		/// shifted, and a failure writes an area error that carries the reference.
		/// </summary>
		internal override void WriteBinary(ref CalculationEngine.EvalState state)
		{
			state.EvalDepth = RowStart;
			state.RecursionLevel = RowEnd;
			state.Counter = ColStart;
			state.FnNesting = ColEnd;
			if (!TryAdjustBounds(ref state.EvalDepth, ref state.RecursionLevel, 65535, RangeUtil.LastRow, state.PreviousToken.Tag, IsRowStartRelative(), IsRowEndRelative(), state.GetFirstIndex(), false)
				|| !TryAdjustBounds(ref state.Counter, ref state.FnNesting, 255, RangeUtil.LastColumn, state.PreviousToken.Code, IsColStartRelative(), IsColEndRelative(), state.GetLastIndex(), false))
			{
				state.WriteAreaError(area);
				return;
			}
			state.PreviousToken.WriteToken(GetNodeKind());
			state.PreviousToken.WriteRef(area);
			state.PreviousToken.WriteWord(state.EvalDepth);
			state.PreviousToken.WriteWord(state.RecursionLevel);
			int tmp = state.Counter;
			if (IsRowStartRelative())
				tmp |= (1 << 15);
			if (IsColStartRelative())
				tmp |= (1 << 14);
			state.PreviousToken.WriteWord(tmp);
			tmp = state.FnNesting;
			if (IsRowEndRelative())
				tmp |= (1 << 15);
			if (IsColEndRelative())
				tmp |= (1 << 14);
			state.PreviousToken.WriteWord(tmp);
		}
		#endregion

		/// <summary>
		/// Intersects on the sheet from the area's single binding. No binding, two different
		/// bindings or a null sheet give #REF!.
		/// </summary>
		protected Calculation2 GetCellOnSheet(ref CalculationEngine.EvalState state)
		{
			ResolvedRef.Binding part = area.GetFirstCellRef();
			if (part != null && object.ReferenceEquals(part, area.GetLastCellRef()))
			{
				WorksheetBase sheet = part.GetCellRef();
				if (sheet != null)
				{
					return GetCellFromSheet(ref state, sheet);
				}
			}
			return WorksheetBase.ErrorColumn(ref state, ValueError.Ref);
		}

		/// <summary>
		/// The clone keeps the same AreaReference object.
		/// </summary>
		protected override Expression CloneWithKind(ref CalculationEngine.CellRefContext context, Criteria.CriteriaOperator kind)
		{
			return context.Calculator.CreateRangeNode(kind, area, GetRowStart(), IsRowStartRelative(), GetColStart(), IsColStartRelative(), GetRowEnd(), IsRowEndRelative(), GetColEnd(), IsColEndRelative(), context.Reference);
		}
	}

	/// <summary>
	/// Area3DValue node that reduces the reference area to one cell, unless HasRecalc is set.
	/// </summary>
	internal sealed class SheetRefValueNode : SheetRef
	{
		internal SheetRefValueNode(AreaReference area, int r1, bool r1Relative, int c1, bool c1Relative, int r2, bool r2Relative, int c2, bool c2Relative, ItemState mode)
			: base(Criteria.CriteriaOperator.Area3DValue, area, r1, r1Relative, c1, c1Relative, r2, r2Relative, c2, c2Relative, mode)
		{
		}
		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			GetCellOnSheet(ref state).PushValue(ref state, operand);
		}
		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand operand)
		{
			// An array formula takes the area whole and spreads over its cells.
			if (state.HasRecalc())
			{
				base.PrepareOperand(ref state, operand);
				return;
			}
			GetCellOnSheet(ref state).PushValue(ref state, operand);
		}
	}
}
