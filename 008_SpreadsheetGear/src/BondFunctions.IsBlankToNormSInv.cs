/*
 * Formula nodes for a calculation engine: tests on a value's kind or error, text trimming,
 * lower-casing and length, logarithms, a vector lookup, and normal-distribution calculations. Most
 * classes expose the same entry points: Evaluate into an Operand, EvaluateAt reading
 * already-stacked frames starting at an index, EvaluateAsRecord into a value sink,
 * EvaluateAsDoubleValue, and ApplyRangeResult pushing onto state.RangeState. Where a class has a
 * static Compute helper, all of its entry points route through it, so arguments are checked and
 * results filtered in one place. Invalid arguments record ValueError.Num on the shared EvalState
 * and return 0. Results that are infinite or NaN become errors, and results below the smallest
 * normal double become 0.
 */
using System;
using SpreadsheetGear;

internal partial class BondFunctions
{
	internal sealed partial class ErrorCriterionFunction : UnaryFunction
	{
		/// <summary>
		/// One class serves several test functions: the code given here is stored as a short and
		/// later selects the test inside MatchesCriterion.
		/// </summary>
		internal ErrorCriterionFunction(Criteria.CriteriaOperator calculate, Expression operand, int functionCode) : base(calculate, FunctionFlags.AnyValue | FunctionFlags.Deferred, operand)
		{
			code = (short)functionCode;
		}

		/// <summary>
		/// Reports the same code the constructor received, so each instance identifies as the test
		/// it was built for.
		/// </summary>
		internal override int FunctionId
		{
			get { return code; }
		}

		/// <summary>
		/// If the state already carries an error, that error becomes the result and no test runs.
		/// Otherwise gmn's kind and error are read and reduced to a boolean.
		/// </summary>
		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			if (state.HasNoError())
			{
				ValueError error;
				RangeState kind = gmn.EvaluateKind(ref state, out error, false);
				result.SetValue(MatchesCriterion(kind, error));
				return;
			}

			result.SetValue(state.GetError());
		}

		/// <summary>
		/// Builds the operand in place. gmn is evaluated into result, an error left on the state is
		/// copied into result, and the method then takes the array path or the single-value path.
		/// </summary>
		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand result)
		{
			if (state.HasNoError())
			{
				gmn.Evaluate(ref state, result);
				if (state.HasError())
				{
					result.SetValue(state.GetError());
				}

				// When the operand needs element-by-element handling, ApplyArrayFunction takes
				// over and the single-value test below is skipped.
				if (NeedsArrayEvaluation(ref state, gmn, result, 0))
				{
					ApplyArrayFunction(ref state, result);
					return;
				}

				// The same object is passed as both operand and result. EvaluateOperandInto reads
				// the kind before it writes, so overwriting the operand is harmless.
				EvaluateOperandInto(ref state, result, result);
				return;
			}

			result.SetValue(state.GetError());
		}

		/// <summary>
		/// Reads the operand's kind and error before popping it off the stack. Popping first would
		/// lose the value being tested.
		/// </summary>
		internal override void EvaluateOperandInto(ref CalculationEngine.EvalState state, Operand operand, NumericResult result)
		{
			ValueError error;
			RangeState kind = operand.GetKind(ref state, out error, false);
			state.PopOperand();
			result.SetValue(MatchesCriterion(kind, error));
		}

		/// <summary>
		/// Passes the boolean from EvaluateAsLogical to the sink, together with the state's Book.
		/// </summary>
		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			sink.SetDirtyFlag(state.Book, EvaluateAsLogical(ref state));
		}

		/// <summary>
		/// Returns false without evaluating gmn when the state already has an error, so an earlier
		/// failure reads as a failed test.
		/// </summary>
		internal override bool EvaluateAsLogical(ref CalculationEngine.EvalState state)
		{
			if (state.HasNoError())
			{
				ValueError error;
				RangeState kind = gmn.EvaluateKind(ref state, out error, false);
				return MatchesCriterion(kind, error);
			}

			return false;
		}

		/// <summary>
		/// Numeric form of the test: true becomes 1 and false becomes 0.
		/// </summary>
		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			if (!EvaluateAsLogical(ref state))
			{
				return 0d;
			}

			return 1d;
		}

		/// <summary>
		/// Pushes 1 when the test passes. When it fails, nothing is pushed onto RangeState.
		/// </summary>
		internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
		{
			if (EvaluateAsLogical(ref state))
			{
				state.RangeState.Push(1d);
			}
		}

		internal override void Attach(CalculationEngine engine)
		{
			RegisterChildren(engine, FunctionFlags.AnyValue | FunctionFlags.Deferred, gmn);
		}

		/// <summary>
		/// Maps code to a test. 3 checks for kind ᜄ, and 126 narrows that by also requiring the
		/// error not to be NA. 2 looks only at the error. 190 is the exact negation of the default
		/// case, which checks for kind ᜂ. Any code not listed falls to that default.
		/// </summary>
		private bool MatchesCriterion(RangeState kind, ValueError error)
		{
			switch (code)
			{
				case 129: return kind == RangeState.Empty2;
				case 126: return kind == RangeState.ᜄ && error != ValueError.NA;
				case 3: return kind == RangeState.ᜄ;
				case 198: return kind == RangeState.ᜁ;
				case 2: return error == ValueError.NA;
				case 190: return kind != RangeState.ᜂ;
				case 128: return kind == RangeState.Number2;
				default: return kind == RangeState.ᜂ;
			}
		}
	}

	/// <summary>
	/// Takes the text of the first argument and keeps only a given number of characters from one
	/// end. The optional second argument sets that count, which defaults to 1.
	/// </summary>
	internal sealed class ArrayArgumentFunction : ExpressionBase
	{
		/// <summary>
		/// Chooses which end is kept: true keeps the leftmost characters, false keeps the
		/// rightmost.
		/// </summary>
		private readonly bool isAlternate;

		internal ArrayArgumentFunction(Criteria.CriteriaOperator calculate, Expression[] operands, int functionCode) : base(calculate, FunctionFlags.ArrayArgs | FunctionFlags.Deferred, operands, functionCode)
		{
			// Only codes 115 and 208 set the left-keeping mode. Every other code keeps characters
			// from the right.
			isAlternate = functionCode == 115 || functionCode == 208;
		}

		/// <summary>
		/// Fills result.Text through ApplyReferenceResult, then marks the result as text so callers
		/// read it as a string rather than a number.
		/// </summary>
		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			ApplyReferenceResult(ref state, ref result.Text);
			result.MarkText();
		}

		/// <summary>
		/// Reads the already-evaluated arguments from the frame stack: the text sits at index and
		/// the optional count at index + 1.
		/// </summary>
		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			Operand operand = state.GetFrames()[index];
			operand.Resolve(ref state);
			// Copies the text only when operand and result are different objects. When they are
			// the same, the text is already in place.
			if (!object.ReferenceEquals(operand, result))
			{
				result.SetText(ref operand.Text);
			}

			// The count is read as an integer between 0 and int.MaxValue. It is 1 when ᜍ() does
			// not return 2.
			int count = ᜍ() == 2 ? state.GetFrames()[index + 1].ReadIntInRange(ref state, 0, int.MaxValue) : 1;

			TrimArguments(ref result.Text, count);
		}

		/// <summary>
		/// Uses a temporary frame as scratch space. The frame is filled, its text is stored into
		/// the sink, and it is popped only after StoreText has read it.
		/// </summary>
		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			state.PushFrame();
			Operand frame = state.GetCurrentFrame();
			ApplyReferenceResult(ref state, ref frame.Text);
			state.StoreText(ref sink, ref frame.Text);
			state.PopFrame();
		}

		/// <summary>
		/// Shared by Evaluate and EvaluateAsRecord. It writes gmk[0]'s text into the buffer and
		/// then trims it to the count taken from gmk[1].
		/// </summary>
		internal override void ApplyReferenceResult(ref CalculationEngine.EvalState state, ref CharBuffer buffer)
		{
			gmk[0].EvaluateReference(ref state, ref buffer);
			int count = ᜍ() == 2 ? gmk[1].GetIntRange(ref state, 0, int.MaxValue) : 1;

			TrimArguments(ref buffer, count);
		}

		internal override void Attach(CalculationEngine engine)
			=> ᜀ(engine, FunctionFlags.ArrayArgs | FunctionFlags.Deferred, gmk);

		/// <summary>
		/// Leaves the buffer unchanged when count is at least its length. Example: "abcdef" with
		/// count 2 becomes "ab" in left mode and "ef" otherwise; count 6 or more keeps all six
		/// characters.
		/// </summary>
		private void TrimArguments(ref CharBuffer buffer, int count)
		{
			if (count < buffer.Length())
			{
				if (isAlternate)
				{
					buffer.KeepLeft(count);
					return;
				}

				buffer.KeepRight(count);
			}
		}
	}

	/// <summary>
	/// Produces the character length of gmn's text as a number. Every entry point converts the
	/// operand to text first and then counts its characters.
	/// </summary>
	internal sealed class TypeCodeFunction : UnaryFunction
	{
		/// <summary>
		/// Set once from the constructor's functionCode and returned as FunctionId.
		/// </summary>
		private short code;

		internal TypeCodeFunction(Criteria.CriteriaOperator calculate, Expression operand, int functionCode) : base(calculate, FunctionFlags.ValueOnly | FunctionFlags.Deferred, operand)
		{
			code = (short)functionCode;
		}

		internal override int FunctionId
		{
			get { return code; }
		}

		/// <summary>
		/// Writes the text into result.Text, then replaces the result with that text's length.
		/// </summary>
		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			gmn.EvaluateReference(ref state, ref result.Text);
			result.SetNumber(result.Text.Length());
		}

		internal override void EvaluateOperandInto(ref CalculationEngine.EvalState state, Operand operand, NumericResult result)
		{
			operand.Resolve(ref state);
			result.SetNumber(operand.Text.Length());
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			sink.SetNumber(ref state, EvaluateAsDoubleValue(ref state));
		}

		/// <summary>
		/// Evaluates into a temporary frame so that no caller operand is overwritten, then returns
		/// the frame text's length.
		/// </summary>
		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			state.PushFrame();
			Operand frame = state.GetCurrentFrame();
			gmn.EvaluateReference(ref state, ref frame.Text);
			state.PopFrame();

			return frame.Text.Length();
		}
	}

	/// <summary>
	/// Passes a single numeric argument through state.SafeLn on every path. It reports function id
	/// 22.
	/// </summary>
	internal sealed class RoundedValueFunction : UnaryFunction
	{
		internal RoundedValueFunction(Criteria.CriteriaOperator calculate, Expression operand) : base(calculate, FunctionFlags.ValueOnly | FunctionFlags.Deferred, operand)
		{
		}

		internal override int FunctionId
		{
			get { return 22; }
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			result.SetNumber(state.SafeLn(gmn.GetDouble(ref state)));
		}

		internal override void EvaluateOperandInto(ref CalculationEngine.EvalState state, Operand operand, NumericResult result)
		{
			result.SetNumber(state.SafeLn(operand.ReadNumber(ref state)));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			sink.SetNumber(ref state, state.SafeLn(gmn.GetDouble(ref state)));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			return state.SafeLn(gmn.GetDouble(ref state));
		}

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
		{
			state.RangeState.Push(state.SafeLn(gmn.GetDouble(ref state)));
		}
	}

	/// <summary>
	/// Takes one or two numeric arguments. With one, gmk[0] goes through state.SafeLog10; with two,
	/// gmk[0] and gmk[1] go through state.SafeLog. It registers with code 109.
	/// </summary>
	internal sealed class OperandSelectFunction : ExpressionBase
	{
		internal OperandSelectFunction(Criteria.CriteriaOperator calculate, Expression[] operands) : base(calculate, FunctionFlags.ValueOnly | FunctionFlags.Deferred, operands, 109)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			result.SetNumber(ᜍ() == 1 ? state.SafeLog10(gmk[0].GetDouble(ref state)) : state.SafeLog(gmk[0].GetDouble(ref state), gmk[1].GetDouble(ref state)));
		}

		/// <summary>
		/// The frame at index holds the first argument, and the frame at index + 1 holds the second
		/// when there are two.
		/// </summary>
		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			result.SetNumber(ᜍ() == 1 ? state.SafeLog10(state.GetFrames()[index].ReadNumber(ref state)) : state.SafeLog(state.GetFrames()[index].ReadNumber(ref state), state.GetFrames()[index + 1].ReadNumber(ref state)));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			sink.SetNumber(ref state, ᜍ() == 1 ? state.SafeLog10(gmk[0].GetDouble(ref state)) : state.SafeLog(gmk[0].GetDouble(ref state), gmk[1].GetDouble(ref state)));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			// The same one- or two-argument choice, written as an early return.
			if (ᜍ() != 1)
			{
				return state.SafeLog(gmk[0].GetDouble(ref state), gmk[1].GetDouble(ref state));
			}

			return state.SafeLog10(gmk[0].GetDouble(ref state));
		}

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
		{
			state.RangeState.Push(ᜍ() == 1 ? state.SafeLog10(gmk[0].GetDouble(ref state)) : state.SafeLog(gmk[0].GetDouble(ref state), gmk[1].GetDouble(ref state)));
		}
	}

	/// <summary>
	/// Passes a single numeric argument through state.SafeLog10 on every path. It reports function
	/// id 23.
	/// </summary>
	internal sealed class UnaryOperationFunction : UnaryFunction
	{
		internal UnaryOperationFunction(Criteria.CriteriaOperator calculate, Expression operand) : base(calculate, FunctionFlags.ValueOnly | FunctionFlags.Deferred, operand)
		{
		}

		internal override int FunctionId
		{
			get { return 23; }
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			result.SetNumber(state.SafeLog10(Operand.GetDouble(ref state)));
		}

		internal override void EvaluateOperandInto(ref CalculationEngine.EvalState state, Operand operand, NumericResult result)
		{
			result.SetNumber(state.SafeLog10(operand.ReadNumber(ref state)));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			sink.SetNumber(ref state, state.SafeLog10(Operand.GetDouble(ref state)));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			return state.SafeLog10(Operand.GetDouble(ref state));
		}

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
		{
			state.RangeState.Push(state.SafeLog10(Operand.GetDouble(ref state)));
		}
	}

	/// <summary>
	/// Three numeric arguments (probability, mean, deviation) are fed to ComputeExponential from
	/// every entry point.
	/// </summary>
	internal sealed class ExponentialFunction : TernaryFunction
	{
		internal ExponentialFunction(Criteria.CriteriaOperator calculate, Expression operand1, Expression operand2, Expression operand3) : base(calculate, FunctionFlags.ValueOnly | FunctionFlags.Deferred, operand1, operand2, operand3)
		{
		}

		internal override int FunctionId
		{
			get { return 291; }
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			result.SetNumber(ComputeExponential(ref state, gmu.GetDouble(ref state), gmv.GetDouble(ref state), Third.GetDouble(ref state)));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			result.SetNumber(ComputeExponential(ref state, state.GetFrames()[index].ReadNumber(ref state), state.GetFrames()[index + 1].ReadNumber(ref state), state.GetFrames()[index + 2].ReadNumber(ref state)));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			sink.SetNumber(ref state, ComputeExponential(ref state, gmu.GetDouble(ref state), gmv.GetDouble(ref state), Third.GetDouble(ref state)));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			return ComputeExponential(ref state, gmu.GetDouble(ref state), gmv.GetDouble(ref state), Third.GetDouble(ref state));
		}

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
		{
			state.RangeState.Push(ComputeExponential(ref state, gmu.GetDouble(ref state), gmv.GetDouble(ref state), Third.GetDouble(ref state)));
		}

		/// <summary>
		/// Requires the probability to lie strictly between 0 and 1 and the deviation to be
		/// positive. Any other input, including NaN, fails the test and yields a Num error with 0.
		/// </summary>
		internal static double ComputeExponential(ref CalculationEngine.EvalState state, double probability, double mean, double deviation)
		{
			if (probability > 0d && probability < 1d && deviation > 0d)
			{
				// The inverse standard CDF of the probability is scaled by the deviation, shifted
				// by the mean and exponentiated. Example: with mean 0 and deviation 1 the result
				// is exp of InverseStandardCdf(probability).
				double value = Math.Exp(NormalDistributionMath.InverseStandardCdf(probability) * deviation + mean);
				double magnitude = Math.Abs(value);

				// This comparison is false for infinity and for NaN, so either one falls through
				// to the Num error.
				if (magnitude <= double.MaxValue)
				{
					// 2.2250738585072014e-308 is the smallest normal double. Finite results below
					// it in magnitude are returned as 0 rather than as a subnormal.
					if (magnitude >= 2.2250738585072014e-308)
					{
						return value;
					}

					return 0d;
				}
			}

			state.SetError(ValueError.Num);
			return 0d;
		}
	}

	/// <summary>
	/// Three numeric arguments (x, mean, deviation) are fed to ComputeLogarithmic, which applies
	/// the standard CDF to a standardized log value.
	/// </summary>
	internal sealed class LogarithmicFunction : TernaryFunction
	{
		internal LogarithmicFunction(Criteria.CriteriaOperator calculate, Expression operand1, Expression operand2, Expression operand3) : base(calculate, FunctionFlags.ValueOnly | FunctionFlags.Deferred, operand1, operand2, operand3)
		{
		}

		internal override int FunctionId
		{
			get { return 290; }
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			result.SetNumber(ComputeLogarithmic(ref state, First.GetDouble(ref state), Second.GetDouble(ref state), Third.GetDouble(ref state)));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			result.SetNumber(ComputeLogarithmic(ref state, state.GetFrames()[index].ReadNumber(ref state), state.GetFrames()[index + 1].ReadNumber(ref state), state.GetFrames()[index + 2].ReadNumber(ref state)));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			sink.SetNumber(ref state, ComputeLogarithmic(ref state, First.GetDouble(ref state), Second.GetDouble(ref state), Third.GetDouble(ref state)));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			return ComputeLogarithmic(ref state, First.GetDouble(ref state), Second.GetDouble(ref state), Third.GetDouble(ref state));
		}

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
		{
			state.RangeState.Push(ComputeLogarithmic(ref state, First.GetDouble(ref state), Second.GetDouble(ref state), Third.GetDouble(ref state)));
		}

		/// <summary>
		/// Needs x &gt; 0, because the log of x is taken, and a positive deviation, because the
		/// code divides by it. Otherwise it sets a Num error and returns 0.
		/// </summary>
		internal static double ComputeLogarithmic(ref CalculationEngine.EvalState state, double x, double mean, double deviation)
		{
			if (x > 0d && deviation > 0d)
			{
				// Standardizes ln(x) against mean and deviation. Example: x = 1, mean 0, deviation
				// 2 gives (0 - 0) / 2 = 0, so the result is StandardCdf(0).
				double value = NormalDistributionMath.StandardCdf((Math.Log(x) - mean) / deviation);
				double magnitude = Math.Abs(value);

				if (magnitude <= double.MaxValue)
				{
					if (magnitude >= 2.2250738585072014e-308)
					{
						return value;
					}

					return 0d;
				}
			}

			state.SetError(ValueError.Num);
			return 0d;
		}
	}

	/// <summary>
	/// Looks up a value in one vector and returns the matching element, either from that vector or
	/// from an optional result vector. It registers with code 28.
	/// </summary>
	internal sealed class LookupSelectFunction : ExpressionBase
	{
		internal LookupSelectFunction(Criteria.CriteriaOperator calculate, Expression[] operands) : base(calculate, FunctionFlags.Deferred, operands, 28)
		{
		}

		/// <summary>
		/// The lookup value goes into result, and each later argument gets its own pushed frame.
		/// Frames are pushed in argument order so the pop below can remove them by count.
		/// </summary>
		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			Arguments[0].PushOperand(ref state, result);
			state.PushFrame();
			Operand lookupVector = state.GetCurrentFrame();
			Arguments[1].PushOperand(ref state, lookupVector);
			Operand resultVector = null;

			if (ArgumentCount() == 3)
			{
				state.PushFrame();
				Arguments[2].PushOperand(ref state, resultVector = state.GetCurrentFrame());
			}

			ComputeLookup(ref state, result, lookupVector, resultVector, result);
			// Pops the one or two frames pushed above, which is ArgumentCount() - 1, leaving the
			// caller's stack as it was.
			state.PopFrames(ArgumentCount() - 1);
		}

		/// <summary>
		/// Expects the arguments already stacked: the lookup value at index, the lookup vector at
		/// index + 1 and, with three arguments, the result vector at index + 2.
		/// </summary>
		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			ComputeLookup(ref state, state.GetFrames()[index], state.GetFrames()[index + 1], ArgumentCount() == 3 ? state.GetFrames()[index + 2] : null, result);
		}

		internal override void Attach(CalculationEngine engine)
			=> RegisterChild(engine, FunctionFlags.Deferred, Arguments);

		/// <summary>
		/// Marks only the first argument, the lookup value, as lazy; the vectors are not.
		/// </summary>
		internal override bool IsArgumentLazy(int index)
			=> index == 0;

		/// <summary>
		/// Works out the vector's orientation, finds the position of the lookup value and copies
		/// the matching element into result. If FindLookupIndex returns a negative position, this
		/// method writes nothing to result.
		/// </summary>
		private void ComputeLookup(ref CalculationEngine.EvalState state, Operand lookupValue, Operand lookupVector, Operand resultVector, NumericResult result)
		{
			int rows = 1;
			int columns = 1;
			lookupVector.GetSize(ref rows, ref columns);
			// A single-cell lookup vector that is empty and not an error cannot be searched, so
			// the result is a Value error.
			if (rows == 1 && columns == 1 && lookupVector.IsEmpty() && !lookupVector.IsError())
			{
				result.SetError(ref state, ValueError.Value);
				return;
			}

			// Taller-than-wide and square vectors are searched down rows, and wider ones across
			// columns. Example: 5x1 and 3x3 search rows; 1x5 searches columns.
			bool byRows = rows >= columns;

			int position = state.FindLookupIndex(lookupValue, lookupVector, byRows, 1, 28);
			if (position >= 0)
			{
				// Without a result vector, the answer comes from the far edge of the lookup
				// vector: the last column when searching rows, the last row otherwise. Example: a
				// 4x3 vector with position 2 yields element (2, 2).
				if (resultVector == null)
				{
					if (byRows)
					{
						lookupVector.CopyElementTo(ref state, position, columns - 1, result);
					}
					else
					{
						lookupVector.CopyElementTo(ref state, rows - 1, position, result);
					}

					return;
				}

				// Resets rows and columns to 1 before sizing the result vector, so the earlier
				// dimensions do not leak into GetSize.
				rows = columns = 1;
				resultVector.GetSize(ref rows, ref columns);
				// Orientation here uses a strict comparison, so a square result vector is read
				// along its first row, unlike the lookup vector.
				if (rows > columns)
				{
					// A position past the vector's measured size is still accepted when HasElement
					// reports an element there.
					if (position < rows || resultVector.HasElement(ref state, position, 0))
					{
						resultVector.CopyElementTo(ref state, position, 0, result);
						return;
					}
				}
				else if (position < columns || resultVector.HasElement(ref state, 0, position))
				{
					resultVector.CopyElementTo(ref state, 0, position, result);
					return;
				}

				// Reached when the position falls outside the result vector and no element exists
				// there.
				result.SetError(ref state, ValueError.Value);
			}
		}
	}

	/// <summary>
	/// Converts gmn's text to lower case using the book context, on every path. It registers with
	/// the ArrayArgs flag.
	/// </summary>
	internal sealed class ScaledAssignFunction : UnaryFunction
	{
		internal ScaledAssignFunction(Criteria.CriteriaOperator calculate, Expression operand) : base(calculate, FunctionFlags.ArrayArgs | FunctionFlags.Deferred, operand)
		{
		}

		internal override int FunctionId
		{
			get { return 112; }
		}

		/// <summary>
		/// The text is lower-cased in place in result.Text, and the result is then marked as text.
		/// </summary>
		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			gmn.EvaluateReference(ref state, ref result.Text);
			result.Text.ToLower(state.GetBookContext());
			result.MarkText();
		}

		/// <summary>
		/// Lower-cases the operand's own text first and then copies it into result, skipping the
		/// copy when both are the same object.
		/// </summary>
		internal override void EvaluateOperandInto(ref CalculationEngine.EvalState state, Operand operand, NumericResult result)
		{
			operand.Resolve(ref state);
			operand.Text.ToLower(state.GetBookContext());
			if (!object.ReferenceEquals(operand, result))
			{
				result.SetText(ref operand.Text);
			}
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			state.PushFrame();
			Operand frame = state.GetCurrentFrame();
			gmn.EvaluateReference(ref state, ref frame.Text);
			frame.Text.ToLower(state.GetBookContext());
			state.StoreText(ref sink, ref frame.Text);
			state.PopFrame();
		}

		/// <summary>
		/// The buffer version used by callers that need text. It evaluates into the caller's buffer
		/// and lower-cases it there.
		/// </summary>
		internal override void ApplyReferenceResult(ref CalculationEngine.EvalState state, ref CharBuffer buffer)
		{
			gmn.EvaluateReference(ref state, ref buffer);
			buffer.ToLower(state.GetBookContext());
		}

		internal override void Attach(CalculationEngine engine)
			=> RegisterChild(engine, FunctionFlags.ArrayArgs | FunctionFlags.Deferred, gmn);
	}

	/// <summary>
	/// Reduces its argument to one number. An error passes through unchanged, text becomes zero,
	/// and anything else is read as a number.
	/// </summary>
	internal sealed class ValueOrZeroFunction : UnaryFunction
	{
		internal ValueOrZeroFunction(Criteria.CriteriaOperator calculate, Expression operand) : base(calculate, FunctionFlags.ValueOnly | FunctionFlags.Deferred, operand)
		{
		}

		internal override int FunctionId
		{
			get { return 131; }
		}

		/// <summary>
		/// The argument is pushed into result, and the element at (0, 0) is copied over result, so
		/// a range argument contributes only its top-left value.
		/// </summary>
		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			Argument.PushOperand(ref state, result);
			result.CopyElementTo(ref state, 0, 0, result);

			// If the element is an error it is left in result as is. The text and number
			// conversions run only for non-errors.
			if (!result.IsError())
			{
				if (result.IsText())
				{
					result.SetZero();
					return;
				}

				result.SetNumber(result.ReadNumber(ref state));
			}
		}

		/// <summary>
		/// Resolves the operand to a single value, then writes 0 for text or its numeric reading
		/// for anything else.
		/// </summary>
		internal override void EvaluateOperandInto(ref CalculationEngine.EvalState state, Operand operand, NumericResult result)
		{
			operand.ResolveSingle(ref state);
			result.SetNumber(operand.IsText() ? 0d : operand.ReadNumber(ref state));
		}

		/// <summary>
		/// Like Evaluate, but it first gives array-shaped arguments to ApplyArrayFunction. Only
		/// non-array results go through the top-left reduction.
		/// </summary>
		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand result)
		{
			Argument.Evaluate(ref state, result);

			if (NeedsArrayEvaluation(ref state, Argument, result, 0))
			{
				ApplyArrayFunction(ref state, result);
				return;
			}

			result.CopyElementTo(ref state, 0, 0, result);
			if (!result.IsError())
			{
				if (result.IsText())
				{
					result.SetZero();
					return;
				}

				result.SetNumber(result.ReadNumber(ref state));
			}
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			sink.SetNumber(ref state, EvaluateAsDoubleValue(ref state));
		}
	}

	/// <summary>
	/// Three arguments are fed to ComputeBinomial: two integer counts (failures, successes) and one
	/// probability.
	/// </summary>
	internal sealed class BinomialFunction : TernaryFunction
	{
		internal BinomialFunction(Criteria.CriteriaOperator calculate, Expression operand1, Expression operand2, Expression operand3) : base(calculate, FunctionFlags.ValueOnly | FunctionFlags.Deferred, operand1, operand2, operand3)
		{
		}

		internal override int FunctionId
		{
			get { return 292; }
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			result.SetNumber(ComputeBinomial(ref state, First.GetIntResult(ref state), Second.GetIntResult(ref state), Third.GetDouble(ref state)));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			result.SetNumber(ComputeBinomial(ref state, state.GetFrames()[index].ReadInteger(ref state), state.GetFrames()[index + 1].ReadInteger(ref state), state.GetFrames()[index + 2].ReadNumber(ref state)));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			sink.SetNumber(ref state, ComputeBinomial(ref state, First.GetIntResult(ref state), Second.GetIntResult(ref state), Third.GetDouble(ref state)));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			return ComputeBinomial(ref state, First.GetIntResult(ref state), Second.GetIntResult(ref state), Third.GetDouble(ref state));
		}

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
		{
			state.RangeState.Push(ComputeBinomial(ref state, First.GetIntResult(ref state), Second.GetIntResult(ref state), Third.GetDouble(ref state)));
		}

		/// <summary>
		/// Computes C(failures + successes - 1, successes - 1) * p^successes * (1 - p)^failures.
		/// Example: failures 2, successes 1, p 0.5 gives 2!/0!/2! * 0.5 * 0.25 = 0.125.
		/// </summary>
		internal static double ComputeBinomial(ref CalculationEngine.EvalState state, int failures, int successes, double probability)
		{
			// Needs failures >= 0, successes >= 1, and p in [0, 1). Any other input yields a Num
			// error and 0.
			if (failures >= 0 && successes > 0 && probability >= 0d && probability < 1d)
			{
				double successTerm = DoubleMath.Power(probability, successes);
				double failureProbability = 1d - probability;
				double product = DoubleMath.Power(failureProbability, failures) * successTerm;

				// When the probability product is 0, the result is 0 with no error, before any
				// factorial is computed.
				if (product == 0d)
				{
					return 0d;
				}

				double value, magnitude;

				// Below 171 the factorials fit in a double (171! overflows), so the direct formula
				// is used. Larger counts use the running product.
				if (failures + successes - 1 < 171)
				{
					value = DoubleMath.Factorial(failures + successes - 1) / DoubleMath.Factorial(successes - 1) / DoubleMath.Factorial(failures) * product;
				}
				else
				{
					// Builds the coefficient step by step starting from p^successes. Example:
					// failures 2, successes 1, p 0.5: 0.5 becomes 0.5 * 1/1 * 0.5 = 0.25, then
					// 0.25 * 2/2 * 0.5 = 0.125, matching the factorial form.
					double term = successTerm;
					for (int i = 0; i < failures; i++)
					{
						term *= (double)(i + successes) / (double)(i + 1) * failureProbability;
					}
					value = term;
				}

				// The same filter as the other helpers: infinity or NaN becomes a Num error, and
				// magnitudes below the smallest normal double become 0.
				magnitude = Math.Abs(value);

				if (magnitude <= double.MaxValue)
				{
					if (magnitude >= 2.2250738585072014e-308)
					{
						return value;
					}

					return 0d;
				}
			}

			state.SetError(ValueError.Num);
			return 0d;
		}
	}

	/// <summary>
	/// Four arguments: x, mean, deviation, and a logical that chooses between the cumulative and
	/// density forms in ComputeCumulative.
	/// </summary>
	internal sealed class CumulativeDistributionFunction : FixedArgFunction
	{
		internal CumulativeDistributionFunction(Criteria.CriteriaOperator calculate, Expression operand1, Expression operand2, Expression operand3, Expression operand4) : base(calculate, FunctionFlags.ValueOnly | FunctionFlags.Deferred, operand1, operand2, operand3, operand4)
		{
		}

		internal override int FunctionId
		{
			get { return 293; }
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			result.SetNumber(ComputeCumulative(ref state, First.GetDouble(ref state), Second.GetDouble(ref state), Third.GetDouble(ref state), Fourth.EvaluateAsLogical(ref state)));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			// The logical flag is read from the frame at index + 3 with ReadBoolean, after the
			// three numeric frames.
			result.SetNumber(ComputeCumulative(ref state, state.GetFrames()[index].ReadNumber(ref state), state.GetFrames()[index + 1].ReadNumber(ref state), state.GetFrames()[index + 2].ReadNumber(ref state), state.GetFrames()[index + 3].ReadBoolean(ref state)));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			sink.SetNumber(ref state, ComputeCumulative(ref state, First.GetDouble(ref state), Second.GetDouble(ref state), Third.GetDouble(ref state), Fourth.EvaluateAsLogical(ref state)));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			return ComputeCumulative(ref state, First.GetDouble(ref state), Second.GetDouble(ref state), Third.GetDouble(ref state), Fourth.EvaluateAsLogical(ref state));
		}

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
		{
			state.RangeState.Push(ComputeCumulative(ref state, First.GetDouble(ref state), Second.GetDouble(ref state), Third.GetDouble(ref state), Fourth.EvaluateAsLogical(ref state)));
		}

		/// <summary>
		/// Only the deviation is checked; x and mean may take any value. A deviation of 0 or less,
		/// or NaN, gives a Num error.
		/// </summary>
		internal static double ComputeCumulative(ref CalculationEngine.EvalState state, double x, double mean, double deviation, bool cumulative)
		{
			if (deviation > 0d)
			{
				// True selects NormalCdf and false selects NormalPdf, both with the same x, mean
				// and deviation.
				double value = cumulative ? BondFunctions.NormalCdf(x, mean, deviation) : BondFunctions.NormalPdf(x, mean, deviation);
				double magnitude = Math.Abs(value);

				if (magnitude <= double.MaxValue)
				{
					if (magnitude >= 2.2250738585072014e-308)
					{
						return value;
					}

					return 0d;
				}
			}

			state.SetError(ValueError.Num);
			return 0d;
		}
	}

	/// <summary>
	/// Three numeric arguments (probability, mean, deviation) are fed to ComputeInverse.
	/// </summary>
	internal sealed class InverseDistributionFunction : TernaryFunction
	{
		internal InverseDistributionFunction(Criteria.CriteriaOperator calculate, Expression operand1, Expression operand2, Expression operand3) : base(calculate, FunctionFlags.ValueOnly | FunctionFlags.Deferred, operand1, operand2, operand3)
		{
		}

		internal override int FunctionId
		{
			get { return 295; }
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			result.SetNumber(ComputeInverse(ref state, first.GetDouble(ref state), second.GetDouble(ref state), third.GetDouble(ref state)));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			result.SetNumber(ComputeInverse(ref state, state.GetFrames()[index].ReadNumber(ref state), state.GetFrames()[index + 1].ReadNumber(ref state), state.GetFrames()[index + 2].ReadNumber(ref state)));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			sink.SetNumber(ref state, ComputeInverse(ref state, first.GetDouble(ref state), second.GetDouble(ref state), third.GetDouble(ref state)));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			return ComputeInverse(ref state, first.GetDouble(ref state), second.GetDouble(ref state), third.GetDouble(ref state));
		}

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
		{
			state.RangeState.Push(ComputeInverse(ref state, first.GetDouble(ref state), second.GetDouble(ref state), third.GetDouble(ref state)));
		}

		/// <summary>
		/// Rejects a deviation of 0 or less with a Num error. Otherwise the value from
		/// NormalInverse goes through state.CheckNumber, which decides what reaches the caller.
		/// </summary>
		internal static double ComputeInverse(ref CalculationEngine.EvalState state, double probability, double mean, double deviation)
		{
			if (deviation > 0d)
			{
				return state.CheckNumber(BondFunctions.NormalInverse(probability, mean, deviation));
			}

			state.SetError(ValueError.Num);
			return 0d;
		}
	}

	/// <summary>
	/// Applies BondFunctions.StandardNormalCdf to a single numeric argument. It reports function id
	/// 294.
	/// </summary>
	internal sealed class ReversedTransformFunction : UnaryFunction
	{
		internal ReversedTransformFunction(Criteria.CriteriaOperator calculate, Expression operand) : base(calculate, FunctionFlags.ValueOnly | FunctionFlags.Deferred, operand)
		{
		}

		internal override int FunctionId
		{
			get { return 294; }
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			// SetCheckedNumber receives the state so that it can handle the computed value against
			// it.
			result.SetCheckedNumber(ref state, BondFunctions.StandardNormalCdf(argument.GetDouble(ref state)));
		}

		internal override void EvaluateOperandInto(ref CalculationEngine.EvalState state, Operand operand, NumericResult result)
		{
			result.SetCheckedNumber(ref state, BondFunctions.StandardNormalCdf(operand.ReadNumber(ref state)));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			sink.SetCheckedNumber(ref state, BondFunctions.StandardNormalCdf(argument.GetDouble(ref state)));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			return state.CheckNumber(BondFunctions.StandardNormalCdf(argument.GetDouble(ref state)));
		}

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
		{
			state.RangeState.Push(BondFunctions.StandardNormalCdf(argument.GetDouble(ref state)));
		}
	}

	/// <summary>
	/// Applies BondFunctions.StandardNormalInverse to a single numeric argument. It reports
	/// function id 296.
	/// </summary>
	internal sealed class DirectTransformFunction : UnaryFunction
	{
		internal DirectTransformFunction(Criteria.CriteriaOperator calculate, Expression operand) : base(calculate, FunctionFlags.ValueOnly | FunctionFlags.Deferred, operand)
		{
		}

		internal override int FunctionId
		{
			get { return 296; }
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			// Every path except ApplyRangeResult passes the computed value through a state-aware
			// check before storing it.
			result.SetCheckedNumber(ref state, BondFunctions.StandardNormalInverse(Argument.GetDouble(ref state)));
		}

		internal override void EvaluateOperandInto(ref CalculationEngine.EvalState state, Operand operand, NumericResult result)
		{
			result.SetCheckedNumber(ref state, BondFunctions.StandardNormalInverse(operand.ReadNumber(ref state)));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			sink.SetCheckedNumber(ref state, BondFunctions.StandardNormalInverse(Argument.GetDouble(ref state)));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			return state.CheckNumber(BondFunctions.StandardNormalInverse(Argument.GetDouble(ref state)));
		}

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
		{
			state.RangeState.Push(BondFunctions.StandardNormalInverse(Argument.GetDouble(ref state)));
		}
	}

	internal sealed partial class ArrayRangeFunction : ExpressionBase
	{
		/// <summary>
		/// Registers with code 64 and only the Deferred flag, without ValueOnly or ArrayArgs.
		/// </summary>
		internal ArrayRangeFunction(Criteria.CriteriaOperator calculate, Expression[] operands) : base(calculate, FunctionFlags.Deferred, operands, 64)
		{
		}
	}
}
