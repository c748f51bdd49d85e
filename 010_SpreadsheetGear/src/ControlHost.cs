/*
 * Adds no behavior; the constructor passes owner and kind to the base.
 */
#region ControlHost

internal class ControlHost : ControlHostBase
{
    #region Constructor

    internal ControlHost
        (
        ControlOwner owner,
        ControlKind kind)
        : base(owner, kind)
    {
    }
    #endregion Constructor
}
#endregion ControlHost
