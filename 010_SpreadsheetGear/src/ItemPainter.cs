/*
 * Adds no behavior; the constructor forwards owner and kind to the base.
 */
#region ItemPainter

internal class ItemPainter : ItemRendererBase
{
    #region Constructor

    internal ItemPainter
        (
        ControlOwner owner,
        ControlKind kind)
        : base(owner, kind)
    {
    }
    #endregion Constructor
}
#endregion ItemPainter
