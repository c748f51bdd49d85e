using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SpreadsheetGear;
using SpreadsheetGear.Commands;
using SpreadsheetGear.Shapes;

/// <summary>
/// An item of a drop-down menu as the menu code fills and reads it. IsVisible has no setter;
/// Hidden(true) hides the item.
/// </summary>
internal interface CheckableItem
{
    object Icon { get; set; }
    bool IsChecked { get; set; }
    bool IsEnabled { get; set; }
    bool IsVisible { get; }
    void Hidden(bool hidden);
    string Name { get; set; }
    object Tag { get; set; }
    string Text { get; set; }
    void AddSubItems(CheckableItem[] children);
}

/// <summary>
/// A menu item of a drop-down as a CheckableItem.
/// </summary>
internal class LabelMenuItem : ToolStripMenuItem, CheckableItem
{
    object CheckableItem.Icon { get { return Image; } set { Image = value as Image; } }
    bool CheckableItem.IsChecked { get { return Checked; } set { Checked = value; } }
    bool CheckableItem.IsEnabled { get { return Enabled; } set { Enabled = value; } }
    bool CheckableItem.IsVisible { get { return Visible; } }
    void CheckableItem.Hidden(bool hidden) { Visible = !hidden; }
    string CheckableItem.Name { get { return Name; } set { Name = value; } }
    object CheckableItem.Tag { get { return Tag; } set { Tag = value; } }
    string CheckableItem.Text { get { return Text; } set { Text = value; } }

    /// <summary>
    /// The items become this item's sub-menu, replacing what it held.
    /// </summary>
    void CheckableItem.AddSubItems(CheckableItem[] children)
    {
        DropDownItems.Clear();
        for (int i = 0; i < children.Length; i++)
        {
            ToolStripItem item = children[i] as ToolStripItem;
            if (item != null)
                DropDownItems.Add(item);
        }
    }
}

/// <summary>
/// A button of a drop-down's panel: its click hands it to the menu's handler, which knows it by
/// its name (INamed).
/// </summary>
internal class PlainButton : Button, INamed
{
}

/// <summary>
/// The shape tool as its pointer states drive it.
/// </summary>
internal interface IShapeTool
{
    bool ClearSelection();
    void CommitSelection();
    bool TryGetTool(out SheetToolBase tool, SheetToolBase parent, bool pressed);
    bool SelectTargetShape();
    void Update(UpdateFlags flags);
}

/// <summary>
/// The balloon tips of a view, one per priority level.
/// </summary>
internal interface IToolTipHost
{
    void Dispose();
    void Hide(PriorityLevel level);
    void HideAllBalloons();
    void OnEscape();
    void Show(PriorityLevel level, AnchorKind icon, string title, string text, int x, int y, int duration, bool useFading);
}

/// <summary>
/// The chart part of a shape tool: the tool state for a chart and for a point of it.
/// </summary>
internal abstract class LayoutProvider
{
    internal abstract bool IsDisabled();
    internal abstract ToolMetrics GetMetrics();
    internal abstract KeyHandlerBase GetState(SpreadsheetGear.Charts.IChart chart);
    internal abstract SheetToolBase FindTool(SpreadsheetGear.Charts.IChart chart, InputEventArgs args, int offsetX, int offsetY);
}

/// <summary>
/// A scroll bar event as the scroll handler reads it.
/// </summary>
internal class ScrollEventInfo
{
    private ScrollEventType2 scrollType;
    private double newValue;

    internal ScrollEventInfo(ScrollEventType2 scrollType, double newValue)
    {
        this.scrollType = scrollType;
        this.newValue = newValue;
    }

    /// <summary>
    /// Maps a Windows Forms scroll event by the name of its kind.
    /// </summary>
    internal static ScrollEventInfo FromScrollEvent(ScrollEventArgs e)
    {
        ScrollEventType2 type = (ScrollEventType2)Enum.Parse(typeof(ScrollEventType2), e.Type.ToString());
        return new ScrollEventInfo(type, e.NewValue);
    }

    internal ScrollEventType2 ScrollType() { return scrollType; }

    internal double NewValue() { return newValue; }
}

/// <summary>
/// Text with its character runs, as an edit holds it, hands it to the text editor and lays it out
/// over the cell. Plain text has no runs until they are asked for; then one run without a font of
/// its own covers it.
/// </summary>
internal class CellValue : CenterableCell
{
    private string text;
    private int caret;
    private FontRun.RichTextCollection runs;

    internal CellValue()
    {
        text = "";
        caret = -1;
    }

    internal CellValue(string text)
    {
        this.text = text == null ? "" : text;
        caret = -1;
    }

    /// <summary>
    /// The plain text.
    /// </summary>
    internal string ᝍ() { return runs == null ? text : runs.GetText(); }

    /// <summary>
    /// A value of the given text; with keepRuns this value's runs stay when the text is the same.
    /// </summary>
    internal CellValue ᜀ(string newText, bool keepRuns)
    {
        CellValue value = new CellValue(newText);
        if (keepRuns && runs != null && string.Equals(value.text, ᝍ()))
            value.ᜁ(this);
        return value;
    }

    /// <summary>
    /// The runs of the text.
    /// </summary>
    internal FontRun.RichTextCollection ᜭ()
    {
        if (runs == null)
        {
            runs = new FontRun.RichTextCollection();
            if (text.Length > 0)
                runs.Add(new FontRun(text));
            text = "";
        }
        return runs;
    }

    /// <summary>
    /// Appends the text of another value, with its runs.
    /// </summary>
    internal void ᜁ(CellValue other)
    {
        if (other == null)
            return;
        if (other.runs == null && runs == null)
        {
            text = text + other.text;
            return;
        }
        FontRun.RichTextCollection own = ᜭ();
        FontRun.RichTextCollection added = other.runs;
        if (added == null)
        {
            own.Add(new FontRun(other.text));
            return;
        }
        for (int i = 0; i < added.GetCount(); i++)
            own.Add(added.GetItem(i).Copy());
    }

    /// <summary>
    /// Sets where the caret goes after the value is shown; -1 is after the last character.
    /// </summary>
    internal void ᜁ(int position) { caret = position; }

    internal int GetCaret() { return caret; }

    /// <summary>
    /// The edit's layout over its cell: the wrap flag, the lines the text took, the box and the
    /// extent of the text's area in it (its place follows from the alignment set after it).
    /// </summary>
    internal void cch(bool wrap) { cjn(wrap); }
    internal double ᝐ() { return ᝌ(); }
    internal void cru(int left, int top, int width, int height) { czs(left, top, width, height); }
    internal void ᜀ(CellBounds area) { ᜁ((double)area.Width()); ᜀ((double)area.Height()); }
}

/// <summary>
/// A tool that draws a new shape: pressing starts the outline, dragging sizes it, releasing adds
/// the shape through a command so it can be undone.
/// </summary>
internal abstract class ShapeCreationTool : SheetToolBase
{
    private int startX;
    private int startY;
    private bool tracking;

    internal ShapeCreationTool(WindowInteractionBase interaction)
        : base(interaction)
    {
    }

    internal override bool IsApplicable(InputEventArgs args)
    {
        return GetSession().ActiveWorksheet != null;
    }

    internal override StateCommand ResolveHitType(InputEventArgs args)
    {
        return StateCommand.Crosshair;
    }

    internal override void FindTargetTool(InputEventArgs args, out SheetToolBase next)
    {
        next = null;
        startX = args.X();
        startY = args.Y();
        tracking = true;
    }

    /// <summary>
    /// On release the shape is added over the dragged rectangle, in points; a click without a
    /// drag adds it at a default size.
    /// </summary>
    internal override void TryHandleClick(InputEventArgs args, out SheetToolBase next)
    {
        next = null;
        if (!tracking)
            return;
        tracking = false;
        IWorkbookWindow window = GetSession();
        IWorksheet worksheet = window.ActiveWorksheet;
        if (worksheet == null)
            return;
        double left, top, right, bottom;
        ToPoints(window, startX, startY, out left, out top);
        ToPoints(window, args.X(), args.Y(), out right, out bottom);
        if (Math.Abs(right - left) < 2 && Math.Abs(bottom - top) < 2)
        {
            right = left + 72;
            bottom = top + 36;
        }
        Command command = CreateCommand(worksheet.Shapes, Math.Min(left, right), Math.Min(top, bottom), Math.Abs(right - left), Math.Abs(bottom - top), left, top, right, bottom);
        if (command != null)
            ExecuteCommand(command, true);
    }

    internal abstract Command CreateCommand(IShapes shapes, double left, double top, double width, double height, double beginX, double beginY, double endX, double endY);

    /// <summary>
    /// A window point to sheet points, through the fractional cell under it.
    /// </summary>
    private static void ToPoints(IWorkbookWindow window, int x, int y, out double pointsX, out double pointsY)
    {
        double row, column;
        window.LocationToRange(x, y, out row, out column);
        IWorksheetWindowInfo windowInfo = window.ActiveWorksheetWindowInfo;
        pointsX = windowInfo.ColumnToPoints(column);
        pointsY = windowInfo.RowToPoints(row);
    }
}

/// <summary>
/// Draws a text box.
/// </summary>
internal abstract class TextToolBase : ShapeCreationTool
{
    private ShapeOwner owner;

    internal TextToolBase(WindowInteractionBase interaction, ShapeOwner owner)
        : base(interaction)
    {
        this.owner = owner;
    }

    internal override Command CreateCommand(IShapes shapes, double left, double top, double width, double height, double beginX, double beginY, double endX, double endY)
    {
        return new ShapeCommands.AddTextBox(shapes, left, top, left + width, top + height);
    }
}

/// <summary>
/// Draws a chart of the selected cells.
/// </summary>
internal abstract class ChartToolBase : ShapeCreationTool
{
    private ShapeOwner owner;

    internal ChartToolBase(WindowInteractionBase interaction, ShapeOwner owner)
        : base(interaction)
    {
        this.owner = owner;
    }

    internal override Command CreateCommand(IShapes shapes, double left, double top, double width, double height, double beginX, double beginY, double endX, double endY)
    {
        return new ShapeCommands.AddChart(shapes, GetSession().RangeSelection, SpreadsheetGear.Charts.ChartType.ColumnClustered, left, top, width, height);
    }
}

/// <summary>
/// Draws a straight line from the press to the release.
/// </summary>
internal abstract class ShapeToolBase2 : ShapeCreationTool
{
    private LayoutProvider layout;

    internal ShapeToolBase2(WindowInteractionBase interaction, LayoutProvider layout)
        : base(interaction)
    {
        this.layout = layout;
    }

    internal override Command CreateCommand(IShapes shapes, double left, double top, double width, double height, double beginX, double beginY, double endX, double endY)
    {
        return new ShapeCommands.AddLine(shapes, beginX, beginY, endX, endY);
    }
}

/// <summary>
/// A tool over the shape tool's selection: a press selects the shape under the pointer (Control
/// toggles it), a drag moves the selected shapes, the release commits the new selection.
/// </summary>
internal abstract class SelectionToolBase : SheetToolBase
{
    private ShapeToolBase shapeTool;
    private ShapeBase target;
    private bool moving;

    internal SelectionToolBase(WindowInteractionBase interaction, ShapeToolBase shapeTool)
        : base(interaction)
    {
        this.shapeTool = shapeTool;
    }

    internal ShapeToolBase GetShapeTool() { return shapeTool; }

    /// <summary>
    /// The shape under the pointer when the state was last asked whether it applies.
    /// </summary>
    internal ShapeBase GetTarget() { return target; }

    /// <summary>
    /// Applies over a shape of the pane's shape layer (the current target).
    /// </summary>
    internal override bool IsApplicable(InputEventArgs args)
    {
        ShapeBase.ShapeCommand shapes = shapeTool.GetCurrentTarget();
        target = shapes == null ? null : shapes.HitTestCached(args.X(), args.Y());
        return target != null;
    }

    internal override StateCommand ResolveHitType(InputEventArgs args)
    {
        return StateCommand.Move;
    }

    internal override void FindTargetTool(InputEventArgs args, out SheetToolBase next)
    {
        next = null;
        IShapeTool tool = shapeTool;
        if (!shapeTool.IsShapeSelected(target.GetShape()))
            tool.SelectTargetShape();
        shapeTool.CaptureSnapshots();
        moving = true;
    }

    internal override void OnPointerDown(InputEventArgs args)
    {
        if (moving)
            shapeTool.ApplyMove(GetRow(), GetColumn(), GetEndRow(), GetEndColumn(), default(MoveOptions));
    }

    internal override void TryHandleClick(InputEventArgs args, out SheetToolBase next)
    {
        next = null;
        moving = false;
        ((IShapeTool)shapeTool).CommitSelection();
    }

    internal override void OnDeactivate()
    {
        moving = false;
    }
}

/// <summary>
/// The state over a shape already selected: a press leaves the selection as it is and drags move it.
/// </summary>
internal abstract class FreehandToolBase : SelectionToolBase
{
    internal FreehandToolBase(WindowInteractionBase interaction, ShapeToolBase shapeTool)
        : base(interaction, shapeTool)
    {
    }

    internal override bool IsApplicable(InputEventArgs args)
    {
        return base.IsApplicable(args) && GetShapeTool().IsShapeSelected(GetTarget().GetShape());
    }

    internal override StateCommand ResolveHitType(InputEventArgs args)
    {
        return StateCommand.DrawShape;
    }
}

/// <summary>
/// The selected-shape state: clicks on the shape under the pointer are reported to the host.
/// </summary>
internal abstract class ExpressionFlags : SelectionToolBase
{
    internal ExpressionFlags(WindowInteractionBase interaction, ShapeToolBase shapeTool)
        : base(interaction, shapeTool)
    {
    }

    internal IShape ᜁ()
    {
        ShapeBase target = GetTarget();
        return target == null ? null : target.GetShape();
    }

    /// <summary>
    /// Whether the click belongs to an edit rather than to the shape's action.
    /// </summary>
    internal bool ᜄ()
    {
        return GetViewOptions().IsEditing;
    }

    internal virtual void OnShapeClicked(InputEventArgs args)
    {
    }

    internal virtual void OnShapeDoubleClicked(InputEventArgs args)
    {
    }

    internal override void TryHandleClick(InputEventArgs args, out SheetToolBase next)
    {
        base.TryHandleClick(args, out next);
        if (args.ᜁ() >= 2)
            OnShapeDoubleClicked(args);
        else
            OnShapeClicked(args);
    }
}

/// <summary>
/// Commands that add shapes to a sheet or delete them; none keeps undo state.
/// </summary>
internal abstract class ShapeCommands : Command
{
    private IShapes shapes;
    private IShape added;

    internal ShapeCommands(IShapes shapes)
        : base(shapes.Sheet.Workbook)
    {
        this.shapes = shapes;
    }

    protected IShapes Shapes { get { return shapes; } }

    /// <summary>
    /// The shape the command added, once it ran.
    /// </summary>
    internal IShape GetShape() { return added; }

    public override CommandUndoSupport UndoSupport
    {
        get { return CommandUndoSupport.None; }
    }

    protected override bool Execute()
    {
        added = AddShape();
        return added != null;
    }

    protected abstract IShape AddShape();

    /// <summary>
    /// Formats the font of the text being edited (the editor's selection), as the font panel
    /// records it.
    /// </summary>
    internal class ShapeFormatCommand : Command
    {
        private IFont font;
        private FormatOperations.FontFormat options;

        internal ShapeFormatCommand(IWorkbook workbook, IFont font)
            : base(workbook)
        {
            this.font = font;
            options = new FormatOperations.FontFormat();
        }

        public override string DisplayText
        {
            get { return options.Title(); }
        }

        public override CommandUndoSupport UndoSupport
        {
            get { return CommandUndoSupport.None; }
        }

        internal FormatOperations.FontFormat Options
        {
            get { return options; }
        }

        protected override bool Execute()
        {
            options.ApplyTo(font);
            return true;
        }
    }

    internal class AddTextBox : ShapeCommands
    {
        private double left, top, right, bottom;

        internal AddTextBox(IShapes shapes, double left, double top, double right, double bottom)
            : base(shapes)
        {
            this.left = left; this.top = top; this.right = right; this.bottom = bottom;
        }

        public override string DisplayText { get { return "Insert Text Box"; } }

        protected override IShape AddShape() { return Shapes.AddTextBox(Math.Min(left, right), Math.Min(top, bottom), Math.Abs(right - left), Math.Abs(bottom - top)); }
    }

    internal class AddLine : ShapeCommands
    {
        private double beginX, beginY, endX, endY;

        internal AddLine(IShapes shapes, double beginX, double beginY, double endX, double endY)
            : base(shapes)
        {
            this.beginX = beginX; this.beginY = beginY; this.endX = endX; this.endY = endY;
        }

        public override string DisplayText { get { return "Insert Line"; } }

        protected override IShape AddShape() { return Shapes.AddLine(beginX, beginY, endX, endY); }
    }

    internal class AddRectangle : ShapeCommands
    {
        private double left, top, width, height;

        internal AddRectangle(IShapes shapes, double left, double top, double width, double height)
            : base(shapes)
        {
            this.left = left; this.top = top; this.width = width; this.height = height;
        }

        public override string DisplayText { get { return "Insert Rectangle"; } }

        protected override IShape AddShape() { return Shapes.AddShape(AutoShapeType.Rectangle, left, top, width, height); }
    }

    internal class AddAutoShape : ShapeCommands
    {
        private AutoShapeType type;
        private double left, top, width, height;

        internal AddAutoShape(IShapes shapes, AutoShapeType type, double left, double top, double width, double height)
            : base(shapes)
        {
            this.type = type; this.left = left; this.top = top; this.width = width; this.height = height;
        }

        public override string DisplayText { get { return "Insert AutoShape"; } }

        protected override IShape AddShape() { return Shapes.AddShape(type, left, top, width, height); }
    }

    internal class AddFormControl : ShapeCommands
    {
        private FormControlType type;
        private double left, top, width, height;

        internal AddFormControl(IShapes shapes, FormControlType type, double left, double top, double width, double height)
            : base(shapes)
        {
            this.type = type; this.left = left; this.top = top; this.width = width; this.height = height;
        }

        public override string DisplayText { get { return "Insert Form Control"; } }

        protected override IShape AddShape() { return Shapes.AddFormControl(type, left, top, width, height); }
    }

    /// <summary>
    /// A picture from a file at its own size; an unreadable file fails the command.
    /// </summary>
    internal class AddPicture : ShapeCommands
    {
        private string fileName;
        private double left, top;

        internal AddPicture(IShapes shapes, string fileName, double left, double top)
            : base(shapes)
        {
            this.fileName = fileName; this.left = left; this.top = top;
        }

        public override string DisplayText { get { return "Insert Picture"; } }

        protected override IShape AddShape()
        {
            using (Image image = Image.FromFile(fileName))
            {
                double width = image.Width * 72.0 / image.HorizontalResolution;
                double height = image.Height * 72.0 / image.VerticalResolution;
                return Shapes.AddPicture(fileName, left, top, width, height);
            }
        }
    }

    /// <summary>
    /// A chart of the source range; with a chart type the chart takes it.
    /// </summary>
    internal class AddChart : ShapeCommands
    {
        private IRange source;
        private SpreadsheetGear.Charts.ChartType chartType;
        private double left, top, width, height;

        internal AddChart(IShapes shapes, IRange source, SpreadsheetGear.Charts.ChartType chartType, double left, double top, double width, double height)
            : base(shapes)
        {
            this.source = source; this.chartType = chartType;
            this.left = left; this.top = top; this.width = width; this.height = height;
        }

        public override string DisplayText { get { return "Insert Chart"; } }

        protected override IShape AddShape()
        {
            IShape shape = Shapes.AddChart(left, top, width, height);
            if (source != null)
                shape.Chart.SetSourceData(source, SpreadsheetGear.Charts.RowCol.Columns);
            shape.Chart.ChartType = chartType;
            return shape;
        }
    }

    /// <summary>
    /// Deletes the shapes of the range.
    /// </summary>
    internal class DeleteShapesCommand : Command
    {
        private IShapeRange range;

        internal DeleteShapesCommand(IShapeRange range)
            : base(FirstShape(range).Sheet.Workbook)
        {
            this.range = range;
        }

        private static IShape FirstShape(IShapeRange range)
        {
            foreach (IShape shape in range)
                return shape;
            throw new ArgumentException("The shape range is empty.", "range");
        }

        public override string DisplayText { get { return "Delete Shapes"; } }

        public override CommandUndoSupport UndoSupport { get { return CommandUndoSupport.None; } }

        protected override bool Execute()
        {
            range.Delete();
            return true;
        }
    }
}

/// <summary>
/// A point or size of a host window in double coordinates.
/// </summary>
internal struct Location
{
    private double x;
    private double y;

    internal Location(double x, double y)
    {
        this.x = x;
        this.y = y;
    }

    internal double X { get { return x; } }

    internal double Y { get { return y; } }
}

/// <summary>
/// A window's secondary view (IWorkbookWindow.SecondaryView); WorkbookView keeps it in a field and
/// no code of this assembly reads its members.
/// </summary>
internal sealed class ឳ
{
}
