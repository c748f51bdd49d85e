internal partial class BondFunctions
{
    internal partial class ImExpFunction : BondFunctions.ArgumentEvaluator
    {
        /// <summary>
        /// Runs the single argument through StoreResult into a scratch operand's elt buffer. That
        /// buffer goes to the sink unless state.fra() is true afterwards, in which case state.ᜃ
        /// receives the sink instead. Every one-argument complex function below has this shape;
        /// only the private Store helper differs.
        /// </summary>
        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
        {
            // With any argument count other than one, the else branch passes the sink to state.ᜃ
            // and epd is never read.
            if (this.CheckCountExact(ref state, 1))
            {
                BondFunctions.OperandValue value = default(BondFunctions.OperandValue);
                // The argument is read into an OperandValue before any slot is taken, so
                // evaluating epd[0] happens outside the state.ᝀ()/state.frn() bracket below.
                value.ᜀ(ref state, this.epd[0]);
                // state.ᝀ() comes before state.ᜍ(), and the state.frn() after the sink is written
                // closes this bracket on both outcomes of the fra() test.
                state.ᝀ();
                BondFunctions.Operand operand = state.ᜍ();
                // emb() is called on the fetched operand before StoreResult writes into its elt
                // buffer.
                operand.emb();
                this.StoreResult(ref state, value, ref operand.elt);
                // fra() is tested only after the result has been written, so the sink is routed to
                // state.ᜃ even if the trouble arose while reading the argument or computing the
                // result.
                if (!state.fra())
                {
                    state.ᜀ(ref sink, ref operand.elt);
                }
                else
                {
                    state.ᜃ(ref sink);
                }
                // This is reached from both branches of the fra() test, so the slot taken above is
                // released whether or not a value went to the sink.
                state.frn();
            }
            else
            {
                state.ᜃ(ref sink);
            }
        }
        /// <summary>
        /// Writes the result straight into a caller-supplied buffer, so no scratch slot is
        /// bracketed. On a wrong argument count nothing happens at all: no error call and no write.
        /// </summary>
        internal override void ApplyReferenceResult(ref CalculationEngine.EvalState state, ref CharBuffer buffer)
        {
            if (this.CheckCountExact(ref state, 1))
            {
                BondFunctions.OperandValue value = default(BondFunctions.OperandValue);
                value.ᜀ(ref state, this.epd[0]);
                this.StoreResult(ref state, value, ref buffer);
            }
        }
        /// <summary>
        /// Both entry points end here, so a change to this transform affects both. value is both
        /// the receiver of value.ᜂ and its argument, and value.ᜀ then writes the outcome into
        /// buffer.
        /// </summary>
        private void StoreResult(ref CalculationEngine.EvalState state, BondFunctions.OperandValue value, ref CharBuffer buffer)
        {
            value.ᜂ(value);
            value.ᜀ(ref state, ref buffer);
        }
    }

    /// <summary>
    /// Follows the same pattern as the class above and adds Evaluate and EvaluateAt, so there are
    /// four entry points that all end in StoreReferenceResult.
    /// </summary>
    internal class ImLnFunction : BondFunctions.ArgumentEvaluator
    {
        /// <summary>
        /// Forwards everything to the base and fixes the flag pair ᜉ | ᜏ, which every
        /// complex-valued function in this file uses. ImRealFunction and NumericFunction pass
        /// CellFormats | ᜏ instead.
        /// </summary>
        internal ImLnFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator kind, BondFunctions.Expression[] arguments, BondFunctions.Expression source) : base(engine, kind, BondFunctions.FunctionFlags.ᜉ | BondFunctions.FunctionFlags.ᜏ, arguments, source)
        {
        }
        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
        {
            if (this.CheckCountExact(ref state, 1))
            {
                BondFunctions.OperandValue value = default(BondFunctions.OperandValue);
                value.ᜀ(ref state, this.epd[0]);
                state.ᝀ();
                BondFunctions.Operand operand = state.ᜍ();
                operand.emb();
                // The operand fetched after state.ᝀ() receives the result in its elt buffer; the
                // sink reads from that same buffer on the next step.
                this.StoreReferenceResult(ref state, value, ref operand.elt);
                if (!state.fra())
                {
                    state.ᜀ(ref sink, ref operand.elt);
                }
                else
                {
                    state.ᜃ(ref sink);
                }
                state.frn();
            }
            else
            {
                state.ᜃ(ref sink);
            }
        }
        internal override void ApplyReferenceResult(ref CalculationEngine.EvalState state, ref CharBuffer buffer)
        {
            if (this.CheckCountExact(ref state, 1))
            {
                BondFunctions.OperandValue value = default(BondFunctions.OperandValue);
                value.ᜀ(ref state, this.epd[0]);
                this.StoreReferenceResult(ref state, value, ref buffer);
            }
        }
        /// <summary>
        /// Applies value.ᜃ to the argument and writes the outcome into buffer. Every entry point of
        /// this class reaches the result through this helper.
        /// </summary>
        private void StoreReferenceResult(ref CalculationEngine.EvalState state, BondFunctions.OperandValue value, ref CharBuffer buffer)
        {
            value.ᜃ(value);
            value.ᜀ(ref state, ref buffer);
        }
        /// <summary>
        /// Evaluates epd[0] and writes into the caller's result operand. There is no sink and this
        /// method makes no fra() test, so it leaves the outcome to whatever the caller does next.
        /// </summary>
        internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
        {
            if (this.CheckCountExact(ref state, 1))
            {
                BondFunctions.OperandValue value = default(BondFunctions.OperandValue);
                value.ᜀ(ref state, this.epd[0]);
                // emb() prepares result before its elt buffer is written, matching the order used
                // on the scratch operand in EvaluateAsRecord.
                result.emb();
                this.StoreReferenceResult(ref state, value, ref result.elt);
            }
        }
        /// <summary>
        /// Reads the argument from state.ᜨ()[firstIndex], an entry the caller has already filled,
        /// instead of evaluating epd[0]. firstIndex is therefore the position of this function's
        /// first argument in that list, and no slot is taken or released.
        /// </summary>
        internal override void EvaluateAt(ref CalculationEngine.EvalState state, int firstIndex, BondFunctions.NumericResult result)
        {
            if (this.CheckCountExact(ref state, 1))
            {
                BondFunctions.OperandValue value = default(BondFunctions.OperandValue);
                value.ᜀ(ref state, state.ᜨ()[firstIndex]);
                result.emb();
                this.StoreReferenceResult(ref state, value, ref result.elt);
            }
        }
    }

    /// <summary>
    /// Same four entry points and slot bracket as ImLnFunction; only the transform in
    /// StoreDeltaResult differs.
    /// </summary>
    internal class DeltaUnaryFunction : BondFunctions.ArgumentEvaluator
    {
        internal DeltaUnaryFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator kind, BondFunctions.Expression[] arguments, BondFunctions.Expression source) : base(engine, kind, BondFunctions.FunctionFlags.ᜉ | BondFunctions.FunctionFlags.ᜏ, arguments, source)
        {
        }
        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
        {
            if (this.CheckCountExact(ref state, 1))
            {
                BondFunctions.OperandValue value = default(BondFunctions.OperandValue);
                value.ᜀ(ref state, this.epd[0]);
                state.ᝀ();
                BondFunctions.Operand operand = state.ᜍ();
                operand.emb();
                // The result is written into the scratch operand's own buffer, so the sink call
                // that follows reads exactly what StoreDeltaResult produced.
                this.StoreDeltaResult(ref state, value, ref operand.elt);
                if (!state.fra())
                {
                    state.ᜀ(ref sink, ref operand.elt);
                }
                else
                {
                    state.ᜃ(ref sink);
                }
                state.frn();
            }
            else
            {
                state.ᜃ(ref sink);
            }
        }
        /// <summary>
        /// Uses the caller's buffer, so this path has no slot, no fra() test and no error call when
        /// the count check fails.
        /// </summary>
        internal override void ApplyReferenceResult(ref CalculationEngine.EvalState state, ref CharBuffer buffer)
        {
            if (this.CheckCountExact(ref state, 1))
            {
                BondFunctions.OperandValue value = default(BondFunctions.OperandValue);
                value.ᜀ(ref state, this.epd[0]);
                this.StoreDeltaResult(ref state, value, ref buffer);
            }
        }
        /// <summary>
        /// Applies value.ᜄ to the argument and writes the outcome into buffer. All four entry
        /// points of this class end here.
        /// </summary>
        private void StoreDeltaResult(ref CalculationEngine.EvalState state, BondFunctions.OperandValue value, ref CharBuffer buffer)
        {
            value.ᜄ(value);
            value.ᜀ(ref state, ref buffer);
        }
        internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
        {
            if (this.CheckCountExact(ref state, 1))
            {
                BondFunctions.OperandValue value = default(BondFunctions.OperandValue);
                value.ᜀ(ref state, this.epd[0]);
                result.emb();
                this.StoreDeltaResult(ref state, value, ref result.elt);
            }
        }
        /// <summary>
        /// Like the other EvaluateAt overrides, this takes the argument already placed at
        /// firstIndex instead of evaluating epd[0].
        /// </summary>
        internal override void EvaluateAt(ref CalculationEngine.EvalState state, int firstIndex, BondFunctions.NumericResult result)
        {
            if (this.CheckCountExact(ref state, 1))
            {
                BondFunctions.OperandValue value = default(BondFunctions.OperandValue);
                value.ᜀ(ref state, state.ᜨ()[firstIndex]);
                result.emb();
                this.StoreDeltaResult(ref state, value, ref result.elt);
            }
        }
    }

    /// <summary>
    /// Same structure as ImLnFunction, with StoreShiftResult as the common end point.
    /// </summary>
    internal class ImLog2Function : BondFunctions.ArgumentEvaluator
    {
        internal ImLog2Function(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator kind, BondFunctions.Expression[] arguments, BondFunctions.Expression source) : base(engine, kind, BondFunctions.FunctionFlags.ᜉ | BondFunctions.FunctionFlags.ᜏ, arguments, source)
        {
        }
        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
        {
            if (this.CheckCountExact(ref state, 1))
            {
                BondFunctions.OperandValue value = default(BondFunctions.OperandValue);
                value.ᜀ(ref state, this.epd[0]);
                state.ᝀ();
                BondFunctions.Operand operand = state.ᜍ();
                // StoreShiftResult writes into operand.elt here, and operand is then handed to the
                // sink or skipped depending on state.fra().
                this.StoreShiftResult(ref state, value, ref operand.elt);
                if (!state.fra())
                {
                    state.ᜀ(ref sink, ref operand.elt);
                }
                else
                {
                    state.ᜃ(ref sink);
                }
                state.frn();
            }
            else
            {
                state.ᜃ(ref sink);
            }
        }
        internal override void ApplyReferenceResult(ref CalculationEngine.EvalState state, ref CharBuffer buffer)
        {
            if (this.CheckCountExact(ref state, 1))
            {
                BondFunctions.OperandValue value = default(BondFunctions.OperandValue);
                value.ᜀ(ref state, this.epd[0]);
                this.StoreShiftResult(ref state, value, ref buffer);
            }
        }
        /// <summary>
        /// Applies value.ᜅ to the argument and writes the outcome into buffer.
        /// </summary>
        private void StoreShiftResult(ref CalculationEngine.EvalState state, BondFunctions.OperandValue value, ref CharBuffer buffer)
        {
            value.ᜅ(value);
            value.ᜀ(ref state, ref buffer);
        }
        internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
        {
            if (this.CheckCountExact(ref state, 1))
            {
                BondFunctions.OperandValue value = default(BondFunctions.OperandValue);
                value.ᜀ(ref state, this.epd[0]);
                result.emb();
                this.StoreShiftResult(ref state, value, ref result.elt);
            }
        }
        /// <summary>
        /// The argument comes from the pre-filled entry at firstIndex; emb() runs on result before
        /// the helper writes into it.
        /// </summary>
        internal override void EvaluateAt(ref CalculationEngine.EvalState state, int firstIndex, BondFunctions.NumericResult result)
        {
            if (this.CheckCountExact(ref state, 1))
            {
                BondFunctions.OperandValue value = default(BondFunctions.OperandValue);
                value.ᜀ(ref state, state.ᜨ()[firstIndex]);
                result.emb();
                this.StoreShiftResult(ref state, value, ref result.elt);
            }
        }
    }

    /// <summary>
    /// Takes exactly two arguments: one read as an OperandValue, and one read as a plain double
    /// that StoreScaledResult receives as exponent.
    /// </summary>
    internal class ImPowerFunction : BondFunctions.ArgumentEvaluator
    {
        internal ImPowerFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator kind, BondFunctions.Expression[] arguments, BondFunctions.Expression source) : base(engine, kind, BondFunctions.FunctionFlags.ᜉ | BondFunctions.FunctionFlags.ᜏ, arguments, source)
        {
        }
        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
        {
            // CheckCountExact with 2 rejects one or three arguments alike; the else branch then
            // sends the sink to state.ᜃ.
            if (this.CheckCountExact(ref state, 2))
            {
                BondFunctions.OperandValue value = default(BondFunctions.OperandValue);
                value.ᜀ(ref state, this.epd[0]);
                // The second argument goes through ReadNumber and yields a double, while the first
                // keeps the OperandValue form. Both are read before the slot bracket opens.
                double exponent = this.ReadNumber(ref state, this.epd[1]);
                state.ᝀ();
                BondFunctions.Operand operand = state.ᜍ();
                this.StoreScaledResult(ref state, value, exponent, ref operand.elt);
                if (!state.fra())
                {
                    state.ᜀ(ref sink, ref operand.elt);
                }
                else
                {
                    state.ᜃ(ref sink);
                }
                state.frn();
            }
            else
            {
                state.ᜃ(ref sink);
            }
        }
        internal override void ApplyReferenceResult(ref CalculationEngine.EvalState state, ref CharBuffer buffer)
        {
            if (this.CheckCountExact(ref state, 2))
            {
                BondFunctions.OperandValue value = default(BondFunctions.OperandValue);
                value.ᜀ(ref state, this.epd[0]);
                double exponent = this.ReadNumber(ref state, this.epd[1]);
                this.StoreScaledResult(ref state, value, exponent, ref buffer);
            }
        }
        /// <summary>
        /// The value.ᜀ overload taking a double combines the argument with exponent. The overload
        /// taking ref state and ref buffer then writes the combined value out.
        /// </summary>
        private void StoreScaledResult(ref CalculationEngine.EvalState state, BondFunctions.OperandValue value, double exponent, ref CharBuffer buffer)
        {
            value.ᜀ(value, exponent);
            value.ᜀ(ref state, ref buffer);
        }
        internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
        {
            if (this.CheckCountExact(ref state, 2))
            {
                BondFunctions.OperandValue value = default(BondFunctions.OperandValue);
                value.ᜀ(ref state, this.epd[0]);
                double exponent = this.ReadNumber(ref state, this.epd[1]);
                result.emb();
                this.StoreScaledResult(ref state, value, exponent, ref result.elt);
            }
        }
        /// <summary>
        /// Both arguments are taken from pre-filled entries, with the exponent directly after the
        /// first at firstIndex + 1.
        /// </summary>
        internal override void EvaluateAt(ref CalculationEngine.EvalState state, int firstIndex, BondFunctions.NumericResult result)
        {
            if (this.CheckCountExact(ref state, 2))
            {
                BondFunctions.OperandValue value = default(BondFunctions.OperandValue);
                value.ᜀ(ref state, state.ᜨ()[firstIndex]);
                // This path reads the exponent with ReadNumberValue, while the other entry points
                // call ReadNumber on epd[1].
                double exponent = this.ReadNumberValue(ref state, state.ᜨ()[firstIndex + 1]);
                result.emb();
                this.StoreScaledResult(ref state, value, exponent, ref result.elt);
            }
        }
    }

    /// <summary>
    /// Accepts a variable number of arguments, evaluates each into its own slot, and folds them
    /// through AccumulateSum.
    /// </summary>
    internal class ImProductFunction : BondFunctions.ArgumentEvaluator
    {
        internal ImProductFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator kind, BondFunctions.Expression[] arguments, BondFunctions.Expression source) : base(engine, kind, BondFunctions.FunctionFlags.ᜉ | BondFunctions.FunctionFlags.ᜏ, arguments, source)
        {
        }
        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
        {
            // Argument counts between 1 and 255 pass; for example, three arguments pass, and the
            // else branch handles any count the check rejects.
            if (this.CheckCountRange(ref state, 1, 255))
            {
                // stackBase holds state.ᜫ() from before any argument is evaluated. The argument
                // entries are located from it, and the final cleanup is computed from it.
                int stackBase = state.ᜫ();
                // Each pass takes a new slot, with state.ᝀ() followed by state.ᜍ(), and fills it
                // from epd[i]. The slots come in argument order, which is the order AccumulateSum
                // reads them in.
                for (int i = 0; i < this.ᜍ() ; i = i + 1)
                {
                    state.ᝀ();
                    BondFunctions.Operand operand = state.ᜍ();
                    // When epd[i].emx() is true, the argument is handled with PrepareOperand
                    // instead of Evaluate. Either way, the slot taken for this pass is filled.
                    if (this.epd[i].emx())
                    {
                        this.epd[i].PrepareOperand(ref state, operand);
                    }
                    else
                    {
                        this.epd[i].Evaluate(ref state, operand);
                    }
                }
                // A further slot, taken after all argument slots, receives the result so that
                // writing it cannot overwrite an argument entry before the fold has read it.
                state.ᝀ();
                BondFunctions.Operand product = state.ᜍ();
                product.emb();
                // The fold reads from stackBase + 1 onward, one entry per argument. With stackBase
                // 10 and three arguments, it reads indices 11, 12 and 13.
                this.AccumulateSum(ref state, stackBase + 1, ref product.elt);
                if (!state.fra())
                {
                    state.ᜀ(ref sink, ref product.elt);
                }
                else
                {
                    state.ᜃ(ref sink);
                }
                // state.ᜆ receives state.ᜫ() - stackBase, computed after every slot, including the
                // result slot, has been taken. This takes the place of the single frn() used by
                // the one-argument functions, and it runs after either fra() branch.
                state.ᜆ(state.ᜫ() - stackBase);
            }
            else
            {
                state.ᜃ(ref sink);
            }
        }
        internal override void ApplyReferenceResult(ref CalculationEngine.EvalState state, ref CharBuffer buffer)
        {
            if (this.CheckCountRange(ref state, 1, 255))
            {
                int stackBase = state.ᜫ();
                for (int i = 0; i < this.ᜍ() ; i = i + 1)
                {
                    state.ᝀ();
                    BondFunctions.Operand operand = state.ᜍ();
                    if (this.epd[i].emx())
                    {
                        this.epd[i].PrepareOperand(ref state, operand);
                    }
                    else
                    {
                        this.epd[i].Evaluate(ref state, operand);
                    }
                }
                // The result goes into the caller's buffer, so no result slot follows the argument
                // slots; the cleanup below covers the argument slots only.
                this.AccumulateSum(ref state, stackBase + 1, ref buffer);
                state.ᜆ(state.ᜫ() - stackBase);
            }
        }
        /// <summary>
        /// Folds the arguments left to right. total starts as OperandValue(1.0, 0.0, 0), and each
        /// item is combined with it by the static OperandValue.ᜂ, whose return value replaces
        /// total. With a single argument, the result is ᜂ applied to that start value and the
        /// argument. item is reused, refilled by item.ᜀ on each pass.
        /// </summary>
        private void AccumulateSum(ref CalculationEngine.EvalState state, int firstIndex, ref CharBuffer buffer)
        {
            BondFunctions.OperandValue total = new BondFunctions.OperandValue(1.0d,0.0d,0);
            BondFunctions.OperandValue item = new BondFunctions.OperandValue();
            for (int i = 0; i < this.ᜍ() ; i = i + 1)
            {
                item.ᜀ(ref state, state.ᜨ()[firstIndex + i]);
                total = BondFunctions.OperandValue.ᜂ(total, item);
            }
            // Only the final total is written to buffer; intermediate values never leave this
            // method.
            total.ᜀ(ref state, ref buffer);
        }
        internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
        {
            if (this.CheckCountRange(ref state, 1, 255))
            {
                int stackBase = state.ᜫ();
                for (int i = 0; i < this.ᜍ() ; i = i + 1)
                {
                    state.ᝀ();
                    BondFunctions.Operand operand = state.ᜍ();
                    if (this.epd[i].emx())
                    {
                        this.epd[i].PrepareOperand(ref state, operand);
                    }
                    else
                    {
                        this.epd[i].Evaluate(ref state, operand);
                    }
                }
                result.emb();
                this.AccumulateSum(ref state, stackBase + 1, ref result.elt);
                state.ᜆ(state.ᜫ() - stackBase);
            }
        }
        /// <summary>
        /// The arguments are already in state.ᜨ() from firstIndex on, so the fold reads them there
        /// directly, with no slots and no state.ᜆ cleanup. The count check still runs first.
        /// </summary>
        internal override void EvaluateAt(ref CalculationEngine.EvalState state, int firstIndex, BondFunctions.NumericResult result)
        {
            if (this.CheckCountRange(ref state, 1, 255))
            {
                result.emb();
                this.AccumulateSum(ref state, firstIndex, ref result.elt);
            }
        }
    }

    /// <summary>
    /// Produces a plain double instead of writing a buffer, which is why it overrides
    /// EvaluateAsDoubleValue and passes the flag CellFormats rather than ᜉ.
    /// </summary>
    internal class ImRealFunction : BondFunctions.ArgumentEvaluator
    {
        internal ImRealFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator kind, BondFunctions.Expression[] arguments, BondFunctions.Expression source) : base(engine, kind, BondFunctions.FunctionFlags.CellFormats | BondFunctions.FunctionFlags.ᜏ, arguments, source)
        {
        }
        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
        {
            if (this.CheckCountExact(ref state, 1))
            {
                BondFunctions.OperandValue value = default(BondFunctions.OperandValue);
                value.ᜀ(ref state, this.epd[0]);
                // The double from ReadValue goes to sink.ᜀ directly, so no scratch slot or frn()
                // bracket is needed.
                if (!state.fra())
                {
                    sink.ᜀ(ref state, this.ReadValue(ref state, value));
                }
                else
                {
                    state.ᜃ(ref sink);
                }
            }
            else
            {
                state.ᜃ(ref sink);
            }
        }
        /// <summary>
        /// On a wrong argument count, it returns 0d without reading epd.
        /// </summary>
        internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
        {
            if (this.CheckCountExact(ref state, 1))
            {
                BondFunctions.OperandValue value = default(BondFunctions.OperandValue);
                value.ᜀ(ref state, this.epd[0]);
                return this.ReadValue(ref state, value);
            }
            return 0d;
        }

        /// <summary>
        /// Every double produced by this class passes through here: value.ᜀ() yields a number from
        /// the OperandValue, and state.ᜇ is applied to it before it is returned.
        /// </summary>
        private double ReadValue(ref CalculationEngine.EvalState state, BondFunctions.OperandValue value)
        {
            return state.ᜇ(value.ᜀ());
        }

        /// <summary>
        /// Delegates to EvaluateAsDoubleValue and stores the double with result.ᜁ, so a wrong
        /// argument count stores 0.
        /// </summary>
        internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
        {
            result.ᜁ(this.EvaluateAsDoubleValue(ref state));
        }
        internal override void EvaluateAt(ref CalculationEngine.EvalState state, int firstIndex, BondFunctions.NumericResult result)
        {
            if (this.CheckCountExact(ref state, 1))
            {
                BondFunctions.OperandValue value = default(BondFunctions.OperandValue);
                value.ᜀ(ref state, state.ᜨ()[firstIndex]);
                if (!state.fra())
                {
                    // When state.fra() is true, nothing is stored and result stays as the caller
                    // supplied it.
                    result.ᜁ(this.ReadValue(ref state, value));
                }
            }
        }
    }

    /// <summary>
    /// Same one-argument pattern as ImLnFunction, ending in StoreTransformResult.
    /// </summary>
    internal class ImSinFunction : BondFunctions.ArgumentEvaluator
    {
        internal ImSinFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator kind, BondFunctions.Expression[] arguments, BondFunctions.Expression source) : base(engine, kind, BondFunctions.FunctionFlags.ᜉ | BondFunctions.FunctionFlags.ᜏ, arguments, source)
        {
        }
        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
        {
            if (this.CheckCountExact(ref state, 1))
            {
                BondFunctions.OperandValue value = default(BondFunctions.OperandValue);
                value.ᜀ(ref state, this.epd[0]);
                state.ᝀ();
                BondFunctions.Operand operand = state.ᜍ();
                operand.emb();
                this.StoreTransformResult(ref state, value, ref operand.elt);
                if (!state.fra())
                {
                    state.ᜀ(ref sink, ref operand.elt);
                }
                else
                {
                    state.ᜃ(ref sink);
                }
                state.frn();
            }
            else
            {
                state.ᜃ(ref sink);
            }
        }
        internal override void ApplyReferenceResult(ref CalculationEngine.EvalState state, ref CharBuffer buffer)
        {
            if (this.CheckCountExact(ref state, 1))
            {
                BondFunctions.OperandValue value = default(BondFunctions.OperandValue);
                value.ᜀ(ref state, this.epd[0]);
                this.StoreTransformResult(ref state, value, ref buffer);
            }
        }
        /// <summary>
        /// Applies value.ᜆ to the argument and writes the outcome into buffer.
        /// </summary>
        private void StoreTransformResult(ref CalculationEngine.EvalState state, BondFunctions.OperandValue value, ref CharBuffer buffer)
        {
            value.ᜆ(value);
            value.ᜀ(ref state, ref buffer);
        }
        internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
        {
            if (this.CheckCountExact(ref state, 1))
            {
                BondFunctions.OperandValue value = default(BondFunctions.OperandValue);
                value.ᜀ(ref state, this.epd[0]);
                result.emb();
                this.StoreTransformResult(ref state, value, ref result.elt);
            }
        }
        internal override void EvaluateAt(ref CalculationEngine.EvalState state, int firstIndex, BondFunctions.NumericResult result)
        {
            if (this.CheckCountExact(ref state, 1))
            {
                BondFunctions.OperandValue value = default(BondFunctions.OperandValue);
                value.ᜀ(ref state, state.ᜨ()[firstIndex]);
                result.emb();
                this.StoreTransformResult(ref state, value, ref result.elt);
            }
        }
    }

    /// <summary>
    /// Same one-argument pattern, ending in StoreReciprocalResult.
    /// </summary>
    internal class ImSqrtFunction : BondFunctions.ArgumentEvaluator
    {
        internal ImSqrtFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator kind, BondFunctions.Expression[] arguments, BondFunctions.Expression source) : base(engine, kind, BondFunctions.FunctionFlags.ᜉ | BondFunctions.FunctionFlags.ᜏ, arguments, source)
        {
        }
        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
        {
            if (this.CheckCountExact(ref state, 1))
            {
                BondFunctions.OperandValue value = default(BondFunctions.OperandValue);
                value.ᜀ(ref state, this.epd[0]);
                state.ᝀ();
                BondFunctions.Operand operand = state.ᜍ();
                this.StoreReciprocalResult(ref state, value, ref operand.elt);
                if (!state.fra())
                {
                    state.ᜀ(ref sink, ref operand.elt);
                }
                else
                {
                    state.ᜃ(ref sink);
                }
                state.frn();
            }
            else
            {
                state.ᜃ(ref sink);
            }
        }
        internal override void ApplyReferenceResult(ref CalculationEngine.EvalState state, ref CharBuffer buffer)
        {
            if (this.CheckCountExact(ref state, 1))
            {
                BondFunctions.OperandValue value = default(BondFunctions.OperandValue);
                value.ᜀ(ref state, this.epd[0]);
                this.StoreReciprocalResult(ref state, value, ref buffer);
            }
        }
        /// <summary>
        /// Applies value.ᜇ to the argument and writes the outcome into buffer.
        /// </summary>
        private void StoreReciprocalResult(ref CalculationEngine.EvalState state, BondFunctions.OperandValue value, ref CharBuffer buffer)
        {
            value.ᜇ(value);
            value.ᜀ(ref state, ref buffer);
        }
        internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
        {
            if (this.CheckCountExact(ref state, 1))
            {
                BondFunctions.OperandValue value = default(BondFunctions.OperandValue);
                value.ᜀ(ref state, this.epd[0]);
                result.emb();
                this.StoreReciprocalResult(ref state, value, ref result.elt);
            }
        }
        internal override void EvaluateAt(ref CalculationEngine.EvalState state, int firstIndex, BondFunctions.NumericResult result)
        {
            if (this.CheckCountExact(ref state, 1))
            {
                BondFunctions.OperandValue value = default(BondFunctions.OperandValue);
                value.ᜀ(ref state, state.ᜨ()[firstIndex]);
                result.emb();
                this.StoreReciprocalResult(ref state, value, ref result.elt);
            }
        }
    }

    /// <summary>
    /// Combines two OperandValue arguments into one result with the static OperandValue.ᜀ. There
    /// are four entry points, as in the one-argument classes.
    /// </summary>
    internal class BinaryOperandFunction : BondFunctions.ArgumentEvaluator
    {
        internal BinaryOperandFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator kind, BondFunctions.Expression[] arguments, BondFunctions.Expression source) : base(engine, kind, BondFunctions.FunctionFlags.ᜉ | BondFunctions.FunctionFlags.ᜏ, arguments, source)
        {
        }
        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
        {
            if (this.CheckCountExact(ref state, 2))
            {
                BondFunctions.OperandValue left = default(BondFunctions.OperandValue);
                // left always comes from epd[0] and right from epd[1], and both are read before
                // any slot is taken.
                left.ᜀ(ref state, this.epd[0]);
                BondFunctions.OperandValue right = default(BondFunctions.OperandValue);
                right.ᜀ(ref state, this.epd[1]);
                state.ᝀ();
                BondFunctions.Operand operand = state.ᜍ();
                this.StoreBinaryResult(ref state, left, right, ref operand.elt);
                if (!state.fra())
                {
                    state.ᜀ(ref sink, ref operand.elt);
                }
                else
                {
                    state.ᜃ(ref sink);
                }
                state.frn();
            }
            else
            {
                state.ᜃ(ref sink);
            }
        }
        internal override void ApplyReferenceResult(ref CalculationEngine.EvalState state, ref CharBuffer buffer)
        {
            if (this.CheckCountExact(ref state, 2))
            {
                BondFunctions.OperandValue left = default(BondFunctions.OperandValue);
                left.ᜀ(ref state, this.epd[0]);
                BondFunctions.OperandValue right = default(BondFunctions.OperandValue);
                right.ᜀ(ref state, this.epd[1]);
                this.StoreBinaryResult(ref state, left, right, ref buffer);
            }
        }
        /// <summary>
        /// The static two-argument OperandValue.ᜀ returns a new value that replaces left, and that
        /// value is what gets written. right is only read. Swapping the two arguments swaps their
        /// positions in the call.
        /// </summary>
        private void StoreBinaryResult(ref CalculationEngine.EvalState state, BondFunctions.OperandValue left, BondFunctions.OperandValue right, ref CharBuffer buffer)
        {
            left = BondFunctions.OperandValue.ᜀ(left, right);
            left.ᜀ(ref state, ref buffer);
        }
        internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
        {
            if (this.CheckCountExact(ref state, 2))
            {
                BondFunctions.OperandValue left = default(BondFunctions.OperandValue);
                left.ᜀ(ref state, this.epd[0]);
                BondFunctions.OperandValue right = default(BondFunctions.OperandValue);
                right.ᜀ(ref state, this.epd[1]);
                result.emb();
                this.StoreBinaryResult(ref state, left, right, ref result.elt);
            }
        }
        /// <summary>
        /// The two operands come from consecutive pre-filled entries, firstIndex and firstIndex +
        /// 1.
        /// </summary>
        internal override void EvaluateAt(ref CalculationEngine.EvalState state, int firstIndex, BondFunctions.NumericResult result)
        {
            if (this.CheckCountExact(ref state, 2))
            {
                BondFunctions.OperandValue left = default(BondFunctions.OperandValue);
                left.ᜀ(ref state, state.ᜨ()[firstIndex]);
                BondFunctions.OperandValue right = default(BondFunctions.OperandValue);
                right.ᜀ(ref state, state.ᜨ()[firstIndex + 1]);
                result.emb();
                this.StoreBinaryResult(ref state, left, right, ref result.elt);
            }
        }
    }

    /// <summary>
    /// Same variadic structure as ImProductFunction, with its own fold in AccumulateExtreme.
    /// </summary>
    internal class ImSumFunction : BondFunctions.ArgumentEvaluator
    {
        internal ImSumFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator kind, BondFunctions.Expression[] arguments, BondFunctions.Expression source) : base(engine, kind, BondFunctions.FunctionFlags.ᜉ | BondFunctions.FunctionFlags.ᜏ, arguments, source)
        {
        }
        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
        {
            if (this.CheckCountRange(ref state, 1, 255))
            {
                int stackBase = state.ᜫ();
                for (int i = 0; i < this.ᜍ() ; i = i + 1)
                {
                    state.ᝀ();
                    BondFunctions.Operand operand = state.ᜍ();
                    if (this.epd[i].emx())
                    {
                        this.epd[i].PrepareOperand(ref state, operand);
                    }
                    else
                    {
                        this.epd[i].Evaluate(ref state, operand);
                    }
                }
                state.ᝀ();
                BondFunctions.Operand total = state.ᜍ();
                // Reads the argument entries from stackBase + 1 onward, as in ImProductFunction,
                // and writes into the slot taken just above.
                this.AccumulateExtreme(ref state, stackBase + 1, ref total.elt);
                if (!state.fra())
                {
                    state.ᜀ(ref sink, ref total.elt);
                }
                else
                {
                    state.ᜃ(ref sink);
                }
                // Releases everything opened since stackBase, including the result slot, after
                // either fra() branch.
                state.ᜆ(state.ᜫ() - stackBase);
            }
            else
            {
                state.ᜃ(ref sink);
            }
        }
        internal override void ApplyReferenceResult(ref CalculationEngine.EvalState state, ref CharBuffer buffer)
        {
            if (this.CheckCountRange(ref state, 1, 255))
            {
                int stackBase = state.ᜫ();
                for (int i = 0; i < this.ᜍ() ; i = i + 1)
                {
                    state.ᝀ();
                    BondFunctions.Operand operand = state.ᜍ();
                    if (this.epd[i].emx())
                    {
                        this.epd[i].PrepareOperand(ref state, operand);
                    }
                    else
                    {
                        this.epd[i].Evaluate(ref state, operand);
                    }
                }
                this.AccumulateExtreme(ref state, stackBase + 1, ref buffer);
                state.ᜆ(state.ᜫ() - stackBase);
            }
        }
        /// <summary>
        /// Same left-to-right fold as AccumulateSum in ImProductFunction, but total starts at
        /// OperandValue(0.0, 0.0, 0) and each step uses the static OperandValue.ᜁ. With one
        /// argument, the result is ᜁ applied to the zero start value and that argument.
        /// </summary>
        private void AccumulateExtreme(ref CalculationEngine.EvalState state, int firstIndex, ref CharBuffer buffer)
        {
            BondFunctions.OperandValue total = new BondFunctions.OperandValue(0.0d,0.0d,0);
            BondFunctions.OperandValue item = new BondFunctions.OperandValue();
            for (int i = 0; i < this.ᜍ() ; i = i + 1)
            {
                item.ᜀ(ref state, state.ᜨ()[firstIndex + i]);
                total = BondFunctions.OperandValue.ᜁ(total, item);
            }
            total.ᜀ(ref state, ref buffer);
        }
        internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
        {
            if (this.CheckCountRange(ref state, 1, 255))
            {
                int stackBase = state.ᜫ();
                for (int i = 0; i < this.ᜍ() ; i = i + 1)
                {
                    state.ᝀ();
                    BondFunctions.Operand operand = state.ᜍ();
                    if (this.epd[i].emx())
                    {
                        this.epd[i].PrepareOperand(ref state, operand);
                    }
                    else
                    {
                        this.epd[i].Evaluate(ref state, operand);
                    }
                }
                result.emb();
                this.AccumulateExtreme(ref state, stackBase + 1, ref result.elt);
                state.ᜆ(state.ᜫ() - stackBase);
            }
        }
        internal override void EvaluateAt(ref CalculationEngine.EvalState state, int firstIndex, BondFunctions.NumericResult result)
        {
            if (this.CheckCountRange(ref state, 1, 255))
            {
                result.emb();
                this.AccumulateExtreme(ref state, firstIndex, ref result.elt);
            }
        }
    }

    /// <summary>
    /// Base for one-argument functions whose result is a double. Each subclass supplies only
    /// ComputeValue, and the four entry points here handle argument checks, slots and error
    /// routing.
    /// </summary>
    internal abstract class NumericFunction : BondFunctions.ArgumentEvaluator
    {
        internal NumericFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator kind, BondFunctions.Expression[] arguments, BondFunctions.Expression source) : base(engine, kind, BondFunctions.FunctionFlags.CellFormats | BondFunctions.FunctionFlags.ᜏ, arguments, source)
        {
        }
        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
        {
            if (this.CheckCountExact(ref state, 1))
            {
                // An argument whose emx() is true is rejected before any slot is taken. The Value
                // error is set on state and the sink goes to state.ᜃ, so the early return needs no
                // frn().
                if (this.epd[0].emx())
                {
                    state.ᜀ(global::SpreadsheetGear.ValueError.Value);
                    state.ᜃ(ref sink);
                    return;
                }
                state.ᝀ();
                BondFunctions.Operand operand = state.ᜍ();
                this.epd[0].Evaluate(ref state, operand);
                if (!state.fra())
                {
                    // ComputeValue reads the evaluated slot, and its double goes straight to the
                    // sink.
                    sink.ᜀ(ref state, this.ComputeValue(ref state, operand));
                }
                else
                {
                    state.ᜃ(ref sink);
                }
                state.frn();
            }
            else
            {
                state.ᜃ(ref sink);
            }
        }

        /// <summary>
        /// Implemented by subclasses such as Bin2DecFunction. The operand it receives has already
        /// been evaluated, or, in EvaluateAt, passed through ᜑ.
        /// </summary>
        internal abstract double ComputeValue(ref CalculationEngine.EvalState state, BondFunctions.Operand operand);
        /// <summary>
        /// Returns 0d both on a wrong count and after the Value error is set. frn() runs only in
        /// the branch that took a slot, and only after ComputeValue has read that slot.
        /// </summary>
        internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
        {
            if (this.CheckCountExact(ref state, 1))
            {
                if (this.epd[0].emx())
                {
                    state.ᜀ(global::SpreadsheetGear.ValueError.Value);
                }
                else
                {
                    state.ᝀ();
                    BondFunctions.Operand operand = state.ᜍ();
                    this.epd[0].Evaluate(ref state, operand);
                    double result = this.ComputeValue(ref state, operand);
                    state.frn();
                    return result;
                }
            }
            return 0d;
        }
        /// <summary>
        /// Stores the double from EvaluateAsDoubleValue, so both the error cases and a wrong count
        /// store 0.
        /// </summary>
        internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
        {
            result.ᜁ(this.EvaluateAsDoubleValue(ref state));
        }
        /// <summary>
        /// Uses the pre-filled operand at firstIndex and calls operand.ᜑ(ref state) on it.
        /// ComputeValue runs only if fra() is false afterwards; otherwise result is left untouched.
        /// </summary>
        internal override void EvaluateAt(ref CalculationEngine.EvalState state, int firstIndex, BondFunctions.NumericResult result)
        {
            if (this.CheckCountExact(ref state, 1))
            {
                BondFunctions.Operand operand = state.ᜨ()[firstIndex];
                operand.ᜑ(ref state);
                if (!state.fra())
                {
                    result.ᜁ(this.ComputeValue(ref state, operand));
                }
            }
        }
    }

    internal class Bin2DecFunction : BondFunctions.NumericFunction
    {
        internal Bin2DecFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator kind, BondFunctions.Expression[] arguments, BondFunctions.Expression source) : base(engine, kind, arguments, source)
        {
        }
        /// <summary>
        /// Calls BaseConverter.ParseBase with 2, -512L and 511L (the last two span 1024 values),
        /// then applies state.ᜇ to the result before returning it, as ImRealFunction does.
        /// </summary>
        internal override double ComputeValue(ref CalculationEngine.EvalState state, BondFunctions.Operand operand)
        {
            return state.ᜇ(BondFunctions.BaseConverter.ParseBase(ref state, operand, 2, -512L, 511L));
        }
    }

    /// <summary>
    /// Base for conversions that take a value plus an optional second argument read as an int,
    /// called places, which defaults to 0. Subclasses write their result into a buffer through
    /// ComputeValueWith.
    /// </summary>
    internal abstract class ConversionFunction : BondFunctions.ArgumentEvaluator
    {
        /// <summary>
        /// Receives the evaluated first argument, the places count (0 when only one argument was
        /// given), and the buffer to fill.
        /// </summary>
        internal abstract void ComputeValueWith(ref CalculationEngine.EvalState state, BondFunctions.Operand operand, int places, ref CharBuffer buffer);
        internal ConversionFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator kind, BondFunctions.Expression[] arguments, BondFunctions.Expression source) : base(engine, kind, BondFunctions.FunctionFlags.ᜉ | BondFunctions.FunctionFlags.ᜏ, arguments, source)
        {
        }
        internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
        {
            if (this.CheckCountRange(ref state, 1, 2))
            {
                // The this.ᜍ() == 2 test comes first, and && short-circuits, so epd[1].emx() is
                // evaluated only when that test holds.
                if (this.epd[0].emx() || (this.ᜍ() == 2 && this.epd[1].emx()))
                {
                    state.ᜀ(global::SpreadsheetGear.ValueError.Value);
                    state.ᜃ(ref sink);
                }
                else
                {
                    state.ᝀ();
                    BondFunctions.Operand operand = state.ᜍ();
                    // places stays 0 with a single argument. In this method, ReadInt reads the
                    // second argument before the first is evaluated.
                    int places = 0;
                    if (this.ᜍ() == 2)
                    {
                        places = this.ReadInt(ref state, this.epd[1]);
                    }
                    this.epd[0].Evaluate(ref state, operand);
                    // The evaluated operand and its own elt buffer are passed together, so the
                    // result is written into the slot the argument occupied, and the sink then
                    // reads it from there.
                    this.ComputeValueWith(ref state, operand, places, ref operand.elt);
                    if (!state.fra())
                    {
                        state.ᜀ(ref sink, ref operand.elt);
                    }
                    else
                    {
                        state.ᜃ(ref sink);
                    }
                    state.frn();
                }
            }
            else
            {
                state.ᜃ(ref sink);
            }
        }
        /// <summary>
        /// Unlike EvaluateAsRecord, this evaluates the first argument before reading places, and it
        /// writes to the caller's buffer. On the Value-error path it takes no slot.
        /// </summary>
        internal override void ApplyReferenceResult(ref CalculationEngine.EvalState state, ref CharBuffer buffer)
        {
            if (this.CheckCountRange(ref state, 1, 2))
            {
                if (this.epd[0].emx() || (this.ᜍ() == 2 && this.epd[1].emx()))
                {
                    state.ᜀ(global::SpreadsheetGear.ValueError.Value);
                }
                else
                {
                    state.ᝀ();
                    BondFunctions.Operand operand = state.ᜍ();
                    this.epd[0].Evaluate(ref state, operand);
                    int places = 0;
                    if (this.ᜍ() == 2)
                    {
                        places = this.ReadInt(ref state, this.epd[1]);
                    }
                    this.ComputeValueWith(ref state, operand, places, ref buffer);
                    state.frn();
                }
            }
        }
        /// <summary>
        /// Evaluates epd[0] straight into result, calls result.ᜑ, then writes the conversion
        /// outcome back into result.elt. result.emd() runs only if fra() is false afterwards.
        /// </summary>
        internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
        {
            if (this.CheckCountRange(ref state, 1, 2))
            {
                if (this.epd[0].emx() || (this.ᜍ() == 2 && this.epd[1].emx()))
                {
                    state.ᜀ(global::SpreadsheetGear.ValueError.Value);
                }
                else
                {
                    this.epd[0].Evaluate(ref state, result);
                    result.ᜑ(ref state);
                    int places = 0;
                    if (this.ᜍ() == 2)
                    {
                        places = this.ReadInt(ref state, this.epd[1]);
                    }
                    this.ComputeValueWith(ref state, result, places, ref result.elt);
                    if (!state.fra())
                    {
                        result.emd();
                    }
                }
            }
        }
        /// <summary>
        /// Works on the pre-filled entries at firstIndex and firstIndex + 1. The emx() screening
        /// done by the other three entry points is not part of this path.
        /// </summary>
        internal override void EvaluateAt(ref CalculationEngine.EvalState state, int firstIndex, BondFunctions.NumericResult result)
        {
            if (this.CheckCountRange(ref state, 1, 2))
            {
                BondFunctions.Operand operand = state.ᜨ()[firstIndex];
                operand.ᜑ(ref state);
                int places = 0;
                if (this.ᜍ() == 2)
                {
                    // The int cast truncates toward zero, so 3.9 becomes 3 and -1.5 becomes -1.
                    places = (int)this.ReadNumberStrict(ref state, state.ᜨ()[firstIndex + 1]);
                }
                result.emb();
                this.ComputeValueWith(ref state, operand, places, ref result.elt);
            }
        }
    }

    internal partial class BaseConverter : BondFunctions.ConversionFunction
    {
        /// <summary>
        /// Forwards to ConversionFunction, which fixes the flags ᜉ | ᜏ. Bin2DecFunction also uses
        /// this class, through its static ParseBase.
        /// </summary>
        internal BaseConverter(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator kind, BondFunctions.Expression[] arguments, BondFunctions.Expression source) : base(engine, kind, arguments, source)
        {
        }
    }
}
