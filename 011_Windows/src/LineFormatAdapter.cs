using System.Windows.Media;
using System.Windows.Shapes;

/// <summary>
/// The WPF form of a pen the renderer hands out (LineFormat; the GDI+ form is PenStroke): the
/// stroke settings and the WPF pen made from them. Two pens draw the same when they share the
/// settings.
/// </summary>
internal class LineFormatAdapter : LineFormat
{
	private readonly StrokeStyle strokeStyle;

	private System.Windows.Media.Pen pen;

	internal LineFormatAdapter(System.Windows.Media.Brush brush, double thickness)
	{
		strokeStyle = new StrokeStyle(brush, thickness);
	}

	internal LineFormatAdapter(StrokeStyle strokeStyle)
	{
		this.strokeStyle = strokeStyle;
	}

	internal StrokeStyle GetStrokeStyle()
	{
		return strokeStyle;
	}

	/// <summary>
	/// The WPF pen is made on first use from the settings as they are then, and kept.
	/// </summary>
	internal System.Windows.Media.Pen GetPen()
	{
		if (pen == null)
		{
			System.Windows.Media.Pen newPen = new System.Windows.Media.Pen(strokeStyle.Brush, strokeStyle.Thickness);
			if (strokeStyle.Dashes != null && strokeStyle.Dashes.Count > 0)
			{
				newPen.DashStyle = new DashStyle(strokeStyle.Dashes, strokeStyle.DashOffset);
				newPen.DashCap = strokeStyle.DashCap;
			}
			newPen.StartLineCap = strokeStyle.StartCap;
			newPen.EndLineCap = strokeStyle.EndCap;
			newPen.LineJoin = strokeStyle.LineJoin;
			newPen.MiterLimit = strokeStyle.MiterLimit;
			if (newPen.CanFreeze)
				newPen.Freeze();
			pen = newPen;
		}
		return pen;
	}

	/// <summary>
	/// Freezes the brush and dashes, so the settings can no longer change and may be shared.
	/// </summary>
	internal void FreezePen()
	{
		strokeStyle.Freeze2();
	}

	/// <summary>
	/// True when the shape already strokes as this pen does, so none of its stroke properties need
	/// to be set again.
	/// </summary>
	internal bool MatchesShape(Shape shape)
	{
		if (!SpreadsheetWpfConverter.BrushesEqual(shape.Stroke, strokeStyle.Brush))
			return false;
		if (shape.StrokeThickness != strokeStyle.Thickness || shape.StrokeLineJoin != strokeStyle.LineJoin
			|| shape.StrokeMiterLimit != strokeStyle.MiterLimit || shape.StrokeStartLineCap != strokeStyle.StartCap
			|| shape.StrokeEndLineCap != strokeStyle.EndCap)
			return false;
		DoubleCollection dashes = strokeStyle.Dashes;
		if (dashes == null || dashes.Count == 0)
			return shape.StrokeDashArray == null || shape.StrokeDashArray.Count == 0;
		return SpreadsheetWpfConverter.DoubleCollectionsEqual(shape.StrokeDashArray, dashes)
			&& shape.StrokeDashCap == strokeStyle.DashCap && shape.StrokeDashOffset == strokeStyle.DashOffset;
	}

	/// <summary>
	/// The colour of the stroke brush; a brush that is not solid gives the empty colour.
	/// </summary>
	internal override SpreadsheetGear.Color EmptyColor()
	{
		return SpreadsheetWpfConverter.ToSpreadsheetColor(strokeStyle.Brush);
	}

	internal override float PenWidth()
	{
		return (float)strokeStyle.Thickness;
	}

	internal override bool IsSameAs(LineFormat other)
	{
		// The other format must be a LineFormatAdapter, or the cast throws.
		return ((LineFormatAdapter)other).strokeStyle == strokeStyle;
	}

	internal override void Reset()
	{
	}
}
