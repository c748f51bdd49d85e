using System;
using SpreadsheetGear;

internal partial class BondFunctions
{
	/// <summary>
	/// The values of an operand laid out as rows and columns: a reference is read into an array of
	/// its values, an array stays as it is, a single value is one element. Read the elements with
	/// CopyElementTo.
	/// </summary>
	internal static Operand ReadGrid(ref CalculationEngine.EvalState state, Operand operand, out int rows, out int columns)
	{
		Operand grid = new Operand();
		grid.CopyFrom(ref state, operand, false);
		if (grid.IsReference())
		{
			grid.ConvertToValues(ref state);
		}
		rows = 1;
		columns = 1;
		grid.GetSize(ref rows, ref columns);
		return grid;
	}

	/// <summary>
	/// IF(condition, value if true, [value if false]) (code 1): only the branch the condition picks
	/// is evaluated, so an error in the other one does not matter. Without a third argument a
	/// false condition gives FALSE. A reference in the picked branch stays a reference (SUM(IF(...,
	/// A1:A3, B1:B3))); an array condition picks element by element.
	/// </summary>
	internal sealed class IfFunction : ExpressionBase
	{
		internal IfFunction(Criteria.CriteriaOperator op, Expression condition, Expression whenTrue, Expression whenFalse)
			: base(op, FunctionFlags.Deferred, (whenFalse == null) ? new Expression[] { condition, whenTrue } : new Expression[] { condition, whenTrue, whenFalse }, 1)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			bool condition = this.epd[0].EvaluateAsLogical(ref state);
			if (state.HasError())
			{
				result.SetError(state.GetError());
				return;
			}
			if (condition)
			{
				this.epd[1].Evaluate(ref state, result);
			}
			else if (this.epd.Length > 2)
			{
				this.epd[2].Evaluate(ref state, result);
			}
			else
			{
				result.SetBool(false);
			}
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand result)
		{
			int frameIndex = state.GetFrameIndex();
			this.epd[0].PrepareOperand(ref state, result);
			if (this.IsArrayOperand(ref state, this.epd[0], result))
			{
				// Both branches are needed: each element of the condition picks its own.
				for (int i = 1; i < this.epd.Length; i++)
				{
					state.PushFrame();
					this.epd[i].PrepareOperand(ref state, state.GetCurrentFrame());
				}
				state.ClearError();
				this.ApplyArrayArguments(ref state, frameIndex);
				state.PopFrames(this.epd.Length - 1);
				return;
			}
			bool condition = result.GetLogical(ref state);
			if (state.HasError())
			{
				result.SetError(state.GetError());
				return;
			}
			if (condition)
			{
				this.epd[1].PrepareOperand(ref state, result);
			}
			else if (this.epd.Length > 2)
			{
				this.epd[2].PrepareOperand(ref state, result);
			}
			else
			{
				result.SetBool(false);
			}
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			Operand[] frames = state.GetFrames();
			bool condition = frames[index].GetLogical(ref state);
			if (state.HasError())
			{
				result.SetError(state.GetError());
				return;
			}
			if (!condition && this.epd.Length < 3)
			{
				result.SetBool(false);
				return;
			}
			Operand picked = frames[index + (condition ? 1 : 2)];
			Operand target = result as Operand;
			if (target != null)
			{
				if (!object.ReferenceEquals(target, picked))
				{
					target.CopyFrom(ref state, picked, true);
				}
				return;
			}
			picked.CopyTo(ref state, result);
		}

		internal override bool IsArgumentLazy(int index)
		{
			return index == 0;
		}
	}

	/// <summary>
	/// CHOOSE(index, value1, ...) (code 100): the value (or reference) at the index, counted from 1;
	/// an index outside 1..count is #VALUE!. Only the chosen value is evaluated; an array index
	/// chooses element by element.
	/// </summary>
	internal sealed class ChooseIndexFunction : ExpressionBase
	{
		internal ChooseIndexFunction(Criteria.CriteriaOperator op, Expression[] arguments)
			: base(op, FunctionFlags.Deferred, arguments, 100)
		{
		}

		/// <summary>The argument position the index picks, or 0 after an error.</summary>
		private int Pick(ref CalculationEngine.EvalState state, double index)
		{
			if (state.HasError())
			{
				return 0;
			}
			if (index < 1.0 || index >= this.epd.Length)
			{
				state.SetError(ValueError.Value);
				return 0;
			}
			return (int)index;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			int position = this.Pick(ref state, this.epd[0].GetDouble(ref state));
			if (position == 0)
			{
				result.SetError(state.GetError());
				return;
			}
			this.epd[position].Evaluate(ref state, result);
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand result)
		{
			int frameIndex = state.GetFrameIndex();
			this.epd[0].PrepareOperand(ref state, result);
			if (this.IsArrayOperand(ref state, this.epd[0], result))
			{
				for (int i = 1; i < this.epd.Length; i++)
				{
					state.PushFrame();
					this.epd[i].PrepareOperand(ref state, state.GetCurrentFrame());
				}
				state.ClearError();
				this.ApplyArrayArguments(ref state, frameIndex);
				state.PopFrames(this.epd.Length - 1);
				return;
			}
			int position = this.Pick(ref state, result.ReadNumber(ref state));
			if (position == 0)
			{
				result.SetError(state.GetError());
				return;
			}
			this.epd[position].PrepareOperand(ref state, result);
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			Operand[] frames = state.GetFrames();
			int position = this.Pick(ref state, frames[index].ReadNumber(ref state));
			if (position == 0)
			{
				result.SetError(state.GetError());
				return;
			}
			Operand picked = frames[index + position];
			Operand target = result as Operand;
			if (target != null)
			{
				target.CopyFrom(ref state, picked, true);
				return;
			}
			picked.CopyTo(ref state, result);
		}

		internal override bool IsArgumentLazy(int index)
		{
			return index == 0;
		}
	}

	/// <summary>
	/// AND (code 36) and OR (code 37): the truth values of the arguments combined. Numbers count as
	/// TRUE unless 0; in references and arrays text and empty cells are left out, text typed as an
	/// argument must read as TRUE or FALSE. No truth value at all is #VALUE!; an error is passed on.
	/// </summary>
	internal abstract class LogicalFoldFunction : ExpressionBase
	{
		private readonly bool all;

		protected LogicalFoldFunction(Criteria.CriteriaOperator op, Expression[] arguments, int code, bool all)
			: base(op, FunctionFlags.ReturnsBool | FunctionFlags.Deferred, arguments, code)
		{
			this.all = all;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			this.PrepareOperand(ref state, result);
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			bool any = false;
			bool value = this.all;
			for (int i = 0; i < this.epd.Length; i++)
			{
				if (!this.Fold(ref state, state.GetFrames()[index + i], ref any, ref value))
				{
					result.SetError(state.GetError());
					return;
				}
			}
			if (!any)
			{
				result.SetError(ref state, ValueError.Value);
				return;
			}
			result.SetBool(value);
		}

		internal override bool IsArgumentLazy(int index)
		{
			return false;
		}

		private bool Fold(ref CalculationEngine.EvalState state, Operand argument, ref bool any, ref bool value)
		{
			if (state.HasError())
			{
				return false;
			}
			if (argument.IsScalar())
			{
				if (argument.IsEmpty())
				{
					return true;
				}
				bool truth = argument.ToBoolean(ref state, false);
				if (state.HasError())
				{
					return false;
				}
				this.Combine(truth, ref any, ref value);
				return true;
			}
			int rows;
			int columns;
			Operand grid = BondFunctions.ReadGrid(ref state, argument, out rows, out columns);
			if (state.HasError())
			{
				return false;
			}
			NumericResult item = new NumericResult();
			for (int r = 0; r < rows; r++)
			{
				for (int c = 0; c < columns; c++)
				{
					grid.CopyElementTo(ref state, r, c, item);
					if (item.IsError())
					{
						state.SetError(item.GetError());
						return false;
					}
					if (item.IsBoolean())
					{
						this.Combine(item.GetBoolean(), ref any, ref value);
					}
					else if (item.IsNumber())
					{
						this.Combine(item.GetNumber() != 0.0, ref any, ref value);
					}
				}
			}
			return true;
		}

		private void Combine(bool truth, ref bool any, ref bool value)
		{
			any = true;
			value = this.all ? (value && truth) : (value || truth);
		}
	}

	/// <summary>AND(logical1, ...): TRUE when every truth value is TRUE.</summary>
	internal sealed class AndFunction : LogicalFoldFunction
	{
		internal AndFunction(Criteria.CriteriaOperator op, Expression[] arguments)
			: base(op, arguments, 36, true)
		{
		}
	}

	/// <summary>OR(logical1, ...): TRUE when some truth value is TRUE.</summary>
	internal sealed class OrFunction : LogicalFoldFunction
	{
		internal OrFunction(Criteria.CriteriaOperator op, Expression[] arguments)
			: base(op, arguments, 37, false)
		{
		}
	}

	/// <summary>
	/// A function whose number the engine does not know (a name typed as a function, a function of
	/// a later file format): it keeps its arguments so the formula writes back as it was read, and
	/// evaluates to #NAME?. Code 379 is also volatile.
	/// </summary>
	internal sealed class ᢍ : ExpressionBase
	{
		internal ᢍ(Criteria.CriteriaOperator op, Expression[] arguments, int code)
			: base(op, ᢍ.GetFlags(code), arguments, code)
		{
		}

		internal static FunctionFlags GetFlags(int code)
		{
			if (code == 379)
			{
				return FunctionFlags.Volatile | FunctionFlags.Lower | FunctionFlags.Strict;
			}
			return FunctionFlags.Lower | FunctionFlags.Strict;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			result.SetError(ref state, ValueError.Name);
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand result)
		{
			this.Evaluate(ref state, result);
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			result.SetError(ref state, ValueError.Name);
		}

		internal override void Attach(CalculationEngine engine)
		{
			this.RegisterWith(engine, ᢍ.GetFlags(this.code), this.epd);
		}
	}
}
