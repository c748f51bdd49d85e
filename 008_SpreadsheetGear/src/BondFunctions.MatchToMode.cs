/*
 * Expression nodes for several spreadsheet functions: a position lookup, running maximum and
 * minimum, median, substring, two operations on square number arrays, an array product, a
 * cash-flow rate, a two-operand numeric function and the frequency counting behind a mode. The
 * aggregate nodes do not loop over their inputs themselves. They reset the shared
 * state.FormulaResult, let argument evaluation call back into their Push* methods one number,
 * blank or array at a time, then read the result and restore the fields they saved, so an
 * aggregate nested inside another one's arguments leaves the outer totals intact. Scratch operands
 * come from the frame stack: each PushFrame is matched by a PopFrame once the frame's value has
 * been used, and the EvaluateAt overloads read their operands from consecutive frames starting at
 * the given index.
 */
using System;

internal partial class BondFunctions {
	internal sealed partial class ArrayRangeFunction : ExpressionBase {
		/// <summary>
		/// The lookup value is evaluated straight into result and the lookup array into a freshly
		/// pushed frame; both must stay alive until ComputeRank has read them, which is why
		/// PopFrame comes last. Result is then overwritten with the position number.
		/// </summary>
		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result) {
			Arguments[0].Evaluate(ref state, result);
			state.PushFrame();
			Operand lookupArray = state.GetCurrentFrame();
			Arguments[1].Evaluate(ref state, lookupArray);
			// With only two arguments the match type defaults to 1, the same as any positive
			// value.
			result.SetNumber(ComputeRank(ref state, result, lookupArray, ArgumentCount() == 3 ? Arguments[2].GetDouble(ref state) : 1d));
			state.PopFrame();
		}

		/// <summary>
		/// The operands are already evaluated in frames index (lookup value), index + 1 (lookup
		/// array) and, when there are three arguments, index + 2 (match type).
		/// </summary>
		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result) {
			result.SetNumber(ComputeRank(ref state, state.GetFrames()[index], state.GetFrames()[index + 1], ArgumentCount() == 3 ? state.GetFrames()[index + 2].ToNumber(ref state) : 1d));
		}

		internal override Expression.ExpressionResult EvaluateArguments(ref CalculationEngine.EvalState state, int index, OperandRank rank) {
			return CollectReferences(ref state, index, rank, 1, MaxOf(OperandRank.Value, rank));
		}

		internal override void Attach(CalculationEngine engine) {
			RegisterChildren(engine, FunctionFlags.ArrayOperand, Arguments);
		}

		/// <summary>
		/// Every argument except the one at index 1, the lookup array, is reported as lazy.
		/// </summary>
		internal override bool IsArgumentLazy(int index) {
			return index != 1;
		}

		/// <summary>
		/// Returns a 1-based position. On failure it sets the error on state and returns -1 (bad
		/// shape) or 0 (no exact text match), so callers must check state rather than the number.
		/// </summary>
		private int ComputeRank(ref CalculationEngine.EvalState state, Operand lookupValue, Operand lookupArray, double matchType) {
			// A single value cannot be searched, so a scalar lookup array gives #VALUE!.
			if (!lookupArray.IsScalar()) {
				int rows = 1;
				int columns = 1;
				lookupArray.GetDimensions(ref rows, ref columns);
				// A single column is searched top to bottom and a single row left to right; a
				// block with both more than one row and more than one column gives #N/A. A 1×1
				// non-scalar counts as vertical.
				bool vertical = true;
				if (columns > 1) {
					vertical = false;
					if (rows > 1) {
						state.SetError(SpreadsheetGear.ValueError.NA);
						return -1;
					}
				}
				// An exact match finds text with wildcards as VLOOKUP does.
				lookupValue.Resolve(ref state);
				// When text has no match, FindLookupPosition returns a negative position; -1 plus
				// one yields 0 alongside the #N/A error.
				if (matchType == 0d && lookupValue.IsText()) {
					int position = BondFunctions.FindLookupPosition(ref state, lookupArray, vertical, vertical ? rows : columns, lookupValue, false);
					if (position < 0) {
						state.SetError(SpreadsheetGear.ValueError.NA);
					}
					return position + 1;
				}
				// The match type is collapsed to its sign, so 0.5 searches like 1 and -2 like -1;
				// adding one turns the zero-based index from FindMatch into a 1-based position.
				return state.FindMatch(lookupValue, lookupArray, vertical, matchType > 0d ? 1 : matchType == 0d ? 0 : -1, 64) + 1;
			}
			state.SetError(SpreadsheetGear.ValueError.Value);
			return -1;
		}
	}

	/// <summary>
	/// Keeps the running maximum in FormulaResult.Value1, with FormulaResult.Count used only as a
	/// zero/non-zero flag saying whether any value has been seen yet.
	/// </summary>
	internal sealed class MaxFunction : AggregateFunctionBase {
		internal MaxFunction(Criteria.CriteriaOperator op, Expression[] args, int functionId)
			: base(op, args, functionId) {
		}

		/// <summary>
		/// When nothing has been seen, the first array element seeds the maximum and is skipped by
		/// the loop. Example: empty state with values {2, 9, 4} seeds 2, then 9 replaces it and 4
		/// does not, leaving 9.
		/// </summary>
		internal override void PushNumberArray(ref CalculationEngine.EvalState state, double[] values, int start, int count) {
			double maximum = state.FormulaResult.Value1;
			if (state.FormulaResult.Count == 0) {
				state.FormulaResult.Count = 1;
				maximum = values[start++];
				count--;
			}
			for (int i = 0; i < count; i++) {
				double value = values[start + i];
				if (value > maximum) {
					maximum = value;
				}
			}
			state.FormulaResult.Value1 = maximum;
		}

		internal override void PushValueArray(ref CalculationEngine.EvalState state, Worksheet2.ValueSink[] values, int start, int count) {
			double maximum = state.FormulaResult.Value1;
			if (state.FormulaResult.Count == 0) {
				state.FormulaResult.Count = 1;
				maximum = values[start++].NumberValueGet();
				count--;
			}
			for (int i = 0; i < count; i++) {
				double value = values[start + i].NumberValueGet();
				if (value > maximum) {
					maximum = value;
				}
			}
			state.FormulaResult.Value1 = maximum;
		}

		/// <summary>
		/// The first number replaces whatever is in Value1; later numbers only replace it when
		/// strictly larger.
		/// </summary>
		internal override void PushNumber(ref CalculationEngine.EvalState state, double value) {
			if (state.FormulaResult.Count != 0) {
				if (value > state.FormulaResult.Value1) {
					state.FormulaResult.Value1 = value;
				}
			} else {
				state.FormulaResult.Count = 1;
				state.FormulaResult.Value1 = value;
			}
		}

		/// <summary>
		/// A blank counts as zero. Example: -3, -5 and a blank give 0. A leading blank only sets
		/// the flag and keeps Value1, which both callers reset to 0 before iterating, so it also
		/// seeds 0.
		/// </summary>
		internal override void PushBlank(ref CalculationEngine.EvalState state) {
			if (state.FormulaResult.Count != 0) {
				if (0d > state.FormulaResult.Value1) {
					state.FormulaResult.Value1 = 0d;
				}
			} else {
				state.FormulaResult.Count = 1;
			}
		}

		/// <summary>
		/// Evaluate and the other entry points pass false, so every argument goes through
		/// EvaluateAndStore; PrepareOperand passes true to use the base-class EvaluateChildren walk
		/// instead.
		/// </summary>
		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result) {
			ComputeMaximum(ref state, false);
			result.SetNumber(state.Accumulator);
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand result) {
			ComputeMaximum(ref state, true);
			result.SetNumber(state.Accumulator);
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink record) {
			ComputeMaximum(ref state, false);
			record.SetFromAccumulator(ref state);
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state) {
			ComputeMaximum(ref state, false);
			return state.Accumulator;
		}

		/// <summary>
		/// Runs only when BeginIteration returns true; the maximum is written into the current
		/// frame, and the saved FormulaResult fields are restored inside the same branch.
		/// </summary>
		internal override void ApplyOperatorResult(ref CalculationEngine.EvalState state) {
			Expression owner = state.FormulaResult.Owner;
			FrameStack.FrameKind mode = state.FormulaResult.Mode;
			double maximum = state.FormulaResult.Value1;
			int count = state.FormulaResult.Count;
			if (BeginIteration(ref state, true)) {
				state.FormulaResult.Value1 = 0d;
				state.FormulaResult.Count = 0;
				// For MAXA the IncludeText mode is set; every other function number uses Default.
				state.FormulaResult.Mode = FunctionNumber == (int)FuncNum.MAXA ? FrameStack.FrameKind.IncludeText : FrameStack.FrameKind.Default;
				state.FormulaResult.Owner = this;
				IterateChildren(ref state, 1);
				state.GetCurrentFrame().SetNumber(state.FormulaResult.Value1);
				state.FormulaResult.Value1 = maximum;
				state.FormulaResult.Count = count;
				state.FormulaResult.Mode = mode;
				state.FormulaResult.Owner = owner;
			}
		}

		/// <summary>
		/// Saves the four FormulaResult fields, resets them, lets the arguments push their values,
		/// copies the maximum into state.Accumulator and puts the saved fields back. With no values
		/// pushed, the result is the reset value 0.
		/// </summary>
		private void ComputeMaximum(ref CalculationEngine.EvalState state, bool ignoreBlanks) {
			Expression owner = state.FormulaResult.Owner;
			FrameStack.FrameKind mode = state.FormulaResult.Mode;
			double maximum = state.FormulaResult.Value1;
			int count = state.FormulaResult.Count;
			state.FormulaResult.Value1 = 0d;
			state.FormulaResult.Count = 0;
			state.FormulaResult.Mode = FunctionNumber == (int)FuncNum.MAXA ? FrameStack.FrameKind.IncludeText : FrameStack.FrameKind.Default;
			state.FormulaResult.Owner = this;
			if (!ignoreBlanks) {
				for (int i = 0; i < ArgumentCount(); i++) {
					Arguments[i].EvaluateAndStore(ref state);
				}
			} else {
				EvaluateChildren(ref state, true, 1, false);
			}
			// The result goes through Accumulator because FormulaResult.Value1 is about to be
			// restored to the caller's value.
			state.Accumulator = state.FormulaResult.Value1;
			state.FormulaResult.Value1 = maximum;
			state.FormulaResult.Count = count;
			state.FormulaResult.Mode = mode;
			state.FormulaResult.Owner = owner;
		}
	}

	/// <summary>
	/// Rather than keeping a running total, every pushed value is appended to the shared value list
	/// in FormulaResult, and the median is selected from this call's slice of that list at the end.
	/// </summary>
	internal sealed class MedianFunction : AggregateFunctionBase {
		internal MedianFunction(Criteria.CriteriaOperator op, Expression[] args)
			: base(op, args, 227) {
		}

		internal override void PushValueArray(ref CalculationEngine.EvalState state, Worksheet2.ValueSink[] values, int start, int count) {
			state.FormulaResult.AddValues(values, start, count);
		}

		internal override void PushNumberArray(ref CalculationEngine.EvalState state, double[] values, int start, int count) {
			state.FormulaResult.AddValues(values, start, count);
		}

		internal override void PushNumber(ref CalculationEngine.EvalState state, double value) {
			state.FormulaResult.AddValue(value);
		}

		/// <summary>
		/// A blank is added as a zero value.
		/// </summary>
		internal override void PushBlank(ref CalculationEngine.EvalState state) {
			state.FormulaResult.AddZero();
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result) {
			EvaluateMedian(ref state, false);
			result.SetNumber(state.Accumulator);
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand result) {
			EvaluateMedian(ref state, true);
			result.SetNumber(state.Accumulator);
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink record) {
			EvaluateMedian(ref state, false);
			record.SetFromAccumulator(ref state);
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state) {
			EvaluateMedian(ref state, false);
			return state.Accumulator;
		}

		/// <summary>
		/// BeginValues and EndValues bracket the whole method, so EndValues still runs when
		/// BeginIteration returns false.
		/// </summary>
		internal override void ApplyOperatorResult(ref CalculationEngine.EvalState state) {
			state.FormulaResult.BeginValues();
			Expression owner = state.FormulaResult.Owner;
			FrameStack.FrameKind mode = state.FormulaResult.Mode;
			// start marks where this call's values begin in the shared list; anything below it
			// belongs to an enclosing call.
			int start = state.FormulaResult.ValueCount();
			if (BeginIteration(ref state, true)) {
				state.FormulaResult.Mode = FrameStack.FrameKind.Default;
				state.FormulaResult.Owner = this;
				IterateChildren(ref state, 1);
				state.GetCurrentFrame().SetNumber(ComputeMedian(ref state, start));
				// Truncating back to start discards this call's values while keeping those of any
				// enclosing median.
				state.FormulaResult.SetValueCount(start);
				state.FormulaResult.Mode = mode;
				state.FormulaResult.Owner = owner;
			}
			state.FormulaResult.EndValues();
		}

		/// <summary>
		/// Same save, collect and restore sequence as ApplyOperatorResult, but the result goes to
		/// state.Accumulator; the flag chooses EvaluateChildren over EvaluateAndStore for each
		/// argument.
		/// </summary>
		private void EvaluateMedian(ref CalculationEngine.EvalState state, bool ignoreBlanks) {
			state.FormulaResult.BeginValues();
			Expression owner = state.FormulaResult.Owner;
			FrameStack.FrameKind mode = state.FormulaResult.Mode;
			int start = state.FormulaResult.ValueCount();
			state.FormulaResult.Mode = FrameStack.FrameKind.Default;
			state.FormulaResult.Owner = this;
			if (ignoreBlanks) {
				EvaluateChildren(ref state, true, 1, false);
			} else {
				for (int i = 0; i < ArgumentCount(); i++) {
					Arguments[i].EvaluateAndStore(ref state);
				}
			}
			state.Accumulator = ComputeMedian(ref state, start);
			state.FormulaResult.SetValueCount(start);
			state.FormulaResult.Mode = mode;
			state.FormulaResult.Owner = owner;
			state.FormulaResult.EndValues();
		}

		/// <summary>
		/// Picks the middle value or values from the slice between start and the list end. Example:
		/// four values {7, 1, 5, 3} give middle = 1, lower = 3, upper = 5 and a result of 4; five
		/// values give middle = 2, the third smallest.
		/// </summary>
		private double ComputeMedian(ref CalculationEngine.EvalState state, int start) {
			int count = state.FormulaResult.ValueCount() - start;
			if (count != 0) {
				double[] values = state.FormulaResult.GetValues();
				int end = start + count - 1;
				// middle is the zero-based rank of the lower median: (count - 1) / 2, rounded down
				// by the shift.
				int middle = count - 1 >> 1;
				double lower = DoubleMath.SelectKth(values, start, middle, end);
				if ((count & 1) != 0) {
					return lower;
				}
				// The upper median is taken as the smallest value after position middle, which
				// depends on the first SelectKth call having left the larger values past that
				// position.
				start += middle + 1;
				double upper = DoubleMath.SelectKth(values, start, 0, end);
				return state.CheckResult((lower + upper) / 2d);
			}
			// No values in this call's slice gives #NUM! and 0.
			state.SetError(SpreadsheetGear.ValueError.Num);
			return 0d;
		}
	}

	internal sealed class MidFunction : TernaryFunction {
		/// <summary>
		/// Stored as a short and handed back unchanged by Code.
		/// </summary>
		private short functionCode;

		internal MidFunction(Criteria.CriteriaOperator op, Expression text, Expression start, Expression length, int functionCode)
			: base(op, FunctionFlags.ArrayArgs | FunctionFlags.Deferred, text, start, length) {
			this.functionCode = (short)functionCode;
		}

		internal override int Code() {
			return functionCode;
		}

		/// <summary>
		/// The text is evaluated straight into result's own buffer and then cut in place by
		/// ApplyMid.
		/// </summary>
		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result) {
			First.EvaluateReference(ref state, ref result.Text);
			result.MarkAsText();
			ApplyMid(ref state, ref result.Text, Second.GetIntResult(ref state), Third.GetIntResult(ref state));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result) {
			Operand text = state.GetFrames()[index];
			Operand start = state.GetFrames()[index + 1];
			Operand length = state.GetFrames()[index + 2];
			text.ConvertToText(ref state);
			// When result is the text frame itself, the text is already in place and copying is
			// skipped.
			if (result != text) {
				result.CopyText(ref text.Text);
			}
			ApplyMid(ref state, ref result.Text, start.ToInt(ref state), length.ToInt(ref state));
			result.MarkAsText();
		}

		/// <summary>
		/// A pushed frame serves as the text buffer while the record is stored and is popped right
		/// after.
		/// </summary>
		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink record) {
			state.PushFrame();
			Operand frame = state.GetCurrentFrame();
			ApplyReferenceResult(ref state, ref frame.Text);
			state.StoreText(ref record, ref frame.Text);
			state.PopFrame();
		}

		internal override void ApplyReferenceResult(ref CalculationEngine.EvalState state, ref CharBuffer text) {
			First.EvaluateReference(ref state, ref text);
			ApplyMid(ref state, ref text, Second.GetIntResult(ref state), Third.GetIntResult(ref state));
		}

		/// <summary>
		/// start is 1-based on entry and converted to a 0-based index. Example: "Spreadsheet" with
		/// start 3 and length 4 keeps "read"; start 20 empties the text; start 0 or a negative
		/// length sets #VALUE! and leaves the text as it was.
		/// </summary>
		private static void ApplyMid(ref CalculationEngine.EvalState state, ref CharBuffer text, int start, int length) {
			start--;
			if (start >= 0 && length >= 0) {
				if (start < text.Length()) {
					if (length >= 0) {
						text.Slice(start, Math.Min(length, text.Length() - start));
					}
				} else {
					text.SetLength(0);
				}
			} else {
				state.SetError(SpreadsheetGear.ValueError.Value);
			}
		}
	}

	/// <summary>
	/// Mirrors MaxFunction with the comparisons reversed: FormulaResult.Value1 holds the running
	/// minimum and FormulaResult.Count only flags that a value has been seen.
	/// </summary>
	internal sealed class MinFunction : AggregateFunctionBase {
		internal MinFunction(Criteria.CriteriaOperator op, Expression[] args, int functionId)
			: base(op, args, functionId) {
		}

		internal override void PushNumberArray(ref CalculationEngine.EvalState state, double[] values, int start, int count) {
			double minimum = state.FormulaResult.Value1;
			if (state.FormulaResult.Count == 0) {
				state.FormulaResult.Count = 1;
				minimum = values[start++];
				count--;
			}
			for (int i = 0; i < count; i++) {
				double value = values[start + i];
				if (value < minimum) {
					minimum = value;
				}
			}
			state.FormulaResult.Value1 = minimum;
		}

		internal override void PushValueArray(ref CalculationEngine.EvalState state, Worksheet2.ValueSink[] values, int start, int count) {
			double minimum = state.FormulaResult.Value1;
			if (state.FormulaResult.Count == 0) {
				state.FormulaResult.Count = 1;
				minimum = values[start++].NumberValueGet();
				count--;
			}
			for (int i = 0; i < count; i++) {
				double value = values[start + i].NumberValueGet();
				if (value < minimum) {
					minimum = value;
				}
			}
			state.FormulaResult.Value1 = minimum;
		}

		internal override void PushNumber(ref CalculationEngine.EvalState state, double value) {
			if (state.FormulaResult.Count != 0) {
				if (value < state.FormulaResult.Value1) {
					state.FormulaResult.Value1 = value;
				}
			} else {
				state.FormulaResult.Count = 1;
				state.FormulaResult.Value1 = value;
			}
		}

		/// <summary>
		/// A blank counts as zero, so positive values 4 and 6 with a blank give 0; a leading blank
		/// leaves the 0 that callers reset Value1 to.
		/// </summary>
		internal override void PushBlank(ref CalculationEngine.EvalState state) {
			if (state.FormulaResult.Count != 0) {
				if (0d < state.FormulaResult.Value1) {
					state.FormulaResult.Value1 = 0d;
				}
			} else {
				state.FormulaResult.Count = 1;
			}
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result) {
			ComputeMinimum(ref state, false);
			result.SetNumber(state.Accumulator);
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand result) {
			ComputeMinimum(ref state, true);
			result.SetNumber(state.Accumulator);
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink record) {
			ComputeMinimum(ref state, false);
			record.SetFromAccumulator(ref state);
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state) {
			ComputeMinimum(ref state, false);
			return state.Accumulator;
		}

		internal override void ApplyOperatorResult(ref CalculationEngine.EvalState state) {
			Expression owner = state.FormulaResult.Owner;
			FrameStack.FrameKind mode = state.FormulaResult.Mode;
			double minimum = state.FormulaResult.Value1;
			int count = state.FormulaResult.Count;
			if (BeginIteration(ref state, true)) {
				state.FormulaResult.Value1 = 0d;
				state.FormulaResult.Count = 0;
				// Function id 363 selects the IncludeText mode; any other id uses Default.
				state.FormulaResult.Mode = functionId == 363 ? FrameStack.FrameKind.IncludeText : FrameStack.FrameKind.Default;
				state.FormulaResult.Owner = this;
				IterateChildren(ref state, 1);
				state.GetCurrentFrame().SetNumber(state.FormulaResult.Value1);
				state.FormulaResult.Value1 = minimum;
				state.FormulaResult.Count = count;
				state.FormulaResult.Mode = mode;
				state.FormulaResult.Owner = owner;
			}
		}

		/// <summary>
		/// Saves, resets and restores the FormulaResult fields around argument evaluation as
		/// ComputeMaximum does, leaving the minimum, or 0 when nothing was pushed, in
		/// state.Accumulator.
		/// </summary>
		private void ComputeMinimum(ref CalculationEngine.EvalState state, bool ignoreBlanks) {
			Expression owner = state.FormulaResult.Owner;
			FrameStack.FrameKind mode = state.FormulaResult.Mode;
			double minimum = state.FormulaResult.Value1;
			int count = state.FormulaResult.Count;
			state.FormulaResult.Value1 = 0d;
			state.FormulaResult.Count = 0;
			state.FormulaResult.Mode = functionId == 363 ? FrameStack.FrameKind.IncludeText : FrameStack.FrameKind.Default;
			state.FormulaResult.Owner = this;
			if (!ignoreBlanks) {
				for (int i = 0; i < ᜍ(); i++) {
					gmk[i].EvaluateAndStore(ref state);
				}
			} else {
				ᜀ(ref state, true, 1, false);
			}
			state.Accumulator = state.FormulaResult.Value1;
			state.FormulaResult.Value1 = minimum;
			state.FormulaResult.Count = count;
			state.FormulaResult.Mode = mode;
			state.FormulaResult.Owner = owner;
		}
	}

	/// <summary>
	/// Turns its operand into a number array and reduces it to a single number, giving #VALUE! when
	/// the array's two size values differ.
	/// </summary>
	internal sealed class ScalarCriteriaFunction : UnaryFunction {
		internal ScalarCriteriaFunction(Criteria.CriteriaOperator op, Expression argument)
			: base(op, FunctionFlags.ValueOnly | FunctionFlags.Deferred, argument) {
		}

		internal override int Code() {
			return 163;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result) {
			operand.Evaluate(ref state, result);
			ApplyCriteria(ref state, result);
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand result) {
			operand.PrepareOperand(ref state, result);
			ApplyCriteria(ref state, result);
		}

		internal override void ApplyOperatorResult(ref CalculationEngine.EvalState state) {
			if (ᜂ(ref state, true)) {
				ApplyCriteria(ref state, state.GetCurrentFrame());
			}
		}

		/// <summary>
		/// The HasNoError checks come before and after ConvertToArray, because the conversion
		/// itself can raise the error; once an error is set, value is left untouched.
		/// </summary>
		private void ApplyCriteria(ref CalculationEngine.EvalState state, Operand value) {
			if (state.HasNoError()) {
				value.ConvertToArray(ref state);
				if (state.HasNoError()) {
					RangeShape matrix = value.GetNumberArray();
					// ᜀ is called with a null argument here, and its sign output is passed to ᜅ to
					// form the number.
					if (matrix.ᜈ() == matrix.ᜀ()) {
						int sign;
						matrix.ᜀ(null, out sign);
						value.SetCheckedNumber(ref state, matrix.ᜅ(sign));
						return;
					}
					value.SetError(ref state, SpreadsheetGear.ValueError.Value);
				}
			}
		}
	}

	/// <summary>
	/// Takes the same checked number array as ScalarCriteriaFunction but produces an array result
	/// of size × size through Invert.
	/// </summary>
	internal sealed class ArrayCriteriaFunction : UnaryFunction {
		internal ArrayCriteriaFunction(Criteria.CriteriaOperator op, Expression argument)
			: base(op, FunctionFlags.Deferred, argument) {
		}

		internal override int Code() {
			return 164;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result) {
			operand.Evaluate(ref state, result);
			ApplyCriteriaArray(ref state, result);
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand result) {
			operand.PrepareOperand(ref state, result);
			ApplyCriteriaArray(ref state, result);
		}

		internal override void ApplyOperatorResult(ref CalculationEngine.EvalState state) {
			if (ᜂ(ref state, true)) {
				ApplyCriteriaArray(ref state, state.GetCurrentFrame());
			}
		}

		/// <summary>
		/// Registers the operand with the ArrayOperand flag.
		/// </summary>
		internal override void Attach(CalculationEngine engine) {
			RegisterChildren(engine, FunctionFlags.ArrayOperand, operand);
		}

		private void ApplyCriteriaArray(ref CalculationEngine.EvalState state, Operand value) {
			if (state.HasNoError()) {
				value.ConvertToArray(ref state);
				if (state.HasNoError()) {
					RangeShape matrix = value.GetNumberArray();
					int size = matrix.ᜀ();
					if (matrix.ᜈ() == size) {
						int sign;
						// A cursor and an output array are rented from state.ResultBuffer; both
						// are released once value has been set, the output array first.
						RangeShape.AreaCursor cursor = state.ResultBuffer.RentCursor(size);
						matrix.ᜀ(cursor, out sign);
						RangeShape inverse = state.ResultBuffer.RentArray(size, size);
						matrix.Invert(cursor, inverse);
						value.SetArray(ref state, inverse);
						state.ResultBuffer.Release(inverse);
						state.ResultBuffer.Release(cursor);
						return;
					}
					value.SetError(ref state, SpreadsheetGear.ValueError.Value);
				}
			}
		}
	}

	/// <summary>
	/// Computes a rate from a series of cash flows at one finance rate and one reinvestment rate.
	/// Positive flows are discounted at the reinvestment rate and all other flows at the finance
	/// rate, using FormulaResult Value1 to Value6 as scratch fields.
	/// </summary>
	internal sealed class RegressionFunction : AggregateFunctionBase {
		internal RegressionFunction(Criteria.CriteriaOperator op, Expression[] args)
			: base(op, args, 61) {
		}

		/// <summary>
		/// Value1 and Value2 hold 1 + reinvestRate and 1 + financeRate; Value3 and Value4 are the
		/// current discount factors, divided by those bases after each flow, so flow i is weighted
		/// by base^-i. Value5 and Value6 sum the discounted positive and non-positive flows, and
		/// Count counts periods.
		/// </summary>
		internal override void PushNumberArray(ref CalculationEngine.EvalState state, double[] values, int start, int count) {
			double positiveFactor = state.FormulaResult.Value3;
			double negativeFactor = state.FormulaResult.Value4;
			double positiveSum = state.FormulaResult.Value5;
			double negativeSum = state.FormulaResult.Value6;
			for (int i = 0; i < count; i++) {
				double value = values[start + i];
				if (value > 0d) {
					positiveSum += value * positiveFactor;
				} else {
					negativeSum += value * negativeFactor;
				}
				positiveFactor /= state.FormulaResult.Value1;
				negativeFactor /= state.FormulaResult.Value2;
			}
			state.FormulaResult.Value3 = positiveFactor;
			state.FormulaResult.Value4 = negativeFactor;
			state.FormulaResult.Value5 = positiveSum;
			state.FormulaResult.Value6 = negativeSum;
			state.FormulaResult.Count += count;
		}

		internal override void PushValueArray(ref CalculationEngine.EvalState state, Worksheet2.ValueSink[] values, int start, int count) {
			double positiveFactor = state.FormulaResult.Value3;
			double negativeFactor = state.FormulaResult.Value4;
			double positiveSum = state.FormulaResult.Value5;
			double negativeSum = state.FormulaResult.Value6;
			for (int i = 0; i < count; i++) {
				double value = values[start + i].NumberValueGet();
				if (value > 0d) {
					positiveSum += value * positiveFactor;
				} else {
					negativeSum += value * negativeFactor;
				}
				positiveFactor /= state.FormulaResult.Value1;
				negativeFactor /= state.FormulaResult.Value2;
			}
			state.FormulaResult.Value3 = positiveFactor;
			state.FormulaResult.Value4 = negativeFactor;
			state.FormulaResult.Value5 = positiveSum;
			state.FormulaResult.Value6 = negativeSum;
			state.FormulaResult.Count += count;
		}

		/// <summary>
		/// A zero flow lands in the non-positive sum, where it adds nothing but still advances the
		/// period.
		/// </summary>
		internal override void PushNumber(ref CalculationEngine.EvalState state, double value) {
			if (value > 0d) {
				state.FormulaResult.Value5 += value * state.FormulaResult.Value3;
			} else {
				state.FormulaResult.Value6 += value * state.FormulaResult.Value4;
			}
			state.FormulaResult.Value3 /= state.FormulaResult.Value1;
			state.FormulaResult.Value4 /= state.FormulaResult.Value2;
			state.FormulaResult.Count++;
		}

		/// <summary>
		/// A blank adds no flow but still advances both discount factors and the period count, so
		/// it keeps later flows in their periods.
		/// </summary>
		internal override void PushBlank(ref CalculationEngine.EvalState state) {
			state.FormulaResult.Value3 /= state.FormulaResult.Value1;
			state.FormulaResult.Value4 /= state.FormulaResult.Value2;
			state.FormulaResult.Count++;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result) {
			ComputeRegression(ref state);
			result.SetNumber(state.Accumulator);
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result) {
			ComputeRegressionCore(ref state, state.GetFrames()[index], state.GetFrames()[index + 1].ToNumber(ref state), state.GetFrames()[index + 2].ToNumber(ref state));
			result.SetNumber(state.Accumulator);
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink record) {
			ComputeRegression(ref state);
			record.SetFromAccumulator(ref state);
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state) {
			ComputeRegression(ref state);
			return state.Accumulator;
		}

		/// <summary>
		/// Every argument except the first, the cash flows, is reported as lazy.
		/// </summary>
		internal override bool IsArgumentLazy(int index) {
			return index != 0;
		}

		/// <summary>
		/// The cash flows are evaluated into a scratch frame; gmk[1] is passed as financeRate and
		/// gmk[2] as reinvestRate.
		/// </summary>
		private void ComputeRegression(ref CalculationEngine.EvalState state) {
			state.PushFrame();
			Operand values = state.GetCurrentFrame();
			gmk[0].Evaluate(ref state, values);
			ComputeRegressionCore(ref state, values, gmk[1].GetDouble(ref state), gmk[2].GetDouble(ref state));
			state.PopFrame();
		}

		/// <summary>
		/// Saves every FormulaResult field it uses and restores them at the end, on error paths
		/// too, so the computation can run inside another aggregate's accumulation.
		/// </summary>
		private void ComputeRegressionCore(ref CalculationEngine.EvalState state, Operand values, double financeRate, double reinvestRate) {
			Expression owner = state.FormulaResult.Owner;
			FrameStack.FrameKind mode = state.FormulaResult.Mode;
			double value1 = state.FormulaResult.Value1;
			double value2 = state.FormulaResult.Value2;
			double value3 = state.FormulaResult.Value3;
			double value4 = state.FormulaResult.Value4;
			double value5 = state.FormulaResult.Value5;
			double value6 = state.FormulaResult.Value6;
			int count = state.FormulaResult.Count;
			state.FormulaResult.Mode = FrameStack.FrameKind.Default;
			state.FormulaResult.Owner = this;
			// Both bases are set before the shape checks; a rate of -1 makes its base 0 and leads
			// to #DIV/0!.
			state.FormulaResult.Value1 = reinvestRate + 1d;
			state.FormulaResult.Value2 = financeRate + 1d;
			// Starts as true and is cleared only when a result has been computed or a different
			// error has been set; every other path ends in #DIV/0!.
			bool divideByZero = true;
			// A single number is only one flow, which cannot produce a rate and gives #DIV/0!; a
			// single non-number gives #VALUE!.
			if (values.IsScalar()) {
				if (!values.IsNumber()) {
					state.SetError(SpreadsheetGear.ValueError.Value);
					divideByZero = false;
				}
			} else if (state.FormulaResult.Value1 != 0d && state.FormulaResult.Value2 != 0d) {
				state.FormulaResult.Value3 = state.FormulaResult.Value4 = 1d;
				state.FormulaResult.Value5 = state.FormulaResult.Value6 = 0d;
				state.FormulaResult.Count = 0;
				int rows = 1;
				int columns = 1;
				values.GetDimensions(ref rows, ref columns);
				// A single row or column is handed to AccumulateInto. A two-dimensional block is
				// walked row by row, and only numeric cells are pushed, so other cells do not
				// advance the period.
				if (rows == 1 || columns == 1) {
					values.AccumulateInto(ref state);
				} else {
					state.PushFrame();
					Operand element = state.GetCurrentFrame();
					for (int row = 0; row < rows; row++) {
						for (int column = 0; column < columns; column++) {
							values.GetElement(ref state, row, column, element);
							if (element.IsNumber()) {
								this.PushNumber(ref state, element.Number);
							}
						}
					}
					state.PopFrame();
				}
				// Needs at least one negative flow and two periods. Result = (-Value5 / Value6 ×
				// Value1^(n-1))^(1/(n-1)) - 1. Example: -100, 60, 60 at 10% for both rates: Value6
				// = -100, Value5 = 54.545 + 49.587 = 104.132; 104.132 / 100 × 1.21 = 1.26, its
				// square root minus 1 is 0.1225.
				if (state.FormulaResult.Value6 != 0d && state.FormulaResult.Count > 1) {
					state.Accumulator = DoubleMath.Pow(-state.FormulaResult.Value5 / state.FormulaResult.Value6 * DoubleMath.Pow(state.FormulaResult.Value1, state.FormulaResult.Count - 1), 1d / (state.FormulaResult.Count - 1)) - 1d;
					state.CheckAccumulator();
					divideByZero = false;
				}
			}
			if (divideByZero) {
				state.SetError(SpreadsheetGear.ValueError.Div0);
				state.Accumulator = 0d;
			}
			state.FormulaResult.Count = count;
			state.FormulaResult.Value1 = value1;
			state.FormulaResult.Value2 = value2;
			state.FormulaResult.Value3 = value3;
			state.FormulaResult.Value4 = value4;
			state.FormulaResult.Value5 = value5;
			state.FormulaResult.Value6 = value6;
			state.FormulaResult.Mode = mode;
			state.FormulaResult.Owner = owner;
		}
	}

	/// <summary>
	/// Multiplies two number arrays after checking that leftMatrix.ᜀ() equals rightMatrix.ᜈ();
	/// otherwise the left operand becomes #VALUE!.
	/// </summary>
	internal sealed class MatrixMultiplyFunction : BinaryFunction {
		internal MatrixMultiplyFunction(Criteria.CriteriaOperator op, Expression leftArgument, Expression rightArgument)
			: base(op, FunctionFlags.Deferred, leftArgument, rightArgument) {
		}

		internal override int Code() {
			return 165;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result) {
			left.Evaluate(ref state, result);
			state.PushFrame();
			Operand second = state.GetCurrentFrame();
			right.Evaluate(ref state, second);
			MultiplyOperands(ref state, result, second);
			state.PopFrame();
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand result) {
			left.PrepareOperand(ref state, result);
			state.PushFrame();
			Operand second = state.GetCurrentFrame();
			right.PrepareOperand(ref state, second);
			MultiplyOperands(ref state, result, second);
			state.PopFrame();
		}

		internal override void ApplyOperatorResult(ref CalculationEngine.EvalState state) {
			if (ᜂ(ref state, true)) {
				// The two operands are the current frame and the frame just above it; the product
				// replaces the current frame.
				MultiplyOperands(ref state, state.GetCurrentFrame(), state.GetFrames()[state.GetFrameIndex() + 1]);
			}
		}

		internal override void Attach(CalculationEngine engine) {
			RegisterChildren(engine, FunctionFlags.ArrayOperand, left, right);
		}

		private void MultiplyOperands(ref CalculationEngine.EvalState state, Operand first, Operand second) {
			if (state.HasNoError()) {
				first.ConvertToNumberArray(ref state);
				if (state.HasNoError()) {
					second.ConvertToNumberArray(ref state);
					if (state.HasNoError()) {
						RangeShape leftMatrix = first.GetNumberArray();
						RangeShape rightMatrix = second.GetNumberArray();
						// The product is rented with leftMatrix.ᜈ() by rightMatrix.ᜀ() as its two
						// sizes.
						if (leftMatrix.ᜀ() == rightMatrix.ᜈ()) {
							RangeShape product = state.ResultBuffer.RentArray(leftMatrix.ᜈ(), rightMatrix.ᜀ());
							bool temporary = false;
							// When ᜅ() is false, the left operand is copied through ᜂ into a
							// rented array with its two sizes swapped, and temporary marks that
							// this copy must be released.
							if (leftMatrix.ᜅ()) {
								leftMatrix.icj();
							} else {
								RangeShape transposed = state.ResultBuffer.RentArray(leftMatrix.ᜀ(), leftMatrix.ᜈ());
								transposed.ᜂ(leftMatrix);
								leftMatrix = transposed;
								temporary = true;
							}
							product.ᜁ(leftMatrix, rightMatrix);
							if (temporary) {
								state.ResultBuffer.Release(leftMatrix);
							}
							// The product is written into first, and the rented product array goes
							// back to ResultBuffer right after.
							first.SetArray(ref state, product);
							state.ResultBuffer.Release(product);
							return;
						}
						first.SetError(ref state, SpreadsheetGear.ValueError.Value);
					}
				}
			}
		}
	}

	/// <summary>
	/// Every evaluation path sends its two operand values, left first, through state.SafeMod and
	/// returns that number.
	/// </summary>
	internal sealed class PowerFunction : BinaryFunction {
		internal PowerFunction(Criteria.CriteriaOperator op, Expression leftArgument, Expression rightArgument)
			: base(op, FunctionFlags.ValueOnly | FunctionFlags.Deferred, leftArgument, rightArgument) {
		}

		internal override int Code() {
			return 39;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result) {
			result.SetNumber(state.SafeMod(Left.GetDouble(ref state), Right.GetDouble(ref state)));
		}

		internal override void EvaluateOperandPairInto(ref CalculationEngine.EvalState state, Operand first, Operand second, NumericResult result) {
			result.SetNumber(state.SafeMod(first.ToNumber(ref state), second.ToNumber(ref state)));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink record) {
			record.SetNumber(ref state, state.SafeMod(Left.GetDouble(ref state), Right.GetDouble(ref state)));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state) {
			return state.SafeMod(Left.GetDouble(ref state), Right.GetDouble(ref state));
		}

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState state) {
			state.RangeState.SetNumber(state.SafeMod(Left.GetDouble(ref state), Right.GetDouble(ref state)));
		}
	}

	internal sealed partial class ModeFunction : AggregateFunctionBase {
		/// <summary>
		/// Counts distinct values and how often each occurs. FormulaResult.Count is the number of
		/// distinct values added by the current call, which sit at the end of the shared value
		/// list, and a parallel frequency list ends with their counts.
		/// </summary>
		internal ModeFunction(Criteria.CriteriaOperator op, Expression[] args)
			: base(op, args, 330) {
		}

		/// <summary>
		/// Only the last Count entries of the value list are searched, so values from an enclosing
		/// call are not matched. Example: this call holds {4, 7} with frequencies {1, 2}; pushing 7
		/// matches at end - 1 and raises that frequency to 3, while pushing 9 appends 9 with
		/// frequency 1 and Count becomes 3.
		/// </summary>
		internal override void PushNumber(ref CalculationEngine.EvalState state, double value) {
			double[] values = state.FormulaResult.GetValues();
			int end = state.FormulaResult.ValueCount();
			int index = end - state.FormulaResult.Count;
			while (index < end) {
				if (value != values[index]) {
					index++;
				} else {
					// end - index is the distance of the match from the list end; the same
					// distance from the end of the frequency list gives the matching frequency.
					state.FormulaResult.GetFrequencies()[state.FormulaResult.GetFrequencyCount() - (end - index)]++;
					return;
				}
			}
			state.FormulaResult.AddValue(value);
			state.FormulaResult.AddFrequency(1);
			state.FormulaResult.Count++;
		}

		/// <summary>
		/// A blank is counted as the value 0.
		/// </summary>
		internal override void PushBlank(ref CalculationEngine.EvalState state) {
			PushNumber(ref state, 0d);
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result) {
			ComputeMode(ref state, false);
			result.SetNumber(state.Accumulator);
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand result) {
			ComputeMode(ref state, true);
			result.SetNumber(state.Accumulator);
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink record) {
			ComputeMode(ref state, false);
			record.SetFromAccumulator(ref state);
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state) {
			ComputeMode(ref state, false);
			return state.Accumulator;
		}
	}
}
