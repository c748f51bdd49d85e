using System;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Charts;

/// <summary>
/// A chart in the files: its part of the chart markup (c:chartSpace) read from a workbook file,
/// its BIFF chart substream (from BOF to EOF) written after its object record and read back, and
/// its formulas moved with the cells they refer to.
/// </summary>
internal partial class AxisSettings
{
	#region references

	/// <summary>
	/// Moves the formulas of the series and axis titles with the cells they refer to.
	/// </summary>
	internal void Accept(BondFunctions.NodeVisitor visitor)
	{
		for (int i = 0; i < this.series.Count; i++)
		{
			this.series.At(i).Accept(visitor);
		}
		if (this.axes != null)
		{
			this.axes.ApplyStyle(visitor);
		}
	}

	#endregion

	#region the chart markup

	/// <summary>
	/// Reads a chart part: the title, the chart groups with their series, the axes, the legend and
	/// the options of the plot.
	/// </summary>
	internal void Load(IAnchorValue reader)
	{
		ChartXmlState state = new ChartXmlState(this);
		reader.ReadRoot("chartSpace", Binding.ChartNamespace, delegate()
		{
			reader.ReadContent(delegate()
			{
				switch (reader.ElementName())
				{
				case "chart":
					state.ReadChart(reader);
					break;
				case "spPr":
					this.chartArea.Frame.Formatting.ᜂ(reader);
					break;
				}
			});
		});
		this.groupsChanged = true;
		this.ᜤ();
	}

	/// <summary>
	/// The text of a title of the chart markup: its rich text runs, or the cached value of the
	/// cell it is linked to.
	/// </summary>
	internal static string ReadTitleText(IAnchorValue reader)
	{
		System.Text.StringBuilder text = new System.Text.StringBuilder();
		bool any = false;
		ReadTexts(reader, text, ref any);
		return any ? text.ToString() : null;
	}

	private static void ReadTexts(IAnchorValue reader, System.Text.StringBuilder text, ref bool any)
	{
		bool found = any;
		reader.ReadContent(delegate()
		{
			switch (reader.ElementName())
			{
			case "t":
			case "v":
				text.Append(reader.ReadElementText());
				found = true;
				break;
			case "p":
				if (found && text.Length > 0)
				{
					text.Append('\n');
				}
				ReadTexts(reader, text, ref found);
				break;
			case "tx":
			case "rich":
			case "r":
			case "strRef":
			case "strCache":
			case "pt":
				ReadTexts(reader, text, ref found);
				break;
			}
		});
		any = found;
	}

	/// <summary>
	/// Writes the chart part: the title, the plot area with the chart groups and their series and
	/// the axes, the legend and the options of the plot, and the chart area's shape.
	/// </summary>
	internal void Write(PartWriter writer)
	{
		this.ᜤ();
		writer.StartElement("c", "chartSpace", Binding.ChartNamespace);
		writer.OutputWriter.WriteAttributeString("xmlns", "a", null, "http://schemas.openxmlformats.org/drawingml/2006/main");
		writer.OutputWriter.WriteAttributeString("xmlns", "r", null, Binding.RelationshipNamespace);
		writer.StartElement("c", "chart");
		if (this.hasTitle)
		{
			WriteTitleElement(writer, this.title.Text);
		}
		writer.WriteBoolElement2("c", "autoTitleDeleted", !this.hasTitle);
		writer.StartElement("c", "plotArea");
		writer.StartElement("c", "layout");
		writer.EndElement();
		Series2.SeriesCollection groups = this.ChartGroupList();
		for (int i = 0; i < groups.Count; i++)
		{
			groups.At(i).Write(writer);
		}
		for (int g = 0; g < this.axes.Count(); g++)
		{
			this.axes.GetGroup(g).RenderAxes(writer);
		}
		this.plotArea.Frame.Formatting.ᜂ(writer);
		writer.EndElement();
		if (this.hasLegend)
		{
			writer.StartElement("c", "legend");
			LegendPosition position = this.legend.GetPosition();
			writer.WriteStringElement("c", "legendPos", position == LegendPosition.Bottom ? "b" : (position == LegendPosition.Top ? "t" : (position == LegendPosition.Left ? "l" : (position == LegendPosition.Corner ? "tr" : "r"))));
			writer.WriteBoolElement2("c", "overlay", !this.legend.Layout.OverlayFlag());
			this.legend.Frame.Formatting.ᜂ(writer);
			writer.EndElement();
		}
		writer.WriteBoolElement2("c", "plotVisOnly", this.plotVisibleOnly);
		writer.WriteStringElement("c", "dispBlanksAs", this.displayBlanksAs == DisplayBlanksAs.Zero ? "zero" : (this.displayBlanksAs == DisplayBlanksAs.Interpolated ? "span" : "gap"));
		writer.EndElement();
		this.chartArea.Frame.Formatting.ᜂ(writer);
		writer.EndElement();
	}

	internal static void WriteTitleElement(PartWriter writer, string text)
	{
		writer.StartElement("c", "title");
		writer.StartElement("c", "tx");
		writer.StartElement("c", "rich");
		writer.StartElement("a", "bodyPr");
		writer.EndElement();
		writer.StartElement("a", "p");
		writer.StartElement("a", "r");
		writer.WriteTextElement("a", "t", text ?? "");
		writer.EndElement();
		writer.EndElement();
		writer.EndElement();
		writer.EndElement();
		writer.WriteBoolElement2("c", "overlay", false);
		writer.EndElement();
	}

	/// <summary>
	/// What the reader of a chart part keeps while it reads: the axis ids each chart group plots
	/// on, which give the axes their group and type.
	/// </summary>
	internal class ChartXmlState
	{
		private readonly AxisSettings chart;
		private readonly List<int> primary = new List<int>();
		private readonly List<int> secondary = new List<int>();
		private bool hasTitle;
		private bool titleDeleted;

		internal ChartXmlState(AxisSettings chart)
		{
			this.chart = chart;
		}

		/// <summary>
		/// The axis group of an axis: the first pair of ids read is the primary group's.
		/// </summary>
		internal int GroupOf(int axisId)
		{
			return this.secondary.Contains(axisId) ? 1 : 0;
		}

		/// <summary>
		/// The first id of a group's pair names its horizontal axis (the x values of a scatter).
		/// </summary>
		internal bool IsFirstAxis(int axisId)
		{
			return (this.primary.Count > 0 && this.primary[0] == axisId) || (this.secondary.Count > 0 && this.secondary[0] == axisId);
		}

		internal void ReadChart(IAnchorValue reader)
		{
			reader.ReadContent(delegate()
			{
				string value = reader.ᜍ("val");
				switch (reader.ElementName())
				{
				case "title":
					this.hasTitle = true;
					this.ReadTitle(reader);
					break;
				case "autoTitleDeleted":
					this.titleDeleted = AxisAdapter.IsTrue(value);
					break;
				case "plotArea":
					this.ReadPlotArea(reader);
					break;
				case "legend":
					this.chart.hasLegend = true;
					this.ReadLegend(reader);
					break;
				case "plotVisOnly":
					this.chart.plotVisibleOnly = AxisAdapter.IsTrue(value);
					break;
				case "dispBlanksAs":
					this.chart.displayBlanksAs = value == "zero" ? DisplayBlanksAs.Zero : (value == "span" ? DisplayBlanksAs.Interpolated : DisplayBlanksAs.NotPlotted);
					break;
				}
			});
			this.chart.hasTitle = this.hasTitle || (!this.titleDeleted && this.chart.series.Count == 1);
		}

		private void ReadTitle(IAnchorValue reader)
		{
			ChartTitleView title = this.chart.title;
			System.Text.StringBuilder text = new System.Text.StringBuilder();
			bool any = false;
			reader.ReadContent(delegate()
			{
				switch (reader.ElementName())
				{
				case "tx":
					ReadTexts(reader, text, ref any);
					break;
				case "layout":
					title.Layout.ParseLayout(reader);
					break;
				case "overlay":
					title.Layout.SetOverlayFlag(!AxisAdapter.IsTrue(reader.ᜍ("val")));
					break;
				case "spPr":
					title.Frame.Formatting.ᜂ(reader);
					break;
				}
			});
			if (any)
			{
				title.TextPart.SetText(text.ToString());
			}
		}

		private void ReadLegend(IAnchorValue reader)
		{
			LegendWrapper legend = this.chart.legend;
			reader.ReadContent(delegate()
			{
				string value = reader.ᜍ("val");
				switch (reader.ElementName())
				{
				case "legendPos":
					legend.Position = value == "b" ? LegendPosition.Bottom : (value == "t" ? LegendPosition.Top : (value == "l" ? LegendPosition.Left : (value == "tr" ? LegendPosition.Corner : LegendPosition.Right)));
					break;
				case "layout":
					legend.Layout.ParseLayout(reader);
					break;
				case "overlay":
					legend.Layout.SetOverlayFlag(!AxisAdapter.IsTrue(value));
					break;
				case "spPr":
					legend.Frame.Formatting.ᜂ(reader);
					break;
				}
			});
		}

		private void ReadPlotArea(IAnchorValue reader)
		{
			reader.ReadContent(delegate()
			{
				string element = reader.ElementName();
				switch (element)
				{
				case "layout":
					this.chart.plotArea.Layout.ParseLayout(reader);
					break;
				case "catAx":
				case "valAx":
				case "dateAx":
				case "serAx":
					this.chart.axes.ConfigureAxis(reader, this);
					break;
				case "spPr":
					this.chart.plotArea.Frame.Formatting.ᜂ(reader);
					break;
				default:
					if (element.EndsWith("Chart", StringComparison.Ordinal))
					{
						this.ReadGroup(reader, element);
					}
					break;
				}
			});
		}

		/// <summary>
		/// A chart group: its type and options and its series.
		/// </summary>
		private void ReadGroup(IAnchorValue reader, string element)
		{
			string barDir = "col";
			string grouping = "clustered";
			string style = null;
			bool lineMarkers = element == "lineChart";
			double gapWidth = 150.0;
			double overlap = double.NaN;
			double firstSlice = 0.0;
			double bubbleScale = 100.0;
			bool varyColors = false;
			bool showNegative = false;
			bool byArea = true;
			List<int> ids = new List<int>();
			List<ChartSeriesView> read = new List<ChartSeriesView>();
			List<int> kinds = new List<int>();
			reader.ReadContent(delegate()
			{
				string value = reader.ᜍ("val");
				switch (reader.ElementName())
				{
				case "barDir":
					barDir = value;
					break;
				case "grouping":
					grouping = value;
					break;
				case "scatterStyle":
				case "radarStyle":
				case "ofPieType":
					style = value;
					break;
				case "wireframe":
					style = AxisAdapter.IsTrue(value) ? "wireframe" : null;
					break;
				case "marker":
					lineMarkers = AxisAdapter.IsTrue(value);
					break;
				case "varyColors":
					varyColors = AxisAdapter.IsTrue(value);
					break;
				case "gapWidth":
					gapWidth = AxisAdapter.Number(value);
					break;
				case "overlap":
					overlap = AxisAdapter.Number(value);
					break;
				case "firstSliceAng":
					firstSlice = AxisAdapter.Number(value);
					break;
				case "bubbleScale":
					bubbleScale = AxisAdapter.Number(value);
					break;
				case "showNegBubbles":
					showNegative = AxisAdapter.IsTrue(value);
					break;
				case "sizeRepresents":
					byArea = value != "w";
					break;
				case "axId":
					ids.Add((int)AxisAdapter.Number(value));
					break;
				case "ser":
					int kind;
					read.Add(this.ReadSeries(reader, TypeOf(element, barDir, grouping, style, lineMarkers, true), out kind));
					kinds.Add(kind);
					break;
				}
			});
			bool secondary = ids.Count > 0 && this.primary.Count > 0 && !this.primary.Contains(ids[0]);
			(secondary ? this.secondary : this.primary).AddRange(secondary || this.primary.Count == 0 ? ids : new List<int>());
			for (int i = 0; i < read.Count; i++)
			{
				ChartType type = TypeOf(element, barDir, grouping, style, lineMarkers && (kinds[i] & NoMarker) == 0, (kinds[i] & NoLine) == 0);
				read[i].SetChartType(type, true);
				if (secondary)
				{
					read[i].AxisGroup = AxisGroup.Secondary;
				}
			}
			this.chart.groupsChanged = true;
			this.chart.ᜤ();
			if (read.Count > 0)
			{
				Series2 group = read[0].GetChartGroup();
				if (group != null)
				{
					group.GapWidth = gapWidth;
					if (!double.IsNaN(overlap))
					{
						group.Overlap = overlap;
					}
					group.FirstSliceAngle = firstSlice;
					group.VaryByCategories = varyColors;
					if (group.IsBubble())
					{
						group.BubbleScale = bubbleScale;
						group.ShowNegativeBubbles = showNegative;
						group.SizeRepresents = byArea ? SizeRepresents.Area : SizeRepresents.Width;
					}
				}
			}
		}

		private const int NoMarker = 1;
		private const int NoLine = 2;

		/// <summary>
		/// A series, made with its group's type: its name, data, format, markers, labels, error
		/// bars and trendlines. kind says whether its markers or its line were turned off.
		/// </summary>
		private ChartSeriesView ReadSeries(IAnchorValue reader, ChartType type, out int kind)
		{
			ChartSeriesView series = new ChartSeriesView(this.chart, this.chart.series.Count, type);
			this.chart.series.Add(series);
			int flags = 0;
			reader.ReadContent(delegate()
			{
				string value = reader.ᜍ("val");
				switch (reader.ElementName())
				{
				case "tx":
					string name = ReadData(reader, series, false);
					if (name != null)
					{
						series.SetName(name);
					}
					break;
				case "cat":
				case "xVal":
					ReadSource(reader, series, 0);
					break;
				case "val":
				case "yVal":
					ReadSource(reader, series, 1);
					break;
				case "bubbleSize":
					ReadSource(reader, series, 2);
					break;
				case "spPr":
					series.SeriesFormat.Fill.ᜂ(reader);
					if (!series.SeriesFormat.Fill.IsAutomaticLine() && !series.SeriesFormat.Fill.IsLineVisible())
					{
						flags |= NoLine;
					}
					break;
				case "marker":
					bool none = false;
					reader.ReadContent(delegate()
					{
						if (reader.ElementName() == "symbol" && reader.ᜍ("val") == "none")
						{
							none = true;
						}
					});
					if (none)
					{
						flags |= NoMarker;
					}
					break;
				case "explosion":
					series.Explosion = AxisAdapter.Number(value);
					break;
				case "smooth":
					series.Smooth = AxisAdapter.IsTrue(value);
					break;
				case "invertIfNegative":
					series.InvertIfNegative = AxisAdapter.IsTrue(value);
					break;
				case "dLbls":
					reader.ReadContent(delegate()
					{
						if (reader.ElementName() == "showVal" && AxisAdapter.IsTrue(reader.ᜍ("val")))
						{
							series.HasDataLabels = true;
						}
					});
					break;
				case "trendline":
					ReadTrendline(reader, series);
					break;
				case "errBars":
					ReadErrorBars(reader, series);
					break;
				}
			});
			kind = flags;
			return series;
		}

		/// <summary>
		/// The data of a series (categories 0, values 1, bubble sizes 2): a formula, or the values
		/// it holds itself.
		/// </summary>
		private static void ReadSource(IAnchorValue reader, ChartSeriesView series, int which)
		{
			List<object> literal = new List<object>();
			string formula = null;
			reader.ReadContent(delegate()
			{
				string element = reader.ElementName();
				if (element.EndsWith("Ref", StringComparison.Ordinal))
				{
					formula = ReadFormula(reader);
				}
				else if (element.EndsWith("Lit", StringComparison.Ordinal))
				{
					ReadPoints(reader, literal, element == "numLit");
				}
			});
			object source = formula != null ? formula : (literal.Count > 0 ? (object)literal.ToArray() : null);
			if (source == null)
			{
				return;
			}
			switch (which)
			{
			case 0:
				series.XValues = source;
				break;
			case 1:
				series.Values = source;
				break;
			default:
				series.BubbleSizes = source;
				break;
			}
		}

		/// <summary>
		/// A series' name: its formula, or its text.
		/// </summary>
		private static string ReadData(IAnchorValue reader, ChartSeriesView series, bool numbers)
		{
			string result = null;
			reader.ReadContent(delegate()
			{
				switch (reader.ElementName())
				{
				case "strRef":
					result = ReadFormula(reader);
					break;
				case "v":
					result = reader.ReadElementText();
					break;
				}
			});
			return result;
		}

		private static string ReadFormula(IAnchorValue reader)
		{
			string formula = null;
			reader.ReadContent(delegate()
			{
				if (reader.ElementName() == "f")
				{
					string text = reader.ReadElementText().Trim();
					formula = text.Length > 0 && text[0] == '=' ? text : "=" + text;
				}
			});
			return formula;
		}

		private static void ReadPoints(IAnchorValue reader, List<object> values, bool numbers)
		{
			reader.ReadContent(delegate()
			{
				if (reader.ElementName() != "pt")
				{
					return;
				}
				int index = (int)AxisAdapter.Number(reader.ᜍ("idx"));
				string text = null;
				reader.ReadContent(delegate()
				{
					if (reader.ElementName() == "v")
					{
						text = reader.ReadElementText();
					}
				});
				while (values.Count <= index)
				{
					values.Add(null);
				}
				if (numbers)
				{
					values[index] = AxisAdapter.Number(text);
				}
				else
				{
					values[index] = text;
				}
			});
		}

		private static void ReadTrendline(IAnchorValue reader, ChartSeriesView series)
		{
			ChartSeriesView.TrendlineView line = (ChartSeriesView.TrendlineView)series.Trendlines.Add(TrendlineType.Linear);
			reader.ReadContent(delegate()
			{
				string value = reader.ᜍ("val");
				switch (reader.ElementName())
				{
				case "name":
					line.Name = reader.ReadElementText();
					break;
				case "trendlineType":
					line.SetTrendlineType(value == "exp" ? TrendlineType.Exponential : (value == "log" ? TrendlineType.Logarithmic : (value == "poly" ? TrendlineType.Polynomial : (value == "power" ? TrendlineType.Power : (value == "movingAvg" ? TrendlineType.MovingAvg : TrendlineType.Linear)))), false);
					break;
				case "order":
					line.Order = (int)AxisAdapter.Number(value);
					break;
				case "period":
					line.Period = (int)AxisAdapter.Number(value);
					break;
				case "forward":
					line.Forward = AxisAdapter.Number(value);
					break;
				case "backward":
					line.Backward = AxisAdapter.Number(value);
					break;
				case "intercept":
					line.Intercept = AxisAdapter.Number(value);
					break;
				case "dispRSqr":
					line.DisplayRSquared = AxisAdapter.IsTrue(value);
					break;
				case "dispEq":
					line.DisplayEquation = AxisAdapter.IsTrue(value);
					break;
				}
			});
		}

		private static void ReadErrorBars(IAnchorValue reader, ChartSeriesView series)
		{
			ErrorBarDirection direction = ErrorBarDirection.Y;
			ErrorBarInclude include = ErrorBarInclude.Both;
			ErrorBarType type = ErrorBarType.FixedValue;
			double amount = 0.0;
			string plus = null;
			string minus = null;
			reader.ReadContent(delegate()
			{
				string value = reader.ᜍ("val");
				switch (reader.ElementName())
				{
				case "errDir":
					direction = value == "x" ? ErrorBarDirection.X : ErrorBarDirection.Y;
					break;
				case "errBarType":
					include = value == "plus" ? ErrorBarInclude.PlusValues : (value == "minus" ? ErrorBarInclude.MinusValues : ErrorBarInclude.Both);
					break;
				case "errValType":
					type = value == "percentage" ? ErrorBarType.Percent : (value == "stdDev" ? ErrorBarType.StDev : (value == "stdErr" ? ErrorBarType.StError : (value == "cust" ? ErrorBarType.Custom : ErrorBarType.FixedValue)));
					break;
				case "val":
					amount = AxisAdapter.Number(value);
					break;
				case "plus":
					plus = ReadCustom(reader);
					break;
				case "minus":
					minus = ReadCustom(reader);
					break;
				}
			});
			if (type == ErrorBarType.Custom)
			{
				series.ErrorBar(direction, include, type, plus ?? "", minus ?? "");
			}
			else
			{
				series.ErrorBar(direction, include, type, amount);
			}
		}

		private static string ReadCustom(IAnchorValue reader)
		{
			string formula = null;
			reader.ReadContent(delegate()
			{
				if (reader.ElementName() == "numRef")
				{
					formula = ReadFormula(reader);
				}
			});
			return formula;
		}
	}

	/// <summary>
	/// The chart type of a series of a chart group of the markup.
	/// </summary>
	internal static ChartType TypeOf(string element, string barDir, string grouping, string style, bool markers, bool lines)
	{
		bool stacked = grouping == "stacked";
		bool percent = grouping == "percentStacked";
		bool bar = barDir == "bar";
		switch (element)
		{
		case "barChart":
			if (bar)
			{
				return percent ? ChartType.BarStacked100 : (stacked ? ChartType.BarStacked : ChartType.BarClustered);
			}
			return percent ? ChartType.ColumnStacked100 : (stacked ? ChartType.ColumnStacked : ChartType.ColumnClustered);
		case "bar3DChart":
			if (bar)
			{
				return percent ? ChartType.BarStacked1003D : (stacked ? ChartType.BarStacked3D : ChartType.BarClustered3D);
			}
			if (grouping == "standard")
			{
				return ChartType.Column3D;
			}
			return percent ? ChartType.ColumnStacked1003D : (stacked ? ChartType.ColumnStacked3D : ChartType.ColumnClustered3D);
		case "lineChart":
			if (markers)
			{
				return percent ? ChartType.LineMarkersStacked100 : (stacked ? ChartType.LineMarkersStacked : ChartType.LineMarkers);
			}
			return percent ? ChartType.LineStacked100 : (stacked ? ChartType.LineStacked : ChartType.Line);
		case "line3DChart":
			return ChartType.Line3D;
		case "pieChart":
			return ChartType.Pie;
		case "pie3DChart":
			return ChartType.Pie3D;
		case "doughnutChart":
			return ChartType.Doughnut;
		case "ofPieChart":
			return style == "bar" ? ChartType.BarOfPie : ChartType.PieOfPie;
		case "areaChart":
			return percent ? ChartType.AreaStacked100 : (stacked ? ChartType.AreaStacked : ChartType.Area);
		case "area3DChart":
			return percent ? ChartType.AreaStacked1003D : (stacked ? ChartType.AreaStacked3D : ChartType.Area3D);
		case "scatterChart":
			bool smooth = style == "smooth" || style == "smoothMarker";
			if (style == "marker" || !lines)
			{
				return ChartType.XYScatter;
			}
			if (!markers || style == "line" || style == "smooth")
			{
				return smooth ? ChartType.XYScatterSmoothNoMarkers : ChartType.XYScatterLinesNoMarkers;
			}
			return smooth ? ChartType.XYScatterSmooth : ChartType.XYScatterLines;
		case "bubbleChart":
			return ChartType.Bubble;
		case "radarChart":
			return style == "filled" ? ChartType.RadarFilled : (style == "marker" && markers ? ChartType.RadarMarkers : ChartType.Radar);
		case "surfaceChart":
			return style == "wireframe" ? ChartType.SurfaceTopViewWireframe : ChartType.SurfaceTopView;
		case "surface3DChart":
			return style == "wireframe" ? ChartType.SurfaceWireframe : ChartType.Surface;
		case "stockChart":
			return ChartType.StockHLC;
		default:
			return ChartType.ColumnClustered;
		}
	}

	#endregion

	#region BIFF

	private const int RecordUnits = 0x1001;
	private const int RecordChart = 0x1002;
	private const int RecordSeries = 0x1003;
	private const int RecordDataFormat = 0x1006;
	private const int RecordLineFormat = 0x1007;
	private const int RecordMarkerFormat = 0x1009;
	private const int RecordAreaFormat = 0x100A;
	private const int RecordPieFormat = 0x100B;
	private const int RecordSeriesText = 0x100D;
	private const int RecordChartFormat = 0x1014;
	private const int RecordLegend = 0x1015;
	private const int RecordBar = 0x1017;
	private const int RecordLine = 0x1018;
	private const int RecordPie = 0x1019;
	private const int RecordArea = 0x101A;
	private const int RecordScatter = 0x101B;
	private const int RecordAxis = 0x101D;
	private const int RecordTick = 0x101E;
	private const int RecordValueRange = 0x101F;
	private const int RecordCatSerRange = 0x1020;
	private const int RecordAxisLine = 0x1021;
	private const int RecordText = 0x1025;
	private const int RecordObjectLink = 0x1027;
	private const int RecordFrame = 0x1032;
	private const int RecordBegin = 0x1033;
	private const int RecordEnd = 0x1034;
	private const int RecordPlotArea = 0x1035;
	private const int RecordChart3d = 0x103A;
	private const int RecordRadar = 0x103E;
	private const int RecordSurf = 0x103F;
	private const int RecordRadarArea = 0x1040;
	private const int RecordAxisParent = 0x1041;
	private const int RecordShtProps = 0x1044;
	private const int RecordSerToCrt = 0x1045;
	private const int RecordAxesUsed = 0x1046;
	private const int RecordPos = 0x104F;
	private const int RecordBrai = 0x1051;
	private const int RecordSerFmt = 0x105D;
	private const int RecordBarShape = 0x105F;
	private const int RecordBopPop = 0x1061;
	private const int RecordPlotGrowth = 0x1064;

	/// <summary>
	/// Writes the chart's substream: the chart's size, its frame, its series with their formulas
	/// and formats, the axis groups with their axes and chart groups (the legend in the first),
	/// and the title.
	/// </summary>
	internal void Write(RecordWriter writer, bool embedded)
	{
		this.ᜤ();
		writer.ᜀ(RecordWriterMode.Bof);
		writer.WriteUInt16(0x0600);
		writer.WriteUInt16(0x0020);
		writer.WriteUInt16(0x0DBB);
		writer.WriteUInt16(0x07CC);
		writer.WriteUInt32(0);
		writer.WriteUInt32(0x06);
		writer.ᜊ();
		Record(writer, RecordUnits);
		writer.WriteUInt16(0);
		writer.ᜊ();
		AxisSettings.ChartBounds bounds = this.ᜅ();
		Record(writer, RecordChart);
		writer.WriteInt32(0);
		writer.WriteInt32(0);
		writer.WriteInt32((int)(bounds.ᜏ() * 65536.0));
		writer.WriteInt32((int)(bounds.ᜎ() * 65536.0));
		writer.ᜊ();
		writer.WriteChartBegin();
		Record(writer, RecordPlotGrowth);
		writer.WriteInt32(0x10000);
		writer.WriteInt32(0x10000);
		writer.ᜊ();
		WriteFrame(writer, this.chartArea.Frame.Formatting);
		Series2.SeriesCollection groups = this.ChartGroupList();
		for (int i = 0; i < this.series.Count; i++)
		{
			this.series.At(i).Write(writer, this.sheet);
		}
		Record(writer, RecordShtProps);
		writer.WriteUInt16((this.plotVisibleOnly ? 2 : 0) | (this.autoScaling ? 0 : 0x10));
		writer.WriteByte((int)this.displayBlanksAs);
		writer.WriteByte(0);
		writer.ᜊ();
		int axisGroups = this.axes.Count();
		Record(writer, RecordAxesUsed);
		writer.WriteUInt16(axisGroups);
		writer.ᜊ();
		bool legendWritten = false;
		for (int g = 0; g < axisGroups; g++)
		{
			AxisGroup2 axisGroup = this.axes.GetGroup(g);
			Record(writer, RecordAxisParent);
			writer.WriteUInt16(g);
			writer.WriteZeros(16);
			writer.ᜊ();
			writer.WriteChartBegin();
			Record(writer, RecordPos);
			writer.WriteUInt16(2);
			writer.WriteUInt16(2);
			writer.WriteZeros(16);
			writer.ᜊ();
			axisGroup.RenderGridlines(writer);
			if (g == 0)
			{
				Record(writer, RecordPlotArea);
				writer.ᜊ();
				WriteFrame(writer, this.plotArea.Frame.Formatting);
			}
			for (int i = 0; i < groups.Count; i++)
			{
				Series2 group = groups.At(i);
				if ((int)group.AxisGroup != g)
				{
					continue;
				}
				group.Write(writer, i);
				if (!legendWritten && this.hasLegend)
				{
					this.WriteLegend(writer);
				}
				legendWritten = true;
				writer.WriteChartEnd();
			}
			writer.WriteChartEnd();
		}
		if (this.hasTitle)
		{
			WriteLabel(writer, this.title.Text, 1, this.title.Orientation);
		}
		writer.WriteChartEnd();
		writer.ᜀ(RecordWriterMode.Eof);
		writer.ᜊ();
	}

	private static void Record(RecordWriter writer, int type)
	{
		writer.ᜀ((RecordWriterMode)type);
	}

	private static void WriteFrame(RecordWriter writer, CellFormat2 format)
	{
		Record(writer, RecordFrame);
		writer.WriteUInt16(0);
		writer.WriteUInt16(3);
		writer.ᜊ();
		writer.WriteChartBegin();
		format.ᜇ(writer);
		writer.WriteChartEnd();
	}

	private void WriteLegend(RecordWriter writer)
	{
		Record(writer, RecordLegend);
		writer.WriteZeros(16);
		int position;
		switch (this.legend.GetPosition())
		{
		case LegendPosition.Bottom:
			position = 0;
			break;
		case LegendPosition.Corner:
			position = 1;
			break;
		case LegendPosition.Top:
			position = 2;
			break;
		case LegendPosition.Left:
			position = 4;
			break;
		default:
			position = 3;
			break;
		}
		writer.WriteByte(position);
		writer.WriteByte(1);
		writer.WriteUInt16(this.legend.IsVertical() ? 0x1F : 0x0F);
		writer.ᜊ();
		writer.WriteChartBegin();
		WriteFrame(writer, this.legend.Frame.Formatting);
		writer.WriteChartEnd();
	}

	/// <summary>
	/// A text attached to the chart (link 1), to the value (2), category (3) or series (7) axis.
	/// </summary>
	internal static void WriteLabel(RecordWriter writer, string text, int link, int orientation)
	{
		Record(writer, RecordText);
		writer.WriteByte(2);
		writer.WriteByte(2);
		writer.WriteUInt16(1);
		writer.WriteZeros(4);
		writer.WriteZeros(16);
		writer.WriteUInt16(0x0001);
		writer.WriteUInt16(77);
		writer.WriteUInt16(0);
		writer.WriteUInt16(orientation < 0 ? 90 - orientation : orientation);
		writer.ᜊ();
		writer.WriteChartBegin();
		Record(writer, RecordBrai);
		writer.WriteByte(0);
		writer.WriteByte(1);
		writer.WriteUInt16(0);
		writer.WriteUInt16(0);
		writer.WriteUInt16(0);
		writer.ᜊ();
		WriteSeriesText(writer, text ?? "");
		Record(writer, RecordObjectLink);
		writer.WriteUInt16(link);
		writer.WriteUInt16(0);
		writer.WriteUInt16(0);
		writer.ᜊ();
		writer.WriteChartEnd();
	}

	internal static void WriteSeriesText(RecordWriter writer, string text)
	{
		if (text.Length > 255)
		{
			text = text.Substring(0, 255);
		}
		Record(writer, RecordSeriesText);
		writer.WriteUInt16(0);
		writer.WriteByte(text.Length);
		writer.WriteByte(1);
		for (int i = 0; i < text.Length; i++)
		{
			writer.WriteUInt16(text[i]);
		}
		writer.ᜊ();
	}

	private static string ReadSeriesText(RecordWriter reader)
	{
		reader.ReadUInt16();
		int length = reader.ReadByte();
		bool wide = (reader.ReadByte() & 1) != 0;
		char[] chars = new char[length];
		for (int i = 0; i < length; i++)
		{
			chars[i] = wide ? (char)reader.ReadUInt16() : (char)reader.ReadByte();
		}
		return new string(chars);
	}

	/// <summary>
	/// Reads an embedded chart's substream, from the record after its BOF to its EOF.
	/// </summary>
	internal void ᜄ(RecordWriter reader)
	{
		this.Load(reader);
	}

	internal void Load(RecordWriter reader)
	{
		BiffReader state = new BiffReader(this);
		while (true)
		{
			reader.ReadRecord();
			int type = (int)reader.RecordType();
			if (type == (int)RecordWriterMode.Eof)
			{
				break;
			}
			state.Read(reader, type);
		}
		state.Finish();
	}

	/// <summary>
	/// What the reader of a chart substream keeps: the records its BEGIN and END records nest in,
	/// the series, axis, chart group and label being read, and the format the next LineFormat and
	/// AreaFormat records are for.
	/// </summary>
	private class BiffReader
	{
		private readonly AxisSettings chart;
		private readonly Stack<int> parents = new Stack<int>();
		private readonly List<int> seriesGroups = new List<int>();
		private readonly Dictionary<int, ChartType> groupTypes = new Dictionary<int, ChartType>();
		private readonly Dictionary<int, int> groupAxes = new Dictionary<int, int>();
		private readonly Dictionary<int, double[]> groupOptions = new Dictionary<int, double[]>();
		private int last;
		private ChartSeriesView series;
		private ChartSeriesFormat seriesFormat;
		private int formatsInSeries;
		private AxisGroup2 axisGroup;
		private AxisAdapter axis;
		private CellFormat2 lineTarget;
		private CellFormat2 areaTarget;
		private int chartGroup = -1;
		private string labelText;
		private int nameKind;

		internal BiffReader(AxisSettings chart)
		{
			this.chart = chart;
			this.chart.series.Clear();
			this.chart.hasLegend = false;
			this.chart.hasTitle = false;
		}

		private int Parent
		{
			get { return this.parents.Count > 0 ? this.parents.Peek() : 0; }
		}

		internal void Read(RecordWriter reader, int type)
		{
			switch (type)
			{
			case RecordBegin:
				this.parents.Push(this.last);
				return;
			case RecordEnd:
				if (this.parents.Count > 0)
				{
					this.parents.Pop();
				}
				this.lineTarget = this.areaTarget = null;
				return;
			case RecordFrame:
				CellFormat2 frame = this.Parent == RecordLegend ? this.chart.legend.Frame.Formatting : (this.last == RecordPlotArea ? this.chart.plotArea.Frame.Formatting : this.chart.chartArea.Frame.Formatting);
				this.lineTarget = this.areaTarget = frame;
				break;
			case RecordSeries:
				this.series = new ChartSeriesView(this.chart, this.chart.series.Count, ChartType.ColumnClustered);
				this.seriesFormat = this.series.SeriesFormat;
				this.formatsInSeries = 0;
				this.chart.series.Add(this.series);
				this.seriesGroups.Add(0);
				break;
			case RecordBrai:
				if (this.Parent == RecordSeries)
				{
					this.ReadSeriesFormula(reader);
				}
				break;
			case RecordSeriesText:
				string text = ReadSeriesText(reader);
				if (this.Parent == RecordSeries && this.series != null && this.nameKind != 2)
				{
					this.series.SetName(text);
				}
				else if (this.Parent == RecordText)
				{
					this.labelText = text;
				}
				break;
			case RecordDataFormat:
				if (this.series != null)
				{
					int point = reader.ReadUInt16();
					this.seriesFormat = this.formatsInSeries++ == 0 || point == 0xFFFF ? this.series.SeriesFormat : this.series.GetPoint(point).PointFormat;
					this.lineTarget = this.areaTarget = this.seriesFormat.Fill;
				}
				break;
			case RecordMarkerFormat:
				if (this.seriesFormat != null)
				{
					this.seriesFormat.Marker.ReadFrom(reader);
				}
				break;
			case RecordPieFormat:
				if (this.seriesFormat != null)
				{
					this.seriesFormat.Explosion.ReadFrom(reader);
				}
				break;
			case RecordSerFmt:
				if (this.seriesFormat != null)
				{
					this.seriesFormat.Bubble.ReadFrom(reader);
				}
				break;
			case RecordBarShape:
				if (this.seriesFormat != null)
				{
					this.seriesFormat.BarShape.ReadFrom(reader);
				}
				break;
			case RecordSerToCrt:
				this.seriesGroups[this.seriesGroups.Count - 1] = reader.ReadUInt16();
				break;
			case RecordLineFormat:
				if (this.lineTarget != null)
				{
					this.lineTarget.ReadLineFormat(reader);
				}
				break;
			case RecordAreaFormat:
				if (this.areaTarget != null)
				{
					this.areaTarget.ReadAreaFormat(reader);
				}
				break;
			case RecordShtProps:
				int flags = reader.ReadUInt16();
				this.chart.plotVisibleOnly = (flags & 2) != 0;
				this.chart.displayBlanksAs = (DisplayBlanksAs)Math.Min((int)reader.ReadByte(), 2);
				break;
			case RecordAxisParent:
				this.axisGroup = this.chart.axes.EnsureGroup(Math.Min((int)reader.ReadUInt16(), 1));
				break;
			case RecordAxis:
				if (this.axisGroup != null)
				{
					this.axis = this.axisGroup.GetAxis((AxisType)Math.Min((int)reader.ReadUInt16(), 2));
				}
				break;
			case RecordValueRange:
			case RecordCatSerRange:
			case RecordTick:
				if (this.axis != null)
				{
					this.axis.ReadRecord(reader, type);
				}
				break;
			case RecordAxisLine:
				if (this.axis != null)
				{
					this.lineTarget = this.axis.LineOf(reader.ReadUInt16());
				}
				break;
			case RecordPlotArea:
				break;
			case RecordChartFormat:
				reader.Skip(16);
				reader.ReadUInt16();
				this.chartGroup = reader.ReadUInt16();
				break;
			case RecordBar:
			case RecordLine:
			case RecordPie:
			case RecordArea:
			case RecordScatter:
			case RecordRadar:
			case RecordRadarArea:
			case RecordSurf:
			case RecordBopPop:
				this.ReadGroupType(reader, type);
				break;
			case RecordChart3d:
				ChartType flat;
				if (this.groupTypes.TryGetValue(this.chartGroup, out flat))
				{
					this.groupTypes[this.chartGroup] = Series2.To3D(flat);
				}
				break;
			case RecordLegend:
				this.chart.hasLegend = true;
				reader.Skip(16);
				int position = reader.ReadByte();
				this.chart.legend.Position = position == 0 ? LegendPosition.Bottom : (position == 1 ? LegendPosition.Corner : (position == 2 ? LegendPosition.Top : (position == 4 ? LegendPosition.Left : LegendPosition.Right)));
				break;
			case RecordText:
				this.labelText = null;
				break;
			case RecordObjectLink:
				this.ReadLink(reader.ReadUInt16());
				break;
			}
			this.last = type;
		}

		/// <summary>
		/// A formula of the series: its name (0), values (1), categories (2) or bubble sizes (3).
		/// </summary>
		private void ReadSeriesFormula(RecordWriter reader)
		{
			int id = reader.ReadByte();
			int kind = reader.ReadByte();
			reader.ReadUInt16();
			reader.ReadUInt16();
			int length = reader.ReadUInt16();
			string formula = kind == 2 ? ChartFormula.Read(reader, length) : null;
			switch (id)
			{
			case 0:
				this.nameKind = kind;
				if (formula != null)
				{
					this.series.SetName(formula);
				}
				break;
			case 1:
				this.series.SetValuesFormula(formula ?? "");
				break;
			case 2:
				this.series.SetCategoryFormula(formula ?? "");
				break;
			case 3:
				this.series.SetBubbleSizesFormula(formula ?? "");
				break;
			}
		}

		private void ReadGroupType(RecordWriter reader, int type)
		{
			if (this.chartGroup < 0)
			{
				this.chartGroup = this.groupTypes.Count;
			}
			int flags;
			double[] options = new double[3];
			ChartType chartType;
			switch (type)
			{
			case RecordBar:
				options[1] = -reader.ReadInt16();
				options[0] = reader.ReadUInt16();
				flags = reader.ReadUInt16();
				bool horizontal = (flags & 1) != 0;
				if ((flags & 4) != 0)
				{
					chartType = horizontal ? ChartType.BarStacked100 : ChartType.ColumnStacked100;
				}
				else if ((flags & 2) != 0)
				{
					chartType = horizontal ? ChartType.BarStacked : ChartType.ColumnStacked;
				}
				else
				{
					chartType = horizontal ? ChartType.BarClustered : ChartType.ColumnClustered;
				}
				break;
			case RecordLine:
				flags = reader.ReadUInt16();
				chartType = (flags & 2) != 0 ? ChartType.LineMarkersStacked100 : ((flags & 1) != 0 ? ChartType.LineMarkersStacked : ChartType.LineMarkers);
				break;
			case RecordArea:
				flags = reader.ReadUInt16();
				chartType = (flags & 2) != 0 ? ChartType.AreaStacked100 : ((flags & 1) != 0 ? ChartType.AreaStacked : ChartType.Area);
				break;
			case RecordPie:
				options[2] = reader.ReadUInt16();
				int donut = reader.ReadUInt16();
				chartType = donut > 0 ? ChartType.Doughnut : ChartType.Pie;
				break;
			case RecordScatter:
				options[2] = reader.ReadUInt16();
				reader.ReadUInt16();
				flags = reader.ReadUInt16();
				chartType = (flags & 1) != 0 ? ChartType.Bubble : ChartType.XYScatterLines;
				break;
			case RecordRadarArea:
				chartType = ChartType.RadarFilled;
				break;
			case RecordRadar:
				chartType = ChartType.RadarMarkers;
				break;
			case RecordSurf:
				chartType = ChartType.SurfaceTopView;
				break;
			default:
				chartType = reader.ReadByte() == 2 ? ChartType.BarOfPie : ChartType.PieOfPie;
				break;
			}
			this.groupTypes[this.chartGroup] = chartType;
			this.groupAxes[this.chartGroup] = this.axisGroup != null ? this.axisGroup.Index() : 0;
			this.groupOptions[this.chartGroup] = options;
		}

		private void ReadLink(int link)
		{
			if (link == 1)
			{
				this.chart.hasTitle = true;
				if (this.labelText != null)
				{
					this.chart.title.TextPart.SetText(this.labelText);
				}
				return;
			}
			if (this.axisGroup == null)
			{
				return;
			}
			AxisType type = link == 2 ? AxisType.Value : (link == 3 ? AxisType.Category : AxisType.Series);
			this.axisGroup.GetAxis(type).SetTitle(this.labelText ?? "");
		}

		/// <summary>
		/// Gives the series the types of their chart groups (a line without markers, a scatter
		/// without lines as their formats say) and the groups their options.
		/// </summary>
		internal void Finish()
		{
			for (int i = 0; i < this.chart.series.Count; i++)
			{
				ChartSeriesView view = this.chart.series.At(i);
				int group = this.seriesGroups[i];
				ChartType type;
				if (!this.groupTypes.TryGetValue(group, out type))
				{
					type = ChartType.ColumnClustered;
				}
				bool noMarker = view.SeriesFormat.Marker.CurrentSymbol == MarkerStyle.None && !view.SeriesFormat.Marker.IsAutomatic;
				bool noLine = !view.SeriesFormat.Fill.IsAutomaticLine() && !view.SeriesFormat.Fill.IsLineVisible();
				type = Series2.WithLineOptions(type, !noMarker, !noLine, view.SeriesFormat.Bubble.Smooth);
				view.SetChartType(type, true);
				int axisGroup;
				if (this.groupAxes.TryGetValue(group, out axisGroup) && axisGroup == 1)
				{
					view.AxisGroup = AxisGroup.Secondary;
				}
			}
			this.chart.groupsChanged = true;
			this.chart.ᜤ();
			Series2.SeriesCollection groups = this.chart.ChartGroupList();
			foreach (KeyValuePair<int, double[]> options in this.groupOptions)
			{
				for (int i = 0; i < this.chart.series.Count; i++)
				{
					if (this.seriesGroups[i] == options.Key && this.chart.series.At(i).GetChartGroup() != null)
					{
						this.chart.series.At(i).GetChartGroup().ApplyOptions(options.Value);
						break;
					}
				}
			}
		}
	}

	#endregion
}
