using System;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Charts;

/// <summary>
/// A chart: the chart object of a chart shape on a worksheet. It holds the series, the chart
/// groups formed from them, the axes of each axis group, the title, legend, plot area and chart
/// area, and the view options. A change to any part goes through ᜀ(ChartFormatSpec,
/// ChartChangeFlags), which tells the shape so its view is drawn again.
/// </summary>
internal partial class AxisSettings : IChart
{
	private Worksheet2 sheet;
	private DrawingContainer.ShapeImpl shape;
	private readonly ChartSeriesView.Collection series;
	private readonly Series2.SeriesCollection groups;
	private AxisGroup2.AxisGroupCollection axes;
	private readonly ChartTitleView title;
	private readonly LegendWrapper legend;
	private readonly PlotAreaWrapper plotArea;
	private readonly ChartAreaWrapper chartArea;
	private readonly ChartPart backWall;
	private readonly ChartPart sideWall;
	private readonly ChartPart floor;
	private readonly ChartDataTable dataTable;
	private readonly AxisSettings.ChartLayout selection;
	private IPageSetup pageSetup;
	private ChartType defaultType;
	private bool groupsChanged;
	private bool hasTitle;
	private bool hasLegend;
	private bool hasDataTable;
	private bool plotVisibleOnly;
	private bool autoScaling;
	private bool rightAngleAxes;
	private DisplayBlanksAs displayBlanksAs;
	private double rotation;
	private double elevation;
	private double perspective;
	private double depthPercent;
	private double heightPercent;
	private double gapDepth;
	private int layoutDepth;

	internal AxisSettings(Worksheet2 sheet, DrawingContainer.ShapeImpl shape)
	{
		this.sheet = sheet;
		this.shape = shape;
		this.series = new ChartSeriesView.Collection(this, null);
		this.groups = new Series2.SeriesCollection();
		this.axes = new AxisGroup2.AxisGroupCollection(this);
		this.axes.EnsureGroup(0);
		this.title = new ChartTitleView(this);
		this.legend = new LegendWrapper(this);
		this.plotArea = new PlotAreaWrapper(this);
		this.chartArea = new ChartAreaWrapper(this);
		this.backWall = new ChartPart(this, ChartPart.PartKind.Walls);
		this.sideWall = new ChartPart(this, ChartPart.PartKind.Walls);
		this.floor = new ChartPart(this, ChartPart.PartKind.Floor);
		this.dataTable = new ChartDataTable(this);
		this.selection = new AxisSettings.ChartLayout();
		this.defaultType = ChartType.ColumnClustered;
		this.plotVisibleOnly = true;
		this.autoScaling = true;
		this.rightAngleAxes = true;
		this.displayBlanksAs = DisplayBlanksAs.NotPlotted;
		this.rotation = 20.0;
		this.elevation = 15.0;
		this.perspective = 30.0;
		this.depthPercent = 100.0;
		this.heightPercent = 100.0;
		this.gapDepth = 150.0;
	}

	#region the chart's place

	internal Worksheet2 GetWorksheet()
	{
		return this.sheet;
	}

	internal DrawingContainer.ShapeImpl GetShape()
	{
		return this.shape;
	}

	/// <summary>
	/// The workbook: its palette, theme and fonts.
	/// </summary>
	internal EvaluationContext GetChangeEvent()
	{
		return this.sheet.Context;
	}

	internal SpreadsheetGear.Themes.IColorScheme ColorScheme
	{
		get { return this.GetChangeEvent().ColorContext(); }
	}

	/// <summary>
	/// The font chart texts default to: the workbook's default font at 10 points.
	/// </summary>
	internal FontSpec DefaultFont()
	{
		return this.GetChangeEvent().GetDefaultFormat().WithSize(200);
	}

	/// <summary>
	/// The font of the chart area, which the other texts follow unless given their own.
	/// </summary>
	internal FontSpec TextFont()
	{
		return this.chartArea.TextPart.GetFont();
	}

	/// <summary>
	/// The chart's size in twips: its shape's.
	/// </summary>
	internal AxisSettings.ChartSize GetSize()
	{
		return new AxisSettings.ChartSize((int)Math.Round(this.shape.Width * 20.0), (int)Math.Round(this.shape.Height * 20.0));
	}

	/// <summary>
	/// The chart's size in points, which the layouts of its parts are fractions of.
	/// </summary>
	internal AxisSettings.ChartBounds ᜅ()
	{
		if (this.chartArea.LayoutWidth > 0.0 || this.shape == null)
		{
			return new AxisSettings.ChartBounds(this.chartArea.LayoutWidth, this.chartArea.LayoutHeight);
		}
		return new AxisSettings.ChartBounds(this.shape.Width, this.shape.Height);
	}

	/// <summary>
	/// A renderer lays the chart out: the layouts it writes back are no change of the chart.
	/// </summary>
	internal void BeginLayout()
	{
		this.layoutDepth++;
	}

	internal void EndLayout()
	{
		this.layoutDepth--;
	}

	/// <summary>
	/// A plot area placed by hand by its outside (with its axis labels) is hit and outlined by
	/// that outside; otherwise by the inside of its axes.
	/// </summary>
	internal bool UsesFlexibleBounds()
	{
		ChartElementLayout layout = this.plotArea.Layout;
		return !layout.IsAutoLayout() && !layout.IsInnerTarget();
	}

	/// <summary>
	/// Before a layout is read or set, the groups (which say what the chart shows) are brought up
	/// to date.
	/// </summary>
	internal void ᜀ(Sort order)
	{
		this.ᜤ();
	}

	/// <summary>
	/// The first chart group plotted on an axis group.
	/// </summary>
	internal Series2 ᜀ(int axisGroup, bool create)
	{
		Series2.SeriesCollection list = this.ChartGroupList();
		for (int i = 0; i < list.Count; i++)
		{
			if ((int)list.At(i).AxisGroup == axisGroup)
			{
				return list.At(i);
			}
		}
		return null;
	}

	/// <summary>
	/// How the chart is placed: it stands embedded in a shape of a sheet.
	/// </summary>
	internal AxisSettings EmbeddedInfo
	{
		get { return this; }
	}

	internal bool IsEmbeddable
	{
		get { return this.shape != null; }
	}

	/// <summary>
	/// The part of the chart selected in a view.
	/// </summary>
	internal AxisSettings.ChartLayout GetSelection()
	{
		return this.selection;
	}

	/// <summary>
	/// What a change of a part, of the series or of the trendlines is reported as to the views and
	/// explorers.
	/// </summary>
	internal const ChartFormatSpec PartChanged = ChartFormatSpec.Value9;
	internal const ChartFormatSpec SeriesListChanged = ChartFormatSpec.Value13;
	internal const ChartFormatSpec TrendlinesChanged = ChartFormatSpec.Value17;

	/// <summary>
	/// A part changed: the workbook reports it to the views and explorers, and the shape is told,
	/// so its views draw it again.
	/// </summary>
	internal void ᜀ(ChartFormatSpec spec, ChartChangeFlags flags)
	{
		if (this.shape != null && this.layoutDepth == 0)
		{
			this.GetChangeEvent().ᜀ(this, (CommandKind)(int)spec);
			this.shape.Select2(DrawingContainer.ShapeAction.Value2);
		}
	}

	#endregion

	#region series and groups

	internal ChartSeriesView.Collection SeriesList
	{
		get { return this.series; }
	}

	internal AxisGroup2.AxisGroupCollection InternalAxes
	{
		get { return this.axes; }
	}

	/// <summary>
	/// The groups, formed again from the series when these changed.
	/// </summary>
	internal Series2.SeriesCollection ChartGroupList()
	{
		this.ᜤ();
		return this.groups;
	}

	/// <summary>
	/// Brings the groups and the axis groups up to date with the series.
	/// </summary>
	internal void ᜤ()
	{
		if (this.groupsChanged)
		{
			this.groupsChanged = false;
			this.groups.Update(this, this.series);
			this.axes.SetCount(this.UsesSecondaryAxes() ? 2 : 1);
		}
	}

	internal void SeriesChanged()
	{
		this.groupsChanged = true;
		this.ᜀ(AxisSettings.SeriesListChanged, ChartChangeFlags.ᜁ | ChartChangeFlags.ᜄ);
	}

	private bool UsesSecondaryAxes()
	{
		for (int i = 0; i < this.series.Count; i++)
		{
			if (this.series.At(i).AxisGroup == AxisGroup.Secondary)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A 3-D chart plots every series on the primary axes.
	/// </summary>
	internal bool ᜏ()
	{
		Series2.SeriesCollection list = this.ChartGroupList();
		for (int i = 0; i < list.Count; i++)
		{
			if (list.At(i).Is3D)
			{
				return true;
			}
		}
		return this.series.Count == 0 && Series2.Is3DType(this.defaultType);
	}

	/// <summary>
	/// Which axes the axis group has: those its chart groups need.
	/// </summary>
	internal AxisSettings.AxisVisibility ᜀ(int axisGroup)
	{
		Series2.SeriesCollection list = this.ChartGroupList();
		bool values = false;
		bool depth = false;
		bool any = false;
		for (int i = 0; i < list.Count; i++)
		{
			Series2 group = list.At(i);
			if ((int)group.AxisGroup == axisGroup)
			{
				any = true;
				values |= group.HasAxes;
				depth |= group.HasSeriesAxis;
			}
		}
		if (!any && axisGroup == 0 && this.series.Count == 0)
		{
			values = Series2.HasAxesType(this.defaultType);
			depth = Series2.HasSeriesAxisType(this.defaultType);
		}
		return new AxisSettings.AxisVisibility(values, values, depth);
	}

	/// <summary>
	/// A new series at the end, of the chart's type.
	/// </summary>
	internal ChartSeriesView AddSeries()
	{
		ChartType type = this.series.Count > 0 ? this.series.At(this.series.Count - 1).ChartType : this.defaultType;
		ChartSeriesView added = new ChartSeriesView(this, this.series.Count, type);
		this.series.Add(added);
		this.SeriesChanged();
		return added;
	}

	internal void RemoveSeries(ChartSeriesView item)
	{
		this.series.Remove(item);
		this.SeriesChanged();
	}

	#endregion

	#region life

	/// <summary>
	/// Gives a new chart its starting look: a legend at the right and the axes of its type.
	/// </summary>
	internal void ApplyStyle(AccessFlags flags)
	{
		this.hasLegend = true;
		this.legend.Position = LegendPosition.Right;
		this.groupsChanged = true;
		this.ᜤ();
	}

	/// <summary>
	/// A copy of the chart for a copy of its shape, on the given sheet.
	/// </summary>
	internal AxisSettings Clone(Worksheet2 targetSheet, DrawingContainer.ShapeImpl targetShape)
	{
		AxisSettings copy = new AxisSettings(targetSheet, targetShape);
		copy.defaultType = this.defaultType;
		copy.hasTitle = this.hasTitle;
		copy.hasLegend = this.hasLegend;
		copy.hasDataTable = this.hasDataTable;
		copy.plotVisibleOnly = this.plotVisibleOnly;
		copy.autoScaling = this.autoScaling;
		copy.rightAngleAxes = this.rightAngleAxes;
		copy.displayBlanksAs = this.displayBlanksAs;
		copy.rotation = this.rotation;
		copy.elevation = this.elevation;
		copy.perspective = this.perspective;
		copy.depthPercent = this.depthPercent;
		copy.heightPercent = this.heightPercent;
		copy.gapDepth = this.gapDepth;
		copy.title.CopyFrom(this.title);
		copy.legend.CopyFrom(this.legend);
		copy.plotArea.CopyFrom(this.plotArea);
		copy.chartArea.CopyFrom(this.chartArea);
		copy.backWall.CopyFrom(this.backWall);
		copy.sideWall.CopyFrom(this.sideWall);
		copy.floor.CopyFrom(this.floor);
		this.ᜤ();
		copy.series.CopyFrom(copy, this.series);
		copy.groups.CopyFrom(copy, this.groups);
		copy.groupsChanged = true;
		copy.ᜤ();
		copy.axes.SetCount(this.axes.Count());
		for (int i = 0; i < this.axes.Count(); i++)
		{
			AxisAdapter.CopyGroup(this.axes.GetGroup(i), copy.axes.GetGroup(i));
		}
		return copy;
	}

	/// <summary>
	/// The shape is gone: the chart lets go of its sheet and parts.
	/// </summary>
	internal void Release()
	{
		this.ReleaseHandles();
		if (this.axes != null)
		{
			this.axes.Release(this.sheet);
			this.axes = null;
		}
		this.series.Clear();
		this.shape = null;
	}

	/// <summary>
	/// Drops what the chart holds for its views: the selection.
	/// </summary>
	internal void ReleaseHandles()
	{
		this.selection.Clear();
	}

	#endregion

	#region IChart

	public bool AutoScaling
	{
		get { return this.autoScaling; }
		set
		{
			this.autoScaling = value;
			this.Changed();
		}
	}

	public IAxes Axes
	{
		get { return this.axes; }
	}

	public IWalls BackWall
	{
		get { return this.backWall; }
	}

	public IChartArea ChartArea
	{
		get { return this.chartArea; }
	}

	public IChartGroups ChartGroups
	{
		get { return this.ChartGroupList(); }
	}

	public IChartTitle ChartTitle
	{
		get { return this.title; }
	}

	/// <summary>
	/// The type all series have, or Combination when they differ. Setting a type gives it to every
	/// series.
	/// </summary>
	public ChartType ChartType
	{
		get
		{
			if (this.series.Count == 0)
			{
				return this.defaultType;
			}
			ChartType first = this.series.At(0).ChartType;
			for (int i = 1; i < this.series.Count; i++)
			{
				if (this.series.At(i).ChartType != first)
				{
					return ChartType.Combination;
				}
			}
			return first;
		}
		set
		{
			if (value == ChartType.Combination || value < ChartType.Area || value > ChartType.XYScatterSmoothNoMarkers)
			{
				throw new ArgumentOutOfRangeException("ChartType");
			}
			this.defaultType = value;
			for (int i = 0; i < this.series.Count; i++)
			{
				this.series.At(i).SetChartType(value, false);
			}
			this.SeriesChanged();
			this.ᜤ();
			for (int i = 0; i < this.axes.Count(); i++)
			{
				this.axes.GetGroup(i).SetChartType(value);
			}
		}
	}

	public IDataTable DataTable
	{
		get { return this.dataTable; }
	}

	public double DepthPercent
	{
		get { return this.depthPercent; }
		set
		{
			Series2.CheckRange(value, 20.0, 2000.0, "DepthPercent");
			this.depthPercent = value;
			this.Changed();
		}
	}

	public DisplayBlanksAs DisplayBlanksAs
	{
		get { return this.displayBlanksAs; }
		set
		{
			if (value < DisplayBlanksAs.NotPlotted || value > DisplayBlanksAs.Interpolated)
			{
				throw new ArgumentOutOfRangeException("DisplayBlanksAs");
			}
			this.displayBlanksAs = value;
			this.Changed();
		}
	}

	public double Elevation
	{
		get { return this.elevation; }
		set
		{
			Series2.CheckRange(value, -90.0, 90.0, "Elevation");
			this.elevation = value;
			this.Changed();
		}
	}

	public IFloor Floor
	{
		get { return this.floor; }
	}

	public double GapDepth
	{
		get { return this.gapDepth; }
		set
		{
			Series2.CheckRange(value, 0.0, 500.0, "GapDepth");
			this.gapDepth = value;
			this.Changed();
		}
	}

	public IHasAxis HasAxis
	{
		get { return this.axes; }
	}

	public bool HasDataTable
	{
		get { return this.hasDataTable; }
		set
		{
			this.hasDataTable = value;
			this.Changed();
		}
	}

	public bool HasLegend
	{
		get { return this.hasLegend; }
		set
		{
			this.hasLegend = value;
			this.Changed();
		}
	}

	public bool HasTitle
	{
		get { return this.hasTitle; }
		set
		{
			this.hasTitle = value;
			this.Changed();
		}
	}

	public double HeightPercent
	{
		get { return this.heightPercent; }
		set
		{
			Series2.CheckRange(value, 5.0, 500.0, "HeightPercent");
			this.heightPercent = value;
			this.Changed();
		}
	}

	public ILegend Legend
	{
		get { return this.legend; }
	}

	/// <summary>
	/// The chart's own page setup, for printing it.
	/// </summary>
	public IPageSetup PageSetup
	{
		get
		{
			if (this.pageSetup == null)
			{
				this.pageSetup = new Worksheet2.PageSetupInternals(this.sheet);
			}
			return this.pageSetup;
		}
	}

	public double Perspective
	{
		get { return this.perspective; }
		set
		{
			Series2.CheckRange(value, 0.0, 100.0, "Perspective");
			this.perspective = value;
			this.Changed();
		}
	}

	public IPlotArea PlotArea
	{
		get { return this.plotArea; }
	}

	public bool PlotVisibleOnly
	{
		get { return this.plotVisibleOnly; }
		set
		{
			this.plotVisibleOnly = value;
			this.Changed();
		}
	}

	public bool RightAngleAxes
	{
		get { return this.rightAngleAxes; }
		set
		{
			this.rightAngleAxes = value;
			this.Changed();
		}
	}

	public double Rotation
	{
		get { return this.rotation; }
		set
		{
			Series2.CheckRange(value, 0.0, 360.0, "Rotation");
			this.rotation = value;
			this.Changed();
		}
	}

	public ISeriesCollection SeriesCollection
	{
		get { return this.series; }
	}

	public ISheet Sheet
	{
		get { return this.sheet; }
	}

	public IWalls SideWall
	{
		get { return this.sideWall; }
	}

	/// <summary>
	/// Replaces the series with those of the source range: one a column (or row, with plotBy
	/// Rows). A first row (column) of texts names the series and a first column (row) of texts
	/// gives the categories; for scatter and bubble charts the first column (row) of numbers gives
	/// the x values.
	/// </summary>
	public void SetSourceData(IRange source, RowCol plotBy)
	{
		if (source == null)
		{
			throw new ArgumentNullException("source");
		}
		if (plotBy != RowCol.Columns && plotBy != RowCol.Rows)
		{
			throw new ArgumentOutOfRangeException("plotBy");
		}
		ChartType type = this.ChartType == ChartType.Combination ? this.defaultType : this.ChartType;
		bool byColumns = plotBy == RowCol.Columns;
		int rows = source.RowCount;
		int columns = source.ColumnCount;
		int lines = byColumns ? columns : rows;
		int length = byColumns ? rows : columns;
		bool scatter = Series2.KindOf(type) == GroupKind.Scatter;
		bool nameLine = length > 1 && HasLabels(source, byColumns, true);
		bool categoryLine = lines > 1 && (HasLabels(source, byColumns, false) || IsBlank(source[0, 0]) && nameLine || scatter);
		int firstValue = nameLine ? 1 : 0;
		int firstSeries = categoryLine ? 1 : 0;
		this.series.Clear();
		for (int line = firstSeries; line < lines; line++)
		{
			ChartSeriesView item = new ChartSeriesView(this, this.series.Count, type);
			if (nameLine)
			{
				item.SetName("=" + Reference(Part(source, byColumns, line, 0, 1)));
			}
			item.SetValuesFormula("=" + Reference(Part(source, byColumns, line, firstValue, length - firstValue)));
			if (categoryLine)
			{
				item.SetCategoryFormula("=" + Reference(Part(source, byColumns, 0, firstValue, length - firstValue)));
			}
			this.series.Add(item);
		}
		this.SeriesChanged();
	}

	#endregion

	private void Changed()
	{
		this.ᜀ(AxisSettings.PartChanged, ChartChangeFlags.ᜁ | ChartChangeFlags.ᜄ);
	}

	/// <summary>
	/// Cells of one line of the source: a column (or a row, when not byColumns) from first, count
	/// cells long.
	/// </summary>
	private static IRange Part(IRange source, bool byColumns, int line, int first, int count)
	{
		if (byColumns)
		{
			return source[first, line, first + count - 1, line];
		}
		return source[line, first, line, first + count - 1];
	}

	/// <summary>
	/// Whether the first line across (names) or the first line along (categories) of the source
	/// holds texts past its first cell (in its only cell, for a single line).
	/// </summary>
	private static bool HasLabels(IRange source, bool byColumns, bool across)
	{
		bool namesInRow = byColumns == across;
		int count = namesInRow ? source.ColumnCount : source.RowCount;
		bool anyText = false;
		for (int i = count > 1 ? 1 : 0; i < count; i++)
		{
			IRange cell = namesInRow ? source[0, i] : source[i, 0];
			object value = cell.Value;
			if (value is string)
			{
				anyText = true;
			}
			else if (value != null && !(value is double) && !(value is bool))
			{
				anyText = true;
			}
		}
		return anyText;
	}

	private static bool IsBlank(IRange cell)
	{
		return cell.Value == null;
	}

	/// <summary>
	/// An absolute reference with the sheet's name, quoted when the name needs it.
	/// </summary>
	internal static string Reference(IRange range)
	{
		string name = range.Worksheet.Name;
		bool plain = name.Length > 0 && !char.IsDigit(name[0]);
		for (int i = 0; i < name.Length && plain; i++)
		{
			plain = char.IsLetterOrDigit(name[i]) || name[i] == '_' || name[i] == '.';
		}
		if (!plain)
		{
			name = "'" + name.Replace("'", "''") + "'";
		}
		return name + "!" + range.GetAddress(true, true, ReferenceStyle.A1, false, null);
	}

	/// <summary>
	/// A part of the chart with a layout of its own (title, legend, plot area, axis title, label).
	/// ᜈ checks, in debug builds, that the part's layout stays inside the chart.
	/// </summary>
	internal abstract class ChartElementHost : ChartElementLayout.IChartLayoutHost
	{
		internal abstract ChartElementLayout GetShape();

		internal void ᜈ()
		{
			ChartElementLayout layout = this.GetShape();
			System.Diagnostics.Debug.Assert(layout.RawWidth() >= 0.0 && layout.RawWidth() <= 1.0 && layout.RawHeight() >= 0.0 && layout.RawHeight() <= 1.0);
		}

		public abstract AxisSettings Chart();

		public abstract bool IsSilent();

		public abstract bool IsEmpty();
	}

	/// <summary>
	/// The chart's size in twips.
	/// </summary>
	internal class ChartSize
	{
		private readonly int width;
		private readonly int height;

		internal ChartSize(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		internal int GetWidth()
		{
			return this.width;
		}

		internal int GetHeight()
		{
			return this.height;
		}
	}

	/// <summary>
	/// The chart's size in points and the offset of its inside from its edge (none: the chart area
	/// fills the shape).
	/// </summary>
	internal class ChartBounds
	{
		private readonly double width;
		private readonly double height;

		internal ChartBounds(double width, double height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>The height.</summary>
		internal double ᜎ()
		{
			return this.height;
		}

		/// <summary>The width.</summary>
		internal double ᜏ()
		{
			return this.width;
		}

		/// <summary>The left offset.</summary>
		internal double ᜐ()
		{
			return 0.0;
		}

		/// <summary>The top offset.</summary>
		internal double ᜑ()
		{
			return 0.0;
		}
	}

	/// <summary>
	/// Which axes an axis group has: category, value and series (depth) axis.
	/// </summary>
	internal class AxisVisibility
	{
		private readonly bool category;
		private readonly bool value;
		private readonly bool depth;

		internal AxisVisibility(bool category, bool value, bool depth)
		{
			this.category = category;
			this.value = value;
			this.depth = depth;
		}

		/// <summary>
		/// A value axis without a category axis (on the secondary group) still has its category
		/// axis written, hidden, as the axis it crosses.
		/// </summary>
		internal bool ᜆ()
		{
			return this.value && !this.category;
		}

		internal bool HasAxis(AxisType type)
		{
			switch (type)
			{
			case AxisType.Category:
				return this.category;
			case AxisType.Value:
				return this.value;
			default:
				return this.depth;
			}
		}
	}

	/// <summary>
	/// The part of the chart selected in a view, as a chart target: its kind and, for an axis,
	/// series or trendline part, which one.
	/// </summary>
	internal class ChartLayout
	{
		private IChartObjectTarget target;

		internal ChartLayout()
		{
			this.target = new IChartObjectTarget();
		}

		internal IChartObjectTarget Target
		{
			get { return this.target; }
		}

		internal void Select(IChartObjectTarget value)
		{
			this.target = value;
		}

		internal ItemKind GetItemKind()
		{
			return this.target.Element;
		}

		/// <summary>
		/// The ChartElementId of the selected part, which names it.
		/// </summary>
		internal int GetNameId()
		{
			switch (this.target.Element)
			{
			case ItemKind.Item1:
				return (int)ChartElementId.Axis;
			case ItemKind.Item2:
				return (int)ChartElementId.AxisTitle;
			case ItemKind.Item4:
				return (int)ChartElementId.ChartTitle;
			case ItemKind.Item7:
				return (int)ChartElementId.DownBars;
			case ItemKind.Item8:
				return (int)ChartElementId.DropLines;
			case ItemKind.Item9:
				return (int)ChartElementId.ErrorBarsX;
			case ItemKind.Item10:
				return (int)ChartElementId.ErrorBarsY;
			case ItemKind.Item12:
				return (int)ChartElementId.MajorGridlines;
			case ItemKind.Item13:
				return (int)ChartElementId.MinorGridlines;
			case ItemKind.Item14:
				return (int)ChartElementId.HighLowLines;
			case ItemKind.Item16:
				return (int)ChartElementId.Legend;
			case ItemKind.Item19:
				return (int)ChartElementId.PlotArea;
			case ItemKind.Item21:
				return (int)ChartElementId.RadarAxisLabels;
			case ItemKind.Item22:
				return (int)ChartElementId.Series;
			case ItemKind.Item24:
				return (int)ChartElementId.Trendline;
			case ItemKind.Item26:
				return (int)ChartElementId.UpBars;
			default:
				return (int)ChartElementId.ChartArea;
			}
		}

		internal void Clear()
		{
			this.target.Reset();
		}
	}
}
