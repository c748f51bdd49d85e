using System;
using System.Collections.Generic;

/// <summary>
/// A visit of the cells a formula gives. CalcFlags is what a chart's series formula gives: the
/// points read in order (a number, a blank, a text or an error each, as DataPoint kinds say), with
/// their smallest and largest number and the smallest step between numbers in order.
/// </summary>
internal partial class CellVisitor
{
	private readonly List<Worksheet2> sheets = new List<Worksheet2>();
	private readonly List<Range2> areas = new List<Range2>();

	/// <summary>
	/// The engine met an area of a sheet (first row and column, last row and column) while it
	/// evaluated the formula; the visit keeps it.
	/// </summary>
	internal void ᜀ(Worksheet2 sheet, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		this.sheets.Add(sheet);
		this.areas.Add(new Range2(firstRow, firstColumn, lastRow, lastColumn));
	}

	internal class CalcFlags
	{
		private readonly List<double> values = new List<double>();
		private readonly List<SortOrder> kinds = new List<SortOrder>();
		private double minimum;
		private double maximum;
		private double minimumInterval = double.MaxValue;
		private bool valid = true;
		private bool hasNumber;

		internal int PointCount
		{
			get { return this.values.Count; }
		}

		/// <summary>
		/// False when the formula did not give cells or values (an error or a bad reference).
		/// </summary>
		internal bool IsValid
		{
			get { return this.valid; }
		}

		internal double MinimumValue
		{
			get { return this.hasNumber ? this.minimum : 0.0; }
		}

		internal double MaximumValue
		{
			get { return this.hasNumber ? this.maximum : 0.0; }
		}

		/// <summary>
		/// The smallest difference between a number and the next (by value); a large value when
		/// there are fewer than two.
		/// </summary>
		internal double MinimumInterval
		{
			get
			{
				if (this.minimumInterval == double.MaxValue)
				{
					List<double> numbers = new List<double>();
					for (int i = 0; i < this.values.Count; i++)
					{
						if (this.kinds[i] == SortOrder.Ascending)
						{
							numbers.Add(this.values[i]);
						}
					}
					numbers.Sort();
					for (int i = 1; i < numbers.Count; i++)
					{
						double step = numbers[i] - numbers[i - 1];
						if (step > 0.0 && step < this.minimumInterval)
						{
							this.minimumInterval = step;
						}
					}
				}
				return this.minimumInterval;
			}
		}

		/// <summary>
		/// Whether the formula gave any points.
		/// </summary>
		internal bool HasData()
		{
			return this.valid && this.values.Count > 0;
		}

		internal double GetValue(int index, out SortOrder kind)
		{
			kind = this.kinds[index];
			return this.values[index];
		}

		/// <summary>
		/// Adds the next point: Ascending a number, Descending a blank, Custom a text, Random an
		/// error.
		/// </summary>
		internal void Add(double value, SortOrder kind)
		{
			this.values.Add(value);
			this.kinds.Add(kind);
			this.minimumInterval = double.MaxValue;
			if (kind == SortOrder.Ascending)
			{
				this.minimum = this.hasNumber ? Math.Min(this.minimum, value) : value;
				this.maximum = this.hasNumber ? Math.Max(this.maximum, value) : value;
				this.hasNumber = true;
			}
		}

		/// <summary>
		/// Adds a cell value as a chart reads it: numbers (and dates) as numbers, empty cells as
		/// blanks, errors as errors, texts and logicals as texts.
		/// </summary>
		internal void Add(object value)
		{
			if (value == null)
			{
				this.Add(0.0, SortOrder.Descending);
			}
			else if (value is double)
			{
				this.Add((double)value, SortOrder.Ascending);
			}
			else if (value is DateTime)
			{
				this.Add(((DateTime)value).ToOADate(), SortOrder.Ascending);
			}
			else if (value is SpreadsheetGear.ValueError)
			{
				this.Add(0.0, SortOrder.Random);
			}
			else
			{
				this.Add(0.0, SortOrder.Custom);
			}
		}

		internal void SetInvalid()
		{
			this.valid = false;
		}

		internal void Clear()
		{
			this.values.Clear();
			this.kinds.Clear();
			this.valid = true;
			this.hasNumber = false;
			this.minimumInterval = double.MaxValue;
		}
	}
}

/// <summary>
/// The data a series plots, read from its formulas: its values and its categories (x values).
/// </summary>
internal class ChartDataSource
{
	private readonly CellVisitor.CalcFlags values = new CellVisitor.CalcFlags();
	private readonly CellVisitor.CalcFlags categories = new CellVisitor.CalcFlags();

	internal ChartDataSource(ChartSeriesView series)
	{
		Read(series, ((SpreadsheetGear.Charts.ISeries)series).Values, this.values);
		Read(series, ((SpreadsheetGear.Charts.ISeries)series).XValues, this.categories);
	}

	internal CellVisitor.CalcFlags Values
	{
		get { return this.values; }
	}

	internal CellVisitor.CalcFlags Categories
	{
		get { return this.categories; }
	}

	private static void Read(ChartSeriesView series, object source, CellVisitor.CalcFlags points)
	{
		object[] items = series.Evaluate(source);
		for (int i = 0; i < items.Length; i++)
		{
			points.Add(items[i]);
		}
	}
}
