/*
 * Defines two function nodes for the calculation engine. The first yields a constant false on
 * every evaluation path: a bool false for operands, a stored false for records, logical false, and
 * 0 as a number. The second returns the 1-based position of one text inside another. It reads its
 * arguments either from consecutive frames or by evaluating its argument expressions. Both paths
 * pass the texts and a start position to FindPosition, which sets a Value error when there is no
 * match.
 */
using System;
using SpreadsheetGear;

internal partial class BondFunctions {
	internal sealed class FalseFunction : BondFunctions.NullaryFunction {
		internal FalseFunction(BondFunctions.Criteria.CriteriaOperator definition) : base(definition, BondFunctions.FunctionFlags.ᜇ | BondFunctions.FunctionFlags.ᜊ) {
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override int Code() {
			return 35;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState context, BondFunctions.Operand target) {
			target.SetBool(false);
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState context, BondFunctions.Operand target) {
			target.SetBool(false);
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState context, ref Worksheet2.ValueSink result) {
			context.StoreValue(ref result, false);
		}

		internal override bool EvaluateAsLogical(ref CalculationEngine.EvalState context) {
			return false;
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState context) {
			return 0;
		}

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState context) {
		}

		internal override void Attach(CalculationEngine engine) {
			this.SetFlags(engine, (BondFunctions.FunctionFlags)576);
		}
	}

	internal sealed class FindSearchFunction : BondFunctions.ExpressionBase {
		/// <summary>
		/// Set once in the constructor and read only by FindPosition to pick which search it runs.
		/// </summary>
		private bool exactMatchOnly;

		internal FindSearchFunction(BondFunctions.Criteria.CriteriaOperator definition, BondFunctions.Expression[] arguments, int code) : base(definition, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.ᜏ, arguments, code) {
			// Codes 124 and 205 take the table's own search. All other codes take the search
			// through context.GetBookContext().
			exactMatchOnly = code == 124 || code == 205;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState context, BondFunctions.Operand target) {
			target.SetNumber(this.EvaluateAsDoubleValue(ref context));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState context, int index, BondFunctions.NumericResult sink) {
			// The arguments sit in consecutive frames from index: the lookup text, then the table
			// text, then the optional start at index + 2.
			BondFunctions.Operand lookup = context.GetFrames()[index], table = context.GetFrames()[index + 1];
			int start = 1;
			lookup.CoerceToText(ref context);
			table.CoerceToText(ref context);
			// The optional third argument is read as an integer from 1 to one more than the
			// table's Length(). Without it the search starts at 1.
			if (this.ArgumentCount() == 3) {
				// The upper bound is one past the end so the start can sit just after the last
				// character. For example, a table of length 5 allows a start from 1 to 6.
				start = context.GetFrames()[index + 2].ToIntInRange(ref context, 1, table.Text.Length() + 1);
			}
			sink.SetNumber(this.FindPosition(ref context, ref lookup.Text, ref table.Text, start));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState context, ref Worksheet2.ValueSink result) {
			result.SetNumber(ref context, this.EvaluateAsDoubleValue(ref context));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState context) {
			// Each text argument gets its own frame, and PopFramePair releases both. The start is
			// read before the pop because its range depends on the table's length.
			context.PushFrame();
			BondFunctions.Operand lookup = context.GetCurrentFrame();
			epd[0].EvaluateReference(ref context, ref lookup.Text);
			context.PushFrame();
			BondFunctions.Operand table = context.GetCurrentFrame();
			epd[1].EvaluateReference(ref context, ref table.Text);
			int start = 1;
			if (this.ArgumentCount() == 3) {
				start = epd[2].GetIntRange(ref context, 1, table.Text.Length() + 1);
			}
			context.PopFramePair();
			return this.FindPosition(ref context, ref lookup.Text, ref table.Text, start);
		}

		private int FindPosition(ref CalculationEngine.EvalState context, ref CharBuffer lookup, ref CharBuffer table, int start) {
			// Converts the 1-based start to a 0-based index. For example, start 3 searches from
			// index 2, and a match at index 4 is returned as 5.
			start--;
			if (exactMatchOnly) {
				int position = table.IndexOf(ref lookup, start);
				if (position >= 0) {
					return position + 1;
				}
			} else {
				int matchLength;
				int position = context.GetBookContext().IndexOf(ref table, start, out matchLength, ref lookup, 0, false);
				if (position >= 0) {
					return position + 1;
				}
			}
			// Both searches report no match as a negative position, which falls through to here
			// and gives a Value error with 0.
			context.SetError(SpreadsheetGear.ValueError.Value);
			return 0;
		}
	}

}
