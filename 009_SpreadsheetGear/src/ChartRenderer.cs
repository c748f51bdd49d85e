using System.Drawing.Drawing2D;

using SpreadsheetGear;
using SpreadsheetGear.Charts;

internal class ChartRenderer : ChartRendererBase
{
	internal ChartRenderer(IChart A_0)
		: base(A_0)
	{
	}

	/// <summary>
	/// The render target draws on the Graphics of the GraphicsRenderer passed in and is marked for
	/// chart use.
	/// </summary>
	internal override RenderTarget CreateRenderTarget(RendererBase A_0)
	{
		GraphicsContext context = new GraphicsContext();
		// Assumes the renderer is a GraphicsRenderer; any other type leaves it null.
		GraphicsRenderer renderer = A_0 as GraphicsRenderer;
		context.Initialize(renderer.GetGraphics(), A_0, false, false, false);
		context.SetForChart(true);
		return context;
	}
}
