/// <summary>
/// Gives a sheet's interaction layer access to its owning workbook window and sends keyboard input
/// to the key handler, which is reached through the window's edit session and its pan tracker.
/// Subclasses report frozen and split rows and columns. For key down and key up, the key handler
/// always runs first, and only then does the window's interaction object handle the layout change
/// for the same key.
/// </summary>
internal abstract class SheetInteractionBase
{
    private IWorkbookWindow context;

    internal abstract bool IsRowFrozen();
    internal abstract bool IsColumnFrozen();
    internal abstract bool HasSplitRows();
    internal abstract bool HasSplitColumns();

    internal SheetInteractionBase(IWorkbookWindow context)
    {
        this.context = context;
    }

    internal WindowInteractionBase GetSheetView()
    {
        return this.GetOwner().Interaction;
    }

    internal EditorHost GetScrollModel()
    {
        return this.GetOwner().EditorHost;
    }

    internal PanTracker GetViewport()
    {
        return this.GetPaneLayout().GetPanTracker();
    }

    internal EditSession GetPaneLayout()
    {
        return this.GetOwner().EditSession;
    }

    internal IWorkbookWindow GetOwner()
    {
        return context;
    }

    internal virtual void OnReset()
    {
    }

    internal void ForwardKeyDown(ViewState key)
    {
        this.GetKeyHandler().OnKeyDown(key);
        this.GetSheetView().HandleLayoutChanged(key);
    }

    internal void ForwardCommand(TextToken command)
    {
        // Commands go only to the key handler; unlike key events, they trigger no layout handling
        // here.
        this.GetKeyHandler().OnCommand(command);
    }

    internal void ForwardKeyUp(ViewState key)
    {
        this.GetKeyHandler().OnKeyUp(key);
        this.GetSheetView().HandleLayoutChanged(key);
    }

    private KeyHandlerBase GetKeyHandler()
    {
        return this.GetViewport().GetViewport();
    }
}
