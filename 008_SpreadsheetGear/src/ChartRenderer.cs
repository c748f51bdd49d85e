/*
 * Lays out and paints a chart inside a pixel rectangle set through SetPlotBounds or SetPlotSize
 * and held in one CellExtent that every GetPlot* accessor, clamp helper and fraction conversion
 * reads. Draw, RenderFrame and HandleInteraction each bracket their work between
 * refreshContext.Begin and a Finish call. UpdateLayout walks the ChangeTracker's dirty flags in a
 * fixed order: it rebuilds the plot renderer, axes and series styling, syncs the legend and title,
 * and then places title, legend and plot area. Render paints the chart-area fill, passes plot
 * text, title and legend to the context and draws the border last. Title and legend renderers are
 * created or dropped lazily to follow the chart's HasTitle and HasLegend, and stored shape
 * positions are converted between pixel rectangles and fractions of the plot size.
 */
using ShapeWrapper = ChartElementLayout;
internal class ChartRenderer : UIElement.RendererBase.ChartObjectBase, IChartElement
{
	private readonly IChartHost host;
	private readonly RefreshContext refreshContext;
	private ChartElement2 plotRenderer;
	private LegendRenderer legendRenderer;
	private ChartRenderer.TitleRenderer titleRenderer;
	/// <summary>
	/// The chart's own pixel rectangle; it changes only through SetPlotBounds, which also marks the
	/// dependent layout flags dirty.
	/// </summary>
	private CellExtent layout;
	/// <summary>
	/// Starts true and is read only by RefreshChartGroup, which does nothing while it is false.
	/// </summary>
	private bool layoutEnabled;
	internal ChartRenderer(IChartHost A_0)
	{
		this.host = A_0;
		// One context shared by drawing, layout and interaction passes, so its Begin/Finish pairs
		// must not overlap.
		this.refreshContext = new RefreshContext(this);
		this.layout = new CellExtent();
		this.layoutEnabled = true;
	}
	internal int GetPlotBottom()
	{
		return this.layout.GetBottom();
	}
	internal SpreadsheetGear.Charts.IChart GetChart()
	{
		return this.GetChartHost().Chart;
	}
	internal SpreadsheetGear.Charts.IChartArea GetChartArea()
	{
		return this.GetChart().ChartArea;
	}
	internal ChartAreaWrapper GetChartAreaWrapper()
	{
		// The double cast needs the chart area's runtime object to be a ChartAreaWrapper; any
		// other implementation throws InvalidCastException, and the other wrapper getters work the
		// same way.
		return (ChartAreaWrapper)(object)this.GetChartArea();
	}
	internal AxisSettings GetChartWrapper()
	{
		return (AxisSettings)(object)this.GetChart();
	}
	internal IChartHost GetChartHost()
	{
		return this.host;
	}
	internal SpreadsheetGear.Charts.IChartTitle GetChartTitle()
	{
		return this.GetChart().ChartTitle;
	}
	internal ChartTitleView GetTitleWrapper()
	{
		return (ChartTitleView)(object)this.GetChartTitle();
	}
	internal bool IsLayoutEnabled()
	{
		return this.layoutEnabled;
	}
	internal void SetLayoutEnabled(bool A_0)
	{
		this.layoutEnabled = A_0;
	}
	internal bool HasLegendRenderer()
	{
		return this.GetLegendRenderer() != null;
	}
	internal bool HasTitleRenderer()
	{
		return this.GetTitleRenderer() != null;
	}
	internal int GetPlotHeight()
	{
		return this.layout.GetHeight();
	}
	internal ChangeTracker GetChangeTracker()
	{
		return this.refreshContext.GetChangeTracker();
	}
	internal int GetPlotLeft()
	{
		return this.layout.GetLeft();
	}
	internal SpreadsheetGear.Charts.ILegend GetLegend()
	{
		return this.GetChart().Legend;
	}
	internal LegendWrapper GetLegendWrapper()
	{
		return (LegendWrapper)(object)this.GetLegend();
	}
	internal LegendRenderer GetLegendRenderer()
	{
		return this.legendRenderer;
	}
	internal RefreshContext GetRefreshContext()
	{
		return this.refreshContext;
	}
	internal SpreadsheetGear.Charts.IPlotArea GetPlotArea()
	{
		return this.GetChart().PlotArea;
	}
	internal PlotAreaWrapper GetPlotAreaWrapper()
	{
		return (PlotAreaWrapper)(object)this.GetPlotArea();
	}
	internal ChartElement2 GetPlotRenderer()
	{
		return this.plotRenderer;
	}
	internal CellBounds GetPlotBounds()
	{
		return this.layout.GetBounds();
	}
	internal int GetPlotRight()
	{
		return this.layout.GetRight();
	}
	internal StateMachine GetAxisContext()
	{
		return this.refreshContext.GetStateMachine();
	}
	internal CellBounds GetPaddedPlotBounds()
	{
		// A negative inflate pulls the edges inward, giving the slightly smaller region used for
		// the selection outline.
		CellBounds bounds = this.GetPlotBounds();
		bounds.Inflate(-4, -4);
		return bounds;
	}
	internal ChartRenderer.TitleRenderer GetTitleRenderer()
	{
		return this.titleRenderer;
	}
	internal int GetPlotTop()
	{
		return this.layout.GetTop();
	}
	internal override ElementKind GetElementKind()
	{
		return ElementKind.Chart;
	}
	internal int GetPlotWidth()
	{
		return this.layout.GetWidth();
	}
	internal void RenderElement(ChartElement A_0)
	{
		// Despite drawing nothing, this reads the element's bounds, clamps them into the plot and
		// writes them back.
		CellBounds bounds = A_0.GetBounds();
		this.ClampToPlot(ref bounds);
		A_0.SetBounds(bounds);
	}
	internal void ClampToPlot(ref CellBounds A_0)
	{
		// Edges are captured before any shift, so the left and top tests compare the original
		// edges, not the shifted ones. Example with plot 0..100: a rect at x=80, width 40 has
		// right 120, so x becomes 60.
		int left = A_0.Left();
		int top = A_0.Top();
		int right = A_0.Right();
		int bottom = A_0.Bottom();
		if (right > this.GetPlotRight())
		{
			A_0.SetX(A_0.X() - (right - this.GetPlotRight()));
		}
		if (left < this.GetPlotLeft())
		{
			A_0.SetX(this.GetPlotLeft());
		}
		if (bottom > this.GetPlotBottom())
		{
			A_0.SetY(A_0.Y() - (bottom - this.GetPlotBottom()));
		}
		if (top < this.GetPlotTop())
		{
			A_0.SetY(this.GetPlotTop());
		}
	}
	internal void ClampFloatToPlot(ref RectF A_0)
	{
		// Edges are truncated to int for the comparisons, while the writes keep the float values.
		int left = (int)A_0.Left();
		int top = (int)A_0.Top();
		int right = (int)A_0.Right();
		int bottom = (int)A_0.Bottom();
		int width = (int)A_0.Width();
		int height = (int)A_0.Height();
		// A rect wider than the plot is moved to x=0 and cut to plot width, e.g. a 600-wide title
		// in a 500-wide chart becomes x=0, width 500; otherwise it is shifted like ClampToPlot.
		if (width > this.GetPlotWidth())
		{
			A_0.SetX(0f);
			A_0.SetWidth(this.GetPlotWidth());
		}
		else
		{
			if (right > this.GetPlotRight())
			{
				A_0.SetX(A_0.X() - (right - this.GetPlotRight()));
			}
			if (left < this.GetPlotLeft())
			{
				A_0.SetX(this.GetPlotLeft());
			}
		}
		if (height > this.GetPlotHeight())
		{
			A_0.SetY(0f);
			A_0.SetHeight(this.GetPlotHeight());
		}
		else
		{
			if (bottom > this.GetPlotBottom())
			{
				A_0.SetY(A_0.Y() - (bottom - this.GetPlotBottom()));
			}
			if (top < this.GetPlotTop())
			{
				A_0.SetY(this.GetPlotTop());
			}
		}
	}
	/// <summary>
	/// Runs layout only; nothing is painted on this path.
	/// </summary>
	internal void Draw(ShapeRenderer A_0)
	{
		this.refreshContext.Begin(A_0);
		this.UpdateLayout(this.refreshContext);
		this.refreshContext.Finish();
	}
	internal void ResetState()
	{
	}
	internal bool ContainsPoint(int A_0, int A_1)
	{
		return this.layout.Contains(A_0, A_1);
	}
	internal override void RenderFrame(ShapeRenderer A_0)
	{
		this.refreshContext.Begin(A_0);
		this.Render(this.refreshContext);
		this.refreshContext.Finish();
	}
	internal void RefreshChartGroup(ShapeRenderer A_0)
	{
		// When layout is enabled and the host's options report a different item kind than the
		// state machine, a ChartGroup interaction pass is started. When the options are null, the
		// state machine is retired instead.
		StateMachine state = this.GetAxisContext();
		if (this.IsLayoutEnabled())
		{
			AxisSettings.ChartLayout group = this.GetChartHost().ChartOptions;
			if (group != null)
			{
				if (group.GetItemKind() != state.CurrentKind())
				{
					this.HandleInteraction(RefreshKind.ChartGroup, group.GetItemKind(), 0, 0);
					return;
				}
			}
			else
			{
				state.Retire();
			}
		}
	}
	internal bool HandleInteraction(RefreshKind A_0, ItemKind A_1, int A_2, int A_3)
	{
		// The boolean result comes from FinishInteraction after a Render pass in interaction mode.
		this.refreshContext.Begin(A_0, A_1, A_2, A_3);
		this.Render(this.refreshContext);
		return this.refreshContext.FinishInteraction();
	}
	internal void SetPlotBounds(CellBounds A_0)
	{
		// Equal bounds are a no-op. Otherwise the axis layout, layout, title and legend flags are
		// marked, so the next UpdateLayout re-measures them.
		if (!this.GetPlotBounds().Equals((object)A_0))
		{
			this.layout.SetBounds(A_0);
			this.GetChangeTracker().MarkDirty(ViewOptions.AxisLayout | ViewOptions.Layout | ViewOptions.Title | ViewOptions.Legend);
		}
	}
	internal void SetPlotSize(int A_0, int A_1)
	{
		this.SetPlotBounds(new CellBounds(0, 0, A_0, A_1));
	}
	private void UpdateLayout(RefreshContext A_0)
	{
		ShapeRenderer style = A_0.Style();
		TextMetrics metrics = A_0.Metrics;
		// The workbook calculation setting is saved here and restored at the end of the pass.
		SpreadsheetGear.Calculation savedCalculation = metrics.Workbook().GetCalculation();
		ChangeTracker tracker = A_0.GetChangeTracker();
		AxisSettings chart = this.GetChartWrapper();
		chart.BeginLayout();
		// This step must come first because the axis, chart-group and series steps and the final
		// Arrange call all go through plotRenderer, which is null until a Plot-dirty pass has
		// created it.
		if (tracker.IsPlotDirty())
		{
			if (chart.UsesFlexibleBounds())
			{
				this.plotRenderer = new ChartElement2.FlexBoundsPlot(this);
			}
			else
			{
				this.plotRenderer = new ChartElement2.FixedBoundsPlot(this);
			}
			this.plotRenderer.Invalidate();
			// Steps that can change sizes mark Layout dirty, so the placement block further down
			// runs in the same pass.
			tracker.MarkDirty(ViewOptions.Layout);
			tracker.ClearDirty(ViewOptions.Plot);
		}
		if (tracker.IsAxesDirty())
		{
			this.plotRenderer.LayerRenderer().Update(chart.Axes);
			tracker.ClearDirty(ViewOptions.Axes);
		}
		if (tracker.IsChartGroupsDirty())
		{
			this.plotRenderer.PointStyler().Build(chart.ChartGroups);
			tracker.ClearDirty(ViewOptions.ChartGroups);
		}
		if (tracker.IsSeriesFormatsDirty())
		{
			this.plotRenderer.PointStyler().Refresh();
			tracker.ClearDirty(ViewOptions.SeriesFormats);
		}
		if (tracker.IsLegendEntriesDirty())
		{
			this.EnsureLegend(A_0);
			if (this.HasLegendRenderer())
			{
				this.GetLegendRenderer().UpdateLegend(this.GetChart().Legend);
			}
			tracker.ClearDirty(ViewOptions.LegendEntries);
		}
		if (tracker.IsLegendDirty())
		{
			this.EnsureLegend(A_0);
			if (this.HasLegendRenderer())
			{
				this.GetLegendRenderer().ApplyLayout(A_0, ChartPass.Full);
			}
			tracker.MarkDirty(ViewOptions.Layout);
			tracker.ClearDirty(ViewOptions.Legend);
		}
		// The non-final transform is applied before the title is measured and is undone by
		// RestoreTransform(style, false) at the end.
		this.ApplyTransform(style, false);
		if (tracker.IsTitleDirty())
		{
			this.EnsureTitle();
			if (this.HasTitleRenderer())
			{
				// The title text is painted here to measure it before its width and height are
				// read in the layout block.
				this.GetTitleRenderer().PaintTitle(A_0);
			}
			tracker.MarkDirty(ViewOptions.Layout);
			tracker.ClearDirty(ViewOptions.Title);
		}
		if (tracker.IsAxisLayoutDirty())
		{
			this.plotRenderer.LayerRenderer().Arrange(A_0, ChartLayer.Axes);
			tracker.MarkDirty(ViewOptions.Layout);
			tracker.ClearDirty(ViewOptions.AxisLayout);
		}
		if (tracker.IsLayoutDirty())
		{
			// Example: a 400×300 chart with spacing 8 starts with the plot at left 8, top 8, right
			// 392, bottom 292; the title and legend then pull these edges inward.
			int width = this.GetPlotWidth();
			int height = this.GetPlotHeight();
			this.GetChartAreaWrapper().SetSize(metrics.ToPointSize(width), metrics.ToPointGapFromTwips(height));
			bool titleReservesSpace = false;
			bool legendReservesSpace = false;
			int spacing = A_0.Spacing();
			int margin = A_0.Margin();
			int titleMargin = A_0.Margin();
			int plotTop = spacing;
			int plotLeft = spacing;
			int plotRight = width - spacing;
			int plotBottom = height - spacing;
			int titleBottom = 0;
			RectF plotBounds;
			ShapeWrapper plotShape;
			bool innerLayout;
			RectF plotRect;
			if (this.HasTitleRenderer())
			{
				ShapeWrapper titleShape = this.GetTitleWrapper().GetShape();
				titleShape.Refresh();
				titleReservesSpace = titleShape.ReservesSpace();
				int titleWidth = this.GetTitleRenderer().GetWidth();
				int titleHeight = this.GetTitleRenderer().GetHeight();
				int titleTop = titleMargin;
				// The title is centred horizontally at the top margin; a 120-wide title in a
				// 400-wide chart spans 140..260.
				int titleLeft = (width - titleWidth) / 2;
				int titleRight = titleLeft + titleWidth;
				titleBottom = titleTop + titleHeight;
				RectF titleBounds;
				// An auto-positioned title stores its computed rect back as fractions, while a
				// manually placed one keeps its stored position but takes the measured size.
				if (titleShape.IsAutoPositioned())
				{
					titleBounds = RectF.FromLTRB(titleLeft, titleTop, titleRight, titleBottom);
					this.SetShapeBounds(titleShape, titleBounds);
				}
				else
				{
					titleBounds = this.GetShapeBounds(titleShape);
					titleBounds.SetWidth(titleWidth);
					titleBounds.SetHeight(titleHeight);
				}
				this.ClampFloatToPlot(ref titleBounds);
				this.GetTitleRenderer().SetBounds(titleBounds);
				// Only a title that reserves space pushes the plot top below it.
				if (titleReservesSpace)
				{
					plotTop = titleBottom + spacing;
				}
			}
			if (this.HasLegendRenderer())
			{
				LegendWrapper legend = this.GetLegendWrapper();
				ShapeWrapper key = legend.GetShape();
				key.Refresh();
				legendReservesSpace = key.ReservesSpace();
				// A Measure pass runs before the legend size is read, and an Arrange pass runs
				// after its final bounds are set.
				this.GetLegendRenderer().ApplyLayout(A_0, ChartPass.Measure);
				int legendWidth = this.GetLegendRenderer().GetPlotWidth();
				int legendHeight = this.GetLegendRenderer().GetPlotHeight();
				int legendLeft;
				int legendTop;
				// A legend measured with zero width or height is placed at 0,0 and leaves the plot
				// edges unchanged.
				if (legendWidth > 0 && legendHeight > 0)
				{
					// Bottom and Top centre the legend horizontally, Left centres it vertically,
					// Corner puts it at the top right, and any other position places it on the
					// right, centred vertically. Corner and Top start below the title when it
					// reserves space. Example for the default case: width 400, margin 8, legend
					// width 80 gives left 312, and plot right becomes 304 when spacing is 8.
					switch (legend.GetPosition())
					{
					case SpreadsheetGear.Charts.LegendPosition.Bottom:
						legendLeft = (width - legendWidth) / 2;
						legendTop = height - margin - legendHeight;
						if (legendReservesSpace)
						{
							plotBottom = legendTop - spacing;
						}
						break;
					case SpreadsheetGear.Charts.LegendPosition.Corner:
						legendLeft = width - margin - legendWidth;
						legendTop = margin;
						if (titleReservesSpace)
						{
							legendTop += titleBottom;
						}
						if (legendReservesSpace)
						{
							plotRight = legendLeft - spacing;
						}
						break;
					case SpreadsheetGear.Charts.LegendPosition.Left:
						legendLeft = margin;
						legendTop = (height - legendHeight) / 2;
						if (legendReservesSpace)
						{
							plotLeft = legendLeft + legendWidth + spacing;
						}
						break;
					case SpreadsheetGear.Charts.LegendPosition.Top:
						legendLeft = (width - legendWidth) / 2;
						legendTop = margin;
						if (titleReservesSpace)
						{
							legendTop += titleBottom;
						}
						if (legendReservesSpace)
						{
							plotTop = legendTop + legendHeight + spacing;
						}
						break;
					default:
						legendLeft = width - margin - legendWidth;
						legendTop = (height - legendHeight) / 2;
						if (legendReservesSpace)
						{
							plotRight = legendLeft - spacing;
						}
						break;
					}
				}
				else
				{
					legendLeft = (legendTop = 0);
				}
				int legendRight = legendLeft + legendWidth;
				int legendBottom = legendTop + legendHeight;
				RectF legendBounds;
				// A manual legend keeps its stored fractions and takes the measured size only when
				// auto-sized. It is written back before clamping, so the stored fractions are
				// unclamped.
				if (key.IsAutoPositioned())
				{
					legendBounds = RectF.FromLTRB(legendLeft, legendTop, legendRight, legendBottom);
				}
				else
				{
					legendBounds = this.GetShapeBounds(key);
					if (key.IsAutoSized())
					{
						legendBounds.SetWidth(legendWidth);
						legendBounds.SetHeight(legendHeight);
					}
				}
				this.SetShapeBounds(key, legendBounds);
				this.ClampFloatToPlot(ref legendBounds);
				this.GetLegendRenderer().SetPlotBounds(legendBounds);
				this.GetLegendRenderer().ApplyLayout(A_0, ChartPass.Arrange);
			}
			plotBounds = RectF.FromLTRB(plotLeft, plotTop, plotRight, plotBottom);
			// The context receives the area left after the title and legend, before any axis
			// adjustment.
			A_0.SetInnerBounds(plotBounds);
			plotShape = this.GetPlotAreaWrapper().GetShape();
			plotShape.Refresh();
			bool autoPositioned = plotShape.IsAutoPositioned();
			innerLayout = plotShape.IsInnerLayout();
			// For an auto-positioned plot area, the axes are arranged and the context adjusts
			// plotBounds through the ref argument to make room for them.
			if (autoPositioned)
			{
				A_0.BeginAxisLayout();
				this.plotRenderer.LayerRenderer().Arrange(A_0, ArrowPass.Arrange);
				A_0.AdjustInnerBounds(ref plotBounds, true);
			}
			// Inner layout also takes the computed rect; otherwise the plot area's stored
			// fractions decide its position.
			if (autoPositioned || innerLayout)
			{
				plotRect = plotBounds;
			}
			else
			{
				plotRect = this.GetShapeBounds(plotShape);
			}
			this.SetShapeBounds(plotShape, plotRect);
			this.ClampFloatToPlot(ref plotRect);
			this.plotRenderer.UpdateBounds(plotRect);
			tracker.ClearDirty(ViewOptions.Layout);
		}
		// Runs on every pass whatever the flags are, so plotRenderer must already exist.
		this.plotRenderer.Arrange(A_0);
		tracker.ClearDirty(ViewOptions.PlotContent);
		chart.EndLayout();
		this.RestoreTransform(style, false);
		metrics.Workbook().SetCalculation(savedCalculation);
	}
	internal RectF GetShapeBounds(ShapeWrapper A_0)
	{
		// Multiplies the stored fractions by the plot size. Example on 400×300: fractions 0.25,
		// 0.1, 0.5 and 0.2 give x 100, y 30, width 200, height 60.
		A_0.Refresh();
		double width = this.GetPlotWidth();
		double height = this.GetPlotHeight();
		float x = (float)((double)A_0.LeftFraction() * width);
		float y = (float)((double)A_0.TopFraction() * height);
		float shapeWidth = (float)((double)A_0.WidthFraction() * width);
		float shapeHeight = (float)((double)A_0.HeightFraction() * height);
		RectF bounds;
		return bounds = new RectF(x, y, shapeWidth, shapeHeight);
	}
	internal void SetShapeBounds(ShapeWrapper A_0, RectF A_1)
	{
		double width = this.GetPlotWidth();
		double height = this.GetPlotHeight();
		// The inverse of GetShapeBounds. It is skipped when either plot dimension is zero, which
		// avoids dividing by zero, and Commit stores the new fractions.
		if (width > 0 && height > 0)
		{
			A_0.SetLeftFraction((double)A_1.Left() / width);
			A_0.SetWidthFraction((double)A_1.Width() / width);
			A_0.SetTopFraction((double)A_1.Top() / height);
			A_0.SetHeightFraction((double)A_1.Height() / height);
			A_0.Commit();
		}
	}
	private void EnsureLegend(RefreshContext A_0)
	{
		// Keeps the legend renderer in step with the chart's HasLegend flag, reusing an existing
		// renderer.
		if (this.GetChart().HasLegend)
		{
			if (this.HasLegendRenderer())
			{
				return;
			}
			this.legendRenderer = new LegendRenderer(this);
			return;
		}
		else
		{
			if (this.HasLegendRenderer())
			{
				// The renderer is detached from the style before being dropped, so its drawn parts
				// are removed.
				this.GetLegendRenderer().Detach(A_0.Style(), DetachMode.Remove);
			}
			this.legendRenderer = null;
		}
	}
	private void EnsureTitle()
	{
		if (this.GetChart().HasTitle)
		{
			if (this.HasTitleRenderer())
			{
				return;
			}
			this.titleRenderer = new ChartRenderer.TitleRenderer(this);
			return;
		}
		else
		{
			// Unlike the legend, the title renderer is dropped without any detach step.
			this.titleRenderer = null;
		}
	}
	private void Render(RefreshContext A_0)
	{
		ShapeRenderer style = null;
		SpreadsheetGear.Charts.IChartFormat format = null;
		bool rendering = A_0.IsRendering();
		if (rendering)
		{
			style = A_0.Style();
			// The change state is captured before UpdateLayout clears the flags. When it is
			// neither a full refresh nor a change, painting stops right after layout.
			bool changed = A_0.IsFullRefresh() || this.GetChangeTracker().HasChanges();
			this.UpdateLayout(A_0);
			if (!changed)
			{
				return;
			}
			this.PrepareStyle(style);
			if (this.HasLegendRenderer())
			{
				this.GetLegendRenderer().PrepareStyle(style);
			}
			// The final transform is applied here and restored after the border is drawn at the
			// end of this method.
			this.ApplyTransform(style, true);
			style.ResetDrawing();
			format = this.GetChartArea().Format;
			ChartItem canvas = A_0.CreateFillCanvas(format, this.GetPlotBounds());
			style.FillBounds(canvas, this.GetPlotBounds());
			A_0.EndFill();
		}
		else
		{
			// Outside rendering, the chart only registers itself with the context for interaction
			// handling.
			A_0.Register(this);
		}
		// The plot content is passed to the context on both paths, like the title and legend,
		// once a plot renderer exists.
		if (this.plotRenderer != null)
		{
			this.plotRenderer.RenderText(A_0);
		}
		if (this.HasTitleRenderer())
		{
			this.GetTitleRenderer().Render(A_0);
		}
		if (this.HasLegendRenderer())
		{
			this.GetLegendRenderer().Render(A_0);
		}
		if (rendering)
		{
			// The border is drawn last, after plot text, title and legend, using the chart-area
			// format read above.
			A_0.BeginBorder();
			LineFormat pen = A_0.CreateBorderPen(format);
			style.DrawBounds(pen, this.GetPlotBounds());
			this.RestoreTransform(style, true);
		}
	}
	ItemKind IChartElement.Kind()
	{
		return ItemKind.Item3;
	}
	void IChartElement.AddOutline(IDrawTarget A_0)
	{
		// The outline uses the bounds pulled inward by GetPaddedPlotBounds rather than the full
		// plot rectangle.
		A_0.AddRegion(this.GetPaddedPlotBounds(), DrawMode.Outline);
	}
	bool IChartElement.HitTest(int A_0, int A_1)
	{
		// Hit testing uses the same rectangle check as ContainsPoint.
		return this.layout.Contains(A_0, A_1);
	}
	/// <summary>
	/// Reads the title through its owner on each call, so it follows the chart's current title
	/// object.
	/// </summary>
	internal class TitleRenderer : ChartElement
	{
		private readonly ChartRenderer owner;
		internal TitleRenderer(ChartRenderer A_0)
		{
			this.owner = A_0;
		}
		internal override ElementKind GetElementKind()
		{
			return ElementKind.ChartTitle;
		}
		internal void PaintTitle(RefreshContext A_0)
		{
			// Draws the title's text frame in the Title pass, using its orientation and the
			// context's resolution; UpdateLayout calls this before it reads the title's size.
			ShapeRenderer style = A_0.Style();
			ChartTitleView title = this.GetTitleView();
			int orientation = title.Orientation;
			int resolutionX = A_0.ResolutionX();
			int resolutionY = A_0.ResolutionY();
			SpreadsheetGear.Shapes.ITextFrame textFrame = title.GetTextFrame();
			this.DrawText(style, textFrame, orientation, resolutionX, resolutionY, TextPass.Title);
		}
		protected override SpreadsheetGear.Charts.IChartFormat GetChartFormat()
		{
			return this.GetTitle().Format;
		}
		protected override ItemKind GetItemKind()
		{
			return ItemKind.Item4;
		}
		private SpreadsheetGear.Charts.IChartTitle GetTitle()
		{
			return this.owner.GetChartTitle();
		}
		private ChartTitleView GetTitleView()
		{
			return this.owner.GetTitleWrapper();
		}
	}
}
