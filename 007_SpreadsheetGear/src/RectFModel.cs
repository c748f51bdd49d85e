/// <summary>
/// A float rectangle. The single-letter accessors are ᜀ X, ᜁ Y, ᜂ Width, ᜃ Height, ᜄ Left,
/// ᜅ Right, ᜆ Top and ᜇ Bottom, as the drawing code reads them.
/// </summary>
internal struct RectFModel
{
    internal static readonly RectFModel kbf = new RectFModel();

    private float x;
    private float y;
    private float width;
    private float height;

    internal RectFModel(float x, float y, float width, float height)
    {
        this.x = x;
        this.y = y;
        this.width = width;
        this.height = height;
    }

    internal RectFModel(CellBounds bounds)
        : this(bounds.X(), bounds.Y(), bounds.Width(), bounds.Height())
    {
    }

    internal float ᜀ() { return x; }
    internal void ᜀ(float value) { x = value; }
    internal float ᜁ() { return y; }
    internal void ᜁ(float value) { y = value; }
    internal float ᜂ() { return width; }
    internal void ᜂ(float value) { width = value; }
    internal float ᜃ() { return height; }
    internal void ᜃ(float value) { height = value; }
    internal float ᜄ() { return x; }
    internal float ᜅ() { return x + width; }
    internal float ᜆ() { return y; }
    internal float ᜇ() { return y + height; }

    internal float Width() { return width; }
    internal float Height() { return height; }
    internal float GetLeft() { return x; }
    internal float GetTop() { return y; }
    internal float GetWidth() { return width; }
    internal float GetHeight() { return height; }

    /// <summary>
    /// Grows each side by the given amounts, keeping the centre in place.
    /// </summary>
    internal void Inflate(float dx, float dy)
    {
        x -= dx;
        y -= dy;
        width += 2 * dx;
        height += 2 * dy;
    }
}
