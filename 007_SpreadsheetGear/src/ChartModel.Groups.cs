using System;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Charts;

/// <summary>
/// A chart group: the series of one chart type family plotted on one axis group, with the options
/// they share (gap width, overlap, slice angle, bubble scale, the lines and bars between points).
/// The chart forms its groups from its series: each series belongs to the group of its chart type
/// family and axis group, and a group keeps its options while it has series.
/// </summary>
internal class Series2 : IChartGroup
{
	private readonly AxisSettings chart;
	private ChartType type;
	private AxisGroup axisGroup;
	private int index;
	private double gapWidth;
	private double overlap;
	private double firstSliceAngle;
	private double doughnutHoleSize;
	private double bubbleScale;
	private double secondPlotSize;
	private double splitValue;
	private ChartSplitType splitType;
	private SizeRepresents sizeRepresents;
	private bool varyByCategories;
	private bool has3DShading;
	private bool hasDropLines;
	private bool hasHiLoLines;
	private bool hasUpDownBars;
	private bool hasSeriesLines;
	private bool hasRadarAxisLabels;
	private bool showNegativeBubbles;
	private ChartPart dropLines;
	private ChartPart hiLoLines;
	private ChartPart upBars;
	private ChartPart downBars;
	private ChartPart seriesLines;
	private ChartText radarAxisLabels;

	internal Series2(AxisSettings chart, ChartType type, AxisGroup axisGroup)
	{
		this.chart = chart;
		this.axisGroup = axisGroup;
		this.gapWidth = 150.0;
		this.doughnutHoleSize = 50.0;
		this.bubbleScale = 100.0;
		this.secondPlotSize = 75.0;
		this.splitType = ChartSplitType.Position;
		this.splitValue = 2.0;
		this.sizeRepresents = SizeRepresents.Area;
		this.hasRadarAxisLabels = true;
		this.dropLines = new ChartPart(chart, ChartPart.PartKind.DropLines);
		this.hiLoLines = new ChartPart(chart, ChartPart.PartKind.HiLoLines);
		this.upBars = new ChartPart(chart, ChartPart.PartKind.UpBars);
		this.downBars = new ChartPart(chart, ChartPart.PartKind.DownBars);
		this.seriesLines = new ChartPart(chart, ChartPart.PartKind.SeriesLines);
		this.radarAxisLabels = new ChartText(chart, ChartText.TextKind.TickLabels);
		this.SetChartType(type);
	}

	#region chart types

	/// <summary>
	/// The family a chart type plots in; series of one family and axis group share a group.
	/// </summary>
	internal static GroupKind KindOf(ChartType type)
	{
		switch (type)
		{
		case ChartType.Area:
		case ChartType.AreaStacked:
		case ChartType.AreaStacked100:
			return GroupKind.Area;
		case ChartType.Area3D:
		case ChartType.AreaStacked3D:
		case ChartType.AreaStacked1003D:
			return GroupKind.Area3d;
		case ChartType.BarClustered:
		case ChartType.BarStacked:
		case ChartType.BarStacked100:
			return GroupKind.Bar;
		case ChartType.ColumnClustered:
		case ChartType.ColumnStacked:
		case ChartType.ColumnStacked100:
			return GroupKind.Column;
		case ChartType.BarClustered3D:
		case ChartType.BarStacked3D:
		case ChartType.BarStacked1003D:
		case ChartType.ConeBarClustered:
		case ChartType.ConeBarStacked:
		case ChartType.ConeBarStacked100:
		case ChartType.CylinderBarClustered:
		case ChartType.CylinderBarStacked:
		case ChartType.CylinderBarStacked100:
		case ChartType.PyramidBarClustered:
		case ChartType.PyramidBarStacked:
		case ChartType.PyramidBarStacked100:
			return GroupKind.Bar3d;
		case ChartType.Column3D:
		case ChartType.ColumnClustered3D:
		case ChartType.ColumnStacked3D:
		case ChartType.ColumnStacked1003D:
		case ChartType.ConeCol:
		case ChartType.ConeColClustered:
		case ChartType.ConeColStacked:
		case ChartType.ConeColStacked100:
		case ChartType.CylinderCol:
		case ChartType.CylinderColClustered:
		case ChartType.CylinderColStacked:
		case ChartType.CylinderColStacked100:
		case ChartType.PyramidCol:
		case ChartType.PyramidColClustered:
		case ChartType.PyramidColStacked:
		case ChartType.PyramidColStacked100:
			return GroupKind.Column3d;
		case ChartType.Doughnut:
		case ChartType.DoughnutExploded:
			return GroupKind.Doughnut;
		case ChartType.Radar:
		case ChartType.RadarFilled:
		case ChartType.RadarMarkers:
			return GroupKind.Radar;
		case ChartType.Line3D:
			return GroupKind.Line3d;
		case ChartType.Pie:
		case ChartType.PieExploded:
		case ChartType.PieOfPie:
		case ChartType.BarOfPie:
			return GroupKind.Pie;
		case ChartType.Pie3D:
		case ChartType.PieExploded3D:
			return GroupKind.Pie3d;
		case ChartType.XYScatter:
		case ChartType.XYScatterLines:
		case ChartType.XYScatterLinesNoMarkers:
		case ChartType.XYScatterSmooth:
		case ChartType.XYScatterSmoothNoMarkers:
		case ChartType.Bubble:
		case ChartType.Bubble3DEffect:
			return GroupKind.Scatter;
		case ChartType.Surface:
		case ChartType.SurfaceTopView:
		case ChartType.SurfaceTopViewWireframe:
		case ChartType.SurfaceWireframe:
			return GroupKind.Surface3d;
		default:
			return GroupKind.Line;
		}
	}

	/// <summary>
	/// The type a group of the given series type has: the per-series variations (markers,
	/// explosion, smoothing, bar shape, 3-D bubbles) are taken off, so that they stay with the series.
	/// </summary>
	internal static ChartType GroupTypeOf(ChartType type)
	{
		switch (type)
		{
		case ChartType.LineMarkers:
			return ChartType.Line;
		case ChartType.LineMarkersStacked:
			return ChartType.LineStacked;
		case ChartType.LineMarkersStacked100:
			return ChartType.LineStacked100;
		case ChartType.RadarMarkers:
			return ChartType.Radar;
		case ChartType.PieExploded:
			return ChartType.Pie;
		case ChartType.PieExploded3D:
			return ChartType.Pie3D;
		case ChartType.DoughnutExploded:
			return ChartType.Doughnut;
		case ChartType.Bubble3DEffect:
			return ChartType.Bubble;
		case ChartType.XYScatterLines:
		case ChartType.XYScatterLinesNoMarkers:
		case ChartType.XYScatterSmooth:
		case ChartType.XYScatterSmoothNoMarkers:
			return ChartType.XYScatter;
		case ChartType.ConeBarClustered:
		case ChartType.CylinderBarClustered:
		case ChartType.PyramidBarClustered:
			return ChartType.BarClustered3D;
		case ChartType.ConeBarStacked:
		case ChartType.CylinderBarStacked:
		case ChartType.PyramidBarStacked:
			return ChartType.BarStacked3D;
		case ChartType.ConeBarStacked100:
		case ChartType.CylinderBarStacked100:
		case ChartType.PyramidBarStacked100:
			return ChartType.BarStacked1003D;
		case ChartType.ConeCol:
		case ChartType.CylinderCol:
		case ChartType.PyramidCol:
			return ChartType.Column3D;
		case ChartType.ConeColClustered:
		case ChartType.CylinderColClustered:
		case ChartType.PyramidColClustered:
			return ChartType.ColumnClustered3D;
		case ChartType.ConeColStacked:
		case ChartType.CylinderColStacked:
		case ChartType.PyramidColStacked:
			return ChartType.ColumnStacked3D;
		case ChartType.ConeColStacked100:
		case ChartType.CylinderColStacked100:
		case ChartType.PyramidColStacked100:
			return ChartType.ColumnStacked1003D;
		default:
			return type;
		}
	}

	internal static bool IsStackedType(ChartType type)
	{
		switch (GroupTypeOf(type))
		{
		case ChartType.AreaStacked:
		case ChartType.AreaStacked3D:
		case ChartType.BarStacked:
		case ChartType.BarStacked3D:
		case ChartType.ColumnStacked:
		case ChartType.ColumnStacked3D:
		case ChartType.LineStacked:
			return true;
		default:
			return Is100Type(type);
		}
	}

	internal static bool Is100Type(ChartType type)
	{
		switch (GroupTypeOf(type))
		{
		case ChartType.AreaStacked100:
		case ChartType.AreaStacked1003D:
		case ChartType.BarStacked100:
		case ChartType.BarStacked1003D:
		case ChartType.ColumnStacked100:
		case ChartType.ColumnStacked1003D:
		case ChartType.LineStacked100:
			return true;
		default:
			return false;
		}
	}

	internal static bool Is3DType(ChartType type)
	{
		switch (KindOf(type))
		{
		case GroupKind.Area3d:
		case GroupKind.Bar3d:
		case GroupKind.Column3d:
		case GroupKind.Line3d:
		case GroupKind.Pie3d:
		case GroupKind.Surface3d:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Pies and doughnuts have no axes.
	/// </summary>
	internal static bool HasAxesType(ChartType type)
	{
		GroupKind kind = KindOf(type);
		return kind != GroupKind.Pie && kind != GroupKind.Pie3d && kind != GroupKind.Doughnut;
	}

	/// <summary>
	/// The 3-D types that spread their series along a depth axis.
	/// </summary>
	internal static bool HasSeriesAxisType(ChartType type)
	{
		switch (GroupTypeOf(type))
		{
		case ChartType.Area3D:
		case ChartType.Column3D:
		case ChartType.Line3D:
		case ChartType.Surface:
		case ChartType.SurfaceTopView:
		case ChartType.SurfaceTopViewWireframe:
		case ChartType.SurfaceWireframe:
			return true;
		default:
			return false;
		}
	}

	#endregion

	internal ChartType Type
	{
		get { return this.type; }
	}

	internal GroupKind GetGroupKind()
	{
		return KindOf(this.type);
	}

	/// <summary>
	/// The kind of series the group draws: that of its 2-D type (a 3-D type draws as its flat
	/// twin, a doughnut as a pie, a surface by its categories).
	/// </summary>
	internal SeriesKind GetSeriesKind()
	{
		switch (this.GetGroupKind())
		{
		case GroupKind.Area:
		case GroupKind.Area3d:
			return SeriesKind.Area;
		case GroupKind.Bar:
		case GroupKind.Bar3d:
			return SeriesKind.Bar;
		case GroupKind.Column:
		case GroupKind.Column3d:
			return SeriesKind.Column;
		case GroupKind.Pie:
		case GroupKind.Pie3d:
		case GroupKind.Doughnut:
			return SeriesKind.Pie;
		case GroupKind.Line:
		case GroupKind.Line3d:
			return SeriesKind.Line;
		case GroupKind.Radar:
			return SeriesKind.Radar;
		case GroupKind.Scatter:
			return SeriesKind.Scatter;
		default:
			return SeriesKind.ᜆ;
		}
	}

	/// <summary>
	/// Gives the group the options a new group of the type starts with.
	/// </summary>
	internal void SetChartType(ChartType value)
	{
		this.type = GroupTypeOf(value);
		GroupKind kind = KindOf(value);
		this.overlap = IsStackedType(value) ? 100.0 : 0.0;
		this.varyByCategories = kind == GroupKind.Pie || kind == GroupKind.Pie3d || kind == GroupKind.Doughnut;
		this.has3DShading = value == ChartType.Bubble3DEffect;
		this.hasHiLoLines = value == ChartType.StockHLC || value == ChartType.StockOHLC || value == ChartType.StockVHLC || value == ChartType.StockVOHLC;
		this.hasUpDownBars = value == ChartType.StockOHLC || value == ChartType.StockVOHLC;
		this.hasSeriesLines = value == ChartType.PieOfPie || value == ChartType.BarOfPie;
	}

	internal bool Matches(ChartType seriesType, AxisGroup group)
	{
		return this.type == GroupTypeOf(seriesType) && this.axisGroup == group;
	}

	internal void SetIndex(int value)
	{
		this.index = value;
	}

	internal AxisSettings ChartImpl
	{
		get { return this.chart; }
	}

	/// <summary>
	/// The series of the group, in plot order.
	/// </summary>
	internal List<ChartSeriesView> GetSeries()
	{
		List<ChartSeriesView> result = new List<ChartSeriesView>();
		ChartSeriesView.Collection all = this.chart.SeriesList;
		for (int i = 0; i < all.Count; i++)
		{
			ChartSeriesView series = all.At(i);
			if (series.ChartGroup == this)
			{
				result.Add(series);
			}
		}
		return result;
	}

	internal bool IsStacked
	{
		get { return IsStackedType(this.type); }
	}

	internal bool Is100
	{
		get { return Is100Type(this.type); }
	}

	internal bool Is3D
	{
		get { return Is3DType(this.type); }
	}

	internal bool IsHorizontal
	{
		get
		{
			GroupKind kind = this.GetGroupKind();
			return kind == GroupKind.Bar || kind == GroupKind.Bar3d;
		}
	}

	internal bool IsBubble()
	{
		return this.type == ChartType.Bubble;
	}

	internal bool IsScatter()
	{
		return this.GetGroupKind() == GroupKind.Scatter;
	}

	internal bool IsPie()
	{
		GroupKind kind = this.GetGroupKind();
		return kind == GroupKind.Pie || kind == GroupKind.Pie3d || kind == GroupKind.Doughnut;
	}

	internal bool IsOfPie()
	{
		return this.type == ChartType.PieOfPie || this.type == ChartType.BarOfPie;
	}

	internal bool IsBarOfPie()
	{
		return this.type == ChartType.BarOfPie;
	}

	internal bool IsLineStyle()
	{
		GroupKind kind = this.GetGroupKind();
		return kind == GroupKind.Line || kind == GroupKind.Line3d || kind == GroupKind.Radar || kind == GroupKind.Scatter;
	}

	/// <summary>
	/// Categories along an axis: every type with axes but the scatter and bubble types, whose
	/// horizontal axis holds values.
	/// </summary>
	internal bool IsCategory()
	{
		return HasAxesType(this.type) && !this.IsScatter();
	}

	internal bool HasAxes
	{
		get { return HasAxesType(this.type); }
	}

	/// <summary>
	/// The lines and bars the group's type can show: drop lines on 2-D lines and areas, high-low
	/// lines and up-down bars on 2-D lines, axis labels on radars.
	/// </summary>
	internal SeriesDisplayFlags GetDisplayFlags()
	{
		switch (this.GetGroupKind())
		{
		case GroupKind.Line:
			return SeriesDisplayFlags.DropLines | SeriesDisplayFlags.HighLowLines | SeriesDisplayFlags.UpDownBars;
		case GroupKind.Area:
			return SeriesDisplayFlags.DropLines;
		case GroupKind.Radar:
			return SeriesDisplayFlags.RadarAxisLabels;
		default:
			return SeriesDisplayFlags.None;
		}
	}

	/// <summary>
	/// What a series of the group can have of its own: error bars on 2-D areas, bars, columns,
	/// lines and scatters, and trendlines where these are not stacked.
	/// </summary>
	internal SeriesAuxFlags GetAuxFlags()
	{
		switch (this.GetGroupKind())
		{
		case GroupKind.Area:
		case GroupKind.Bar:
		case GroupKind.Column:
		case GroupKind.Line:
		case GroupKind.Scatter:
			return this.IsStacked ? SeriesAuxFlags.ErrorBars : SeriesAuxFlags.ErrorBars | SeriesAuxFlags.Trendlines;
		default:
			return SeriesAuxFlags.None;
		}
	}

	internal bool HasSeriesAxis
	{
		get { return HasSeriesAxisType(this.type); }
	}

	internal DisplayBlanksAs DisplayBlanksAs
	{
		get { return this.chart.DisplayBlanksAs; }
	}

	internal AxisGroup2 GetAxisGroup()
	{
		return this.chart.InternalAxes.EnsureGroup((int)this.axisGroup);
	}

	internal IChart Chart
	{
		get { return this.chart; }
	}

	private void Changed()
	{
		this.chart.ᜀ(AxisSettings.PartChanged, ChartChangeFlags.ᜁ | ChartChangeFlags.ᜄ);
	}

	#region files

	/// <summary>
	/// Writes the group's chart format: its drawing order, then between BEGIN and the caller's END
	/// the record of its type with its options (and the 3-D view of a 3-D type).
	/// </summary>
	internal void Write(RecordWriter writer, int order)
	{
		writer.ᜀ((RecordWriterMode)0x1014);
		writer.WriteZeros(16);
		writer.WriteUInt16(this.varyByCategories ? 1 : 0);
		writer.WriteUInt16(order);
		writer.ᜊ();
		writer.WriteChartBegin();
		int stacking = (this.IsStacked ? 1 : 0) | (this.Is100 ? 2 : 0);
		switch (this.GetGroupKind())
		{
		case GroupKind.Bar:
		case GroupKind.Bar3d:
		case GroupKind.Column:
		case GroupKind.Column3d:
			writer.ᜀ((RecordWriterMode)0x1017);
			writer.WriteInt16(-(int)this.overlap);
			writer.WriteUInt16((int)this.gapWidth);
			writer.WriteUInt16((this.IsHorizontal ? 1 : 0) | stacking << 1);
			break;
		case GroupKind.Line:
		case GroupKind.Line3d:
			writer.ᜀ((RecordWriterMode)0x1018);
			writer.WriteUInt16(stacking);
			break;
		case GroupKind.Area:
		case GroupKind.Area3d:
			writer.ᜀ((RecordWriterMode)0x101A);
			writer.WriteUInt16(stacking);
			break;
		case GroupKind.Pie:
		case GroupKind.Pie3d:
		case GroupKind.Doughnut:
			if (this.IsOfPie())
			{
				writer.ᜀ((RecordWriterMode)0x1061);
				writer.WriteByte(this.IsBarOfPie() ? 2 : 1);
				writer.WriteByte(1);
				writer.WriteUInt16(0);
				writer.WriteUInt16(0);
				writer.WriteUInt16(0);
				writer.WriteUInt16((int)this.secondPlotSize);
				writer.WriteUInt16((int)this.gapWidth);
				writer.WriteDouble(0.0);
				writer.WriteUInt16(0);
				break;
			}
			writer.ᜀ((RecordWriterMode)0x1019);
			writer.WriteUInt16((int)this.firstSliceAngle);
			writer.WriteUInt16(this.GetGroupKind() == GroupKind.Doughnut ? (int)this.doughnutHoleSize : 0);
			writer.WriteUInt16(0);
			break;
		case GroupKind.Scatter:
			writer.ᜀ((RecordWriterMode)0x101B);
			writer.WriteUInt16((int)this.bubbleScale);
			writer.WriteUInt16(this.sizeRepresents == SizeRepresents.Width ? 2 : 1);
			writer.WriteUInt16((this.IsBubble() ? 1 : 0) | (this.showNegativeBubbles ? 2 : 0));
			break;
		case GroupKind.Radar:
			writer.ᜀ((RecordWriterMode)(this.type == ChartType.RadarFilled ? 0x1040 : 0x103E));
			writer.WriteUInt16(1);
			writer.WriteUInt16(0);
			break;
		default:
			writer.ᜀ((RecordWriterMode)0x103F);
			writer.WriteUInt16(this.type == ChartType.SurfaceWireframe || this.type == ChartType.SurfaceTopViewWireframe ? 0 : 1);
			break;
		}
		writer.ᜊ();
		if (this.Is3D)
		{
			writer.ᜀ((RecordWriterMode)0x103A);
			writer.WriteUInt16((int)this.chart.Rotation);
			writer.WriteInt16((int)this.chart.Elevation);
			writer.WriteUInt16((int)this.chart.Perspective);
			writer.WriteUInt16((int)this.chart.HeightPercent);
			writer.WriteUInt16((int)this.chart.DepthPercent);
			writer.WriteUInt16((int)this.chart.GapDepth);
			writer.WriteUInt16(this.chart.RightAngleAxes ? 0x1 : 0x0);
			writer.ᜊ();
		}
	}

	/// <summary>
	/// Writes the group's element of the chart markup: its type and options, its series and the
	/// ids of the axes it is plotted on.
	/// </summary>
	internal void Write(PartWriter writer)
	{
		GroupKind kind = this.GetGroupKind();
		string element;
		switch (kind)
		{
		case GroupKind.Area: element = "areaChart"; break;
		case GroupKind.Area3d: element = "area3DChart"; break;
		case GroupKind.Bar:
		case GroupKind.Column: element = "barChart"; break;
		case GroupKind.Bar3d:
		case GroupKind.Column3d: element = "bar3DChart"; break;
		case GroupKind.Doughnut: element = "doughnutChart"; break;
		case GroupKind.Line: element = "lineChart"; break;
		case GroupKind.Line3d: element = "line3DChart"; break;
		case GroupKind.Pie: element = this.IsOfPie() ? "ofPieChart" : "pieChart"; break;
		case GroupKind.Pie3d: element = "pie3DChart"; break;
		case GroupKind.Radar: element = "radarChart"; break;
		case GroupKind.Scatter: element = this.IsBubble() ? "bubbleChart" : "scatterChart"; break;
		default: element = "surface3DChart"; break;
		}
		string grouping = this.Is100 ? "percentStacked" : (this.IsStacked ? "stacked" : (element == "barChart" ? "clustered" : "standard"));
		writer.StartElement("c", element);
		switch (element)
		{
		case "barChart":
		case "bar3DChart":
			writer.WriteStringElement("c", "barDir", this.IsHorizontal ? "bar" : "col");
			writer.WriteStringElement("c", "grouping", element == "bar3DChart" && this.type == ChartType.Column3D ? "standard" : grouping);
			break;
		case "lineChart":
		case "line3DChart":
		case "areaChart":
		case "area3DChart":
			writer.WriteStringElement("c", "grouping", grouping);
			break;
		case "scatterChart":
			writer.WriteStringElement("c", "scatterStyle", "lineMarker");
			break;
		case "radarChart":
			writer.WriteStringElement("c", "radarStyle", this.type == ChartType.RadarFilled ? "filled" : "marker");
			break;
		case "ofPieChart":
			writer.WriteStringElement("c", "ofPieType", this.IsBarOfPie() ? "bar" : "pie");
			break;
		case "surface3DChart":
			writer.WriteBoolElement2("c", "wireframe", this.type == ChartType.SurfaceWireframe);
			break;
		}
		if (element != "surface3DChart")
		{
			writer.WriteBoolElement2("c", "varyColors", this.varyByCategories);
		}
		List<ChartSeriesView> series = this.GetSeries();
		for (int i = 0; i < series.Count; i++)
		{
			series[i].Write(writer, element);
		}
		switch (element)
		{
		case "barChart":
		case "bar3DChart":
			writer.WriteIntElement("c", "gapWidth", (int)this.gapWidth);
			if (element == "barChart" && this.overlap != 0.0)
			{
				writer.WriteIntElement("c", "overlap", (int)this.overlap);
			}
			break;
		case "lineChart":
			writer.WriteBoolElement2("c", "marker", true);
			break;
		case "pieChart":
		case "doughnutChart":
			writer.WriteIntElement("c", "firstSliceAng", (int)this.firstSliceAngle);
			if (element == "doughnutChart")
			{
				writer.WriteIntElement("c", "holeSize", (int)this.doughnutHoleSize);
			}
			break;
		case "ofPieChart":
			writer.WriteIntElement("c", "gapWidth", (int)this.gapWidth);
			writer.WriteIntElement("c", "secondPieSize", (int)this.secondPlotSize);
			break;
		case "bubbleChart":
			writer.WriteIntElement("c", "bubbleScale", (int)this.bubbleScale);
			writer.WriteBoolElement2("c", "showNegBubbles", this.showNegativeBubbles);
			writer.WriteStringElement("c", "sizeRepresents", this.sizeRepresents == SizeRepresents.Width ? "w" : "area");
			break;
		}
		if (this.HasAxes)
		{
			AxisGroup2 axes = this.GetAxisGroup();
			writer.WriteIntElement("c", "axId", axes.GetAxis(AxisType.Category).XmlId);
			writer.WriteIntElement("c", "axId", axes.GetAxis(AxisType.Value).XmlId);
			if (this.HasSeriesAxis)
			{
				writer.WriteIntElement("c", "axId", axes.GetAxis(AxisType.Series).XmlId);
			}
		}
		writer.EndElement();
	}

	/// <summary>
	/// The options read with the group's type: gap width, overlap and first slice angle (or
	/// bubble scale).
	/// </summary>
	internal void ApplyOptions(double[] options)
	{
		if (this.GetGroupKind() == GroupKind.Bar || this.GetGroupKind() == GroupKind.Column)
		{
			this.gapWidth = Math.Max(0.0, Math.Min(500.0, options[0]));
			this.overlap = Math.Max(-100.0, Math.Min(100.0, options[1]));
		}
		else if (this.IsBubble())
		{
			this.bubbleScale = Math.Max(0.0, Math.Min(300.0, options[2]));
		}
		else if (this.IsPie())
		{
			this.firstSliceAngle = Math.Max(0.0, Math.Min(360.0, options[2]));
		}
	}

	/// <summary>
	/// The 3-D type of a flat type, for a chart group read with a 3-D view.
	/// </summary>
	internal static ChartType To3D(ChartType type)
	{
		switch (type)
		{
		case ChartType.ColumnClustered: return ChartType.ColumnClustered3D;
		case ChartType.ColumnStacked: return ChartType.ColumnStacked3D;
		case ChartType.ColumnStacked100: return ChartType.ColumnStacked1003D;
		case ChartType.BarClustered: return ChartType.BarClustered3D;
		case ChartType.BarStacked: return ChartType.BarStacked3D;
		case ChartType.BarStacked100: return ChartType.BarStacked1003D;
		case ChartType.Line:
		case ChartType.LineMarkers: return ChartType.Line3D;
		case ChartType.Area: return ChartType.Area3D;
		case ChartType.AreaStacked: return ChartType.AreaStacked3D;
		case ChartType.AreaStacked100: return ChartType.AreaStacked1003D;
		case ChartType.Pie: return ChartType.Pie3D;
		case ChartType.SurfaceTopView: return ChartType.Surface;
		default: return type;
		}
	}

	/// <summary>
	/// A line, scatter or radar type as a series' format says: without markers when it has none,
	/// a scatter without lines when its line is off, smoothed when it is smooth.
	/// </summary>
	internal static ChartType WithLineOptions(ChartType type, bool markers, bool lines, bool smooth)
	{
		switch (type)
		{
		case ChartType.LineMarkers:
			return markers ? type : ChartType.Line;
		case ChartType.LineMarkersStacked:
			return markers ? type : ChartType.LineStacked;
		case ChartType.LineMarkersStacked100:
			return markers ? type : ChartType.LineStacked100;
		case ChartType.RadarMarkers:
			return markers ? type : ChartType.Radar;
		case ChartType.XYScatterLines:
			if (!lines)
			{
				return ChartType.XYScatter;
			}
			if (smooth)
			{
				return markers ? ChartType.XYScatterSmooth : ChartType.XYScatterSmoothNoMarkers;
			}
			return markers ? type : ChartType.XYScatterLinesNoMarkers;
		default:
			return type;
		}
	}

	#endregion

	#region IChartGroup

	public AxisGroup AxisGroup
	{
		get { return this.axisGroup; }
	}

	public double BubbleScale
	{
		get { return this.bubbleScale; }
		set
		{
			CheckRange(value, 0.0, 300.0, "BubbleScale");
			this.bubbleScale = value;
			this.Changed();
		}
	}

	IChart IChartGroup.Chart
	{
		get { return this.chart; }
	}

	public double DoughnutHoleSize
	{
		get { return this.doughnutHoleSize; }
		set
		{
			CheckRange(value, 10.0, 90.0, "DoughnutHoleSize");
			this.doughnutHoleSize = value;
			this.Changed();
		}
	}

	public IDownBars DownBars
	{
		get { return this.downBars; }
	}

	public IDropLines DropLines
	{
		get { return this.dropLines; }
	}

	public double FirstSliceAngle
	{
		get { return this.firstSliceAngle; }
		set
		{
			CheckRange(value, 0.0, 360.0, "FirstSliceAngle");
			this.firstSliceAngle = value;
			this.Changed();
		}
	}

	public double GapWidth
	{
		get { return this.gapWidth; }
		set
		{
			CheckRange(value, 0.0, 500.0, "GapWidth");
			this.gapWidth = value;
			this.Changed();
		}
	}

	public bool Has3DShading
	{
		get { return this.has3DShading; }
		set
		{
			this.has3DShading = value;
			this.Changed();
		}
	}

	public bool HasDropLines
	{
		get { return this.hasDropLines; }
		set
		{
			this.hasDropLines = value;
			this.Changed();
		}
	}

	public bool HasHiLoLines
	{
		get { return this.hasHiLoLines; }
		set
		{
			this.hasHiLoLines = value;
			this.Changed();
		}
	}

	public bool HasRadarAxisLabels
	{
		get { return this.hasRadarAxisLabels; }
		set
		{
			this.hasRadarAxisLabels = value;
			this.Changed();
		}
	}

	public bool HasSeriesLines
	{
		get { return this.hasSeriesLines; }
		set
		{
			this.hasSeriesLines = value;
			this.Changed();
		}
	}

	public bool HasUpDownBars
	{
		get { return this.hasUpDownBars; }
		set
		{
			this.hasUpDownBars = value;
			this.Changed();
		}
	}

	public IHiLoLines HiLoLines
	{
		get { return this.hiLoLines; }
	}

	public int Index
	{
		get { return this.index; }
	}

	public double Overlap
	{
		get { return this.overlap; }
		set
		{
			CheckRange(value, -100.0, 100.0, "Overlap");
			this.overlap = value;
			this.Changed();
		}
	}

	public ITickLabels RadarAxisLabels
	{
		get { return this.radarAxisLabels; }
	}

	public double SecondPlotSize
	{
		get { return this.secondPlotSize; }
		set
		{
			CheckRange(value, 5.0, 200.0, "SecondPlotSize");
			this.secondPlotSize = value;
			this.Changed();
		}
	}

	ISeriesCollection IChartGroup.SeriesCollection
	{
		get { return new ChartSeriesView.Collection(this.chart, this); }
	}

	public ISeriesLines SeriesLines
	{
		get { return this.seriesLines; }
	}

	public bool ShowNegativeBubbles
	{
		get { return this.showNegativeBubbles; }
		set
		{
			this.showNegativeBubbles = value;
			this.Changed();
		}
	}

	public SizeRepresents SizeRepresents
	{
		get { return this.sizeRepresents; }
		set
		{
			if (value != SizeRepresents.Area && value != SizeRepresents.Width)
			{
				throw new ArgumentOutOfRangeException("SizeRepresents");
			}
			this.sizeRepresents = value;
			this.Changed();
		}
	}

	public ChartSplitType SplitType
	{
		get { return this.splitType; }
		set
		{
			this.splitType = value;
			this.Changed();
		}
	}

	public double SplitValue
	{
		get { return this.splitValue; }
		set
		{
			this.splitValue = value;
			this.Changed();
		}
	}

	public IUpBars UpBars
	{
		get { return this.upBars; }
	}

	public bool VaryByCategories
	{
		get { return this.varyByCategories; }
		set
		{
			this.varyByCategories = value;
			this.Changed();
		}
	}

	#endregion

	internal static void CheckRange(double value, double minimum, double maximum, string name)
	{
		if (double.IsNaN(value) || value < minimum || value > maximum)
		{
			throw new ArgumentOutOfRangeException(name, value, "The value must be from " + minimum + " to " + maximum + ".");
		}
	}

	/// <summary>
	/// Takes the options of another group (a copied chart's).
	/// </summary>
	internal void CopyFrom(Series2 other)
	{
		this.type = other.type;
		this.gapWidth = other.gapWidth;
		this.overlap = other.overlap;
		this.firstSliceAngle = other.firstSliceAngle;
		this.doughnutHoleSize = other.doughnutHoleSize;
		this.bubbleScale = other.bubbleScale;
		this.secondPlotSize = other.secondPlotSize;
		this.splitValue = other.splitValue;
		this.splitType = other.splitType;
		this.sizeRepresents = other.sizeRepresents;
		this.varyByCategories = other.varyByCategories;
		this.has3DShading = other.has3DShading;
		this.hasDropLines = other.hasDropLines;
		this.hasHiLoLines = other.hasHiLoLines;
		this.hasUpDownBars = other.hasUpDownBars;
		this.hasSeriesLines = other.hasSeriesLines;
		this.hasRadarAxisLabels = other.hasRadarAxisLabels;
		this.showNegativeBubbles = other.showNegativeBubbles;
		this.dropLines.CopyFrom(other.dropLines);
		this.hiLoLines.CopyFrom(other.hiLoLines);
		this.upBars.CopyFrom(other.upBars);
		this.downBars.CopyFrom(other.downBars);
		this.seriesLines.CopyFrom(other.seriesLines);
		this.radarAxisLabels.CopyFrom(other.radarAxisLabels);
	}

	/// <summary>
	/// The chart's groups, in the order the chart formed them.
	/// </summary>
	internal class SeriesCollection : IChartGroups
	{
		private readonly List<Series2> groups = new List<Series2>();

		public int Count
		{
			get { return this.groups.Count; }
		}

		public IChartGroup this[int index]
		{
			get { return this.groups[index]; }
		}

		internal Series2 At(int index)
		{
			return this.groups[index];
		}

		internal Series2 Find(ChartType seriesType, AxisGroup group)
		{
			for (int i = 0; i < this.groups.Count; i++)
			{
				if (this.groups[i].Matches(seriesType, group))
				{
					return this.groups[i];
				}
			}
			return null;
		}

		/// <summary>
		/// The groups the series need, in series order: groups still used keep their options, new
		/// ones start with their type's, and groups no series uses are dropped.
		/// </summary>
		internal void Update(AxisSettings chart, ChartSeriesView.Collection series)
		{
			List<Series2> used = new List<Series2>();
			for (int i = 0; i < series.Count; i++)
			{
				ChartSeriesView item = series.At(i);
				Series2 group = null;
				for (int j = 0; j < used.Count; j++)
				{
					if (used[j].Matches(item.ChartType, item.AxisGroup))
					{
						group = used[j];
						break;
					}
				}
				if (group == null)
				{
					group = this.Find(item.ChartType, item.AxisGroup);
					if (group == null)
					{
						group = new Series2(chart, item.ChartType, item.AxisGroup);
					}
					group.SetIndex(used.Count);
					used.Add(group);
				}
				item.SetChartGroup(group);
			}
			this.groups.Clear();
			this.groups.AddRange(used);
		}

		internal void CopyFrom(AxisSettings chart, SeriesCollection other)
		{
			this.groups.Clear();
			for (int i = 0; i < other.groups.Count; i++)
			{
				Series2 source = other.groups[i];
				Series2 group = new Series2(chart, source.type, source.axisGroup);
				group.CopyFrom(source);
				group.SetIndex(i);
				this.groups.Add(group);
			}
		}
	}
}
