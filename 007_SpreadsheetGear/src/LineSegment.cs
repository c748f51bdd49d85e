/// <summary>
/// A line from (x1, y1) to (x2, y2). The accessors follow the callers: ᜀ x1, ᜂ y1, ᜁ x2,
/// ᜃ y2; the margin element names the same four Left, Right, Top and Bottom.
/// </summary>
internal struct LineSegment
{
    internal static readonly LineSegment Empty = new LineSegment();

    private int x1;
    private int y1;
    private int x2;
    private int y2;

    internal int ᜀ() { return x1; }
    internal int ᜂ() { return y1; }
    internal int ᜁ() { return x2; }
    internal int ᜃ() { return y2; }

    internal int Left { get { return x1; } set { x1 = value; } }
    internal int Right { get { return y1; } set { y1 = value; } }
    internal int Top { get { return x2; } set { x2 = value; } }
    internal int Bottom { get { return y2; } set { y2 = value; } }

    internal void Set(int x1, int y1, int x2, int y2)
    {
        this.x1 = x1;
        this.y1 = y1;
        this.x2 = x2;
        this.y2 = y2;
    }

    /// <summary>
    /// Moves the end point and keeps the start point.
    /// </summary>
    internal void Set(int x2, int y2)
    {
        this.x2 = x2;
        this.y2 = y2;
    }

    /// <summary>
    /// Lines drawn together with one pen, as the ticks and brackets of an outline level.
    /// </summary>
    internal class LineSet
    {
        private readonly System.Collections.Generic.List<LineSegment> segments = new System.Collections.Generic.List<LineSegment>();

        internal int ᜀ()
        {
            return segments.Count;
        }

        internal void ᜀ(int x1, int y1, int x2, int y2)
        {
            LineSegment segment = new LineSegment();
            segment.Set(x1, y1, x2, y2);
            segments.Add(segment);
        }

        internal void ᜀ(ShapeRenderer renderer, LineFormat pen)
        {
            for (int i = 0; i < segments.Count; i++)
                renderer.DrawPath(pen, segments[i]);
        }

        internal void ᜁ()
        {
            segments.Clear();
        }

        /// <summary>
        /// Keeps the first count lines.
        /// </summary>
        internal void ᜁ(int count)
        {
            if (count < segments.Count)
                segments.RemoveRange(count, segments.Count - count);
        }
    }
}
