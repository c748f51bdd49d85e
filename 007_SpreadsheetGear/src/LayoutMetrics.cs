/// <summary>
/// Holds layout values for one element: position and size (left, top, width, height, bottom),
/// spacing values (offset, spacing, gap, padding, margin) and enabled and visible flags. Each
/// property reads or writes its field directly, with no checks. The two initializers fill separate
/// sets of fields: Initialize sets the visible flag and the spacing values, while
/// InitializeAdjusted sets position, size, bottom, enabled and offset. Because they never write the
/// same field, calling both in either order gives the same state, and any field neither one sets
/// keeps its default of zero or false.
/// </summary>
internal class LayoutMetrics
{
	private double left;

	private double top;

	private double width;

	private double height;

	private double bottom;

	private bool enabled;

	private double offset;

	private double spacing;

	private double gap;

	private double padding;

	private double margin;

	private bool visible;

	internal double Left
	{
		get { return left; }
		set { left = value; }
	}

	internal double Top
	{
		get { return top; }
		set { top = value; }
	}

	internal double Width
	{
		get { return width; }
		set { width = value; }
	}

	internal double Height
	{
		get { return height; }
		set { height = value; }
	}

	internal double Bottom
	{
		get { return bottom; }
		set { bottom = value; }
	}

	internal bool Enabled
	{
		get { return enabled; }
		set { enabled = value; }
	}

	internal double Offset
	{
		get { return offset; }
		set { offset = value; }
	}

	internal double Spacing
	{
		get { return spacing; }
		set { spacing = value; }
	}

	internal double Gap
	{
		get { return gap; }
		set { gap = value; }
	}

	internal double Padding
	{
		get { return padding; }
		set { padding = value; }
	}

	internal double Margin
	{
		get { return margin; }
		set { margin = value; }
	}

	internal bool Visible
	{
		get { return visible; }
		set { visible = value; }
	}

	internal void Initialize(bool isVisible, double spacingValue, double gapValue, double paddingValue, double marginValue)
	{
		this.Visible = isVisible;
		this.Spacing = spacingValue;
		this.Gap = gapValue;
		this.Padding = paddingValue;
		this.Margin = marginValue;
	}

	internal void InitializeAdjusted(bool isEnabled, double topValue, double leftValue, double heightValue, double widthValue, double bottomValue)
	{
		// The width also becomes the stored offset, so Offset always equals Width after this call.
		double offsetValue = widthValue;
		// Moves left back by width minus one, so the given left becomes the last position of an
		// inclusive span. For example, left 10 and width 3 store Left = 10 - 3 + 1 = 8, so
		// positions 8, 9 and 10 cover the three units.
		leftValue = leftValue - offsetValue + 1.0;
		this.Enabled = isEnabled;
		this.Top = topValue;
		this.Left = leftValue;
		this.Height = heightValue;
		this.Width = widthValue;
		this.Bottom = bottomValue;
		this.Offset = offsetValue;
	}
}
