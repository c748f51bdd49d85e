/*
 * Formula evaluators for normal, Poisson and t distributions, each an ArgumentEvaluator subclass
 * that checks an exact argument count, evaluates its argument expressions from epd in order, and
 * hands them to a static computation. Each class offers several entry points for the same
 * computation: Evaluate writes into an Operand, EvaluateAt reads its arguments from consecutive
 * frames starting at a given index, EvaluateAsRecord writes into a ValueSink, and
 * EvaluateAsDoubleValue returns a double. PrepareOperand either calls Evaluate directly or stages
 * one frame per argument; when any argument needs array handling it routes them through
 * ApplyArrayArguments. That framed path must release the frames it added and restore the mode
 * value it saved, on success and on error alike. The three t-distribution helpers share one shape:
 * reject invalid input with the Num error, reject non-finite results, and flush subnormal results
 * to zero.
 */
using System;

internal partial class BondFunctions {
	internal sealed partial class NormDistFunction : BondFunctions.ArgumentEvaluator
	{
		/// <summary>
		/// Requires exactly four arguments and evaluates them left to right, as three doubles and
		/// then a bool, before passing them to CumulativeDistributionFunction.ComputeCumulative.
		/// The state goes in by reference, so that call sees any error status left by argument
		/// evaluation; unlike NormSDistFunction, no HasNoError test sits between the arguments and
		/// the computation.
		/// </summary>
		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState A_0)
		{
			if (this.CheckCountExact(ref A_0, 4))
			{
				return BondFunctions.CumulativeDistributionFunction.ComputeCumulative(ref A_0, BondFunctions.EvaluateDouble(ref A_0, this.epd[0]), BondFunctions.EvaluateDouble(ref A_0, this.epd[1]), BondFunctions.EvaluateDouble(ref A_0, this.epd[2]), BondFunctions.EvaluateBool(ref A_0, this.epd[3]));
			}
			// The 0.0 means nothing by itself. The other entry points in this file read the result
			// of a failed count check from the same state through GetError.
			return 0.0;
		}
	}

	/// <summary>
	/// Takes exactly three numeric arguments and returns InverseDistributionFunction.ComputeInverse
	/// of them, in epd order, at every entry point.
	/// </summary>
	internal sealed class NormInvFunction : BondFunctions.ArgumentEvaluator
	{
		/// <summary>
		/// Only forwards to the base with the ᜈ and Deferred flags and adds no state of its own;
		/// every evaluator class in this file uses this same flag pair.
		/// </summary>
		internal NormInvFunction(CalculationEngine A_0, BondFunctions.Criteria.CriteriaOperator A_1, BondFunctions.Expression[] A_2, BondFunctions.Expression A_3) : base(A_0, A_1, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, A_2, A_3)
		{
		}

		/// <summary>
		/// Unconditionally true, whatever the arguments turn out to be.
		/// </summary>
		internal override bool IsArrayFunction()
		{
			return true;
		}

		/// <summary>
		/// Scalar path: the three arguments are evaluated in order and the double goes into the
		/// operand. With a wrong count the operand receives the state's current error instead.
		/// </summary>
		internal override void Evaluate(ref CalculationEngine.EvalState A_0, BondFunctions.Operand A_1)
		{
			if (this.CheckCountExact(ref A_0, 3))
			{
				A_1.ᜁ(BondFunctions.InverseDistributionFunction.ComputeInverse(ref A_0, BondFunctions.EvaluateDouble(ref A_0, this.epd[0]), BondFunctions.EvaluateDouble(ref A_0, this.epd[1]), BondFunctions.EvaluateDouble(ref A_0, this.epd[2])));
				return;
			}
			A_1.ᜃ(A_0.GetError());
		}

		/// <summary>
		/// Either computes one value directly or stages every argument in its own frame so that
		/// array arguments can be applied element-wise. The direct path is taken only when both ᜐ()
		/// and HasRecalc() are false.
		/// </summary>
		internal override void PrepareOperand(ref CalculationEngine.EvalState A_0, BondFunctions.Operand A_1)
		{
			if (!this.ᜐ() && !A_0.HasRecalc())
			{
				this.Evaluate(ref A_0, A_1);
				return;
			}
			// The count is checked before anything is pushed. A failed check can therefore return
			// without the frame cleanup at the end.
			if (this.CheckCountExact(ref A_0, 3))
			{
				// The value captured here is handed back to RestoreArrayMode after the loop, on
				// both the success branch and the error branch.
				bool savedFlag = A_0.ᝁ();
				// frameBase is the frame index before any argument is staged. The slot of the
				// first staged argument and the number of frames to release are both computed from
				// it.
				int frameBase = A_0.GetFrameIndex();
				bool hasArrayArgument = false;
				// One pass per argument as counted by ᜍ(), and each pass takes a fresh current
				// frame after A_0.ᝀ().
				for (int i = 0; i < this.ᜍ(); i++)
				{
					A_0.ᝀ();
					BondFunctions.Operand operand = A_0.GetCurrentFrame();
					BondFunctions.Expression argument = this.epd[i];
					// An argument is evaluated straight into its frame only when IsBooleanResult
					// reports true for it. Any other argument goes through PushOperand instead.
					if (argument.IsBooleanResult())
					{
						argument.Evaluate(ref A_0, operand);
					}
					else
					{
						argument.PushOperand(ref A_0, operand);
					}
					// IsArgumentLazy is true for every index in this class, so ᜂ is consulted for
					// each argument. A single true result switches the whole call to the array
					// path.
					if (this.IsArgumentLazy(i) && this.ᜂ(ref A_0, argument, operand))
					{
						hasArrayArgument = true;
					}
				}
				// An error from staging any argument skips both computations and is written into
				// A_1.
				if (A_0.HasNoError())
				{
					if (hasArrayArgument)
					{
						// ApplyArrayArguments receives the slot one past frameBase, and the result
						// is then copied into A_1 from that same slot.
						this.ApplyArrayArguments(ref A_0, frameBase + 1);
						A_1.ᜀ(ref A_0, A_0.GetFrames()[frameBase + 1], false);
					}
					else
					{
						// With no array argument the staged frames are not used, and Evaluate
						// evaluates the epd expressions again.
						this.Evaluate(ref A_0, A_1);
					}
				}
				else
				{
					A_1.ᜃ(A_0.GetError());
				}
				// Releases exactly the frames added since frameBase. For example, if the index
				// moved from 10 to 13 during the loop, 3 is passed.
				A_0.ᜆ(A_0.GetFrameIndex() - frameBase);
				A_0.RestoreArrayMode(savedFlag);
				return;
			}
			A_1.ᜁ(ref A_0, A_0.GetError());
		}

		internal override bool IsArgumentLazy(int A_0)
		{
			return true;
		}

		/// <summary>
		/// Element-wise entry point: the arguments come from three consecutive frames, so frame A_1
		/// stands for epd[0], A_1 + 1 for epd[1] and A_1 + 2 for epd[2].
		/// </summary>
		internal override void EvaluateAt(ref CalculationEngine.EvalState A_0, int A_1, BondFunctions.NumericResult A_2)
		{
			if (this.CheckCountExact(ref A_0, 3))
			{
				A_2.ᜁ(BondFunctions.InverseDistributionFunction.ComputeInverse(ref A_0, BondFunctions.EvaluateDouble(ref A_0, A_0.GetFrames()[A_1]), BondFunctions.EvaluateDouble(ref A_0, A_0.GetFrames()[A_1 + 1]), BondFunctions.EvaluateDouble(ref A_0, A_0.GetFrames()[A_1 + 2])));
				return;
			}
			A_2.ᜃ(A_0.GetError());
		}

		/// <summary>
		/// Same computation as Evaluate, but written into a ValueSink. With a wrong count the sink
		/// is handed to A_0.ᜃ instead of receiving a number.
		/// </summary>
		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState A_0, ref Worksheet2.ValueSink A_1)
		{
			if (this.CheckCountExact(ref A_0, 3))
			{
				A_1.ᜀ(ref A_0, BondFunctions.InverseDistributionFunction.ComputeInverse(ref A_0, BondFunctions.EvaluateDouble(ref A_0, this.epd[0]), BondFunctions.EvaluateDouble(ref A_0, this.epd[1]), BondFunctions.EvaluateDouble(ref A_0, this.epd[2])));
				return;
			}
			A_0.ᜃ(ref A_1);
		}

		/// <summary>
		/// Returns the ComputeInverse result unchanged, or 0.0 when the count is wrong.
		/// </summary>
		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState A_0)
		{
			if (this.CheckCountExact(ref A_0, 3))
			{
				return BondFunctions.InverseDistributionFunction.ComputeInverse(ref A_0, BondFunctions.EvaluateDouble(ref A_0, this.epd[0]), BondFunctions.EvaluateDouble(ref A_0, this.epd[1]), BondFunctions.EvaluateDouble(ref A_0, this.epd[2]));
			}
			return 0.0;
		}
	}

	/// <summary>
	/// Takes a number and a flag. When the flag is true StandardNormalCdf is applied to the number,
	/// otherwise StandardNormalPdf.
	/// </summary>
	internal sealed class NormSDistFunction : BondFunctions.ArgumentEvaluator
	{
		internal NormSDistFunction(CalculationEngine A_0, BondFunctions.Criteria.CriteriaOperator A_1, BondFunctions.Expression[] A_2, BondFunctions.Expression A_3) : base(A_0, A_1, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, A_2, A_3)
		{
		}

		internal override bool IsArrayFunction()
		{
			return true;
		}

		/// <summary>
		/// The flag (epd[1]) is evaluated first and HasNoError is tested before epd[0] is touched,
		/// so an error in the flag leaves the number unevaluated. Example: a flag of true with a
		/// number of 0 produces StandardNormalCdf(0).
		/// </summary>
		internal override void Evaluate(ref CalculationEngine.EvalState A_0, BondFunctions.Operand A_1)
		{
			if (this.CheckCountExact(ref A_0, 2))
			{
				bool cumulative = BondFunctions.EvaluateBool(ref A_0, this.epd[1]);
				if (A_0.HasNoError())
				{
					// Each arm of the conditional evaluates epd[0] itself, so the number is
					// evaluated exactly once, on whichever branch the flag selects.
					A_1.ᜀ(ref A_0, cumulative ? BondFunctions.StandardNormalCdf(BondFunctions.EvaluateDouble(ref A_0, this.epd[0])) : BondFunctions.StandardNormalPdf(BondFunctions.EvaluateDouble(ref A_0, this.epd[0])));
					return;
				}
				A_1.ᜃ(A_0.GetError());
				return;
			}
			else
			{
				// A wrong count and an error in the flag both end up writing GetError() into the
				// operand.
				A_1.ᜃ(A_0.GetError());
			}
		}

		/// <summary>
		/// Same staging scheme as NormInvFunction.PrepareOperand, but with exactly two arguments.
		/// </summary>
		internal override void PrepareOperand(ref CalculationEngine.EvalState A_0, BondFunctions.Operand A_1)
		{
			if (!this.ᜐ() && !A_0.HasRecalc())
			{
				this.Evaluate(ref A_0, A_1);
				return;
			}
			if (this.CheckCountExact(ref A_0, 2))
			{
				// Saved here so RestoreArrayMode can undo any change before every return from the
				// framed path.
				bool savedFlag = A_0.ᝁ();
				int frameBase = A_0.GetFrameIndex();
				bool hasArrayArgument = false;
				for (int i = 0; i < this.ᜍ(); i++)
				{
					A_0.ᝀ();
					BondFunctions.Operand operand = A_0.GetCurrentFrame();
					BondFunctions.Expression argument = this.epd[i];
					if (argument.IsBooleanResult())
					{
						argument.Evaluate(ref A_0, operand);
					}
					else
					{
						argument.PushOperand(ref A_0, operand);
					}
					// With IsArgumentLazy always true here, ᜂ decides for the flag as well as for
					// the number whether the array path is needed.
					if (this.IsArgumentLazy(i) && this.ᜂ(ref A_0, argument, operand))
					{
						hasArrayArgument = true;
					}
				}
				if (A_0.HasNoError())
				{
					if (hasArrayArgument)
					{
						// The staged frames start at frameBase + 1, which is also the slot the
						// finished result is read back from.
						this.ApplyArrayArguments(ref A_0, frameBase + 1);
						A_1.ᜀ(ref A_0, A_0.GetFrames()[frameBase + 1], false);
					}
					else
					{
						this.Evaluate(ref A_0, A_1);
					}
				}
				else
				{
					A_1.ᜃ(A_0.GetError());
				}
				// Cleanup happens after both branches, so the frames are released even when an
				// argument raised an error.
				A_0.ᜆ(A_0.GetFrameIndex() - frameBase);
				A_0.RestoreArrayMode(savedFlag);
				return;
			}
			A_1.ᜁ(ref A_0, A_0.GetError());
		}

		internal override bool IsArgumentLazy(int A_0)
		{
			return true;
		}

		/// <summary>
		/// Frame A_1 + 1 holds the flag and frame A_1 holds the number. As in Evaluate, the flag is
		/// read and checked for errors before the number.
		/// </summary>
		internal override void EvaluateAt(ref CalculationEngine.EvalState A_0, int A_1, BondFunctions.NumericResult A_2)
		{
			if (this.CheckCountExact(ref A_0, 2))
			{
				bool cumulative = BondFunctions.EvaluateBool(ref A_0, A_0.GetFrames()[A_1 + 1]);
				if (A_0.HasNoError())
				{
					A_2.ᜀ(ref A_0, cumulative ? BondFunctions.StandardNormalCdf(BondFunctions.EvaluateDouble(ref A_0, A_0.GetFrames()[A_1])) : BondFunctions.StandardNormalPdf(BondFunctions.EvaluateDouble(ref A_0, A_0.GetFrames()[A_1])));
					return;
				}
				A_2.ᜃ(A_0.GetError());
				return;
			}
			else
			{
				A_2.ᜃ(A_0.GetError());
			}
		}

		/// <summary>
		/// Writes through A_1.ᜂ, whereas the NormInv, Poisson and t classes write through A_1.ᜀ. An
		/// error in the flag or a wrong count defers to A_0.ᜃ.
		/// </summary>
		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState A_0, ref Worksheet2.ValueSink A_1)
		{
			if (this.CheckCountExact(ref A_0, 2))
			{
				bool cumulative = BondFunctions.EvaluateBool(ref A_0, this.epd[1]);
				if (A_0.HasNoError())
				{
					A_1.ᜂ(ref A_0, cumulative ? BondFunctions.StandardNormalCdf(BondFunctions.EvaluateDouble(ref A_0, this.epd[0])) : BondFunctions.StandardNormalPdf(BondFunctions.EvaluateDouble(ref A_0, this.epd[0])));
					return;
				}
				A_0.ᜃ(ref A_1);
				return;
			}
			else
			{
				A_0.ᜃ(ref A_1);
			}
		}

		/// <summary>
		/// The chosen density or cumulative value passes through A_0.ᜇ before it is returned. Both
		/// failure branches return 0.0.
		/// </summary>
		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState A_0)
		{
			if (this.CheckCountExact(ref A_0, 2))
			{
				bool cumulative = BondFunctions.EvaluateBool(ref A_0, this.epd[1]);
				if (A_0.HasNoError())
				{
					return A_0.ᜇ(cumulative ? BondFunctions.StandardNormalCdf(BondFunctions.EvaluateDouble(ref A_0, this.epd[0])) : BondFunctions.StandardNormalPdf(BondFunctions.EvaluateDouble(ref A_0, this.epd[0])));
				}
				return 0.0;
			}
			else
			{
				return 0.0;
			}
		}
	}

	/// <summary>
	/// Takes exactly one argument and applies StandardNormalInverse to it.
	/// </summary>
	internal sealed class NormSInvFunction : BondFunctions.ArgumentEvaluator
	{
		internal NormSInvFunction(CalculationEngine A_0, BondFunctions.Criteria.CriteriaOperator A_1, BondFunctions.Expression[] A_2, BondFunctions.Expression A_3) : base(A_0, A_1, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, A_2, A_3)
		{
		}

		internal override bool IsArrayFunction()
		{
			return true;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState A_0, BondFunctions.Operand A_1)
		{
			if (this.CheckCountExact(ref A_0, 1))
			{
				// The single argument is evaluated and converted in one step. Any error it raises
				// is left in the state rather than tested here.
				A_1.ᜀ(ref A_0, BondFunctions.StandardNormalInverse(BondFunctions.EvaluateDouble(ref A_0, this.epd[0])));
				return;
			}
			A_1.ᜃ(A_0.GetError());
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState A_0, BondFunctions.Operand A_1)
		{
			if (!this.ᜐ() && !A_0.HasRecalc())
			{
				this.Evaluate(ref A_0, A_1);
				return;
			}
			// Framed path for one argument: at most one frame is staged, and ᜂ on that frame alone
			// decides between ApplyArrayArguments and a plain Evaluate.
			if (this.CheckCountExact(ref A_0, 1))
			{
				bool savedFlag = A_0.ᝁ();
				int frameBase = A_0.GetFrameIndex();
				bool hasArrayArgument = false;
				for (int i = 0; i < this.ᜍ(); i++)
				{
					A_0.ᝀ();
					BondFunctions.Operand operand = A_0.GetCurrentFrame();
					BondFunctions.Expression argument = this.epd[i];
					if (argument.IsBooleanResult())
					{
						argument.Evaluate(ref A_0, operand);
					}
					else
					{
						argument.PushOperand(ref A_0, operand);
					}
					if (this.IsArgumentLazy(i) && this.ᜂ(ref A_0, argument, operand))
					{
						hasArrayArgument = true;
					}
				}
				if (A_0.HasNoError())
				{
					if (hasArrayArgument)
					{
						this.ApplyArrayArguments(ref A_0, frameBase + 1);
						A_1.ᜀ(ref A_0, A_0.GetFrames()[frameBase + 1], false);
					}
					else
					{
						this.Evaluate(ref A_0, A_1);
					}
				}
				else
				{
					A_1.ᜃ(A_0.GetError());
				}
				// Releases the frame or frames the loop added, counted from frameBase, before the
				// saved mode is restored.
				A_0.ᜆ(A_0.GetFrameIndex() - frameBase);
				A_0.RestoreArrayMode(savedFlag);
				return;
			}
			A_1.ᜁ(ref A_0, A_0.GetError());
		}

		internal override bool IsArgumentLazy(int A_0)
		{
			return true;
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState A_0, int A_1, BondFunctions.NumericResult A_2)
		{
			if (this.CheckCountExact(ref A_0, 1))
			{
				// Element-wise variant: the only argument sits at frame A_1.
				A_2.ᜀ(ref A_0, BondFunctions.StandardNormalInverse(BondFunctions.EvaluateDouble(ref A_0, A_0.GetFrames()[A_1])));
				return;
			}
			A_2.ᜃ(A_0.GetError());
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState A_0, ref Worksheet2.ValueSink A_1)
		{
			if (this.CheckCountExact(ref A_0, 1))
			{
				// Writes through A_1.ᜂ, as NormSDistFunction's record path does.
				A_1.ᜂ(ref A_0, BondFunctions.StandardNormalInverse(BondFunctions.EvaluateDouble(ref A_0, this.epd[0])));
				return;
			}
			A_0.ᜃ(ref A_1);
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState A_0)
		{
			if (this.CheckCountExact(ref A_0, 1))
			{
				// As in NormSDistFunction, the result goes through A_0.ᜇ on its way out.
				return A_0.ᜇ(BondFunctions.StandardNormalInverse(BondFunctions.EvaluateDouble(ref A_0, this.epd[0])));
			}
			return 0.0;
		}
	}

	/// <summary>
	/// Takes three arguments, read as an int, a double and a bool in that order, and passes them to
	/// DistributionFunction.ComputeDistribution.
	/// </summary>
	internal sealed class PoissonDistFunction : BondFunctions.ArgumentEvaluator
	{
		internal PoissonDistFunction(CalculationEngine A_0, BondFunctions.Criteria.CriteriaOperator A_1, BondFunctions.Expression[] A_2, BondFunctions.Expression A_3) : base(A_0, A_1, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, A_2, A_3)
		{
		}

		internal override bool IsArrayFunction()
		{
			return true;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState A_0, BondFunctions.Operand A_1)
		{
			if (this.CheckCountExact(ref A_0, 3))
			{
				// The first argument goes through EvaluateInt, not EvaluateDouble, so it reaches
				// the computation already converted to an int.
				A_1.ᜁ(BondFunctions.DistributionFunction.ComputeDistribution(ref A_0, BondFunctions.EvaluateInt(ref A_0, this.epd[0]), BondFunctions.EvaluateDouble(ref A_0, this.epd[1]), BondFunctions.EvaluateBool(ref A_0, this.epd[2])));
				return;
			}
			A_1.ᜃ(A_0.GetError());
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState A_0, BondFunctions.Operand A_1)
		{
			if (!this.ᜐ() && !A_0.HasRecalc())
			{
				this.Evaluate(ref A_0, A_1);
				return;
			}
			// Same three-argument staging as NormInvFunction, with frameBase + 1 holding the int
			// argument's frame.
			if (this.CheckCountExact(ref A_0, 3))
			{
				bool savedFlag = A_0.ᝁ();
				int frameBase = A_0.GetFrameIndex();
				bool hasArrayArgument = false;
				for (int i = 0; i < this.ᜍ(); i++)
				{
					A_0.ᝀ();
					BondFunctions.Operand operand = A_0.GetCurrentFrame();
					BondFunctions.Expression argument = this.epd[i];
					if (argument.IsBooleanResult())
					{
						argument.Evaluate(ref A_0, operand);
					}
					else
					{
						argument.PushOperand(ref A_0, operand);
					}
					if (this.IsArgumentLazy(i) && this.ᜂ(ref A_0, argument, operand))
					{
						hasArrayArgument = true;
					}
				}
				if (A_0.HasNoError())
				{
					if (hasArrayArgument)
					{
						this.ApplyArrayArguments(ref A_0, frameBase + 1);
						A_1.ᜀ(ref A_0, A_0.GetFrames()[frameBase + 1], false);
					}
					else
					{
						this.Evaluate(ref A_0, A_1);
					}
				}
				else
				{
					A_1.ᜃ(A_0.GetError());
				}
				A_0.ᜆ(A_0.GetFrameIndex() - frameBase);
				A_0.RestoreArrayMode(savedFlag);
				return;
			}
			A_1.ᜁ(ref A_0, A_0.GetError());
		}

		internal override bool IsArgumentLazy(int A_0)
		{
			return true;
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState A_0, int A_1, BondFunctions.NumericResult A_2)
		{
			if (this.CheckCountExact(ref A_0, 3))
			{
				// The frame at A_1 is read as an int, A_1 + 1 as a double and A_1 + 2 as a bool,
				// matching the epd order used by Evaluate.
				A_2.ᜁ(BondFunctions.DistributionFunction.ComputeDistribution(ref A_0, BondFunctions.EvaluateInt(ref A_0, A_0.GetFrames()[A_1]), BondFunctions.EvaluateDouble(ref A_0, A_0.GetFrames()[A_1 + 1]), BondFunctions.EvaluateBool(ref A_0, A_0.GetFrames()[A_1 + 2])));
				return;
			}
			A_2.ᜃ(A_0.GetError());
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState A_0, ref Worksheet2.ValueSink A_1)
		{
			if (this.CheckCountExact(ref A_0, 3))
			{
				A_1.ᜀ(ref A_0, BondFunctions.DistributionFunction.ComputeDistribution(ref A_0, BondFunctions.EvaluateInt(ref A_0, this.epd[0]), BondFunctions.EvaluateDouble(ref A_0, this.epd[1]), BondFunctions.EvaluateBool(ref A_0, this.epd[2])));
				return;
			}
			A_0.ᜃ(ref A_1);
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState A_0)
		{
			if (this.CheckCountExact(ref A_0, 3))
			{
				// Returns the computed value unchanged, with no ᜇ wrapping.
				return BondFunctions.DistributionFunction.ComputeDistribution(ref A_0, BondFunctions.EvaluateInt(ref A_0, this.epd[0]), BondFunctions.EvaluateDouble(ref A_0, this.epd[1]), BondFunctions.EvaluateBool(ref A_0, this.epd[2]));
			}
			return 0.0;
		}
	}

	/// <summary>
	/// Takes a double, an int and a bool and passes them to the static ComputeDistribution below.
	/// </summary>
	internal sealed class TDistFunction : BondFunctions.ArgumentEvaluator
	{
		internal TDistFunction(CalculationEngine A_0, BondFunctions.Criteria.CriteriaOperator A_1, BondFunctions.Expression[] A_2, BondFunctions.Expression A_3) : base(A_0, A_1, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, A_2, A_3)
		{
		}

		internal override bool IsArrayFunction()
		{
			return true;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState A_0, BondFunctions.Operand A_1)
		{
			if (this.CheckCountExact(ref A_0, 3))
			{
				// Argument order is value, integer parameter, then flag, and each is converted by
				// its own Evaluate helper before the call.
				A_1.ᜁ(BondFunctions.TDistFunction.ComputeDistribution(ref A_0, BondFunctions.EvaluateDouble(ref A_0, this.epd[0]), BondFunctions.EvaluateInt(ref A_0, this.epd[1]), BondFunctions.EvaluateBool(ref A_0, this.epd[2])));
				return;
			}
			A_1.ᜃ(A_0.GetError());
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState A_0, BondFunctions.Operand A_1)
		{
			if (!this.ᜐ() && !A_0.HasRecalc())
			{
				this.Evaluate(ref A_0, A_1);
				return;
			}
			// Three-argument staging identical to the Poisson class.
			if (this.CheckCountExact(ref A_0, 3))
			{
				bool savedFlag = A_0.ᝁ();
				int frameBase = A_0.GetFrameIndex();
				bool hasArrayArgument = false;
				for (int i = 0; i < this.ᜍ(); i++)
				{
					A_0.ᝀ();
					BondFunctions.Operand operand = A_0.GetCurrentFrame();
					BondFunctions.Expression argument = this.epd[i];
					if (argument.IsBooleanResult())
					{
						argument.Evaluate(ref A_0, operand);
					}
					else
					{
						argument.PushOperand(ref A_0, operand);
					}
					if (this.IsArgumentLazy(i) && this.ᜂ(ref A_0, argument, operand))
					{
						hasArrayArgument = true;
					}
				}
				if (A_0.HasNoError())
				{
					if (hasArrayArgument)
					{
						this.ApplyArrayArguments(ref A_0, frameBase + 1);
						A_1.ᜀ(ref A_0, A_0.GetFrames()[frameBase + 1], false);
					}
					else
					{
						this.Evaluate(ref A_0, A_1);
					}
				}
				else
				{
					A_1.ᜃ(A_0.GetError());
				}
				A_0.ᜆ(A_0.GetFrameIndex() - frameBase);
				A_0.RestoreArrayMode(savedFlag);
				return;
			}
			A_1.ᜁ(ref A_0, A_0.GetError());
		}

		internal override bool IsArgumentLazy(int A_0)
		{
			return true;
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState A_0, int A_1, BondFunctions.NumericResult A_2)
		{
			if (this.CheckCountExact(ref A_0, 3))
			{
				// Frames A_1, A_1 + 1 and A_1 + 2 hold the double, the int and the bool
				// respectively.
				A_2.ᜁ(BondFunctions.TDistFunction.ComputeDistribution(ref A_0, BondFunctions.EvaluateDouble(ref A_0, A_0.GetFrames()[A_1]), BondFunctions.EvaluateInt(ref A_0, A_0.GetFrames()[A_1 + 1]), BondFunctions.EvaluateBool(ref A_0, A_0.GetFrames()[A_1 + 2])));
				return;
			}
			A_2.ᜃ(A_0.GetError());
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState A_0, ref Worksheet2.ValueSink A_1)
		{
			if (this.CheckCountExact(ref A_0, 3))
			{
				A_1.ᜀ(ref A_0, BondFunctions.TDistFunction.ComputeDistribution(ref A_0, BondFunctions.EvaluateDouble(ref A_0, this.epd[0]), BondFunctions.EvaluateInt(ref A_0, this.epd[1]), BondFunctions.EvaluateBool(ref A_0, this.epd[2])));
				return;
			}
			A_0.ᜃ(ref A_1);
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState A_0)
		{
			if (this.CheckCountExact(ref A_0, 3))
			{
				return BondFunctions.TDistFunction.ComputeDistribution(ref A_0, BondFunctions.EvaluateDouble(ref A_0, this.epd[0]), BondFunctions.EvaluateInt(ref A_0, this.epd[1]), BondFunctions.EvaluateBool(ref A_0, this.epd[2]));
			}
			return 0.0;
		}

		/// <summary>
		/// Works on |A_1|. A_3 chooses BetaDistributionMath.ᜁ over ᜀ, and only when A_3 is true is
		/// a negative A_1 reflected to 1 minus the result. Example: with A_1 = -1 and A_3 true, a ᜁ
		/// result of 0.84 becomes 0.16. With A_3 false the sign of A_1 is ignored, so -1 and 1 give
		/// the same value.
		/// </summary>
		internal static double ComputeDistribution(ref CalculationEngine.EvalState A_0, double A_1, int A_2, bool A_3)
		{
			// A_2 of 0 or below skips every computation and falls through to the Num error.
			if (A_2 > 0)
			{
				double absValue = Math.Abs(A_1);
				double probability = A_3 ? BetaDistributionMath.ᜁ(absValue, A_2) : BetaDistributionMath.ᜀ(absValue, A_2);
				if (A_3 && A_1 < 0.0)
				{
					probability = 1.0 - probability;
				}
				// NaN fails every comparison and infinity exceeds double.MaxValue, so both fall
				// through to the Num error.
				double magnitude = Math.Abs(probability);
				if (magnitude <= 1.7976931348623157E+308)
				{
					// Magnitudes below the smallest normal double, meaning subnormals and zero
					// itself, are returned as exactly 0.0.
					if (magnitude < 2.2250738585072014E-308)
					{
						return 0.0;
					}
					return probability;
				}
			}
			// Sets the Num error on the state and returns 0.0, which every caller in this class
			// passes on as its result.
			A_0.SetError(SpreadsheetGear.ValueError.Num);
			return 0.0;
		}
	}

	/// <summary>
	/// Takes a double and an int and returns ComputeSeriesSum of them.
	/// </summary>
	internal sealed class TDist2TFunction : BondFunctions.ArgumentEvaluator
	{
		internal TDist2TFunction(CalculationEngine A_0, BondFunctions.Criteria.CriteriaOperator A_1, BondFunctions.Expression[] A_2, BondFunctions.Expression A_3) : base(A_0, A_1, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, A_2, A_3)
		{
		}

		internal override bool IsArrayFunction()
		{
			return true;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState A_0, BondFunctions.Operand A_1)
		{
			if (this.CheckCountExact(ref A_0, 2))
			{
				// The second argument is converted with EvaluateInt before the series helper sees
				// it.
				A_1.ᜁ(BondFunctions.TDist2TFunction.ComputeSeriesSum(ref A_0, BondFunctions.EvaluateDouble(ref A_0, this.epd[0]), BondFunctions.EvaluateInt(ref A_0, this.epd[1])));
				return;
			}
			A_1.ᜃ(A_0.GetError());
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState A_0, BondFunctions.Operand A_1)
		{
			if (!this.ᜐ() && !A_0.HasRecalc())
			{
				this.Evaluate(ref A_0, A_1);
				return;
			}
			// Same two-argument staging as NormSDistFunction; both frames are candidates for the
			// array path.
			if (this.CheckCountExact(ref A_0, 2))
			{
				bool savedFlag = A_0.ᝁ();
				int frameBase = A_0.GetFrameIndex();
				bool hasArrayArgument = false;
				for (int i = 0; i < this.ᜍ(); i++)
				{
					A_0.ᝀ();
					BondFunctions.Operand operand = A_0.GetCurrentFrame();
					BondFunctions.Expression argument = this.epd[i];
					if (argument.IsBooleanResult())
					{
						argument.Evaluate(ref A_0, operand);
					}
					else
					{
						argument.PushOperand(ref A_0, operand);
					}
					if (this.IsArgumentLazy(i) && this.ᜂ(ref A_0, argument, operand))
					{
						hasArrayArgument = true;
					}
				}
				if (A_0.HasNoError())
				{
					if (hasArrayArgument)
					{
						this.ApplyArrayArguments(ref A_0, frameBase + 1);
						A_1.ᜀ(ref A_0, A_0.GetFrames()[frameBase + 1], false);
					}
					else
					{
						this.Evaluate(ref A_0, A_1);
					}
				}
				else
				{
					A_1.ᜃ(A_0.GetError());
				}
				A_0.ᜆ(A_0.GetFrameIndex() - frameBase);
				A_0.RestoreArrayMode(savedFlag);
				return;
			}
			A_1.ᜁ(ref A_0, A_0.GetError());
		}

		internal override bool IsArgumentLazy(int A_0)
		{
			return true;
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState A_0, int A_1, BondFunctions.NumericResult A_2)
		{
			if (this.CheckCountExact(ref A_0, 2))
			{
				// Frame A_1 supplies the double and frame A_1 + 1 the int.
				A_2.ᜁ(BondFunctions.TDist2TFunction.ComputeSeriesSum(ref A_0, BondFunctions.EvaluateDouble(ref A_0, A_0.GetFrames()[A_1]), BondFunctions.EvaluateInt(ref A_0, A_0.GetFrames()[A_1 + 1])));
				return;
			}
			A_2.ᜃ(A_0.GetError());
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState A_0, ref Worksheet2.ValueSink A_1)
		{
			if (this.CheckCountExact(ref A_0, 2))
			{
				A_1.ᜀ(ref A_0, BondFunctions.TDist2TFunction.ComputeSeriesSum(ref A_0, BondFunctions.EvaluateDouble(ref A_0, this.epd[0]), BondFunctions.EvaluateInt(ref A_0, this.epd[1])));
				return;
			}
			A_0.ᜃ(ref A_1);
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState A_0)
		{
			if (this.CheckCountExact(ref A_0, 2))
			{
				return BondFunctions.TDist2TFunction.ComputeSeriesSum(ref A_0, BondFunctions.EvaluateDouble(ref A_0, this.epd[0]), BondFunctions.EvaluateInt(ref A_0, this.epd[1]));
			}
			return 0.0;
		}

		/// <summary>
		/// Accepts only A_1 &gt;= 0 and A_2 &gt; 0, so a negative A_1 is a Num error here rather
		/// than being reflected as in TDistFunction. Example: A_1 = -0.5 with A_2 = 5 gives the Num
		/// error and 0.0. The helper call passes 2 as its third argument, where TDistRtFunction
		/// passes 1.
		/// </summary>
		internal static double ComputeSeriesSum(ref CalculationEngine.EvalState A_0, double A_1, int A_2)
		{
			if (A_1 >= 0.0 && A_2 > 0)
			{
				double probability = BetaDistributionMath.ᜀ(A_1, A_2, 2);
				// Same finiteness test and subnormal flush as TDistFunction.ComputeDistribution.
				double magnitude = Math.Abs(probability);
				if (magnitude <= 1.7976931348623157E+308)
				{
					if (magnitude < 2.2250738585072014E-308)
					{
						return 0.0;
					}
					return probability;
				}
			}
			A_0.SetError(SpreadsheetGear.ValueError.Num);
			return 0.0;
		}
	}

	/// <summary>
	/// Takes a double and an int and returns ComputeProbabilityTail of them.
	/// </summary>
	internal sealed class TDistRtFunction : BondFunctions.ArgumentEvaluator
	{
		internal TDistRtFunction(CalculationEngine A_0, BondFunctions.Criteria.CriteriaOperator A_1, BondFunctions.Expression[] A_2, BondFunctions.Expression A_3) : base(A_0, A_1, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, A_2, A_3)
		{
		}

		internal override bool IsArrayFunction()
		{
			return true;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState A_0, BondFunctions.Operand A_1)
		{
			if (this.CheckCountExact(ref A_0, 2))
			{
				// Both arguments are evaluated in order and converted before the tail helper runs.
				A_1.ᜁ(BondFunctions.TDistRtFunction.ComputeProbabilityTail(ref A_0, BondFunctions.EvaluateDouble(ref A_0, this.epd[0]), BondFunctions.EvaluateInt(ref A_0, this.epd[1])));
				return;
			}
			A_1.ᜃ(A_0.GetError());
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState A_0, BondFunctions.Operand A_1)
		{
			if (!this.ᜐ() && !A_0.HasRecalc())
			{
				this.Evaluate(ref A_0, A_1);
				return;
			}
			// Two-argument staging, identical in shape to TDist2TFunction.
			if (this.CheckCountExact(ref A_0, 2))
			{
				bool savedFlag = A_0.ᝁ();
				int frameBase = A_0.GetFrameIndex();
				bool hasArrayArgument = false;
				for (int i = 0; i < this.ᜍ(); i++)
				{
					A_0.ᝀ();
					BondFunctions.Operand operand = A_0.GetCurrentFrame();
					BondFunctions.Expression argument = this.epd[i];
					if (argument.IsBooleanResult())
					{
						argument.Evaluate(ref A_0, operand);
					}
					else
					{
						argument.PushOperand(ref A_0, operand);
					}
					if (this.IsArgumentLazy(i) && this.ᜂ(ref A_0, argument, operand))
					{
						hasArrayArgument = true;
					}
				}
				if (A_0.HasNoError())
				{
					if (hasArrayArgument)
					{
						this.ApplyArrayArguments(ref A_0, frameBase + 1);
						A_1.ᜀ(ref A_0, A_0.GetFrames()[frameBase + 1], false);
					}
					else
					{
						this.Evaluate(ref A_0, A_1);
					}
				}
				else
				{
					A_1.ᜃ(A_0.GetError());
				}
				A_0.ᜆ(A_0.GetFrameIndex() - frameBase);
				A_0.RestoreArrayMode(savedFlag);
				return;
			}
			A_1.ᜁ(ref A_0, A_0.GetError());
		}

		internal override bool IsArgumentLazy(int A_0)
		{
			return true;
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState A_0, int A_1, BondFunctions.NumericResult A_2)
		{
			if (this.CheckCountExact(ref A_0, 2))
			{
				// Frame A_1 supplies the double and frame A_1 + 1 the int.
				A_2.ᜁ(BondFunctions.TDistRtFunction.ComputeProbabilityTail(ref A_0, BondFunctions.EvaluateDouble(ref A_0, A_0.GetFrames()[A_1]), BondFunctions.EvaluateInt(ref A_0, A_0.GetFrames()[A_1 + 1])));
				return;
			}
			A_2.ᜃ(A_0.GetError());
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState A_0, ref Worksheet2.ValueSink A_1)
		{
			if (this.CheckCountExact(ref A_0, 2))
			{
				A_1.ᜀ(ref A_0, BondFunctions.TDistRtFunction.ComputeProbabilityTail(ref A_0, BondFunctions.EvaluateDouble(ref A_0, this.epd[0]), BondFunctions.EvaluateInt(ref A_0, this.epd[1])));
				return;
			}
			A_0.ᜃ(ref A_1);
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState A_0)
		{
			if (this.CheckCountExact(ref A_0, 2))
			{
				return BondFunctions.TDistRtFunction.ComputeProbabilityTail(ref A_0, BondFunctions.EvaluateDouble(ref A_0, this.epd[0]), BondFunctions.EvaluateInt(ref A_0, this.epd[1]));
			}
			return 0.0;
		}

		/// <summary>
		/// Calls BetaDistributionMath.ᜀ on |A_1| with 1 as its third argument, and reflects a
		/// negative A_1 to 1 minus the result. Example: for A_1 = -2, a helper result of 0.1
		/// becomes 0.9. A_2 of 0 or below gives the Num error.
		/// </summary>
		internal static double ComputeProbabilityTail(ref CalculationEngine.EvalState A_0, double A_1, int A_2)
		{
			if (A_2 > 0)
			{
				double probability = BetaDistributionMath.ᜀ(Math.Abs(A_1), A_2, 1);
				if (A_1 < 0.0)
				{
					probability = 1.0 - probability;
				}
				// A value that is NaN or infinite fails this test and reaches the Num error; a
				// subnormal value is flushed to 0.0.
				double magnitude = Math.Abs(probability);
				if (magnitude <= 1.7976931348623157E+308)
				{
					if (magnitude < 2.2250738585072014E-308)
					{
						return 0.0;
					}
					return probability;
				}
			}
			A_0.SetError(SpreadsheetGear.ValueError.Num);
			return 0.0;
		}
	}

	/// <summary>
	/// Takes a double and an int and delegates to TInvLegacyFunction.InverseT.
	/// </summary>
	internal sealed class TInv2TFunction : BondFunctions.ArgumentEvaluator
	{
		internal TInv2TFunction(CalculationEngine A_0, BondFunctions.Criteria.CriteriaOperator A_1, BondFunctions.Expression[] A_2, BondFunctions.Expression A_3) : base(A_0, A_1, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, A_2, A_3)
		{
		}

		internal override bool IsArrayFunction()
		{
			return true;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState A_0, BondFunctions.Operand A_1)
		{
			if (this.CheckCountExact(ref A_0, 2))
			{
				// Arguments are evaluated in epd order, with the second converted by EvaluateInt.
				A_1.ᜁ(TInvLegacyFunction.InverseT(ref A_0, BondFunctions.EvaluateDouble(ref A_0, this.epd[0]), BondFunctions.EvaluateInt(ref A_0, this.epd[1])));
				return;
			}
			A_1.ᜃ(A_0.GetError());
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState A_0, BondFunctions.Operand A_1)
		{
			if (!this.ᜐ() && !A_0.HasRecalc())
			{
				this.Evaluate(ref A_0, A_1);
				return;
			}
			// Two-argument staging, identical in shape to the other two-argument classes.
			if (this.CheckCountExact(ref A_0, 2))
			{
				bool savedFlag = A_0.ᝁ();
				int frameBase = A_0.GetFrameIndex();
				bool hasArrayArgument = false;
				for (int i = 0; i < this.ᜍ(); i++)
				{
					A_0.ᝀ();
					BondFunctions.Operand operand = A_0.GetCurrentFrame();
					BondFunctions.Expression argument = this.epd[i];
					if (argument.IsBooleanResult())
					{
						argument.Evaluate(ref A_0, operand);
					}
					else
					{
						argument.PushOperand(ref A_0, operand);
					}
					if (this.IsArgumentLazy(i) && this.ᜂ(ref A_0, argument, operand))
					{
						hasArrayArgument = true;
					}
				}
				if (A_0.HasNoError())
				{
					if (hasArrayArgument)
					{
						this.ApplyArrayArguments(ref A_0, frameBase + 1);
						A_1.ᜀ(ref A_0, A_0.GetFrames()[frameBase + 1], false);
					}
					else
					{
						this.Evaluate(ref A_0, A_1);
					}
				}
				else
				{
					A_1.ᜃ(A_0.GetError());
				}
				A_0.ᜆ(A_0.GetFrameIndex() - frameBase);
				A_0.RestoreArrayMode(savedFlag);
				return;
			}
			A_1.ᜁ(ref A_0, A_0.GetError());
		}

		internal override bool IsArgumentLazy(int A_0)
		{
			return true;
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState A_0, int A_1, BondFunctions.NumericResult A_2)
		{
			if (this.CheckCountExact(ref A_0, 2))
			{
				// Element-wise variant reading the double at A_1 and the int at A_1 + 1.
				A_2.ᜁ(TInvLegacyFunction.InverseT(ref A_0, BondFunctions.EvaluateDouble(ref A_0, A_0.GetFrames()[A_1]), BondFunctions.EvaluateInt(ref A_0, A_0.GetFrames()[A_1 + 1])));
				return;
			}
			A_2.ᜃ(A_0.GetError());
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState A_0, ref Worksheet2.ValueSink A_1)
		{
			if (this.CheckCountExact(ref A_0, 2))
			{
				A_1.ᜀ(ref A_0, TInvLegacyFunction.InverseT(ref A_0, BondFunctions.EvaluateDouble(ref A_0, this.epd[0]), BondFunctions.EvaluateInt(ref A_0, this.epd[1])));
				return;
			}
			A_0.ᜃ(ref A_1);
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState A_0)
		{
			if (this.CheckCountExact(ref A_0, 2))
			{
				// Returns the InverseT result directly, or 0.0 on a wrong count.
				return TInvLegacyFunction.InverseT(ref A_0, BondFunctions.EvaluateDouble(ref A_0, this.epd[0]), BondFunctions.EvaluateInt(ref A_0, this.epd[1]));
			}
			return 0.0;
		}
	}

	internal sealed partial class TInvFunction : BondFunctions.ArgumentEvaluator
	{
		/// <summary>
		/// Forwards the same flag pair to the base as every other evaluator in this file.
		/// </summary>
		internal TInvFunction(CalculationEngine A_0, BondFunctions.Criteria.CriteriaOperator A_1, BondFunctions.Expression[] A_2, BondFunctions.Expression A_3) : base(A_0, A_1, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.Deferred, A_2, A_3)
		{
		}

		internal override bool IsArrayFunction()
		{
			return true;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState A_0, BondFunctions.Operand A_1)
		{
			if (this.CheckCountExact(ref A_0, 2))
			{
				// Uses BondFunctions.TInvFunction.InverseT, whereas TInv2TFunction calls
				// TInvLegacyFunction.InverseT with the same double and int arguments.
				A_1.ᜁ(BondFunctions.TInvFunction.InverseT(ref A_0, BondFunctions.EvaluateDouble(ref A_0, this.epd[0]), BondFunctions.EvaluateInt(ref A_0, this.epd[1])));
				return;
			}
			A_1.ᜃ(A_0.GetError());
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState A_0, BondFunctions.Operand A_1)
		{
			if (!this.ᜐ() && !A_0.HasRecalc())
			{
				this.Evaluate(ref A_0, A_1);
				return;
			}
			// Two-argument staging; the restore and release at the end run whether or not an
			// argument raised an error.
			if (this.CheckCountExact(ref A_0, 2))
			{
				bool savedFlag = A_0.ᝁ();
				int frameBase = A_0.GetFrameIndex();
				bool hasArrayArgument = false;
				for (int i = 0; i < this.ᜍ(); i++)
				{
					A_0.ᝀ();
					BondFunctions.Operand operand = A_0.GetCurrentFrame();
					BondFunctions.Expression argument = this.epd[i];
					if (argument.IsBooleanResult())
					{
						argument.Evaluate(ref A_0, operand);
					}
					else
					{
						argument.PushOperand(ref A_0, operand);
					}
					if (this.IsArgumentLazy(i) && this.ᜂ(ref A_0, argument, operand))
					{
						hasArrayArgument = true;
					}
				}
				if (A_0.HasNoError())
				{
					if (hasArrayArgument)
					{
						this.ApplyArrayArguments(ref A_0, frameBase + 1);
						A_1.ᜀ(ref A_0, A_0.GetFrames()[frameBase + 1], false);
					}
					else
					{
						this.Evaluate(ref A_0, A_1);
					}
				}
				else
				{
					A_1.ᜃ(A_0.GetError());
				}
				A_0.ᜆ(A_0.GetFrameIndex() - frameBase);
				A_0.RestoreArrayMode(savedFlag);
				return;
			}
			A_1.ᜁ(ref A_0, A_0.GetError());
		}

		internal override bool IsArgumentLazy(int A_0)
		{
			return true;
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState A_0, int A_1, BondFunctions.NumericResult A_2)
		{
			if (this.CheckCountExact(ref A_0, 2))
			{
				// Frame A_1 holds the double and A_1 + 1 the int, matching epd[0] and epd[1].
				A_2.ᜁ(BondFunctions.TInvFunction.InverseT(ref A_0, BondFunctions.EvaluateDouble(ref A_0, A_0.GetFrames()[A_1]), BondFunctions.EvaluateInt(ref A_0, A_0.GetFrames()[A_1 + 1])));
				return;
			}
			A_2.ᜃ(A_0.GetError());
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState A_0, ref Worksheet2.ValueSink A_1)
		{
			if (this.CheckCountExact(ref A_0, 2))
			{
				// Writes the InverseT result through A_1.ᜀ. A wrong count hands the sink to A_0.ᜃ.
				A_1.ᜀ(ref A_0, BondFunctions.TInvFunction.InverseT(ref A_0, BondFunctions.EvaluateDouble(ref A_0, this.epd[0]), BondFunctions.EvaluateInt(ref A_0, this.epd[1])));
				return;
			}
			A_0.ᜃ(ref A_1);
		}
	}
}
