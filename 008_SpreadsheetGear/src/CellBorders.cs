using System;
using SpreadsheetGear;

/// <summary>
/// The border line kinds a cell format stores, numbered as in the file formats.
/// </summary>
internal enum BorderLineKind
{
	None = 0,
	Thin = 1,
	Medium = 2,
	Dashed = 3,
	Dotted = 4,
	Thick = 5,
	Double = 6,
	Hair = 7,
	MediumDashed = 8,
	DashDot = 9,
	MediumDashDot = 10,
	DashDotDot = 11,
	MediumDashDotDot = 12,
	SlantDashDot = 13,
}

/// <summary>
/// The six edges of a cell format: left, right, top and bottom (slots 0 to 3, the order callers
/// index them in) and the two diagonals. Shared between formats, so never changed in place.
/// </summary>
internal sealed class CellBorders
{
	internal static readonly CellBorders Empty = new CellBorders(new BorderEdge[] { BorderEdge.Empty, BorderEdge.Empty, BorderEdge.Empty, BorderEdge.Empty, BorderEdge.Empty, BorderEdge.Empty });

	private readonly BorderEdge[] edges;

	private CellBorders(BorderEdge[] edges)
	{
		this.edges = edges;
	}

	/// <summary>
	/// The slot of an edge, -1 for the inside edges a single format has none of.
	/// </summary>
	internal static int SlotOf(BordersIndex index)
	{
		switch (index)
		{
			case BordersIndex.EdgeLeft:
				return 0;
			case BordersIndex.EdgeRight:
				return 1;
			case BordersIndex.EdgeTop:
				return 2;
			case BordersIndex.EdgeBottom:
				return 3;
			case BordersIndex.DiagonalDown:
				return 4;
			case BordersIndex.DiagonalUp:
				return 5;
			default:
				return -1;
		}
	}

	internal BorderEdge GetEdge(int slot)
	{
		return edges[slot];
	}

	internal BorderEdge GetEdge(BordersIndex index)
	{
		int slot = SlotOf(index);
		return slot < 0 ? BorderEdge.Empty : edges[slot];
	}

	internal BorderLine GetByIndex(BordersIndex index)
	{
		return new BorderLine(GetEdge(index));
	}

	/// <summary>
	/// Bit n is set when the edge in slot n has a line.
	/// </summary>
	internal int DefinedMask()
	{
		int mask = 0;
		for (int slot = 0; slot < edges.Length; slot++)
		{
			if (!edges[slot].IsEmpty())
				mask |= 1 << slot;
		}
		return mask;
	}

	internal CellBorders With(int slot, BorderEdge edge)
	{
		if (slot < 0 || edges[slot].SameAs(ref edge))
			return this;
		BorderEdge[] copy = (BorderEdge[])edges.Clone();
		copy[slot] = edge;
		return new CellBorders(copy);
	}

	/// <summary>
	/// These borders with the left and right edges kept only where other has the same edge, as
	/// for a cell inserted between two cells.
	/// </summary>
	internal CellBorders CommonWith(CellBorders other)
	{
		CellBorders result = this;
		for (int slot = 0; slot < 2; slot++)
		{
			BorderEdge edge = other.edges[slot];
			if (!edges[slot].SameAs(ref edge))
				result = result.With(slot, BorderEdge.Empty);
		}
		return result;
	}

	internal bool SameAs(CellBorders other)
	{
		if ((object)other == (object)this)
			return true;
		for (int slot = 0; slot < edges.Length; slot++)
		{
			BorderEdge edge = other.edges[slot];
			if (!edges[slot].SameAs(ref edge))
				return false;
		}
		return true;
	}

	internal int ValueHash()
	{
		return DefinedMask();
	}
}

/// <summary>
/// One border edge as the grid painter draws it: its line kind and colour, with the rule that
/// decides which of two touching edges shows.
/// </summary>
internal struct BorderLine
{
	/// <summary>
	/// Visual weight of each BorderLineKind, heaviest last: of two edges meeting between cells the
	/// heavier one is drawn.
	/// </summary>
	private static readonly int[] weights = new int[] { 0, 6, 11, 5, 2, 13, 12, 1, 10, 4, 9, 3, 7, 8 };

	private BorderEdge edge;

	internal BorderLine(BorderEdge edge)
	{
		this.edge = edge;
	}

	internal ThemeIndex Style()
	{
		return (ThemeIndex)(int)edge.GetLineKind();
	}

	internal bool IsNoColor()
	{
		ColorValue color = edge.GetColor();
		return color.IsEmpty() || color.IsAutomatic();
	}

	internal Color ToColor(EvaluationContext book)
	{
		return edge.GetColor().ToColor(book, true);
	}

	/// <summary>
	/// Positive when this edge is drawn over other: the heavier line wins, then the darker colour,
	/// then an edge set on the cell over one taken from elsewhere.
	/// </summary>
	internal int Compare(bool defined, BorderLine other, bool otherDefined, EvaluationContext book)
	{
		int result = weights[(int)edge.GetLineKind()] - weights[(int)other.edge.GetLineKind()];
		if (result != 0)
			return result;
		if (edge.GetLineKind() == BorderLineKind.None)
			return 0;
		result = Brightness(other, book) - Brightness(this, book);
		if (result != 0)
			return result;
		return (defined ? 1 : 0) - (otherDefined ? 1 : 0);
	}

	private static int Brightness(BorderLine line, EvaluationContext book)
	{
		if (line.IsNoColor())
			return 0;
		Color color = line.ToColor(book);
		return color.R + color.G + color.B;
	}
}
