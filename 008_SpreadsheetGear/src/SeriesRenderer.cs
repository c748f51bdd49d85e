/*
 * Turns each series of a chart group into pixel geometry, positioned data labels, error-bar
 * segments and trend lines, then draws them stage by stage. SeriesCollection asks the group for
 * one renderer per series model and loads each renderer's error bars and trend lines. RenderAll
 * then calls Prepare on every renderer, which fills its drawer, labels and segments and computes
 * trend lines. Each later RenderPhase sets the context stage, and every renderer draws only the
 * parts tied to that stage, so Prepare must run first. Stock, radar and 3-D renderers only refresh
 * the shapes of visible data labels.
 */
using System;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;
using DataLabelsView = ChartSeriesView.DataLabelsView;
using DataModel = ChartModel.DataModel;
using ErrorBarModel = ChartModel.SeriesModel.ErrorBarModel;
using ErrorBarModelList = ChartModel.SeriesModel.ErrorBarModel.ErrorBarModelList;
using PlotValueList = PlotValue.PlotValueList;
using PointCollection = ChartSeriesView.PointCollection;
using PointView = ChartSeriesView.PointView;
using SeriesModel = ChartModel.SeriesModel;
using SeriesModelList = ChartModel.SeriesModel.SeriesModelList;
using TrendLineModel = ChartModel.SeriesModel.TrendLineModel;
using TrendLineModelList = ChartModel.SeriesModel.TrendLineModel.TrendLineModelList;
using ChartGroupRenderer = SeriesRenderer2;
using DataLabelCollection = SeriesRenderer.DataLabel.DataLabelCollection;
using ErrorBarCollection = SeriesRenderer.ErrorBar.ErrorBarCollection;
using LabelText = ChartText;
using MarkerFormat = ChartSeriesFormat.MarkerFormat;
using ShapeWrapper = ChartElementLayout;
using TrendLineCollection = SeriesRenderer.TrendLine.TrendLineCollection;

/// <summary>
/// Abstract base class for the objects that render one chart series.
/// </summary>
internal abstract class SeriesRenderer
{
	/// <summary>
	/// The owning collection; chart settings, group, data model, style and series count are all
	/// read through it.
	/// </summary>
	private readonly SeriesCollection _seriesCollection;
	/// <summary>
	/// Created once per renderer and refilled on each RenderSeries, because Reserve clears earlier
	/// labels.
	/// </summary>
	private readonly DataLabelCollection _dataLabels;
	/// <summary>
	/// Stays null unless the series model reports error bars; HasErrorBars tests exactly this.
	/// </summary>
	private ErrorBarCollection _errorBars;
	/// <summary>
	/// Stays null unless the series model reports trend lines; HasTrendLines tests exactly this.
	/// </summary>
	private TrendLineCollection _trendLines;
	/// <summary>
	/// Assigned by Load; DataPoints, SeriesDefinition and SeriesLayout all dereference it, so they
	/// can't be used before Load.
	/// </summary>
	private SeriesModel _seriesData;

	/// <summary>
	/// Builds this series' geometry and labels into per-renderer state; called from Prepare before
	/// any stage is drawn.
	/// </summary>
	internal abstract void RenderSeries(RefreshContext context);

	/// <summary>
	/// Draws what RenderSeries built; RenderForStage calls it for both the Series and SeriesShadow
	/// stages.
	/// </summary>
	internal abstract void RenderAnnotations(RefreshContext context);

	internal SeriesRenderer(SeriesCollection seriesCollection)
	{
		_seriesCollection = seriesCollection;
		_dataLabels = new DataLabelCollection(this);
	}

	internal Series2 Chart
	{
		get { return _seriesCollection.Chart; }
	}

	internal ChartGroupRenderer ChartGroup
	{
		get { return _seriesCollection.ChartGroup; }
	}

	internal ChartRenderer PlotArea
	{
		// Reached through the chart style's Host, and DataLabelCollection and TrendLineCollection
		// use it as their renderer context.
		get { return this.ChartStyle.Host(); }
	}

	internal DataModel ChartData
	{
		get { return _seriesCollection.ChartData; }
	}

	internal ChartSeriesView SeriesLayout
	{
		get { return this.SeriesDefinition; }
	}

	internal DataLabelCollection DataLabels
	{
		get { return _dataLabels; }
	}

	internal bool BlanksNotPlotted
	{
		// Both blank flags are false for any other DisplayBlanksAs value.
		get { return this.Chart.DisplayBlanksAs == DisplayBlanksAs.NotPlotted; }
	}

	internal bool BlanksAsZero
	{
		get { return this.Chart.DisplayBlanksAs == DisplayBlanksAs.Zero; }
	}

	internal ErrorBarCollection ErrorBars
	{
		get { return _errorBars; }
	}

	internal ChartElement2 ChartStyle
	{
		get { return _seriesCollection.ChartStyle; }
	}

	internal PlotValueList DataPoints
	{
		get { return this.SeriesData.Values; }
	}

	internal PointCollection SeriesOptions
	{
		// The view's ISeries.Points is cast to the concrete PointCollection so renderers can look
		// up markers, labels and formats by point index.
		get { return (PointCollection)((ISeries)this.SeriesLayout).Points; }
	}

	internal int SeriesCount
	{
		get { return _seriesCollection.SeriesCount; }
	}

	internal ChartSeriesView SeriesDefinition
	{
		get { return this.SeriesData.View; }
	}

	internal SeriesModel SeriesData
	{
		get { return _seriesData; }
	}

	internal TrendLineCollection TrendLines
	{
		get { return _trendLines; }
	}

	internal bool HasErrorBars
	{
		get { return _errorBars != null; }
	}

	internal bool HasTrendLines
	{
		get { return _trendLines != null; }
	}

	/// <summary>
	/// Maps a category value to the x actually used for this series; the base returns it unchanged,
	/// and TrendLine calls it only when its model adjusts the category.
	/// </summary>
	internal virtual double AdjustValue(double value)
	{
		return value;
	}

	/// <summary>
	/// Called once from SeriesCollection.LoadSeries before any rendering; each child collection is
	/// built and loaded only when the model has that feature, which keeps HasErrorBars and
	/// HasTrendLines false otherwise.
	/// </summary>
	private void Load(SeriesModel seriesData)
	{
		_seriesData = seriesData;
		if (seriesData.HasErrorBars)
		{
			_errorBars = new ErrorBarCollection(this);
			_errorBars.Load();
		}
		if (seriesData.HasTrendLines)
		{
			_trendLines = new TrendLineCollection(this);
			_trendLines.Load();
		}
	}

	private void Prepare(RefreshContext context)
	{
		// Series geometry is built first; trend lines are computed afterwards and also take point
		// buffer 0 from the context.
		this.RenderSeries(context);
		if (this.HasTrendLines)
			_trendLines.ComputeAll(context);
	}

	/// <summary>
	/// Callers check HasErrorBars first, since _errorBars is null when the series has none.
	/// </summary>
	private void ComputeErrorBars(RefreshContext context, int index, int x, int y)
	{
		_errorBars.Compute(context, index, x, y);
	}

	private void RenderForStage(RefreshContext context)
	{
		// Both error-bar stages go to the same collection; each bar draws only when the stage
		// matches its own.
		switch (context.Stage)
		{
			case RenderStage.DataLabels:
				this.DataLabels.Render(context);
				break;
			case RenderStage.ErrorBarsBehind:
			case RenderStage.ErrorBarsInFront:
				if (this.HasErrorBars)
					_errorBars.Render(context);
				break;
			// Series and SeriesShadow share RenderAnnotations; the 2-D drawers return early for
			// the shadow stage.
			case RenderStage.Series:
			case RenderStage.SeriesShadow:
				this.RenderAnnotations(context);
				break;
			case RenderStage.TrendLines:
				if (this.HasTrendLines)
					_trendLines.RenderLines(context);
				break;
			case RenderStage.TrendLineLabels:
				if (this.HasTrendLines)
					_trendLines.RenderLabels(context);
				break;
		}
	}

	/// <summary>
	/// Used by renderers that draw no geometry here: it only refreshes the shape of each visible
	/// data label, and null point entries are skipped.
	/// </summary>
	private void RefreshDataLabels()
	{
		List<PointView> points = this.SeriesOptions.GetPoints();
		int count = points.Count;
		for (int index = 0; index < count; index++)
		{
			if (points[index] != null)
			{
				DataLabelsView dataLabels = points[index].DataLabels;
				if (dataLabels != null && dataLabels.IsVisible)
					dataLabels.Shape.Refresh();
			}
		}
	}

	/// <summary>
	/// Shared base for the 2-D renderers that compute pixel geometry from the axis scales.
	/// </summary>
	internal abstract class ChartTypeRenderer : SeriesRenderer
	{
		internal ChartTypeRenderer(SeriesCollection seriesCollection) : base(seriesCollection)
		{
		}

		internal class AreaRenderer : ChartTypeRenderer
		{
			private AreaGeometry.Drawer _areaDrawer;

			internal AreaRenderer(SeriesCollection seriesCollection) : base(seriesCollection)
			{
				_areaDrawer = new AreaGeometry.Drawer(this);
			}

			internal AreaGeometry.Drawer AreaDrawer
			{
				get { return _areaDrawer; }
			}

			/// <summary>
			/// Walks the points and builds the upper edge from the values and the lower edge from
			/// the base, closing a polygon at every point that is skipped.
			/// </summary>
			internal override void RenderSeries(RefreshContext context)
			{
				Series2 chart = this.Chart;
				AxisScale categoryAxis = context.GetAxis(AxisType.Category);
				AxisScale valueAxis = context.GetAxis(AxisType.Value);
				PlotValueList values = this.DataPoints;
				bool blanksAsZero = this.BlanksAsZero;
				bool stacked = chart.IsStacked;
				bool hasErrorBars = this.HasErrorBars;
				// Only on a date axis is a point checked against the visible range; on other axes
				// every number is used.
				bool checkRange = categoryAxis.IsDateAxis;
				// The value axis cross value is the default lower edge when a point has no Y2.
				double baseValue = valueAxis.GetCrossValue(stacked);
				int count = values.Count;
				// Clamps the point count to what the category axis allows, so later points are
				// ignored.
				count = categoryAxis.ClampCount(count);
				// Two shared buffers from the context, slot 0 for the value edge and slot 1 for
				// the base edge.
				List<IntPoint> upperPoints = context.GetPointBuffer(0, count);
				List<IntPoint> lowerPoints = context.GetPointBuffer(1, count);
				// Reset(1) only sizes the drawer; it grows by one polygon per AddPolygon call.
				_areaDrawer.Reset(1);
				_dataLabels.Reserve(count);
				if (hasErrorBars)
					_errorBars.Reset(count);
				// The sentinels make the first accepted point always differ from the "last" one.
				int lastX = int.MinValue;
				int lastY = int.MinValue;
				int lastBaseY = int.MinValue;
				for (int index = 0; index < count; index++)
				{
					PlotValue value = values[index];
					// A point is used when it is inside the range (or the axis isn't a date axis)
					// and it is a number or blanks count as zero.
					if ((!checkRange || value.RangeState == ValueRange.Inside) && (value.IsNumber || blanksAsZero))
					{
						double xValue = value.X;
						double yValue = value.Y;
						// When the value carries Y2 it becomes the lower edge of the area for this
						// point.
						double baseY = value.HasY2 ? value.Y2 : baseValue;
						int x = categoryAxis.ToPixel(xValue);
						int y = valueAxis.ToPixel(yValue);
						int yBase = valueAxis.ToPixel(baseY);
						// Consecutive points that land on the same three pixels are dropped,
						// together with their error bars and labels.
						if (lastX != x || lastY != y || lastBaseY != yBase)
						{
							upperPoints.Add(new IntPoint(x, y));
							lowerPoints.Add(new IntPoint(x, yBase));
							lastX = x;
							lastY = y;
							lastBaseY = yBase;
							if (hasErrorBars)
								this.ComputeErrorBars(context, index, x, y);
							// Labels are made only for numbers and blanks, not for other values
							// accepted by the blanks-as-zero rule.
							if (value.IsNumber || value.IsBlank)
							{
								DataLabel label = _dataLabels.CreateLabel(context, value);
								if (label != null)
								{
									int labelWidth = label.Width;
									int labelHeight = label.Height;
									// The label is centred horizontally on x and vertically midway
									// between the value edge and the base edge; e.g. y 100 and
									// base 200 give centre 150.
									int centerY = (y + yBase) / 2;
									label.SetPosition(x - labelWidth / 2, centerY - labelHeight / 2);
								}
							}
						}
					}
					else
					{
						// A skipped point ends the current run: the run becomes its own polygon
						// and the buffers start empty.
						_areaDrawer.AddPolygon(upperPoints, lowerPoints);
						upperPoints.Clear();
						lowerPoints.Clear();
					}
				}
				// Flushes the last run, which the loop never closes itself.
				_areaDrawer.AddPolygon(upperPoints, lowerPoints);
			}

			internal override void RenderAnnotations(RefreshContext context)
			{
				// Nothing is drawn for the shadow stage or for any pass other than the main one.
				if (context.Stage == RenderStage.SeriesShadow)
					return;
				if (context.Pass != DrawPass.Main)
					return;
				_areaDrawer.Render(context);
			}
		}

		internal class ColumnRenderer : ChartTypeRenderer
		{
			private readonly BarGeometry.Drawer _columnDrawer;
			/// <summary>
			/// These layout fields are set by RenderSeries and read by GetBarExtent and
			/// AdjustValue, so AdjustValue reflects the last render; before it _seriesCount is 0
			/// and the value passes through.
			/// </summary>
			private int _seriesCount;
			private int _seriesIndex;
			private double _gapWidth;
			private double _overlap;
			private double _barWidth;
			private double _edgeGap;
			private double _overlapWidth;

			internal ColumnRenderer(SeriesCollection seriesCollection) : base(seriesCollection)
			{
				_columnDrawer = new BarGeometry.Drawer(this);
			}

			internal BarGeometry.Drawer ColumnDrawer
			{
				get { return _columnDrawer; }
			}

			/// <summary>
			/// For several series the trend line x moves to the middle of this series' bar; a
			/// single series is already centred on its category, so it is left as is.
			/// </summary>
			internal override double AdjustValue(double value)
			{
				if (_seriesCount > 1)
				{
					double start, end;
					this.GetBarExtent(value, out start, out end);
					value = (start + end) / 2d;
				}
				return value;
			}

			internal override void RenderSeries(RefreshContext context)
			{
				Series2 chart = this.Chart;
				AxisScale categoryAxis = context.GetAxis(AxisType.Category);
				AxisScale valueAxis = context.GetAxis(AxisType.Value);
				PlotValueList values = this.DataPoints;
				bool blanksAsZero = this.BlanksAsZero;
				bool stacked = chart.IsStacked;
				bool horizontal = chart.IsHorizontal;
				bool categoryReversed = categoryAxis.IsReversed;
				bool valueReversed = valueAxis.IsReversed;
				bool hasErrorBars = this.HasErrorBars;
				double baseValue = valueAxis.GetCrossValue(stacked);
				_seriesCount = this.SeriesCount;
				_seriesIndex = this.SeriesData.Index;
				// Gap width and overlap are percentages of a bar width; the overlap sign is
				// flipped so that positive _overlap adds space between bars.
				_gapWidth = chart.GapWidth / 100d;
				_overlap = -this.Chart.Overlap / 100d;
				// Worked example: two series, gap 150, overlap 0 give total 3.5, bar width 1/3.5 ≈
				// 0.2857 and edge gap 0.2143 of the category width.
				double totalWidth = _seriesCount + _gapWidth + _overlap * (_seriesCount - 1);
				_barWidth = 1d / totalWidth;
				_edgeGap = _gapWidth * _barWidth / 2d;
				// _overlapWidth is negative when bars overlap, pulling each series' offset back by
				// that amount.
				_overlapWidth = _overlap * _barWidth;
				int count = values.Count;
				count = categoryAxis.ClampCount(count);
				_columnDrawer.Reset(count);
				_dataLabels.Reserve(count);
				if (hasErrorBars)
					_errorBars.Reset(count);
				int spacing = context.LabelSpacing;
				for (int index = 0; index < count; index++)
				{
					PlotValue value = values[index];
					if (value.IsNumber || value.IsBlank && blanksAsZero)
					{
						double xValue = value.X;
						double yValue = value.Y;
						double baseY = value.HasY2 ? value.Y2 : baseValue;
						double start, end;
						this.GetBarExtent(xValue, out start, out end);
						int categoryStart = categoryAxis.ToPixel(start);
						int categoryEnd = categoryAxis.ToPixel(end);
						int valuePixel = valueAxis.ToPixel(yValue);
						int basePixel = valueAxis.ToPixel(baseY);
						// A bar whose category extent rounds to one pixel is widened to one pixel
						// so it still shows.
						if (categoryStart == categoryEnd)
							categoryEnd++;
						int x1, x2, y1, y2;
						// Horizontal bars swap roles: the value runs along x and the category
						// along y.
						if (horizontal)
						{
							x1 = valuePixel;
							x2 = basePixel;
							y1 = categoryStart;
							y2 = categoryEnd;
						}
						else
						{
							x1 = categoryStart;
							x2 = categoryEnd;
							y1 = valuePixel;
							y2 = basePixel;
						}
						// The corners are normalised so width and height are non-negative
						// whichever side of the base the value lies.
						int left = Math.Min(x1, x2);
						int top = Math.Min(y1, y2);
						int width = ArrayCopy.Abs(x2 - x1);
						int height = ArrayCopy.Abs(y2 - y1);
						_columnDrawer.AddBar(left, top, width, height, index);
						if (hasErrorBars)
							this.ComputeErrorBars(context, index, (categoryStart + categoryEnd) / 2, valuePixel);
						DataLabel label = _dataLabels.CreateLabel(context, value);
						if (label != null)
						{
							DataLabelPosition position = label.Position;
							int labelWidth = label.Width;
							int labelHeight = label.Height;
							int centerX = left + width / 2;
							int centerY = top + height / 2;
							int labelX = centerX - labelWidth / 2;
							int labelY = centerY - labelHeight / 2;
							// Worked example, vertical bar with value above base (valuePixel <
							// basePixel): InsideBase puts the label above the base inside the bar,
							// InsideEnd just below the top, and OutsideEnd above the top, each
							// spacing pixels from the edge.
							if (position != DataLabelPosition.Center)
							{
								int edge;
								bool after;
								switch (position)
								{
									case DataLabelPosition.InsideBase:
										edge = basePixel;
										// Horizontal bars use inclusive comparisons so a
										// zero-length bar still picks a side.
										after = horizontal ? valuePixel >= basePixel : valuePixel > basePixel;
										break;
									case DataLabelPosition.InsideEnd:
										edge = valuePixel;
										after = horizontal ? valuePixel <= basePixel : valuePixel < basePixel;
										break;
									case DataLabelPosition.OutsideEnd:
										edge = valuePixel;
										after = horizontal ? valuePixel >= basePixel : valuePixel > basePixel;
										break;
									default:
										// Any other non-centre position uses edge 0 and places the
										// label before it.
										edge = 0;
										after = false;
										break;
								}
								if (horizontal)
									labelX = after ? edge + spacing : edge - spacing - labelWidth;
								else
									labelY = after ? edge + spacing : edge - spacing - labelHeight;
							}
							// User offsets are mirrored on a reversed axis so they follow the bar
							// direction.
							bool flipX = horizontal ? valueReversed : categoryReversed;
							bool flipY = horizontal ? categoryReversed : valueReversed;
							label.SetPosition(labelX, labelY, flipX, flipY);
						}
					}
				}
			}

			internal override void RenderAnnotations(RefreshContext context)
			{
				if (context.Stage == RenderStage.SeriesShadow)
					return;
				if (context.Pass != DrawPass.Main)
					return;
				_columnDrawer.Render(context);
			}

			/// <summary>
			/// Worked example (two series, gap 150, overlap 0): for category 1, groupStart is
			/// 0.7143; series 0 spans 0.7143–1.0 and series 1 spans 1.0–1.2857.
			/// </summary>
			private void GetBarExtent(double category, out double start, out double end)
			{
				double groupStart = category - 0.5 + _edgeGap;
				double offset = (_barWidth + _overlapWidth) * _seriesIndex;
				start = groupStart + offset;
				end = start + _barWidth;
				// The last bar never extends past the group end; with no gap it is stretched to
				// the group end to close rounding gaps.
				if (_seriesIndex == _seriesCount - 1)
				{
					double groupEnd = groupStart + 1d;
					if (_gapWidth == 0d)
						end = groupEnd;
					else
						end = Math.Min(groupEnd, end);
					return;
				}
				double nextOffset = (_barWidth + _overlapWidth) * (_seriesIndex + 1);
				double nextStart = groupStart + nextOffset;
				// With no overlap the bar ends exactly where the next begins; when bars overlap it
				// keeps its full width; with spacing it stops at the next bar's start.
				if (_overlap == 0d)
					end = nextStart;
				else if (_overlap < 0d)
					end = Math.Max(nextStart, end);
				else
					end = Math.Min(nextStart, end);
			}
		}

		/// <summary>
		/// Only refreshes data-label shapes; RenderAnnotations draws nothing.
		/// </summary>
		internal class StockRenderer : ChartTypeRenderer
		{
			internal StockRenderer(SeriesCollection seriesCollection) : base(seriesCollection)
			{
			}

			internal override void RenderSeries(RefreshContext context)
			{
				this.RefreshDataLabels();
			}

			internal override void RenderAnnotations(RefreshContext context)
			{
			}
		}

		/// <summary>
		/// Only refreshes data-label shapes; RenderAnnotations draws nothing.
		/// </summary>
		internal class RadarRenderer : ChartTypeRenderer
		{
			internal RadarRenderer(SeriesCollection seriesCollection) : base(seriesCollection)
			{
			}

			internal override void RenderSeries(RefreshContext context)
			{
				this.RefreshDataLabels();
			}

			internal override void RenderAnnotations(RefreshContext context)
			{
			}
		}

		/// <summary>
		/// Draws markers for both bubble and non-bubble charts, choosing by chart.IsBubble; size
		/// comes from the bubble value or from the marker settings.
		/// </summary>
		internal class BubbleRenderer : ChartTypeRenderer
		{
			private readonly MarkerGeometry.Drawer _bubbleDrawer;

			internal BubbleRenderer(SeriesCollection seriesCollection) : base(seriesCollection)
			{
				_bubbleDrawer = new MarkerGeometry.Drawer(this);
			}

			internal MarkerGeometry.Drawer BubbleDrawer
			{
				get { return _bubbleDrawer; }
			}

			internal override void RenderSeries(RefreshContext context)
			{
				Series2 chart = this.Chart;
				TextMetrics metrics = context.Metrics;
				DataModel chartData = this.ChartData;
				AxisScale xAxis = context.GetAxis(AxisType.Category);
				AxisScale yAxis = context.GetAxis(AxisType.Value);
				ChartSeriesView view = this.SeriesDefinition;
				PlotValueList values = this.DataPoints;
				PointCollection points = this.SeriesOptions;
				bool blanksAsZero = this.BlanksAsZero;
				bool isScatter = chart.IsScatter();
				bool isBubble = chart.IsBubble();
				bool smooth = view.Smooth;
				bool hasErrorBars = this.HasErrorBars;
				int count = values.Count;
				// A scatter chart keeps every point; other charts clamp to the category axis.
				if (!isScatter)
					count = xAxis.ClampCount(count);
				bool sizeIsArea = chart.SizeRepresents == SizeRepresents.Area;
				bool showNegative = chart.ShowNegativeBubbles;
				double bubbleScale = chart.BubbleScale;
				// With negative bubbles shown, sizes are scaled against the largest absolute size,
				// otherwise against the largest size.
				double maxBubbleSize = showNegative ? chartData.MaxAbsBubbleSize : chartData.MaxBubbleSize;
				double baseDiameter = context.MaxBubbleDiameter;
				int lastX = int.MinValue;
				int lastY = int.MinValue;
				int spacing = context.LabelSpacing;
				MarkerFormat lastMarker = null;
				MarkerFormat.MarkerSettings defaultSettings = points.DefaultMarker.GetSettings();
				// Bubbles are never connected; for other charts a point after a gap connects to
				// the previous one unless blanks are not plotted.
				PointFlags normalFlags, gapFlags, hiddenFlags;
				if (isBubble)
				{
					normalFlags = PointFlags.None;
					gapFlags = PointFlags.None;
					hiddenFlags = PointFlags.None;
				}
				else
				{
					normalFlags = PointFlags.Connected;
					gapFlags = this.BlanksNotPlotted ? PointFlags.None : PointFlags.Connected;
					hiddenFlags = PointFlags.Connected;
				}
				PointFlags flags = normalFlags;
				_bubbleDrawer.Reset(count, isBubble, smooth);
				_dataLabels.Reserve(count);
				if (hasErrorBars)
					_errorBars.Reset(count);
				// A skipped point sets flags, and the next plotted point carries them, after which
				// flags returns to normal.
				for (int index = 0; index < count; index++)
				{
					PlotValue value = values[index];
					if (value.IsHidden)
					{
						flags = hiddenFlags;
					}
					else if (value.IsError)
					{
						flags = gapFlags;
					}
					else if (value.IsBlank && !blanksAsZero)
					{
						flags = gapFlags;
					}
					else
					{
						bool draw = false;
						bool visible = false;
						double xValue = value.X;
						double yValue = value.Y;
						int x = xAxis.ToPixel(xValue);
						int y = yAxis.ToPixel(yValue);
						int size = 0;
						MarkerStyle style = MarkerStyle.None;
						if (isBubble)
						{
							style = MarkerStyle.Circle;
							// With no positive maximum, no bubble is drawn, but error bars are
							// still computed.
							if (maxBubbleSize > 0d)
							{
								double bubbleSize = value.Y2;
								// A negative size is drawn by its magnitude only when negatives
								// are shown, and is marked Negative; otherwise it stays
								// non-positive and isn't drawn.
								if (bubbleSize < 0d && showNegative)
								{
									bubbleSize = Math.Abs(bubbleSize);
									flags |= PointFlags.Negative;
								}
								if (bubbleSize > 0d)
								{
									draw = visible = true;
									// Worked example: size 5 with maximum 20 is 25%; a base
									// diameter of 40 scaled by area gives 20, by width gives 10,
									// then bubbleScale is applied by area.
									double percent = bubbleSize * 100d / maxBubbleSize;
									double diameter = baseDiameter;
									if (sizeIsArea)
										diameter = this.ScaleBubbleSize(diameter, percent);
									else
										diameter = diameter * percent / 100d;
									diameter = this.ScaleBubbleSize(diameter, bubbleScale);
									size = (int)diameter;
								}
							}
						}
						else
						{
							MarkerFormat marker = points.GetMarker(index, false, true, true);
							// A repeated point on the same pixel with the same marker object is
							// not drawn again.
							if (lastX != x || lastY != y || !ReferenceEquals(lastMarker, marker))
							{
								draw = true;
								MarkerFormat.MarkerSettings settings;
								if (marker != null)
									settings = marker.GetSettings();
								else
									settings = defaultSettings;
								int markerSize = settings.Size;
								size = metrics.TwipsToPixelsX(markerSize);
								style = settings.Style;
								// Markers outside either axis are still added with style None,
								// keeping the connecting line, but get no label.
								visible = xAxis.Contains(xValue, true, true) && yAxis.Contains(yValue, true, true);
								lastX = x;
								lastY = y;
								lastMarker = marker;
							}
						}
						if (draw)
						{
							if (!visible)
								style = MarkerStyle.None;
							_bubbleDrawer.AddMarker(x, y, size, style, index, flags);
							if (visible)
							{
								DataLabel label = _dataLabels.CreateLabel(context, value);
								if (label != null)
								{
									DataLabelPosition position = label.Position;
									int labelWidth = label.Width;
									int labelHeight = label.Height;
									int labelX = x - labelWidth / 2;
									int labelY = y - labelHeight / 2;
									int distance = size / 2 + spacing;
									switch (position)
									{
										case DataLabelPosition.Left:
											labelX = x - distance - labelWidth;
											break;
										case DataLabelPosition.Right:
											labelX = x + distance;
											break;
										case DataLabelPosition.Above:
											labelY = y - distance - labelHeight;
											break;
										case DataLabelPosition.Below:
											labelY = y + distance;
											break;
									}
									label.SetPosition(labelX, labelY);
								}
							}
						}
						// Error bars are computed for every plotted point, even when the marker
						// was skipped as a duplicate.
						if (hasErrorBars)
							this.ComputeErrorBars(context, index, x, y);
						flags = normalFlags;
					}
				}
			}

			internal override void RenderAnnotations(RefreshContext context)
			{
				if (context.Pass != DrawPass.Main)
					return;
				_bubbleDrawer.Render(context);
			}

			/// <summary>
			/// Scales a diameter so the circle's area is percent of the original: d·√(percent/100).
			/// Example: 40 at 25% gives 20; 100% returns it untouched and otherwise it is truncated
			/// first.
			/// </summary>
			private double ScaleBubbleSize(double diameter, double percent)
			{
				if (percent != 100d)
				{
					diameter = (int)diameter;
					double radius = diameter / 2d;
					double area = Math.PI * DoubleMath.Pow(radius, 2d) * percent / 100d;
					diameter = Math.Sqrt(area / Math.PI) * 2d;
				}
				return diameter;
			}
		}

		/// <summary>
		/// Draws only this series' slices around the centre of the style's inner bounds, shrinking
		/// the pie so exploded slices fit.
		/// </summary>
		internal class PieRenderer : ChartTypeRenderer
		{
			private readonly PieGeometry.Drawer _pieDrawer;

			internal PieRenderer(SeriesCollection seriesCollection) : base(seriesCollection)
			{
				_pieDrawer = new PieGeometry.Drawer(this);
			}

			internal PieGeometry.Drawer PieDrawer
			{
				get { return _pieDrawer; }
			}

			internal override void RenderSeries(RefreshContext context)
			{
				Series2 chart = this.Chart;
				ChartSeriesView view = this.SeriesDefinition;
				PlotValueList values = this.DataPoints;
				PointCollection points = this.SeriesOptions;
				bool blanksAsZero = this.BlanksAsZero;
				CellBounds bounds = this.ChartStyle.InnerBounds();
				int centerX = (bounds.Left() + bounds.Right()) / 2;
				int centerY = (bounds.Top() + bounds.Bottom()) / 2;
				// The radius is half the inner width; the height isn't considered.
				int radius = ArrayCopy.Abs(centerX - bounds.Left());
				double explosion = view.Explosion;
				// Explosion shrinks the pie: 25% gives scale 0.8, so radius 100 becomes a pie
				// radius of 80 and diameter 160.
				double scale = 1d / (1d + explosion * 0.01);
				int pieRadius = (int)(radius * scale);
				int diameter = pieRadius * 2;
				int count = values.Count;
				double total = 0d;
				// With no positive absolute total nothing is drawn, which also keeps the sweep
				// from dividing by zero.
				if (count > 0)
				{
					total = this.SeriesData.Totals.AbsoluteSum;
					if (total <= 0d)
						count = 0;
				}
				// Angles start at FirstSliceAngle minus 90 degrees and grow by each slice's sweep.
				float angle = (float)(chart.FirstSliceAngle - 90d);
				_pieDrawer.Reset(count);
				_dataLabels.Reserve(count);
				for (int index = 0; index < count; index++)
				{
					PlotValue value = values[index];
					if (value.IsNumber || value.IsBlank && blanksAsZero)
					{
						// Each slice's sweep is its share of the absolute total; 25 of 100 gives
						// 90 degrees.
						float sweep = (float)(Math.Abs(value.Y) / total * 360d);
						int sliceX, sliceY;
						int pointExplosion = points.GetPoint(index).PieOptions.Amount;
						// A point's own explosion moves the slice centre along its mid-angle; 25%
						// at scale 0.8 with radius 100 gives 20 pixels.
						if (pointExplosion > 0)
						{
							double distance = pointExplosion / 100d * scale;
							this.GetSlicePoint(distance, radius, angle, sweep, centerX, centerY, out sliceX, out sliceY);
						}
						else
						{
							sliceX = centerX;
							sliceY = centerY;
						}
						int left = sliceX - pieRadius;
						int top = sliceY - pieRadius;
						// A pie shrunk to zero size adds no slices but still places labels.
						if (diameter > 0)
							_pieDrawer.AddSlice(left, top, diameter, diameter, angle, sweep, index);
						DataLabel label = _dataLabels.CreateLabel(context, value);
						if (label != null)
						{
							int labelWidth = label.Width;
							int labelHeight = label.Height;
							int labelX, labelY;
							// Labels sit at 0.4 of the radius from the slice's own centre when
							// scale is 0.8, i.e. half the scaled radius.
							this.GetSlicePoint(0.5 * scale, radius, angle, sweep, sliceX, sliceY, out labelX, out labelY);
							label.SetPosition(labelX - labelWidth / 2, labelY - labelHeight / 2);
						}
						// Only plotted points advance the angle, so skipped points leave no empty
						// wedge.
						angle += sweep;
					}
				}
			}

			internal override void RenderAnnotations(RefreshContext context)
			{
				if (context.Stage == RenderStage.SeriesShadow)
					return;
				if (context.Pass != DrawPass.Main)
					return;
				_pieDrawer.Render(context);
			}

			/// <summary>
			/// Finds the point at factor·radius along the slice's middle angle, measured clockwise
			/// on screen; example start -90 and sweep 90 give mid -45, degrees 405, so the point
			/// lies up and to the right.
			/// </summary>
			private void GetSlicePoint(double factor, double radius, double startAngle, double sweep, int centerX, int centerY, out int x, out int y)
			{
				double distance = factor * radius;
				double degrees = 360d - (startAngle + sweep / 2d);
				double radians = Math.PI * degrees / 180d;
				double sin = Math.Sin(radians);
				double cos = Math.Cos(radians);
				x = centerX + (int)(distance * cos);
				y = centerY - (int)(distance * sin);
			}
		}

		/// <summary>
		/// Base for renderers whose points are placed by the context's PointMapper rather than the
		/// axis scales directly.
		/// </summary>
		internal abstract class PointRenderer : ChartTypeRenderer
		{
			internal PointRenderer(SeriesCollection seriesCollection) : base(seriesCollection)
			{
			}

			/// <summary>
			/// Centres a label on the given point when the point's label settings produce one.
			/// </summary>
			private void PlaceLabel(RefreshContext context, PlotValue value, int x, int y)
			{
				DataLabel label = _dataLabels.CreateLabel(context, value);
				if (label != null)
				{
					int labelWidth = label.Width;
					int labelHeight = label.Height;
					label.SetPosition(x - labelWidth / 2, y - labelHeight / 2);
				}
			}

			/// <summary>
			/// Connects all plotted points into one polyline; skipped points are omitted, not used
			/// to break the line.
			/// </summary>
			internal class LineRenderer : PointRenderer
			{
				private AreaGeometry.Drawer _lineDrawer;

				internal LineRenderer(SeriesCollection seriesCollection) : base(seriesCollection)
				{
					_lineDrawer = new AreaGeometry.Drawer(this);
				}

				internal AreaGeometry.Drawer LineDrawer
				{
					get { return _lineDrawer; }
				}

				internal override void RenderSeries(RefreshContext context)
				{
					ShapeRenderer canvas = context.Canvas;
					AxisScale.PointMapper mapper = context.PointMapper;
					PlotValueList values = this.DataPoints;
					bool blanksAsZero = this.BlanksAsZero;
					int count = values.Count;
					List<IntPoint> linePoints = context.GetPointBuffer(0, count);
					_lineDrawer.Reset(1);
					_dataLabels.Reserve(count);
					for (int index = 0; index < count; index++)
					{
						PlotValue value = values[index];
						// A point is used when it is a number or when blanks count as zero.
						if (value.IsNumber || blanksAsZero)
						{
							int x, y, labelX, labelY;
							double yValue = value.Y;
							// The mapper turns the point index and value into both a drawing
							// position and a label anchor.
							mapper.Map(canvas, index, yValue, out x, out y, out labelX, out labelY);
							linePoints.Add(new IntPoint(x, y));
							this.PlaceLabel(context, value, labelX, labelY);
						}
					}
					_lineDrawer.AddPolygon(linePoints);
				}

				internal override void RenderAnnotations(RefreshContext context)
				{
					if (context.Stage == RenderStage.SeriesShadow)
						return;
					if (context.Pass != DrawPass.Main)
						return;
					_lineDrawer.Render(context);
				}
			}

			/// <summary>
			/// Draws markers placed by the point mapper, connected according to the gap flags like
			/// BubbleRenderer.
			/// </summary>
			internal class ScatterRenderer : PointRenderer
			{
				private readonly MarkerGeometry.Drawer _markerDrawer;

				internal ScatterRenderer(SeriesCollection seriesCollection) : base(seriesCollection)
				{
					_markerDrawer = new MarkerGeometry.Drawer(this);
				}

				internal MarkerGeometry.Drawer MarkerDrawer
				{
					get { return _markerDrawer; }
				}

				internal override void RenderSeries(RefreshContext context)
				{
					ShapeRenderer canvas = context.Canvas;
					TextMetrics metrics = context.Metrics;
					AxisScale.PointMapper mapper = context.PointMapper;
					ChartSeriesView view = this.SeriesDefinition;
					PlotValueList values = this.DataPoints;
					PointCollection points = this.SeriesOptions;
					bool blanksAsZero = this.BlanksAsZero;
					bool smooth = view.Smooth;
					int count = values.Count;
					// When there is one value per category the outline is closed: e.g. 5 values
					// give 6 iterations, the last reusing point 0.
					bool closeLoop = count == mapper.CategoryCount;
					if (closeLoop)
						count++;
					MarkerFormat.MarkerSettings defaultSettings = points.DefaultMarker.GetSettings();
					PointFlags normalFlags = PointFlags.Connected;
					PointFlags gapFlags = this.BlanksNotPlotted ? PointFlags.None : PointFlags.Connected;
					PointFlags hiddenFlags = PointFlags.Connected;
					PointFlags flags = normalFlags;
					_markerDrawer.Reset(count, false, smooth);
					_dataLabels.Reserve(count);
					for (int index = 0; index < count; index++)
					{
						bool isClosingPoint = closeLoop && index == count - 1;
						// The closing iteration revisits point 0 so the connector returns to the
						// start.
						int pointIndex = isClosingPoint ? 0 : index;
						PlotValue value = values[pointIndex];
						if (value.IsHidden)
						{
							flags = hiddenFlags;
						}
						else if (value.IsError)
						{
							flags = gapFlags;
						}
						else if (value.IsBlank && !blanksAsZero)
						{
							flags = gapFlags;
						}
						else
						{
							int x, y, labelX, labelY;
							double yValue = value.Y;
							mapper.Map(canvas, pointIndex, yValue, out x, out y, out labelX, out labelY);
							int size;
							MarkerStyle style;
							// The closing point only carries the connector: no marker and no
							// second label.
							if (isClosingPoint)
							{
								size = 0;
								style = MarkerStyle.None;
							}
							else
							{
								MarkerFormat marker = points.GetMarker(pointIndex, false, true, true);
								MarkerFormat.MarkerSettings settings;
								if (marker != null)
									settings = marker.GetSettings();
								else
									settings = defaultSettings;
								int markerSize = settings.Size;
								size = metrics.TwipsToPixelsX(markerSize);
								style = settings.Style;
								// Values the mapper doesn't contain keep their connector but lose
								// their marker and label.
								if (mapper.Contains(yValue, false, true))
									this.PlaceLabel(context, value, labelX, labelY);
								else
									style = MarkerStyle.None;
							}
							_markerDrawer.AddMarker(x, y, size, style, pointIndex, flags);
							flags = normalFlags;
						}
					}
				}

				internal override void RenderAnnotations(RefreshContext context)
				{
					if (context.Stage == RenderStage.SeriesShadow)
						return;
					if (context.Pass != DrawPass.Main)
						return;
					_markerDrawer.Render(context);
				}
			}
		}
	}

	/// <summary>
	/// Base for the 3-D renderers below; each only refreshes visible data-label shapes in
	/// RenderSeries and draws nothing in RenderAnnotations.
	/// </summary>
	internal abstract class ThreeDRendererBase : SeriesRenderer
	{
		internal ThreeDRendererBase(SeriesCollection seriesCollection) : base(seriesCollection)
		{
		}

		internal class ThreeDAreaRenderer : ThreeDRendererBase
		{
			internal ThreeDAreaRenderer(SeriesCollection seriesCollection) : base(seriesCollection)
			{
			}

			internal override void RenderSeries(RefreshContext context)
			{
				this.RefreshDataLabels();
			}

			internal override void RenderAnnotations(RefreshContext context)
			{
			}
		}

		internal class ThreeDColumnRenderer : ThreeDRendererBase
		{
			internal ThreeDColumnRenderer(SeriesCollection seriesCollection) : base(seriesCollection)
			{
			}

			internal override void RenderSeries(RefreshContext context)
			{
				this.RefreshDataLabels();
			}

			internal override void RenderAnnotations(RefreshContext context)
			{
			}
		}

		internal class ThreeDLineRenderer : ThreeDRendererBase
		{
			internal ThreeDLineRenderer(SeriesCollection seriesCollection) : base(seriesCollection)
			{
			}

			internal override void RenderSeries(RefreshContext context)
			{
				this.RefreshDataLabels();
			}

			internal override void RenderAnnotations(RefreshContext context)
			{
			}
		}

		internal class ThreeDPieRenderer : ThreeDRendererBase
		{
			internal ThreeDPieRenderer(SeriesCollection seriesCollection) : base(seriesCollection)
			{
			}

			internal override void RenderSeries(RefreshContext context)
			{
				this.RefreshDataLabels();
			}

			internal override void RenderAnnotations(RefreshContext context)
			{
			}
		}

		internal class ThreeDSurfaceRenderer : ThreeDRendererBase
		{
			internal ThreeDSurfaceRenderer(SeriesCollection seriesCollection) : base(seriesCollection)
			{
			}

			internal override void RenderSeries(RefreshContext context)
			{
				this.RefreshDataLabels();
			}

			internal override void RenderAnnotations(RefreshContext context)
			{
			}
		}

		internal class ThreeDBubbleRenderer : ThreeDRendererBase
		{
			internal ThreeDBubbleRenderer(SeriesCollection seriesCollection) : base(seriesCollection)
			{
			}

			internal override void RenderSeries(RefreshContext context)
			{
				this.RefreshDataLabels();
			}

			internal override void RenderAnnotations(RefreshContext context)
			{
			}
		}
	}

	/// <summary>
	/// Holds one renderer per loaded series of a chart group and drives them through preparation
	/// and staged drawing.
	/// </summary>
	internal class SeriesCollection
	{
		private readonly ChartGroupRenderer _chartGroup;
		private readonly List<SeriesRenderer> _renderers;
		/// <summary>
		/// Set by LoadSeries when any series has error bars that use the ErrorBarsBehind stage.
		/// </summary>
		private bool _hasOuterLabels;
		/// <summary>
		/// Set by LoadSeries when any series has error bars that use the ErrorBarsInFront stage.
		/// </summary>
		private bool _hasInnerLabels;
		/// <summary>
		/// True when any series has a trend line collection, even if none of its lines is visible.
		/// </summary>
		private bool _hasTrendLines;

		internal SeriesCollection(ChartGroupRenderer chartGroup)
		{
			_chartGroup = chartGroup;
			_renderers = new List<SeriesRenderer>();
		}

		internal SeriesRenderer this[int index]
		{
			get { return _renderers[index]; }
		}

		internal Series2 Chart
		{
			get { return this.ChartGroup.ChartGroup; }
		}

		internal ChartGroupRenderer ChartGroup
		{
			get { return _chartGroup; }
		}

		internal GroupKind ChartKind
		{
			get { return this.ChartGroup.ChartKind; }
		}

		internal DataModel ChartData
		{
			get { return this.ChartGroup.Data; }
		}

		internal int SeriesCount
		{
			get { return _renderers.Count; }
		}

		internal bool HasSeries
		{
			get { return this.SeriesCount > 0; }
		}

		internal ChartElement2 ChartStyle
		{
			get { return this.ChartGroup.Chart; }
		}

		internal bool HasOuterLabels
		{
			get { return _hasOuterLabels; }
		}

		internal bool HasInnerLabels
		{
			get { return _hasInnerLabels; }
		}

		internal bool HasTrendLines
		{
			get { return _hasTrendLines; }
		}

		/// <summary>
		/// Rebuilds all renderers from the data model and recomputes the summary flags; earlier
		/// renderers are discarded.
		/// </summary>
		internal void LoadSeries()
		{
			_renderers.Clear();
			_hasOuterLabels = _hasInnerLabels = false;
			_hasTrendLines = false;
			bool firstSeriesOnly = false;
			GroupKind kind = this.ChartKind;
			// Pie charts draw only their first series, so loading stops after it.
			if (kind == GroupKind.Pie || kind == GroupKind.Pie3d)
				firstSeriesOnly = true;
			SeriesModelList seriesList = this.ChartData.Series;
			int count = seriesList.Count;
			for (int index = 0; index < count; index++)
			{
				SeriesModel seriesData = seriesList[index];
				// The group decides the concrete renderer type; every series gets a new one.
				SeriesRenderer renderer = this.ChartGroup.CreateRenderer();
				renderer.Load(seriesData);
				if (renderer.HasErrorBars)
				{
					// ErrorBars.HasPlus is true when a bar uses the ErrorBarsBehind stage, and
					// HasMinus when it uses ErrorBarsInFront.
					if (renderer.ErrorBars.HasPlus)
						_hasOuterLabels = true;
					if (renderer.ErrorBars.HasMinus)
						_hasInnerLabels = true;
				}
				if (renderer.HasTrendLines)
					_hasTrendLines = true;
				_renderers.Add(renderer);
				if (firstSeriesOnly)
					break;
			}
		}

		/// <summary>
		/// Must run before any RenderPhase: it fills each renderer's drawers, labels, error bars
		/// and trend lines.
		/// </summary>
		internal void RenderAll(RefreshContext context)
		{
			int count = _renderers.Count;
			for (int index = 0; index < count; index++)
				_renderers[index].Prepare(context);
		}

		/// <summary>
		/// The group renderers name the stages by their series layer; the values are the same.
		/// </summary>
		internal void RenderPhase(RefreshContext context, LayerKind2 layer)
		{
			this.RenderPhase(context, (RenderStage)layer);
		}

		/// <summary>
		/// The stage is stored on the context because renderers and error bars read it from there
		/// rather than from a parameter.
		/// </summary>
		internal void RenderPhase(RefreshContext context, RenderStage stage)
		{
			context.Stage = stage;
			int count = _renderers.Count;
			for (int index = 0; index < count; index++)
				_renderers[index].RenderForStage(context);
		}
	}

	/// <summary>
	/// One positioned label for a single point, created by DataLabelCollection and drawn in the
	/// DataLabels stage.
	/// </summary>
	internal class DataLabel : ChartElement
	{
		private readonly DataLabelCollection _collection;
		private DataLabelsView _view;
		/// <summary>
		/// Index of the labelled point, used to look up its fill and line format when drawing.
		/// </summary>
		private int _pointIndex;

		internal DataLabel(DataLabelCollection collection)
		{
			_collection = collection;
		}

		/// <summary>
		/// Read from the bound view, so Bind must precede it.
		/// </summary>
		internal DataLabelPosition Position
		{
			get { return this.View.GetPosition(false); }
		}

		internal override ElementKind GetElementKind()
		{
			return ElementKind.DataLabel;
		}

		internal void SetPosition(int x, int y)
		{
			this.SetPosition(x, y, false, false);
		}

		/// <summary>
		/// A label moved from its default position is shifted by its stored offsets, which are
		/// fractions of the plot size; e.g. offset 0.1 with a 400-pixel plot adds 40 pixels.
		/// </summary>
		internal void SetPosition(int x, int y, bool flipX, bool flipY)
		{
			ChartRenderer renderer = this.Renderer;
			ShapeWrapper shape = this.View.Shape;
			if (!shape.HasDefaultPosition)
			{
				double offsetX = shape.OffsetX;
				double offsetY = shape.OffsetY;
				if (flipX)
					offsetX = -offsetX;
				if (flipY)
					offsetY = -offsetY;
				x += (int)(offsetX * renderer.GetPlotWidth());
				y += (int)(offsetY * renderer.GetPlotHeight());
			}
			this.Left = x;
			this.Top = y;
			// Left and Top are set before RenderElement so the renderer sees the final position.
			renderer.RenderElement(this);
		}

		/// <summary>
		/// Must be called before Position or SetPosition, which read the view.
		/// </summary>
		internal void Bind(DataLabelsView view, int pointIndex)
		{
			_view = view;
			_pointIndex = pointIndex;
		}

		protected override ItemKind GetItemKind()
		{
			return ItemKind.Item5;
		}

		private ChartRenderer Renderer
		{
			get { return _collection.Context; }
		}

		private DataLabelsView View
		{
			get { return _view; }
		}

		private int PointIndex
		{
			get { return _pointIndex; }
		}

		/// <summary>
		/// Owns the labels one series created in its last RenderSeries.
		/// </summary>
		internal class DataLabelCollection
		{
			private readonly SeriesRenderer _owner;
			private readonly List<DataLabel> _labels;

			internal DataLabelCollection(SeriesRenderer owner)
			{
				_owner = owner;
				_labels = new List<DataLabel>();
			}

			internal ChartRenderer Context
			{
				get { return this.Owner.PlotArea; }
			}

			internal int Count
			{
				get { return _labels.Count; }
			}

			/// <summary>
			/// Clears all labels and sizes the list for the coming pass.
			/// </summary>
			internal void Reserve(int capacity)
			{
				this.Clear();
				_labels.Capacity = capacity;
			}

			/// <summary>
			/// Returns null when the point has no visible label view, or when its text is empty and
			/// it has no rich text; only created labels are kept.
			/// </summary>
			internal DataLabel CreateLabel(RefreshContext context, PlotValue value)
			{
				int pointIndex = value.Index;
				DataLabel label = null;
				PointCollection points = this.Owner.SeriesOptions;
				DataLabelsView view = points.GetDataLabels(pointIndex);
				if (view != null && view.IsVisible)
				{
					view.Shape.Refresh();
					LabelText textInfo = view.TextFormat;
					ITextFrame textFrame = null;
					string text = null;
					Color textColor = Colors.Empty;
					// Cell-linked text comes first, then rich text, then the view's plain text.
					if (view.UsesCellText)
						text = points.GetLabelText(textInfo, pointIndex, out textColor);
					else if (view.HasRichText)
						textFrame = view.GetTextFrame();
					else
						text = view.GetText(false);
					if (!string.IsNullOrEmpty(text) || textFrame != null)
					{
						label = new DataLabel(this);
						label.Bind(view, pointIndex);
						ShapeRenderer canvas = context.Canvas;
						int orientation = view.Orientation;
						int maxWidth = context.MaxLabelWidth;
						int maxHeight = context.MaxLabelHeight;
						if (textFrame != null)
						{
							label.SetText(canvas, textFrame, orientation, maxWidth, maxHeight, TextPass.DataLabel);
						}
						else
						{
							IFont font = textInfo.Font;
							label.SetText(canvas, font, text, orientation, maxWidth, maxHeight, TextPass.DataLabel);
							// A colour comes only from cell-linked text; an empty colour keeps the
							// font's.
							if (!textColor.IsEmpty)
								label.SetTextColor(textColor);
						}
						_labels.Add(label);
					}
				}
				return label;
			}

			/// <summary>
			/// Each label uses its point's own format when there is one, else the series default,
			/// which may be null.
			/// </summary>
			internal void Render(RefreshContext context)
			{
				int count = this.Count;
				if (count > 0)
				{
					PointCollection points = _owner.SeriesOptions;
					IChartFormat defaultFormat = points.DefaultFormat;
					IFillFormat defaultFill = defaultFormat != null ? defaultFormat.Fill : null;
					ILineFormat defaultLine = defaultFormat != null ? defaultFormat.Line : null;
					for (int index = 0; index < count; index++)
					{
						DataLabel label = _labels[index];
						IFillFormat fill;
						ILineFormat line;
						IChartFormat pointFormat = points.GetPointFormat(label.PointIndex);
						if (pointFormat != null)
						{
							fill = pointFormat.Fill;
							line = pointFormat.Line;
						}
						else
						{
							fill = defaultFill;
							line = defaultLine;
						}
						label.Render(context, fill, line);
					}
				}
			}

			private SeriesRenderer Owner
			{
				get { return _owner; }
			}

			private void Clear()
			{
				_labels.Clear();
			}
		}
	}

	/// <summary>
	/// One error-bar series of segments for a series, with the stage that decides when it is drawn.
	/// </summary>
	internal class ErrorBar
	{
		private readonly ErrorBarCollection _collection;
		/// <summary>
		/// Segments in pixel coordinates, filled by Compute and drawn by Render.
		/// </summary>
		private readonly ArrowSpec.SegmentList _segments;
		private ErrorBarModel _model;
		private RenderStage _stage;
		private bool _isVertical;
		private bool _isHorizontal;
		/// <summary>
		/// The previous segment's endpoints, used to skip exact repeats; Reset returns them to
		/// int.MinValue.
		/// </summary>
		private int _lastX1;
		private int _lastY1;
		private int _lastX2;
		private int _lastY2;

		internal ErrorBar(ErrorBarCollection collection)
		{
			_collection = collection;
			_segments = new ArrowSpec.SegmentList();
		}

		internal int SegmentCount
		{
			get { return _segments.Count; }
		}

		internal RenderStage ElementKind
		{
			get { return _stage; }
		}

		private ChartSeriesView.ErrorBarView View
		{
			get { return _model.View; }
		}

		private SeriesRenderer Owner
		{
			get { return _collection.Owner; }
		}

		/// <summary>
		/// Y kinds are vertical and X kinds are not; any other kind leaves _isVertical as it was.
		/// </summary>
		private void Load(ErrorBarModel model)
		{
			_model = model;
			switch (_model.Kind)
			{
				case ErrorBarKind.YPlus:
				case ErrorBarKind.YMinus:
					_isVertical = true;
					break;
				case ErrorBarKind.XPlus:
				case ErrorBarKind.XMinus:
					_isVertical = false;
					break;
			}
			_isHorizontal = this.Owner.Chart.IsHorizontal;
			// Only vertical bars on a non-horizontal chart draw in front; every other combination
			// draws behind.
			if (_isVertical && !_isHorizontal)
			{
				_stage = RenderStage.ErrorBarsInFront;
				return;
			}
			_stage = RenderStage.ErrorBarsBehind;
		}

		/// <summary>
		/// Turns the model's bounds at a point into a segment through that point, adding nothing
		/// unless the status is Ascending.
		/// </summary>
		private void Compute(RefreshContext context, int index, int x, int y)
		{
			double low, high;
			SortOrder status;
			_model.GetBounds(index, out low, out high, out status);
			if (status == SortOrder.Ascending)
			{
				int x2 = x;
				int y2 = y;
				// Vertical bars replace y with the low and high values; horizontal ones replace x,
				// so one end stays the point itself only in the other coordinate.
				if (_isVertical)
				{
					y = context.ValueToY(low);
					y2 = context.ValueToY(high);
				}
				else
				{
					x = context.ValueToX(low);
					x2 = context.ValueToX(high);
				}
				// On a horizontal chart x and y are swapped for both endpoints.
				if (_isHorizontal)
				{
					int swap = x;
					x = y;
					y = swap;
					swap = x2;
					x2 = y2;
					y2 = swap;
				}
				// A segment equal to the previous one isn't added again; the last endpoints are
				// updated either way.
				if (_lastX1 != x || _lastY1 != y || _lastX2 != x2 || _lastY2 != y2)
					_segments.Add(x, y, x2, y2);
				_lastX1 = x;
				_lastY1 = y;
				_lastX2 = x2;
				_lastY2 = y2;
			}
		}

		/// <summary>
		/// Called for both error-bar stages, so it checks the stage and draws only in its own.
		/// </summary>
		internal void Render(RefreshContext context)
		{
			if (context.Stage == this.ElementKind)
			{
				ShapeRenderer canvas = context.Canvas;
				ChartSeriesView.ErrorBarView view = this.View;
				LineFormat pen = context.CreatePen(view.Format);
				// Cap ends use the context's cap size; other styles draw plain segments.
				if (view.EndStyle == EndStyleCap.Cap)
				{
					_segments.Draw(canvas, pen, context.CapSize);
					return;
				}
				_segments.Draw(canvas, pen);
			}
		}

		/// <summary>
		/// Called from the series' RenderSeries before any Compute so old segments and repeat
		/// checks don't carry over.
		/// </summary>
		private void Reset(int capacity)
		{
			_segments.Reset(capacity);
			_lastX1 = int.MinValue;
			_lastY1 = int.MinValue;
			_lastX2 = int.MinValue;
			_lastY2 = int.MinValue;
		}

		/// <summary>
		/// All error bars of one series, created by SeriesRenderer.Load.
		/// </summary>
		internal class ErrorBarCollection
		{
			private readonly SeriesRenderer _owner;
			private readonly List<ErrorBar> _bars;
			private bool _hasPlus;
			private bool _hasMinus;

			internal ErrorBarCollection(SeriesRenderer owner)
			{
				_owner = owner;
				_bars = new List<ErrorBar>();
			}

			internal int Count
			{
				get { return _bars.Count; }
			}

			internal List<ErrorBar> Bars
			{
				get { return _bars; }
			}

			internal SeriesModel SeriesData
			{
				get { return _owner.SeriesData; }
			}

			internal SeriesRenderer Owner
			{
				get { return _owner; }
			}

			internal bool HasPlus
			{
				get { return _hasPlus; }
			}

			internal bool HasMinus
			{
				get { return _hasMinus; }
			}

			/// <summary>
			/// Builds one bar per model and records which stages are in use.
			/// </summary>
			internal void Load()
			{
				_hasPlus = _hasMinus = false;
				ErrorBarModelList models = this.SeriesData.ErrorBars;
				int count = models.Count;
				for (int index = 0; index < count; index++)
				{
					ErrorBarModel model = models[index];
					ErrorBar bar = new ErrorBar(this);
					bar.Load(model);
					switch (bar.ElementKind)
					{
						case RenderStage.ErrorBarsBehind:
							_hasPlus = true;
							break;
						case RenderStage.ErrorBarsInFront:
							_hasMinus = true;
							break;
					}
					_bars.Add(bar);
				}
			}

			/// <summary>
			/// Adds each bar's segment for the same point and pixel position.
			/// </summary>
			internal void Compute(RefreshContext context, int index, int x, int y)
			{
				int count = this.Count;
				for (int barIndex = 0; barIndex < count; barIndex++)
					_bars[barIndex].Compute(context, index, x, y);
			}

			internal void Render(RefreshContext context)
			{
				int count = this.Count;
				for (int barIndex = 0; barIndex < count; barIndex++)
					_bars[barIndex].Render(context);
			}

			internal void Reset(int capacity)
			{
				int count = this.Count;
				for (int barIndex = 0; barIndex < count; barIndex++)
					_bars[barIndex].Reset(capacity);
			}
		}
	}

	/// <summary>
	/// One visible trend line of a series: a polyline computed by its model plus an optional label
	/// at its end.
	/// </summary>
	internal class TrendLine
	{
		private readonly TrendLineCollection _collection;
		private TrendLineModel _model;
		private TrendLineLabel _label;
		/// <summary>
		/// The axes, points and axis flags are valid only inside Compute; the finally block clears
		/// axes and points.
		/// </summary>
		private AxisScale _xAxis;
		private AxisScale _yAxis;
		private RegressionPoints _points;
		private IntPoint[] _polyline;
		/// <summary>
		/// Raw x of the last point TryGetPoint accepted, before AdjustValue, so it can be passed
		/// back to the model as a domain value.
		/// </summary>
		private double _lastX;
		private bool _swapAxes;
		private bool _adjustX;

		internal TrendLine(TrendLineCollection collection)
		{
			_collection = collection;
		}

		internal ChartRenderer ChartContext
		{
			get { return _collection.Context; }
		}

		private bool HasLabel
		{
			get { return _label != null; }
		}

		private bool HasLine
		{
			get { return _polyline != null && _polyline.Length != 0; }
		}

		private SeriesRenderer Owner
		{
			get { return _collection.Owner; }
		}

		private ChartSeriesView.TrendlineView View
		{
			get { return this.Model.View; }
		}

		private TrendLineModel Model
		{
			get { return _model; }
		}

		/// <summary>
		/// Rejects points with NaN coordinates or outside either axis range; x and y are 0 when it
		/// returns false.
		/// </summary>
		private bool TryGetPoint(int index, out int x, out int y)
		{
			double xValue = _points.GetValue(index, 0);
			double yValue = _points.GetValue(index, 1);
			if (!double.IsNaN(xValue) && !double.IsNaN(yValue))
			{
				double rawX = xValue;
				if (_adjustX)
					xValue = this.Owner.AdjustValue(xValue);
				if (_xAxis.IsInRange(xValue) && _yAxis.IsInRange(yValue))
				{
					// Only accepted points update _lastX.
					_lastX = rawX;
					x = _xAxis.ToPixel(xValue);
					y = _yAxis.ToPixel(yValue);
					// A horizontal chart swaps the pixel coordinates after mapping.
					if (_swapAxes)
					{
						int swap = x;
						x = y;
						y = swap;
					}
					return true;
				}
			}
			x = y = 0;
			return false;
		}

		private void Load(TrendLineModel model)
		{
			_model = model;
		}

		/// <summary>
		/// Computes the polyline and label for this pass; Begin and End bracket all regression work
		/// even if something throws.
		/// </summary>
		private void Compute(RefreshContext context)
		{
			context.RegressionCache.Begin();
			try
			{
				ChartSeriesView.TrendlineView view = this.View;
				ChartRenderer renderer = this.ChartContext;
				ChartElement2 plot = renderer.GetPlotRenderer();
				SeriesRenderer owner = this.Owner;
				ShapeRenderer canvas = context.Canvas;
				TextMetrics metrics = context.Metrics;
				_xAxis = context.GetAxis(AxisType.Category);
				_yAxis = context.GetAxis(AxisType.Value);
				_adjustX = _model.AdjustsCategory;
				_swapAxes = this.Owner.Chart.IsHorizontal;
				// A straight line needs two points; curves get about one point per pixel of their
				// x span.
				int pointCount = 2;
				double start = this.Model.StartValue;
				double end = this.Model.EndValue;
				double from = start;
				double to = end;
				if (this.Model.IsCurved)
				{
					double minX = this.Model.MinX;
					double maxX = this.Model.MaxX;
					// With fixed axis bounds the curve is sampled only over the clamped range.
					if (_xAxis.HasFixedBounds)
					{
						_xAxis.ClampRange(ref from, ref to);
						minX = from;
						maxX = to;
					}
					int minPixel = _xAxis.ToPixel(minX);
					int span = Math.Abs(_xAxis.ToPixel(maxX) - minPixel);
					int pixels = Math.Max(0, span);
					// Depending on the canvas origin, the pixel span is used as is or converted
					// with ToPointSize.
					if (canvas.OriginX() <= 144f)
						pointCount = pixels;
					else
						pointCount = (int)metrics.ToPointSize(pixels);
					// At least two points are requested even when the span is zero.
					pointCount = Math.Max(pointCount, 2);
				}
				_points = this.Model.ComputePoints(context.RegressionCache, pointCount, from, to);
				int count = _points.Count;
				List<IntPoint> linePoints = context.GetPointBuffer(0, count);
				int lastX = int.MinValue;
				int lastY = int.MinValue;
				for (int index = 0; index < count; index++)
				{
					int x, y;
					if (this.TryGetPoint(index, out x, out y))
					{
						// Consecutive points on the same pixel are merged.
						if (lastX != x || lastY != y)
							linePoints.Add(new IntPoint(x, y));
						lastX = x;
						lastY = y;
					}
				}
				// A line needs two distinct pixels; otherwise it and its label are dropped.
				if (linePoints.Count > 1)
				{
					_polyline = linePoints.ToArray();
					bool hasLabel = false;
					if (this.Model.ShowsLabel)
					{
						DataLabelsView labelView = view.DataLabel;
						if (labelView != null && labelView.IsVisible)
						{
							labelView.Shape.Refresh();
							Color textColor;
							LabelText textInfo = labelView.TextFormat;
							string text;
							// Automatic text comes from the model, which may give a colour; typed
							// text uses the font's colour.
							if (textInfo.UsesAutoText)
							{
								text = this.Model.GetLabelText(textInfo, out textColor);
							}
							else
							{
								text = labelView.GetText(false);
								textColor = Colors.Empty;
							}
							if (!string.IsNullOrEmpty(text))
							{
								hasLabel = true;
								// The label object is reused across passes and set to null when no
								// label is shown.
								if (_label == null)
									_label = new TrendLineLabel(this);
								_label.SetPoint(labelView);
								IFont font = textInfo.Font;
								CellBounds bounds = plot.InnerBounds();
								int top = bounds.Top();
								int maxWidth = bounds.Width();
								int maxHeight = bounds.Height();
								int bottom = bounds.Bottom();
								int orientation = labelView.Orientation;
								_label.SetText(canvas, font, text, orientation, maxWidth, maxHeight, TextPass.DataLabel);
								if (!textColor.IsEmpty)
									_label.SetTextColor(textColor);
								// The label end point is recomputed from a two-point line over the
								// full start–end range.
								double labelStart = start;
								double labelEnd = end;
								_points = this.Model.ComputePoints(context.RegressionCache, 2, labelStart, labelEnd);
								int endX, endY;
								// If the end lies outside the axes, the line is recomputed up to
								// _lastX, the last x drawn; if that also fails, endX and endY stay
								// 0.
								if (!this.TryGetPoint(1, out endX, out endY))
								{
									labelEnd = _lastX;
									_points = this.Model.ComputePoints(context.RegressionCache, 2, labelStart, labelEnd);
									this.TryGetPoint(1, out endX, out endY);
								}
								int margin = context.LabelMargin;
								int labelWidth = _label.Width;
								int labelHeight = _label.Height;
								// The label's right edge sits margin pixels left of the end point
								// and it is centred vertically on it.
								int labelLeft = endX - margin - labelWidth;
								int labelTop = endY - labelHeight / 2;
								// The label is kept at least margin below the plot top and no
								// lower than the plot bottom.
								labelTop = Math.Max(labelTop, top + margin);
								if (labelTop + labelHeight > bottom)
									labelTop = bottom - labelHeight;
								_label.Left = labelLeft;
								_label.Top = labelTop;
								renderer.RenderElement(_label);
								ShapeWrapper shape = labelView.Shape;
								// A moved label is shifted by its offsets as fractions of the plot
								// size and rendered a second time at the new place.
								if (!shape.HasDefaultPosition)
								{
									double offsetX = shape.OffsetX;
									double offsetY = shape.OffsetY;
									_label.Left += (int)(offsetX * renderer.GetPlotWidth());
									_label.Top += (int)(offsetY * renderer.GetPlotHeight());
									renderer.RenderElement(_label);
								}
							}
						}
					}
					if (!hasLabel)
						_label = null;
				}
				else
				{
					// Clearing the polyline makes HasLine false so RenderLine draws nothing.
					_polyline = null;
				}
			}
			finally
			{
				// Axes and points are cleared so they aren't kept between passes.
				_xAxis = null;
				_yAxis = null;
				_points = null;
				context.RegressionCache.End();
			}
		}

		/// <summary>
		/// Draws the polyline as a curve with a pen built from the trend line's line format.
		/// </summary>
		private void RenderLine(RefreshContext context)
		{
			if (this.HasLine)
			{
				ShapeRenderer canvas = context.Canvas;
				LineFormat pen = context.CreatePen(this.View.Format.Line, 1584f, ArrowKind.Round, LineKind.Line2);
				canvas.DrawCurve(pen, _polyline);
			}
		}

		/// <summary>
		/// Uses the fill and line of the trend line label's own format.
		/// </summary>
		private void RenderLabel(RefreshContext context)
		{
			if (this.HasLabel)
			{
				IChartFormat format = this.View.DataLabel.Format;
				_label.Render(context, format.Fill, format.Line);
			}
		}

		/// <summary>
		/// The visible trend lines of one series.
		/// </summary>
		internal class TrendLineCollection
		{
			private readonly SeriesRenderer _owner;
			private readonly List<TrendLine> _lines;

			internal TrendLineCollection(SeriesRenderer owner)
			{
				_owner = owner;
				_lines = new List<TrendLine>();
			}

			internal ChartRenderer Context
			{
				get { return this.Owner.PlotArea; }
			}

			internal int Count
			{
				get { return _lines.Count; }
			}

			internal SeriesModel SeriesData
			{
				get { return _owner.SeriesData; }
			}

			internal SeriesRenderer Owner
			{
				get { return _owner; }
			}

			internal void Load()
			{
				TrendLineModelList models = this.SeriesData.TrendLines;
				int count = models.Count;
				for (int index = 0; index < count; index++)
				{
					TrendLineModel model = models[index];
					// Hidden trend lines get no object, so they are never computed or drawn.
					if (model.IsVisible)
					{
						TrendLine line = new TrendLine(this);
						line.Load(model);
						_lines.Add(line);
					}
				}
			}

			/// <summary>
			/// Called from Prepare after the series is rendered.
			/// </summary>
			internal void ComputeAll(RefreshContext context)
			{
				int count = this.Count;
				for (int index = 0; index < count; index++)
					_lines[index].Compute(context);
			}

			internal void RenderLines(RefreshContext context)
			{
				int count = this.Count;
				for (int index = 0; index < count; index++)
					_lines[index].RenderLine(context);
			}

			internal void RenderLabels(RefreshContext context)
			{
				int count = this.Count;
				for (int index = 0; index < count; index++)
					_lines[index].RenderLabel(context);
			}
		}

		/// <summary>
		/// Label element for a trend line; it reports the DataLabel element kind and its own item
		/// kind.
		/// </summary>
		private class TrendLineLabel : ChartElement
		{
			private readonly TrendLine _owner;
			private DataLabelsView _dataLabels;

			internal TrendLineLabel(TrendLine owner)
			{
				_owner = owner;
			}

			internal override ElementKind GetElementKind()
			{
				return ElementKind.DataLabel;
			}

			internal void SetPoint(DataLabelsView dataLabels)
			{
				_dataLabels = dataLabels;
			}

			protected override ItemKind GetItemKind()
			{
				return ItemKind.TrendLineLabel;
			}
		}
	}
}
