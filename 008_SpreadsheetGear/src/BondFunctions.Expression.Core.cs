using System;
using SpreadsheetGear;

internal partial class BondFunctions
{
	/// <summary>
	/// A node of a parsed formula: its token (the file format's code, with the value class in bits
	/// 5 and 6), its flags and its children. Nodes are shared between formulas, counted in
	/// passCount, and evaluated into Operands.
	/// </summary>
	internal abstract partial class Expression
	{
		/// <summary>Whether a node handled a conversion itself or leaves it to the caller.</summary>
		[Flags]
		internal enum ExpressionResult
		{
			Handled = 0,
			Values = 1,
			References = 2,
			NeedsCells = 4,
			NeedsArray = 8,
			Complete = 16
		}

		internal FunctionFlags flags;
		private Criteria.CriteriaOperator token;
		internal int childCount;
		internal uint passCount;

		protected Expression(Criteria.CriteriaOperator token, FunctionFlags flags, int childCount)
		{
			this.token = token;
			this.flags = flags;
			this.childCount = childCount;
		}

		internal Criteria.CriteriaOperator GetToken()
		{
			return this.token;
		}

		internal Criteria.CriteriaOperator Operator()
		{
			return this.token;
		}

		internal Criteria.CriteriaOperator emw()
		{
			return this.token;
		}

		protected void SetToken(Criteria.CriteriaOperator value)
		{
			this.token = value;
		}

		internal FunctionFlags GetFlags()
		{
			return this.flags;
		}

		internal FunctionFlags ᜎ()
		{
			return this.flags;
		}

		internal FunctionFlags TokenFlags()
		{
			return this.flags;
		}

		internal int ChildCount()
		{
			return this.childCount;
		}

		internal uint UseCount()
		{
			return this.passCount;
		}

		internal virtual Expression GetChild(int index)
		{
			return this[index];
		}

		internal virtual Expression this[int index]
		{
			get { throw new ArgumentOutOfRangeException("index"); }
		}

		internal virtual void SetChild(int index, Expression child)
		{
			throw new ArgumentOutOfRangeException("index");
		}

		internal Expression emm(int index)
		{
			return this.GetChild(index);
		}

		internal Expression GetArgument(int index)
		{
			return this.GetChild(index);
		}

		/// <summary>Another node with the same meaning but another token class (value, array).</summary>
		internal Expression WithToken(ref CalculationEngine.CellRefContext context, Criteria.CriteriaOperator kind)
		{
			return this.CloneWithKind(ref context, kind);
		}

		protected virtual Expression CloneWithKind(ref CalculationEngine.CellRefContext context, Criteria.CriteriaOperator kind)
		{
			this.token = kind;
			return this;
		}

		internal static Criteria.CriteriaOperator ToValueKind(Criteria.CriteriaOperator kind, global::ColorChannelStep valueType)
		{
			return Expression.WithValueType(kind, valueType);
		}

		internal static Criteria.CriteriaOperator ᜀ(Criteria.CriteriaOperator kind, global::ColorChannelStep valueType)
		{
			return Expression.WithValueType(kind, valueType);
		}

		// ---- evaluation ----

		/// <summary>
		/// Evaluation that keeps references and arrays as they are and spreads an operator or a
		/// function over array arguments; a plain node evaluates its value (Evaluate).
		/// </summary>
		internal virtual void PrepareOperand(ref CalculationEngine.EvalState state, Operand operand)
		{
			this.Evaluate(ref state, operand);
		}

		/// <summary>The node's value into operand: the evaluation of a whole formula starts here.</summary>
		internal void PushOperand(ref CalculationEngine.EvalState state, Operand operand)
		{
			this.Evaluate(ref state, operand);
		}

		/// <summary>Operators and functions are prepared (PrepareOperand); leaves are evaluated.</summary>
		internal bool emx()
		{
			return (this.flags & FunctionFlags.Deferred) != 0;
		}

		/// <summary>A function that takes arrays in its value positions and spreads over them.</summary>
		internal virtual bool IsArrayFunction()
		{
			return false;
		}

		internal bool ᜐ()
		{
			return this.IsArrayFunction();
		}

		internal double eaz(ref CalculationEngine.EvalState state)
		{
			return this.EvaluateAsDoubleValue(ref state);
		}

		internal double GetDouble(ref CalculationEngine.EvalState state)
		{
			return this.EvaluateAsDoubleValue(ref state);
		}

		internal int ent(ref CalculationEngine.EvalState state)
		{
			return this.EvaluateAsNumber(ref state);
		}

		internal int GetIntResult(ref CalculationEngine.EvalState state)
		{
			return this.EvaluateAsNumber(ref state);
		}

		internal int EvaluateInteger(ref CalculationEngine.EvalState state)
		{
			return this.EvaluateAsNumber(ref state);
		}

		internal double enx(ref CalculationEngine.EvalState state, ref double value)
		{
			return this.EvaluateAsDoubleRef(ref state, ref value);
		}

		internal bool ឥ(ref CalculationEngine.EvalState state)
		{
			return this.EvaluateAsLogical(ref state);
		}

		/// <summary>The kind of the node's value (an error comes back in error; see EvaluateWithError).</summary>
		internal RangeState EvaluateKind(ref CalculationEngine.EvalState state, out ValueError error, bool asArray)
		{
			return (RangeState)this.EvaluateWithError(ref state, out error, asArray);
		}

		/// <summary>The node's value as a whole number in minimum..maximum (EvaluateAtPosition).</summary>
		internal int GetIntRange(ref CalculationEngine.EvalState state, int minimum, int maximum)
		{
			return this.EvaluateAtPosition(ref state, minimum, maximum);
		}

		/// <summary>The node's value as text, written into text.</summary>
		internal void EvaluateReference(ref CalculationEngine.EvalState state, ref CharBuffer text)
		{
			this.ApplyReferenceResult(ref state, ref text);
		}

		/// <summary>
		/// Whether argument index must be spread element by element: a value-class position whose
		/// operand is an array, or, in an array formula, a reference to more than one cell.
		/// </summary>
		internal bool NeedsArrayEvaluation(ref CalculationEngine.EvalState state, Expression argument, Operand operand, int index)
		{
			if (this.IsArrayArgument(index))
			{
				return operand.IsArray = false;
			}
			return this.IsArrayOperand(ref state, argument, operand);
		}

		/// <summary>
		/// Whether an argument's operand makes the function spread over it: an array, or, in an
		/// array formula, a reference to more than one cell. The answer is kept in the operand's
		/// IsArray, which the element-wise evaluation reads.
		/// </summary>
		internal bool IsArrayOperand(ref CalculationEngine.EvalState state, Expression argument, Operand operand)
		{
			int rows = 1;
			int columns = 1;
			operand.GetSize(ref rows, ref columns);
			return operand.IsArray = operand.HoldsArray() || state.HasRecalc() && operand.IsReference() && (rows > 1 || columns > 1);
		}

		internal bool ᜂ(ref CalculationEngine.EvalState state, Expression argument, Operand operand)
		{
			return this.NeedsArrayEvaluation(ref state, argument, operand, 0);
		}

		/// <summary>Some argument below may be an array (the array-operand flag of the node).</summary>
		internal bool HasArrayArguments()
		{
			return this.IsArrayOperand();
		}

		internal bool IsArrayFormula()
		{
			return this.IsArrayOperand();
		}

		/// <summary>
		/// True for a value position: the argument is read as one value, and an array there makes
		/// the function spread over it. False for positions that take a whole range or array.
		/// </summary>
		internal virtual bool IsArgumentLazy(int index)
		{
			return true;
		}

		internal bool IsArrayArgument(int index)
		{
			return !this.IsArgumentLazy(index);
		}

		/// <summary>
		/// The first argument is evaluated as in an array formula (INDEX's reference or array, as
		/// SUMPRODUCT's arguments), so that an operator over ranges gives its whole array.
		/// </summary>
		internal virtual bool TakesFirstArgumentWhole()
		{
			return false;
		}

		/// <summary>A defined name whose formula is an array: only name nodes can say.</summary>
		internal virtual bool IsArrayName()
		{
			return false;
		}

		/// <summary>No relative reference below: the node means the same in every cell.</summary>
		internal bool IsStatic()
		{
			return (this.flags & FunctionFlags.ArrayOperand) == 0;
		}

		internal bool HasUnresolvedReference()
		{
			return (this.flags & FunctionFlags.HasExternalReference) != 0;
		}

		/// <summary>
		/// The operands of an operator are already on the frame stack, the first one lowest: they
		/// are made ready to be read (a reference whose cells are not calculated yet stops the
		/// evaluation here). With popToFirst the frames above the first operand are popped, so the
		/// first operand is the current frame and the others stay readable just above it;
		/// otherwise the caller reads them from the top and pops them itself.
		/// </summary>
		internal bool TryBeginAggregate(ref CalculationEngine.EvalState state, bool popToFirst)
		{
			int count = Math.Max(this.ChildCount(), 1);
			int first = state.GetFrameIndex() - count + 1;
			for (int i = 0; i < count; i++)
			{
				if (!state.GetFrames()[first + i].ResolveValue(ref state))
				{
					return false;
				}
			}
			state.FinishOperation();
			if (popToFirst && count > 1)
			{
				state.PopFrames(count - 1);
			}
			return true;
		}

		internal bool ᜂ(ref CalculationEngine.EvalState state, bool popToFirst)
		{
			return this.TryBeginAggregate(ref state, popToFirst);
		}

		// ---- tree maintenance ----

		/// <summary>The node as a visitor rewrites it; a node without children stays as it is.</summary>
		internal virtual Expression Visit(NodeVisitor visitor)
		{
			return this;
		}

		internal Expression eap(NodeVisitor visitor)
		{
			return this.Visit(visitor);
		}

		/// <summary>Computes the node's flags when it is added to the engine; children first.</summary>
		internal virtual void Attach(CalculationEngine engine)
		{
			this.SetFlags(engine, this.flags);
		}

		/// <summary>The node's flags from its own and those of its children (each attached first).</summary>
		internal void SetFlagsFromChildren(CalculationEngine engine, FunctionFlags functionFlags, Expression[] children)
		{
			FunctionFlags childFlags = FunctionFlags.None;
			for (int i = 0; i < children.Length; i++)
			{
				children[i].Attach(engine);
				childFlags |= children[i].GetFlags();
			}
			this.SetFlagsWithMask(engine, functionFlags, childFlags);
		}

		internal void SetFlagsFromFourChildren(CalculationEngine engine, FunctionFlags functionFlags, Expression first, Expression second, Expression third, Expression fourth)
		{
			this.SetFlagsFromChildren(engine, functionFlags, new Expression[] { first, second, third, fourth });
		}

		internal void RegisterChild(CalculationEngine engine, FunctionFlags functionFlags, Expression child)
		{
			this.SetFlagsFromChild(engine, functionFlags, child);
		}

		internal void RegisterChild(CalculationEngine engine, FunctionFlags functionFlags, Expression[] children)
		{
			this.SetFlagsFromChildren(engine, functionFlags, children);
		}

		internal void RegisterChildren(CalculationEngine engine, FunctionFlags functionFlags, Expression child)
		{
			this.SetFlagsFromChild(engine, functionFlags, child);
		}

		internal void RegisterChildren(CalculationEngine engine, FunctionFlags functionFlags, Expression first, Expression second)
		{
			this.SetFlagsFromTwoChildren(engine, functionFlags, first, second);
		}

		internal void RegisterChildren(CalculationEngine engine, FunctionFlags functionFlags, Expression first, Expression second, Expression third)
		{
			this.SetFlagsFromThreeChildren(engine, functionFlags, first, second, third);
		}

		internal void RegisterChildren(CalculationEngine engine, FunctionFlags functionFlags, Expression first, Expression second, Expression third, Expression fourth)
		{
			this.SetFlagsFromFourChildren(engine, functionFlags, first, second, third, fourth);
		}

		internal void RegisterChildren(CalculationEngine engine, FunctionFlags functionFlags, Expression[] children)
		{
			this.SetFlagsFromChildren(engine, functionFlags, children);
		}

		internal void RegisterArguments(CalculationEngine engine, FunctionFlags functionFlags, Expression child)
		{
			this.SetFlagsFromChild(engine, functionFlags, child);
		}

		internal void RegisterArguments(CalculationEngine engine, FunctionFlags functionFlags, Expression first, Expression second)
		{
			this.SetFlagsFromTwoChildren(engine, functionFlags, first, second);
		}

		internal void RegisterArguments(CalculationEngine engine, FunctionFlags functionFlags, Expression first, Expression second, Expression third)
		{
			this.SetFlagsFromThreeChildren(engine, functionFlags, first, second, third);
		}

		internal void RegisterArguments(CalculationEngine engine, FunctionFlags functionFlags, Expression first, Expression second, Expression third, Expression fourth)
		{
			this.SetFlagsFromFourChildren(engine, functionFlags, first, second, third, fourth);
		}

		internal void RegisterArguments(CalculationEngine engine, FunctionFlags functionFlags, Expression[] children)
		{
			this.SetFlagsFromChildren(engine, functionFlags, children);
		}

		internal void RegisterWith(CalculationEngine engine, FunctionFlags functionFlags, Expression child)
		{
			this.SetFlagsFromChild(engine, functionFlags, child);
		}

		internal void RegisterWith(CalculationEngine engine, FunctionFlags functionFlags, Expression[] children)
		{
			this.SetFlagsFromChildren(engine, functionFlags, children);
		}

		internal void ᜀ(CalculationEngine engine, FunctionFlags functionFlags, Expression[] children)
		{
			this.SetFlagsFromChildren(engine, functionFlags, children);
		}

		internal void EmitFunction(CalculationEngine engine, FunctionFlags functionFlags, Expression[] children)
		{
			this.SetFlagsFromChildren(engine, functionFlags, children);
		}

		internal void EmitFunction(CalculationEngine engine, FunctionFlags functionFlags, Expression first, Expression second, Expression third, Expression fourth)
		{
			this.SetFlagsFromFourChildren(engine, functionFlags, first, second, third, fourth);
		}

		internal void EmitWithFlags(CalculationEngine engine, FunctionFlags functionFlags)
		{
			this.SetFlags(engine, functionFlags);
		}

		/// <summary>
		/// Writes the node in the file format's token order: the operands first, then the node's
		/// own token. A function call (a node with a function number, Code) writes its call token
		/// (WriteFunctionToken).
		/// </summary>
		internal virtual void WriteBinary(ref CalculationEngine.EvalState state)
		{
			for (int i = 0; i < this.ChildCount(); i++)
			{
				this.GetChild(i).WriteBinary(ref state);
			}
			int code = this.Code();
			if (code >= 0)
			{
				Expression.WriteFunctionToken(ref state, this.GetToken(), this.ChildCount(), code);
				return;
			}
			state.PreviousToken.WriteToken(this.GetToken());
		}

		/// <summary>
		/// The call token of function code with argumentCount operands before it, in the class of
		/// token (value class when token has none): the fixed-argument form (the class bits with 1,
		/// then the function number in two bytes) for a function the engine's table gives exactly
		/// that many arguments, else the variable form (the class bits with 2, the argument count
		/// in one byte, then the number). Add-in and ToolPak calls use number 255, their name being
		/// the first operand.
		/// </summary>
		internal static void WriteFunctionToken(ref CalculationEngine.EvalState state, Criteria.CriteriaOperator token, int argumentCount, int code)
		{
			int valueClass = (int)token & 0x60;
			if (valueClass == 0)
			{
				valueClass = 0x40;
			}
			bool fixedArguments = false;
			FunctionEntry[] functions = CalculationEngine.Functions;
			if (code != 255 && functions != null && code < functions.Length && functions[code] != null)
			{
				FunctionEntry entry = functions[code];
				fixedArguments = entry.MinArgs == entry.MaxArgs && entry.MinArgs == argumentCount;
			}
			if (fixedArguments)
			{
				state.PreviousToken.WriteByte(valueClass | 0x01);
				state.PreviousToken.WriteWord(code);
				return;
			}
			state.PreviousToken.WriteByte(valueClass | 0x02);
			state.PreviousToken.WriteByte(argumentCount & 0x7F);
			state.PreviousToken.WriteWord(code);
		}

		/// <summary>A node taken into the engine's shared nodes: binds what it refers to.</summary>
		internal virtual Expression Bind(CalculationEngine engine)
		{
			return this;
		}

		/// <summary>A node's first use: children are initialized once, when the node is first shared.</summary>
		internal virtual void Initialize(CalculationEngine engine)
		{
			if (this.passCount == 0u)
			{
				for (int i = 0; i < this.ChildCount(); i++)
				{
					this.GetChild(i).Initialize(engine);
				}
			}
			this.passCount++;
		}

		internal void ៗ(CalculationEngine engine)
		{
			this.Release(engine);
		}

		/// <summary>The node is no longer used by a formula; at the last use its children are released too.</summary>
		internal virtual void Release(CalculationEngine engine)
		{
			if (this.passCount != 0u && --this.passCount == 0u)
			{
				for (int i = 0; i < this.ChildCount(); i++)
				{
					this.GetChild(i).Release(engine);
				}
			}
		}

		internal virtual void Reset()
		{
			this.passCount = 0u;
		}

		/// <summary>Registers what the formula refers to, so the cells it depends on are known.</summary>
		internal virtual void CollectDependencies(ref CalculationEngine.EvalState state, DependencyCollector collector)
		{
			for (int i = 0; i < this.ChildCount(); i++)
			{
				this.GetChild(i).CollectReferences(ref state);
			}
			if (collector != null)
			{
				collector.Collect(ref state);
			}
		}

		internal void CollectReferences(ref CalculationEngine.EvalState state)
		{
			this.CollectDependencies(ref state, null);
		}

		/// <summary>Writes the node as formula text after parent (null at the top).</summary>
		internal virtual void Compare(ref CalculationEngine.EvalState state, Expression parent, ref CharBuffer text)
		{
			for (int i = 0; i < this.ChildCount(); i++)
			{
				this.GetChild(i).Compare(ref state, this, ref text);
			}
		}

		internal void WriteValue(ref CalculationEngine.EvalState state, Expression parent, ref CharBuffer text)
		{
			this.Compare(ref state, parent, ref text);
		}

		/// <summary>
		/// Whitespace and line breaks the user typed before the node are kept in the formula text
		/// by attribute nodes; a plain node writes nothing of its own before or after.
		/// </summary>
		internal static void AppendPrefix(Expression parent, ref CharBuffer text)
		{
		}

		internal static void AppendSuffix(Expression parent, ref CharBuffer text)
		{
		}

		/// <summary>
		/// What a reference writes after itself: a table reference its index; the error, array and
		/// reference nodes here write none (as ArrayNode2.WriteCollectionIndexer).
		/// </summary>
		protected void FormatSuffix(ref CalculationEngine.EvalState state, ref CharBuffer text)
		{
		}

		protected void BeginFormat(Expression parent, ref CharBuffer text)
		{
			AppendPrefix(parent, ref text);
		}

		protected void EndFormat(Expression parent, ref CharBuffer text)
		{
			AppendSuffix(parent, ref text);
		}

		protected void WritePrefix(Expression parent, ref CharBuffer text)
		{
			AppendPrefix(parent, ref text);
		}

		protected void WriteSuffix(Expression parent, ref CharBuffer text)
		{
			AppendSuffix(parent, ref text);
		}

		/// <summary>Two nodes are equivalent when they have the same type, token, function and children.</summary>
		internal virtual bool IsEquivalentTo(Expression other)
		{
			if (other == null || other.GetType() != this.GetType() || other.token != this.token || other.childCount != this.childCount || other.Code() != this.Code())
			{
				return false;
			}
			for (int i = 0; i < this.childCount; i++)
			{
				if (!object.ReferenceEquals(this.GetChild(i), other.GetChild(i)))
				{
					return false;
				}
			}
			return true;
		}

		internal virtual bool KeyEquals(Expression other)
		{
			return this.IsEquivalentTo(other);
		}

		/// <summary>
		/// The intern table keeps keys of other hashes in one slot, and the overrides cast other to
		/// their own type: only a node of the same type and token is compared.
		/// </summary>
		bool IEqualityKey<Expression>.KeyEquals(Expression other)
		{
			return other.GetType() == this.GetType() && other.token == this.token && this.KeyEquals(other);
		}

		public override int GetHashCode()
		{
			int hash = HashUtil.CombineTwo((int)this.token, this.Code());
			for (int i = 0; i < this.childCount; i++)
			{
				hash = HashUtil.CombineTwo(hash, this.GetChild(i).GetBaseHashCode());
			}
			return hash;
		}

		/// <summary>The number of the function the node calls, or -1.</summary>
		internal virtual int Code()
		{
			return -1;
		}

		/// <summary>The function number a node of the fixed-arity classes names instead of setting code.</summary>
		internal virtual int FunctionId
		{
			get { return -1; }
		}
	}
}
