/// <summary>
/// Mutable pair of float coordinates. IsZero is true only when both parts are exactly 0, and Empty
/// is a shared zero value. Because this is a struct, the setters change only the copy they are
/// called on, so setting through a copied value leaves the original unchanged.
/// </summary>
internal struct FloatPoint
{
    internal FloatPoint(float A_0, float A_1)
    {
        this.horizontal = A_0;
        this.vertical = A_1;
    }

    internal float Horizontal()
    {
        return this.horizontal;
    }

    internal void SetHorizontal(float A_0)
    {
        this.horizontal = A_0;
    }

    internal float Vertical()
    {
        return this.vertical;
    }

    internal void SetVertical(float A_0)
    {
        this.vertical = A_0;
    }

    internal bool IsZero()
    {
        return this.horizontal == 0f && this.vertical == 0f;
    }

    internal static readonly FloatPoint Empty = new FloatPoint(0f, 0f);

    private float horizontal;
    private float vertical;
}
