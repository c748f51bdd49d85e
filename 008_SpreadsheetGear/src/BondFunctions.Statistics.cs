/*
 * Statistical worksheet functions, each an ArgumentEvaluator that checks for an exact argument
 * count, converts its arguments to doubles, ints or bools, and passes them to one numeric routine.
 * Most classes share the same entry points: Evaluate fills an Operand, EvaluateAt reads arguments
 * already sitting in consecutive state slots, EvaluateAsRecord writes into a ValueSink, and
 * EvaluateAsDoubleValue returns a bare double. Their PrepareOperand evaluates every argument into
 * its own slot and, when ᜂ flags an argument, fills the target through ᜃ instead of computing a
 * single value. The two-argument evaluators evaluate the first argument into the target and the
 * second into a fresh operand, then overwrite the target with the combined value. The routines
 * written out here turn non-finite results into a Num error and subnormal results into 0.
 */
using SpreadsheetGear;
using System;

internal partial class BondFunctions
{
	internal partial class ChiSqTestFunction : ArgumentEvaluator
	{
		/// <summary>
		/// The first argument is evaluated straight into target, so target is both the first input
		/// and the output. The second argument gets its own operand, taken from state.ᜍ() only
		/// after state.ᝀ(). ReferenceOperations.ᜀ reads both operands before ᜁ overwrites target,
		/// and state.frn() runs only after the combined value is stored.
		/// </summary>
		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand target)
		{
			if (this.CheckCountExact(ref state, 2))
			{
				this.epd[0].Evaluate(ref state, target);
				state.ᝀ();
				Operand expected = state.ᜍ();
				this.epd[1].Evaluate(ref state, expected);
				target.ᜁ(ReferenceOperations.ᜀ(ref state, target, expected));
				state.frn();
			}
		}

		/// <summary>
		/// Same two-operand sequence as Evaluate, except that each argument goes through
		/// PrepareOperand, so the combination sees the operands in whatever form PrepareOperand
		/// leaves them.
		/// </summary>
		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand target)
		{
			if (this.CheckCountExact(ref state, 2))
			{
				this.epd[0].PrepareOperand(ref state, target);
				state.ᝀ();
				Operand expected = state.ᜍ();
				this.epd[1].PrepareOperand(ref state, expected);
				target.ᜁ(ReferenceOperations.ᜀ(ref state, target, expected));
				state.frn();
			}
		}

		/// <summary>
		/// Works on operands already in the state's slots: the first argument sits at ᜫ() - 1 and
		/// the second at ᜫ(), and the combined value replaces the first. ᜆ runs whenever ᜂ(ref
		/// state, false) is true, even when the count check fails. It receives one less than
		/// this.ᜍ(), the bound used by the argument loops in this file, so with two arguments it
		/// receives 1.
		/// </summary>
		internal override void ApplyOperatorResult(ref CalculationEngine.EvalState state)
		{
			if (this.ᜂ(ref state, false))
			{
				if (this.CheckCountExact(ref state, 2))
				{
					Operand actual = state.ᜨ()[state.ᜫ() - 1];
					actual.ᜁ(ReferenceOperations.ᜀ(ref state, actual, state.ᜨ()[state.ᜫ()]));
				}
				state.ᜆ(this.ᜍ() - 1);
			}
		}
	}

	/// <summary>
	/// Three-argument evaluator whose value always comes from StatisticsOperations.ᜀ with two
	/// doubles and an int. Because every entry point builds that call on its own, changing how one
	/// argument is converted means editing EvaluateAt, EvaluateAsRecord and EvaluateAsDoubleValue
	/// together.
	/// </summary>
	internal sealed class ConfidenceNormFunction : ArgumentEvaluator
	{
		internal ConfidenceNormFunction(CalculationEngine engine, Criteria.CriteriaOperator kind, Expression[] arguments, Expression parent) : base(engine, kind, FunctionFlags.ᜈ | FunctionFlags.ᜏ, arguments, parent)
		{
		}

		internal override bool IsArrayFunction()
		{
			return true;
		}

		/// <summary>
		/// Has no count check of its own and stores whatever EvaluateAsDoubleValue returns, which
		/// is 0.0 when the count is not 3.
		/// </summary>
		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand target)
		{
			target.ᜁ(this.EvaluateAsDoubleValue(ref state));
		}

		/// <summary>
		/// Reads the three arguments from consecutive slots of state.ᜨ() starting at index: index
		/// and index + 1 become doubles and index + 2 an int. For index 4 that is slots 4, 5 and 6.
		/// </summary>
		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			if (this.CheckCountExact(ref state, 3))
			{
				result.ᜁ(StatisticsOperations.ᜀ(ref state, BondFunctions.EvaluateCriteriaDouble(ref state, state.ᜨ()[index]), BondFunctions.EvaluateCriteriaDouble(ref state, state.ᜨ()[index + 1]), BondFunctions.EvaluateCriteriaInt(ref state, state.ᜨ()[index + 2])));
			}
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand target)
		{
			// The slot-by-slot path runs only when ᜐ() or state.fqv() is true; otherwise control
			// falls through to plain Evaluate at the bottom.
			if (this.ᜐ() || state.fqv())
			{
				if (this.CheckCountExact(ref state, 3))
				{
					// The value from ᝁ() and the index from ᜫ() are captured before any argument
					// is touched, because both are used again at the end. savedMode goes back to
					// RestoreArrayMode, and baseIndex sets the amount passed to ᜆ.
					bool savedMode = state.ᝁ();
					int baseIndex = state.ᜫ();
					bool hasArrayArgument = false;
					for (int i = 0; i < this.ᜍ(); i++)
					{
						// Each argument gets a fresh operand from ᜍ() after ᝀ(). Arguments whose
						// emx() is true are prepared rather than evaluated, so their slot holds
						// the prepared form.
						state.ᝀ();
						Operand operand = state.ᜍ();
						Expression argument = this.epd[i];
						if (argument.emx())
						{
							argument.PrepareOperand(ref state, operand);
						}
						else
						{
							argument.Evaluate(ref state, operand);
						}
						// IsArgumentLazy returns true for every index here, so the flag depends
						// only on ᜂ. A single flagged argument is enough to switch the whole call
						// to the ᜃ path below.
						if (this.IsArgumentLazy(i) && this.ᜂ(ref state, argument, operand))
						{
							hasArrayArgument = true;
						}
					}
					// When frb() is false, the target receives fqu() and no value is computed.
					if (state.frb())
					{
						if (hasArrayArgument)
						{
							// ᜃ is given baseIndex + 1, the first slot past the index recorded
							// before the loop, and target is then filled from that same slot.
							// Without a flagged argument, the else branch evaluates the arguments
							// a second time through Evaluate.
							this.ᜃ(ref state, baseIndex + 1);
							target.ᜀ(ref state, state.ᜨ()[baseIndex + 1], false);
						}
						else
						{
							this.Evaluate(ref state, target);
						}
					}
					else
					{
						target.ᜃ(state.fqu());
					}
					// Runs on both frb() outcomes. ᜆ receives how far ᜫ() has moved past
					// baseIndex, and RestoreArrayMode gets savedMode back before returning.
					state.ᜆ(state.ᜫ() - baseIndex);
					state.RestoreArrayMode(savedMode);
					return;
				}
				// A wrong count on this path writes fqu() through the ref-state overload of ᜁ and
				// skips the slot loop entirely, so ᝁ, ᜆ and RestoreArrayMode are never called.
				target.ᜁ(ref state, state.fqu());
				return;
			}
			else
			{
				this.Evaluate(ref state, target);
			}
		}

		/// <summary>
		/// Returning true for every index makes each argument a candidate for the ᜂ check in
		/// PrepareOperand.
		/// </summary>
		internal override bool IsArgumentLazy(int argumentIndex)
		{
			return true;
		}

		/// <summary>
		/// Writes the single computed double into the sink through ᜀ. With the wrong count, no
		/// argument is evaluated and the sink is handed to state.ᜃ instead.
		/// </summary>
		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			if (this.CheckCountExact(ref state, 3))
			{
				sink.ᜀ(ref state, StatisticsOperations.ᜀ(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[0]), BondFunctions.EvaluateDouble(ref state, this.epd[1]), BondFunctions.EvaluateInt(ref state, this.epd[2])));
				return;
			}
			state.ᜃ(ref sink);
		}

		/// <summary>
		/// C# evaluates call arguments left to right, so epd[0], epd[1] and epd[2] are converted in
		/// that order before StatisticsOperations.ᜀ runs. A wrong count returns 0.0 without
		/// evaluating any argument.
		/// </summary>
		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			if (this.CheckCountExact(ref state, 3))
			{
				return StatisticsOperations.ᜀ(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[0]), BondFunctions.EvaluateDouble(ref state, this.epd[1]), BondFunctions.EvaluateInt(ref state, this.epd[2]));
			}
			return 0.0;
		}
	}

	/// <summary>
	/// Three-argument evaluator built around ComputeInterval. Its entry points mirror the previous
	/// class and differ only in the routine they call.
	/// </summary>
	internal sealed class ConfidenceTFunction : ArgumentEvaluator
	{
		internal ConfidenceTFunction(CalculationEngine engine, Criteria.CriteriaOperator kind, Expression[] arguments, Expression parent) : base(engine, kind, FunctionFlags.ᜈ | FunctionFlags.ᜏ, arguments, parent)
		{
		}

		internal override bool IsArrayFunction()
		{
			return true;
		}

		/// <summary>
		/// As in the previous class, the count check lives in EvaluateAsDoubleValue, which returns
		/// 0.0 on a wrong count.
		/// </summary>
		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand target)
		{
			target.ᜁ(this.EvaluateAsDoubleValue(ref state));
		}

		/// <summary>
		/// Slots index and index + 1 become alpha and standardDeviation, and slot index + 2 becomes
		/// the integer size.
		/// </summary>
		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			if (this.CheckCountExact(ref state, 3))
			{
				result.ᜁ(ComputeInterval(ref state, BondFunctions.EvaluateCriteriaDouble(ref state, state.ᜨ()[index]), BondFunctions.EvaluateCriteriaDouble(ref state, state.ᜨ()[index + 1]), BondFunctions.EvaluateCriteriaInt(ref state, state.ᜨ()[index + 2])));
			}
		}

		/// <summary>
		/// Same slot-by-slot preparation as the previous class. Every argument gets its own
		/// operand, and one ᜂ-flagged argument sends the call through ᜃ starting at baseIndex + 1.
		/// </summary>
		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand target)
		{
			if (this.ᜐ() || state.fqv())
			{
				if (this.CheckCountExact(ref state, 3))
				{
					bool savedMode = state.ᝁ();
					int baseIndex = state.ᜫ();
					bool hasArrayArgument = false;
					for (int i = 0; i < this.ᜍ(); i++)
					{
						state.ᝀ();
						Operand operand = state.ᜍ();
						Expression argument = this.epd[i];
						if (argument.emx())
						{
							argument.PrepareOperand(ref state, operand);
						}
						else
						{
							argument.Evaluate(ref state, operand);
						}
						if (this.IsArgumentLazy(i) && this.ᜂ(ref state, argument, operand))
						{
							hasArrayArgument = true;
						}
					}
					if (state.frb())
					{
						if (hasArrayArgument)
						{
							this.ᜃ(ref state, baseIndex + 1);
							target.ᜀ(ref state, state.ᜨ()[baseIndex + 1], false);
						}
						else
						{
							this.Evaluate(ref state, target);
						}
					}
					else
					{
						target.ᜃ(state.fqu());
					}
					// ᜆ and RestoreArrayMode run on both frb() outcomes here as well.
					state.ᜆ(state.ᜫ() - baseIndex);
					state.RestoreArrayMode(savedMode);
					return;
				}
				target.ᜁ(ref state, state.fqu());
				return;
			}
			else
			{
				this.Evaluate(ref state, target);
			}
		}

		internal override bool IsArgumentLazy(int argumentIndex)
		{
			return true;
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			if (this.CheckCountExact(ref state, 3))
			{
				// ComputeInterval records its own Num error on the state, so the sink still
				// receives 0.0 when the inputs are out of range.
				sink.ᜀ(ref state, ComputeInterval(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[0]), BondFunctions.EvaluateDouble(ref state, this.epd[1]), BondFunctions.EvaluateInt(ref state, this.epd[2])));
				return;
			}
			state.ᜃ(ref sink);
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			if (this.CheckCountExact(ref state, 3))
			{
				return ComputeInterval(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[0]), BondFunctions.EvaluateDouble(ref state, this.epd[1]), BondFunctions.EvaluateInt(ref state, this.epd[2]));
			}
			return 0.0;
		}

		/// <summary>
		/// All four checks must pass: alpha strictly between 0 and 1, a positive deviation and a
		/// positive size. An alpha of exactly 0 or 1, a deviation of 0, or a size of 0 goes
		/// straight to the Num error. A size of 1 passes the checks and hands 0 to InverseT, and
		/// its result then faces the same magnitude tests.
		/// </summary>
		internal static double ComputeInterval(ref CalculationEngine.EvalState state, double alpha, double standardDeviation, int size)
		{
			if (alpha > 0.0 && alpha < 1.0 && standardDeviation > 0.0 && size > 0)
			{
				// Uses size - 1 degrees of freedom and scales by the standard error. For a
				// deviation of 2 and a size of 4 this is the two-tailed t quantile times 2 / 2, with 3
				// degrees of freedom.
				double interval = TInvLegacyFunction.InverseT(ref state, alpha, size - 1) * standardDeviation / Math.Sqrt(size);
				// Only finite results survive. NaN fails both comparisons and infinity fails the
				// upper one, so both fall through to the Num error. A nonzero value smaller than
				// 2.2250738585072014E-308, the smallest normal double, is returned as 0.0.
				double magnitude = Math.Abs(interval);
				if (magnitude <= 1.7976931348623157E+308)
				{
					if (magnitude >= 2.2250738585072014E-308)
					{
						return interval;
					}
					return 0.0;
				}
			}
			// Reached both for rejected inputs and for non-finite results. The error is recorded
			// on the state and 0.0 is still returned, so callers always get a number.
			state.ᜀ(ValueError.Num);
			return 0.0;
		}
	}

	/// <summary>
	/// Two-argument evaluator whose divisor is fixed at construction by the mode value. The two
	/// arguments may have different shapes as long as they hold the same number of cells.
	/// </summary>
	internal sealed class CovarianceFunction : ArgumentEvaluator
	{
		/// <summary>
		/// Selects the divisor in ComputeCovariance: 37 divides by the pair count, 38 by one less,
		/// and any other value gives 0 once more than one pair exists. Mode 37 also lowers the
		/// minimum pair count from 2 to 1.
		/// </summary>
		private int covarianceMode;

		internal CovarianceFunction(CalculationEngine engine, Criteria.CriteriaOperator kind, Expression[] arguments, Expression parent, int mode) : base(engine, kind, FunctionFlags.ᜈ | FunctionFlags.ᜏ, arguments, parent)
		{
			this.covarianceMode = mode;
		}

		internal override bool IsArrayFunction()
		{
			return true;
		}

		/// <summary>
		/// The first argument is evaluated into target and the second into its own operand, as in
		/// the first class. A wrong count puts fqu() into target without evaluating anything.
		/// </summary>
		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand target)
		{
			if (this.CheckCountExact(ref state, 2))
			{
				this.epd[0].Evaluate(ref state, target);
				state.ᝀ();
				Operand second = state.ᜍ();
				this.epd[1].Evaluate(ref state, second);
				target.ᜁ(this.ComputeCovariance(ref state, target, second));
				state.frn();
				return;
			}
			target.ᜃ(state.fqu());
		}

		/// <summary>
		/// Identical to Evaluate except that both arguments go through PrepareOperand before the
		/// covariance is computed.
		/// </summary>
		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand target)
		{
			if (this.CheckCountExact(ref state, 2))
			{
				this.epd[0].PrepareOperand(ref state, target);
				state.ᝀ();
				Operand second = state.ᜍ();
				this.epd[1].PrepareOperand(ref state, second);
				target.ᜁ(this.ComputeCovariance(ref state, target, second));
				state.frn();
				return;
			}
			target.ᜃ(state.fqu());
		}

		/// <summary>
		/// Uses the operands already at slots ᜫ() - 1 and ᜫ(), writes the covariance over the
		/// first, and passes one less than ᜍ() to ᜆ whenever ᜂ(ref state, false) holds.
		/// </summary>
		internal override void ApplyOperatorResult(ref CalculationEngine.EvalState state)
		{
			if (this.ᜂ(ref state, false))
			{
				if (this.CheckCountExact(ref state, 2))
				{
					Operand first = state.ᜨ()[state.ᜫ() - 1];
					first.ᜁ(this.ComputeCovariance(ref state, first, state.ᜨ()[state.ᜫ()]));
				}
				state.ᜆ(this.ᜍ() - 1);
			}
		}

		/// <summary>
		/// Makes two passes over paired cells. The first pass sums the values to get both means;
		/// the second sums the products of each pair's deviations from those means. Errors are
		/// written into first, and 0.0 is returned.
		/// </summary>
		private double ComputeCovariance(ref CalculationEngine.EvalState state, Operand first, Operand second)
		{
			// The row and column counts start at 1 and are passed by ref to ᜀ, and whatever they
			// hold afterward bounds both loops.
			int firstRows = 1;
			int firstColumns = 1;
			first.ᜀ(ref firstRows, ref firstColumns);
			int secondRows = 1;
			int secondColumns = 1;
			second.ᜀ(ref secondRows, ref secondColumns);
			// Only the total cell count has to match, not the shape. A 2 by 3 range against a 3 by
			// 2 range passes, while 2 by 3 against 4 by 2 goes to the NA error at the end.
			if (firstRows * firstColumns == secondRows * secondColumns)
			{
				state.fro();
				Operand x = state.ᜨ()[state.ᜫ() - 1];
				Operand y = state.ᜍ();
				bool sameShape = firstRows == secondRows && firstColumns == secondColumns;
				double sumX = 0.0;
				double sumY = 0.0;
				int count = 0;
				// The loops walk the first operand column by column, rows innermost.
				for (int column = 0; column < firstColumns; column++)
				{
					for (int row = 0; row < firstRows; row++)
					{
						first.ᜀ(ref state, row, column, x);
						if (sameShape)
						{
							second.ᜀ(ref state, row, column, y);
						}
						else
						{
							// Mismatched shapes are paired by flattening the first operand's
							// position row by row and unflattening it with the second's width.
							// With a 2 by 3 first and a 3 by 2 second, row 1 column 2 gives
							// position 5, which is read from the second at row 2, column 1.
							int position = row * firstColumns + column;
							second.ᜀ(ref state, position / secondColumns, position % secondColumns, y);
						}
						// A pair counts only when ᜪ() holds for both cells, so a cell dropped on
						// one side also drops its partner, and both means cover the same pairs.
						if (x.ᜪ() && y.ᜪ())
						{
							count++;
							sumX += x.ᜰ();
							sumY += y.ᜰ();
						}
					}
				}
				// With no pairs, count is 0 and these divisions give NaN. The count check below
				// sends that case to Div0, so the NaN never becomes the returned value.
				double meanX = sumX / (double)count;
				double meanY = sumY / (double)count;
				double sumProducts = 0.0;
				// The second pass reads the cells in the same order and with the same pairing and
				// ᜪ() filter, so the pairs summed here are chosen by the same rules as those
				// counted above.
				for (int column = 0; column < firstColumns; column++)
				{
					for (int row = 0; row < firstRows; row++)
					{
						first.ᜀ(ref state, row, column, x);
						if (sameShape)
						{
							second.ᜀ(ref state, row, column, y);
						}
						else
						{
							int position = row * firstColumns + column;
							second.ᜀ(ref state, position / secondColumns, position % secondColumns, y);
						}
						if (x.ᜪ() && y.ᜪ())
						{
							double deltaX = x.ᜰ() - meanX;
							double deltaY = y.ᜰ() - meanY;
							sumProducts += deltaX * deltaY;
						}
					}
				}
				// state.frk() runs after both passes and before any result or error is set.
				state.frk();
				// Example with pairs (1,2), (2,4) and (3,6): the means are 2 and 4, and the
				// products are 2 + 0 + 2 = 4. Mode 38 gives 4 / 2 = 2, and mode 37 gives 4 / 3 ≈
				// 1.333. A single pair passes only under mode 37 and yields 0, since both of its
				// deviations are 0.
				if (count > ((this.covarianceMode == 37) ? 0 : 1))
				{
					double covariance;
					switch (this.covarianceMode)
					{
					case 38:
						covariance = sumProducts / (double)(count - 1);
						break;
					case 37:
						covariance = sumProducts / (double)count;
						break;
					default:
						covariance = 0.0;
						break;
					}
					// Same magnitude tests as ComputeInterval: a non-finite value becomes Num on
					// first, and a subnormal value becomes 0.0.
					double magnitude = Math.Abs(covariance);
					if (magnitude <= 1.7976931348623157E+308)
					{
						if (magnitude >= 2.2250738585072014E-308)
						{
							return covariance;
						}
						return 0.0;
					}
					else
					{
						first.ᜁ(ref state, ValueError.Num);
					}
				}
				else
				{
					// Div0 means too few pairs: none at all for mode 37, or fewer than two for the
					// other modes.
					first.ᜁ(ref state, ValueError.Div0);
				}
				return 0.0;
			}
			// Cell counts differ, so neither pass runs and the NA error goes onto first.
			first.ᜁ(ref state, ValueError.NA);
			return 0.0;
		}
	}

	/// <summary>
	/// Three-argument evaluator whose entry points all feed two doubles and a bool to
	/// NumericOperations.ᜀ.
	/// </summary>
	internal sealed class ExponDistFunction : ArgumentEvaluator
	{
		internal ExponDistFunction(CalculationEngine engine, Criteria.CriteriaOperator kind, Expression[] arguments, Expression parent) : base(engine, kind, FunctionFlags.ᜈ | FunctionFlags.ᜏ, arguments, parent)
		{
		}

		internal override bool IsArrayFunction()
		{
			return true;
		}

		/// <summary>
		/// Unlike the confidence evaluators, this Evaluate checks the count itself and puts fqu()
		/// into target on failure.
		/// </summary>
		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand target)
		{
			if (this.CheckCountExact(ref state, 3))
			{
				target.ᜁ(NumericOperations.ᜀ(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[0]), BondFunctions.EvaluateDouble(ref state, this.epd[1]), BondFunctions.EvaluateBool(ref state, this.epd[2])));
				return;
			}
			target.ᜃ(state.fqu());
		}

		/// <summary>
		/// Same slot-by-slot preparation as the confidence evaluators, with a ᜂ-flagged argument
		/// routing the result through ᜃ at baseIndex + 1.
		/// </summary>
		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand target)
		{
			if (this.ᜐ() || state.fqv())
			{
				if (this.CheckCountExact(ref state, 3))
				{
					bool savedMode = state.ᝁ();
					int baseIndex = state.ᜫ();
					bool hasArrayArgument = false;
					for (int i = 0; i < this.ᜍ(); i++)
					{
						state.ᝀ();
						Operand operand = state.ᜍ();
						Expression argument = this.epd[i];
						if (argument.emx())
						{
							argument.PrepareOperand(ref state, operand);
						}
						else
						{
							argument.Evaluate(ref state, operand);
						}
						if (this.IsArgumentLazy(i) && this.ᜂ(ref state, argument, operand))
						{
							hasArrayArgument = true;
						}
					}
					if (state.frb())
					{
						if (hasArrayArgument)
						{
							this.ᜃ(ref state, baseIndex + 1);
							target.ᜀ(ref state, state.ᜨ()[baseIndex + 1], false);
						}
						else
						{
							this.Evaluate(ref state, target);
						}
					}
					else
					{
						target.ᜃ(state.fqu());
					}
					state.ᜆ(state.ᜫ() - baseIndex);
					state.RestoreArrayMode(savedMode);
					return;
				}
				target.ᜁ(ref state, state.fqu());
				return;
			}
			else
			{
				this.Evaluate(ref state, target);
			}
		}

		internal override bool IsArgumentLazy(int argumentIndex)
		{
			return true;
		}

		/// <summary>
		/// Slot index + 2 is read with EvaluateCriteriaBool, matching the bool that EvaluateBool
		/// gives the other entry points. A wrong count writes fqu() into result.
		/// </summary>
		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			if (this.CheckCountExact(ref state, 3))
			{
				result.ᜁ(NumericOperations.ᜀ(ref state, BondFunctions.EvaluateCriteriaDouble(ref state, state.ᜨ()[index]), BondFunctions.EvaluateCriteriaDouble(ref state, state.ᜨ()[index + 1]), BondFunctions.EvaluateCriteriaBool(ref state, state.ᜨ()[index + 2])));
				return;
			}
			result.ᜃ(state.fqu());
		}

		/// <summary>
		/// On a wrong count the sink goes to state.ᜃ, and the arguments are never evaluated.
		/// </summary>
		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			if (this.CheckCountExact(ref state, 3))
			{
				sink.ᜀ(ref state, NumericOperations.ᜀ(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[0]), BondFunctions.EvaluateDouble(ref state, this.epd[1]), BondFunctions.EvaluateBool(ref state, this.epd[2])));
				return;
			}
			state.ᜃ(ref sink);
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			// Like the other entry points, this one checks the count before evaluating the
			// three arguments.
			if (this.CheckCountExact(ref state, 3))
			{
				return NumericOperations.ᜀ(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[0]), BondFunctions.EvaluateDouble(ref state, this.epd[1]), BondFunctions.EvaluateBool(ref state, this.epd[2]));
			}
			return 0.0;
		}
	}

	/// <summary>
	/// Three-argument evaluator that converts its second and third arguments to ints before
	/// ComputeValue, so fractional degree counts never reach the math.
	/// </summary>
	internal sealed class FDistRtFunction : ArgumentEvaluator
	{
		internal FDistRtFunction(CalculationEngine engine, Criteria.CriteriaOperator kind, Expression[] arguments, Expression parent) : base(engine, kind, FunctionFlags.ᜈ | FunctionFlags.ᜏ, arguments, parent)
		{
		}

		internal override bool IsArrayFunction()
		{
			return true;
		}

		/// <summary>
		/// A wrong count puts fqu() into target. Otherwise the value, or 0.0 with a Num error on
		/// the state, is stored.
		/// </summary>
		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand target)
		{
			if (this.CheckCountExact(ref state, 3))
			{
				target.ᜁ(this.ComputeValue(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[0]), BondFunctions.EvaluateInt(ref state, this.epd[1]), BondFunctions.EvaluateInt(ref state, this.epd[2])));
				return;
			}
			target.ᜃ(state.fqu());
		}

		/// <summary>
		/// Same preparation pattern as the other evaluators: per-argument slots, then either ᜃ at
		/// baseIndex + 1, Evaluate, or fqu().
		/// </summary>
		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand target)
		{
			if (this.ᜐ() || state.fqv())
			{
				if (this.CheckCountExact(ref state, 3))
				{
					bool savedMode = state.ᝁ();
					int baseIndex = state.ᜫ();
					bool hasArrayArgument = false;
					for (int i = 0; i < this.ᜍ(); i++)
					{
						state.ᝀ();
						Operand operand = state.ᜍ();
						Expression argument = this.epd[i];
						if (argument.emx())
						{
							argument.PrepareOperand(ref state, operand);
						}
						else
						{
							argument.Evaluate(ref state, operand);
						}
						if (this.IsArgumentLazy(i) && this.ᜂ(ref state, argument, operand))
						{
							hasArrayArgument = true;
						}
					}
					if (state.frb())
					{
						if (hasArrayArgument)
						{
							this.ᜃ(ref state, baseIndex + 1);
							target.ᜀ(ref state, state.ᜨ()[baseIndex + 1], false);
						}
						else
						{
							this.Evaluate(ref state, target);
						}
					}
					else
					{
						target.ᜃ(state.fqu());
					}
					state.ᜆ(state.ᜫ() - baseIndex);
					state.RestoreArrayMode(savedMode);
					return;
				}
				target.ᜁ(ref state, state.fqu());
				return;
			}
			else
			{
				this.Evaluate(ref state, target);
			}
		}

		internal override bool IsArgumentLazy(int argumentIndex)
		{
			return true;
		}

		/// <summary>
		/// Reads x from slot index and the two degree counts from index + 1 and index + 2 as ints.
		/// </summary>
		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			if (this.CheckCountExact(ref state, 3))
			{
				result.ᜁ(this.ComputeValue(ref state, BondFunctions.EvaluateCriteriaDouble(ref state, state.ᜨ()[index]), BondFunctions.EvaluateCriteriaInt(ref state, state.ᜨ()[index + 1]), BondFunctions.EvaluateCriteriaInt(ref state, state.ᜨ()[index + 2])));
				return;
			}
			result.ᜃ(state.fqu());
		}

		/// <summary>
		/// Sends ComputeValue's double to the sink, or hands the sink to state.ᜃ on a wrong count.
		/// </summary>
		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			if (this.CheckCountExact(ref state, 3))
			{
				sink.ᜀ(ref state, this.ComputeValue(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[0]), BondFunctions.EvaluateInt(ref state, this.epd[1]), BondFunctions.EvaluateInt(ref state, this.epd[2])));
				return;
			}
			state.ᜃ(ref sink);
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			if (this.CheckCountExact(ref state, 3))
			{
				return this.ComputeValue(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[0]), BondFunctions.EvaluateInt(ref state, this.epd[1]), BondFunctions.EvaluateInt(ref state, this.epd[2]));
			}
			return 0.0;
		}

		/// <summary>
		/// Both degree counts must be positive and x must not be negative. An x of 0 is accepted
		/// and makes the first argument below 6 / (6 + 0) = 1 for denominatorDegrees 6.
		/// </summary>
		internal double ComputeValue(ref CalculationEngine.EvalState state, double x, int numeratorDegrees, int denominatorDegrees)
		{
			if (numeratorDegrees > 0 && denominatorDegrees > 0 && x >= 0.0)
			{
				// Example with x = 2, numeratorDegrees 4 and denominatorDegrees 6: the first
				// argument is 6 / (6 + 8) ≈ 0.4286, followed by 3 and 2. The denominator's half
				// comes first here, the reverse of FDistFunction's cumulative branch.
				double value = BetaDistributionMath.ᜄ((double)denominatorDegrees / ((double)denominatorDegrees + (double)numeratorDegrees * x), (double)denominatorDegrees * 0.5, (double)numeratorDegrees * 0.5);
				double magnitude = Math.Abs(value);
				// Non-finite values fall through to the Num error, and subnormal ones return 0.0.
				if (magnitude <= 1.7976931348623157E+308)
				{
					if (magnitude >= 2.2250738585072014E-308)
					{
						return value;
					}
					return 0.0;
				}
			}
			state.ᜀ(ValueError.Num);
			return 0.0;
		}
	}

	/// <summary>
	/// Three-argument evaluator with the same argument types as the previous class, built around a
	/// ComputeValue that takes a probability.
	/// </summary>
	internal sealed class FDistributionInverseFunction : ArgumentEvaluator
	{
		internal FDistributionInverseFunction(CalculationEngine engine, Criteria.CriteriaOperator kind, Expression[] arguments, Expression parent) : base(engine, kind, FunctionFlags.ᜈ | FunctionFlags.ᜏ, arguments, parent)
		{
		}

		internal override bool IsArrayFunction()
		{
			return true;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand target)
		{
			if (this.CheckCountExact(ref state, 3))
			{
				target.ᜁ(this.ComputeValue(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[0]), BondFunctions.EvaluateInt(ref state, this.epd[1]), BondFunctions.EvaluateInt(ref state, this.epd[2])));
				return;
			}
			target.ᜃ(state.fqu());
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand target)
		{
			if (this.ᜐ() || state.fqv())
			{
				if (this.CheckCountExact(ref state, 3))
				{
					bool savedMode = state.ᝁ();
					int baseIndex = state.ᜫ();
					bool hasArrayArgument = false;
					for (int i = 0; i < this.ᜍ(); i++)
					{
						state.ᝀ();
						Operand operand = state.ᜍ();
						Expression argument = this.epd[i];
						if (argument.emx())
						{
							argument.PrepareOperand(ref state, operand);
						}
						else
						{
							argument.Evaluate(ref state, operand);
						}
						if (this.IsArgumentLazy(i) && this.ᜂ(ref state, argument, operand))
						{
							hasArrayArgument = true;
						}
					}
					if (state.frb())
					{
						if (hasArrayArgument)
						{
							this.ᜃ(ref state, baseIndex + 1);
							target.ᜀ(ref state, state.ᜨ()[baseIndex + 1], false);
						}
						else
						{
							this.Evaluate(ref state, target);
						}
					}
					else
					{
						target.ᜃ(state.fqu());
					}
					state.ᜆ(state.ᜫ() - baseIndex);
					state.RestoreArrayMode(savedMode);
					return;
				}
				target.ᜁ(ref state, state.fqu());
				return;
			}
			else
			{
				this.Evaluate(ref state, target);
			}
		}

		internal override bool IsArgumentLazy(int argumentIndex)
		{
			return true;
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			if (this.CheckCountExact(ref state, 3))
			{
				result.ᜁ(this.ComputeValue(ref state, BondFunctions.EvaluateCriteriaDouble(ref state, state.ᜨ()[index]), BondFunctions.EvaluateCriteriaInt(ref state, state.ᜨ()[index + 1]), BondFunctions.EvaluateCriteriaInt(ref state, state.ᜨ()[index + 2])));
				return;
			}
			result.ᜃ(state.fqu());
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			if (this.CheckCountExact(ref state, 3))
			{
				sink.ᜀ(ref state, this.ComputeValue(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[0]), BondFunctions.EvaluateInt(ref state, this.epd[1]), BondFunctions.EvaluateInt(ref state, this.epd[2])));
				return;
			}
			state.ᜃ(ref sink);
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			if (this.CheckCountExact(ref state, 3))
			{
				return this.ComputeValue(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[0]), BondFunctions.EvaluateInt(ref state, this.epd[1]), BondFunctions.EvaluateInt(ref state, this.epd[2]));
			}
			return 0.0;
		}

		/// <summary>
		/// The probability may be anything from 0 to 1 inclusive, and both degree counts must be
		/// positive. Anything else records Num and returns 0.0.
		/// </summary>
		internal double ComputeValue(ref CalculationEngine.EvalState state, double probability, int numeratorDegrees, int denominatorDegrees)
		{
			if (numeratorDegrees > 0 && denominatorDegrees > 0 && probability >= 0.0 && probability <= 1.0)
			{
				double value;
				// A probability of exactly 1 bypasses Distributions.ᜂ and yields 0 directly.
				if (probability != 1.0)
				{
					value = Distributions.ᜂ(probability, (double)denominatorDegrees * 0.5, (double)numeratorDegrees * 0.5);
					// Turns the value v from ᜂ into (d2 − d2·v) / (d1·v). With d1 = 4, d2 = 6 and
					// v = 0.5 that is (6 − 3) / 2 = 1.5. A v of 0 would make this infinite or NaN,
					// and the magnitude tests below turn that into Num.
					value = ((double)denominatorDegrees - (double)denominatorDegrees * value) / ((double)numeratorDegrees * value);
				}
				else
				{
					value = 0.0;
				}
				double magnitude = Math.Abs(value);
				if (magnitude <= 1.7976931348623157E+308)
				{
					if (magnitude >= 2.2250738585072014E-308)
					{
						return value;
					}
					return 0.0;
				}
			}
			state.ᜀ(ValueError.Num);
			return 0.0;
		}
	}

	/// <summary>
	/// Four-argument evaluator: a double x, two int degree counts and a bool that chooses between
	/// the two branches of ComputeValue.
	/// </summary>
	internal sealed class FDistFunction : ArgumentEvaluator
	{
		internal FDistFunction(CalculationEngine engine, Criteria.CriteriaOperator kind, Expression[] arguments, Expression parent) : base(engine, kind, FunctionFlags.ᜈ | FunctionFlags.ᜏ, arguments, parent)
		{
		}

		internal override bool IsArrayFunction()
		{
			return true;
		}

		/// <summary>
		/// All four arguments are converted left to right before ComputeValue runs, and a wrong
		/// count puts fqu() into target.
		/// </summary>
		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand target)
		{
			if (this.CheckCountExact(ref state, 4))
			{
				target.ᜁ(this.ComputeValue(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[0]), BondFunctions.EvaluateInt(ref state, this.epd[1]), BondFunctions.EvaluateInt(ref state, this.epd[2]), BondFunctions.EvaluateBool(ref state, this.epd[3])));
				return;
			}
			target.ᜃ(state.fqu());
		}

		/// <summary>
		/// Same preparation pattern, with the count fixed at 4 instead of 3.
		/// </summary>
		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand target)
		{
			if (this.ᜐ() || state.fqv())
			{
				if (this.CheckCountExact(ref state, 4))
				{
					bool savedMode = state.ᝁ();
					int baseIndex = state.ᜫ();
					bool hasArrayArgument = false;
					for (int i = 0; i < this.ᜍ(); i++)
					{
						state.ᝀ();
						Operand operand = state.ᜍ();
						Expression argument = this.epd[i];
						if (argument.emx())
						{
							argument.PrepareOperand(ref state, operand);
						}
						else
						{
							argument.Evaluate(ref state, operand);
						}
						if (this.IsArgumentLazy(i) && this.ᜂ(ref state, argument, operand))
						{
							hasArrayArgument = true;
						}
					}
					if (state.frb())
					{
						if (hasArrayArgument)
						{
							this.ᜃ(ref state, baseIndex + 1);
							target.ᜀ(ref state, state.ᜨ()[baseIndex + 1], false);
						}
						else
						{
							this.Evaluate(ref state, target);
						}
					}
					else
					{
						target.ᜃ(state.fqu());
					}
					state.ᜆ(state.ᜫ() - baseIndex);
					state.RestoreArrayMode(savedMode);
					return;
				}
				target.ᜁ(ref state, state.fqu());
				return;
			}
			else
			{
				this.Evaluate(ref state, target);
			}
		}

		internal override bool IsArgumentLazy(int argumentIndex)
		{
			return true;
		}

		/// <summary>
		/// Reads four consecutive slots starting at index, the last one as a bool.
		/// </summary>
		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			if (this.CheckCountExact(ref state, 4))
			{
				result.ᜁ(this.ComputeValue(ref state, BondFunctions.EvaluateCriteriaDouble(ref state, state.ᜨ()[index]), BondFunctions.EvaluateCriteriaInt(ref state, state.ᜨ()[index + 1]), BondFunctions.EvaluateCriteriaInt(ref state, state.ᜨ()[index + 2]), BondFunctions.EvaluateCriteriaBool(ref state, state.ᜨ()[index + 3])));
				return;
			}
			result.ᜃ(state.fqu());
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			if (this.CheckCountExact(ref state, 4))
			{
				sink.ᜀ(ref state, this.ComputeValue(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[0]), BondFunctions.EvaluateInt(ref state, this.epd[1]), BondFunctions.EvaluateInt(ref state, this.epd[2]), BondFunctions.EvaluateBool(ref state, this.epd[3])));
				return;
			}
			state.ᜃ(ref sink);
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			if (this.CheckCountExact(ref state, 4))
			{
				return this.ComputeValue(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[0]), BondFunctions.EvaluateInt(ref state, this.epd[1]), BondFunctions.EvaluateInt(ref state, this.epd[2]), BondFunctions.EvaluateBool(ref state, this.epd[3]));
			}
			return 0.0;
		}

		/// <summary>
		/// Shares the input rules of the right-tail class: positive degree counts and a
		/// non-negative x.
		/// </summary>
		internal double ComputeValue(ref CalculationEngine.EvalState state, double x, int numeratorDegrees, int denominatorDegrees, bool cumulative)
		{
			if (numeratorDegrees > 0 && denominatorDegrees > 0 && x >= 0.0)
			{
				// An x of 0 returns 0 for both branches before either beta routine is called.
				if (x == 0.0)
				{
					return 0.0;
				}
				if (cumulative)
				{
					// Example with x = 2, numeratorDegrees 4 and denominatorDegrees 6: the first
					// argument is 8 / 14 ≈ 0.5714, followed by 2 and 3.
					double value = BetaDistributionMath.ᜄ((double)numeratorDegrees * x / ((double)denominatorDegrees + (double)numeratorDegrees * x), (double)numeratorDegrees * 0.5, (double)denominatorDegrees * 0.5);
					double magnitude = Math.Abs(value);
					if (magnitude <= 1.7976931348623157E+308)
					{
						if (magnitude >= 2.2250738585072014E-308)
						{
							return value;
						}
						return 0.0;
					}
				}
				else
				{
					// This branch hands x and both degree counts straight to
					// BetaDistributionMath.ᜀ, without the ratio transform above. Its result faces
					// the same magnitude tests.
					double density = BetaDistributionMath.ᜀ(x, numeratorDegrees, (double)denominatorDegrees);
					double densityMagnitude = Math.Abs(density);
					if (densityMagnitude <= 1.7976931348623157E+308)
					{
						if (densityMagnitude >= 2.2250738585072014E-308)
						{
							return density;
						}
						return 0.0;
					}
				}
			}
			// Reached on rejected inputs and on non-finite results from either branch.
			state.ᜀ(ValueError.Num);
			return 0.0;
		}
	}

	internal sealed partial class FInvFunction : ArgumentEvaluator
	{
		internal FInvFunction(CalculationEngine engine, Criteria.CriteriaOperator kind, Expression[] arguments, Expression parent) : base(engine, kind, FunctionFlags.ᜈ | FunctionFlags.ᜏ, arguments, parent)
		{
		}

		/// <summary>
		/// Converts the arguments to a double and two ints and passes them to this.ᜀ. A wrong count
		/// puts fqu() into target.
		/// </summary>
		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand target)
		{
			if (this.CheckCountExact(ref state, 3))
			{
				target.ᜁ(this.ᜀ(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[0]), BondFunctions.EvaluateInt(ref state, this.epd[1]), BondFunctions.EvaluateInt(ref state, this.epd[2])));
				return;
			}
			target.ᜃ(state.fqu());
		}

		/// <summary>
		/// Same preparation pattern as the other three-argument evaluators, ending in ᜃ at
		/// baseIndex + 1, Evaluate, or fqu().
		/// </summary>
		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand target)
		{
			if (this.ᜐ() || state.fqv())
			{
				if (this.CheckCountExact(ref state, 3))
				{
					bool savedMode = state.ᝁ();
					int baseIndex = state.ᜫ();
					bool hasArrayArgument = false;
					for (int i = 0; i < this.ᜍ(); i++)
					{
						state.ᝀ();
						Operand operand = state.ᜍ();
						Expression argument = this.epd[i];
						if (argument.emx())
						{
							argument.PrepareOperand(ref state, operand);
						}
						else
						{
							argument.Evaluate(ref state, operand);
						}
						if (this.IsArgumentLazy(i) && this.ᜂ(ref state, argument, operand))
						{
							hasArrayArgument = true;
						}
					}
					if (state.frb())
					{
						if (hasArrayArgument)
						{
							this.ᜃ(ref state, baseIndex + 1);
							target.ᜀ(ref state, state.ᜨ()[baseIndex + 1], false);
						}
						else
						{
							this.Evaluate(ref state, target);
						}
					}
					else
					{
						target.ᜃ(state.fqu());
					}
					state.ᜆ(state.ᜫ() - baseIndex);
					state.RestoreArrayMode(savedMode);
					return;
				}
				target.ᜁ(ref state, state.fqu());
				return;
			}
			else
			{
				this.Evaluate(ref state, target);
			}
		}

		/// <summary>
		/// Every index counts as lazy, so ᜂ alone decides whether an argument switches
		/// PrepareOperand to the ᜃ path.
		/// </summary>
		internal override bool IsArgumentLazy(int argumentIndex)
		{
			return true;
		}

		/// <summary>
		/// Uses the same slot layout as FDistributionInverseFunction: a double at index and ints at
		/// index + 1 and index + 2. A wrong count writes fqu() into result.
		/// </summary>
		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			if (this.CheckCountExact(ref state, 3))
			{
				result.ᜁ(this.ᜀ(ref state, BondFunctions.EvaluateCriteriaDouble(ref state, state.ᜨ()[index]), BondFunctions.EvaluateCriteriaInt(ref state, state.ᜨ()[index + 1]), BondFunctions.EvaluateCriteriaInt(ref state, state.ᜨ()[index + 2])));
				return;
			}
			result.ᜃ(state.fqu());
		}
	}
}
