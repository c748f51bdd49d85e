using System.Drawing.Drawing2D;

using SpreadsheetGear;
using SpreadsheetGear.Charts;

internal class ChartPainter : ChartBuilder
{
	internal ChartPainter(IChart A_0)
		: base(A_0)
	{
	}

	/// <summary>
	/// The render target draws on the Graphics of the GdiPainter passed in and is marked for
	/// chart use.
	/// </summary>
	internal override ShapeRenderer BeginScope(TextMetrics A_0)
	{
		GraphicsContext context = new GraphicsContext();
		// Assumes the renderer is a GdiPainter; any other type leaves it null.
		GdiPainter renderer = A_0 as GdiPainter;
		context.Update(renderer.Surface, A_0, false, false, false);
		context.SetClipping(true);
		return context;
	}
}
