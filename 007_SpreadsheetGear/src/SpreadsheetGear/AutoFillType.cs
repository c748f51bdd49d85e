namespace SpreadsheetGear
{
  using System.Diagnostics.CodeAnalysis;

  /// <summary>
  /// An enum specifying the nature of the extrapolation produced during an <see cref="IRange.AutoFill"/> 
  /// operation.
  /// </summary>
  public enum AutoFillType
  {
    /// <summary>
    /// Fill by copying values, styles and formulae.
    /// </summary>
    FillCopy,

    /// <summary>
    /// Fill by incrementing days.
    /// </summary>
    FillDays,

    /// <summary>
    /// Fill using the default fill behavior.
    /// </summary>
    FillDefault,

    /// <summary>
    /// Fill by copying the styles.
    /// </summary>
    FillFormats,

    /// <summary>
    /// Fill by incrementing months.
    /// </summary>
    FillMonths,

    /// <summary>
    /// Fill by extending a series.
    /// </summary>
    FillSeries,

    /// <summary>
    /// Fill by copying values and formulae (but not styles).
    /// </summary>
    FillValues,

    /// <summary>
    /// Fill by incrementing weekdays.
    /// </summary>
    FillWeekdays,

    /// <summary>
    /// Fill by incrementing years.
    /// </summary>
    FillYears,

    /// <summary>
    /// Fill by extrapolating a growth trend.
    /// </summary>
    GrowthTrend,

    /// <summary>
    /// Fill by extrapolating a linear trend.
    /// </summary>
    LinearTrend,
  }
}
