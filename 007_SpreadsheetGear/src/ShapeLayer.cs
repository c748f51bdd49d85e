/*
 * Places a small red triangle at the top-right corner of each cell in view that holds a worksheet
 * shape's note, and paints them. Prepare rebuilds the item list from the worksheet's shapes, with
 * each marker sized to the cell's merge area. Paint clears the previous elements and draws all
 * items with one brush.
 */
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

internal class ShapeLayer : UIElement.RendererBase
{
    private PaneModel paneModel;

    private ShapeLayer.ShapeItem.ShapeList items;

    internal ShapeLayer(PaneModel pane)
    {
        paneModel = pane;
        items = new ShapeLayer.ShapeItem.ShapeList();
    }

    internal ShapeLayer.ShapeItem LastItem()
    {
        return items.Last;
    }

    internal void AddShape(IShape shape, Range2 range)
    {
        // The shape is stored together with the layout bounds of the range it marks.
        CellBounds bounds = paneModel.GetCellLayout().GetBounds(range, true);
        items.Add().Initialize(shape, bounds);
    }

    /// <summary>
    /// Marks every cell in view that has a comment.
    /// </summary>
    internal override void Prepare(ShapeRenderer renderer)
    {
        // Clears the list first, so old markers are gone even when paneModel is null.
        items.Reset(0);
        if (paneModel == null)
            return;
        IWorksheet worksheet = paneModel.GetPaneHost().GetWorksheet();
        CellLayout layout = paneModel.GetCellLayout();
        IShapes shapes = worksheet.Shapes;
        for (int i = 0; i < shapes.Count; i++)
        {
            // Casts every shape to DrawingContainer.ShapeImpl.
            CommentText note = ((DrawingContainer.ShapeImpl)shapes[i]).Note;
            // The view test uses the note's single cell, while the marker covers that cell's whole
            // merge area.
            if (note != null && layout.Intersects(note.Row(), note.Column(), note.Row(), note.Column()))
                AddShape(shapes[i], HyperlinkLookup.ToCellRange(worksheet.Cells[note.Row(), note.Column()].MergeArea));
        }
    }

    internal override void Paint(ShapeRenderer renderer)
    {
        Paint2(renderer);
    }

    internal override void Paint2(ShapeRenderer renderer)
    {
        this.BeginPaint(renderer, true);
        items.RemoveUIElements(renderer, LinePaintMode.Solid);
        items.Paint(renderer);
        this.EndPaint(renderer, true);
    }

    internal override void ClearItems()
    {
        items.Reset(0);
    }

    internal class ShapeItem : PolylineElement, IOptionsProvider
    {
        private IShape shape;

        private CellBounds bounds;

        private const int MarkerSize = 5;

        internal IShape GetShape()
        {
            return shape;
        }

        internal override void Reset()
        {
            base.Reset();
            shape = null;
            bounds = CellBounds.Empty;
        }

        /// <summary>
        /// Adds three points for the corner triangle. For example, with Right 100 and TopLine 20,
        /// they are (95, 21), (100, 21) and (100, 26).
        /// </summary>
        internal void Initialize(IShape shape, CellBounds bounds)
        {
            this.shape = shape;
            this.bounds = bounds;
            int size = MarkerSize;
            int right = this.bounds.Right();
            int top = this.bounds.TopLine() + 1;
            int left = right - size;
            int bottom = top + size;
            base.AddPoint(left, top);
            base.AddPoint(right, top);
            base.AddPoint(right, bottom);
        }

        /// <summary>
        /// Anchors at the top-right corner of the marked cell's bounds.
        /// </summary>
        IntPoint IOptionsProvider.GetOptions()
        {
            return new IntPoint(this.bounds.Right(), this.bounds.Top());
        }

        internal class ShapeList : UIElement.UIList<ShapeLayer.ShapeItem>
        {
            internal override UIElement CreateUIElement()
            {
                return new ShapeLayer.ShapeItem();
            }

            /// <summary>
            /// Every marker uses the same solid red brush.
            /// </summary>
            internal override void Paint(ShapeRenderer g)
            {
                ChartItem brush = g.CreateSolidBrush(SpreadsheetGear.Colors.Red);
                base.Paint(g, brush, null);
            }
        }
    }
}
