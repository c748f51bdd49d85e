using System;
using SpreadsheetGear;

internal partial class BondFunctions {
    internal sealed partial class ArrayAggregateFunction : BondFunctions.ArrayFormula {
        internal override void AccumulateMinOfArray(ref FormulaDecoder.ReferenceBuilder state, double[] values, int valuesIndex, int valuesCount) {
            double minValue = state.evaluatedValue.gel;
            // ᜏ == 0 means no value has been seen yet. The first element seeds the minimum instead
            // of the 0.0 that EnterMinScope leaves in gel. For example, 5 and 3 give 3, not 0.
            if (state.evaluatedValue.ᜏ == 0) {
                state.evaluatedValue.ᜏ = 1;
                minValue = values[valuesIndex++];
                valuesCount--;
            }
            for (int i = 0; i < valuesCount; i++) {
                double value = values[valuesIndex + i];
                if (value < minValue) {
                    minValue = value;
                }
            }
            state.evaluatedValue.gel = minValue;
        }
        internal override void AccumulateMinOfCells(ref FormulaDecoder.ReferenceBuilder state, BiffSheet.CellResult[] values, int valuesIndex, int valuesCount) {
            double minValue = state.evaluatedValue.gel;
            if (state.evaluatedValue.ᜏ == 0) {
                state.evaluatedValue.ᜏ = 1;
                minValue = values[valuesIndex++].fou();
                valuesCount--;
            }
            for (int i = 0; i < valuesCount; i++) {
                double value = values[valuesIndex + i].fou();
                if (value < minValue) {
                    minValue = value;
                }
            }
            state.evaluatedValue.gel = minValue;
        }
        internal override void AccumulateMinOfValue(ref FormulaDecoder.ReferenceBuilder state, double value) {
            if (state.evaluatedValue.ᜏ != 0) {
                if (value < state.evaluatedValue.gel) {
                    state.evaluatedValue.gel = value;
                    return;
                }
            } else {
                state.evaluatedValue.ᜏ = 1;
                state.evaluatedValue.gel = value;
            }
        }
        internal override void AccumulateMinOfZero(ref FormulaDecoder.ReferenceBuilder state) {
            if (state.evaluatedValue.ᜏ != 0) {
                if (0.0 < state.evaluatedValue.gel) {
                    state.evaluatedValue.gel = 0.0;
                    return;
                }
            } else {
                state.evaluatedValue.ᜏ = 1;
            }
        }
        internal override void EvaluateMin(ref FormulaDecoder.ReferenceBuilder state, BondFunctions.ArgumentRange iterator) {
            this.EnterMinScope(ref state, false);
            ((BondFunctions.ResultSink)iterator).ᜁ(state.accumulator);
        }
        internal override void EvaluateMinArray(ref FormulaDecoder.ReferenceBuilder state, BondFunctions.ArgumentRange iterator) {
            this.EnterMinScope(ref state, true);
            ((BondFunctions.ResultSink)iterator).ᜁ(state.accumulator);
        }
        internal override void EvaluateMinReference(ref FormulaDecoder.ReferenceBuilder state, ref BiffSheet.CellResult result) {
            this.EnterMinScope(ref state, false);
            result.ᜏ(ref state);
        }
        internal override double EvaluateMinValue(ref FormulaDecoder.ReferenceBuilder state) {
            this.EnterMinScope(ref state, false);
            return state.accumulator;
        }
        internal override void EvaluateMinLazy(ref FormulaDecoder.ReferenceBuilder state) {
            BondFunctions.ArgumentDescriptor savedNode = state.evaluatedValue.gey;
            BondFunctions.FrameStack.FrameKind savedKind = state.evaluatedValue.gfb;
            double savedValue = state.evaluatedValue.gel;
            int savedCount = state.evaluatedValue.ᜏ;
            // State is only touched, and so only restored, when ᜂ succeeds.
            if (this.ᜂ(ref state, true)) {
                state.evaluatedValue.gel = 0.0;
                state.evaluatedValue.ᜏ = 0;
                // The frame kind depends only on whether gml is 363.
                state.evaluatedValue.gfb = (BondFunctions.FrameStack.FrameKind)((gml != 363) ? 0 : 1);
                state.evaluatedValue.gey = this;
                this.ᜁ(ref state, 1);
                ((BondFunctions.ResultSink)state.ResultCell()).ᜁ(state.evaluatedValue.gel);
                state.evaluatedValue.gel = savedValue;
                state.evaluatedValue.ᜏ = savedCount;
                state.evaluatedValue.gfb = savedKind;
                state.evaluatedValue.gey = savedNode;
            }
        }
        /// <summary>
        /// Saves and restores the shared gel/ᜏ/gfb/gey so a nested aggregate does not disturb an
        /// outer one. The result is published in state.accumulator before gel is restored. If
        /// nothing was accumulated, ᜏ stays 0 and the result is the 0.0 written here.
        /// </summary>
        private void EnterMinScope(ref FormulaDecoder.ReferenceBuilder state, bool bWorksheetReferencesOnly) {
            BondFunctions.ArgumentDescriptor savedNode = state.evaluatedValue.gey;
            BondFunctions.FrameStack.FrameKind savedKind = state.evaluatedValue.gfb;
            double savedValue = state.evaluatedValue.gel;
            int savedCount = state.evaluatedValue.ᜏ;
            state.evaluatedValue.gel = 0.0;
            state.evaluatedValue.ᜏ = 0;
            state.evaluatedValue.gfb = (BondFunctions.FrameStack.FrameKind)((gml != 363) ? 0 : 1);
            state.evaluatedValue.gey = this;
            if (!bWorksheetReferencesOnly) {
                for (int i = 0; i < this.ᜍ(); i++) {
                    gmk[i].EvaluateAndStore(ref state);
                }
            } else {
                this.ᜀ(ref state, true, 1, false);
            }
            state.accumulator = state.evaluatedValue.gel;
            state.evaluatedValue.gel = savedValue;
            state.evaluatedValue.ᜏ = savedCount;
            state.evaluatedValue.gfb = savedKind;
            state.evaluatedValue.gey = savedNode;
        }
    }
    internal sealed class ReferenceLookupFunction : BondFunctions.SingleArgFormula {
        internal ReferenceLookupFunction(BondFunctions.ArgumentContext.FunctionDef fp, BondFunctions.ArgumentDescriptor ptg) : base(fp, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.ᜏ, ptg) {
        }
        internal override int FunctionId() => 163;
        internal override void EvaluateLookup(ref FormulaDecoder.ReferenceBuilder state, BondFunctions.ArgumentRange target) {
            gmn.ᢱ(ref state, target);
            this.ApplyLookup(ref state, target);
        }
        internal override void EvaluateLookupArray(ref FormulaDecoder.ReferenceBuilder state, BondFunctions.ArgumentRange target) {
            gmn.Compile(ref state, target);
            this.ApplyLookup(ref state, target);
        }
        internal override void EvaluateLookupLazy(ref FormulaDecoder.ReferenceBuilder state) {
            if (this.ᜂ(ref state, true)) {
                this.ApplyLookup(ref state, state.ResultCell());
            }
        }
        private void ApplyLookup(ref FormulaDecoder.ReferenceBuilder state, BondFunctions.ArgumentRange target) {
            if (state.IsOk()) {
                target.ᜍ(ref state);
                if (state.IsOk()) {
                    RangeShape shape = target.ᜑ();
                    // Only a shape whose ᜈ() equals its ᜀ() gets a value. Anything else gets the
                    // Value error.
                    if (shape.ᜈ() == shape.ᜀ()) {
                        int iWritePos;
                        shape.ᜀ((RangeShape.alq)null, out iWritePos);
                        ((BondFunctions.ResultSink)target).ᜀ(ref state, shape.ᜅ(iWritePos));
                        return;
                    }
                    ((BondFunctions.ResultSink)target).ᜁ(ref state, SpreadsheetGear.ValueError.Value);
                }
            }
        }
    }
    internal sealed class ReferenceRankFunction : BondFunctions.SingleArgFormula {
        internal ReferenceRankFunction(BondFunctions.ArgumentContext.FunctionDef fp, BondFunctions.ArgumentDescriptor ptg) : base(fp, BondFunctions.FunctionFlags.ᜏ, ptg) {
        }
        internal override int FunctionId() => 164;
        internal override void EvaluateRank(ref FormulaDecoder.ReferenceBuilder state, BondFunctions.ArgumentRange target) {
            gmn.ᢱ(ref state, target);
            this.ApplyRank(ref state, target);
        }
        internal override void EvaluateRankArray(ref FormulaDecoder.ReferenceBuilder state, BondFunctions.ArgumentRange target) {
            gmn.Compile(ref state, target);
            this.ApplyRank(ref state, target);
        }
        internal override void EvaluateRankLazy(ref FormulaDecoder.ReferenceBuilder state) {
            if (this.ᜂ(ref state, true)) {
                this.ApplyRank(ref state, state.ResultCell());
            }
        }
        internal override void RegisterRank(FormulaDecoder decoder) => this.RegisterChild(decoder, BondFunctions.FunctionFlags.ᜏ, gmn);
        private void ApplyRank(ref FormulaDecoder.ReferenceBuilder state, BondFunctions.ArgumentRange target) {
            if (state.IsOk()) {
                target.ᜍ(ref state);
                if (state.IsOk()) {
                    RangeShape shape = target.ᜑ();
                    int iMaxLength = shape.ᜀ();
                    // Both scratch shapes are sized from iMaxLength, so the square check must come
                    // first. disp and ranked are returned to referenceGraph only after target.ᜀ
                    // has consumed ranked.
                    if (shape.ᜈ() == iMaxLength) {
                        int iPos;
                        RangeShape.alq disp = state.referenceGraph.ᜂ(iMaxLength);
                        shape.ᜀ(disp, out iPos);
                        RangeShape ranked = state.referenceGraph.ᜀ(iMaxLength, iMaxLength);
                        shape.ᜀ(disp, ranked);
                        target.ᜀ(ref state, ranked);
                        state.referenceGraph.ᜀ(ranked);
                        state.referenceGraph.ᜀ(disp);
                        return;
                    }
                    ((BondFunctions.ResultSink)target).ᜁ(ref state, SpreadsheetGear.ValueError.Value);
                }
            }
        }
    }
    internal sealed class RateFunction : BondFunctions.ArrayFormula {
        internal RateFunction(BondFunctions.ArgumentContext.FunctionDef fp, BondFunctions.ArgumentDescriptor[] arguments) : base(fp, arguments, 61) {
        }
        internal override void AccumulateRateOfArray(ref FormulaDecoder.ReferenceBuilder state, double[] values, int valuesIndex, int valuesCount) {
            double num = state.evaluatedValue.gen;
            double num2 = state.evaluatedValue.geo;
            double num3 = state.evaluatedValue.gep;
            double num4 = state.evaluatedValue.geq;
            // Each flow is discounted by the factor reached at its own position. Positive flows
            // use gen, which shrinks by gel (reinvest rate + 1) each period. Zero and negative
            // flows use geo, which shrinks by gem (finance rate + 1). For example, reinvest rate
            // 0.1 and flows 0, 110 add 110/1.1 = 100 to gep.
            for (int i = 0; i < valuesCount; i++) {
                double num5 = values[valuesIndex + i];
                if (num5 > 0.0) {
                    num3 += num5 * num;
                } else {
                    num4 += num5 * num2;
                }
                num /= state.evaluatedValue.gel;
                num2 /= state.evaluatedValue.gem;
            }
            state.evaluatedValue.gen = num;
            state.evaluatedValue.geo = num2;
            state.evaluatedValue.gep = num3;
            state.evaluatedValue.geq = num4;
            state.evaluatedValue.ᜏ += valuesCount;
        }
        internal override void AccumulateRateOfCells(ref FormulaDecoder.ReferenceBuilder state, BiffSheet.CellResult[] values, int valuesIndex, int valuesCount) {
            double num = state.evaluatedValue.gen;
            double num2 = state.evaluatedValue.geo;
            double num3 = state.evaluatedValue.gep;
            double num4 = state.evaluatedValue.geq;
            for (int i = 0; i < valuesCount; i++) {
                double num5 = values[valuesIndex + i].fou();
                if (num5 > 0.0) {
                    num3 += num5 * num;
                } else {
                    num4 += num5 * num2;
                }
                num /= state.evaluatedValue.gel;
                num2 /= state.evaluatedValue.gem;
            }
            state.evaluatedValue.gen = num;
            state.evaluatedValue.geo = num2;
            state.evaluatedValue.gep = num3;
            state.evaluatedValue.geq = num4;
            state.evaluatedValue.ᜏ += valuesCount;
        }
        internal override void AccumulateRateOfValue(ref FormulaDecoder.ReferenceBuilder state, double value) {
            if (value > 0.0) {
                state.evaluatedValue.gep = value * state.evaluatedValue.gen + state.evaluatedValue.gep;
            } else {
                state.evaluatedValue.geq = value * state.evaluatedValue.geo + state.evaluatedValue.geq;
            }
            state.evaluatedValue.gen /= state.evaluatedValue.gel;
            state.evaluatedValue.geo /= state.evaluatedValue.gem;
            state.evaluatedValue.ᜏ++;
        }
        /// <summary>
        /// A zero cell contributes nothing but still advances both discount factors and the period
        /// count. Without this, the flows after it would be discounted one period too little.
        /// </summary>
        internal override void AccumulateRateOfZero(ref FormulaDecoder.ReferenceBuilder state) {
            state.evaluatedValue.gen /= state.evaluatedValue.gel;
            state.evaluatedValue.geo /= state.evaluatedValue.gem;
            state.evaluatedValue.ᜏ++;
        }
        internal override void EvaluateRate(ref FormulaDecoder.ReferenceBuilder state, BondFunctions.ArgumentRange target) {
            this.ComputeRate(ref state);
            ((BondFunctions.ResultSink)target).ᜁ(state.accumulator);
        }
        internal override void EvaluateRateAt(ref FormulaDecoder.ReferenceBuilder state, int position, BondFunctions.ResultSink destination) {
            // The three slots are the flow range, the finance rate and the reinvest rate, in that
            // order. ComputeRateWithArguments adds 1 to them into gem and gel respectively, so
            // swapping them swaps the two rates.
            this.ComputeRateWithArguments(ref state, state.Values()[position], state.Values()[position + 1].ᜎ(ref state), state.Values()[position + 2].ᜎ(ref state));
            destination.ᜁ(state.accumulator);
        }
        internal override void EvaluateRateReference(ref FormulaDecoder.ReferenceBuilder state, ref BiffSheet.CellResult result) {
            this.ComputeRate(ref state);
            result.ᜏ(ref state);
        }
        internal override double EvaluateRateValue(ref FormulaDecoder.ReferenceBuilder state) {
            this.ComputeRate(ref state);
            return state.accumulator;
        }
        /// <summary>
        /// Argument 0 is the flow range, evaluated into a result cell rather than read as a double.
        /// </summary>
        internal override bool IsRateArgumentSet(int index) => index != 0;
        private void ComputeRate(ref FormulaDecoder.ReferenceBuilder state) {
            state.hql();
            BondFunctions.ArgumentRange cell = state.ResultCell();
            gmk[0].ᢱ(ref state, cell);
            this.ComputeRateWithArguments(ref state, cell, gmk[1].GetDouble(ref state), gmk[2].GetDouble(ref state));
            state.hqh();
        }
        private void ComputeRateWithArguments(ref FormulaDecoder.ReferenceBuilder state, BondFunctions.ArgumentRange values, double financeRate, double reinvestRate) {
            // Every evaluatedValue field used for accumulation is saved here and restored at the
            // end. This lets a nested evaluation run inside another accumulator's argument walk
            // without corrupting its running totals. The result leaves through state.accumulator
            // because gel and the rest are put back.
            BondFunctions.ArgumentDescriptor savedNode = state.evaluatedValue.gey;
            BondFunctions.FrameStack.FrameKind savedKind = state.evaluatedValue.gfb;
            double gel = state.evaluatedValue.gel;
            double gem = state.evaluatedValue.gem;
            double gen = state.evaluatedValue.gen;
            double geo = state.evaluatedValue.geo;
            double gep = state.evaluatedValue.gep;
            double geq = state.evaluatedValue.geq;
            int savedCount = state.evaluatedValue.ᜏ;
            state.evaluatedValue.gfb = BondFunctions.FrameStack.FrameKind.ᜀ;
            state.evaluatedValue.gey = this;
            state.evaluatedValue.gel = reinvestRate + 1.0;
            state.evaluatedValue.gem = financeRate + 1.0;
            bool divideByZero = true;
            // When ᜬ holds no flows are read at all. The result is a Value error if ᜪ fails,
            // otherwise the Div0 error below.
            if (values.ᜬ()) {
                if (!values.ᜪ()) {
                    state.Error(SpreadsheetGear.ValueError.Value);
                    divideByZero = false;
                }
            } else if (state.evaluatedValue.gel != 0.0 && state.evaluatedValue.gem != 0.0) {
                state.evaluatedValue.gen = (state.evaluatedValue.geo = 1.0);
                state.evaluatedValue.gep = (state.evaluatedValue.geq = 0.0);
                state.evaluatedValue.ᜏ = 0;
                int iRows = 1;
                int iCols = 1;
                values.ᜀ(ref iRows, ref iCols);
                if (iRows == 1 || iCols == 1) {
                    values.ᜇ(ref state);
                } else {
                    state.hql();
                    BondFunctions.ArgumentRange cell = state.ResultCell();
                    // Cells are walked row by row so each cell gets the discount for its position
                    // in that order. Only cells for which ᜪ holds reach state.ᜎ, while the cells
                    // skipped still take no period.
                    for (int i = 0; i < iRows; i++) {
                        for (int j = 0; j < iCols; j++) {
                            values.ᜀ(ref state, i, j, (BondFunctions.ResultSink)cell);
                            if (cell.ᜪ()) {
                                state.ᜎ(cell.gkb);
                            }
                        }
                    }
                    state.hqh();
                }
                if (state.evaluatedValue.geq != 0.0 && state.evaluatedValue.ᜏ > 1) {
                    // The ratio -gep/geq is positive because geq only ever collects non-positive
                    // flows. The exponent 1/(ᜏ - 1) uses the period count, so ᜏ must be above 1
                    // (checked just before) to avoid dividing by zero. For example, flows -100,
                    // 60, 60 at both rates 0 give gep = 120, geq = -100 and ᜏ = 3.
                    state.accumulator = DoubleBits.ᜁ(-state.evaluatedValue.gep / state.evaluatedValue.geq * DoubleBits.ᜁ(state.evaluatedValue.gel, (double)(state.evaluatedValue.ᜏ - 1)), 1.0 / (state.evaluatedValue.ᜏ - 1)) - 1.0;
                    state.ᜬ();
                    divideByZero = false;
                }
            }
            if (divideByZero) {
                state.Error(SpreadsheetGear.ValueError.Div0);
                state.accumulator = 0.0;
            }
            state.evaluatedValue.ᜏ = savedCount;
            state.evaluatedValue.gel = gel;
            state.evaluatedValue.gem = gem;
            state.evaluatedValue.gen = gen;
            state.evaluatedValue.geo = geo;
            state.evaluatedValue.gep = gep;
            state.evaluatedValue.geq = geq;
            state.evaluatedValue.gfb = savedKind;
            state.evaluatedValue.gey = savedNode;
        }
    }
    internal sealed class PairwiseOperatorFunction : BondFunctions.BinaryFormula {
        internal PairwiseOperatorFunction(BondFunctions.ArgumentContext.FunctionDef fp, BondFunctions.ArgumentDescriptor ptg, BondFunctions.ArgumentDescriptor ptg2) : base(fp, BondFunctions.FunctionFlags.ᜏ, ptg, ptg2) {
        }
        internal override int FunctionId() => 165;
        internal override void EvaluatePairwise(ref FormulaDecoder.ReferenceBuilder state, BondFunctions.ArgumentRange target) {
            gmq.ᢱ(ref state, target);
            // The right operand is evaluated into a scratch result cell bracketed by hql and hqh.
            // The left operand writes directly to target.
            state.hql();
            BondFunctions.ArgumentRange cell = state.ResultCell();
            gmr.ᢱ(ref state, cell);
            this.ApplyPairwise(ref state, target, cell);
            state.hqh();
        }
        internal override void EvaluatePairwiseArray(ref FormulaDecoder.ReferenceBuilder state, BondFunctions.ArgumentRange target) {
            gmq.Compile(ref state, target);
            state.hql();
            BondFunctions.ArgumentRange cell = state.ResultCell();
            gmr.Compile(ref state, cell);
            this.ApplyPairwise(ref state, target, cell);
            state.hqh();
        }
        internal override void EvaluatePairwiseLazy(ref FormulaDecoder.ReferenceBuilder state) {
            if (this.ᜂ(ref state, true)) {
                // In lazy evaluation the right operand's result sits in the slot just after the
                // result index.
                this.ApplyPairwise(ref state, state.ResultCell(), state.Values()[state.ResultIndex() + 1]);
            }
        }
        internal override void RegisterPairwise(FormulaDecoder decoder) => this.RegisterChildren(decoder, BondFunctions.FunctionFlags.ᜏ, gmq, gmr);
        private void ApplyPairwise(ref FormulaDecoder.ReferenceBuilder state, BondFunctions.ArgumentRange left, BondFunctions.ArgumentRange right) {
            if (!state.IsOk()) {
                return;
            }
            left.ᜌ(ref state);
            if (!state.IsOk()) {
                return;
            }
            right.ᜌ(ref state);
            if (!state.IsOk()) {
                return;
            }
            RangeShape leftShape = left.ᜄ();
            RangeShape rightShape = right.ᜄ();
            // leftShape.ᜀ() must equal rightShape.ᜈ(). The product is sized leftShape.ᜈ() by
            // rightShape.ᜀ().
            if (leftShape.ᜀ() != rightShape.ᜈ()) {
                ((BondFunctions.ResultSink)left).ᜁ(ref state, SpreadsheetGear.ValueError.Value);
                return;
            }
            RangeShape product = state.referenceGraph.ᜀ(leftShape.ᜈ(), rightShape.ᜀ());
            // disposeA records whether leftShape is a buffer allocated here. When ᜅ holds, the
            // shape is adjusted in place by icj and is not returned to referenceGraph.
            bool disposeA = false;
            if (leftShape.ᜅ()) {
                leftShape.icj();
            } else {
                // The copy is allocated with the dimensions swapped relative to leftShape and
                // released right after the product is formed.
                RangeShape copy = state.referenceGraph.ᜀ(leftShape.ᜀ(), leftShape.ᜈ());
                copy.ᜂ(leftShape);
                leftShape = copy;
                disposeA = true;
            }
            product.ᜁ(leftShape, rightShape);
            if (disposeA) {
                state.referenceGraph.ᜀ(leftShape);
            }
            // product goes back to referenceGraph only after target.ᜀ has used it.
            left.ᜀ(ref state, product);
            state.referenceGraph.ᜀ(product);
        }
    }
    internal sealed class PowerFunction2 : BondFunctions.BinaryFormula {
        internal PowerFunction2(BondFunctions.ArgumentContext.FunctionDef fp, BondFunctions.ArgumentDescriptor ptg, BondFunctions.ArgumentDescriptor ptg2) : base(fp, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.ᜏ, ptg, ptg2) {
        }
        internal override int FunctionId() => 39;
        internal override void EvaluatePower(ref FormulaDecoder.ReferenceBuilder state, BondFunctions.ArgumentRange target) => ((BondFunctions.ResultSink)target).ᜁ(state.ᜇ(gmq.GetDouble(ref state), gmr.GetDouble(ref state)));
        internal override void EvaluatePowerPair(ref FormulaDecoder.ReferenceBuilder state, BondFunctions.ArgumentRange operand1, BondFunctions.ArgumentRange operand2, BondFunctions.ResultSink destination) => destination.ᜁ(state.ᜇ(operand1.ᜎ(ref state), operand2.ᜎ(ref state)));
        internal override void EvaluatePowerReference(ref FormulaDecoder.ReferenceBuilder state, ref BiffSheet.CellResult result) => result.ᜀ(ref state, state.ᜇ(gmq.GetDouble(ref state), gmr.GetDouble(ref state)));
        internal override double EvaluatePowerValue(ref FormulaDecoder.ReferenceBuilder state) => state.ᜇ(gmq.GetDouble(ref state), gmr.GetDouble(ref state));
        internal override void EvaluatePowerStore(ref FormulaDecoder.ReferenceBuilder state) => state.Cursor.ᜀ(state.ᜇ(gmq.GetDouble(ref state), gmr.GetDouble(ref state)));
    }
    internal sealed class ModeFunction : BondFunctions.ArrayFormula {
        internal ModeFunction(BondFunctions.ArgumentContext.FunctionDef fp, BondFunctions.ArgumentDescriptor[] arguments) : base(fp, arguments, 330) {
        }
        internal override void AccumulateModeValue(ref FormulaDecoder.ReferenceBuilder state, double value) {
            double[] values = state.evaluatedValue.ᜌ();
            int position = state.evaluatedValue.ᜍ();
            // The ᜏ distinct values of this scope sit just below position, and their counts sit at
            // the same offsets below ᜊ(). A match bumps the count at that same offset. The scan is
            // linear, so the cost grows with the square of the number of distinct values. The !=
            // test never matches NaN and treats -0.0 as 0.0.
            int index = position - state.evaluatedValue.ᜏ;
            while (index < position) {
                if (value != values[index]) {
                    index++;
                    continue;
                }
                state.evaluatedValue.ᜉ()[state.evaluatedValue.ᜊ() - (position - index)]++;
                return;
            }
            state.evaluatedValue.ᜁ(value);
            state.evaluatedValue.ᜅ(1);
            state.evaluatedValue.ᜏ++;
        }
        internal override void AccumulateModeZero(ref FormulaDecoder.ReferenceBuilder state) {
            this.AccumulateModeValue(ref state, 0.0);
        }
        internal override void EvaluateMode(ref FormulaDecoder.ReferenceBuilder state, BondFunctions.ArgumentRange target) {
            this.EnterModeScope(ref state, false);
            ((BondFunctions.ResultSink)target).ᜁ(state.accumulator);
        }
        internal override void EvaluateModeArray(ref FormulaDecoder.ReferenceBuilder state, BondFunctions.ArgumentRange target) {
            this.EnterModeScope(ref state, true);
            ((BondFunctions.ResultSink)target).ᜁ(state.accumulator);
        }
        internal override void EvaluateModeReference(ref FormulaDecoder.ReferenceBuilder state, ref BiffSheet.CellResult result) {
            this.EnterModeScope(ref state, false);
            result.ᜏ(ref state);
        }
        internal override double EvaluateModeValue(ref FormulaDecoder.ReferenceBuilder state) {
            this.EnterModeScope(ref state, false);
            return state.accumulator;
        }
        internal override void EvaluateModeLazy(ref FormulaDecoder.ReferenceBuilder state) {
            // ᜇ() here and ᜈ() at the end run as a pair whether or not ᜂ succeeds. Only the saved
            // fields are restored conditionally.
            state.evaluatedValue.ᜇ();
            BondFunctions.ArgumentDescriptor savedNode = state.evaluatedValue.gey;
            BondFunctions.FrameStack.FrameKind savedKind = state.evaluatedValue.gfb;
            int index = state.evaluatedValue.ᜊ();
            int top = state.evaluatedValue.ᜍ();
            int savedCount = state.evaluatedValue.ᜏ;
            if (this.ᜂ(ref state, true)) {
                state.evaluatedValue.gfb = BondFunctions.FrameStack.FrameKind.ᜀ;
                state.evaluatedValue.gey = this;
                state.evaluatedValue.ᜏ = 0;
                this.ᜁ(ref state, 1);
                ((BondFunctions.ResultSink)state.ResultCell()).ᜁ(this.FindMode(ref state, top));
                state.evaluatedValue.ᜏ = savedCount;
                state.evaluatedValue.ᜇ(index);
                state.evaluatedValue.ᜈ(top);
                state.evaluatedValue.gfb = savedKind;
                state.evaluatedValue.gey = savedNode;
            }
            state.evaluatedValue.ᜈ();
        }
        private void EnterModeScope(ref FormulaDecoder.ReferenceBuilder state, bool bWorksheetReferencesOnly) {
            state.evaluatedValue.ᜇ();
            BondFunctions.ArgumentDescriptor savedNode = state.evaluatedValue.gey;
            BondFunctions.FrameStack.FrameKind savedKind = state.evaluatedValue.gfb;
            int index = state.evaluatedValue.ᜊ();
            int top = state.evaluatedValue.ᜍ();
            int savedCount = state.evaluatedValue.ᜏ;
            state.evaluatedValue.gfb = BondFunctions.FrameStack.FrameKind.ᜀ;
            state.evaluatedValue.gey = this;
            state.evaluatedValue.ᜏ = 0;
            if (bWorksheetReferencesOnly) {
                this.ᜀ(ref state, true, 1, false);
            } else {
                for (int i = 0; i < this.ᜍ(); i++) {
                    gmk[i].EvaluateAndStore(ref state);
                }
            }
            // FindMode reads ᜏ and the value and count stacks, so it has to run before ᜏ and the
            // stack positions are restored.
            state.accumulator = this.FindMode(ref state, top);
            state.evaluatedValue.ᜏ = savedCount;
            state.evaluatedValue.ᜇ(index);
            state.evaluatedValue.ᜈ(top);
            state.evaluatedValue.gfb = savedKind;
            state.evaluatedValue.gey = savedNode;
            state.evaluatedValue.ᜈ();
        }
        private double FindMode(ref FormulaDecoder.ReferenceBuilder state, int end) {
            int count = state.evaluatedValue.ᜏ;
            int iBestIndex = -1;
            // Starting at 1 with a strict > means a value must occur at least twice to win. On a
            // tie the first value stored wins. For example, 2, 3, 3, 2 gives 2, and 1, 2, 3 gives
            // the NA error.
            int iMaxCount = 1;
            int[] counts = state.evaluatedValue.ᜉ();
            int start = state.evaluatedValue.ᜊ() - count;
            for (int i = 0; i < count; i++) {
                int iCount = counts[start + i];
                if (iCount > iMaxCount) {
                    iMaxCount = iCount;
                    iBestIndex = i;
                }
            }
            if (iBestIndex >= 0) {
                return state.evaluatedValue.ᜌ()[state.evaluatedValue.ᜍ() - count + iBestIndex];
            }
            state.Error(SpreadsheetGear.ValueError.NA);
            return 0.0;
        }
    }
    internal sealed class NotFunction : BondFunctions.SingleArgFormula {
        internal NotFunction(BondFunctions.ArgumentContext.FunctionDef fp, BondFunctions.ArgumentDescriptor ptg) : base(fp, BondFunctions.FunctionFlags.ᜊ | BondFunctions.FunctionFlags.ᜏ, ptg) {
        }
        internal override int FunctionId() => 38;
        internal override void EvaluateNot(ref FormulaDecoder.ReferenceBuilder state, BondFunctions.ArgumentRange target) => target.ᜃ(!gmn.GetBool(ref state));
        internal override void EvaluateNotTo(ref FormulaDecoder.ReferenceBuilder state, BondFunctions.ArgumentRange operand, BondFunctions.ResultSink destination) => destination.ᜃ(!operand.ᜋ(ref state));
        internal override void EvaluateNotReference(ref FormulaDecoder.ReferenceBuilder state, ref BiffSheet.CellResult result) => state.ᜀ(ref result, !gmn.GetBool(ref state));
        internal override bool EvaluateNotBool(ref FormulaDecoder.ReferenceBuilder state) => !gmn.GetBool(ref state);
        /// <summary>
        /// A false argument gives 1.0 and a true one gives 0.0, matching the bool overloads.
        /// </summary>
        internal override double EvaluateNotValue(ref FormulaDecoder.ReferenceBuilder state) {
            if (!gmn.GetBool(ref state)) {
                return 1.0;
            }
            return 0.0;
        }
        internal override void RegisterNot(FormulaDecoder decoder) => this.RegisterChild(decoder, BondFunctions.FunctionFlags.ᜊ | BondFunctions.FunctionFlags.ᜏ, gmn);
    }
    internal sealed class LogRatioFunction : BondFunctions.FunctionBase2 {
        internal LogRatioFunction(BondFunctions.ArgumentContext.FunctionDef fp, BondFunctions.ArgumentDescriptor[] arguments) : base(fp, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.ᜏ, arguments, 58) {
        }
        /// <summary>
        /// The fourth and fifth arguments are optional and read as 0.0 when the call has fewer.
        /// </summary>
        internal override void EvaluateLogRatio(ref FormulaDecoder.ReferenceBuilder state, BondFunctions.ArgumentRange target) => ((BondFunctions.ResultSink)target).ᜁ(ComputeLogRatio(ref state, gmk[0].GetDouble(ref state), gmk[1].GetDouble(ref state), gmk[2].GetDouble(ref state), (this.ᜍ() <= 3) ? 0.0 : gmk[3].GetDouble(ref state), (this.ᜍ() <= 4) ? 0.0 : gmk[4].GetDouble(ref state)));
        internal override void EvaluateLogRatioAt(ref FormulaDecoder.ReferenceBuilder state, int position, BondFunctions.ResultSink destination) => destination.ᜁ(ComputeLogRatio(ref state, state.Values()[position].ᜎ(ref state), state.Values()[position + 1].ᜎ(ref state), state.Values()[position + 2].ᜎ(ref state), (this.ᜍ() <= 3) ? 0.0 : state.Values()[position + 3].ᜎ(ref state), (this.ᜍ() <= 4) ? 0.0 : state.Values()[position + 4].ᜎ(ref state)));
        internal override void EvaluateLogRatioReference(ref FormulaDecoder.ReferenceBuilder state, ref BiffSheet.CellResult result) => result.ᜀ(ref state, ComputeLogRatio(ref state, gmk[0].GetDouble(ref state), gmk[1].GetDouble(ref state), gmk[2].GetDouble(ref state), (this.ᜍ() <= 3) ? 0.0 : gmk[3].GetDouble(ref state), (this.ᜍ() <= 4) ? 0.0 : gmk[4].GetDouble(ref state)));
        internal override double EvaluateLogRatioValue(ref FormulaDecoder.ReferenceBuilder state) => ComputeLogRatio(ref state, gmk[0].GetDouble(ref state), gmk[1].GetDouble(ref state), gmk[2].GetDouble(ref state), (this.ᜍ() <= 3) ? 0.0 : gmk[3].GetDouble(ref state), (this.ᜍ() <= 4) ? 0.0 : gmk[4].GetDouble(ref state));
        internal override void StoreLogRatio(ref FormulaDecoder.ReferenceBuilder state) => state.Cursor.ᜀ(ComputeLogRatio(ref state, gmk[0].GetDouble(ref state), gmk[1].GetDouble(ref state), gmk[2].GetDouble(ref state), (this.ᜍ() <= 3) ? 0.0 : gmk[3].GetDouble(ref state), (this.ᜍ() <= 4) ? 0.0 : gmk[4].GetDouble(ref state)));
        internal static double ComputeLogRatio(ref FormulaDecoder.ReferenceBuilder state, double rate, double payment, double presentValue, double futureValue, double type) {
            if (rate != 0.0) {
                double num = rate + 1.0;
                // A nonzero type, any value rather than just 1, scales the payment by rate + 1.
                // The log of the combined terms is divided by the log of rate + 1.
                double value = ((type != 0.0) ? System.Math.Log(state.ᜌ(payment * num, futureValue * rate) / state.ᜃ(payment * num, presentValue * rate)) : System.Math.Log(state.ᜌ(payment, futureValue * rate) / state.ᜃ(payment, presentValue * rate))) / System.Math.Log(num);
                double num2 = System.Math.Abs(value);
                // The negated test also catches NaN along with both infinities, so a log of a
                // non-positive ratio ends in the Num error.
                if (!(num2 <= double.MaxValue)) {
                    state.Error(SpreadsheetGear.ValueError.Num);
                    return 0.0;
                }
                // Magnitudes below the smallest normal double are flushed to 0.0.
                if (num2 >= 2.2250738585072014E-308) {
                    return value;
                }
                return 0.0;
            }
            // A zero rate uses the linear form instead, since log(1) in the divisor would be zero.
            if (payment != 0.0) {
                double num2 = -state.ᜃ(presentValue, futureValue) / payment;
                double num = System.Math.Abs(num2);
                if (!(num <= double.MaxValue)) {
                    state.Error(SpreadsheetGear.ValueError.Num);
                    return 0.0;
                }
                if (num >= 2.2250738585072014E-308) {
                    return num2;
                }
                return 0.0;
            }
            // A zero rate together with a zero payment has no defined period count.
            state.Error(SpreadsheetGear.ValueError.Div0);
            return 0.0;
        }
    }
    internal sealed partial class PresentValueFunction : BondFunctions.ArrayFormula {
        internal PresentValueFunction(BondFunctions.ArgumentContext.FunctionDef fp, BondFunctions.ArgumentDescriptor[] arguments) : base(fp, arguments, 11) {
        }
        internal override void AccumulatePresentValueOfArray(ref FormulaDecoder.ReferenceBuilder state, double[] values, int valuesIndex, int valuesCount) {
            double num = state.evaluatedValue.gem;
            double num2 = state.evaluatedValue.gen;
            double num3 = state.evaluatedValue.gel;
            for (int i = 0; i < valuesCount; i++) {
                // gem is the running divisor for the current flow and is multiplied by gel after
                // each one. For example, gem 1.1, gel 1.1 and flows 110, 121 add 100 + 100 = 200
                // to gen.
                num2 += values[valuesIndex + i] / num;
                num *= num3;
            }
            state.evaluatedValue.gen = num2;
            state.evaluatedValue.gem = num;
        }
    }
}
