/// <summary>
/// The group of auto shapes a picker shows.
/// </summary>
internal enum AutoShapeCategory
{
    BasicShapes,
    Arrows,
    Flowchart
}

/// <summary>
/// Supplies the twelve items of one shape category laid out as a 4 by 3 grid. It maps each item
/// index to a shape type and steers arrow-key movement within that grid.
/// </summary>
internal class AutoShapeItemSource : DrawableGroup<AutoShapeItem>
{
    private AutoShapeCategory category;

    /// <summary>
    /// These describe the 4-column, 3-row, 12-cell grid. The same numbers appear as literals in
    /// CreateItems, GetShapeTypeAt and FindNextIndex, so changing the grid means changing each of
    /// them.
    /// </summary>
    private const int NumColumns = 4;

    private const int NumRows = 3;

    private const int ItemCount = 12;

    /// <summary>
    /// The control size that fits the button grid plus a margin on both sides.
    /// </summary>
    internal static readonly global::System.Drawing.Size PickerSize;

    static AutoShapeItemSource()
    {
        // Width is four buttons plus two margins, and height is three buttons plus two margins.
        // With a button size of 20 and a margin of 4, that gives 88 by 68.
        AutoShapeItemSource.PickerSize = new global::System.Drawing.Size(global::SpreadsheetUiHelpers.AutoShapePickerButtonSize * 4 + global::SpreadsheetUiHelpers.DefaultPickerMargin * 2, global::SpreadsheetUiHelpers.AutoShapePickerButtonSize * 3 + global::SpreadsheetUiHelpers.DefaultPickerMargin * 2);
    }

    internal AutoShapeItemSource()
    {
        // Starts on basic shapes; pickers switch with SetCategory. Items resolve their shape type
        // on demand, so a later change shows up at the next lookup or paint.
        this.category = global::AutoShapeCategory.BasicShapes;
    }

    internal AutoShapeCategory GetCategory()
    {
        return this.category;
    }

    internal void SetCategory(AutoShapeCategory value)
    {
        this.category = value;
    }

    /// <summary>
    /// Lays items out row by row: x advances one button per item, and after every fourth item x
    /// returns to the margin while y drops one button. With margin m and button b, item 0 sits at
    /// (m, m), item 3 at (m+3b, m), item 4 at (m, m+b) and item 11 at (m+3b, m+2b).
    /// </summary>
    internal override global::System.Collections.Generic.List<AutoShapeItem> CreateItems()
    {
        global::System.Collections.Generic.List<AutoShapeItem> list = new global::System.Collections.Generic.List<AutoShapeItem>(12);
        int num = global::SpreadsheetUiHelpers.DefaultPickerMargin;
        int num2 = global::SpreadsheetUiHelpers.DefaultPickerMargin;
        int num3 = 0;
        for (int i = 0; i < 12; i++)
        {
            AutoShapeItem item = new AutoShapeItem(this, i);
            item.Bounds = new global::System.Drawing.Rectangle(num, num2, global::SpreadsheetUiHelpers.AutoShapePickerButtonSize, global::SpreadsheetUiHelpers.AutoShapePickerButtonSize);
            num += global::SpreadsheetUiHelpers.AutoShapePickerButtonSize;
            num3++;
            if (num3 >= 4)
            {
                num3 = 0;
                num = global::SpreadsheetUiHelpers.DefaultPickerMargin;
                num2 += global::SpreadsheetUiHelpers.AutoShapePickerButtonSize;
            }
            list.Add(item);
        }
        return list;
    }

    /// <summary>
    /// Indexes count row-major from the top-left cell, so index 5 is the second cell of the second
    /// row. An index outside 0 to 11 falls back to the category's first shape. Any category value
    /// other than Arrows or Flowchart is treated as BasicShapes.
    /// </summary>
    internal global::SpreadsheetGear.Shapes.AutoShapeType GetShapeTypeAt(int index)
    {
        switch (this.GetCategory())
        {
            case global::AutoShapeCategory.Arrows: switch (index)
            {
                case 0: return global::SpreadsheetGear.Shapes.AutoShapeType.RightArrow;
                case 1: return global::SpreadsheetGear.Shapes.AutoShapeType.LeftArrow;
                case 2: return global::SpreadsheetGear.Shapes.AutoShapeType.UpArrow;
                case 3: return global::SpreadsheetGear.Shapes.AutoShapeType.DownArrow;
                case 4: return global::SpreadsheetGear.Shapes.AutoShapeType.LeftRightArrow;
                case 5: return global::SpreadsheetGear.Shapes.AutoShapeType.UpDownArrow;
                case 6: return global::SpreadsheetGear.Shapes.AutoShapeType.RightArrowCallout;
                case 7: return global::SpreadsheetGear.Shapes.AutoShapeType.LeftArrowCallout;
                case 8: return global::SpreadsheetGear.Shapes.AutoShapeType.UpArrowCallout;
                case 9: return global::SpreadsheetGear.Shapes.AutoShapeType.DownArrowCallout;
                case 10: return global::SpreadsheetGear.Shapes.AutoShapeType.LeftRightArrowCallout;
                case 11: return global::SpreadsheetGear.Shapes.AutoShapeType.UpDownArrowCallout;
            }
            return global::SpreadsheetGear.Shapes.AutoShapeType.RightArrow;
            case global::AutoShapeCategory.Flowchart: switch (index)
            {
                case 0: return global::SpreadsheetGear.Shapes.AutoShapeType.FlowchartManualInput;
                case 1: return global::SpreadsheetGear.Shapes.AutoShapeType.FlowchartOffpageConnector;
                case 2: return global::SpreadsheetGear.Shapes.AutoShapeType.FlowchartPreparation;
                case 3: return global::SpreadsheetGear.Shapes.AutoShapeType.FlowchartConnector;
                case 4: return global::SpreadsheetGear.Shapes.AutoShapeType.FlowchartProcess;
                case 5: return global::SpreadsheetGear.Shapes.AutoShapeType.FlowchartDecision;
                case 6: return global::SpreadsheetGear.Shapes.AutoShapeType.FlowchartData;
                case 7: return global::SpreadsheetGear.Shapes.AutoShapeType.FlowchartManualOperation;
                case 8: return global::SpreadsheetGear.Shapes.AutoShapeType.FlowchartExtract;
                case 9: return global::SpreadsheetGear.Shapes.AutoShapeType.FlowchartMerge;
                case 10: return global::SpreadsheetGear.Shapes.AutoShapeType.FlowchartCollate;
                case 11: return global::SpreadsheetGear.Shapes.AutoShapeType.FlowchartSort;
            }
            return global::SpreadsheetGear.Shapes.AutoShapeType.FlowchartManualInput;
            case global::AutoShapeCategory.BasicShapes:
            default: switch (index)
            {
                case 0: return global::SpreadsheetGear.Shapes.AutoShapeType.Rectangle;
                case 1: return global::SpreadsheetGear.Shapes.AutoShapeType.Parallelogram;
                case 2: return global::SpreadsheetGear.Shapes.AutoShapeType.Trapezoid;
                case 3: return global::SpreadsheetGear.Shapes.AutoShapeType.Diamond;
                case 4: return global::SpreadsheetGear.Shapes.AutoShapeType.Oval;
                case 5: return global::SpreadsheetGear.Shapes.AutoShapeType.Arc;
                case 6: return global::SpreadsheetGear.Shapes.AutoShapeType.IsoscelesTriangle;
                case 7: return global::SpreadsheetGear.Shapes.AutoShapeType.RightTriangle;
                case 8: return global::SpreadsheetGear.Shapes.AutoShapeType.Octagon;
                case 9: return global::SpreadsheetGear.Shapes.AutoShapeType.Hexagon;
                case 10: return global::SpreadsheetGear.Shapes.AutoShapeType.RegularPentagon;
                case 11: return global::SpreadsheetGear.Shapes.AutoShapeType.Cross;
            }
            return global::SpreadsheetGear.Shapes.AutoShapeType.Rectangle;
        }
    }

    /// <summary>
    /// Reached from the picker's MoveSelection, with vertical set for Up and Down and forward set
    /// for Right and Down. The grid dimensions 3 and 4 are passed along with them.
    /// </summary>
    internal override int FindNextIndex(int index, bool vertical, bool forward)
    {
        return global::SpreadsheetUiHelpers.WrapCellIndex(index, 3, 4, vertical, forward);
    }
}
