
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


internal enum ShapeKind{Shape0, Shape1, Shape2, Shape3, Shape4, Shape5, Shape6, Shape7, Shape8, Shape9, Shape10, Shape11, Shape12, Shape13, Shape14, Shape15, Shape16, Shape17, Shape18, Shape19, Shape20, Shape21, Shape22, Shape23, Shape24, Shape25, Shape26, Shape27, Shape28, Shape29, Shape30, Shape31, Shape32, Shape33, Shape34, Shape35, Shape36, Shape37, Shape38, Shape39, Shape40, Shape41, Shape42, Shape43, Shape44, Shape45, Shape46, Shape47, Shape48, Shape49, Shape50, Shape51, Shape52, Shape53}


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


/// <summary>
/// This inherits the default member "Item" from IShapeCollection, so GetShapeAt and GetShapeItem
/// both take the same int index.
/// </summary>
[System.Reflection.DefaultMember("Item")]
internal interface IShapeList : IShapeCollection
{[System.Runtime.CompilerServices.SpecialName]
DrawingShapes.ShapeImpl GetShapeItem(int index);
void SetShapeLayer(LayerKind layer);}


internal enum ToggleKind{Off, 
On,}

internal enum RoleKind{Role0, 
Role1, 
Role2,}
