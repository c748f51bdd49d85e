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

    /// <summary>
    /// The edit has ended: the editor shows the active cell's entry again.
    /// </summary>
    void ᜅ();

    /// <summary>
    /// The edit's text was changed by the edit itself: the editor shows it.
    /// </summary>
    void ᜆ();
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

        /// <summary>
        /// The cell's fill, or the window colour when the cell is not filled.
        /// </summary>
        internal SpreadsheetGear.Color InteriorColor
        {
            get { return activeCell.Interior.Pattern != Pattern.None ? activeCell.Interior.Color : SpreadsheetGear.SystemColors.Window; }
        }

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

    /// <summary>
    /// The editor's layout reads the cell, so an update holds the workbook set's lock.
    /// </summary>
    internal new void BeginUpdate()
    {
        manager.Window.GetLock();
        base.BeginUpdate();
    }

    internal new void EndUpdate()
    {
        base.EndUpdate();
        manager.Window.ReleaseLock();
    }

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
        private ShapeOwner sheetOwner;

        internal ShapeEditorContext(SpreadsheetGear.Shapes.IShape drawingObject, ShapeOwner sheetOwner, EditState state)
            : base(state)
        {
            this.drawingObject = drawingObject;
            this.sheetOwner = sheetOwner;
        }

        internal SpreadsheetGear.Shapes.IShape DrawingObject { get { return drawingObject; } }

        /// <summary>
        /// The shape's fill, or the window colour when the shape is not filled.
        /// </summary>
        internal SpreadsheetGear.Color InteriorColor
        {
            get
            {
                SpreadsheetGear.Shapes.IFillFormat fill = drawingObject.Fill;
                return fill.Visible ? fill.ForeColor.RGB : SpreadsheetGear.SystemColors.Window;
            }
        }

        internal SpreadsheetGear.Color TextColor { get { return TextFont.Color; } }

        internal string TextToEdit { get { return drawingObject.TextFrame.Characters.Text; } }

        /// <summary>
        /// The text measurer that makes the editor's font; ReleaseCellFontInfo gives it back.
        /// </summary>
        internal TextMetrics CellFont { get { return sheetOwner.AcquireMetrics(); } }

        internal void ReleaseCellFontInfo()
        {
            sheetOwner.ReleaseMetrics();
        }

        /// <summary>
        /// The font of the shape's text at the sheet's zoom.
        /// </summary>
        internal FontSpec SkCellFont
        {
            get
            {
                IFont font = TextFont;
                FontSpec.FontFlags flags = FontSpec.FontFlags.None;
                if (font.Bold)
                    flags |= FontSpec.FontFlags.Bold;
                if (font.Italic)
                    flags |= FontSpec.FontFlags.Italic;
                if (font.Strikethrough)
                    flags |= FontSpec.FontFlags.Strikeout;
                int zoom = ((IWorksheet)drawingObject.Sheet).WindowInfo.Zoom;
                int sizeTwips = (int)Math.Round(font.Size * 20d * zoom / 100d);
                return new FontSpec(font.Name, sizeTwips, flags, font.Underline, 1, ColorValue.Automatic);
            }
        }

        /// <summary>
        /// The edit laid out over the shape: the editor covers the shape in the window, and the text
        /// box sits inside the text frame's margins. An editor that is not visible takes no room.
        /// </summary>
        internal EditState GetLayout(bool visible, bool includeMargins)
        {
            CellBounds bounds = new CellBounds(0, 0, 0, 0);
            CellBounds textBounds = new CellBounds(0, 0, 0, 0);
            SpreadsheetGear.Shapes.ITextFrame frame = drawingObject.TextFrame;
            if (visible)
            {
                IWorksheetWindowInfo windowInfo = ((IWorksheet)drawingObject.Sheet).WindowInfo;
                double left, top, right, bottom;
                sheetOwner.ConvertCellToPoint(windowInfo.PointsToRow(drawingObject.Top), windowInfo.PointsToColumn(drawingObject.Left), out left, out top, PaneRegion.Pane0);
                sheetOwner.ConvertCellToPoint(windowInfo.PointsToRow(drawingObject.Top + drawingObject.Height), windowInfo.PointsToColumn(drawingObject.Left + drawingObject.Width), out right, out bottom, PaneRegion.Pane0);
                bounds = new CellBounds((int)left, (int)top, (int)(right - left), (int)(bottom - top));
                double scale = drawingObject.Width > 0 ? (right - left) / drawingObject.Width : 1d;
                int marginLeft = includeMargins ? (int)(frame.MarginLeft * scale) : 0;
                int marginTop = includeMargins ? (int)(frame.MarginTop * scale) : 0;
                int marginRight = includeMargins ? (int)(frame.MarginRight * scale) : 0;
                int marginBottom = includeMargins ? (int)(frame.MarginBottom * scale) : 0;
                textBounds = new CellBounds(marginLeft, marginTop, Math.Max(0, bounds.Width() - marginLeft - marginRight), Math.Max(0, bounds.Height() - marginTop - marginBottom));
            }
            return State.WithLayout(bounds, textBounds, frame.HorizontalAlignment);
        }

        private IFont TextFont { get { return drawingObject.TextFrame.Characters.Font; } }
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
/// Runs in-place editing for one window: begins an edit of the active cell, keeps the cell editor
/// and the linked editor showing the same text, and enters the text through an entry command or
/// drops it (the edit's rules are EditableCell's).
/// </summary>
internal class EditManager : EditableCell
{
    private bool suppressEditChecks;
    private ToolKind tool;

    internal EditManager(EditSession session)
        : base(session)
    {
    }

    internal bool IsEditing { get { return byr(); } }

    internal string Text { get { return ᜐ(); } }

    /// <summary>
    /// An entry beginning with '=' is a formula and edits left-aligned.
    /// </summary>
    internal bool IsFormulaType { get { return byr() && ᜐ().StartsWith("="); } }

    internal bool IsSuppressingEditChecks() { return suppressEditChecks; }

    internal void SetSuppressingEditChecks(bool value) { suppressEditChecks = value; }

    internal ToolKind GetTool() { return tool; }

    internal void SetTool(ToolKind kind) { tool = kind; }

    internal bool IsActive() { return !byr(); }

    internal bool chz() { return byr(); }

    internal bool CanCut() { return !byr(); }

    internal bool CanCopy() { return !byr(); }

    internal bool CanPaste() { return !byr(); }

    internal bool CanClear() { return !byr(); }

    /// <summary>
    /// The font of the text selected in the editor while editing (when the editor has one), else
    /// of the active cell.
    /// </summary>
    internal IFont ᜇ()
    {
        ITextEditor editor = byr() ? ᥜ() : null;
        if (editor != null && editor.Font != null)
            return editor.Font;
        IRange cell = Window.ActiveCell;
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
    /// the cell's formula or value; other text replaces the entry, with the caret after it.
    /// </summary>
    internal override bool BeginEdit(StatusArea area, EditMode mode, KeyFlags source, string text)
    {
        if (byr())
            return true;
        ShapeOwner owner = ᜉ();
        if (owner == null || Window.ActiveWorksheet == null || Window.ActiveCell == null)
            return false;
        SetBeginSource(source);
        Window.GetLock();
        try
        {
            return TrySetValue(new CellState(this, owner, area, mode, text));
        }
        finally
        {
            Window.ReleaseLock();
        }
    }

    /// <summary>
    /// The editors' keys reach the edit under the workbook set's lock, as the view's own keys do.
    /// </summary>
    internal override void OnKeyDown(object sender, ViewState key)
    {
        Window.GetLock();
        try
        {
            base.OnKeyDown(sender, key);
        }
        finally
        {
            Window.ReleaseLock();
        }
    }

    internal override void OnKeyPress(object sender, TextToken keyPress)
    {
        Window.GetLock();
        try
        {
            base.OnKeyPress(sender, keyPress);
        }
        finally
        {
            Window.ReleaseLock();
        }
    }

    internal override void OnKeyUp(object sender, ViewState key)
    {
        Window.GetLock();
        try
        {
            base.OnKeyUp(sender, key);
        }
        finally
        {
            Window.ReleaseLock();
        }
    }

    /// <summary>
    /// Enters the text in the edited cell: Value0 in the cell, Value1 as an array formula over
    /// the selection, Value2 in every cell of the selection. False while the edit goes on.
    /// </summary>
    internal bool TryCommit(PanelKind2 kind)
    {
        return CommitEdit(kind, KeyFlags.None) != SizeLevel.Level3;
    }

    internal bool TryCommit()
    {
        return TryEndEditForEntry();
    }

    /// <summary>
    /// Drops the edit without asking (the window turns to another sheet or closes).
    /// </summary>
    internal void Cancel()
    {
        if (byr())
            TryCommitKey(KeyFlags.ᜂ);
    }
}

/// <summary>
/// Work a window postpones until its current input is done: set pending, run once.
/// </summary>
internal class CommandDispatcher
{
    private EditSession session;
    private bool pending;
    private StyleFlags pendingKind;

    internal CommandDispatcher(EditSession session)
    {
        this.session = session;
    }

    internal bool IsPending() { return pending; }

    internal void SetPending(StyleFlags kind)
    {
        pending = true;
        pendingKind = pendingKind | kind;
    }

    /// <summary>
    /// Runs the postponed refresh with the given kind added, and clears it.
    /// </summary>
    internal void Execute(StyleFlags kind)
    {
        StyleFlags run = pendingKind | kind;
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
        private StyleFlags dirty;

        /// <summary>
        /// The shape selection the view model keeps (it clears this flag when it reads it again).
        /// </summary>
        internal bool IsDirty() { return IsDirty(StyleFlags.Shapes); }

        internal bool IsDirty(StyleFlags kind) { return (dirty & kind) != 0; }

        internal void SetFlag(StyleFlags kind) { dirty = dirty | kind; }

        internal void ClearFlag(StyleFlags kind) { dirty = dirty & ~kind; }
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
    /// The active worksheet's text measurer (its workbook, zoom and formula display); with no
    /// worksheet shown, a plain measurer made on first use and kept for the session.
    /// </summary>
    internal TextMetrics GetTextMetrics()
    {
        Worksheet2 sheet = window.ActiveWorksheet as Worksheet2;
        if (sheet != null)
            return sheet.GetMetrics();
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

    /// <summary>
    /// Tells the user why an edit cannot go on.
    /// </summary>
    internal void ᜀ(string message)
    {
        SpreadsheetUiHelpers.ShowMessageBox(message, "SpreadsheetGear", LookupOptions.OK);
    }

    /// <summary>
    /// Whether a failed entry is edited again: only while the editor is still this window's and
    /// the window is there.
    /// </summary>
    internal bool ᜀ(CellBase editor)
    {
        System.Windows.Forms.Control control = window as System.Windows.Forms.Control;
        return object.ReferenceEquals(editor, editManager) && (control == null || !control.IsDisposed);
    }

    /// <summary>
    /// Raises the window's CellBeginEdit; false when a handler cancels the edit. The handler may
    /// change the entry.
    /// </summary>
    internal bool ᜀ(SpreadsheetGear.Windows.Forms.CellBeginEditReason reason, ref string entry)
    {
        SpreadsheetGear.Windows.Forms.WorkbookView view = window as SpreadsheetGear.Windows.Forms.WorkbookView;
        return view == null || view.RaiseCellBeginEdit(reason, ref entry);
    }

    /// <summary>
    /// Raises the window's CellCancelEdit; false when a handler keeps the edit going.
    /// </summary>
    internal bool ᜀ(IRange rangeSelection, IRange activeCell, ref string entry)
    {
        SpreadsheetGear.Windows.Forms.WorkbookView view = window as SpreadsheetGear.Windows.Forms.WorkbookView;
        return view == null || view.RaiseCellCancelEdit(rangeSelection, activeCell, ref entry);
    }

    /// <summary>
    /// Raises the window's CellEndEdit; false when a handler refuses the entry.
    /// </summary>
    internal bool ᜁ(IRange rangeSelection, IRange activeCell, ref string entry)
    {
        SpreadsheetGear.Windows.Forms.WorkbookView view = window as SpreadsheetGear.Windows.Forms.WorkbookView;
        return view == null || view.RaiseCellEndEdit(rangeSelection, activeCell, ref entry);
    }

    internal void ᜀ(UpdateFlags flags, StyleFlags kind)
    {
        Update(flags, kind);
    }

    internal void Update(UpdateFlags flags)
    {
        if (panTracker != null)
            panTracker.Invalidate(flags);
        window.Refresh();
    }

    internal void Update(UpdateFlags flags, StyleFlags kind)
    {
        changeState.SetFlag(kind);
        if (panTracker != null)
            panTracker.Invalidate(flags, kind);
        window.Refresh();
    }
}
