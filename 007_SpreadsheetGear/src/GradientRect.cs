/// <summary>
/// Four fractions of a shape's box, as DrawingML's fillToRect and tileRect give them: jtw left,
/// jtx top, jty right and jtz bottom, each measured inward from its own edge.
/// </summary>
internal struct GradientRect
{
    internal float jtw;
    internal float jtx;
    internal float jty;
    internal float jtz;

    internal GradientRect(float left, float top, float right, float bottom)
    {
        this.jtw = left;
        this.jtx = top;
        this.jty = right;
        this.jtz = bottom;
    }

    internal float Left { get { return jtw; } }
    internal float Top { get { return jtx; } }
    internal float Right { get { return jty; } }
    internal float Bottom { get { return jtz; } }

    internal bool IsEmpty()
    {
        return jtw == 0f && jtx == 0f && jty == 0f && jtz == 0f;
    }

    internal static bool AreEqual(GradientRect a, GradientRect b)
    {
        return a.jtw == b.jtw && a.jtx == b.jtx && a.jty == b.jty && a.jtz == b.jtz;
    }
}
