/// <summary>
/// A rectangle of screen or view pixels that callers can move and resize edge by edge.
/// </summary>
internal class GridRectangle
{
	private int left;
	private int top;
	private int width;
	private int height;

	internal GridRectangle(int left, int top, int width, int height)
	{
		this.left = left;
		this.top = top;
		this.width = width;
		this.height = height;
	}

	internal int Left() { return left; }
	internal int Top() { return top; }
	/// <summary>
	/// Right and Bottom are recomputed from width and height, so they are exclusive edges, and
	/// moving Left or Top also moves them; for example, left 10 and width 5 give Right 15, and
	/// after SetLeft(20) it is 25.
	/// </summary>
	internal int Right() { return left + width; }
	internal int Bottom() { return top + height; }
	internal int Width() { return width; }
	internal int Height() { return height; }

	internal void SetLeft(int value) { left = value; }
	internal void SetTop(int value) { top = value; }
	internal void SetWidth(int value) { width = value; }
	internal void SetHeight(int value) { height = value; }

	internal bool IntersectsWith(GridRectangle other)
	{
		// The comparisons are strict, so rectangles that only share an edge, such as Right 10
		// against another's left 10, do not intersect.
		return other.left < Right() && left < other.Right() && other.top < Bottom() && top < other.Bottom();
	}

	internal bool Contains(GridRectangle other)
	{
		// The comparisons are inclusive, so a rectangle contains itself.
		return left <= other.left && other.Right() <= Right() && top <= other.top && other.Bottom() <= Bottom();
	}
}
