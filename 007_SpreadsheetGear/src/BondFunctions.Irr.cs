/*
 * Finds a rate r at which the collected values v0, v1, … satisfy Σ v_k/(1+r)^k = 0. The guess is
 * optional and defaults to 0.1. The four entry points differ only in where the values and guess
 * come from and where the result goes, and each of them calls Iterate. Iterate pushes the values
 * onto the shared FormulaResult stack, checks that both signs occur, then runs Newton steps in x =
 * 1+r from a start that NewtonState finds by probing outward from the guess for a sign change.
 * When Newton fails, SolveNext supplies further starts, and a final retry uses guess 0.1.
 */
using System;
using System.Data;
using SpreadsheetGear;

internal partial class BondFunctions
{
	internal sealed partial class IrrFunction : AggregateFunctionBase
	{
		internal override void Evaluate(ref CalculationEngine.EvalState A_0, Operand A_1)
		{
			epd[0].Evaluate(ref A_0, A_1);
			this.Iterate(ref A_0, A_1, (this.ArgumentCount() == 2) ? epd[1].GetDouble(ref A_0) : 0.1);
			A_1.SetNumber(A_0.Accumulator);
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState A_0, int A_1, NumericResult A_2)
		{
			Operand by = A_0.GetFrames()[A_1];
			// Here the values and the guess are already evaluated frames at A_1 and A_1+1, not
			// read through epd.
			this.Iterate(ref A_0, by, (this.ArgumentCount() == 2) ? A_0.GetFrames()[A_1 + 1].ToNumber(ref A_0) : 0.1);
			A_2.SetNumber(A_0.Accumulator);
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState A_0, ref Worksheet2.ValueSink A_1)
		{
			this.RunFormula(ref A_0);
			A_1.SetFromAccumulator(ref A_0);
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState A_0)
		{
			this.RunFormula(ref A_0);
			return A_0.Accumulator;
		}

		internal override bool IsArgumentLazy(int A_0)
		{
			// Only the values argument is evaluated eagerly; the guess is fetched on demand.
			return A_0 != 0;
		}

		private void RunFormula(ref CalculationEngine.EvalState A_0)
		{
			// A pushed scratch frame holds the values and is popped after Iterate, so the caller's
			// frames are left as they were.
			A_0.PushFrame();
			Operand by = A_0.GetCurrentFrame();
			epd[0].Evaluate(ref A_0, by);
			this.Iterate(ref A_0, by, (this.ArgumentCount() == 2) ? epd[1].GetDouble(ref A_0) : 0.1);
			A_0.PopFrame();
		}

		/// <summary>
		/// A_2 is the guessed rate; the work is done in x = 1+rate. Values are pushed onto
		/// FormulaResult from index j. The saved frame kind and descriptor are put back at the end
		/// of every path that changes them.
		/// </summary>
		private void Iterate(ref CalculationEngine.EvalState A_0, Operand A_1, double A_2)
		{
			// A guess of -1 or below makes x ≤ 0, so the result is #VALUE! and 0.
			if (A_2 <= -1.0)
			{
				A_0.SetError(ValueError.Value);
				A_0.Accumulator = 0.0;
				return;
			}
			Expression value = A_0.FormulaResult.Owner;
			FrameStack.FrameKind value2 = A_0.FormulaResult.Mode;
			A_0.FormulaResult.Mode = FrameStack.FrameKind.ᜀ;
			A_0.FormulaResult.Owner = this;
			int i = 0;
			double num = A_2 + 1.0;
			// j marks where this call's values begin. SumWeighted and the Newton loop read only
			// from j up, and SetValueCount(j) drops them at the end.
			int j = A_0.FormulaResult.ValueCount();
			int num2 = 1;
			int num3 = 1;
			A_1.GetSize(ref num2, ref num3);
			bool flag;
			bool flag2;
			// A single row or column is pushed in one call. A 2-D range is walked cell by cell,
			// and only cells passing IsNumber() are pushed.
			if (num2 == 1 || num3 == 1)
			{
				A_1.AccumulateValues(ref A_0);
			}
			else
			{
				A_0.PushFrame();
				Operand by = A_0.GetCurrentFrame();
				for (int k = 0; k < num2; k++)
				{
					for (int l = 0; l < num3; l++)
					{
						A_1.GetElement(ref A_0, k, l, by);
						if (by.IsNumber())
						{
							A_0.FormulaResult.AddValue(by.Number);
						}
					}
				}
				A_0.PopFrame();
			}
			flag = false;
			flag2 = false;
			// Zeros are skipped, and the scan stops once both a positive and a negative value have
			// been seen. Reaching the end means one sign is missing, so no root exists.
			int num4 = j;
			while (true)
			{
				if (num4 == A_0.FormulaResult.ValueCount())
				{
					// The error is #VALUE! only when IsScalar() is true and IsNumber() is false;
					// otherwise it is #NUM!.
					A_0.SetError((!A_1.IsScalar() || A_1.IsNumber()) ? ValueError.Num : ValueError.Value);
					break;
				}
				double num6 = A_0.FormulaResult.GetValues()[num4];
				if (num6 > 0.0)
				{
					if (flag2)
					{
						break;
					}
					flag = true;
				}
				else if (num6 < 0.0)
				{
					if (flag)
					{
						break;
					}
					flag2 = true;
				}
				num4++;
			}
			if (A_0.HasNoError())
			{
				NewtonState adv = default(NewtonState);
				// A guess of 0 (x = 1) skips the probing and starts Newton at x = 1 with an empty
				// NewtonState.
				if (num != 1.0)
				{
					num = adv.Solve(ref A_0, num, j);
				}
				// num7 keeps this start, so a later start from SolveNext equal to it is not tried
				// again.
				double num7 = num;
				bool found = false;
				for (;;)
				{
					// The divisor starts at x+1 and gains a factor x per value, so num10 = Σ
					// v_k/((x+1)x^k) and num11 = −Σ k·v_k/((x+1)x^(k+1)). The common 1/(x+1)
					// cancels, making num14 = f(x)/f'(x) for f(x) = Σ v_k x^(−k).
					double num8 = num;
					double num9 = num + 1.0;
					double num10 = 0.0;
					double num11 = 0.0;
					int num12 = 0;
					for (int m = j; m < A_0.FormulaResult.ValueCount(); m++)
					{
						double num13 = A_0.FormulaResult.GetValues()[m];
						num10 += num13 / num9;
						num11 -= (double)num12 * num13 / (num9 *= num8);
						num12++;
					}
					double num14 = num10 / num11;
					double next = num - num14;
					if (next != num)
					{
						// A step that would cross below zero from above 0.001 is held at x =
						// 0.001, keeping x positive.
						if (next < 0.0 && num > 0.001)
						{
							next = 0.001;
						}
						num = next;
						if (++i < 150)
						{
							if (DoubleBits.ᜃ(num, num14))
							{
								continue;
							}
							// Setting i to 149 allows exactly one more step before the loop stops
							// at 150.
							i = 149;
							continue;
						}
					}
					// The result is checked when a step no longer changes x, or after 150 steps if
					// ᜃ is false or the last step is at most 1e-7.
					if (i < 150 || !DoubleBits.ᜃ(num, num14) || Math.Abs(num14) <= 1E-07)
					{
						num -= 1.0;
						double num15 = Math.Abs(num);
						if (num15 <= double.MaxValue)
						{
							// A rate below the smallest normal double is reported as 0. Other
							// finite rates above -1 are accepted; anything else falls through to a
							// new start.
							if (num15 < 2.2250738585072014E-308)
							{
								A_0.Accumulator = 0.0;
								found = true;
								break;
							}
							if (num > -1.0)
							{
								A_0.Accumulator = num;
								found = true;
								break;
							}
						}
					}
					// While a bracket is still open, SolveNext supplies a new start. A NaN, or a
					// start equal to num7, ends this search.
					if (!(adv.lowBracket.done & adv.highBracket.done))
					{
						num = adv.SolveNext(ref A_0, j);
						if (!double.IsNaN(num) && num != num7)
						{
							i = 0;
							continue;
						}
					}
					// If the guess was not already 0.1, the search restarts once from x = 1.1 with
					// a fresh NewtonState. Setting A_2 = 0.1 keeps this from repeating.
					if (A_2 == 0.1)
					{
						break;
					}
					A_2 = 0.1;
					i = 0;
					adv = default(NewtonState);
					num7 = (num = adv.Solve(ref A_0, 1.1, j));
				}
				if (!found)
				{
					A_0.SetError(ValueError.Num);
					A_0.Accumulator = 0.0;
				}
			}
			else
			{
				A_0.Accumulator = 0.0;
			}
			A_0.FormulaResult.SetValueCount(j);
			A_0.FormulaResult.Mode = value2;
			A_0.FormulaResult.Owner = value;
		}

		private static double SumWeighted(ref CalculationEngine.EvalState A_0, double A_1, int A_2)
		{
			// The divisor starts at A_1 and is multiplied by A_1 for each value, giving Σ
			// v_k/A_1^(k+1) = f(x)/x, which has the sign of f for x > 0. For example, values -100
			// and 110 at x = 1.1 give -100/1.1 + 110/1.21 = 0.
			double num = A_1;
			double num2 = A_1;
			double num3 = 0.0;
			for (int i = A_2; i < A_0.FormulaResult.ValueCount(); i++)
			{
				double num4 = A_0.FormulaResult.GetValues()[i];
				num3 += num4 / num2;
				num2 *= num;
			}
			return num3;
		}

		private struct NewtonState
		{
			internal double Solve(ref CalculationEngine.EvalState A_0, double A_1, int A_2)
			{
				// With guess 0.1, startRate is 1.1 and stepBase is 0.1.
				this.startRate = A_1;
				this.tolerance = 0.001;
				double num = IrrFunction.SumWeighted(ref A_0, A_1, A_2);
				if (!DoubleMath.IsValid(ref num))
				{
					this.lowBracket.done = (this.highBracket.done = true);
					return A_1;
				}
				this.MathUtil = Math.Sign(num);
				if (this.MathUtil == 0.0)
				{
					this.lowBracket.done = (this.highBracket.done = true);
					return A_1;
				}
				this.stepBase = (this.step = A_1 - 1.0);
				this.lowBracket.probe = (this.highBracket.probe = A_1);
				this.lowBracket.funcValue = (this.highBracket.funcValue = num);
				double num2 = 0.0;
				for (int i = A_2; i < A_0.FormulaResult.ValueCount(); i++)
				{
					num2 += A_0.FormulaResult.GetValues()[i];
				}
				if (!DoubleMath.IsValid(ref num2))
				{
					this.lowBracket.done = (this.highBracket.done = true);
					return A_1;
				}
				// The plain sum is f(1), so a zero sum means rate 0 is a root and x = 1 is
				// returned.
				if (num2 == 0.0)
				{
					this.lowBracket.done = (this.highBracket.done = true);
					return 1.0;
				}
				double num3 = Math.Sign(num2);
				// If f(1) and f(x) differ in sign, a root lies between them, so probing is skipped
				// and Newton starts at x.
				if (this.MathUtil != num3)
				{
					this.lowBracket.done = (this.highBracket.done = true);
					return A_1;
				}
				for (int j = A_2; j < A_0.FormulaResult.ValueCount(); j++)
				{
					double num4 = Math.Sign(A_0.FormulaResult.GetValues()[j]);
					if (num4 != 0.0)
					{
						// If the first nonzero value is opposite in sign to the total and the
						// guess is not negative, probes below x = 1 end a bracket instead of being
						// clamped.
						if (num4 != num3 && this.step >= 0.0)
						{
							this.tolerance = 1.0;
							this.boundHit = true;
						}
						break;
					}
				}
				this.iteration = 1;
				// The first round probes only startRate+stepBase; later rounds step both
				// directions.
				if (this.TryBracket(ref A_0, A_2, ref this.lowBracket, 1, this.iteration))
				{
					return this.lowBracket.rate;
				}
				do
				{
					this.Advance();
					if (this.TryBracket(ref A_0, A_2, ref this.lowBracket, 1, this.iteration))
					{
						return this.lowBracket.rate;
					}
					if (this.TryBracket(ref A_0, A_2, ref this.highBracket, -1, this.iteration))
					{
						return this.highBracket.rate;
					}
				}
				while (!(this.lowBracket.done & this.highBracket.done));
				return A_1;
			}

			internal double SolveNext(ref CalculationEngine.EvalState A_0, int A_1)
			{
				do
				{
					// Advance runs only after both brackets have been tried at the current
					// iteration, so a bracket skipped by an early return is tried first on the
					// next call.
					if (this.lowBracket.iterations == this.iteration && this.highBracket.iterations == this.iteration)
					{
						this.Advance();
					}
					if (this.TryBracket(ref A_0, A_1, ref this.lowBracket, 1, this.iteration))
					{
						return this.lowBracket.rate;
					}
					if (this.TryBracket(ref A_0, A_1, ref this.highBracket, -1, this.iteration))
					{
						return this.highBracket.rate;
					}
				}
				while (!(this.lowBracket.done & this.highBracket.done));
				return double.NaN;
			}

			private void Advance()
			{
				// The step grows by stepBase through iteration 11, then doubles. With stepBase 0.1
				// it goes 0.1, 0.2, …, 1.1, then 2.2, 4.4.
				int num = this.iteration + 1;
				this.iteration = num;
				if (num <= 11)
				{
					this.step += this.stepBase;
					return;
				}
				this.step *= 2.0;
			}

			private bool TryBracket(ref CalculationEngine.EvalState A_0, int A_1, ref RateBound A_2, int A_3, int A_4)
			{
				// The probe is startRate + A_3·step. Below tolerance, the first probe is clamped
				// and boundHit (shared by both brackets) is set; a later one closes the bracket.
				// On a sign change, the probe with the smaller |f|, new or previous, becomes rate.
				A_2.iterations = A_4;
				if (A_2.done)
				{
					return false;
				}
				A_2.rate = A_2.probe;
				double num = this.startRate + this.step * (double)A_3;
				if (num < this.tolerance)
				{
					if (this.boundHit)
					{
						A_2.done = true;
						return false;
					}
					this.boundHit = true;
					num = this.tolerance;
				}
				A_2.probe = num;
				double num2 = IrrFunction.SumWeighted(ref A_0, num, A_1);
				if (!DoubleMath.IsValid(ref num2))
				{
					A_2.done = true;
					return false;
				}
				if (this.MathUtil != Math.Sign(num2))
				{
					if (Math.Abs(num2) < Math.Abs(A_2.funcValue))
					{
						A_2.rate = num;
					}
					A_2.done = true;
					return true;
				}
				A_2.funcValue = num2;
				return false;
			}

			internal bool boundHit;

			internal double tolerance;

			internal double startRate;

			internal double step;

			internal double stepBase;

			internal double MathUtil;

			internal int iteration;

			internal RateBound lowBracket;

			internal RateBound highBracket;
		}

		private struct RateBound
		{
			/// <summary>
			/// rate is the x reported on success, probe the last x tried, and funcValue the
			/// SumWeighted at that probe.
			/// </summary>
			internal double rate;

			internal double probe;

			internal double funcValue;

			internal int iterations;

			internal bool done;
		}
	}

}
