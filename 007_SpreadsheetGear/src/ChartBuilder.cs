using SpreadsheetGear.Charts;
using System.Windows.Forms;

internal abstract class ChartBuilder : IChartHolder
{
    private IChart chart;

    internal ChartBuilder(IChart chart)
    {
        this.chart = chart;
    }

    /// <summary>
    /// The size is read from the settings before the renderer scope opens; the scope is disposed
    /// even if drawing throws.
    /// </summary>
    internal void Render(TextMetrics metrics)
    {
        AxisSettings.ChartSize size = this.Settings.GetSize();
        ChartView view = new ChartView(this);
        // All view options are turned on before the view is sized and drawn.
        view.GetOptions().Enable(ViewOptions.AllOptions);
        using (ShapeRenderer renderer = this.BeginScope(metrics))
        {
            int width = metrics.ToPixelSpacing(size.GetWidth());
            int height = metrics.ToEmuOffset(size.GetHeight());
            view.SetSize(width, height);
            view.Draw(renderer);
        }
    }

    private AxisSettings Settings
    {
        get
        {
            // The held chart must also be an AxisSettings, or this cast throws.
            return (AxisSettings)this.chart;
        }
    }

    IChart IChartHolder.Chart
    {
        get
        {
            return this.chart;
        }
    }

    AxisSettings.ChartLayout IChartHolder.Layout
    {
        get
        {
            // No layout is supplied by this holder.
            return null;
        }
    }

    internal abstract ShapeRenderer BeginScope(TextMetrics metrics);
}
