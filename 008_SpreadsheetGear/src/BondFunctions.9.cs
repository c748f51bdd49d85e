internal partial class BondFunctions
{
    internal sealed partial class AverageIfFunction : BondFunctions.ArgumentEvaluator
    {
        /// <summary>
        /// Averages the cells of range whose entries meet criteriaOperand, taking the values from
        /// averageRange when it is given, and writes either the mean or a Div0 error into result.
        /// state.RangeState is reset for the call and put back before returning, on every path.
        /// </summary>
        private void AccumulateRange(ref CalculationEngine.EvalState state, BondFunctions.Operand range, BondFunctions.Operand criteriaOperand, BondFunctions.Operand averageRange, BondFunctions.NumericResult result)
        {
            // Saved because both the reset below and the accumulation during the column visits
            // change RangeState.
            CalculationEngine.EvalState.aac savedState = state.RangeState;
            state.RangeState.ᜀ();
            // The bounds are inclusive, so a range with erw 4 and erx 6 spans 3 rows.
            int rows = range.erx - range.erw + 1;
            int columns = range.ert - range.ers + 1;
            // The average range takes its size from range but starts at its own corner, so its
            // extent is clamped to the sheet edge of 1048576 rows and 16384 columns.
            if (averageRange != null)
            {
                if (averageRange.erw + rows > 0x100000)
                {
                    // Example: an averageRange.erw of 1048570 with 10 rows gives 1048576 - 1048570
                    // = 6 rows, the last one at index 1048575.
                    rows = 1048576 - averageRange.erw;
                }
                if (averageRange.ers + columns > 0x4000)
                {
                    // The same clamp for columns: an ers of 16380 with 10 columns leaves 4.
                    columns = 16384 - averageRange.ers;
                }
            }
            // After an earlier error nothing is written to result here; only RangeState is put
            // back.
            if (state.HasNoError())
            {
                // The visitor is a value type. It is passed by ref to every column visit below, so
                // its count and offset persist in this local. Passing it by value would drop
                // everything it counted.
                CalculationEngine.RangeVisitor visitor = default(CalculationEngine.RangeVisitor);
                visitor.criteria.ᜀ(ref state, criteriaOperand, false, (CodeMap.EvalOptions)2);
                visitor.Initialize(range, averageRange, false, true);
                int skipped = range.esn();
                // The column count shrinks by range.esn() only when the criteria's ᜆ flag is
                // false.
                if ((skipped != 0) && !visitor.criteria.ᜆ)
                {
                    columns -= skipped;
                    if (averageRange != null)
                    {
                        // available is the average range's width, capped at the remaining columns,
                        // less what FindLastMatch reports over that span. columns then takes the
                        // smaller of the two. For example, ers 2 and ert 9 give 8, capped to 5; a
                        // FindLastMatch result of 2 leaves 3 columns.
                        int start = averageRange.ers;
                        int available = (averageRange.ert - start) + 1;
                        if (available > columns)
                        {
                            available = columns;
                        }
                        available -= averageRange.ᜀ().FindLastMatch(averageRange.erw, start, averageRange.erx, (start + available) - 1);
                        if (available < columns)
                        {
                            columns = available;
                        }
                    }
                }
                // Both are set once, from the range's row bounds, before any column is visited.
                state.EvalDepth = range.erw;
                state.RecursionLevel = range.erx;
                // The loop writes visitor.offset itself, so each visit sees its column's offset
                // from range.ers.
                for (visitor.offset = 0; visitor.offset < columns; visitor.offset++)
                {
                    range.ᜀ().dix(range.ers + visitor.offset).ᜀ(ref state, ref visitor);
                }
                // A zero count gives Div0 instead of a double division by zero, which would
                // produce NaN or infinity.
                if (visitor.count > 0.0)
                {
                    // The mean is the value of RangeState.ᜀ divided by the number of matched
                    // cells.
                    result.ᜁ(state.RangeState.ᜀ(ref state) / visitor.count);
                }
                else
                {
                    state.SetError(SpreadsheetGear.ValueError.Div0);
                    result.ᜃ(state.GetError());
                }
            }
            // Reached from both the success branch and the error branch.
            state.RangeState = savedState;
        }
    }

    /// <summary>
    /// BETA distribution with 4 to 6 arguments: x, alpha, beta, a cumulative flag, then an optional
    /// lower and upper bound. Every evaluation path goes through ComputeBetaValue.
    /// </summary>
    internal class BetaDistFunction : BondFunctions.ArgumentEvaluator
    {
        internal BetaDistFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator functionOperator, BondFunctions.Expression[] arguments, BondFunctions.Expression owner)
            : base(engine, functionOperator, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, arguments, owner)
        {
        }

        internal override bool IsArrayFunction()
        {
            return true;
        }

        internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
        {
            ((BondFunctions.NumericResult)target).ᜁ(this.EvaluateAsDoubleValue(ref state));
        }

        internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
        {
            if (this.CheckCountRange(ref state, 4, 6))
            {
                // The arguments sit in consecutive frames starting at index. The fifth and sixth
                // default to 0 and 1 when absent, matching the unscaled case in ComputeBetaValue.
                result.ᜁ(this.ComputeBetaValue(ref state, BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index]), BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index + 1]), BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index + 2]), BondFunctions.EvaluateCriteriaBool(ref state, state.GetFrames()[index + 3]), (this.ᜍ() > 4) ? BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index + 4]) : 0, (this.ᜍ() > 5) ? BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index + 5]) : 1));
            }
        }

        /// <summary>
        /// When neither ᜐ() nor a pending recalc applies, the value is evaluated directly.
        /// Otherwise every argument is placed in its own frame so that an array argument can be
        /// detected and spread. The frames and the saved flag are put back before returning.
        /// </summary>
        internal override void PrepareOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
        {
            if (this.ᜐ() || state.HasRecalc())
            {
                if (this.CheckCountRange(ref state, 4, 6))
                {
                    bool savedFlag = state.ᝁ();
                    int frameIndex = state.GetFrameIndex();
                    bool hasArray = false;
                    for (int i = 0; i < this.ᜍ(); i++)
                    {
                        // A frame is taken per argument, in argument order. The array branch below
                        // reads from frameIndex + 1 onward.
                        state.ᝀ();
                        BondFunctions.Operand operand = state.GetCurrentFrame();
                        BondFunctions.Expression argument = this.epd[i];
                        // Arguments with a boolean result are evaluated into the frame; the rest
                        // are pushed as operands.
                        if (argument.IsBooleanResult())
                        {
                            argument.Evaluate(ref state, operand);
                        }
                        else
                        {
                            argument.PushOperand(ref state, operand);
                        }
                        // IsArgumentRequired is true for every index in this class, so each
                        // argument is checked with ᜂ.
                        if (this.IsArgumentLazy(i) && this.ᜂ(ref state, argument, operand))
                        {
                            hasArray = true;
                        }
                    }
                    // An error from any argument takes precedence over the array path.
                    if (state.HasNoError())
                    {
                        if (hasArray)
                        {
                            this.ApplyArrayArguments(ref state, frameIndex + 1);
                            // target takes its value from the frame at frameIndex + 1 after
                            // ApplyArrayArguments has run over the argument frames.
                            target.ᜀ(ref state, state.GetFrames()[frameIndex + 1], false);
                        }
                        else
                        {
                            this.Evaluate(ref state, target);
                        }
                    }
                    else
                    {
                        target.ᜃ(state.GetError());
                    }
                    // Given the number of frames gained since frameIndex was read. This runs on
                    // both the error and the success branch, and is followed by restoring the flag
                    // taken from ᝁ().
                    state.ᜆ(state.GetFrameIndex() - frameIndex);
                    state.RestoreArrayMode(savedFlag);
                    return;
                }
                ((BondFunctions.NumericResult)target).ᜁ(ref state, state.GetError());
            }
            else
            {
                // Direct evaluation, with no frames pushed.
                this.Evaluate(ref state, target);
            }
        }

        internal override bool IsArgumentLazy(int index)
        {
            return true;
        }

        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
        {
            if (this.CheckCountRange(ref state, 4, 6))
            {
                // Reads the arguments the same way as EvaluateAsDouble. On a failed count check,
                // however, the sink receives state.ᜃ instead of a value.
                sink.ᜀ(ref state, this.ComputeBetaValue(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[0]), BondFunctions.EvaluateDouble(ref state, this.epd[1]), BondFunctions.EvaluateDouble(ref state, this.epd[2]), BondFunctions.EvaluateBool(ref state, this.epd[3]), (this.ᜍ() > 4) ? BondFunctions.EvaluateDouble(ref state, this.epd[4]) : 0, (this.ᜍ() > 5) ? BondFunctions.EvaluateDouble(ref state, this.epd[5]) : 1));
            }
            else
            {
                state.ᜃ(ref sink);
            }
        }

        internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
        {
            if (this.CheckCountRange(ref state, 4, 6))
            {
                return this.ComputeBetaValue(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[0]), BondFunctions.EvaluateDouble(ref state, this.epd[1]), BondFunctions.EvaluateDouble(ref state, this.epd[2]), BondFunctions.EvaluateBool(ref state, this.epd[3]), (this.ᜍ() > 4) ? BondFunctions.EvaluateDouble(ref state, this.epd[4]) : 0, (this.ᜍ() > 5) ? BondFunctions.EvaluateDouble(ref state, this.epd[5]) : 1);
            }
            // A placeholder returned on a failed count check; no value is computed.
            return 0.0;
        }

        /// <summary>
        /// A single-pass loop: every break falls through to a Num error. alpha and beta must both
        /// exceed zero, and a NaN fails every comparison here, so it also ends in Num.
        /// </summary>
        private double ComputeBetaValue(ref CalculationEngine.EvalState state, double x, double alpha, double beta, bool cumulative, double lower, double upper)
        {
            while ((alpha > 0.0) && (beta > 0.0))
            {
                // With exactly 4 arguments, lower and upper are the defaults 0 and 1, and x is
                // used unscaled, which gives the same value as rescaling by (x - 0) / (1 - 0).
                if (this.ᜍ() != 4)
                {
                    // Written as a negation so that equal bounds and NaN bounds both break.
                    if (!(upper > lower))
                    {
                        break;
                    }
                    // Maps x onto [0, 1]. For example, x 5 with lower 0 and upper 10 gives 0.5.
                    x = (x - lower) / (upper - lower);
                }
                // This check runs after the rescale, so x must lie within [lower, upper], with
                // both ends counting as inside.
                if (!(x >= 0.0) || !(x <= 1.0))
                {
                    break;
                }
                // Only the non-cumulative call receives the bounds.
                double value = cumulative ? BetaDistributionMath.ᜄ(x, alpha, beta) : BetaDistributionMath.ᜀ(x, alpha, beta, lower, upper);
                double magnitude = System.Math.Abs(value);
                // 1.7976931348623157E+308 is double.MaxValue, so an infinite or NaN result becomes
                // a Num error instead of a value.
                if (!(magnitude <= 1.7976931348623157E+308))
                {
                    break;
                }
                // 2.2250738585072014E-308 is the smallest normal double. Smaller magnitudes,
                // subnormals included, are returned as 0.
                if (magnitude >= 2.2250738585072014E-308)
                {
                    return value;
                }
                return 0.0;
            }
            state.SetError(SpreadsheetGear.ValueError.Num);
            return 0.0;
        }
    }
    /// <summary>
    /// Takes exactly 4 arguments: two read as integers, then a double and a bool. All are passed
    /// with state to BondFunctions.uk.ᜀ.
    /// </summary>
    internal class BinomDistFunction : BondFunctions.ArgumentEvaluator
    {
        internal BinomDistFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator functionOperator, BondFunctions.Expression[] arguments, BondFunctions.Expression owner)
            : base(engine, functionOperator, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, arguments, owner)
        {
        }

        internal override bool IsArrayFunction()
        {
            return true;
        }

        internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
        {
            ((BondFunctions.NumericResult)target).ᜁ(this.EvaluateAsDoubleValue(ref state));
        }

        internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
        {
            if (this.CheckCountExact(ref state, 4))
            {
                // The same integer reads, here through EvaluateCriteriaInt.
                result.ᜁ(BondFunctions.uk.ᜀ(ref state, BondFunctions.EvaluateCriteriaInt(ref state, state.GetFrames()[index]), BondFunctions.EvaluateCriteriaInt(ref state, state.GetFrames()[index + 1]), BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index + 2]), BondFunctions.EvaluateCriteriaBool(ref state, state.GetFrames()[index + 3])));
            }
        }

        internal override void PrepareOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
        {
            if (this.ᜐ() || state.HasRecalc())
            {
                if (this.CheckCountExact(ref state, 4))
                {
                    bool savedFlag = state.ᝁ();
                    int frameIndex = state.GetFrameIndex();
                    bool hasArray = false;
                    for (int i = 0; i < this.ᜍ(); i++)
                    {
                        state.ᝀ();
                        BondFunctions.Operand operand = state.GetCurrentFrame();
                        BondFunctions.Expression argument = this.epd[i];
                        if (argument.IsBooleanResult())
                        {
                            argument.Evaluate(ref state, operand);
                        }
                        else
                        {
                            argument.PushOperand(ref state, operand);
                        }
                        // This check has no IsArgumentRequired guard, so every argument is tested
                        // with ᜂ, as in the classes where that method always returns true.
                        if (this.ᜂ(ref state, argument, operand))
                        {
                            hasArray = true;
                        }
                    }
                    if (state.HasNoError())
                    {
                        if (hasArray)
                        {
                            this.ApplyArrayArguments(ref state, frameIndex + 1);
                            target.ᜀ(ref state, state.GetFrames()[frameIndex + 1], false);
                        }
                        else
                        {
                            this.Evaluate(ref state, target);
                        }
                    }
                    else
                    {
                        target.ᜃ(state.GetError());
                    }
                    // Given the frames gained since frameIndex was read, on both the error and the
                    // success branch.
                    state.ᜆ(state.GetFrameIndex() - frameIndex);
                    state.RestoreArrayMode(savedFlag);
                    return;
                }
                ((BondFunctions.NumericResult)target).ᜁ(ref state, state.GetError());
            }
            else
            {
                this.Evaluate(ref state, target);
            }
        }

        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
        {
            if (this.CheckCountExact(ref state, 4))
            {
                sink.ᜀ(ref state, BondFunctions.uk.ᜀ(ref state, BondFunctions.EvaluateInt(ref state, this.epd[0]), BondFunctions.EvaluateInt(ref state, this.epd[1]), BondFunctions.EvaluateDouble(ref state, this.epd[2]), BondFunctions.EvaluateBool(ref state, this.epd[3])));
            }
            else
            {
                state.ᜃ(ref sink);
            }
        }

        internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
        {
            if (this.CheckCountExact(ref state, 4))
            {
                return BondFunctions.uk.ᜀ(ref state, BondFunctions.EvaluateInt(ref state, this.epd[0]), BondFunctions.EvaluateInt(ref state, this.epd[1]), BondFunctions.EvaluateDouble(ref state, this.epd[2]), BondFunctions.EvaluateBool(ref state, this.epd[3]));
            }
            return 0.0;
        }
    }
    /// <summary>
    /// Takes exactly 3 arguments: an integer, then two doubles, passed with state to
    /// BondFunctions.vg.ᜀ.
    /// </summary>
    internal class BinomInvFunction : BondFunctions.ArgumentEvaluator
    {
        internal BinomInvFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator functionOperator, BondFunctions.Expression[] arguments, BondFunctions.Expression owner)
            : base(engine, functionOperator, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, arguments, owner)
        {
        }

        internal override bool IsArrayFunction()
        {
            return true;
        }

        internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
        {
            ((BondFunctions.NumericResult)target).ᜁ(this.EvaluateAsDoubleValue(ref state));
        }

        internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
        {
            if (this.CheckCountExact(ref state, 3))
            {
                // The first argument is read as an integer, so non-integer input goes through
                // EvaluateCriteriaInt's conversion.
                result.ᜁ(BondFunctions.vg.ᜀ(ref state, BondFunctions.EvaluateCriteriaInt(ref state, state.GetFrames()[index]), BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index + 1]), BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index + 2])));
            }
        }

        internal override void PrepareOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
        {
            if (this.ᜐ() || state.HasRecalc())
            {
                if (this.CheckCountExact(ref state, 3))
                {
                    bool savedFlag = state.ᝁ();
                    int frameIndex = state.GetFrameIndex();
                    bool hasArray = false;
                    for (int i = 0; i < this.ᜍ(); i++)
                    {
                        state.ᝀ();
                        BondFunctions.Operand operand = state.GetCurrentFrame();
                        BondFunctions.Expression argument = this.epd[i];
                        if (argument.IsBooleanResult())
                        {
                            argument.Evaluate(ref state, operand);
                        }
                        else
                        {
                            argument.PushOperand(ref state, operand);
                        }
                        if (this.IsArgumentLazy(i) && this.ᜂ(ref state, argument, operand))
                        {
                            hasArray = true;
                        }
                    }
                    if (state.HasNoError())
                    {
                        if (hasArray)
                        {
                            this.ApplyArrayArguments(ref state, frameIndex + 1);
                            target.ᜀ(ref state, state.GetFrames()[frameIndex + 1], false);
                        }
                        else
                        {
                            this.Evaluate(ref state, target);
                        }
                    }
                    else
                    {
                        target.ᜃ(state.GetError());
                    }
                    // Given the frames gained since frameIndex was read, on both branches.
                    state.ᜆ(state.GetFrameIndex() - frameIndex);
                    state.RestoreArrayMode(savedFlag);
                    return;
                }
                ((BondFunctions.NumericResult)target).ᜁ(ref state, state.GetError());
            }
            else
            {
                this.Evaluate(ref state, target);
            }
        }

        internal override bool IsArgumentLazy(int index)
        {
            return true;
        }

        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
        {
            if (this.CheckCountExact(ref state, 3))
            {
                sink.ᜀ(ref state, BondFunctions.vg.ᜀ(ref state, BondFunctions.EvaluateInt(ref state, this.epd[0]), BondFunctions.EvaluateDouble(ref state, this.epd[1]), BondFunctions.EvaluateDouble(ref state, this.epd[2])));
            }
            else
            {
                state.ᜃ(ref sink);
            }
        }

        internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
        {
            if (this.CheckCountExact(ref state, 3))
            {
                return BondFunctions.vg.ᜀ(ref state, BondFunctions.EvaluateInt(ref state, this.epd[0]), BondFunctions.EvaluateDouble(ref state, this.epd[1]), BondFunctions.EvaluateDouble(ref state, this.epd[2]));
            }
            return 0.0;
        }
    }
    /// <summary>
    /// Takes exactly 3 arguments. A true third argument selects state.SafeAtan2 and a false one
    /// selects state.ᜂ. The second argument always passes through state.ᜍ first.
    /// </summary>
    internal class ChiSqDistFunction : BondFunctions.ArgumentEvaluator
    {
        internal ChiSqDistFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator functionOperator, BondFunctions.Expression[] arguments, BondFunctions.Expression owner)
            : base(engine, functionOperator, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, arguments, owner)
        {
        }

        internal override bool IsArrayFunction()
        {
            return true;
        }

        /// <summary>
        /// Unlike the neighbouring classes, this method builds the value here instead of through
        /// EvaluateAsDouble. On a failed count check, target is left unwritten.
        /// </summary>
        internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
        {
            if (this.CheckCountExact(ref state, 3))
            {
                // The flag in the third argument is evaluated before the first two arguments.
                if (BondFunctions.EvaluateBool(ref state, this.epd[2]))
                {
                    ((BondFunctions.NumericResult)target).ᜁ(state.SafeAtan2(BondFunctions.EvaluateDouble(ref state, this.epd[0]), state.ᜍ(BondFunctions.EvaluateDouble(ref state, this.epd[1]))));
                    return;
                }
                ((BondFunctions.NumericResult)target).ᜁ(state.ᜂ(BondFunctions.EvaluateDouble(ref state, this.epd[0]), state.ᜍ(BondFunctions.EvaluateDouble(ref state, this.epd[1]))));
            }
        }

        internal override void PrepareOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
        {
            if (this.ᜐ() || state.HasRecalc())
            {
                if (this.CheckCountExact(ref state, 3))
                {
                    bool savedFlag = state.ᝁ();
                    int frameIndex = state.GetFrameIndex();
                    bool hasArray = false;
                    for (int i = 0; i < this.ᜍ(); i++)
                    {
                        state.ᝀ();
                        BondFunctions.Operand operand = state.GetCurrentFrame();
                        BondFunctions.Expression argument = this.epd[i];
                        if (argument.IsBooleanResult())
                        {
                            argument.Evaluate(ref state, operand);
                        }
                        else
                        {
                            argument.PushOperand(ref state, operand);
                        }
                        if (this.IsArgumentLazy(i) && this.ᜂ(ref state, argument, operand))
                        {
                            hasArray = true;
                        }
                    }
                    if (state.HasNoError())
                    {
                        if (hasArray)
                        {
                            this.ApplyArrayArguments(ref state, frameIndex + 1);
                            target.ᜀ(ref state, state.GetFrames()[frameIndex + 1], false);
                        }
                        else
                        {
                            this.Evaluate(ref state, target);
                        }
                    }
                    else
                    {
                        target.ᜃ(state.GetError());
                    }
                    // Given the frames gained since frameIndex was read, on both branches.
                    state.ᜆ(state.GetFrameIndex() - frameIndex);
                    state.RestoreArrayMode(savedFlag);
                    return;
                }
                ((BondFunctions.NumericResult)target).ᜁ(ref state, state.GetError());
            }
            else
            {
                this.Evaluate(ref state, target);
            }
        }

        internal override bool IsArgumentLazy(int index)
        {
            return true;
        }

        internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
        {
            if (this.CheckCountExact(ref state, 3))
            {
                // The flag frame is index + 2 and is read before the other two frames.
                if (BondFunctions.EvaluateCriteriaBool(ref state, state.GetFrames()[index + 2]))
                {
                    result.ᜁ(state.SafeAtan2(BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index]), state.ᜍ(BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index + 1]))));
                    return;
                }
                result.ᜁ(state.ᜂ(BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index]), state.ᜍ(BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index + 1]))));
            }
        }

        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
        {
            if (this.CheckCountExact(ref state, 3))
            {
                if (BondFunctions.EvaluateBool(ref state, this.epd[2]))
                {
                    sink.ᜀ(ref state, state.SafeAtan2(BondFunctions.EvaluateDouble(ref state, this.epd[0]), state.ᜍ(BondFunctions.EvaluateDouble(ref state, this.epd[1]))));
                }
                else
                {
                    sink.ᜀ(ref state, state.ᜂ(BondFunctions.EvaluateDouble(ref state, this.epd[0]), state.ᜍ(BondFunctions.EvaluateDouble(ref state, this.epd[1]))));
                }
            }
            else
            {
                state.ᜃ(ref sink);
            }
        }

        internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
        {
            if (this.CheckCountExact(ref state, 3))
            {
                if (BondFunctions.EvaluateBool(ref state, this.epd[2]))
                {
                    return state.SafeAtan2(BondFunctions.EvaluateDouble(ref state, this.epd[0]), state.ᜍ(BondFunctions.EvaluateDouble(ref state, this.epd[1])));
                }
                return state.ᜂ(BondFunctions.EvaluateDouble(ref state, this.epd[0]), state.ᜍ(BondFunctions.EvaluateDouble(ref state, this.epd[1])));
            }
            return 0.0;
        }
    }
    /// <summary>
    /// Takes exactly 2 arguments: the first is passed as is and the second through state.ᜍ, both to
    /// state.ᜀ.
    /// </summary>
    internal class ChiSqDistRtFunction : BondFunctions.ArgumentEvaluator
    {
        internal ChiSqDistRtFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator functionOperator, BondFunctions.Expression[] arguments, BondFunctions.Expression owner)
            : base(engine, functionOperator, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, arguments, owner)
        {
        }

        internal override bool IsArrayFunction()
        {
            return true;
        }

        internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
        {
            // On a failed count check, target is left unwritten.
            if (this.CheckCountExact(ref state, 2))
            {
                ((BondFunctions.NumericResult)target).ᜁ(state.ᜀ(BondFunctions.EvaluateDouble(ref state, this.epd[0]), state.ᜍ(BondFunctions.EvaluateDouble(ref state, this.epd[1]))));
            }
        }

        internal override void PrepareOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
        {
            if (this.ᜐ() || state.HasRecalc())
            {
                if (this.CheckCountExact(ref state, 2))
                {
                    bool savedFlag = state.ᝁ();
                    int frameIndex = state.GetFrameIndex();
                    bool hasArray = false;
                    for (int i = 0; i < this.ᜍ(); i++)
                    {
                        state.ᝀ();
                        BondFunctions.Operand operand = state.GetCurrentFrame();
                        BondFunctions.Expression argument = this.epd[i];
                        if (argument.IsBooleanResult())
                        {
                            argument.Evaluate(ref state, operand);
                        }
                        else
                        {
                            argument.PushOperand(ref state, operand);
                        }
                        if (this.IsArgumentLazy(i) && this.ᜂ(ref state, argument, operand))
                        {
                            hasArray = true;
                        }
                    }
                    if (state.HasNoError())
                    {
                        if (hasArray)
                        {
                            this.ApplyArrayArguments(ref state, frameIndex + 1);
                            target.ᜀ(ref state, state.GetFrames()[frameIndex + 1], false);
                        }
                        else
                        {
                            this.Evaluate(ref state, target);
                        }
                    }
                    else
                    {
                        target.ᜃ(state.GetError());
                    }
                    // Given the frames gained since frameIndex was read, on both branches.
                    state.ᜆ(state.GetFrameIndex() - frameIndex);
                    state.RestoreArrayMode(savedFlag);
                    return;
                }
                ((BondFunctions.NumericResult)target).ᜁ(ref state, state.GetError());
            }
            else
            {
                this.Evaluate(ref state, target);
            }
        }

        internal override bool IsArgumentLazy(int index)
        {
            return true;
        }

        internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
        {
            if (this.CheckCountExact(ref state, 2))
            {
                result.ᜁ(state.ᜀ(BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index]), state.ᜍ(BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index + 1]))));
            }
        }

        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
        {
            if (this.CheckCountExact(ref state, 2))
            {
                sink.ᜀ(ref state, state.ᜀ(BondFunctions.EvaluateDouble(ref state, this.epd[0]), state.ᜍ(BondFunctions.EvaluateDouble(ref state, this.epd[1]))));
            }
            else
            {
                state.ᜃ(ref sink);
            }
        }

        internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
        {
            if (this.CheckCountExact(ref state, 2))
            {
                return state.ᜀ(BondFunctions.EvaluateDouble(ref state, this.epd[0]), state.ᜍ(BondFunctions.EvaluateDouble(ref state, this.epd[1])));
            }
            return 0.0;
        }
    }
    /// <summary>
    /// Takes exactly 2 arguments, passed to state.ᜄ, with the second going through state.ᜍ first.
    /// </summary>
    internal class ChiSqInvFunction : BondFunctions.ArgumentEvaluator
    {
        internal ChiSqInvFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator functionOperator, BondFunctions.Expression[] arguments, BondFunctions.Expression owner)
            : base(engine, functionOperator, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, arguments, owner)
        {
        }

        internal override bool IsArrayFunction()
        {
            return true;
        }

        internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
        {
            // On a failed count check, target is left unwritten.
            if (this.CheckCountExact(ref state, 2))
            {
                ((BondFunctions.NumericResult)target).ᜁ(state.ᜄ(BondFunctions.EvaluateDouble(ref state, this.epd[0]), state.ᜍ(BondFunctions.EvaluateDouble(ref state, this.epd[1]))));
            }
        }

        internal override void PrepareOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
        {
            if (this.ᜐ() || state.HasRecalc())
            {
                if (this.CheckCountExact(ref state, 2))
                {
                    bool savedFlag = state.ᝁ();
                    int frameIndex = state.GetFrameIndex();
                    bool hasArray = false;
                    for (int i = 0; i < this.ᜍ(); i++)
                    {
                        state.ᝀ();
                        BondFunctions.Operand operand = state.GetCurrentFrame();
                        BondFunctions.Expression argument = this.epd[i];
                        if (argument.IsBooleanResult())
                        {
                            argument.Evaluate(ref state, operand);
                        }
                        else
                        {
                            argument.PushOperand(ref state, operand);
                        }
                        if (this.IsArgumentLazy(i) && this.ᜂ(ref state, argument, operand))
                        {
                            hasArray = true;
                        }
                    }
                    if (state.HasNoError())
                    {
                        if (hasArray)
                        {
                            this.ApplyArrayArguments(ref state, frameIndex + 1);
                            target.ᜀ(ref state, state.GetFrames()[frameIndex + 1], false);
                        }
                        else
                        {
                            this.Evaluate(ref state, target);
                        }
                    }
                    else
                    {
                        target.ᜃ(state.GetError());
                    }
                    // Given the frames gained since frameIndex was read, on both branches.
                    state.ᜆ(state.GetFrameIndex() - frameIndex);
                    state.RestoreArrayMode(savedFlag);
                    return;
                }
                ((BondFunctions.NumericResult)target).ᜁ(ref state, state.GetError());
            }
            else
            {
                this.Evaluate(ref state, target);
            }
        }

        internal override bool IsArgumentLazy(int index)
        {
            return true;
        }

        internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
        {
            if (this.CheckCountExact(ref state, 2))
            {
                result.ᜁ(state.ᜄ(BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index]), state.ᜍ(BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index + 1]))));
            }
        }

        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
        {
            if (this.CheckCountExact(ref state, 2))
            {
                sink.ᜀ(ref state, state.ᜄ(BondFunctions.EvaluateDouble(ref state, this.epd[0]), state.ᜍ(BondFunctions.EvaluateDouble(ref state, this.epd[1]))));
            }
            else
            {
                state.ᜃ(ref sink);
            }
        }

        internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
        {
            if (this.CheckCountExact(ref state, 2))
            {
                return state.ᜄ(BondFunctions.EvaluateDouble(ref state, this.epd[0]), state.ᜍ(BondFunctions.EvaluateDouble(ref state, this.epd[1])));
            }
            return 0.0;
        }
    }
    /// <summary>
    /// Takes exactly 2 arguments, passed to state.ᜃ, with the second going through state.ᜍ first.
    /// </summary>
    internal class ChiSqInvRtFunction : BondFunctions.ArgumentEvaluator
    {
        internal ChiSqInvRtFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator functionOperator, BondFunctions.Expression[] arguments, BondFunctions.Expression owner)
            : base(engine, functionOperator, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, arguments, owner)
        {
        }

        internal override bool IsArrayFunction()
        {
            return true;
        }

        internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
        {
            // On a failed count check, target is left unwritten.
            if (this.CheckCountExact(ref state, 2))
            {
                ((BondFunctions.NumericResult)target).ᜁ(state.ᜃ(BondFunctions.EvaluateDouble(ref state, this.epd[0]), state.ᜍ(BondFunctions.EvaluateDouble(ref state, this.epd[1]))));
            }
        }

        internal override void PrepareOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
        {
            if (this.ᜐ() || state.HasRecalc())
            {
                if (this.CheckCountExact(ref state, 2))
                {
                    bool savedFlag = state.ᝁ();
                    int frameIndex = state.GetFrameIndex();
                    bool hasArray = false;
                    for (int i = 0; i < this.ᜍ(); i++)
                    {
                        state.ᝀ();
                        BondFunctions.Operand operand = state.GetCurrentFrame();
                        BondFunctions.Expression argument = this.epd[i];
                        if (argument.IsBooleanResult())
                        {
                            argument.Evaluate(ref state, operand);
                        }
                        else
                        {
                            argument.PushOperand(ref state, operand);
                        }
                        if (this.IsArgumentLazy(i) && this.ᜂ(ref state, argument, operand))
                        {
                            hasArray = true;
                        }
                    }
                    if (state.HasNoError())
                    {
                        if (hasArray)
                        {
                            this.ApplyArrayArguments(ref state, frameIndex + 1);
                            target.ᜀ(ref state, state.GetFrames()[frameIndex + 1], false);
                        }
                        else
                        {
                            this.Evaluate(ref state, target);
                        }
                    }
                    else
                    {
                        target.ᜃ(state.GetError());
                    }
                    // Given the frames gained since frameIndex was read, on both branches.
                    state.ᜆ(state.GetFrameIndex() - frameIndex);
                    state.RestoreArrayMode(savedFlag);
                    return;
                }
                ((BondFunctions.NumericResult)target).ᜁ(ref state, state.GetError());
            }
            else
            {
                this.Evaluate(ref state, target);
            }
        }

        internal override bool IsArgumentLazy(int index)
        {
            return true;
        }

        internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
        {
            if (this.CheckCountExact(ref state, 2))
            {
                result.ᜁ(state.ᜃ(BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index]), state.ᜍ(BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index + 1]))));
            }
        }

        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
        {
            if (this.CheckCountExact(ref state, 2))
            {
                sink.ᜀ(ref state, state.ᜃ(BondFunctions.EvaluateDouble(ref state, this.epd[0]), state.ᜍ(BondFunctions.EvaluateDouble(ref state, this.epd[1]))));
            }
            else
            {
                state.ᜃ(ref sink);
            }
        }

        internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
        {
            if (this.CheckCountExact(ref state, 2))
            {
                return state.ᜃ(BondFunctions.EvaluateDouble(ref state, this.epd[0]), state.ᜍ(BondFunctions.EvaluateDouble(ref state, this.epd[1])));
            }
            return 0.0;
        }
    }
    internal partial class ChiSqTestFunction : BondFunctions.ArgumentEvaluator
    {
        internal ChiSqTestFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator functionOperator, BondFunctions.Expression[] arguments, BondFunctions.Expression owner)
            : base(engine, functionOperator, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, arguments, owner)
        {
        }

        internal override bool IsArrayFunction()
        {
            return true;
        }
    }
    /// <summary>
    /// Takes 3 to 5 arguments: a probability, alpha, beta, then an optional lower bound defaulting
    /// to 0 and an optional upper bound defaulting to 1. Every evaluation path goes through
    /// ComputeBetaInverse.
    /// </summary>
    internal class BetaInvFunction : BondFunctions.ArgumentEvaluator
    {
        internal BetaInvFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator functionOperator, BondFunctions.Expression[] arguments, BondFunctions.Expression owner)
            : base(engine, functionOperator, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, arguments, owner)
        {
        }

        internal override bool IsArrayFunction()
        {
            return true;
        }

        internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
        {
            ((BondFunctions.NumericResult)target).ᜁ(this.EvaluateAsDoubleValue(ref state));
        }

        internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
        {
            if (this.CheckCountRange(ref state, 3, 5))
            {
                // The fourth and fifth arguments are read with EvaluateCriteriaNumber, which is
                // given the same defaults, 0.0 and 1.0, that apply when they are absent.
                result.ᜁ(this.ComputeBetaInverse(ref state, BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index]), BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index + 1]), BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index + 2]), (this.ᜍ() > 3) ? BondFunctions.EvaluateCriteriaNumber(ref state, state.GetFrames()[index + 3], 0.0) : 0.0, (this.ᜍ() > 4) ? BondFunctions.EvaluateCriteriaNumber(ref state, state.GetFrames()[index + 4], 1.0) : 1.0));
            }
        }

        internal override void PrepareOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
        {
            if (this.ᜐ() || state.HasRecalc())
            {
                if (this.CheckCountRange(ref state, 3, 5))
                {
                    bool savedFlag = state.ᝁ();
                    int frameIndex = state.GetFrameIndex();
                    bool hasArray = false;
                    for (int i = 0; i < this.ᜍ(); i++)
                    {
                        state.ᝀ();
                        BondFunctions.Operand operand = state.GetCurrentFrame();
                        BondFunctions.Expression argument = this.epd[i];
                        if (argument.IsBooleanResult())
                        {
                            argument.Evaluate(ref state, operand);
                        }
                        else
                        {
                            argument.PushOperand(ref state, operand);
                        }
                        if (this.IsArgumentLazy(i) && this.ᜂ(ref state, argument, operand))
                        {
                            hasArray = true;
                        }
                    }
                    if (state.HasNoError())
                    {
                        if (hasArray)
                        {
                            this.ApplyArrayArguments(ref state, frameIndex + 1);
                            target.ᜀ(ref state, state.GetFrames()[frameIndex + 1], false);
                        }
                        else
                        {
                            this.Evaluate(ref state, target);
                        }
                    }
                    else
                    {
                        target.ᜃ(state.GetError());
                    }
                    // Given the frames gained since frameIndex was read, on both branches.
                    state.ᜆ(state.GetFrameIndex() - frameIndex);
                    state.RestoreArrayMode(savedFlag);
                    return;
                }
                ((BondFunctions.NumericResult)target).ᜁ(ref state, state.GetError());
            }
            else
            {
                this.Evaluate(ref state, target);
            }
        }

        internal override bool IsArgumentLazy(int index)
        {
            return true;
        }

        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
        {
            if (this.CheckCountRange(ref state, 3, 5))
            {
                // EvaluateDoubleWithDefault receives the same defaults, 0.0 and 1.0, that are used
                // when the argument is absent.
                sink.ᜀ(ref state, this.ComputeBetaInverse(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[0]), BondFunctions.EvaluateDouble(ref state, this.epd[1]), BondFunctions.EvaluateDouble(ref state, this.epd[2]), (this.ᜍ() > 3) ? BondFunctions.EvaluateDoubleWithDefault(ref state, this.epd[3], 0.0) : 0.0, (this.ᜍ() > 4) ? BondFunctions.EvaluateDoubleWithDefault(ref state, this.epd[4], 1.0) : 1.0));
            }
            else
            {
                state.ᜃ(ref sink);
            }
        }

        internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
        {
            if (this.CheckCountRange(ref state, 3, 5))
            {
                return this.ComputeBetaInverse(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[0]), BondFunctions.EvaluateDouble(ref state, this.epd[1]), BondFunctions.EvaluateDouble(ref state, this.epd[2]), (this.ᜍ() > 3) ? BondFunctions.EvaluateDoubleWithDefault(ref state, this.epd[3], 0.0) : 0.0, (this.ᜍ() > 4) ? BondFunctions.EvaluateDoubleWithDefault(ref state, this.epd[4], 1.0) : 1.0);
            }
            // A placeholder returned on a failed count check; no value is computed.
            return 0.0;
        }

        /// <summary>
        /// Same single-pass shape as ComputeBetaValue: every break ends in a Num error. alpha and
        /// beta must exceed zero.
        /// </summary>
        private double ComputeBetaInverse(ref CalculationEngine.EvalState state, double probability, double alpha, double beta, double lower, double upper)
        {
            while ((alpha > 0.0) && (beta > 0.0))
            {
                // With exactly 3 arguments the bounds are the defaults 0 and 1, so this check is
                // skipped. Otherwise an upper at or below lower gives Num.
                if ((this.ᜍ() != 3) && (upper <= lower))
                {
                    break;
                }
                // The probability must lie within [0, 1], with both ends allowed. A NaN fails both
                // comparisons and gives Num.
                if (!(probability >= 0.0) || !(probability <= 1.0))
                {
                    break;
                }
                // The result is scaled back into [lower, upper]. For example, a
                // BetaDistributionMath.ᜂ value of 0.25 with lower 2 and upper 6 gives 0.25 * 4 + 2
                // = 3.
                double value = (BetaDistributionMath.ᜂ(probability, alpha, beta) * (upper - lower)) + lower;
                double magnitude = System.Math.Abs(value);
                // double.MaxValue bound, so infinite and NaN results become Num.
                if (!(magnitude <= 1.7976931348623157E+308))
                {
                    break;
                }
                // Magnitudes below the smallest normal double are returned as 0.
                if (magnitude >= 2.2250738585072014E-308)
                {
                    return value;
                }
                return 0.0;
            }
            state.SetError(SpreadsheetGear.ValueError.Num);
            return 0.0;
        }
    }
}
