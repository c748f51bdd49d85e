/// <summary>A base class for the commands that operate on a range.</summary>
internal abstract class CellCommands : global::SpreadsheetGear.Commands.CommandRange
{
  internal CellCommands(global::SpreadsheetGear.IRange range)
    : base(range)
  {
  }

  /// <summary>
  /// Casts the range's worksheet to Worksheet2. The cast throws InvalidCastException for any other
  /// worksheet type, so every command here relies on its range coming from a Worksheet2.
  /// </summary>
  internal Worksheet2 Sheet()
  {
    return (Worksheet2)Range.Worksheet;
  }

  /// <summary>
  /// Returns true when a conditional-format command may go on and false when it must stop. If
  /// Range's conditional formats are uniform (FormatConditionsDefined is true), nothing is asked.
  /// Otherwise the user is asked, and any answer other than SheetState.Value1 cancels.
  /// AddConditionalFormatCommand calls this directly, and every command that goes through
  /// TryGetFormatCondition calls it as well.
  /// </summary>
  protected bool ConfirmFormatReplace(global::SpreadsheetGear.IRange caller)
  {
    if (!Range.FormatConditionsDefined)
    {
      if (ShowConfirmationWithEvent("The selection contains more than one type of conditional format.\r\n\r\nAll conditional formats will be replaced.", ConfirmationEvent.Left) != SheetState.Value1)
        return false;
      // Runs only after the user accepted and before true is returned, so a cancelled prompt
      // leaves the sheet as it was.
      Sheet().CopyComments(caller, Range);
    }
    return true;
  }

  /// <summary>
  /// Maps a condition taken from another range onto the condition at the same position in this
  /// command's Range. For example, a source with Index3 2 yields Range.FormatConditions[2]. source
  /// must be a Worksheet2.RangeImpl.FormatCondition: the as-cast gives null for anything else, and
  /// reading Range2 then throws. On cancel, cond is null and false comes back, and callers return
  /// that as their Execute result.
  /// </summary>
  protected bool TryGetFormatCondition(global::SpreadsheetGear.IFormatCondition source, out global::SpreadsheetGear.IFormatCondition cond)
  {
    Worksheet2.RangeImpl.FormatCondition condition = source as Worksheet2.RangeImpl.FormatCondition;
    // The confirmation receives the range the source condition belongs to as caller, not this
    // command's Range.
    if (!ConfirmFormatReplace(condition.Range2))
    {
      cond = null;
      return false;
    }
    cond = Range.FormatConditions[condition.Index3];
    return true;
  }

  /// <summary>
  /// Setting LineStyle to None removes the edge. BorderCommand uses this on the neighbouring cells
  /// that face an outline edge.
  /// </summary>
  private void ClearBorder(global::SpreadsheetGear.IBorder border)
  {
    border.LineStyle = global::SpreadsheetGear.LineStyle.None;
  }

  /// <summary>
  /// Adds one comment holding commentText to Range and keeps the created comment so the caller can
  /// reach it after Execute.
  /// </summary>
  internal class InsertCommentCommand : CellCommands
  {
    private global::SpreadsheetGear.IComment comment;
    private string commentText;

    internal InsertCommentCommand(global::SpreadsheetGear.IRange range, string text)
    : base(range)
    {
      commentText = text;
    }

    internal global::SpreadsheetGear.IComment GetComment()
    {
      // Null until Execute has run.
      return comment;
    }

    public override string DisplayText
    {
      get
      {
        return "Insert Comment";
      }
    }

    protected override global::SpreadsheetGear.Commands.CommandRangeUndoFlags UndoFlags
    {
      get
      {
        return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Comments;
      }
    }

    protected override bool Execute()
    {
      // The comment returned by AddComment is stored so GetComment can return it. Undo restores
      // only comment state, as UndoFlags declares.
      comment = Range.AddComment(commentText);
      return true;
    }
  }

  /// <summary>
  /// Adds a conditional format to Range from a type, an operator and one or two formulas. Before
  /// adding, it asks the same mixed-format confirmation as the other conditional-format commands.
  /// </summary>
  internal class AddConditionalFormatCommand : CellCommands
  {
    /// <summary>
    /// The range whose conditional formats the user was editing. It is passed to
    /// ConfirmFormatReplace and is separate from Range, which receives the new condition.
    /// </summary>
    private global::SpreadsheetGear.IRange caller;
    private global::SpreadsheetGear.IFormatCondition createdCondition;
    private global::SpreadsheetGear.FormatConditionType conditionType;
    private global::SpreadsheetGear.FormatConditionOperator conditionOperator;
    private string formula1;
    private string formula2;

    internal AddConditionalFormatCommand(global::SpreadsheetGear.IRange range, global::SpreadsheetGear.IRange callerRange, global::SpreadsheetGear.FormatConditionType type, global::SpreadsheetGear.FormatConditionOperator op, string firstFormula, string secondFormula)
    : base(range)
    {
      caller = callerRange;
      conditionType = type;
      conditionOperator = op;
      formula1 = firstFormula;
      formula2 = secondFormula;
    }

    internal global::SpreadsheetGear.IFormatCondition GetCreatedCondition()
    {
      // Null until Execute has added the condition. It stays null when the user cancelled the
      // confirmation.
      return createdCondition;
    }

    public override string DisplayText
    {
      get
      {
        return "Add Conditional Format";
      }
    }

    protected override global::SpreadsheetGear.Commands.CommandRangeUndoFlags UndoFlags
    {
      get
      {
        return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.FormatConditions;
      }
    }

    protected override bool Execute()
    {
      // On cancel, Execute returns false and Add is never reached, so no condition is created.
      if (!ConfirmFormatReplace(caller))
        return false;
      createdCondition = Range.FormatConditions.Add(conditionType, conditionOperator, formula1, formula2);
      return true;
    }
  }

  /// <summary>
  /// Fills destination from the pattern in Range, using the given AutoFillType.
  /// </summary>
  internal class AutoFillCommand : CellCommands
  {
    private global::SpreadsheetGear.IRange destination;
    private global::SpreadsheetGear.AutoFillType fillType;

    internal AutoFillCommand(global::SpreadsheetGear.IRange range, global::SpreadsheetGear.IRange destinationRange, global::SpreadsheetGear.AutoFillType type)
    : base(range)
    {
      destination = destinationRange;
      fillType = type;
    }

    public override string DisplayText
    {
      get
      {
        return "Auto Fill";
      }
    }

    protected override global::SpreadsheetGear.Commands.CommandRangeUndoFlags UndoFlags
    {
      get
      {
        // The undo snapshot covers values, formats, hyperlinks, merge state, validation and
        // conditional formats of the modified area.
        return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Formats | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Values | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Hyperlinks | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.MergeState | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Validation | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.FormatConditions;
      }
    }

    protected override bool Execute()
    {
      // The base class's single-range check runs before any cell is written.
      CheckSingleRange();
      Range.AutoFill(destination, fillType);
      return true;
    }

    /// <summary>
    /// Overrides the modified area with destination, the cells that AutoFill writes. Range only
    /// supplies the pattern.
    /// </summary>
    internal override global::SpreadsheetGear.IRange ModifiedRange
    {
      get
      {
        return destination;
      }
    }
  }

  /// <summary>
  /// Applies one AutoFilter criterion, or two joined by filterOperator, to a single column of
  /// Range.
  /// </summary>
  internal class FilterCommand : CellCommands
  {
    private int field;
    private object criteria1;
    private object criteria2;
    private global::SpreadsheetGear.AutoFilterOperator filterOperator;

    internal FilterCommand(global::SpreadsheetGear.IRange range, int fieldIndex, object firstCriteria, object secondCriteria, global::SpreadsheetGear.AutoFilterOperator op)
    : base(range)
    {
      // The filter's menu and dialogs give the column's 0-based offset in the range; the field is 1-based.
      field = fieldIndex + 1;
      criteria1 = firstCriteria;
      criteria2 = secondCriteria;
      filterOperator = op;
      ReselectOnUndoRedo = false;
    }

    public override string DisplayText
    {
      get
      {
        return "Filter";
      }
    }

    protected override global::SpreadsheetGear.Commands.CommandRangeUndoFlags UndoFlags
    {
      get
      {
        return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.AutoFilters;
      }
    }

    protected override bool Execute()
    {
      // field is the 1-based value built in the constructor. For example, a fieldIndex of 0 gives
      // field 1, which filters the first column of Range.
      Range.AutoFilter(field, criteria1, filterOperator, criteria2, true);
      return true;
    }
  }

  /// <summary>
  /// Turns the worksheet's AutoFilter on or off through Range.
  /// </summary>
  internal class AutoFilterToggleCommand : CellCommands
  {
    private bool turnOn;

    internal AutoFilterToggleCommand(global::SpreadsheetGear.IRange range, bool on)
    : base(range)
    {
      turnOn = on;
    }

    public override string DisplayText
    {
      get
      {
        // Gives "AutoFilter On" or "AutoFilter Off".
        return "AutoFilter " + (turnOn ? "On" : "Off");
      }
    }

    protected override global::SpreadsheetGear.Commands.CommandRangeUndoFlags UndoFlags
    {
      get
      {
        return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.AutoFilters;
      }
    }

    protected override bool Execute()
    {
      // The single-range check runs only when turning the filter on; turning it off is accepted
      // for any selection. Both directions make the same parameterless AutoFilter call, so turnOn
      // decides only this check and the label.
      if (turnOn)
        CheckSingleRange();
      Range.AutoFilter();
      return true;
    }
  }

  /// <summary>
  /// Re-runs or clears the worksheet's existing AutoFilter. Range is used only to reach its
  /// worksheet.
  /// </summary>
  internal class AutoFilterApplyCommand : CellCommands
  {
    private bool apply;

    internal AutoFilterApplyCommand(global::SpreadsheetGear.IRange range, bool applyFilter)
    : base(range)
    {
      apply = applyFilter;
    }

    public override string DisplayText
    {
      get
      {
        return "AutoFilter " + (apply ? "Apply" : "Clear");
      }
    }

    protected override global::SpreadsheetGear.Commands.CommandRangeUndoFlags UndoFlags
    {
      get
      {
        return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.AutoFilters;
      }
    }

    protected override bool Execute()
    {
      global::SpreadsheetGear.IAutoFilter autoFilter = Range.Worksheet.AutoFilter;
      // apply true calls ApplyFilter, which re-runs the current criteria. false calls ShowAllData,
      // which shows every filtered-out row. The label follows with "Apply" or "Clear".
      if (apply)
        autoFilter.ApplyFilter();
      else
        autoFilter.ShowAllData();
      return true;
    }
  }

  /// <summary>
  /// Removes every comment in Range; undo restores comment state.
  /// </summary>
  internal class ClearCommentsCommand : CellCommands
  {
    internal ClearCommentsCommand(global::SpreadsheetGear.IRange range)
    : base(range)
    {
    }

    public override string DisplayText
    {
      get
      {
        return "Clear Comments";
      }
    }

    protected override global::SpreadsheetGear.Commands.CommandRangeUndoFlags UndoFlags
    {
      get
      {
        return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Comments;
      }
    }

    protected override bool Execute()
    {
      Range.ClearComments();
      return true;
    }
  }

  /// <summary>
  /// Removes the row and column outline reached through Range.
  /// </summary>
  internal class ClearOutlineCommand : CellCommands
  {
    internal ClearOutlineCommand(global::SpreadsheetGear.IRange range)
    : base(range)
    {
    }

    public override string DisplayText
    {
      get
      {
        return "Clear Outline";
      }
    }

    protected override global::SpreadsheetGear.Commands.CommandRangeUndoFlags UndoFlags
    {
      get
      {
        return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.RowInfo | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.ColumnInfo;
      }
    }

    protected override bool Execute()
    {
      // The single-range check runs before the outline is cleared.
      CheckSingleRange();
      Range.ClearOutline();
      return true;
    }

    internal override global::SpreadsheetGear.IRange ModifiedRange
    {
      get
      {
        // The modified area is every cell of the worksheet, wider than Range, because the undo
        // flags cover row and column info for the whole sheet.
        return Range.Worksheet.Cells;
      }
    }
  }

  /// <summary>
  /// Fills Range with a linear, growth, date or other series, stepping by step up to stop.
  /// </summary>
  internal class DataSeriesCommand : CellCommands
  {
    private global::SpreadsheetGear.DataSeriesType seriesType;
    private global::SpreadsheetGear.DataSeriesDate dateUnit;
    private bool byRows;
    private bool trend;
    private double step;
    private double stop;

    /// <summary>
    /// The constructor takes the series type first and the direction later. Execute passes byRows
    /// first, in the order DataSeries expects, so both orders must stay in step when parameters are
    /// added.
    /// </summary>
    internal DataSeriesCommand(global::SpreadsheetGear.IRange range, global::SpreadsheetGear.DataSeriesType type, global::SpreadsheetGear.DataSeriesDate date, bool rows, bool isTrend, double stepValue, double stopValue)
    : base(range)
    {
      seriesType = type;
      dateUnit = date;
      byRows = rows;
      trend = isTrend;
      step = stepValue;
      stop = stopValue;
    }

    public override string DisplayText
    {
      get
      {
        return "Data Series";
      }
    }

    protected override global::SpreadsheetGear.Commands.CommandRangeUndoFlags UndoFlags
    {
      get
      {
        return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Formats | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Values | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Hyperlinks | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.MergeState | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Validation | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.FormatConditions;
      }
    }

    protected override bool Execute()
    {
      CheckSingleRange();
      // CheckSingleRange runs first, so the series is written only into a single range.
      Range.DataSeries(byRows, seriesType, dateUnit, step, stop, trend);
      return true;
    }
  }

  /// <summary>
  /// Deletes one conditional format from Range after the mixed-format confirmation.
  /// </summary>
  internal class DeleteConditionalFormatCommand : CellCommands
  {
    private global::SpreadsheetGear.IFormatCondition condition;

    internal DeleteConditionalFormatCommand(global::SpreadsheetGear.IRange range, global::SpreadsheetGear.IFormatCondition formatCondition)
    : base(range)
    {
      condition = formatCondition;
    }

    public override string DisplayText
    {
      get
      {
        return "Delete Conditional Format";
      }
    }

    protected override global::SpreadsheetGear.Commands.CommandRangeUndoFlags UndoFlags
    {
      get
      {
        return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.FormatConditions;
      }
    }

    protected override bool Execute()
    {
      // The field is overwritten with the condition resolved in Range. After a successful run it
      // refers to Range's own condition instead of the one passed to the constructor.
      if (!TryGetFormatCondition(condition, out condition))
        return false;
      condition.Delete();
      return true;
    }
  }

  /// <summary>
  /// Deletes every hyperlink in Range. Undo restores formats, values and hyperlinks together, as
  /// UndoFlags lists.
  /// </summary>
  internal class RemoveHyperlinkCommand : CellCommands
  {
    internal RemoveHyperlinkCommand(global::SpreadsheetGear.IRange range)
    : base(range)
    {
    }

    public override string DisplayText
    {
      get
      {
        return "Delete Hyperlink";
      }
    }

    protected override global::SpreadsheetGear.Commands.CommandRangeUndoFlags UndoFlags
    {
      get
      {
        return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Formats | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Values | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Hyperlinks;
      }
    }

    protected override bool Execute()
    {
      Range.Hyperlinks.Delete();
      return true;
    }
  }

  /// <summary>
  /// Deletes the data validation of Range; undo restores only validation.
  /// </summary>
  internal class ClearValidationCommand : CellCommands
  {
    internal ClearValidationCommand(global::SpreadsheetGear.IRange range)
    : base(range)
    {
    }

    public override string DisplayText
    {
      get
      {
        return "Delete Validation";
      }
    }

    protected override global::SpreadsheetGear.Commands.CommandRangeUndoFlags UndoFlags
    {
      get
      {
        return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Validation;
      }
    }

    protected override bool Execute()
    {
      Range.Validation.Delete();
      return true;
    }
  }

  /// <summary>
  /// Enters user text in one of three ways: into a single cell, as an array formula over Range, or
  /// into the active cell and then copied to all of Range. It then checks the active cell's data
  /// validation and applies any rich-text runs. If validation rejects the entry, the cells are
  /// rolled back from a snapshot and Execute returns false.
  /// </summary>
  internal class EnterEntryCommand : CellCommands
  {
    private readonly string entryText;
    /// <summary>
    /// The cell the text was typed into. Range is either this cell or the wider selection,
    /// depending on the panel kind.
    /// </summary>
    private global::SpreadsheetGear.IRange activeCell;
    private PanelKind2 entryKind;
    /// <summary>
    /// Snapshot taken before the entry so a rejected entry can be rolled back. It may be the very
    /// object held in the base class's _rangeState.
    /// </summary>
    private Worksheet2.RangeImpl.PendingChange pendingState;
    /// <summary>
    /// Set only when CheckValidation shows an error dialog. Kept afterwards so the caller can read
    /// the dialog's result.
    /// </summary>
    private global::ᜍ.ValidationDialog validationDialog;
    /// <summary>
    /// Starts true. When a caller sets it false, an invalid entry is rejected without any dialog.
    /// </summary>
    private bool validationPending;
    /// <summary>
    /// Runs supplied by SetRichText and applied by ApplyRichText after the text is entered. Null
    /// means plain text.
    /// </summary>
    private FontRun.RichTextCollection richText;

    /// <summary>
    /// For PanelKind2.Value0 the base range is just the active cell. For other kinds it is the
    /// whole range, which the array-formula and copy branches write to.
    /// </summary>
    internal EnterEntryCommand(global::SpreadsheetGear.IRange range, global::SpreadsheetGear.IRange cell, string text, PanelKind2 kind)
    : base(kind == PanelKind2.Value0 ? cell : range)
    {
      entryText = text;
      activeCell = cell;
      entryKind = kind;
      validationPending = true;
    }

    public override string DisplayText
    {
      get
      {
        // The label shortens the entry with WorkbookHelpers.Truncate at 32 and then replaces each
        // newline with a space, so a multi-line entry still gives a one-line undo label. The text
        // HyperlinkLookup.GetRangeText returns for Range follows after " in ".
        string str = WorkbookHelpers.Truncate(entryText, 32);
        str = str.Replace("\n", " ");
        string valueText = HyperlinkLookup.GetRangeText(Range);
        return "Entry '" + str + "' in " + valueText;
      }
    }

    internal FontRun.RichTextCollection GetRichText()
    {
      return richText;
    }

    internal void SetRichText(FontRun.RichTextCollection value)
    {
      richText = value;
    }

    protected override global::SpreadsheetGear.Commands.CommandRangeUndoFlags UndoFlags
    {
      get
      {
        return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Formats | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Values | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Hyperlinks;
      }
    }

    /// <summary>
    /// pendingState is disposed here only when it is a separate object. When it aliases
    /// _rangeState, it is left for base.Dispose. The field is cleared in both cases so a second
    /// Dispose does nothing.
    /// </summary>
    public override void Dispose()
    {
      if (pendingState != null)
      {
        if (pendingState != _rangeState)
          pendingState.Dispose();
        pendingState = null;
      }
      base.Dispose();
    }

    protected override bool Execute()
    {
      string formula = entryText;
      // Text of two or more characters that starts with + or - is tried as a number with the
      // workbook's locale, unless the cell is formatted as Text. For example, "-3.5" parses and
      // stays as typed, while "+A1" does not parse and becomes "=+A1", so it is entered as a
      // formula.
      if (formula.Length > 1 && (formula[0] == '+' || formula[0] == '-') && Range.NumberFormatType != global::SpreadsheetGear.NumberFormatType.Text)
      {
        FormatCursor parser = new FormatCursor(((CalcEngine)WorkbookSet).GetLocale(), new CharBuffer(formula));
        double num1 = 0.0;
        int startIndex = 0;
        if (!parser.TryParseNumber(ref num1, ref startIndex, true, false))
          formula = "=" + formula;
      }
      // The loop runs at most twice. If entering the "="-prefixed text throws, the catch resets
      // formula to the raw entryText and the loop tries again; a second failure is rethrown.
      while (true)
      {
        try
        {
          // Entered text containing a newline turns on WrapText after entry, so every line shows.
          bool flag = formula.Contains("\n");
          PanelKind2 kind = entryKind;
          // A kind other than Value0 or Value1 on a one-cell Range is handled as Value0. For
          // example, the copy branch on a single cell would only copy the cell onto itself.
          if (kind != PanelKind2.Value0 && kind != PanelKind2.Value1 && Range.CellCount == 1L)
            kind = PanelKind2.Value0;
          switch (kind)
          {
            case PanelKind2.Value0:
              // The snapshot is taken before the formula is written, so a rollback restores the
              // cell's previous contents.
              CaptureRangeState(activeCell);
              // Empty text clears the active cell's whole merge area, so a merged block is emptied
              // in full.
              if (formula.Length != 0)
                activeCell.Formula = formula;
              else
                activeCell.MergeArea.ClearContents();
              // Resetting formula to entryText means an exception from validation or rich text is
              // rethrown by the catch instead of starting a retry.
              formula = entryText;
              // Validation runs before rich text and wrapping, so a rejected entry returns before
              // any formatting is applied.
              if (!CheckValidation())
                return false;
              ApplyRichText();
              if (flag)
                activeCell.WrapText = true;
              break;
            case PanelKind2.Value1:
              CaptureRangeState(Range);
              // The whole Range receives one array formula, so the snapshot is taken of Range and
              // not of the active cell.
              Range.FormulaArray = formula;
              formula = entryText;
              if (!CheckValidation())
                return false;
              ApplyRichText();
              break;
            default:
              global::SpreadsheetGear.IRange range = Range;
              // The active cell's number format is recorded before entry so the copy below can
              // tell whether entering the text changed it.
              string numberFormat = activeCell.NumberFormat;
              CaptureRangeState(activeCell);
              if (formula.Length != 0)
                activeCell.Formula = formula;
              else
                activeCell.ClearContents();
              formula = entryText;
              if (!CheckValidation())
                return false;
              ApplyRichText();
              // If entering the text left the number format unchanged, only formulas are pasted to
              // the range. If the format changed, for example from General to a date format,
              // formulas and number formats are pasted together, so every cell matches the active
              // cell.
              global::SpreadsheetGear.PasteType type = numberFormat.Equals(activeCell.NumberFormat) ? global::SpreadsheetGear.PasteType.Formulas : global::SpreadsheetGear.PasteType.FormulasAndNumberFormats;
              activeCell.Copy(range, type, global::SpreadsheetGear.PasteOperation.None, false, false);
              // In this branch WrapText is set on the whole range, not only on the active cell.
              if (flag)
                range.WrapText = true;
              break;
          }
        }
        catch
        {
          // A retry happens only while formula still differs from entryText, that is, only for the
          // "="-prefixed attempt.
          if (formula != entryText)
          {
            formula = entryText;
            continue;
          }
          throw;
        }
        break;
      }
      return true;
    }

    internal bool GetValidationPending()
    {
      return validationPending;
    }

    internal void SetValidationPending(bool value)
    {
      // Cleared by the caller to make CheckValidation reject an invalid entry without showing a
      // dialog.
      validationPending = value;
    }

    internal bool HasValidationDialog()
    {
      // True once CheckValidation has shown an error dialog during this command's life.
      return GetValidationDialog() != null;
    }

    internal global::ᜍ.ValidationDialog GetValidationDialog()
    {
      return validationDialog;
    }

    /// <summary>
    /// Takes a rollback snapshot only when the active cell has a data validation, found through the
    /// worksheet's hyperlink lookup. Without one, pendingState is left as it was and
    /// CheckValidation has nothing to check.
    /// </summary>
    private void CaptureRangeState(global::SpreadsheetGear.IRange target)
    {
      Worksheet2.RangeImpl rangeTarget = (Worksheet2.RangeImpl)target;
      bool flag;
      if (rangeTarget.GetWorksheet().GetHyperlinks().FindValidation((Worksheet2.RangeImpl)activeCell, out flag) == null)
        return;
      // When the base class already holds a snapshot of the same range, it is reused rather than
      // duplicated. Otherwise a new PendingChange is built with the range-state flags derived from
      // UndoFlags.
      if (_rangeState != null && rangeTarget.IsSameAs(_rangeState.GetRange()))
        pendingState = _rangeState;
      else
        pendingState = new Worksheet2.RangeImpl.PendingChange(rangeTarget, UndoFlagsToRangeStateFlags);
    }

    /// <summary>
    /// Returns true to keep the entry and false after rolling it back. With no snapshot, the entry
    /// is kept without a check. Every path that keeps the entry clears pendingState.
    /// </summary>
    private bool CheckValidation()
    {
      if (pendingState != null)
      {
        global::SpreadsheetGear.IValidation validation = activeCell.Validation;
        // A true Value means the entry satisfies the validation, so the snapshot is dropped.
        if (validation.Value)
        {
          if (pendingState != _rangeState)
            pendingState.Dispose();
          pendingState = null;
        }
        else
        {
          bool flag = false;
          // Acceptance is decided here. With validationPending true and ShowError false, the entry
          // is accepted silently. With ShowError true, the dialog decides: SheetState.Value1 or
          // Value6 accepts, while Value7 or any other result rejects. With validationPending
          // false, the entry is always rejected.
          if (GetValidationPending())
          {
            if (validation.ShowError)
            {
              validationDialog = new global::ᜍ.ValidationDialog(validation);
              UIManager.ShowDialog(validationDialog);
              switch (validationDialog.GetResult())
              {
                case SheetState.Value7:
                  break;
                case SheetState.Value1:
                case SheetState.Value6:
                  flag = true;
                  break;
              }
            }
            else
              flag = true;
          }
          if (flag)
          {
            if (pendingState != _rangeState)
              pendingState.Dispose();
            pendingState = null;
          }
          else if (pendingState.GetRange() != null)
          {
            // A rejection restores the pre-entry state from the snapshot. If the snapshot was the
            // base class's _rangeState, that field is cleared so the base class does not use the
            // restored snapshot again. Execute then returns false.
            pendingState.ApplyAll();
            if (pendingState == _rangeState)
              _rangeState = null;
            pendingState = null;
            return false;
          }
          else
            pendingState = null;
        }
      }
      return true;
    }

    /// <summary>
    /// Runs are laid end to end over the cell text. For example, runs "ab" and "cde" format start 0
    /// length 2, then start 2 length 3. A run with null or empty text is skipped and does not move
    /// the offset. Nothing is applied once the sheet has left its workbook, when the cell does not exist,
    /// or when there are no runs.
    /// </summary>
    private void ApplyRichText()
    {
      // The GetWorksheet().IsDisposed() check comes before activeCell.Worksheet is read.
      if (((Worksheet2.RangeImpl)activeCell).GetWorksheet().IsDisposed())
        return;
      Worksheet2 sheet = (Worksheet2)activeCell.Worksheet;
      Calculation2.CellValueRef cellInfo = default(Calculation2.CellValueRef);
      if (!sheet.TryGetCell(activeCell.Row, activeCell.Column, ref cellInfo))
        return;
      if (GetRichText() == null || !GetRichText().HasItems())
        return;
      int num1 = 0;
      int count = GetRichText().GetCount();
      for (int index = 0; index < count; ++index)
      {
        FontRun run = GetRichText().GetItem(index);
        string text = run.GetText();
        int num2 = text == null ? 0 : text.Length;
        if (num2 > 0)
        {
          // The span starts at the running offset num1 and is exactly as long as this run's text.
          // The run's text is written over that span, then every font property of the run is set
          // on the same characters.
          global::SpreadsheetGear.ICharacters characters = activeCell.GetCharacters(num1, num2);
          global::SpreadsheetGear.IFont font = characters.Font;
          characters.Text = text;
          font.Bold = run.GetBold();
          font.Italic = run.GetItalic();
          font.Name = run.GetFontName();
          font.Size = run.GetSize();
          font.Strikethrough = run.GetStrikethrough();
          font.Underline = run.GetUnderline();
          font.Color = run.GetColor();
          num1 += num2;
        }
      }
    }
  }

  /// <summary>
  /// Copies the top row of Range down through the rest of Range.
  /// </summary>
  internal class FillDownCommand : CellCommands
  {
    internal FillDownCommand(global::SpreadsheetGear.IRange range)
    : base(range)
    {
    }

    public override string DisplayText
    {
      get
      {
        return "Fill Down";
      }
    }

    protected override global::SpreadsheetGear.Commands.CommandRangeUndoFlags UndoFlags
    {
      get
      {
        return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Formats | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Values | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Hyperlinks | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.MergeState | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Validation | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.FormatConditions;
      }
    }

    protected override bool Execute()
    {
      // The single-range check runs before FillDown writes anything.
      CheckSingleRange();
      Range.FillDown();
      return true;
    }
  }

  /// <summary>
  /// Copies the rightmost column of Range leftward through Range; its label is "Fill Left".
  /// </summary>
  internal class DialogBase : CellCommands
  {
    internal DialogBase(global::SpreadsheetGear.IRange range)
    : base(range)
    {
    }

    public override string DisplayText
    {
      get
      {
        return "Fill Left";
      }
    }

    protected override global::SpreadsheetGear.Commands.CommandRangeUndoFlags UndoFlags
    {
      get
      {
        return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Formats | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Values | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Hyperlinks | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.MergeState | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Validation | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.FormatConditions;
      }
    }

    protected override bool Execute()
    {
      // The single-range check runs before FillLeft writes anything.
      CheckSingleRange();
      Range.FillLeft();
      return true;
    }
  }

  /// <summary>
  /// Copies the leftmost column of Range rightward through Range.
  /// </summary>
  internal class FillRightCommand : CellCommands
  {
    internal FillRightCommand(global::SpreadsheetGear.IRange range)
    : base(range)
    {
    }

    public override string DisplayText
    {
      get
      {
        return "Fill Right";
      }
    }

    protected override global::SpreadsheetGear.Commands.CommandRangeUndoFlags UndoFlags
    {
      get
      {
        return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Formats | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Values | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Hyperlinks | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.MergeState | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Validation | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.FormatConditions;
      }
    }

    protected override bool Execute()
    {
      CheckSingleRange();
      Range.FillRight();
      return true;
    }
  }

  /// <summary>
  /// Copies the bottom row of Range upward through Range.
  /// </summary>
  internal class FillUpCommand : CellCommands
  {
    internal FillUpCommand(global::SpreadsheetGear.IRange range)
    : base(range)
    {
    }

    public override string DisplayText
    {
      get
      {
        return "Fill Up";
      }
    }

    protected override global::SpreadsheetGear.Commands.CommandRangeUndoFlags UndoFlags
    {
      get
      {
        return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Formats | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Values | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Hyperlinks | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.MergeState | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Validation | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.FormatConditions;
      }
    }

    protected override bool Execute()
    {
      CheckSingleRange();
      Range.FillUp();
      return true;
    }
  }

  /// <summary>
  /// Applies the merge and alignment settings held in an AlignmentState to Range. Only the settings
  /// marked as set are applied.
  /// </summary>
  internal class CellFormatCommand2 : CellCommands
  {
    private AlignmentFormatting.AlignmentState formatState;

    internal CellFormatCommand2(global::SpreadsheetGear.IRange range)
    : base(range)
    {
      formatState = new AlignmentFormatting.AlignmentState();
    }

    public override string DisplayText
    {
      get
      {
        return GetFormatState().CommandName;
      }
    }

    internal AlignmentFormatting.AlignmentState GetFormatState()
    {
      return formatState;
    }

    /// <summary>
    /// The undo flags depend on which settings are present. For example, with only WrapText set the
    /// result is Formats alone. With only merging set it is Values, Hyperlinks and MergeState. With
    /// nothing set it is None.
    /// </summary>
    protected override global::SpreadsheetGear.Commands.CommandRangeUndoFlags UndoFlags
    {
      get
      {
        global::SpreadsheetGear.Commands.CommandRangeUndoFlags commandRangeUndoFlags = global::SpreadsheetGear.Commands.CommandRangeUndoFlags.None;
        if (GetFormatState().HasMergeCells())
          commandRangeUndoFlags |= global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Values | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Hyperlinks | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.MergeState;
        if (GetFormatState().HasHorizontalAlignment() | GetFormatState().HasVerticalAlignment() | GetFormatState().HasOrientation() | GetFormatState().HasWrapText())
          commandRangeUndoFlags |= global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Formats;
        return commandRangeUndoFlags;
      }
    }

    protected override bool Execute()
    {
      if (GetFormatState().HasMergeCells())
      {
        // The prompt appears only when merging (GetMergeCells true) a range with more than one
        // cell. Unmerging, or merging a single cell, goes ahead without asking, and any answer
        // other than SheetState.Value1 cancels the whole command.
        if (GetFormatState().GetMergeCells() && HyperlinkLookup.GetCellCount(Range) > 1 && ShowConfirmationWithEvent("Merging cells will cause all data to be lost except for the upper-left most cell.", ConfirmationEvent.Left) != SheetState.Value1)
          return false;
        // Merging is applied before the alignment settings, so they are set on the merged range.
        Range.MergeCells = GetFormatState().GetMergeCells();
      }
      if (GetFormatState().HasHorizontalAlignment())
        Range.HorizontalAlignment = GetFormatState().GetHorizontalAlignment();
      if (GetFormatState().HasVerticalAlignment())
        Range.VerticalAlignment = GetFormatState().GetVerticalAlignment();
      if (GetFormatState().HasOrientation())
        Range.Orientation = GetFormatState().GetOrientation();
      if (GetFormatState().HasWrapText())
        Range.WrapText = GetFormatState().GetWrapText();
      return true;
    }
  }

  /// <summary>
  /// Applies a BorderState to Range's borders, then clears the neighbouring cells' borders that
  /// face each outline edge that was set.
  /// </summary>
  internal class BorderCommand : CellCommands
  {
    private BorderFormatting.BorderState borderState;

    internal BorderCommand(global::SpreadsheetGear.IRange range)
    : base(range)
    {
      borderState = new BorderFormatting.BorderState();
    }

    public override string DisplayText
    {
      get
      {
        return GetBorderState().CommandName;
      }
    }

    internal BorderFormatting.BorderState GetBorderState()
    {
      return borderState;
    }

    protected override global::SpreadsheetGear.Commands.CommandRangeUndoFlags UndoFlags
    {
      get
      {
        return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Formats | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.FormatBorders;
      }
    }

    protected override bool Execute()
    {
      GetBorderState().ApplyBorders(Range.Borders);
      BorderSelection edges = GetBorderState().GetEdges();
      // Each area of a multi-area range is handled on its own, using 0-based indices. For example,
      // with area B2:D4 and Top set, row1 is 1, so the EdgeBottom of B1:D1 (row 0, columns 1 to 3)
      // is cleared.
      if ((edges & BorderSelection.Outline) != 0)
      {
        global::SpreadsheetGear.IRange cells = Range.Worksheet.Cells;
        int index2 = 0;
        for (int areaCount = Range.AreaCount; index2 < areaCount; ++index2)
        {
          global::SpreadsheetGear.IRange range = Range.Areas[index2];
          int row1 = range.Row;
          int row2 = row1 + range.RowCount - 1;
          int column1 = range.Column;
          int column2 = column1 + range.ColumnCount - 1;
          // Each neighbour is touched only when it exists. Nothing is done above row 0, left of
          // column 0, right of column 16383 or below row 1048575, which keeps every neighbour
          // index inside those bounds.
          if ((edges & BorderSelection.Top) != 0 && row1 > 0)
            ClearBorder(cells[row1 - 1, column1, row1 - 1, column2].Borders[global::SpreadsheetGear.BordersIndex.EdgeBottom]);
          if ((edges & BorderSelection.Left) != 0 && column1 > 0)
            ClearBorder(cells[row1, column1 - 1, row2, column1 - 1].Borders[global::SpreadsheetGear.BordersIndex.EdgeRight]);
          if ((edges & BorderSelection.Right) != 0 && column2 < 16383)
            ClearBorder(cells[row1, column2 + 1, row2, column2 + 1].Borders[global::SpreadsheetGear.BordersIndex.EdgeLeft]);
          if ((edges & BorderSelection.Bottom) != 0 && row2 < 1048575)
            ClearBorder(cells[row2 + 1, column1, row2 + 1, column2].Borders[global::SpreadsheetGear.BordersIndex.EdgeTop]);
        }
      }
      return true;
    }
  }

  /// <summary>
  /// Sets a fixed width on Range's columns or auto-fits them.
  /// </summary>
  internal class ColumnWidthCommand : CellCommands
  {
    private double width;
    private bool autoFit;

    internal ColumnWidthCommand(global::SpreadsheetGear.IRange range, double columnWidth, bool fit)
    : base(range)
    {
      // Negative widths are clamped to 0, so -3 becomes 0.
      width = System.Math.Max(0.0, columnWidth);
      autoFit = fit;
    }

    public override string DisplayText
    {
      get
      {
        return "Column Width";
      }
    }

    protected override global::SpreadsheetGear.Commands.CommandRangeUndoFlags UndoFlags
    {
      get
      {
        return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.ColumnInfo;
      }
    }

    protected override bool Execute()
    {
      // With autoFit set, the stored width is ignored and the columns are sized to their contents.
      if (autoFit)
        Range.Columns.AutoFit();
      else
        Range.ColumnWidth = width;
      return true;
    }
  }

  /// <summary>
  /// Applies a BorderState to one conditional format's borders after mapping that condition onto
  /// Range.
  /// </summary>
  internal class BorderFormatConditionCommand : CellCommands
  {
    private global::SpreadsheetGear.IFormatCondition condition;
    private BorderFormatting.BorderState borderState;

    internal BorderFormatConditionCommand(global::SpreadsheetGear.IRange range, global::SpreadsheetGear.IFormatCondition formatCondition)
    : base(range)
    {
      condition = formatCondition;
      borderState = new BorderFormatting.BorderState();
    }

    public override string DisplayText
    {
      get
      {
        return GetBorderState().CommandName;
      }
    }

    internal BorderFormatting.BorderState GetBorderState()
    {
      return borderState;
    }

    protected override global::SpreadsheetGear.Commands.CommandRangeUndoFlags UndoFlags
    {
      get
      {
        return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.FormatConditions;
      }
    }

    protected override bool Execute()
    {
      if (!TryGetFormatCondition(condition, out condition))
        return false;
      // condition now holds the condition resolved in Range, so the borders change on Range's
      // condition and not on the source's.
      GetBorderState().ApplyBorders(condition.Borders);
      return true;
    }
  }

  /// <summary>
  /// Applies a FontFormat to one conditional format's font after mapping that condition onto Range.
  /// </summary>
  internal class FormatConditionCommand : CellCommands
  {
    private global::SpreadsheetGear.IFormatCondition condition;
    private FormatOperations.FontFormat fontState;

    internal FormatConditionCommand(global::SpreadsheetGear.IRange range, global::SpreadsheetGear.IFormatCondition formatCondition)
    : base(range)
    {
      condition = formatCondition;
      fontState = new FormatOperations.FontFormat();
    }

    public override string DisplayText
    {
      get
      {
        return GetFontState().Title();
      }
    }

    internal FormatOperations.FontFormat GetFontState()
    {
      return fontState;
    }

    protected override global::SpreadsheetGear.Commands.CommandRangeUndoFlags UndoFlags
    {
      get
      {
        return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.FormatConditions;
      }
    }

    protected override bool Execute()
    {
      if (!TryGetFormatCondition(condition, out condition))
        return false;
      GetFontState().ApplyTo(condition.Font);
      return true;
    }
  }

  /// <summary>
  /// Replaces the type, operator and formulas of an existing conditional format in Range.
  /// </summary>
  internal class UpdateFormatConditionCommand : CellCommands
  {
    private global::SpreadsheetGear.IFormatCondition condition;
    private global::SpreadsheetGear.FormatConditionType conditionType;
    private global::SpreadsheetGear.FormatConditionOperator conditionOperator;
    private string formula1;
    private string formula2;

    internal UpdateFormatConditionCommand(global::SpreadsheetGear.IRange range, global::SpreadsheetGear.IFormatCondition formatCondition, global::SpreadsheetGear.FormatConditionType type, global::SpreadsheetGear.FormatConditionOperator op, string firstFormula, string secondFormula)
    : base(range)
    {
      condition = formatCondition;
      conditionType = type;
      conditionOperator = op;
      formula1 = firstFormula;
      formula2 = secondFormula;
    }

    public override string DisplayText
    {
      get
      {
        return "Conditional Format";
      }
    }

    protected override global::SpreadsheetGear.Commands.CommandRangeUndoFlags UndoFlags
    {
      get
      {
        return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.FormatConditions;
      }
    }

    protected override bool Execute()
    {
      if (!TryGetFormatCondition(condition, out condition))
        return false;
      // Modify changes the resolved condition in place, so it keeps its position in
      // Range.FormatConditions.
      condition.Modify(conditionType, conditionOperator, formula1, formula2);
      return true;
    }
  }

  /// <summary>
  /// Applies an InteriorFormat to one conditional format's interior after mapping that condition
  /// onto Range.
  /// </summary>
  internal class FormatConditionInteriorCommand : CellCommands
  {
    private global::SpreadsheetGear.IFormatCondition condition;
    private InteriorFormatting.InteriorFormat interiorState;

    internal FormatConditionInteriorCommand(global::SpreadsheetGear.IRange range, global::SpreadsheetGear.IFormatCondition formatCondition)
    : base(range)
    {
      condition = formatCondition;
      interiorState = new InteriorFormatting.InteriorFormat();
    }

    public override string DisplayText
    {
      get
      {
        return GetInteriorState().DisplayName();
      }
    }

    internal InteriorFormatting.InteriorFormat GetInteriorState()
    {
      return interiorState;
    }

    protected override global::SpreadsheetGear.Commands.CommandRangeUndoFlags UndoFlags
    {
      get
      {
        return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.FormatConditions;
      }
    }

    protected override bool Execute()
    {
      if (!TryGetFormatCondition(condition, out condition))
        return false;
      GetInteriorState().Apply(condition.Interior);
      return true;
    }
  }

  /// <summary>
  /// Applies the font settings held in a FontFormat to Range; the label comes from that state's
  /// Title.
  /// </summary>
  internal class CellFormatCommand : CellCommands
  {
    private FormatOperations.FontFormat fontState;

    internal CellFormatCommand(global::SpreadsheetGear.IRange range)
    : base(range)
    {
      fontState = new FormatOperations.FontFormat();
    }

    public override string DisplayText
    {
      get
      {
        return GetFontState().Title();
      }
    }

    internal FormatOperations.FontFormat GetFontState()
    {
      return fontState;
    }

    protected override global::SpreadsheetGear.Commands.CommandRangeUndoFlags UndoFlags
    {
      get
      {
        return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Formats;
      }
    }

    protected override bool Execute()
    {
      GetFontState().ApplyTo(Range.Font);
      return true;
    }
  }

  /// <summary>
  /// Writes the hyperlink settings held in a HyperlinkState to Range.
  /// </summary>
  internal class EditHyperlinkCommand : CellCommands
  {
    private HyperlinkOperations.HyperlinkState hyperlinkState;
    private bool isNew;

    internal EditHyperlinkCommand(global::SpreadsheetGear.IRange range)
    : base(range)
    {
      hyperlinkState = new HyperlinkOperations.HyperlinkState();
      // isNew is fixed at construction, so the label still reads "Add Hyperlink" after Execute has
      // created the link.
      isNew = range.Hyperlinks.Count == 0;
    }

    public override string DisplayText
    {
      get
      {
        if (!isNew)
          return "Edit Hyperlink";
        return "Add Hyperlink";
      }
    }

    internal HyperlinkOperations.HyperlinkState GetHyperlinkState()
    {
      return hyperlinkState;
    }

    protected override global::SpreadsheetGear.Commands.CommandRangeUndoFlags UndoFlags
    {
      get
      {
        return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Formats | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Values | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Hyperlinks;
      }
    }

    protected override bool Execute()
    {
      GetHyperlinkState().CopyToRange(Range);
      return true;
    }
  }

  /// <summary>
  /// Applies an InteriorFormat to Range's fill.
  /// </summary>
  internal class RangeInteriorCommand : CellCommands
  {
    private InteriorFormatting.InteriorFormat interiorState;

    internal RangeInteriorCommand(global::SpreadsheetGear.IRange range)
    : base(range)
    {
      interiorState = new InteriorFormatting.InteriorFormat();
    }

    public override string DisplayText
    {
      get
      {
        return GetInteriorState().DisplayName();
      }
    }

    internal InteriorFormatting.InteriorFormat GetInteriorState()
    {
      return interiorState;
    }

    protected override global::SpreadsheetGear.Commands.CommandRangeUndoFlags UndoFlags
    {
      get
      {
        return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Formats;
      }
    }

    protected override bool Execute()
    {
      GetInteriorState().Apply(Range.Interior);
      return true;
    }
  }

  /// <summary>
  /// Sets Range's number format from a NumberFormatOptions state.
  /// </summary>
  internal class NumberFormatCommand : CellCommands
  {
    private NumberFormatState.NumberFormatOptions numberFormatState;

    internal NumberFormatCommand(global::SpreadsheetGear.IRange range)
    : base(range)
    {
      numberFormatState = new NumberFormatState.NumberFormatOptions();
    }

    public override string DisplayText
    {
      get
      {
        return GetNumberFormatState().CommandName();
      }
    }

    internal NumberFormatState.NumberFormatOptions GetNumberFormatState()
    {
      return numberFormatState;
    }

    protected override global::SpreadsheetGear.Commands.CommandRangeUndoFlags UndoFlags
    {
      get
      {
        return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Formats;
      }
    }

    protected override bool Execute()
    {
      // When no number format was set in the state, Execute changes nothing and still returns
      // true.
      if (GetNumberFormatState().HasNumberFormat())
        Range.NumberFormat = GetNumberFormatState().GetNumberFormat();
      return true;
    }
  }

  /// <summary>
  /// Sets the Locked and FormulaHidden protection properties of Range. Only the properties whose
  /// setter was called are applied.
  /// </summary>
  internal class FormatProtectionCommand : CellCommands
  {
    private bool locked;
    private bool formulaHidden;
    private ProtectionFlags flags;

    internal FormatProtectionCommand(global::SpreadsheetGear.IRange range)
    : base(range)
    {
      flags = ProtectionFlags.None;
    }

    public override string DisplayText
    {
      get
      {
        return "Format Protection";
      }
    }

    protected override global::SpreadsheetGear.Commands.CommandRangeUndoFlags UndoFlags
    {
      get
      {
        return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Formats;
      }
    }

    protected override bool Execute()
    {
      // The flag bits keep untouched properties as they are. For example, after only
      // SetLocked(false), Locked becomes false and FormulaHidden is left alone.
      if (IsLockedSet())
        Range.Locked = locked;
      if (IsFormulaHiddenSet())
        Range.FormulaHidden = formulaHidden;
      return true;
    }

    internal void SetLocked(bool value)
    {
      locked = value;
      flags |= ProtectionFlags.LockedSet;
    }

    internal void SetFormulaHidden(bool value)
    {
      formulaHidden = value;
      flags |= ProtectionFlags.FormulaHiddenSet;
    }

    private bool IsLockedSet()
    {
      return (flags & ProtectionFlags.LockedSet) != ProtectionFlags.None;
    }

    private bool IsFormulaHiddenSet()
    {
      return (flags & ProtectionFlags.FormulaHiddenSet) != ProtectionFlags.None;
    }

    /// <summary>
    /// Bit flags that combine. Calling both setters gives LockedSet | FormulaHiddenSet, which is 3.
    /// </summary>
    private enum ProtectionFlags
    {
      None = 0,
      LockedSet = 1,
      FormulaHiddenSet = 2,
      AllBits = 255,
    }
  }

  /// <summary>
  /// Sets a fixed height on Range's rows or auto-fits them.
  /// </summary>
  internal class SetRowHeightCommand : CellCommands
  {
    private double height;
    private bool autoFit;

    internal SetRowHeightCommand(global::SpreadsheetGear.IRange range, double rowHeight, bool fit)
    : base(range)
    {
      // Negative heights are clamped to 0, and with autoFit set the stored height is ignored.
      height = System.Math.Max(0.0, rowHeight);
      autoFit = fit;
    }

    public override string DisplayText
    {
      get
      {
        return "Row Height";
      }
    }

    protected override global::SpreadsheetGear.Commands.CommandRangeUndoFlags UndoFlags
    {
      get
      {
        return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.RowInfo;
      }
    }

    protected override bool Execute()
    {
      if (autoFit)
        Range.Rows.AutoFit();
      else
        Range.RowHeight = height;
      return true;
    }
  }

  /// <summary>
  /// Applies the rules held in a ValidationModel to Range.
  /// </summary>
  internal class ApplyValidationCommand : CellCommands
  {
    private ValidationModel validationState;

    internal ApplyValidationCommand(global::SpreadsheetGear.IRange range)
    : base(range)
    {
      validationState = new ValidationModel();
    }

    public override string DisplayText
    {
      get
      {
        return GetValidationState().CommandName();
      }
    }

    internal ValidationModel GetValidationState()
    {
      return validationState;
    }

    /// <summary>
    /// Returns the same object as GetValidationState.
    /// </summary>
    internal ValidationModel Validation
    {
      get { return validationState; }
    }

    protected override global::SpreadsheetGear.Commands.CommandRangeUndoFlags UndoFlags
    {
      get
      {
        return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Validation;
      }
    }

    protected override bool Execute()
    {
      // The prompt appears only when Range holds mixed validation (ValidationDefined false). Any
      // answer other than SheetState.Value1 cancels before anything is applied.
      if (!Range.ValidationDefined && ShowConfirmationWithEvent("The selection contains more than one type of validation.\r\n\r\nAll validation will be replaced.", ConfirmationEvent.Left) != SheetState.Value1)
        return false;
      GetValidationState().ApplyTo(Range);
      return true;
    }
  }

  /// <summary>
  /// Sets the selected list index of a form control.
  /// </summary>
  internal class SetListIndexCommand : CellCommands
  {
    private global::SpreadsheetGear.Shapes.IControlFormat controlFormat;
    private int listIndex;

    internal SetListIndexCommand(global::SpreadsheetGear.IRange range, global::SpreadsheetGear.Shapes.IControlFormat control, int index)
    : base(range)
    {
      controlFormat = control;
      listIndex = index;
    }

    public override string DisplayText
    {
      get
      {
        return "Entry";
      }
    }

    protected override global::SpreadsheetGear.Commands.CommandRangeUndoFlags UndoFlags
    {
      get
      {
        // The undo snapshot covers Range's formats, values and hyperlinks, while Execute itself
        // writes only to the control.
        return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Formats | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Values | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Hyperlinks;
      }
    }

    protected override bool Execute()
    {
      Sheet().ᜃ(false);
      controlFormat.ListIndex = listIndex;
      return true;
    }
  }

  /// <summary>
  /// Sets a form control's Value, with the same undo coverage of Range as SetListIndexCommand.
  /// </summary>
  internal class SetControlValueCommand : CellCommands
  {
    private global::SpreadsheetGear.Shapes.IControlFormat controlFormat;
    private double value;

    internal SetControlValueCommand(global::SpreadsheetGear.IRange range, global::SpreadsheetGear.Shapes.IControlFormat control, double newValue)
    : base(range)
    {
      controlFormat = control;
      value = newValue;
    }

    public override string DisplayText
    {
      get
      {
        return "Entry";
      }
    }

    protected override global::SpreadsheetGear.Commands.CommandRangeUndoFlags UndoFlags
    {
      get
      {
        return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Formats | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Values | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Hyperlinks;
      }
    }

    protected override bool Execute()
    {
      controlFormat.Value = value;
      return true;
    }
  }

  /// <summary>
  /// Undo record for a goal-seek run. Range is the changing cell, goalRange the goal cell, and the
  /// ICancelable owner is restored before undo.
  /// </summary>
  internal class RangeCommand : CellCommands
  {
    private ICancelable cancelable;
    private global::SpreadsheetGear.IRange goalRange;
    private object originalValue;

    internal RangeCommand(ICancelable owner, global::SpreadsheetGear.IRange changingRange, global::SpreadsheetGear.IRange goal)
    : base(changingRange)
    {
      cancelable = owner;
      goalRange = goal;
    }

    public override string DisplayText
    {
      get
      {
        return "Goal Seek";
      }
    }

    protected override global::SpreadsheetGear.Commands.CommandRangeUndoFlags UndoFlags
    {
      get
      {
        return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Values;
      }
    }

    internal override void BeforeUndo()
    {
      // The owner is restored before the base class runs its own undo steps.
      cancelable.Restore();
      base.BeforeUndo();
    }

    protected override bool Execute()
    {
      // Writes back only a value stored by CaptureOriginalValue. Before that call, or when the
      // stored value was null, Execute changes nothing.
      if (originalValue != null)
        goalRange.Value = originalValue;
      return true;
    }

    internal override global::SpreadsheetGear.IRange ModifiedRange
    {
      get
      {
        // The modified area is the goal cell, not the changing Range.
        return goalRange;
      }
    }

    internal global::SpreadsheetGear.IRange GetGoalRange()
    {
      return goalRange;
    }

    internal global::SpreadsheetGear.IRange GetChangingRange()
    {
      return Range;
    }

    internal void CaptureOriginalValue()
    {
      // Must be called before Execute for the goal value to be written back.
      originalValue = goalRange.Value;
    }

    /// <summary>
    /// Implemented by the object that owns the goal-seek run. BeforeUndo calls Restore on it.
    /// </summary>
    internal interface ICancelable
    {
      void Restore();
    }
  }

  /// <summary>
  /// Hides the entire rows or columns that Range spans.
  /// </summary>
  internal class HideCommand : CellCommands
  {
    private bool rows;

    internal HideCommand(global::SpreadsheetGear.IRange range, bool hideRows)
    : base(range)
    {
      rows = hideRows;
    }

    public override string DisplayText
    {
      get
      {
        // The label reuses the row-height and column-width names.
        if (!rows)
          return "Column Width";
        return "Row Height";
      }
    }

    protected override global::SpreadsheetGear.Commands.CommandRangeUndoFlags UndoFlags
    {
      get
      {
        if (!rows)
          return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.ColumnInfo;
        return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.RowInfo;
      }
    }

    protected override bool Execute()
    {
      // Hiding works on the entire rows or columns of Range, so hiding B2 with rows true hides the
      // whole of row 2.
      if (rows)
        Range.EntireRow.Hidden = true;
      else
        Range.EntireColumn.Hidden = true;
      return true;
    }
  }

  /// <summary>
  /// Unhides the entire rows or columns that Range spans.
  /// </summary>
  internal class UnhideCommand : CellCommands
  {
    private bool rows;

    internal UnhideCommand(global::SpreadsheetGear.IRange range, bool unhideRows)
    : base(range)
    {
      rows = unhideRows;
    }

    public override string DisplayText
    {
      get
      {
        if (!rows)
          return "Column Width";
        return "Row Height";
      }
    }

    protected override global::SpreadsheetGear.Commands.CommandRangeUndoFlags UndoFlags
    {
      get
      {
        if (!rows)
          return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.ColumnInfo;
        return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.RowInfo;
      }
    }

    protected override bool Execute()
    {
      if (rows)
        Range.EntireRow.Hidden = false;
      else
        Range.EntireColumn.Hidden = false;
      return true;
    }
  }

  /// <summary>
  /// Adds an outline group for the entire rows or columns of Range.
  /// </summary>
  internal class GroupCommand : CellCommands
  {
    private bool rows;

    internal GroupCommand(global::SpreadsheetGear.IRange range, bool groupRows)
    : base(range)
    {
      rows = groupRows;
    }

    public override string DisplayText
    {
      get
      {
        return "Group";
      }
    }

    protected override global::SpreadsheetGear.Commands.CommandRangeUndoFlags UndoFlags
    {
      get
      {
        if (!rows)
          return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.ColumnInfo;
        return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.RowInfo;
      }
    }

    protected override bool Execute()
    {
      // The single-range check runs before the group is created; the undo flags cover only the
      // chosen direction.
      CheckSingleRange();
      if (rows)
        Range.EntireRow.Group();
      else
        Range.EntireColumn.Group();
      return true;
    }
  }

  /// <summary>
  /// Removes one outline level from the entire rows or columns of Range.
  /// </summary>
  internal class UngroupCommand : CellCommands
  {
    private bool rows;

    internal UngroupCommand(global::SpreadsheetGear.IRange range, bool ungroupRows)
    : base(range)
    {
      rows = ungroupRows;
    }

    public override string DisplayText
    {
      get
      {
        return "Ungroup";
      }
    }

    protected override global::SpreadsheetGear.Commands.CommandRangeUndoFlags UndoFlags
    {
      get
      {
        if (!rows)
          return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.ColumnInfo;
        return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.RowInfo;
      }
    }

    protected override bool Execute()
    {
      CheckSingleRange();
      if (rows)
        Range.EntireRow.Ungroup();
      else
        Range.EntireColumn.Ungroup();
      return true;
    }
  }

  /// <summary>
  /// Expands or collapses outline detail for the entire rows or columns of Range.
  /// </summary>
  internal class ShowDetailCommand : CellCommands
  {
    private global::SpreadsheetGear.IRange modifiedRange;
    private bool rows;
    private bool show;

    internal ShowDetailCommand(global::SpreadsheetGear.IRange range, global::SpreadsheetGear.IRange affectedRange, bool detailRows, bool showDetail)
    : base(range)
    {
      // The area reported as modified is supplied by the caller and may differ from Range.
      modifiedRange = affectedRange;
      rows = detailRows;
      show = showDetail;
    }

    public override string DisplayText
    {
      get
      {
        if (!show)
          return "Hide Detail";
        return "Show Detail";
      }
    }

    internal override global::SpreadsheetGear.IRange ModifiedRange
    {
      get
      {
        return modifiedRange;
      }
    }

    protected override global::SpreadsheetGear.Commands.CommandRangeUndoFlags UndoFlags
    {
      get
      {
        // Row and column info are both snapshotted, whichever direction is changed.
        return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.RowInfo | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.ColumnInfo;
      }
    }

    protected override bool Execute()
    {
      if (rows)
        Range.EntireRow.ShowDetail = show;
      else
        Range.EntireColumn.ShowDetail = show;
      return true;
    }
  }

  /// <summary>
  /// Sorts Range by a list of keys in the given orientation.
  /// </summary>
  internal class SortCommand : CellCommands
  {
    private global::SpreadsheetGear.SortOrientation orientation;
    private global::SpreadsheetGear.SortKey[] keys;
    private bool caseSensitive;

    internal SortCommand(global::SpreadsheetGear.IRange range, SortDefinition definition)
    : base(range)
    {
      orientation = definition.GetOrientation();
      caseSensitive = definition.GetDescending();
      // Builds a new array from definition.CloneKeys(), so later edits to the definition's key
      // list do not change this command.
      keys = definition.CloneKeys().ToArray();
    }

    internal SortCommand(global::SpreadsheetGear.IRange range, global::SpreadsheetGear.SortOrientation sortOrientation, bool matchCase, global::SpreadsheetGear.SortKey[] sortKeys)
    : base(range)
    {
      orientation = sortOrientation;
      caseSensitive = matchCase;
      // Keeps the caller's array reference as it is, so changes the caller makes to that array are
      // seen by later Execute calls.
      keys = sortKeys;
    }

    public override string DisplayText
    {
      get
      {
        return "Sort";
      }
    }

    protected override global::SpreadsheetGear.Commands.CommandRangeUndoFlags UndoFlags
    {
      get
      {
        return global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Formats | global::SpreadsheetGear.Commands.CommandRangeUndoFlags.Values;
      }
    }

    protected override bool Execute()
    {
      // The single-range check runs before the sort.
      CheckSingleRange();
      Range.Sort(orientation, caseSensitive, keys);
      return true;
    }
  }
}
