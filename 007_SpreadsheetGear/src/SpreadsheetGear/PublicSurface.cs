// Public interfaces and enums that the component's files name but that the first commit does not
// hold. Each is written from its callers: only the members that are called, with the types the
// call sites use.
namespace SpreadsheetGear
{
	/// <summary>Marks the objects that can be printed: workbooks, sheets, charts and ranges.</summary>
	public interface IPrintable
	{
	}

	/// <summary>
	/// IStyle declares no members, so code that holds one can pass it on or test its runtime type
	/// but cannot read anything through it.
	/// </summary>
	public interface IStyle
	{
	}

	/// <summary>
	/// The members run from 0 to 7 with no gap. General is 0, so it is the value default(HAlign)
	/// gives and the value of an HAlign field that was never set.
	/// </summary>
	public enum HAlign
	{
		General = 0,
		Left = 1,
		Center = 2,
		Right = 3,
		Fill = 4,
		Justify = 5,
		CenterAcrossSelection = 6,
		Distributed = 7
	}

	/// <summary>
	/// Every property is read-only, so a hyperlink's address, tip and text cannot be changed
	/// through this interface. Delete is its one method.
	/// </summary>
	public interface IHyperlink
	{
		string Address { get; }
		string SubAddress { get; }
		string ScreenTip { get; }
		string TextToDisplay { get; }
		string EmailSubject { get; }
		IRange Range { get; }
		void Delete();
	}

	/// <summary>
	/// Workbook has no setter, so a caller cannot swap the window's workbook through this
	/// interface. Each of the three display flags can be read and set.
	/// </summary>
	public interface IWorkbookWindowInfo
	{
		IWorkbook Workbook { get; }
		bool DisplayHorizontalScrollBar { get; set; }
		bool DisplayVerticalScrollBar { get; set; }
		bool DisplayWorkbookTabs { get; set; }
	}

	/// <summary>
	/// Every member is a property with both get and set, and there is no method, so a page setup is
	/// read and changed only by assigning its properties one at a time.
	/// </summary>
	public interface IPageSetup
	{
		bool BlackAndWhite { get; set; }
		PageOrientation Orientation { get; set; }
		bool FitToPages { get; set; }
		int FitToPagesTall { get; set; }
		int FitToPagesWide { get; set; }
		int Zoom { get; set; }
		int FirstPageNumber { get; set; }
		string PrintArea { get; set; }
		string PrintTitleColumns { get; set; }
		string PrintTitleRows { get; set; }
		PrintLocation PrintComments { get; set; }
		Order Order { get; set; }
		bool CenterHorizontally { get; set; }
		bool CenterVertically { get; set; }
		bool PrintGridlines { get; set; }
		bool PrintHeadings { get; set; }
		double TopMargin { get; set; }
		double BottomMargin { get; set; }
		double LeftMargin { get; set; }
		double RightMargin { get; set; }
		double HeaderMargin { get; set; }
		double FooterMargin { get; set; }
		PaperSize PaperSize { get; set; }
		string LeftHeader { get; set; }
		string CenterHeader { get; set; }
		string RightHeader { get; set; }
		string LeftFooter { get; set; }
		string CenterFooter { get; set; }
		string RightFooter { get; set; }
	}

	/// <summary>
	/// Paper sizes. The component casts a printer's System.Drawing.Printing.PaperKind to this type,
	/// so each value is the paper kind's own number; Default (0) leaves the printer's choice.
	/// </summary>
	public enum PaperSize
	{
		/// <summary>
		/// Default takes 0, the number that PaperKind.Custom has, so casting a custom paper kind
		/// gives Default. For example, PaperKind.Letter (1) casts to Letter and PaperKind.A4 (9)
		/// casts to A4.
		/// </summary>
		Default = 0,
		/// <summary>
		/// A PaperKind with no member here still casts to a PaperSize that holds its number,
		/// because an enum cast keeps any value. ToString on such a value gives the bare number,
		/// since no name matches it.
		/// </summary>
		A3 = System.Drawing.Printing.PaperKind.A3,
		A4 = System.Drawing.Printing.PaperKind.A4,
		A4Small = System.Drawing.Printing.PaperKind.A4Small,
		A5 = System.Drawing.Printing.PaperKind.A5,
		B4 = System.Drawing.Printing.PaperKind.B4,
		B5 = System.Drawing.Printing.PaperKind.B5,
		Csheet = System.Drawing.Printing.PaperKind.CSheet,
		Dsheet = System.Drawing.Printing.PaperKind.DSheet,
		ElevenBySeventeen = System.Drawing.Printing.PaperKind.Standard11x17,
		Envelope10 = System.Drawing.Printing.PaperKind.Number10Envelope,
		Envelope11 = System.Drawing.Printing.PaperKind.Number11Envelope,
		Envelope12 = System.Drawing.Printing.PaperKind.Number12Envelope,
		Envelope14 = System.Drawing.Printing.PaperKind.Number14Envelope,
		Envelope9 = System.Drawing.Printing.PaperKind.Number9Envelope,
		EnvelopeB4 = System.Drawing.Printing.PaperKind.B4Envelope,
		EnvelopeB5 = System.Drawing.Printing.PaperKind.B5Envelope,
		EnvelopeB6 = System.Drawing.Printing.PaperKind.B6Envelope,
		EnvelopeC3 = System.Drawing.Printing.PaperKind.C3Envelope,
		EnvelopeC4 = System.Drawing.Printing.PaperKind.C4Envelope,
		EnvelopeC5 = System.Drawing.Printing.PaperKind.C5Envelope,
		EnvelopeC6 = System.Drawing.Printing.PaperKind.C6Envelope,
		EnvelopeC65 = System.Drawing.Printing.PaperKind.C65Envelope,
		EnvelopeDL = System.Drawing.Printing.PaperKind.DLEnvelope,
		EnvelopeItaly = System.Drawing.Printing.PaperKind.ItalyEnvelope,
		EnvelopeMonarch = System.Drawing.Printing.PaperKind.MonarchEnvelope,
		EnvelopePersonal = System.Drawing.Printing.PaperKind.PersonalEnvelope,
		Esheet = System.Drawing.Printing.PaperKind.ESheet,
		Executive = System.Drawing.Printing.PaperKind.Executive,
		FanfoldLegalGerman = System.Drawing.Printing.PaperKind.GermanLegalFanfold,
		FanfoldStdGerman = System.Drawing.Printing.PaperKind.GermanStandardFanfold,
		FanfoldUS = System.Drawing.Printing.PaperKind.USStandardFanfold,
		Folio = System.Drawing.Printing.PaperKind.Folio,
		Ledger = System.Drawing.Printing.PaperKind.Ledger,
		Legal = System.Drawing.Printing.PaperKind.Legal,
		Letter = System.Drawing.Printing.PaperKind.Letter,
		LetterSmall = System.Drawing.Printing.PaperKind.LetterSmall,
		Note = System.Drawing.Printing.PaperKind.Note,
		Quarto = System.Drawing.Printing.PaperKind.Quarto,
		Statement = System.Drawing.Printing.PaperKind.Statement,
		Tabloid = System.Drawing.Printing.PaperKind.Tabloid,
		TenByFourteen = System.Drawing.Printing.PaperKind.Standard10x14,
	}
}

namespace SpreadsheetGear.Charts
{
	/// <summary>
	/// The indexer takes an axis type and an axis group together, so an axis is picked by the pair.
	/// It has only a getter, so axes cannot be replaced through it.
	/// </summary>
	public interface IAxes
	{
		IAxis this[AxisType type, AxisGroup group] { get; }
	}

	/// <summary>
	/// IDataLabel declares no members, as do IDataLabels and IDataTable after it, so each serves
	/// only as a type to hold, pass and test against.
	/// </summary>
	public interface IDataLabel
	{
	}

	public interface IDataLabels
	{
	}

	public interface IDataTable
	{
	}

	/// <summary>
	/// Format and Font have no setter, so a legend's format and font are changed through the
	/// objects they return, not replaced. IncludeInLayout and Position can be set directly.
	/// </summary>
	public interface ILegend
	{
		IChartFormat Format { get; }
		IFont Font { get; }
		bool IncludeInLayout { get; set; }
		LegendPosition Position { get; set; }
	}

	/// <summary>
	/// Type and Index have no setter, so a trendline's kind and index are read-only here. Its name,
	/// Backward, Forward, intercept, display flags, order and period can each be set, and Delete is
	/// the one method.
	/// </summary>
	public interface ITrendline
	{
		TrendlineType Type { get; }
		int Index { get; }
		string Name { get; set; }
		bool NameIsAuto { get; set; }
		double Backward { get; set; }
		double Forward { get; set; }
		double Intercept { get; set; }
		bool InterceptIsAuto { get; set; }
		bool DisplayEquation { get; set; }
		bool DisplayRSquared { get; set; }
		int Order { get; set; }
		int Period { get; set; }
		IChartFormat Format { get; }
		void Delete();
	}
}

namespace SpreadsheetGear.Shapes
{
	/// <summary>
	/// Preset shape geometries. The shape tables index a reverse map by these values, which fills
	/// 0 to 137; NotPrimitive (138) marks a shape with no preset and Mixed a range of several kinds.
	/// </summary>
	public enum AutoShapeType
	{
		/// <summary>
		/// Mixed is negative, so it can never serve as an array index. Code that indexes a table by
		/// these values has to keep it out, or the lookup throws IndexOutOfRangeException.
		/// </summary>
		Mixed = -2,
		/// <summary>
		/// The members from ActionButtonBackorPrevious through Wave are numbered one apart, from 0
		/// up to 136.
		/// </summary>
		ActionButtonBackorPrevious = 0,
		ActionButtonBeginning = 1,
		ActionButtonCustom = 2,
		ActionButtonDocument = 3,
		ActionButtonEnd = 4,
		ActionButtonForwardorNext = 5,
		ActionButtonHelp = 6,
		ActionButtonHome = 7,
		ActionButtonInformation = 8,
		ActionButtonMovie = 9,
		ActionButtonReturn = 10,
		ActionButtonSound = 11,
		Arc = 12,
		Balloon = 13,
		BentArrow = 14,
		BentUpArrow = 15,
		Bevel = 16,
		BlockArc = 17,
		Can = 18,
		Chevron = 19,
		CircularArrow = 20,
		CloudCallout = 21,
		Cross = 22,
		Cube = 23,
		CurvedDownArrow = 24,
		CurvedDownRibbon = 25,
		CurvedLeftArrow = 26,
		CurvedRightArrow = 27,
		CurvedUpArrow = 28,
		CurvedUpRibbon = 29,
		Diamond = 30,
		Donut = 31,
		DoubleBrace = 32,
		DoubleBracket = 33,
		DoubleWave = 34,
		DownArrow = 35,
		DownArrowCallout = 36,
		DownRibbon = 37,
		Explosion1 = 38,
		Explosion2 = 39,
		FlowchartAlternateProcess = 40,
		FlowchartCard = 41,
		FlowchartCollate = 42,
		FlowchartConnector = 43,
		FlowchartData = 44,
		FlowchartDecision = 45,
		FlowchartDelay = 46,
		FlowchartDirectAccessStorage = 47,
		FlowchartDisplay = 48,
		FlowchartDocument = 49,
		FlowchartExtract = 50,
		FlowchartInternalStorage = 51,
		FlowchartMagneticDisk = 52,
		FlowchartManualInput = 53,
		FlowchartManualOperation = 54,
		FlowchartMerge = 55,
		FlowchartMultidocument = 56,
		FlowchartOffpageConnector = 57,
		FlowchartOr = 58,
		FlowchartPredefinedProcess = 59,
		FlowchartPreparation = 60,
		FlowchartProcess = 61,
		FlowchartPunchedTape = 62,
		FlowchartSequentialAccessStorage = 63,
		FlowchartSort = 64,
		FlowchartStoredData = 65,
		FlowchartSummingJunction = 66,
		FlowchartTerminator = 67,
		FoldedCorner = 68,
		Heart = 69,
		Hexagon = 70,
		HorizontalScroll = 71,
		IsoscelesTriangle = 72,
		LeftArrow = 73,
		LeftArrowCallout = 74,
		LeftBrace = 75,
		LeftBracket = 76,
		LeftRightArrow = 77,
		LeftRightArrowCallout = 78,
		LeftRightUpArrow = 79,
		LeftUpArrow = 80,
		LightningBolt = 81,
		LineCallout1 = 82,
		LineCallout1AccentBar = 83,
		LineCallout1BorderandAccentBar = 84,
		LineCallout1NoBorder = 85,
		LineCallout2 = 86,
		LineCallout2AccentBar = 87,
		LineCallout2BorderandAccentBar = 88,
		LineCallout2NoBorder = 89,
		LineCallout3 = 90,
		LineCallout3AccentBar = 91,
		LineCallout3BorderandAccentBar = 92,
		LineCallout3NoBorder = 93,
		LineCallout4 = 94,
		LineCallout4AccentBar = 95,
		LineCallout4BorderandAccentBar = 96,
		LineCallout4NoBorder = 97,
		Moon = 98,
		NoSymbol = 99,
		NotchedRightArrow = 100,
		Octagon = 101,
		Oval = 102,
		OvalCallout = 103,
		Parallelogram = 104,
		Pentagon = 105,
		Plaque = 106,
		QuadArrow = 107,
		QuadArrowCallout = 108,
		Rectangle = 109,
		RectangularCallout = 110,
		RegularPentagon = 111,
		RightArrow = 112,
		RightArrowCallout = 113,
		RightBrace = 114,
		RightBracket = 115,
		RightTriangle = 116,
		RoundedRectangle = 117,
		RoundedRectangularCallout = 118,
		SmileyFace = 119,
		Star16Point = 120,
		Star24Point = 121,
		Star32Point = 122,
		Star4Point = 123,
		Star5Point = 124,
		Star8Point = 125,
		StripedRightArrow = 126,
		Sun = 127,
		Trapezoid = 128,
		UTurnArrow = 129,
		UpArrow = 130,
		UpArrowCallout = 131,
		UpDownArrow = 132,
		UpDownArrowCallout = 133,
		UpRibbon = 134,
		VerticalScroll = 135,
		Wave = 136,
		NotPrimitive = 138
	}

	/// <summary>
	/// No member has an explicit value, so C# numbers them in the order written, from Solid at 0 to
	/// SquareDot at 11, and Solid is the default. Adding a member anywhere but the end renumbers
	/// every member after it.
	/// </summary>
	public enum LineDashStyle
	{
		Solid,
		SysDot,
		SysDash,
		SysDashDot,
		Dash,
		DashDot,
		DashDotDot,
		LongDash,
		LongDashDot,
		LongDashDotDot,
		RoundDot,
		SquareDot
	}
}

namespace SpreadsheetGear.Themes
{
	/// <summary>
	/// The colours of a theme's colour scheme. The light and dark names are the background and
	/// text names of the same slots; the accents are consecutive, so Accent1 + n is accent n+1.
	/// </summary>
	public enum ColorSchemeIndex
	{
		/// <summary>
		/// None (-1) lies below every slot, so it is never mistaken for a scheme colour and cannot
		/// index a table of the slots.
		/// </summary>
		None = -1,
		/// <summary>
		/// Paired names share one number, so Background1 == Light1 is true. Enum.ToString on 0 may
		/// give either name, because .NET does not say which of two equal members it returns.
		/// </summary>
		Background1 = 0,
		Light1 = 0,
		Text1 = 1,
		Dark1 = 1,
		Background2 = 2,
		Light2 = 2,
		Text2 = 3,
		Dark2 = 3,
		/// <summary>
		/// Accent1 + 2 is 6, which is Accent3, and Accent1 + 5 is Accent6 at 9. One more step
		/// leaves the accents and reaches Hyperlink at 10.
		/// </summary>
		Accent1 = 4,
		Accent2 = 5,
		Accent3 = 6,
		Accent4 = 7,
		Accent5 = 8,
		Accent6 = 9,
		Hyperlink = 10,
		FollowedHyperlink = 11
	}

	/// <summary>
	/// IEffectScheme declares no members, so it serves only as a type by which an effect scheme is
	/// held and passed.
	/// </summary>
	public interface IEffectScheme
	{
	}
}
