/// <summary>
/// An integer point in view pixels; ᜀ is X and ᜁ is Y.
/// </summary>
internal struct IntPoint
{
    private int x;
    private int y;

    internal IntPoint(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    internal int ᜀ() { return x; }
    internal void ᜀ(int value) { x = value; }
    internal int ᜁ() { return y; }
    internal void ᜁ(int value) { y = value; }
    internal int X() { return x; }
    internal int Y() { return y; }
    internal int GetX() { return x; }
    internal int GetY() { return y; }
    internal int Horizontal() { return x; }
    internal int Vertical() { return y; }
    internal void SetX(int value) { x = value; }
    internal void SetY(int value) { y = value; }
}
