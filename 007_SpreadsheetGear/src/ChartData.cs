using System;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Charts;

/// <summary>
/// Where a point lies against the range of a date axis.
/// </summary>
internal enum ValueRange
{
	Inside = 0,
	Below = 1,
	Above = 2,
}

/// <summary>
/// One point of a series as it is plotted: its category (or x value), its value (stacked, or as
/// a percentage in a 100 % chart), the value it stands on when stacked (Y2, or a bubble's size),
/// and whether it is a number, a blank, an error or hidden.
/// </summary>
internal struct PlotValue
{
	internal double X;
	internal double Y;
	internal double Y2;
	internal bool HasY2;
	internal bool IsNumber;
	internal bool IsBlank;
	internal bool IsError;
	internal bool IsHidden;
	internal int Index;
	internal ValueRange RangeState;

	internal class PlotValueList
	{
		private readonly List<PlotValue> items = new List<PlotValue>();

		internal int Count
		{
			get { return this.items.Count; }
		}

		internal PlotValue this[int index]
		{
			get { return this.items[index]; }
			set { this.items[index] = value; }
		}

		internal void Add(PlotValue value)
		{
			this.items.Add(value);
		}
	}
}

/// <summary>
/// The data of a chart group as the renderer plots it, read from the series of the group: the
/// points of each series (stacked where the group stacks), their error bars and trendlines, the
/// number and names of the categories, and the range the values take.
/// </summary>
internal static class ChartModel
{
	internal class DataModel
	{
		private readonly Series2 group;
		private readonly SeriesModel.SeriesModelList series = new SeriesModel.SeriesModelList();
		private readonly List<string> categoryNames = new List<string>();
		private double maxBubbleSize;
		private double maxAbsBubbleSize;
		private int categoryCount;
		private double minX = double.NaN;
		private double maxX = double.NaN;
		private double minY = double.NaN;
		private double maxY = double.NaN;

		internal DataModel(Series2 group)
		{
			this.group = group;
			this.Load();
		}

		internal Series2 Group
		{
			get { return this.group; }
		}

		internal SeriesModel.SeriesModelList Series
		{
			get { return this.series; }
		}

		internal double MaxBubbleSize
		{
			get { return this.maxBubbleSize; }
		}

		internal double MaxAbsBubbleSize
		{
			get { return this.maxAbsBubbleSize; }
		}

		internal int CategoryCount
		{
			get { return this.categoryCount; }
		}

		internal List<string> CategoryNames
		{
			get { return this.categoryNames; }
		}

		internal bool HasValues
		{
			get { return !double.IsNaN(this.minY); }
		}

		internal double MinX { get { return this.minX; } }
		internal double MaxX { get { return this.maxX; } }
		internal double MinY { get { return this.minY; } }
		internal double MaxY { get { return this.maxY; } }

		/// <summary>
		/// Reads the values of every series of the group again.
		/// </summary>
		internal void Load()
		{
			this.series.Clear();
			this.categoryNames.Clear();
			this.maxBubbleSize = this.maxAbsBubbleSize = 0.0;
			this.categoryCount = 0;
			this.minX = this.maxX = this.minY = this.maxY = double.NaN;
			List<ChartSeriesView> views = this.group.GetSeries();
			bool scatter = this.group.IsScatter();
			bool bubble = this.group.IsBubble();
			bool stacked = this.group.IsStacked;
			bool percent = this.group.Is100;
			List<double> positive = new List<double>();
			List<double> negative = new List<double>();
			for (int s = 0; s < views.Count; s++)
			{
				ChartSeriesView view = views[s];
				object[] values = view.Evaluate(((ISeries)view).Values);
				object[] xValues = view.Evaluate(((ISeries)view).XValues);
				object[] sizes = bubble ? view.Evaluate(((ISeries)view).BubbleSizes) : null;
				if (s == 0)
				{
					for (int i = 0; i < xValues.Length; i++)
					{
						this.categoryNames.Add(xValues[i] == null ? "" : Convert.ToString(xValues[i], System.Globalization.CultureInfo.CurrentCulture));
					}
				}
				SeriesModel model = new SeriesModel(s, view);
				for (int i = 0; i < values.Length; i++)
				{
					PlotValue point = new PlotValue();
					point.Index = i;
					point.X = i + 1;
					if (scatter && i < xValues.Length && xValues[i] is double)
					{
						point.X = (double)xValues[i];
					}
					object item = values[i];
					if (item == null || (item is string && ((string)item).Length == 0))
					{
						point.IsBlank = true;
					}
					else if (item is ValueError)
					{
						point.IsError = true;
					}
					else
					{
						point.IsNumber = true;
						point.Y = item is double ? (double)item : 0.0;
					}
					if (bubble)
					{
						object size = sizes != null && i < sizes.Length ? sizes[i] : null;
						point.Y2 = size is double ? (double)size : 0.0;
						this.maxBubbleSize = Math.Max(this.maxBubbleSize, point.Y2);
						this.maxAbsBubbleSize = Math.Max(this.maxAbsBubbleSize, Math.Abs(point.Y2));
					}
					if (stacked)
					{
						while (positive.Count <= i)
						{
							positive.Add(0.0);
							negative.Add(0.0);
						}
						// Values above zero stack on the values above zero, values below on those
						// below, as each bar grows from the axis.
						double value = point.IsNumber ? point.Y : 0.0;
						List<double> stack = value < 0 ? negative : positive;
						point.Y2 = stack[i];
						point.HasY2 = true;
						stack[i] += value;
						point.Y = stack[i];
					}
					model.Totals.Add(point);
					model.Values.Add(point);
				}
				this.categoryCount = Math.Max(this.categoryCount, values.Length);
				this.series.Add(model);
			}
			if (stacked && percent)
			{
				this.ToPercent(positive, negative);
			}
			for (int s = 0; s < this.series.Count; s++)
			{
				SeriesModel model = this.series[s];
				model.LoadExtras(this.group);
				PlotValue.PlotValueList values = model.Values;
				for (int i = 0; i < values.Count; i++)
				{
					PlotValue point = values[i];
					if (point.IsNumber)
					{
						this.Include(ref this.minX, ref this.maxX, point.X);
						this.Include(ref this.minY, ref this.maxY, point.Y);
						if (point.HasY2)
						{
							this.Include(ref this.minY, ref this.maxY, point.Y2);
						}
						model.IncludeErrorBars(i, ref this.minY, ref this.maxY);
					}
				}
			}
		}

		/// <summary>
		/// In a 100 % chart each category's stack is shown as parts of the category's total.
		/// </summary>
		private void ToPercent(List<double> positive, List<double> negative)
		{
			for (int s = 0; s < this.series.Count; s++)
			{
				PlotValue.PlotValueList values = this.series[s].Values;
				for (int i = 0; i < values.Count; i++)
				{
					double total = positive[i] - negative[i];
					if (total == 0.0)
					{
						continue;
					}
					PlotValue point = values[i];
					point.Y = point.Y * 100.0 / total;
					point.Y2 = point.Y2 * 100.0 / total;
					values[i] = point;
				}
			}
		}

		private void Include(ref double min, ref double max, double value)
		{
			if (double.IsNaN(value) || double.IsInfinity(value))
			{
				return;
			}
			min = double.IsNaN(min) ? value : Math.Min(min, value);
			max = double.IsNaN(max) ? value : Math.Max(max, value);
		}

		/// <summary>
		/// Marks the points that lie outside the range of a date axis.
		/// </summary>
		internal void UpdateRangeStates(AxisScale scale)
		{
			for (int s = 0; s < this.series.Count; s++)
			{
				PlotValue.PlotValueList values = this.series[s].Values;
				for (int i = 0; i < values.Count; i++)
				{
					PlotValue point = values[i];
					point.RangeState = scale.IsBelow(point.X) ? ValueRange.Below : scale.IsAbove(point.X) ? ValueRange.Above : ValueRange.Inside;
					values[i] = point;
				}
			}
		}
	}

	internal class SeriesModel
	{
		private readonly int index;
		private readonly ChartSeriesView view;
		private readonly PlotValue.PlotValueList values = new PlotValue.PlotValueList();
		private readonly SeriesTotals totals = new SeriesTotals();
		private readonly ErrorBarModel.ErrorBarModelList errorBars = new ErrorBarModel.ErrorBarModelList();
		private readonly TrendLineModel.TrendLineModelList trendLines = new TrendLineModel.TrendLineModelList();

		internal SeriesModel(int index, ChartSeriesView view)
		{
			this.index = index;
			this.view = view;
		}

		internal int Index { get { return this.index; } }
		internal ChartSeriesView View { get { return this.view; } }
		internal PlotValue.PlotValueList Values { get { return this.values; } }
		internal SeriesTotals Totals { get { return this.totals; } }
		internal bool HasErrorBars { get { return this.errorBars.Count > 0; } }
		internal ErrorBarModel.ErrorBarModelList ErrorBars { get { return this.errorBars; } }
		internal bool HasTrendLines { get { return this.trendLines.Count > 0; } }
		internal TrendLineModel.TrendLineModelList TrendLines { get { return this.trendLines; } }

		/// <summary>
		/// The error bars (a model for each side that is shown) and the trendlines of the series.
		/// </summary>
		internal void LoadExtras(Series2 group)
		{
			ISeries series = this.view;
			if (series.HasErrorBars)
			{
				ChartSeriesView.ErrorBarGroup bars = this.view.ErrorBarState();
				this.AddErrorBars(bars, ErrorBarDirection.Y, ErrorBarKind.YPlus, ErrorBarKind.YMinus);
				if (group.IsScatter())
				{
					this.AddErrorBars(bars, ErrorBarDirection.X, ErrorBarKind.XPlus, ErrorBarKind.XMinus);
				}
			}
			ITrendlines trendlines = series.Trendlines;
			for (int i = 0; i < trendlines.Count; i++)
			{
				this.trendLines.Add(new TrendLineModel(this, (ChartSeriesView.TrendlineView)trendlines[i], group.IsCategory()));
			}
		}

		private void AddErrorBars(ChartSeriesView.ErrorBarGroup bars, ErrorBarDirection direction, ErrorBarKind plus, ErrorBarKind minus)
		{
			if (!bars.IsVisible(direction))
			{
				return;
			}
			ChartSeriesView.ErrorBarView bar = bars.Get(direction);
			if (bar.Include == ErrorBarInclude.PlusValues || bar.Include == ErrorBarInclude.Both)
			{
				this.errorBars.Add(new ErrorBarModel(this, bar, plus));
			}
			if (bar.Include == ErrorBarInclude.MinusValues || bar.Include == ErrorBarInclude.Both)
			{
				this.errorBars.Add(new ErrorBarModel(this, bar, minus));
			}
		}

		internal void IncludeErrorBars(int index, ref double min, ref double max)
		{
			for (int i = 0; i < this.errorBars.Count; i++)
			{
				ErrorBarModel bar = this.errorBars[i];
				if (bar.Kind == ErrorBarKind.YPlus || bar.Kind == ErrorBarKind.YMinus)
				{
					double low, high;
					SortOrder status;
					bar.GetBounds(index, out low, out high, out status);
					if (status == SortOrder.Ascending)
					{
						min = double.IsNaN(min) ? low : Math.Min(min, low);
						max = double.IsNaN(max) ? high : Math.Max(max, high);
					}
				}
			}
		}

		/// <summary>
		/// The sums of a series' numbers (a pie's slices are parts of the absolute sum).
		/// </summary>
		internal class SeriesTotals
		{
			internal double Sum;
			internal double AbsoluteSum;
			internal double SumOfSquares;
			internal int Count;

			internal void Add(PlotValue point)
			{
				if (point.IsNumber)
				{
					double value = point.HasY2 ? point.Y - point.Y2 : point.Y;
					this.Sum += value;
					this.AbsoluteSum += Math.Abs(value);
					this.SumOfSquares += value * value;
					this.Count++;
				}
			}

			internal double Mean
			{
				get { return this.Count > 0 ? this.Sum / this.Count : 0.0; }
			}

			/// <summary>
			/// The standard deviation of the values (of a sample).
			/// </summary>
			internal double StDev
			{
				get
				{
					if (this.Count < 2)
					{
						return 0.0;
					}
					double variance = (this.SumOfSquares - this.Sum * this.Sum / this.Count) / (this.Count - 1);
					return Math.Sqrt(Math.Max(0.0, variance));
				}
			}
		}

		internal class SeriesModelList
		{
			private readonly List<SeriesModel> items = new List<SeriesModel>();

			internal int Count { get { return this.items.Count; } }

			internal SeriesModel this[int index] { get { return this.items[index]; } }

			internal void Add(SeriesModel item) { this.items.Add(item); }

			internal void Clear() { this.items.Clear(); }
		}

		/// <summary>
		/// One side of the error bars of a series: from each point up (plus) or down (minus) by a
		/// fixed amount, a percentage of the point, a number of standard deviations or standard
		/// errors of the series, or the point's own custom amount.
		/// </summary>
		internal class ErrorBarModel
		{
			private readonly SeriesModel series;
			private readonly ChartSeriesView.ErrorBarView view;
			private readonly ErrorBarKind kind;
			private object[] custom;

			internal ErrorBarModel(SeriesModel series, ChartSeriesView.ErrorBarView view, ErrorBarKind kind)
			{
				this.series = series;
				this.view = view;
				this.kind = kind;
				if (view.Type == ErrorBarType.Custom)
				{
					object source = this.IsPlus ? view.PlusValues : view.MinusValues;
					this.custom = series.View.Evaluate(source);
				}
			}

			internal ChartSeriesView.ErrorBarView View { get { return this.view; } }

			internal ErrorBarKind Kind { get { return this.kind; } }

			private bool IsPlus
			{
				get { return this.kind == ErrorBarKind.YPlus || this.kind == ErrorBarKind.XPlus; }
			}

			private bool IsX
			{
				get { return this.kind == ErrorBarKind.XPlus || this.kind == ErrorBarKind.XMinus; }
			}

			/// <summary>
			/// The span of the bar of a point; the status is Ascending when the point has one.
			/// </summary>
			internal void GetBounds(int index, out double low, out double high, out SortOrder status)
			{
				low = high = 0.0;
				status = SortOrder.Descending;
				if (index >= this.series.Values.Count)
				{
					return;
				}
				PlotValue point = this.series.Values[index];
				if (!point.IsNumber)
				{
					return;
				}
				double value = this.IsX ? point.X : point.Y;
				double own = this.IsX ? point.X : (point.HasY2 ? point.Y - point.Y2 : point.Y);
				double amount;
				double center = value;
				SeriesTotals totals = this.series.Totals;
				switch (this.view.Type)
				{
				case ErrorBarType.Percent:
					amount = Math.Abs(own) * this.view.Amount / 100.0;
					break;
				case ErrorBarType.StDev:
					// Standard deviation bars stand on the mean of the series, not on the point.
					amount = totals.StDev * this.view.Amount;
					center = point.HasY2 ? point.Y2 + totals.Mean : totals.Mean;
					break;
				case ErrorBarType.StError:
					amount = totals.Count > 0 ? totals.StDev / Math.Sqrt(totals.Count) : 0.0;
					break;
				case ErrorBarType.Custom:
					object item = this.custom != null && this.custom.Length > 0 ? this.custom[Math.Min(index, this.custom.Length - 1)] : null;
					if (!(item is double))
					{
						return;
					}
					amount = (double)item;
					break;
				default:
					amount = this.view.Amount;
					break;
				}
				if (this.IsPlus)
				{
					low = center;
					high = center + amount;
				}
				else
				{
					low = center - amount;
					high = center;
				}
				if (low > high)
				{
					double swap = low;
					low = high;
					high = swap;
				}
				status = SortOrder.Ascending;
			}

			internal class ErrorBarModelList
			{
				private readonly List<ErrorBarModel> items = new List<ErrorBarModel>();

				internal int Count { get { return this.items.Count; } }

				internal ErrorBarModel this[int index] { get { return this.items[index]; } }

				internal void Add(ErrorBarModel item) { this.items.Add(item); }
			}
		}

		/// <summary>
		/// A trendline of a series: the regression of the series' points (linear, exponential,
		/// logarithmic, polynomial, power or moving average), the x span it is drawn over (the
		/// data's, extended forward and backward), and the equation and R² its label shows.
		/// </summary>
		internal class TrendLineModel
		{
			private readonly SeriesModel series;
			private readonly ChartSeriesView.TrendlineView view;
			private readonly bool adjustsCategory;
			private readonly double[] coefficients;
			private readonly double minX;
			private readonly double maxX;
			private readonly double rSquared;
			private readonly bool valid;

			internal TrendLineModel(SeriesModel series, ChartSeriesView.TrendlineView view, bool adjustsCategory)
			{
				this.series = series;
				this.view = view;
				this.adjustsCategory = adjustsCategory;
				List<double> xs = new List<double>();
				List<double> ys = new List<double>();
				PlotValue.PlotValueList values = series.Values;
				this.minX = double.MaxValue;
				this.maxX = double.MinValue;
				for (int i = 0; i < values.Count; i++)
				{
					PlotValue point = values[i];
					if (point.IsNumber)
					{
						double y = point.HasY2 ? point.Y - point.Y2 : point.Y;
						xs.Add(point.X);
						ys.Add(y);
						this.minX = Math.Min(this.minX, point.X);
						this.maxX = Math.Max(this.maxX, point.X);
					}
				}
				this.coefficients = Regression.Fit(((ITrendline)view).Type, ((ITrendline)view).Order, xs, ys, ((ITrendline)view).InterceptIsAuto ? double.NaN : ((ITrendline)view).Intercept, out this.rSquared);
				this.valid = this.coefficients != null && xs.Count >= 2;
				this.movingX = xs;
				this.movingY = ys;
			}

			private readonly List<double> movingX;
			private readonly List<double> movingY;

			internal ChartSeriesView.TrendlineView View { get { return this.view; } }

			private ITrendline Line { get { return this.view; } }

			internal bool IsVisible { get { return this.valid; } }

			internal bool AdjustsCategory { get { return this.adjustsCategory; } }

			internal bool IsCurved
			{
				get { return this.Line.Type != TrendlineType.Linear; }
			}

			internal double MinX { get { return this.minX; } }

			internal double MaxX { get { return this.maxX; } }

			internal double StartValue
			{
				get { return this.minX - (this.Line.Type == TrendlineType.MovingAvg ? 0.0 : this.Line.Backward); }
			}

			internal double EndValue
			{
				get { return this.maxX + (this.Line.Type == TrendlineType.MovingAvg ? 0.0 : this.Line.Forward); }
			}

			internal bool ShowsLabel
			{
				get { return this.Line.DisplayEquation || this.Line.DisplayRSquared; }
			}

			/// <summary>
			/// The line's points: count points evenly spread from from to to, or for a moving
			/// average the average of each period of points.
			/// </summary>
			internal RegressionPoints ComputePoints(RegressionPoints.RegressionCache cache, int count, double from, double to)
			{
				if (this.Line.Type == TrendlineType.MovingAvg)
				{
					int period = Math.Max(2, this.Line.Period);
					int n = Math.Max(0, this.movingY.Count - period + 1);
					RegressionPoints average = cache.Take(n);
					for (int i = 0; i < n; i++)
					{
						double sum = 0.0;
						for (int k = 0; k < period; k++)
						{
							sum += this.movingY[i + k];
						}
						average.Set(i, this.movingX[i + period - 1], sum / period);
					}
					return average;
				}
				RegressionPoints points = cache.Take(count);
				for (int i = 0; i < count; i++)
				{
					double x = count > 1 ? from + (to - from) * i / (count - 1) : from;
					points.Set(i, x, Regression.Evaluate(this.Line.Type, this.coefficients, x));
				}
				return points;
			}

			/// <summary>
			/// The label's text: the equation, R² or both, one to a line.
			/// </summary>
			internal string GetLabelText(ChartText textInfo, out Color color)
			{
				color = Colors.Empty;
				System.Text.StringBuilder text = new System.Text.StringBuilder();
				if (this.Line.DisplayEquation)
				{
					text.Append(Regression.Equation(this.Line.Type, this.coefficients));
				}
				if (this.Line.DisplayRSquared)
				{
					if (text.Length > 0)
					{
						text.Append('\n');
					}
					text.Append("R² = ").Append(this.rSquared.ToString("0.####", System.Globalization.CultureInfo.CurrentCulture));
				}
				return text.ToString();
			}

			internal class TrendLineModelList
			{
				private readonly List<TrendLineModel> items = new List<TrendLineModel>();

				internal int Count { get { return this.items.Count; } }

				internal TrendLineModel this[int index] { get { return this.items[index]; } }

				internal void Add(TrendLineModel item) { this.items.Add(item); }
			}
		}
	}
}

/// <summary>
/// The points of a trendline: x in column 0, y in column 1.
/// </summary>
internal class RegressionPoints
{
	private double[] xs = new double[0];
	private double[] ys = new double[0];
	private int count;

	internal int Count
	{
		get { return this.count; }
	}

	internal double GetValue(int index, int column)
	{
		return column == 0 ? this.xs[index] : this.ys[index];
	}

	internal void Set(int index, double x, double y)
	{
		this.xs[index] = x;
		this.ys[index] = y;
	}

	private void Reset(int count)
	{
		if (this.xs.Length < count)
		{
			this.xs = new double[count];
			this.ys = new double[count];
		}
		this.count = count;
	}

	/// <summary>
	/// Point lists lent to the trendlines of one pass: Begin and End bracket a trendline's use,
	/// and the lists are given back for the next one at End.
	/// </summary>
	internal class RegressionCache
	{
		private readonly List<RegressionPoints> pool = new List<RegressionPoints>();
		private int used;
		private int depth;

		internal void Begin()
		{
			this.depth++;
		}

		internal void End()
		{
			if (--this.depth <= 0)
			{
				this.depth = 0;
				this.used = 0;
			}
		}

		internal RegressionPoints Take(int count)
		{
			if (this.used == this.pool.Count)
			{
				this.pool.Add(new RegressionPoints());
			}
			RegressionPoints points = this.pool[this.used++];
			points.Reset(count);
			return points;
		}
	}
}

/// <summary>
/// Least-squares fits of trendlines. A fit returns its coefficients (c0, c1, ...): linear
/// y = c0 + c1·x, polynomial y = Σ ci·x^i, exponential y = c0·e^(c1·x), logarithmic
/// y = c0 + c1·ln x, power y = c0·x^c1.
/// </summary>
internal static class Regression
{
	internal static double[] Fit(TrendlineType type, int order, List<double> xs, List<double> ys, double intercept, out double rSquared)
	{
		rSquared = 0.0;
		List<double> u = new List<double>();
		List<double> v = new List<double>();
		for (int i = 0; i < xs.Count; i++)
		{
			double x = xs[i];
			double y = ys[i];
			switch (type)
			{
			case TrendlineType.Exponential:
				if (y <= 0) continue;
				y = Math.Log(y);
				break;
			case TrendlineType.Logarithmic:
				if (x <= 0) continue;
				x = Math.Log(x);
				break;
			case TrendlineType.Power:
				if (x <= 0 || y <= 0) continue;
				x = Math.Log(x);
				y = Math.Log(y);
				break;
			}
			u.Add(x);
			v.Add(y);
		}
		int degree = type == TrendlineType.Polynomial ? Math.Max(2, Math.Min(6, order)) : 1;
		if (u.Count < 2 || (type == TrendlineType.MovingAvg && u.Count < 2))
		{
			return null;
		}
		double fixedIntercept = intercept;
		if (!double.IsNaN(fixedIntercept) && (type == TrendlineType.Exponential))
		{
			fixedIntercept = fixedIntercept > 0 ? Math.Log(fixedIntercept) : double.NaN;
		}
		double[] c = Polynomial(u, v, degree, type == TrendlineType.Power || type == TrendlineType.Logarithmic ? double.NaN : fixedIntercept);
		if (c == null)
		{
			return null;
		}
		double mean = 0.0;
		for (int i = 0; i < v.Count; i++)
		{
			mean += v[i];
		}
		mean /= v.Count;
		double total = 0.0;
		double residual = 0.0;
		for (int i = 0; i < v.Count; i++)
		{
			double fitted = 0.0;
			double power = 1.0;
			for (int k = 0; k < c.Length; k++)
			{
				fitted += c[k] * power;
				power *= u[i];
			}
			total += (v[i] - mean) * (v[i] - mean);
			residual += (v[i] - fitted) * (v[i] - fitted);
		}
		rSquared = total > 0 ? 1.0 - residual / total : 1.0;
		if (type == TrendlineType.Exponential || type == TrendlineType.Power)
		{
			c[0] = Math.Exp(c[0]);
		}
		return c;
	}

	/// <summary>
	/// The least-squares polynomial of a degree through the points, solved from the normal
	/// equations; with a fixed intercept the constant is given and the rest fitted.
	/// </summary>
	private static double[] Polynomial(List<double> xs, List<double> ys, int degree, double intercept)
	{
		bool fixedIntercept = !double.IsNaN(intercept);
		int first = fixedIntercept ? 1 : 0;
		int n = degree + 1 - first;
		double[,] a = new double[n, n + 1];
		for (int i = 0; i < xs.Count; i++)
		{
			double y = ys[i] - (fixedIntercept ? intercept : 0.0);
			for (int r = 0; r < n; r++)
			{
				double pr = Math.Pow(xs[i], r + first);
				for (int k = 0; k < n; k++)
				{
					a[r, k] += pr * Math.Pow(xs[i], k + first);
				}
				a[r, n] += pr * y;
			}
		}
		for (int col = 0; col < n; col++)
		{
			int pivot = col;
			for (int r = col + 1; r < n; r++)
			{
				if (Math.Abs(a[r, col]) > Math.Abs(a[pivot, col])) pivot = r;
			}
			if (Math.Abs(a[pivot, col]) < 1e-300)
			{
				return null;
			}
			for (int k = 0; k <= n; k++)
			{
				double swap = a[col, k];
				a[col, k] = a[pivot, k];
				a[pivot, k] = swap;
			}
			for (int r = 0; r < n; r++)
			{
				if (r == col) continue;
				double factor = a[r, col] / a[col, col];
				for (int k = col; k <= n; k++)
				{
					a[r, k] -= factor * a[col, k];
				}
			}
		}
		double[] c = new double[degree + 1];
		if (fixedIntercept)
		{
			c[0] = intercept;
		}
		for (int r = 0; r < n; r++)
		{
			c[r + first] = a[r, n] / a[r, r];
		}
		return c;
	}

	internal static double Evaluate(TrendlineType type, double[] c, double x)
	{
		if (c == null)
		{
			return double.NaN;
		}
		switch (type)
		{
		case TrendlineType.Exponential:
			return c[0] * Math.Exp(c[1] * x);
		case TrendlineType.Logarithmic:
			return x > 0 ? c[0] + c[1] * Math.Log(x) : double.NaN;
		case TrendlineType.Power:
			return x > 0 ? c[0] * Math.Pow(x, c[1]) : double.NaN;
		default:
			double y = 0.0;
			double power = 1.0;
			for (int k = 0; k < c.Length; k++)
			{
				y += c[k] * power;
				power *= x;
			}
			return y;
		}
	}

	internal static string Equation(TrendlineType type, double[] c)
	{
		if (c == null)
		{
			return "";
		}
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		switch (type)
		{
		case TrendlineType.Exponential:
			return "y = " + c[0].ToString("0.####", culture) + "e^(" + c[1].ToString("0.####", culture) + "x)";
		case TrendlineType.Logarithmic:
			return "y = " + c[1].ToString("0.####", culture) + "ln(x) " + Signed(c[0], culture);
		case TrendlineType.Power:
			return "y = " + c[0].ToString("0.####", culture) + "x^" + c[1].ToString("0.####", culture);
		default:
			System.Text.StringBuilder text = new System.Text.StringBuilder("y = ");
			for (int k = c.Length - 1; k >= 0; k--)
			{
				string term = k == 0 ? "" : k == 1 ? "x" : "x^" + k;
				if (k == c.Length - 1)
				{
					text.Append(c[k].ToString("0.####", culture)).Append(term);
				}
				else
				{
					text.Append(' ').Append(Signed(c[k], culture)).Append(term);
				}
			}
			return text.ToString();
		}
	}

	private static string Signed(double value, System.Globalization.CultureInfo culture)
	{
		return (value < 0 ? "- " : "+ ") + Math.Abs(value).ToString("0.####", culture);
	}
}

/// <summary>
/// The lines and bars of a chart group drawn between its series: drop lines and high-low lines
/// over the span of each category's values, up and down bars from the first series' value to
/// the last's.
/// </summary>
internal class SeriesFormats
{
	internal class SeriesFormat
	{
		private readonly Series2 group;
		private readonly ChartModel.DataModel data;

		internal SeriesFormat(Series2 group, ChartModel.DataModel data)
		{
			this.group = group;
			this.data = data;
		}

		internal bool HasDropLines() { return ((IChartGroup)this.group).HasDropLines; }

		internal bool HasHiLoLines() { return ((IChartGroup)this.group).HasHiLoLines; }

		internal bool HasUpDownBars() { return ((IChartGroup)this.group).HasUpDownBars; }

		/// <summary>
		/// Each category's lowest value (Weight) and highest (Close).
		/// </summary>
		internal DataPoint.DataPointList HiLoPoints()
		{
			DataPoint.DataPointList points = new DataPoint.DataPointList();
			for (int i = 0; i < this.data.CategoryCount; i++)
			{
				double low = double.NaN;
				double high = double.NaN;
				for (int s = 0; s < this.data.Series.Count; s++)
				{
					PlotValue.PlotValueList values = this.data.Series[s].Values;
					if (i < values.Count && values[i].IsNumber)
					{
						low = double.IsNaN(low) ? values[i].Y : Math.Min(low, values[i].Y);
						high = double.IsNaN(high) ? values[i].Y : Math.Max(high, values[i].Y);
					}
				}
				Add(points, i + 1, low, high);
			}
			return points;
		}

		/// <summary>
		/// Each category's first series' value (Close, where the bar opens) and last series' value
		/// (Weight, where it closes).
		/// </summary>
		internal DataPoint.DataPointList UpDownPoints()
		{
			DataPoint.DataPointList points = new DataPoint.DataPointList();
			int last = this.data.Series.Count - 1;
			for (int i = 0; i < this.data.CategoryCount; i++)
			{
				double open = double.NaN;
				double close = double.NaN;
				if (last > 0)
				{
					PlotValue.PlotValueList first = this.data.Series[0].Values;
					PlotValue.PlotValueList final = this.data.Series[last].Values;
					if (i < first.Count && first[i].IsNumber && i < final.Count && final[i].IsNumber)
					{
						open = first[i].Y;
						close = final[i].Y;
					}
				}
				Add(points, i + 1, close, open);
			}
			return points;
		}

		private static void Add(DataPoint.DataPointList points, double category, double weight, double close)
		{
			DataPoint point = points.AddNew();
			bool number = !double.IsNaN(weight) && !double.IsNaN(close);
			point.Set(category, 0.0, 0.0, 0.0, number ? close : 0.0, 0.0, number ? weight : 0.0, number ? SortOrder.Ascending : SortOrder.Descending, SortOrder.Descending);
		}
	}
}
