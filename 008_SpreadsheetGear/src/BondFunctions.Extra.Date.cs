using System;
using SpreadsheetGear;

internal partial class BondFunctions
{

	/// <summary>Days in each month of a common year (eaf) and of a leap year (eag).</summary>
	private static readonly int[] eaf = new int[] { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };

	private static readonly int[] eag = new int[] { 31, 29, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };

	/// <summary>The last day of the month (1 to 12), with leap years by the legacy rule (1900 is one).</summary>
	internal static int ReadLowTable(int year, int month)
	{
		return LookupMonthTableLegacy(year, month - 1);
	}

	/// <summary>The last day of the month (1 to 12), with leap years by the Gregorian rule.</summary>
	internal static int ReadHighTable(int year, int month)
	{
		return LookupMonthTable(year, month - 1);
	}
	/// <summary>
	/// DATE(year, month, day): the serial of the date. Years below 1900 count from 1900, and
	/// months and days past their ends carry over (DATE(2020, 13, 1) is 1 January 2021).
	/// </summary>
	internal sealed class DateFunction : ExtendedFormula
	{
		internal DateFunction(Criteria.CriteriaOperator op, Expression year, Expression month, Expression day, bool uses1904)
			: base(op, FunctionFlags.ᜈ | FunctionFlags.Deferred, year, month, day, uses1904)
		{
			this.code = 65;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			result.SetNumber(this.EvaluateAsDoubleValue(ref state));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			Operand[] frames = state.GetFrames();
			result.SetNumber(this.Compute(ref state, frames[index].ToNumber(ref state), frames[index + 1].ToNumber(ref state), frames[index + 2].ToNumber(ref state)));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			sink.SetNumber(ref state, this.EvaluateAsDoubleValue(ref state));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			return this.Compute(ref state, this.First.GetDouble(ref state), this.Second.GetDouble(ref state), this.Third.GetDouble(ref state));
		}

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
		{
			state.RangeState.PushNumber(this.EvaluateAsDoubleValue(ref state));
		}

		/// <summary>
		/// The year and month must lie strictly within ±32767 and the day within the int range, so
		/// that their whole parts can be taken; outside them, or for a date out of the date
		/// system's range, the result is #NUM!.
		/// </summary>
		private double Compute(ref CalculationEngine.EvalState state, double year, double month, double day)
		{
			if (year > -32768.0 && year < 32767.0 && month > -32768.0 && month < 32767.0 && day > -2147483648.0 && day < 2147483647.0)
			{
				int serial = DateValue.NormalizeDayCount((int)year, (int)month, (int)day, this.Uses1904DateSystem());
				if (serial >= 0)
				{
					return serial;
				}
			}
			state.SetError(ValueError.Num);
			return 0.0;
		}
	}

	/// <summary>
	/// WEEKDAY(serial, [type]): the day of the week, Sunday 1 to Saturday 7 (type 1), Monday 1 to
	/// Sunday 7 (type 2) or Monday 0 to Sunday 6 (type 3).
	/// </summary>
	internal sealed class WeekdayFunction : ExpressionBase
	{
		private readonly bool uses1904DateSystem;

		internal WeekdayFunction(Criteria.CriteriaOperator op, Expression[] arguments, bool uses1904)
			: base(op, FunctionFlags.ᜈ | FunctionFlags.Deferred, arguments, 70)
		{
			this.uses1904DateSystem = uses1904;
		}

		internal override bool IsEquivalentTo(Expression other)
		{
			return base.IsEquivalentTo(other) && this.uses1904DateSystem == ((WeekdayFunction)other).uses1904DateSystem;
		}

		public override int GetHashCode()
		{
			return HashUtil.CombineTwo(base.GetHashCode(), this.uses1904DateSystem ? 1 : 3);
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			result.SetNumber(this.EvaluateAsDoubleValue(ref state));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			Operand[] frames = state.GetFrames();
			int type = (this.epd.Length > 1) ? frames[index + 1].ToIntInRange(ref state, 1, 3) : 1;
			result.SetNumber(this.Compute(ref state, frames[index].ToNumber(ref state), type));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			sink.SetNumber(ref state, this.EvaluateAsDoubleValue(ref state));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			double serial = this.epd[0].GetDouble(ref state);
			int type = (this.epd.Length > 1) ? this.epd[1].EvaluateAtPosition(ref state, 1, 3) : 1;
			return this.Compute(ref state, serial, type);
		}

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
		{
			state.RangeState.PushNumber(this.EvaluateAsDoubleValue(ref state));
		}

		private double Compute(ref CalculationEngine.EvalState state, double serial, int type)
		{
			if (DateValue.IsInDateRange(serial, this.uses1904DateSystem))
			{
				DateValue date = default(DateValue);
				date.AssignDays(serial, this.uses1904DateSystem);
				int day = date.DayOfWeek;
				switch (type)
				{
					case 2:
						return (day + 5) % 7 + 1;
					case 3:
						return (day + 5) % 7;
					default:
						return day;
				}
			}
			state.SetError(ValueError.Num);
			return 0.0;
		}
	}

	/// <summary>
	/// DAYS360(start, end, [european]): the days between two dates on a calendar of twelve
	/// 30-day months, by the US (NASD) rules or, when the third argument is TRUE, the European
	/// ones.
	/// </summary>
	internal sealed class DayCounter : ExpressionBase
	{
		private readonly bool uses1904DateSystem;

		internal DayCounter(Criteria.CriteriaOperator op, Expression[] arguments, bool uses1904)
			: base(op, FunctionFlags.ᜈ | FunctionFlags.Deferred, arguments, 220)
		{
			this.uses1904DateSystem = uses1904;
		}

		internal override bool IsEquivalentTo(Expression other)
		{
			return base.IsEquivalentTo(other) && this.uses1904DateSystem == ((DayCounter)other).uses1904DateSystem;
		}

		public override int GetHashCode()
		{
			return HashUtil.CombineTwo(base.GetHashCode(), this.uses1904DateSystem ? 1 : 3);
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			result.SetNumber(this.EvaluateAsDoubleValue(ref state));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			Operand[] frames = state.GetFrames();
			bool european = this.epd.Length > 2 && frames[index + 2].ReadBoolean(ref state);
			result.SetNumber(Days360(ref state, frames[index].ToNumber(ref state), frames[index + 1].ToNumber(ref state), european, this.uses1904DateSystem));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			sink.SetNumber(ref state, this.EvaluateAsDoubleValue(ref state));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			double start = this.epd[0].GetDouble(ref state);
			double end = this.epd[1].GetDouble(ref state);
			bool european = this.epd.Length > 2 && this.epd[2].EvaluateAsLogical(ref state);
			return Days360(ref state, start, end, european, this.uses1904DateSystem);
		}

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
		{
			state.RangeState.PushNumber(this.EvaluateAsDoubleValue(ref state));
		}

		/// <summary>
		/// European: a 31st counts as the 30th at either end. US: a start on the last day of its
		/// month counts as the 30th; an end on the last day of its month counts as the 1st of the
		/// next month when the start is before the 30th, else as the 30th. Dates out of range are
		/// #NUM!.
		/// </summary>
		internal static double Days360(ref CalculationEngine.EvalState state, double startSerial, double endSerial, bool european, bool uses1904)
		{
			if (!DateValue.IsInDateRange(startSerial, uses1904) || !DateValue.IsInDateRange(endSerial, uses1904))
			{
				state.SetError(ValueError.Num);
				return 0.0;
			}
			DateValue start = default(DateValue);
			start.AssignDays(Math.Floor(startSerial), uses1904);
			DateValue end = default(DateValue);
			end.AssignDays(Math.Floor(endSerial), uses1904);
			int startDay = start.DayOfMonth;
			int endDay = end.DayOfMonth;
			int endMonth = end.Month;
			int endYear = end.Year;
			if (european)
			{
				if (startDay == 31)
				{
					startDay = 30;
				}
				if (endDay == 31)
				{
					endDay = 30;
				}
			}
			else
			{
				if (start.IsLastDayOfMonth)
				{
					startDay = 30;
				}
				if (end.IsLastDayOfMonth)
				{
					if (startDay < 30)
					{
						endDay = 1;
						endMonth++;
					}
					else
					{
						endDay = 30;
					}
				}
			}
			return (endYear - start.Year) * 360 + (endMonth - start.Month) * 30 + (endDay - startDay);
		}
	}
}
