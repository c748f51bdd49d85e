using System;
using System.Reflection;
using System.Threading;

internal partial class BondFunctions
{
    /// <summary>
    /// Area operator over a rectangle; it recalculates the cells it depends on before it produces
    /// its result and formats as a parenthesised pair of references.
    /// </summary>
    internal sealed class AreaReference : ArgumentDescriptor
    {
        private CellRange area;
        private ShapeKey startRef;
        private ShapeKey endRef;
        private bool absoluteStart;
        private bool spansMultiple;
        internal bool startInvalid;
        internal bool endInvalid;
        /// <summary>
        /// Temporary dependency between two cells; it is set up in the constructor and has to be
        /// released so the calculation chain is restored.
        /// </summary>
        internal struct DependencyLink
        {
            private BiffSheet sheet;
            private ShapeKey source;
            private ShapeKey target;
            private global::Calculation2.ajc state;
            private CellChain chain;
            /// <summary>
            /// Refresh runs straight away, so building a link already changes calculation state.
            /// </summary>
            internal DependencyLink(BiffSheet sheet, ShapeKey source, ShapeKey target)
            {
                this.sheet = sheet;
                this.source = source;
                this.target = target;
                this.state = default(global::Calculation2.ajc);
                this.chain = null;
                this.Refresh();
            }
            internal bool Matches(BiffSheet sheet, int column, int row)
            {
                return this.sheet == sheet && this.target.ᜇ() == column && this.target.ᜂ() == row;
            }
            internal void Release()
            {
                // A cleared sheet marks the link released, so calling Release again does nothing.
                if (this.sheet != null)
                {
                    this.Unlink();
                    this.sheet = null;
                }
            }
            internal bool IsDirty()
            {
                return this.state.hge == global::Calculation2.ajb.ᜁ;
            }
            internal void Refresh()
            {
                // Links from a cell to itself are skipped, which stops a cell from depending on
                // itself.
                if (this.source.ᜇ() != this.target.ᜇ() || this.source.ᜂ() != this.target.ᜂ())
                {
                    global::Calculation2 calculation = this.sheet.flu(this.target.ᜂ());
                    calculation.ᜀ(ref this.state, this.target.ᜇ());
                    // When the target is dirty, its chain is captured so Unlink can put it back.
                    if (this.state.hge == global::Calculation2.ajb.ᜁ)
                    {
                        int index = this.state.hgc.ᜉ();
                        global::Calculation2.CellNode[] nodes = this.sheet.flx();
                        this.chain = nodes[index].ᜍ();
                        if (nodes[index].hfw())
                        {
                            this.chain.ᜀ(false);
                        }
                        this.chain.ᜃ(calculation.ᜋ(this.target.ᜇ()));
                    }
                    // Registers a 1x1 dependency from source to target.
                    calculation.ᜀ(this.sheet.flu(this.source.ᜂ()), this.source.ᜇ(), this.target.ᜇ(), 1, 1, true, false, null, false, false, true);
                }
            }
            internal void Unlink()
            {
                if (this.source.ᜇ() != this.target.ᜇ() || this.source.ᜂ() != this.target.ᜂ())
                {
                    global::Calculation2 calculation = this.sheet.flu(this.target.ᜂ());
                    // Reverses the registration done in Refresh for the same source and target
                    // pair.
                    calculation.ᜀ(this.target.ᜇ(), ref this.state, true, false, false);
                    if (this.state.hge == global::Calculation2.ajb.ᜁ)
                    {
                        this.sheet.ResetRowHeight(this.target.ᜂ());
                        global::Calculation2.CellCalculation cell = calculation.ᜋ(this.target.ᜇ());
                        this.chain.ᜀ(cell.ᜈ(), false);
                    }
                }
                // State is cleared even for self-links, so IsDirty reads false afterwards.
                this.state.ᜃ();
            }
            internal void CloseLink()
            {
                if (this.sheet != null)
                {
                    this.Unlink();
                }
            }
            internal void ReleaseIfOwned()
            {
                if (this.sheet != null)
                {
                    // When the sheet reports fle() the link is simply dropped without unlinking;
                    // otherwise it is rebuilt.
                    if (this.sheet.fle())
                    {
                        this.sheet = null;
                        return;
                    }
                    this.Refresh();
                }
            }
        }

        internal AreaReference(BiffSheet sheet, int startColumn, int startRow, int endColumn, int endRow, ShapeKey startRef, ShapeKey endRef, bool absoluteStart, bool spansMultiple, bool startInvalid, bool endInvalid)
            : base(ArgumentContext.FunctionDef.ᜂ, FunctionFlags.ᜄ | FunctionFlags.ᜅ | FunctionFlags.ᜏ, 0)
        {
            // Called before any field is set.
            sheet.flj();
            this.area = new CellRange(startColumn, startRow, endColumn, endRow);
            this.startRef = startRef;
            this.endRef = endRef;
            this.absoluteStart = absoluteStart;
            this.spansMultiple = spansMultiple;
            this.startInvalid = startInvalid;
            this.endInvalid = endInvalid;
        }
        internal override bool IsSameAs(ArgumentDescriptor other)
        {
            return this == other;
        }
        internal override CellRange Bounds()
        {
            // The stored area uses 1-based starts, so the first column and row are shifted to
            // 0-based; the ends are left unchanged.
            return new CellRange(this.area.ᜋ() - 1, this.area.ᜃ() - 1, this.area.ᜌ(), this.area.ᜄ());
        }
        internal bool IsRange()
        {
            return this.spansMultiple;
        }
        internal ShapeKey StartCell()
        {
            return this.startRef;
        }
        internal ShapeKey EndCell()
        {
            return this.endRef;
        }
        internal override bool IsReference()
        {
            return true;
        }
        internal bool IsSpanning()
        {
            return this.spansMultiple;
        }
        internal bool StartsAbsolute()
        {
            return this.absoluteStart;
        }
        internal override bool IsCalculable()
        {
            return true;
        }
        internal bool IsAbsoluteSpan()
        {
            return this.spansMultiple && this.absoluteStart;
        }
        internal CellRange Area()
        {
            return this.area;
        }
        internal override void EvaluateAsError(ref global::FormulaDecoder.ReferenceBuilder context, ArgumentRange target)
        {
            ((ResultSink)target).ᜁ(ref context, SpreadsheetGear.ValueError.Name);
        }
        internal override void FinishAsError(ref global::FormulaDecoder.ReferenceBuilder context, ArgumentRange target)
        {
            ((ResultSink)target).ᜁ(ref context, SpreadsheetGear.ValueError.Name);
        }
        internal override void EmitRange(ref global::FormulaDecoder.ReferenceBuilder context, ref BiffSheet.CellResult result)
        {
            this.CalculateRange(ref context, ref result);
        }
        internal override void PrepareRange(ref global::FormulaDecoder.ReferenceBuilder context)
        {
            this.CalculateRange(ref context, ref context.hmi.ᜤ()[context.hmi.ᜦ()]);
            context.hqg();
            context.ᝇ();
        }
        internal override ArgumentDescriptor SimplifyRange(FormulaBinder binder)
        {
            return binder.ᢀ(this);
        }
        internal override ArgumentDescriptor.EvaluationResult CountDependencies(ref global::FormulaDecoder.ReferenceBuilder context, int count, EvalContext evalContext)
        {
            ArgumentDescriptor.EvaluationResult result = context.ᜄ(context.ᜐ().fga);
            bool changed = false;
            // Counts dependencies in up to three passes: the absolute start row when it spans
            // absolutely, the current row, then count columns along the start row. Any change
            // clears both result flags.
            context.hmu = (context.hmw = this.area.ᜋ() - 1);
            if (this.IsAbsoluteSpan())
            {
                context.hmv = (context.hmx = this.area.ᜃ() - 1);
                changed = context.ᜐ().ᜀ(ref context, null, evalContext);
            }
            context.hmv = (context.hmx = context.ᜇ());
            changed |= context.ᜐ().ᜀ(ref context, null, evalContext);
            context.hmu = context.ᜋ();
            context.hmw = context.hmu + count - 1;
            context.hmx = (context.hmv = this.area.ᜃ() - 1);
            changed |= context.ᜐ().ᜀ(ref context, null, evalContext);
            // Any change clears the ᜀ and ᜁ flags on the result; with no change those flags are
            // kept from the starting value.
            return result & (changed ? default(ArgumentDescriptor.EvaluationResult) : ArgumentDescriptor.EvaluationResult.ᜀ | ArgumentDescriptor.EvaluationResult.ᜁ);
        }
        internal override void WriteRange(global::FormulaDecoder decoder)
        {
            this.ᜁ(decoder, FunctionFlags.ᜄ | FunctionFlags.ᜅ | FunctionFlags.ᜏ);
        }
        internal override void Register(ref global::FormulaDecoder.ReferenceBuilder context)
        {
            context.hqg();
            context.ᜀ(this);
        }
        internal override void Unregister()
        {
        }
        internal override void FormatRange(ref global::FormulaDecoder.ReferenceBuilder context, ArgumentDescriptor parent, ref EvalState state)
        {
            global::CharWeights weights = context.hpw();
            state.ᜄ(weights.hzz);
            state.ᜃ('(');
            bool r1c1 = context.hoo == SpreadsheetGear.ReferenceStyle.R1C1;
            bool absoluteSpan = this.IsAbsoluteSpan();
            // The start reference is written for an absolute span or an absolute start; the end
            // reference, or the start again, is written after the separator. An invalid reference
            // prints #REF!.
            if (absoluteSpan || this.StartsAbsolute())
            {
                if (this.startInvalid)
                {
                    state.ᜄ(weights.ᜀ(SpreadsheetGear.ValueError.Ref));
                }
                else
                {
                    context.hns.ᜀ(this.startRef, 0, 0, r1c1, r1c1, false, false, context.hoo, ref state);
                }
            }
            state.ᜃ(weights.ᜃ());
            if (absoluteSpan || !this.StartsAbsolute())
            {
                if (absoluteSpan ? this.endInvalid : this.startInvalid)
                {
                    state.ᜄ(weights.ᜀ(SpreadsheetGear.ValueError.Ref));
                }
                else
                {
                    context.hns.ᜀ(absoluteSpan ? this.endRef : this.startRef, 0, 0, r1c1, r1c1, false, false, context.hoo, ref state);
                }
            }
            state.ᜃ(')');
        }
        /// <summary>
        /// Column or row is pinned to the area start depending on the span and absolute flags; the
        /// coordinate that is not pinned is kept from the calling cell.
        /// </summary>
        internal ShapeKey StartBound(int column, int row)
        {
            if (this.spansMultiple)
            {
                if (this.absoluteStart)
                {
                    column = this.area.ᜋ() - 1;
                }
                else
                {
                    row = this.area.ᜃ() - 1;
                }
            }
            else
            {
                column = this.area.ᜋ() - 1;
            }
            return new ShapeKey(column, row);
        }
        /// <summary>
        /// The row is always pinned to the area's first row.
        /// </summary>
        internal ShapeKey EndBound(int column, int row)
        {
            return new ShapeKey(column, this.area.ᜃ() - 1);
        }
        internal ShapeKey SpanBound(int column, int row)
        {
            if (this.spansMultiple)
            {
                if (this.absoluteStart)
                {
                    column = this.area.ᜋ() - 1;
                    row = this.area.ᜃ() - 1;
                }
                else
                {
                    column = this.area.ᜋ() - 1;
                }
            }
            else
            {
                row = this.area.ᜃ() - 1;
            }
            return new ShapeKey(column, row);
        }
        internal bool TryCalculate(ref global::FormulaDecoder.ReferenceBuilder context, global::Calculation2.CellCalculation cell)
        {
            BiffSheet sheet = cell.hen();
            int column = cell.ᜨ();
            int row = cell.ᜪ();
            global::FormulaDecoder decoder = context.hny;
            bool absoluteSpan = this.IsAbsoluteSpan();
            // An invalid endpoint means there is nothing to calculate.
            if (this.startInvalid | this.endInvalid)
            {
                return false;
            }
            try
            {
                // Rows are hidden while the links are live, and the finally block restores them to
                // their dirty state.
                sheet.SetRowVisibility(this.startRef.ᜂ(), false);
                if (absoluteSpan)
                {
                    sheet.SetRowVisibility(this.endRef.ᜂ(), false);
                }
                this.CreateLink(ref context, sheet, this.StartBound(column, row), this.startRef, out decoder.defaultCell);
                if (absoluteSpan)
                {
                    this.CreateLink(ref context, sheet, this.EndBound(column, row), this.endRef, out decoder.Session);
                }
                return this.CalculateCell(ref context, sheet, this.SpanBound(column, row), cell);
            }
            finally
            {
                bool startDirty = decoder.defaultCell.IsDirty();
                bool endDirty = false;
                decoder.defaultCell.Release();
                if (absoluteSpan)
                {
                    endDirty = decoder.Session.IsDirty();
                    decoder.Session.Release();
                }
                sheet.SetRowVisibility(this.startRef.ᜂ(), startDirty);
                if (absoluteSpan)
                {
                    sheet.SetRowVisibility(this.endRef.ᜂ(), endDirty);
                }
            }
        }
        private bool CalculateCell(ref global::FormulaDecoder.ReferenceBuilder context, BiffSheet sheet, ShapeKey address, global::Calculation2.CellCalculation cell)
        {
            global::Calculation2.CellCalculation target = sheet.ᜣ(address.ᜇ(), address.ᜂ());
            // A target that is ready and not flagged ᜟ is calculated first; when hkh() reports
            // success the caller gets true.
            if (!target.ᜟ() && target.heh())
            {
                context.ᜄ(target);
                if (context.hny.hkh())
                {
                    return true;
                }
            }
            context.hmj.ᜀ(sheet.flu(address.ᜂ()), address.ᜇ()).ᜀ(ref context, ref cell.ᜤ()[cell.ᜦ()]);
            sheet.SetRowVisibility(cell.ᜪ(), false);
            return false;
        }
        private void CreateLink(ref global::FormulaDecoder.ReferenceBuilder context, BiffSheet sheet, ShapeKey source, ShapeKey target, out BondFunctions.AreaReference.DependencyLink link)
        {
            link = new BondFunctions.AreaReference.DependencyLink(sheet, source, target);
        }
        private void CalculateRange(ref global::FormulaDecoder.ReferenceBuilder context, ref BiffSheet.CellResult result)
        {
            // An invalid endpoint gives #REF! without recalculating anything.
            if (this.startInvalid | this.endInvalid)
            {
                context.ᜀ(ref result, SpreadsheetGear.ValueError.Ref);
                return;
            }
            // Recalculates the dependencies only when hkj() is zero and the workbook is not in
            // SemiAutomatic mode.
            if ((int)context.hny.hkj() == 0 && context.hns.ᜇ() != SpreadsheetGear.Calculation.SemiAutomatic)
            {
                int column;
                int row;
                // When ᝈ() is false the three bound cells are calculated one after another, then
                // the result is published without locking.
                if (!context.ᝈ())
                {
                    column = context.ᜋ();
                    row = context.ᜇ();
                    this.CalculateAddress(ref context, this.StartBound(column, row));
                    if (this.IsAbsoluteSpan())
                    {
                        this.CalculateAddress(ref context, this.EndBound(column, row));
                    }
                    this.CalculateAddress(ref context, this.SpanBound(column, row));
                    context.hny.ᜀ(context.hmi);
                    return;
                }
                // The other path calculates the same bound cells and publishes the result while
                // holding the decoder's lock.
                object syncRoot = context.hny.ᜇ();
                Monitor.Enter(syncRoot);
                try
                {
                    column = context.ᜋ();
                    row = context.ᜇ();
                    this.CalculateAddress(ref context, this.StartBound(column, row));
                    if (this.IsAbsoluteSpan())
                    {
                        this.CalculateAddress(ref context, this.EndBound(column, row));
                    }
                    this.CalculateAddress(ref context, this.SpanBound(column, row));
                    context.hny.ᜀ(context.hmi);
                }
                finally
                {
                    Monitor.Exit(syncRoot);
                }
            }
        }
        private void CalculateAddress(ref global::FormulaDecoder.ReferenceBuilder context, ShapeKey address)
        {
            global::Calculation2.CellCalculation cell = context.ᜐ().ᜣ(address.ᜇ(), address.ᜂ());
            if (!cell.ᜟ())
            {
                // At depth zero the cell is calculated directly; otherwise it is queued, and the
                // depth is restored when queueing fails.
                int depth = context.ᜩ();
                if (depth == 0)
                {
                    cell.ᜀ(ref context);
                    return;
                }
                context.hmj.ᜁ(cell.ᜧ(), cell.ᜨ());
                if (!cell.ᜁ(ref context))
                {
                    context.ᜊ(depth);
                }
            }
        }
    }

    internal abstract partial class PrefixOperator
    {
        internal override void SerializeWith(ref global::FormulaDecoder.ReferenceBuilder context, ឈ writer)
        {
            this.operand.ᢡ(ref context);
            // The writer runs between operand and operator token so its output sits directly
            // before the token.
            writer.ᜀ(ref context);
            context.hos.ᜀ(this.glc());
        }
    }
}
