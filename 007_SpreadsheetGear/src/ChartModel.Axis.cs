using System;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Charts;

/// <summary>
/// An axis of an axis group: category (x), value (y) or series (depth) axis. It holds whether it is
/// shown, its title, gridlines, tick marks and labels, its line format and its scale. An axis group
/// always has all three; the chart groups on the group decide which of them the chart has.
/// </summary>
internal abstract partial class AxisAdapter : IAxis, CellFormat2.IObserver
{
	private AxisGroup2 group;
	private readonly AxisType type;
	private readonly AxisScaling scaling;
	private readonly CellFormat2 format;
	private readonly ChartText tickLabels;
	private readonly AxisTitleWrapper title;
	private ChartPart majorGridlines;
	private ChartPart minorGridlines;
	private AxisState states;
	private bool hasAxis;
	private bool hasTitle;
	private bool hasMajorGridlines;
	private bool hasMinorGridlines;
	private TickMark majorTickMark;
	private TickMark minorTickMark;
	private TickLabelPosition tickLabelPosition;

	protected AxisAdapter(AxisGroup2 group, AxisType type)
	{
		this.group = group;
		this.type = type;
		AxisSettings chart = group.Chart();
		this.scaling = new AxisScaling(this);
		this.format = new CellFormat2(this);
		this.tickLabels = new ChartText(chart, ChartText.TextKind.TickLabels);
		this.title = new AxisTitleWrapper(this);
		this.majorGridlines = new ChartPart(chart, ChartPart.PartKind.MajorGridlines);
		this.minorGridlines = new ChartPart(chart, ChartPart.PartKind.MinorGridlines);
		this.hasAxis = true;
		this.hasMajorGridlines = type == AxisType.Value;
		this.majorTickMark = TickMark.Outside;
		this.minorTickMark = TickMark.None;
		this.tickLabelPosition = TickLabelPosition.NextToAxis;
	}

	internal AxisSettings GetChart()
	{
		return this.group.Chart();
	}

	internal AxisGroup2 GetGroup()
	{
		return this.group;
	}

	internal AxisScaling Scaling
	{
		get { return this.scaling; }
	}

	internal ChartText TickLabelText
	{
		get { return this.tickLabels; }
	}

	/// <summary>
	/// Whether the axis is shown.
	/// </summary>
	internal bool HasAxis()
	{
		return this.hasAxis;
	}

	internal void ᜂ(bool value)
	{
		this.hasAxis = value;
		this.Changed();
	}

	/// <summary>
	/// A category axis that holds values: the x axis of a scatter or bubble chart.
	/// </summary>
	internal bool IsValueAxis()
	{
		if (this.type == AxisType.Value)
		{
			return true;
		}
		if (this.type == AxisType.Category)
		{
			if ((this.states & AxisState.ᜁ) != 0)
			{
				return true;
			}
			Series2 chartGroup = this.GetChartGroup();
			return chartGroup != null && chartGroup.IsScatter();
		}
		return false;
	}

	internal bool IsCategory()
	{
		return this.type != AxisType.Value && !this.IsValueAxis();
	}

	/// <summary>
	/// The axis this one crosses: on the plane, the value axis for a category or series axis and
	/// the category axis for a value axis; with depth, the series axis (or, for it, the category axis).
	/// </summary>
	internal AxisAdapter GetCrossingAxis(bool depth)
	{
		AxisType other;
		if (depth)
		{
			other = this.type == AxisType.Series ? AxisType.Category : AxisType.Series;
		}
		else
		{
			other = this.type == AxisType.Value ? AxisType.Category : AxisType.Value;
		}
		return this.group.GetAxis(other);
	}

	/// <summary>
	/// The first chart group plotted on the axis' group.
	/// </summary>
	/// <summary>
	/// The axis group the axis belongs to, which says which axes the chart shows.
	/// </summary>
	internal AxisGroup2 GetAxes()
	{
		return this.group;
	}

	/// <summary>
	/// The categories of the first series plotted on the axis' group.
	/// </summary>
	internal CellVisitor.CalcFlags GetCategoryValues(bool visibleOnly)
	{
		Series2 chartGroup = this.GetChartGroup();
		List<ChartSeriesView> series = chartGroup != null ? chartGroup.GetSeries() : new List<ChartSeriesView>();
		if (series.Count == 0)
		{
			return new CellVisitor.CalcFlags();
		}
		return new ChartDataSource(series[0]).Categories;
	}

	/// <summary>
	/// The axis that crosses this one, whose crossing options a panel shows.
	/// </summary>
	internal AxisAdapter ᜉ()
	{
		return this.GetCrossingAxis(false);
	}

	/// <summary>
	/// Whether the axis is shown on the plot's plane (so another axis can cross it).
	/// </summary>
	internal bool ᜇ()
	{
		return this.hasAxis && this.type != AxisType.Series;
	}

	internal Series2 GetChartGroup()
	{
		return this.group.FirstChartGroup();
	}

	/// <summary>
	/// What the axis shows: categories, dates or values, or the series.
	/// </summary>
	internal AxisKind Kind()
	{
		switch (this.type)
		{
		case AxisType.Value:
			return AxisKind.Value;
		case AxisType.Series:
			return AxisKind.Series;
		default:
			return this.GetCategoryKind();
		}
	}

	internal AxisKind GetCategoryKind()
	{
		if (this.IsValueAxis())
		{
			return AxisKind.Value;
		}
		switch (this.scaling.CategoryType)
		{
		case CategoryType.CategoryScale:
			return AxisKind.Category;
		case CategoryType.TimeScale:
			return AxisKind.Time;
		default:
			return AxisKind.Automatic;
		}
	}

	internal void ᜀ(AxisState state)
	{
		this.states |= state;
	}

	internal void ᜀ(AxisState state, bool on)
	{
		if (on)
		{
			this.states |= state;
		}
		else
		{
			this.states &= ~state;
		}
	}

	/// <summary>
	/// The axis' group was given its index: the axes of the secondary group start with only the
	/// value axis shown, crossing at the maximum so it stands on the right.
	/// </summary>
	internal void jsm()
	{
		if (this.group.Index() == 1)
		{
			this.hasAxis = this.type == AxisType.Value;
			this.hasMajorGridlines = false;
		}
	}

	/// <summary>
	/// The chart took a type: categories sit between tick marks except on area and surface charts.
	/// </summary>
	internal void jsn(ChartType chartType)
	{
		GroupKind kind = Series2.KindOf(chartType);
		this.scaling.AxisBetweenCategories = kind != GroupKind.Area && kind != GroupKind.Area3d && kind != GroupKind.Surface3d;
	}

	/// <summary>
	/// Gives the axis' texts the font.
	/// </summary>
	internal void ᜀ(FontSpec font)
	{
		this.tickLabels.SetFont(font);
		this.title.TextPart.SetFont(font);
	}

	/// <summary>
	/// Places the title automatically again.
	/// </summary>
	internal void ᜏ()
	{
		this.title.Layout.SetPosition(ChartElementPosition.Automatic);
	}

	/// <summary>
	/// The axis' group is gone.
	/// </summary>
	internal void jsj(Worksheet2 sheet)
	{
		this.group = null;
	}

	/// <summary>
	/// Copies the settings of the axes of one group to another's.
	/// </summary>
	internal static void CopyGroup(AxisGroup2 source, AxisGroup2 target)
	{
		target.GetAxis(AxisType.Category).CopyFrom(source.GetAxis(AxisType.Category));
		target.GetAxis(AxisType.Value).CopyFrom(source.GetAxis(AxisType.Value));
		target.GetAxis(AxisType.Series).CopyFrom(source.GetAxis(AxisType.Series));
	}

	private void CopyFrom(AxisAdapter other)
	{
		this.scaling.CopyFrom(other.scaling);
		this.format.ᜀ(other.format);
		this.tickLabels.CopyFrom(other.tickLabels);
		this.title.CopyFrom(other.title);
		this.majorGridlines.CopyFrom(other.majorGridlines);
		this.minorGridlines.CopyFrom(other.minorGridlines);
		this.states = other.states;
		this.hasAxis = other.hasAxis;
		this.hasTitle = other.hasTitle;
		this.hasMajorGridlines = other.hasMajorGridlines;
		this.hasMinorGridlines = other.hasMinorGridlines;
		this.majorTickMark = other.majorTickMark;
		this.minorTickMark = other.minorTickMark;
		this.tickLabelPosition = other.tickLabelPosition;
	}

	private void Changed()
	{
		AxisSettings chart = this.GetChart();
		if (chart != null)
		{
			chart.ᜀ(AxisSettings.PartChanged, ChartChangeFlags.ᜁ | ChartChangeFlags.ᜄ);
		}
	}

	#region IAxis

	public bool AxisBetweenCategories
	{
		get { return this.scaling.AxisBetweenCategories; }
		set
		{
			this.scaling.AxisBetweenCategories = value;
			this.Changed();
		}
	}

	public AxisGroup AxisGroup
	{
		get { return (AxisGroup)this.group.Index(); }
	}

	public IAxisTitle AxisTitle
	{
		get { return this.title; }
	}

	public TimeUnit BaseUnit
	{
		get { return this.scaling.BaseUnit; }
		set
		{
			this.scaling.BaseUnit = value;
			this.scaling.BaseUnitIsAuto = false;
			this.Changed();
		}
	}

	public bool BaseUnitIsAuto
	{
		get { return this.scaling.BaseUnitIsAuto; }
		set
		{
			this.scaling.BaseUnitIsAuto = value;
			this.Changed();
		}
	}

	public CategoryType CategoryType
	{
		get { return this.scaling.CategoryType; }
		set
		{
			if (value < CategoryType.AutomaticScale || value > CategoryType.TimeScale)
			{
				throw new ArgumentOutOfRangeException("CategoryType");
			}
			this.scaling.CategoryType = value;
			this.Changed();
		}
	}

	public AxisCrosses Crosses
	{
		get { return this.scaling.Crosses; }
		set
		{
			this.scaling.ᣇ(value);
			this.Changed();
		}
	}

	public double CrossesAt
	{
		get { return this.scaling.CrossesAt; }
		set
		{
			this.scaling.CrossesAt = value;
			this.scaling.Crosses = AxisCrosses.Custom;
			this.Changed();
		}
	}

	public IChartFormat Format
	{
		get { return this.format; }
	}

	public bool HasMajorGridlines
	{
		get { return this.hasMajorGridlines; }
		set
		{
			this.hasMajorGridlines = value;
			this.Changed();
		}
	}

	public bool HasMinorGridlines
	{
		get { return this.hasMinorGridlines; }
		set
		{
			this.hasMinorGridlines = value;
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

	public double LogBase
	{
		get { return this.scaling.LogBase; }
		set
		{
			Series2.CheckRange(value, 2.0, 1000.0, "LogBase");
			this.scaling.LogBase = value;
			this.Changed();
		}
	}

	public IGridlines MajorGridlines
	{
		get { return this.majorGridlines; }
	}

	public TickMark MajorTickMark
	{
		get { return this.majorTickMark; }
		set
		{
			this.majorTickMark = CheckTickMark(value);
			this.Changed();
		}
	}

	public double MajorUnit
	{
		get { return this.scaling.MajorUnit; }
		set
		{
			if (!(value > 0.0))
			{
				throw new ArgumentOutOfRangeException("MajorUnit");
			}
			this.scaling.MajorUnit = value;
			this.scaling.MajorUnitIsAuto = false;
			this.Changed();
		}
	}

	public bool MajorUnitIsAuto
	{
		get { return this.scaling.MajorUnitIsAuto; }
		set
		{
			this.scaling.MajorUnitIsAuto = value;
			this.Changed();
		}
	}

	public TimeUnit MajorUnitScale
	{
		get { return this.scaling.MajorUnitScale; }
		set
		{
			this.scaling.MajorUnitScale = value;
			this.Changed();
		}
	}

	public double MaximumScale
	{
		get { return this.scaling.Maximum; }
		set
		{
			this.scaling.Maximum = value;
			this.scaling.MaximumIsAuto = false;
			this.Changed();
		}
	}

	public bool MaximumScaleIsAuto
	{
		get { return this.scaling.MaximumIsAuto; }
		set
		{
			this.scaling.MaximumIsAuto = value;
			this.Changed();
		}
	}

	public double MinimumScale
	{
		get { return this.scaling.Minimum; }
		set
		{
			this.scaling.Minimum = value;
			this.scaling.MinimumIsAuto = false;
			this.Changed();
		}
	}

	public bool MinimumScaleIsAuto
	{
		get { return this.scaling.MinimumIsAuto; }
		set
		{
			this.scaling.MinimumIsAuto = value;
			this.Changed();
		}
	}

	public IGridlines MinorGridlines
	{
		get { return this.minorGridlines; }
	}

	public TickMark MinorTickMark
	{
		get { return this.minorTickMark; }
		set
		{
			this.minorTickMark = CheckTickMark(value);
			this.Changed();
		}
	}

	public double MinorUnit
	{
		get { return this.scaling.MinorUnit; }
		set
		{
			if (!(value > 0.0))
			{
				throw new ArgumentOutOfRangeException("MinorUnit");
			}
			this.scaling.MinorUnit = value;
			this.scaling.MinorUnitIsAuto = false;
			this.Changed();
		}
	}

	public bool MinorUnitIsAuto
	{
		get { return this.scaling.MinorUnitIsAuto; }
		set
		{
			this.scaling.MinorUnitIsAuto = value;
			this.Changed();
		}
	}

	public TimeUnit MinorUnitScale
	{
		get { return this.scaling.MinorUnitScale; }
		set
		{
			this.scaling.MinorUnitScale = value;
			this.Changed();
		}
	}

	public bool ReversePlotOrder
	{
		get { return this.scaling.ReversePlotOrder; }
		set
		{
			this.scaling.ReversePlotOrder = value;
			this.Changed();
		}
	}

	public ScaleType ScaleType
	{
		get { return this.scaling.ScaleType; }
		set
		{
			if (value != ScaleType.Linear && value != ScaleType.Logarithmic)
			{
				throw new ArgumentOutOfRangeException("ScaleType");
			}
			this.scaling.ScaleType = value;
			this.Changed();
		}
	}

	public TickLabelPosition TickLabelPosition
	{
		get { return this.tickLabelPosition; }
		set
		{
			if (value < TickLabelPosition.None || value > TickLabelPosition.NextToAxis)
			{
				throw new ArgumentOutOfRangeException("TickLabelPosition");
			}
			this.tickLabelPosition = value;
			this.Changed();
		}
	}

	public ITickLabels TickLabels
	{
		get { return this.tickLabels; }
	}

	public int TickLabelSpacing
	{
		get { return this.scaling.TickLabelSpacing; }
		set
		{
			if (value < 1 || value > 31999)
			{
				throw new ArgumentOutOfRangeException("TickLabelSpacing");
			}
			this.scaling.TickLabelSpacing = value;
			this.scaling.TickLabelSpacingIsAuto = false;
			this.Changed();
		}
	}

	public bool TickLabelSpacingIsAuto
	{
		get { return this.scaling.TickLabelSpacingIsAuto; }
		set
		{
			this.scaling.TickLabelSpacingIsAuto = value;
			this.Changed();
		}
	}

	public int TickMarkSpacing
	{
		get { return this.scaling.TickMarkSpacing; }
		set
		{
			if (value < 1 || value > 31999)
			{
				throw new ArgumentOutOfRangeException("TickMarkSpacing");
			}
			this.scaling.TickMarkSpacing = value;
			this.Changed();
		}
	}

	public AxisType Type
	{
		get { return this.type; }
	}

	#endregion

	private static TickMark CheckTickMark(TickMark value)
	{
		if (value < TickMark.None || value > TickMark.Cross)
		{
			throw new ArgumentOutOfRangeException("TickMark");
		}
		return value;
	}

	#region the axis line

	AxisSettings CellFormat2.IObserver.ᜀ()
	{
		return this.GetChart();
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
		color = theme.ToColor(this.GetChart().ColorScheme);
		weight = CellFormat2.ToWeight(width);
	}

	void CellFormat2.IObserver.ᜀ(out ThemeColor2 color, out Switch visible)
	{
		color = new ThemeColor2(ThemeColor2.SystemColorId2.Window);
		visible = Switch.Off;
	}

	/// <summary>
	/// A grey line, three quarters of a point wide.
	/// </summary>
	void CellFormat2.IObserver.ᜀ(out ThemeColor2 color, out DirectionKind pattern, out float width)
	{
		ThemeColor2.ThemeColorBuilder builder = new ThemeColor2.ThemeColorBuilder(SpreadsheetGear.Themes.ColorSchemeIndex.Text1);
		builder.ApplyLightnessShift(0.5);
		color = builder.ToValue();
		pattern = DirectionKind.Value0;
		width = 0.75f;
	}

	void CellFormat2.IObserver.ᜀ(ScopeKind scope)
	{
		this.Changed();
	}

	#endregion

	/// <summary>
	/// The category (x) axis.
	/// </summary>
	internal class CategoryAxis : AxisAdapter
	{
		internal CategoryAxis(AxisGroup2 group) : base(group, AxisType.Category)
		{
		}
	}

	/// <summary>
	/// The value (y) axis.
	/// </summary>
	internal class ValueAxis : AxisAdapter
	{
		internal ValueAxis(AxisGroup2 group) : base(group, AxisType.Value)
		{
		}
	}

	/// <summary>
	/// The series (depth) axis of a 3-D chart.
	/// </summary>
	internal class SeriesAxis : AxisAdapter
	{
		internal SeriesAxis(AxisGroup2 group) : base(group, AxisType.Series)
		{
		}
	}

	/// <summary>
	/// The scale of an axis: bounds and units, automatic until set, the crossing point, the scale
	/// type and, for a category axis, how categories are spaced and labelled.
	/// </summary>
	internal class AxisScaling
	{
		private readonly AxisAdapter axis;

		internal double Minimum;
		internal bool MinimumIsAuto;
		internal double Maximum;
		internal bool MaximumIsAuto;
		internal double MajorUnit;
		internal bool MajorUnitIsAuto;
		internal double MinorUnit;
		internal bool MinorUnitIsAuto;
		internal TimeUnit BaseUnit;
		internal bool BaseUnitIsAuto;
		internal TimeUnit MajorUnitScale;
		internal TimeUnit MinorUnitScale;
		internal double LogBase;
		internal ScaleType ScaleType;
		internal AxisCrosses Crosses;
		internal double CrossesAt;
		internal bool ReversePlotOrder;
		internal CategoryType CategoryType;
		internal bool AxisBetweenCategories;
		internal int TickLabelSpacing;
		internal bool TickLabelSpacingIsAuto;
		internal int TickMarkSpacing;

		internal AxisScaling(AxisAdapter axis)
		{
			this.axis = axis;
			this.MinimumIsAuto = true;
			this.MaximumIsAuto = true;
			this.MajorUnit = 1.0;
			this.MajorUnitIsAuto = true;
			this.MinorUnit = 1.0;
			this.MinorUnitIsAuto = true;
			this.Maximum = 1.0;
			this.BaseUnit = TimeUnit.Days;
			this.BaseUnitIsAuto = true;
			this.MajorUnitScale = TimeUnit.Days;
			this.MinorUnitScale = TimeUnit.Days;
			this.LogBase = 10.0;
			this.ScaleType = ScaleType.Linear;
			this.Crosses = AxisCrosses.Automatic;
			this.CategoryType = CategoryType.AutomaticScale;
			this.AxisBetweenCategories = true;
			this.TickLabelSpacing = 1;
			this.TickLabelSpacingIsAuto = true;
			this.TickMarkSpacing = 1;
		}

		/// <summary>
		/// Sets where the crossing axis crosses this one.
		/// </summary>
		internal void ᣇ(AxisCrosses value)
		{
			if (value < AxisCrosses.Automatic || value > AxisCrosses.Minimum)
			{
				throw new ArgumentOutOfRangeException("Crosses");
			}
			this.Crosses = value;
		}

		/// <summary>
		/// Sets how a category axis scales: by categories, by dates or as the data says.
		/// </summary>
		internal void ᢽ(CategoryType value)
		{
			this.CategoryType = value;
		}

		/// <summary>
		/// Whether any chart group draws by categories; without one a date scale cannot stay.
		/// </summary>
		internal void ᣠ(bool categories)
		{
			if (!categories && this.CategoryType == CategoryType.TimeScale)
			{
				this.CategoryType = CategoryType.AutomaticScale;
			}
		}

		/// <summary>
		/// Takes what the chart group plotted on the axis implies: categories stand between tick
		/// marks except on area and surface charts.
		/// </summary>
		internal void ᢺ(Series2 group)
		{
			GroupKind kind = group.GetGroupKind();
			this.AxisBetweenCategories = kind != GroupKind.Area && kind != GroupKind.Area3d && kind != GroupKind.Surface3d;
		}

		internal void CopyFrom(AxisScaling other)
		{
			this.Minimum = other.Minimum;
			this.MinimumIsAuto = other.MinimumIsAuto;
			this.Maximum = other.Maximum;
			this.MaximumIsAuto = other.MaximumIsAuto;
			this.MajorUnit = other.MajorUnit;
			this.MajorUnitIsAuto = other.MajorUnitIsAuto;
			this.MinorUnit = other.MinorUnit;
			this.MinorUnitIsAuto = other.MinorUnitIsAuto;
			this.BaseUnit = other.BaseUnit;
			this.BaseUnitIsAuto = other.BaseUnitIsAuto;
			this.MajorUnitScale = other.MajorUnitScale;
			this.MinorUnitScale = other.MinorUnitScale;
			this.LogBase = other.LogBase;
			this.ScaleType = other.ScaleType;
			this.Crosses = other.Crosses;
			this.CrossesAt = other.CrossesAt;
			this.ReversePlotOrder = other.ReversePlotOrder;
			this.CategoryType = other.CategoryType;
			this.AxisBetweenCategories = other.AxisBetweenCategories;
			this.TickLabelSpacing = other.TickLabelSpacing;
			this.TickLabelSpacingIsAuto = other.TickLabelSpacingIsAuto;
			this.TickMarkSpacing = other.TickMarkSpacing;
		}

		internal AxisAdapter Axis
		{
			get { return this.axis; }
		}
	}

	/// <summary>
	/// The title of an axis: its text (the axis' name until given one), font, frame and layout.
	/// </summary>
	internal class AxisTitleWrapper : ChartFrame, IAxisTitle
	{
		private readonly AxisAdapter axis;
		private readonly ChartText text;

		internal AxisTitleWrapper(AxisAdapter axis) : base(axis.GetChart(), FillKind.Value4)
		{
			this.axis = axis;
			this.text = new ChartText(axis.GetChart(), ChartText.TextKind.AxisTitle, axis.type == AxisType.Value ? 90 : 0);
		}

		internal ChartText TextPart
		{
			get { return this.text; }
		}

		internal void CopyFrom(AxisTitleWrapper other)
		{
			base.CopyFrom(other);
			this.text.CopyFrom(other.text);
		}

		internal override bool IsShown()
		{
			return this.axis.hasTitle && this.axis.hasAxis;
		}

		internal override bool IsEmptyPart()
		{
			return string.IsNullOrEmpty(this.Text);
		}

		internal void SetText(string value)
		{
			this.text.SetText(value);
		}

		public IFont Font
		{
			get { return this.text.Font; }
		}

		public bool IncludeInLayout
		{
			get { return this.Layout.Overlay(); }
			set { this.Layout.ApplyOverlay(value); }
		}

		public int Orientation
		{
			get { return this.text.Orientation; }
			set { this.text.Orientation = value; }
		}

		public ChartElementPosition Position
		{
			get { return this.Layout.Position(); }
			set { this.Layout.SetPosition(value); }
		}

		public string Text
		{
			get
			{
				string value = this.text.GetText();
				return value != null ? value : "Axis Title";
			}
			set { this.text.SetText(value); }
		}
	}
}

/// <summary>
/// Checks of the chart enumerations an axis is looked up by.
/// </summary>
internal static class ayt
{
	internal static void ᜀ(AxisGroup value)
	{
		if (value != AxisGroup.Primary && value != AxisGroup.Secondary)
		{
			throw new ArgumentOutOfRangeException("AxisGroup");
		}
	}

	internal static void ᜀ(AxisType value)
	{
		if (value < AxisType.Category || value > AxisType.Series)
		{
			throw new ArgumentOutOfRangeException("AxisType");
		}
	}
}
