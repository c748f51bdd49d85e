using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

/// <summary>
/// What a row element of a pane asks of its cells while it lays them out: loading a cell's value
/// and format, placing the text, and how the text spills into neighbouring empty cells (or in
/// from cells out of view, or across a merged area).
/// </summary>
internal partial class LayoutCell
{
	private bool merged;
	private int anchorRow;
	private int anchorColumn;
	private bool overflowLeft;
	private bool overflowRight;
	private bool adjacent;
	private bool extendsLeft;
	private bool extendsRight;
	private bool leftExtended;
	private bool rightExtended;

	internal void SetMerged(bool value) { merged = value; }
	internal bool IsMerged() { return merged; }

	/// <summary>
	/// The cell whose value the box shows (the top-left cell of a merged area).
	/// </summary>
	internal void SetAnchor(int row, int column)
	{
		anchorRow = row;
		anchorColumn = column;
	}

	internal int AnchorRow() { return anchorRow; }
	internal int AnchorColumn() { return anchorColumn; }

	/// <summary>
	/// Takes the cell's format and value: alignment, angle, fitting, and the text as shown.
	/// </summary>
	internal void Load(LayoutContext context, IRange cell, IValue value)
	{
		if (value == null)
		{
			return;
		}
		this.ApplyCellFormat(context, cell, value);
		this.RenderContent(context, cell);
	}

	/// <summary>
	/// Places the text in the box.
	/// </summary>
	internal void Arrange(LayoutContext context, IRange cell)
	{
		this.ApplySize(context);
	}

	internal bool HasContent() { return this.ciu(); }

	internal HAlign HorizontalAlignment() { return this.ᜰ(); }

	internal bool IsCenterAcross() { return this.ᜰ() == HAlign.CenterAcrossSelection; }

	/// <summary>
	/// Text that does not wrap may spill into empty neighbours (the overflow flag ApplyCellFormat
	/// keeps with SetBottom).
	/// </summary>
	internal bool NeedsOverflow() { return this.IsBottom() && !this.cix(); }
	internal bool CanOverflow() { return this.NeedsOverflow(); }

	/// <summary>
	/// Fill and centre-across text passes over neighbours whatever they hold.
	/// </summary>
	internal bool SkipsValues() { return this.IsTop(); }

	internal void MeasureText(LayoutContext context)
	{
		this.ᜀ(context.Renderer());
	}

	internal void SetOverflowLeft(bool value) { overflowLeft = value; }
	internal void SetOverflowRight(bool value) { overflowRight = value; }
	internal bool IsOverflowLeft() { return overflowLeft; }
	internal bool IsOverflowRight() { return overflowRight; }
	internal void SetAdjacent(bool value) { adjacent = value; }
	internal void SetExtendsLeft(bool value) { extendsLeft = value; }
	internal void SetExtendsRight(bool value) { extendsRight = value; }
	internal void SetLeftExtended(bool value) { leftExtended = value; }
	internal void SetRightExtended(bool value) { rightExtended = value; }

	/// <summary>
	/// The text spilled over at least one neighbour.
	/// </summary>
	internal bool IsExtended() { return leftExtended || rightExtended; }

	internal void Offset(int dx, int dy)
	{
		this.OffsetBy(dx, dy);
	}

	internal void Assign(LayoutCell other)
	{
		this.CopyFrom(other);
		merged = other.merged;
		anchorRow = other.anchorRow;
		anchorColumn = other.anchorColumn;
		overflowLeft = other.overflowLeft;
		overflowRight = other.overflowRight;
		adjacent = other.adjacent;
		extendsLeft = other.extendsLeft;
		extendsRight = other.extendsRight;
		leftExtended = other.leftExtended;
		rightExtended = other.rightExtended;
	}

	internal void Release()
	{
		this.Reset();
		merged = overflowLeft = overflowRight = adjacent = false;
		extendsLeft = extendsRight = leftExtended = rightExtended = false;
		anchorRow = anchorColumn = 0;
	}

	internal partial class LayoutCellList
	{
		private int startColumn;
		private int endColumn;

		/// <summary>
		/// Starts the row's cells anew over the columns shown.
		/// </summary>
		internal void SetRange(int first, int last)
		{
			this.Reset(0);
			startColumn = first;
			endColumn = last;
		}

		internal int StartColumn() { return startColumn; }
		internal int EndColumn() { return endColumn; }

		/// <summary>
		/// A cell of the list shows a formula whose text changed.
		/// </summary>
		internal bool NeedsInvalidate(LayoutContext context)
		{
			return this.AnyChangedFrom(context);
		}
	}
}
