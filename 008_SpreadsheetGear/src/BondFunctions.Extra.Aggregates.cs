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
			result.SetNumber(state.Accumulator);
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand result)
		{
			this.Compute(ref state, true);
			result.SetNumber(state.Accumulator);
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
					state.GetCurrentFrame().SetError(state.GetError());
				}
				else
				{
					state.GetCurrentFrame().SetNumber(value);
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
	internal sealed class SumArgumentsFunction : FoldFunction
	{
		internal SumArgumentsFunction(Criteria.CriteriaOperator op, Expression[] args)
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
	internal sealed class AverageFunction : FoldFunction
	{
		internal AverageFunction(Criteria.CriteriaOperator op, Expression[] args, int code)
			: base(op, args, code)
		{
		}

		protected override FrameStack.FrameKind Mode()
		{
			return (this.FunctionNumber == (int)FuncNum.AVERAGEA) ? FrameStack.FrameKind.IncludeText : FrameStack.FrameKind.Default;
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
	internal sealed class CountFunction : ExpressionBase
	{
		internal CountFunction(Criteria.CriteriaOperator op, Expression[] args, int code)
			: base(op, FunctionFlags.ValueOnly | FunctionFlags.Deferred, args, code)
		{
		}

		internal override bool IsArgumentLazy(int index)
		{
			return false;
		}

		private bool CountsAll()
		{
			return this.FunctionNumber == (int)FuncNum.COUNTA;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			result.SetNumber(this.EvaluateAsDoubleValue(ref state));
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand result)
		{
			result.SetNumber(this.EvaluateAsDoubleValue(ref state));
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
				frames[first].SetNumber(count);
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
			// A reference through several sheets counts on each of them.
			Operand[] sheets = value.GetSheetParts();
			if (sheets != null)
			{
				int total = 0;
				foreach (Operand sheet in sheets)
				{
					total += this.Count(ref state, sheet);
				}
				return total;
			}
			if (!value.IsReference() && !value.HoldsArray())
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
			int count = 0;
			if (value.GetAreaCount() > 1)
			{
				// A union counts area by area.
				for (int i = 0; i < value.GetAreaCount(); i++)
				{
					Range2 area;
					value.GetArea(out area, i);
					Operand part = new Operand();
					part.SetReference(value, area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn());
					count += this.Count(ref state, part);
				}
				return count;
			}
			int rows = 1;
			int columns = 1;
			value.GetSize(ref rows, ref columns);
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

	/// <summary>
	/// LARGE (code 325), SMALL (326), QUARTILE (327), PERCENTILE (328) and TRIMMEAN (331)(array, k):
	/// the k-th largest or smallest number (k rounded up, 1..count), the quartile (0..4, of the
	/// whole part) or percentile (0..1) between the sorted numbers, and the mean without the
	/// fraction k (0 to below 1) of the numbers, half at each end, rounded down to an even count.
	/// No numbers, or k out of range, is #NUM!. An array of k gives an array of results.
	/// </summary>
	internal sealed partial class ChooseFunction
	{
		internal bool TryEvaluateArguments(ref CalculationEngine.EvalState state, bool popToFirst)
		{
			return this.TryBeginAggregate(ref state, popToFirst);
		}

		private void ApplyChoice(ref CalculationEngine.EvalState state, Operand result, Expression values, Expression position)
		{
			values.PrepareOperand(ref state, result);
			state.PushFrame();
			Operand k = state.GetCurrentFrame();
			position.PrepareOperand(ref state, k);
			if (!this.NeedsArrayEvaluation(ref state, position, k, 1))
			{
				this.ApplyChoice(ref state, result, k, result);
				state.PopFrame();
				return;
			}
			int rows;
			int columns;
			Operand positions = BondFunctions.ReadGrid(ref state, k, out rows, out columns);
			ArrayResult answers = new ArrayResult(rows, columns);
			state.PushFrame();
			Operand element = state.GetCurrentFrame();
			for (int r = 0; r < rows; r++)
			{
				for (int c = 0; c < columns; c++)
				{
					state.ClearError();
					positions.CopyElementTo(ref state, r, c, element);
					this.ApplyChoice(ref state, result, element, answers.GetItem(r, c));
					if (state.HasError())
					{
						answers.GetItem(r, c).SetError(state.GetError());
					}
				}
			}
			state.ClearError();
			state.PopFrames(2);
			result.SetArray(answers);
		}

		private void ApplyChoice(ref CalculationEngine.EvalState state, Operand values, Operand position, NumericResult result)
		{
			double k = position.ReadNumber(ref state);
			if (state.HasError())
			{
				result.SetError(state.GetError());
				return;
			}
			Expression owner = state.FormulaResult.Owner;
			FrameStack.FrameKind mode = state.FormulaResult.Mode;
			int start = state.FormulaResult.ValueCount();
			state.FormulaResult.Owner = this;
			state.FormulaResult.Mode = FrameStack.FrameKind.Default;
			values.AccumulateValues(ref state);
			int count = state.FormulaResult.ValueCount() - start;
			double[] sorted = state.FormulaResult.GetValues();
			Array.Sort(sorted, start, count);
			double answer = 0.0;
			bool found = false;
			if (!state.HasError() && count > 0)
			{
				switch (this.FunctionNumber)
				{
					case (int)FuncNum.LARGE:
					case (int)FuncNum.SMALL:
					{
						double rank = Math.Ceiling(k);
						if (rank >= 1.0 && rank <= count)
						{
							answer = sorted[this.FunctionNumber == (int)FuncNum.LARGE ? start + count - (int)rank : start + (int)rank - 1];
							found = true;
						}
						break;
					}
					case (int)FuncNum.QUARTILE:
					case (int)FuncNum.PERCENTILE:
					{
						double p = this.FunctionNumber == (int)FuncNum.QUARTILE ? Math.Truncate(k) / 4.0 : k;
						if (p >= 0.0 && p <= 1.0)
						{
							double place = p * (count - 1);
							int below = (int)Math.Floor(place);
							answer = below + 1 < count ? sorted[start + below] + (place - below) * (sorted[start + below + 1] - sorted[start + below]) : sorted[start + below];
							found = true;
						}
						break;
					}
					default:
						if (k >= 0.0 && k < 1.0)
						{
							int trimmed = (int)Math.Floor(count * k / 2.0);
							double sum = 0.0;
							for (int i = start + trimmed; i < start + count - trimmed; i++)
							{
								sum += sorted[i];
							}
							answer = sum / (count - 2 * trimmed);
							found = true;
						}
						break;
				}
			}
			state.FormulaResult.SetValueCount(start);
			state.FormulaResult.Owner = owner;
			state.FormulaResult.Mode = mode;
			if (state.HasError())
			{
				result.SetError(state.GetError());
				return;
			}
			if (!found)
			{
				result.SetError(ref state, ValueError.Num);
				return;
			}
			result.SetCheckedNumber(ref state, answer);
		}
	}

	/// <summary>
	/// RANK.EQ (139) and RANK.AVG (138)(number, reference, [order]): the place of the number among
	/// the numbers of the reference, from the largest (order 0, the default) or the smallest;
	/// equal numbers share the best place (RANK.EQ) or the mean of their places (RANK.AVG). A
	/// number that is not there is #N/A.
	/// </summary>
	internal sealed partial class RankFunction
	{
		private void ComputeRank(ref CalculationEngine.EvalState state, NumericResult result, Operand number, Operand reference, Operand order)
		{
			double target = number.ReadNumber(ref state);
			bool ascending = order != null && !order.IsEmpty() && order.ReadNumber(ref state) != 0.0;
			if (state.HasError())
			{
				result.SetError(state.GetError());
				return;
			}
			Expression owner = state.FormulaResult.Owner;
			FrameStack.FrameKind mode = state.FormulaResult.Mode;
			int start = state.FormulaResult.ValueCount();
			state.FormulaResult.Owner = this;
			state.FormulaResult.Mode = FrameStack.FrameKind.Default;
			reference.AccumulateValues(ref state);
			int count = state.FormulaResult.ValueCount() - start;
			double[] values = state.FormulaResult.GetValues();
			int before = 0;
			int equal = 0;
			for (int i = start; i < start + count; i++)
			{
				if (values[i] == target)
				{
					equal++;
				}
				else if (ascending ? values[i] < target : values[i] > target)
				{
					before++;
				}
			}
			state.FormulaResult.SetValueCount(start);
			state.FormulaResult.Owner = owner;
			state.FormulaResult.Mode = mode;
			if (state.HasError())
			{
				result.SetError(state.GetError());
				return;
			}
			if (equal == 0)
			{
				result.SetError(ref state, ValueError.NA);
				return;
			}
			result.SetNumber(this.countKind == 138 ? before + (equal + 1) / 2.0 : before + 1.0);
		}
	}
}
