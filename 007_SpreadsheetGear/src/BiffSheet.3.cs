/*
 * Writes values, text, formulas and formats into a sheet's cells and maintains hidden and outline
 * flags on rows and columns. Text input flows from SetValue, TrySetText, SetCharacter or
 * FillRangeFromText into TrySetFormula. TrySetFormula decides whether the input is quoted text, a
 * formula, a number or date, a boolean, an error or plain text. It may then replace the cell's
 * state with a copy that carries a new format, quote prefix or wrap setting. Cell states are
 * shared through the workbook's state table, so every change clones, modifies and interns a state,
 * and the format setters store null when the result equals the inherited state. Hiding first
 * recomputes the visible edges with ScanEdge against the old flags and only then writes the new
 * flags.
 */
using System;
using System.IO;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

internal partial class BiffSheet : CellRef, IWorksheet, ISheet, IPrintable, IValues, ISheetLayout, ITab, IBaseHashable<BiffSheet> {
    /// <summary>
    /// Passes a null RangeTarget to the workbook context's Save and returns the produced bytes.
    /// </summary>
    public byte[] SaveToMemory(FileFormat fileFormat) {
        return WorkbookContext2.Save(this, (RangeTarget)null, fileFormat);
    }

    /// <summary>
    /// Same as SaveToMemory, but the output goes to the caller's stream.
    /// </summary>
    public void SaveToStream(Stream stream, FileFormat fileFormat) {
        WorkbookContext2.Save(this, (RangeTarget)null, stream, fileFormat);
    }

    /// <summary>
    /// Trims the token buffer to the tokens actually used before it is interned with the text. For
    /// example, an 8-slot buffer with tokenCount 3 is copied into a new 3-element array, and a
    /// count of 0 passes null.
    /// </summary>
    internal void SetFormulaArray(int row, int column, ref EvalState text, EvalState.FormulaToken[] tokens, int tokenCount) {
        if (tokenCount == 0) {
            tokens = null;
        } else if (tokenCount != tokens.Length) {
            EvalState.FormulaToken[] resized = new EvalState.FormulaToken[tokenCount];
            ArrayHelper.Copy(tokens, resized, tokenCount);
            tokens = resized;
        }
        int index = WorkbookContext2.GetStringTable().AddString(ref text, tokens);
        SetStringCell(row, column, index);
    }

    /// <summary>
    /// Both edges are computed before any flag changes, because ScanEdge must read the old hidden
    /// bits to find where the visible region now starts and ends.
    /// </summary>
    internal void SetRowsHidden(int first, int last, bool hidden) {
        int start = ScanEdge(ref cellTable, first, last, hidden, sheetMetrics.GetColumnStart());
        int end = ScanEdge(ref cellTable, first, last, hidden, sheetMetrics.GetColumnEnd());
        // A non-negative end is never allowed below the metric's minimum, and a negative end
        // passes through unchanged.
        if (end >= 0 && end < sheetMetrics.GetColumnMinimum()) {
            end = sheetMetrics.GetColumnMinimum();
        }
        // -41 equals ~40, which clears bits 8 and 32. The new bits are then 40 (both bits) when
        // hiding and 32 when showing.
        int mask = -41;
        int bits = hidden ? 40 : 32;
        // When the whole range 0..16383 is affected, the default flags change too, so positions
        // without their own records follow the new state. Bit 32 is always added.
        if (first == 0 && last == 16383) {
            BorderFlags flags = (BorderFlags)cellTable.GetDefaultFlags();
            if (hidden) {
                flags |= BorderFlags.Hidden;
            } else {
                flags &= ~BorderFlags.Hidden;
            }
            cellTable.SetDefaultFlags((int)flags | 32);
        }
        cellTable.UpdateFlags(first, last, mask, bits);
        sheetMetrics.SetColumnStart(start);
        sheetMetrics.SetColumnEnd(end);
    }

    /// <summary>
    /// Matches a space, an apostrophe or a digit, which are the characters that would not be stored
    /// as a plain one-character string.
    /// </summary>
    internal static bool IsLiteralStart(char value) {
        return value == ' ' || value == '\'' || (value >= '0' && value <= '9');
    }

    /// <summary>
    /// Such characters get a leading apostrophe, so TrySetFormula takes its quoted-text path and
    /// sets the quote prefix instead of, for example, parsing '7' as the number 7.
    /// </summary>
    internal void SetCharacter(int row, int column, char value) {
        if (IsLiteralStart(value)) {
            FormulaContext.FormulaBuilder.SetChar('\'');
            FormulaContext.FormulaBuilder.AppendChar(value);
            bool formatChanged;
            TrySetFormula(row, column, FormulaContext.FormulaBuilder, ReferenceStyle.A1, false, false, out formatChanged, false);
            return;
        }
        // A NUL character clears the cell instead of storing it.
        if (value == '\0') {
            base.SetEmpty(row, column, 1, true);
            return;
        }
        FormulaContext.FormulaBuilder.SetChar(value);
        SetStringValue(row, column, ref FormulaContext.FormulaBuilder);
    }

    /// <summary>
    /// The length check runs before anything is loaded. Load reports whether the text contains a
    /// line break and whether it may be numeric, and those flags steer TrySetFormula.
    /// </summary>
    internal bool TrySetText(int row, int column, string text, ReferenceStyle referenceStyle, out bool formatChanged, bool skipArrayCells) {
        RangeUtil.CheckTextLength(text.Length);
        bool hasLineBreak = false;
        bool mayBeNumber = false;
        FormulaContext.FormulaBuilder.Load(text, ref hasLineBreak, ref mayBeNumber);
        return TrySetFormula(row, column, FormulaContext.FormulaBuilder, referenceStyle, hasLineBreak, mayBeNumber, out formatChanged, skipArrayCells);
    }

    /// <summary>
    /// Walks the rows in runs that share one state, so a column segment with two different states
    /// is handled in two steps, for example rows 3..5 and 6..10.
    /// </summary>
    internal void SetCellFormatRange(int firstRow, int lastRow, int column, CellFormat format) {
        while (firstRow <= lastRow) {
            int runEnd;
            CellState current = GetStateRun(firstRow, lastRow, column, out runEnd);
            // Runs that already have this exact format object are skipped.
            if ((object)current.GetFormat() != (object)format) {
                CellState inherited = GetInheritedState(firstRow, column);
                CellState replacement = null;
                // If the inherited format already matches, the replacement stays null and the run
                // falls back to the inherited state. Otherwise an interned copy is used, unless it
                // turns out to be the inherited state itself.
                if ((object)inherited.GetFormat() != (object)format) {
                    CellState copy = WorkbookContext2.GetStateTable().Clone(current);
                    copy.SetFormat(format);
                    replacement = WorkbookContext2.GetStateTable().Intern(copy);
                    if ((object)replacement == (object)inherited) {
                        replacement = null;
                    }
                }
                SetStateRange(firstRow, column, runEnd, replacement);
            }
            firstRow = runEnd + 1;
        }
    }

    /// <summary>
    /// The single-cell counterpart of SetCellFormatRange. The state is replaced by an interned copy
    /// only when the format differs, and it is stored as null when it equals the inherited state.
    /// </summary>
    internal void ApplyFormat(int row, int column, CellState state, CellFormat format) {
        if ((object)state.GetFormat() != (object)format) {
            CellState copy = WorkbookContext2.GetStateTable().Clone(state);
            copy.SetFormat(format);
            state = WorkbookContext2.GetStateTable().Intern(copy);
        }
        if ((object)state == (object)GetInheritedState(row, column)) {
            state = null;
        }
        SetCellState(row, column, state);
    }

    /// <summary>
    /// Writes a new interned state only when the quote-prefix flag actually changes, so a repeated
    /// call with the same value leaves the cell untouched.
    /// </summary>
    internal void SetCellBoolState(int row, int column, bool value) {
        CellState state = GetCellState(row, column);
        if (state.GetQuotePrefix() != value) {
            CellState copy = WorkbookContext2.GetStateTable().Clone(state);
            copy.SetQuotePrefix(value);
            SetCellState(row, column, WorkbookContext2.GetStateTable().Intern(copy));
        }
    }

    /// <summary>
    /// Returns false only when formula parsing fails. Skipped array cells and every other path
    /// return true. The finally block resets the shared formula parser on every exit, including the
    /// early false return.
    /// </summary>
    internal bool TrySetFormula(int row, int column, EvalState text, ReferenceStyle referenceStyle, bool hasLineBreak, bool mayBeNumber, out bool formatChanged, bool skipArrayCells) {
        formatChanged = false;
        CellState state = GetCellState(row, column);
        int formatIndex = state.GetFormat().GetFormatIndex();
        bool wrap = false;
        bool isFormula = false;
        ComparisonKey parser = new ComparisonKey(GetLocale(), text);
        // With skipArrayCells set, a cell inside an array formula is left as it is and still
        // counts as a success.
        if (skipArrayCells && IsInArrayFormula(row, column)) {
            return true;
        }
        try {
            bool hasQuote = parser.TrySkip('\'');
            CellFormat format = state.GetFormat();
            CellFormat.CellFormatKind kind = format.GetKind();
            // A leading apostrophe or a Text-kind format forces string storage. The apostrophe is
            // removed from the stored text and is recorded only as the quote prefix.
            if (hasQuote || kind == CellFormat.CellFormatKind.Text) {
                if (hasQuote) {
                    text.RemoveAt(0);
                }
                SetStringCell(row, column, WorkbookContext2.GetStringTable().AddString(ref text));
                wrap = hasLineBreak;
            } else if (parser.GetLength() > 1 && parser.TrySkip('=')) {
                BondFunctions.ArgumentDescriptor formula = GetFormulaParser().Parse(ref parser, this, row, column, referenceStyle, this, true, false);
                if (formula == null) {
                    return false;
                }
                SetFormulaCell(row, column, formula);
                isFormula = true;
            } else if (parser.AtEnd()) {
                base.SetEmpty(row, column, 1, true);
            } else {
                bool handled = false;
                // Number and date parsing is tried only when the loader flagged the text as
                // possibly numeric. Otherwise booleans are tried, and the boolean must be followed
                // by nothing but whitespace.
                if (mayBeNumber) {
                    double number = 0d;
                    // Number parsing may also update formatIndex to the format implied by the
                    // text. The flag passed in depends on the cell having neither a date format
                    // nor a Scientific kind.
                    if (parser.TryParseNumber(ref number, ref formatIndex, !format.HasDateFormat() && kind != CellFormat.CellFormatKind.Scientific, false)
                        || parser.TryParseDate(ref number, ref formatIndex, WorkbookContext2.Date1904, -1, false)) {
                        base.SetNumber(row, column, number, true);
                        handled = true;
                    }
                } else {
                    bool boolean;
                    if (parser.TryParseBoolean(out boolean)) {
                        parser.SkipWhitespace();
                        if (parser.AtEnd()) {
                            SetBoolean(row, column, boolean);
                            handled = true;
                        }
                    }
                }
                // Error literals are tried only after number and boolean parsing fail, and they
                // must also fill the rest of the text.
                if (!handled) {
                    ValueError error;
                    if (parser.TryParseError(out error)) {
                        parser.SkipWhitespace();
                        if (parser.AtEnd()) {
                            base.SetError(row, column, error);
                            handled = true;
                        }
                    }
                }
                // Text that is still unhandled is stored as a string, and only this path and the
                // quoted path can request wrapping.
                if (!handled) {
                    SetStringCell(row, column, WorkbookContext2.GetStringTable().AddString(ref text));
                    wrap = hasLineBreak;
                }
            }
            CellState newState = null;
            // A new state is needed when the quote prefix must flip or when wrapping is required
            // but not yet set. Wrap is only ever turned on here, never off.
            if (hasQuote != state.GetQuotePrefix() || wrap && !state.GetWrapText()) {
                newState = WorkbookContext2.GetStateTable().Clone(state);
                newState.SetQuotePrefix(hasQuote);
                if (wrap) {
                    newState.SetWrapText(true);
                }
            }
            // Only runs when parsing chose a different format index than the cell's current one.
            if (formatIndex != format.GetFormatIndex()) {
                CellFormat parsedFormat = WorkbookContext2.GetFormatTable().GetByIndex(formatIndex);
                CellFormat.CellFormatKind parsedKind = parsedFormat.GetKind();
                // A Date result and a Date|Time current kind are treated as equivalent in both
                // directions, so entering a plain date into a date-time cell does not count as a
                // kind change.
                switch (parsedKind) {
                case CellFormat.CellFormatKind.Date:
                    if (kind == (CellFormat.CellFormatKind.Date | CellFormat.CellFormatKind.Time)) {
                        kind = parsedKind;
                    }
                    break;
                case CellFormat.CellFormatKind.Date | CellFormat.CellFormatKind.Time:
                    if (kind == CellFormat.CellFormatKind.Date) {
                        kind = parsedKind;
                    }
                    break;
                }
                // The kinds are compared under the mask 507. The parsed format is not applied when
                // the current kind is Special, or when the current format is a built-in General.
                if (((int)parsedKind & 507) != ((int)kind & 507) && kind != CellFormat.CellFormatKind.Special) {
                    if (kind != CellFormat.CellFormatKind.General || !format.IsBuiltIn()) {
                        if (newState == null) {
                            newState = WorkbookContext2.GetStateTable().Clone(state);
                        }
                        newState.SetFormat(parsedFormat);
                    }
                }
            }
            // The cloned state is interned before it is stored, and formatChanged tells callers
            // such as FillRangeFromText that the cell's state changed.
            if (newState != null) {
                SetCellState(row, column, WorkbookContext2.GetStateTable().Intern(newState));
                formatChanged = true;
            }
            SetRowVisibility(column, isFormula);
        } finally {
            GetFormulaParser().Reset();
        }
        return true;
    }

    /// <summary>
    /// Returns false when the text cannot be set. For a multi-cell range, non-formula text goes
    /// into the top-left cell first and is then copied across the range.
    /// </summary>
    internal bool FillRangeFromText(int firstRow, int firstColumn, int lastRow, int lastColumn, string text) {
        if (text.Length != 0 && text[0] == '=') {
            GetCellState(firstRow, firstColumn);
            EvalState formulaText = new EvalState(text);
            ComparisonKey parser = new ComparisonKey(GetLocale(), formulaText);
            parser.TrySkip('=');
            try {
                // The formula is parsed once against the whole range and set at the first cell. It
                // is then filled down rows firstRow..lastRow of every column.
                BondFunctions.ArgumentDescriptor formula = GetFormulaParser().Parse(ref parser, this, new CellRange(firstRow, firstColumn, lastRow, lastColumn), FormulaContext.GetReferenceStyle());
                if (formula == null) {
                    return false;
                }
                GetColumnBlock(firstColumn)[firstColumn].SetFormula(firstRow, formula, true);
                for (int column = firstColumn; column <= lastColumn; column++) {
                    GetColumnBlock(column)[column].FillFormula(formula, firstRow, firstColumn, true, firstRow, lastRow);
                }
                SetRowRangeFlag(firstColumn, lastColumn, true);
            } finally {
                GetFormulaParser().Reset();
            }
        } else {
            bool formatChanged;
            // Array-formula cells are skipped here (skipArrayCells is true), and that still counts
            // as success.
            if (!TrySetText(firstRow, firstColumn, text, FormulaContext.GetReferenceStyle(), out formatChanged, true)) {
                return false;
            }
            if (firstRow != lastRow || firstColumn != lastColumn) {
                // The copy runs between BeginUpdate and EndUpdate, with EndUpdate in finally so
                // the update bracket closes even if the copy throws.
                WorkbookContext2.BeginUpdate();
                try {
                    PageState pageState = PageState.Value1;
                    CopyCells(this, firstRow, firstColumn, firstRow, firstColumn, firstRow, firstColumn, lastRow, lastColumn, false, formatChanged, false, true, true, false, false, PasteOperation.None, false, ref pageState, false, false, false, false, false);
                    SetRowRangeFlag(firstColumn, lastColumn, false);
                } finally {
                    WorkbookContext2.EndUpdate();
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Stores the value as given, with no range check.
    /// </summary>
    internal void SetZoom(int value) {
        fix = value;
    }

    /// <summary>
    /// Covers rows 0..1048575 and columns 0..16383, the same bounds the hide methods test for
    /// whole-range changes.
    /// </summary>
    internal void ClearAllCells() {
        ClearRange(0, 0, 1048575, 16383);
    }

    internal void ClearRange(int firstRow, int firstColumn, int lastRow, int lastColumn) {
        BeginChange();
        Calculation2[] columns = ColumnData;
        // Columns beyond the allocated column array have no data, so lastColumn is clamped to it.
        // firstColumn is not adjusted.
        if (lastColumn > columns.Length - 1) {
            lastColumn = columns.Length - 1;
        }
        for (int column = firstColumn; column <= lastColumn; column++) {
            columns[column].ClearRows(firstRow, lastRow);
        }
        SetRowRangeFlag(firstColumn, lastColumn, false);
    }

    /// <summary>
    /// An index beyond the chain array is ignored, but Invalidate still runs.
    /// </summary>
    internal void ResetRowHeight(int index) {
        CellChain[] chains = GetColumnChains();
        if (index < chains.Length) {
            chains[index].SetCustom(false);
        }
        Invalidate();
    }

    /// <summary>
    /// An out-of-range index skips the flag write, but OnColumnsChanged is still raised with the
    /// value.
    /// </summary>
    internal void SetRowVisibility(int index, bool value) {
        CellChain[] chains = GetColumnChains();
        if (index < chains.Length) {
            chains[index].SetDirty(value);
        }
        base.OnColumnsChanged(value);
    }

    /// <summary>
    /// Clamps last to the chain array and sets the dirty flag on every chain from first to last.
    /// </summary>
    internal void SetRowRangeFlag(int first, int last, bool value) {
        CellChain[] chains = GetColumnChains();
        if (last >= chains.Length) {
            last = chains.Length - 1;
        }
        for (int index = first; index <= last; index++) {
            chains[index].SetDirty(value);
        }
        base.OnColumnsChanged(value);
    }

    /// <summary>
    /// Mirrors SetRowsHidden on cellFlags using the row metrics. A whole-range change (0..1048575)
    /// also updates the default flags, and bit 8 is the hidden bit that ScanEdge tests.
    /// </summary>
    internal void SetColumnHidden(int first, int last, bool hidden) {
        int start = ScanEdge(ref cellFlags, first, last, hidden, sheetMetrics.GetRowStart());
        int end = ScanEdge(ref cellFlags, first, last, hidden, sheetMetrics.GetRowEnd());
        if (end >= 0 && end < sheetMetrics.GetRowMinimum()) {
            end = sheetMetrics.GetRowMinimum();
        }
        if (first == 0 && last == 1048575) {
            CellAlignment flags = (CellAlignment)cellFlags.GetDefaultFlags();
            if (hidden) {
                flags |= CellAlignment.Hidden;
            } else {
                flags &= ~CellAlignment.Hidden;
            }
            cellFlags.SetDefaultFlags((int)flags);
        }
        cellFlags.SetFlag(first, last, 8, hidden);
        sheetMetrics.SetRowStart(start);
        sheetMetrics.SetRowEnd(end);
    }

    /// <summary>
    /// Returns where a visible edge moves after first..last is hidden or shown, reading the flags
    /// before they change. For example, with edge 5, hiding 3..7, runs 8..9 hidden and 10 visible,
    /// the edge becomes 10.
    /// </summary>
    private int ScanEdge(ref CellRecordList list, int first, int last, bool hide, int edge) {
        int runFirst, runLast, flags;
        if (hide) {
            // When hiding, the edge moves only if it lies inside the range and its run is still
            // visible. It then steps past the range and any following hidden runs, stopping at the
            // list end.
            if (first <= edge && edge <= last) {
                list.GetRun(edge, out runFirst, out runLast, out flags);
                if ((flags & 8) == 0) {
                    edge = last + 1;
                    while (true) {
                        if (edge >= list.GetEnd()) {
                            edge = list.GetEnd();
                            break;
                        }
                        list.GetRun(edge, out runFirst, out runLast, out flags);
                        if ((flags & 8) == 0) {
                            break;
                        }
                        edge = runLast + 1;
                    }
                }
            }
        } else if (first < edge && edge <= last + 1) {
            list.GetRun(edge - 1, out runFirst, out runLast, out flags);
            if ((flags & 8) != 0) {
                edge = runFirst;
                while (true) {
                    if (edge <= first) {
                        edge = first;
                        break;
                    }
                    list.GetRun(edge - 1, out runFirst, out runLast, out flags);
                    if ((flags & 8) == 0) {
                        break;
                    }
                    edge = runFirst;
                }
            }
        }
        return edge;
    }

    /// <summary>
    /// Stores the text verbatim as a string without any parsing, so "=1" or "12" stays text.
    /// </summary>
    internal void SetTextCell(int row, int column, string text) {
        FormulaContext.FormulaBuilder.SetText(text);
        SetStringCell(row, column, WorkbookContext2.GetStringTable().AddString(ref FormulaContext.FormulaBuilder));
        SetRowVisibility(column, false);
    }

    /// <summary>
    /// Dispatches on the value's runtime type, and cells inside an array formula are ignored. Every
    /// branch that does not return early ends at SetRowVisibility(column, false), and an
    /// unsupported type throws ArgumentException.
    /// </summary>
    internal void SetValue(int row, int column, object value, out bool formatChanged, RangeTarget target) {
        formatChanged = false;
        if (IsInArrayFormula(row, column)) {
            return;
        }
        if (value is double) {
            base.SetDouble(row, column, (double)value, true);
        } else if (value is string) {
            string text = (string)value;
            // An empty string clears the cell, unless the cell's format is a text format, in which
            // case the empty text goes through TrySetText.
            if (text.Length != 0 || GetCellState(row, column).GetFormat().IsTextFormat()) {
                TrySetText(row, column, text, FormulaContext.GetReferenceStyle(), out formatChanged, false);
                return;
            }
            ClearValue(row, column);
            return;
        } else if (value is int) {
            base.SetNumber(row, column, (double)(int)value, true);
        } else if (value is bool) {
            SetBoolean(row, column, (bool)value);
        } else if (value is DateTime) {
            // The DateTime becomes a serial number. A valid serial in a cell without a date format
            // also gets a format: 14 for whole serials from 1 up, 22 for fractional ones from 1
            // up, and 21 below 1. For example, 45000.5 gets 22.
            double serial = DateConverter.FromTicks(((DateTime)value).Ticks, WorkbookContext2.Date1904);
            base.SetNumber(row, column, serial, true);
            if (DateConverter.IsValidDate(serial, WorkbookContext2.Date1904) && !GetCellState(row, column).GetFormat().HasDateFormat()) {
                bool hasDate = serial >= 1d;
                bool hasTime = !(Math.Floor(serial) == serial);
                int formatIndex = 14;
                if (hasDate) {
                    if (hasTime) {
                        formatIndex = 22;
                    }
                } else {
                    formatIndex = 21;
                }
                SetCellFormatRange(row, row, column, WorkbookContext2.GetFormatTable().GetByIndex(formatIndex));
            }
        } else if (value == null || value == DBNull.Value) {
            if (HasValue(row, column)) {
                base.SetEmpty(row, column, 1, true);
                target.MarkChanged();
                SetRowVisibility(column, false);
            }
            return;
        } else if (value is ValueError) {
            base.SetError(row, column, (ValueError)value);
        } else if (value is decimal) {
            base.SetDouble(row, column, (double)(decimal)value, true);
        } else if (value is long) {
            base.SetNumber(row, column, (double)(long)value, true);
        } else if (value is short) {
            base.SetNumber(row, column, (double)(short)value, true);
        } else if (value is float) {
            base.SetDouble(row, column, (double)(float)value, true);
        } else if (value is char) {
            SetCharacter(row, column, (char)value);
        } else if (value is byte) {
            base.SetNumber(row, column, (double)(byte)value, true);
        } else if (value is BondFunctions.ResultSink) {
            BondFunctions.ResultSink result = (BondFunctions.ResultSink)value;
            switch (result.GetState()) {
            case BondFunctions.RangeState.Number:
                base.SetNumber(row, column, result.NumberValue, true);
                break;
            case BondFunctions.RangeState.Text:
                SetStringValue(row, column, ref result.TextValue);
                break;
            case BondFunctions.RangeState.Boolean:
                SetBoolean(row, column, result.GetBoolean());
                break;
            default:
                base.SetError(row, column, result.GetError());
                break;
            }
        } else if (value is object[,]) {
            SetValue(row, column, ((object[,])value)[0, 0], out formatChanged, target);
            return;
        } else {
            throw new ArgumentException(GetLocale().InvalidValueTypeMessage);
        }
        SetRowVisibility(column, false);
    }

    /// <summary>
    /// Returns whether any run's flags changed, and does nothing when level is 0 or below. Runs are
    /// walked forward from 0, or backward from the list end, and each run's level is its low three
    /// bits plus one.
    /// </summary>
    internal bool ExtendRuns(ref CellRecordList list, int level, bool forward) {
        int previousLevel = 0;
        bool changed = false;
        if (level > 0) {
            MarkOutlineDirty();
            int index = 0;
            if (!forward) {
                index = list.GetEnd();
            }
            while (true) {
                int first, last, flags;
                list.GetRun(index, out first, out last, out flags);
                int runLevel = (flags & 7) + 1;
                int newFlags = flags;
                // Runs deeper than level 1 get bit 8 set when they are deeper than the target
                // level and cleared otherwise. For example, flags 2 give run level 3, which gets
                // bit 8 at target level 2.
                if (runLevel > 1) {
                    if (runLevel > level) {
                        newFlags |= 8;
                    } else {
                        newFlags &= -9;
                    }
                }
                // When stepping up from a deeper run to one at or below the target level, bit 16
                // is set if the run is exactly at the target level and cleared if it is shallower.
                // That change applies only to the single position at index.
                if (runLevel <= level && runLevel < previousLevel) {
                    if (runLevel < level) {
                        newFlags &= -17;
                    } else {
                        newFlags |= 16;
                    }
                    first = last = index;
                }
                if (newFlags != flags) {
                    // The mask -25 (~24) limits the update to bits 8 and 16, so the level bits are
                    // never touched.
                    list.UpdateFlags(first, last, -25, newFlags & 24);
                    changed = true;
                }
                if (forward) {
                    index = last + 1;
                    if (index > list.GetEnd()) {
                        break;
                    }
                } else {
                    index = first - 1;
                    if (index < 0) {
                        break;
                    }
                }
                previousLevel = runLevel;
            }
        }
        return changed;
    }
}
