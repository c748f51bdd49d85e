/*
 * Implements a set of worksheet formula functions. Each class offers several entry points: into a
 * result range, at an index of the argument list, into a cell, as a returned double, or into
 * context.hmq. All of a class's entry points funnel into one computation. Most numeric
 * computations end the same way: a result that overflows double.MaxValue, or is NaN, raises #NUM,
 * and one below the smallest normal double comes back as 0. The product and lookup classes work in
 * the shared context.hoa frame, saving its owner and kind fields before use and restoring them
 * afterwards. Scratch ranges taken with context.hql are followed by a later context.hqh or
 * context.ᜆ call.
 */
using System;

using SpreadsheetGear;

internal partial class BondFunctions
{
    internal sealed partial class PaymentFunction : FunctionBase2
    {
        /// <summary>
        /// Has two regimes. With a nonzero rate, the numerator is rate times context.ᜃ(futureValue,
        /// presentValue * growth) and the divisor is (1 - growth), scaled by (1 + rate) when type
        /// is nonzero. With a zero rate, the divisor is periods and the numerator is the negated
        /// context.ᜃ(presentValue, futureValue). Failures are reported through context.ᜀ and a 0
        /// return, which SolveRate detects with context.hpu() right after calling this.
        /// </summary>
        internal static double Payment(ref FormulaDecoder.ReferenceBuilder context, double rate, double periods, double presentValue, double futureValue, double type)
        {
            double numerator;
            double denom;
            if (rate != 0.0)
            {
                // growth is DoubleBits.ᜁ applied to (1 + rate) and periods. Both the divisor and
                // the numerator use it, so it is computed once.
                double growth = DoubleBits.ᜁ(rate + 1.0, periods);
                // Any nonzero type multiplies the divisor by (1 + rate); only exactly 0.0 leaves
                // it as (1 - growth).
                denom = ((type != 0.0) ? ((1.0 + rate) * (1.0 - growth)) : (1.0 - growth));
                numerator = rate * context.ᜃ(futureValue, presentValue * growth);
            }
            else
            {
                // With a zero rate the divisor is the period count itself, so rate 0 with periods
                // 0 reaches the #DIV/0 branch below.
                denom = periods;
                numerator = -context.ᜃ(presentValue, futureValue);
            }
            // Checked before dividing, so a zero divisor reports #DIV/0 instead of producing
            // infinity or NaN.
            if (denom != 0.0)
            {
                // A numerator below the smallest normal double (2.2250738585072014E-308) returns 0
                // at once, whatever the divisor. A NaN numerator fails this test and goes on to
                // the division.
                if (Math.Abs(numerator) < 2.2250738585072014E-308)
                {
                    return 0.0;
                }
                double result = numerator / denom;
                double magnitude = Math.Abs(result);
                // 1.7976931348623157E+308 is double.MaxValue. Infinity and NaN both fail this test
                // and end in #NUM.
                if (magnitude <= 1.7976931348623157E+308)
                {
                    // Subnormal quotients are flushed to 0 rather than returned.
                    if (magnitude >= 2.2250738585072014E-308)
                    {
                        return result;
                    }
                    return 0.0;
                }
                context.ᜀ(ValueError.Num);
                return 0.0;
            }
            context.ᜀ(ValueError.Div0);
            return 0.0;
        }
    }

    /// <summary>
    /// Reads three arguments (an int count, a double parameter and a bool switch) and funnels them
    /// into ComputeDistribution. Each entry point differs only in how the arguments are read and
    /// where the value goes.
    /// </summary>
    internal sealed class DistributionFunction : TernaryFormula
    {
        internal DistributionFunction(ArgumentContext.FunctionDef definition, ArgumentDescriptor first, ArgumentDescriptor second, ArgumentDescriptor third) : base(definition, FunctionFlags.ᜈ | FunctionFlags.ᜏ, first, second, third)
        {
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override int FunctionIndex()
        {
            // Constant returned by FunctionIndex; each class in this file that overrides it
            // returns a different value.
            return 300;
        }

        internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder context, ArgumentRange result)
        {
            ((ResultSink)result).ᜁ(ComputeDistribution(ref context, gmu.ᢧ(ref context), gmv.ᢤ(ref context), ᜂ.ᡩ(ref context)));
        }

        /// <summary>
        /// index points at the first of three consecutive entries in context.ᜧ(), so the arguments
        /// are read from index, index + 1 and index + 2 in that order.
        /// </summary>
        internal override void EvaluateRange(ref FormulaDecoder.ReferenceBuilder context, int index, ResultSink sink)
        {
            sink.ᜁ(ComputeDistribution(ref context, context.ᜧ()[index].cgs(ref context), context.ᜧ()[index + 1].ᜎ(ref context), context.ᜧ()[index + 2].ᜋ(ref context)));
        }

        internal override void EvaluateInto(ref FormulaDecoder.ReferenceBuilder context, ref BiffSheet.CellResult cell)
        {
            cell.ᜀ(ref context, ComputeDistribution(ref context, gmu.ᢧ(ref context), gmv.ᢤ(ref context), ᜂ.ᡩ(ref context)));
        }

        internal override double EvaluateValue(ref FormulaDecoder.ReferenceBuilder context)
        {
            return ComputeDistribution(ref context, gmu.ᢧ(ref context), gmv.ᢤ(ref context), ᜂ.ᡩ(ref context));
        }

        internal override void EvaluateToStack(ref FormulaDecoder.ReferenceBuilder context)
        {
            context.hmq.ᜀ(ComputeDistribution(ref context, gmu.ᢧ(ref context), gmv.ᢤ(ref context), ᜂ.ᡩ(ref context)));
        }

        /// <summary>
        /// Negative events or a mean that is not positive gives #NUM before ᢛ is called; for
        /// example events 3 with mean 0 returns 0 with #NUM. cumulative selects ᢛ.ᜁ, otherwise ᢛ.ᜀ
        /// is used.
        /// </summary>
        internal static double ComputeDistribution(ref FormulaDecoder.ReferenceBuilder context, int events, double mean, bool cumulative)
        {
            if (events >= 0 && mean > 0.0)
            {
                double value = cumulative ? ᢛ.ᜁ(events, mean) : ᢛ.ᜀ(events, mean);
                double magnitude = Math.Abs(value);
                // An infinite or NaN value skips both returns and falls through to the same #NUM
                // report as invalid arguments.
                if (magnitude <= 1.7976931348623157E+308)
                {
                    if (magnitude >= 2.2250738585072014E-308)
                    {
                        return value;
                    }
                    return 0.0;
                }
            }
            context.ᜀ(ValueError.Num);
            return 0.0;
        }
    }

    /// <summary>
    /// Applies context.ᜉ to its two numeric arguments. The entry points differ only in where the
    /// operands come from (gmq and gmr, or the two ranges given to EvaluatePair) and where the
    /// value goes.
    /// </summary>
    internal sealed class PowerFunction : BinaryFormula
    {
        internal PowerFunction(ArgumentContext.FunctionDef definition, ArgumentDescriptor first, ArgumentDescriptor second) : base(definition, FunctionFlags.ᜈ | FunctionFlags.ᜏ, first, second)
        {
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override int FunctionIndex()
        {
            return 337;
        }

        internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder context, ArgumentRange result)
        {
            ((ResultSink)result).ᜁ(context.ᜉ(gmq.ᢤ(ref context), gmr.ᢤ(ref context)));
        }

        internal override void EvaluatePair(ref FormulaDecoder.ReferenceBuilder context, ArgumentRange first, ArgumentRange second, ResultSink sink)
        {
            // Operands come from the two ranges supplied by the caller rather than from the stored
            // descriptors gmq and gmr.
            sink.ᜁ(context.ᜉ(first.ᜎ(ref context), second.ᜎ(ref context)));
        }

        internal override void EvaluateInto(ref FormulaDecoder.ReferenceBuilder context, ref BiffSheet.CellResult cell)
        {
            cell.ᜀ(ref context, context.ᜉ(gmq.ᢤ(ref context), gmr.ᢤ(ref context)));
        }

        internal override double EvaluateValue(ref FormulaDecoder.ReferenceBuilder context)
        {
            return context.ᜉ(gmq.ᢤ(ref context), gmr.ᢤ(ref context));
        }

        internal override void EvaluateToStack(ref FormulaDecoder.ReferenceBuilder context)
        {
            context.hmq.ᜀ(context.ᜉ(gmq.ᢤ(ref context), gmr.ᢤ(ref context)));
        }
    }

    /// <summary>
    /// Sums the values of a second range whose matching cell in the first range falls inside the
    /// closed interval [lower, upper]. upper defaults to lower, so a three-argument call matches
    /// one exact value.
    /// </summary>
    internal sealed class ConditionalSumFunction : FunctionBase2
    {
        internal ConditionalSumFunction(ArgumentContext.FunctionDef definition, ArgumentDescriptor[] arguments) : base(definition, FunctionFlags.ᜈ | FunctionFlags.ᜏ, arguments, 317)
        {
        }

        internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder context, ArgumentRange result)
        {
            // gmk[0] is written straight into result, which then serves as the criteria range. The
            // sum range gets its own scratch slot from context.hql() and context.ᜌ();
            // context.hqh() follows once the answer is written.
            gmk[0].ᢱ(ref context, result);
            context.hql();
            ArgumentRange sums = context.ᜌ();
            gmk[1].ᢱ(ref context, sums);
            // Lower bound. Only when there are exactly four arguments does gmk[3] supply a
            // separate upper bound; otherwise the interval collapses to this value.
            double lower = gmk[2].ᢤ(ref context);
            ((ResultSink)result).ᜁ(ComputeConditionalSum(ref context, result, sums, lower, (ᜍ() == 4) ? gmk[3].ᢤ(ref context) : lower));
            context.hqh();
        }

        internal override void EvaluateRange(ref FormulaDecoder.ReferenceBuilder context, int index, ResultSink sink)
        {
            // Arguments sit at index through index + 3 of context.ᜧ(); the fourth is read only
            // when ᜍ() is 4.
            double lower = context.ᜧ()[index + 2].ᜎ(ref context);
            sink.ᜁ(ComputeConditionalSum(ref context, context.ᜧ()[index], context.ᜧ()[index + 1], lower, (ᜍ() == 4) ? context.ᜧ()[index + 3].ᜎ(ref context) : lower));
        }

        internal override bool RequiresMultipleArguments(int count)
        {
            // Any count above one needs the multi-argument path; zero or one does not.
            return count > 1;
        }

        /// <summary>
        /// Requires the same element count, not the same shape. For example, 2x3 criteria against
        /// 3x2 sums is accepted, while 2x3 against 2x2 writes #N/A into criteria and returns 0.
        /// </summary>
        private double ComputeConditionalSum(ref FormulaDecoder.ReferenceBuilder context, ArgumentRange criteria, ArgumentRange sums, double lower, double upper)
        {
            int rows = 1;
            int columns = 1;
            // rows and columns start at 1, so if ᜀ leaves them untouched the range is treated as
            // one cell.
            criteria.ᜀ(ref rows, ref columns);
            int sumRows = 1;
            int sumColumns = 1;
            sums.ᜀ(ref sumRows, ref sumColumns);
            if (rows * columns == sumRows * sumColumns)
            {
                // context.hqi() pairs with context.hqe() after the loops. Between them, the last
                // entry of context.ᜧ() and a fresh context.ᜌ() range act as single-cell buffers
                // that each element is read into.
                context.hqi();
                ArgumentRange criteriaCell = context.ᜧ()[context.ᜪ() - 1];
                ArgumentRange sumCell = context.ᜌ();
                // When the shapes match, cells share coordinates. Otherwise the sum cell is found
                // by the criteria cell's row-major position.
                bool sameShape = rows == sumRows && columns == sumColumns;
                double total = 0.0;
                double matched = 0.0;
                // The outer loop runs over columns, so criteria are visited column by column, yet
                // the sum index still comes from row-major position.
                for (int column = 0; column < columns; column++)
                {
                    for (int row = 0; row < rows; row++)
                    {
                        criteria.ᜀ(ref context, row, column, (ResultSink)criteriaCell);
                        if (sameShape)
                        {
                            sums.ᜀ(ref context, row, column, (ResultSink)sumCell);
                        }
                        else
                        {
                            // Maps the flat index onto the sum range. Example: criteria 2x3 and
                            // sums 3x2; row 1, column 2 gives position 5, which is read from sums
                            // row 2, column 1.
                            int position = row * columns + column;
                            sums.ᜀ(ref context, position / sumColumns, position % sumColumns, (ResultSink)sumCell);
                        }
                        // Both cells must pass ᜪ() to be counted. Any pair that fails reports #NUM
                        // and ends both loops.
                        if (criteriaCell.ᜪ() && sumCell.ᜪ())
                        {
                            double amount = sumCell.ᜰ();
                            // Every valid sum value feeds total, whether matched or not. total is
                            // used only for the DoubleBits.ᜂ check after the loop.
                            total += amount;
                            // Both bounds are inclusive.
                            if (criteriaCell.ᜰ() >= lower && criteriaCell.ᜰ() <= upper)
                            {
                                matched += amount;
                            }
                            continue;
                        }
                        context.ᜀ(ValueError.Num);
                        // Setting column to columns makes the outer loop exit as well once break
                        // leaves the inner one.
                        column = columns;
                        break;
                    }
                }
                context.hqe();
                // The matched sum is returned only when DoubleBits.ᜂ on total and gdb gives 0; any
                // other answer reports #NUM.
                if (DoubleBits.ᜂ(ref total, ref gdb) == 0)
                {
                    return matched;
                }
                context.ᜀ(ValueError.Num);
                return 0.0;
            }
            ((ResultSink)criteria).ᜁ(ref context, ValueError.NA);
            return 0.0;
        }
    }

    /// <summary>
    /// Multiplies every numeric argument through the ArrayFormula callbacks. The running product
    /// lives in context.hoa.gel, and whether a first factor has been taken lives in
    /// context.hoa.gfa.
    /// </summary>
    internal sealed class ProductFunction : ArrayFormula
    {
        internal ProductFunction(ArgumentContext.FunctionDef definition, ArgumentDescriptor[] arguments) : base(definition, arguments, 183)
        {
        }

        /// <summary>
        /// The first factor seen replaces the stored product instead of multiplying it, because the
        /// accumulator starts at 0. Example: fresh state with values 2, 3, 4 gives 2, then 6, then
        /// 24.
        /// </summary>
        internal override void MultiplyRange(ref FormulaDecoder.ReferenceBuilder context, double[] values, int start, int count)
        {
            double product = context.hoa.gel;
            if (!context.hoa.gfa)
            {
                context.hoa.gfa = true;
                product = values[start++];
                count--;
            }
            for (int i = 0; i < count; i++)
            {
                product *= values[start + i];
                // Once the product drops below the smallest normal double it becomes 0, and the
                // remaining factors in this batch are skipped.
                if (Math.Abs(product) < 2.2250738585072014E-308)
                {
                    product = 0.0;
                    break;
                }
            }
            context.hoa.gel = product;
        }

        /// <summary>
        /// Same accumulation as MultiplyRange, with each factor read from a cell through fou().
        /// </summary>
        internal override void MultiplyReferences(ref FormulaDecoder.ReferenceBuilder context, BiffSheet.CellResult[] cells, int start, int count)
        {
            double product = context.hoa.gel;
            if (!context.hoa.gfa)
            {
                context.hoa.gfa = true;
                product = cells[start++].fou();
                count--;
            }
            for (int i = 0; i < count; i++)
            {
                product *= cells[start + i].fou();
                if (Math.Abs(product) < 2.2250738585072014E-308)
                {
                    product = 0.0;
                    break;
                }
            }
            context.hoa.gel = product;
        }

        /// <summary>
        /// Single-value form: seeds the product if none has started, else multiplies and flushes a
        /// subnormal result to 0.
        /// </summary>
        internal override void MultiplyBy(ref FormulaDecoder.ReferenceBuilder context, double value)
        {
            if (context.hoa.gfa)
            {
                if (Math.Abs(context.hoa.gel *= value) < 2.2250738585072014E-308)
                {
                    context.hoa.gel = 0.0;
                }
            }
            else
            {
                context.hoa.gfa = true;
                context.hoa.gel = value;
            }
        }

        /// <summary>
        /// Forces the product to 0 and marks it started, so later factors multiply into 0 instead
        /// of seeding a new product.
        /// </summary>
        internal override void ResetProduct(ref FormulaDecoder.ReferenceBuilder context)
        {
            context.hoa.gel = 0.0;
            context.hoa.gfa = true;
        }

        /// <summary>
        /// Nothing to do: the product is already complete in context.hoa.gel after the callbacks.
        /// </summary>
        internal override void Finish(ref FormulaDecoder.ReferenceBuilder context)
        {
        }

        internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder context, ArgumentRange result)
        {
            // ComputeProduct leaves the finished value in context.hok, which is read right after.
            ComputeProduct(ref context, false);
            ((ResultSink)result).ᜁ(context.hok);
        }

        internal override void EvaluateArray(ref FormulaDecoder.ReferenceBuilder context, ArgumentRange result)
        {
            ComputeProduct(ref context, true);
            ((ResultSink)result).ᜁ(context.hok);
        }

        internal override void EvaluateInto(ref FormulaDecoder.ReferenceBuilder context, ref BiffSheet.CellResult cell)
        {
            ComputeProduct(ref context, false);
            cell.ᜏ(ref context);
        }

        internal override double EvaluateValue(ref FormulaDecoder.ReferenceBuilder context)
        {
            ComputeProduct(ref context, false);
            return context.hok;
        }

        /// <summary>
        /// Saves the four context.hoa fields because the product accumulates there. Only when ᜂ(ref
        /// context, true) is true does it reset them, run ᜁ(ref context, 1), store the value or a
        /// #NUM error in context.ᜌ(), and restore them.
        /// </summary>
        internal override void EvaluateWithRestore(ref FormulaDecoder.ReferenceBuilder context)
        {
            ArgumentDescriptor savedOwner = context.hoa.gey;
            FrameStack.FrameKind savedKind = context.hoa.gfb;
            double savedProduct = context.hoa.gel;
            bool savedStarted = context.hoa.gfa;
            if (ᜂ(ref context, true))
            {
                // Fresh accumulator, owned by this instance, for the duration of ᜁ(ref context,
                // 1).
                context.hoa.gel = 0.0;
                context.hoa.gfa = false;
                context.hoa.gfb = FrameStack.FrameKind.ᜀ;
                context.hoa.gey = this;
                ᜁ(ref context, 1);
                // Same finishing rule as ComputeProduct, except #NUM is written into the result
                // range rather than reported through context.
                double magnitude = Math.Abs(context.hoa.gel);
                if (magnitude <= 1.7976931348623157E+308)
                {
                    ((ResultSink)context.ᜌ()).ᜁ((magnitude >= 2.2250738585072014E-308) ? context.hoa.gel : 0.0);
                }
                else
                {
                    ((ResultSink)context.ᜌ()).ᜁ(ref context, ValueError.Num);
                }
                context.hoa.gel = savedProduct;
                context.hoa.gfa = savedStarted;
                context.hoa.gfb = savedKind;
                context.hoa.gey = savedOwner;
            }
        }

        /// <summary>
        /// Runs the arguments against a fresh accumulator owned by this instance: each gmk[i].ᢣ in
        /// scalar mode, or ᜀ(ref context, true, 1, false) in array mode. If no factor arrives, gel
        /// stays 0.0 and the result is 0. The saved owner, kind, product and started flag are put
        /// back at the end, so a product evaluated inside another one leaves the outer state
        /// intact.
        /// </summary>
        private void ComputeProduct(ref FormulaDecoder.ReferenceBuilder context, bool asArray)
        {
            ArgumentDescriptor savedOwner = context.hoa.gey;
            FrameStack.FrameKind savedKind = context.hoa.gfb;
            double savedProduct = context.hoa.gel;
            bool savedStarted = context.hoa.gfa;
            context.hoa.gel = 0.0;
            context.hoa.gfa = false;
            context.hoa.gfb = FrameStack.FrameKind.ᜀ;
            context.hoa.gey = this;
            if (!asArray)
            {
                for (int i = 0; i < ᜍ(); i++)
                {
                    gmk[i].ᢣ(ref context);
                }
            }
            else
            {
                ᜀ(ref context, true, 1, false);
            }
            // The value lands in context.hok. Overflow or NaN becomes #NUM with 0; a subnormal
            // value becomes 0.
            double magnitude = Math.Abs(context.hok = context.hoa.gel);
            if (magnitude <= 1.7976931348623157E+308)
            {
                if (magnitude < 2.2250738585072014E-308)
                {
                    context.hok = 0.0;
                }
            }
            else
            {
                context.ᜀ(ValueError.Num);
                context.hok = 0.0;
            }
            context.hoa.gel = savedProduct;
            context.hoa.gfa = savedStarted;
            context.hoa.gfb = savedKind;
            context.hoa.gey = savedOwner;
        }
    }

    /// <summary>
    /// Works on reference state (gkc or EvalState) rather than numbers. It evaluates its one
    /// argument into that state and then applies context.hpx() to it.
    /// </summary>
    internal sealed class ReferenceFunction : SingleArgFormula
    {
        internal ReferenceFunction(ArgumentContext.FunctionDef definition, ArgumentDescriptor argument) : base(definition, FunctionFlags.ᜉ | FunctionFlags.ᜏ, argument)
        {
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override int FunctionIndex()
        {
            return 114;
        }

        internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder context, ArgumentRange result)
        {
            // gmn.ᡭ fills result.gkc, then context.hpx() is applied, and result.gkm() is called
            // last.
            gmn.ᡭ(ref context, ref result.gkc);
            result.gkc.ᜁ(context.hpx());
            result.gkm();
        }

        internal override void EvaluateReference(ref FormulaDecoder.ReferenceBuilder context, ArgumentRange source, ResultSink sink)
        {
            source.EvaluateSteps(ref context);
            source.gkc.ᜁ(context.hpx());
            // Copies only when the sink is a different object; when they are the same, source
            // already holds the adjusted state.
            if (sink != source)
            {
                sink.ᜂ(ref source.gkc);
            }
        }

        internal override void EvaluateInto(ref FormulaDecoder.ReferenceBuilder context, ref BiffSheet.CellResult cell)
        {
            // A scratch range from context.hql() and context.ᜌ() holds the intermediate state;
            // context.hqh() follows once it has been copied into cell.
            context.hql();
            ArgumentRange scratch = context.ᜌ();
            gmn.ᡭ(ref context, ref scratch.gkc);
            scratch.gkc.ᜁ(context.hpx());
            context.ᜀ(ref cell, ref scratch.gkc);
            context.hqh();
        }

        internal override void EvaluateToReference(ref FormulaDecoder.ReferenceBuilder context, ref EvalState state)
        {
            gmn.ᡭ(ref context, ref state);
            state.ᜁ(context.hpx());
        }

        internal override void Register(FormulaDecoder decoder)
        {
            // Registers with flag value 16640 and the single argument gmn.
            ᜀ(decoder, (FunctionFlags)16640, gmn);
        }
    }

    internal sealed class DepreciationFunction : FunctionBase2
    {
        internal DepreciationFunction(ArgumentContext.FunctionDef definition, ArgumentDescriptor[] arguments) : base(definition, FunctionFlags.ᜈ | FunctionFlags.ᜏ, arguments, 56)
        {
        }

        internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder context, ArgumentRange result)
        {
            ((ResultSink)result).ᜁ(ComputeDepreciation(ref context, gmk[0].ᢤ(ref context), gmk[1].ᢤ(ref context), gmk[2].ᢤ(ref context), (ᜍ() > 3) ? gmk[3].ᢤ(ref context) : 0.0, (ᜍ() > 4) ? gmk[4].ᢤ(ref context) : 0.0));
        }

        internal override void EvaluateRange(ref FormulaDecoder.ReferenceBuilder context, int index, ResultSink sink)
        {
            sink.ᜁ(ComputeDepreciation(ref context, context.ᜧ()[index].ᜎ(ref context), context.ᜧ()[index + 1].ᜎ(ref context), context.ᜧ()[index + 2].ᜎ(ref context), (ᜍ() > 3) ? context.ᜧ()[index + 3].ᜎ(ref context) : 0.0, (ᜍ() > 4) ? context.ᜧ()[index + 4].ᜎ(ref context) : 0.0));
        }

        internal override void EvaluateInto(ref FormulaDecoder.ReferenceBuilder context, ref BiffSheet.CellResult cell)
        {
            cell.ᜀ(ref context, ComputeDepreciation(ref context, gmk[0].ᢤ(ref context), gmk[1].ᢤ(ref context), gmk[2].ᢤ(ref context), (ᜍ() > 3) ? gmk[3].ᢤ(ref context) : 0.0, (ᜍ() > 4) ? gmk[4].ᢤ(ref context) : 0.0));
        }

        internal override double EvaluateValue(ref FormulaDecoder.ReferenceBuilder context)
        {
            return ComputeDepreciation(ref context, gmk[0].ᢤ(ref context), gmk[1].ᢤ(ref context), gmk[2].ᢤ(ref context), (ᜍ() > 3) ? gmk[3].ᢤ(ref context) : 0.0, (ᜍ() > 4) ? gmk[4].ᢤ(ref context) : 0.0);
        }

        internal override void EvaluateToStack(ref FormulaDecoder.ReferenceBuilder context)
        {
            context.hmq.ᜀ(ComputeDepreciation(ref context, gmk[0].ᢤ(ref context), gmk[1].ᢤ(ref context), gmk[2].ᢤ(ref context), (ᜍ() > 3) ? gmk[3].ᢤ(ref context) : 0.0, (ᜍ() > 4) ? gmk[4].ᢤ(ref context) : 0.0));
        }

        /// <summary>
        /// With a nonzero rate, growth is DoubleBits.ᜁ(1 + rate, periods). The result is context.ᜌ
        /// of (payment term times (1 - growth)) and (rate * futureValue), divided by rate * growth;
        /// the payment term is multiplied by (1 + rate) when type is nonzero. With a zero rate, the
        /// result is the negated context.ᜃ(futureValue, payment * periods). Missing fourth and
        /// fifth arguments arrive as 0.0.
        /// </summary>
        internal static double ComputeDepreciation(ref FormulaDecoder.ReferenceBuilder context, double rate, double periods, double payment, double futureValue, double type)
        {
            double result;
            if (rate != 0.0)
            {
                double factor = rate + 1.0;
                double growth = DoubleBits.ᜁ(factor, periods);
                // Guards the division by rate * growth; rate is already known to be nonzero here.
                if (growth != 0.0)
                {
                    result = (context.ᜌ(((type != 0.0) ? (payment * factor) : payment) * (1.0 - growth), rate * futureValue) / (rate * growth));
                }
                else
                {
                    // After #DIV/0 the result 0 still passes through the finishing checks and is
                    // returned as 0.
                    context.ᜀ(ValueError.Div0);
                    result = 0.0;
                }
            }
            else
            {
                result = -context.ᜃ(futureValue, payment * periods);
            }
            // Shared finishing rule: overflow or NaN becomes #NUM, and a subnormal value becomes
            // 0.
            double magnitude = Math.Abs(result);
            if (magnitude <= 1.7976931348623157E+308)
            {
                if (magnitude >= 2.2250738585072014E-308)
                {
                    return result;
                }
                return 0.0;
            }
            context.ᜀ(ValueError.Num);
            return 0.0;
        }
    }

    /// <summary>
    /// Passes its single numeric argument through context.hpt and delivers the value unchanged to
    /// each destination.
    /// </summary>
    internal sealed class MathFunction : SingleArgFormula
    {
        internal MathFunction(ArgumentContext.FunctionDef definition, ArgumentDescriptor argument) : base(definition, FunctionFlags.ᜈ | FunctionFlags.ᜏ, argument)
        {
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override int FunctionIndex()
        {
            return 342;
        }

        internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder context, ArgumentRange result)
        {
            ((ResultSink)result).ᜁ(context.hpt(gmn.ᢤ(ref context)));
        }

        internal override void EvaluateReference(ref FormulaDecoder.ReferenceBuilder context, ArgumentRange source, ResultSink sink)
        {
            sink.ᜁ(context.hpt(source.ᜎ(ref context)));
        }

        internal override void EvaluateInto(ref FormulaDecoder.ReferenceBuilder context, ref BiffSheet.CellResult cell)
        {
            cell.ᜀ(ref context, context.hpt(gmn.ᢤ(ref context)));
        }

        internal override double EvaluateValue(ref FormulaDecoder.ReferenceBuilder context)
        {
            return context.hpt(gmn.ᢤ(ref context));
        }

        internal override void EvaluateToStack(ref FormulaDecoder.ReferenceBuilder context)
        {
            context.hmq.ᜀ(context.hpt(gmn.ᢤ(ref context)));
        }
    }

    /// <summary>
    /// Takes no arguments. Each entry point obtains its value from a single context.ᝁ() call, and
    /// nothing is cached in the instance.
    /// </summary>
    internal sealed class RandomFunction : ᡎ
    {
        internal RandomFunction(ArgumentContext.FunctionDef definition) : base(definition, FunctionFlags.ᜅ | FunctionFlags.ᜈ | FunctionFlags.ᜎ | FunctionFlags.ᜏ)
        {
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override int FunctionIndex()
        {
            return 63;
        }

        internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder context, ArgumentRange result)
        {
            ((ResultSink)result).ᜁ(context.ᝁ());
        }

        internal override void EvaluateArray(ref FormulaDecoder.ReferenceBuilder context, ArgumentRange result)
        {
            ((ResultSink)result).ᜁ(context.ᝁ());
        }

        internal override void EvaluateInto(ref FormulaDecoder.ReferenceBuilder context, ref BiffSheet.CellResult cell)
        {
            cell.ᜃ(ref context, context.ᝁ());
        }

        internal override double EvaluateValue(ref FormulaDecoder.ReferenceBuilder context)
        {
            return context.ᝁ();
        }

        internal override void EvaluateToStack(ref FormulaDecoder.ReferenceBuilder context)
        {
            context.hmq.ᜀ(context.ᝁ());
        }

        internal override void Register(FormulaDecoder decoder)
        {
            // Registers with flag value 24720 and, unlike ReferenceFunction, no argument
            // descriptor.
            ᜁ(decoder, (FunctionFlags)24720);
        }
    }

    /// <summary>
    /// Finds the 1-based rank of a target among collected numeric values by binary search. The
    /// Match callbacks forward values unchanged to context.hoa, and ResetMatch calls
    /// context.hoa.ᜆ().
    /// </summary>
    internal sealed class LookupFunction : ArrayFormula
    {
        internal LookupFunction(ArgumentContext.FunctionDef definition, ArgumentDescriptor[] arguments) : base(definition, arguments, 216)
        {
        }

        internal override void MatchReferences(ref FormulaDecoder.ReferenceBuilder context, BiffSheet.CellResult[] cells, int start, int count)
        {
            context.hoa.ᜀ(cells, start, count);
        }

        internal override void MatchRange(ref FormulaDecoder.ReferenceBuilder context, double[] values, int start, int count)
        {
            context.hoa.ᜀ(values, start, count);
        }

        internal override void MatchValue(ref FormulaDecoder.ReferenceBuilder context, double value)
        {
            context.hoa.ᜁ(value);
        }

        internal override void ResetMatch(ref FormulaDecoder.ReferenceBuilder context)
        {
            context.hoa.ᜆ();
        }

        internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder context, ArgumentRange result)
        {
            ComputeOperand(ref context, result, false);
        }

        internal override void EvaluateArray(ref FormulaDecoder.ReferenceBuilder context, ArgumentRange result)
        {
            ComputeOperand(ref context, result, true);
        }

        internal override void EvaluateWithRestore(ref FormulaDecoder.ReferenceBuilder context)
        {
            if (ᜂ(ref context, false))
            {
                // The arguments are the top ᜍ() entries of context.ᜧ(), ending at ᜪ(). Example:
                // ᜪ() is 10 with three arguments, so first is 8: target at 8, values at 9, order
                // at 10.
                int first = context.ᜪ() - ᜍ() + 1;
                ComputeBinarySearch(ref context, context.ᜧ()[first], context.ᜧ()[first + 1], (ᜍ() == 3) ? context.ᜧ()[first + 2] : null);
                // Called with one fewer than the argument count, the same call ComputeOperand
                // makes.
                context.ᜆ(ᜍ() - 1);
            }
        }

        /// <summary>
        /// Evaluates the target into result, and the values (plus the optional order) into scratch
        /// ranges from context.hql(); asArray selects ᢴ over ᢱ for each. The later context.ᜆ(ᜍ() -
        /// 1) equals the number of hql() calls: one for two arguments, two for three.
        /// </summary>
        private void ComputeOperand(ref FormulaDecoder.ReferenceBuilder context, ArgumentRange result, bool asArray)
        {
            if (asArray)
            {
                gmk[0].ᢴ(ref context, result);
            }
            else
            {
                gmk[0].ᢱ(ref context, result);
            }
            context.hql();
            ArgumentRange values = context.ᜌ();
            if (asArray)
            {
                gmk[1].ᢴ(ref context, values);
            }
            else
            {
                gmk[1].ᢱ(ref context, values);
            }
            ArgumentRange order = null;
            if (ᜍ() == 3)
            {
                context.hql();
                order = context.ᜌ();
                if (asArray)
                {
                    gmk[2].ᢴ(ref context, order);
                }
                else
                {
                    gmk[2].ᢱ(ref context, order);
                }
            }
            ComputeBinarySearch(ref context, result, values, order);
            context.ᜆ(ᜍ() - 1);
        }

        private void ComputeBinarySearch(ref FormulaDecoder.ReferenceBuilder context, ArgumentRange result, ArgumentRange values, ArgumentRange order)
        {
            // When context.hpu() is already true, the search is skipped and result receives
            // context.hpo().
            if (context.hpu())
            {
                result.ᜃ(context.hpo());
                return;
            }
            ArgumentDescriptor savedOwner = context.hoa.gey;
            FrameStack.FrameKind savedKind = context.hoa.gfb;
            // start is the collected count before this search, so only positions from start up to
            // ᜍ() - 1 are searched; the same start is passed to context.hoa.ᜈ at the end.
            int start = context.hoa.ᜍ();
            // The target is read before ownership changes, while result still holds the first
            // argument.
            double target = result.ᜎ(ref context);
            context.hoa.gfb = FrameStack.FrameKind.ᜀ;
            context.hoa.gey = this;
            values.ᜆ(ref context);
            context.hoa.ᜍ();
            // order is optional. Absent or zero selects the last-match branch counted from the
            // end; nonzero selects the first match counted from start.
            bool ascending = order != null && (order.ᜎ(ref context) != 0.0);
            if (context.hpv())
            {
                // The comparisons assume these values are in ascending order between start and ᜍ()
                // - 1.
                double[] sorted = context.hoa.ᜌ();
                int low = start;
                int high = context.hoa.ᜍ() - 1;
                int middle = (low + high) / 2;
                while (true)
                {
                    if (low > high)
                    {
                        ((ResultSink)result).ᜁ(ref context, ValueError.NA);
                        break;
                    }
                    // Halving: a larger target moves low past middle, a smaller one moves high
                    // below it, and low > high means not found, which writes #N/A.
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
                        // On a match with the flag set, the search keeps moving left while the
                        // previous element is equal, so the first duplicate wins. Example: start
                        // 0, values 1, 3, 3, 5 and target 3: middle 1 matches and sorted[0] is 1,
                        // so the answer is 1 - 0 + 1 = 2.
                        if (middle > low && target == sorted[middle - 1])
                        {
                            high = middle - 1;
                        }
                        else
                        {
                            ((ResultSink)result).ᜁ((double)(middle - start + 1));
                            break;
                        }
                    }
                    else if (middle < high && target == sorted[middle + 1])
                    {
                        // Without the flag, the search moves right over equal neighbours to the
                        // last duplicate. Example: for 1, 3, 3, 5 and target 3 it ends with middle
                        // 2 and returns 4 - 2 = 2, the rank counted from the top.
                        low = middle + 1;
                    }
                    else
                    {
                        ((ResultSink)result).ᜁ((double)(context.hoa.ᜍ() - middle));
                        break;
                    }
                    middle = (low + high) / 2;
                }
            }
            // Runs whether or not hpv() allowed the search: the count is passed back to ᜈ(start),
            // kind and owner are restored, then context.hoa.ᜈ() is called.
            context.hoa.ᜈ(start);
            context.hoa.gfb = savedKind;
            context.hoa.gey = savedOwner;
            context.hoa.ᜈ();
        }
    }

    /// <summary>
    /// Iterates on a rate until the step falls to 1e-7. Missing optional arguments default to 0, 0
    /// and a guess of 0.1.
    /// </summary>
    internal sealed class RateSolverFunction : FunctionBase2
    {
        internal RateSolverFunction(ArgumentContext.FunctionDef definition, ArgumentDescriptor[] arguments) : base(definition, FunctionFlags.ᜈ | FunctionFlags.ᜏ, arguments, 60)
        {
        }

        internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder context, ArgumentRange result)
        {
            ((ResultSink)result).ᜀ(ref context, SolveRate(ref context, gmk[0].ᢤ(ref context), gmk[1].ᢤ(ref context), gmk[2].ᢤ(ref context), (ᜍ() > 3) ? gmk[3].ᢤ(ref context) : 0.0, (ᜍ() > 4) ? gmk[4].ᢤ(ref context) : 0.0, (ᜍ() > 5) ? gmk[5].ᢤ(ref context) : 0.1));
        }

        internal override void EvaluateRange(ref FormulaDecoder.ReferenceBuilder context, int index, ResultSink sink)
        {
            sink.ᜀ(ref context, SolveRate(ref context, context.ᜧ()[index].ᜎ(ref context), context.ᜧ()[index + 1].ᜎ(ref context), context.ᜧ()[index + 2].ᜎ(ref context), (ᜍ() > 3) ? context.ᜧ()[index + 3].ᜎ(ref context) : 0.0, (ᜍ() > 4) ? context.ᜧ()[index + 4].ᜎ(ref context) : 0.0, (ᜍ() > 5) ? context.ᜧ()[index + 5].ᜎ(ref context) : 0.1));
        }

        internal override void EvaluateInto(ref FormulaDecoder.ReferenceBuilder context, ref BiffSheet.CellResult cell)
        {
            cell.ᜂ(ref context, SolveRate(ref context, gmk[0].ᢤ(ref context), gmk[1].ᢤ(ref context), gmk[2].ᢤ(ref context), (ᜍ() > 3) ? gmk[3].ᢤ(ref context) : 0.0, (ᜍ() > 4) ? gmk[4].ᢤ(ref context) : 0.0, (ᜍ() > 5) ? gmk[5].ᢤ(ref context) : 0.1));
        }

        internal override double EvaluateValue(ref FormulaDecoder.ReferenceBuilder context)
        {
            return context.ᜇ(SolveRate(ref context, gmk[0].ᢤ(ref context), gmk[1].ᢤ(ref context), gmk[2].ᢤ(ref context), (ᜍ() > 3) ? gmk[3].ᢤ(ref context) : 0.0, (ᜍ() > 4) ? gmk[4].ᢤ(ref context) : 0.0, (ᜍ() > 5) ? gmk[5].ᢤ(ref context) : 0.1));
        }

        internal override void EvaluateToStack(ref FormulaDecoder.ReferenceBuilder context)
        {
            context.hmq.ᜀ(SolveRate(ref context, gmk[0].ᢤ(ref context), gmk[1].ᢤ(ref context), gmk[2].ᢤ(ref context), (ᜍ() > 3) ? gmk[3].ᢤ(ref context) : 0.0, (ᜍ() > 4) ? gmk[4].ᢤ(ref context) : 0.0, (ᜍ() > 5) ? gmk[5].ᢤ(ref context) : 0.1));
        }

        /// <summary>
        /// Returns 0 at once when context.hpu() is set. A guess of exactly 0 is replaced by 0.1, so
        /// the zero-rate formula inside the loop runs only if an iteration itself lands on 0.
        /// </summary>
        internal static double SolveRate(ref FormulaDecoder.ReferenceBuilder context, double periods, double payment, double presentValue, double futureValue, double type, double guess)
        {
            if (context.hpu())
            {
                return 0.0;
            }
            bool atStart = type != 0.0;
            if (guess == 0.0)
            {
                guess = 0.1;
            }
            double bestDelta = double.PositiveInfinity;
            double bestPayment = double.NaN;
            int iterations = 0;
            while (true)
            {
                double next;
                double delta;
                // At guess 0 the general update's divisor and numerator are both 0. A separate
                // closed form built from periods, payment and presentValue is used instead, with
                // an extra 2 * periods term when atStart.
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
                    // General step: factor = 1 + guess, power = DoubleBits.ᜁ(factor, periods - 1),
                    // compound = power * factor. next scales guess by one minus a ratio of two
                    // expressions in these values, and the payment terms take factor when atStart.
                    double factor = guess + 1.0;
                    double power = DoubleBits.ᜁ(factor, periods - 1.0);
                    double compound = power * factor;
                    next = ((!atStart) ? (guess * (1.0 - (guess * presentValue * compound + payment * (compound - 1.0) + guess * futureValue) / (guess * guess * periods * presentValue * power - payment * (compound - 1.0) + guess * periods * payment * power))) : (guess * (1.0 - (guess * presentValue * compound + payment * factor * (compound - 1.0) + guess * futureValue) / (guess * guess * periods * presentValue * power - payment * (compound - 1.0) + guess * factor * periods * payment * power))));
                }
                delta = Math.Abs(next - guess);
                bool iterate = false;
                // A step smaller than the smallest normal double skips every update and is
                // accepted as converged below.
                if (delta >= 2.2250738585072014E-308)
                {
                    // Any strictly shrinking step is accepted with no iteration limit, and it
                    // clears bestPayment, which belonged to the previous guess.
                    if (delta < bestDelta)
                    {
                        bestPayment = double.NaN;
                        bestDelta = delta;
                        guess = next;
                        iterate = true;
                    }
                    else
                    {
                        // Once the step stops shrinking, a candidate is judged by how close
                        // PaymentFunction.Payment at that rate comes to the given payment.
                        // bestPayment for the current guess is computed once and then reused.
                        if (double.IsNaN(bestPayment))
                        {
                            bestPayment = PaymentFunction.Payment(ref context, guess, periods, presentValue, futureValue, type);
                        }
                        double trialPayment = PaymentFunction.Payment(ref context, next, periods, presentValue, futureValue, type);
                        // If a Payment call set context.hpu(), context.ᜮ() is called and iteration
                        // stops on the current guess.
                        if (context.hpu())
                        {
                            context.ᜮ();
                        }
                        else if (Math.Abs(trialPayment - payment) < Math.Abs(bestPayment - payment))
                        {
                            bestPayment = trialPayment;
                            guess = next;
                            // A candidate with a closer payment keeps the loop going only while
                            // fewer than 200 iterations have run.
                            iterate = iterations < 200;
                        }
                        if (!iterate)
                        {
                            // On stopping, the convergence test judges the best step seen and the
                            // current guess.
                            delta = bestDelta;
                            next = guess;
                        }
                    }
                }
                if (iterate)
                {
                    iterations++;
                    continue;
                }
                // Converged when the final step is at most 1e-7, and a subnormal rate is returned
                // as 0; otherwise #NUM.
                if (delta <= 1.0000000000000001E-07)
                {
                    if (Math.Abs(next) >= 2.2250738585072014E-308)
                    {
                        return next;
                    }
                    return 0.0;
                }
                context.ᜀ(ValueError.Num);
                return 0.0;
            }
        }
    }

    internal sealed partial class ReservedFunction : QuaternaryFormula
    {
        private short decimalPlaces;
    }
}
