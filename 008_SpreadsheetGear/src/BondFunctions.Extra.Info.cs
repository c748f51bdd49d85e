using System;
using SpreadsheetGear;

internal partial class BondFunctions
{
	/// <summary>NOT(logical): the opposite logical value.</summary>
	internal sealed class NotFunction : UnaryFunction
	{
		internal NotFunction(Criteria.CriteriaOperator op, Expression argument)
			: base(op, FunctionFlags.ᜊ | FunctionFlags.Deferred, argument)
		{
			this.code = 38;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			result.SetBool(!this.gmn.EvaluateAsLogical(ref state));
		}

		internal override void EvaluateOperandInto(ref CalculationEngine.EvalState state, Operand operand, NumericResult result)
		{
			result.SetBool(!operand.ReadBoolean(ref state));
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			state.WriteBool(ref sink, this.EvaluateAsLogical(ref state));
		}

		internal override bool EvaluateAsLogical(ref CalculationEngine.EvalState state)
		{
			return !this.gmn.EvaluateAsLogical(ref state);
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			return this.EvaluateAsLogical(ref state) ? 1.0 : 0.0;
		}
	}

	/// <summary>ISREF(value): TRUE when the argument is a reference.</summary>
	internal sealed class IsRefFunction : UnaryFunction
	{
		internal IsRefFunction(Criteria.CriteriaOperator op, Expression argument)
			: base(op, FunctionFlags.ᜊ | FunctionFlags.Deferred, argument)
		{
			this.code = 105;
		}

		internal override bool IsArgumentLazy(int index)
		{
			return false;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			if (state.HasNoError())
			{
				this.gmn.PrepareOperand(ref state, result);
				// An error while the argument is evaluated makes the answer FALSE.
				result.SetBool(result.IsReference() && state.HasNoError());
				state.ClearError();
				return;
			}
			result.SetError(state.GetError());
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand result)
		{
			this.Evaluate(ref state, result);
		}

		internal override void EvaluateOperandInto(ref CalculationEngine.EvalState state, Operand operand, NumericResult result)
		{
			result.SetBool(operand.IsReference() && state.HasNoError());
			state.ClearError();
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			state.WriteBool(ref sink, this.EvaluateAsLogical(ref state));
		}

		internal override bool EvaluateAsLogical(ref CalculationEngine.EvalState state)
		{
			if (!state.HasNoError())
			{
				return false;
			}
			state.PushFrame();
			Operand frame = state.GetCurrentFrame();
			this.gmn.PrepareOperand(ref state, frame);
			bool result = frame.IsReference() && state.HasNoError();
			state.PopFrame();
			state.ClearError();
			return result;
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			return this.EvaluateAsLogical(ref state) ? 1.0 : 0.0;
		}

		/// <summary>Only a TRUE answer counts, as 1.</summary>
		internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
		{
			if (this.EvaluateAsLogical(ref state))
			{
				state.RangeState.PushNumber(1.0);
			}
		}
	}

	/// <summary>
	/// ERROR.TYPE(value): 1 for #NULL!, 2 for #DIV/0!, 3 for #VALUE!, 4 for #REF!, 5 for #NAME?,
	/// 6 for #NUM! and 7 for #N/A; a value that is no error is #N/A.
	/// </summary>
	internal sealed class ErrorTypeFunction : UnaryFunction
	{
		internal ErrorTypeFunction(Criteria.CriteriaOperator op, Expression argument)
			: base(op, FunctionFlags.ᜈ | FunctionFlags.Deferred, argument)
		{
			this.code = 261;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			this.gmn.Evaluate(ref state, result);
			this.EvaluateOperandInto(ref state, result, result);
		}

		internal override void EvaluateOperandInto(ref CalculationEngine.EvalState state, Operand operand, NumericResult result)
		{
			ValueError error = ValueError.None;
			if (state.HasError())
			{
				error = state.GetError();
			}
			else
			{
				operand.Resolve(ref state);
				if (operand.IsError())
				{
					error = operand.GetErrorValue();
				}
			}
			state.ClearError();
			int number = ErrorNumber(error);
			if (number == 0)
			{
				result.SetError(ref state, ValueError.NA);
				return;
			}
			result.SetNumber(number);
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			double value = this.EvaluateAsDoubleValue(ref state);
			if (state.HasError())
			{
				state.WriteError(ref sink);
				return;
			}
			sink.SetNumber(ref state, value);
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			state.PushFrame();
			Operand frame = state.GetCurrentFrame();
			this.Evaluate(ref state, frame);
			double value = frame.IsNumber() ? frame.GetNumber() : 0.0;
			if (frame.IsError())
			{
				state.SetError(frame.GetErrorValue());
			}
			state.PopFrame();
			return value;
		}

		private static int ErrorNumber(ValueError error)
		{
			switch (error)
			{
				case ValueError.Null:
					return 1;
				case ValueError.Div0:
					return 2;
				case ValueError.Value:
					return 3;
				case ValueError.Ref:
					return 4;
				case ValueError.Name:
					return 5;
				case ValueError.Num:
					return 6;
				case ValueError.NA:
					return 7;
				default:
					return 0;
			}
		}
	}

	/// <summary>AREAS(reference): how many areas the reference is made of; no reference is #VALUE!.</summary>
	internal sealed class AreasFunction : UnaryFunction
	{
		internal AreasFunction(Criteria.CriteriaOperator op, Expression argument)
			: base(op, FunctionFlags.ᜈ | FunctionFlags.Deferred, argument)
		{
			this.code = 75;
		}

		internal override bool IsArgumentLazy(int index)
		{
			return false;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			this.gmn.PrepareOperand(ref state, result);
			result.SetNumber(Count(ref state, result));
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand result)
		{
			this.Evaluate(ref state, result);
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			sink.SetNumber(ref state, this.EvaluateAsDoubleValue(ref state));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			state.PushFrame();
			Operand frame = state.GetCurrentFrame();
			this.gmn.PrepareOperand(ref state, frame);
			double value = Count(ref state, frame);
			state.PopFrame();
			return value;
		}

		private static double Count(ref CalculationEngine.EvalState state, Operand operand)
		{
			if (state.HasError())
			{
				return 0.0;
			}
			if (operand.IsReference())
			{
				return Math.Max(operand.GetAreaCount(), 1);
			}
			if (operand.IsError())
			{
				state.SetError(operand.GetErrorValue());
				return 0.0;
			}
			state.SetError(ValueError.Value);
			return 0.0;
		}
	}

	/// <summary>COLUMNS(array): how many columns the reference or array spans; a single value is 1.</summary>
	internal sealed class ColumnsFunction : UnaryFunction
	{
		internal ColumnsFunction(Criteria.CriteriaOperator op, Expression argument)
			: base(op, FunctionFlags.ᜈ | FunctionFlags.Deferred, argument)
		{
			this.code = 77;
		}

		internal override bool IsArgumentLazy(int index)
		{
			return false;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			this.gmn.PrepareOperand(ref state, result);
			result.SetNumber(Count(ref state, result));
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand result)
		{
			this.Evaluate(ref state, result);
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			sink.SetNumber(ref state, this.EvaluateAsDoubleValue(ref state));
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			state.PushFrame();
			Operand frame = state.GetCurrentFrame();
			this.gmn.PrepareOperand(ref state, frame);
			double value = Count(ref state, frame);
			state.PopFrame();
			return value;
		}

		internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
		{
			state.RangeState.PushNumber(this.EvaluateAsDoubleValue(ref state));
		}

		/// <summary>An error is passed on; a reference of several areas is #REF!.</summary>
		private static double Count(ref CalculationEngine.EvalState state, Operand operand)
		{
			if (state.HasError())
			{
				return 0.0;
			}
			if (operand.IsError())
			{
				state.SetError(operand.GetErrorValue());
				return 0.0;
			}
			if (operand.IsReference() && operand.GetAreaCount() > 1)
			{
				state.SetError(ValueError.Ref);
				return 0.0;
			}
			int rows = 1;
			int columns = 1;
			operand.GetSize(ref rows, ref columns);
			return columns;
		}
	}
}
