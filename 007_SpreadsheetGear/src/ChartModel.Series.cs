using System;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Charts;

/// <summary>
/// A series of a chart: its name, values, x values (categories) and bubble sizes, each a formula
/// (a reference such as =Sheet1!$B$2:$B$5, or an array constant) or an array of values; its chart
/// type and axis group, which put it in a chart group; and its format, markers, points, error bars,
/// trendlines and data labels.
/// </summary>
internal class ChartSeriesView : ISeries, ChartSeriesFormat.ISeriesHost
{
	private readonly AxisSettings chart;
	private int index;
	private ChartType type;
	private AxisGroup axisGroup;
	private Series2 group;
	private readonly ChartSeriesFormat format;
	private string name;
	private object values;
	private object xValues;
	private object bubbleSizes;
	private bool hasDataLabels;
	private bool hasLeaderLines;
	private bool invertIfNegative;
	private bool hasErrorBars;
	private readonly DataLabelsView dataLabels;
	private readonly ChartPart leaderLines;
	private readonly ErrorBarGroup errorBars;
	private readonly List<TrendlineView> trendlines;
	private readonly Dictionary<int, PointView> points;
	private readonly Dictionary<int, PointView> variedPoints = new Dictionary<int, PointView>();

	/// <summary>
	/// The formulas of the series parsed as they are set, by their text, and kept: the sheet
	/// references they hold stay in the workbook's list, which a BIFF file numbers (EXTERNSHEET)
	/// before the chart's formulas are written with those numbers.
	/// </summary>
	private Dictionary<string, BondFunctions.Expression> held = new Dictionary<string, BondFunctions.Expression>();

	internal ChartSeriesView(AxisSettings chart, int index, ChartType type)
	{
		this.chart = chart;
		this.index = index;
		this.format = new ChartSeriesFormat(this, index, index);
		this.dataLabels = new DataLabelsView(chart);
		this.leaderLines = new ChartPart(chart, ChartPart.PartKind.LeaderLines);
		this.errorBars = new ErrorBarGroup(this);
		this.trendlines = new List<TrendlineView>();
		this.points = new Dictionary<int, PointView>();
		this.format.Reset();
		this.SetChartType(type, false);
	}

	internal AxisSettings ChartImpl
	{
		get { return this.chart; }
	}

	internal int SeriesIndex
	{
		get { return this.index; }
	}

	/// <summary>
	/// The index of the series' chart group among the chart's groups.
	/// </summary>
	internal int GroupIndex
	{
		get { return this.GetChartGroup().Index; }
	}

	internal Series2 ChartGroup
	{
		get { return this.group; }
	}

	internal Series2 GetChartGroup()
	{
		this.chart.ᜤ();
		return this.group;
	}

	internal void SetChartGroup(Series2 value)
	{
		this.group = value;
	}

	internal ChartSeriesFormat SeriesFormat
	{
		get { return this.format; }
	}

	internal void SetIndex(int value)
	{
		this.index = value;
		this.format.PlotOrder = value;
	}

	/// <summary>
	/// Gives the series a chart type: its group changes with it, and the type's markers, smoothing,
	/// explosion and bar shape are applied unless keepFormat says otherwise.
	/// </summary>
	internal void SetChartType(ChartType value, bool keepFormat)
	{
		if (value == ChartType.Combination || value < ChartType.Area || value > ChartType.XYScatterSmoothNoMarkers)
		{
			throw new ArgumentOutOfRangeException("ChartType");
		}
		this.type = value;
		if (!keepFormat)
		{
			this.format.ApplyChartType(value, this.index);
		}
		this.chart.SeriesChanged();
	}

	#region data

	internal void SetName(string value)
	{
		this.name = value;
		this.Changed();
	}

	internal void SetValuesFormula(string value)
	{
		this.values = ToSource(value);
		this.Changed();
	}

	/// <summary>
	/// The x values: the categories of a category chart, the x values of a scatter chart.
	/// </summary>
	internal void SetCategoryFormula(string value)
	{
		this.xValues = ToSource(value);
		this.Changed();
	}

	internal void SetBubbleSizesFormula(string value)
	{
		this.bubbleSizes = ToSource(value);
		this.Changed();
	}

	internal string GetNameFormula()
	{
		return this.name != null ? this.name : "";
	}

	internal string GetValuesFormula()
	{
		return FormulaOf(this.values);
	}

	internal string GetXValuesFormula()
	{
		return FormulaOf(this.xValues);
	}

	internal string GetBubbleSizesFormula()
	{
		return FormulaOf(this.bubbleSizes);
	}

	/// <summary>
	/// A formula is kept as given, with its equal sign; an empty text clears the data.
	/// </summary>
	private static object ToSource(string value)
	{
		if (value == null || value.Trim().Length == 0)
		{
			return null;
		}
		value = value.Trim();
		return value[0] == '=' ? value : "=" + value;
	}

	/// <summary>
	/// Data set through the API: a formula text, a range (kept as its reference) or an array.
	/// </summary>
	private static object ToSource(object value)
	{
		if (value == null)
		{
			return null;
		}
		string text = value as string;
		if (text != null)
		{
			return ToSource(text);
		}
		IRange range = value as IRange;
		if (range != null)
		{
			return "=" + AxisSettings.Reference(range);
		}
		Array array = value as Array;
		if (array != null)
		{
			object[] items = new object[array.Length];
			int i = 0;
			foreach (object item in array)
			{
				items[i++] = item;
			}
			return items;
		}
		return new object[] { value };
	}

	/// <summary>
	/// The data as a formula text: an array is written as an array constant.
	/// </summary>
	private static string FormulaOf(object source)
	{
		if (source == null)
		{
			return "";
		}
		string text = source as string;
		if (text != null)
		{
			return text;
		}
		object[] items = (object[])source;
		System.Text.StringBuilder builder = new System.Text.StringBuilder("={");
		for (int i = 0; i < items.Length; i++)
		{
			if (i > 0)
			{
				builder.Append(',');
			}
			object item = items[i];
			if (item is string)
			{
				builder.Append('"').Append(((string)item).Replace("\"", "\"\"")).Append('"');
			}
			else if (item is bool)
			{
				builder.Append((bool)item ? "TRUE" : "FALSE");
			}
			else if (item is double)
			{
				builder.Append(((double)item).ToString("R", System.Globalization.CultureInfo.InvariantCulture));
			}
			else if (item != null)
			{
				builder.Append(Convert.ToString(item, System.Globalization.CultureInfo.InvariantCulture));
			}
		}
		return builder.Append('}').ToString();
	}

	/// <summary>
	/// The values the data stands for: the cells of a reference (only those shown, when the chart
	/// plots visible cells only), the items of an array constant or array.
	/// </summary>
	internal object[] Evaluate(object source)
	{
		if (source == null)
		{
			return new object[0];
		}
		object[] items = source as object[];
		if (items != null)
		{
			return items;
		}
		string text = ((string)source).Substring(1);
		ISheet sheet = this.chart.Sheet;
		IRange range = null;
		if (text.Length > 0 && text[0] != '{')
		{
			range = sheet.EvaluateRange(text);
		}
		List<object> result = new List<object>();
		if (range != null)
		{
			bool visibleOnly = this.chart.PlotVisibleOnly;
			for (int row = 0; row < range.RowCount; row++)
			{
				for (int column = 0; column < range.ColumnCount; column++)
				{
					IRange cell = range[row, column];
					if (visibleOnly && (cell.EntireRow.Hidden || cell.EntireColumn.Hidden))
					{
						continue;
					}
					result.Add(cell.Value);
				}
			}
			return result.ToArray();
		}
		object value = sheet.EvaluateValue(text);
		Array array = value as Array;
		if (array != null)
		{
			foreach (object item in array)
			{
				result.Add(item);
			}
		}
		else if (value != null)
		{
			result.Add(value);
		}
		return result.ToArray();
	}

	/// <summary>
	/// The points as the chart's renderer reads them.
	/// </summary>
	internal PointCollection PointList
	{
		get { return new PointCollection(this); }
	}

	/// <summary>
	/// The number of points: the number of values.
	/// </summary>
	internal int PointCount
	{
		get { return this.Evaluate(this.values).Length; }
	}

	#endregion

	private void Changed()
	{
		this.HoldFormulas();
		this.chart.ᜀ(AxisSettings.PartChanged, ChartChangeFlags.ᜁ | ChartChangeFlags.ᜄ);
	}

	private void HoldFormulas()
	{
		Worksheet2 sheet = this.chart.GetWorksheet();
		Dictionary<string, BondFunctions.Expression> kept = new Dictionary<string, BondFunctions.Expression>();
		foreach (string text in new string[] { this.name, this.values as string, this.xValues as string, this.bubbleSizes as string })
		{
			BondFunctions.Expression formula;
			if (sheet == null || text == null || text.Length < 2 || text[0] != '=' || kept.ContainsKey(text))
			{
				continue;
			}
			if (!this.held.TryGetValue(text, out formula))
			{
				try
				{
					formula = ChartFormula.Parse(sheet, text);
				}
				catch (ArgumentException)
				{
					// A sheet not read yet: the formula is parsed when it is written.
					formula = null;
				}
			}
			if (formula != null)
			{
				kept[text] = formula;
			}
		}
		this.held = kept;
	}

	#region ChartSeriesFormat.ISeriesHost

	/// <summary>
	/// How the series' automatic format looks: filled (areas, bars, pies, bubbles), drawn as a
	/// line (lines, radars, scatters), thin (surfaces) or as stock points.
	/// </summary>
	SourceKind ChartSeriesFormat.ISeriesHost.Kind
	{
		get
		{
			switch (this.type)
			{
			case ChartType.StockHLC:
			case ChartType.StockOHLC:
			case ChartType.StockVHLC:
			case ChartType.StockVOHLC:
				return SourceKind.ᜅ;
			case ChartType.RadarFilled:
				return SourceKind.ᜂ;
			}
			switch (Series2.KindOf(this.type))
			{
			case GroupKind.Line:
			case GroupKind.Line3d:
			case GroupKind.Radar:
				return SourceKind.ᜃ;
			case GroupKind.Scatter:
				return this.type == ChartType.Bubble || this.type == ChartType.Bubble3DEffect ? SourceKind.ᜂ : SourceKind.ᜃ;
			case GroupKind.Surface3d:
				return SourceKind.ᜄ;
			default:
				return SourceKind.ᜂ;
			}
		}
	}

	AxisSettings ChartSeriesFormat.ISeriesHost.StyleSource
	{
		get { return this.chart; }
	}

	void ChartSeriesFormat.ISeriesHost.ApplyChange(ScopeKind scope)
	{
		this.Changed();
	}

	/// <summary>
	/// A series coloured by plot order: the series count is the number of colours.
	/// </summary>
	bool ChartSeriesFormat.ISeriesHost.TryGetIndex(out int count)
	{
		count = this.chart.SeriesList.Count;
		return true;
	}

	#endregion

	#region ISeries

	public AxisGroup AxisGroup
	{
		get { return this.axisGroup; }
		set
		{
			if (value != AxisGroup.Primary && value != AxisGroup.Secondary)
			{
				throw new ArgumentOutOfRangeException("AxisGroup");
			}
			this.axisGroup = value;
			this.chart.SeriesChanged();
		}
	}

	public BarShape BarShape
	{
		get { return this.format.BarShape.Shape; }
		set
		{
			this.format.BarShape.Shape = value;
			this.Changed();
		}
	}

	public object BubbleSizes
	{
		get { return this.Data(this.bubbleSizes); }
		set
		{
			this.bubbleSizes = ToSource(value);
			this.Changed();
		}
	}

	public ChartType ChartType
	{
		get { return this.type; }
		set { this.SetChartType(value, false); }
	}

	public IDataLabels DataLabels
	{
		get { return this.dataLabels; }
	}

	IErrorBars ISeries.ErrorBars
	{
		get { return this.errorBars.View; }
	}

	/// <summary>
	/// The error bars of both directions, which say which are shown.
	/// </summary>
	internal ErrorBarGroup ErrorBarState()
	{
		return this.errorBars;
	}

	/// <summary>
	/// The error bars, whose format chart targets find by direction.
	/// </summary>
	internal ErrorBarGroup.ErrorBars ErrorBars
	{
		get { return this.errorBars.View; }
	}

	public double Explosion
	{
		get { return this.format.Explosion.Amount; }
		set
		{
			Series2.CheckRange(value, 0.0, 400.0, "Explosion");
			this.format.Explosion.Amount = (int)value;
			this.Changed();
		}
	}

	/// <summary>
	/// The series' format; with points formatted on their own, a format over the series and them.
	/// </summary>
	public IChartFormat Format
	{
		get
		{
			if (this.points.Count == 0)
			{
				return this.format.Fill;
			}
			List<CellFormat2> formats = new List<CellFormat2>();
			formats.Add(this.format.Fill);
			foreach (PointView point in this.points.Values)
			{
				if (point.HasOwnFormat)
				{
					formats.Add(point.PointFormat.Fill);
				}
			}
			return new CellFormat2.ChartFormatWrapper(formats.ToArray());
		}
	}

	public bool Has3DEffect
	{
		get { return this.format.Bubble.Bubble3D; }
		set
		{
			this.format.Bubble.Bubble3D = value;
			this.Changed();
		}
	}

	public bool HasDataLabels
	{
		get { return this.hasDataLabels; }
		set
		{
			this.hasDataLabels = value;
			this.dataLabels.IsVisible = value;
			this.Changed();
		}
	}

	public bool HasErrorBars
	{
		get { return this.hasErrorBars; }
		set
		{
			this.hasErrorBars = value;
			this.Changed();
		}
	}

	public bool HasLeaderLines
	{
		get { return this.hasLeaderLines; }
		set
		{
			this.hasLeaderLines = value;
			this.Changed();
		}
	}

	public bool InvertIfNegative
	{
		get { return this.invertIfNegative; }
		set
		{
			this.invertIfNegative = value;
			this.Changed();
		}
	}

	public ILeaderLines LeaderLines
	{
		get { return this.leaderLines; }
	}

	public SpreadsheetGear.Color MarkerBackgroundColor
	{
		get { return this.format.Marker.FillColor; }
		set { this.format.Marker.FillColor = value; }
	}

	public SpreadsheetGear.Color MarkerForegroundColor
	{
		get { return this.format.Marker.LineColor; }
		set { this.format.Marker.LineColor = value; }
	}

	public double MarkerSize
	{
		get { return this.format.Marker.Size; }
		set
		{
			Series2.CheckRange(value, 2.0, 72.0, "MarkerSize");
			this.format.Marker.Size = (int)value;
		}
	}

	public MarkerStyle MarkerStyle
	{
		get { return this.format.Marker.ResolvedSymbol; }
		set
		{
			if (value < MarkerStyle.Automatic || value > MarkerStyle.Plus)
			{
				throw new ArgumentOutOfRangeException("MarkerStyle");
			}
			this.format.Marker.Symbol = value;
		}
	}

	/// <summary>
	/// The name: a formula's value, the text given, or "Series" and the series' number.
	/// </summary>
	public string Name
	{
		get
		{
			if (this.name == null || this.name.Length == 0)
			{
				return "Series" + (this.index + 1);
			}
			if (this.name[0] != '=')
			{
				return this.name;
			}
			object[] items = this.Evaluate(this.name);
			if (items.Length == 0 || items[0] == null)
			{
				return "";
			}
			return Convert.ToString(items[0], System.Globalization.CultureInfo.CurrentCulture);
		}
		set { this.SetName(value); }
	}

	public IPoints Points
	{
		get { return new PointCollection(this); }
	}

	public bool Smooth
	{
		get { return this.format.Bubble.Smooth; }
		set
		{
			this.format.Bubble.Smooth = value;
			this.Changed();
		}
	}

	public ITrendlines Trendlines
	{
		get { return new TrendlineCollection(this); }
	}

	/// <summary>
	/// The values: the formula (a reference or array constant), or the array given.
	/// </summary>
	public object Values
	{
		get { return this.Data(this.values); }
		set
		{
			this.values = ToSource(value);
			this.Changed();
		}
	}

	public object XValues
	{
		get { return this.Data(this.xValues); }
		set
		{
			this.xValues = ToSource(value);
			this.Changed();
		}
	}

	private object Data(object source)
	{
		object[] items = source as object[];
		return items != null ? items.Clone() : source;
	}

	public void Delete()
	{
		this.chart.RemoveSeries(this);
	}

	public IErrorBars ErrorBar(ErrorBarDirection direction, ErrorBarInclude include, ErrorBarType type, double amount)
	{
		ErrorBarView bars = this.errorBars.Get(direction);
		bars.Set(include, type, amount, null, null);
		this.hasErrorBars = true;
		this.Changed();
		return this.errorBars.View;
	}

	public IErrorBars ErrorBar(ErrorBarDirection direction, ErrorBarInclude include, ErrorBarType type, string plusValues, string minusValues)
	{
		if (type != ErrorBarType.Custom)
		{
			throw new ArgumentException("Plus and minus values are given only to custom error bars.", "type");
		}
		ErrorBarView bars = this.errorBars.Get(direction);
		bars.Set(include, type, 0.0, ToSource(plusValues), ToSource(minusValues));
		this.hasErrorBars = true;
		this.Changed();
		return this.errorBars.View;
	}

	/// <summary>
	/// The error bars of a direction as the error bar panel shows them.
	/// </summary>
	internal void GetErrorBars(ErrorBarDirection direction, out ErrorBarInclude include, out ErrorBarType type, out EndStyleCap endStyle, out double amount, out string plusValues, out string minusValues)
	{
		ErrorBarView bars = this.errorBars.Get(direction);
		include = this.hasErrorBars ? bars.Include : ErrorBarInclude.None;
		type = bars.Type;
		endStyle = bars.EndStyle;
		amount = bars.Amount;
		plusValues = FormulaOf(bars.PlusValues);
		minusValues = FormulaOf(bars.MinusValues);
	}

	#endregion

	#region points and trendlines

	/// <summary>
	/// A point of a series whose group colours points by category, as drawn: it takes the
	/// automatic colour of its place without being formatted on its own.
	/// </summary>
	internal PointView VariedPoint(int pointIndex)
	{
		PointView point;
		if (!this.variedPoints.TryGetValue(pointIndex, out point))
		{
			point = new PointView(this, pointIndex);
			this.variedPoints.Add(pointIndex, point);
		}
		return point;
	}

	internal PointView GetPoint(int pointIndex)
	{
		PointView point;
		if (!this.points.TryGetValue(pointIndex, out point))
		{
			point = new PointView(this, pointIndex);
			this.points.Add(pointIndex, point);
		}
		return point;
	}

	internal List<TrendlineView> TrendlineList
	{
		get { return this.trendlines; }
	}

	internal void RemoveTrendline(TrendlineView trendline)
	{
		this.trendlines.Remove(trendline);
		this.chart.ᜀ(AxisSettings.TrendlinesChanged, ChartChangeFlags.ᜄ);
	}

	#endregion

	#region files and references

	/// <summary>
	/// Moves the formulas of the series (name, values, x values, bubble sizes, custom error bar
	/// values) with the cells they refer to.
	/// </summary>
	internal void Accept(BondFunctions.NodeVisitor visitor)
	{
		Worksheet2 sheet = this.chart.GetWorksheet();
		this.name = ChartFormula.Rebind(sheet, this.name, visitor);
		this.values = Rebind(sheet, this.values, visitor);
		this.xValues = Rebind(sheet, this.xValues, visitor);
		this.bubbleSizes = Rebind(sheet, this.bubbleSizes, visitor);
		this.errorBars.Get(ErrorBarDirection.X).Accept(sheet, visitor);
		this.errorBars.Get(ErrorBarDirection.Y).Accept(sheet, visitor);
		this.HoldFormulas();
	}

	internal static object Rebind(Worksheet2 sheet, object source, BondFunctions.NodeVisitor visitor)
	{
		string text = source as string;
		return text != null ? ChartFormula.Rebind(sheet, text, visitor) : source;
	}

	/// <summary>
	/// Writes the series' block: the counts of its data, its four formulas (its name as text when
	/// it is no formula), its format and the chart group it is drawn in.
	/// </summary>
	internal void Write(RecordWriter writer, Worksheet2 sheet)
	{
		object[] categories = this.Evaluate(this.xValues);
		bool texts = false;
		for (int i = 0; i < categories.Length; i++)
		{
			texts |= categories[i] is string;
		}
		writer.ᜀ((RecordWriterMode)0x1003);
		writer.WriteUInt16(texts ? 3 : 1);
		writer.WriteUInt16(1);
		writer.WriteUInt16(categories.Length);
		writer.WriteUInt16(this.PointCount);
		writer.WriteUInt16(1);
		writer.WriteUInt16(this.Evaluate(this.bubbleSizes).Length);
		writer.ᜊ();
		writer.WriteChartBegin();
		bool nameIsFormula = this.name != null && this.name.Length > 1 && this.name[0] == '=';
		WriteFormula(writer, sheet, 0, nameIsFormula ? this.name : null, this.name != null && !nameIsFormula);
		if (this.name != null && !nameIsFormula)
		{
			AxisSettings.WriteSeriesText(writer, this.name);
		}
		WriteFormula(writer, sheet, 1, FormulaOf(this.values), false);
		WriteFormula(writer, sheet, 2, FormulaOf(this.xValues), false);
		WriteFormula(writer, sheet, 3, FormulaOf(this.bubbleSizes), false);
		this.format.Write(writer, this.index, false);
		writer.ᜀ((RecordWriterMode)0x1045);
		writer.WriteUInt16(this.GroupIndex);
		writer.ᜊ();
		writer.WriteChartEnd();
	}

	/// <summary>
	/// Writes the series' element of the chart markup, in the order its group's element takes.
	/// </summary>
	internal void Write(PartWriter writer, string groupElement)
	{
		bool scatter = groupElement == "scatterChart" || groupElement == "bubbleChart";
		bool lines = groupElement == "lineChart" || groupElement == "scatterChart" || groupElement == "radarChart";
		writer.StartElement("c", "ser");
		writer.WriteIntElement("c", "idx", this.index);
		writer.WriteIntElement("c", "order", this.index);
		if (this.name != null)
		{
			writer.StartElement("c", "tx");
			if (this.name.Length > 1 && this.name[0] == '=')
			{
				writer.StartElement("c", "strRef");
				writer.WriteTextElement("c", "f", this.name.Substring(1));
				writer.EndElement();
			}
			else
			{
				writer.WriteTextElement("c", "v", this.name);
			}
			writer.EndElement();
		}
		this.format.Fill.ᜂ(writer);
		if (lines && this.format.Marker.CurrentSymbol == MarkerStyle.None && !this.format.Marker.IsAutomatic)
		{
			writer.StartElement("c", "marker");
			writer.WriteStringElement("c", "symbol", "none");
			writer.EndElement();
		}
		if (groupElement == "pieChart" && this.format.Explosion.Amount > 0)
		{
			writer.WriteIntElement("c", "explosion", this.format.Explosion.Amount);
		}
		if (this.hasDataLabels)
		{
			writer.StartElement("c", "dLbls");
			writer.WriteBoolElement2("c", "showLegendKey", false);
			writer.WriteBoolElement2("c", "showVal", true);
			writer.WriteBoolElement2("c", "showCatName", false);
			writer.WriteBoolElement2("c", "showSerName", false);
			writer.WriteBoolElement2("c", "showPercent", false);
			writer.WriteBoolElement2("c", "showBubbleSize", false);
			writer.EndElement();
		}
		WriteSource(writer, scatter ? "xVal" : "cat", this.xValues, false);
		WriteSource(writer, scatter ? "yVal" : "val", this.values, true);
		if (groupElement == "bubbleChart")
		{
			WriteSource(writer, "bubbleSize", this.bubbleSizes, true);
		}
		if (groupElement == "lineChart" || groupElement == "scatterChart")
		{
			writer.WriteBoolElement2("c", "smooth", this.format.Bubble.Smooth);
		}
		writer.EndElement();
	}

	/// <summary>
	/// Data as a reference (c:numRef or c:strRef with its formula) or as the values the series
	/// holds (c:numLit or c:strLit).
	/// </summary>
	private void WriteSource(PartWriter writer, string element, object source, bool numbers)
	{
		if (source == null)
		{
			return;
		}
		writer.StartElement("c", element);
		string formula = source as string;
		object[] items = formula != null && formula.StartsWith("={", StringComparison.Ordinal) ? this.Evaluate(source) : source as object[];
		if (formula != null && formula.Length > 1 && formula[1] != '{')
		{
			writer.StartElement("c", numbers ? "numRef" : "strRef");
			writer.WriteTextElement("c", "f", formula.Substring(1));
			writer.EndElement();
		}
		else if (items != null)
		{
			bool allNumbers = numbers;
			for (int i = 0; i < items.Length && allNumbers; i++)
			{
				allNumbers = items[i] == null || items[i] is double;
			}
			writer.StartElement("c", allNumbers ? "numLit" : "strLit");
			writer.WriteIntElement("c", "ptCount", items.Length);
			for (int i = 0; i < items.Length; i++)
			{
				if (items[i] == null)
				{
					continue;
				}
				writer.StartElement("c", "pt");
				writer.WriteAttribute("idx", i);
				writer.WriteTextElement("c", "v", Convert.ToString(items[i], System.Globalization.CultureInfo.InvariantCulture));
				writer.EndElement();
			}
			writer.EndElement();
		}
		writer.EndElement();
	}

	private void WriteFormula(RecordWriter writer, Worksheet2 sheet, int id, string formula, bool text)
	{
		bool hasFormula = formula != null && formula.Length > 1;
		writer.ᜀ((RecordWriterMode)0x1051);
		writer.WriteByte(id);
		writer.WriteByte(hasFormula ? 2 : (text ? 1 : 0));
		writer.WriteUInt16(0);
		writer.WriteUInt16(0);
		if (hasFormula)
		{
			BondFunctions.Expression parsed;
			ChartFormula.Write(writer, this.held.TryGetValue(formula, out parsed) ? parsed : ChartFormula.Parse(sheet, formula));
		}
		else
		{
			writer.WriteUInt16(0);
		}
		writer.ᜊ();
	}

	#endregion

	/// <summary>
	/// Takes the data and format of another chart's series.
	/// </summary>
	internal void CopyFrom(ChartSeriesView other)
	{
		this.type = other.type;
		this.axisGroup = other.axisGroup;
		this.name = other.name;
		this.values = other.values;
		this.xValues = other.xValues;
		this.bubbleSizes = other.bubbleSizes;
		this.HoldFormulas();
		this.hasDataLabels = other.hasDataLabels;
		this.hasLeaderLines = other.hasLeaderLines;
		this.invertIfNegative = other.invertIfNegative;
		this.hasErrorBars = other.hasErrorBars;
		this.format.CopyFrom(other.format);
		this.dataLabels.CopyFrom(other.dataLabels);
		this.leaderLines.CopyFrom(other.leaderLines);
		this.errorBars.CopyFrom(other.errorBars);
		this.trendlines.Clear();
		for (int i = 0; i < other.trendlines.Count; i++)
		{
			TrendlineView trendline = new TrendlineView(this, other.trendlines[i].Type);
			trendline.CopyFrom(other.trendlines[i]);
			this.trendlines.Add(trendline);
		}
		this.points.Clear();
		foreach (PointView point in other.points.Values)
		{
			this.GetPoint(point.PointIndex).CopyFrom(point);
		}
	}

	/// <summary>
	/// The series of a chart, or of one of its chart groups.
	/// </summary>
	internal class Collection : ISeriesCollection
	{
		private readonly AxisSettings chart;
		private readonly Series2 group;
		private readonly List<ChartSeriesView> items;

		/// <summary>
		/// With a group, a view of the chart's series in that group; without, the chart's list.
		/// </summary>
		internal Collection(AxisSettings chart, Series2 group)
		{
			this.chart = chart;
			this.group = group;
			this.items = group == null ? new List<ChartSeriesView>() : group.GetSeries();
		}

		public int Count
		{
			get { return this.items.Count; }
		}

		public ISeries this[int index]
		{
			get { return this.items[index]; }
		}

		internal ChartSeriesView At(int index)
		{
			return this.items[index];
		}

		/// <summary>
		/// A new series at the end of the chart; a group's collection gives it the group's type and
		/// axis group.
		/// </summary>
		public ISeries Add()
		{
			if (this.group == null)
			{
				return this.chart.AddSeries();
			}
			ChartSeriesView added = this.chart.AddSeries();
			added.SetChartType(this.group.Type, false);
			added.AxisGroup = this.group.AxisGroup;
			this.items.Add(added);
			return added;
		}

		internal void Add(ChartSeriesView item)
		{
			this.items.Add(item);
		}

		/// <summary>
		/// Removes the series; those after it move up and are numbered again.
		/// </summary>
		internal void Remove(ChartSeriesView item)
		{
			this.items.Remove(item);
			for (int i = 0; i < this.items.Count; i++)
			{
				this.items[i].SetIndex(i);
			}
		}

		internal void Clear()
		{
			this.items.Clear();
		}

		internal void CopyFrom(AxisSettings target, Collection other)
		{
			this.items.Clear();
			for (int i = 0; i < other.items.Count; i++)
			{
				ChartSeriesView copy = new ChartSeriesView(target, i, other.items[i].type);
				copy.CopyFrom(other.items[i]);
				this.items.Add(copy);
			}
		}
	}

	/// <summary>
	/// The data labels of a series: whether they show values, where they stand and their text.
	/// </summary>
	internal class DataLabelsView : ChartFrame, IDataLabels, IDataLabel
	{
		private readonly ChartText text;
		private DataLabelPosition position;
		private bool visible;

		internal DataLabelsView(AxisSettings chart) : base(chart, FillKind.Value4)
		{
			this.text = new ChartText(chart, ChartText.TextKind.DataLabels);
			this.position = DataLabelPosition.Automatic;
		}

		internal ChartText TextPart
		{
			get { return this.text; }
		}

		internal DataLabelPosition Position
		{
			get { return this.position; }
			set { this.position = value; }
		}

		/// <summary>
		/// Whether the labels are shown: set by the series or point they belong to.
		/// </summary>
		internal bool IsVisible
		{
			get { return this.visible; }
			set { this.visible = value; }
		}

		/// <summary>
		/// The layout of a label: a label moved by the user is offset from its place by fractions
		/// of the chart.
		/// </summary>
		internal ChartElementLayout Shape
		{
			get { return this.Layout; }
		}

		internal ChartText TextFormat
		{
			get { return this.text; }
		}

		internal int Orientation
		{
			get { return this.text.Orientation; }
		}

		/// <summary>
		/// A label shows its value unless given a text of its own.
		/// </summary>
		internal bool UsesCellText
		{
			get { return this.text.GetText() == null; }
		}

		internal string GetText(bool resolve)
		{
			return this.text.GetText() ?? "";
		}

		/// <summary>
		/// A label's own text is plain text in the label's font, read by GetText; it has no runs.
		/// </summary>
		internal bool HasRichText
		{
			get { return false; }
		}

		internal SpreadsheetGear.Shapes.ITextFrame GetTextFrame()
		{
			return new ChartTextFrame(this.text, "");
		}

		/// <summary>
		/// Where the label stands; automatic labels stand where the chart type puts them.
		/// </summary>
		internal DataLabelPosition GetPosition(bool resolve)
		{
			return this.position;
		}

		internal override bool IsShown()
		{
			return this.visible;
		}

		internal override bool IsEmptyPart()
		{
			return false;
		}

		/// <summary>
		/// What a data label command gives labels: a text linked to a cell, and whether their
		/// number format follows the source. A dialog sets which of the two it changes.
		/// </summary>
		internal class DataLabelOptions
		{
			internal string DisplayName = "Data Labels";
			internal bool LinkEnabled;
			internal string LinkedTo;
			internal bool NumberEnabled;
			internal bool LinkedToSource = true;
		}

		internal void CopyFrom(DataLabelsView other)
		{
			base.CopyFrom(other);
			this.text.CopyFrom(other.text);
			this.position = other.position;
			this.visible = other.visible;
		}
	}

	/// <summary>
	/// The error bars of one direction: which sides, how long and how drawn.
	/// </summary>
	internal class ErrorBarView : CellFormat2.IObserver
	{
		private readonly ChartSeriesView series;
		private readonly ErrorBarDirection direction;
		private readonly CellFormat2 format;
		private ErrorBarInclude include;
		private ErrorBarType type;
		private double amount;
		private object plusValues;
		private object minusValues;
		private EndStyleCap endStyle;

		internal ErrorBarView(ChartSeriesView series, ErrorBarDirection direction)
		{
			this.series = series;
			this.direction = direction;
			this.format = new CellFormat2(this);
			this.include = ErrorBarInclude.Both;
			this.type = ErrorBarType.FixedValue;
			this.amount = 1.0;
			this.endStyle = EndStyleCap.Cap;
		}

		internal ErrorBarDirection Direction
		{
			get { return this.direction; }
		}

		internal CellFormat2 Format
		{
			get { return this.format; }
		}

		internal ErrorBarInclude Include
		{
			get { return this.include; }
		}

		internal ErrorBarType Type
		{
			get { return this.type; }
		}

		internal double Amount
		{
			get { return this.amount; }
		}

		internal object PlusValues
		{
			get { return this.plusValues; }
		}

		internal object MinusValues
		{
			get { return this.minusValues; }
		}

		internal EndStyleCap EndStyle
		{
			get { return this.endStyle; }
			set { this.endStyle = value; }
		}

		internal void Set(ErrorBarInclude include, ErrorBarType type, double amount, object plus, object minus)
		{
			if (include < ErrorBarInclude.None || include > ErrorBarInclude.Both)
			{
				throw new ArgumentOutOfRangeException("include");
			}
			if (type < ErrorBarType.Percent || type > ErrorBarType.StError)
			{
				throw new ArgumentOutOfRangeException("type");
			}
			if (amount < 0.0)
			{
				throw new ArgumentOutOfRangeException("amount");
			}
			this.include = include;
			this.type = type;
			this.amount = amount;
			this.plusValues = plus;
			this.minusValues = minus;
		}

		/// <summary>
		/// Moves the formulas of custom values with the cells they refer to.
		/// </summary>
		internal void Accept(Worksheet2 sheet, BondFunctions.NodeVisitor visitor)
		{
			this.plusValues = ChartSeriesView.Rebind(sheet, this.plusValues, visitor);
			this.minusValues = ChartSeriesView.Rebind(sheet, this.minusValues, visitor);
		}

		internal void CopyFrom(ErrorBarView other)
		{
			this.format.ᜀ(other.format);
			this.include = other.include;
			this.type = other.type;
			this.amount = other.amount;
			this.plusValues = other.plusValues;
			this.minusValues = other.minusValues;
			this.endStyle = other.endStyle;
		}

		AxisSettings CellFormat2.IObserver.ᜀ()
		{
			return this.series.chart;
		}

		Options CellFormat2.IObserver.ᜁ()
		{
			return Options.Flag1;
		}

		void CellFormat2.IObserver.ᜀ(Options options)
		{
		}

		void CellFormat2.IObserver.ᜀ(out SpreadsheetGear.Color color, out Switch visible)
		{
			color = SpreadsheetGear.SystemColors.Window;
			visible = Switch.Off;
		}

		void CellFormat2.IObserver.ᜀ(out SpreadsheetGear.Color color, out DirectionKind pattern, out OffsetKind weight)
		{
			color = SpreadsheetGear.SystemColors.WindowText;
			pattern = DirectionKind.Value0;
			weight = OffsetKind.Value0;
		}

		void CellFormat2.IObserver.ᜀ(out ThemeColor2 color, out Switch visible)
		{
			color = new ThemeColor2(ThemeColor2.SystemColorId2.Window);
			visible = Switch.Off;
		}

		void CellFormat2.IObserver.ᜀ(out ThemeColor2 color, out DirectionKind pattern, out float width)
		{
			color = new ThemeColor2(ThemeColor2.SystemColorId2.WindowText);
			pattern = DirectionKind.Value0;
			width = 0.75f;
		}

		void CellFormat2.IObserver.ᜀ(ScopeKind scope)
		{
			this.series.Changed();
		}
	}

	/// <summary>
	/// The x and y error bars of a series.
	/// </summary>
	internal class ErrorBarGroup
	{
		private readonly ChartSeriesView series;
		private readonly ErrorBarView x;
		private readonly ErrorBarView y;
		private readonly ErrorBars view;
		private ErrorBarDirection last;

		internal ErrorBarGroup(ChartSeriesView series)
		{
			this.series = series;
			this.x = new ErrorBarView(series, ErrorBarDirection.X);
			this.y = new ErrorBarView(series, ErrorBarDirection.Y);
			this.view = new ErrorBars(this);
			this.last = ErrorBarDirection.Y;
		}

		internal ErrorBars View
		{
			get { return this.view; }
		}

		/// <summary>
		/// Shown: the series has error bars and those of the direction include a side.
		/// </summary>
		internal bool IsVisible(ErrorBarDirection direction)
		{
			ErrorBarView bars = direction == ErrorBarDirection.X ? this.x : this.y;
			return this.series.hasErrorBars && bars.Include != ErrorBarInclude.None;
		}

		/// <summary>
		/// The bars of a direction; the public object formats the direction set last.
		/// </summary>
		internal ErrorBarView Get(ErrorBarDirection direction)
		{
			if (direction != ErrorBarDirection.X && direction != ErrorBarDirection.Y)
			{
				throw new ArgumentOutOfRangeException("direction");
			}
			this.last = direction;
			return direction == ErrorBarDirection.X ? this.x : this.y;
		}

		internal void CopyFrom(ErrorBarGroup other)
		{
			this.x.CopyFrom(other.x);
			this.y.CopyFrom(other.y);
			this.last = other.last;
		}

		/// <summary>
		/// The series' error bars as the API gives them.
		/// </summary>
		internal class ErrorBars : IErrorBars
		{
			private readonly ErrorBarGroup group;

			internal ErrorBars(ErrorBarGroup group)
			{
				this.group = group;
			}

			internal IChartFormat GetFormat(ErrorBarDirection direction)
			{
				return direction == ErrorBarDirection.X ? this.group.x.Format : this.group.y.Format;
			}

			public IChartFormat Format
			{
				get { return this.GetFormat(this.group.last); }
			}

			public EndStyleCap EndStyle
			{
				get { return this.group.last == ErrorBarDirection.X ? this.group.x.EndStyle : this.group.y.EndStyle; }
				set
				{
					if (value != EndStyleCap.Cap && value != EndStyleCap.NoCap)
					{
						throw new ArgumentOutOfRangeException("EndStyle");
					}
					this.group.x.EndStyle = value;
					this.group.y.EndStyle = value;
				}
			}
		}
	}

	/// <summary>
	/// A trendline of a series: its type and options and the line's format, which follows the
	/// series' colour while automatic.
	/// </summary>
	internal class TrendlineView : ITrendline, CellFormat2.IObserver
	{
		private readonly ChartSeriesView series;
		private readonly CellFormat2 format;
		private TrendlineType type;
		private string name;
		private double backward;
		private double forward;
		private double intercept;
		private bool interceptIsAuto;
		private bool displayEquation;
		private bool displayRSquared;
		private int order;
		private int period;
		private DataLabelsView label;

		internal TrendlineView(ChartSeriesView series, TrendlineType type)
		{
			this.series = series;
			this.format = new CellFormat2(this);
			this.interceptIsAuto = true;
			this.order = 2;
			this.period = 2;
			this.SetTrendlineType(type, false);
		}

		internal ChartSeriesView Series
		{
			get { return this.series; }
		}

		/// <summary>
		/// The label of the trendline's equation and R squared, shown while either is displayed.
		/// </summary>
		internal DataLabelsView DataLabel
		{
			get
			{
				if (this.label == null)
				{
					this.label = new DataLabelsView(this.series.chart);
				}
				this.label.IsVisible = this.displayEquation || this.displayRSquared;
				return this.label;
			}
		}

		internal void SetTrendlineType(TrendlineType value, bool notify)
		{
			if (value < TrendlineType.Linear || value > TrendlineType.MovingAvg)
			{
				throw new ArgumentOutOfRangeException("type");
			}
			this.type = value;
			if (notify)
			{
				this.series.Changed();
			}
		}

		/// <summary>
		/// A moving average averages at most all but one point.
		/// </summary>
		internal int GetMaxPeriod()
		{
			return Math.Max(2, this.series.PointCount - 1);
		}

		/// <summary>
		/// A trendline reaches back before the first point by any amount on a scatter chart, and by
		/// at most half a category otherwise.
		/// </summary>
		internal double GetMaxBackward()
		{
			Series2 group = this.series.GetChartGroup();
			return group != null && group.IsScatter() ? double.MaxValue : 0.5;
		}

		internal void CopyFrom(TrendlineView other)
		{
			this.format.ᜀ(other.format);
			this.type = other.type;
			this.name = other.name;
			this.backward = other.backward;
			this.forward = other.forward;
			this.intercept = other.intercept;
			this.interceptIsAuto = other.interceptIsAuto;
			this.displayEquation = other.displayEquation;
			this.displayRSquared = other.displayRSquared;
			this.order = other.order;
			this.period = other.period;
		}

		public TrendlineType Type
		{
			get { return this.type; }
		}

		public int Index
		{
			get { return this.series.trendlines.IndexOf(this); }
		}

		/// <summary>
		/// The given name, or one made of the type and the series' name.
		/// </summary>
		public string Name
		{
			get
			{
				if (this.name != null)
				{
					return this.name;
				}
				string kind;
				switch (this.type)
				{
				case TrendlineType.Exponential:
					kind = "Expon.";
					break;
				case TrendlineType.Logarithmic:
					kind = "Log.";
					break;
				case TrendlineType.Polynomial:
					kind = "Poly.";
					break;
				case TrendlineType.Power:
					kind = "Power";
					break;
				case TrendlineType.MovingAvg:
					kind = this.period + " per. Mov. Avg.";
					break;
				default:
					kind = "Linear";
					break;
				}
				return kind + " (" + this.series.Name + ")";
			}
			set
			{
				this.name = value;
				this.series.Changed();
			}
		}

		public bool NameIsAuto
		{
			get { return this.name == null; }
			set
			{
				if (value)
				{
					this.name = null;
				}
				else if (this.name == null)
				{
					this.name = this.Name;
				}
				this.series.Changed();
			}
		}

		public double Backward
		{
			get { return this.backward; }
			set
			{
				if (value < 0.0 || value > this.GetMaxBackward())
				{
					throw new ArgumentOutOfRangeException("Backward");
				}
				this.backward = value;
				this.series.Changed();
			}
		}

		public double Forward
		{
			get { return this.forward; }
			set
			{
				if (value < 0.0)
				{
					throw new ArgumentOutOfRangeException("Forward");
				}
				this.forward = value;
				this.series.Changed();
			}
		}

		public double Intercept
		{
			get { return this.intercept; }
			set
			{
				this.intercept = value;
				this.interceptIsAuto = false;
				this.series.Changed();
			}
		}

		public bool InterceptIsAuto
		{
			get { return this.interceptIsAuto; }
			set
			{
				this.interceptIsAuto = value;
				this.series.Changed();
			}
		}

		public bool DisplayEquation
		{
			get { return this.displayEquation; }
			set
			{
				this.displayEquation = value;
				this.series.Changed();
			}
		}

		public bool DisplayRSquared
		{
			get { return this.displayRSquared; }
			set
			{
				this.displayRSquared = value;
				this.series.Changed();
			}
		}

		/// <summary>
		/// The degree of a polynomial trendline, 2 to 6.
		/// </summary>
		public int Order
		{
			get { return this.order; }
			set
			{
				if (value < 2 || value > 6)
				{
					throw new ArgumentOutOfRangeException("Order");
				}
				this.order = value;
				this.series.Changed();
			}
		}

		/// <summary>
		/// The number of points a moving average averages.
		/// </summary>
		public int Period
		{
			get { return this.period; }
			set
			{
				if (value < 2 || value > this.GetMaxPeriod())
				{
					throw new ArgumentOutOfRangeException("Period");
				}
				this.period = value;
				this.series.Changed();
			}
		}

		public IChartFormat Format
		{
			get { return this.format; }
		}

		public void Delete()
		{
			this.series.RemoveTrendline(this);
		}

		AxisSettings CellFormat2.IObserver.ᜀ()
		{
			return this.series.chart;
		}

		Options CellFormat2.IObserver.ᜁ()
		{
			return Options.Flag1;
		}

		void CellFormat2.IObserver.ᜀ(Options options)
		{
		}

		void CellFormat2.IObserver.ᜀ(out SpreadsheetGear.Color color, out Switch visible)
		{
			color = SpreadsheetGear.SystemColors.Window;
			visible = Switch.Off;
		}

		void CellFormat2.IObserver.ᜀ(out SpreadsheetGear.Color color, out DirectionKind pattern, out OffsetKind weight)
		{
			ThemeColor2 theme;
			float width;
			((CellFormat2.IObserver)this).ᜀ(out theme, out pattern, out width);
			color = theme.ToColor(this.series.chart.ColorScheme);
			weight = CellFormat2.ToWeight(width);
		}

		void CellFormat2.IObserver.ᜀ(out ThemeColor2 color, out Switch visible)
		{
			color = new ThemeColor2(ThemeColor2.SystemColorId2.Window);
			visible = Switch.Off;
		}

		/// <summary>
		/// The series' colour, dotted.
		/// </summary>
		void CellFormat2.IObserver.ᜀ(out ThemeColor2 color, out DirectionKind pattern, out float width)
		{
			CellFormat2 seriesFormat = this.series.format.Fill;
			color = seriesFormat.IsFillVisible() && !seriesFormat.IsLineVisible() ? new ThemeColor2(seriesFormat.ᜋ()) : seriesFormat.LineThemeColor();
			pattern = DirectionKind.Value2;
			width = 1.5f;
		}

		void CellFormat2.IObserver.ᜀ(ScopeKind scope)
		{
			this.series.Changed();
		}
	}

	/// <summary>
	/// The trendlines of a series.
	/// </summary>
	internal class TrendlineCollection : ITrendlines
	{
		private readonly ChartSeriesView series;

		internal TrendlineCollection(ChartSeriesView series)
		{
			this.series = series;
		}

		public ITrendline this[int index]
		{
			get { return this.series.trendlines[index]; }
		}

		public int Count
		{
			get { return this.series.trendlines.Count; }
		}

		public ITrendline Add(TrendlineType type)
		{
			TrendlineView trendline = new TrendlineView(this.series, type);
			this.series.trendlines.Add(trendline);
			this.series.chart.ᜀ(AxisSettings.TrendlinesChanged, ChartChangeFlags.ᜄ);
			return trendline;
		}
	}

	/// <summary>
	/// A point of a series. It takes the series' format until given one of its own.
	/// </summary>
	internal class PointView : IPoint, ChartSeriesFormat.ISeriesHost
	{
		private readonly ChartSeriesView series;
		private readonly int pointIndex;
		private ChartSeriesFormat format;
		private bool hasDataLabel;
		private bool invertIfNegative;
		private bool secondaryPlot;
		private readonly DataLabelsView dataLabel;

		internal PointView(ChartSeriesView series, int pointIndex)
		{
			this.series = series;
			this.pointIndex = pointIndex;
			this.dataLabel = new DataLabelsView(series.chart);
			this.hasDataLabel = series.hasDataLabels;
			this.dataLabel.IsVisible = this.hasDataLabel;
			this.invertIfNegative = series.invertIfNegative;
		}

		internal int PointIndex
		{
			get { return this.pointIndex; }
		}

		internal bool HasOwnFormat
		{
			get { return this.format != null; }
		}

		/// <summary>
		/// The point's own format, made from the series' when first needed.
		/// </summary>
		internal ChartSeriesFormat PointFormat
		{
			get
			{
				if (this.format == null)
				{
					this.format = new ChartSeriesFormat(this, this.series.index, this.pointIndex);
					this.format.CopyFrom(this.series.format);
				}
				return this.format;
			}
		}

		internal void CopyFrom(PointView other)
		{
			if (other.format != null)
			{
				this.PointFormat.CopyFrom(other.format);
			}
			this.hasDataLabel = other.hasDataLabel;
			this.invertIfNegative = other.invertIfNegative;
			this.secondaryPlot = other.secondaryPlot;
			this.dataLabel.CopyFrom(other.dataLabel);
		}

		SourceKind ChartSeriesFormat.ISeriesHost.Kind
		{
			get { return ((ChartSeriesFormat.ISeriesHost)this.series).Kind; }
		}

		AxisSettings ChartSeriesFormat.ISeriesHost.StyleSource
		{
			get { return this.series.chart; }
		}

		void ChartSeriesFormat.ISeriesHost.ApplyChange(ScopeKind scope)
		{
			this.series.Changed();
		}

		/// <summary>
		/// Points of a group that varies colours by category are coloured by their index, out of
		/// the number of points; others take the series' colour.
		/// </summary>
		bool ChartSeriesFormat.ISeriesHost.TryGetIndex(out int count)
		{
			Series2 group = this.series.GetChartGroup();
			if (group != null && group.VaryByCategories)
			{
				count = this.series.PointCount;
				return true;
			}
			count = 0;
			return false;
		}

		public IDataLabel DataLabel
		{
			get { return this.dataLabel; }
		}

		internal DataLabelsView DataLabelView
		{
			get { return this.dataLabel; }
		}

		/// <summary>
		/// The pie options of the point: how far its slice is pulled out.
		/// </summary>
		internal ChartSeriesFormat.ExplosionFormat PieOptions
		{
			get { return this.HasOwnFormat ? this.format.Explosion : this.series.format.Explosion; }
		}

		internal DataLabelsView DataLabels
		{
			get { return this.dataLabel; }
		}

		public double Explosion
		{
			get { return this.HasOwnFormat ? this.format.Explosion.Amount : this.series.Explosion; }
			set
			{
				Series2.CheckRange(value, 0.0, 400.0, "Explosion");
				this.PointFormat.Explosion.Amount = (int)value;
				this.series.Changed();
			}
		}

		public IChartFormat Format
		{
			get { return this.PointFormat.Fill; }
		}

		public bool HasDataLabel
		{
			get { return this.hasDataLabel; }
			set
			{
				this.hasDataLabel = value;
				this.dataLabel.IsVisible = value;
				this.series.Changed();
			}
		}

		public bool InvertIfNegative
		{
			get { return this.invertIfNegative; }
			set
			{
				this.invertIfNegative = value;
				this.series.Changed();
			}
		}

		public SpreadsheetGear.Color MarkerBackgroundColor
		{
			get { return this.HasOwnFormat ? this.format.Marker.FillColor : this.series.MarkerBackgroundColor; }
			set { this.PointFormat.Marker.FillColor = value; }
		}

		public SpreadsheetGear.Color MarkerForegroundColor
		{
			get { return this.HasOwnFormat ? this.format.Marker.LineColor : this.series.MarkerForegroundColor; }
			set { this.PointFormat.Marker.LineColor = value; }
		}

		public double MarkerSize
		{
			get { return this.HasOwnFormat ? this.format.Marker.Size : this.series.MarkerSize; }
			set
			{
				Series2.CheckRange(value, 2.0, 72.0, "MarkerSize");
				this.PointFormat.Marker.Size = (int)value;
			}
		}

		public MarkerStyle MarkerStyle
		{
			get { return this.HasOwnFormat ? this.format.Marker.ResolvedSymbol : this.series.MarkerStyle; }
			set
			{
				if (value < MarkerStyle.Automatic || value > MarkerStyle.Plus)
				{
					throw new ArgumentOutOfRangeException("MarkerStyle");
				}
				this.PointFormat.Marker.Symbol = value;
			}
		}

		/// <summary>
		/// Whether the point is in the second plot of a pie of pie or bar of pie chart.
		/// </summary>
		public bool SecondaryPlot
		{
			get { return this.secondaryPlot; }
			set
			{
				this.secondaryPlot = value;
				this.series.Changed();
			}
		}
	}

	/// <summary>
	/// The points of a series: one a value.
	/// </summary>
	internal class PointCollection : IPoints
	{
		private readonly ChartSeriesView series;

		internal PointCollection(ChartSeriesView series)
		{
			this.series = series;
		}

		public IPoint this[int index]
		{
			get
			{
				if (index < 0 || index >= this.Count)
				{
					throw new ArgumentOutOfRangeException("index");
				}
				return this.series.GetPoint(index);
			}
		}

		public int Count
		{
			get { return this.series.PointCount; }
		}

		/// <summary>
		/// The points given a format or labels of their own.
		/// </summary>
		internal List<PointView> GetPoints()
		{
			return new List<PointView>(this.series.points.Values);
		}

		internal IChartFormat DefaultFormat
		{
			get { return this.series.format.Fill; }
		}

		internal ChartSeriesFormat.MarkerFormat DefaultMarker
		{
			get { return this.series.format.Marker; }
		}

		private PointView Find(int index)
		{
			PointView point;
			return this.series.points.TryGetValue(index, out point) ? point : null;
		}

		/// <summary>
		/// The marker of a point formatted on its own; null when it takes the series'.
		/// </summary>
		internal ChartSeriesFormat.MarkerFormat GetMarker(int index, bool create, bool resolve, bool own)
		{
			PointView point = this.Find(index);
			return point != null && point.HasOwnFormat ? point.PointFormat.Marker : null;
		}

		/// <summary>
		/// The format of a point: its own, or in a group that colours points by category the
		/// automatic one of its place; null when it takes the series'.
		/// </summary>
		internal IChartFormat GetPointFormat(int index)
		{
			PointView point = this.Find(index);
			if (point != null && point.HasOwnFormat)
			{
				return point.PointFormat.Fill;
			}
			Series2 group = this.series.GetChartGroup();
			if (group != null && group.VaryByCategories && group.GetSeries().Count == 1)
			{
				return this.series.VariedPoint(index).PointFormat.Fill;
			}
			return null;
		}

		internal DataLabelsView GetDataLabels(int index)
		{
			PointView point = this.Find(index);
			return point != null ? point.DataLabelView : this.series.dataLabels;
		}

		/// <summary>
		/// The text a label shows of its point: the value as its cell shows it.
		/// </summary>
		internal string GetLabelText(ChartText textInfo, int index, out Color textColor)
		{
			textColor = Colors.Empty;
			object[] values = this.series.Evaluate(this.series.values);
			if (index >= values.Length || values[index] == null)
			{
				return "";
			}
			object value = values[index];
			if (value is double)
			{
				string format = textInfo.NumberFormat;
				System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
				if (format == null || format.Length == 0 || string.Equals(format, "General", StringComparison.OrdinalIgnoreCase))
				{
					return ((double)value).ToString("G10", culture);
				}
				return ((double)value).ToString(format, culture);
			}
			return Convert.ToString(value, System.Globalization.CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// A point as drawn: its own when it has one, else one taking the series' options.
		/// </summary>
		internal PointView GetPoint(int index)
		{
			return this.Find(index) ?? new PointView(this.series, index);
		}

	}
}
