using System;

internal partial class BondFunctions
{
    internal class SquareFunction : ArgumentEvaluator
    {
        internal SquareFunction(CalculationEngine decoder, Criteria.CriteriaOperator definition, Expression[] arguments, Expression descriptor)
            : base(decoder, definition, FunctionFlags.ᜉ | FunctionFlags.Deferred, arguments, descriptor)
        {
        }

        internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand target)
        {
            if (ᜂ(ref builder, 1))
            {
                OperandValue value = default(OperandValue);
                value.ᜀ(ref builder, epd[0]);
                target.gkk();
                Project(ref builder, value, ref target.gkc);
            }
        }

        internal override void EvaluateAt(ref CalculationEngine.EvalState builder, int index, NumericResult sink)
        {
            if (ᜂ(ref builder, 1))
            {
                OperandValue value = default(OperandValue);
                value.ᜀ(ref builder, builder.ᜧ()[index]);
                sink.gkk();
                Project(ref builder, value, ref sink.gkc);
            }
        }

        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState builder, ref Worksheet2.ValueSink result)
        {
            if (ᜂ(ref builder, 1))
            {
                OperandValue value = default(OperandValue);
                value.ᜀ(ref builder, epd[0]);
                builder.ᝀ();
                Operand range = builder.ᜍ();
                range.gkk();
                Project(ref builder, value, ref range.gkc);
                if (!builder.fra())
                {
                    builder.ᜀ(ref result, ref range.gkc);
                }
                else
                {
                    builder.ᜃ(ref result);
                }
                builder.frn();
            }
            else
            {
                builder.ᜃ(ref result);
            }
        }

        internal override void ApplyReferenceResult(ref CalculationEngine.EvalState builder, ref CharBuffer state)
        {
            if (ᜂ(ref builder, 1))
            {
                OperandValue value = default(OperandValue);
                value.ᜀ(ref builder, epd[0]);
                Project(ref builder, value, ref state);
            }
        }

        private void Project(ref CalculationEngine.EvalState builder, OperandValue value, ref CharBuffer state)
        {
            value.ᜂ(value);
            value.ᜀ(ref builder, ref state);
        }
    }
    internal class ReciprocalFunction : ArgumentEvaluator
    {
        internal ReciprocalFunction(CalculationEngine decoder, Criteria.CriteriaOperator definition, Expression[] arguments, Expression descriptor)
            : base(decoder, definition, FunctionFlags.ᜉ | FunctionFlags.Deferred, arguments, descriptor)
        {
        }

        internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand target)
        {
            if (ᜂ(ref builder, 1))
            {
                OperandValue value = default(OperandValue);
                value.ᜀ(ref builder, gmk[0]);
                target.gkk();
                Project(ref builder, value, ref target.gkc);
            }
        }

        internal override void EvaluateAt(ref CalculationEngine.EvalState builder, int index, NumericResult sink)
        {
            if (ᜂ(ref builder, 1))
            {
                OperandValue value = default(OperandValue);
                value.ᜀ(ref builder, builder.ᜧ()[index]);
                sink.gkk();
                Project(ref builder, value, ref sink.gkc);
            }
        }

        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState builder, ref Worksheet2.ValueSink result)
        {
            if (ᜂ(ref builder, 1))
            {
                OperandValue value = default(OperandValue);
                value.ᜀ(ref builder, gmk[0]);
                builder.ᝀ();
                Operand range = builder.ᜍ();
                range.gkk();
                Project(ref builder, value, ref range.gkc);
                if (!builder.fra())
                {
                    builder.ᜀ(ref result, ref range.gkc);
                }
                else
                {
                    builder.ᜃ(ref result);
                }
                builder.frn();
            }
            else
            {
                builder.ᜃ(ref result);
            }
        }

        internal override void ApplyReferenceResult(ref CalculationEngine.EvalState builder, ref CharBuffer state)
        {
            if (ᜂ(ref builder, 1))
            {
                OperandValue value = default(OperandValue);
                value.ᜀ(ref builder, gmk[0]);
                Project(ref builder, value, ref state);
            }
        }

        private void Project(ref CalculationEngine.EvalState builder, OperandValue value, ref CharBuffer state)
        {
            value.ᜃ(value);
            value.ᜀ(ref builder, ref state);
        }
    }
    internal partial class PassThroughFunction : ArgumentEvaluator
    {
        internal PassThroughFunction(CalculationEngine decoder, Criteria.CriteriaOperator definition, Expression[] arguments, Expression descriptor)
            : base(decoder, definition, FunctionFlags.ᜉ | FunctionFlags.Deferred, arguments, descriptor)
        {
        }

        internal override void Evaluate(ref CalculationEngine.EvalState builder, Operand target)
        {
            if (ᜂ(ref builder, 1))
            {
                OperandValue value = default(OperandValue);
                value.ᜀ(ref builder, epd[0]);
                target.gkk();
                Store(ref builder, value, ref target.gkc);
            }
        }

        internal override void EvaluateAt(ref CalculationEngine.EvalState builder, int index, NumericResult sink)
        {
            if (ᜂ(ref builder, 1))
            {
                OperandValue value = default(OperandValue);
                value.ᜀ(ref builder, builder.ᜧ()[index]);
                sink.gkk();
                Store(ref builder, value, ref sink.gkc);
            }
        }

        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState builder, ref Worksheet2.ValueSink result)
        {
            if (ᜂ(ref builder, 1))
            {
                OperandValue value = default(OperandValue);
                value.ᜀ(ref builder, epd[0]);
                builder.ᝀ();
                Operand range = builder.ᜍ();
                range.gkk();
                Store(ref builder, value, ref range.gkc);
                if (!builder.fra())
                {
                    builder.ᜀ(ref result, ref range.gkc);
                }
                else
                {
                    builder.ᜃ(ref result);
                }
                builder.frn();
            }
            else
            {
                builder.ᜃ(ref result);
            }
        }

        internal override void ApplyReferenceResult(ref CalculationEngine.EvalState builder, ref CharBuffer state)
        {
            if (ᜂ(ref builder, 1))
            {
                OperandValue value = default(OperandValue);
                value.ᜀ(ref builder, epd[0]);
                Store(ref builder, value, ref state);
            }
        }
    }
}
