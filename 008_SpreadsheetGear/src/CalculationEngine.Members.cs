using System;

using SpreadsheetGear;

/// <summary>
/// The engine's entry points under the names the sheet, the file readers, the drawing objects
/// and the reference shifters call them by. Each forwards to the engine's own method.
/// </summary>
internal sealed partial class CalculationEngine : CalcBase
{
	/// <summary>The workbook set the engine calculates (the drawing objects' name).</summary>
	internal CalcEngine Engine
	{
		get { return this.Book; }
	}

	/// <summary>The engine's evaluation context (the drawing objects' name).</summary>
	internal EvaluationContext Scope
	{
		get { return this.Context; }
	}

	/// <summary>The chain a formula outside any workbook is counted on.</summary>
	internal CellChain CalcChain
	{
		get { return this.ddd; }
	}

	/// <summary>The argument classes of the extended functions that take numbers only.</summary>
	internal static ChannelIndex[] fjn
	{
		get { return FunctionDefs; }
	}

	/// <summary>The extended functions (those a file names through the add-in function).</summary>
	internal static BondFunctions.ExtendedFunction.ArgumentRegistry fju
	{
		get { return Dispatcher; }
	}

	internal EvaluationContext fjx
	{
		get { return this.Context; }
	}

	/// <summary>The shared operand slots a builder stages its operands in.</summary>
	internal BondFunctions.Expression[] OperandBuffer
	{
		get { return this.OperandStack; }
	}

	/// <summary>The value of an empty cell in a formula built from cells (paste with an operation).</summary>
	internal BondFunctions.Expression EmptyExpression
	{
		get { return this.ZeroNodeInstance; }
	}

	internal bool ᜆ()
	{
		return this.IsEnabled();
	}

	internal bool HasPendingWork()
	{
		return this.IsDirty();
	}

	// ---- formulas read and parsed ----

	/// <summary>A sheet's records begin: the defined names read with the workbook are attached first.</summary>
	internal void Prepare(RecordWriter reader)
	{
		if (((IFormulaReader)reader).ᜃ)
		{
			this.AttachNames(reader);
		}
	}

	internal BondFunctions.Expression ParseRecordFormula(int length, RecordWriter reader, BondFunctions.DefinedName name, bool nameFlag, bool shared, ItemState mode, Worksheet2 sheet, bool rewind, bool skipMemAreaData, bool relaxed, bool refFlag)
	{
		return this.ReadFormula(length, reader, name, nameFlag, shared, mode, sheet, rewind, skipMemAreaData, relaxed, refFlag);
	}

	internal BondFunctions.Expression ᜀ(int length, RecordWriter reader, BondFunctions.DefinedName name, bool nameFlag, bool shared, ItemState mode, Worksheet2 sheet, bool rewind, bool skipMemAreaData, bool relaxed, bool refFlag)
	{
		return this.ReadFormula(length, reader, name, nameFlag, shared, mode, sheet, rewind, skipMemAreaData, relaxed, refFlag);
	}

	internal BondFunctions.Expression Parse(ref FormatCursor cursor, Worksheet2 sheet, int row, int column, ItemState mode, SpreadsheetGear.ReferenceStyle style, Worksheet2 baseSheet, CellRefContext.ParseState state, bool option1, bool option2, bool postProcess, bool option3)
	{
		return this.ParseTokens(ref cursor, sheet, row, column, mode, style, baseSheet, state, option1, option2, postProcess, option3);
	}

	internal BondFunctions.Expression ParseFormula(ref FormatCursor cursor, Worksheet2 sheet, int row, int column, SpreadsheetGear.ReferenceStyle style, Worksheet2 targetSheet, bool flag1, bool flag2)
	{
		return this.ParseReference(ref cursor, sheet, row, column, style, targetSheet, flag1, flag2);
	}

	internal BondFunctions.Expression ᜀ(ref FormatCursor cursor, Worksheet2 sheet, int row, int column, SpreadsheetGear.ReferenceStyle style, Worksheet2 targetSheet, bool flag1, bool flag2)
	{
		return this.ParseReference(ref cursor, sheet, row, column, style, targetSheet, flag1, flag2);
	}

	internal BondFunctions.Expression ParseFormula(ref FormatCursor cursor, Worksheet2 sheet, Range2 range, SpreadsheetGear.ReferenceStyle style)
	{
		return this.ParseMemArea(ref cursor, sheet, range, style);
	}

	internal BondFunctions.Expression ᜀ(ref FormatCursor cursor, Worksheet2 sheet, Range2 range, SpreadsheetGear.ReferenceStyle style)
	{
		return this.ParseMemArea(ref cursor, sheet, range, style);
	}

	internal BondFunctions.Expression ᜀ(Worksheet2 sheet, int index1, int index2, int row1, int column1, int row2, int column2, Cell firstCell, Cell lastCell, bool flag1, bool flag2, bool flag3, bool flag4)
	{
		return this.CreateDataTable(sheet, index1, index2, row1, column1, row2, column2, firstCell, lastCell, flag1, flag2, flag3, flag4);
	}

	/// <summary>A parse is over: what it tracked is let go (a failed parse ends itself).</summary>
	internal void ᜑ()
	{
		this.EndSession();
	}

	internal void EndParse()
	{
		this.EndSession();
	}

	internal void ReleaseParser()
	{
		this.EndSession();
	}

	internal BondFunctions.Expression Wrap(BondFunctions.Expression expression, ItemState mode, bool relaxed)
	{
		return this.FinishFormula(expression, mode, relaxed);
	}

	internal BondFunctions.Expression ᜀ(BondFunctions.Expression expression, ItemState mode, bool relaxed)
	{
		return this.FinishFormula(expression, mode, relaxed);
	}

	// ---- nodes ----

	internal BondFunctions.Expression ToExpression(BondFunctions.Expression expression)
	{
		return this.Intern(expression);
	}

	internal BondFunctions.Expression ToExpression(bool value)
	{
		return this.GetBoolNode(value);
	}

	internal BondFunctions.Expression RegisterNode(BondFunctions.Expression expression)
	{
		return this.Intern(expression);
	}

	internal BondFunctions.Expression ᜂ(BondFunctions.Expression expression)
	{
		return this.Intern(expression);
	}

	internal BondFunctions.Expression CreateNumber(double value)
	{
		return this.GetNumberNode(value);
	}

	internal BondFunctions.Expression ᜀ(ValueError error)
	{
		return this.GetErrorNode(error);
	}

	internal BondFunctions.Expression Add(BondFunctions.Expression left, BondFunctions.Expression right, int position)
	{
		return this.CreateAddition(left, right, position);
	}

	internal BondFunctions.Expression Subtract(BondFunctions.Expression left, BondFunctions.Expression right, int position)
	{
		return this.CreateArithmeticNode(left, right, position);
	}

	internal BondFunctions.Expression Multiply(BondFunctions.Expression left, BondFunctions.Expression right, int position)
	{
		return this.CreateBinaryNode(left, right, position);
	}

	internal BondFunctions.Expression Divide(BondFunctions.Expression left, BondFunctions.Expression right, int position)
	{
		return this.CreateDivision(left, right, position);
	}

	internal BondFunctions.Expression ᜀ(BondFunctions.Criteria.CriteriaOperator op, Worksheet2 sheet, int firstRow, bool firstRowRelative, int firstColumn, bool firstColumnRelative, int lastRow, bool lastRowRelative, int lastColumn, bool lastColumnRelative, ItemState mode)
	{
		return this.CreateArea(op, sheet, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, mode);
	}

	internal BondFunctions.Expression ᜀ(BondFunctions.Criteria.CriteriaOperator op, BondFunctions.AreaReference area, int firstRow, bool firstRowRelative, int firstColumn, bool firstColumnRelative, int lastRow, bool lastRowRelative, int lastColumn, bool lastColumnRelative, ItemState mode)
	{
		return this.CreateArea3d(op, area, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, mode);
	}

	// ---- evaluation and calculation ----

	internal BondFunctions.Operand Evaluate(Worksheet2 sheet, BondFunctions.Expression expression, int row, int column, bool finish)
	{
		return this.EvaluateFormula(sheet, expression, row, column, finish);
	}

	internal BondFunctions.Operand ᜀ(Worksheet2 sheet, BondFunctions.Expression expression, int row, int column, bool finish)
	{
		return this.EvaluateFormula(sheet, expression, row, column, finish);
	}

	internal BondFunctions.Operand ResolveOperand(Worksheet2 sheet, BondFunctions.Expression expression, int row, int column, bool finish)
	{
		return this.EvaluateFormula(sheet, expression, row, column, finish);
	}

	internal BondFunctions.Expression CreateAreaRangeNode(BondFunctions.Criteria.CriteriaOperator op, Worksheet2 sheet, int firstRow, bool firstRowRelative, int firstColumn, bool firstColumnRelative, int lastRow, bool lastRowRelative, int lastColumn, bool lastColumnRelative, ItemState mode)
	{
		return this.CreateArea(op, sheet, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, mode);
	}

	internal BondFunctions.Expression CreateAreaRangeNode(BondFunctions.Criteria.CriteriaOperator op, BondFunctions.AreaReference area, int firstRow, bool firstRowRelative, int firstColumn, bool firstColumnRelative, int lastRow, bool lastRowRelative, int lastColumn, bool lastColumnRelative, ItemState mode)
	{
		return this.CreateArea3d(op, area, firstRow, firstRowRelative, firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, mode);
	}

	/// <summary>
	/// A relocation of references over the whole set: besides the sheets' chains, the formula
	/// blocks still waiting on the engine's queues are rewritten.
	/// </summary>
	internal void AddRelocator(BondFunctions.NodeVisitor visitor)
	{
		this.mainQueue.Accept(visitor);
		this.deferredQueue.Accept(visitor);
	}

	/// <summary>The address a HYPERLINK formula at row, column links to (null when it is an error).</summary>
	internal string GetHyperlinkAddress(Worksheet2 sheet, BondFunctions.Expression formula, int row, int column)
	{
		while (!formula.IsHyperlink() && formula.ChildCount() == 1)
		{
			formula = formula.GetChild(0);
		}
		if (!formula.IsHyperlink() || formula.ChildCount() == 0)
		{
			return null;
		}
		return this.EvaluateToText(sheet, formula.GetChild(0), row, column);
	}

	/// <summary>A formula block has new cells: it is calculated at the next pass.</summary>
	internal void MarkDirty(int block)
	{
		this.MarkQueued(block);
	}

	internal void ᜀ(int block)
	{
		this.MarkQueued(block);
	}

	/// <summary>The cells of chains moved: each is calculated again at the next pass.</summary>
	internal void ᜀ(CellChain[] chains)
	{
		if (chains == null)
		{
			return;
		}
		for (int i = 0; i < chains.Length; i++)
		{
			if (chains[i] != null)
			{
				chains[i].SetFlag(false);
			}
		}
		this.MarkAncestorsEnabled();
	}

	internal void SetCalculationNeeded(bool all)
	{
		this.RequestRecalculation(all);
	}

	internal void Invalidate(bool all)
	{
		this.RequestRecalculation(all);
	}

	/// <summary>
	/// What formulas looked up by name (a sheet's name in INDIRECT text): after a rename they are
	/// calculated again (Invalidate).
	/// </summary>
	internal CalculationEngine NameIndex
	{
		get { return this; }
	}

	/// <summary>A workbook joined the set: its formulas are calculated at the next refresh.</summary>
	internal void ᜋ()
	{
		this.MarkInvalidated();
	}
}
