/*
 * Implements a group of worksheet function nodes that compute their results against a shared
 * CalculationEngine.EvalState: a rank lookup over sorted values, an iterative rate solver, text
 * replacement and repetition, Roman numeral formatting, rounding, sign, sine, hyperbolic sine, row
 * positions, a count and a straight-line quotient. Most classes return the same result through
 * several entry points: Evaluate into an Operand, EvaluateAt over frames already pushed at an
 * index, EvaluateAsRecord into a ValueSink, EvaluateAsDoubleValue and ApplyRangeResult. Each entry
 * point recomputes from the argument expressions, so the copies must change together. Intermediate
 * text and numbers live in temporary frames on the state's frame stack or in its FormulaResult
 * buffer, and these are unwound before the method returns. Errors are mostly recorded on the
 * state, and later steps check them or carry them into the output.
 */
using System;
using System.Runtime.CompilerServices;
using SpreadsheetGear;

internal partial class BondFunctions
    {
        internal sealed partial class ArrayFunction : BondFunctions.AggregateFunctionBase
        {
            /// <summary>
            /// Ranks the number in result among the numbers collected from values. The 1-based rank
            /// is written back into result, or #N/A when the number is absent. If the state already
            /// holds an error, that error is copied to result and nothing is collected.
            /// </summary>
            private void MatchSorted(ref CalculationEngine.EvalState state, BondFunctions.Operand result, BondFunctions.Operand values, BondFunctions.Operand order)
            {
                if (state.HasError())
                {
                    result.SetError(state.GetError());
                }
                else
                {
                    // FormulaResult is a shared buffer. The owner and mode are saved and the
                    // current count is taken as start, so only entries appended after start belong
                    // to this call, and everything is put back at the end.
                    BondFunctions.Expression savedOwner = state.FormulaResult.Owner;
                    BondFunctions.FrameStack.FrameKind savedMode = state.FormulaResult.Mode;
                    int start = state.FormulaResult.GetValueCount();
                    // The target is converted before collection begins, so its conversion does not
                    // mix with the values being appended.
                    double target = result.ToNumber(ref state);
                    // While the values are collected, Mode is forced to Default and Owner is set
                    // to this object. Both are restored after the search.
                    state.FormulaResult.Mode = BondFunctions.FrameStack.FrameKind.Default;
                    state.FormulaResult.Owner = this;
                    values.CollectValues(ref state);
                    // The binary search below needs the collected values in ascending order.
                    System.Array.Sort(state.FormulaResult.GetValues(), start, state.FormulaResult.GetValueCount() - start);
                    // When order is missing or zero, the rank is descending, so the largest value
                    // is 1. Any nonzero order gives an ascending rank. order is read after the
                    // sort, and an error from it skips the search entirely.
                    bool ascending = order != null && order.ToNumber(ref state) != 0.0;
                    if (state.HasNoError())
                    {
                        double[] sorted = state.FormulaResult.GetValues();
                        // low and high are absolute buffer indexes, so ranks subtract start. With
                        // no values collected, high is start-1. The first check then finds low >
                        // high and sets #N/A without reading the array.
                        int low = start;
                        int high = state.FormulaResult.GetValueCount() - 1;
                        int middle = (low + high) / 2;
                        while (true)
                        {
                            if (low > high)
                            {
                                result.SetError(ref state, ValueError.NA);
                                break;
                            }
                            if (target > sorted[middle])
                            {
                                low = middle + 1;
                            }
                            else if (target < sorted[middle])
                            {
                                high = middle - 1;
                            }
                            else if (ascending)
                            {
                                // An ascending rank uses the first of several equal values: the
                                // search keeps narrowing to the left while the previous element
                                // also matches. Example: sorted [1,2,3,3,5] with target 3. Middle
                                // 2 matches and sorted[1] is 2, so the rank is 2-0+1 = 3.
                                if (middle > low && target == sorted[middle - 1])
                                {
                                    high = middle - 1;
                                }
                                else
                                {
                                    // middle - start turns the absolute index into a 0-based
                                    // position within the sorted slice.
                                    result.SetNumber((double)(middle - start + 1));
                                    break;
                                }
                            }
                            else
                            {
                                // A descending rank uses the last of several equal values and
                                // counts from the top. Same data: middle 2 matches and sorted[3]
                                // is also 3, so low becomes 3. Middle 3 then matches and sorted[4]
                                // is 5, giving 5-3 = 2, since only 5 is larger.
                                if (middle < high && target == sorted[middle + 1])
                                {
                                    low = middle + 1;
                                }
                                else
                                {
                                    // GetValueCount() equals start plus the number of values
                                    // collected. Subtracting the absolute middle therefore gives
                                    // the count of values from middle to the end.
                                    result.SetNumber(state.FormulaResult.GetValueCount() - middle);
                                    break;
                                }
                            }
                            middle = (low + high) / 2;
                        }
                    }
                    // This cleanup runs after a found rank, #N/A or an error alike. The appended
                    // values are dropped and the owner and mode are restored before Release.
                    state.FormulaResult.Truncate(start);
                    state.FormulaResult.Mode = savedMode;
                    state.FormulaResult.Owner = savedOwner;
                    state.FormulaResult.Release();
                }
            }
        }
        /// <summary>
        /// Evaluates SolveInverseBeta from up to six arguments. When absent, the fourth and fifth
        /// default to 0 and the sixth defaults to 0.1. Every entry point reads the arguments in the
        /// same order, either from the argument expressions or from consecutive frames.
        /// </summary>
        internal sealed class InverseBetaFunction : BondFunctions.ExpressionBase
        {
            internal InverseBetaFunction(BondFunctions.Criteria.CriteriaOperator id, BondFunctions.Expression[] arguments) : base(id, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, arguments, 60)
            {
            }
            internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
            {
                // All arguments are read left to right before the solver runs. If any read leaves
                // an error on the state, SolveInverseBeta returns 0 at once.
                result.SetNumberChecked(ref state, BondFunctions.InverseBetaFunction.SolveInverseBeta(ref state, this.Arguments[0].GetDouble(ref state), this.Arguments[1].GetDouble(ref state), this.Arguments[2].GetDouble(ref state), (this.ArgumentCount() <= 3) ? 0.0 : this.Arguments[3].GetDouble(ref state), (this.ArgumentCount() <= 4) ? 0.0 : this.Arguments[4].GetDouble(ref state), (this.ArgumentCount() <= 5) ? 0.1 : this.Arguments[5].GetDouble(ref state)));
            }
            internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
            {
                // Frames index through index+5 hold arguments that are already evaluated. Only as
                // many as ArgumentCount() are read, and the rest take the same defaults as
                // Evaluate.
                result.SetNumberChecked(ref state, BondFunctions.InverseBetaFunction.SolveInverseBeta(ref state, state.GetFrames()[index].ToNumber(ref state), state.GetFrames()[index + 1].ToNumber(ref state), state.GetFrames()[index + 2].ToNumber(ref state), (this.ArgumentCount() <= 3) ? 0.0 : state.GetFrames()[index + 3].ToNumber(ref state), (this.ArgumentCount() <= 4) ? 0.0 : state.GetFrames()[index + 4].ToNumber(ref state), (this.ArgumentCount() <= 5) ? 0.1 : state.GetFrames()[index + 5].ToNumber(ref state)));
            }
            internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
            {
                sink.SetNumberChecked(ref state, BondFunctions.InverseBetaFunction.SolveInverseBeta(ref state, this.Arguments[0].GetDouble(ref state), this.Arguments[1].GetDouble(ref state), this.Arguments[2].GetDouble(ref state), (this.ArgumentCount() <= 3) ? 0.0 : this.Arguments[3].GetDouble(ref state), (this.ArgumentCount() <= 4) ? 0.0 : this.Arguments[4].GetDouble(ref state), (this.ArgumentCount() <= 5) ? 0.1 : this.Arguments[5].GetDouble(ref state)));
            }
            internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
            {
                return state.NormalizeResult(BondFunctions.InverseBetaFunction.SolveInverseBeta(ref state, this.Arguments[0].GetDouble(ref state), this.Arguments[1].GetDouble(ref state), this.Arguments[2].GetDouble(ref state), (this.ArgumentCount() <= 3) ? 0.0 : this.Arguments[3].GetDouble(ref state), (this.ArgumentCount() <= 4) ? 0.0 : this.Arguments[4].GetDouble(ref state), (this.ArgumentCount() <= 5) ? 0.1 : this.Arguments[5].GetDouble(ref state)));
            }
            internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
            {
                state.RangeState.PushNumber(BondFunctions.InverseBetaFunction.SolveInverseBeta(ref state, this.Arguments[0].GetDouble(ref state), this.Arguments[1].GetDouble(ref state), this.Arguments[2].GetDouble(ref state), (this.ArgumentCount() <= 3) ? 0.0 : this.Arguments[3].GetDouble(ref state), (this.ArgumentCount() <= 4) ? 0.0 : this.Arguments[4].GetDouble(ref state), (this.ArgumentCount() <= 5) ? 0.1 : this.Arguments[5].GetDouble(ref state)));
            }
            /// <summary>
            /// Iterates toward a rate that balances periods, payment, presentValue and futureValue;
            /// a nonzero type means payments fall at the start of each period. If an error is
            /// already set, returns 0 and leaves it unchanged. Sets #NUM when the iteration does
            /// not settle within 1E-07.
            /// </summary>
            internal static double SolveInverseBeta(ref CalculationEngine.EvalState state, double periods, double payment, double presentValue, double futureValue, double type, double guess)
            {
                if (state.HasError())
                {
                    return 0.0;
                }
                bool atStart = type != 0.0;
                // A zero guess is replaced by 0.1, so the first step uses the general formula. The
                // zero-rate branch below is reached only if a later step lands exactly on 0.
                if (guess == 0.0)
                {
                    guess = 0.1;
                }
                // bestDelta tracks the smallest step taken so far. bestPayment caches the annuity
                // payment at the current guess and is NaN whenever it must be recomputed.
                double bestDelta = double.PositiveInfinity;
                double bestPayment = double.NaN;
                int iterations = 0;
                for (;;)
                {
                    double next;
                    // At a rate of exactly 0 the general update would divide 0 by 0, so this
                    // branch uses the zero-rate form instead. The balance is presentValue +
                    // periods*payment + futureValue, and the slope uses periods*(periods-1)/2,
                    // plus periods when payments fall at the start.
                    if (guess == 0.0)
                    {
                        if (!atStart)
                        {
                            next = guess - (presentValue + periods * payment + futureValue) / (periods * presentValue + payment * (periods * (periods - 1.0)) * 0.5);
                        }
                        else
                        {
                            next = guess - (presentValue + periods * payment + futureValue) / (periods * presentValue + payment * (periods * (periods - 1.0) + 2.0 * periods) * 0.5);
                        }
                    }
                    else
                    {
                        // growth is 1 + rate, power is growth^(periods-1) and compound is
                        // growth^periods. These are shared by the numerator and denominator of the
                        // update, and the start-of-period form multiplies some payment terms by
                        // growth.
                        double growth = guess + 1.0;
                        double power = global::DoubleMath.Power(growth, periods - 1.0);
                        double compound = power * growth;
                        if (!atStart)
                        {
                            next = guess * (1.0 - (guess * presentValue * compound + payment * (compound - 1.0) + guess * futureValue) / (guess * guess * periods * presentValue * power - payment * (compound - 1.0) + guess * periods * payment * power));
                        }
                        else
                        {
                            next = guess * (1.0 - (guess * presentValue * compound + payment * growth * (compound - 1.0) + guess * futureValue) / (guess * guess * periods * presentValue * power - payment * (compound - 1.0) + guess * growth * periods * payment * power));
                        }
                    }
                    // A step smaller than the smallest normal double counts as converged at once
                    // and skips the bookkeeping below.
                    double delta = Math.Abs(next - guess);
                    if (delta >= 2.2250738585072014E-308)
                    {
                        // A step shorter than any before is always accepted, and the cached
                        // payment is cleared because the guess moved. The 200-iteration cap
                        // applies only to the fallback path below, so this path continues for as
                        // long as steps keep shrinking.
                        if (delta < bestDelta)
                        {
                            bestPayment = double.NaN;
                            bestDelta = delta;
                            guess = next;
                            iterations++;
                            continue;
                        }
                        // Once steps stop shrinking, a guess is judged by how close the annuity
                        // payment at that rate comes to the requested payment.
                        if (double.IsNaN(bestPayment))
                        {
                            bestPayment = BondFunctions.PaymentFunction.ComputeAnnuity(ref state, guess, periods, presentValue, futureValue, type);
                        }
                        double candidate = BondFunctions.PaymentFunction.ComputeAnnuity(ref state, next, periods, presentValue, futureValue, type);
                        // An error from the annuity calculation is cleared so it does not reach
                        // the result, and that candidate is rejected.
                        if (state.HasError())
                        {
                            state.ClearError();
                        }
                        else if (Math.Abs(candidate - payment) < Math.Abs(bestPayment - payment))
                        {
                            bestPayment = candidate;
                            guess = next;
                            // A candidate whose payment is closer is accepted, but the loop
                            // continues only while fewer than 200 iterations have been counted.
                            // After that it stops with this guess.
                            if (iterations < 200)
                            {
                                iterations++;
                                continue;
                            }
                        }
                        // When the loop stops here, it reports the best step size seen.
                        // Convergence is judged on bestDelta, and the value returned is the last
                        // accepted guess, not the rejected candidate.
                        delta = bestDelta;
                        next = guess;
                    }
                    // Results smaller in size than the smallest normal double are returned as 0.
                    // Example: a final step of 3E-08 is within 1E-07 and returns next, while a
                    // best step of 0.002 sets #NUM and returns 0.
                    if (delta <= 1E-07)
                    {
                        if (Math.Abs(next) >= 2.2250738585072014E-308)
                        {
                            return next;
                        }
                        return 0.0;
                    }
                    state.SetError(ValueError.Num);
                    return 0.0;
                }
            }
        }
        /// <summary>
        /// Replaces count characters of text, starting at a 1-based position, with replacement
        /// text. All evaluation paths funnel into CopySubRange.
        /// </summary>
        internal sealed class SubRangeFunction : BondFunctions.FixedArgFunction
        {
            private short argumentLimit;
            internal SubRangeFunction(BondFunctions.Criteria.CriteriaOperator id, BondFunctions.Expression text, BondFunctions.Expression start, BondFunctions.Expression count, BondFunctions.Expression replacement, int functionCode) : base(id, BondFunctions.FunctionFlags.ArrayArgs | BondFunctions.FunctionFlags.Deferred, text, start, count, replacement)
            {
                // The constructor's functionCode is stored as a short and returned by Code(), so
                // one class serves whichever code it is built with.
                this.argumentLimit = (short)functionCode;
            }
            [SpecialName]
            internal override int Code()
            {
                return this.argumentLimit;
            }
            internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
            {
                // The text is built directly in result's buffer and then marked as text.
                this.ApplyReferenceResult(ref state, ref result.Text);
                result.SetTextKind();
            }
            internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
            {
                BondFunctions.Operand text = state.GetFrames()[index];
                BondFunctions.Operand start = state.GetFrames()[index + 1];
                BondFunctions.Operand count = state.GetFrames()[index + 2];
                BondFunctions.Operand replacement = state.GetFrames()[index + 3];
                // Text and replacement are coerced in place on their frames. result may be the
                // same operand as text; in that case the text is already in place and no copy is
                // made.
                text.CoerceToText(ref state);
                replacement.CoerceToText(ref state);
                if (result != text)
                {
                    result.SetText(ref text.Text);
                }
                this.CopySubRange(ref state, ref result.Text, start.ToInt(ref state), count.ToInt(ref state), ref replacement.Text);
            }
            internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
            {
                state.PushFrame();
                BondFunctions.Operand frame = state.GetCurrentFrame();
                this.ApplyReferenceResult(ref state, ref frame.Text);
                // The text is built in a temporary frame and stored to the sink, then the frame is
                // popped.
                state.StoreText(ref sink, ref frame.Text);
                state.PopFrame();
            }
            /// <summary>
            /// Arguments are evaluated in order: text into the caller's buffer, then start and
            /// count, then replacement into a temporary frame. That frame is popped once the
            /// replacement has been copied in.
            /// </summary>
            internal override void ApplyReferenceResult(ref CalculationEngine.EvalState state, ref CharBuffer text)
            {
                this.First.EvaluateReference(ref state, ref text);
                int start = this.Second.GetIntResult(ref state);
                int count = this.Third.GetIntResult(ref state);
                state.PushFrame();
                BondFunctions.Operand replacement = state.GetCurrentFrame();
                this.Fourth.EvaluateReference(ref state, ref replacement.Text);
                this.CopySubRange(ref state, ref text, start, count, ref replacement.Text);
                state.PopFrame();
            }
            internal override void Attach(CalculationEngine engine)
            {
                this.EmitFunction(engine, (BondFunctions.FunctionFlags)16640, this.First, this.Second, this.Third, this.Fourth);
            }
            /// <summary>
            /// A start below 1 or a negative count sets #VALUE and empties the text. Otherwise
            /// start becomes 0-based and both bounds are clamped to the text, so Replace never sees
            /// a range past the end.
            /// </summary>
            private void CopySubRange(ref CalculationEngine.EvalState state, ref CharBuffer text, int start, int count, ref CharBuffer replacement)
            {
                int length = text.Length();
                if (start >= 1 && count >= 0)
                {
                    start--;
                    // Example: text 'abcdef' (length 6), start 5, count 4. start becomes 4, and
                    // 4+4 exceeds 6, so count becomes 2 and 'ef' is replaced. A start of 10 clamps
                    // to 6 with count 0, so nothing past the end is touched.
                    if (start > length)
                    {
                        start = length;
                    }
                    if (start + count > length)
                    {
                        count = length - start;
                    }
                    text.Replace(start, count, ref replacement);
                }
                else
                {
                    state.SetError(ValueError.Value);
                    text.SetLength(0);
                }
            }
        }
        /// <summary>
        /// Repeats the left operand's text the number of times given by the right operand, using
        /// state.RepeatText. Code() reports 30.
        /// </summary>
        internal sealed class PairOperationFunction : BondFunctions.BinaryFunction
        {
            internal PairOperationFunction(BondFunctions.Criteria.CriteriaOperator id, BondFunctions.Expression left, BondFunctions.Expression right) : base(id, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, left, right)
            {
            }
            [SpecialName]
            internal override int Code()
            {
                return 30;
            }
            internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
            {
                // The left text goes straight into result's buffer, and the repeat count is read
                // only afterward.
                this.Left.EvaluateReference(ref state, ref result.Text);
                result.SetTextKind();
                state.RepeatText(ref result.Text, this.Right.GetDouble(ref state));
            }
            /// <summary>
            /// Used when both operands are already evaluated. The text is coerced in place and
            /// copied to result only when result is a different operand.
            /// </summary>
            internal override void EvaluateOperandPairInto(ref CalculationEngine.EvalState state, BondFunctions.Operand text, BondFunctions.Operand times, BondFunctions.NumericResult result)
            {
                text.CoerceToText(ref state);
                if (result != text)
                {
                    result.SetText(ref text.Text);
                }
                state.RepeatText(ref result.Text, times.ToNumber(ref state));
            }
            internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
            {
                // A temporary frame holds the text while it is repeated and stored to the sink,
                // and is popped afterward.
                state.PushFrame();
                BondFunctions.Operand frame = state.GetCurrentFrame();
                this.Left.EvaluateReference(ref state, ref frame.Text);
                state.RepeatText(ref frame.Text, this.Right.GetDouble(ref state));
                state.StoreText(ref sink, ref frame.Text);
                state.PopFrame();
            }
            internal override void ApplyReferenceResult(ref CalculationEngine.EvalState state, ref CharBuffer text)
            {
                this.Left.EvaluateReference(ref state, ref text);
                state.RepeatText(ref text, this.Right.GetDouble(ref state));
            }
        }
        /// <summary>
        /// Formats a whole number from 0 to 3999 as Roman numeral text using state.FormatRoman. An
        /// optional second argument picks a form from 0 to 4.
        /// </summary>
        internal sealed class RomanNumeralFunction : BondFunctions.ExpressionBase
        {
            internal RomanNumeralFunction(BondFunctions.Criteria.CriteriaOperator id, BondFunctions.Expression[] arguments) : base(id, BondFunctions.FunctionFlags.ArrayArgs | BondFunctions.FunctionFlags.Deferred, arguments, 354)
            {
            }
            internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
            {
                this.ApplyReferenceResult(ref state, ref result.Text);
                result.SetTextKind();
            }
            internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
            {
                // The allowed range is 0..3999. How values outside it are handled is left to
                // ToIntInRange.
                int number = state.GetFrames()[index].ToIntInRange(ref state, 0, 3999);
                int form = 0;
                if (this.ArgumentCount() == 2)
                {
                    form = BondFunctions.RomanNumeralFunction.ReadRomanArgument(ref state, state.GetFrames()[index + 1]);
                }
                state.FormatRoman(ref result.Text, number, form);
                result.SetTextKind();
            }
            internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
            {
                state.PushFrame();
                BondFunctions.Operand frame = state.GetCurrentFrame();
                this.ApplyReferenceResult(ref state, ref frame.Text);
                state.StoreText(ref sink, ref frame.Text);
                state.PopFrame();
            }
            internal override void ApplyReferenceResult(ref CalculationEngine.EvalState state, ref CharBuffer text)
            {
                // The number is read and range-limited before the optional form argument is
                // evaluated.
                int number = this.Arguments[0].GetIntRange(ref state, 0, 3999);
                int form = 0;
                if (this.ArgumentCount() == 2)
                {
                    // The form is evaluated into a temporary frame because ReadRomanArgument needs
                    // an Operand to inspect its kind. The frame is popped once the form has been
                    // read.
                    state.PushFrame();
                    BondFunctions.Operand frame = state.GetCurrentFrame();
                    this.Arguments[1].Evaluate(ref state, frame);
                    form = BondFunctions.RomanNumeralFunction.ReadRomanArgument(ref state, frame);
                    state.PopFrame();
                }
                state.FormatRoman(ref text, number, form);
            }
            internal override void Attach(CalculationEngine engine)
            {
                this.EmitFunction(engine, (BondFunctions.FunctionFlags)16640, this.Arguments);
            }
            /// <summary>
            /// A boolean form maps TRUE to 0 and FALSE to 4. Any other value is converted to an
            /// integer in 0..4.
            /// </summary>
            private static int ReadRomanArgument(ref CalculationEngine.EvalState state, BondFunctions.Operand form)
            {
                form.Resolve(ref state);
                if (!form.IsBoolean())
                {
                    return form.ToIntInRange(ref state, 0, 4);
                }
                if (form.GetBoolean())
                {
                    return 0;
                }
                return 4;
            }
        }
        /// <summary>
        /// Returns state.Round of the left and right numbers through each entry point. Code()
        /// reports 27.
        /// </summary>
        internal sealed class BinaryArithmeticFunction : BondFunctions.BinaryFunction
        {
            internal BinaryArithmeticFunction(BondFunctions.Criteria.CriteriaOperator id, BondFunctions.Expression left, BondFunctions.Expression right) : base(id, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, left, right)
            {
            }
            [SpecialName]
            internal override int Code()
            {
                return 27;
            }
            internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
            {
                // Left is always read before Right, so an error from Left is already on the state
                // when Right is evaluated.
                result.SetNumber(state.Round(this.Left.GetDouble(ref state), this.Right.GetDouble(ref state)));
            }
            internal override void EvaluateOperandPairInto(ref CalculationEngine.EvalState state, BondFunctions.Operand left, BondFunctions.Operand right, BondFunctions.NumericResult result)
            {
                result.SetNumber(state.Round(left.ToNumber(ref state), right.ToNumber(ref state)));
            }
            internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
            {
                sink.SetNumber(ref state, state.Round(this.Left.GetDouble(ref state), this.Right.GetDouble(ref state)));
            }
            internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
            {
                return state.Round(this.Left.GetDouble(ref state), this.Right.GetDouble(ref state));
            }
            internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
            {
                state.RangeState.PushNumber(state.Round(this.Left.GetDouble(ref state), this.Right.GetDouble(ref state)));
            }
        }
        /// <summary>
        /// Works like BinaryArithmeticFunction but also passes a rounding mode chosen from the
        /// function code. Code 212 selects Up and 213 selects Down. Any other code leaves
        /// roundingMode at the enum's default and is still reported by Code().
        /// </summary>
        internal sealed class RoundFunction : BondFunctions.BinaryFunction
        {
            private global::DoubleMath.RoundingMode roundingMode;
            private short functionCode;
            internal RoundFunction(BondFunctions.Criteria.CriteriaOperator id, BondFunctions.Expression left, BondFunctions.Expression right, int code) : base(id, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, left, right)
            {
                short value;
                this.functionCode = value = (short)code;
                switch (value)
                {
                    case 212:
                        this.roundingMode = global::DoubleMath.RoundingMode.Up;
                        return;
                    case 213:
                        this.roundingMode = global::DoubleMath.RoundingMode.Down;
                        return;
                    default:
                        return;
                }
            }
            [SpecialName]
            internal override int Code()
            {
                return this.functionCode;
            }
            internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
            {
                result.SetNumber(state.Round(this.Left.GetDouble(ref state), this.Right.GetDouble(ref state), this.roundingMode));
            }
            internal override void EvaluateOperandPairInto(ref CalculationEngine.EvalState state, BondFunctions.Operand left, BondFunctions.Operand right, BondFunctions.NumericResult result)
            {
                result.SetNumber(state.Round(left.ToNumber(ref state), right.ToNumber(ref state), this.roundingMode));
            }
            internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
            {
                sink.SetNumber(ref state, state.Round(this.Left.GetDouble(ref state), this.Right.GetDouble(ref state), this.roundingMode));
            }
            internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
            {
                return state.Round(this.Left.GetDouble(ref state), this.Right.GetDouble(ref state), this.roundingMode);
            }
            internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
            {
                state.RangeState.PushNumber(state.Round(this.Left.GetDouble(ref state), this.Right.GetDouble(ref state), this.roundingMode));
            }
        }
        /// <summary>
        /// Produces 1-based row positions. With no argument, it gives the row of the cell being
        /// evaluated, or a column of rows for an array result. With one argument, it gives the
        /// positions of the argument's cells via ConvertToPositions.
        /// </summary>
        internal sealed class CurrentPositionFunction : BondFunctions.ExpressionBase
        {
            /// <summary>
            /// The flags depend on whether any argument was given. Attach rebuilds them with the
            /// same expression.
            /// </summary>
            internal CurrentPositionFunction(BondFunctions.Criteria.CriteriaOperator id, BondFunctions.Expression[] arguments) : base(id, (BondFunctions.FunctionFlags)(16 | (int)((arguments.Length == 0) ? BondFunctions.FunctionFlags.ᜈ : BondFunctions.FunctionFlags.Dynamic) | 16384), arguments, 8)
            {
            }
            internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
            {
                this.PrepareOperand(ref state, result);
            }
            internal override void PrepareOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
            {
                if (this.ArgumentCount() == 0)
                {
                    if (this.IsBooleanResult())
                    {
                        // When the cursor's holder is an area expression, its area sets the rows;
                        // otherwise the base index is the single row. Example: an area whose first
                        // row is 4, spanning 3 rows, fills 5, 6, 7 down one column.
                        BondFunctions.MemAreaExpr area = state.Cursor.IsEmpty() ? null : (state.Cursor.Holder() as BondFunctions.MemAreaExpr);
                        Range2 rows;
                        if (area != null)
                        {
                            rows = area.GetArea();
                        }
                        else
                        {
                            rows = new Range2(state.GetBaseIndex(), 0);
                        }
                        int count = rows.RowCount();
                        RangeShape positions = result.CreateNumberArray(count, 1);
                        // Each entry is the absolute row, FirstRow plus the offset, plus 1 for
                        // 1-based numbering.
                        for (int i = 0; i < count; i++)
                        {
                            positions.SetNumber(i, 0, (double)(rows.FirstRow() + i + 1));
                        }
                        return;
                    }
                    // In the scalar case the base index is 0-based, so adding 1 gives the row
                    // number.
                    result.SetNumber((double)(state.GetBaseIndex() + 1));
                    return;
                }
                else
                {
                    this.Arguments[0].PrepareOperand(ref state, result);
                    // The argument is prepared into result first and then converted in place. The
                    // same IsBooleanResult flag used in the no-argument case is passed through.
                    result.ConvertToPositions(ref state, true, this.IsBooleanResult());
                }
            }
            internal override void ApplyOperatorResult(ref CalculationEngine.EvalState state)
            {
                // With no argument, a new frame is pushed to hold the row number. With one
                // argument, the current frame after PrepareFrame is converted in place.
                state.PrepareFrame();
                if (this.ArgumentCount() == 0)
                {
                    state.PushFrame();
                    state.GetCurrentFrame().SetNumber((double)(state.GetBaseIndex() + 1));
                    return;
                }
                state.GetCurrentFrame().ConvertToPositions(ref state, true, this.IsBooleanResult());
            }
            internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
            {
                sink.SetNumber(ref state, this.EvaluateAsDoubleValue(ref state));
            }
            internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
            {
                // Only the scalar case with no argument has a direct shortcut. Array results and
                // the argument form go through the base class.
                if (this.ArgumentCount() != 0 || this.IsBooleanResult())
                {
                    return base.EvaluateAsDoubleValue(ref state);
                }
                return (double)(state.GetBaseIndex() + 1);
            }
            internal override void Attach(CalculationEngine engine)
            {
                // This flag expression must stay identical to the one in the constructor.
                this.EmitFunction(engine, (BondFunctions.FunctionFlags)(16 | (int)((this.Arguments.Length == 0) ? BondFunctions.FunctionFlags.ᜈ : BondFunctions.FunctionFlags.Dynamic) | 16384), this.Arguments);
            }
        }
        /// <summary>
        /// Returns a count derived from the kind and shape of its argument's evaluated operand.
        /// Code() reports 76.
        /// </summary>
        internal sealed class ValueCountFunction : BondFunctions.UnaryFunction
        {
            internal ValueCountFunction(BondFunctions.Criteria.CriteriaOperator id, BondFunctions.Expression argument) : base(id, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, argument)
            {
            }
            [SpecialName]
            internal override int Code()
            {
                return 76;
            }
            internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
            {
                this.PrepareOperand(ref state, result);
            }
            internal override void PrepareOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
            {
                // The argument is prepared into result and inspected before result is overwritten
                // with the count.
                this.Argument.PrepareOperand(ref state, result);
                result.SetNumber(BondFunctions.ValueCountFunction.CountOperand(ref state, result));
            }
            internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
            {
                sink.SetNumber(ref state, this.EvaluateAsDoubleValue(ref state));
            }
            internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
            {
                // Evaluates into a temporary frame and reads the number back from it.
                state.PushFrame();
                BondFunctions.Operand frame = state.GetCurrentFrame();
                this.Evaluate(ref state, frame);
                state.PopFrame();
                return frame.GetNumber();
            }
            internal override void ApplyOperatorResult(ref CalculationEngine.EvalState state)
            {
                state.PrepareFrame();
                BondFunctions.Operand frame = state.GetCurrentFrame();
                // The operand already prepared on the current frame is replaced by its own count.
                frame.SetNumber(BondFunctions.ValueCountFunction.CountOperand(ref state, frame));
            }
            internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
            {
                state.RangeState.PushNumber(this.EvaluateAsDoubleValue(ref state));
            }
            private static double CountOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand operand)
            {
                // Blank kinds count End - Start + 1, so Start 2 and End 6 give 5. Value kinds
                // count rows from GetDimensions, which starts at 1 x 1, so a scalar gives 1. An
                // error value propagates, Text2 and Invalid give #VALUE, and Reference gives #REF,
                // each returning 0. Any other kind counts as 1.
                BondFunctions.OperandKind kind = operand.GetKind();
                switch (kind)
                {
                    case BondFunctions.OperandKind.Empty3:
                    case BondFunctions.OperandKind.Blank:
                        return (double)(operand.End - operand.Start + 1);
                    case BondFunctions.OperandKind.Boolean:
                    case BondFunctions.OperandKind.Text3:
                    case BondFunctions.OperandKind.Date2:
                    case BondFunctions.OperandKind.Time2:
                    case BondFunctions.OperandKind.Number3:
                        int rows = 1;
                        int columns = 1;
                        operand.GetDimensions(ref rows, ref columns);
                        return rows;
                    case BondFunctions.OperandKind.Error2:
                        state.SetError(operand.GetErrorValue());
                        return 0.0;
                    case BondFunctions.OperandKind.Text2:
                    case BondFunctions.OperandKind.Invalid:
                        state.SetError(ValueError.Value);
                        return 0.0;
                    case BondFunctions.OperandKind.Reference:
                        state.SetError(ValueError.Ref);
                        return 0.0;
                    default:
                        return 1.0;
                }
            }
        }
        /// <summary>
        /// Applies state.Sign to its single numeric argument through each entry point. Code()
        /// reports 26.
        /// </summary>
        internal sealed class ReciprocalFunction : BondFunctions.UnaryFunction
        {
            internal ReciprocalFunction(BondFunctions.Criteria.CriteriaOperator id, BondFunctions.Expression argument) : base(id, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, argument)
            {
            }
            [SpecialName]
            internal override int Code()
            {
                return 26;
            }
            internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
            {
                result.SetNumber(state.Sign(this.Argument.GetDouble(ref state)));
            }
            internal override void EvaluateOperandInto(ref CalculationEngine.EvalState state, BondFunctions.Operand operand, BondFunctions.NumericResult result)
            {
                result.SetNumber(state.Sign(operand.ToNumber(ref state)));
            }
            internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
            {
                sink.SetNumber(ref state, state.Sign(this.Argument.GetDouble(ref state)));
            }
            internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
            {
                return state.Sign(this.Argument.GetDouble(ref state));
            }
            internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
            {
                state.RangeState.PushNumber(state.Sign(this.Argument.GetDouble(ref state)));
            }
        }
        /// <summary>
        /// Applies state.Sine to its single numeric argument through each entry point. Code()
        /// reports 15.
        /// </summary>
        internal sealed class LogicalNegationFunction : BondFunctions.UnaryFunction
        {
            internal LogicalNegationFunction(BondFunctions.Criteria.CriteriaOperator id, BondFunctions.Expression argument) : base(id, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, argument)
            {
            }
            [SpecialName]
            internal override int Code()
            {
                return 15;
            }
            internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
            {
                result.SetNumber(state.Sine(this.Argument.GetDouble(ref state)));
            }
            internal override void EvaluateOperandInto(ref CalculationEngine.EvalState state, BondFunctions.Operand operand, BondFunctions.NumericResult result)
            {
                result.SetNumber(state.Sine(operand.ToNumber(ref state)));
            }
            internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
            {
                sink.SetNumber(ref state, state.Sine(this.Argument.GetDouble(ref state)));
            }
            internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
            {
                return state.Sine(this.Argument.GetDouble(ref state));
            }
            internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
            {
                state.RangeState.PushNumber(state.Sine(this.Argument.GetDouble(ref state)));
            }
        }
        /// <summary>
        /// Applies state.HyperbolicSine to its single numeric argument through each entry point.
        /// Code() reports 229.
        /// </summary>
        internal sealed class ParityFunction : BondFunctions.UnaryFunction
        {
            internal ParityFunction(BondFunctions.Criteria.CriteriaOperator id, BondFunctions.Expression argument) : base(id, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, argument)
            {
            }
            [SpecialName]
            internal override int Code()
            {
                return 229;
            }
            internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
            {
                result.SetNumber(state.HyperbolicSine(this.Argument.GetDouble(ref state)));
            }
            internal override void EvaluateOperandInto(ref CalculationEngine.EvalState state, BondFunctions.Operand operand, BondFunctions.NumericResult result)
            {
                result.SetNumber(state.HyperbolicSine(operand.ToNumber(ref state)));
            }
            internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
            {
                sink.SetNumber(ref state, state.HyperbolicSine(this.Argument.GetDouble(ref state)));
            }
            internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
            {
                return state.HyperbolicSine(this.Argument.GetDouble(ref state));
            }
            internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
            {
                state.RangeState.PushNumber(state.HyperbolicSine(this.Argument.GetDouble(ref state)));
            }
        }
        /// <summary>
        /// Computes (first - second) / third through Quotient for every entry point. Code() reports
        /// 142.
        /// </summary>
        internal sealed class DifferenceQuotientFunction : BondFunctions.TernaryFunction
        {
            internal DifferenceQuotientFunction(BondFunctions.Criteria.CriteriaOperator id, BondFunctions.Expression first, BondFunctions.Expression second, BondFunctions.Expression third) : base(id, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, first, second, third)
            {
            }
            [SpecialName]
            internal override int Code()
            {
                return 142;
            }
            internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
            {
                result.SetNumber(BondFunctions.DifferenceQuotientFunction.Quotient(ref state, this.First.GetDouble(ref state), this.Second.GetDouble(ref state), this.Third.GetDouble(ref state)));
            }
            internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
            {
                result.SetNumber(BondFunctions.DifferenceQuotientFunction.Quotient(ref state, state.GetFrames()[index].ToNumber(ref state), state.GetFrames()[index + 1].ToNumber(ref state), state.GetFrames()[index + 2].ToNumber(ref state)));
            }
            internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
            {
                sink.SetNumber(ref state, BondFunctions.DifferenceQuotientFunction.Quotient(ref state, this.First.GetDouble(ref state), this.Second.GetDouble(ref state), this.Third.GetDouble(ref state)));
            }
            internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
            {
                return BondFunctions.DifferenceQuotientFunction.Quotient(ref state, this.First.GetDouble(ref state), this.Second.GetDouble(ref state), this.Third.GetDouble(ref state));
            }
            internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
            {
                state.RangeState.PushNumber(BondFunctions.DifferenceQuotientFunction.Quotient(ref state, this.First.GetDouble(ref state), this.Second.GetDouble(ref state), this.Third.GetDouble(ref state)));
            }
            /// <summary>
            /// A finite result at least as large as the smallest normal double is returned as it
            /// is; smaller results become 0. An infinite or NaN result sets Div0 when life is 0 and
            /// Num otherwise, and returns 0. Example: cost 1000, salvage 100, life 9 gives 100.
            /// With life 0, the result is Div0 even when cost equals salvage, because 0/0 is NaN
            /// and fails the first test.
            /// </summary>
            private static double Quotient(ref CalculationEngine.EvalState state, double cost, double salvage, double life)
            {
                double value = (cost - salvage) / life;
                double magnitude = Math.Abs(value);
                if (magnitude <= 1.7976931348623157E+308)
                {
                    if (magnitude >= 2.2250738585072014E-308)
                    {
                        return value;
                    }
                    return 0.0;
                }
                else
                {
                    state.SetError((life == 0.0) ? ValueError.Div0 : ValueError.Num);
                }
                return 0.0;
            }
        }
        internal sealed partial class ChooseFunction : BondFunctions.AggregateFunctionBase
        {
            internal ChooseFunction(BondFunctions.Criteria.CriteriaOperator id, BondFunctions.Expression[] arguments, int functionCode) : base(id, arguments, functionCode)
            {
            }
            /// <summary>
            /// The Push overrides append each value, array slice or blank directly to the shared
            /// state.FormulaResult buffer.
            /// </summary>
            internal override void PushValueArray(ref CalculationEngine.EvalState state, Worksheet2.ValueSink[] values, int start, int count)
            {
                state.FormulaResult.AddValues(values, start, count);
            }
            internal override void PushNumberArray(ref CalculationEngine.EvalState state, double[] values, int start, int count)
            {
                state.FormulaResult.AddValues(values, start, count);
            }
            internal override void PushNumber(ref CalculationEngine.EvalState state, double value)
            {
                state.FormulaResult.AddValue(value);
            }
            internal override void PushBlank(ref CalculationEngine.EvalState state)
            {
                state.FormulaResult.AddBlank();
            }
            /// <summary>
            /// The first argument is evaluated into result and the second into a temporary frame.
            /// ApplyChoice gets result as both its first input and its output, so the first
            /// argument's value is replaced by the outcome before the frame is popped.
            /// </summary>
            internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
            {
                this.Arguments[0].Evaluate(ref state, result);
                state.PushFrame();
                BondFunctions.Operand frame = state.GetCurrentFrame();
                this.Arguments[1].Evaluate(ref state, frame);
                this.ApplyChoice(ref state, result, frame, result);
                state.PopFrame();
            }
            internal override void EvaluateOperandPairInto(ref CalculationEngine.EvalState state, BondFunctions.Operand first, BondFunctions.Operand second, BondFunctions.NumericResult result)
            {
                this.ApplyChoice(ref state, first, second, result);
            }
            internal override void PrepareOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
            {
                // Here result comes first, followed by the two argument expressions unevaluated.
                this.ApplyChoice(ref state, result, this.Arguments[0], this.Arguments[1]);
            }
            internal override void ApplyOperatorResult(ref CalculationEngine.EvalState state)
            {
                // Runs only when TryEvaluateArguments succeeds. The current frame is then both the
                // first input and the output, and the frame just above it supplies the second.
                if (this.TryEvaluateArguments(ref state, true))
                {
                    BondFunctions.Operand frame = state.GetCurrentFrame();
                    this.ApplyChoice(ref state, frame, state.GetFrames()[state.GetFrameIndex() + 1], frame);
                }
            }
            /// <summary>
            /// Only the second argument, at index 1, is reported as lazy; the others are not.
            /// </summary>
            internal override bool IsArgumentLazy(int index)
            {
                return index == 1;
            }
        }
    }
