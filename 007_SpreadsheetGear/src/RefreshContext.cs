using System;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;

/// <summary>
/// What one pass over a chart does: draw it on a renderer, or find the part of the chart at a
/// point or of a kind (an interaction pass, which draws nothing).
/// </summary>
internal enum RefreshKind
{
	Render = 0,
	HitTest = 1,
	ChartGroup = 2,
}

/// <summary>
/// How an outline of a chart part is drawn when the part is selected: Outline frames the whole
/// chart with eight handles, Mode9 (ᜉ) frames a part inside it with its four corner handles.
/// </summary>
internal enum DrawMode
{
	Outline = 0,
	Mode9 = 9,
	ᜉ = 9,
}

/// <summary>
/// A part of a chart that can be hit and selected: its kind, its outline and whether a point lies
/// on it.
/// </summary>
internal interface IChartElement
{
	ItemKind Kind();
	void AddOutline(IDrawTarget target);
	bool HitTest(int x, int y);
}

/// <summary>
/// The outlines of the selected chart part, gathered from the part and then drawn: a frame and
/// square handles in the selection colour.
/// </summary>
internal class IDrawTarget
{
	private readonly List<CellBounds> regions = new List<CellBounds>();
	private readonly List<DrawMode> modes = new List<DrawMode>();
	private const int HandleSize = 5;

	internal void Reset(bool keepCapacity)
	{
		this.regions.Clear();
		this.modes.Clear();
		if (!keepCapacity)
		{
			this.regions.TrimExcess();
			this.modes.TrimExcess();
		}
	}

	internal void Add(CellBounds bounds, DrawMode mode)
	{
		this.regions.Add(bounds);
		this.modes.Add(mode);
	}

	internal void AddRegion(CellBounds bounds, DrawMode mode)
	{
		this.Add(bounds, mode);
	}

	internal void ᜀ(CellBounds bounds, DrawMode mode)
	{
		this.Add(bounds, mode);
	}

	internal void Render(ShapeRenderer renderer)
	{
		if (this.regions.Count == 0)
		{
			return;
		}
		LineFormat pen = renderer.CreatePen(Colors.Black);
		ChartItem brush = renderer.CreateSolidBrush(Colors.Black);
		ChartItem face = renderer.CreateSolidBrush(Colors.White);
		for (int i = 0; i < this.regions.Count; i++)
		{
			CellBounds r = this.regions[i];
			renderer.DrawBounds(pen, r);
			int half = HandleSize / 2;
			int midX = r.Left() + r.Width() / 2;
			int midY = r.Top() + r.Height() / 2;
			int[] xs;
			int[] ys;
			if (this.modes[i] == DrawMode.Outline)
			{
				xs = new int[] { r.Left(), midX, r.Right(), r.Right(), r.Right(), midX, r.Left(), r.Left() };
				ys = new int[] { r.Top(), r.Top(), r.Top(), midY, r.Bottom(), r.Bottom(), r.Bottom(), midY };
			}
			else
			{
				xs = new int[] { r.Left(), r.Right(), r.Right(), r.Left() };
				ys = new int[] { r.Top(), r.Top(), r.Bottom(), r.Bottom() };
			}
			for (int h = 0; h < xs.Length; h++)
			{
				CellBounds handle = new CellBounds(xs[h] - half, ys[h] - half, HandleSize, HandleSize);
				renderer.FillOutlinedRect(this.modes[i] == DrawMode.Outline ? face : brush, pen, handle);
			}
		}
	}
}

/// <summary>
/// Which steps of a chart's layout must run again: each ViewOptions bit is one step (plot,
/// axes, chart groups, series formats, legend entries, legend, title, axis layout, layout, plot
/// content). A change marks the steps it affects; a step clears its bit when it has run.
/// </summary>
internal class ChangeTracker
{
	private ViewOptions dirty = ViewOptions.AllOptions;

	internal void MarkDirty(ViewOptions options)
	{
		this.dirty |= options;
	}

	internal void ClearDirty(ViewOptions options)
	{
		this.dirty &= ~options;
	}

	internal bool HasChanges()
	{
		return this.dirty != ViewOptions.Value0;
	}

	private bool Is(ViewOptions option)
	{
		return (this.dirty & option) != 0;
	}

	internal bool IsPlotDirty() { return this.Is(ViewOptions.Plot); }
	internal bool IsAxesDirty() { return this.Is(ViewOptions.Axes); }
	internal bool IsChartGroupsDirty() { return this.Is(ViewOptions.ChartGroups); }
	internal bool IsSeriesFormatsDirty() { return this.Is(ViewOptions.SeriesFormats); }
	internal bool IsLegendEntriesDirty() { return this.Is(ViewOptions.LegendEntries); }
	internal bool IsLegendDirty() { return this.Is(ViewOptions.Legend); }
	internal bool IsTitleDirty() { return this.Is(ViewOptions.Title); }
	internal bool IsAxisLayoutDirty() { return this.Is(ViewOptions.AxisLayout); }
	internal bool IsLayoutDirty() { return this.Is(ViewOptions.Layout); }

	/// <summary>
	/// The plot's own content must be arranged again (its bounds or its axes changed).
	/// </summary>
	internal bool NeedsLayout() { return this.Is(ViewOptions.PlotContent); }
}

/// <summary>
/// The state of one pass of a chart renderer: the renderer drawn on (or none in an interaction
/// pass), its metrics, which layer, stage and phase is being drawn, the margins the axes ask for
/// and the plot's inner and outer bounds while the plot is arranged, the axis scales of the axis
/// group being drawn, offsets pushed while labels are drawn, reusable point buffers, the frames
/// clipped to while their content is drawn, and the pens and brushes made from chart formats.
/// The single-letter members are the names the legend code calls them by.
/// </summary>
internal class RefreshContext
{
	private readonly ChartRenderer owner;
	private readonly ChangeTracker tracker = new ChangeTracker();
	private readonly StateMachine stateMachine = new StateMachine();
	private readonly List<IntPoint>[] pointBuffers = new List<IntPoint>[] { new List<IntPoint>(), new List<IntPoint>() };
	private readonly Stack<IntPoint> offsets = new Stack<IntPoint>();
	private readonly Stack<CellBounds> frames = new Stack<CellBounds>();
	private readonly RegressionPoints.RegressionCache regressionCache = new RegressionPoints.RegressionCache();
	private ShapeRenderer canvas;
	private TextMetrics metrics;
	private RefreshKind kind;
	private ItemKind hitKind;
	private int hitX;
	private int hitY;
	private bool fullRefresh;
	private RenderStage stage;
	private AxisOrientation phase;
	private AxisGroup2 axisGroup;
	private RectF innerBounds;
	private RectF outerBounds;
	private int marginLeft;
	private int marginTop;
	private int marginRight;
	private int marginBottom;
	private CellBounds lastFill;
	private IntPoint markerOffset;

	internal RefreshContext(ChartRenderer owner)
	{
		this.owner = owner;
	}

	// ---- passes ----------------------------------------------------------------------------

	/// <summary>
	/// Starts a drawing pass on a renderer: everything is drawn, changed or not.
	/// </summary>
	internal void Begin(ShapeRenderer renderer)
	{
		this.canvas = renderer;
		this.metrics = renderer.GetOwner();
		this.kind = RefreshKind.Render;
		this.fullRefresh = true;
		this.Reset();
	}

	/// <summary>
	/// Starts an interaction pass: the parts of the chart register themselves instead of being
	/// drawn, and the one at (x, y) or of the given kind becomes the current part.
	/// </summary>
	internal void Begin(RefreshKind kind, ItemKind item, int x, int y)
	{
		this.kind = kind == RefreshKind.Render ? RefreshKind.HitTest : kind;
		this.hitKind = item;
		this.hitX = x;
		this.hitY = y;
		this.fullRefresh = false;
		this.Reset();
		this.stateMachine.Retire();
	}

	private void Reset()
	{
		this.stage = RenderStage.Stage0;
		this.phase = AxisOrientation.Base;
		this.axisGroup = null;
		this.offsets.Clear();
		this.frames.Clear();
		this.markerOffset = new IntPoint(0, 0);
		this.ResetMargins();
	}

	/// <summary>
	/// Ends a drawing pass: offsets and clips still pushed are undone, and the renderer is let go.
	/// </summary>
	internal void Finish()
	{
		while (this.offsets.Count > 0)
		{
			this.PopOffset();
		}
		while (this.frames.Count > 0)
		{
			this.BeginBorder();
		}
		if (this.canvas != null && this.kind == RefreshKind.Render)
		{
			this.stateMachine.Apply(this.canvas);
		}
		this.canvas = null;
		this.fullRefresh = false;
	}

	/// <summary>
	/// Ends an interaction pass; true when the current part changed.
	/// </summary>
	internal bool FinishInteraction()
	{
		bool changed = this.stateMachine.IsDirty();
		this.kind = RefreshKind.Render;
		this.canvas = null;
		return changed;
	}

	internal void Register(IChartElement element)
	{
		switch (this.kind)
		{
		case RefreshKind.HitTest:
			this.stateMachine.TryEnter(element, this.hitX, this.hitY);
			break;
		case RefreshKind.ChartGroup:
			this.stateMachine.TryEnter(element, this.hitKind);
			break;
		}
	}

	internal bool IsRendering()
	{
		return this.kind == RefreshKind.Render && this.canvas != null;
	}

	internal bool IsFullRefresh()
	{
		return this.fullRefresh;
	}

	/// <summary>
	/// Frames and fills of the chart's parts are drawn only when the pass draws.
	/// </summary>
	internal bool ShouldDrawFormat()
	{
		return this.IsRendering();
	}

	internal bool ᜋ()
	{
		return this.ShouldDrawFormat();
	}

	internal PlotMode RenderMode()
	{
		return this.IsRendering() ? PlotMode.Render : PlotMode.HitTest;
	}

	internal PlotMode jpb()
	{
		return this.RenderMode();
	}

	internal ChangeTracker GetChangeTracker()
	{
		return this.tracker;
	}

	internal ChangeTracker Tracker()
	{
		return this.tracker;
	}

	internal StateMachine GetStateMachine()
	{
		return this.stateMachine;
	}

	// ---- the renderer ----------------------------------------------------------------------

	internal ShapeRenderer Canvas
	{
		get { return this.canvas; }
	}

	internal ShapeRenderer Style() { return this.canvas; }
	internal ShapeRenderer ShapeStyle() { return this.canvas; }
	internal ShapeRenderer Graphics() { return this.canvas; }
	internal ShapeRenderer ᜆ() { return this.canvas; }

	internal TextMetrics Metrics
	{
		get { return this.metrics; }
	}

	internal TextMetrics ᜅ() { return this.metrics; }

	internal int ResolutionX()
	{
		return this.metrics != null ? (int)this.metrics.OriginWidth() : 96;
	}

	internal int ResolutionY()
	{
		return this.metrics != null ? (int)this.metrics.OriginHeight() : 96;
	}

	private int Points(double points)
	{
		return this.metrics != null ? this.metrics.PointsToPixelsX(points) : (int)Math.Round(points * 96.0 / 72.0);
	}

	// ---- distances (in points, as pixels of this pass) -------------------------------------

	/// <summary>
	/// The space between the chart's edge and its title, legend and plot.
	/// </summary>
	internal int Spacing() { return this.Points(7.0); }

	/// <summary>
	/// The margin the title and legend keep from the chart's edge.
	/// </summary>
	internal int Margin() { return this.Points(5.0); }

	/// <summary>
	/// The padding inside a legend entry.
	/// </summary>
	internal int ᜎ() { return this.Points(2.0); }

	internal int LabelSpacing
	{
		get { return this.Points(3.0); }
	}

	internal int LabelMargin
	{
		get { return this.Points(3.0); }
	}

	/// <summary>
	/// How far the labels drawn over a series are moved off it (the shadow of 3-D-like series).
	/// </summary>
	internal int LabelOffset() { return this.Points(1.0); }

	/// <summary>
	/// The length of the caps at the ends of error bars.
	/// </summary>
	internal int CapSize
	{
		get { return this.Points(3.5); }
	}

	/// <summary>
	/// The largest marker a legend entry shows.
	/// </summary>
	internal int ᜑ() { return this.Points(7.0); }

	/// <summary>
	/// A data label wraps at a fifth of the chart's width and takes at most half its height.
	/// </summary>
	internal int MaxLabelWidth
	{
		get { return Math.Max(1, this.owner.GetPlotWidth() / 5); }
	}

	internal int MaxLabelHeight
	{
		get { return Math.Max(1, this.owner.GetPlotHeight() / 2); }
	}

	/// <summary>
	/// The diameter of the largest bubble at 100 % scale: a quarter of the plot's shorter side.
	/// </summary>
	internal double MaxBubbleDiameter
	{
		get { return Math.Min(this.innerBounds.Width(), this.innerBounds.Height()) / 4.0; }
	}

	/// <summary>
	/// The room the legend may take: the chart less its spacing on both sides.
	/// </summary>
	internal int jox() { return Math.Max(0, this.owner.GetPlotWidth() - 2 * this.Spacing()); }

	internal int jow() { return Math.Max(0, this.owner.GetPlotHeight() - 2 * this.Spacing()); }

	// ---- stages and phases -----------------------------------------------------------------

	internal RenderStage Stage
	{
		get { return this.stage; }
		set { this.stage = value; }
	}

	/// <summary>
	/// The series layer being drawn (the stage seen as a layer of the series).
	/// </summary>
	internal LayerKind2 ᜡ()
	{
		return (LayerKind2)this.stage;
	}

	internal DrawPass Pass
	{
		get { return DrawPass.Main; }
	}

	internal AxisOrientation Phase()
	{
		return this.phase;
	}

	internal void SetPhase(AxisOrientation value)
	{
		this.phase = value;
	}

	// ---- bounds and margins while the plot is arranged -------------------------------------

	internal void SetBounds(RectF inner, RectF outer)
	{
		this.innerBounds = inner;
		this.outerBounds = outer;
	}

	internal RectF InnerBounds
	{
		get { return this.innerBounds; }
	}

	internal RectF OuterBounds
	{
		get { return this.outerBounds; }
	}

	/// <summary>
	/// The room the title and legend leave for the plot; the axes are arranged in it.
	/// </summary>
	internal void SetInnerBounds(RectF bounds)
	{
		this.SetBounds(bounds, bounds);
	}

	internal void BeginAxisLayout()
	{
		this.ResetMargins();
	}

	internal void ResetMargins()
	{
		this.marginLeft = this.marginTop = this.marginRight = this.marginBottom = 0;
	}

	/// <summary>
	/// An axis asks for room outside the plot on one side; the largest request of a side counts.
	/// </summary>
	internal void AddMargin(int left, int top, int right, int bottom)
	{
		this.marginLeft = Math.Max(this.marginLeft, left);
		this.marginTop = Math.Max(this.marginTop, top);
		this.marginRight = Math.Max(this.marginRight, right);
		this.marginBottom = Math.Max(this.marginBottom, bottom);
	}

	/// <summary>
	/// Takes the margins off a rectangle (inward) or puts them around it (outward).
	/// </summary>
	internal void ApplyMargins(ref RectF rect, bool inward)
	{
		int sign = inward ? 1 : -1;
		float left = rect.Left() + sign * this.marginLeft;
		float top = rect.Top() + sign * this.marginTop;
		float right = rect.Right() - sign * this.marginRight;
		float bottom = rect.Bottom() - sign * this.marginBottom;
		rect = RectF.FromLTRB(left, top, Math.Max(left, right), Math.Max(top, bottom));
	}

	/// <summary>
	/// After the axes were arranged in the room left for the plot: when their margins leave no
	/// room for the plot itself, the margins are cut to what the room holds.
	/// </summary>
	internal void AdjustInnerBounds(ref RectF rect, bool inward)
	{
		float width = rect.Width() - this.marginLeft - this.marginRight;
		float height = rect.Height() - this.marginTop - this.marginBottom;
		if (width < 0)
		{
			this.marginLeft = this.marginRight = (int)(rect.Width() / 2);
		}
		if (height < 0)
		{
			this.marginTop = this.marginBottom = (int)(rect.Height() / 2);
		}
		if (!inward)
		{
			this.ApplyMargins(ref rect, false);
		}
	}

	// ---- axes ------------------------------------------------------------------------------

	internal void SelectAxes(AxisGroup2 group)
	{
		this.axisGroup = group;
	}

	internal AxisScale GetAxis(AxisType type)
	{
		ChartElement2 plot = this.owner.GetPlotRenderer();
		AxisScale scale = plot != null ? plot.LayerRenderer().GetScale(this.axisGroup, type) : null;
		if (scale == null)
		{
			scale = AxisScale.ForBounds(type, this.innerBounds);
		}
		return scale;
	}

	internal AxisScale GetAxisScale(AxisType type)
	{
		return this.GetAxis(type);
	}

	internal int ValueToX(double value)
	{
		return this.GetAxis(AxisType.Category).ToPixel(value);
	}

	internal int ValueToY(double value)
	{
		return this.GetAxis(AxisType.Value).ToPixel(value);
	}

	/// <summary>
	/// Maps a category number and a value to a point of a radar plot.
	/// </summary>
	internal AxisScale.PointMapper PointMapper
	{
		get { return new AxisScale.PointMapper(this.GetAxis(AxisType.Category), this.GetAxis(AxisType.Value), this.owner.GetPlotRenderer().InnerBounds()); }
	}

	internal RegressionPoints.RegressionCache RegressionCache
	{
		get { return this.regressionCache; }
	}

	// ---- buffers and offsets ---------------------------------------------------------------

	/// <summary>
	/// One of two reusable point lists, emptied and sized for count points.
	/// </summary>
	internal List<IntPoint> GetPointBuffer(int index, int count)
	{
		List<IntPoint> buffer = this.pointBuffers[index];
		buffer.Clear();
		if (buffer.Capacity < count)
		{
			buffer.Capacity = count;
		}
		return buffer;
	}

	internal List<IntPoint> ᜁ(int index, int count)
	{
		return this.GetPointBuffer(index, count);
	}

	internal void PushOffset(int x, int y)
	{
		this.offsets.Push(new IntPoint(x, y));
		this.ᜂ(x, y);
	}

	internal void PopOffset()
	{
		IntPoint offset = this.offsets.Pop();
		this.ᜂ(-offset.X(), -offset.Y());
	}

	/// <summary>
	/// Moves what is drawn next by (x, y).
	/// </summary>
	internal void ᜂ(int x, int y)
	{
		if (this.canvas != null && (x != 0 || y != 0))
		{
			this.canvas.SetOffset(x, y, false);
		}
	}

	/// <summary>
	/// Markers drawn apart from their line are drawn where their line is; ᜀ(x, y) then moves the
	/// drawing back from the marker offset to (x, y).
	/// </summary>
	internal void ᜥ()
	{
		this.markerOffset = new IntPoint(0, 0);
	}

	internal void ᜀ(int x, int y)
	{
		this.ᜂ(x - this.markerOffset.X(), y - this.markerOffset.Y());
		this.markerOffset = new IntPoint(x, y);
	}

	/// <summary>
	/// A path of line pieces, each with its own pen.
	/// </summary>
	internal ᢰ.arh ᜪ()
	{
		return new ᢰ.arh();
	}

	// ---- frames: fill, content clipped to the frame, border --------------------------------

	/// <summary>
	/// After a part's frame is filled, what is drawn in it is kept inside it.
	/// </summary>
	internal void EndFill()
	{
		if (this.canvas != null)
		{
			this.frames.Push(this.lastFill);
			this.canvas.ClipTo(this.lastFill);
		}
	}

	internal void ᜤ()
	{
		this.EndFill();
	}

	/// <summary>
	/// Before a part's border is drawn, the clip to the part ends.
	/// </summary>
	internal void BeginBorder()
	{
		if (this.canvas != null && this.frames.Count > 0)
		{
			this.frames.Pop();
			this.canvas.ResetClip();
		}
	}

	internal void ᜦ()
	{
		this.BeginBorder();
	}

	// ---- pens and brushes from chart formats -----------------------------------------------

	private ChartItem Fill(IFillFormat fill, CellBounds bounds, bool first, bool second, bool third)
	{
		this.lastFill = bounds;
		if (this.canvas == null || fill == null)
		{
			return null;
		}
		return this.canvas.CreatePatternBrush(fill, bounds, first, second, third);
	}

	internal ChartItem ᜀ(IFillFormat fill, CellBounds bounds, bool first, bool second, bool third)
	{
		return this.Fill(fill, bounds, first, second, third);
	}

	internal ChartItem CreateBrush(IFillFormat fill, CellBounds bounds)
	{
		return this.Fill(fill, bounds, false, false, false);
	}

	internal ChartItem ᜀ(IChartFormat format, CellBounds bounds)
	{
		return this.Fill(format != null ? format.Fill : null, bounds, false, false, false);
	}

	internal ChartItem CreateFill(IChartFormat format, CellBounds bounds)
	{
		return this.ᜀ(format, bounds);
	}

	internal ChartItem CreateFillCanvas(IChartFormat format, CellBounds bounds)
	{
		return this.ᜀ(format, bounds);
	}

	internal LineFormat CreatePen(ILineFormat line)
	{
		if (this.canvas == null || line == null)
		{
			return null;
		}
		return this.canvas.CreatePenFromLine(line);
	}

	internal LineFormat CreatePen(IChartFormat format)
	{
		return this.CreatePen(format != null ? format.Line : null);
	}

	internal LineFormat CreateBorderPen(IChartFormat format)
	{
		return this.CreatePen(format);
	}

	internal LineFormat ᜀ(ILineFormat line)
	{
		return this.CreatePen(line);
	}

	internal LineFormat ᜀ(IChartFormat format)
	{
		return this.CreatePen(format);
	}

	/// <summary>
	/// A pen for a line of a chart, its width capped at maxWeight, with the given end caps and
	/// joins.
	/// </summary>
	internal LineFormat CreatePen(ILineFormat line, float maxWeight, ArrowKind cap, LineKind join)
	{
		if (this.canvas == null || line == null)
		{
			return null;
		}
		return this.canvas.CreateDashedPen(line, maxWeight, cap, (FlipKind)(int)join);
	}

	internal LineFormat ᜀ(ILineFormat line, float maxWeight, ArrowKind cap, LineKind join)
	{
		return this.CreatePen(line, maxWeight, cap, join);
	}
}

/// <summary>
/// Draws a chart with its own renderer: the chart is laid out at its size and drawn.
/// </summary>
internal class ChartController
{
	private readonly ChartShape owner;
	private readonly ChartRenderer renderer;

	internal ChartController(ChartShape owner)
	{
		this.owner = owner;
		this.renderer = new ChartRenderer(owner);
	}

	internal ChangeTracker GetLayout()
	{
		return this.renderer.GetChangeTracker();
	}

	/// <summary>
	/// How the chart shows itself as a shape: custom when its chart area draws neither fill nor
	/// border, so only its plot area marks it out.
	/// </summary>
	internal class ChartMetrics
	{
		private readonly bool isCustom;
		private readonly bool hasPlotArea;

		internal ChartMetrics(bool isCustom, bool hasPlotArea)
		{
			this.isCustom = isCustom;
			this.hasPlotArea = hasPlotArea;
		}

		internal bool IsCustom
		{
			get { return isCustom; }
		}

		internal bool HasPlotArea
		{
			get { return hasPlotArea; }
		}
	}

	internal ChartMetrics GetMetrics()
	{
		SpreadsheetGear.Shapes.IShape shape = this.owner.Shape;
		SpreadsheetGear.Charts.IChart chart = shape != null ? shape.Chart : null;
		if (chart == null)
			return new ChartMetrics(false, false);
		SpreadsheetGear.Charts.IChartFormat area = chart.ChartArea.Format;
		bool custom = !area.Fill.Visible && !area.Line.Visible;
		return new ChartMetrics(custom, this.renderer.GetPlotRenderer() != null);
	}

	internal CellBounds GetPlotBounds()
	{
		ChartElement2 plot = this.renderer.GetPlotRenderer();
		return plot != null ? plot.OuterBounds() : this.renderer.GetPlotBounds();
	}

	internal void SetSize(int width, int height)
	{
		this.renderer.SetPlotSize(width, height);
	}

	/// <summary>
	/// Draws the chart at the shape's place.
	/// </summary>
	internal void Paint(ShapeRenderer target)
	{
		int x = this.owner.GetOffsetX();
		int y = this.owner.GetOffsetY();
		target.SetOffset(x, y, false);
		try
		{
			this.renderer.RenderFrame(target);
		}
		finally
		{
			target.SetOffset(-x, -y, false);
		}
	}

	internal void Release()
	{
		this.renderer.GetChangeTracker().MarkDirty(ViewOptions.AllOptions);
	}
}
