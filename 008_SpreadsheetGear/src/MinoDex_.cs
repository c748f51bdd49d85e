internal enum ItemKind{Item0, Item1, Item2, Item3, Item4, Item5, Item6, Item7, Item8, Item9, Item10, Item11, Item12, Item13, Item14, Item15, Item16, Item17, Item18, Item19, Item20, Item21, Item22, Item23, Item24, Item25, Item26, Item27}

internal enum SizeLevel{Level0, 
Level1, 
Level2, 
Level3, 
Level4,}

internal enum ModeKind{Mode0, 
Mode1, 
Mode2,}

/// <summary>
/// The values are explicit, so casts to or from int depend on these exact numbers. Do not renumber
/// them.
/// </summary>
internal enum ScrollAction{EndScroll = 0, 
First = 1, 
LargeDecrement = 2, 
LargeIncrement = 3, 
Last = 4, 
SmallDecrement = 5, 
SmallIncrement = 6, 
ThumbPosition = 7, 
ThumbTrack = 8,}

internal enum ChoiceKind{Choice0, 
Choice1, 
Choice2,}

/// <summary>
/// Members are single bits and can be combined; None (0) means no flag is set.
/// </summary>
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
/// BasicMask is bits 64 through 1024 (64+128+256+512+1024 = 1984), so it leaves out the five low
/// flags 1 to 16 and also Flag32.
/// </summary>
BasicMask = 1984, 
/// <summary>
/// AllMask covers every defined bit, 1 through 1024 (2^11 - 1 = 2047); a value ANDed with it keeps
/// only defined flags.
/// </summary>
AllMask = 2047,}

internal enum ToggleKind{Off, 
On,}

internal enum EntryKind{Entry0, 
Entry1, 
Entry2, 
Entry3, 
Entry4, 
Entry5, 
Entry6, 
Entry7, 
Entry8, 
Entry9, 
Entry10, 
Entry11, 
Entry12, 
Entry13, 
Entry14, 
Entry15, 
Entry16, 
Entry17, 
Entry18, 
Entry19, 
Entry20, 
Entry21, 
Entry22, 
Entry23, 
Entry24, 
Entry25, 
Entry26, 
Entry27, 
Entry28, 
Entry29, 
Entry30, 
Entry31, 
Entry32, 
Entry33, 
Entry34, 
Entry35,}

internal enum RoleKind{Role0, 
Role1, 
Role2,}

internal enum PhaseKind{Phase0, 
Phase1, 
Phase2, 
Phase3,}

/// <summary>
/// None (0) is the empty combination; Option1 is the only bit defined.
/// </summary>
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

/// <summary>
/// Any window also has to provide the thread members of IUiThreadTarget.
/// </summary>
internal interface IApplicationWindow : IUiThreadTarget
{SpreadsheetGear.IRange ActiveCell{get;}
SpreadsheetGear.ISheet ActiveSheet{get;}
[System.Runtime.CompilerServices.SpecialName]
cd GetActiveDocumentKind();
[System.Runtime.CompilerServices.SpecialName]
ង GetActiveFrame();
SpreadsheetGear.IWorkbook ActiveWorkbook{get;}
[System.Runtime.CompilerServices.SpecialName]
HyperlinkContext GetActiveSetHandle();
SpreadsheetGear.IWorkbookSet ActiveWorkbookSet{get;}
SpreadsheetGear.IWorksheet ActiveWorksheet{get;}
[System.Runtime.CompilerServices.SpecialName]
dj GetSelectionHost();
[System.Runtime.CompilerServices.SpecialName]
void SetSelectionHost(dj host);
[System.Runtime.CompilerServices.SpecialName]
IFormControlHost GetShapeHost();
SpreadsheetGear.IRange RangeSelection{get;}
SpreadsheetGear.Shapes.IShapeRange ShapeSelection{get;}
[System.Runtime.CompilerServices.SpecialName]
CommandHost GetSelectionCache();
[System.Runtime.CompilerServices.SpecialName]
RoleKind GetViewState();
[System.Runtime.CompilerServices.SpecialName]
void SetViewState(RoleKind state);
void OpenItem(HyperlinkContext context);
void ActivateWindow();
void DeactivateWindow();
void Close();
System.Collections.Generic.List<ង> GetOpenItems();
void ApplyPending();
void SetPhase(PhaseKind phase);
void ClearPending();
void SetCaption(string caption);
void SetStatus(string status);
void Refresh();
void SetBounds(int x, int y, int width, int height);
void Show();
void SetTitle(string title);
void HandleEvent(object sender, ឯ args);
void ResetLayout();
void RedrawFrame();}

internal interface IExecutable
{void Execute();}

internal delegate void VoidCallback();

/// <summary>
/// The values are explicit and unevenly spaced, so each member's number matters in itself. Do not
/// renumber them or treat them as a sequence.
/// </summary>
internal enum ByteOffsets{Offset0 = 0, 
Offset7 = 7, 
Offset15 = 15, 
Offset23 = 23, 
Offset29 = 29, 
Offset36 = 36, 
Offset42 = 42,}

internal enum ModeTwo{Option0, 
Option1, 
Option2}

internal enum Code16{Code0, 
Code1, 
Code2, 
Code3, 
Code4, 
Code5, 
Code6, 
Code7, 
Code8, 
Code9, 
Code10, 
Code11, 
Code12, 
Code13, 
Code14, 
Code15,}

/// <summary>
/// Values step by 32 from 0 to 96. Keep StepMax equal to the largest step if one is added.
/// </summary>
internal enum StepSize{Step0 = 0, 
Step32 = 32, 
Step64 = 64, 
Step96 = 96, 
/// <summary>
/// StepMax shares the value 96 with Step96, so comparisons cannot tell them apart, and converting
/// 96 back to a name may give either name.
/// </summary>
StepMax = 96,}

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

internal enum FormatKind{Format0, 
Format1, 
Format2, 
Format3, 
Format4, 
Format5, 
Format6, 
Format7, 
Format8, 
Format9, 
Format10,}

internal enum LayerKind{Layer0, 
Layer1, 
Layer2, 
Layer3, 
Layer4, 
Layer5, 
Layer6, 
Layer7, 
Layer8, 
Layer9,}

internal enum AlignKind{Align0, 
Align1, 
Align2, 
Align3, 
Align4, 
Align5, 
Align6,}

/// <summary>
/// IApplicationWindow also declares a Refresh method, but it does not derive from this interface,
/// so a window cannot be passed where an IRefreshable is expected.
/// </summary>
internal interface IRefreshable
{void Refresh();}

internal interface IBufferedCounter
{void Reserve();
void Release();
[System.Runtime.CompilerServices.SpecialName]
uint GetCount();}

internal interface IFlushable
{void Flush();}

internal delegate void ItemUpdateHandler(BuildInfo info, ref Worksheet2.ValueSink sink);

internal enum ShapeKind{Shape0, Shape1, Shape2, Shape3, Shape4, Shape5, Shape6, Shape7, Shape8, Shape9, Shape10, Shape11, Shape12, Shape13, Shape14, Shape15, Shape16, Shape17, Shape18, Shape19, Shape20, Shape21, Shape22, Shape23, Shape24, Shape25, Shape26, Shape27, Shape28, Shape29, Shape30, Shape31, Shape32, Shape33, Shape34, Shape35, Shape36, Shape37, Shape38, Shape39, Shape40, Shape41, Shape42, Shape43, Shape44, Shape45, Shape46, Shape47, Shape48, Shape49, Shape50, Shape51, Shape52, Shape53}

internal enum LineKind{Line0, 
Line1, 
Line2,}

/// <summary>
/// The default member "Item" lets languages that honour DefaultMemberAttribute treat GetShapeAt as
/// an indexer.
/// </summary>
[System.Reflection.DefaultMember("Item")]
internal interface IShapeCollection
{[System.Runtime.CompilerServices.SpecialName]
PropertyBag.Item GetShapeAt(int index);
int Count{get;}
void Reset();}

internal interface IHandlerRegistry
{void Register(IShapeEventArgs args);
void Unregister();}

internal interface IShapeLayouter
{void LayoutShape(TextMetricsBase metrics, SpreadsheetGear.Shapes.IShape shape, BorderStyle first, BorderStyle second);
void ApplyLayout(SpreadsheetGear.Shapes.IShape shape, Range2 range);}

/// <summary>
/// This inherits the default member "Item" from IShapeCollection, so GetShapeAt and GetShapeItem
/// both take the same int index.
/// </summary>
[System.Reflection.DefaultMember("Item")]
internal interface IShapeList : IShapeCollection
{[System.Runtime.CompilerServices.SpecialName]
DrawingShapes.ShapeImpl GetShapeItem(int index);
void SetShapeLayer(LayerKind layer);}

/// <summary>
/// This has the same Reset, Count and SetShapeLayer members as IShapeList, but it does not derive
/// from IShapeCollection. Code that takes one of these cannot be given the other.
/// </summary>
internal interface IShapeSet
{void Reset();
ITextBody GetShapeEntry(int index);
void SetShapeLayer(LayerKind layer);
int Count{get;}}

internal interface IShapeColor : SpreadsheetGear.Shapes.IColorFormat
{[System.Runtime.CompilerServices.SpecialName]
ColorData GetColor();
[System.Runtime.CompilerServices.SpecialName]
void SetColor(ColorData color);}
