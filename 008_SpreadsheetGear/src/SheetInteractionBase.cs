/// <summary>
/// Base for sheet interaction. It reaches the view, the scroll model and the key handler through
/// the owning context.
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
        return this.GetOwner().GetMouseHandler();
    }

    internal SheetAccessor GetScrollModel()
    {
        return this.GetOwner().GetScrollModel();
    }

    internal ItemInfo GetViewport()
    {
        return this.GetPaneLayout().GetItemInfo();
    }

    internal AxisSet GetPaneLayout()
    {
        return this.GetOwner().GetAxisSet();
    }

    internal IWorkbookWindow GetOwner()
    {
        return context;
    }

    internal virtual void OnReset()
    {
    }

    internal void ForwardKeyDown(KeyEvent key)
    {
        // The key handler sees the key before the view is updated for it.
        this.GetKeyHandler().OnKeyDown(key);
        this.GetSheetView().HandleLayoutChanged(key);
    }

    internal void ForwardCommand(CommandBase command)
    {
        this.GetKeyHandler().OnCommand(command);
    }

    internal void ForwardKeyUp(KeyEvent key)
    {
        this.GetKeyHandler().OnKeyUp(key);
        this.GetSheetView().HandleLayoutChanged(key);
    }

    private KeyHandlerBase GetKeyHandler()
    {
        // The key handler is looked up through the viewport on every call instead of being cached.
        return this.GetViewport().GetKeyHandler();
    }
}
