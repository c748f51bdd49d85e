/*
 * Formula nodes that need no cell lookup: #REF! constants with or without an attached
 * AreaReference, inline array constants and parenthesized subexpressions. The #REF! nodes give
 * that error on every evaluation path, clear any text result, and write either the error text or
 * the reference followed by it. ArrayConstantNode passes its array on whole, or looks up the
 * element for the current state and gives #N/A when none is found. ParenthesesNode adds the
 * brackets when writing and leaves evaluation to its inner node's PrepareOperand.
 */
using System;

using SpreadsheetGear;

internal partial class BondFunctions
{
	/// <summary>
	/// #REF! constant with no reference. Each evaluation method sets #REF! on the operand, sink or
	/// state, and numeric results come back as 0.
	/// </summary>
	internal sealed class RefErrorOperand : ErrorNodeBase
	{
		internal RefErrorOperand(Criteria.CriteriaOperator kind)
			: base(kind, FunctionFlags.Unshared | FunctionFlags.ReferenceError | FunctionFlags.Constant)
		{
		}
		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			operand.SetError(ref state, ValueError.Ref);
		}
		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand operand)
		{
			operand.SetError(ref state, ValueError.Ref);
		}
		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			sink.SetError(state.Book, ValueError.Ref);
		}
		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			state.SetError(ValueError.Ref);
			return 0d;
		}
		internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
		{
			state.SetError(ValueError.Ref);
		}
		internal override void ApplyReferenceResult(ref CalculationEngine.EvalState state, ref CharBuffer text)
		{
			state.SetError(ValueError.Ref);
			text.SetLength(0);
		}
		/// <summary>
		/// The node itself is returned unless the visitor needs a copy. In that case a fresh node
		/// of the same kind goes through RewriteNode.
		/// </summary>
		internal override Expression Visit(NodeVisitor visitor)
		{
			if (!visitor.MustCopy())
			{
				return this;
			}
			return visitor.RewriteNode(new RefErrorOperand(GetNodeKind()));
		}
		/// <summary>
		/// Sets the same flags as the constructor.
		/// </summary>
		internal override void Attach(CalculationEngine engine)
		{
			SetFlags(engine, FunctionFlags.Unshared | FunctionFlags.ReferenceError | FunctionFlags.Constant);
		}
		internal override void Compare(ref CalculationEngine.EvalState state, Expression parent, ref CharBuffer text)
		{
			BeginFormat(parent, ref text);
			text.AppendString(state.GetFormulaContext().ErrorText(ValueError.Ref));
			FormatSuffix(ref state, ref text);
			EndFormat(parent, ref text);
		}
		/// <summary>
		/// The token is the kind followed by a padding of 8.
		/// </summary>
		internal override void WriteBinary(ref CalculationEngine.EvalState state)
		{
			state.PreviousToken.WriteToken(GetNodeKind());
			state.PreviousToken.WritePadding(8);
		}
	}

	/// <summary>
	/// KeyEquals always answers true and the hash depends only on the node kind. At this level two
	/// error nodes therefore differ only by kind in the hash; RefErrorSeedExpr adds its area to
	/// both.
	/// </summary>
	internal abstract class ErrorNodeBase : Expression
	{
		internal override bool KeyEquals(Expression other)
		{
			return true;
		}
		public override int GetHashCode()
		{
			return HashUtil.Scramble((int)GetNodeKind());
		}
		internal ErrorNodeBase(Criteria.CriteriaOperator kind, FunctionFlags flags)
			: base(kind, flags, 0)
		{
		}
	}

	/// <summary>
	/// #REF! node that keeps an AreaReference. It attaches, writes and passes that reference to
	/// visitors, yet every evaluation still gives #REF!.
	/// </summary>
	internal sealed class RefErrorSeedExpr : ErrorNodeBase
	{
		private AreaReference area;

		internal override bool KeyEquals(Expression other)
		{
			return base.KeyEquals(other) && object.ReferenceEquals(area, ((RefErrorSeedExpr)other).area);
		}
		public override int GetHashCode()
		{
			return HashUtil.CombineTwo(base.GetHashCode(), area.GetBaseHashCode());
		}
		internal RefErrorSeedExpr(Criteria.CriteriaOperator kind, AreaReference area)
			: base(kind, FunctionFlags.Unshared | FunctionFlags.ReferenceError | FunctionFlags.Constant)
		{
			this.area = area;
		}
		/// <summary>
		/// On pass count 0, the area is detached before the base preparation. Initialize attaches
		/// it again after the base initialization on pass count 0.
		/// </summary>
		internal override void Prepare()
		{
			if (GetPassCount() == 0u)
			{
				area.Detach();
			}
			base.Prepare();
		}
		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			operand.SetError(ref state, ValueError.Ref);
		}
		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand operand)
		{
			operand.SetError(ref state, ValueError.Ref);
		}
		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			sink.SetError(state.Book, ValueError.Ref);
		}
		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			state.SetError(ValueError.Ref);
			return 0d;
		}
		internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
		{
			state.SetError(ValueError.Ref);
		}
		internal override void ApplyReferenceResult(ref CalculationEngine.EvalState state, ref CharBuffer text)
		{
			state.SetError(ValueError.Ref);
			text.SetLength(0);
		}
		internal override AreaReference GetSubexpression()
		{
			return area;
		}
		/// <summary>
		/// The visitor may replace the area. A new node is built only when it did, or when a copy
		/// is required.
		/// </summary>
		internal override Expression Visit(NodeVisitor visitor)
		{
			AreaReference rewritten = visitor.RewriteSheetReference(area);
			if (!visitor.MustCopy() && object.ReferenceEquals(rewritten, area))
			{
				return this;
			}
			return visitor.RewriteNode(new RefErrorSeedExpr(GetNodeKind(), rewritten));
		}
		internal override void Attach(CalculationEngine engine)
		{
			SetFlags(engine, FunctionFlags.Unshared | FunctionFlags.ReferenceError | FunctionFlags.Constant);
		}
		internal override void Initialize(CalculationEngine engine)
		{
			base.Initialize(engine);
			if (GetPassCount() == 0u)
			{
				area.Attach();
			}
		}
		/// <summary>
		/// The #REF! text follows the sheet part only when TryWriteTo succeeds; the suffix is
		/// written either way.
		/// </summary>
		internal override void Compare(ref CalculationEngine.EvalState state, Expression parent, ref CharBuffer text)
		{
			BeginFormat(parent, ref text);
			if (area.TryWriteTo(ref state, ref text))
			{
				text.AppendString(state.GetFormulaContext().ErrorText(ValueError.Ref));
			}
			FormatSuffix(ref state, ref text);
			EndFormat(parent, ref text);
		}
		/// <summary>
		/// Kind, then the area reference, then a padding of 8.
		/// </summary>
		internal override void WriteBinary(ref CalculationEngine.EvalState state)
		{
			state.PreviousToken.WriteToken(GetNodeKind());
			state.PreviousToken.WriteRef(area);
			state.PreviousToken.WritePadding(8);
		}
	}

	/// <summary>
	/// Inline array constant. Two nodes match when their arrays match by content, and the hash
	/// mixes the kind with the content hash.
	/// </summary>
	internal sealed class ArrayConstantNode : Expression
	{
		private readonly ArrayResult array;

		internal override bool KeyEquals(Expression other)
		{
			ArrayConstantNode node = (ArrayConstantNode)other;
			return array.Matches(node.array);
		}
		public override int GetHashCode()
		{
			return HashUtil.CombineTwo((int)GetNodeKind(), array.GetContentHash());
		}
		internal ArrayConstantNode(Criteria.CriteriaOperator kind, ArrayResult array)
			: base(kind, FlagsForKind(kind), 0)
		{
			this.array = array;
		}
		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			// The reference and array kinds pass the whole array, as an area passes its
			// reference. The value kind uses the array result found for the current state. If
			// none is found, the operand becomes #N/A.
			if (GetNodeKind() != Criteria.CriteriaOperator.ArrayV)
			{
				operand.AssignArray(array);
				return;
			}
			NumericResult result = state.FindArrayResult(array);
			if (result != null)
			{
				result.CopyTo(ref state, operand);
				return;
			}
			operand.SetError(ref state, ValueError.NA);
		}
		/// <summary>
		/// Every kind passes the whole array, so an operator or a function spreads over it
		/// (SUM(-{1,2,3})); an array formula takes the element at its cell afterwards.
		/// </summary>
		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand operand)
		{
			operand.AssignArray(array);
		}
		/// <summary>
		/// The element found for the current state is written to the sink. Without one, the state
		/// gets #N/A before the sink is passed to the state.
		/// </summary>
		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			NumericResult result = state.FindArrayResult(array);
			if (result != null)
			{
				result.WriteRecord(ref state, ref sink);
				return;
			}
			state.SetError(ValueError.NA);
			state.ᜃ(ref sink);
		}
		/// <summary>
		/// Pushes the whole array, with no element lookup.
		/// </summary>
		internal override void EvaluateAndStore(ref CalculationEngine.EvalState state)
		{
			array.Push(ref state);
		}
		/// <summary>
		/// With no element for the current state, the result is #N/A, returned as 0.
		/// </summary>
		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			NumericResult result = state.FindArrayResult(array);
			if (result != null)
			{
				return result.ToNumber(ref state);
			}
			state.SetError(ValueError.NA);
			return 0d;
		}
		/// <summary>
		/// Stores the whole array, with no element lookup.
		/// </summary>
		internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
		{
			array.Store(ref state);
		}
		/// <summary>
		/// When no element is found, the text is cleared before #N/A is set.
		/// </summary>
		internal override void ApplyReferenceResult(ref CalculationEngine.EvalState state, ref CharBuffer text)
		{
			NumericResult result = state.FindArrayResult(array);
			if (result != null)
			{
				result.AppendText(ref state, ref text);
				return;
			}
			text.SetLength(0);
			state.SetError(ValueError.NA);
		}
		internal override Expression Visit(NodeVisitor visitor)
		{
			if (!visitor.MustCopy())
			{
				return this;
			}
			return visitor.RewriteNode(new ArrayConstantNode(GetNodeKind(), array));
		}
		internal override void Attach(CalculationEngine engine)
		{
			SetFlags(engine, FlagsForKind(GetNodeKind()));
		}
		/// <summary>
		/// The ArrayRef kind returns an array and every other kind returns a value; all kinds are
		/// Unshared.
		/// </summary>
		private static FunctionFlags FlagsForKind(Criteria.CriteriaOperator kind)
		{
			if (kind != Criteria.CriteriaOperator.ArrayRef)
			{
				return FunctionFlags.Unshared | FunctionFlags.ReturnsValue;
			}
			return FunctionFlags.Unshared | FunctionFlags.ReturnsArray;
		}
		/// <summary>
		/// Writes the items row by row inside braces, with the context's column separator between
		/// items and its row separator between rows. Two rows of two items give {a,b;c,d} when
		/// those separators are a comma and a semicolon. Each loop writes an item before it tests
		/// its count.
		/// </summary>
		internal override void Compare(ref CalculationEngine.EvalState state, Expression parent, ref CharBuffer text)
		{
			BeginFormat(parent, ref text);
			text.Append('{');
			int row = 0;
			while (true)
			{
				int column = 0;
				while (true)
				{
					array.AppendItem(ref state, row, column, ref text);
					if (++column == array.ColumnCount())
					{
						break;
					}
					text.Append(state.GetFormulaContext().ColumnSeparator());
				}
				if (++row == array.RowCount())
				{
					break;
				}
				text.Append(state.GetFormulaContext().RowSeparator());
			}
			text.Append('}');
			FormatSuffix(ref state, ref text);
			EndFormat(parent, ref text);
		}
		/// <summary>
		/// The header goes to PreviousToken as the kind and a padding of 7. The sizes and items go
		/// to TokenKind, each size stored minus one: 3 columns and 2 rows are written as byte 2 and
		/// word 1, then the items row by row.
		/// </summary>
		internal override void WriteBinary(ref CalculationEngine.EvalState state)
		{
			state.PreviousToken.WriteToken(GetNodeKind());
			state.PreviousToken.WritePadding(7);
			state.TokenKind.WriteByte(array.ColumnCount() - 1);
			state.TokenKind.WriteWord(array.RowCount() - 1);
			for (int row = 0; row < array.RowCount(); row++)
			{
				for (int column = 0; column < array.ColumnCount(); column++)
				{
					array.WriteItem(row, column, ref state.TokenKind);
				}
			}
		}
		/// <summary>
		/// A new node is built only for a different kind, and it shares the same array object.
		/// </summary>
		protected override Expression CloneWithKind(ref CalculationEngine.CellRefContext context, Criteria.CriteriaOperator kind)
		{
			if (GetNodeKind() != kind)
			{
				return new ArrayConstantNode(kind, array);
			}
			return this;
		}
	}

	internal sealed class ParenthesesNode : UnaryNode
	{
		/// <summary>
		/// Equal when both wrap the same inner node instance. The hash combines the inner hash with
		/// a fixed 29.
		/// </summary>
		internal override bool KeyEquals(Expression other)
		{
			return object.ReferenceEquals(inner, ((ParenthesesNode)other).inner);
		}
		public override int GetHashCode()
		{
			return HashUtil.CombineTwo(inner.GetHashCode(), 29);
		}
		/// <summary>
		/// The file format's parenthesis token follows its operand and carries no value class, so
		/// type conversions pass through to the operand (ConvertOperandType).
		/// </summary>
		internal ParenthesesNode(Expression inner)
			: base(Criteria.CriteriaOperator.Paren, inner)
		{
		}

		/// <summary>
		/// The parentheses are written here, around whatever the inner node writes with this node
		/// as its parent.
		/// </summary>
		internal override void Compare(ref CalculationEngine.EvalState state, Expression parent, ref CharBuffer text)
		{
			this.BeginFormat(parent, ref text);
			text.Append('(');
			inner.Compare(ref state, this, ref text);
			text.Append(')');
			this.EndFormat(parent, ref text);
		}
		/// <summary>
		/// Both paths call the inner PrepareOperand, so the inner node acts as it does there. An
		/// array constant inside parentheses, for example, still passes the whole array.
		/// </summary>
		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			inner.PrepareOperand(ref state, operand);
		}
		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand operand)
		{
			inner.PrepareOperand(ref state, operand);
		}
		/// <summary>
		/// Uses a temporary frame: the inner result goes into a pushed frame and is written to the
		/// sink. The frame is then popped, leaving the frame stack as it was.
		/// </summary>
		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			state.PushFrame();
			Operand frame = state.GetCurrentFrame();
			inner.PrepareOperand(ref state, frame);
			frame.WriteTo(ref state, ref sink);
			state.PopFrame();
		}
		/// <summary>
		/// Rebuilt only when the inner node changed. Unlike the other nodes here, it does not
		/// consult MustCopy.
		/// </summary>
		internal override Expression Visit(NodeVisitor visitor)
		{
			Expression rewritten = inner.Visit(visitor);
			if (object.ReferenceEquals(rewritten, inner))
			{
				return this;
			}
			return visitor.RewriteNode(new ParenthesesNode(rewritten));
		}
	}

	internal abstract partial class UnaryNode : Expression
	{
		/// <summary>
		/// The single child node, used by subclasses such as ParenthesesNode.
		/// </summary>
		protected Expression inner;

		/// <summary>
		/// Every index returns the one child.
		/// </summary>
		internal override Expression this[int index]
		{
			get { return inner; }
		}
	}
}
