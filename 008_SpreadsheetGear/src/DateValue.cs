using System;

/// <summary>
/// Caches both a serial day count plus milliseconds and split calendar parts; flags record which
/// side is current, and each getter fills the other side lazily.
/// </summary>
internal struct DateValue
{
	// Public Constants.
	internal const int MaxDateSerial = 2958465;
	/// <summary>
	/// Days between the 1900 and 1904 systems; 1904 serial 0 is stored internally as day 1462.
	/// </summary>
	internal const int LegacyDayOffset = 1462;
	internal const int MillisecondsPerDay = 86400000;
	internal const int SecondsPerDay = 60 * 60 * 24;
	/// <summary>
	/// Ticks at serial day 0 of the 1900 system, so ToTicks(0) equals this value plus zero.
	/// </summary>
	internal const long TicksAtEpoch = 599264352000000000;
	internal const long TicksPerDay = TimeSpan.TicksPerDay;	 // 864000000000
	internal const int TicksPerMillisecond = 10000;

	private int days;	// whole days
	private int milliseconds;	// milliseconds into the day
	private ComputedFlags flags;
	private byte monthIndex;
	private short dayIndex;
	private ushort year;
	private byte hour;
	private byte minute;
	private byte second;
	private ushort millisecond;
	private bool uses1904;

	private const int DaysPerLongCentury = 36525;	// Number of days in 100 years with 25 leap years
	private const int DaysPerCentury = 36524;	// Number of days in 100 years with 24 leap years
	private const int DaysPer4Years = 1461;		// Number of days in 4 years
	private const int DaysPer400Years = 146097;	// Number of days in 400 years
	private const int DaysPerLeapYear = 366;		// Number of days in leap year

	// Number of days in a non-leap year
	private static byte[] DaysPerMonth = new byte[12]{ 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
	/// <summary>
	/// Entry i is the day count through the end of month i in a non-leap year, e.g. index 1 is 59
	/// for end of February.
	/// </summary>
	private static ushort[] CumulativeDays = new ushort[12] {31, 59, 90, 120, 151, 181, 212, 243, 273, 304,334, 365};	// Accumulated number of days since January 1st. All previous consecutive month days plus number of current month days.

	// Internal-use flags for picking up missed fields.
	private enum ComputedFlags
	{
		DaysComputed = 1,
		MillisecondsComputed = 2,
		DateComputed = 4,
		TimeComputed = 8,
	};

	// Day number, shifted back for the 1904 date system.
	internal int DayNumber
	{
		get
		{
			SetupSerialDate ();
			if (uses1904)
			{
				// Internal days always count in the 1900 system, so the 1904 view subtracts the
				// offset.
				return days - 1462;
			}
			else
			{
				return days;
			}
		}
	}

	// Day of the month.
	internal int DayOfMonth
	{
		get
		{
			SetupDate ();
			return dayIndex + 1;
		}
	}

	// Returns the number of days in the month given by the year, month.
	internal int DaysInMonth
	{
		get
		{
			SetupDate ();
			return GetDaysInMonth(monthIndex, year);
		}
	}

	// Returns the number of days in the month scecified
	internal static int GetDaysInMonth (int month, int year)
	{
		// Month is 0-based here, so 1 is February.
		if (month == 1 && IsLegacyLeapYear(year))
		{
			return (29);
		}
		return (DaysPerMonth[month]);
	}

	// Returns true on the last day of the month.
	internal bool IsLastDayOfMonth
	{
		get
		{
			return (DayOfMonth == DaysInMonth);
		}
	}


	// Hour

	internal int Hour
	{
		get
		{
			SetupTime();
			return hour;
		}
	}

	internal int TotalHours
	{
		get
		{
			// Counts whole hours across the entire serial value, not just within the day; 1.5 days
			// gives 36.
			return (int)(FractionalDays * 24.0);
		}
	}

	internal int Millisecond
	{
		get
		{
			SetupTime();
			return millisecond;
		}
	}

	internal int Minute
	{
		get
		{
			SetupTime();
			return minute;
		}
	}

	internal int TotalMinutes
	{
		get
		{
			return (int)(FractionalDays * 24.0 * 60.0);
		}
	}

	internal int Month
	{
		get
		{
			SetupDate();
			return monthIndex + 1;
		}
	}

	internal int Quarter
	{
		get
		{
			SetupDate();
			return monthIndex / 3 + 1;
		}
	}

	internal int Second
	{
		get
		{
			SetupTime();
			return second;
		}
	}

	internal int TotalSeconds
	{
		get
		{
			return (int)(FractionalDays * 24.0 * 60.0 * 60.0);
		}
	}

	internal double FractionalDays
	{
		get
		{
			SetupSerialDate();
			SetupSerialTime();
			// Includes the day number, so the result is a full serial value such as 45000.25.
			return DayNumber + TimeFraction;
		}
	}

	internal void AssignDays (double value, bool use1904)
	{
		uses1904 = use1904;
		if (use1904)
		{
			// Shifts into the internal 1900-based day count before splitting.
			value += 1462;
		}

		value = value * 86400000.0;

		DoubleMath.ᜂ(ref value);

		// Truncation keeps the day whole; the remainder becomes milliseconds, e.g. 2.5 days gives
		// 2 days and 43200000 ms.
		days = (int)(value / MillisecondsPerDay);
		milliseconds = (int)(value - days * (double)MillisecondsPerDay);
		flags = ComputedFlags.DaysComputed | ComputedFlags.MillisecondsComputed;
	}

	// Fraction of the day.
	internal double TimeFraction
	{
		get
		{
			SetupSerialTime();
			// The factor is 1 divided by 86400000, turning milliseconds into a fraction of a day.
			return (milliseconds * 1.1574074074074074E-8);
		}
	}

	// Gets day of the week (Sunday = 1).
	internal int DayOfWeek
	{
		get
		{
			SetupSerialDate();

			// Day 1 maps to 1 (Sunday) and day 7 to 7; the +6 keeps day 0 on Saturday.
			return ((days + 6) % 7 + 1);
		}
	}

	internal static int GetDayOfWeek(int dayCount)
	{
		return (dayCount + 6) % 7 + 1;
	}

	// Gets the year.
	internal int Year
	{
		get
		{
			this.SetupDate();
			return this.year;
		}
	}


	// ==========================================================================
	// STATIC methods.
	// ==========================================================================

	// Determines whether the specified year is a leap year; years up to 2096 count whenever divisible by four.
	internal static bool IsLegacyLeapYear (int year)
	{
		// Before 2097 every fourth year counts, so 1900 has a 29 February; later century years
		// follow the Gregorian rule.
		return ((year & 3) == 0 && ((year <= 2096) || year % 100 != 0 || year % 400 == 0));
	}

	internal static bool IsGregorianLeapYear (int year)
	{
		return ((year & 3) == 0 && (year % 100 != 0 || year % 400 == 0));
	}

	// Determines whether the given year, month and day form a valid date.
	internal static bool IsValidDate (int year, int month, int day, bool use1904)
	{
		if (year < 100 && year >= 0)
		{
			// Two-digit years 30 to 99 mean 19xx and 0 to 29 mean 20xx.
			year += year >= 30 ? 1900 : 2000;
		}

		if (year < (use1904 ? 1904 : 1900) || year > 9999 || month < 1 || month > 12 || day < 1)
		{
			return (false);
		}

		// Month is 1-based here; only 29 February passes beyond the table.
		return (day <= DaysPerMonth[month - 1] || month == 2 && day == 29 && IsLegacyLeapYear(year));
	}

	// Determines whether the given day count is in range.
	internal static bool IsValidDayCount (int dayCount, bool use1904)
	{
		if (use1904)
		{
			dayCount += 1462;
		}

		if (dayCount < 1 || dayCount > MaxDateSerial)
		{
			return (false);
		}

		return (true);
	}

	internal static bool IsValidFractionalDays(double value, bool use1904)
	{
		if (use1904)
		{
			value += 1462;
		}

		if (value < 1.0 || value > 2958465.0)
		{
			return (false);
		}

		return (true);
	}

	/// <summary>A time of day, or a date and time, that the date system can hold: not negative.</summary>
	internal static bool IsValidTime(double value, bool use1904)
	{
		return value >= 0.0 && IsInDateRange(value, use1904);
	}

	internal static bool IsInDateRange(double value, bool use1904)
	{
		if (use1904)
		{
			value += 1462;
		}

		// Upper bound excludes the next day after MaxDateSerial but allows any time on that final
		// day.
		if (value < 0 || value >= 2958466.0)
		{
			return (false);
		}

		return (true);
	}

	internal void AssignSeconds (double value, bool use1904)
	{
		// Assigns and tests the flag in one expression.
		if (uses1904 = use1904)
		{
			value += 1462;
		}

		value *= 86400.0;

		DoubleMath.ᜂ(ref value);

		days = (int)(value / SecondsPerDay);	 // Truncate.
		// Whole seconds are truncated before scaling, so any fractional second is dropped.
		milliseconds = (int)(value - days * (double)SecondsPerDay) * 1000;
		flags = ComputedFlags.DaysComputed | ComputedFlags.MillisecondsComputed;
	}

	// From day count to ticks.
	internal static long ToTicks(double value, bool use1904)
	{
		if (use1904)
		{
			value += 1462;
		}
		else if (value < 61)
		{
			// Serials below 61 sit before the 29 February 1900 entry, which does not exist in real
			// time, so they shift one day to line up with actual ticks.
			value += 1;
		}

		return (long)Math.Round(value * MillisecondsPerDay) * TicksPerMillisecond + TicksAtEpoch;
	}

	// From Ticks to day count.
	internal static double FromTicks(long ticks, bool use1904)
	{
		double timeSer = ((double)(ticks - TicksAtEpoch) / (double)TicksPerDay);

		if (use1904)
		{
			timeSer -= 1462;
		}
		else if (timeSer < 61)
		{
			// Reverses the one-day shift ToTicks applies to serials below 61.
			timeSer--;
		}

		return (timeSer);
	}

	internal static double ᜀ(long ticks, bool use1904)
	{
		return FromTicks(ticks, use1904);
	}

	internal static int ToDayCount(int year, int month, int day, bool use1904)
	{
		return (ComputeDayCount(year, month, day, use1904, false));
	}

	internal static int ComputeDayCount(int YearIn, int MonthIn, int DayIn, bool use1904, bool forceNineteenHundreds)
	{
		if (IsValidDate(YearIn, MonthIn, DayIn, use1904))
		{
			if (YearIn < 100 && YearIn >= 0)
			{
				// With forceNineteenHundreds all two-digit years map to 19xx; validation above
				// still uses the 30 split.
				YearIn += (YearIn >= 30 || forceNineteenHundreds) ? 1900 : 2000;
			}

			MonthIn -= 1;
			if (MonthIn > 1)
			{
				// MonthIn is now 0-based; for March onward add days through the previous month
				// plus one in a leap year.
				DayIn += CumulativeDays[MonthIn - 1];
				if (IsLegacyLeapYear(YearIn))
				{
					DayIn++;
				}
			}
			else if (MonthIn != 0)
			{
				DayIn += 31;
			}

			// Returns -1 on an invalid date, otherwise the serial in the chosen system.
			int ser_date = DayCountFromYear(YearIn) + DayIn - (use1904 ? 1462 : 0);

			return ser_date;
		}
		return (-1);
	}

	internal static int NormalizeDayCount(int year, int month, int day, bool use1904)
	{
		// Fix Years.
		if (year < 1900)
		{
			// Years below 1900 are offsets from 1900, so 5 means 1905.
			year += 1900;
		}

		// Fix month.
		month -= 1;
		if (month > 11)
		{
			year += (month / 12);
			month = month % 12;
		}
		else if (month < 0)
		{
			// Borrows years for negative months: month -1 (was 0) gives year minus 1 and month 11,
			// December.
			year += (month - 11) / 12;
			month = 12 + month % 12;
			if (month == 12)
			{
				month = 0;
			}
		}

		// Fix day.
		if (month > 1)
		{
			day += CumulativeDays [month - 1];
			if (IsLegacyLeapYear(year))
			{
				day ++;
			}
		}
		else if (month != 0)
		{
			day += 31;
		}

		if (year >= 1900 && year <= 9999)
		{
			int SerialDate = DayCountFromYear(year) + day;
			// Results outside the supported range give -1 instead of a serial.
			if (SerialDate >= (use1904 ? 1462 : 0) && SerialDate <= MaxDateSerial)
			{
				if (use1904)
				{
					SerialDate -= 1462;
				}
				return (SerialDate);
			}
		}

		return (-1);
	}

	// ==========================================================================
	// HELPER methods.
	// ==========================================================================

	// Converts a number of days since 1/1/1900 to a year and a 0-based day-of-year.
	private static int YearFromDayCount (int dayCount, out int dayOfYear)
	{
		int years = 0;
		// 1 January 1900 is serial 1, so this makes it 0-based.
		int remaining = dayCount - 1;	// 1/1/1900 = 0-based day #1

		if (remaining >= 366)
		{
			years = 1;
			remaining -= 366;
			while (remaining >= DaysPer400Years)
			{
				int n = remaining / DaysPer400Years;
				years += n * 400;
				remaining -= n * DaysPer400Years;
			}

			while (remaining >= DaysPerLongCentury)
			{
				years += 100;
				remaining -= DaysPerLongCentury;
				// After a 36525-day century, further centuries count as 36524 days.
				while (remaining >= DaysPerCentury)
				{
					years += 100;
					remaining -= DaysPerCentury;
				}
			}

			int n_4 = remaining / DaysPer4Years;
			years += n_4 * 4;
			remaining -= n_4 * DaysPer4Years;

			if (remaining >= 365)
			{
				years++;
				remaining -= 365;
				if (remaining >= 365)
				{
					years++;
					remaining -= 365;
					if (remaining >= 365)
					{
						years++;
						remaining -= 365;
					}
				}
			}
		}

		// Zero-based, so 0 is 1 January.
		dayOfYear = remaining;

		return (years + 1900);
	}
		
	// Called when accessing the day number. Uses the year, month and day
	// values to set the day count.
	private void SetupSerialDate()
	{
		if ((flags & ComputedFlags.DaysComputed) == 0)
		{
			days = 0;

			if ((flags & ComputedFlags.DateComputed) != 0)
			{
				days = DayCountFromYear(this.year) + (int)CumulativeDays [monthIndex] + (int)this.dayIndex;

				// monthIndex is 0-based, so > 2 means April onward; March is covered when
				// CumulativeDays[monthIndex] is read from the previous month.
				if (IsLegacyLeapYear(this.year) && monthIndex > 2)
				{
					days++;
				}
			}

			flags |= ComputedFlags.DaysComputed;
		}
	}

	// Called when accessing any of the [Second,Minute,Hour]-related properties. Uses the current
	// milliseconds value to set the appropriate hour/minute/second values.
	private void SetupTime()
	{
		if (((int)flags & (int)ComputedFlags.TimeComputed) == 0)
		{
			if (((int)flags & (int)ComputedFlags.MillisecondsComputed) == 0)
			{
				milliseconds = 0;
				flags |= ComputedFlags.MillisecondsComputed;
			}

			int cticks = milliseconds;
			millisecond = (ushort)(cticks % 1000);
			cticks /= 1000;
			second = (byte)(cticks % 60);
			cticks /= 60;
			minute = (byte)(cticks % 60);
			hour = (byte)(cticks / 60);
			flags |= ComputedFlags.TimeComputed;
		}
	}

	// Called when accessing any of the [Day,Month,Year]-related properties. Uses the current
	// day count to set the appropriate year, month and day-of-month.
	private void SetupDate()
	{
		if (((int)flags & (int)ComputedFlags.DateComputed) == 0)
		{
			// If the day count is not valid, reset it to zero.
			if (((int)flags & (int)ComputedFlags.DaysComputed) == 0)
			{
				days = 0;
				flags |= ComputedFlags.DaysComputed;
			}

			int day_of_the_year;

			this.year = (ushort)YearFromDayCount(days, out day_of_the_year);

			bool isLeapDay = false;
			// Day 59 is 29 February in a legacy leap year; later days step back one to reuse the
			// non-leap table.
			if (day_of_the_year >= 59 && IsLegacyLeapYear(this.year))
			{
				if (day_of_the_year == 59)
				{
					this.monthIndex = 1;
					this.dayIndex = 28;
					isLeapDay = true;
				}
				else
				{
					day_of_the_year--;
				}
			}

			if (!isLeapDay)
			{
				// Every month has at most 31 days, so this estimate is never past the correct
				// month and the loop only moves forward.
				this.monthIndex = (byte)(day_of_the_year / 31);

				int days_to_month, temp_days_to_month = (this.monthIndex == 0) ? 0 : (ushort)CumulativeDays[this.monthIndex - 1];
				days_to_month = temp_days_to_month;

				while (day_of_the_year >= CumulativeDays[this.monthIndex])
				{
					days_to_month = CumulativeDays[this.monthIndex];
					this.monthIndex++;
				}

				this.dayIndex = (short)(day_of_the_year - days_to_month);
			}

			flags |= ComputedFlags.DateComputed;
		}
	}

	// Called when accessing the fraction of the day.
	// Uses the current hour/minute/second/millisecond values.
	private void SetupSerialTime()
	{
		if (((int)flags & (int)ComputedFlags.MillisecondsComputed) == 0)
		{
			milliseconds = 0;

			if (((int)flags & (int)ComputedFlags.TimeComputed) != 0)
			{
				milliseconds = hour * 60 * 60 * 1000 + minute * 60 * 1000 + second * 1000 + millisecond;
			}

			flags |= ComputedFlags.MillisecondsComputed;
		}
	}

	// HELPER functions for date/time conversions
	private static int DayCountFromYear(int years)
	{
		years -= 1900;

		int day_count = 0;

		// Collapses full 400-year blocks but keeps at least one year, so the remainder stays in
		// 1..400.
		while (years > 400)
		{
			int n = (years - 1) / 400;
			day_count += n * DaysPer400Years;
			years -= n * 400;
		}

		while (years > 200)
		{
			day_count += DaysPerCentury;
			years -= 100;
		}

		int n_4 = years / 4;
		day_count += n_4 * DaysPer4Years;
		years -= n_4 * 4;

		switch (years)
		{
			case 0:
				break;
			case 1:
				// Year 1900 counts as 366 days, so offsets after it include that leap day.
				day_count += DaysPerLeapYear;
				break;
			case 2:
				day_count += DaysPerLeapYear * 2 - 1;
				break;
			case 3:
				day_count += DaysPerLeapYear * 3 - 2;
				break;
		}

		return (day_count);
	}
}
