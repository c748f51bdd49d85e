using System;

/// <summary>
/// The geometry a shape is drawn and hit-tested with. ᜀ is true when there is none (kaj); ᜁ is the
/// path to fill and outline. Dispose releases the paths, which TextMetrics built for this use only.
/// </summary>
internal class ShapeFormatting : IDisposable
{
    internal static readonly ShapeFormatting kaj = new ShapeFormatting(null, false, false);

    private GeometryHandle geometry;
    private GeometryHandle linked;
    private readonly bool filled;
    private readonly bool outlined;

    internal ShapeFormatting(GeometryHandle geometry, bool filled, bool outlined)
    {
        this.geometry = geometry;
        this.filled = filled;
        this.outlined = outlined;
    }

    /// <summary>
    /// A shape whose outline is drawn with a second path, as the right triangle is.
    /// </summary>
    internal ShapeFormatting(GeometryHandle geometry, GeometryHandle linked, bool filled)
    {
        this.geometry = geometry;
        this.linked = linked;
        this.filled = filled;
        this.outlined = linked == null;
    }

    internal bool ᜀ() { return this.geometry == null; }

    internal GeometryHandle ᜁ() { return this.geometry; }

    internal GeometryHandle Linked() { return this.linked != null ? this.linked : this.geometry; }

    internal bool IsFilled() { return this.filled; }

    internal bool IsOutlined() { return this.outlined; }

    public void Dispose()
    {
        if (this.geometry != null)
        {
            this.geometry.DisposePath();
            this.geometry = null;
        }
        if (this.linked != null)
        {
            this.linked.DisposePath();
            this.linked = null;
        }
    }

    /// <summary>
    /// What a gradient is fitted to: a path, the geometry of a ShapeFormatting, a polygon or a box.
    /// The two flags say whether the brush is fitted to the box and whether it is mirrored.
    /// </summary>
    internal class ShapeFormat
    {
        private GeometryHandle path;
        private GeometryHandle madePath;
        private readonly IntPoint[] points;
        private readonly bool closed;
        private readonly RectFModel bounds;
        private readonly bool fitted;
        private readonly bool mirrored;

        internal ShapeFormat(GeometryHandle path, bool fitted, bool mirrored)
        {
            this.path = path;
            this.bounds = path.GetBounds2();
            this.fitted = fitted;
            this.mirrored = mirrored;
        }

        internal ShapeFormat(ShapeFormatting host)
            : this(host.ᜁ(), true, false)
        {
        }

        internal ShapeFormat(IntPoint[] points, bool closed)
        {
            this.points = points;
            this.closed = closed;
            this.bounds = ColorIndexes.BoundingBoxOf(points);
            this.fitted = true;
        }

        internal ShapeFormat(RectFModel bounds, bool fitted, bool mirrored)
        {
            this.bounds = bounds;
            this.fitted = fitted;
            this.mirrored = mirrored;
        }

        internal RectFModel Bounds() { return this.bounds; }

        internal bool IsFitted() { return this.fitted; }

        internal bool IsMirrored() { return this.mirrored; }

        internal bool HasShapePath()
        {
            return this.path != null || (this.points != null && this.closed);
        }

        /// <summary>
        /// The outline the gradient follows: the given path, or one built from the polygon.
        /// </summary>
        internal GeometryHandle ᜀ(TextMetrics metrics)
        {
            if (this.path != null)
                return this.path;
            this.madePath = metrics.CreateShape();
            if (this.points != null)
                this.madePath.AddPolygon2(this.points);
            else
                this.madePath.AddRectangleF(this.bounds);
            return this.madePath;
        }

        /// <summary>
        /// Releases a path that ᜀ built; a path handed in by the caller stays the caller's.
        /// </summary>
        internal void ReleaseShapePath()
        {
            if (this.madePath != null)
            {
                this.madePath.DisposePath();
                this.madePath = null;
            }
        }
    }
}
