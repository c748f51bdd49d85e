/*
 * Computes three spreadsheet date functions against a shared evaluation state that carries operand
 * frames, an error flag and a reusable date value. The date-difference function takes two serial
 * numbers and a unit text, converts both serials to calendar dates in the 1900 or 1904 system, and
 * returns whole years, months or days, or the "YM", "YD" and "MD" remainders. The date-part
 * function returns the single field chosen by its stored code, and the date-value function parses
 * text into a serial number. In each class, the several evaluation entry points all go through one
 * private compute or validate method. Failures are recorded on the state, and the numeric result
 * is then 0.
 */
using System;
using SpreadsheetGear;

internal partial class BondFunctions
{
	internal sealed class DateDifFunction : ExtendedFormula
	{
		/// <summary>
		/// Month lengths for a non-leap year, indexed by month minus one; the "YD" loops add the
		/// leap day for February themselves.
		/// </summary>
		internal static int[] DaysInMonth = new int[] { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };

		internal DateDifFunction(Criteria.CriteriaOperator def, Expression start, Expression end, Expression unit, bool uses1904)
			: base(def, FunctionFlags.NumericResult | FunctionFlags.Scalar, start, end, unit, uses1904)
		{
		}

		internal override int Code()
		{
			return 351;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand target)
		{
			target.SetNumber(this.EvaluateAsDoubleValue(ref builder));
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState builder, int index, NumericResult sink)
		{
			// Frames index, index + 1 and index + 2 hold start, end and unit. The unit is coerced
			// to text first because ComputeDateDifference raises Num for a non-text unit; the int
			// casts truncate fractional serials.
			builder.GetFrames()[index + 2].CoerceToText(ref builder);
			sink.SetNumber(this.ComputeDateDifference(ref builder, (int)builder.GetFrames()[index].ToNumber(ref builder), (int)builder.GetFrames()[index + 1].ToNumber(ref builder), builder.GetFrames()[index + 2]));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState builder, ref Worksheet2.ValueSink result)
		{
			// A fresh frame holds the evaluated unit, which ComputeDateDifference reads, so the
			// frame is popped only after the computation.
			builder.PushFrame();
			Operand unit = builder.GetCurrentFrame();
			this.third.Evaluate(ref builder, unit);
			result.SetNumber(ref builder, this.ComputeDateDifference(ref builder, (int)first.GetDouble(ref builder), (int)second.GetDouble(ref builder), unit));
			builder.PopFrame();
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState builder)
		{
			builder.PushFrame();
			Operand unit = builder.GetCurrentFrame();
			this.third.Evaluate(ref builder, unit);
			double result = this.ComputeDateDifference(ref builder, (int)first.GetDouble(ref builder), (int)second.GetDouble(ref builder), unit);
			builder.PopFrame();
			return result;
		}

		internal override void Attach(CalculationEngine engine)
		{
			this.RegisterChildren(engine, FunctionFlags.DateDependent | FunctionFlags.Serializable, first, second, this.third);
		}

		private double ComputeDateDifference(ref CalculationEngine.EvalState builder, int startSerial, int endSerial, Operand unit)
		{
			int result = 0;
			bool uses1904 = this.Uses1904DateSystem();
			// End earlier than start gives Num rather than a negative count, as do out-of-range
			// serials or a non-text unit.
			if (!DateValue.IsInDateRange(startSerial, uses1904) || !DateValue.IsInDateRange(endSerial, uses1904) || endSerial < startSerial || !unit.IsText())
			{
				builder.SetError(ValueError.Num);
			}
			else
			{
				DateValue start = default(DateValue);
				start.AssignDays(startSerial, uses1904);
				DateValue end = default(DateValue);
				end.AssignDays(endSerial, uses1904);
				CharBuffer text = unit.Text;
				// Units match case-insensitively, and only one- or two-character units are
				// accepted.
				if (text.Length() == 1)
				{
					switch (char.ToUpper(text.CharAt(0)))
					{
					case 'M':
						// Whole months: for Jan 31 to Mar 30 of one year, 0 * 12 + 2 = 2, and day
						// 30 < 31 drops it to 1.
						result = end.Year - start.Year;
						result *= 12;
						result += end.Month - start.Month;
						if (end.DayOfMonth < start.DayOfMonth)
						{
							result--;
						}
						break;
					case 'D':
						result = endSerial - startSerial;
						break;
					case 'Y':
						// Whole years: 2020-06-15 to 2023-06-14 gives 3, and the same month with
						// day 14 < 15 drops it to 2.
						result = end.Year - start.Year;
						if (end.Month < start.Month || (end.Month == start.Month && end.DayOfMonth < start.DayOfMonth))
						{
							result--;
						}
						break;
					default:
						builder.SetError(ValueError.Num);
						break;
					}
				}
				else if (text.Length() == 2)
				{
					if (char.ToUpper(text.CharAt(0)) == 'Y')
					{
						if (char.ToUpper(text.CharAt(1)) == 'M')
						{
							// Months ignoring years, wrapping past December: Nov 20 to Feb 10
							// gives 2 + 12 - 11 = 3, then day 10 < 20 lowers it to 2. The same
							// month with an earlier end day yields 11.
							result = ((end.Month < start.Month && (end.Month != start.Month || end.DayOfMonth < start.DayOfMonth)) ? (end.Month + 12 - start.Month) : (end.Month - start.Month));
							if (end.DayOfMonth < start.DayOfMonth)
							{
								if (start.Month != end.Month)
								{
									result--;
								}
								else
								{
									result = 11;
								}
							}
						}
						else if (char.ToUpper(text.CharAt(1)) == 'D')
						{
							// Days ignoring years. Within one month this is a plain difference;
							// otherwise it is the rest of the start month, plus the full months
							// between, plus the end day. Example: Mar 10 to May 5 gives 31 - 10 +
							// 5 = 26, plus April's 30, for 56.
							if (end.Month == start.Month && end.DayOfMonth >= start.DayOfMonth)
							{
								result = end.DayOfMonth - start.DayOfMonth;
							}
							else if (end.Month > start.Month)
							{
								result = start.DaysInMonth - start.DayOfMonth + end.DayOfMonth;
								for (int month = start.Month + 1; month < end.Month; month++)
								{
									result += DaysInMonth[month - 1];
									if (month == 2 && DateValue.IsLegacyLeapYear(start.Year))
									{
										result++;
									}
								}
							}
							else
							{
								// The end month is earlier in the calendar, so counting wraps
								// through December. February gets a leap day from the start year
								// on the first leg and from the end year on the second.
								result = start.DaysInMonth - start.DayOfMonth + end.DayOfMonth;
								for (int month = start.Month + 1; month <= 12; month++)
								{
									result += DaysInMonth[month - 1];
									if (month == 2 && DateValue.IsLegacyLeapYear(start.Year))
									{
										result++;
									}
								}
								for (int month = 1; month < end.Month; month++)
								{
									result += DaysInMonth[month - 1];
									if (month == 2 && DateValue.IsLegacyLeapYear(end.Year))
									{
										result++;
									}
								}
							}
						}
						else
						{
							builder.SetError(ValueError.Num);
						}
					}
					else if (char.ToUpper(text.CharAt(0)) == 'M' && char.ToUpper(text.CharAt(1)) == 'D')
					{
						// Days ignoring months and years. An earlier end day borrows the length of
						// the end date's month: day 20 to Feb 10 in a non-leap year gives 10 + (28
						// - 20) = 18.
						result = ((start.DayOfMonth <= end.DayOfMonth) ? (end.DayOfMonth - start.DayOfMonth) : (end.DayOfMonth + (end.DaysInMonth - start.DayOfMonth)));
					}
					else
					{
						builder.SetError(ValueError.Num);
					}
				}
				else
				{
					builder.SetError(ValueError.Num);
				}
			}
			// Any error on the state, whether set here or earlier, turns the result into 0.
			return builder.HasError() ? 0.0 : result;
		}
	}

	internal sealed class DatePartFunction : UnaryFunction
	{
		private readonly bool uses1904DateSystem;

		private readonly short partCode;

		private bool Uses1904DateSystem()
		{
			return uses1904DateSystem;
		}

		internal override bool IsEquivalentTo(Expression other)
		{
			if (base.IsEquivalentTo(other))
			{
				// Two otherwise equal expressions differ if their date systems differ, since the
				// same serial can map to different fields.
				return this.Uses1904DateSystem() == ((DatePartFunction)other).Uses1904DateSystem();
			}
			return false;
		}

		public override int GetHashCode()
		{
			// Mixes in the date system so the hash stays consistent with IsEquivalentTo.
			return HashUtil.CombineTwo(base.GetHashCode(), this.Uses1904DateSystem() ? 1 : 3);
		}

		internal DatePartFunction(Criteria.CriteriaOperator def, Expression argument, int id, bool uses1904)
			: base(def, FunctionFlags.NumericResult | FunctionFlags.Scalar, argument)
		{
			// partCode is both the function code reported by Code and the selector for the field
			// ComputeDatePart returns.
			partCode = (short)id;
			uses1904DateSystem = uses1904;
		}

		internal override int Code()
		{
			return partCode;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand target)
		{
			target.SetNumber(this.ComputeDatePart(ref builder, operand.GetDouble(ref builder)));
		}

		internal override void EvaluateOperandInto(ref CalculationEngine.EvalState builder, Operand source, NumericResult sink)
		{
			sink.SetNumber(this.ComputeDatePart(ref builder, source.ToNumber(ref builder)));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState builder, ref Worksheet2.ValueSink result)
		{
			result.SetNumber(ref builder, this.ComputeDatePart(ref builder, operand.GetDouble(ref builder)));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState builder)
		{
			return this.ComputeDatePart(ref builder, operand.GetDouble(ref builder));
		}

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState builder)
		{
			builder.RangeState.PushNumber(this.ComputeDatePart(ref builder, operand.GetDouble(ref builder)));
		}

		internal override void Attach(CalculationEngine engine)
		{
			this.RegisterChild(engine, FunctionFlags.DateDependent | FunctionFlags.Serializable, operand);
		}

		private double ComputeDatePart(ref CalculationEngine.EvalState builder, double serial)
		{
			bool uses1904 = this.Uses1904DateSystem();
			if (DateValue.IsInDateRange(serial, uses1904))
			{
				// SavedPosition is scratch storage on the state, overwritten on each call. Codes
				// 67, 71, 72, 68 and 73 select day, hour, minute, month and second; any other code
				// returns the year.
				builder.SavedPosition.AssignDays(serial, uses1904);
				return this.partCode switch
				{
					67 => builder.SavedPosition.DayOfMonth, 
					71 => builder.SavedPosition.Hour, 
					72 => builder.SavedPosition.Minute, 
					68 => builder.SavedPosition.Month, 
					73 => builder.SavedPosition.Second, 
					_ => builder.SavedPosition.Year, 
				};
			}
			// A serial outside the range of the active date system gives Num and 0.
			builder.SetError(ValueError.Num);
			return 0.0;
		}
	}

	internal sealed class DateValueFunction : UnaryFunction
	{
		internal DateValueFunction(Criteria.CriteriaOperator def, Expression argument)
			: base(def, FunctionFlags.NumericResult | FunctionFlags.Scalar, argument)
		{
		}

		internal override int Code()
		{
			return 140;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand target)
		{
			// Evaluates the argument straight into target, then converts it in place.
			operand.Evaluate(ref builder, target);
			ValidateAndStore(ref builder, target);
		}

		internal override void EvaluateOperandInto(ref CalculationEngine.EvalState builder, Operand source, NumericResult sink)
		{
			// Copies only when source and sink differ, so an in-place call keeps its value.
			if (source != sink)
			{
				source.CopyTo(ref builder, sink);
			}
			ValidateAndStore(ref builder, sink);
		}

		internal override void Attach(CalculationEngine engine)
		{
			this.RegisterChild(engine, FunctionFlags.DateDependent | FunctionFlags.Serializable, operand);
		}

		private static void ValidateAndStore(ref CalculationEngine.EvalState builder, NumericResult sink)
		{
			// Resolves a reference to its value so the text check sees the actual content.
			if (!sink.IsDereferenced())
			{
				((Operand)sink).Dereference(ref builder);
			}
			// Only text that parses becomes a number, written through the ref into sink.Number. A
			// numeric argument, unparsable text or an error already on the state all give a Value
			// error.
			if (!builder.HasError() && sink.IsText() && builder.TryParseDateValue(ref sink.Text, ref sink.Number))
			{
				sink.MarkNumber();
			}
			else
			{
				sink.SetError(ref builder, global::SpreadsheetGear.ValueError.Value);
			}
		}
	}

}
