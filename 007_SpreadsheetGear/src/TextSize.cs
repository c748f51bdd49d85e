using System;

/// <summary>
/// A measured text size in pixels; ᜀ is the width and ᜁ the height.
/// </summary>
internal struct TextSize
{
    internal static readonly TextSize kcd = new TextSize();
    internal static readonly TextSize Empty = new TextSize();

    private double width;
    private double height;

    internal TextSize(double width, double height)
    {
        this.width = width;
        this.height = height;
    }

    internal TextSize(float width, float height)
        : this((double)width, (double)height)
    {
    }

    internal double ᜀ() { return width; }
    internal void ᜀ(double value) { width = value; }
    internal double ᜁ() { return height; }
    internal void ᜁ(double value) { height = value; }
    internal bool ᜂ() { return width == 0 && height == 0; }
    internal double GetWidth() { return width; }
    internal double GetHeight() { return height; }
    internal void SetWidth(double value) { width = value; }
    internal void SetHeight(double value) { height = value; }

    /// <summary>
    /// Replaces the size by the bounding box of the text turned by <paramref name="angle"/>
    /// degrees; the rotation helper keeps the angle's sine and cosine.
    /// </summary>
    internal void ᜀ(ref ᜄ rotation, double angle)
    {
        double w = this.width;
        double h = this.height;
        rotation.ᜀ(angle);
        rotation.ᜁ(ref w, ref h);
        this.width = w;
        this.height = h;
    }
}
