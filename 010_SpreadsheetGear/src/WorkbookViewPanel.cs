/*
 * Paints a WorkbookView in a panel renderer: Render fetches the view from the base class and
 * passes it, with both paint arguments in order, to EventHelpers.ᜀ.
 */
#region WorkbookViewPanel

internal class WorkbookViewPanel : PanelRendererBase
{
    #region Constructor

    internal WorkbookViewPanel
        (
        ControlOwner owner,
        ControlKind kind)
        : base(owner, kind)
    {
    }
    #endregion Constructor

    #region Methods

    #region Protected Methods

    protected override void Render(PaintArgs first, PaintArgs second)
    {
        EventHelpers.ᜀ(this.GetWorkbookView(), first, second);
    }
    #endregion Protected Methods

    #region Private Methods

    private SpreadsheetGear.Windows.Forms.WorkbookView GetWorkbookView()
    {
        // The intermediate object cast makes this compile for any static return type, and it fails
        // at run time unless the object is a WorkbookView.
        return (SpreadsheetGear.Windows.Forms.WorkbookView)(object)base.ᜧ();
    }
    #endregion Private Methods
    #endregion Methods
}
#endregion WorkbookViewPanel
