/*
 * Extends the worksheet's per-cell value struct with two kinds of work. The first keeps a cell
 * tied to a node in the engine's cell-node array. Each node covers a row range from First to Last
 * and shares one expression across it. AssignFormula, FillRange, SetRunLength, PlaceAt, SplitAt
 * and SplitAfter move some of a node's rows into a newly allocated node and link that node into
 * the old node's chain beside it. The second kind reads the cell's stored result by its value kind
 * and passes it to the evaluator as a number, text, boolean or error, or compares it with another
 * value; most of these readers call EnsureCalculated first. Allocate can replace the node array,
 * so each method here re-reads GetCellBlocks after allocating.
 */
using System;

internal partial class Worksheet2 : WorksheetBase, SpreadsheetGear.IWorksheet, SpreadsheetGear.ISheet, SpreadsheetGear.IPrintable, SpreadsheetGear.Advanced.Cells.IValues, IWorksheetExtras, SpreadsheetGear.ITab, IEqualityKey<Worksheet2>
{
    internal partial struct ValueSink
    {
        /// <summary>
        /// Gives the cell at row its own expression. If the cell's node IsSingle, the expression is
        /// replaced in place and the node refreshed. Otherwise a one-row node is allocated with the
        /// old node's owner. The cell's reference mark is carried over and the cell is pointed at
        /// the new node. The row is then removed from the old node, and the new node is linked
        /// beside it in the chain. Prepare runs only on this split path.
        /// </summary>
        internal void AssignFormula(CalcEngine info, int row, BondFunctions.Expression expression)
        {
            int index = this.Index2();
            // This is a local copy of the array reference, so it goes stale once anything
            // allocates a node.
            Calculation2.CellNode[] stores = info.GetCellBlocks();
            if (stores[index].IsSingle())
            {
                // In-place path: only this node's expression changes, and no other cell is
                // repointed.
                stores[index].SetExpression(expression);
                stores[index].Refresh(index);
                return;
            }
            // The allocation can replace the node array, so the array is fetched again on the next
            // line before it is indexed.
            int newIndex = info.cellStore.Allocate();
            stores = info.GetCellBlocks();
            // The new node spans just row to row and takes the same owner as the node it is split
            // from.
            stores[newIndex].Initialize(stores[index].Owner, row, row, -1, expression);
            // The mark is taken from this cell rather than from the old node, which is where
            // SetRunLength takes it from.
            if (this.IsReference())
            {
                stores[newIndex].MarkReference();
            }
            // The cell is repointed before its row leaves the old node, so the old node no longer
            // has to hold it.
            this.blockIndex = newIndex;
            expression.Prepare();
            // RemoveRow shrinks the old node. The array is read again before UpdateNeighbors
            // indexes it.
            stores[index].RemoveRow(index, row);
            stores = info.GetCellBlocks();
            // UpdateNeighbors compares against the old node's First after the removal, which is
            // why this call comes last. Both notify flags are true here, while the pure splits
            // below pass false.
            this.UpdateNeighbors(stores, newIndex, index, true, true);
        }

        /// <summary>
        /// Assigns one expression to a run of count cells starting at row first. cells[offset]
        /// onward are the sinks of those rows. The method returns how many cells it actually
        /// covered. An exact match with the node's range replaces the expression in place and
        /// returns count unchanged. Otherwise count is clipped to the rows this node still holds
        /// from first downward, and only those rows move to a new node, so the return value tells
        /// the caller how far the run got.
        /// </summary>
        internal int FillRange(CalcEngine info, Worksheet2.ValueSink[] cells, int offset, int first, int count, BondFunctions.Expression expression)
        {
            int index = this.Index2();
            Calculation2.CellNode[] stores = info.GetCellBlocks();
            // Both the start row and the length must match for the in-place path; a node that
            // merely contains the run is split.
            if (stores[index].First == first && stores[index].Count() == count)
            {
                stores[index].SetExpression(expression);
                stores[index].Refresh(index);
            }
            else
            {
                // Rows left in this node from first through Last. Example: a node spanning 10 to
                // 19 with first 15 and count 8 gives available 5. The count is cut to 5, the new
                // node covers 15 to 19, and 5 is returned.
                int available = stores[index].Last - first + 1;
                if (count > available)
                {
                    count = available;
                }
                int newIndex = info.cellStore.Allocate();
                stores = info.GetCellBlocks();
                // The new node's range uses the clipped count, so it never extends past the old
                // node's Last.
                stores[newIndex].Initialize(stores[index].Owner, first, first + count - 1, -1, expression);
                expression.Prepare();
                // The moved rows are removed from the old node only after the new node exists. The
                // array is re-read after the removal.
                stores[index].RemoveRange(index, first, first + count - 1);
                stores = info.GetCellBlocks();
                // Each covered sink is pointed at the new node. If any of them is marked as a
                // reference, the new node is marked too, so one marked cell is enough to mark the
                // whole new node.
                for (int i = 0; i < count; i++)
                {
                    cells[offset + i].blockIndex = newIndex;
                    if (cells[offset + i].IsReference())
                    {
                        stores[newIndex].MarkReference();
                    }
                }
                // The new node is linked before or after the shrunken old node, depending on which
                // side of it the run lies.
                this.UpdateNeighbors(stores, newIndex, index, true, true);
            }
            return count;
        }

        /// <summary>
        /// Moves rows first through first+count-1 of this cell's node into a new node that carries
        /// expression, and returns count unchanged. Only this sink is repointed; the other cells in
        /// the range are not touched here. When the node already spans exactly that range, nothing
        /// is done at all, not even replacing the expression.
        /// </summary>
        internal int SetRunLength(CalcEngine info, int first, int count, BondFunctions.Expression expression)
        {
            int index = this.Index2();
            Calculation2.CellNode[] stores = info.GetCellBlocks();
            if (stores[index].First != first || stores[index].Count() != count)
            {
                // DetachRange runs on the old node before the allocation, and RemoveRange removes
                // the same rows afterwards. Keep this order when editing.
                stores[index].DetachRange(index, first, first + count - 1);
                int newIndex = info.cellStore.Allocate();
                stores = info.GetCellBlocks();
                stores[newIndex].Initialize(stores[index].Owner, first, first + count - 1, -1, expression);
                // The reference mark is copied from the old node here, not from the sink as in
                // AssignFormula.
                if (stores[index].IsReference())
                {
                    stores[newIndex].MarkReference();
                }
                this.blockIndex = newIndex;
                expression.Prepare();
                stores[index].RemoveRange(index, first, first + count - 1);
                stores = info.GetCellBlocks();
                // Linking happens after the removal because UpdateNeighbors reads the shrunken old
                // node's First.
                this.UpdateNeighbors(stores, newIndex, index, true, true);
            }
            return count;
        }

        /// <summary>
        /// Links newIndex into the chain of the node at index. The new node goes before it when it
        /// ends above the old node's first row, and after it otherwise. If the old node has no
        /// chain, nothing is linked. Example: the old node is now 20 to 29 and the new node is 10
        /// to 19; 19 &lt; 20, so LinkBefore is used. The notify flags are passed straight to the
        /// chain.
        /// </summary>
        private void UpdateNeighbors(Calculation2.CellNode[] stores, int newIndex, int index, bool notifyValues, bool notifyFormats)
        {
            CellChain sequence = stores[index].GetSequence();
            if (sequence != null)
            {
                // The test only looks at the new node's Last against the old node's First, so
                // callers must have shrunk the old node first.
                if (stores[newIndex].Last < stores[index].First)
                {
                    sequence.LinkBefore(newIndex, index, notifyValues, notifyFormats);
                    return;
                }
                sequence.LinkAfter(newIndex, index, notifyValues, notifyFormats);
            }
        }

        /// <summary>
        /// Classifies an expression for a boolean query. A volatile leaf yields Option2, with
        /// hasValue true when its memory area is not empty. Every other expression yields Option0
        /// with hasValue false.
        /// </summary>
        internal static ItemState GetBooleanResult(BondFunctions.Expression expression, out bool hasValue)
        {
            if (expression.IsVolatileLeaf())
            {
                // The cast relies on every volatile leaf being a MemAreaExpr.
                hasValue = !((BondFunctions.MemAreaExpr)(object)expression).IsEmpty();
                return ItemState.Option2;
            }
            hasValue = false;
            return ItemState.Option0;
        }

        /// <summary>
        /// Looks up the expression of this cell's node through the engine and applies the static
        /// rule above to it.
        /// </summary>
        internal ItemState GetBooleanResultOf(CalcEngine info, out bool hasValue)
        {
            return Worksheet2.ValueSink.GetBooleanResult(this.GetExpression(info), out hasValue);
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal Worksheet2.CalcResult ContentKind()
        {
            return this.ValueKind();
        }

        /// <summary>
        /// True only when the expression shared by the cell's node is a constant leaf. It checks
        /// the expression, not the stored result kind.
        /// </summary>
        internal bool HasValueAt(CalcEngine info)
        {
            return this.GetExpression(info).IsConstantLeaf();
        }

        /// <summary>
        /// Makes sure the cell's node begins exactly at row, and splits it when it does not. The
        /// node index that SplitAt returns is not used here, and SplitAt does not change
        /// blockIndex.
        /// </summary>
        internal void EnsureKind(CalcEngine info, int row)
        {
            if (!info.GetCellBlocks()[this.Index2()].StartsAt(row))
            {
                this.SplitAt(info, row);
            }
        }

        /// <summary>
        /// Isolates row into a one-row node whose settings, expression included, are copied from
        /// the old node through CopyFrom. The cell is repointed to the new node and the row is
        /// removed from the old one. Nothing new is assigned, and both notify flags are false when
        /// relinking. A node that is already single is left alone. In either case the cell's
        /// current node index is returned.
        /// </summary>
        internal int PlaceAt(CalcEngine info, int row)
        {
            int index = this.Index2();
            if (!info.GetCellBlocks()[index].IsSingle())
            {
                int newIndex = info.cellStore.Allocate();
                Calculation2.CellNode[] stores = info.GetCellBlocks();
                // The copy receives its own index and the row-to-row range, so only the range and
                // position differ from the old node.
                stores[newIndex].CopyFrom(ref stores[index], newIndex, row, row);
                this.blockIndex = newIndex;
                stores[index].RemoveRow(index, row);
                stores = info.GetCellBlocks();
                this.UpdateNeighbors(stores, newIndex, index, false, false);
            }
            return this.Index2();
        }

        /// <summary>
        /// Splits the cell's node so that some node starts at row, and returns that node's index.
        /// The copy goes to the shorter side. When row is nearer the end, the new node takes row to
        /// Last. Otherwise the new node takes First to row-1 and the old node keeps row onward.
        /// blockIndex is not updated here. When the node already starts at row, the current index
        /// is returned with no split.
        /// </summary>
        internal int SplitAt(CalcEngine info, int row)
        {
            int index = this.Index2();
            Calculation2.CellNode[] stores = info.GetCellBlocks();
            if (stores[index].First != row)
            {
                int newIndex = info.cellStore.Allocate();
                stores = info.GetCellBlocks();
                // Compares the rows above row with the distance to Last. Example: First 0, Last 9,
                // row 7 gives 7 >= 2, so a new node takes 7 to 9 and is returned. Row 2 gives 2 >=
                // 7 false, so a new node takes 0 to 1, the old node becomes 2 to 9, and index is
                // returned.
                if (row - stores[index].First >= stores[index].Last - row)
                {
                    stores[newIndex].CopyFrom(ref stores[index], newIndex, row, stores[index].Last);
                    // The old node keeps the head and is trimmed to end just above row.
                    stores[index].SetLast(row - 1);
                    if (stores[index].GetSequence() != null)
                    {
                        // When the node has no chain, the new node stays unlinked. Splits pass
                        // false for both notify flags.
                        stores[index].GetSequence().LinkAfter(newIndex, index, false, false);
                    }
                    return newIndex;
                }
                stores[newIndex].CopyFrom(ref stores[index], newIndex, stores[index].First, row - 1);
                // Here the old node keeps the tail, so its First moves to row and its index is the
                // one returned.
                stores[index].First = row;
                if (stores[index].GetSequence() != null)
                {
                    stores[index].GetSequence().LinkBefore(newIndex, index, false, false);
                }
                return index;
            }
            return this.Index2();
        }

        /// <summary>
        /// Splits the cell's node so that a node ends exactly at row, and returns the index of the
        /// node that now covers First through row. The same shorter-side choice applies: the newly
        /// allocated node takes whichever part is not larger. When the node already ends at row,
        /// the current index is returned with no split.
        /// </summary>
        internal int SplitAfter(CalcEngine info, int row)
        {
            int index = this.Index2();
            Calculation2.CellNode[] stores = info.GetCellBlocks();
            if (stores[index].Last != row)
            {
                // Example with First 0 and Last 9. For row 6, 7 >= 2, so a new node takes 7 to 9,
                // the old node is trimmed to 0 to 6, and the old index is returned. For row 2, 3
                // >= 6 is false, so a new head node takes 0 to 2, the old node becomes 3 to 9, and
                // the head is returned.
                if (row + 1 - stores[index].First >= stores[index].Last - (row + 1))
                {
                    int newIndex = info.cellStore.Allocate();
                    stores = info.GetCellBlocks();
                    stores[newIndex].CopyFrom(ref stores[index], newIndex, row + 1, stores[index].Last);
                    stores[index].SetLast(row);
                    if (stores[index].GetSequence() != null)
                    {
                        stores[index].GetSequence().LinkAfter(newIndex, index, false, false);
                    }
                    return index;
                }
                int headIndex = info.cellStore.Allocate();
                stores = info.GetCellBlocks();
                stores[headIndex].CopyFrom(ref stores[index], headIndex, stores[index].First, row);
                // The old node keeps the tail, and the copy, linked before it, becomes the head
                // that the caller gets back.
                stores[index].First = row + 1;
                if (stores[index].GetSequence() != null)
                {
                    stores[index].GetSequence().LinkBefore(headIndex, index, false, false);
                }
                return headIndex;
            }
            return this.Index2();
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal bool IsEmpty()
        {
            // Kind0 is the kind the readers below turn into zero, an empty result or the number 0.
            return this.ValueKind() == Worksheet2.CalcResult.Kind0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal bool IsNumber()
        {
            // Kind1 is the kind whose value the readers take from NumberValue.
            return this.ValueKind() == Worksheet2.CalcResult.Kind1;
        }

        internal bool IsMerged(CalcEngine info)
        {
            // Gives the IsSingle answer of the cell's node; no flag or value kind is checked.
            return info.GetCellBlocks()[this.Index2()].IsSingle();
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal bool IsLocked()
        {
            // Tests only the Locked bit of the cell flags.
            return (this.GetFlags() & Worksheet2.ValueSink.CellFlags.Locked) != 0;
        }

        /// <summary>
        /// True when the chain of the cell's node is volatile or has dependents, or when its
        /// expression is a function call. The cell's node must belong to a chain, because the
        /// result of GetRunHead is dereferenced directly.
        /// </summary>
        internal bool IsCalculated(CalcEngine info)
        {
            CellChain sequence = this.GetRunHead(info);
            return sequence.IsVolatile() || sequence.HasDependents() || this.GetExpression(info).IsFunctionCall();
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal bool IsTrue()
        {
            // Returns GetBoolean as stored; the kind is not checked, so callers test for Kind3
            // first, as IsBooleanTrue does.
            return this.GetBoolean();
        }

        /// <summary>
        /// Stores a boolean result: the kind is set to Kind3 first, then the boolean is written.
        /// ApplyUpdate uses this for results of operand kind Invalid.
        /// </summary>
        internal void SetDirtyFlag(CalcEngine info, bool value)
        {
            this.SetKind(info, Worksheet2.CalcResult.Kind3);
            this.SetBoolean(value);
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal int AsInt()
        {
            // The int cast truncates toward zero, so 2.9 gives 2 and -2.9 gives -2. GetSortKey
            // uses this for Kind3 values.
            return (int)this.NumberValue;
        }

        internal bool IsPartOf(CalcEngine info, int row)
        {
            // True when row lies in the range of the cell's node, as decided by the node's
            // Contains.
            return info.GetCellBlocks()[this.Index2()].Contains(row);
        }

        internal bool IsPartOfOrEmpty(CalcEngine info, int row)
        {
            // Also accepts a cell that IsEmptyCell reports, whatever its row.
            return this.IsPartOf(info, row) || this.IsEmptyCell();
        }

        /// <summary>
        /// Writes a computed result into the cell, but only if row still lies in the cell's node.
        /// In that case it then marks the node's chain as changed, even for operand kinds the
        /// switch does not handle. result.Release runs on every path, including when the row is
        /// outside the node, so the caller must not use result afterwards.
        /// </summary>
        internal void ApplyUpdate(CalcEngine info, BondFunctions.NumericResult result, int row)
        {
            if (this.IsPartOf(info, row))
            {
                switch (result.GetKind())
                {
                    case BondFunctions.OperandKind.Number2:
                        {
                            double number = result.Number;
                            // A zero result is stored like any other number.
                            {
                                // extraFlag is set to 1 next to the number; the other branches
                                // leave it as it was.
                                this.extraFlag = 1;
                                this.NumberValue = number;
                            }
                            break;
                        }
                    case BondFunctions.OperandKind.Invalid:
                        // A result of operand kind Invalid carries a boolean and is stored as kind
                        // Kind3.
                        this.SetDirtyFlag(info, result.GetBoolean());
                        break;
                    case BondFunctions.OperandKind.Text2:
                        // The text goes into the text store the engine gives for this cell, passed
                        // by reference from the result.
                        this.StoreText(this.GetTextStore(info), ref result.Text);
                        break;
                    case BondFunctions.OperandKind.Error2:
                        this.SetError(info, result.GetError());
                        break;
                }
                // The chain is dereferenced without a null check, so this path requires the node
                // to be in a chain. SetChanged is called only when the flag is still clear.
                CellChain sequence = this.GetRunHead(info);
                if (!sequence.IsChanged())
                {
                    sequence.SetChanged(true);
                }
            }
            result.Release();
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal double NumberValueGet()
        {
            // Reads the field without checking the kind, so under any other kind it returns
            // whatever number was last stored.
            return this.NumberValue;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal bool HasShared()
        {
            // Tests only the Shared bit of the cell flags.
            return (this.GetFlags() & Worksheet2.ValueSink.CellFlags.Shared) != 0;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void IsShared(bool value)
        {
            // Sets or clears only the Shared bit and keeps every other flag bit as it was.
            if (value)
            {
                this.SetFlags(this.GetFlags() | Worksheet2.ValueSink.CellFlags.Shared);
                return;
            }
            this.SetFlags(this.GetFlags() & ~Worksheet2.ValueSink.CellFlags.Shared);
        }

        internal CellChain GetRunHead(CalcEngine info)
        {
            // Indexes with blockIndex directly rather than Index2. The result can be null when the
            // node has no chain, as the split methods check.
            return info.GetCellBlocks()[this.blockIndex].GetSequence();
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal Worksheet2.CalcResult ContentKindAccessor()
        {
            // Returns ValueKind unchanged; IsBooleanTrue and GetNumber read the kind through this.
            return this.ValueKind();
        }

        /// <summary>
        /// Writes the cell's formula text into buffer, clearing it first: '=' followed by the
        /// engine's rendering of the expression for this cell's context and row in the given
        /// reference style. When asArray is requested and the expression is a volatile leaf, the
        /// whole text is wrapped in braces. Otherwise asArray is turned off, so no closing brace is
        /// added.
        /// </summary>
        internal void WriteReference(CalcEngine info, ref CalculationEngine.EvalState state, int row, ref CharBuffer buffer, SpreadsheetGear.ReferenceStyle style, bool asArray)
        {
            buffer.SetLength(0);
            if (asArray)
            {
                if (this.GetExpression(info).IsVolatileLeaf())
                {
                    // AssignChar on the emptied buffer makes the opening brace the first
                    // character, ahead of '='.
                    buffer.AssignChar('{');
                }
                else
                {
                    // Clearing the flag here is what stops the closing brace from being written
                    // for other expressions.
                    asArray = false;
                }
            }
            buffer.Append('=');
            // The calculation passed in pairs this cell's context with row, so the rendering is
            // relative to that cell position.
            info.calcEngine.FormatReference(ref state, new Calculation2.CellCalculation(this.GetContext(info), row), this.GetExpression(info), style, ref buffer);
            if (asArray)
            {
                buffer.Append('}');
            }
        }

        /// <summary>
        /// Gives an integer key for the cell's calculated value. Numbers, text, booleans and errors
        /// go through the matching Operand.KeyOf overload, and Kind0 and Kind5 give 0. An error
        /// also sets the evaluation error before its key is returned.
        /// </summary>
        internal int GetIntValue(ref CalculationEngine.EvalState state)
        {
            this.EnsureCalculated(ref state);
            switch (this.ValueKind())
            {
                case Worksheet2.CalcResult.Kind1:
                    return BondFunctions.Operand.KeyOf(ref this.NumberValue);
                case Worksheet2.CalcResult.Kind0:
                    return 0;
                case Worksheet2.CalcResult.Kind2:
                    // Text comes from the book's text table at this cell's slot.
                    return BondFunctions.Operand.KeyOf(ref this.GetTexts(state.Book)[this.TextSlot()]);
                case Worksheet2.CalcResult.Kind5:
                    return 0;
                case Worksheet2.CalcResult.Kind3:
                    return BondFunctions.Operand.KeyOf(this.IsTrue());
                case Worksheet2.CalcResult.Kind4:
                    state.SetError(this.ErrorCode());
                    return BondFunctions.Operand.KeyOf(this.ErrorCode());
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Gives a small rank for the calculated value: Kind0 and Kind1 give -2, Kind2 and Kind5
        /// give -1, and errors give 1 after setting the evaluation error. For Kind3 the rank is
        /// AsInt, minus 1 when descending. A stored 1.0 therefore gives 1 ascending and 0
        /// descending.
        /// </summary>
        internal int GetSortKey(ref CalculationEngine.EvalState state, bool descending)
        {
            this.EnsureCalculated(ref state);
            switch (this.ValueKind())
            {
                case Worksheet2.CalcResult.Kind0:
                case Worksheet2.CalcResult.Kind1:
                    return -2;
                case Worksheet2.CalcResult.Kind2:
                case Worksheet2.CalcResult.Kind5:
                    return -1;
                case Worksheet2.CalcResult.Kind3:
                    return this.AsInt() - (descending ? 1 : 0);
                case Worksheet2.CalcResult.Kind4:
                    state.SetError(this.ErrorCode());
                    return 1;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Compares the calculated value with number. Numbers use DoubleMath.Compare. An empty cell
        /// counts as 0, so number 5 gives -1, -5 gives 1 and 0 gives 0. Text and Kind5 return 1,
        /// booleans 2, and errors 3 after setting the evaluation error. Results beyond -1 to 1
        /// therefore stand for the value's type, not its size.
        /// </summary>
        internal int CompareToNumber(ref CalculationEngine.EvalState state, ref double number)
        {
            this.EnsureCalculated(ref state);
            switch (this.ValueKind())
            {
                case Worksheet2.CalcResult.Kind1:
                    return DoubleMath.Compare(ref this.NumberValue, ref number);
                case Worksheet2.CalcResult.Kind0:
                    if (0.0 < number)
                    {
                        return -1;
                    }
                    // A NaN number fails both tests, so an empty cell compared with NaN gives 0.
                    if (!(0.0 > number))
                    {
                        return 0;
                    }
                    return 1;
                case Worksheet2.CalcResult.Kind2:
                case Worksheet2.CalcResult.Kind5:
                    return 1;
                case Worksheet2.CalcResult.Kind3:
                    return 2;
                case Worksheet2.CalcResult.Kind4:
                    state.SetError(this.ErrorCode());
                    return 3;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Same ranking as CompareToNumber, but numbers use CompareTolerant, and the cell is not
        /// calculated first, so the caller must already have calculated it.
        /// </summary>
        internal int CompareToNumberCI(ref CalculationEngine.EvalState state, ref double number)
        {
            switch (this.ValueKind())
            {
                case Worksheet2.CalcResult.Kind1:
                    return DoubleMath.CompareTolerant(ref this.NumberValue, ref number);
                case Worksheet2.CalcResult.Kind0:
                    if (0.0 < number)
                    {
                        return -1;
                    }
                    if (!(0.0 > number))
                    {
                        return 0;
                    }
                    return 1;
                case Worksheet2.CalcResult.Kind2:
                case Worksheet2.CalcResult.Kind5:
                    return 1;
                case Worksheet2.CalcResult.Kind3:
                    return 2;
                case Worksheet2.CalcResult.Kind4:
                    state.SetError(this.ErrorCode());
                    return 3;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Compares the calculated value with text. Empty and numeric cells rank below text at -1,
        /// booleans above at 1, and errors at 2 after setting the evaluation error. Real text is
        /// compared by the book context's CompareText; Kind5 compares the empty text with text
        /// through CharBuffer.CompareTo.
        /// </summary>
        internal int CompareToText(ref CalculationEngine.EvalState state, ref CharBuffer text)
        {
            this.EnsureCalculated(ref state);
            switch (this.ValueKind())
            {
                case Worksheet2.CalcResult.Kind0:
                case Worksheet2.CalcResult.Kind1:
                    return -1;
                case Worksheet2.CalcResult.Kind2:
                    return state.GetBookContext().CompareText(ref this.GetTexts(state.Book)[this.TextSlot()], ref text);
                case Worksheet2.CalcResult.Kind5:
                    return CharBuffer.EmptyText.CompareTo(ref text);
                case Worksheet2.CalcResult.Kind3:
                    return 1;
                case Worksheet2.CalcResult.Kind4:
                    state.SetError(this.ErrorCode());
                    return 2;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Asks the expression to compare itself with this cell's calculated value, using the
        /// Evaluate method for each kind, and negates the answer. This turns expression against
        /// cell into cell against expression: if the expression reports 1, this returns -1.
        /// </summary>
        internal int CompareToSpan(ref CalculationEngine.EvalState state, BondFunctions.Expression expression)
        {
            this.EnsureCalculated(ref state);
            switch (this.ValueKind())
            {
                case Worksheet2.CalcResult.Kind1:
                    return -expression.EvaluateAsDouble(ref state, ref this.NumberValue);
                case Worksheet2.CalcResult.Kind0:
                    return -expression.EvaluateAsErrorCode(ref state);
                case Worksheet2.CalcResult.Kind2:
                    return -expression.EvaluateAsReference(ref state, ref this.GetTexts(state.Book)[this.TextSlot()]);
                case Worksheet2.CalcResult.Kind5:
                    return -expression.EvaluateAsValue(ref state, CharBuffer.EmptyText);
                case Worksheet2.CalcResult.Kind3:
                    return -expression.EvaluateAsBoolean(ref state, this.IsTrue());
                case Worksheet2.CalcResult.Kind4:
                    state.SetError(this.ErrorCode());
                    // Errors return -1 after setting the evaluation error, without consulting the
                    // expression.
                    return -1;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Same pattern against an operand: the operand compares itself with the value and the sign
        /// is flipped. Kind5 is passed as the empty text. Errors set the evaluation error and still
        /// go to CompareError with their code.
        /// </summary>
        internal int CompareToMatrix(ref CalculationEngine.EvalState state, BondFunctions.Operand operand)
        {
            this.EnsureCalculated(ref state);
            switch (this.ValueKind())
            {
                case Worksheet2.CalcResult.Kind1:
                    return -operand.CompareNumber(ref state, ref this.NumberValue);
                case Worksheet2.CalcResult.Kind0:
                    return -operand.CompareEmpty(ref state);
                case Worksheet2.CalcResult.Kind2:
                    return -operand.CompareText(ref state, ref this.GetTexts(state.Book)[this.TextSlot()]);
                case Worksheet2.CalcResult.Kind5:
                    return -operand.CompareText(ref state, CharBuffer.EmptyText);
                case Worksheet2.CalcResult.Kind3:
                    return -operand.CompareBoolean(ref state, this.IsTrue());
                case Worksheet2.CalcResult.Kind4:
                    state.SetError(this.ErrorCode());
                    return -operand.CompareError(ref state, this.ErrorCode());
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Differs from CompareToMatrix only in using CompareNumberAlt for numbers.
        /// </summary>
        internal int CompareToMatrixAlt(ref CalculationEngine.EvalState state, BondFunctions.Operand operand)
        {
            this.EnsureCalculated(ref state);
            switch (this.ValueKind())
            {
                case Worksheet2.CalcResult.Kind1:
                    return -operand.CompareNumberAlt(ref state, ref this.NumberValue);
                case Worksheet2.CalcResult.Kind0:
                    return -operand.CompareEmpty(ref state);
                case Worksheet2.CalcResult.Kind2:
                    return -operand.CompareText(ref state, ref this.GetTexts(state.Book)[this.TextSlot()]);
                case Worksheet2.CalcResult.Kind5:
                    return -operand.CompareText(ref state, CharBuffer.EmptyText);
                case Worksheet2.CalcResult.Kind3:
                    return -operand.CompareBoolean(ref state, this.IsTrue());
                case Worksheet2.CalcResult.Kind4:
                    state.SetError(this.ErrorCode());
                    return -operand.CompareError(ref state, this.ErrorCode());
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Same branches as CompareToMatrix, but with no EnsureCalculated call, so the stored value
        /// is used as it is.
        /// </summary>
        internal int CompareToLike(ref CalculationEngine.EvalState state, BondFunctions.Operand operand)
        {
            switch (this.ValueKind())
            {
                case Worksheet2.CalcResult.Kind1:
                    return -operand.CompareNumber(ref state, ref this.NumberValue);
                case Worksheet2.CalcResult.Kind0:
                    return -operand.CompareEmpty(ref state);
                case Worksheet2.CalcResult.Kind2:
                    return -operand.CompareText(ref state, ref this.GetTexts(state.Book)[this.TextSlot()]);
                case Worksheet2.CalcResult.Kind5:
                    return -operand.CompareText(ref state, CharBuffer.EmptyText);
                case Worksheet2.CalcResult.Kind3:
                    return -operand.CompareBoolean(ref state, this.IsTrue());
                case Worksheet2.CalcResult.Kind4:
                    state.SetError(this.ErrorCode());
                    return -operand.CompareError(ref state, this.ErrorCode());
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Same branches as CompareToMatrixAlt, but without calculating first.
        /// </summary>
        internal int CompareToPrefix(ref CalculationEngine.EvalState state, BondFunctions.Operand operand)
        {
            switch (this.ValueKind())
            {
                case Worksheet2.CalcResult.Kind1:
                    return -operand.CompareNumberAlt(ref state, ref this.NumberValue);
                case Worksheet2.CalcResult.Kind0:
                    return -operand.CompareEmpty(ref state);
                case Worksheet2.CalcResult.Kind2:
                    return -operand.CompareText(ref state, ref this.GetTexts(state.Book)[this.TextSlot()]);
                case Worksheet2.CalcResult.Kind5:
                    return -operand.CompareText(ref state, CharBuffer.EmptyText);
                case Worksheet2.CalcResult.Kind3:
                    return -operand.CompareBoolean(ref state, this.IsTrue());
                case Worksheet2.CalcResult.Kind4:
                    state.SetError(this.ErrorCode());
                    return -operand.CompareError(ref state, this.ErrorCode());
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Numbers give 1, 0 or -1 by sign; NaN and negative zero fail both tests and give 0. Other
        /// kinds rank as in CompareToNumber: empty 0, text and Kind5 1, booleans 2, errors 3 after
        /// setting the evaluation error.
        /// </summary>
        internal int SignOf(ref CalculationEngine.EvalState state)
        {
            this.EnsureCalculated(ref state);
            switch (this.ValueKind())
            {
                case Worksheet2.CalcResult.Kind1:
                    if (this.NumberValue > 0.0)
                    {
                        return 1;
                    }
                    if (!(this.NumberValue < 0.0))
                    {
                        return 0;
                    }
                    return -1;
                case Worksheet2.CalcResult.Kind0:
                    return 0;
                case Worksheet2.CalcResult.Kind2:
                case Worksheet2.CalcResult.Kind5:
                    return 1;
                case Worksheet2.CalcResult.Kind3:
                    return 2;
                case Worksheet2.CalcResult.Kind4:
                    state.SetError(this.ErrorCode());
                    return 3;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Returns 1 only when the calculated kind is Kind5, and 0 for every other kind, Kind4
        /// included.
        /// </summary>
        internal int IsErrorValue(ref CalculationEngine.EvalState state)
        {
            this.EnsureCalculated(ref state);
            if (this.ValueKind() == Worksheet2.CalcResult.Kind5)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Same test as IsErrorValue, without calculating first.
        /// </summary>
        internal int IsErrorKind()
        {
            if (this.ValueKind() == Worksheet2.CalcResult.Kind5)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Returns the calculated value as the formula's result. When the pending result takes
        /// numbers only, booleans become 1 or 0, and errors, text and Kind5 become 0. Otherwise
        /// booleans are returned as booleans, and text and Kind5 return without writing anything.
        /// Errors set the evaluation error first in both cases.
        /// </summary>
        internal void WriteTo(ref CalculationEngine.EvalState state)
        {
            this.EnsureCalculated(ref state);
            switch (this.ValueKind())
            {
                case Worksheet2.CalcResult.Kind1:
                    state.ReturnNumber(this.NumberValue);
                    return;
                case Worksheet2.CalcResult.Kind0:
                    state.ReturnZero();
                    return;
                case Worksheet2.CalcResult.Kind3:
                    if (state.FormulaResult.IsNumericOnly())
                    {
                        if (this.IsTrue())
                        {
                            state.ReturnNumber(1.0);
                            return;
                        }
                        state.ReturnZero();
                        return;
                    }
                    else
                    {
                        state.ReturnBoolean(this.IsTrue());
                        return;
                    }
                case Worksheet2.CalcResult.Kind4:
                    state.SetError(this.ErrorCode());
                    if (state.FormulaResult.IsNumericOnly())
                    {
                        state.ReturnZero();
                        return;
                    }
                    return;
                case Worksheet2.CalcResult.Kind2:
                case Worksheet2.CalcResult.Kind5:
                    if (state.FormulaResult.IsNumericOnly())
                    {
                        state.ReturnZero();
                        return;
                    }
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Pushes the value through the argument evaluator without calculating first. Numbers are
        /// pushed as is, empty cells as 0.0, booleans as booleans. Text and Kind5 are first written
        /// into operand by DispatchTo and then read back as a number by the evaluator, so their
        /// conversion follows the evaluator's rules.
        /// </summary>
        internal void WriteResult(ref CalculationEngine.EvalState state, BondFunctions.Operand operand, BondFunctions.ArgumentEvaluator evaluator)
        {
            switch (this.ValueKind())
            {
                case Worksheet2.CalcResult.Kind1:
                    evaluator.PushNumber(ref state, this.NumberValue);
                    return;
                case Worksheet2.CalcResult.Kind0:
                    evaluator.PushNumber(ref state, 0.0);
                    return;
                case Worksheet2.CalcResult.Kind2:
                case Worksheet2.CalcResult.Kind5:
                    this.DispatchTo(ref state, operand);
                    evaluator.PushNumber(ref state, evaluator.ReadNumberValue(ref state, operand));
                    return;
                case Worksheet2.CalcResult.Kind3:
                    evaluator.PushBoolean(ref state, this.IsTrue());
                    return;
                case Worksheet2.CalcResult.Kind4:
                    // Here the error code is taken from this cell.
                    state.SetError(this.ErrorCode());
                    if (state.FormulaResult.IsNumericOnly())
                    {
                        state.ReturnZero();
                        return;
                    }
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Same conversions as WriteTo, but without calculating first.
        /// </summary>
        internal void WriteToCopy(ref CalculationEngine.EvalState state)
        {
            switch (this.ValueKind())
            {
                case Worksheet2.CalcResult.Kind1:
                    state.ReturnNumber(this.NumberValue);
                    return;
                case Worksheet2.CalcResult.Kind0:
                    state.ReturnZero();
                    return;
                case Worksheet2.CalcResult.Kind3:
                    if (state.FormulaResult.IsNumericOnly())
                    {
                        if (this.IsTrue())
                        {
                            state.ReturnNumber(1.0);
                            return;
                        }
                        state.ReturnZero();
                        return;
                    }
                    else
                    {
                        state.ReturnBoolean(this.IsTrue());
                        return;
                    }
                case Worksheet2.CalcResult.Kind4:
                    state.SetError(this.ErrorCode());
                    if (state.FormulaResult.IsNumericOnly())
                    {
                        state.ReturnZero();
                        return;
                    }
                    return;
                case Worksheet2.CalcResult.Kind2:
                case Worksheet2.CalcResult.Kind5:
                    if (state.FormulaResult.IsNumericOnly())
                    {
                        state.ReturnZero();
                        return;
                    }
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Adds only numbers and empty cells to the formula result; all other kinds add nothing. No
        /// calculation is done first.
        /// </summary>
        internal void WriteToSink(ref CalculationEngine.EvalState state)
        {
            if (this.ValueKind() == Worksheet2.CalcResult.Kind1)
            {
                state.FormulaResult.AddNumber(this.NumberValue);
                return;
            }
            if (this.ValueKind() == Worksheet2.CalcResult.Kind0)
            {
                state.FormulaResult.AddEmpty();
            }
        }

        /// <summary>
        /// Returns None unless the kind is Kind4, in which case it returns the stored error code.
        /// </summary>
        internal SpreadsheetGear.ValueError GetError()
        {
            if (this.ValueKind() != Worksheet2.CalcResult.Kind4)
            {
                return SpreadsheetGear.ValueError.None;
            }
            return this.ErrorCode();
        }

        /// <summary>
        /// Builds the cell's formula text in the engine's reference buffer, using the engine's
        /// current evaluation state and reference style, and hands that buffer out as text.
        /// </summary>
        internal void ResolveValue(CalcEngine info, int row, bool asArray, out CharBuffer text)
        {
            info.refBuffer.SetLength(0);
            this.WriteReference(info, ref info.calcEngine.Context.State, row, ref info.refBuffer, info.GetReferenceStyle(), asArray);
            text = info.refBuffer;
        }

        /// <summary>
        /// Brings the cell current for row, then tests its value against an autofilter criterion in
        /// this cell's column. Empty cells are matched as the number 0 and Kind5 as the empty text;
        /// unknown kinds never match.
        /// </summary>
        internal bool Visit(CalcEngine info, int row, Worksheet2.AutoFilterState.FilterColumn.AutoFilterCriteria criteria)
        {
            this.EnsureCurrent(info, row);
            int column = this.GetColumn(info);
            switch (this.ValueKind())
            {
                case Worksheet2.CalcResult.Kind1:
                    return criteria.MatchesNumber(row, column, this.NumberValue);
                case Worksheet2.CalcResult.Kind0:
                    return criteria.MatchesNumber(row, column, 0.0);
                case Worksheet2.CalcResult.Kind2:
                    return criteria.MatchesCellValue(row, column, this.GetTexts(info)[this.TextSlot()]);
                case Worksheet2.CalcResult.Kind5:
                    return criteria.MatchesCellValue(row, column, CharBuffer.EmptyText);
                case Worksheet2.CalcResult.Kind3:
                    return criteria.MatchesBoolean(row, column, this.IsTrue());
                case Worksheet2.CalcResult.Kind4:
                    return criteria.MatchesError(row, column, this.ErrorCode());
                default:
                    return false;
            }
        }

        /// <summary>
        /// Reads the calculated value as a condition. Numbers are true when not equal to 0, so NaN
        /// counts as true. Text goes through the state's TextToBoolean. Kind5 sets a Value error
        /// and errors set their own code, and both return false.
        /// </summary>
        internal bool IsTruthy(ref CalculationEngine.EvalState state)
        {
            this.EnsureCalculated(ref state);
            switch (this.ValueKind())
            {
                case Worksheet2.CalcResult.Kind1:
                    return this.NumberValue != 0.0;
                case Worksheet2.CalcResult.Kind0:
                    return false;
                case Worksheet2.CalcResult.Kind2:
                    return state.TextToBoolean(ref this.GetTexts(state.Book)[this.TextSlot()]);
                case Worksheet2.CalcResult.Kind5:
                    state.SetError(SpreadsheetGear.ValueError.Value);
                    return false;
                case Worksheet2.CalcResult.Kind3:
                    return this.IsTrue();
                case Worksheet2.CalcResult.Kind4:
                    state.SetError(this.ErrorCode());
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Converts the calculated value to a double. Text goes through the state's TextToNumber,
        /// and booleans give 1.0 or 0.0. Kind5 sets a Value error and errors set their own code,
        /// and both give 0.0. Empty cells give 0.0 without an error.
        /// </summary>
        internal double ToDouble(ref CalculationEngine.EvalState state)
        {
            this.EnsureCalculated(ref state);
            switch (this.ValueKind())
            {
                case Worksheet2.CalcResult.Kind1:
                    return this.NumberValue;
                case Worksheet2.CalcResult.Kind0:
                    return 0.0;
                case Worksheet2.CalcResult.Kind2:
                    return state.TextToNumber(ref this.GetTexts(state.Book)[this.TextSlot()]);
                case Worksheet2.CalcResult.Kind5:
                    state.SetError(SpreadsheetGear.ValueError.Value);
                    return 0.0;
                case Worksheet2.CalcResult.Kind3:
                    if (!this.IsTrue())
                    {
                        return 0.0;
                    }
                    return 1.0;
                case Worksheet2.CalcResult.Kind4:
                    state.SetError(this.ErrorCode());
                    return 0.0;
                default:
                    return 0.0;
            }
        }

        /// <summary>
        /// Writes the calculated value as text. Numbers are appended through AppendNumber with the
        /// book context, empty cells become "0", and booleans use the book context's BooleanText.
        /// Kind5 and errors clear the text, and errors also set the evaluation error.
        /// </summary>
        internal void FormatText(ref CalculationEngine.EvalState state, ref CharBuffer text)
        {
            this.EnsureCalculated(ref state);
            switch (this.ValueKind())
            {
                case Worksheet2.CalcResult.Kind1:
                    text.SetLength(0);
                    text.AppendNumber(this.NumberValue, 15, state.GetBookContext());
                    return;
                case Worksheet2.CalcResult.Kind0:
                    text.AssignChar('0');
                    return;
                case Worksheet2.CalcResult.Kind3:
                    text.Assign(state.GetBookContext().BooleanText(this.IsTrue()));
                    return;
                case Worksheet2.CalcResult.Kind2:
                    text.Assign(ref this.GetTexts(state.Book)[this.TextSlot()]);
                    return;
                case Worksheet2.CalcResult.Kind5:
                    text.SetLength(0);
                    return;
                case Worksheet2.CalcResult.Kind4:
                    text.SetLength(0);
                    state.SetError(this.ErrorCode());
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Copies the calculated value into result by kind. An empty cell and Kind5 stay distinct
        /// here: SetEmpty for the first and SetEmptyText for the second.
        /// </summary>
        internal void Dispatch(ref CalculationEngine.EvalState state, BondFunctions.NumericResult result)
        {
            this.EnsureCalculated(ref state);
            switch (this.ValueKind())
            {
                case Worksheet2.CalcResult.Kind1:
                    result.SetNumber(this.NumberValue);
                    return;
                case Worksheet2.CalcResult.Kind0:
                    result.SetEmpty();
                    return;
                case Worksheet2.CalcResult.Kind2:
                    result.SetText(ref this.GetTexts(state.Book)[this.TextSlot()]);
                    return;
                case Worksheet2.CalcResult.Kind5:
                    result.SetEmptyText();
                    return;
                case Worksheet2.CalcResult.Kind3:
                    result.SetBoolean(this.IsTrue());
                    return;
                case Worksheet2.CalcResult.Kind4:
                    result.SetError(ref state, this.ErrorCode());
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Same kind-to-result mapping as Dispatch and DispatchTo, but without calculating first.
        /// </summary>
        internal void DispatchAlt(ref CalculationEngine.EvalState state, BondFunctions.NumericResult result)
        {
            switch (this.ValueKind())
            {
                case Worksheet2.CalcResult.Kind1:
                    result.SetNumber(this.NumberValue);
                    return;
                case Worksheet2.CalcResult.Kind0:
                    result.SetEmpty();
                    return;
                case Worksheet2.CalcResult.Kind2:
                    result.SetText(ref this.GetTexts(state.Book)[this.TextSlot()]);
                    return;
                case Worksheet2.CalcResult.Kind5:
                    result.SetEmptyText();
                    return;
                case Worksheet2.CalcResult.Kind3:
                    result.SetBoolean(this.IsTrue());
                    return;
                case Worksheet2.CalcResult.Kind4:
                    result.SetError(ref state, this.ErrorCode());
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Same mapping as DispatchAlt; WriteResult uses it to stage text before reading it back as
        /// a number.
        /// </summary>
        internal void DispatchTo(ref CalculationEngine.EvalState state, BondFunctions.NumericResult result)
        {
            switch (this.ValueKind())
            {
                case Worksheet2.CalcResult.Kind1:
                    result.SetNumber(this.NumberValue);
                    return;
                case Worksheet2.CalcResult.Kind0:
                    result.SetEmpty();
                    return;
                case Worksheet2.CalcResult.Kind2:
                    result.SetText(ref this.GetTexts(state.Book)[this.TextSlot()]);
                    return;
                case Worksheet2.CalcResult.Kind5:
                    result.SetEmptyText();
                    return;
                case Worksheet2.CalcResult.Kind3:
                    result.SetBoolean(this.IsTrue());
                    return;
                case Worksheet2.CalcResult.Kind4:
                    result.SetError(ref state, this.ErrorCode());
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Calculates the cell if needed and checks whether that calculation left more operands on
        /// the evaluation state. If the count grew, for example from 3 to 4, it returns false
        /// without touching result. Otherwise it copies the value as Dispatch does and returns
        /// true.
        /// </summary>
        internal bool TryDispatch(ref CalculationEngine.EvalState state, BondFunctions.NumericResult result)
        {
            if (this.NeedsCalculation(ref state))
            {
                int count = state.GetOperandCount();
                this.Calculate(ref state);
                if (count < state.GetOperandCount())
                {
                    return false;
                }
            }
            switch (this.ValueKind())
            {
                case Worksheet2.CalcResult.Kind1:
                    result.SetNumber(this.NumberValue);
                    break;
                case Worksheet2.CalcResult.Kind0:
                    result.SetEmpty();
                    break;
                case Worksheet2.CalcResult.Kind2:
                    result.SetText(ref this.GetTexts(state.Book)[this.TextSlot()]);
                    break;
                case Worksheet2.CalcResult.Kind5:
                    result.SetEmptyText();
                    break;
                case Worksheet2.CalcResult.Kind3:
                    result.SetBoolean(this.IsTrue());
                    break;
                case Worksheet2.CalcResult.Kind4:
                    result.SetError(ref state, this.ErrorCode());
                    break;
            }
            return true;
        }

        /// <summary>
        /// Reports the operand kind of the calculated value: empty and numbers give Number2, text
        /// and Kind5 give Text2, booleans give Invalid, and errors and any unknown kind give
        /// Error2.
        /// </summary>
        internal BondFunctions.OperandKind GetValueType(ref CalculationEngine.EvalState state)
        {
            this.EnsureCalculated(ref state);
            switch (this.ValueKind())
            {
                case Worksheet2.CalcResult.Kind0:
                case Worksheet2.CalcResult.Kind1:
                    return BondFunctions.OperandKind.Number2;
                case Worksheet2.CalcResult.Kind2:
                case Worksheet2.CalcResult.Kind5:
                    return BondFunctions.OperandKind.Text2;
                case Worksheet2.CalcResult.Kind3:
                    return BondFunctions.OperandKind.Invalid;
                case Worksheet2.CalcResult.Kind4:
                    return BondFunctions.OperandKind.Error2;
                default:
                    return BondFunctions.OperandKind.Error2;
            }
        }

        /// <summary>
        /// Converts the calculated value to a number, with no text parsing. Text, booleans and
        /// Kind5 give 0.0 and set a Value error only when state.IsCancelled is true. Errors set
        /// their own code and give 0.0.
        /// </summary>
        internal double ToNumber(ref CalculationEngine.EvalState state)
        {
            this.EnsureCalculated(ref state);
            switch (this.ValueKind())
            {
                case Worksheet2.CalcResult.Kind1:
                    return this.NumberValueGet();
                case Worksheet2.CalcResult.Kind0:
                    return 0.0;
                case Worksheet2.CalcResult.Kind2:
                case Worksheet2.CalcResult.Kind3:
                case Worksheet2.CalcResult.Kind5:
                    if (state.IsCancelled)
                    {
                        state.SetError(SpreadsheetGear.ValueError.Value);
                    }
                    return 0.0;
                case Worksheet2.CalcResult.Kind4:
                    state.SetError(this.ErrorCode());
                    return 0.0;
                default:
                    return 0.0;
            }
        }

        /// <summary>
        /// Copies the NumberValue of count sinks from cells[offset] into target[targetOffset]
        /// without checking kinds, so non-numeric cells contribute whatever their number field
        /// holds.
        /// </summary>
        internal static void CopyNumbers(Worksheet2.ValueSink[] cells, int offset, double[] target, int targetOffset, int count)
        {
            for (int i = 0; i < count; i++)
            {
                target[targetOffset + i] = cells[offset + i].NumberValueGet();
            }
        }

        /// <summary>
        /// Same mapping as ToNumber, but without calculating first.
        /// </summary>
        internal double ToNumberStrict(ref CalculationEngine.EvalState state)
        {
            switch (this.ValueKind())
            {
                case Worksheet2.CalcResult.Kind1:
                    return this.NumberValueGet();
                case Worksheet2.CalcResult.Kind0:
                    return 0.0;
                case Worksheet2.CalcResult.Kind2:
                case Worksheet2.CalcResult.Kind3:
                case Worksheet2.CalcResult.Kind5:
                    if (state.IsCancelled)
                    {
                        state.SetError(SpreadsheetGear.ValueError.Value);
                    }
                    return 0.0;
                case Worksheet2.CalcResult.Kind4:
                    state.SetError(this.ErrorCode());
                    return 0.0;
                default:
                    return 0.0;
            }
        }

        internal bool IsBooleanTrue()
        {
            // True only for a Kind3 cell whose stored boolean is true.
            return this.ContentKindAccessor() == Worksheet2.CalcResult.Kind3 && this.IsTrue();
        }

        internal double GetNumber()
        {
            // Any kind other than Kind1 reads as 0.0, empty cells included.
            if (this.ContentKindAccessor() != Worksheet2.CalcResult.Kind1)
            {
                return 0.0;
            }
            return this.NumberValue;
        }

        internal bool EvaluateWith(ref CalculationEngine.EvalState state, ref CharBuffer text, CodeMap.EvalOptions options)
        {
            // True when the cell holds text that the book context's MatchText accepts against text
            // under options, or is Kind5 and the empty text matches. Every other kind gives false,
            // and nothing is calculated first.
            return this.ValueKind() == Worksheet2.CalcResult.Kind2 && state.GetBookContext().MatchText(ref text, ref this.GetTexts(state.Book)[this.TextSlot()], options) || (this.ValueKind() == Worksheet2.CalcResult.Kind5 && state.GetBookContext().MatchText(ref text, ref CharBuffer.EmptyText, options));
        }

        /// <summary>
        /// Returns the slot text only for Kind2; every other kind, Kind5 included, gives the empty
        /// text.
        /// </summary>
        internal CharBuffer GetTextValue(CalcEngine info)
        {
            if (this.ValueKind() == Worksheet2.CalcResult.Kind2)
            {
                return this.GetTexts(info)[this.TextSlot()];
            }
            return CharBuffer.EmptyText;
        }

        internal void GetTextOut(CalcEngine info, out CharBuffer text)
        {
            // Reads the text slot without checking the kind, so the caller must already know the
            // cell is Kind2.
            text = this.GetTexts(info)[this.TextSlot()];
        }

        /// <summary>
        /// Moves the cell's node by offset rows and gives it to context as its new owner. Both ends
        /// move, so the length is kept: rows 10 to 14 with offset 3 become 13 to 17. The cell is
        /// then invalidated through the engine.
        /// </summary>
        internal void Shift(Calculation2 context, int offset)
        {
            CalcEngine info = context.GetBuildInfo();
            Calculation2.CellNode[] stores = info.GetCellBlocks();
            stores[this.Index2()].First += offset;
            stores[this.Index2()].Last += offset;
            stores[this.Index2()].Owner = context;
            this.Invalidate(info);
        }

        internal void Resize(Calculation2 context, int size)
        {
            // Resizing is left to the node, reached through the build info of the context passed
            // in rather than through the node's current owner.
            context.GetBuildInfo().GetCellBlocks()[this.Index2()].Resize(size);
        }
    }
}
