using System;
using SpreadsheetGear;

internal partial class BondFunctions
{
	internal sealed partial class CompareFormula : UnaryFunction
	{
		internal override int Compare(ref CalculationEngine.EvalState builder)
		{
			// The caller's frame is saved and restored around the operand's evaluation, so a
			// nested evaluation cannot leave its stack contents behind for the enclosing formula.
			CalculationEngine.EvalState.ContextFrame savedFrame = builder.Frame;
			builder.Frame.Reset();
			Operand.Apply(ref builder);
			double value = builder.Frame.ReadNumber(ref builder);
			builder.Frame = savedFrame;
			// Returns the sign of the operand. A NaN fails both comparisons, so it compares as 0
			// rather than as positive or negative.
			if (!(value > 0.0))
			{
				if (!(value < 0.0))
				{
					return 0;
				}
				return -1;
			}
			return 1;
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState builder, ref Worksheet2.ValueSink retval)
		{
			CalculationEngine.EvalState.ContextFrame savedFrame = builder.Frame;
			builder.Frame.Reset();
			Operand.Apply(ref builder);
			builder.Frame.ReadResult(ref builder, ref retval);
			builder.Frame = savedFrame;
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState builder)
		{
			CalculationEngine.EvalState.ContextFrame savedFrame = builder.Frame;
			builder.Frame.Reset();
			Operand.Apply(ref builder);
			double result = builder.Frame.ReadNumber(ref builder);
			builder.Frame = savedFrame;
			return result;
		}

		internal override void Accumulate(ref CalculationEngine.EvalState builder)
		{
			CalculationEngine.EvalState.ContextFrame savedFrame = builder.Frame;
			// Only acts once the current slot reports its state is ready. Otherwise the slot stays
			// untouched and the frame is not reset.
			Operand range = builder.CurrentSlot();
			if (range.GetState(ref builder))
			{
				builder.Frame.Reset();
				builder.DropSlot();
				range.WriteResult(ref builder);
				((NumericResult)range).SetNumber(builder.Frame.ReadNumber(ref builder));
				builder.Frame = savedFrame;
			}
		}

		internal override void Apply(ref CalculationEngine.EvalState builder)
		{
			Operand.Apply(ref builder);
		}

		internal override Expression Bind(FormulaBinder binder)
		{
			// When binding leaves the operand unchanged, this same instance is reused. A new node
			// is built and interned only when the operand actually changed.
			Expression bound = Operand.Bind(binder);
			if ((object)bound == Operand)
			{
				return this;
			}
			return binder.Intern(new CompareFormula(Definition(), bound));
		}

		protected override Expression Resolve(ref CalculationEngine.CellRefContext state, Criteria.CriteriaOperator definition)
		{
			return this;
		}
	}

	/// <summary>
	/// Element-wise product over ranges. The first argument fixes the result shape, and every later
	/// argument must have exactly that shape.
	/// </summary>
	internal sealed class AggregateRangeFormula : ExpressionBase
	{
		internal AggregateRangeFormula(Criteria.CriteriaOperator definition, Expression[] arguments)
			: base(definition, FunctionFlags.NumericResult | FunctionFlags.Standard, arguments, 228)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand result)
		{
			Arguments[0].Evaluate(ref builder, result);
			int rows = 1;
			int columns = 1;
			result.GetSize(ref rows, ref columns);
			// A 1x1 first argument is normalized as a single value. Larger ones keep their row and
			// column layout.
			result.Normalize(ref builder, rows == 1 && columns == 1);
			if (!builder.HasNoError())
			{
				return;
			}
			RangeShape values = result.CreateShape();
			// The extra slot holds each later argument in turn and is popped before the result is
			// written, so the caller's slot depth is unchanged.
			builder.PushSlot();
			Operand operand = builder.CurrentSlot();
			// The loop stops as soon as any argument sets an error, so later arguments are never
			// evaluated.
			for (int i = 1; i < ArgumentCount() && builder.HasNoError(); i++)
			{
				Arguments[i].Evaluate(ref builder, operand);
				CollectValues(ref builder, values, operand);
			}
			builder.PopSlot();
			((NumericResult)result).SetArray(ref builder, values.ToValues());
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState builder, Operand result)
		{
			Arguments[0].PrepareOperand(ref builder, result);
			int rows = 1;
			int columns = 1;
			result.GetSize(ref rows, ref columns);
			result.Normalize(ref builder, rows == 1 && columns == 1);
			if (!builder.HasNoError())
			{
				return;
			}
			RangeShape values = result.CreateShape();
			builder.PushSlot();
			Operand operand = builder.CurrentSlot();
			for (int i = 1; i < ArgumentCount() && builder.HasNoError(); i++)
			{
				Arguments[i].PrepareOperand(ref builder, operand);
				CollectValues(ref builder, values, operand);
			}
			builder.PopSlot();
			((NumericResult)result).SetArray(ref builder, values.ToValues());
		}

		internal override void Accumulate(ref CalculationEngine.EvalState builder)
		{
			if (!TryPrepare(ref builder, true))
			{
				return;
			}
			Operand range = builder.CurrentSlot();
			int rows = 1;
			int columns = 1;
			range.GetSize(ref rows, ref columns);
			range.Normalize(ref builder, rows == 1 && columns == 1);
			if (!builder.HasNoError())
			{
				return;
			}
			RangeShape values = range.CreateShape();
			for (int i = 1; i < ArgumentCount() && builder.HasNoError(); i++)
			{
				// In accumulate mode the later arguments are already in consecutive slots after
				// the current one, at offsets 1 through ArgumentCount()-1.
				CollectValues(ref builder, values, builder.Slots()[builder.SlotIndex() + i]);
			}
			((NumericResult)range).SetArray(ref builder, values.ToValues());
		}

		/// <summary>
		/// Merges one argument into the running shape. Any size mismatch gives a Value error, for
		/// example a 2x3 range against a 3x2 range.
		/// </summary>
		private static void CollectValues(ref CalculationEngine.EvalState builder, RangeShape values, Operand source)
		{
			int rows = 1;
			int columns = 1;
			source.GetSize(ref rows, ref columns);
			if (rows != values.RowCount() || columns != values.ColumnCount())
			{
				builder.SetError(ValueError.Value);
				return;
			}
			// A lone cell is dereferenced first, so a reference to a single cell is read as its
			// value.
			if (rows == 1 && columns == 1)
			{
				source.Dereference(ref builder);
			}
			// A single non-numeric value, such as text, is a Value error rather than being treated
			// as zero.
			if (source.IsSingle())
			{
				if (source.IsNumber())
				{
					values.SetNumber(0, 0, source.Number);
					return;
				}
				builder.SetError(ValueError.Value);
				return;
			}
			for (int column = 0; column < columns; column++)
			{
				for (int row = 0; row < rows; row++)
				{
					source.GetElement(ref builder, row, column, builder.Scratch);
					if (builder.Scratch.IsNumber())
					{
						values.SetNumber(row, column, builder.Scratch.Number);
						continue;
					}
					// Inside a range, any other non-numeric, non-error element is stored as a
					// blank with value 0. The first error element found is propagated and ends the
					// scan.
					if (!builder.Scratch.IsError())
					{
						if (!source.IsSingle())
						{
							values.SetBlank(row, column, 0.0);
							continue;
						}
						builder.SetError(ValueError.Value);
						return;
					}
					builder.SetError(builder.Scratch.ErrorValue());
					return;
				}
			}
		}
	}

	/// <summary>
	/// Sum of squares over all arguments. For 3, 4 and a range holding 1 and 2, the total is 9 + 16
	/// + 1 + 4 = 30.
	/// </summary>
	internal sealed class SumSquaresFormula : AggregateFunctionBase
	{
		internal SumSquaresFormula(Criteria.CriteriaOperator definition, Expression[] arguments)
			: base(definition, arguments, 321)
		{
		}

		internal override void PushNumberArray(ref CalculationEngine.EvalState builder, double[] values, int start, int count)
		{
			// The running total lives in the shared accumulator, so each batch adds to whatever
			// earlier arguments have already contributed.
			double total = builder.Accumulator.Total;
			for (int i = 0; i < count; i++)
			{
				double value = values[start + i];
				total += value * value;
			}
			builder.Accumulator.Total = total;
		}

		internal override void PushValueArray(ref CalculationEngine.EvalState builder, Worksheet2.ValueSink[] values, int start, int count)
		{
			double total = builder.Accumulator.Total;
			for (int i = 0; i < count; i++)
			{
				double value = values[start + i].ToNumber();
				total += value * value;
			}
			builder.Accumulator.Total = total;
		}

		internal override void PushNumber(ref CalculationEngine.EvalState builder, double value)
		{
			builder.Accumulator.Total += value * value;
		}

		internal override void Reset(ref CalculationEngine.EvalState builder)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand result)
		{
			EvaluateWith(ref builder, false);
			((NumericResult)result).SetNumber(builder.NumberResult);
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState builder, Operand result)
		{
			EvaluateWith(ref builder, true);
			((NumericResult)result).SetNumber(builder.NumberResult);
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState builder, ref Worksheet2.ValueSink retval)
		{
			EvaluateWith(ref builder, false);
			retval.SetFromNumberResult(ref builder);
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState builder)
		{
			EvaluateWith(ref builder, false);
			return builder.NumberResult;
		}

		internal override void Accumulate(ref CalculationEngine.EvalState builder)
		{
			// The owner, kind and total of the accumulator are saved and restored. This stops an
			// inner aggregation from overwriting an outer one that is still in progress.
			Expression savedOwner = builder.Accumulator.Owner;
			FrameStack.FrameKind savedKind = builder.Accumulator.Kind;
			double savedTotal = builder.Accumulator.Total;
			if (TryPrepare(ref builder, true))
			{
				builder.Accumulator.Total = 0.0;
				builder.Accumulator.Kind = FrameStack.FrameKind.Normal;
				builder.Accumulator.Owner = this;
				AccumulateFrom(ref builder, 1);
				// The total is collected into the current slot before the saved accumulator state
				// is put back. The order matters, because restoring first would discard the sum.
				builder.CurrentSlot().CollectInto(ref builder, ref builder.Accumulator.Total);
				builder.Accumulator.Total = savedTotal;
				builder.Accumulator.Kind = savedKind;
				builder.Accumulator.Owner = savedOwner;
			}
		}

		/// <summary>
		/// When requireConstSignature is true, arguments go through AccumulateArguments (array
		/// evaluation). Otherwise each argument pushes its own values.
		/// </summary>
		private void EvaluateWith(ref CalculationEngine.EvalState builder, bool requireConstSignature)
		{
			Expression savedOwner = builder.Accumulator.Owner;
			FrameStack.FrameKind savedKind = builder.Accumulator.Kind;
			double savedTotal = builder.Accumulator.Total;
			// The total starts at zero, so no arguments produce a result of 0.
			builder.Accumulator.Total = 0.0;
			builder.Accumulator.Kind = FrameStack.FrameKind.Normal;
			builder.Accumulator.Owner = this;
			if (!requireConstSignature)
			{
				for (int i = 0; i < ArgumentCount(); i++)
				{
					Arguments[i].AccumulateValues(ref builder);
				}
			}
			else
			{
				AccumulateArguments(ref builder, true, 1, false);
			}
			// The result is committed before the accumulator is restored. Swapping these steps
			// would return the outer total instead.
			builder.NumberResult = builder.Accumulator.Total;
			builder.CommitNumber();
			builder.Accumulator.Total = savedTotal;
			builder.Accumulator.Kind = savedKind;
			builder.Accumulator.Owner = savedOwner;
		}
	}

	/// <summary>
	/// Paired sums over two ranges, chosen by the variant code. 303 gives the sum of (x-y)^2, 304
	/// the sum of x^2-y^2, and 305 the sum of x^2+y^2.
	/// </summary>
	internal sealed class SumSquaredDifferenceFormula : BinaryFunction
	{
		private short variant;

		internal SumSquaredDifferenceFormula(Criteria.CriteriaOperator definition, Expression left, Expression right, int code)
			: base(definition, FunctionFlags.NumericResult | FunctionFlags.Standard, left, right)
		{
			variant = (short)code;
		}

		internal override int Code()
		{
			return variant;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand result)
		{
			Left.Evaluate(ref builder, result);
			builder.PushSlot();
			Operand right = builder.CurrentSlot();
			Right.Evaluate(ref builder, right);
			((NumericResult)result).SetNumber(ComputeDifference(ref builder, result, right));
			builder.PopSlot();
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState builder, Operand result)
		{
			Left.PrepareOperand(ref builder, result);
			builder.PushSlot();
			Operand right = builder.CurrentSlot();
			Right.PrepareOperand(ref builder, right);
			((NumericResult)result).SetNumber(ComputeDifference(ref builder, result, right));
			builder.PopSlot();
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState builder, ref Worksheet2.ValueSink retval)
		{
			retval.SetNumber(ref builder, EvaluateAsDoubleValue(ref builder));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState builder)
		{
			// Both operands get their own slots, and PopSlotPair releases the two together.
			builder.PushSlot();
			Operand left = builder.CurrentSlot();
			Left.Evaluate(ref builder, left);
			builder.PushSlot();
			Operand right = builder.CurrentSlot();
			Right.Evaluate(ref builder, right);
			double result = ComputeDifference(ref builder, left, right);
			builder.PopSlotPair();
			return result;
		}

		internal override void Accumulate(ref CalculationEngine.EvalState builder)
		{
			// In accumulate mode the left operand is in the slot just below the current one, and
			// the right operand is in the current slot.
			Operand left = builder.Slots()[builder.SlotIndex() - 1];
			Operand right = builder.CurrentSlot();
			if (left.GetState(ref builder) && right.GetState(ref builder))
			{
				builder.DropSlot();
				((NumericResult)left).SetNumber(ComputeDifference(ref builder, left, right));
				builder.PopSlot();
			}
		}

		internal override void Apply(ref CalculationEngine.EvalState builder)
		{
			builder.Frame.Push(EvaluateAsDoubleValue(ref builder));
		}

		/// <summary>
		/// The ranges need only the same number of cells, not the same shape. For example, 1x6
		/// against 2x3 is accepted, while 2x2 against 1x3 gives NA.
		/// </summary>
		private double ComputeDifference(ref CalculationEngine.EvalState builder, Operand left, Operand right)
		{
			int leftRows = 1;
			int leftColumns = 1;
			int rightRows = 1;
			int rightColumns = 1;
			left.GetSize(ref leftRows, ref leftColumns);
			right.GetSize(ref rightRows, ref rightColumns);
			int count = leftRows * leftColumns;
			if (count != rightRows * rightColumns)
			{
				builder.SetError(ValueError.NA);
				return 0.0;
			}
			// Two scratch slots hold the current left and right elements. They are popped before
			// the method returns, even when no pairs are found.
			builder.PushSlotPair();
			Operand leftItem = builder.Slots()[builder.SlotIndex() - 1];
			Operand rightItem = builder.CurrentSlot();
			double sum = 0.0;
			bool noPairs = true;
			// When the row counts match, the column counts match too, because the cell counts are
			// equal. Elements are then paired by the same row and column.
			if (leftRows == rightRows)
			{
				for (int column = 0; column < leftColumns; column++)
				{
					for (int row = 0; row < leftRows; row++)
					{
						left.GetElement(ref builder, row, column, leftItem);
						// A pair is skipped unless both sides are numbers. Text, blanks and errors
						// are ignored and do not stop the sum.
						if (!leftItem.IsNumber())
						{
							continue;
						}
						right.GetElement(ref builder, row, column, rightItem);
						if (!rightItem.IsNumber())
						{
							continue;
						}
						noPairs = false;
						switch (variant)
						{
						case 303:
						{
							double difference = leftItem.Number - rightItem.Number;
							sum += difference * difference;
							break;
						}
						case 304:
							sum += leftItem.Number * leftItem.Number - rightItem.Number * rightItem.Number;
							break;
						case 305:
							sum += leftItem.Number * leftItem.Number + rightItem.Number * rightItem.Number;
							break;
						}
					}
				}
			}
			else
			{
				// With different shapes, both ranges are flattened row by row and paired by
				// position. For i=4, a 2x3 range gives (1,1) and a 3x2 range gives (2,0).
				for (int i = 0; i < count; i++)
				{
					left.GetElement(ref builder, i / leftColumns, i % leftColumns, leftItem);
					if (!leftItem.IsNumber())
					{
						continue;
					}
					right.GetElement(ref builder, i / rightColumns, i % rightColumns, rightItem);
					if (!rightItem.IsNumber())
					{
						continue;
					}
					noPairs = false;
					switch (variant)
					{
					case 303:
					{
						double difference = leftItem.Number - rightItem.Number;
						sum += difference * difference;
						break;
					}
					case 304:
						sum += leftItem.Number * leftItem.Number - rightItem.Number * rightItem.Number;
						break;
					case 305:
						sum += leftItem.Number * leftItem.Number + rightItem.Number * rightItem.Number;
						break;
					}
				}
			}
			builder.PopSlotPair();
			if (!noPairs)
			{
				return sum;
			}
			// An error is set when no pair had two numbers. The error code depends on whether the
			// ranges held more than one cell.
			builder.SetError((ValueError)((count > 1) ? 2 : 3));
			return 0.0;
		}
	}

	internal sealed class WeightedMomentFormula : FixedArgFunction
	{
		internal WeightedMomentFormula(Criteria.CriteriaOperator definition, Expression first, Expression second, Expression third, Expression fourth)
			: base(definition, FunctionFlags.NumericResult | FunctionFlags.Standard, first, second, third, fourth)
		{
		}

		internal override int Code()
		{
			return 143;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand result)
		{
			((NumericResult)result).SetNumber(ComputeMoment(ref builder, First.EvaluateAsDoubleValue(ref builder), Second.EvaluateAsDoubleValue(ref builder), Third.EvaluateAsDoubleValue(ref builder), Fourth.EvaluateAsDoubleValue(ref builder)));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState builder, int index, NumericResult retval)
		{
			retval.SetNumber(ComputeMoment(ref builder, builder.Slots()[index].EvaluateCriteriaDouble(ref builder), builder.Slots()[index + 1].EvaluateCriteriaDouble(ref builder), builder.Slots()[index + 2].EvaluateCriteriaDouble(ref builder), builder.Slots()[index + 3].EvaluateCriteriaDouble(ref builder)));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState builder, ref Worksheet2.ValueSink retval)
		{
			retval.SetNumber(ref builder, ComputeMoment(ref builder, First.EvaluateAsDoubleValue(ref builder), Second.EvaluateAsDoubleValue(ref builder), Third.EvaluateAsDoubleValue(ref builder), Fourth.EvaluateAsDoubleValue(ref builder)));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState builder)
		{
			return ComputeMoment(ref builder, First.EvaluateAsDoubleValue(ref builder), Second.EvaluateAsDoubleValue(ref builder), Third.EvaluateAsDoubleValue(ref builder), Fourth.EvaluateAsDoubleValue(ref builder));
		}

		internal override void Apply(ref CalculationEngine.EvalState builder)
		{
			builder.Frame.Push(ComputeMoment(ref builder, First.EvaluateAsDoubleValue(ref builder), Second.EvaluateAsDoubleValue(ref builder), Third.EvaluateAsDoubleValue(ref builder), Fourth.EvaluateAsDoubleValue(ref builder)));
		}

		/// <summary>
		/// Sum-of-years depreciation. With cost 1000, salvage 100, life 5 and period 1, the result
		/// is 900*5*2/(5*6) = 300.
		/// </summary>
		private static double ComputeMoment(ref CalculationEngine.EvalState builder, double cost, double salvage, double life, double period)
		{
			// Salvage must be non-negative, and period must satisfy 0 < period <= life. Any other
			// input gives a Num error.
			if (salvage >= 0.0 && period > 0.0 && period <= life)
			{
				double result = (cost - salvage) * (life - period + 1.0) * 2.0 / (life * (life + 1.0));
				double magnitude = Math.Abs(result);
				// An infinite or NaN result fails this test and becomes a Num error. A nonzero
				// value smaller than the least normal double is returned as 0.
				if (magnitude <= 1.7976931348623157E+308)
				{
					if (!(magnitude >= 2.2250738585072014E-308))
					{
						return 0.0;
					}
					return result;
				}
			}
			builder.SetError(ValueError.Num);
			return 0.0;
		}
	}

	internal sealed class CopyReferenceFormula : UnaryFunction
	{
		internal CopyReferenceFormula(Criteria.CriteriaOperator definition, Expression operand)
			: base(definition, FunctionFlags.TextResult | FunctionFlags.Standard, operand)
		{
		}

		internal override int Code()
		{
			return 130;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand result)
		{
			Operand.Evaluate(ref builder, result);
			// Only the top-left element is considered. Anything that is not text, including
			// numbers and errors, becomes empty text.
			result.GetElement(ref builder, 0, 0, result);
			if (!result.IsText())
			{
				result.SetEmptyText();
			}
		}

		internal override void EvaluateOperandInto(ref CalculationEngine.EvalState builder, Operand value, NumericResult result)
		{
			value.Dereference(ref builder);
			if (value.IsText())
			{
				// The state is copied only when the source and destination differ, so copying a
				// slot onto itself is skipped.
				if ((object)value != result)
				{
					result.SetState(ref value.State);
				}
			}
			else
			{
				result.SetEmptyText();
			}
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState builder, Operand result)
		{
			Operand.PrepareOperand(ref builder, result);
			// An array operand is mapped element by element. Otherwise the operand is reduced to
			// its first element.
			if (!IsArrayResult(ref builder, Operand, result, 0))
			{
				result.GetElement(ref builder, 0, 0, result);
				if (!result.IsText())
				{
					result.SetEmptyText();
				}
			}
			else
			{
				ApplyToArray(ref builder, result);
			}
		}

		internal override void Attach(CalculationEngine decoder)
		{
			RegisterArguments(decoder, FunctionFlags.TextResult | FunctionFlags.Standard, Operand);
		}
	}

	internal sealed class TruncateFormula : UnaryFunction
	{
		internal TruncateFormula(Criteria.CriteriaOperator definition, Expression operand)
			: base(definition, FunctionFlags.NumericResult | FunctionFlags.Standard, operand)
		{
		}

		internal override int Code()
		{
			return 17;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand result)
		{
			((NumericResult)result).SetNumber(builder.Tan(Operand.EvaluateAsDoubleValue(ref builder)));
		}

		internal override void EvaluateOperandInto(ref CalculationEngine.EvalState builder, Operand value, NumericResult result)
		{
			result.SetNumber(builder.Tan(value.ToNumber(ref builder)));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState builder, ref Worksheet2.ValueSink retval)
		{
			retval.SetNumber(ref builder, builder.Tan(Operand.EvaluateAsDoubleValue(ref builder)));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState builder)
		{
			return builder.Tan(Operand.EvaluateAsDoubleValue(ref builder));
		}

		internal override void Apply(ref CalculationEngine.EvalState builder)
		{
			builder.Frame.Push(builder.Tan(Operand.EvaluateAsDoubleValue(ref builder)));
		}
	}

	internal sealed class IntegerFormula : UnaryFunction
	{
		internal IntegerFormula(Criteria.CriteriaOperator definition, Expression operand)
			: base(definition, FunctionFlags.NumericResult | FunctionFlags.Standard, operand)
		{
		}

		internal override int Code()
		{
			return 231;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand result)
		{
			((NumericResult)result).SetNumber(builder.Tanh(Operand.EvaluateAsDoubleValue(ref builder)));
		}

		internal override void EvaluateOperandInto(ref CalculationEngine.EvalState builder, Operand value, NumericResult result)
		{
			result.SetNumber(builder.Tanh(value.ToNumber(ref builder)));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState builder, ref Worksheet2.ValueSink retval)
		{
			retval.SetNumber(ref builder, builder.Tanh(Operand.EvaluateAsDoubleValue(ref builder)));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState builder)
		{
			return builder.Tanh(Operand.EvaluateAsDoubleValue(ref builder));
		}

		internal override void Apply(ref CalculationEngine.EvalState builder)
		{
			builder.Frame.Push(builder.Tanh(Operand.EvaluateAsDoubleValue(ref builder)));
		}
	}

	internal sealed class CombinationFormula : TernaryFunction
	{
		internal CombinationFormula(Criteria.CriteriaOperator definition, Expression first, Expression second, Expression third)
			: base(definition, FunctionFlags.NumericResult | FunctionFlags.Standard, first, second, third)
		{
		}

		internal override int Code()
		{
			return 301;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand result)
		{
			((NumericResult)result).SetNumber(ComputeCombinations(ref builder, First.EvaluateAsDoubleValue(ref builder), Second.EvaluateInteger(ref builder), Third.EvaluateInteger(ref builder)));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState builder, int index, NumericResult retval)
		{
			retval.SetNumber(ComputeCombinations(ref builder, builder.Slots()[index].EvaluateCriteriaDouble(ref builder), builder.Slots()[index + 1].bzm(ref builder), builder.Slots()[index + 2].bzm(ref builder)));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState builder, ref Worksheet2.ValueSink retval)
		{
			retval.SetNumber(ref builder, ComputeCombinations(ref builder, First.EvaluateAsDoubleValue(ref builder), Second.EvaluateInteger(ref builder), Third.EvaluateInteger(ref builder)));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState builder)
		{
			return ComputeCombinations(ref builder, First.EvaluateAsDoubleValue(ref builder), Second.EvaluateInteger(ref builder), Third.EvaluateInteger(ref builder));
		}

		internal override void Apply(ref CalculationEngine.EvalState builder)
		{
			builder.Frame.Push(ComputeCombinations(ref builder, First.EvaluateAsDoubleValue(ref builder), Second.EvaluateInteger(ref builder), Third.EvaluateInteger(ref builder)));
		}

		/// <summary>
		/// Student t distribution. It needs value &gt;= 0, degrees &gt;= 1 and tails equal to 1 or
		/// 2, otherwise it gives a Num error.
		/// </summary>
		internal static double ComputeCombinations(ref CalculationEngine.EvalState builder, double value, int degrees, int tails)
		{
			if (value >= 0.0 && degrees > 0)
			{
				if (tails == 1 || tails == 2)
				{
					double result = Distributions.TDistribution(value, degrees, tails);
					double magnitude = Math.Abs(result);
					// Results that are infinite or NaN give a Num error, and subnormal results are
					// flushed to 0, as in ComputeMoment.
					if (magnitude <= 1.7976931348623157E+308)
					{
						if (!(magnitude >= 2.2250738585072014E-308))
						{
							return 0.0;
						}
						return result;
					}
				}
			}
			builder.SetError(ValueError.Num);
			return 0.0;
		}
	}

	internal sealed class CopyValuesFormula : BinaryFunction
	{
		internal CopyValuesFormula(Criteria.CriteriaOperator definition, Expression left, Expression right)
			: base(definition, FunctionFlags.CultureDependent | FunctionFlags.TextResult | FunctionFlags.Standard, left, right)
		{
		}

		internal override int Code()
		{
			return 48;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand result)
		{
			EvaluateRef(ref builder, ref result.State);
			result.MarkText();
		}

		internal override void EvaluateOperandPairInto(ref CalculationEngine.EvalState builder, Operand left, Operand right, NumericResult retval)
		{
			// The format operand is evaluated before the value is converted to text. CopyRange
			// reads the format from right.State.
			right.EvaluateSteps(ref builder);
			CopyRange(ref builder, left, ref right.State, ref retval.State);
			retval.MarkText();
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState builder, ref Worksheet2.ValueSink retval)
		{
			builder.PushSlot();
			Operand item = builder.CurrentSlot();
			EvaluateRef(ref builder, ref item.State);
			builder.CopyResult(ref retval, ref item.State);
			builder.PopSlot();
		}

		internal override void ApplyReferenceResult(ref CalculationEngine.EvalState builder, ref CharBuffer retval)
		{
			builder.PushSlot();
			Operand value = builder.CurrentSlot();
			Left.Evaluate(ref builder, value);
			Right.EvaluateRef(ref builder, ref retval);
			CopyRange(ref builder, value, ref retval, ref retval);
			builder.PopSlot();
		}

		internal override void Attach(CalculationEngine decoder)
		{
			RegisterArguments(decoder, FunctionFlags.CultureDependent | FunctionFlags.TextResult | FunctionFlags.Standard, Left, Right);
		}

		/// <summary>
		/// The format text must parse before the value is touched. If parsing or formatting fails,
		/// the target gets empty text and a Value error.
		/// </summary>
		private static void CopyRange(ref CalculationEngine.EvalState builder, Operand value, ref CharBuffer format, ref CharBuffer target)
		{
			NumberFormat2 cellFormat = builder.GetCellFormat();
			FormatCursor key = new FormatCursor(builder.GetContext(), format);
			if (cellFormat.TryParse(builder.FormatSettings, ref key, ref builder.ParsedFormat, false))
			{
				value.Dereference(ref builder);
				if (!builder.HasError())
				{
					// Text that reads as a number is formatted as that number. If the conversion
					// fails, its error is cleared so the text is formatted unchanged.
					if (value.IsText())
					{
						double number = value.ToNumber(ref builder);
						// The conversion error has to be cleared here. Otherwise HasError would
						// still be set when formatting runs, and the call would end in a Value
						// error.
						if (!builder.HasError())
						{
							((NumericResult)value).SetNumber(number);
						}
						else
						{
							builder.ClearError();
						}
					}
					if (cellFormat.TryFormat(builder.GetCulture(), value, ref builder.FormattedText, 10, true))
					{
						target.SetText(ref builder.FormattedText.Buffer);
						return;
					}
				}
			}
			// Any failure path lands here, so the target never keeps stale text from an earlier
			// call.
			target.SetText(0);
			builder.SetError(ValueError.Value);
		}
	}

	internal sealed class PowerFormula : BinaryFunction
	{
		internal PowerFormula(Criteria.CriteriaOperator definition, Expression left, Expression right)
			: base(definition, FunctionFlags.NumericResult | FunctionFlags.Standard, left, right)
		{
		}

		internal override int Code()
		{
			return 332;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand result)
		{
			((NumericResult)result).SetNumber(builder.ᜉ(epk.EvaluateAsDoubleValue(ref builder), epl.EvaluateInteger(ref builder)));
		}

		internal override void EvaluateOperandPairInto(ref CalculationEngine.EvalState builder, Operand left, Operand right, NumericResult retval)
		{
			retval.SetNumber(builder.ᜉ(left.ToNumber(ref builder), right.ToInteger(ref builder)));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState builder, ref Worksheet2.ValueSink retval)
		{
			retval.SetNumber(ref builder, builder.ᜉ(epk.EvaluateAsDoubleValue(ref builder), epl.EvaluateInteger(ref builder)));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState builder)
		{
			return builder.ᜉ(epk.EvaluateAsDoubleValue(ref builder), epl.EvaluateInteger(ref builder));
		}

		internal override void Apply(ref CalculationEngine.EvalState builder)
		{
			builder.Frame.Push(builder.ᜉ(epk.EvaluateAsDoubleValue(ref builder), epl.EvaluateInteger(ref builder)));
		}
	}

	internal sealed class TimeFractionFormula : ExtendedFormula
	{
		internal TimeFractionFormula(Criteria.CriteriaOperator definition, Expression first, Expression second, Expression third, bool flag)
			: base(definition, FunctionFlags.NumericResult | FunctionFlags.Standard, first, second, third, flag)
		{
		}

		internal override int Code()
		{
			return 66;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand result)
		{
			((NumericResult)result).SetNumber(ComputeFraction(ref builder, First.EvaluateAsDoubleValue(ref builder), Second.EvaluateAsDoubleValue(ref builder), Third.EvaluateAsDoubleValue(ref builder)));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState builder, int index, NumericResult retval)
		{
			retval.SetNumber(ComputeFraction(ref builder, builder.Slots()[index].EvaluateCriteriaDouble(ref builder), builder.Slots()[index + 1].EvaluateCriteriaDouble(ref builder), builder.Slots()[index + 2].EvaluateCriteriaDouble(ref builder)));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState builder, ref Worksheet2.ValueSink retval)
		{
			retval.SetNumber(ref builder, ComputeFraction(ref builder, First.EvaluateAsDoubleValue(ref builder), Second.EvaluateAsDoubleValue(ref builder), Third.EvaluateAsDoubleValue(ref builder)));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState builder)
		{
			return ComputeFraction(ref builder, First.EvaluateAsDoubleValue(ref builder), Second.EvaluateAsDoubleValue(ref builder), Third.EvaluateAsDoubleValue(ref builder));
		}

		internal override void Attach(CalculationEngine decoder)
		{
			RegisterArguments(decoder, FunctionFlags.NumericResult | FunctionFlags.Standard, First, Second, Third);
		}

		/// <summary>
		/// Builds a time of day from its parts. For 1, 30 and 0, the result is 5400/86400 = 0.0625.
		/// </summary>
		private double ComputeFraction(ref CalculationEngine.EvalState builder, double hours, double minutes, double seconds)
		{
			// Each part must fit in a 16-bit signed range before the integer conversion. Values
			// outside that range give a Num error.
			if (hours >= -32768.0 && hours <= 32767.0 && minutes >= -32768.0 && minutes <= 32767.0 && seconds >= -32768.0 && seconds <= 32767.0)
			{
				// Parts may overflow into the next unit, so 0, 90 and 0 gives the same result as
				// 1, 30 and 0.
				double fraction = (builder.ToInteger(hours) * 3600 + builder.ToInteger(minutes) * 60 + builder.ToInteger(seconds)) / 86400.0;
				if (DateValue.IsValidTime(fraction, Uses1904DateSystem()))
				{
					// Only the fractional day is kept. For 25, 0 and 0, the value 90000/86400 is
					// about 1.0417, and the result is about 0.0417.
					return fraction - Math.Floor(fraction);
				}
			}
			builder.SetError(ValueError.Num);
			return 0.0;
		}
	}

	internal sealed partial class AssignFormula : UnaryFunction
	{
		internal AssignFormula(Criteria.CriteriaOperator definition, Expression operand)
			: base(definition, FunctionFlags.NumericResult | FunctionFlags.Standard, operand)
		{
		}

		internal override int Code()
		{
			return 141;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand result)
		{
			Operand.Evaluate(ref builder, result);
			ApplyScalar(ref builder, result);
		}
	}
}
