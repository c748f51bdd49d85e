/*
 * Computes worksheet statistics: a normal-CDF z value, the most frequent value or values,
 * interpolated percentiles, percent rank and the argument handling of rank. Arguments arrive
 * through Push* callbacks or as operands in frames on the engine's stack, and numbers are gathered
 * into shared FormulaResult buffers and accumulators. Because enclosing calculations use the same
 * buffers, each computation saves those fields, truncates the buffers back and restores the fields
 * afterwards. In array formulas or recalcs, PrepareOperand puts each argument in its own frame
 * and, if an argument is array-valued, uses ApplyArrayArguments for element-wise evaluation;
 * otherwise it calls Evaluate.
 */
using System;
using SpreadsheetGear;

internal partial class BondFunctions {
 internal sealed partial class ZTestFunction : StatisticBase {
  /// <summary>
  /// In an array formula or during recalc, evaluates all arguments into consecutive frames from
  /// frameIndex+1 so an array-valued argument can be expanded element by element; otherwise it
  /// defers to Evaluate.
  /// </summary>
  internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand target) {
   if (this.IsArrayFormula() || state.HasRecalc()) {
    // Two or three arguments are accepted; on a wrong count the error left in state is copied to
    // target.
    if (this.CheckCountRange(ref state, 2, 3)) {
     // The previous array mode is kept so every exit path below can restore it.
     bool arrayMode = state.EnterArrayMode();
     // frameIndex is the stack depth on entry; frames frameIndex+1 onward hold the arguments and
     // are all popped at the end.
     int frameIndex = state.GetFrameIndex();
     state.PushFrame();
     Operand values = state.GetCurrentFrame();
     this.Arguments[0].PushOperand(ref state, values);
     // If the data argument fails, only its one frame exists, so a single PopFrame is enough
     // before returning.
     if (state.HasError()) {
      state.PopFrame();
      target.SetError(state.GetError());
      state.RestoreArrayMode(arrayMode);
      return;
     }
     state.PushFrame();
     Operand hypothesized = state.GetCurrentFrame();
     Expression argument = this.Arguments[1];
     // The later arguments are marked lazy and are only evaluated here; a boolean-result
     // expression goes through Evaluate, others through PushOperand.
     if (argument.IsBooleanResult()) {
      argument.Evaluate(ref state, hypothesized);
     } else {
      argument.PushOperand(ref state, hypothesized);
     }
     // A true needsArray routes evaluation through ApplyArrayArguments instead of one scalar
     // Evaluate.
     bool needsArray = this.IsArrayOperand(ref state, this.Arguments[1], hypothesized);
     if (this.ArgumentCount() == 3) {
      // The optional third argument gets its own frame at frameIndex+3.
      state.PushFrame();
      Operand sigma = state.GetCurrentFrame();
      argument = this.Arguments[2];
      if (argument.IsBooleanResult()) {
       argument.Evaluate(ref state, sigma);
      } else {
       argument.PushOperand(ref state, sigma);
      }
      if (this.IsArrayOperand(ref state, this.Arguments[1], sigma)) {
       needsArray = true;
      }
     }
     if (state.HasNoError()) {
      if (needsArray) {
       // The expanded result is read back from the first argument frame and copied to target.
       this.ApplyArrayArguments(ref state, frameIndex + 1);
       target.CopyFrom(ref state, state.GetFrames()[frameIndex + 1], false);
      } else {
       this.Evaluate(ref state, target);
      }
     } else {
      target.SetError(state.GetError());
     }
     // Pops the two or three frames pushed above, returning the stack to its depth on entry.
     state.PopFrames(state.GetFrameIndex() - frameIndex);
     state.RestoreArrayMode(arrayMode);
     return;
    }
    target.SetError(state.GetError());
    return;
   }
   this.Evaluate(ref state, target);
  }
  /// <summary>
  /// Only the data argument is eager; the other two are evaluated explicitly by PrepareOperand.
  /// </summary>
  internal override bool IsArgumentLazy(int index) {
   return index != 0;
  }
  /// <summary>
  /// Returns the standard normal CDF of sqrt(n)*(x - mean)/s, with n and mean from the data, x from
  /// hypothesized and s from sigma or, if sigma is null, from the data. Example: data 1,2,3, x=3,
  /// sigma 1 gives mean 2 and a CDF argument of sqrt(3)*1/1 ≈ 1.732.
  /// </summary>
  private void ComputeTStatistic(ref CalculationEngine.EvalState state, Operand values, Operand hypothesized, Operand sigma, NumericResult result) {
   // These accumulator fields are shared with any enclosing calculation, so all are saved here and
   // restored at the end, on error paths too.
   Expression savedFunction = state.FormulaResult.CurrentFunction;
   FrameStack.ErrorMode savedMode = state.FormulaResult.ErrorHandlingMode;
   double savedMean = state.FormulaResult.Mean;
   double savedSumOfSquares = state.FormulaResult.SumOfSquares;
   int savedCount = state.FormulaResult.Count;
   int savedPass = state.FormulaResult.Pass;
   state.FormulaResult.ErrorHandlingMode = FrameStack.ErrorMode.FrameKind;
   state.FormulaResult.CurrentFunction = this;
   // Accumulators start from zero so the first pass over the values builds fresh totals.
   state.FormulaResult.Mean = (state.FormulaResult.SumOfSquares = 0.0);
   state.FormulaResult.Count = 0;
   state.FormulaResult.Pass = 0;
   values.AccumulateValues(ref state);
   int count = state.FormulaResult.Count;
   // No values sets #N/A and a single value #DIV/0!, whether or not sigma is given.
   if (count >= 2) {
    // Mean is divided by count here, so after the first pass it holds the sum of the values.
    state.FormulaResult.Mean /= count;
    double x = hypothesized.ToNumber(ref state);
    if (sigma == null) {
     // Without sigma a second pass (Pass = 1) fills SumOfSquares; the square root of SumOfSquares
     // / (count - 1) then takes sigma's place.
     state.FormulaResult.Pass = 1;
     values.AccumulateValues(ref state);
     // The bounds are the smallest positive normal double and double.MaxValue, so a zero,
     // subnormal, infinite or NaN total (NaN fails both tests) sets #DIV/0! instead of dividing.
     if (state.FormulaResult.SumOfSquares >= 2.2250738585072014E-308 && state.FormulaResult.SumOfSquares <= 1.7976931348623157E+308) {
      result.SetNumberChecked(ref state, BondFunctions.StandardNormalCdf(Math.Sqrt(count) * (x - state.FormulaResult.Mean) / Math.Sqrt(state.FormulaResult.SumOfSquares / (double)(count - 1))));
     } else {
      state.SetError(ValueError.Div0);
     }
    } else {
     // An explicit sigma is used as given, without the range test applied to the computed one.
     result.SetNumberChecked(ref state, BondFunctions.StandardNormalCdf(Math.Sqrt(count) * (x - state.FormulaResult.Mean) / sigma.ToNumber(ref state)));
    }
   } else {
    state.SetError((count == 0) ? ValueError.NA : ValueError.Div0);
   }
   state.FormulaResult.Mean = savedMean;
   state.FormulaResult.SumOfSquares = savedSumOfSquares;
   state.FormulaResult.Count = savedCount;
   state.FormulaResult.Pass = savedPass;
   state.FormulaResult.ErrorHandlingMode = savedMode;
   state.FormulaResult.CurrentFunction = savedFunction;
  }
 }
 /// <summary>
 /// Returns the most frequent number over 1 to 254 arguments, or #N/A when no number occurs more
 /// than once.
 /// </summary>
 internal sealed class ModeSnglFunction : StatisticBase {
  internal ModeSnglFunction(CalculationEngine engine, Criteria.CriteriaOperator kind, Expression[] arguments, Expression owner) : base(engine, kind, FunctionFlags.ValueOnly | FunctionFlags.Deferred, arguments, owner) {
  }
  internal override bool IsArrayFunction() {
   return true;
  }
  /// <summary>
  /// The last Count entries of the value buffer are the distinct values seen in this evaluation,
  /// and the last Count tallies are theirs in the same order. A repeat bumps its tally; a new value
  /// is appended with tally 1. Example: after 3,1,3 the tails are values [3,1] and tallies [2,1].
  /// The search is linear, so n distinct values cost O(n²) in all.
  /// </summary>
  internal override void PushNumber(ref CalculationEngine.EvalState state, double value) {
   double[] values = state.FormulaResult.GetValues();
   int end = state.FormulaResult.GetValueCount();
   int index = end - state.FormulaResult.Count;
   while (index < end) {
    if (value == values[index]) {
     // end - index is the distance from the end of the values tail; the same distance back from
     // CountLength finds its tally.
     state.FormulaResult.GetCounts()[state.FormulaResult.GetCountLength() - (end - index)]++;
     return;
    }
    index++;
   }
   state.FormulaResult.AddValue(value);
   state.FormulaResult.AddCount(1);
   state.FormulaResult.Count++;
  }
  /// <summary>
  /// A blank counts as the number 0, so blanks can become the mode.
  /// </summary>
  internal override void PushBlank(ref CalculationEngine.EvalState state) {
   this.PushNumber(ref state, 0.0);
  }
  internal override void Evaluate(ref CalculationEngine.EvalState state, Operand target) {
   if (this.CheckCountRange(ref state, 1, 254)) {
    this.EvaluateCore(ref state, false);
    target.SetNumber(state.Accumulator);
    return;
   }
   target.SetError(state.GetError());
  }
  /// <summary>
  /// Same as Evaluate except the arguments are fed through RunPasses instead of being evaluated one
  /// by one.
  /// </summary>
  internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand target) {
   if (this.CheckCountRange(ref state, 1, 254)) {
    this.EvaluateCore(ref state, true);
    target.SetNumber(state.Accumulator);
    return;
   }
   target.SetError(state.GetError());
  }
  /// <summary>
  /// Writes the mode straight to a worksheet value sink; a wrong argument count writes the state's
  /// error instead.
  /// </summary>
  internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink) {
   if (this.CheckCountRange(ref state, 1, 254)) {
    this.EvaluateCore(ref state, false);
    sink.StoreResult(ref state);
    return;
   }
   state.WriteError(ref sink);
  }
  /// <summary>
  /// Scalar path: returns the mode, or 0.0 when the argument count is wrong.
  /// </summary>
  internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state) {
   if (this.CheckCountRange(ref state, 1, 254)) {
    this.EvaluateCore(ref state, false);
    return state.Accumulator;
   }
   return 0.0;
  }
  /// <summary>
  /// Aggregate path: RunIterations gathers the tallies and the mode is written into the current
  /// frame. ReleaseBuffers runs whenever TryBeginAggregate succeeded, even if the count check
  /// fails.
  /// </summary>
  internal override void ApplyOperatorResult(ref CalculationEngine.EvalState state) {
   if (this.TryBeginAggregate(ref state, true)) {
    if (this.CheckCountRange(ref state, 1, 254)) {
     // The lengths of both buffers are recorded so they can be truncated back afterwards, dropping
     // this evaluation's entries.
     state.FormulaResult.PrepareCounts();
     Expression savedFunction = state.FormulaResult.CurrentFunction;
     FrameStack.ErrorMode savedMode = state.FormulaResult.ErrorHandlingMode;
     int countLength = state.FormulaResult.GetCountLength();
     int valueStart = state.FormulaResult.GetValueCount();
     int savedCount = state.FormulaResult.Count;
     state.FormulaResult.ErrorHandlingMode = FrameStack.ErrorMode.FrameKind;
     state.FormulaResult.CurrentFunction = this;
     // Count is reset so PushNumber searches only values added by this evaluation, not those of an
     // enclosing one.
     state.FormulaResult.Count = 0;
     this.RunIterations(ref state, 1);
     state.GetCurrentFrame().SetNumber(this.FindModeValue(ref state, valueStart));
     state.FormulaResult.Count = savedCount;
     state.FormulaResult.SetCountLength(countLength);
     state.FormulaResult.SetValueCount(valueStart);
     state.FormulaResult.ErrorHandlingMode = savedMode;
     state.FormulaResult.CurrentFunction = savedFunction;
    }
    state.FormulaResult.ReleaseBuffers();
   }
  }
  /// <summary>
  /// Saves the shared fields, gathers distinct values and tallies lazily through RunPasses or by
  /// evaluating each argument, puts the mode in state.Accumulator, then truncates both buffers back
  /// and restores the fields.
  /// </summary>
  private void EvaluateCore(ref CalculationEngine.EvalState state, bool lazy) {
   state.FormulaResult.PrepareCounts();
   Expression savedFunction = state.FormulaResult.CurrentFunction;
   FrameStack.ErrorMode savedMode = state.FormulaResult.ErrorHandlingMode;
   int countLength = state.FormulaResult.GetCountLength();
   int valueStart = state.FormulaResult.GetValueCount();
   int savedCount = state.FormulaResult.Count;
   state.FormulaResult.ErrorHandlingMode = FrameStack.ErrorMode.FrameKind;
   state.FormulaResult.CurrentFunction = this;
   state.FormulaResult.Count = 0;
   if (lazy) {
    this.RunPasses(ref state, true, 1, false);
   } else {
    for (int i = 0; i < this.ArgumentCount(); i++) {
     this.Arguments[i].EvaluateAndStore(ref state);
    }
   }
   // FindModeValue locates tallies from the buffer ends, so it must run before the buffers are
   // truncated.
   state.Accumulator = this.FindModeValue(ref state, valueStart);
   state.FormulaResult.Count = savedCount;
   state.FormulaResult.SetCountLength(countLength);
   state.FormulaResult.SetValueCount(valueStart);
   state.FormulaResult.ErrorHandlingMode = savedMode;
   state.FormulaResult.CurrentFunction = savedFunction;
   state.FormulaResult.ReleaseBuffers();
  }
  /// <summary>
  /// Picks the value with the highest tally above 1. The comparison is strict, so ties keep the
  /// value seen first: data 3,1,3,1 gives tallies [2,2] and returns 3. If every tally is 1, or
  /// nothing was pushed, #N/A is set and 0.0 returned.
  /// </summary>
  private double FindModeValue(ref CalculationEngine.EvalState state, int valueStart) {
   int count = state.FormulaResult.Count;
   int bestIndex = -1;
   // Starting at 1 means a value must occur at least twice to qualify.
   int bestCount = 1;
   int[] counts = state.FormulaResult.GetCounts();
   int countStart = state.FormulaResult.GetCountLength() - count;
   for (int i = 0; i < count; i++) {
    int current = counts[countStart + i];
    if (current > bestCount) {
     bestCount = current;
     bestIndex = i;
    }
   }
   if (bestIndex >= 0) {
    // The values and tallies tails are aligned, so position bestIndex in the last count values is
    // the winner.
    return state.FormulaResult.GetValues()[state.FormulaResult.GetValueCount() - count + bestIndex];
   }
   state.SetError(ValueError.NA);
   return 0.0;
  }
 }
 /// <summary>
 /// Like ModeSnglFunction, but returns every value tied for the highest tally as a one-column
 /// array.
 /// </summary>
 internal sealed class ModeMultFunction : StatisticBase {
  internal ModeMultFunction(CalculationEngine engine, Criteria.CriteriaOperator kind, Expression[] arguments, Expression owner) : base(engine, kind, FunctionFlags.Deferred, arguments, owner) {
  }
  internal override bool IsArrayFunction() {
   return true;
  }
  /// <summary>
  /// Same tally scheme as ModeSnglFunction.PushNumber, with values and tallies tails kept aligned.
  /// </summary>
  internal override void PushNumber(ref CalculationEngine.EvalState state, double value) {
   double[] values = state.FormulaResult.GetValues();
   int end = state.FormulaResult.GetValueCount();
   int index = end - state.FormulaResult.Count;
   while (index < end) {
    if (value == values[index]) {
     state.FormulaResult.GetCounts()[state.FormulaResult.GetCountLength() - (end - index)]++;
     return;
    }
    index++;
   }
   state.FormulaResult.AddValue(value);
   state.FormulaResult.AddCount(1);
   state.FormulaResult.Count++;
  }
  /// <summary>
  /// Blanks count as 0.
  /// </summary>
  internal override void PushBlank(ref CalculationEngine.EvalState state) {
   this.PushNumber(ref state, 0.0);
  }
  /// <summary>
  /// EvaluateCore writes into target directly, resizing it to the modes array.
  /// </summary>
  internal override void Evaluate(ref CalculationEngine.EvalState state, Operand target) {
   if (this.CheckCountRange(ref state, 1, 254)) {
    this.EvaluateCore(ref state, false, target);
    return;
   }
   target.SetError(state.GetError());
  }
  internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand target) {
   if (this.CheckCountRange(ref state, 1, 254)) {
    this.EvaluateCore(ref state, true, target);
    return;
   }
   target.SetError(state.GetError());
  }
  /// <summary>
  /// Aggregate path: after RunIterations the current frame is resized into the modes array; buffers
  /// are released whenever TryBeginAggregate succeeded.
  /// </summary>
  internal override void ApplyOperatorResult(ref CalculationEngine.EvalState state) {
   if (this.TryBeginAggregate(ref state, true)) {
    if (this.CheckCountRange(ref state, 1, 254)) {
     state.FormulaResult.PrepareCounts();
     Expression savedFunction = state.FormulaResult.CurrentFunction;
     FrameStack.ErrorMode savedMode = state.FormulaResult.ErrorHandlingMode;
     int countLength = state.FormulaResult.GetCountLength();
     int valueStart = state.FormulaResult.GetValueCount();
     int savedCount = state.FormulaResult.Count;
     state.FormulaResult.ErrorHandlingMode = FrameStack.ErrorMode.FrameKind;
     state.FormulaResult.CurrentFunction = this;
     state.FormulaResult.Count = 0;
     this.RunIterations(ref state, 1);
     Operand target = state.GetCurrentFrame();
     this.WriteAllModes(ref state, valueStart, target);
     state.FormulaResult.Count = savedCount;
     state.FormulaResult.SetCountLength(countLength);
     state.FormulaResult.SetValueCount(valueStart);
     state.FormulaResult.ErrorHandlingMode = savedMode;
     state.FormulaResult.CurrentFunction = savedFunction;
    }
    state.FormulaResult.ReleaseBuffers();
   }
  }
  private void EvaluateCore(ref CalculationEngine.EvalState state, bool lazy, Operand target) {
   state.FormulaResult.PrepareCounts();
   Expression savedFunction = state.FormulaResult.CurrentFunction;
   FrameStack.ErrorMode savedMode = state.FormulaResult.ErrorHandlingMode;
   int countLength = state.FormulaResult.GetCountLength();
   int valueStart = state.FormulaResult.GetValueCount();
   int savedCount = state.FormulaResult.Count;
   state.FormulaResult.ErrorHandlingMode = FrameStack.ErrorMode.FrameKind;
   state.FormulaResult.CurrentFunction = this;
   state.FormulaResult.Count = 0;
   if (lazy) {
    this.RunPasses(ref state, true, 1, false);
   } else {
    for (int i = 0; i < this.ArgumentCount(); i++) {
     this.Arguments[i].EvaluateAndStore(ref state);
    }
   }
   // WriteAllModes reads tallies from the buffer ends, so it must run before the buffers are
   // truncated.
   this.WriteAllModes(ref state, valueStart, target);
   state.FormulaResult.Count = savedCount;
   state.FormulaResult.SetCountLength(countLength);
   state.FormulaResult.SetValueCount(valueStart);
   state.FormulaResult.ErrorHandlingMode = savedMode;
   state.FormulaResult.CurrentFunction = savedFunction;
   state.FormulaResult.ReleaseBuffers();
  }
  /// <summary>
  /// The first loop finds the highest tally above 1 and how many values share it; the second writes
  /// those values, in order of first appearance, into a modeCount x 1 array. Example: data
  /// 1,2,2,3,3 gives tallies [1,2,2], bestCount 2, modeCount 2 and the column {2;3}. With no
  /// repeat, #N/A is set and target is left as it was.
  /// </summary>
  private void WriteAllModes(ref CalculationEngine.EvalState state, int valueStart, Operand target) {
   int count = state.FormulaResult.Count;
   int bestIndex = -1;
   int bestCount = 1;
   int modeCount = 0;
   int[] counts = state.FormulaResult.GetCounts();
   int countStart = state.FormulaResult.GetCountLength() - count;
   for (int i = 0; i < count; i++) {
    int current = counts[countStart + i];
    if (current > bestCount) {
     bestCount = current;
     bestIndex = i;
     // A new higher tally restarts the tie count, dropping ties at the old level, including
     // tallies of 1 seen before any repeat.
     modeCount = 1;
    } else if (current == bestCount) {
     modeCount++;
    }
   }
   if (bestIndex >= 0) {
    target.Resize(modeCount, 1);
    int row = 0;
    for (int j = 0; j < count; j++) {
     if (counts[countStart + j] == bestCount) {
      target.GetArray().GetItem(row++, 0).SetNumber(state.FormulaResult.GetValues()[state.FormulaResult.GetValueCount() - count + j]);
     }
    }
    return;
   }
   state.SetError(ValueError.NA);
  }
 }
 /// <summary>
 /// Interpolated percentile of a data set; percentileKind selects whether the position is scaled by
 /// count - 1 or count + 1 and whether the second argument is a fraction or a 0–4 quarter number.
 /// </summary>
 internal sealed class PercentileFunction : StatisticBase {
  /// <summary>
  /// Function id from the constructor, compared with fixed ids in ComputePercentile.
  /// </summary>
  private int percentileKind;
  internal PercentileFunction(CalculationEngine engine, Criteria.CriteriaOperator kind, Expression[] arguments, Expression owner, int functionId) : base(engine, kind, FunctionFlags.ValueOnly | FunctionFlags.Deferred, arguments, owner) {
   this.percentileKind = functionId;
  }
  internal override bool IsArrayFunction() {
   return true;
  }
  /// <summary>
  /// These callbacks append data to the shared value buffer without filtering; blanks go through
  /// AddBlank.
  /// </summary>
  internal override void PushValueArray(ref CalculationEngine.EvalState state, Worksheet2.ValueSink[] cells, int offset, int count) {
   state.FormulaResult.AddValues(cells, offset, count);
  }
  internal override void PushNumberArray(ref CalculationEngine.EvalState state, double[] values, int offset, int count) {
   state.FormulaResult.AddValues(values, offset, count);
  }
  internal override void PushNumber(ref CalculationEngine.EvalState state, double value) {
   state.FormulaResult.AddValue(value);
  }
  internal override void PushBlank(ref CalculationEngine.EvalState state) {
   state.FormulaResult.AddBlank();
  }
  /// <summary>
  /// Exactly two arguments; the data is pushed into target, the percent into a temporary frame, and
  /// target is then overwritten with the result.
  /// </summary>
  internal override void Evaluate(ref CalculationEngine.EvalState state, Operand target) {
   if (this.CheckCountExact(ref state, 2)) {
    this.Arguments[0].PushOperand(ref state, target);
    state.PushFrame();
    Operand percent = state.GetCurrentFrame();
    this.Arguments[1].PushOperand(ref state, percent);
    this.ComputePercentile(ref state, target, percent, target);
    state.PopFrame();
    return;
   }
   target.SetError(state.GetError());
  }
  /// <summary>
  /// Element-wise entry: frames frameIndex and frameIndex+1 already hold the data and one percent
  /// value.
  /// </summary>
  internal override void EvaluateAt(ref CalculationEngine.EvalState state, int frameIndex, NumericResult result) {
   if (this.CheckCountExact(ref state, 2)) {
    this.ComputePercentile(ref state, state.GetFrames()[frameIndex], state.GetFrames()[frameIndex + 1], result);
    return;
   }
   result.SetError(state.GetError());
  }
  /// <summary>
  /// Same frame layout as the other array-aware PrepareOperand methods; only the percent argument
  /// can force element-wise evaluation.
  /// </summary>
  internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand target) {
   if (this.CheckCountExact(ref state, 2)) {
    if (this.IsArrayFormula() || state.HasRecalc()) {
     bool arrayMode = state.EnterArrayMode();
     int frameIndex = state.GetFrameIndex();
     state.PushFrame();
     Operand values = state.GetCurrentFrame();
     this.Arguments[0].PushOperand(ref state, values);
     if (state.HasError()) {
      state.PopFrame();
      target.SetError(state.GetError());
      state.RestoreArrayMode(arrayMode);
      return;
     }
     state.PushFrame();
     Operand percent = state.GetCurrentFrame();
     Expression argument = this.Arguments[1];
     if (argument.IsBooleanResult()) {
      argument.Evaluate(ref state, percent);
     } else {
      argument.PushOperand(ref state, percent);
     }
     bool needsArray = this.IsArrayOperand(ref state, this.Arguments[1], percent);
     if (state.HasNoError()) {
      if (needsArray) {
       this.ApplyArrayArguments(ref state, frameIndex + 1);
       target.CopyFrom(ref state, state.GetFrames()[frameIndex + 1], false);
      } else {
       this.Evaluate(ref state, target);
      }
     } else {
      target.SetError(state.GetError());
     }
     state.PopFrames(state.GetFrameIndex() - frameIndex);
     state.RestoreArrayMode(arrayMode);
     return;
    }
    this.Evaluate(ref state, target);
    return;
   }
   target.SetError(state.GetError());
  }
  internal override void ApplyOperatorResult(ref CalculationEngine.EvalState state) {
   // Aggregate path: the current frame holds the data and is reused for the result; the next frame
   // holds the percent.
   if (this.TryBeginAggregate(ref state, true) && this.CheckCountExact(ref state, 2)) {
    Operand target = state.GetCurrentFrame();
    this.ComputePercentile(ref state, target, state.GetFrames()[state.GetFrameIndex() + 1], target);
   }
  }
  /// <summary>
  /// Only the percent argument is lazy.
  /// </summary>
  internal override bool IsArgumentLazy(int index) {
   return index == 1;
  }
  /// <summary>
  /// CollectSorted appends the data after start, and the code below treats it as ascending: the
  /// percent p is mapped to a zero-based position and the two neighbouring values are interpolated
  /// linearly. Example with data 1,2,3,4 and p=0.3: count - 1 scaling gives 0.9 and 1 + (2-1)*0.9 =
  /// 1.9; count + 1 scaling gives 0.3*5 - 1 = 0.5 and 1.5.
  /// </summary>
  private void ComputePercentile(ref CalculationEngine.EvalState state, Operand data, Operand percent, NumericResult result) {
   // An argument error is passed through before any buffer state is touched.
   if (state.HasError()) {
    result.SetError(state.GetError());
    return;
   }
   Expression savedFunction = state.FormulaResult.CurrentFunction;
   FrameStack.ErrorMode savedMode = state.FormulaResult.ErrorHandlingMode;
   int start = state.FormulaResult.GetValueCount();
   state.FormulaResult.ErrorHandlingMode = FrameStack.ErrorMode.FrameKind;
   state.FormulaResult.CurrentFunction = this;
   data.CollectSorted(ref state);
   // count covers only the values this call added, not entries of an enclosing user of the buffer.
   int count = state.FormulaResult.GetValueCount() - start;
   double position = percent.ToNumber(ref state);
   if (count != 0 && state.HasNoError()) {
    double[] doubleArray = state.FormulaResult.GetValues();
    // For kinds 134 and 135, an argument in 0..4 is truncated and scaled by 0.25, so 1 becomes
    // 0.25; values outside 0..4 stay unchanged and then fail the 0..1 test.
    if (this.percentileKind == 135 || this.percentileKind == 134) {
     if (position >= 0.0 && position <= 4.0) {
      position = (double)state.TruncateToInt(position) * 0.25;
     }
    }
    if (position >= 0.0 && position <= 1.0) {
     // Kinds 127 and 135 use p*(count-1), so 0 and 1 hit the smallest and largest values; the
     // others use p*(count+1)-1, which puts p near 0 or 1 out of range for small sets, e.g. p=0.1
     // with 4 values gives -0.5 and #NUM!.
     if (this.percentileKind == 135 || this.percentileKind == 127) {
      position *= (double)(count - 1);
     } else {
      position *= (double)(count + 1);
      position -= 1.0;
     }
     double lower = Math.Floor(position);
     int lowerIndex = (int)lower;
     // Interpolation needs a next value, so it runs only while lower is below the last index.
     if (lower >= 0.0 && lower < (double)(count - 1)) {
      double fraction = position - lower;
      // A fraction no larger than position times double epsilon counts as an exact hit, so
      // rounding noise returns the element itself; position 0 returns the first value.
      if (fraction <= position * 2.220446049250313E-16) {
       result.SetNumber(doubleArray[lowerIndex]);
      } else {
       result.SetNumberChecked(ref state, doubleArray[lowerIndex] + (doubleArray[lowerIndex + 1] - doubleArray[lowerIndex]) * fraction);
      }
     } else if (lowerIndex == count - 1 && DoubleMath.Compare(ref position, ref lower) == 0) {
      result.SetNumber(doubleArray[lowerIndex]);
     } else {
      state.SetError(ValueError.Num);
     }
    } else {
     state.SetError(ValueError.Num);
    }
   } else {
    // Empty data, or an error while reading the percent, sets #NUM!.
    state.SetError(ValueError.Num);
   }
   // The collected data is discarded by truncating back to start, on success and failure alike.
   state.FormulaResult.SetValueCount(start);
   state.FormulaResult.ErrorHandlingMode = savedMode;
   state.FormulaResult.CurrentFunction = savedFunction;
   state.FormulaResult.ReleaseBuffers();
  }
 }
 /// <summary>
 /// Percent rank of x within a data set, truncated to a number of decimal digits that defaults to
 /// 3; rankKind selects the count - 1 or count + 1 formula.
 /// </summary>
 internal sealed class PercentRankFunction : StatisticBase {
  /// <summary>
  /// Function id from the constructor; 129 selects the count - 1 formula and 128 adds a rounding
  /// step before truncation.
  /// </summary>
  private int rankKind;
  internal PercentRankFunction(CalculationEngine engine, Criteria.CriteriaOperator kind, Expression[] arguments, Expression owner, int functionId) : base(engine, kind, FunctionFlags.ValueOnly | FunctionFlags.Deferred, arguments, owner) {
   this.rankKind = functionId;
  }
  internal override bool IsArrayFunction() {
   return true;
  }
  internal override void PushNumberArray(ref CalculationEngine.EvalState state, double[] values, int offset, int count) {
   state.FormulaResult.AddValues(values, offset, count);
  }
  internal override void PushValueArray(ref CalculationEngine.EvalState state, Worksheet2.ValueSink[] cells, int offset, int count) {
   state.FormulaResult.AddValues(cells, offset, count);
  }
  internal override void PushNumber(ref CalculationEngine.EvalState state, double value) {
   state.FormulaResult.AddValue(value);
  }
  internal override void PushBlank(ref CalculationEngine.EvalState state) {
   state.FormulaResult.AddBlank();
  }
  internal override void Evaluate(ref CalculationEngine.EvalState state, Operand target) {
   if (this.CheckCountRange(ref state, 2, 3)) {
    this.EvaluateArgs(ref state, target);
    return;
   }
   target.SetError(state.GetError());
  }
  /// <summary>
  /// Array-aware path; x and the optional digit count can each force element-wise evaluation
  /// through ApplyArrayArguments.
  /// </summary>
  internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand target) {
   if (this.CheckCountRange(ref state, 2, 3)) {
    if (this.IsArrayFormula() || state.HasRecalc()) {
     bool arrayMode = state.EnterArrayMode();
     int frameIndex = state.GetFrameIndex();
     state.PushFrame();
     Operand values = state.GetCurrentFrame();
     this.Arguments[0].PushOperand(ref state, values);
     if (state.HasError()) {
      state.PopFrame();
      target.SetError(state.GetError());
      state.RestoreArrayMode(arrayMode);
      return;
     }
     state.PushFrame();
     Operand x = state.GetCurrentFrame();
     Expression argument = this.Arguments[1];
     if (argument.IsBooleanResult()) {
      argument.Evaluate(ref state, x);
     } else {
      argument.PushOperand(ref state, x);
     }
     bool needsArray = this.IsArrayOperand(ref state, argument, x);
     Operand significance = null;
     if (this.ArgumentCount() == 3) {
      state.PushFrame();
      significance = state.GetCurrentFrame();
      argument = this.Arguments[2];
      if (argument.IsBooleanResult()) {
       argument.Evaluate(ref state, significance);
      } else {
       argument.PushOperand(ref state, significance);
      }
      if (this.IsArrayOperand(ref state, argument, significance)) {
       needsArray = true;
      }
     }
     if (state.HasNoError()) {
      if (needsArray) {
       this.ApplyArrayArguments(ref state, frameIndex + 1);
       target.CopyFrom(ref state, state.GetFrames()[frameIndex + 1], false);
      } else {
       this.Evaluate(ref state, target);
      }
     } else {
      target.SetError(state.GetError());
     }
     state.PopFrames(state.GetFrameIndex() - frameIndex);
     state.RestoreArrayMode(arrayMode);
     return;
    }
    this.Evaluate(ref state, target);
    return;
   }
   target.SetError(state.GetError());
  }
  /// <summary>
  /// frameIndex holds the data, frameIndex+1 x and, with three arguments, frameIndex+2 the digit
  /// count.
  /// </summary>
  internal override void EvaluateAt(ref CalculationEngine.EvalState state, int frameIndex, NumericResult result) {
   if (this.CheckCountRange(ref state, 2, 3)) {
    this.ComputeRank(ref state, result, state.GetFrames()[frameIndex], state.GetFrames()[frameIndex + 1], (this.ArgumentCount() == 3) ? state.GetFrames()[frameIndex + 2] : null);
    return;
   }
   result.SetError(state.GetError());
  }
  /// <summary>
  /// Aggregate path: the current frame is both the data and the result target.
  /// </summary>
  internal override void ApplyOperatorResult(ref CalculationEngine.EvalState state) {
   if (this.TryBeginAggregate(ref state, true) && this.CheckCountRange(ref state, 2, 3)) {
    this.ComputeRank(ref state, state.GetCurrentFrame(), state.GetCurrentFrame(), state.GetFrames()[state.GetFrameIndex() + 1], (this.ArgumentCount() == 3) ? state.GetFrames()[state.GetFrameIndex() + 2] : null);
   }
  }
  /// <summary>
  /// Data is eager; x and the digit count are lazy.
  /// </summary>
  internal override bool IsArgumentLazy(int index) {
   return index > 0;
  }
  /// <summary>
  /// Data goes into target, which later receives the result too; one or two frames are pushed and
  /// ArgumentCount() - 1 of them popped afterwards.
  /// </summary>
  private void EvaluateArgs(ref CalculationEngine.EvalState state, Operand target) {
   this.Arguments[0].PushOperand(ref state, target);
   state.PushFrame();
   Operand x = state.GetCurrentFrame();
   this.Arguments[1].PushOperand(ref state, x);
   Operand significance = null;
   if (this.ArgumentCount() == 3) {
    state.PushFrame();
    significance = state.GetCurrentFrame();
    this.Arguments[2].PushOperand(ref state, significance);
   }
   this.ComputeRank(ref state, target, target, x, significance);
   state.PopFrames(this.ArgumentCount() - 1);
  }
  /// <summary>
  /// Collects the data as ascending values after start, binary-searches x, turns its position into
  /// a fraction of the set and truncates that to digits places. An argument error, empty data or a
  /// digit count below 1 sets #N/A.
  /// </summary>
  private void ComputeRank(ref CalculationEngine.EvalState state, NumericResult result, Operand data, Operand value, Operand significance) {
   if (state.HasError()) {
    data.SetError(state.GetError());
    return;
   }
   Expression savedFunction = state.FormulaResult.CurrentFunction;
   FrameStack.ErrorMode savedMode = state.FormulaResult.ErrorHandlingMode;
   int start = state.FormulaResult.GetValueCount();
   state.FormulaResult.ErrorHandlingMode = FrameStack.ErrorMode.FrameKind;
   state.FormulaResult.CurrentFunction = this;
   data.CollectSorted(ref state);
   int count = state.FormulaResult.GetValueCount() - start;
   double rank = value.ToNumber(ref state);
   // Without a third argument three decimal digits are kept.
   int digits = (significance == null) ? 3 : significance.ToInt(ref state);
   if (state.HasNoError() && count != 0 && digits > 0) {
    double[] doubleArray = state.FormulaResult.GetValues();
    int high = state.FormulaResult.GetValueCount() - 1;
    int low = start;
    // The search ends with mid on the first value not below x, or on the last value when all
    // values are below x. Duplicates resolve to their first copy, so only values strictly below x
    // count as lower.
    int mid = (low + high) / 2;
    while (low != high) {
     if (rank > doubleArray[mid]) {
      low = mid + 1;
     } else {
      if (mid == low || rank > doubleArray[mid - 1]) {
       break;
      }
      high = mid - 1;
     }
     mid = (low + high) / 2;
    }
    // Kind 129 ranks as position / (count - 1): with data 1,2,3,4, x=2 gives 1/3 and x=2.5 gives
    // (1 + 0.5)/3 = 0.5.
    if (this.rankKind == 129) {
     if (rank == doubleArray[mid]) {
      // A match on the last element returns 1 directly, which also covers a single-value set where
      // count - 1 would be zero.
      if (mid + 1 == state.FormulaResult.GetValueCount()) {
       rank = 1.0;
      } else {
       rank = (double)(mid - start) / (double)(count - 1);
      }
     } else if (rank < doubleArray[mid] && mid > start && rank > doubleArray[mid - 1]) {
      rank = ((double)(mid - start - 1) + (rank - doubleArray[mid - 1]) / (doubleArray[mid] - doubleArray[mid - 1])) / (double)(count - 1);
     } else {
      state.SetError(ValueError.NA);
     }
    } else if (rank == doubleArray[mid]) {
     // Other kinds use (position + 1)/(count + 1): with data 1,2,3,4, x=2 gives 2/5 = 0.4 and
     // x=2.5 gives (1 + 0.5 + 1)/5 = 0.5.
     rank = (double)(mid - start) / (double)(count + 1) + 1.0 / (double)(count + 1);
    } else if (rank < doubleArray[mid] && mid > start && rank > doubleArray[mid - 1]) {
     rank = ((double)(mid - start - 1) + (rank - doubleArray[mid - 1]) / (doubleArray[mid] - doubleArray[mid - 1])) / (double)(count + 1) + 1.0 / (double)(count + 1);
    } else {
     state.SetError(ValueError.NA);
    }
    // Truncates to digits places by scaling by 10^digits, flooring and scaling back: 1/3 with 3
    // digits becomes 333.33, then 333, then 0.333. More than 20 digits skips truncation.
    if (digits <= 20) {
     DoubleMath.ScaleByPowerOfTen(ref rank, digits);
     // Kind 128 first rounds the scaled value to one decimal, so 399.96 becomes 400.0 and floors
     // to 400 rather than 399.
     if (this.rankKind == 128) {
      rank = Math.Round(rank, 1);
     }
     rank = Math.Floor(rank);
     DoubleMath.ScaleByPowerOfTen(ref rank, -digits);
    }
    result.SetNumber(rank);
   } else {
    state.SetError(ValueError.NA);
   }
   // Collected values are dropped and saved fields restored on every path past the initial error
   // check.
   state.FormulaResult.SetValueCount(start);
   state.FormulaResult.ErrorHandlingMode = savedMode;
   state.FormulaResult.CurrentFunction = savedFunction;
   state.FormulaResult.ReleaseBuffers();
  }
 }
 internal sealed partial class RankFunction : StatisticBase {
  private int countKind;
  internal RankFunction(CalculationEngine engine, Criteria.CriteriaOperator kind, Expression[] arguments, Expression owner, int functionId) : base(engine, kind, FunctionFlags.ValueOnly | FunctionFlags.Deferred, arguments, owner) {
   this.countKind = functionId;
  }
  internal override bool IsArrayFunction() {
   return true;
  }
  internal override void PushValueArray(ref CalculationEngine.EvalState state, Worksheet2.ValueSink[] cells, int offset, int count) {
   state.FormulaResult.AddValues(cells, offset, count);
  }
  internal override void PushNumberArray(ref CalculationEngine.EvalState state, double[] values, int offset, int count) {
   state.FormulaResult.AddValues(values, offset, count);
  }
  internal override void PushNumber(ref CalculationEngine.EvalState state, double value) {
   state.FormulaResult.AddValue(value);
  }
  internal override void PushBlank(ref CalculationEngine.EvalState state) {
   state.FormulaResult.AddBlank();
  }
  internal override void Evaluate(ref CalculationEngine.EvalState state, Operand target) {
   if (this.CheckCountRange(ref state, 2, 3)) {
    this.EvaluateArgs(ref state, target);
    return;
   }
   target.SetError(state.GetError());
  }
  /// <summary>
  /// The first argument (number) and the optional third (order) can force element-wise evaluation;
  /// the reference argument in the middle frame is not checked for arrays. The number is evaluated
  /// before the error check, so a failing number leaves one frame to pop.
  /// </summary>
  internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand target) {
   if (this.CheckCountRange(ref state, 2, 3)) {
    if (this.IsArrayFormula() || state.HasRecalc()) {
     bool arrayMode = state.EnterArrayMode();
     int frameIndex = state.GetFrameIndex();
     state.PushFrame();
     Operand number = state.GetCurrentFrame();
     Expression argument = this.Arguments[0];
     if (argument.IsBooleanResult()) {
      argument.Evaluate(ref state, number);
     } else {
      argument.PushOperand(ref state, number);
     }
     if (state.HasError()) {
      state.PopFrame();
      target.SetError(state.GetError());
      state.RestoreArrayMode(arrayMode);
      return;
     }
     bool needsArray = this.IsArrayOperand(ref state, argument, number);
     state.PushFrame();
     Operand reference = state.GetCurrentFrame();
     this.Arguments[1].PushOperand(ref state, reference);
     Operand order = null;
     if (this.ArgumentCount() == 3) {
      state.PushFrame();
      order = state.GetCurrentFrame();
      argument = this.Arguments[2];
      if (argument.IsBooleanResult()) {
       argument.Evaluate(ref state, order);
      } else {
       argument.PushOperand(ref state, order);
      }
      if (this.IsArrayOperand(ref state, argument, order)) {
       needsArray = true;
      }
     }
     if (state.HasNoError()) {
      if (needsArray) {
       this.ApplyArrayArguments(ref state, frameIndex + 1);
       target.CopyFrom(ref state, state.GetFrames()[frameIndex + 1], false);
      } else {
       this.Evaluate(ref state, target);
      }
     } else {
      target.SetError(state.GetError());
     }
     state.PopFrames(state.GetFrameIndex() - frameIndex);
     state.RestoreArrayMode(arrayMode);
     return;
    }
    this.Evaluate(ref state, target);
    return;
   }
   target.SetError(state.GetError());
  }
  /// <summary>
  /// Frames frameIndex, frameIndex+1 and optionally frameIndex+2 hold the number, the reference
  /// data and the order.
  /// </summary>
  internal override void EvaluateAt(ref CalculationEngine.EvalState state, int frameIndex, NumericResult result) {
   if (this.CheckCountRange(ref state, 2, 3)) {
    this.ComputeRank(ref state, result, state.GetFrames()[frameIndex], state.GetFrames()[frameIndex + 1], (this.ArgumentCount() == 3) ? state.GetFrames()[frameIndex + 2] : null);
    return;
   }
   result.SetError(state.GetError());
  }
  /// <summary>
  /// Aggregate path: the current frame is passed twice, as result and as number, matching
  /// EvaluateArgs.
  /// </summary>
  internal override void ApplyOperatorResult(ref CalculationEngine.EvalState state) {
   if (this.TryBeginAggregate(ref state, true)) {
    this.ComputeRank(ref state, state.GetCurrentFrame(), state.GetCurrentFrame(), state.GetFrames()[state.GetFrameIndex() + 1], (this.ArgumentCount() == 3) ? state.GetFrames()[state.GetFrameIndex() + 2] : null);
   }
  }
  /// <summary>
  /// Only the number argument is evaluated eagerly.
  /// </summary>
  internal override bool IsArgumentLazy(int index) {
   return index > 0;
  }
  /// <summary>
  /// The number is pushed into target, which is passed to ComputeRank both as result and as number
  /// operand; ArgumentCount() - 1 frames are popped afterwards, matching the one or two pushed
  /// here.
  /// </summary>
  private void EvaluateArgs(ref CalculationEngine.EvalState state, Operand target) {
   this.Arguments[0].PushOperand(ref state, target);
   state.PushFrame();
   Operand reference = state.GetCurrentFrame();
   this.Arguments[1].PushOperand(ref state, reference);
   Operand order = null;
   if (this.ArgumentCount() == 3) {
    state.PushFrame();
    order = state.GetCurrentFrame();
    this.Arguments[2].PushOperand(ref state, order);
   }
   this.ComputeRank(ref state, target, target, reference, order);
   state.PopFrames(this.ArgumentCount() - 1);
  }
 }
}
