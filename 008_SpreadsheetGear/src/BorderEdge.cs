using SpreadsheetGear;

/// <summary>
/// One edge of a cell format: its line kind and colour. A value copied out of the format's
/// CellBorders, changed, and put back with CellBorders.With.
/// </summary>
internal struct BorderEdge
{
	internal static readonly BorderEdge Empty = default(BorderEdge);

	private BorderLineKind lineKind;

	private ColorValue color;

	/// <summary>
	/// True when the edge has no line.
	/// </summary>
	internal bool IsEmpty()
	{
		return lineKind == BorderLineKind.None;
	}

	internal bool SameAs(ref BorderEdge other)
	{
		return lineKind == other.lineKind && !ColorValue.AreDifferent(color, other.color);
	}

	internal BorderLineKind GetLineKind()
	{
		return lineKind;
	}

	internal void SetLineKind(BorderLineKind kind)
	{
		lineKind = kind;
	}

	internal ColorValue GetColor()
	{
		return color;
	}

	internal void SetColor(ColorValue value)
	{
		color = value;
	}

	internal BorderWeight GetWeight()
	{
		return BorderStyleConverter.ᜀ(lineKind);
	}

	internal LineStyle GetLineStyle()
	{
		return BorderStyleConverter.ᜁ(lineKind);
	}

	/// <summary>
	/// A line with no colour of its own is drawn in the automatic colour.
	/// </summary>
	internal void ApplyDefaultColor()
	{
		color = ColorValue.Automatic;
	}

	internal void ClearColor()
	{
		color = ColorValue.Empty;
	}

	internal static BorderLineKind ToLineKind(LineStyle style, BorderWeight weight)
	{
		return BorderStyleConverter.ᜀ(style, weight);
	}

	internal static BorderLineKind ToLineKind(BorderWeight weight, LineStyle style)
	{
		return BorderStyleConverter.ᜀ(style, weight);
	}

	/// <summary>
	/// Positive when this edge is drawn over other where the two meet (BorderLine.Compare).
	/// </summary>
	internal int ComparePriority(bool defined, BorderEdge other, bool otherDefined, EvaluationContext book)
	{
		return new BorderLine(this).Compare(defined, new BorderLine(other), otherDefined, book);
	}
}
