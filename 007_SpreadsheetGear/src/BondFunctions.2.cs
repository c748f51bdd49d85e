internal partial class BondFunctions
{
	internal partial class WeekNumberFunction : CouponBase
	{
		/// <summary>
		/// Reads the first-weekday value for returnType from weekTable, then counts weeks from 1
		/// January of the serial's year. Every type except 21 uses the simple count; type 21 finds
		/// the start of week one and handles days that belong to the neighbouring year. An invalid
		/// serial, a returnType outside 1..21, or a table entry of -1 sets a Num error, and the
		/// method returns 0.
		/// </summary>
		private double ComputeWeekNumber(ref FormulaDecoder.ReferenceBuilder builder, double serial, int returnType)
		{
			bool use1904 = this.Use1904();
			int firstWeekday = 0;
			bool validType = false;
			// The range test runs before the table lookup, so weekTable is only indexed with 1..21
			// and never read past its 22 entries.
			if (DateConverter.IsValidSerial(serial, use1904) && returnType >= 1 && returnType <= 21)
			{
				firstWeekday = weekTable[returnType];
				validType = firstWeekday != -1;
			}
			// validType is still false when the serial or returnType failed the range test, so
			// those cases raise Num too, not only the -1 table entries.
			if (!validType)
			{
				builder.SetError(SpreadsheetGear.ValueError.Num);
			}
			// Skips the calculation when any error is present, including one left in builder
			// before this call.
			if (!builder.HasError())
			{
				int week = 0;
				// The whole-day part of the serial is used only to catch serials below 1 and below
				// 2 in the branches below.
				int day = (int)serial;
				bool simple = !(returnType == 21);
				DateConverter date = default(DateConverter);
				// The serial's own weekday must be read before date is moved to 1 January on the
				// next steps, because both values come from the same date value.
				date.SetSerial(serial, use1904);
				int year = date.Year();
				int weekday = date.Weekday();
				int yearStart = DateConverter.FromParts(year, 1, 1, use1904);
				// Zero-based offset from 1 January: 1 January gives 0, 8 January gives 7.
				int dayOfYear = (int)serial - yearStart;
				date.SetSerial((double)yearStart, use1904);
				int startWeekday = date.Weekday();
				if (simple)
				{
					// Base count of whole 7-day blocks since 1 January, e.g. dayOfYear 13 gives 13
					// / 7 + 1 = 2.
					week = dayOfYear / 7 + 1;
					if (day < 1)
					{
						// Serials below 1 skip the calendar arithmetic and get a fixed week: 0
						// when the table value is 1, otherwise 1.
						week = (firstWeekday == 1) ? 0 : 1;
					}
					else
					{
						// Both weekdays are moved into the 7-day window that begins at 1 January's
						// weekday, so the comparison below reads as "later in the same week"
						// rather than wrapping around.
						if (firstWeekday < startWeekday)
						{
							firstWeekday += 7;
						}
						if (weekday < startWeekday)
						{
							weekday += 7;
						}
						// When weeks start on a weekday later than 1 January's, the days before
						// that weekday form a short first week and every later day moves up by
						// one. Example: 1 January weekday 3, firstWeekday 5, 3 January has weekday
						// 5 and dayOfYear 2, so week goes from 1 to 2. When firstWeekday equals
						// startWeekday nothing is added, because the 7-day blocks already line up.
						if (firstWeekday > startWeekday && weekday >= firstWeekday)
						{
							week++;
						}
					}
				}
				else if (day < 2)
				{
					// Type 21 with a serial below 2 returns a fixed week, 53 under the 1904 date
					// system and 52 otherwise, without using the calendar.
					week = use1904 ? 53 : 52;
				}
				else
				{
					// Week one's start is set from 1 January's weekday. startWeekday 2 gives an
					// offset of 5 - 2 - 3 = 0, so week one starts on 1 January; 5 gives -3; 6
					// gives 12 - 6 - 3 = 3. The start always lies within three days of 1 January.
					int weekOneStart = yearStart + ((startWeekday > 5) ? 12 - startWeekday : 5 - startWeekday) - 3;
					// For days before weekOneStart the numerator is negative and integer division
					// truncates toward zero, so that value is replaced in the branch below.
					week = (day - weekOneStart) / 7 + 1;
					// Days before week one take the previous year's last week number. That is 53
					// only when 1 January falls on weekday 6, or on weekday 7 after a leap year;
					// otherwise it is 52. Serials below 10 are forced to 52.
					if (day < weekOneStart)
					{
						if (day < 10)
						{
							week = 52;
						}
						else if (startWeekday == 6 || (startWeekday == 7 && DateConverter.IsLeapYear(year - 1)))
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
						switch (dayOfYear)
						{
						case 362:
							if (!DateConverter.IsLeapYear(year) && weekday == 2)
							{
								week = 1;
							}
							break;
						case 363:
							if (weekday == 2 || (weekday == 3 && !DateConverter.IsLeapYear(year)))
							{
								week = 1;
							}
							break;
						case 364:
							if (DateConverter.IsLeapYear(year))
							{
								if (weekday >= 2 && weekday <= 3)
								{
									week = 1;
								}
							}
							else if (weekday >= 2 && weekday <= 4)
							{
								week = 1;
							}
							break;
						case 365:
							if (weekday >= 2 && weekday <= 4)
							{
								week = 1;
							}
							break;
						}
					}
				}
				// The week count is passed through builder.CheckNumber and returned as a double.
				return builder.CheckNumber((double)week);
			}
			// On error the caller receives 0; the error itself stays recorded in builder.
			return 0d;
		}

		/// <summary>
		/// Indexed directly by returnType. Index 0 is never reached because of the range check, and
		/// -1 marks a returnType that is rejected with Num. The other entries are compared against
		/// DateConverter.Weekday() results.
		/// </summary>
		private static readonly sbyte[] weekTable = new sbyte[] { -1, 1, 2, -1, -1, -1, -1, -1, -1, -1, -1, 2, 3, 4, 5, 6, 7, 1, -1, -1, -1, 2 };
	}

	/// <summary>
	/// Returns the fraction of a year between two date serials under one of five day-count bases.
	/// Its static ComputeYearFraction is also the year-fraction step in SimpleInterestFunction.
	/// </summary>
	internal class DateMath : CouponBase
	{
		internal DateMath(FormulaDecoder decoder, ArgumentContext.FunctionDef definition, ArgumentDescriptor[] operands, ArgumentDescriptor result, bool isAddIn) : base(decoder, definition, FunctionFlags.ArrayCapable | FunctionFlags.DateInput, operands, result, isAddIn)
		{
		}
		/// <summary>
		/// The single-cell path reuses Evaluate, so argument reading and validation work the same
		/// way as in a plain evaluation.
		/// </summary>
		internal override void Compute(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange target)
		{
			((ResultSink)target).SetNumber(this.Evaluate(ref builder));
		}
		/// <summary>
		/// The arguments sit in consecutive array slots starting at index: start, end and an
		/// optional basis. Basis defaults to 0 when only two arguments are given.
		/// </summary>
		internal override void ComputeFromArray(ref FormulaDecoder.ReferenceBuilder builder, int index, ResultSink sink)
		{
			if (this.HasArgumentCount(ref builder, 2, 3) && !builder.HasError())
			{
				sink.SetNumber(ComputeYearFraction(ref builder, this.ToInt(ref builder, builder.ArrayValues()[index]), this.ToInt(ref builder, builder.ArrayValues()[index + 1]), (this.ArgumentCount() == 3) ? this.ToInt(ref builder, builder.ArrayValues()[index + 2]) : 0, this.Use1904()));
			}
		}
		/// <summary>
		/// If the argument count is wrong or an error is already recorded, the builder's error is
		/// copied into the cell result instead of a number.
		/// </summary>
		internal override void ComputeToReference(ref FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			if (this.HasArgumentCount(ref builder, 2, 3))
			{
				if (!builder.HasError())
				{
					result.SetNumber(ref builder, ComputeYearFraction(ref builder, this.ReadInt(ref builder, arguments[0]), this.ReadInt(ref builder, arguments[1]), (this.ArgumentCount() == 3) ? this.ReadInt(ref builder, arguments[2]) : 0, this.Use1904()));
					return;
				}
				builder.CopyErrorTo(ref result);
				return;
			}
			else
			{
				builder.CopyErrorTo(ref result);
			}
		}
		/// <summary>
		/// A wrong argument count returns 0 with the error left in builder. Errors from reading the
		/// arguments are caught by the HasError check inside ComputeYearFraction.
		/// </summary>
		internal override double Evaluate(ref FormulaDecoder.ReferenceBuilder builder)
		{
			if (this.HasArgumentCount(ref builder, 2, 3))
			{
				return ComputeYearFraction(ref builder, this.ReadInt(ref builder, arguments[0]), this.ReadInt(ref builder, arguments[1]), (this.ArgumentCount() == 3) ? this.ReadInt(ref builder, arguments[2]) : 0, this.Use1904());
			}
			return 0;
		}
		/// <summary>
		/// Both serials must be valid for the workbook's date system and basis must be 0..4,
		/// otherwise Num. The two dates may come in either order.
		/// </summary>
		internal static double ComputeYearFraction(ref FormulaDecoder.ReferenceBuilder builder, int start, int end, int basis, bool use1904)
		{
			if (!builder.HasError())
			{
				if (!DateConverter.IsValidSerial((double)start, use1904) || !DateConverter.IsValidSerial((double)end, use1904) || basis < 0 || basis > 4)
				{
					builder.SetError(SpreadsheetGear.ValueError.Num);
				}
				else
				{
					// Swapping makes the result independent of argument order, e.g. (200, 100)
					// gives the same fraction as (100, 200), and keeps every basis non-negative.
					if (start > end)
					{
						int swap = start;
						start = end;
						end = swap;
					}
					double fraction = 0;
					switch (basis)
					{
					// Basis 0 counts 30-day months and 360-day years, with special handling for
					// month ends. The end-of-February rules are tested first and exit early.
					case 0:
						builder.ScratchDate.SetSerial((double)start, use1904);
						int startMonth = builder.ScratchDate.Month();
						int startDay = builder.ScratchDate.Day();
						int startYear = builder.ScratchDate.Year();
						builder.ScratchDate.SetSerial((double)end, use1904);
						int endMonth = builder.ScratchDate.Month();
						int endDay = builder.ScratchDate.Day();
						int endYear = builder.ScratchDate.Year();
						// When the start is the last day of February and the end is either day 31
						// or also the last day of February, both days count as 30. Example: 28 Feb
						// 2023 to 31 Mar 2023 gives (1 * 30 + 30 - 30) / 360 = 30/360.
						if (startMonth == 2 && startDay == BondFunctions.DaysInMonth(startYear, startMonth))
						{
							if (endDay == 31)
							{
								startDay = 30;
								endDay = 30;
								fraction = ((endYear - startYear) * 360 + (endMonth - startMonth) * 30 + endDay - startDay) / 360d;
								break;
							}
							else if (endMonth == 2 && endDay == BondFunctions.DaysInMonth(endYear, endMonth))
							{
								startDay = 30;
								endDay = 30;
								fraction = ((endYear - startYear) * 360 + (endMonth - startMonth) * 30 + endDay - startDay) / 360d;
								break;
							}
						}
						// monthEnd is 30 for every month except February, where it is that year's
						// last day. A start on day 30 or 31, or on February's last day, is then
						// treated as day 30.
						int monthEnd = (startMonth != 2) ? 30 : (DateConverter.IsLeapYear(startYear) ? 29 : 28);
						if (startDay >= monthEnd)
						{
							startDay = 30;
						}
						// An end on day 31 is clamped only when the start reached the month end.
						// Example: 15 Jan to 31 Mar stays (2 * 30 + 31 - 15) / 360 = 76/360, while
						// 30 Jan to 31 Jul becomes (6 * 30 + 30 - 30) / 360 = 0.5.
						if (endDay > 30 && startDay >= monthEnd)
						{
							endDay = 30;
						}
						fraction = ((endYear - startYear) * 360 + (endMonth - startMonth) * 30 + endDay - startDay) / 360d;
						break;
					// Basis 1 divides the actual number of days by a year length chosen from the
					// calendar years the span touches. yearLength keeps 365 when the dates are in
					// adjacent years and neither year is a leap year.
					case 1:
						double yearLength = 365;
						int days = end - start;
						DateConverter startDate = default(DateConverter);
						startDate.SetSerial((double)start, use1904);
						int firstYear = startDate.Year();
						DateConverter endDate = default(DateConverter);
						endDate.SetSerial((double)end, use1904);
						int lastYear = endDate.Year();
						if (firstYear == lastYear)
						{
							yearLength = DateConverter.IsLeapYear(firstYear) ? 366 : 365;
						}
						else if (firstYear + 1 == lastYear)
						{
							if (DateConverter.IsLeapYear(firstYear))
							{
								// Start in a leap year and end in the next year: for a span of up
								// to 365 days (or exactly 366 days ending before March), the year
								// length is 366 only when the start is before March, since only
								// then does the span include 29 February. Longer spans average to
								// 365.5. Example: 1 Jun 2020 to 1 Mar 2021 is 273 days over 365.
								if (days <= 365 || (days == 366 && endDate.Month() < 3))
								{
									yearLength = (startDate.Month() >= 3) ? 365 : 366;
								}
								else
								{
									yearLength = 365.5;
								}
							}
							else if (DateConverter.IsLeapYear(lastYear))
							{
								// End in a leap year: for a span of up to 365 days (or exactly 366
								// days starting in March or later), the year length is 366 only
								// when the end is on or after 29 February. Longer spans use 365.5.
								if (days <= 365 || (days == 366 && startDate.Month() >= 3))
								{
									yearLength = (endDate.Month() > 2 || (endDate.Month() == 2 && endDate.Day() == 29)) ? 366 : 365;
								}
								else
								{
									yearLength = 365.5;
								}
							}
						}
						else
						{
							// For spans over three or more calendar years, the year length is the
							// average over every calendar year touched, counted inclusively.
							// Example: 2019 to 2021 has 1 leap year in 3, so 365 + 1/3.
							double leapYears = 0;
							double years = 0;
							for (int year = firstYear; year <= lastYear; ++year)
							{
								years++;
								if (DateConverter.IsLeapYear(year))
								{
									leapYears++;
								}
							}
							yearLength = 365 + leapYears / years;
						}
						fraction = days / yearLength;
						break;
					case 2:
						// Basis 2 divides actual days by 360, e.g. 180 days gives 0.5.
						fraction = (end - start) / (double)360;
						break;
					case 3:
						fraction = (end - start) / (double)365;
						break;
					case 4:
						// Basis 4 uses the 30/360 day count from Days360Function with its boolean
						// argument set to true, the same value AccrualCalculator passes for basis
						// 4.
						fraction = Days360Function.ComputeDays360(ref builder, (double)start, (double)end, true, use1904) / 360d;
						break;
					}
					return builder.CheckNumber(fraction);
				}
			}
			return 0;
		}
	}

	/// <summary>
	/// Computes par × (rate / frequency) × the number of coupon periods, including fractions, that
	/// accrue from issue to settlement. Period boundaries come from a schedule anchored on the
	/// first interest date.
	/// </summary>
	internal class CouponPriceFunction : CouponBase
	{
		internal CouponPriceFunction(FormulaDecoder decoder, ArgumentContext.FunctionDef definition, ArgumentDescriptor[] operands, ArgumentDescriptor result, bool isAddIn) : base(decoder, definition, FunctionFlags.ArrayCapable | FunctionFlags.DateInput, operands, result, isAddIn)
		{
		}
		internal override void Compute(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange target)
		{
			((ResultSink)target).SetNumber(this.Evaluate(ref builder));
		}
		/// <summary>
		/// Array slots from index hold issue, first interest, settlement, rate, par, frequency,
		/// basis and calcMethod. An empty par becomes 1000, a missing basis becomes 0, and a
		/// missing calcMethod becomes true.
		/// </summary>
		internal override void ComputeFromArray(ref FormulaDecoder.ReferenceBuilder builder, int index, ResultSink sink)
		{
			if (this.HasArgumentCount(ref builder, 6, 8) && !builder.HasError())
			{
				double par = builder.ArrayValues()[index + 4].IsEmpty() ? 1000 : this.ToDouble(ref builder, builder.ArrayValues()[index + 4]);
				sink.SetNumber(this.ComputeCouponPrice(ref builder, this.ToInt(ref builder, builder.ArrayValues()[index]), this.ToInt(ref builder, builder.ArrayValues()[index + 1]), this.ToInt(ref builder, builder.ArrayValues()[index + 2]), this.ToDouble(ref builder, builder.ArrayValues()[index + 3]), par, this.ToInt(ref builder, builder.ArrayValues()[index + 5]), (this.ArgumentCount() > 6) ? this.ToInt(ref builder, builder.ArrayValues()[index + 6]) : 0, (this.ArgumentCount() > 7) ? this.ToBoolean(ref builder, builder.ArrayValues()[index + 7]) : true));
			}
		}
		internal override void ComputeToReference(ref FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			if (this.HasArgumentCount(ref builder, 6, 8))
			{
				if (!builder.HasError())
				{
					// ReadDouble's third argument supplies 1000 when par is not given, matching
					// the empty-par rule in the array path.
					result.SetNumber(ref builder, this.ComputeCouponPrice(ref builder, this.ReadInt(ref builder, arguments[0]), this.ReadInt(ref builder, arguments[1]), this.ReadInt(ref builder, arguments[2]), this.ReadDouble(ref builder, arguments[3]), this.ReadDouble(ref builder, arguments[4], 1000), this.ReadInt(ref builder, arguments[5]), (this.ArgumentCount() > 6) ? this.ReadInt(ref builder, arguments[6]) : 0, (this.ArgumentCount() > 7) ? this.ReadBoolean(ref builder, arguments[7]) : true));
					return;
				}
				builder.CopyErrorTo(ref result);
				return;
			}
			else
			{
				builder.CopyErrorTo(ref result);
			}
		}
		internal override double Evaluate(ref FormulaDecoder.ReferenceBuilder builder)
		{
			if (this.HasArgumentCount(ref builder, 6, 8))
			{
				return this.ComputeCouponPrice(ref builder, this.ReadInt(ref builder, arguments[0]), this.ReadInt(ref builder, arguments[1]), this.ReadInt(ref builder, arguments[2]), this.ReadDouble(ref builder, arguments[3]), this.ReadDouble(ref builder, arguments[4], 1000), this.ReadInt(ref builder, arguments[5]), (this.ArgumentCount() > 6) ? this.ReadInt(ref builder, arguments[6]) : 0, (this.ArgumentCount() > 7) ? this.ReadBoolean(ref builder, arguments[7]) : true);
			}
			return 0;
		}
		private double ComputeCouponPrice(ref FormulaDecoder.ReferenceBuilder builder, int issue, int firstInterest, int settlement, double rate, double par, int frequency, int basis, bool calcMethod)
		{
			if (!builder.HasError())
			{
				bool use1904 = this.Use1904();
				// Requires nonzero valid serials, issue strictly before settlement, rate and par
				// above zero, frequency of 1, 2 or 4, and basis 0..4. Any failure sets Num.
				if (!DateConverter.IsValidSerial((double)issue, use1904) || !DateConverter.IsValidSerial((double)firstInterest, use1904) || !DateConverter.IsValidSerial((double)settlement, use1904) || issue == 0 || firstInterest == 0 || settlement == 0 || issue >= settlement || rate <= 0 || par <= 0 || frequency < 1 || frequency > 4 || frequency == 3 || basis < 0 || basis > 4)
				{
					builder.SetError(SpreadsheetGear.ValueError.Num);
				}
				else
				{
					double total;
					int accrualStart, couponStart;
					// When settlement is after the first interest date, that date is moved to the
					// first date with the same month and day that is not before settlement's month
					// and day: first in settlement's year, otherwise the year after.
					if (settlement > firstInterest)
					{
						DateConverter couponDate = default(DateConverter);
						couponDate.SetSerial((double)firstInterest, use1904);
						DateConverter settlementDate = default(DateConverter);
						settlementDate.SetSerial((double)settlement, use1904);
						int firstYear = couponDate.Year();
						int candidate = DateConverter.FromParts(settlementDate.Year(), couponDate.Month(), couponDate.Day(), use1904);
						// A negative value from FromParts means the date could not be built; this
						// is treated as Num and the method returns 0 at once.
						if (candidate < 0)
						{
							builder.SetError(SpreadsheetGear.ValueError.Num);
							return 0;
						}
						couponDate.SetSerial((double)candidate, use1904);
						// The candidate falls earlier in the year than settlement, so the next
						// year is used instead.
						if (couponDate.Month() < settlementDate.Month() || (couponDate.Month() == settlementDate.Month() && couponDate.Day() < settlementDate.Day()))
						{
							candidate = DateConverter.FromParts(settlementDate.Year() + 1, couponDate.Month(), couponDate.Day(), use1904);
							if (candidate < 0)
							{
								builder.SetError(SpreadsheetGear.ValueError.Num);
								return 0;
							}
							couponDate.SetSerial((double)candidate, use1904);
						}
						// A first interest date of 29 February in a leap year is moved forward a
						// year at a time while couponDate's year is not a leap year. Each step has
						// the same negative-result check.
						if (couponDate.Month() == 2 && couponDate.Day() == 29 && DateConverter.IsLeapYear(firstYear))
						{
							while (!DateConverter.IsLeapYear(couponDate.Year()))
							{
								candidate = DateConverter.FromParts(couponDate.Year() + 1, couponDate.Month(), couponDate.Day(), use1904);
								if (candidate < 0)
								{
									builder.SetError(SpreadsheetGear.ValueError.Num);
									return 0;
								}
								couponDate.SetSerial((double)candidate, use1904);
							}
						}
						// The rebuilt serial replaces firstInterest, so every schedule call below
						// is anchored on this date.
						firstInterest = DateConverter.FromParts(couponDate.Year(), couponDate.Month(), couponDate.Day(), use1904);
						if (firstInterest < 0)
						{
							builder.SetError(SpreadsheetGear.ValueError.Num);
							return 0;
						}
					}
					if (builder.HasError())
					{
						return 0;
					}
					total = 0;
					accrualStart = issue;
					// The walk starts at the coupon date on or before issue. accrualStart starts
					// at issue and then follows each coupon date, so only the first period can
					// begin part-way through.
					couponStart = (int)DateCalculator.ComputePreviousCouponDate(ref builder, issue, firstInterest, frequency, basis, use1904);
					while (couponStart < settlement)
					{
						double portion = 0;
						// periodDays is the full length of the current coupon period and is the
						// denominator for this period's fraction.
						double periodDays = CouponDaysNextFunction.ComputeCouponDays(ref builder, couponStart, firstInterest, frequency, basis, use1904);
						int nextCoupon = (int)CouponDateCalculator.ComputeNextCouponDate(ref builder, accrualStart, firstInterest, frequency, basis, use1904);
						if (builder.HasError())
						{
							return 0;
						}
						// First period, with issue inside it: the accrued days run from issue to
						// the next coupon. If settlement also comes before that coupon, the days
						// still remaining after settlement are subtracted.
						if (couponStart < accrualStart)
						{
							if (settlement < nextCoupon)
							{
								portion = PeriodCalculator.ComputeDaysToNextCoupon(ref builder, accrualStart, firstInterest, frequency, basis, use1904) - PeriodCalculator.ComputeDaysToNextCoupon(ref builder, settlement, firstInterest, frequency, basis, use1904);
							}
							else
							{
								portion = PeriodCalculator.ComputeDaysToNextCoupon(ref builder, accrualStart, firstInterest, frequency, basis, use1904);
							}
						}
						else if (nextCoupon > settlement)
						{
							// A period that starts on a coupon date and contains settlement
							// accrues the days from its start to settlement, counted by
							// ComputeCouponDaysBefore.
							portion = AccrualCalculator.ComputeCouponDaysBefore(ref builder, settlement, firstInterest, frequency, basis, use1904);
						}
						else if ((basis == 1 || basis == 2 || basis == 3) && (nextCoupon == settlement || !calcMethod))
						{
							// For actual-day bases, a period that ends exactly at settlement, or
							// any full period when calcMethod is false, is measured with
							// ComputeDaysToNextCoupon instead of periodDays.
							portion = PeriodCalculator.ComputeDaysToNextCoupon(ref builder, accrualStart, firstInterest, frequency, basis, use1904);
						}
						else
						{
							portion = periodDays;
						}
						// A full period adds 1. Example: two full periods and half a period give
						// total 2.5, so par 1000, rate 0.08, frequency 2 gives 1000 × 0.04 × 2.5 =
						// 100.
						total += portion / periodDays;
						couponStart = nextCoupon;
						// From here on couponStart equals accrualStart, so later passes never take
						// the first-period branch.
						accrualStart = couponStart;
					}
					return builder.CheckNumber(par * (rate / frequency) * total);
				}
			}
			return 0;
		}
	}

	/// <summary>
	/// Returns rate × par × the year fraction from issue to settlement, using
	/// DateMath.ComputeYearFraction for the chosen basis.
	/// </summary>
	internal class SimpleInterestFunction : CouponBase
	{
		internal SimpleInterestFunction(FormulaDecoder decoder, ArgumentContext.FunctionDef definition, ArgumentDescriptor[] operands, ArgumentDescriptor result, bool isAddIn) : base(decoder, definition, FunctionFlags.ArrayCapable | FunctionFlags.DateInput, operands, result, isAddIn)
		{
		}
		internal override void Compute(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange target)
		{
			((ResultSink)target).SetNumber(this.Evaluate(ref builder));
		}
		internal override void ComputeFromArray(ref FormulaDecoder.ReferenceBuilder builder, int index, ResultSink sink)
		{
			if (this.HasArgumentCount(ref builder, 3, 5) && !builder.HasError())
			{
				// The argument count is checked before slot index + 3 is read, so with only three
				// arguments that slot is never touched and par is 1000.
				double par = (this.ArgumentCount() < 4 || builder.ArrayValues()[index + 3].IsEmpty()) ? 1000 : this.ToDouble(ref builder, builder.ArrayValues()[index + 3]);
				sink.SetNumber(this.ComputeSimpleInterest(ref builder, this.ToInt(ref builder, builder.ArrayValues()[index]), this.ToInt(ref builder, builder.ArrayValues()[index + 1]), this.ToDouble(ref builder, builder.ArrayValues()[index + 2]), par, (this.ArgumentCount() == 5) ? this.ToInt(ref builder, builder.ArrayValues()[index + 4]) : 0));
			}
		}
		internal override void ComputeToReference(ref FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			if (this.HasArgumentCount(ref builder, 3, 5))
			{
				if (!builder.HasError())
				{
					result.SetNumber(ref builder, this.ComputeSimpleInterest(ref builder, this.ReadInt(ref builder, arguments[0]), this.ReadInt(ref builder, arguments[1]), this.ReadDouble(ref builder, arguments[2]), (this.ArgumentCount() > 3) ? this.ReadDouble(ref builder, arguments[3], 1000) : 1000, (this.ArgumentCount() == 5) ? this.ReadInt(ref builder, arguments[4]) : 0));
					return;
				}
				builder.CopyErrorTo(ref result);
				return;
			}
			else
			{
				builder.CopyErrorTo(ref result);
			}
		}
		internal override double Evaluate(ref FormulaDecoder.ReferenceBuilder builder)
		{
			if (this.HasArgumentCount(ref builder, 3, 5))
			{
				return this.ComputeSimpleInterest(ref builder, this.ReadInt(ref builder, arguments[0]), this.ReadInt(ref builder, arguments[1]), this.ReadDouble(ref builder, arguments[2]), (this.ArgumentCount() > 3) ? this.ReadDouble(ref builder, arguments[3], 1000) : 1000, (this.ArgumentCount() == 5) ? this.ReadInt(ref builder, arguments[4]) : 0);
			}
			return 0;
		}
		private double ComputeSimpleInterest(ref FormulaDecoder.ReferenceBuilder builder, int issue, int settlement, double rate, double par, int basis)
		{
			if (!builder.HasError())
			{
				bool use1904 = this.Use1904();
				// Validates the dates, requires issue before settlement, positive rate and par,
				// and basis 0..4. The year fraction then checks the same serials and basis again.
				if (!DateConverter.IsValidSerial((double)issue, use1904) || !DateConverter.IsValidSerial((double)settlement, use1904) || issue == 0 || settlement == 0 || issue >= settlement || rate <= 0 || par <= 0 || basis < 0 || basis > 4)
				{
					builder.SetError(SpreadsheetGear.ValueError.Num);
					return 0;
				}
				// Example: rate 0.1, par 1000, basis 2 and 180 days gives 0.1 × 1000 × 0.5 = 50.
				return builder.CheckNumber(rate * par * DateMath.ComputeYearFraction(ref builder, issue, settlement, basis, use1904));
			}
			return 0;
		}
	}

	/// <summary>
	/// Sums the interest parts of a level-payment schedule over a range of periods. The shared
	/// static method also serves CumulativePrincipalFunction, which passes false to sum principal
	/// instead.
	/// </summary>
	internal class CumulativeInterestFunction : FunctionBase
	{
		internal CumulativeInterestFunction(FormulaDecoder decoder, ArgumentContext.FunctionDef definition, ArgumentDescriptor[] operands, ArgumentDescriptor result) : base(decoder, definition, FunctionFlags.ArrayCapable | FunctionFlags.DateInput, operands, result)
		{
		}
		internal override void Compute(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange target)
		{
			((ResultSink)target).SetNumber(this.Evaluate(ref builder));
		}
		internal override void ComputeFromArray(ref FormulaDecoder.ReferenceBuilder builder, int index, ResultSink sink)
		{
			if (this.HasArgumentCount(ref builder, 6) && !builder.HasError())
			{
				sink.SetNumber(ComputeCumulativeInterest(ref builder, this.ToDouble(ref builder, builder.ArrayValues()[index]), this.ToDouble(ref builder, builder.ArrayValues()[index + 1]), this.ToDouble(ref builder, builder.ArrayValues()[index + 2]), this.ToDouble(ref builder, builder.ArrayValues()[index + 3]), this.ToDouble(ref builder, builder.ArrayValues()[index + 4]), this.ToDouble(ref builder, builder.ArrayValues()[index + 5]), true));
			}
		}
		internal override void ComputeToReference(ref FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			if (this.HasArgumentCount(ref builder, 6))
			{
				if (!builder.HasError())
				{
					result.SetNumber(ref builder, CumulativeInterestFunction.ComputeCumulativeInterest(ref builder, this.ReadDouble(ref builder, arguments[0]), this.ReadDouble(ref builder, arguments[1]), this.ReadDouble(ref builder, arguments[2]), this.ReadDouble(ref builder, arguments[3]), this.ReadDouble(ref builder, arguments[4]), this.ReadDouble(ref builder, arguments[5]), true));
					return;
				}
				builder.CopyErrorTo(ref result);
				return;
			}
			else
			{
				builder.CopyErrorTo(ref result);
			}
		}
		internal override double Evaluate(ref FormulaDecoder.ReferenceBuilder builder)
		{
			if (this.HasArgumentCount(ref builder, 6))
			{
				return CumulativeInterestFunction.ComputeCumulativeInterest(ref builder, this.ReadDouble(ref builder, arguments[0]), this.ReadDouble(ref builder, arguments[1]), this.ReadDouble(ref builder, arguments[2]), this.ReadDouble(ref builder, arguments[3]), this.ReadDouble(ref builder, arguments[4]), this.ReadDouble(ref builder, arguments[5]), true);
			}
			return 0;
		}
		/// <summary>
		/// Walks the balance period by period from 1 to endPeriod and adds up either the interest
		/// or the principal part for the periods from startPeriod onward.
		/// </summary>
		internal static double ComputeCumulativeInterest(ref FormulaDecoder.ReferenceBuilder builder, double rate, double periodCount, double presentValue, double startValue, double endValue, double typeValue, bool interestOnly)
		{
			if (!builder.HasError())
			{
				// The casts truncate toward zero, so 2.9 periods count as 2 and a start of 1.7
				// counts as 1.
				int periods = (int)periodCount;
				int startPeriod = (int)startValue;
				int endPeriod = (int)endValue;
				int paymentType = (int)typeValue;
				// typeValue is checked as a double and paymentType as the truncated int, so any
				// type in [0, 2) passes; 1.5 becomes 1.
				if (rate <= 0 || periods <= 0 || presentValue <= 0 || startPeriod < 1 || endPeriod < startPeriod || typeValue < 0 || paymentType > 1)
				{
					builder.SetError(SpreadsheetGear.ValueError.Num);
					return 0;
				}
				// The level payment comes from PaymentFunction.Payment with a future value of 0
				// and the same payment type. Any error it reports ends the calculation with 0.
				double payment = PaymentFunction.Payment(ref builder, rate, periods, presentValue, 0, paymentType);
				if (!builder.HasError())
				{
					double total = 0;
					{
					double interest, principal;
					for (int period = 1; period <= endPeriod; period++)
					{
						// Interest is the negated balance times rate, except that payments at
						// period start have no interest in period 1. Example: balance 1000 at rate
						// 0.1 gives -100.
						interest = (paymentType == 1 && period == 1) ? 0 : (-presentValue * rate);
						principal = payment - interest;
						// The principal part updates the running balance, so each later period's
						// interest uses the balance left after all earlier payments.
						presentValue += principal;
						if (period >= startPeriod)
						{
							if (interestOnly)
							{
								total += interest;
							}
							else
							{
								total += principal;
							}
						}
					}
					}
					return builder.CheckNumber(total);
				}
			}
			return 0;
		}
	}

	/// <summary>
	/// Shares CumulativeInterestFunction's calculation, passing false so that the principal parts
	/// are summed instead of the interest parts.
	/// </summary>
	internal class CumulativePrincipalFunction : FunctionBase
	{
		internal CumulativePrincipalFunction(FormulaDecoder decoder, ArgumentContext.FunctionDef definition, ArgumentDescriptor[] operands, ArgumentDescriptor result) : base(decoder, definition, FunctionFlags.ArrayCapable | FunctionFlags.DateInput, operands, result)
		{
		}
		internal override void Compute(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange target)
		{
			((ResultSink)target).SetNumber(this.Evaluate(ref builder));
		}
		internal override void ComputeFromArray(ref FormulaDecoder.ReferenceBuilder builder, int index, ResultSink sink)
		{
			if (this.HasArgumentCount(ref builder, 6) && !builder.HasError())
			{
				sink.SetNumber(CumulativeInterestFunction.ComputeCumulativeInterest(ref builder, this.ToDouble(ref builder, builder.ArrayValues()[index]), this.ToDouble(ref builder, builder.ArrayValues()[index + 1]), this.ToDouble(ref builder, builder.ArrayValues()[index + 2]), this.ToDouble(ref builder, builder.ArrayValues()[index + 3]), this.ToDouble(ref builder, builder.ArrayValues()[index + 4]), this.ToDouble(ref builder, builder.ArrayValues()[index + 5]), false));
			}
		}
		internal override void ComputeToReference(ref FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			if (this.HasArgumentCount(ref builder, 6))
			{
				if (!builder.HasError())
				{
					result.SetNumber(ref builder, CumulativeInterestFunction.ComputeCumulativeInterest(ref builder, this.ReadDouble(ref builder, arguments[0]), this.ReadDouble(ref builder, arguments[1]), this.ReadDouble(ref builder, arguments[2]), this.ReadDouble(ref builder, arguments[3]), this.ReadDouble(ref builder, arguments[4]), this.ReadDouble(ref builder, arguments[5]), false));
					return;
				}
				builder.CopyErrorTo(ref result);
				return;
			}
			else
			{
				builder.CopyErrorTo(ref result);
			}
		}
		internal override double Evaluate(ref FormulaDecoder.ReferenceBuilder builder)
		{
			if (this.HasArgumentCount(ref builder, 6))
			{
				return CumulativeInterestFunction.ComputeCumulativeInterest(ref builder, this.ReadDouble(ref builder, arguments[0]), this.ReadDouble(ref builder, arguments[1]), this.ReadDouble(ref builder, arguments[2]), this.ReadDouble(ref builder, arguments[3]), this.ReadDouble(ref builder, arguments[4]), this.ReadDouble(ref builder, arguments[5]), false);
			}
			return 0;
		}
	}

	/// <summary>
	/// Counts the days from the coupon date on or before settlement up to settlement. Its static
	/// method is also used by CouponPriceFunction for a period that contains settlement.
	/// </summary>
	internal class AccrualCalculator : CouponBase
	{
		internal AccrualCalculator(FormulaDecoder decoder, ArgumentContext.FunctionDef definition, ArgumentDescriptor[] operands, ArgumentDescriptor result, bool isAddIn) : base(decoder, definition, FunctionFlags.ArrayCapable | FunctionFlags.DateInput, operands, result, isAddIn)
		{
		}
		internal override void Compute(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange target)
		{
			((ResultSink)target).SetNumber(this.Evaluate(ref builder));
		}
		internal override void ComputeFromArray(ref FormulaDecoder.ReferenceBuilder builder, int index, ResultSink sink)
		{
			if (this.HasArgumentCount(ref builder, 3, 4) && !builder.HasError())
			{
				// Slots from index hold settlement, maturity, frequency and an optional basis,
				// which defaults to 0.
				sink.SetNumber(ComputeCouponDaysBefore(ref builder, this.ToInt(ref builder, builder.ArrayValues()[index]), this.ToInt(ref builder, builder.ArrayValues()[index + 1]), this.ToInt(ref builder, builder.ArrayValues()[index + 2]), (this.ArgumentCount() == 4) ? this.ToInt(ref builder, builder.ArrayValues()[index + 3]) : 0, this.Use1904()));
			}
		}
		internal override void ComputeToReference(ref FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			if (this.HasArgumentCount(ref builder, 3, 4))
			{
				if (!builder.HasError())
				{
					result.SetNumber(ref builder, ComputeCouponDaysBefore(ref builder, this.ReadInt(ref builder, arguments[0]), this.ReadInt(ref builder, arguments[1]), this.ReadInt(ref builder, arguments[2]), (this.ArgumentCount() == 4) ? this.ReadInt(ref builder, arguments[3]) : 0, this.Use1904()));
					return;
				}
				builder.CopyErrorTo(ref result);
				return;
			}
			else
			{
				builder.CopyErrorTo(ref result);
			}
		}
		internal override double Evaluate(ref FormulaDecoder.ReferenceBuilder builder)
		{
			if (this.HasArgumentCount(ref builder, 3, 4))
			{
				return ComputeCouponDaysBefore(ref builder, this.ReadInt(ref builder, arguments[0]), this.ReadInt(ref builder, arguments[1]), this.ReadInt(ref builder, arguments[2]), (this.ArgumentCount() == 4) ? this.ReadInt(ref builder, arguments[3]) : 0, this.Use1904());
			}
			return 0;
		}
		/// <summary>
		/// Requires valid serials, settlement strictly before maturity, frequency of 1, 2 or 4, and
		/// basis 0..4, otherwise Num. The previous coupon date is found by stepping back from
		/// maturity.
		/// </summary>
		internal static double ComputeCouponDaysBefore(ref FormulaDecoder.ReferenceBuilder builder, int settlement, int maturity, int frequency, int basis, bool use1904)
		{
			if (!builder.HasError())
			{
				if (!DateConverter.IsValidSerial((double)settlement, use1904) || !DateConverter.IsValidSerial((double)maturity, use1904) || settlement >= maturity || frequency < 1 || frequency > 4 || frequency == 3 || basis < 0 || basis > 4)
				{
					builder.SetError(SpreadsheetGear.ValueError.Num);
					return 0;
				}
				int previousCoupon = (int)DateCalculator.ComputePreviousCouponDate(ref builder, settlement, maturity, frequency, basis, use1904);
				int days = 0;
				// Bases 0 and 4 count days with the 30/360 method, passing true for basis 4 and
				// false for basis 0. The other bases use actual calendar days.
				if (basis == 0 || basis == 4)
				{
					DateConverter settlementDate = default(DateConverter);
					settlementDate.SetSerial((double)settlement, use1904);
					days = (int)Days360Function.ComputeDays360(ref builder, (double)previousCoupon, (double)settlement, basis == 4, use1904);
					DateConverter maturityDate = default(DateConverter);
					maturityDate.SetSerial((double)maturity, use1904);
					// Basis 0 with annual coupons adds one day when maturity is on or after 28
					// February and settlement falls on day 31.
					if (basis == 0 && frequency == 1 && maturityDate.Month() == 2 && maturityDate.Day() >= 28 && settlementDate.Day() == 31)
					{
						days++;
					}
					// A negative 30/360 count is raised to 0.
					if (days < 0)
					{
						days = 0;
					}
				}
				else
				{
					days = settlement - previousCoupon;
				}
				return builder.CheckNumber((double)days);
			}
			return 0;
		}
	}

	internal partial class CouponDaysNextFunction : CouponBase
	{
		/// <summary>
		/// Reads settlement, maturity, frequency and an optional basis, and returns the value from
		/// ComputeCouponDays.
		/// </summary>
		internal CouponDaysNextFunction(FormulaDecoder decoder, ArgumentContext.FunctionDef definition, ArgumentDescriptor[] operands, ArgumentDescriptor result, bool isAddIn) : base(decoder, definition, FunctionFlags.ArrayCapable | FunctionFlags.DateInput, operands, result, isAddIn)
		{
		}
		internal override void Compute(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange target)
		{
			((ResultSink)target).SetNumber(this.Evaluate(ref builder));
		}
		internal override void ComputeFromArray(ref FormulaDecoder.ReferenceBuilder builder, int index, ResultSink sink)
		{
			if (this.HasArgumentCount(ref builder, 3, 4) && !builder.HasError())
			{
				// The array slots follow the same order as AccrualCalculator's, with basis 0 when
				// only three arguments are given.
				sink.SetNumber(ComputeCouponDays(ref builder, this.ToInt(ref builder, builder.ArrayValues()[index]), this.ToInt(ref builder, builder.ArrayValues()[index + 1]), this.ToInt(ref builder, builder.ArrayValues()[index + 2]), (this.ArgumentCount() == 4) ? this.ToInt(ref builder, builder.ArrayValues()[index + 3]) : 0, this.Use1904()));
			}
		}
		internal override void ComputeToReference(ref FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			if (this.HasArgumentCount(ref builder, 3, 4))
			{
				if (!builder.HasError())
				{
					result.SetNumber(ref builder, ComputeCouponDays(ref builder, this.ReadInt(ref builder, arguments[0]), this.ReadInt(ref builder, arguments[1]), this.ReadInt(ref builder, arguments[2]), (this.ArgumentCount() == 4) ? this.ReadInt(ref builder, arguments[3]) : 0, this.Use1904()));
					return;
				}
				builder.CopyErrorTo(ref result);
				return;
			}
			else
			{
				builder.CopyErrorTo(ref result);
			}
		}
		internal override double Evaluate(ref FormulaDecoder.ReferenceBuilder builder)
		{
			if (this.HasArgumentCount(ref builder, 3, 4))
			{
				return ComputeCouponDays(ref builder, this.ReadInt(ref builder, arguments[0]), this.ReadInt(ref builder, arguments[1]), this.ReadInt(ref builder, arguments[2]), (this.ArgumentCount() == 4) ? this.ReadInt(ref builder, arguments[3]) : 0, this.Use1904());
			}
			return 0;
		}
	}
}
