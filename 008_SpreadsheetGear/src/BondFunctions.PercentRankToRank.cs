/*
 * Formula nodes for a spreadsheet calculation engine. Each class turns its argument expressions
 * into one number and offers several entry points: into an Operand, into a NumericResult from
 * stacked frames, into a ValueSink record, as a plain double, or into state.RangeState. In each
 * class all the entry points route to one static or private routine, so the arithmetic lives in
 * one place. Most routines flush results whose magnitude is below the smallest positive normal
 * double to 0, and turn infinity or NaN into a Num error on the state. The aggregating classes
 * gather pushed numbers in state.FormulaResult and save and restore the fields they change, so a
 * nested call leaves the outer call's fields as they were. The multi-argument classes place extra
 * operands in frames taken through state.ᝀ() and finish with state.ᜆ or state.frn().
 */
using System;

internal partial class BondFunctions
{

internal sealed partial class PercentRankFunction2 : BondFunctions.AggregateFunctionBase
{
internal PercentRankFunction2(BondFunctions.Criteria.CriteriaOperator op, BondFunctions.Expression[] arguments)
:base(op, arguments, 329)
{
}

/// <summary>
/// Evaluate and PrepareOperand both go through EvaluateArgument; the only difference is the lazy
/// flag, which picks PrepareOperand or Evaluate on every argument expression.
/// </summary>
internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
{
this.EvaluateArgument(ref state, target, false);
}

internal override void PrepareOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
{
this.EvaluateArgument(ref state, target, true);
}

/// <summary>The numbers of the values (first argument) are collected in FormulaResult's value list.</summary>
internal override void PushValueArray(ref CalculationEngine.EvalState state, Worksheet2.ValueSink[] values, int start, int count)
{
state.FormulaResult.ᜀ(values, start, count);
}

/// <summary>
/// Numeric arrays and single numbers go the same way as value arrays, so ComputePercentRank reads
/// every number from FormulaResult.ᜌ() in one contiguous run starting at the offset it records.
/// </summary>
internal override void PushNumberArray(ref CalculationEngine.EvalState state, double[] values, int start, int count)
{
state.FormulaResult.ᜀ(values, start, count);
}

internal override void PushNumber(ref CalculationEngine.EvalState state, double value)
{
state.FormulaResult.ᜁ(value);
}

/// <summary>
/// The values (first argument) are taken as a whole; the value to rank and the digits are single
/// values.
/// </summary>
internal override bool IsArgumentLazy(int index)
{
return index > 0;
}

internal override void ApplyOperatorResult(ref CalculationEngine.EvalState state)
{
// Works from operands already in frames rather than from the expressions, and only when this.ᜂ(ref
// state, false) returns true.
if (this.ᜂ(ref state, false)) {
	// The ᜍ() operands sit in consecutive frames ending at the current one. With frame index 10
	// and ᜍ() of 3, first is 8 and frames 8, 9 and 10 are used; with ᜍ() of 2, first is 9 and
	// there is no third frame.
	int first = state.GetFrameIndex() - this.ᜍ() + 1;
	this.ComputePercentRank(ref state, state.GetFrames()[first], state.GetFrames()[first + 1], (this.ᜍ() == 3) ? state.GetFrames()[first + 2] : null);
	// The result has already been written into frame first, so this step runs only after
	// ComputePercentRank.
	state.ᜆ(this.ᜍ() - 1);
}
}

private void EvaluateArgument(ref CalculationEngine.EvalState state, BondFunctions.Operand target, bool lazy)
{
// Argument 0 is evaluated straight into target, which also receives the final rank or error
// written by ComputePercentRank.
if (lazy)
	this.epd[0].PrepareOperand(ref state, target);
else
	this.epd[0].Evaluate(ref state, target);
// The rank argument gets its own frame, so the data set held in target is not overwritten.
state.ᝀ();
BondFunctions.Operand value = state.GetCurrentFrame();
if (lazy)
	this.epd[1].PrepareOperand(ref state, value);
else
	this.epd[1].Evaluate(ref state, value);
BondFunctions.Operand significance = null;
// The third frame is taken only when ᜍ() is 3. Otherwise significance stays null and
// ComputePercentRank falls back to 3 digits.
if (this.ᜍ() == 3) {
	state.ᝀ();
	significance = state.GetCurrentFrame();
	if (lazy)
		this.epd[2].PrepareOperand(ref state, significance);
	else
		this.epd[2].Evaluate(ref state, significance);
}
this.ComputePercentRank(ref state, target, value, significance);
// Runs after the result is stored in target. It is passed one less than ᜍ(), one for each
// state.ᝀ() call above.
state.ᜆ(this.ᜍ() - 1);
}

private void ComputePercentRank(ref CalculationEngine.EvalState state, BondFunctions.Operand values, BondFunctions.Operand value, BondFunctions.Operand significance)
{
// An error already on the state is copied into the result operand. The method returns before
// FormulaResult is touched, so nothing needs restoring.
if (state.HasError()) {
	values.ᜃ(state.GetError());
	return;
}
// egz and ehc belong to whatever call is using FormulaResult. They are saved here and restored at
// the end, so ranking inside another aggregate leaves that aggregate's settings unchanged.
BondFunctions.Expression savedFunction = state.FormulaResult.egz;
BondFunctions.FrameStack.ErrorMode savedMode = state.FormulaResult.ehc;
int start = state.FormulaResult.ᜍ();
// egz points at this function only while values.CollectValues runs. Any Push override it reaches
// therefore appends into FormulaResult after start.
state.FormulaResult.ehc = BondFunctions.FrameStack.ErrorMode.ᜀ;
state.FormulaResult.egz = this;
values.CollectValues(ref state);
// count is how many numbers the collection added. Numbers pushed by an earlier caller stay below
// start and are neither sorted nor searched.
int count = state.FormulaResult.ᜍ() - start;
double rank = value.ᜎ(ref state);
// digits defaults to 3 when no significance operand exists.
int digits = (significance != null) ? significance.bzm(ref state) : 3;
// An empty data set, a digits value of 0 or less, or an error raised while reading the rank or
// digits all give NA instead of a rank.
if (state.HasNoError() && count != 0 && digits > 0) {
	double[] sorted = state.FormulaResult.ᜌ();
	// Only the slice from start to start + count - 1 is sorted ascending. Numbers below start keep
	// their order.
	System.Array.Sort(sorted, start, count);
	// high starts one below FormulaResult.ᜍ(), the same bound that count was measured against, so
	// the search covers only the sorted slice.
	int high = state.FormulaResult.ᜍ() - 1;
	int low = start;
	int middle = (low + high) / 2;
	// Binary search that stops at the first slot whose value is not below rank. For {1,2,3,4,5}
	// and rank 2.5: low 0, high 4, middle 2; 2.5 is not above 3, but 2.5 is above sorted[1] = 2,
	// so the search stops with middle 2.
	while (true) {
		if (low == high) {
			break;
		}
		else if (rank > sorted[middle]) {
			low = middle + 1;
		}
		else {
			// Stopping when the left neighbour is smaller makes duplicates resolve to their first
			// copy. For {1,2,2,3} and rank 2 the search stops at slot 1, not 2.
			if (middle == low || rank > sorted[middle - 1]) {
				break;
			}
			high = middle - 1;
		}
		middle = (low + high) / 2;
	}
	// Exact hit: the rank is the zero-based position divided by count - 1. For {1,2,3,4,5} and
	// rank 3, middle is 2 and the result is 2 / 4 = 0.5.
	if (rank == sorted[middle]) {
		// A hit on the last slot gives 1 without dividing. With a single number, count - 1 would
		// be 0, but that case always lands here.
		if (middle + 1 == state.FormulaResult.ᜍ()) {
			rank = 1d;
		}
		else {
			rank = (double)(middle - start) / (double)(count - 1);
		}
	}
	else if (rank < sorted[middle] && middle > start && rank > sorted[middle - 1]) {
		// Linear interpolation between the two neighbours. For {1,2,3,4,5} and rank 2.5: (2 - 0 -
		// 1 + 0.5 / 1) / 4 = 0.375.
		rank = (middle - start - 1 + (rank - sorted[middle - 1]) / (sorted[middle] - sorted[middle - 1])) / (count - 1);
	}
	else {
		// A rank below the smallest number or above the largest matches neither branch and gives
		// NA, yet the code below still runs and writes a value.
		state.SetError(SpreadsheetGear.ValueError.NA);
	}
	// For digits of 20 or less, rank is floored between two DoubleMath.bdc calls with digits and
	// then -digits. Larger digit counts leave rank as computed.
	if (digits <= 20) {
		global::DoubleMath.bdc(ref rank, digits);
		rank = System.Math.Floor(rank);
		global::DoubleMath.bdc(ref rank, -digits);
	}
	// values is the first operand, that is target or frame first, so the rank replaces the data
	// set it was computed from.
	values.ᜁ(rank);
}
else {
	state.SetError(SpreadsheetGear.ValueError.NA);
}
// The collected numbers from start onward are handed back through FormulaResult.ᜈ(start) before
// the saved egz and ehc are put back.
state.FormulaResult.ᜈ(start);
state.FormulaResult.ehc = savedMode;
state.FormulaResult.egz = savedFunction;
state.FormulaResult.ᜈ();
}
}

/// <summary>
/// Binary operator whose every entry point returns state.ᜈ of the left and right operands read as
/// doubles. Any checking of the result is left to state.ᜈ.
/// </summary>
internal sealed class PowerOperatorFunction : BondFunctions.BinaryFunction
{
internal PowerOperatorFunction(BondFunctions.Criteria.CriteriaOperator op, BondFunctions.Expression left, BondFunctions.Expression right)
:base(op, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, left, right)
{
}

[System.Runtime.CompilerServices.SpecialName]
internal override int Code()
{
return 299;
}

internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
{
target.ᜁ(state.ᜈ(this.epk.GetDouble(ref state), this.epl.GetDouble(ref state)));
}

/// <summary>
/// Used when both operands are already evaluated operands rather than expressions. It reads their
/// doubles with ᜎ in left, right order.
/// </summary>
internal override void EvaluateOperandPairInto(ref CalculationEngine.EvalState state, BondFunctions.Operand left, BondFunctions.Operand right, BondFunctions.NumericResult result)
{
result.ᜁ(state.ᜈ(left.ᜎ(ref state), right.ᜎ(ref state)));
}

internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
{
sink.ᜀ(ref state, state.ᜈ(this.epk.GetDouble(ref state), this.epl.GetDouble(ref state)));
}

internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
{
return state.ᜈ(this.epk.GetDouble(ref state), this.epl.GetDouble(ref state));
}

internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
{
state.RangeState.ᜀ(state.ᜈ(this.epk.GetDouble(ref state), this.epl.GetDouble(ref state)));
}
}

/// <summary>
/// Takes no arguments and gives the same constant, the double nearest pi, from every entry point
/// without reading the state.
/// </summary>
internal sealed class PiFunction : BondFunctions.NullaryFunction
{
internal PiFunction(BondFunctions.Criteria.CriteriaOperator op)
:base(op, BondFunctions.FunctionFlags.ᜇ | BondFunctions.FunctionFlags.ᜈ)
{
}

[System.Runtime.CompilerServices.SpecialName]
internal override int Code()
{
return 19;
}

internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
{
target.ᜁ(3.141592653589793d);
}

internal override void PrepareOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
{
target.ᜁ(3.141592653589793d);
}

internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
{
sink.ᜃ(ref state, 3.141592653589793d);
}

internal override void EvaluateAndStore(ref CalculationEngine.EvalState state)
{
// The store path hands the constant to state.ᜎ rather than to an operand or sink.
state.ᜎ(3.141592653589793d);
}

internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
{
return 3.141592653589793d;
}

internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
{
state.RangeState.ᜀ(3.141592653589793d);
}
}

/// <summary>
/// Five-argument annuity formula. The fourth and fifth arguments are optional and count as 0 when
/// ᜍ() is below 4 or 5. Every entry point evaluates the arguments in order and calls
/// ComputeAnnuity.
/// </summary>
internal sealed class PaymentFunction : BondFunctions.ExpressionBase
{
internal PaymentFunction(BondFunctions.Criteria.CriteriaOperator op, BondFunctions.Expression[] arguments)
:base(op, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, arguments, 59)
{
}

internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
{
target.ᜁ(BondFunctions.PaymentFunction.ComputeAnnuity(ref state, this.epd[0].GetDouble(ref state), this.epd[1].GetDouble(ref state), this.epd[2].GetDouble(ref state), (this.ᜍ() > 3) ? this.epd[3].GetDouble(ref state) : 0d, (this.ᜍ() > 4) ? this.epd[4].GetDouble(ref state) : 0d));
}

internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
{
// The arguments come from consecutive frames starting at index rather than from the argument
// expressions.
result.ᜁ(BondFunctions.PaymentFunction.ComputeAnnuity(ref state, state.GetFrames()[index].ᜎ(ref state), state.GetFrames()[index + 1].ᜎ(ref state), state.GetFrames()[index + 2].ᜎ(ref state), (this.ᜍ() > 3) ? state.GetFrames()[index + 3].ᜎ(ref state) : 0d, (this.ᜍ() > 4) ? state.GetFrames()[index + 4].ᜎ(ref state) : 0d));
}

internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
{
sink.ᜀ(ref state, BondFunctions.PaymentFunction.ComputeAnnuity(ref state, this.epd[0].GetDouble(ref state), this.epd[1].GetDouble(ref state), this.epd[2].GetDouble(ref state), (this.ᜍ() > 3) ? this.epd[3].GetDouble(ref state) : 0d, (this.ᜍ() > 4) ? this.epd[4].GetDouble(ref state) : 0d));
}

internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
{
return BondFunctions.PaymentFunction.ComputeAnnuity(ref state, this.epd[0].GetDouble(ref state), this.epd[1].GetDouble(ref state), this.epd[2].GetDouble(ref state), (this.ᜍ() > 3) ? this.epd[3].GetDouble(ref state) : 0d, (this.ᜍ() > 4) ? this.epd[4].GetDouble(ref state) : 0d);
}

internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
{
state.RangeState.ᜀ(BondFunctions.PaymentFunction.ComputeAnnuity(ref state, this.epd[0].GetDouble(ref state), this.epd[1].GetDouble(ref state), this.epd[2].GetDouble(ref state), (this.ᜍ() > 3) ? this.epd[3].GetDouble(ref state) : 0d, (this.ᜍ() > 4) ? this.epd[4].GetDouble(ref state) : 0d));
}

/// <summary>
/// Reads state.ᜌ(a, -b) as a + b, per the comment below. For a nonzero rate the result is rate *
/// (futureValue + presentValue * factor) / (1 - factor), and any nonzero type multiplies the
/// denominator by 1 + rate. factor comes from DoubleMath.ᜁ of rate + 1 and periods.
/// </summary>
internal static double ComputeAnnuity(ref CalculationEngine.EvalState state, double rate, double periods, double presentValue, double futureValue, double type)
{
double numerator;
double denominator;
if (rate != 0d) {
	double factor = global::DoubleMath.ᜁ(rate + 1d, periods);
	// type is tested only against 0, so any nonzero value, not just 1, chooses the scaled
	// denominator.
	denominator = ((type == 0d)?(1d - factor):((1d + rate) * (1d - factor)));
	// state.ᜌ(a, -b) is the sum a + b, 0 where it cancels to a residue of rounding.
	numerator = rate * state.ᜌ(futureValue, -(presentValue * factor));
}
else {
	// With a zero rate the result is -(presentValue + futureValue) / periods. For presentValue
	// 1000, futureValue 0 and periods 10 that is -1000 / 10 = -100.
	denominator = periods;
	numerator = - state.ᜌ(presentValue, -futureValue);
}
// A zero denominator, for example zero periods with a zero rate, sets Div0 and returns 0.
if (denominator != 0d) {
	// A numerator below the smallest normal double returns 0 before dividing, so a cancelled
	// numerator never yields a subnormal result.
	if (System.Math.Abs(numerator) < 2.2250738585072014E-308) {
		return 0d;
	}
	double quotient = numerator / denominator;
	double magnitude = System.Math.Abs(quotient);
	// Infinity fails this test and so does NaN, since comparisons with NaN are false. Both set
	// Num.
	if (magnitude <= double.MaxValue) {
		if (magnitude >= 2.2250738585072014E-308) {
			return quotient;
		}
		return 0d;
	}
	state.SetError(SpreadsheetGear.ValueError.Num);
	return 0d;
}
state.SetError(SpreadsheetGear.ValueError.Div0);
return 0d;
}
}

/// <summary>
/// Three-argument function whose entry points read an integer count, a double mean and a logical
/// flag, then call ComputeDistribution.
/// </summary>
internal sealed class DistributionFunction : BondFunctions.TernaryFunction
{
internal DistributionFunction(BondFunctions.Criteria.CriteriaOperator op, BondFunctions.Expression first, BondFunctions.Expression second, BondFunctions.Expression third)
:base(op, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, first, second, third)
{
}

[System.Runtime.CompilerServices.SpecialName]
internal override int Code()
{
return 300;
}

internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
{
target.ᜁ(BondFunctions.DistributionFunction.ComputeDistribution(ref state, this.First.GetIntResult(ref state), this.Second.GetDouble(ref state), this.Third.EvaluateAsLogical(ref state)));
}

internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
{
// The integer, double and logical are read from three consecutive frames with bzm, ᜎ and ᜋ.
result.ᜁ(BondFunctions.DistributionFunction.ComputeDistribution(ref state, state.GetFrames()[index].bzm(ref state), state.GetFrames()[index + 1].ᜎ(ref state), state.GetFrames()[index + 2].ᜋ(ref state)));
}

internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
{
sink.ᜀ(ref state, BondFunctions.DistributionFunction.ComputeDistribution(ref state, this.First.GetIntResult(ref state), this.Second.GetDouble(ref state), this.Third.EvaluateAsLogical(ref state)));
}

internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
{
return BondFunctions.DistributionFunction.ComputeDistribution(ref state, this.First.GetIntResult(ref state), this.Second.GetDouble(ref state), this.Third.EvaluateAsLogical(ref state));
}

internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
{
state.RangeState.ᜀ(BondFunctions.DistributionFunction.ComputeDistribution(ref state, this.First.GetIntResult(ref state), this.Second.GetDouble(ref state), this.Third.EvaluateAsLogical(ref state)));
}

internal static double ComputeDistribution(ref CalculationEngine.EvalState state, int count, double mean, bool cumulative)
{
// A negative count or a mean of 0 or less (NaN included) skips the calculation and falls through
// to Num.
if (count >= 0 && mean > 0d) {
	// The flag chooses LogGamma.RegularizedGammaQOfInteger when true and
	// LogGamma.PoissonProbability when false, both with count and mean.
	double value = (cumulative) ? (LogGamma.RegularizedGammaQOfInteger(count, mean)) : (LogGamma.PoissonProbability(count, mean));
	double magnitude = System.Math.Abs(value);
	if (magnitude <= double.MaxValue) {
		if (magnitude >= 2.2250738585072014E-308) {
			return value;
		}
		return 0d;
	}
}
// Also reached when the computed value is infinite or NaN, since the inner test fails without
// returning.
state.SetError(SpreadsheetGear.ValueError.Num);
return 0d;
}
}

/// <summary>
/// Binary operator whose every entry point returns state.ᜉ of the left and right operands read as
/// doubles.
/// </summary>
internal sealed class ModuloOperatorFunction : BondFunctions.BinaryFunction
{
internal ModuloOperatorFunction(BondFunctions.Criteria.CriteriaOperator op, BondFunctions.Expression left, BondFunctions.Expression right)
:base(op, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, left, right)
{
}

[System.Runtime.CompilerServices.SpecialName]
internal override int Code()
{
return 337;
}

internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
{
target.ᜁ(state.ᜉ(this.epk.GetDouble(ref state), this.epl.GetDouble(ref state)));
}

internal override void EvaluateOperandPairInto(ref CalculationEngine.EvalState state, BondFunctions.Operand left, BondFunctions.Operand right, BondFunctions.NumericResult result)
{
result.ᜁ(state.ᜉ(left.ᜎ(ref state), right.ᜎ(ref state)));
}

internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
{
sink.ᜀ(ref state, state.ᜉ(this.epk.GetDouble(ref state), this.epl.GetDouble(ref state)));
}

internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
{
return state.ᜉ(this.epk.GetDouble(ref state), this.epl.GetDouble(ref state));
}

internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
{
state.RangeState.ᜀ(state.ᜉ(this.epk.GetDouble(ref state), this.epl.GetDouble(ref state)));
}
}

/// <summary>
/// Sums weights whose matching values fall in a closed interval. The first two arguments are
/// arrays, the third is the lower bound, and an optional fourth is the upper bound, which defaults
/// to the lower bound.
/// </summary>
internal sealed class ConditionalSumFunction : BondFunctions.ExpressionBase
{
internal ConditionalSumFunction(BondFunctions.Criteria.CriteriaOperator op, BondFunctions.Expression[] arguments)
:base(op, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, arguments, 317)
{
}

internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
{
// The values array goes into target and the weights into a fresh frame. state.frn() at the end
// closes that frame after target has received the sum.
this.epd[0].Evaluate(ref state, target);
state.ᝀ();
BondFunctions.Operand probabilities = state.GetCurrentFrame();
this.epd[1].Evaluate(ref state, probabilities);
double lower = this.epd[2].GetDouble(ref state);
// With three arguments the upper bound equals lower, so only values exactly equal to lower count.
target.ᜁ(this.SumMatchingRange(ref state, target, probabilities, lower, (this.ᜍ() == 4) ? this.epd[3].GetDouble(ref state) : lower));
state.frn();
}

internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
{
// lower is read before the values and weights frames are used, and doubles as the upper bound when
// ᜍ() is not 4.
double lower = state.GetFrames()[index + 2].ᜎ(ref state);
result.ᜁ(this.SumMatchingRange(ref state, state.GetFrames()[index], state.GetFrames()[index + 1], lower, (this.ᜍ() == 4) ? state.GetFrames()[index + 3].ᜎ(ref state) : lower));
}

internal override bool IsArgumentLazy(int index)
{
// Only the two arrays are evaluated eagerly; the bounds (index 2 and above) are lazy.
return index > 1;
}

private double SumMatchingRange(ref CalculationEngine.EvalState state, BondFunctions.Operand values, BondFunctions.Operand probabilities, double lower, double upper)
{
// Dimensions start at 1 by 1, so an operand whose ᜀ call leaves them unchanged counts as a single
// cell.
int valueRows = 1;
int valueColumns = 1;
values.ᜀ(ref valueRows, ref valueColumns);
int probabilityRows = 1;
int probabilityColumns = 1;
probabilities.ᜀ(ref probabilityRows, ref probabilityColumns);
// Only the element counts must match. A 2 by 3 and a 3 by 2 pass, while 2 by 2 against 1 by 3
// writes NA into values and returns 0.
if ((valueRows * valueColumns) == (probabilityRows * probabilityColumns)) {
	// valueCell and probabilityCell are the top two frames after state.fro(), passed to each
	// element read. state.frk() follows the loop.
	state.fro();
	BondFunctions.Operand valueCell = state.GetFrames()[state.GetFrameIndex() - 1];
	BondFunctions.Operand probabilityCell = state.GetCurrentFrame();
	bool sameShape = (valueRows == probabilityRows) && (valueColumns == probabilityColumns);
	double total = 0d;
	double sum = 0d;
	// Columns outer and rows inner, so values are visited column by column.
	for (int column = 0; column < valueColumns; column++) {
		for (int row = 0; row < valueRows; row++) {
			values.ᜀ(ref state, row, column, valueCell);
			if (sameShape)
				probabilities.ᜀ(ref state, row, column, probabilityCell);
			else {
				// When shapes differ, the weights are addressed by a row-major offset into the
				// values. In a 2 by 3 values array, row 1 column 2 gives offset 5, which in a 3 by
				// 2 weights array is row 2, column 1.
				int offset = row * valueColumns + column;
				probabilities.ᜀ(ref state, offset / probabilityColumns, offset % probabilityColumns, probabilityCell);
			}
			// Both cells must pass ᜪ(); the first pair that fails sets Num and stops the whole
			// scan.
			if (valueCell.ᜪ() && probabilityCell.ᜪ()) {
				double probability = probabilityCell.ᜰ();
				// total collects every weight, while sum collects only weights whose value lies
				// between lower and upper, both bounds included.
				total = total + probability;
				if (valueCell.ᜰ() >= lower && valueCell.ᜰ() <= upper) {
					sum += probability;
				}
			}
			else {
				state.SetError(SpreadsheetGear.ValueError.Num);
				// Setting column to valueColumns ends the outer loop once break leaves the inner
				// one.
				column = valueColumns;
				break;
			}
		}
	}
	state.frk();
	// sum is returned only when DoubleMath.ᜂ, given total and BondFunctions.unitValue, returns 0.
	// Any other result sets Num and returns 0.
	if (global::DoubleMath.ᜂ(ref total, ref BondFunctions.unitValue) == 0) {
		return sum;
	}
	state.SetError(SpreadsheetGear.ValueError.Num);
	return 0d;
}
values.ᜁ(ref state, SpreadsheetGear.ValueError.NA);
return 0d;
}
}

/// <summary>
/// Multiplies every pushed number into FormulaResult.egn. FormulaResult.ehb marks that the first
/// factor has been taken. ComputeProduct and ApplyOperatorResult reset both fields before
/// collecting and restore the caller's values afterwards.
/// </summary>
internal sealed class ProductFunction : BondFunctions.AggregateFunctionBase
{
internal ProductFunction(BondFunctions.Criteria.CriteriaOperator op, BondFunctions.Expression[] arguments)
:base(op, arguments, 183)
{
}

internal override void PushNumberArray(ref CalculationEngine.EvalState state, double[] values, int start, int count)
{
// The first factor seeds the product instead of multiplying the starting 0. Pushing 2, 3 and 4
// gives 2, then 6, then 24.
double product = state.FormulaResult.egn;
if (!state.FormulaResult.ehb) {
	state.FormulaResult.ehb = true;
	product = values[start];
	start++;
	count--;
}
for (int index = 0; index < count; index++) {
	product = product * values[start + index];
	// Once the product falls below the smallest normal double it is fixed at 0 and the rest of the
	// array is skipped.
	if (System.Math.Abs(product) < 2.2250738585072014E-308) {
		product = 0d;
		break;
	}
}
state.FormulaResult.egn = product;
}

internal override void PushValueArray(ref CalculationEngine.EvalState state, Worksheet2.ValueSink[] values, int start, int count)
{
double product = state.FormulaResult.egn;
if (!state.FormulaResult.ehb) {
	state.FormulaResult.ehb = true;
	product = values[start].NumberValueGet();
	start++;
	count--;
}
for (int index = 0; index < count; index++) {
	product = product * values[start + index].NumberValueGet();
	if (System.Math.Abs(product) < 2.2250738585072014E-308) {
		product = 0d;
		break;
	}
}
state.FormulaResult.egn = product;
}

internal override void PushNumber(ref CalculationEngine.EvalState state, double value)
{
if (state.FormulaResult.ehb)
{
	// Already started: multiply, and flush an underflowed product to 0. Otherwise the value
	// becomes the first factor.
	double product = (state.FormulaResult.egn = state.FormulaResult.egn * value);
	if (!(System.Math.Abs(product) < 2.2250738585072014E-308))
	{
		return;
	}
	state.FormulaResult.egn = 0d;
	return;
}
state.FormulaResult.ehb = true;
state.FormulaResult.egn = value;
}

internal override void PushBlank(ref CalculationEngine.EvalState state)
{
// A blank sets the product to 0 and marks it started, so every later factor keeps it at 0.
state.FormulaResult.egn = 0d;
state.FormulaResult.ehb = true;
}

/// <summary>
/// Has an empty body, so this path changes no product state.
/// </summary>
internal override void EvaluateToBlank(ref CalculationEngine.EvalState state)
{
}

internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
{
this.ComputeProduct(ref state, false);
// ComputeProduct leaves its result in state.Accumulator, already clamped, and the operand is
// filled from there.
target.ᜁ(state.Accumulator);
}

internal override void PrepareOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
{
this.ComputeProduct(ref state, true);
target.ᜁ(state.Accumulator);
}

internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
{
this.ComputeProduct(ref state, false);
sink.ᜏ(ref state);
}

internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
{
this.ComputeProduct(ref state, false);
return state.Accumulator;
}

internal override void ApplyOperatorResult(ref CalculationEngine.EvalState state)
{
// All four FormulaResult fields are saved before this.ᜂ is checked. They are restored only inside
// the branch, which is also the only place they are changed.
BondFunctions.Expression savedFunction = state.FormulaResult.egz;
BondFunctions.FrameStack.ErrorMode savedMode = state.FormulaResult.ehc;
double savedProduct = state.FormulaResult.egn;
bool savedStarted = state.FormulaResult.ehb;
if (this.ᜂ(ref state, true)) {
	state.FormulaResult.egn = 0d;
	state.FormulaResult.ehb = false;
	state.FormulaResult.ehc = BondFunctions.FrameStack.ErrorMode.ᜀ;
	state.FormulaResult.egz = this;
	this.ᜁ(ref state, 1);
	// Result handling mirrors ComputeProduct: an underflow writes 0, and infinity or NaN writes
	// Num into the current frame.
	double magnitude = System.Math.Abs(state.FormulaResult.egn);
	if (magnitude <= double.MaxValue) {
		state.GetCurrentFrame().ᜁ((magnitude >= 2.2250738585072014E-308)?(state.FormulaResult.egn):(0d));
	}
	else {
		state.GetCurrentFrame().ᜁ(ref state, SpreadsheetGear.ValueError.Num);
	}
	state.FormulaResult.egn = savedProduct;
	state.FormulaResult.ehb = savedStarted;
	state.FormulaResult.ehc = savedMode;
	state.FormulaResult.egz = savedFunction;
}
}

/// <summary>
/// Collects the product of all arguments into state.Accumulator. Eager mode stores each argument
/// expression in order; lazy mode goes through this.ᜀ(ref state, true, 1, false).
/// </summary>
private void ComputeProduct(ref CalculationEngine.EvalState state, bool lazy)
{
BondFunctions.Expression savedFunction = state.FormulaResult.egz;
BondFunctions.FrameStack.ErrorMode savedMode = state.FormulaResult.ehc;
double savedProduct = state.FormulaResult.egn;
bool savedStarted = state.FormulaResult.ehb;
// Starting from 0 with ehb false means no pushed number gives a product of 0, while the first
// pushed number replaces the 0.
state.FormulaResult.egn = 0d;
state.FormulaResult.ehb = false;
state.FormulaResult.ehc = BondFunctions.FrameStack.ErrorMode.ᜀ;
state.FormulaResult.egz = this;
if (!lazy) {
	for (int index = 0; index < this.ᜍ(); index++) {
		this.epd[index].EvaluateAndStore(ref state);
	}
}
else {
	this.ᜀ(ref state, true, 1, false);
}
// Accumulator takes the raw product first. It is then set to 0 on underflow, or to 0 with Num set
// on infinity or NaN.
double magnitude = System.Math.Abs(state.Accumulator = state.FormulaResult.egn);
if (magnitude <= double.MaxValue) {
	if (magnitude < 2.2250738585072014E-308) {
		state.Accumulator = 0d;
	}
}
else {
	state.SetError(SpreadsheetGear.ValueError.Num);
	state.Accumulator = 0d;
}
state.FormulaResult.egn = savedProduct;
state.FormulaResult.ehb = savedStarted;
state.FormulaResult.ehc = savedMode;
state.FormulaResult.egz = savedFunction;
}
}

/// <summary>
/// One-argument function that evaluates its argument gmn as a reference into an operand's elt
/// buffer and attaches the state's book context to the reference.
/// </summary>
internal sealed class CellReferenceFunction : BondFunctions.UnaryFunction
{
internal CellReferenceFunction(BondFunctions.Criteria.CriteriaOperator op, BondFunctions.Expression argument)
:base(op, BondFunctions.FunctionFlags.ArrayArgs | BondFunctions.FunctionFlags.Deferred, argument)
{
}

[System.Runtime.CompilerServices.SpecialName]
internal override int Code()
{
return 114;
}

internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
{
// The reference is written into target.elt and attached before target.emd() is called.
this.gmn.EvaluateReference(ref state, ref target.elt);
target.elt.Attach(state.GetBookContext());
target.emd();
}

internal override void EvaluateOperandInto(ref CalculationEngine.EvalState state, BondFunctions.Operand operand, BondFunctions.NumericResult result)
{
operand.esq(ref state);
operand.elt.Attach(state.GetBookContext());
// When result is the same object as operand, the attached reference is already in place, so no
// text is copied.
if ((object)result != (object)operand)
	result.SetText(ref operand.elt);
}

internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
{
// A scratch frame holds the reference while state.ᜀ writes it into the sink; state.frn() closes
// the frame afterwards.
state.ᝀ();
BondFunctions.Operand scratch = state.GetCurrentFrame();
this.gmn.EvaluateReference(ref state, ref scratch.elt);
scratch.elt.Attach(state.GetBookContext());
state.ᜀ(ref sink, ref scratch.elt);
state.frn();
}

internal override void ApplyReferenceResult(ref CalculationEngine.EvalState state, ref CharBuffer text)
{
this.gmn.EvaluateReference(ref state, ref text);
text.ᜁ(state.GetBookContext());
}

/// <summary>
/// The flags are derived from the child expression gmn together with a fixed mask.
/// </summary>
internal override void Attach(CalculationEngine engine)
{
this.SetFlagsFromChild(engine, (BondFunctions.FunctionFlags)16640, this.gmn);
}
}

/// <summary>
/// Five-argument formula, with the fourth and fifth arguments optional and taken as 0. Every entry
/// point evaluates the arguments in order and calls ComputeRate.
/// </summary>
internal sealed class RateFunction : BondFunctions.ExpressionBase
{
internal RateFunction(BondFunctions.Criteria.CriteriaOperator op, BondFunctions.Expression[] arguments)
:base(op, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, arguments, 56)
{
}

internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
{
target.ᜁ(BondFunctions.RateFunction.ComputeRate(ref state, this.epd[0].GetDouble(ref state), this.epd[1].GetDouble(ref state), this.epd[2].GetDouble(ref state), (this.ᜍ() > 3) ? this.epd[3].GetDouble(ref state) : 0d, (this.ᜍ() > 4) ? this.epd[4].GetDouble(ref state) : 0d));
}

internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
{
result.ᜁ(BondFunctions.RateFunction.ComputeRate(ref state, state.GetFrames()[index].ᜎ(ref state), state.GetFrames()[index + 1].ᜎ(ref state), state.GetFrames()[index + 2].ᜎ(ref state), (this.ᜍ() > 3) ? state.GetFrames()[index + 3].ᜎ(ref state) : 0d, (this.ᜍ() > 4) ? state.GetFrames()[index + 4].ᜎ(ref state) : 0d));
}

internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
{
sink.ᜀ(ref state, BondFunctions.RateFunction.ComputeRate(ref state, this.epd[0].GetDouble(ref state), this.epd[1].GetDouble(ref state), this.epd[2].GetDouble(ref state), (this.ᜍ() > 3) ? this.epd[3].GetDouble(ref state) : 0d, (this.ᜍ() > 4) ? this.epd[4].GetDouble(ref state) : 0d));
}

internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
{
return BondFunctions.RateFunction.ComputeRate(ref state, this.epd[0].GetDouble(ref state), this.epd[1].GetDouble(ref state), this.epd[2].GetDouble(ref state), (this.ᜍ() > 3) ? this.epd[3].GetDouble(ref state) : 0d, (this.ᜍ() > 4) ? this.epd[4].GetDouble(ref state) : 0d);
}

internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
{
state.RangeState.ᜀ(BondFunctions.RateFunction.ComputeRate(ref state, this.epd[0].GetDouble(ref state), this.epd[1].GetDouble(ref state), this.epd[2].GetDouble(ref state), (this.ᜍ() > 3) ? this.epd[3].GetDouble(ref state) : 0d, (this.ᜍ() > 4) ? this.epd[4].GetDouble(ref state) : 0d));
}

/// <summary>
/// Reading state.ᜌ(a, b) as a - b, per the reading in ComputeAnnuity, a nonzero rate gives (p * (1
/// - factor) - rate * futureValue) / (rate * factor). p is payment, times 1 + rate when type is
/// nonzero, and factor comes from DoubleMath.ᜁ of 1 + rate and periods.
/// </summary>
internal static double ComputeRate(ref CalculationEngine.EvalState state, double rate, double periods, double payment, double futureValue, double type)
{
double result;
if (rate != 0d) {
	double growth = rate + 1d;
	double factor = global::DoubleMath.ᜁ(growth, periods);
	// A zero factor would divide by zero, so it sets Div0 and returns 0 before the range checks.
	if (factor != 0d) {
		result = state.ᜌ(((type == 0d) ? payment : (payment * growth)) * (1d - factor), rate * futureValue) / (rate * factor);
	}
	else {
		state.SetError(SpreadsheetGear.ValueError.Div0);
		return 0d;
	}
}
else {
	// With a zero rate the result is -(futureValue + payment * periods). Payment 100 over 10
	// periods with futureValue 0 gives -1000.
	result = - state.ᜌ(futureValue, -(payment * periods));
}
double magnitude = System.Math.Abs(result);
if (magnitude <= double.MaxValue) {
	if (magnitude >= 2.2250738585072014E-308) {
		return result;
	}
	return 0d;
}
state.SetError(SpreadsheetGear.ValueError.Num);
return 0d;
}
}

/// <summary>
/// One-argument function whose every entry point returns state.fqy of the argument read as a
/// double.
/// </summary>
internal sealed class UnaryReferenceFunction : BondFunctions.UnaryFunction
{
internal UnaryReferenceFunction(BondFunctions.Criteria.CriteriaOperator op, BondFunctions.Expression argument)
:base(op, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, argument)
{
}

[System.Runtime.CompilerServices.SpecialName]
internal override int Code()
{
return 342;
}

internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
{
target.ᜁ(state.fqy(this.gmn.GetDouble(ref state)));
}

internal override void EvaluateOperandInto(ref CalculationEngine.EvalState state, BondFunctions.Operand operand, BondFunctions.NumericResult result)
{
result.ᜁ(state.fqy(operand.ᜎ(ref state)));
}

internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
{
sink.ᜀ(ref state, state.fqy(this.gmn.GetDouble(ref state)));
}

internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
{
return state.fqy(this.gmn.GetDouble(ref state));
}

internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
{
state.RangeState.ᜀ(state.fqy(this.gmn.GetDouble(ref state)));
}
}

/// <summary>
/// No-argument function that calls state.ᝂ() anew on each entry point and returns that call's
/// value.
/// </summary>
internal sealed class RandomFunction : BondFunctions.NullaryFunction
{
internal RandomFunction(BondFunctions.Criteria.CriteriaOperator op)
:base(op, BondFunctions.FunctionFlags.ᜅ | BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.ᜎ | BondFunctions.FunctionFlags.Deferred)
{
}

[System.Runtime.CompilerServices.SpecialName]
internal override int Code()
{
return 63;
}

internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
{
target.ᜁ(state.ᝂ());
}

internal override void PrepareOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
{
target.ᜁ(state.ᝂ());
}

internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
{
sink.ᜃ(ref state, state.ᝂ());
}

internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
{
return state.ᝂ();
}

internal override void ApplyRangeResult(ref CalculationEngine.EvalState state)
{
state.RangeState.ᜀ(state.ᝂ());
}

/// <summary>
/// With no child expressions, the flags come from a fixed mask alone.
/// </summary>
internal override void Attach(CalculationEngine engine)
{
this.SetFlags(engine, (BondFunctions.FunctionFlags)24720);
}
}

internal sealed partial class ArrayFunction : BondFunctions.AggregateFunctionBase
{
internal ArrayFunction(BondFunctions.Criteria.CriteriaOperator op, BondFunctions.Expression[] arguments)
:base(op, arguments, 216)
{
}

/// <summary>
/// Collection works as in PercentRankFunction2: arrays and single numbers are appended to
/// FormulaResult for MatchSorted to read.
/// </summary>
internal override void PushValueArray(ref CalculationEngine.EvalState state, Worksheet2.ValueSink[] values, int start, int count)
{
state.FormulaResult.ᜀ(values, start, count);
}

internal override void PushNumberArray(ref CalculationEngine.EvalState state, double[] values, int start, int count)
{
state.FormulaResult.ᜀ(values, start, count);
}

internal override void PushNumber(ref CalculationEngine.EvalState state, double value)
{
state.FormulaResult.ᜁ(value);
}

internal override void PushBlank(ref CalculationEngine.EvalState state)
{
// Blanks are passed on to FormulaResult.ᜆ() rather than skipped.
state.FormulaResult.ᜆ();
}

/// <summary>
/// Both entry points fill target and up to two more frames through ApplyArrayOperands; only the
/// lazy flag differs.
/// </summary>
internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
{
this.ApplyArrayOperands(ref state, target, false);
}

internal override void PrepareOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand target)
{
this.ApplyArrayOperands(ref state, target, true);
}

internal override void ApplyOperatorResult(ref CalculationEngine.EvalState state)
{
if (this.ᜂ(ref state, false)) {
	// As in PercentRankFunction2, the ᜍ() operands fill consecutive frames ending at the current
	// frame index.
	int first = state.GetFrameIndex() - this.ᜍ() + 1;
	this.MatchSorted(ref state, state.GetFrames()[first], state.GetFrames()[first + 1], (this.ᜍ() == 3) ? state.GetFrames()[first + 2] : null);
	state.ᜆ(this.ᜍ() - 1);
}
}

/// <summary>
/// Evaluates the first argument into target, the second and optional third into new frames, and
/// calls MatchSorted. It then calls state.ᜆ with one less than ᜍ().
/// </summary>
private void ApplyArrayOperands(ref CalculationEngine.EvalState state, BondFunctions.Operand target, bool lazy)
{
if (lazy)
	this.epd[0].PrepareOperand(ref state, target);
else
	this.epd[0].Evaluate(ref state, target);
state.ᝀ();
BondFunctions.Operand second = state.GetCurrentFrame();
if (lazy)
	this.epd[1].PrepareOperand(ref state, second);
else
	this.epd[1].Evaluate(ref state, second);
BondFunctions.Operand third = null;
if (this.ᜍ() == 3) {
	state.ᝀ();
	third = state.GetCurrentFrame();
	if (lazy)
		this.epd[2].PrepareOperand(ref state, third);
	else
		this.epd[2].Evaluate(ref state, third);
}
this.MatchSorted(ref state, target, second, third);
state.ᜆ(this.ᜍ() - 1);
}
}
}
