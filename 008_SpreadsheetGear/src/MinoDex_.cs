/// <summary>
/// Declares the shared enums, flag sets, interfaces and delegates that the spreadsheet window code
/// uses to pass kinds, states and refresh requests between components. Most enums are plain
/// ordinals, and TrendLineLabel reuses the value of Item25, so the two names compare equal. The two
/// Flags enums are bit sets meant to be OR-ed together. The interfaces declare contracts for
/// printing, UI-thread dispatch, shape layout and color, counting and flushing, and none of them
/// declares fields.
/// </summary>
internal enum ItemKind{Item0, Item1, Item2, Item3, Item4, Item5, Item6, Item7, Item8, Item9, Item10, Item11, Item12, Item13, Item14, Item15, Item16, Item17, Item18, Item19, Item20, Item21, Item22, Item23, Item24, Item25, Item26, Item27, TrendLineLabel = Item25}

internal enum SizeLevel{Level0, 
Level1, 
Level2, 
Level3, 
Level4,}
internal enum ChoiceKind{Choice0, 
Choice1, 
Choice2,}

[System.Flags]
internal enum StyleFlags{None = 0, 
Flag1 = 1, 
Flag2 = 2, 
Flag4 = 4, 
Flag8 = 8, 
Flag16 = 16, 
Flag32 = 32, 
Flag64 = 64, 
Flag128 = 128, 
Flag256 = 256, 
Flag512 = 512, 
Flag1024 = 1024, 
/// <summary>
/// Covers bits Flag64 through Flag1024, since 64+128+256+512+1024 = 1984, and leaves out the six
/// low bits, 1 through 32.
/// </summary>
BasicMask = 1984, 
/// <summary>
/// Every defined bit from Flag1 to Flag1024, which is 2^11 − 1 = 2047.
/// </summary>
AllMask = 2047,
/// <summary>
/// The names the window's refresh code uses for the same bits.
/// </summary>
Layout = Flag2, 
Headers = Flag4, 
Selection = Flag16, 
Scroll = Flag32, 
Cells = Flag64, 
SelectionVisual = Flag128, 
Shapes = Flag256, 
ScrollVisual = Flag512, 
/// <summary>
/// A full repaint sets Cells, SelectionVisual, Shapes, ScrollVisual and Flag1024, but not Layout,
/// Headers, Selection or Scroll, so those must be OR-ed in separately when they are needed.
/// </summary>
FullRepaint = BasicMask,}


internal enum PhaseKind{Phase0, 
Phase1, 
Phase2, 
Phase3,}

[System.Flags]
internal enum OptionFlags{None = 0, 
Option1 = 1,}

internal interface INamed
{string Name{get; set;}}

internal interface IPrintCommands
{[System.Runtime.CompilerServices.SpecialName]
bool IsPrintEnabled();
SpreadsheetGear.Commands.Command BuildSheetPrintCommand(SpreadsheetGear.ISheet sheet, SpreadsheetGear.Printing.PrintWhat what, bool firstFlag, bool secondFlag);
SpreadsheetGear.Commands.Command BuildPrintCommand(System.Collections.Generic.ICollection<SpreadsheetGear.IPrintable> printables, bool firstFlag, bool secondFlag);
object ReadPrintSetting(string key);
/// <summary>
/// The return value reports whether a title was found, and the title itself comes back through the
/// out parameter.
/// </summary>
bool TryReadPrintTitle(out string title);
void WritePrintSetting(object value, string key, int index);}

internal interface IUiThreadTarget
{[System.Runtime.CompilerServices.SpecialName]
bool IsThreadBound();
bool IsFocused{get;}
bool InvokeRequired{get;}
[System.Runtime.CompilerServices.SpecialName]
FloatVector2 GetDispatcher();
[System.Runtime.CompilerServices.SpecialName]
void SetDispatcher(FloatVector2 dispatcher);
void BeginInvoke(System.Delegate method, object[] args);
void ReleaseDispatch();}

internal interface IShapeResolver{object ResolveShape(SpreadsheetGear.Shapes.IShape shape);}
internal interface IExecutable
{void Execute();}

internal delegate void VoidCallback();

internal enum ByteOffsets{Offset0 = 0, 
Offset7 = 7, 
Offset15 = 15, 
Offset23 = 23, 
Offset29 = 29, 
Offset36 = 36, 
Offset42 = 42,}
/// <summary>
/// GetBaseHashCode and KeyEquals together define a key's identity, so keys that KeyEquals treats as
/// equal should return the same base hash, or hash-based lookups will miss them.
/// </summary>
internal interface IEqualityKey<T>
{int GetBaseHashCode();
bool KeyEquals(T other);}

internal enum StateKind{State0, 
State1, 
State2, 
State3, 
State4,}

internal enum CommandKind{Command0, 
Command1, 
Command2, 
Command3, 
Command4, 
Command5, 
Command6, 
Command7, 
Command8, 
Command9, 
Command10, 
Command11, 
Command12, 
Command13, 
Command14, 
Command15, 
Command16, 
Command17,}
internal enum AlignKind{Align0, 
Align1, 
Align2, 
Align3, 
Align4, 
Align5, 
Align6,}

internal interface IRefreshable
{void Refresh();}

internal interface IBufferedCounter
{void Reserve();
void Release();
[System.Runtime.CompilerServices.SpecialName]
uint GetCount();}

internal interface IFlushable
{void Flush();}

/// <summary>
/// The sink is passed by ref, so a handler can replace the caller's sink variable itself and not
/// only change what it holds.
/// </summary>
internal delegate void ItemUpdateHandler(CalcEngine info, ref Worksheet2.ValueSink sink);
internal enum LineKind{Line0, 
Line1, 
Line2,}
internal interface IHandlerRegistry
{void Register(ScopeKind args);
void Unregister();}

internal interface IShapeLayouter
{void LayoutShape(TextMetrics metrics, SpreadsheetGear.Shapes.IShape shape, CellBounds first, CellBounds second);
void ApplyLayout(SpreadsheetGear.Shapes.IShape shape, Range2 range);}
internal interface IShapeSet
{void Reset();
ITextBody GetShapeEntry(int index);
void SetShapeLayer(DrawingContainer.ShapeAction layer);
int Count{get;}}

internal interface IShapeColor : SpreadsheetGear.Shapes.IColorFormat
{[System.Runtime.CompilerServices.SpecialName]
ThemeColor2 GetColor();
[System.Runtime.CompilerServices.SpecialName]
void SetColor(ThemeColor2 color);}
