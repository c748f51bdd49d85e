/*
 * Compiles and evaluates nodes of a formula expression tree against a builder that keeps a stack
 * of temporary result slots, where each slot is reserved with PushTemp and reached through
 * ResultCell. Operands are compiled or already sit in consecutive slots; ApplyChildFlags marks
 * each one as array or scalar, and then either a scalar evaluator (EvaluateInto, EvaluatePair,
 * EvaluateAt) runs once or an Emit method repeats it for each element. The Emit methods share the
 * builder's startRow, startColumn, error and array state, and restore them afterwards. The typed
 * getters each evaluate into one pushed slot, convert it, and pop it. Flag merging at
 * registration, reference-counted release and row or column index adjustment under bit masks
 * complete the node's duties.
 */
using System;

internal partial class BondFunctions
{
	internal abstract partial class ArgumentDescriptor : NodeBase, IBaseHashable<BondFunctions.ArgumentDescriptor>
	{
		/// <summary>
		/// Single-operand form: the operand compiles into the caller's range, and that same range
		/// is both the input and the output of the evaluation.
		/// </summary>
		internal void CompileCondition(ref FormulaDecoder.ReferenceBuilder builder, BondFunctions.ArgumentRange range, BondFunctions.ArgumentDescriptor operand)
		{
			operand.Compile(ref builder, range);
			if (this.ApplyChildFlags(ref builder, operand, range, 0))
			{
				this.EmitArray(ref builder, range);
			}
			else
			{
				this.EvaluateInto(ref builder, range, range);
			}
		}

		/// <summary>
		/// The second operand goes into a freshly pushed slot so that it does not overwrite the
		/// first operand's result in range; the slot is popped at the end. The result ends up in
		/// range.
		/// </summary>
		internal void CompileCondition(ref FormulaDecoder.ReferenceBuilder builder, BondFunctions.ArgumentRange range, BondFunctions.ArgumentDescriptor first, BondFunctions.ArgumentDescriptor second)
		{
			first.Compile(ref builder, range);
			builder.PushTemp();
			BondFunctions.ArgumentRange secondRange = builder.ResultCell();
			second.Compile(ref builder, secondRange);
			// The non-short-circuit | is required: every ApplyChildFlags call must run so that
			// each range gets its isArray flag set, even when an earlier operand has already made
			// the node an array.
			if (this.ApplyChildFlags(ref builder, first, range, 0) | this.ApplyChildFlags(ref builder, second, secondRange, 1))
			{
				this.EmitPairedArray(ref builder, range, secondRange);
			}
			else
			{
				this.EvaluatePair(ref builder, range, secondRange, range);
			}
			builder.PopTemp();
		}

		internal void CompileCondition(ref FormulaDecoder.ReferenceBuilder builder, BondFunctions.ArgumentRange range, BondFunctions.ArgumentDescriptor first, BondFunctions.ArgumentDescriptor second, BondFunctions.ArgumentDescriptor third)
		{
			// start is the slot index before any push. Each later operand takes the next pushed
			// slot, so the operands occupy start, start+1, start+2, which is the layout EvaluateAt
			// and EmitIndexed read.
			int start = builder.ResultIndex();
			first.Compile(ref builder, range);
			builder.PushTemp();
			BondFunctions.ArgumentRange secondRange = builder.ResultCell();
			second.Compile(ref builder, secondRange);
			builder.PushTemp();
			BondFunctions.ArgumentRange thirdRange = builder.ResultCell();
			third.Compile(ref builder, thirdRange);
			if (this.ApplyChildFlags(ref builder, first, range, 0) | this.ApplyChildFlags(ref builder, second, secondRange, 1) | this.ApplyChildFlags(ref builder, third, thirdRange, 2))
			{
				this.EmitIndexed(ref builder, start);
			}
			else
			{
				this.EvaluateAt(ref builder, start, range);
			}
			// Two slots were pushed for the second and third operands. The first operand used the
			// caller's range, so nothing is popped for it.
			builder.PopTemps(2);
		}

		internal void CompileCondition(ref FormulaDecoder.ReferenceBuilder builder, BondFunctions.ArgumentRange range, BondFunctions.ArgumentDescriptor first, BondFunctions.ArgumentDescriptor second, BondFunctions.ArgumentDescriptor third, BondFunctions.ArgumentDescriptor fourth)
		{
			// Same layout as the three-operand form, widened to four consecutive slots starting at
			// start, with three pushes balanced by PopTemps(3).
			int start = builder.ResultIndex();
			first.Compile(ref builder, range);
			builder.PushTemp();
			BondFunctions.ArgumentRange secondRange = builder.ResultCell();
			second.Compile(ref builder, secondRange);
			builder.PushTemp();
			BondFunctions.ArgumentRange thirdRange = builder.ResultCell();
			third.Compile(ref builder, thirdRange);
			builder.PushTemp();
			BondFunctions.ArgumentRange fourthRange = builder.ResultCell();
			fourth.Compile(ref builder, fourthRange);
			if (this.ApplyChildFlags(ref builder, first, range, 0) | this.ApplyChildFlags(ref builder, second, secondRange, 1) | this.ApplyChildFlags(ref builder, third, thirdRange, 2) | this.ApplyChildFlags(ref builder, fourth, fourthRange, 3))
			{
				this.EmitIndexed(ref builder, start);
			}
			else
			{
				this.EvaluateAt(ref builder, start, range);
			}
			builder.PopTemps(3);
		}

		/// <summary>
		/// General form: the loop runs to OperandCount(), not operands.Length, so the array must
		/// hold at least that many entries. The first operand uses range and every later one a
		/// pushed slot, which gives OperandCount() - 1 pushes, popped at the end.
		/// </summary>
		internal void CompileCondition(ref FormulaDecoder.ReferenceBuilder builder, BondFunctions.ArgumentRange range, BondFunctions.ArgumentDescriptor[] operands)
		{
			int start = builder.ResultIndex();
			BondFunctions.ArgumentDescriptor operand = operands[0];
			operand.Compile(ref builder, range);
			bool isArray = this.ApplyChildFlags(ref builder, operand, range, 0);
			for (int i = 1; i < this.OperandCount(); i++)
			{
				builder.PushTemp();
				BondFunctions.ArgumentRange operandRange = builder.ResultCell();
				operand = operands[i];
				operand.Compile(ref builder, operandRange);
				// |= rather than ||= semantics: ApplyChildFlags runs for every operand so each
				// range's isArray flag is set.
				isArray |= this.ApplyChildFlags(ref builder, operand, operandRange, i);
			}
			if (isArray)
			{
				this.EmitIndexed(ref builder, start);
			}
			else
			{
				this.EvaluateAt(ref builder, start, range);
			}
			builder.PopTemps(this.OperandCount() - 1);
		}

		/// <summary>
		/// Compiles the node into range. If the builder reports an error, the error is written into
		/// range and no coercion happens. Otherwise the result is coerced by the node's token kind:
		/// kinds below 64 are left as they are, kinds 64 to 95 use the first switch, and kinds from
		/// 96 up use the second.
		/// </summary>
		internal virtual void CoerceValue(ref FormulaDecoder.ReferenceBuilder builder, BondFunctions.ArgumentRange range)
		{
			this.Compile(ref builder, range);
			if (builder.HasError())
			{
				range.ApplyError(ref builder);
				return;
			}
			// Kinds 64 to 95: plain values and array values are kept. An ArrayReference is kept
			// unless it covers a single cell. Every other kind, and a single-cell ArrayReference,
			// falls through to Dereference.
			if ((int)this.TokenKind() >= 64)
			{
				if ((int)this.TokenKind() < 96)
				{
					switch (range.GetKind())
					{
					case BondFunctions.RangeState.Empty:
					case BondFunctions.RangeState.Boolean:
					case BondFunctions.RangeState.Number:
					case BondFunctions.RangeState.Text:
					case BondFunctions.RangeState.Error:
					case BondFunctions.RangeState.ArrayValue:
						return;
					case BondFunctions.RangeState.ArrayReference:
						if (!range.Area().IsSingleCell())
						{
							return;
						}
						break;
					}
					range.Dereference(ref builder);
					return;
				}
				// Kinds 96 and above: Reference and Area are dereferenced, and an Array is reduced
				// to a scalar through ToScalar. Any other kind is left unchanged.
				switch (range.GetKind())
				{
				case BondFunctions.RangeState.Reference:
				case BondFunctions.RangeState.Area:
					range.Dereference(ref builder);
					return;
				case BondFunctions.RangeState.Array:
					range.ToScalar(ref builder, false);
					return;
				}
			}
		}

		/// <summary>
		/// Broadcasts a single-operand evaluation over the elements of an array operand and
		/// replaces range with the array of results. rows and columns start at 0, and UpdateSize
		/// sets them from range. If the builder is not OK on entry, range gets the builder's error
		/// and no loop runs.
		/// </summary>
		internal void EmitArray(ref FormulaDecoder.ReferenceBuilder builder, BondFunctions.ArgumentRange range)
		{
			int rows = 0;
			int columns = 0;
			int savedRow = builder.startRow;
			int savedColumn = builder.startColumn;
			if (builder.IsOk())
			{
				bool arrayState = builder.SaveArrayState();
				range.UpdateSize(ref rows, ref columns);
				BondFunctions.ReferenceArray results = range.CreateArray(rows, columns);
				// One temp slot holds the current element. It is popped before range.SetArray so
				// that the slot stack is balanced when the results are stored.
				builder.PushTemp();
				BondFunctions.ArgumentRange element = builder.ResultCell();
				int index = 0;
				// Columns form the outer loop and rows the inner one, so results are stored
				// column-major. For 2 rows and 3 columns, index 0 is (r0,c0), index 1 is (r1,c0),
				// index 2 is (r0,c1), and so on up to index 5.
				for (int column = 0; column < columns; column++)
				{
					builder.startColumn = column;
					for (int row = 0; row < rows; row++)
					{
						builder.startRow = row;
						// The error is cleared before each element so that one element's error
						// does not spill into the next; an error raised during this element is
						// captured into its own result item.
						builder.ClearError();
						range.CopyElementTo(ref builder, element);
						this.EvaluateInto(ref builder, element, results.GetItem(index));
						if (builder.HasError())
						{
							results.GetItem(index).SetError(builder.Error());
						}
						index++;
					}
				}
				builder.PopTemp();
				// The array state, start position and error are all restored before SetArray, so
				// the caller sees the builder as it was apart from range now holding the results.
				builder.RestoreArrayState(arrayState);
				builder.startRow = savedRow;
				builder.startColumn = savedColumn;
				builder.ClearError();
				range.SetArray(results);
			}
			else
			{
				range.SetError(builder.Error());
			}
		}

		/// <summary>
		/// Two-operand broadcast. Only operands flagged isArray get their own temp element slot and
		/// add to the size through UpdateSize; a scalar operand is passed to EvaluatePair as it is.
		/// The results array replaces the content of first.
		/// </summary>
		internal void EmitPairedArray(ref FormulaDecoder.ReferenceBuilder builder, BondFunctions.ArgumentRange first, BondFunctions.ArgumentRange second)
		{
			BondFunctions.ReferenceArray results = null;
			int rows = 0;
			int columns = 0;
			int savedRow = builder.startRow;
			int savedColumn = builder.startColumn;
			BondFunctions.ArgumentRange firstElement = first;
			BondFunctions.ArgumentRange secondElement = second;
			if (builder.IsOk())
			{
				bool arrayState = builder.SaveArrayState();
				if (firstElement.isArray)
				{
					firstElement.UpdateSize(ref rows, ref columns);
					builder.PushTemp();
					firstElement = builder.ResultCell();
				}
				if (secondElement.isArray)
				{
					secondElement.UpdateSize(ref rows, ref columns);
					builder.PushTemp();
					secondElement = builder.ResultCell();
				}
				results = first.CreateArray(rows, columns);
				int index = 0;
				for (int column = 0; column < columns; column++)
				{
					builder.startColumn = column;
					for (int row = 0; row < rows; row++)
					{
						builder.startRow = row;
						builder.ClearError();
						// firstElement differs from first only when first is an array. A scalar
						// operand keeps its value, but its error was wiped by ClearError, so it is
						// raised again for each element.
						if (firstElement != first)
						{
							first.CopyElementTo(ref builder, firstElement);
						}
						else if (firstElement.HasError())
						{
							builder.Error(firstElement.ErrorValue());
						}
						if (secondElement != second)
						{
							second.CopyElementTo(ref builder, secondElement);
						}
						else if (secondElement.HasError())
						{
							builder.Error(secondElement.ErrorValue());
						}
						this.EvaluatePair(ref builder, firstElement, secondElement, results.GetItem(index));
						if (builder.HasError())
						{
							results.GetItem(index).SetError(builder.Error());
						}
						index++;
					}
				}
				builder.RestoreArrayState(arrayState);
				builder.startRow = savedRow;
				builder.startColumn = savedColumn;
				builder.ClearError();
				first.SetArray(results);
				// Pops mirror the pushes above, one for each array operand, and happen after
				// first.SetArray so that first's slot is never popped.
				if (firstElement != first)
				{
					builder.PopTemp();
				}
				if (secondElement != second)
				{
					builder.PopTemp();
				}
			}
		}

		/// <summary>
		/// Broadcast for three or more operands that sit in slots start to start+n-1, where n is
		/// OperandCount(). n mirror slots are pushed above them. For example, with start 4 and n 3
		/// the top index is 6, becomes 9 after PushTemps, and elementStart is 9-3+1 = 7, so slots
		/// 7, 8 and 9 mirror slots 4, 5 and 6.
		/// </summary>
		internal void EmitIndexed(ref FormulaDecoder.ReferenceBuilder builder, int start)
		{
			int rows = 0;
			int columns = 0;
			int savedRow = builder.startRow;
			int savedColumn = builder.startColumn;
			BondFunctions.ReferenceArray results = null;
			if (builder.IsOk())
			{
				bool arrayState = builder.SaveArrayState();
				builder.PushTemps(this.OperandCount());
				int elementStart = builder.ResultIndex() - this.OperandCount() + 1;
				for (int i = 0; i < this.OperandCount(); i++)
				{
					BondFunctions.ArgumentRange argument = builder.Values()[start + i];
					if (argument.isArray)
					{
						argument.UpdateSize(ref rows, ref columns);
					}
					else
					{
						// A scalar operand is loaded into its mirror slot once, before the loop.
						// Array operands contribute only their size here and are copied for each
						// element inside the loop.
						builder.Values()[elementStart + i].LoadFrom(ref builder, argument, true);
					}
				}
				results = builder.Values()[start].CreateArray(rows, columns);
				int index = 0;
				for (int column = 0; column < columns; column++)
				{
					builder.startColumn = column;
					for (int row = 0; row < rows; row++)
					{
						builder.startRow = row;
						builder.ClearError();
						for (int i = 0; i < this.OperandCount(); i++)
						{
							BondFunctions.ArgumentRange argument = builder.Values()[start + i];
							BondFunctions.ArgumentRange element = builder.Values()[elementStart + i];
							if (argument.isArray)
							{
								argument.CopyElementTo(ref builder, element);
							}
							else if (element.HasError())
							{
								builder.Error(element.ErrorValue());
							}
						}
						// EvaluateAt reads the mirror slots, so the original operand slots stay
						// intact for CopyElementTo on later elements.
						this.EvaluateAt(ref builder, elementStart, results.GetItem(index));
						if (builder.HasError())
						{
							results.GetItem(index).SetError(builder.Error());
						}
						index++;
					}
				}
				builder.RestoreArrayState(arrayState);
				builder.startRow = savedRow;
				builder.startColumn = savedColumn;
				builder.ClearError();
				// The results replace the first operand's slot, start, which is where a non-array
				// evaluation would also leave its result. All n mirror slots are then popped.
				builder.Values()[start].SetArray(results);
				builder.PopTemps(this.OperandCount());
			}
		}

		/// <summary>
		/// Pattern shared by the typed getters: push a slot, evaluate into it, convert, then pop.
		/// The pop has to come after the conversion because range is that slot.
		/// </summary>
		internal virtual int GetInt(ref FormulaDecoder.ReferenceBuilder builder)
		{
			builder.PushTemp();
			BondFunctions.ArgumentRange range = builder.ResultCell();
			this.Evaluate(ref builder, range);
			int result = range.ToInt(ref builder);
			builder.PopTemp();
			return result;
		}

		internal virtual int GetIntWithFlag(ref FormulaDecoder.ReferenceBuilder builder, bool flag)
		{
			builder.PushTemp();
			BondFunctions.ArgumentRange range = builder.ResultCell();
			this.Evaluate(ref builder, range);
			int result = range.ToIntWithFlag(ref builder, flag);
			builder.PopTemp();
			return result;
		}

		internal virtual int GetIntAndDouble(ref FormulaDecoder.ReferenceBuilder builder, ref double value)
		{
			builder.PushTemp();
			BondFunctions.ArgumentRange range = builder.ResultCell();
			this.Evaluate(ref builder, range);
			int result = range.ToIntAndDouble(ref builder, ref value);
			builder.PopTemp();
			return result;
		}

		/// <summary>
		/// state is taken by value, so anything GetReferenceByRef assigns to its parameter stays
		/// local to this call.
		/// </summary>
		internal int GetReference(ref FormulaDecoder.ReferenceBuilder builder, EvalState state)
		{
			return this.GetReferenceByRef(ref builder, ref state);
		}

		internal virtual int GetReferenceByRef(ref FormulaDecoder.ReferenceBuilder builder, ref EvalState state)
		{
			builder.PushTemp();
			BondFunctions.ArgumentRange range = builder.ResultCell();
			this.Evaluate(ref builder, range);
			int result = range.ToReference(ref builder, ref state);
			builder.PopTemp();
			return result;
		}

		internal virtual int GetNodeValue(ref FormulaDecoder.ReferenceBuilder builder, BondFunctions.ArgumentDescriptor other)
		{
			builder.PushTemp();
			BondFunctions.ArgumentRange range = builder.ResultCell();
			this.Evaluate(ref builder, range);
			int result = range.CompareTo(ref builder, other);
			builder.PopTemp();
			return result;
		}

		internal virtual int GetOperandValue(ref FormulaDecoder.ReferenceBuilder builder, BondFunctions.ArgumentRange other)
		{
			builder.PushTemp();
			BondFunctions.ArgumentRange range = builder.ResultCell();
			this.Evaluate(ref builder, range);
			int result = range.CompareTo(ref builder, other);
			builder.PopTemp();
			return result;
		}

		internal virtual int GetCount(ref FormulaDecoder.ReferenceBuilder builder)
		{
			builder.PushTemp();
			BondFunctions.ArgumentRange range = builder.ResultCell();
			this.Evaluate(ref builder, range);
			int result = range.ToCount(ref builder);
			builder.PopTemp();
			return result;
		}

		internal virtual void GetValueHolder(ref FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			builder.PushTemp();
			BondFunctions.ArgumentRange range = builder.ResultCell();
			this.Evaluate(ref builder, range);
			range.Evaluate(ref builder, ref result);
			builder.PopTemp();
		}

		/// <summary>
		/// Evaluates this node into consecutive cells of builder.Range, moving from the current
		/// position up to position + count - 1; for example, position 10 with count 3 gives last
		/// 12. Returns false once the last cell has been evaluated and true as soon as the builder
		/// reports cell references before that, in which case the position is left at the cell not
		/// yet evaluated.
		/// </summary>
		internal bool TryIterate(ref FormulaDecoder.ReferenceBuilder builder, int count)
		{
			int last = builder.Range.Position() + count - 1;
			builder.CurrentRow(builder.endRow = builder.Range.Position());
			while (!builder.HasCellRefs())
			{
				this.GetValueHolder(ref builder, ref builder.Range.Cells()[builder.Range.CellIndex()]);
				if (builder.Range.Position() == last)
				{
					return false;
				}
				builder.Range.MoveNext();
				builder.CurrentRow(builder.endRow = builder.Range.Position());
			}
			return true;
		}

		/// <summary>
		/// Any error already present on entry is set aside so that this evaluation starts clean. A
		/// new error is written into the slot before Store. The earlier error is put back only if
		/// it was not the default value, and a new error stays on the builder when there was none
		/// before.
		/// </summary>
		internal virtual void EvaluateAndStore(ref FormulaDecoder.ReferenceBuilder builder)
		{
			builder.PushTemp();
			BondFunctions.ArgumentRange range = builder.ResultCell();
			SpreadsheetGear.ValueError savedError = builder.Error();
			builder.ClearError();
			this.Evaluate(ref builder, range);
			if (builder.HasError())
			{
				range.SetError(builder.Error());
			}
			range.Store(ref builder);
			if (savedError != default(SpreadsheetGear.ValueError))
			{
				builder.SetError(savedError);
			}
			builder.PopTemp();
		}

		/// <summary>
		/// The double result is turned into an int by the builder's TruncateToInt.
		/// </summary>
		internal virtual int GetIntResult(ref FormulaDecoder.ReferenceBuilder builder)
		{
			return builder.TruncateToInt(this.GetDouble(ref builder));
		}

		/// <summary>
		/// Range checking is done by builder.ToIntInRange on the double result.
		/// </summary>
		internal virtual int GetIntRange(ref FormulaDecoder.ReferenceBuilder builder, int minimum, int maximum)
		{
			return builder.ToIntInRange(this.GetDouble(ref builder), minimum, maximum);
		}

		/// <summary>
		/// The base version ignores index and uses the same range check as GetIntRange.
		/// </summary>
		internal virtual int GetIntRangeWithIndex(ref FormulaDecoder.ReferenceBuilder builder, int minimum, int maximum, int index)
		{
			return this.GetIntRange(ref builder, minimum, maximum);
		}

		internal virtual bool GetBool(ref FormulaDecoder.ReferenceBuilder builder)
		{
			builder.PushTemp();
			BondFunctions.ArgumentRange range = builder.ResultCell();
			this.Evaluate(ref builder, range);
			bool result = range.ToBool(ref builder);
			builder.PopTemp();
			return result;
		}

		/// <summary>
		/// The base version ignores flag.
		/// </summary>
		internal virtual bool GetBoolWithFlag(ref FormulaDecoder.ReferenceBuilder builder, bool flag)
		{
			return this.GetBool(ref builder);
		}

		internal virtual double GetDouble(ref FormulaDecoder.ReferenceBuilder builder)
		{
			builder.PushTemp();
			BondFunctions.ArgumentRange range = builder.ResultCell();
			this.Evaluate(ref builder, range);
			double result = range.ToDouble(ref builder);
			builder.PopTemp();
			return result;
		}

		/// <summary>
		/// The base version ignores value and returns the plain double result.
		/// </summary>
		internal virtual double GetDoubleByRef(ref FormulaDecoder.ReferenceBuilder builder, ref double value)
		{
			return this.GetDouble(ref builder);
		}

		/// <summary>
		/// Evaluates with operands that are already in builder slots, unlike CompileCondition,
		/// which compiles them. The result ends in the lowest operand slot and the other operand
		/// slots are popped. When a readiness check (CanSkipChild or GetState) fails, the method
		/// returns before ConsumePending and leaves the slots as they are.
		/// </summary>
		internal virtual void EvaluateByArity(ref FormulaDecoder.ReferenceBuilder builder)
		{
			int count = this.OperandCount();
			switch (count)
			{
			// With no operands the node compiles itself into a newly pushed slot, and that slot
			// stays pushed as the result.
			case 0:
			{
				builder.ConsumePending();
				builder.PushTemp();
				BondFunctions.ArgumentRange range = builder.ResultCell();
				this.Compile(ref builder, range);
				return;
			}
			case 1:
			{
				// The only operand sits in the top slot and is replaced in place, so nothing is
				// pushed or popped.
				BondFunctions.ArgumentRange range = builder.ResultCell();
				if (!this.ApplyChildFlags(ref builder, this.Operand(0), range, 0))
				{
					if (this.CanSkipChild(ref builder, range, 0))
					{
						builder.ConsumePending();
						this.EvaluateInto(ref builder, range, range);
					}
				}
				else if (range.GetState(ref builder))
				{
					builder.ConsumePending();
					this.EmitArray(ref builder, range);
				}
				return;
			}
			case 2:
			{
				// The operands sit in the top two slots. The result goes into the lower slot,
				// first, and the upper slot is popped.
				BondFunctions.ArgumentRange first = builder.Values()[builder.ResultIndex() - 1];
				BondFunctions.ArgumentRange second = builder.ResultCell();
				if (!(this.ApplyChildFlags(ref builder, this.Operand(0), first, 0) | this.ApplyChildFlags(ref builder, this.Operand(1), second, 1)))
				{
					if (!this.CanSkipChild(ref builder, first, 0) || !this.CanSkipChild(ref builder, second, 1))
					{
						return;
					}
					this.EvaluatePair(ref builder, first, second, first);
				}
				else
				{
					if (!first.GetState(ref builder) || !second.GetState(ref builder))
					{
						return;
					}
					this.EmitPairedArray(ref builder, first, second);
				}
				builder.ConsumePending();
				builder.PopTemp();
				return;
			}
			default:
			{
				bool isArray = false;
				// n operands occupy the top n slots. For example, with the top index 8 and n 4,
				// start is 5 and the operands are slots 5 to 8.
				int start = builder.ResultIndex() - (this.OperandCount() - 1);
				for (int i = 0; i < this.OperandCount(); i++)
				{
					isArray |= this.ApplyChildFlags(ref builder, this.Operand(i), builder.Values()[start + i], i);
				}
				if (!isArray)
				{
					for (int j = 0; j < this.OperandCount(); j++)
					{
						if (!this.CanSkipChild(ref builder, builder.Values()[start + j], j))
						{
							return;
						}
					}
					this.EvaluateAt(ref builder, start, builder.Values()[start]);
				}
				else
				{
					for (int k = 0; k < this.OperandCount(); k++)
					{
						if (!builder.Values()[start + k].GetState(ref builder))
						{
							return;
						}
					}
					this.EmitIndexed(ref builder, start);
				}
				builder.ConsumePending();
				builder.PopTemps(this.OperandCount() - 1);
				return;
			}
			}
		}

		/// <summary>
		/// Evaluates into a temporary slot and writes it out with WriteResult before the slot is
		/// popped.
		/// </summary>
		internal virtual void Evaluate(ref FormulaDecoder.ReferenceBuilder builder)
		{
			builder.PushTemp();
			BondFunctions.ArgumentRange range = builder.ResultCell();
			this.Evaluate(ref builder, range);
			range.WriteResult(ref builder);
			builder.PopTemp();
		}

		internal virtual void EvaluateReference(ref FormulaDecoder.ReferenceBuilder builder, ref EvalState state)
		{
			builder.PushTemp();
			BondFunctions.ArgumentRange range = builder.ResultCell();
			this.Evaluate(ref builder, range);
			range.ReadReference(ref builder, ref state);
			builder.PopTemp();
		}

		internal BondFunctions.RangeState EvaluateKind(ref FormulaDecoder.ReferenceBuilder builder, out SpreadsheetGear.ValueError error, bool compile)
		{
			builder.PushTemp();
			BondFunctions.RangeState result = this.EvaluateKindOf(ref builder, builder.ResultCell(), out error, compile);
			builder.PopTemp();
			return result;
		}

		/// <summary>
		/// When the builder is already failing, nothing is evaluated: the builder's error is
		/// returned through error with kind Error. Otherwise compile chooses Compile or Evaluate,
		/// and the builder error is cleared after Classify so that it is reported only through
		/// error.
		/// </summary>
		internal BondFunctions.RangeState EvaluateKindOf(ref FormulaDecoder.ReferenceBuilder builder, BondFunctions.ArgumentRange range, out SpreadsheetGear.ValueError error, bool compile)
		{
			if (builder.IsOk())
			{
				if (compile)
				{
					this.Compile(ref builder, range);
				}
				else
				{
					this.Evaluate(ref builder, range);
				}
				BondFunctions.RangeState result = range.Classify(ref builder, out error, compile);
				builder.ClearError();
				return result;
			}
			error = builder.Error();
			return BondFunctions.RangeState.Error;
		}

		/// <summary>
		/// Walks down chains of single-operand PassThroughNode nodes that are not Parenthesis. If
		/// the chain ends at a two-operand ComparisonExpression, the original node (this), not the
		/// one reached, is wrapped in an interned ImplicitIntersectionNode. Every other case
		/// returns this unchanged.
		/// </summary>
		internal BondFunctions.ArgumentDescriptor ResolveTarget(FormulaDecoder decoder)
		{
			BondFunctions.ArgumentDescriptor node = this;
			while (true)
			{
				int count = node.OperandCount();
				if (count == 2)
				{
					if (node is BondFunctions.ComparisonExpression)
					{
						return decoder.InternToken(new BondFunctions.ImplicitIntersectionNode(this));
					}
					return this;
				}
				if (count != 1)
				{
					return this;
				}
				if (node.TokenKind() == BondFunctions.ArgumentContext.FunctionDef.Parenthesis || !(node is BondFunctions.PassThroughNode))
				{
					return this;
				}
				node = node.Operand(0);
			}
		}

		/// <summary>
		/// Replaces the bits selected by 96 only when kind already has a bit of ClassMask. -97 is
		/// ~96, so for kind 69 and resultClass 32: 69 &amp; -97 = 5, and 5 | 32 = 37.
		/// </summary>
		internal static BondFunctions.ArgumentContext.FunctionDef WithResultClass(BondFunctions.ArgumentContext.FunctionDef kind, ColorChannelStep resultClass)
		{
			if ((kind & BondFunctions.ArgumentContext.FunctionDef.ClassMask) != default(BondFunctions.ArgumentContext.FunctionDef))
			{
				kind = (BondFunctions.ArgumentContext.FunctionDef)(((int)kind & -97) | (int)resultClass);
			}
			return kind;
		}

		/// <summary>
		/// A node whose kind has result-class bits is rebuilt through CreateOperand only when
		/// state.AdjustResult changes those bits. A node without them that is Parenthesis or
		/// Attribute passes the retyping to its single operand, and the result is written back,
		/// since the recursion may replace the child.
		/// </summary>
		internal static void RetypeNode(ref FormulaDecoder.ParseState state, ref BondFunctions.ArgumentDescriptor node)
		{
			ColorChannelStep resultClass = (ColorChannelStep)((int)node.TokenKind() & 96);
			if (resultClass != ColorChannelStep.Option0)
			{
				ColorChannelStep adjusted = state.AdjustResult(resultClass, node);
				if (adjusted != resultClass)
				{
					node = node.CreateOperand(ref state, (BondFunctions.ArgumentContext.FunctionDef)(((int)node.TokenKind() & -97) | (int)adjusted));
				}
			}
			else if (node.TokenKind() == BondFunctions.ArgumentContext.FunctionDef.Parenthesis || node.TokenKind() == BondFunctions.ArgumentContext.FunctionDef.Attribute)
			{
				BondFunctions.ArgumentDescriptor child = node.Operand(0);
				BondFunctions.ArgumentDescriptor.RetypeNode(ref state, ref child);
				node.SetOperand(0, child);
			}
		}

		internal virtual void VisitChildren(ref FormulaDecoder.ReferenceBuilder builder)
		{
			for (int i = 0; i < this.OperandCount(); i++)
			{
				this.Operand(i).VisitChildren(ref builder);
			}
		}

		internal virtual BondFunctions.FormulaSource GetNameScope()
		{
			return null;
		}

		internal virtual void Accept(ref FormulaDecoder.ReferenceBuilder builder)
		{
			builder.TryPushVisit(this);
		}

		/// <summary>
		/// A child whose token is numeric after unwrapping is checked with CheckNumeric; any other
		/// child is checked with GetState.
		/// </summary>
		internal bool CanSkipChild(ref FormulaDecoder.ReferenceBuilder builder, BondFunctions.ArgumentRange range, int index)
		{
			if (this.IsChildNumeric(index))
			{
				return range.CheckNumeric(ref builder);
			}
			return range.GetState(ref builder);
		}

		internal bool CanSkipOperand(ref FormulaDecoder.ReferenceBuilder builder, BondFunctions.ArgumentRange range)
		{
			return range.CheckNumeric(ref builder);
		}

		/// <summary>
		/// Overwrites nodeFlags with flags and adds Volatile when the node's function is volatile.
		/// </summary>
		internal void SetFlags(FormulaDecoder decoder, BondFunctions.FunctionFlags flags)
		{
			if (BondFunctions.IsVolatile(this.GetFunction()))
			{
				flags |= BondFunctions.FunctionFlags.Volatile;
			}
			this.nodeFlags = flags;
		}

		/// <summary>
		/// Unless NoInherit is set, only the listed reference, name, array, function and volatility
		/// bits are inherited from the children; any other child bits are dropped.
		/// </summary>
		internal void SetFlagsMerged(FormulaDecoder decoder, BondFunctions.FunctionFlags flags, BondFunctions.FunctionFlags childFlags)
		{
			if (BondFunctions.IsVolatile(this.GetFunction()))
			{
				flags |= BondFunctions.FunctionFlags.Volatile;
			}
			if ((flags & BondFunctions.FunctionFlags.NoInherit) == BondFunctions.FunctionFlags.None)
			{
				flags |= (childFlags & (BondFunctions.FunctionFlags.HasReference | BondFunctions.FunctionFlags.HasArea | BondFunctions.FunctionFlags.HasName | BondFunctions.FunctionFlags.HasExternalReference | BondFunctions.FunctionFlags.HasArray | BondFunctions.FunctionFlags.HasFunction | BondFunctions.FunctionFlags.Volatile | BondFunctions.FunctionFlags.HasSheetReference | BondFunctions.FunctionFlags.HasIndirect | BondFunctions.FunctionFlags.HasCustomFunction));
			}
			this.nodeFlags = flags;
		}

		/// <summary>
		/// Each child is registered before its flags are read and merged into this node.
		/// </summary>
		internal void RegisterChild(FormulaDecoder decoder, BondFunctions.FunctionFlags flags, BondFunctions.ArgumentDescriptor child)
		{
			child.Register(decoder);
			this.SetFlagsMerged(decoder, flags, child.Flags());
		}

		internal void RegisterChildren(FormulaDecoder decoder, BondFunctions.FunctionFlags flags, BondFunctions.ArgumentDescriptor first, BondFunctions.ArgumentDescriptor second)
		{
			first.Register(decoder);
			second.Register(decoder);
			this.SetFlagsMerged(decoder, flags, first.Flags() | second.Flags());
		}

		/// <summary>
		/// third may be null; it then adds no flags and is not registered.
		/// </summary>
		internal void RegisterChildren(FormulaDecoder decoder, BondFunctions.FunctionFlags flags, BondFunctions.ArgumentDescriptor first, BondFunctions.ArgumentDescriptor second, BondFunctions.ArgumentDescriptor third)
		{
			first.Register(decoder);
			second.Register(decoder);
			BondFunctions.FunctionFlags thirdFlags = BondFunctions.FunctionFlags.None;
			if (third != null)
			{
				third.Register(decoder);
				thirdFlags = third.Flags();
			}
			this.SetFlagsMerged(decoder, flags, first.Flags() | second.Flags() | thirdFlags);
		}

		internal void RegisterChildren(FormulaDecoder decoder, BondFunctions.FunctionFlags flags, BondFunctions.ArgumentDescriptor first, BondFunctions.ArgumentDescriptor second, BondFunctions.ArgumentDescriptor third, BondFunctions.ArgumentDescriptor fourth)
		{
			first.Register(decoder);
			second.Register(decoder);
			third.Register(decoder);
			fourth.Register(decoder);
			this.SetFlagsMerged(decoder, flags, first.Flags() | second.Flags() | third.Flags() | fourth.Flags());
		}

		internal void RegisterChildren(FormulaDecoder decoder, BondFunctions.FunctionFlags flags, BondFunctions.ArgumentDescriptor[] children)
		{
			BondFunctions.FunctionFlags merged = BondFunctions.FunctionFlags.None;
			foreach (BondFunctions.ArgumentDescriptor child in children)
			{
				child.Register(decoder);
				merged |= child.Flags();
			}
			this.SetFlagsMerged(decoder, flags, merged);
		}

		/// <summary>
		/// The + binds tighter than &amp;, so a relative index becomes (index + offset) &amp; mask;
		/// for example, 5 + 3 with mask 255 gives 8. With wrap set, a relative index is only masked
		/// by maximum, with no offset added. An absolute index above maximum returns false.
		/// </summary>
		internal static bool AdjustIndex(ref int index, int maximum, int mask, bool relative, int offset, bool wrap)
		{
			if (!wrap)
			{
				if (relative)
				{
					index = (index + offset & mask);
				}
				if (index > maximum)
				{
					return false;
				}
			}
			else if (relative)
			{
				index &= maximum;
			}
			else if (index > maximum)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Relative ends are first shifted by offset under mask. A span from 0 to fullSpan is then
		/// taken as full and its last end becomes maximum. With wrap set, the offset is removed
		/// again under maximum. For example, first 2, offset 3 and mask 255 give 5, and (5 - 3)
		/// &amp; 255 gives back 2.
		/// </summary>
		internal static bool AdjustSpan(ref int first, ref int last, int maximum, int fullSpan, int mask, bool firstRelative, bool lastRelative, int offset, bool wrap)
		{
			if (firstRelative)
			{
				first = (first + offset & mask);
			}
			if (lastRelative)
			{
				last = (last + offset & mask);
			}
			if (first == 0 && last == fullSpan)
			{
				last = maximum;
			}
			if (!wrap)
			{
				if (first > maximum || last > maximum)
				{
					return false;
				}
			}
			else
			{
				if (firstRelative)
				{
					first = (first - offset & maximum);
				}
				else if (first > maximum)
				{
					return false;
				}
				if (lastRelative)
				{
					last = (last - offset & maximum);
				}
				else if (last > maximum)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Result-class bits are those of 96, so kind 69 gives 64.
		/// </summary>
		internal static ColorChannelStep GetResultClass(BondFunctions.ArgumentContext.FunctionDef kind)
		{
			return (ColorChannelStep)((int)kind & 96);
		}

		/// <summary>
		/// Leaves always return false. A node with children returns true if it is an
		/// ExternalNameNode or if any operand's subtree returns true.
		/// </summary>
		internal bool HasVolatileDescendant
		{
			get
			{
				if (this.childCount != 0)
				{
					if (this is BondFunctions.ExternalNameNode)
					{
						return true;
					}
					for (byte b = 0; b < this.childCount; b += 1)
					{
						if (this.Operand((int)b).HasVolatileDescendant)
						{
							return true;
						}
					}
				}
				return false;
			}
		}

		internal virtual bool IsSpanValid(int first, int last)
		{
			return false;
		}

		/// <summary>
		/// Subtracts the current result-class bits and adds the new ones; for kind 69 with
		/// resultClass 32, 69 - 64 + 32 = 37.
		/// </summary>
		internal static BondFunctions.ArgumentContext.FunctionDef ReplaceResultClass(BondFunctions.ArgumentContext.FunctionDef kind, ColorChannelStep resultClass)
		{
			return (BondFunctions.ArgumentContext.FunctionDef)((int)kind - (int)BondFunctions.ArgumentDescriptor.GetResultClass(kind) + (int)resultClass);
		}

		/// <summary>
		/// Operands are simplified bottom-up and replaced in place. The interned node returned may
		/// be a different instance from this.
		/// </summary>
		internal virtual BondFunctions.ArgumentDescriptor Simplify(FormulaDecoder decoder)
		{
			for (int i = 0; i < this.OperandCount(); i++)
			{
				this.SetOperand(i, this.Operand(i).Simplify(decoder));
			}
			return decoder.InternToken(this);
		}

		/// <summary>
		/// At a leaf, the result is true only for a name scope whose first and last sheets are the
		/// same object and whose worksheet is sheet; an inner node asks its operands. A leaf with
		/// the base GetNameScope, which returns null, yields false.
		/// </summary>
		internal bool ReferencesSheet(BiffSheet sheet)
		{
			if (this.OperandCount() == 0)
			{
				BondFunctions.FormulaSource source = this.GetNameScope();
				return source != null && source.FirstSheet() != null && object.ReferenceEquals(source.FirstSheet().Worksheet(), sheet) && object.ReferenceEquals(source.FirstSheet(), source.LastSheet());
			}
			for (int i = 0; i < this.OperandCount(); i++)
			{
				if (this.Operand(i).ReferencesSheet(sheet))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Searched only when HasNameTokens holds. A leaf counts when its name scope has no
		/// Definition; HasDefinedName below is the same walk with the opposite test.
		/// </summary>
		internal bool HasNameReference()
		{
			if (this.HasNameTokens())
			{
				if (this.OperandCount() == 0)
				{
					BondFunctions.FormulaSource source = this.GetNameScope();
					return source != null && source.NameInfo().Definition() == null;
				}
				for (int i = 0; i < this.OperandCount(); i++)
				{
					if (this.Operand(i).HasNameReference())
					{
						return true;
					}
				}
			}
			return false;
		}

		internal bool HasDefinedName()
		{
			if (this.HasNameTokens())
			{
				if (this.OperandCount() == 0)
				{
					BondFunctions.FormulaSource source = this.GetNameScope();
					return source != null && source.NameInfo().Definition() != null;
				}
				for (int i = 0; i < this.OperandCount(); i++)
				{
					if (this.Operand(i).HasDefinedName())
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Decrements the reference count. When it reaches zero the node is removed from the
		/// decoder and each operand is released in turn, which can cascade down the tree.
		/// </summary>
		internal virtual void Release(FormulaDecoder decoder)
		{
			uint remaining = this.referenceCount - 1u;
			this.referenceCount = remaining;
			if (remaining == 0u)
			{
				decoder.RemoveFormula(this);
				for (int i = 0; i < this.OperandCount(); i++)
				{
					this.Operand(i).Release(decoder);
				}
			}
		}

		/// <summary>
		/// Unwraps Attribute and Parenthesis nodes down to the first non-wrapper token and tests
		/// whether it is numeric. Any other wrapper token counts as numeric immediately.
		/// </summary>
		internal bool IsChildNumeric(int index)
		{
			BondFunctions.ArgumentDescriptor child = this.Operand(index);
			while (true)
			{
				BondFunctions.ArgumentContext.FunctionDef kind = child.TokenKind();
				if (!BondFunctions.IsWrapperToken(kind))
				{
					return BondFunctions.IsNumericToken(kind);
				}
				if (kind != BondFunctions.ArgumentContext.FunctionDef.Attribute && kind != BondFunctions.ArgumentContext.FunctionDef.Parenthesis)
				{
					return true;
				}
				child = child.Operand(0);
			}
		}

		/// <summary>
		/// Stores the decision in range.isArray and returns it. For the Array kind, Attribute,
		/// Parenthesis and VolatileFormula wrappers are skipped. A terminal then defers to
		/// AllowsChild, a two-operand ArrayLiteralNode depends on builder.HasVolatileRefs, and
		/// anything else is scalar.
		/// </summary>
		internal bool ApplyChildFlags(ref FormulaDecoder.ReferenceBuilder builder, BondFunctions.ArgumentDescriptor child, BondFunctions.ArgumentRange range, int index)
		{
			switch (range.GetKind())
			{
			case BondFunctions.RangeState.Array:
				while (!child.IsTerminal())
				{
					switch (child.OperandCount())
					{
					case 1:
					{
						BondFunctions.ArgumentContext.FunctionDef kind = child.TokenKind();
						if (kind == BondFunctions.ArgumentContext.FunctionDef.Attribute || kind == BondFunctions.ArgumentContext.FunctionDef.Parenthesis || child is BondFunctions.VolatileFormula)
						{
							child = child.Operand(0);
							continue;
						}
						return range.isArray = false;
					}
					case 2:
						if (child is BondFunctions.ArrayLiteralNode)
						{
							return range.isArray = builder.HasVolatileRefs();
						}
						return range.isArray = false;
					default:
						return range.isArray = false;
					}
				}
				return range.isArray = this.AllowsChild(index);
			case BondFunctions.RangeState.Union:
			case BondFunctions.RangeState.ArrayValue:
			case BondFunctions.RangeState.ArrayReference:
			case BondFunctions.RangeState.SheetRange:
			case BondFunctions.RangeState.ExternalRange:
				return range.isArray = this.AllowsChild(index);
			default:
				return range.isArray = false;
			}
		}

		internal virtual bool AllowsChild(int index)
		{
			return true;
		}

		/// <summary>
		/// For the array-like kinds the range is treated as an array unless the node requires
		/// volatile references and the builder has none; other kinds are scalar. Union is not among
		/// the array-like kinds here.
		/// </summary>
		internal bool IsVolatileChild(ref FormulaDecoder.ReferenceBuilder builder, BondFunctions.ArgumentDescriptor child, BondFunctions.ArgumentRange range)
		{
			switch (range.GetKind())
			{
			case BondFunctions.RangeState.Array:
			case BondFunctions.RangeState.ArrayValue:
			case BondFunctions.RangeState.ArrayReference:
			case BondFunctions.RangeState.SheetRange:
			case BondFunctions.RangeState.ExternalRange:
				return range.isArray = !this.RequiresVolatileRefs() | builder.HasVolatileRefs();
			default:
				return range.isArray = false;
			}
		}

		/// <summary>
		/// Marks the array-like kinds as arrays without inspecting the child; every other kind is
		/// scalar.
		/// </summary>
		internal bool IsConstantChild(ref FormulaDecoder.ReferenceBuilder builder, BondFunctions.ArgumentDescriptor child, BondFunctions.ArgumentRange range)
		{
			switch (range.GetKind())
			{
			case BondFunctions.RangeState.Array:
			case BondFunctions.RangeState.ArrayValue:
			case BondFunctions.RangeState.ArrayReference:
			case BondFunctions.RangeState.SheetRange:
			case BondFunctions.RangeState.ExternalRange:
				return range.isArray = true;
			default:
				return range.isArray = false;
			}
		}
	}
}
