/// <summary>
/// Finds the shape element of a pane's shape layer under a point: the topmost (last drawn)
/// element whose bounds hold the point and whose own hit test takes it.
/// </summary>
internal class ElementIndex
{
	private readonly ShapeBase.ShapeCommand owner;

	internal ElementIndex(ShapeBase.ShapeCommand owner)
	{
		this.owner = owner;
	}

	internal ShapeBase HitTest(int x, int y)
	{
		for (int i = owner.Count - 1; i >= 0; i--)
		{
			ShapeBase element = owner.ItemAt(i);
			if (x >= element.Left && x < element.Left + element.Width && y >= element.Top && y < element.Top + element.Height && element.HitTest(x, y))
			{
				return element;
			}
		}
		return null;
	}

	/// <summary>
	/// A drag starting on a shape moves it, kept inside the sheet; elsewhere nothing moves.
	/// </summary>
	internal MoveOptions GetRegion(int x, int y)
	{
		return this.HitTest(x, y) != null ? new MoveOptions(true) : MoveOptions.None;
	}
}
