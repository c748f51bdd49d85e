using System;
using SpreadsheetGear;

internal partial class BondFunctions
{
	/// <summary>
	/// How far a reference argument is taken when a formula is recalculated: as a value, as a
	/// reference, or as a whole range. Larger ranks include the smaller ones (see MaxOf).
	/// </summary>
	internal enum OperandRank
	{
		None,
		Value,
		Reference,
		Range
	}

	internal abstract partial class UnaryNode : Expression
	{
		protected UnaryNode(Criteria.CriteriaOperator kind, Expression inner)
			: base(kind, FunctionFlags.None, 1)
		{
			this.inner = inner;
		}

		internal override void SetChild(int index, Expression child)
		{
			if (index != 0)
			{
				throw new ArgumentOutOfRangeException("index");
			}
			this.inner = child;
		}

		internal override void Attach(CalculationEngine engine)
		{
			this.SetFlagsFromChild(engine, FunctionFlags.None, this.inner);
		}
	}

	/// <summary>
	/// The spaces and line breaks a user typed in a formula (the file format's space attribute):
	/// the low byte of spacing is the kind of white space, the high byte the count. The node
	/// stands for its operand in every evaluation and only adds the white space to the text.
	/// </summary>
	internal sealed class DependencyCollector : UnaryNode
	{
		private readonly ushort spacing;

		internal DependencyCollector(ushort spacing, Expression inner)
			: base(Criteria.CriteriaOperator.Attribute, inner)
		{
			this.spacing = spacing;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			this.inner.Evaluate(ref state, operand);
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand operand)
		{
			this.inner.PrepareOperand(ref state, operand);
		}

		internal override bool KeyEquals(Expression other)
		{
			DependencyCollector node = (DependencyCollector)other;
			return node.spacing == this.spacing && object.ReferenceEquals(node.inner, this.inner);
		}

		public override int GetHashCode()
		{
			return HashUtil.CombineTwo(this.inner.GetHashCode(), this.spacing);
		}

		/// <summary>The references below count as references of the formula.</summary>
		internal void Collect(ref CalculationEngine.EvalState state)
		{
			this.inner.CollectReferences(ref state);
		}

		/// <summary>
		/// Odd kinds are line breaks, even kinds spaces. Kinds 4 and 5 stand before a closing
		/// parenthesis and so follow the operand; the others precede it.
		/// </summary>
		internal override void Compare(ref CalculationEngine.EvalState state, Expression parent, ref CharBuffer text)
		{
			int kind = this.spacing & 0xFF;
			int count = this.spacing >> 8;
			char white = (kind & 1) != 0 ? '\n' : ' ';
			if (kind == 4 || kind == 5)
			{
				this.inner.Compare(ref state, parent, ref text);
				text.ᜀ(white, count);
				return;
			}
			text.ᜀ(white, count);
			this.inner.Compare(ref state, parent, ref text);
		}

		internal override void WriteBinary(ref CalculationEngine.EvalState state)
		{
			this.inner.WriteBinary(ref state);
			state.PreviousToken.WriteToken(Criteria.CriteriaOperator.Attribute);
			state.PreviousToken.WriteByte(0x40);
			state.PreviousToken.WriteWord(this.spacing);
		}

		internal override Expression Visit(NodeVisitor visitor)
		{
			Expression rewritten = this.inner.Visit(visitor);
			if (object.ReferenceEquals(rewritten, this.inner))
			{
				return this;
			}
			return visitor.RewriteNode(new DependencyCollector(this.spacing, rewritten));
		}
	}
}
