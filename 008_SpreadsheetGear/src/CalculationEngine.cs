/*
 * Runs formula calculation for a book and builds the expression nodes that calculation uses. Most
 * public entry points first check Book.NeverRecalc: if it is set they only call Refresh; otherwise
 * they call PrepareForCalculation, which merges the queues, applies pending work and clears the
 * dirty flags, and then they may run a calculation pass and report its end through
 * Book.NotifyEndCalculate. Single formulas are evaluated through the one shared EvaluationContext,
 * set up between Suspend and Resume and cleared afterwards. Parsing and reading code uses the
 * shared OperandStack, the cached constant nodes, the custom-function registry and the row and
 * column decoders.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.CustomFunctions;

internal sealed partial class CalculationEngine : CalcBase
{
    internal readonly CalcEngine Book;
    internal readonly CellRefContext.OperatorInfo RefResolver;
    internal readonly BondFunctions.ArrayFormula NodeFactoryInstance = new BondFunctions.ArrayFormula.NodeFactoryImpl();
    /// <summary>
    /// GetErrorNode indexes this array with the enum value minus one, so this order has to match
    /// the ValueError order, with Null at value 1.
    /// </summary>
    internal readonly BondFunctions.ErrorToken[] ErrorValues = new BondFunctions.ErrorToken[]
    {
        new BondFunctions.ErrorToken(ValueError.Null),
        new BondFunctions.ErrorToken(ValueError.Div0),
        new BondFunctions.ErrorToken(ValueError.Value),
        new BondFunctions.ErrorToken(ValueError.Ref),
        new BondFunctions.ErrorToken(ValueError.Name),
        new BondFunctions.ErrorToken(ValueError.Num),
        new BondFunctions.ErrorToken(ValueError.NA)
    };
    /// <summary>
    /// True and false are shared single instances handed out by GetBoolNode, so no new node is made
    /// for each boolean.
    /// </summary>
    internal readonly BondFunctions.BoolNode FalseNode = new BondFunctions.BoolNode(false);
    internal readonly BondFunctions.BoolNode TrueNode = new BondFunctions.BoolNode(true);
    /// <summary>
    /// GetIntNode returns this one instance for zero. Every other integer gets a new node.
    /// </summary>
    internal readonly BondFunctions.IntNode ZeroNodeInstance = new BondFunctions.IntNode.ZeroNode();
    internal readonly BondFunctions.ArrayNodeCache MissingArgument = new BondFunctions.ArrayNodeCache();
    internal CellChain mainQueue;
    internal CellChain deferredQueue;
    internal static BondFunctions.FunctionEntry[] Functions;
    internal static BondFunctions.FunctionEntry.FunctionEntryTable DefaultOperator;
    internal static BondFunctions.ExtendedFunction.ArgumentRegistry Dispatcher;
    internal CalcSlot Session;
    internal CellRefContext ReferenceContext;
    internal EvaluationContext Context;
    internal static readonly ChannelIndex[] FunctionDefs;
    private const bool EnableFastPath = true;
    /// <summary>
    /// Static, so it is shared by every engine. When it is set, NormalizeOperands leaves the
    /// operands as they are and PrepareComparison returns false at once.
    /// </summary>
    internal static bool suspended;
    /// <summary>
    /// Working slots for parsed operands. NormalizeOperands and PrepareComparison replace entries
    /// in place with folded or wrapped nodes, so callers must read the slot again after those
    /// calls.
    /// </summary>
    internal readonly BondFunctions.Expression[] OperandStack;
    internal bool Recalculating;
    private System.WeakReference contextRef;
    private EvaluationContext pendingEval;
    private System.Func<int, ParallelLoopState, EvaluationContext, EvaluationContext> firstPass;
    private System.Func<int, ParallelLoopState, EvaluationContext, EvaluationContext> parallelRangeCheck;
    private static readonly CalcMode[] Modes;
    internal int Iterations;
    private int cellCount;
    private int lastStamp;
    private bool isCalculated;
    private bool isCalculating;
    private bool IsInterningDisabled;
    private double timeStamp;
    private int cachedIndex;
    private bool initialized;
    private bool paused;
    private bool hasPendingRefresh;
    /// <summary>
    /// Keyed by the function name exactly as it was added. Dictionary.Add throws on a duplicate
    /// name.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, SpreadsheetGear.CustomFunctions.Function> customFunctions;
    /// <summary>
    /// Set by a function registered under the name "*". FindCustomFunction returns it when no exact
    /// name matches, and it stays null until such a function is added.
    /// </summary>
    private SpreadsheetGear.CustomFunctions.Function pendingFunction;
    /// <summary>
    /// Each cell appears here at most once: AddChange removes an entry before it appends it again
    /// at the tail.
    /// </summary>
    private LinkedList<Calculation2.CellCalculation> changeList;
    private double nowTicks;
    private int lastCount;
    private bool isGenerationMarked;
    private bool isInvalidated;
    private bool isSuspended;
    private IndexedBase<BondFunctions.Expression>.IndexedCollection cellSubscribers;
    private IndexedBase<BondFunctions.RefCountedReference>.IndexedCollection rangeSubscribers;
    private ArrayCache calcPhase;
    internal BondFunctions.Area3DToken.RangeCursor ExternalResolver, LocalResolver;
    private CellChain[] chainPool = new CellChain[1];
    private DirtyRange[] dirtyRanges = new DirtyRange[1];

    internal CalculationEngine(CalcEngine book) : base(book, null, CalcMode.ᜈ)
    {
        this.Book = book;
        this.RefResolver = new CellRefContext.OperatorInfo(book.GetLocale().ᜌ(), CellRefContext.OperatorInfo.OperatorKind.Binary, BondFunctions.Criteria.CriteriaOperator.ᜐ);
        this.customFunctions = new Dictionary<string, Function>();
        this.Context = new EvaluationContext(this);
        this.lastCount = 1;
        this.isGenerationMarked = true;
        // Fixed at 320 slots. Operand indexes passed to NormalizeOperands and PrepareComparison
        // must stay below this size.
        this.OperandStack = new BondFunctions.Expression[320];
        this.cellSubscribers = new IndexedBase<BondFunctions.Expression>.IndexedCollection(7);
        this.rangeSubscribers = new IndexedBase<BondFunctions.RefCountedReference>.IndexedCollection(7);
        // The main and deferred queues are built with identical arguments. PrepareForCalculation
        // merges them and then calls ᜬ on the deferred one.
        this.mainQueue = new CellChain(book, this, CalcMode.ᜀ, Kind.Main, 0);
        this.deferredQueue = new CellChain(book, this, CalcMode.ᜀ, Kind.Main, 0);
        this.Session = default(CalcSlot);
        this.ReferenceContext = default(CellRefContext);
        this.changeList = new LinkedList<Calculation2.CellCalculation>();
        this.CreateParallelDelegates();
    }

    internal bool IsCalculating()
    {
        return isCalculating;
    }

    /// <summary>
    /// Does nothing and returns false when the book never recalculates. Otherwise it prepares
    /// first, so the ddg result reflects merged queues and cleared flags.
    /// </summary>
    internal bool EnsureCalculated()
    {
        if (!Book.NeverRecalc)
        {
            PrepareForCalculation();
            return ddg();
        }
        else
            return false;
    }

    /// <summary>
    /// A function named "*" is not stored by name. It becomes the fallback for every lookup that
    /// fails. When CalculationState() is nonzero, existing formulas are brought up to date by
    /// CalculatePending, MarkInvalidated and ddn, so the new function is taken into account.
    /// </summary>
    internal void AddCustomFunction(Function function)
    {
        if (!function.Name.Equals("*"))
            this.customFunctions.Add(function.Name, function);
        else
            this.pendingFunction = function;

        if (this.Book.CalculationState() != 0)
        {
            this.CalculatePending();
            this.MarkInvalidated();
            ddn();
        }
    }

    internal void MarkQueued(int index)
    {
        mainQueue.ᜀ(index, true);
    }

    internal void AddCellSubscriber(BondFunctions.Expression expression)
    {
        this.cellSubscribers.Add(expression);
    }

    internal object GetChangeList()
    {
        return changeList;
    }

    /// <summary>
    /// When ᜫ() reports that the cell is already listed, it is unlinked first, so a repeated change
    /// moves the cell to the end instead of adding a second entry. ᜬ then marks it as listed.
    /// </summary>
    internal void AddChange(Calculation2.CellCalculation cell)
    {
        if (cell.ᜫ())
            RemoveChange(cell);
        this.changeList.AddLast(cell);
        cell.ᜬ();
    }

    /// <summary>
    /// LinkedList.Remove does nothing if the cell is absent, but ᜭ is still called on the cell.
    /// </summary>
    internal void RemoveChange(Calculation2.CellCalculation cell)
    {
        this.changeList.Remove(cell);
        cell.ᜭ();
    }

    internal void AddRangeSubscriber(BondFunctions.RefCountedReference reference)
    {
        this.rangeSubscribers.Add(reference);
    }

    /// <summary>
    /// Differs from RecalculateAll only in calling ᝠ instead of ddn before the pass. With skipPass
    /// set, it marks the work but runs no pass and sends no end notification.
    /// </summary>
    internal void Recalculate(bool skipPass, bool flag)
    {
        if (!Book.NeverRecalc)
        {
            this.ᝠ();
            if (skipPass == false)
            {
                this.RunCalculationPass(flag);
                this.Book.NotifyEndCalculate(StateKind.State4);
            }
        }
        else
            this.Refresh();
    }

    internal void RecalculateAll(bool skipPass, bool flag)
    {
        if (!this.Book.NeverRecalc)
        {
            ddn();
            if (skipPass == false)
            {
                this.RunCalculationPass(flag);
                this.Book.NotifyEndCalculate(StateKind.State4);
            }
        }
        else
            this.Refresh();
    }

    internal void CalculateRequired()
    {
        if (!Book.NeverRecalc)
            FinishCalculation();
        else
            Refresh();
    }

    /// <summary>
    /// Pass prepared = true when the caller has already called PrepareForCalculation. The same flag
    /// is passed on to RunCalculationPass. The end notification is sent only when ddg reports work
    /// and the pass returns false.
    /// </summary>
    internal void CalculateIfRequired(bool prepared)
    {
        if (!this.Book.NeverRecalc)
        {
            if (prepared == false)
                this.PrepareForCalculation();

            if (this.ddg() && this.RunCalculationPass(prepared) == false)
                this.Book.NotifyEndCalculate(StateKind.State4);
        }
        else
            this.Refresh();
    }

    /// <summary>
    /// A nested call skips preparation and Suspend and leaves both to the outer call. The finally
    /// block resumes only what this call suspended, so Suspend and Resume stay paired even when
    /// calculation throws.
    /// </summary>
    internal void CalculateCell(Calculation2.CellCalculation cell, bool nested)
    {
        if (!this.Book.NeverRecalc)
        {
            if (nested == false)
            {
                this.PrepareForCalculation();
                this.Suspend();
            }
            try
            {
                this.Context.Context.CalculateCell(cell);
                if (false == this.EnsureCalculated())
                    this.Book.NotifyEndCalculate(StateKind.State4);
            }
            finally
            {
                if (nested == false)
                    this.Resume();
            }
        }
        else
            this.Refresh();
    }

    /// <summary>
    /// isCalculating is true only while this runs and is reset in finally, so IsCalculating reports
    /// it even when an exception occurs. The formula is evaluated with finish = true and then
    /// passed through esq. The result is null whenever the context holds an error afterwards.
    /// </summary>
    internal string EvaluateToText(Worksheet2 sheet, BondFunctions.Expression expression, int baseIndex, int row)
    {
        this.isCalculating = true;

        try
        {
            BondFunctions.Operand i_Formula = this.EvaluateFormula(sheet, expression, baseIndex, row, true);

            i_Formula.esq(ref this.Context.Context);

            if (this.Context.Context.HasNoError())
                return i_Formula.elt.ToString();
            else
                return null;
        }
        finally
        {
            this.isCalculating = false;
        }
    }

    /// <summary>
    /// Both branches reach PrepareForCalculation, because Refresh only calls it. The base and first
    /// index both take baseIndex, and the current row and last index both take row. Sheet and node
    /// are set back to null before frn, so the shared context keeps no reference to this
    /// evaluation.
    /// </summary>
    internal BondFunctions.Operand EvaluateFormula(Worksheet2 sheet, BondFunctions.Expression expression, int baseIndex, int row, bool finish = false)
    {
        if (!this.Book.NeverRecalc)
            this.PrepareForCalculation();
        else
            this.Refresh();

        this.Suspend();

        try
        {
            this.Context.Context.fri();
            this.Context.Context.SetSheet(sheet);
            this.Context.Context.SetCurrentNode(this.ddd);

            this.Context.Context.SetBaseIndex(baseIndex);
            this.Context.Context.SetFirstIndex(baseIndex);
            this.Context.Context.SetCurrentRow(row);
            this.Context.Context.SetLastIndex(row);
            this.Context.Context.ᝀ();

            BondFunctions.Operand i_Formula = this.Context.Context.GetCurrentFrame();

            this.Context.Context.ᜯ();
            expression.PushOperand(ref this.Context.Context, i_Formula);

            // An error raised while pushing operands is copied into the result operand, so callers
            // can read it from the result alone.
            if (this.Context.Context.HasError())
                i_Formula.ᜃ(this.Context.Context.GetError());

            if (finish)
                i_Formula.ᜐ(ref this.Context.Context);

            this.Context.Context.SetSheet(null);
            this.Context.Context.SetCurrentNode(null);
            this.Context.Context.frn();
            return i_Formula;
        }
        finally
        {
            this.Resume();
        }
    }

    /// <summary>
    /// Same setup as EvaluateFormula, but with the Upper node and all positions set to zero. The
    /// result operand is not returned. It is visited in place through ᜀ with the given flags and
    /// level.
    /// </summary>
    internal void EvaluateAndVisit(Worksheet2 sheet, BondFunctions.Expression expression, CellVisitor.CalcFlags flags, bool flag, int level)
    {
        if (!this.Book.NeverRecalc)
            this.PrepareForCalculation();
        else
            this.Refresh();


        this.Suspend();

        try
        {
            this.Context.Context.fri();
            this.Context.Context.SetSheet(sheet);
            this.Context.Context.SetCurrentNode(Upper);
            this.Context.Context.SetCurrentRow(0);
            this.Context.Context.SetLastIndex(0);
            this.Context.Context.SetBaseIndex(0);
            this.Context.Context.SetFirstIndex(0);
            this.Context.Context.ᝀ();

            BondFunctions.Operand i_Formula = this.Context.Context.GetCurrentFrame();

            this.Context.Context.ᜯ();
            expression.PushOperand(ref this.Context.Context, i_Formula);

            if (this.Context.Context.HasError())
                i_Formula.ᜃ(this.Context.Context.GetError());

            i_Formula.ᜀ(ref this.Context.Context, flags, flag, level);

            this.Context.Context.SetSheet(null);
            this.Context.Context.SetCurrentNode(null);
            this.Context.Context.frn();
        }
        finally
        {
            this.Resume();
        }
    }


    /// <summary>An array constant below the operand (-{1,2,3}): its value is no single number to fold.</summary>
    private static bool HoldsArrayConstant(BondFunctions.Expression operand)
    {
        if (operand is BondFunctions.ArrayConstantNode)
            return true;
        for (int i = 0; i < operand.ChildCount(); i++)
        {
            if (operand.GetChild(i) != null && HoldsArrayConstant(operand.GetChild(i)))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Works on OperandStack[start] to OperandStack[start + count - 1]. i0 counts operands without
    /// base flags, i1 counts strict operands and i2 counts operands with lower flags. Rewriting
    /// happens when there is a strict operand and not every operand lacks base flags, or when there
    /// is a lower-flag operand and the range holds one operand or not all of them have lower flags.
    /// For example, with count = 3, i1 = 1 and i0 = 1, the rewrite runs because 1 &lt; 3.
    /// </summary>
    internal void NormalizeOperands(int start, int count)
    {
        if (!suspended)
        {
            int i0 = 0;
            int i1 = 0;
            int i2 = 0;

            for (int i = start; i < start + count; i++)
            {
                // The flags take in the arguments' first, so MAX(E1:E4) is not folded as a constant.
                this.OperandStack[i].Attach(this);
                BondFunctions.FunctionFlags i_Flags = this.OperandStack[i].ᜎ();

                if (BondFunctions.HasNoBaseFlags(i_Flags))
                    ++i0;
                if (BondFunctions.IsStrictFlag(i_Flags))
                    ++i1;
                if (BondFunctions.HasLowerFlags(i_Flags))
                    ++i2;
            }

            if (i1 > 0 && i0 < count || i2 > 0 && (count == 1 || i2 < count))
            {
                for (int i = start; i < start + count; i++)
                {
                    BondFunctions.Expression i_Element = this.OperandStack[i];

                    // Only operands with the ᜈ flag that are strict and hold no array constant are
                    // evaluated for folding.
                    if ((i_Element.ᜎ() & BondFunctions.FunctionFlags.ᜈ) != 0 && BondFunctions.IsStrictFlag(i_Element.ᜎ()) && !HoldsArrayConstant(i_Element))
                    {
                        this.Context.Context.ᜯ();
                        double i_Value = i_Element.EvaluateAsDoubleValue(ref this.Context.Context);
                        if (this.Context.Context.HasNoError())
                        {
                            // A value of 0.0 gets the dedicated ZeroScaleNode, and every other
                            // value is stored in a ScaleNode. Either way the node is interned
                            // before it replaces the slot.
                            if (i_Value != 0.0)
                                this.OperandStack[i] = this.Intern(new BondFunctions.ScaleNode(i_Element, i_Value));
                            else
                                this.OperandStack[i] = this.Intern(new BondFunctions.ScaleNode.ZeroScaleNode(i_Element));
                            // Each strict value operand that evaluates without error is folded,
                            // and a folded operand is not wrapped.
                            continue;
                        }
                    }

                    // Reached when an operand was not folded, either because it did not qualify or
                    // because its evaluation left an error.
                    if (BondFunctions.HasLowerFlags(i_Element.ᜎ()))
                        this.OperandStack[i] = this.Intern(new BondFunctions.RefWrapNode(i_Element));
                }
            }
        }
    }

    internal void Refresh()
    {
        PrepareForCalculation();
    }

    /// <summary>
    /// Called by every entry point before evaluation. The order matters: queues are merged and
    /// pending refreshes applied before the invalidation check. Recalculating is true only while
    /// each workbook's dcb().ᜅ() runs. Both the invalidated and the already-calculated paths call ᜬ
    /// on the deferred queue and then ᝢ, and only the invalidated path also marks Primary dirty.
    /// </summary>
    internal void PrepareForCalculation()
    {
        this.MergeQueues();
        this.RefreshPending();

        if (this.isInvalidated)
        {
            int i_WorkbookCount = this.Book.CalculationState();
            this.Recalculating = true;
            for (int i = 0; i < i_WorkbookCount; i++)
                this.Book.GetWorkbook(i).dcb().ᜅ();
            this.Recalculating = false;
            this.deferredQueue.ᜬ();
            this.ᝢ();
            this.Primary.SetDirty(true);
        }
        else if (isCalculated)
        {
            this.deferredQueue.ᜬ();
            this.ᝢ();
        }
        // All three flags are cleared on every call, so a later call takes the invalidated path
        // again only after something sets isInvalidated once more.
        this.isCalculated = false;
        this.isInvalidated = false;
        this.isSuspended = false;

        // Refresh also lands here when NeverRecalc is set, and this check keeps it from
        // calculating nodes.
        if (!this.Book.NeverRecalc)
            this.CalculateNode(ref Context.Context);
    }

    /// <summary>
    /// The flag is cleared only after every workbook has been handled. If one of the calls throws,
    /// the refresh stays pending.
    /// </summary>
    internal void RefreshPending()
    {
        if (this.hasPendingRefresh)
        {
            int i_WorkbookCount = this.Book.CalculationState();
            for (int i = 0; i < i_WorkbookCount; i++)
                this.Book.GetWorkbook(i).ᜢ().ᜅ();
            this.hasPendingRefresh = false;
        }
    }

    /// <summary>
    /// While IsInterningDisabled is set, both subscriber checks report false whatever the
    /// collections contain.
    /// </summary>
    internal bool IsCellSubscriber(BondFunctions.Expression expression)
    {
        return !this.IsInterningDisabled && this.cellSubscribers.Contains(expression);
    }

    internal bool IsRangeSubscriber(BondFunctions.RefCountedReference reference)
    {
        return !this.IsInterningDisabled && this.rangeSubscribers[reference] == reference;
    }

    /// <summary>
    /// If only one side has lower flags, that side is wrapped in a RefWrapNode and written to both
    /// the ref parameter and OperandStack[index]. Value is evaluated and true returned only when
    /// exactly one side is logical, and that logical side is the one evaluated. When both or
    /// neither side is logical, it returns false and leaves value unchanged. For example, TRUE
    /// compared with 1 evaluates the TRUE side.
    /// </summary>
    internal bool PrepareComparison(ref BondFunctions.Expression left, ref BondFunctions.Expression right, int index, out bool leftIsLogical, out bool rightIsLogical, ref double value)
    {
        if (suspended)
        {
            leftIsLogical = rightIsLogical = false;
            return false;
        }

        bool i_RightFlag = BondFunctions.HasLowerFlags(right.ᜎ());

        if (BondFunctions.HasLowerFlags(left.ᜎ()))
        {
            if (!i_RightFlag)
                this.OperandStack[index] = left = this.Intern(new BondFunctions.RefWrapNode(left));
        }
        else if (i_RightFlag)
            this.OperandStack[index] = right = this.Intern(new BondFunctions.RefWrapNode(right));

        leftIsLogical = left.IsLogicalNode();
        rightIsLogical = right.IsLogicalNode();

        if (leftIsLogical == rightIsLogical)
            return false;

        BondFunctions.Expression i_Operand = leftIsLogical ? left : right;
        this.Context.Context.ᜯ();
        value = i_Operand.EvaluateAsDoubleValue(ref Context.Context);
        return this.Context.Context.HasNoError();
    }

    /// <summary>
    /// The name is upper-cased before lookup, so only names stored in upper case can match. A miss
    /// returns the "*" function, or null if none was registered.
    /// </summary>
    internal SpreadsheetGear.CustomFunctions.Function FindCustomFunction(string name)
    {
        SpreadsheetGear.CustomFunctions.Function i_Function;
        if (this.customFunctions.TryGetValue(name.ToUpper(), out i_Function))
            return i_Function;
        else
            return this.pendingFunction;
    }

    internal BondFunctions.BoolNode GetBoolNode(bool value)
    {
        return value ? this.TrueNode : this.FalseNode;
    }

    internal BondFunctions.ErrorToken GetErrorNode(ValueError error)
    {
        return this.ErrorValues[(int)error - 1];
    }

    internal BondFunctions.Expression GetIntNode(int value)
    {
        return value == 0 ? this.ZeroNodeInstance : (BondFunctions.Expression)new BondFunctions.IntNode(value);
    }

    /// <summary>
    /// The value is cast to ushort and compared back with the double. For example, 3.0 becomes an
    /// integer node, 0.0 becomes the shared zero node, and 3.5 fails the comparison and becomes a
    /// NumberExpr.
    /// </summary>
    internal BondFunctions.Expression GetNumberNode(double value)
    {
        ushort i_Value = (ushort)value;
        return i_Value == value ? this.GetIntNode(i_Value) : (BondFunctions.Expression)new BondFunctions.NumberExpr(value);
    }

    /// <summary>
    /// Builds the area token from the sheet, the two corners, the corner cells and the four flags
    /// given.
    /// </summary>
    internal BondFunctions.Expression CreateDataTable(Worksheet2 sheet, int index1, int index2, int row1, int column1, int row2, int column2, Cell firstCell, Cell lastCell, bool flag1, bool flag2, bool flag3, bool flag4)
    {
        return new BondFunctions.Area3DToken(sheet, row1, column1, row2, column2, firstCell, lastCell, flag1, flag2, flag3, flag4);
    }

    /// <summary>
    /// Reads the formula with ItemState.Option2 against the writer's euh() sheet, passing true in
    /// the last flag only when the range covers more than one cell. The parsed formula is then
    /// wrapped in a MemAreaExpr bound to that range.
    /// </summary>
    internal BondFunctions.Expression ReadArrayFormula(int index, RecordWriter writer, Range2 range)
    {
        BondFunctions.Expression i_SpRef = this.ReadFormula(index, writer, null, false, false, ItemState.Option2, writer.euh(), false, false, true, !range.IsSingleCell());

        return new BondFunctions.MemAreaExpr(writer.euh(), range, i_SpRef);
    }

    internal BondFunctions.Expression ReadFormula(int index, RecordWriter writer, bool flag1, Worksheet2 sheet, bool flag2, bool flag3)
    {
        return this.ReadFormula(index, writer, null, flag1, false, ItemState.Option0, sheet, false, false, flag2, flag3);
    }

    internal BondFunctions.Expression ParseReference(ref FormatCursor cursor, Worksheet2 sheet, int row, int column, SpreadsheetGear.ReferenceStyle style, Worksheet2 targetSheet, bool flag1, bool flag2)
    {
        return this.ParseTokens(ref cursor, sheet, row, column, ItemState.Option0, style, targetSheet, CellRefContext.ParseState.Write, false, false, flag1, flag2);
    }

    /// <summary>
    /// Parses against the range's first row and column, using the same flags as ReadArrayFormula.
    /// When parsing yields null, null is returned instead of a wrapper.
    /// </summary>
    internal BondFunctions.Expression ParseMemArea(ref FormatCursor cursor, Worksheet2 sheet, Range2 range, SpreadsheetGear.ReferenceStyle style)
    {
        BondFunctions.Expression i_SpRef = this.ParseTokens(ref cursor, sheet, range.FirstRow(), range.FirstColumn(), ItemState.Option2, style, sheet, CellRefContext.ParseState.Write, false, false, true, !range.IsSingleCell());

        return i_SpRef == null ? null : new BondFunctions.MemAreaExpr(sheet, range, i_SpRef);
    }

    /// <summary>
    /// An absolute value above 32767 is moved up by 983040, so 65535 becomes 1048575. A relative
    /// value is taken as an offset from writer.ᜑ() and masked to 20 bits, so 2 against a base of 5
    /// gives -3 &amp; 1048575 = 1048573.
    /// </summary>
    static int DecodeRow(bool absolute, int value, RecordWriter writer)
    {
        return absolute ? (value > 32767 ? value + 983040 : value) : (value - writer.ᜑ() & 1048575);
    }

    /// <summary>
    /// Same scheme with smaller bounds. An absolute value above 127 is moved up by 16128, so 255
    /// becomes 16383. A relative offset from writer.ᜐ() is masked with 16383, so 1 against a base
    /// of 3 gives 16382.
    /// </summary>
    static int DecodeColumn(bool absolute, int value, RecordWriter writer)
    {
        return absolute ? (value > 127 ? value + 16128 : value) : (value - writer.ᜐ() & 16383);
    }

    /// <summary>
    /// Skipped entirely when writer.etf is set. Recalculating is true while each name expression
    /// whose ᜑ() is true releases its children and is attached to this engine again. Null
    /// expressions are passed over.
    /// </summary>
    internal void AttachNames(RecordWriter writer)
    {
        if (!writer.etf)
        {
            this.Recalculating = true;

            RangeCollection<BondFunctions.NameReference, BondFunctions.NameReference.DefinedNameCollection> i_Names = writer.etd.ᜃ;
            for (int i_Index = 0; i_Index < writer.ete; i_Index++)
            {
                BondFunctions.Expression i_SpYetToCalcRef = i_Names.ᜀ(i_Index).ecq();

                if (null != i_SpYetToCalcRef && i_SpYetToCalcRef.ᜑ())
                {
                    i_SpYetToCalcRef.ReleaseChildren();
                    i_SpYetToCalcRef.Attach(this);
                }
            }

            (writer as IFormulaReader).ᜃ = this.Recalculating = false;
        }
    }

    /// <summary>
    /// Double-checked locking: the outer test avoids the lock once the values exist, and the inner
    /// test stops a second thread from overwriting them. initialized is set last, after timeStamp,
    /// cachedIndex (the current year) and nowTicks, which is timeStamp rounded down to a whole
    /// number.
    /// </summary>
    void EnsureTimeStamp()
    {
        if (!initialized)
        {
            lock (this)
            {
                if (!initialized)
                {
                    System.DateTime i_DateTimeNow = System.DateTime.Now;
                    timeStamp = DateValue.FromTicks(i_DateTimeNow.Ticks, false);
                    cachedIndex = i_DateTimeNow.Year;
                    nowTicks = System.Math.Floor(timeStamp);
                    initialized = true;
                }
            }
        }
    }
}
