using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using SpreadsheetGear;

internal partial class BondFunctions
{
	/// <summary>
	/// A function of the Analysis ToolPak and later files (called by name, see CreateFunction):
	/// every argument is evaluated into a frame, a single value in an array formula spreads the
	/// function over it (IsArgumentLazy), and Compute works on the frames. The argument count is
	/// checked first (too few #N/A, too many #VALUE!).
	/// </summary>
	internal abstract class ToolPakFunction : FunctionBase
	{
		private readonly int minimum;
		private readonly int maximum;

		protected ToolPakFunction(CalculationEngine engine, Criteria.CriteriaOperator op, FunctionFlags flags, Expression[] arguments, Expression reference, bool date1904, int minimum, int maximum)
			: base(engine, op, flags, arguments, reference, date1904)
		{
			this.minimum = minimum;
			this.maximum = maximum;
		}

		/// <summary>The result from the arguments in frames index and on.</summary>
		protected abstract void Compute(ref CalculationEngine.EvalState state, Operand[] frames, int index, NumericResult result);

		/// <summary>Whether argument position is a range or array taken whole (not spread).</summary>
		protected virtual bool IsList(int position)
		{
			return false;
		}

		internal override bool IsArgumentLazy(int index)
		{
			return !this.IsList(index);
		}

		/// <summary>Argument position is given and not left empty.</summary>
		protected bool Has(int position)
		{
			return position < this.ᜍ() && !this.epd[position].gld();
		}

		/// <summary>Each argument into a frame of its own, spread over array arguments, then EvaluateAt.</summary>
		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			this.ApplyArgumentArray(ref state, result, this.epd);
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			if (!this.CheckCountRange(ref state, this.minimum, this.maximum))
			{
				result.SetError(state.GetError());
				return;
			}
			this.Compute(ref state, state.GetFrames(), index, result);
			if (state.HasError() && !result.IsError())
			{
				result.SetError(state.GetError());
			}
		}

		/// <summary>A number argument, truncated when whole is set.</summary>
		protected double Number(ref CalculationEngine.EvalState state, Operand operand, bool whole)
		{
			double value = this.ReadNumberValue(ref state, operand);
			return whole ? Math.Truncate(value) : value;
		}

		/// <summary>
		/// The numbers of a range, array or value, by rows; text and truth values of a reference are
		/// left out, an error is passed on. With strict every value must be a number (#VALUE!).
		/// </summary>
		internal static List<double> Numbers(ref CalculationEngine.EvalState state, Operand operand, bool strict)
		{
			List<double> numbers = new List<double>();
			if (operand.IsScalar())
			{
				if (operand.IsError())
				{
					state.SetError(operand.GetError());
				}
				else if (!operand.IsEmpty())
				{
					numbers.Add(operand.ToNumber(ref state));
				}
				return numbers;
			}
			int rows;
			int columns;
			Operand grid = BondFunctions.ReadGrid(ref state, operand, out rows, out columns);
			NumericResult item = new NumericResult();
			for (int r = 0; r < rows && !state.HasError(); r++)
			{
				for (int c = 0; c < columns; c++)
				{
					grid.CopyElementTo(ref state, r, c, item);
					if (item.IsError())
					{
						state.SetError(item.GetError());
						break;
					}
					if (item.IsNumber())
					{
						numbers.Add(item.GetNumber());
					}
					else if (strict)
					{
						state.SetError(ValueError.Value);
						break;
					}
				}
			}
			return numbers;
		}

		/// <summary>The whole days of a holidays argument.</summary>
		protected HashSet<int> Holidays(ref CalculationEngine.EvalState state, Operand[] frames, int index, int position)
		{
			HashSet<int> days = new HashSet<int>();
			if (this.Has(position))
			{
				foreach (double day in ToolPakFunction.Numbers(ref state, frames[index + position], false))
				{
					days.Add((int)Math.Floor(day));
				}
			}
			return days;
		}

		/// <summary>The day of the week of a serial, 1 (Sunday) to 7.</summary>
		protected int WeekdayOf(int serial)
		{
			DateValue date = default(DateValue);
			date.AssignDays(serial, this.FlagValue());
			return date.DayOfWeek;
		}

		/// <summary>
		/// The days off of a weekend argument, indexed by the day of the week (1 Sunday): 1 to 7 two
		/// days (1 Saturday and Sunday), 11 to 17 one day (11 Sunday), or seven 0/1 characters from
		/// Monday. Null (with the error set) when it is no weekend: #NUM! for a number, #VALUE! for
		/// text.
		/// </summary>
		protected static bool[] Weekend(ref CalculationEngine.EvalState state, Operand operand, bool given)
		{
			bool[] off = new bool[8];
			if (!given)
			{
				off[1] = off[7] = true;
				return off;
			}
			operand.ᜑ(ref state);
			if (operand.IsText())
			{
				string mask = operand.elt.ToString();
				if (mask.Length != 7 || mask == "1111111")
				{
					state.SetError(ValueError.Value);
					return null;
				}
				for (int i = 0; i < 7; i++)
				{
					if (mask[i] != '0' && mask[i] != '1')
					{
						state.SetError(ValueError.Value);
						return null;
					}
					// Monday is day 2; the seventh character is Sunday (day 1).
					off[(i + 1) % 7 + 1] = mask[i] == '1';
				}
				return off;
			}
			double number = operand.ToNumber(ref state);
			if (state.HasError())
			{
				return null;
			}
			int code = (int)number;
			if (code >= 1 && code <= 7)
			{
				// 1 Saturday and Sunday, 2 Sunday and Monday ... 7 Friday and Saturday.
				off[(code + 5) % 7 + 1] = true;
				off[(code + 6) % 7 + 1] = true;
				return off;
			}
			if (code >= 11 && code <= 17)
			{
				off[code - 10] = true;
				return off;
			}
			state.SetError(ValueError.Num);
			return null;
		}
	}

	/// <summary>The present value of cash flows at dates: the sum of value / (1 + rate)^((date - first date) / 365).</summary>
	internal static double DatedPresentValue(double rate, List<double> values, List<double> dates)
	{
		double total = 0.0;
		for (int i = 0; i < values.Count; i++)
		{
			total += values[i] / Math.Pow(1.0 + rate, (dates[i] - dates[0]) / 365.0);
		}
		return total;
	}

	/// <summary>
	/// The values and whole dates of XNPV and XIRR: as many of each (else #NUM!), numbers only
	/// (#VALUE!), no date before the first (#NUM!).
	/// </summary>
	internal static bool ReadCashFlows(ref CalculationEngine.EvalState state, Operand valueArgument, Operand dateArgument, out List<double> values, out List<double> dates)
	{
		values = ToolPakFunction.Numbers(ref state, valueArgument, true);
		dates = ToolPakFunction.Numbers(ref state, dateArgument, true);
		if (state.HasError())
		{
			return false;
		}
		if (values.Count != dates.Count || values.Count == 0)
		{
			state.SetError(ValueError.Num);
			return false;
		}
		for (int i = 0; i < dates.Count; i++)
		{
			dates[i] = Math.Truncate(dates[i]);
			if (dates[i] < 0.0 || dates[i] < dates[0])
			{
				state.SetError(ValueError.Num);
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// XIRR(values, dates, [guess]): the rate at which the dated cash flows have a present value
	/// of 0 (Newton's method from guess, 0.1 by default). The values need a positive and a
	/// negative number, and the search must converge, else #NUM!.
	/// </summary>
	internal sealed class XirrFunction : ToolPakFunction
	{
		internal XirrFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] arguments, Expression reference, bool date1904)
			: base(engine, op, FunctionFlags.ReturnsNumber | FunctionFlags.Financial, arguments, reference, date1904, 2, 3)
		{
		}

		protected override bool IsList(int position)
		{
			return position < 2;
		}

		protected override void Compute(ref CalculationEngine.EvalState state, Operand[] frames, int index, NumericResult result)
		{
			double guess = this.Has(2) ? this.Number(ref state, frames[index + 2], false) : 0.1;
			List<double> values;
			List<double> dates;
			if (state.HasError() || !BondFunctions.ReadCashFlows(ref state, frames[index], frames[index + 1], out values, out dates))
			{
				return;
			}
			bool positive = false;
			bool negative = false;
			foreach (double value in values)
			{
				positive |= value > 0.0;
				negative |= value < 0.0;
			}
			if (!(positive && negative) || guess <= -1.0)
			{
				result.SetError(ref state, ValueError.Num);
				return;
			}
			double rate = guess;
			for (int step = 0; step < 100; step++)
			{
				double value = 0.0;
				double slope = 0.0;
				for (int i = 0; i < values.Count; i++)
				{
					double years = (dates[i] - dates[0]) / 365.0;
					double factor = Math.Pow(1.0 + rate, years);
					value += values[i] / factor;
					slope -= years * values[i] / (factor * (1.0 + rate));
				}
				if (slope == 0.0 || double.IsNaN(value) || double.IsInfinity(value))
				{
					break;
				}
				double next = rate - value / slope;
				if (next <= -1.0)
				{
					next = (rate - 1.0) / 2.0;
				}
				if (Math.Abs(next - rate) <= 1E-10 * Math.Max(1.0, Math.Abs(rate)))
				{
					result.SetCheckedNumber(ref state, next);
					return;
				}
				rate = next;
			}
			result.SetError(ref state, ValueError.Num);
		}
	}

	/// <summary>XNPV(rate, values, dates): the present value of the dated cash flows at rate (see DatedPresentValue).</summary>
	internal sealed class XnpvFunction : ToolPakFunction
	{
		internal XnpvFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] arguments, Expression reference, bool date1904)
			: base(engine, op, FunctionFlags.ReturnsNumber | FunctionFlags.Financial, arguments, reference, date1904, 3, 3)
		{
		}

		protected override bool IsList(int position)
		{
			return position > 0;
		}

		protected override void Compute(ref CalculationEngine.EvalState state, Operand[] frames, int index, NumericResult result)
		{
			double rate = this.Number(ref state, frames[index], false);
			List<double> values;
			List<double> dates;
			if (state.HasError() || !BondFunctions.ReadCashFlows(ref state, frames[index + 1], frames[index + 2], out values, out dates))
			{
				return;
			}
			if (rate <= -1.0)
			{
				result.SetError(ref state, ValueError.Num);
				return;
			}
			result.SetCheckedNumber(ref state, BondFunctions.DatedPresentValue(rate, values, dates));
		}
	}

	/// <summary>
	/// GCD and LCM(number1, ...): the greatest common divisor and the least common multiple of
	/// the whole parts of the numbers (of ranges and arrays too). A number below 0 or from 2^53 is
	/// #NUM!.
	/// </summary>
	internal abstract class DivisorFunction : ToolPakFunction
	{
		protected DivisorFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] arguments, Expression reference)
			: base(engine, op, FunctionFlags.ReturnsNumber | FunctionFlags.Financial, arguments, reference, false, 1, 255)
		{
		}

		protected override bool IsList(int position)
		{
			return true;
		}

		protected abstract double Combine(double total, double number);

		protected override void Compute(ref CalculationEngine.EvalState state, Operand[] frames, int index, NumericResult result)
		{
			double total = double.NaN;
			for (int i = 0; i < this.ᜍ(); i++)
			{
				foreach (double value in ToolPakFunction.Numbers(ref state, frames[index + i], true))
				{
					double number = Math.Truncate(value);
					if (number < 0.0 || number >= DoubleMath.Limits.MaxTruncatable)
					{
						result.SetError(ref state, ValueError.Num);
						return;
					}
					total = double.IsNaN(total) ? number : this.Combine(total, number);
				}
				if (state.HasError())
				{
					return;
				}
			}
			result.SetNumber(double.IsNaN(total) ? 0.0 : total);
		}

		protected static double Gcd(double a, double b)
		{
			while (b != 0.0)
			{
				double rest = a % b;
				a = b;
				b = rest;
			}
			return a;
		}
	}

	internal sealed class GcdFunction : DivisorFunction
	{
		internal GcdFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] arguments, Expression reference)
			: base(engine, op, arguments, reference)
		{
		}

		protected override double Combine(double total, double number)
		{
			return DivisorFunction.Gcd(total, number);
		}
	}

	internal sealed class LcmFunction : DivisorFunction
	{
		internal LcmFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] arguments, Expression reference)
			: base(engine, op, arguments, reference)
		{
		}

		protected override double Combine(double total, double number)
		{
			if (total == 0.0 || number == 0.0)
			{
				return 0.0;
			}
			return total / DivisorFunction.Gcd(total, number) * number;
		}
	}

	/// <summary>SERIESSUM(x, n, m, coefficients): the sum of coefficient(i) * x^(n + i * m); a coefficient that is no number is #VALUE!.</summary>
	internal sealed class SeriesSumFunction : ToolPakFunction
	{
		internal SeriesSumFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] arguments, Expression reference)
			: base(engine, op, FunctionFlags.ReturnsNumber | FunctionFlags.Financial, arguments, reference, false, 4, 4)
		{
		}

		protected override bool IsList(int position)
		{
			return position == 3;
		}

		protected override void Compute(ref CalculationEngine.EvalState state, Operand[] frames, int index, NumericResult result)
		{
			double x = this.Number(ref state, frames[index], false);
			double n = this.Number(ref state, frames[index + 1], false);
			double m = this.Number(ref state, frames[index + 2], false);
			List<double> coefficients = ToolPakFunction.Numbers(ref state, frames[index + 3], true);
			if (state.HasError())
			{
				return;
			}
			double total = 0.0;
			for (int i = 0; i < coefficients.Count; i++)
			{
				total += coefficients[i] * Math.Pow(x, n + i * m);
			}
			result.SetCheckedNumber(ref state, total);
		}
	}

	/// <summary>
	/// NETWORKDAYS(start, end, [holidays]) and NETWORKDAYS.INTL(start, end, [weekend],
	/// [holidays]): the working days from start to end, both counted (negative when end comes
	/// first), leaving out the weekend (Saturday and Sunday by default) and the holidays.
	/// </summary>
	internal class NetworkDaysFunction : ToolPakFunction
	{
		private readonly bool international;

		internal NetworkDaysFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] arguments, Expression reference, bool date1904)
			: this(engine, op, arguments, reference, date1904, false)
		{
		}

		protected NetworkDaysFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] arguments, Expression reference, bool date1904, bool international)
			: base(engine, op, FunctionFlags.ReturnsNumber | FunctionFlags.Financial, arguments, reference, date1904, 2, international ? 4 : 3)
		{
			this.international = international;
		}

		protected override bool IsList(int position)
		{
			return position == (this.international ? 3 : 2);
		}

		protected override void Compute(ref CalculationEngine.EvalState state, Operand[] frames, int index, NumericResult result)
		{
			double start = this.Number(ref state, frames[index], true);
			double end = this.Number(ref state, frames[index + 1], true);
			bool[] off = ToolPakFunction.Weekend(ref state, this.international && this.Has(2) ? frames[index + 2] : null, this.international && this.Has(2));
			HashSet<int> holidays = this.Holidays(ref state, frames, index, this.international ? 3 : 2);
			if (state.HasError() || off == null)
			{
				return;
			}
			if (!DateValue.IsInDateRange(start, this.FlagValue()) || !DateValue.IsInDateRange(end, this.FlagValue()))
			{
				result.SetError(ref state, ValueError.Num);
				return;
			}
			int first = (int)Math.Min(start, end);
			int last = (int)Math.Max(start, end);
			int weekday = this.WeekdayOf(first);
			int count = 0;
			for (int day = first; day <= last; day++)
			{
				if (!off[weekday] && !holidays.Contains(day))
				{
					count++;
				}
				weekday = weekday % 7 + 1;
			}
			result.SetNumber(start <= end ? count : -count);
		}
	}

	internal sealed class NetworkDaysIntlFunction : NetworkDaysFunction
	{
		internal NetworkDaysIntlFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] arguments, Expression reference, bool date1904)
			: base(engine, op, arguments, reference, date1904, true)
		{
		}
	}

	/// <summary>
	/// WORKDAY(start, days, [holidays]) and WORKDAY.INTL(start, days, [weekend], [holidays]): the
	/// date days working days after start (before it when days is negative), skipping the weekend
	/// and the holidays. A date off the calendar is #NUM!.
	/// </summary>
	internal class WorkdayFunction : ToolPakFunction
	{
		private readonly bool international;

		internal WorkdayFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] arguments, Expression reference, bool date1904)
			: this(engine, op, arguments, reference, date1904, false)
		{
		}

		protected WorkdayFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] arguments, Expression reference, bool date1904, bool international)
			: base(engine, op, FunctionFlags.ReturnsNumber | FunctionFlags.Financial, arguments, reference, date1904, 2, international ? 4 : 3)
		{
			this.international = international;
		}

		protected override bool IsList(int position)
		{
			return position == (this.international ? 3 : 2);
		}

		protected override void Compute(ref CalculationEngine.EvalState state, Operand[] frames, int index, NumericResult result)
		{
			double start = this.Number(ref state, frames[index], true);
			double days = this.Number(ref state, frames[index + 1], true);
			bool[] off = ToolPakFunction.Weekend(ref state, this.international && this.Has(2) ? frames[index + 2] : null, this.international && this.Has(2));
			HashSet<int> holidays = this.Holidays(ref state, frames, index, this.international ? 3 : 2);
			if (state.HasError() || off == null)
			{
				return;
			}
			if (!DateValue.IsInDateRange(start, this.FlagValue()))
			{
				result.SetError(ref state, ValueError.Num);
				return;
			}
			int day = (int)start;
			int weekday = this.WeekdayOf(day);
			int step = days < 0.0 ? -1 : 1;
			for (double left = Math.Abs(days); left > 0.0; )
			{
				day += step;
				weekday = (weekday + step + 6) % 7 + 1;
				if (!DateValue.IsInDateRange(day, this.FlagValue()))
				{
					result.SetError(ref state, ValueError.Num);
					return;
				}
				if (!off[weekday] && !holidays.Contains(day))
				{
					left--;
				}
			}
			result.SetNumber(day);
		}
	}

	internal sealed class WorkdayIntlFunction : WorkdayFunction
	{
		internal WorkdayIntlFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] arguments, Expression reference, bool date1904)
			: base(engine, op, arguments, reference, date1904, true)
		{
		}
	}

	/// <summary>COMPLEX(real, imaginary, [suffix]): the complex number as text (3+4i); the suffix is "i" (default) or "j", else #VALUE!.</summary>
	internal sealed class ComplexFunction : ToolPakFunction
	{
		internal ComplexFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] arguments, Expression reference)
			: base(engine, op, FunctionFlags.ReturnsText | FunctionFlags.Financial, arguments, reference, false, 2, 3)
		{
		}

		protected override void Compute(ref CalculationEngine.EvalState state, Operand[] frames, int index, NumericResult result)
		{
			double real = this.Number(ref state, frames[index], false);
			double imaginary = this.Number(ref state, frames[index + 1], false);
			char suffix = 'i';
			if (this.Has(2))
			{
				CharBuffer text = new CharBuffer(2);
				frames[index + 2].ToText(ref state, ref text);
				string given = text.ToString();
				if (given.Length != 0)
				{
					if (given != "i" && given != "j")
					{
						result.SetError(ref state, ValueError.Value);
						return;
					}
					suffix = given[0];
				}
			}
			if (state.HasError())
			{
				return;
			}
			result.SetText(OperandValue.Format(real, imaginary, suffix));
		}
	}

	/// <summary>
	/// DOLLARDE(dollar, fraction) and DOLLARFR(dollar, fraction): a price written as a fraction
	/// (1.02 for 1 2/16 with fraction 16) as a decimal number and back. A fraction below 0 is
	/// #NUM!, from 0 to below 1 #DIV/0!.
	/// </summary>
	internal class DollarDeFunction : ToolPakFunction
	{
		private readonly bool toDecimal;

		internal DollarDeFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] arguments, Expression reference)
			: this(engine, op, arguments, reference, true)
		{
		}

		protected DollarDeFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] arguments, Expression reference, bool toDecimal)
			: base(engine, op, FunctionFlags.ReturnsNumber | FunctionFlags.Financial, arguments, reference, false, 2, 2)
		{
			this.toDecimal = toDecimal;
		}

		protected override void Compute(ref CalculationEngine.EvalState state, Operand[] frames, int index, NumericResult result)
		{
			double dollar = this.Number(ref state, frames[index], false);
			double fraction = this.Number(ref state, frames[index + 1], true);
			if (state.HasError())
			{
				return;
			}
			if (fraction < 0.0)
			{
				result.SetError(ref state, ValueError.Num);
				return;
			}
			if (fraction < 1.0)
			{
				result.SetError(ref state, ValueError.Div0);
				return;
			}
			double whole = Math.Truncate(dollar);
			double part = dollar - whole;
			double scale = Math.Pow(10.0, Math.Ceiling(Math.Log10(fraction)));
			result.SetCheckedNumber(ref state, this.toDecimal ? whole + part * scale / fraction : whole + part * fraction / scale);
		}
	}

	internal sealed class DollarFrFunction : DollarDeFunction
	{
		internal DollarFrFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] arguments, Expression reference)
			: base(engine, op, arguments, reference, false)
		{
		}
	}

	/// <summary>
	/// AMORLINC(cost, purchased, first period end, salvage, period, rate, [basis]): the French
	/// linear depreciation of a period: the first period prorated by the year fraction from the
	/// purchase, then cost * rate a year until only salvage is left. A negative cost, salvage or
	/// period, salvage above cost, a rate not above 0 or a basis outside 0, 1, 3 and 4 is #NUM!.
	/// </summary>
	internal sealed class AmorLincFunction : ToolPakFunction
	{
		internal AmorLincFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] arguments, Expression reference, bool date1904)
			: base(engine, op, FunctionFlags.ReturnsNumber | FunctionFlags.Financial, arguments, reference, date1904, 6, 7)
		{
		}

		protected override void Compute(ref CalculationEngine.EvalState state, Operand[] frames, int index, NumericResult result)
		{
			double cost = this.Number(ref state, frames[index], false);
			double purchased = this.Number(ref state, frames[index + 1], true);
			double firstPeriod = this.Number(ref state, frames[index + 2], true);
			double salvage = this.Number(ref state, frames[index + 3], false);
			double period = this.Number(ref state, frames[index + 4], true);
			double rate = this.Number(ref state, frames[index + 5], false);
			double basis = this.Has(6) ? this.Number(ref state, frames[index + 6], true) : 0.0;
			if (state.HasError())
			{
				return;
			}
			if (cost < 0.0 || salvage < 0.0 || salvage > cost || period < 0.0 || rate <= 0.0 || basis < 0.0 || basis > 4.0 || basis == 2.0 || purchased > firstPeriod)
			{
				result.SetError(ref state, ValueError.Num);
				return;
			}
			double yearly = cost * rate;
			double first = YearFracFunction.CalculateYearFraction(ref state, (int)purchased, (int)firstPeriod, (int)basis, this.FlagValue()) * rate * cost;
			if (state.HasError())
			{
				return;
			}
			double full = Math.Floor((cost - salvage - first) / yearly);
			double depreciation;
			if (period == 0.0)
			{
				depreciation = first;
			}
			else if (period <= full)
			{
				depreciation = yearly;
			}
			else if (period == full + 1.0)
			{
				depreciation = cost - salvage - yearly * full - first;
			}
			else
			{
				depreciation = 0.0;
			}
			result.SetCheckedNumber(ref state, Math.Max(depreciation, 0.0));
		}
	}

	/// <summary>MULTINOMIAL(number1, ...): (sum of the numbers)! over the product of their factorials (of the whole parts); a number below 0 is #NUM!.</summary>
	internal sealed class MultinomialFunction : ToolPakFunction
	{
		internal MultinomialFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] arguments, Expression reference)
			: base(engine, op, FunctionFlags.ReturnsNumber | FunctionFlags.Financial, arguments, reference, false, 1, 255)
		{
		}

		protected override bool IsList(int position)
		{
			return true;
		}

		protected override void Compute(ref CalculationEngine.EvalState state, Operand[] frames, int index, NumericResult result)
		{
			double sum = 0.0;
			double logResult = 0.0;
			for (int i = 0; i < this.ᜍ(); i++)
			{
				foreach (double value in ToolPakFunction.Numbers(ref state, frames[index + i], true))
				{
					double number = Math.Truncate(value);
					if (number < 0.0)
					{
						result.SetError(ref state, ValueError.Num);
						return;
					}
					sum += number;
					logResult -= LogGamma.LogGamma2(number + 1.0);
				}
				if (state.HasError())
				{
					return;
				}
			}
			logResult += LogGamma.LogGamma2(sum + 1.0);
			result.SetCheckedNumber(ref state, Math.Round(Math.Exp(logResult)));
		}
	}

	/// <summary>FVSCHEDULE(principal, rates): the principal grown by every rate of the schedule (an empty cell is 0, text #VALUE!).</summary>
	internal sealed class FvScheduleFunction : ToolPakFunction
	{
		internal FvScheduleFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] arguments, Expression reference)
			: base(engine, op, FunctionFlags.ReturnsNumber | FunctionFlags.Financial, arguments, reference, false, 2, 2)
		{
		}

		protected override bool IsList(int position)
		{
			return position == 1;
		}

		protected override void Compute(ref CalculationEngine.EvalState state, Operand[] frames, int index, NumericResult result)
		{
			double value = this.Number(ref state, frames[index], false);
			int rows;
			int columns;
			Operand rates = BondFunctions.ReadGrid(ref state, frames[index + 1], out rows, out columns);
			NumericResult item = new NumericResult();
			for (int r = 0; r < rows && !state.HasError(); r++)
			{
				for (int c = 0; c < columns; c++)
				{
					rates.CopyElementTo(ref state, r, c, item);
					if (item.IsError())
					{
						state.SetError(item.GetError());
						break;
					}
					if (item.IsEmpty())
					{
						continue;
					}
					if (!item.IsNumber())
					{
						state.SetError(ValueError.Value);
						break;
					}
					value *= 1.0 + item.GetNumber();
				}
			}
			if (!state.HasError())
			{
				result.SetCheckedNumber(ref state, value);
			}
		}
	}

	/// <summary>
	/// CEILING.PRECISE and FLOOR.PRECISE(number, [significance]): the number rounded up (toward
	/// plus infinity) or down to a multiple of the significance, whatever its sign (1 by
	/// default); a significance of 0 gives 0.
	/// </summary>
	internal class CeilingPreciseFunction : ToolPakFunction
	{
		private readonly bool up;

		internal CeilingPreciseFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] arguments, Expression reference)
			: this(engine, op, arguments, reference, true)
		{
		}

		protected CeilingPreciseFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] arguments, Expression reference, bool up)
			: base(engine, op, FunctionFlags.ReturnsNumber | FunctionFlags.Financial, arguments, reference, false, 1, 2)
		{
			this.up = up;
		}

		protected override void Compute(ref CalculationEngine.EvalState state, Operand[] frames, int index, NumericResult result)
		{
			double number = this.Number(ref state, frames[index], false);
			double significance = this.Has(1) ? Math.Abs(this.Number(ref state, frames[index + 1], false)) : 1.0;
			if (state.HasError())
			{
				return;
			}
			if (significance == 0.0 || number == 0.0)
			{
				result.SetNumber(0.0);
				return;
			}
			double quotient = number / significance;
			// A quotient that misses a whole number only by rounding error counts as that number.
			double nearest = Math.Round(quotient);
			if (Math.Abs(quotient - nearest) <= 1E-12 * Math.Max(1.0, Math.Abs(nearest)))
			{
				quotient = nearest;
			}
			result.SetCheckedNumber(ref state, (this.up ? Math.Ceiling(quotient) : Math.Floor(quotient)) * significance);
		}
	}

	internal sealed class FloorPreciseFunction : CeilingPreciseFunction
	{
		internal FloorPreciseFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] arguments, Expression reference)
			: base(engine, op, arguments, reference, false)
		{
		}
	}

	/// <summary>
	/// AGGREGATE(function, options, reference1, ...) or (function, options, array, k): function 1
	/// to 13 (AVERAGE, COUNT, COUNTA, MAX, MIN, PRODUCT, STDEV.S, STDEV.P, SUM, VAR.S, VAR.P,
	/// MEDIAN, MODE.SNGL) of the values, 14 to 19 (LARGE, SMALL, PERCENTILE.INC, QUARTILE.INC,
	/// PERCENTILE.EXC, QUARTILE.EXC) with k. options 0 to 7 leave out cells holding SUBTOTAL or
	/// AGGREGATE (0 to 3), hidden rows (1, 3, 5, 7) and errors (2, 3, 6, 7). Another function or
	/// option, or a k out of range, is #VALUE! or #NUM!.
	/// </summary>
	internal sealed class AggregateFunction : ToolPakFunction
	{
		internal AggregateFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] arguments, Expression reference)
			: base(engine, op, FunctionFlags.ReturnsNumber | FunctionFlags.Financial, arguments, reference, false, 3, 255)
		{
		}

		protected override bool IsList(int position)
		{
			return position >= 2;
		}

		protected override void Compute(ref CalculationEngine.EvalState state, Operand[] frames, int index, NumericResult result)
		{
			int function = (int)this.Number(ref state, frames[index], true);
			int options = this.Has(1) ? (int)this.Number(ref state, frames[index + 1], true) : 0;
			if (state.HasError())
			{
				return;
			}
			if (function < 1 || function > 19 || options < 0 || options > 7)
			{
				result.SetError(ref state, ValueError.Value);
				return;
			}
			bool withK = function >= 14;
			if (withK && this.ᜍ() != 4)
			{
				result.SetError(ref state, ValueError.Value);
				return;
			}
			double k = withK ? this.Number(ref state, frames[index + 3], false) : 0.0;
			bool skipSubtotals = options <= 3;
			bool skipHidden = (options & 1) != 0;
			bool skipErrors = options == 2 || options == 3 || options == 6 || options == 7;
			List<double> values = new List<double>();
			int filled = 0;
			NumericResult cell = new NumericResult();
			int last = withK ? 3 : this.ᜍ();
			for (int i = 2; i < last && !state.HasError(); i++)
			{
				Operand source = frames[index + i];
				Worksheet2 sheet = source.IsReference() ? source.GetSheet() as Worksheet2 : null;
				for (int a = 0; a < source.GetAreaCount() && !state.HasError(); a++)
				{
					Operand part = source;
					Range2 area = default(Range2);
					if (source.IsReference())
					{
						source.GetArea(out area, a);
						part = new Operand();
						part.SetReference(source, area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn());
					}
					int rows;
					int columns;
					Operand grid = BondFunctions.ReadGrid(ref state, part, out rows, out columns);
					for (int r = 0; r < rows && !state.HasError(); r++)
					{
						if (skipHidden && sheet != null && !sheet.IsRowVisible(area.FirstRow() + r))
						{
							continue;
						}
						for (int c = 0; c < columns; c++)
						{
							if (skipSubtotals && sheet != null && RangeVisitor.HoldsSubtotal(sheet.GetFormula(area.FirstRow() + r, area.FirstColumn() + c)))
							{
								continue;
							}
							grid.CopyElementTo(ref state, r, c, cell);
							if (cell.IsError())
							{
								if (skipErrors)
								{
									continue;
								}
								if (function != 2 && function != 3)
								{
									state.SetError(cell.GetError());
									break;
								}
							}
							if (!cell.IsEmpty())
							{
								filled++;
							}
							if (cell.IsNumber())
							{
								values.Add(cell.GetNumber());
							}
						}
					}
				}
			}
			if (state.HasError())
			{
				return;
			}
			double answer;
			ValueError error = AggregateFunction.Apply(function, values, filled, k, out answer);
			if (error != ValueError.None)
			{
				result.SetError(ref state, error);
				return;
			}
			result.SetCheckedNumber(ref state, answer);
		}

		private static ValueError Apply(int function, List<double> values, int filled, double k, out double answer)
		{
			answer = 0.0;
			int count = values.Count;
			double sum = 0.0;
			foreach (double value in values)
			{
				sum += value;
			}
			switch (function)
			{
				case 1:
					if (count == 0)
					{
						return ValueError.Div0;
					}
					answer = sum / count;
					return ValueError.None;
				case 2:
					answer = count;
					return ValueError.None;
				case 3:
					answer = filled;
					return ValueError.None;
				case 4:
				case 5:
					for (int i = 0; i < count; i++)
					{
						if (i == 0 || (function == 5 ? values[i] < answer : values[i] > answer))
						{
							answer = values[i];
						}
					}
					return ValueError.None;
				case 6:
					answer = count == 0 ? 0.0 : 1.0;
					foreach (double value in values)
					{
						answer *= value;
					}
					return ValueError.None;
				case 9:
					answer = sum;
					return ValueError.None;
				case 7:
				case 8:
				case 10:
				case 11:
				{
					bool sample = function == 7 || function == 10;
					if (count < (sample ? 2 : 1))
					{
						return ValueError.Div0;
					}
					double mean = sum / count;
					double squares = 0.0;
					foreach (double value in values)
					{
						squares += (value - mean) * (value - mean);
					}
					double variance = squares / (sample ? count - 1 : count);
					answer = function <= 8 ? Math.Sqrt(variance) : variance;
					return ValueError.None;
				}
				case 13:
				{
					// The value that occurs most often, the first such one; no repeats is #N/A.
					int best = 0;
					for (int i = 0; i < count; i++)
					{
						int times = 0;
						for (int j = 0; j < count; j++)
						{
							if (values[j] == values[i])
							{
								times++;
							}
						}
						if (times > best)
						{
							best = times;
							answer = values[i];
						}
					}
					return best > 1 ? ValueError.None : ValueError.NA;
				}
			}
			if (count == 0)
			{
				return ValueError.Num;
			}
			values.Sort();
			switch (function)
			{
				case 12:
					answer = (count % 2 == 1) ? values[count / 2] : (values[count / 2 - 1] + values[count / 2]) / 2.0;
					return ValueError.None;
				case 14:
				case 15:
				{
					int rank = (int)Math.Ceiling(k);
					if (rank < 1 || rank > count)
					{
						return ValueError.Num;
					}
					answer = function == 14 ? values[count - rank] : values[rank - 1];
					return ValueError.None;
				}
				case 16:
				case 17:
				{
					double p = function == 17 ? Math.Truncate(k) / 4.0 : k;
					if (p < 0.0 || p > 1.0)
					{
						return ValueError.Num;
					}
					double position = p * (count - 1);
					int below = (int)Math.Floor(position);
					answer = below + 1 < count ? values[below] + (position - below) * (values[below + 1] - values[below]) : values[below];
					return ValueError.None;
				}
				default:
				{
					double p = function == 19 ? Math.Truncate(k) / 4.0 : k;
					double position = p * (count + 1);
					if (p <= 0.0 || p >= 1.0 || position < 1.0 || position > count)
					{
						return ValueError.Num;
					}
					int below = (int)Math.Floor(position);
					answer = below < count ? values[below - 1] + (position - below) * (values[below] - values[below - 1]) : values[below - 1];
					return ValueError.None;
				}
			}
		}
	}

	/// <summary>
	/// BAHTTEXT(number): the amount in Thai words, baht and satang (the number rounded to two
	/// decimals): ... บาทถ้วน for whole baht, ... บาท ... สตางค์ otherwise; a negative amount
	/// begins with ลบ.
	/// </summary>
	internal sealed class BahtTextFunction : ToolPakFunction
	{
		private static readonly string[] Digits = new string[] { "ศูนย์", "หนึ่ง", "สอง", "สาม", "สี่", "ห้า", "หก", "เจ็ด", "แปด", "เก้า" };
		private static readonly string[] Places = new string[] { "", "สิบ", "ร้อย", "พัน", "หมื่น", "แสน" };

		internal BahtTextFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] arguments, Expression reference)
			: base(engine, op, FunctionFlags.ReturnsText | FunctionFlags.Financial, arguments, reference, false, 1, 1)
		{
		}

		protected override void Compute(ref CalculationEngine.EvalState state, Operand[] frames, int index, NumericResult result)
		{
			double number = this.Number(ref state, frames[index], false);
			if (state.HasError())
			{
				return;
			}
			double cents = Math.Round(Math.Abs(number) * 100.0, MidpointRounding.AwayFromZero);
			double baht = Math.Floor(cents / 100.0);
			int satang = (int)(cents - baht * 100.0);
			StringBuilder text = new StringBuilder();
			if (number < 0.0 && cents != 0.0)
			{
				text.Append("ลบ");
			}
			if (baht != 0.0)
			{
				BahtTextFunction.AppendAmount(text, baht);
				text.Append("บาท");
			}
			if (satang == 0)
			{
				text.Append(baht == 0.0 ? "ศูนย์บาทถ้วน" : "ถ้วน");
			}
			else
			{
				BahtTextFunction.AppendAmount(text, satang);
				text.Append("สตางค์");
			}
			result.SetText(text.ToString());
		}

		/// <summary>A whole amount in words, a group of six places (up to แสน) a million (ล้าน).</summary>
		private static void AppendAmount(StringBuilder text, double amount)
		{
			double millions = Math.Floor(amount / 1000000.0);
			int rest = (int)(amount - millions * 1000000.0);
			if (millions != 0.0)
			{
				BahtTextFunction.AppendAmount(text, millions);
				text.Append("ล้าน");
			}
			if (rest == 0)
			{
				return;
			}
			bool higher = millions != 0.0;
			for (int place = 5; place >= 0; place--)
			{
				int digit = rest / (int)Math.Pow(10.0, place) % 10;
				if (digit == 0)
				{
					continue;
				}
				if (place == 1)
				{
					// 10 is สิบ, 20 ยี่สิบ.
					if (digit == 2)
					{
						text.Append("ยี่");
					}
					else if (digit != 1)
					{
						text.Append(BahtTextFunction.Digits[digit]);
					}
				}
				else if (place == 0 && digit == 1 && (higher || rest > 1))
				{
					// A final 1 after higher places is เอ็ด.
					text.Append("เอ็ด");
				}
				else
				{
					text.Append(BahtTextFunction.Digits[digit]);
				}
				text.Append(BahtTextFunction.Places[place]);
			}
		}
	}

	/// <summary>
	/// The cube functions (CUBEKPIMEMBER, CUBEMEMBER, CUBEMEMBERPROPERTY, CUBERANKEDMEMBER,
	/// CUBESET, CUBESETCOUNT, CUBEVALUE) read an OLAP connection of the workbook by name; a
	/// workbook here holds no connections, so a connection name is never valid: #NAME? (an error
	/// of an argument comes first).
	/// </summary>
	internal abstract class CubeFunction : ToolPakFunction
	{
		protected CubeFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] arguments, Expression reference, int minimum, int maximum)
			: base(engine, op, FunctionFlags.Volatile | FunctionFlags.Financial, arguments, reference, false, minimum, maximum)
		{
		}

		protected override bool IsList(int position)
		{
			return position > 0;
		}

		protected override void Compute(ref CalculationEngine.EvalState state, Operand[] frames, int index, NumericResult result)
		{
			Operand connection = frames[index];
			connection.ᜑ(ref state);
			if (connection.IsError())
			{
				result.SetError(ref state, connection.GetError());
				return;
			}
			result.SetError(ref state, ValueError.Name);
		}
	}

	internal sealed class CubeKpiMemberFunction : CubeFunction
	{
		internal CubeKpiMemberFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] arguments, Expression reference)
			: base(engine, op, arguments, reference, 3, 4)
		{
		}
	}

	internal sealed class CubeMemberFunction : CubeFunction
	{
		internal CubeMemberFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] arguments, Expression reference)
			: base(engine, op, arguments, reference, 2, 3)
		{
		}
	}

	internal sealed class CubeMemberPropertyFunction : CubeFunction
	{
		internal CubeMemberPropertyFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] arguments, Expression reference)
			: base(engine, op, arguments, reference, 3, 3)
		{
		}
	}

	internal sealed class CubeRankedMemberFunction : CubeFunction
	{
		internal CubeRankedMemberFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] arguments, Expression reference)
			: base(engine, op, arguments, reference, 3, 4)
		{
		}
	}

	internal sealed class CubeSetFunction : CubeFunction
	{
		internal CubeSetFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] arguments, Expression reference)
			: base(engine, op, arguments, reference, 2, 5)
		{
		}
	}

	/// <summary>CUBESETCOUNT(set): the set comes from CUBESET, which has no connection here (#NAME? passed on).</summary>
	internal sealed class CubeSetCountFunction : CubeFunction
	{
		internal CubeSetCountFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] arguments, Expression reference)
			: base(engine, op, arguments, reference, 1, 1)
		{
		}
	}

	internal sealed class CubeValueFunction : CubeFunction
	{
		internal CubeValueFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] arguments, Expression reference)
			: base(engine, op, arguments, reference, 1, 255)
		{
		}
	}

	/// <summary>
	/// SQL.REQUEST(connection, [output], [prompt], query, [names]): runs the query over an ODBC
	/// connection and gives the rows as an array (with the column names first when names is
	/// TRUE). A connection or query that fails is #N/A; output, a reference for the connection
	/// text, is not written.
	/// </summary>
	internal sealed class SqlRequestFunction : ToolPakFunction
	{
		internal SqlRequestFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] arguments, Expression reference)
			: base(engine, op, FunctionFlags.Volatile | FunctionFlags.Financial, arguments, reference, false, 1, 5)
		{
		}

		protected override bool IsList(int position)
		{
			return position == 1;
		}

		protected override void Compute(ref CalculationEngine.EvalState state, Operand[] frames, int index, NumericResult result)
		{
			CharBuffer connection = new CharBuffer(32);
			frames[index].ToText(ref state, ref connection);
			CharBuffer query = new CharBuffer(32);
			if (this.Has(3))
			{
				frames[index + 3].ToText(ref state, ref query);
			}
			bool names = this.Has(4) && frames[index + 4].GetLogical(ref state);
			if (state.HasError())
			{
				return;
			}
			if (query.Length() == 0)
			{
				result.SetError(ref state, ValueError.NA);
				return;
			}
			List<object[]> rows = new List<object[]>();
			try
			{
				using (System.Data.Odbc.OdbcConnection link = new System.Data.Odbc.OdbcConnection(connection.ToString()))
				{
					link.Open();
					using (System.Data.Odbc.OdbcCommand command = new System.Data.Odbc.OdbcCommand(query.ToString(), link))
					using (System.Data.Odbc.OdbcDataReader reader = command.ExecuteReader())
					{
						if (names)
						{
							object[] header = new object[reader.FieldCount];
							for (int c = 0; c < header.Length; c++)
							{
								header[c] = reader.GetName(c);
							}
							rows.Add(header);
						}
						while (reader.Read())
						{
							object[] row = new object[reader.FieldCount];
							reader.GetValues(row);
							rows.Add(row);
						}
					}
				}
			}
			catch (Exception)
			{
				result.SetError(ref state, ValueError.NA);
				return;
			}
			if (rows.Count == 0 || rows[0].Length == 0)
			{
				result.SetError(ref state, ValueError.NA);
				return;
			}
			object[,] values = new object[rows.Count, rows[0].Length];
			for (int r = 0; r < rows.Count; r++)
			{
				for (int c = 0; c < rows[0].Length; c++)
				{
					object value = rows[r][c];
					if (value == null || value is DBNull)
					{
						values[r, c] = null;
					}
					else if (value is string || value is bool)
					{
						values[r, c] = value;
					}
					else if (value is DateTime)
					{
						values[r, c] = DateValue.FromTicks(((DateTime)value).Ticks, this.FlagValue());
					}
					else if (value is IConvertible)
					{
						try
						{
							values[r, c] = Convert.ToDouble(value, CultureInfo.InvariantCulture);
						}
						catch (FormatException)
						{
							values[r, c] = Convert.ToString(value, CultureInfo.InvariantCulture);
						}
					}
					else
					{
						values[r, c] = value.ToString();
					}
				}
			}
			Operand target = result as Operand;
			if (target != null)
			{
				target.SetArray(values);
				return;
			}
			Operand array = new Operand();
			array.SetArray(values);
			array.CopyElementTo(ref state, 0, 0, result);
		}
	}

	/// <summary>IMEXP(complex): e to the power of the complex number, as text.</summary>
	internal partial class ImExpFunction
	{
		internal ImExpFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] arguments, Expression reference)
			: base(engine, op, FunctionFlags.ReturnsText | FunctionFlags.Deferred, arguments, reference)
		{
		}
	}

	/// <summary>BESSELK(x, n): the modified Bessel function of the second kind.</summary>
	internal partial class BesselK
	{
		internal BesselK(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] arguments, Expression reference)
			: base(engine, op, FunctionFlags.ᜈ | FunctionFlags.ᜏ, arguments, reference)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			result.ᜁ(this.EvaluateAsDoubleValue(ref state));
		}

		/// <summary>Exactly two arguments, x then order, from consecutive frames starting at index.</summary>
		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			if (this.CheckCountExact(ref state, 2))
			{
				double x = this.ReadNumberValue(ref state, state.ᜨ()[index]);
				double order = this.ReadNumberValue(ref state, state.ᜨ()[index + 1]);
				if (!state.fra())
				{
					result.ᜁ(this.EvaluateChecked(ref state, x, order));
				}
			}
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			sink.ᜀ(ref state, this.EvaluateAsDoubleValue(ref state));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			if (this.CheckCountExact(ref state, 2))
			{
				return this.EvaluateChecked(ref state, this.ReadNumber(ref state, this.gmk[0]), this.ReadNumber(ref state, this.gmk[1]));
			}
			return 0.0;
		}
	}

	/// <summary>PRICEMAT(settlement, maturity, issue, rate, yield, [basis]).</summary>
	internal partial class AccruedYieldFunction
	{
		internal AccruedYieldFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] arguments, Expression reference, bool date1904)
			: base(engine, op, FunctionFlags.ᜈ | FunctionFlags.ᜏ, arguments, reference, date1904)
		{
		}
	}

	/// <summary>
	/// F.INV(probability, degrees1, degrees2): the x at which the F distribution's cumulative
	/// probability is the given one (through the inverse beta distribution). A probability outside
	/// 0..1 or degrees below 1 is #NUM!.
	/// </summary>
	internal sealed partial class FInvFunction
	{
		private double ᜀ(ref CalculationEngine.EvalState state, double probability, int degrees1, int degrees2)
		{
			if (state.HasError())
			{
				return 0.0;
			}
			if (probability < 0.0 || probability > 1.0 || degrees1 < 1 || degrees2 < 1)
			{
				state.SetError(ValueError.Num);
				return 0.0;
			}
			if (probability == 0.0)
			{
				return 0.0;
			}
			if (probability == 1.0)
			{
				state.SetError(ValueError.Num);
				return 0.0;
			}
			double beta = BetaDistributionMath.InverseBeta(probability, 0.5 * degrees1, 0.5 * degrees2);
			return state.CheckNumber(degrees2 * beta / (degrees1 * (1.0 - beta)));
		}
	}

	/// <summary>
	/// AMORDEGRC(cost, purchased, first period end, salvage, period, rate, [basis]): the French
	/// degressive depreciation of a period: the rate scaled by the life (1.5 below 5 years, 2 up to
	/// 6, 2.5 above), the first period prorated by the year fraction from the purchase and rounded,
	/// half the rest in the last two years. A life between 0-1, 1-2, 2-3 or 4-5 years, basis 2, a
	/// negative cost or salvage or a rate not above 0 is #NUM!.
	/// </summary>
	internal partial class AmorDegrcFunction
	{
		private double ᜀ(ref CalculationEngine.EvalState state, double cost, int purchased, int firstPeriod, double salvage, int period, double rate, int basis)
		{
			if (state.HasError())
			{
				return 0.0;
			}
			if (cost < 0.0 || salvage < 0.0 || salvage > cost || period < 0 || rate <= 0.0 || basis < 0 || basis > 4 || basis == 2 || purchased > firstPeriod)
			{
				state.SetError(ValueError.Num);
				return 0.0;
			}
			double life = 1.0 / rate;
			double coefficient;
			if (life < 3.0)
			{
				coefficient = 1.0;
			}
			else if (life < 5.0)
			{
				coefficient = 1.5;
			}
			else if (life <= 6.0)
			{
				coefficient = 2.0;
			}
			else
			{
				coefficient = 2.5;
			}
			if ((life > 0.0 && life < 1.0) || (life > 1.0 && life < 2.0) || (life > 2.0 && life < 3.0) || (life > 4.0 && life < 5.0))
			{
				state.SetError(ValueError.Num);
				return 0.0;
			}
			rate *= coefficient;
			double depreciation = Math.Round(YearFracFunction.CalculateYearFraction(ref state, purchased, firstPeriod, basis, this.FlagValue()) * rate * cost, MidpointRounding.AwayFromZero);
			if (state.HasError())
			{
				return 0.0;
			}
			cost -= depreciation;
			double rest = cost - salvage;
			for (int n = 0; n < period; n++)
			{
				depreciation = Math.Round(rate * cost, MidpointRounding.AwayFromZero);
				rest -= depreciation;
				if (rest < 0.0)
				{
					// The year the value falls below salvage: the last two years share what is left.
					if (period - n == 0 || period - n == 1)
					{
						return Math.Round(cost * 0.5, MidpointRounding.AwayFromZero);
					}
					return 0.0;
				}
				cost -= depreciation;
			}
			return depreciation;
		}
	}

	internal sealed partial class CouponNumFunction
	{
		/// <summary>The number of coupons from settlement to maturity (ComputeCouponCount).</summary>
		internal static double ᜀ(ref CalculationEngine.EvalState state, int settlement, int maturity, int frequency, int basis, bool use1904)
		{
			return CouponNumFunction.ComputeCouponCount(ref state, settlement, maturity, frequency, basis, use1904);
		}
	}

	internal partial class BesselJFunction
	{
		/// <summary>J0(x), the Bessel function of the first kind of order 0.</summary>
		internal static double ᜂ(double x)
		{
			return BesselJFunction.OfWholeOrder(0, x);
		}

		/// <summary>J1(x), the Bessel function of the first kind of order 1.</summary>
		internal static double ᜁ(double x)
		{
			return BesselJFunction.OfWholeOrder(1, x);
		}

		/// <summary>
		/// J of whole order n at x: (1/pi) times the integral over 0..pi of cos(n t - x sin t), by
		/// the midpoint rule, exact to rounding once it has more points than |x| + n.
		/// </summary>
		private static double OfWholeOrder(int n, double x)
		{
			int points = (int)(Math.Abs(x) + n) + 32;
			double sum = 0.0;
			for (int k = 0; k < points; k++)
			{
				double t = (k + 0.5) * Math.PI / points;
				sum += Math.Cos(n * t - x * Math.Sin(t));
			}
			return sum / points;
		}
	}
}
