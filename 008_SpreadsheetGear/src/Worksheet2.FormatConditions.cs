/*
 * Exposes the conditional formats on a worksheet range through the IFormatConditions,
 * IFormatCondition, IFont, IInterior and IBorders interfaces, and defines helper types for pending
 * per-cell updates. FormatConditionCollection finds the range's condition set through the
 * worksheet's Comments member and rejects ranges whose sets are not consistent. FormatCondition
 * keeps only its collection and an index, so every getter looks up its entry again. Every setter
 * goes through ConditionEditor, which creates a working entry only when a value really changes,
 * puts a replacement set in place when needed, and raises a change on the range. Borders2 applies
 * the same editor to one border edge or to all four. CellUpdate captures one cell's pending
 * number, formula, style or level when it is built, writes it in Apply, and finishes with Release.
 */
using System;
using System.Collections;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;
using SpreadsheetGear.Themes;

internal partial class Worksheet2 : WorksheetBase, IWorksheet, ISheet, IPrintable, IValues, IWorksheetExtras, ITab, IEqualityKey<Worksheet2>
{
    internal partial class RangeImpl : IRange, IEnumerable, IPrintable, IHyperlinks
    {
        internal partial class PendingChange : IDisposable
        {
            internal partial class CellUpdate
            {
                /// <summary>
                /// Captures one pending cell change. The mode is read from the formula and decides
                /// which payload is kept: a number in pendingValue, a prepared formula reference, a
                /// style index, or a level. Release and Apply switch on the same mode, so the
                /// payload stored here must match the mode they will see.
                /// </summary>
                internal CellUpdate(Worksheet2 worksheet, int row, int column, ref Calculation2.CellFormula formula)
                {
                    sheet = worksheet;
                    position = new Cell(row, column);
                    // The calculation context depends only on the column. Release gets it again
                    // from the stored column instead of keeping a reference.
                    Calculation2 context = worksheet.dix(column);
                    mode = formula.fft;
                    switch (mode)
                    {
                        case Calculation2.BlockKind.ᜀ:
                            pendingValue = formula.ffq;
                            return;
                        case Calculation2.BlockKind.ᜁ:
                            // The formula reference is built against the worksheet's Styles() and
                            // prepared now. Release later passes it to ៗ, so only this mode holds
                            // an object that needs that extra step.
                            pendingReference = formula.ᜀ(worksheet.Styles());
                            pendingReference.Prepare();
                            return;
                        case Calculation2.BlockKind.ᜂ:
                            // The style index is stored through Column3, which writes into
                            // pendingValue. The context's ᜄ() is then told about this style, row
                            // and context; Release makes the matching call for this mode.
                            Column3 = formula.ffs;
                            context.ᜄ().ᜀ(Column3, context, row);
                            return;
                        case Calculation2.BlockKind.ᜃ:
                            // The level is stored through Row3, so it also lives in pendingValue.
                            Row3 = formula.ᜀ();
                            return;
                        default:
                            return;
                    }
                }

                /// <summary>
                /// Runs the mode-specific closing step and then sets the mode to ᜄ. A second call
                /// matches no case and does nothing. Apply calls this itself, so callers who
                /// discard an update without applying it should call it directly.
                /// </summary>
                internal void Release()
                {
                    Calculation2 context = sheet.dix(position.Column());
                    switch (mode)
                    {
                        case Calculation2.BlockKind.ᜁ:
                            // Only formula-mode updates hold a prepared reference. It is handed to
                            // ៗ with the context's ᜅ() so that object is finished with before the
                            // update ends.
                            pendingReference.ៗ(context.ᜅ());
                            break;
                        case Calculation2.BlockKind.ᜂ:
                            // Style mode indexes the context's ᜃ() table by the stored style index
                            // and passes it the context, the row and the same index. This matches
                            // the ᜄ().ᜀ call made in the constructor.
                            context.ᜃ()[Column3].ᜁ(context, position.Row(), Column3);
                            break;
                        case Calculation2.BlockKind.ᜀ:
                            break;
                        case Calculation2.BlockKind.ᜃ:
                            break;
                    }
                    // Setting the mode to ᜄ stops the work above from running twice. It also means
                    // an Apply after Release takes the default branch.
                    mode = Calculation2.BlockKind.ᜄ;
                }

                /// <summary>
                /// Writes the captured payload into the sheet at the stored position, then releases
                /// the update and calls the sheet's ᜂ for the cell with false. The write must come
                /// first, because Release changes the mode the switch depends on.
                /// </summary>
                internal void Apply()
                {
                    int row = position.Row();
                    int column = position.Column();
                    switch (mode)
                    {
                        case Calculation2.BlockKind.ᜀ:
                            // The false argument is passed through to SetNumber unchanged for
                            // every number-mode update.
                            sheet.SetNumber(row, column, pendingValue, false);
                            break;
                        case Calculation2.BlockKind.ᜁ:
                            sheet.SetFormula(row, column, pendingReference);
                            break;
                        case Calculation2.BlockKind.ᜂ:
                            sheet.SetStyle(row, column, Column3);
                            // After the style is set, the sheet's Recorder gets the same style
                            // index, the column's context and the row.
                            sheet.Recorder.ᜀ(Column3, sheet.dix(column), row);
                            break;
                        case Calculation2.BlockKind.ᜃ:
                            sheet.SetLevel(row, column, Row3);
                            break;
                        default:
                            // Any mode outside the four handled ones gets SetFormat with 1 and
                            // true. This includes ᜄ, so an update that was already released still
                            // writes this format when applied.
                            sheet.SetFormat(row, column, 1, true);
                            break;
                    }
                    // Release comes after the write so a formula or style payload stays valid
                    // while SetFormula or SetStyle uses it.
                    Release();
                    sheet.ᜂ(row, column, false);
                }

                /// <summary>
                /// Column3 and Row3 share pendingValue with the number payload, so each update
                /// holds only one payload. An int written here is read back unchanged through the
                /// cast. For example, a style index of 7 is stored and returned as 7.
                /// </summary>
                private int Column3
                {
                    get { return (int)pendingValue; }
                    set { pendingValue = value; }
                }

                private int Row3
                {
                    get { return (int)pendingValue; }
                    set { pendingValue = value; }
                }
            }

            /// <summary>
            /// Holds the calculation object and sheet context that ApplyState.ApplyToCells compares
            /// against.
            /// </summary>
            private sealed class RowUpdateState
            {
                public Calculation2 Cells4;
                public SheetContext Parent;
            }

            /// <summary>
            /// Per-call state for ApplyToCells. Cell is the value passed to each matching sink's
            /// Shift, and Outer supplies the object to compare against and the owning pending
            /// change.
            /// </summary>
            private sealed class ApplyState
            {
                public Calculation2 Cell;
                public RowUpdateState Outer;

                /// <summary>
                /// Looks up the sink at the current slot, takes that sink's index, and reads the
                /// entry at that index from calcCell.ᜉ(). Only when that entry's hev is the same
                /// object as Outer.Cells4 does it shift the sink and report calcCell.ᜈ() to the
                /// sheet's Ranges(). All other cells are left alone.
                /// </summary>
                internal void ApplyToCells(ref Calculation2.CellCalculation calcCell)
                {
                    ValueSink[] sinks = calcCell.ᜤ();
                    int slot = calcCell.ᜦ();
                    int index = sinks[slot].Index2();
                    // This compares object identity, not value. A different Calculation2 instance
                    // with equal contents does not match.
                    if (object.ReferenceEquals(calcCell.ᜉ()[index].hev, Outer.Cells4))
                    {
                        // The shift uses Cell and the owning pending change's firstRow. That owner
                        // must already be set on Parent before this runs.
                        sinks[slot].Shift(Cell, Outer.Parent.Owner.firstRow);
                        Outer.Parent.Sheet.Ranges().ᜀ(calcCell.ᜈ());
                    }
                }
            }

            /// <summary>
            /// Pairs the worksheet with the PendingChange that owns the operation, so nested state
            /// objects can reach both.
            /// </summary>
            private sealed class SheetContext
            {
                public Worksheet2 Sheet;
                public PendingChange Owner;
            }

            /// <summary>
            /// Each member is a separate power of two, so options can be combined with bitwise OR.
            /// For example, Value2 | Format is 5. None (0) means no option is selected.
            /// </summary>
            [Flags]
            internal enum ApplyOptions : int
            {
                None = 0,
                Value2 = 1,
                Formula4 = 2,
                Format = 4,
                Borders3 = 8,
                Font3 = 16,
                Interior3 = 32,
                Alignment = 64,
                Validation3 = 128,
                Hyperlinks2 = 256,
                Comments = 512,
                Protection = 1024,
                ConditionalFormats = 2048
            }
        }

        /// <summary>
        /// Collection of all FormatCondition's associated with a Range.
        /// </summary>
        internal class FormatConditionCollection : IFormatConditions
        {
            /// <summary>
            /// Every lookup reads the set from this range afresh, so the collection always reflects
            /// what is attached to the range when it is called.
            /// </summary>
            private RangeImpl range;

            #region Public Members

            /// <summary>
            /// Returns the FormatCondition with the specified index.
            /// </summary>
            /// <param name="index">The position of the selected FormatCondition.</param>
            /// <returns>The FormatCondition at the specified index.</returns>
            public IFormatCondition this[int index]
            {
                get
                {
                    // The set is looked up and checked with the index before the handle is built.
                    // A range with no conditions or with inconsistent ones throws here rather than
                    // when a property is read later.
                    GetConditionSet().ᜁ(index);
                    return new FormatCondition(this, index);
                }
            }

            /// <summary>
            /// Returns the number of conditional formats within this collection.
            /// </summary>
            public int Count
            {
                // Returns 0 rather than throwing when the range has no conditions or its
                // conditions are inconsistent. Callers can therefore use Count to test for
                // conditions, but a range that returns 0 may still fail in Add.
                get
                {
                    EnsureLoaded();
                    bool formatConditionsContainedWithin;
                    RowLinks.ConditionalFormatBlock.ChartSeriesRef conditions = range.sheet.Comments.ᜀ(range, out formatConditionsContainedWithin);
                    if (conditions != null && formatConditionsContainedWithin)
                        return conditions.ᜃ();
                    return 0;
                }
            }

            /// <summary>
            /// Create a new conditional format.
            /// </summary>
            /// <param name="type">FormatConditionType.</param>
            /// <param name="op">FormatConditionOperator.</param>
            /// <param name="formula1">Formula1</param>
            /// <param name="formula2">Formula2</param>
            /// <returns>The new IFormatCondition instance.</returns>
            public IFormatCondition Add(FormatConditionType type, FormatConditionOperator op, string formula1, string formula2)
            {
                // Adds to the range's set, or creates a new set when the range has none. The
                // condition is built at the range's top-left row and column, then the old set is
                // detached and the new one attached. The return value is the handle at the old
                // count. For example, with two existing conditions the new one is index 2.
                EnsureLoaded();
                Worksheet2 worksheet = range.sheet;
                bool formatConditionsContainedWithin;
                RowLinks.ConditionalFormatBlock.ChartSeriesRef existingFormatCondition = worksheet.Comments.ᜀ(range, out formatConditionsContainedWithin);
                // A range whose conditions are not consistent cannot be added to. This check runs
                // before any set is created.
                EnsureConsistent(formatConditionsContainedWithin);
                RowLinks.ConditionalFormatBlock.ChartSeriesRef conditions;
                int count = 0;
                if (existingFormatCondition != null)
                {
                    count = existingFormatCondition.ᜃ();
                    // Three is the limit. A fourth Add throws before anything is changed.
                    if (count >= 3)
                        throw new InvalidOperationException("Maximum number of format conditions already exists.");
                    // The existing set is not changed directly. The new condition goes into the
                    // set returned by ᜀ(true), and that set is attached in place of the old one
                    // below.
                    conditions = existingFormatCondition.ᜀ(true);
                }
                else
                    conditions = new RowLinks.ConditionalFormatBlock.ChartSeriesRef(worksheet);
                try
                {
                    conditions.ᜀ(type, op, formula1, formula2, range.Row, range.Column);
                    // The old set is detached from the range before the new one is attached, and
                    // only when a set existed before.
                    if (existingFormatCondition != null) worksheet.Comments.ᜀ(range);
                    worksheet.Comments.ᜀ(conditions, range);
                    // The change is raised only after the new set is attached, so handlers see the
                    // updated conditions.
                    range.RaiseChange(PageState.Value2);
                    return this[count];
                }
                catch
                {
                    // On any failure, ᜌ is called on the set being built and the same exception is
                    // rethrown.
                    conditions.ᜌ();
                    throw;
                }
            }

            /// <summary>
            /// Delete the conditional formats.
            /// </summary>
            public void Delete()
            {
                // Clears every condition on the range. GetCellState runs with the given flags
                // before RemoveComments, and the change is raised last.
                EnsureLoaded();
                range.GetCellState(false, false, true, true);
                range.sheet.RemoveComments(range);
                range.RaiseChange(PageState.Value2);
            }

            #endregion

            internal FormatConditionCollection(RangeImpl range)
            {
                this.range = range;
            }

            /// <summary>
            /// Central lookup used by the indexer and by every FormatCondition access. It throws
            /// when the range has no set or the set is inconsistent. The null check comes first, so
            /// an empty range reports the missing-formats message.
            /// </summary>
            internal RowLinks.ConditionalFormatBlock.ChartSeriesRef GetConditionSet()
            {
                RangeImpl owner = range;
                // The same MergeCells2 call as EnsureLoaded runs before the Comments lookup.
                owner.MergeCells2();
                bool formatConditionsContainedWithin;
                RowLinks.ConditionalFormatBlock.ChartSeriesRef conditions = owner.sheet.Comments.ᜀ(owner, out formatConditionsContainedWithin);
                if (conditions == null)
                    throw new InvalidOperationException("Range does not contain conditional formats.");
                EnsureConsistent(formatConditionsContainedWithin);
                return conditions;
            }

            /// <summary>
            /// Turns the consistency flag from the Comments lookup into an
            /// InvalidOperationException. Add, GetConditionSet and therefore every property access
            /// share this rule.
            /// </summary>
            internal void EnsureConsistent(bool consistent)
            {
                if (!consistent)
                    throw new InvalidOperationException("Range does not contain consistent conditional formats.");
            }

            /// <summary>
            /// Callers use this before reading or changing conditions so MergeCells2 has run on the
            /// range first.
            /// </summary>
            internal void EnsureLoaded()
            {
                range.MergeCells2();
            }

            internal RangeImpl Owner
            {
                get { return range; }
            }
        }

        /// <summary>
        /// Contains the properties of a format condition, including condition type,
        /// and the conditional interior, font, and border properties.
        /// </summary>
        internal partial class FormatCondition : IFormatCondition, InteriorBorderAccess, IInterior, IFontWithColor, IFont
        {
            /// <summary>
            /// The handle stores only its collection and position. Properties look up the entry
            /// through the collection on every access and never keep it.
            /// </summary>
            private FormatConditionCollection collection;
            private int index;

            #region Public Members

            public string Formula1
            {
                // Formulas are returned as seen from the range's top-left row and column, the same
                // cell Add and Modify use.
                get { return GetConditionEntry().ᜁ(Row4, Column4); }
            }

            public string Formula2
            {
                get { return GetConditionEntry().ᜂ(Row4, Column4); }
            }

            public FormatConditionOperator Operator
            {
                get { return GetConditionEntry().ᜂ(); }
            }

            public FormatConditionType Type
            {
                get { return GetConditionEntry().ᜅ(); }
            }

            /// <summary>
            /// Modify format condition.
            /// </summary>
            /// <param name="type">FormatConditionType</param>
            /// <param name="op">FormatConditionOperator</param>
            /// <param name="formula1">Formula1</param>
            /// <param name="formula2">Formula2</param>
            public void Modify(FormatConditionType type, FormatConditionOperator op, string formula1, string formula2)
            {
                // The entry is looked up first so a missing or inconsistent set throws before any
                // parsing. Both formulas are then parsed at the range's top-left cell and compared
                // with the current entry. The working entry is changed only when they differ, and
                // Commit raises no change when nothing was changed.
                GetConditionEntry();
                ConditionEditor cce = new ConditionEditor(this);
                BondFunctions.Expression f1SourceRef = null;
                BondFunctions.Expression f2SourceRef = null;
                Worksheet2 worksheet = Range2.sheet;
                try
                {
                    CodeMap namedFormulasHandler = worksheet.GetLocale();
                    // Formula 1 and formula 2 are parsed with slot numbers 1 and 2, using the
                    // worksheet's locale handler.
                    f1SourceRef = worksheet.Comments.ᜀ(type, op, formula1, 1, Range2.Row, Range2.Column, false, namedFormulasHandler);
                    f2SourceRef = worksheet.Comments.ᜀ(type, op, formula2, 2, Range2.Row, Range2.Column, false, namedFormulasHandler);
                    if (!cce.Original.ᜀ(type, op, f1SourceRef, f2SourceRef))
                        // F1 or F2 changed.
                        cce.GetWorking().ᜁ(type, op, f1SourceRef, f2SourceRef);
                    cce.Commit();
                }
                finally
                {
                    // Both parsed expressions are passed to ៗ with the worksheet's Ranges()
                    // whether Modify succeeds or throws. The null checks cover a parse that failed
                    // before assigning.
                    if (f1SourceRef != null)
                        f1SourceRef.ៗ(worksheet.Ranges());
                    if (f2SourceRef != null)
                        f2SourceRef.ៗ(worksheet.Ranges());
                }
            }

            /// <summary>
            /// Deletes this FormatCondition.
            /// </summary>
            public void Delete()
            {
                // The removal goes through the set that owns the entry, at this handle's index.
                // Other handles keep their stored indexes and resolve against the set as it is
                // after the removal.
                GetConditionEntry().ᜃ().ᜂ(index);
                Range2.RaiseChange(PageState.Value2);
            }

            #endregion

            #region Constructors

            internal FormatCondition(FormatConditionCollection parentFormatConditions, int index)
            {
                collection = parentFormatConditions;
                this.index = index;
            }

            #endregion

            #region Helper Methods

            /// <summary>
            /// Looks up the set, checks the index with ᜁ, and returns the entry. Errors about
            /// missing or inconsistent formats come out of every property through this path.
            /// </summary>
            internal RowLinks.ConditionalFormatBlock GetConditionEntry()
            {
                RowLinks.ConditionalFormatBlock.ChartSeriesRef conditions = collection.GetConditionSet();
                conditions.ᜁ(index);
                return conditions.ᜀ(index);
            }

            /// <summary>
            /// Get the column of this IFormatCondition.
            /// </summary>
            private int Column4
            {
                get { return Range2.Column; }
            }

            internal int Index3
            {
                get { return index; }
            }

            /// <summary>
            /// Get the row of this IFormatCondition.
            /// </summary>
            private int Row4
            {
                get { return Range2.Row; }
            }

            internal RangeImpl Range2
            {
                get { return collection.Owner; }
            }

            /// <summary>
            /// The sheet's dir member. The color getters turn stored indexes into Color values
            /// through it, and the setters turn Color values back into indexes through the same
            /// object.
            /// </summary>
            private EvaluationContext Styles
            {
                get { return Range2.sheet.dir; }
            }

            /// <summary>
            /// Setters call this before building a ConditionEditor so the range has been through
            /// MergeCells2.
            /// </summary>
            internal void EnsureModifiable()
            {
                collection.EnsureLoaded();
            }

            /// <summary>
            /// Used by the font members this object does not support. They throw
            /// InvalidOperationException, while the theme and tint members throw
            /// NotSupportedException.
            /// </summary>
            private void ThrowUnsupported()
            {
                throw new InvalidOperationException("The operation is unsupported by conditional formats.");
            }

            /// <summary>
            /// Shared by IFont.Color, IFont.ColorIndex and IFontWithColor. The working entry is
            /// written only when the color is undefined or ColorValue.ᜀ holds for the current and
            /// new values.
            /// </summary>
            private void SetFontColor(ColorValue value)
            {
                EnsureModifiable();
                ConditionEditor cce = new ConditionEditor(this);
                if (!cce.Original.dlt() || ColorValue.ᜀ(cce.Original.dls(), value))
                    cce.GetWorking().ᜀ(value);
                cce.Commit();
            }

            #endregion

            #region IBorders Members

            /// <summary>
            /// Get the IBorders interface for the selected Range.
            /// </summary>
            public IBorders Borders
            {
                // All2 selects the border object that the setters apply to every edge. The indexer
                // gives objects for single edges.
                get { return new Borders2(this, Borders2.BorderEdges.All2); }
            }

            #endregion

            #region IFont/IInterior Explicit implementation

            public IFont Font
            {
                // Font and Interior return this same handle, so they read and write the same
                // condition entry.
                get { return this; }
            }

            public IInterior Interior
            {
                get { return this; }
            }

            SpreadsheetGear.Color SpreadsheetGear.IInterior.Color
            {
                get
                {
                    // Stored as an index and turned into a Color through Styles when read.
                    int intPartIndex = GetConditionEntry().ᜯ();
                    return Styles.ᜄ(intPartIndex);
                }
                set
                {
                    EnsureModifiable();
                    ConditionEditor cce = new ConditionEditor(this);
                    // The Color is turned into an index first so the comparison and the write both
                    // use index values. An already defined, equal index leaves the entry
                    // untouched.
                    int intPartIndex = Range2.sheet.dir.ᜀ(value);
                    if (!cce.Original.ᜰ() || cce.Original.ᜯ() != intPartIndex)
                        cce.GetWorking().ᜆ(intPartIndex);
                    cce.Commit();
                }
            }

            bool SpreadsheetGear.IInterior.ColorDefined
            {
                get
                { return GetConditionEntry().ᜰ(); }
            }

            int SpreadsheetGear.IInterior.ColorIndex
            {
                get
                {
                    return ColorIndexTable.ᜁ(GetConditionEntry().ᜯ());
                }
                set
                {
                    EnsureModifiable();
                    ConditionEditor cce = new ConditionEditor(this);
                    // ColorIndex goes through ColorIndexTable.ᜉ here, while PatternColorIndex
                    // below uses ᜊ. The getters both use ᜁ.
                    int index = ColorIndexTable.ᜉ(value);
                    if (!cce.Original.ᜰ() || cce.Original.ᜯ() != index)
                        cce.GetWorking().ᜆ(index);
                    cce.Commit();
                }
            }

            SpreadsheetGear.Pattern SpreadsheetGear.IInterior.Pattern
            {
                get { return GetConditionEntry().ᜩ(); }
                set
                {
                    EnsureModifiable();
                    ConditionEditor cce = new ConditionEditor(this);
                    if (!cce.Original.ᜪ() || cce.Original.ᜩ() != value)
                    {
                        cce.GetWorking().ᜀ(value);
                    }
                    cce.Commit();
                }
            }

            bool SpreadsheetGear.IInterior.PatternDefined
            {
                get { return GetConditionEntry().ᜪ(); }
            }

            SpreadsheetGear.Color SpreadsheetGear.IInterior.PatternColor
            {
                get
                {
                    int intPartIndex = GetConditionEntry().ᜬ();
                    return Styles.ᜄ(intPartIndex);
                }
                set
                {
                    EnsureModifiable();
                    ConditionEditor cce = new ConditionEditor(this);
                    int intPartIndex = Range2.sheet.dir.ᜀ(value);
                    if (!cce.Original.ᜭ() || cce.Original.ᜬ() != intPartIndex)
                        cce.GetWorking().ᜅ(intPartIndex);
                    cce.Commit();
                }
            }

            bool SpreadsheetGear.IInterior.PatternColorDefined
            {
                get
                {
                    return GetConditionEntry().ᜭ();
                }
            }

            int SpreadsheetGear.IInterior.PatternColorIndex
            {
                get
                {
                    return ColorIndexTable.ᜁ(GetConditionEntry().ᜬ());
                }
                set
                {
                    EnsureModifiable();
                    ConditionEditor cce = new ConditionEditor(this);
                    int index = ColorIndexTable.ᜊ(value);
                    if (!cce.Original.ᜭ() || cce.Original.ᜬ() != index)
                        cce.GetWorking().ᜅ(index);
                    cce.Commit();
                }
            }

            ColorValue IFontWithColor.Color5()
            {
                return GetConditionEntry().dls();
            }

            void IFontWithColor.Color4(ColorValue value)
            {
                SetFontColor(value);
            }

            bool SpreadsheetGear.IFont.Bold
            {
                // Bold, Italic, Strikethrough and the interior setters follow one pattern: write
                // only when the attribute is undefined or differs. For example, setting Bold to
                // true when it is already defined as true creates no working entry and raises no
                // change.
                get { return GetConditionEntry().ᜡ(); }
                set
                {
                    EnsureModifiable();
                    ConditionEditor cce = new ConditionEditor(this);
                    if (!cce.Original.ᜢ() || cce.Original.ᜡ() != value)
                        cce.GetWorking().ᜀ(value);
                    cce.Commit();
                }
            }

            bool SpreadsheetGear.IFont.BoldDefined
            {
                get { return GetConditionEntry().ᜢ(); }
            }

            SpreadsheetGear.Color SpreadsheetGear.IFont.Color
            {
                get { return GetConditionEntry().dls().ᜀ(Styles, true); }
                set { SetFontColor(ColorValue.ᜀ(value, true)); }
            }

            bool SpreadsheetGear.IFont.ColorDefined
            {
                get { return GetConditionEntry().dlt(); }
            }

            int SpreadsheetGear.IFont.ColorIndex
            {
                get { return GetConditionEntry().dls().ᜁ(Styles, true); }
                set { SetFontColor(ColorValue.ᜁ(value)); }
            }

            bool SpreadsheetGear.IFont.Italic
            {
                get { return GetConditionEntry().ᜣ(); }
                set
                {
                    EnsureModifiable();
                    ConditionEditor cce = new ConditionEditor(this);
                    if (!cce.Original.ᜤ() || cce.Original.ᜣ() != value)
                        cce.GetWorking().ᜁ(value);
                    cce.Commit();
                }
            }

            bool SpreadsheetGear.IFont.ItalicDefined
            {
                get { return GetConditionEntry().ᜤ(); }
            }

            string SpreadsheetGear.IFont.Name
            {
                get
                {
                    // The return after the throw is never reached. The same holds for every member
                    // that calls ThrowUnsupported.
                    ThrowUnsupported();
                    return null;
                }
                set { ThrowUnsupported(); }
            }

            bool SpreadsheetGear.IFont.NameDefined
            {
                get
                {
                    ThrowUnsupported();
                    return false;
                }
            }

            bool SpreadsheetGear.IFont.OutlineFont
            {
                get
                {
                    ThrowUnsupported();
                    return false;
                }
                set { ThrowUnsupported(); }
            }

            bool SpreadsheetGear.IFont.OutlineFontDefined
            {
                get
                {
                    ThrowUnsupported();
                    return false;
                }
            }

            bool SpreadsheetGear.IFont.Shadow
            {
                get
                {
                    ThrowUnsupported();
                    return false;
                }
                set { ThrowUnsupported(); }
            }

            bool SpreadsheetGear.IFont.ShadowDefined
            {
                get
                {
                    ThrowUnsupported();
                    return false;
                }
            }

            double SpreadsheetGear.IFont.Size
            {
                get
                {
                    ThrowUnsupported();
                    return 0d;
                }
                set { ThrowUnsupported(); }
            }

            bool SpreadsheetGear.IFont.SizeDefined
            {
                get
                {
                    ThrowUnsupported();
                    return false;
                }
            }

            bool SpreadsheetGear.IFont.Strikethrough
            {
                get { return GetConditionEntry().ᜥ(); }
                set
                {
                    EnsureModifiable();
                    ConditionEditor cce = new ConditionEditor(this);
                    if (!cce.Original.ᜦ() || cce.Original.ᜥ() != value)
                        cce.GetWorking().ᜂ(value);
                    cce.Commit();
                }
            }

            bool SpreadsheetGear.IFont.StrikethroughDefined
            {
                get { return GetConditionEntry().ᜦ(); }
            }

            bool SpreadsheetGear.IFont.Subscript
            {
                get
                {
                    ThrowUnsupported();
                    return false;
                }
                set { ThrowUnsupported(); }
            }

            bool SpreadsheetGear.IFont.SubscriptDefined
            {
                get
                {
                    ThrowUnsupported();
                    return false;
                }
            }

            bool SpreadsheetGear.IFont.Superscript
            {
                get
                {
                    ThrowUnsupported();
                    return false;
                }
                set { ThrowUnsupported(); }
            }

            bool SpreadsheetGear.IFont.SuperscriptDefined
            {
                get
                {
                    ThrowUnsupported();
                    return false;
                }
            }

            SpreadsheetGear.UnderlineStyle SpreadsheetGear.IFont.Underline
            {
                get { return GetConditionEntry().ᜧ(); }
                set
                {
                    EnsureModifiable();
                    // Only None, Single and Double are accepted. Any other style throws
                    // InvalidOperationException, and EnsureModifiable has already run by then.
                    switch (value)
                    {
                        case SpreadsheetGear.UnderlineStyle.None:
                        case SpreadsheetGear.UnderlineStyle.Single:
                        case SpreadsheetGear.UnderlineStyle.Double:
                            ConditionEditor cce = new ConditionEditor(this);
                            if (!cce.Original.ᜨ() || cce.Original.ᜧ() != value)
                                cce.GetWorking().ᜀ(value);
                            cce.Commit();
                            return;
                        default:
                            ThrowUnsupported();
                            return;
                    }
                }
            }

            bool SpreadsheetGear.IFont.UnderlineDefined
            {
                get { return GetConditionEntry().ᜨ(); }
            }

            SpreadsheetGear.IWorkbookSet SpreadsheetGear.IFont.WorkbookSet
            {
                get { return Styles.WorkbookSet; }
            }

            ColorSchemeIndex SpreadsheetGear.IFont.ThemeColor
            {
                // Theme colors and tint are not supported on conditional formats. These getters
                // and setters throw NotSupportedException without reading the entry.
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }

            double SpreadsheetGear.IFont.TintAndShade
            {
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }

            ColorSchemeIndex SpreadsheetGear.IInterior.PatternThemeColor
            {
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }

            double SpreadsheetGear.IInterior.PatternTintAndShade
            {
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }

            ColorSchemeIndex SpreadsheetGear.IInterior.ThemeColor
            {
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }

            double SpreadsheetGear.IInterior.TintAndShade
            {
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }

            ColorValue InteriorBorderAccess.GetFillColorValue()
            {
                return GetConditionEntry().ᜮ();
            }

            void InteriorBorderAccess.SetFillColorValue(ColorValue value)
            {
                EnsureModifiable();
                ConditionEditor cce = new ConditionEditor(this);
                // As with the font color, the working entry is written only when the fill is
                // undefined or ColorValue.ᜀ holds for the stored and new values.
                if (!cce.Original.ᜰ() || ColorValue.ᜀ(cce.Original.ᜮ(), value))
                    cce.GetWorking().ᜂ(value);
                cce.Commit();
            }

            ColorValue InteriorBorderAccess.GetPatternColorValue()
            {
                return GetConditionEntry().ᜫ();
            }

            void InteriorBorderAccess.SetPatternColorValue(ColorValue value)
            {
                EnsureModifiable();
                ConditionEditor cce = new ConditionEditor(this);
                if (!cce.Original.ᜭ() || ColorValue.ᜀ(cce.Original.ᜫ(), value))
                    cce.GetWorking().ᜁ(value);
                cce.Commit();
            }

            #endregion

            /// <summary>
            /// Copy-on-write editor used by every setter. It captures the current entry when built,
            /// creates a working entry only when a setter asks for one, and Finish raises a change
            /// only in that case. It is a struct kept in a local, so each setter gets fresh state.
            /// </summary>
            private struct ConditionEditor
            {
                private FormatCondition condition;
                private RowLinks.ConditionalFormatBlock original;
                private RowLinks.ConditionalFormatBlock working;

                internal ConditionEditor(FormatCondition condition)
                {
                    this.condition = condition;
                    // The entry is looked up once here, and the setter's comparisons use this
                    // snapshot.
                    original = condition.GetConditionEntry();
                    working = null;
                }

                internal RowLinks.ConditionalFormatBlock Original
                {
                    get { return original; }
                }

                /// <summary>
                /// Decides once per editor where changes go. If the entry's set matches the range,
                /// the entry itself is used after calling dlz. Otherwise a new set is taken from
                /// ᜃ().ᜀ(false) and the entry at this condition's index is used. Later calls return
                /// the same entry.
                /// </summary>
                internal RowLinks.ConditionalFormatBlock GetWorking()
                {
                    if (working == null)
                    {
                        working = original;
                        if (!working.ᜃ().Matches(condition.Range2))
                            working = working.ᜃ().ᜀ(false).ᜀ(condition.index);
                        else
                            working.dlz();
                    }
                    return working;
                }

                /// <summary>
                /// The shorthand used by format and formula setters, which raise Value2. Border
                /// setters call Finish with Value3.
                /// </summary>
                internal void Commit()
                {
                    Finish(PageState.Value2);
                }

                /// <summary>
                /// Does nothing when no setter asked for a working entry. Otherwise it calls dma on
                /// the working entry. If that entry belongs to a new set, the range's conditions
                /// are deleted and the new set is attached, and then the change of the given kind
                /// is raised.
                /// </summary>
                internal void Finish(PageState kind)
                {
                    if (working != null)
                    {
                        RangeImpl range = condition.Range2;
                        working.dma();
                        // A new set exists only when the entry's set did not match the range.
                        // Replacing conditions in that case needs the delete-then-attach order.
                        if (!object.ReferenceEquals(working, original))
                        {
                            condition.collection.Delete();
                            range.sheet.Comments.ᜀ(working.ᜃ(), range);
                        }
                        range.RaiseChange(kind);
                    }
                }
            }

            internal partial class Borders2 : IBorders, IBorderWithColor, IBorder
            {
                #region Private Members

                /// <summary>
                /// The condition this border belongs to, and the edge or edges it covers. Every
                /// read and write goes through the condition's current entry.
                /// </summary>
                private FormatCondition format;
                private BorderEdges edge;

                #endregion

                #region Public Members

                /// <summary>
                /// Gives objects for the four single edges. Any other BordersIndex throws
                /// IndexOutOfRangeException, which matches Count being 4.
                /// </summary>
                SpreadsheetGear.IBorder SpreadsheetGear.IBorders.this[SpreadsheetGear.BordersIndex index]
                {
                    get
                    {
                        switch (index)
                        {
                            case SpreadsheetGear.BordersIndex.EdgeTop:
                                return new Borders2(format, BorderEdges.Top2);
                            case SpreadsheetGear.BordersIndex.EdgeLeft:
                                return new Borders2(format, BorderEdges.Left2);
                            case SpreadsheetGear.BordersIndex.EdgeRight:
                                return new Borders2(format, BorderEdges.Right2);
                            case SpreadsheetGear.BordersIndex.EdgeBottom:
                                return new Borders2(format, BorderEdges.Bottom2);
                            default:
                                throw new IndexOutOfRangeException("Invalid conditional format border: " + index);
                        }
                    }
                }

                public SpreadsheetGear.IWorkbookSet WorkbookSet
                {
                    get { return format.Styles.czp; }
                }

                public Color Color
                {
                    // Colors are stored as indexes. The getter maps them through Styles, and the
                    // setter maps the Color through the sheet's dir before SetColorIndex.
                    get { return format.Styles.ᜄ(GetColorIndex()); }
                    set
                    {
                        Refresh();
                        SetColorIndex(format.Range2.sheet.dir.ᜀ(value));
                    }
                }

                /// <summary>
                /// A single edge reports its own flag. Any combined edge value, including Top2 |
                /// Left2, falls through to the AND of all four, so All2 counts as defined only when
                /// every edge is.
                /// </summary>
                private bool IsDefined()
                {
                    RowLinks.ConditionalFormatBlock formatCondition = format.GetConditionEntry();
                    switch (edge)
                    {
                        case BorderEdges.Top2: return formatCondition.ᜎ();
                        case BorderEdges.Left2: return formatCondition.ᜇ();
                        case BorderEdges.Top2 | BorderEdges.Left2: break;
                        case BorderEdges.Bottom2: return formatCondition.ᜑ();
                        case BorderEdges.Right2: return formatCondition.ᜋ();
                    }
                    return formatCondition.ᜎ() & formatCondition.ᜇ() & formatCondition.ᜑ() & formatCondition.ᜋ();
                }

                /// <summary>
                /// ColorDefined, LineStyleDefined and WeightDefined all return IsDefined, so they
                /// cannot tell a defined color from a defined line style.
                /// </summary>
                public bool ColorDefined
                { get { return IsDefined(); } }

                public int ColorIndex
                {
                    get
                    {
                        return ColorIndexTable.ᜁ(GetColorIndex());
                    }
                    set
                    {
                        Refresh();
                        SetColorIndex(ColorIndexTable.ᜉ(value));
                    }
                }

                /// <summary>
                /// A single edge reads its own color. Combined edge values read the value the Top2
                /// case reads, so All2 reports one edge's color even when the edges differ.
                /// </summary>
                private int GetColorIndex()
                {
                    RowLinks.ConditionalFormatBlock formatCondition = format.GetConditionEntry();
                    switch (edge)
                    {
                        case BorderEdges.Top2: return formatCondition.ᜏ();
                        case BorderEdges.Left2: return formatCondition.ᜉ();
                        case BorderEdges.Top2 | BorderEdges.Left2: return formatCondition.ᜏ();
                        case BorderEdges.Bottom2: return formatCondition.dlq();
                        case BorderEdges.Right2: return formatCondition.ᜌ();
                    }
                    return formatCondition.ᜏ();
                }

                /// <summary>
                /// Writes the index to every edge this object covers, each only when that edge is
                /// undefined or differs. All the writes share one editor, so they produce at most
                /// one change of kind Value3.
                /// </summary>
                private void SetColorIndex(int value)
                {
                    ConditionEditor cce = new ConditionEditor(format);

                    if (HasEdge())
                    {
                        if (!cce.Original.ᜎ() || cce.Original.ᜏ() != value)
                            cce.GetWorking().ᜂ(value);
                    }
                    if (HasTop())
                    {
                        if (!cce.Original.ᜇ() || cce.Original.ᜉ() != value)
                            cce.GetWorking().ᜀ(value);
                    }
                    if (HasBottom())
                    {
                        if (!cce.Original.ᜑ() || cce.Original.dlq() != value)
                            cce.GetWorking().ᜃ(value);
                    }
                    if (HasRight())
                    {
                        if (!cce.Original.ᜋ() || cce.Original.ᜌ() != value)
                            cce.GetWorking().ᜁ(value);
                    }
                    cce.Finish(PageState.Value3);
                }

                /// <summary>
                /// Always 4, one for each edge the indexer accepts.
                /// </summary>
                int SpreadsheetGear.IBorders.Count { get { return 4; } }

                private BorderLineKind GetLineStyle()
                {
                    RowLinks.ConditionalFormatBlock formatCondition = format.GetConditionEntry();
                    switch (edge)
                    {
                        case BorderEdges.Top2: return formatCondition.ᜐ();
                        case BorderEdges.Left2: return formatCondition.ᜊ();
                        case BorderEdges.Top2 | BorderEdges.Left2: return formatCondition.ᜐ();
                        case BorderEdges.Bottom2: return formatCondition.dlr();
                        case BorderEdges.Right2: return formatCondition.ᜍ();
                    }
                    return formatCondition.ᜐ();
                }

                public SpreadsheetGear.LineStyle LineStyle
                {
                    get { return BorderStyleConverter.ᜁ(GetLineStyle()); }
                    set
                    {
                        Refresh();
                        ConditionEditor cce = new ConditionEditor(format);

                        if (HasEdge())
                        {
                            // The new kind is built from the requested style plus a value taken
                            // from this edge's current kind. Edges whose current kinds differ may
                            // end up with different kinds from one assignment.
                            BorderLineKind _sl = BorderStyleConverter.ᜀ(value, BorderStyleConverter.ᜀ(cce.Original.ᜐ()));
                            if (!cce.Original.ᜎ() || cce.Original.ᜐ() != _sl)
                                cce.GetWorking().ᜂ(_sl);
                        }
                        if (HasTop())
                        {
                            BorderLineKind _sl = BorderStyleConverter.ᜀ(value, BorderStyleConverter.ᜀ(cce.Original.ᜊ()));
                            if (!cce.Original.ᜇ() || cce.Original.ᜊ() != _sl)
                                cce.GetWorking().ᜀ(_sl);
                        }
                        if (HasBottom())
                        {
                            BorderLineKind _sl = BorderStyleConverter.ᜀ(value, BorderStyleConverter.ᜀ(cce.Original.dlr()));
                            if (!cce.Original.ᜑ() || cce.Original.dlr() != _sl)
                                cce.GetWorking().ᜃ(_sl);
                        }
                        if (HasRight())
                        {
                            BorderLineKind _sl = BorderStyleConverter.ᜀ(value, BorderStyleConverter.ᜀ(cce.Original.ᜍ()));
                            if (!cce.Original.ᜋ() || cce.Original.ᜍ() != _sl)
                                cce.GetWorking().ᜁ(_sl);
                        }
                        cce.Finish(PageState.Value3);
                    }
                }

                public bool LineStyleDefined
                {
                    get { return IsDefined(); }
                }

                public ColorSchemeIndex ThemeColor
                {
                    get { throw new NotSupportedException(); }
                    set { throw new NotSupportedException(); }
                }

                public double TintAndShade
                {
                    get { throw new NotSupportedException(); }
                    set { throw new NotSupportedException(); }
                }

                public SpreadsheetGear.BorderWeight Weight
                {
                    get { return BorderStyleConverter.ᜀ(GetLineStyle()); }
                    set
                    {
                        Refresh();
                        ConditionEditor cce = new ConditionEditor(format);

                        if (HasEdge())
                        {
                            // Like LineStyle, but the weight is combined with a value taken from
                            // this edge's current kind through ᜁ, so each edge's new kind depends
                            // on what it already has.
                            BorderLineKind _sl = BorderStyleConverter.ᜀ(value, BorderStyleConverter.ᜁ(cce.Original.ᜐ()));
                            if (!cce.Original.ᜎ() || cce.Original.ᜐ() != _sl)
                                cce.GetWorking().ᜂ(_sl);
                        }

                        if (HasTop())
                        {
                            BorderLineKind _sl = BorderStyleConverter.ᜀ(value, BorderStyleConverter.ᜁ(cce.Original.ᜊ()));
                            if (!cce.Original.ᜇ() || cce.Original.ᜊ() != _sl)
                                cce.GetWorking().ᜀ(_sl);
                        }

                        if (HasBottom())
                        {
                            BorderLineKind _sl = BorderStyleConverter.ᜀ(value, BorderStyleConverter.ᜁ(cce.Original.dlr()));
                            if (!cce.Original.ᜑ() || cce.Original.dlr() != _sl)
                                cce.GetWorking().ᜃ(_sl);
                        }

                        if (HasRight())
                        {
                            BorderLineKind _sl = BorderStyleConverter.ᜀ(value, BorderStyleConverter.ᜁ(cce.Original.ᜍ()));
                            if (!cce.Original.ᜋ() || cce.Original.ᜍ() != _sl)
                                cce.GetWorking().ᜁ(_sl);
                        }
                        cce.Finish(PageState.Value3);
                    }
                }

                public bool WeightDefined
                {
                    get
                    {
                        return IsDefined();
                    }
                }
                #endregion

                #region Constructors

                internal Borders2(FormatCondition format, BorderEdges edge)
                {
                    this.format = format;
                    this.edge = edge;
                }

                #endregion

                #region Helper Methods

                /// <summary>
                /// True when the Top2 bit is set. For All2 or Top2 | Left2 this enables the first
                /// block in each setter.
                /// </summary>
                internal bool HasEdge()
                {
                    return (edge & BorderEdges.Top2) != 0;
                }

                #endregion
            }
        }
    }
}
