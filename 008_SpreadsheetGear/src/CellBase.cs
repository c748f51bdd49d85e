using System;
using SpreadsheetGear;
using SpreadsheetGear.Commands;
using SpreadsheetGear.Windows.Forms;

/// <summary>
/// The edit of a cell in place for one window. It holds the edit's context (the cell, its text,
/// where and how the edit began), the mode in byk (ᜀ while nothing is edited, then Edit, Enter or
/// the point mode ᜃ) and the two editors that show the text: the in-cell editor and the linked
/// editor (the formula bar). A derived class says what keys, commits and cancels do; this base
/// begins and ends edits and keeps both editors on one text.
/// </summary>
internal abstract class CellBase
{
    internal EditMode byk;
    private readonly EditSession session;
    private CellContext context;
    private CellEditorBase cellEditor;
    private ILinkedEditor linkedEditor;
    private bool linkedEditorHasFocus;
    private KeyFlags beginSource;
    private int suspendCount;
    private bool shown;

    /// <summary>
    /// What one edit works on: the text (a CellValue with its runs), the mode and place it began
    /// in, and whether the text is a formula.
    /// </summary>
    internal abstract class CellContext
    {
        private CellBase owner;
        private EditSession session;
        private CellValue value;
        private StatusArea area;
        private EditMode mode;
        private bool formula;
        private bool repaint;

        internal CellContext(CellBase owner, EditSession session)
        {
            this.owner = owner;
            this.session = session;
            this.value = new CellValue();
            this.repaint = true;
        }

        /// <summary>
        /// The editor of this edit.
        /// </summary>
        internal CellBase ᜌ()
        {
            return owner;
        }

        /// <summary>
        /// The window's session: it raises the edit events and draws the window.
        /// </summary>
        internal EditSession bze()
        {
            return session;
        }

        internal CellValue ᜎ()
        {
            return value;
        }

        internal string ᜏ()
        {
            return value.ᝍ();
        }

        /// <summary>
        /// New text for the edit, taken as typed text (ApplyText may amend it).
        /// </summary>
        internal void ᜀ(string text)
        {
            ApplyText(value.ᜀ(text, false));
        }

        internal void ᜀ(StatusArea area)
        {
            this.area = area;
        }

        internal void ᜀ(EditMode mode)
        {
            this.mode = mode;
        }

        /// <summary>
        /// The mode the edit begins in.
        /// </summary>
        internal EditMode ᜊ()
        {
            return mode;
        }

        /// <summary>
        /// Why the edit began, as the CellBeginEdit event reports it.
        /// </summary>
        internal CellBeginEditReason ᜋ()
        {
            if (area == StatusArea.FormulaBar)
                return CellBeginEditReason.FormulaBar;
            if ((owner.beginSource & KeyFlags.Mouse) != 0)
                return CellBeginEditReason.MouseEvent;
            if ((owner.beginSource & KeyFlags.Keyboard) != 0)
                return CellBeginEditReason.KeyEvent;
            return CellBeginEditReason.API;
        }

        internal bool ᜑ()
        {
            return formula;
        }

        internal void ᜃ(bool value)
        {
            formula = value;
        }

        /// <summary>
        /// Whether the cell is drawn again when the edit ends (a forced end leaves the window as it
        /// is).
        /// </summary>
        internal void ᜄ(bool value)
        {
            repaint = value;
        }

        /// <summary>
        /// The edit began or ended: the window draws the cell again.
        /// </summary>
        internal void bzi()
        {
            if (repaint && session != null)
                session.Update(UpdateFlags.Invalidate);
        }

        /// <summary>
        /// Layout of the in-cell editor is held while the edit is measured.
        /// </summary>
        internal void bzg()
        {
            if (owner.cellEditor != null)
                owner.cellEditor.BeginUpdate();
        }

        internal void bzh()
        {
            if (owner.cellEditor != null)
                owner.cellEditor.EndUpdate();
        }

        internal virtual bool CanEdit()
        {
            return true;
        }

        internal abstract SpreadsheetGear.Color GetBackColor();

        internal abstract SpreadsheetGear.Color GetGridlineColor();

        internal abstract SpreadsheetGear.Color GetFontColor();

        internal abstract FontSpec GetFormatInfo();

        /// <summary>
        /// The character runs of the cell's rich text, or null.
        /// </summary>
        internal abstract void GetValidationRules(out CharBuffer.NumberSection[] runs);

        internal virtual void ApplyText(CellValue value)
        {
            this.value = value;
        }

        internal virtual void Release()
        {
            owner = null;
            session = null;
        }
    }

    internal CellBase(EditSession session)
    {
        this.session = session;
        this.byk = EditMode.ᜀ;
    }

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

    internal IWorkbookWindow Window
    {
        get { return session.GetWindow(); }
    }

    /// <summary>
    /// Begins an edit of the active cell in the cell or the formula bar; null text starts from the
    /// cell's entry. True when the edit runs.
    /// </summary>
    internal abstract bool BeginEdit(StatusArea area, EditMode mode, KeyFlags source, string text);

    internal abstract EditorKind GetEditorKind();

    internal abstract bool CanBackspace();

    internal abstract bool TryBackspace();

    internal abstract bool TrySetValue(CellContext context);

    internal abstract bool TryCommitKey(KeyFlags flags);

    internal abstract SizeLevel TryCommitEdit(PanelKind2 kind, KeyFlags flags);

    internal abstract void CommitIfEditing();

    internal abstract void OnKeyDown(object sender, ViewState key);

    internal abstract void OnKeyPress(object sender, TextToken keyPress);

    internal abstract void OnKeyUp(object sender, ViewState key);

    internal abstract void OnLeave(object sender, InputEventArgs e);

    /// <summary>
    /// The context of the edit running, or null.
    /// </summary>
    internal CellContext ᜍ()
    {
        return context;
    }

    internal bool byr()
    {
        return byk != EditMode.ᜀ;
    }

    internal bool ᜠ()
    {
        return byk == EditMode.ᜃ;
    }

    internal bool bys()
    {
        return byk == EditMode.Edit;
    }

    internal bool ᜟ()
    {
        return byk == EditMode.Enter;
    }

    /// <summary>
    /// Whether the editors show the edit.
    /// </summary>
    internal bool cam()
    {
        return shown;
    }

    /// <summary>
    /// What begins the next edit (the keyboard, the mouse or none), as its context reports it.
    /// </summary>
    internal void SetBeginSource(KeyFlags source)
    {
        beginSource = source;
    }

    /// <summary>
    /// The navigation keys end the entry, or point at cells when the formula allows it.
    /// </summary>
    internal bool TryEndEdit()
    {
        if (!byr())
            return true;
        if (CanBackspace())
            return TryBackspace();
        return TryEndEditForEntry();
    }

    /// <summary>
    /// Enter and Tab: the text is entered in the cell; false while the edit goes on.
    /// </summary>
    internal bool TryEndEditForEntry()
    {
        return CommitEdit(PanelKind2.Value0, KeyFlags.None) != SizeLevel.Level3;
    }

    internal SizeLevel CommitEdit(PanelKind2 kind, KeyFlags flags)
    {
        if (!byr())
            return SizeLevel.Level0;
        return TryCommitEdit(kind, flags);
    }

    /// <summary>
    /// Escape: the edit is dropped unless a CellCancelEdit handler keeps it.
    /// </summary>
    internal bool CancelEdit()
    {
        if (!byr())
            return true;
        return TryCommitKey(KeyFlags.None);
    }

    /// <summary>
    /// Attaches the context of a new edit (the previous one is released).
    /// </summary>
    internal void ᥟ(CellContext newContext)
    {
        if (context != null && context != newContext)
            context.Release();
        context = newContext;
    }

    /// <summary>
    /// Shows the attached edit in the in-cell editor and in the linked editor.
    /// </summary>
    internal void ᥣ()
    {
        if (context == null)
            return;
        shown = true;
        EditState state = new EditState(context.ᜏ(), true, -1);
        ShapeOwner owner = ᜉ();
        IRange cell = Window.ActiveCell;
        ᜩ();
        try
        {
            if (cellEditor != null && owner != null && cell != null)
            {
                cellEditor.Attach(new CellEditorBase.CellEditorContext(owner, cell, session.GetPanelContext(), state));
                cellEditor.Show();
            }
            if (linkedEditor != null)
                linkedEditor.OnTextEditorOperationCompleted(state);
        }
        finally
        {
            ᜪ();
        }
    }

    /// <summary>
    /// The edit has ended: the editors let go of it and its context is released.
    /// </summary>
    internal void ᥠ()
    {
        shown = false;
        ᜩ();
        try
        {
            if (cellEditor != null)
            {
                cellEditor.ResetEditor();
                if (cellEditor.IsAttached)
                    cellEditor.Detach();
            }
        }
        finally
        {
            ᜪ();
        }
        CellContext ended = context;
        context = null;
        if (ended != null)
            ended.Release();
        session.Update(UpdateFlags.Invalidate);
    }

    /// <summary>
    /// The window's session: it shows messages and decides whether a failed entry may be edited
    /// again.
    /// </summary>
    internal EditSession ᜎ()
    {
        return session;
    }

    /// <summary>
    /// The window's session as the edit events and the window's keys reach it.
    /// </summary>
    internal EditSession bym()
    {
        return session;
    }

    /// <summary>
    /// The entry as it is committed.
    /// </summary>
    internal string ᜐ()
    {
        return context == null ? "" : context.ᜏ();
    }

    /// <summary>
    /// The text the editors show.
    /// </summary>
    internal string ᜏ()
    {
        return ᜐ();
    }

    /// <summary>
    /// New text from the sender (null: from the edit itself); every editor but the sender shows it,
    /// and the sender too when the edit amended it.
    /// </summary>
    internal void ᥢ(object sender, CellValue value)
    {
        if (context == null)
            return;
        context.ApplyText(value);
        // Text the edit amended (a '%' added) goes back to the sender as well.
        if (!object.ReferenceEquals(context.ᜎ(), value))
            sender = null;
        int caret = context.ᜎ().GetCaret();
        EditState state = new EditState(context.ᜏ(), true, caret);
        // The editors echo the text they are given; the echo is not typing.
        ᜩ();
        try
        {
            if (cellEditor != null && cellEditor.IsAttached)
                cellEditor.SetEditState(sender, state);
            if (linkedEditor != null && !object.ReferenceEquals(sender, linkedEditor.TextEditor))
                linkedEditor.OnTextEditorOperationCompleted(state);
        }
        finally
        {
            ᜪ();
        }
    }

    internal CommandManager ᜊ()
    {
        return session.GetPanelContext().GetCommandManager();
    }

    internal bool byq()
    {
        return linkedEditor != null;
    }

    internal ILinkedEditor byo()
    {
        return linkedEditor;
    }

    /// <summary>
    /// The text editor the user types in: the linked editor while it has the focus.
    /// </summary>
    internal ITextEditor ᥜ()
    {
        if (linkedEditor != null && (linkedEditorHasFocus || cellEditor == null))
            return linkedEditor.TextEditor;
        return cellEditor == null ? null : cellEditor.TextEditor;
    }

    /// <summary>
    /// The view model of the sheet the window shows.
    /// </summary>
    internal ShapeOwner ᜉ()
    {
        return session.GetPanTracker() as ShapeOwner;
    }

    /// <summary>
    /// Cells can be pointed at while the window shows a worksheet.
    /// </summary>
    internal bool byp()
    {
        return context != null && ᜉ() != null;
    }

    /// <summary>
    /// While suspended, text the editors report is not taken as typing (the edit itself is
    /// changing it).
    /// </summary>
    internal void ᜩ()
    {
        suspendCount++;
    }

    internal void ᜪ()
    {
        if (suspendCount > 0)
            suspendCount--;
    }

    /// <summary>
    /// The workbook set's locale (its list separator counts as an operator of a formula).
    /// </summary>
    internal CodeMap ᜣ()
    {
        return ((CalcEngine)Window.ActiveWorkbookSet).GetLocale();
    }

    /// <summary>
    /// An editor reports its text: typing while nothing is edited begins an edit of the active
    /// cell; the text becomes the edit's, and every other editor shows it.
    /// </summary>
    internal void OnTextEditorOperationCompleted(object sender, EditState changed)
    {
        if (suspendCount > 0)
            return;
        Window.GetLock();
        try
        {
            if (!byr() && !BeginEdit(StatusArea.Cell, EditMode.Enter, KeyFlags.Keyboard, ""))
                return;
            CellValue value = context.ᜎ().ᜀ(changed.Text, false);
            value.ᜁ(changed.CaretPosition);
            ᥢ(sender, value);
        }
        finally
        {
            Window.ReleaseLock();
        }
    }

    internal void OnEditorMouseDown(object sender, MouseState mouse)
    {
        linkedEditorHasFocus = linkedEditor != null && object.ReferenceEquals(sender, linkedEditor.TextEditor);
    }
}
