using System;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Charts;
using SpreadsheetGear.Shapes;

/// <summary>
/// The line and fill of one chart part: a series, a marker, a frame, gridlines, bars or lines. The
/// fill is kept in an OfficeArt property table, the form the shape fill model edits; the line as the
/// colour, dash, weight and visibility a chart line has. While an aspect is automatic, its look comes
/// from the observer, the part being formatted, which knows the series colour and the default
/// weights; an explicit value turns the aspect's automatic state off.
/// </summary>
internal partial class CellFormat2 : IChartFormat, IShapeCollection, IScopeApplier
{
	/// <summary>
	/// The formatted part. Options: Flag0 is the fill, Flag1 the line.
	/// </summary>
	internal interface IObserver
	{
		/// <summary>The chart the part belongs to.</summary>
		AxisSettings ᜀ();

		/// <summary>The aspects the part has.</summary>
		Options ᜁ();

		/// <summary>The given aspects changed.</summary>
		void ᜀ(Options options);

		/// <summary>The automatic fill as a colour and whether it is shown.</summary>
		void ᜀ(out SpreadsheetGear.Color color, out Switch visible);

		/// <summary>The automatic line as a colour, pattern (Value5 is none) and weight.</summary>
		void ᜀ(out SpreadsheetGear.Color color, out DirectionKind pattern, out OffsetKind weight);

		/// <summary>The automatic fill as a theme colour and whether it is shown.</summary>
		void ᜀ(out ThemeColor2 color, out Switch visible);

		/// <summary>The automatic line as a theme colour, pattern (Value5 is none) and width in points.</summary>
		void ᜀ(out ThemeColor2 color, out DirectionKind pattern, out float width);

		/// <summary>The format changed.</summary>
		void ᜀ(ScopeKind scope);
	}

	private readonly IObserver observer;
	private readonly GradientStopHelpers.Item fill;
	private bool automaticFill;
	private bool automaticLine;
	private ThemeColor2 lineColor;
	private ThemeColor2 lineBackColor;
	private bool lineVisible;
	private double lineWeight;
	private LineDashStyle lineDash;
	private double lineTransparency;

	internal CellFormat2(IObserver observer)
	{
		this.observer = observer;
		this.fill = new GradientStopHelpers.Item(this);
		this.loy();
	}

	public IFillFormat Fill
	{
		get { return new FillFormat(this, false); }
	}

	public ILineFormat Line
	{
		get { return new CellFormat2.LineView(new CellFormat2[] { this }); }
	}

	internal AxisSettings Chart
	{
		get { return this.observer.ᜀ(); }
	}

	private EvaluationContext Book
	{
		get
		{
			AxisSettings chart = this.Chart;
			return chart != null ? chart.GetChangeEvent() : null;
		}
	}

	private SpreadsheetGear.Themes.IColorScheme Scheme
	{
		get
		{
			EvaluationContext book = this.Book;
			return book != null ? book.ColorContext() : null;
		}
	}

	#region fill

	/// <summary>
	/// The fill is automatic: its table is refilled from the observer whenever it is read.
	/// </summary>
	internal bool IsAutomatic()
	{
		return this.automaticFill;
	}

	internal void SetAutomaticFill(bool value)
	{
		if (this.automaticFill != value)
		{
			this.automaticFill = value;
			if (value)
			{
				this.fill.Clear();
			}
			this.Changed(Options.Flag0);
		}
	}

	/// <summary>
	/// The table as the fill shows now: an automatic fill is written into it from the observer
	/// first, an edited one brought up to date with the fill model's edits.
	/// </summary>
	private GradientStopHelpers.Item ResolvedFill()
	{
		if (!this.automaticFill)
		{
			this.fill.Prepare(false);
		}
		else
		{
			ThemeColor2 color;
			Switch visible;
			this.observer.ᜀ(out color, out visible);
			this.fill.Clear();
			this.fill.SetValue(GradientStopHelpers.PropertyId.FillColor, GradientStopHelpers.FromColor(color.ToColor(this.Scheme)));
			this.fill.SetBit(GradientStopHelpers.PropertyId.FillStyleBooleans, (uint)GradientStopHelpers.BiffFlag.Filled, visible == Switch.On);
		}
		return this.fill;
	}

	internal bool IsFillVisible()
	{
		return this.ResolvedFill().GetFlag(GradientStopHelpers.BiffFlag.Filled);
	}

	/// <summary>The fill colour as it shows.</summary>
	internal SpreadsheetGear.Color ᜋ()
	{
		GradientStopHelpers.Item table = this.ResolvedFill();
		return table.GetColor(this.Book, GradientStopHelpers.PropertyId.FillColor);
	}

	/// <summary>Gives the fill an explicit colour, shown.</summary>
	internal void ᜀ(SpreadsheetGear.Color color)
	{
		this.ᜀ(color, Switch.On);
	}

	/// <summary>Gives the fill an explicit colour and visibility.</summary>
	internal void ᜀ(SpreadsheetGear.Color color, Switch visible)
	{
		this.automaticFill = false;
		this.fill.Clear();
		this.fill.SetValue(GradientStopHelpers.PropertyId.FillColor, GradientStopHelpers.FromColor(color));
		this.fill.SetBit(GradientStopHelpers.PropertyId.FillStyleBooleans, (uint)GradientStopHelpers.BiffFlag.Filled, visible == Switch.On);
		this.Changed(Options.Flag0);
	}

	/// <summary>Turns the fill off (an explicit no fill).</summary>
	internal void lpc()
	{
		this.ᜀ(this.ᜋ(), Switch.Off);
	}

	/// <summary>
	/// The fill for a record that stores colours: the colour (left as is when automatic), its
	/// palette index (left as is when automatic) and whether there is no fill.
	/// </summary>
	internal void ᜀ(ref SpreadsheetGear.Color color, ref int index, out bool noFill)
	{
		noFill = !this.IsFillVisible();
		if (!this.automaticFill)
		{
			color = this.ᜋ();
			EvaluationContext book = this.Book;
			if (book != null)
			{
				index = PaletteIndex(book, color, index);
			}
		}
	}

	#endregion

	/// <summary>
	/// The colour's index as the chart records give it (icv: the palette's colours from 8), or
	/// index when the palette lacks the colour.
	/// </summary>
	private static int PaletteIndex(EvaluationContext book, SpreadsheetGear.Color color, int index)
	{
		SpreadsheetGear.IColors colors = ((SpreadsheetGear.IWorkbook)book).Colors;
		for (int i = 0; i < colors.Count; i++)
		{
			if (colors[i].ToArgb() == color.ToArgb())
			{
				return i + 8;
			}
		}
		return index;
	}

	#region line

	internal bool IsAutomaticLine()
	{
		return this.automaticLine;
	}

	internal void SetAutomaticLine(bool value)
	{
		if (this.automaticLine != value)
		{
			this.automaticLine = value;
			this.Changed(Options.Flag1);
		}
	}

	/// <summary>
	/// The width an automatic line has, in points.
	/// </summary>
	internal double DefaultLineWeight()
	{
		ThemeColor2 color;
		DirectionKind pattern;
		float width;
		this.observer.ᜀ(out color, out pattern, out width);
		return width;
	}

	/// <summary>
	/// Copies the automatic line into the explicit fields, so a change to one of its properties
	/// keeps the others as they showed.
	/// </summary>
	private void FreezeLine()
	{
		if (this.automaticLine)
		{
			ThemeColor2 color;
			DirectionKind pattern;
			float width;
			this.observer.ᜀ(out color, out pattern, out width);
			this.lineColor = color;
			this.lineVisible = pattern != DirectionKind.Value5;
			this.lineWeight = width;
			this.lineDash = ToDash(pattern);
			this.automaticLine = false;
		}
	}

	internal ThemeColor2 LineThemeColor()
	{
		if (this.automaticLine)
		{
			ThemeColor2 color;
			DirectionKind pattern;
			float width;
			this.observer.ᜀ(out color, out pattern, out width);
			return color;
		}
		return this.lineColor;
	}

	internal bool IsLineVisible()
	{
		if (this.automaticLine)
		{
			ThemeColor2 color;
			DirectionKind pattern;
			float width;
			this.observer.ᜀ(out color, out pattern, out width);
			return pattern != DirectionKind.Value5;
		}
		return this.lineVisible;
	}

	internal LineDashStyle LineDash()
	{
		if (this.automaticLine)
		{
			ThemeColor2 color;
			DirectionKind pattern;
			float width;
			this.observer.ᜀ(out color, out pattern, out width);
			return ToDash(pattern);
		}
		return this.lineDash;
	}

	/// <summary>The line weight as it shows, in points.</summary>
	internal double lox()
	{
		return this.automaticLine ? this.DefaultLineWeight() : this.lineWeight;
	}

	/// <summary>The line colour as it shows.</summary>
	internal SpreadsheetGear.Color ᜌ()
	{
		return this.LineThemeColor().ToColor(this.Scheme);
	}

	/// <summary>Gives the line an explicit colour and shows it.</summary>
	internal void ᜁ(SpreadsheetGear.Color color)
	{
		this.FreezeLine();
		this.lineColor = new ThemeColor2(color);
		this.lineVisible = true;
		this.Changed(Options.Flag1);
	}

	/// <summary>Gives the line an explicit weight in points.</summary>
	internal void ᜀ(double weight)
	{
		this.FreezeLine();
		this.lineWeight = weight;
		this.Changed(Options.Flag1);
	}

	/// <summary>Turns the line off (an explicit no line).</summary>
	internal void lpe()
	{
		this.FreezeLine();
		this.lineVisible = false;
		this.Changed(Options.Flag1);
	}

	/// <summary>
	/// Gives the line an explicit colour, pattern (Value5 is no line) and weight as a line record
	/// stores them.
	/// </summary>
	internal void ᜀ(SpreadsheetGear.Color color, DirectionKind pattern, OffsetKind weight)
	{
		this.automaticLine = false;
		this.lineColor = new ThemeColor2(color);
		this.lineVisible = pattern != DirectionKind.Value5;
		this.lineDash = ToDash(pattern);
		this.lineWeight = ToPoints(weight);
		this.Changed(Options.Flag1);
	}

	/// <summary>
	/// The line for a record that stores colours: colour, palette index, pattern and weight, each
	/// left as passed while the line is automatic.
	/// </summary>
	internal void ᜀ(ref SpreadsheetGear.Color color, ref int index, ref DirectionKind pattern, ref OffsetKind weight)
	{
		if (!this.automaticLine)
		{
			color = this.ᜌ();
			EvaluationContext book = this.Book;
			if (book != null)
			{
				index = PaletteIndex(book, color, index);
			}
			pattern = this.lineVisible ? ToPattern(this.lineDash) : DirectionKind.Value5;
			weight = ToWeight(this.lineWeight);
		}
	}

	/// <summary>
	/// Record line patterns: solid, dash, dot, dash-dot, dash-dot-dot, none (Value5) and three greys
	/// drawn solid.
	/// </summary>
	internal static LineDashStyle ToDash(DirectionKind pattern)
	{
		switch (pattern)
		{
		case DirectionKind.Value1:
			return LineDashStyle.Dash;
		case DirectionKind.Value2:
			return LineDashStyle.RoundDot;
		case DirectionKind.Value3:
			return LineDashStyle.DashDot;
		case DirectionKind.Value4:
			return LineDashStyle.DashDotDot;
		default:
			return LineDashStyle.Solid;
		}
	}

	internal static DirectionKind ToPattern(LineDashStyle dash)
	{
		switch (dash)
		{
		case LineDashStyle.Dash:
		case LineDashStyle.SysDash:
		case LineDashStyle.LongDash:
			return DirectionKind.Value1;
		case LineDashStyle.SysDot:
		case LineDashStyle.RoundDot:
		case LineDashStyle.SquareDot:
			return DirectionKind.Value2;
		case LineDashStyle.DashDot:
		case LineDashStyle.SysDashDot:
		case LineDashStyle.LongDashDot:
			return DirectionKind.Value3;
		case LineDashStyle.DashDotDot:
		case LineDashStyle.LongDashDotDot:
			return DirectionKind.Value4;
		default:
			return DirectionKind.Value0;
		}
	}

	/// <summary>
	/// Record line weights: hairline (a quarter point), narrow (0.75), medium (1.5) and wide (2.25).
	/// </summary>
	internal static double ToPoints(OffsetKind weight)
	{
		switch (weight)
		{
		case OffsetKind.Value0:
			return 0.75;
		case OffsetKind.Value1:
			return 1.5;
		case OffsetKind.Value2:
			return 2.25;
		default:
			return 0.25;
		}
	}

	internal static OffsetKind ToWeight(double points)
	{
		if (points < 0.5)
		{
			return OffsetKind.Unspecified;
		}
		if (points < 1.125)
		{
			return OffsetKind.Value0;
		}
		if (points < 1.875)
		{
			return OffsetKind.Value1;
		}
		return OffsetKind.Value2;
	}

	#endregion

	#region the whole format

	/// <summary>
	/// Back to the initial state: fill and line automatic, the explicit line at its defaults.
	/// </summary>
	internal void loy()
	{
		this.fill.Clear();
		this.automaticFill = true;
		this.automaticLine = true;
		this.lineColor = new ThemeColor2(ThemeColor2.SystemColorId2.WindowText);
		this.lineBackColor = new ThemeColor2(ThemeColor2.SystemColorId2.Window);
		this.lineVisible = true;
		this.lineWeight = 0.75;
		this.lineDash = LineDashStyle.Solid;
		this.lineTransparency = 0.0;
	}

	/// <summary>
	/// Makes automatic the aspects the part has.
	/// </summary>
	internal void lpb()
	{
		this.ᜀ(this.observer.ᜁ());
	}

	/// <summary>
	/// Makes the given aspects automatic: Flag0 the fill, Flag1 the line.
	/// </summary>
	internal void ᜀ(Options aspects)
	{
		if ((aspects & Options.Flag0) != Options.None)
		{
			this.automaticFill = true;
			this.fill.Clear();
		}
		if ((aspects & Options.Flag1) != Options.None)
		{
			this.automaticLine = true;
		}
		this.Changed(aspects);
	}

	/// <summary>
	/// Whether the format has explicit values, so that a writer must write it; force says yes always.
	/// </summary>
	internal bool ᜄ(bool force)
	{
		return force || !this.automaticFill || !this.automaticLine;
	}

	/// <summary>
	/// Brings the table up to date before the format is written or copied.
	/// </summary>
	internal void ᜟ()
	{
		this.fill.Prepare(false);
	}

	internal void ᜀ(CellFormat2 other)
	{
		other.ᜟ();
		this.fill.CopyFrom(other.fill);
		this.automaticFill = other.automaticFill;
		this.automaticLine = other.automaticLine;
		this.lineColor = other.lineColor;
		this.lineBackColor = other.lineBackColor;
		this.lineVisible = other.lineVisible;
		this.lineWeight = other.lineWeight;
		this.lineDash = other.lineDash;
		this.lineTransparency = other.lineTransparency;
	}

	/// <summary>
	/// Takes another format's look and tells the part it changed.
	/// </summary>
	internal void CopyLook(CellFormat2 other)
	{
		this.ᜀ(other);
		this.Changed(Options.Flag0 | Options.Flag1);
	}

	/// <summary>
	/// The single format a chart format stands for (the first of a wrapper's).
	/// </summary>
	internal static CellFormat2 Of(IChartFormat format)
	{
		CellFormat2.ChartFormatWrapper wrapper = format as CellFormat2.ChartFormatWrapper;
		return wrapper != null ? wrapper.First : format as CellFormat2;
	}

	/// <summary>
	/// The same look: the same automatic states, and the same explicit values where not automatic.
	/// </summary>
	internal bool ᜁ(CellFormat2 other)
	{
		if (this.automaticFill != other.automaticFill || this.automaticLine != other.automaticLine)
		{
			return false;
		}
		if (!this.automaticLine)
		{
			if (this.lineVisible != other.lineVisible || this.lineWeight != other.lineWeight || this.lineDash != other.lineDash
				|| this.lineTransparency != other.lineTransparency || !this.lineColor.Equals(other.lineColor))
			{
				return false;
			}
		}
		if (!this.automaticFill)
		{
			this.ᜟ();
			other.ᜟ();
			if (this.fill.Count != other.fill.Count)
			{
				return false;
			}
			for (int i = 0; i < this.fill.Count; i++)
			{
				GradientStopHelpers mine = this.fill.GetAt(i);
				GradientStopHelpers theirs = other.fill.GetAt(i);
				if (mine.Id() != theirs.Id() || mine.RawValue() != theirs.RawValue())
				{
					return false;
				}
			}
		}
		return true;
	}

	private void Changed(Options aspects)
	{
		this.observer.ᜀ(aspects);
		this.observer.ᜀ(ScopeKind.Changed);
	}

	#endregion

	#region the fill model's view of the table

	GradientStopHelpers.Item IShapeCollection.Item(int index)
	{
		return this.ResolvedFill();
	}

	int IShapeCollection.Count
	{
		get { return 1; }
	}

	void IShapeCollection.Reset()
	{
		this.ResolvedFill();
	}

	EvaluationContext IShapeCollection.GetOwner()
	{
		return this.Book;
	}

	/// <summary>
	/// The fill model changed the table: the fill is explicit from now on.
	/// </summary>
	void IScopeApplier.Apply(ScopeKind scope)
	{
		this.automaticFill = false;
		this.Changed(Options.Flag0);
	}

	void IScopeApplier.Commit()
	{
		this.ᜟ();
	}

	ShapeStyle IScopeApplier.Style
	{
		get { return null; }
	}

	EvaluationContext IScopeApplier.Workbook
	{
		get { return this.Book; }
	}

	#endregion

	/// <summary>
	/// One format over several parts, as a series and its points: reads give the first part's
	/// value, and a value counts as defined only when every part has it; writes go to every part.
	/// </summary>
	internal class ChartFormatWrapper : IChartFormat, IShapeCollection
	{
		private readonly CellFormat2[] formats;

		internal ChartFormatWrapper(CellFormat2[] formats)
		{
			this.formats = formats;
		}

		/// <summary>
		/// The format the wrapped formats show first.
		/// </summary>
		internal CellFormat2 First
		{
			get { return this.formats[0]; }
		}

		/// <summary>
		/// Gives every wrapped format the look of another.
		/// </summary>
		internal void CopyFrom(CellFormat2 source)
		{
			for (int i = 0; i < this.formats.Length; i++)
			{
				this.formats[i].CopyLook(source);
			}
		}

		public IFillFormat Fill
		{
			get { return new FillFormat(this, false); }
		}

		public ILineFormat Line
		{
			get { return new CellFormat2.LineView(this.formats); }
		}

		internal bool IsAutomatic()
		{
			return this.formats[0].IsAutomatic();
		}

		internal bool IsAutomaticLine()
		{
			return this.formats[0].IsAutomaticLine();
		}

		internal double DefaultLineWeight()
		{
			return this.formats[0].DefaultLineWeight();
		}

		internal bool IsFillDefined()
		{
			for (int i = 1; i < this.formats.Length; i++)
			{
				if (this.formats[i].IsAutomatic() != this.formats[0].IsAutomatic() || !this.formats[i].ᜁ(this.formats[0]))
				{
					return false;
				}
			}
			return true;
		}

		internal bool IsLineVisibleDefined()
		{
			bool visible = this.formats[0].IsLineVisible();
			for (int i = 1; i < this.formats.Length; i++)
			{
				if (this.formats[i].IsLineVisible() != visible)
				{
					return false;
				}
			}
			return true;
		}

		internal void SetAutomaticFill(bool value)
		{
			for (int i = 0; i < this.formats.Length; i++)
			{
				this.formats[i].SetAutomaticFill(value);
			}
		}

		internal void SetAutomaticLine(bool value)
		{
			for (int i = 0; i < this.formats.Length; i++)
			{
				this.formats[i].SetAutomaticLine(value);
			}
		}

		GradientStopHelpers.Item IShapeCollection.Item(int index)
		{
			return ((IShapeCollection)this.formats[index]).Item(0);
		}

		int IShapeCollection.Count
		{
			get { return this.formats.Length; }
		}

		EvaluationContext IShapeCollection.GetOwner()
		{
			return ((IShapeCollection)this.formats[0]).GetOwner();
		}

		void IShapeCollection.Reset()
		{
			for (int i = 0; i < this.formats.Length; i++)
			{
				((IShapeCollection)this.formats[i]).Reset();
			}
		}
	}

	/// <summary>
	/// The line of one or more formats. Setting a property makes the line explicit, keeping the
	/// other properties as they showed.
	/// </summary>
	internal class LineView : ILineFormat
	{
		private readonly CellFormat2[] formats;

		internal LineView(CellFormat2[] formats)
		{
			this.formats = formats;
		}

		private CellFormat2 First
		{
			get { return this.formats[0]; }
		}

		private delegate void LineChange(CellFormat2 format);

		private void Change(LineChange change)
		{
			for (int i = 0; i < this.formats.Length; i++)
			{
				CellFormat2 format = this.formats[i];
				format.FreezeLine();
				change(format);
				format.Changed(Options.Flag1);
			}
		}

		public IColorFormat ForeColor
		{
			get { return new ShapeColorFormat(this.First.Book, new LineColor(this, false)); }
		}

		public IColorFormat BackColor
		{
			get { return new ShapeColorFormat(this.First.Book, new LineColor(this, true)); }
		}

		public LineDashStyle DashStyle
		{
			get { return this.First.LineDash(); }
			set { this.Change(delegate(CellFormat2 format) { format.lineDash = value; }); }
		}

		public double Transparency
		{
			get { return this.First.automaticLine ? 0.0 : this.First.lineTransparency; }
			set
			{
				if (value < 0.0 || value > 1.0)
				{
					throw new ArgumentOutOfRangeException("Transparency");
				}
				this.Change(delegate(CellFormat2 format) { format.lineTransparency = value; });
			}
		}

		public bool TransparencyDefined
		{
			get
			{
				double first = this.Transparency;
				for (int i = 1; i < this.formats.Length; i++)
				{
					if ((this.formats[i].automaticLine ? 0.0 : this.formats[i].lineTransparency) != first)
					{
						return false;
					}
				}
				return true;
			}
		}

		public bool Visible
		{
			get { return this.First.IsLineVisible(); }
			set { this.Change(delegate(CellFormat2 format) { format.lineVisible = value; }); }
		}

		public bool VisibleDefined
		{
			get
			{
				for (int i = 1; i < this.formats.Length; i++)
				{
					if (this.formats[i].IsLineVisible() != this.First.IsLineVisible())
					{
						return false;
					}
				}
				return true;
			}
		}

		public double Weight
		{
			get { return this.First.lox(); }
			set
			{
				if (value < 0.0)
				{
					throw new ArgumentOutOfRangeException("Weight");
				}
				this.Change(delegate(CellFormat2 format) { format.lineWeight = value; });
			}
		}

		public bool WeightDefined
		{
			get
			{
				for (int i = 1; i < this.formats.Length; i++)
				{
					if (this.formats[i].lox() != this.First.lox())
					{
						return false;
					}
				}
				return true;
			}
		}

		/// <summary>
		/// The line's colour (or back colour) as the colour format edits it.
		/// </summary>
		private sealed class LineColor : IShapeFillColor
		{
			private readonly LineView owner;
			private readonly bool back;

			internal LineColor(LineView owner, bool back)
			{
				this.owner = owner;
				this.back = back;
			}

			public ThemeColor2 BackColor
			{
				get
				{
					CellFormat2 first = this.owner.First;
					return this.back ? first.lineBackColor : first.LineThemeColor();
				}
				set
				{
					bool back = this.back;
					this.owner.Change(delegate(CellFormat2 format)
					{
						if (back)
						{
							format.lineBackColor = value;
						}
						else
						{
							format.lineColor = value;
							format.lineVisible = true;
						}
					});
				}
			}

			public bool IsVisible
			{
				get { return this.owner.VisibleDefined; }
			}
		}
	}
}
