internal partial class BiffSheet : CellRef, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, ISheetLayout, SpreadsheetGear.ITab, IBaseHashable<BiffSheet> {
    internal partial class BoundsState : SpreadsheetGear.IWorksheetWindowInfo, SpreadsheetGear.IPanes {
        internal partial class Pane : SpreadsheetGear.IPane {
            /// <summary>
            /// Returns the value Assign stores from its index argument and CopyFrom copies from
            /// another pane.
            /// </summary>
            internal int PaneIndex() {
                return this.paneFlags;
            }

            /// <summary>
            /// Returns the pane's stored position.
            /// </summary>
            internal BiffSheet.BoundsState.ViewFlags State() {
                return this.position;
            }

            /// <summary>
            /// Returns the pane's anchor cell, expanded to the merged area that contains it, and
            /// keeps that expansion in step with the sheet's merge state.
            /// </summary>
            internal BiffSheet.RangeTarget MergedArea() {
                // On first use with no anchor, the pane's range and anchor are both set to the
                // cell at row 0, column 0. The SetRange call also raises the sheet's view-changed
                // notification.
                if (this.anchorCell == null) {
                    BiffSheet.BoundsState.Pane pane = this;
                    BiffSheet.RangeTarget cell;
                    this.SetRange(cell = new BiffSheet.RangeTarget(this.owner.owner, 0, 0));
                    pane.anchorCell = cell;
                }
                // The anchor is re-expanded only when the sheet's MergeVersion differs from the
                // version cached here, then the new version is stored. Later calls skip
                // EntireMergeArea until the merges change again.
                if (this.cachedIndex != this.owner.owner.MergeVersion) {
                    this.anchorCell = (BiffSheet.RangeTarget)this.anchorCell.EntireMergeArea;
                    this.cachedIndex = this.owner.owner.MergeVersion;
                }
                return this.anchorCell;
            }

            /// <summary>
            /// Delegates to the owning bounds state's worksheet check. The pane keeps no state of
            /// its own to refresh.
            /// </summary>
            internal void Refresh() {
                this.owner.VerifyWorksheet();
            }

            /// <summary>
            /// Copies range, anchor and index from another pane, rebinding range objects when that
            /// pane belongs to a different sheet.
            /// </summary>
            internal void CopyFrom(BiffSheet.BoundsState.Pane other) {
                // Panes on the same sheet share the other pane's range and anchor objects.
                // Otherwise both are rebuilt on this pane's sheet with ForSheet. cachedIndex is
                // not copied, so the next MergedArea call compares it against MergeVersion again.
                if (this.owner.owner == other.owner.owner) {
                    this.SetRange(other.Range());
                    this.anchorCell = other.anchorCell;
                }
                else {
                    this.SetRange(other.Range().ForSheet(this.owner.owner));
                    this.anchorCell = other.anchorCell.ForSheet(this.owner.owner);
                }
                // The index is copied in both branches, after range and anchor.
                this.paneFlags = other.paneFlags;
            }

            /// <summary>
            /// Sets range, index and anchor in one step. SetRange raises the view-changed
            /// notification before the anchor is updated.
            /// </summary>
            internal void Assign(BiffSheet.RangeTarget range, int index, BiffSheet.RangeTarget anchor, bool expandToMerge) {
                this.SetRange(range);
                this.paneFlags = (ushort)index;
                // Expansion to the merged area is skipped when the anchor covers whole rows or
                // whole columns. Such anchors are stored as given even when expandToMerge is true.
                if (expandToMerge && !anchor.IsEntireColumns && !anchor.IsEntireRows) {
                    anchor = (BiffSheet.RangeTarget)anchor.EntireMergeArea;
                }
                this.anchorCell = anchor;
                // Clearing the owner's SelectedShapes makes any cell assignment drop a previous
                // shape selection.
                this.owner.SelectedShapes = null;
            }

            /// <summary>
            /// Plain getter for the pane's range field.
            /// </summary>
            private BiffSheet.RangeTarget Range() {
                return this.paneCell;
            }

            /// <summary>
            /// Every range change goes through here, so lazy creation in MergedArea, CopyFrom and
            /// Assign all raise OnViewChanged on the sheet.
            /// </summary>
            private void SetRange(BiffSheet.RangeTarget value) {
                this.paneCell = value;
                this.owner.owner.OnViewChanged();
            }
        }

        /// <summary>
        /// Per-element callback holder for a sheet view element. Both fields must be set before
        /// ReadViewAttribute or ReadViewChild runs, because every branch dereferences them.
        /// </summary>
        private sealed class PaneEventBinder {
            /// <summary>
            /// Source of the attribute or child element currently being visited.
            /// </summary>
            public IAnchorValue reader;

            /// <summary>
            /// Bounds state that receives the parsed values.
            /// </summary>
            public BiffSheet.BoundsState view;

            public PaneEventBinder() : base() {
            }

            /// <summary>
            /// Handles one attribute of the current view element, chosen by its name. Each case
            /// either reads the value and passes it to a view setter, or consumes it with
            /// SkipAttribute so the reader moves past it. Unrecognized names go to
            /// ReportUnknownAttribute.
            /// </summary>
            internal void ReadViewAttribute() {
                string text = this.reader.GetAttributeName();
                // text is reused later for the "view" case, where it holds the attribute value
                // rather than the name.
                switch (text) {
                    case "windowProtection": {
                        this.reader.SkipAttribute();
                        break;
                    }
                    case "showFormulas": {
                        this.view.SetShowGridlines(this.reader.ReadBoolean());
                        break;
                    }
                    case "showGridLines": {
                        this.view.SetShowHeadings(this.reader.ReadBoolean());
                        break;
                    }
                    case "showRowColHeaders": {
                        this.view.SetShowZeros(this.reader.ReadBoolean());
                        break;
                    }
                    case "showZeros": {
                        this.view.SetShowVerticalScroll(this.reader.ReadBoolean());
                        break;
                    }
                    case "rightToLeft": {
                        this.view.SetShowHorizontalScroll(this.reader.ReadBoolean());
                        break;
                    }
                    case "tabSelected": {
                        this.reader.SkipAttribute();
                        break;
                    }
                    case "showRuler": {
                        this.reader.SkipAttribute();
                        break;
                    }
                    case "showOutlineSymbols": {
                        this.view.SetShowTabs(this.reader.ReadBoolean());
                        break;
                    }
                    case "defaultGridColor": {
                        this.view.SetShowFormulas(this.reader.ReadBoolean());
                        break;
                    }
                    case "showWhiteSpace": {
                        this.reader.SkipAttribute();
                        break;
                    }
                    // Only the exact value "pageBreakPreview" changes state, by OR-ing in
                    // PageBreakPreview. Any other value leaves ViewFlags2 unchanged, and this case
                    // never clears the flag.
                    case "view": {
                        text = this.reader.ReadString();
                        if (text == "pageBreakPreview") {
                            this.view.ViewFlags2 = this.view.ViewFlags2 | BiffSheet.BoundsState.SheetFlags.PageBreakPreview;
                        }
                        break;
                    }
                    // The reference fills row and column, which start at 0. The two values are
                    // then applied as the top row and left column of the view.
                    case "topLeftCell": {
                        int row = 0;
                        int column = 0;
                        this.reader.ReadCellReference(ref row, ref column);
                        this.view.SetTopRow(row);
                        this.view.SetLeftColumn(column);
                        break;
                    }
                    // The value is read as a 32-bit integer and passed to SetHeaderWidth.
                    case "colorId": {
                        this.view.SetHeaderWidth(this.reader.ReadInt32());
                        break;
                    }
                    // ReadPercent converts the attribute value before it is stored as the zoom.
                    case "zoomScale": {
                        this.view.ZoomPercent = this.reader.ReadPercent();
                        break;
                    }
                    case "zoomScaleNormal": {
                        this.reader.SkipAttribute();
                        break;
                    }
                    case "zoomScaleSheetLayoutView": {
                        this.reader.SkipAttribute();
                        break;
                    }
                    case "zoomScalePageLayoutView": {
                        this.reader.SkipAttribute();
                        break;
                    }
                    case "zoomToFit": {
                        this.reader.SkipAttribute();
                        break;
                    }
                    case "workbookViewId": {
                        this.reader.SkipAttribute();
                        break;
                    }
                    // Names not listed above are reported rather than skipped.
                    default: {
                        this.reader.ReportUnknownAttribute();
                        break;
                    }
                }
            }

            /// <summary>
            /// Handles one child element of the view, chosen by its name. The pane and selection
            /// children are passed to the bounds state's own readers, together with this binder's
            /// reader.
            /// </summary>
            internal void ReadViewChild() {
                switch (this.reader.GetElementName()) {
                    // Pane children go through BindPaneEvents, which parses split and frozen
                    // settings.
                    case "pane": {
                        this.view.BindPaneEvents(this.reader);
                        break;
                    }
                    // Selection children are read against the view's owning sheet, so cell
                    // references resolve on that sheet.
                    case "selection": {
                        this.view.ReadSelection(this.reader, this.view.owner);
                        break;
                    }
                    // These children are consumed whole with SkipElement, including any nested
                    // content, so nothing in them is applied.
                    case "pivotSelection": {
                        this.reader.SkipElement();
                        break;
                    }
                    case "extLst": {
                        this.reader.SkipElement();
                        break;
                    }
                    // Unexpected children are reported, not skipped.
                    default: {
                        this.reader.ReportUnknownElement();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Callback holder for a pane element. It writes split sizes, offsets and frozen flags into
        /// the view, and keeps the active pane for the caller.
        /// </summary>
        private sealed class PaneReader {
            public IAnchorValue reader;

            /// <summary>
            /// Holds the parsed active pane for the caller. It stays at its default value when the
            /// attribute is absent.
            /// </summary>
            public BiffSheet.BoundsState.ViewFlags activePane;

            public BiffSheet.BoundsState view;

            public PaneReader() : base() {
            }

            /// <summary>
            /// Handles one pane attribute, chosen by name, in whatever order the attributes arrive.
            /// </summary>
            internal void ReadPaneAttribute() {
                string text = this.reader.GetAttributeName();
                switch (text) {
                    // The split is read as a double and cast to int, which truncates toward zero,
                    // so 2.9 becomes 2.
                    case "xSplit": {
                        this.view.Split.Columns = (int)this.reader.ReadDouble();
                        break;
                    }
                    case "ySplit": {
                        this.view.Split.Rows = (int)this.reader.ReadDouble();
                        break;
                    }
                    // The parsed cell becomes the split's top and left offsets, not the view's
                    // top-left cell as in the view element.
                    case "topLeftCell": {
                        int row = 0;
                        int column = 0;
                        this.reader.ReadCellReference(ref row, ref column);
                        this.view.Split.SetTopOffset(row);
                        this.view.Split.SetLeftOffset(column);
                        break;
                    }
                    // The reader is passed along with the string, so ParsePanePosition can report
                    // against it.
                    case "activePane": {
                        this.activePane = BiffSheet.BoundsState.ParsePanePosition(this.reader.ReadString(), this.reader);
                        break;
                    }
                    // The raw attribute value is taken through CurrentAttribute rather than
                    // ReadString.
                    case "state": {
                        text = this.reader.CurrentAttribute().Value;
                        // "frozen" sets both Frozen and FreezeColumns. "frozenSplit" sets Frozen
                        // only. Any other value adds nothing. Flags are only OR-ed in here, never
                        // cleared.
                        if (text == "frozen") {
                            this.view.ViewFlags2 = this.view.ViewFlags2 | (BiffSheet.BoundsState.SheetFlags.Frozen | BiffSheet.BoundsState.SheetFlags.FreezeColumns);
                        }
                        else if (text == "frozenSplit") {
                            this.view.ViewFlags2 = this.view.ViewFlags2 | BiffSheet.BoundsState.SheetFlags.Frozen;
                        }
                        break;
                    }
                    // Unrecognized pane attributes are reported.
                    default: {
                        this.reader.ReportUnknownAttribute();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Collects the attributes of one selection element: the target pane, the active cell, its
        /// index and the selected ranges. worksheet must be set before activeCell or sqref arrive,
        /// because both resolve addresses against it.
        /// </summary>
        private sealed class SelectionBinder {
            public IAnchorValue reader;

            /// <summary>
            /// Pane the selection belongs to, parsed the same way as PaneReader's active pane.
            /// </summary>
            public BiffSheet.BoundsState.ViewFlags pane;

            /// <summary>
            /// Active cell resolved from an address string.
            /// </summary>
            public BiffSheet.RangeTarget activeCell;

            public BiffSheet worksheet;

            /// <summary>
            /// Receives either spelling of the active-cell index attribute.
            /// </summary>
            public int activeCellId;

            /// <summary>
            /// Range list parsed from sqref. It stays null when the attribute is absent.
            /// </summary>
            public BiffSheet.RangeTarget selectedRange;

            public SelectionBinder() : base() {
            }

            /// <summary>
            /// Handles one selection attribute, chosen by name.
            /// </summary>
            internal void ReadSelectionAttribute() {
                switch (this.reader.GetAttributeName()) {
                    case "pane": {
                        this.pane = BiffSheet.BoundsState.ParsePanePosition(this.reader.ReadString(), this.reader);
                        break;
                    }
                    // The address goes through the sheet's Cells indexer, and the result is cast
                    // to RangeTarget.
                    case "activeCell": {
                        this.activeCell = (BiffSheet.RangeTarget)this.worksheet.Cells[this.reader.ReadString()];
                        break;
                    }
                    // Both attribute names write the same field, so if both appear the later one
                    // wins.
                    case "activeCellIndex":
                    case "activeCellId": {
                        this.activeCellId = this.reader.ReadInt32();
                        break;
                    }
                    // The reader's parse context is passed so that range text is interpreted with
                    // the reader's settings.
                    case "sqref": {
                        this.selectedRange = BiffSheet.RangeTarget.Parse(this.worksheet, this.reader.GetParseContext(), this.reader.ReadString());
                        break;
                    }
                    default: {
                        this.reader.ReportUnknownAttribute();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Bit flags combined with bitwise OR, such as Frozen | FreezeColumns in PaneReader. Each
        /// named single flag occupies one distinct bit from 1 to 2048.
        /// </summary>
        [System.Flags]
        internal enum SheetFlags : ushort {
            ShowFormulas = 1,

            ShowGridLines = 2,

            ShowRowColHeaders = 4,

            Frozen = 8,

            ShowOutlineSymbols = 16,

            RightToLeft = 32,

            ShowZeros = 64,

            TabSelected = 128,

            FreezeColumns = 256,

            ShowRuler = 512,

            ShowWhiteSpace = 1024,

            PageBreakPreview = 2048,

            DefaultFlags = 479,

            AllFlags = 182
        }

        /// <summary>
        /// Four sequential values, 0 to 3, produced by ParsePanePosition and returned by
        /// Pane.State.
        /// </summary>
        internal enum ViewFlags : int {
            Normal,

            Split,

            Frozen,

            FrozenSplit
        }
    }

    private partial struct DataSeriesFiller {
        private BiffSheet worksheet;

        private CellRange sourceBounds;

        private CellRange targetBounds;

        /// <summary>
        /// Fill direction. It decides which edge of each line holds the seed cells and which way
        /// the fill walks.
        /// </summary>
        private BiffSheet.DataSeriesFiller.FillDirection direction;

        private SpreadsheetGear.DataSeriesType seriesType;

        private SpreadsheetGear.DataSeriesDate dateUnit;

        /// <summary>
        /// Series increment: +1 or -1 for plain fills, or the caller's step for explicit series.
        /// </summary>
        private double step;

        /// <summary>
        /// Stop value for an explicit series. NaN unless InitializeSeries receives one.
        /// </summary>
        private double stop;

        /// <summary>
        /// When true, FillNext positions start at the source's first cell instead of the target's.
        /// A group's first cell is then treated as a number whatever it holds.
        /// </summary>
        private bool isAutoFill;

        /// <summary>
        /// Groups of the line currently being processed, kept in source order as Generate builds
        /// them.
        /// </summary>
        private System.Collections.Generic.List<BiffSheet.DataSeriesFiller.SeriesCellGroup> cells;

        /// <summary>
        /// Every direction ordered at or below Down counts as ascending. That choice sets the
        /// default step sign in both initializers.
        /// </summary>
        private static bool IsAscending(BiffSheet.DataSeriesFiller.FillDirection direction) {
            return direction <= BiffSheet.DataSeriesFiller.FillDirection.Down;
        }

        /// <summary>
        /// Fills target from source in a single Generate pass, using the ranges exactly as given.
        /// The step is +1 or -1 from the direction, and the stop is NaN.
        /// </summary>
        internal void Initialize(BiffSheet sheet, CellRange source, CellRange target, BiffSheet.DataSeriesFiller.FillDirection direction, SpreadsheetGear.DataSeriesType type, SpreadsheetGear.DataSeriesDate date, bool trend) {
            this.worksheet = sheet;
            this.sourceBounds = source;
            this.targetBounds = target;
            this.direction = direction;
            this.seriesType = type;
            this.dateUnit = date;
            // For example, a direction that is not ascending gives step -1.
            this.step = ((!BiffSheet.DataSeriesFiller.IsAscending(direction)) ? -1 : 1);
            this.stop = double.NaN;
            // Trend only turns on auto-fill when type is not the zero member of DataSeriesType.
            this.isAutoFill = (type != 0 && trend);
            this.Generate();
        }

        /// <summary>
        /// Series over one range. For each row or column, the range is split into a seed part and a
        /// fill part, and Generate runs once per line.
        /// </summary>
        internal void InitializeSeries(BiffSheet sheet, CellRange source, BiffSheet.DataSeriesFiller.FillDirection direction, SpreadsheetGear.DataSeriesType type, SpreadsheetGear.DataSeriesDate date, double stepValue, double stopValue, bool trend) {
            this.worksheet = sheet;
            this.sourceBounds = source;
            // Target starts equal to the source. Each loop iteration below narrows both to a
            // single line.
            this.targetBounds = source;
            this.direction = direction;
            this.seriesType = type;
            this.dateUnit = date;
            this.isAutoFill = false;
            double initialStep = ((!BiffSheet.DataSeriesFiller.IsAscending(direction)) ? -1 : 1);
            this.step = initialStep;
            this.stop = double.NaN;
            // With AutoFill the step stays +1 or -1 and the stop stays NaN. Trend only applies to
            // linear and growth series. Other types, and those two without trend, use the caller's
            // step and stop.
            if (type != SpreadsheetGear.DataSeriesType.AutoFill) {
                if (type == SpreadsheetGear.DataSeriesType.DataSeriesLinear || type == SpreadsheetGear.DataSeriesType.Growth) {
                    this.isAutoFill = trend;
                }
                if (!this.isAutoFill) {
                    this.step = stepValue;
                    this.stop = stopValue;
                }
            }
            // Each case walks the lines across the fill direction and moves the seed/target
            // boundary to where that line's data ends. Lines with no seed, or no room left to
            // fill, are skipped.
            switch (direction) {
                // For Right, the seed is at the left of each row and the target is to its right.
                case BiffSheet.DataSeriesFiller.FillDirection.Right: {
                    for (int row = source.Top(); row <= source.Bottom(); row++) {
                        Calculation2 rowData = sheet.GetRowData(row);
                        int column = source.Left();
                        // Non-short-circuit OR. The data-driven seed applies to AutoFill and to
                        // any trend fill.
                        if (type == SpreadsheetGear.DataSeriesType.AutoFill | trend) {
                            // The seed ends at the last stored cell, capped at the source edge.
                            // For example, with source columns 2..6 and a row Count of 5, column
                            // becomes 4, so the seed is 2..4 and the target 5..6.
                            column = System.Math.Min(source.Right(), rowData.Count() - 1);
                            if (column < source.Left()) {
                                continue;
                            }
                            // A row whose data reaches the right edge has nothing left to fill. It
                            // is skipped unless trend is set.
                            if (column >= source.Right() && !trend) {
                                continue;
                            }
                        }
                        else if (source.Left() >= rowData.Count() || !rowData.IsInRange(source.Left())) {
                            continue;
                        }
                        // In the explicit case, column is still source.Left, so the seed is one
                        // cell and the rest of the row is the target. A row is skipped when that
                        // cell lies past the row data or IsInRange rejects it.
                        this.sourceBounds.SetRight(column);
                        this.targetBounds.SetLeft(column + 1);
                        this.sourceBounds.SetTop(row);
                        this.sourceBounds.SetBottom(row);
                        this.targetBounds.SetTop(row);
                        this.targetBounds.SetBottom(row);
                        this.Generate();
                    }
                    break;
                }
                // For Down, the seed is at the top of each column and the target is below it.
                case BiffSheet.DataSeriesFiller.FillDirection.Down: {
                    for (int column = source.Left(); column <= source.Right(); column++) {
                        int row = source.Top();
                        if (type == SpreadsheetGear.DataSeriesType.AutoFill | trend) {
                            // Starts from the lower of the source bottom and the last stored row.
                            // It then moves up over rows with no cell in this column, but never
                            // above source.Top.
                            row = System.Math.Min(source.Bottom(), sheet.rows.Length - 1);
                            while (row > source.Top() && !sheet.HasCellAt(column, row)) {
                                row--;
                            }
                            // row falls below Top only when the sheet has fewer rows than the
                            // source's top. Reaching Bottom leaves no target, so the column is
                            // skipped even with trend.
                            if (row < source.Top() || row >= source.Bottom()) {
                                continue;
                            }
                        }
                        else {
                            // Explicit series seed from the top cell alone.
                            row = source.Top();
                        }
                        // For example, with a seed ending at row 7, the target starts at row 8.
                        this.sourceBounds.SetBottom(row);
                        this.targetBounds.SetTop(row + 1);
                        this.sourceBounds.SetLeft(column);
                        this.sourceBounds.SetRight(column);
                        this.targetBounds.SetLeft(column);
                        this.targetBounds.SetRight(column);
                        this.Generate();
                    }
                    break;
                }
                // For Left, the seed is at the right end of each row and the target lies to its
                // left.
                case BiffSheet.DataSeriesFiller.FillDirection.Left: {
                    for (int row = source.Top(); row <= source.Bottom(); row++) {
                        Calculation2 rowData = sheet.GetRowData(row);
                        int column = source.Right();
                        // Scans right from source.Left to the first column IsInRange accepts,
                        // stopping at source.Right. A row whose stored data ends before
                        // source.Left is skipped.
                        if (type == SpreadsheetGear.DataSeriesType.AutoFill | trend) {
                            int first = source.Left();
                            if (first >= rowData.Count()) {
                                continue;
                            }
                            column = first;
                            while (column < source.Right() && !rowData.IsInRange(column)) {
                                column++;
                            }
                            // A seed starting at the left edge leaves no target. The row is
                            // skipped unless trend is set.
                            if (column <= source.Left() && !trend) {
                                continue;
                            }
                        }
                        else if (source.Left() >= rowData.Count() || !rowData.IsInRange(source.Right())) {
                            // Explicit series skip the row unless the right-edge cell is in range.
                            continue;
                        }
                        // For example, with a seed starting at column 4, the target ends at column
                        // 3.
                        this.sourceBounds.SetLeft(column);
                        this.targetBounds.SetRight(column - 1);
                        this.sourceBounds.SetTop(row);
                        this.sourceBounds.SetBottom(row);
                        this.targetBounds.SetTop(row);
                        this.targetBounds.SetBottom(row);
                        this.Generate();
                    }
                    break;
                }
                // For Up, the seed is at the bottom of each column and the target is above it.
                case BiffSheet.DataSeriesFiller.FillDirection.Up: {
                    for (int column = source.Left(); column <= source.Right(); column++) {
                        int row = source.Bottom();
                        // Scans down from the top to the first row with a cell in this column. The
                        // column is skipped if the top lies past the sheet's rows, or if no cell
                        // is found above Bottom.
                        if (type == SpreadsheetGear.DataSeriesType.AutoFill | trend) {
                            row = source.Top();
                            if (row >= sheet.rows.Length) {
                                continue;
                            }
                            while (row < source.Bottom() && !sheet.HasCellAt(column, row)) {
                                row++;
                            }
                            if (row >= source.Bottom()) {
                                continue;
                            }
                        }
                        else {
                            row = source.Bottom();
                        }
                        // Explicit series seed from the bottom cell alone. Otherwise the seed
                        // begins at the first stored row.
                        this.sourceBounds.SetTop(row);
                        this.targetBounds.SetBottom(row - 1);
                        this.sourceBounds.SetLeft(column);
                        this.sourceBounds.SetRight(column);
                        this.targetBounds.SetLeft(column);
                        this.targetBounds.SetRight(column);
                        this.Generate();
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Reads each source line in fill order, breaks it into runs of compatible cells (groups),
        /// then cycles through the groups to write the target.
        /// </summary>
        internal void Generate() {
            // The cursor and cell buffers are reused by every ReadCell call below.
            Calculation2.CellRef cell;
            cell = default(Calculation2.CellRef);
            Calculation2.Cursor2 cursor;
            cursor = default(Calculation2.Cursor2);
            // A fresh list is made on every Generate call and cleared again for each line.
            this.cells = new System.Collections.Generic.List<BiffSheet.DataSeriesFiller.SeriesCellGroup>();
            BiffSheet.DataSeriesFiller.FillDirection fillDirection = this.direction;
            switch (fillDirection) {
                // Right reads each row left to right. The other cases mirror this with reversed
                // traversal or fixed columns.
                case BiffSheet.DataSeriesFiller.FillDirection.Right: {
                    for (int row = this.sourceBounds.Top(); row <= this.sourceBounds.Bottom(); row++) {
                        this.cells.Clear();
                        BiffSheet.DataSeriesFiller.SeriesCellGroup group = new BiffSheet.DataSeriesFiller.SeriesCellGroup();
                        this.cells.Add(group);
                        // The flags are (row-wise, forward). Right passes true,true, Down
                        // false,true, Left true,false and Up false,false.
                        group.Begin(this, row, true, true);
                        Calculation2 rowData = this.worksheet.GetRowData(row);
                        // Extend either absorbs the cell into the current group or finishes it and
                        // returns a new group seeded with that cell.
                        for (int column = this.sourceBounds.Left(); column <= this.sourceBounds.Right(); column++) {
                            rowData.ReadCell(column, ref cursor, ref cell);
                            BiffSheet.DataSeriesFiller.SeriesCellGroup next = group.Extend(column, rowData, ref cursor, ref cell, this.worksheet.GetCellStyle(column, row).Format());
                            // A returned group other than the current one marks a run break. It is
                            // appended so that group order matches source order.
                            if (next != group) {
                                this.cells.Add(group = next);
                            }
                        }
                        // Only the final group is finished here. Extend finishes earlier groups
                        // when it breaks a run. The argument says whether the line produced a
                        // single group.
                        group.Finish(this.cells.Count == 1);
                        int index = 0;
                        // With auto-fill, positions begin at the source's first cell, so FillNext
                        // also receives the seed cells' positions.
                        int position = (this.isAutoFill ? this.sourceBounds.Left() : this.targetBounds.Left());
                        // Groups take turns round-robin. Each FillNext advances position toward
                        // the target end, and the loop ends when position passes that end or a
                        // group reports it cannot continue.
                        while (position <= this.targetBounds.Right()) {
                            BiffSheet.DataSeriesFiller.SeriesCellGroup current = this.cells[index];
                            // Wraps after the last group. For example, with three groups, the
                            // order runs 0,1,2,0,1,2 and so on.
                            if ((index = index + 1) == this.cells.Count) {
                                index = 0;
                            }
                            // The group count is passed so each group can account for the others
                            // interleaved with it.
                            if (!current.FillNext(ref position, this.targetBounds.Right(), this.cells.Count)) {
                                break;
                            }
                        }
                    }
                    break;
                }
                case BiffSheet.DataSeriesFiller.FillDirection.Down: {
                    for (int column = this.sourceBounds.Left(); column <= this.sourceBounds.Right(); column++) {
                        this.cells.Clear();
                        BiffSheet.DataSeriesFiller.SeriesCellGroup group = new BiffSheet.DataSeriesFiller.SeriesCellGroup();
                        this.cells.Add(group);
                        // Column-wise fill, so the group's base index is the column.
                        group.Begin(this, column, false, true);
                        for (int row = this.sourceBounds.Top(); row <= this.sourceBounds.Bottom(); row++) {
                            Calculation2 rowData = this.worksheet.GetRowData(row);
                            rowData.ReadCell(column, ref cursor, ref cell);
                            BiffSheet.DataSeriesFiller.SeriesCellGroup next = group.Extend(row, rowData, ref cursor, ref cell, this.worksheet.GetCellStyle(column, row).Format());
                            if (next != group) {
                                this.cells.Add(group = next);
                            }
                        }
                        group.Finish(this.cells.Count == 1);
                        int index = 0;
                        // Down fills increase position toward the target bottom.
                        int position = (this.isAutoFill ? this.sourceBounds.Top() : this.targetBounds.Top());
                        while (position <= this.targetBounds.Bottom()) {
                            BiffSheet.DataSeriesFiller.SeriesCellGroup current = this.cells[index];
                            if ((index = index + 1) == this.cells.Count) {
                                index = 0;
                            }
                            if (!current.FillNext(ref position, this.targetBounds.Bottom(), this.cells.Count)) {
                                break;
                            }
                        }
                    }
                    break;
                }
                case BiffSheet.DataSeriesFiller.FillDirection.Left: {
                    for (int row = this.sourceBounds.Top(); row <= this.sourceBounds.Bottom(); row++) {
                        this.cells.Clear();
                        BiffSheet.DataSeriesFiller.SeriesCellGroup group = new BiffSheet.DataSeriesFiller.SeriesCellGroup();
                        this.cells.Add(group);
                        // Row-wise, reverse direction.
                        group.Begin(this, row, true, false);
                        Calculation2 rowData = this.worksheet.GetRowData(row);
                        // Cells are read right to left, so the groups appear in fill order.
                        for (int column = this.sourceBounds.Right(); column >= this.sourceBounds.Left(); column--) {
                            rowData.ReadCell(column, ref cursor, ref cell);
                            BiffSheet.DataSeriesFiller.SeriesCellGroup next = group.Extend(column, rowData, ref cursor, ref cell, this.worksheet.GetCellStyle(column, row).Format());
                            if (next != group) {
                                this.cells.Add(group = next);
                            }
                        }
                        group.Finish(this.cells.Count == 1);
                        int index = 0;
                        // Left and Up fills count position down toward the target's first edge.
                        int position = (this.isAutoFill ? this.sourceBounds.Right() : this.targetBounds.Right());
                        // The loop condition uses >= because position decreases.
                        while (position >= this.targetBounds.Left()) {
                            BiffSheet.DataSeriesFiller.SeriesCellGroup current = this.cells[index];
                            if ((index = index + 1) == this.cells.Count) {
                                index = 0;
                            }
                            if (!current.FillNext(ref position, this.targetBounds.Left(), this.cells.Count)) {
                                break;
                            }
                        }
                    }
                    break;
                }
                case BiffSheet.DataSeriesFiller.FillDirection.Up: {
                    for (int column = this.sourceBounds.Left(); column <= this.sourceBounds.Right(); column++) {
                        this.cells.Clear();
                        BiffSheet.DataSeriesFiller.SeriesCellGroup group = new BiffSheet.DataSeriesFiller.SeriesCellGroup();
                        this.cells.Add(group);
                        // Column-wise, reverse direction.
                        group.Begin(this, column, false, false);
                        // Rows are read bottom to top.
                        for (int row = this.sourceBounds.Bottom(); row >= this.sourceBounds.Top(); row--) {
                            Calculation2 rowData = this.worksheet.GetRowData(row);
                            rowData.ReadCell(column, ref cursor, ref cell);
                            BiffSheet.DataSeriesFiller.SeriesCellGroup next = group.Extend(row, rowData, ref cursor, ref cell, this.worksheet.GetCellStyle(column, row).Format());
                            if (next != group) {
                                this.cells.Add(group = next);
                            }
                        }
                        group.Finish(this.cells.Count == 1);
                        int index = 0;
                        // Starts from the bottom edge.
                        int position = (this.isAutoFill ? this.sourceBounds.Bottom() : this.targetBounds.Bottom());
                        while (position >= this.targetBounds.Top()) {
                            BiffSheet.DataSeriesFiller.SeriesCellGroup current = this.cells[index];
                            if ((index = index + 1) == this.cells.Count) {
                                index = 0;
                            }
                            if (!current.FillNext(ref position, this.targetBounds.Top(), this.cells.Count)) {
                                break;
                            }
                        }
                    }
                    break;
                }
            }
        }

        private partial class SeriesCellGroup {
            /// <summary>
            /// Copy of the filler taken at Begin. It gives access to the sheet and the auto-fill
            /// setting.
            /// </summary>
            private BiffSheet.DataSeriesFiller owner;

            private BiffSheet.DataSeriesFiller.SeriesCellGroup.SeriesKind mode;

            private System.Collections.Generic.List<int> indices;

            private System.Collections.Generic.List<double> values;

            private CellFormat style;

            private DateConverter format;

            private double lastValue;

            private int lastIndex;

            private int limit;

            private const double MaxCells = 7000005d;

            private bool isInitial;

            private bool isLocked;

            private bool isForward;

            private double sumX;

            private double sumY;

            private double sumXY;

            private int sampleCount;

            /// <summary>
            /// Start position captured when the run's first cell is classified, then compared with
            /// later cells.
            /// </summary>
            private int startIndex;

            private int offset;

            /// <summary>
            /// Numeric part of the last matched cell in the default kind. Extend advances it by
            /// numberStep for each cell in sequence.
            /// </summary>
            private long stepValue;

            /// <summary>
            /// +1 or -1 at the start of a run. It is replaced by the difference between the first
            /// two numbers once a second matching cell arrives.
            /// </summary>
            private int numberStep;

            /// <summary>
            /// List position of the last matched item in the group's custom list.
            /// </summary>
            private int listIndex;

            /// <summary>
            /// Distance between consecutive items in the custom list, wrapping around its end.
            /// </summary>
            private int listStep;

            private BiffSheet.DataSeriesFiller.SeriesCellGroup.SelectionKind selectionKind;

            private System.Collections.Generic.List<string> keys;

            private bool isAscending;

            private bool isForwardDirection;

            private int baseIndex;

            /// <summary>
            /// Index of the run's first cell.
            /// </summary>
            private int startCount;

            /// <summary>
            /// Number of cells absorbed so far. Zero means the group has not been seeded.
            /// </summary>
            private int runCount;

            private BiffSheet Worksheet() {
                return this.owner.worksheet;
            }

            /// <summary>
            /// For example, startCount 3 and runCount 4 give 6.
            /// </summary>
            private int LastIndex() {
                return this.startCount + this.runCount - 1;
            }

            /// <summary>
            /// Stores the line context. It must be called before the first Extend, which reads the
            /// owner.
            /// </summary>
            internal void Begin(BiffSheet.DataSeriesFiller filler, int index, bool ascending, bool forward) {
                this.owner = filler;
                this.baseIndex = index;
                this.isAscending = ascending;
                this.isForwardDirection = forward;
            }

            /// <summary>
            /// Decides whether two cell formats are close enough for their cells to share a run.
            /// </summary>
            private bool StylesMatch(CellFormat first, CellFormat second) {
                CellFormat.CellFormatKind firstKind = first.Kind();
                CellFormat.CellFormatKind secondKind = second.Kind();
                // Identical kinds always match.
                if (firstKind == secondKind) {
                    return true;
                }
                // A date format matches any format carrying the time bit, in either order. A date
                // set on one side only, with no time bit on the other, gives false.
                if ((firstKind & CellFormat.CellFormatKind.Date) != 0) {
                    if ((secondKind & CellFormat.CellFormatKind.Time) != 0) {
                        return true;
                    }
                }
                else if ((secondKind & CellFormat.CellFormatKind.Date) != 0) {
                    if ((firstKind & CellFormat.CellFormatKind.Time) != 0) {
                        return true;
                    }
                }
                else {
                    // When either side has currency or accounting, both must have at least one of
                    // them. For example, Currency against Accounting matches, while Currency
                    // against a plain number does not.
                    if (((firstKind | secondKind) & (CellFormat.CellFormatKind.Currency | CellFormat.CellFormatKind.Accounting)) != 0) {
                        return (firstKind & (CellFormat.CellFormatKind.Currency | CellFormat.CellFormatKind.Accounting)) != 0 == ((secondKind & (CellFormat.CellFormatKind.Currency | CellFormat.CellFormatKind.Accounting)) != 0);
                    }
                    // When percent is present on either side, it must be present on both.
                    if (((firstKind | secondKind) & CellFormat.CellFormatKind.Percent) != 0) {
                        return (firstKind & CellFormat.CellFormatKind.Percent) == (secondKind & CellFormat.CellFormatKind.Percent);
                    }
                }
                // Every other difference between kinds breaks the run.
                return false;
            }

            /// <summary>
            /// Adds one source cell to this run or breaks the run. The returned group is this one,
            /// or a new group seeded with the cell.
            /// </summary>
            internal BiffSheet.DataSeriesFiller.SeriesCellGroup Extend(int index, Calculation2 rowData, ref Calculation2.Cursor2 cursor, ref Calculation2.CellRef cell, CellFormat cellFormat) {
                bool autoFill = this.owner.isAutoFill;
                // The first cell seeds the group. This branch always returns this, so the seeding
                // call on a new group below never recurses further.
                if (this.runCount == 0) {
                    this.startCount = index;
                    this.runCount = 1;
                    this.style = cellFormat;
                    // Default step for the run: +1 for forward fills and -1 for reverse fills.
                    this.numberStep = (this.isForwardDirection ? 1 : -1);
                    // Classification writes the cell's text and number parts into the group's seed
                    // fields, which later cells are compared against.
                    this.mode = this.Classify(rowData, ref cursor, ref cell, ref this.rangeInfo, out this.startIndex, out this.offset, out this.stepValue, out this.keys, out this.listIndex);
                    // Numeric seeds start the value list at once.
                    if (this.mode == BiffSheet.DataSeriesFiller.SeriesCellGroup.SeriesKind.Number) {
                        this.AddValue(cell.NumberValue());
                        return this;
                    }
                    // In auto-fill, any non-numeric seed is treated as a numeric run.
                    if (autoFill) {
                        this.mode = BiffSheet.DataSeriesFiller.SeriesCellGroup.SeriesKind.Number;
                        return this;
                    }
                    // Custom-list seeds take the default step and record the text's letter case.
                    if (this.mode == BiffSheet.DataSeriesFiller.SeriesCellGroup.SeriesKind.CustomList) {
                        this.listStep = this.numberStep;
                        this.UpdateSelectionKind(ref this.rangeInfo);
                    }
                    return this;
                }
                // Non-short-circuit OR. In auto-fill, format mismatches do not break the run.
                if ((this.StylesMatch(cellFormat, this.style) | autoFill)) {
                    CalcEngine engine = this.Worksheet().FormulaContext;
                    // The candidate's text goes into the sheet's shared formula buffer rather than
                    // into rangeInfo, so the seed text stays intact for comparison.
                    BiffSheet.DataSeriesFiller.SeriesCellGroup.SeriesKind kind = this.Classify(rowData, ref cursor, ref cell, ref this.Worksheet().FormulaContext.formulaBuffer, out int itemStart, out int itemOffset, out long itemNumber, out System.Collections.Generic.List<string> itemKeys, out int itemListIndex);
                    // Same kind: whether the cell extends the run depends on the kind.
                    if (kind == this.mode) {
                        switch (kind) {
                            // Copied and fixed cells join unconditionally.
                            case BiffSheet.DataSeriesFiller.SeriesCellGroup.SeriesKind.Copy:
                            case BiffSheet.DataSeriesFiller.SeriesCellGroup.SeriesKind.Fixed: {
                                this.runCount++;
                                return this;
                            }
                            // Numbers join and add their value.
                            case BiffSheet.DataSeriesFiller.SeriesCellGroup.SeriesKind.Number: {
                                this.runCount++;
                                this.AddValue(cell.NumberValue());
                                return this;
                            }
                            // The cell must come from the same list object, compared by reference.
                            // Otherwise the switch falls through to start a new group.
                            case BiffSheet.DataSeriesFiller.SeriesCellGroup.SeriesKind.CustomList: {
                                if (this.keys == itemKeys) {
                                    this.runCount++;
                                    // The second item fixes the step. An equal index turns the run
                                    // into a plain copy. A later index gives the difference, and
                                    // an earlier one wraps: in a 7-item list, 5 followed by 1
                                    // gives 7-(5-1)=3.
                                    if (this.runCount == 2) {
                                        if (this.listIndex == itemListIndex) {
                                            this.mode = BiffSheet.DataSeriesFiller.SeriesCellGroup.SeriesKind.Copy;
                                            return this;
                                        }
                                        if (this.listIndex < itemListIndex) {
                                            this.listStep = itemListIndex - this.listIndex;
                                        }
                                        else {
                                            this.listStep = itemKeys.Count - (this.listIndex - itemListIndex);
                                        }
                                    }
                                    // For example, (5+3)%7 = 1 matches, so the item becomes the
                                    // new reference. On the second item this check always passes,
                                    // because the step was just derived from it.
                                    if ((this.listIndex + this.listStep) % itemKeys.Count == itemListIndex) {
                                        this.listIndex = itemListIndex;
                                        // Reverse fills take their letter case from the latest
                                        // item read.
                                        if (!this.isForwardDirection) {
                                            this.UpdateSelectionKind(ref this.Worksheet().FormulaContext.formulaBuffer);
                                        }
                                        return this;
                                    }
                                    // A break in the sequence keeps the cell in the group but
                                    // turns the whole run into a copy.
                                    this.mode = BiffSheet.DataSeriesFiller.SeriesCellGroup.SeriesKind.Copy;
                                    return this;
                                }
                                break;
                            }
                            // Other kinds match when their text equals the seed text and the start
                            // position is the same.
                            default: {
                                if (engine.formulaBuffer.TextEquals(ref this.rangeInfo) && itemStart == this.startIndex) {
                                    this.runCount++;
                                    if (this.runCount == 2) {
                                        // For example, a seed number of 3 followed by 5 gives step
                                        // 2, and a following 7 would then continue the run.
                                        this.numberStep = (int)(itemNumber - this.stepValue);
                                    }
                                    // A number out of sequence turns the run into a copy instead
                                    // of splitting it.
                                    if (itemNumber == this.stepValue + this.numberStep) {
                                        this.stepValue = itemNumber;
                                        return this;
                                    }
                                    this.mode = BiffSheet.DataSeriesFiller.SeriesCellGroup.SeriesKind.Copy;
                                    return this;
                                }
                                break;
                            }
                        }
                    }
                    else {
                        // A blank joins a run whose mode is the zero member of SeriesKind,
                        // provided the seed's text length plus offset is nonzero.
                        if (kind == BiffSheet.DataSeriesFiller.SeriesCellGroup.SeriesKind.Blank && this.mode == 0 && this.rangeInfo.Length() + this.offset != 0) {
                            this.runCount++;
                            return this;
                        }
                        // Numeric runs absorb empty cells.
                        if (this.mode == BiffSheet.DataSeriesFiller.SeriesCellGroup.SeriesKind.Number && cell.IsEmpty()) {
                            this.runCount++;
                            return this;
                        }
                        // In auto-fill, a numeric run absorbs any cell.
                        if (this.mode == BiffSheet.DataSeriesFiller.SeriesCellGroup.SeriesKind.Number & autoFill) {
                            this.runCount++;
                            return this;
                        }
                    }
                }
                // The run ends here. It is finished as one of several groups, and a new group with
                // the same line context is seeded with this cell and returned for the caller to
                // append.
                this.Finish(false);
                BiffSheet.DataSeriesFiller.SeriesCellGroup next = new BiffSheet.DataSeriesFiller.SeriesCellGroup();
                next.Begin(this.owner, this.baseIndex, this.isAscending, this.isForwardDirection);
                next.Extend(index, rowData, ref cursor, ref cell, cellFormat);
                return next;
            }

            /// <summary>
            /// Sets the letter case for custom-list output from a text buffer by counting uppercase
            /// characters under the formula context's locale.
            /// </summary>
            private void UpdateSelectionKind(ref EvalState text) {
                bool firstMatches = false;
                int matches = 0;
                int length = text.Length();
                CharWeights locale = this.Worksheet().FormulaContext.GetLocale();
                // Records whether the character at index 0 is uppercase.
                for (int i = 0; i < length; i++) {
                    if (locale.IsUpperCase(text.CharAt(i))) {
                        matches++;
                        if (i == 0) {
                            firstMatches = true;
                        }
                    }
                }
                // All uppercase, for example 3 of 3, gives UpperCase. Empty text also lands here,
                // because 0 equals a length of 0.
                if (matches == length) {
                    this.selectionKind = BiffSheet.DataSeriesFiller.SeriesCellGroup.SelectionKind.UpperCase;
                    return;
                }
                // Otherwise an uppercase first character gives Capitalized, for example 1 of 3
                // with index 0 uppercase.
                if (firstMatches) {
                    this.selectionKind = BiffSheet.DataSeriesFiller.SeriesCellGroup.SelectionKind.Capitalized;
                    return;
                }
                // Any other text is treated as lowercase.
                this.selectionKind = BiffSheet.DataSeriesFiller.SeriesCellGroup.SelectionKind.LowerCase;
            }
        }
    }
}
