// Enumerations of the drawing package (shapes, charts, renderers, printing), declared from the
// members their callers use. Obfuscated members (ᜀ, ᜁ, ...) take their declaration order as value,
// OptionN/LayerN/PassN-style names carry N; other names take the next free value.


/// <summary>
/// Preset fill patterns, numbered as the DrawingML preset pattern list (pct5 = 0 ... zigZag = 53); the cast codes 25-28 and 52 of ColorIndexes.ToFillPattern are ltDnDiag, ltUpDiag, dkDnDiag, dkUpDiag and trellis.
/// </summary>
internal enum HatchCode
{
    Percent5 = 0,
    Percent10 = 1,
    ᜁ = 1,
    Percent20 = 2,
    ᜂ = 2,
    Percent25 = 3,
    ᜃ = 3,
    Percent30 = 4,
    Percent40 = 5,
    Gray50 = 6,
    Percent50 = 6,
    ᜆ = 6,
    Percent60 = 7,
    Percent70 = 8,
    Percent75 = 9,
    ᜉ = 9,
    Percent80 = 10,
    Percent90 = 11,
    Horizontal = 12,
    Vertical = 13,
    LightHorizontal = 14,
    ᜎ = 14,
    LightVertical = 15,
    ᜏ = 15,
    DarkHorizontal = 16,
    ᜐ = 16,
    DarkVertical = 17,
    ᜑ = 17,
    NarrowHorizontal = 18,
    NarrowVertical = 19,
    DashedHorizontal = 20,
    DashedVertical = 21,
    ᜢ = 21,
    Cross = 22,
    DownwardDiagonal = 23,
    ᜤ = 23,
    UpwardDiagonal = 24,
    LightDownwardDiagonal = 25,
    LightUpwardDiagonal = 26,
    DarkDownwardDiagonal = 27,
    DarkUpwardDiagonal = 28,
    WideDownwardDiagonal = 29,
    WideUpwardDiagonal = 30,
    DashedDownwardDiagonal = 31,
    ᜬ = 31,
    DashedUpwardDiagonal = 32,
    DiagonalCross = 33,
    SmallCheckerBoard = 34,
    LargeCheckerBoard = 35,
    SmallGrid = 36,
    LargeGrid = 37,
    DottedGrid = 38,
    SmallConfetti = 39,
    LargeConfetti = 40,
    HorizontalBrick = 41,
    DiagonalBrick = 42,
    SolidDiamond = 43,
    OutlinedDiamond = 44,
    DottedDiamond = 45,
    Plaid = 46,
    Sphere = 47,
    Weave = 48,
    Divot = 49,
    Shingle = 50,
    Wave = 51,
    Trellis = 52,
    ZigZag = 53,
}

internal enum ElementKind
{
    CellLayout = 0,
    Title = 1,
    Axis = 2,
    AxisTitle = 3,
    ᜄ = 4,
    CellText = 5,
    ᜆ = 6,
    ᜇ = 7,
    Margin = 8,
    Multi = 9,
    Shape = 10,
    Comment = 11,
    Strip = 12,
    ᜍ = 13,
    StripCell = 14,
    ᜏ = 15,
    StripHandle = 16,
    Extent = 17,
    Chart = 18,
    ChartTitle = 19,
    EmptyBackground = 20,
    UnsupportedBackground = 21,
    Page = 22,
    DataLabel = 23,
    // The header corner (PageLayout's (ElementKind)24).
    HeaderCorner = 24,
    Arrow = 56,
    Picture = 25,
    Line = 26,
    Polygon = 27,
    Rectangle = 28,
    Frame = 29,
    TextBox = 30,
    Label = 31,
    Button = 32,
    CheckBox = 33,
    OptionButton = 34,
    ListBox = 35,
    ComboBox = 36,
    GroupBox = 37,
    Spinner = 38,
    SheetTab = 39,
    TabScrollButton = 40,
    // The names the WPF renderer (011) uses: headers, tab strip and cell text are the elements
    // above; the rest are the kinds of its own element tree.
    ColumnHeader = Title,
    RowHeader = ᜍ,
    TabStrip = Strip,
    Cell = CellText,
    Group = 41,
    FrozenColumnHeader = 42,
    ColumnDividerTop = 43,
    ColumnDividerBottom = 44,
    ColumnDividerMiddle = 45,
    RowDividerLeft = 46,
    RowDividerRight = 47,
    RowDividerMiddle = 48,
    Panes = 49,
    Region = 50,
    Overlay = 51,
    Worksheet = 52,
    Cursor = 53,
    Band = 54,
    TextFrame = 55,
}

[System.Flags]
internal enum UpdateFlags
{
    None = 0,
    Value0 = 1,
    Value1 = 2,
    ᜁ = 2,
    Value2 = 4,
    ᜂ = 4,
    Invalidate = 8,
    Notify = 16,
    Repaint = 32,
    Layout = 64,
    Objects = 128,
    Contents = 256,
    Scroll = 512,
    Selection = 1024,
}

internal enum CoordinateMode
{
    ᜁ = 1,
    ᜂ = 2,
    ᜃ = 3,
    ᜄ = 4,
}

internal enum PageArea
{
    Corner = 0,
    TitleRows = 1,
    TitleColumns = 2,
    Body = 3,
}

internal enum LinePaintMode
{
    Solid = 0,
    ᜁ = 1,
    Recycle = 2,
    ᜃ = 3,
    Erase = 4,
    Full = 5,
    Immediate = 6,
    Unused = 7,
    Value1 = ᜁ,
    Value2 = Recycle,
}

internal enum SourceKind
{
    ᜂ = 2,
    ᜃ = 3,
    ᜄ = 4,
    ᜅ = 5,
}

/// <summary>
/// What of a pane must be laid out again: the rows and columns in view (Layout), the cell borders
/// (ᜁ), the scroll anchors (ᜂ), the headers (ᜃ), the outline band (ᜄ), the cell contents; All is
/// every part.
/// </summary>
[System.Flags]
internal enum DirtyFlags
{
    None = 0,
    Layout = 1,
    ᜁ = 2,
    ᜂ = 4,
    ᜃ = 8,
    ᜄ = 16,
    Content = 32,
    All = Layout | ᜁ | ᜂ | ᜃ | ᜄ | Content,
}

/// <summary>
/// What a chart draws in a step: a layer of the series (their shadows, the series, their data
/// labels, error bars behind and in front, trendlines and their labels; the same values as the
/// LayerKind2 the group renderers name them by), or a layer of the axes (Stage0 the axes,
/// Stage1 the gridlines, Stage2 the titles).
/// </summary>
internal enum RenderStage
{
    SeriesShadow = 0,
    Series = 1,
    DataLabels = 2,
    ErrorBarsBehind = 4,
    ErrorBarsInFront = 5,
    TrendLines = 6,
    TrendLineLabels = 7,
    Stage0 = 8,
    Stage1 = 9,
    Stage2 = 10,
}

internal enum AxisOrientation
{
    Base = 0,
    Foreground = 1,
    Background = 2,
    ForegroundLabels = 3,
    BackgroundLabels = 4,
    Overlay = 5,
}

internal enum SeriesKind
{
    Area = 0,
    ᜁ = 1,
    ᜂ = 2,
    ᜃ = 3,
    ᜄ = 4,
    ᜅ = 5,
    ᜆ = 6,
    Bar = 7,
    Column = 8,
    Pie = 9,
    Line = 10,
    Radar = 11,
    Scatter = 12,
}

internal enum GroupKind
{
    Area = 0,
    Area3d = 1,
    Bar = 2,
    Column = 3,
    Bar3d = 4,
    Column3d = 5,
    Doughnut = 6,
    Line = 7,
    Radar = 8,
    Line3d = 9,
    Pie = 10,
    Pie3d = 11,
    Scatter = 12,
    Surface3d = 13,
}

[System.Flags]
internal enum PointFlags
{
    None = 0,
    Connected = 1,
    Negative = 2,
}

internal enum HeaderFooterSection
{
    Page = 0,
    Body = 1,
    Footer = 2,
    Header = 3,
}

internal enum BarTip
{
    ᜀ = 0,
    ᜁ = 1,
    ᜂ = 2,
}

internal enum BorderLineStyle
{
    None = 0,
    Double = 1,
    Hairline = 2,
    Medium = 3,
    Thick = 4,
    Thin = 5,
}

internal enum BoundsMode
{
    ᜀ = 0,
    ᜁ = 1,
    ᜂ = 2,
}

internal enum LayoutTargetMode
{
    ᜀ = 0,
    ᜁ = 1,
}

[System.Flags]
internal enum SelectionOptions
{
    None = 0,
    ScrollIfChanged = 1,
    Scroll = 2,
    ScrollToArea = 4,
    ShowSize = 8,
    // The key handler's name for a move that scrolls the new cell into view when it changed.
    ScrollIntoView = ScrollIfChanged,
    KeepAnchor = 32,
}

[System.Flags]
internal enum BubbleFlags
{
    ᜀ = 1,
    ᜁ = 2,
    ᜂ = 4,
}

internal enum GroupingMode
{
    ᜀ = 0,
    ᜁ = 1,
    ᜂ = 2,
    ᜃ = 3,
}

[System.Flags]
internal enum MarkerCollectionFlags
{
    ᜀ = 1,
    ᜁ = 2,
    ᜂ = 4,
    ᜃ = 8,
    ᜄ = 16,
}

internal enum BorderSide
{
    ᜀ = 0,
    ᜁ = 1,
    ᜂ = 2,
    ᜃ = 3,
    Value4 = 4,
    Start = 5,
    End2 = 6,
    Outline = 7,
    Selected = 8,
    Normal = 9,
}

[System.Flags]
internal enum ChartChangeFlags
{
    ᜁ = 2,
    ᜄ = 16,
}

internal enum ChartLayer
{
    Layer0 = 0,
    Layer1 = 1,
    Layer2 = 2,
    Layer3 = 3,
    Layer4 = 4,
    Layer5 = 5,
    Axes = 6,
}

internal enum LayerKind2
{
    Background = 0,
    Series = 1,
    Markers = 2,
    ᜃ = 1,
    OuterLabels = 4,
    InnerLabels = 5,
    TrendLines = 6,
    TrendLineLabels = 7,
}

[System.Flags]
internal enum MarkerFlags
{
    None = 0,
    ᜀ = 1,
    ᜁ = 2,
    ᜂ = 4,
}

/// <summary>
/// Whether a chart pass draws (Render, ᜁ) or only finds the parts of the chart (HitTest).
/// </summary>
internal enum PlotMode
{
    HitTest = 0,
    Render = 1,
    ᜁ = 1,
}

internal enum SmoothingKind
{
    AntiAlias = 0,
    HighSpeed = 1,
}

/// <summary>
/// A step of laying out the legend: measure its entries (Full, ᜀ), size it (Measure, ᜂ),
/// arrange its entries in its bounds (Arrange, ᜁ).
/// </summary>
internal enum ChartPass
{
    ᜀ = 0,
    ᜁ = 1,
    ᜂ = 2,
    Full = 0,
    Measure = 2,
    Arrange = 1,
}

[System.Flags]
internal enum RefreshFlags
{
    Layout = 1,
    Position = 2,
}

internal enum DrawPass
{
    Main = 0,
}

internal enum TextPass
{
    Title = 0,
    DataLabel = 1,
    ᜂ = 2,
    ᜆ = 6,
}

/// <summary>
/// Which corners of a location a shape's outline joins: none for the whole rectangle, two
/// opposite corners for a line.
/// </summary>
[System.Flags]
internal enum UpdateFlags2
{
    Rectangle = 0,
    TopLeft = 1,
    BottomRight = 2,
    BottomLeft = 4,
    TopRight = 8,
}

internal enum ComponentKind
{
    ShapeText = 0,
    ShapeRectangle = 1,
    ShapeEllipse = 2,
    ShapeLine = 3,
    ShapeNone = 4,
}

internal enum FillFlipMode
{
    None = 0,
    NoFlip = 0,
    Vertical = 1,
    Flip = 1,
    /// <summary>The fill of text (the WPF renderer lays its gradient over the glyphs).</summary>
    Font = 2,
}

internal enum AxisState
{
    ᜁ = 1,
    ᜂ = 2,
}

internal enum DetachMode
{
    Remove = 0,
    Value1 = 1,
    Value2 = 2,
}

/// <summary>
/// What a renderer keeps for an element it draws: nothing (Normal), a drawing surface of its own
/// (Canvas), or an element of its own output (Element, also ᜂ); ᜃ also repaints flagged cells.
/// </summary>
internal enum ElementState
{
    Normal = 0,
    Canvas = 1,
    Element = 2,
    ᜂ = 2,
    ᜃ = 3,
}

internal enum ErrorBarKind
{
    YPlus = 0,
    YMinus = 1,
    XPlus = 2,
    XMinus = 3,
}

internal enum ArrowPass
{
    Pass0 = 0,
    Pass1 = 1,
    Arrange = 2,
}

internal enum ColorRole
{
    Grid = 0,
    Window = 1,
    Accent = 2,
    Hatch = 3,
    DiagonalDown = 4,
    DiagonalDownAlternate = 5,
    DiagonalUp = 6,
    DiagonalUpAlternate = 7,
    Fill = 8,
    Line = 9,
    Text = 10,
    Pattern = 11,
    SolidFill = 12,
    Gradient = 13,
    Border = 14,
    Background = 15,
    Highlight = 16,
    SolidLine = 17,
}

internal enum LineRole
{
    None = 0,
    ButtonBorder = 1,
    Default = 2,
    Separator = 3,
    Divider = 4,
    Grid = 5,
    Thick = 6,
    Selection = 7,
    Line = 8,
    Text = 9,
}

/// <summary>
/// Which pane of a window a point or cell conversion uses: the pane index (0 to 3) in the low two
/// bits, and whether the headers and the outline bar count as part of the pane.
/// </summary>
[System.Flags]
internal enum PaneRegion
{
    Pane0 = 0,
    Pane1 = 1,
    Pane2 = 2,
    Pane3 = 3,
    IncludeHeaders = 4,
    IncludeOutline = 8,
}
