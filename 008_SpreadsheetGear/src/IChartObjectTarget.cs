/*
 * Records which part of a chart a caller means, as a kind plus the locators needed to find it
 * again: axis type and group, series index, trendline index and chart-group index. Each getter or
 * setter resolves that part afresh against the chart passed in. Factory methods build a target
 * from a kind alone, or copy the locators out of an axis, series or trendline. Every read and
 * write switches on the kind and calls a private resolver, then returns defaults or does nothing
 * when the part cannot be found. Since only identifiers and indices are kept, the same target can
 * be resolved against any chart handed to it.
 */
using System;

internal class IChartObjectTarget
{
    /// <summary>
    /// Chooses the resolver each switch uses; a kind a method does not list makes that method
    /// return its defaults or do nothing.
    /// </summary>
    private ItemKind element;

    /// <summary>
    /// Axis type and group together pick the axis; the group is kept as an int and cast back to
    /// AxisGroup in GetAxis, while FindAxis passes the int straight through.
    /// </summary>
    private SpreadsheetGear.Charts.AxisType axisType;

    private int axisGroup;

    /// <summary>
    /// Zero-based position in the chart's SeriesCollection, used for series, error bars and
    /// trendlines, and as the filter in AddDataLabels.
    /// </summary>
    private int seriesIndex;

    /// <summary>
    /// Position within the resolved series' Trendlines; only InitializeForTrendline sets it.
    /// </summary>
    private int trendlineIndex;

    /// <summary>
    /// Position in ChartGroups, used to reach up and down bars, drop lines, high-low lines and
    /// radar axis labels.
    /// </summary>
    private int groupIndex;

    internal IChartObjectTarget()
    {
        // Starts every new target from the same defaults that Reset writes.
        Reset();
    }

    internal bool HasElement
    {
        get
        {
            // Compares the enum's underlying value with zero, so any kind whose value is non-zero
            // counts as set.
            return element != 0;
        }
    }

    internal ItemKind Element
    {
        get
        {
            return element;
        }
        set
        {
            element = value;
        }
    }

    /// <summary>
    /// Only the axis, axis title, chart title and radar-label kinds carry an orientation; for an
    /// axis it is the tick labels' orientation. The return value and hasOrientation are set
    /// together, so they always agree.
    /// </summary>
    internal bool TryGetOrientation(
        SpreadsheetGear.Charts.IChart chart,
        out int orientation,
        out bool hasOrientation)
    {
        // The outs are assigned before the switch, so an unlisted kind or an unresolved part
        // yields orientation 0 and false.
        bool found = false;
        orientation = 0;
        hasOrientation = false;
        switch (element)
        {
            case ItemKind.Item1:
                SpreadsheetGear.Charts.IAxis axis = GetAxis(chart);
                if (axis != null)
                {
                    orientation = axis.TickLabels.Orientation;
                    hasOrientation = true;
                    found = true;
                }
                break;
            case ItemKind.Item2:
                SpreadsheetGear.Charts.IAxisTitle axisTitle = GetAxisTitle(chart);
                if (axisTitle != null)
                {
                    orientation = axisTitle.Orientation;
                    hasOrientation = true;
                    found = true;
                }
                break;
            case ItemKind.Item4:
                SpreadsheetGear.Charts.IChartTitle chartTitle = GetChartTitle(chart);
                if (chartTitle != null)
                {
                    orientation = chartTitle.Orientation;
                    hasOrientation = true;
                    found = true;
                }
                break;
            case ItemKind.Item21:
                SpreadsheetGear.Charts.ITickLabels tickLabels = GetRadarAxisLabels(chart);
                if (tickLabels != null)
                {
                    orientation = tickLabels.Orientation;
                    hasOrientation = true;
                    found = true;
                }
                break;
        }

        return found;
    }

    /// <summary>
    /// Returns null for an unlisted kind or when the resolver finds nothing. The chart area and
    /// plot area are read without a null check.
    /// </summary>
    internal SpreadsheetGear.Charts.IChartFormat GetFormat(
        SpreadsheetGear.Charts.IChart chart)
    {
        SpreadsheetGear.Charts.IChartFormat result = null;
        switch (element)
        {
            case ItemKind.Item1:
                SpreadsheetGear.Charts.IAxis axis = GetAxis(chart);
                if (axis != null)
                {
                    result = axis.Format;
                }
                break;
            case ItemKind.Item2:
                SpreadsheetGear.Charts.IAxisTitle axisTitle = GetAxisTitle(chart);
                if (axisTitle != null)
                {
                    result = axisTitle.Format;
                }
                break;
            case ItemKind.Item3:
                result = GetChartArea(chart).Format;
                break;
            case ItemKind.Item4:
                SpreadsheetGear.Charts.IChartTitle chartTitle = GetChartTitle(chart);
                if (chartTitle != null)
                {
                    result = chartTitle.Format;
                }
                break;
            case ItemKind.Item7:
                SpreadsheetGear.Charts.IDownBars downBars = GetDownBars(chart);
                if (downBars != null)
                {
                    result = downBars.Format;
                }
                break;
            case ItemKind.Item8:
                SpreadsheetGear.Charts.IDropLines dropLines = GetDropLines(chart);
                if (dropLines != null)
                {
                    result = dropLines.Format;
                }
                break;
            case ItemKind.Item9:
            // Both error-bar kinds share one lookup, and the kind picks the direction: Item9 reads
            // the X format and Item10 the Y format.
            case ItemKind.Item10:
                ChartSeriesView.ErrorBarGroup.ErrorBars errorBars = GetErrorBars(chart);
                if (errorBars != null)
                {
                    result = errorBars.GetFormat(element == ItemKind.Item9 ? SpreadsheetGear.Charts.ErrorBarDirection.X : SpreadsheetGear.Charts.ErrorBarDirection.Y);
                }
                break;
            case ItemKind.Item12:
            // Both gridline kinds share one lookup; GetGridlines checks the kind again to choose
            // major or minor.
            case ItemKind.Item13:
                SpreadsheetGear.Charts.IGridlines gridlines = GetGridlines(chart);
                if (gridlines != null)
                {
                    result = gridlines.Format;
                }
                break;
            case ItemKind.Item14:
                SpreadsheetGear.Charts.IHiLoLines hiLoLines = GetHiLoLines(chart);
                if (hiLoLines != null)
                {
                    result = hiLoLines.Format;
                }
                break;
            case ItemKind.Item16:
                SpreadsheetGear.Charts.ILegend legend = GetLegend(chart);
                if (legend != null)
                {
                    result = legend.Format;
                }
                break;
            case ItemKind.Item19:
                result = GetPlotArea(chart).Format;
                break;
            case ItemKind.Item22:
                SpreadsheetGear.Charts.ISeries series = GetSeries(chart);
                if (series != null)
                {
                    result = series.Format;
                }
                break;
            case ItemKind.Item24:
                SpreadsheetGear.Charts.ITrendline trendline = GetTrendline(chart);
                if (trendline != null)
                {
                    result = trendline.Format;
                }
                break;
            case ItemKind.Item26:
                SpreadsheetGear.Charts.IUpBars upBars = GetUpBars(chart);
                if (upBars != null)
                {
                    result = upBars.Format;
                }
                break;
        }

        return result;
    }

    /// <summary>
    /// Same dispatch as GetFormat, limited to parts with a font. For an axis the font comes from
    /// its tick labels, not from the axis itself.
    /// </summary>
    internal SpreadsheetGear.IFont GetFont(
        SpreadsheetGear.Charts.IChart chart)
    {
        SpreadsheetGear.IFont result = null;
        switch (element)
        {
            case ItemKind.Item1:
                SpreadsheetGear.Charts.IAxis axis = GetAxis(chart);
                if (axis != null)
                {
                    result = axis.TickLabels.Font;
                }
                break;
            case ItemKind.Item2:
                SpreadsheetGear.Charts.IAxisTitle axisTitle = GetAxisTitle(chart);
                if (axisTitle != null)
                {
                    result = axisTitle.Font;
                }
                break;
            case ItemKind.Item3:
                result = GetChartArea(chart).Font;
                break;
            case ItemKind.Item4:
                SpreadsheetGear.Charts.IChartTitle chartTitle = GetChartTitle(chart);
                if (chartTitle != null)
                {
                    result = chartTitle.Font;
                }
                break;
            case ItemKind.Item16:
                SpreadsheetGear.Charts.ILegend legend = GetLegend(chart);
                if (legend != null)
                {
                    result = legend.Font;
                }
                break;
            case ItemKind.Item21:
                SpreadsheetGear.Charts.ITickLabels tickLabels = GetRadarAxisLabels(chart);
                if (tickLabels != null)
                {
                    result = tickLabels.Font;
                }
                break;
        }

        return result;
    }

    /// <summary>
    /// Only axis tick labels and radar axis labels are handled. hasNumberFormat is true only when
    /// the part was found, so callers can tell that case apart from an unsupported kind.
    /// </summary>
    internal void GetNumberFormat(
        SpreadsheetGear.Charts.IChart chart,
        out string numberFormat,
        out bool linked,
        out bool hasNumberFormat)
    {
        numberFormat = null;
        linked = false;
        hasNumberFormat = false;
        switch (element)
        {
            case ItemKind.Item1:
            {
                SpreadsheetGear.Charts.IAxis axis = GetAxis(chart);
                if (axis != null)
                {
                    numberFormat = axis.TickLabels.NumberFormat;
                    linked = axis.TickLabels.NumberFormatLinked;
                    hasNumberFormat = true;
                }

                break;
            }
            case ItemKind.Item21:
            {
                SpreadsheetGear.Charts.ITickLabels tickLabels = GetRadarAxisLabels(chart);
                if (tickLabels != null)
                {
                    numberFormat = tickLabels.NumberFormat;
                    linked = tickLabels.NumberFormatLinked;
                    hasNumberFormat = true;
                }

                break;
            }
        }
    }

    /// <summary>
    /// Leaves every locator at its default. That suits kinds whose resolver reads no locator, such
    /// as chart area, chart title, legend and plot area.
    /// </summary>
    internal static IChartObjectTarget Create(ItemKind kind)
    {
        IChartObjectTarget target = new IChartObjectTarget();
        target.ResetTo(kind);
        return target;
    }

    /// <summary>
    /// The axis must be non-null, because its type and group are read at once.
    /// </summary>
    internal static IChartObjectTarget CreateForAxis(ItemKind kind, SpreadsheetGear.Charts.IAxis axis)
    {
        IChartObjectTarget target = new IChartObjectTarget();
        target.InitializeForAxis(kind, axis);
        return target;
    }

    internal static IChartObjectTarget CreateForSeries(ItemKind kind, SpreadsheetGear.Charts.ISeries series)
    {
        IChartObjectTarget target = new IChartObjectTarget();
        target.InitializeForSeries(kind, series);
        return target;
    }

    internal static IChartObjectTarget CreateForTrendline(
        ItemKind kind,
        SpreadsheetGear.Charts.ITrendline trendline)
    {
        IChartObjectTarget target = new IChartObjectTarget();
        target.InitializeForTrendline(kind, trendline);
        return target;
    }

    /// <summary>
    /// Writes the kind and the axis, series and group locators back to their defaults: Category
    /// axis type, group 0 and index 0.
    /// </summary>
    internal void Reset()
    {
        element = ItemKind.Item0;
        axisType = SpreadsheetGear.Charts.AxisType.Category;
        axisGroup = 0;
        seriesIndex = 0;
        groupIndex = 0;
    }

    internal void ResetTo(ItemKind kind)
    {
        // Resetting first keeps locator values from an earlier initialization out of the new
        // target.
        this.Reset();
        element = kind;
    }

    internal void InitializeForAxis(ItemKind kind, SpreadsheetGear.Charts.IAxis axis)
    {
        ResetTo(kind);
        axisType = axis.Type;
        // Stores the axis group as an int; both axis resolvers later use it in that form.
        axisGroup = (int)axis.AxisGroup;
    }

    internal void InitializeForSeries(
        ItemKind kind,
        SpreadsheetGear.Charts.ISeries series)
    {
        ResetTo(kind);
        // The series must be a ChartSeriesView, or this cast throws. The group index is copied
        // too, so group-level parts resolve in the series' own chart group.
        ChartSeriesView view = (ChartSeriesView)series;
        seriesIndex = view.SeriesIndex;
        groupIndex = view.GroupIndex;
    }

    internal void InitializeForTrendline(
        ItemKind kind,
        SpreadsheetGear.Charts.ITrendline trendline)
    {
        ResetTo(kind);
        // The trendline must be a TrendlineView. The series index comes from its owning series,
        // and the trendline index from the trendline. The group index stays at the 0 written by
        // ResetTo.
        ChartSeriesView.TrendlineView view = (ChartSeriesView.TrendlineView)trendline;
        seriesIndex = view.Series.SeriesIndex;
        trendlineIndex = trendline.Index;
    }

    /// <summary>
    /// Gives the part the look of the format (both fill and line); parts without a format, and
    /// parts that cannot be resolved, are left as they are.
    /// </summary>
    internal void ApplyFormat(SpreadsheetGear.Charts.IChart chart, SpreadsheetGear.Charts.IChartFormat format)
    {
        // Both sides must resolve; when either is null the part keeps its current look.
        CellFormat2 source = CellFormat2.Of(format);
        SpreadsheetGear.Charts.IChartFormat target = GetFormat(chart);
        if (source == null || target == null)
        {
            return;
        }
        // A wrapper copies through CopyFrom. Any other target is cast to CellFormat2, so the
        // resolved format must be one of these two types or the cast throws.
        CellFormat2.ChartFormatWrapper wrapper = target as CellFormat2.ChartFormatWrapper;
        if (wrapper != null)
        {
            wrapper.CopyFrom(source);
        }
        else
        {
            ((CellFormat2)target).CopyLook(source);
        }
    }

    /// <summary>
    /// Handles the same four kinds that TryGetOrientation reads; any other kind and any unresolved
    /// part are ignored without error.
    /// </summary>
    internal void SetOrientation(SpreadsheetGear.Charts.IChart chart, int orientation)
    {
        switch (element)
        {
            case ItemKind.Item1:
            {
                SpreadsheetGear.Charts.IAxis axis = GetAxis(chart);
                if (axis != null)
                {
                    axis.TickLabels.Orientation = orientation;
                }

                break;
            }
            case ItemKind.Item2:
            {
                SpreadsheetGear.Charts.IAxisTitle axisTitle = GetAxisTitle(chart);
                if (axisTitle != null)
                {
                    axisTitle.Orientation = orientation;
                }

                break;
            }
            case ItemKind.Item4:
            {
                SpreadsheetGear.Charts.IChartTitle chartTitle = GetChartTitle(chart);
                if (chartTitle != null)
                {
                    chartTitle.Orientation = orientation;
                }

                break;
            }
            case ItemKind.Item21:
            {
                SpreadsheetGear.Charts.ITickLabels tickLabels = GetRadarAxisLabels(chart);
                if (tickLabels != null)
                {
                    tickLabels.Orientation = orientation;
                }

                break;
            }
        }
    }

    internal void SetNumberFormat(SpreadsheetGear.Charts.IChart chart, string numberFormat, bool linked)
    {
        switch (element)
        {
            case ItemKind.Item1:
            {
                SpreadsheetGear.Charts.IAxis axis = GetAxis(chart);
                if (axis != null)
                {
                    // A null numberFormat only changes the linked flag; a non-null one sets the
                    // format and ignores linked. For example, (null, true) links the format, while
                    // ("0.00", true) writes only "0.00".
                    if (numberFormat == null)
                    {
                        axis.TickLabels.NumberFormatLinked = linked;
                    }
                    else
                    {
                        axis.TickLabels.NumberFormat = numberFormat;
                    }
                }

                break;
            }
            case ItemKind.Item21:
            {
                SpreadsheetGear.Charts.ITickLabels tickLabels = GetRadarAxisLabels(chart);
                if (tickLabels != null)
                {
                    if (numberFormat == null)
                    {
                        tickLabels.NumberFormatLinked = linked;
                    }
                    else
                    {
                        tickLabels.NumberFormat = numberFormat;
                    }
                }

                break;
            }
        }
    }

    /// <summary>
    /// Shows the data labels of the target's series, or of every series when the target is not a
    /// series. A linked text becomes the labels' text, and the labels' number format follows the
    /// source's when numberFormatLinked is set.
    /// </summary>
    internal void AddDataLabels(SpreadsheetGear.Charts.IChart chart, string linkedTo, bool numberFormatLinked)
    {
        // Walks every series. When the target is a series, only the one at seriesIndex is changed:
        // with five series and seriesIndex 2, only all[2] gets labels. An index at or past Count
        // changes nothing.
        SpreadsheetGear.Charts.ISeriesCollection all = chart.SeriesCollection;
        for (int i = 0; i < all.Count; i++)
        {
            if (element == ItemKind.Item22 && i != seriesIndex)
            {
                continue;
            }
            SpreadsheetGear.Charts.ISeries series = all[i];
            // Labels are switched on before their text part is reached. Reaching it needs the
            // DataLabels object to cast to DataLabelsView.
            series.HasDataLabels = true;
            ChartText text = ((ChartSeriesView.DataLabelsView)series.DataLabels).TextPart;
            // A null linkedTo leaves the existing label text. The number-format link flag is
            // written in every case.
            if (linkedTo != null)
            {
                text.SetText(linkedTo);
            }
            text.NumberFormatLinked = numberFormatLinked;
        }
    }

    private SpreadsheetGear.Charts.IAxis GetAxis(SpreadsheetGear.Charts.IChart chart)
    {
        // Resolves through the public Axes indexer. Tick-label reads and writes use this path,
        // while titles and gridlines use FindAxis.
        return chart.Axes[axisType, (SpreadsheetGear.Charts.AxisGroup)axisGroup];
    }

    /// <summary>
    /// Uses the internal axis list, so chart must be an AxisSettings. Axis titles and gridlines are
    /// resolved through this path.
    /// </summary>
    private SpreadsheetGear.Charts.IAxis FindAxis(SpreadsheetGear.Charts.IChart chart)
    {
        return ((AxisSettings)chart).InternalAxes.GetAxis(axisType, axisGroup);
    }

    private SpreadsheetGear.Charts.IAxisTitle GetAxisTitle(
        SpreadsheetGear.Charts.IChart chart)
    {
        // A missing axis yields null, so callers skip the title.
        SpreadsheetGear.Charts.IAxis axis = FindAxis(chart);
        if (axis != null)
        {
            return axis.AxisTitle;
        }

        return null;
    }

    private SpreadsheetGear.Charts.IChartArea GetChartArea(SpreadsheetGear.Charts.IChart chart)
    {
        return chart.ChartArea;
    }

    private SpreadsheetGear.Charts.IChartGroup GetChartGroup(SpreadsheetGear.Charts.IChart chart)
    {
        // Bounds check against the group count: with one group and groupIndex 1, the result is
        // null, and every group-level getter passes that null on.
        if (chart.ChartGroups.Count > groupIndex)
        {
            return chart.ChartGroups[groupIndex];
        }

        return null;
    }

    private SpreadsheetGear.Charts.IChartTitle GetChartTitle(SpreadsheetGear.Charts.IChart chart)
    {
        return chart.ChartTitle;
    }

    private SpreadsheetGear.Charts.IDownBars GetDownBars(SpreadsheetGear.Charts.IChart chart)
    {
        SpreadsheetGear.Charts.IChartGroup group = GetChartGroup(chart);
        if (group != null)
        {
            return group.DownBars;
        }

        return null;
    }

    private SpreadsheetGear.Charts.IDropLines GetDropLines(SpreadsheetGear.Charts.IChart chart)
    {
        SpreadsheetGear.Charts.IChartGroup group = GetChartGroup(chart);
        if (group != null)
        {
            return group.DropLines;
        }

        return null;
    }

    private ChartSeriesView.ErrorBarGroup.ErrorBars GetErrorBars(SpreadsheetGear.Charts.IChart chart)
    {
        // The cast lets a null series through; a non-null series must be a ChartSeriesView.
        ChartSeriesView series = (ChartSeriesView)GetSeries(chart);
        if (series != null)
        {
            return series.ErrorBars;
        }

        return null;
    }

    private SpreadsheetGear.Charts.IGridlines GetGridlines(
        SpreadsheetGear.Charts.IChart chart)
    {
        SpreadsheetGear.Charts.IAxis axis = FindAxis(chart);
        if (axis != null)
        {
            // Kinds other than the two gridline kinds fall through and return null, even when the
            // axis exists.
            switch (element)
            {
                case ItemKind.Item12:
                    return axis.MajorGridlines;
                case ItemKind.Item13:
                    return axis.MinorGridlines;
            }
        }

        return null;
    }

    private SpreadsheetGear.Charts.IHiLoLines GetHiLoLines(SpreadsheetGear.Charts.IChart chart)
    {
        SpreadsheetGear.Charts.IChartGroup group = GetChartGroup(chart);
        if (group != null)
        {
            return group.HiLoLines;
        }

        return null;
    }

    private SpreadsheetGear.Charts.ILegend GetLegend(SpreadsheetGear.Charts.IChart chart)
    {
        return chart.Legend;
    }

    private SpreadsheetGear.Charts.IPlotArea GetPlotArea(SpreadsheetGear.Charts.IChart chart)
    {
        return chart.PlotArea;
    }

    private SpreadsheetGear.Charts.ITickLabels GetRadarAxisLabels(SpreadsheetGear.Charts.IChart chart)
    {
        // Radar axis labels belong to a chart group, so they resolve through groupIndex and not
        // through an axis.
        SpreadsheetGear.Charts.IChartGroup group = GetChartGroup(chart);
        if (group != null)
        {
            return group.RadarAxisLabels;
        }

        return null;
    }

    private SpreadsheetGear.Charts.ISeries GetSeries(SpreadsheetGear.Charts.IChart chart)
    {
        // Bounds check: with three series and seriesIndex 3, the result is null. Error bars and
        // trendlines inherit that null.
        if (chart.SeriesCollection.Count > seriesIndex)
        {
            return chart.SeriesCollection[seriesIndex];
        }

        return null;
    }

    private SpreadsheetGear.Charts.ITrendline GetTrendline(SpreadsheetGear.Charts.IChart chart)
    {
        SpreadsheetGear.Charts.ISeries series = GetSeries(chart);
        // Needs both the series and the trendline position to be in range; either one failing
        // yields null.
        if (series != null && series.Trendlines.Count > trendlineIndex)
        {
            return series.Trendlines[trendlineIndex];
        }

        return null;
    }

    private SpreadsheetGear.Charts.IUpBars GetUpBars(SpreadsheetGear.Charts.IChart chart)
    {
        // Up bars share the chart-group lookup with down bars, drop lines and high-low lines, so a
        // group index outside the range leaves all of them null.
        SpreadsheetGear.Charts.IChartGroup group = GetChartGroup(chart);
        if (group != null)
        {
            return group.UpBars;
        }

        return null;
    }
}
