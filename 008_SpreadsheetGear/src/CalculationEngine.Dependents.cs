/*
 * Drives dependency recalculation. CalculateRoot and CalculateDependents walk dirty nodes mode by
 * mode and gather their cell chains into the growable chainPool. Those chains are evaluated first
 * in a collect phase, on several workers through RunParallel and pooled EvaluationContext objects
 * when parallel evaluation is enabled, and then in an evaluate phase. Every step returns true as
 * soon as IsDone reports a background calculation request. RunCalculationPass wraps this in
 * Suspend and Resume, recalculates queued changed cells, and marks them dirty again when
 * interrupted. The nested structs supply criteria matching, per-segment run tracking, range
 * accumulation and expression-building helpers.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

internal sealed partial class CalculationEngine : CalcBase
{
    /// <summary>
    /// Hands out an evaluation context for a worker. Pooled contexts form a singly linked stack
    /// through Parent, headed by pendingEval, and the lock on this engine keeps concurrent renters
    /// and ReturnContext from tangling that stack. Either way the context receives the main
    /// context's last result and initial buffer size, so a reused context carries current settings
    /// rather than those of its previous use.
    /// </summary>
    internal EvaluationContext RentContext()
    {
        EvaluationContext context;
        lock (this)
        {
            context = pendingEval;
            if (context != null)
            {
                // Pop: the head moves to the next entry, and Parent is cleared so the rented
                // context no longer links into the pool.
                pendingEval = context.Parent;
                context.Parent = null;
                context.Context.SetLastResult(Context.Context.GetLastResult());
                context.Context.InitialBufferSize = Context.Context.InitialBufferSize;
                return context;
            }
        }
        // Pool empty: a fresh context is built outside the lock and marked read-only; it joins the
        // pool only when ReturnContext is called with it.
        context = new EvaluationContext(this);
        context.Context.IsReadOnly = true;
        context.Context.SetLastResult(Context.Context.GetLastResult());
        context.Context.InitialBufferSize = Context.Context.InitialBufferSize;
        return context;
    }

    /// <summary>
    /// Pushes a rented context back onto the pendingEval stack under the same lock RentContext
    /// uses. Returning the context that already heads the stack would make its Parent point to
    /// itself.
    /// </summary>
    internal void ReturnContext(EvaluationContext context)
    {
        lock (this)
        {
            context.Parent = pendingEval;
            pendingEval = context;
        }
    }

    /// <summary>
    /// With parallel evaluation on, the pool sits in a WeakReference between passes, so the garbage
    /// collector may reclaim idle contexts; this pulls it back at the start of a pass. If the
    /// target was collected, pendingEval becomes null and RentContext builds new contexts.
    /// </summary>
    private void RestoreFreeContext()
    {
        if (IHostOwner.ParallelEnabled)
        {
            pendingEval = (EvaluationContext)contextRef.Target;
            contextRef.Target = null;
        }
    }

    /// <summary>
    /// Counterpart of RestoreFreeContext at the end of a pass: moves the pool into contextRef and
    /// drops the strong pendingEval link. Neither method takes the lock that RentContext and
    /// ReturnContext use.
    /// </summary>
    private void StashFreeContext()
    {
        if (IHostOwner.ParallelEnabled)
        {
            contextRef.Target = pendingEval;
            pendingEval = null;
        }
    }

    /// <summary>
    /// Builds a function table entry from the argument limits and classes. It stores the entry in
    /// Functions under code, where a later call with the same code replaces that slot, and also
    /// adds it to DefaultOperator.
    /// </summary>
    private static void RegisterFormula(int code, int minArgs, int maxArgs, ChannelIndex returnClass, ChannelIndex repeatArgClass, ChannelIndex[] argClasses)
    {
        BondFunctions.FunctionEntry entry = new BondFunctions.FunctionEntry(code, minArgs, maxArgs, returnClass, repeatArgClass, argClasses);
        Functions[code] = entry;
        DefaultOperator.Add(entry);
    }

    internal Calculation2.CellNode[] Ranges
    {
        // Fetched from Book on each access rather than cached.
        get { return Book.GetCellBlocks(); }
    }

    /// <summary>
    /// Body for a parallel loop over chainPool that evaluates the chain at index with the worker's
    /// own context. A true result, meaning an interruption, calls Break so iterations with higher
    /// indices are not started. The context is returned so the same worker keeps using it.
    /// </summary>
    internal EvaluationContext ProbeCell(int index, ParallelLoopState loopState, EvaluationContext context)
    {
        if (context.Context.EvaluateChain(chainPool[index]))
        {
            loopState.Break();
        }
        return context;
    }

    /// <summary>
    /// Same shape as ProbeCell, but over dirtyRanges, evaluating one range of a chain identified by
    /// its Sequence and Index.
    /// </summary>
    internal EvaluationContext ProbeRange(int index, ParallelLoopState loopState, EvaluationContext context)
    {
        if (context.Context.EvaluateRange(dirtyRanges[index].Sequence, dirtyRanges[index].Index))
        {
            loopState.Break();
        }
        return context;
    }

    /// <summary>
    /// The delegates are created once and kept in fields, so each parallel pass reuses them instead
    /// of allocating. contextRef starts with no target, so the first RestoreFreeContext yields an
    /// empty pool.
    /// </summary>
    private void CreateParallelDelegates()
    {
        if (IHostOwner.ParallelEnabled)
        {
            contextRef = new WeakReference(null);
            firstPass = new Func<int, ParallelLoopState, EvaluationContext, EvaluationContext>(this.ProbeCell);
            parallelRangeCheck = new Func<int, ParallelLoopState, EvaluationContext, EvaluationContext>(this.ProbeRange);
        }
    }

    /// <summary>
    /// Runs a full dependency pass with the engine itself as the root node on the main context,
    /// then ends the pass and resets the cursor copy whatever CalculateDependents returned. The
    /// result is IsDone, so true means a background calculation request is pending, not that the
    /// work succeeded.
    /// </summary>
    internal bool CalculateRoot()
    {
        this.CalculateDependents(this, ref Context.Context);
        Context.Context.EndPass();
        Context.Context.CursorCopy.Reset();
        return IsDone;
    }

    internal bool IsDone
    {
        // Checked between steps throughout a pass so that long recalculations stop once the book
        // requests background calculation.
        get { return Book.IsBackgroundCalcRequested(); }
    }

    /// <summary>
    /// Handles the deferred queue before the regular dependents. It merges pending queues into
    /// deferredQueue, evaluates it in the collect phase, and with parallel evaluation on repeatedly
    /// gathers and evaluates its dirty ranges before evaluating its cells in the evaluate phase.
    /// Returns true when any step is interrupted, and false when the queue has no work.
    /// </summary>
    internal bool CalculateNode(ref EvalState state)
    {
        MergeQueues();
        if (deferredQueue.HasWork())
        {
            state.BeginPass();
            this.RestoreFreeContext();
            try
            {
                state.EnterCollectPhase();
                if (state.EvaluateChain(deferredQueue))
                {
                    return true;
                }
                if (IHostOwner.ParallelEnabled)
                {
                    // Each pass number asks CollectDirtyRanges for the next batch. AddDirtyRange
                    // counts the batch into lastStamp, which is why lastStamp is set to zero
                    // before each call.
                    int pass = 0;
                    while (true)
                    {
                        lastStamp = 0;
                        if (!deferredQueue.CollectDirtyRanges(this, pass))
                        {
                            break;
                        }
                        // More than one range is spread over workers with parallelRangeCheck;
                        // otherwise the first entry is evaluated on this thread.
                        if (lastStamp > 1)
                        {
                            if (state.RunParallel(lastStamp, parallelRangeCheck))
                            {
                                return true;
                            }
                        }
                        else if (state.EvaluateRange(dirtyRanges[0].Sequence, dirtyRanges[0].Index))
                        {
                            return true;
                        }
                        pass++;
                    }
                }
                state.EnterEvaluatePhase();
                return this.CalculateCellChain(deferredQueue);
            }
            finally
            {
                // EndPass and stashing the pool run even on an early interrupt return or an
                // exception, so the pool is back in the weak reference after each pass.
                state.EndPass();
                this.StashFreeContext();
            }
        }
        return false;
    }

    /// <summary>
    /// Appends a chain to chainPool and doubles the array when it is full; for example, an 8-slot
    /// pool grows to 16 on the ninth chain. cellCount is both the count and the next free slot.
    /// </summary>
    private void AddDirtyCell(CellChain sequence)
    {
        if (cellCount == chainPool.Length)
        {
            Array.Resize<CellChain>(ref chainPool, cellCount * 2);
        }
        chainPool[cellCount++] = sequence;
    }

    /// <summary>
    /// Same growth rule for dirtyRanges, with lastStamp as the count. Callers set lastStamp to zero
    /// before each gathering pass, so earlier entries are overwritten.
    /// </summary>
    internal void AddDirtyRange(CellChain sequence, int index)
    {
        if (lastStamp == dirtyRanges.Length)
        {
            Array.Resize<DirtyRange>(ref dirtyRanges, lastStamp * 2);
        }
        dirtyRanges[lastStamp].Sequence = sequence;
        dirtyRanges[lastStamp++].Index = index;
    }

    /// <summary>
    /// Recalculates everything below node. It first runs the deferred queue through CalculateNode,
    /// then, for each entry of Modes in order, collects dirty chains into chainPool and evaluates
    /// them. The loop stops at the first mode above node's final sequence mode, so later entries
    /// are not visited. Returns true when interrupted, leaving the remaining chains incomplete.
    /// </summary>
    internal bool CalculateDependents(CalcBase node, ref EvalState state)
    {
        CellChain[] chain = null;
        if (this.CalculateNode(ref state))
        {
            return true;
        }
        if (node != null)
        {
            this.RestoreFreeContext();
            try
            {
                for (int m = 0; m < Modes.Length; m++)
                {
                    CalcMode mode = Modes[m];
                    if (mode > node.FinalSequence.GetMode())
                    {
                        break;
                    }
                    // cellCount is reset so AddDirtyCell refills chainPool from slot 0 for this
                    // mode.
                    cellCount = 0;
                    state.EnterCollectPhase();
                    this.CollectDependents(node, ref state, mode);
                    // chain is read after collection because AddDirtyCell may have replaced the
                    // array while growing it.
                    chain = chainPool;
                    if (IsDone)
                    {
                        return true;
                    }
                    int count = cellCount;
                    if (count == 0)
                    {
                        continue;
                    }
                    // The first chain decides the path for every chain of this mode. Non-direct
                    // chains go through the collect, dirty-range and evaluate phases, while direct
                    // ones are evaluated straight away.
                    if (!chain[0].IsDirectMode())
                    {
                        // With a single chain, or with parallel evaluation off, the chains run in
                        // order on this thread, and the first interruption returns before later
                        // chains are touched.
                        if (IHostOwner.ParallelEnabled && count > 1)
                        {
                            if (state.RunParallel(count, firstPass))
                            {
                                return true;
                            }
                        }
                        else
                        {
                            for (int i = 0; i < count; i++)
                            {
                                if (state.EvaluateChain(chain[i]))
                                {
                                    return true;
                                }
                            }
                        }
                        if (IHostOwner.ParallelEnabled)
                        {
                            int pass = 0;
                            while (true)
                            {
                                // Compacts the chain list in place while gathering this pass's
                                // dirty ranges: a chain that reports no more ranges and has no
                                // cells left is completed and dropped, and the others slide down.
                                // Example: with count 3 and chain 1 finished, chain 2 moves to
                                // slot 1 and count becomes 2.
                                int kept = 0;
                                lastStamp = 0;
                                for (int i = 0; i < count; i++)
                                {
                                    CellChain sequence = chain[i];
                                    if (!sequence.CollectDirtyRanges(this, pass) && sequence.Count() == 0)
                                    {
                                        sequence.Complete();
                                    }
                                    else
                                    {
                                        if (kept < i)
                                        {
                                            chain[kept] = sequence;
                                        }
                                        kept++;
                                    }
                                }
                                count = kept;
                                if (lastStamp > 1)
                                {
                                    if (state.RunParallel(lastStamp, parallelRangeCheck))
                                    {
                                        return true;
                                    }
                                }
                                else
                                {
                                    // When no ranges were gathered, the dirty-range passes end;
                                    // exactly one range is evaluated here without a parallel loop.
                                    if (lastStamp != 1)
                                    {
                                        break;
                                    }
                                    if (state.EvaluateRange(dirtyRanges[0].Sequence, dirtyRanges[0].Index))
                                    {
                                        return true;
                                    }
                                }
                                pass++;
                            }
                        }
                        // Only the chains kept after compaction are evaluated cell by cell.
                        state.EnterEvaluatePhase();
                        for (int i = 0; i < count; i++)
                        {
                            if (this.CalculateCellChain(chain[i]))
                            {
                                return true;
                            }
                        }
                    }
                    else
                    {
                        // Each direct-mode chain is evaluated in a single call, and the owner of
                        // each finished chain, when present, is marked calculated.
                        state.EnterEvaluatePhase();
                        for (int i = 0; i < count; i++)
                        {
                            CellChain sequence = chain[i];
                            if (state.EvaluateDirect(sequence))
                            {
                                return true;
                            }
                            if (sequence.GetOwner() != null)
                            {
                                sequence.GetOwner().MarkCalculated();
                            }
                        }
                    }
                }
            }
            finally
            {
                // Clears the chain and dirty-range references so the pooled arrays do not keep
                // chains alive between passes. Each loop stops at the first null slot, which
                // covers every used entry because both arrays are filled from slot 0 upward.
                this.StashFreeContext();
                for (int i = 0; i < chain.Length && chain[i] != null; i++)
                {
                    chain[i] = null;
                }
                for (int i = 0; i < dirtyRanges.Length && dirtyRanges[i].Sequence != null; i++)
                {
                    dirtyRanges[i].Sequence = null;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Walks the dirty part of the tree for one mode. A node whose primary mode is above mode is
    /// treated as an inner level: its dirty children are visited recursively, or, when it has no
    /// child nodes, its child sequences that have work are queued. Otherwise the primary or
    /// secondary sequence whose mode equals mode is queued when it has cells, and an empty one is
    /// completed at once. In the remaining case the final sequence is queued, or, when empty,
    /// completed together with the node. Returns without work when IsDone is set.
    /// </summary>
    private void CollectDependents(CalcBase node, ref EvalState state, CalcMode mode)
    {
        if (IsDone)
        {
            return;
        }
        if (mode < node.PrimarySequence.GetMode())
        {
            int count = node.ChildCount();
            if (count != 0)
            {
                // Children() may return null; the same count then indexes the node's child
                // sequences instead.
                CalcBase[] children = node.Children();
                if (children != null)
                {
                    for (int i = 0; i < count; i++)
                    {
                        CalcBase child = children[i];
                        if (child.IsDirty())
                        {
                            this.CollectDependents(child, ref state, mode);
                        }
                    }
                    return;
                }
                CellChain[] sequences = node.ChildSequences();
                for (int i = 0; i < count; i++)
                {
                    CellChain sequence = sequences[i];
                    if (sequence.HasWork())
                    {
                        if (!sequence.IsEmpty())
                        {
                            this.AddDirtyCell(sequence);
                        }
                        else
                        {
                            sequence.Complete();
                        }
                    }
                }
            }
        }
        else if (mode == node.PrimarySequence.GetMode())
        {
            if (node.PrimarySequence.HasWork())
            {
                if (!node.PrimarySequence.IsEmpty())
                {
                    this.AddDirtyCell(node.PrimarySequence);
                    return;
                }
                node.PrimarySequence.Complete();
            }
        }
        else if (mode == node.SecondarySequence.GetMode())
        {
            if (node.SecondarySequence.HasWork())
            {
                if (!node.SecondarySequence.IsEmpty())
                {
                    this.AddDirtyCell(node.SecondarySequence);
                    return;
                }
                node.SecondarySequence.Complete();
            }
        }
        else
        {
            // Unlike the primary and secondary branches, this branch queues the final sequence
            // without a HasWork check.
            if (!node.FinalSequence.IsEmpty())
            {
                this.AddDirtyCell(node.FinalSequence);
                return;
            }
            node.FinalSequence.Complete();
            node.MarkCalculated();
        }
    }

    /// <summary>
    /// Evaluates the cells of one chain on the main context. When EvaluateCells reports an
    /// interruption, the method returns true before Complete, so the chain stays incomplete. An
    /// empty chain is completed at once.
    /// </summary>
    private bool CalculateCellChain(CellChain sequence)
    {
        int count = sequence.Count();
        if (count != 0)
        {
            sequence.Begin();
            Context.Context.SetCurrentNode(sequence);
            if (Context.Context.EvaluateCells(count))
            {
                return true;
            }
        }
        sequence.Complete();
        return false;
    }

    /// <summary>
    /// Runs one calculation when the engine is dirty. A top-level call (nested false) prepares the
    /// calculation and brackets the work with Suspend and Resume; Resume sits in finally, so the
    /// book's nesting is undone even on an exception. Nested calls skip both. When the root pass or
    /// the pending-item pass is interrupted, the pending items are drained back to dirty cells and
    /// true is returned.
    /// </summary>
    private bool RunCalculationPass(bool nested)
    {
        if (IsDirty())
        {
            if (!nested)
            {
                this.PrepareCalculation();
                this.Suspend();
            }
            try
            {
                Context.Context.BeginPass();
                // CalculatePendingItems runs only when CalculateRoot finishes without
                // interruption, because || stops at the first true.
                if (CalculateRoot() || this.CalculatePendingItems())
                {
                    this.DrainPendingItems();
                    return true;
                }
            }
            finally
            {
                if (!nested)
                {
                    this.Resume();
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Empties changeList. Each cell that is still attached and still changed has its pending mark
    /// cleared and is marked dirty again in its container, so it is picked up as dirty later.
    /// Detached or unchanged cells are dropped without further work.
    /// </summary>
    private void DrainPendingItems()
    {
        while (true)
        {
            LinkedListNode<Calculation2.CellCalculation> node = this.changeList.First;
            if (node == null)
            {
                break;
            }
            this.changeList.RemoveFirst();
            Calculation2.CellCalculation cell = node.Value;
            if (cell.IsAttached() && cell.IsChanged())
            {
                cell.ClearPending();
                cell.GetContainer().MarkDirty(cell.GetIndex(), false);
            }
        }
    }

    /// <summary>
    /// Recalculates each cell in changeList through its formula, which must be an Area3DToken or
    /// the cast throws. A cell is removed and its pending mark cleared only after Recalculate
    /// succeeds, so on interruption it stays at the head for DrainPendingItems. Once the list is
    /// empty, a further CalculateRoot pass picks up whatever these cells left dirty. Phase reports
    /// Processing during the loop, Completed during that last pass, and None afterwards.
    /// </summary>
    private bool CalculatePendingItems()
    {
        LinkedListNode<Calculation2.CellCalculation> node = this.changeList.First;
        if (node == null)
        {
            return false;
        }
        this.calcPhase = ArrayCache.Processing;
        try
        {
            do
            {
                Calculation2.CellCalculation cell = node.Value;
                BondFunctions.Area3DToken token = (BondFunctions.Area3DToken)cell.GetFormula();
                Context.Context.AttachCursor(cell);
                if (token.Recalculate(ref Context.Context, cell))
                {
                    return true;
                }
                this.changeList.RemoveFirst();
                cell.ClearPending();
                node = this.changeList.First;
            } while (node != null);
            this.calcPhase = ArrayCache.Completed;
            return CalculateRoot();
        }
        finally
        {
            this.calcPhase = ArrayCache.None;
        }
    }

    /// <summary>
    /// Pairs with Resume: marks the engine paused, resets initialized and the phase, and raises the
    /// book's nesting count. Resume lowers the count and clears paused but leaves initialized
    /// false.
    /// </summary>
    private void Suspend()
    {
        this.initialized = false;
        this.calcPhase = ArrayCache.None;
        this.paused = true;
        Book.IncrementNesting();
    }

    private void Resume()
    {
        Book.DecrementNesting();
        this.paused = false;
    }

    /// <summary>
    /// Peeks at the function at the next non-blank position, then moves the cursor back, so the
    /// caller's cursor ends where it started whatever Lookup consumed.
    /// </summary>
    private BondFunctions.ExtendedFunction EvaluateExpression(ref FormatCursor cursor)
    {
        int position = cursor.GetPosition();
        cursor.SkipWhitespace();
        BondFunctions.ExtendedFunction function = Dispatcher.Lookup(cursor);
        cursor.SetPosition(position);
        return function;
    }

    internal bool IsSuspended
    {
        get { return this.paused; }
    }

    internal ArrayCache Phase
    {
        get { return this.calcPhase; }
    }

    /// <summary>
    /// Asks LocalResolver first, and ExternalResolver only when the local one does not contain the
    /// cell.
    /// </summary>
    internal bool TryResolve(Worksheet2 sheet, int row, int column)
    {
        if (LocalResolver.Contains(sheet, row, column))
        {
            return true;
        }
        if (ExternalResolver.Contains(sheet, row, column))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Current generation number; a caller can keep it and compare later to see whether
    /// MarkGenerationChanged ran in between.
    /// </summary>
    internal int Generation()
    {
        return this.lastCount;
    }

    /// <summary>
    /// Bumps the generation at most once between ConsumeGeneration calls, because the flag blocks
    /// further increments. On reaching int.MaxValue the counter restarts at 1, all cells are
    /// notified and workbook caches are cleared, because stored generations could now equal new
    /// ones. Example: 2147483646 becomes 2147483647 and is reset to 1 at once, so MaxValue itself
    /// is never kept.
    /// </summary>
    internal void MarkGenerationChanged()
    {
        if (this.isGenerationMarked)
        {
            return;
        }
        this.isGenerationMarked = true;
        int generation = ++this.lastCount;
        if (generation == int.MaxValue)
        {
            this.lastCount = 1;
            NotifyAllCells();
            Book.ClearWorkbookCaches();
        }
    }

    /// <summary>
    /// Re-arms MarkGenerationChanged and returns the current generation; the returned value is the
    /// same whether or not the flag was set.
    /// </summary>
    internal int ConsumeGeneration()
    {
        if (this.isGenerationMarked)
        {
            this.isGenerationMarked = false;
        }
        return this.lastCount;
    }

    /// <summary>
    /// Accumulator for scanning a range cell by cell. count tallies visited or matching cells as a
    /// double. When rightOperand is set, the cell of that operand at the same index is accumulated
    /// or tested.
    /// </summary>
    internal struct RangeVisitor
    {
        internal CriteriaMatcher criteria;
        internal BondFunctions.Operand leftOperand;
        internal BondFunctions.Operand rightOperand;
        internal double count;
        /// <summary>
        /// Column offset added to rightOperand's start column when picking the paired cell.
        /// </summary>
        internal short offset;
        internal bool isLower;
        internal bool isUpper;

        /// <summary>
        /// Sets only the operands and the two flags; count and offset keep whatever values they had
        /// before.
        /// </summary>
        internal void Initialize(BondFunctions.Operand left, BondFunctions.Operand right, bool lower, bool upper)
        {
            leftOperand = left;
            this.rightOperand = right;
            this.isLower = lower;
            this.isUpper = upper;
        }

        /// <summary>
        /// Counts one cell. With rightOperand set, it accumulates the paired cell at index and
        /// returns false. Without one, it returns isLower or isUpper for the caller to act on.
        /// </summary>
        internal bool Evaluate(ref EvalState state, int index)
        {
            this.count++;
            if (this.rightOperand != null)
            {
                this.rightOperand.GetCell(ref state, index, this.offset).Accumulate(ref state);
                return false;
            }
            return this.isLower || this.isUpper;
        }

        /// <summary>
        /// Bulk form of Evaluate for length consecutive cells. count grows by length, and
        /// rightOperand's column accumulates the row span handed over in EvalDepth and
        /// RecursionLevel as first and last row. Example: StartRow 10, start 2 and length 5 set
        /// rows 12 to 16. Both state fields are restored afterwards.
        /// </summary>
        internal void FillRange(ref EvalState state, int start, int length)
        {
            this.count += length;
            if (this.rightOperand != null)
            {
                int savedDepth = state.EvalDepth;
                int savedLevel = state.RecursionLevel;
                state.EvalDepth = this.rightOperand.StartRow + start;
                state.RecursionLevel = state.EvalDepth + length - 1;
                this.rightOperand.GetSheet().GetColumn(this.rightOperand.StartColumn + this.offset).AccumulateRange(ref state);
                state.EvalDepth = savedDepth;
                state.RecursionLevel = savedLevel;
            }
        }

        /// <summary>
        /// Counts only paired cells that match, and returns false in that case. With no
        /// rightOperand, nothing is counted and true is returned.
        /// </summary>
        internal bool TestRange(ref EvalState state, int index)
        {
            if (this.rightOperand != null)
            {
                if (this.rightOperand.GetCell(ref state, index, this.offset).Matches(ref state))
                {
                    this.count++;
                }
                return false;
            }
            return true;
        }
    }

    internal struct RangeCursor
    {
        internal CriteriaMatcher range;
        internal SegmentCursor segments;
        internal double position;
        internal int index;

        /// <summary>
        /// Records sets of cell positions per segment in one of two layouts, chosen on the first
        /// SetSegmentCount. With capacity above 1, segmentList holds one CellCursor of runs per
        /// segment; otherwise the single currentSegment holds one flag per segment. Edits go
        /// through currentSegment, with runStart and runEnd buffering a run of adjacent positions
        /// until it is written out.
        /// </summary>
        internal struct SegmentCursor
        {
            private CellCursor[] segmentList;
            private int segmentCapacity;
            private int segmentCount;
            /// <summary>
            /// Upper bound passed to CellCursor.Initialize for every cursor.
            /// </summary>
            private const int maxIndex = 2147483646;
            private int runStart;
            /// <summary>
            /// A runEnd of -2 means no run is buffered: runEnd + 1 is then -1, which matches no
            /// position of zero or more, so the next position starts a new run.
            /// </summary>
            private int runEnd;
            private int segmentIndex;
            private CellCursor currentSegment;

            /// <summary>
            /// Narrows first..last to the part of a segment that is not set at its edges. A set run
            /// starting at 0 moves first past it, and a set run ending at last moves last before
            /// it. Example: runs 0..3 and 8..9 with last 9 give first 4 and last 7. In the single
            /// layout a set segment yields first 1 and last -1, an empty span. Also makes segment
            /// the current one for GetNextSpan.
            /// </summary>
            internal void GetSpanBounds(int segment, ref int first, ref int last)
            {
                this.segmentIndex = segment;
                if (segmentList != null)
                {
                    this.currentSegment = segmentList[segment];
                    if (this.currentSegment.RunCount() > 0)
                    {
                        int run = this.currentSegment.RunAt(0);
                        if (this.currentSegment.Runs()[run].Start() == 0)
                        {
                            first = this.currentSegment.Runs()[run].End() + 1;
                        }
                        run = this.currentSegment.RunAt(this.currentSegment.RunCount() - 1);
                        if (this.currentSegment.Runs()[run].End() == last)
                        {
                            last = this.currentSegment.Runs()[run].Start() - 1;
                        }
                    }
                }
                else if (this.currentSegment.Contains(segment))
                {
                    first = 1;
                    last = -1;
                }
            }

            /// <summary>
            /// Finds the span that starts at origin + offset within limit cells. If that position
            /// lies in a set run, offset skips past it (returning 0 when it reaches limit), and the
            /// run after it is used whatever its flag. Returns offset + length, the exclusive end.
            /// Example: origin 0, offset 0, limit 10, a set run 0..2 and then a run 3..6 give
            /// offset 3 and a result of 7. The single layout sets offset to 1 and returns 0 when
            /// the segment is set, and otherwise returns 1.
            /// </summary>
            internal int GetNextSpan(int origin, ref int offset, int limit)
            {
                if (segmentList != null)
                {
                    origin += offset;
                    int start, end;
                    bool isSet;
                    this.currentSegment.FindRun(origin, out start, out end, out isSet);
                    int length = Math.Min(end - origin + 1, limit - offset);
                    if (isSet)
                    {
                        offset = offset + length;
                        if (offset == limit)
                        {
                            return 0;
                        }
                        origin += length;
                        this.currentSegment.FindRun(origin, out start, out end, out isSet);
                        length = Math.Min(end - origin + 1, limit - offset);
                    }
                    return offset + length;
                }
                if (this.currentSegment.Contains(this.segmentIndex))
                {
                    offset = 1;
                    return 0;
                }
                return 1;
            }

            /// <summary>
            /// The first call fixes the layout and sizes it with every position unset. Later calls
            /// either shrink by lowering segmentCount alone, keeping the cursors beyond it, or grow
            /// by adding freshly initialized cursors (list layout) or by clearing the flags from
            /// the old count up to count - 1 (single layout). A buffered run is discarded without
            /// being written, because runEnd is set to -2.
            /// </summary>
            internal void SetSegmentCount(int capacity, int count)
            {
                if (segmentCapacity == 0 && segmentCount == 0)
                {
                    if (capacity > 1)
                    {
                        CellCursor[] list = new CellCursor[count];
                        for (int i = 0; i < list.Length; i++)
                        {
                            list[i].Initialize(false, maxIndex);
                        }
                        segmentList = list;
                    }
                    else
                    {
                        this.currentSegment.Initialize(false, maxIndex);
                    }
                    segmentCapacity = capacity;
                    segmentCount = count;
                }
                else if (count < segmentCount)
                {
                    segmentCount = count;
                }
                else if (segmentList != null)
                {
                    if (count > segmentList.Length)
                    {
                        Array.Resize<CellCursor>(ref segmentList, count);
                    }
                    while (segmentCount < count)
                    {
                        segmentList[segmentCount++].Initialize(false, maxIndex);
                    }
                }
                else
                {
                    if (segmentCount < count)
                    {
                        this.currentSegment.SetRange(segmentCount, count - 1, false);
                    }
                    segmentCount = count;
                }
                this.runEnd = -2;
            }

            /// <summary>
            /// Total positions covered by all runs of a cursor; for example, runs 2..4 and 7..7
            /// give 4.
            /// </summary>
            private static int CountCells(ref CellCursor cursor)
            {
                int total = 0;
                for (int i = 0; i < cursor.RunCount(); i++)
                {
                    CellCursor.Span span = cursor.Runs()[cursor.RunAt(i)];
                    total += span.End() - span.Start() + 1;
                }
                return total;
            }

            /// <summary>
            /// Counts set positions below segmentCount, cutting a run that crosses it. Example:
            /// segmentCount 5 with runs 1..2 and 4..7 gives 2 + 1 = 3. It is used on currentSegment
            /// in the single layout, where each position is a segment.
            /// </summary>
            internal int CountCellsBefore(ref CellCursor cursor)
            {
                int total = 0;
                for (int i = 0; i < cursor.RunCount(); i++)
                {
                    CellCursor.Span span = cursor.Runs()[cursor.RunAt(i)];
                    if (span.Start() > segmentCount)
                    {
                        break;
                    }
                    if (span.End() < segmentCount)
                    {
                        total += span.End() - span.Start() + 1;
                    }
                    else
                    {
                        total += segmentCount - span.Start();
                        break;
                    }
                }
                return total;
            }

            /// <summary>
            /// Number of set cells in the active segments, as a double. In the list layout the runs
            /// of the first segmentCount cursors are summed; in the single layout the set flags
            /// below segmentCount are counted.
            /// </summary>
            internal double CountAllCells()
            {
                if (segmentList != null)
                {
                    double total = 0d;
                    for (int i = 0; i < segmentCount; i++)
                    {
                        total += CountCells(ref segmentList[i]);
                    }
                    return total;
                }
                return this.CountCellsBefore(ref this.currentSegment);
            }

            /// <summary>
            /// Marks length positions from start directly in the segment's stored cursor, bypassing
            /// the run buffer; the single layout flags the whole segment.
            /// </summary>
            internal void SetSpan(int start, int segment, int length)
            {
                if (segmentList != null)
                {
                    segmentList[segment].SetRange(start, start + length - 1, true);
                    return;
                }
                this.currentSegment.Set(segment, true);
            }

            /// <summary>Counting starts over: rows of columns count cells, none set yet (see SetSegmentCount).</summary>
            internal void Reset(int rows, int columns)
            {
                // rows is passed as capacity, so on first use more than one row selects the list
                // layout with one cursor per column.
                this.SetSegmentCount(rows, columns);
            }

            internal double GetTotal()
            {
                return this.CountAllCells();
            }

            /// <summary>
            /// Makes segment the current one. In the list layout currentSegment is loaded from
            /// segmentList, and later ExtendRun or AddRun edits reach the list through
            /// FlushSegment.
            /// </summary>
            internal void SelectSegment(int segment)
            {
                this.segmentIndex = segment;
                if (segmentList != null)
                {
                    this.currentSegment = segmentList[segment];
                }
            }

            /// <summary>
            /// Adds one position to the buffered run when it directly follows runEnd. Otherwise it
            /// writes the buffered run into currentSegment and starts a new one. Example: 3, 4, 5,
            /// 9 buffers 3..5, writes it when 9 arrives, and leaves 9..9 buffered. The single
            /// layout flags the current segment instead.
            /// </summary>
            internal void ExtendRun(int position)
            {
                if (segmentList != null)
                {
                    if (position != this.runEnd + 1)
                    {
                        if (this.runEnd >= 0)
                        {
                            this.currentSegment.SetRange(this.runStart, this.runEnd, true);
                        }
                        this.runStart = position;
                    }
                    this.runEnd = position;
                    return;
                }
                this.currentSegment.Set(this.segmentIndex, true);
            }

            /// <summary>
            /// Like ExtendRun, but for length positions at once; a run that starts right after
            /// runEnd extends the buffer. Example: AddRun(3, 4) then AddRun(7, 2) buffers 3..8.
            /// </summary>
            internal void AddRun(int position, int length)
            {
                if (segmentList != null)
                {
                    if (position != this.runEnd + 1)
                    {
                        if (this.runEnd >= 0)
                        {
                            this.currentSegment.SetRange(this.runStart, this.runEnd, true);
                        }
                        this.runStart = position;
                    }
                    this.runEnd = position + length - 1;
                    return;
                }
                this.currentSegment.Set(this.segmentIndex, true);
            }

            /// <summary>
            /// Writes any buffered run into currentSegment, clears the buffer and stores
            /// currentSegment back into segmentList at segment. Without this call, a buffered run
            /// would later be written into whichever segment is current next. The single layout
            /// needs nothing here.
            /// </summary>
            internal void FlushSegment(int segment)
            {
                if (segmentList != null)
                {
                    if (this.runEnd >= 0)
                    {
                        this.currentSegment.SetRange(this.runStart, this.runEnd, true);
                        this.runEnd = -2;
                    }
                    segmentList[segment] = this.currentSegment;
                }
            }
        }
    }

    /// <summary>
    /// Tests cell values against one criterion operand. Initialize lets TryAdvanceCriteria read an
    /// operator from text criteria, converts the criterion, and caches whether an empty cell
    /// matches. The Matches methods then handle text, numbers, booleans and errors, folding each
    /// comparison into a sign of value against criterion that MatchesCompareResult judges under
    /// Operator.
    /// </summary>
    internal struct CriteriaMatcher
    {
        internal BondFunctions.Criteria.CriteriaOperator Operator;
        internal BondFunctions.Operand Criteria;
        /// <summary>
        /// Reusable operand for converting cell text to a value, created on first need.
        /// </summary>
        internal BondFunctions.Operand ScratchCell;
        internal bool isNumericCriteria;
        /// <summary>
        /// Result of TryAdvanceCriteria for text criteria; it changes how empty text is treated.
        /// </summary>
        internal bool matchedReference;
        /// <summary>
        /// Set when matchedReference is true but the prepared text is empty; it changes how ᜋ and
        /// NotEqual treat equal results.
        /// </summary>
        internal bool matchedEmpty;
        internal bool isMatched;
        private bool strictEmpty;
        private bool compareAsText;
        private bool compareAsNumber;
        private CodeMap.EvalOptions options;

        /// <summary>
        /// Criteria refers to the same operand as criteria, so the Convert and Dereference applied
        /// here change what later matching reads. isNumericCriteria records whether the criterion
        /// arrived as text. Only then is Operator advanced and the text converted with Criteria
        /// coercion. If it is still text, the options are prepared, with MatchEmpty added when
        /// strictEmpty is set, Operator is still ᜋ, and the text is empty or matchedReference is
        /// false.
        /// </summary>
        internal void Initialize(ref EvalState state, BondFunctions.Operand criteria, bool strictEmpty, CodeMap.EvalOptions options)
        {
            Criteria = criteria;
            this.strictEmpty = strictEmpty;
            this.options = options;
            Operator = BondFunctions.Criteria.CriteriaOperator.ᜋ;
            this.isNumericCriteria = criteria.IsText();
            this.matchedReference = false;
            this.matchedEmpty = false;
            this.ScratchCell = null;
            if (this.isNumericCriteria)
            {
                this.matchedReference = BondFunctions.TryAdvanceCriteria(state.GetBookContext(), ref criteria.Buffer, ref Operator);
                criteria.Convert(ref state, BondFunctions.NumericResult.CoercionMode.Criteria);
                if (criteria.IsText())
                {
                    if (strictEmpty && Operator == BondFunctions.Criteria.CriteriaOperator.ᜋ)
                    {
                        if (Criteria.Buffer.Length() == 0 || !this.matchedReference)
                        {
                            this.options |= CodeMap.EvalOptions.MatchEmpty;
                        }
                    }
                    CodeMap.PrepareCriteria(ref criteria.Buffer, ref this.options);
                    if (this.matchedReference && criteria.Buffer.Length() == 0)
                    {
                        this.matchedEmpty = true;
                    }
                }
            }
            else
            {
                // A non-text criterion keeps no text, and a reference is dereferenced so later
                // tests see its value.
                criteria.Buffer.Clear();
                if (criteria.IsReference())
                {
                    criteria.Dereference();
                }
            }
            this.compareAsText = criteria.IsText();
            this.compareAsNumber = criteria.IsNumber();
            this.UpdateMatch();
        }

        /// <summary>
        /// Same as Initialize.
        /// </summary>
        internal void ᜀ(ref EvalState state, BondFunctions.Operand criteria, bool strictEmpty, CodeMap.EvalOptions options)
        {
            this.Initialize(ref state, criteria, strictEmpty, options);
        }

        /// <summary>An empty cell meets the criterion.</summary>
        internal bool includesBlanks
        {
            get { return this.isMatched; }
        }

        /// <summary>
        /// Returns the cached EvaluateInitial result, as includesBlanks and MatchesEmpty do.
        /// </summary>
        internal bool ᜆ
        {
            get { return this.isMatched; }
        }

        /// <summary>
        /// Must run again after Criteria, Operator or the flags change, because the properties read
        /// only the cached isMatched.
        /// </summary>
        internal void UpdateMatch()
        {
            this.isMatched = this.EvaluateInitial();
        }

        /// <summary>
        /// Forwards to MatchesNumber.
        /// </summary>
        internal bool Matches(ref EvalState state, double value)
        {
            return this.MatchesNumber(ref state, value);
        }

        /// <summary>Whether an empty cell meets the criteria.</summary>
        internal bool MatchesEmpty
        {
            get { return this.isMatched; }
        }

        /// <summary>
        /// Tests the cell text held in segment. For text criteria under ᜋ, an empty criterion
        /// matches an empty cell only when matchedReference is false, and rejects non-empty cells
        /// when strictEmpty and matchedReference are both set; otherwise the book context's match
        /// decides. NotEqual mirrors this. Other operators compare the copied text, and an empty
        /// criterion then fails. For non-text criteria under ᜋ, the text is converted to a value
        /// and must compare equal; NotEqual passes and other operators fail.
        /// </summary>
        internal bool Matches(ValueRecorder recorder, ref EvalState state, ref Worksheet2.TextSegment segment)
        {
            if (this.compareAsText)
            {
                if (Operator == BondFunctions.Criteria.CriteriaOperator.ᜋ)
                {
                    if (Criteria.Buffer.Length() == 0)
                    {
                        if (segment.Length() == 0)
                        {
                            return !this.matchedReference;
                        }
                        if (this.strictEmpty && this.matchedReference)
                        {
                            return false;
                        }
                    }
                    return state.GetBookContext().Matches(recorder, ref Criteria.Buffer, ref segment, this.options);
                }
                if (Operator == BondFunctions.Criteria.CriteriaOperator.NotEqual)
                {
                    if (segment.Length() == 0 && Criteria.Buffer.Length() == 0)
                    {
                        return this.matchedReference;
                    }
                    return !state.GetBookContext().Matches(recorder, ref Criteria.Buffer, ref segment, this.options);
                }
                segment.CopyTo(recorder, ref state.FormulaBuilder);
                int comparison = state.GetBookContext().Compare(ref state.FormulaBuilder, ref Criteria.Buffer);
                if (!this.MatchesCompareResult(comparison))
                {
                    return false;
                }
                if (Criteria.Buffer.Length() == 0)
                {
                    return false;
                }
            }
            else if (Criteria != null)
            {
                if (!this.isNumericCriteria && Criteria.Kind() == BondFunctions.OperandKind.Error2)
                {
                    return false;
                }
                if (Operator == BondFunctions.Criteria.CriteriaOperator.ᜋ)
                {
                    if (this.ScratchCell == null)
                    {
                        this.ScratchCell = new BondFunctions.Operand();
                    }
                    segment.CopyTo(recorder, ref state.FormulaBuilder);
                    this.ScratchCell.Buffer = state.FormulaBuilder;
                    this.ScratchCell.Reclassify();
                    // The current error is saved and restored around the conversion, so a cell
                    // that fails to convert leaves no error behind in state.
                    SpreadsheetGear.ValueError error = state.GetError();
                    this.ScratchCell.Convert(ref state, BondFunctions.NumericResult.CoercionMode.Value);
                    int comparison = this.ScratchCell.CompareTo(ref state, Criteria);
                    state.RestoreError(error);
                    return comparison == 0 && !this.matchedEmpty;
                }
                if (Operator != BondFunctions.Criteria.CriteriaOperator.NotEqual)
                {
                    return false;
                }
            }
            // Reached with a null Criteria, with a non-text criterion under NotEqual, or after a
            // passing ordered text comparison.
            return true;
        }

        /// <summary>
        /// Same rules as the segment overload, for text already held in a CharBuffer, so no copy
        /// into FormulaBuilder is needed.
        /// </summary>
        internal bool MatchesValue(ref EvalState state, ref CharBuffer value)
        {
            if (this.compareAsText)
            {
                if (Operator == BondFunctions.Criteria.CriteriaOperator.ᜋ)
                {
                    if (Criteria.Buffer.Length() == 0)
                    {
                        if (value.Length() == 0)
                        {
                            return !this.matchedReference;
                        }
                        if (this.strictEmpty && this.matchedReference)
                        {
                            return false;
                        }
                    }
                    return state.GetBookContext().Matches(ref Criteria.Buffer, ref value, this.options);
                }
                if (Operator == BondFunctions.Criteria.CriteriaOperator.NotEqual)
                {
                    if (value.Length() == 0 && Criteria.Buffer.Length() == 0)
                    {
                        return this.matchedReference;
                    }
                    return !state.GetBookContext().Matches(ref Criteria.Buffer, ref value, this.options);
                }
                int comparison = state.GetBookContext().Compare(ref value, ref Criteria.Buffer);
                if (!this.MatchesCompareResult(comparison))
                {
                    return false;
                }
                if (Criteria.Buffer.Length() == 0)
                {
                    return false;
                }
            }
            else if (Criteria != null)
            {
                if (!this.isNumericCriteria && Criteria.Kind() == BondFunctions.OperandKind.Error2)
                {
                    return false;
                }
                if (Operator == BondFunctions.Criteria.CriteriaOperator.ᜋ)
                {
                    if (this.ScratchCell == null)
                    {
                        this.ScratchCell = new BondFunctions.Operand();
                    }
                    this.ScratchCell.Buffer = value;
                    this.ScratchCell.Reclassify();
                    SpreadsheetGear.ValueError error = state.GetError();
                    this.ScratchCell.Convert(ref state, BondFunctions.NumericResult.CoercionMode.Value);
                    int comparison = this.ScratchCell.CompareTo(ref state, Criteria);
                    state.RestoreError(error);
                    if (comparison != 0 || this.matchedEmpty)
                    {
                        return false;
                    }
                }
                else if (Operator != BondFunctions.Criteria.CriteriaOperator.NotEqual)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Numeric criteria compare value against Criteria.Number; for example, value 3 against 5
        /// gives a negative sign, which GreaterThanOrEqual rejects. A non-numeric criterion matches
        /// a number only under NotEqual, an error criterion that did not arrive as text matches
        /// nothing, and a null criterion matches.
        /// </summary>
        internal bool MatchesNumber(ref EvalState state, double value)
        {
            if (this.compareAsNumber)
            {
                return this.MatchesCompareResult(DoubleMath.Compare(ref value, ref Criteria.Number));
            }
            if (Criteria != null)
            {
                if (!this.isNumericCriteria && Criteria.IsError())
                {
                    return false;
                }
                if (Operator != BondFunctions.Criteria.CriteriaOperator.NotEqual)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Same as MatchesNumber for a value of zero: the sign is that of 0 minus Criteria.Number,
        /// so criterion 5 gives -1 and criterion -2 gives 1.
        /// </summary>
        internal bool MatchesAny(ref EvalState state)
        {
            if (this.compareAsNumber)
            {
                int comparison = Criteria.Number < 0d ? 1 : Criteria.Number > 0d ? -1 : 0;
                return this.MatchesCompareResult(comparison);
            }
            if (Criteria != null)
            {
                if (!this.isNumericCriteria && Criteria.IsError())
                {
                    return false;
                }
                if (Operator != BondFunctions.Criteria.CriteriaOperator.NotEqual)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A boolean criterion is compared with value, and the sign is negated because CompareTo
        /// runs criterion against value while MatchesCompareResult expects value against criterion.
        /// Other criteria follow the MatchesNumber rules, and a null criterion matches.
        /// </summary>
        internal bool MatchesBoolean(ref EvalState state, bool value)
        {
            if (Criteria != null)
            {
                if (Criteria.IsBoolean())
                {
                    SpreadsheetGear.ValueError error = state.GetError();
                    int comparison = -Criteria.CompareTo(ref state, value);
                    state.RestoreError(error);
                    if (!this.MatchesCompareResult(comparison))
                    {
                        return false;
                    }
                }
                else
                {
                    if (!this.isNumericCriteria && Criteria.IsError())
                    {
                        return false;
                    }
                    if (Operator != BondFunctions.Criteria.CriteriaOperator.NotEqual)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Same pattern for error values: an error criterion is compared using the negated sign,
        /// and any other criterion matches only under NotEqual.
        /// </summary>
        internal bool MatchesError(ref EvalState state, SpreadsheetGear.ValueError value)
        {
            if (Criteria != null)
            {
                if (Criteria.IsError())
                {
                    SpreadsheetGear.ValueError error = state.GetError();
                    int comparison = -Criteria.CompareTo(ref state, value);
                    state.RestoreError(error);
                    if (!this.MatchesCompareResult(comparison))
                    {
                        return false;
                    }
                }
                else if (Operator != BondFunctions.Criteria.CriteriaOperator.NotEqual)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Decides once whether an empty cell matches. For text criteria, ᜋ needs empty text
        /// together with either strictEmpty off or matchedReference set, NotEqual needs non-empty
        /// text, and other operators fail. An error criterion matches only when it arrived as text
        /// under NotEqual. Any other non-default kind needs NotEqual, while a default kind or a
        /// null criterion matches.
        /// </summary>
        private bool EvaluateInitial()
        {
            if (Criteria != null)
            {
                BondFunctions.OperandKind kind = Criteria.Kind();
                if (kind == BondFunctions.OperandKind.Text2)
                {
                    switch (Operator)
                    {
                        case BondFunctions.Criteria.CriteriaOperator.ᜋ:
                            return Criteria.Buffer.Length() == 0 && (!this.strictEmpty || this.matchedReference);
                        case BondFunctions.Criteria.CriteriaOperator.NotEqual:
                            return Criteria.Buffer.Length() != 0;
                        default:
                            return false;
                    }
                }
                if (kind == BondFunctions.OperandKind.Error2)
                {
                    return this.isNumericCriteria && Operator == BondFunctions.Criteria.CriteriaOperator.NotEqual;
                }
                if (kind != default(BondFunctions.OperandKind) && Operator != BondFunctions.Criteria.CriteriaOperator.NotEqual)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Turns a value-against-criterion sign into a verdict for Operator. SheetRange passes
        /// below zero, ExternalRange at zero or below, and GreaterThanOrEqual at zero or above. ᜋ
        /// passes only at zero with matchedEmpty unset, NotEqual fails at zero unless matchedEmpty
        /// is set, and every other operator passes only above zero.
        /// </summary>
        private bool MatchesCompareResult(int comparison)
        {
            switch (Operator)
            {
                case BondFunctions.Criteria.CriteriaOperator.SheetRange:
                    if (comparison >= 0)
                    {
                        return false;
                    }
                    break;
                case BondFunctions.Criteria.CriteriaOperator.ExternalRange:
                    if (comparison > 0)
                    {
                        return false;
                    }
                    break;
                case BondFunctions.Criteria.CriteriaOperator.NotEqual:
                    if (comparison == 0 && !this.matchedEmpty)
                    {
                        return false;
                    }
                    break;
                case BondFunctions.Criteria.CriteriaOperator.ᜋ:
                    if (comparison != 0 || this.matchedEmpty)
                    {
                        return false;
                    }
                    break;
                case BondFunctions.Criteria.CriteriaOperator.GreaterThanOrEqual:
                    if (comparison < 0)
                    {
                        return false;
                    }
                    break;
                default:
                    if (comparison <= 0)
                    {
                        return false;
                    }
                    break;
            }
            return true;
        }
    }

    internal partial struct CellRefContext
    {
        private bool isNegated;
        private ChannelIndex parseState;
        private bool inSpan;
        private int argIndex;
        private Worksheet2 sourceRef;
        private CalculationEngine calculator;
        private SpreadsheetGear.ValueError error;
        private bool hasError;
        private ItemState contextKind;
        private bool hasResult;
        private BondFunctions.FunctionEntry callInfo;
        private int nodeCount;
        private BondFunctions.Criteria.CriteriaOperator currentOp;
        private bool isCollapsed;
        private bool boolResult;
        private double numberValue;
        private bool allowNames;
        private int depth;
        private ParsedReference refScanner;
        private SpreadsheetGear.ReferenceStyle refStyle;
        private int baseRow;
        private FormatCursor input;
        private int argCount;
        private ParseState parseMode;
        private bool flagB;
        /// <summary>
        /// Expression nodes; the Append methods wrap the entry at nodeCount in place.
        /// </summary>
        private BondFunctions.Expression[] nodeStack;
        private FormatCursor nextValue;
        private global::EvaluationContext book;
        private Worksheet2 baseCell;

        /// <summary>
        /// Zeroes every field through default before storing calculator, so all other state starts
        /// as false, zero or null.
        /// </summary>
        internal CellRefContext(CalculationEngine calculator)
        {
            this = default(CellRefContext);
            this.calculator = calculator;
        }

        /// <summary>
        /// Goes through Calculator, so it needs the calculator set by the constructor; a default
        /// instance has none.
        /// </summary>
        internal CalcEngine HostBook
        {
            get { return this.Calculator.Book; }
        }

        internal ChannelIndex ResultValue
        {
            get { return parseState; }
        }

        internal bool HasResult
        {
            get { return hasResult; }
        }

        internal ItemState Reference
        {
            get { return contextKind; }
        }

        internal CalculationEngine Calculator
        {
            get { return calculator; }
        }

        /// <summary>
        /// Code of the current function entry in callInfo.
        /// </summary>
        internal int Index
        {
            get { return callInfo.Code; }
        }

        internal BondFunctions.Criteria.CriteriaOperator OperatorKind
        {
            get { return currentOp; }
        }

        internal Worksheet2 Target
        {
            get { return baseCell; }
        }

        /// <summary>
        /// Uses the current argument count as the shift.
        /// </summary>
        internal void AppendFlagShiftCurrent()
        {
            this.AppendFlagShift(argCount);
        }

        /// <summary>
        /// Wraps the node at nodeCount in a DependencyCollector whose code carries shift in the
        /// high byte and 4 in the low byte; shift 3 gives 0x0304, which is 772. A shift of zero
        /// does nothing, and only shifts up to 255 survive the ushort cast intact.
        /// </summary>
        internal void AppendFlagShift(int shift)
        {
            if (shift != 0)
            {
                nodeStack[nodeCount] = new BondFunctions.DependencyCollector((ushort)(shift << 8 | 4), nodeStack[nodeCount]);
            }
        }

        internal void AppendShiftCurrent()
        {
            this.AppendShift(argCount);
        }

        /// <summary>
        /// Like AppendFlagShift but without the low-byte 4, so shift 3 gives 768.
        /// </summary>
        internal void AppendShift(int shift)
        {
            if (shift != 0)
            {
                nodeStack[nodeCount] = new BondFunctions.DependencyCollector((ushort)(shift << 8), nodeStack[nodeCount]);
            }
        }

        /// <summary>
        /// Makes the same call as AppendShiftCurrent.
        /// </summary>
        internal void AppendShiftCurrentAlt()
        {
            this.AppendShift(argCount);
        }

        /// <summary>
        /// Uses the same encoding as AppendShift.
        /// </summary>
        internal void AppendShiftAlt(int shift)
        {
            if (shift != 0)
            {
                nodeStack[nodeCount] = new BondFunctions.DependencyCollector((ushort)(shift << 8), nodeStack[nodeCount]);
            }
        }

        /// <summary>
        /// True whenever the calculator's main context has a cache frame.
        /// </summary>
        internal bool HasValidationError
        {
            get { return this.Calculator.Context.Context.GetCacheFrame() != null; }
        }
    }
}
