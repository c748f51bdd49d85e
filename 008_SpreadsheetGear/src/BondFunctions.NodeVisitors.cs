/*
 * Rewrites the expression trees of cell formulas when formulas are copied or when a block of cells
 * shifts. The visitor protocol is the same throughout: each node's eap(this) hands the node back
 * to one of the Visit methods, which returns the same instance when nothing changes and a
 * replacement otherwise. Every replacement passes through RewriteNode, and new names, areas and
 * entries are registered with the source engine's Session. RangeShiftVisitor re-bases a copied
 * formula from a start cell to an end cell, can transpose it, and remaps names and sheet
 * references into the target sheet and workbook. ReferenceShifter walks every cell chain of one
 * sheet and rewrites each run of shared formulas against the shifted block. Queued steps are
 * applied only by FlushPendingSteps, which ApplySpan calls last.
 */
using System;

internal partial class BondFunctions
{
    // Nested types

    internal abstract class NodeVisitor
    {
        // Fields
        internal int RepeatCount;
        /// <summary>
        /// Mode passed to every reference node a subclass builds. Rebase, ApplyStep and
        /// RewriteAfterMove set it before each walk, so it belongs to the walk in progress and not
        /// to the visitor as a whole.
        /// </summary>
        protected ItemState ContextFormat;
        /// <summary>
        /// Flag passed to CreateReferenceNode and CreateAreaNode. Rebase sets it from its argument,
        /// and ApplyStep sets it as the out result of GetBooleanResult.
        /// </summary>
        protected bool IsDeferred;
        /// <summary>
        /// Engine taken from the context by dcg(). It builds the replacement nodes, filters them
        /// through RewriteNode, and owns the Session where new names, areas and entries are
        /// registered.
        /// </summary>
        private readonly CalculationEngine SourceSheet;
        private readonly EvaluationContext TargetSheet;
        /// <summary>
        /// Engine given to the constructor. It is compared with SourceSheet to decide whether a
        /// defined-name entry keeps its ᜃ() value, and to decide whether sheets are mapped directly
        /// in RewriteSheetReference.
        /// </summary>
        private readonly CalculationEngine OriginalSheet;
        /// <summary>
        /// True when the engine given to the constructor is not the context's own engine. In that
        /// case every visited reference is rebuilt, even one whose coordinates do not change.
        /// </summary>
        private bool IsCrossSheet;
        /// <summary>
        /// Stamp drawn once per visitor from the book's NextUpdateCounter. MemAreaExpr nodes record
        /// it in eou, and ReferenceShifter compares that field with its own stamp so that it
        /// rewrites each such node at most once.
        /// </summary>
        protected byte WorkbookMode;
        /// <summary>
        /// Set while a name's own formula is being rewritten, either through RewriteWithFlag or
        /// through the Begin/End pair. RewriteSheetReference reads it to decide whether to map
        /// sheets into the target.
        /// </summary>
        protected bool IsInsideReference;
        protected bool IsInsideRange;
        /// <summary>
        /// Queue of steps that FlushPendingSteps applies. It is created lazily by AddPendingStep
        /// and is null whenever nothing is queued.
        /// </summary>
        protected System.Collections.Generic.List<Calculation2.CellCalculation> PendingSteps;

        // Constructors
        internal NodeVisitor(CalculationEngine engine, EvaluationContext context)
        {
            this.OriginalSheet = engine;
            this.TargetSheet = context;
            this.SourceSheet = context.dcg();
            // Reference comparison: a context whose dcg() engine differs from the given engine
            // makes the walk a cross-sheet copy, which forces every node to be rebuilt.
            this.IsCrossSheet = engine != this.SourceSheet;
            // Taken once here, so every node this visitor stamps carries the same value for the
            // visitor's whole lifetime.
            this.WorkbookMode = engine.Book.NextUpdateCounter();
            // Default run length of one cell. ReferenceShifter overwrites it for each run it
            // processes.
            this.RepeatCount = 1;
        }

        // Methods
        internal abstract Expression VisitFormulaResult(MemAreaExpr node);
        [System.Runtime.CompilerServices.SpecialName]
        internal CalculationEngine GetSourceSheet()
        {
            return this.SourceSheet;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal EvaluationContext GetTargetSheet()
        {
            return this.TargetSheet;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal bool GetIsCrossSheet()
        {
            return this.IsCrossSheet;
        }
        /// <summary>The engine the rewritten nodes are made by (that of the target book).</summary>
        internal CalculationEngine Engine()
        {
            return this.SourceSheet;
        }
        /// <summary>Nodes are rebuilt even when nothing in them moves (a copy into another book).</summary>
        internal bool MustCopy()
        {
            return this.IsCrossSheet;
        }
        /// <summary>
        /// Returns the same result as MustCopy, which is the cross-sheet flag.
        /// </summary>
        internal bool IsRewriting()
        {
            return this.MustCopy();
        }
        /// <summary>The arguments of a call as the visitor rewrites them (RewriteNodeArray).</summary>
        internal Expression[] VisitAll(Expression[] nodes)
        {
            return this.RewriteNodeArray(nodes);
        }
        /// <summary>
        /// Same behaviour as VisitAll: it delegates to RewriteNodeArray.
        /// </summary>
        internal Expression[] ᜀ(Expression[] nodes)
        {
            return this.RewriteNodeArray(nodes);
        }
        /// <summary>A node made by the rewrite (RewriteNode).</summary>
        internal Expression Register(Expression node)
        {
            return this.RewriteNode(node);
        }
        /// <summary>
        /// Same behaviour as Register: it delegates to RewriteNode.
        /// </summary>
        internal Expression ᜁ(Expression node)
        {
            return this.RewriteNode(node);
        }
        /// <summary>The workbook the rewritten formulas belong to.</summary>
        internal EvaluationContext ᜂ()
        {
            return this.TargetSheet;
        }
        /// <summary>The engine that makes the new nodes (Engine).</summary>
        internal CalculationEngine GetFactory()
        {
            return this.Engine();
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal ItemState GetContextFormat()
        {
            return this.ContextFormat;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal CalculationEngine GetOriginalSheet()
        {
            return this.OriginalSheet;
        }
        /// <summary>
        /// Called by FlushPendingSteps once for each queued step. The base version does nothing, so
        /// queued steps have no effect unless a subclass overrides this; ReferenceShifter does.
        /// </summary>
        internal virtual void ApplyStep(ref Calculation2.CellCalculation cell)
        {
        }
        /// <summary>
        /// The base version returns null rather than handing back the expression it was given.
        /// ReferenceShifter overrides it to clip the run and walk the expression.
        /// </summary>
        internal virtual Expression RewriteAfterMove(Worksheet2 sheet, int row, int column, int count, bool adjust, ItemState mode, Expression expression)
        {
            return null;
        }
        /// <summary>
        /// Both operands are always visited, even when the first one already changed. A ref
        /// argument is reassigned only when its rewrite returns a different instance. The result is
        /// true if either one changed. Both operands must be non-null, because eap is called on
        /// each.
        /// </summary>
        internal bool RewriteNodes(ref Expression first, ref Expression second)
        {
            bool changed = false;
            Expression rewritten = first.eap(this);
            if (rewritten != first)
            {
                first = rewritten;
                changed = true;
            }
            rewritten = second.eap(this);
            if (rewritten != second)
            {
                second = rewritten;
                changed = true;
            }
            return changed;
        }
        /// <summary>
        /// Three-operand form of the pair overload. It visits every operand and reports true if any
        /// of them was replaced.
        /// </summary>
        internal bool RewriteNodes(ref Expression first, ref Expression second, ref Expression third)
        {
            bool changed = false;
            Expression rewritten = first.eap(this);
            if (rewritten != first)
            {
                first = rewritten;
                changed = true;
            }
            rewritten = second.eap(this);
            if (rewritten != second)
            {
                second = rewritten;
                changed = true;
            }
            rewritten = third.eap(this);
            if (rewritten != third)
            {
                third = rewritten;
                changed = true;
            }
            return changed;
        }
        /// <summary>
        /// Copy-on-write rewrite of an argument list. Example: for three nodes where only nodes[1]
        /// changes, a new array is allocated at index 1 and filled with all three originals, then
        /// slot 1 is overwritten; index 2 stays the copied original. If no node changes, the same
        /// array is returned, so callers can test for change by reference.
        /// </summary>
        internal Expression[] RewriteNodeArray(Expression[] nodes)
        {
            Expression[] result = nodes;
            if (nodes.Length == 0)
            {
                // An empty list is returned as is unless this is a cross-sheet copy, in which case
                // a fresh empty array is returned so the result is never the source instance.
                if (this.GetIsCrossSheet())
                {
                    result = new Expression[0];
                }
            }
            else
            {
                int index = 0;
                // A do-while loop is safe here only because the empty case was handled above.
                do
                {
                    Expression node = nodes[index];
                    Expression rewritten = node.eap(this);
                    if (rewritten != node)
                    {
                        if (result == nodes)
                        {
                            result = new Expression[nodes.Length];
                            // The whole array is copied before the first replacement is stored, so
                            // entries that came before the changed one keep their original nodes.
                            global::ArrayCopy.ᜀ(nodes, result, nodes.Length);
                        }
                        result[index] = rewritten;
                    }
                    int next = index + 1;
                    index = next;
                }
                while (index < nodes.Length);
            }
            return result;
        }
        /// <summary>
        /// The default Visit methods return the node itself, which the callers read as unchanged.
        /// Each subclass overrides only the node kinds it rewrites.
        /// </summary>
        internal virtual Expression VisitAreaReference(ArrayNode2 node)
        {
            return node;
        }
        internal virtual Expression VisitCellRange(SheetRef node)
        {
            return node;
        }
        internal virtual Expression VisitNameReference(CellReferenceNode node)
        {
            return node;
        }
        internal virtual Expression VisitFunctionCall(AreaReferenceNode node)
        {
            return node;
        }
        internal virtual Expression VisitRowReference(NameNode node)
        {
            return node;
        }
        internal virtual Expression VisitColumnReference(RangeToken node)
        {
            return node;
        }
        internal virtual Expression VisitTableReference(Area3DToken node)
        {
            return node;
        }
        /// <summary>
        /// Always true in the base class, and it is not overridden in the shown subclasses.
        /// </summary>
        internal virtual bool CanShift(Worksheet2 sheet, ref Range2 area)
        {
            return true;
        }
        /// <summary>
        /// Identity by default. RangeShiftVisitor overrides it to move a sheet or workbook
        /// qualifier into the target.
        /// </summary>
        internal virtual AreaReference RewriteSheetReference(AreaReference area)
        {
            return area;
        }
        /// <summary>
        /// Every replacement node built by the subclasses passes through the source engine's ᜂ
        /// before it is returned.
        /// </summary>
        internal Expression RewriteNode(Expression node)
        {
            return this.SourceSheet.ᜂ(node);
        }
        /// <summary>
        /// These flags are not nested: End resets to false regardless of any earlier Begin.
        /// RewriteWithFlag saves and restores the previous value instead, so it supports nesting.
        /// </summary>
        internal void BeginInsideReference()
        {
            this.IsInsideReference = true;
        }
        internal void EndInsideReference()
        {
            this.IsInsideReference = false;
        }
        internal void BeginInsideRange()
        {
            this.IsInsideRange = true;
        }
        internal void EndInsideRange()
        {
            this.IsInsideRange = false;
        }
        /// <summary>
        /// The count is read once, before the loop. After the queued steps are applied the list is
        /// dropped, so a second call does nothing until AddPendingStep queues new steps.
        /// </summary>
        internal void FlushPendingSteps()
        {
            if (this.PendingSteps != null)
            {
                for (int count = this.PendingSteps.Count, index = 0; index < count; ++index)
                {
                    // Each step is copied into a local and passed by ref, so a reassignment that
                    // ApplyStep makes through the ref does not reach the list.
                    Calculation2.CellCalculation step;
                    step = this.PendingSteps[index];
                    this.ApplyStep(ref step);
                }
                this.PendingSteps = null;
            }
        }
        /// <summary>
        /// The list is created on the first queued step, which keeps PendingSteps null while
        /// nothing is queued.
        /// </summary>
        protected void AddPendingStep(Calculation2.CellCalculation step)
        {
            if (this.PendingSteps == null)
            {
                this.PendingSteps = new System.Collections.Generic.List<Calculation2.CellCalculation>();
            }
            this.PendingSteps.Add(step);
        }
    }

    /// <summary>
    /// Re-bases formula references copied from a source sheet to a target sheet. Relative offsets
    /// are decoded against a start cell, moved, and re-encoded against an end cell. Names,
    /// defined-name entries and sheet qualifiers are remapped when the sheets or workbooks differ.
    /// </summary>
    internal class RangeShiftVisitor : NodeVisitor
    {
        // Fields
        private int EndRow;
        /// <summary>
        /// End and start cells of the move. In plain mode every relative position moves by (EndRow
        /// - StartRow, EndColumn - StartColumn), and re-encoding relative to the end cell keeps the
        /// stored offsets stable.
        /// </summary>
        private int EndColumn;
        /// <summary>
        /// When set, sheet-scoped names that live on the source sheet are copied onto the target
        /// sheet, and references to the source sheet alone are redirected to the target sheet, even
        /// within one workbook.
        /// </summary>
        private bool ExtendsToEnd;
        /// <summary>
        /// Despite their names, SourceCell and TargetCell are worksheets. The base constructor
        /// receives source.Ranges() as its engine and target.dir as its context.
        /// </summary>
        private Worksheet2 SourceCell;
        private Worksheet2 TargetCell;
        /// <summary>
        /// Held true while RewriteFormulaCell runs. It makes RewriteSheetReference take its area
        /// collection from dcd() instead of dcc().
        /// </summary>
        private bool IsVisiting2;
        /// <summary>
        /// This flag is ORed into the result of ShiftCell and ShiftArea. When it is true, a
        /// position that fails the bounds test is still reported as valid, so no ref error node is
        /// produced.
        /// </summary>
        private bool KeepOrder;
        private int StartRow;
        private int StartColumn;
        /// <summary>
        /// Selects the transpose mapping in TransposePoint instead of the plain offset by end minus
        /// start.
        /// </summary>
        private bool IsRangeShift;
        /// <summary>
        /// SourceArea and OldArea drive TransposePoint. Positions inside OldArea have their row and
        /// column offsets swapped, with the results anchored at SourceArea's first cell.
        /// </summary>
        private Range2 SourceArea;
        private Range2 OldArea;
        /// <summary>
        /// Passed to each rebuilt CellReferenceNode and AreaReferenceNode.
        /// </summary>
        private Worksheet2 Anchor;

        // Constructors
        internal RangeShiftVisitor(Worksheet2 source, Worksheet2 target, bool rangeShift, Range2 oldArea, Range2 sourceArea, bool extendsToEnd, bool keepOrder) : base(source.Ranges(), target.dir)
        {
            this.SourceCell = source;
            this.TargetCell = target;
            this.IsRangeShift = rangeShift;
            this.OldArea = oldArea;
            this.SourceArea = sourceArea;
            this.ExtendsToEnd = extendsToEnd;
            this.KeepOrder = keepOrder;
        }

        // Methods
        internal Expression Rebase(Expression expression, int startRow, int startColumn, int endRow, int endColumn, ItemState mode, Worksheet2 anchor, bool deferred)
        {
            // The start cell, end cell, mode, deferred flag and anchor are stored on the visitor
            // and stay there after the walk. Each expression must therefore be passed through
            // Rebase with its own positions, because a direct eap call would reuse the previous
            // walk's state.
            this.StartRow = startRow;
            this.StartColumn = startColumn;
            this.EndRow = endRow;
            this.EndColumn = endColumn;
            this.ContextFormat = mode;
            this.IsDeferred = deferred;
            this.Anchor = anchor;
            return expression.eap(this);
        }
        /// <summary>
        /// Reads the four corners and their relative flags, shifts them with ShiftArea, and returns
        /// a ref error node if the result fails the bounds test.
        /// </summary>
        internal override Expression VisitAreaReference(ArrayNode2 node)
        {
            int firstRow = node.ᜈ();
            int firstColumn = node.ᜁ();
            int lastRow = node.ᜋ();
            int lastColumn = node.ᜃ();
            bool firstRowRelative = node.ᜊ();
            bool firstColumnRelative = node.ᜂ();
            bool lastRowRelative = node.ᜌ();
            bool lastColumnRelative = node.ᜄ();
            if (this.ShiftArea(ref firstRow, ref firstColumn, ref lastRow, ref lastColumn, ref firstRowRelative, ref firstColumnRelative, ref lastRowRelative, ref lastColumnRelative))
            {
                // The node is rebuilt when it moves to another sheet or workbook, or when any
                // corner or flag differs. Flags can differ with unchanged coordinates, because
                // ShiftArea swaps the flags together with corners it reorders.
                if ((this.GetIsCrossSheet() || (this.TargetCell != this.SourceCell)) || (((((firstRow != node.ᜈ()) || (lastRow != node.ᜋ())) || (firstColumn != node.ᜁ())) || (lastColumn != node.ᜃ())) || (((firstRowRelative != node.ᜊ()) || (lastRowRelative != node.ᜌ())) || (firstColumnRelative != node.ᜂ())) || (lastColumnRelative != node.ᜄ())))
                {
                    return this.RewriteNode(this.GetSourceSheet().ᜀ(node.GetNodeKind(), this.TargetCell, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, this.ContextFormat));
                }
            }
            else
            {
                // The error node takes the failing reference's value type, so the surrounding
                // expression keeps its shape.
                return this.RewriteNode(new RefErrorOperand(Expression.ᜀ(Criteria.CriteriaOperator.ᜩ, node.GetValueType())));
            }
            return node;
        }
        /// <summary>
        /// Sheet-qualified form of VisitAreaReference. The qualifier is rewritten first, and a
        /// change in the qualifier alone is enough to rebuild the node even when no corner moves.
        /// </summary>
        internal override Expression VisitCellRange(SheetRef node)
        {
            AreaReference area = this.RewriteSheetReference(node.ᜀ());
            int firstRow = node.ᜈ();
            int firstColumn = node.ᜁ();
            int lastRow = node.ᜋ();
            int lastColumn = node.ᜃ();
            bool firstRowRelative = node.ᜊ();
            bool firstColumnRelative = node.ᜂ();
            bool lastRowRelative = node.ᜌ();
            bool lastColumnRelative = node.ᜄ();
            if (this.ShiftArea(ref firstRow, ref firstColumn, ref lastRow, ref lastColumn, ref firstRowRelative, ref firstColumnRelative, ref lastRowRelative, ref lastColumnRelative))
            {
                if (((this.GetIsCrossSheet() || (area != node.ᜀ())) || ((((firstRow != node.ᜈ()) || (lastRow != node.ᜋ())) || (firstColumn != node.ᜁ())) || (lastColumn != node.ᜃ()))) || (((firstRowRelative != node.ᜊ()) || (lastRowRelative != node.ᜌ())) || (firstColumnRelative != node.ᜂ())) || (lastColumnRelative != node.ᜄ()))
                {
                    return this.RewriteNode(this.GetSourceSheet().ᜀ(node.GetNodeKind(), area, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, this.ContextFormat));
                }
            }
            else
            {
                // The error variant keeps the rewritten qualifier along with the value type.
                return this.RewriteNode(new RefErrorSeedExpr(Expression.ᜀ(Criteria.CriteriaOperator.ᜮ, node.GetValueType()), area));
            }
            return node;
        }
        /// <summary>
        /// Two cases. If the area's start matches the start cell, the inner expression is rewritten
        /// and the area is moved by end minus start. Otherwise the target sheet's formula at the
        /// moved cell is returned. Example: start (2,3) and end (10,3) give offsets (8,0); an area
        /// whose first cell is (4,5) resolves to GetFormula(12,5).
        /// </summary>
        internal override Expression VisitFormulaResult(MemAreaExpr node)
        {
            // The node is stamped before any other work, so a ReferenceShifter that shares this
            // stamp value skips it later.
            node.eou = this.WorkbookMode;
            Range2 area = node.emo();
            int rowOffset = this.EndRow - this.StartRow;
            int columnOffset = this.EndColumn - this.StartColumn;
            if (area.start.ᜀ(this.StartRow, this.StartColumn))
            {
                Expression inner = node.emm(0).eap(this);
                area.Shift(rowOffset, columnOffset);
                return new MemAreaExpr(this.TargetCell, area, inner);
            }
            return this.TargetCell.GetFormula(area.FirstRow() + rowOffset, area.FirstColumn() + columnOffset);
        }
        /// <summary>
        /// The node is left unchanged only when the resolved name is the same instance and the node
        /// already points at the target sheet. If the name cannot be resolved, an N/A error value
        /// is returned in its place.
        /// </summary>
        internal override Expression VisitNameReference(CellReferenceNode node)
        {
            NameReference resolved = this.ResolveCell(node.ᜁ(), false);
            if ((resolved == node.ᜁ()) && (this.TargetCell == node.ᜂ()))
            {
                return node;
            }
            if (resolved != null)
            {
                return this.RewriteNode(new CellReferenceNode(node.GetNodeKind(), resolved, this.Anchor));
            }
            return this.GetSourceSheet().ᜀ(SpreadsheetGear.ValueError.NA);
        }
        /// <summary>
        /// A reference node has three parts: a name, a sheet or workbook area, and a defined-name
        /// entry. Resolving the name or rewriting the area decides which of the other two parts
        /// survive. The node is rebuilt only if one of the three parts changes by reference.
        /// </summary>
        internal override Expression VisitFunctionCall(AreaReferenceNode node)
        {
            EvaluationContext context = this.TargetCell.dir;
            NameReference name = node.ᜀ();
            AreaReference area = node.ᜂ();
            DefinedName definedName = node.ᜁ();
            if (name != null)
            {
                name = this.ResolveCell(name, true);
                Worksheet2 sheet = name.ecp();
                // -1 marks a name that has no sheet. It is passed as the entry index if the name
                // has to be turned into an entry.
                int index = (sheet != null) ? sheet.Index : -1;
                area = context.dcc().CreateForSheet(name.ᝥ(), null, null, false, area.HasWholeSheet());
                this.GetSourceSheet().Session.ᜀ(area);
                // When the resolved name's ᝥ() is not the target context, the reference keeps the
                // name's text (eco) as a new entry on the created area. The name part is then
                // dropped.
                if (name.ᝥ() != this.TargetCell.dir)
                {
                    FormatCursor cursor = new FormatCursor(context.czp.GetLocale(), name.eco());
                    definedName = area.GetRange().ᜐ().AddEntry(index, cursor, null, (name.ᝥ() == this.TargetCell.get_Workbook()) ? name : null, DefinedName.NameFlags.None);
                    this.GetSourceSheet().Session.ᜀ(definedName);
                    name = null;
                }
            }
            else
            {
                area = this.RewriteSheetReference(area);
                // When the rewritten area's ᜍ() is another context, the node is returned untouched
                // if the area itself did not change. Otherwise the entry is rebuilt by
                // RewriteFormulaCell.
                if (area.GetRange().ᜍ() != this.TargetCell.dir)
                {
                    if (area == node.ᜂ())
                    {
                        return node;
                    }
                    definedName = this.RewriteFormulaCell(area.GetRange(), definedName);
                }
                else if (area.GetRange().ᜄ())
                {
                    definedName = this.RewriteFormulaCell(area.GetRange(), definedName);
                }
                else
                {
                    Worksheet2 sheet = area.GetFirstLocation();
                    // The entry's index ᜈ() is used to pick a sheet from the original area only
                    // after it is checked against 0 and the count ᜌ(). A sheet found in another
                    // context is discarded.
                    if ((sheet == null) && ((definedName.ᜈ() >= 0) && (definedName.ᜈ() < node.ᜂ().GetRange().ᜌ())))
                    {
                        sheet = node.ᜂ().GetRange().ᜀ(definedName.ᜈ()).GetLength();
                        if (sheet.dir != this.TargetCell.dir)
                        {
                            sheet = null;
                        }
                        if (sheet != null)
                        {
                            area = context.dcc().CreateForSheet(context, sheet, sheet, false, false);
                            this.GetSourceSheet().Session.ᜀ(area);
                        }
                    }
                    // The entry's text is looked up as an existing name scoped to the sheet found
                    // above. If none exists, one is created through ReadInlineString and
                    // registered. The entry is then replaced by that name.
                    name = context.dcb().ᜀ(definedName.ᜇ(), sheet, false);
                    if (name == null)
                    {
                        name = context.dcb().ReadInlineString(definedName.ᜇ(), sheet, true);
                        this.GetSourceSheet().Session.ᜀ(name);
                    }
                    definedName = null;
                }
            }
            if (((area != node.ᜂ()) || (name != node.ᜀ())) || (definedName != node.ᜁ()))
            {
                return this.RewriteNode(new AreaReferenceNode(node.GetNodeKind(), area, definedName, name, this.Anchor));
            }
            return node;
        }
        internal override Expression VisitRowReference(NameNode node)
        {
            int row = node.ᜆ();
            int column = node.ᜂ();
            if (this.ShiftCell(ref row, ref column, node.eqv, node.eqw))
            {
                if ((this.GetIsCrossSheet() || (this.TargetCell != this.SourceCell)) || ((row != node.ᜆ()) || (column != node.ᜂ())))
                {
                    return this.RewriteNode(this.GetSourceSheet().CreateReferenceNode(node.GetNodeKind(), this.TargetCell, row, node.eqv, column, node.eqw, this.IsDeferred));
                }
            }
            else
            {
                return this.RewriteNode(new RefErrorExpr(Expression.ᜀ(Criteria.CriteriaOperator.ᜨ, node.GetValueType())));
            }
            return node;
        }
        internal override Expression VisitColumnReference(RangeToken node)
        {
            AreaReference area = this.RewriteSheetReference(node.ᜀ());
            int row = node.ᜆ();
            int column = node.ᜂ();
            if (this.ShiftCell(ref row, ref column, node.eqv, node.eqw))
            {
                if ((this.GetIsCrossSheet() || (area != node.ᜀ())) || (row != node.ᜆ()) || (column != node.ᜂ()))
                {
                    return this.RewriteNode(this.GetSourceSheet().CreateAreaNode(node.GetNodeKind(), area, row, node.eqv, column, node.eqw, this.IsDeferred));
                }
            }
            else
            {
                return this.RewriteNode(new AreaErrorExpr(Expression.ᜀ(Criteria.CriteriaOperator.ᜱ, node.GetValueType()), area));
            }
            return node;
        }
        internal override Expression VisitTableReference(Area3DToken node)
        {
            Range2 area = node.ᜆ();
            int rowOffset = this.EndRow - this.StartRow;
            int columnOffset = this.EndColumn - this.StartColumn;
            if (area.start.ᜀ(this.StartRow, this.StartColumn))
            {
                area.Shift(rowOffset, columnOffset);
                return new Area3DToken(this.TargetCell, area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn(), node.ᜁ(), node.ᜂ(), node.ᜄ(), node.ᜃ(), node.erj, node.erk);
            }
            return this.TargetCell.GetFormula(area.FirstRow() + rowOffset, area.FirstColumn() + columnOffset);
        }
        /// <summary>
        /// Maps a name into the target sheet or workbook. If name.ᝣ() already yields a value, that
        /// value is returned directly. Otherwise the case is chosen by scope: sheet-scoped names,
        /// workbook-level names within one workbook, and everything else, which is looked up in the
        /// target and copied when missing.
        /// </summary>
        internal NameReference ResolveCell(NameReference name, bool byIndex)
        {
            EvaluationContext sourceContext = this.SourceCell.dir;
            EvaluationContext targetContext = this.TargetCell.dir;
            NameReference result = null;
            if (name.ᝣ() != null)
            {
                return name.ᝣ();
            }
            // When ecl() is true the name is treated as having no sheet, and the sheet-level
            // lookup in the last branch is skipped.
            bool flag = name.ecl();
            Worksheet2 sheet = flag ? null : name.ecp();
            if (sheet != null)
            {
                // With ExtendsToEnd set, a name scoped to the source sheet is always copied to the
                // target sheet rather than looked up there.
                if (this.ExtendsToEnd && (sheet == this.SourceCell))
                {
                    result = this.CopyCellTo(name, this.TargetCell);
                }
                else
                {
                    result = name;
                    if (this.SourceCell != this.TargetCell)
                    {
                        Worksheet2 target = this.TargetCell;
                        // Without byIndex the lookup uses the target sheet. With byIndex it runs
                        // only across workbooks, on the target sheet matched by name (GetNameBuffer), which is
                        // assigned inside the condition. Otherwise the name is kept.
                        if (!byIndex || ((sourceContext != targetContext) && ((target = targetContext.ᜀ(sheet.GetNameBuffer())) != null)))
                        {
                            result = targetContext.dcb().ᜀ(name.eco(), target, false);
                            if (result == null)
                            {
                                result = this.CopyCellTo(name, target);
                            }
                        }
                    }
                }
            }
            else if (!this.ExtendsToEnd && (targetContext == sourceContext))
            {
                // A workbook-level name stays the same instance when both sides share one context
                // and ExtendsToEnd is not set.
                result = name;
            }
            else
            {
                if (!flag)
                {
                    result = targetContext.dcb().ᜀ(name.eco(), this.TargetCell, false);
                    // With ExtendsToEnd set, a name that has a formula is copied onto the target
                    // sheet. This happens only across workbooks, or when ecq().ᜀ(SourceCell) holds
                    // for that formula.
                    if ((result == null) && this.ExtendsToEnd && (name.ecq() != null))
                    {
                        if ((targetContext != sourceContext) || name.ecq().ᜀ(this.SourceCell))
                        {
                            result = this.CopyCellTo(name, this.TargetCell);
                        }
                    }
                }
                // When the lookup still fails, the workbook-level name with the same text is
                // tried. If that also fails, a workbook-level copy is made.
                if (result == null)
                {
                    result = targetContext.dcb().ᜀ(name.eco(), null, false);
                    if (result == null)
                    {
                        result = this.CopyCellTo(name, null);
                    }
                }
            }
            name.ᜀ(result);
            // When the result is a different name, the source name's formula is rewritten with
            // IsInsideReference set. It is installed on the result only if the result has no
            // formula yet; otherwise the rewritten copy is prepared and passed to ៗ with the
            // source engine.
            if (result != name)
            {
                Expression expression = this.RewriteWithFlag(name.ecq());
                if ((result.ecq() != expression) && (result.ecq() == null))
                {
                    result.ᜀ(expression, true);
                    expression = null;
                }
                if (expression != null)
                {
                    expression.Prepare();
                    expression.ៗ(this.GetSourceSheet());
                }
            }
            return result;
        }
        /// <summary>
        /// Creates a name in the target context through WritesCodeNames and gives it the source
        /// name's text, visibility and ᜍ() value, with no formula. A null sheet gives a
        /// workbook-level name. The new name is registered with the Session.
        /// </summary>
        internal NameReference CopyCellTo(NameReference name, Worksheet2 sheet)
        {
            NameReference copy = this.TargetCell.dir.dcb().WritesCodeNames();
            copy.ᜀ(name.eco(), sheet, null, name.get_Visible(), name.ᜍ());
            this.GetSourceSheet().Session.ᜀ(copy);
            return copy;
        }
        /// <summary>
        /// The previous flag is saved and restored, so calls nested inside a Begin/End pair do not
        /// clear the outer state.
        /// </summary>
        internal Expression RewriteWithFlag(Expression expression)
        {
            if (expression != null)
            {
                bool saved = this.IsInsideReference;
                this.IsInsideReference = true;
                expression = expression.eap(this);
                this.IsInsideReference = saved;
            }
            return expression;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal bool IsVisiting()
        {
            return this.IsVisiting2;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal void IsVisiting(bool value)
        {
            this.IsVisiting2 = value;
        }
        /// <summary>
        /// Rebuilds a defined-name entry on the area's range. The new entry keeps the old entry's
        /// index, text and ᜏ() flags, with its expression walked by this visitor. The old entry's
        /// ᜃ() value is carried over only when the original and source engines are the same.
        /// </summary>
        internal DefinedName RewriteFormulaCell(ResolvedRef range, DefinedName definedName)
        {
            // Set while the entry's own expression is walked, so that sheet references inside it
            // take the dcd() area collection.
            this.IsVisiting2 = true;
            FormatCursor cursor = new FormatCursor(this.GetSourceSheet().Book.GetLocale(), definedName.ᜇ());
            Expression expression = definedName.ᜊ();
            if (expression != null)
            {
                expression = expression.eap(this);
            }
            definedName = range.ᜐ().AddEntry(definedName.ᜈ(), cursor, expression, (this.GetOriginalSheet() == this.GetSourceSheet()) ? definedName.ᜃ() : null, definedName.ᜏ());
            this.GetSourceSheet().Session.ᜀ(definedName);
            this.IsVisiting2 = false;
            return definedName;
        }
        /// <summary>
        /// Moves a sheet or workbook qualifier into the target context. The source sheet maps to
        /// the target sheet, the whole-sheet form stays whole-sheet, and the same workbook is
        /// returned unchanged. For another workbook, sheets are matched by name, or cell parts are
        /// matched by their text, falling back to a qualifier without cell parts. Every path except
        /// the unchanged return registers the result with the Session.
        /// </summary>
        internal override AreaReference RewriteSheetReference(AreaReference area)
        {
            EvaluationContext context = this.TargetCell.dir;
            AreaReference.AreaCollection areas = this.IsVisiting2 ? context.dcd() : context.dcc();
            CalcEngine info = context.czp;
            ResolvedRef range = area.GetRange();
            ResolvedRef.ResolvedRefPart firstRef = area.GetFirstCellRef();
            ResolvedRef.ResolvedRefPart lastRef = area.GetLastCellRef();
            bool wholeSheet = area.HasWholeSheet();
            Worksheet2 firstSheet = null;
            Worksheet2 lastSheet = null;
            AreaReference result = area;
            bool done = false;
            // firstSheet and lastSheet are filled only in this branch. The direct sheet mapping
            // further down therefore runs only when ExtendsToEnd or IsInsideReference is set.
            if (this.ExtendsToEnd || this.IsInsideReference)
            {
                if (firstRef != null)
                {
                    firstSheet = firstRef.ᜉ();
                    lastSheet = lastRef.ᜉ();
                    // lastRef is read whenever firstRef is present, so the two are expected to
                    // come as a pair.
                    if ((firstSheet == this.SourceCell) && (lastSheet == this.SourceCell))
                    {
                        result = areas.CreateForSheet(context, this.TargetCell, this.TargetCell, range.ᜄ(), result.HasWholeSheet());
                        done = true;
                    }
                }
                else if (range.ᜊ() && ((range.ᜍ() == this.SourceCell.dir) && !wholeSheet))
                {
                    result = areas.CreateWholeSheet(range.ᜄ());
                    done = true;
                }
            }
            if (!done)
            {
                if (range.ᜄ())
                {
                    result = areas.CreateWholeSheet(true);
                }
                else
                {
                    if (this.SourceCell.dir == context)
                    {
                        // Within one workbook the qualifier needs no change, so it is returned
                        // without being registered.
                        return area;
                    }
                    ResolvedRef resolved = null;
                    if (firstRef != null)
                    {
                        if ((firstSheet != null) && (this.GetSourceSheet() == this.GetOriginalSheet()))
                        {
                            // Inside a reference, sheets are mapped into the target workbook by name.
                            // When a mapping fails, the source sheets are kept.
                            if (this.IsInsideReference && !this.ExtendsToEnd)
                            {
                                Worksheet2 mappedFirst = context.ᜀ(firstSheet.GetNameBuffer());
                                if (mappedFirst != null)
                                {
                                    if (firstSheet == lastSheet)
                                    {
                                        lastSheet = firstSheet = mappedFirst;
                                    }
                                    else
                                    {
                                        Worksheet2 mappedLast = context.ᜀ(lastSheet.GetNameBuffer());
                                        if (mappedLast != null)
                                        {
                                            // Keeps the first sheet at or before the last sheet.
                                            // Example: if the first sheet maps to Index 5 and the
                                            // last to Index 2, the pair is stored as 2..5.
                                            if (mappedFirst.Index <= mappedLast.Index)
                                            {
                                                firstSheet = mappedFirst;
                                                lastSheet = mappedLast;
                                            }
                                            else
                                            {
                                                firstSheet = mappedLast;
                                                lastSheet = mappedFirst;
                                            }
                                        }
                                    }
                                }
                            }
                            result = areas.CreateForSheet(firstSheet.dir, firstSheet, lastSheet, range.ᜄ(), area.HasWholeSheet());
                            done = true;
                        }
                        else
                        {
                            // The range is resolved in the target context, and each cell part is
                            // located by its text ᜇ() parsed with the target locale.
                            resolved = context.ᜢ().ᜀ(range);
                            FormatCursor cursor = new FormatCursor(info.GetLocale(), firstRef.ᜇ());
                            firstRef = resolved.ᜀ(cursor);
                            if (firstRef != null)
                            {
                                cursor = new FormatCursor(info.GetLocale(), lastRef.ᜇ());
                                lastRef = resolved.ᜀ(cursor);
                                if (lastRef != null)
                                {
                                    // The same ordering rule by ᜆ(), so the created area always
                                    // runs from the lower part to the higher one.
                                    if (firstRef.ᜆ() <= lastRef.ᜆ())
                                    {
                                        result = areas.Create(resolved, firstRef, lastRef, false);
                                    }
                                    else
                                    {
                                        result = areas.Create(resolved, lastRef, firstRef, false);
                                    }
                                    done = true;
                                }
                            }
                            if (!done)
                            {
                                // If either part cannot be found, the qualifier falls back to one
                                // with no cell parts, marked whole-sheet.
                                wholeSheet = true;
                            }
                        }
                    }
                    if (!done)
                    {
                        if (resolved == null)
                        {
                            // A range whose context ᜍ() is set and whose ᝦ() engine is the
                            // target's own engine keeps that context with no sheets. Any other
                            // range is resolved through ᜢ() first.
                            if ((range.ᜍ() != null) && (range.ᝦ() == context.czp))
                            {
                                result = areas.CreateForSheet(range.ᜍ(), null, null, range.ᜄ(), wholeSheet);
                                done = true;
                            }
                            else
                            {
                                resolved = context.ᜢ().ᜀ(range);
                            }
                        }
                        if (!done)
                        {
                            result = areas.Create(resolved, null, null, wholeSheet);
                        }
                    }
                }
            }
            this.GetSourceSheet().Session.ᜀ(result);
            return result;
        }
        /// <summary>
        /// For a relative axis, the stored offset is decoded against the start cell, moved, and
        /// re-encoded against the end cell, masked so that negative results wrap. Example: a stored
        /// row of 3 with StartRow 5 and EndRow 12 decodes to 8, moves by 7 to 15, and re-encodes to
        /// 3. Absolute axes move only under transpose. The bounds test runs on the decoded
        /// positions.
        /// </summary>
        private bool ShiftCell(ref int row, ref int column, bool rowRelative, bool columnRelative)
        {
            int newRow = row;
            int newColumn = column;
            if (rowRelative)
            {
                // The mask wraps negative offsets. Example: a stored 0xFFFFF with StartRow 5 gives
                // (0xFFFFF + 5) & 0xFFFFF = 4.
                newRow = ((newRow + this.StartRow) & 0xfffff);
            }
            if (columnRelative)
            {
                newColumn = ((newColumn + this.StartColumn) & 0x3fff);
            }
            if (!this.IsRangeShift)
            {
                if (rowRelative)
                {
                    newRow += this.EndRow - this.StartRow;
                }
                if (columnRelative)
                {
                    newColumn += this.EndColumn - this.StartColumn;
                }
            }
            else
            {
                this.TransposePoint(ref newRow, rowRelative, ref newColumn, columnRelative);
            }
            row = rowRelative ? ((newRow - this.EndRow) & 0xfffff) : newRow;
            column = columnRelative ? ((newColumn - this.EndColumn) & 0x3fff) : newColumn;
            return (MetricsProvider.ᜁ(newRow, newColumn) | this.KeepOrder);
        }
        /// <summary>
        /// Applies the ShiftCell rule to both corners of an area, then reorders the corners so that
        /// top is at most bottom and left at most right. The bounds test runs on all four decoded
        /// values.
        /// </summary>
        private bool ShiftArea(ref int firstRow, ref int firstColumn, ref int lastRow, ref int lastColumn, ref bool firstRowRelative, ref bool firstColumnRelative, ref bool lastRowRelative, ref bool lastColumnRelative)
        {
            int top = firstRow;
            int bottom = lastRow;
            int left = firstColumn;
            int right = lastColumn;
            if (firstRowRelative)
            {
                top = ((top + this.StartRow) & 0xfffff);
            }
            if (lastRowRelative)
            {
                bottom = ((bottom + this.StartRow) & 0xfffff);
            }
            if (firstColumnRelative)
            {
                left = ((left + this.StartColumn) & 0x3fff);
            }
            if (lastColumnRelative)
            {
                right = ((right + this.StartColumn) & 0x3fff);
            }
            if (!this.IsRangeShift)
            {
                // A row pair whose decoded top is 0 and bottom is 0xfffff is not offset in plain
                // mode; the column pair below follows the same rule with 0x3fff.
                if ((top != 0) || (bottom != 0xfffff))
                {
                    if (firstRowRelative)
                    {
                        top += this.EndRow - this.StartRow;
                    }
                    if (lastRowRelative)
                    {
                        bottom += this.EndRow - this.StartRow;
                    }
                }
                if ((left != 0) || (right != 0x3fff))
                {
                    if (firstColumnRelative)
                    {
                        left += this.EndColumn - this.StartColumn;
                    }
                    if (lastColumnRelative)
                    {
                        right += this.EndColumn - this.StartColumn;
                    }
                }
            }
            else
            {
                this.TransposePoint(ref top, firstRowRelative, ref left, firstColumnRelative);
                this.TransposePoint(ref bottom, lastRowRelative, ref right, lastColumnRelative);
            }
            // Transposing can invert the corners. Example: a top of 9 and a bottom of 3 are
            // swapped to 3..9, and the relative flags are swapped with them so each flag stays
            // with its coordinate.
            if (top > bottom)
            {
                ArrayEquality.ᜀ(ref top, ref bottom);
                ArrayEquality.ᜀ(ref firstRowRelative, ref lastRowRelative);
            }
            if (left > right)
            {
                ArrayEquality.ᜀ(ref left, ref right);
                ArrayEquality.ᜀ(ref firstColumnRelative, ref lastColumnRelative);
            }
            firstRow = firstRowRelative ? ((top - this.EndRow) & 0xfffff) : top;
            lastRow = lastRowRelative ? ((bottom - this.EndRow) & 0xfffff) : bottom;
            firstColumn = firstColumnRelative ? ((left - this.EndColumn) & 0x3fff) : left;
            lastColumn = lastColumnRelative ? ((right - this.EndColumn) & 0x3fff) : right;
            return (MetricsProvider.ᜀ(top, left, bottom, right) | this.KeepOrder);
        }
        /// <summary>
        /// Inside OldArea, both axes are swapped around SourceArea's first cell. Example: OldArea
        /// starting at (2,3), SourceArea starting at (10,20), and point (4,5) give row 10+(5-3)=12
        /// and column 20+(4-2)=22. Outside OldArea, only the relative axes are remapped.
        /// </summary>
        private void TransposePoint(ref int row, bool rowRelative, ref int column, bool columnRelative)
        {
            int value;
            if (this.OldArea.Contains(row, column))
            {
                // The new row is held in value until the end, so the column formula still sees the
                // original row.
                value = this.SourceArea.FirstRow() + (column - this.OldArea.FirstColumn());
                column = this.SourceArea.FirstColumn() + (row - this.OldArea.FirstRow());
                row = value;
            }
            else
            {
                value = row;
                if (rowRelative)
                {
                    value = this.SourceArea.FirstRow() + (column - this.OldArea.FirstColumn());
                }
                if (columnRelative)
                {
                    column = this.SourceArea.FirstColumn() + (row - this.OldArea.FirstRow());
                }
                row = value;
            }
        }
    }

    internal partial class ReferenceShifter : NodeVisitor
    {
        // Fields
        private int ShiftColumns;
        /// <summary>
        /// True when either shift is negative: OR-ing the two values keeps a sign bit if either one
        /// has it.
        /// </summary>
        private bool IsSpanReversed;
        /// <summary>
        /// SpanStartColumn holds the run's original row (cell.ᜨ(), or the row argument of
        /// RewriteAfterMove), and SpanStartRow holds its original column. AdjustedStart and
        /// ColumnOffset start from the same values and lose the shift when the run lies in the
        /// block.
        /// </summary>
        private int SpanStartRow;
        private int SpanStartColumn;
        /// <summary>
        /// Sheet of the run being rewritten. Unqualified references are shifted only when this is
        /// TargetSheetRef.
        /// </summary>
        private Worksheet2 CurrentSheet;
        private int SpanEndRow;
        private int SpanEndColumn;
        /// <summary>
        /// Block given to the constructor. It is used to clip each run and to decide whether a
        /// run's start moves back by the shift.
        /// </summary>
        private Range2 DeletedArea;
        private int RowOffset;
        private int ColumnOffset;
        private int AdjustedStart;
        private Worksheet2 TargetSheetRef;

        // Constructors
        internal ReferenceShifter(Worksheet2 sheet, int firstRow, int firstColumn, int lastRow, int lastColumn, int rowShift, int columnShift) : base(sheet.Ranges(), sheet.dir)
        {
            // Set only for a negative shift. Example: with rowShift -3 and firstRow 10, SpanEndRow
            // becomes 10 + 3 - 1 = 12 and SpanEndColumn becomes lastColumn.
            this.TargetSheetRef = sheet;
            this.DeletedArea = new Range2(firstRow, firstColumn, lastRow, lastColumn);
            this.RowOffset = rowShift;
            this.ShiftColumns = columnShift;
            this.SpanEndRow = -1;
            this.SpanEndColumn = -1;
            this.IsSpanReversed = (rowShift | columnShift) < 0;
            if (this.IsSpanReversed)
            {
                if (rowShift != 0)
                {
                    this.SpanEndRow = (firstRow - rowShift) - 1;
                    this.SpanEndColumn = lastColumn;
                }
                else
                {
                    this.SpanEndRow = lastRow;
                    this.SpanEndColumn = (firstColumn - columnShift) - 1;
                }
            }
        }

        // Methods
        internal void ApplySpan()
        {
            // The order of the calls is deliberate: the visitor is first registered with the book,
            // the queues are merged, and the visitor is handed to the deferred queue. Then every
            // cell chain of the sheet is walked, the relocator is added, and the queued steps are
            // applied last.
            this.GetSourceSheet().Book.AddVisitor(this);
            this.TargetSheetRef.Workbook.calcEngine.MergeQueues();
            this.TargetSheetRef.Workbook.calcEngine.deferredQueue.ᜀ(this);
            int index = 0;
            CellChain[] sequences;
            do
            {
                sequences = this.TargetSheetRef.GetSequences();
                for (; index < sequences.Length; index++)
                {
                    sequences[index].ᜀ(this);
                }
            }
            while (sequences != this.TargetSheetRef.GetSequences());
            this.TargetSheetRef.AddRelocator(this);
            this.FlushPendingSteps();
        }
        /// <summary>
        /// Rewrites one run of cells that share a formula. The run's start and length are read, the
        /// length is clipped at the block's edges, and the formula is walked. If the formula
        /// changed it is written back over the run, and if anything changed the chain is updated.
        /// The edited copy is finally stored into the step through the ref.
        /// </summary>
        internal override void ApplyStep(ref Calculation2.CellCalculation cell)
        {
            Worksheet2.ValueSink[] sinks = cell.ᜤ();
            int index = cell.ᜦ();
            this.SpanStartColumn = this.AdjustedStart = cell.ᜨ();
            this.SpanStartRow = this.ColumnOffset = cell.ᜪ();
            this.CurrentSheet = cell.fec();
            Calculation2.CellNode[] formats = this.CurrentSheet.Styles();
            int formatIndex = sinks[index].Index2();
            // Run length measured from the start row to the EndRow of the cell's formula node.
            // Example: a start at row 8 with EndRow 20 gives 13 cells.
            this.RepeatCount = (formats[formatIndex].EndRow - this.SpanStartColumn) + 1;
            Calculation2.CellCalculation updated = cell;
            bool changed = false;
            // Clipping applies only on the shifted sheet, and only when the block's ContainsRow
            // test accepts the run's column.
            if ((this.CurrentSheet == this.TargetSheetRef) && this.DeletedArea.ContainsRow(this.SpanStartRow))
            {
                if (this.SpanStartColumn >= this.DeletedArea.FirstRow())
                {
                    if (this.SpanStartColumn <= this.DeletedArea.LastRow())
                    {
                        // A run that starts inside the block is cut at the block's last row, and
                        // its start is marked as moved back by the shift. Example: block rows
                        // 10..14, a start at row 12 and RowOffset 3 give 3 cells and AdjustedStart
                        // 9.
                        if (this.RepeatCount > ((this.DeletedArea.LastRow() - this.SpanStartColumn) + 1))
                        {
                            this.RepeatCount = (this.DeletedArea.LastRow() - this.SpanStartColumn) + 1;
                        }
                        this.AdjustedStart -= this.RowOffset;
                        this.ColumnOffset -= this.ShiftColumns;
                        changed = true;
                    }
                }
                else if (this.RepeatCount > (this.DeletedArea.FirstRow() - this.SpanStartColumn))
                {
                    this.RepeatCount = this.DeletedArea.FirstRow() - this.SpanStartColumn;
                }
            }
            Expression expression = formats[formatIndex].GetExpression();
            // The mode and deferred flag come from the run's own formula, so that rebuilt nodes
            // match it.
            this.ContextFormat = Worksheet2.ValueSink.GetBooleanResult(expression, out this.IsDeferred);
            Expression rewritten = expression.eap(this);
            updated.ᜄ(this.RepeatCount - 1);
            updated.ᜁ(formatIndex);
            if (rewritten != expression)
            {
                // The move is announced with the pre-shift position and the old expression before
                // the new formula is written over the run. The style array and index are then
                // re-read, because filling the run can replace them.
                this.CurrentSheet.Workbook.NotifyMoved(this.CurrentSheet, this.AdjustedStart, this.ColumnOffset, this.RepeatCount, expression);
                sinks[index].FillRange(this.CurrentSheet.Workbook, sinks, index, this.SpanStartColumn, this.RepeatCount, rewritten);
                formats = this.CurrentSheet.Styles();
                formatIndex = sinks[index].Index2();
                changed = true;
            }
            // The chain is updated when the formula changed, and also when the run's start moved
            // with an unchanged formula.
            if (changed)
            {
                CellChain sequence = formats[formatIndex].ᜍ();
                if (sequence.ᜋ())
                {
                    for (int offset = 0; offset < this.RepeatCount; offset++)
                    {
                        sinks[index + offset].dkp();
                    }
                }
                sequence.ᜀ(cell, this.RepeatCount);
                formatIndex = sinks[index].Index2();
                this.GetSourceSheet().ᜀ(formatIndex);
            }
            cell.ᜀ(ref updated);
        }
        /// <summary>
        /// Clips one run in the same way as ApplyStep, then walks its expression. The clipping
        /// happens only when adjust is true and the row is at or above the block's last row. The
        /// result is the walked expression, which can be the same instance.
        /// </summary>
        internal override Expression RewriteAfterMove(Worksheet2 sheet, int row, int column, int count, bool adjust, ItemState mode, Expression expression)
        {
            this.CurrentSheet = sheet;
            this.SpanStartColumn = this.AdjustedStart = row;
            this.SpanStartRow = this.ColumnOffset = column;
            this.RepeatCount = count;
            this.ContextFormat = mode;
            if ((((this.CurrentSheet == this.TargetSheetRef) && this.DeletedArea.ContainsRow(column)) && adjust) && (row <= this.DeletedArea.LastRow()))
            {
                if (row >= this.DeletedArea.FirstRow())
                {
                    this.AdjustedStart -= this.RowOffset;
                    this.ColumnOffset -= this.ShiftColumns;
                    if (this.RepeatCount > ((this.DeletedArea.LastRow() - row) + 1))
                    {
                        this.RepeatCount = (this.DeletedArea.LastRow() - row) + 1;
                    }
                }
                else if (this.RepeatCount > (this.DeletedArea.FirstRow() - row))
                {
                    this.RepeatCount = this.DeletedArea.FirstRow() - row;
                }
            }
            return expression.eap(this);
        }
        /// <summary>
        /// Unqualified areas are shifted only while the run lies on the shifted sheet. The relative
        /// flags are kept as they are, and a new node is built only when a corner changes.
        /// </summary>
        internal override Expression VisitAreaReference(ArrayNode2 node)
        {
            if (this.CurrentSheet == this.TargetSheetRef)
            {
                int firstRow = node.ᜈ();
                int firstColumn = node.ᜁ();
                int lastRow = node.ᜋ();
                int lastColumn = node.ᜃ();
                if (this.TryShiftArea(ref firstRow, ref firstColumn, ref lastRow, ref lastColumn, node.ᜊ(), node.ᜂ(), node.ᜌ(), node.ᜄ(), true))
                {
                    if (((firstRow != node.ᜈ()) || (lastRow != node.ᜋ())) || ((firstColumn != node.ᜁ()) || (lastColumn != node.ᜃ())))
                    {
                        return this.RewriteNode(this.GetSourceSheet().ᜀ(node.GetNodeKind(), this.TargetSheetRef, firstRow, node.ᜊ(), firstColumn, node.ᜂ(), lastRow, node.ᜌ(), lastColumn, node.ᜄ(), this.ContextFormat));
                    }
                }
                else
                {
                    return this.RewriteNode(new RefErrorOperand(Expression.ᜀ(Criteria.CriteriaOperator.ᜩ, node.GetValueType())));
                }
            }
            return node;
        }
        internal override Expression VisitCellRange(SheetRef node)
        {
            // A qualified area is considered when the run is on the shifted sheet, or when
            // IsOnTargetSheet accepts its qualifier. The result of that test is passed to
            // TryShiftArea as its last argument.
            bool onTarget = this.IsOnTargetSheet(node.ᜀ());
            if ((this.CurrentSheet == this.TargetSheetRef) || onTarget)
            {
                int firstRow = node.ᜈ();
                int firstColumn = node.ᜁ();
                int lastRow = node.ᜋ();
                int lastColumn = node.ᜃ();
                if (this.TryShiftArea(ref firstRow, ref firstColumn, ref lastRow, ref lastColumn, node.ᜊ(), node.ᜂ(), node.ᜌ(), node.ᜄ(), onTarget))
                {
                    if (((firstRow != node.ᜈ()) || (lastRow != node.ᜋ())) || ((firstColumn != node.ᜁ()) || (lastColumn != node.ᜃ())))
                    {
                        return this.RewriteNode(this.GetSourceSheet().ᜀ(node.GetNodeKind(), node.ᜀ(), firstRow, node.ᜊ(), firstColumn, node.ᜂ(), lastRow, node.ᜌ(), lastColumn, node.ᜄ(), this.ContextFormat));
                    }
                }
                else
                {
                    return this.RewriteNode(new RefErrorSeedExpr(Expression.ᜀ(Criteria.CriteriaOperator.ᜮ, node.GetValueType()), node.ᜀ()));
                }
            }
            return node;
        }
        /// <summary>
        /// A node already stamped with this visitor's value is skipped. Otherwise it is rewritten
        /// in place and the same node is returned.
        /// </summary>
        internal override Expression VisitFormulaResult(MemAreaExpr node)
        {
            if (node.eou != this.WorkbookMode)
            {
                Range2 area = node.emo();
                if (area.start.ᜀ(this.AdjustedStart, this.ColumnOffset))
                {
                    // When its area overlaps the block, the area is moved by the run's original
                    // start minus AdjustedStart. Example: with RowOffset 3, AdjustedStart is 3
                    // rows below SpanStartColumn, so the area moves down 3 rows.
                    if ((this.CurrentSheet == this.TargetSheetRef) && this.DeletedArea.OverlapsRange(area))
                    {
                        area.Shift(this.SpanStartColumn - this.AdjustedStart, this.SpanStartRow - this.ColumnOffset);
                        node.ៜ(area);
                    }
                    Expression inner = node.emm(0);
                    Expression rewritten = inner.eap(this);
                    // The new inner expression is prepared, the old one is passed to ៗ with the
                    // original engine, and only then is the new one stored as child 0 and the node
                    // stamped.
                    rewritten.Prepare();
                    inner.ៗ(this.GetOriginalSheet());
                    node.emn(0, rewritten);
                    node.eou = this.WorkbookMode;
                }
            }
            return node;
        }
    }
}
