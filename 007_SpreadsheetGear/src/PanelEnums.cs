/// <summary>
/// What changed on a chart, as a workbook event reports it to the windows and explorers.
/// </summary>
internal enum ChartFormatSpec
{
	Value0, Value1, Value2, Value3, Value4, Value5, Value6, Value7, Value8,
	Value9, Value10, Value11, Value12, Value13, Value14, Value15, Value16, Value17,
	ᜉ = Value9, ᜊ = Value10
}

/// <summary>
/// What changed on a worksheet window, as a workbook event reports it.
/// </summary>
internal enum CheckState2
{
	Value0, Value1, Value2, Value3, Value4, Value5, Value6, Value7, Value8, Value9
}

/// <summary>
/// The parts of the shape explorer that are out of date until the next refresh.
/// </summary>
[System.Flags]
internal enum ShapeLayoutFlags
{
	None = 0,
	CurrentPanel = 1,
	FormatNodes = 2,
	All = CurrentPanel | FormatNodes
}

/// <summary>
/// The parts of the sort explorer that are out of date until the next refresh; ᜃ (Reload) loads the
/// selected range's sort definition again.
/// </summary>
[System.Flags]
internal enum LayoutFlags
{
	None = 0,
	CurrentPanel = 1,
	KeyNodes = 2,
	Reload = 4,
	ᜃ = Reload,
	All = CurrentPanel | KeyNodes | Reload
}

/// <summary>
/// What a hyperlink points at, as the hyperlink panel offers it.
/// </summary>
internal enum HyperlinkKind
{
	None,
	WebAddress,
	ExistingFile,
	EmailAddress,
	PlaceInWorkbook
}

/// <summary>
/// The edges of a range a border command or border panel acts on.
/// </summary>
[System.Flags]
internal enum BorderEdges
{
	Left = 1,
	Top = 2,
	Right = 4,
	Bottom = 8,
	InsideVertical = 16,
	InsideHorizontal = 32,
	Outside = Left | Top | Right | Bottom,
	Inside = InsideVertical | InsideHorizontal,
	All = Outside | Inside
}

/// <summary>
/// The parts of a fill or gradient stop that an edit in the fill panel changed.
/// </summary>
[System.Flags]
internal enum FillUpdateFlags
{
	None = 0,
	Color = 1,
	Transparency = 2,
	Style = 4,
	Variant = 8,
	Angle = 16,
	Position = 32
}

/// <summary>
/// Which reference boxes the series data panel shows for the chart type of its series.
/// </summary>
internal enum AxisMode
{
	None,
	Category,
	Values,
	Bubble
}

/// <summary>
/// The part of a chart a format panel edits: with an axis, series or trendline it is that item's
/// part.
/// </summary>
internal enum ChartElementId
{
	ChartArea,
	PlotArea,
	Legend,
	ChartTitle,
	Axis,
	AxisTitle,
	MajorGridlines,
	MinorGridlines,
	Series,
	Trendline,
	ErrorBarsX,
	ErrorBarsY,
	DropLines,
	HighLowLines,
	UpBars,
	DownBars,
	RadarAxisLabels
}

/// <summary>
/// What kind of axis a chart axis is; a category axis is a date (Time) axis or decides by its data
/// (Automatic).
/// </summary>
internal enum AxisKind
{
	Automatic,
	Category,
	Time,
	Value,
	Series
}

/// <summary>
/// The line and bar parts a series' chart group can show.
/// </summary>
[System.Flags]
internal enum SeriesDisplayFlags
{
	None = 0,
	DropLines = 1,
	HighLowLines = 2,
	UpDownBars = 4,
	RadarAxisLabels = 8
}

/// <summary>
/// The parts a series can have of its own.
/// </summary>
[System.Flags]
internal enum SeriesAuxFlags
{
	None = 0,
	Trendlines = 1,
	ErrorBars = 2
}

/// <summary>
/// The tab colour of a sheet as the file keeps it: a palette entry, an RGB value or a theme colour
/// with a tint.
/// </summary>
internal interface ISheetLayout
{
	ColorValue SelectedTab();

	void SelectedTab(ColorValue value);
}
