/// <summary>
/// Declares enums, bit-flag sets, interfaces and delegates that are used elsewhere; none of them
/// holds behavior of its own. Enums number their members from 0 in listed order unless a value is
/// written. Several members are aliases that share a number with another member, so a switch can't
/// have case labels for both, and ToString may return either name. Enums marked Flags are meant to
/// be combined with | and tested with &amp;, and some carry a precomputed mask. The interfaces
/// describe the host window and workbook window with their selections and commands, workbook items
/// and menu nodes, and small cursor, list and reader contracts.
/// </summary>
internal enum PageState
{
Value0,
Value1,
Value2,
Value3,
Value4,
Value5,
Value6,
Value7,
Value8,
Value9,
Value10,
}

internal enum SortOrder2
{
Value0,
Value1,
Value2,
Value3,
Value4,
Value5,
Value6,
}

internal enum ZoomLevel
{
Value0,
Value1,
Value2,
}

internal enum BorderStyle2
{
Value0,
Value1,
Value2,
Value3,
}

internal enum ChartType2
{
Value0,
Value1,
Value2,
Value3,
Value4,
Value5,
}

/// <summary>
/// Value1 through Value1024 are eleven single powers of two, so AllOptions (2047, binary 111 1111
/// 1111) is every bit set at once.
/// </summary>
[System.Flags]
internal enum ViewOptions
{
Value0 = 0,
Value1 = 1,
Value2 = 2,
Value4 = 4,
Value8 = 8,
Value16 = 16,
Value32 = 32,
Value64 = 64,
Value128 = 128,
Value256 = 256,
Value512 = 512,
Value1024 = 1024,
/// <summary>
/// 755 is 512 + 128 + 64 + 32 + 16 + 2 + 1, so it is AllOptions without Value4, Value8, Value256
/// and Value1024; under the layout names, that is without ChartGroups, SeriesFormats and Layout.
/// </summary>
Combined755 = 755,
AllOptions = 2047,
// The steps of a chart's layout each bit stands for (ChangeTracker).
Plot = Value1,
Axes = Value2,
ChartGroups = Value4,
SeriesFormats = Value8,
LegendEntries = Value16,
Legend = Value32,
Title = Value64,
AxisLayout = Value128,
Layout = Value256,
PlotContent = Value512,
// What a new plot renderer must do again (ChartElement2 names them so).
Flag1 = Axes,
Flag4 = ChartGroups,
Flag8 = PlotContent,
Flag10 = SeriesFormats,
}

/// <summary>
/// Value0 is the empty set, and (x &amp; Value0) != 0 is always false, so emptiness is tested with
/// x == Value0.
/// </summary>
[System.Flags]
internal enum PrintFlags
{
Value0 = 0,
Value1 = 1,
Value2 = 2,
Value4 = 4,
Value8 = 8,
Value16 = 16,
Value32 = 32,
Value64 = 64,
}

internal enum AlignMode
{
Value0,
Value1,
Value2,
Value3,
}

[System.Flags]
internal enum ReadFlags
{
Value0 = 0,
Value1 = 1,
Value2 = 2,
}

internal enum TriState
{
Value0,
Value1,
Value2,
}

internal enum ShapeKind
{
Value0,
Value1,
Value2,
Value3,
Value4,
}

/// <summary>
/// The underlying type is byte, so a value takes one byte and must lie in 0 to 255.
/// </summary>
internal enum ByteMode : byte
{
Value0,
Value1,
Value2,
}

internal enum FillKind
{
Value0,
Value1,
Value2,
Value3,
Value4,
}

/// <summary>
/// No member is 0, so default(AccessFlags) has no name, and ToString on it gives "0".
/// </summary>
[System.Flags]
internal enum AccessFlags
{
Value1 = 1,
Value2 = 2,
Value4 = 4,
}

/// <summary>
/// There is no zero member here either; the six single bits together make 63.
/// </summary>
[System.Flags]
internal enum ExportFlags
{
Value1 = 1,
Value2 = 2,
Value4 = 4,
Value8 = 8,
Value16 = 16,
Value32 = 32,
}

internal enum DataTypeKind
{
Value0,
Value1,
Value2,
}

internal enum DirectionKind
{
Value0,
Value1,
Value2,
Value3,
Value4,
Value5,
Value6,
Value7,
Value8,
}

internal enum OffsetKind
{
Unspecified = -1,
/// <summary>
/// Implicit numbers count up from the member before, which is -1, so Value0 is 0, Value1 is 1 and
/// Value2 is 2.
/// </summary>
Value0,
Value1,
Value2,
/// <summary>
/// The hairline weight (-1) under the names the chart formats use for it.
/// </summary>
ᜀ = Unspecified,
/// <summary>
/// This is a third name for -1, so ToString on that value may give any one of Unspecified, ᜀ or
/// None.
/// </summary>
None = Unspecified,
}

internal enum SelectionMode
{
Value0,
Value1,
Value2,
}

internal enum ErrorCode
{
Value0,
Value1,
Value2,
Value3,
Value4,
Value5,
Value6,
Value7,
Value8,
Value9,
Value10,
Value11,
Value12,
Value13,
Value14,
Value15,
Value16,
Value17,
/// <summary>
/// The Extra members continue the implicit numbering, so Extra18 is 18 and Extra27 is 27.
/// </summary>
Extra18,
Extra19,
Extra20,
Extra21,
Extra22,
Extra23,
Extra24,
Extra25,
Extra26,
Extra27,
}

[System.Flags]
internal enum ConversionFlags
{
Value0 = 0,
Value1 = 1,
Value2 = 2,
Value4 = 4,
Value8 = 8,
Value16 = 16,
}

internal enum ListKind
{
Value0,
Value1,
Value2,
}

internal enum LineStyle2
{
Value0,
Value1,
Value2,
Value3,
}

internal enum FontKind
{
Value0,
Value1,
Value2,
}

internal enum StepKind
{
Value0,
}

internal enum JoinMode
{
Value0,
Value1,
Value2,
}

/// <summary>
/// Values are written out and 3 is skipped, so (TextAlign)3 compiles, but Enum.IsDefined returns
/// false for it.
/// </summary>
internal enum TextAlign
{
Value0 = 0,
Value1 = 1,
Value2 = 2,
Value4 = 4,
}

[System.Flags]
internal enum ColorMask
{
Value0 = 0,
Value1 = 1,
Value2 = 2,
/// <summary>
/// Value3 holds the same bits as Value1 | Value2.
/// </summary>
Value3 = 3,
}

internal enum CaseMode
{
Value0,
Value1,
Value2,
Value3,
}

internal enum RepeatMode
{
Value0,
Value1,
Value2,
}

internal enum ToolKind
{
Value0,
Value1,
Value2,
Value3,
Value4,
}

internal enum MarginKind
{
Value0,
Value1,
Value2,
Value3,
}

internal enum PanelKind2
{
Value0,
Value1,
Value2,
}

internal enum ImageFormat2
{
Value0,
Value1,
Value2,
Value3,
Value4,
Value5,
Value6,
}

internal enum SearchScope
{
Value0,
Value1,
Value2,
Value3,
Value4,
}

[System.Flags]
internal enum ReportFlags
{
Value0 = 0,
Value1 = 1,
Value2 = 2,
Value4 = 4,
Value8 = 8,
}

internal enum ScaleMode
{
Value0,
Value1,
Value2,
Value3,
}

[System.Flags]
internal enum SpanFlags
{
Value0 = 0,
Value1 = 1,
/// <summary>
/// This is a second name for 1, the same bit as Value1, not the value 12.
/// </summary>
Value12 = 1,
}

/// <summary>
/// The enum is not marked Flags, but Value6 has the same bits as Value2 | Value4, and Value7 has
/// the bits of Value1 | Value2 | Value4.
/// </summary>
internal enum SheetState
{
Value0 = 0,
Value1 = 1,
Value2 = 2,
Value4 = 4,
Value6 = 6,
Value7 = 7,
}

internal enum PasteOperationKind
{
Value0,
Value1,
Value2,
Value3,
Value4,
Value5,
}

/// <summary>
/// Members are numbered by their place in this list, EndScroll 0 through ThumbTrack 8, so
/// converting to another scroll-event enum has to go by name, not by number.
/// </summary>
internal enum ScrollEventType2
{
EndScroll,
First,
LargeDecrement,
LargeIncrement,
Last,
SmallDecrement,
SmallIncrement,
ThumbPosition,
ThumbTrack,
}

internal enum DockSide
{
Value0,
Value1,
Value2,
}

[System.Flags]
internal enum Modifiers
{
Value0 = 0,
Value1 = 1,
Value2 = 2,
}

internal enum ShapeFilter2
{
Value0,
Value1,
Value2,
Value3,
Value4,
}

internal enum StepMode
{
Value0,
Value1,
Value2,
Value3,
Value4,
Value5,
}

internal enum ToggleState
{
Value0,
Value1,
}

internal enum AnchorKind
{
Value0,
Value1,
Value2,
Value3,
}

internal enum PriorityLevel
{
Value0,
Value1,
Value2,
Value3,
Value4,
}

[System.Flags]
internal enum VisibilityFlags
{
Value0 = 0,
Value1 = 1,
/// <summary>
/// This has the same value, 1, as Value1.
/// </summary>
Value12 = 1,
}

internal enum ActionKind
{
Value0,
Value1,
Value2,
Value3,
Value4,
Value5,
Value6,
Value7,
Value8,
Value9,
Value10,
Value11,
Value12,
Value13,
Value14,
Value15,
Value16,
Value17,
/// <summary>
/// Numbering stays implicit, so Extra18 is 18 and Extra30 is 30, and Value31 through Value35 that
/// follow are 31 through 35.
/// </summary>
Extra18,
Extra19,
Extra20,
Extra21,
Extra22,
Extra23,
Extra24,
Extra25,
Extra26,
Extra27,
Extra28,
Extra29,
Extra30,
Value31,
Value32,
Value33,
Value34,
Value35,
/// <summary>
/// Value18 to Value30 are the names the view code uses for Extra18 to Extra30.
/// </summary>
Value18 = Extra18,
Value19 = Extra19,
Value20 = Extra20,
Value21 = Extra21,
Value22 = Extra22,
Value23 = Extra23,
Value24 = Extra24,
Value25 = Extra25,
Value26 = Extra26,
Value27 = Extra27,
Value28 = Extra28,
Value29 = Extra29,
Value30 = Extra30,
}

internal enum WindowState2
{
Value0,
Value1,
Value2,
Value3,
}

/// <summary>
/// A node in a menu tree. Parent describes its position, and its ChildCount children are reached by index
/// through GetChildAt.
/// </summary>
internal interface IMenuItem
{
bool IsChecked { get; set; }
int ChildCount { get; }
IMenuItem Parent { get; }
object Tag { get; set; }
string Text { get; set; }
void AddChild(IMenuItem child);
void Expand();
IMenuItem GetChildAt(int index);
}

internal interface IShapeFormatter
{
object FormatShape(SpreadsheetGear.Shapes.IShape shape);
}

/// <summary>
/// Gives the active cell, sheet, workbook, window and selection of the hosting window, together
/// with window-level commands such as minimize, maximize, restore, bounds and title. Attach takes
/// the IWorkbookWindow to host.
/// </summary>
internal interface IApplicationWindow : IControlHost
{
SpreadsheetGear.IRange ActiveCell { get; }
SpreadsheetGear.ISheet ActiveSheet { get; }
Validator ActivePanel { get; }
IWorkbookItem ActiveItem { get; }
SpreadsheetGear.IWorkbook ActiveWorkbook { get; }
IWorkbookWindow ActiveWindow { get; }
SpreadsheetGear.IWorkbookSet ActiveWorkbookSet { get; }
SpreadsheetGear.IWorksheet ActiveWorksheet { get; }
ControlViewType ActiveState { get; set; }
gn Selection { get; }
SpreadsheetGear.IRange RangeSelection { get; }
SpreadsheetGear.Shapes.IShapeRange ShapeSelection { get; }
PanelContext Layout { get; }
ex Options { get; set; }
void Attach(IWorkbookWindow window);
void Save();
void Reload();
void Close();
System.Collections.Generic.List<IWorkbookItem> GetItems();
void Minimize();
void SetWindowState(WindowState2 state);
void Maximize();
void ShowMessage(string message);
void SetTitle(string title);
void Refresh();
void SetBounds(int x, int y, int width, int height);
void Show();
void SetStatus(string status);
void HandleEvent(object sender, WorkbookEventArgs e);
void Restore();
void Focus();
}

/// <summary>
/// Many members come in pairs, such as ActiveSheet and ActiveSheetCore or RangeSelection and
/// RangeSelectionCore. Every Core member is get-only, while some of the plain members can also be
/// set.
/// </summary>
internal interface IWorkbookWindow : IControlHost
{
SpreadsheetGear.IRange ActiveCell { get; }
SpreadsheetGear.Commands.CommandManager ActiveCommandManager { get; }
SpreadsheetGear.ISheet ActiveSheet { get; set; }
int ActiveTabIndex { get; set; }
SheetWindowMap SheetWindows { get; }
SpreadsheetGear.IWorkbook ActiveWorkbook { get; set; }
SpreadsheetGear.IWorkbook WorkbookCore { get; }
SpreadsheetGear.IWorkbookSet ActiveWorkbookSet { get; set; }
SpreadsheetGear.IWorkbookWindowInfo ActiveWorkbookWindowInfo { get; }
SpreadsheetGear.IWorksheet ActiveWorksheet { get; set; }
SpreadsheetGear.IWorksheetWindowInfo ActiveWorksheetWindowInfo { get; }
SpreadsheetGear.IWorksheetWindowInfo WorksheetWindowInfoCore { get; }
bool AllowChartExplorer { get; set; }
bool AllowEditCommands { get; set; }
bool AllowRangeExplorer { get; set; }
bool AllowShapeExplorer { get; set; }
bool AllowWorkbookDesigner { get; set; }
bool AllowWorkbookExplorer { get; set; }
bool BackgroundCalculation { get; set; }
SpreadsheetGear.IRange ActiveCellCore { get; }
SpreadsheetGear.ISheet ActiveSheetCore { get; }
PanTracker PanTracker { get; }
SpreadsheetGear.IChartSheet ActiveChartSheet { get; }
HostSettings HostSettings { get; }
WindowInteractionBase Interaction { get; }
SheetWindowMap SheetWindowsCore { get; }
SpreadsheetGear.IWorkbook ActiveWorkbookCore { get; }
SpreadsheetGear.IWorkbookWindowInfo ActiveWorkbookWindowInfoCore { get; }
SpreadsheetGear.IWorksheet ActiveWorksheetCore { get; }
ShapeOwner ShapeOwner { get; }
SpreadsheetGear.IWorksheetWindowInfo ActiveWorksheetWindowInfoCore { get; }
SpreadsheetGear.IRange RangeSelectionCore { get; }
SpreadsheetGear.Shapes.IShapeRange ShapeSelectionCore { get; }
IPrintCommands HostOperations { get; }
ControlViewType ViewType { get; }
bool StateFlag1 { get; }
gn Selection { get; }
bool StateFlag2 { get; }
bool StateFlag3 { get; }
bool StateFlag4 { get; }
string DisplayReference { get; set; }
string DisplayReferenceName { get; set; }
bool StateFlag5 { get; set; }
go UpdateState { get; }
ShapeView ShapeView { get; }
int StateCounter { get; }
bool StateFlag6 { get; }
bool StateFlag7 { get; }
bool StateFlag8 { get; }
bool StateFlag9 { get; }
bool StateFlag10 { get; }
bool StateFlag11 { get; set; }
bool StateFlag12 { get; set; }
bool StateFlag13 { get; }
bool StateFlag14 { get; }
bool StateFlag15 { get; }
bool StateFlag16 { get; set; }
HostSettings SettingsCore { get; }
ឌ Helper { get; }
WindowInteractionBase InteractionCore { get; }
object UserState { get; }
SpreadsheetGear.IRange RangeSelection { get; set; }
EditorHost EditorHost { get; }
SpreadsheetGear.Shapes.IShapeRange ShapeSelection { get; set; }
EditSession EditSession { get; }
ឮ PrimaryView { get; }
ឳ SecondaryView { get; }
IToolTipHost ToolTipHost { get; }
PanelContext PanelContext { get; }
string WorkbookSetState { get; set; }
void SetActive(bool value);
void ResetView();
void BeginUpdate();
void Copy();
void Cut();
void Dispose();
void EndUpdate();
bool ExecuteCommand(SpreadsheetGear.Commands.Command command);
gq GetContext();
bool CanSelectSheet(SpreadsheetGear.ISheet sheet, int index);
/// <summary>
/// Each Can method returns a bool, and through ref the implementation may replace the caller's
/// message. The caller must assign message before the call.
/// </summary>
bool CanUseTool(ToolKind kind, ref string message);
bool CanCopyRange(SpreadsheetGear.IRange source, SpreadsheetGear.IRange destination, ref string message);
bool CanMoveRange(SpreadsheetGear.IRange source, SpreadsheetGear.IRange destination, ref string message);
bool CanSelectRange(SpreadsheetGear.IRange range);
bool CanSelectShapes(SpreadsheetGear.Shapes.IShapeRange shapes);
void PerformAction(ActionKind action);
void GetLock();
void InvalidateBounds(CellBounds bounds, ViewUpdate update, UpdateFlags flags);
bool CommitEdit(bool first, bool second);
SpreadsheetGear.IRange GetCell(int row, int column);
/// <summary>
/// Both out values must be assigned before the method returns; row and column come back as double,
/// not int.
/// </summary>
void LocationToRange(double x, double y, out double row, out double column);
void LocationToRange(double x, double y, out double row, out double column, ᝂ mode);
void RefreshLayout();
void RefreshView();
void Paste();
void PasteSpecial(SpreadsheetGear.PasteType pasteType, SpreadsheetGear.PasteOperation pasteOperation, bool skipBlanks, bool transpose);
void Print(bool showPrintDialog);
void Print(SpreadsheetGear.Printing.PrintWhat printWhat, bool showPrintDialog);
void PrintPreview();
void PrintPreview(SpreadsheetGear.Printing.PrintWhat printWhat);
void RangeToLocation(double row, double col, out double x, out double y);
void RangeToLocation(double row, double col, out double x, out double y, ᝂ mode);
CellBounds ToScreenBounds(CellBounds bounds);
CellBounds ToCellBounds(CellBounds bounds);
void Refresh();
void ReleaseLock();
void RewindLock(int rewindCount);
void ApplyRange(SpreadsheetGear.IRange range, PasteOperationKind kind, bool flag);
void SelectShapes(SpreadsheetGear.Shapes.IShapeRange shapes, ShapeFilter2 filter);
/// <summary>
/// The three overloads are told apart by their lists: three bools and four ints, two bools and five
/// ints, or one bool and four ints.
/// </summary>
void UpdateView(bool first, bool second, bool third, int value1, int value2, int value3, int value4);
void UpdateView(bool first, bool second, int value1, int value2, int value3, int value4, int value5);
void UpdateView(bool first, int value1, int value2, int value3, int value4);
void ActivateSheet(SpreadsheetGear.ISheet sheet);
void OnWorkbookEvent(object sender, WorkbookEventArgs e);
int UnwindLock();
bool IsInteractive { get; }
bool CanInteract { get; }
SheetStrip ToolProvider { get; }
bool IsScrollBarVisible(bool leading, bool vertical);
bool IsUpdating();
}

internal interface ILockable
{
void Acquire();
}

internal interface IWorkbookItem
{
SpreadsheetGear.IRange GetRange { get; }
SpreadsheetGear.ISheet GetSheet { get; }
SpreadsheetGear.IWorkbook GetWorkbook { get; }
SpreadsheetGear.IWorksheet GetWorksheet { get; }
SpreadsheetGear.IRange GetCellRange { get; }
SpreadsheetGear.Shapes.IShapeRange GetShapeRange { get; }
string Text { get; set; }
bool IsActive { get; }
IWorkbookWindow GetWindow { get; }
void Activate();
void Close();
void Dispose();
}

/// <summary>
/// Value15 is all four single bits, 1 + 2 + 4 + 8.
/// </summary>
[System.Flags]
internal enum ChangeFlags
{
Value0 = 0,
Value1 = 1,
Value2 = 2,
Value4 = 4,
Value8 = 8,
Value15 = 15,
}

internal enum LayoutKind
{
Value0,
Value1,
Value2,
Value3,
Value4,
Value5,
Value6,
Value7,
Value8,
Value9,
Value10,
Value11,
}

[System.Flags]
internal enum CopyMode
{
Value0 = 0,
Value1 = 1,
Value2 = 2,
/// <summary>
/// This is a second name for 1, the same as Value1.
/// </summary>
Value12 = 1,
}

internal enum ToggleKind
{
Value0,
Value1,
}

/// <summary>
/// As in ChangeFlags, Value15 is the four bits combined.
/// </summary>
[System.Flags]
internal enum PasteFlags
{
Value0 = 0,
Value1 = 1,
Value2 = 2,
Value4 = 4,
Value8 = 8,
Value15 = 15,
}

/// <summary>
/// Value15 again combines the four single bits.
/// </summary>
[System.Flags]
internal enum FilterFlags
{
Value0 = 0,
Value1 = 1,
Value2 = 2,
Value4 = 4,
Value8 = 8,
Value15 = 15,
}

/// <summary>
/// Handlers receive the standard CancelEventArgs, whose Cancel property a handler can set to true;
/// the code that raises the event reads it after the call.
/// </summary>
internal delegate void CancelEventHandler(object sender, System.ComponentModel.CancelEventArgs e);

internal interface IArchiveReader
{
EvaluationContext Entries { get; }
long Size { get; }
/// <summary>
/// ReadEntry must assign both out values. WriteEntry takes state by ref, so the caller must have
/// assigned it, and the implementation may replace it.
/// </summary>
void ReadEntry(out CharBuffer state, out CharBuffer.NumberSection[] tokens);
void WriteEntry(ref CharBuffer state, CharBuffer.NumberSection[] tokens);
}

internal interface IRangeCursor
{
ShapeRenderer Start { get; }
bool IsFirst { get; }
bool IsLast { get; }
int RowIndex { get; }
int ColumnIndex { get; }
void GetPosition(out CellBounds bounds, out int row, out int column);
void Advance();
}

internal interface IIndexProvider
{
int GetIndex { get; }
}

/// <summary>
/// A caller loops from 0 to Count - 1, because there is no GetEnumerator and foreach over this
/// interface type won't compile.
/// </summary>
internal interface IIndexedList<T0>
{
T0 this[int index] { get; set; }
int Count { get; }
}

internal delegate void ActionHandler();

internal delegate void ValueAction<T>(T value);

internal enum ThemeIndex
{
Value0,
Value1,
Value2,
Value3,
Value4,
Value5,
Value6,
Value7,
Value8,
Value9,
Value10,
Value11,
Value12,
Value13,
Value14,
Value15,
/// <summary>
/// None is 0, so default(ThemeIndex) reads as None; Gridline (14) and GridlineOverFill (15) are the
/// last two slots.
/// </summary>
None = Value0,
Gridline = Value14,
GridlineOverFill = Value15,
}
