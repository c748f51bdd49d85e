using System;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;

/// <summary>
/// The scale of a chart axis: the values (or category numbers, 1 to the number of categories) it
/// runs over, its tick unit, and the pixels it takes in the plot, so that a value maps to the
/// pixel it is drawn at. A category axis puts each category in the middle of its slot when the
/// axis crosses between categories, else on a tick mark.
/// </summary>
internal class AxisScale
{
	private readonly AxisType type;
	private bool category;
	private bool dateAxis;
	private bool logScale;
	private double logBase = 10.0;
	private double minimum;
	private double maximum = 1.0;
	private double majorUnit = 0.2;
	private bool fixedBounds;
	private bool reversed;
	private bool between = true;
	private int categoryCount;
	private float start;
	private float end = 1f;
	private bool vertical;
	private int crossPosition;
	private double crossValue;

	internal AxisScale(AxisType type)
	{
		this.type = type;
	}

	/// <summary>
	/// A scale from 0 to 1 over a rectangle, used when a chart has no axis of the kind asked for.
	/// </summary>
	internal static AxisScale ForBounds(AxisType type, RectF bounds)
	{
		AxisScale scale = new AxisScale(type);
		scale.vertical = type == AxisType.Value;
		scale.SetPixels(scale.vertical ? bounds.Bottom() : bounds.Left(), scale.vertical ? bounds.Top() : bounds.Right());
		return scale;
	}

	internal AxisType Type { get { return this.type; } }
	internal bool IsCategory { get { return this.category; } }
	internal bool IsDateAxis { get { return this.dateAxis; } }
	internal bool IsReversed { get { return this.reversed; } }
	internal bool IsVertical { get { return this.vertical; } }
	internal bool HasFixedBounds { get { return this.fixedBounds; } }
	internal double Minimum { get { return this.minimum; } }
	internal double Maximum { get { return this.maximum; } }
	internal double MajorUnit { get { return this.majorUnit; } }
	internal int CategoryCount { get { return this.categoryCount; } }
	internal bool IsBetweenCategories { get { return this.between; } }

	/// <summary>
	/// An axis of categories 1 to count.
	/// </summary>
	internal void SetCategories(int count, bool between, bool reversed, bool vertical, bool dateAxis)
	{
		this.category = true;
		this.dateAxis = dateAxis;
		this.logScale = false;
		this.categoryCount = Math.Max(0, count);
		this.between = between;
		this.reversed = reversed;
		this.vertical = vertical;
		this.fixedBounds = false;
		this.minimum = 1.0;
		this.maximum = Math.Max(1, count);
		this.majorUnit = 1.0;
	}

	/// <summary>
	/// An axis of values: the axis' own bounds and unit where it has them, else bounds and a unit
	/// chosen to hold the data with a little room above it; bars and areas stand on zero, so
	/// zero is kept on their axis.
	/// </summary>
	internal void SetValues(IAxis axis, double dataMin, double dataMax, bool includeZero, bool vertical)
	{
		this.category = false;
		this.dateAxis = false;
		this.vertical = vertical;
		this.reversed = axis != null && axis.ReversePlotOrder;
		this.logScale = axis != null && axis.ScaleType == ScaleType.Logarithmic;
		this.logBase = axis != null && axis.LogBase > 1.0 ? axis.LogBase : 10.0;
		bool autoMin = axis == null || axis.MinimumScaleIsAuto;
		bool autoMax = axis == null || axis.MaximumScaleIsAuto;
		bool autoUnit = axis == null || axis.MajorUnitIsAuto;
		this.fixedBounds = !autoMin || !autoMax;
		double min = dataMin;
		double max = dataMax;
		if (double.IsNaN(min) || double.IsNaN(max))
		{
			min = 0.0;
			max = 1.0;
		}
		if (this.logScale)
		{
			min = min > 0 ? Math.Pow(this.logBase, Math.Floor(Math.Log(min, this.logBase))) : 1.0;
			max = max > 0 ? Math.Pow(this.logBase, Math.Ceiling(Math.Log(max, this.logBase))) : this.logBase;
			if (max <= min)
			{
				max = min * this.logBase;
			}
			this.majorUnit = this.logBase;
		}
		else
		{
			if (includeZero || (min > 0 && max > 0 && (max - min) / max >= 1.0 / 6.0))
			{
				min = Math.Min(min, 0.0);
			}
			if (includeZero || (min < 0 && max < 0 && (max - min) / -min >= 1.0 / 6.0))
			{
				max = Math.Max(max, 0.0);
			}
			if (min == max)
			{
				if (min == 0.0)
				{
					max = 1.0;
				}
				else if (min > 0)
				{
					min = 0.0;
				}
				else
				{
					max = 0.0;
				}
			}
			double fixedMin = autoMin ? min : axis.MinimumScale;
			double fixedMax = autoMax ? max : axis.MaximumScale;
			this.majorUnit = autoUnit ? NiceUnit(Math.Max(fixedMax, max) - Math.Min(fixedMin, min)) : Math.Abs(axis.MajorUnit);
			if (this.majorUnit <= 0)
			{
				this.majorUnit = 1.0;
			}
			// Room above the data: the data's top plus a twentieth of its span, rounded up to a
			// tick (data up to 5 with a unit of 1 gets an axis up to 6).
			double span = max - min;
			min = min < 0 ? Math.Floor((min - span * 0.05) / this.majorUnit) * this.majorUnit : Math.Floor(min / this.majorUnit) * this.majorUnit;
			max = max > 0 ? Math.Ceiling((max + span * 0.05) / this.majorUnit) * this.majorUnit : Math.Ceiling(max / this.majorUnit) * this.majorUnit;
		}
		this.minimum = autoMin ? min : axis.MinimumScale;
		this.maximum = autoMax ? max : axis.MaximumScale;
		if (this.maximum <= this.minimum)
		{
			this.maximum = this.minimum + this.majorUnit;
		}
		this.crossValue = 0.0;
	}

	/// <summary>
	/// A tick unit of 1, 2 or 5 times a power of ten that cuts a span in five to ten steps.
	/// </summary>
	private static double NiceUnit(double span)
	{
		if (span <= 0 || double.IsNaN(span) || double.IsInfinity(span))
		{
			return 1.0;
		}
		double raw = span / 5.0;
		double power = Math.Pow(10.0, Math.Floor(Math.Log10(raw)));
		double fraction = raw / power;
		double nice = fraction <= 1.0 ? 1.0 : fraction <= 2.0 ? 2.0 : fraction <= 5.0 ? 5.0 : 10.0;
		return nice * power;
	}

	/// <summary>
	/// Where the other axis crosses this one, in this axis' units.
	/// </summary>
	internal void SetCross(AxisCrosses crosses, double crossesAt)
	{
		switch (crosses)
		{
		case AxisCrosses.Maximum:
			this.crossValue = this.category ? this.categoryCount + (this.between ? 0.5 : 0.0) : this.maximum;
			break;
		case AxisCrosses.Minimum:
			this.crossValue = this.category ? (this.between ? 0.5 : 1.0) : this.minimum;
			break;
		case AxisCrosses.Custom:
			this.crossValue = Math.Max(this.minimum, Math.Min(this.maximum, crossesAt));
			break;
		default:
			this.crossValue = this.category ? (this.between ? 0.5 : 1.0) : Math.Max(this.minimum, Math.Min(this.maximum, this.logScale ? this.minimum : 0.0));
			break;
		}
	}

	internal double CrossValue
	{
		get { return this.crossValue; }
	}

	/// <summary>
	/// The pixel, across this axis, where this axis is drawn (where the other axis crosses it).
	/// </summary>
	internal void SetCrossPosition(int pixel)
	{
		this.crossPosition = pixel;
	}

	internal int CrossPosition()
	{
		return this.crossPosition;
	}

	/// <summary>
	/// The value bars and areas stand on: where the category axis crosses.
	/// </summary>
	internal double GetCrossValue(bool stacked)
	{
		if (this.logScale)
		{
			return this.minimum;
		}
		return Math.Max(this.minimum, Math.Min(this.maximum, stacked ? 0.0 : this.crossValue));
	}

	internal void SetPixels(float start, float end)
	{
		this.start = start;
		this.end = end;
	}

	internal float Start { get { return this.start; } }
	internal float End { get { return this.end; } }

	/// <summary>
	/// Where a value lies along the axis, from 0 (the start) to 1 (the end).
	/// </summary>
	internal double ToFraction(double value)
	{
		double t;
		if (this.category)
		{
			int n = Math.Max(1, this.categoryCount);
			if (this.between)
			{
				t = (value - 0.5) / n;
			}
			else
			{
				t = n > 1 ? (value - 1.0) / (n - 1) : 0.5;
			}
		}
		else if (this.logScale)
		{
			t = value > 0 ? (Math.Log(value) - Math.Log(this.minimum)) / (Math.Log(this.maximum) - Math.Log(this.minimum)) : -1.0;
		}
		else
		{
			t = (value - this.minimum) / (this.maximum - this.minimum);
		}
		if (this.reversed)
		{
			t = 1.0 - t;
		}
		if (double.IsNaN(t))
		{
			return 0.0;
		}
		// Far-off values are kept to a few plot sizes, so the pixel fits in an int.
		return Math.Max(-100.0, Math.Min(100.0, t));
	}

	internal int ToPixel(double value)
	{
		return (int)Math.Round(this.start + this.ToFraction(value) * (this.end - this.start));
	}

	/// <summary>
	/// The first points of a series that the axis shows (a category axis shows one point a
	/// category).
	/// </summary>
	internal int ClampCount(int count)
	{
		return this.category ? Math.Min(count, this.categoryCount) : count;
	}

	internal int VisibleCount(int count)
	{
		return this.ClampCount(count);
	}

	internal bool Contains(double value, bool includeMinimum, bool includeMaximum)
	{
		double low = this.category ? (this.between ? 0.5 : 1.0) : this.minimum;
		double high = this.category ? this.categoryCount + (this.between ? 0.5 : 0.0) : this.maximum;
		return (includeMinimum ? value >= low : value > low) && (includeMaximum ? value <= high : value < high);
	}

	internal bool IsInRange(double value)
	{
		return this.Contains(value, true, true);
	}

	internal bool IsBelow(double value)
	{
		return value < (this.category ? 1.0 : this.minimum);
	}

	internal bool IsAbove(double value)
	{
		return value > (this.category ? this.categoryCount : this.maximum);
	}

	internal void ClampRange(ref double from, ref double to)
	{
		from = Math.Max(from, this.minimum);
		to = Math.Min(to, this.maximum);
	}

	/// <summary>
	/// The pixels one category takes (on a value axis, one unit of it).
	/// </summary>
	internal double CategoryWidth(double category)
	{
		if (this.category)
		{
			int slots = this.between ? Math.Max(1, this.categoryCount) : Math.Max(1, this.categoryCount - 1);
			return Math.Abs(this.end - this.start) / slots;
		}
		return Math.Abs(this.ToPixel(category + 1.0) - this.ToPixel(category));
	}

	/// <summary>
	/// The values ticks are drawn at: every category edge (or category) on a category axis,
	/// every unit from the minimum on a value axis.
	/// </summary>
	internal List<double> GetTicks(double unit)
	{
		List<double> ticks = new List<double>();
		if (this.category)
		{
			double first = this.between ? 0.5 : 1.0;
			int count = this.between ? this.categoryCount + 1 : this.categoryCount;
			for (int i = 0; i < count; i++)
			{
				ticks.Add(first + i);
			}
			return ticks;
		}
		if (this.logScale)
		{
			for (double v = this.minimum; v <= this.maximum * 1.000001 && ticks.Count < 1000; v *= this.logBase)
			{
				ticks.Add(v);
			}
			return ticks;
		}
		if (unit <= 0)
		{
			return ticks;
		}
		int steps = (int)Math.Floor((this.maximum - this.minimum) / unit + 1e-9);
		for (int i = 0; i <= steps && i < 1000; i++)
		{
			ticks.Add(this.minimum + i * unit);
		}
		return ticks;
	}

	/// <summary>
	/// Maps a category number and a value to a point of a radar plot: the categories go round
	/// the plot's centre clockwise from the top, and a value's distance from the centre grows
	/// from the value axis' minimum to its maximum at the plot's radius.
	/// </summary>
	internal class PointMapper
	{
		private readonly AxisScale categories;
		private readonly AxisScale values;
		private readonly int centerX;
		private readonly int centerY;
		private readonly double radius;

		internal PointMapper(AxisScale categories, AxisScale values, CellBounds bounds)
		{
			this.categories = categories;
			this.values = values;
			this.centerX = bounds.Left() + bounds.Width() / 2;
			this.centerY = bounds.Top() + bounds.Height() / 2;
			this.radius = Math.Min(bounds.Width(), bounds.Height()) / 2.0;
		}

		internal int CategoryCount
		{
			get { return Math.Max(1, this.categories.CategoryCount); }
		}

		internal void Map(ShapeRenderer canvas, int index, double value, out int x, out int y, out int labelX, out int labelY)
		{
			double angle = 2.0 * Math.PI * (index % this.CategoryCount) / this.CategoryCount - Math.PI / 2.0;
			double t = (value - this.values.Minimum) / (this.values.Maximum - this.values.Minimum);
			if (double.IsNaN(t))
			{
				t = 0.0;
			}
			t = Math.Max(-1.0, Math.Min(2.0, t));
			double r = this.radius * t;
			x = this.centerX + (int)Math.Round(r * Math.Cos(angle));
			y = this.centerY + (int)Math.Round(r * Math.Sin(angle));
			labelX = x;
			labelY = y;
		}

		internal bool Contains(double value, bool includeMinimum, bool includeMaximum)
		{
			return this.values.Contains(value, includeMinimum, includeMaximum);
		}
	}
}

/// <summary>
/// The axes of a plot: for each axis of each axis group its scale, set from the data of the
/// chart groups plotted on it, the room its tick labels and title take beside the plot, and
/// its drawing: gridlines behind the series, the axis line, tick marks and labels, and titles.
/// </summary>
internal class PlotLayerRenderer
{
	private readonly ChartElement2 plot;
	private readonly List<AxisLayer> layers = new List<AxisLayer>();

	internal PlotLayerRenderer(ChartElement2 plot)
	{
		this.plot = plot;
	}

	/// <summary>
	/// Takes the axes of the chart: a layer for the category and the value axis of each group.
	/// </summary>
	internal void Update(IAxes axes)
	{
		this.layers.Clear();
		AxisGroup2.AxisGroupCollection groups = axes as AxisGroup2.AxisGroupCollection;
		if (groups == null)
		{
			return;
		}
		for (int g = 0; g < groups.Count(); g++)
		{
			AxisAdapter category = groups.GetAxis(AxisType.Category, g);
			AxisAdapter value = groups.GetAxis(AxisType.Value, g);
			if (category != null)
			{
				this.layers.Add(new AxisLayer(groups.GetGroup(g), category, AxisType.Category, g));
			}
			if (value != null)
			{
				this.layers.Add(new AxisLayer(groups.GetGroup(g), value, AxisType.Value, g));
			}
		}
	}

	/// <summary>
	/// The scale of an axis of a group (the first group when none is given).
	/// </summary>
	internal AxisScale GetScale(AxisGroup2 group, AxisType type)
	{
		for (int i = 0; i < this.layers.Count; i++)
		{
			AxisLayer layer = this.layers[i];
			if (layer.Type == type && (group == null ? layer.GroupIndex == 0 : layer.Group == group))
			{
				return layer.Scale;
			}
		}
		return null;
	}

	private AxisLayer Partner(AxisLayer layer)
	{
		for (int i = 0; i < this.layers.Count; i++)
		{
			if (this.layers[i].Group == layer.Group && this.layers[i].Type != layer.Type)
			{
				return this.layers[i];
			}
		}
		return null;
	}

	/// <summary>
	/// A step of the plot's arrangement: the scales from the data (Layer2, Axes), the tick
	/// labels measured (Layer5, Axes), or the scales laid over the plot's current inner bounds.
	/// </summary>
	internal void Arrange(RefreshContext context, ChartLayer layer)
	{
		switch (layer)
		{
		case ChartLayer.Layer2:
			this.ComputeScales();
			break;
		case ChartLayer.Layer5:
			this.MeasureLabels(context);
			break;
		case ChartLayer.Axes:
			this.ComputeScales();
			this.MeasureLabels(context);
			break;
		default:
			this.Place(context.InnerBounds);
			break;
		}
	}

	internal void Arrange(RefreshContext context, ArrowPass pass)
	{
		this.ArrangeArrows(context, pass);
	}

	/// <summary>
	/// Each shown axis asks for room beside the plot for its tick marks, labels and title.
	/// </summary>
	internal void ArrangeArrows(RefreshContext context, ArrowPass pass)
	{
		for (int i = 0; i < this.layers.Count; i++)
		{
			AxisLayer layer = this.layers[i];
			if (!layer.IsShown)
			{
				continue;
			}
			int room = layer.Room(context);
			switch (layer.Side)
			{
			case AxisSide.Left:
				context.AddMargin(room, 0, 0, 0);
				break;
			case AxisSide.Right:
				context.AddMargin(0, 0, room, 0);
				break;
			case AxisSide.Top:
				context.AddMargin(0, room, 0, 0);
				break;
			default:
				context.AddMargin(0, 0, 0, room);
				break;
			}
		}
	}

	private void ComputeScales()
	{
		SeriesRenderer2.SeriesList groups = this.plot.PointStyler();
		for (int i = 0; i < this.layers.Count; i++)
		{
			AxisLayer layer = this.layers[i];
			double min = double.NaN;
			double max = double.NaN;
			int categories = 0;
			bool used = false;
			bool horizontal = false;
			bool scatter = false;
			bool standsOnZero = false;
			bool between = true;
			List<string> names = null;
			for (int g = 0; g < groups.Count; g++)
			{
				Series2 group = groups[g].ChartGroup;
				if (group == null || group.GetAxisGroup() != layer.Group || !group.HasAxes)
				{
					continue;
				}
				ChartModel.DataModel data = groups[g].Data;
				used = true;
				horizontal |= group.IsHorizontal;
				scatter |= group.IsScatter();
				GroupKind kind = group.GetGroupKind();
				standsOnZero |= kind == GroupKind.Area || kind == GroupKind.Bar || kind == GroupKind.Column;
				between &= kind != GroupKind.Area;
				categories = Math.Max(categories, data.CategoryCount);
				if (names == null && data.CategoryNames.Count > 0)
				{
					names = data.CategoryNames;
				}
				if (data.HasValues)
				{
					double low = layer.Type == AxisType.Category ? data.MinX : data.MinY;
					double high = layer.Type == AxisType.Category ? data.MaxX : data.MaxY;
					min = double.IsNaN(min) ? low : Math.Min(min, low);
					max = double.IsNaN(max) ? high : Math.Max(max, high);
				}
			}
			layer.IsUsed = used;
			IAxis axis = layer.Axis;
			bool verticalValue = !horizontal;
			if (layer.Type == AxisType.Category && !scatter)
			{
				bool axisBetween = axis.AxisBetweenCategories && between;
				layer.Scale.SetCategories(categories, axisBetween, axis.ReversePlotOrder, !verticalValue, axis.CategoryType == CategoryType.TimeScale);
				layer.Names = names;
			}
			else
			{
				bool vertical = layer.Type == AxisType.Value ? verticalValue : !verticalValue;
				layer.Scale.SetValues(axis, min, max, layer.Type == AxisType.Value && standsOnZero, vertical);
				layer.Names = null;
			}
			layer.Scale.SetCross(axis.Crosses, axis.CrossesAt);
			if (layer.Type == AxisType.Category && layer.Scale.IsDateAxis)
			{
				for (int g = 0; g < groups.Count; g++)
				{
					if (groups[g].ChartGroup != null && groups[g].ChartGroup.GetAxisGroup() == layer.Group)
					{
						groups[g].Data.UpdateRangeStates(layer.Scale);
					}
				}
			}
		}
		for (int i = 0; i < this.layers.Count; i++)
		{
			this.layers[i].SetSide(this.Partner(this.layers[i]));
		}
	}

	/// <summary>
	/// Lays every scale over the plot's inner bounds, and puts each axis where the other axis of
	/// its group crosses it.
	/// </summary>
	private void Place(RectF inner)
	{
		for (int i = 0; i < this.layers.Count; i++)
		{
			AxisScale scale = this.layers[i].Scale;
			if (scale.IsVertical)
			{
				scale.SetPixels(inner.Bottom(), inner.Top());
			}
			else
			{
				scale.SetPixels(inner.Left(), inner.Right());
			}
		}
		for (int i = 0; i < this.layers.Count; i++)
		{
			AxisLayer layer = this.layers[i];
			AxisLayer partner = this.Partner(layer);
			if (partner != null)
			{
				layer.Scale.SetCrossPosition(partner.Scale.ToPixel(partner.Scale.CrossValue));
			}
			else
			{
				layer.Scale.SetCrossPosition((int)(layer.Scale.IsVertical ? inner.Left() : inner.Bottom()));
			}
		}
	}

	private void MeasureLabels(RefreshContext context)
	{
		ShapeRenderer canvas = context.Canvas;
		if (canvas == null)
		{
			return;
		}
		for (int i = 0; i < this.layers.Count; i++)
		{
			this.layers[i].Measure(canvas, context);
		}
	}

	/// <summary>
	/// Draws a stage of the axes: Stage1 the gridlines (behind the series), Stage0 the axis
	/// lines, tick marks and labels, Stage2 the axis titles. An interaction pass registers the
	/// axes instead.
	/// </summary>
	internal void Render(RefreshContext context, RenderStage stage)
	{
		CellBounds inner = this.plot.InnerBounds();
		for (int i = 0; i < this.layers.Count; i++)
		{
			AxisLayer layer = this.layers[i];
			if (!layer.IsUsed)
			{
				continue;
			}
			if (!context.IsRendering())
			{
				if (stage == RenderStage.Stage0 && layer.IsShown)
				{
					context.Register(layer);
				}
				continue;
			}
			switch (stage)
			{
			case RenderStage.Stage1:
				layer.DrawGridlines(context, inner);
				break;
			case RenderStage.Stage0:
				if (layer.IsShown)
				{
					layer.DrawAxis(context, inner);
				}
				break;
			case RenderStage.Stage2:
				if (layer.IsShown)
				{
					layer.DrawTitle(context, inner);
				}
				break;
			}
		}
	}

	private enum AxisSide
	{
		Left,
		Right,
		Top,
		Bottom,
	}

	/// <summary>
	/// The text of a tick label or an axis title.
	/// </summary>
	private class AxisText : ChartElement
	{
		internal override ElementKind GetElementKind()
		{
			return ElementKind.AxisTitle;
		}

		protected override ItemKind GetItemKind()
		{
			return ItemKind.Item1;
		}
	}

	/// <summary>
	/// One axis: its scale, the side of the plot it is drawn on, its tick labels and title.
	/// </summary>
	private class AxisLayer : IChartElement
	{
		internal readonly AxisGroup2 Group;
		internal readonly AxisAdapter Axis;
		internal readonly AxisType Type;
		internal readonly int GroupIndex;
		internal readonly AxisScale Scale;
		internal bool IsUsed;
		internal List<string> Names;
		internal AxisSide Side;
		private readonly List<AxisText> labels = new List<AxisText>();
		private readonly List<double> labelValues = new List<double>();
		private AxisText title;
		private int labelWidth;
		private int labelHeight;
		private CellBounds band;

		internal AxisLayer(AxisGroup2 group, AxisAdapter axis, AxisType type, int groupIndex)
		{
			this.Group = group;
			this.Axis = axis;
			this.Type = type;
			this.GroupIndex = groupIndex;
			this.Scale = new AxisScale(type);
		}

		internal bool IsShown
		{
			get { return this.IsUsed && this.Axis.HasAxis(); }
		}

		/// <summary>
		/// A vertical axis goes left of the plot (right for the secondary group, or when the other
		/// axis crosses at its maximum), a horizontal one below (above likewise).
		/// </summary>
		internal void SetSide(AxisLayer partner)
		{
			bool far = this.GroupIndex > 0;
			if (partner != null && partner.Axis.Crosses == AxisCrosses.Maximum)
			{
				far = !far;
			}
			if (this.Scale.IsVertical)
			{
				this.Side = far ? AxisSide.Right : AxisSide.Left;
			}
			else
			{
				this.Side = far ? AxisSide.Top : AxisSide.Bottom;
			}
		}

		private int TickLength(RefreshContext context)
		{
			TickMark mark = this.Axis.MajorTickMark;
			return mark == TickMark.Outside || mark == TickMark.Cross ? context.LabelSpacing : 0;
		}

		private bool HasLabels
		{
			get { return this.Axis.TickLabelPosition != TickLabelPosition.None; }
		}

		/// <summary>
		/// The room the axis takes beside the plot: tick marks, the widest (or tallest) label,
		/// spacing, and the title.
		/// </summary>
		internal int Room(RefreshContext context)
		{
			int room = this.TickLength(context);
			if (this.HasLabels)
			{
				room += (this.Scale.IsVertical ? this.labelWidth : this.labelHeight) + context.LabelSpacing;
			}
			if (this.title != null)
			{
				room += (this.Scale.IsVertical ? this.title.GetWidth() : this.title.GetHeight()) + context.LabelSpacing;
			}
			return room;
		}

		private double LabelUnit
		{
			get { return this.Scale.MajorUnit; }
		}

		internal void Measure(ShapeRenderer canvas, RefreshContext context)
		{
			this.labels.Clear();
			this.labelValues.Clear();
			this.labelWidth = this.labelHeight = 0;
			IFont font = this.Axis.TickLabels != null ? this.Axis.TickLabels.Font : null;
			if (this.HasLabels)
			{
				List<double> values = new List<double>();
				if (this.Scale.IsCategory)
				{
					for (int c = 1; c <= this.Scale.CategoryCount; c++)
					{
						values.Add(c);
					}
				}
				else
				{
					values = this.Scale.GetTicks(this.LabelUnit);
				}
				for (int i = 0; i < values.Count; i++)
				{
					AxisText label = new AxisText();
					label.SetText(canvas, font, this.LabelFor(values[i]), 0, 100000, 100000, TextPass.DataLabel);
					this.labels.Add(label);
					this.labelValues.Add(values[i]);
					this.labelWidth = Math.Max(this.labelWidth, label.GetWidth());
					this.labelHeight = Math.Max(this.labelHeight, label.GetHeight());
				}
			}
			this.title = null;
			if (this.Axis.HasTitle)
			{
				IAxisTitle axisTitle = this.Axis.AxisTitle;
				string text = axisTitle != null ? axisTitle.Text : null;
				if (!string.IsNullOrEmpty(text))
				{
					this.title = new AxisText();
					this.title.SetText(canvas, axisTitle.Font, text, this.Scale.IsVertical ? 90 : 0, 100000, 100000, TextPass.Title);
				}
			}
		}

		private string LabelFor(double value)
		{
			if (this.Scale.IsCategory)
			{
				int index = (int)value - 1;
				if (this.Names != null && index >= 0 && index < this.Names.Count && this.Names[index].Length > 0)
				{
					return this.Names[index];
				}
				return ((int)value).ToString(System.Globalization.CultureInfo.CurrentCulture);
			}
			double rounded = Math.Round(value, 10);
			return rounded.ToString("G10", System.Globalization.CultureInfo.CurrentCulture);
		}

		internal void DrawGridlines(RefreshContext context, CellBounds inner)
		{
			ShapeRenderer canvas = context.Canvas;
			if (this.Axis.HasMinorGridlines && !this.Scale.IsCategory)
			{
				LineFormat minor = context.CreatePen(this.Axis.MinorGridlines.Format);
				this.DrawAcross(canvas, minor, inner, this.Scale.GetTicks(this.Axis.MinorUnitIsAuto ? this.Scale.MajorUnit / 5.0 : this.Axis.MinorUnit));
			}
			if (this.Axis.HasMajorGridlines)
			{
				LineFormat major = context.CreatePen(this.Axis.MajorGridlines.Format);
				this.DrawAcross(canvas, major, inner, this.Scale.GetTicks(this.Scale.MajorUnit));
			}
		}

		private void DrawAcross(ShapeRenderer canvas, LineFormat pen, CellBounds inner, List<double> ticks)
		{
			if (pen == null)
			{
				return;
			}
			for (int i = 0; i < ticks.Count; i++)
			{
				int p = this.Scale.ToPixel(ticks[i]);
				if (this.Scale.IsVertical)
				{
					canvas.DrawArc(pen, inner.Left(), p, inner.Right(), p);
				}
				else
				{
					canvas.DrawArc(pen, p, inner.Top(), p, inner.Bottom());
				}
			}
		}

		/// <summary>
		/// The axis line where the other axis crosses it, its tick marks and tick labels.
		/// </summary>
		internal void DrawAxis(RefreshContext context, CellBounds inner)
		{
			ShapeRenderer canvas = context.Canvas;
			LineFormat pen = context.CreatePen(this.Axis.Format);
			int at = this.Scale.CrossPosition();
			bool vertical = this.Scale.IsVertical;
			bool outward = this.Side == AxisSide.Left || this.Side == AxisSide.Top;
			int dir = outward ? -1 : 1;
			int tick = this.TickLength(context);
			if (pen != null)
			{
				if (vertical)
				{
					canvas.DrawArc(pen, at, inner.Top(), at, inner.Bottom());
				}
				else
				{
					canvas.DrawArc(pen, inner.Left(), at, inner.Right(), at);
				}
				TickMark mark = this.Axis.MajorTickMark;
				if (mark != TickMark.None)
				{
					int from = mark == TickMark.Outside ? 0 : -tick;
					int to = mark == TickMark.Inside ? 0 : tick;
					if (mark == TickMark.Inside)
					{
						from = -context.LabelSpacing;
					}
					List<double> ticks = this.Scale.GetTicks(this.Scale.MajorUnit);
					for (int i = 0; i < ticks.Count; i++)
					{
						int p = this.Scale.ToPixel(ticks[i]);
						if (vertical)
						{
							canvas.DrawArc(pen, at + dir * from, p, at + dir * to, p);
						}
						else
						{
							canvas.DrawArc(pen, p, at + dir * from, p, at + dir * to);
						}
					}
				}
			}
			int offset = tick + context.LabelSpacing;
			int minX = int.MaxValue, minY = int.MaxValue, maxX = int.MinValue, maxY = int.MinValue;
			for (int i = 0; i < this.labels.Count; i++)
			{
				AxisText label = this.labels[i];
				int p = this.Scale.ToPixel(this.labelValues[i]);
				int w = label.GetWidth();
				int h = label.GetHeight();
				int x, y;
				if (vertical)
				{
					x = outward ? at - offset - w : at + offset;
					y = p - h / 2;
				}
				else
				{
					x = p - w / 2;
					y = outward ? at - offset - h : at + offset;
				}
				label.Left = x;
				label.Top = y;
				label.Render(context, null, null);
				minX = Math.Min(minX, x);
				minY = Math.Min(minY, y);
				maxX = Math.Max(maxX, x + w);
				maxY = Math.Max(maxY, y + h);
			}
			this.band = this.labels.Count > 0 ? CellBounds.ᜀ(minX, minY, maxX, maxY) : (vertical ? new CellBounds(at - 2, inner.Top(), 4, inner.Height()) : new CellBounds(inner.Left(), at - 2, inner.Width(), 4));
		}

		internal void DrawTitle(RefreshContext context, CellBounds inner)
		{
			if (this.title == null)
			{
				return;
			}
			int w = this.title.GetWidth();
			int h = this.title.GetHeight();
			int room = this.Room(context) - (this.Scale.IsVertical ? w : h);
			int at = this.Scale.CrossPosition();
			switch (this.Side)
			{
			case AxisSide.Left:
				this.title.Left = at - room - w;
				this.title.Top = inner.Top() + (inner.Height() - h) / 2;
				break;
			case AxisSide.Right:
				this.title.Left = at + room;
				this.title.Top = inner.Top() + (inner.Height() - h) / 2;
				break;
			case AxisSide.Top:
				this.title.Left = inner.Left() + (inner.Width() - w) / 2;
				this.title.Top = at - room - h;
				break;
			default:
				this.title.Left = inner.Left() + (inner.Width() - w) / 2;
				this.title.Top = at + room;
				break;
			}
			IChartFormat format = this.Axis.AxisTitle != null ? this.Axis.AxisTitle.Format : null;
			this.title.Render(context, format != null ? format.Fill : null, format != null ? format.Line : null);
		}

		ItemKind IChartElement.Kind()
		{
			return ItemKind.Item1;
		}

		void IChartElement.AddOutline(IDrawTarget target)
		{
			target.Add(this.band, DrawMode.Mode9);
		}

		bool IChartElement.HitTest(int x, int y)
		{
			return this.band.Contains(x, y);
		}
	}
}
