/// <summary>
/// A float rectangle the chart layout works in; ᜂ is the width and ᜃ the height.
/// </summary>
internal struct RectF
{
    /// <summary>
    /// Holds a float rectangle as origin plus size. Right and Bottom are derived from these four
    /// fields, and each setter changes one field without adjusting the others.
    /// </summary>
    private float x;
    private float y;
    private float width;
    private float height;

    internal RectF(float x, float y, float width, float height)
    {
        this.x = x;
        this.y = y;
        this.width = width;
        this.height = height;
    }

    internal static RectF FromLTRB(float left, float top, float right, float bottom)
    {
        // Edges become a size, e.g. left 10, top 20, right 50, bottom 80 gives width 40 and height
        // 60; edges given in reverse give a negative size.
        return new RectF(left, top, right - left, bottom - top);
    }

    internal float X() { return x; }
    internal float Y() { return y; }
    internal float Width() { return width; }
    internal float Height() { return height; }
    internal float ᜂ() { return width; }
    internal float ᜃ() { return height; }
    internal float Left() { return x; }
    internal float Top() { return y; }
    /// <summary>
    /// Computed on each call, so SetX or SetWidth also moves the right edge.
    /// </summary>
    internal float Right() { return x + width; }
    internal float Bottom() { return y + height; }
    internal void SetX(float value) { x = value; }
    internal void SetY(float value) { y = value; }
    internal void SetWidth(float value) { width = value; }
    internal void SetHeight(float value) { height = value; }
}
