/*
 * Computes spreadsheet statistics: an inverse t value from a probability, a four-argument function
 * over possibly array-valued inputs, four dispersion formulas, and F, two-sample t and
 * paired-difference tests, plus ZTest entry points. The dispersion and test classes share
 * accumulator fields on eval.FormulaResult. While eha is 0, their Push methods add values to egn
 * and increase ᜏ; after egn has been divided down to a mean and eha is 1, they add squared
 * deviations to ego. Each method that drives these passes saves the shared fields, resets them,
 * runs its passes and puts the saved values back, so an accumulation already in progress continues
 * unchanged.
 */
using System;
using SpreadsheetGear;

internal partial class BondFunctions {
    internal sealed partial class TInvFunction : ArgumentEvaluator {
        /// <summary>
        /// Needs exactly two arguments: a probability, and degrees of freedom read through
        /// EvaluateInt. When the count check fails it returns 0 and computes nothing.
        /// </summary>
        internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState eval) {
            if (this.CheckCountExact(ref eval, 2))
                return InverseT(ref eval, BondFunctions.EvaluateDouble(ref eval, this.epd[0]), BondFunctions.EvaluateInt(ref eval, this.epd[1]));
            else
                return 0;
        }
        /// <summary>
        /// Reduces the probability to a two-tailed factor for TInvLegacyFunction.InverseT, then
        /// gives the result a sign. Probabilities below 0.5 give a negative result and the rest
        /// give a non-negative one, so inputs mirrored around 0.5 give results of equal size and
        /// opposite sign.
        /// </summary>
        internal static double InverseT(ref CalculationEngine.EvalState eval, double tail_prob, int degrees_freedom) {
            // Degrees freedom must be >= 1.
            // Probability must be >= 0 and <= 1.
            if ((tail_prob >= 0) && (tail_prob <= 1) && (degrees_freedom >= 1)) {
                // The factor is twice the distance to the nearer end of [0,1]. For example, 0.05
                // gives 0.1, 0.975 gives 0.05 and 0.5 gives 1.0.
                double factor = 2 * (tail_prob < 0.5 ? tail_prob : 1.0 - tail_prob);
                double result = TInvLegacyFunction.InverseT(ref eval, factor, degrees_freedom);
                // With p = 0.05 and p = 0.95 the legacy call gets the same factor, 0.1, so only
                // this negation tells the two results apart.
                if (tail_prob < 0.5)
                    result = -result;
                double abs_result = Math.Abs(result);
                // NaN fails this comparison and infinity exceeds double.MaxValue, so both fall
                // through to the Num error below.
                if (abs_result <= double.MaxValue) {
                    if (abs_result >= 2.2250738585072014E-308)
                        return result;
                    // Anything below the smallest normal double is treated as zero.
                    return 0;
                }
            }
            // Error - Invalid Number
            eval.SetError(ValueError.Num);
            // This line is also reached when the probability is outside [0,1] or is NaN, or when
            // the degrees of freedom are below 1.
            return 0;
        }
    }

    /// <summary>
    /// A four-argument function: three numbers and a boolean are passed to Arithmetic.ᜀ. Every
    /// argument is lazy, so any of them can bring in array handling through PrepareOperand.
    /// </summary>
    internal sealed class WeibullDistFunction : ArgumentEvaluator {
        internal WeibullDistFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] args, Expression firstArg) : base(engine, op, FunctionFlags.ValueOnly | FunctionFlags.Deferred, args, firstArg) {
        }
        internal override bool IsArrayFunction() {
            return true;
        }
        internal override void Evaluate(ref CalculationEngine.EvalState eval, Operand result) {
            // The arguments are read straight from epd in order: three doubles, then the boolean
            // as the fourth. Any count other than four puts the current error into the result.
            if (this.CheckCountExact(ref eval, 4))
                result.ᜁ(Arithmetic.ᜀ(ref eval, BondFunctions.EvaluateDouble(ref eval, this.epd[0]), BondFunctions.EvaluateDouble(ref eval, this.epd[1]), BondFunctions.EvaluateDouble(ref eval, this.epd[2]), BondFunctions.EvaluateBool(ref eval, this.epd[3])));
            else
                result.ᜃ(eval.GetError());
        }
        /// <summary>
        /// When ᜐ() is true or a recalculation is pending, each argument is evaluated into its own
        /// frame first. The function then takes the array path if any argument reports a change,
        /// and the plain Evaluate path otherwise.
        /// </summary>
        internal override void PrepareOperand(ref CalculationEngine.EvalState eval, Operand result) {
            if (this.ᜐ() || eval.HasRecalc()) {
                if (this.CheckCountExact(ref eval, 4)) {
                    // The saved array mode is put back by RestoreArrayMode at the end of this
                    // branch, on both the error path and the success path.
                    bool save_arg_context = eval.ᝁ();
                    // first_arg is captured before any argument frame is added. Each loop step
                    // calls eval.ᝀ() and writes into the current frame, so the argument frames
                    // start at first_arg + 1.
                    int first_arg = eval.GetFrameIndex();
                    bool changed_arg = false;
                    for (int i = 0; i < ᜍ(); i++) {
                        eval.ᝀ();
                        Operand arg = eval.GetCurrentFrame();
                        Expression source = epd[i];
                        // Sources with a boolean result are prepared rather than evaluated; every
                        // other source is evaluated in full.
                        if (source.IsBooleanResult())
                            source.PrepareOperand(ref eval, arg);
                        else
                            source.Evaluate(ref eval, arg);
                        // IsArgumentLazy is true for all four indexes here, so the ᜂ check runs on
                        // every argument, and one hit is enough to set changed_arg.
                        if (IsArgumentLazy(i) && ᜂ(ref eval, source, arg))
                            changed_arg = true;
                    }
                    // If any argument left an error, the result takes that error and neither the
                    // array path nor the plain path runs.
                    if (eval.HasNoError()) {
                        if (changed_arg) {
                            // ApplyArrayArguments starts at the first argument frame, and the
                            // result is then copied from that same frame.
                            this.ApplyArrayArguments(ref eval, first_arg + 1);
                            result.ᜀ(ref eval, eval.GetFrames()[first_arg + 1], false);
                        }
                        else
                            Evaluate(ref eval, result);
                    }
                    else
                        result.ᜃ(eval.GetError());
                    // eval.ᜆ gets the number of frames above first_arg, which is four after a full
                    // loop, before the array mode is restored.
                    eval.ᜆ(eval.GetFrameIndex() - first_arg);
                    eval.RestoreArrayMode(save_arg_context);
                }
                else
                    result.ᜁ(ref eval, eval.GetError());
            }
            else {
                // Without ᜐ() or a pending recalculation, no argument frames are built at all.
                Evaluate(ref eval, result);
            }
        }
        internal override bool IsArgumentLazy(int argi) {
            return true;
        }
        /// <summary>
        /// Reads the four arguments from consecutive frames beginning at first, using the criteria
        /// readers: three doubles, then the boolean at first + 3.
        /// </summary>
        internal override void EvaluateAt(ref CalculationEngine.EvalState eval, int first, NumericResult result) {
            if (this.CheckCountExact(ref eval, 4))
                result.ᜁ(Arithmetic.ᜀ(ref eval, BondFunctions.EvaluateCriteriaDouble(ref eval, eval.GetFrames()[first]), BondFunctions.EvaluateCriteriaDouble(ref eval, eval.GetFrames()[first + 1]), BondFunctions.EvaluateCriteriaDouble(ref eval, eval.GetFrames()[first + 2]), BondFunctions.EvaluateCriteriaBool(ref eval, eval.GetFrames()[first + 3])));
            else
                result.ᜃ(eval.GetError());
        }
        /// <summary>
        /// Runs the same computation as Evaluate but writes the value into a sink; on a count
        /// mismatch eval.ᜃ fills the sink.
        /// </summary>
        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState eval, ref Worksheet2.ValueSink result) {
            if (this.CheckCountExact(ref eval, 4))
                result.ᜀ(ref eval, Arithmetic.ᜀ(ref eval, BondFunctions.EvaluateDouble(ref eval, this.epd[0]), BondFunctions.EvaluateDouble(ref eval, this.epd[1]), BondFunctions.EvaluateDouble(ref eval, this.epd[2]), BondFunctions.EvaluateBool(ref eval, this.epd[3])));
            else
                eval.ᜃ(ref result);
        }
        /// <summary>
        /// Returns the same value as Evaluate as a plain double, or 0 when the argument count is
        /// not four.
        /// </summary>
        internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState eval) {
            if (this.CheckCountExact(ref eval, 4))
                return Arithmetic.ᜀ(ref eval, BondFunctions.EvaluateDouble(ref eval, this.epd[0]), BondFunctions.EvaluateDouble(ref eval, this.epd[1]), BondFunctions.EvaluateDouble(ref eval, this.epd[2]), BondFunctions.EvaluateBool(ref eval, this.epd[3]));
            else
                return 0;
        }
    }

    /// <summary>
    /// Sends Evaluate, EvaluateAsRecord and ApplyRangeResult through EvaluateAsDoubleValue, so a
    /// subclass that overrides only that method gets all three outputs from it.
    /// </summary>
    internal abstract class StatisticBase : ArgumentEvaluator {
        internal StatisticBase(CalculationEngine engine, Criteria.CriteriaOperator op, FunctionFlags input_props, Expression[] args, Expression firstArg) : base(engine, op, input_props, args, firstArg) {
        }
        internal override void Evaluate(ref CalculationEngine.EvalState eval, Operand result) {
            result.ᜁ(EvaluateAsDoubleValue(ref eval));
        }
        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState eval, ref Worksheet2.ValueSink result) {
            result.ᜀ(ref eval, EvaluateAsDoubleValue(ref eval));
        }
        internal override void ApplyRangeResult(ref CalculationEngine.EvalState eval) {
            eval.RangeState.ᜀ(EvaluateAsDoubleValue(ref eval));
        }
        /// <summary>
        /// No argument is lazy by default; TTestFunction overrides this for its third and fourth
        /// arguments.
        /// </summary>
        internal override bool IsArgumentLazy(int argi) {
            return false;
        }
    }

    /// <summary>
    /// Accumulates values in two passes and then applies the formula that kindCode selects.
    /// RunIsolated and ApplyOperatorResult both keep the caller's accumulator state intact around
    /// the calculation.
    /// </summary>
    internal sealed class DispersionFunction : StatisticBase {
        /// <summary>
        /// Set once in the constructor. ComputeResult handles only 144, 145, 156 and 157; for any
        /// other code it leaves eval.Accumulator untouched and sets no error.
        /// </summary>
        private int kindCode;
        internal DispersionFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] args, Expression firstArg, int fn) : base(engine, op, FunctionFlags.ValueOnly | FunctionFlags.Deferred, args, firstArg) {
            this.kindCode = fn;
        }
        internal override bool IsArrayFunction() {
            return true;
        }
        /// <summary>
        /// While eha is 0, the slice is added to the total in egn and ᜏ grows by num_to_add.
        /// Otherwise sum already holds the mean, and each squared deviation is added to ego. For
        /// values 2, 4 and 6: pass 0 gives egn 12 and ᜏ 3; with mean 4, the next pass gives ego 4 +
        /// 0 + 4 = 8.
        /// </summary>
        internal override void PushNumberArray(ref CalculationEngine.EvalState eval, double[] result_array, int first_index, int num_to_add) {
            double sum = eval.FormulaResult.egn;
            if (eval.FormulaResult.eha == 0) // stats not in progress.
            {
                for (int i = 0; i < num_to_add; i++)
                    sum += result_array[first_index + i];
                eval.FormulaResult.egn = sum;
                eval.FormulaResult.ᜏ += num_to_add;
            } else {
                double sum2 = eval.FormulaResult.ego;
                for (int i = 0; i < num_to_add; i++) {
                    double diff = result_array[first_index + i] - sum;
                    sum2 += diff * diff;
                }
                eval.FormulaResult.ego = sum2;
            }
        }
        /// <summary>
        /// Same two-pass logic as PushNumberArray, but each value is read from its sink with
        /// NumberValueGet.
        /// </summary>
        internal override void PushValueArray(ref CalculationEngine.EvalState eval, Worksheet2.ValueSink[] result_array, int first_index, int num_to_add) {
            double sum = eval.FormulaResult.egn;
            if (eval.FormulaResult.eha == 0) // stats not in progress.
            {
                for (int i = 0; i < num_to_add; i++)
                    sum += result_array[first_index + i].NumberValueGet();
                eval.FormulaResult.egn = sum;
                eval.FormulaResult.ᜏ += num_to_add;
            } else {
                double sum2 = eval.FormulaResult.ego;
                for (int i = 0; i < num_to_add; i++) {
                    double diff = result_array[first_index + i].NumberValueGet() - sum;
                    sum2 += diff * diff;
                }
                eval.FormulaResult.ego = sum2;
            }
        }
        /// <summary>
        /// Handles a single value with the same pass logic: a count and a total while eha is 0,
        /// then one squared deviation from egn.
        /// </summary>
        internal override void PushNumber(ref CalculationEngine.EvalState eval, double value) {
            if (eval.FormulaResult.eha == 0) // stats not in progress.
            {
                eval.FormulaResult.egn += value;
                eval.FormulaResult.ᜏ++;
            } else {
                double diff = value - eval.FormulaResult.egn;
                eval.FormulaResult.ego += diff * diff;
            }
        }
        /// <summary>
        /// A blank counts as a zero. It raises the count without changing the total, and later adds
        /// (0 − mean)², which is egn². For values 2 and blank: total 2, count 2, mean 1, and
        /// squared deviations 1 + 1 = 2.
        /// </summary>
        internal override void PushBlank(ref CalculationEngine.EvalState eval) {
            if (eval.FormulaResult.eha == 0) // stats not in progress.
                eval.FormulaResult.ᜏ++;
            else
                eval.FormulaResult.ego += eval.FormulaResult.egn * eval.FormulaResult.egn;
        }
        /// <summary>
        /// Accepts 1 to 254 arguments. RunIsolated leaves the statistic in eval.Accumulator, which
        /// is then copied into the result.
        /// </summary>
        internal override void Evaluate(ref CalculationEngine.EvalState eval, Operand result) {
            if (this.CheckCountRange(ref eval, 1, 254)) {
                RunIsolated(ref eval, false);
                result.ᜁ(eval.Accumulator);
            }
            else
                result.ᜃ(eval.GetError());
        }
        /// <summary>
        /// Differs from Evaluate only in passing true as evaluateEach to RunIsolated.
        /// </summary>
        internal override void PrepareOperand(ref CalculationEngine.EvalState eval, Operand result) {
            if (this.CheckCountRange(ref eval, 1, 254)) {
                RunIsolated(ref eval, true);
                result.ᜁ(eval.Accumulator);
            }
            else
                result.ᜃ(eval.GetError());
        }
        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState eval, ref Worksheet2.ValueSink result) {
            if (this.CheckCountRange(ref eval, 1, 254)) {
                RunIsolated(ref eval, false);
                // After RunIsolated, result.ᜏ(ref eval) produces the record output, rather than
                // Accumulator being passed in directly as Evaluate does.
                result.ᜏ(ref eval);
            }
            else
                eval.ᜃ(ref result);
        }
        internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState eval) {
            if (this.CheckCountRange(ref eval, 1, 254)) {
                RunIsolated(ref eval, false);
                return eval.Accumulator;
            }
            else
                return 0;
        }
        /// <summary>
        /// Follows the same save, reset, compute and restore sequence as RunIsolated. It drives the
        /// two passes with RunIterations instead of RunPasses and writes the Accumulator into the
        /// current frame.
        /// </summary>
        internal override void ApplyOperatorResult(ref CalculationEngine.EvalState eval) {
            if (ᜂ(ref eval, true) && this.CheckCountRange(ref eval, 1, 254)) {
                // Stash away the domain and stats variables.
                Expression stashed_domain_source = eval.FormulaResult.egz;
                FrameStack.ErrorMode stashed_input_props = eval.FormulaResult.ehc;
                double stashed_sum = eval.FormulaResult.egn;
                double stashed_sum2 = eval.FormulaResult.ego;
                int stashed_nValues = eval.FormulaResult.ᜏ;
                // Reset the sum and sum2.
                eval.FormulaResult.egn = eval.FormulaResult.ego = 0;
                eval.FormulaResult.ᜏ = 0;
                // While the passes run, ehc is set to ErrorMode.ᜀ and egz points at this instance;
                // both are put back at the end.
                eval.FormulaResult.ehc = FrameStack.ErrorMode.ᜀ;
                eval.FormulaResult.egz = this;
                // Compute the value.
                this.RunIterations(ref eval, 2);
                ComputeResult(ref eval);
                eval.GetCurrentFrame().ᜁ(eval.Accumulator);
                // Restore sum and sum2.
                eval.FormulaResult.egn = stashed_sum;
                eval.FormulaResult.ego = stashed_sum2;
                eval.FormulaResult.ᜏ = stashed_nValues;
                eval.FormulaResult.ehc = stashed_input_props;
                eval.FormulaResult.egz = stashed_domain_source;
            }
        }
        /// <summary>
        /// Used by Evaluate, PrepareOperand, EvaluateAsRecord and EvaluateAsDoubleValue.
        /// Accumulator is not among the saved fields, so the result ComputeResult leaves there is
        /// still readable after the restore.
        /// </summary>
        private void RunIsolated(ref CalculationEngine.EvalState eval, bool evaluateEach) {
            // Stash away the domain and stats variables.
            Expression stashed_domain_source = eval.FormulaResult.egz;
            FrameStack.ErrorMode stashed_input_props = eval.FormulaResult.ehc;
            double stashed_sum = eval.FormulaResult.egn;
            double stashed_sum2 = eval.FormulaResult.ego;
            int stashed_nValues = eval.FormulaResult.ᜏ;
            // Reset the sum and sum2.
            eval.FormulaResult.egn = eval.FormulaResult.ego = 0;
            eval.FormulaResult.ᜏ = 0;
            eval.FormulaResult.ehc = FrameStack.ErrorMode.ᜀ;
            eval.FormulaResult.egz = this;
            // Compute the statistic for the domain.
            RunPasses(ref eval, evaluateEach, 2, false);
            ComputeResult(ref eval);
            // Restore sum and sum2.
            eval.FormulaResult.egn = stashed_sum;
            eval.FormulaResult.ego = stashed_sum2;
            eval.FormulaResult.ᜏ = stashed_nValues;
            eval.FormulaResult.ehc = stashed_input_props;
            eval.FormulaResult.egz = stashed_domain_source;
        }
        /// <summary>
        /// When eha reads 1, the pass-0 total becomes a mean, so the next Push calls measure
        /// deviations from it. With a count of 0 this is a double division giving NaN with no
        /// exception, and ComputeResult then reports Div0 for every handled kind.
        /// </summary>
        protected override void OnIterate(ref CalculationEngine.EvalState eval) {
            if (eval.FormulaResult.eha == 1) {
                eval.FormulaResult.egn = eval.FormulaResult.egn / eval.FormulaResult.ᜏ;
            }
        }
        /// <summary>
        /// Uses the squared-deviation total in ego and the count in ᜏ, setting Accumulator and
        /// calling eval.ᜭ() on success. The examples below use values 2, 4 and 6, where ego is 8
        /// and ᜏ is 3.
        /// </summary>
        private void ComputeResult(ref CalculationEngine.EvalState eval) {
            switch (kindCode) {
            case 145:
                // The square root of ego over n − 1 needs at least two values; for the example,
                // sqrt(8/2) = 2.
                if (eval.FormulaResult.ᜏ >= 2) {
                    eval.Accumulator = Math.Sqrt(eval.FormulaResult.ego / (eval.FormulaResult.ᜏ - 1));
                    eval.ᜭ();
                } else
                    eval.SetError(ValueError.Div0);
                break;
            case 144:
                // The square root of ego over n fails only on an empty count; for the example,
                // sqrt(8/3) ≈ 1.633.
                if (eval.FormulaResult.ᜏ != 0) {
                    eval.Accumulator = Math.Sqrt(eval.FormulaResult.ego / eval.FormulaResult.ᜏ);
                    eval.ᜭ();
                } else
                    eval.SetError(ValueError.Div0);
                break;
            case 157:
                // ego over n − 1 with no square root, again needing two values; for the example,
                // 8/2 = 4.
                if (eval.FormulaResult.ᜏ >= 2) {
                    eval.Accumulator = eval.FormulaResult.ego / (eval.FormulaResult.ᜏ - 1);
                    eval.ᜭ();
                } else
                    eval.SetError(ValueError.Div0);
                break;
            case 156:
                // ego over n fails only on an empty count; for the example, 8/3 ≈ 2.667.
                if (eval.FormulaResult.ᜏ != 0) {
                    eval.Accumulator = eval.FormulaResult.ego / eval.FormulaResult.ᜏ;
                    eval.ᜭ();
                } else
                    eval.SetError(ValueError.Div0);
                break;
            }
        }
    }

    /// <summary>
    /// Takes two ranges. For each it works out the count and squared-deviation total, then passes
    /// the ratio of the larger variance to the smaller to BetaDistributionMath.ᜁ and doubles the
    /// returned value.
    /// </summary>
    internal sealed class FTestFunction : StatisticBase {
        internal FTestFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] args, Expression firstArg) : base(engine, op, FunctionFlags.ValueOnly | FunctionFlags.Deferred, args, firstArg) {
        }
        internal override bool IsArrayFunction() {
            return true;
        }
        /// <summary>
        /// While eha is 0 the count is raised first and the slice is added to egn. In the other
        /// pass, egn is read on each step as the mean already in place.
        /// </summary>
        internal override void PushNumberArray(ref CalculationEngine.EvalState eval, double[] result_array, int first_index, int num_to_add) {
            if (eval.FormulaResult.eha == 0) // stats not in progress.
            {
                eval.FormulaResult.ᜏ += num_to_add;
                double sum = eval.FormulaResult.egn + result_array[first_index];
                for (int i = 1; i < num_to_add; i++)
                    sum += result_array[first_index + i];
                eval.FormulaResult.egn = sum;
            } else {
                double sum2 = eval.FormulaResult.ego;
                for (int i = 0; i < num_to_add; i++) {
                    double diff = result_array[first_index + i] - eval.FormulaResult.egn;
                    sum2 += diff * diff;
                }
                eval.FormulaResult.ego = sum2;
            }
        }
        internal override void PushValueArray(ref CalculationEngine.EvalState eval, Worksheet2.ValueSink[] result_array, int first_index, int num_to_add) {
            if (eval.FormulaResult.eha == 0) // stats not in progress.
            {
                eval.FormulaResult.ᜏ += num_to_add;
                double sum = eval.FormulaResult.egn + result_array[first_index].NumberValueGet();
                for (int i = 1; i < num_to_add; i++)
                    sum += result_array[first_index + i].NumberValueGet();
                eval.FormulaResult.egn = sum;
            } else {
                double sum2 = eval.FormulaResult.ego;
                for (int i = 0; i < num_to_add; i++) {
                    double diff = result_array[first_index + i].NumberValueGet() - eval.FormulaResult.egn;
                    sum2 += diff * diff;
                }
                eval.FormulaResult.ego = sum2;
            }
        }
        /// <summary>
        /// Handles a single value with the same pass logic as the array versions.
        /// </summary>
        internal override void PushNumber(ref CalculationEngine.EvalState eval, double value) {
            if (eval.FormulaResult.eha == 0) // stats not in progress.
            {
                eval.FormulaResult.ᜏ++;
                eval.FormulaResult.egn += value;
            } else {
                double diff = value - eval.FormulaResult.egn;
                eval.FormulaResult.ego += diff * diff;
            }
        }
        /// <summary>
        /// A blank counts as zero here too: count only in the first pass, then egn² in the
        /// squared-deviation pass.
        /// </summary>
        internal override void PushBlank(ref CalculationEngine.EvalState eval) {
            if (eval.FormulaResult.eha == 0) // stats not in progress.
                eval.FormulaResult.ᜏ++;
            else
                eval.FormulaResult.ego += eval.FormulaResult.egn * eval.FormulaResult.egn;
        }
        /// <summary>
        /// The first argument is evaluated into the result frame and the second into a frame added
        /// by eval.ᝀ(). ComputePairedTest then overwrites the result before eval.frn() runs.
        /// </summary>
        internal override void Evaluate(ref CalculationEngine.EvalState eval, Operand result) {
            if (this.CheckCountExact(ref eval, 2)) {
                epd[0].Evaluate(ref eval, result);
                eval.ᝀ();
                Operand arg2 = eval.GetCurrentFrame();
                epd[1].Evaluate(ref eval, arg2);
                ComputePairedTest(ref eval, result, arg2);
                eval.frn();
            }
            else
                result.ᜃ(eval.GetError());
        }
        /// <summary>
        /// Uses the same frame layout as Evaluate, but prepares each argument instead of evaluating
        /// it.
        /// </summary>
        internal override void PrepareOperand(ref CalculationEngine.EvalState eval, Operand result) {
            if (this.CheckCountExact(ref eval, 2)) {
                epd[0].PrepareOperand(ref eval, result);
                eval.ᝀ();
                Operand arg2 = eval.GetCurrentFrame();
                epd[1].PrepareOperand(ref eval, arg2);
                ComputePairedTest(ref eval, result, arg2);
                eval.frn();
            }
            else
                result.ᜃ(eval.GetError());
        }
        /// <summary>
        /// The two samples are the current frame and the frame just above it, and the outcome is
        /// written into the current frame.
        /// </summary>
        internal override void ApplyOperatorResult(ref CalculationEngine.EvalState eval) {
            if (ᜂ(ref eval, true) && this.CheckCountExact(ref eval, 2)) {
                ComputePairedTest(ref eval, eval.GetCurrentFrame(), eval.GetFrames()[eval.GetFrameIndex() + 1]);
            }
        }
        /// <summary>
        /// Runs two passes per sample by setting eha by hand, so unlike RunIsolated it also saves
        /// and restores eha. Each pass is a ᜇ call on the operand, followed by a read of the shared
        /// fields.
        /// </summary>
        private void ComputePairedTest(ref CalculationEngine.EvalState eval, Operand result, Operand arg2) {
            // Stash away the domain and stats variables.
            Expression stashed_domain_source = eval.FormulaResult.egz;
            FrameStack.ErrorMode stashed_input_props = eval.FormulaResult.ehc;
            double stashed_sum = eval.FormulaResult.egn;
            double stashed_sum2 = eval.FormulaResult.ego;
            int stashed_nValues = eval.FormulaResult.ᜏ;
            int stashed_pass = eval.FormulaResult.eha;
            eval.FormulaResult.ehc = FrameStack.ErrorMode.ᜀ;
            eval.FormulaResult.egz = this;
            // Reset the sum and sum2.
            eval.FormulaResult.egn = eval.FormulaResult.ego = 0;
            eval.FormulaResult.ᜏ = 0;
            eval.FormulaResult.eha = 0;
            bool done = false;
            // Compute the mean.
            result.ᜇ(ref eval);
            int count1 = eval.FormulaResult.ᜏ;
            // A sample with fewer than two values cannot give an n − 1 variance, so control falls
            // through to Div0.
            if (count1 >= 2) {
                // The total becomes the mean before the second call, whose squared deviations from
                // that mean give VarX as ego / (n − 1).
                eval.FormulaResult.egn /= count1;
                eval.FormulaResult.eha = 1;
                result.ᜇ(ref eval);
                double VarX = eval.FormulaResult.ego / (count1 - 1);
                // Reset the sum and sum2.
                eval.FormulaResult.egn = eval.FormulaResult.ego = 0;
                eval.FormulaResult.ᜏ = 0;
                eval.FormulaResult.eha = 0;
                arg2.ᜇ(ref eval);
                int count2 = eval.FormulaResult.ᜏ;
                if (count2 >= 2) {
                    eval.FormulaResult.egn /= count2;
                    eval.FormulaResult.eha = 1;
                    arg2.ᜇ(ref eval);
                    double VarY = eval.FormulaResult.ego / (count2 - 1);
                    // A zero variance on either side would make the ratio zero or undefined, so
                    // both must be positive or Div0 follows.
                    if (VarX > 0 && VarY > 0) {
                        // The larger variance is always the numerator, with its degrees of freedom
                        // first. For example, VarX 4, VarY 2, n1 5 and n2 8 pass (2.0, 4, 7), and
                        // the value is then doubled; if VarY were larger, the roles would swap.
                        result.ᜀ(ref eval, (VarX > VarY ? BetaDistributionMath.ᜁ(VarX / VarY, count1 - 1, count2 - 1) : BetaDistributionMath.ᜁ(VarY / VarX, count2 - 1, count1 - 1)) * 2);
                        done = true;
                    }
                }
            }
            // Reached for any failed requirement. The result was not written, and the error goes
            // through eval instead.
            if (!done) {
                // Div by zero error
                eval.SetError(ValueError.Div0);
            }
            // Restore sum and sum2.
            eval.FormulaResult.egn = stashed_sum;
            eval.FormulaResult.ego = stashed_sum2;
            eval.FormulaResult.ᜏ = stashed_nValues;
            eval.FormulaResult.eha = stashed_pass;
            eval.FormulaResult.ehc = stashed_input_props;
            eval.FormulaResult.egz = stashed_domain_source;
        }
    }

    /// <summary>
    /// Takes two data ranges, a tails code f1 and a type code f2. f2 of 1 runs the
    /// paired-difference calculation; 2 and 3 run the two-sample calculation on the shared
    /// accumulator fields.
    /// </summary>
    internal sealed class TTestFunction : StatisticBase {
        internal TTestFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] args, Expression firstArg) : base(engine, op, FunctionFlags.ValueOnly | FunctionFlags.Deferred, args, firstArg) {
        }
        internal override bool IsArrayFunction() {
            return true;
        }
        /// <summary>
        /// Same two-pass accumulation as DispersionFunction. In the non-zero pass, sum holds the
        /// mean that the caller has put into egn.
        /// </summary>
        internal override void PushNumberArray(ref CalculationEngine.EvalState eval, double[] result_array, int first_index, int num_to_add) {
            double sum = eval.FormulaResult.egn;
            if (eval.FormulaResult.eha == 0) // stats not in progress.
            {
                eval.FormulaResult.ᜏ += num_to_add;
                for (int i = 0; i < num_to_add; i++)
                    sum += result_array[first_index + i];
                eval.FormulaResult.egn = sum;
            } else {
                double sum2 = eval.FormulaResult.ego;
                for (int i = 0; i < num_to_add; i++) {
                    double diff = result_array[first_index + i] - sum;
                    sum2 += diff * diff;
                }
                eval.FormulaResult.ego = sum2;
            }
        }
        internal override void PushValueArray(ref CalculationEngine.EvalState eval, Worksheet2.ValueSink[] result_array, int first_index, int num_to_add) {
            double sum = eval.FormulaResult.egn;
            if (eval.FormulaResult.eha == 0) // stats not in progress.
            {
                eval.FormulaResult.ᜏ += num_to_add;
                for (int i = 0; i < num_to_add; i++)
                    sum += result_array[first_index + i].NumberValueGet();
                eval.FormulaResult.egn = sum;
            } else {
                double sum2 = eval.FormulaResult.ego;
                for (int i = 0; i < num_to_add; i++) {
                    double diff = result_array[first_index + i].NumberValueGet() - sum;
                    sum2 += diff * diff;
                }
                eval.FormulaResult.ego = sum2;
            }
        }
        /// <summary>
        /// Handles a single value: a count and a total while eha is 0, then one squared deviation
        /// from egn.
        /// </summary>
        internal override void PushNumber(ref CalculationEngine.EvalState eval, double value) {
            if (eval.FormulaResult.eha == 0) // stats not in progress.
            {
                eval.FormulaResult.ᜏ++;
                eval.FormulaResult.egn += value;
            } else {
                double diff = value - eval.FormulaResult.egn;
                eval.FormulaResult.ego += diff * diff;
            }
        }
        /// <summary>
        /// Treats a blank as zero in both passes, as the other classes do.
        /// </summary>
        internal override void PushBlank(ref CalculationEngine.EvalState eval) {
            if (eval.FormulaResult.eha == 0) // stats not in progress.
                eval.FormulaResult.ᜏ++;
            else
                eval.FormulaResult.ego += eval.FormulaResult.egn * eval.FormulaResult.egn;
        }
        /// <summary>
        /// The ranges go into the result frame and one added frame. The two codes are read with
        /// GetIntResult, and the same result object receives the outcome.
        /// </summary>
        internal override void Evaluate(ref CalculationEngine.EvalState eval, Operand result) {
            if (this.CheckCountExact(ref eval, 4)) {
                epd[0].Evaluate(ref eval, result);
                eval.ᝀ();
                Operand arg2 = eval.GetCurrentFrame();
                epd[1].Evaluate(ref eval, arg2);
                ComputeTwoSample(ref eval, result, arg2, epd[2].GetIntResult(ref eval), epd[3].GetIntResult(ref eval), result);
                eval.frn();
            }
            else
                result.ᜃ(eval.GetError());
        }
        /// <summary>
        /// The four arguments come from consecutive frames; the third and fourth are turned into
        /// the integer codes with bzm.
        /// </summary>
        internal override void EvaluateAt(ref CalculationEngine.EvalState eval, int first, NumericResult result) {
            if (this.CheckCountExact(ref eval, 4)) {
                ComputeTwoSample(ref eval, eval.GetFrames()[first], eval.GetFrames()[first + 1], eval.GetFrames()[first + 2].bzm(ref eval), eval.GetFrames()[first + 3].bzm(ref eval), result);
            }
            else
                result.ᜃ(eval.GetError());
        }
        /// <summary>
        /// Same frame-building flow as WeibullDistFunction.PrepareOperand. Only the two code
        /// arguments are lazy, so only they can send evaluation down the ApplyArrayArguments path.
        /// </summary>
        internal override void PrepareOperand(ref CalculationEngine.EvalState eval, Operand result) {
            if (this.ᜐ() || eval.HasRecalc()) {
                if (this.CheckCountExact(ref eval, 4)) {
                    bool save_arg_context = eval.ᝁ();
                    int first_arg = eval.GetFrameIndex();
                    bool changed_arg = false;
                    for (int i = 0; i < ᜍ(); i++) {
                        eval.ᝀ();
                        Operand arg = eval.GetCurrentFrame();
                        Expression source = epd[i];
                        if (source.IsBooleanResult())
                            source.PrepareOperand(ref eval, arg);
                        else
                            source.Evaluate(ref eval, arg);
                        if (IsArgumentLazy(i) && ᜂ(ref eval, source, arg))
                            changed_arg = true;
                    }
                    if (eval.HasNoError()) {
                        if (changed_arg) {
                            this.ApplyArrayArguments(ref eval, first_arg + 1);
                            result.ᜀ(ref eval, eval.GetFrames()[first_arg + 1], false);
                        }
                        else
                            Evaluate(ref eval, result);
                    }
                    else
                        result.ᜃ(eval.GetError());
                    eval.ᜆ(eval.GetFrameIndex() - first_arg);
                    eval.RestoreArrayMode(save_arg_context);
                }
                else
                    result.ᜁ(ref eval, eval.GetError());
            }
            else {
                Evaluate(ref eval, result);
            }
        }
        /// <summary>
        /// Indexes 0 and 1 are the data ranges, so only indexes 2 and 3, the codes, are lazy.
        /// </summary>
        internal override bool IsArgumentLazy(int argi) {
            return (argi > 1);
        }
        private void ComputeTwoSample(ref CalculationEngine.EvalState eval, Operand first_ref, Operand second_ref, int f1, int f2, NumericResult result) {
            // Any code outside f1 in 1..2 or f2 in 1..3 gives Num before either range is read.
            if (f1 >= 1 && f1 <= 2 && f2 >= 1 && f2 <= 3) {
                if (f2 == 1)
                    ComputeCorrelationTest(ref eval, first_ref, second_ref, f1, result);
                else
                    ComputeTTest(ref eval, first_ref, second_ref, f1, f2, result);
            }
            else {
                // Invalid parms
                eval.SetError(ValueError.Num);
            }
        }
        /// <summary>
        /// Pairs cells by position, sums the differences x − y and their squares, and passes a t
        /// value with n − 1 degrees of freedom and f1 to Distributions.ᜀ. The shared accumulator
        /// fields are not touched.
        /// </summary>
        private static void ComputeCorrelationTest(ref CalculationEngine.EvalState eval, Operand first_ref, Operand second_ref, int f1, NumericResult result) {
            int first_rows = 1, first_cols = 1;
            // Both sizes start at 1 before the operand fills them in. A first argument that is a
            // single cell skips the whole block and ends in Div0.
            first_ref.ᜀ(ref first_rows, ref first_cols);
            int second_rows = 1, second_cols = 1;
            second_ref.ᜀ(ref second_rows, ref second_cols);
            if (first_rows > 1 || first_cols > 1) {
                // Only the total cell counts have to match, so 2×3 against 3×2 is accepted while
                // 2×3 against 5×1 gives NA.
                if (first_rows * first_cols != second_rows * second_cols) {
                    result.ᜁ(ref eval, ValueError.NA);
                    return;
                }
                eval.fro();
                // The two frames read after eval.fro() receive one cell each per step; eval.frk()
                // is called once the loop ends.
                Operand first_result = eval.GetFrames()[eval.GetFrameIndex() - 1];
                Operand second_result = eval.GetCurrentFrame();
                bool same_dims = (first_rows == second_rows && first_cols == second_cols);
                int nvalues = 0;
                double sumx = 0, sumy = 0, sumxy = 0;
                // Columns form the outer loop and rows the inner one.
                for (int last_col = 0; last_col < first_cols; last_col++)
                    for (int last_row = 0; last_row < first_rows; last_row++) {
                        first_ref.ᜀ(ref eval, last_row, last_col, first_result);
                        if (same_dims)
                            second_ref.ᜀ(ref eval, last_row, last_col, second_result);
                        else {
                            // When the shapes differ, the second range is read in row-major order
                            // of the flattened index. For example, with first_cols 3 and
                            // second_cols 2, cell (1,2) gives idx 5 and reads (2,1).
                            int idx = last_row * first_cols + last_col;
                            second_ref.ᜀ(ref eval, idx / second_cols, idx % second_cols, second_result);
                        }
                        // A pair counts only when ᜪ() is true for both cells; other pairs are
                        // skipped entirely, so nvalues counts only the kept pairs.
                        if (first_result.ᜪ() && second_result.ᜪ()) {
                            double x = first_result.ᜰ();
                            double y = second_result.ᜰ();
                            sumx += x;
                            sumy += y;
                            // x is reused to hold the difference, so sumxy collects squared
                            // differences, while sumx − sumy equals the sum of the differences.
                            x = x - y;
                            sumxy += x * x;
                            nvalues++;
                        }
                    }
                eval.frk();
                if (nvalues != 0) {
                    // With differences 1, 2 and 3: the sum is 6, the sum of squares is 14 and n is
                    // 3. That gives sqrt(2)·6 / sqrt(42 − 36) ≈ 3.464, which is passed on with 2
                    // degrees of freedom.
                    result.ᜀ(ref eval, Distributions.ᜀ(Math.Sqrt(nvalues - 1) * Math.Abs(sumx - sumy) / Math.Sqrt(nvalues * sumxy - (sumx - sumy) * (sumx - sumy)), nvalues - 1, f1));
                    return;
                }
            }
            // Reached for a single-cell first range or when no pair was kept.
            result.ᜁ(ref eval, ValueError.Div0);
        }
        /// <summary>
        /// Runs the same two passes per sample as FTestFunction, but VarX and VarY keep the raw
        /// squared-deviation totals, with no n − 1 division. Mx and My keep the means.
        /// </summary>
        private void ComputeTTest(ref CalculationEngine.EvalState eval, Operand first_ref, Operand second_ref, int f1, int f2, NumericResult result) {
            // Stash away the domain and stats variables.
            Expression stashed_domain_source = eval.FormulaResult.egz;
            FrameStack.ErrorMode stashed_input_props = eval.FormulaResult.ehc;
            double stashed_sum = eval.FormulaResult.egn;
            double stashed_sum2 = eval.FormulaResult.ego;
            int stashed_nValues = eval.FormulaResult.ᜏ;
            int stashed_pass = eval.FormulaResult.eha;
            eval.FormulaResult.ehc = FrameStack.ErrorMode.ᜀ;
            eval.FormulaResult.egz = this;
            // Reset the sum and sum2.
            eval.FormulaResult.egn = eval.FormulaResult.ego = 0;
            eval.FormulaResult.ᜏ = 0;
            eval.FormulaResult.eha = 0;
            bool done = false;
            // Compute the mean.
            first_ref.ᜇ(ref eval);
            int count1 = eval.FormulaResult.ᜏ;
            if (count1 >= 2) {
                eval.FormulaResult.egn /= count1;
                double Mx = eval.FormulaResult.egn;
                eval.FormulaResult.eha = 1;
                first_ref.ᜇ(ref eval);
                double VarX = eval.FormulaResult.ego;
                // Reset the sum and sum2.
                eval.FormulaResult.egn = eval.FormulaResult.ego = 0;
                eval.FormulaResult.ᜏ = 0;
                eval.FormulaResult.eha = 0;
                second_ref.ᜇ(ref eval);
                int count2 = eval.FormulaResult.ᜏ;
                if (count2 >= 2) {
                    eval.FormulaResult.egn /= count2;
                    double My = eval.FormulaResult.egn;
                    eval.FormulaResult.eha = 1;
                    second_ref.ᜇ(ref eval);
                    double VarY = eval.FormulaResult.ego;
                    // Only one of the two totals has to be non-zero, unlike the F test, which
                    // needs both.
                    if (VarX > 0 || VarY > 0) {
                        double num, denom;
                        bool computed = true;
                        // f2 of 2 uses n1 + n2 − 2 degrees of freedom. For n1 = n2 = 3 that is 4,
                        // and the scale factor is sqrt(3·3·4/6) = sqrt(6) ≈ 2.449.
                        if (f2 == 2) {
                            denom = count1 + count2 - 2;
                            num = Math.Abs(Mx - My) / Math.Sqrt(VarX + VarY) * Math.Sqrt((double)count1 * count2 * denom / (count1 + count2));
                        }
                        else {
                            // For f2 of 3, sx and sy are each sample's variance divided by its
                            // size; a total of 8 from 3 values gives 8/2/3 ≈ 1.333.
                            double sx = VarX / (count1 - 1) / count1;
                            double sy = VarY / (count2 - 1) / count2;
                            // When the two parts sum to zero, Div0 is written into the result
                            // directly and computed is cleared, so Distributions.ᜀ is not called.
                            if (sx + sy == 0) {
                                result.ᜁ(ref eval, ValueError.Div0);
                                computed = false;
                                num = denom = 0;
                            }
                            else {
                                num = Math.Abs(Mx - My) / Math.Sqrt(sx + sy);
                                double t = sx / (sx + sy);
                                // With t as sx's share of sx + sy, n1 = n2 = 3 and sx = sy give t
                                // = 0.5 and 1 / (0.125 + 0.125) = 4 degrees of freedom.
                                denom = 1 / (t * t / (count1 - 1) + (1 - t) * (1 - t) / (count2 - 1));
                            }
                        }
                        if (computed)
                            result.ᜀ(ref eval, Distributions.ᜀ(num, denom, f1));
                        // done is set even when computed is false, because the Div0 is already in
                        // the result and a second error through eval is not wanted.
                        done = true;
                    }
                }
            }
            // Set when either sample has fewer than two values or both squared-deviation totals
            // are zero.
            if (!done) {
                // Div by zero error
                eval.SetError(ValueError.Div0);
            }
            // Restore sum and sum2.
            eval.FormulaResult.egn = stashed_sum;
            eval.FormulaResult.ego = stashed_sum2;
            eval.FormulaResult.ᜏ = stashed_nValues;
            eval.FormulaResult.eha = stashed_pass;
            eval.FormulaResult.ehc = stashed_input_props;
            eval.FormulaResult.egz = stashed_domain_source;
        }
    }

    internal sealed partial class ZTestFunction : StatisticBase {
        /// <summary>
        /// Accepts two or three arguments, the third optional. Both Evaluate and EvaluateAt pass
        /// null for it when only two are given.
        /// </summary>
        internal ZTestFunction(CalculationEngine engine, Criteria.CriteriaOperator op, Expression[] args, Expression firstArg) : base(engine, op, FunctionFlags.ValueOnly | FunctionFlags.Deferred, args, firstArg) {
        }
        internal override bool IsArrayFunction() {
            return true;
        }
        /// <summary>
        /// Same two-pass accumulation as the other test classes: a count and a total while eha is
        /// 0, then squared deviations from the mean in egn.
        /// </summary>
        internal override void PushNumberArray(ref CalculationEngine.EvalState eval, double[] result_array, int first_index, int num_to_add) {
            double sum = eval.FormulaResult.egn;
            if (eval.FormulaResult.eha == 0) // stats not in progress.
            {
                eval.FormulaResult.ᜏ += num_to_add;
                for (int i = 0; i < num_to_add; i++)
                    sum += result_array[first_index + i];
                eval.FormulaResult.egn = sum;
            } else {
                double sum2 = eval.FormulaResult.ego;
                for (int i = 0; i < num_to_add; i++) {
                    double diff = result_array[first_index + i] - sum;
                    sum2 += diff * diff;
                }
                eval.FormulaResult.ego = sum2;
            }
        }
        internal override void PushNumber(ref CalculationEngine.EvalState eval, double value) {
            if (eval.FormulaResult.eha == 0) // stats not in progress.
            {
                eval.FormulaResult.ᜏ++;
                eval.FormulaResult.egn += value;
            } else {
                double diff = value - eval.FormulaResult.egn;
                eval.FormulaResult.ego += diff * diff;
            }
        }
        internal override void PushBlank(ref CalculationEngine.EvalState eval) {
            if (eval.FormulaResult.eha == 0) // stats not in progress.
                eval.FormulaResult.ᜏ++;
            else
                eval.FormulaResult.ego += eval.FormulaResult.egn * eval.FormulaResult.egn;
        }
        /// <summary>
        /// The first argument is evaluated into the result frame, and the second and optional third
        /// into frames added by eval.ᝀ(). ComputeTStatistic writes into the result, and eval.ᜆ then
        /// gets ᜍ() − 1.
        /// </summary>
        internal override void Evaluate(ref CalculationEngine.EvalState eval, Operand result) {
            if (this.CheckCountRange(ref eval, 2, 3)) {
                epd[0].Evaluate(ref eval, result);
                eval.ᝀ();
                Operand arg2 = eval.GetCurrentFrame();
                epd[1].Evaluate(ref eval, arg2);
                Operand arg3 = null;
                if (ᜍ() == 3) {
                    eval.ᝀ();
                    arg3 = eval.GetCurrentFrame();
                    epd[2].Evaluate(ref eval, arg3);
                }
                ComputeTStatistic(ref eval, result, arg2, arg3, result);
                eval.ᜆ(ᜍ() - 1);
            }
            else
                result.ᜃ(eval.GetError());
        }
        /// <summary>
        /// The third frame at first + 2 is read only when there are three arguments; otherwise null
        /// is passed.
        /// </summary>
        internal override void EvaluateAt(ref CalculationEngine.EvalState eval, int first, NumericResult result) {
            if (this.CheckCountRange(ref eval, 2, 3)) {
                ComputeTStatistic(ref eval, eval.GetFrames()[first], eval.GetFrames()[first + 1], ᜍ() == 3 ? eval.GetFrames()[first + 2] : null, result);
            }
            else
                result.ᜃ(eval.GetError());
        }
    }
}
