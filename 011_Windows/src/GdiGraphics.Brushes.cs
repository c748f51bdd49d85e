// BrushColorSource, moved out of GdiGraphics.cs so that it builds without WpfRenderer (left out: see
// the project file).
internal class BrushColorSource : BrushWrapper
{
    private System.Windows.Media.Brush brush;

    internal BrushColorSource(System.Windows.Media.Brush brush)
    {
        this.brush = brush;
    }

    internal override System.Windows.Media.Brush Brush
    {
        get { return this.brush; }
    }

    internal override SpreadsheetGear.Color Color
    {
        get { return SpreadsheetWpfConverter.ToSpreadsheetColor(this.Brush); }
    }
}
