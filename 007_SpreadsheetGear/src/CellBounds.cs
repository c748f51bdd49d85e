using System;

/// <summary>
/// An integer rectangle in view pixels (or cells): X/Y are the left/top edge, Right/Bottom lie one
/// past the last column/row, as in System.Drawing.Rectangle. The single-letter members are the
/// accessors the drawing code calls: ᜀ X, ᜁ Y, ᜂ Width, ᜃ Height, ᜅ Right, ᜇ Bottom.
/// </summary>
internal struct CellBounds
{
    internal static readonly CellBounds kba = new CellBounds();
    internal static readonly CellBounds isv = new CellBounds();
    internal static readonly CellBounds Empty = new CellBounds();

    private int x;
    private int y;
    private int width;
    private int height;

    internal CellBounds(int x, int y, int width, int height)
    {
        this.x = x;
        this.y = y;
        this.width = width;
        this.height = height;
    }

    internal static CellBounds ᜀ(int left, int top, int right, int bottom)
    {
        return new CellBounds(left, top, right - left, bottom - top);
    }

    internal static CellBounds ᜀ(RectF rect)
    {
        return FromRect(rect);
    }

    /// <summary>
    /// Rounds each edge of a float rectangle to the nearest pixel.
    /// </summary>
    internal static CellBounds FromRect(RectF rect)
    {
        return ᜀ((int)Math.Round(rect.Left()), (int)Math.Round(rect.Top()), (int)Math.Round(rect.Right()), (int)Math.Round(rect.Bottom()));
    }

    internal static CellBounds FromRectF(RectFModel rect)
    {
        return ᜀ((int)Math.Round(rect.ᜄ()), (int)Math.Round(rect.ᜆ()), (int)Math.Round(rect.ᜅ()), (int)Math.Round(rect.ᜇ()));
    }

    internal static bool AreDifferent(CellBounds a, CellBounds b)
    {
        return !a.Equals(b);
    }

    /// <summary>
    /// True when <paramref name="inner"/> reaches outside <paramref name="outer"/> on any side.
    /// </summary>
    internal static bool Exceeds(CellBounds inner, CellBounds outer)
    {
        return inner.x < outer.x || inner.y < outer.y || inner.Right() > outer.Right() || inner.Bottom() > outer.Bottom();
    }

    internal int ᜀ() { return x; }
    internal void ᜀ(int value) { x = value; }
    internal bool ᜀ(int px, int py) { return Contains(px, py); }
    internal int ᜁ() { return y; }
    internal void ᜁ(int value) { y = value; }
    internal void ᜁ(int dx, int dy) { Inflate(dx, dy); }
    internal int ᜂ() { return width; }
    internal void ᜂ(int value) { width = value; }
    internal void ᜂ(int dx, int dy) { Offset(dx, dy); }
    internal bool ᜂ(CellBounds other) { return IntersectsWith(other); }
    internal int ᜃ() { return height; }
    internal void ᜃ(int value) { height = value; }
    internal int ᜅ() { return Right(); }
    internal int ᜇ() { return Bottom(); }

    internal int X() { return x; }
    internal void X(int value) { x = value; }
    internal int Y() { return y; }
    internal void Y(int value) { y = value; }
    internal int Width() { return width; }
    internal void Width(int value) { width = value; }
    internal int Height() { return height; }
    internal void Height(int value) { height = value; }
    internal int Left() { return x; }
    internal int Top() { return y; }
    internal int TopLine() { return y; }
    internal int Right() { return x + width; }
    internal int Bottom() { return y + height; }
    internal int Extent() { return x; }
    internal int Depth() { return y; }
    internal int HeaderColumns() { return x + width; }
    internal int HeaderRows() { return y + height; }
    internal int OffsetX { get { return x; } }
    internal int OffsetY { get { return y; } }

    /// <summary>
    /// A rectangle of cells keeps its first column in X and its first row in Y.
    /// </summary>
    internal int Row() { return y; }
    internal int Column() { return x; }
    internal void SetRow(int value) { y = value; }
    internal void SetColumn(int value) { x = value; }

    internal int GetLeft() { return x; }
    internal int GetTop() { return y; }
    internal int GetRight() { return Right(); }
    internal int GetBottom() { return Bottom(); }
    internal int GetWidth() { return width; }
    internal int GetHeight() { return height; }
    internal void SetX(int value) { x = value; }
    internal void SetY(int value) { y = value; }
    internal void SetWidth(int value) { width = value; }
    internal void SetHeight(int value) { height = value; }

    /// <summary>
    /// Moves the left edge and keeps the right edge where it was.
    /// </summary>
    internal void SetLeft(int value) { width += x - value; x = value; }

    /// <summary>
    /// Moves the top edge and keeps the bottom edge where it was.
    /// </summary>
    internal void SetTop(int value) { height += y - value; y = value; }
    internal void SetRight(int value) { width = value - x; }
    internal void SetBottom(int value) { height = value - y; }

    internal bool IsEmpty() { return width <= 0 || height <= 0; }

    internal bool Contains(int px, int py)
    {
        return px >= x && px < x + width && py >= y && py < y + height;
    }

    internal bool IntersectsWith(CellBounds other)
    {
        return other.x < x + width && x < other.x + other.width && other.y < y + height && y < other.y + other.height;
    }

    internal void Offset(int dx, int dy)
    {
        x += dx;
        y += dy;
    }

    /// <summary>
    /// Grows each side by the given amounts, so the width grows by twice <paramref name="dx"/>.
    /// </summary>
    internal void Inflate(int dx, int dy)
    {
        x -= dx;
        y -= dy;
        width += 2 * dx;
        height += 2 * dy;
    }

    internal bool Equals(CellBounds other)
    {
        return x == other.x && y == other.y && width == other.width && height == other.height;
    }

    public override bool Equals(object obj)
    {
        return obj is CellBounds && this.Equals((CellBounds)obj);
    }

    public override int GetHashCode()
    {
        return x ^ (y << 8) ^ (width << 16) ^ (height << 24);
    }
}
