/// <summary>
/// Supplies a fixed maximum index through IIndexLimits, the same value on every read.
/// </summary>
internal struct DefaultIndexLimits : IIndexLimits
{
    public int MaxIndex
    {
        get { return 2147482623; }
    }
}
