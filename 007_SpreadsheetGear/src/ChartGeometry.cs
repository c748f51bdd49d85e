using System;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;

/// <summary>
/// The areas (or radar polygons) of a series: each run of points between gaps is one polygon,
/// drawn with the series' fill and border.
/// </summary>
internal class AreaGeometry
{
	internal class Drawer
	{
		private readonly SeriesRenderer owner;
		private readonly List<IntPoint[]> polygons = new List<IntPoint[]>();

		internal Drawer(SeriesRenderer owner)
		{
			this.owner = owner;
		}

		internal void Reset(int capacity)
		{
			this.polygons.Clear();
			this.polygons.Capacity = Math.Max(capacity, this.polygons.Capacity);
		}

		/// <summary>
		/// An area between a run of upper points and the points it stands on.
		/// </summary>
		internal void AddPolygon(List<IntPoint> upper, List<IntPoint> lower)
		{
			if (upper.Count < 2)
			{
				return;
			}
			IntPoint[] points = new IntPoint[upper.Count + lower.Count];
			upper.CopyTo(points, 0);
			for (int i = 0; i < lower.Count; i++)
			{
				points[upper.Count + i] = lower[lower.Count - 1 - i];
			}
			this.polygons.Add(points);
		}

		internal void AddPolygon(List<IntPoint> points)
		{
			if (points.Count >= 2)
			{
				this.polygons.Add(points.ToArray());
			}
		}

		internal void Render(RefreshContext context)
		{
			IChartFormat format = ((ISeries)this.owner.SeriesDefinition).Format;
			ShapeRenderer canvas = context.Canvas;
			for (int i = 0; i < this.polygons.Count; i++)
			{
				IntPoint[] points = this.polygons[i];
				CellBounds bounds = BoundsOf(points);
				ChartItem brush = context.CreateBrush(format.Fill, bounds);
				LineFormat pen = context.CreatePen(format.Line);
				canvas.FillOutlinedPolygon(brush, pen, points);
			}
		}

		internal static CellBounds BoundsOf(IntPoint[] points)
		{
			int left = int.MaxValue, top = int.MaxValue, right = int.MinValue, bottom = int.MinValue;
			for (int i = 0; i < points.Length; i++)
			{
				left = Math.Min(left, points[i].X());
				top = Math.Min(top, points[i].Y());
				right = Math.Max(right, points[i].X());
				bottom = Math.Max(bottom, points[i].Y());
			}
			return points.Length > 0 ? CellBounds.ᜀ(left, top, right, bottom) : CellBounds.isv;
		}
	}
}

/// <summary>
/// The bars (or columns) of a series, each drawn with its point's own format or the series'.
/// </summary>
internal class BarGeometry
{
	internal class Drawer
	{
		private readonly SeriesRenderer owner;
		private readonly List<CellBounds> bars = new List<CellBounds>();
		private readonly List<int> indexes = new List<int>();

		internal Drawer(SeriesRenderer owner)
		{
			this.owner = owner;
		}

		internal void Reset(int capacity)
		{
			this.bars.Clear();
			this.indexes.Clear();
			this.bars.Capacity = Math.Max(capacity, this.bars.Capacity);
		}

		internal void AddBar(int left, int top, int width, int height, int index)
		{
			this.bars.Add(new CellBounds(left, top, width, height));
			this.indexes.Add(index);
		}

		internal void Render(RefreshContext context)
		{
			IChartFormat seriesFormat = ((ISeries)this.owner.SeriesDefinition).Format;
			ShapeRenderer canvas = context.Canvas;
			for (int i = 0; i < this.bars.Count; i++)
			{
				IChartFormat format = this.owner.SeriesOptions.GetPointFormat(this.indexes[i]) ?? seriesFormat;
				ChartItem brush = context.CreateBrush(format.Fill, this.bars[i]);
				LineFormat pen = context.CreatePen(format.Line);
				canvas.FillOutlinedRect(brush, pen, this.bars[i]);
			}
		}
	}
}

/// <summary>
/// The slices of a pie: each is drawn as a polygon of its centre and points along its arc.
/// </summary>
internal class PieGeometry
{
	internal class Drawer
	{
		private readonly SeriesRenderer owner;
		private readonly List<IntPoint[]> slices = new List<IntPoint[]>();
		private readonly List<CellBounds> boxes = new List<CellBounds>();
		private readonly List<int> indexes = new List<int>();

		internal Drawer(SeriesRenderer owner)
		{
			this.owner = owner;
		}

		internal void Reset(int capacity)
		{
			this.slices.Clear();
			this.boxes.Clear();
			this.indexes.Clear();
		}

		/// <summary>
		/// A slice of the ellipse in a box, from startAngle sweeping clockwise (degrees from
		/// three o'clock).
		/// </summary>
		internal void AddSlice(int left, int top, int width, int height, float startAngle, float sweep, int index)
		{
			double rx = width / 2.0;
			double ry = height / 2.0;
			double cx = left + rx;
			double cy = top + ry;
			// About one point every two degrees, so the arc looks round at any size.
			int steps = Math.Max(2, (int)Math.Ceiling(Math.Abs(sweep) / 2.0));
			List<IntPoint> points = new List<IntPoint>(steps + 2);
			if (Math.Abs(sweep) < 360f)
			{
				points.Add(new IntPoint((int)Math.Round(cx), (int)Math.Round(cy)));
			}
			for (int i = 0; i <= steps; i++)
			{
				double angle = (startAngle + sweep * i / steps) * Math.PI / 180.0;
				points.Add(new IntPoint((int)Math.Round(cx + rx * Math.Cos(angle)), (int)Math.Round(cy + ry * Math.Sin(angle))));
			}
			this.slices.Add(points.ToArray());
			this.boxes.Add(new CellBounds(left, top, width, height));
			this.indexes.Add(index);
		}

		internal void Render(RefreshContext context)
		{
			IChartFormat seriesFormat = ((ISeries)this.owner.SeriesDefinition).Format;
			ShapeRenderer canvas = context.Canvas;
			for (int i = 0; i < this.slices.Count; i++)
			{
				IChartFormat format = this.owner.SeriesOptions.GetPointFormat(this.indexes[i]) ?? seriesFormat;
				ChartItem brush = context.CreateBrush(format.Fill, this.boxes[i]);
				LineFormat pen = context.CreatePen(format.Line);
				canvas.FillOutlinedPolygon(brush, pen, this.slices[i]);
			}
		}
	}
}

/// <summary>
/// The markers of a series drawn by the series renderers: the marker list, taking the point
/// flags of the renderers (joined to the point before, a negative bubble).
/// </summary>
internal class MarkerGeometry
{
	internal class Drawer : Marker.MarkerCollection
	{
		internal Drawer(SeriesRenderer.ChartTypeRenderer owner) : base(owner)
		{
		}

		internal void AddMarker(int x, int y, int size, MarkerStyle style, int index, PointFlags flags)
		{
			MarkerFlags markerFlags = MarkerFlags.ᜀ;
			if ((flags & PointFlags.Connected) != 0)
			{
				markerFlags |= MarkerFlags.ᜁ;
			}
			if ((flags & PointFlags.Negative) != 0)
			{
				markerFlags |= MarkerFlags.ᜂ;
			}
			this.Add(x, y, size, style, index, markerFlags);
		}

		internal void Render(RefreshContext context)
		{
			this.Paint(context);
		}
	}
}

/// <summary>
/// Line pieces of a chart group or series: drop lines, high-low lines, error bars.
/// </summary>
internal class ArrowSpec
{
	internal class LineBuffer
	{
		private readonly List<int> coordinates = new List<int>();

		internal void Reserve(int count)
		{
			this.coordinates.Clear();
			this.coordinates.Capacity = Math.Max(this.coordinates.Capacity, count * 4);
		}

		internal void Add(int x1, int y1, int x2, int y2)
		{
			this.coordinates.Add(x1);
			this.coordinates.Add(y1);
			this.coordinates.Add(x2);
			this.coordinates.Add(y2);
		}

		internal int Count
		{
			get { return this.coordinates.Count / 4; }
		}

		internal void Draw(ShapeRenderer canvas, LineFormat pen)
		{
			if (pen == null)
			{
				return;
			}
			for (int i = 0; i + 3 < this.coordinates.Count; i += 4)
			{
				canvas.DrawArc(pen, this.coordinates[i], this.coordinates[i + 1], this.coordinates[i + 2], this.coordinates[i + 3]);
			}
		}
	}

	/// <summary>
	/// Line pieces that may end in caps: short lines across each end.
	/// </summary>
	internal class SegmentList
	{
		private readonly LineBuffer lines = new LineBuffer();
		private readonly List<int> ends = new List<int>();

		internal int Count
		{
			get { return this.lines.Count; }
		}

		internal void Reset(int capacity)
		{
			this.lines.Reserve(capacity);
			this.ends.Clear();
		}

		internal void Add(int x1, int y1, int x2, int y2)
		{
			this.lines.Add(x1, y1, x2, y2);
			this.ends.Add(x1);
			this.ends.Add(y1);
			this.ends.Add(x2);
			this.ends.Add(y2);
		}

		internal void Draw(ShapeRenderer canvas, LineFormat pen)
		{
			this.lines.Draw(canvas, pen);
		}

		internal void Draw(ShapeRenderer canvas, LineFormat pen, int capSize)
		{
			if (pen == null)
			{
				return;
			}
			this.lines.Draw(canvas, pen);
			int half = capSize / 2;
			for (int i = 0; i + 3 < this.ends.Count; i += 4)
			{
				int x1 = this.ends[i], y1 = this.ends[i + 1], x2 = this.ends[i + 2], y2 = this.ends[i + 3];
				// A cap crosses the piece: a vertical piece gets horizontal caps and the other way.
				if (x1 == x2)
				{
					canvas.DrawArc(pen, x1 - half, y1, x1 + half, y1);
					canvas.DrawArc(pen, x2 - half, y2, x2 + half, y2);
				}
				else
				{
					canvas.DrawArc(pen, x1, y1 - half, x1, y1 + half);
					canvas.DrawArc(pen, x2, y2 - half, x2, y2 + half);
				}
			}
		}
	}
}

internal class ᢰ
{
	/// <summary>
	/// The line through a series' markers, in runs broken at gaps; each piece has the pen of the
	/// point it leads to, and a run of pieces with one pen is drawn as one (curved, with a
	/// tension) line.
	/// </summary>
	internal class arh
	{
		private readonly List<LineFormat> pens = new List<LineFormat>();
		private readonly List<IntPoint[]> runs = new List<IntPoint[]>();
		private readonly List<LineFormat[]> runPens = new List<LineFormat[]>();
		private float tension;

		/// <summary>
		/// The pen of the next piece of the current run.
		/// </summary>
		internal void ᜀ(LineFormat pen, float tension)
		{
			this.pens.Add(pen);
			this.tension = tension;
		}

		/// <summary>
		/// Ends the current run at these points.
		/// </summary>
		internal void ᜀ(List<IntPoint> points)
		{
			if (points.Count >= 2)
			{
				this.runs.Add(points.ToArray());
				LineFormat[] segmentPens = new LineFormat[points.Count - 1];
				for (int i = 0; i < segmentPens.Length; i++)
				{
					segmentPens[i] = i < this.pens.Count ? this.pens[i] : (this.pens.Count > 0 ? this.pens[this.pens.Count - 1] : null);
				}
				this.runPens.Add(segmentPens);
			}
			this.pens.Clear();
		}

		internal void ᜀ(ShapeRenderer canvas)
		{
			for (int r = 0; r < this.runs.Count; r++)
			{
				IntPoint[] points = this.runs[r];
				LineFormat[] segmentPens = this.runPens[r];
				int start = 0;
				while (start < segmentPens.Length)
				{
					int end = start;
					while (end + 1 < segmentPens.Length && ReferenceEquals(segmentPens[end + 1], segmentPens[start]))
					{
						end++;
					}
					if (segmentPens[start] != null)
					{
						canvas.DrawPolyline(segmentPens[start], points, start, end - start + 1, this.tension);
					}
					start = end + 1;
				}
			}
			this.runs.Clear();
			this.runPens.Clear();
		}
	}
}
