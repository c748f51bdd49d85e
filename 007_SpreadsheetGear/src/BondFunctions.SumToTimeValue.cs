/*
 * Worksheet functions evaluated by a calculation engine: a one-argument sum, array product sums,
 * sums of squares, paired-array sums, a depreciation formula, text extraction and formatting,
 * tangent functions, t-distribution lookups and building a time from its parts. Each class offers
 * several entry points (Evaluate into an Operand, PrepareOperand for array evaluation,
 * EvaluateAsDoubleValue, EvaluateAsRecord, and ApplyRangeResult or ApplyOperatorResult for
 * operand-stack evaluation), and these route into one private computing helper. The helpers share
 * the EvalState passed by ref. It carries a frame stack whose PushFrame and PopFrame calls are
 * balanced within each method, and an error flag that helpers set with SetError while returning 0.
 * It also holds accumulators (RangeState, and the FormulaResult fields) that aggregate nodes claim
 * as owner, then save and restore around their own work.
 */
using System;
using SpreadsheetGear;

internal partial class BondFunctions
{
	/// <summary>
	/// SUM of a single argument, as the formula's sum attribute writes it: the values of the
	/// argument are added in the range accumulator, which is saved and restored around the
	/// argument, so a nested evaluation cannot leave its values behind for the enclosing formula.
	/// </summary>
	internal sealed class SingleSumFunction : UnaryFunction
	{
		/// <summary>
		/// The function number is kept in the inherited code field, set here, instead of through a
		/// Code() override as most of the later classes use.
		/// </summary>
		internal SingleSumFunction(Criteria.CriteriaOperator definition, Expression operand)
			: base(definition, FunctionFlags.NumericResult | FunctionFlags.Standard, operand)
		{
			this.code = 4;
		}

		/// <summary>
		/// Evaluate, PrepareOperand, EvaluateAsInt and EvaluateAsRecord all go through
		/// EvaluateAsDoubleValue, so each of them resets and restores the range accumulator exactly
		/// once per call.
		/// </summary>
		internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand result)
		{
			result.SetNumber(this.EvaluateAsDoubleValue(ref builder));
		}

		/// <summary>The argument is summed as a whole, never spread (an array formula's SUM(A1:A3*B1:B3)).</summary>
		internal override void PrepareOperand(ref CalculationEngine.EvalState builder, Operand result)
		{
			this.Evaluate(ref builder, result);
		}

		internal override int EvaluateAsInt(ref CalculationEngine.EvalState builder)
		{
			double value = this.EvaluateAsDoubleValue(ref builder);
			// Returns the sign of the sum. A NaN fails both comparisons, so it compares as 0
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
			retval.SetNumber(ref builder, this.EvaluateAsDoubleValue(ref builder));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState builder)
		{
			// The live accumulator is held here before BeginSum resets it, so a sum nested inside
			// another aggregate starts from zero and not from the outer running total.
			CalculationEngine.EvalState.RangeAccumulator savedFrame = builder.RangeState;
			Expression owner = this.BeginSum(ref builder);
			this.AddOperand(ref builder);
			// The sum must be read before the restore on the next line; restoring first would
			// return the enclosing aggregate's total instead of this argument's.
			double result = builder.RangeState.GetSum(ref builder);
			builder.RangeState = savedFrame;
			// The owner goes back only after the sum is read, so values pushed later by sibling
			// arguments reach the enclosing aggregate and not this node.
			builder.FormulaResult.Owner = owner;
			return result;
		}

		/// <summary>
		/// Starts the total: values the argument hands over as a value (an operator's or a
		/// function's result) come to this node (PushNumber); returns the owner to restore.
		/// </summary>
		private Expression BeginSum(ref CalculationEngine.EvalState builder)
		{
			// While this node is the owner, values pushed by the argument arrive at PushNumber and
			// PushBoolean below; every caller restores the returned owner once it is done.
			Expression owner = builder.FormulaResult.Owner;
			builder.FormulaResult.Owner = this;
			builder.RangeState.Reset();
			return owner;
		}

		internal override void PushNumber(ref CalculationEngine.EvalState builder, double value)
		{
			builder.RangeState.Add(value);
		}

		internal override void PushBoolean(ref CalculationEngine.EvalState builder, bool value)
		{
			// A boolean handed over as a value counts as 1 or 0, so pushed values TRUE, FALSE,
			// TRUE add 2 to the total.
			builder.RangeState.Add(value ? 1.0 : 0.0);
		}

		internal override void ApplyOperatorResult(ref CalculationEngine.EvalState builder)
		{
			// Only acts once the argument in the current frame is ready. Otherwise the frame stays
			// untouched.
			if (this.TryBeginAggregate(ref builder, true))
			{
				CalculationEngine.EvalState.RangeAccumulator savedFrame = builder.RangeState;
				Operand range = builder.GetCurrentFrame();
				Expression owner = this.BeginSum(ref builder);
				// The argument's value is already in the current frame; StoreResult pours it into
				// the freshly reset total while this node is owner, and the next line overwrites
				// that same frame with the sum.
				range.StoreResult(ref builder);
				range.SetNumber(builder.RangeState.GetSum(ref builder));
				builder.RangeState = savedFrame;
				builder.FormulaResult.Owner = owner;
			}
		}

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState builder)
		{
			// Unlike EvaluateAsDoubleValue, this path neither resets the accumulator nor takes
			// ownership, so the argument's values join whatever total is already being gathered.
			this.AddOperand(ref builder);
		}

		/// <summary>
		/// The argument's values into the total. An operator or a function (emx) is prepared, as an
		/// argument is read, so that it spreads over an array operand (SUM(-{1,2,3})); a reference
		/// or a constant adds its values itself.
		/// </summary>
		private void AddOperand(ref CalculationEngine.EvalState builder)
		{
			// When emx() is false the argument adds itself through its own ApplyRangeResult;
			// otherwise it is prepared into a scratch frame whose stored values go to the current
			// owner.
			if (!Operand.emx())
			{
				Operand.ApplyRangeResult(ref builder);
				return;
			}
			// PushFrame and PopFrame bracket the scratch frame, so the caller's frame depth is the
			// same after this method as before it.
			builder.PushFrame();
			Operand.PrepareOperand(ref builder, builder.GetCurrentFrame());
			builder.GetCurrentFrame().StoreResult(ref builder);
			builder.PopFrame();
		}

		/// <summary>The node stays a sum whatever token class it is asked for.</summary>
		protected override Expression CloneWithKind(ref CalculationEngine.CellRefContext state, Criteria.CriteriaOperator definition)
		{
			return this;
		}
	}

	/// <summary>
	/// SUMPRODUCT: the sum of the element-wise products of arrays that all have the shape of the
	/// first. An element that is not a number counts as 0 inside a range; a single argument that
	/// is not a number, or a shape that differs, gives #VALUE!, and an error element is passed on.
	/// </summary>
	internal sealed class SumProductFunction : ExpressionBase
	{
		internal SumProductFunction(Criteria.CriteriaOperator definition, Expression[] arguments)
			: base(definition, FunctionFlags.NumericResult | FunctionFlags.Standard, arguments, 228)
		{
		}

		internal override bool IsArgumentLazy(int index)
		{
			// Every argument index reports non-lazy, so none is skipped or deferred by the engine.
			return false;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand result)
		{
			// Evaluate and PrepareOperand share Compute, so the function gives the same single
			// number whichever entry point is used.
			this.Compute(ref builder, result);
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState builder, Operand result)
		{
			this.Compute(ref builder, result);
		}

		internal override void ApplyOperatorResult(ref CalculationEngine.EvalState builder)
		{
			// If the aggregate cannot begin yet, the frames are left exactly as they are.
			if (!this.TryBeginAggregate(ref builder, true))
			{
				return;
			}
			// The later arguments are already in the frames just above the first one.
			Operand first = builder.GetCurrentFrame();
			// The first frame fixes the shape of the products and later receives the result,
			// because Finish writes over it.
			RangeShape products = StartProducts(ref builder, first);
			// The loop condition stops at the first error, so frames after a failing argument are
			// never multiplied in.
			for (int i = 1; i < ArgumentCount() && builder.HasNoError(); i++)
			{
				MultiplyInto(ref builder, products, builder.GetFrames()[builder.GetFrameIndex() + i]);
			}
			Finish(ref builder, first, products);
		}

		/// <summary>
		/// The arguments are arrays: they are evaluated as in an array formula, so that an operator
		/// over ranges spreads over their cells.
		/// </summary>
		private void Compute(ref CalculationEngine.EvalState builder, Operand result)
		{
			// The previous array mode is returned and restored before Finish runs, so the caller's
			// mode is unchanged after Compute.
			bool arrayMode = builder.EnterArrayMode();
			// The first argument is prepared straight into result, which then serves as the first
			// source until Finish overwrites it with the total.
			Arguments[0].PrepareOperand(ref builder, result);
			RangeShape products = StartProducts(ref builder, result);
			// The extra frame holds each later argument in turn and is popped before the result
			// is written, so the caller's frame depth is unchanged. The loop stops at the first
			// error, so later arguments are never evaluated.
			builder.PushFrame();
			Operand operand = builder.GetCurrentFrame();
			for (int i = 1; i < ArgumentCount() && builder.HasNoError(); i++)
			{
				Arguments[i].PrepareOperand(ref builder, operand);
				MultiplyInto(ref builder, products, operand);
			}
			builder.PopFrame();
			builder.RestoreArrayMode(arrayMode);
			Finish(ref builder, result, products);
		}

		private static RangeShape StartProducts(ref CalculationEngine.EvalState builder, Operand first)
		{
			// GetSize fills rows and columns; the defaults of 1 stand if it leaves them unchanged,
			// giving a 1x1 grid for a plain value.
			int rows = 1;
			int columns = 1;
			first.GetSize(ref rows, ref columns);
			RangeShape products = new RangeShape(rows, columns);
			// Every cell starts at 1.0, the neutral value for multiplication, so the first
			// argument's values become the products unchanged: a 2x1 first argument {2;5} gives
			// products 2 and 5.
			for (int column = 0; column < columns; column++)
			{
				for (int row = 0; row < rows; row++)
				{
					products.SetNumber(row, column, 1.0);
				}
			}
			// An error raised while preparing the first argument skips multiplying it in, and
			// Finish then reports that error.
			if (builder.HasNoError())
			{
				MultiplyInto(ref builder, products, first);
			}
			return products;
		}

		/// <summary>
		/// Multiplies one argument into the running products. Any size mismatch gives a Value
		/// error, for example a 2x3 range against a 3x2 range.
		/// </summary>
		private static void MultiplyInto(ref CalculationEngine.EvalState builder, RangeShape products, Operand source)
		{
			int rows = 1;
			int columns = 1;
			source.GetSize(ref rows, ref columns);
			if (rows != products.RowCount() || columns != products.ColumnCount())
			{
				builder.SetError(ValueError.Value);
				return;
			}
			// single is true only for a 1x1 operand that is neither a reference nor an array; that
			// is the one case where a non-number element is an error rather than 0.
			bool single = rows == 1 && columns == 1 && !source.IsReference() && !source.HoldsArray();
			// item is a scratch frame that each GetElement overwrites; it is popped at the end
			// whichever way the loops were left.
			builder.PushFrame();
			Operand item = builder.GetCurrentFrame();
			// After an error the inner loop leaves by break and this outer check ends the walk, so
			// no further elements are read.
			for (int column = 0; column < columns && builder.HasNoError(); column++)
			{
				for (int row = 0; row < rows; row++)
				{
					source.GetElement(ref builder, row, column, item);
					if (item.IsNumber())
					{
						// Running products are multiplied cell by cell: products {2,3} times an
						// argument {4,5} give {8,15}, and Finish adds them to 23.
						products.SetNumber(row, column, products.GetNumber(row, column) * item.GetNumber());
						continue;
					}
					if (item.IsError())
					{
						// The element's own error, such as a #DIV/0! cell, becomes the builder's
						// error, and Finish will write it as the result.
						builder.SetError(item.GetErrorValue());
						break;
					}
					// A lone value that is not a number is an error; inside a range it counts as 0.
					if (single)
					{
						builder.SetError(ValueError.Value);
						break;
					}
					// Setting 0 rather than skipping makes that position contribute nothing to the
					// total: {2,3} against {4,"x"} gives products {8,0} and a sum of 8.
					products.SetNumber(row, column, 0.0);
				}
			}
			builder.PopFrame();
		}

		private static void Finish(ref CalculationEngine.EvalState builder, Operand result, RangeShape products)
		{
			// A recorded error wins over any partly built products, which are then discarded.
			if (!builder.HasNoError())
			{
				result.SetError(builder.GetError());
				return;
			}
			double sum = 0.0;
			for (int column = 0; column < products.ColumnCount(); column++)
			{
				for (int row = 0; row < products.RowCount(); row++)
				{
					sum += products.GetNumber(row, column);
				}
			}
			// The plain double total passes through NumericUnaryFunction.Checked before it is
			// stored as the number result.
			result.SetNumber(NumericUnaryFunction.Checked(ref builder, sum));
		}
	}

	/// <summary>
	/// A sum of squares: each value reaching this node, singly or in arrays, is squared and added
	/// to FormulaResult.egn, which this node claims as owner and puts back when done, so values 3
	/// and 4 give 9 + 16 = 25.
	/// </summary>
	internal sealed class SumSqFunction : AggregateFunctionBase
	{
		internal SumSqFunction(Criteria.CriteriaOperator definition, Expression[] arguments)
			: base(definition, arguments, 321)
		{
		}

		internal override void PushNumberArray(ref CalculationEngine.EvalState builder, double[] values, int start, int count)
		{
			// The slice runs from start for count items; the local total is written back to egn
			// once after the loop, and a count of 0 leaves egn unchanged.
			double total = builder.FormulaResult.egn;
			for (int i = 0; i < count; i++)
			{
				double value = values[start + i];
				total += value * value;
			}
			builder.FormulaResult.egn = total;
		}

		internal override void PushValueArray(ref CalculationEngine.EvalState builder, Worksheet2.ValueSink[] values, int start, int count)
		{
			double total = builder.FormulaResult.egn;
			for (int i = 0; i < count; i++)
			{
				// Each record contributes the square of its NumberValueGet() value, the same way
				// as the plain number array above.
				double value = values[start + i].NumberValueGet();
				total += value * value;
			}
			builder.FormulaResult.egn = total;
		}

		internal override void PushNumber(ref CalculationEngine.EvalState builder, double value)
		{
			builder.FormulaResult.egn += value * value;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand result)
		{
			// false selects argument-by-argument evaluation; EvaluateWith leaves the checked total
			// in builder.Accumulator for the next line.
			EvaluateWith(ref builder, false);
			result.SetNumber(builder.Accumulator);
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState builder, Operand result)
		{
			// PrepareOperand passes true, so the arguments go through RunPasses instead of being
			// evaluated one by one.
			EvaluateWith(ref builder, true);
			result.SetNumber(builder.Accumulator);
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState builder, ref Worksheet2.ValueSink retval)
		{
			EvaluateWith(ref builder, false);
			// EvaluateWith leaves the total in builder.Accumulator, and the record is then filled
			// through retval.ᜏ.
			retval.ᜏ(ref builder);
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState builder)
		{
			EvaluateWith(ref builder, false);
			return builder.Accumulator;
		}

		internal override void ApplyOperatorResult(ref CalculationEngine.EvalState builder)
		{
			// Owner, error mode and total are captured before TryBeginAggregate, so they can be
			// put back once this node's own sum has been written.
			Expression savedOwner = builder.FormulaResult.egz;
			FrameStack.ErrorMode savedKind = builder.FormulaResult.ehc;
			double savedTotal = builder.FormulaResult.egn;
			if (this.TryBeginAggregate(ref builder, true))
			{
				// The total starts at 0 and this node becomes owner, so values pushed while
				// RunIterations runs reach the Push methods above.
				builder.FormulaResult.egn = 0.0;
				builder.FormulaResult.ehc = FrameStack.ErrorMode.ᜀ;
				builder.FormulaResult.egz = this;
				this.RunIterations(ref builder, 1);
				// The total is collected into the current frame before the saved accumulator state
				// is put back. The order matters, because restoring first would discard the sum.
				builder.GetCurrentFrame().SetNumber(NumericUnaryFunction.Checked(ref builder, builder.FormulaResult.egn));
				builder.FormulaResult.egn = savedTotal;
				builder.FormulaResult.ehc = savedKind;
				builder.FormulaResult.egz = savedOwner;
			}
		}

		/// <summary>
		/// When requireConstSignature is true, arguments go through RunPasses (array
		/// evaluation). Otherwise each argument pushes its own values.
		/// </summary>
		private void EvaluateWith(ref CalculationEngine.EvalState builder, bool requireConstSignature)
		{
			// Saving all three fields lets a sum of squares nested inside another aggregate leave
			// the outer owner, mode and running total as they were.
			Expression savedOwner = builder.FormulaResult.egz;
			FrameStack.ErrorMode savedKind = builder.FormulaResult.ehc;
			double savedTotal = builder.FormulaResult.egn;
			// Total, mode and owner are set before any argument runs; with zero arguments nothing
			// is pushed and the total stays 0 when it is read.
			builder.FormulaResult.egn = 0.0;
			builder.FormulaResult.ehc = FrameStack.ErrorMode.ᜀ;
			builder.FormulaResult.egz = this;
			if (!requireConstSignature)
			{
				for (int i = 0; i < ArgumentCount(); i++)
				{
					// Each argument stores its values while this node is the owner of
					// FormulaResult.
					Arguments[i].EvaluateAndStore(ref builder);
				}
			}
			else
			{
				RunPasses(ref builder, true, 1, false);
			}
			// The total is read into Accumulator before the three fields are restored; reversing
			// the order would lose this node's sum.
			builder.Accumulator = NumericUnaryFunction.Checked(ref builder, builder.FormulaResult.egn);
			builder.FormulaResult.egn = savedTotal;
			builder.FormulaResult.ehc = savedKind;
			builder.FormulaResult.egz = savedOwner;
		}
	}

	internal sealed class SumXYFunction : BinaryFunction
	{
		/// <summary>
		/// variant selects the formula applied in ComputeDifference and is also what Code()
		/// returns.
		/// </summary>
		private short variant;

		internal SumXYFunction(Criteria.CriteriaOperator definition, Expression left, Expression right, int code)
			: base(definition, FunctionFlags.NumericResult | FunctionFlags.Standard, left, right)
		{
			// The code number is narrowed to short here; ComputeDifference switches on it for
			// every numeric pair.
			variant = (short)code;
		}

		internal override int Code()
		{
			return variant;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand result)
		{
			// Left goes straight into result and right into a frame pushed above it; the frame is
			// popped only after ComputeDifference has read both.
			Left.Evaluate(ref builder, result);
			builder.PushFrame();
			Operand right = builder.GetCurrentFrame();
			Right.Evaluate(ref builder, right);
			result.SetNumber(ComputeDifference(ref builder, result, right));
			builder.PopFrame();
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState builder, Operand result)
		{
			Left.PrepareOperand(ref builder, result);
			builder.PushFrame();
			Operand right = builder.GetCurrentFrame();
			Right.PrepareOperand(ref builder, right);
			result.SetNumber(ComputeDifference(ref builder, result, right));
			builder.PopFrame();
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState builder, ref Worksheet2.ValueSink retval)
		{
			retval.SetNumber(ref builder, EvaluateAsDoubleValue(ref builder));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState builder)
		{
			// Both operands get scratch frames here, left below right, and PopFramePair releases
			// the two together after the result is computed.
			builder.PushFrame();
			Operand left = builder.GetCurrentFrame();
			Left.Evaluate(ref builder, left);
			builder.PushFrame();
			Operand right = builder.GetCurrentFrame();
			Right.Evaluate(ref builder, right);
			double result = ComputeDifference(ref builder, left, right);
			builder.PopFramePair();
			return result;
		}

		internal override void ApplyOperatorResult(ref CalculationEngine.EvalState builder)
		{
			// In operator mode the left operand is the current frame once the right one above it
			// is released, and the result is written over the left.
			if (this.TryBeginAggregate(ref builder, true))
			{
				Operand left = builder.GetCurrentFrame();
				Operand right = builder.GetFrames()[builder.GetFrameIndex() + 1];
				left.SetNumber(ComputeDifference(ref builder, left, right));
			}
		}

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState builder)
		{
			// In range mode the computed number is pushed into the range accumulator of the
			// enclosing aggregate.
			builder.RangeState.PushNumber(EvaluateAsDoubleValue(ref builder));
		}

		private double ComputeDifference(ref CalculationEngine.EvalState builder, Operand left, Operand right)
		{
			int leftRows = 1;
			int leftColumns = 1;
			int rightRows = 1;
			int rightColumns = 1;
			left.GetSize(ref leftRows, ref leftColumns);
			right.GetSize(ref rightRows, ref rightColumns);
			// Only element counts are compared, not shapes: a 1x3 and a 3x1 operand pass, while
			// 2x2 against 1x3 gives an NA error and 0.
			int count = leftRows * leftColumns;
			if (count != rightRows * rightColumns)
			{
				builder.SetError(ValueError.NA);
				return 0.0;
			}
			// Two scratch frames are pushed: the lower one receives left elements and the current
			// one right elements; PopFramePair releases both before the method returns.
			builder.PushFramePair();
			Operand leftItem = builder.GetFrames()[builder.GetFrameIndex() - 1];
			Operand rightItem = builder.GetCurrentFrame();
			double sum = 0.0;
			// noPairs stays true until some position has numbers on both sides.
			bool noPairs = true;
			// Equal counts with equal row counts mean equal column counts, so positions are
			// matched by row and column directly.
			if (leftRows == rightRows)
			{
				for (int column = 0; column < leftColumns; column++)
				{
					for (int row = 0; row < leftRows; row++)
					{
						left.GetElement(ref builder, row, column, leftItem);
						// A position is skipped when either side is not a number; the right
						// element is fetched only once the left one is known to be a number.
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
						// Case 303 adds the squared difference: elements 5 and 2 add (5 - 2)² = 9.
						case 303:
						{
							double difference = leftItem.Number - rightItem.Number;
							sum += difference * difference;
							break;
						}
						case 304:
							// Case 304 adds the difference of the squares: elements 5 and 2 add 25
							// - 4 = 21.
							sum += leftItem.Number * leftItem.Number - rightItem.Number * rightItem.Number;
							break;
						case 305:
							// Case 305 adds the sum of the squares: elements 5 and 2 add 25 + 4 =
							// 29.
							sum += leftItem.Number * leftItem.Number + rightItem.Number * rightItem.Number;
							break;
						}
					}
				}
			}
			else
			{
				// Otherwise both operands are read in row-major order through one linear index:
				// for a 1x3 left and a 3x1 right, i = 2 pairs left (0,2) with right (2,0).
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
			builder.PopFramePair();
			if (!noPairs)
			{
				return sum;
			}
			// With no numeric pair at all, the error code depends on whether there was more than
			// one position, and the result is 0.
			builder.SetError((ValueError)((count > 1) ? 2 : 3));
			return 0.0;
		}
	}

	internal sealed class SydFunction : FixedArgFunction
	{
		internal SydFunction(Criteria.CriteriaOperator definition, Expression first, Expression second, Expression third, Expression fourth)
			: base(definition, FunctionFlags.NumericResult | FunctionFlags.Standard, first, second, third, fourth)
		{
		}

		internal override int Code()
		{
			return 143;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand result)
		{
			// Every entry point evaluates the four arguments in order and passes them to
			// ComputeMoment; EvaluateAt reads them from four consecutive frames starting at index.
			result.SetNumber(ComputeMoment(ref builder, First.EvaluateAsDoubleValue(ref builder), Second.EvaluateAsDoubleValue(ref builder), Third.EvaluateAsDoubleValue(ref builder), Fourth.EvaluateAsDoubleValue(ref builder)));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState builder, int index, NumericResult retval)
		{
			retval.SetNumber(ComputeMoment(ref builder, builder.GetFrames()[index].ToNumber(ref builder), builder.GetFrames()[index + 1].ToNumber(ref builder), builder.GetFrames()[index + 2].ToNumber(ref builder), builder.GetFrames()[index + 3].ToNumber(ref builder)));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState builder, ref Worksheet2.ValueSink retval)
		{
			retval.SetNumber(ref builder, ComputeMoment(ref builder, First.EvaluateAsDoubleValue(ref builder), Second.EvaluateAsDoubleValue(ref builder), Third.EvaluateAsDoubleValue(ref builder), Fourth.EvaluateAsDoubleValue(ref builder)));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState builder)
		{
			return ComputeMoment(ref builder, First.EvaluateAsDoubleValue(ref builder), Second.EvaluateAsDoubleValue(ref builder), Third.EvaluateAsDoubleValue(ref builder), Fourth.EvaluateAsDoubleValue(ref builder));
		}

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState builder)
		{
			builder.RangeState.PushNumber(ComputeMoment(ref builder, First.EvaluateAsDoubleValue(ref builder), Second.EvaluateAsDoubleValue(ref builder), Third.EvaluateAsDoubleValue(ref builder), Fourth.EvaluateAsDoubleValue(ref builder)));
		}

		private static double ComputeMoment(ref CalculationEngine.EvalState builder, double cost, double salvage, double life, double period)
		{
			// Accepted only when salvage is non-negative and period lies in (0, life]; life has no
			// check of its own, but period > 0 and period <= life make it positive.
			if (salvage >= 0.0 && period > 0.0 && period <= life)
			{
				// With cost 1000, salvage 100 and life 3, period 1 gives 900 * 3 * 2 / (3 * 4) =
				// 450 and period 3 gives 900 * 1 * 2 / 12 = 150.
				double result = (cost - salvage) * (life - period + 1.0) * 2.0 / (life * (life + 1.0));
				double magnitude = Math.Abs(result);
				// The double.MaxValue bound rejects infinity, and NaN fails the comparison too;
				// both fall through to #NUM!.
				if (magnitude <= 1.7976931348623157E+308)
				{
					// Magnitudes below the smallest normal double, including 0, are returned as
					// exactly 0.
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

	internal sealed class TFunction : UnaryFunction
	{
		internal TFunction(Criteria.CriteriaOperator definition, Expression operand)
			: base(definition, FunctionFlags.TextResult | FunctionFlags.Standard, operand)
		{
		}

		internal override int Code()
		{
			return 130;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand result)
		{
			// The operand is evaluated and element (0,0) is taken into the same operand, so a
			// range or array yields its first cell; any non-text value, such as a number, becomes
			// empty text.
			Operand.Evaluate(ref builder, result);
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
				// State is copied only when value and result are different objects; when they are
				// the same, the text is already in place.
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
			// When NeedsArrayEvaluation reports that the operand must be spread, it goes to
			// ApplyArrayFunction instead of being reduced to its first element.
			if (!NeedsArrayEvaluation(ref builder, Operand, result, 0))
			{
				result.GetElement(ref builder, 0, 0, result);
				if (!result.IsText())
				{
					result.SetEmptyText();
				}
			}
			else
			{
				ApplyArrayFunction(ref builder, result);
			}
		}

		internal override void Attach(CalculationEngine decoder)
		{
			// The single argument is registered with the same text-result flags that the
			// constructor passes to the base.
			RegisterArguments(decoder, FunctionFlags.TextResult | FunctionFlags.Standard, Operand);
		}
	}

	internal sealed class TanFunction : UnaryFunction
	{
		internal TanFunction(Criteria.CriteriaOperator definition, Expression operand)
			: base(definition, FunctionFlags.NumericResult | FunctionFlags.Standard, operand)
		{
		}

		internal override int Code()
		{
			return 17;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand result)
		{
			// All five entry points compute builder.Tan of the operand's number;
			// EvaluateOperandInto takes that number from an already evaluated operand through
			// ToNumber.
			result.SetNumber(builder.Tan(Operand.EvaluateAsDoubleValue(ref builder)));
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

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState builder)
		{
			builder.RangeState.PushNumber(builder.Tan(Operand.EvaluateAsDoubleValue(ref builder)));
		}
	}

	internal sealed class TanhFunction : UnaryFunction
	{
		internal TanhFunction(Criteria.CriteriaOperator definition, Expression operand)
			: base(definition, FunctionFlags.NumericResult | FunctionFlags.Standard, operand)
		{
		}

		internal override int Code()
		{
			return 231;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand result)
		{
			// As with the tangent class above, every entry point applies builder.Tanh to the
			// operand's number and only the way of delivering the result differs.
			result.SetNumber(builder.Tanh(Operand.EvaluateAsDoubleValue(ref builder)));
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

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState builder)
		{
			builder.RangeState.PushNumber(builder.Tanh(Operand.EvaluateAsDoubleValue(ref builder)));
		}
	}

	internal sealed class TDistLegacyFunction : TernaryFunction
	{
		internal TDistLegacyFunction(Criteria.CriteriaOperator definition, Expression first, Expression second, Expression third)
			: base(definition, FunctionFlags.NumericResult | FunctionFlags.Standard, first, second, third)
		{
		}

		internal override int Code()
		{
			return 301;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand result)
		{
			// The first argument is read as a double and the second and third as integers;
			// EvaluateAt reads the same three from frames index to index + 2, using bzm for the
			// integers.
			result.SetNumber(ComputeCombinations(ref builder, First.EvaluateAsDoubleValue(ref builder), Second.EvaluateInteger(ref builder), Third.EvaluateInteger(ref builder)));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState builder, int index, NumericResult retval)
		{
			retval.SetNumber(ComputeCombinations(ref builder, builder.GetFrames()[index].ToNumber(ref builder), builder.GetFrames()[index + 1].bzm(ref builder), builder.GetFrames()[index + 2].bzm(ref builder)));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState builder, ref Worksheet2.ValueSink retval)
		{
			retval.SetNumber(ref builder, ComputeCombinations(ref builder, First.EvaluateAsDoubleValue(ref builder), Second.EvaluateInteger(ref builder), Third.EvaluateInteger(ref builder)));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState builder)
		{
			return ComputeCombinations(ref builder, First.EvaluateAsDoubleValue(ref builder), Second.EvaluateInteger(ref builder), Third.EvaluateInteger(ref builder));
		}

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState builder)
		{
			builder.RangeState.PushNumber(ComputeCombinations(ref builder, First.EvaluateAsDoubleValue(ref builder), Second.EvaluateInteger(ref builder), Third.EvaluateInteger(ref builder)));
		}

		internal static double ComputeCombinations(ref CalculationEngine.EvalState builder, double value, int degrees, int tails)
		{
			// Accepted only for value >= 0, degrees > 0 and tails equal to 1 or 2; anything else,
			// including a NaN value, gives #NUM!.
			if (value >= 0.0 && degrees > 0)
			{
				if (tails == 1 || tails == 2)
				{
					// The Distributions.TDistribution result is range-checked as in ComputeMoment:
					// a non-finite result gives #NUM!, and a subnormal or zero result gives 0.
					double result = Distributions.TDistribution(value, degrees, tails);
					double magnitude = Math.Abs(result);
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

	internal sealed class TextFunction : BinaryFunction
	{
		internal TextFunction(Criteria.CriteriaOperator definition, Expression left, Expression right)
			: base(definition, FunctionFlags.CultureDependent | FunctionFlags.TextResult | FunctionFlags.Standard, left, right)
		{
		}

		internal override int Code()
		{
			return 48;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand result)
		{
			// The formatted text is built straight into the result's own state, and the result is
			// then marked as text.
			EvaluateReference(ref builder, ref result.State);
			result.MarkText();
		}

		internal override void EvaluateOperandPairInto(ref CalculationEngine.EvalState builder, Operand left, Operand right, NumericResult retval)
		{
			// The right operand, which holds the format, is resolved and converted to text before
			// CopyRange parses it.
			right.Resolve(ref builder);
			right.ConvertToText(ref builder);
			CopyRange(ref builder, left, ref right.State, ref retval.State);
			retval.MarkText();
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState builder, ref Worksheet2.ValueSink retval)
		{
			// A scratch frame holds the formatted text only until StoreText has copied it into the
			// record, then it is popped.
			builder.PushFrame();
			Operand item = builder.GetCurrentFrame();
			EvaluateReference(ref builder, ref item.State);
			builder.StoreText(ref retval, ref item.State);
			builder.PopFrame();
		}

		internal override void ApplyReferenceResult(ref CalculationEngine.EvalState builder, ref CharBuffer retval)
		{
			builder.PushFrame();
			Operand value = builder.GetCurrentFrame();
			// The value is evaluated into a scratch frame and the format text into retval;
			// CopyRange then writes the formatted text into retval, which serves as both format
			// and target.
			Left.Evaluate(ref builder, value);
			Right.EvaluateReference(ref builder, ref retval);
			CopyRange(ref builder, value, ref retval, ref retval);
			builder.PopFrame();
		}

		internal override void Attach(CalculationEngine decoder)
		{
			RegisterArguments(decoder, FunctionFlags.CultureDependent | FunctionFlags.TextResult | FunctionFlags.Standard, Left, Right);
		}

		private static void CopyRange(ref CalculationEngine.EvalState builder, Operand value, ref CharBuffer format, ref CharBuffer target)
		{
			NumberFormat2 cellFormat = builder.GetCellFormat();
			FormatCursor key = new FormatCursor(builder.GetContext(), format);
			// A format that fails to parse goes to the shared failure path at the end: empty
			// target text and #VALUE!.
			if (cellFormat.TryParse(builder.FormatSettings, ref key, ref builder.ParsedFormat, false))
			{
				value.Dereference(ref builder);
				if (!builder.HasError())
				{
					// Text that reads as a number is replaced by that number, so numeric formats
					// apply to it; if conversion fails the error is cleared and the value is
					// formatted as the original text.
					if (value.IsText())
					{
						double number = value.ToNumber(ref builder);
						if (!builder.HasError())
						{
							value.SetNumber(number);
						}
						else
						{
							builder.ClearError();
						}
					}
					// Only a successful TryFormat copies Output2 into the target and returns
					// early.
					if (cellFormat.TryFormat(builder.GetCulture(), value, ref builder.FormattedText, 10, true))
					{
						target.SetText(ref builder.FormattedText.Output2);
						return;
					}
				}
			}
			// Each failure, whether in parsing, dereferencing or formatting, falls through to
			// here.
			target.SetText(0);
			builder.SetError(ValueError.Value);
		}
	}

	internal sealed class TInvLegacyFunction : BinaryFunction
	{
		internal TInvLegacyFunction(Criteria.CriteriaOperator definition, Expression left, Expression right)
			: base(definition, FunctionFlags.NumericResult | FunctionFlags.Standard, left, right)
		{
		}

		internal override int Code()
		{
			return 332;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand result)
		{
			// epk is read as a double and epl as an integer, and the pair goes to InverseT;
			// EvaluateOperandPairInto reads the same pair from operands already evaluated.
			result.SetNumber(InverseT(ref builder, epk.EvaluateAsDoubleValue(ref builder), epl.EvaluateInteger(ref builder)));
		}

		internal override void EvaluateOperandPairInto(ref CalculationEngine.EvalState builder, Operand left, Operand right, NumericResult retval)
		{
			retval.SetNumber(InverseT(ref builder, left.ToNumber(ref builder), right.ToInt(ref builder)));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState builder, ref Worksheet2.ValueSink retval)
		{
			retval.SetNumber(ref builder, InverseT(ref builder, epk.EvaluateAsDoubleValue(ref builder), epl.EvaluateInteger(ref builder)));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState builder)
		{
			return InverseT(ref builder, epk.EvaluateAsDoubleValue(ref builder), epl.EvaluateInteger(ref builder));
		}

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState builder)
		{
			builder.RangeState.PushNumber(InverseT(ref builder, epk.EvaluateAsDoubleValue(ref builder), epl.EvaluateInteger(ref builder)));
		}

		/// <summary>
		/// The x with P(|T| &gt; x) = probability for Student's t distribution (two tails). The
		/// probability must lie in 0..1 (0 excluded) and the degrees be at least 1, else #NUM!.
		/// </summary>
		internal static double InverseT(ref CalculationEngine.EvalState builder, double probability, int degrees)
		{
			if (probability > 0.0 && probability <= 1.0 && degrees >= 1)
			{
				// The Distributions.ᜂ result z feeds sqrt(degrees * (1 - z) / z): z = 1 gives 0,
				// and z = 0.5 with degrees 2 gives sqrt(2 * 0.5 / 0.5) = sqrt(2).
				double z = Distributions.ᜂ(probability, 0.5 * degrees, 0.5);
				return NumericUnaryFunction.Checked(ref builder, Math.Sqrt(degrees * (1.0 - z) / z));
			}
			builder.SetError(ValueError.Num);
			return 0.0;
		}
	}

	internal sealed class TimeFunction : ExtendedFormula
	{
		internal TimeFunction(Criteria.CriteriaOperator definition, Expression first, Expression second, Expression third, bool flag)
			: base(definition, FunctionFlags.NumericResult | FunctionFlags.Standard, first, second, third, flag)
		{
		}

		internal override int Code()
		{
			return 66;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand result)
		{
			result.SetNumber(ComputeFraction(ref builder, First.EvaluateAsDoubleValue(ref builder), Second.EvaluateAsDoubleValue(ref builder), Third.EvaluateAsDoubleValue(ref builder)));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState builder, int index, NumericResult retval)
		{
			retval.SetNumber(ComputeFraction(ref builder, builder.GetFrames()[index].ToNumber(ref builder), builder.GetFrames()[index + 1].ToNumber(ref builder), builder.GetFrames()[index + 2].ToNumber(ref builder)));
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

		private double ComputeFraction(ref CalculationEngine.EvalState builder, double hours, double minutes, double seconds)
		{
			// Each part must lie within -32768..32767, so an hours value of 40000 gives #NUM!
			// before any conversion happens.
			if (hours >= -32768.0 && hours <= 32767.0 && minutes >= -32768.0 && minutes <= 32767.0 && seconds >= -32768.0 && seconds <= 32767.0)
			{
				// Parts are converted with builder.ToInteger, combined into seconds and divided by
				// the seconds in a day: 12, 30, 0 give 45000 / 86400 = 0.5208333.
				double fraction = (builder.ToInteger(hours) * 3600 + builder.ToInteger(minutes) * 60 + builder.ToInteger(seconds)) / 86400.0;
				// IsValidTime, given the workbook's date system, decides whether the fraction is
				// accepted; a rejected fraction gives #NUM!.
				if (DateValue.IsValidTime(fraction, Uses1904DateSystem()))
				{
					// Only the fractional part is kept, so whole days drop out: 25, 0, 0 give
					// 1.0416667 and return 0.0416667, and -1, 0, 0 give -0.0416667 and return
					// 0.9583333, if accepted.
					return fraction - Math.Floor(fraction);
				}
			}
			builder.SetError(ValueError.Num);
			return 0.0;
		}
	}

	internal sealed partial class TimeValueFunction : UnaryFunction
	{
		internal TimeValueFunction(Criteria.CriteriaOperator definition, Expression operand)
			: base(definition, FunctionFlags.NumericResult | FunctionFlags.Standard, operand)
		{
		}

		internal override int Code()
		{
			return 141;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand result)
		{
			// The operand is evaluated into result and then handed to ApplyScalar, which works on
			// that same operand.
			Operand.Evaluate(ref builder, result);
			ApplyScalar(ref builder, result);
		}
	}
}
