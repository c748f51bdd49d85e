/*
 * Defines the abstract drawing surface that shape, cell and chart painting calls into: concrete
 * renderers supply the brush, pen, fill, outline and clip primitives, while this base keeps the
 * shared state they depend on. Attach must run first to link a TextMetrics measurer and set the
 * printing and monochrome modes. SetOrigin then derives the thin, medium and thick line steps from
 * the origin values. ResolveColor, DrawCellBorders, GetRoleBrush and GetEdgePen build on the
 * abstract primitives. PushStyle and PopStyle swap the smoothing style and report each change
 * through OnStyleChanged.
 */
using System.Collections.Generic;
using SpreadsheetGear.Shapes;

internal abstract class ShapeRenderer : System.IDisposable
{
    /// <summary>
    /// The measurer linked by Attach; it is null until then and again after Dispose, which HasOwner
    /// reports.
    /// </summary>
    private TextMetrics metrics;
    int zoomPercent;
    float originX;
    float originY;
    /// <summary>
    /// Line steps for the three weights on each axis, set only by SetOrigin; they are 1 on screen
    /// and at least 1 when printing.
    /// </summary>
    int thinStepX;
    int thinStepY;
    int mediumStepX;
    int mediumStepY;
    int thickStepX;
    int thickStepY;
    bool printing;
    bool monochrome;
    /// <summary>
    /// currentStyle is what OnStyleChanged last reported; savedStyle holds one earlier value for
    /// PopStyle.
    /// </summary>
    SmoothingKind currentStyle;
    SmoothingKind savedStyle;

    internal abstract void BeginDraw(UIElement element);
    internal abstract void DrawOutline(UIElement element, ChartItem brush, LineFormat pen);
    internal abstract ElementState CreateState(UIElement element);
    internal abstract int SaveState();
    internal abstract void EndDraw(UIElement element);
    internal abstract void Flush();
    internal abstract void MoveOrigin(int x, int y);
    internal abstract void ResetDrawing();
    internal abstract void BeginGroup(UIElement element);
    internal abstract void EndGroup(UIElement element);
    internal abstract void SetTag(object tag);
    internal abstract void ApplyShapeFormat(CenterableCell cell);
    internal abstract void ConvertPoint(float scale, ref double x, ref double y);
    internal abstract double ComputeScale(float scale, double width, double height);
    internal abstract double MeasureShape(CenterableCell cell);
    internal abstract ChartItem CreateFillBrush(IFillFormat fill, GeometryHandle shape);
    internal abstract ChartItem CreateFillBrushStyled(IFillFormat fill, ShapeFormatting formatting);
    internal abstract ChartItem CreateGradientBrush(IFillFormat fill, IntPoint[] points, bool closed);
    internal abstract ChartItem CreatePatternBrush(IFillFormat fill, CellBounds bounds, bool first, bool second, bool third);
    internal abstract ChartItem CreateLinearBrush(HatchCode hatch, SpreadsheetGear.Color foreColor, SpreadsheetGear.Color backColor);
    internal abstract ChartItem CreateRadialBrush(HatchCode hatch, SpreadsheetGear.Color foreColor, SpreadsheetGear.Color backColor);
    internal abstract ChartItem CreateSolidBrush(SpreadsheetGear.Color color);
    internal abstract ChartItem CreateTransparentBrush(SpreadsheetGear.Color color);
    internal abstract ShapeData CreateLayoutFor(double angle, RectFModel bounds);
    internal abstract GeometryHandle CreateDefaultStyle();
    internal abstract LineFormat CreatePen(SpreadsheetGear.Color color);
    internal abstract LineFormat CreatePenWidth(SpreadsheetGear.Color color, float width);
    internal abstract LineFormat CreatePenFromLine(ILineFormat line);
    internal abstract LineFormat CreateDashedPen(ILineFormat line, float width, ArrowKind arrow, FlipKind flip);
    internal abstract bool SupportsAlpha();
    internal abstract void DrawPolyline(LineFormat pen, IntPoint[] points, int start, int count, float tension);
    internal abstract void FillRegion(ChartItem brush, CellBounds bounds);
    internal abstract void FillEllipse(ChartItem brush, int x, int y, int width, int height);
    internal abstract void FillOutlined(ChartItem brush, LineFormat pen, CellBounds bounds);
    internal abstract void FillRoundedRect(ChartItem brush, LineFormat pen, int x, int y, int width, int height);
    internal abstract void DrawRect(LineFormat pen, CellBounds bounds);
    internal abstract void DrawEllipse(LineFormat pen, int x, int y, int width, int height);
    internal abstract void DrawArc(LineFormat pen, int x, int y, int width, int height);
    internal abstract void DrawPath(LineFormat pen, LineSegment segment);
    internal abstract void DrawCurve(LineFormat pen, IntPoint[] points);
    internal abstract void FillShape(ChartItem brush, GeometryHandle shape);
    internal abstract void FillAndOutlineShape(ChartItem brush, LineFormat pen, GeometryHandle shape);
    internal abstract void OutlineShape(LineFormat pen, GeometryHandle shape);
    internal abstract void FillPolygon(ChartItem brush, IntPoint[] points);
    internal abstract void FillOutlinedPolygon(ChartItem brush, LineFormat pen, IntPoint[] points);
    internal abstract void DrawPolygon(LineFormat pen, IntPoint[] points);
    internal abstract void FillBounds(ChartItem brush, CellBounds bounds);
    internal abstract void FillSegment(ChartItem brush, int x, int y, int width, int height);
    internal abstract void FillOutlinedRect(ChartItem brush, LineFormat pen, CellBounds bounds);
    internal abstract void FillOutlinedRoundRect(ChartItem brush, LineFormat pen, int x, int y, int width, int height);
    internal abstract void DrawBounds(LineFormat pen, CellBounds bounds);
    internal abstract void DrawSegment(LineFormat pen, int x, int y, int width, int height);
    internal abstract bool IsClipped(CellBounds bounds);
    internal abstract void ClipTo(CellBounds bounds);
    internal abstract void ClipToAll(List<CellBounds> bounds);
    internal abstract void ResetClip();
    internal abstract void SetClip(CellBounds bounds);
    internal abstract void SetOffset(float x, float y, bool relative);

    /// <summary>
    /// Only drops the measurer link, so HasOwner turns false; the origin, steps, zoom and styles
    /// are left as they were.
    /// </summary>
    public virtual void Dispose()
    {
        this.metrics = null;
    }

    internal TextMetrics GetOwner() { return this.metrics; }

    internal float OriginX() { return originX; }

    internal float OriginY() { return originY; }

    internal bool HasOwner() { return this.GetOwner() != null; }

    internal bool IsMonochrome() { return this.monochrome; }

    internal bool IsPrinting() { return this.printing; }

    /// <summary>
    /// On screen text is drawn with the host's text options; a printing renderer sets its own.
    /// </summary>
    internal bool UsesAutoTextOptions() { return !this.printing; }
    internal int ThinStepX() { return thinStepX; }
    internal int ThinStepY() { return thinStepY; }
    internal int MediumStepX() { return mediumStepX; }
    internal int MediumStepY() { return mediumStepY; }
    internal int ThickStepX() { return thickStepX; }
    internal int ThickStepY() { return thickStepY; }

    internal int ZoomPercent() { return this.zoomPercent; }

    /// <summary>
    /// Overwrites the zoom that Attach took from the measurer; SetOrigin does not read it.
    /// </summary>
    internal void SetZoomPercent(int zoom) { this.zoomPercent = zoom; }

    internal SmoothingKind CurrentStyle() { return this.currentStyle; }

    /// <summary>
    /// Return a color that reflects the current color mode setting.
    /// </summary>
    /// <param name="color">The input color.</param>
    /// <param name="inverse">Selects black instead of white in monochrome mode.</param>
    /// <returns>The modified color.</returns>
    internal virtual SpreadsheetGear.Color ResolveColor(SpreadsheetGear.Color color, bool inverse)
    {
        // On screen every color passes through unchanged; only a printing renderer remaps colors.
        if (this.IsPrinting())
        {
            // Empty or transparent colors are kept even in monochrome mode, so nothing invisible
            // becomes solid white or black.
            if (color.IsEmptyOrTransparent)
                return color;

            // In monochrome printing every other color collapses to one of two: white normally,
            // black when inverse is true. A red fill therefore prints white, and a red line
            // resolved with inverse prints black.
            if (this.IsMonochrome())
            {
                if (!inverse) return SpreadsheetGear.Colors.White;
                else return SpreadsheetGear.Colors.Black;
            }

            // Color printing maps the two window system colors to fixed white and black, so the
            // page does not depend on the host's window colors; other system colors and all
            // ordinary colors fall through to the final return.
            if (color.IsSystemColor)
            {
                switch(color.KnownColorValue)
                {
                    case SpreadsheetGear.Color.KnownColor.Window:
                        return SpreadsheetGear.Colors.White;
                    case SpreadsheetGear.Color.KnownColor.WindowText:
                        return SpreadsheetGear.Colors.Black;
                }
            }
        }
        return color;
    }

    /// <summary>
    /// Paints a frame of four 3-pixel strips inside the rectangle, using verticalBrush for the
    /// sides and horizontalBrush for the top and bottom.
    /// </summary>
    internal void DrawCellBorders(CellBounds bounds, ChartItem verticalBrush, ChartItem horizontalBrush)
    {
        // This call on bounds runs before the edges are read, so the coordinates below are taken
        // after it.
        bounds.ᜁ(1, 1);
        int thickness = 3;
        int left = bounds.ᜀ();
        int top = bounds.ᜁ();
        int right = bounds.ᜅ();
        int bottom = bounds.ᜇ();
        int width = bounds.ᜂ();
        int height = bounds.ᜃ();
        this.FillSegment(verticalBrush, left, top, thickness, height);
        // The right strip ends on the right coordinate itself: with left 10 and right 20 it starts
        // at 18 and covers 18, 19 and 20. The bottom strip follows the same rule.
        this.FillSegment(verticalBrush, right + 1 - thickness, top, thickness, height);
        // Horizontal strips span width + 1, so they reach the right coordinate inclusively and
        // overlap the vertical strips at the corners.
        this.FillSegment(horizontalBrush, left, top, width + 1, thickness);
        this.FillSegment(horizontalBrush, left, bottom + 1 - thickness, width + 1, thickness);
    }

    /// <summary>
    /// Lets callers pass the possibly null pen from GetEdgePen without checking it themselves.
    /// </summary>
    internal void DrawBoundedEdge(CellBounds bounds, LineFormat pen)
    {
        if (pen != null)
            this.DrawBounds(pen, bounds);
    }

    /// <summary>
    /// Returns a new brush on every call for the three window-colored kinds and for Option6; every
    /// other kind yields null, which callers must handle.
    /// </summary>
    internal virtual ChartItem GetRoleBrush(ValueKind kind)
    {
        switch (kind)
        {
            case ValueKind.Option3:
            case ValueKind.Option11:
            case ValueKind.Option17:
                return this.CreateSolidBrush(SpreadsheetGear.SystemColors.Window);

            case ValueKind.Option6:
                return this.CreateSolidBrush(ColorIndexes.ᜌ);

            default:
                return null;
        }
    }

    /// <summary>
    /// Only the Start and End2 sides get a pen, in the system window-text color; other sides return
    /// null, which DrawBoundedEdge then skips.
    /// </summary>
    internal virtual LineFormat GetEdgePen(BorderSide edge)
    {
        if (edge == BorderSide.Start || edge == BorderSide.End2)
            return this.CreatePen(SpreadsheetGear.SystemColors.WindowText);

        return null;
    }

    /// <summary>
    /// Must run before drawing, because it sets the owner, zoom and modes that ResolveColor and
    /// SetOrigin read.
    /// </summary>
    internal virtual void Attach(TextMetrics owner, bool isPrinting, bool isMonochrome)
    {
        this.metrics = owner;
        // The zoom is copied from the measurer's Dpi, which returns the zoom percent it was
        // configured with; with no owner the zoom falls back to 100.
        if (owner != null)
            this.zoomPercent = owner.Dpi();
        else
            this.zoomPercent = 100;

        this.printing = isPrinting;
        this.monochrome = isMonochrome;
    }

    /// <summary>
    /// Stores the origin and recomputes the line steps. Call it after Attach, because the printing
    /// flag decides which branch runs.
    /// </summary>
    internal void SetOrigin(float x, float y)
    {
        this.originX = x;
        this.originY = y;

        if (!this.IsPrinting())
        {
            this.thinStepX = this.thinStepY = 1;
            this.mediumStepX = this.mediumStepY = 1;
            this.thickStepX = this.thickStepY = 1;
        }
        else
        {
            // Printing steps are the origin divided by 72, 144 and 288, then rounded and clamped
            // to 1. An origin of 600 gives thin 8, medium 4 and thick 2, while 100 gives 1 for all
            // three: 1.39 rounds to 1, 0.69 rounds to 1, and 0.35 rounds to 0 and is raised to 1.
            this.thinStepX = System.Math.Max((int)System.Math.Round(this.originX * 0.013888888888888888), 1);
            this.mediumStepX = System.Math.Max((int)System.Math.Round(this.originX * 0.006944444444444444), 1);
            this.thickStepX = System.Math.Max((int)System.Math.Round(this.originX * 0.003472222222222222), 1);
            this.thinStepY = System.Math.Max((int)System.Math.Round(this.originY * 0.013888888888888888), 1);
            this.mediumStepY = System.Math.Max((int)System.Math.Round(this.originY * 0.006944444444444444), 1);
            this.thickStepY = System.Math.Max((int)System.Math.Round(this.originY * 0.003472222222222222), 1);
        }
    }

    /// <summary>
    /// Only one level is kept: a second PushStyle before PopStyle overwrites savedStyle with
    /// HighSpeed, so calls must pair one-to-one.
    /// </summary>
    internal void PushStyle()
    {
        this.savedStyle = this.currentStyle;
        this.currentStyle = SmoothingKind.HighSpeed;
        this.OnStyleChanged(this.currentStyle);
    }

    /// <summary>
    /// Restores the saved style and reports it. savedStyle is not cleared, so a repeated PopStyle
    /// reports the same value again.
    /// </summary>
    internal void PopStyle()
    {
        this.OnStyleChanged(this.currentStyle = this.savedStyle);
    }

    /// <summary>
    /// Empty by default; a subclass can override it to apply the style, since both PushStyle and
    /// PopStyle report through here.
    /// </summary>
    protected virtual void OnStyleChanged(SmoothingKind style)
    {
    }
}
