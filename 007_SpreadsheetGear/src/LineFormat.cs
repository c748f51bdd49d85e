/// <summary>
/// A pen the renderer hands out and takes back: its colour and width, and a test for whether two
/// pens draw the same. The GDI+ form is PenStroke.
/// </summary>
internal abstract class LineFormat
{
    internal abstract SpreadsheetGear.Color EmptyColor();

    internal abstract float PenWidth();

    internal abstract bool IsSameAs(LineFormat other);

    internal abstract void Reset();
}
