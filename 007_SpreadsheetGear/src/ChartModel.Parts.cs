using System;
using SpreadsheetGear;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;

/// <summary>
/// A chart part that has only a format: gridlines, the lines and bars of a chart group, leader
/// lines, walls and the floor. Its automatic look depends on its kind: lines are dark and thin,
/// gridlines a light shade of the text colour, up bars white and down bars black; walls and the
/// floor show nothing until formatted.
/// </summary>
internal class ChartPart : CellFormat2.IObserver, IGridlines, IDropLines, IHiLoLines, IUpBars, IDownBars, ISeriesLines, ILeaderLines, IWalls, IFloor
{
	internal enum PartKind
	{
		MajorGridlines,
		MinorGridlines,
		DropLines,
		HiLoLines,
		UpBars,
		DownBars,
		SeriesLines,
		LeaderLines,
		Walls,
		Floor
	}

	private readonly AxisSettings chart;
	private readonly PartKind kind;
	private readonly CellFormat2 format;

	internal ChartPart(AxisSettings chart, PartKind kind)
	{
		this.chart = chart;
		this.kind = kind;
		this.format = new CellFormat2(this);
	}

	public IChartFormat Format
	{
		get { return this.format; }
	}

	internal CellFormat2 Formatting
	{
		get { return this.format; }
	}

	internal void CopyFrom(ChartPart other)
	{
		this.format.ᜀ(other.format);
	}

	private bool HasFill
	{
		get { return this.kind == PartKind.UpBars || this.kind == PartKind.DownBars || this.kind == PartKind.Walls || this.kind == PartKind.Floor; }
	}

	AxisSettings CellFormat2.IObserver.ᜀ()
	{
		return this.chart;
	}

	Options CellFormat2.IObserver.ᜁ()
	{
		return this.HasFill ? Options.Flag0 | Options.Flag1 : Options.Flag1;
	}

	void CellFormat2.IObserver.ᜀ(Options options)
	{
	}

	void CellFormat2.IObserver.ᜀ(out SpreadsheetGear.Color color, out Switch visible)
	{
		ThemeColor2 theme;
		((CellFormat2.IObserver)this).ᜀ(out theme, out visible);
		color = theme.ToColor(this.chart.ColorScheme);
	}

	void CellFormat2.IObserver.ᜀ(out SpreadsheetGear.Color color, out DirectionKind pattern, out OffsetKind weight)
	{
		ThemeColor2 theme;
		float width;
		((CellFormat2.IObserver)this).ᜀ(out theme, out pattern, out width);
		color = theme.ToColor(this.chart.ColorScheme);
		weight = CellFormat2.ToWeight(width);
	}

	void CellFormat2.IObserver.ᜀ(out ThemeColor2 color, out Switch visible)
	{
		switch (this.kind)
		{
		case PartKind.UpBars:
			color = new ThemeColor2(ThemeColor2.SystemColorId2.Window);
			visible = Switch.On;
			return;
		case PartKind.DownBars:
			color = new ThemeColor2(ThemeColor2.SystemColorId2.WindowText);
			visible = Switch.On;
			return;
		default:
			color = new ThemeColor2(ThemeColor2.SystemColorId2.Window);
			visible = Switch.Off;
			return;
		}
	}

	void CellFormat2.IObserver.ᜀ(out ThemeColor2 color, out DirectionKind pattern, out float width)
	{
		width = 0.75f;
		pattern = DirectionKind.Value0;
		switch (this.kind)
		{
		case PartKind.MajorGridlines:
		case PartKind.MinorGridlines:
		{
			ThemeColor2.ThemeColorBuilder builder = new ThemeColor2.ThemeColorBuilder(SpreadsheetGear.Themes.ColorSchemeIndex.Text1);
			builder.ApplyLightnessShift(this.kind == PartKind.MajorGridlines ? 0.85 : 0.95);
			color = builder.ToValue();
			return;
		}
		case PartKind.Walls:
		case PartKind.Floor:
			color = new ThemeColor2(ThemeColor2.SystemColorId2.WindowText);
			pattern = DirectionKind.Value5;
			return;
		default:
			color = new ThemeColor2(ThemeColor2.SystemColorId2.WindowText);
			return;
		}
	}

	void CellFormat2.IObserver.ᜀ(ScopeKind scope)
	{
		this.chart.ᜀ(AxisSettings.PartChanged, ChartChangeFlags.ᜄ);
	}
}

/// <summary>
/// Text of a chart part (a title, the legend, tick labels, data labels): its font, orientation and,
/// for labels of values, the number format. A part without a font of its own uses the chart's.
/// </summary>
internal class ChartText : ITickLabels
{
	internal enum TextKind
	{
		ChartArea,
		Title,
		AxisTitle,
		Legend,
		TickLabels,
		DataLabels
	}

	private readonly AxisSettings chart;
	private readonly TextKind kind;
	private FontSpec font;
	private string text;
	private int orientation;
	private string numberFormat;
	private bool numberFormatLinked;

	internal ChartText(AxisSettings chart, TextKind kind) : this(chart, kind, 0)
	{
	}

	internal ChartText(AxisSettings chart, TextKind kind, int orientation)
	{
		this.chart = chart;
		this.kind = kind;
		this.orientation = orientation;
		this.numberFormat = "General";
		this.numberFormatLinked = kind == TextKind.TickLabels || kind == TextKind.DataLabels;
	}

	internal AxisSettings ChartImpl
	{
		get { return this.chart; }
	}

	/// <summary>
	/// The font the text shows in: its own, or the chart's, bold and larger for a chart title
	/// and bold for an axis title.
	/// </summary>
	internal FontSpec GetFont()
	{
		if (this.font != null)
		{
			return this.font;
		}
		if (this.kind == TextKind.ChartArea)
		{
			return this.chart.DefaultFont();
		}
		FontSpec chartFont = this.chart.TextFont();
		switch (this.kind)
		{
		case TextKind.Title:
			return chartFont.WithSize(chartFont.FontSizeTwips() * 7 / 5).With(chartFont.Flags() | FontSpec.FontFlags.Bold);
		case TextKind.AxisTitle:
			return chartFont.With(chartFont.Flags() | FontSpec.FontFlags.Bold);
		default:
			return chartFont;
		}
	}

	internal void SetFont(FontSpec value)
	{
		this.font = value;
		this.chart.ᜀ(AxisSettings.PartChanged, ChartChangeFlags.ᜁ | ChartChangeFlags.ᜄ);
	}

	internal bool HasOwnFont()
	{
		return this.font != null;
	}

	/// <summary>
	/// Drops the own font, so the text follows the chart's again.
	/// </summary>
	internal void ClearFont()
	{
		this.font = null;
	}

	internal string GetText()
	{
		return this.text;
	}

	/// <summary>
	/// The text is made by the chart (a label's value, a trendline's equation) rather than given.
	/// </summary>
	internal bool UsesAutoText
	{
		get { return this.text == null; }
	}

	internal void SetText(string value)
	{
		this.text = value;
		this.chart.ᜀ(AxisSettings.PartChanged, ChartChangeFlags.ᜁ | ChartChangeFlags.ᜄ);
	}

	internal void CopyFrom(ChartText other)
	{
		this.font = other.font;
		this.text = other.text;
		this.orientation = other.orientation;
		this.numberFormat = other.numberFormat;
		this.numberFormatLinked = other.numberFormatLinked;
	}

	public IFont Font
	{
		get { return new ChartFont(this); }
	}

	public string NumberFormat
	{
		get { return this.numberFormat; }
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException("NumberFormat");
			}
			this.numberFormat = value;
			this.numberFormatLinked = false;
			this.chart.ᜀ(AxisSettings.PartChanged, ChartChangeFlags.ᜁ | ChartChangeFlags.ᜄ);
		}
	}

	public bool NumberFormatLinked
	{
		get { return this.numberFormatLinked; }
		set
		{
			this.numberFormatLinked = value;
			this.chart.ᜀ(AxisSettings.PartChanged, ChartChangeFlags.ᜁ | ChartChangeFlags.ᜄ);
		}
	}

	/// <summary>
	/// Degrees from -90 to 90.
	/// </summary>
	public int Orientation
	{
		get { return this.orientation; }
		set
		{
			if (value < -90 || value > 90)
			{
				throw new ArgumentOutOfRangeException("Orientation");
			}
			this.orientation = value;
			this.chart.ᜀ(AxisSettings.PartChanged, ChartChangeFlags.ᜁ | ChartChangeFlags.ᜄ);
		}
	}
}

/// <summary>
/// The font of a chart text: reading gives the font the text shows in, and setting a property
/// gives the text a font of its own with that property changed.
/// </summary>
internal class ChartFont : IFontWithColor
{
	private readonly ChartText owner;

	internal ChartFont(ChartText owner)
	{
		this.owner = owner;
	}

	private FontSpec Current
	{
		get { return this.owner.GetFont(); }
	}

	private EvaluationContext Book
	{
		get { return this.owner.ChartImpl.GetChangeEvent(); }
	}

	private void SetFlag(FontSpec.FontFlags flag, bool value)
	{
		FontSpec font = this.Current;
		this.owner.SetFont(font.With(value ? font.Flags() | flag : font.Flags() & ~flag));
	}

	public bool Bold
	{
		get { return this.Current.ᜍ(); }
		set { this.SetFlag(FontSpec.FontFlags.Bold, value); }
	}

	public bool BoldDefined
	{
		get { return true; }
	}

	public SpreadsheetGear.Color Color
	{
		get { return this.Current.hsh().ToColor(this.Book, true); }
		set { this.owner.SetFont(this.Current.WithColor(ColorValue.FromColor(value, true))); }
	}

	public bool ColorDefined
	{
		get { return true; }
	}

	public int ColorIndex
	{
		get { return this.Current.hsh().ToColorIndex(this.Book, true); }
		set { this.owner.SetFont(this.Current.WithColor(ColorValue.FromColorIndex(value))); }
	}

	public bool Italic
	{
		get { return this.Current.ᜑ(); }
		set { this.SetFlag(FontSpec.FontFlags.Italic, value); }
	}

	public bool ItalicDefined
	{
		get { return true; }
	}

	public string Name
	{
		get { return this.Current.FontName(); }
		set { this.owner.SetFont(this.Current.WithName(value)); }
	}

	public bool NameDefined
	{
		get { return true; }
	}

	public bool OutlineFont
	{
		get { return (this.Current.Flags() & FontSpec.FontFlags.Outline) != 0; }
		set { this.SetFlag(FontSpec.FontFlags.Outline, value); }
	}

	public bool OutlineFontDefined
	{
		get { return true; }
	}

	public bool Shadow
	{
		get { return (this.Current.Flags() & FontSpec.FontFlags.Shadow) != 0; }
		set { this.SetFlag(FontSpec.FontFlags.Shadow, value); }
	}

	public bool ShadowDefined
	{
		get { return true; }
	}

	/// <summary>
	/// In points; stored in twips.
	/// </summary>
	public double Size
	{
		get { return this.Current.FontSizeTwips() / 20.0; }
		set
		{
			if (value < 1.0 || value > 409.0)
			{
				throw new ArgumentOutOfRangeException("Size");
			}
			this.owner.SetFont(this.Current.WithSize((int)Math.Round(value * 20.0)));
		}
	}

	public bool SizeDefined
	{
		get { return true; }
	}

	public bool Strikethrough
	{
		get { return this.Current.hsj(); }
		set { this.SetFlag(FontSpec.FontFlags.Strikeout, value); }
	}

	public bool StrikethroughDefined
	{
		get { return true; }
	}

	public bool Subscript
	{
		get { return (this.Current.Flags() & FontSpec.FontFlags.Subscript) != 0; }
		set
		{
			FontSpec font = this.Current;
			FontSpec.FontFlags flags = font.Flags() & ~(FontSpec.FontFlags.Superscript | FontSpec.FontFlags.Subscript);
			this.owner.SetFont(font.With(value ? flags | FontSpec.FontFlags.Subscript : flags));
		}
	}

	public bool SubscriptDefined
	{
		get { return true; }
	}

	public bool Superscript
	{
		get { return (this.Current.Flags() & FontSpec.FontFlags.Superscript) != 0; }
		set
		{
			FontSpec font = this.Current;
			FontSpec.FontFlags flags = font.Flags() & ~(FontSpec.FontFlags.Superscript | FontSpec.FontFlags.Subscript);
			this.owner.SetFont(font.With(value ? flags | FontSpec.FontFlags.Superscript : flags));
		}
	}

	public bool SuperscriptDefined
	{
		get { return true; }
	}

	public SpreadsheetGear.Themes.ColorSchemeIndex ThemeColor
	{
		get { return this.Current.hsh().GetThemeColor(false); }
		set { this.owner.SetFont(this.Current.WithColor(ColorValue.FromTheme(value, this.Current.hsh().GetTint()))); }
	}

	public double TintAndShade
	{
		get { return this.Current.hsh().GetTintAndShade(); }
		set { this.owner.SetFont(this.Current.WithColor(ColorValue.FromTheme(this.Current.hsh().GetThemeColor(false), value))); }
	}

	public UnderlineStyle Underline
	{
		get { return this.Current.hsn(); }
		set { this.owner.SetFont(this.Current.WithUnderline(value)); }
	}

	public bool UnderlineDefined
	{
		get { return true; }
	}

	public IWorkbookSet WorkbookSet
	{
		get { return this.Book.WorkbookSet; }
	}

	public ColorValue Color5()
	{
		return this.Current.hsh();
	}

	public void Color4(ColorValue value)
	{
		this.owner.SetFont(this.Current.WithColor(value));
	}
}

/// <summary>
/// A framed part with a manual layout: the frame's format, and the position and size the part has
/// as fractions of the chart, automatic until set.
/// </summary>
internal abstract class ChartFrame : AxisSettings.ChartElementHost
{
	private readonly AxisSettings chart;
	private readonly ShapeFormat frame;
	private readonly ChartElementLayout layout;

	protected ChartFrame(AxisSettings chart, FillKind kind)
	{
		this.chart = chart;
		this.frame = new ShapeFormat(chart, kind);
		this.frame.Initialize();
		this.layout = new ChartElementLayout(this);
		this.layout.Reset();
	}

	internal AxisSettings ChartImpl
	{
		get { return this.chart; }
	}

	internal ShapeFormat Frame
	{
		get { return this.frame; }
	}

	internal ChartElementLayout Layout
	{
		get { return this.layout; }
	}

	/// <summary>
	/// The layout as the chart's renderer reads and writes it.
	/// </summary>
	internal override ChartElementLayout GetShape()
	{
		return this.layout;
	}

	public IChartFormat Format
	{
		get { return this.frame.Formatting; }
	}

	internal void CopyFrom(ChartFrame other)
	{
		this.frame.CopyFrom(other.frame);
		this.layout.CopyFrom(other.layout);
	}

	public override AxisSettings Chart()
	{
		return this.chart;
	}

	public override bool IsSilent()
	{
		return !this.IsShown();
	}

	public override bool IsEmpty()
	{
		return this.IsEmptyPart();
	}

	internal abstract bool IsShown();

	internal abstract bool IsEmptyPart();
}

/// <summary>
/// The chart title: its text (the only series' name when none is given), font, frame and layout.
/// </summary>
internal class ChartTitleView : ChartFrame, IChartTitle
{
	private readonly ChartText text;

	internal ChartTitleView(AxisSettings chart) : base(chart, FillKind.Value3)
	{
		this.text = new ChartText(chart, ChartText.TextKind.Title);
	}

	internal ChartText TextPart
	{
		get { return this.text; }
	}

	internal void CopyFrom(ChartTitleView other)
	{
		base.CopyFrom(other);
		this.text.CopyFrom(other.text);
	}

	internal override bool IsShown()
	{
		return this.ChartImpl.HasTitle;
	}

	internal override bool IsEmptyPart()
	{
		return string.IsNullOrEmpty(this.Text);
	}

	internal void SetText(string value)
	{
		this.text.SetText(value);
	}

	/// <summary>
	/// The title's text as a text frame, which the renderer draws.
	/// </summary>
	internal SpreadsheetGear.Shapes.ITextFrame GetTextFrame()
	{
		return new ChartTextFrame(this.text, this.Text);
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

	public double Left
	{
		get { return this.Layout.Left(); }
		set { this.Layout.SetLeft(value); }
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

	/// <summary>
	/// The given text; without one, a chart of one series is titled with the series' name.
	/// </summary>
	public string Text
	{
		get
		{
			string value = this.text.GetText();
			if (value == null)
			{
				ChartSeriesView.Collection series = this.ChartImpl.SeriesList;
				if (series.Count == 1)
				{
					return series.At(0).Name;
				}
				return "Chart Title";
			}
			return value;
		}
		set { this.text.SetText(value); }
	}

	public double Top
	{
		get { return this.Layout.Top(); }
		set { this.Layout.SetTop(value); }
	}
}

/// <summary>
/// The legend: where it stands, its font, frame and layout.
/// </summary>
internal class LegendWrapper : ChartFrame, ILegend
{
	private readonly ChartText text;
	private LegendPosition position;

	internal LegendWrapper(AxisSettings chart) : base(chart, FillKind.Value2)
	{
		this.text = new ChartText(chart, ChartText.TextKind.Legend);
		this.position = LegendPosition.Right;
	}

	internal void CopyFrom(LegendWrapper other)
	{
		base.CopyFrom(other);
		this.text.CopyFrom(other.text);
		this.position = other.position;
	}

	internal ChartText TextPart
	{
		get { return this.text; }
	}

	internal override bool IsShown()
	{
		return this.ChartImpl.HasLegend;
	}

	internal override bool IsEmptyPart()
	{
		return this.ChartImpl.SeriesList.Count == 0;
	}

	/// <summary>
	/// A legend at the left or right lists its entries down; at the top or bottom, across.
	/// </summary>
	internal bool IsVertical()
	{
		return this.position != LegendPosition.Top && this.position != LegendPosition.Bottom;
	}

	/// <summary>
	/// Where the legend is placed automatically (the side it keeps when moved by hand).
	/// </summary>
	internal LegendPosition GetPosition()
	{
		return this.position;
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

	/// <summary>
	/// Setting a position places the legend automatically there again.
	/// </summary>
	public LegendPosition Position
	{
		get { return this.Layout.Position() == ChartElementPosition.Custom ? LegendPosition.Custom : this.position; }
		set
		{
			switch (value)
			{
			case LegendPosition.Bottom:
			case LegendPosition.Corner:
			case LegendPosition.Top:
			case LegendPosition.Right:
			case LegendPosition.Left:
				this.position = value;
				this.Layout.SetPosition(ChartElementPosition.Automatic);
				this.ChartImpl.ᜀ(AxisSettings.PartChanged, ChartChangeFlags.ᜁ | ChartChangeFlags.ᜄ);
				break;
			case LegendPosition.Custom:
				this.Layout.SetPosition(ChartElementPosition.Custom);
				break;
			default:
				throw new ArgumentOutOfRangeException("Position");
			}
		}
	}
}

/// <summary>
/// The plot area: its frame and where it stands in the chart.
/// </summary>
internal class PlotAreaWrapper : ChartFrame, IPlotArea
{
	internal PlotAreaWrapper(AxisSettings chart) : base(chart, FillKind.Value1)
	{
	}

	/// <summary>
	/// The plot area with its axis labels.
	/// </summary>
	internal ChartElementLayout OuterShape()
	{
		return this.Layout;
	}

	/// <summary>
	/// The plot area inside its axes, which a manual layout may give instead.
	/// </summary>
	internal ChartElementLayout InnerShape()
	{
		return this.Layout.EnsureInnerLayout();
	}

	internal override bool IsShown()
	{
		return true;
	}

	internal override bool IsEmptyPart()
	{
		return false;
	}

	public double Height
	{
		get { return this.Layout.Height(); }
		set { this.Layout.SetHeight(value); }
	}

	public double Left
	{
		get { return this.Layout.Left(); }
		set { this.Layout.SetLeft(value); }
	}

	public ChartElementPosition Position
	{
		get { return this.Layout.Position(); }
		set { this.Layout.SetPosition(value); }
	}

	public double Top
	{
		get { return this.Layout.Top(); }
		set { this.Layout.SetTop(value); }
	}

	public double Width
	{
		get { return this.Layout.Width(); }
		set { this.Layout.SetWidth(value); }
	}
}

/// <summary>
/// The chart area: the frame of the whole chart and the font its texts default to.
/// </summary>
internal class ChartAreaWrapper : IChartArea
{
	private readonly ShapeFormat frame;
	private readonly ChartText text;

	internal ChartAreaWrapper(AxisSettings chart)
	{
		this.frame = new ShapeFormat(chart, FillKind.Value0);
		this.frame.Initialize();
		this.text = new ChartText(chart, ChartText.TextKind.ChartArea);
	}

	internal void CopyFrom(ChartAreaWrapper other)
	{
		this.frame.CopyFrom(other.frame);
		this.text.CopyFrom(other.text);
	}

	internal ShapeFormat Frame
	{
		get { return this.frame; }
	}

	internal ChartText TextPart
	{
		get { return this.text; }
	}

	/// <summary>
	/// The size in points the chart is laid out at by a renderer; zero when not set.
	/// </summary>
	internal double LayoutWidth;
	internal double LayoutHeight;

	internal void SetSize(double width, double height)
	{
		this.LayoutWidth = width;
		this.LayoutHeight = height;
	}

	public IFont Font
	{
		get { return this.text.Font; }
	}

	public IChartFormat Format
	{
		get { return this.frame.Formatting; }
	}
}

/// <summary>
/// The text of a chart title or label as a text frame: its characters are the part's text in the
/// part's font; margins, alignment and orientation are kept with the frame.
/// </summary>
internal class ChartTextFrame : SpreadsheetGear.Shapes.ITextFrame
{
	private readonly ChartText text;
	private readonly string shown;
	private double marginTop;
	private double marginLeft;
	private double marginBottom;
	private double marginRight;
	private HAlign horizontal = HAlign.Center;
	private VAlign vertical = VAlign.Center;
	private bool autoSize = true;
	private bool lockText = true;
	private SpreadsheetGear.Shapes.TextOrientation orientation = SpreadsheetGear.Shapes.TextOrientation.Horizontal;

	internal ChartTextFrame(ChartText text, string shown)
	{
		this.text = text;
		this.shown = shown;
	}

	internal string Text
	{
		get { return this.text.GetText() ?? this.shown ?? ""; }
		set { this.text.SetText(value); }
	}

	internal ChartText Part
	{
		get { return this.text; }
	}

	[Obsolete]
	public bool AutoMargins
	{
		get { return false; }
		set { }
	}

	public bool AutoMarginsDefined
	{
		get { return true; }
	}

	public bool AutoSize
	{
		get { return this.autoSize; }
		set { this.autoSize = value; }
	}

	public bool AutoSizeDefined
	{
		get { return true; }
	}

	public ICharacters Characters
	{
		get { return new ChartCharacters(this, 0, -1); }
	}

	public double MarginTop
	{
		get { return this.marginTop; }
		set { this.marginTop = value; }
	}

	public bool MarginTopDefined
	{
		get { return true; }
	}

	public double MarginLeft
	{
		get { return this.marginLeft; }
		set { this.marginLeft = value; }
	}

	public bool MarginLeftDefined
	{
		get { return true; }
	}

	public double MarginBottom
	{
		get { return this.marginBottom; }
		set { this.marginBottom = value; }
	}

	public bool MarginBottomDefined
	{
		get { return true; }
	}

	public double MarginRight
	{
		get { return this.marginRight; }
		set { this.marginRight = value; }
	}

	public bool MarginRightDefined
	{
		get { return true; }
	}

	public HAlign HorizontalAlignment
	{
		get { return this.horizontal; }
		set { this.horizontal = value; }
	}

	public bool HorizontalAlignmentDefined
	{
		get { return true; }
	}

	public bool LockText
	{
		get { return this.lockText; }
		set { this.lockText = value; }
	}

	public bool LockTextDefined
	{
		get { return true; }
	}

	public SpreadsheetGear.Shapes.TextOrientation Orientation
	{
		get { return this.orientation; }
		set { this.orientation = value; }
	}

	public bool OrientationDefined
	{
		get { return true; }
	}

	public VAlign VerticalAlignment
	{
		get { return this.vertical; }
		set { this.vertical = value; }
	}

	public bool VerticalAlignmentDefined
	{
		get { return true; }
	}

	public ICharacters GetCharacters(int start, int length)
	{
		if (start < 0 || length < 0)
		{
			throw new ArgumentOutOfRangeException(start < 0 ? "start" : "length");
		}
		return new ChartCharacters(this, start, length);
	}

	/// <summary>
	/// Characters of a chart text from start, length long (-1: to the end), all in the text's font.
	/// </summary>
	private class ChartCharacters : ICharacters
	{
		private readonly ChartTextFrame frame;
		private readonly int start;
		private readonly int length;

		internal ChartCharacters(ChartTextFrame frame, int start, int length)
		{
			this.frame = frame;
			this.start = start;
			this.length = length;
		}

		private void Span(string all, out int first, out int count)
		{
			first = Math.Min(this.start, all.Length);
			count = this.length < 0 ? all.Length - first : Math.Min(this.length, all.Length - first);
		}

		public int Count
		{
			get
			{
				int first;
				int count;
				this.Span(this.frame.Text, out first, out count);
				return count;
			}
		}

		public IFont Font
		{
			get { return this.frame.text.Font; }
		}

		public string Text
		{
			get
			{
				string all = this.frame.Text;
				int first;
				int count;
				this.Span(all, out first, out count);
				return all.Substring(first, count);
			}
			set
			{
				string all = this.frame.Text;
				int first;
				int count;
				this.Span(all, out first, out count);
				this.frame.Text = all.Substring(0, first) + (value ?? "") + all.Substring(first + count);
			}
		}

		public IWorkbookSet WorkbookSet
		{
			get { return this.frame.text.ChartImpl.Sheet.Workbook.WorkbookSet; }
		}

		public void Delete()
		{
			this.Text = "";
		}

		public void Insert(string value)
		{
			this.Text = value;
		}
	}
}

/// <summary>
/// The data table under a chart's plot area; the chart says whether it is shown.
/// </summary>
internal class ChartDataTable : IDataTable
{
	private readonly AxisSettings chart;

	internal ChartDataTable(AxisSettings chart)
	{
		this.chart = chart;
	}

	internal AxisSettings ChartImpl
	{
		get { return this.chart; }
	}
}
