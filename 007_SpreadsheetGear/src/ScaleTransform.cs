using System;

/// <summary>
/// The text-rotation helper TextMetrics keeps: ᜀ sets the angle in degrees, ᜁ turns a width and
/// height into the width and height of the box that holds them once rotated by that angle.
/// </summary>
internal struct ᜄ
{
    private double sin;
    private double cos;

    internal void ᜀ(double angle)
    {
        double radians = angle * Math.PI / 180.0;
        this.sin = Math.Abs(Math.Sin(radians));
        this.cos = Math.Abs(Math.Cos(radians));
    }

    /// <summary>
    /// Example: 10 by 4 turned by 90 degrees gives 4 by 10; by 0 degrees it stays 10 by 4.
    /// </summary>
    internal void ᜁ(ref double width, ref double height)
    {
        double w = width * this.cos + height * this.sin;
        double h = width * this.sin + height * this.cos;
        width = w;
        height = h;
    }
}
