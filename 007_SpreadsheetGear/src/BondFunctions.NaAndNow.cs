/*
 * Two nullary worksheet functions that share one set of evaluation overrides: one reports the NA
 * error on every path, and the other returns the value of state.GetDate1900Serial() on every path.
 * Each path delivers the result in its own way: into an Operand, into a ValueSink record, as a
 * double, into a freshly pushed frame, or onto the range state. Each class's constructor flags
 * match the flags its Attach sets on the engine.
 */
using System;
using SpreadsheetGear;

internal partial class BondFunctions {
    /// <summary>
    /// Produces no value. Every override routes the NA error to the same destination a value would
    /// have taken on that path.
    /// </summary>
    internal sealed class NaFunction : BondFunctions.NullaryFunction {
        /// <summary>
        /// These flags equal the ones Attach passes to SetFlags, so a change to one set should be
        /// made to both.
        /// </summary>
        internal NaFunction(BondFunctions.Criteria.CriteriaOperator fp) : base(fp, BondFunctions.FunctionFlags.ᜇ | BondFunctions.FunctionFlags.ᜋ) {
        }
        internal override int Code() => 10;
        internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand target) => target.SetError(ref state, SpreadsheetGear.ValueError.NA);
        internal override void PrepareOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand target) => target.SetError(ref state, SpreadsheetGear.ValueError.NA);
        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink result) => result.SetError(state.Book, SpreadsheetGear.ValueError.NA);
        internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state) {
            // A double return cannot carry an error, so the error goes onto state, and callers
            // must check it rather than trust the returned 0.0.
            state.SetError(SpreadsheetGear.ValueError.NA);
            return 0.0;
        }
        internal override void ApplyOperatorResult(ref CalculationEngine.EvalState state) {
            // FinishOperation and PushFrame run before the result frame is fetched, like the other
            // lazy paths that write through GetCurrentFrame.
            state.FinishOperation();
            state.PushFrame();
            state.GetCurrentFrame().SetError(ref state, SpreadsheetGear.ValueError.NA);
        }
        /// <summary>
        /// The range path records the error on state itself, whereas NowFunction's range path
        /// pushes onto RangeState.
        /// </summary>
        internal override void ApplyRangeResult(ref CalculationEngine.EvalState state) => state.SetError(SpreadsheetGear.ValueError.NA);
        internal override void Attach(CalculationEngine engine) => this.SetFlags(engine, BondFunctions.FunctionFlags.ᜇ | BondFunctions.FunctionFlags.ᜋ);
    }
    internal sealed class NowFunction : BondFunctions.NullaryFunction {
        /// <summary>
        /// Same flag combination as in Attach below.
        /// </summary>
        internal NowFunction(BondFunctions.Criteria.CriteriaOperator fp) : base(fp, BondFunctions.FunctionFlags.ᜆ | BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.ᜎ | BondFunctions.FunctionFlags.ᜏ) {
        }
        internal override int Code() => 74;
        /// <summary>
        /// Every evaluation path returns state.GetDate1900Serial(), so all results come from the
        /// same source.
        /// </summary>
        internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand target) => target.SetNumber(state.GetDate1900Serial());
        internal override void PrepareOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand target) => target.SetNumber(state.GetDate1900Serial());
        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink result) => result.StoreNumber(ref state, state.GetDate1900Serial());
        internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state) => state.GetDate1900Serial();
        internal override void ApplyOperatorResult(ref CalculationEngine.EvalState state) {
            // Same finish, push, then fetch order as NaFunction, so the number is written into the
            // frame that is current after PushFrame.
            state.FinishOperation();
            state.PushFrame();
            state.GetCurrentFrame().SetNumber(state.GetDate1900Serial());
        }
        /// <summary>
        /// Pushes the number onto RangeState rather than setting it on state.
        /// </summary>
        internal override void ApplyRangeResult(ref CalculationEngine.EvalState state) => state.RangeState.PushNumber(state.GetDate1900Serial());
        internal override void Attach(CalculationEngine engine) => this.SetFlags(engine, BondFunctions.FunctionFlags.ᜆ | BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.ᜎ | BondFunctions.FunctionFlags.ᜏ);
    }
}
