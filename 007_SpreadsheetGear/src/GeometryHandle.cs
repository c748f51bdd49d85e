/// <summary>
/// A drawing path the renderer builds and fills; the GDI+ form is PathBuilder.
/// </summary>
internal abstract class GeometryHandle
{
    internal abstract void AddPie2(int x, int y, int width, int height, float startAngle, float sweepAngle);

    internal abstract void AddPolygon2(IntPoint[] points);

    internal abstract void AddRectangle2(CellBounds rect);

    internal abstract void AddRectangleF(RectFModel rect);

    internal abstract void DisposePath();

    internal abstract RectFModel GetBounds2();

    internal abstract bool IsPointVisible(int x, int y);

    internal abstract bool IsOutlineVisible2(int x, int y, int width);

    /// <summary>
    /// Empties the path so it can be built again.
    /// </summary>
    internal abstract void ResetFill();
}
