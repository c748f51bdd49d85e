/*
 * Draws worksheet elements onto a GDI+ Graphics: cell text, shapes, pictures, polygons, sheet tabs
 * and tab scroll handles. Callers get fills (ChartItem) and pens (LineFormat) from the Create*
 * methods, which build them from colors or format objects through a shared GraphicsCache. These
 * methods return null when nothing should be painted, and the drawing methods skip a null fill or
 * pen. Theme brushes set through the properties replace system colors and predefined roles, but
 * only while a DrawState is set and output is not printing. ClipTo, ClipToAll and
 * ApplyTransformWithOffset push the previous clip or transform, which ResetClip and PopTransform
 * later restore.
 */
using SpreadsheetGear.Shapes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

internal class GraphicsContext : ShapeRenderer
{
	/// <summary>
	/// Holds the current draw state. Its presence, checked by HasDrawState, is what switches theme
	/// brushes on in UseThemeBrushes.
	/// </summary>
	private DrawState drawState;

	private Graphics graphics;

	/// <summary>
	/// Holds Region objects pushed by SaveClip before each intersecting clip; ResetClip pops them
	/// in reverse order.
	/// </summary>
	private Stack clipStack;

	/// <summary>
	/// Holds Matrix objects pushed by ApplyTransformWithOffset; PopTransform reinstates them.
	/// </summary>
	private Stack transformStack;

	private CellTextRenderer shapeRenderer;

	private GraphicsCache cache;

	/// <summary>
	/// Integer copy of Graphics.ClipBounds, refreshed by UpdateClipBounds only while clipping is
	/// on, so it goes stale while clipping is off.
	/// </summary>
	private Rectangle clipBounds;

	private bool clipping;

	/// <summary>
	/// When true, Dispose also disposes the Graphics; set by Update after SetGraphics.
	/// </summary>
	private bool ownsGraphics;

	private System.Drawing.Brush fillBrush;

	private System.Drawing.Brush lineBrush;

	private System.Drawing.Brush textBrush;

	private System.Drawing.Brush shadowBrush;

	private SolidBrush solidFillBrush;

	private System.Drawing.Brush patternBrush;

	private System.Drawing.Brush gradientBrush;

	private System.Drawing.Brush hatchBrush;

	private System.Drawing.Brush borderBrush;

	private System.Drawing.Brush backgroundBrush;

	private System.Drawing.Brush highlightBrush;

	private System.Drawing.Brush accentBrush;

	private System.Drawing.Brush gridBrush;

	private System.Drawing.Brush windowBrush;

	private SolidBrush solidLineBrush;

	private SolidBrush solidTextBrush;

	internal System.Drawing.Brush FillBrush
	{
		get
		{
			return this.fillBrush;
		}
		set
		{
			this.fillBrush = value;
		}
	}

	internal System.Drawing.Brush LineBrush
	{
		get
		{
			return this.lineBrush;
		}
		set
		{
			this.lineBrush = value;
		}
	}

	internal System.Drawing.Brush TextBrush
	{
		get
		{
			return this.textBrush;
		}
		set
		{
			this.textBrush = value;
		}
	}

	internal System.Drawing.Brush ShadowBrush
	{
		get
		{
			return this.shadowBrush;
		}
		set
		{
			this.shadowBrush = value;
		}
	}

	internal SolidBrush SolidFillBrush
	{
		get
		{
			return this.solidFillBrush;
		}
		set
		{
			this.solidFillBrush = value;
		}
	}

	internal System.Drawing.Brush PatternBrush
	{
		get
		{
			return this.patternBrush;
		}
		set
		{
			this.patternBrush = value;
		}
	}

	internal System.Drawing.Brush GradientBrush
	{
		get
		{
			return this.gradientBrush;
		}
		set
		{
			this.gradientBrush = value;
		}
	}

	internal System.Drawing.Brush HatchBrush
	{
		get
		{
			return this.hatchBrush;
		}
		set
		{
			this.hatchBrush = value;
		}
	}

	internal System.Drawing.Brush BorderBrush
	{
		get
		{
			return this.borderBrush;
		}
		set
		{
			this.borderBrush = value;
		}
	}

	internal System.Drawing.Brush BackgroundBrush
	{
		get
		{
			return this.backgroundBrush;
		}
		set
		{
			this.backgroundBrush = value;
		}
	}

	internal System.Drawing.Brush HighlightBrush
	{
		get
		{
			return this.highlightBrush;
		}
		set
		{
			this.highlightBrush = value;
		}
	}

	internal System.Drawing.Brush AccentBrush
	{
		get
		{
			return this.accentBrush;
		}
		set
		{
			this.accentBrush = value;
		}
	}

	internal System.Drawing.Brush GridBrush
	{
		get
		{
			return this.gridBrush;
		}
		set
		{
			this.gridBrush = value;
		}
	}

	internal System.Drawing.Brush WindowBrush
	{
		get
		{
			return this.windowBrush;
		}
		set
		{
			this.windowBrush = value;
		}
	}

	internal SolidBrush SolidLineBrush
	{
		get
		{
			return this.solidLineBrush;
		}
		set
		{
			this.solidLineBrush = value;
		}
	}

	/// <summary>
	/// Color of the solid line brush, or Empty when none is set. ResolveColor uses it in place of
	/// the system Window color.
	/// </summary>
	internal SpreadsheetGear.Color LineColor
	{
		get
		{
			if (this.SolidLineBrush != null)
			{
				return SpreadsheetGear.Drawing.Color.GetSpreadsheetGearColor(this.SolidLineBrush.Color);
			}
			return SpreadsheetGear.Colors.Empty;
		}
	}

	internal SolidBrush SolidTextBrush
	{
		get
		{
			return this.solidTextBrush;
		}
		set
		{
			this.solidTextBrush = value;
		}
	}

	/// <summary>
	/// Color of the solid text brush, or Empty when none is set. ResolveColor uses it in place of
	/// the system WindowText color.
	/// </summary>
	internal SpreadsheetGear.Color TextColor
	{
		get
		{
			if (this.SolidTextBrush != null)
			{
				return SpreadsheetGear.Drawing.Color.GetSpreadsheetGearColor(this.SolidTextBrush.Color);
			}
			return SpreadsheetGear.Colors.Empty;
		}
	}

	/// <summary>
	/// Casts the base owner to GdiPainter; an owner of another type makes this cast throw.
	/// </summary>
	internal GdiPainter BaseRendererAccess
	{
		get
		{
			return (GdiPainter)base.GetOwner();
		}
	}

	internal bool HasDrawState => this.DrawStateHolder != null;

	internal bool IsClipping
	{
		get
		{
			return this.clipping;
		}
	}

	internal Graphics Graphics
	{
		get
		{
			return this.graphics;
		}
	}

	internal DrawState DrawStateHolder
	{
		get
		{
			return this.drawState;
		}
	}

	/// <summary>
	/// Clipping starts off. The cache and cell text renderer both get this context as their host.
	/// </summary>
	internal GraphicsContext()
	{
		this.clipping = false;
		this.cache = new GraphicsCache(this);
		this.shapeRenderer = new CellTextRenderer(this);
		this.clipStack = new Stack();
		this.transformStack = new Stack();
	}

	/// <summary>
	/// Turning clipping on copies the current clip bounds at once, so ClipRectangle and
	/// RestoreClipState have a valid rectangle.
	/// </summary>
	internal void SetClipping(bool value)
	{
		this.clipping = value;
		this.UpdateClipBounds();
	}

	/// <summary>
	/// The value must not be null; it is used at once. Text is set to antialiased, and the base
	/// origin is set from the horizontal and vertical DPI. The clip bounds are then refreshed for
	/// the new surface.
	/// </summary>
	internal void SetGraphics(Graphics value)
	{
		this.graphics = value;
		this.graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
		base.SetOrigin(GdiPainter.UnitsPerInch(this.graphics, this.graphics.DpiX), GdiPainter.UnitsPerInch(this.graphics, this.graphics.DpiY));
		this.UpdateClipBounds();
	}

	internal void SetDrawState(DrawState value)
	{
		this.drawState = value;
	}

	/// <summary>
	/// The base is disposed first, then the cache. The Graphics is disposed only if this context
	/// owns it, but the reference is cleared either way, so a later draw call fails on a null
	/// Graphics.
	/// </summary>
	public override void Dispose()
	{
		base.Dispose();
		this.cache.Dispose();
		if (this.graphics != null)
		{
			if (this.ownsGraphics)
			{
				this.graphics.Dispose();
			}
			this.graphics = null;
		}
		this.drawState = null;
	}

	/// <summary>
	/// After the base resolves the color, two system colors are swapped for theme colors while
	/// theme brushes are active: Window becomes LineColor and WindowText becomes TextColor. If the
	/// matching solid brush is unset, the result is Empty, which the Create* methods treat as
	/// nothing to paint.
	/// </summary>
	internal override SpreadsheetGear.Color ResolveColor(SpreadsheetGear.Color color, bool forOutline)
	{
		color = base.ResolveColor(color, forOutline);
		SpreadsheetGear.Color.KnownColor knownColorValue;
		if (color.IsSystemColor && this.UseThemeBrushes())
		{
			knownColorValue = color.KnownColorValue;
			if (knownColorValue == SpreadsheetGear.Color.KnownColor.Window)
			{
				color = this.LineColor;
			}
			else if (knownColorValue == SpreadsheetGear.Color.KnownColor.WindowText)
			{
				color = this.TextColor;
			}
		}
		return color;
	}

	/// <summary>
	/// The order matters. The base is attached to the text metrics first, then SetGraphics sets the
	/// origin from the new surface's DPI, and only then is ownership recorded for Dispose.
	/// </summary>
	internal void Update(Graphics graphics, TextMetrics context, bool firstFlag, bool secondFlag, bool ownsGraphics)
	{
		base.Attach(context, firstFlag, secondFlag);
		this.SetGraphics(graphics);
		this.ownsGraphics = ownsGraphics;
	}

	/// <summary>
	/// Maps the renderer's smoothing kind onto the Graphics smoothing mode; it needs a Graphics to
	/// be set.
	/// </summary>
	protected override void OnStyleChanged(SmoothingKind mode)
	{
		this.Graphics.SmoothingMode = ShapeGeometry.ToSmoothingMode(mode);
	}

	/// <summary>
	/// These overrides do no work, because every draw call below paints straight onto the Graphics.
	/// </summary>
	internal override void BeginDraw(UIElement drawable)
	{
	}

	/// <summary>
	/// Chooses the drawing by element kind and casts the element to the matching type. Kinds not
	/// listed draw nothing.
	/// </summary>
	internal override void DrawOutline(UIElement drawable, ChartItem fill, LineFormat pen)
	{
		ElementKind kind = drawable.GetKind();
		switch (kind)
		{
		case ElementKind.Arrow:
		{
			LeaderLine arrow = drawable as LeaderLine;
			this.DrawArrowLine(pen, arrow.Segment(), arrow.ArrowSize());
			break;
		}
		// The fill is painted first, then the image, which is skipped when the element has no fill
		// or its width or height is zero or less. The outline is drawn last, on top.
		case ElementKind.Picture:
		{
			FillResource picture = drawable as FillResource;
			CellBounds bounds = picture.GetRect();
			this.FillBounds(fill, bounds);
			if (picture.HasFill() && bounds.Width() > 0 && bounds.Height() > 0)
			{
				this.Graphics.DrawImage(ShapeGeometry.ToTextNodeAdapter(picture.GetFill()).Image(), ShapeGeometry.ToRectangle(bounds));
			}
			this.DrawBounds(pen, bounds);
			break;
		}
		case ElementKind.Line:
		case ElementKind.Margin:
		{
			MarginElement line = drawable as MarginElement;
			this.DrawPath(pen, line.Inner);
			break;
		}
		case ElementKind.Polygon:
		case ElementKind.Multi:
		{
			PolylineElement polygon = drawable as PolylineElement;
			this.FillAndOutlinePointList(fill, pen, polygon.GetPoints());
			break;
		}
		case ElementKind.Rectangle:
		case ElementKind.Frame:
		case ElementKind.Extent:
		{
			CellExtent boundsShape = drawable as CellExtent;
			this.FillOutlinedRect(fill, pen, boundsShape.GetRect());
			break;
		}
		// Every text-bearing kind goes to the cell text renderer, which does its own fill, outline
		// and text.
		case ElementKind.CellText:
		case ElementKind.Title:
		case ElementKind.ᜍ:
		case ElementKind.HeaderCorner:
		case ElementKind.ChartTitle:
		case ElementKind.DataLabel:
		case ElementKind.AxisTitle:
		case ElementKind.Comment:
		case ElementKind.Shape:
		case ElementKind.TextBox:
		case ElementKind.Label:
		case ElementKind.Button:
		case ElementKind.CheckBox:
		case ElementKind.OptionButton:
		case ElementKind.ListBox:
		case ElementKind.ComboBox:
		case ElementKind.GroupBox:
		case ElementKind.Spinner:
		{
			CenterableCell cell = drawable as CenterableCell;
			this.GetShapeRenderer().PaintCell(cell, fill, pen);
			break;
		}
		// The tab is filled as a four-corner polygon. Only the edges from corner 0 to 1, 1 to 2
		// and 2 to 3 are stroked, so the side from corner 3 back to 0 has no line. The label is
		// then painted with null fill and pen, so only its text is drawn.
		case ElementKind.SheetTab:
		case ElementKind.StripCell:
		{
			SheetStrip.StripCell tab = drawable as SheetStrip.StripCell;
			IntPoint[] corners = tab.Corners();
			this.FillPolygon(fill, corners);
			int x0 = corners[0].X();
			int y0 = corners[0].Y();
			int x1 = corners[1].X();
			int y1 = corners[1].Y();
			int x2 = corners[2].X();
			int y2 = corners[2].Y();
			int x3 = corners[3].X();
			int y3 = corners[3].Y();
			this.DrawArc(pen, x0, y0, x1, y1);
			this.DrawArc(pen, x1, y1, x2, y2);
			this.DrawArc(pen, x2, y2, x3, y3);
			this.GetShapeRenderer().PaintCell(tab, null, null);
			break;
		}
		// A pressed or hovered handle uses grid and window theme colors; otherwise it uses accent
		// and the system WindowText. When theme brushes are off, GetPredefinedBrush returns null,
		// so no background is painted.
		case ElementKind.TabScrollButton:
		case ElementKind.StripHandle:
		{
			SheetStrip.StripHandle button = drawable as SheetStrip.StripHandle;
			CellBounds bounds = button.GetRect();
			bool active = button.IsPressed() || button.IsHovered();
			bool hasBar = button.IsStartHandle();
			ChartItem background;
			ChartItem arrowFill;
			LineFormat barPen;
			if (active)
			{
				background = this.GetPredefinedBrush(ColorRole.Grid);
				arrowFill = this.GetPredefinedBrush(ColorRole.Window);
				barPen = this.CreateBrushPen(this.WindowBrush);
			}
			else
			{
				background = this.GetPredefinedBrush(ColorRole.Accent);
				arrowFill = this.CreateSolidBrush(SpreadsheetGear.SystemColors.WindowText);
				barPen = this.CreatePen(SpreadsheetGear.SystemColors.WindowText);
			}
			this.FillBounds(background, bounds);
			if (active)
			{
				// Width and height are reduced by 1 so the stroke stays inside the bounds. For
				// example, a 16 by 16 handle at (0,0) gets its border drawn at 0..15 on both axes.
				LineFormat borderPen = this.CreateStyleBrush(LineRole.ButtonBorder);
				this.DrawSegment(borderPen, bounds.X(), bounds.Y(), bounds.Width() - 1, bounds.Height() - 1);
			}
			this.FillPolygon(arrowFill, button.Points());
			// Only the start handle draws its bar; other handles show just the arrow polygon.
			if (hasBar)
			{
				this.DrawPath(barPen, button.Label());
			}
			break;
		}
		}
	}

	/// <summary>
	/// Every element gets the Normal state, and SaveState always returns 0.
	/// </summary>
	internal override ElementState CreateState(UIElement drawable)
	{
		return ElementState.Normal;
	}

	internal override int SaveState()
	{
		return 0;
	}

	internal override void EndDraw(UIElement drawable)
	{
	}

	internal override void Flush()
	{
	}

	internal override void MoveOrigin(int x, int y)
	{
	}

	internal override void ResetDrawing()
	{
	}

	internal override void BeginGroup(UIElement drawable)
	{
	}

	internal override void EndGroup(UIElement drawable)
	{
	}

	internal override void SetTag(object tag)
	{
	}

	/// <summary>
	/// Lays out the cell's text through the same cell text renderer that DrawOutline uses to paint
	/// it.
	/// </summary>
	internal override void ApplyShapeFormat(CenterableCell cell)
	{
		this.GetShapeRenderer().LayoutCellText(cell);
	}

	internal override void ConvertPoint(float factor, ref double x, ref double y)
	{
		ColorIndexes.RotatePoint(factor, ref x, ref y);
	}

	internal override double ComputeScale(float factor, double x, double y)
	{
		return ColorIndexes.ComputeRotatedExtent(factor, x, y);
	}

	/// <summary>
	/// Line spacing of the cell's font after zoom scaling, taken from CreateFontForShape.
	/// </summary>
	internal override double MeasureShape(CenterableCell cell)
	{
		return this.CreateFontForShape(cell).LineSpacing();
	}

	/// <summary>
	/// Roles that are not listed, or any role when theme brushes are off, give no fill.
	/// A listed role whose brush is null gives a null fill, so nothing is painted.
	/// </summary>
	internal ChartItem GetPredefinedBrush(ColorRole role)
	{
		if (this.UseThemeBrushes())
		{
			switch (role)
			{
			case ColorRole.Hatch:
				return this.CreateBrushFill(this.HatchBrush);
			// The diagonal roles build a cached hatch with TextColor over LineColor. When both are
			// empty, CreateLinearBrush returns null, and the role paints nothing.
			case ColorRole.DiagonalDown:
			case ColorRole.DiagonalDownAlternate:
				return this.CreateLinearBrush(HatchCode.LightDownwardDiagonal, this.TextColor, this.LineColor);
			case ColorRole.DiagonalUp:
			case ColorRole.DiagonalUpAlternate:
				return this.CreateLinearBrush(HatchCode.LightUpwardDiagonal, this.TextColor, this.LineColor);
			case ColorRole.Fill:
				return this.CreateBrushFill(this.FillBrush);
			case ColorRole.Line:
				return this.CreateBrushFill(this.LineBrush);
			case ColorRole.Text:
				return this.CreateBrushFill(this.TextBrush);
			case ColorRole.Pattern:
				return this.CreateBrushFill(this.PatternBrush);
			case ColorRole.SolidFill:
				return this.CreateBrushFill(this.SolidFillBrush);
			case ColorRole.Gradient:
				return this.CreateBrushFill(this.GradientBrush);
			case ColorRole.Border:
				return this.CreateBrushFill(this.BorderBrush);
			case ColorRole.Background:
				return this.CreateBrushFill(this.BackgroundBrush);
			case ColorRole.Highlight:
				return this.CreateBrushFill(this.HighlightBrush);
			case ColorRole.Accent:
				return this.CreateBrushFill(this.AccentBrush);
			case ColorRole.Grid:
				return this.CreateBrushFill(this.GridBrush);
			case ColorRole.Window:
				return this.CreateBrushFill(this.WindowBrush);
			case ColorRole.SolidLine:
				return this.CreateBrushFill(this.SolidLineBrush);
			}
		}
		return null;
	}

	/// <summary>
	/// These four overloads differ only in the ShapeFormat context they wrap around the fill
	/// format. The pattern variant also passes useAlternateColor, so a solid fill takes its back
	/// color.
	/// </summary>
	internal override ChartItem CreateFillBrush(IFillFormat fillFormat, GeometryHandle path)
	{
		return this.CreateFormatFill(fillFormat, new ShapeFormatting.ShapeFormat(path, true, false));
	}

	internal override ChartItem CreateFillBrushStyled(IFillFormat fillFormat, ShapeFormatting host)
	{
		return this.CreateFormatFill(fillFormat, new ShapeFormatting.ShapeFormat(host));
	}

	internal override ChartItem CreateGradientBrush(IFillFormat fillFormat, IntPoint[] points, bool closed)
	{
		return this.CreateFormatFill(fillFormat, new ShapeFormatting.ShapeFormat(points, closed));
	}

	internal override ChartItem CreatePatternBrush(IFillFormat fillFormat, CellBounds bounds, bool firstFlag, bool secondFlag, bool useAlternateColor)
	{
		return this.CreateFormatFill(fillFormat, useAlternateColor, new ShapeFormatting.ShapeFormat(new RectFModel(bounds), firstFlag, secondFlag));
	}

	/// <summary>
	/// Returns null only if both colors resolve to empty or transparent; one visible color is
	/// enough to build the cached hatch brush.
	/// </summary>
	internal override ChartItem CreateLinearBrush(HatchCode kind, SpreadsheetGear.Color foreColor, SpreadsheetGear.Color backColor)
	{
		foreColor = this.ResolveColor(foreColor, false);
		backColor = this.ResolveColor(backColor, false);
		if (foreColor.IsEmptyOrTransparent && backColor.IsEmptyOrTransparent)
		{
			return null;
		}
		return this.GetCache().GetHatchBrush(ShapeGeometry.ToHatchStyleFromCode(kind), SpreadsheetGear.Drawing.Color.GetDrawingColor(foreColor), SpreadsheetGear.Drawing.Color.GetDrawingColor(backColor));
	}

	/// <summary>
	/// Same as CreateLinearBrush, except the back color is resolved with forOutline set to true.
	/// </summary>
	internal override ChartItem CreateRadialBrush(HatchCode kind, SpreadsheetGear.Color foreColor, SpreadsheetGear.Color backColor)
	{
		foreColor = this.ResolveColor(foreColor, false);
		backColor = this.ResolveColor(backColor, true);
		if (foreColor.IsEmptyOrTransparent && backColor.IsEmptyOrTransparent)
		{
			return null;
		}
		return this.GetCache().GetHatchBrush(ShapeGeometry.ToHatchStyleFromCode(kind), SpreadsheetGear.Drawing.Color.GetDrawingColor(foreColor), SpreadsheetGear.Drawing.Color.GetDrawingColor(backColor));
	}

	/// <summary>
	/// The emptiness check looks at the color before ResolveColor runs. The resolved color is then
	/// converted to a drawing color and looked up in the cache.
	/// </summary>
	internal override ChartItem CreateSolidBrush(SpreadsheetGear.Color color)
	{
		if (color.IsEmptyOrTransparent)
		{
			return null;
		}
		return this.GetCache().GetSolidBrush(SpreadsheetGear.Drawing.Color.GetDrawingColor(this.ResolveColor(color, false)));
	}

	/// <summary>
	/// Same path as CreateSolidBrush, but the color is resolved with forOutline set to true.
	/// </summary>
	internal override ChartItem CreateTransparentBrush(SpreadsheetGear.Color color)
	{
		if (color.IsEmptyOrTransparent)
		{
			return null;
		}
		return this.GetCache().GetSolidBrush(SpreadsheetGear.Drawing.Color.GetDrawingColor(this.ResolveColor(color, true)));
	}

	internal override ShapeData CreateLayoutFor(double angle, RectFModel bounds)
	{
		return base.GetOwner().GetLayoutFor(angle, bounds);
	}

	internal override GeometryHandle CreateDefaultStyle()
	{
		return base.GetOwner().CreateShape();
	}

	/// <summary>
	/// Returns null whenever theme brushes are off, for None, and for roles not listed. The
	/// separator-like roles share the 1-pixel shadow pen, Thick uses width 2, and Selection uses
	/// the hatch brush at width 3.
	/// </summary>
	internal LineFormat CreateStyleBrush(LineRole role)
	{
		if (this.UseThemeBrushes())
		{
			switch (role)
			{
			case LineRole.Default:
			case LineRole.Separator:
			case LineRole.Divider:
			case LineRole.Grid:
			case LineRole.ButtonBorder:
				return this.CreateBrushPen(this.ShadowBrush);
			case LineRole.Thick:
				return this.CreateBrushPen(this.ShadowBrush, 2f);
			case LineRole.Selection:
				return this.CreateBrushPen(this.HatchBrush, 3f);
			case LineRole.None:
				return null;
			case LineRole.Line:
				return this.CreateBrushPen(this.SolidLineBrush);
			case LineRole.Text:
				return this.CreateBrushPen(this.SolidTextBrush);
			}
		}
		return null;
	}

	/// <summary>
	/// These pen factories build a cached GDI Pen and wrap it in PenStroke. A null Pen from an
	/// empty color or an invisible line gives a null LineFormat, so the outline is skipped.
	/// </summary>
	internal override LineFormat CreatePen(SpreadsheetGear.Color color)
	{
		return this.CreatePenHandle(this.GetColorPen(color));
	}

	internal override LineFormat CreatePenWidth(SpreadsheetGear.Color color, float width)
	{
		return this.CreatePenHandle(this.GetColorPen(color, width));
	}

	internal override LineFormat CreatePenFromLine(ILineFormat lineFormat)
	{
		return this.CreatePenHandle(this.GetLinePen(lineFormat));
	}

	/// <summary>
	/// Cap and join come from the renderer's enums; maxWeight limits the line format's weight
	/// before it is converted to pixels in GetLinePen.
	/// </summary>
	internal override LineFormat CreateDashedPen(ILineFormat lineFormat, float maxWeight, ArrowKind lineCap, FlipKind lineJoin)
	{
		return this.CreatePenHandle(this.GetLinePen(lineFormat, maxWeight, ShapeGeometry.ToLineCap(lineCap), ShapeGeometry.ToLineJoin(lineJoin)));
	}

	internal override bool SupportsAlpha()
	{
		return ShapeGeometry.IsWindowColorBlack();
	}

	/// <summary>
	/// Draws a cardinal spline through the points, starting at index offset and spanning segments
	/// segments, with the given tension.
	/// </summary>
	internal override void DrawPolyline(LineFormat pen, IntPoint[] points, int offset, int segments, float tension)
	{
		if (pen != null)
		{
			Pen gdiPen = ShapeGeometry.ToPen(pen);
			Point[] gdiPoints = ShapeGeometry.ToPoints(points);
			this.Graphics.DrawCurve(gdiPen, gdiPoints, offset, segments, tension);
		}
	}

	internal override void FillRegion(ChartItem fill, CellBounds region)
	{
		if (fill != null)
		{
			Rectangle rect = ShapeGeometry.ToRectangle(region);
			ShapeGeometry.ToShapeNodeAdapter(fill).DrawRectangle(this, rect);
		}
	}

	internal override void FillEllipse(ChartItem fill, int x, int y, int width, int height)
	{
		if (fill != null)
		{
			ShapeGeometry.ToShapeNodeAdapter(fill).FillEllipse2(this, x, y, width, height);
		}
	}

	/// <summary>
	/// These combined helpers fill first and outline second, so the outline is painted over the
	/// fill. Either part may be null and is then skipped.
	/// </summary>
	internal override void FillOutlined(ChartItem fill, LineFormat pen, CellBounds region)
	{
		this.FillRegion(fill, region);
		this.DrawRect(pen, region);
	}

	internal override void FillRoundedRect(ChartItem fill, LineFormat pen, int x, int y, int width, int height)
	{
		this.FillEllipse(fill, x, y, width, height);
		this.DrawEllipse(pen, x, y, width, height);
	}

	internal override void DrawRect(LineFormat pen, CellBounds region)
	{
		if (pen != null)
		{
			Pen gdiPen = ShapeGeometry.ToPen(pen);
			Rectangle rect = ShapeGeometry.ToRectangle(region);
			this.Graphics.DrawEllipse(gdiPen, rect);
		}
	}

	internal override void DrawEllipse(LineFormat pen, int x, int y, int width, int height)
	{
		if (pen != null)
		{
			Pen gdiPen = ShapeGeometry.ToPen(pen);
			this.Graphics.DrawEllipse(gdiPen, x, y, width, height);
		}
	}

	internal override void DrawArc(LineFormat pen, int x1, int y1, int x2, int y2)
	{
		if (pen != null)
		{
			ShapeGeometry.ToLineFormatAdapter(pen).DrawLine2(this, x1, y1, x2, y2);
		}
	}

	internal override void DrawBounds(LineFormat pen, CellBounds region)
	{
		if (pen != null)
		{
			Rectangle r = ShapeGeometry.ToRectangle(region);
			ShapeGeometry.ToLineFormatAdapter(pen).DrawRectangle3(this, r);
		}
	}

	internal override void DrawPath(LineFormat pen, LineSegment segment)
	{
		if (pen != null)
		{
			ShapeGeometry.ToLineFormatAdapter(pen).DrawLine3(this, segment);
		}
	}

	/// <summary>
	/// Joins consecutive points with straight segments.
	/// </summary>
	internal override void DrawCurve(LineFormat pen, IntPoint[] points)
	{
		if (pen != null)
		{
			Pen gdiPen = ShapeGeometry.ToPen(pen);
			Point[] gdiPoints = ShapeGeometry.ToPoints(points);
			this.Graphics.DrawLines(gdiPen, gdiPoints);
		}
	}

	/// <summary>
	/// The fill adapter paints the GraphicsPath converted from the geometry handle; OutlineShape
	/// converts the same handle for the pen.
	/// </summary>
	internal override void FillShape(ChartItem fill, GeometryHandle path)
	{
		if (fill != null)
		{
			GraphicsPath graphicsPath = ShapeGeometry.ToPath(path);
			ShapeGeometry.ToShapeNodeAdapter(fill).FillPath2(this, graphicsPath);
		}
	}

	internal override void FillAndOutlineShape(ChartItem fill, LineFormat pen, GeometryHandle path)
	{
		this.FillShape(fill, path);
		this.OutlineShape(pen, path);
	}

	internal override void OutlineShape(LineFormat pen, GeometryHandle path)
	{
		if (pen != null)
		{
			GraphicsPath graphicsPath = ShapeGeometry.ToPath(path);
			ShapeGeometry.ToLineFormatAdapter(pen).DrawPath2(this, graphicsPath);
		}
	}

	internal override void FillPolygon(ChartItem fill, IntPoint[] points)
	{
		if (fill != null)
		{
			Point[] gdiPoints = ShapeGeometry.ToPoints(points);
			ShapeGeometry.ToShapeNodeAdapter(fill).FillPolygon2(this, gdiPoints);
		}
	}

	internal override void FillOutlinedPolygon(ChartItem fill, LineFormat pen, IntPoint[] points)
	{
		this.FillPolygon(fill, points);
		this.DrawPolygon(pen, points);
	}

	internal override void DrawPolygon(LineFormat pen, IntPoint[] points)
	{
		if (pen != null)
		{
			Point[] gdiPoints = ShapeGeometry.ToPoints(points);
			Pen gdiPen = ShapeGeometry.ToPen(pen);
			this.Graphics.DrawPolygon(gdiPen, gdiPoints);
		}
	}

	internal override void FillBounds(ChartItem fill, CellBounds region)
	{
		if (fill != null)
		{
			Rectangle rect = ShapeGeometry.ToRectangle(region);
			ShapeGeometry.ToShapeNodeAdapter(fill).FillRectangle2(this, rect);
		}
	}

	internal override void FillSegment(ChartItem fill, int x, int y, int width, int height)
	{
		if (fill != null)
		{
			ShapeGeometry.ToShapeNodeAdapter(fill).DrawEllipse(this, x, y, width, height);
		}
	}

	internal override void FillOutlinedRect(ChartItem fill, LineFormat pen, CellBounds region)
	{
		this.FillBounds(fill, region);
		this.DrawBounds(pen, region);
	}

	internal override void FillOutlinedRoundRect(ChartItem fill, LineFormat pen, int x, int y, int width, int height)
	{
		this.FillSegment(fill, x, y, width, height);
		this.DrawSegment(pen, x, y, width, height);
	}

	internal override void DrawSegment(LineFormat pen, int x, int y, int width, int height)
	{
		if (pen != null)
		{
			ShapeGeometry.ToLineFormatAdapter(pen).DrawRectangle2(this, x, y, width, height);
		}
	}

	/// <summary>
	/// Returns Graphics.IsVisible for the region's rectangle under the current clip.
	/// </summary>
	internal override bool IsClipped(CellBounds region)
	{
		return this.Graphics.IsVisible(ShapeGeometry.ToRectangle(region));
	}

	/// <summary>
	/// The current clip is saved before intersecting, so a ResetClip call must follow to pop it.
	/// Clip bounds are refreshed because the clip has narrowed.
	/// </summary>
	internal override void ClipTo(CellBounds region)
	{
		this.SaveClip();
		this.Graphics.IntersectClip(ShapeGeometry.ToRectangle(region));
		this.UpdateClipBounds();
	}

	/// <summary>
	/// With two or more rectangles, their union is built from an empty region and intersected with
	/// the current clip as one push. One rectangle goes through ClipTo. The list must not be empty,
	/// since that branch reads element 0.
	/// </summary>
	internal override void ClipToAll(List<CellBounds> regions)
	{
		int count = regions.Count;
		if (count > 1)
		{
			using (Region region = new Region())
			{
				region.MakeEmpty();
				for (int i = 0; i < count; i++)
				{
					region.Union(ShapeGeometry.ToRectangle(regions[i]));
				}
				this.IntersectClipRegion(region);
			}
		}
		else
		{
			this.ClipTo(regions[0]);
		}
	}

	/// <summary>
	/// Pops the clip pushed by the last SaveClip; calling it without a matching push empties the
	/// stack and throws.
	/// </summary>
	internal override void ResetClip()
	{
		Region clip = (Region)this.clipStack.Pop();
		this.Graphics.Clip = clip;
		this.UpdateClipBounds();
	}

	internal override void SetClip(CellBounds region)
	{
		this.ClipTo(region);
	}

	/// <summary>
	/// With append, the shift is applied after the existing transform, in device units. Otherwise
	/// it is prepended, in local units. For example, under an existing scale of 2, a prepended dx
	/// of 10 moves drawing 20 device pixels and an appended one moves it 10. Clip bounds are
	/// refreshed since ClipBounds is reported in the transformed space.
	/// </summary>
	internal override void SetOffset(float dx, float dy, bool append)
	{
		if (append)
		{
			this.Graphics.TranslateTransform(dx, dy, MatrixOrder.Append);
		}
		else
		{
			this.Graphics.TranslateTransform(dx, dy);
		}
		this.UpdateClipBounds();
	}

	/// <summary>
	/// While clipping is on, the region is cut to the cached clip bounds and replaces the clip
	/// without pushing anything. When clipping is off, ClipTo pushes the old clip. For example, a
	/// region (0,0,100,100) under clip bounds (50,50,200,200) becomes (50,50,50,50).
	/// </summary>
	internal void ClipRectangle(CellBounds region)
	{
		if (this.IsClipping)
		{
			Rectangle rect = new Rectangle(region.X(), region.Y(), region.Width(), region.Height());
			rect.Intersect(this.clipBounds);
			this.Graphics.SetClip(rect);
		}
		else
		{
			this.ClipTo(region);
		}
	}

	/// <summary>
	/// Undoes ClipRectangle. It must run with the same IsClipping value, or it pops a clip that was
	/// never pushed, or leaves one on the stack.
	/// </summary>
	internal void RestoreClipState()
	{
		if (this.IsClipping)
		{
			this.Graphics.SetClip(this.clipBounds);
		}
		else
		{
			this.ResetClip();
		}
	}

	internal void PushTransform(Matrix matrix)
	{
		this.transformStack.Push(matrix);
	}

	/// <summary>
	/// Reinstates the last saved transform; does nothing when the stack is empty.
	/// </summary>
	internal void PopTransform()
	{
		if (this.transformStack.Count > 0)
		{
			Matrix transform = (Matrix)this.transformStack.Pop();
			this.Graphics.Transform = transform;
		}
	}

	/// <summary>
	/// Saves the current transform, installs the new matrix, then appends the old translation.
	/// Drawing is transformed by the matrix and then moved to the previous origin. For example,
	/// with an old offset of (100,50), a point the matrix maps to (3,4) lands at (103,54).
	/// PopTransform restores it.
	/// </summary>
	internal void ApplyTransformWithOffset(Matrix matrix)
	{
		Matrix transform = this.Graphics.Transform;
		float offsetX = transform.OffsetX;
		float offsetY = transform.OffsetY;
		this.PushTransform(transform);
		this.Graphics.Transform = matrix;
		this.Graphics.TranslateTransform(offsetX, offsetY, MatrixOrder.Append);
	}

	/// <summary>
	/// Takes the GDI Matrix out of the shape data and applies it the same way, keeping the current
	/// origin.
	/// </summary>
	internal void ApplyTransform(ShapeData transform)
	{
		this.ApplyTransformWithOffset(ShapeGeometry.ToShapeDataAdapter(transform).Matrix);
	}

	/// <summary>
	/// Same path as CreateTransparentBrush: null for empty or transparent input, otherwise a cached
	/// solid brush resolved with forOutline set to true.
	/// </summary>
	internal ChartItem CreateSolidFill(SpreadsheetGear.Color color)
	{
		if (color.IsEmptyOrTransparent)
		{
			return null;
		}
		return this.GetCache().GetSolidBrush(SpreadsheetGear.Drawing.Color.GetDrawingColor(this.ResolveColor(color, true)));
	}

	internal StringFormat CreateStringFormat(StringAlignment alignment, StringAlignment lineAlignment, StringFormatFlags flags, StringTrimming trimming)
	{
		return this.GetCache().GetStringFormat(alignment, lineAlignment, flags, trimming);
	}

	/// <summary>
	/// Turns the font's attributes into a FontStyle and scales its size by zoom through
	/// CreateFontFromName.
	/// </summary>
	internal FontInfo CreateFont(SpreadsheetGear.IFont font)
	{
		FontStyle fontStyle = ColorIndexes.GetFontStyles(font);
		return this.CreateFontFromName(font.Name, (float)font.Size, fontStyle);
	}

	/// <summary>
	/// Size is scaled by the base zoom percent before the cache lookup. For example, size 10 at
	/// zoom 150 gives 10 * 150 * 0.01 = 15.
	/// </summary>
	internal FontInfo CreateFontFromName(string name, float size, FontStyle style)
	{
		size = (float)((double)size * base.ZoomPercent() * 0.01);
		return this.GetCache().GetFont(name, size, style);
	}

	internal FontInfo CreateFontForShape(CenterableCell cell)
	{
		return this.CreateFontFromName(cell.FontName(), cell.FontSize(), cell.GetFontStyle());
	}

	private GraphicsCache GetCache()
	{
		return this.cache;
	}

	private CellTextRenderer GetShapeRenderer()
	{
		return this.shapeRenderer;
	}

	/// <summary>
	/// Theme brushes apply only when not printing and a DrawState is set. Printed output therefore
	/// always takes the plain color paths.
	/// </summary>
	private bool UseThemeBrushes()
	{
		if (!base.IsPrinting())
		{
			return this.HasDrawState;
		}
		return false;
	}

	/// <summary>
	/// Casting to int drops the fractional part. For example, clip bounds of (10.7, 5.2, 99.9,
	/// 50.5) are stored as (10, 5, 99, 50).
	/// </summary>
	private void UpdateClipBounds()
	{
		if (this.IsClipping)
		{
			RectangleF bounds = this.Graphics.ClipBounds;
			this.clipBounds.X = (int)bounds.X;
			this.clipBounds.Y = (int)bounds.Y;
			this.clipBounds.Width = (int)bounds.Width;
			this.clipBounds.Height = (int)bounds.Height;
		}
	}

	private ChartItem CreateFormatFill(IFillFormat fillFormat, ShapeFormatting.ShapeFormat context)
	{
		return this.CreateFormatFill(fillFormat, false, context);
	}

	/// <summary>
	/// An invisible format gives null. Each gradient style maps to its own fill factory in the
	/// cache. A gradient style not listed falls back to a solid color fill, as do the solid,
	/// patterned, textured and picture types. Any other fill type gives null.
	/// </summary>
	private ChartItem CreateFormatFill(IFillFormat fillFormat, bool useAlternateColor, ShapeFormatting.ShapeFormat context)
	{
		if (fillFormat.Visible)
		{
			switch (fillFormat.Type)
			{
			case FillType.Gradient:
				switch (((IGradientFillFormat)fillFormat).GradientStyle3())
				{
				case FillTypes.GradientStyle.Linear:
					return this.GetCache().GetFill(new GradientBrushCanvas.LinearGradientFill(fillFormat, useAlternateColor, context));
				case FillTypes.GradientStyle.Rect:
					return this.GetCache().GetFill(new RectangleGradientBrush.Factory2(fillFormat, useAlternateColor, context));
				case FillTypes.GradientStyle.Circle:
					return this.GetCache().GetFill(new PathGradientFill.EllipsePathFill(fillFormat, useAlternateColor, context));
				// A shape gradient needs the context's shape path. The finally block releases that
				// path even if the cache lookup throws. Without a path, an elliptical path
				// gradient is used.
				case FillTypes.GradientStyle.Shape:
					if (context.HasShapePath())
					{
						try
						{
							return this.GetCache().GetFill(new ShapeGradientBrush.ShapeFactory(base.GetOwner(), fillFormat, useAlternateColor, context));
						}
						finally
						{
							context.ReleaseShapePath();
						}
					}
					return this.GetCache().GetFill(new PathGradientFill.EllipsePathFill(fillFormat, useAlternateColor, context));
				}
				return this.CreateColorFill(fillFormat, useAlternateColor);
			case FillType.Solid:
			case FillType.Patterned:
			case FillType.Textured:
			case FillType.Picture:
				return this.CreateColorFill(fillFormat, useAlternateColor);
			}
		}
		return null;
	}

	/// <summary>
	/// The back color is used when useAlternateColor is set, otherwise the fill color. A fully
	/// transparent color, with alpha 0, paints nothing.
	/// </summary>
	private ChartItem CreateColorFill(IFillFormat fillFormat, bool useAlternateColor)
	{
		SpreadsheetGear.Color color = (useAlternateColor ? AutoShapeGeometry.GetBackColor(fillFormat) : AutoShapeGeometry.GetFillColor(fillFormat));
		if (color.A > 0)
		{
			return this.CreateSolidBrush(color);
		}
		return null;
	}

	/// <summary>
	/// A null theme brush gives a null fill, so an unset brush property leaves its role unpainted.
	/// </summary>
	private ChartItem CreateBrushFill(System.Drawing.Brush brush)
	{
		if (brush != null)
		{
			return new BrushFill(brush);
		}
		return null;
	}

	private LineFormat CreateBrushPen(System.Drawing.Brush brush)
	{
		return this.CreateBrushPen(brush, 1f);
	}

	/// <summary>
	/// Wraps the brush in a pen of the given width; a null brush gives a null pen.
	/// </summary>
	private LineFormat CreateBrushPen(System.Drawing.Brush brush, float width)
	{
		if (brush != null)
		{
			return new PenStroke(brush, width);
		}
		return null;
	}

	private LineFormat CreatePenHandle(Pen pen)
	{
		if (pen != null)
		{
			return new PenStroke(pen);
		}
		return null;
	}

	private Pen GetColorPen(SpreadsheetGear.Color color)
	{
		return this.GetColorPen(color, 1f);
	}

	private Pen GetColorPen(SpreadsheetGear.Color color, float width)
	{
		return this.GetColorPen(color, width, LineCap.Flat, LineJoin.Miter, LineDashStyle.Solid);
	}

	private Pen GetColorPen(SpreadsheetGear.Color color, float width, LineCap lineCap, LineJoin lineJoin, LineDashStyle dashStyle)
	{
		if (color.IsEmptyOrTransparent)
		{
			return null;
		}
		return this.GetCache().GetPen(SpreadsheetGear.Drawing.Color.GetDrawingColor(this.ResolveColor(color, true)), width, lineCap, lineJoin, dashStyle);
	}

	/// <summary>
	/// By default the weight is capped at 1584 points. For example, a weight of 2000 becomes 1584,
	/// while 2 stays 2.
	/// </summary>
	private Pen GetLinePen(ILineFormat lineFormat)
	{
		return this.GetLinePen(lineFormat, 1584f, LineCap.Flat, LineJoin.Miter);
	}

	/// <summary>
	/// Null for an invisible line or a line color with alpha 0. Otherwise the capped weight is
	/// converted from points to pixels by the owner, and the format's dash style is carried into
	/// the cached pen.
	/// </summary>
	private Pen GetLinePen(ILineFormat lineFormat, float maxWeight, LineCap lineCap, LineJoin lineJoin)
	{
		if (lineFormat.Visible)
		{
			SpreadsheetGear.Color color = AutoShapeGeometry.GetLineColor(lineFormat, false);
			if (color.A > 0)
			{
				double weight = Math.Min(maxWeight, lineFormat.Weight);
				float width = base.GetOwner().PointsToPixels(weight);
				LineDashStyle dashStyle = lineFormat.DashStyle;
				return this.GetColorPen(color, width, lineCap, lineJoin, dashStyle);
			}
		}
		return null;
	}

	/// <summary>
	/// Same save, intersect and refresh sequence as ClipTo, but for a whole region; ResetClip pops
	/// it.
	/// </summary>
	private void IntersectClipRegion(Region region)
	{
		this.SaveClip();
		this.Graphics.IntersectClip(region);
		this.UpdateClipBounds();
	}

	private void SaveClip()
	{
		this.clipStack.Push(this.Graphics.Clip);
	}

	private void DrawArrowLine(LineFormat pen, LineSegment segment, float arrowSize)
	{
		if (pen != null)
		{
			ShapeGeometry.ToLineFormatAdapter(pen).DrawArrow(this, segment, arrowSize);
		}
	}

	/// <summary>
	/// The points are converted once and used for both the fill and the outline. The method returns
	/// early when both fill and pen are null.
	/// </summary>
	private void FillAndOutlinePointList(ChartItem fill, LineFormat pen, List<IntPoint> points)
	{
		if (fill != null || pen != null)
		{
			Point[] gdiPoints = ShapeGeometry.ToPointsFromList(points);
			if (fill != null)
			{
				ShapeGeometry.ToShapeNodeAdapter(fill).FillPolygon2(this, gdiPoints);
			}
			if (pen != null)
			{
				Pen gdiPen = ShapeGeometry.ToPen(pen);
				this.Graphics.DrawPolygon(gdiPen, gdiPoints);
			}
		}
	}

	/// <summary>
	/// Text is painted with the fill's brush inside the layout rectangle; a null fill draws no
	/// text. DrawTextAt does the same at a single point.
	/// </summary>
	internal void DrawTextRect(string text, Font font, ChartItem fill, RectangleF layout, StringFormat format)
	{
		if (fill != null)
		{
			ShapeGeometry.ToShapeNodeAdapter(fill).DrawString2(text, font, this, layout, format);
		}
	}

	internal void DrawTextAt(string text, Font font, ChartItem fill, float x, float y, StringFormat format)
	{
		if (fill != null)
		{
			ShapeGeometry.ToShapeNodeAdapter(fill).DrawStringAt(text, font, this, x, y, format);
		}
	}
}
