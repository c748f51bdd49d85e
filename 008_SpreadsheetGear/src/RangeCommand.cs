/*
 * Defines undoable spreadsheet edit commands, each a nested subclass of one abstract base that
 * extends the library's CommandRange. Every subclass stores its arguments when it is built,
 * reports a DisplayText label and the UndoFlags naming which kinds of range state are captured for
 * undo, and does its work in Execute, which returns false to cancel after a declined confirmation
 * or a rejected entry. The base adds a shared confirmation step for replacing mixed conditional
 * formats, and a lookup that maps a passed condition onto the command's own range; the delete,
 * modify and conditional-format formatting commands all go through that lookup. Several commands
 * hold an options object or setters that must be filled before Execute runs, since Execute only
 * reads them; EnterFormula is the most involved, covering sign-prefixed text, array and multi-cell
 * entry, validation prompts with rollback, and rich text.
 */
using System;
using System.Linq;
using SpreadsheetGear;
using SpreadsheetGear.Commands;
using SpreadsheetGear.Shapes;

/// <summary>
/// Abstract base for every command in this file; the range given to the constructor becomes the
/// inherited Range that each Execute acts on, and each subclass overrides UndoFlags to say what the
/// undo snapshot must cover.
/// </summary>
internal abstract class RangeCommand : CommandRange {

    internal RangeCommand(IRange range) : base(range) {
    }

    /// <summary>
    /// Casts the range's worksheet to the concrete Worksheet2 so that members missing from the
    /// public interface can be called; a worksheet of any other type makes the cast throw
    /// InvalidCastException.
    /// </summary>
    internal Worksheet2 GetCurrentWorksheet() {
        return (Worksheet2) Range.Worksheet;
    }

    /// <summary>
    /// Returns true straight away when FormatConditionsDefined is true; otherwise it asks the user
    /// whether all conditional formats may be replaced. A yes calls ᜀ on the worksheet with
    /// sourceRange and Range and then returns true, and any other answer returns false, which the
    /// calling Execute passes on to cancel before it changes anything.
    /// </summary>
    protected bool ConfirmFormatConditionReplace(IRange sourceRange) {
        if (!Range.FormatConditionsDefined) {
            // Only ConfirmationResult.ᜁ counts as consent here; every other result, including a
            // dismissed dialog, takes the cancel path.
            if (ShowConfirmationWithEvent("The selection contains more than one type of conditional format.\r\n\r\nAll conditional formats will be replaced.", ConfirmationEvent.ᜁ) != ConfirmationResult.ᜁ) {
                return false;
            }

            GetCurrentWorksheet().ᜀ(sourceRange, Range);
        }

        return true;
    }

    /// <summary>
    /// Casts the given condition to km, so a condition from another implementation throws here. It
    /// confirms replacement using the range returned by ᜆ(), then indexes this command's own
    /// Range.FormatConditions with ᜅ() so that the caller works on the matching condition of its
    /// own range. Callers pass the same field as input and output, so on success the field is
    /// overwritten with the re-fetched condition, and on cancel it is set to null.
    /// </summary>
    protected bool TryGetFormatCondition(IFormatCondition condition, out IFormatCondition result) {
        Worksheet2.RangeImpl.km conditionImpl = (Worksheet2.RangeImpl.km) condition;
        if (!ConfirmFormatConditionReplace(conditionImpl.ᜆ())) {
            result = null;
            return false;
        }

        // The index from the passed condition selects the entry in this range's collection; the
        // object passed in is not the one that gets modified.
        result = Range.FormatConditions[conditionImpl.ᜅ()];
        return true;
    }

    /// <summary>
    /// Used by FormatBorders2 to remove the facing edge of a neighbouring cell block by setting its
    /// line style to None.
    /// </summary>
    private void ClearBorder(IBorder border) {
        border.LineStyle = LineStyle.None;
    }

    /// <summary>
    /// Adds a comment holding the stored text to Range; Comment() returns null until Execute has
    /// run and afterwards returns the comment object that AddComment produced.
    /// </summary>
    internal class InsertComment : RangeCommand {

        private IComment comment;

        private string text;

        internal InsertComment(IRange range, string text) : base(range) {
            this.text = text;
        }

        internal IComment Comment() {
            return comment;
        }

        public override string DisplayText => "Insert Comment";

        protected override CommandRangeUndoFlags UndoFlags => CommandRangeUndoFlags.Comments;

        protected override bool Execute() {
            comment = this.Range.AddComment(text);
            return true;
        }
    }

    /// <summary>
    /// Adds a new conditional format to Range after the mixed-format confirmation, which uses
    /// sourceRange as the reference range. CreatedCondition() stays null if Execute cancels or has
    /// not run yet.
    /// </summary>
    internal class AddFormatCondition : RangeCommand {

        private readonly IRange sourceRange;

        private IFormatCondition createdCondition;

        private readonly FormatConditionType conditionType;

        private readonly FormatConditionOperator conditionOperator;

        private readonly string formula1;

        private readonly string formula2;

        internal AddFormatCondition(IRange range, IRange sourceRange, FormatConditionType conditionType, FormatConditionOperator conditionOperator, string formula1, string formula2) : base(range) {
            this.sourceRange = sourceRange;
            this.conditionType = conditionType;
            this.conditionOperator = conditionOperator;
            this.formula1 = formula1;
            this.formula2 = formula2;
        }

        internal IFormatCondition CreatedCondition() {
            return createdCondition;
        }

        public override string DisplayText => "Add Conditional Format";

        protected override CommandRangeUndoFlags UndoFlags => CommandRangeUndoFlags.FormatConditions;

        protected override bool Execute() {
            if (!ConfirmFormatConditionReplace(sourceRange)) {
                return false;
            }

            // Both formulas are always passed to Add, whatever the operator; formula2 reaches the
            // library even when the operator needs only one formula.
            createdCondition = Range.FormatConditions.Add(conditionType, conditionOperator, formula1, formula2);
            return true;
        }
    }

    /// <summary>
    /// Auto-fills from Range into destination. The undo flags cover formats, values, hyperlinks,
    /// merges, validation and conditional formats, because all of these can be written into the
    /// destination cells.
    /// </summary>
    internal class AutoFill2 : RangeCommand {

        private readonly IRange destination;

        private readonly AutoFillType fillType;

        internal AutoFill2(IRange range, IRange destination, AutoFillType fillType) : base(range) {
            this.destination = destination;
            this.fillType = fillType;
        }

        public override string DisplayText => "Auto Fill";

        protected override CommandRangeUndoFlags UndoFlags => CommandRangeUndoFlags.Formats | CommandRangeUndoFlags.Values | CommandRangeUndoFlags.Hyperlinks | CommandRangeUndoFlags.MergeState | CommandRangeUndoFlags.Validation | CommandRangeUndoFlags.FormatConditions;

        protected override bool Execute() {
            // CheckSingleRange is inherited and runs before any change, so whatever it rejects is
            // rejected before the sheet is touched.
            CheckSingleRange();
            Range.AutoFill(destination, fillType);
            return true;
        }

        /// <summary>
        /// Reports destination as the changed area instead of the source Range that the command was
        /// built on.
        /// </summary>
        internal override IRange ModifiedRange => destination;
    }

    /// <summary>
    /// Applies one AutoFilter criterion to a column of Range; field selects the column and
    /// criteria2 goes with the operator.
    /// </summary>
    internal class Filter : RangeCommand {

        private readonly int field;

        private readonly object criteria1;

        private readonly object criteria2;

        private readonly AutoFilterOperator filterOperator;

        internal Filter(IRange range, int field, object criteria1, object criteria2, AutoFilterOperator filterOperator) : base(range) {
            this.field = field;
            this.criteria1 = criteria1;
            this.criteria2 = criteria2;
            this.filterOperator = filterOperator;
            // This filter command turns off reselection of its range on undo and redo, which every
            // other command here leaves at the base default.
            ReselectOnUndoRedo = false;
        }

        public override string DisplayText => "Filter";

        protected override CommandRangeUndoFlags UndoFlags => CommandRangeUndoFlags.AutoFilters;

        protected override bool Execute() {
            // The library's argument order is field, criteria1, operator, criteria2, and the final
            // true is passed on every run.
            Range.AutoFilter(field, criteria1, filterOperator, criteria2, true);
            return true;
        }
    }

    /// <summary>
    /// Calls the same argument-free Range.AutoFilter() whether turnOn is true or false; turnOn only
    /// chooses the label and whether CheckSingleRange runs first.
    /// </summary>
    internal class AutoFilterToggle : RangeCommand {

        private readonly bool turnOn;

        internal AutoFilterToggle(IRange range, bool turnOn) : base(range) {
            this.turnOn = turnOn;
        }

        public override string DisplayText => "AutoFilter " + (turnOn ? "On" : "Off");

        protected override CommandRangeUndoFlags UndoFlags => CommandRangeUndoFlags.AutoFilters;

        protected override bool Execute() {
            if (turnOn) {
                CheckSingleRange();
            }

            Range.AutoFilter();
            return true;
        }
    }

    /// <summary>
    /// Acts on the worksheet's AutoFilter rather than on Range: apply calls ApplyFilter, and
    /// otherwise ShowAllData shows every filtered-out row.
    /// </summary>
    internal class AutoFilterApply : RangeCommand {

        private readonly bool apply;

        internal AutoFilterApply(IRange range, bool apply) : base(range) {
            this.apply = apply;
        }

        public override string DisplayText => "AutoFilter " + (apply ? "Apply" : "Clear");

        protected override CommandRangeUndoFlags UndoFlags => CommandRangeUndoFlags.AutoFilters;

        protected override bool Execute() {
            IAutoFilter autoFilter = this.Range.Worksheet.AutoFilter;
            if (apply) {
                autoFilter.ApplyFilter();
            } else {
                autoFilter.ShowAllData();
            }

            return true;
        }
    }

    /// <summary>
    /// Removes all comments in Range; only comment state is captured for undo.
    /// </summary>
    internal class ClearComments2 : RangeCommand {
        internal ClearComments2(IRange range) : base(range) {
        }

        public override string DisplayText => "Clear Comments";

        protected override CommandRangeUndoFlags UndoFlags => CommandRangeUndoFlags.Comments;

        protected override bool Execute() {
            Range.ClearComments();
            return true;
        }
    }

    /// <summary>
    /// Removes row and column grouping from Range after the single-range check.
    /// </summary>
    internal class ClearOutline2 : RangeCommand {
        internal ClearOutline2(IRange range) : base(range) {
        }

        public override string DisplayText => "Clear Outline";

        protected override CommandRangeUndoFlags UndoFlags => CommandRangeUndoFlags.RowInfo | CommandRangeUndoFlags.ColumnInfo;

        protected override bool Execute() {
            CheckSingleRange();
            Range.ClearOutline();
            return true;
        }

        /// <summary>
        /// Reports every cell of the worksheet as changed, not only Range, to match the row and
        /// column info that the undo flags capture.
        /// </summary>
        internal override IRange ModifiedRange => this.Range.Worksheet.Cells;
    }

    /// <summary>
    /// Builds a data series across Range after the single-range check.
    /// </summary>
    internal class DataSeries2 : RangeCommand {

        private readonly DataSeriesType seriesType;

        private readonly DataSeriesDate dateUnit;

        private readonly bool byRows;

        private readonly bool trend;

        private readonly double step;

        private readonly double stop;

        internal DataSeries2(IRange range, DataSeriesType seriesType, DataSeriesDate dateUnit, bool byRows, bool trend, double step, double stop) : base(range) {
            this.seriesType = seriesType;
            this.dateUnit = dateUnit;
            this.byRows = byRows;
            this.trend = trend;
            this.step = step;
            this.stop = stop;
        }

        public override string DisplayText => "Data Series";

        protected override CommandRangeUndoFlags UndoFlags => CommandRangeUndoFlags.Formats | CommandRangeUndoFlags.Values | CommandRangeUndoFlags.Hyperlinks | CommandRangeUndoFlags.MergeState | CommandRangeUndoFlags.Validation | CommandRangeUndoFlags.FormatConditions;

        protected override bool Execute() {
            CheckSingleRange();
            // The library takes these values in a different order from the constructor: byRows
            // first, then type, date unit, step, stop, and trend last.
            Range.DataSeries(byRows, seriesType, dateUnit, step, stop, trend);
            return true;
        }
    }

    /// <summary>
    /// Deletes one conditional format. The condition is first re-fetched from this command's range
    /// through TryGetFormatCondition, so the mixed-format prompt can cancel the deletion.
    /// </summary>
    internal class DeleteFormatCondition : RangeCommand {

        private IFormatCondition condition;

        internal DeleteFormatCondition(IRange range, IFormatCondition condition) : base(range) {
            this.condition = condition;
        }

        public override string DisplayText => "Delete Conditional Format";

        protected override CommandRangeUndoFlags UndoFlags => CommandRangeUndoFlags.FormatConditions;

        protected override bool Execute() {
            // The out argument writes back into the field, so a cancelled run leaves condition set
            // to null.
            if (!TryGetFormatCondition(condition, out condition)) {
                return false;
            }

            condition.Delete();
            return true;
        }
    }

    /// <summary>
    /// Deletes every hyperlink in Range; the undo snapshot also covers formats and values, not only
    /// the hyperlinks.
    /// </summary>
    internal class DeleteHyperlink : RangeCommand {
        internal DeleteHyperlink(IRange range) : base(range) {
        }

        public override string DisplayText => "Delete Hyperlink";

        protected override CommandRangeUndoFlags UndoFlags => CommandRangeUndoFlags.Formats | CommandRangeUndoFlags.Values | CommandRangeUndoFlags.Hyperlinks;

        protected override bool Execute() {
            Range.Hyperlinks.Delete();
            return true;
        }
    }

    /// <summary>
    /// Deletes the data validation on Range; only validation state is captured for undo.
    /// </summary>
    internal class DeleteValidation : RangeCommand {
        internal DeleteValidation(IRange range) : base(range) {
        }

        public override string DisplayText => "Delete Validation";

        protected override CommandRangeUndoFlags UndoFlags => CommandRangeUndoFlags.Validation;

        protected override bool Execute() {
            Range.Validation.Delete();
            return true;
        }
    }

    /// <summary>
    /// Enters typed text into cells. Which cells are written depends on entryMode, and an entry
    /// that fails validation can be rolled back through a range-state snapshot taken just before
    /// the write.
    /// </summary>
    internal class EnterFormula : RangeCommand {

        /// <summary>
        /// The text exactly as the user typed it; Execute may work on a copy with a leading "=",
        /// but it goes back to this value after each write.
        /// </summary>
        private readonly string entryText;

        private readonly IRange targetCell;

        private readonly ModeKind entryMode;

        /// <summary>
        /// Snapshot taken before the write so that a rejected entry can be undone. It may be the
        /// same object as the inherited _rangeState, and in that case this class must not dispose
        /// it.
        /// </summary>
        private Worksheet2.RangeImpl.kh entryRangeState;

        /// <summary>
        /// Set only when a validation error alert is actually shown, so HasValidationAlert is false
        /// for entries that were valid or never prompted.
        /// </summary>
        private global::ᜍ.ay validationAlert;

        /// <summary>
        /// Defaults to true; when false, an invalid entry is rolled back without asking, because
        /// ValidateEntry then never marks it as accepted.
        /// </summary>
        private bool validationPrompt;

        /// <summary>
        /// Optional formatted runs laid over the entered text by ApplyRichText after the entry
        /// passes validation; null means plain text.
        /// </summary>
        private TextStyle.aqu richTextRuns;

        /// <summary>
        /// In Mode0 the command's Range is only the target cell, and in every other mode it is the
        /// whole selection, so DisplayText and the undo snapshot follow the same choice.
        /// </summary>
        internal EnterFormula(IRange range, IRange targetCell, string entryText, ModeKind entryMode) : base(entryMode == ModeKind.Mode0 ? targetCell : range) {

            this.entryText = entryText;
            this.targetCell = targetCell;
            this.entryMode = entryMode;
            validationPrompt = true;
        }

        internal TextStyle.aqu GetRichTextRuns() {
            return richTextRuns;
        }

        internal void SetRichTextRuns(TextStyle.aqu runs) {
            richTextRuns = runs;
        }

        /// <summary>
        /// The label runs entryText through CellClamp.ᜀ with a limit of 32, turns each newline into
        /// a space so the label stays on one line, and appends the relative address of Range.
        /// </summary>
        public override string DisplayText {
            get {
                string text = CellClamp.ᜀ(entryText, 32);
                text = text.Replace("\n", " ");
                string address = RangeHelpers.GetRelativeAddress(Range);
                return "Entry '" + text + "' in " + address;
            }
        }

        protected override CommandRangeUndoFlags UndoFlags => CommandRangeUndoFlags.Formats | CommandRangeUndoFlags.Values | CommandRangeUndoFlags.Hyperlinks;

        /// <summary>
        /// A snapshot that is shared with _rangeState is left for the base class to deal with; only
        /// one that this class created itself is disposed here before base.Dispose runs.
        /// </summary>
        public override void Dispose() {
            if (entryRangeState != null) {
                if (entryRangeState != _rangeState) {
                    entryRangeState.Dispose();
                }

                entryRangeState = null;
            }

            base.Dispose();
        }

        /// <summary>
        /// Writes the entry and then validates it and applies rich text. It returns false only when
        /// ValidateEntry rolls back a rejected entry, and it rethrows when even the text exactly as
        /// typed cannot be written.
        /// </summary>
        protected override bool Execute() {
            string text = entryText;
            // Only text of two or more characters that starts with + or - and goes into a cell
            // whose number format is not Text gets this check; a lone "+" or "-" is always written
            // as typed.
            if (text.Length > 1 && (text[0] == '+' || text[0] == '-') && Range.NumberFormatType != NumberFormatType.Text) {
                FormatCursor cursor = new FormatCursor(((BuildInfo) WorkbookSet).ᜮ(), new CharBuffer(text));
                double number = 0.0;
                int length = 0;
                // When cursor.ᜀ, given slots for a double and a length, returns false, the text is
                // treated as a formula by adding "=", so an entry like +A1 would be written as
                // =+A1.
                if (!cursor.ᜀ(ref number, ref length, true, false)) {
                    text = "=" + text;
                }
            }

            // Loops at most twice: the first pass may use the "="-prefixed text, and if writing it
            // throws, the catch block resets to entryText and tries once more.
            while (true) {
                try {
                    bool hasLineBreak = text.Contains("\n");
                    ModeKind mode = entryMode;
                    // Modes other than Mode0 and Mode1 fall back to Mode0 when Range has exactly
                    // one cell, so a single cell never goes through the copy path.
                    if (mode != ModeKind.Mode0 && mode != ModeKind.Mode1 && Range.CellCount == 1L) {
                        mode = ModeKind.Mode0;
                    }

                    switch (mode) {
                        case ModeKind.Mode0:
                            // The snapshot is taken on the target cell before its formula changes
                            // so that ValidateEntry can restore it.
                            CaptureRangeState(targetCell);

                            if (text.Length > 0) {
                                targetCell.Formula = text;
                            } else {
                                // Empty text clears the cell's whole merge area, so a merged block
                                // is emptied as a whole instead of only its top-left cell.
                                targetCell.MergeArea.ClearContents();
                            }

                            // From here on text equals entryText, so an exception thrown by
                            // validation, rich text or wrapping is rethrown instead of retried.
                            text = entryText;
                            if (!ValidateEntry()) {
                                return false;
                            }

                            ApplyRichText();
                            // A line break in the entry turns on wrapping for the target cell so
                            // that the extra lines can be seen.
                            if (hasLineBreak) {
                                targetCell.WrapText = true;
                            }

                            break;
                        // Array entry: the snapshot covers the whole Range and the text becomes
                        // one array formula across it; wrap text is not changed in this mode.
                        case ModeKind.Mode1:
                            CaptureRangeState(Range);

                            Range.FormulaArray = text;
                            text = entryText;
                            if (!ValidateEntry()) {
                                return false;
                            }

                            ApplyRichText();
                            break;
                        default: {
                                // Multi-cell entry: the text goes into the target cell first and
                                // is then copied over the whole range, so relative references
                                // shift as they would in a normal paste.
                                IRange targetRange = Range;
                                // The number format is saved before the write so that a format
                                // change caused by the entry can be detected afterwards.
                                string numberFormat = targetCell.NumberFormat;

                                CaptureRangeState(targetCell);

                                if (text.Length > 0) {
                                    targetCell.Formula = text;
                                } else {
                                    // Unlike Mode0, only the target cell itself is cleared here,
                                    // not its merge area.
                                    targetCell.ClearContents();
                                }

                                text = entryText;
                                if (!ValidateEntry()) {
                                    return false;
                                }

                                ApplyRichText();
                                // If the cell's number format is unchanged, only formulas are
                                // pasted; if the entry changed it, number formats are pasted as
                                // well so every cell in the range gets the same format.
                                PasteType pasteType = numberFormat.Equals(targetCell.NumberFormat) ? PasteType.Formulas : PasteType.FormulasAndNumberFormats;

                                // Copies from the target cell into every cell of the range, the
                                // target included, with no paste arithmetic and both trailing
                                // flags false.
                                targetCell.Copy(targetRange, pasteType, PasteOperation.None, false, false);

                                if (hasLineBreak) {
                                    targetRange.WrapText = true;
                                }

                                break;
                            }
                    }
                } catch {
                    // A failure while the "="-prefixed text was in use is retried once with the
                    // text exactly as typed; with the typed text already in use the exception goes
                    // up unchanged.
                    if (text != entryText) {
                        text = entryText;
                        continue;
                    }

                    throw;
                }

                break;
            }

            return true;
        }

        /// <summary>
        /// Lets the caller read and change whether an invalid entry is offered to the user or
        /// rolled back without asking.
        /// </summary>
        internal bool GetValidationPrompt() {
            return validationPrompt;
        }

        internal void SetValidationPrompt(bool prompt) {
            validationPrompt = prompt;
        }

        internal bool HasValidationAlert() {
            return GetValidationAlert() != null;
        }

        internal global::ᜍ.ay GetValidationAlert() {
            return validationAlert;
        }

        /// <summary>
        /// Takes or reuses the undo snapshot for the range about to be written. If
        /// rangeImpl.ᜡ().ᜟ().ᜀ, called with the target cell, returns null, it takes nothing and
        /// leaves entryRangeState as it was, so ValidateEntry then has nothing to check. If
        /// rangeImpl.ᜀ accepts the range held in the inherited snapshot, that snapshot is shared;
        /// otherwise a new kh is built using the flags that UndoFlags maps to.
        /// </summary>
        private void CaptureRangeState(IRange range) {
            Worksheet2.RangeImpl rangeImpl = (Worksheet2.RangeImpl) range;
            bool unused;
            // The check uses targetCell even when the range argument is the whole array range.
            if (rangeImpl.ᜡ().ᜟ().ᜀ((Worksheet2.RangeImpl) targetCell, out unused) == null) {
                return;
            }

            if (_rangeState != null && rangeImpl.ᜀ(_rangeState.ᜂ())) {
                entryRangeState = _rangeState;
            } else {
                entryRangeState = new Worksheet2.RangeImpl.kh(rangeImpl, UndoFlagsToRangeStateFlags);
            }
        }

        /// <summary>
        /// Returns true when the entry may stay. With no snapshot, or when the target cell's
        /// Validation.Value is true, it accepts at once. Otherwise, with prompting on, an error
        /// alert is shown when ShowError is set, and the entry is accepted only if the alert
        /// returns ᜁ or ᜄ; with ShowError off it is accepted without asking. With prompting off it
        /// is always refused. A refused entry with a non-null ᜂ() is rolled back through ᜁ() and
        /// returns false; the snapshot reference is dropped in every case.
        /// </summary>
        private bool ValidateEntry() {
            if (entryRangeState == null) {
                return true;
            }

            IValidation validation = targetCell.Validation;
            if (validation.Value) {
                if (entryRangeState != _rangeState) {
                    entryRangeState.Dispose();
                }

                entryRangeState = null;
                return true;
            }

            bool accepted = false;

            if (GetValidationPrompt()) {
                if (validation.ShowError) {
                    validationAlert = new global::ᜍ.ay(validation);

                    // The alert is shown through UIManager.ᜀ, and its result is read back
                    // afterwards from validationAlert.ᜀ().
                    UIManager.ᜀ((global::ᜍ) validationAlert);
                    switch (validationAlert.ᜀ()) {
                        case ConfirmationResult.ᜁ:
                        case ConfirmationResult.ᜄ:
                            accepted = true;
                            break;
                    }
                } else {
                    accepted = true;
                }
            }

            if (accepted) {
                if (entryRangeState != _rangeState) {
                    entryRangeState.Dispose();
                }

                entryRangeState = null;
            } else {
                if (entryRangeState.ᜂ() != null) {
                    entryRangeState.ᜁ();
                    // A rolled-back snapshot that was shared with the base is also removed from
                    // _rangeState so the base no longer holds it.
                    if (entryRangeState == _rangeState) {
                        _rangeState = null;
                    }

                    entryRangeState = null;
                    return false;
                }

                // With ᜂ() null there is nothing to roll back, so the entry stays and true is
                // returned even though it was refused.
                entryRangeState = null;
            }

            return true;
        }

        /// <summary>
        /// Lays the stored runs over the target cell's text one after another. It returns early
        /// when the worksheet's die() is true or when the worksheet's ᜀ finds no cell info for that
        /// row and column, and it does nothing when there are no runs or ᜄ() is false.
        /// </summary>
        private void ApplyRichText() {
            if (((Worksheet2.RangeImpl) targetCell).GetWorksheet().die()) {
                return;
            }

            Worksheet2 worksheet = (Worksheet2) targetCell.Worksheet;
            CellContext.yj cellInfo = default(CellContext.yj);

            if (!((WorksheetBase) worksheet).ᜀ(targetCell.Row, targetCell.Column, ref cellInfo)) {
                return;
            }

            if (GetRichTextRuns() != null && GetRichTextRuns().ᜄ()) {
                int start = 0;
                int runCount = GetRichTextRuns().ᜁ();
                // Each non-empty run covers the characters just after the previous one. For
                // example, runs "ab" then "cde" touch characters 0–1 and then 2–4; a null or empty
                // run is skipped and does not move the start.
                for (int i = 0; i < runCount; i++) {
                    TextStyle run = GetRichTextRuns().ᜀ(i);
                    string text = run.ᜂ();
                    int length = text?.Length ?? 0;
                    if (length > 0) {
                        // The Font is read from the Characters object before its Text is replaced,
                        // and every font property is then set from the run, so no part of the
                        // previous formatting is kept.
                        ICharacters characters = targetCell.GetCharacters(start, length);
                        IFont font = characters.Font;
                        characters.Text = text;
                        font.Bold = run.ᜀ();
                        font.Italic = run.ᜅ();
                        font.Name = run.ᜆ();
                        font.Size = run.ᜇ();
                        font.Strikethrough = run.ᜈ();
                        font.Underline = run.ᜌ();
                        font.Color = run.ᜁ();
                        start += length;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Copies the top row of Range down through the rest after the single-range check; the undo
    /// flags cover everything a fill can overwrite. FillLeft2, FillRight2 and FillUp2 below follow
    /// the same pattern in their own directions.
    /// </summary>
    internal class FillDown2 : RangeCommand {
        internal FillDown2(IRange range) : base(range) {
        }

        public override string DisplayText => "Fill Down";

        protected override CommandRangeUndoFlags UndoFlags => CommandRangeUndoFlags.Formats | CommandRangeUndoFlags.Values | CommandRangeUndoFlags.Hyperlinks | CommandRangeUndoFlags.MergeState | CommandRangeUndoFlags.Validation | CommandRangeUndoFlags.FormatConditions;

        protected override bool Execute() {
            CheckSingleRange();
            Range.FillDown();
            return true;
        }
    }

    /// <summary>
    /// Fills leftward across Range from its rightmost column after the single-range check.
    /// </summary>
    internal class FillLeft2 : RangeCommand {
        internal FillLeft2(IRange range) : base(range) {
        }

        public override string DisplayText => "Fill Left";

        protected override CommandRangeUndoFlags UndoFlags => CommandRangeUndoFlags.Formats | CommandRangeUndoFlags.Values | CommandRangeUndoFlags.Hyperlinks | CommandRangeUndoFlags.MergeState | CommandRangeUndoFlags.Validation | CommandRangeUndoFlags.FormatConditions;

        protected override bool Execute() {
            CheckSingleRange();
            Range.FillLeft();
            return true;
        }
    }

    /// <summary>
    /// Fills rightward across Range from its leftmost column after the single-range check.
    /// </summary>
    internal class FillRight2 : RangeCommand {
        internal FillRight2(IRange range) : base(range) {
        }

        public override string DisplayText => "Fill Right";

        protected override CommandRangeUndoFlags UndoFlags => CommandRangeUndoFlags.Formats | CommandRangeUndoFlags.Values | CommandRangeUndoFlags.Hyperlinks | CommandRangeUndoFlags.MergeState | CommandRangeUndoFlags.Validation | CommandRangeUndoFlags.FormatConditions;

        protected override bool Execute() {
            CheckSingleRange();
            Range.FillRight();
            return true;
        }
    }

    /// <summary>
    /// Fills upward through Range from its bottom row after the single-range check.
    /// </summary>
    internal class FillUp2 : RangeCommand {
        internal FillUp2(IRange range) : base(range) {
        }

        public override string DisplayText => "Fill Up";

        protected override CommandRangeUndoFlags UndoFlags => CommandRangeUndoFlags.Formats | CommandRangeUndoFlags.Values | CommandRangeUndoFlags.Hyperlinks | CommandRangeUndoFlags.MergeState | CommandRangeUndoFlags.Validation | CommandRangeUndoFlags.FormatConditions;

        protected override bool Execute() {
            CheckSingleRange();
            Range.FillUp();
            return true;
        }
    }

    /// <summary>
    /// Applies alignment and merge settings from an options object that the caller fills in
    /// beforehand; each setting is written only if its gating flag on the options object is true.
    /// </summary>
    internal class FormatAlignment : RangeCommand {

        private readonly BorderFormats.BorderFormatOptions alignmentOptions;

        internal FormatAlignment(IRange range) : base(range) {
            alignmentOptions = new BorderFormats.BorderFormatOptions();
        }

        public override string DisplayText => GetAlignmentOptions().ᜀ();

        internal BorderFormats.BorderFormatOptions GetAlignmentOptions() {
            return alignmentOptions;
        }

        /// <summary>
        /// Builds the undo flags from the same gates that Execute checks: the merge gate ᜆ adds
        /// values, hyperlinks and merge state, and any of the four alignment gates adds formats. If
        /// no gate is set the result is None, and Execute then changes nothing.
        /// </summary>
        protected override CommandRangeUndoFlags UndoFlags {
            get {
                var flags = CommandRangeUndoFlags.None;
                if (GetAlignmentOptions().ᜆ()) {
                    flags |= CommandRangeUndoFlags.Values | CommandRangeUndoFlags.Hyperlinks | CommandRangeUndoFlags.MergeState;
                }
                if (GetAlignmentOptions().ᜂ() || GetAlignmentOptions().ᜄ() || GetAlignmentOptions().ᜈ() || GetAlignmentOptions().ᜊ()) {
                    flags |= CommandRangeUndoFlags.Formats;
                }
                return flags;
            }
        }

        protected override bool Execute() {
            if (GetAlignmentOptions().ᜆ()) {
                // Prompts only when merging (ᜅ true) over more than one non-empty cell. Two filled
                // cells bring up the warning, one filled cell merges without it, and unmerging
                // never asks.
                if (GetAlignmentOptions().ᜅ() && RangeHelpers.CountNonEmptyCells(Range) > 1 && ShowConfirmationWithEvent("Merging cells will cause all data to be lost except for the upper-left most cell.", ConfirmationEvent.ᜁ) != ConfirmationResult.ᜁ) {
                    return false;
                }

                Range.MergeCells = GetAlignmentOptions().ᜅ();
            }

            if (GetAlignmentOptions().ᜂ()) {
                Range.HorizontalAlignment = GetAlignmentOptions().cdm();
            }

            if (GetAlignmentOptions().ᜄ()) {
                Range.VerticalAlignment = GetAlignmentOptions().ᜃ();
            }

            if (GetAlignmentOptions().ᜈ()) {
                Range.Orientation = GetAlignmentOptions().ᜇ();
            }

            if (GetAlignmentOptions().ᜊ()) {
                Range.WrapText = GetAlignmentOptions().ᜉ();
            }

            return true;
        }
    }

    /// <summary>
    /// Applies border settings from an options object to Range and can also clear the facing edges
    /// of neighbouring cells outside each area.
    /// </summary>
    internal class FormatBorders2 : RangeCommand {

        private readonly ᝥ.ᜁ borderOptions;

        internal FormatBorders2(IRange range) : base(range) {
            borderOptions = new ᝥ.ᜁ();
        }

        public override string DisplayText => GetBorderOptions().ᜃ();

        internal ᝥ.ᜁ GetBorderOptions() {
            return borderOptions;
        }

        protected override CommandRangeUndoFlags UndoFlags => CommandRangeUndoFlags.Formats | CommandRangeUndoFlags.FormatBorders;

        protected override bool Execute() {
            this.GetBorderOptions().ᜀ(this.Range.Borders);
            global::ᜣ edges = this.GetBorderOptions().ᜄ();
            // Neighbour clearing runs only when the ᜇ bit is set in the edge mask, and each side
            // then needs its own bit as well.
            if ((edges & global::ᜣ.ᜇ) != 0) {
                var cells = (this.Range.Worksheet).Cells;
                // Works area by area so that a range made of several areas clears the neighbours
                // of each block. With zero-based indices, an area at rows 1–2 and columns 1–2
                // clears the bottom edge of row 0, the right edge of column 0, the left edge of
                // column 3 and the top edge of row 3, each over the area's span.
                for (int i = 0; i < this.Range.AreaCount; i++) {
                    var area = this.Range.Areas[i];
                    int row = area.Row;
                    int lastRow = row + area.RowCount - 1;
                    int column = area.Column;
                    int lastColumn = column + area.ColumnCount - 1;
                    // The row > 0 and column > 0 guards, together with lastColumn < 16383 and
                    // lastRow < 1048575 below, keep each neighbour index inside the bounds that
                    // the code checks, so areas on the sheet edge skip that side.
                    if ((edges & global::ᜣ.ᜁ) != 0 && row > 0) {
                        this.ClearBorder(cells[row - 1, column, row - 1, lastColumn].Borders[BordersIndex.EdgeBottom]);
                    }

                    if ((edges & global::ᜣ.ᜂ) != 0 && column > 0) {
                        this.ClearBorder(cells[row, column - 1, lastRow, column - 1].Borders[BordersIndex.EdgeRight]);
                    }

                    if ((edges & global::ᜣ.ᜄ) != 0 && lastColumn < 16383) {
                        this.ClearBorder(cells[row, lastColumn + 1, lastRow, lastColumn + 1].Borders[BordersIndex.EdgeLeft]);
                    }

                    if ((edges & global::ᜣ.ᜃ) != 0 && lastRow < 1048575) {
                        this.ClearBorder(cells[lastRow + 1, column, lastRow + 1, lastColumn].Borders[BordersIndex.EdgeTop]);
                    }
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Sets column width for Range or autofits its columns; a negative width is raised to 0 in the
    /// constructor, so -3 becomes 0, and width is ignored when autoFit is true.
    /// </summary>
    internal class ColumnWidth2 : RangeCommand {

        private readonly double width;

        private readonly bool autoFit;

        internal ColumnWidth2(IRange range, double width, bool autoFit) : base(range) {
            this.width = Math.Max(0.0, width);
            this.autoFit = autoFit;
        }

        public override string DisplayText => "Column Width";

        protected override CommandRangeUndoFlags UndoFlags => CommandRangeUndoFlags.ColumnInfo;

        protected override bool Execute() {
            if (autoFit) {
                Range.Columns.AutoFit();
            } else {
                Range.ColumnWidth = width;
            }
            return true;
        }
    }

    /// <summary>
    /// Applies border options to one conditional format after re-fetching it from this range; a
    /// cancelled confirmation stops the command before any border changes.
    /// </summary>
    internal class FormatConditionBorders : RangeCommand {

        private IFormatCondition condition;

        private readonly ᝥ.ᜁ borderOptions;

        internal FormatConditionBorders(IRange range, IFormatCondition condition) : base(range) {
            this.condition = condition;
            borderOptions = new ᝥ.ᜁ();
        }

        public override string DisplayText => GetBorderOptions().ᜃ();

        internal ᝥ.ᜁ GetBorderOptions() {
            return borderOptions;
        }

        protected override CommandRangeUndoFlags UndoFlags => CommandRangeUndoFlags.FormatConditions;

        protected override bool Execute() {
            if (!this.TryGetFormatCondition(this.condition, out this.condition)) {
                return false;
            }
            this.GetBorderOptions().ᜀ(this.condition.Borders);
            return true;
        }
    }

    /// <summary>
    /// Applies font options to one conditional format, with the same re-fetch and cancel path as
    /// the border command.
    /// </summary>
    internal class FormatConditionFont : RangeCommand {
        private IFormatCondition condition;
        private readonly FontFormats.FontFormatOptions fontOptions;

        internal FormatConditionFont(IRange range, IFormatCondition condition) : base(range) {
            this.condition = condition;
            this.fontOptions = new FontFormats.FontFormatOptions();
        }

        public override string DisplayText => this.GetFontOptions().ᜉ();

        internal FontFormats.FontFormatOptions GetFontOptions() {
            return this.fontOptions;
        }

        protected override CommandRangeUndoFlags UndoFlags => CommandRangeUndoFlags.FormatConditions;

        protected override bool Execute() {
            if (!this.TryGetFormatCondition(this.condition, out this.condition)) {
                return false;
            }
            this.GetFontOptions().ᜀ(this.condition.Font);
            return true;
        }
    }

    /// <summary>
    /// Replaces the type, operator and formulas of an existing conditional format after re-fetching
    /// it, so the condition modified is the one that belongs to this command's range.
    /// </summary>
    internal class ModifyFormatCondition : RangeCommand {

        private IFormatCondition condition;

        private readonly FormatConditionType conditionType;

        private readonly FormatConditionOperator conditionOperator;

        private readonly string formula1;

        private readonly string formula2;

        internal ModifyFormatCondition(IRange range, IFormatCondition condition, FormatConditionType conditionType, FormatConditionOperator conditionOperator, string formula1, string formula2) : base(range) {

            this.condition = condition;
            this.conditionType = conditionType;
            this.conditionOperator = conditionOperator;
            this.formula1 = formula1;
            this.formula2 = formula2;
        }

        public override string DisplayText => "Conditional Format";

        protected override CommandRangeUndoFlags UndoFlags => CommandRangeUndoFlags.FormatConditions;

        protected override bool Execute() {

            if (!TryGetFormatCondition(condition, out condition)) {
                return false;
            }

            condition.Modify(conditionType, conditionOperator, formula1, formula2);
            return true;

        }
    }

    /// <summary>
    /// Applies interior options to one conditional format after the same re-fetch and confirmation.
    /// </summary>
    internal class FormatConditionInterior : RangeCommand {
        private IFormatCondition condition;

        private readonly ᝪ.ᜁ interiorOptions;

        internal FormatConditionInterior(IRange range, IFormatCondition condition) : base(range) {
            this.condition = condition;
            interiorOptions = new ᝪ.ᜁ();
        }

        public override string DisplayText => this.GetInteriorOptions().ᜃ();

        internal ᝪ.ᜁ GetInteriorOptions() {
            return interiorOptions;
        }

        protected override CommandRangeUndoFlags UndoFlags => CommandRangeUndoFlags.FormatConditions;

        protected override bool Execute() {
            if (!TryGetFormatCondition(condition, out condition)) {
                return false;
            }

            GetInteriorOptions().ᜀ(condition.Interior);
            return true;
        }
    }

    /// <summary>
    /// Applies font options from the options object to Range.Font; only formats are captured for
    /// undo.
    /// </summary>
    internal class FormatFont : RangeCommand {

        private readonly FontFormats.FontFormatOptions fontOptions;

        internal FormatFont(IRange range) : base(range) {
            fontOptions = new FontFormats.FontFormatOptions();
        }

        public override string DisplayText => GetFontOptions().ᜉ();

        internal FontFormats.FontFormatOptions GetFontOptions() {
            return fontOptions;
        }

        protected override CommandRangeUndoFlags UndoFlags => CommandRangeUndoFlags.Formats;

        protected override bool Execute() {
            GetFontOptions().ᜀ(Range.Font);
            return true;
        }
    }

    /// <summary>
    /// Adds or edits hyperlinks on Range through an options object. isNew is decided once at
    /// construction from the hyperlink count, so the label does not change after Execute runs.
    /// </summary>
    internal class EditHyperlink : RangeCommand {

        private readonly ᝩ.ᜀ hyperlinkOptions;

        private readonly bool isNew;

        internal EditHyperlink(IRange range) : base(range) {
            hyperlinkOptions = new ᝩ.ᜀ();
            isNew = (range.Hyperlinks.Count == 0);
        }

        public override string DisplayText {
            get {
                if (!isNew) {
                    return "Edit Hyperlink";
                }

                return "Add Hyperlink";
            }
        }

        internal ᝩ.ᜀ GetHyperlinkOptions() {
            return hyperlinkOptions;
        }

        protected override CommandRangeUndoFlags UndoFlags => CommandRangeUndoFlags.Formats | CommandRangeUndoFlags.Values | CommandRangeUndoFlags.Hyperlinks;

        protected override bool Execute() {
            GetHyperlinkOptions().cfl(Range);
            return true;
        }
    }

    /// <summary>
    /// Applies interior options from the options object to Range.Interior.
    /// </summary>
    internal class FormatInterior : RangeCommand {

        private readonly ᝪ.ᜁ interiorOptions;

        internal FormatInterior(IRange range) : base(range) {
            interiorOptions = new ᝪ.ᜁ();
        }

        public override string DisplayText => this.GetInteriorOptions().ᜃ();

        internal ᝪ.ᜁ GetInteriorOptions() {
            return interiorOptions;
        }

        protected override CommandRangeUndoFlags UndoFlags => CommandRangeUndoFlags.Formats;

        protected override bool Execute() {
            GetInteriorOptions().ᜀ(Range.Interior);
            return true;
        }
    }

    /// <summary>
    /// Writes Range.NumberFormat only when the options' ᜃ() is true; otherwise Execute changes
    /// nothing but still returns true.
    /// </summary>
    internal class FormatNumber : RangeCommand {

        private readonly DataLabels.DataLabelOptions numberFormatOptions;

        internal FormatNumber(IRange range) : base(range) {
            numberFormatOptions = new DataLabels.DataLabelOptions();
        }

        public override string DisplayText => GetNumberFormatOptions().ᜀ();

        internal DataLabels.DataLabelOptions GetNumberFormatOptions() {
            return numberFormatOptions;
        }

        protected override CommandRangeUndoFlags UndoFlags => CommandRangeUndoFlags.Formats;

        protected override bool Execute() {
            if (GetNumberFormatOptions().ᜃ()) {
                Range.NumberFormat = GetNumberFormatOptions().cgv();
            }

            return true;
        }
    }

    /// <summary>
    /// Sets Locked and FormulaHidden on Range, but only the ones whose setter was called, because
    /// each setter also records a bit in flags.
    /// </summary>
    internal class FormatProtection : RangeCommand {

        private bool locked;

        private bool formulaHidden;

        private ProtectionFlags flags;

        internal FormatProtection(IRange range) : base(range) {
            flags = ProtectionFlags.None;
        }

        public override string DisplayText => "Format Protection";

        protected override CommandRangeUndoFlags UndoFlags => CommandRangeUndoFlags.Formats;

        protected override bool Execute() {
            if (IsLockedSet()) {
                Range.Locked = locked;
            }

            if (IsFormulaHiddenSet()) {
                Range.FormulaHidden = formulaHidden;
            }

            return true;
        }

        /// <summary>
        /// Calling SetLocked(false) alone writes Locked = false and leaves FormulaHidden untouched
        /// on every cell.
        /// </summary>
        internal void SetLocked(bool value) {
            locked = value;
            flags |= ProtectionFlags.Locked;
        }

        internal void SetFormulaHidden(bool value) {
            formulaHidden = value;
            flags |= ProtectionFlags.FormulaHidden;
        }

        private bool IsLockedSet() {
            return (flags & ProtectionFlags.Locked) != 0;
        }

        private bool IsFormulaHiddenSet() {
            return (flags & ProtectionFlags.FormulaHidden) != 0;
        }

        /// <summary>
        /// Bit values combined in flags by the two setters and tested by the two Is…Set checks.
        /// </summary>
        private enum ProtectionFlags {
            None = 0,
            Locked = 1,
            FormulaHidden = 2,
            All = byte.MaxValue
        }
    }

    /// <summary>
    /// Sets row height for Range or autofits its rows; a negative height is raised to 0, and height
    /// is ignored when autoFit is true.
    /// </summary>
    internal class RowHeight2 : RangeCommand {

        private readonly double height;

        private readonly bool autoFit;

        internal RowHeight2(IRange range, double height, bool autoFit) : base(range) {
            this.height = Math.Max(0.0, height);
            this.autoFit = autoFit;
        }

        public override string DisplayText => "Row Height";

        protected override CommandRangeUndoFlags UndoFlags => CommandRangeUndoFlags.RowInfo;

        protected override bool Execute() {
            if (autoFit) {
                Range.Rows.AutoFit();
            } else {
                Range.RowHeight = height;
            }
            return true;
        }
    }

    /// <summary>
    /// Applies validation options to Range and asks before replacing when ValidationDefined is
    /// false; any answer other than ᜁ cancels.
    /// </summary>
    internal class SetValidation : RangeCommand {

        private readonly ep.ᜀ validationOptions;

        internal SetValidation(IRange range) : base(range) {
            validationOptions = new ep.ᜀ();
        }

        public override string DisplayText => GetValidationOptions().ᜁ();

        internal ep.ᜀ GetValidationOptions() {
            return validationOptions;
        }

        protected override CommandRangeUndoFlags UndoFlags => CommandRangeUndoFlags.Validation;

        protected override bool Execute() {
            if (!Range.ValidationDefined && ShowConfirmationWithEvent("The selection contains more than one type of validation.\r\n\r\nAll validation will be replaced.", ConfirmationEvent.ᜁ) != ConfirmationResult.ᜁ) {
                return false;
            }

            GetValidationOptions().chj(Range);
            return true;
        }
    }

    /// <summary>
    /// Chooses a list item on a form control; the worksheet's ᜃ is called with false before
    /// ListIndex is set, and cell state is captured so the undo covers any cell the control writes.
    /// </summary>
    internal class ListEntry : RangeCommand {

        private readonly IControlFormat control;

        private readonly int listIndex;

        internal ListEntry(IRange range, IControlFormat control, int listIndex) : base(range) {
            this.control = control;
            this.listIndex = listIndex;
        }

        public override string DisplayText => "Entry";

        protected override CommandRangeUndoFlags UndoFlags => CommandRangeUndoFlags.Formats | CommandRangeUndoFlags.Values | CommandRangeUndoFlags.Hyperlinks;

        protected override bool Execute() {
            GetCurrentWorksheet().ᜃ(false);
            control.ListIndex = listIndex;
            return true;
        }
    }

    /// <summary>
    /// Sets a form control's numeric value, capturing the same cell state as ListEntry for undo.
    /// </summary>
    internal class SetScrollValue : RangeCommand {
        private readonly IControlFormat control;

        private readonly double value;

        internal SetScrollValue(IRange range, IControlFormat control, double value) : base(range) {
            this.control = control;
            this.value = value;
        }

        public override string DisplayText => "Entry";

        protected override CommandRangeUndoFlags UndoFlags => CommandRangeUndoFlags.Formats | CommandRangeUndoFlags.Values | CommandRangeUndoFlags.Hyperlinks;

        protected override bool Execute() {
            control.Value = value;
            return true;
        }
    }

    /// <summary>
    /// Records the result of a goal-seek run. Before undo, the caller-supplied state is restored
    /// first and then the base undo runs. The changing cell is reported as the modified range.
    /// </summary>
    internal class GoalSeek : RangeCommand {
        internal interface IGoalSeekState {
            void Restore();
        }

        private readonly IGoalSeekState state;

        private readonly IRange changingCell;

        /// <summary>
        /// Null until CaptureValue is called; while it is null, Execute leaves the changing cell
        /// alone.
        /// </summary>
        private object value;

        internal GoalSeek(IGoalSeekState state, IRange range, IRange changingCell) : base(range) {
            this.state = state;
            this.changingCell = changingCell;
        }

        public override string DisplayText => "Goal Seek";

        protected override CommandRangeUndoFlags UndoFlags => CommandRangeUndoFlags.Values;

        internal override void BeforeUndo() {
            state.Restore();
            base.BeforeUndo();
        }

        protected override bool Execute() {
            if (value != null) {
                changingCell.Value = value;
            }
            return true;
        }

        internal override IRange ModifiedRange => changingCell;

        internal IRange ChangingRange() {
            return changingCell;
        }

        internal IRange OwnerRange() {
            return base.Range;
        }

        /// <summary>
        /// Copies the changing cell's current Value so that a later Execute, such as a redo, writes
        /// it back.
        /// </summary>
        internal void CaptureValue() {
            value = changingCell.Value;
        }
    }

    /// <summary>
    /// Hides the entire rows or columns that Range spans; the label reuses the row-height or
    /// column-width text, and only the matching row or column info is captured for undo.
    /// </summary>
    internal class HideRowOrColumn : RangeCommand {

        private readonly bool isRow;

        internal HideRowOrColumn(IRange range, bool isRow) : base(range) {
            this.isRow = isRow;
        }

        public override string DisplayText {
            get {
                if (!isRow) {
                    return "Column Width";
                }

                return "Row Height";
            }
        }

        protected override CommandRangeUndoFlags UndoFlags {
            get {
                if (!isRow) {
                    return CommandRangeUndoFlags.ColumnInfo;
                }

                return CommandRangeUndoFlags.RowInfo;
            }
        }

        protected override bool Execute() {
            if (isRow) {
                Range.EntireRow.Hidden = true;
            } else {
                Range.EntireColumn.Hidden = true;
            }
            return true;
        }
    }

    /// <summary>
    /// Unhides the entire rows or columns that Range spans, with the same labels and undo flags as
    /// HideRowOrColumn.
    /// </summary>
    internal class UnhideRowOrColumn : RangeCommand {

        private readonly bool isRow;

        internal UnhideRowOrColumn(IRange range, bool isRow) : base(range) {
            this.isRow = isRow;
        }

        public override string DisplayText {
            get {
                if (!isRow) {
                    return "Column Width";
                }

                return "Row Height";
            }
        }

        protected override CommandRangeUndoFlags UndoFlags {
            get {
                if (!isRow) {
                    return CommandRangeUndoFlags.ColumnInfo;
                }

                return CommandRangeUndoFlags.RowInfo;
            }
        }

        protected override bool Execute() {
            if (isRow) {
                Range.EntireRow.Hidden = false;
            } else {
                Range.EntireColumn.Hidden = false;
            }
            return true;
        }
    }

    /// <summary>
    /// Groups the entire rows or columns that Range spans after the single-range check.
    /// </summary>
    internal class GroupRowOrColumn : RangeCommand {

        private readonly bool isRow;

        internal GroupRowOrColumn(IRange range, bool isRow) : base(range) {
            this.isRow = isRow;
        }

        public override string DisplayText => "Group";

        protected override CommandRangeUndoFlags UndoFlags {
            get {
                if (!isRow) {
                    return CommandRangeUndoFlags.ColumnInfo;
                }

                return CommandRangeUndoFlags.RowInfo;
            }
        }

        protected override bool Execute() {
            CheckSingleRange();
            if (isRow) {
                Range.EntireRow.Group();
            } else {
                Range.EntireColumn.Group();
            }
            return true;
        }
    }

    /// <summary>
    /// Ungroups the entire rows or columns that Range spans after the single-range check.
    /// </summary>
    internal class UngroupRowOrColumn : RangeCommand {

        private readonly bool isRow;

        internal UngroupRowOrColumn(IRange range, bool isRow) : base(range) {
            this.isRow = isRow;
        }

        public override string DisplayText => "Ungroup";

        protected override CommandRangeUndoFlags UndoFlags {
            get {
                if (!isRow) {
                    return CommandRangeUndoFlags.ColumnInfo;
                }

                return CommandRangeUndoFlags.RowInfo;
            }
        }

        protected override bool Execute() {
            CheckSingleRange();
            if (isRow) {
                Range.EntireRow.Ungroup();
            } else {
                Range.EntireColumn.Ungroup();
            }
            return true;
        }
    }

    /// <summary>
    /// Shows or hides outline detail for the entire rows or columns of Range, and reports the
    /// caller's modifiedRange instead of Range as the changed area.
    /// </summary>
    internal class ShowHideDetail : RangeCommand {
        private readonly IRange modifiedRange;

        private readonly bool isRow;

        private readonly bool show;

        internal ShowHideDetail(IRange range, IRange modifiedRange, bool isRow, bool show) : base(range) {
            this.modifiedRange = modifiedRange;
            this.isRow = isRow;
            this.show = show;
        }

        public override string DisplayText {
            get {
                if (!show) {
                    return "Hide Detail";
                }

                return "Show Detail";
            }
        }

        internal override IRange ModifiedRange => modifiedRange;

        protected override CommandRangeUndoFlags UndoFlags => CommandRangeUndoFlags.RowInfo | CommandRangeUndoFlags.ColumnInfo;

        protected override bool Execute() {
            if (isRow) {
                Range.EntireRow.ShowDetail = show;
            } else {
                Range.EntireColumn.ShowDetail = show;
            }
            return true;
        }
    }

    /// <summary>
    /// Sorts Range by the given keys after the single-range check; only formats and values are
    /// captured for undo.
    /// </summary>
    internal class Sort2 : RangeCommand {

        private readonly SortOrientation orientation;

        private readonly SortKey[] keys;

        private readonly bool matchCase;

        /// <summary>
        /// Reads orientation, case matching and keys from the ឪ object through ᜃ, ᜁ and ᜈ; ToArray
        /// copies the keys, so later changes to that object do not affect this command.
        /// </summary>
        internal Sort2(IRange range, ឪ sortPage) : base(range) {
            orientation = sortPage.ᜃ();
            matchCase = sortPage.ᜁ();
            keys = sortPage.ᜈ().ToArray();
        }

        /// <summary>
        /// Stores the caller's keys array itself, so changes made to that array later are seen when
        /// Execute runs.
        /// </summary>
        internal Sort2(IRange range, SortOrientation orientation, bool matchCase, SortKey[] keys) : base(range) {
            this.orientation = orientation;
            this.matchCase = matchCase;
            this.keys = keys;
        }

        public override string DisplayText => "Sort";

        protected override CommandRangeUndoFlags UndoFlags => CommandRangeUndoFlags.Formats | CommandRangeUndoFlags.Values;

        protected override bool Execute() {
            CheckSingleRange();
            Range.Sort(orientation, matchCase, keys);
            return true;
        }
    }
}
