/*
 * Builds and drives one render pass per chart group. SeriesList.Build picks a SeriesRenderer2
 * subclass for each group's GroupKind and initializes it. Refresh reloads their data, LayoutAll
 * computes geometry, and DrawAll runs every pass for one phase. CategoryRenderer does the real
 * work: Layout calls RenderAll on the shared render state and fills buffers for high-low lines,
 * drop lines and up/down bars, and Draw emits those buffers and the series layers by phase and
 * render mode. The 3D, pie-of-pie and doughnut passes only print a not-supported message in Draw,
 * and Draw depends on the buffers that the last Layout left behind.
 */
using System;
using System.Collections.Generic;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;
using FontStyle = System.Drawing.FontStyle;


/// <summary>
/// Base of every render pass: it holds the group, its series kind and group kind, the shared render
/// state and the buffers that Layout fills and Draw reads.
/// </summary>
internal abstract class SeriesRenderer2
{
    /// <summary>
    /// The owning list; Chart reaches the host element through it.
    /// </summary>
    private readonly SeriesList _group;
    /// <summary>
    /// Render state for this group's series, created with a reference back to this pass; Layout and
    /// Draw call RenderAll and RenderPhase on it.
    /// </summary>
    private readonly SeriesRenderer.SeriesCollection _pgpps;
    /// <summary>
    /// This field and the two after it are set only by Initialize and stay null or default until
    /// then.
    /// </summary>
    private Series2 _fcg;
    private SeriesKind _ct;
    private GroupKind _passType;
    /// <summary>
    /// Null whenever the group's format has no high-low lines; Layout creates it on demand and
    /// drops it when the format turns them off, and HasHiLoLines and Draw depend on that.
    /// </summary>
    private ArrowSpec.LineBuffer _cmbHighLowLines;
    /// <summary>
    /// Same rule as the high-low buffer, for drop lines.
    /// </summary>
    private ArrowSpec.LineBuffer _cmbDropLines;
    /// <summary>
    /// The up and down bar buffers are created and nulled together, which HasUpDownBars depends on
    /// by checking both.
    /// </summary>
    private ShapeBuffer _cmbUpBars;
    private ShapeBuffer _cmbDownBars;

    /// <summary>
    /// Each subclass returns a new SeriesRenderer built on _pgpps; only BubbleRenderer chooses
    /// between two, by line style.
    /// </summary>
    internal abstract SeriesRenderer CreateRenderer();
    internal abstract void Layout(RefreshContext crgp);
    internal abstract void Draw(RefreshContext crgp);

    internal SeriesRenderer2(SeriesList crg)
    {
        _group = crg;
        _pgpps = new SeriesRenderer.SeriesCollection(this);
    }

    internal Series2 ChartGroup { get { return _fcg; } }
    internal SeriesKind SeriesType { get { return _ct; } }
    internal GroupKind ChartKind { get { return _passType; } }
    /// <summary>
    /// Builds a new SeriesFormat on every read, so code needing it several times, as Layout does,
    /// should keep it in a local.
    /// </summary>
    internal SeriesFormats.SeriesFormat Format { get { return new SeriesFormats.SeriesFormat(ChartGroup, Data); } }
    /// <summary>
    /// These three flags reflect the buffers left by the last Layout, not the current format, so
    /// they are false until Layout has run.
    /// </summary>
    internal bool HasDropLines { get { return _cmbDropLines != null; } }
    internal bool HasHiLoLines { get { return _cmbHighLowLines != null; } }
    internal bool HasUpDownBars { get { return _cmbUpBars != null && _cmbDownBars != null; } }
    internal ChartElement2 Chart { get { return _group.ChartHost; } }
    internal SeriesRenderer.SeriesCollection RenderState { get { return _pgpps; } }

    /// <summary>
    /// The plotted data of the group, read from its series when first asked for and again when
    /// the series change.
    /// </summary>
    internal ChartModel.DataModel Data
    {
        get
        {
            if (_data == null)
                _data = new ChartModel.DataModel(_fcg);
            return _data;
        }
    }

    /// <summary>
    /// Only drops the cache; the next read of Data builds a fresh DataModel from the group.
    /// </summary>
    internal void ReloadData() { _data = null; }

    private ChartModel.DataModel _data;
    /// <summary>
    /// Overridden to true only by RadarRenderer and BubbleRenderer; SeriesList.HasOverlayRenderer
    /// reports whether any pass sets it.
    /// </summary>
    internal virtual bool IsScatterLike { get { return false; } }

    /// <summary>
    /// Must run before Data, Format, ChartGroup or Layout are used, since they read these fields;
    /// SeriesList.Build calls it right after constructing each pass.
    /// </summary>
    internal void Initialize(Series2 fcg, SeriesKind ct, GroupKind passType)
    {
        _fcg = fcg;
        _ct = ct;
        _passType = passType;
    }

    /// <summary>
    /// Prints error_msg in the chart's inner bounds with a 10-point regular Calibri font, and only
    /// during the Base phase of Render mode, so every other phase and mode draws nothing for an
    /// unsupported group.
    /// </summary>
    protected void DrawUnsupportedMessage(RefreshContext crgp, string error_msg)
    {
        PlotMode mode = crgp.RenderMode();
        if (mode == PlotMode.Render)
        {
            AxisOrientation phase = crgp.Phase();
            if (phase == AxisOrientation.Base)
            {
                ShapeRenderer graphics = crgp.Graphics();
                CellBounds bounds = Chart.InnerBounds();
                CenterableCell fsp = new CenterableCell();
                fsp.SetFontNoException("Calibri", 10f, FontStyle.Regular, SpreadsheetGear.SystemColors.WindowText);
                fsp.SetText(error_msg);
                fsp.SetBounds(bounds);
                fsp.Measure(graphics);
                fsp.Render(graphics);
            }
        }
    }

    /// <summary>
    /// Layout and drawing for 2D groups: lays out the series, fills buffers for high-low lines,
    /// drop lines and up/down bars, and draws each one in the phase that suits the group's series
    /// kind.
    /// </summary>
    internal abstract class CategoryRenderer : SeriesRenderer2
    {
        internal CategoryRenderer(SeriesList crg)
            : base(crg)
        {
        }

        /// <summary>
        /// When false, Draw skips the zero PushOffset around the series, line and bar layers.
        /// </summary>
        internal virtual bool ShowsSeriesLines { get { return true; } }
        /// <summary>
        /// When true, the series body and marker layers are drawn between graphics.PushStyle and
        /// PopStyle.
        /// </summary>
        internal virtual bool ClipsToPlot { get { return true; } }

        /// <summary>
        /// Keeps each buffer in step with the current format: it creates buffers that are needed,
        /// nulls those that are not, and refills the live ones from the latest axis scales.
        /// </summary>
        internal override void Layout(RefreshContext crgp)
        {
            // Selects this group's axis group before RenderAll and before the scales are read
            // through GetAxisScale.
            crgp.SelectAxes(ChartGroup.GetAxisGroup());
            _pgpps.RenderAll(crgp);
            // Read once here; every Format access builds a new object.
            SeriesFormats.SeriesFormat format = Format;
            bool hasDropLines = format.HasDropLines();
            bool hasHiLoLines = format.HasHiLoLines();
            bool hasUpDownBars = format.HasUpDownBars();
            if (hasHiLoLines)
            {
                if (_cmbHighLowLines == null)
                    _cmbHighLowLines = new ArrowSpec.LineBuffer();
            }
            else
            {
                _cmbHighLowLines = null;
            }
            if (hasDropLines)
            {
                if (_cmbDropLines == null)
                    _cmbDropLines = new ArrowSpec.LineBuffer();
            }
            else
            {
                _cmbDropLines = null;
            }
            // Both line kinds share one pass over the high-low points, so each point's pixels are
            // converted once.
            if (hasHiLoLines | hasDropLines)
            {
                AxisScale categoryAxis = crgp.GetAxisScale(AxisType.Category);
                AxisScale valueAxis = crgp.GetAxisScale(AxisType.Value);
                DataPoint.DataPointList points = format.HiLoPoints();
                // The loop indexes points up to count, so it relies on VisibleCount not returning
                // more than points.Count.
                int count = categoryAxis.VisibleCount(points.Count);
                if (hasHiLoLines)
                    _cmbHighLowLines.Reserve(count);
                if (hasDropLines)
                    _cmbDropLines.Reserve(count);
                // Pixel row where the category axis crosses; drop lines are stretched to reach it.
                int axisPosition = categoryAxis.CrossPosition();
                // Previous point's pixels, starting at int.MinValue; a line is only added when x
                // or its extent differs from the previous numeric point, so points that land on
                // the same pixels don't stack identical lines.
                int lastX = int.MinValue;
                int lastHiLoTop = int.MinValue;
                int lastHiLoBottom = int.MinValue;
                int lastDropTop = int.MinValue;
                int lastDropBottom = int.MinValue;
                for (int i = 0; i < count; i++)
                {
                    DataPoint point = points[i];
                    // Non-numeric points add nothing and leave the last-seen values alone, so the
                    // next numeric point is compared with the one before the gap.
                    if (point.IsNumber)
                    {
                        // Value holds the category, and Weight and Close hold the two ends of the
                        // line.
                        double category = point.Value;
                        double startValue = point.Weight;
                        double endValue = point.Close;
                        int x = categoryAxis.ToPixel(category);
                        int top = valueAxis.ToPixel(endValue);
                        int bottom = valueAxis.ToPixel(startValue);
                        // Orders the two rows so top is the smaller, e.g. 120 and 45 become top 45
                        // and bottom 120; the drop-line stretch below depends on that order.
                        if (top > bottom)
                        {
                            int swap = top;
                            top = bottom;
                            bottom = swap;
                        }
                        if (hasHiLoLines)
                        {
                            if (lastX != x || lastHiLoTop != top || lastHiLoBottom != bottom)
                                _cmbHighLowLines.Add(x, top, x, bottom);
                            lastHiLoTop = top;
                            lastHiLoBottom = bottom;
                        }
                        // Runs after the high-low lines because it widens top and bottom in place;
                        // in the other order the high-low lines would also be stretched to the
                        // axis.
                        if (hasDropLines)
                        {
                            // Stretches the span to include the axis row: top 40, bottom 80 and
                            // axis 200 give a line from 40 to 200, while an axis inside the span
                            // leaves it unchanged.
                            if (axisPosition < top)
                                top = axisPosition;
                            if (axisPosition > bottom)
                                bottom = axisPosition;
                            if (lastX != x || lastDropTop != top || lastDropBottom != bottom)
                                _cmbDropLines.Add(x, top, x, bottom);
                            lastDropTop = top;
                            lastDropBottom = bottom;
                        }
                        // Updated once for both line kinds, after both have compared against it.
                        lastX = x;
                    }
                }
            }
            // Up/down bars use their own point list and a separate loop; every numeric point adds
            // one rectangle to exactly one of the two buffers.
            if (hasUpDownBars)
            {
                if (_cmbUpBars == null)
                {
                    _cmbUpBars = new ShapeBuffer(this);
                    _cmbDownBars = new ShapeBuffer(this);
                }
                AxisScale categoryAxis = crgp.GetAxisScale(AxisType.Category);
                AxisScale valueAxis = crgp.GetAxisScale(AxisType.Value);
                // Here Close is read as the open value and Weight as the close value.
                DataPoint.DataPointList points = format.UpDownPoints();
                int count = categoryAxis.VisibleCount(points.Count);
                _cmbUpBars.Reserve(count);
                _cmbDownBars.Reserve(count);
                // Divisor that turns the category width into a bar width: GapWidth 150 gives 2.5,
                // so a 100-pixel category gets a 40-pixel bar whose left edge is the centre minus
                // 20; GapWidth 0 gives the full category width.
                double gap = ChartGroup.GapWidth * 0.01 + 1d;
                for (int i = 0; i < count; i++)
                {
                    DataPoint point = points[i];
                    if (point.IsNumber)
                    {
                        double category = point.Value;
                        double openValue = point.Close;
                        double closeValue = point.Weight;
                        int width = (int)(categoryAxis.CategoryWidth(category) / gap);
                        int left = categoryAxis.ToPixel(category) - width / 2;
                        int openY = valueAxis.ToPixel(openValue);
                        int closeY = valueAxis.ToPixel(closeValue);
                        // Top is the smaller of the two rows and height comes from ArrayCopy.Abs
                        // of their difference, so the rectangle spans open to close in either
                        // direction.
                        int top = Math.Min(openY, closeY);
                        int height = ArrayCopy.Abs(closeY - openY);
                        // A point whose open is above its close goes to the down bars; equal
                        // values go to the up bars with zero height.
                        if (openValue > closeValue)
                            _cmbDownBars.AddShape(left, top, width, height);
                        else
                            _cmbUpBars.AddShape(left, top, width, height);
                    }
                }
            }
            else
            {
                // Both nulled so that HasUpDownBars turns false and Draw skips the bars.
                _cmbUpBars = null;
                _cmbDownBars = null;
            }
        }

        /// <summary>
        /// Draws the part of this group that belongs to the current phase, using buffers from the
        /// last Layout.
        /// </summary>
        internal override void Draw(RefreshContext crgp)
        {
            AxisOrientation phase = crgp.Phase();
            PlotMode mode = crgp.RenderMode();
            // Outside Render mode this method draws nothing.
            if (mode != PlotMode.Render)
                return;
            ShapeRenderer graphics = crgp.Graphics();
            bool hasSeries = _pgpps.HasSeries;
            switch (phase)
            {
                // Base phase draws only the series background layer.
                case AxisOrientation.Base:
                    if (hasSeries)
                        _pgpps.RenderPhase(crgp, LayerKind2.Background);
                    break;
                case AxisOrientation.Foreground:
                case AxisOrientation.Background:
                {
                    bool isForeground = phase == AxisOrientation.Foreground;
                    // The series draws only in the phase named by SeriesLayer; drop lines,
                    // high-low lines and up/down bars draw only in the Foreground phase.
                    bool drawSeries = hasSeries && SeriesLayer == phase;
                    bool drawDropLines = isForeground && HasDropLines;
                    bool drawHiLoLines = isForeground && HasHiLoLines;
                    bool drawUpDownBars = isForeground && HasUpDownBars;
                    // One zero offset wraps every layer drawn in this phase, and only when
                    // something is drawn, so PushOffset and PopOffset stay paired.
                    bool offset = ShowsSeriesLines && (drawSeries | drawDropLines | drawHiLoLines | drawUpDownBars);
                    if (offset)
                        crgp.PushOffset(0, 0);
                    // Series bodies come first, then the line and bar decorations, then markers
                    // last so that they sit above the lines and bars.
                    if (drawSeries)
                    {
                        bool clip = ClipsToPlot;
                        if (clip)
                            graphics.PushStyle();
                        _pgpps.RenderPhase(crgp, LayerKind2.Series);
                        if (clip)
                            graphics.PopStyle();
                    }
                    if (drawDropLines)
                    {
                        // Pens are built from the group's line formats at draw time, so a format
                        // change shows without a new layout, but new positions need one.
                        LineFormat pen = crgp.CreatePen(ChartGroup.DropLines.Format);
                        _cmbDropLines.Draw(graphics, pen);
                    }
                    if (drawHiLoLines)
                    {
                        LineFormat pen = crgp.CreatePen(ChartGroup.HiLoLines.Format);
                        _cmbHighLowLines.Draw(graphics, pen);
                    }
                    if (drawUpDownBars)
                    {
                        // Up bars are drawn before down bars, so where they overlap the down bar
                        // covers the up bar.
                        _cmbUpBars.DrawShapes(crgp, ChartGroup.UpBars.Format);
                        _cmbDownBars.DrawShapes(crgp, ChartGroup.DownBars.Format);
                    }
                    if (drawSeries)
                    {
                        bool clip = ClipsToPlot;
                        if (clip)
                            graphics.PushStyle();
                        _pgpps.RenderPhase(crgp, LayerKind2.Markers);
                        if (clip)
                            graphics.PopStyle();
                    }
                    if (offset)
                        crgp.PopOffset();
                    break;
                }
                case AxisOrientation.ForegroundLabels:
                case AxisOrientation.BackgroundLabels:
                {
                    // Labels follow their series' layer: BackgroundLabels draws the labels of
                    // groups whose SeriesLayer is Background, and ForegroundLabels draws those in
                    // Foreground.
                    bool drawLabels = hasSeries && (phase == AxisOrientation.BackgroundLabels
                        ? SeriesLayer == AxisOrientation.Background
                        : SeriesLayer == AxisOrientation.Foreground);
                    bool drawOuterLabels = drawLabels && _pgpps.HasOuterLabels;
                    bool drawInnerLabels = drawLabels && _pgpps.HasInnerLabels;
                    if (drawOuterLabels)
                    {
                        // Outer labels are shifted vertically by LabelOffset, inner labels
                        // horizontally.
                        crgp.PushOffset(0, crgp.LabelOffset());
                        _pgpps.RenderPhase(crgp, LayerKind2.OuterLabels);
                        crgp.PopOffset();
                    }
                    if (drawInnerLabels)
                    {
                        crgp.PushOffset(crgp.LabelOffset(), 0);
                        _pgpps.RenderPhase(crgp, LayerKind2.InnerLabels);
                        crgp.PopOffset();
                    }
                    break;
                }
                // Trend lines are drawn under a pushed style and a zero offset; their labels are
                // drawn after both are popped.
                case AxisOrientation.Overlay:
                    if (hasSeries && _pgpps.HasTrendLines)
                    {
                        graphics.PushStyle();
                        crgp.PushOffset(0, 0);
                        _pgpps.RenderPhase(crgp, LayerKind2.TrendLines);
                        crgp.PopOffset();
                        graphics.PopStyle();
                        _pgpps.RenderPhase(crgp, LayerKind2.TrendLineLabels);
                    }
                    break;
            }
        }

        /// <summary>
        /// Chooses which of the Background or Foreground phase draws this group's series: scatter
        /// groups in line style go to Background, other scatter groups to Foreground, and unlisted
        /// kinds to Background.
        /// </summary>
        private AxisOrientation SeriesLayer
        {
            get
            {
                switch (_ct)
                {
                    case SeriesKind.Area:
                    case SeriesKind.Bar:
                    case SeriesKind.Column:
                    case SeriesKind.Pie:
                        return AxisOrientation.Background;
                    case SeriesKind.Line:
                    case SeriesKind.Radar:
                        return AxisOrientation.Foreground;
                    case SeriesKind.Scatter:
                        if (ChartGroup.IsLineStyle())
                            return AxisOrientation.Background;
                        return AxisOrientation.Foreground;
                    default:
                        return AxisOrientation.Background;
                }
            }
        }

        /// <summary>
        /// Pass that Build uses for Area groups.
        /// </summary>
        internal class ClusteredBarRenderer : CategoryRenderer
        {
            internal ClusteredBarRenderer(SeriesList crg) : base(crg) {}

            internal override SeriesRenderer CreateRenderer()
            { return new SeriesRenderer.ChartTypeRenderer.AreaRenderer(_pgpps); }
        }


        /// <summary>
        /// Pass for Bar and Column groups; ClipsToPlot is false, so its series layers skip the
        /// style push.
        /// </summary>
        internal class StackedBarRenderer : CategoryRenderer
        {
            internal StackedBarRenderer(SeriesList crg) : base(crg) {}

            internal override bool ClipsToPlot { get { return false; } }

            internal override SeriesRenderer CreateRenderer()
            { return new SeriesRenderer.ChartTypeRenderer.ColumnRenderer(_pgpps); }
        }


        /// <summary>
        /// Pass for Pie groups where IsOfPie is true; Layout still does the base work, but Draw
        /// only prints a message chosen by IsBarOfPie.
        /// </summary>
        internal class PieOfPieRenderer : CategoryRenderer
        {
            internal PieOfPieRenderer(SeriesList crg) : base(crg) {}

            internal override SeriesRenderer CreateRenderer()
            { return new SeriesRenderer.ChartTypeRenderer.StockRenderer(_pgpps); }

            internal override void Draw(RefreshContext crgp)
            { DrawUnsupportedMessage(crgp, ChartGroup.IsBarOfPie() ? "Bar of Pie Chart Rendering Not Supported" : "Pie of Pie Chart Rendering Not Supported"); }
        }


        /// <summary>
        /// Pass for Doughnut groups; the base Layout still runs, and Draw only prints a message.
        /// </summary>
        internal class DoughnutRenderer : CategoryRenderer
        {
            internal DoughnutRenderer(SeriesList crg) : base(crg) {}

            internal override SeriesRenderer CreateRenderer()
            { return new SeriesRenderer.ChartTypeRenderer.RadarRenderer(_pgpps); }

            internal override void Draw(RefreshContext crgp)
            { DrawUnsupportedMessage(crgp, "Doughnut Chart Rendering Not Supported"); }
        }


        /// <summary>
        /// Pass for Line and Radar groups and for any group kind that Build does not list.
        /// </summary>
        internal class AreaRenderer : CategoryRenderer
        {
            internal AreaRenderer(SeriesList crg) : base(crg) {}

            internal override SeriesRenderer CreateRenderer()
            { return new SeriesRenderer.ChartTypeRenderer.BubbleRenderer(_pgpps); }
        }


        /// <summary>
        /// Pass for Pie groups that are not of-pie; it skips the zero offset and counts as
        /// scatter-like for HasOverlayRenderer.
        /// </summary>
        internal class RadarRenderer : CategoryRenderer
        {
            internal RadarRenderer(SeriesList crg) : base(crg) {}

            internal override bool ShowsSeriesLines { get { return false; } }
            internal override bool IsScatterLike { get { return true; } }

            internal override SeriesRenderer CreateRenderer()
            { return new SeriesRenderer.ChartTypeRenderer.PieRenderer(_pgpps); }
        }


        /// <summary>
        /// Pass for Scatter groups; it counts as scatter-like and chooses its series renderer by
        /// line style.
        /// </summary>
        internal class BubbleRenderer : CategoryRenderer
        {
            internal BubbleRenderer(SeriesList crg) : base(crg) {}

            internal override bool IsScatterLike { get { return true; } }

            internal override SeriesRenderer CreateRenderer()
            {
                if (ChartGroup.IsLineStyle())
                    return new SeriesRenderer.ChartTypeRenderer.PointRenderer.LineRenderer(_pgpps);
                return new SeriesRenderer.ChartTypeRenderer.PointRenderer.ScatterRenderer(_pgpps);
            }
        }
    }


    /// <summary>
    /// 3D passes do no layout, and each subclass overrides Draw only to print a not-supported
    /// message.
    /// </summary>
    internal abstract class ThreeDRenderer : SeriesRenderer2
    {
        internal ThreeDRenderer(SeriesList crg) : base(crg) {}

        internal override void Layout(RefreshContext crgp) {}

        internal override void Draw(RefreshContext crgp) {}

        internal class ThreeDAreaRenderer : ThreeDRenderer
        {
            internal ThreeDAreaRenderer(SeriesList crg) : base(crg) {}

            internal override SeriesRenderer CreateRenderer()
            { return new SeriesRenderer.ThreeDRendererBase.ThreeDAreaRenderer(_pgpps); }

            internal override void Draw(RefreshContext crgp)
            { DrawUnsupportedMessage(crgp, "3D Area Chart Rendering Not Supported"); }
        }


        internal class ThreeDBarRenderer : ThreeDRenderer
        {
            internal ThreeDBarRenderer(SeriesList crg) : base(crg) {}

            internal override SeriesRenderer CreateRenderer()
            { return new SeriesRenderer.ThreeDRendererBase.ThreeDColumnRenderer(_pgpps); }

            internal override void Draw(RefreshContext crgp)
            { DrawUnsupportedMessage(crgp, "3D Bar Chart Rendering Not Supported"); }
        }


        internal class ThreeDColumnRenderer : ThreeDRenderer
        {
            internal ThreeDColumnRenderer(SeriesList crg) : base(crg) {}

            internal override SeriesRenderer CreateRenderer()
            { return new SeriesRenderer.ThreeDRendererBase.ThreeDLineRenderer(_pgpps); }

            internal override void Draw(RefreshContext crgp)
            { DrawUnsupportedMessage(crgp, "3D Column Chart Rendering Not Supported"); }
        }


        internal class ThreeDLineRenderer : ThreeDRenderer
        {
            internal ThreeDLineRenderer(SeriesList crg) : base(crg) {}

            internal override SeriesRenderer CreateRenderer()
            { return new SeriesRenderer.ThreeDRendererBase.ThreeDPieRenderer(_pgpps); }

            internal override void Draw(RefreshContext crgp)
            { DrawUnsupportedMessage(crgp, "3D Line Chart Rendering Not Supported"); }
        }


        internal class ThreeDPieRenderer : ThreeDRenderer
        {
            internal ThreeDPieRenderer(SeriesList crg) : base(crg) {}

            internal override SeriesRenderer CreateRenderer()
            { return new SeriesRenderer.ThreeDRendererBase.ThreeDSurfaceRenderer(_pgpps); }

            internal override void Draw(RefreshContext crgp)
            { DrawUnsupportedMessage(crgp, "3D Pie Chart Rendering Not Supported"); }
        }


        internal class ThreeDSurfaceRenderer : ThreeDRenderer
        {
            internal ThreeDSurfaceRenderer(SeriesList crg) : base(crg) {}

            internal override SeriesRenderer CreateRenderer()
            { return new SeriesRenderer.ThreeDRendererBase.ThreeDBubbleRenderer(_pgpps); }

            internal override void Draw(RefreshContext crgp)
            { DrawUnsupportedMessage(crgp, "3D Surface Chart Rendering Not Supported"); }
        }
    }


    /// <summary>
    /// Collects rectangles during Layout and fills them during Draw.
    /// </summary>
    internal class ShapeBuffer
    {
        private readonly SeriesRenderer2 _owner;
        private readonly List<CellBounds> _shapes;

        internal int ShapeCount { get { return _shapes.Count; } }

        internal void Clear() { _shapes.Clear(); }

        /// <summary>
        /// Clear must come first, because List&lt;T&gt;.Capacity throws when set below Count; a
        /// negative capacity throws as well.
        /// </summary>
        internal void Reserve(int capacity) { Clear(); _shapes.Capacity = capacity; }

        /// <summary>
        /// A brush is built for each rectangle from its own bounds, and a pen is built afresh each
        /// time from the same line format.
        /// </summary>
        internal void DrawShapes(RefreshContext crgp, IChartFormat format)
        {
            IFillFormat fill = format.Fill;
            ILineFormat line = format.Line;
            ShapeRenderer graphics = crgp.Graphics();
            for (int c = _shapes.Count, i = 0; i < c; i++)
            {
                CellBounds shape = _shapes[i];
                ChartItem brush = crgp.CreateBrush(fill, shape);
                LineFormat pen = crgp.CreatePen(line);
                graphics.FillOutlinedRect(brush, pen, shape);
            }
        }

        internal void AddShape(int left, int top, int width, int height)
        {
            _shapes.Add(new CellBounds(left, top, width, height));
        }

        internal ShapeBuffer(SeriesRenderer2 owner)
        {
            _owner = owner;
            _shapes = new List<CellBounds>();
        }
    }


    /// <summary>
    /// Holds one render pass per chart group, in the groups' order, and runs layout and drawing
    /// across all of them.
    /// </summary>
    internal class SeriesList
    {
        private readonly ChartElement2 _element;
        private readonly List<SeriesRenderer2> _crp;

        internal SeriesList(ChartElement2 element)
        {
            _element = element;
            _crp = new List<SeriesRenderer2>();
        }

        internal SeriesRenderer2 this[int index]
        {
            get { return _crp[index]; }
        }

        internal IChart GetChart()
        {
            return _element.Chart();
        }

        internal int Count { get { return _crp.Count; } }

        internal ChartElement2 ChartHost { get { return _element; } }

        /// <summary>
        /// True when any pass is scatter-like, that is, for a Pie group that is not of-pie or for a
        /// Scatter group.
        /// </summary>
        internal bool HasOverlayRenderer
        {
            get
            {
                for (int num = _crp.Count, i = 0; i < num; i++)
                {
                    if (_crp[i].IsScatterLike)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Rebuilds the whole pass list from the groups, so passes and buffers from an earlier
        /// build are discarded.
        /// </summary>
        internal void Build(IChartGroups groups)
        {
            _crp.Clear();
            for (int num = groups.Count, i = 0; i < num; i++)
            {
                // The cast throws InvalidCastException for any group that is not a Series2.
                Series2 chartGroup = (Series2)groups[i];
                SeriesKind seriesKind = chartGroup.GetSeriesKind();
                GroupKind groupKind = chartGroup.GetGroupKind();
                SeriesRenderer2 chartRenderPass;
                // Chooses the pass by group kind alone; Pie also checks IsOfPie, and any unlisted
                // kind falls back to the Line pass.
                switch (groupKind)
                {
                    case GroupKind.Area:
                        chartRenderPass = new CategoryRenderer.ClusteredBarRenderer(this);
                        break;
                    case GroupKind.Area3d:
                        chartRenderPass = new ThreeDRenderer.ThreeDAreaRenderer(this);
                        break;
                    case GroupKind.Bar:
                    case GroupKind.Column:
                        chartRenderPass = new CategoryRenderer.StackedBarRenderer(this);
                        break;
                    case GroupKind.Bar3d:
                        chartRenderPass = new ThreeDRenderer.ThreeDBarRenderer(this);
                        break;
                    case GroupKind.Column3d:
                        chartRenderPass = new ThreeDRenderer.ThreeDColumnRenderer(this);
                        break;
                    case GroupKind.Doughnut:
                        chartRenderPass = new CategoryRenderer.DoughnutRenderer(this);
                        break;
                    case GroupKind.Line:
                    case GroupKind.Radar:
                        chartRenderPass = new CategoryRenderer.AreaRenderer(this);
                        break;
                    case GroupKind.Line3d:
                        chartRenderPass = new ThreeDRenderer.ThreeDLineRenderer(this);
                        break;
                    case GroupKind.Pie:
                        if (chartGroup.IsOfPie())
                            chartRenderPass = new CategoryRenderer.PieOfPieRenderer(this);
                        else
                            chartRenderPass = new CategoryRenderer.RadarRenderer(this);
                        break;
                    case GroupKind.Pie3d:
                        chartRenderPass = new ThreeDRenderer.ThreeDPieRenderer(this);
                        break;
                    case GroupKind.Scatter:
                        chartRenderPass = new CategoryRenderer.BubbleRenderer(this);
                        break;
                    case GroupKind.Surface3d:
                        chartRenderPass = new ThreeDRenderer.ThreeDSurfaceRenderer(this);
                        break;
                    default:
                        chartRenderPass = new CategoryRenderer.AreaRenderer(this);
                        break;
                }
                // Initialized before it is added, so every pass in the list has its group set.
                chartRenderPass.Initialize(chartGroup, seriesKind, groupKind);
                _crp.Add(chartRenderPass);
            }
        }

        /// <summary>
        /// For each pass, drops the cached data so the next Data read rebuilds it, then has the
        /// render state reload its series.
        /// </summary>
        internal void Refresh()
        {
            for (int num = _crp.Count, i = 0; i < num; i++)
            {
                _crp[i].ReloadData();
                _crp[i].RenderState.LoadSeries();
            }
        }

        /// <summary>
        /// A plot of pies is square: the pies are round whatever the plot's shape.
        /// </summary>
        internal bool IsSquare()
        {
            // Skips passes that have no group yet; a single pie group is enough to return true.
            for (int num = _crp.Count, i = 0; i < num; i++)
            {
                if (_crp[i].ChartGroup != null && _crp[i].ChartGroup.IsPie())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Layout must run for each pass before DrawAll, since Draw reads the buffers Layout fills.
        /// </summary>
        internal void LayoutAll(RefreshContext crgp)
        {
            for (int num = _crp.Count, i = 0; i < num; i++)
            {
                _crp[i].Layout(crgp);
            }
        }

        internal void DrawAll(RefreshContext crgp, AxisOrientation phase)
        {
            // The phase is set once on the context, and each Draw reads it back through Phase().
            crgp.SetPhase(phase);
            for (int num = _crp.Count, i = 0; i < num; i++)
            {
                _crp[i].Draw(crgp);
            }
        }
    }
}
