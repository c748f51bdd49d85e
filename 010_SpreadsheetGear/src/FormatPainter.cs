/*
 * Adds no behavior; the constructor forwards owner and kind to the base.
 */
#region FormatPainter

internal class FormatPainter : FormatBase
{
    #region Constructor

    internal FormatPainter
        (
        FormatOwner owner,
        ControlKind kind)
        : base(owner, kind)
    {
    }
    #endregion Constructor
}
#endregion FormatPainter
