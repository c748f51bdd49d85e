/*
 * Recalculates formula cells by walking cell chains and evaluating each node's expression into its
 * result slot. EvaluateChain and EvaluateCell follow linked blocks, and RecalculateAll repeats
 * passes over cyclic chains up to an iteration limit, marking a chain changed when a numeric
 * result moves by at least NumericResult(). These loops share the builder's Range, PrevNode,
 * forceAll and the SavedStates stack, whose RangeSlot entries snapshot and restore builder state
 * for nested evaluations. ContextFrame keeps a running sum with overflow, underflow and
 * cancellation checks. ArgumentAccessor exposes a window of the pooled argument values to custom
 * functions through IArguments.
 */
using System;
using SpreadsheetGear;
using SpreadsheetGear.CustomFunctions;

internal sealed partial class FormulaDecoder : LayoutNode
{
    internal partial struct ReferenceBuilder
    {
        /// <summary>
        /// Paired by index with romanValues, largest first, so romanDigits[i] is worth
        /// romanValues[i].
        /// </summary>
        private static readonly char[] romanDigits = new char[]
		{
			'M',
			'D',
			'C',
			'L',
			'X',
			'V',
			'I'
		};

        /// <summary>
        /// Same order as romanDigits; the two arrays must keep equal length and matching positions.
        /// </summary>
        private static readonly short[] romanValues = new short[]
		{
			1000,
			500,
			100,
			50,
			10,
			5,
			1
		};

        /// <summary>
        /// Running sum in Total plus the most recently added term in Last; Last is kept so a result
        /// can be compared against it for cancellation.
        /// </summary>
        internal struct ContextFrame
        {
            private double Total;

            private double Last;

            internal void CopyFrom(ref ContextFrame other)
            {
                this.Total = other.Total;
                this.Last = other.Last;
            }

            /// <summary>
            /// Clears only Total; Last survives until the next Add, AddRange, AddCells or
            /// ResetLast.
            /// </summary>
            internal void Reset()
            {
                this.Total = 0.0;
            }

            internal void Add(double value)
            {
                this.Total += value;
                this.Last = value;
            }

            /// <summary>
            /// Both the first and the last element of the window are read, so count must be at
            /// least 1. For example, Total 2 with values {1,2,3}, start 0 and count 3 gives Total 8
            /// and Last 3.
            /// </summary>
            internal void AddRange(double[] values, int start, int count)
            {
                this.Last = values[start + count - 1];
                double num = this.Total + values[start];
                for (int i = 1; i < count; i++)
                {
                    num += values[start + i];
                }
                this.Total = num;
            }

            /// <summary>
            /// Same summation as AddRange, but each cell is converted through ToNumber; ToNumber
            /// runs twice on the last cell, once for Last and once in the sum.
            /// </summary>
            internal void AddCells(BiffSheet.CellResult[] cells, int start, int count)
            {
                this.Last = cells[start + count - 1].ToNumber();
                double num = this.Total + cells[start].ToNumber();
                for (int i = 1; i < count; i++)
                {
                    num += cells[start + i].ToNumber();
                }
                this.Total = num;
            }

            internal void ResetLast()
            {
                this.Last = 0.0;
            }

            /// <summary>
            /// Absolute values above double.MaxValue, which covers infinity and NaN (NaN fails the
            /// comparison), raise a Num error and return 0.0. Values below the smallest normal
            /// double, including zero and subnormals, return 0.0. Otherwise Total is kept unless
            /// DoubleBits.Exponent(Total) minus DoubleBits.Exponent(Last) is -50 or less. That case
            /// collapses to 0.0 unless Last is zero or Last exactly cancels Total. A difference of
            /// -49 keeps Total and -50 drops it.
            /// </summary>
            internal double CheckedTotal(ref ReferenceBuilder context)
            {
                double num = Math.Abs(this.Total);
                if (num <= 1.7976931348623157E+308)
                {
                    if (num >= 2.2250738585072014E-308)
                    {
                        int value = DoubleBits.Exponent(ref this.Last);
                        if (DoubleBits.Exponent(ref this.Total) - value >= -49 || this.Last == 0.0 || this.Last == -this.Total)
                        {
                            return this.Total;
                        }
                    }
                    return 0.0;
                }
                context.Error(ValueError.Num);
                return 0.0;
            }

            /// <summary>
            /// Applies the same three-way test as CheckedTotal but writes into result: a number via
            /// SetNumber, a zero via SetZero, or an error via WriteError. If the context already
            /// holds an error, the sum is not examined and that error is written.
            /// </summary>
            internal void WriteResult(ref ReferenceBuilder context, ref BiffSheet.CellResult result)
            {
                if (context.IsOk())
                {
                    double num = Math.Abs(this.Total);
                    if (num <= 1.7976931348623157E+308)
                    {
                        if (num >= 2.2250738585072014E-308)
                        {
                            int value = DoubleBits.Exponent(ref this.Last);
                            if (DoubleBits.Exponent(ref this.Total) - value >= -49 || this.Last == 0.0 || this.Last == -this.Total)
                            {
                                result.SetNumber(ref context, this.Total);
                                return;
                            }
                        }
                        result.SetZero(context.Iteration);
                        return;
                    }
                    context.Error(ValueError.Num);
                }
                context.WriteError(ref result);
            }
        }

        /// <summary>
        /// Snapshot of one nesting level of ReferenceBuilder state. Several int members are stored
        /// as short, so those values round-trip only within the short range.
        /// </summary>
        private struct RangeSlot
        {
            private Calculation2.CellCalculation Node;

            private Calculation2.Cursor2 NodeRefField;

            private int Column;

            private short ColumnSpan;

            private int Row;

            private short RowSpan;

            private int Index;

            private short IndexSpan;

            private ContextFrame Accumulator;

            private BiffSheet LastValue;

            private CellChain Context;

            private int Depth;

            private short DepthSpan;

            private int Count;

            private short CountSpan;

            private bool Flag;

            private ValueError Error;

            private bool HasChanges;

            private bool Recalculating;

            private bool Pinned;

            /// <summary>
            /// Returns the captured Range node. Saved levels are read newest first through this,
            /// from SavedCount-1 downward.
            /// </summary>
            internal Calculation2.CellCalculation Anchor()
            {
                return this.Node;
            }

            /// <summary>
            /// Field names do not match the context members they hold; for example, Column holds
            /// currentRow and Row holds startRow. Only the positional pairing with RestoreTo
            /// matters, so both methods must change together.
            /// </summary>
            internal void CaptureFrom(ref ReferenceBuilder context)
            {
                this.Node.CopyFrom(ref context.Range);
                this.NodeRefField.CopyFrom(ref context.CellAddress);
                this.Column = context.currentRow;
                this.ColumnSpan = (short)context.columnIndex;
                this.Row = context.startRow;
                this.RowSpan = (short)context.startColumn;
                this.Index = context.endRow;
                this.IndexSpan = (short)context.endColumn;
                this.Accumulator.CopyFrom(ref context.Cursor);
                this.LastValue = context.currentSheet;
                this.Context = context.ActiveContext;
                this.Depth = context.rowOffset;
                this.DepthSpan = (short)context.colOffset;
                this.Count = context.lastRow;
                this.CountSpan = (short)context.lastColumn;
                this.Error = context.error;
                this.Flag = context.isArrayFormula;
                this.HasChanges = context.HasVolatileRefs();
                this.Recalculating = context.IsStrictRef();
                this.Pinned = context.UsesIntersect();
            }

            /// <summary>
            /// End row and column go back through Extent and Rank rather than direct assignment.
            /// ActiveContext comes from the restored node's chain unless that node is empty. The
            /// slot then releases its node and drops its sheet and chain references, so it must be
            /// captured again before reuse.
            /// </summary>
            internal void RestoreTo(ref ReferenceBuilder context)
            {
                context.Range.CopyFrom(ref this.Node);
                context.CellAddress.CopyFrom(ref this.NodeRefField);
                context.currentRow = this.Column;
                context.columnIndex = (int)this.ColumnSpan;
                context.startRow = this.Row;
                context.startColumn = (int)this.RowSpan;
                context.Extent(this.Index);
                context.Rank((int)this.IndexSpan);
                context.Cursor.CopyFrom(ref this.Accumulator);
                context.currentSheet = this.LastValue;
                context.ActiveContext = (this.Node.IsEmpty() ? this.Context : this.Node.Chain());
                context.rowOffset = this.Depth;
                context.colOffset = (int)this.DepthSpan;
                context.lastRow = this.Count;
                context.lastColumn = (int)this.CountSpan;
                context.SetErrorState(this.Error);
                context.isArrayFormula = this.Flag;
                context.hasNames = this.HasChanges;
                context.isStrictRef = this.Recalculating;
                context.usesIntersect = this.Pinned;
                this.Node.Release();
                this.LastValue = null;
                this.Context = null;
            }
        }

        private enum Stage
        {
            First,
            Second,
            Third,
            Fourth
        }

        /// <summary>
        /// Views arguments ArgStart through ArgStart+ArgCount-1 of the scope's value array;
        /// SetRange must be called before use. Every index-taking member throws
        /// IndexOutOfRangeException for an index outside 0..ArgCount-1.
        /// </summary>
        private class ArgumentAccessor : IArguments
        {
            private int ArgStart;

            private int ArgCount;

            private FormulaDecoder.EvalScope Frame;

            internal ArgumentAccessor(FormulaDecoder.EvalScope frame)
            {
                this.Frame = frame;
            }

            internal void SetRange(int start, int count)
            {
                this.ArgStart = start;
                this.ArgCount = count;
            }

            private BondFunctions.ArgumentRange[] Values()
            {
                return this.Frame.Context.Values();
            }

            /// <summary>
            /// The pooled argument object itself is resolved in place against the context and
            /// returned, not a copy.
            /// </summary>
            IValue IArguments.this[int index]
            {
                get
                {
                    if (index >= 0 && index < this.ArgCount)
                    {
                        BondFunctions.ArgumentRange argument = this.Values()[this.ArgStart + index];
                        argument.Resolve(ref this.Frame.Context);
                        return argument;
                    }
                    throw new IndexOutOfRangeException();
                }
            }

            int IArguments.Count
            {
                get
                {
                    return this.ArgCount;
                }
            }

            int IArguments.CurrentColumn
            {
                get
                {
                    return this.Frame.Context.ColumnIndex();
                }
            }

            /// <summary>
            /// The current range is saved before the formula text is built into the shared
            /// emptyText buffer. The finally block reassigns it even if formatting throws. Returns
            /// null when there is no current range.
            /// </summary>
            string IArguments.CurrentFormula
            {
                get
                {
                    Calculation2.CellCalculation range = this.Frame.Context.Range;
                    if (!range.IsEmpty())
                    {
                        this.Frame.Context.SaveRange();
                        string result;
                        try
                        {
                            CalcEngine engine = this.Frame.Context.Iteration;
                            range.Results()[range.ResultIndex()].AppendFormula(engine, ref this.Frame.Context, range.Position(), ref this.Frame.Context.emptyText, engine.GetReferenceStyle(), true);
                            result = this.Frame.Context.emptyText.ToString();
                        }
                        finally
                        {
                            this.Frame.Context.AssignRange(range);
                        }
                        return result;
                    }
                    return null;
                }
            }

            int IArguments.CurrentRow
            {
                get
                {
                    return this.Frame.Context.CurrentRow();
                }
            }

            string IArguments.CurrentFunctionName
            {
                get
                {
                    return this.Frame.Context.formatInfo.GetName(true);
                }
            }

            IWorksheet IArguments.CurrentWorksheet
            {
                get
                {
                    return this.Frame.Context.Sheet();
                }
            }

            void IArguments.ClearError()
            {
                this.Frame.Context.ClearError();
            }

            void IArguments.GetArrayDimensions(int index, out int rows, out int columns)
            {
                // Dimensions start at 1 by 1 and GetDimensions updates them by reference.
                rows = (columns = 1);
                if (index >= 0 && index < this.ArgCount)
                {
                    this.Values()[this.ArgStart + index].GetDimensions(ref rows, ref columns);
                    return;
                }
                throw new IndexOutOfRangeException();
            }

            /// <summary>
            /// Fills the bounds only when the current range's expression is a RangeHolder.
            /// Otherwise it returns false and leaves the ref arguments untouched.
            /// </summary>
            bool IArguments.GetArrayFormulaInfo(ref int topRow, ref int leftColumn, ref int bottomRow, ref int rightColumn)
            {
                if (!this.Frame.Context.Range.IsEmpty())
                {
                    BondFunctions.RangeHolder holder = this.Frame.Context.Range.Expression() as BondFunctions.RangeHolder;
                    if (holder != null)
                    {
                        CellRange range = holder.Range();
                        topRow = range.TopRow();
                        leftColumn = range.LeftColumn();
                        bottomRow = range.BottomRow();
                        rightColumn = range.RightColumn();
                        return true;
                    }
                }
                return false;
            }

            IValue IArguments.GetArrayValue(int index, int row, int column)
            {
                if (index >= 0 && index < this.ArgCount)
                {
                    int num = 1;
                    int num2 = 1;
                    BondFunctions.ArgumentRange argument = this.Values()[this.ArgStart + index];
                    argument.GetDimensions(ref num, ref num2);
                    // Row and column are checked against the argument's own dimensions. For a 2 by
                    // 3 argument, row 1 and column 2 are valid but column 3 throws.
                    if (row >= 0 && row < num && column >= 0 && column < num2)
                    {
                        // The element is written into a result cell obtained between PushScratch
                        // and PopScratch; the returned object is that result cell.
                        this.Frame.Context.PushScratch();
                        BondFunctions.ArgumentRange result = this.Frame.Context.ResultCell();
                        argument.GetElement(ref this.Frame.Context, row, column, result);
                        this.Frame.Context.PopScratch();
                        return result;
                    }
                }
                throw new IndexOutOfRangeException();
            }

            bool IArguments.GetLogical(int index)
            {
                if (index >= 0 && index < this.ArgCount)
                {
                    return this.Values()[this.ArgStart + index].ToLogical(ref this.Frame.Context);
                }
                throw new IndexOutOfRangeException();
            }

            double IArguments.GetNumber(int index)
            {
                if (index >= 0 && index < this.ArgCount)
                {
                    return this.Values()[this.ArgStart + index].ToNumber(ref this.Frame.Context);
                }
                throw new IndexOutOfRangeException();
            }

            string IArguments.GetText(int index)
            {
                if (index >= 0 && index < this.ArgCount)
                {
                    BondFunctions.ArgumentRange argument = this.Values()[this.ArgStart + index];
                    // Steps are evaluated before the type test. Non-text values give an empty
                    // string rather than being converted to text.
                    argument.EvaluateSteps(ref this.Frame.Context);
                    if (!argument.IsText())
                    {
                        return "";
                    }
                    return argument.Text.ToString();
                }
                throw new IndexOutOfRangeException();
            }
        }

        /// <summary>
        /// Evaluates first from chain.FirstBlock() when it is nonzero, then each segment in order.
        /// It stops at the first empty segment and skips entry 0 of each segment. Each stage starts
        /// with ResetPass. Returns true as soon as any evaluation reports true, leaving the
        /// remaining entries unevaluated.
        /// </summary>
        internal bool EvaluateChain(CellChain chain)
        {
            this.EvalScope(chain);
            int num = chain.FirstBlock();
            if (num != 0)
            {
                chain.ResetPass();
                if (this.EvaluateFrom(num))
                {
                    return true;
                }
            }
            for (int i = 0; i < chain.Segments.Length; i++)
            {
                int length = chain.Segments[i].Length();
                CellChain.Entry[] array = chain.Segments[i].Entries();
                if (length == 0)
                {
                    break;
                }
                chain.ResetPass();
                for (int j = 1; j < length; j++)
                {
                    if (this.EvaluateCell(chain, array[j].Index))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Follows linked nodes through NextIndex until it returns 0 or less. Each node covers
        /// FirstIndex through EndIndex. For example, 5..7 gives a count of 3 and goes to
        /// TryIterate, which can end the walk with true. A count of 1 evaluates the single result,
        /// and a count of 0 or less only completes the node. The loop also ends with true when
        /// HasCellRefs turns true at the top of an iteration.
        /// </summary>
        internal bool EvaluateCell(CellChain chain, int index)
        {
            Calculation2.CellNode[] array = this.RangeBlocks();
            while (!this.HasCellRefs())
            {
                int num = array[index].FirstIndex();
                int num2 = array[index].EndIndex - num + 1;
                if (num2 > 1)
                {
                    this.Initialize(array[index].Calculation, num);
                    if (array[index].Expression().TryIterate(ref this, num2))
                    {
                        return true;
                    }
                }
                else
                {
                    if (num2 == 1)
                    {
                        this.Initialize(array[index].Calculation, num);
                        array[index].Expression().GetValueHolder(ref this, ref this.Range.Results()[this.Range.ResultIndex()]);
                    }
                }
                array[index].Complete();
                int num3 = array[index].NextIndex();
                index = num3;
                if (num3 <= 0)
                {
                    return this.HasCellRefs();
                }
            }
            return true;
        }

        /// <summary>
        /// A forced node sets forceAll, which stays set on the builder. Nodes are evaluated only
        /// while they are dirty or forceAll is set, and the first clean node ends the walk with
        /// false. The next node is stored in PrevNode before evaluation and becomes the loop node
        /// afterwards.
        /// </summary>
        private bool ResolveCycle(Calculation2.CellCalculation node)
        {
            if (node.IsForced())
            {
                this.forceAll = true;
            }
            while (node.MoveNext())
            {
                if (node.IsDirty() | this.forceAll)
                {
                    this.PrevNode = node.Next();
                    this.AssignRange(node);
                    node.BeginCalculate();
                    node.Expression().GetValueHolder(ref this, ref node.Results()[node.ResultIndex()]);
                    node.StoreResult();
                    node.EndCalculate();
                }
                else
                {
                    return false;
                }
                node = this.PrevNode;
                if (node.IsEmpty())
                {
                    return false;
                }
                if (this.HasCellRefs())
                {
                    return true;
                }
            }
            this.PrevNode.Release();
            return false;
        }

        /// <summary>
        /// Hands over to ResolveCycle at the first node whose chain is cyclic. The old number
        /// counts only if the previous result kind was Left; otherwise it is 0.
        /// </summary>
        private bool EvaluateNodes(Calculation2.CellCalculation node)
        {
            while (node.MoveNext())
            {
                this.PrevNode = node.Next();
                if (node.Chain().IsCyclic())
                {
                    return this.ResolveCycle(node);
                }
                double num = (node.ResultKind() == BiffSheet.Alignment.Left) ? node.NumberValue() : 0.0;
                this.AssignRange(node);
                node.BeginCalculate();
                node.Expression().GetValueHolder(ref this, ref node.Results()[node.ResultIndex()]);
                node.StoreResult();
                node.EndCalculate();
                BiffSheet.Alignment kind = node.ResultKind();
                // A new Left result marks the chain changed when it moved by at least
                // NumericResult(). For example, with a value of 0.001, going from 5.0 to 5.0005 is
                // not marked but going to 5.01 is. A new General result marks the chain when the
                // old number itself reaches that value. Other kinds never mark the chain here.
                if (kind != BiffSheet.Alignment.General)
                {
                    if (kind == BiffSheet.Alignment.Left && Math.Abs(node.NumberValue() - num) >= this.NumericResult())
                    {
                        node.Chain().MarkChanged();
                    }
                }
                else if (Math.Abs(num) >= this.NumericResult())
                {
                    node.Chain().MarkChanged();
                }
                node = this.PrevNode;
                if (node.IsEmpty())
                {
                    return false;
                }
                if (this.HasCellRefs())
                {
                    return true;
                }
            }
            this.PrevNode.Release();
            return false;
        }

        /// <summary>
        /// Resolves against LastContext, or the evaluation scope when none is set yet. An unchanged
        /// result resets ContextIndex to 0. A new one is recorded, and index is kept only when the
        /// resolved chain is the given chain itself.
        /// </summary>
        internal void UpdateContext(CellChain chain, int index)
        {
            CellChain resolved = chain.Resolve((this.LastContext == null) ? this.EvalScope() : this.LastContext, this.Range.Level());
            if (this.LastContext == resolved)
            {
                this.ContextIndex = 0;
                return;
            }
            this.LastContext = resolved;
            this.ContextIndex = ((resolved == chain) ? index : 0);
        }

        /// <summary>
        /// A chain of lower order is requeued only if its kind is greater than the scope's kind. A
        /// chain of equal or higher order is requeued unless it is the scope itself. Everything
        /// else is handled in the current pass.
        /// </summary>
        internal BondFunctions.ArgumentDescriptor.EvaluationResult CompareDependency(CellChain chain)
        {
            if (chain.Order() < this.EvalScope().Order())
            {
                if (chain.Kind() > this.EvalScope().Kind())
                {
                    this.UpdateContext(chain, 0);
                    return BondFunctions.ArgumentDescriptor.EvaluationResult.Requeued;
                }
            }
            else if (chain != this.EvalScope())
            {
                this.UpdateContext(chain, 0);
                return BondFunctions.ArgumentDescriptor.EvaluationResult.Requeued;
            }
            return BondFunctions.ArgumentDescriptor.EvaluationResult.Current | BondFunctions.ArgumentDescriptor.EvaluationResult.Handled;
        }

        /// <summary>
        /// Marks every node dirty, then runs MaxIterations passes when iteration is enabled, or a
        /// single pass otherwise. forceAll is set on the last pass and on every pass of an
        /// iterative chain. Looping stops when the chain is not cyclic, when the count reaches 0,
        /// or when the chain becomes empty. A true result from EvaluateNodes returns true at once,
        /// skipping EndCalculation.
        /// </summary>
        internal bool RecalculateAll(CellChain chain)
        {
            Calculation2.CellCalculation node = chain.First();
            if (!node.IsEmpty())
            {
                chain.Activate();
                while (!node.IsEmpty())
                {
                    node.MarkDirty();
                    node.Advance();
                }
                this.IterationsLeft = (this.Iteration.Iteration ? this.Iteration.MaxIterations : 1);
                do
                {
                    this.forceAll = (this.IterationsLeft == 1 || chain.IsIterative());
                    chain.ResetPass();
                    if (this.EvaluateNodes(chain.First()))
                    {
                        return true;
                    }
                    if (!chain.IsCyclic())
                    {
                        break;
                    }
                    chain.NextPass();
                    int num;
                    this.IterationsLeft = (num = this.IterationsLeft - 1);
                    if (num == 0)
                    {
                        break;
                    }
                    if (chain.IsIterative())
                    {
                        // Finds the first clean node and enqueues it, then enqueues each clean
                        // node met while following Next until the walk returns to that node. This
                        // ends only if the links lead back to it. Reorder then applies the queue.
                        for (Calculation2.CellCalculation current = chain.First(); !current.IsEmpty(); current.Advance())
                        {
                            if (!current.IsDirty())
                            {
                                Calculation2.CellCalculation next = current.Next();
                                if (next.IsEmpty())
                                {
                                    break;
                                }
                                chain.Enqueue(current);
                                while (!next.SameAs(ref current))
                                {
                                    node = next;
                                    next = node.Next();
                                    if (!node.IsDirty())
                                    {
                                        chain.Enqueue(node);
                                    }
                                }
                                break;
                            }
                        }
                        chain.Reorder();
                    }
                    chain.ResetPass();
                    chain.SetPending(false);
                    this.Owner.ProcessDeferred();
                    node = chain.First();
                }
                while (!node.IsEmpty());
            }
            chain.EndCalculation();
            return false;
        }

        /// <summary>
        /// Each EvaluateByArity call must lower pendingCount, or this loop never ends.
        /// </summary>
        private void UnwindPending()
        {
            while (this.pendingCount > 0)
            {
                this.pendingOps[this.pendingCount - 1].EvaluateByArity(ref this);
            }
        }

        /// <summary>
        /// Same unwinding as UnwindPending, but leaves the bottom count pending operations in
        /// place.
        /// </summary>
        internal void UnwindTo(int count)
        {
            while (this.pendingCount > count)
            {
                this.pendingOps[this.pendingCount - 1].EvaluateByArity(ref this);
            }
        }

        /// <summary>
        /// Links the evaluation scope to chain. If the scratch node is in another chain, insertion
        /// starts from an empty target and the scratch node is added when it is not detached;
        /// otherwise insertion goes after the scratch node. The current range and then each saved
        /// level, newest first, are inserted until one belongs to a chain of higher order than
        /// chain.
        /// </summary>
        private void AttachContext(CellChain chain)
        {
            this.EvalScope().Link(chain, false);
            Calculation2.CellCalculation target;
            if (chain != this.ScratchNode.Chain())
            {
                target = Calculation2.CellCalculation.Empty();
                if (!this.ScratchNode.IsDetached())
                {
                    this.PrevNode.Link(ref this.ScratchNode);
                    chain.Add(this.ScratchNode);
                    chain.Activate();
                }
            }
            else
            {
                target = this.ScratchNode;
                target.Advance();
            }
            Calculation2.CellCalculation current = this.Range;
            int num = this.SavedCount - 1;
            do
            {
                this.PrevNode.Link(ref current);
                if (chain.Order() < current.Chain().Order())
                {
                    break;
                }
                chain.Insert(target, current);
                if (num < 0)
                {
                    break;
                }
                current = this.SavedStates[num--].Anchor();
            }
            while (!current.IsEmpty());
            this.ActiveContext = chain;
            chain.Activate();
        }

        /// <summary>
        /// Moves the current range and its saved levels into the layout chain of the given kind.
        /// Consecutive nodes landing in the same chain are appended after the same target. Stops
        /// after the oldest level, or at a saved level that is empty or whose chain kind is already
        /// at or above kind.
        /// </summary>
        private void RebuildStack(ChartElementKind kind)
        {
            Calculation2.CellCalculation current = this.Range;
            int num = this.SavedCount - 1;
            Calculation2.CellCalculation target = Calculation2.CellCalculation.Empty();
            while (true)
            {
                this.PrevNode.Link(ref current);
                CellChain chain = current.Chain().Layout().GetChain(kind);
                current.Chain().Link(chain, false);
                if (target.IsEmpty() || target.Chain() != chain)
                {
                    target = chain.First();
                }
                chain.Append(target, current);
                chain.Activate();
                if (num < 0)
                {
                    break;
                }
                current = this.SavedStates[num--].Anchor();
                if (current.IsEmpty() || current.Chain().Kind() >= kind)
                {
                    break;
                }
            }
            this.ActiveContext = this.Range.Chain();
        }

        /// <summary>
        /// Resets the scratch node first and records ValueIndex before anything is pushed. The
        /// Barrier entry is pushed before the expression is visited. Pending operations are unwound
        /// here only when the recorded index was 0.
        /// </summary>
        private void PrepareEvaluation()
        {
            this.FinishEvaluation();
            int num = this.ValueIndex();
            this.PushPending(BondFunctions.CalcFlags.Barrier);
            this.ScratchNode.Expression().Accept(ref this);
            if (this.ScratchNode.Chain().IsChanged())
            {
                this.ScratchNode.Chain().MarkChanged();
            }
            if (num == 0)
            {
                this.UnwindPending();
            }
        }

        /// <summary>
        /// Resolves chain once against the scope, then again each time a saved level, walking
        /// newest first, belongs to a different chain. It stops at the first empty anchor.
        /// </summary>
        private CellChain ResolveContext(CellChain chain)
        {
            CellChain scope = this.EvalScope();
            chain = chain.Resolve(scope, this.Range.Level());
            int num = this.SavedCount - 1;
            while (num >= 0)
            {
                Calculation2.CellCalculation node = this.SavedStates[num--].Anchor();
                if (node.IsEmpty())
                {
                    break;
                }
                if (scope != node.Chain())
                {
                    scope = node.Chain();
                    chain = chain.Resolve(scope, this.Range.Level());
                }
            }
            return chain;
        }

        /// <summary>
        /// Grows to 1.5 times lastIndex, at least 4 and at least minimum. For example, lastIndex 10
        /// with minimum 12 gives 15, and lastIndex 2 gives 4. New slots are filled from lastIndex
        /// onward, so lastIndex stays equal to the filled length.
        /// </summary>
        private void GrowValuePool(int minimum)
        {
            int num = this.lastIndex * 3 / 2;
            if (num < 4)
            {
                num = 4;
            }
            if (num < minimum)
            {
                num = minimum;
            }
            ArrayHelper.ResizeArray<BondFunctions.ArgumentRange>(ref this.valueCells, num);
            while (this.lastIndex < this.valueCells.Length)
            {
                this.valueCells[this.lastIndex] = new BondFunctions.ArgumentRange();
                this.lastIndex++;
            }
        }

        /// <summary>
        /// The scratch node is reset and the stack and error cleared before the scratch node
        /// becomes the current range and begins calculating.
        /// </summary>
        private void FinishEvaluation()
        {
            this.ScratchNode.Reset();
            this.ResetStack();
            this.ClearError();
            this.AssignRange(this.ScratchNode);
            this.ScratchNode.BeginCalculate();
        }

        /// <summary>
        /// Unwinds the current range and then each saved anchor, newest first, until the scratch
        /// node is reached; the scratch node itself is unwound too. The scratch node must be on
        /// this stack, or the index runs below zero.
        /// </summary>
        private void RewindStack()
        {
            Calculation2.CellCalculation current = this.Range;
            int num = this.SavedCount;
            for (; ; )
            {
                current.Unwind();
                if (current.SameAs(ref this.ScratchNode))
                {
                    break;
                }
                current = this.SavedStates[num -= 1].Anchor();
            }
        }
    }

    internal enum PendingState
    {
        Less,
        Equal,
        Greater
    }

    internal struct ParkedEntry
    {
        internal CellChain Context;

        internal int Position;
    }
}
