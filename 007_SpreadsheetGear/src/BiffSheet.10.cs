/*
 * Keeps the per-window view state of one worksheet: the ViewFlags2 bit set, the split state, the
 * scroll position, the zoom, the cell and shape selection, and up to four panes that are created
 * only when first asked for. Most public setters call VerifyWorksheet first, change the state, and
 * then report what changed through NotifyChange to the owning sheet's OnWindowInfoChanged.
 * Split.Columns and Split.Rows hold a count of columns or rows while the view is frozen, and twips
 * while it is not. TextMetrics from GetMetrics, which depends on the zoom, converts between the
 * two units. After a split changes, UpdatePaneLayout runs before CreateColumnSplitPanes or
 * CreateRowSplitPanes, so the active pane is moved before the new panes get their starting cells.
 */
using System;

internal partial class BiffSheet : CellRef, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, ISheetLayout, SpreadsheetGear.ITab, IBaseHashable<BiffSheet>
{
    //Nested Types

    internal partial class BoundsState : SpreadsheetGear.IWorksheetWindowInfo, SpreadsheetGear.IPanes
    {
        //Fields

        private static readonly SpreadsheetGear.Color GridColor = SpreadsheetGear.Color.FromArgb(192, 192, 192);

        //Methods

        internal BoundsState(BiffSheet worksheet)
        {
            // Starts with every SheetFlags bit set and room for the four pane kinds. The top-left
            // FrozenSplit pane becomes the active pane, and the owner's windows are told to
            // redraw.
            this.owner = worksheet;
            this.ViewFlags2 = SheetFlags.AllFlags;
            this.paneCache = new Pane[4];
            this.ActivePane2 = this.GetPane(ViewFlags.FrozenSplit);
            worksheet.InvalidateWindows();
        }

        /// <summary>
        /// Chains to the main constructor for the same sheet, then copies every view setting from
        /// source. CopyFrom only copies when some compared value differs, so a source that still
        /// has the defaults leaves the fresh defaults in place.
        /// </summary>
        internal BoundsState(BoundsState source)
            : this(source.owner)
        {
            this.CopyFrom(source);
        }

        /// <summary>
        /// Creates each pane the first time its kind is asked for and reuses it after that. The
        /// kind, cast to int, is the index into the four-slot cache, so only kinds 0 to 3 are
        /// accepted here.
        /// </summary>
        internal Pane GetPane(ViewFlags kind)
        {
            int index = (int) kind;
            Pane pane = this.paneCache[index];
            if (pane != null)
            {
                return pane;
            }
            pane = new Pane(this, kind);
            this.paneCache[index] = pane;
            return pane;
        }

        /// <summary>
        /// Public entry point that always raises the pane's notification.
        /// </summary>
        public void SetSelection(SpreadsheetGear.IRange selection, SpreadsheetGear.IRange activeCell, int activeCellAreaIndex)
        {
            this.ApplySelection(selection, activeCell, activeCellAreaIndex, true);
        }

        /// <summary>
        /// Checks run in this order: the sheet's access check, the active cell must be a single
        /// cell, the area index must be within the selection's areas, and the active cell must lie
        /// in that area. For example, with areas A1:B2 and D4 and index 1, only D4 is accepted.
        /// Both arguments must be RangeTarget, or the casts throw.
        /// </summary>
        internal void ApplySelection(SpreadsheetGear.IRange selection, SpreadsheetGear.IRange activeCell, int activeCellAreaIndex, bool notify)
        {
            this.VerifyWorksheet();
            RangeTarget cell = (RangeTarget) activeCell;
            cell.VerifySingleCell();
            RangeTarget range = (RangeTarget) selection;
            if ((activeCellAreaIndex < 0) || (activeCellAreaIndex >= range.AreaCount()))
            {
                throw new ArgumentOutOfRangeException("Invalid activeCellAreaIndex.");
            }
            // Contains is given the active cell's row and column, so an active cell outside the
            // chosen area is rejected before any state changes.
            if (!range.GetArea(activeCellAreaIndex).Contains(cell.Row, cell.Column))
            {
                throw new ArgumentOutOfRangeException("Active cell must be contained by active area of selection.");
            }
            // The active pane stores the selection. The Selection change is raised whatever the
            // notify flag is; notify is only passed on to the pane.
            this.ActivePane2.Assign(cell, activeCellAreaIndex, range, notify);
            this.NotifyChange(CheckState2.Selection);
        }

        /// <summary>
        /// Valid kinds are exactly the indices 0 to 3 of paneCache.
        /// </summary>
        internal static bool IsValidPaneKind(ViewFlags kind)
        {
            return (((int) kind) >= 0) && (((int) kind) <= 3);
        }

        /// <summary>
        /// When replace is false and shapes are already selected, the new shapes are joined with
        /// the current selection in a new ShapeFilter. A null selection with replace set clears the
        /// shape selection.
        /// </summary>
        public void SetSelection(SpreadsheetGear.Shapes.IShapeRange selection, bool replace)
        {
            this.VerifyWorksheet();
            if (!replace && (this.SelectedShapes != null))
            {
                selection = new ShapeFilter((SpreadsheetGear.Shapes.IShapeRange) this.SelectedShapes, selection);
            }
            // Compares references, so assigning the same object again raises no notification. Any
            // value that is not null must be a ShapeFilter, or the cast throws.
            if ((object) selection != (object) this.SelectedShapes)
            {
                this.SelectedShapes = (ShapeFilter) selection;
                this.NotifyChange(CheckState2.Selection);
            }
        }

        /// <summary>
        /// Turns a fractional column position into a distance in points from column 0. For example,
        /// 2.5 gives the widths of columns 0 and 1, plus half the width of column 2.
        /// </summary>
        public double ColumnToPoints(double col)
        {
            this.VerifyWorksheet();
            // The cast drops the fraction, which is kept in col for the partial column that
            // follows.
            int column = (int) col;
            col -= column;
            double points = 0;
            TextMetrics metrics = this.GetMetrics();
            if (column != 0)
            {
                // Checks the last whole column before summing columns 0 through column-1.
                RangeUtil.CheckColumn(column - 1);
                points = this.owner.GetColumnsPoints(metrics, 0, column - 1);
            }
            if (col != 0)
            {
                // The partial column is checked only when there is a fraction, so a whole number
                // one past the last column is still accepted.
                RangeUtil.CheckColumn(column);
                points += this.owner.GetColumnWidthPoints(metrics, column) * col;
            }
            return points;
        }

        /// <summary>
        /// Uses the metrics for the current zoom and gridline flag, so the result changes with the
        /// zoom.
        /// </summary>
        public double PointsToColumn(double x)
        {
            this.VerifyWorksheet();
            return this.owner.PointsToColumn(this.GetMetrics(), x);
        }

        /// <summary>
        /// Unlike PointsToColumn, the row conversion is done without TextMetrics.
        /// </summary>
        public double PointsToRow(double y)
        {
            this.VerifyWorksheet();
            return this.owner.PointsToRow(y);
        }

        /// <summary>
        /// Same method as ColumnToPoints, applied to rows. For example, 3.25 gives the heights of
        /// rows 0 to 2, plus a quarter of the height of row 3.
        /// </summary>
        public double RowToPoints(double row)
        {
            this.VerifyWorksheet();
            int whole = (int) row;
            row -= whole;
            double points = 0;
            if (whole != 0)
            {
                RangeUtil.CheckRow(whole - 1);
                points = this.owner.GetRowsHeight(0, whole - 1);
            }
            if (row != 0)
            {
                RangeUtil.CheckRow(whole);
                points += this.owner.GetRowHeight(whole) * row;
            }
            return points;
        }

        /// <summary>
        /// The window state serves as its own pane collection, through the IPanes interface.
        /// </summary>
        public SpreadsheetGear.IPanes Panes
        {
            get { return this; }
        }

        public int Zoom
        {
            // A stored ZoomPercent of 0 reads as 100.
            get
            {
                if (this.ZoomPercent != 0)
                {
                    return this.ZoomPercent;
                }
                return 100;
            }
            set
            {
                this.VerifyWorksheet();
                // Setting the zoom it already has does nothing and is not range-checked. So
                // writing 100 while ZoomPercent is 0 changes nothing.
                if (this.Zoom != value)
                {
                    // Accepts 10 to 400 inclusive. It stores the value in 16 bits and raises a
                    // Zoom change.
                    if ((value >= 10) && (value <= 400))
                    {
                        this.ZoomPercent = (ushort) value;
                        this.NotifyChange(CheckState2.Zoom);
                        return;
                    }
                    throw new ArgumentOutOfRangeException("Zoom must be between 10 and 400.");
                }
            }
        }

        internal BiffSheet GetWorksheet()
        {
            return this.owner;
        }

        SpreadsheetGear.IWorksheet SpreadsheetGear.IWorksheetWindowInfo.Worksheet
        {
            get { return this.owner; }
        }

        internal RangeTarget GetActiveCell()
        {
            return this.ActivePane2.GetPaneCell();
        }

        internal int GetActiveAreaIndex()
        {
            return this.ActivePane2.PaneIndex();
        }

        /// <summary>
        /// Reads the RightToLeft bit of ViewFlags2. Each Is/Set pair below reads or writes the one
        /// SheetFlags bit named in its body, and leaves the other bits alone.
        /// </summary>
        internal bool IsShowFormulas()
        {
            return ((this.ViewFlags2 & SheetFlags.RightToLeft) != 0);
        }

        /// <summary>
        /// Sets the bit for true and clears it for false. It raises no notification, so callers
        /// report the change themselves.
        /// </summary>
        internal void SetShowFormulas(bool value)
        {
            if (value)
            {
                this.ViewFlags2 |= SheetFlags.RightToLeft;
                return;
            }
            this.ViewFlags2 &= ~SheetFlags.RightToLeft;
        }

        internal bool IsShowGridlines()
        {
            return ((this.ViewFlags2 & SheetFlags.ShowFormulas) != 0);
        }

        internal void SetShowGridlines(bool value)
        {
            if (value)
            {
                this.ViewFlags2 |= SheetFlags.ShowFormulas;
                return;
            }
            this.ViewFlags2 &= ~SheetFlags.ShowFormulas;
        }

        internal bool IsShowHeadings()
        {
            return ((this.ViewFlags2 & SheetFlags.ShowGridLines) != 0);
        }

        internal void SetShowHeadings(bool value)
        {
            if (value)
            {
                this.ViewFlags2 |= SheetFlags.ShowGridLines;
                return;
            }
            this.ViewFlags2 &= ~SheetFlags.ShowGridLines;
        }

        internal bool IsShowZeros()
        {
            return ((this.ViewFlags2 & SheetFlags.ShowRowColHeaders) != 0);
        }

        internal void SetShowZeros(bool value)
        {
            if (value)
            {
                this.ViewFlags2 |= SheetFlags.ShowRowColHeaders;
                return;
            }
            this.ViewFlags2 &= ~SheetFlags.ShowRowColHeaders;
        }

        internal bool IsShowTabs()
        {
            return ((this.ViewFlags2 & SheetFlags.TabSelected) != 0);
        }

        internal void SetShowTabs(bool value)
        {
            if (value)
            {
                this.ViewFlags2 |= SheetFlags.TabSelected;
                return;
            }
            this.ViewFlags2 &= ~SheetFlags.TabSelected;
        }

        internal bool IsShowHorizontalScroll()
        {
            return ((this.ViewFlags2 & SheetFlags.ShowZeros) != 0);
        }

        internal void SetShowHorizontalScroll(bool value)
        {
            if (value)
            {
                this.ViewFlags2 |= SheetFlags.ShowZeros;
                return;
            }
            this.ViewFlags2 &= ~SheetFlags.ShowZeros;
        }

        internal bool IsShowVerticalScroll()
        {
            return ((this.ViewFlags2 & SheetFlags.ShowOutlineSymbols) != 0);
        }

        internal void SetShowVerticalScroll(bool value)
        {
            if (value)
            {
                this.ViewFlags2 |= SheetFlags.ShowOutlineSymbols;
                return;
            }
            this.ViewFlags2 &= ~SheetFlags.ShowOutlineSymbols;
        }

        /// <summary>
        /// The Frozen bit decides whether split counts mean rows and columns (frozen) or twips
        /// (split). Many methods below branch on it.
        /// </summary>
        internal bool IsFrozen()
        {
            return ((this.ViewFlags2 & SheetFlags.Frozen) != 0);
        }

        internal void SetFrozen(bool value)
        {
            if (value)
            {
                this.ViewFlags2 |= SheetFlags.Frozen;
                return;
            }
            this.ViewFlags2 &= ~SheetFlags.Frozen;
        }

        internal bool IsShowOutline()
        {
            return ((this.ViewFlags2 & SheetFlags.FreezeColumns) != 0);
        }

        internal void SetShowOutline(bool value)
        {
            if (value)
            {
                this.ViewFlags2 |= SheetFlags.FreezeColumns;
                return;
            }
            this.ViewFlags2 &= ~SheetFlags.FreezeColumns;
        }

        /// <summary>
        /// The selection range held by the active pane.
        /// </summary>
        internal RangeTarget GetActiveRange()
        {
            return this.ActivePane2.MergedArea();
        }

        internal SpreadsheetGear.WindowView GetWindowView()
        {
            // Only the PageBreakPreview bit is tested; any other state reads as Normal.
            if ((this.ViewFlags2 & SheetFlags.PageBreakPreview) == 0)
            {
                return SpreadsheetGear.WindowView.Normal;
            }
            return SpreadsheetGear.WindowView.PageBreakPreview;
        }

        /// <summary>
        /// Any view other than PageBreakPreview clears the bit, which leaves the Normal view.
        /// </summary>
        internal void SetWindowView(SpreadsheetGear.WindowView view)
        {
            if (view == SpreadsheetGear.WindowView.PageBreakPreview)
            {
                this.ViewFlags2 |= SheetFlags.PageBreakPreview;
                return;
            }
            this.ViewFlags2 &= ~SheetFlags.PageBreakPreview;
        }

        /// <summary>
        /// The sheet's first visible column is held in frozenFlags.
        /// </summary>
        internal int GetLeftColumn()
        {
            return this.frozenFlags;
        }

        internal void SetLeftColumn(int value)
        {
            // The value is cut to 16 bits when stored.
            this.frozenFlags = (short) value;
        }

        internal int GetTopRow()
        {
            return this.topRow;
        }

        internal void SetTopRow(int value)
        {
            this.topRow = value;
        }

        /// <summary>
        /// Reads the leftColumn field. ComputeTopRowOffset also raises this field to at least
        /// topRow.
        /// </summary>
        internal int GetSplitAnchorRow()
        {
            return this.leftColumn;
        }

        internal void SetSplitAnchorRow(int value)
        {
            this.leftColumn = value;
        }

        /// <summary>
        /// Widths from 8 up to, but not including, 0x44 are stored. Any other value leaves
        /// HeaderWidth unchanged and sets the bit written by SetShowFormulas.
        /// </summary>
        internal void SetHeaderWidth(int value)
        {
            if ((value >= 8) && (value < 0x44))
            {
                this.HeaderWidth = value;
                return;
            }
            this.SetShowFormulas(true);
        }

        /// <summary>
        /// Chooses which pane should be active after a split or freeze changes. When frozen, the
        /// split shape alone decides: split on both axes gives Normal, columns only gives Split,
        /// rows only gives Frozen, and none gives FrozenSplit. When not frozen, the current pane is
        /// kept unless the split it needs is gone. For example, the Normal pane with only a column
        /// split left moves to Split.
        /// </summary>
        internal void UpdatePaneLayout()
        {
            ViewFlags kind = this.ActivePane2.State();
            if (this.IsFrozen())
            {
                if (this.Split.Columns != 0)
                {
                    kind = (this.Split.Rows != 0) ? ViewFlags.Normal : ViewFlags.Split;
                }
                else
                {
                    kind = (this.Split.Rows != 0) ? ViewFlags.Frozen : ViewFlags.FrozenSplit;
                }
            }
            else
            {
                switch (this.ActivePane2.State())
                {
                    case ViewFlags.Frozen:
                        if (this.Split.Rows == 0)
                        {
                            kind = ViewFlags.FrozenSplit;
                        }
                        break;
                    case ViewFlags.Split:
                        if (this.Split.Columns == 0)
                        {
                            kind = ViewFlags.FrozenSplit;
                        }
                        break;
                    case ViewFlags.Normal:
                        if (this.Split.Rows == 0)
                        {
                            kind = (this.Split.Columns == 0) ? ViewFlags.FrozenSplit : ViewFlags.Split;
                        }
                        else if (this.Split.Columns == 0)
                        {
                            kind = ViewFlags.Frozen;
                        }
                        break;
                }
            }
            // The active cell, area index and range are read before SetActivePane, because these
            // getters read ActivePane2. The new pane then takes the old selection.
            RangeTarget activeCell = this.GetActiveCell();
            int areaIndex = this.GetActiveAreaIndex();
            RangeTarget range = this.GetActiveRange();
            this.SetActivePane(kind);
            this.ActivePane2.Assign(activeCell, areaIndex, range, true);
        }

        /// <summary>
        /// Every public setter runs this first, so access rules are checked before any state
        /// changes.
        /// </summary>
        internal void VerifyWorksheet()
        {
            this.owner.VerifyAccess();
        }

        internal ViewFlags GetPaneKind(int index)
        {
            return ResolvePaneKind(index, this.Split.Columns, this.Split.Rows);
        }

        /// <summary>
        /// Maps a visible pane position to a kind: 0 is FrozenSplit, 1 is Split (or Frozen when
        /// there is no column split), 2 is Frozen, and any other index is Normal. With no column
        /// split, only one other pane lies below the first one, so it takes position 1.
        /// </summary>
        internal static ViewFlags ResolvePaneKind(int index, int columns, int rows)
        {
            switch (index)
            {
                case 0:
                    return ViewFlags.FrozenSplit;
                case 1:
                    if (columns == 0)
                    {
                        return ViewFlags.Frozen;
                    }
                    return ViewFlags.Split;
                case 2:
                    return ViewFlags.Frozen;
                default:
                    return ViewFlags.Normal;
            }
        }

        internal int GetPaneIndex(ViewFlags kind)
        {
            return PaneIndexOf(kind, this.Split.Columns, this.Split.Rows);
        }

        /// <summary>
        /// The reverse of ResolvePaneKind. Frozen is at position 2 when columns are split and at 1
        /// when they are not. Normal and any unlisted kind give 3.
        /// </summary>
        internal static int PaneIndexOf(ViewFlags kind, int columns, int rows)
        {
            switch (kind)
            {
                case ViewFlags.FrozenSplit:
                    return 0;
                case ViewFlags.Split:
                    return 1;
                case ViewFlags.Frozen:
                    if (columns != 0)
                    {
                        return 2;
                    }
                    return 1;
                default:
                    return 3;
            }
        }

        /// <summary>
        /// Also makes the owner's windows redraw. It raises no change notification by itself.
        /// </summary>
        internal void SetActivePane(ViewFlags kind)
        {
            this.ActivePane2 = this.GetPane(kind);
            this.owner.InvalidateWindows();
        }

        /// <summary>
        /// Adds this window to the owner's sheetMetrics.
        /// </summary>
        internal void RegisterWindow()
        {
            this.owner.sheetMetrics.Register(this);
        }

        /// <summary>
        /// Splits the window after the given number of columns from the left column, and returns
        /// true if anything changed. The end column is capped at 0x3fff. A nonzero count is turned
        /// into twips: the width of those columns plus the header offset. The value must fit in 16
        /// bits, or the method throws.
        /// </summary>
        private bool TrySetSplitColumns(int columns)
        {
            int end = this.GetLeftColumn() + columns;
            if (end > 0x3fff)
            {
                end = 0x3fff;
            }
            if (columns != 0)
            {
                TextMetrics metrics = this.GetMetrics();
                columns = metrics.ToTwips(this.owner.GetColumnSpan(metrics, this.GetLeftColumn(), end - 1)) + this.ComputeTopRowOffset();
            }
            // A frozen view is always rewritten, because Split.Columns holds a count there and
            // must become twips.
            if ((this.Split.Columns != columns) || (end > this.Split.GetLeftOffset()) || this.IsFrozen())
            {
                if (((ushort) columns) == columns)
                {
                    // Clears the Frozen and FreezeColumns bits, because a split set this way is
                    // never frozen.
                    this.SetFrozen(false);
                    this.SetShowOutline(false);
                    this.Split.Columns = (ushort) columns;
                    // The right-hand pane's first column is only pushed forward to the end column,
                    // never pulled back.
                    if (end > this.Split.GetLeftOffset())
                    {
                        this.Split.SetLeftOffset(end);
                    }
                    return true;
                }
                throw new ArgumentOutOfRangeException();
            }
            return false;
        }

        /// <summary>
        /// Same method as TrySetSplitColumns, applied to rows. The end row is capped at 0xfffff,
        /// and the height of the rows is turned into twips plus the offset from
        /// ComputeLeftColumnOffset.
        /// </summary>
        private bool TrySetSplitRows(int rows)
        {
            int end = this.GetTopRow() + rows;
            if (end > 0xfffff)
            {
                end = 0xfffff;
            }
            if (rows != 0)
            {
                TextMetrics metrics = this.GetMetrics();
                rows = metrics.ToTwipsHeight(this.owner.GetRowSpan(metrics, this.GetTopRow(), (this.GetTopRow() + rows) - 1)) + this.ComputeLeftColumnOffset();
            }
            if ((this.Split.Rows != rows) || (end > this.Split.GetTopOffset()) || this.IsFrozen())
            {
                if (((ushort) rows) == rows)
                {
                    this.SetFrozen(false);
                    this.SetShowOutline(false);
                    this.Split.Rows = (ushort) rows;
                    if (end > this.Split.GetTopOffset())
                    {
                        this.Split.SetTopOffset(end);
                    }
                    return true;
                }
                throw new ArgumentOutOfRangeException();
            }
            return false;
        }

        /// <summary>
        /// When frozen, or when there is no split, the stored count is returned as it is. Otherwise
        /// the stored twips are turned back into the number of columns the split line covers.
        /// </summary>
        public int SplitColumns
        {
            get
            {
                this.VerifyWorksheet();
                if (this.IsFrozen() || (this.Split.Columns == 0))
                {
                    return this.Split.Columns;
                }
                int firstColumn;
                int lastColumn;
                return this.ComputeColumnSplit(out firstColumn, out lastColumn);
            }
            // Setting the value rebuilds the layout and raises a Split change only when
            // TrySetSplitColumns reports a change. The panes are moved before the right-hand panes
            // get their starting cells.
            set
            {
                this.VerifyWorksheet();
                if (this.TrySetSplitColumns(value))
                {
                    this.UpdatePaneLayout();
                    this.CreateColumnSplitPanes();
                    this.NotifyChange(CheckState2.Split);
                }
            }
        }

        public int SplitRows
        {
            get
            {
                this.VerifyWorksheet();
                if (this.IsFrozen() || (this.Split.Rows == 0))
                {
                    return this.Split.Rows;
                }
                int firstRow;
                int lastRow;
                return this.ComputeRowSplit(out firstRow, out lastRow);
            }
            set
            {
                this.VerifyWorksheet();
                if (this.TrySetSplitRows(value))
                {
                    this.UpdatePaneLayout();
                    this.CreateRowSplitPanes();
                    this.NotifyChange(CheckState2.Split);
                }
            }
        }

        /// <summary>
        /// Returns -1 when a frozen column split fixes the left pane. SetPaneScrollColumn ignores
        /// -1, so the value can be read and written back safely.
        /// </summary>
        internal int GetPaneScrollColumn()
        {
            if (!this.IsFrozen() || (this.Split.Columns == 0))
            {
                return this.GetLeftColumn();
            }
            return -1;
        }

        internal void SetPaneScrollColumn(int value)
        {
            if ((value != -1) && (this.GetLeftColumn() != value))
            {
                this.SetLeftColumn(value);
                this.NotifyChange(CheckState2.Scroll);
            }
        }

        internal int GetPaneScrollRow()
        {
            if (!this.IsFrozen() || (this.Split.Rows == 0))
            {
                return this.GetTopRow();
            }
            return -1;
        }

        internal void SetPaneScrollRow(int value)
        {
            if ((value != -1) && (this.GetTopRow() != value))
            {
                this.SetTopRow(value);
                this.NotifyChange(CheckState2.Scroll);
            }
        }

        /// <summary>
        /// Only a frozen column split has an end: the left column plus the frozen count. For
        /// example, left column 2 with 3 frozen columns gives 5. Otherwise it is 0.
        /// </summary>
        internal int GetScrollColumnEnd()
        {
            if (!this.IsFrozen() || (this.Split.Columns == 0))
            {
                return 0;
            }
            return this.GetLeftColumn() + this.Split.Columns;
        }

        internal int GetScrollRowEnd()
        {
            if (!this.IsFrozen() || (this.Split.Rows == 0))
            {
                return 0;
            }
            return this.GetTopRow() + this.Split.Rows;
        }

        /// <summary>
        /// Returns the scroll row of the last pane when there is more than one pane and the last
        /// pane is below the split. Otherwise it returns -1, which SetLastPaneScrollRow ignores.
        /// </summary>
        internal int GetLastPaneScrollRow()
        {
            int count = this.Count;
            if (count > 1)
            {
                Pane pane = (Pane) this[count - 1];
                if (!pane.IsTopPane())
                {
                    return pane.ScrollRow;
                }
            }
            return -1;
        }

        internal void SetLastPaneScrollRow(int value)
        {
            if (value != -1)
            {
                ((Pane) this[this.Count - 1]).ScrollRow = value;
            }
        }

        /// <summary>
        /// The sheet's first visible column, read directly even when a frozen split fixes it.
        /// </summary>
        public int ScrollColumn
        {
            get
            {
                return this.GetLeftColumn();
            }
            set
            {
                this.VerifyWorksheet();
                if (!RangeUtil.IsValidColumn(value))
                {
                    throw new ArgumentOutOfRangeException();
                }
                // With no frozen column split, the value moves the left column itself.
                if (!this.IsFrozen() || (this.Split.Columns == 0))
                {
                    if (this.GetLeftColumn() != value)
                    {
                        this.SetLeftColumn(value);
                        this.NotifyChange(CheckState2.Scroll);
                    }
                }
                else
                {
                    // With a frozen column split, the left pane stays put and the value scrolls
                    // the right pane instead. It is raised to at least the first column after the
                    // frozen area. For example, left column 0 with 3 frozen columns turns a
                    // request for column 1 into column 3.
                    int minimum = this.GetLeftColumn() + this.SplitColumns;
                    if (value < minimum)
                    {
                        value = minimum;
                    }
                    if (value != this.Split.GetLeftOffset())
                    {
                        this.Split.SetLeftOffset(value);
                        this.NotifyChange(CheckState2.Scroll);
                    }
                }
            }
        }

        /// <summary>
        /// Returns -1 unless a second pane exists and it lies to the right of the split.
        /// SetSecondPaneScrollColumn ignores -1.
        /// </summary>
        internal int GetSecondPaneScrollColumn()
        {
            if (this.Count > 1)
            {
                Pane pane = (Pane) this[1];
                if (!pane.IsLeftPane())
                {
                    return pane.ScrollColumn;
                }
            }
            return -1;
        }

        internal void SetSecondPaneScrollColumn(int value)
        {
            if (value != -1)
            {
                ((Pane) this[1]).ScrollColumn = value;
            }
        }

        /// <summary>
        /// The sheet's first visible row. The setter follows ScrollColumn on the row axis.
        /// </summary>
        public int ScrollRow
        {
            get
            {
                return this.GetTopRow();
            }
            set
            {
                this.VerifyWorksheet();
                if (!RangeUtil.IsValidRow(value))
                {
                    throw new ArgumentOutOfRangeException();
                }
                if (!this.IsFrozen() || (this.Split.Rows == 0))
                {
                    if (this.GetTopRow() != value)
                    {
                        if (!RangeUtil.IsValidRow(value))
                        {
                            throw new ArgumentOutOfRangeException();
                        }
                        this.SetTopRow(value);
                        this.NotifyChange(CheckState2.Scroll);
                    }
                }
                else
                {
                    // With a frozen row split, the value scrolls the lower pane instead, and is
                    // raised to at least the first row after the frozen rows.
                    int minimum = this.GetTopRow() + this.SplitRows;
                    if (value < minimum)
                    {
                        value = minimum;
                    }
                    if (value != this.Split.GetTopOffset())
                    {
                        this.Split.SetTopOffset(value);
                        this.NotifyChange(CheckState2.Scroll);
                    }
                }
            }
        }

        /// <summary>
        /// The split position in points. When not frozen, it is the stored twips minus the header
        /// offset, and never less than 20 twips. When frozen, it is the width of the frozen
        /// columns.
        /// </summary>
        public double SplitHorizontal
        {
            get
            {
                this.VerifyWorksheet();
                if (this.Split.Columns == 0)
                {
                    return 0;
                }
                TextMetrics metrics = this.GetMetrics();
                if (!this.IsFrozen())
                {
                    return metrics.ToPointMargin(Math.Max(this.Split.Columns - this.ComputeTopRowOffset(), 20));
                }
                return metrics.ToPointSize(this.owner.GetColumnSpan(metrics, this.GetLeftColumn(), (this.GetLeftColumn() + this.Split.Columns) - 1));
            }
            set
            {
                this.VerifyWorksheet();
                // A positive width gets the header offset added, so the stored twips are measured
                // from the window edge.
                int columns = this.GetMetrics().ToTwipsWidth(value);
                if (columns > 0)
                {
                    columns += this.ComputeTopRowOffset();
                }
                if ((this.Split.Columns != columns) || this.IsFrozen())
                {
                    if (((ushort) columns) == columns)
                    {
                        this.SetFrozen(false);
                        this.SetShowOutline(false);
                        this.Split.Columns = (ushort) columns;
                        // The right pane then starts at the column the split line lands on, as
                        // found by ComputeColumnSplit. For example, with 64-pixel columns and a
                        // 100-pixel target, lastColumn is 1.
                        if (this.Split.Columns != 0)
                        {
                            int firstColumn;
                            int lastColumn;
                            this.ComputeColumnSplit(out firstColumn, out lastColumn);
                            this.Split.SetLeftOffset(lastColumn);
                        }
                        this.UpdatePaneLayout();
                        this.CreateColumnSplitPanes();
                        this.NotifyChange(CheckState2.Split);
                        return;
                    }
                    throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Same as SplitHorizontal for the row split, using the row offset and the row conversion
        /// methods of TextMetrics.
        /// </summary>
        public double SplitVertical
        {
            get
            {
                this.VerifyWorksheet();
                if (this.Split.Rows == 0)
                {
                    return 0;
                }
                TextMetrics metrics = this.GetMetrics();
                if (!this.IsFrozen())
                {
                    return metrics.ToPointGap(Math.Max(this.Split.Rows - this.ComputeLeftColumnOffset(), 20));
                }
                return metrics.ToPointGapFromTwips(this.owner.GetRowSpan(metrics, this.GetTopRow(), (this.GetTopRow() + this.Split.Rows) - 1));
            }
            set
            {
                this.VerifyWorksheet();
                int rows = this.GetMetrics().ToTwipsFromHeight(value);
                if (rows > 0)
                {
                    rows += this.ComputeLeftColumnOffset();
                }
                if ((this.Split.Rows != rows) || this.IsFrozen())
                {
                    if (((ushort) rows) == rows)
                    {
                        this.SetFrozen(false);
                        this.SetShowOutline(false);
                        this.Split.Rows = (ushort) rows;
                        if (this.Split.Rows != 0)
                        {
                            int firstRow;
                            int lastRow;
                            this.ComputeRowSplit(out firstRow, out lastRow);
                            this.Split.SetTopOffset(lastRow);
                        }
                        this.UpdatePaneLayout();
                        this.CreateRowSplitPanes();
                        this.NotifyChange(CheckState2.Split);
                        return;
                    }
                    throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Returns 0 unless the bit read by IsShowZeros is set. Otherwise it returns, in twips, the
        /// width of the number leftColumn, after first raising leftColumn to at least topRow.
        /// </summary>
        private int ComputeTopRowOffset()
        {
            if (!this.IsShowZeros())
            {
                return 0;
            }
            if (this.leftColumn < this.topRow)
            {
                this.leftColumn = this.topRow;
            }
            TextMetrics metrics = this.GetMetrics();
            return metrics.ToTwips(metrics.GetNumberWidth(this.leftColumn));
        }

        /// <summary>
        /// Returns 0 unless the bit read by IsShowZeros is set. Otherwise it returns LabelWidth
        /// from the metrics, as a twips height.
        /// </summary>
        private int ComputeLeftColumnOffset()
        {
            TextMetrics metrics = this.GetMetrics();
            if (!this.IsShowZeros())
            {
                return 0;
            }
            return metrics.ToTwipsHeight(metrics.LabelWidth());
        }

        /// <summary>
        /// Adds column widths in pixels, starting at the left column, until the total reaches the
        /// split target. The target is the stored twips minus the header offset, at least 20,
        /// turned into pixels. It returns how many columns the split covers. Example: with 64-pixel
        /// columns from column 0 and a target of 100, column 1 overshoots by 28, less than half of
        /// 64. So it returns 2, with firstColumn 2 and lastColumn 1. With a target of 70, the
        /// overshoot of 58 is half or more, so it returns 1.
        /// </summary>
        internal int ComputeColumnSplit(out int firstColumn, out int lastColumn)
        {
            firstColumn = lastColumn = this.GetLeftColumn();
            int column = this.GetLeftColumn();
            int total = 0;
            int width;
            TextMetrics metrics = this.GetMetrics();
            int target = metrics.TwipsToPixelsX(Math.Max(this.Split.Columns - this.ComputeTopRowOffset(), 20));
            while (column < 0x3fff)
            {
                total += width = this.owner.GetColumnPixels(metrics, column);
                int excess = total - target;
                if (excess < 0)
                {
                    column++;
                    continue;
                }
                // On an exact fit, the split falls between columns, so both outputs are the next
                // column. On an overshoot, lastColumn stays on the column the split line cuts
                // through.
                firstColumn = lastColumn = column + 1;
                if (excess != 0)
                {
                    lastColumn--;
                    // If half or more of the cut column lies past the line, that column is not
                    // counted.
                    if (excess >= width / 2)
                    {
                        column--;
                    }
                }
                break;
            }
            return (column - this.GetLeftColumn()) + 1;
        }

        /// <summary>
        /// Same search as ComputeColumnSplit, done with row heights, the row offset, and a row
        /// limit of 0xfffff.
        /// </summary>
        internal int ComputeRowSplit(out int firstRow, out int lastRow)
        {
            firstRow = lastRow = this.GetTopRow();
            int row = this.GetTopRow();
            int total = 0;
            int height;
            TextMetrics metrics = this.GetMetrics();
            int target = metrics.TwipsToPixelsY(Math.Max(this.Split.Rows - this.ComputeLeftColumnOffset(), 20));
            while (row < 0xfffff)
            {
                total += height = this.owner.GetRowPixels(metrics, row);
                int excess = total - target;
                if (excess < 0)
                {
                    row++;
                    continue;
                }
                firstRow = lastRow = row + 1;
                if (excess != 0)
                {
                    lastRow--;
                    if (excess >= height / 2)
                    {
                        row--;
                    }
                }
                break;
            }
            return (row - this.GetTopRow()) + 1;
        }

        /// <summary>
        /// Raises a View change only when the view actually changes.
        /// </summary>
        public SpreadsheetGear.WindowView View
        {
            get { return this.GetWindowView(); }
            set
            {
                this.VerifyWorksheet();
                if (this.GetWindowView() != value)
                {
                    this.SetWindowView(value);
                    this.NotifyChange(CheckState2.View);
                }
            }
        }

        public SpreadsheetGear.IRange RangeSelection
        {
            get { return this.GetActiveRange(); }
            // The active cell becomes the range itself when it is one cell, and otherwise the
            // range's top-left cell, with area index 0. This only happens when the cell or the
            // range differs, or when shapes are selected.
            set
            {
                this.VerifyWorksheet();
                RangeTarget range = (RangeTarget) value;
                int row = range.Row;
                int column = range.Column;
                RangeTarget activeCell = this.GetActiveCell();
                if ((activeCell.Row != row) || (activeCell.Column != column) || !this.GetActiveRange().IsSameRange(range) || (this.SelectedShapes != null))
                {
                    this.ActivePane2.Assign(range.IsSingleCell() ? range : new RangeTarget(this.owner, row, column), 0, range, true);
                    this.NotifyChange(CheckState2.Selection);
                }
            }
        }

        /// <summary>
        /// Always replaces the selection and never merges it.
        /// </summary>
        public SpreadsheetGear.Shapes.IShapeRange ShapeSelection
        {
            get { return this.SelectedShapes; }
            set
            {
                this.VerifyWorksheet();
                this.SetSelection(value, true);
            }
        }

        /// <summary>
        /// A null or empty list clears the shape selection. Otherwise a ShapeFilter over the
        /// sheet's shapes is created.
        /// </summary>
        internal void SetShapeSelection(System.Collections.Generic.List<DrawingContainer.ShapeImpl> shapes)
        {
            if ((shapes != null) && (shapes.Count != 0))
            {
                this.SelectedShapes = new ShapeFilter(this.owner, shapes);
                return;
            }
            this.SelectedShapes = null;
        }

        /// <summary>
        /// Runs only when the selected shapes are locked, or their locked state is mixed. It keeps
        /// only the shapes whose Locked is false. If none are left, the selection becomes null. The
        /// Selection change is raised in that case even if nothing was removed.
        /// </summary>
        internal void RemoveHiddenShapes()
        {
            if (this.SelectedShapes == null)
            {
                return;
            }
            if (this.SelectedShapes.Locked || !this.SelectedShapes.LockedDefined)
            {
                int count = this.SelectedShapes.Count;
                System.Collections.Generic.List<DrawingContainer.ShapeImpl> unlocked = new System.Collections.Generic.List<DrawingContainer.ShapeImpl>();
                for (int i = 0; i < count; i++)
                {
                    SpreadsheetGear.Shapes.IShape shape = this.SelectedShapes[i];
                    if (!shape.Locked)
                    {
                        unlocked.Add((DrawingContainer.ShapeImpl) shape);
                    }
                }
                this.SetShapeSelection(unlocked);
                this.NotifyChange(CheckState2.Selection);
            }
        }

        /// <summary>
        /// Only the bits in DefaultFlags are returned. Split is a struct, so the caller gets a
        /// copy.
        /// </summary>
        internal void GetFlagsAndSplit(out SheetFlags flags, out SplitState split)
        {
            flags = this.ViewFlags2 & SheetFlags.DefaultFlags;
            split = this.Split;
        }

        internal void SetFlagsAndSplit(SheetFlags flags, SplitState split)
        {
            bool changed = false;
            // Bits inside the 0xfe20 mask are kept from the current flags. All other bits come
            // only from flags.
            SheetFlags newFlags = (this.ViewFlags2 & (SheetFlags) 0xfe20) | flags;
            if (newFlags != this.ViewFlags2)
            {
                this.ViewFlags2 = newFlags;
                changed = true;
            }
            // A single All change is raised when either the flags or the split differ, and none
            // when both are the same.
            if (!this.Split.IsSameSplit(ref split))
            {
                this.Split = split;
                changed = true;
            }
            if (changed)
            {
                this.NotifyChange(CheckState2.All);
            }
        }

        /// <summary>
        /// Copies every view setting from source when any compared value differs. The cells, ranges
        /// and shapes are compared by reference. The pane cache is rebuilt to match source slot for
        /// slot: a pane is created where source has one, and dropped where source has none. The
        /// active pane is then chosen by source's pane kind.
        /// </summary>
        internal void CopyFrom(BoundsState source)
        {
            if ((object) this.GetActiveCell() != (object) source.GetActiveCell()
                || this.GetActiveAreaIndex() != source.GetActiveAreaIndex()
                || (object) this.GetActiveRange() != (object) source.GetActiveRange()
                || (object) this.SelectedShapes != (object) source.SelectedShapes
                || this.ActivePane2.State() != source.ActivePane2.State()
                || this.ViewFlags2 != source.ViewFlags2
                || this.HeaderWidth != source.HeaderWidth
                || this.LayoutFlags != source.LayoutFlags
                || !this.Split.IsSameSplit(ref source.Split)
                || this.GetTopRow() != source.GetTopRow()
                || this.GetLeftColumn() != source.GetLeftColumn()
                || this.ZoomPercent != source.ZoomPercent)
            {
                this.ViewFlags2 = source.ViewFlags2;
                this.HeaderWidth = source.HeaderWidth;
                this.LayoutFlags = source.LayoutFlags;
                this.Split = source.Split;
                this.SetTopRow(source.GetTopRow());
                this.SetLeftColumn(source.GetLeftColumn());
                this.ZoomPercent = source.ZoomPercent;
                for (int i = 0; i < this.paneCache.Length; i++)
                {
                    Pane sourcePane = source.paneCache[i];
                    if (sourcePane != null)
                    {
                        if (this.paneCache[i] == null)
                        {
                            this.paneCache[i] = new Pane(this, (ViewFlags) i);
                        }
                        // The pane is copied into its existing object, so references already held
                        // to this window's panes stay valid.
                        this.paneCache[i].CopyFrom(sourcePane);
                    }
                    else
                    {
                        this.paneCache[i] = null;
                    }
                }
                this.SetActivePane(source.ActivePane2.State());
                // Shapes belong to one sheet, so the shape selection is copied only when both
                // windows show the same worksheet. Otherwise it is cleared.
                if ((object) this.owner == (object) source.owner)
                {
                    this.SelectedShapes = source.SelectedShapes;
                }
                else
                {
                    this.SelectedShapes = null;
                }
                this.NotifyChange(CheckState2.All);
            }
        }

        /// <summary>
        /// The metrics depend on the bit read by IsShowGridlines and on the current zoom. So every
        /// twips, pixel or point conversion here changes when either of them changes.
        /// </summary>
        internal TextMetrics GetMetrics()
        {
            return this.owner.GetTextMetrics(this.IsShowGridlines(), this.Zoom);
        }

        /// <summary>
        /// Passes this window and the kind of change to the owning sheet.
        /// </summary>
        internal void NotifyChange(CheckState2 change)
        {
            this.owner.OnWindowInfoChanged((SpreadsheetGear.IWorksheetWindowInfo) this, change);
        }

        /// <summary>
        /// If any of the given shapes is selected, the whole shape selection is cleared, not just
        /// the matching shapes. Notification is optional so the caller can raise its own.
        /// </summary>
        internal void RemoveShapes(ISelectableShapeCollection shapes, bool notify)
        {
            if (this.SelectedShapes == null)
            {
                return;
            }
            for (int i = 0; i < shapes.Count; i++)
            {
                if (this.SelectedShapes.ContainsShape(shapes.Item2(i)))
                {
                    this.SelectedShapes = null;
                    if (notify)
                    {
                        this.NotifyChange(CheckState2.Selection);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// After a row split, the bottom-left Frozen pane starts at the first lower row in the left
        /// column. If columns are split too, the bottom-right Normal pane starts at the lower row
        /// and the right-hand column.
        /// </summary>
        internal void CreateRowSplitPanes()
        {
            if (this.Split.Rows != 0)
            {
                RangeTarget cell = new RangeTarget(this.owner, this.Split.GetTopOffset(), this.GetLeftColumn());
                this.GetPane(ViewFlags.Frozen).Assign(cell, 0, cell, true);
                if (this.Split.Columns != 0)
                {
                    cell = new RangeTarget(this.owner, this.Split.GetTopOffset(), this.Split.GetLeftOffset());
                    this.GetPane(ViewFlags.Normal).Assign(cell, 0, cell, true);
                }
            }
        }

        /// <summary>
        /// After a column split, the top-right Split pane starts at the top row in the first
        /// right-hand column. The bottom-right pane is then set as in CreateRowSplitPanes.
        /// </summary>
        internal void CreateColumnSplitPanes()
        {
            if (this.Split.Columns != 0)
            {
                RangeTarget cell = new RangeTarget(this.owner, this.GetTopRow(), this.Split.GetLeftOffset());
                this.GetPane(ViewFlags.Split).Assign(cell, 0, cell, true);
                if (this.Split.Rows != 0)
                {
                    cell = new RangeTarget(this.owner, this.Split.GetTopOffset(), this.Split.GetLeftOffset());
                    this.GetPane(ViewFlags.Normal).Assign(cell, 0, cell, true);
                }
            }
        }

        //Nested Types

        internal struct SplitState
        {
            //Fields

            private int topOffset;
            /// <summary>
            /// First column of the right-hand panes, held in 16 bits, so SetLeftOffset cuts larger
            /// values.
            /// </summary>
            private short leftOffset;
            /// <summary>
            /// A frozen column count, or the split position in twips when not frozen.
            /// </summary>
            internal int Columns;
            /// <summary>
            /// A frozen row count, or the split position in twips when not frozen.
            /// </summary>
            internal int Rows;

            //Methods

            internal bool IsSameSplit(ref SplitState other)
            {
                // Two splits match only when all four values are equal.
                return (this.GetLeftOffset() == other.GetLeftOffset()) && (this.GetTopOffset() == other.GetTopOffset()) && (this.Columns == other.Columns) && (this.Rows == other.Rows);
            }

            internal int GetLeftOffset()
            {
                return this.leftOffset;
            }

            internal void SetLeftOffset(int value)
            {
                this.leftOffset = (short) value;
            }

            internal int GetTopOffset()
            {
                return this.topOffset;
            }

            internal void SetTopOffset(int value)
            {
                this.topOffset = value;
            }
        }

        internal partial class Pane : SpreadsheetGear.IPane
        {
            //Fields

            private RangeTarget paneCell;
            /// <summary>
            /// Whether the pane is on the left or right and top or bottom follows from this kind.
            /// FrozenSplit is top-left, Split is top-right, Frozen is bottom-left and Normal is
            /// bottom-right.
            /// </summary>
            private ushort paneFlags;
            private ViewFlags position;
            private RangeTarget anchorCell;
            /// <summary>
            /// The window state that owns this pane. Scroll reads and writes go to that shared
            /// state, not to the pane.
            /// </summary>
            private BoundsState owner;
            private int cachedIndex;

            //Methods

            internal Pane(BoundsState owner, ViewFlags position)
            {
                this.owner = owner;
                this.position = position;
                // Every new pane starts with an anchor cell at row 0, column 0.
                this.Initialize(this.anchorCell = new RangeTarget(owner.owner, 0, 0));
            }

            //Properties

            public int Index
            {
                get
                {
                    this.Refresh();
                    // The index depends on the current split, so it can change when the split
                    // changes.
                    return this.owner.GetPaneIndex(this.position);
                }
            }

            public int ScrollColumn
            {
                get
                {
                    this.Refresh();
                    // Left-hand panes share the sheet's left column. Right-hand panes read the
                    // split's left offset.
                    if (!this.IsLeftPane())
                    {
                        return this.owner.Split.GetLeftOffset();
                    }
                    return this.owner.GetLeftColumn();
                }
                set
                {
                    this.Refresh();
                    if (value != this.ScrollColumn)
                    {
                        RangeUtil.CheckColumn(value);
                        if (this.IsLeftPane())
                        {
                            // For a left-hand pane in a frozen view, no column is stored, though a
                            // Scroll change is still raised.
                            if (!this.owner.IsFrozen())
                            {
                                this.owner.SetLeftColumn(value);
                            }
                        }
                        else
                        {
                            this.owner.Split.SetLeftOffset(value);
                        }
                        this.owner.NotifyChange(CheckState2.Scroll);
                    }
                }
            }

            public int ScrollRow
            {
                get
                {
                    this.Refresh();
                    // Top panes share the sheet's top row. Lower panes read the split's top
                    // offset.
                    if (!this.IsTopPane())
                    {
                        return this.owner.Split.GetTopOffset();
                    }
                    return this.owner.GetTopRow();
                }
                set
                {
                    this.Refresh();
                    if (value != this.ScrollRow)
                    {
                        RangeUtil.CheckRow(value);
                        if (this.IsTopPane())
                        {
                            if (!this.owner.IsFrozen())
                            {
                                this.owner.SetTopRow(value);
                            }
                        }
                        else
                        {
                            this.owner.Split.SetTopOffset(value);
                        }
                        this.owner.NotifyChange(CheckState2.Scroll);
                    }
                }
            }

            //Methods

            public void Activate()
            {
                this.Refresh();
                // Does nothing if the pane is already active or the view is frozen. Otherwise it
                // makes this pane active, redraws the windows, and raises an ActivePane change.
                if ((this.owner.ActivePane2 != this) && !this.owner.IsFrozen())
                {
                    this.owner.ActivePane2 = this;
                    this.owner.owner.InvalidateWindows();
                    this.owner.NotifyChange(CheckState2.ActivePane);
                }
            }

            internal bool IsLeftPane()
            {
                return (this.position == ViewFlags.FrozenSplit) || (this.position == ViewFlags.Frozen);
            }

            internal bool IsTopPane()
            {
                return (this.position == ViewFlags.FrozenSplit) || (this.position == ViewFlags.Split);
            }

            internal RangeTarget GetPaneCell()
            {
                // Returns Range() when it is not null, and MergedArea() otherwise.
                return (this.Range() ?? this.MergedArea());
            }
        }
    }
}
