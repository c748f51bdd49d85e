using System;

using SpreadsheetGear;

/// <summary>
/// The formula engine's operator nodes: what the formula parsers (text and file records) build
/// for + - * / ^ &amp;, the comparisons and the prefix and postfix operators. An operand that is a
/// reference is read as its value.
/// </summary>
internal partial class BondFunctions
{
	/// <summary>An operator between two operands.</summary>
	internal abstract class OperatorNode : Expression
	{
		protected Expression left;
		protected Expression right;

		protected OperatorNode(Criteria.CriteriaOperator token, Expression left, Expression right)
			: this(token, FunctionFlags.None, left, right)
		{
		}

		protected OperatorNode(Criteria.CriteriaOperator token, FunctionFlags flags, Expression left, Expression right)
			: base(token, flags, 2)
		{
			this.left = left;
			this.right = right;
		}

		internal override Expression this[int index]
		{
			get
			{
				if (index == 0)
				{
					return this.left;
				}
				if (index == 1)
				{
					return this.right;
				}
				throw new ArgumentOutOfRangeException("index");
			}
		}

		internal override void SetChild(int index, Expression child)
		{
			if (index == 0)
			{
				this.left = child;
				return;
			}
			if (index == 1)
			{
				this.right = child;
				return;
			}
			throw new ArgumentOutOfRangeException("index");
		}

		internal override void Attach(CalculationEngine engine)
		{
			this.SetFlagsFromTwoChildren(engine, this.flags & FunctionFlags.Deferred, this.left, this.right);
		}

		/// <summary>The operator's sign as the formula text writes it.</summary>
		protected abstract string Symbol(ref CalculationEngine.EvalState state);

		/// <summary>The same operator over other operands (a node that rewrites itself in Visit keeps this).</summary>
		protected virtual Expression Rebuild(Expression left, Expression right)
		{
			return this;
		}

		internal override void Compare(ref CalculationEngine.EvalState state, Expression parent, ref CharBuffer text)
		{
			this.left.Compare(ref state, this, ref text);
			text.Append(this.Symbol(ref state));
			this.right.Compare(ref state, this, ref text);
		}

		internal override Expression Visit(NodeVisitor visitor)
		{
			Expression first = this.left;
			Expression second = this.right;
			if (visitor.RewriteNodes(ref first, ref second))
			{
				return this.Rebuild(first, second);
			}
			return this;
		}

		/// <summary>
		/// An operator flagged Deferred prepares both operands, and an array operand spreads it over
		/// its elements (EvaluateOperandPairInto); the others evaluate.
		/// </summary>
		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand operand)
		{
			if (!this.emx())
			{
				this.Evaluate(ref state, operand);
				return;
			}
			this.ApplyTwoArguments(ref state, operand, this.left, this.right);
		}

		/// <summary>Evaluates both operands as values and works out the pair (EvaluateOperandPairInto).</summary>
		protected void EvaluatePair(ref CalculationEngine.EvalState state, Operand operand)
		{
			Operand first = OperatorNode.EvaluateOperand(ref state, this.left);
			Operand second = OperatorNode.EvaluateOperand(ref state, this.right);
			this.EvaluateOperandPairInto(ref state, first, second, operand);
			state.PopFrame();
			state.PopFrame();
		}

		/// <summary>Evaluates an operand into a frame of its own and reads it as a value.</summary>
		protected static Operand EvaluateOperand(ref CalculationEngine.EvalState state, Expression operand)
		{
			state.PushFrame();
			Operand frame = state.GetCurrentFrame();
			operand.Evaluate(ref state, frame);
			frame.Dereference(ref state);
			return frame;
		}
	}

	/// <summary>An arithmetic operator: both operands are read as numbers.</summary>
	internal abstract class ArithmeticNode : OperatorNode
	{
		protected ArithmeticNode(Criteria.CriteriaOperator token, Expression left, Expression right)
			: base(token, FunctionFlags.Deferred, left, right)
		{
		}

		protected abstract double Apply(ref CalculationEngine.EvalState state, double left, double right);

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			double first = this.left.EvaluateAsDoubleValue(ref state);
			if (state.HasError())
			{
				return 0.0;
			}
			double second = this.right.EvaluateAsDoubleValue(ref state);
			if (state.HasError())
			{
				return 0.0;
			}
			return state.ᜇ(this.Apply(ref state, first, second));
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			if (state.HasRecalc())
			{
				this.EvaluateArray(ref state, operand);
				return;
			}
			ValueError saved = state.GetError();
			state.ClearError();
			double value = this.EvaluateAsDoubleValue(ref state);
			if (state.HasError())
			{
				operand.SetError(state.GetError());
			}
			else
			{
				operand.SetNumber(value);
				if (saved != ValueError.None)
				{
					state.RestoreError(saved);
				}
			}
		}
		/// <summary>In an array formula an area or array operand is taken element by element (ApplyArrayPair).</summary>
		private void EvaluateArray(ref CalculationEngine.EvalState state, Operand operand)
		{
			this.left.PrepareOperand(ref state, operand);
			state.PushFrame();
			Operand second = state.GetCurrentFrame();
			this.right.PrepareOperand(ref state, second);
			bool firstArray = this.IsArrayOperand(ref state, this.left, operand);
			bool secondArray = this.IsArrayOperand(ref state, this.right, second);
			if (firstArray | secondArray)
			{
				if (firstArray)
				{
					operand.ConvertToArray(ref state);
				}
				if (secondArray)
				{
					second.ConvertToArray(ref state);
				}
				this.ApplyArrayPair(ref state, operand, second);
			}
			else
			{
				operand.Dereference(ref state);
				second.Dereference(ref state);
				this.EvaluateOperandPairInto(ref state, operand, second, operand);
			}
			state.PopFrame();
		}

		internal override void EvaluateOperandPairInto(ref CalculationEngine.EvalState state, Operand first, Operand second, NumericResult result)
		{
			double a = first.ToNumber(ref state);
			double b = second.ToNumber(ref state);
			if (state.HasNoError())
			{
				result.SetNumber(state.ᜇ(this.Apply(ref state, a, b)));
			}
		}
	}

	internal sealed class AddExpr : ArithmeticNode
	{
		internal AddExpr(Expression left, Expression right)
			: base(Criteria.CriteriaOperator.Add, left, right)
		{
		}

		protected override double Apply(ref CalculationEngine.EvalState state, double left, double right)
		{
			return left + right;
		}

		protected override string Symbol(ref CalculationEngine.EvalState state)
		{
			return "+";
		}

		protected override Expression Rebuild(Expression left, Expression right)
		{
			return new AddExpr(left, right);
		}
	}

	internal sealed class MultiplyExpr : ArithmeticNode
	{
		internal MultiplyExpr(Expression left, Expression right)
			: base(Criteria.CriteriaOperator.Multiply, left, right)
		{
		}

		protected override double Apply(ref CalculationEngine.EvalState state, double left, double right)
		{
			return left * right;
		}

		protected override string Symbol(ref CalculationEngine.EvalState state)
		{
			return "*";
		}

		protected override Expression Rebuild(Expression left, Expression right)
		{
			return new MultiplyExpr(left, right);
		}
	}

	/// <summary>A zero divisor is #DIV/0!.</summary>
	internal sealed class DivideExpr : ArithmeticNode
	{
		internal DivideExpr(Expression left, Expression right)
			: base(Criteria.CriteriaOperator.Divide, left, right)
		{
		}

		protected override double Apply(ref CalculationEngine.EvalState state, double left, double right)
		{
			if (right == 0.0)
			{
				state.SetError(ValueError.Div0);
				return 0.0;
			}
			return left / right;
		}

		protected override string Symbol(ref CalculationEngine.EvalState state)
		{
			return "/";
		}

		protected override Expression Rebuild(Expression left, Expression right)
		{
			return new DivideExpr(left, right);
		}
	}

	/// <summary>0^0 and 0 to a negative power are #NUM! and #DIV/0!; a negative base to a fraction is #NUM!.</summary>
	internal sealed class PowerExpr : ArithmeticNode
	{
		internal PowerExpr(Expression left, Expression right)
			: base(Criteria.CriteriaOperator.Power, left, right)
		{
		}

		protected override double Apply(ref CalculationEngine.EvalState state, double left, double right)
		{
			if (left == 0.0)
			{
				if (right == 0.0)
				{
					state.SetError(ValueError.Num);
					return 0.0;
				}
				if (right < 0.0)
				{
					state.SetError(ValueError.Div0);
					return 0.0;
				}
			}
			return Math.Pow(left, right);
		}

		protected override string Symbol(ref CalculationEngine.EvalState state)
		{
			return "^";
		}

		protected override Expression Rebuild(Expression left, Expression right)
		{
			return new PowerExpr(left, right);
		}
	}

	/// <summary>Both operands as text, joined.</summary>
	internal sealed class ConcatNode : OperatorNode
	{
		internal ConcatNode(Expression left, Expression right)
			: base(Criteria.CriteriaOperator.Concat, FunctionFlags.Deferred, left, right)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			this.EvaluatePair(ref state, operand);
		}

		/// <summary>One pair of operands (an array operand's elements, see ApplyArrayPair).</summary>
		internal override void EvaluateOperandPairInto(ref CalculationEngine.EvalState state, Operand first, Operand second, NumericResult result)
		{
			CharBuffer text = new CharBuffer(16);
			CharBuffer tail = new CharBuffer(16);
			first.Dereference(ref state);
			second.Dereference(ref state);
			first.ToText(ref state, ref text);
			second.ToText(ref state, ref tail);
			if (state.HasError())
			{
				result.SetError(state.GetError());
				return;
			}
			text.Append(ref tail);
			result.SetText(ref text);
		}

		protected override string Symbol(ref CalculationEngine.EvalState state)
		{
			return "&";
		}

		protected override Expression Rebuild(Expression left, Expression right)
		{
			return new ConcatNode(left, right);
		}
	}

	/// <summary>
	/// What a comparison asks of the order of its operands (see ComparisonNode): each kind is an
	/// operator type argument, as the parsers name it (LessNode for &lt; and so on).
	/// </summary>
	internal abstract class ComparisonKind
	{
		internal abstract bool Test(int order);

		internal abstract string Symbol();
	}

	internal sealed class LessNode : ComparisonKind
	{
		internal override bool Test(int order) { return order < 0; }
		internal override string Symbol() { return "<"; }
	}

	internal sealed class LessOrEqualNode : ComparisonKind
	{
		internal override bool Test(int order) { return order <= 0; }
		internal override string Symbol() { return "<="; }
	}

	internal sealed class EqualNode : ComparisonKind
	{
		internal override bool Test(int order) { return order == 0; }
		internal override string Symbol() { return "="; }
	}

	internal sealed class GreaterOrEqualNode : ComparisonKind
	{
		internal override bool Test(int order) { return order >= 0; }
		internal override string Symbol() { return ">="; }
	}

	internal sealed class GreaterNode : ComparisonKind
	{
		internal override bool Test(int order) { return order > 0; }
		internal override string Symbol() { return ">"; }
	}

	internal sealed class NotEqualNode : ComparisonKind
	{
		internal override bool Test(int order) { return order != 0; }
		internal override string Symbol() { return "<>"; }
	}

	/// <summary>
	/// A comparison. Numbers sort before text and text before booleans; text compares without
	/// regard to case; an empty operand is 0, empty text or FALSE as the other side asks; an error
	/// in either operand is the result.
	/// </summary>
	internal sealed class ComparisonNode<TOperator> : OperatorNode where TOperator : ComparisonKind, new()
	{
		private static readonly TOperator kind = new TOperator();

		internal ComparisonNode(Criteria.CriteriaOperator token, Expression left, Expression right)
			: base(token, FunctionFlags.Deferred, left, right)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			this.EvaluatePair(ref state, operand);
		}

		/// <summary>One pair of operands (an array operand's elements, see ApplyArrayPair).</summary>
		internal override void EvaluateOperandPairInto(ref CalculationEngine.EvalState state, Operand first, Operand second, NumericResult result)
		{
			first.Dereference(ref state);
			second.Dereference(ref state);
			if (first.IsError() || second.IsError())
			{
				result.SetError(first.IsError() ? first.GetError() : second.GetError());
			}
			else
			{
				result.SetBoolean(kind.Test(ComparisonNode<TOperator>.Order(ref state, first, second)));
			}
		}

		private static int Rank(Operand value, Operand other)
		{
			if (value.IsEmpty())
			{
				return other.IsEmpty() ? 0 : ComparisonNode<TOperator>.Rank(other, other);
			}
			if (value.IsNumber())
			{
				return 0;
			}
			if (value.IsText())
			{
				return 1;
			}
			return 2;
		}

		private static int Order(ref CalculationEngine.EvalState state, Operand first, Operand second)
		{
			int rank = ComparisonNode<TOperator>.Rank(first, second);
			int otherRank = ComparisonNode<TOperator>.Rank(second, first);
			if (rank != otherRank)
			{
				return rank < otherRank ? -1 : 1;
			}
			switch (rank)
			{
				case 0:
					return (first.IsEmpty() ? 0.0 : first.GetNumber()).CompareTo(second.IsEmpty() ? 0.0 : second.GetNumber());
				case 1:
					CharBuffer a = new CharBuffer(16);
					CharBuffer b = new CharBuffer(16);
					first.ToText(ref state, ref a);
					second.ToText(ref state, ref b);
					return Math.Sign(string.Compare(a.ToString(), b.ToString(), StringComparison.OrdinalIgnoreCase));
				default:
					return (first.IsEmpty() ? false : first.GetBoolean()).CompareTo(second.IsEmpty() ? false : second.GetBoolean());
			}
		}

		protected override string Symbol(ref CalculationEngine.EvalState state)
		{
			return kind.Symbol();
		}

		protected override Expression Rebuild(Expression left, Expression right)
		{
			return new ComparisonNode<TOperator>(this.GetToken(), left, right);
		}
	}

	/// <summary>An operator with one operand, read as a number.</summary>
	/// <summary>
	/// A leading +: the value read as a number. The first commit's part of the class (its
	/// constructor) is in 007 BondFunctions.ArrayFormulaAndOperators.cs; this part holds what it lacks.
	/// </summary>
	internal sealed partial class UnaryPlusNode
	{
		protected override string Symbol(ref CalculationEngine.EvalState context)
		{
			return "+";
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			return this.operand.EvaluateAsDoubleValue(ref state);
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			result.ᜀ(ref state, this.operand.EvaluateAsDoubleValue(ref state));
		}

		internal override void EvaluateOperandInto(ref CalculationEngine.EvalState state, Operand source, NumericResult sink)
		{
			sink.ᜀ(ref state, source.ᜎ(ref state));
		}

		internal override Expression Visit(NodeVisitor visitor)
		{
			Expression rewritten = this.operand.eap(visitor);
			if (rewritten == this.operand)
			{
				return this;
			}
			return visitor.ᜁ(new UnaryPlusNode(rewritten));
		}
	}

	/// <summary>A trailing % divides by 100.</summary>
	internal sealed class PercentNode : PrefixNode
	{
		internal PercentNode(Expression operand)
			: base(Criteria.CriteriaOperator.Percent, FunctionFlags.None, operand)
		{
		}

		protected override string Symbol(ref CalculationEngine.EvalState context)
		{
			return "%";
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			return this.operand.EvaluateAsDoubleValue(ref state) / 100.0;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			result.ᜀ(ref state, this.EvaluateAsDoubleValue(ref state));
		}

		internal override void EvaluateOperandInto(ref CalculationEngine.EvalState state, Operand source, NumericResult sink)
		{
			sink.ᜀ(ref state, source.ᜎ(ref state) / 100.0);
		}

		internal override Expression Visit(NodeVisitor visitor)
		{
			Expression rewritten = this.operand.eap(visitor);
			if (rewritten == this.operand)
			{
				return this;
			}
			return visitor.ᜁ(new PercentNode(rewritten));
		}

		internal override void Compare(ref CalculationEngine.EvalState state, Expression parent, ref CharBuffer text)
		{
			this.operand.Compare(ref state, this, ref text);
			text.Append('%');
		}
	}
	/// <summary>A number typed in a formula.</summary>
	internal sealed class NumberExpr : Expression
	{
		private double value;

		internal NumberExpr(double value)
			: base(Criteria.CriteriaOperator.Number, FunctionFlags.ConstantValue | FunctionFlags.ValueOnly, 0)
		{
			this.value = value;
		}

		internal double GetValue()
		{
			return this.value;
		}

		/// <summary>Only while the node is built (a leading minus folded into it).</summary>
		internal void SetValue(double value)
		{
			this.value = value;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			operand.SetNumber(this.value);
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			return this.value;
		}

		internal override bool KeyEquals(Expression other)
		{
			NumberExpr number = other as NumberExpr;
			return number != null && number.value.Equals(this.value);
		}

		public override int GetHashCode()
		{
			return HashUtil.CombineTwo((int)Criteria.CriteriaOperator.Number, this.value.GetHashCode());
		}

		internal override void Compare(ref CalculationEngine.EvalState state, Expression parent, ref CharBuffer text)
		{
			text.AppendNumber(this.value, state.GetFormulaContext());
		}

		internal override void WriteBinary(ref CalculationEngine.EvalState state)
		{
			state.PreviousToken.WriteToken(Criteria.CriteriaOperator.Number);
			state.PreviousToken.WriteDouble(ref this.value);
		}
	}

	/// <summary>A whole number typed in a formula (0..65535, as the file format stores it).</summary>
	internal partial class IntNode
	{
		internal int GetValue()
		{
			return (int)this.constantValue;
		}

		internal override void Compare(ref CalculationEngine.EvalState state, Expression parent, ref CharBuffer text)
		{
			text.Append(this.GetValue());
		}

		internal override void WriteBinary(ref CalculationEngine.EvalState state)
		{
			state.PreviousToken.WriteToken(Criteria.CriteriaOperator.Integer);
			state.PreviousToken.WriteWord(this.truncatedValue);
		}

		/// <summary>The 0 the engine shares (see GetIntNode).</summary>
		internal sealed class ZeroNode : IntNode
		{
			internal ZeroNode()
				: base(0)
			{
			}
		}
	}

	/// <summary>TRUE or FALSE typed in a formula; the engine keeps one node of each.</summary>
	internal sealed class BoolNode : Expression
	{
		private readonly bool value;

		internal BoolNode(bool value)
			: base(Criteria.CriteriaOperator.Bool, FunctionFlags.ConstantValue, 0)
		{
			this.value = value;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			operand.SetBoolean(this.value);
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			return this.value ? 1.0 : 0.0;
		}

		internal override bool KeyEquals(Expression other)
		{
			return object.ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return HashUtil.CombineTwo((int)Criteria.CriteriaOperator.Bool, this.value ? 1 : 0);
		}

		internal override void Compare(ref CalculationEngine.EvalState state, Expression parent, ref CharBuffer text)
		{
			text.Append(this.value ? "TRUE" : "FALSE");
		}

		internal override void WriteBinary(ref CalculationEngine.EvalState state)
		{
			state.PreviousToken.WriteToken(Criteria.CriteriaOperator.Bool);
			state.PreviousToken.WriteByte((byte)(this.value ? 1 : 0));
		}
	}

	/// <summary>An argument left out of a function call (as in =IF(A1,,2)); it evaluates as empty.</summary>
	internal sealed class ArrayNodeCache : Expression
	{
		internal ArrayNodeCache()
			: base(Criteria.CriteriaOperator.MissingArg, FunctionFlags.None, 0)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			operand.SetEmpty();
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			return 0.0;
		}

		internal override bool KeyEquals(Expression other)
		{
			return other is ArrayNodeCache;
		}

		public override int GetHashCode()
		{
			return (int)Criteria.CriteriaOperator.MissingArg;
		}
	}
}
