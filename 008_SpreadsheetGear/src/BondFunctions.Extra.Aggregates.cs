using System;
using SpreadsheetGear;

internal partial class BondFunctions
{
	/// <summary>
	/// A function that folds the values of its arguments in FormulaResult (Value1, Count): the
	/// caller's Owner, Mode, Value1 and Count are saved, reset for the call and restored
	/// afterwards, so that an enclosing aggregate that is part way through is not disturbed (the
	/// pattern of MAX). Finish turns the folded values into the result.
	/// </summary>
	internal abstract class FoldFunction : AggregateFunctionBase
	{
		protected FoldFunction(Criteria.CriteriaOperator op, Expression[] args, int code)
			: base(op, args, code)
		{
		}

		/// <summary>Which values of referenced cells are handed over.</summary>
		protected virtual FrameStack.FrameKind Mode()
		{
			return FrameStack.FrameKind.Default;
		}

		protected abstract double Finish(ref CalculationEngine.EvalState state);

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			this.Compute(ref state, false);
			((NumericResult)result).SetNumber(state.Accumulator);
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand result)
		{
			this.Compute(ref state, true);
			((NumericResult)result).SetNumber(state.Accumulator);
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink record)
		{
			this.Compute(ref state, false);
			record.SetFromAccumulator(ref state);
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			this.Compute(ref state, false);
			return state.Accumulator;
		}

		/// <summary>The arguments are already in the frames; the result goes into the first.</summary>
		internal override void ApplyOperatorResult(ref CalculationEngine.EvalState state)
		{
			Expression owner = state.FormulaResult.Owner;
			FrameStack.FrameKind mode = state.FormulaResult.Mode;
			double total = state.FormulaResult.Value1;
			int count = state.FormulaResult.Count;
			if (this.BeginIteration(ref state, true))
			{
				state.FormulaResult.Value1 = 0.0;
				state.FormulaResult.Count = 0;
				state.FormulaResult.Mode = this.Mode();
				state.FormulaResult.Owner = this;
				this.IterateChildren(ref state, 1);
				double value = this.Finish(ref state);
				if (state.HasError())
				{
					((NumericResult)state.GetCurrentFrame()).SetError(state.GetError());
				}
				else
				{
					((NumericResult)state.GetCurrentFrame()).SetNumber(value);
				}
				state.FormulaResult.Value1 = total;
				state.FormulaResult.Count = count;
				state.FormulaResult.Mode = mode;
				state.FormulaResult.Owner = owner;
			}
		}

		private void Compute(ref CalculationEngine.EvalState state, bool keepReferences)
		{
			Expression owner = state.FormulaResult.Owner;
			FrameStack.FrameKind mode = state.FormulaResult.Mode;
			double total = state.FormulaResult.Value1;
			int count = state.FormulaResult.Count;
			state.FormulaResult.Value1 = 0.0;
			state.FormulaResult.Count = 0;
			state.FormulaResult.Mode = this.Mode();
			state.FormulaResult.Owner = this;
			if (!keepReferences)
			{
				for (int i = 0; i < this.ArgumentCount(); i++)
				{
					this.Arguments[i].EvaluateAndStore(ref state);
				}
			}
			else
			{
				this.EvaluateChildren(ref state, true, 1, false);
			}
			// The result leaves through Accumulator because Value1 is restored to the caller's
			// value next.
			state.Accumulator = this.Finish(ref state);
			state.FormulaResult.Value1 = total;
			state.FormulaResult.Count = count;
			state.FormulaResult.Mode = mode;
			state.FormulaResult.Owner = owner;
		}
	}

	/// <summary>SUM(number1, ...): the total of the numbers; a logical value typed as an argument counts as 1 or 0.</summary>
	internal sealed class ᡴ : FoldFunction
	{
		internal ᡴ(Criteria.CriteriaOperator op, Expression[] args)
			: base(op, args, 4)
		{
		}

		internal override void PushNumberArray(ref CalculationEngine.EvalState state, double[] values, int start, int count)
		{
			double total = state.FormulaResult.Value1;
			for (int i = 0; i < count; i++)
			{
				total += values[start + i];
			}
			state.FormulaResult.Value1 = total;
		}

		internal override void PushValueArray(ref CalculationEngine.EvalState state, Worksheet2.ValueSink[] values, int start, int count)
		{
			double total = state.FormulaResult.Value1;
			for (int i = 0; i < count; i++)
			{
				total += values[start + i].NumberValueGet();
			}
			state.FormulaResult.Value1 = total;
		}

		internal override void PushNumber(ref CalculationEngine.EvalState state, double value)
		{
			state.FormulaResult.Value1 += value;
		}

		internal override void PushBoolean(ref CalculationEngine.EvalState state, bool value)
		{
			if (value)
			{
				state.FormulaResult.Value1 += 1.0;
			}
		}

		protected override double Finish(ref CalculationEngine.EvalState state)
		{
			return NumericUnaryFunction.Checked(ref state, state.FormulaResult.Value1);
		}
	}

	/// <summary>
	/// AVERAGE (code 5) and AVERAGEA (code 361): the mean of the values. AVERAGEA also takes text
	/// and logical values of referenced cells (text as 0). No values at all is #DIV/0!.
	/// </summary>
	internal sealed class uh : FoldFunction
	{
		internal uh(Criteria.CriteriaOperator op, Expression[] args, int code)
			: base(op, args, code)
		{
		}

		protected override FrameStack.FrameKind Mode()
		{
			return (this.FunctionNumber == 361) ? FrameStack.FrameKind.IncludeText : FrameStack.FrameKind.Default;
		}

		internal override void PushNumberArray(ref CalculationEngine.EvalState state, double[] values, int start, int count)
		{
			double total = state.FormulaResult.Value1;
			for (int i = 0; i < count; i++)
			{
				total += values[start + i];
			}
			state.FormulaResult.Value1 = total;
			state.FormulaResult.Count += count;
		}

		internal override void PushValueArray(ref CalculationEngine.EvalState state, Worksheet2.ValueSink[] values, int start, int count)
		{
			double total = state.FormulaResult.Value1;
			for (int i = 0; i < count; i++)
			{
				total += values[start + i].NumberValueGet();
			}
			state.FormulaResult.Value1 = total;
			state.FormulaResult.Count += count;
		}

		internal override void PushNumber(ref CalculationEngine.EvalState state, double value)
		{
			state.FormulaResult.Value1 += value;
			state.FormulaResult.Count++;
		}

		internal override void PushBoolean(ref CalculationEngine.EvalState state, bool value)
		{
			this.PushNumber(ref state, value ? 1.0 : 0.0);
		}

		/// <summary>An empty argument counts as a 0.</summary>
		internal override void PushBlank(ref CalculationEngine.EvalState state)
		{
			state.FormulaResult.Count++;
		}

		protected override double Finish(ref CalculationEngine.EvalState state)
		{
			if (state.FormulaResult.Count == 0)
			{
				state.SetError(ValueError.Div0);
				return 0.0;
			}
			return NumericUnaryFunction.Checked(ref state, state.FormulaResult.Value1 / state.FormulaResult.Count);
		}
	}

	/// <summary>
	/// COUNT (code 0): how many numbers the arguments hold; a number, a date written as text or a
	/// logical value typed as an argument counts, in a reference only numbers do. COUNTA (code
	/// 169): how many values are not empty, errors included. Errors never stop the count.
	/// </summary>
	internal sealed class ve : ExpressionBase
	{
		internal ve(Criteria.CriteriaOperator op, Expression[] args, int code)
			: base(op, FunctionFlags.ValueOnly | FunctionFlags.Deferred, args, code)
		{
		}

		internal override bool IsArgumentLazy(int index)
		{
			return false;
		}

		private bool CountsAll()
		{
			return this.FunctionNumber == 169;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			((NumericResult)result).SetNumber(this.EvaluateAsDoubleValue(ref state));
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand result)
		{
			((NumericResult)result).SetNumber(this.EvaluateAsDoubleValue(ref state));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			sink.SetNumber(ref state, this.EvaluateAsDoubleValue(ref state));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			if (state.HasError())
			{
				return 0.0;
			}
			int count = 0;
			state.PushFrame();
			Operand value = state.GetCurrentFrame();
			for (int i = 0; i < this.ArgumentCount(); i++)
			{
				this.Arguments[i].PrepareOperand(ref state, value);
				count += this.Count(ref state, value);
			}
			state.PopFrame();
			return count;
		}

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
		{
			state.RangeState.PushNumber(this.EvaluateAsDoubleValue(ref state));
		}

		internal override void ApplyOperatorResult(ref CalculationEngine.EvalState state)
		{
			if (this.BeginIteration(ref state, true))
			{
				int count = 0;
				Operand[] frames = state.GetFrames();
				int first = state.GetFrameIndex();
				for (int i = 0; i < this.ArgumentCount(); i++)
				{
					count += this.Count(ref state, frames[first + i]);
				}
				((NumericResult)frames[first]).SetNumber(count);
			}
		}

		/// <summary>The values one argument adds to the count; an error it raised is cleared.</summary>
		private int Count(ref CalculationEngine.EvalState state, Operand value)
		{
			if (state.HasError())
			{
				state.ClearError();
				return this.CountsAll() ? 1 : 0;
			}
			if (!value.IsReference() && !value.IsArray)
			{
				if (value.IsEmpty())
				{
					return 0;
				}
				if (this.CountsAll() || value.IsNumber() || value.IsBoolean())
				{
					return 1;
				}
				double number;
				return (value.IsText() && NumericResult.TryParseNumber(state.GetBookContext(), ref value.Text, state.IsDate1904(), out number)) ? 1 : 0;
			}
			int rows = 1;
			int columns = 1;
			value.GetSize(ref rows, ref columns);
			int count = 0;
			state.PushFrame();
			Operand item = state.GetCurrentFrame();
			for (int column = 0; column < columns; column++)
			{
				for (int row = 0; row < rows; row++)
				{
					value.GetElement(ref state, row, column, item);
					if (this.CountsAll() ? !item.IsEmpty() : item.IsNumber())
					{
						count++;
					}
				}
			}
			state.PopFrame();
			state.ClearError();
			return count;
		}
	}

	internal sealed partial class ModeFunction
	{
		/// <summary>
		/// MODE: the value that occurs most often, the earliest of them on a tie; when no value
		/// occurs twice the result is #N/A. The distinct values and their frequencies are
		/// collected after the caller's (see PushNumber) and dropped again at the end, and the
		/// caller's Owner, Mode and Count are restored.
		/// </summary>
		private void ComputeMode(ref CalculationEngine.EvalState state, bool keepReferences)
		{
			Expression owner = state.FormulaResult.Owner;
			FrameStack.FrameKind mode = state.FormulaResult.Mode;
			int count = state.FormulaResult.Count;
			int valueStart = state.FormulaResult.GetValueCount();
			int frequencyStart = state.FormulaResult.GetFrequencyCount();
			state.FormulaResult.Count = 0;
			state.FormulaResult.Mode = FrameStack.FrameKind.Default;
			state.FormulaResult.Owner = this;
			if (!keepReferences)
			{
				for (int i = 0; i < this.ArgumentCount(); i++)
				{
					this.Arguments[i].EvaluateAndStore(ref state);
				}
			}
			else
			{
				this.EvaluateChildren(ref state, true, 1, false);
			}
			int best = -1;
			int bestFrequency = 1;
			for (int i = 0; i < state.FormulaResult.Count; i++)
			{
				int frequency = state.FormulaResult.GetFrequencies()[frequencyStart + i];
				if (frequency > bestFrequency)
				{
					best = i;
					bestFrequency = frequency;
				}
			}
			state.Accumulator = 0.0;
			if (state.HasNoError())
			{
				if (best < 0)
				{
					state.SetError(ValueError.NA);
				}
				else
				{
					state.Accumulator = state.FormulaResult.GetValues()[valueStart + best];
				}
			}
			state.FormulaResult.Truncate(valueStart);
			state.FormulaResult.SetFrequencyCount(frequencyStart);
			state.FormulaResult.Count = count;
			state.FormulaResult.Mode = mode;
			state.FormulaResult.Owner = owner;
		}
	}
}
