/*
 * Lays out and draws a chart legend, and draws series markers. LegendRenderer runs ApplyLayout in
 * three passes. ChartPass.ᜀ loads one SeriesRenderer per plotted series into SeriesCollection2 and
 * measures their labels into one shared slot size. ChartPass.ᜂ sizes the legend box from that slot
 * size and the context's space and picks a grouping mode, and ChartPass.ᜁ then places the entries
 * with ArrangeSeries. Render draws the frame and each entry in coordinates relative to the legend
 * box, with each entry's LineRenderer drawing a line sample or a filled box. MarkerCollection
 * gathers Marker values for one series and paints a path through their centres plus the marker
 * shapes.
 */
using System;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;
using ShapeWrapper = ChartElementLayout;

/// <summary>
/// Holds the legend's box and grouping mode, and forwards chart, legend and option lookups to the
/// ChartRenderer it was built with.
/// </summary>
internal class LegendRenderer : UIElement.RendererBase.ChartObjectBase, IChartElement
{
	private readonly ChartRenderer chartRenderer;

	/// <summary>
	/// One entry per plotted series; rebuilt by UpdateLegend and measured by its Layout.
	/// </summary>
	private readonly LegendRenderer.SeriesRenderer.SeriesCollection2 entries;

	/// <summary>
	/// Chosen in pass ᜂ and read in pass ᜁ to decide how ArrangeSeries places entries; pass ᜁ
	/// replaces it with GroupingMode.ᜃ when kam() is false.
	/// </summary>
	private GroupingMode groupingMode;

	/// <summary>
	/// Legend box; pass ᜂ sets its width and height, and Render, RenderAll, HitTest and the grid
	/// arrangement all read it.
	/// </summary>
	private CellBounds bounds;

	internal LegendRenderer(ChartRenderer renderer)
	{
		this.chartRenderer = renderer;
		this.entries = new LegendRenderer.SeriesRenderer.SeriesCollection2(this);
	}

	internal IChart GetChart()
	{
		return this.chartRenderer.GetChart();
	}

	internal AxisSettings GetChartArea()
	{
		return this.chartRenderer.GetChartWrapper();
	}

	internal ChartRenderer GetChartGroup()
	{
		return this.chartRenderer;
	}

	internal LegendRenderer.SeriesRenderer.SeriesCollection2 GetSeriesCollection()
	{
		return this.entries;
	}

	internal int GetPlotHeight()
	{
		return this.bounds.ᜃ();
	}

	internal ILegend GetLegend()
	{
		return this.chartRenderer.GetLegend();
	}

	internal LegendWrapper GetChartOptions()
	{
		return this.chartRenderer.GetLegendWrapper();
	}

	internal CellBounds GetPlotBounds()
	{
		return this.bounds;
	}

	internal override ElementKind GetKind()
	{
		return ElementKind.ᜇ;
	}

	internal int GetPlotWidth()
	{
		return this.bounds.ᜂ();
	}

	internal int GetOffsetX()
	{
		return this.bounds.ᜀ();
	}

	internal int GetOffsetY()
	{
		return this.bounds.ᜁ();
	}

	internal void UpdateLegend(ILegend legend)
	{
		this.entries.Load(this.GetChartArea().SeriesList);
	}

	/// <summary>
	/// Runs one pass per call, and the passes depend on each other. Pass ᜂ reads the slot sizes
	/// that pass ᜀ measured, and pass ᜁ places entries using the grouping mode and plot width that
	/// pass ᜂ set. The two calls on shapeStyle before and after the switch bracket every pass.
	/// </summary>
	internal void ApplyLayout(RefreshContext context, ChartPass pass)
	{
		ShapeRenderer shapeStyle = context.ᜆ();
		this.ᜂ(shapeStyle, false);
		switch (pass)
		{
		case ChartPass.ᜀ:
			this.UpdateLegend(this.GetLegend());
			this.entries.Layout(context);
			break;
		case ChartPass.ᜁ:
			// When kam() is false, entries are spread as a grid over the whole legend box instead
			// of using the mode chosen in pass ᜂ.
			if (!this.GetChartOptions().Layout.kam())
			{
				this.groupingMode = GroupingMode.ᜃ;
			}
			this.entries.ArrangeSeries(this.groupingMode);
			break;
		case ChartPass.ᜂ:
			// Bounds and mode are reset first, so values from an earlier pass ᜂ never survive when
			// the context has no positive width or height.
			this.bounds = CellBounds.isv;
			this.groupingMode = GroupingMode.ᜀ;
			int count = this.entries.GetCount();
			int slotWidth = this.entries.GetSlotWidth();
			int slotHeight = this.entries.GetSlotHeight();
			int width = context.jox();
			int height = context.jow();
			if (width > 0 && height > 0)
			{
				// Vertical legends take one slot-wide column and only as many rows as fit. With
				// height 100, slotHeight 20 and 7 entries, rowsFit is 5, so the box is 100 high.
				if (IsVertical(this.GetLegend()))
				{
					int rowsFit = height / slotHeight;
					int visibleCount = Math.Min(count, rowsFit);
					this.bounds.ᜂ(slotWidth);
					this.bounds.ᜃ(slotHeight * visibleCount);
					this.groupingMode = GroupingMode.ᜁ;
				}
				else
				{
					int totalLength = this.entries.GetTotalLength();
					// Overflowing row example: width 250, slotWidth 60, 7 entries and totalLength
					// 420 give 4 columns. That needs 7/4 = 1 row plus 1 for the remainder, so 2
					// rows. With height 100 and slotHeight 20, 5 rows are available, so the box is
					// 240 by 40.
					if (totalLength > width)
					{
						int columnsFit = width / slotWidth;
						int columns = Math.Min(count, columnsFit);
						int rows;
						if (columns > 0)
						{
							int rowsNeeded = count / columns;
							if (count % columns > 0)
							{
								rowsNeeded++;
							}
							int rowsAvailable = height / slotHeight;
							rows = Math.Min(rowsNeeded, rowsAvailable);
						}
						else
						{
							// A slot wider than the available width gives zero columns and zero
							// rows, so the box gets no area.
							rows = 0;
						}
						this.bounds.ᜂ(slotWidth * columns);
						this.bounds.ᜃ(slotHeight * rows);
						this.groupingMode = GroupingMode.ᜂ;
					}
					else
					{
						// Everything fits on one line: the box is the summed entry width by one
						// slot high, and the mode stays GroupingMode.ᜀ.
						this.bounds.ᜂ(totalLength);
						this.bounds.ᜃ(slotHeight);
					}
				}
			}
			break;
		}
		this.ᜁ(shapeStyle, false);
	}

	/// <summary>
	/// Draws nothing when the box has no area. Entry positions are relative to the box, so the
	/// context is shifted by the box offset for RenderAll and shifted back afterwards. When ᜋ() is
	/// true, the frame fill is drawn before the entries and its outline after them.
	/// </summary>
	internal void Render(RefreshContext context)
	{
		if (this.GetPlotWidth() > 0 && this.GetPlotHeight() > 0)
		{
			ShapeRenderer shapeStyle = null;
			IChartFormat format = null;
			bool drawFrame = context.ᜋ();
			if (drawFrame)
			{
				shapeStyle = context.ᜆ();
				format = this.GetLegend().Format;
				ChartItem canvas = context.ᜀ(format, this.bounds);
				shapeStyle.FillBounds(canvas, this.bounds);
				this.ᜂ(shapeStyle, true);
				shapeStyle.ResetDrawing();
				context.ᜤ();
			}
			context.ᜂ(this.GetOffsetX(), this.GetOffsetY());
			this.entries.RenderAll(context);
			context.ᜂ(-this.GetOffsetX(), -this.GetOffsetY());
			if (drawFrame)
			{
				context.ᜦ();
				this.ᜁ(shapeStyle, true);
				LineFormat pen = context.ᜀ(format);
				shapeStyle.DrawBounds(pen, this.bounds);
			}
		}
	}

	/// <summary>
	/// A legend at the left, right or corner lists its entries one under another.
	/// </summary>
	private static bool IsVertical(ILegend legend)
	{
		LegendPosition position = legend.Position;
		return position == LegendPosition.Left || position == LegendPosition.Right || position == LegendPosition.Corner;
	}

	/// <summary>
	/// Replaces the whole box, including the offset that Render and HitTest use.
	/// </summary>
	internal void SetPlotBounds(RectF rect)
	{
		this.bounds = CellBounds.ᜀ(rect);
	}

	ItemKind IChartElement.Kind()
	{
		return ItemKind.Item16;
	}

	void IChartElement.AddOutline(IDrawTarget target)
	{
		target.ᜀ(this.bounds, DrawMode.ᜉ);
	}

	bool IChartElement.HitTest(int x, int y)
	{
		return this.bounds.ᜀ(x, y);
	}

	/// <summary>
	/// One legend entry: a label and a symbol for one series, with a size from Layout and a
	/// position from ArrangeSeries.
	/// </summary>
	internal class SeriesRenderer
	{
		private readonly SeriesCollection2 owner;

		private readonly BodyRenderer label;

		private readonly LineRenderer symbol;

		private ChartSeriesView series;

		private SeriesKind seriesType;

		private CellBounds bounds;

		internal SeriesRenderer(SeriesCollection2 owner)
		{
			this.owner = owner;
			this.label = new BodyRenderer();
			this.symbol = new LineRenderer(this);
		}

		internal ChartSeriesView GetSeries()
		{
			return this.series;
		}

		internal SeriesKind GetSeriesType()
		{
			return this.seriesType;
		}

		internal int GetBoundsHeight()
		{
			return this.bounds.ᜃ();
		}

		internal CellBounds GetBounds()
		{
			return this.bounds;
		}

		internal int GetBoundsWidth()
		{
			return this.bounds.ᜂ();
		}

		internal int GetBoundsLeft()
		{
			return this.bounds.ᜀ();
		}

		internal int GetBoundsTop()
		{
			return this.bounds.ᜁ();
		}

		/// <summary>
		/// Caches the chart group's series kind, which later decides whether the symbol is a line
		/// sample or a filled box; Load only passes series whose chart group is not null.
		/// </summary>
		internal void SetSeries(ChartSeriesView value)
		{
			this.series = value;
			this.seriesType = this.series.GetChartGroup().GetSeriesKind();
		}

		/// <summary>
		/// Label and symbol positions are laid out from the origin, so they are moved to this
		/// entry's top-left only while drawing and moved back afterwards. This keeps them ready for
		/// the next render.
		/// </summary>
		internal void Render(RefreshContext context)
		{
			this.label.ᡫ(this.GetBoundsLeft(), this.GetBoundsTop());
			this.symbol.Offset(this.GetBoundsLeft(), this.GetBoundsTop());
			PlotMode mode = context.jpb();
			if (mode == PlotMode.ᜁ)
			{
				ShapeRenderer shapeStyle = context.ᜆ();
				this.label.bxz(shapeStyle);
				this.symbol.Draw(context);
			}
			this.label.ᡫ(-this.GetBoundsLeft(), -this.GetBoundsTop());
			this.symbol.Offset(-this.GetBoundsLeft(), -this.GetBoundsTop());
		}

		/// <summary>
		/// Moves only the top-left corner; the width and height set by Layout stay.
		/// </summary>
		internal void SetOffset(int left, int top)
		{
			this.bounds.ᜀ(left);
			this.bounds.ᜁ(top);
		}

		internal void SetBounds(CellBounds value)
		{
			this.bounds = value;
		}

		/// <summary>
		/// Draws the key symbol inside symbolBounds, which Layout fills with its marker area.
		/// </summary>
		internal class LineRenderer
		{
			private readonly SeriesRenderer owner;

			private CellBounds areaBounds;

			private CellBounds symbolBounds;

			internal LineRenderer(SeriesRenderer owner)
			{
				this.owner = owner;
			}

			internal ChartSeriesView GetSeries()
			{
				return this.owner.GetSeries();
			}

			internal void Offset(int dx, int dy)
			{
				this.areaBounds.ᜂ(dx, dy);
				this.symbolBounds.ᜂ(dx, dy);
			}

			internal void Draw(RefreshContext context)
			{
				PlotMode mode = context.jpb();
				if (mode != PlotMode.ᜁ)
				{
					return;
				}
				ShapeRenderer shapeStyle = context.ᜆ();
				ChartSeriesFormat seriesView = this.GetSeries().SeriesFormat;
				IChartFormat format = seriesView.Fill;
				SeriesKind seriesType = this.owner.GetSeriesType();
				// Line and scatter series get a 1.5-wide horizontal stroke through the symbol's
				// vertical middle; for example, a box from top 10 to bottom 19 gives middle 14.
				if (seriesType == SeriesKind.Line || seriesType == SeriesKind.Scatter)
				{
					LineFormat pen = context.ᜀ(format.Line, 1.5f, ArrowKind.Flat, LineKind.Line0);
					int left = this.symbolBounds.ᜀ();
					int right = this.symbolBounds.ᜅ();
					int middle = (this.symbolBounds.ᜁ() + this.symbolBounds.ᜇ()) / 2;
					shapeStyle.DrawArc(pen, left, middle, right, middle);
					// Markers apply only to the line and scatter kinds checked just above.
					if (seriesType == SeriesKind.Line || seriesType == SeriesKind.Scatter)
					{
						ChartSeriesFormat.MarkerFormat markerView = seriesView.Marker;
						MarkerStyle markerStyle = markerView.GetSettings().Style;
						// Style 0 means no marker. Otherwise a marker is centred on the stroke,
						// sized to the smaller of the symbol height and the context's ᜑ() value.
						if ((int)markerStyle != 0)
						{
							int center = (this.symbolBounds.ᜀ() + this.symbolBounds.ᜅ()) / 2;
							int size = Math.Min(this.symbolBounds.ᜃ(), context.ᜑ());
							Marker marker = Marker.Empty;
							marker.Set(center, middle, size, markerStyle, 0, MarkerFlags.ᜀ);
							IChartFormat markerFormat = markerView.FillLineFormat;
							ChartItem canvas = context.ᜀ(markerFormat.Fill, marker.GetBounds(), false, false, false);
							LineFormat markerPen = context.ᜀ(markerFormat.Line, 2f, ArrowKind.Flat, LineKind.Line0);
							marker.Paint(shapeStyle, canvas, markerPen);
						}
					}
				}
				else
				{
					// Other series kinds get a rectangle filled with the series fill and outlined
					// with a pen 2 wide.
					ChartItem canvas = context.ᜀ(format, this.symbolBounds);
					LineFormat pen = context.ᜀ(format.Line, 2f, ArrowKind.Flat, LineKind.Line0);
					shapeStyle.FillOutlinedRect(canvas, pen, this.symbolBounds);
				}
			}

			/// <summary>
			/// Layout passes the same two rectangles to every entry.
			/// </summary>
			internal void SetRects(CellBounds area, CellBounds symbol)
			{
				this.areaBounds = area;
				this.symbolBounds = symbol;
			}
		}

		/// <summary>
		/// Label element for one entry; Layout sets its font, text, wrap limits and position.
		/// </summary>
		internal class BodyRenderer : ChartElement
		{
			internal override ElementKind GetKind()
			{
				return (ElementKind)23;
			}

			protected override ItemKind GetItemKind()
			{
				return ItemKind.Item17;
			}
		}

		/// <summary>
		/// Builds and measures legend entries. All entries share one slot size, the widest entry
		/// and the tallest text, which the legend's sizing and arrangement rely on.
		/// </summary>
		internal class SeriesCollection2
		{
			private readonly LegendRenderer owner;

			private readonly List<SeriesRenderer> entries;

			/// <summary>
			/// Set during Layout when any line or scatter series has no marker; it switches the
			/// symbol to a fixed-width line sample.
			/// </summary>
			private bool hasOverflow;

			private int slotWidth;

			private int slotHeight;

			/// <summary>
			/// Sum of all entry widths, used by pass ᜂ to test whether the legend fits on one row.
			/// </summary>
			private int totalLength;

			internal SeriesCollection2(LegendRenderer owner)
			{
				this.owner = owner;
				this.entries = new List<SeriesRenderer>();
			}

			internal int GetCount()
			{
				return this.entries.Count;
			}

			internal int GetSlotHeight()
			{
				return this.slotHeight;
			}

			internal int GetSlotWidth()
			{
				return this.slotWidth;
			}

			internal int GetTotalLength()
			{
				return this.totalLength;
			}

			internal bool HasOverflow()
			{
				return this.hasOverflow;
			}

			internal void Load(ChartSeriesView.Collection source)
			{
				// Cleared first, so reloading never duplicates entries. Series not plotted in a
				// chart group are left out.
				this.entries.Clear();
				ChartSeriesView.Collection list = source;
				int count = list.Count;
				for (int i = 0; i < count; i++)
				{
					ChartSeriesView series = list.At(i);
					if (series.GetChartGroup() != null)
					{
						SeriesRenderer entry = new SeriesRenderer(this);
						entry.SetSeries(series);
						this.entries.Add(entry);
					}
				}
			}

			/// <summary>
			/// Measures every label with the legend font and derives one symbol size and label
			/// limits from the available space. It then wraps the labels within those limits and
			/// gives each entry bounds starting at the origin; ArrangeSeries moves them later.
			/// </summary>
			internal void Layout(RefreshContext context)
			{
				LegendWrapper legendWrapper = this.owner.GetChartOptions();
				ShapeWrapper shape = legendWrapper.Layout;
				ChartRenderer chartRenderer = this.owner.GetChartGroup();
				ShapeRenderer shapeStyle = context.ᜆ();
				TextMetrics metrics = context.ᜅ();
				this.hasOverflow = false;
				int padding = context.ᜎ();
				int doublePadding = padding * 2;
				int maxTextWidth = 0;
				int count = this.GetCount();
				for (int i = 0; i < count; i++)
				{
					SeriesRenderer entry = this.entries[i];
					ChartSeriesView series = entry.GetSeries();
					IFont font = this.owner.GetLegend().Font;
					string text = ((ISeries)series).Name;
					BodyRenderer label = entry.label;
					label.ᜀ(font, text, 0, TextPass.ᜂ | TextPass.ᜆ);
					label.ᜀ(HAlign.Left);
					int extent = (int)shapeStyle.MeasureShape(label);
					maxTextWidth = Math.Max(maxTextWidth, extent);
					SeriesKind seriesType = entry.GetSeriesType();
					if (seriesType == SeriesKind.Line || seriesType == SeriesKind.Scatter)
					{
						this.hasOverflow |= !series.SeriesFormat.Marker.HasMarker;
					}
				}
				int symbolWidth;
				if (this.hasOverflow)
				{
					// Without markers the symbol is a line sample 20 points wide. Otherwise it is
					// three quarters of the widest label, e.g. 80-pixel text gives 60.
					symbolWidth = metrics.PointsToPixelsX(20.0);
				}
				else
				{
					symbolWidth = maxTextWidth * 75 / 100;
				}
				int maxWidth;
				int maxHeight;
				if (shape.kam())
				{
					int width = context.jox();
					int height = context.jow();
					// A side legend may use 36 percent of the width and all of the height. A top
					// or bottom legend may use all of the width and half the height. Both subtract
					// the symbol width and padding on both sides.
					if (IsVertical(this.owner.GetLegend()))
					{
						maxWidth = width * 36 / 100 - symbolWidth - doublePadding;
						maxHeight = height - doublePadding;
					}
					else
					{
						maxWidth = width - symbolWidth - doublePadding;
						maxHeight = height * 50 / 100 - doublePadding;
					}
				}
				else
				{
					// With kam() false, the limits come from the layout shape's bounds after
					// ClampFloatToPlot.
					RectF shapeBounds = chartRenderer.GetShapeBounds(shape);
					chartRenderer.ClampFloatToPlot(ref shapeBounds);
					maxWidth = (int)shapeBounds.ᜂ() - symbolWidth - doublePadding;
					maxHeight = (int)shapeBounds.ᜃ() - doublePadding;
				}
				// Limits never drop below 1, so label wrapping always gets a positive box even
				// when the symbol and padding use up all the space.
				maxWidth = Math.Max(maxWidth, 1);
				maxHeight = Math.Max(maxHeight, 1);
				int maxTextHeight = 0;
				int maxLineHeight = 0;
				for (int i = 0; i < count; i++)
				{
					BodyRenderer label = this.entries[i].label;
					label.ᜀ(shapeStyle, maxWidth, maxHeight);
					int textHeight = label.crx();
					int lineCount = label.ᝇ();
					// Line height is the text height split evenly over its lines, or 0 for a label
					// with no lines.
					int lineHeight = ((lineCount > 0) ? (textHeight / lineCount) : 0);
					maxTextHeight = Math.Max(maxTextHeight, textHeight);
					maxLineHeight = Math.Max(maxLineHeight, lineHeight);
				}
				// When no label has height, the widest text width stands in for both heights, so
				// slots still get a size.
				if (maxTextHeight == 0)
				{
					maxTextHeight = maxTextWidth;
					maxLineHeight = maxTextWidth;
				}
				int left = 0;
				int top = 0;
				// Every entry gets the same height: the tallest label plus padding above and
				// below.
				int entryHeight = maxTextHeight + doublePadding;
				int bottom = top + entryHeight;
				int firstLineHeight = maxLineHeight;
				// The gap is a tenth of the widest text, e.g. 8 for 80. It indents the symbol, and
				// the label later starts at symbolRight minus the gap.
				int gap = maxTextWidth * 10 / 100;
				int symbolLeft = left + padding + gap;
				int symbolTop = top + padding;
				int symbolRight = symbolLeft + symbolWidth;
				int symbolBottom = symbolTop + firstLineHeight;
				CellBounds symbolArea = CellBounds.ᜀ(symbolLeft, symbolTop, symbolRight, symbolBottom);
				int markerLeft;
				int markerTop;
				int markerWidth;
				int markerHeight;
				if (this.hasOverflow)
				{
					// Line sample: a band 45 percent of the first line's height across the full
					// symbol width, centred vertically and moved down one pixel. A line height of
					// 20 gives a band 9 high at symbolTop + 6.
					markerHeight = firstLineHeight * 45 / 100;
					markerTop = symbolTop + (firstLineHeight - markerHeight) / 2 + 1;
					markerLeft = symbolLeft;
					markerWidth = symbolWidth;
				}
				else
				{
					// Box symbol: a square 60 percent of the symbol width, centred in the symbol
					// area and moved one pixel. A width of 60 gives a 36-pixel square at
					// symbolLeft + 13.
					markerWidth = (markerHeight = symbolWidth * 60 / 100);
					markerLeft = symbolLeft + (symbolWidth - markerWidth) / 2 + 1;
					markerTop = symbolTop + (firstLineHeight - markerHeight) / 2 + 1;
				}
				CellBounds markerArea = new CellBounds(markerLeft, markerTop, markerWidth, markerHeight);
				int textLeft = symbolRight - gap;
				this.slotWidth = 0;
				this.slotHeight = entryHeight;
				this.totalLength = 0;
				for (int j = 0; j < count; j++)
				{
					SeriesRenderer entry = this.entries[j];
					BodyRenderer label = entry.label;
					LineRenderer symbol = entry.symbol;
					int textWidth = label.csd();
					int textHeight = label.crx();
					// Entry width varies with each label; slotWidth keeps the widest and
					// totalLength the sum.
					int entryWidth = symbolWidth + textWidth + doublePadding;
					int right = left + entryWidth;
					CellBounds entryBounds = CellBounds.ᜀ(left, top, right, bottom);
					entry.SetBounds(entryBounds);
					symbol.SetRects(symbolArea, markerArea);
					int textTop = top + padding;
					// A label shorter than the first line height is centred on that line, beside
					// the symbol.
					if (textHeight < firstLineHeight)
					{
						textTop = symbolTop + (firstLineHeight - textHeight) / 2;
					}
					label.ᜉ(textLeft);
					label.ᜊ(textTop);
					this.slotWidth = Math.Max(this.slotWidth, entryWidth);
					this.totalLength += entryWidth;
				}
			}

			/// <summary>
			/// Builds a rectangle at the origin sized to the legend box, the same space the entry
			/// offsets use, and renders only the entries for which visibleArea.ᜂ returns true on
			/// their bounds.
			/// </summary>
			internal void RenderAll(RefreshContext context)
			{
				CellBounds visibleArea = CellBounds.isv;
				visibleArea.ᜂ(this.owner.GetPlotWidth());
				visibleArea.ᜃ(this.owner.GetPlotHeight());
				int count = this.GetCount();
				for (int i = 0; i < count; i++)
				{
					SeriesRenderer entry = this.entries[i];
					if (visibleArea.ᜂ(entry.GetBounds()))
					{
						entry.Render(context);
					}
				}
			}

			internal void ArrangeSeries(GroupingMode mode)
			{
				int count = this.GetCount();
				// An empty list returns at once, which also keeps the grid case from dividing by a
				// zero column count.
				if (count == 0)
				{
					return;
				}
				int originX = 0;
				int originY = 0;
				int x = originX;
				int y = originY;
				switch (mode)
				{
				// Single row: each entry starts where the previous one ended.
				case GroupingMode.ᜀ:
					for (int i = 0; i < count; i++)
					{
						SeriesRenderer entry = this.entries[i];
						entry.SetOffset(x, y);
						x += entry.GetBoundsWidth();
					}
					break;
				// Single column, stacked by entry height.
				case GroupingMode.ᜁ:
					for (int j = 0; j < count; j++)
					{
						SeriesRenderer entry2 = this.entries[j];
						entry2.SetOffset(x, y);
						y += entry2.GetBoundsHeight();
					}
					break;
				// Fixed slots that wrap to a new row when x reaches the legend width; with width
				// 240 and slotWidth 60, the fifth entry starts row two.
				case GroupingMode.ᜂ:
				{
					int limit = originX + this.owner.GetPlotWidth();
					for (int k = 0; k < count; k++)
					{
						this.entries[k].SetOffset(x, y);
						x += this.slotWidth;
						if (x >= limit)
						{
							x = originX;
							y += this.slotHeight;
						}
					}
					break;
				}
				// Grid over the whole box. Width 240, height 100, slotWidth 60, slotHeight 20 and
				// 7 entries give 4 columns, 2 rows, 60-by-50 cells and a vertical inset of 15.
				// Tops are clamped between 0 and height minus slotHeight.
				case GroupingMode.ᜃ:
				{
					int width = this.owner.GetPlotWidth();
					int height = this.owner.GetPlotHeight();
					int columns = width / this.slotWidth;
					// At least one column even when the slot is wider than the box, and never more
					// columns than entries.
					columns = Math.Max(columns, 1);
					columns = Math.Min(count, columns);
					int rows = count / columns;
					if (count % columns > 0)
					{
						rows++;
					}
					int cellWidth = width / columns;
					int cellHeight = height / rows;
					int insetX = (cellWidth - this.slotWidth) / 2;
					int insetY = (cellHeight - this.slotHeight) / 2;
					int minTop = 0;
					int maxTop = height - this.slotHeight;
					int column = 0;
					for (int l = 0; l < count; l++)
					{
						SeriesRenderer entry3 = this.entries[l];
						int entryLeft = x + insetX;
						int entryTop = y + insetY;
						entryTop = Math.Min(entryTop, maxTop);
						entryTop = Math.Max(entryTop, minTop);
						entry3.SetOffset(entryLeft, entryTop);
						x += cellWidth;
						if (++column == columns)
						{
							x = originX;
							y += cellHeight;
							column = 0;
						}
					}
					break;
				}
				}
			}
		}
	}
}

/// <summary>
/// Value type for one plotted marker: its centre, size, style, the point index it belongs to, and
/// flag bits. Style 0 means no shape.
/// </summary>
internal struct Marker
{
	private int x;

	private int y;

	private int size;

	private int index;

	private MarkerStyle style;

	private MarkerFlags flags;

	/// <summary>
	/// Default value; callers copy it into a local and fill it with Set, which overwrites every
	/// field.
	/// </summary>
	internal static readonly Marker Empty;

	internal int GetX()
	{
		return this.x;
	}

	internal int GetY()
	{
		return this.y;
	}

	/// <summary>
	/// Square box of side size around the centre; with size 9, half is 4 and the box starts 4 left
	/// of and 4 above the centre.
	/// </summary>
	internal CellBounds GetBounds()
	{
		int half = this.size / 2;
		return new CellBounds(this.x - half, this.y - half, this.size, this.size);
	}

	internal bool HasSize()
	{
		return this.size > 0;
	}

	internal bool HasStyle()
	{
		return (int)this.style != 0;
	}

	internal bool IsFilled()
	{
		return (this.flags & MarkerFlags.ᜂ) != 0;
	}

	internal bool IsVisible()
	{
		return (this.flags & MarkerFlags.ᜁ) != 0;
	}

	internal void SetVisible(bool value)
	{
		if (value)
		{
			this.flags |= MarkerFlags.ᜁ;
			return;
		}
		this.flags &= ~MarkerFlags.ᜁ;
	}

	/// <summary>
	/// Counts as drawn only with a positive size and a style other than 0.
	/// </summary>
	internal bool IsDrawn()
	{
		return this.HasSize() && this.HasStyle();
	}

	internal IntPoint GetCenter()
	{
		return new IntPoint(this.GetX(), this.GetY());
	}

	internal int GetIndex()
	{
		return this.index;
	}

	/// <summary>
	/// Draws the current style's shape around the centre, filled from canvas and outlined with pen.
	/// Styles without a case draw nothing. Square breaks out of the switch to the rounded-rectangle
	/// call at the end.
	/// </summary>
	internal void Paint(ShapeRenderer shapeStyle, ChartItem canvas, LineFormat pen)
	{
		int half = this.size / 2;
		MarkerStyle markerStyle = this.style;
		switch (markerStyle)
		{
		case MarkerStyle.Circle:
		{
			int left = this.x - half;
			int top = this.y - half;
			shapeStyle.FillRoundedRect(canvas, pen, left, top, this.size, this.size);
			return;
		}
		case MarkerStyle.Diamond:
		{
			int left = this.x - half;
			int top = this.y - half;
			int right = this.x + half;
			int bottom = this.y + half;
			IntPoint[] points = new IntPoint[4];
			points[0].ᜀ(left);
			points[0].ᜁ(this.y);
			points[1].ᜀ(this.x);
			points[1].ᜁ(top);
			points[2].ᜀ(right);
			points[2].ᜁ(this.y);
			points[3].ᜀ(this.x);
			points[3].ᜁ(bottom);
			shapeStyle.FillOutlinedPolygon(canvas, pen, points);
			return;
		}
		case MarkerStyle.Triangle:
		{
			// Half is made odd, so size 8 draws from half 5 rather than 4.
			half |= 1;
			int left = this.x - half;
			int top = this.y - half;
			int right = this.x + half;
			int bottom = this.y + half;
			IntPoint[] points = new IntPoint[3];
			points[0].ᜀ(left);
			points[0].ᜁ(bottom);
			points[1].ᜀ(this.x);
			points[1].ᜁ(top);
			points[2].ᜀ(right);
			points[2].ᜁ(bottom);
			shapeStyle.FillOutlinedPolygon(canvas, pen, points);
			return;
		}
		case MarkerStyle.X:
		case MarkerStyle.Star:
		case MarkerStyle.Plus:
		{
			int left = this.x - half;
			int top = this.y - half;
			int right = this.x + half;
			int bottom = this.y + half;
			// The fill is skipped for a null canvas, and the strokes are skipped for a null pen.
			if (canvas != null)
			{
				CellBounds area = CellBounds.ᜀ(left, top, right, bottom);
				area.ᜁ(2, 2);
				shapeStyle.FillBounds(canvas, area);
			}
			if (pen == null)
			{
				return;
			}
			bool isX = this.style == MarkerStyle.X;
			bool isPlus = this.style == MarkerStyle.Plus;
			bool isStar = this.style == MarkerStyle.Star;
			// X draws both diagonals, Plus draws the vertical and horizontal lines through the
			// centre, and Star draws all four.
			if (isX || isStar)
			{
				shapeStyle.DrawArc(pen, left, top, right, bottom);
				shapeStyle.DrawArc(pen, left, bottom, right, top);
			}
			if (!isPlus && !isStar)
			{
				return;
			}
			shapeStyle.DrawArc(pen, this.x, top, this.x, bottom);
			shapeStyle.DrawArc(pen, left, this.y, right, this.y);
			return;
		}
		case MarkerStyle.Dash:
		{
			// Dash is one pixel wider than size and a quarter as tall, at least 2; size 8 gives 9
			// by 2, centred on the point.
			int width = this.size + 1;
			int height = Math.Max(2, this.size / 4);
			int left = this.x - width / 2;
			int top = this.y - height / 2;
			shapeStyle.FillOutlinedRoundRect(canvas, pen, left, top, width, height);
			return;
		}
		case MarkerStyle.Dot:
		{
			// Dot is half the size wide, starting at the centre x, and a fifth as tall, at least
			// 2; size 9 gives 5 by 2.
			int width = (this.size + 1) / 2;
			int height = Math.Max(2, this.size / 5);
			int left = this.x;
			int top = this.y - height / 2;
			shapeStyle.FillOutlinedRoundRect(canvas, pen, left, top, width, height);
			return;
		}
		case MarkerStyle.Square:
			break;
		default:
			return;
		}
		int squareLeft = this.x - half;
		int squareTop = this.y - half;
		shapeStyle.FillOutlinedRoundRect(canvas, pen, squareLeft, squareTop, this.size, this.size);
	}

	internal void Set(int x, int y, int size, MarkerStyle style, int index, MarkerFlags flags)
	{
		this.x = x;
		this.y = y;
		this.size = size;
		this.style = style;
		this.index = index;
		this.flags = flags;
	}

	/// <summary>
	/// Markers for one series in the order they are added, plus flag bits summing them up that
	/// Paint uses to choose between drawing a connecting path and drawing marker shapes.
	/// </summary>
	internal class MarkerCollection
	{
		private readonly SeriesRenderer.ChartTypeRenderer owner;

		private readonly List<Marker> markers;

		private MarkerCollectionFlags flags;

		internal MarkerCollection(SeriesRenderer.ChartTypeRenderer owner)
		{
			this.owner = owner;
			this.markers = new List<Marker>();
		}

		internal Marker this[int index]
		{
			get
			{
				return this.markers[index];
			}
		}

		internal int GetCount()
		{
			return this.markers.Count;
		}

		internal bool IsOutlined()
		{
			return (this.flags & MarkerCollectionFlags.ᜁ) != 0;
		}

		internal bool IsFilledSpan()
		{
			return (this.flags & MarkerCollectionFlags.ᜃ) != 0;
		}

		internal bool HasPlainFill()
		{
			return (this.flags & MarkerCollectionFlags.ᜄ) != 0;
		}

		internal bool HasBorder()
		{
			return (this.flags & MarkerCollectionFlags.ᜂ) != 0;
		}

		/// <summary>
		/// The first marker added to an empty collection always has its visible flag cleared. A
		/// visible marker sets ᜃ and a drawn one sets ᜄ; Clear leaves these bits, and only Reset
		/// rebuilds them.
		/// </summary>
		internal void Add(int x, int y, int size, MarkerStyle style, int index, MarkerFlags markerFlags)
		{
			Marker marker = Marker.Empty;
			marker.Set(x, y, size, style, index, markerFlags);
			if (this.GetCount() == 0)
			{
				marker.SetVisible(false);
			}
			if (marker.IsVisible())
			{
				this.flags |= MarkerCollectionFlags.ᜃ;
			}
			if (marker.IsDrawn())
			{
				this.flags |= MarkerCollectionFlags.ᜄ;
			}
			this.markers.Add(marker);
		}

		internal void Clear()
		{
			this.markers.Clear();
		}

		/// <summary>
		/// On layer ᜃ with at least two markers and the ᜃ bit set, draws a path through the marker
		/// centres, then draws marker shapes when the ᜄ bit is set. Per-point formats replace the
		/// series format wherever GetPointFormat or GetMarker returns one.
		/// </summary>
		internal void Paint(RefreshContext context)
		{
			bool isLineLayer = context.ᜡ() == LayerKind2.ᜃ;
			ShapeRenderer shapeStyle = context.ᜆ();
			int count = this.GetCount();
			ChartSeriesView.PointCollection seriesView = this.owner.SeriesOptions;
			ChartSeriesFormat seriesFormat = this.owner.SeriesDefinition.SeriesFormat;
			IChartFormat format = seriesFormat.Fill;
			ILineFormat line = format.Line;
			LineFormat linePen = context.ᜀ(line, 1584f, ArrowKind.Round, LineKind.Line2);
			if (this.IsFilledSpan() && isLineLayer && count > 1)
			{
				List<IntPoint> points = context.ᜁ(0, count);
				ᢰ.arh path = context.ᜪ();
				float offset = (this.HasBorder() ? 0.5f : 0f);
				// Each visible marker applies its point's pen, or the series pen, to the path. A
				// marker with the visible flag cleared hands the collected points to the path and
				// starts a new run. Every marker's centre joins the current run.
				for (int i = 0; i < count; i++)
				{
					Marker marker = this.markers[i];
					if (marker.IsVisible())
					{
						LineFormat pen;
						IChartFormat pointFormat = seriesView.GetPointFormat(marker.GetIndex());
						if (pointFormat != null)
						{
							ILineFormat pointLine = pointFormat.Line;
							pen = context.ᜀ(pointLine, 1584f, ArrowKind.Round, LineKind.Line2);
						}
						else
						{
							pen = linePen;
						}
						path.ᜀ(pen, offset);
					}
					else
					{
						path.ᜀ(points);
						points.Clear();
					}
					points.Add(marker.GetCenter());
				}
				path.ᜀ(points);
				path.ᜀ(shapeStyle);
			}
			if (this.HasPlainFill() && count > 0)
			{
				// Outlined collections draw markers only on layer ᜃ, using each point's fill and
				// line or else the series fill and line.
				if (this.IsOutlined())
				{
					if (!isLineLayer)
					{
						return;
					}
					IFillFormat fill = format.Fill;
					for (int j = 0; j < count; j++)
					{
						Marker marker = this.markers[j];
						if (marker.IsDrawn())
						{
							IChartFormat pointFormat = seriesView.GetPointFormat(marker.GetIndex());
							IFillFormat fillFormat;
							ILineFormat lineFormat;
							if (pointFormat != null)
							{
								fillFormat = pointFormat.Fill;
								lineFormat = pointFormat.Line;
							}
							else
							{
								fillFormat = fill;
								lineFormat = line;
							}
							ChartItem canvas = context.ᜀ(fillFormat, marker.GetBounds(), false, false, marker.IsFilled());
							LineFormat pen = context.ᜀ(lineFormat);
							marker.Paint(shapeStyle, canvas, pen);
						}
					}
					return;
				}
				if (isLineLayer ? linePen == null : linePen != null)
				{
					return;
				}
				context.ᜥ();
				// Here markers take the marker format of their point from GetMarker, or the series
				// marker's fill and line when it returns null.
				IChartFormat defaultView = seriesFormat.Marker.FillLineFormat;
				IFillFormat defaultFill = defaultView.Fill;
				ILineFormat defaultLine = defaultView.Line;
				for (int k = 0; k < count; k++)
				{
					Marker marker = this.markers[k];
					if (marker.IsDrawn())
					{
						IFillFormat fillFormat;
						ILineFormat lineFormat;
						ChartSeriesFormat.MarkerFormat pointView = seriesView.GetMarker(marker.GetIndex(), false, true, true);
						if (pointView != null)
						{
							IChartFormat view = pointView.FillLineFormat;
							fillFormat = view.Fill;
							lineFormat = view.Line;
						}
						else
						{
							fillFormat = defaultFill;
							lineFormat = defaultLine;
						}
						ChartItem canvas = context.ᜀ(fillFormat, marker.GetBounds(), false, false, marker.IsFilled());
						LineFormat pen = context.ᜀ(lineFormat);
						marker.Paint(shapeStyle, canvas, pen);
					}
				}
				context.ᜀ(0, 0);
			}
		}

		/// <summary>
		/// Empties the list, sets its capacity and rebuilds the flags from ᜀ plus the outlined and
		/// bordered bits, dropping the ᜃ and ᜄ bits set by earlier Add calls. Clearing comes first
		/// because a List's capacity can't be set below its current count.
		/// </summary>
		internal void Reset(int capacity, bool outlined, bool bordered)
		{
			this.Clear();
			this.markers.Capacity = capacity;
			this.flags = MarkerCollectionFlags.ᜀ;
			if (outlined)
			{
				this.flags |= MarkerCollectionFlags.ᜁ;
			}
			if (bordered)
			{
				this.flags |= MarkerCollectionFlags.ᜂ;
			}
		}
	}
}
