/// <summary>
/// Supplies the concrete host, overlay and pane objects for its ControlContext base, each built on
/// a host control taken from the base and given this instance as context. CreatePane maps the List,
/// Button and Shape kinds to their views and returns null for any other kind, so callers must
/// handle null.
/// </summary>
class ExplorerNodeFactory : ControlContext
{
    internal ExplorerNodeFactory(ExplorerHost2 host, ExplorerTheme theme) : base(host, theme)
    {
    } // ctor

    internal override ExplorerHost CreateExplorerHost()
    {
        return new ContextPane(base.GetHostControl(), this);
    } // CreateExplorerHost

    internal override IOverlay CreateOverlay()
    {
        return new NameNodeView(base.GetOverlayHost(), this);
    } // CreateOverlay

    internal override EditorPane CreatePane(PaneKind kind)
    {
        switch (kind)
        {
            case PaneKind.List:
                return new ListNodeView(base.GetPaneHost(), this);
            case PaneKind.Button:
                return new ButtonNodeView(base.GetPaneHost(), this);
            case PaneKind.Shape:
                return new ShapeClickHandler(base.GetPaneHost(), this);
            default:
                return null;
        }
    } // CreatePane
} // ExplorerNodeFactory
