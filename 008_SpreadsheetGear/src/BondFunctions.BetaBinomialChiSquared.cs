internal partial class BondFunctions
{
    internal sealed partial class AverageIfFunction : BondFunctions.ArgumentEvaluator
    {
        /// <summary>
        /// Averages the cells of range whose entries meet criteriaOperand, taking the values from
        /// averageRange when it is given (it takes the size of range from its own first cell,
        /// clamped to the sheet edge), and writes either the mean or #DIV/0! into result. Only
        /// numbers are averaged; with no matched number the result is #DIV/0!.
        /// </summary>
        private void AccumulateRange(ref CalculationEngine.EvalState state, BondFunctions.Operand range, BondFunctions.Operand criteriaOperand, BondFunctions.Operand averageRange, BondFunctions.NumericResult result)
        {
            // An error already held by state ends the call at once and leaves result untouched.
            // The later error check copies the state error into result; this one does not.
            if (state.HasError())
            {
                return;
            }
            // The criteria are prepared before either grid is read, so the same matcher is applied
            // to every cell of range.
            CalculationEngine.CriteriaMatcher matcher = BondFunctions.PrepareCriteria(ref state, criteriaOperand);
            // ClearError discards any error left by PrepareCriteria. A problem with the criterion
            // therefore does not stop the scan, and the matcher is used as it was returned.
            state.ClearError();
            int rows;
            int columns;
            // rows and columns receive the size of range. After any narrowing below, they bound
            // both loops.
            BondFunctions.Operand cells = BondFunctions.ReadGrid(ref state, range, out rows, out columns);
            BondFunctions.Operand values = null;
            // When averageRange is null, values stays null and each matched cell supplies its own
            // value.
            if (averageRange != null)
            {
                BondFunctions.Operand sized = averageRange;
                // Only a reference is resized. It keeps its top-left cell (erw, ers) and takes the
                // height and width of range, clamped to LastRowIndex and LastColumnIndex. For
                // example, range 3 by 2 with averageRange starting at erw 10, ers 4 gives rows 10
                // to 12 and columns 4 to 5. A non-reference operand keeps its own size.
                if (averageRange.IsReference())
                {
                    sized = new BondFunctions.Operand();
                    sized.SetReference(averageRange, averageRange.erw, averageRange.ers, System.Math.Min(averageRange.erw + rows - 1, BondFunctions.LastRowIndex), System.Math.Min(averageRange.ers + columns - 1, BondFunctions.LastColumnIndex));
                }
                int valueRows;
                int valueColumns;
                // Reading the value grid may set an error in state. It is not checked here but at
                // the shared check below.
                values = BondFunctions.ReadGrid(ref state, sized, out valueRows, out valueColumns);
                // Both bounds shrink to the smaller grid so that r and c stay inside both grids.
                // For example, if range has 5 rows and averageRange starts one row above
                // LastRowIndex, the clamp leaves 2 value rows, and only the first 2 rows of range
                // are tested.
                rows = System.Math.Min(rows, valueRows);
                columns = System.Math.Min(columns, valueColumns);
            }
            // This catches an error from either ReadGrid call, because state was cleared after the
            // criteria were prepared.
            if (state.HasError())
            {
                result.SetError(state.GetError());
                return;
            }
            // These two holders are filled again for every cell rather than allocated per cell.
            // cell holds the tested entry and value holds the entry to average.
            BondFunctions.NumericResult cell = new BondFunctions.NumericResult();
            BondFunctions.NumericResult value = new BondFunctions.NumericResult();
            // count is a double, so the division at the end needs no cast.
            double count = 0.0;
            double sum = 0.0;
            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < columns; c++)
                {
                    // The criterion is always tested against range, never against the value grid.
                    cells.CopyElementTo(ref state, r, c, cell);
                    if (!BondFunctions.MeetsCriteria(ref state, ref matcher, cell))
                    {
                        continue;
                    }
                    // The value is taken from the same row and column offset in the value grid as
                    // the matched cell in range.
                    if (values != null)
                    {
                        values.CopyElementTo(ref state, r, c, value);
                    }
                    else
                    {
                        cell.CopyValueTo(value);
                    }
                    // Only numbers add to sum and count. A matched value that is neither a number
                    // nor an error is skipped without being counted.
                    if (value.IsNumber())
                    {
                        sum += value.GetNumber();
                        count++;
                    }
                    else if (value.IsError())
                    {
                        // The first matched error ends the scan, and the partial sum is dropped.
                        // This overload of SetError also receives state, unlike the one used after
                        // the grid reads.
                        result.SetError(ref state, value.GetError());
                        return;
                    }
                }
            }
            // For example, matched values 2, 4 and a text entry give sum 6 and count 2, so the
            // result is 3.
            if (count > 0.0)
            {
                result.SetCheckedNumber(ref state, sum / count);
                return;
            }
            // With no matched number, Div0 is placed both in state and in result, so a caller
            // reading either one sees it.
            state.SetError(SpreadsheetGear.ValueError.Div0);
            result.SetError(state.GetError());
        }
    }

    /// <summary>
    /// Takes 4 to 6 arguments: x, alpha, beta, a bool flag, and optional lower and upper bounds
    /// that default to 0 and 1. All evaluation paths check the count and then hand the values to
    /// ComputeBetaValue.
    /// </summary>
    internal class BetaDistFunction : BondFunctions.ArgumentEvaluator
    {
        /// <summary>
        /// Passes ᜈ combined with Deferred to ArgumentEvaluator. Every function class here uses
        /// this same flag pair.
        /// </summary>
        internal BetaDistFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator functionOperator, BondFunctions.Expression[] arguments, BondFunctions.Expression owner)
            : base(engine, functionOperator, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, arguments, owner)
        {
        }

        internal override bool IsArrayFunction()
        {
            return true;
        }

        /// <summary>
        /// Evaluate routes through EvaluateAsDoubleValue, so the count check and the computation
        /// are written once. target receives the double through ᜁ, including the 0.0 returned after
        /// a failed count check.
        /// </summary>
        internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
        {
            target.ᜁ(this.EvaluateAsDoubleValue(ref state));
        }

        /// <summary>
        /// Reads the arguments from consecutive entries of state.GetFrames() starting at index,
        /// instead of from epd, using the Criteria readers. When the count check fails, result is
        /// left untouched.
        /// </summary>
        internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
        {
            if (this.CheckCountRange(ref state, 4, 6))
            {
                // C# evaluates these arguments left to right, so x, alpha, beta and the flag are
                // read in that order. The fifth frame is read only when ᜍ() is above 4 and the
                // sixth only when it is above 5; otherwise the literals 0 and 1 are used.
                result.ᜁ(this.ComputeBetaValue(ref state, BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index]), BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index + 1]), BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index + 2]), BondFunctions.EvaluateCriteriaBool(ref state, state.GetFrames()[index + 3]), (this.ᜍ() > 4) ? BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index + 4]) : 0, (this.ᜍ() > 5) ? BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index + 5]) : 1));
            }
        }

        /// <summary>
        /// Takes the array-aware path only when ᜐ() is true or state reports a recalculation.
        /// Otherwise the plain Evaluate runs directly.
        /// </summary>
        internal override void PrepareOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
        {
            if (this.ᜐ() || state.HasRecalc())
            {
                if (this.CheckCountRange(ref state, 4, 6))
                {
                    // The value returned by ᝁ() is kept so that RestoreArrayMode can put it back
                    // before return, whichever branch runs.
                    bool savedFlag = state.ᝁ();
                    // The frame index is recorded before any argument is placed. It gives both the
                    // first argument frame (frameIndex + 1) and the amount passed to ᜆ afterwards.
                    int frameIndex = state.GetFrameIndex();
                    bool hasArray = false;
                    for (int i = 0; i < this.ᜍ(); i++)
                    {
                        // state.ᝀ() is called before each argument, and GetCurrentFrame then
                        // supplies the operand that this argument fills.
                        state.ᝀ();
                        BondFunctions.Operand operand = state.GetCurrentFrame();
                        BondFunctions.Expression argument = this.epd[i];
                        // An argument reporting a boolean result is evaluated into its operand;
                        // every other argument is pushed as an operand with PushOperand.
                        if (argument.IsBooleanResult())
                        {
                            argument.Evaluate(ref state, operand);
                        }
                        else
                        {
                            argument.PushOperand(ref state, operand);
                        }
                        // IsArgumentLazy returns true for every index here, so ᜂ is consulted for
                        // each argument. One true result is enough to take the array branch.
                        if (this.IsArgumentLazy(i) && this.ᜂ(ref state, argument, operand))
                        {
                            hasArray = true;
                        }
                    }
                    // A failure while filling any argument frame skips both evaluation branches
                    // and puts the error into target through ᜃ.
                    if (state.HasNoError())
                    {
                        if (hasArray)
                        {
                            // ApplyArrayArguments starts at frameIndex + 1, the frame after the
                            // recorded index. target then takes its value through ᜀ from that same
                            // frame.
                            this.ApplyArrayArguments(ref state, frameIndex + 1);
                            target.ᜀ(ref state, state.GetFrames()[frameIndex + 1], false);
                        }
                        else
                        {
                            // With no argument flagged by ᜂ, the scalar Evaluate computes the
                            // result from epd directly.
                            this.Evaluate(ref state, target);
                        }
                    }
                    else
                    {
                        target.ᜃ(state.GetError());
                    }
                    // ᜆ receives how far the frame index has moved since it was recorded. It runs
                    // on the error path as well as on the success path.
                    state.ᜆ(state.GetFrameIndex() - frameIndex);
                    state.RestoreArrayMode(savedFlag);
                    return;
                }
                // Reached only when the count check fails. target receives whatever error state
                // holds at that point.
                target.ᜁ(ref state, state.GetError());
            }
            else
            {
                this.Evaluate(ref state, target);
            }
        }

        /// <summary>
        /// Every argument index counts as lazy for this function.
        /// </summary>
        internal override bool IsArgumentLazy(int index)
        {
            return true;
        }

        /// <summary>
        /// Writes the computed value into sink through ᜀ. A failed count check instead hands the
        /// sink to state.ᜃ.
        /// </summary>
        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
        {
            if (this.CheckCountRange(ref state, 4, 6))
            {
                sink.ᜀ(ref state, this.ComputeBetaValue(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[0]), BondFunctions.EvaluateDouble(ref state, this.epd[1]), BondFunctions.EvaluateDouble(ref state, this.epd[2]), BondFunctions.EvaluateBool(ref state, this.epd[3]), (this.ᜍ() > 4) ? BondFunctions.EvaluateDouble(ref state, this.epd[4]) : 0, (this.ᜍ() > 5) ? BondFunctions.EvaluateDouble(ref state, this.epd[5]) : 1));
            }
            else
            {
                state.ᜃ(ref sink);
            }
        }

        /// <summary>
        /// 0.0 after a failed count check is only a placeholder. The return value alone does not
        /// tell it apart from a computed zero.
        /// </summary>
        internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
        {
            if (this.CheckCountRange(ref state, 4, 6))
            {
                return this.ComputeBetaValue(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[0]), BondFunctions.EvaluateDouble(ref state, this.epd[1]), BondFunctions.EvaluateDouble(ref state, this.epd[2]), BondFunctions.EvaluateBool(ref state, this.epd[3]), (this.ᜍ() > 4) ? BondFunctions.EvaluateDouble(ref state, this.epd[4]) : 0, (this.ᜍ() > 5) ? BondFunctions.EvaluateDouble(ref state, this.epd[5]) : 1);
            }
            return 0.0;
        }

        /// <summary>
        /// The while loop runs at most once, because every path inside it either returns or breaks.
        /// A break falls through to the #NUM! error at the bottom. Non-positive or NaN alpha or
        /// beta never enter the loop and also give #NUM!.
        /// </summary>
        private double ComputeBetaValue(ref CalculationEngine.EvalState state, double x, double alpha, double beta, bool cumulative, double lower, double upper)
        {
            while ((alpha > 0.0) && (beta > 0.0))
            {
                // When ᜍ() is not 4, the bounds take part. They must satisfy upper > lower, and
                // the negated test also rejects NaN bounds.
                if (this.ᜍ() != 4)
                {
                    if (!(upper > lower))
                    {
                        break;
                    }
                    // x is mapped onto the unit interval. For example, x 3 with lower 2 and upper
                    // 6 becomes (3 − 2) / 4 = 0.25. When ᜍ() is 4, x is used unchanged.
                    x = (x - lower) / (upper - lower);
                }
                // The range test is written with negations so that a NaN x also breaks out to
                // #NUM!. After rescaling, any x outside the bounds fails here.
                if (!(x >= 0.0) || !(x <= 1.0))
                {
                    break;
                }
                // The flag selects BetaDistributionMath.ᜄ or BetaDistributionMath.ᜀ. Only ᜀ also
                // receives lower and upper.
                double value = cumulative ? BetaDistributionMath.ᜄ(x, alpha, beta) : BetaDistributionMath.ᜀ(x, alpha, beta, lower, upper);
                double magnitude = System.Math.Abs(value);
                // The largest finite double bounds the magnitude. Infinity, and NaN (which fails
                // every comparison), break to #NUM!.
                if (!(magnitude <= 1.7976931348623157E+308))
                {
                    break;
                }
                // Magnitudes at or above the smallest positive normal double are returned with
                // their sign.
                if (magnitude >= 2.2250738585072014E-308)
                {
                    return value;
                }
                // A nonzero magnitude below the smallest normal double is returned as exactly 0.0
                // rather than as a subnormal.
                return 0.0;
            }
            state.SetError(SpreadsheetGear.ValueError.Num);
            return 0.0;
        }
    }
    /// <summary>
    /// Takes exactly 4 arguments: two read as integers, then a double and a bool. All are passed
    /// with state to BondFunctions.BinomDistLegacyFunction.ᜀ.
    /// </summary>
    internal class BinomDistFunction : BondFunctions.ArgumentEvaluator
    {
        /// <summary>
        /// Same constructor flags as the other function classes here.
        /// </summary>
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
            // Delegates to EvaluateAsDoubleValue, so a wrong argument count writes 0.0 into
            // target.
            target.ᜁ(this.EvaluateAsDoubleValue(ref state));
        }

        /// <summary>
        /// Exactly 4 frames are read from index onward. The first two go through
        /// EvaluateCriteriaInt, then a double and a bool follow, in that order.
        /// </summary>
        internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
        {
            if (this.CheckCountExact(ref state, 4))
            {
                result.ᜁ(BondFunctions.BinomDistLegacyFunction.ᜀ(ref state, BondFunctions.EvaluateCriteriaInt(ref state, state.GetFrames()[index]), BondFunctions.EvaluateCriteriaInt(ref state, state.GetFrames()[index + 1]), BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index + 2]), BondFunctions.EvaluateCriteriaBool(ref state, state.GetFrames()[index + 3])));
            }
        }

        /// <summary>
        /// Follows the same frame protocol as BetaDistFunction.PrepareOperand. The count is checked
        /// with CheckCountExact against 4.
        /// </summary>
        internal override void PrepareOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
        {
            if (this.ᜐ() || state.HasRecalc())
            {
                if (this.CheckCountExact(ref state, 4))
                {
                    // Saved so that RestoreArrayMode can reset it on every exit from the array
                    // branch.
                    bool savedFlag = state.ᝁ();
                    int frameIndex = state.GetFrameIndex();
                    bool hasArray = false;
                    for (int i = 0; i < this.ᜍ(); i++)
                    {
                        state.ᝀ();
                        BondFunctions.Operand operand = state.GetCurrentFrame();
                        BondFunctions.Expression argument = this.epd[i];
                        // Boolean-result arguments are evaluated; the rest are pushed as operands.
                        if (argument.IsBooleanResult())
                        {
                            argument.Evaluate(ref state, operand);
                        }
                        else
                        {
                            argument.PushOperand(ref state, operand);
                        }
                        // This loop has no IsArgumentLazy test, so ᜂ is called for every argument,
                        // and any true result selects the array branch.
                        if (this.ᜂ(ref state, argument, operand))
                        {
                            hasArray = true;
                        }
                    }
                    if (state.HasNoError())
                    {
                        if (hasArray)
                        {
                            // ApplyArrayArguments starts from the first argument frame, one past
                            // the recorded index.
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
                        // An error while filling the frames goes to target through ᜃ, and no
                        // evaluation runs.
                        target.ᜃ(state.GetError());
                    }
                    // The same frame distance is passed to ᜆ whether evaluation ran or the error
                    // path was taken.
                    state.ᜆ(state.GetFrameIndex() - frameIndex);
                    state.RestoreArrayMode(savedFlag);
                    return;
                }
                // Reached only when CheckCountExact fails.
                target.ᜁ(ref state, state.GetError());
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
                // epd[0] and epd[1] are read with EvaluateInt, and the results are passed with
                // state to BinomDistLegacyFunction.ᜀ.
                sink.ᜀ(ref state, BondFunctions.BinomDistLegacyFunction.ᜀ(ref state, BondFunctions.EvaluateInt(ref state, this.epd[0]), BondFunctions.EvaluateInt(ref state, this.epd[1]), BondFunctions.EvaluateDouble(ref state, this.epd[2]), BondFunctions.EvaluateBool(ref state, this.epd[3])));
            }
            else
            {
                // A wrong argument count hands the sink to state.ᜃ instead of writing a value.
                state.ᜃ(ref sink);
            }
        }

        internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
        {
            if (this.CheckCountExact(ref state, 4))
            {
                // The arguments are evaluated left to right before the call. 0.0 below stands for
                // a failed count check.
                return BondFunctions.BinomDistLegacyFunction.ᜀ(ref state, BondFunctions.EvaluateInt(ref state, this.epd[0]), BondFunctions.EvaluateInt(ref state, this.epd[1]), BondFunctions.EvaluateDouble(ref state, this.epd[2]), BondFunctions.EvaluateBool(ref state, this.epd[3]));
            }
            return 0.0;
        }
    }
    /// <summary>
    /// Takes exactly 3 arguments: an integer, then two doubles, passed with state to
    /// BondFunctions.CritBinomFunction.ᜀ.
    /// </summary>
    internal class BinomInvFunction : BondFunctions.ArgumentEvaluator
    {
        /// <summary>
        /// Same constructor flags as the other function classes here.
        /// </summary>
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
            // target receives EvaluateAsDoubleValue, including its 0.0 after a failed count check.
            target.ᜁ(this.EvaluateAsDoubleValue(ref state));
        }

        internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
        {
            // Reads three frames from index: the first as an int, the next two as doubles.
            if (this.CheckCountExact(ref state, 3))
            {
                result.ᜁ(BondFunctions.CritBinomFunction.ᜀ(ref state, BondFunctions.EvaluateCriteriaInt(ref state, state.GetFrames()[index]), BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index + 1]), BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index + 2])));
            }
        }

        /// <summary>
        /// Same frame protocol as the classes above, with CheckCountExact against 3.
        /// </summary>
        internal override void PrepareOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
        {
            if (this.ᜐ() || state.HasRecalc())
            {
                if (this.CheckCountExact(ref state, 3))
                {
                    // Kept for RestoreArrayMode before return.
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
                        // IsArgumentLazy is true for every index here, so ᜂ alone decides whether
                        // the array branch is taken.
                        if (this.IsArgumentLazy(i) && this.ᜂ(ref state, argument, operand))
                        {
                            hasArray = true;
                        }
                    }
                    if (state.HasNoError())
                    {
                        if (hasArray)
                        {
                            // The array branch starts at the first argument frame and copies that
                            // frame into target through ᜀ.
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
                        // Errors raised while filling the frames reach target through ᜃ.
                        target.ᜃ(state.GetError());
                    }
                    // ᜆ gets the number of index steps taken since frameIndex was read.
                    state.ᜆ(state.GetFrameIndex() - frameIndex);
                    state.RestoreArrayMode(savedFlag);
                    return;
                }
                // Reached only after a failed count check.
                target.ᜁ(ref state, state.GetError());
            }
            else
            {
                this.Evaluate(ref state, target);
            }
        }

        /// <summary>
        /// Every argument index is lazy.
        /// </summary>
        internal override bool IsArgumentLazy(int index)
        {
            return true;
        }

        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
        {
            if (this.CheckCountExact(ref state, 3))
            {
                // epd[0] is read as an int and epd[1], epd[2] as doubles before
                // CritBinomFunction.ᜀ runs.
                sink.ᜀ(ref state, BondFunctions.CritBinomFunction.ᜀ(ref state, BondFunctions.EvaluateInt(ref state, this.epd[0]), BondFunctions.EvaluateDouble(ref state, this.epd[1]), BondFunctions.EvaluateDouble(ref state, this.epd[2])));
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
                // The scalar path uses the same argument types as EvaluateAt, read from epd
                // instead of frames.
                return BondFunctions.CritBinomFunction.ᜀ(ref state, BondFunctions.EvaluateInt(ref state, this.epd[0]), BondFunctions.EvaluateDouble(ref state, this.epd[1]), BondFunctions.EvaluateDouble(ref state, this.epd[2]));
            }
            return 0.0;
        }
    }
    /// <summary>
    /// CHISQ.DIST(x, degrees, cumulative). Takes exactly 3 arguments. A true third argument
    /// selects the left tail and a false one the density. The degrees always pass through
    /// ChiSquare.Degrees first.
    /// </summary>
    internal class ChiSqDistFunction : BondFunctions.ArgumentEvaluator
    {
        /// <summary>
        /// Takes exactly 3 arguments, with the same constructor flags as the other function classes
        /// here.
        /// </summary>
        internal ChiSqDistFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator functionOperator, BondFunctions.Expression[] arguments, BondFunctions.Expression owner)
            : base(engine, functionOperator, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, arguments, owner)
        {
        }

        internal override bool IsArrayFunction()
        {
            return true;
        }

        /// <summary>
        /// Unlike the Beta and Binom classes, Evaluate computes the value itself instead of calling
        /// EvaluateAsDoubleValue. After a failed count check, target is not written at all.
        /// </summary>
        internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
        {
            if (this.CheckCountExact(ref state, 3))
            {
                // The third argument is evaluated first because it decides which ChiSquare routine
                // runs. x and the degrees are evaluated only afterwards.
                if (BondFunctions.EvaluateBool(ref state, this.epd[2]))
                {
                    // x is evaluated before ChiSquare.Degrees processes the degrees, because C#
                    // evaluates arguments left to right.
                    target.ᜁ(BondFunctions.ChiSquare.LeftTail(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[0]), BondFunctions.ChiSquare.Degrees(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[1]))));
                    return;
                }
                // The false branch calls ChiSquare.Density with the same two inputs, including the
                // degrees passed through Degrees.
                target.ᜁ(BondFunctions.ChiSquare.Density(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[0]), BondFunctions.ChiSquare.Degrees(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[1]))));
            }
        }

        /// <summary>
        /// Same frame protocol as the other classes, with CheckCountExact against 3.
        /// </summary>
        internal override void PrepareOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
        {
            if (this.ᜐ() || state.HasRecalc())
            {
                if (this.CheckCountExact(ref state, 3))
                {
                    // Restored by RestoreArrayMode on both the success and the error path.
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
                        // IsArgumentLazy returns true for each index, so every argument is offered
                        // to ᜂ.
                        if (this.IsArgumentLazy(i) && this.ᜂ(ref state, argument, operand))
                        {
                            hasArray = true;
                        }
                    }
                    if (state.HasNoError())
                    {
                        if (hasArray)
                        {
                            // Array arguments are applied from the first argument frame, and
                            // target takes its value from that frame.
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
                        // An error while filling the frames goes to target through ᜃ.
                        target.ᜃ(state.GetError());
                    }
                    // The frame distance moved during the loop is passed to ᜆ.
                    state.ᜆ(state.GetFrameIndex() - frameIndex);
                    state.RestoreArrayMode(savedFlag);
                    return;
                }
                // Reached only after a failed count check.
                target.ᜁ(ref state, state.GetError());
            }
            else
            {
                this.Evaluate(ref state, target);
            }
        }

        /// <summary>
        /// Every argument index is lazy.
        /// </summary>
        internal override bool IsArgumentLazy(int index)
        {
            return true;
        }

        /// <summary>
        /// Reads from frames instead of epd. The flag sits at index + 2, x at index and the degrees
        /// at index + 1.
        /// </summary>
        internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
        {
            if (this.CheckCountExact(ref state, 3))
            {
                // As in Evaluate, the flag frame is read before the two number frames.
                if (BondFunctions.EvaluateCriteriaBool(ref state, state.GetFrames()[index + 2]))
                {
                    result.ᜁ(BondFunctions.ChiSquare.LeftTail(ref state, BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index]), BondFunctions.ChiSquare.Degrees(ref state, BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index + 1]))));
                    return;
                }
                result.ᜁ(BondFunctions.ChiSquare.Density(ref state, BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index]), BondFunctions.ChiSquare.Degrees(ref state, BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index + 1]))));
            }
        }

        /// <summary>
        /// Either branch writes into sink through ᜀ. A wrong count hands the sink to state.ᜃ.
        /// </summary>
        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
        {
            if (this.CheckCountExact(ref state, 3))
            {
                if (BondFunctions.EvaluateBool(ref state, this.epd[2]))
                {
                    sink.ᜀ(ref state, BondFunctions.ChiSquare.LeftTail(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[0]), BondFunctions.ChiSquare.Degrees(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[1]))));
                }
                else
                {
                    sink.ᜀ(ref state, BondFunctions.ChiSquare.Density(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[0]), BondFunctions.ChiSquare.Degrees(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[1]))));
                }
            }
            else
            {
                state.ᜃ(ref sink);
            }
        }

        /// <summary>
        /// Same choice of routine as Evaluate, returned as a double. 0.0 stands for a failed count
        /// check.
        /// </summary>
        internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
        {
            if (this.CheckCountExact(ref state, 3))
            {
                if (BondFunctions.EvaluateBool(ref state, this.epd[2]))
                {
                    return BondFunctions.ChiSquare.LeftTail(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[0]), BondFunctions.ChiSquare.Degrees(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[1])));
                }
                return BondFunctions.ChiSquare.Density(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[0]), BondFunctions.ChiSquare.Degrees(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[1])));
            }
            return 0.0;
        }
    }
    /// <summary>
    /// CHISQ.DIST.RT(x, degrees): takes exactly 2 arguments, the x as is and the degrees through
    /// ChiSquare.Degrees, both to ChiSquare.RightTail.
    /// </summary>
    internal class ChiSqDistRtFunction : BondFunctions.ArgumentEvaluator
    {
        /// <summary>
        /// Takes exactly 2 arguments, with the same constructor flags as the other function classes
        /// here.
        /// </summary>
        internal ChiSqDistRtFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator functionOperator, BondFunctions.Expression[] arguments, BondFunctions.Expression owner)
            : base(engine, functionOperator, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, arguments, owner)
        {
        }

        internal override bool IsArrayFunction()
        {
            return true;
        }

        /// <summary>
        /// Writes to target only when the count check passes; otherwise target is left as it was.
        /// </summary>
        internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
        {
            if (this.CheckCountExact(ref state, 2))
            {
                // x is passed unchanged, and only the degrees go through ChiSquare.Degrees.
                target.ᜁ(BondFunctions.ChiSquare.RightTail(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[0]), BondFunctions.ChiSquare.Degrees(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[1]))));
            }
        }

        /// <summary>
        /// Same frame protocol, with CheckCountExact against 2.
        /// </summary>
        internal override void PrepareOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
        {
            if (this.ᜐ() || state.HasRecalc())
            {
                if (this.CheckCountExact(ref state, 2))
                {
                    // Kept for RestoreArrayMode.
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
                        // Each argument is offered to ᜂ, since IsArgumentLazy is always true.
                        if (this.IsArgumentLazy(i) && this.ᜂ(ref state, argument, operand))
                        {
                            hasArray = true;
                        }
                    }
                    if (state.HasNoError())
                    {
                        if (hasArray)
                        {
                            // Array arguments start at the frame after the recorded index.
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
                        // Frame-filling errors reach target through ᜃ.
                        target.ᜃ(state.GetError());
                    }
                    // ᜆ receives the frame distance moved during the loop.
                    state.ᜆ(state.GetFrameIndex() - frameIndex);
                    state.RestoreArrayMode(savedFlag);
                    return;
                }
                // Reached only after a failed count check.
                target.ᜁ(ref state, state.GetError());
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

        /// <summary>
        /// x is read from the frame at index and the degrees from index + 1.
        /// </summary>
        internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
        {
            if (this.CheckCountExact(ref state, 2))
            {
                result.ᜁ(BondFunctions.ChiSquare.RightTail(ref state, BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index]), BondFunctions.ChiSquare.Degrees(ref state, BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index + 1]))));
            }
        }

        /// <summary>
        /// A wrong count hands the sink to state.ᜃ instead of writing a value.
        /// </summary>
        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
        {
            if (this.CheckCountExact(ref state, 2))
            {
                sink.ᜀ(ref state, BondFunctions.ChiSquare.RightTail(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[0]), BondFunctions.ChiSquare.Degrees(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[1]))));
            }
            else
            {
                state.ᜃ(ref sink);
            }
        }

        /// <summary>
        /// Returns 0.0 when the count check fails.
        /// </summary>
        internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
        {
            if (this.CheckCountExact(ref state, 2))
            {
                return BondFunctions.ChiSquare.RightTail(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[0]), BondFunctions.ChiSquare.Degrees(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[1])));
            }
            return 0.0;
        }
    }
    /// <summary>
    /// CHISQ.INV(probability, degrees): ChiSquare.Inverse, with the degrees through ChiSquare.Degrees first.
    /// </summary>
    internal class ChiSqInvFunction : BondFunctions.ArgumentEvaluator
    {
        /// <summary>
        /// Takes exactly 2 arguments, with the same constructor flags as the other function classes
        /// here.
        /// </summary>
        internal ChiSqInvFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator functionOperator, BondFunctions.Expression[] arguments, BondFunctions.Expression owner)
            : base(engine, functionOperator, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, arguments, owner)
        {
        }

        internal override bool IsArrayFunction()
        {
            return true;
        }

        /// <summary>
        /// target is written only when exactly 2 arguments are present.
        /// </summary>
        internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
        {
            if (this.CheckCountExact(ref state, 2))
            {
                // The probability is passed as evaluated, and the degrees first pass through
                // ChiSquare.Degrees.
                target.ᜁ(BondFunctions.ChiSquare.Inverse(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[0]), BondFunctions.ChiSquare.Degrees(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[1]))));
            }
        }

        /// <summary>
        /// Same frame protocol, with CheckCountExact against 2.
        /// </summary>
        internal override void PrepareOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
        {
            if (this.ᜐ() || state.HasRecalc())
            {
                if (this.CheckCountExact(ref state, 2))
                {
                    // Kept for RestoreArrayMode before return.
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
                        // IsArgumentLazy is always true, so ᜂ decides the branch.
                        if (this.IsArgumentLazy(i) && this.ᜂ(ref state, argument, operand))
                        {
                            hasArray = true;
                        }
                    }
                    if (state.HasNoError())
                    {
                        if (hasArray)
                        {
                            // Array arguments are applied from the first argument frame.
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
                        // Frame-filling errors reach target through ᜃ.
                        target.ᜃ(state.GetError());
                    }
                    // ᜆ receives how far the frame index moved.
                    state.ᜆ(state.GetFrameIndex() - frameIndex);
                    state.RestoreArrayMode(savedFlag);
                    return;
                }
                // Reached only after a failed count check.
                target.ᜁ(ref state, state.GetError());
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

        /// <summary>
        /// The probability is read from the frame at index and the degrees from index + 1.
        /// </summary>
        internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
        {
            if (this.CheckCountExact(ref state, 2))
            {
                result.ᜁ(BondFunctions.ChiSquare.Inverse(ref state, BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index]), BondFunctions.ChiSquare.Degrees(ref state, BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index + 1]))));
            }
        }

        /// <summary>
        /// A wrong count hands the sink to state.ᜃ.
        /// </summary>
        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
        {
            if (this.CheckCountExact(ref state, 2))
            {
                sink.ᜀ(ref state, BondFunctions.ChiSquare.Inverse(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[0]), BondFunctions.ChiSquare.Degrees(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[1]))));
            }
            else
            {
                state.ᜃ(ref sink);
            }
        }

        /// <summary>
        /// Returns 0.0 when the count check fails.
        /// </summary>
        internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
        {
            if (this.CheckCountExact(ref state, 2))
            {
                return BondFunctions.ChiSquare.Inverse(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[0]), BondFunctions.ChiSquare.Degrees(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[1])));
            }
            return 0.0;
        }
    }
    /// <summary>
    /// CHISQ.INV.RT(probability, degrees): ChiSquare.InverseRightTail, with the degrees through ChiSquare.Degrees first.
    /// </summary>
    internal class ChiSqInvRtFunction : BondFunctions.ArgumentEvaluator
    {
        /// <summary>
        /// Takes exactly 2 arguments, with the same constructor flags as the other function classes
        /// here.
        /// </summary>
        internal ChiSqInvRtFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator functionOperator, BondFunctions.Expression[] arguments, BondFunctions.Expression owner)
            : base(engine, functionOperator, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, arguments, owner)
        {
        }

        internal override bool IsArrayFunction()
        {
            return true;
        }

        /// <summary>
        /// target is written only when exactly 2 arguments are present.
        /// </summary>
        internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
        {
            if (this.CheckCountExact(ref state, 2))
            {
                // The degrees pass through ChiSquare.Degrees before ChiSquare.InverseRightTail
                // runs.
                target.ᜁ(BondFunctions.ChiSquare.InverseRightTail(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[0]), BondFunctions.ChiSquare.Degrees(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[1]))));
            }
        }

        /// <summary>
        /// Same frame protocol, with CheckCountExact against 2.
        /// </summary>
        internal override void PrepareOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
        {
            if (this.ᜐ() || state.HasRecalc())
            {
                if (this.CheckCountExact(ref state, 2))
                {
                    // Kept for RestoreArrayMode.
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
                        // Each argument is offered to ᜂ, since IsArgumentLazy is always true.
                        if (this.IsArgumentLazy(i) && this.ᜂ(ref state, argument, operand))
                        {
                            hasArray = true;
                        }
                    }
                    if (state.HasNoError())
                    {
                        if (hasArray)
                        {
                            // Array arguments are applied from the first argument frame.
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
                        // Frame-filling errors reach target through ᜃ.
                        target.ᜃ(state.GetError());
                    }
                    // ᜆ receives the frame distance moved during the loop.
                    state.ᜆ(state.GetFrameIndex() - frameIndex);
                    state.RestoreArrayMode(savedFlag);
                    return;
                }
                // Reached only after a failed count check.
                target.ᜁ(ref state, state.GetError());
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

        /// <summary>
        /// The probability is read from the frame at index and the degrees from index + 1.
        /// </summary>
        internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
        {
            if (this.CheckCountExact(ref state, 2))
            {
                result.ᜁ(BondFunctions.ChiSquare.InverseRightTail(ref state, BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index]), BondFunctions.ChiSquare.Degrees(ref state, BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index + 1]))));
            }
        }

        /// <summary>
        /// A wrong count hands the sink to state.ᜃ.
        /// </summary>
        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
        {
            if (this.CheckCountExact(ref state, 2))
            {
                sink.ᜀ(ref state, BondFunctions.ChiSquare.InverseRightTail(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[0]), BondFunctions.ChiSquare.Degrees(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[1]))));
            }
            else
            {
                state.ᜃ(ref sink);
            }
        }

        /// <summary>
        /// Returns 0.0 when the count check fails.
        /// </summary>
        internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
        {
            if (this.CheckCountExact(ref state, 2))
            {
                return BondFunctions.ChiSquare.InverseRightTail(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[0]), BondFunctions.ChiSquare.Degrees(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[1])));
            }
            return 0.0;
        }
    }
    internal partial class ChiSqTestFunction : BondFunctions.ArgumentEvaluator
    {
        /// <summary>
        /// Uses the same ᜈ and Deferred flags as the other function classes here.
        /// </summary>
        internal ChiSqTestFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator functionOperator, BondFunctions.Expression[] arguments, BondFunctions.Expression owner)
            : base(engine, functionOperator, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, arguments, owner)
        {
        }

        internal override bool IsArrayFunction()
        {
            return true;
        }
    }
    internal class BetaInvFunction : BondFunctions.ArgumentEvaluator
    {
        /// <summary>
        /// Takes 3 to 5 arguments: a probability, alpha, beta, and optional lower and upper bounds
        /// that default to 0.0 and 1.0.
        /// </summary>
        internal BetaInvFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator functionOperator, BondFunctions.Expression[] arguments, BondFunctions.Expression owner)
            : base(engine, functionOperator, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, arguments, owner)
        {
        }

        internal override bool IsArrayFunction()
        {
            return true;
        }

        /// <summary>
        /// Delegates to EvaluateAsDoubleValue, so target receives 0.0 after a failed count check.
        /// </summary>
        internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
        {
            target.ᜁ(this.EvaluateAsDoubleValue(ref state));
        }

        /// <summary>
        /// Reads from frames starting at index. The optional fourth and fifth frames are read only
        /// when ᜍ() is above 3 and above 4.
        /// </summary>
        internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
        {
            if (this.CheckCountRange(ref state, 3, 5))
            {
                // EvaluateCriteriaNumber receives 0.0 for the fourth frame and 1.0 for the fifth,
                // the same values used when those arguments are absent.
                result.ᜁ(this.ComputeBetaInverse(ref state, BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index]), BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index + 1]), BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index + 2]), (this.ᜍ() > 3) ? BondFunctions.EvaluateCriteriaNumber(ref state, state.GetFrames()[index + 3], 0.0) : 0.0, (this.ᜍ() > 4) ? BondFunctions.EvaluateCriteriaNumber(ref state, state.GetFrames()[index + 4], 1.0) : 1.0));
            }
        }

        /// <summary>
        /// Same frame protocol as BetaDistFunction, with CheckCountRange from 3 to 5.
        /// </summary>
        internal override void PrepareOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
        {
            if (this.ᜐ() || state.HasRecalc())
            {
                if (this.CheckCountRange(ref state, 3, 5))
                {
                    // Kept so RestoreArrayMode can reset it on every exit from the array branch.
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
                        // IsArgumentLazy is true for every index, so ᜂ alone sets hasArray.
                        if (this.IsArgumentLazy(i) && this.ᜂ(ref state, argument, operand))
                        {
                            hasArray = true;
                        }
                    }
                    if (state.HasNoError())
                    {
                        if (hasArray)
                        {
                            // Array arguments are applied from the first argument frame, and
                            // target takes its value from that frame.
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
                        // Frame-filling errors reach target through ᜃ.
                        target.ᜃ(state.GetError());
                    }
                    // ᜆ receives the frame distance moved during the loop.
                    state.ᜆ(state.GetFrameIndex() - frameIndex);
                    state.RestoreArrayMode(savedFlag);
                    return;
                }
                // Reached only after a failed count check.
                target.ᜁ(ref state, state.GetError());
            }
            else
            {
                this.Evaluate(ref state, target);
            }
        }

        /// <summary>
        /// Every argument index is lazy.
        /// </summary>
        internal override bool IsArgumentLazy(int index)
        {
            return true;
        }

        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
        {
            if (this.CheckCountRange(ref state, 3, 5))
            {
                // The optional bounds use EvaluateDoubleWithDefault with 0.0 and 1.0, matching the
                // literals used when the arguments are missing.
                sink.ᜀ(ref state, this.ComputeBetaInverse(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[0]), BondFunctions.EvaluateDouble(ref state, this.epd[1]), BondFunctions.EvaluateDouble(ref state, this.epd[2]), (this.ᜍ() > 3) ? BondFunctions.EvaluateDoubleWithDefault(ref state, this.epd[3], 0.0) : 0.0, (this.ᜍ() > 4) ? BondFunctions.EvaluateDoubleWithDefault(ref state, this.epd[4], 1.0) : 1.0));
            }
            else
            {
                // A wrong count hands the sink to state.ᜃ.
                state.ᜃ(ref sink);
            }
        }

        internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
        {
            if (this.CheckCountRange(ref state, 3, 5))
            {
                // Same arguments as EvaluateAsRecord, returned directly. 0.0 below stands for a
                // failed count check.
                return this.ComputeBetaInverse(ref state, BondFunctions.EvaluateDouble(ref state, this.epd[0]), BondFunctions.EvaluateDouble(ref state, this.epd[1]), BondFunctions.EvaluateDouble(ref state, this.epd[2]), (this.ᜍ() > 3) ? BondFunctions.EvaluateDoubleWithDefault(ref state, this.epd[3], 0.0) : 0.0, (this.ᜍ() > 4) ? BondFunctions.EvaluateDoubleWithDefault(ref state, this.epd[4], 1.0) : 1.0);
            }
            return 0.0;
        }

        /// <summary>
        /// The loop runs at most once; every exit except the two returns leads to #NUM!.
        /// Non-positive or NaN alpha or beta skip the loop and give #NUM!.
        /// </summary>
        private double ComputeBetaInverse(ref CalculationEngine.EvalState state, double probability, double alpha, double beta, double lower, double upper)
        {
            while ((alpha > 0.0) && (beta > 0.0))
            {
                // The bounds are tested only when ᜍ() is not 3. With exactly 3 arguments they keep
                // their defaults 0.0 and 1.0.
                if ((this.ᜍ() != 3) && (upper <= lower))
                {
                    break;
                }
                // The negated comparisons also send a NaN probability to #NUM!, along with any
                // value outside 0 to 1.
                if (!(probability >= 0.0) || !(probability <= 1.0))
                {
                    break;
                }
                // BetaDistributionMath.ᜂ's result is scaled by the bound width and shifted by
                // lower. For example, 0.25 with lower 2 and upper 6 gives 0.25 × 4 + 2 = 3.
                double value = (BetaDistributionMath.ᜂ(probability, alpha, beta) * (upper - lower)) + lower;
                double magnitude = System.Math.Abs(value);
                // Infinity or NaN exceeds or fails the largest finite double test and breaks to
                // #NUM!.
                if (!(magnitude <= 1.7976931348623157E+308))
                {
                    break;
                }
                // Magnitudes at or above the smallest positive normal double are returned as they
                // are.
                if (magnitude >= 2.2250738585072014E-308)
                {
                    return value;
                }
                // Nonzero values smaller than the smallest normal double come back as exactly 0.0.
                return 0.0;
            }
            // Every break out of the loop, and any failed alpha or beta test, ends here with #NUM!
            // in state.
            state.SetError(SpreadsheetGear.ValueError.Num);
            return 0.0;
        }
    }
}
