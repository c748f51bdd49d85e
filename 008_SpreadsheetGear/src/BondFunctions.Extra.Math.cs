using System;
using SpreadsheetGear;

internal partial class BondFunctions
{
	/// <summary>
	/// A function of one number that gives one number. Every way of evaluating it reads the
	/// argument as a number and hands it to Compute.
	/// </summary>
	internal abstract class NumericUnaryFunction : UnaryFunction
	{
		protected NumericUnaryFunction(Criteria.CriteriaOperator op, Expression argument, int code)
			: base(op, FunctionFlags.ᜈ | FunctionFlags.Deferred, argument)
		{
			this.code = (short)code;
		}

		protected abstract double Compute(ref CalculationEngine.EvalState state, double value);

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			result.SetNumber(this.Compute(ref state, this.Argument.GetDouble(ref state)));
		}

		internal override void EvaluateOperandInto(ref CalculationEngine.EvalState state, Operand operand, NumericResult result)
		{
			result.SetNumber(this.Compute(ref state, operand.ToNumber(ref state)));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			sink.SetNumber(ref state, this.Compute(ref state, this.Argument.GetDouble(ref state)));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			return this.Compute(ref state, this.Argument.GetDouble(ref state));
		}

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
		{
			state.RangeState.PushNumber(this.Compute(ref state, this.Argument.GetDouble(ref state)));
		}

		/// <summary>
		/// Results below the smallest normal double (zero and subnormals) are returned as exactly
		/// 0; infinities and NaN become #NUM!.
		/// </summary>
		internal static double Checked(ref CalculationEngine.EvalState state, double value)
		{
			double magnitude = Math.Abs(value);
			if (magnitude <= double.MaxValue)
			{
				return (magnitude >= 2.2250738585072014E-308) ? value : 0.0;
			}
			state.SetError(ValueError.Num);
			return 0.0;
		}

		/// <summary>
		/// The quotient number / step as a whole number of steps when it is one within rounding
		/// error, so that 0.3 / 0.1 counts as 3 and not as 3.0000000000000004.
		/// </summary>
		internal static double Steps(double number, double step)
		{
			double steps = number / step;
			double whole = Math.Round(steps);
			if (Math.Abs(steps - whole) <= 1E-12 * Math.Max(1.0, Math.Abs(whole)))
			{
				return whole;
			}
			return steps;
		}
	}

	/// <summary>A function of two numbers that gives one number.</summary>
	internal abstract class NumericBinaryFunction : BinaryFunction
	{
		protected NumericBinaryFunction(Criteria.CriteriaOperator op, Expression left, Expression right, int code)
			: base(op, FunctionFlags.ᜈ | FunctionFlags.Deferred, left, right)
		{
			this.code = (short)code;
		}

		protected abstract double Compute(ref CalculationEngine.EvalState state, double first, double second);

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			result.SetNumber(this.Compute(ref state, this.Left.GetDouble(ref state), this.Right.GetDouble(ref state)));
		}

		internal override void EvaluateOperandPairInto(ref CalculationEngine.EvalState state, Operand first, Operand second, NumericResult result)
		{
			result.SetNumber(this.Compute(ref state, first.ToNumber(ref state), second.ToNumber(ref state)));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			result.SetNumber(this.Compute(ref state, state.GetFrames()[index].ToNumber(ref state), state.GetFrames()[index + 1].ToNumber(ref state)));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			sink.SetNumber(ref state, this.Compute(ref state, this.Left.GetDouble(ref state), this.Right.GetDouble(ref state)));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			return this.Compute(ref state, this.Left.GetDouble(ref state), this.Right.GetDouble(ref state));
		}

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
		{
			state.RangeState.PushNumber(this.Compute(ref state, this.Left.GetDouble(ref state), this.Right.GetDouble(ref state)));
		}
	}

	/// <summary>ABS: the magnitude of a number.</summary>
	internal sealed class AbsFunction : NumericUnaryFunction
	{
		internal AbsFunction(Criteria.CriteriaOperator op, Expression argument)
			: base(op, argument, 24)
		{
		}

		protected override double Compute(ref CalculationEngine.EvalState state, double value)
		{
			return Math.Abs(value);
		}
	}

	/// <summary>ACOS, in radians; #NUM! outside -1..1.</summary>
	internal sealed class AcosFunction : NumericUnaryFunction
	{
		internal AcosFunction(Criteria.CriteriaOperator op, Expression argument)
			: base(op, argument, 99)
		{
		}

		protected override double Compute(ref CalculationEngine.EvalState state, double value)
		{
			return state.SafeAcos(value);
		}
	}

	/// <summary>ACOSH; #NUM! below 1.</summary>
	internal sealed class AcoshFunction : NumericUnaryFunction
	{
		internal AcoshFunction(Criteria.CriteriaOperator op, Expression argument)
			: base(op, argument, 233)
		{
		}

		protected override double Compute(ref CalculationEngine.EvalState state, double value)
		{
			return state.SafeAcosh(value);
		}
	}

	/// <summary>ASIN, in radians; #NUM! outside -1..1.</summary>
	internal sealed class AsinFunction : NumericUnaryFunction
	{
		internal AsinFunction(Criteria.CriteriaOperator op, Expression argument)
			: base(op, argument, 98)
		{
		}

		protected override double Compute(ref CalculationEngine.EvalState state, double value)
		{
			return state.SafeAsin(value);
		}
	}

	/// <summary>ASINH.</summary>
	internal sealed class AsinhFunction : NumericUnaryFunction
	{
		internal AsinhFunction(Criteria.CriteriaOperator op, Expression argument)
			: base(op, argument, 232)
		{
		}

		protected override double Compute(ref CalculationEngine.EvalState state, double value)
		{
			return state.SafeAsinh(value);
		}
	}

	/// <summary>ATAN, in radians.</summary>
	internal sealed class AtanFunction : NumericUnaryFunction
	{
		internal AtanFunction(Criteria.CriteriaOperator op, Expression argument)
			: base(op, argument, 18)
		{
		}

		protected override double Compute(ref CalculationEngine.EvalState state, double value)
		{
			return state.SafeAtan(value);
		}
	}

	/// <summary>ATAN2(x, y): the angle of the point (x, y); #DIV/0! when both are 0.</summary>
	internal sealed class Atan2Function : NumericBinaryFunction
	{
		internal Atan2Function(Criteria.CriteriaOperator op, Expression x, Expression y)
			: base(op, x, y, 97)
		{
		}

		protected override double Compute(ref CalculationEngine.EvalState state, double x, double y)
		{
			return state.SafeAtan2(x, y);
		}
	}

	/// <summary>ATANH; #NUM! unless -1 &lt; x &lt; 1.</summary>
	internal sealed class AtanhFunction : NumericUnaryFunction
	{
		internal AtanhFunction(Criteria.CriteriaOperator op, Expression argument)
			: base(op, argument, 234)
		{
		}

		protected override double Compute(ref CalculationEngine.EvalState state, double value)
		{
			return state.SafeAtanh(value);
		}
	}

	/// <summary>
	/// COS, of an angle in radians. Angles of 2^27 and more in size are #NUM!, as the sine and
	/// tangent are.
	/// </summary>
	internal sealed class CosFunction : NumericUnaryFunction
	{
		internal CosFunction(Criteria.CriteriaOperator op, Expression argument)
			: base(op, argument, 16)
		{
		}

		protected override double Compute(ref CalculationEngine.EvalState state, double value)
		{
			if (Math.Abs(value) < 134217728.0)
			{
				return Checked(ref state, Math.Cos(value));
			}
			state.SetError(ValueError.Num);
			return 0.0;
		}
	}

	/// <summary>COSH; #NUM! when it overflows.</summary>
	internal sealed class CoshFunction : NumericUnaryFunction
	{
		internal CoshFunction(Criteria.CriteriaOperator op, Expression argument)
			: base(op, argument, 230)
		{
		}

		protected override double Compute(ref CalculationEngine.EvalState state, double value)
		{
			return Checked(ref state, Math.Cosh(value));
		}
	}

	/// <summary>DEGREES: radians to degrees.</summary>
	internal sealed class DegreesFunction : NumericUnaryFunction
	{
		internal DegreesFunction(Criteria.CriteriaOperator op, Expression argument)
			: base(op, argument, 343)
		{
		}

		protected override double Compute(ref CalculationEngine.EvalState state, double value)
		{
			return Checked(ref state, value * (180.0 / Math.PI));
		}
	}

	/// <summary>
	/// EVEN: away from zero to the next even integer; EVEN(1.5) is 2, EVEN(-1) is -2, EVEN(0) is
	/// 0.
	/// </summary>
	internal sealed class EvenFunction : NumericUnaryFunction
	{
		internal EvenFunction(Criteria.CriteriaOperator op, Expression argument)
			: base(op, argument, 279)
		{
		}

		protected override double Compute(ref CalculationEngine.EvalState state, double value)
		{
			double magnitude = Math.Ceiling(Math.Abs(value));
			if (Math.IEEERemainder(magnitude, 2.0) != 0.0)
			{
				magnitude += 1.0;
			}
			return Checked(ref state, (value < 0.0) ? -magnitude : magnitude);
		}
	}

	/// <summary>ODD: away from zero to the next odd integer; ODD(0) is 1, ODD(-2) is -3.</summary>
	internal sealed class OddFunction : NumericUnaryFunction
	{
		internal OddFunction(Criteria.CriteriaOperator op, Expression argument)
			: base(op, argument, 298)
		{
		}

		protected override double Compute(ref CalculationEngine.EvalState state, double value)
		{
			double magnitude = Math.Ceiling(Math.Abs(value));
			if (Math.IEEERemainder(magnitude, 2.0) == 0.0)
			{
				magnitude += 1.0;
			}
			return Checked(ref state, (value < 0.0) ? -magnitude : magnitude);
		}
	}

	/// <summary>EXP: e to the power of the number; #NUM! when it overflows.</summary>
	internal sealed class ExpFunction : NumericUnaryFunction
	{
		internal ExpFunction(Criteria.CriteriaOperator op, Expression argument)
			: base(op, argument, 21)
		{
		}

		protected override double Compute(ref CalculationEngine.EvalState state, double value)
		{
			return Checked(ref state, Math.Exp(value));
		}
	}

	/// <summary>
	/// FACT of the integer part of the number; #NUM! for negative numbers and past 170!, the
	/// last that fits in a double.
	/// </summary>
	internal sealed class FactFunction : NumericUnaryFunction
	{
		internal FactFunction(Criteria.CriteriaOperator op, Expression argument)
			: base(op, argument, 184)
		{
		}

		protected override double Compute(ref CalculationEngine.EvalState state, double value)
		{
			if (value >= 0.0 && value < 171.0)
			{
				return DoubleMath.Factorial((int)value);
			}
			state.SetError(ValueError.Num);
			return 0.0;
		}
	}

	/// <summary>FISHER: 0.5 * ln((1 + x) / (1 - x)); #NUM! unless -1 &lt; x &lt; 1.</summary>
	internal sealed class FisherFunction : NumericUnaryFunction
	{
		internal FisherFunction(Criteria.CriteriaOperator op, Expression argument)
			: base(op, argument, 283)
		{
		}

		protected override double Compute(ref CalculationEngine.EvalState state, double value)
		{
			if (value > -1.0 && value < 1.0)
			{
				return Checked(ref state, 0.5 * Math.Log((1.0 + value) / (1.0 - value)));
			}
			state.SetError(ValueError.Num);
			return 0.0;
		}
	}

	/// <summary>FISHERINV: the inverse of FISHER, (e^2y - 1) / (e^2y + 1), which is tanh(y).</summary>
	internal sealed class FisherInvFunction : NumericUnaryFunction
	{
		internal FisherInvFunction(Criteria.CriteriaOperator op, Expression argument)
			: base(op, argument, 284)
		{
		}

		protected override double Compute(ref CalculationEngine.EvalState state, double value)
		{
			return Checked(ref state, Math.Tanh(value));
		}
	}

	/// <summary>GAMMALN: ln Γ(x); #NUM! for x &lt;= 0.</summary>
	internal sealed class GammaLnFunction : NumericUnaryFunction
	{
		internal GammaLnFunction(Criteria.CriteriaOperator op, Expression argument)
			: base(op, argument, 271)
		{
		}

		protected override double Compute(ref CalculationEngine.EvalState state, double value)
		{
			if (value > 0.0)
			{
				return Checked(ref state, LogGamma.LogGamma2(value));
			}
			state.SetError(ValueError.Num);
			return 0.0;
		}
	}

	/// <summary>INT: down to the next integer, so INT(-1.5) is -2.</summary>
	internal sealed class IntFunction : NumericUnaryFunction
	{
		internal IntFunction(Criteria.CriteriaOperator op, Expression argument)
			: base(op, argument, 25)
		{
		}

		protected override double Compute(ref CalculationEngine.EvalState state, double value)
		{
			return Math.Floor(value);
		}
	}

	/// <summary>SQRT; #NUM! for negative numbers.</summary>
	internal sealed class SqrtFunction : NumericUnaryFunction
	{
		internal SqrtFunction(Criteria.CriteriaOperator op, Expression argument)
			: base(op, argument, 20)
		{
		}

		protected override double Compute(ref CalculationEngine.EvalState state, double value)
		{
			if (value >= 0.0)
			{
				return Checked(ref state, Math.Sqrt(value));
			}
			state.SetError(ValueError.Num);
			return 0.0;
		}
	}

	/// <summary>
	/// CEILING(number, significance): away from zero to a multiple of significance. A positive
	/// number with a negative significance is #NUM!, a significance of 0 gives 0.
	/// </summary>
	internal sealed class CeilingFunction : NumericBinaryFunction
	{
		internal CeilingFunction(Criteria.CriteriaOperator op, Expression number, Expression significance)
			: base(op, number, significance, 288)
		{
		}

		protected override double Compute(ref CalculationEngine.EvalState state, double number, double significance)
		{
			if (number > 0.0 && significance < 0.0)
			{
				state.SetError(ValueError.Num);
				return 0.0;
			}
			if (significance == 0.0 || number == 0.0)
			{
				return 0.0;
			}
			return NumericUnaryFunction.Checked(ref state, Math.Ceiling(NumericUnaryFunction.Steps(number, significance)) * significance);
		}
	}

	/// <summary>
	/// FLOOR(number, significance): toward zero to a multiple of significance. A significance of
	/// 0 is #DIV/0!, a positive number with a negative significance #NUM!.
	/// </summary>
	internal sealed class FloorFunction : NumericBinaryFunction
	{
		internal FloorFunction(Criteria.CriteriaOperator op, Expression number, Expression significance)
			: base(op, number, significance, 285)
		{
		}

		protected override double Compute(ref CalculationEngine.EvalState state, double number, double significance)
		{
			if (number > 0.0 && significance < 0.0)
			{
				state.SetError(ValueError.Num);
				return 0.0;
			}
			if (significance == 0.0)
			{
				if (number == 0.0)
				{
					return 0.0;
				}
				state.SetError(ValueError.Div0);
				return 0.0;
			}
			return NumericUnaryFunction.Checked(ref state, Math.Floor(NumericUnaryFunction.Steps(number, significance)) * significance);
		}
	}

	/// <summary>
	/// COMBIN(n, k): the number of ways to choose k of n, both taken as integers. #NUM! when
	/// either is negative or k is above n.
	/// </summary>
	internal sealed class CombinFunction : NumericBinaryFunction
	{
		internal CombinFunction(Criteria.CriteriaOperator op, Expression total, Expression chosen)
			: base(op, total, chosen, 276)
		{
		}

		protected override double Compute(ref CalculationEngine.EvalState state, double total, double chosen)
		{
			if (total >= 0.0 && chosen >= 0.0 && total < 2147483648.0 && (int)chosen <= (int)total)
			{
				return NumericUnaryFunction.Checked(ref state, DiscreteDistributions.BinomialCoefficient((int)total, (int)chosen));
			}
			state.SetError(ValueError.Num);
			return 0.0;
		}
	}
}
