/*
 * Orders shapes by anchor size, then workbook, sheet index and top-left anchor cell. A key is
 * built for one worksheet and given a shape through SetShape before it is compared.
 */
using System;
using SpreadsheetGear;

internal struct ShapeSortKey : IComparable<ShapeSortKey>
{
	private Worksheet2 worksheet;
	private DrawingContainer.ShapeImpl shape;

	internal ShapeSortKey(Worksheet2 worksheet)
	{
		// No shape is set yet, so SetShape must run before any anchor accessor or CompareTo is
		// called.
		this.worksheet = worksheet;
		this.shape = null;
	}

	internal void SetShape(SpreadsheetGear.Shapes.IShape shape)
	{
		// The cast throws InvalidCastException for any shape that isn't a
		// DrawingContainer.ShapeImpl.
		this.shape = (DrawingContainer.ShapeImpl)shape;
	}

	public IWorksheet Worksheet() { return worksheet; }
	public int Row() { return shape.GetClientAnchor().FromRow(); }
	public int Column() { return shape.GetClientAnchor().FromColumn(); }
	public double Horizontal() { return shape.GetClientAnchor().Width(); }
	public double Vertical() { return shape.GetClientAnchor().Height(); }
	/// <summary>
	/// For example, a 2 by 3 anchor gives 5 and sorts before a 3 by 3 anchor, which gives 6.
	/// </summary>
	public double Combined() { return Horizontal() + Vertical(); }

	public int CompareTo(ShapeSortKey other)
	{
		int direction = 1;
		double thisCombined = Combined();
		double otherCombined = other.Combined();
		if (thisCombined > otherCombined)
			return direction;
		if (thisCombined < otherCombined)
			return -direction;
		// Workbooks are compared by reference, so names decide the order only between distinct
		// workbook objects.
		if ((object)Worksheet().Workbook != (object)other.Worksheet().Workbook)
			return Worksheet().Workbook.Name.CompareTo(other.Worksheet().Workbook.Name) * direction;
		if (Worksheet().Index > other.Worksheet().Index)
			return direction;
		if (Worksheet().Index < other.Worksheet().Index)
			return -direction;
		if (Row() > other.Row())
			return direction;
		if (Row() < other.Row())
			return -direction;
		if (Column() > other.Column())
			return direction;
		if (Column() < other.Column())
			return -direction;
		return 0;
	}
}
