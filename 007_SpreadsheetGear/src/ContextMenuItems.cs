/*
 * Works out which context-menu items apply to the current selection and carries out the chosen
 * actions. Every query reads the active Validator of the host's CommandManager afresh, so answers
 * always match the selection at the moment of the call. Boolean properties join validator flags
 * with the host's read-only state. Text properties pick captions that follow the same insert and
 * delete modes the action methods branch on. Actions either build Command objects and run them
 * through the command manager, or ask the host to open a named dialog. Work that touches several
 * objects sits between BeginUpdate and EndUpdate, with EndUpdate in a finally block.
 */
using System;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;
using SpreadsheetGear.Commands;
using SpreadsheetGear.Charts;

/// <summary>
/// Holds only the PanelContext given to its constructor; everything else is derived on demand from
/// that host, so an instance can be kept while the selection changes.
/// </summary>
internal class ContextMenuItems
{
    // ==============================================================================
    internal ContextMenuItems(PanelContext context)
    {
        // The only stored state; CommandManager, HistoryStack, IsLocked and every dialog call go
        // through this host.
        this.context = context;
    }

    // ==============================================================================
    internal IRange SelectedRange
    {
        get
        {
            return Validator.GetSelectedArea();
        }
    }

    // ==============================================================================
    internal IComment SelectedComment
    {
        get
        {
            return Validator.GetComment();
        }
    }

    // ==============================================================================
    internal Validator Validator
    {
        get
        {
            // Fetched again on every access rather than cached, so each property sees whichever
            // validator the command manager has active at call time.
            return CommandManager.ActiveValidator;
        }
    }

    // ==============================================================================
    internal IChart SelectedChart
    {
        get
        {
            return Validator.GetChart();
        }
    }

    // ==============================================================================
    internal IChartSheet SelectedChartSheet
    {
        get
        {
            return Validator.GetChartSheet();
        }
    }

    // ==============================================================================
    internal bool CanModifySheet
    {
        get
        {
            // A read-only host disables this even when a range or shapes are selected.
            return (!IsLocked && HasRangeOrShapes);
        }
    }

    // ==============================================================================
    internal bool CanFormatCells
    {
        get
        {
            // Needs both a cell selection and an entire-column selection; a plain block of cells
            // inside one column gives false.
            return ((HasCellSelection() && IsFullColumnSelection()));
        }
    }

    // ==============================================================================
    internal CommandManager CommandManager
    {
        get
        {
            return CommandHost().GetCommandManager();
        }
    }

    // ==============================================================================
    internal string DeleteMenuText
    {
        get
        {
            // Checks run cells first, then columns, with rows as the fallback. For example, an
            // entire column selected without an entire row gives "&Delete Columns". The ampersand
            // marks the access key.
            if (IsCellsDeleteMode)
                return "&Delete Cells...";
            if (IsColumnDeleteMode)
                return "&Delete Columns";
            return "&Delete Rows";
        }
    }

    // ==============================================================================
    internal bool CanDeleteCurrent
    {
        get
        {
            // Uses the same order of checks as DeleteMenuText, so the enabled state always belongs
            // to the caption being shown.
            if (IsCellsDeleteMode)
                return Validator.IsCellRangeSelected;
            if (IsColumnDeleteMode)
                return Validator.CanDeleteColumns;
            return Validator.CanDeleteRows;
        }
    }

    // ==============================================================================
    internal bool IsDeletable
    {
        get
        {
            // Forwards the validator's CanFormatCells flag. It is the shared gate for
            // CanClearSelection, CanAddRows, CanMergeCells, CanDeleteSheetContent and
            // CanUnmergeCells.
            return Validator.CanFormatCells;
        }
    }

    // ==============================================================================
    internal bool CanClearSelection
    {
        get
        {
            // Requires an entire-row selection, while CanMergeCells requires the opposite, so
            // these two are never true at the same time.
            return (HasCellSelection() && IsFullRowSelection() && IsDeletable);
        }
    }

    // ==============================================================================
    internal EditManager HistoryStack
    {
        get
        {
            // The host's edit manager; AddRectangle and EditComment use it to switch the active
            // tool after they finish.
            return CommandHost().GetEditManager();
        }
    }

    // ==============================================================================
    internal string FontMenuText
    {
        get
        {
            // Priority order: a font caption when a shape selection or text shape exists, then
            // chart or shape captions when the validator reports shapes, and cells otherwise. The
            // else binds to the inner IsChartSelected test.
            if (CanEditFont)
                return "&Font...";
            if (HasShapes)
                if (IsChartSelected())
                    return "Ch&art...";
                else
                    return "Shap&e...";
            return "C&ells...";
        }
    }

    // ==============================================================================
    internal bool CanFormat
    {
        get
        {
            // A writable host enables formatting for any cell or range selection. A read-only host
            // enables it only when CanEditFont holds.
            if (!IsLocked)
                return HasCellSelection() || HasRangeSelection();
            return (CanEditFont);
        }
    }

    // ==============================================================================
    internal bool CanEditFont
    {
        get
        {
            return (HasShapeSelection() || HasTextShape());
        }
    }

    // ==============================================================================
    internal bool IsCellMode()
    {
        // Returns the same flag as HasCellSelection.
        return HasCellSelection();
    }

    // ==============================================================================
    internal bool HasCellSelection()
    {
        return Validator.HasCellSelection;
    }

    // ==============================================================================
    internal bool HasShapeSelection()
    {
        return Validator.HasShapeSelection;
    }

    // ==============================================================================
    internal bool HasRangeSelection()
    {
        // Reads the same validator flag as HasRange, so the two methods always agree.
        return Validator.HasRange;
    }

    // ==============================================================================
    internal bool HasTextShape()
    {
        return Validator.HasTextShape;
    }

    // ==============================================================================
    internal bool HasPictureSelection()
    {
        return Validator.HasPictureSelection;
    }

    // ==============================================================================
    internal bool IsFullRowSelection()
    {
        return Validator.IsEntireRowSelected;
    }

    // ==============================================================================
    internal bool IsChartSelected()
    {
        return Validator.HasChart;
    }

    // ==============================================================================
    internal bool HasDataPoints()
    {
        // Reads HasSelectionRange, which is a different validator flag from HasRange.
        return Validator.HasSelectionRange;
    }

    // ==============================================================================
    internal bool IsFullColumnSelection()
    {
        return Validator.IsEntireColumnSelected;
    }

    // ==============================================================================
    internal bool HasMergedCells()
    {
        return Validator.HasMergedCells;
    }

    // ==============================================================================
    internal bool IsCellRangeSelected()
    {
        return Validator.IsCellRangeSelected;
    }

    // ==============================================================================
    internal bool HasRange()
    {
        return Validator.HasRange;
    }

    // ==============================================================================
    internal bool HasRangeOrShapes
    {
        get
        {
            // True when a range is selected or the validator reports shapes.
            return HasRange() || HasShapes;
        }
    }

    // ==============================================================================
    internal bool HasShapes
    {
        get
        {
            return Validator.HasShapes;
        }
    }

    // ==============================================================================
    internal bool IsSheetEmpty
    {
        get
        {
            return Validator.IsSheetEmpty;
        }
    }

    // ==============================================================================
    internal bool CanAddRows
    {
        get
        {
            // A cell range must be selected and the IsDeletable gate must hold.
            return (IsCellRangeSelected() && IsDeletable);
        }
    }

    // ==============================================================================
    internal string InsertMenuText
    {
        get
        {
            // Follows the same three-mode order as DeleteMenuText, based on the insert-mode
            // properties.
            if (IsCellsInsertMode)
                return "&Insert Cells...";
            if (IsColumnInsertMode)
                return "&Insert Columns";
            return "&Insert Rows";
        }
    }

    // ==============================================================================
    internal bool CanInsertCurrent
    {
        get
        {
            // Matches the order in InsertMenuText so the enabled state belongs to the caption
            // shown.
            if (IsCellsInsertMode)
                return Validator.CanInsertCells;
            if (IsColumnInsertMode)
                return Validator.CanInsertColumns;
            return Validator.CanInsertRows;
        }
    }

    // ==============================================================================
    internal bool CanMergeCells
    {
        get
        {
            // Excludes entire-row selections; see CanClearSelection for the complementary rule.
            return (HasCellSelection() && !IsFullRowSelection() && IsDeletable);
        }
    }

    // ==============================================================================
    internal bool CanDeleteSheetContent
    {
        get
        {
            // Extends CanModifySheet by also needing no locked shapes and the IsDeletable gate.
            return (!IsLocked && HasRangeOrShapes && !Validator.HasLockedShapes && IsDeletable);
        }
    }

    // ==============================================================================
    internal bool IsCellsDeleteMode
    {
        get
        {
            // True when the entire-column and entire-row flags agree and SpansRows is false. This
            // covers a plain block (both false) and a whole-sheet selection (both true). Case
            // table: column-only gives column mode, row-only or SpansRows without a whole column
            // gives row mode. When all three flags are true, none of the three modes holds.
            return (Validator.IsEntireColumnSelected == Validator.IsEntireRowSelected && !Validator.SpansRows);
        }
    }

    // ==============================================================================
    internal bool IsColumnDeleteMode
    {
        get
        {
            // Only an entire-column selection that is not also an entire-row selection.
            return (Validator.IsEntireColumnSelected && !Validator.IsEntireRowSelected);
        }
    }

    // ==============================================================================
    internal bool IsRowDeleteMode
    {
        get
        {
            // Entire rows, or a selection the validator reports as spanning rows, as long as whole
            // columns are not selected.
            return ((Validator.IsEntireRowSelected || Validator.SpansRows) && !Validator.IsEntireColumnSelected);
        }
    }

    // ==============================================================================
    internal bool IsLocked
    {
        get
        {
            // Mirrors the host's read-only state; most Can... properties check it first.
            return CommandHost().IsReadOnly();
        }
    }

    // ==============================================================================
    internal bool IsCellsInsertMode
    {
        get
        {
            // Same formula as IsCellsDeleteMode, so the insert and delete modes always match for a
            // given selection.
            return (Validator.IsEntireColumnSelected == Validator.IsEntireRowSelected && !Validator.SpansRows);
        }
    }

    // ==============================================================================
    internal bool IsColumnInsertMode
    {
        get
        {
            return (Validator.IsEntireColumnSelected && !Validator.IsEntireRowSelected);
        }
    }

    // ==============================================================================
    internal bool IsRowInsertMode
    {
        get
        {
            return ((Validator.IsEntireRowSelected || Validator.SpansRows) && !Validator.IsEntireColumnSelected);
        }
    }

    // ==============================================================================
    internal bool CanCopyFormat
    {
        get
        {
            // Needs a writable host and exactly one selected shape that is not a chart.
            return (!IsLocked && HasShapes && Validator.IsSingleShapeSelected && !IsChartSelected());
        }
    }

    // ==============================================================================
    internal bool CanEditRange
    {
        get
        {
            // Allowed on a writable host when the sheet is empty or the validator reports a
            // selection range.
            return (!IsLocked && (IsSheetEmpty || HasDataPoints()));
        }
    }

    // ==============================================================================
    internal IRange ActiveRange
    {
        get
        {
            return Validator.GetActiveCell();
        }
    }

    // ==============================================================================
    internal ReadFlags2 CellFormat
    {
        get
        {
            // Returns the validator's shape flags despite the property name.
            return Validator.GetShapeFlags();
        }
    }

    // ==============================================================================
    internal IShapeRange SelectedShapes
    {
        get
        {
            return Validator.GetShapeRange();
        }
    }

    // ==============================================================================
    internal IShape SelectedShape
    {
        get
        {
            // Reads the first shape of the selected shape range inside an update bracket;
            // EndUpdate still runs if the indexer throws.
            Gateway();
            try
            {
                return SelectedShapes[0];
            }
            finally
            {
                ReleaseGateway();
            }
        }
    }

    // ==============================================================================
    internal bool CanUnmergeCells
    {
        get
        {
            return (HasMergedCells() && IsDeletable);
        }
    }

    // ==============================================================================
    internal PanelContext CommandHost()
    {
        return context;
    }

    // ==============================================================================
    internal IWorksheet ActiveWorksheet
    {
        get
        {
            return Validator.GetWorksheet();
        }
    }

    // ==============================================================================
    internal IWorksheetWindowInfo ActiveWindow
    {
        get
        {
            return Validator.GetWindowInfo();
        }
    }

    // ==============================================================================
    internal IWorkbook ActiveWorkbook
    {
        get
        {
            // Shapes are checked before ranges, so a shape selection decides the workbook. Returns
            // null when neither shapes nor a range are present.
            if (HasShapes)
                return SelectedShapes.Sheet.Workbook;
            if (HasRange())
                return ActiveRange.Worksheet.Workbook;
            return null;
        }
    }

    // ==============================================================================
    internal void ClearSelection()
    {
        Command command;
        // Shapes take precedence: a shape-text clear command for the selected shapes, otherwise a
        // range clear command for whatever GetActiveCell returns.
        if (HasShapes)
            command = new ShapeTextCommands.Clear(SelectedShapes);
        else
            command = CommandManager.CreateCommandClear(ActiveRange);
        Execute(command);
    }

    // ==============================================================================
    internal void OpenFormatDialog()
    {
        // Opens the range dialog with no owner and no page, targeting the active cell; the two
        // true flags are the modal and apply arguments, in the order ShowProperties uses.
        CommandHost().ShowRangeDialog(null, ActiveRange, null, true, true);
    }

    // ==============================================================================
    internal void DeleteSelection(object owner)
    {
        // Branches on the same modes as DeleteMenuText. The cells case opens the dialog named
        // "DeleteCellsDialog" and ignores the returned form. When no mode holds, nothing happens.
        if (IsCellsDeleteMode)
        {
            // This calls the UI.
            CommandDisplay(owner, "DeleteCellsDialog");
        }
        else if (IsColumnDeleteMode)
        {
            // The explicit cast throws InvalidCastException if the manager returns another command
            // type, while a null result passes through. ReselectRange is set to the active cell
            // before execution.
            CommandRange.Delete columnCommand = (CommandRange.Delete)CommandManager.CreateCommandDelete(ActiveRange.EntireColumn);
            if (columnCommand != null)
                columnCommand.ReselectRange = ActiveRange;
            Execute(columnCommand);
        }
        else if (IsRowDeleteMode)
        {
            CommandRange.Delete rowCommand = (CommandRange.Delete)CommandManager.CreateCommandDelete(ActiveRange.EntireRow);
            if (rowCommand != null)
                rowCommand.ReselectRange = ActiveRange;
            Execute(rowCommand);
        }
    }

    // ==============================================================================
    internal void EditComment()
    {
        // Requires a selected comment, since reading Shape from a null SelectedComment throws. The
        // comment shape is made visible before it is selected, and the tool switch happens last,
        // all inside one update bracket.
        Gateway();
        try
        {
            IComment comment = SelectedComment;
            comment.Shape.Visible = true;
            comment.Shape.Select(true);
            HistoryStack.SetTool(ToolKind.Value4);
        }
        finally
        {
            ReleaseGateway();
        }
    }

    // ==============================================================================
    internal void InsertHyperlink(object owner)
    {
        // Passes the string "Hyperlink" as the dialog target, with no page, non-modal and without
        // apply. ShowProperties then routes it to the chart, shape or range dialog depending on
        // the selection.
        ShowProperties(owner, "Hyperlink", null, false, false);
    }

    // ==============================================================================
    internal void InsertSelection(object owner)
    {
        // Mirrors DeleteSelection, using the insert commands and the "InsertCellsDialog" dialog.
        if (IsCellsInsertMode)
        {
            // This calls the UI.
            CommandDisplay(owner, "InsertCellsDialog");
        }
        else if (IsColumnInsertMode)
        {
            // The same cast and ReselectRange rules apply as in DeleteSelection.
            CommandRange.Insert columnCommand = (CommandRange.Insert)(CommandManager.CreateCommandInsert(ActiveRange.EntireColumn));
            if (columnCommand != null)
                columnCommand.ReselectRange = ActiveRange;
            Execute(columnCommand);
        }
        else if (IsRowInsertMode)
        {
            CommandRange.Insert rowCommand = (CommandRange.Insert)(CommandManager.CreateCommandInsert(ActiveRange.EntireRow));
            if (rowCommand != null)
                rowCommand.ReselectRange = ActiveRange;
            Execute(rowCommand);
        }
    }

    // ==============================================================================
    internal void AddAutoShape(AutoShapeType shapeType)
    {
        // Places a 72 by 72 auto shape 5 points in from the anchor that GetInsertPosition chooses,
        // then selects the shape the command reports, whatever Execute returned.
        Gateway();
        try
        {
            double left, top;
            GetInsertPosition(out left, out top, 5);
            double width = 72;
            double height = 72;

            ShapeCommands.AddAutoShape command = new ShapeCommands.AddAutoShape(ActiveWorksheet.Shapes, shapeType, left, top, width, height);
            Execute(command);
            command.GetShape().Select(true);
        }
        finally
        {
            ReleaseGateway();
        }
    }

    // ==============================================================================
    internal void AddChartForRange(IRange range)
    {
        Gateway();
        try
        {
            // The chart's data source is the window's current RangeSelection. The range argument
            // only sets the size of the area the chart is fitted into.
            IWorksheetWindowInfo window = ActiveWindow;
            IWorksheet worksheet = ActiveWorksheet;

            IRange source = window.RangeSelection;
            // Inclusive bounds. For example, Row 3 with RowCount 5 gives lastRow 7.
            int firstRow = range.Row;
            int firstColumn = range.Column;
            int lastRow = range.Row + range.RowCount - 1;
            int lastColumn = range.Column + range.ColumnCount - 1;

            // The fitting area is anchored at the top-left of the scrolled view, not at the range
            // itself.
            double scrollLeft = window.ColumnToPoints(window.ScrollColumn);
            double scrollTop = window.RowToPoints(window.ScrollRow);
            // Width and height are the differences between the point positions of the last and
            // first column or row. A single-cell range therefore gives 0.
            double rangeWidth = window.ColumnToPoints(lastColumn) - window.ColumnToPoints(firstColumn);
            double rangeHeight = window.RowToPoints(lastRow) - window.RowToPoints(firstRow);

            double areaRight = scrollLeft + rangeWidth;
            double areaBottom = scrollTop + rangeHeight;
            double chartWidth = 360;
            double chartHeight = 216;
            // Centres a 360 by 216 chart in the area with at least a 10-point margin. Example:
            // rangeWidth 500 gives marginX max(10, 70) = 70, so the chart spans scrollLeft+70 to
            // +430 and fits. rangeWidth 200 gives marginX 10 and chartRight scrollLeft+370, beyond
            // +200.
            double marginX = Math.Max(10, (rangeWidth - chartWidth) / 2);
            double marginY = Math.Max(10, (rangeHeight - chartHeight) / 2);
            double chartLeft = scrollLeft + marginX;
            double chartTop = scrollTop + marginY;
            double chartRight = chartLeft + chartWidth;
            double chartBottom = chartTop + chartHeight;
            // When the chart would overflow the area, it snaps to the scroll edge with no margin.
            // With the rangeWidth 200 case above, chartLeft becomes scrollLeft. Each axis is
            // checked independently.
            if (chartRight > areaRight)
                chartLeft = scrollLeft;
            if (chartBottom > areaBottom)
                chartTop = scrollTop;

            ShapeCommands.AddChart command = new ShapeCommands.AddChart(worksheet.Shapes, source, ChartType.ColumnClustered, chartLeft, chartTop, chartWidth, chartHeight);
            // The new chart is selected only when the command manager reports successful
            // execution.
            if (Execute(command))
                command.GetShape().Select(true);
        }
        finally
        {
            ReleaseGateway();
        }
    }

    // ==============================================================================
    internal void AddComment()
    {
        // Inserts an empty-text comment on the selected range. EditComment then works on whatever
        // comment the validator reports afterwards. This method opens no update bracket of its
        // own; EditComment opens its own.
        CellCommands.InsertCommentCommand command = new CellCommands.InsertCommentCommand(SelectedRange, "");
        Execute(command);
        EditComment();
    }

    // ==============================================================================
    internal void AddFormControl(FormControlType controlType)
    {
        Gateway();
        try
        {
            double left, top;
            // Form controls use a 3-point offset instead of the 5 used by other shapes. Their size
            // comes from the host for each control type.
            GetInsertPosition(out left, out top, 3);
            double width, height;
            CommandHost().GetFormControlSize(controlType, out width, out height);
            ShapeCommands.AddFormControl command = new ShapeCommands.AddFormControl(ActiveWorksheet.Shapes, controlType, left, top, width, height);
            Execute(command);
            command.GetShape().Select(true);
        }
        finally
        {
            ReleaseGateway();
        }
    }

    // ==============================================================================
    internal void AddLine()
    {
        Gateway();
        try
        {
            double left, top;
            GetInsertPosition(out left, out top, 5);
            // The line runs diagonally from the insert point to 72 points right and 72 points
            // down, and is selected only if Execute succeeds.
            ShapeCommands.AddLine command = new ShapeCommands.AddLine(ActiveWorksheet.Shapes, left, top, left + 72, top + 72);
            if (Execute(command))
                command.GetShape().Select(true);
        }
        finally
        {
            ReleaseGateway();
        }
    }

    internal void ClearComments()
    {
        // Clears comments on the selected range as a single command.
        Execute(new CellCommands.ClearCommentsCommand(SelectedRange));
    }

    internal void AddTextBox()
    {
        Gateway();
        try
        {
            double left, top;
            GetInsertPosition(out left, out top, 5);
            // Passes coordinates named right and bottom (left+96, top+72) to the command, where
            // AddRectangle passes width and height.
            double right = left + 96;
            double bottom = top + 72;
            ShapeCommands.AddTextBox command = new ShapeCommands.AddTextBox(ActiveWorksheet.Shapes, left, top, right, bottom);
            Execute(command);
            command.GetShape().Select(true);
        }
        finally
        {
            ReleaseGateway();
        }
    }

    // ==============================================================================
    internal bool AddImage(string fileName)
    {
        Gateway();
        try
        {
            double left, top;
            GetInsertPosition(out left, out top, 5);
            ShapeCommands.AddPicture command = new ShapeCommands.AddPicture(ActiveWorksheet.Shapes, fileName, left, top);
            // Returns the Execute result so callers can react to a failed load. The picture gets
            // no explicit size here; only its position is chosen.
            bool executed = Execute(command);
            if (executed)
                command.GetShape().Select(true);
            return executed;
        }
        finally
        {
            ReleaseGateway();
        }
    }

    // ==============================================================================
    internal void AddRectangle()
    {
        Gateway();
        try
        {
            double left, top;
            GetInsertPosition(out left, out top, 5);
            double width = 96;
            double height = 72;
            // Uses the same 96 by 72 size as AddTextBox, and switches the edit manager's tool
            // after selecting the new shape.
            ShapeCommands.AddRectangle command = new ShapeCommands.AddRectangle(ActiveWorksheet.Shapes, left, top, width, height);
            Execute(command);
            command.GetShape().Select(true);
            HistoryStack.SetTool(ToolKind.Value4);
        }
        finally
        {
            ReleaseGateway();
        }
    }

    // ==============================================================================
    private void GetInsertPosition(out double left, out double top, int offset)
    {
        // With shapes selected, the anchor is the smallest Left and smallest Top among them plus
        // 10, and offset is ignored. Example: shapes at (30,50) and (20,80) give (30,60). With an
        // empty shape range, double.MaxValue + 10 rounds back to double.MaxValue.
        if (HasShapes)
        {
            IShapeRange shapes = SelectedShapes;
            left = double.MaxValue;
            top = double.MaxValue;
            for (int index = 0; index < shapes.Count; index++)
            {
                IShape shape = shapes[index];
                left = Math.Min(left, shape.Left);
                top = Math.Min(top, shape.Top);
            }
            left = left + 10;
            top = top + 10;
        }
        else
        {
            // Otherwise the anchor is the point position of the selected range's first column and
            // row plus offset. For example, column position 128 with offset 5 gives 133. A null
            // range gives (offset, offset).
            IWorksheetWindowInfo window = ActiveWindow;
            IRange range = SelectedRange;
            left = range != null ? window.ColumnToPoints(range.Column) : 0;
            top = range != null ? window.RowToPoints(range.Row) : 0;
            left = left + offset;
            top = top + offset;
        }
    }

    // ==============================================================================
    internal void SetLocked(bool locked)
    {
        // Sets the lock state directly on the range implementation instead of through Execute, so
        // no Command object is run through the command manager. The cast throws if the active cell
        // is another type.
        Gateway();
        try
        {
            ((Worksheet2.RangeImpl)ActiveRange).SetLocked(locked);
        }
        finally
        {
            ReleaseGateway();
        }
    }

    // ==============================================================================
    internal void SetShapeName(string name)
    {
        // Renames the first shape of the selection, since that is what SelectedShape returns.
        ShapeCommand.RenameShape command = new ShapeCommand.RenameShape(SelectedShape, name);
        Execute(command);
    }

    // ==============================================================================
    internal void ShowExplorer(object owner)
    {
        // With shapes, a text shape opens the Font page, a chart opens "ChartExplorer", and any
        // other shape opens "ShapeExplorer". Without shapes, a shape selection still opens the
        // Font page, and otherwise "RangeExplorer" opens.
        if (HasShapes)
        {
            if (HasTextShape())
                ShowProperties(owner, "Font", null, false, false);
            else if (IsChartSelected())
                CommandDisplay(owner, "ChartExplorer");
            else
                CommandDisplay(owner, "ShapeExplorer");
        }
        else
        {
            if (HasShapeSelection())
                ShowProperties(owner, "Font", null, false, false);
            else
                CommandDisplay(owner, "RangeExplorer");
        }
    }

    // ==============================================================================
    internal void ShowProperties(object owner, object target, string page, bool modal, bool apply)
    {
        // The chart test sits inside the HasShapes branch, so a chart counts only when the
        // validator also reports shapes. Everything else goes to the range dialog.
        if (HasShapes)
        {
            if (IsChartSelected())
                CommandHost().ShowChartDialog(owner, target, page, modal, apply);
            else
                CommandHost().ShowShapeDialog(owner, target, page, modal, apply);
        }
        else
            CommandHost().ShowRangeDialog(owner, target, page, modal, apply);
    }

    // ==============================================================================
    internal void ShowPageSetup(object owner)
    {
        // A selected chart takes priority; its page setup opens modally without apply, otherwise
        // the active worksheet's page setup does.
        if (IsChartSelected())
            CommandHost().ShowChartDialog(owner, SelectedChart.PageSetup, null, true, false);
        else
            CommandHost().ShowSheetDialog(owner, ActiveWorksheet.PageSetup, null, true, false);
    }

    // ==============================================================================
    private bool Execute(Command command)
    {
        // Every command in this class runs through here. Only AddChartForRange, AddLine and
        // AddImage act on the returned flag.
        return CommandManager.Execute(command);
    }

    // ==============================================================================
    private void Gateway()
    {
        // Each call in this class is paired with ReleaseGateway in a finally block, so BeginUpdate
        // and EndUpdate stay balanced when a step throws.
        CommandHost().BeginUpdate();
    }

    // ==============================================================================
    private void ReleaseGateway()
    {
        CommandHost().EndUpdate();
    }

    // ==============================================================================
    private IDialogForm CommandDisplay(object owner, string name)
    {
        // Opens a host dialog by name. Callers in this class ignore the returned form.
        return CommandHost().ShowDialog(owner, name);
    }

    // ==============================================================================
    private PanelContext context;
}
