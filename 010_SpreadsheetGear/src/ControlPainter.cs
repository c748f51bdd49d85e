/*
 * Adds no behavior of its own; the constructor hands owner and kind to the base.
 */
#region ControlPainter

internal class ControlPainter : ControlBase
{
    #region Constructor

    internal ControlPainter
        (
        ControlOwner owner,
        ControlKind kind)
        : base(owner, kind)
    {
    }
    #endregion Constructor
}
#endregion ControlPainter
