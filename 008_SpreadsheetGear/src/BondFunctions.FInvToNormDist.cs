/*
 * Exposes a set of statistical worksheet functions as expression nodes for the calculation engine.
 * Each node checks its argument count and then passes the converted arguments to a numeric
 * routine. The classes other than FInvFunction share one pattern. Evaluate writes a scalar into an
 * Operand. PrepareOperand picks either that scalar path or an array path that pushes one frame per
 * argument onto the EvalState stack, and EvaluateAt reads those frames back for one element.
 * EvaluateAsRecord and EvaluateAsDoubleValue compute the same value straight from the arguments
 * into a sink or a return value. The shared EvalState carries the error, the frame stack and the
 * array-mode flag, and errors are read back from it with GetError.
 */
using System;
using SpreadsheetGear;

internal partial class BondFunctions
{
  internal sealed partial class FInvFunction : BondFunctions.ArgumentEvaluator
  {
    /// <summary>
    /// Converts the arguments left to right: a double probability, then two int degrees of freedom.
    /// InverseFDist validates them and writes the value into the sink. With anything other than
    /// exactly three arguments, the state's current error goes to the sink instead.
    /// </summary>
    internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
    {
      if (this.CheckCountExact(ref state, 3))
        sink.SetNumber(ref state, this.InverseFDist(ref state, BondFunctions.EvaluateDouble(ref state, this.Arguments[0]), BondFunctions.EvaluateInt(ref state, this.Arguments[1]), BondFunctions.EvaluateInt(ref state, this.Arguments[2])));
      else
        state.WriteErrorTo(ref sink);
    }

    /// <summary>
    /// Computes the same value as EvaluateAsRecord but returns it as a double. A count mismatch
    /// returns 0.0 and leaves any error in state for the caller to read.
    /// </summary>
    internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
    {
      if (this.CheckCountExact(ref state, 3))
        return this.InverseFDist(ref state, BondFunctions.EvaluateDouble(ref state, this.Arguments[0]), BondFunctions.EvaluateInt(ref state, this.Arguments[1]), BondFunctions.EvaluateInt(ref state, this.Arguments[2]));
      // 0.0 here carries no meaning of its own; callers must consult the state's error to tell it
      // apart from a real zero.
      return 0.0;
    }

    /// <summary>
    /// Computes d = d2·b / (d1 − d1·b), where b = InverseBeta(probability, d1/2, d2/2). This is the
    /// F-distribution quantile relation when b is a beta quantile. Every rejected input and every
    /// non-finite result ends in the #NUM error at the bottom.
    /// </summary>
    internal double InverseFDist(ref CalculationEngine.EvalState state, double probability, int numeratorDegrees, int denominatorDegrees)
    {
      // Both degrees of freedom must be at least 1, and the probability must lie in [0, 1). A
      // probability of exactly 1 is rejected here instead of being passed to InverseBeta.
      if (numeratorDegrees > 0 && denominatorDegrees > 0 && probability >= 0.0 && probability < 1.0)
      {
        // The shape parameters are half the degrees of freedom. For d1 = 2 and d2 = 4 the call is
        // InverseBeta(probability, 1.0, 2.0).
        double beta = BetaDistributionMath.InverseBeta(probability, (double) numeratorDegrees * 0.5, (double) denominatorDegrees * 0.5);
        // Worked example: with d1 = 2, d2 = 4 and beta = 0.5, d = 4·0.5 / (2 − 2·0.5) = 2 / 1 = 2.
        // The denominator is d1·(1 − beta), so it only reaches zero when beta is 1.
        double d = (double) denominatorDegrees * beta / ((double) numeratorDegrees - (double) numeratorDegrees * beta);
        double x = Math.Abs(d);
        // Accepts a finite result whose magnitude is at least the smallest normal double,
        // 2.2250738585072014E-308, and returns it with its sign. NaN fails both comparisons and
        // falls through.
        if (x <= double.MaxValue && x >= 2.2250738585072014E-308)
          return d;
        // A finite magnitude below that bound, such as zero or a subnormal like 1e-310, is flushed
        // to 0.0 rather than reported as an error.
        if (x <= double.MaxValue)
          return 0.0;
      }
      // Reached for invalid arguments and for infinite or NaN results. The #NUM error is recorded
      // in state, and 0.0 is returned with it.
      state.SetError(ValueError.Num);
      return 0.0;
    }
  }

  /// <summary>
  /// Four-argument node: three doubles and a boolean flag, passed to
  /// ArithmeticFunctions.GammaDistribution. It can be evaluated element by element when an argument
  /// yields an array.
  /// </summary>
  internal sealed class GammaDistFunction : BondFunctions.ArgumentEvaluator
  {
    /// <summary>
    /// Forwards the engine, operator, argument expressions and parent to the base evaluator with
    /// the ValueOnly and Deferred flags. The class keeps no fields of its own.
    /// </summary>
    internal GammaDistFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator functionOperator, BondFunctions.Expression[] arguments, BondFunctions.Expression parent)
      : base(engine, functionOperator, FunctionFlags.ValueOnly | FunctionFlags.Deferred, arguments, parent)
    {
    }

    /// <summary>
    /// Marks this node as accepting array arguments.
    /// </summary>
    internal override bool IsArrayFunction()
    {
      return true;
    }

    /// <summary>
    /// Scalar path. It checks for exactly four arguments, converts them in order, and stores the
    /// GammaDistribution value in result. On a count mismatch, result receives the state's error.
    /// </summary>
    internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
    {
      if (this.CheckCountExact(ref state, 4))
        result.SetNumber(BondFunctions.ArithmeticFunctions.GammaDistribution(ref state, BondFunctions.EvaluateDouble(ref state, this.Arguments[0]), BondFunctions.EvaluateDouble(ref state, this.Arguments[1]), BondFunctions.EvaluateDouble(ref state, this.Arguments[2]), BondFunctions.EvaluateBool(ref state, this.Arguments[3])));
      else
        result.SetError(state.GetError());
    }

    /// <summary>
    /// Chooses between scalar and element-wise evaluation. The plain Evaluate path is taken only
    /// when HasArrayArguments and state.HasRecalc both report false. Otherwise every argument is
    /// placed in its own frame so that array values can be found and applied.
    /// </summary>
    internal override void PrepareOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
    {
      if (!this.HasArrayArguments() && !state.HasRecalc())
      {
        this.Evaluate(ref state, result);
      }
      else
      {
        // A count mismatch skips all frame work and array-mode changes, and SetErrorResult stores
        // the error.
        if (this.CheckCountExact(ref state, 4))
        {
          // The value returned by EnterArrayMode is kept and written back with SetArrayMode after
          // the frames are popped. This restores it on both the error and the success branches.
          bool arrayMode = state.EnterArrayMode();
          // Captures the stack position before any push. Argument i is expected at frameIndex + 1
          // + i, which is why ApplyArrayArguments and CopyFrom use frameIndex + 1. For example,
          // with frameIndex 10 and four arguments, frames 11 to 14 hold them.
          int frameIndex = state.GetFrameIndex();
          // Becomes true as soon as any argument evaluates to an array operand. It selects the
          // broadcast path below instead of a scalar Evaluate.
          bool foundArray = false;
          for (int index = 0; index < this.ArgumentCount(); ++index)
          {
            // Each argument gets a fresh frame, and the current frame is the operand that receives
            // that argument's value.
            state.PushFrame();
            BondFunctions.Operand operand = state.GetCurrentFrame();
            BondFunctions.Expression argument = this.Arguments[index];
            // Boolean-valued arguments are fully evaluated into their frame. All other arguments
            // go through PushOperand.
            if (argument.IsBooleanResult())
              argument.Evaluate(ref state, operand);
            else
              argument.PushOperand(ref state, operand);
            // IsArgumentLazy returns true for every index, so this reduces to IsArrayOperand. A
            // single array argument is enough to switch to element-wise evaluation.
            if (this.IsArgumentLazy(index) && this.IsArrayOperand(ref state, argument, operand))
              foundArray = true;
          }
          // Any error recorded in state while the arguments were processed takes precedence over
          // both evaluation paths and is copied into result.
          if (state.HasNoError())
          {
            if (foundArray)
            {
              // ApplyArrayArguments starts from the first argument's frame. The combined outcome
              // is then copied from that same frame into result.
              this.ApplyArrayArguments(ref state, frameIndex + 1);
              result.CopyFrom(ref state, state.GetFrames()[frameIndex + 1], false);
            }
            else
              this.Evaluate(ref state, result);
          }
          else
            result.SetError(state.GetError());
          // The pop count is computed from the current index rather than assumed to equal the
          // argument count. This returns the stack to its depth at entry on every branch after the
          // count check.
          state.PopFrames(state.GetFrameIndex() - frameIndex);
          state.SetArrayMode(arrayMode);
        }
        else
          result.SetErrorResult(ref state, state.GetError());
      }
    }

    /// <summary>
    /// Every argument index is treated as lazy, so none is excluded from the array check in
    /// PrepareOperand.
    /// </summary>
    internal override bool IsArgumentLazy(int index)
    {
      return true;
    }

    /// <summary>
    /// Element-wise evaluation. index is the frame of the first argument, and the other three
    /// follow in consecutive frames, the layout PrepareOperand builds. Values are read with the
    /// criteria converters instead of re-evaluating the argument expressions.
    /// </summary>
    internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
    {
      if (this.CheckCountExact(ref state, 4))
        result.SetNumber(BondFunctions.ArithmeticFunctions.GammaDistribution(ref state, BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index]), BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index + 1]), BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index + 2]), BondFunctions.EvaluateCriteriaBool(ref state, state.GetFrames()[index + 3])));
      else
        result.SetError(state.GetError());
    }

    /// <summary>
    /// Record-sink entry point that converts the arguments the same way as Evaluate. A count
    /// mismatch writes the state's error into the sink.
    /// </summary>
    internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
    {
      if (this.CheckCountExact(ref state, 4))
        sink.SetNumber(ref state, BondFunctions.ArithmeticFunctions.GammaDistribution(ref state, BondFunctions.EvaluateDouble(ref state, this.Arguments[0]), BondFunctions.EvaluateDouble(ref state, this.Arguments[1]), BondFunctions.EvaluateDouble(ref state, this.Arguments[2]), BondFunctions.EvaluateBool(ref state, this.Arguments[3])));
      else
        state.WriteErrorTo(ref sink);
    }

    /// <summary>
    /// Double-returning entry point. It returns 0.0 on a count mismatch, so callers must check the
    /// state for an error.
    /// </summary>
    internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
    {
      if (this.CheckCountExact(ref state, 4))
        return BondFunctions.ArithmeticFunctions.GammaDistribution(ref state, BondFunctions.EvaluateDouble(ref state, this.Arguments[0]), BondFunctions.EvaluateDouble(ref state, this.Arguments[1]), BondFunctions.EvaluateDouble(ref state, this.Arguments[2]), BondFunctions.EvaluateBool(ref state, this.Arguments[3]));
      return 0.0;
    }
  }

  /// <summary>
  /// Three-argument node: three doubles passed to TernaryMath.GammaInverse, with the same scalar,
  /// frame-based and direct entry points as GammaDistFunction.
  /// </summary>
  internal sealed class GammaInvFunction : BondFunctions.ArgumentEvaluator
  {
    internal GammaInvFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator functionOperator, BondFunctions.Expression[] arguments, BondFunctions.Expression parent)
      : base(engine, functionOperator, FunctionFlags.ValueOnly | FunctionFlags.Deferred, arguments, parent)
    {
    }

    internal override bool IsArrayFunction()
    {
      return true;
    }

    /// <summary>
    /// Checks for exactly three arguments and stores the GammaInverse value in result. Otherwise
    /// result receives the state's current error.
    /// </summary>
    internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
    {
      if (this.CheckCountExact(ref state, 3))
        result.SetNumber(BondFunctions.TernaryMath.GammaInverse(ref state, BondFunctions.EvaluateDouble(ref state, this.Arguments[0]), BondFunctions.EvaluateDouble(ref state, this.Arguments[1]), BondFunctions.EvaluateDouble(ref state, this.Arguments[2])));
      else
        result.SetError(state.GetError());
    }

    /// <summary>
    /// Uses the same frame protocol as GammaDistFunction.PrepareOperand, with the three arguments
    /// in frames frameIndex + 1 through frameIndex + 3.
    /// </summary>
    internal override void PrepareOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
    {
      if (!this.HasArrayArguments() && !state.HasRecalc())
      {
        this.Evaluate(ref state, result);
      }
      else
      {
        if (this.CheckCountExact(ref state, 3))
        {
          bool arrayMode = state.EnterArrayMode();
          int frameIndex = state.GetFrameIndex();
          bool foundArray = false;
          for (int index = 0; index < this.ArgumentCount(); ++index)
          {
            state.PushFrame();
            BondFunctions.Operand operand = state.GetCurrentFrame();
            BondFunctions.Expression argument = this.Arguments[index];
            if (argument.IsBooleanResult())
              argument.Evaluate(ref state, operand);
            else
              argument.PushOperand(ref state, operand);
            if (this.IsArgumentLazy(index) && this.IsArrayOperand(ref state, argument, operand))
              foundArray = true;
          }
          // Only an error-free argument pass reaches either the broadcast or the scalar
          // computation.
          if (state.HasNoError())
          {
            if (foundArray)
            {
              this.ApplyArrayArguments(ref state, frameIndex + 1);
              result.CopyFrom(ref state, state.GetFrames()[frameIndex + 1], false);
            }
            else
              this.Evaluate(ref state, result);
          }
          else
            result.SetError(state.GetError());
          // If the index is 8 here and was 5 at entry, PopFrames receives 3, which matches one
          // frame per argument.
          state.PopFrames(state.GetFrameIndex() - frameIndex);
          state.SetArrayMode(arrayMode);
        }
        else
          result.SetErrorResult(ref state, state.GetError());
      }
    }

    internal override bool IsArgumentLazy(int index)
    {
      return true;
    }

    /// <summary>
    /// Reads the three arguments from frames index, index + 1 and index + 2, each as a double
    /// through EvaluateCriteriaDouble.
    /// </summary>
    internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
    {
      if (this.CheckCountExact(ref state, 3))
        result.SetNumber(BondFunctions.TernaryMath.GammaInverse(ref state, BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index]), BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index + 1]), BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index + 2])));
      else
        result.SetError(state.GetError());
    }

    /// <summary>
    /// Sends the GammaInverse value to the sink when there are exactly three arguments. Otherwise
    /// the sink receives the state's error.
    /// </summary>
    internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
    {
      if (this.CheckCountExact(ref state, 3))
        sink.SetNumber(ref state, BondFunctions.TernaryMath.GammaInverse(ref state, BondFunctions.EvaluateDouble(ref state, this.Arguments[0]), BondFunctions.EvaluateDouble(ref state, this.Arguments[1]), BondFunctions.EvaluateDouble(ref state, this.Arguments[2])));
      else
        state.WriteErrorTo(ref sink);
    }

    internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
    {
      if (this.CheckCountExact(ref state, 3))
        return BondFunctions.TernaryMath.GammaInverse(ref state, BondFunctions.EvaluateDouble(ref state, this.Arguments[0]), BondFunctions.EvaluateDouble(ref state, this.Arguments[1]), BondFunctions.EvaluateDouble(ref state, this.Arguments[2]));
      return 0.0;
    }
  }

  /// <summary>
  /// One-argument node whose value comes from state.LogGamma applied to the converted double.
  /// </summary>
  internal sealed class GammaLnPreciseFunction : BondFunctions.ArgumentEvaluator
  {
    internal GammaLnPreciseFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator functionOperator, BondFunctions.Expression[] arguments, BondFunctions.Expression parent)
      : base(engine, functionOperator, FunctionFlags.ValueOnly | FunctionFlags.Deferred, arguments, parent)
    {
    }

    internal override bool IsArrayFunction()
    {
      return true;
    }

    /// <summary>
    /// Requires exactly one argument. The double is passed to the state's LogGamma and the result
    /// stored in result.
    /// </summary>
    internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
    {
      if (this.CheckCountExact(ref state, 1))
        result.SetNumber(state.LogGamma(BondFunctions.EvaluateDouble(ref state, this.Arguments[0])));
      else
        result.SetError(state.GetError());
    }

    /// <summary>
    /// With a single argument only one frame is pushed, so foundArray simply reflects whether that
    /// argument is an array operand.
    /// </summary>
    internal override void PrepareOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
    {
      if (!this.HasArrayArguments() && !state.HasRecalc())
      {
        this.Evaluate(ref state, result);
      }
      else
      {
        if (this.CheckCountExact(ref state, 1))
        {
          bool arrayMode = state.EnterArrayMode();
          int frameIndex = state.GetFrameIndex();
          bool foundArray = false;
          for (int index = 0; index < this.ArgumentCount(); ++index)
          {
            state.PushFrame();
            BondFunctions.Operand operand = state.GetCurrentFrame();
            BondFunctions.Expression argument = this.Arguments[index];
            if (argument.IsBooleanResult())
              argument.Evaluate(ref state, operand);
            else
              argument.PushOperand(ref state, operand);
            if (this.IsArgumentLazy(index) && this.IsArrayOperand(ref state, argument, operand))
              foundArray = true;
          }
          if (state.HasNoError())
          {
            if (foundArray)
            {
              this.ApplyArrayArguments(ref state, frameIndex + 1);
              result.CopyFrom(ref state, state.GetFrames()[frameIndex + 1], false);
            }
            else
              this.Evaluate(ref state, result);
          }
          else
            result.SetError(state.GetError());
          state.PopFrames(state.GetFrameIndex() - frameIndex);
          state.SetArrayMode(arrayMode);
        }
        else
          result.SetErrorResult(ref state, state.GetError());
      }
    }

    internal override bool IsArgumentLazy(int index)
    {
      return true;
    }

    /// <summary>
    /// Reads the one argument from frame index and applies LogGamma to it.
    /// </summary>
    internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
    {
      if (this.CheckCountExact(ref state, 1))
        result.SetNumber(state.LogGamma(BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index])));
      else
        result.SetError(state.GetError());
    }

    internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
    {
      if (this.CheckCountExact(ref state, 1))
        sink.SetNumber(ref state, state.LogGamma(BondFunctions.EvaluateDouble(ref state, this.Arguments[0])));
      else
        state.WriteErrorTo(ref sink);
    }

    /// <summary>
    /// Returns LogGamma of the argument, or 0.0 with the error left in state when the count is not
    /// one.
    /// </summary>
    internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
    {
      if (this.CheckCountExact(ref state, 1))
        return state.LogGamma(BondFunctions.EvaluateDouble(ref state, this.Arguments[0]));
      return 0.0;
    }
  }

  /// <summary>
  /// Five-argument node: four integer counts and a cumulative flag, handled by the local
  /// HypergeomDist routine.
  /// </summary>
  internal sealed class HypgeomDistFunction : BondFunctions.ArgumentEvaluator
  {
    internal HypgeomDistFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator functionOperator, BondFunctions.Expression[] arguments, BondFunctions.Expression parent)
      : base(engine, functionOperator, FunctionFlags.ValueOnly | FunctionFlags.Deferred, arguments, parent)
    {
    }

    internal override bool IsArrayFunction()
    {
      return true;
    }

    /// <summary>
    /// The four counts are converted with EvaluateInt in the order sample successes, sample size,
    /// population successes, population size, then the boolean flag.
    /// </summary>
    internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
    {
      if (this.CheckCountExact(ref state, 5))
        result.SetNumber(HypgeomDistFunction.HypergeomDist(ref state, BondFunctions.EvaluateInt(ref state, this.Arguments[0]), BondFunctions.EvaluateInt(ref state, this.Arguments[1]), BondFunctions.EvaluateInt(ref state, this.Arguments[2]), BondFunctions.EvaluateInt(ref state, this.Arguments[3]), BondFunctions.EvaluateBool(ref state, this.Arguments[4])));
      else
        result.SetError(state.GetError());
    }

    internal override void PrepareOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
    {
      if (!this.HasArrayArguments() && !state.HasRecalc())
      {
        this.Evaluate(ref state, result);
      }
      else
      {
        if (this.CheckCountExact(ref state, 5))
        {
          bool arrayMode = state.EnterArrayMode();
          int frameIndex = state.GetFrameIndex();
          bool foundArray = false;
          for (int index = 0; index < this.ArgumentCount(); ++index)
          {
            state.PushFrame();
            BondFunctions.Operand operand = state.GetCurrentFrame();
            BondFunctions.Expression argument = this.Arguments[index];
            if (argument.IsBooleanResult())
              argument.Evaluate(ref state, operand);
            else
              argument.PushOperand(ref state, operand);
            if (this.IsArgumentLazy(index) && this.IsArrayOperand(ref state, argument, operand))
              foundArray = true;
          }
          if (state.HasNoError())
          {
            if (foundArray)
            {
              this.ApplyArrayArguments(ref state, frameIndex + 1);
              result.CopyFrom(ref state, state.GetFrames()[frameIndex + 1], false);
            }
            else
              this.Evaluate(ref state, result);
          }
          else
            result.SetError(state.GetError());
          state.PopFrames(state.GetFrameIndex() - frameIndex);
          state.SetArrayMode(arrayMode);
        }
        else
          result.SetErrorResult(ref state, state.GetError());
      }
    }

    internal override bool IsArgumentLazy(int index)
    {
      return true;
    }

    /// <summary>
    /// Reads the four counts from frames index to index + 3 as ints, and the flag from frame index
    /// + 4.
    /// </summary>
    internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
    {
      if (this.CheckCountExact(ref state, 5))
        result.SetNumber(HypgeomDistFunction.HypergeomDist(ref state, BondFunctions.EvaluateCriteriaInt(ref state, state.GetFrames()[index]), BondFunctions.EvaluateCriteriaInt(ref state, state.GetFrames()[index + 1]), BondFunctions.EvaluateCriteriaInt(ref state, state.GetFrames()[index + 2]), BondFunctions.EvaluateCriteriaInt(ref state, state.GetFrames()[index + 3]), BondFunctions.EvaluateCriteriaBool(ref state, state.GetFrames()[index + 4])));
      else
        result.SetError(state.GetError());
    }

    internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
    {
      if (this.CheckCountExact(ref state, 5))
        sink.SetNumber(ref state, HypgeomDistFunction.HypergeomDist(ref state, BondFunctions.EvaluateInt(ref state, this.Arguments[0]), BondFunctions.EvaluateInt(ref state, this.Arguments[1]), BondFunctions.EvaluateInt(ref state, this.Arguments[2]), BondFunctions.EvaluateInt(ref state, this.Arguments[3]), BondFunctions.EvaluateBool(ref state, this.Arguments[4])));
      else
        state.WriteErrorTo(ref sink);
    }

    internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
    {
      if (this.CheckCountExact(ref state, 5))
        return HypgeomDistFunction.HypergeomDist(ref state, BondFunctions.EvaluateInt(ref state, this.Arguments[0]), BondFunctions.EvaluateInt(ref state, this.Arguments[1]), BondFunctions.EvaluateInt(ref state, this.Arguments[2]), BondFunctions.EvaluateInt(ref state, this.Arguments[3]), BondFunctions.EvaluateBool(ref state, this.Arguments[4]));
      return 0.0;
    }

    /// <summary>
    /// Validates the four counts together. It then computes either the cumulative value or the
    /// point probability through DiscreteDistributions, and applies the same flush-to-zero and #NUM
    /// rules as the other local helpers.
    /// </summary>
    private static double HypergeomDist(ref CalculationEngine.EvalState state, int sampleSuccesses, int sampleSize, int populationSuccesses, int populationSize, bool cumulative)
    {
      // Sample successes must fit between max(0, n − N + K) and min(n, K), with 0 ≤ n ≤ N, 0 ≤ K ≤
      // N and N > 0. Example: k = 1, n = 4, K = 8, N = 20 gives bounds 0 and 4, which is accepted.
      // k = 0, n = 15, K = 8, N = 20 gives a lower bound of 3, so it is #NUM.
      if (sampleSuccesses >= 0 && sampleSuccesses <= sampleSize && (sampleSuccesses <= Math.Min(sampleSize, populationSuccesses) && sampleSuccesses >= Math.Max(0, sampleSize - populationSize + populationSuccesses)) && (sampleSize >= 0 && sampleSize <= populationSize && (populationSuccesses >= 0 && populationSuccesses <= populationSize) && populationSize > 0))
      {
        double d = 0.0;
        // The flag picks HypergeometricCdf when true and HypergeometricProbability when false.
        // Both receive the same four validated counts.
        if (cumulative)
          d = DiscreteDistributions.HypergeometricCdf(sampleSuccesses, sampleSize, populationSuccesses, populationSize);
        else
          d = DiscreteDistributions.HypergeometricProbability(sampleSuccesses, sampleSize, populationSuccesses, populationSize);
        double x = Math.Abs(d);
        // Finite magnitudes at or above the smallest normal double are returned unchanged, smaller
        // finite ones become 0.0, and infinite or NaN results fall through to #NUM.
        if (x <= double.MaxValue && x >= 2.2250738585072014E-308)
          return d;
        if (x <= double.MaxValue)
          return 0.0;
      }
      state.SetError(ValueError.Num);
      return 0.0;
    }
  }

  /// <summary>
  /// Four-argument node: value, mean and standard deviation as doubles plus a cumulative flag,
  /// evaluated by the local LogNormDist routine.
  /// </summary>
  internal sealed class LognormDistFunction : BondFunctions.ArgumentEvaluator
  {
    internal LognormDistFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator functionOperator, BondFunctions.Expression[] arguments, BondFunctions.Expression parent)
      : base(engine, functionOperator, FunctionFlags.ValueOnly | FunctionFlags.Deferred, arguments, parent)
    {
    }

    internal override bool IsArrayFunction()
    {
      return true;
    }

    /// <summary>
    /// Requires exactly four arguments. The converted values go to LogNormDist, which records #NUM
    /// in state for invalid ones.
    /// </summary>
    internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
    {
      if (this.CheckCountExact(ref state, 4))
        result.SetNumber(LognormDistFunction.LogNormDist(ref state, BondFunctions.EvaluateDouble(ref state, this.Arguments[0]), BondFunctions.EvaluateDouble(ref state, this.Arguments[1]), BondFunctions.EvaluateDouble(ref state, this.Arguments[2]), BondFunctions.EvaluateBool(ref state, this.Arguments[3])));
      else
        result.SetError(state.GetError());
    }

    internal override void PrepareOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
    {
      if (!this.HasArrayArguments() && !state.HasRecalc())
      {
        this.Evaluate(ref state, result);
      }
      else
      {
        if (this.CheckCountExact(ref state, 4))
        {
          bool arrayMode = state.EnterArrayMode();
          int frameIndex = state.GetFrameIndex();
          bool foundArray = false;
          for (int index = 0; index < this.ArgumentCount(); ++index)
          {
            state.PushFrame();
            BondFunctions.Operand operand = state.GetCurrentFrame();
            BondFunctions.Expression argument = this.Arguments[index];
            if (argument.IsBooleanResult())
              argument.Evaluate(ref state, operand);
            else
              argument.PushOperand(ref state, operand);
            if (this.IsArgumentLazy(index) && this.IsArrayOperand(ref state, argument, operand))
              foundArray = true;
          }
          if (state.HasNoError())
          {
            if (foundArray)
            {
              this.ApplyArrayArguments(ref state, frameIndex + 1);
              result.CopyFrom(ref state, state.GetFrames()[frameIndex + 1], false);
            }
            else
              this.Evaluate(ref state, result);
          }
          else
            result.SetError(state.GetError());
          state.PopFrames(state.GetFrameIndex() - frameIndex);
          state.SetArrayMode(arrayMode);
        }
        else
          result.SetErrorResult(ref state, state.GetError());
      }
    }

    internal override bool IsArgumentLazy(int index)
    {
      return true;
    }

    internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
    {
      // Reads value, mean and standard deviation from frames index to index + 2, and the
      // cumulative flag from index + 3.
      if (this.CheckCountExact(ref state, 4))
        result.SetNumber(LognormDistFunction.LogNormDist(ref state, BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index]), BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index + 1]), BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index + 2]), BondFunctions.EvaluateCriteriaBool(ref state, state.GetFrames()[index + 3])));
      else
        result.SetError(state.GetError());
    }

    internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
    {
      if (this.CheckCountExact(ref state, 4))
        sink.SetNumber(ref state, LognormDistFunction.LogNormDist(ref state, BondFunctions.EvaluateDouble(ref state, this.Arguments[0]), BondFunctions.EvaluateDouble(ref state, this.Arguments[1]), BondFunctions.EvaluateDouble(ref state, this.Arguments[2]), BondFunctions.EvaluateBool(ref state, this.Arguments[3])));
      else
        state.WriteErrorTo(ref sink);
    }

    internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
    {
      if (this.CheckCountExact(ref state, 4))
        return LognormDistFunction.LogNormDist(ref state, BondFunctions.EvaluateDouble(ref state, this.Arguments[0]), BondFunctions.EvaluateDouble(ref state, this.Arguments[1]), BondFunctions.EvaluateDouble(ref state, this.Arguments[2]), BondFunctions.EvaluateBool(ref state, this.Arguments[3]));
      return 0.0;
    }

    /// <summary>
    /// With the flag set, it evaluates the standard normal CDF at z = (ln value − mean) /
    /// standardDeviation. Otherwise it uses BondFunctions.LogNormalPdf with the same three inputs.
    /// </summary>
    internal static double LogNormDist(ref CalculationEngine.EvalState state, double value, double mean, double standardDeviation, bool cumulative)
    {
      // Value and standard deviation must both be strictly positive. Zero is rejected because its
      // logarithm is undefined. The mean may be any double.
      if (value > 0.0 && standardDeviation > 0.0)
      {
        // Example: value = e, mean = 1, standardDeviation = 2 gives z = (1 − 1) / 2 = 0, so the
        // cumulative branch evaluates StandardCdf(0).
        double d = cumulative ? NormalDistributionMath.StandardCdf((Math.Log(value) - mean) / standardDeviation) : BondFunctions.LogNormalPdf(value, mean, standardDeviation);
        double x = Math.Abs(d);
        // The same magnitude screen as the other helpers: normal finite results pass, tiny finite
        // ones become 0.0, and infinite or NaN results become #NUM.
        if (x <= double.MaxValue && x >= 2.2250738585072014E-308)
          return d;
        if (x <= double.MaxValue)
          return 0.0;
      }
      state.SetError(ValueError.Num);
      return 0.0;
    }
  }

  /// <summary>
  /// Three-argument node that passes three doubles to ExponentialFunction.ComputeExponential. It
  /// adds no checks of its own beyond the argument count.
  /// </summary>
  internal sealed class LognormInvFunction : BondFunctions.ArgumentEvaluator
  {
    internal LognormInvFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator functionOperator, BondFunctions.Expression[] arguments, BondFunctions.Expression parent)
      : base(engine, functionOperator, FunctionFlags.ValueOnly | FunctionFlags.Deferred, arguments, parent)
    {
    }

    internal override bool IsArrayFunction()
    {
      return true;
    }

    /// <summary>
    /// Stores the ComputeExponential result when there are exactly three arguments. Otherwise it
    /// copies the state's error into result.
    /// </summary>
    internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
    {
      if (this.CheckCountExact(ref state, 3))
        result.SetNumber(BondFunctions.ExponentialFunction.ComputeExponential(ref state, BondFunctions.EvaluateDouble(ref state, this.Arguments[0]), BondFunctions.EvaluateDouble(ref state, this.Arguments[1]), BondFunctions.EvaluateDouble(ref state, this.Arguments[2])));
      else
        result.SetError(state.GetError());
    }

    internal override void PrepareOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
    {
      if (!this.HasArrayArguments() && !state.HasRecalc())
      {
        this.Evaluate(ref state, result);
      }
      else
      {
        if (this.CheckCountExact(ref state, 3))
        {
          bool arrayMode = state.EnterArrayMode();
          int frameIndex = state.GetFrameIndex();
          bool foundArray = false;
          for (int index = 0; index < this.ArgumentCount(); ++index)
          {
            state.PushFrame();
            BondFunctions.Operand operand = state.GetCurrentFrame();
            BondFunctions.Expression argument = this.Arguments[index];
            if (argument.IsBooleanResult())
              argument.Evaluate(ref state, operand);
            else
              argument.PushOperand(ref state, operand);
            if (this.IsArgumentLazy(index) && this.IsArrayOperand(ref state, argument, operand))
              foundArray = true;
          }
          if (state.HasNoError())
          {
            if (foundArray)
            {
              this.ApplyArrayArguments(ref state, frameIndex + 1);
              result.CopyFrom(ref state, state.GetFrames()[frameIndex + 1], false);
            }
            else
              this.Evaluate(ref state, result);
          }
          else
            result.SetError(state.GetError());
          state.PopFrames(state.GetFrameIndex() - frameIndex);
          state.SetArrayMode(arrayMode);
        }
        else
          result.SetErrorResult(ref state, state.GetError());
      }
    }

    internal override bool IsArgumentLazy(int index)
    {
      return true;
    }

    internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
    {
      // Reads the three doubles from frames index, index + 1 and index + 2 and passes them on in
      // that order.
      if (this.CheckCountExact(ref state, 3))
        result.SetNumber(BondFunctions.ExponentialFunction.ComputeExponential(ref state, BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index]), BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index + 1]), BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index + 2])));
      else
        result.SetError(state.GetError());
    }

    internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
    {
      if (this.CheckCountExact(ref state, 3))
        sink.SetNumber(ref state, BondFunctions.ExponentialFunction.ComputeExponential(ref state, BondFunctions.EvaluateDouble(ref state, this.Arguments[0]), BondFunctions.EvaluateDouble(ref state, this.Arguments[1]), BondFunctions.EvaluateDouble(ref state, this.Arguments[2])));
      else
        state.WriteErrorTo(ref sink);
    }

    internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
    {
      if (this.CheckCountExact(ref state, 3))
        return BondFunctions.ExponentialFunction.ComputeExponential(ref state, BondFunctions.EvaluateDouble(ref state, this.Arguments[0]), BondFunctions.EvaluateDouble(ref state, this.Arguments[1]), BondFunctions.EvaluateDouble(ref state, this.Arguments[2]));
      return 0.0;
    }
  }

  /// <summary>
  /// Four-argument node: two integer counts, a double probability and a cumulative flag, evaluated
  /// by the local NegBinomDist routine.
  /// </summary>
  internal sealed class NegBinomDistFunction : BondFunctions.ArgumentEvaluator
  {
    internal NegBinomDistFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator functionOperator, BondFunctions.Expression[] arguments, BondFunctions.Expression parent)
      : base(engine, functionOperator, FunctionFlags.ValueOnly | FunctionFlags.Deferred, arguments, parent)
    {
    }

    internal override bool IsArrayFunction()
    {
      return true;
    }

    /// <summary>
    /// Converts the first two arguments with EvaluateInt, the third with EvaluateDouble and the
    /// fourth with EvaluateBool before calling NegBinomDist.
    /// </summary>
    internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
    {
      if (this.CheckCountExact(ref state, 4))
        result.SetNumber(NegBinomDistFunction.NegBinomDist(ref state, BondFunctions.EvaluateInt(ref state, this.Arguments[0]), BondFunctions.EvaluateInt(ref state, this.Arguments[1]), BondFunctions.EvaluateDouble(ref state, this.Arguments[2]), BondFunctions.EvaluateBool(ref state, this.Arguments[3])));
      else
        result.SetError(state.GetError());
    }

    internal override void PrepareOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
    {
      if (!this.HasArrayArguments() && !state.HasRecalc())
      {
        this.Evaluate(ref state, result);
      }
      else
      {
        if (this.CheckCountExact(ref state, 4))
        {
          bool arrayMode = state.EnterArrayMode();
          int frameIndex = state.GetFrameIndex();
          bool foundArray = false;
          for (int index = 0; index < this.ArgumentCount(); ++index)
          {
            state.PushFrame();
            BondFunctions.Operand operand = state.GetCurrentFrame();
            BondFunctions.Expression argument = this.Arguments[index];
            if (argument.IsBooleanResult())
              argument.Evaluate(ref state, operand);
            else
              argument.PushOperand(ref state, operand);
            if (this.IsArgumentLazy(index) && this.IsArrayOperand(ref state, argument, operand))
              foundArray = true;
          }
          if (state.HasNoError())
          {
            if (foundArray)
            {
              this.ApplyArrayArguments(ref state, frameIndex + 1);
              result.CopyFrom(ref state, state.GetFrames()[frameIndex + 1], false);
            }
            else
              this.Evaluate(ref state, result);
          }
          else
            result.SetError(state.GetError());
          state.PopFrames(state.GetFrameIndex() - frameIndex);
          state.SetArrayMode(arrayMode);
        }
        else
          result.SetErrorResult(ref state, state.GetError());
      }
    }

    internal override bool IsArgumentLazy(int index)
    {
      return true;
    }

    internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
    {
      // Uses the int converter for frames index and index + 1, the double converter for index + 2
      // and the boolean converter for index + 3.
      if (this.CheckCountExact(ref state, 4))
        result.SetNumber(NegBinomDistFunction.NegBinomDist(ref state, BondFunctions.EvaluateCriteriaInt(ref state, state.GetFrames()[index]), BondFunctions.EvaluateCriteriaInt(ref state, state.GetFrames()[index + 1]), BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index + 2]), BondFunctions.EvaluateCriteriaBool(ref state, state.GetFrames()[index + 3])));
      else
        result.SetError(state.GetError());
    }

    internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
    {
      if (this.CheckCountExact(ref state, 4))
        sink.SetNumber(ref state, NegBinomDistFunction.NegBinomDist(ref state, BondFunctions.EvaluateInt(ref state, this.Arguments[0]), BondFunctions.EvaluateInt(ref state, this.Arguments[1]), BondFunctions.EvaluateDouble(ref state, this.Arguments[2]), BondFunctions.EvaluateBool(ref state, this.Arguments[3])));
      else
        state.WriteErrorTo(ref sink);
    }

    internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
    {
      if (this.CheckCountExact(ref state, 4))
        return NegBinomDistFunction.NegBinomDist(ref state, BondFunctions.EvaluateInt(ref state, this.Arguments[0]), BondFunctions.EvaluateInt(ref state, this.Arguments[1]), BondFunctions.EvaluateDouble(ref state, this.Arguments[2]), BondFunctions.EvaluateBool(ref state, this.Arguments[3]));
      return 0.0;
    }

    /// <summary>
    /// Validates the inputs, then either delegates the non-cumulative case to
    /// BinomialFunction.ComputeBinomial or computes the cumulative case from RegularizedBeta.
    /// </summary>
    internal static double NegBinomDist(ref CalculationEngine.EvalState state, int failures, int successes, double probability, bool cumulative)
    {
      // Failures may be zero but successes must be at least 1, and the probability must lie in [0,
      // 1). Any other combination ends in #NUM.
      if (failures >= 0 && successes > 0 && probability >= 0.0 && probability < 1.0)
      {
        // The non-cumulative result from ComputeBinomial is returned directly, without the
        // magnitude screen applied below.
        if (!cumulative)
          return BondFunctions.BinomialFunction.ComputeBinomial(ref state, failures, successes, probability);
        // The cumulative value passes the probability, the success count and failures + 1 to
        // RegularizedBeta. For example, failures = 2, successes = 3 and p = 0.4 call
        // RegularizedBeta(0.4, 3, 3.0).
        double d = BetaDistributionMath.RegularizedBeta(probability, successes, (double) (failures + 1));
        double x = Math.Abs(d);
        // Only the cumulative result goes through this screen: normal finite magnitudes are
        // returned, smaller finite ones become 0.0, and infinite or NaN results become #NUM.
        if (x <= double.MaxValue && x >= 2.2250738585072014E-308)
          return d;
        if (x <= double.MaxValue)
          return 0.0;
      }
      state.SetError(ValueError.Num);
      return 0.0;
    }
  }

  internal sealed partial class NormDistFunction : BondFunctions.ArgumentEvaluator
  {
    /// <summary>
    /// Forwards the engine, operator, arguments and parent to the base evaluator with the ValueOnly
    /// and Deferred flags.
    /// </summary>
    internal NormDistFunction(CalculationEngine engine, BondFunctions.Criteria.CriteriaOperator functionOperator, BondFunctions.Expression[] arguments, BondFunctions.Expression parent)
      : base(engine, functionOperator, FunctionFlags.ValueOnly | FunctionFlags.Deferred, arguments, parent)
    {
    }

    internal override bool IsArrayFunction()
    {
      return true;
    }

    /// <summary>
    /// Requires exactly four arguments: three doubles and a flag passed to
    /// CumulativeDistributionFunction.ComputeCumulative. The result or the state's error goes into
    /// result.
    /// </summary>
    internal override void Evaluate(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
    {
      if (this.CheckCountExact(ref state, 4))
        result.SetNumber(BondFunctions.CumulativeDistributionFunction.ComputeCumulative(ref state, BondFunctions.EvaluateDouble(ref state, this.Arguments[0]), BondFunctions.EvaluateDouble(ref state, this.Arguments[1]), BondFunctions.EvaluateDouble(ref state, this.Arguments[2]), BondFunctions.EvaluateBool(ref state, this.Arguments[3])));
      else
        result.SetError(state.GetError());
    }

    /// <summary>
    /// Same scalar-or-frames decision as the other nodes. Four argument frames are pushed above
    /// frameIndex when array handling is needed.
    /// </summary>
    internal override void PrepareOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand result)
    {
      if (!this.HasArrayArguments() && !state.HasRecalc())
      {
        this.Evaluate(ref state, result);
      }
      else
      {
        if (this.CheckCountExact(ref state, 4))
        {
          bool arrayMode = state.EnterArrayMode();
          int frameIndex = state.GetFrameIndex();
          bool foundArray = false;
          for (int index = 0; index < this.ArgumentCount(); ++index)
          {
            state.PushFrame();
            BondFunctions.Operand operand = state.GetCurrentFrame();
            BondFunctions.Expression argument = this.Arguments[index];
            if (argument.IsBooleanResult())
              argument.Evaluate(ref state, operand);
            else
              argument.PushOperand(ref state, operand);
            if (this.IsArgumentLazy(index) && this.IsArrayOperand(ref state, argument, operand))
              foundArray = true;
          }
          if (state.HasNoError())
          {
            if (foundArray)
            {
              this.ApplyArrayArguments(ref state, frameIndex + 1);
              result.CopyFrom(ref state, state.GetFrames()[frameIndex + 1], false);
            }
            else
              this.Evaluate(ref state, result);
          }
          else
            result.SetError(state.GetError());
          // Balances the stack against the depth captured at entry, however many frames the
          // argument pass or ApplyArrayArguments left above it.
          state.PopFrames(state.GetFrameIndex() - frameIndex);
          state.SetArrayMode(arrayMode);
        }
        else
          result.SetErrorResult(ref state, state.GetError());
      }
    }

    internal override bool IsArgumentLazy(int index)
    {
      return true;
    }

    /// <summary>
    /// Reads the three doubles from frames index to index + 2 and the flag from index + 3, then
    /// calls ComputeCumulative.
    /// </summary>
    internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, BondFunctions.NumericResult result)
    {
      if (this.CheckCountExact(ref state, 4))
        result.SetNumber(BondFunctions.CumulativeDistributionFunction.ComputeCumulative(ref state, BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index]), BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index + 1]), BondFunctions.EvaluateCriteriaDouble(ref state, state.GetFrames()[index + 2]), BondFunctions.EvaluateCriteriaBool(ref state, state.GetFrames()[index + 3])));
      else
        result.SetError(state.GetError());
    }

    /// <summary>
    /// Record-sink entry point. It converts the four arguments directly and writes the
    /// ComputeCumulative value, or the state's error on a count mismatch.
    /// </summary>
    internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
    {
      if (this.CheckCountExact(ref state, 4))
        sink.SetNumber(ref state, BondFunctions.CumulativeDistributionFunction.ComputeCumulative(ref state, BondFunctions.EvaluateDouble(ref state, this.Arguments[0]), BondFunctions.EvaluateDouble(ref state, this.Arguments[1]), BondFunctions.EvaluateDouble(ref state, this.Arguments[2]), BondFunctions.EvaluateBool(ref state, this.Arguments[3])));
      else
        state.WriteErrorTo(ref sink);
    }
  }
}
