/*
 * Builds a date-based axis scale. Initialize picks the data range and a base unit of days, months
 * or years and snaps the range to unit boundaries; the other methods then map dates to unit
 * indexes and positions and generate tick dates. Dates pass through the scratch fields startDate
 * and endDate, which CountUnits, ValueToDate and Configure overwrite. Configure and AdvanceTick
 * also share the tick fields and startDate, so ToIndex, ApplyTo and other CountUnits callers must
 * not run between configuring and advancing a tick sequence. Initialize must run first, since it
 * sets axis, pointSource and date1904.
 */
using System;
using System.Collections.Generic;

internal class DateAxisScale
{
    private AxisAdapter axis;

    private DateValue endDate;

    private DateValue startDate;

    private CellVisitor.CalcFlags pointSource;

    private SpreadsheetGear.Charts.TimeUnit unit;

    private double minimum;

    private double maximum;

    /// <summary>
    /// Whole units between minimum and maximum as counted by CountUnits; set by SetRange and capped
    /// by ApplyAxisScaling.
    /// </summary>
    private int unitCount;

    private int pointLimit;

    private bool date1904;

    /// <summary>
    /// Tick-sequence state shared by Configure and AdvanceTick. A tick's position is tickCounter *
    /// tickScale + tickOffset, in day numbers for Days and in month indexes for Months and Years.
    /// </summary>
    private SpreadsheetGear.Charts.TimeUnit tickUnit;

    private double tickOffset;

    private double tickCounter;

    private double tickScale;

    private double tickStep;

    internal DateAxisScale()
    {
        endDate = default;
    }

    internal AxisAdapter.AxisScaling Scaling
    {
        get
        {
            return axis.Scaling;
        }
    }

    internal SpreadsheetGear.Charts.TimeUnit Unit
    {
        get
        {
            return unit;
        }
    }

    internal int TickCount
    {
        get
        {
            // Ticks include both ends, so a January-to-December month range has unitCount 11 and
            // 12 ticks.
            return unitCount + 1;
        }
    }

    internal CellVisitor.CalcFlags PointSource
    {
        get
        {
            return pointSource;
        }
    }

    internal int SourcePointCount
    {
        get
        {
            return PointSource.PointCount;
        }
    }

    internal bool SourceIsValid
    {
        get
        {
            return PointSource.IsValid;
        }
    }

    internal double Maximum
    {
        get
        {
            return maximum;
        }
    }

    internal double Minimum
    {
        get
        {
            return minimum;
        }
    }

    internal void ApplyTo(DataPoint point)
    {
        // Only numeric (Ascending) points are mapped; their Value is overwritten with the unit
        // index of Low, counted from minimum.
        if (!IsNumberKind(point.Kind))
        {
            return;
        }

        double low = point.Low;
        int index = ToIndex(low);
        point.Value = index;
    }

    internal int ToIndex(double value)
    {
        // Counts calendar boundaries, not elapsed time: with a Months unit and minimum on 1
        // January, a value on 15 March gives 2. This overwrites startDate and endDate.
        return CountUnits(minimum, value);
    }

    internal double ToPosition(double value)
    {
        // Linear rather than calendar-based: with minimum 100, maximum 200 and unitCount 10, a
        // value of 150 maps to 5.0. A zero span maps every value to 0.
        double span = System.Math.Abs(maximum - minimum);
        return ((span > 0.0) ? ((value - minimum) / span) : 0.0) * (double)unitCount;
    }

    internal double GetPoint(int index, out SortOrder kind)
    {
        return pointSource.GetValue(index, out kind);
    }

    internal void GetRange(int index, out double rangeMinimum, out double rangeMaximum)
    {
        rangeMinimum = minimum;
        rangeMaximum = maximum;
    }

    /// <summary>
    /// Moves count units forward from value, then snaps the result down to the start of the current
    /// unit. Configure starts the counter at 1 and backs the offset off by one step, so the first
    /// AdvanceTick lands exactly count units later. Any tick sequence in progress is replaced.
    /// </summary>
    internal double SnapToUnit(double value, double count)
    {
        Configure(unit, value, (int)count);
        double next = AdvanceTick();
        return ValueToDate(unit, next);
    }

    internal void FillTicks(
        List<BondFunctions.NumericResult> ticks,
        SpreadsheetGear.Charts.TimeUnit stepUnit,
        int step)
    {
        // The first tick is minimum itself and each later one comes from AdvanceTick. So a Months
        // step of 3 from 1 January yields January, April, July and so on, while the ticks stay at
        // or below maximum.
        ticks.Clear();
        Configure(stepUnit, minimum, step);
        double current = minimum;
        while (current <= maximum)
        {
            BondFunctions.NumericResult tick = new BondFunctions.NumericResult(false);
            tick.SetValue(current);
            ticks.Add(tick);
            double next = AdvanceTick();
            // Stops when the sequence does not move forward, as with a step of zero or a negative
            // step.
            if (next <= current)
            {
                break;
            }

            current = next;
        }
    }

    internal void Configure(SpreadsheetGear.Charts.TimeUnit stepUnit, double start, int step)
    {
        startDate.AssignDays(start, date1904);
        tickStep = step;
        tickCounter = 1.0;
        tickScale = 1.0;
        tickUnit = stepUnit;
        // The offset subtracts one scale step because tickCounter starts at 1. For Years the scale
        // is 12, so positions stay in month indexes and a step of 1 advances 12 months.
        switch (tickUnit)
        {
            case SpreadsheetGear.Charts.TimeUnit.Days:
            default:
                tickOffset = startDate.DayNumber - tickScale;
                break;
            case SpreadsheetGear.Charts.TimeUnit.Months:
                tickOffset = MonthIndex(ref startDate) - tickScale;
                break;
            case SpreadsheetGear.Charts.TimeUnit.Years:
                tickScale *= 12.0;
                tickOffset = MonthIndex(ref startDate) - tickScale;
                break;
        }
    }

    internal double AdvanceTick()
    {
        tickCounter += tickStep;
        // Example for Days: a start whose DayNumber is 1000 with step 7 gives offset 999. The
        // first call raises the counter to 8, so the position is 1007.
        double position = tickCounter * tickScale + tickOffset;
        double result;
        switch (tickUnit)
        {
            case SpreadsheetGear.Charts.TimeUnit.Days:
            default:
                result = (int)Math.Round(position);
                break;
            case SpreadsheetGear.Charts.TimeUnit.Months:
            case SpreadsheetGear.Charts.TimeUnit.Years:
            {
                // Month and year ticks keep the start's day of month, with 0 treated as 1. The
                // month index splits into year and zero-based month: index 24254 gives year 2021
                // and month 2, passed on as March.
                int day = Math.Max(startDate.DayOfMonth, 1);
                int monthIndex = (int)Math.Round(position);
                int month = monthIndex % 12;
                int year = monthIndex / 12;
                result = DateValue.ComputeDayCount(year, month + 1, day, date1904, true);
                // While the day count comes back negative and the day is above 28, the day is
                // lowered by one and retried. So a sequence started on the 31st can fall on an
                // earlier day in a shorter month.
                while (result < 0.0 && day > 28)
                {
                    day--;
                    result = DateValue.ComputeDayCount(year, month + 1, day, date1904, true);
                }

                break;
            }
        }

        // A result outside DateValue's range for the current date system is replaced by the fixed
        // constant below rather than returned.
        if (!DateValue.IsInDateRange(result, date1904))
        {
            result = 2958465.0;
        }

        return result;
    }

    internal double ValueToDate(SpreadsheetGear.Charts.TimeUnit valueUnit, double value)
    {
        // Snaps a date down to the start of its unit: the whole day, the first of its month, or 1
        // January of its year. It uses endDate as scratch.
        endDate.AssignDays(value, date1904);
        double result = 0.0;
        switch (valueUnit)
        {
            case SpreadsheetGear.Charts.TimeUnit.Days:
            default:
                result = endDate.DayNumber;
                break;
            case SpreadsheetGear.Charts.TimeUnit.Months:
                result = DateValue.ComputeDayCount(endDate.Year, endDate.Month, 1, date1904, true);
                break;
            case SpreadsheetGear.Charts.TimeUnit.Years:
                result = DateValue.ComputeDayCount(endDate.Year, 1, 1, date1904, true);
                break;
        }

        return result;
    }

    internal bool Initialize(AxisAdapter targetAxis, ChartDataSource source, int limit)
    {
        axis = targetAxis;
        pointSource = source.Values;
        pointLimit = limit;
        // The chart's Date1904 setting selects the date system for every later DateValue
        // conversion in this scale.
        date1904 = axis.GetChart().GetChangeEvent().Date1904;
        double low = PointSource.MinimumValue;
        double high = PointSource.MaximumValue;
        // When only the first pointLimit points count, the range is recomputed from the numeric
        // (Ascending) values among them. If none are numeric, the range stays 0 to 0.
        if (pointLimit < SourcePointCount)
        {
            low = 0.0;
            high = 0.0;
            bool found = false;
            for (int i = 0; i < pointLimit; i++)
            {
                double value = GetPoint(i, out var kind);
                if (!IsNumberKind(kind))
                {
                    continue;
                }

                if (found)
                {
                    if (value < low)
                    {
                        low = value;
                    }

                    if (value > high)
                    {
                        high = value;
                    }
                }
                else
                {
                    high = (low = value);
                    found = true;
                }
            }
        }

        if (Scaling.BaseUnitIsAuto)
        {
            // The smallest gap between points picks the base unit: under 28 gives Days, under 365
            // gives Months, otherwise Years. A minimum interval of 31 therefore yields Months.
            double interval = pointSource.MinimumInterval;
            if (interval < 28.0)
            {
                unit = SpreadsheetGear.Charts.TimeUnit.Days;
            }
            else if (interval < 365.0)
            {
                unit = SpreadsheetGear.Charts.TimeUnit.Months;
            }
            else
            {
                unit = SpreadsheetGear.Charts.TimeUnit.Years;
            }
        }
        else
        {
            unit = Scaling.BaseUnit;
        }

        // Fails when either end is outside the date range, or when the range would need more than
        // 32760 ticks.
        if (SetRange(low, high))
        {
            return !(TickCount > 32760);
        }

        return false;
    }

    internal void ApplyAxisScaling(double autoMinimum, double autoMaximum)
    {
        AxisAdapter.AxisScaling scaling = axis.Scaling;
        bool minimumIsAuto = scaling.MinimumIsAuto;
        bool maximumIsAuto = scaling.MaximumIsAuto;
        double low = ((!minimumIsAuto) ? scaling.Minimum : autoMinimum);
        double high = ((!maximumIsAuto) ? scaling.Maximum : autoMaximum);
        // When only one end is automatic and it would cross the fixed end, it is moved onto the
        // fixed one. For example, a fixed maximum of 100 and an automatic minimum of 150 give the
        // range 100 to 100. With both ends fixed and inverted, SetRange raises high to low.
        if (minimumIsAuto && !maximumIsAuto)
        {
            if (low > high)
            {
                low = high;
            }
        }
        else if (maximumIsAuto && !minimumIsAuto && high < low)
        {
            high = low;
        }

        SetRange(low, high);
        // Keeps TickCount (unitCount + 1) within int range; maximum is then recomputed as the unit
        // start that many units after minimum.
        if (unitCount > 2147483646)
        {
            unitCount = 2147483646;
            maximum = SnapToUnit(minimum, unitCount);
        }
    }

    private int CountUnits(double from, double to)
    {
        startDate.AssignDays(from, date1904);
        endDate.AssignDays(to, date1904);
        int result = 0;
        // Years count only the change of year number and Months only the change of month index,
        // ignoring days. So 31 December to 1 January of the next year counts as one year.
        switch (unit)
        {
            case SpreadsheetGear.Charts.TimeUnit.Days:
            default:
                result = endDate.DayNumber - startDate.DayNumber;
                break;
            case SpreadsheetGear.Charts.TimeUnit.Months:
                result = MonthIndex(ref endDate) - MonthIndex(ref startDate);
                break;
            case SpreadsheetGear.Charts.TimeUnit.Years:
                result = endDate.Year - startDate.Year;
                break;
        }

        return result;
    }

    internal static int MonthIndex(ref DateValue date)
    {
        // A continuous month count, so month differences are plain subtraction; for example, March
        // 2021 is 2021 * 12 + 2 = 24254.
        return date.Year * 12 + date.Month - 1;
    }

    private bool SetRange(double low, double high)
    {
        // Returns false, leaving minimum, maximum and unitCount unchanged, when either end is out
        // of range. Otherwise both ends are snapped to unit starts before the units between them
        // are counted.
        if (!DateValue.IsInDateRange(low, date1904) || !DateValue.IsInDateRange(high, date1904))
        {
            return false;
        }

        if (high < low)
        {
            high = low;
        }

        minimum = ValueToDate(unit, low);
        maximum = ValueToDate(unit, high);
        unitCount = CountUnits(minimum, maximum);
        return true;
    }

    private bool IsNumberKind(SortOrder kind)
    {
        return kind == SortOrder.Ascending;
    }
}
