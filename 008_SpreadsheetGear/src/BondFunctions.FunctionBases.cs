/*
 * Writes function calls back out as formula text and gives the base classes for function nodes
 * with any number of arguments, or with zero to four. Every class's Compare brackets WriteCall
 * with BeginFormat and EndFormat. WriteCall writes the name, then the children in parentheses,
 * each child writing itself with the call as its parent. The fixed-arity classes keep their
 * arguments in fields. Their GetChild and SetChild map an index to a field, and their Visit builds
 * a changed copy only when a child was rewritten. ExpressionBase keeps its arguments in an array
 * and can feed the argument frames through several passes, counted in the shared
 * FormulaResult.eha, which it saves and restores around the work.
 */
using System;
using SpreadsheetGear;

internal partial class BondFunctions
{
	/// <summary>
	/// A call as formula text: the function's name, then the arguments in parentheses separated
	/// by the list separator of the formula's language.
	/// </summary>
	internal static void WriteCall(ref CalculationEngine.EvalState state, Expression call, Expression parent, ref CharBuffer text)
	{
		// Only an ExpressionBase writes its name through the virtual Dereference, so a subclass
		// can write something other than the table entry. Every other node falls back to looking
		// up its Code() in the engine's function table.
		ExpressionBase withName = call as ExpressionBase;
		if (withName != null)
		{
			withName.WriteName(ref state, ref text);
		}
		else
		{
			BondFunctions.WriteFunctionName(call.Code(), ref text);
		}
		text.Append('(');
		// The separator is read from the formula context once per call, so the same tree writes
		// with whichever separator that context's language uses.
		char separator = state.GetFormulaContext().ListSeparator();
		for (int i = 0; i < call.ChildCount(); i++)
		{
			if (i > 0)
			{
				text.Append(separator);
			}
			// The child gets call as its parent, so its BeginFormat and EndFormat can depend on
			// where it sits; a nested call recurses back into WriteCall. With no children only
			// "()" follows the name.
			call.GetChild(i).Compare(ref state, call, ref text);
		}
		text.Append(')');
	}

	/// <summary>The name of function code from the engine's function table.</summary>
	internal static void WriteFunctionName(int code, ref CharBuffer text)
	{
		FunctionEntry[] functions = CalculationEngine.Functions;
		// A missing table, a negative or too large code, or an empty slot writes nothing. For
		// example, code -1 leaves WriteCall with just "()".
		if (functions != null && code >= 0 && code < functions.Length && functions[code] != null)
		{
			text.Append(ref functions[code].DisplayName);
		}
	}

	/// <summary>
	/// A function call with any number of arguments (the arguments are its children) and the
	/// number of the function it calls.
	/// </summary>
	internal abstract class ExpressionBase : Expression
	{
		/// <summary>The function's name in formula text; an add-in call writes the name node it calls (Dereference).</summary>
		protected virtual void Dereference(ref CalculationEngine.EvalState state, ref CharBuffer text)
		{
			// The default writes the table entry for this node's own code.
			BondFunctions.WriteFunctionName(this.code, ref text);
		}

		internal void WriteName(ref CalculationEngine.EvalState state, ref CharBuffer text)
		{
			this.Dereference(ref state, ref text);
		}

		internal override void Compare(ref CalculationEngine.EvalState state, Expression parent, ref CharBuffer text)
		{
			// Every class in this file uses the same order: BeginFormat, the call text, then
			// EndFormat, each given the same parent.
			this.BeginFormat(parent, ref text);
			BondFunctions.WriteCall(ref state, this, parent, ref text);
			this.EndFormat(parent, ref text);
		}

		/// <summary>
		/// The array passed to the constructor is stored as it is, not copied. SetChild writes into
		/// that same array, and its length fixes the child count handed to the base constructor.
		/// </summary>
		internal Expression[] epd;
		protected short code;

		/// <summary>
		/// What the arguments need to be evaluated at rank: the argument at argumentIndex is asked
		/// at argumentRank, the others at rank, and their answers are combined.
		/// </summary>
		internal Expression.ExpressionResult CollectReferences(ref CalculationEngine.EvalState state, int index, OperandRank rank, int argumentIndex, OperandRank argumentRank)
		{
			// The result starts at Handled and ORs in the answer of each non-null argument; null
			// entries are skipped. For example, with argumentIndex 1 and three arguments,
			// arguments 0 and 2 are asked at rank and argument 1 at argumentRank. An argumentIndex
			// outside 0..Length-1 asks every argument at rank.
			Expression.ExpressionResult result = Expression.ExpressionResult.Handled;
			for (int i = 0; i < this.epd.Length; i++)
			{
				if (this.epd[i] != null)
				{
					result |= this.epd[i].EvaluateArguments(ref state, index, i == argumentIndex ? argumentRank : rank);
				}
			}
			return result;
		}

		protected ExpressionBase(Criteria.CriteriaOperator op, FunctionFlags flags, Expression[] arguments, int code)
			: base(op, flags, arguments.Length)
		{
			this.epd = arguments;
			// Stored as a short; Code(), functionId and FunctionNumber widen it back to int.
			this.code = (short)code;
		}

		/// <summary>
		/// Arguments, arguments, gmk and argumentNodes all return the same array object, so changes
		/// through any of them are seen by all.
		/// </summary>
		internal Expression[] Arguments
		{
			get { return this.epd; }
		}

		internal Expression[] arguments
		{
			get { return this.epd; }
		}

		internal Expression[] gmk
		{
			get { return this.epd; }
		}

		internal Expression[] argumentNodes
		{
			get { return this.epd; }
		}

		internal int ArgumentCount()
		{
			return this.epd.Length;
		}

		internal int ᜍ()
		{
			return this.epd.Length;
		}

		/// <summary>
		/// Bounds come from the array itself, so a bad index throws IndexOutOfRangeException, not
		/// the ArgumentOutOfRangeException the fixed-arity classes throw.
		/// </summary>
		internal override Expression GetChild(int index)
		{
			return this.epd[index];
		}

		internal override void SetChild(int index, Expression child)
		{
			this.epd[index] = child;
		}

		internal override int Code()
		{
			return this.code;
		}

		internal int functionId
		{
			get { return this.code; }
		}

		internal int FunctionNumber
		{
			get { return this.code; }
		}

		internal override void Attach(CalculationEngine engine)
		{
			this.SetFlagsFromChildren(engine, this.flags, this.epd);
		}

		internal override bool IsEquivalentTo(Expression other)
		{
			// The && short-circuits, so the cast to ExpressionBase only runs once
			// base.IsEquivalentTo has returned true. Two calls alike in every other way still
			// differ if their codes differ.
			return base.IsEquivalentTo(other) && ((ExpressionBase)other).code == this.code;
		}

		/// <summary>
		/// Evaluates every argument into a frame of its own, the first into result, and spreads
		/// over array arguments; the value itself comes from ReturnNotAvailable.
		/// </summary>
		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand result)
		{
			// With no arguments there is nothing to spread over, so the node goes straight to
			// Evaluate.
			if (this.epd.Length == 0)
			{
				this.Evaluate(ref state, result);
				return;
			}
			this.ApplyArgumentArray(ref state, result, this.epd);
		}

		protected virtual void OnIterate(ref CalculationEngine.EvalState eval) {
		}
		/// <summary>
		/// Each argument is evaluated into its own new frame. Every frame is then fed through ᜇ
		/// once per pass, with eha as the pass number. Before returning, the frames are popped and
		/// eha is restored, so a nested call leaves its caller's pass unchanged.
		/// </summary>
		protected void RunPasses(ref CalculationEngine.EvalState eval, bool evaluateEach, int passes, bool useLags) {
			// eha lives in FormulaResult, which every function in this evaluation shares. It is
			// set to 0 here so the first pass this call runs is numbered 0, whatever pass the
			// caller was on.
			int savedStatsPass = eval.FormulaResult.eha;
			eval.FormulaResult.eha = 0;
			// This is computed before any push, so the first argument frame lands one above the
			// current index.
			int firstArg = eval.GetFrameIndex() + 1;
			// The two loops differ only in whether an argument's frame is filled by its
			// PrepareOperand or by its Evaluate.
			if (evaluateEach) {
				for (int i = 0; i < ᜍ(); i++) {
					eval.ᝀ();
					Operand result = eval.GetCurrentFrame();
					epd[i].PrepareOperand(ref eval, result);
					// With useLags, ᜢ runs on the argument's frame only when the evaluation
					// reports an error. ᜯ then runs after every argument, error or not.
					if (useLags) {
						if (eval.HasError())
							result.ᜢ(ref eval);
						eval.ᜯ();
					}
				}
			}
			else {
				for (int i = 0; i < ᜍ(); i++) {
					eval.ᝀ();
					Operand result = eval.GetCurrentFrame();
					epd[i].Evaluate(ref eval, result);
					if (useLags) {
						if (eval.HasError())
							result.ᜢ(ref eval);
						eval.ᜯ();
					}
				}
			}
			// The loop runs at least once, even when passes is 1 or less. OnIterate is called
			// before every pass, including the first, but only when passes > 1. Overrides test eha
			// to tell the passes apart.
			do {
				// Worked case, passes 2: OnIterate, ᜇ on every frame, eha becomes 1; then
				// OnIterate, ᜇ again, eha becomes 2 and the loop stops. With passes 1, 0 or below
				// there is one pass and no OnIterate.
				if (passes > 1) {
					OnIterate(ref eval);
				}
				for (int i = 0; i < ᜍ(); i++) {
					// Argument i's frame is always read at firstArg + i; firstArg was fixed before
					// the loops, not read from the current frame index.
					eval.GetFrames()[firstArg + i].ᜇ(ref eval);
					if (useLags) {
						eval.ᜯ();
					}
				}
				eval.FormulaResult.eha++;
			} while (eval.FormulaResult.eha < passes);
			// After the last pass ᜆ gets the argument count, then the caller's eha goes back.
			eval.ᜆ(ᜍ());
			eval.FormulaResult.eha = savedStatsPass;
		}
		/// <summary>
		/// Unlike RunPasses, this pushes and pops nothing. The argument frames must already start
		/// at the current frame index.
		/// </summary>
		protected void RunIterations(ref CalculationEngine.EvalState eval, int passes) {
			// Same save, zero and restore of eha as RunPasses, so callers nested in each other see
			// their own pass number again afterwards.
			int savedStatsPass = eval.FormulaResult.eha;
			eval.FormulaResult.eha = 0;
			do {
				if (passes > 1) {
					OnIterate(ref eval);
				}
				for (int i = 0; i < ᜍ(); i++) {
					// Here the index is the current frame index read on each step, so the caller
					// must have placed the first argument frame at that index and keep it there
					// through the passes.
					eval.GetFrames()[eval.GetFrameIndex() + i].ᜇ(ref eval);
				}
				eval.FormulaResult.eha++;
			} while (eval.FormulaResult.eha < passes);
			eval.FormulaResult.eha = savedStatsPass;
		}

		/// <summary>
		/// ᜀ and EvaluateChildren are other names for RunPasses; ᜁ and IterateChildren are other
		/// names for RunIterations.
		/// </summary>
		protected void ᜀ(ref CalculationEngine.EvalState state, bool evaluateEach, int passes, bool useLags)
		{
			this.RunPasses(ref state, evaluateEach, passes, useLags);
		}

		protected void ᜁ(ref CalculationEngine.EvalState state, int passes)
		{
			this.RunIterations(ref state, passes);
		}

		protected void EvaluateChildren(ref CalculationEngine.EvalState state, bool evaluateEach, int passes, bool useLags)
		{
			this.RunPasses(ref state, evaluateEach, passes, useLags);
		}

		protected void IterateChildren(ref CalculationEngine.EvalState state, int passes)
		{
			this.RunIterations(ref state, passes);
		}

		protected bool BeginIteration(ref CalculationEngine.EvalState state, bool popToFirst)
		{
			// Hands the same arguments straight to TryBeginAggregate and returns its answer.
			return this.TryBeginAggregate(ref state, popToFirst);
		}
	}

	/// <summary>A function or operator of one argument.</summary>
	internal abstract class UnaryFunction : Expression
	{
		internal override void Compare(ref CalculationEngine.EvalState state, Expression parent, ref CharBuffer text)
		{
			this.BeginFormat(parent, ref text);
			BondFunctions.WriteCall(ref state, this, parent, ref text);
			this.EndFormat(parent, ref text);
		}

		internal Expression gmn;
		protected short code;

		protected UnaryFunction(Criteria.CriteriaOperator op, FunctionFlags flags, Expression argument)
			: base(op, flags, 1)
		{
			this.gmn = argument;
		}

		internal Expression Operand
		{
			get { return this.gmn; }
		}

		internal Expression operand
		{
			get { return this.gmn; }
		}

		internal Expression Argument
		{
			get { return this.gmn; }
		}

		internal Expression argument
		{
			get { return this.gmn; }
		}

		internal override Expression GetChild(int index)
		{
			// Only index 0 is valid; any other index throws rather than returning null.
			if (index != 0)
			{
				throw new ArgumentOutOfRangeException("index");
			}
			return this.gmn;
		}

		internal override void SetChild(int index, Expression child)
		{
			if (index != 0)
			{
				throw new ArgumentOutOfRangeException("index");
			}
			this.gmn = child;
		}

		internal override int Code()
		{
			// A nonzero code wins. Otherwise FunctionId is used, and a negative one gives 0, e.g.
			// FunctionId -1 returns 0.
			return this.code != 0 ? this.code : Math.Max(this.FunctionId, 0);
		}

		internal override void Attach(CalculationEngine engine)
		{
			this.SetFlagsFromChild(engine, this.flags, this.gmn);
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand result)
		{
			this.ApplySingleArgument(ref state, result, this.gmn);
		}

		internal override Expression Visit(NodeVisitor visitor)
		{
			// When the visitor hands back the same child object, this node itself is returned and
			// nothing is allocated.
			Expression argument = this.gmn.Visit(visitor);
			if ((object)argument == (object)this.gmn)
			{
				return this;
			}
			// A shallow copy takes the new child, so the original node stays as it was for
			// anything else that holds it.
			UnaryFunction copy = (UnaryFunction)this.MemberwiseClone();
			copy.gmn = argument;
			// The copy starts with passCount 0 rather than the original's count.
			copy.passCount = 0u;
			return visitor.RewriteNode(copy);
		}
	}

	/// <summary>A function or operator of two arguments.</summary>
	internal abstract class BinaryFunction : Expression
	{
		internal override void Compare(ref CalculationEngine.EvalState state, Expression parent, ref CharBuffer text)
		{
			this.BeginFormat(parent, ref text);
			BondFunctions.WriteCall(ref state, this, parent, ref text);
			this.EndFormat(parent, ref text);
		}

		internal Expression epk;
		internal Expression epl;
		protected short code;

		protected BinaryFunction(Criteria.CriteriaOperator op, FunctionFlags flags, Expression left, Expression right)
			: base(op, flags, 2)
		{
			this.epk = left;
			this.epl = right;
		}

		internal Expression Left { get { return this.epk; } }
		internal Expression Right { get { return this.epl; } }
		internal Expression left { get { return this.epk; } }
		internal Expression right { get { return this.epl; } }
		internal Expression First { get { return this.epk; } }
		internal Expression Second { get { return this.epl; } }

		internal override Expression GetChild(int index)
		{
			switch (index)
			{
				case 0:
					return this.epk;
				case 1:
					return this.epl;
				default:
					throw new ArgumentOutOfRangeException("index");
			}
		}

		internal override void SetChild(int index, Expression child)
		{
			switch (index)
			{
				case 0:
					this.epk = child;
					return;
				case 1:
					this.epl = child;
					return;
				default:
					throw new ArgumentOutOfRangeException("index");
			}
		}

		internal override int Code()
		{
			// The same rule as UnaryFunction.Code: nonzero code first, else FunctionId clamped at
			// 0.
			return this.code != 0 ? this.code : Math.Max(this.FunctionId, 0);
		}

		internal override void Attach(CalculationEngine engine)
		{
			this.SetFlagsFromTwoChildren(engine, this.flags, this.epk, this.epl);
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand result)
		{
			this.ApplyTwoArguments(ref state, result, this.epk, this.epl);
		}

		internal override Expression Visit(NodeVisitor visitor)
		{
			Expression left = this.epk;
			Expression right = this.epl;
			// RewriteNodes updates left and right in place. A false answer means no copy is made
			// and this node is returned.
			if (!visitor.RewriteNodes(ref left, ref right))
			{
				return this;
			}
			BinaryFunction copy = (BinaryFunction)this.MemberwiseClone();
			copy.epk = left;
			copy.epl = right;
			// As in UnaryFunction, the rewritten copy's passCount starts at 0.
			copy.passCount = 0u;
			return visitor.RewriteNode(copy);
		}
	}

	/// <summary>A function of three arguments.</summary>
	internal abstract class TernaryFunction : Expression
	{
		internal override void Compare(ref CalculationEngine.EvalState state, Expression parent, ref CharBuffer text)
		{
			this.BeginFormat(parent, ref text);
			BondFunctions.WriteCall(ref state, this, parent, ref text);
			this.EndFormat(parent, ref text);
		}

		internal Expression gmu;
		internal Expression gmv;
		internal Expression third;
		protected short code;

		protected TernaryFunction(Criteria.CriteriaOperator op, FunctionFlags flags, Expression first, Expression second, Expression third)
			: base(op, flags, 3)
		{
			this.gmu = first;
			this.gmv = second;
			this.third = third;
		}

		internal Expression First { get { return this.gmu; } }
		internal Expression Second { get { return this.gmv; } }
		internal Expression Third { get { return this.third; } }
		internal Expression first { get { return this.gmu; } }
		internal Expression second { get { return this.gmv; } }

		internal override Expression GetChild(int index)
		{
			switch (index)
			{
				case 0:
					return this.gmu;
				case 1:
					return this.gmv;
				case 2:
					return this.third;
				default:
					throw new ArgumentOutOfRangeException("index");
			}
		}

		internal override void SetChild(int index, Expression child)
		{
			switch (index)
			{
				case 0:
					this.gmu = child;
					return;
				case 1:
					this.gmv = child;
					return;
				case 2:
					this.third = child;
					return;
				default:
					throw new ArgumentOutOfRangeException("index");
			}
		}

		internal override int Code()
		{
			// Nonzero code first, else FunctionId, with a negative id giving 0.
			return this.code != 0 ? this.code : Math.Max(this.FunctionId, 0);
		}

		internal override void Attach(CalculationEngine engine)
		{
			this.SetFlagsFromThreeChildren(engine, this.flags, this.gmu, this.gmv, this.third);
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand result)
		{
			this.ApplyThreeArguments(ref state, result, this.gmu, this.gmv, this.third);
		}

		internal override Expression Visit(NodeVisitor visitor)
		{
			Expression first = this.gmu;
			Expression second = this.gmv;
			Expression third = this.third;
			// All three children go through one RewriteNodes call, and a copy is built only when
			// it returns true.
			if (!visitor.RewriteNodes(ref first, ref second, ref third))
			{
				return this;
			}
			TernaryFunction copy = (TernaryFunction)this.MemberwiseClone();
			copy.gmu = first;
			copy.gmv = second;
			copy.third = third;
			copy.passCount = 0u;
			return visitor.RewriteNode(copy);
		}
	}

	/// <summary>A function of four arguments.</summary>
	internal abstract class FixedArgFunction : Expression
	{
		internal override void Compare(ref CalculationEngine.EvalState state, Expression parent, ref CharBuffer text)
		{
			this.BeginFormat(parent, ref text);
			BondFunctions.WriteCall(ref state, this, parent, ref text);
			this.EndFormat(parent, ref text);
		}

		internal Expression First;
		internal Expression Second;
		internal Expression Third;
		internal Expression Fourth;
		protected short code;

		protected FixedArgFunction(Criteria.CriteriaOperator op, FunctionFlags flags, Expression first, Expression second, Expression third, Expression fourth)
			: base(op, flags, 4)
		{
			this.First = first;
			this.Second = second;
			this.Third = third;
			this.Fourth = fourth;
		}

		/// <summary>
		/// The only fixed-arity constructor that sets code; the others leave it 0, so Code() falls
		/// back to FunctionId.
		/// </summary>
		protected FixedArgFunction(Criteria.CriteriaOperator op, FunctionFlags flags, Expression first, Expression second, Expression third, Expression fourth, int code)
			: this(op, flags, first, second, third, fourth)
		{
			this.code = (short)code;
		}

		internal override Expression GetChild(int index)
		{
			switch (index)
			{
				case 0:
					return this.First;
				case 1:
					return this.Second;
				case 2:
					return this.Third;
				case 3:
					return this.Fourth;
				default:
					throw new ArgumentOutOfRangeException("index");
			}
		}

		internal override void SetChild(int index, Expression child)
		{
			switch (index)
			{
				case 0:
					this.First = child;
					return;
				case 1:
					this.Second = child;
					return;
				case 2:
					this.Third = child;
					return;
				case 3:
					this.Fourth = child;
					return;
				default:
					throw new ArgumentOutOfRangeException("index");
			}
		}

		internal override int Code()
		{
			return this.code != 0 ? this.code : Math.Max(this.FunctionId, 0);
		}

		internal override void Attach(CalculationEngine engine)
		{
			// The four fields are gathered into a new array on every call, since there is no
			// argument array to pass.
			this.SetFlagsFromChildren(engine, this.flags, new Expression[] { this.First, this.Second, this.Third, this.Fourth });
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand result)
		{
			this.ApplyFourArguments(ref state, result, this.First, this.Second, this.Third, this.Fourth);
		}

		internal override Expression Visit(NodeVisitor visitor)
		{
			Expression[] arguments = new Expression[] { this.First, this.Second, this.Third, this.Fourth };
			// The check below compares references. The node stays as it is only when
			// RewriteNodeArray returns the very array it was given; a new array, even with equal
			// contents, produces a copy.
			Expression[] rewritten = visitor.RewriteNodeArray(arguments);
			if (rewritten == arguments)
			{
				return this;
			}
			FixedArgFunction copy = (FixedArgFunction)this.MemberwiseClone();
			copy.First = rewritten[0];
			copy.Second = rewritten[1];
			copy.Third = rewritten[2];
			copy.Fourth = rewritten[3];
			copy.passCount = 0u;
			return visitor.RewriteNode(copy);
		}
	}

	/// <summary>A function without arguments (PI, RAND, NOW ...).</summary>
	internal abstract class NullaryFunction : Expression
	{
		protected NullaryFunction(Criteria.CriteriaOperator op, FunctionFlags flags)
			: base(op, flags, 0)
		{
		}

		internal override void Compare(ref CalculationEngine.EvalState state, Expression parent, ref CharBuffer text)
		{
			// With no children, WriteCall writes the name followed by "()".
			this.BeginFormat(parent, ref text);
			BondFunctions.WriteCall(ref state, this, parent, ref text);
			this.EndFormat(parent, ref text);
		}
	}

	/// <summary>
	/// A function that folds over the values of any number of arguments (MAX, MIN, MEDIAN, ...):
	/// each argument's values are handed to the function through PushNumber and its relatives.
	/// </summary>
	internal abstract class AggregateFunctionBase : ExpressionBase
	{
		/// <summary>
		/// Every aggregate gets the same flags, ValueOnly and Deferred; a subclass chooses only the
		/// operator, the arguments and the code.
		/// </summary>
		protected AggregateFunctionBase(Criteria.CriteriaOperator op, Expression[] arguments, int code)
			: base(op, FunctionFlags.ValueOnly | FunctionFlags.Deferred, arguments, code)
		{
		}
	}
}
