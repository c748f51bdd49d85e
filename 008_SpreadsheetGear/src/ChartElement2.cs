/*
 * Lays out and draws a chart's plot area from the renderer's shape bounds, and answers hit tests
 * and outline requests for it as an IChartElement. Arrange runs only when the change tracker asks
 * for layout: it passes bounds back and forth between the plot layers and arrow margins, stores
 * the results in innerBounds and outerBounds, then writes one of them back to a shape. RenderText
 * and the IChartElement members read those stored bounds through ActiveBounds, so they reflect the
 * last Arrange or UpdateBounds call. The two nested subclasses differ only in which stored
 * rectangle ActiveBounds returns and in IsReversed.
 */
using SeriesList = SeriesRenderer2.SeriesList;
using ShapeWrapper = ChartElementLayout;
internal abstract class ChartElement2 : IChartElement
{
    private readonly ChartRenderer host;
    private readonly SeriesList pointStyler;
    private readonly PlotLayerRenderer layerRenderer;
    private CellBounds outerBounds;
    private CellBounds innerBounds;
    internal PlotLayerRenderer LayerRenderer()
    {
        return layerRenderer;
    }
    internal SpreadsheetGear.Charts.IChart Chart()
    {
        return host.GetChart();
    }
    internal SeriesList PointStyler()
    {
        return pointStyler;
    }
    internal AxisSettings Worksheet()
    {
        return host.GetChartWrapper();
    }
    internal ChartRenderer Host()
    {
        return host;
    }
    internal SpreadsheetGear.Charts.IPlotArea PlotArea()
    {
        return host.GetPlotArea();
    }
    internal PlotAreaWrapper Series()
    {
        return host.GetPlotAreaWrapper();
    }
    internal abstract bool IsReversed();
    internal CellBounds OuterBounds()
    {
        return outerBounds;
    }
    internal abstract CellBounds ActiveBounds();
    internal CellBounds InnerBounds()
    {
        return innerBounds;
    }
    internal ChartElement2(ChartRenderer renderer)
    {
        host = renderer;
        // The series list and layer renderer get this element as a back-reference while it is
        // still being constructed.
        pointStyler = new SeriesList(this);
        layerRenderer = new PlotLayerRenderer(this);
    }
    internal void Arrange(RefreshContext context)
    {
        ChangeTracker tracker = context.Tracker();
        // Does nothing unless layout is pending; the dirty flag is cleared only after a full pass.
        if (tracker.NeedsLayout())
        {
            PlotAreaWrapper wrapper = this.Series();
            ShapeWrapper outerShape = wrapper.OuterShape();
            ShapeWrapper innerShape = wrapper.InnerShape();
            // When true, the inner rectangle comes from the inner shape and outer is rebuilt
            // around it; otherwise inner is derived from the outer shape.
            bool innerFixed = outerShape.UsesInnerLayout();
            RectF outer = host.GetShapeBounds(outerShape);
            // The first layer pass sees inner and outer as the same rectangle.
            RectF inner = outer;
            context.SetBounds(inner, outer);
            layerRenderer.Arrange(context, ChartLayer.Layer2);
            layerRenderer.Arrange(context, ChartLayer.Layer1);
            layerRenderer.Arrange(context, ChartLayer.Layer5);
            if (innerFixed)
            {
                inner = host.GetShapeBounds(innerShape);
            }
            else
            {
                context.ResetMargins();
                layerRenderer.ArrangeArrows(context, ArrowPass.Pass1);
                // Inner is derived from outer with margins applied using true; outer is rebuilt
                // from inner further down using false.
                context.ApplyMargins(ref inner, true);
            }
            context.SetBounds(inner, outer);
            layerRenderer.Arrange(context, ChartLayer.Layer1);
            layerRenderer.Arrange(context, ChartLayer.Layer4);
            context.ResetMargins();
            layerRenderer.ArrangeArrows(context, ArrowPass.Pass0);
            if (innerFixed)
            {
                outer = inner;
                context.ApplyMargins(ref outer, false);
                // Keeps the rebuilt outer rectangle inside the plot.
                host.ClampFloatToPlot(ref outer);
            }
            // Inner is recomputed from outer in both cases, so in the fixed case it follows the
            // clamped outer rectangle.
            inner = outer;
            context.ApplyMargins(ref inner, true);
            if (pointStyler.IsSquare())
            {
                float width = inner.Width();
                float height = inner.Height();
                // Centres a square on the shorter side: a 200 by 100 rectangle at (10, 20) gives
                // side 100, left 10 + 100 - 50 = 60 and top 20 + 50 - 50 = 20.
                float side = System.Math.Min(width, height);
                float half = side / 2f;
                float left = inner.X() + width / 2f - half;
                float top = inner.Y() + height / 2f - half;
                inner = new RectF(left, top, side, side);
                outer = inner;
                // The margins are applied again so outer surrounds the squared inner rectangle.
                context.ApplyMargins(ref outer, false);
            }
            context.SetBounds(inner, outer);
            // Layer1 is arranged in each of the three passes, every time against the bounds
            // current at that stage.
            layerRenderer.Arrange(context, ChartLayer.Layer1);
            layerRenderer.Arrange(context, ChartLayer.Layer0);
            layerRenderer.Arrange(context, ChartLayer.Layer3);
            outerBounds = CellBounds.FromRect(outer);
            innerBounds = CellBounds.FromRect(inner);
            // The shape written back is the one that was not read as input, so the fixed inner
            // shape is not overwritten.
            if (innerFixed)
            {
                host.SetShapeBounds(outerShape, outer);
            }
            else
            {
                host.SetShapeBounds(innerShape, inner);
            }
            pointStyler.LayoutAll(context);
            tracker.ClearDirty(ViewOptions.Flag8);
        }
    }
    /// <summary>
    /// Marks four view flags as dirty, including the one Arrange clears.
    /// </summary>
    internal void Invalidate()
    {
        this.Host().GetChangeTracker().MarkDirty(ViewOptions.Flag1 | ViewOptions.Flag4 | ViewOptions.Flag8 | ViewOptions.Flag10);
    }
    internal void RenderText(RefreshContext context)
    {
        CellBounds bounds = this.ActiveBounds();
        // Rendering is skipped when the active bounds have zero or negative width or height.
        if (bounds.Width() > 0 && bounds.Height() > 0)
        {
            ShapeRenderer style = null;
            SpreadsheetGear.Charts.IChartFormat format = null;
            bool drawFormat = context.ShouldDrawFormat();
            if (drawFormat)
            {
                style = context.ShapeStyle();
                format = this.PlotArea().Format;
                ChartItem fill = context.CreateFill(format, bounds);
                style.FillBounds(fill, bounds);
            }
            // The fill goes under the first layer stage and the border over it; the series passes
            // and the remaining stages follow in a fixed back-to-front order.
            layerRenderer.Render(context, RenderStage.Stage1);
            if (drawFormat)
            {
                LineFormat pen = context.CreatePen(format);
                style.DrawBounds(pen, bounds);
            }
            pointStyler.DrawAll(context, AxisOrientation.Base);
            pointStyler.DrawAll(context, AxisOrientation.Background);
            layerRenderer.Render(context, RenderStage.Stage0);
            pointStyler.DrawAll(context, AxisOrientation.Foreground);
            pointStyler.DrawAll(context, AxisOrientation.BackgroundLabels);
            pointStyler.DrawAll(context, AxisOrientation.ForegroundLabels);
            pointStyler.DrawAll(context, AxisOrientation.Overlay);
            layerRenderer.Render(context, RenderStage.Stage2);
        }
    }
    /// <summary>
    /// Only replaces outerBounds, and marks layout dirty only when the new bounds differ from the
    /// stored ones.
    /// </summary>
    internal void UpdateBounds(RectF rect)
    {
        CellBounds bounds = CellBounds.FromRect(rect);
        if (!outerBounds.Equals(bounds))
        {
            outerBounds = bounds;
            this.Host().GetChangeTracker().MarkDirty(ViewOptions.Flag8);
        }
    }
    ItemKind IChartElement.Kind()
    {
        return ItemKind.Item19;
    }
    void IChartElement.AddOutline(IDrawTarget target)
    {
        target.Add(this.ActiveBounds(), DrawMode.Mode9);
    }
    bool IChartElement.HitTest(int x, int y)
    {
        return this.ActiveBounds().Contains(x, y);
    }
    /// <summary>
    /// Uses the inner rectangle for hit testing, outlines and rendering.
    /// </summary>
    internal class FixedBoundsPlot : ChartElement2
    {
        internal FixedBoundsPlot(ChartRenderer renderer) : base(renderer)
        {
        }
        internal override bool IsReversed()
        {
            return false;
        }
        internal override CellBounds ActiveBounds()
        {
            return innerBounds;
        }
    }
    /// <summary>
    /// Uses the outer rectangle for hit testing, outlines and rendering.
    /// </summary>
    internal class FlexBoundsPlot : ChartElement2
    {
        internal FlexBoundsPlot(ChartRenderer renderer) : base(renderer)
        {
        }
        internal override bool IsReversed()
        {
            return true;
        }
        internal override CellBounds ActiveBounds()
        {
            return outerBounds;
        }
    }
}
