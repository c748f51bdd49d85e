/*
 * Formula nodes for a set of worksheet functions, each with several entry points (Evaluate,
 * EvaluateAt, EvaluateInto, EvaluateValue, StoreResult) that share one computing helper and differ
 * only in where the arguments come from and where the result goes. IrrFunction is the largest: it
 * gathers numbers onto the shared evaluatedValue stack and checks them for a sign change. It then
 * runs a Newton iteration on the growth factor 1 + rate, falling back to NewtonState bracket
 * searches and finally to a 0.1 guess. The other classes compute a scaled change, boolean tests on
 * a child result, list truncation, a count, one- and two-argument math helpers and an exponential
 * of a normal quantile. Errors are reported through ReferenceBuilder.Error, usually with 0.0 as
 * the value.
 */
using System;
using System.Data;
using SpreadsheetGear;

internal partial class BondFunctions
{
	internal sealed partial class IrrFunction : ArrayFormula
	{
		/// <summary>
		/// Evaluates the first child into A_1, runs the solver on that range in place, and writes
		/// the accumulator back into A_1 as the result.
		/// </summary>
		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			gmk[0].ᢱ(ref A_0, A_1);
			// When ᜍ() returns 2 the second child supplies the guess; otherwise 0.1 is used. Every
			// entry point here follows the same rule.
			this.Iterate(ref A_0, A_1, (this.ᜍ() == 2) ? gmk[1].GetDouble(ref A_0) : 0.1);
			((ResultSink)A_1).ᜁ(A_0.accumulator);
		}

		/// <summary>
		/// Argument-array variant: the values sit at A_1 in Values(), with the optional guess
		/// directly after them at A_1 + 1.
		/// </summary>
		internal override void EvaluateAt(ref FormulaDecoder.ReferenceBuilder A_0, int A_1, ResultSink A_2)
		{
			ArgumentRange by = A_0.Values()[A_1];
			this.Iterate(ref A_0, by, (this.ᜍ() == 2) ? A_0.Values()[A_1 + 1].ᜎ(ref A_0) : 0.1);
			A_2.ᜁ(A_0.accumulator);
		}

		internal override void EvaluateInto(ref FormulaDecoder.ReferenceBuilder A_0, ref BiffSheet.CellResult A_1)
		{
			// EvaluateInto and EvaluateValue both go through RunFormula and then read the
			// accumulator, so the two paths cannot disagree.
			this.RunFormula(ref A_0);
			A_1.ᜏ(ref A_0);
		}

		internal override double EvaluateValue(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			this.RunFormula(ref A_0);
			return A_0.accumulator;
		}

		/// <summary>
		/// Returns true for any nonzero index.
		/// </summary>
		internal override bool ToBoolean(int A_0)
		{
			return A_0 != 0;
		}

		/// <summary>
		/// Evaluates the first child into a scratch cell taken between hql and hqh, then runs
		/// Iterate on it; the result is left in A_0.accumulator for the caller to read afterwards.
		/// </summary>
		private void RunFormula(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			A_0.hql();
			ArgumentRange by = A_0.ResultCell();
			gmk[0].ᢱ(ref A_0, by);
			this.Iterate(ref A_0, by, (this.ᜍ() == 2) ? gmk[1].GetDouble(ref A_0) : 0.1);
			A_0.hqh();
		}

		/// <summary>
		/// Core solver. A_2 is the guess as a rate, and the search runs on the factor 1 + A_2. Past
		/// the guess check, the result (or 0.0 with an error) is left in A_0.accumulator, and every
		/// path restores the evaluatedValue fields changed here.
		/// </summary>
		private void Iterate(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1, double A_2)
		{
			// A guess of -1 or less would make the factor zero or negative, so it is rejected with
			// a Value error before any state is touched.
			if (A_2 <= -1.0)
			{
				A_0.Error(ValueError.Value);
				A_0.accumulator = 0.0;
				return;
			}
			// gey and gfb are saved, then overwritten with this node and FrameKind.ᜀ while the
			// values are gathered; the saved copies go back at the end.
			A_0.evaluatedValue.ᜇ();
			ArgumentDescriptor value = A_0.evaluatedValue.gey;
			FrameStack.FrameKind value2 = A_0.evaluatedValue.gfb;
			A_0.evaluatedValue.gfb = FrameStack.FrameKind.ᜀ;
			A_0.evaluatedValue.gey = this;
			int i = 0;
			// num is the growth factor: a guess of 0.1 gives 1.1.
			double num = A_2 + 1.0;
			// j is the stack count before gathering, so the values this call owns run from index j
			// up to ᜍ().
			int j = A_0.evaluatedValue.ᜍ();
			int num2 = 1;
			int num3 = 1;
			// Both counts start at 1 before A_1.ᜀ updates them; a single row or single column is
			// gathered in one call to A_1.ᜇ, and anything larger cell by cell.
			A_1.ᜀ(ref num2, ref num3);
			bool flag;
			bool flag2;
			if (num2 == 1 || num3 == 1)
			{
				A_1.ᜇ(ref A_0);
			}
			else
			{
				// Each cell is evaluated into a scratch cell in row-major order. Only cells for
				// which ᜪ() holds push their gkb value onto the stack.
				A_0.hql();
				ArgumentRange by = A_0.ResultCell();
				for (int k = 0; k < num2; k++)
				{
					for (int l = 0; l < num3; l++)
					{
						A_1.ᜀ(ref A_0, k, l, (ResultSink)by);
						if (by.ᜪ())
						{
							A_0.evaluatedValue.ᜁ(by.gkb);
						}
					}
				}
				A_0.hqh();
			}
			flag = false;
			flag2 = false;
			// Scans for one positive and one negative entry, skipping zeros and stopping at the
			// first value whose sign differs from an earlier nonzero one. Example: 0, -5, 3 stops
			// at 3, while 4, 0, 7 reaches the end. Reaching the end means no sign change, so an
			// error is raised: Num or Value, depending on two checks on A_1.
			int num4 = j;
			while (true)
			{
				if (num4 == A_0.evaluatedValue.ᜍ())
				{
					A_0.Error((!A_1.ᜬ() || A_1.ᜪ()) ? ValueError.Num : ValueError.Value);
					break;
				}
				double num6 = A_0.evaluatedValue.ᜌ()[num4];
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
			if (A_0.IsOk())
			{
				// Solve runs only when the guess is not 0 (factor 1.0) and may move the start to a
				// bracket it finds. num7 keeps that start so that a fallback returning to it is
				// not retried.
				NewtonState adv = default(NewtonState);
				if (num != 1.0)
				{
					num = adv.Solve(ref A_0, num, j);
				}
				double num7 = num;
				bool found = false;
				for (;;)
				{
					// One Newton pass over the owned values. num10 sums each value over a divisor
					// that starts at num + 1 and is multiplied by num after each term. num11 sums
					// minus the term index times the value over the updated divisor, and num14 =
					// num10 / num11 is the step subtracted from num.
					double num8 = num;
					double num9 = num + 1.0;
					double num10 = 0.0;
					double num11 = 0.0;
					int num12 = 0;
					for (int m = j; m < A_0.evaluatedValue.ᜍ(); m++)
					{
						double num13 = A_0.evaluatedValue.ᜌ()[m];
						num10 += num13 / num9;
						num11 -= (double)num12 * num13 / (num9 *= num8);
						num12++;
					}
					double num14 = num10 / num11;
					double next = num - num14;
					// A zero step (next equal to num) goes straight to the acceptance test.
					if (next != num)
					{
						// A step that would take the factor below zero from above 0.001 is clamped
						// to 0.001, which keeps the factor positive.
						if (next < 0.0 && num > 0.001)
						{
							next = 0.001;
						}
						num = next;
						// At most 150 passes run. When DoubleBits.ᜃ(num, num14) fails, i is set to
						// 149, so at most one more pass runs before the acceptance test.
						if (++i < 150)
						{
							if (DoubleBits.ᜃ(num, num14))
							{
								continue;
							}
							i = 149;
							continue;
						}
					}
					// num is rejected only if all 150 passes were used, ᜃ still holds and the last
					// step exceeds 1E-07 in size. An accepted factor becomes a rate by subtracting
					// 1, so a factor of 1.1 returns 0.1. Values below the smallest normal double
					// become exactly 0.0, and a non-finite value or one at or below -1 is not
					// accepted.
					if (i < 150 || !DoubleBits.ᜃ(num, num14) || Math.Abs(num14) <= 1E-07)
					{
						num -= 1.0;
						double num15 = Math.Abs(num);
						if (num15 <= double.MaxValue)
						{
							if (num15 < 2.2250738585072014E-308)
							{
								A_0.accumulator = 0.0;
								found = true;
								break;
							}
							if (num > -1.0)
							{
								A_0.accumulator = num;
								found = true;
								break;
							}
						}
					}
					// Not converged. While either bracket can still move, SolveNext supplies a new
					// start; a NaN or a return to num7 means there is no usable new start.
					if (!(adv.lowBracket.done & adv.highBracket.done))
					{
						num = adv.SolveNext(ref A_0, j);
						if (!double.IsNaN(num) && num != num7)
						{
							i = 0;
							continue;
						}
					}
					// Last resort: if the guess was not already exactly 0.1, everything restarts
					// from factor 1.1 with a fresh NewtonState. If that round also fails, the loop
					// ends and Num is raised.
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
					A_0.Error(ValueError.Num);
					A_0.accumulator = 0.0;
				}
			}
			else
			{
				// The sign scan set an error, so the result is 0.0.
				A_0.accumulator = 0.0;
			}
			// Calls ᜈ with the starting count j, then restores the saved gfb and gey, and finishes
			// with the final ᜈ call.
			A_0.evaluatedValue.ᜈ(j);
			A_0.evaluatedValue.gfb = value2;
			A_0.evaluatedValue.gey = value;
			A_0.evaluatedValue.ᜈ();
		}

		/// <summary>
		/// Sums each owned value divided by a divisor that starts at A_1 and is multiplied by A_1
		/// after each term. Example: values -100 and 110 at factor 1.1 give -100/1.1 + 110/1.21,
		/// about -90.909 + 90.909, so roughly 0; that is why a rate of 0.1 solves that pair.
		/// </summary>
		private static double SumWeighted(ref FormulaDecoder.ReferenceBuilder A_0, double A_1, int A_2)
		{
			double num = A_1;
			double num2 = A_1;
			double num3 = 0.0;
			for (int i = A_2; i < A_0.evaluatedValue.ᜍ(); i++)
			{
				double num4 = A_0.evaluatedValue.ᜌ()[i];
				num3 += num4 / num2;
				num2 *= num;
			}
			return num3;
		}

		/// <summary>
		/// Bracket search that walks outward from the start factor in two directions. It holds the
		/// sign of SumWeighted at the start in MathUtil and marks a direction done when its probe
		/// flips that sign or can go no further. Solve sets it up and returns the first start to
		/// use; SolveNext resumes the walk for later fallbacks.
		/// </summary>
		private struct NewtonState
		{
			/// <summary>
			/// Every early exit marks both brackets done, so Iterate will not call SolveNext on a
			/// half-built state. Each early exit returns A_1, except a zero sum, which returns 1.0.
			/// </summary>
			internal double Solve(ref FormulaDecoder.ReferenceBuilder A_0, double A_1, int A_2)
			{
				this.startRate = A_1;
				this.tolerance = 0.001;
				double num = IrrFunction.SumWeighted(ref A_0, A_1, A_2);
				if (!DoubleBits.ᜀ(ref num))
				{
					this.lowBracket.done = (this.highBracket.done = true);
					return A_1;
				}
				// MathUtil holds the sign of the weighted sum at the start factor; a sign of zero
				// means A_1 is already a root.
				this.MathUtil = Math.Sign(num);
				if (this.MathUtil == 0.0)
				{
					this.lowBracket.done = (this.highBracket.done = true);
					return A_1;
				}
				// step and stepBase start at the guess as a rate, so a factor of 1.1 probes
				// outward in steps of 0.1.
				this.stepBase = (this.step = A_1 - 1.0);
				this.lowBracket.probe = (this.highBracket.probe = A_1);
				this.lowBracket.funcValue = (this.highBracket.funcValue = num);
				// num2 is the plain sum, which equals SumWeighted at factor 1 because every
				// divisor is then 1. A zero sum means factor 1 (rate 0) is a root. A sign
				// different from MathUtil means the sign changes between factor 1 and A_1, so A_1
				// is returned as is.
				double num2 = 0.0;
				for (int i = A_2; i < A_0.evaluatedValue.ᜍ(); i++)
				{
					num2 += A_0.evaluatedValue.ᜌ()[i];
				}
				if (!DoubleBits.ᜀ(ref num2))
				{
					this.lowBracket.done = (this.highBracket.done = true);
					return A_1;
				}
				if (num2 == 0.0)
				{
					this.lowBracket.done = (this.highBracket.done = true);
					return 1.0;
				}
				double num3 = Math.Sign(num2);
				if (this.MathUtil != num3)
				{
					this.lowBracket.done = (this.highBracket.done = true);
					return A_1;
				}
				// Finds the first nonzero value. If its sign differs from the sum's and step is
				// not negative, tolerance becomes 1.0 and boundHit is set, so TryBracket ends any
				// probe below factor 1.0 instead of clamping it.
				for (int j = A_2; j < A_0.evaluatedValue.ᜍ(); j++)
				{
					double num4 = Math.Sign(A_0.evaluatedValue.ᜌ()[j]);
					if (num4 != 0.0)
					{
						if (num4 != num3 && this.step >= 0.0)
						{
							this.tolerance = 1.0;
							this.boundHit = true;
						}
						break;
					}
				}
				// Iteration 1 tries only the upward direction. Later rounds advance the step and
				// try upward, then downward, until one finds a sign change or both are done.
				this.iteration = 1;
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
				// Neither direction found a sign change, and the caller continues from A_1.
				return A_1;
			}

			/// <summary>
			/// Continues the walk where Solve or an earlier call left it. The step advances only
			/// after both directions were tried at the current iteration, so a direction not yet
			/// tried at this step gets its turn first. NaN means both directions are exhausted.
			/// </summary>
			internal double SolveNext(ref FormulaDecoder.ReferenceBuilder A_0, int A_1)
			{
				do
				{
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

			/// <summary>
			/// Steps grow linearly up to iteration 11 and double after that. With stepBase 0.1,
			/// iteration 2 gives 0.2, iteration 11 gives 1.1 and iteration 12 gives 2.2.
			/// </summary>
			private void Advance()
			{
				int num = this.iteration + 1;
				this.iteration = num;
				if (num <= 11)
				{
					this.step += this.stepBase;
					return;
				}
				this.step *= 2.0;
			}

			/// <summary>
			/// Probes startRate + step in direction A_3 (+1 above, -1 below). iterations is stamped
			/// with A_4 even when the bracket is done, which SolveNext relies on. On a sign change,
			/// the rate returned is whichever of the previous and new probe has the smaller
			/// absolute sum.
			/// </summary>
			private bool TryBracket(ref FormulaDecoder.ReferenceBuilder A_0, int A_1, ref RateBound A_2, int A_3, int A_4)
			{
				A_2.iterations = A_4;
				if (A_2.done)
				{
					return false;
				}
				A_2.rate = A_2.probe;
				double num = this.startRate + this.step * (double)A_3;
				// boundHit is shared by both directions. The first probe below tolerance is
				// clamped to it; any later one ends its direction.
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
				// A sum rejected by DoubleBits.ᜀ ends this direction without a result.
				if (!DoubleBits.ᜀ(ref num2))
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
				// Same sign as the start: the sum is kept for the next comparison and the walk
				// goes on.
				A_2.funcValue = num2;
				return false;
			}

			internal bool boundHit;

			/// <summary>
			/// Lowest factor a probe may use: 0.001 by default, or 1.0 when Solve limits probing to
			/// factors of at least 1.
			/// </summary>
			internal double tolerance;

			internal double startRate;

			/// <summary>
			/// Current offset from startRate, grown by Advance.
			/// </summary>
			internal double step;

			internal double stepBase;

			internal double MathUtil;

			/// <summary>
			/// Current round of the walk, compared with each direction's iterations stamp.
			/// </summary>
			internal int iteration;

			internal RateBound lowBracket;

			internal RateBound highBracket;
		}

		/// <summary>
		/// State of one search direction: the last factor tried (probe) and its weighted sum
		/// (funcValue), the factor handed back on a sign change (rate), the round of its last
		/// attempt (iterations), and done once it is exhausted or has found a bracket.
		/// </summary>
		private struct RateBound
		{
			internal double rate;

			internal double probe;

			internal double funcValue;

			internal int iterations;

			internal bool done;
		}
	}

	internal sealed class ProportionalChange : QuaternaryFormula
	{
		internal ProportionalChange(ArgumentContext.FunctionDef A_0, ArgumentDescriptor A_1, ArgumentDescriptor A_2, ArgumentDescriptor A_3, ArgumentDescriptor A_4) : base(A_0, (FunctionFlags.ᜈ | FunctionFlags.ᜏ), A_1, A_2, A_3, A_4)
		{
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override int FunctionCode()
		{
			return 350;
		}

		/// <summary>
		/// Every entry point reads the children gms, ᜁ, ᜂ and ᜃ in that order and passes them to
		/// ComputeRate as A_1 to A_4.
		/// </summary>
		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			((ResultSink)A_1).ᜁ(ProportionalChange.ComputeRate(ref A_0, this.gms.GetDouble(ref A_0), this.ᜁ.GetDouble(ref A_0), this.ᜂ.GetDouble(ref A_0), this.ᜃ.GetDouble(ref A_0)));
		}

		internal override void EvaluateAt(ref FormulaDecoder.ReferenceBuilder A_0, int A_1, ResultSink A_2)
		{
			// The four arguments sit consecutively in Values() starting at A_1.
			A_2.ᜁ(ProportionalChange.ComputeRate(ref A_0, A_0.Values()[A_1].ᜎ(ref A_0), A_0.Values()[A_1 + 1].ᜎ(ref A_0), A_0.Values()[A_1 + 2].ᜎ(ref A_0), A_0.Values()[A_1 + 3].ᜎ(ref A_0)));
		}

		internal override void EvaluateInto(ref FormulaDecoder.ReferenceBuilder A_0, ref BiffSheet.CellResult A_1)
		{
			A_1.ᜀ(ref A_0, ProportionalChange.ComputeRate(ref A_0, this.gms.GetDouble(ref A_0), this.ᜁ.GetDouble(ref A_0), this.ᜂ.GetDouble(ref A_0), this.ᜃ.GetDouble(ref A_0)));
		}

		internal override double EvaluateValue(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			return ProportionalChange.ComputeRate(ref A_0, this.gms.GetDouble(ref A_0), this.ᜁ.GetDouble(ref A_0), this.ᜂ.GetDouble(ref A_0), this.ᜃ.GetDouble(ref A_0));
		}

		internal override void StoreResult(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			A_0.Cursor.ᜀ(ProportionalChange.ComputeRate(ref A_0, this.gms.GetDouble(ref A_0), this.ᜁ.GetDouble(ref A_0), this.ᜂ.GetDouble(ref A_0), this.ᜃ.GetDouble(ref A_0)));
		}

		/// <summary>
		/// Returns A_4 × A_1 × (A_2 / A_3 − 1); for example, A_1 = 2, A_2 = 150, A_3 = 100 and A_4
		/// = 3 give 3 × 2 × 0.5 = 3. An infinite or NaN product gives Div0 when A_3 is 0 and Num
		/// otherwise, with 0.0 as the value. Results smaller in size than the smallest normal
		/// double become exactly 0.0.
		/// </summary>
		private static double ComputeRate(ref FormulaDecoder.ReferenceBuilder A_0, double A_1, double A_2, double A_3, double A_4)
		{
			double num = A_4 * A_1 * (A_2 / A_3 - 1.0);
			double num2 = Math.Abs(num);
			if (!(num2 <= double.MaxValue))
			{
				A_0.Error((A_3 != 0.0) ? ValueError.Num : ValueError.Div0);
				return 0.0;
			}
			if (num2 >= 2.2250738585072014E-308)
			{
				return num;
			}
			return 0.0;
		}
	}

	internal sealed class LogicalAll : SingleArgFormula
	{
		internal LogicalAll(ArgumentContext.FunctionDef A_0, ArgumentDescriptor A_1) : base(A_0, (FunctionFlags.ᜊ | FunctionFlags.ᜏ), A_1)
		{
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override int FunctionCode()
		{
			return 105;
		}

		/// <summary>
		/// The result is true only when ᜍ() holds for the evaluated child and no error is pending,
		/// and ᜮ() follows the test. If an error is already pending, that error is written instead
		/// and the child is not evaluated.
		/// </summary>
		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			if (A_0.IsOk())
			{
				this.gmn.ᢱ(ref A_0, A_1);
				A_1.ᜃ(A_1.ᜍ() && A_0.IsOk());
				A_0.ᜮ();
				return;
			}
			A_1.ᜃ(A_0.Error());
		}

		internal override void EvaluateReference(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			if (A_0.IsOk())
			{
				this.gmn.Compile(ref A_0, A_1);
				A_1.ᜃ(A_1.ᜍ() && A_0.IsOk());
				A_0.ᜮ();
				return;
			}
			A_1.ᜃ(A_0.Error());
		}

		/// <summary>
		/// Tests the already evaluated argument A_1 and writes the result to A_2.
		/// </summary>
		internal override void EvaluateWithArgs(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1, ResultSink A_2)
		{
			A_2.ᜃ(A_1.ᜍ() && A_0.IsOk());
			A_0.ᜮ();
		}

		internal override void EvaluateInto(ref FormulaDecoder.ReferenceBuilder A_0, ref BiffSheet.CellResult A_1)
		{
			A_0.ᜀ(ref A_1, this.EvaluateBool(ref A_0));
		}

		/// <summary>
		/// Evaluates the child in a scratch cell taken between hql and hqh. With an error pending
		/// it returns false without evaluating anything.
		/// </summary>
		internal override bool EvaluateBool(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			if (!A_0.IsOk())
			{
				return false;
			}
			A_0.hql();
			ArgumentRange by = A_0.ResultCell();
			this.gmn.ᢱ(ref A_0, by);
			bool result = by.ᜍ() && A_0.IsOk();
			A_0.hqh();
			A_0.ᜮ();
			return result;
		}

		internal override double EvaluateValue(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			if (!this.EvaluateBool(ref A_0))
			{
				return 0.0;
			}
			return 1.0;
		}

		/// <summary>
		/// Writes 1.0 only for a true result; a false result leaves the cursor untouched.
		/// </summary>
		internal override void StoreResult(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			if (this.EvaluateBool(ref A_0))
			{
				A_0.Cursor.ᜀ(1.0);
			}
		}

		internal override void RegisterFunction(FormulaDecoder A_0)
		{
			this.RegisterChild(A_0, (FunctionFlags)16896, this.gmn);
		}

		/// <summary>
		/// Returns false for every index.
		/// </summary>
		internal override bool ToBoolean(int A_0)
		{
			return false;
		}
	}

	internal sealed class ErrorTypeTest : SingleArgFormula
	{
		/// <summary>
		/// code is both the reported function code and the selector for the test in Matches.
		/// </summary>
		internal ErrorTypeTest(ArgumentContext.FunctionDef A_0, ArgumentDescriptor A_1, int A_2) : base(A_0, (FunctionFlags.ᜊ | FunctionFlags.ᜏ), A_1)
		{
			this.code = (short)A_2;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override int FunctionCode()
		{
			return (int)this.code;
		}

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			if (A_0.IsOk())
			{
				ValueError valueError;
				// EvaluateKind yields the child's state and error kind, and Matches turns them
				// into the boolean result.
				RangeState value = this.gmn.EvaluateKind(ref A_0, out valueError, false);
				A_1.ᜃ(this.Matches(value, valueError));
				return;
			}
			A_1.ᜃ(A_0.Error());
		}

		internal override void EvaluateReference(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			if (A_0.IsOk())
			{
				// After Compile, a pending error is first written to A_1. Then either
				// ApplyChildFlags sends the work to EmitArray, or A_1 is tested in place as both
				// source and sink.
				this.gmn.Compile(ref A_0, A_1);
				if (A_0.HasError())
				{
					A_1.ᜃ(A_0.Error());
				}
				if (this.ApplyChildFlags(ref A_0, this.gmn, A_1, 0))
				{
					this.EmitArray(ref A_0, A_1);
					return;
				}
				this.EvaluateWithArgs(ref A_0, A_1, A_1);
				return;
			}
			A_1.ᜃ(A_0.Error());
		}

		internal override void EvaluateWithArgs(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1, ResultSink A_2)
		{
			ValueError valueError;
			// ᜮ() runs after the argument's state is read and before the result is written.
			RangeState value = A_1.ᜀ(ref A_0, out valueError, false);
			A_0.ᜮ();
			A_2.ᜃ(this.Matches(value, valueError));
		}

		internal override void EvaluateInto(ref FormulaDecoder.ReferenceBuilder A_0, ref BiffSheet.CellResult A_1)
		{
			// Passes A_0.Iteration together with the boolean to the cell result.
			A_1.ᜀ(A_0.Iteration, this.EvaluateBool(ref A_0));
		}

		internal override bool EvaluateBool(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			if (!A_0.IsOk())
			{
				return false;
			}
			ValueError valueError;
			RangeState value = this.gmn.EvaluateKind(ref A_0, out valueError, false);
			return this.Matches(value, valueError);
		}

		internal override double EvaluateValue(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			if (!this.EvaluateBool(ref A_0))
			{
				return 0.0;
			}
			return 1.0;
		}

		internal override void StoreResult(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			if (this.EvaluateBool(ref A_0))
			{
				A_0.Cursor.ᜀ(1.0);
			}
		}

		internal override void RegisterFunction(FormulaDecoder A_0)
		{
			this.RegisterChild(A_0, (FunctionFlags)16896, this.gmn);
		}

		/// <summary>
		/// Each listed code maps to one test on the state or error kind. Code 2 looks only at the
		/// error value, and 126 combines the error value with the state. Any other code tests for
		/// RangeState.ᜂ, the reverse of code 190.
		/// </summary>
		private bool Matches(RangeState A_0, SpreadsheetGear.ValueError A_1)
		{
			switch (this.code)
			{
			case 2:
				return A_1 == ValueError.NA;
			case 3:
				return A_0 == RangeState.ᜄ;
			case 126:
				return A_0 == RangeState.ᜄ && A_1 != ValueError.NA;
			case 128:
				return A_0 == RangeState.ᜁ;
			case 129:
				return A_0 == RangeState.ᜀ;
			case 190:
				return A_0 != RangeState.ᜂ;
			case 198:
				return A_0 == RangeState.ᜃ;
			}
			return A_0 == RangeState.ᜂ;
		}

		private short code;
	}

	internal sealed class TruncateList : FunctionBase2
	{
		internal TruncateList(ArgumentContext.FunctionDef A_0, ArgumentDescriptor[] A_1, int A_2) : base(A_0, (FunctionFlags.ᜉ | FunctionFlags.ᜏ), A_1, A_2)
		{
			// isDoubled selects which of two calls Truncate makes, and is set only for codes 115
			// and 208.
			this.isDoubled = (A_2 == 115 || A_2 == 208);
		}

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			this.EvaluateList(ref A_0, ref A_1.gkc);
			A_1.gkm();
		}

		internal override void EvaluateAt(ref FormulaDecoder.ReferenceBuilder A_0, int A_1, ResultSink A_2)
		{
			// The argument's steps are evaluated first. Its state is copied into A_2 only when A_2
			// is a different object; the casts to object force a reference comparison.
			ArgumentRange by = A_0.Values()[A_1];
			by.EvaluateSteps(ref A_0);
			if ((object)by != (object)A_2)
			{
				A_2.ᜂ(ref by.gkc);
			}
			// The count is limited to 0..int.MaxValue and defaults to 1 when ᜍ() is not 2.
			int value = (this.ᜍ() == 2) ? A_0.Values()[A_1 + 1].ᜃ(ref A_0, 0, int.MaxValue) : 1;
			this.Truncate(ref A_2.gkc, value);
		}

		internal override void EvaluateInto(ref FormulaDecoder.ReferenceBuilder A_0, ref BiffSheet.CellResult A_1)
		{
			A_0.hql();
			ArgumentRange by = A_0.ResultCell();
			this.EvaluateList(ref A_0, ref by.gkc);
			A_0.ᜀ(ref A_1, ref by.gkc);
			A_0.hqh();
		}

		internal override void EvaluateList(ref FormulaDecoder.ReferenceBuilder A_0, ref EvalState A_1)
		{
			this.gmk[0].EvaluateReference(ref A_0, ref A_1);
			int value = (this.ᜍ() == 2) ? this.gmk[1].GetIntRange(ref A_0, 0, int.MaxValue) : 1;
			this.Truncate(ref A_1, value);
		}

		internal override void RegisterFunction(FormulaDecoder A_0)
		{
			this.RegisterChildren(A_0, (FunctionFlags)16640, this.gmk);
		}

		/// <summary>
		/// A count at or above ᜆ() returns early. Otherwise A_1 goes to ᜋ when isDoubled is set and
		/// to ᜌ when not. Example: with ᜆ() of 3, a count of 3 returns early and a count of 2 goes
		/// on.
		/// </summary>
		private void Truncate(ref EvalState A_0, int A_1)
		{
			if (A_1 >= A_0.ᜆ())
			{
				return;
			}
			if (this.isDoubled)
			{
				A_0.ᜋ(A_1);
				return;
			}
			A_0.ᜌ(A_1);
		}

		private readonly bool isDoubled;
	}

	internal sealed class ValueAccessor : SingleArgFormula
	{
		internal ValueAccessor(ArgumentContext.FunctionDef A_0, ArgumentDescriptor A_1, int A_2) : base(A_0, (FunctionFlags.ᜈ | FunctionFlags.ᜏ), A_1)
		{
			this.code = (short)A_2;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override int FunctionCode()
		{
			return (int)this.code;
		}

		/// <summary>
		/// The result is ᜆ() of the child's evaluated state as a double; code is used only as the
		/// reported function code.
		/// </summary>
		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			this.gmn.EvaluateReference(ref A_0, ref A_1.gkc);
			((ResultSink)A_1).ᜁ((double)A_1.gkc.ᜆ());
		}

		internal override void EvaluateWithArgs(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1, ResultSink A_2)
		{
			A_1.EvaluateSteps(ref A_0);
			A_2.ᜁ((double)A_1.gkc.ᜆ());
		}

		internal override void EvaluateInto(ref FormulaDecoder.ReferenceBuilder A_0, ref BiffSheet.CellResult A_1)
		{
			A_1.ᜀ(ref A_0, this.EvaluateValue(ref A_0));
		}

		internal override double EvaluateValue(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			// The scratch cell is released by hqh before by.gkc is read for the count.
			A_0.hql();
			ArgumentRange by = A_0.ResultCell();
			this.gmn.EvaluateReference(ref A_0, ref by.gkc);
			A_0.hqh();
			return (double)by.gkc.ᜆ();
		}

		private short code;
	}

	internal sealed class UnaryRounding : SingleArgFormula
	{
		internal UnaryRounding(ArgumentContext.FunctionDef A_0, ArgumentDescriptor A_1) : base(A_0, (FunctionFlags.ᜈ | FunctionFlags.ᜏ), A_1)
		{
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override int FunctionCode()
		{
			return 22;
		}

		/// <summary>
		/// Each entry point passes the single argument's number through A_0.hpq; only the source of
		/// the number and the destination of the result differ.
		/// </summary>
		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			double num = A_0.hpq(this.gmn.GetDouble(ref A_0));
			((ResultSink)A_1).ᜁ(num);
		}

		internal override void EvaluateWithArgs(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1, ResultSink A_2)
		{
			double num = A_0.hpq(A_1.ᜎ(ref A_0));
			A_2.ᜁ(num);
		}

		internal override void EvaluateInto(ref FormulaDecoder.ReferenceBuilder A_0, ref BiffSheet.CellResult A_1)
		{
			double num = A_0.hpq(this.gmn.GetDouble(ref A_0));
			A_1.ᜀ(ref A_0, num);
		}

		internal override double EvaluateValue(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			return A_0.hpq(this.gmn.GetDouble(ref A_0));
		}

		internal override void StoreResult(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			double num = A_0.hpq(this.gmn.GetDouble(ref A_0));
			A_0.Cursor.ᜀ(num);
		}
	}

	internal sealed class SelectMath : FunctionBase2
	{
		internal SelectMath(ArgumentContext.FunctionDef A_0, ArgumentDescriptor[] A_1) : base(A_0, (FunctionFlags.ᜈ | FunctionFlags.ᜏ), A_1, 109)
		{
		}

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			((ResultSink)A_1).ᜁ(this.EvaluateValue(ref A_0));
		}

		internal override void EvaluateAt(ref FormulaDecoder.ReferenceBuilder A_0, int A_1, ResultSink A_2)
		{
			double num;
			// When ᜍ() is 1 the single number goes through hpr, as in UnaryMath; otherwise the
			// first two numbers go to A_0.ᜆ.
			if (this.ᜍ() == 1)
			{
				num = A_0.hpr(A_0.Values()[A_1].ᜎ(ref A_0));
			}
			else
			{
				num = A_0.ᜆ(A_0.Values()[A_1].ᜎ(ref A_0), A_0.Values()[A_1 + 1].ᜎ(ref A_0));
			}
			A_2.ᜁ(num);
		}

		internal override void EvaluateInto(ref FormulaDecoder.ReferenceBuilder A_0, ref BiffSheet.CellResult A_1)
		{
			A_1.ᜀ(ref A_0, this.EvaluateValue(ref A_0));
		}

		internal override double EvaluateValue(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			// Same choice as EvaluateAt, but the numbers are read from the gmk children.
			if (this.ᜍ() != 1)
			{
				return A_0.ᜆ(this.gmk[0].GetDouble(ref A_0), this.gmk[1].GetDouble(ref A_0));
			}
			return A_0.hpr(this.gmk[0].GetDouble(ref A_0));
		}

		internal override void StoreResult(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			A_0.Cursor.ᜀ(this.EvaluateValue(ref A_0));
		}
	}

	internal sealed class UnaryMath : SingleArgFormula
	{
		internal UnaryMath(ArgumentContext.FunctionDef A_0, ArgumentDescriptor A_1) : base(A_0, (FunctionFlags.ᜈ | FunctionFlags.ᜏ), A_1)
		{
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override int FunctionCode()
		{
			return 23;
		}

		/// <summary>
		/// Same shape as UnaryRounding, but every entry point goes through hpr.
		/// </summary>
		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			double num = A_0.hpr(this.gmn.GetDouble(ref A_0));
			((ResultSink)A_1).ᜁ(num);
		}

		internal override void EvaluateWithArgs(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1, ResultSink A_2)
		{
			double num = A_0.hpr(A_1.ᜎ(ref A_0));
			A_2.ᜁ(num);
		}

		internal override void EvaluateInto(ref FormulaDecoder.ReferenceBuilder A_0, ref BiffSheet.CellResult A_1)
		{
			double num = A_0.hpr(this.gmn.GetDouble(ref A_0));
			A_1.ᜀ(ref A_0, num);
		}

		internal override double EvaluateValue(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			return A_0.hpr(this.gmn.GetDouble(ref A_0));
		}

		internal override void StoreResult(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			double num = A_0.hpr(this.gmn.GetDouble(ref A_0));
			A_0.Cursor.ᜀ(num);
		}
	}

	internal sealed class ExpGrowth : TernaryFormula
	{
		internal ExpGrowth(ArgumentContext.FunctionDef A_0, ArgumentDescriptor A_1, ArgumentDescriptor A_2, ArgumentDescriptor A_3) : base(A_0, (FunctionFlags.ᜈ | FunctionFlags.ᜏ), A_1, A_2, A_3)
		{
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override int FunctionCode()
		{
			return 291;
		}

		/// <summary>
		/// gmu, gmv and ᜂ are read as A_1, A_2 and A_3 of ComputeExp.
		/// </summary>
		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			((ResultSink)A_1).ᜁ(ExpGrowth.ComputeExp(ref A_0, this.gmu.GetDouble(ref A_0), this.gmv.GetDouble(ref A_0), this.ᜂ.GetDouble(ref A_0)));
		}

		internal override void EvaluateAt(ref FormulaDecoder.ReferenceBuilder A_0, int A_1, ResultSink A_2)
		{
			A_2.ᜁ(ExpGrowth.ComputeExp(ref A_0, A_0.Values()[A_1].ᜎ(ref A_0), A_0.Values()[A_1 + 1].ᜎ(ref A_0), A_0.Values()[A_1 + 2].ᜎ(ref A_0)));
		}

		internal override void EvaluateInto(ref FormulaDecoder.ReferenceBuilder A_0, ref BiffSheet.CellResult A_1)
		{
			A_1.ᜀ(ref A_0, ExpGrowth.ComputeExp(ref A_0, this.gmu.GetDouble(ref A_0), this.gmv.GetDouble(ref A_0), this.ᜂ.GetDouble(ref A_0)));
		}

		internal override double EvaluateValue(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			return ExpGrowth.ComputeExp(ref A_0, this.gmu.GetDouble(ref A_0), this.gmv.GetDouble(ref A_0), this.ᜂ.GetDouble(ref A_0));
		}

		internal override void StoreResult(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			A_0.Cursor.ᜀ(ExpGrowth.ComputeExp(ref A_0, this.gmu.GetDouble(ref A_0), this.gmv.GetDouble(ref A_0), this.ᜂ.GetDouble(ref A_0)));
		}

		/// <summary>
		/// Computes exp(z × A_3 + A_2), where z is NormalDistribution.NormalInverseCdf(A_1). A_1
		/// must lie strictly between 0 and 1 and A_3 must be positive; otherwise the result is Num
		/// with 0.0. Overflow to infinity also gives Num, and a result below the smallest normal
		/// double becomes 0.0.
		/// </summary>
		internal static double ComputeExp(ref FormulaDecoder.ReferenceBuilder A_0, double A_1, double A_2, double A_3)
		{
			if (A_1 > 0.0 && A_1 < 1.0 && A_3 > 0.0)
			{
				double num = Math.Exp(NormalDistribution.NormalInverseCdf(A_1) * A_3 + A_2);
				double num2 = Math.Abs(num);
				if (num2 <= double.MaxValue)
				{
					if (num2 >= 2.2250738585072014E-308)
					{
						return num;
					}
					return 0.0;
				}
			}
			A_0.Error(ValueError.Num);
			return 0.0;
		}
	}

	internal sealed partial class ExpScaled : TernaryFormula
	{
		internal ExpScaled(ArgumentContext.FunctionDef A_0, ArgumentDescriptor A_1, ArgumentDescriptor A_2, ArgumentDescriptor A_3) : base(A_0, (FunctionFlags.ᜈ | FunctionFlags.ᜏ), A_1, A_2, A_3)
		{
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override int FunctionCode()
		{
			return 290;
		}

		/// <summary>
		/// Same argument order and entry points as ExpGrowth, but each entry point goes through
		/// ComputeLogNormInv.
		/// </summary>
		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			((ResultSink)A_1).ᜁ(ComputeLogNormInv(ref A_0, this.gmu.GetDouble(ref A_0), this.gmv.GetDouble(ref A_0), this.ᜂ.GetDouble(ref A_0)));
		}

		internal override void EvaluateAt(ref FormulaDecoder.ReferenceBuilder A_0, int A_1, ResultSink A_2)
		{
			A_2.ᜁ(ComputeLogNormInv(ref A_0, A_0.Values()[A_1].ᜎ(ref A_0), A_0.Values()[A_1 + 1].ᜎ(ref A_0), A_0.Values()[A_1 + 2].ᜎ(ref A_0)));
		}

		internal override void EvaluateInto(ref FormulaDecoder.ReferenceBuilder A_0, ref BiffSheet.CellResult A_1)
		{
			A_1.ᜀ(ref A_0, ComputeLogNormInv(ref A_0, this.gmu.GetDouble(ref A_0), this.gmv.GetDouble(ref A_0), this.ᜂ.GetDouble(ref A_0)));
		}

		internal override double EvaluateValue(ref FormulaDecoder.ReferenceBuilder A_0)
		{
			return ComputeLogNormInv(ref A_0, this.gmu.GetDouble(ref A_0), this.gmv.GetDouble(ref A_0), this.ᜂ.GetDouble(ref A_0));
		}
	}
}
