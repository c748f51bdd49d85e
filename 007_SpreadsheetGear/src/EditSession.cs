using System;
using SpreadsheetGear;
using SpreadsheetGear.Commands;

/// <summary>
/// The text of an edit in progress with its caret, and for shape text the bounds the editor takes.
/// A state is a value: With* returns a copy, so an editor can compare what it sent with what came
/// back.
/// </summary>
internal class EditState
{
    private string text;
    private bool hasCaret;
    private int caretPosition;
    private CellBounds bounds;
    private CellBounds textBoxBounds;
    private HAlign horizontalAlignment;

    internal EditState(string text, bool hasCaret, int caretPosition)
    {
        this.text = text == null ? "" : text;
        this.hasCaret = hasCaret;
        this.caretPosition = caretPosition;
        this.horizontalAlignment = HAlign.General;
    }

    internal string Text { get { return text; } }
    internal bool HasCaret { get { return hasCaret; } }

    /// <summary>
    /// -1 places the caret after the last character.
    /// </summary>
    internal int CaretPosition { get { return caretPosition; } }
    internal CellBounds Bounds { get { return bounds; } }
    internal CellBounds TextBoxBounds { get { return textBoxBounds; } }
    internal HAlign HorizontalAlignment { get { return horizontalAlignment; } }

    /// <summary>
    /// The same state with other text; with a caret the caret goes to the end of the new text.
    /// </summary>
    internal EditState WithText(string newText, bool withCaret)
    {
        EditState state = (EditState)MemberwiseClone();
        state.text = newText == null ? "" : newText;
        state.hasCaret = withCaret;
        state.caretPosition = -1;
        return state;
    }

    /// <summary>
    /// The same state laid out at the given bounds.
    /// </summary>
    internal EditState WithLayout(CellBounds bounds, CellBounds textBoxBounds, HAlign horizontalAlignment)
    {
        EditState state = (EditState)MemberwiseClone();
        state.bounds = bounds;
        state.textBoxBounds = textBoxBounds;
        state.horizontalAlignment = horizontalAlignment;
        return state;
    }

    /// <summary>
    /// Whether the other state shows the same text with the same caret.
    /// </summary>
    internal bool ᜃ(EditState other)
    {
        return other != null && string.Equals(text, other.text) && hasCaret == other.hasCaret && (!hasCaret || caretPosition == other.caretPosition);
    }

    /// <summary>
    /// A layout state is handed out for one read; nothing is held, so releasing frees nothing.
    /// </summary>
    internal void Release()
    {
    }
}

/// <summary>
/// The other editor of the same text: the formula bar, which shows and edits what the cell
/// editor edits.
/// </summary>
internal interface ILinkedEditor
{
    ITextEditor TextEditor { get; }
    void OnTextEditorOperationCompleted(EditState state);
}

/// <summary>
/// An overlay the edit manager shows over the view while something is edited in place.
/// </summary>
internal abstract class ElementBase
{
    private ElementContext context;
    private int updateCount;

    /// <summary>
    /// What the overlay edits, handed to it by Attach and taken back by Detach.
    /// </summary>
    internal abstract class ElementContext
    {
        private EditState state;

        internal ElementContext(EditState state)
        {
            this.state = state;
        }

        internal EditState State { get { return state; } }

        internal void SetState(EditState value)
        {
            state = value;
        }
    }

    internal ElementContext CurrentContext { get { return context; } }

    internal bool IsAttached { get { return context != null; } }

    /// <summary>
    /// Layout follows the text only while no update is open and the overlay is attached.
    /// </summary>
    internal bool IsFullyVisible { get { return context != null && updateCount == 0; } }

    internal void BeginUpdate() { updateCount++; }

    internal void EndUpdate() { if (updateCount > 0) updateCount--; }

    internal virtual void Attach(ElementContext context)
    {
        this.context = context;
    }

    internal virtual void Detach()
    {
        context = null;
    }

    internal virtual void ReleaseResources()
    {
        context = null;
    }

    internal abstract ITextEditor TextEditor { get; }

    internal bool OwnsSender(object sender)
    {
        return sender != null && object.ReferenceEquals(sender, TextEditor);
    }
}

/// <summary>
/// The in-place editor of the active cell. The edit manager owns the text; the editor shows it and
/// reports every change back.
/// </summary>
internal abstract class CellEditorBase : ElementBase
{
    private EditManager manager;
    private bool shown;

    internal class CellEditorContext : ElementContext
    {
        private ShapeOwner sheetOwner;
        private IRange activeCell;
        private PanelContext panelContext;

        internal CellEditorContext(ShapeOwner sheetOwner, IRange activeCell, PanelContext panelContext, EditState state)
            : base(state)
        {
            this.sheetOwner = sheetOwner;
            this.activeCell = activeCell;
            this.panelContext = panelContext;
        }

        internal ShapeOwner SheetOwner { get { return sheetOwner; } }
        internal IRange ActiveCell { get { return activeCell; } }
        internal PanelContext PanelContext { get { return panelContext; } }

        internal SpreadsheetGear.Color InteriorColor { get { return activeCell.Interior.Color; } }

        /// <summary>
        /// The text measurer that makes the editor's font; ReleaseCellFontInfo gives it back.
        /// </summary>
        internal TextMetrics CellFont { get { return sheetOwner.AcquireMetrics(); } }

        /// <summary>
        /// The active cell's font at the sheet's zoom.
        /// </summary>
        internal FontSpec SkCellFont
        {
            get
            {
                IFont font = activeCell.Font;
                FontSpec.FontFlags flags = FontSpec.FontFlags.None;
                if (font.Bold)
                    flags |= FontSpec.FontFlags.Bold;
                if (font.Italic)
                    flags |= FontSpec.FontFlags.Italic;
                if (font.Strikethrough)
                    flags |= FontSpec.FontFlags.Strikeout;
                int zoom = activeCell.Worksheet.WindowInfo.Zoom;
                int sizeTwips = (int)Math.Round(font.Size * 20d * zoom / 100d);
                return new FontSpec(font.Name, sizeTwips, flags, font.Underline, 1, ColorValue.Automatic);
            }
        }

        internal void ReleaseCellFontInfo()
        {
            sheetOwner.ReleaseMetrics();
        }
        internal SpreadsheetGear.Color TextColor { get { return activeCell.Font.Color; } }

        /// <summary>
        /// The alignment of the cell's merge area as the editor should place its text.
        /// </summary>
        internal void GetRangeAlignment(out HAlign horizontal, out VAlign vertical, out bool wrapText)
        {
            IRange area = activeCell.MergeArea;
            horizontal = area.HorizontalAlignment;
            vertical = area.VerticalAlignment;
            wrapText = area.WrapText;
        }
    }

    internal CellEditorBase(EditManager manager)
    {
        this.manager = manager;
    }

    internal EditManager Manager { get { return manager; } }

    internal CellEditorContext Context { get { return (CellEditorContext)CurrentContext; } }

    internal CellEditorContext Session { get { return Context; } }

    internal object WorkbookView { get { return manager.Window; } }

    internal object ParentControl { get { return manager.Window; } }

    internal PanelContext Lockable { get { return Context == null ? null : Context.PanelContext; } }

    internal bool ShouldBeVisible { get { return shown && IsAttached; } }

    internal ILinkedEditor LinkedEditor { get { return manager.LinkedEditor; } }

    internal bool HasLinkedEditor { get { return manager.LinkedEditor != null; } }

    /// <summary>
    /// While the user types in the linked editor, that one is the text editor of the edit.
    /// </summary>
    internal bool UsesLinkedEditor { get { return HasLinkedEditor && manager.LinkedEditorHasFocus; } }

    internal abstract RepeatMode EditorKind { get; }

    internal abstract void UpdateVisibility(bool updateTextEditor);

    internal virtual void Show()
    {
        shown = true;
        UpdateVisibility(true);
    }

    internal virtual void ResetEditor()
    {
        shown = false;
    }

    internal override void Detach()
    {
        shown = false;
        base.Detach();
    }

    /// <summary>
    /// Keys the manager has no use for go to the text box.
    /// </summary>
    internal virtual void PreProcessKey(object sender, TextToken keyPress)
    {
        manager.OnKeyPress(sender, keyPress);
    }

    internal abstract void SetEditState(object sender, EditState state);

    internal void OnMouseDown(object sender, MouseState mouse)
    {
        manager.OnEditorMouseDown(sender, mouse);
    }
}

/// <summary>
/// The in-place editor of a shape's text.
/// </summary>
internal abstract class ShapeEditorBase : ElementBase
{
    private EditManager manager;
    private bool shown;

    internal class ShapeEditorContext : ElementContext
    {
        private SpreadsheetGear.Shapes.IShape drawingObject;

        internal ShapeEditorContext(SpreadsheetGear.Shapes.IShape drawingObject, EditState state)
            : base(state)
        {
            this.drawingObject = drawingObject;
        }

        internal SpreadsheetGear.Shapes.IShape DrawingObject { get { return drawingObject; } }
    }

    internal ShapeEditorBase(EditManager manager)
    {
        this.manager = manager;
    }

    internal EditManager Manager { get { return manager; } }

    internal ShapeEditorContext Context { get { return (ShapeEditorContext)CurrentContext; } }

    internal object WorkbookView { get { return manager.Window; } }

    internal object ParentControl { get { return manager.Window; } }

    internal bool ShouldBeVisible { get { return shown && IsAttached; } }

    internal abstract RepeatMode EditorKind { get; }

    internal abstract void UpdateVisibility(bool updateTextEditor);

    internal virtual void Show()
    {
        shown = true;
        UpdateVisibility(true);
    }

    internal virtual void ResetEditor()
    {
        shown = false;
    }

    internal abstract void SetEditState(object sender, EditState state);
}

/// <summary>
/// Runs in-place editing for one window: starts an edit of the active cell, keeps the cell editor
/// and the linked editor showing the same text, and commits the text as an entry command or drops
/// it.
/// </summary>
internal class EditManager
{
    private EditSession session;
    private CellEditorBase cellEditor;
    private ILinkedEditor linkedEditor;
    private bool linkedEditorHasFocus;
    private EditState state;
    private IRange editCell;
    private StatusArea editArea;
    private EditMode editMode;
    private bool editing;
    private bool suppressEditChecks;
    private ToolKind tool;

    internal EditManager(EditSession session)
    {
        this.session = session;
    }

    internal IWorkbookWindow Window { get { return session.GetWindow(); } }

    internal CellEditorBase CellEditor
    {
        get { return cellEditor; }
        set { cellEditor = value; }
    }

    internal ILinkedEditor LinkedEditor
    {
        get { return linkedEditor; }
        set { linkedEditor = value; }
    }

    internal bool LinkedEditorHasFocus
    {
        get { return linkedEditorHasFocus; }
        set { linkedEditorHasFocus = value; }
    }

    internal bool IsEditing { get { return editing; } }

    internal string Text { get { return state == null ? "" : state.Text; } }

    /// <summary>
    /// An entry beginning with '=' is a formula and edits left-aligned.
    /// </summary>
    internal bool IsFormulaType { get { return editing && state.Text.StartsWith("="); } }

    internal bool IsSuppressingEditChecks() { return suppressEditChecks; }

    internal void SetSuppressingEditChecks(bool value) { suppressEditChecks = value; }

    internal ToolKind GetTool() { return tool; }

    internal void SetTool(ToolKind kind) { tool = kind; }

    internal bool IsActive() { return !editing; }

    internal bool chz() { return editing; }

    internal bool ᜟ() { return !editing; }

    internal bool CanCut() { return !editing; }

    internal bool CanCopy() { return !editing; }

    internal bool CanPaste() { return !editing; }

    internal bool CanClear() { return !editing; }

    /// <summary>
    /// The font of the cell being edited, or of the active cell.
    /// </summary>
    internal IFont ᜇ()
    {
        IRange cell = editing ? editCell : Window.ActiveCell;
        return cell == null ? null : cell.Font;
    }

    /// <summary>
    /// Starts editing the active cell: with keepEntry the cell's formula or value is the starting
    /// text, otherwise the text starts empty (the first typed key replaces the entry).
    /// </summary>
    internal bool BeginEdit(bool keepEntry)
    {
        return BeginEdit(StatusArea.Cell, keepEntry ? EditMode.Edit : EditMode.Enter, KeyFlags.Keyboard, keepEntry ? null : "");
    }

    /// <summary>
    /// Starts editing the active cell in the cell or in the formula bar. Null text starts from
    /// the cell's formula or value; other text replaces the entry, with the caret after it. In
    /// Enter mode the arrow keys end the entry, in Edit mode they move the caret.
    /// </summary>
    internal bool BeginEdit(StatusArea area, EditMode mode, KeyFlags source, string text)
    {
        if (editing)
            return true;
        IRange cell = Window.ActiveCell;
        if (cell == null || Window.ActiveWorksheet == null)
            return false;
        editCell = cell;
        editArea = area;
        editMode = mode;
        state = new EditState(text == null ? cell.Formula : text, true, -1);
        editing = true;
        if (cellEditor != null)
        {
            cellEditor.Attach(new CellEditorBase.CellEditorContext(session.GetPanTracker() as ShapeOwner, cell, session.GetPanelContext(), state));
            cellEditor.Show();
        }
        if (linkedEditor != null)
            linkedEditor.OnTextEditorOperationCompleted(state);
        return true;
    }

    internal StatusArea EditArea { get { return editArea; } }

    internal EditMode Mode { get { return editMode; } }

    /// <summary>
    /// Commits the text to the edited cell through an entry command: Value0 enters it in the
    /// cell, Value1 as an array formula over the selection, Value2 in every cell of the
    /// selection. False when the command fails, in which case editing goes on.
    /// </summary>
    internal bool TryCommit(PanelKind2 kind)
    {
        if (!editing)
            return true;
        IRange selection = Window.RangeSelection;
        CellCommands.EnterEntryCommand command = new CellCommands.EnterEntryCommand(selection == null ? editCell : selection, editCell, state.Text, kind);
        if (!Window.ExecuteCommand(command))
            return false;
        EndEdit();
        return true;
    }

    internal bool TryCommit()
    {
        return TryCommit(PanelKind2.Value0);
    }

    internal void Cancel()
    {
        if (editing)
            EndEdit();
    }

    private void EndEdit()
    {
        editing = false;
        editCell = null;
        state = null;
        if (cellEditor != null)
        {
            cellEditor.ResetEditor();
            if (cellEditor.IsAttached)
                cellEditor.Detach();
        }
        if (linkedEditor != null)
            linkedEditor.OnTextEditorOperationCompleted(new EditState(Window.ActiveCell == null ? "" : Window.ActiveCell.Formula, false, 0));
        session.Update(UpdateFlags.Invalidate);
    }

    /// <summary>
    /// Enter and Tab commit and move, Ctrl+Enter fills the selection, Escape drops the edit; in
    /// Enter mode an arrow key commits and moves that way.
    /// </summary>
    internal void OnKeyDown(object sender, ViewState key)
    {
        if (!editing)
            return;
        switch (key.Key)
        {
            case Key.Enter:
                if (key.ᜀ())
                    return;
                if (TryCommit(key.ᜁ() ? PanelKind2.Value2 : PanelKind2.Value0) && !key.ᜁ())
                    MoveActiveCell(key.ᜄ() ? -1 : 1, 0);
                key.Handled(true);
                key.SuppressKeyPress(true);
                break;
            case Key.Tab:
                if (TryCommit())
                    MoveActiveCell(0, key.ᜄ() ? -1 : 1);
                key.Handled(true);
                key.SuppressKeyPress(true);
                break;
            case Key.Escape:
                Cancel();
                key.Handled(true);
                key.SuppressKeyPress(true);
                break;
            case Key.Left:
            case Key.Right:
            case Key.Up:
            case Key.Down:
                if (editMode != EditMode.Enter || editArea != StatusArea.Cell)
                    return;
                if (TryCommit())
                {
                    if (key.Key == Key.Left || key.Key == Key.Right)
                        MoveActiveCell(0, key.Key == Key.Left ? -1 : 1);
                    else
                        MoveActiveCell(key.Key == Key.Up ? -1 : 1, 0);
                }
                key.Handled(true);
                break;
        }
    }

    internal void OnKeyUp(object sender, ViewState key)
    {
    }

    internal void OnKeyPress(object sender, TextToken keyPress)
    {
    }

    internal void OnEditorMouseDown(object sender, MouseState mouse)
    {
        linkedEditorHasFocus = linkedEditor != null && object.ReferenceEquals(sender, linkedEditor.TextEditor);
    }

    /// <summary>
    /// A change in one editor is shown in the other: the sender is never rewritten.
    /// </summary>
    internal void OnTextEditorOperationCompleted(object sender, EditState changed)
    {
        if (!editing)
            BeginEdit(false);
        if (!editing)
            return;
        state = changed;
        if (cellEditor != null && cellEditor.IsAttached && !cellEditor.OwnsSender(sender))
            cellEditor.SetEditState(sender, changed);
        if (linkedEditor != null && !object.ReferenceEquals(sender, linkedEditor.TextEditor))
            linkedEditor.OnTextEditorOperationCompleted(changed);
    }

    private void MoveActiveCell(int rows, int columns)
    {
        IRange cell = Window.ActiveCell;
        if (cell == null)
            return;
        IWorksheet sheet = cell.Worksheet;
        int row = Math.Max(0, Math.Min(sheet.Workbook.WorkbookSet.MaxRows - 1, cell.Row + rows));
        int column = Math.Max(0, Math.Min(sheet.Workbook.WorkbookSet.MaxColumns - 1, cell.Column + columns));
        sheet.Cells[row, column].Select();
    }
}

/// <summary>
/// Work a window postpones until its current input is done: set pending, run once.
/// </summary>
internal class CommandDispatcher
{
    private EditSession session;
    private bool pending;
    private RefreshFlags pendingKind;

    internal CommandDispatcher(EditSession session)
    {
        this.session = session;
    }

    internal bool IsPending() { return pending; }

    internal void SetPending(RefreshFlags kind)
    {
        pending = true;
        pendingKind = pendingKind | kind;
    }

    /// <summary>
    /// Runs the postponed refresh with the given kind added, and clears it.
    /// </summary>
    internal void Execute(RefreshFlags kind)
    {
        RefreshFlags run = pendingKind | kind;
        pending = false;
        pendingKind = 0;
        session.Update(UpdateFlags.Invalidate, run);
    }
}

/// <summary>
/// The modifier keys the pointer tools read: Control adds to a selection and zooms with the wheel,
/// Shift extends a selection.
/// </summary>
internal class HostSettings
{
    internal bool ScrollEnabled
    {
        get { return (System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) != 0; }
    }

    internal bool ZoomEnabled
    {
        get { return (System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Shift) != 0; }
    }
}

/// <summary>
/// One window's editing session: the window, the workbook set's UI manager, the view model of the
/// active sheet, the edit manager, and the layout of the grid inside the window.
/// </summary>
internal class EditSession
{
    private IWorkbookWindow window;
    private PanelContext panelContext;
    private PanTracker panTracker;
    private SheetInteractionBase keyRouter;
    private EditManager editManager;
    private CommandDispatcher dispatcher;
    private RefreshTracker refreshTracker;
    private TextMetrics textMetrics;
    private ChangeState changeState;
    private int left;
    private int top;
    private int right;
    private int bottom;
    private int barTop;
    private int barHeight;
    private int splitPosition;

    /// <summary>
    /// Which parts of the window's cached state are out of date.
    /// </summary>
    internal class ChangeState
    {
        private RefreshFlags dirty;

        internal bool IsDirty() { return dirty != 0; }

        internal bool IsDirty(RefreshFlags kind) { return (dirty & kind) != 0; }

        internal void SetFlag(RefreshFlags kind) { dirty = dirty | kind; }

        internal void ClearFlag(RefreshFlags kind) { dirty = dirty & ~kind; }
    }

    internal EditSession(IWorkbookWindow window, PanelContext panelContext)
    {
        this.window = window;
        this.panelContext = panelContext;
        editManager = new EditManager(this);
        dispatcher = new CommandDispatcher(this);
        refreshTracker = new RefreshTracker();
        changeState = new ChangeState();
    }

    internal IWorkbookWindow GetWindow() { return window; }

    internal PanelContext GetPanelContext() { return panelContext; }

    internal void SetPanelContext(PanelContext value) { panelContext = value; }

    internal EditManager GetEditManager() { return editManager; }

    /// <summary>
    /// The view model of the active sheet; null while no sheet is shown.
    /// </summary>
    internal PanTracker PanTracker
    {
        get { return panTracker; }
        set { panTracker = value; }
    }

    internal PanTracker GetPanTracker() { return panTracker; }

    /// <summary>
    /// Hands the window's keys to the key handler of the view model; made on first use.
    /// </summary>
    internal SheetInteractionBase GetKeyRouter()
    {
        if (keyRouter == null)
            keyRouter = new ViewKeyRouter(window);
        return keyRouter;
    }

    /// <summary>
    /// The view model committed a new selection: the window reports it and updates what shows
    /// the selection.
    /// </summary>
    internal void SelectionChanged()
    {
        window.PerformAction(ActionKind.Value28);
    }

    internal CommandDispatcher GetDispatcher() { return dispatcher; }

    internal RefreshTracker GetRefreshTracker() { return refreshTracker; }

    internal ChangeState GetChangeState() { return changeState; }

    /// <summary>
    /// The text measurer is made on first use and kept for the session.
    /// </summary>
    internal TextMetrics GetTextMetrics()
    {
        if (textMetrics == null)
            textMetrics = new GdiPainter();
        return textMetrics;
    }

    /// <summary>
    /// A renderer on the text measurer's own surface, for layout and hit tests.
    /// </summary>
    internal ShapeRenderer CreateRenderer()
    {
        TextMetrics metrics = GetTextMetrics();
        return CreateRenderer(((GdiPainter)metrics).Surface);
    }

    /// <summary>
    /// A renderer drawing on the given surface (the window's paint surface), clipped to it.
    /// </summary>
    internal ShapeRenderer CreateRenderer(System.Drawing.Graphics graphics)
    {
        GraphicsContext context = new GraphicsContext();
        context.Update(graphics, GetTextMetrics(), false, false, false);
        context.SetClipping(true);
        return context;
    }

    /// <summary>
    /// Places the grid inside the window: its edges, and the strip of tabs and scroll bar below it.
    /// </summary>
    internal void SetLayout(int left, int top, int right, int bottom, int barTop, int barHeight, int splitPosition)
    {
        this.left = left;
        this.top = top;
        this.right = right;
        this.bottom = bottom;
        this.barTop = barTop;
        this.barHeight = barHeight;
        this.splitPosition = splitPosition;
    }

    internal int GetLeft() { return left; }
    internal int GetTop() { return top; }
    internal int GetRight() { return right; }
    internal int GetBottom() { return bottom; }
    internal int GetBarTop() { return barTop; }
    internal int GetBarHeight() { return barHeight; }
    internal int GetSplitPosition() { return splitPosition; }
    internal int GetTotalWidth() { return right - left; }

    /// <summary>
    /// Runs a command for the window; with refresh the window is repainted when it succeeds.
    /// </summary>
    internal bool ᜀ(Command command, bool refresh)
    {
        command.WorkbookView = window;
        bool result = panelContext.GetCommandManager().Execute(command);
        if (result && refresh)
            Update(UpdateFlags.Invalidate);
        return result;
    }

    internal void ᜀ(UpdateFlags flags)
    {
        Update(flags);
    }

    internal void ᜀ(UpdateFlags flags, RefreshFlags kind)
    {
        Update(flags, kind);
    }

    internal void Update(UpdateFlags flags)
    {
        if (panTracker != null)
            panTracker.Invalidate(flags);
        window.Refresh();
    }

    internal void Update(UpdateFlags flags, RefreshFlags kind)
    {
        changeState.SetFlag(kind);
        if (panTracker != null)
            panTracker.Invalidate(flags, kind);
        window.Refresh();
    }
}
