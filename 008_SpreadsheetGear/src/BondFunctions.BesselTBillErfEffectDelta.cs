/*
 * Computes worksheet-style numeric functions: modified Bessel K and Bessel Y of integer order,
 * Treasury-bill equivalent yield, price and money-market yield, the error function and its
 * complement, two compound-rate conversions and an equality test. Most classes expose three entry
 * points: EvaluateAt reads consecutive slots of state.ᜨ() starting at index, EvaluateAsRecord
 * writes into a ValueSink, and EvaluateAsDoubleValue returns a double, which Evaluate then passes
 * to its result. Each entry point checks the argument count and hands the numbers to one private
 * compute method. Those compute methods return 0 when state.fra() is true, pass ValueError.Num to
 * state.ᜀ on bad input, and pass good results through state.ᜇ. The three T-bill classes share
 * SecurityFunctionBase, which validates dates and the rate before ComputeYield does its
 * arithmetic, and ErfcFunction reuses ErfFunction's static routines.
 */
using System;
using SpreadsheetGear;

internal partial class BondFunctions
{
	internal partial class BesselK : ArgumentEvaluator
	{
		/// <summary>
		/// Natural log of double.MaxValue: Math.Exp overflows above it, so for x beyond it exp(-x)
		/// underflows to 0 and ComputeK returns 0.
		/// </summary>
		private static double maxExpArgument = 709.782712893384;
		/// <summary>
		/// 2^-53: both K series stop once the newest term is no more than this fraction of the
		/// running sum.
		/// </summary>
		private static double epsilon = 1.1102230246251565E-16;
		/// <summary>
		/// The Euler–Mascheroni constant; -eulerGamma is the digamma value at 1 and starts every
		/// psi sum below.
		/// </summary>
		private static double eulerGamma = 0.5772156649015329;
		/// <summary>
		/// Integer orders above this are rejected with the Num error.
		/// </summary>
		private static double maxOrder = 31.0;

		/// <summary>
		/// Rejects negative orders and truncates fractional ones before computing, so an order of
		/// 2.9 is evaluated as K of order 2.
		/// </summary>
		private double EvaluateChecked(ref CalculationEngine.EvalState state, double x, double order)
		{
			if (!state.fra())
			{
				if (order < 0.0)
				{
					state.ᜀ(ValueError.Num);
				}
				else
				{
					order = Math.Floor(order);
					return state.ᜇ(ComputeK(ref state, order, x));
				}
			}
			return 0.0;
		}

		/// <summary>
		/// Computes K of integer order n at x. It uses the logarithmic power series for x up to
		/// 9.55 and the large-argument asymptotic expansion beyond that. Orders above maxOrder and
		/// x ≤ 0 pass the Num error and return double.MaxValue.
		/// </summary>
		private double ComputeK(ref CalculationEngine.EvalState state, double order, double x)
		{
			// Takes the absolute value before truncating to int, so a negative order is treated
			// like its positive counterpart.
			int n = (int)((!(order < 0.0)) ? order : (0.0 - order));
			double k;
			if (n > maxOrder)
			{
				state.ᜀ(ValueError.Num);
				return double.MaxValue;
			}
			if (x <= 0.0)
			{
				state.ᜀ(ValueError.Num);
				return double.MaxValue;
			}
			if (x <= 9.55)
			{
				double result = 0.0;
				// quarterSquare = x²/4 is the ratio that links successive power-series terms.
				double quarterSquare = 0.25 * x * x;
				double factorial = 1.0;
				double psiSum = 0.0;
				double power = 1.0;
				double twoOverX = 2.0 / x;
				// For n > 0 the result has a finite sum of n terms, built first; n = 0 skips
				// straight to the infinite series.
				if (n > 0)
				{
					psiSum = 0.0 - eulerGamma;
					k = 1.0;
					// After this loop, factorial holds n! and psiSum holds ψ(n) = -γ + 1 + 1/2 + …
					// + 1/(n-1). For n = 3: factorial = 2·3 = 6 and psiSum = -γ + 1.5.
					for (int i = 1; i < n; i++)
					{
						psiSum += 1.0 / k;
						k += 1.0;
						factorial *= k;
					}
					// power starts at 2/x and is multiplied by 2/x once per pass of the j loop,
					// n-1 times, so it reaches (2/x)^n.
					power = twoOverX;
					if (n == 1)
					{
						// With n = 1 the finite sum is just 0.5·0!·(2/x), which is 1/x.
						result = 1.0 / x;
					}
					else
					{
						// coefficient starts at n!/n = (n-1)!, and dividing by n-j each pass
						// leaves (n-j-1)!. k accumulates j! and termPower accumulates (-x²/4)^j,
						// so each term is (n-j-1)!/j!·(-x²/4)^j.
						double coefficient = factorial / n;
						k = 1.0;
						double sum = coefficient;
						double negQuarterSquare = 0.0 - quarterSquare;
						double termPower = 1.0;
						for (int j = 1; j < n; j++)
						{
							coefficient /= n - j;
							k *= j;
							termPower *= negQuarterSquare;
							double term = coefficient * termPower / k;
							sum += term;
							// Stops with the Num error before the sum or the next multiplication
							// of power would exceed double.MaxValue; the power check only applies
							// when 2/x > 1, that is when x < 2.
							if (double.MaxValue - Math.Abs(term) < Math.Abs(sum) || (twoOverX > 1.0 && double.MaxValue / twoOverX < power))
							{
								state.ᜀ(ValueError.Num);
								return double.MaxValue;
							}
							power *= twoOverX;
						}
						sum *= 0.5;
						double magnitude = Math.Abs(sum);
						// Checks both orderings of the product sum·power for overflow before
						// forming it.
						if ((power > 1.0 && double.MaxValue / power < magnitude) || (magnitude > 1.0 && double.MaxValue / magnitude < power))
						{
							state.ᜀ(ValueError.Num);
							return double.MaxValue;
						}
						result = sum * power;
					}
				}
				// logTerm is 2·ln(x/2). It carries the logarithmic part of K, folded into each
				// series term below.
				double logTerm = 2.0 * Math.Log(0.5 * x);
				double psi = 0.0 - eulerGamma;
				double weight;
				// psi starts at ψ(1) and psiSum at ψ(n+1); weight starts at 1/n!, the k = 0
				// coefficient of (x²/4)^k/(k!(n+k)!).
				if (n == 0)
				{
					psiSum = psi;
					weight = 1.0;
				}
				else
				{
					psiSum += 1.0 / n;
					weight = 1.0 / factorial;
				}
				// Each term is (ψ(k+1) + ψ(n+k+1) - 2ln(x/2))·(x²/4)^k/(k!(n+k)!). The loop
				// advances weight by (x²/4)/(k(k+n)) and adds the next harmonic reciprocal to both
				// psi sums.
				double series = (psi + psiSum - logTerm) * weight;
				k = 1.0;
				do
				{
					weight *= quarterSquare / (k * (k + n));
					psi += 1.0 / k;
					psiSum += 1.0 / (k + n);
					series += (psi + psiSum - logTerm) * weight;
					k += 1.0;
				}
				while (Math.Abs(weight / series) > epsilon);
				// Scales by (x/2)^n/2 and applies (-1)^n. For n = 0 the leading term becomes
				// 0.5·(-2γ - 2ln(x/2)) = -γ - ln(x/2).
				series = 0.5 * series / power;
				if ((n & 1) != 0)
				{
					series = 0.0 - series;
				}
				result += series;
				return result;
			}
			// Past this point exp(-x) underflows, so 0 is returned directly.
			if (x > maxExpArgument)
			{
				return 0.0;
			}
			k = n;
			// mu = 4n², the quantity that appears in each factor (mu - (2m+1)²) of the asymptotic
			// series.
			double mu = 4.0 * k * k;
			double oddNumber = 1.0;
			double eightX = 8.0 * x;
			double index = 1.0;
			double asymptoticTerm = 1.0;
			double asymptoticSum = asymptoticTerm;
			double previousMagnitude = double.MaxValue;
			double factor;
			// Each term is the previous one times (mu - (2m+1)²)/((m+1)·8x). For n = 0 and x = 10
			// the first term is -1/80. The loop stops when a term grows once m ≥ n, since the
			// series has started to diverge and that term is not added, or when the term falls to
			// epsilon relative to the sum.
			for (int m = 0; true; m++)
			{
				factor = mu - oddNumber * oddNumber;
				asymptoticTerm = asymptoticTerm * factor / (index * eightX);
				double termMagnitude = Math.Abs(asymptoticTerm);
				if (m >= n && termMagnitude > previousMagnitude)
				{
					break;
				}
				previousMagnitude = termMagnitude;
				asymptoticSum += asymptoticTerm;
				index += 1.0;
				oddNumber += 2.0;
				if (Math.Abs(asymptoticTerm / asymptoticSum) <= epsilon)
				{
					break;
				}
			}
			// K ≈ e^-x·√(π/(2x))·asymptoticSum.
			double asymptoticResult = Math.Exp(0.0 - x) * Math.Sqrt(Math.PI / (2.0 * x)) * asymptoticSum;
			return asymptoticResult;
		}
	}

	internal class BesselY : ArgumentEvaluator
	{
		/// <summary>
		/// The constants are π/4, √(2/π), 2/π and 3π/4, used by the Y0 and Y1 approximations.
		/// </summary>
		private static readonly double quarterPi = 0.7853981633974483;
		private static readonly double sqrtTwoOverPi = 0.7978845608028654;
		private static readonly double twoOverPi = 0.6366197723675814;
		private static readonly double threeQuarterPi = 2.356194490192345;

		internal BesselY(CalculationEngine engine, Criteria.CriteriaOperator kind, Expression[] arguments, Expression source)
			: base(engine, kind, FunctionFlags.ᜈ | FunctionFlags.ᜏ, arguments, source)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			result.ᜁ(EvaluateAsDoubleValue(ref state));
		}

		/// <summary>
		/// Takes x from slot index and the order from slot index + 1.
		/// </summary>
		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			if (CheckCountExact(ref state, 2))
			{
				double x = ReadNumberValue(ref state, state.ᜨ()[index]);
				double order = ReadNumberValue(ref state, state.ᜨ()[index + 1]);
				if (!state.fra())
				{
					result.ᜁ(ComputeYOrder(ref state, x, order));
				}
			}
		}

		/// <summary>
		/// On a wrong argument count, or when state.fra() is true after reading, state.ᜃ(ref sink)
		/// is called in place of writing a number.
		/// </summary>
		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			if (CheckCountExact(ref state, 2))
			{
				double x = ReadNumber(ref state, gmk[0]);
				double order = ReadNumber(ref state, gmk[1]);
				if (!state.fra())
				{
					sink.ᜀ(ref state, ComputeYOrder(ref state, x, order));
				}
				else
				{
					state.ᜃ(ref sink);
				}
			}
			else
			{
				state.ᜃ(ref sink);
			}
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			if (CheckCountExact(ref state, 2))
			{
				return ComputeYOrder(ref state, ReadNumber(ref state, gmk[0]), ReadNumber(ref state, gmk[1]));
			}
			return 0.0;
		}

		/// <summary>
		/// Rejects negative orders with Num and truncates the rest, so an order of 2.7 is computed
		/// as order 2.
		/// </summary>
		private double ComputeYOrder(ref CalculationEngine.EvalState state, double x, double order)
		{
			if (!state.fra())
			{
				if (order < 0.0)
				{
					state.ᜀ(ValueError.Num);
				}
				else
				{
					order = Math.Floor(order);
					return state.ᜇ(ComputeYFractional(ref state, order, x));
				}
			}
			return 0.0;
		}

		/// <summary>
		/// J of a non-integer order v at x &gt; 0 by its power series: the sum over k of (-1)^k
		/// (x/2)^(2k+v) / (k! Gamma(k+v+1)), each term taken through logarithms so that large
		/// factorials do not overflow.
		/// </summary>
		private static double FractionalJ(double order, double x)
		{
			double logHalfX = Math.Log(0.5 * x);
			double sum = 0.0;
			for (int k = 0; k < 500; k++)
			{
				int sign;
				double logGamma = LogGamma.LogGammaWithSign(k + order + 1.0, out sign);
				double term = Math.Exp((2.0 * k + order) * logHalfX - LogGamma.LogGamma2(k + 1.0) - logGamma) * sign;
				if ((k & 1) == 1)
				{
					term = -term;
				}
				sum += term;
				// The stop test only applies once k exceeds x, because the series terms grow until
				// k passes x. The loop is capped at 500 terms.
				if (k > x && Math.Abs(term) <= 1E-17 * Math.Abs(sum))
				{
					break;
				}
			}
			return sum;
		}

		/// <summary>
		/// Whole-number orders go to ComputeYInteger. Any other order uses Y_v = (cos(vπ)·J_v -
		/// J_-v)/sin(vπ), built from FractionalJ.
		/// </summary>
		private double ComputeYFractional(ref CalculationEngine.EvalState state, double order, double x)
		{
			if (Math.Floor(order) == order)
			{
				return ComputeYInteger(ref state, (int)order, x);
			}
			double angle = Math.PI * order;
			return (Math.Cos(angle) * FractionalJ(order, x) - FractionalJ(0.0 - order, x)) / Math.Sin(angle);
		}

		private double ComputeYInteger(ref CalculationEngine.EvalState state, int order, double x)
		{
			// Y of order -n equals (-1)^n times Y of order n, so odd negative orders flip the
			// sign.
			int sign = 1;
			if (order < 0)
			{
				order = -order;
				if ((order & 1) == 1)
				{
					sign = -1;
				}
			}
			if (order == 0)
			{
				return (double)sign * ComputeY0(ref state, x);
			}
			if (order == 1)
			{
				return (double)sign * ComputeY1(ref state, x);
			}
			// Orders 0 and 1 return before this point and rely on ComputeY0 and ComputeY1 for
			// their own x ≤ 0 checks.
			if (x <= 0.0)
			{
				state.ᜀ(ValueError.Num);
				return double.MinValue;
			}
			double previous = ComputeY0(ref state, x);
			double current = ComputeY1(ref state, x);
			int i = 1;
			double twiceIndex = 2 * i;
			double next;
			// Upward recurrence Y_(i+1) = (2i/x)·Y_i - Y_(i-1). For order 2 the loop runs once and
			// gives 2·Y1/x - Y0.
			do
			{
				next = twiceIndex * current / x - previous;
				previous = current;
				current = next;
				twiceIndex += 2.0;
				i++;
			}
			while (i < order);
			return (double)sign * next;
		}

		/// <summary>
		/// For 0 &lt; x ≤ 5, uses a rational function of x² plus twoOverPi·ln(x) times
		/// BesselJFunction.ᜂ(x). Beyond 5, uses amplitude and phase rationals in 25/x². Passes the
		/// Num error and returns double.MinValue for x ≤ 0.
		/// </summary>
		private double ComputeY0(ref CalculationEngine.EvalState state, double x)
		{
			double value;
			double square;
			if (x <= 5.0)
			{
				if (x <= 0.0)
				{
					state.ᜀ(ValueError.Num);
					return double.MinValue;
				}
				square = x * x;
				value = (((((((15592.436785523574 * square - 1.466392959039716E+07) * square + 5.435264770518765E+09) * square - 9.821360657179115E+11) * square + 8.75906394395367E+13) * square - 3.466283033847297E+15) * square + 4.4273326857256984E+16) * square - 1.8495080043698668E+16) / (((((((square + 1041.2835366425984) * square + 626107.330137135) * square + 2.6891963339381415E+08) * square + 8.64002487103935E+10) * square + 2.0297961275010555E+13) * square + 3.1715775284297505E+15) * square + 2.5059625617265306E+17);
				value += twoOverPi * Math.Log(x) * BesselJFunction.ᜂ(x);
				return value;
			}
			value = 5.0 / x;
			square = 25.0 / (x * x);
			double amplitude = ((((((0.0007969367292973471 * square + 0.08283523921074408) * square + 1.239533716464143) * square + 5.447250030587687) * square + 8.74716500199817) * square + 5.303240382353949) * square + 1.0) / ((((((0.0009244088105588637 * square + 0.08562884743544745) * square + 1.2535274390105895) * square + 5.470977403304171) * square + 8.761908832370695) * square + 5.306052882353947) * square + 1.0);
			double phase = (((((((-0.011366383889846916 * square - 1.2825271867050931) * square - 19.553954425773597) * square - 93.20601521237683) * square - 177.68116798048806) * square - 147.07750515495118) * square - 51.41053267665993) * square - 6.050143506007285) / (((((((square + 64.3178256118178) * square + 856.4300259769806) * square + 3882.4018360540163) * square + 7240.467741956525) * square + 5930.727011873169) * square + 2062.0933166032783) * square + 242.0057402402914);
			double shifted = x - quarterPi;
			// Large-x form: √(2/(πx))·(amplitude·sin(x - π/4) + (5/x)·phase·cos(x - π/4)).
			return (amplitude * Math.Sin(shifted) + value * phase * Math.Cos(shifted)) * sqrtTwoOverPi / Math.Sqrt(x);
		}

		/// <summary>
		/// Same structure as ComputeY0. The small-x part is x times a rational function in x² plus
		/// twoOverPi·(BesselJFunction.ᜁ(x)·ln x - 1/x), and the large-x part shifts by 3π/4 in
		/// place of π/4.
		/// </summary>
		private double ComputeY1(ref CalculationEngine.EvalState state, double x)
		{
			double value;
			double square;
			if (x <= 5.0)
			{
				if (x <= 0.0)
				{
					state.ᜀ(ValueError.Num);
					return double.MinValue;
				}
				square = x * x;
				value = x * (((((1.2632047479017804E+09 * square - 6.473558763791603E+11) * square + 1.1450951154182373E+14) * square - 8.127702555013251E+15) * square + 2.024394757135949E+17) * square - 7.788771962659501E+17) / ((((((((square + 594.3015923461282) * square + 235564.09294306856) * square + 7.348119444597217E+07) * square + 1.8760131610870617E+10) * square + 3.8823127749623857E+12) * square + 6.205577271469538E+14) * square + 6.871410873553005E+16) * square + 3.9727060811656064E+18);
				value += twoOverPi * (BesselJFunction.ᜁ(x) * Math.Log(x) - 1.0 / x);
				return value;
			}
			value = 5.0 / x;
			square = value * value;
			double amplitude = ((((((0.0007621256162081731 * square + 0.07313970569409176) * square + 1.1271960812968493) * square + 5.112079511468076) * square + 8.424045901417724) * square + 5.214515986823615) * square + 1.0) / ((((((0.0005713231280725487 * square + 0.06884559087544954) * square + 1.105142326340617) * square + 5.073863861286015) * square + 8.399855543276042) * square + 5.209828486823619) * square + 1.0);
			double phase = (((((((0.05108625947501766 * square + 4.982138729512334) * square + 75.82382841325453) * square + 366.7796093601508) * square + 710.8563049989261) * square + 597.4896124006136) * square + 211.68875710057213) * square + 25.207020585802372) / (((((((square + 74.23732770356752) * square + 1056.4488603826283) * square + 4986.410583376536) * square + 9562.318924047562) * square + 7997.041604473507) * square + 2826.1927851763908) * square + 336.0936078106983);
			double shifted = x - threeQuarterPi;
			return (amplitude * Math.Sin(shifted) + value * phase * Math.Cos(shifted)) * sqrtTwoOverPi / Math.Sqrt(x);
		}
	}

	/// <summary>
	/// Reads three numbers (settlement, maturity and a rate or price) and defers to the subclass's
	/// ComputeYield. Subclasses call ValidateSecurityArgs first.
	/// </summary>
	internal abstract class SecurityFunctionBase : FunctionBase
	{
		internal SecurityFunctionBase(CalculationEngine engine, Criteria.CriteriaOperator kind, Expression[] arguments, Expression source, bool flag)
			: base(engine, kind, FunctionFlags.ᜈ | FunctionFlags.ᜏ, arguments, source, flag)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			result.ᜁ(EvaluateAsDoubleValue(ref state));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			if (CheckCountExact(ref state, 3))
			{
				double settlement = ReadNumberValue(ref state, state.ᜨ()[index]);
				double maturity = ReadNumberValue(ref state, state.ᜨ()[index + 1]);
				double rate = ReadNumberValue(ref state, state.ᜨ()[index + 2]);
				if (!state.fra())
				{
					result.ᜁ(ComputeYield(ref state, settlement, maturity, rate));
				}
			}
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			if (CheckCountExact(ref state, 3))
			{
				double settlement = ReadNumber(ref state, epd[0]);
				double maturity = ReadNumber(ref state, epd[1]);
				double rate = ReadNumber(ref state, epd[2]);
				if (!state.fra())
				{
					sink.ᜀ(ref state, ComputeYield(ref state, settlement, maturity, rate));
				}
				else
				{
					state.ᜃ(ref sink);
				}
			}
			else
			{
				state.ᜃ(ref sink);
			}
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			if (CheckCountExact(ref state, 3))
			{
				return ComputeYield(ref state, ReadNumber(ref state, epd[0]), ReadNumber(ref state, epd[1]), ReadNumber(ref state, epd[2]));
			}
			return 0.0;
		}

		/// <summary>
		/// Truncates both dates to whole days through the ref parameters, so callers see the
		/// floored values. Fails with Num if settlement is outside the accepted date range,
		/// maturity fails IsValidFractionalDays, rate ≤ 0, settlement is after maturity, or the
		/// basis-1 year fraction between them exceeds 1. Equal dates pass.
		/// </summary>
		internal bool ValidateSecurityArgs(ref CalculationEngine.EvalState state, ref double settlement, ref double maturity, double rate)
		{
			settlement = Math.Floor(settlement);
			maturity = Math.Floor(maturity);
			bool flag = FlagValue();
			if (!DateValue.IsInDateRange(settlement, flag) || !DateValue.IsValidFractionalDays(maturity, flag) || rate <= 0.0 || settlement > maturity || YearFracFunction.CalculateYearFraction(ref state, (int)settlement, (int)maturity, 1, flag) > 1.0)
			{
				state.ᜀ(ValueError.Num);
				return false;
			}
			return true;
		}

		internal abstract double ComputeYield(ref CalculationEngine.EvalState state, double settlement, double maturity, double rate);
	}

	internal class TBillEqFunction : SecurityFunctionBase
	{
		internal TBillEqFunction(CalculationEngine engine, Criteria.CriteriaOperator kind, Expression[] arguments, Expression source, bool flag)
			: base(engine, kind, arguments, source, flag)
		{
		}

		/// <summary>
		/// Bond-equivalent yield from a discount rate. Terms up to 182 days use the simple form;
		/// longer ones solve the quadratic that compounds over half-years.
		/// </summary>
		internal override double ComputeYield(ref CalculationEngine.EvalState state, double settlement, double maturity, double discount)
		{
			if (ValidateSecurityArgs(ref state, ref settlement, ref maturity, discount))
			{
				double days = maturity - settlement;
				if (days <= 182.0)
				{
					// Example: discount 0.0914 over 120 days gives 365·0.0914/(360 - 10.968) ≈
					// 0.0956. A negative yield, which arises when discount·days exceeds 360,
					// passes Num.
					double yield = state.ᜇ(365.0 * discount / (360.0 - discount * (maturity - settlement)));
					if (yield < 0.0)
					{
						state.ᜀ(ValueError.Num);
					}
					else
					{
						return state.ᜇ(yield);
					}
				}
				else
				{
					double years = days / 365.0;
					double scaled = discount * days;
					// With price factor P = 1 - discount·days/360, the ratio scaled/(scaled - 360)
					// equals 1 - 1/P. The positive root of the quadratic in yield is then (-years
					// + root)/(years - 0.5).
					double root = Math.Sqrt(years * years - (2.0 * years - 1.0) * (scaled / (scaled - 360.0)));
					double yield = (0.0 - years + root) / (years - 0.5);
					if (yield < 0.0)
					{
						state.ᜀ(ValueError.Num);
					}
					else
					{
						return state.ᜇ(yield);
					}
				}
			}
			return 0.0;
		}
	}

	internal class TBillPrice : SecurityFunctionBase
	{
		internal TBillPrice(CalculationEngine engine, Criteria.CriteriaOperator kind, Expression[] arguments, Expression source, bool flag)
			: base(engine, kind, arguments, source, flag)
		{
		}

		internal override double ComputeYield(ref CalculationEngine.EvalState state, double settlement, double maturity, double discount)
		{
			if (ValidateSecurityArgs(ref state, ref settlement, ref maturity, discount))
			{
				// Price per 100 face value: discount 0.09 over 180 days gives 100·(1 - 0.045) =
				// 95.5. A price ≤ 0 passes Num.
				double price = 100.0 * (1.0 - discount * (maturity - settlement) / 360.0);
				if (price <= 0.0)
				{
					state.ᜀ(ValueError.Num);
				}
				return state.ᜇ(price);
			}
			return 0.0;
		}
	}

	internal class TBillMoneyMarketYield : SecurityFunctionBase
	{
		internal TBillMoneyMarketYield(CalculationEngine engine, Criteria.CriteriaOperator kind, Expression[] arguments, Expression source, bool flag)
			: base(engine, kind, arguments, source, flag)
		{
		}

		internal override double ComputeYield(ref CalculationEngine.EvalState state, double settlement, double maturity, double price)
		{
			if (ValidateSecurityArgs(ref state, ref settlement, ref maturity, price))
			{
				// The price is validated as the rate argument, so it must be positive. Example:
				// price 98.45 over 150 days gives (1.55/98.45)·(360/150) ≈ 0.0378.
				return state.ᜇ((100.0 - price) / price * (360.0 / (maturity - settlement)));
			}
			return 0.0;
		}
	}

	internal class ErfFunction : ArgumentEvaluator
	{
		/// <summary>
		/// When variant is 59, a second argument is accepted; otherwise exactly one is.
		/// </summary>
		private int variant;
		private static double maxExpArgument = 709.782712893384;

		internal ErfFunction(CalculationEngine engine, Criteria.CriteriaOperator kind, Expression[] arguments, Expression source, int variant)
			: base(engine, kind, FunctionFlags.ᜈ | FunctionFlags.ᜏ, arguments, source)
		{
			this.variant = variant;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			result.ᜁ(EvaluateAsDoubleValue(ref state));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			if (CheckCountRange(ref state, 1, (variant == 59) ? 2 : 1))
			{
				double lower = ReadNumberValue(ref state, state.ᜨ()[index]);
				double upper = 0.0;
				if (ᜍ() == 2)
				{
					upper = ReadNumberValue(ref state, state.ᜨ()[index + 1]);
				}
				if (!state.fra())
				{
					result.ᜁ(ComputeDistribution(ref state, lower, upper));
				}
			}
		}

		/// <summary>
		/// When ᜐ() is true, each argument is evaluated into an operand from state.ᜍ(), after
		/// state.ᝀ(). Arguments for which emx() is true are prepared in place of evaluated. The
		/// result is then computed from the operands' ᜎ values.
		/// </summary>
		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand result)
		{
			if (ᜐ())
			{
				if (CheckCountRange(ref state, 1, (variant == 59) ? 2 : 1))
				{
					// The flag and depth are saved before any operand is taken. After the result
					// is set, the depth growth since entry goes to state.ᜆ and the flag goes back
					// through RestoreArrayMode.
					bool savedFlag = state.ᝁ();
					int savedDepth = state.ᜫ();
					double upper = 0.0;
					state.ᝀ();
					Operand operand = state.ᜍ();
					Expression argument = epd[0];
					if (argument.emx())
					{
						argument.PrepareOperand(ref state, operand);
					}
					else
					{
						argument.Evaluate(ref state, operand);
					}
					double lower = operand.ᜎ(ref state);
					if (ᜍ() == 2)
					{
						state.ᝀ();
						Operand secondOperand = state.ᜍ();
						argument = epd[1];
						if (argument.emx())
						{
							argument.PrepareOperand(ref state, secondOperand);
						}
						else
						{
							argument.Evaluate(ref state, secondOperand);
						}
						upper = secondOperand.ᜎ(ref state);
					}
					result.ᜁ(ComputeDistribution(ref state, lower, upper));
					state.ᜆ(state.ᜫ() - savedDepth);
					state.RestoreArrayMode(savedFlag);
				}
				else
				{
					result.ᜁ(ref state, state.fqu());
				}
			}
			else
			{
				Evaluate(ref state, result);
			}
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			if (CheckCountRange(ref state, 1, (variant == 59) ? 2 : 1))
			{
				double lower = ReadNumber(ref state, epd[0]);
				double upper = 0.0;
				if (ᜍ() == 2)
				{
					upper = ReadNumber(ref state, epd[1]);
				}
				if (!state.fra())
				{
					sink.ᜀ(ref state, ComputeDistribution(ref state, lower, upper));
				}
				else
				{
					state.ᜃ(ref sink);
				}
			}
			else
			{
				state.ᜃ(ref sink);
			}
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			if (CheckCountRange(ref state, 1, (variant == 59) ? 2 : 1))
			{
				// The second argument is read before the first in this path.
				double upper = 0.0;
				if (ᜍ() == 2)
				{
					upper = ReadNumber(ref state, epd[1]);
				}
				return ComputeDistribution(ref state, ReadNumber(ref state, epd[0]), upper);
			}
			return 0.0;
		}

		/// <summary>
		/// With one argument, returns erf(lower). With two, returns erf(upper) - erf(lower), the
		/// error-function mass between the bounds.
		/// </summary>
		private double ComputeDistribution(ref CalculationEngine.EvalState state, double lower, double upper)
		{
			if (!state.fra())
			{
				double value = 0.0;
				if (ᜍ() == 1)
				{
					value = StandardNormalCdf(lower);
				}
				else
				{
					double upperValue = StandardNormalCdf(upper);
					value = upperValue - StandardNormalCdf(lower);
				}
				return state.ᜇ(value);
			}
			return 0.0;
		}

		/// <summary>
		/// Returns erf(value): a rational approximation in value² for |value| ≤ 1, and 1 -
		/// erfc(value) outside it. At value 0 the result is 0, and the function is odd.
		/// </summary>
		internal static double StandardNormalCdf(double value)
		{
			// This function and ComplementaryErrorFunction call each other only on disjoint ranges
			// (|v| > 1 here, |v| < 1 there), so at |v| = 1 both compute directly and neither
			// recursion repeats.
			if (Math.Abs(value) > 1.0)
			{
				return 1.0 - ComplementaryErrorFunction(value);
			}
			double square = value * value;
			double numerator = (((9.604973739870516 * square + 90.02601972038427) * square + 2232.005345946843) * square + 7003.325141128051) * square + 55592.30130103949;
			double denominator = ((((square + 33.56171416475031) * square + 521.3579497801527) * square + 4594.323829709801) * square + 22629.000061389095) * square + 49267.39426086359;
			return value * numerator / denominator;
		}

		/// <summary>
		/// Returns erfc(value) = 1 - erf(value). It uses e^(-v²) times a rational function in |v|,
		/// with one set of coefficients below 8 and another at 8 and above. Negative inputs use
		/// erfc(-x) = 2 - erfc(x).
		/// </summary>
		internal static double ComplementaryErrorFunction(double value)
		{
			double magnitude = Math.Abs(value);
			if (magnitude < 1.0)
			{
				return 1.0 - StandardNormalCdf(value);
			}
			double exponent = (0.0 - value) * value;
			// If -v² is below -maxExpArgument, e^(-v²) underflows, so the code falls through to
			// the limits: 2 for negative value and 0 for positive.
			if (!(exponent < (0.0 - maxExpArgument)))
			{
				exponent = Math.Exp(exponent);
				double result;
				double denominator;
				if (magnitude < 8.0)
				{
					double numerator = (((((((2.461969814735305E-10 * magnitude + 0.5641895648310689) * magnitude + 7.463210564422699) * magnitude + 48.63719709856814) * magnitude + 196.5208329560771) * magnitude + 526.4451949954773) * magnitude + 934.5285271719576) * magnitude + 1027.5518868951572) * magnitude + 557.5353353693994;
					denominator = (((((((magnitude + 13.228195115474499) * magnitude + 86.70721408859897) * magnitude + 354.9377788878199) * magnitude + 975.7085017432055) * magnitude + 1823.9091668790973) * magnitude + 2246.3376081871097) * magnitude + 1656.6630919416134) * magnitude + 557.5353408177277;
					result = exponent * numerator / denominator;
				}
				else
				{
					double numerator = ((((0.5641895835477551 * magnitude + 1.275366707599781) * magnitude + 5.019050422511805) * magnitude + 6.160210979930536) * magnitude + 7.4097426995044895) * magnitude + 2.9788666537210022;
					denominator = (((((magnitude + 2.2605286322011726) * magnitude + 9.396035249380015) * magnitude + 12.048953980809666) * magnitude + 17.08144507475659) * magnitude + 9.608968090632859) * magnitude + 3.369076451000815;
					result = exponent * numerator / denominator;
				}
				if (value < 0.0)
				{
					result = 2.0 - result;
				}
				// A result that underflowed to exactly 0 also falls through to the same limits.
				if (result != 0.0)
				{
					return result;
				}
			}
			if (value < 0.0)
			{
				return 2.0;
			}
			return 0.0;
		}
	}

	internal class ErfcFunction : ArgumentEvaluator
	{
		internal ErfcFunction(CalculationEngine engine, Criteria.CriteriaOperator kind, Expression[] arguments, Expression source)
			: base(engine, kind, FunctionFlags.ᜈ | FunctionFlags.ᜏ, arguments, source)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			result.ᜁ(EvaluateAsDoubleValue(ref state));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			if (CheckCountExact(ref state, 1))
			{
				double value = ReadNumberValue(ref state, state.ᜨ()[index]);
				if (!state.fra())
				{
					result.ᜁ(ComputeErfc(ref state, value));
				}
			}
		}

		/// <summary>
		/// Same pattern as ErfFunction.PrepareOperand, but with one argument, and it calls
		/// state.frn() in place of passing a depth difference to state.ᜆ.
		/// </summary>
		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand result)
		{
			if (ᜐ())
			{
				if (CheckCountExact(ref state, 1))
				{
					bool savedFlag = state.ᝁ();
					state.ᝀ();
					Operand operand = state.ᜍ();
					Expression argument = epd[0];
					if (argument.emx())
					{
						argument.PrepareOperand(ref state, operand);
					}
					else
					{
						argument.Evaluate(ref state, operand);
					}
					double value = operand.ᜎ(ref state);
					result.ᜁ(ComputeErfc(ref state, value));
					state.frn();
					state.RestoreArrayMode(savedFlag);
				}
				else
				{
					result.ᜁ(ref state, state.fqu());
				}
			}
			else
			{
				Evaluate(ref state, result);
			}
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			if (CheckCountExact(ref state, 1))
			{
				double value = ReadNumber(ref state, epd[0]);
				if (!state.fra())
				{
					sink.ᜀ(ref state, ComputeErfc(ref state, value));
				}
				else
				{
					state.ᜃ(ref sink);
				}
			}
			else
			{
				state.ᜃ(ref sink);
			}
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			if (CheckCountExact(ref state, 1))
			{
				return ComputeErfc(ref state, ReadNumber(ref state, epd[0]));
			}
			return 0.0;
		}

		private double ComputeErfc(ref CalculationEngine.EvalState state, double value)
		{
			if (!state.fra())
			{
				return state.ᜇ(ErfFunction.ComplementaryErrorFunction(value));
			}
			return 0.0;
		}
	}

	internal class CompoundInterest : ArgumentEvaluator
	{
		internal CompoundInterest(CalculationEngine engine, Criteria.CriteriaOperator kind, Expression[] arguments, Expression source)
			: base(engine, kind, FunctionFlags.ᜈ | FunctionFlags.ᜏ, arguments, source)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			result.ᜁ(EvaluateAsDoubleValue(ref state));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			if (CheckCountExact(ref state, 2))
			{
				double rate = ReadNumberValue(ref state, state.ᜨ()[index]);
				double periods = ReadNumberValue(ref state, state.ᜨ()[index + 1]);
				if (!state.fra())
				{
					result.ᜁ(ComputeCompoundGrowth(ref state, rate, periods));
				}
			}
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			if (CheckCountExact(ref state, 2))
			{
				double rate = ReadNumber(ref state, epd[0]);
				double periods = ReadNumber(ref state, epd[1]);
				if (!state.fra())
				{
					sink.ᜀ(ref state, ComputeCompoundGrowth(ref state, rate, periods));
				}
				else
				{
					state.ᜃ(ref sink);
				}
			}
			else
			{
				state.ᜃ(ref sink);
			}
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			if (CheckCountExact(ref state, 2))
			{
				return ComputeCompoundGrowth(ref state, ReadNumber(ref state, epd[0]), ReadNumber(ref state, epd[1]));
			}
			return 0.0;
		}

		/// <summary>
		/// Truncates periods (3.7 becomes 3) and requires rate &gt; 0 and periods ≥ 1, else Num.
		/// The result is DoubleMath.ᜁ of 1 + rate/periods and periods, minus 1.
		/// </summary>
		private double ComputeCompoundGrowth(ref CalculationEngine.EvalState state, double rate, double periods)
		{
			if (!state.fra())
			{
				periods = Math.Floor(periods);
				if (rate > 0.0 && periods >= 1.0)
				{
					return state.ᜇ((DoubleMath.ᜁ(1.0 + rate / periods, periods) - 1.0));
				}
				state.ᜀ(ValueError.Num);
			}
			return 0.0;
		}
	}

	internal class CompoundRateInverse : ArgumentEvaluator
	{
		internal CompoundRateInverse(CalculationEngine engine, Criteria.CriteriaOperator kind, Expression[] arguments, Expression source)
			: base(engine, kind, FunctionFlags.ᜈ | FunctionFlags.ᜏ, arguments, source)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			result.ᜁ(EvaluateAsDoubleValue(ref state));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			if (CheckCountExact(ref state, 2))
			{
				double rate = ReadNumberValue(ref state, state.ᜨ()[index]);
				double periods = ReadNumberValue(ref state, state.ᜨ()[index + 1]);
				if (!state.fra())
				{
					result.ᜁ(ComputePeriodicGrowth(ref state, rate, periods));
				}
			}
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			if (CheckCountExact(ref state, 2))
			{
				double rate = ReadNumber(ref state, epd[0]);
				double periods = ReadNumber(ref state, epd[1]);
				if (!state.fra())
				{
					sink.ᜀ(ref state, ComputePeriodicGrowth(ref state, rate, periods));
				}
				else
				{
					state.ᜃ(ref sink);
				}
			}
			else
			{
				state.ᜃ(ref sink);
			}
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			if (CheckCountExact(ref state, 2))
			{
				return ComputePeriodicGrowth(ref state, ReadNumber(ref state, epd[0]), ReadNumber(ref state, epd[1]));
			}
			return 0.0;
		}

		/// <summary>
		/// Same checks as ComputeCompoundGrowth. The result is periods·(DoubleMath.ᜁ(rate + 1,
		/// 1/periods) - 1), the reverse conversion.
		/// </summary>
		private double ComputePeriodicGrowth(ref CalculationEngine.EvalState state, double rate, double periods)
		{
			if (!state.fra())
			{
				periods = Math.Floor(periods);
				if (rate > 0.0 && periods >= 1.0)
				{
					return state.ᜇ(periods * (DoubleMath.ᜁ(rate + 1.0, 1.0 / periods) - 1.0));
				}
				state.ᜀ(ValueError.Num);
			}
			return 0.0;
		}
	}

	/// <summary>
	/// Takes one or two numbers, with the second defaulting to 0, and returns 1.0 or 0.0 from
	/// ComputeEquality.
	/// </summary>
	internal class DeltaFunction : ArgumentEvaluator
	{
		internal DeltaFunction(CalculationEngine engine, Criteria.CriteriaOperator kind, Expression[] arguments, Expression source)
			: base(engine, kind, FunctionFlags.ᜈ | FunctionFlags.ᜏ, arguments, source)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			result.ᜁ(EvaluateAsDoubleValue(ref state));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			if (CheckCountRange(ref state, 1, 2))
			{
				double first = ReadNumberValue(ref state, state.ᜨ()[index]);
				double second = 0.0;
				if (ᜍ() == 2)
				{
					second = ReadNumberValue(ref state, state.ᜨ()[index + 1]);
				}
				if (!state.fra())
				{
					result.ᜁ(ComputeEquality(ref state, first, second));
				}
			}
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			if (CheckCountRange(ref state, 1, 2))
			{
				double first = ReadNumber(ref state, epd[0]);
				double second = 0.0;
				if (ᜍ() == 2)
				{
					second = ReadNumber(ref state, epd[1]);
				}
				if (!state.fra())
				{
					sink.ᜀ(ref state, ComputeEquality(ref state, first, second));
				}
				else
				{
					state.ᜃ(ref sink);
				}
			}
			else
			{
				state.ᜃ(ref sink);
			}
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			if (CheckCountRange(ref state, 1, 2))
			{
				double first = ReadNumber(ref state, epd[0]);
				double second = 0.0;
				if (ᜍ() == 2)
				{
					second = ReadNumber(ref state, epd[1]);
				}
				return ComputeEquality(ref state, first, second);
			}
			return 0.0;
		}

		/// <summary>
		/// Uses exact double equality, so values differing in the last bit give 0. GeStepFunction
		/// overrides this method to test first ≥ second while reusing the same argument reading.
		/// </summary>
		protected virtual double ComputeEquality(ref CalculationEngine.EvalState state, double first, double second)
		{
			if (!state.fra())
			{
				return state.ᜇ((first == second) ? 1.0 : 0.0);
			}
			return 0.0;
		}
	}
}
