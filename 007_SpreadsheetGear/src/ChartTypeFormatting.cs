/*
 * Gives a panel one way to read and change a chart type, either for the whole chart or for a
 * single series. Each target reports its current type and a display name. CreateCommand builds a
 * ChartTypeCommand for a new type, and the series target also hands its series to that command
 * through SetSeries.
 */
using API = SpreadsheetGear;

internal abstract class ChartTypeFormatting
{
  protected ChartTypeFormatting()
  {
  }

  internal abstract class ChartTypeInfo
  {
    private PanelContext _owner;

    internal abstract API.Charts.ChartType ChartType { get; }
    internal abstract string DisplayName { get; }
    internal abstract API.Commands.Command CreateCommand(API.Charts.ChartType value);

    internal ChartTypeInfo(PanelContext owner)
    {
      _owner = owner;
    }

    internal Validator Validator
    {
      get { return CommandManager.ActiveValidator; }
    }

    internal API.Commands.CommandManager CommandManager
    {
      get { return Owner.GetCommandManager(); }
    }

    internal PanelContext Owner
    {
      get { return _owner; }
    }

    internal class ChartObjectTypeTarget : ChartTypeInfo
    {
      internal ChartObjectTypeTarget(PanelContext owner) : base(owner)
      {
      }

      internal override API.Charts.ChartType ChartType
      {
        get
        {
          // HasChart is checked first, so Chart is read only when a chart exists. Otherwise
          // Combination is reported.
          if (HasChart)
            return Chart.ChartType;

          return API.Charts.ChartType.Combination;
        }
      }

      internal override string DisplayName
      {
        get { return "Chart type"; }
      }

      internal override API.Commands.Command CreateCommand(API.Charts.ChartType value)
      {
        // Builds the command on the chart that the validator returns at the time of the call.
        return new ChartCommand.ChartTypeCommand(Chart, value);
      }

      API.Charts.IChart Chart
      {
        get { return Validator.GetChart(); }
      }

      bool HasChart
      {
        get { return Validator.HasChart; }
      }
    }

    internal class SeriesTypeTarget : ChartTypeInfo
    {
      API.Charts.ISeries _series;

      internal SeriesTypeTarget(PanelContext owner, API.Charts.ISeries series) : base(owner)
      {
        _series = series;
      }

      internal override API.Charts.ChartType ChartType
      {
        get { return _series.ChartType; }
      }

      internal override string DisplayName
      {
        get { return "Series chart type"; }
      }

      internal override API.Commands.Command CreateCommand(API.Charts.ChartType value)
      {
        // The chart here is reached through the series' own chart group rather than the validator,
        // so it follows the series given at construction.
        ChartCommand.ChartTypeCommand command = new ChartCommand.ChartTypeCommand(Chart, value);
        command.SetSeries(_series);
        return command;
      }

      /// <summary>
      /// Chart is reached through the series: the cast to ChartSeriesView, then GetChartGroup, then
      /// that group's Chart.
      /// </summary>
      API.Charts.IChart Chart
      {
        get { return ChartGroup.Chart; }
      }

      API.Charts.IChartGroup ChartGroup
      {
        get { return GroupOptions; }
      }

      Series2 GroupOptions
      {
        get { return Series.GetChartGroup(); }
      }

      ChartSeriesView Series
      {
        // The series passed to the constructor must be a ChartSeriesView, or this cast throws.
        get { return (ChartSeriesView)_series; }
      }
    }
  }
}
