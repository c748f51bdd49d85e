/*
 * Draws one chart frame: the chart's size is converted from twips to pixels, set as the plot size,
 * and drawn through a ShapeRenderer that each subclass supplies via BeginScope. The builder also
 * acts as the renderer's host.
 */
using SpreadsheetGear.Charts;
using System.Windows.Forms;

internal abstract class ChartBuilder : IChartHost
{
    private IChart chart;

    internal ChartBuilder(IChart chart)
    {
        this.chart = chart;
    }

    internal void Render(TextMetrics metrics)
    {
        AxisSettings.ChartSize size = this.Settings.GetSize();
        ChartRenderer view = new ChartRenderer(this);
        // Flags all view options as changed before the frame is drawn.
        view.GetChangeTracker().MarkDirty(ViewOptions.AllOptions);
        // The renderer is disposed when this block ends.
        using (ShapeRenderer renderer = this.BeginScope(metrics))
        {
            int width = metrics.TwipsToPixelsX(size.GetWidth());
            int height = metrics.TwipsToPixelsY(size.GetHeight());
            view.SetPlotSize(width, height);
            view.RenderFrame(renderer);
        }
    }

    private AxisSettings Settings
    {
        get
        {
            // Throws InvalidCastException if the chart is not an AxisSettings.
            return (AxisSettings)this.chart;
        }
    }

    IChart IChartHost.Chart
    {
        get
        {
            return this.chart;
        }
    }

    AxisSettings.ChartLayout IChartHost.ChartOptions
    {
        get
        {
            return null;
        }
    }

    internal abstract ShapeRenderer BeginScope(TextMetrics metrics);
}
