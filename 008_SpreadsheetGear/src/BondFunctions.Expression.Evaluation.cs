/*
 * Answers questions about formula expression tree nodes, evaluates them on the frame stack in
 * CalculationEngine.EvalState, and sets node flags from children when a tree is built. Evaluation
 * puts each argument into its own Operand frame: the first argument goes in the caller's result
 * frame and the others in frames pushed after it. NeedsArrayEvaluation then decides between one
 * EvaluateAt call at the first frame index and an element-wise loop (ApplyArrayFunction,
 * ApplyArrayPair, ApplyArrayArguments). That loop sets MaxIndex to the row and MinIndex to the
 * column for each element. Every helper pops exactly the frames it pushed, so the frame index is
 * balanced on return. The base EvaluateAt and Evaluate give #N/A, and subclasses override them to
 * do real work.
 */
using SpreadsheetGear;

internal partial class BondFunctions
{
	internal abstract partial class Expression : ObjectBase, IEqualityKey<BondFunctions.Expression>
	{
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsStaticReference()
		{
			// A node that is not static is never a static reference, whatever its children are.
			if (!this.IsStatic())
			{
				return false;
			}
			// A deferred node qualifies only as a two-child OperatorNode or a one-child UnaryNode
			// whose children are all static references; any other deferred shape gives false.
			if ((this.GetFlags() & BondFunctions.FunctionFlags.Deferred) != 0)
			{
				if (this.ChildCount() == 2 && this is BondFunctions.OperatorNode)
				{
					return this.GetChild(0).IsStaticReference() && this.GetChild(1).IsStaticReference();
				}
				return this.ChildCount() == 1 && this is BondFunctions.UnaryNode && this.GetChild(0).IsStaticReference();
			}
			else
			{
				// A non-deferred leaf counts as a static reference; for a non-deferred node with
				// children, only the first child is checked.
				if (this.ChildCount() == 0)
				{
					return true;
				}
				return this.GetChild(0).IsStaticReference();
			}
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal bool ContainsVolatile()
		{
			// Any one of these three flags answers true at once, with no walk of the children.
			if ((this.GetFlags() & (BondFunctions.FunctionFlags.RangeOperand | BondFunctions.FunctionFlags.Volatile | BondFunctions.FunctionFlags.HasSheetReference)) != 0)
			{
				return true;
			}
			// Only nodes flagged as array operands are searched further. Without that flag and
			// without the three flags above, the answer is false.
			if (this.IsArrayOperand())
			{
				BondFunctions.NameNode nameNode = this as BondFunctions.NameNode;
				if (nameNode != null)
				{
					// Name and ArrayNode2 nodes answer for themselves through IsVolatile instead
					// of having their children walked.
					return nameNode.IsVolatile();
				}
				BondFunctions.ArrayNode2 arrayNode = this as BondFunctions.ArrayNode2;
				if (arrayNode != null)
				{
					return arrayNode.IsVolatile();
				}
				// Any other array-operand node is volatile if any child is, checked recursively in
				// child order.
				for (int i = 0; i < this.ChildCount(); i++)
				{
					if (this.GetChild(i).ContainsVolatile())
					{
						return true;
					}
				}
			}
			return false;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsSingleValue()
		{
			// Reads the flags field directly, while several other checks go through GetFlags().
			return (this.flags & BondFunctions.FunctionFlags.SingleValue) != 0;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsArrayOperand()
		{
			return (this.flags & BondFunctions.FunctionFlags.ArrayOperand) != 0;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsRangeOperand()
		{
			return (this.flags & BondFunctions.FunctionFlags.RangeOperand) != 0;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal BondFunctions.Criteria.CriteriaOperator GetNodeKind()
		{
			return this.GetToken();
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsBooleanResult()
		{
			// Unary nodes pass the question down to their single child, so a chain of unary
			// operators answers for the innermost operand.
			if (!(this is BondFunctions.UnaryNode))
			{
				return BondFunctions.IsExtendedOperator(this.GetNodeKind());
			}
			return this.GetChild(0).IsBooleanResult();
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsNumericResult()
		{
			if (!(this is BondFunctions.UnaryNode))
			{
				return BondFunctions.IsExtendedOrGroupOperator(this.GetNodeKind());
			}
			return this.GetChild(0).IsNumericResult();
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal virtual bool IsVolatileLeaf()
		{
			return false;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal virtual bool IsConstantLeaf()
		{
			return false;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsErrorNode()
		{
			return BondFunctions.HasNoBaseFlags(this.GetFlags());
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsLogicalNode()
		{
			return BondFunctions.HasPlainFlag(this.GetFlags());
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsTextResult()
		{
			return BondFunctions.IsBelowGroupRange(this.GetNodeKind());
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsNotBlank()
		{
			// Only a range node without the external-reference flag can be blank; every other node
			// reports not blank.
			return (this.GetFlags() & BondFunctions.FunctionFlags.HasExternalReference) != 0 || !this.IsRangeNode();
		}
		internal bool HasBlankArgument(int row, int column)
		{
			// A node that can be blank is asked through ContainsArgument whether the given row and
			// column fall inside it.
			bool flag = this.IsNotBlank();
			if (!flag)
			{
				flag = this.ContainsArgument(row, column);
			}
			return flag;
		}
		internal static BondFunctions.Expression.ExpressionResult GetArgumentKind(BondFunctions.FunctionFlags functionFlags)
		{
			// Constant or volatile flags give Handled; every other combination gives Values
			// together with References.
			if ((functionFlags & (BondFunctions.FunctionFlags.Constant | BondFunctions.FunctionFlags.Volatile)) != 0)
			{
				return BondFunctions.Expression.ExpressionResult.Handled;
			}
			return BondFunctions.Expression.ExpressionResult.Values | BondFunctions.Expression.ExpressionResult.References;
		}
		internal virtual BondFunctions.Expression.ExpressionResult EvaluateArguments(ref CalculationEngine.EvalState state, int index, BondFunctions.OperandRank rank)
		{
			// An error node (no base flags set) leaves the state untouched; any other node resets
			// the current cell before reporting Handled.
			if (this.IsErrorNode())
			{
				return BondFunctions.Expression.ExpressionResult.Values | BondFunctions.Expression.ExpressionResult.References;
			}
			state.ResetCurrentCell();
			return BondFunctions.Expression.ExpressionResult.Handled;
		}
		protected virtual bool ContainsArgument(int row, int column)
		{
			// Only single-value children are consulted, and a leaf with no override answers false.
			for (int i = 0; i < this.ChildCount(); i++)
			{
				if (this.GetChild(i).IsSingleValue() && this.GetChild(i).ContainsArgument(row, column))
				{
					return true;
				}
			}
			return false;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsNumberOrRange()
		{
			if (!(this is BondFunctions.UnaryNode))
			{
				return BondFunctions.IsGroupRange(this.GetNodeKind());
			}
			return this.GetChild(0).IsNumberOrRange();
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal virtual bool IsParenthesized()
		{
			return false;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsNameNode()
		{
			return BondFunctions.IsSecondGroupRange(this.GetNodeKind());
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsRangeNode()
		{
			return BondFunctions.IsRangeOrBelow(this.GetNodeKind());
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal bool RequiresArrayEvaluation()
		{
			// Any of these four flags settles the answer before the token walk below.
			if ((this.flags & (BondFunctions.FunctionFlags.ArrayOperand | BondFunctions.FunctionFlags.RangeOperand | BondFunctions.FunctionFlags.Volatile | BondFunctions.FunctionFlags.RequiresArray)) != 0)
			{
				return true;
			}
			BondFunctions.Expression node = this;
			while (true)
			{
				// The walk follows first children down through unary nodes, normalizing each
				// token; the first matching operator decides, and a non-unary node with no match
				// ends the walk with false.
				switch (BondFunctions.NormalizeOperator(node.GetToken()))
				{
				// This operator defers to IsArrayName instead of answering true outright.
				case BondFunctions.Criteria.CriteriaOperator.ᜍ:
					return node.IsArrayName();
				case BondFunctions.Criteria.CriteriaOperator.ᜀ:
				case BondFunctions.Criteria.CriteriaOperator.ᜋ:
				case BondFunctions.Criteria.CriteriaOperator.FunctionVar:
				case BondFunctions.Criteria.CriteriaOperator.AreaError3D:
					return true;
				}
				if (!(node is BondFunctions.UnaryNode))
				{
					break;
				}
				node = node.GetChild(0);
			}
			return false;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsFunctionCall()
		{
			return (this.GetFlags() & BondFunctions.FunctionFlags.HasSheetReference) != 0;
		}
		internal BondFunctions.Expression UnwrapOperand()
		{
			// Unwraps a single level only: a Wrapped node or ParenthesesNode yields its first
			// child, a Missing node yields null, and every other node yields itself. Callers must
			// therefore handle null.
			switch (this.GetNodeKind())
			{
			case BondFunctions.Criteria.CriteriaOperator.Wrapped:
				return this.GetChild(0);
			case BondFunctions.Criteria.CriteriaOperator.Missing:
				return null;
			default:
				if (this is BondFunctions.ParenthesesNode)
				{
					return this.GetChild(0);
				}
				return this;
			}
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal uint GetPassCount()
		{
			return this.passCount;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal global::ColorChannelStep GetValueType()
		{
			// The mask keeps only the bits worth 32 and 64. For example, kind 101 gives 96, kind
			// 70 gives 64, and any kind below 32 gives 0.
			return (global::ColorChannelStep)((int)this.GetNodeKind() & 96);
		}
		internal virtual void Prepare()
		{
			// The post-increment lets only the first call (passCount was 0) descend into the
			// children. Later calls just count, so a subtree shared by two parents is prepared
			// once and ends with passCount 2.
			if (this.passCount++ != 0u)
			{
				return;
			}
			for (int i = 0; i < this.ChildCount(); i++)
			{
				this.GetChild(i).Prepare();
			}
		}
		internal void ReleaseChildren()
		{
			// Among leaves, only a CellReferenceNode has anything to release.
			if (this.ChildCount() == 0)
			{
				BondFunctions.CellReferenceNode cellNode = this as BondFunctions.CellReferenceNode;
				if (cellNode != null)
				{
					cellNode.Release();
				}
				return;
			}
			// Descends only into children that report HasNameReference; other subtrees are left
			// alone.
			for (int i = 0; i < this.childCount; i++)
			{
				if (this.GetChild(i).HasNameReference())
				{
					this.GetChild(i).ReleaseChildren();
				}
			}
		}
		/// <summary>
		/// The base push methods discard their value; nodes that gather values override them.
		/// </summary>
		internal virtual void PushBoolean(ref CalculationEngine.EvalState state, bool value)
		{
		}
		internal virtual void PushNumber(ref CalculationEngine.EvalState state, double value)
		{
		}
		internal virtual void PushNumberArray(ref CalculationEngine.EvalState state, double[] values, int start, int count)
		{
			// Pushes values[start] through values[start + count - 1] one at a time through
			// PushNumber. For example, start 2 with count 3 pushes indexes 2, 3 and 4. The caller
			// must keep that range inside the array.
			for (int i = 0; i < count; i++)
			{
				this.PushNumber(ref state, values[start + i]);
			}
		}
		internal virtual void PushValueArray(ref CalculationEngine.EvalState state, Worksheet2.ValueSink[] values, int start, int count)
		{
			for (int i = 0; i < count; i++)
			{
				// Each sink is turned into a number with NumberValueGet before it is pushed, so
				// overrides of PushNumber see only doubles.
				this.PushNumber(ref state, values[start + i].NumberValueGet());
			}
		}
		internal virtual void PushBlank(ref CalculationEngine.EvalState state)
		{
		}
		internal virtual void EvaluateToBlank(ref CalculationEngine.EvalState state)
		{
			this.PushBlank(ref state);
		}
		internal virtual void EvaluateOperandInto(ref CalculationEngine.EvalState state, BondFunctions.Operand operand, BondFunctions.NumericResult result)
		{
			// When the operand already is the top frame it is in the position EvaluateAt expects,
			// so it is evaluated there without copying.
			BondFunctions.Operand frame = state.GetCurrentFrame();
			if (operand == frame)
			{
				this.EvaluateAt(ref state, state.GetFrameIndex(), result);
				return;
			}
			// Otherwise the operand is copied into a fresh top frame so that EvaluateAt finds its
			// argument at the current frame index.
			state.PushFrame();
			BondFunctions.Operand copy = state.GetCurrentFrame();
			copy.CopyFrom(ref state, operand, true);
			// If the result is the frame that was on top before the push, the evaluation writes
			// into the copy and the value is copied back afterwards. The outer frame is then
			// written only once evaluation has finished.
			if (result != frame)
			{
				this.EvaluateAt(ref state, state.GetFrameIndex(), result);
			}
			else
			{
				this.EvaluateAt(ref state, state.GetFrameIndex(), copy);
				copy.CopyTo(ref state, result);
			}
			state.PopFrame();
		}
		internal virtual void EvaluateOperandPairInto(ref CalculationEngine.EvalState state, BondFunctions.Operand first, BondFunctions.Operand second, BondFunctions.NumericResult result)
		{
			// A pair is expected in the top two frames, at index and index + 1; when both operands
			// are already there, no copying is needed.
			int index = state.GetFrameIndex() - 1;
			BondFunctions.Operand frame = state.GetFrames()[index];
			if (first == frame && second == state.GetFrames()[index + 1])
			{
				this.EvaluateAt(ref state, index, result);
				return;
			}
			// PushFramePair adds two frames, so the index is computed again to point at the first
			// of the new pair.
			state.PushFramePair();
			index = state.GetFrameIndex() - 1;
			BondFunctions.Operand copy = state.GetFrames()[index];
			copy.CopyFrom(ref state, first, true);
			state.GetFrames()[index + 1].CopyFrom(ref state, second, true);
			if (result != frame)
			{
				this.EvaluateAt(ref state, index, result);
			}
			else
			{
				this.EvaluateAt(ref state, index, copy);
				copy.CopyTo(ref state, result);
			}
			state.PopFramePair();
		}
		internal virtual void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
		{
			// The base version reports #N/A; subclasses supply the real computation.
			result.SetError(ref state, ValueError.NA);
		}
		internal virtual void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand operand)
		{
			operand.SetError(ref state, ValueError.NA);
		}
		internal void ApplySingleArgument(ref CalculationEngine.EvalState state, BondFunctions.Operand result, BondFunctions.Expression argument)
		{
			// The single argument is prepared straight into the result frame, which serves both as
			// the input and as the output.
			argument.PrepareOperand(ref state, result);
			if (this.NeedsArrayEvaluation(ref state, argument, result, 0))
			{
				this.ApplyArrayFunction(ref state, result);
				return;
			}
			this.EvaluateOperandInto(ref state, result, result);
		}
		internal void ApplyTwoArguments(ref CalculationEngine.EvalState state, BondFunctions.Operand result, BondFunctions.Expression first, BondFunctions.Expression second)
		{
			// The first argument uses the caller's result frame and the second a pushed frame, so
			// the two sit next to each other as EvaluateOperandPairInto expects.
			first.PrepareOperand(ref state, result);
			state.PushFrame();
			BondFunctions.Operand secondOperand = state.GetCurrentFrame();
			second.PrepareOperand(ref state, secondOperand);
			// The non-short-circuit | calls NeedsArrayEvaluation for every argument, even after an
			// earlier one has returned true.
			if (this.NeedsArrayEvaluation(ref state, first, result, 0) | this.NeedsArrayEvaluation(ref state, second, secondOperand, 1))
			{
				this.ApplyArrayPair(ref state, result, secondOperand);
			}
			else
			{
				this.EvaluateOperandPairInto(ref state, result, secondOperand, result);
			}
			state.PopFrame();
		}
		internal void ApplyThreeArguments(ref CalculationEngine.EvalState state, BondFunctions.Operand result, BondFunctions.Expression first, BondFunctions.Expression second, BondFunctions.Expression third)
		{
			// The saved index is the result frame; the three arguments occupy frameIndex,
			// frameIndex + 1 and frameIndex + 2.
			int frameIndex = state.GetFrameIndex();
			first.PrepareOperand(ref state, result);
			state.PushFrame();
			BondFunctions.Operand secondOperand = state.GetCurrentFrame();
			second.PrepareOperand(ref state, secondOperand);
			state.PushFrame();
			BondFunctions.Operand thirdOperand = state.GetCurrentFrame();
			third.PrepareOperand(ref state, thirdOperand);
			if (this.NeedsArrayEvaluation(ref state, first, result, 0) | this.NeedsArrayEvaluation(ref state, second, secondOperand, 1) | this.NeedsArrayEvaluation(ref state, third, thirdOperand, 2))
			{
				this.ApplyArrayArguments(ref state, frameIndex);
			}
			else
			{
				this.EvaluateAt(ref state, frameIndex, result);
			}
			// Pops only the two pushed frames, so the result frame stays for the caller.
			state.PopFrames(2);
		}
		internal void ApplyFourArguments(ref CalculationEngine.EvalState state, BondFunctions.Operand result, BondFunctions.Expression first, BondFunctions.Expression second, BondFunctions.Expression third, BondFunctions.Expression fourth)
		{
			// Same layout as the three-argument case, with the fourth argument at frameIndex + 3
			// and three frames popped at the end.
			int frameIndex = state.GetFrameIndex();
			first.PrepareOperand(ref state, result);
			state.PushFrame();
			BondFunctions.Operand secondOperand = state.GetCurrentFrame();
			second.PrepareOperand(ref state, secondOperand);
			state.PushFrame();
			BondFunctions.Operand thirdOperand = state.GetCurrentFrame();
			third.PrepareOperand(ref state, thirdOperand);
			state.PushFrame();
			BondFunctions.Operand fourthOperand = state.GetCurrentFrame();
			fourth.PrepareOperand(ref state, fourthOperand);
			if (this.NeedsArrayEvaluation(ref state, first, result, 0) | this.NeedsArrayEvaluation(ref state, second, secondOperand, 1) | this.NeedsArrayEvaluation(ref state, third, thirdOperand, 2) | this.NeedsArrayEvaluation(ref state, fourth, fourthOperand, 3))
			{
				this.ApplyArrayArguments(ref state, frameIndex);
			}
			else
			{
				this.EvaluateAt(ref state, frameIndex, result);
			}
			state.PopFrames(3);
		}
		internal void ApplyArgumentArray(ref CalculationEngine.EvalState state, BondFunctions.Operand result, BondFunctions.Expression[] arguments)
		{
			int frameIndex = state.GetFrameIndex();
			BondFunctions.Expression argument = arguments[0];
			// For the first argument, array mode is entered when the function takes it whole;
			// otherwise HasRecalc() supplies the saved value. Either way the value is restored
			// right after the first argument is prepared, so later arguments are not affected.
			bool arrayMode = this.TakesFirstArgumentWhole() ? state.EnterArrayMode() : state.HasRecalc();
			argument.PrepareOperand(ref state, result);
			state.RestoreArrayMode(arrayMode);
			bool flag = this.NeedsArrayEvaluation(ref state, argument, result, 0);
			// Each further argument gets its own pushed frame. The count comes from ChildCount(),
			// so the arguments array must hold at least that many entries.
			for (int i = 1; i < this.ChildCount(); i++)
			{
				state.PushFrame();
				BondFunctions.Operand operand = state.GetCurrentFrame();
				argument = arguments[i];
				argument.PrepareOperand(ref state, operand);
				flag |= this.NeedsArrayEvaluation(ref state, argument, operand, i);
			}
			if (flag)
			{
				this.ApplyArrayArguments(ref state, frameIndex);
			}
			else
			{
				this.EvaluateAt(ref state, frameIndex, result);
			}
			// Pops the ChildCount() - 1 frames pushed above, which leaves the result frame in
			// place.
			state.PopFrames(this.ChildCount() - 1);
		}
		internal virtual void EvaluateLeaf(ref CalculationEngine.EvalState state, BondFunctions.Operand operand)
		{
			// An error raised while preparing is copied into the operand, and no coercion is done.
			this.PrepareOperand(ref state, operand);
			if (state.HasError())
			{
				operand.ApplyError(ref state);
				return;
			}
			// Kinds below 64 are left as prepared. Kinds from 64 to 95 are dereferenced unless the
			// operand kind is one of those listed, or is a Date2 area covering more than one cell.
			// Kinds from 96 up dereference Matrix and Area operands and turn Empty2 into false.
			if ((int)this.GetNodeKind() >= 64)
			{
				if ((int)this.GetNodeKind() < 96)
				{
					switch (operand.GetKind())
					{
					case BondFunctions.OperandKind.Empty2:
					case BondFunctions.OperandKind.Number2:
					case BondFunctions.OperandKind.Text2:
					case BondFunctions.OperandKind.Invalid:
					case BondFunctions.OperandKind.Error2:
					case BondFunctions.OperandKind.Text3:
						return;
					case BondFunctions.OperandKind.Date2:
						// A single-cell Date2 area falls through to the dereference below.
						if (!operand.GetArea().IsSingleCell())
						{
							return;
						}
						break;
					}
					operand.Dereference(ref state);
					return;
				}
				switch (operand.GetKind())
				{
				case BondFunctions.OperandKind.Matrix:
				case BondFunctions.OperandKind.Area:
					operand.Dereference(ref state);
					return;
				case BondFunctions.OperandKind.Empty2:
					operand.SetBoolean(ref state, false);
					return;
				}
			}
		}
		internal void ApplyArrayFunction(ref CalculationEngine.EvalState state, BondFunctions.Operand operand)
		{
			int columns = 0;
			int rows = 0;
			// The caller's indexes are saved because the loop below overwrites them for each
			// element.
			int savedMinIndex = state.MinIndex;
			int savedMaxIndex = state.MaxIndex;
			// With an error already pending, no spreading happens and the operand simply stores
			// that error.
			if (state.HasNoError())
			{
				bool arrayMode = state.EnterArrayMode();
				// Items are filled row by row, so position = row * columns + column. For example,
				// with 2 rows and 3 columns the element at row 1, column 2 goes to position 5.
				operand.GetDimensions(ref columns, ref rows);
				BondFunctions.ArrayResult array = operand.CreateArray(columns, rows);
				state.PushFrame();
				BondFunctions.Operand element = state.GetCurrentFrame();
				int position = 0;
				for (int i = 0; i < rows; i++)
				{
					state.MaxIndex = i;
					for (int j = 0; j < columns; j++)
					{
						state.MinIndex = j;
						// The error is cleared for each element, so one failing element sets only
						// its own item to the error and the rest are still evaluated.
						state.ClearError();
						operand.GetElement(ref state, element);
						this.EvaluateOperandInto(ref state, element, array.ItemAt(position));
						if (state.HasError())
						{
							array.ItemAt(position).SetError(state.GetError());
						}
						position++;
					}
				}
				state.PopFrame();
				state.RestoreArrayMode(arrayMode);
				state.MinIndex = savedMinIndex;
				state.MaxIndex = savedMaxIndex;
				// Clears any error left by the last element before the operand is replaced by the
				// finished array.
				state.ClearError();
				operand.SetArray(array);
				return;
			}
			operand.StoreError(state.GetError());
		}
		internal void ApplyArrayPair(ref CalculationEngine.EvalState state, BondFunctions.Operand first, BondFunctions.Operand second)
		{
			BondFunctions.ArrayResult array = null;
			int columns = 0;
			int rows = 0;
			int savedMinIndex = state.MinIndex;
			int savedMaxIndex = state.MaxIndex;
			BondFunctions.Operand firstElement = first;
			BondFunctions.Operand secondElement = second;
			if (state.HasNoError())
			{
				bool arrayMode = state.EnterArrayMode();
				// Only an array operand gets a scratch frame for its elements; a scalar operand is
				// reused unchanged for every element. The result is sized by whatever columns and
				// rows hold after both GetDimensions calls.
				if (firstElement.IsArray)
				{
					firstElement.GetDimensions(ref columns, ref rows);
					state.PushFrame();
					firstElement = state.GetCurrentFrame();
				}
				if (secondElement.IsArray)
				{
					secondElement.GetDimensions(ref columns, ref rows);
					state.PushFrame();
					secondElement = state.GetCurrentFrame();
				}
				array = first.CreateArray(columns, rows);
				int position = 0;
				for (int i = 0; i < rows; i++)
				{
					state.MaxIndex = i;
					for (int j = 0; j < columns; j++)
					{
						state.MinIndex = j;
						state.ClearError();
						if (firstElement != first)
						{
							first.GetElement(ref state, firstElement);
						}
						else
						{
							// A scalar operand that holds an error raises it again for each
							// element, so every item of the result carries that error.
							if (firstElement.HasErrorValue())
							{
								state.SetError(firstElement.GetErrorValue());
							}
						}
						if (secondElement != second)
						{
							second.GetElement(ref state, secondElement);
						}
						else
						{
							if (secondElement.HasErrorValue())
							{
								state.SetError(secondElement.GetErrorValue());
							}
						}
						// The element frames were pushed last, so when both are scratch frames
						// they are the top two and EvaluateOperandPairInto evaluates them without
						// copying.
						this.EvaluateOperandPairInto(ref state, firstElement, secondElement, array.ItemAt(position));
						if (state.HasError())
						{
							array.ItemAt(position).SetError(state.GetError());
						}
						position++;
					}
				}
				state.RestoreArrayMode(arrayMode);
				state.MinIndex = savedMinIndex;
				state.MaxIndex = savedMaxIndex;
				state.ClearError();
				// The array replaces the first operand, which the callers treat as the result
				// frame.
				first.SetArray(array);
				// Pops one frame for each scratch element frame pushed above.
				if (firstElement != first)
				{
					state.PopFrame();
				}
				if (secondElement != second)
				{
					state.PopFrame();
				}
			}
		}
		internal void ApplyArrayArguments(ref CalculationEngine.EvalState state, int frameIndex)
		{
			int columns = 0;
			int rows = 0;
			int savedMinIndex = state.MinIndex;
			int savedMaxIndex = state.MaxIndex;
			BondFunctions.ArrayResult array = null;
			if (state.HasNoError())
			{
				bool arrayMode = state.EnterArrayMode();
				// Pushes one element frame for each argument. For example, arguments at frames 10
				// to 12 with the top at 12 become, after PushFrames(3), a top of 15 and
				// elementIndex 13, so the element frames are 13, 14 and 15.
				state.PushFrames(this.ChildCount());
				int elementIndex = state.GetFrameIndex() - this.ChildCount() + 1;
				for (int i = 0; i < this.ChildCount(); i++)
				{
					BondFunctions.Operand argument = state.GetFrames()[frameIndex + i];
					if (argument.IsArray)
					{
						argument.GetDimensions(ref columns, ref rows);
					}
					else
					{
						// A non-array argument is copied into its element frame once; array
						// arguments have their element frames refilled at every position.
						state.GetFrames()[elementIndex + i].CopyFrom(ref state, argument, true);
					}
				}
				array = state.GetFrames()[frameIndex].CreateArray(columns, rows);
				int position = 0;
				for (int j = 0; j < rows; j++)
				{
					state.MaxIndex = j;
					for (int k = 0; k < columns; k++)
					{
						state.MinIndex = k;
						state.ClearError();
						for (int l = 0; l < this.ChildCount(); l++)
						{
							BondFunctions.Operand argument = state.GetFrames()[frameIndex + l];
							BondFunctions.Operand element = state.GetFrames()[elementIndex + l];
							if (!argument.IsArray)
							{
								// A scalar argument that holds an error raises it again at every
								// position, because the error was cleared at the start of each
								// element.
								if (element.HasErrorValue())
								{
									state.SetError(element.GetErrorValue());
								}
							}
							else
							{
								argument.GetElement(ref state, element);
							}
						}
						// EvaluateAt reads its arguments from the element frames, so it sees one
						// element-wise set of scalars per call.
						this.EvaluateAt(ref state, elementIndex, array.ItemAt(position));
						if (state.HasError())
						{
							array.ItemAt(position).SetError(state.GetError());
						}
						position++;
					}
				}
				state.RestoreArrayMode(arrayMode);
				state.MinIndex = savedMinIndex;
				state.MaxIndex = savedMaxIndex;
				state.ClearError();
				// The array lands in the first argument's frame, which is the caller's result
				// frame, before the element frames are popped.
				state.GetFrames()[frameIndex].SetArray(array);
				state.PopFrames(this.ChildCount());
			}
		}
		internal virtual int EvaluateAsInt(ref CalculationEngine.EvalState state)
		{
			// Each typed entry point below follows the same pattern: push a scratch frame,
			// Evaluate into it, convert it with an Operand method, then pop. The returned int
			// comes from that Operand method.
			state.PushFrame();
			BondFunctions.Operand operand = state.GetCurrentFrame();
			this.Evaluate(ref state, operand);
			int result = operand.GetIntResult(ref state);
			state.PopFrame();
			return result;
		}
		internal virtual int EvaluateAsBoolean(ref CalculationEngine.EvalState state, bool value)
		{
			state.PushFrame();
			BondFunctions.Operand operand = state.GetCurrentFrame();
			this.Evaluate(ref state, operand);
			int result = operand.GetBooleanResult(ref state, value);
			state.PopFrame();
			return result;
		}
		internal virtual int EvaluateAsDouble(ref CalculationEngine.EvalState state, ref double value)
		{
			state.PushFrame();
			BondFunctions.Operand operand = state.GetCurrentFrame();
			this.Evaluate(ref state, operand);
			int result = operand.GetDoubleResult(ref state, ref value);
			state.PopFrame();
			return result;
		}
		internal int EvaluateAsValue(ref CalculationEngine.EvalState state, CharBuffer text)
		{
			// Forwards to EvaluateAsReference with the same text buffer.
			return this.EvaluateAsReference(ref state, ref text);
		}
		internal virtual int EvaluateAsReference(ref CalculationEngine.EvalState state, ref CharBuffer text)
		{
			state.PushFrame();
			BondFunctions.Operand operand = state.GetCurrentFrame();
			this.Evaluate(ref state, operand);
			int result = operand.GetTextResult(ref state, ref text);
			state.PopFrame();
			return result;
		}
		internal virtual int EvaluateAsNode(ref CalculationEngine.EvalState state, BondFunctions.Expression node)
		{
			state.PushFrame();
			BondFunctions.Operand operand = state.GetCurrentFrame();
			this.Evaluate(ref state, operand);
			int result = operand.GetNodeResult(ref state, node);
			state.PopFrame();
			return result;
		}
		internal virtual int EvaluateAsOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
		{
			state.PushFrame();
			BondFunctions.Operand operand = state.GetCurrentFrame();
			this.Evaluate(ref state, operand);
			int result = operand.GetOperandResult(ref state, target);
			state.PopFrame();
			return result;
		}
		internal virtual int EvaluateAsErrorCode(ref CalculationEngine.EvalState state)
		{
			state.PushFrame();
			BondFunctions.Operand operand = state.GetCurrentFrame();
			this.Evaluate(ref state, operand);
			int result = operand.GetErrorCode(ref state);
			state.PopFrame();
			return result;
		}
		internal virtual void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			state.PushFrame();
			BondFunctions.Operand operand = state.GetCurrentFrame();
			this.Evaluate(ref state, operand);
			operand.StoreValue(ref state, ref sink);
			state.PopFrame();
		}
		internal bool EvaluateRange(ref CalculationEngine.EvalState state, int count)
		{
			// last is the cursor position of the final cell; for example, position 4 with count 3
			// gives last 6.
			int last = state.Cursor.Position() + count - 1;
			while (true)
			{
				// Before each cell is evaluated, FirstIndex and the base index are set to that
				// cell's cursor position.
				state.SetBaseIndex(state.FirstIndex = state.Cursor.Position());
				// Returns true when calculation is suspended partway through, and false once the
				// cell at position last has been written.
				if (state.IsCalcSuspended())
				{
					break;
				}
				// The result goes straight into the sink of the cursor's current cell.
				this.EvaluateAsRecord(ref state, ref state.Cursor.Cells()[state.Cursor.CellIndex()]);
				if (state.Cursor.Position() == last)
				{
					return false;
				}
				state.Cursor.Advance();
			}
			return true;
		}
		/// <summary>
		/// Any error already pending is set aside so it does not affect this evaluation, and it is
		/// put back afterwards. A new error raised while the outer one was None stays in the state.
		/// An operator or a function is prepared, so that it spreads over an array operand
		/// (SUM(-{1,2,3},0)).
		/// </summary>
		internal virtual void EvaluateAndStore(ref CalculationEngine.EvalState state)
		{
			state.PushFrame();
			BondFunctions.Operand operand = state.GetCurrentFrame();
			ValueError error = state.GetError();
			state.ClearError();
			if (this.emx()) this.PrepareOperand(ref state, operand); else this.Evaluate(ref state, operand);
			if (state.HasError())
			{
				// A new error is stored in the operand first, so PushValue pushes the error as the
				// value.
				operand.StoreError(state.GetError());
			}
			operand.PushValue(ref state);
			if (error != ValueError.None)
			{
				state.RestoreError(error);
			}
			state.PopFrame();
		}
		internal virtual int EvaluateAsNumber(ref CalculationEngine.EvalState state)
		{
			// The double result is turned into an int by state.ToInteger; EvaluateAtPosition uses
			// ToIntegerInRange with the given bounds.
			return state.ToInteger(this.EvaluateAsDoubleValue(ref state));
		}
		internal virtual int EvaluateAtPosition(ref CalculationEngine.EvalState state, int minimum, int maximum)
		{
			return state.ToIntegerInRange(this.EvaluateAsDoubleValue(ref state), minimum, maximum);
		}
		internal virtual int EvaluateAtPosition3(ref CalculationEngine.EvalState state, int minimum, int maximum, int fallback)
		{
			// This base version does not read fallback and applies only minimum and maximum.
			return this.EvaluateAtPosition(ref state, minimum, maximum);
		}
		internal virtual bool EvaluateAsLogical(ref CalculationEngine.EvalState state)
		{
			state.PushFrame();
			BondFunctions.Operand operand = state.GetCurrentFrame();
			this.Evaluate(ref state, operand);
			bool result = operand.GetLogical(ref state);
			state.PopFrame();
			return result;
		}
		internal virtual bool EvaluateLogicalFlag(ref CalculationEngine.EvalState state, bool value)
		{
			// value is not read here; the result comes only from EvaluateAsLogical.
			return this.EvaluateAsLogical(ref state);
		}
		internal virtual double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			state.PushFrame();
			BondFunctions.Operand operand = state.GetCurrentFrame();
			this.Evaluate(ref state, operand);
			double result = operand.GetNumber(ref state);
			state.PopFrame();
			return result;
		}
		internal virtual double EvaluateAsDoubleRef(ref CalculationEngine.EvalState state, ref double value)
		{
			// The ref value is not read or written here; the double comes back as the return
			// value.
			return this.EvaluateAsDoubleValue(ref state);
		}
		internal virtual void ApplyOperatorResult(ref CalculationEngine.EvalState state)
		{
			// Expects the children's operands already on the frame stack: one child in the top
			// frame, two in the top two, and n in the top n. A childless node instead prepares
			// itself into a new frame at the end.
			int count = this.ChildCount();
			if (count != 0)
			{
				if (count == 1)
				{
					BondFunctions.Operand operand = state.GetCurrentFrame();
					if (this.NeedsArrayEvaluation(ref state, this.GetChild(0), operand, 0))
					{
						// If the operand does not resolve to a value, the method returns without
						// FinishOperation and without spreading.
						if (operand.ResolveValue(ref state))
						{
							state.FinishOperation();
							this.ApplyArrayFunction(ref state, operand);
						}
						return;
					}
					// A failed type check returns early and leaves the operand frame as it is.
					if (!this.IsOperandOfType(ref state, operand, 0))
					{
						return;
					}
					state.FinishOperation();
					this.EvaluateOperandInto(ref state, operand, operand);
					return;
				}
				else
				{
					if (count == 2)
					{
						BondFunctions.Operand first = state.GetFrames()[state.GetFrameIndex() - 1];
						BondFunctions.Operand second = state.GetCurrentFrame();
						if (this.NeedsArrayEvaluation(ref state, this.GetChild(0), first, 0) | this.NeedsArrayEvaluation(ref state, this.GetChild(1), second, 1))
						{
							if (!first.ResolveValue(ref state) || !second.ResolveValue(ref state))
							{
								return;
							}
							this.ApplyArrayPair(ref state, first, second);
						}
						else
						{
							if (!this.IsOperandOfType(ref state, first, 0) || !this.IsOperandOfType(ref state, second, 1))
							{
								return;
							}
							// The result is written into the first frame, and the second frame is
							// popped below, so one frame remains for this node.
							this.EvaluateOperandPairInto(ref state, first, second, first);
						}
						state.FinishOperation();
						state.PopFrame();
						return;
					}
				}
				bool flag = false;
				// firstIndex is the frame of the first child; for example, a top of 12 with 3
				// children gives 10.
				int firstIndex = state.GetFrameIndex() - (this.ChildCount() - 1);
				for (int i = 0; i < this.ChildCount(); i++)
				{
					flag |= this.NeedsArrayEvaluation(ref state, this.GetChild(i), state.GetFrames()[firstIndex + i], i);
				}
				if (!flag)
				{
					for (int i = 0; i < this.ChildCount(); i++)
					{
						if (!this.IsOperandOfType(ref state, state.GetFrames()[firstIndex + i], i))
						{
							return;
						}
					}
					// The result goes into the first child's frame, which is left on top after the
					// ChildCount() - 1 pops below.
					this.EvaluateAt(ref state, firstIndex, state.GetFrames()[firstIndex]);
				}
				else
				{
					for (int i = 0; i < this.ChildCount(); i++)
					{
						if (!state.GetFrames()[firstIndex + i].ResolveValue(ref state))
						{
							return;
						}
					}
					this.ApplyArrayArguments(ref state, firstIndex);
				}
				state.FinishOperation();
				state.PopFrames(this.ChildCount() - 1);
				return;
			}
			// A leaf finishes the operation and then pushes one new frame holding its prepared
			// operand.
			state.FinishOperation();
			state.PushFrame();
			this.PrepareOperand(ref state, state.GetCurrentFrame());
		}
		internal virtual void ApplyRangeResult(ref CalculationEngine.EvalState state)
		{
			state.PushFrame();
			BondFunctions.Operand operand = state.GetCurrentFrame();
			this.Evaluate(ref state, operand);
			operand.StoreResult(ref state);
			state.PopFrame();
		}
		internal virtual void ApplyReferenceResult(ref CalculationEngine.EvalState state, ref CharBuffer text)
		{
			state.PushFrame();
			BondFunctions.Operand operand = state.GetCurrentFrame();
			this.Evaluate(ref state, operand);
			operand.ApplyReference(ref state, ref text);
			state.PopFrame();
		}
		internal BondFunctions.OperandKind EvaluateWithError(ref CalculationEngine.EvalState state, out ValueError error, bool asArray)
		{
			state.PushFrame();
			// Works in a scratch frame that is popped before returning, so only the kind and the
			// error come back.
			BondFunctions.OperandKind result = this.EvaluateOperandWithError(ref state, state.GetCurrentFrame(), out error, asArray);
			state.PopFrame();
			return result;
		}
		internal BondFunctions.OperandKind EvaluateOperandWithError(ref CalculationEngine.EvalState state, BondFunctions.Operand operand, out ValueError error, bool asArray)
		{
			// A pending error is reported as Error2 with that error, and the node is not
			// evaluated.
			if (!state.HasNoError())
			{
				error = state.GetError();
				return BondFunctions.OperandKind.Error2;
			}
			if (asArray)
			{
				// asArray only prepares the operand, so arrays and references are not reduced by a
				// full Evaluate.
				this.PrepareOperand(ref state, operand);
			}
			else
			{
				this.Evaluate(ref state, operand);
			}
			BondFunctions.OperandKind result = operand.Classify(ref state, out error, asArray);
			// The state error is cleared after classification, so the outcome is reported only
			// through the out parameter.
			state.ClearError();
			return result;
		}
		/// <summary>
		/// Looks through single-child unary nodes, but stops at parentheses. It returns this node
		/// itself, or a registered ParenthesesNode around it when the walk ends on a two-child
		/// ReferenceNode2 (a union or range operator, which needs the parentheses as an argument).
		/// </summary>
		internal BondFunctions.Expression GetOperandNode(CalculationEngine engine)
		{
			BondFunctions.Expression node = this;
			while (true)
			{
				int count = node.ChildCount();
				if (count == 1)
				{
					if (node.GetNodeKind() != BondFunctions.Criteria.CriteriaOperator.Parenthesis && node is BondFunctions.UnaryNode)
					{
						node = node.GetChild(0);
						continue;
					}
					return this;
				}
				if (count == 2 && node is BondFunctions.ReferenceNode2)
				{
					// The new ParenthesesNode wraps this node, not the node the walk ended on, and
					// it is registered with the engine.
					return engine.RegisterNode(new BondFunctions.ParenthesesNode(this));
				}
				return this;
			}
		}
		internal static BondFunctions.Criteria.CriteriaOperator WithValueType(BondFunctions.Criteria.CriteriaOperator kind, global::ColorChannelStep valueType)
		{
			// Only kinds with a ClassMask bit set have their value-type bits replaced. For
			// example, kind 100 with value type 32 becomes (100 & ~96) | 32 = 36; other kinds come
			// back unchanged.
			if ((kind & BondFunctions.Criteria.CriteriaOperator.ClassMask) != 0)
			{
				kind = (BondFunctions.Criteria.CriteriaOperator)(((int)kind & ~96) | (int)valueType);
			}
			return kind;
		}
		internal static void ConvertOperandType(ref CalculationEngine.CellRefContext context, ref BondFunctions.Expression node)
		{
			// A value type other than Option0 is offered to the context. If the context returns a
			// different type, the ref node is replaced by a copy with the new value-type bits from
			// WithToken.
			global::ColorChannelStep valueType = node.GetValueType();
			if (valueType != global::ColorChannelStep.Option0)
			{
				global::ColorChannelStep result = context.UpdateStatus(valueType, node);
				if (result != valueType)
				{
					node = node.WithToken(ref context, (BondFunctions.Criteria.CriteriaOperator)(((int)node.GetNodeKind() & ~96) | (int)result));
					return;
				}
			}
			else
			{
				// Parentheses and Attribute nodes without a value type pass the conversion to
				// their first child, and the converted child is written back with SetChild.
				if (node.GetNodeKind() == BondFunctions.Criteria.CriteriaOperator.Parenthesis || node.GetNodeKind() == BondFunctions.Criteria.CriteriaOperator.Attribute)
				{
					BondFunctions.Expression child = node.GetChild(0);
					BondFunctions.Expression.ConvertOperandType(ref context, ref child);
					node.SetChild(0, child);
				}
			}
		}
		internal virtual void ApplyToChildren(ref CalculationEngine.EvalState state)
		{
			// The base version only recurses into children, so a leaf without an override does
			// nothing.
			for (int i = 0; i < this.ChildCount(); i++)
			{
				this.GetChild(i).ApplyToChildren(ref state);
			}
		}
		internal virtual BondFunctions.AreaReference GetSubexpression()
		{
			return null;
		}
		internal virtual void RecordNode(ref CalculationEngine.EvalState state)
		{
			state.TryAddVisited(this);
		}
		internal bool IsOperandOfType(ref CalculationEngine.EvalState state, BondFunctions.Operand operand, int index)
		{
			// An argument position that takes arrays is resolved as an array; any other position
			// is resolved to a single value.
			if (this.IsArrayArgument(index))
			{
				return operand.ResolveArray(ref state);
			}
			return operand.ResolveValue(ref state);
		}
		internal bool IsOperandBoolean(ref CalculationEngine.EvalState state, BondFunctions.Operand operand)
		{
			return operand.ResolveArray(ref state);
		}
		internal void SetFlags(CalculationEngine engine, BondFunctions.FunctionFlags functionFlags)
		{
			// Extended-operator tokens always gain Volatile, the same test IsBooleanResult uses
			// for its answer.
			if (BondFunctions.IsExtendedOperator(this.GetToken()))
			{
				functionFlags |= BondFunctions.FunctionFlags.Volatile;
			}
			this.flags = functionFlags;
		}
		internal void SetFlagsWithMask(CalculationEngine engine, BondFunctions.FunctionFlags functionFlags, BondFunctions.FunctionFlags childFlags)
		{
			if (BondFunctions.IsExtendedOperator(this.GetToken()))
			{
				functionFlags |= BondFunctions.FunctionFlags.Volatile;
			}
			// Unless NoInherit is set, the listed child flags are ORed into this node. Flags such
			// as Volatile or RequiresArray are therefore visible at the root, and ContainsVolatile
			// and RequiresArrayEvaluation can answer from them without walking the tree.
			if ((functionFlags & BondFunctions.FunctionFlags.NoInherit) == 0)
			{
				functionFlags |= (childFlags & (BondFunctions.FunctionFlags.ArrayOperand | BondFunctions.FunctionFlags.RangeOperand | BondFunctions.FunctionFlags.Volatile | BondFunctions.FunctionFlags.HasExternalReference | BondFunctions.FunctionFlags.HasArray | BondFunctions.FunctionFlags.HasFunction | BondFunctions.FunctionFlags.Volatile | BondFunctions.FunctionFlags.HasSheetReference | BondFunctions.FunctionFlags.Deferred | BondFunctions.FunctionFlags.RequiresArray));
			}
			this.flags = functionFlags;
		}
		internal void SetFlagsFromChild(CalculationEngine engine, BondFunctions.FunctionFlags functionFlags, BondFunctions.Expression child)
		{
			// The child is attached to the engine before its flags are read.
			child.Attach(engine);
			this.SetFlagsWithMask(engine, functionFlags, child.GetFlags());
		}
		internal void SetFlagsFromTwoChildren(CalculationEngine engine, BondFunctions.FunctionFlags functionFlags, BondFunctions.Expression first, BondFunctions.Expression second)
		{
			first.Attach(engine);
			second.Attach(engine);
			this.SetFlagsWithMask(engine, functionFlags, first.GetFlags() | second.GetFlags());
		}
		internal void SetFlagsFromThreeChildren(CalculationEngine engine, BondFunctions.FunctionFlags functionFlags, BondFunctions.Expression first, BondFunctions.Expression second, BondFunctions.Expression third)
		{
			first.Attach(engine);
			second.Attach(engine);
			if (third != null)
			{
				third.Attach(engine);
			}
			// The third child is optional; when it is null it adds no flags.
			this.SetFlagsWithMask(engine, functionFlags, first.GetFlags() | second.GetFlags() | (third != null ? third.GetFlags() : default(BondFunctions.FunctionFlags)));
		}
	}
}
