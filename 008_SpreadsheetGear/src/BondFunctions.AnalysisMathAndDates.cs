using System;
using SpreadsheetGear;

internal partial class BondFunctions
{
	internal partial class ReferenceNode : BondFunctions.ExpressionBase
	{
		/// <summary>
		/// The hash folds in the reference's base hash, so nodes that differ only in the expression
		/// they call through hash differently.
		/// </summary>
		public override int GetHashCode()
		{
			return HashUtil.CombineTwo(base.GetHashCode(), this.Reference.GetBaseHashCode());
		}

		/// <summary>
		/// The callee expression is kept in Reference, apart from the argument array, and the base
		/// is built with function number 255 for every instance.
		/// </summary>
		internal ReferenceNode(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator op, BondFunctions.FunctionFlags flags, BondFunctions.Expression[] arguments, BondFunctions.Expression reference) : base(op, flags, arguments, 255)
		{
			this.Reference = reference;
		}

		internal override void Reset()
		{
			// The reference is reset only while the use count reads zero, and this is tested
			// before base.Reset runs.
			if (base.UseCount() == 0U)
			{
				this.Reference.Reset();
			}
			base.Reset();
		}

		internal override BondFunctions.Expression Visit(BondFunctions.NodeVisitor visitor)
		{
			// The reference is visited before the arguments. When both come back as the very same
			// instances, this node is returned as is; otherwise a new ArrayNode with the same
			// operator, the new arguments and the new reference is registered with the visitor.
			BondFunctions.Expression reference = this.Reference.Visit(visitor);
			BondFunctions.Expression[] array = visitor.VisitAll(this.Arguments);
			// Both tests compare identity, not contents. The cast to object avoids any overloaded
			// equality, and the array test holds only if VisitAll hands back the same array
			// instance.
			if ((object)reference == (object)this.Reference && array == this.Arguments)
			{
				return this;
			}
			return visitor.Register(new BondFunctions.ArrayNode(visitor.Engine(), this.Operator(), array, reference));
		}

		internal string GetText(bool absolute)
		{
			return this.GetTextOf(this.Reference, absolute);
		}

		internal string GetTextOf(BondFunctions.Expression expression, bool absolute)
		{
			// Walks down the chain of first arguments until it meets a cell or area reference
			// node, and returns that node's text with the absolute flag passed through. For
			// example, an expression that wraps a cell reference is unwrapped once and the cell's
			// text is returned.
			for (;;)
			{
				BondFunctions.CellReferenceNode cellReference = expression as BondFunctions.CellReferenceNode;
				if (cellReference != null)
				{
					return cellReference.GetText(absolute);
				}
				BondFunctions.AreaReferenceNode areaReference = expression as BondFunctions.AreaReferenceNode;
				if (areaReference != null)
				{
					return areaReference.GetText(absolute);
				}
				expression = expression.GetArgument(0);
			}
		}

		internal override BondFunctions.Expression Bind(CalculationEngine engine)
		{
			// The reference is bound first and stored back, because Bind returns the node to keep,
			// which may be a different instance.
			this.Reference = this.Reference.Bind(engine);
			return base.Bind(engine);
		}

		internal override void Initialize(CalculationEngine engine)
		{
			// Unlike Reset, the base is initialized first here, and the reference is initialized
			// only when the use count reads zero.
			base.Initialize(engine);
			if (this.UseCount() == 0U)
			{
				this.Reference.Initialize(engine);
			}
		}

		internal override void CollectDependencies(ref CalculationEngine.EvalState state, BondFunctions.DependencyCollector collector)
		{
			// References are gathered from the callee expression first, then from each argument in
			// order. The collector is optional: when it is null, the references are still gathered
			// into state but the final Collect step is skipped.
			this.Reference.CollectReferences(ref state);
			int count = this.ArgumentCount();
			int index = 0;
			while (index < count)
			{
				this.GetArgument(index).CollectReferences(ref state);
				index++;
			}
			if (collector != null)
			{
				collector.Collect(ref state);
			}
		}

		/// <summary>
		/// The file format's add-in call: the name the call goes to (Reference), the arguments,
		/// then the variable call token with function number 255. The name counts as one more
		/// argument on top of the explicit ones.
		/// </summary>
		internal override void WriteBinary(ref CalculationEngine.EvalState state)
		{
			this.Reference.WriteBinary(ref state);
			int count = this.ArgumentCount();
			for (int index = 0; index < count; index++)
			{
				this.GetArgument(index).WriteBinary(ref state);
			}
			BondFunctions.Expression.WriteFunctionToken(ref state, this.Operator(), count + 1, 255);
		}

		protected override void Dereference(ref CalculationEngine.EvalState state, ref CharBuffer buffer)
		{
			// LastOperand points at this node only while the reference writes its value into the
			// buffer, and it is cleared afterward so later writes do not see it.
			state.LastOperand = this;
			this.Reference.WriteValue(ref state, null, ref buffer);
			state.LastOperand = null;
		}
	}

	/// <summary>
	/// Base for functions that carry one extra boolean. The boolean takes part in equivalence and
	/// hashing, so two nodes that are otherwise alike but hold different flags are not treated as
	/// the same expression.
	/// </summary>
	internal class FunctionBase : BondFunctions.ArgumentEvaluator
	{
		private readonly bool flagValue;

		protected bool FlagValue()
		{
			return this.flagValue;
		}

		internal override bool IsEquivalentTo(BondFunctions.Expression other)
		{
			// The cast runs only after the base test returns true, because && short-circuits.
			return base.IsEquivalentTo(other) && this.FlagValue() == ((BondFunctions.FunctionBase)other).FlagValue();
		}

		public override int GetHashCode()
		{
			// The flag is folded in as 1 for true and 3 for false.
			return HashUtil.CombineTwo(base.GetHashCode(), this.FlagValue() ? 1 : 3);
		}

		internal FunctionBase(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator op, BondFunctions.FunctionFlags flags, BondFunctions.Expression[] arguments, BondFunctions.Expression reference, bool flagValue) : base(engine, op, flags, arguments, reference)
		{
			this.flagValue = flagValue;
		}
	}

	/// <summary>
	/// A node that produces no value of its own. Both evaluation entry points only run
	/// CheckCountRange against the bounds of referenceSource, so the result operand is never
	/// written and any outcome comes from what the count check records in state.
	/// </summary>
	internal class ArgumentCountError : BondFunctions.ArgumentEvaluator
	{
		internal ArgumentCountError(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator op, BondFunctions.Expression[] arguments, BondFunctions.Expression reference, BondFunctions.ExtendedFunction referenceSource) : base(engine, op, BondFunctions.FunctionFlags.Financial, arguments, reference)
		{
			this.referenceSource = referenceSource;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
		{
			this.CheckCountRange(ref state, (this.referenceSource).MinArgs, (this.referenceSource).MaxArgs);
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
		{
			this.CheckCountRange(ref state, (this.referenceSource).MinArgs, (this.referenceSource).MaxArgs);
		}

		/// <summary>
		/// Supplies the MinArgs and MaxArgs bounds that the count checks above use.
		/// </summary>
		private BondFunctions.ExtendedFunction referenceSource;
	}

	internal class QuotientFunction : BondFunctions.ArgumentEvaluator
	{
		internal QuotientFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator op, BondFunctions.Expression[] arguments, BondFunctions.Expression reference) : base(engine, op, BondFunctions.FunctionFlags.ReturnsNumber | BondFunctions.FunctionFlags.Financial, arguments, reference)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
		{
			// Evaluate delegates to the double path and always writes its number, so an error has
			// to be read from state, not from the value.
			result.SetNumber(this.EvaluateAsDoubleValue(ref state));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
		{
			if (!this.CheckCountExact(ref state, 2))
			{
				return;
			}
			// Both operands are read before the error test, so a failure reading either one stops
			// the division.
			double numerator = this.ReadNumberValue(ref state, state.Operands()[index]);
			double denominator = this.ReadNumberValue(ref state, state.Operands()[index + 1]);
			if (state.HasError())
			{
				return;
			}
			result.SetNumber(this.QuotientOf(ref state, numerator, denominator));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			if (!this.CheckCountExact(ref state, 2))
			{
				state.WriteError(ref sink);
				return;
			}
			double numerator = this.ReadNumber(ref state, this.Arguments[0]);
			double denominator = this.ReadNumber(ref state, this.Arguments[1]);
			if (state.HasError())
			{
				state.WriteError(ref sink);
				return;
			}
			sink.SetNumber(ref state, this.QuotientOf(ref state, numerator, denominator));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			if (this.CheckCountExact(ref state, 2))
			{
				return this.QuotientOf(ref state, this.ReadNumber(ref state, this.Arguments[0]), this.ReadNumber(ref state, this.Arguments[1]));
			}
			// When the count check fails the value is 0, and Evaluate still writes that 0.
			return 0.0;
		}

		private double QuotientOf(ref CalculationEngine.EvalState state, double numerator, double denominator)
		{
			// A zero denominator sets Div0 and returns 0 before any division happens.
			if (denominator == 0.0)
			{
				state.SetError(ValueError.Div0);
				return 0.0;
			}
			double quotient = numerator / denominator;
			// The quotient is truncated toward zero: 7 / 2 = 3.5 floors to 3, and -7 / 2 = -3.5
			// takes the ceiling to -3. CheckNumber then validates the result.
			return state.CheckNumber((quotient >= 0.0) ? Math.Floor(quotient) : Math.Ceiling(quotient));
		}
	}

	internal class RandBetweenFunction : BondFunctions.ArgumentEvaluator
	{
		/// <summary>
		/// Volatile and NoCache are among the flags, which mark the node as one whose value should
		/// not be reused between evaluations.
		/// </summary>
		internal RandBetweenFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator op, BondFunctions.Expression[] arguments, BondFunctions.Expression reference) : base(engine, op, BondFunctions.FunctionFlags.Volatile | BondFunctions.FunctionFlags.ReturnsNumber | BondFunctions.FunctionFlags.NoCache | BondFunctions.FunctionFlags.Financial, arguments, reference)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
		{
			result.SetNumber(this.EvaluateAsDoubleValue(ref state));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
		{
			if (!this.CheckCountExact(ref state, 2))
			{
				return;
			}
			// The lower bound comes from the operand at index and the upper bound from index + 1.
			double bottom = this.ReadNumberValue(ref state, state.Operands()[index]);
			double top = this.ReadNumberValue(ref state, state.Operands()[index + 1]);
			if (state.HasError())
			{
				return;
			}
			result.SetNumber(this.RandomBetweenOf(ref state, bottom, top));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			if (!this.CheckCountExact(ref state, 2))
			{
				state.WriteError(ref sink);
				return;
			}
			double bottom = this.ReadNumber(ref state, this.Arguments[0]);
			double top = this.ReadNumber(ref state, this.Arguments[1]);
			if (state.HasError())
			{
				state.WriteError(ref sink);
				return;
			}
			sink.SetNumber(ref state, this.RandomBetweenOf(ref state, bottom, top));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			if (this.CheckCountExact(ref state, 2))
			{
				return this.RandomBetweenOf(ref state, this.ReadNumber(ref state, this.Arguments[0]), this.ReadNumber(ref state, this.Arguments[1]));
			}
			return 0.0;
		}

		internal override void Attach(CalculationEngine engine)
		{
			// Attach passes its own fixed flag value to EmitWithFlags rather than the flags given
			// to the constructor.
			this.EmitWithFlags(engine, (BondFunctions.FunctionFlags)24720);
		}

		private double RandomBetweenOf(ref CalculationEngine.EvalState state, double bottom, double top)
		{
			// The negated test also catches NaN, since any comparison with NaN is false, so
			// reversed bounds and NaN both give Num.
			if (!(bottom <= top))
			{
				state.SetError(ValueError.Num);
				return 0.0;
			}
			// A positive bottom is rounded up and a negative one rounded down: 2.3 becomes 3 and
			// -2.5 becomes -3. The top is moved toward zero: 7.8 becomes 7 and -2.5 becomes -2.
			bottom = ((bottom >= 0.0) ? Math.Ceiling(bottom) : Math.Floor(bottom));
			// When rounding pushes bottom past top, as with bounds 2.3 and 2.7 (bottom 3, top
			// would be 2), top is set to bottom and the result is 3.
			top = ((bottom > top) ? bottom : ((top >= 0.0) ? Math.Floor(top) : Math.Ceiling(top)));
			// Math.Round uses round-half-to-even by default. For bounds 1 and 6 and a random draw
			// of 0.5, the sum is 1 + 5 × 0.5 = 3.5, which rounds to 4.
			return state.CheckNumber(Math.Round(bottom + (top - bottom) * state.NextRandom()));
		}
	}

	internal class SqrtPiFunction : BondFunctions.ArgumentEvaluator
	{
		internal SqrtPiFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator op, BondFunctions.Expression[] arguments, BondFunctions.Expression reference) : base(engine, op, BondFunctions.FunctionFlags.ReturnsNumber | BondFunctions.FunctionFlags.Financial, arguments, reference)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
		{
			result.SetNumber(this.EvaluateAsDoubleValue(ref state));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
		{
			if (!this.CheckCountExact(ref state, 1))
			{
				return;
			}
			double value = this.ReadNumberValue(ref state, state.Operands()[index]);
			if (state.HasError())
			{
				return;
			}
			result.SetNumber(this.SqrtPiOf(ref state, value));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			if (!this.CheckCountExact(ref state, 1))
			{
				state.WriteError(ref sink);
				return;
			}
			double value = this.ReadNumber(ref state, this.Arguments[0]);
			if (state.HasError())
			{
				state.WriteError(ref sink);
				return;
			}
			sink.SetNumber(ref state, this.SqrtPiOf(ref state, value));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			if (this.CheckCountExact(ref state, 1))
			{
				return this.SqrtPiOf(ref state, this.ReadNumber(ref state, this.Arguments[0]));
			}
			return 0.0;
		}

		private double SqrtPiOf(ref CalculationEngine.EvalState state, double value)
		{
			// Negative values, NaN and anything above MaxArgument set Num. Otherwise the result is
			// the root of value × pi; for example, 1 gives about 1.7725 and 4 gives about 3.5449.
			if (!(value >= 0.0 && value <= MaxArgument))
			{
				state.SetError(ValueError.Num);
				return 0.0;
			}
			return state.CheckNumber(Math.Sqrt(value * 3.141592653589793));
		}

		/// <summary>
		/// Upper bound accepted by SqrtPiOf; larger arguments are rejected with Num.
		/// </summary>
		private const double MaxArgument = 5.722234971514056E+307;
	}

	internal class FactDoubleFunction : BondFunctions.ArgumentEvaluator
	{
		internal FactDoubleFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator op, BondFunctions.Expression[] arguments, BondFunctions.Expression reference) : base(engine, op, BondFunctions.FunctionFlags.ReturnsNumber | BondFunctions.FunctionFlags.Financial, arguments, reference)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
		{
			result.SetNumber(this.EvaluateAsDoubleValue(ref state));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
		{
			if (!this.CheckCountExact(ref state, 1))
			{
				return;
			}
			double value = this.ReadNumberValue(ref state, state.Operands()[index]);
			if (state.HasError())
			{
				return;
			}
			result.SetNumber(this.FactorialOf(ref state, value));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			if (!this.CheckCountExact(ref state, 1))
			{
				state.WriteError(ref sink);
				return;
			}
			double value = this.ReadNumber(ref state, this.Arguments[0]);
			if (state.HasError())
			{
				state.WriteError(ref sink);
				return;
			}
			sink.SetNumber(ref state, this.FactorialOf(ref state, value));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			if (this.CheckCountExact(ref state, 1))
			{
				return this.FactorialOf(ref state, this.ReadNumber(ref state, this.Arguments[0]));
			}
			return 0.0;
		}

		private double FactorialOf(ref CalculationEngine.EvalState state, double value)
		{
			// The range runs from 0 to just under 301, and NaN fails the test. Because the int
			// cast below truncates, the loop starts at 300 at most.
			if (!(value >= 0.0 && value <= 300.999999999999))
			{
				state.SetError(ValueError.Num);
				return 0.0;
			}
			double product = 1.0;
			// Multiplies value, value − 2, value − 4 and so on while the factor is above 1. For
			// 7.9 the cast gives 7 and the product is 7 × 5 × 3 = 105; for 0 or 1 the loop does
			// not run and the result is 1.
			for (int factor = (int)value; factor > 1; factor -= 2)
			{
				product *= factor;
			}
			return state.CheckNumber(product);
		}
	}

	internal class MRoundFunction : BondFunctions.ArgumentEvaluator
	{
		internal MRoundFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator op, BondFunctions.Expression[] arguments, BondFunctions.Expression reference) : base(engine, op, BondFunctions.FunctionFlags.ReturnsNumber | BondFunctions.FunctionFlags.Financial, arguments, reference)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
		{
			result.SetNumber(this.EvaluateAsDoubleValue(ref state));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
		{
			if (!this.CheckCountExact(ref state, 2))
			{
				return;
			}
			double value = this.ReadNumberValue(ref state, state.Operands()[index]);
			double multiple = this.ReadNumberValue(ref state, state.Operands()[index + 1]);
			if (state.HasError())
			{
				return;
			}
			result.SetNumber(this.PrecisionQuotientOf(ref state, value, multiple));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			if (!this.CheckCountExact(ref state, 2))
			{
				state.WriteError(ref sink);
				return;
			}
			double value = this.ReadNumber(ref state, this.Arguments[0]);
			double multiple = this.ReadNumber(ref state, this.Arguments[1]);
			if (state.HasError())
			{
				state.WriteError(ref sink);
				return;
			}
			sink.SetNumber(ref state, this.PrecisionQuotientOf(ref state, value, multiple));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			if (this.CheckCountExact(ref state, 2))
			{
				return this.PrecisionQuotientOf(ref state, this.ReadNumber(ref state, this.Arguments[0]), this.ReadNumber(ref state, this.Arguments[1]));
			}
			return 0.0;
		}

		private double PrecisionQuotientOf(ref CalculationEngine.EvalState state, double value, double multiple)
		{
			// A zero multiple returns 0 without setting any error.
			if (multiple == 0.0)
			{
				return 0.0;
			}
			double quotient = value / multiple;
			// Scales the quotient up by one double epsilon, so a quotient that rounding error
			// leaves just under a .5 boundary crosses it before the half is added.
			quotient += 2.220446049250313E-16 * quotient;
			// The return value of CheckNumber is discarded; the call matters only for the error it
			// may set in state, which is tested on the next line.
			state.CheckNumber(quotient);
			if (!state.HasError() && quotient >= 0.0)
			{
				// Half is added before truncation after the epsilon nudge, so the quotient rounds to
				// nearest; for value 10 and multiple 3 the quotient 3.33 rounds to 3 and the result is 9.
				quotient = state.TruncateInRange(quotient + 0.5, 0.0, DoubleMath.Limits.MaxTruncatable);
				return state.CheckNumber(quotient * multiple);
			}
			// Reached when CheckNumber flagged the quotient or the quotient is negative or NaN.
			// For example, value 10 with multiple -3 gives a negative quotient and the result is
			// Num.
			state.SetError(ValueError.Num);
			return 0.0;
		}
	}

	internal class IsEvenFunction : BondFunctions.ArgumentEvaluator
	{
		internal IsEvenFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator op, BondFunctions.Expression[] arguments, BondFunctions.Expression reference) : base(engine, op, BondFunctions.FunctionFlags.ReturnsBool | BondFunctions.FunctionFlags.Financial, arguments, reference)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
		{
			result.SetBool(this.EvaluateAsLogical(ref state));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
		{
			if (!this.CheckCountExact(ref state, 1))
			{
				return;
			}
			double value = this.ReadNumberValue(ref state, state.Operands()[index]);
			if (state.HasError())
			{
				return;
			}
			result.SetBool(this.IsEvenOf(ref state, value));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			if (!this.CheckCountExact(ref state, 1))
			{
				state.WriteError(ref sink);
				return;
			}
			double value = this.ReadNumber(ref state, this.Arguments[0]);
			if (state.HasError())
			{
				state.WriteError(ref sink);
				return;
			}
			state.WriteBool(ref sink, this.IsEvenOf(ref state, value));
		}

		internal override bool EvaluateAsLogical(ref CalculationEngine.EvalState state)
		{
			// The && short-circuits, so the argument is not read when the count is wrong, and the
			// result is then false.
			return this.CheckCountExact(ref state, 1) && this.IsEvenOf(ref state, this.ReadNumber(ref state, this.Arguments[0]));
		}

		private bool IsEvenOf(ref CalculationEngine.EvalState state, double value)
		{
			// The sign is dropped first, so -3.7 is tested as 3.7, floors to 3 and is reported as
			// not even.
			value = Math.Abs(value);
			// The return value of CheckNumber is not used here; only its effect on state remains.
			state.CheckNumber(value);
			if (value <= ExactLimit)
			{
				return (unchecked((long)Math.Floor(value)) & 1L) == 0L;
			}
			// Magnitudes above 1E+16 return true without a bit test. Every double at or above
			// 2^53, about 9.007E+15, is an even integer, so this answer matches.
			return true;
		}

		private const double ExactLimit = 1E+16;
	}

	internal class IsOddFunction : BondFunctions.ArgumentEvaluator
	{
		internal IsOddFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator op, BondFunctions.Expression[] arguments, BondFunctions.Expression reference) : base(engine, op, BondFunctions.FunctionFlags.ReturnsBool | BondFunctions.FunctionFlags.Financial, arguments, reference)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
		{
			result.SetBool(this.EvaluateAsLogical(ref state));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
		{
			if (!this.CheckCountExact(ref state, 1))
			{
				return;
			}
			double value = this.ReadNumberValue(ref state, state.Operands()[index]);
			if (state.HasError())
			{
				return;
			}
			result.SetBool(this.IsOddOf(ref state, value));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			if (!this.CheckCountExact(ref state, 1))
			{
				state.WriteError(ref sink);
				return;
			}
			double value = this.ReadNumber(ref state, this.Arguments[0]);
			if (state.HasError())
			{
				state.WriteError(ref sink);
				return;
			}
			state.WriteBool(ref sink, this.IsOddOf(ref state, value));
		}

		internal override bool EvaluateAsLogical(ref CalculationEngine.EvalState state)
		{
			return this.CheckCountExact(ref state, 1) && this.IsOddOf(ref state, this.ReadNumber(ref state, this.Arguments[0]));
		}

		private bool IsOddOf(ref CalculationEngine.EvalState state, double value)
		{
			// The sign is dropped first, so -3.7 floors to 3 and is reported as odd.
			value = Math.Abs(value);
			state.CheckNumber(value);
			if (value <= ExactLimit)
			{
				return (unchecked((long)Math.Floor(value)) & 1L) != 0L;
			}
			// Magnitudes above 1E+16 are reported as not odd, matching the even test above, since
			// every double past 2^53 is an even integer.
			return false;
		}

		private const double ExactLimit = 1E+16;
	}

	internal class AddMonthsFunction : BondFunctions.FunctionBase
	{
		internal AddMonthsFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator op, BondFunctions.Expression[] arguments, BondFunctions.Expression reference, bool flagValue) : base(engine, op, BondFunctions.FunctionFlags.ReturnsNumber | BondFunctions.FunctionFlags.Financial, arguments, reference, flagValue)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
		{
			result.SetNumber(this.EvaluateAsDoubleValue(ref state));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
		{
			if (!this.CheckCountExact(ref state, 2))
			{
				return;
			}
			double serial = this.ReadNumberValue(ref state, state.Operands()[index]);
			double months = this.ReadNumberValue(ref state, state.Operands()[index + 1]);
			if (state.HasError())
			{
				return;
			}
			result.SetNumber(this.AddMonthsOf(ref state, serial, months));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			if (!this.CheckCountExact(ref state, 2))
			{
				state.WriteError(ref sink);
				return;
			}
			double serial = this.ReadNumber(ref state, this.Arguments[0]);
			double months = this.ReadNumber(ref state, this.Arguments[1]);
			if (state.HasError())
			{
				state.WriteError(ref sink);
				return;
			}
			sink.SetNumber(ref state, this.AddMonthsOf(ref state, serial, months));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			if (this.CheckCountExact(ref state, 2))
			{
				return this.AddMonthsOf(ref state, this.ReadNumber(ref state, this.Arguments[0]), this.ReadNumber(ref state, this.Arguments[1]));
			}
			return 0.0;
		}

		private double AddMonthsOf(ref CalculationEngine.EvalState state, double serial, double months)
		{
			bool flagValue = this.FlagValue();
			// An out-of-range serial sets Num. The block below is then skipped and the serial
			// passes straight to CheckNumber at the end.
			if (!DateValue.IsInDateRange(serial, flagValue))
			{
				state.SetError(ValueError.Num);
			}
			if (!state.HasError())
			{
				DateValue date = default(DateValue);
				date.AssignDays(serial, flagValue);
				// The month is made zero-based so the modular arithmetic below can work in the
				// range 0 to 11.
				int month = date.Month - 1;
				int day = date.DayOfMonth;
				int year = date.Year;
				bool fromZeroDate;
				// A serial that splits into day 0 of January 1900 is treated as 31 December 1899
				// and marked with fromZeroDate, which makes the month lengths come from
				// ReadLowTable instead of ReadHighTable.
				if (month == 0 && day == 0 && year == 1900)
				{
					month = 11;
					day = 31;
					year = 1899;
					fromZeroDate = true;
				}
				else
				{
					fromZeroDate = false;
				}
				// The cast truncates the month count toward zero, so 1.9 adds 1 and -1.9 subtracts
				// 1.
				month += (int)months;
				// Floor division by 12 carried out with C# truncating division. For a zero-based
				// month of 13 the shift is 1, so the result is February of the next year. For -3
				// the shift is (-3 − 11) / 12 = -1, the month becomes 9 and then October after the
				// increment, so January minus 3 months lands in October of the previous year.
				int yearShift = ((month >= 0) ? month : (month - 11)) / 12;
				month -= yearShift * 12;
				year += yearShift;
				month++;
				int lastDay;
				if (fromZeroDate)
				{
					// When the shift leaves the zero date where it started (31 December 1899), 0
					// is returned directly.
					if (month == 12 && day == 31 && year == 1899)
					{
						return 0.0;
					}
					lastDay = BondFunctions.ReadLowTable(year, month);
				}
				else
				{
					lastDay = BondFunctions.ReadHighTable(year, month);
				}
				// The day is clamped to the month length taken from the table, so a day past the
				// end of the target month becomes that month's last day.
				if (day > lastDay)
				{
					day = lastDay;
				}
				serial = DateValue.ToDayCount(year, month, day, flagValue);
				// Results before 1900, or with a negative day count, set Num.
				if (year < 1900 || serial < 0.0)
				{
					state.SetError(ValueError.Num);
					return 0.0;
				}
			}
			return state.CheckNumber(serial);
		}
	}

	internal class EndOfMonthFunction : BondFunctions.FunctionBase
	{
		internal EndOfMonthFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator op, BondFunctions.Expression[] arguments, BondFunctions.Expression reference, bool flagValue) : base(engine, op, BondFunctions.FunctionFlags.ReturnsNumber | BondFunctions.FunctionFlags.Financial, arguments, reference, flagValue)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
		{
			result.SetNumber(this.EvaluateAsDoubleValue(ref state));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
		{
			if (!this.CheckCountExact(ref state, 2))
			{
				return;
			}
			double serial = this.ReadNumberValue(ref state, state.Operands()[index]);
			double months = this.ReadNumberValue(ref state, state.Operands()[index + 1]);
			if (state.HasError())
			{
				return;
			}
			result.SetNumber(this.EndOfMonthOf(ref state, serial, months));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			if (!this.CheckCountExact(ref state, 2))
			{
				state.WriteError(ref sink);
				return;
			}
			double serial = this.ReadNumber(ref state, this.Arguments[0]);
			double months = this.ReadNumber(ref state, this.Arguments[1]);
			if (state.HasError())
			{
				state.WriteError(ref sink);
				return;
			}
			sink.SetNumber(ref state, this.EndOfMonthOf(ref state, serial, months));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			if (this.CheckCountExact(ref state, 2))
			{
				return this.EndOfMonthOf(ref state, this.ReadNumber(ref state, this.Arguments[0]), this.ReadNumber(ref state, this.Arguments[1]));
			}
			return 0.0;
		}

		private double EndOfMonthOf(ref CalculationEngine.EvalState state, double serial, double months)
		{
			bool flagValue = this.FlagValue();
			if (!DateValue.IsInDateRange(serial, flagValue))
			{
				state.SetError(ValueError.Num);
			}
			if (!state.HasError())
			{
				DateValue date = default(DateValue);
				date.AssignDays(serial, flagValue);
				// Works like AddMonthsOf, with a zero-based month, a month count truncated toward
				// zero and floor division into a year shift, but without the special handling of
				// the zero date.
				int month = date.Month - 1 + (int)months;
				int yearShift = ((month >= 0) ? month : (month - 11)) / 12;
				month -= yearShift * 12;
				int year = date.Year + yearShift;
				month++;
				// The last day of the month is read from HighByteTable, indexed by the one-based
				// month, when IsLegacyLeapYear is true and the year is not 1900; every other year,
				// 1900 included, uses LowByteTable.
				int lastDay = (DateValue.IsLegacyLeapYear(year) && year != 1900) ? BondFunctions.HighByteTable[month] : BondFunctions.LowByteTable[month];
				serial = DateValue.ToDayCount(year, month, lastDay, flagValue);
				// Results with a negative day count, or before 1900, set Num.
				if (serial < 0.0 || year < 1900)
				{
					state.SetError(ValueError.Num);
					return 0.0;
				}
			}
			return state.CheckNumber(serial);
		}
	}

	internal class WeekNumFunction : BondFunctions.FunctionBase
	{
		internal WeekNumFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator op, BondFunctions.Expression[] arguments, BondFunctions.Expression reference, bool flagValue) : base(engine, op, BondFunctions.FunctionFlags.ReturnsNumber | BondFunctions.FunctionFlags.Financial, arguments, reference, flagValue)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
		{
			result.SetNumber(this.EvaluateAsDoubleValue(ref state));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
		{
			if (!this.CheckCountRange(ref state, 1, 2))
			{
				return;
			}
			double serial = this.ReadNumberValue(ref state, state.Operands()[index]);
			// With one argument the return type is 1. With two it is read as an integer, and
			// ReadIntValueOr is given 1 as its fallback.
			int returnType = (this.ArgumentCount() == 2) ? this.ReadIntValueOr(ref state, state.Operands()[index + 1], 1.0) : 1;
			if (state.HasError())
			{
				return;
			}
			result.SetNumber(this.WeekNumOf(ref state, serial, returnType));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			// The count is checked by hand here, and CheckCountRange is called only on the failing
			// branch so that it records the error before WriteError runs.
			if (this.ArgumentCount() >= 1 && this.ArgumentCount() <= 2)
			{
				double serial = this.ReadNumber(ref state, this.Arguments[0]);
				int returnType = (this.ArgumentCount() == 2) ? this.ReadIntOr(ref state, this.Arguments[1], 1.0) : 1;
				if (!state.HasError())
				{
					sink.SetNumber(ref state, this.WeekNumOf(ref state, serial, returnType));
					return;
				}
			}
			else
			{
				this.CheckCountRange(ref state, 1, 2);
			}
			state.WriteError(ref sink);
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			if (this.ArgumentCount() >= 1 && this.ArgumentCount() <= 2)
			{
				return this.WeekNumOf(ref state, this.ReadNumber(ref state, this.Arguments[0]), (this.ArgumentCount() == 2) ? this.ReadIntOr(ref state, this.Arguments[1], 1.0) : 1);
			}
			this.CheckCountRange(ref state, 1, 2);
			return 0.0;
		}

		private double WeekNumOf(ref CalculationEngine.EvalState state, double serial, int returnType)
		{
			bool flagValue = this.FlagValue();
			int weekStart = 0;
			// The range checks on returnType run before the table lookup, and && short-circuits,
			// so the index is always between 1 and 21 when weekStart is assigned. A table entry of
			// -1, as for return type 3, rejects that type with Num.
			if (!DateValue.IsInDateRange(serial, flagValue) || returnType < 1 || returnType > 21 || (weekStart = WeekStartTable[returnType]) == -1)
			{
				state.SetError(ValueError.Num);
			}
			if (!state.HasError())
			{
				int week = 0;
				int day = (int)serial;
				// Return type 21 takes a separate path below; every other accepted type uses the
				// simple count from the start of the year.
				bool simpleMode = returnType != 21;
				DateValue date = default(DateValue);
				date.AssignDays(serial, flagValue);
				int year = date.Year;
				int dayOfWeek = date.DayOfWeek;
				int yearStart = DateValue.ToDayCount(year, 1, 1, flagValue);
				// The day of the year is zero-based: the year's first day gives 0.
				int dayOfYear = (int)serial - yearStart;
				date.AssignDays(yearStart, flagValue);
				int firstDayOfWeek = date.DayOfWeek;
				if (simpleMode)
				{
					// Starts from whole weeks counted from the year's first day, then adds one
					// when the week-start day has already come around.
					week = dayOfYear / 7 + 1;
					if (day < 1)
					{
						// Serials below 1 skip the weekday adjustment and get week 0 when
						// weekStart is 1 and week 1 otherwise.
						week = ((weekStart == 1) ? 0 : 1);
					}
					else
					{
						// Both weekStart and dayOfWeek are moved up by 7 when they fall below the
						// year's first weekday, so both are measured forward from that day. For
						// example, if the first day has DayOfWeek 3 and weekStart is 1, weekStart
						// becomes 8; a date on day 5 of the year with DayOfWeek 1 becomes 8 as
						// well, and the week rises from 1 to 2.
						if (weekStart < firstDayOfWeek)
						{
							weekStart += 7;
						}
						if (dayOfWeek < firstDayOfWeek)
						{
							dayOfWeek += 7;
						}
						if (weekStart > firstDayOfWeek && dayOfWeek >= weekStart)
						{
							week++;
						}
					}
				}
				else if (day < 2)
				{
					// For return type 21, serials below 2 get 53 when the flag is set and 52
					// otherwise.
					week = (flagValue ? 53 : 52);
				}
				else
				{
					// firstWeekStart is the serial where week 1 begins, taken from the weekday of
					// the year's first day. For example, a first weekday of 3 gives yearStart + (5
					// − 3) − 3 = yearStart − 1.
					int firstWeekStart = yearStart + ((firstDayOfWeek > 5) ? (12 - firstDayOfWeek) : (5 - firstDayOfWeek)) - 3;
					week = (day - firstWeekStart) / 7 + 1;
					// Days before firstWeekStart belong to the previous year's last week. That is
					// week 53 when the day is at least 10 and the year began on weekday 6, or on
					// weekday 7 after a year that IsLegacyLeapYear reports as leap; otherwise it
					// is week 52.
					if (day < firstWeekStart)
					{
						if (day >= 10 && (firstDayOfWeek == 6 || (firstDayOfWeek == 7 && DateValue.IsLegacyLeapYear(year - 1))))
						{
							week = 53;
						}
						else
						{
							week = 52;
						}
					}
					else if (dayOfYear >= 362)
					{
						bool leapYear = DateValue.IsLegacyLeapYear(year);
						bool inNextYear;
						switch (dayOfYear)
						{
						case 362:
							inNextYear = !leapYear && dayOfWeek == 2;
							break;
						case 363:
							inNextYear = dayOfWeek == 2 || (dayOfWeek == 3 && !leapYear);
							break;
						case 364:
							inNextYear = leapYear ? (dayOfWeek >= 2 && dayOfWeek <= 3) : (dayOfWeek >= 2 && dayOfWeek <= 4);
							break;
						case 365:
							inNextYear = dayOfWeek >= 2 && dayOfWeek <= 4;
							break;
						default:
							inNextYear = false;
							break;
						}
						if (inNextYear)
						{
							week = 1;
						}
					}
				}
				return state.CheckNumber(week);
			}
			return 0.0;
		}

		/// <summary>
		/// Indexed directly by the return type, from 0 to 21. An entry of -1 marks a type that
		/// WeekNumOf rejects with Num; any other entry is used as the week-start day.
		/// </summary>
		private static readonly sbyte[] WeekStartTable = new sbyte[]
		{
			-1, 1, 2, -1, -1, -1, -1, -1, -1, -1, -1, 2, 3, 4, 5, 6, 7, 1, -1, -1, -1, 2
		};
	}

	internal partial class YearFracFunction : BondFunctions.FunctionBase
	{
		internal YearFracFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator op, BondFunctions.Expression[] arguments, BondFunctions.Expression reference, bool flagValue) : base(engine, op, BondFunctions.FunctionFlags.ReturnsNumber | BondFunctions.FunctionFlags.Financial, arguments, reference, flagValue)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
		{
			result.SetNumber(this.EvaluateAsDoubleValue(ref state));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
		{
			if (this.CheckCountRange(ref state, 2, 3) && !state.HasError())
			{
				// The serials and the optional third argument are read with ReadIntValue, and the
				// third argument defaults to 0 when only two are given. The flag is passed on to
				// the static CalculateYearFraction with the state.
				result.SetNumber(YearFracFunction.CalculateYearFraction(ref state, this.ReadIntValue(ref state, state.Operands()[index]), this.ReadIntValue(ref state, state.Operands()[index + 1]), (this.ArgumentCount() == 3) ? this.ReadIntValue(ref state, state.Operands()[index + 2]) : 0, this.FlagValue()));
			}
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			// Both failure branches, a wrong count or an error already in state, end by writing
			// the error into the sink.
			if (this.CheckCountRange(ref state, 2, 3))
			{
				if (!state.HasError())
				{
					sink.SetNumber(ref state, YearFracFunction.CalculateYearFraction(ref state, this.ReadInt(ref state, this.Arguments[0]), this.ReadInt(ref state, this.Arguments[1]), (this.ArgumentCount() == 3) ? this.ReadInt(ref state, this.Arguments[2]) : 0, this.FlagValue()));
					return;
				}
				state.WriteError(ref sink);
				return;
			}
			else
			{
				state.WriteError(ref sink);
			}
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			if (this.CheckCountRange(ref state, 2, 3))
			{
				// The arguments are read in order as the call's operands and handed straight to
				// CalculateYearFraction with the flag. When the count check fails the value is 0.
				return YearFracFunction.CalculateYearFraction(ref state, this.ReadInt(ref state, this.Arguments[0]), this.ReadInt(ref state, this.Arguments[1]), (this.ArgumentCount() == 3) ? this.ReadInt(ref state, this.Arguments[2]) : 0, this.FlagValue());
			}
			return 0.0;
		}
	}
}
