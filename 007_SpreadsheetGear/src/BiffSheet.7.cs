/*
 * Applies the changes staged on a RangeFormatter to the worksheet behind its range, and exposes a
 * range's conditional formats through FormatConditionCollection and FormatCondition. Apply reads
 * applyFlags to choose its stages. For each area of the range it writes values and band tables,
 * rebinds linked formulas and calls one worksheet method per flag, then replays the lists filled
 * by the Queue methods, invalidates the range and disposes the formatter, so queuing must happen
 * before Apply. The condition classes fetch the range's condition set again on every access and
 * throw when it is missing or inconsistent; most setters write through a FormatEditor only when
 * the value is undefined or differs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Schema;
using SpreadsheetGear;

internal partial class BiffSheet : CellRef, IWorksheet, ISheet, IPrintable, SpreadsheetGear.Advanced.Cells.IValues, ISheetLayout, ITab, IBaseHashable<BiffSheet>
{
    #region RangeTarget
    internal partial class RangeTarget : IRange, IEnumerable, IPrintable, IHyperlinks
    {
        #region RangeFormatter
        internal partial class RangeFormatter : IDisposable
        {
            /// <summary>
            /// Works in a fixed order: an optional formula pass over all areas, then a per-area
            /// pass, then replay of the queued lists, conditional-format and queued-format handoff,
            /// metrics, invalidation and finally Dispose, so the formatter must not be used after
            /// this returns.
            /// </summary>
            internal void Apply()
            {
                // One shared context carries the worksheet and this formatter into the
                // PendingCellState and FormulaRebinder objects built below, so RebindFormula can
                // reach rowOffset and the worksheet when it is called back later.
                ApplyContext locals = new ApplyContext();
                locals.owner = this;
                this.Reset();
                locals.worksheet = this.range.Worksheet;
                int num = 0;
                CellRange item;
                // With the Formulas bit set, every area first gets worksheet.ᜀ with its four
                // bounds before any area is written; num is reset afterwards so the main loop
                // starts again at area 0. The do-while runs area 0 before the bound range.ᜡ() is
                // checked.
                if ((this.applyFlags & ApplyFlags.Formulas) != ApplyFlags.None)
                {
                    int num2;
                    do
                    {
                        item = this.range.ᜂ(num);
                        locals.worksheet.ᜀ(item.ᜋ(), item.ᜃ(), item.ᜌ(), item.ᜄ(), false);
                        num2 = num + 1;
                        num = num2;
                    } while (num2 < this.range.ᡡ());
                    num = 0;
                }
                // Picks the state passed to range.ᜀ at the end: exactly Values gives Value2,
                // exactly Formulas or Values|Formulas gives Value1, and any other combination
                // gives Value9. For example Values|Styles (9) is not an exact match and yields
                // Value9.
                PageState invalidate;
                if (this.applyFlags == ApplyFlags.Values)
                {
                    invalidate = PageState.Value2;
                }
                else
                {
                    if (this.applyFlags == ApplyFlags.Formulas || this.applyFlags == (ApplyFlags.Values | ApplyFlags.Formulas))
                    {
                        invalidate = PageState.Value1;
                    }
                    else
                    {
                        invalidate = PageState.Value9;
                    }
                }
                // Main per-area pass; like the first pass it handles area 0 before comparing
                // against range.ᜡ().
                int num3;
                do
                {
                    item = this.range.ᜂ(num);
                    // num4 and num5 are the area's ᜋ and ᜌ bounds shifted down by rowOffset and
                    // index into blockCache entries, while the unshifted bounds address the
                    // worksheet. With rowOffset 10 and bounds 12..15 they become 2..5.
                    int num4 = item.ᜋ() - this.rowOffset;
                    int num5 = item.ᜌ() - this.rowOffset;
                    if ((this.applyFlags & ApplyFlags.Values) != ApplyFlags.None)
                    {
                        locals.worksheet.ᜀ(item.ᜋ(), item.ᜃ(), item.ᜌ(), item.ᜄ(), false, false, false, false, false);
                        if (this.blockCache != null)
                        {
                            // Walks the ᜃ..ᜄ indexes from high to low, with the start capped at
                            // blockCache.Length + baseOffset - 1 so num6 - baseOffset stays below
                            // the array length. With baseOffset 3, length 5 and ᜄ 10, the walk
                            // starts at 7, which is cache slot 4.
                            for (int num6 = Math.Min(item.ᜄ(), this.blockCache.Length + this.baseOffset - 1); num6 >= item.ᜃ(); num6--)
                            {
                                // Cache entries for which ᜈ(num4, num5) returns true are skipped;
                                // only the others are copied into the worksheet.
                                if (!this.blockCache[num6 - this.baseOffset].ᜈ(num4, num5))
                                {
                                    // When num6 is not below fin.Length, worksheet.ᜀ(num6) runs
                                    // before fin is indexed on the next line.
                                    if (num6 >= locals.worksheet.fin.Length)
                                    {
                                        locals.worksheet.ᜀ(num6);
                                    }
                                    // The cache entry goes by ref together with both the shifted
                                    // and the unshifted bounds, so the callee can map cache
                                    // positions onto sheet positions.
                                    locals.worksheet.fin[num6].ᜀ(ref this.blockCache[num6 - this.baseOffset], num4, num5, item.ᜋ(), item.ᜌ());
                                }
                            }
                        }
                        // Band tables are copied only when range.fum() or the area's ᜊ()/ᜉ() flag
                        // is true. columnBands go into cellFormats over ᜋ..ᜌ with limit 1048575;
                        // columnBorderBands go into filterState over ᜃ..ᜄ with limit 16383.
                        this.ApplyColumnBands(this.range.fum(), item.ᜊ(), ref this.columnBands, ref locals.worksheet.cellFormats, item.ᜋ(), item.ᜌ(), 1048575);
                        this.ApplyColumnBands(this.range.fuk(), item.ᜉ(), ref this.columnBorderBands, ref locals.worksheet.filterState, item.ᜃ(), item.ᜄ(), 16383);
                    }
                    // cellLinks is set to null at the end of this block, so relinking runs at most
                    // once per Apply, during the first area, even when the range has several
                    // areas.
                    if ((this.applyFlags & ApplyFlags.Formulas) != ApplyFlags.None && this.cellLinks != null)
                    {
                        for (int num7 = 0; num7 < this.cellLinks.Length; num7++)
                        {
                            // A new PendingCellState for each link lets every FormulaRebinder
                            // delegate keep its own link cell instead of sharing the loop
                            // variable.
                            PendingCellState locals2 = new PendingCellState();
                            locals2.context = locals;
                            locals2.cell = this.cellLinks[num7];
                            // num8 shifts the link slot by baseOffset, in the same way blockCache
                            // slots map to num6 - baseOffset above.
                            int num8 = num7 + this.baseOffset;
                            int rowCount = locals2.cell.ᜉ();
                            // Links whose ᜉ() is 0 have no span and are left untouched.
                            if (rowCount != 0)
                            {
                                FormulaRebinder locals3 = new FormulaRebinder();
                                locals3.parentState = locals2;
                                // The target cell comes from worksheet.flz(num8) indexed at num8,
                                // and the link cell is passed in with rowOffset and rowCount.
                                locals3.formulaCell = locals3.parentState.context.worksheet.flz(num8)[num8];
                                locals3.formulaCell.ᜀ(locals3.parentState.cell, 0, this.rowOffset, rowCount, rowCount, false, true, (BondFunctions.CloneContext)null, true, false, false);
                                // The RebindFormula delegate is handed the span rowOffset ..
                                // rowOffset + rowCount - 1; with rowOffset 4 and rowCount 3 it
                                // covers 4..6.
                                locals3.formulaCell.ᜀ(this.rowOffset, this.rowOffset + rowCount - 1, new ᣘ(locals3.RebindFormula));
                            }
                        }
                        this.cellLinks = null;
                    }
                    // Borders2 copies leftBorderBands into cellFlags and rightBorderBands into
                    // rowFlags over ᜋ..ᜌ, and printOptions.ᜄ() runs between the two copies.
                    if ((this.applyFlags & ApplyFlags.Borders2) != ApplyFlags.None)
                    {
                        this.ApplyRowBands(ref this.leftBorderBands, ref locals.worksheet.cellFlags, item.ᜋ(), item.ᜌ(), 1048575);
                        locals.worksheet.printOptions.ᜄ();
                        this.ApplyRowBands(ref this.rightBorderBands, ref locals.worksheet.rowFlags, item.ᜋ(), item.ᜌ(), 1048575);
                    }
                    // Fonts copies the rowBorderBands pair into cellTable and sheetIndex over
                    // ᜃ..ᜄ, and printOptions.ᜃ() runs between the two copies.
                    if ((this.applyFlags & ApplyFlags.Fonts) != ApplyFlags.None)
                    {
                        this.ApplyRowBands(ref this.rowBorderBands, ref locals.worksheet.cellTable, item.ᜃ(), item.ᜄ(), 16383);
                        locals.worksheet.printOptions.ᜃ();
                        this.ApplyRowBands(ref this.rowBorderBandsEnd, ref locals.worksheet.sheetIndex, item.ᜃ(), item.ᜄ(), 16383);
                    }
                    // Each of the following flags triggers one call with the area's four bounds.
                    // Go by the call target rather than the flag name: Links reaches hyperlinks.ᜀ,
                    // Validations reaches protection.ᜀ and Hyperlinks reaches worksheet.ᜅ.
                    if ((this.applyFlags & ApplyFlags.Styles) != ApplyFlags.None)
                    {
                        locals.worksheet.ᜆ(item.ᜋ(), item.ᜃ(), item.ᜌ(), item.ᜄ());
                    }
                    if ((this.applyFlags & ApplyFlags.Links) != ApplyFlags.None)
                    {
                        locals.worksheet.hyperlinks.ᜀ(item.ᜋ(), item.ᜃ(), item.ᜌ(), item.ᜄ());
                    }
                    if ((this.applyFlags & ApplyFlags.Shapes) != ApplyFlags.None)
                    {
                        locals.worksheet.ᜃ(item.ᜋ(), item.ᜃ(), item.ᜌ(), item.ᜄ());
                    }
                    if ((this.applyFlags & ApplyFlags.Validations) != ApplyFlags.None)
                    {
                        locals.worksheet.protection.ᜀ(item.ᜋ(), item.ᜃ(), item.ᜌ(), item.ᜄ());
                    }
                    if ((this.applyFlags & ApplyFlags.Hyperlinks) != ApplyFlags.None)
                    {
                        locals.worksheet.ᜅ(item.ᜋ(), item.ᜃ(), item.ᜌ(), item.ᜄ());
                    }
                    num3 = num + 1;
                    num = num3;
                }
                while (num3 < this.range.ᡡ());
                // Replay runs after every area is written, in this order: rules, validations,
                // style runs, formula appliers, cell commits, then pending validations. The rule,
                // validation and pending-validation lists are set to null after replay; the other
                // three lists stay set.
                if (this.collectedRules != null)
                {
                    int i = 0;
                    while (i < this.collectedRules.Count)
                    {
                        locals.worksheet.ᜁ(this.collectedRules[i]);
                        i++;
                    }
                    this.collectedRules = null;
                }
                if (this.collectedValidations != null)
                {
                    int j = 0;
                    while (j < this.collectedValidations.Count)
                    {
                        locals.worksheet.hyperlinks.ᜀ(this.collectedValidations[j]);
                        j++;
                    }
                    this.collectedValidations = null;
                }
                if (this.collectedBorders != null)
                {
                    int k = 0;
                    while (k < this.collectedBorders.Count)
                    {
                        // Each StyleRunApplier walks its own run of cells; see ApplyRun.
                        this.collectedBorders[k].ApplyRun();
                        k++;
                    }
                }
                if (this.collectedShapes != null)
                {
                    int l = 0;
                    while (l < this.collectedShapes.Count)
                    {
                        this.collectedShapes[l].Assign();
                        l++;
                    }
                }
                if (this.collectedComments != null)
                {
                    int m = 0;
                    while (m < this.collectedComments.Count)
                    {
                        // Each DeferredCellUpdate writes its saved value back and then releases
                        // what it held; see Commit.
                        this.collectedComments[m].Commit();
                        m++;
                    }
                }
                if (this.pendingValidations != null)
                {
                    int n = 0;
                    while (n < this.pendingValidations.Count)
                    {
                        this.pendingValidations[n].MoveToGroup();
                        n++;
                    }
                    this.pendingValidations = null;
                }
                // If a pendingRangeSource is staged, it replaces worksheet.sheetNotes after the
                // old one gets ᜆ and ᜎ. Without a staged source, an existing sheetNotes triggers
                // worksheet.ᜁ(true) instead.
                if ((this.applyFlags & ApplyFlags.ConditionalFormats) != ApplyFlags.None)
                {
                    if (this.pendingRangeSource != null)
                    {
                        // leftBorderBands are copied again here, this time over the staged
                        // source's ᜃ..ᜄ bounds rather than an area's bounds.
                        this.ApplyRowBands(ref this.leftBorderBands, ref locals.worksheet.cellFlags, this.pendingRangeSource.ᜃ(), this.pendingRangeSource.ᜄ(), 1048575);
                        if (locals.worksheet.sheetNotes != null)
                        {
                            locals.worksheet.sheetNotes.ᜆ();
                            locals.worksheet.sheetNotes.ᜎ();
                        }
                        // The assignment comes before pendingRangeSource.ᜅ() and worksheet.ᜍ(), so
                        // both calls already see the new object on the worksheet.
                        locals.worksheet.sheetNotes = this.pendingRangeSource;
                        this.pendingRangeSource.ᜅ();
                        locals.worksheet.ᜍ();
                        this.pendingRangeSource.ᜆ();
                        this.pendingRangeSource = null;
                    }
                    else
                    {
                        if (locals.worksheet.sheetNotes != null)
                        {
                            locals.worksheet.ᜁ(true);
                        }
                    }
                }
                // Formats kept by QueueConditionFormat go to protection.ᜀ in one batch, and the
                // list is then cleared.
                if (this.pendingHyperlinks != null)
                {
                    locals.worksheet.protection.ᜀ(this.pendingHyperlinks);
                    this.pendingHyperlinks = null;
                }
                // Rules kept by QueueHyperlink go to outline.ᜀ in one batch, and the list is then
                // cleared.
                if (this.pendingShapes != null)
                {
                    locals.worksheet.outline.ᜀ(this.pendingShapes);
                    this.pendingShapes = null;
                }
                // Runs once per Apply, after all areas and queues are done.
                locals.worksheet.sheetMetrics.ᜀ(this.borderStyleA, this.borderStyleB);
                // Uses the state chosen before the loop, and happens before Dispose.
                this.range.ᜀ(invalidate);
                this.Dispose();
            }

            internal RangeTarget GetWorksheetRange()
            {
                return this.range;
            }

            /// <summary>
            /// With the Validations bit set, the format is first given the range; if format.ᜆ()
            /// then returns false, format.ᜌ() runs and the format is dropped. In every other case
            /// it joins pendingHyperlinks, which is created on first use and handed to protection.ᜀ
            /// in Apply.
            /// </summary>
            internal void QueueConditionFormat(FormatSet.RangeFormat.ut format)
            {
                if ((this.applyFlags & ApplyFlags.Validations) != ApplyFlags.None)
                {
                    format.ᜄ().ᜄ(this.range);
                    if (!format.ᜆ())
                    {
                        format.ᜌ();
                        return;
                    }
                }
                if (this.pendingHyperlinks == null)
                {
                    this.pendingHyperlinks = new List<FormatSet.RangeFormat.ut>();
                }
                this.pendingHyperlinks.Add(format);
            }

            /// <summary>
            /// Mirrors QueueConditionFormat under the Hyperlinks bit: a rule for which ᜍ() returns
            /// false gets frx() and is dropped. Otherwise it joins pendingShapes, which Apply hands
            /// to outline.ᜀ.
            /// </summary>
            internal void QueueHyperlink(ValidationRules.ValidationRule rule)
            {
                if ((this.applyFlags & ApplyFlags.Hyperlinks) != ApplyFlags.None)
                {
                    rule.ᜈ().ᜄ(this.range);
                    if (!rule.ᜍ())
                    {
                        rule.frx();
                        return;
                    }
                }
                if (this.pendingShapes == null)
                {
                    this.pendingShapes = new List<ValidationRules.ValidationRule>();
                }
                this.pendingShapes.Add(rule);
            }

            /// <summary>
            /// callback is dereferenced without a null check here, unlike QueueFormulaApply.
            /// callback.ᢓ() runs as soon as the run is queued, long before ApplyRun uses the
            /// callback.
            /// </summary>
            internal void QueueStyleRun(BiffSheet worksheet, int row, int column, int count, BondFunctions.ArgumentDescriptor callback)
            {
                if (this.collectedBorders == null)
                {
                    this.collectedBorders = new List<StyleRunApplier>();
                }
                StyleRunApplier item = new StyleRunApplier(worksheet, row, column, count, callback);
                this.collectedBorders.Add(item);
                callback.ᢓ();
            }

            /// <summary>
            /// callback may be null; ᢓ() is called only when it is present, matching the null check
            /// in FormulaApplier.Complete.
            /// </summary>
            internal void QueueFormulaApply(CalcEngine engine, BondFunctions.RangeChange change, BondFunctions.ArgumentDescriptor callback)
            {
                if (this.collectedShapes == null)
                {
                    this.collectedShapes = new List<FormulaApplier>();
                }
                FormulaApplier item = new FormulaApplier(engine, change, callback);
                this.collectedShapes.Add(item);
                if (callback != null)
                {
                    callback.ᢓ();
                }
            }

            /// <summary>
            /// The cell is captured into a DeferredCellUpdate when it is queued, and Apply replays
            /// it later through Commit.
            /// </summary>
            internal void QueueCellAssign(BiffSheet worksheet, int row, int column, ref Calculation2.CellRef cell)
            {
                if (this.collectedComments == null)
                {
                    this.collectedComments = new List<DeferredCellUpdate>();
                }
                DeferredCellUpdate item = new DeferredCellUpdate(worksheet, row, column, ref cell);
                this.collectedComments.Add(item);
            }

            /// <summary>
            /// An empty target (ᜅ() == 0) is set up first from source.ᜆ() and limit. The source's
            /// first..last positions are then copied onto the same positions, so first 2 and last 5
            /// copy entries 2..5 onto 2..5.
            /// </summary>
            private void ApplyRowBands(ref CellRecordList source, ref CellRecordList target, int first, int last, int limit)
            {
                if (target.ᜅ() == 0)
                {
                    target.ᜅ(source.ᜆ(), limit);
                }
                target.ᜀ(ref source, first, last, first, last);
            }

            /// <summary>
            /// Does nothing unless one of the two bools is true. An empty target is set up from the
            /// worksheet's flo.ᜦ(), source.ᜆ() and limit, then the same-position copy follows as in
            /// ApplyRowBands.
            /// </summary>
            private void ApplyColumnBands(bool hasFirst, bool hasSecond, ref FormatTable source, ref FormatTable target, int first, int last, int limit)
            {
                if (hasFirst || hasSecond)
                {
                    if (target.ᜅ() == 0)
                    {
                        target.ᜀ(this.range.Worksheet.flo.ᜦ(), source.ᜆ(), limit);
                    }
                    target.ᜀ(ref source, first, last, first, last);
                }
            }

            /// <summary>
            /// Replays one run of cells: from the start position stored in span, it advances the
            /// first coordinate by i for length steps while the second coordinate stays fixed.
            /// </summary>
            internal class StyleRunApplier
            {
                internal StyleRunApplier(BiffSheet worksheet, int row, int column, int length, BondFunctions.ArgumentDescriptor completionCallback)
                {
                    this.worksheet = worksheet;
                    // The cursor comes from worksheet.fly() at construction time, and both
                    // ApplyRun and Release use this same cursor.
                    this.cursor = this.worksheet.fly();
                    this.span = new ShapeKey(row, column);
                    this.length = length;
                    this.completionCallback = completionCallback;
                }

                internal void Release()
                {
                    // Releases the callback against the cursor captured at construction.
                    this.completionCallback.Release(this.cursor);
                }

                /// <summary>
                /// Cells whose her() already equals completionCallback are skipped past their node:
                /// i grows by hfj - ᜨ() + 1, so hfj 9 and ᜨ 6 skip 4 cells. Any other cell is
                /// handled through its CellResult.
                /// </summary>
                internal void ApplyRun()
                {
                    int i = 0;
                    while (i < this.length)
                    {
                        Calculation2.CellCalculation value = this.worksheet.ᜣ(this.span.ᜇ() + i, this.span.ᜂ());
                        if (value.her() != this.completionCallback)
                        {
                            CellResult[] array = value.ᜤ();
                            int num = value.ᜦ();
                            // The remaining count, length - i, is passed on. The returned num2 is
                            // both how many entries from num get fpd() and how far i advances.
                            int num2 = array[num].ᜀ(this.worksheet.flm, array, num, value.ᜨ(), this.length - i, this.completionCallback);
                            value.hek().ᜄ(value.ᜈ());
                            int j = 0;
                            while (j < num2)
                            {
                                array[num + j].fpd();
                                j++;
                            }
                            // The cursor records each handled cell's ᜈ(), after that cell's
                            // entries have been processed.
                            this.cursor.ᜀ(value.ᜈ());
                            i += num2;
                        }
                        else
                        {
                            Calculation2.CellNode[] array2 = value.ᜉ();
                            int num3 = value.ᜈ();
                            i += array2[num3].hfj - value.ᜨ() + 1;
                        }
                    }
                }

                /// <summary>
                /// Start position of the run, stored as (row, column) in a ShapeKey.
                /// </summary>
                private ShapeKey span;

                private int length;

                private FormulaDecoder cursor;

                private BiffSheet worksheet;

                private BondFunctions.ArgumentDescriptor completionCallback;
            }

            /// <summary>
            /// Holds an engine, a value source and an optional callback until Apply calls Assign.
            /// </summary>
            internal class FormulaApplier
            {
                internal FormulaApplier(CalcEngine target, BondFunctions.RangeChange valueSource, BondFunctions.ArgumentDescriptor completionCallback)
                {
                    this.target = target;
                    this.valueSource = valueSource;
                    this.completionCallback = completionCallback;
                }

                internal void Complete()
                {
                    // A null callback is allowed, so Complete does nothing in that case.
                    if (this.completionCallback != null)
                    {
                        this.completionCallback.Release(this.target.calcEngine);
                    }
                }

                internal void Assign()
                {
                    // Passes the engine's calcEngine and the callback, which may be null, to the
                    // value source.
                    this.valueSource.ᜀ(this.target.calcEngine, this.completionCallback);
                }

                private CalcEngine target;

                private BondFunctions.RangeChange valueSource;

                private BondFunctions.ArgumentDescriptor completionCallback;
            }

            /// <summary>
            /// Snapshot of one cell's pending content, chosen by kind. Kind ᜀ stores hgb as a
            /// number. Kind ᜁ keeps a callback from value.ᜀ(worksheet.flx()) and calls ᢓ() on it.
            /// Kind ᜂ stores hgd and registers it with the column's fly.ᜄ(). Kind ᜃ stores
            /// value.ᜀ() as a count. Other kinds store nothing.
            /// </summary>
            internal class DeferredCellUpdate
            {
                internal DeferredCellUpdate(BiffSheet worksheet, int row, int column, ref Calculation2.CellRef value)
                {
                    this.worksheet = worksheet;
                    this.span = new ShapeKey(row, column);
                    Calculation2 fly = worksheet.flu(column);
                    // pendingNumber is the single slot for the number, the index and the count;
                    // for example an hgd of 7 is kept as 7.0 and read back as 7.
                    this.pendingKind = value.hge;
                    Calculation2.BlockKind b = this.pendingKind;
                    if (b == Calculation2.BlockKind.ᜀ)
                    {
                        this.pendingNumber = (double)value.hgb;
                        return;
                    }
                    else
                    {
                        if (b == Calculation2.BlockKind.ᜁ)
                        {
                            this.pendingCallback = value.ᜀ(worksheet.flx());
                            this.pendingCallback.ᢓ();
                            return;
                        }
                        else
                        {
                            if (b == Calculation2.BlockKind.ᜂ)
                            {
                                this.PendingIndex(value.hgd);
                                // Registering the index when the update is created pairs with the
                                // ᜁ call in Flush, which undoes it.
                                fly.ᜄ().ᜀ(this.PendingIndex(), fly, row);
                                return;
                            }
                            else
                            {
                                if (b == Calculation2.BlockKind.ᜃ)
                                {
                                    this.PendingCount(value.ᜀ());
                                }
                            }
                        }
                    }
                }

                /// <summary>
                /// Releases what the constructor took: the callback against fly.ᜅ(), or the
                /// registered index through fly.ᜃ()[index].ᜁ. It then sets pendingKind to ᜄ, so a
                /// second call releases nothing more.
                /// </summary>
                internal void Flush()
                {
                    Calculation2 fly = this.worksheet.flu(this.span.ᜂ());
                    Calculation2.BlockKind b = this.pendingKind;
                    if (b == Calculation2.BlockKind.ᜁ)
                    {
                        this.pendingCallback.Release(fly.ᜅ());
                    }
                    else if (b == Calculation2.BlockKind.ᜂ)
                    {
                        fly.ᜃ()[this.PendingIndex()].ᜁ(fly, this.span.ᜇ(), this.PendingIndex());
                    }
                    this.pendingKind = Calculation2.BlockKind.ᜄ;
                }

                /// <summary>
                /// Writes the stored value by kind, then calls Flush, then worksheet.ᜂ(i, j,
                /// false). Because Flush runs after the write, the holds taken at construction last
                /// until the value is in place.
                /// </summary>
                internal void Commit()
                {
                    int i = this.span.ᜇ();
                    int j = this.span.ᜂ();
                    switch (this.pendingKind)
                    {
                        case Calculation2.BlockKind.ᜀ:
                            ((CellRef)this.worksheet).ᜀ(i, j, this.pendingNumber, false);
                            break;
                        case Calculation2.BlockKind.ᜁ:
                            this.worksheet.ᜀ(i, j, this.pendingCallback);
                            break;
                        case Calculation2.BlockKind.ᜂ:
                            ((CellRef)this.worksheet).ᜆ(i, j, this.PendingIndex());
                            this.worksheet.fln.ᜀ(this.PendingIndex(), this.worksheet.flu(j), i);
                            break;
                        case Calculation2.BlockKind.ᜃ:
                            this.worksheet.ᜇ(i, j, this.PendingCount());
                            break;
                        // Kinds with no stored data, including ᜄ after a Flush, write ᜀ(i, j, 1,
                        // true).
                        default:
                            ((CellRef)this.worksheet).ᜀ(i, j, 1, true);
                            break;
                    }
                    this.Flush();
                    this.worksheet.ᜂ(i, j, false);
                }

                /// <summary>
                /// PendingIndex and PendingCount read and write the same pendingNumber; which one
                /// is meaningful depends on pendingKind.
                /// </summary>
                private int PendingIndex()
                {
                    return (int)this.pendingNumber;
                }

                private void PendingIndex(int value)
                {
                    this.pendingNumber = (double)value;
                }

                private int PendingCount()
                {
                    return (int)this.pendingNumber;
                }

                private void PendingCount(int value)
                {
                    this.pendingNumber = (double)value;
                }

                private double pendingNumber;

                private BiffSheet worksheet;

                private BondFunctions.ArgumentDescriptor pendingCallback;

                private ShapeKey span;

                private Calculation2.BlockKind pendingKind;
            }

            /// <summary>
            /// Per-link state reached by a FormulaRebinder: the link cell and the shared
            /// ApplyContext.
            /// </summary>
            private sealed class PendingCellState
            {
                public Calculation2 cell;

                public RangeFormatter.ApplyContext context;
            }

            private sealed class FormulaRebinder
            {
                /// <summary>
                /// Acts only on calculations whose node at index ᜉ() has hev equal to this link's
                /// cell. Such a calculation's result is rebound to formulaCell using the owner's
                /// rowOffset, and its ᜈ() is recorded in the worksheet's fly() cursor.
                /// </summary>
                internal void RebindFormula(ref Calculation2.CellCalculation calculation)
                {
                    CellResult[] array = calculation.ᜤ();
                    int num = calculation.ᜦ();
                    int num2 = array[num].ᜉ();
                    if (calculation.ᜉ()[num2].hev == this.parentState.cell)
                    {
                        array[num].ᜀ(this.formulaCell, this.parentState.context.owner.rowOffset);
                        this.parentState.context.worksheet.fly().ᜀ(calculation.ᜈ());
                    }
                }

                public Calculation2 formulaCell;

                public RangeFormatter.PendingCellState parentState;
            }

            private sealed class ApplyContext
            {
                public BiffSheet worksheet;

                public RangeFormatter owner;
            }

            /// <summary>
            /// Bit flags that combine. Apply tests most bits individually, but compares Values,
            /// Formulas and Values|Formulas exactly when it picks the invalidation state.
            /// </summary>
            [Flags]
            internal enum ApplyFlags
            {
                None = 0,
                Values = 1,
                Formulas = 2,
                Links = 4,
                Styles = 8,
                Borders2 = 16,
                Fonts = 32,
                Alignments = 64,
                Protections = 128,
                Hyperlinks = 256,
                Shapes = 512,
                Validations = 1024,
                ConditionalFormats = 2048
            }
        }
        #endregion
        #region FormatConditionCollection
        /// <summary>
        /// Every member asks worksheet.protection again for the range's condition set, so the
        /// answers follow the current sheet rather than a cached copy.
        /// </summary>
        internal class FormatConditionCollection : IFormatConditions
        {
            public IFormatCondition this[int index]
            {
                get
                {
                    // Throws through GetSingleCondition when the set is missing or inconsistent,
                    // and ᜁ(index) runs before the wrapper is built; the wrapper stores only the
                    // collection and the index.
                    this.GetSingleCondition().ᜁ(index);
                    return new FormatCondition(this, index);
                }
            }

            public int Count
            {
                get
                {
                    this.EnsureRangeReady();
                    bool flag;
                    FormatSet.RangeFormat.ut format = this.range.Worksheet.protection.ᜀ(this.range, out flag);
                    // Unlike the indexer, this returns 0 instead of throwing when there is no set
                    // or the consistency flag is false.
                    if (!(format != null & flag))
                    {
                        return 0;
                    }
                    return format.ᜃ();
                }
            }

            /// <summary>
            /// A range can hold at most 3 conditions: with 2 the new one lands at index 2, and with
            /// 3 this throws. An existing set is worked on through item.ᜀ(true); otherwise a new
            /// set is built for the sheet.
            /// </summary>
            public IFormatCondition Add(FormatConditionType type, FormatConditionOperator op, string formula1, string formula2)
            {
                this.EnsureRangeReady();
                BiffSheet sheet = this.range.Worksheet;
                bool consistent;
                FormatSet.RangeFormat.ut item = sheet.protection.ᜀ(this.range, out consistent);
                this.EnsureConsistent(consistent);
                FormatSet.RangeFormat.ut arg = item;
                int num = 0;
                if (item != null)
                {
                    num = item.ᜃ();
                    if (num >= 3)
                    {
                        throw new InvalidOperationException("Maximum number of format conditions already exists.");
                    }
                    arg = item.ᜀ(true);
                }
                else
                {
                    arg = new FormatSet.RangeFormat.ut(sheet);
                }
                IFormatCondition result;
                try
                {
                    // The formulas are built relative to the range's top-left Row and Column. The
                    // old set is detached from the range before the new one is attached, and the
                    // range is then invalidated with Value2.
                    arg.ᜀ(type, op, formula1, formula2, this.range.Row, this.range.Column);
                    if (item != null)
                    {
                        sheet.protection.ᜀ(this.range);
                    }
                    sheet.protection.ᜀ(arg, this.range);
                    this.range.ᜀ(PageState.Value2);
                    result = this[num];
                }
                catch
                {
                    // On any failure the working set gets ᜌ() before the exception is rethrown.
                    arg.ᜌ();
                    throw;
                }
                return result;
            }

            public void Delete()
            {
                this.EnsureRangeReady();
                // Clears through range.ᜀ(false, false, true, true), then calls worksheet.ᜀ with
                // the range, then invalidates the range.
                this.range.ᜀ(false, false, true, true);
                this.range.Worksheet.ᜀ(this.range);
                this.range.ᜀ(PageState.Value2);
            }

            internal FormatConditionCollection(RangeTarget range)
            {
                this.range = range;
            }

            internal FormatSet.RangeFormat.ut GetSingleCondition()
            {
                RangeTarget target = this.range;
                // Same readiness call as EnsureRangeReady. The null check comes before the
                // consistency check, so a missing set is reported as missing even when consistent
                // is false.
                target.ᜆ();
                bool consistent;
                FormatSet.RangeFormat.ut result = target.Worksheet.protection.ᜀ(target, out consistent);
                if (result == null)
                {
                    throw new InvalidOperationException("Range does not contain conditional formats.");
                }
                this.EnsureConsistent(consistent);
                return result;
            }

            internal void EnsureConsistent(bool consistent)
            {
                if (!consistent)
                {
                    throw new InvalidOperationException("Range does not contain consistent conditional formats.");
                }
            }

            internal void EnsureRangeReady()
            {
                this.range.ᜆ();
            }

            internal RangeTarget Range()
            {
                return this.range;
            }

            private RangeTarget range;
        }
        #endregion
        #region FormatCondition
        internal partial class FormatCondition : IFormatCondition, InteriorBorderAccess, IInterior, IFontWithColor, IFont
        {
            /// <summary>
            /// Formula text is produced relative to the range's top-left Row and Column.
            /// </summary>
            public string Formula1
            {
                get
                {
                    return this.GetConditionData().ᜁ(this.RowNumber(), this.ColumnNumber());
                }
            }

            public string Formula2
            {
                get
                {
                    return this.GetConditionData().ᜂ(this.RowNumber(), this.ColumnNumber());
                }
            }

            public FormatConditionOperator Operator
            {
                get
                {
                    return this.GetConditionData().ᜂ();
                }
            }

            public FormatConditionType Type
            {
                get
                {
                    return this.GetConditionData().ᜅ();
                }
            }

            /// <summary>
            /// The first call only runs the missing-set and inconsistency checks. Both formulas
            /// become argument descriptors, numbered 1 and 2, that share one notifier. If ᜀ on the
            /// editor's first view returns false, the second view gets ᜁ, and locals.ᜂ() completes
            /// the edit.
            /// </summary>
            public void Modify(FormatConditionType type, FormatConditionOperator op, string formula1, string formula2)
            {
                this.GetConditionData();
                FormatEditor locals = new FormatEditor(this);
                BondFunctions.ArgumentDescriptor abi = null;
                BondFunctions.ArgumentDescriptor abi2 = null;
                BiffSheet sheet = this.Range().Worksheet;
                try
                {
                    CharWeights cellReferencingFormulaNotifier = sheet.ᜯ();
                    abi = sheet.protection.ᜀ(type, op, formula1, 1, this.Range().Row, this.Range().Column, false, cellReferencingFormulaNotifier);
                    abi2 = sheet.protection.ᜀ(type, op, formula2, 2, this.Range().Row, this.Range().Column, false, cellReferencingFormulaNotifier);
                    if (!locals.ᜀ().ᜀ(type, op, abi, abi2))
                    {
                        locals.ᜁ().ᜁ(type, op, abi, abi2);
                    }
                    locals.ᜂ();
                }
                finally
                {
                    if (abi != null)
                    {
                        abi.Release(sheet.fly());
                    }
                    if (abi2 != null)
                    {
                        abi2.Release(sheet.fly());
                    }
                }
            }

            public void Delete()
            {
                // Removes this condition's stored index from its set and invalidates the range
                // with Value2.
                this.GetConditionData().ᜃ().ᜂ(this.index);
                this.Range().ᜀ(PageState.Value2);
            }

            internal FormatCondition(RangeTarget.FormatConditionCollection conditions, int index)
            {
                this.conditions = conditions;
                this.index = index;
            }

            /// <summary>
            /// Fetches the set again on every call, and ᜁ(index) runs before ᜀ(index) returns the
            /// condition's data.
            /// </summary>
            internal FormatSet.RangeFormat GetConditionData()
            {
                FormatSet.RangeFormat.ut format = this.conditions.GetSingleCondition();
                format.ᜁ(this.index);
                return format.ᜀ(this.index);
            }

            private int ColumnNumber()
            {
                return this.Range().Column;
            }

            internal int Index2()
            {
                return this.index;
            }

            private int RowNumber()
            {
                return this.Range().Row;
            }

            internal RangeTarget Range()
            {
                return this.conditions.Range();
            }

            /// <summary>
            /// The worksheet's flo turns stored color numbers back into Color values, and the
            /// setters use it for the reverse conversion.
            /// </summary>
            private ChangeEvent Styles()
            {
                return this.Range().Worksheet.flo;
            }

            public IBorders Borders
            {
                get
                {
                    // Edge ᜄ is the value passed for this Borders property.
                    return new ConditionalBorders(this, ConditionalBorders.BorderEdge.ᜄ);
                }
            }

            public IFont Font
            {
                get
                {
                    return this;
                }
            }

            public IInterior Interior
            {
                get
                {
                    return this;
                }
            }

            /// <summary>
            /// Every setter in this class follows one shape: EnsureEditable, open a FormatEditor,
            /// convert the value, write through locals.ᜁ() only when the value is undefined or
            /// differs, and always finish with locals.ᜂ(). A color that is already defined with the
            /// same number is not rewritten, but ᜂ() still runs.
            /// </summary>
            Color IInterior.Color
            {
                get
                {
                    return this.Styles().ᜄ(this.GetConditionData().ᜯ());
                }
                set
                {
                    this.EnsureEditable();
                    FormatEditor locals = new FormatEditor(this);
                    int num = this.Range().Worksheet.flo.ᜀ(value);
                    if (!locals.ᜀ().ᜰ() || locals.ᜀ().ᜯ() != num)
                    {
                        locals.ᜁ().ᜆ(num);
                    }
                    locals.ᜂ();
                }
            }

            bool IInterior.ColorDefined
            {
                get
                {
                    return this.GetConditionData().ᜰ();
                }
            }

            /// <summary>
            /// The getter decodes with ToCodeIndex; the setter encodes with EncodeWithEscape64,
            /// whereas PatternColorIndex uses EncodeWithEscape65.
            /// </summary>
            int IInterior.ColorIndex
            {
                get
                {
                    return SymbolCodec.ToCodeIndex(this.GetConditionData().ᜯ());
                }
                set
                {
                    this.EnsureEditable();
                    FormatEditor locals = new FormatEditor(this);
                    int num = SymbolCodec.EncodeWithEscape64(value);
                    if (!locals.ᜀ().ᜰ() || locals.ᜀ().ᜯ() != num)
                    {
                        locals.ᜁ().ᜆ(num);
                    }
                    locals.ᜂ();
                }
            }

            Pattern IInterior.Pattern
            {
                get
                {
                    return this.GetConditionData().ᜩ();
                }
                set
                {
                    this.EnsureEditable();
                    FormatEditor locals = new FormatEditor(this);
                    if (!locals.ᜀ().ᜪ() || locals.ᜀ().ᜩ() != value)
                    {
                        locals.ᜁ().ᜀ(value);
                    }
                    locals.ᜂ();
                }
            }

            bool IInterior.PatternDefined
            {
                get
                {
                    return this.GetConditionData().ᜪ();
                }
            }

            Color IInterior.PatternColor
            {
                get
                {
                    return this.Styles().ᜄ(this.GetConditionData().ᜬ());
                }
                set
                {
                    this.EnsureEditable();
                    FormatEditor locals = new FormatEditor(this);
                    int num = this.Range().Worksheet.flo.ᜀ(value);
                    if (!locals.ᜀ().ᜭ() || locals.ᜀ().ᜬ() != num)
                    {
                        locals.ᜁ().ᜅ(num);
                    }
                    locals.ᜂ();
                }
            }

            bool IInterior.PatternColorDefined
            {
                get
                {
                    return this.GetConditionData().ᜭ();
                }
            }

            int IInterior.PatternColorIndex
            {
                get
                {
                    return SymbolCodec.ToCodeIndex(this.GetConditionData().ᜬ());
                }
                set
                {
                    this.EnsureEditable();
                    FormatEditor locals = new FormatEditor(this);
                    int num = SymbolCodec.EncodeWithEscape65(value);
                    if (!locals.ᜀ().ᜭ() || locals.ᜀ().ᜬ() != num)
                    {
                        locals.ᜁ().ᜅ(num);
                    }
                    locals.ᜂ();
                }
            }

            /// <summary>
            /// Color5 returns the raw stored ColorValue, and Color4 writes through the same path as
            /// IFont.Color.
            /// </summary>
            ColorValue IFontWithColor.Color5()
            {
                return this.GetConditionData().fqg();
            }

            void IFontWithColor.Color4(ColorValue color)
            {
                this.SetFontColorData(color);
            }

            bool IFont.Bold
            {
                get
                {
                    return this.GetConditionData().ᜡ();
                }
                set
                {
                    this.EnsureEditable();
                    FormatEditor locals = new FormatEditor(this);
                    if (!locals.ᜀ().ᜢ() || locals.ᜀ().ᜡ() != value)
                    {
                        locals.ᜁ().ᜀ(value);
                    }
                    locals.ᜂ();
                }
            }

            bool IFont.BoldDefined
            {
                get
                {
                    return this.GetConditionData().ᜢ();
                }
            }

            Color IFont.Color
            {
                get
                {
                    return this.GetConditionData().fqg().ᜀ(this.Styles(), true);
                }
                set
                {
                    // Converts with ColorValue.ᜀ(value, true) and then goes through
                    // SetFontColorData.
                    this.SetFontColorData(ColorValue.ᜀ(value, true));
                }
            }

            private void SetFontColorData(ColorValue color)
            {
                this.EnsureEditable();
                FormatEditor locals = new FormatEditor(this);
                // Writes when no font color is defined or when ColorValue.ᜀ(old, color) returns
                // true, so that helper decides the write here rather than a plain != comparison.
                if (!locals.ᜀ().fqh() || ColorValue.ᜀ(locals.ᜀ().fqg(), color))
                {
                    locals.ᜁ().ᜀ(color);
                }
                locals.ᜂ();
            }

            bool IFont.ColorDefined
            {
                get
                {
                    return this.GetConditionData().fqh();
                }
            }

            int IFont.ColorIndex
            {
                get
                {
                    return this.GetConditionData().fqg().ᜁ(this.Styles(), true);
                }
                set
                {
                    this.SetFontColorData(ColorValue.ᜁ(value));
                }
            }

            bool IFont.Italic
            {
                get
                {
                    return this.GetConditionData().ᜣ();
                }
                set
                {
                    this.EnsureEditable();
                    FormatEditor locals = new FormatEditor(this);
                    if (!locals.ᜀ().ᜤ() || locals.ᜀ().ᜣ() != value)
                    {
                        locals.ᜁ().ᜁ(value);
                    }
                    locals.ᜂ();
                }
            }

            bool IFont.ItalicDefined
            {
                get
                {
                    return this.GetConditionData().ᜤ();
                }
            }

            /// <summary>
            /// Name, OutlineFont, Shadow, Size, Subscript and Superscript, and their Defined flags,
            /// all call ThrowUnsupported before any fixed default is returned.
            /// </summary>
            string IFont.Name
            {
                get
                {
                    this.ThrowUnsupported();
                    return null;
                }
                set
                {
                    this.ThrowUnsupported();
                }
            }

            bool IFont.NameDefined
            {
                get
                {
                    this.ThrowUnsupported();
                    return false;
                }
            }

            bool IFont.OutlineFont
            {
                get
                {
                    this.ThrowUnsupported();
                    return false;
                }
                set
                {
                    this.ThrowUnsupported();
                }
            }

            bool IFont.OutlineFontDefined
            {
                get
                {
                    this.ThrowUnsupported();
                    return false;
                }
            }

            bool IFont.Shadow
            {
                get
                {
                    this.ThrowUnsupported();
                    return false;
                }
                set
                {
                    this.ThrowUnsupported();
                }
            }

            bool IFont.ShadowDefined
            {
                get
                {
                    this.ThrowUnsupported();
                    return false;
                }
            }

            double IFont.Size
            {
                get
                {
                    this.ThrowUnsupported();
                    return 0.0;
                }
                set
                {
                    this.ThrowUnsupported();
                }
            }

            bool IFont.SizeDefined
            {
                get
                {
                    this.ThrowUnsupported();
                    return false;
                }
            }

            /// <summary>
            /// Strikethrough follows the same guarded-write pattern as Bold and Italic.
            /// </summary>
            bool IFont.Strikethrough
            {
                get
                {
                    return this.GetConditionData().ᜥ();
                }
                set
                {
                    this.EnsureEditable();
                    FormatEditor locals = new FormatEditor(this);
                    if (!locals.ᜀ().ᜦ() || locals.ᜀ().ᜥ() != value)
                    {
                        locals.ᜁ().ᜂ(value);
                    }
                    locals.ᜂ();
                }
            }

            bool IFont.StrikethroughDefined
            {
                get
                {
                    return this.GetConditionData().ᜦ();
                }
            }

            bool IFont.Subscript
            {
                get
                {
                    this.ThrowUnsupported();
                    return false;
                }
                set
                {
                    this.ThrowUnsupported();
                }
            }

            bool IFont.SubscriptDefined
            {
                get
                {
                    this.ThrowUnsupported();
                    return false;
                }
            }

            bool IFont.Superscript
            {
                get
                {
                    this.ThrowUnsupported();
                    return false;
                }
                set
                {
                    this.ThrowUnsupported();
                }
            }

            bool IFont.SuperscriptDefined
            {
                get
                {
                    this.ThrowUnsupported();
                    return false;
                }
            }

            /// <summary>
            /// The owning collection, which supplies the range and the condition set on every
            /// access.
            /// </summary>
            private RangeTarget.FormatConditionCollection conditions;

            /// <summary>
            /// Position of this condition inside the set, fixed when the wrapper is created.
            /// </summary>
            private int index;
        }
        #endregion
    }
    #endregion
}
