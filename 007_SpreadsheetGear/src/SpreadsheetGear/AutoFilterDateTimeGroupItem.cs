namespace SpreadsheetGear
{
  using System;

  /// <summary>
  /// A group of dates an auto filter keeps: every date and time that falls in the same year,
  /// month, day, hour, minute or second as DateTime, by DateTimeGrouping. Two items of the same
  /// group are equal.
  /// </summary>
  public sealed class AutoFilterDateTimeGroupItem
  {
    private readonly AutoFilterDateTimeGrouping dateTimeGrouping;
    private readonly DateTime dateTime;

    public AutoFilterDateTimeGroupItem(AutoFilterDateTimeGrouping dateTimeGrouping, DateTime dateTime)
    {
      this.dateTimeGrouping = dateTimeGrouping;
      this.dateTime = Truncate(dateTimeGrouping, dateTime);
    }

    public AutoFilterDateTimeGrouping DateTimeGrouping
    {
      get { return dateTimeGrouping; }
    }

    /// <summary>
    /// The start of the group: the date with every part below the grouping set to its least value.
    /// </summary>
    public DateTime DateTime
    {
      get { return dateTime; }
    }

    public override bool Equals(object obj)
    {
      AutoFilterDateTimeGroupItem other = obj as AutoFilterDateTimeGroupItem;
      return other != null && other.dateTimeGrouping == dateTimeGrouping && other.dateTime == dateTime;
    }

    public override int GetHashCode()
    {
      return dateTime.GetHashCode() ^ (int)dateTimeGrouping;
    }

    private static DateTime Truncate(AutoFilterDateTimeGrouping grouping, DateTime value)
    {
      switch (grouping)
      {
        case AutoFilterDateTimeGrouping.Year:
          return new DateTime(value.Year, 1, 1);
        case AutoFilterDateTimeGrouping.Month:
          return new DateTime(value.Year, value.Month, 1);
        case AutoFilterDateTimeGrouping.Day:
          return value.Date;
        case AutoFilterDateTimeGrouping.Hour:
          return new DateTime(value.Year, value.Month, value.Day, value.Hour, 0, 0);
        case AutoFilterDateTimeGrouping.Minute:
          return new DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, 0);
        default:
          return new DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, value.Second);
      }
    }
  }
}
