using SpreadsheetGear;

/// <summary>
/// The outline a shape describes of itself: its locations, each with the corners a line joins
/// (none for a rectangle), and whether its fill is left out.
/// </summary>
internal class BrushStyle
{
	private bool suppressed;
	private readonly System.Collections.Generic.List<CellBounds> locations = new System.Collections.Generic.List<CellBounds>();
	private readonly System.Collections.Generic.List<UpdateFlags2> corners = new System.Collections.Generic.List<UpdateFlags2>();

	internal void SetSuppressed(bool value)
	{
		suppressed = value;
	}

	internal void AddLocation(CellBounds location)
	{
		AddLocation(location, UpdateFlags2.Rectangle);
	}

	internal void AddLocation(CellBounds location, UpdateFlags2 flags)
	{
		locations.Add(location);
		corners.Add(flags);
	}
}

/// <summary>
/// The drawing state a view attaches to its renderer while it draws on screen: while one is
/// attached (and the output is not printing), the renderer draws with the theme's brushes.
/// </summary>
internal class DrawState
{
}

/// <summary>
/// The line from a comment to the cell it belongs to, with an arrow head at the cell: a line
/// from the cell's corner to the nearest corner of the comment box, in the box's coordinates.
/// </summary>
internal class LeaderLine : UIElement
{
	private LineSegment segment;
	private int arrowSize;

	internal override ElementKind GetKind()
	{
		return ElementKind.Arrow;
	}

	internal LineSegment Segment()
	{
		return this.segment;
	}

	internal int ArrowSize()
	{
		return this.arrowSize;
	}

	/// <summary>
	/// From (anchorX, anchorY) to (endX, endY), both moved by (offsetX, offsetY).
	/// </summary>
	internal void ᜀ(int anchorX, int anchorY, int endX, int endY, int offsetX, int offsetY, int arrowSize)
	{
		this.segment.Set(anchorX + offsetX, anchorY + offsetY, endX + offsetX, endY + offsetY);
		this.arrowSize = arrowSize;
	}

	/// <summary>
	/// Draws the line for a pass, or lets the renderer drop it when the pass removes it.
	/// </summary>
	internal void bqk(ShapeRenderer renderer, LinePaintMode mode)
	{
		if (mode == LinePaintMode.ᜃ || mode == LinePaintMode.Erase)
		{
			renderer.EndDraw(this);
			return;
		}
		renderer.DrawOutline(this, null, null);
	}
}

