/// <summary>
/// Wraps a sheet context and forwards chart calls to the chart model reached through
/// Sheet.Axes.ItemInfo.Chart. Each member walks that chain again on every call, so it always
/// reaches whatever chart the sheet currently holds. The geometry and render calls are renamed
/// passthroughs to ApplyLayout and TryRenderRange.
/// </summary>
internal class SheetAccessor
{
    ////////////////////////////////////////////////////////////////////////////////
    // Member Data
    ////////////////////////////////////////////////////////////////////////////////

    private HyperlinkContext context;

    ////////////////////////////////////////////////////////////////////////////////
    // Constructors
    ////////////////////////////////////////////////////////////////////////////////

    internal SheetAccessor(HyperlinkContext region)
    {
        context = region;
    }

    ////////////////////////////////////////////////////////////////////////////////
    // Properties
    ////////////////////////////////////////////////////////////////////////////////

    internal bool IsActive => GetChartModel().IsActive;
    internal bool HasData => GetChartModel().HasData;
    /// <summary>
    /// Each call rereads the chain, so no chart reference is cached here.
    /// </summary>
    internal ChartBase GetChartModel() => GetPlotArea().Chart;
    internal ItemInfo GetPlotArea() => GetAxisSet().ItemInfo;
    internal AxisSet GetAxisSet() => Sheet.Axes;
    internal HyperlinkContext Sheet => context;

    internal void Reset() => GetChartModel().Reset();
    internal void SetActive(bool active) => GetChartModel().SetActive(active);
    internal void Update(object state, Callback2 callback, bool immediate, bool redraw) => GetChartModel().Update(state, callback, immediate, redraw);
    internal void Touch() {}
    /// <summary>
    /// Forwards unchanged to ApplyLayout, which sets header and corner bounds.
    /// </summary>
    internal void ApplyGeometry(double scale, int headerWidth, int headerHeight, bool useScale, bool showColumnHeaders, bool showRowHeaders) => GetChartModel().ApplyLayout(scale, headerWidth, headerHeight, useScale, showColumnHeaders, showRowHeaders);
    /// <summary>
    /// Routes to TryRenderRange, so only visible panes in that direction are redrawn.
    /// </summary>
    internal bool TryRender(bool vertical, ChartBase.Direction direction, bool extend, int amount) => GetChartModel().TryRenderRange(vertical, direction, extend, amount);
}
