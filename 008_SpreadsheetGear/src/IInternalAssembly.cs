/*
 * Declares internal contracts between the workbook view layer and its window, editor, form-control
 * and shape-selection parts. Each interface only names members, so all behavior lives in the types
 * that implement them. IWindow covers placement, bounds, settings and show, hide and activate
 * control, and ICaptionedWindow adds a level, title and subtitle on top of it. IEditorControl
 * hands out an ITextEditor through its Editor property, which links the two editing contracts.
 */
using System.Collections.Generic;
using SpreadsheetGear.Shapes;

#region internal interface ISessionState

internal interface ISessionState
{
	bool IsBusy();
	void Reset();
	/// <summary>
	/// TryApply follows the Try pattern: it returns a bool and passes the resulting tool back
	/// through the out parameter.
	/// </summary>
	bool TryApply(out SheetToolBase result, SheetToolBase current, bool force);
	bool IsComplete();
	void Apply(UpdateFlags flags);
}

#endregion

//****************************************************************
#region internal interface IWindow

internal interface IWindow
{
	dt Placement { get; set; }
	string Caption { get; }
	void Close();
	/// <summary>
	/// GetBounds returns position, outer size, client size and the maximized state in one call
	/// through seven out parameters, while SetBounds takes only the four outer values.
	/// </summary>
	void GetBounds(out int x, out int y, out int width, out int height, out int clientWidth, out int clientHeight, out bool isMaximized);
	void LoadSettings();
	void Hide();
	void Refresh();
	void SaveSettings();
	void SetBounds(int x, int y, int width, int height);
	void Show();
	void Activate(object owner);
	void Attach(object owner, ឬ args);
	void Detach(object owner, ឯ args);
	/// <summary>
	/// Bottom and Right have only getters, so moving those edges goes through Top, Left, Height,
	/// Width or SetBounds.
	/// </summary>
	int Bottom { get; }
	int Height { get; set; }
	int Left { get; set; }
	int Right { get; }
	int Top { get; set; }
	int Width { get; set; }
}

#endregion

//****************************************************************
#region internal interface ICaptionedWindow : IWindow

internal interface ICaptionedWindow : IWindow
{
	/// <summary>
	/// Level is read-only here, and SetLevel is this interface's only way to change it.
	/// </summary>
	int Level { get; }
	string Title { get; }
	string Subtitle { get; }
	void SetLevel(int index);
}

#endregion

//****************************************************************
#region internal interface IFormControlHost

internal interface IFormControlHost
{
	/// <summary>
	/// Both border widths for the given form control type come back through out parameters.
	/// </summary>
	void GetControlSize(SpreadsheetGear.Shapes.FormControlType formControlType, out double raisedBorderWidth, out double sunkenBorderWidth);
	CellBounds GetSelection();
	SheetState FindControl(co control);
	void Clear();
	SheetState AddControl(string name, ConfirmationEvent confirmation);
	void RemoveControl(string name);
	SheetState GetControlByKind(ᜍ kind);
	/// <summary>
	/// ExportControl returns a SheetState and also passes a text message back through its out
	/// parameter.
	/// </summary>
	SheetState ExportControl(cr control, string path, bool overwrite, out string message);
	IApplicationWindow CreateBinding(object source);
	IApplicationWindow CreateLink(object source, object target);
}

#endregion

//****************************************************************
#region internal interface IDocumentView

internal interface IDocumentView
{
	EditableCell GetContext();
	ᝢ GetSettings();
}

#endregion

//****************************************************************
#region internal interface INodeCollection

internal interface INodeCollection
{
	/// <summary>
	/// Children has a setter, so the whole list can be replaced, while Parent is read-only and is
	/// changed only through SetParent.
	/// </summary>
	System.Collections.Generic.List<ColorEntry> Children { get; set; }
	string Name { get; set; }
	ColorEntry Parent { get; }
	void SetParent(ColorEntry parent);
}

#endregion


//****************************************************************
#region internal interface ITextEditor

internal interface ITextEditor : IUiThreadTarget
{
	/// <summary>
	/// ITextEditor also inherits the IUiThreadTarget contract. The selection is read through
	/// SelectionStart and SelectionLength, and Select(start, length) sets both in one call.
	/// </summary>
	bool HasSelection { get; }
	SpreadsheetGear.IFont Font { get; }
	int SelectionLength { get; }
	int SelectionStart { get; }
	void Undo();
	void Cut();
	void Copy();
	void Paste();
	void Delete();
	void Select(int start, int length);
	void Insert(CellValue value);
	bool ReadOnly { get; }
	void InsertNewLine();
	void SelectAll();
	void SetTextFromEditor(EditState state);
}

#endregion

//****************************************************************
#region internal interface IEditorControl

internal interface IEditorControl
{
	string Label { get; }
	/// <summary>
	/// Editor exposes the ITextEditor behind this control, and both interfaces declare
	/// Insert(CellValue).
	/// </summary>
	ITextEditor Editor { get; }
	object Context { get; }
	string Value { get; set; }
	bool IsDisposed { get; }
	PanelContext Bounds { get; set; }
	void Focus();
	void Resize();
	void Bind(object sender, ឯ args);
	void Release();
	void Insert(CellValue value);
}
#endregion

//****************************************************************
#region internal interface IShapeSelector

internal interface IShapeSelector
{
	void ClearSelection();
	void SelectAt(int buttonIndex, int commandIndex);
	void MoveBy(int x, int y);
	ShapeBase GetShapeInfo(SpreadsheetGear.Shapes.IShape shape);
	void Deselect();
	TextMetrics GetShapeBounds();
	/// <summary>
	/// HitTest takes an x value and passes y back through its out parameter, along with the
	/// CellBounds it returns.
	/// </summary>
	CellBounds HitTest(SpreadsheetGear.Shapes.IShape shape, int x, out int y);
	List<ShapeSnapshot> ListShapes(SpreadsheetGear.Shapes.IShapeRange shapeRange);
	/// <summary>
	/// GetLockState passes two flags back through out parameters, one for the ribbon and one for
	/// the document.
	/// </summary>
	void GetLockState(SpreadsheetGear.Shapes.IShape shape, out bool isInRibbon, out bool isInDocument);
	SpreadsheetGear.Shapes.IShapes Shapes();
	SpreadsheetGear.Shapes.IShapeRange Selection();
	void Group();
	void SetSelected(SpreadsheetGear.Shapes.IShapeRange shapeRange, bool updateLayout);
	void Remove(SpreadsheetGear.Shapes.IShape shape);
	void Attach(UpdateFlags flags);
	/// <summary>
	/// TryMove takes a shape range, a List&lt;ShapeSnapshot&gt; (the element type ListShapes
	/// returns), x and y values, the button, the click count and a MoveMode, and reports success as
	/// a bool.
	/// </summary>
	bool TryMove(SpreadsheetGear.Shapes.IShapeRange shapeRange, List<ShapeSnapshot> items, int x, int y, int button, int clicks, MoveMode moveMode);
}

#endregion
