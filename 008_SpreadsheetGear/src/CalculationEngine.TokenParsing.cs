/*
 * Parses formula text into an expression tree, then evaluates cells against per-evaluation state.
 * CellRefContext reads tokens (references, function names, quoted strings) and folds operands on a
 * node stack by operator level, using OperatorInfo to map operator codes to their text and kind.
 * EvaluationContext hands out an evaluation state per thread, renting a separate one when the
 * caller is not the owning thread. EvalState keeps the cursor, error and frame state for one
 * evaluation, lazily builds parsed name tables, wraps inverse trigonometric functions so bad
 * results become spreadsheet errors, and drives recalculation of a dirty cell and the chains that
 * depend on it.
 */
using System;
using System.Collections.Generic;
using System.Threading;

internal sealed partial class CalculationEngine : CalcBase {
internal partial struct CellRefContext
{
	/// <summary>
	/// Folds one operator level onto the node stack and leaves one combined node on top. A level
	/// equal to depth means a prefix operator; otherwise the left operand is parsed one level down,
	/// or by EmitNextNode at level 0, then binary and postfix operators of this level are folded
	/// in. Returns false on any parse failure, and the stack is then left as it stood at the
	/// failure.
	/// </summary>
	internal bool TryParseLevel(int level)
	{
		if (depth == level)
		{
			// The operator and argument count are captured before ParseOperand moves past the
			// operator, because currentOp and argCount then describe the next token.
			BondFunctions.Criteria.CriteriaOperator op = currentOp;
			int count = argCount;
			// Recursing at the same level lets prefix operators stack, so "--5" negates a node
			// that was already negated.
			if (ParseOperand() && TryParseLevel(level))
			{
				// Operand conversion may change parseState and hasError, so both are saved and
				// restored and the conversion does not alter the state left by parsing.
				ChannelIndex savedState = parseState;
				bool savedError = hasError;
				AdjustFlags(op);
				BondFunctions.Expression.ConvertOperandType(ref this, ref nodeStack[nodeCount]);
				hasError = savedError;
				parseState = savedState;
				BondFunctions.Expression node = nodeStack[nodeCount];
				if (op == BondFunctions.Criteria.CriteriaOperator.Negate)
				{
					// A literal directly after the operator is folded into a constant: "-5" with
					// count 0 turns the number node's value into -5 with no wrapper node. A value
					// of 0 or below is wrapped in a NegateNode instead.
					if (count == 0 && node is BondFunctions.NumberExpr)
					{
						BondFunctions.NumberExpr number = (BondFunctions.NumberExpr)node;
						if (number.GetValue() > 0.0)
						{
							number.SetValue(-number.GetValue());
						}
						else
						{
							node = new BondFunctions.NegateNode(node);
						}
					}
					else if (node is BondFunctions.IntNode)
					{
						BondFunctions.IntNode integer = (BondFunctions.IntNode)node;
						// A zero integer node is left as it is, because its negation has the same
						// value. A nonzero one becomes a negated number constant only when count
						// is 0.
						if (integer.GetValue() != 0)
						{
							if (count == 0)
							{
								node = new BondFunctions.NumberExpr(-integer.GetValue());
							}
							else
							{
								node = new BondFunctions.NegateNode(node);
							}
						}
					}
					else
					{
						node = new BondFunctions.NegateNode(node);
					}
				}
				else
				{
					// Any prefix operator other than Negate is wrapped as unary plus; the table
					// holds only these two prefix codes.
					node = new BondFunctions.UnaryPlusNode(node);
				}
				nodeStack[nodeCount] = node;
				// The result replaces the operand in the same stack slot, so the stack depth does
				// not change.
				AppendShift(count);
				return true;
			}
			return false;
		}
		if (!((level == 0) ? EmitNextNode() : TryParseLevel(level - 1)))
		{
			return false;
		}
		// Each pass consumes one operator of this level and folds it into the node to its left,
		// which makes the level left-associative: "1-2-3" is built as (1-2) and then (1-2)-3.
		while (depth == level)
		{
			if (currentOp != BondFunctions.Criteria.CriteriaOperator.Percent)
			{
				BondFunctions.Criteria.CriteriaOperator op = currentOp;
				int count = argCount;
				// The right operand is parsed one level down, so it only takes operators that bind
				// tighter than this level.
				if (!ParseOperand() || !((level == 0) ? EmitNextNode() : TryParseLevel(level - 1)))
				{
					return false;
				}
				ChannelIndex savedState = parseState;
				bool savedError = hasError;
				AdjustFlags(op);
				BondFunctions.Expression.ConvertOperandType(ref this, ref nodeStack[nodeCount]);
				// Both operands are converted; the pre-decrement pops the right operand, leaving
				// the left at nodeCount and the right at nodeCount + 1. The combined node then
				// overwrites the left slot.
				BondFunctions.Expression.ConvertOperandType(ref this, ref nodeStack[--nodeCount]);
				hasError = savedError;
				parseState = savedState;
				switch (op)
				{
				case BondFunctions.Criteria.CriteriaOperator.Add:
					nodeStack[nodeCount] = calculator.CreateAddNode(nodeStack[nodeCount], nodeStack[nodeCount + 1], nodeCount);
					break;
				case BondFunctions.Criteria.CriteriaOperator.ᜄ:
					nodeStack[nodeCount] = calculator.CreateArithmeticNode(nodeStack[nodeCount], nodeStack[nodeCount + 1], nodeCount);
					break;
				case BondFunctions.Criteria.CriteriaOperator.Multiply:
					nodeStack[nodeCount] = calculator.CreateBinaryNode(nodeStack[nodeCount], nodeStack[nodeCount + 1], nodeCount);
					break;
				case BondFunctions.Criteria.CriteriaOperator.Divide:
					nodeStack[nodeCount] = calculator.CreateDivideNode(nodeStack[nodeCount], nodeStack[nodeCount + 1], nodeCount);
					break;
				case BondFunctions.Criteria.CriteriaOperator.Power:
					nodeStack[nodeCount] = calculator.CreatePowerNode(nodeStack[nodeCount], nodeStack[nodeCount + 1], nodeCount);
					break;
				case BondFunctions.Criteria.CriteriaOperator.Concat:
					// Concatenation builds its node directly, so room for its two operands is
					// reserved with the calculator first; the other binary operators pass
					// nodeCount to the calculator's factory methods.
					calculator.ReserveNodes(nodeCount, 2);
					nodeStack[nodeCount] = new BondFunctions.ConcatNode(nodeStack[nodeCount], nodeStack[nodeCount + 1]);
					break;
				case BondFunctions.Criteria.CriteriaOperator.Less:
					nodeStack[nodeCount] = calculator.CreateComparisonNode<BondFunctions.LessNode>(BondFunctions.Criteria.CriteriaOperator.Less, nodeStack[nodeCount], nodeStack[nodeCount + 1], nodeCount);
					break;
				case BondFunctions.Criteria.CriteriaOperator.LessOrEqual:
					nodeStack[nodeCount] = calculator.CreateComparisonNode<BondFunctions.LessOrEqualNode>(BondFunctions.Criteria.CriteriaOperator.LessOrEqual, nodeStack[nodeCount], nodeStack[nodeCount + 1], nodeCount);
					break;
				case BondFunctions.Criteria.CriteriaOperator.ᜋ:
					nodeStack[nodeCount] = calculator.CreateComparisonNode<BondFunctions.EqualNode>(BondFunctions.Criteria.CriteriaOperator.ᜋ, nodeStack[nodeCount], nodeStack[nodeCount + 1], nodeCount);
					break;
				case BondFunctions.Criteria.CriteriaOperator.ᜌ:
					nodeStack[nodeCount] = calculator.CreateComparisonNode<BondFunctions.GreaterOrEqualNode>(BondFunctions.Criteria.CriteriaOperator.ᜌ, nodeStack[nodeCount], nodeStack[nodeCount + 1], nodeCount);
					break;
				case BondFunctions.Criteria.CriteriaOperator.ᜍ:
					nodeStack[nodeCount] = calculator.CreateComparisonNode<BondFunctions.GreaterNode>(BondFunctions.Criteria.CriteriaOperator.ᜍ, nodeStack[nodeCount], nodeStack[nodeCount + 1], nodeCount);
					break;
				case BondFunctions.Criteria.CriteriaOperator.NotEqual:
					nodeStack[nodeCount] = calculator.CreateComparisonNode<BondFunctions.NotEqualNode>(BondFunctions.Criteria.CriteriaOperator.NotEqual, nodeStack[nodeCount], nodeStack[nodeCount + 1], nodeCount);
					break;
				case BondFunctions.Criteria.CriteriaOperator.Intersect:
					// The three reference operators are accepted only when BothOperandsEmpty
					// returns true; otherwise the whole parse fails.
					if (!BothOperandsEmpty())
					{
						return false;
					}
					nodeStack[nodeCount] = new BondFunctions.IntersectionNode(BondFunctions.Criteria.CriteriaOperator.ᜧ, nodeStack[nodeCount], nodeStack[nodeCount + 1]);
					break;
				case BondFunctions.Criteria.CriteriaOperator.ᜐ:
					if (!BothOperandsEmpty())
					{
						return false;
					}
					nodeStack[nodeCount] = new BondFunctions.ReferenceNode2(BondFunctions.Criteria.CriteriaOperator.ᜧ, nodeStack[nodeCount], nodeStack[nodeCount + 1]);
					break;
				case BondFunctions.Criteria.CriteriaOperator.ᜑ:
					if (!BothOperandsEmpty())
					{
						return false;
					}
					nodeStack[nodeCount] = new BondFunctions.RangeNode(BondFunctions.Criteria.CriteriaOperator.ᜧ, nodeStack[nodeCount], nodeStack[nodeCount + 1]);
					break;
				// An operator code with no case here stops the parse with failure and folds
				// nothing.
				default:
					return false;
				}
				AppendShift(count);
			}
			else
			{
				// Percent is postfix and takes no right operand: the top node is converted with
				// the same save and restore, wrapped in a PercentNode, and the next operator is
				// read at once so the loop can test it.
				ChannelIndex percentState = parseState;
				bool percentError = hasError;
				AdjustFlags(currentOp);
				BondFunctions.Expression.ConvertOperandType(ref this, ref nodeStack[nodeCount]);
				hasError = percentError;
				parseState = percentState;
				nodeStack[nodeCount] = new BondFunctions.PercentNode(nodeStack[nodeCount]);
				AppendShiftCurrent();
				if (!ParseOperator())
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Pushes a reference to an external book together with a defined name found under the scanned
	/// prefix. The name is created if the book lacks it, and the area and the name are both
	/// registered with the calculator's session.
	/// </summary>
	private void EmitReference()
	{
		BondFunctions.ResolvedRef resolved;
		// With a validation error, the book is resolved by book name alone; otherwise by a key
		// made of sheet name and book name.
		if (HasValidationError)
		{
			resolved = book.GetExternalReference(refScanner.bookName, false);
		}
		else
		{
			BondFunctions.ExternalBookKey key = new BondFunctions.ExternalBookKey(refScanner.sheetName, refScanner.bookName);
			resolved = book.GetExternalReferences().Resolve(key);
		}
		BondFunctions.AreaReference area = book.GetAreaReferences().Create(resolved, null, null, false);
		calculator.Session.Track(area);
		BondFunctions.DefinedName.DefinedNameCollection names = resolved.GetDefinedNames();
		// Index 0 is passed to both the lookup and the add, so the created entry is the one a
		// later lookup with the same prefix finds.
		BondFunctions.DefinedName name = names.LookupEntry(0, refScanner.sheetPrefix);
		if (name == null)
		{
			name = names.AddEntry(0, refScanner.sheetPrefix, null, null, (BondFunctions.DefinedName.NameFlags)32738);
		}
		calculator.Session.Track(name);
		BondFunctions.Expression[] stack = nodeStack;
		// nodeCount is incremented before the store, so the new node becomes the top of the stack.
		int index = ++nodeCount;
		stack[index] = new BondFunctions.AreaReferenceNode(BondFunctions.Criteria.CriteriaOperator.ᜮ, area, name, null, null);
	}

	/// <summary>
	/// Accepts the scanned identifier as a function name only when the default operator table knows
	/// it and its code is 379 or less. It records the entry in callInfo for the argument parser.
	/// </summary>
	private bool TryLookupFunction()
	{
		BondFunctions.FunctionEntry entry = CalculationEngine.DefaultOperator.Lookup(refScanner.sheetPrefix);
		if (entry != null && entry.Code <= 379)
		{
			callInfo = entry;
			// A function whose minimum and maximum argument counts are equal is marked
			// fixed-argument; for example, a function with min 1 and max 1 is fixed, while min 1
			// and max 3 is variable.
			currentOp = ((entry.MinArgs == entry.MaxArgs) ? BondFunctions.Criteria.CriteriaOperator.FixedArgsFunction : BondFunctions.Criteria.CriteriaOperator.VariableArgsFunction);
			return true;
		}
		return false;
	}

	private bool TryReadToken()
	{
		// The scanner is reset before each read, so no sheet, book or prefix text from the
		// previous token is carried over.
		refScanner = default(ParsedReference);
		currentOp = refScanner.ParseReference(HostBook, ref input, baseRow, argIndex, refStyle, allowNames);
		// ParseReference returns operator code 0 when the input is not a reference or name, and
		// the method then reports no token.
		if (currentOp != 0)
		{
			// When Reference is Option1 and a sheet was named but not yet resolved, the reference
			// is resolved against baseCell, and its code is remapped: a cell reference becomes ᜯ
			// and any other reference becomes ᜰ.
			if (Reference == ItemState.Option1 && refScanner.IsSheetSet() && !refScanner.IsResolved && !flagB)
			{
				refScanner.ResolveFrom(baseCell);
				if (currentOp == BondFunctions.Criteria.CriteriaOperator.CellReference)
				{
					currentOp = BondFunctions.Criteria.CriteriaOperator.ᜯ;
				}
				else
				{
					currentOp = BondFunctions.Criteria.CriteriaOperator.ᜰ;
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Reads a double-quoted text literal into nextValue. It returns false when the text is
	/// unterminated or longer than 255 characters.
	/// </summary>
	private bool TryReadString()
	{
		// Skips the opening quote; start then marks the first character of the content.
		input.Advance();
		int start = input.Position();
		bool hasQuotes = false;
		while (true)
		{
			char c = input.Current();
			switch (c)
			{
			case '"':
			{
				input.Advance();
				// A doubled quote inside the literal stands for one quote character. Both are
				// skipped and the text is flagged for the unescaping pass below.
				if (input.Current() == '"')
				{
					input.Advance();
					hasQuotes = true;
					continue;
				}
				// After the closing quote is passed, Position() is one beyond it, so subtracting 1
				// ends the slice just before the closing quote.
				nextValue = new FormatCursor(ref input, start, input.Position() - 1);
				// Unescaping copies each character and skips the second of each quote pair. Raw
				// content a""b becomes a"b, three characters, and the 255 limit is checked on that
				// unescaped length.
				if (hasQuotes)
				{
					CharBuffer text = CharBuffer.EmptyText;
					while (!nextValue.AtEnd())
					{
						text.Append(nextValue.Current());
						if (nextValue.Current() == '"')
						{
							nextValue.Advance();
						}
						nextValue.Advance();
					}
					nextValue = new FormatCursor(input.GetCodeMap(), text);
				}
				if (nextValue.Length() > 255)
				{
					return false;
				}
				currentOp = BondFunctions.Criteria.CriteriaOperator.Text;
				return true;
			}
			// Reaching the terminating null before a closing quote means the string is
			// unterminated.
			case '\0':
				return false;
			}
			input.Advance();
		}
	}
	/// <summary>
	/// Describes one operator: its code, its display text (null for operands) and whether it is
	/// prefix, postfix, binary or an operand.
	/// </summary>
	internal sealed class OperatorInfo
	{
		internal enum OperatorKind
		{
			None,
			Prefix,
			Postfix,
			Binary,
			Separator,
			Operand,
			Function
		}

		private BondFunctions.Criteria.CriteriaOperator opCode;

		private string token;

		private OperatorKind kind;

		/// <summary>
		/// ForOpCode indexes this table by the numeric value of the operator code, so each entry
		/// must sit at the position equal to its code. Null slots yield null. "+" and "-" each
		/// appear twice, once as binary and once as prefix, told apart by code.
		/// </summary>
		private static readonly OperatorInfo[] operatorTable = new OperatorInfo[]
		{
			null,
			new OperatorInfo(null, OperatorKind.Operand, BondFunctions.Criteria.CriteriaOperator.Literal),
			new OperatorInfo(null, OperatorKind.Operand, BondFunctions.Criteria.CriteriaOperator.Variable),
			new OperatorInfo("+", OperatorKind.Binary, BondFunctions.Criteria.CriteriaOperator.Add),
			new OperatorInfo("-", OperatorKind.Binary, BondFunctions.Criteria.CriteriaOperator.ᜄ),
			new OperatorInfo("*", OperatorKind.Binary, BondFunctions.Criteria.CriteriaOperator.Multiply),
			new OperatorInfo("/", OperatorKind.Binary, BondFunctions.Criteria.CriteriaOperator.Divide),
			new OperatorInfo("^", OperatorKind.Binary, BondFunctions.Criteria.CriteriaOperator.Power),
			new OperatorInfo("&", OperatorKind.Binary, BondFunctions.Criteria.CriteriaOperator.Concat),
			new OperatorInfo("<", OperatorKind.Binary, BondFunctions.Criteria.CriteriaOperator.Less),
			new OperatorInfo("<=", OperatorKind.Binary, BondFunctions.Criteria.CriteriaOperator.LessOrEqual),
			new OperatorInfo("=", OperatorKind.Binary, BondFunctions.Criteria.CriteriaOperator.ᜋ),
			new OperatorInfo(">=", OperatorKind.Binary, BondFunctions.Criteria.CriteriaOperator.ᜌ),
			new OperatorInfo(">", OperatorKind.Binary, BondFunctions.Criteria.CriteriaOperator.ᜍ),
			new OperatorInfo("<>", OperatorKind.Binary, BondFunctions.Criteria.CriteriaOperator.NotEqual),
			new OperatorInfo(" ", OperatorKind.Binary, BondFunctions.Criteria.CriteriaOperator.Intersect),
			null,
			new OperatorInfo(":", OperatorKind.Binary, BondFunctions.Criteria.CriteriaOperator.ᜑ),
			new OperatorInfo("+", OperatorKind.Prefix, BondFunctions.Criteria.CriteriaOperator.UnaryPlus),
			new OperatorInfo("-", OperatorKind.Prefix, BondFunctions.Criteria.CriteriaOperator.Negate),
			new OperatorInfo("%", OperatorKind.Postfix, BondFunctions.Criteria.CriteriaOperator.Percent)
		};

		internal OperatorInfo(string text, OperatorKind operatorKind, BondFunctions.Criteria.CriteriaOperator code)
		{
			token = text;
			kind = operatorKind;
			opCode = code;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal BondFunctions.Criteria.CriteriaOperator OpCode()
		{
			return opCode;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal string Token()
		{
			return token;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal OperatorKind Kind()
		{
			return kind;
		}

		/// <summary>
		/// Returns the engine's RefResolver for ᜐ and a table entry for every other code. An
		/// unknown code past the end of the table throws an index exception.
		/// </summary>
		internal static OperatorInfo ForOpCode(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator code)
		{
			if (code != BondFunctions.Criteria.CriteriaOperator.ᜐ)
			{
				return operatorTable[(int)code];
			}
			return engine.RefResolver;
		}
	}

	/// <summary>
	/// ReadWrite has value 3, the bitwise combination of Read (1) and Write (2).
	/// </summary>
	internal enum ParseState : byte
	{
		None,
		Read,
		Write,
		ReadWrite
	}
}

internal partial class EvaluationContext
{
	internal EvalState Context;

	internal EvaluationContext Parent;

	/// <summary>
	/// Each context owns one EvalState, which holds a back reference to this context.
	/// </summary>
	internal EvaluationContext(CalculationEngine engine)
	{
		Context = new EvalState(engine, this);
	}

	/// <summary>
	/// The owning thread gets this context itself; any other thread gets a rented one from the
	/// engine. The result must later be passed to Release on the same instance.
	/// </summary>
	internal EvaluationContext Acquire()
	{
		if (Context.OwningThread != Thread.CurrentThread)
		{
			return Context.Engine.RentContext();
		}
		return this;
	}

	/// <summary>
	/// Returns a rented context to the engine; passing this context itself is a no-op, which pairs
	/// with Acquire handing it back unchanged.
	/// </summary>
	internal void Release(EvaluationContext context)
	{
		if (context != this)
		{
			Context.Engine.ReturnContext(context);
		}
	}
}

internal partial struct EvalState
{
	internal Calculation2.CellCalculation Cursor;

	internal Calculation2.Cursor2 CursorInfo;

	private int baseIndex;

	private int currentRow;

	internal int MinIndex;

	internal int MaxIndex;

	internal int FirstIndex;

	internal int LastIndex;

	internal RangeAccumulator RangeState;

	private Worksheet2 sheetRef;

	private CellChain currentNode;

	/// <summary>
	/// Objects visited on the current evaluation path, used by TryAddVisited to detect revisits.
	/// </summary>
	private List<object> visitStack;

	internal int EvalDepth;

	internal int Counter;

	internal int RecursionLevel;

	internal int FnNesting;

	internal int TokenIndex;

	internal int TokenCount;

	internal bool HasResult;

	/// <summary>
	/// Holds only the first error raised; SetError ignores later ones while this is not None.
	/// </summary>
	private SpreadsheetGear.ValueError errorValue;

	private int errorCount;

	internal bool IsDirty;

	internal bool IsCalculating;

	internal bool IsTracing;

	internal int OperationCount;

	/// <summary>
	/// Starts at -1 in the constructor.
	/// </summary>
	internal int PendingIndex;

	internal int SaveDepth;

	internal int ArrayDepth;

	internal FrameMarker TokenFrame;

	internal CellChain PendingNode;

	private bool hasRecalc;

	private bool hasSpill;

	private bool hasPendingUpdate;

	private object[] pooledArgs;

	private int poolIndex;

	internal const int MaxStackDepth = 32767;

	internal readonly CalcEngine Book;

	internal Calculation2.CellCalculation SavedCursor;

	internal DateValue SavedPosition;

	internal Range2 CurrentValue;

	internal Worksheet2 CurrentSheet;

	internal bool IsReadOnly;

	internal readonly CalculationEngine Engine;

	internal readonly EvaluationContext EngineHandle;

	internal BondFunctions.FormulaValue FormulaResult;

	internal BondFunctions.Criteria.FormulaWriter TokenKind;

	internal NumberFormat2.RenderState NameSet;

	internal int Sequence;

	internal bool NeedsUpdate;

	internal readonly RangeShape.Buffer ResultBuffer;

	internal bool IsCancelled;

	internal int InitialBufferSize;

	internal Calculation2.CellCalculation CursorCopy;

	internal BondFunctions.ReferenceNode LastOperand;

	internal double Accumulator;

	internal double TempValue;

	internal double LastValue;

	internal Range2[] ValueArray;

	internal SpreadsheetGear.ReferenceStyle RefStyle;

	internal CharBuffer FormulaBuilder;

	internal bool IsR1C1;

	internal BondFunctions.Operand StackFrame;

	internal BondFunctions.Criteria.FormulaWriter PreviousToken;

	internal bool HasPendingToken;

	internal bool IsLocked;

	internal const int MaxArgumentCount = 509;

	private Action<EvaluationContext> OnRelease;

	private Func<EvaluationContext> OnAcquire;

	internal Thread OwningThread;

	private CacheEntry cacheEntry;

	private const double RoundingFactor = 1.34217728E+08;

	private NumberFormat2 nameCache;

	internal CharBuffer ParsedFormat;

	internal NumberFormat2.RenderState FormattedText;

	private NumberFormat2 textFormat;

	private CellEntry[] cellEntries;

	private int cellCount;

	private int cellCapacity;

	private Binding cacheFrame;

	private BondFunctions.ResolvedRef dependencyNode;

	private global::EvaluationContext workbookRef;

	private ScratchBuffer scratchPool;

	private BondFunctions.ReferenceNode scratchOperand;

	private bool hasNames;

	private NumberFormat2 rowNames;

	private global::EvaluationContext activeBook;

	private double lastResult;

	private HashAccumulator hashState;

	/// <summary>
	/// Static and shared by all instances; each constructor increments it and mixes the new value
	/// into that instance's hash seed.
	/// </summary>
	private static int instanceCounter;

	private BondFunctions.Expression[] operandStack;

	private int operandCount;

	private int operandLimit;

	private NumberFormat2 columnNames;

	private BondFunctions.Operand[] frames;

	private int frameIndex;

	private int frameMark;

	/// <summary>
	/// Sets every field to an idle state: no cursor, sheet or book bound, no error, frameIndex -1
	/// and frames null. A frame array must be installed before GetCurrentFrame or the name-table
	/// builders are used.
	/// </summary>
	internal EvalState(CalculationEngine engine, EvaluationContext handle)
	{
		Engine = engine;
		EngineHandle = handle;
		IsReadOnly = false;
		Book = engine.Book;
		MinIndex = MaxIndex = 0;
		IsCalculating = false;
		IsTracing = false;
		PendingIndex = -1;
		cacheEntry = null;
		OnAcquire = null;
		OnRelease = null;
		OwningThread = null;
		poolIndex = 0;
		pooledArgs = emptyArgs;
		SaveDepth = 0;
		PendingNode = null;
		OperationCount = 0;
		Cursor = default(Calculation2.CellCalculation);
		CursorInfo = default(Calculation2.Cursor2);
		SavedCursor = Calculation2.CellCalculation.Create();
		Counter = FnNesting = 0;
		nameCache = null;
		IsDirty = false;
		currentRow = 0;
		cellEntries = null;
		cellCount = 0;
		cellCapacity = 0;
		currentNode = null;
		dependencyNode = null;
		cacheFrame = null;
		baseIndex = 0;
		workbookRef = null;
		sheetRef = null;
		scratchPool = null;
		scratchOperand = null;
		SavedPosition = default(DateValue);
		CurrentValue = default(Range2);
		CurrentSheet = null;
		hasNames = false;
		FormulaResult = default(BondFunctions.FormulaValue);
		errorValue = SpreadsheetGear.ValueError.None;
		errorCount = 0;
		TokenKind = default(BondFunctions.Criteria.FormulaWriter);
		rowNames = null;
		NameSet = default(NumberFormat2.RenderState);
		NameSet.Clear();
		visitStack = new List<object>();
		Sequence = 0;
		hasRecalc = hasPendingUpdate = hasSpill = false;
		ArrayDepth = 0;
		NeedsUpdate = false;
		ResultBuffer = new RangeShape.Buffer();
		IsCancelled = false;
		lastResult = 0.0;
		InitialBufferSize = 1024;
		CursorCopy = Calculation2.CellCalculation.Create();
		Accumulator = TempValue = LastValue = 0.0;
		RangeState = default(RangeAccumulator);
		LastOperand = null;
		TokenFrame = default(FrameMarker);
		hashState = new HashAccumulator();
		// The hash seed combines the engine's base hash, a tick seed and a per-instance counter,
		// so two states created for the same engine start from different seeds.
		hashState.Add(HashUtil.CombineThree(engine.GetBaseHashCode(), TickSource.Seed(), ++instanceCounter));
		ValueArray = null;
		RefStyle = SpreadsheetGear.ReferenceStyle.A1;
		LastIndex = FirstIndex = 0;
		EvalDepth = RecursionLevel = 0;
		TokenCount = TokenIndex = 0;
		HasResult = false;
		operandStack = null;
		operandCount = 0;
		operandLimit = 0;
		columnNames = null;
		frames = null;
		frameIndex = -1;
		frameMark = 0;
		maxRecursions = 0;
		MaxChange = 0.0;
		ParsedFormat = CharBuffer.EmptyText;
		FormattedText = default(NumberFormat2.RenderState);
		textFormat = null;
		FormulaBuilder = CharBuffer.EmptyText;
		IsR1C1 = false;
		StackFrame = new BondFunctions.Operand();
		activeBook = null;
		PreviousToken = default(BondFunctions.Criteria.FormulaWriter);
		HasPendingToken = false;
		IsLocked = false;
	}

	/// <summary>
	/// Returns false when the same object is already on the path, comparing by reference, so a
	/// repeat visit can be refused. The scan is linear in path length.
	/// </summary>
	internal bool TryAddVisited(object item)
	{
		for (int index = 0; index < visitStack.Count; index++)
		{
			if (visitStack[index] == item)
			{
				return false;
			}
		}
		visitStack.Add(item);
		return true;
	}

	/// <summary>
	/// Pops the most recently added entry without looking at the argument, so calls must undo
	/// TryAddVisited in reverse order.
	/// </summary>
	internal void RemoveLastVisited(object item)
	{
		visitStack.RemoveAt(visitStack.Count - 1);
	}

	/// <summary>
	/// Parses, once, the locale's format code 7 into a name table and returns the cached table on
	/// later calls.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal NumberFormat2 BuildNameTable()
	{
		if (nameCache != null)
		{
			return nameCache;
		}
		nameCache = new NumberFormat2();
		GetBookContext().WriteFormatCode(ref FormulaBuilder, 7);
		// Only the first '_' is checked: when it is directly followed by ')', that two-character
		// pair is deleted before parsing; any later pair is kept.
		int index = FormulaBuilder.IndexOf('_', 0);
		if (index >= 0 && index + 1 < FormulaBuilder.Length() && FormulaBuilder.CharAt(index + 1) == ')')
		{
			FormulaBuilder.Remove(index, 2);
		}
		FormatCursor cursor = new FormatCursor(GetBookContext(), FormulaBuilder);
		// hql and hqh bracket the parse into the current frame's text.
		hql();
		nameCache.Parse(Book, ref cursor, ref GetCurrentFrame().Text, false);
		hqh();
		return nameCache;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetCurrentRow()
	{
		return currentRow;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetCurrentRow(int row)
	{
		currentRow = row;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Calculation2.CellNode[] GetCellArray()
	{
		return Book.GetCellBlocks();
	}

	/// <summary>
	/// Binds the cursor to a cell in the given calculation. The base index and first index both
	/// become the cell index, and the last index and current row both take the calculation's
	/// contextId.
	/// </summary>
	internal void BindCell(Calculation2 context, int index)
	{
		Cursor.ᜀ(context, index);
		sheetRef = context.context;
		currentNode = Cursor.hek();
		FirstIndex = baseIndex = index;
		LastIndex = currentRow = context.contextId;
	}

	/// <summary>
	/// Moves the cursor to its next cell and refreshes base and first index and the current chain;
	/// the sheet and last index are kept.
	/// </summary>
	internal void AdvanceCell()
	{
		Cursor.heo();
		FirstIndex = baseIndex = Cursor.GetIndex();
		currentNode = Cursor.hek();
	}

	/// <summary>
	/// currentRow and LastIndex are both set from cell.Column().
	/// </summary>
	internal void AttachCursor(Calculation2.CellCalculation cell)
	{
		Cursor = cell;
		sheetRef = cell.hen();
		currentNode = cell.hek();
		FirstIndex = baseIndex = cell.GetIndex();
		LastIndex = currentRow = cell.Column();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal CellChain GetCurrentNode()
	{
		return currentNode;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetCurrentNode(CellChain node)
	{
		currentNode = node;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetBaseIndex()
	{
		return baseIndex;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetBaseIndex(int index)
	{
		baseIndex = index;
	}

	/// <summary>
	/// Requires frames to be set and frameIndex to be valid; with the constructor's -1 this would
	/// index out of range.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal BondFunctions.Operand GetCurrentFrame()
	{
		return GetFrames()[GetFrameIndex()];
	}

	/// <summary>
	/// The bound sheet's workbook decides the date system; with no sheet the calculation book set
	/// by SetCalcBook is used, so one of the two must be set.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsDate1904()
	{
		if (sheetRef != null)
		{
			return sheetRef.Context.Date1904;
		}
		return GetCalcBook().Date1904;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal global::EvaluationContext GetCalcBook()
	{
		return workbookRef;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetCalcBook(global::EvaluationContext book)
	{
		workbookRef = book;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal global::EvaluationContext GetSheetBook()
	{
		return GetSheet().Context;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Worksheet2 GetSheet()
	{
		return sheetRef;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetSheet(Worksheet2 sheet)
	{
		sheetRef = sheet;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal BondFunctions.ResolvedRef GetDependencyNode()
	{
		return dependencyNode;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetDependencyNode(BondFunctions.ResolvedRef node)
	{
		dependencyNode = node;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Binding GetCacheFrame()
	{
		return cacheFrame;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetCacheFrame(Binding frame)
	{
		cacheFrame = frame;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetErrorCount()
	{
		return errorCount;
	}

	internal void IncrementErrorCount()
	{
		errorCount++;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SpreadsheetGear.ValueError GetError()
	{
		return errorValue;
	}

	/// <summary>
	/// First error wins: once an error is recorded, later calls do nothing until it is cleared.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal void SetError(SpreadsheetGear.ValueError error)
	{
		if (errorValue == SpreadsheetGear.ValueError.None)
		{
			errorValue = error;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasRecalc()
	{
		return hasRecalc;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasSpill()
	{
		return hasSpill;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal NumberFormat2 GetRowNames()
	{
		if (rowNames != null)
		{
			return rowNames;
		}
		rowNames = new NumberFormat2();
		GetBookContext().WriteFormatCode(ref FormulaBuilder, 4);
		FormatCursor cursor = new FormatCursor(GetBookContext(), FormulaBuilder);
		hql();
		rowNames.Parse(Book, ref cursor, ref GetCurrentFrame().Text, false);
		hqh();
		return rowNames;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsCalcSuspended()
	{
		return Book.IsBackgroundCalcRequested();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasPendingUpdate()
	{
		return hasPendingUpdate;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasError()
	{
		return errorValue != SpreadsheetGear.ValueError.None;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasNoError()
	{
		return errorValue == SpreadsheetGear.ValueError.None;
	}

	/// <summary>
	/// A bound cache frame supplies its own code map; otherwise the book locale is used.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal CodeMap GetFormulaContext()
	{
		if (cacheFrame != null)
		{
			return cacheFrame.GetCodeMap();
		}
		return Book.GetLocale();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal CodeMap GetBookContext()
	{
		return Book.GetLocale();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double GetLastResult()
	{
		return lastResult;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetLastResult(double value)
	{
		lastResult = value;
	}

	/// <summary>
	/// In 1904 mode 1462 days are subtracted, the offset between the two date systems. A time stamp
	/// of 45000 is returned as 43538.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal double GetDate1900Serial()
	{
		Engine.RefreshClock();
		if (!IsDate1904())
		{
			return Engine.timeStamp;
		}
		return Engine.timeStamp - 1462.0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetSheetIndex()
	{
		Engine.RefreshClock();
		return Engine.cachedIndex;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsMultiCell()
	{
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetLastIndex()
	{
		return LastIndex;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetLastIndex(int index)
	{
		LastIndex = index;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetFirstIndex()
	{
		return FirstIndex;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetFirstIndex(int index)
	{
		FirstIndex = index;
	}

	/// <summary>
	/// Same adjustment as GetDate1900Serial, applied to nowTicks instead of timeStamp.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal double GetDate1904Serial()
	{
		Engine.RefreshClock();
		if (!IsDate1904())
		{
			return Engine.nowTicks;
		}
		return Engine.nowTicks - 1462.0;
	}

	/// <summary>
	/// Creates an empty table on first call and caches it; unlike the row and name tables, nothing
	/// is parsed into it.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal NumberFormat2 GetColumnNames()
	{
		if (columnNames != null)
		{
			return columnNames;
		}
		return columnNames = new NumberFormat2();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal BondFunctions.Operand[] GetFrames()
	{
		return frames;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal BondFunctions.Expression[] GetOperandStack()
	{
		return operandStack;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetOperandCount()
	{
		return operandCount;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetFrameIndex()
	{
		return frameIndex;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal global::EvaluationContext GetActiveBook()
	{
		return activeBook;
	}

	/// <summary>
	/// Math.Acos returns NaN outside [-1, 1], and NaN fails the comparison below, so such input
	/// ends as Num. ACOS(2) gives Num and 0.
	/// </summary>
	internal double SafeAcos(double value)
	{
		value = System.Math.Acos(value);
		if (value <= 1.7976931348623157E+308)
		{
			// Results below the smallest normal double are flushed to 0. ACOS(1) is exactly 0 and
			// also takes this path.
			if (value >= 2.2250738585072014E-308)
			{
				return value;
			}
			return 0.0;
		}
		SetError(SpreadsheetGear.ValueError.Num);
		return 0.0;
	}

	/// <summary>
	/// Computes the inverse hyperbolic cosine as ln(x + sqrt(x*x - 1)). Input below 1 or NaN sets
	/// Num; ACOSH(0.5) gives Num and 0.
	/// </summary>
	internal double SafeAcosh(double value)
	{
		if (value >= 1.0)
		{
			value = System.Math.Log(value + System.Math.Sqrt(value * value - 1.0));
			// Past about 1.34e154, x*x overflows and the logarithm becomes infinity, which fails
			// this bound and ends as Num.
			if (value <= 360.0)
			{
				if (value >= 2.2250738585072014E-308)
				{
					return value;
				}
				return 0.0;
			}
		}
		SetError(SpreadsheetGear.ValueError.Num);
		return 0.0;
	}

	/// <summary>
	/// Same guards as SafeAcos, applied to the magnitude because asin can be negative: input
	/// outside [-1, 1] yields NaN and Num.
	/// </summary>
	internal double SafeAsin(double value)
	{
		value = System.Math.Asin(value);
		double magnitude = System.Math.Abs(value);
		if (magnitude <= 1.7976931348623157E+308)
		{
			if (magnitude >= 2.2250738585072014E-308)
			{
				return value;
			}
			return 0.0;
		}
		SetError(SpreadsheetGear.ValueError.Num);
		return 0.0;
	}

	internal double SafeAsinh(double value)
	{
		// A negative input is computed as the negated result for its magnitude, so the sum never
		// cancels to zero. Inputs past about 1.34e154 in magnitude overflow to infinity and end
		// as Num.
		value = (value < 0.0) ? -System.Math.Log(-value + System.Math.Sqrt(value * value + 1.0)) : System.Math.Log(value + System.Math.Sqrt(value * value + 1.0));
		// A result smaller in magnitude than the smallest normal double, such as for an input of
		// 1e-310, is returned as 0.
		double magnitude = System.Math.Abs(value);
		if (magnitude <= 360.0)
		{
			if (magnitude >= 2.2250738585072014E-308)
			{
				return value;
			}
			return 0.0;
		}
		SetError(SpreadsheetGear.ValueError.Num);
		return 0.0;
	}

	/// <summary>
	/// Atan is finite for every number, so only NaN input reaches the Num error; tiny results flush
	/// to 0.
	/// </summary>
	internal double SafeAtan(double value)
	{
		value = System.Math.Atan(value);
		double magnitude = System.Math.Abs(value);
		if (magnitude <= 1.7976931348623157E+308)
		{
			if (magnitude >= 2.2250738585072014E-308)
			{
				return value;
			}
			return 0.0;
		}
		SetError(SpreadsheetGear.ValueError.Num);
		return 0.0;
	}

	/// <summary>
	/// The parameters are passed to Math.Atan2 in swapped order, so x is the horizontal and y the
	/// vertical component; for (1, 1) the result is about 0.785.
	/// </summary>
	internal double SafeAtan2(double x, double y)
	{
		double angle = System.Math.Atan2(y, x);
		double magnitude = System.Math.Abs(angle);
		if (magnitude <= 1.7976931348623157E+308)
		{
			if (magnitude >= 2.2250738585072014E-308)
			{
				return angle;
			}
			// A zero angle with nonzero x is a valid 0. With x also zero, Div0 is set, and the Num
			// call that follows is ignored because the first error wins, so (0, 0) ends as Div0
			// and 0.
			if (x != 0.0)
			{
				return 0.0;
			}
			SetError(SpreadsheetGear.ValueError.Div0);
		}
		SetError(SpreadsheetGear.ValueError.Num);
		return 0.0;
	}

	internal double SafeAtanh(double value)
	{
		// Computes the inverse hyperbolic tangent as 0.5 ln((1 + x) / (1 - x)). At x = 1 the ratio
		// is infinite, at x = -1 the logarithm is minus infinity, and for |x| > 1 it is NaN; all
		// three end as Num.
		value = 0.5 * System.Math.Log((1.0 + value) / (1.0 - value));
		double magnitude = System.Math.Abs(value);
		if (magnitude <= 1.7976931348623157E+308)
		{
			if (magnitude >= 2.2250738585072014E-308)
			{
				return value;
			}
			return 0.0;
		}
		SetError(SpreadsheetGear.ValueError.Num);
		return 0.0;
	}

	/// <summary>
	/// Runs the handler over the engine's main queue, then its deferred queue, then every node of
	/// its tree through PropagateUpdate.
	/// </summary>
	internal void ApplyUpdates(CalculationEngine engine, ItemUpdateHandler handler)
	{
		engine.mainQueue.Apply(handler);
		engine.deferredQueue.Apply(handler);
		PropagateUpdate(engine, handler);
	}

	/// <summary>
	/// Walks the tree depth first: a node with a child array recurses into its first count
	/// children, and a leaf applies the handler to its first count sequences. Every node then
	/// applies it to its input, output and volatile lists, after its children.
	/// </summary>
	internal void PropagateUpdate(CalcBase node, ItemUpdateHandler handler)
	{
		int count = node.GetChildCount();
		CalcBase[] children = node.GetChildren();
		if (children != null)
		{
			for (int index = 0; index < count; index++)
			{
				CalcBase child = children[index];
				PropagateUpdate(child, handler);
			}
		}
		else
		{
			CellChain[] sequences = node.GetSequences();
			for (int index = 0; index < count; index++)
			{
				sequences[index].Apply(handler);
			}
		}
		node.Inputs.Apply(handler);
		node.Outputs.Apply(handler);
		node.Volatiles.Apply(handler);
	}

	/// <summary>
	/// A formula whose Next() is true requests a full recalculation. Otherwise a dirty cell is
	/// evaluated directly in on-demand mode, and then its dependency chains are recalculated until
	/// the cell is clean.
	/// </summary>
	internal void CalculateCell(Calculation2.CellCalculation cell)
	{
		if (!cell.GetFormula().Next())
		{
			if (cell.IsDirty())
			{
				IsCyclic();
				// Direct evaluation follows a fixed order: clear the error, prepare the cell, bind
				// the cursor, mark its chain clean, then build, evaluate and store results, and
				// restore the saved state.
				if (Book.CalculationOnDemand && !cell.hek().Left())
				{
					ClearError();
					cell.Prepare();
					AttachCursor(cell);
					GetCurrentNode().MarkClean();
					cell.Expression();
					cell.Evaluate(ref this);
					cell.Results();
					RestoreState();
					cell.GetFormats()[cell.GetStoreIndex()].SetChar(cell.GetIndex());
					// When the chain test is still false and no changes were recorded, the direct
					// evaluation is complete and dependents are skipped.
					if (!cell.hek().Left() && Engine.changeList.Count == 0)
					{
						return;
					}
				}
				CellChain node = cell.hek();
				// Each pass recalculates the owner of the current chain and then rereads the
				// cell's chain, which may have moved to another chain.
				while (true)
				{
					Engine.CalculateDependents(node.GetOwner(), ref this);
					CellChain next = cell.hek();
					// Stops when the cell is clean and its chain is unchanged, not pending or not
					// active.
					if (!cell.IsDirty() && (node == next || !next.IsPending() || !next.IsActive()))
					{
						break;
					}
					// Moving on only to a chain of strictly higher level keeps the loop finite;
					// when the chain stays the same or its level does not rise, a flagged full
					// calculation is run instead.
					if (node == next || node.GetLevel() >= next.GetLevel())
					{
						Book.CalculateWithFlag(true);
						break;
					}
					node = next;
				}
				RestoreState();
				// Changes recorded during the passes schedule a further recalculation on the
				// book's engine.
				if (Engine.changeList.Count != 0)
				{
					Book.calcEngine.RequestRecalculation(true);
				}
			}
		}
		else
		{
			Book.calcEngine.RequestRecalculation(true);
		}
	}

	/// <summary>
	/// Keeps recalculating the owner of the cell's current chain while the cell stays dirty, and
	/// stops early when background calculation is requested.
	/// </summary>
	internal void CalculateDependents(Calculation2.CellCalculation cell)
	{
		while (!IsCalcSuspended() && cell.IsDirty())
		{
			CellChain node = cell.hek();
			Engine.CalculateDependents(node.GetOwner(), ref this);
		}
	}

	/// <summary>
	/// Accepts the text slice when it is a cell reference. Otherwise it accepts a plain identifier
	/// only when a cache frame is bound, start is above 0 and start equals ArrayDepth.
	/// </summary>
	internal bool TryEvaluateRange(CodeMap codeMap, ref CharBuffer text, int start, int length)
	{
		if (BondFunctions.IsCellReference(codeMap, ref text, start, length, false))
		{
			return true;
		}
		if (GetCacheFrame() != null && start > 0 && start == ArrayDepth)
		{
			return new FormatCursor(codeMap, text, start, start + length).IsIdentifier();
		}
		return false;
	}

	/// <summary>
	/// Resets the cell block stored at the cursor's store index, so the cursor must be bound first.
	/// </summary>
	internal void ResetCurrentCell()
	{
		GetCellArray()[Cursor.GetStoreIndex()].Reset();
	}
}
}
