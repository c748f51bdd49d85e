/*
 * Paints a WorkbookView control: Render fetches the view from the base class and passes it, with
 * both paint arguments in their given order, to EventHelpers.ᜀ.
 */
#region WorkbookViewControl

internal class WorkbookViewControl : ControlRendererBase
{
    #region Constructor

    internal WorkbookViewControl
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
        // Casting through object compiles whatever the base call's static type is, and throws
        // InvalidCastException if the object is not a WorkbookView.
        return (SpreadsheetGear.Windows.Forms.WorkbookView)(object)base.ᜧ();
    }
    #endregion Private Methods
    #endregion Methods
}
#endregion WorkbookViewControl
