/*
 * Implements the cell-level operations of a worksheet range: reading and writing values and text,
 * setting alignment and wrap flags cell by cell, autofill and data series, fill
 * down/up/left/right, autofilter, autofit, clearing and copying. Members that change cells
 * generally start with CheckValid and a _CheckModifyOrFormat guard. They then work on the owning
 * sheet through CellCursor, CopyCells or its clear methods, and finish with _DoAction carrying a
 * PageState for the kind of change made. Multi-area ranges are walked area by area through
 * GetArea2/AreaCount2 or AreaEnumerator, while several getters and fills look only at the first
 * area held in the area field. Batches of copies are bracketed by sheet.Changes.BeginUpdate and
 * EndUpdate in try/finally, so the two calls stay paired even when a copy throws.
 */
using System;
using SpreadsheetGear;

internal partial class Worksheet2
{
  internal partial class RangeImpl
  {
    /// <summary>
    /// Copies the protection settings of template onto each cell of the range whose protection
    /// differs, and returns true when at least one cell was changed. Cells that already match are
    /// left untouched.
    /// </summary>
    internal bool SetLockFlag(CellRecord template)
    {
      bool changed = false;
      CellCursor cursor = new CellCursor(this, false);
      while (true)
      {
        CellRecord record = cursor.GetCurrentCell();
        if (record == null)
          break;
        if (!record.ProtectionEquals(template))
        {
          // CurrentArea hands back the record to write into; the record from GetCurrentCell is
          // used only for the comparison.
          record = cursor.CurrentArea();
          record.CopyProtection(template);
          // Clears the inherited flag so the cell holds its own copy of the protection settings.
          record.SetProtectionInherited(false);
          changed = true;
        }
        // Flush runs on every pass, changed or not; the loop ends only when GetCurrentCell returns
        // null, so this call is what moves the cursor on.
        cursor.Flush();
      }
      return changed;
    }

    public bool StyleDefined
    {
      get
      {
        return _GetFormat().Dirty();
      }
    }

    public string Text
    {
      get
      {
        CheckValid();
        // Only a single-cell range yields text; any other range returns null rather than the text
        // of its top-left cell.
        if (IsSingleCellArea())
          return sheet.GetResultText(area.FirstRow(), area.FirstColumn(), true);
        return null;
      }
    }

    public IValidation Validation
    {
      get
      {
        // A new ValidationImpl is created on every access, so two reads give different objects
        // bound to the same range.
        return new ValidationImpl(this);
      }
    }

    public bool ValidationDefined
    {
      get
      {
        CheckValid();
        // The sheet's Hyperlinks collection holds its data validations; true when each rule
        // that touches the range covers all of it.
        return sheet.Hyperlinks.CoversAllCells(this);
      }
    }

    /// <summary>
    /// Copies the top-left cell of the first area into every area of the range; the Value setter
    /// uses it after a scalar has been written to that cell. isFormula is passed on to CopyCells,
    /// and action is updated by reference so the caller's _DoAction sees the final state.
    /// </summary>
    private void WriteCells(bool isFormula, ref PageState action)
    {
      int row = area.FirstRow();
      int column = area.FirstColumn();
      int index = 0;
      do
      {
        Range2 target = GetArea2(index);
        // An area that is exactly the source cell is skipped, since the value is already there.
        if (target.FirstRow() != row || target.LastRow() != row || target.FirstColumn() != column || target.LastColumn() != column)
        {
          // Each area's copy sits inside its own BeginUpdate/EndUpdate pair; the finally keeps
          // them paired if CopyCells throws.
          sheet.Changes.BeginUpdate();
          try
          {
            if (!sheet.FilterMode)
            {
              sheet.CopyCells(sheet, row, column, row, column, target.FirstRow(), target.FirstColumn(), target.LastRow(), target.LastColumn(), false, isFormula, false, true, true, false, false, PasteOperation.None, false, ref action, false, false, false, false, false);
            }
            else
            {
              // With filtering on, FilterMode is switched off for the copies and restored in the
              // finally below, and the target is filled run by run instead of in one copy.
              sheet.FilterMode = false;
              int firstRow = target.FirstRow();
              int lastRow = target.LastRow();
              try
              {
                // runEnd starts one row above the target, so the first scan begins at firstRow;
                // each TryScanRowsForward call reports the next run as runStart..runEnd and the
                // next scan resumes after it. Example: for target rows 10 to 20, reported runs
                // 10..12 and 15..20 give two copies, and the loop stops once runEnd reaches 20 or
                // a scan fails.
                int runStart = 0;
                int runEnd = firstRow - 1;
                while (runEnd < lastRow)
                {
                  if (!sheet.TryScanRowsForward(runEnd + 1, lastRow, ref runStart, ref runEnd))
                    break;
                  sheet.CopyCells(sheet, row, column, row, column, runStart, target.FirstColumn(), runEnd, target.LastColumn(), false, isFormula, false, true, true, false, false, PasteOperation.None, false, ref action, false, false, false, false, false);
                }
              }
              finally
              {
                sheet.FilterMode = true;
              }
            }
          }
          finally
          {
            sheet.Changes.EndUpdate();
          }
        }
        ++index;
      }
      while (index < AreaCount2());
    }

    /// <summary>
    /// Builds a row-by-column snapshot of the first area only, with element [i, j] taken from cell
    /// (FirstRow + i, FirstColumn + j); other areas are not read. Example: area rows 3..4, columns
    /// 1..3 gives a 2x3 array whose [1, 2] is cell (4, 3).
    /// </summary>
    private object[,] ReadValues()
    {
      object[,] objArray = new object[area.RowCount(), area.ColumnCount()];
      for (int index1 = 0; index1 < area.RowCount(); ++index1)
      {
        for (int index2 = 0; index2 < area.ColumnCount(); ++index2)
          objArray[index1, index2] = sheet.GetCellValue(area.FirstRow() + index1, area.FirstColumn() + index2);
      }
      return objArray;
    }

    public object Value
    {
      get
      {
        CheckValid();
        // A single cell yields the bare value; any larger area yields the object[,] built by
        // ReadValues.
        if (area.IsSingleCell())
          return sheet.GetCellValue(area.FirstRow(), area.FirstColumn());
        return ReadValues();
      }
      set
      {
        CheckValid();
        _CheckModifyOrFormat(true, false, false, true);
        // Starts as Value1; WriteCells may change it by reference before it is handed to
        // _DoAction.
        PageState action = PageState.Value1;
        int row = area.FirstRow();
        int column = area.FirstColumn();
        bool isFormula;
        if (IsSingleCellArea())
        {
          sheet.SetObjectValue(row, column, value, out isFormula, this);
        }
        else
        {
          // A 2-D array is spread over the first area cell by cell from [0, 0]. It must be at
          // least as large as the area in both dimensions, or indexing throws
          // IndexOutOfRangeException; surplus elements are ignored.
          object[,] objArray = value as object[,];
          if (objArray != null)
          {
            for (int index1 = 0; index1 < area.RowCount(); ++index1)
            {
              for (int index2 = 0; index2 < area.ColumnCount(); ++index2)
                sheet.SetObjectValue(row + index1, column + index2, objArray[index1, index2], out isFormula, this);
            }
          }
          else
          {
            // Any other value, including null or a 1-D array, is written once into the top-left
            // cell and then copied to the rest of every area, so the copies take the formula or
            // value form that SetObjectValue reported.
            sheet.SetObjectValue(row, column, value, out isFormula, this);
            WriteCells(isFormula, ref action);
          }
        }
        _DoAction(action);
      }
    }

    public SpreadsheetGear.ValueType ValueType
    {
      get
      {
        CheckValid();
        // The type is read through the column context at Column for row Row, so a single cell
        // decides the result.
        return sheet.GetColumnContext(Column).GetValueType(Row);
      }
    }

    public VAlign VerticalAlignment
    {
      get
      {
        return _GetFormat().VerticalAlignment();
      }
      set
      {
        CheckValid();
        _CheckModifyOrFormat(false, false, false, true);
        // The value is rejected before any cell is touched, so a bad value leaves the range
        // unchanged.
        if (!MetricsProvider.IsValid(value))
          throw new ArgumentException("VerticalAlignment");
        bool flag = false;
        CellCursor cursor = new CellCursor(this, false);
        while (cursor.GetCurrentCell() != null)
        {
          // A cell is rewritten when its alignment differs or when alignment is not yet marked
          // defined, so setting the value a cell already shows still marks it defined.
          if (cursor.GetCurrentCell().VerticalAlignment() != value || !cursor.GetCurrentCell().AlignmentDefined())
          {
            CellRecord record = cursor.CurrentArea();
            record.SetVerticalAlignment(value);
            record.SetAlignmentDefined(true);
            flag = true;
          }
          cursor.Flush();
        }
        // No change action is raised when every cell already held the value with alignment
        // defined.
        if (!flag)
          return;
        _DoAction(PageState.Value2);
      }
    }

    public bool VerticalAlignmentDefined
    {
      get
      {
        return _GetFormat().Wrapping();
      }
    }

    public double Width
    {
      get
      {
        CheckValid();
        // The exact combined width of the first area's columns, measured with this range's text
        // metrics; rows play no part.
        return sheet.GetColumnsWidthExact(GetTextMetrics(), area.FirstColumn(), area.LastColumn());
      }
    }

    IWorkbookSet IRange.WorkbookSet
    {
      get
      {
        return sheet.GetWorkbookSet();
      }
    }

    /// <summary>
    /// Returns the same object as IRange.WorkbookSet, typed as CalcEngine for internal callers.
    /// </summary>
    internal CalcEngine GetWorkbookSet()
    {
      return sheet.GetWorkbookSet();
    }

    IWorksheet IRange.Worksheet
    {
      get
      {
        return sheet;
      }
    }

    internal Worksheet2 GetWorksheet()
    {
      return sheet;
    }

    public bool WrapText
    {
      get
      {
        return _GetFormat().Rotated();
      }
      set
      {
        CheckValid();
        _CheckModifyOrFormat(false, false, false, true);
        bool flag = false;
        CellCursor cursor = new CellCursor(this, false);
        while (cursor.GetCurrentCell() != null)
        {
          // Same rule as the VerticalAlignment setter: a cell is rewritten when its wrap flag
          // differs or its alignment is not marked defined.
          if (cursor.GetCurrentCell().WrapText() != value || !cursor.GetCurrentCell().AlignmentDefined())
          {
            CellRecord record = cursor.CurrentArea();
            record.SetWrapText(value);
            record.SetAlignmentDefined(true);
            flag = true;
          }
          cursor.Flush();
        }
        if (!flag)
          return;
        // Unlike the vertical alignment setter, a wrap change also runs _RemoteDependentUpdate
        // before the change action.
        _RemoteDependentUpdate();
        _DoAction(PageState.Value2);
      }
    }

    public bool WrapTextDefined
    {
      get
      {
        return _GetFormat().Vertical();
      }
    }

    /// <summary>
    /// Makes the cell at Row, Column the active cell. Selection work is skipped only when that cell
    /// is already active and no shapes are selected; SetWindowInfo with Show runs in every case.
    /// </summary>
    public void Activate()
    {
      CheckValid();
      _CheckActivatable();
      RangeCache windowInfo = sheet.CellGrid;
      RangeImpl sel = windowInfo.ActiveCellRange();
      int row = Row;
      int column = Column;
      if (sel.Row != row || sel.Column != column || windowInfo.SelectedShapes != null)
      {
        // A single-cell range is reused as is; otherwise a new one-cell range at Row, Column is
        // made.
        sel = IsSingleCellArea() ? this : new RangeImpl(sheet, row, column);
        RangeImpl range = windowInfo.GetPaneRange();
        int active = windowInfo.ActiveAreaIndex();
        // If the range from GetPaneRange holds the cell, it is kept and _ContainsRef may update
        // active to the index of the area holding it; otherwise the selection becomes the single
        // cell with active reset to 0.
        if (!range._ContainsRef(row, column, ref active))
        {
          range = sel;
          active = 0;
        }
        windowInfo.ApplySelection(range, sel, active, true);
      }
      sheet.SetWindowInfo(windowInfo, WorksheetWindowAction.Show);
    }

    /// <summary>
    /// One comment per cell: a call on a cell that already has one throws InvalidOperationException
    /// naming its address. Position and size come from the sheet for that cell, and the comment is
    /// created as a shape anchored to it.
    /// </summary>
    public IComment AddComment(string text)
    {
      CheckValid();
      _OnlySingleCellAcceptable();
      if (Comment != null)
        throw new InvalidOperationException(Address + " already contains a comment");
      int row = Row;
      int col = Column;
      double left;
      double top;
      double width;
      double height;
      sheet.GetCommentBounds(row, col, out left, out top, out width, out height);
      return sheet.GetShapes().CreateCommentShape(text, row, col, left, top, width, height);
    }

    /// <summary>
    /// Extends the single-area source into destination, which must share a corner with it and grow
    /// in one direction. The destination is trimmed to the part outside the source, then filled by
    /// copying (FillCopy, FillFormats) or by FillSeriesOp for the series, date and trend types.
    /// </summary>
    public void AutoFill(IRange destination, AutoFillType autoFillType)
    {
      CheckValid();
      _OnlySingleSelectionAcceptable();
      _OnlySame(destination);
      RangeImpl range = (RangeImpl) destination;
      range._OnlySingleSelectionAcceptable();
      Range2 arange = range.area;
      bool valid = false;
      FillSeriesOp.FillDirection direction = FillSeriesOp.FillDirection.Down;
      // Shared top-left corner: a taller destination with the same last column fills Down; a wider
      // one with the same last row fills Right2. Example: source rows 0..1 and destination rows
      // 0..5, both in column 0, trims arange to rows 2..5 with direction Down.
      if (area.FirstRow() == arange.FirstRow() && area.FirstColumn() == arange.FirstColumn())
      {
        if (arange.LastRow() > area.LastRow())
        {
          arange.FirstRow(area.LastRow() + 1);
          if (arange.LastColumn() == area.LastColumn())
            valid = true;
        }
        else if (arange.LastRow() == area.LastRow() && arange.LastColumn() > area.LastColumn())
        {
          arange.FirstColumn(area.LastColumn() + 1);
          valid = true;
          direction = FillSeriesOp.FillDirection.Right2;
        }
      }
      else if (area.LastRow() == arange.LastRow() && area.LastColumn() == arange.LastColumn())
      {
        // Shared bottom-right corner: a destination reaching higher with the same first column
        // fills Up; one reaching further left with the same first row fills Left2.
        if (arange.FirstRow() < area.FirstRow())
        {
          arange.LastRow(area.FirstRow() - 1);
          if (arange.FirstColumn() == area.FirstColumn())
            valid = true;
          direction = FillSeriesOp.FillDirection.Up;
        }
        else if (arange.FirstRow() == area.FirstRow() && arange.FirstColumn() < area.FirstColumn())
        {
          arange.LastColumn(area.FirstColumn() - 1);
          valid = true;
          direction = FillSeriesOp.FillDirection.Left2;
        }
      }
      // Any other shape throws, including a destination equal to the source, since it extends in
      // no direction.
      if (!valid)
        throw new ArgumentException("AutoFill destination must contain source and extend it either down or right.");
      // Trend fills are checked and invalidated on the source area; every other fill on the
      // trimmed destination.
      if (autoFillType == AutoFillType.GrowthTrend || autoFillType == AutoFillType.LinearTrend)
      {
        _CheckModifyOrFormat(true, false, false, true);
        sheet.InvalidateRange(area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn());
      }
      else
      {
        sheet.CheckRangeEdit(true, false, false, true, arange.FirstRow(), arange.FirstColumn(), arange.LastRow(), arange.LastColumn());
        sheet.InvalidateRange(arange.FirstRow(), arange.FirstColumn(), arange.LastRow(), arange.LastColumn());
      }
      DataSeriesType type = DataSeriesType.AutoFill;
      DataSeriesDate dateUnit = DataSeriesDate.Day;
      bool flag1 = false;
      bool trend = false;
      switch (autoFillType)
      {
        case AutoFillType.FillCopy:
          PageState action = PageState.Value0;
          // Down and Right2 copy the source straight into arange. For Up and Left2 the repeat must
          // end flush against the source, so the leftover rows or columns are copied separately.
          switch (direction)
          {
            case FillSeriesOp.FillDirection.Down:
            case FillSeriesOp.FillDirection.Right2:
              sheet.CopyCells(sheet, area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(), arange.FirstRow(), arange.FirstColumn(), arange.LastRow(), arange.LastColumn(), true, false, false, true, true, false, false, PasteOperation.None, false, ref action, false, true, true, true, false);
              break;
            case FillSeriesOp.FillDirection.Up:
              // Example: a 3-row source and 7-row arange give num1 = 1; rows FirstRow+1..LastRow
              // take two whole copies, and the single top row takes the source's last row. When
              // arange is no taller than the source, only the second copy runs.
              int num1 = arange.RowCount() % area.RowCount();
              if (arange.RowCount() > num1)
                sheet.CopyCells(sheet, area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(), arange.FirstRow() + num1, arange.FirstColumn(), arange.LastRow(), arange.LastColumn(), true, false, false, true, true, false, false, PasteOperation.None, false, ref action, false, true, true, true, false);
              if (num1 != 0)
                sheet.CopyCells(sheet, area.FirstRow() + (area.RowCount() - num1), area.FirstColumn(), area.LastRow(), area.LastColumn(), arange.FirstRow(), arange.FirstColumn(), arange.FirstRow() + num1 - 1, arange.LastColumn(), true, false, false, true, true, false, false, PasteOperation.None, false, ref action, false, true, true, true, false);
              break;
            default:
              // Left2 mirrors the Up case with columns: num2 is the leftover column count, filled
              // from the source's rightmost columns.
              int num2 = arange.ColumnCount() % area.ColumnCount();
              if (arange.ColumnCount() > num2)
                sheet.CopyCells(sheet, area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(), arange.FirstRow(), arange.FirstColumn() + num2, arange.LastRow(), arange.LastColumn(), true, false, false, true, true, false, false, PasteOperation.None, false, ref action, false, true, true, true, false);
              if (num2 != 0)
                sheet.CopyCells(sheet, area.FirstRow(), area.FirstColumn() + (area.ColumnCount() - num2), area.LastRow(), area.LastColumn(), arange.FirstRow(), arange.FirstColumn(), arange.LastRow(), arange.FirstColumn() + num2 - 1, true, false, false, true, true, false, false, PasteOperation.None, false, ref action, false, true, true, true, false);
              break;
          }
          flag1 = true;
          break;
        case AutoFillType.FillDays:
          type = DataSeriesType.Chronological;
          dateUnit = DataSeriesDate.Day;
          break;
        case AutoFillType.FillDefault:
          type = DataSeriesType.AutoFill;
          break;
        case AutoFillType.FillFormats:
          // Formats are copied onto the full destination passed in, not onto the trimmed arange.
          Copy(destination, PasteType.Formats, PasteOperation.None, false, false);
          flag1 = true;
          break;
        case AutoFillType.FillMonths:
          type = DataSeriesType.Chronological;
          dateUnit = DataSeriesDate.Month;
          break;
        // FillSeries and FillValues both map to a linear data series.
        case AutoFillType.FillSeries:
          type = DataSeriesType.DataSeriesLinear;
          break;
        case AutoFillType.FillValues:
          type = DataSeriesType.DataSeriesLinear;
          break;
        case AutoFillType.FillWeekdays:
          type = DataSeriesType.Chronological;
          dateUnit = DataSeriesDate.Weekday;
          break;
        case AutoFillType.FillYears:
          type = DataSeriesType.Chronological;
          dateUnit = DataSeriesDate.Year;
          break;
        // Only the two trend types set trend.
        case AutoFillType.GrowthTrend:
          type = DataSeriesType.Growth;
          trend = true;
          break;
        case AutoFillType.LinearTrend:
          type = DataSeriesType.DataSeriesLinear;
          trend = true;
          break;
      }
      // flag1 marks that a copy already did the work, so the series step is skipped.
      if (!flag1)
      {
        FillSeriesOp dataSeriesCalc = default(FillSeriesOp);
        // If arange still overlaps the source, it is trimmed again to the part beyond the source
        // in the fill direction before the series is computed.
        if (area.OverlapsRange(arange))
        {
          switch (direction)
          {
            case FillSeriesOp.FillDirection.Down:
              if (arange.LastRow() > area.LastRow())
                arange.FirstRow(area.LastRow() + 1);
              break;
            case FillSeriesOp.FillDirection.Right2:
              if (arange.LastColumn() > area.LastColumn())
                arange.FirstColumn(area.LastColumn() + 1);
              break;
            case FillSeriesOp.FillDirection.Up:
              if (arange.FirstRow() < area.FirstRow())
                arange.LastRow(area.FirstRow() - 1);
              break;
            case FillSeriesOp.FillDirection.Left2:
              if (arange.FirstColumn() < area.FirstColumn())
                arange.LastColumn(area.FirstColumn() - 1);
              break;
          }
        }
        dataSeriesCalc.Execute(sheet, area, arange, direction, type, dateUnit, trend);
      }
      // The range flag is cleared over the destination's columns, and the change action is raised
      // on the destination, not on the source.
      sheet.SetRangeFlag(range.area.FirstColumn(), range.area.LastColumn(), false);
      range._DoAction(PageState.Value1);
    }

    private void ThrowIfAutoFilter()
    {
      if (sheet.FilterMode)
        throw new InvalidOperationException("Operation cannot be performed on a worksheet with autofilters enabled.");
    }

    /// <summary>
    /// Fills a series inside the range itself, which acts as both source and target, going down or
    /// right. It refuses to run while an autofilter is on and invalidates the range before
    /// FillSeriesOp writes it.
    /// </summary>
    public void DataSeries(bool fillDown, DataSeriesType type, DataSeriesDate date, double step, double stop, bool trend)
    {
      CheckValid();
      _OnlySingleSelectionAcceptable();
      ThrowIfAutoFilter();
      _CheckModifyOrFormat(true, false, false, true);
      sheet.InvalidateRange(area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn());
      FillSeriesOp dataSeriesCalc = default(FillSeriesOp);
      dataSeriesCalc.Execute(sheet, area, fillDown ? FillSeriesOp.FillDirection.Down : FillSeriesOp.FillDirection.Right2, type, date, step, stop, trend);
      sheet.SetRangeFlag(area.FirstColumn(), area.LastColumn(), false);
      _DoAction(PageState.Value1);
    }

    /// <summary>
    /// Copies the top row down over the rest of the range. A one-row range takes the row above as
    /// its source: rows 4..4 copies row 3 into row 4, while rows 4..8 copies row 4 into rows 5..8.
    /// A one-row range at row 0 has no row above and does nothing.
    /// </summary>
    public void FillDown()
    {
      CheckValid();
      _OnlySingleSelectionAcceptable();
      int row = area.FirstRow();
      int rowLast = area.LastRow();
      if (row == rowLast && row > 0)
        --row;
      if (row >= rowLast)
        return;
      _FillInteriorArea(row, area.FirstColumn(), row, area.LastColumn(), row + 1, area.FirstColumn(), rowLast, area.LastColumn(), true);
    }

    /// <summary>
    /// Copies the rightmost column leftward. A one-column range uses the column to its right as
    /// source, so columns 2..2 copies column 3 into column 2; at column 16383 nothing happens.
    /// </summary>
    public void FillLeft()
    {
      CheckValid();
      _OnlySingleSelectionAcceptable();
      int num1 = area.FirstColumn();
      int num2 = area.LastColumn();
      if (num1 == num2 && num2 < 16383)
        ++num2;
      if (num1 >= num2)
        return;
      _FillInteriorArea(area.FirstRow(), num2, area.LastRow(), num2, area.FirstRow(), num1, area.LastRow(), num2 - 1, false);
    }

    /// <summary>
    /// Mirror of FillDown by columns: the leftmost column is copied right, or for a one-column
    /// range the column to its left is copied in; a one-column range at column 0 does nothing.
    /// </summary>
    public void FillRight()
    {
      CheckValid();
      _OnlySingleSelectionAcceptable();
      int column = area.FirstColumn();
      int num1 = area.LastColumn();
      if (column == num1 && column > 0)
        --column;
      if (column >= num1)
        return;
      _FillInteriorArea(area.FirstRow(), column, area.LastRow(), column, area.FirstRow(), column + 1, area.LastRow(), num1, false);
    }

    /// <summary>
    /// Mirror of FillLeft by rows: the bottom row is copied upward, or for a one-row range the row
    /// beneath it is used, unless the range is already at row 1048575.
    /// </summary>
    public void FillUp()
    {
      CheckValid();
      _OnlySingleSelectionAcceptable();
      int num1 = area.FirstRow();
      int num2 = area.LastRow();
      if (num1 == num2 && num2 < 1048575)
        ++num2;
      if (num1 >= num2)
        return;
      _FillInteriorArea(num2, area.FirstColumn(), num2, area.LastColumn(), num1, area.FirstColumn(), num2 - 1, area.LastColumn(), true);
    }

    /// <summary>
    /// Acts as a toggle: if the sheet already has autofilter state it is removed, whatever this
    /// range covers. Otherwise a filter is created on the first area and refreshed; if no filter
    /// state results, InvalidOperationException is thrown.
    /// </summary>
    public void AutoFilter()
    {
      CheckValid();
      if (sheet.Extension != null)
      {
        sheet.RemoveAutoFilter(true);
        return;
      }
      _OnlySingleSelectionAcceptable();
      sheet.CreateAutoFilter(area);
      if (sheet.Extension != null)
      {
        sheet.Extension.Refresh();
        return;
      }
      throw new InvalidOperationException("Unable to apply an autofilter to the specified range.");
    }

    /// <summary>
    /// Applies the criteria for one field of the filter over the first area, then refreshes the
    /// sheet's filter state.
    /// </summary>
    public void AutoFilter(int field, object criteria1, AutoFilterOperator op, object criteria2, bool visibleDropDown)
    {
      CheckValid();
      _OnlySingleSelectionAcceptable();
      sheet.ApplyAutoFilter(area, field, criteria1, op, criteria2, visibleDropDown);
      sheet.Extension.Refresh();
    }

    /// <summary>
    /// For whole columns, sets each column's width from its widest measured cell. For whole rows,
    /// clears some row flag bits and invalidates CellLevels. Works area by area. The font resource
    /// is reset and acquired once before the loop and released after every area is done.
    /// </summary>
    public void AutoFit()
    {
      CheckValid();
      sheet.CheckDirty();
      CheckRowsOrColumns();
      NotifyRangeChanged(_CompleteRows, _CompleteColumns, false);
      CalculationEngine engine = sheet.Owner.Engine;
      engine.Context.AutoFitFonts.Reset();
      BondFunctions.NumericResult fontPi = engine.Context.AutoFitFonts.Acquire();
      TextMetrics cellMeasurements = GetTextMetrics();
      Range2 ra = area;
      int index1 = 0;
      // Border allowance derived from the metrics' origin width; it is subtracted from the wrap
      // cap and added back when the column is sized.
      double dpiCellTextBorderWidth = cellMeasurements.OriginWidth() * 0.027777777777777776;
      while (true)
      {
        bool hasSpan = sheet.HasEditableSpan(ra.FirstRow(), ra.FirstColumn(), ra.LastRow(), ra.LastColumn());
        if (_CompleteColumns)
        {
          int num1 = -105;
          int num2 = 96;
          for (int columnFirst = ra.FirstColumn(); columnFirst <= ra.LastColumn(); ++columnFirst)
          {
            double num3 = 0.0;
            Calculation2 columnKind = sheet.GetColumnContext(columnFirst);
            // Rows past the column's last stored entry are not scanned, so an empty tail of a
            // whole-column range is never visited.
            int num4 = Math.Min(ra.LastRow(), columnKind.Count() - 1);
            Calculation2.CellPosition step = default(Calculation2.CellPosition);
            for (int row = ra.FirstRow(); row <= num4; ++row)
            {
              // Hidden rows, cells locked in an editable span and center-across-selection cells
              // are left out of the measurement.
              if (!sheet.IsHiddenRow(row))
              {
                CellRecord format = sheet.GetCellRecord(row, columnFirst);
                if (!hasSpan || !sheet.IsSpanLocked(row, columnFirst))
                {
                  if (format.HorizontalAlignment() != HAlign.CenterAcrossSelection)
                  {
                    step.Load(columnKind, row);
                    // Wrapped text is measured with the row height as margin when rotated by ±90
                    // degrees. For other angles except 255, its width is capped at the column's
                    // current width minus the border, so wrapped text never widens the column past
                    // its present size.
                    if (format.WrapText() && step.Kind != Calculation2.EntryKind.Error && columnKind.Evaluate(ref step) == CalcResult.Text)
                    {
                      int angle = format.Rotation();
                      bool flag = Math.Abs(angle) == 90;
                      int rightMargin = flag ? cellMeasurements.TwipsToPixelsY(sheet.CellLevels.GetIndex(row)) : 0;
                      double left;
                      double top;
                      cellMeasurements.MeasureCellContent(columnKind, ref step, format, fontPi, rightMargin, out left, out top, true);
                      if (!flag && angle != 255)
                        left = Math.Min(cellMeasurements.ToPixelsExact(sheet.ProtectionOptions.GetWidth(columnFirst)) - dpiCellTextBorderWidth, left);
                      if (left > num3)
                        num3 = left;
                    }
                    else
                    {
                      double right;
                      double bottom;
                      cellMeasurements.MeasureCellContent(columnKind, ref step, format, fontPi, 0, out right, out bottom, true);
                      AutoFilterState autoFilter = sheet.Extension;
                      if (autoFilter != null && autoFilter.HasButton(row, columnFirst))
                        right += sheet.GetCellBoxSize(cellMeasurements, row, columnFirst, true);
                      if (right > num3)
                        num3 = right;
                    }
                  }
                }
              }
            }
            // A column where nothing was measured keeps its width; otherwise the widest cell plus
            // the border is converted by ScaleToDigits and capped at 65280.
            if (num3 != 0.0)
            {
              int index2 = cellMeasurements.ScaleToDigits(num3 + dpiCellTextBorderWidth);
              sheet.ProtectionOptions.SetWidth(columnFirst, Math.Min(index2, 65280));
              sheet.flags.Invalidate(columnFirst, columnFirst, num1, num2);
            }
          }
        }
        if (_CompleteRows)
        {
          int rowFirst = ra.FirstRow();
          int num5 = -297;
          do
          {
            int firstRow;
            int lastRow;
            int rowFlags;
            // GetRun returns the flag run containing rowFirst; flags are written from rowFirst and
            // the end is clipped to the area, so rows outside the area keep theirs.
            sheet.CellFlags.GetRun(rowFirst, out firstRow, out lastRow, out rowFlags);
            // -297 is the bitwise complement of 296, so the AND clears exactly the bits tested
            // here and keeps all others.
            if ((rowFlags & 296) != 0)
            {
              if (lastRow > ra.LastRow())
                lastRow = ra.LastRow();
              sheet.CellFlags.SetRun(rowFirst, lastRow, rowFlags & num5);
            }
            rowFirst = lastRow + 1;
          }
          while (rowFirst <= ra.LastRow());
          // For a full-column area, the same bits are also cleared from the default flags.
          if (ra.IsFullColumn())
            sheet.CellFlags.SetDefaultFlags(sheet.CellFlags.DefaultFlags() & num5);
          sheet.CellLevels.Invalidate(ra.FirstRow(), ra.LastRow());
        }
        // The first area is the area field; later ones come from GetAreas by index.
        if (++index1 == AreaCount2())
          break;
        ra = GetAreas()[index1];
      }
      engine.Context.AutoFitFonts.Release();
      _DoAction(PageState.Value6);
    }

    /// <summary>
    /// Asks the sheet to refresh each area in turn, starting with the area field.
    /// </summary>
    internal void RefreshAreas()
    {
      int index = 0;
      Range2 rangeFirst = area;
      while (true)
      {
        sheet.RefreshArea(rangeFirst.FirstRow(), rangeFirst.FirstColumn(), rangeFirst.LastRow(), rangeFirst.LastColumn());
        if (++index == AreaCount2())
          break;
        rangeFirst = GetArea2(index);
      }
    }

    /// <summary>
    /// Empties each area: contents, formats, merges lying inside it and comments, plus the sheet's
    /// validation shift. Formats are cleared as whole rows or columns when the range was built from
    /// them or the area spans them. The change action and filter notification run once, after all
    /// areas.
    /// </summary>
    public void Clear()
    {
      CheckValid();
      _CheckModifyOrFormat(true, false, true, true);
      AreaEnumerator raIterator = new AreaEnumerator(this);
      Range2 aRange;
      while (raIterator.TryGetNext(out aRange))
      {
        sheet.ClearCellRange(aRange.FirstRow(), aRange.FirstColumn(), aRange.LastRow(), aRange.LastColumn(), true);
        sheet.ClearFormats(aRange.FirstRow(), aRange.FirstColumn(), aRange.LastRow(), aRange.LastColumn(), _CompleteRows || aRange.IsFullRow(), _CompleteColumns || aRange.IsFullColumn(), true, false, true);
        sheet.RemoveMergesWithin(aRange.FirstRow(), aRange.FirstColumn(), aRange.LastRow(), aRange.LastColumn());
        sheet.ApplyValidationShift(aRange.FirstRow(), aRange.FirstColumn(), aRange.LastRow(), aRange.LastColumn());
        sheet.RemoveCommentRange(aRange.FirstRow(), aRange.FirstColumn(), aRange.LastRow(), aRange.LastColumn());
      }
      _DoAction(PageState.Value1);
      NotifyFilterChanged();
    }

    /// <summary>
    /// Tells the autofilter that this range was cleared; with no autofilter state nothing happens.
    /// </summary>
    private void NotifyFilterChanged()
    {
      Worksheet2 parentSheet = sheet;
      if (parentSheet.Extension == null)
        return;
      parentSheet.Extension.OnRangeCleared(this);
    }

    /// <summary>
    /// Removes comments in every area without the modify check or change action that the other
    /// clear methods run.
    /// </summary>
    public void ClearComments()
    {
      CheckValid();
      AreaEnumerator raIterator = new AreaEnumerator(this);
      Range2 aRange;
      while (raIterator.TryGetNext(out aRange))
        sheet.RemoveCommentRange(aRange.FirstRow(), aRange.FirstColumn(), aRange.LastRow(), aRange.LastColumn());
    }

    /// <summary>
    /// Removes outline grouping from rows, columns or both. Whole rows limit the row clear to those
    /// rows, and whole columns limit the column clear to those columns. A range that is neither
    /// clears both row and column outlines over the full default bounds; one that is both clears
    /// each within its own bounds.
    /// </summary>
    public void ClearOutline()
    {
      CheckValid();
      _OnlySingleSelectionAcceptable();
      // The defaults span rows 0..1048575 and columns 0..16383, and are narrowed only for the
      // dimension the range covers completely.
      int row = 0;
      int rowLast = 1048575;
      int column = 0;
      int columnLast = 16383;
      bool flag1 = _CompleteRows | IsEntireRows;
      if (flag1)
      {
        row = area.FirstRow();
        rowLast = area.LastRow();
      }
      bool flag2 = _CompleteColumns | IsEntireColumns;
      if (flag2)
      {
        column = area.FirstColumn();
        columnLast = area.LastColumn();
      }
      if (flag1 || !flag2)
      {
        // Row outline flags live in CellFlags and column ones in flags; each side passes its own
        // summary-position setting.
        sheet.ClearOutlineFlags(ref sheet.CellFlags, row, rowLast, sheet.DisplayOptions.SummaryRowBelow);
        sheet.DisplayOptions.MarkRowsDirty();
      }
      if (flag2 || !flag1)
      {
        sheet.ClearOutlineFlags(ref sheet.flags, column, columnLast, sheet.DisplayOptions.SummaryColumnRight);
        sheet.DisplayOptions.MarkColumnsDirty();
      }
      sheet.RaiseChanged(AlignKind.Align3);
    }

    /// <summary>
    /// Both outputs start false and stay false when the sheet has no shapes; each area's embedded
    /// charts may then set them through the ref arguments, so the results cover the whole range.
    /// </summary>
    internal void GetShapeFlags(out bool hasLocksOrMacros, out bool hasEditableElements)
    {
      hasLocksOrMacros = hasEditableElements = false;
      DrawingContainer.ShapeImpl.ShapeCollection shapes = sheet.ShapeCollection;
      if (shapes == null)
        return;
      int index = 0;
      do
      {
        Range2 rangeFirst = GetArea2(index);
        shapes.GetEmbeddedChartSecurityRequirements(rangeFirst.FirstRow(), rangeFirst.FirstColumn(), rangeFirst.LastRow(), rangeFirst.LastColumn(), ref hasLocksOrMacros, ref hasEditableElements);
      }
      while (++index < AreaCount2());
    }

    /// <summary>
    /// Returns a new set bounded by RangeUtil's last column and row, holding this range's cells.
    /// </summary>
    internal AreaSet2 BuildCellSet()
    {
      AreaSet2 range = new AreaSet2(RangeUtil.LastColumn, RangeUtil.LastRow);
      range.Add(this);
      return range;
    }

    /// <summary>
    /// Applies formulaProtection to the embedded charts in each area; does nothing when the sheet
    /// has no shape collection.
    /// </summary>
    internal void ApplyShapes(bool formulaProtection)
    {
      DrawingContainer.ShapeImpl.ShapeCollection shapes = sheet.ShapeCollection;
      if (shapes == null)
        return;
      int index = 0;
      do
      {
        Range2 rangeFirst = GetArea2(index);
        shapes.SetEmbeddedChartSecurity(rangeFirst.FirstRow(), rangeFirst.FirstColumn(), rangeFirst.LastRow(), rangeFirst.LastColumn(), formulaProtection);
      }
      while (++index < AreaCount2());
    }

    /// <summary>
    /// Clears values only, leaving formats, merges and comments, then raises the change action and
    /// filter notification.
    /// </summary>
    public void ClearContents()
    {
      CheckValid();
      ClearValues();
      _DoAction(PageState.Value1);
      NotifyFilterChanged();
    }

    /// <summary>
    /// Runs the modify check and clears values in each area but raises no change action;
    /// ClearContents raises it afterward.
    /// </summary>
    internal void ClearValues()
    {
      _CheckModifyOrFormat(true, false, true, true);
      AreaEnumerator raIterator = new AreaEnumerator(this);
      Range2 aRange;
      while (raIterator.TryGetNext(out aRange))
        sheet.ClearCellRange(aRange.FirstRow(), aRange.FirstColumn(), aRange.LastRow(), aRange.LastColumn(), true);
    }

    /// <summary>
    /// Merges inside each area are removed before its formats are cleared. Raises Value2, the
    /// action the alignment setters use, rather than Value1.
    /// </summary>
    public void ClearFormats()
    {
      CheckValid();
      _CheckModifyOrFormat(false, false, false, true);
      AreaEnumerator raIterator = new AreaEnumerator(this);
      Range2 aRange;
      while (raIterator.TryGetNext(out aRange))
      {
        sheet.RemoveMergesWithin(aRange.FirstRow(), aRange.FirstColumn(), aRange.LastRow(), aRange.LastColumn());
        sheet.ClearFormats(aRange.FirstRow(), aRange.FirstColumn(), aRange.LastRow(), aRange.LastColumn(), _CompleteRows || aRange.IsFullRow(), _CompleteColumns || aRange.IsFullColumn(), true, false, true);
      }
      _DoAction(PageState.Value2);
      NotifyFilterChanged();
    }

    /// <summary>
    /// Copies the single-area source into every area of destination inside one
    /// BeginUpdate/EndUpdate pair. The flags returned by the destination's modify check decide how
    /// a single-cell source is copied.
    /// </summary>
    public void Copy(IRange destination)
    {
      CheckValid();
      _OnlySingleSelectionAcceptable();
      RangeImpl range = (RangeImpl) destination;
      CopyFlags copyTypeBitmask = range._CheckModifyOrFormat(true, false, true, true);
      // A sheet waiting for a refresh has the source area refreshed before copying.
      if (sheet.NeedsRefresh)
        RefreshDisplay(true);
      PageState action = PageState.Value1;
      sheet.Changes.BeginUpdate();
      try
      {
        int count = range.AreaCount2();
        for (int index = 0; index < count; ++index)
        {
          Range2 ra = range.GetArea2(index);
          // With the First flag set and a one-cell source, the cell is first copied into the
          // top-left cell of the destination area, then across the whole area with a different set
          // of options.
          if ((copyTypeBitmask & CopyFlags.First) != 0 && IsSingleCellArea())
          {
            range.sheet.CopyCells(sheet, area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(), ra.FirstRow(), ra.FirstColumn(), ra.FirstRow(), ra.FirstColumn(), false, false, false, true, true, false, false, PasteOperation.None, false, ref action, false, false, true, false, false);
            range.sheet.CopyCells(sheet, area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(), ra.FirstRow(), ra.FirstColumn(), ra.LastRow(), ra.LastColumn(), true, false, false, false, false, false, false, PasteOperation.None, false, ref action, false, false, false, true, false);
          }
          else
          {
            bool flag;
            // ShouldCopyAsDynamicArray may adjust ra; when it sets flag this destination area is
            // skipped, and when it returns true the copied cells are converted to dynamic arrays
            // afterward.
            bool enabledDynamicArrays = ShouldCopyAsDynamicArray(ref ra, false, out flag);
            if (!flag)
            {
              range.sheet.CopyCells(sheet, area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(), ra.FirstRow(), ra.FirstColumn(), ra.LastRow(), ra.LastColumn(), true, false, false, true, true, false, false, PasteOperation.None, false, ref action, false, true, true, false, false);
              if (enabledDynamicArrays)
                range.sheet.ConvertToDynamicArrays(ref ra, false);
            }
          }
        }
      }
      finally
      {
        sheet.Changes.EndUpdate();
      }
      // The change action is raised on the destination, with the state left by the copies.
      range._DoAction(action);
    }

    /// <summary>
    /// Delegates to PasteFrom, passing null for its last argument.
    /// </summary>
    public void Copy(
      IRange destination,
      PasteType pasteType,
      PasteOperation pasteOperation,
      bool skipBlanks,
      bool transpose)
    {
      CheckValid();
      PasteFrom(destination, pasteType, pasteOperation, skipBlanks, transpose, null);
    }

    /// <summary>
    /// Marks the first area dirty; the calculation engine is invalidated only when MarkDirty
    /// reports a change.
    /// </summary>
    private void RefreshDisplay(bool force)
    {
      if (sheet.MarkDirty(force, area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn()))
        GetWorkbookSet().Engine.Invalidate(false);
    }
  }
}
