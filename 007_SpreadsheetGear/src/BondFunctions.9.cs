/*
 * Implements a group of worksheet functions as formula nodes: distribution and error-function
 * math, lookup-position functions, MAX and MEDIAN aggregation, text slicing and value
 * pass-through. Each class offers several entry points: a range result, indexed slots from
 * builder.Values(), a cell value holder, a plain double, and a push onto builder.Cursor. Most of
 * these entry points call one static or private compute method, so they share the same validation.
 * Numeric helpers report bad input through builder.Error with a Num or Value code and return 0.
 * The aggregates use builder.evaluatedValue as shared scratch state, saving and restoring it
 * around their own pass so that nested calls can reuse it.
 */
using System;
using SpreadsheetGear;

internal partial class BondFunctions
{
	internal sealed partial class ExpScaled : TernaryFormula
	{
		/// <summary>
		/// Stack entry point: the three operands are read in order as doubles and the checked
		/// result is pushed onto builder.Cursor. An invalid input still pushes 0 after the error is
		/// recorded.
		/// </summary>
		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder builder)
		{
			builder.Cursor.Push(ComputeLogNormInv(ref builder, First.GetDouble(ref builder), Second.GetDouble(ref builder), this.Third.GetDouble(ref builder)));
		}

		/// <summary>
		/// Returns NormalCdf of the standardized log, z = (ln value - mean) / deviation; for
		/// example, value 1, mean 0 and deviation 1 give z = 0. The log and the division are only
		/// defined for a positive value and a positive deviation, so any other input records a Num
		/// error.
		/// </summary>
		internal static double ComputeLogNormInv(ref FormulaDecoder.ReferenceBuilder builder, double value, double mean, double deviation)
		{
			if (value > 0d && deviation > 0d)
			{
				double result = NormalDistribution.NormalCdf((Math.Log(value) - mean) / deviation);
				double magnitude = Math.Abs(result);
				// NaN fails both comparisons and infinity fails this one, so both fall through to
				// the Num error below.
				if (magnitude <= double.MaxValue)
				{
					// 2.2250738585072014e-308 is the smallest normal double, so subnormal results
					// are returned as 0 instead.
					if (magnitude >= 2.2250738585072014e-308)
					{
						return result;
					}
					return 0d;
				}
			}
			builder.Error(ValueError.Num);
			return 0d;
		}
	}

	/// <summary>
	/// Finds the first argument inside the second with FindMatch and returns the cell at that
	/// position, taken either from the lookup's last column or row or from an optional third range.
	/// </summary>
	internal sealed class RankFunction : FunctionBase2
	{
		/// <summary>
		/// The value 28 passed to the base is also the last argument that ComputeRank passes to
		/// FindMatch.
		/// </summary>
		internal RankFunction(ArgumentContext.FunctionDef definition, ArgumentDescriptor[] arguments)
			: base(definition, FunctionFlags.Standard, arguments, 28)
		{
		}

		/// <summary>
		/// Each extra argument gets its own temporary cell from a pushed frame. The first
		/// argument's value and the final answer share result, so ComputeRank reads the value from
		/// the same object it writes into.
		/// </summary>
		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange result)
		{
			Arguments[0].Evaluate(ref builder, result);
			builder.PushFrame();
			ArgumentRange lookup = builder.ResultCell();
			Arguments[1].Evaluate(ref builder, lookup);
			ArgumentRange target = null;
			if (this.ArgumentCount() == 3)
			{
				builder.PushFrame();
				Arguments[2].Evaluate(ref builder, target = builder.ResultCell());
			}
			this.ComputeRank(ref builder, result, lookup, target, result);
			// Pops one frame for the lookup cell and one more when a third argument was evaluated,
			// matching the PushFrame calls above.
			builder.PopFrames(this.ArgumentCount() - 1);
		}

		/// <summary>
		/// Array form: the arguments sit in consecutive slots of builder.Values() starting at
		/// index, with the third slot read only when three arguments exist.
		/// </summary>
		internal override void EvaluateAt(ref FormulaDecoder.ReferenceBuilder builder, int index, ResultSink sink)
		{
			this.ComputeRank(ref builder, builder.Values()[index], builder.Values()[index + 1], this.ArgumentCount() == 3 ? builder.Values()[index + 2] : null, sink);
		}

		internal override void Register(FormulaDecoder decoder)
		{
			this.RegisterChildren(decoder, FunctionFlags.Standard, Arguments);
		}

		internal override bool AllowsChild(int index)
		{
			return index == 0;
		}

		private void ComputeRank(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange value, ArgumentRange lookup, ArgumentRange target, ResultSink sink)
		{
			int rows = 1;
			int columns = 1;
			lookup.GetSize(ref rows, ref columns);
			// A lone non-error scalar cannot be searched and yields a Value error. A 1-by-1 range,
			// or an error value, goes on to FindMatch.
			if (rows == 1 && columns == 1 && lookup.IsScalar() && !lookup.HasError())
			{
				sink.SetError(ref builder, ValueError.Value);
				return;
			}
			// Tall or square lookups are searched down their rows, wide ones across their columns:
			// a 5-by-3 range gives byRow true, a 2-by-6 range gives false.
			bool byRow = rows >= columns;
			// Only a non-negative position leads to a copy or an error being written to sink.
			int position = builder.FindMatch(value, lookup, byRow, 1, 28);
			if (position >= 0)
			{
				if (target == null)
				{
					if (byRow)
					{
						// Without a result range the answer comes from the far edge of the lookup:
						// for a 5-by-3 range matched at position 2, the cell copied is at indexes
						// (2, 2).
						lookup.CopyCell(ref builder, position, columns - 1, sink);
						return;
					}
					lookup.CopyCell(ref builder, rows - 1, position, sink);
					return;
				}
				// rows and columns are reset to 1 before they are reused for the size of the
				// result range.
				rows = columns = 1;
				target.GetSize(ref rows, ref columns);
				// A result range taller than wide is indexed by row, otherwise by column, whatever
				// direction the lookup was searched in. A position beyond the range's size is
				// still allowed when HasCell reports that the cell exists.
				if (rows > columns)
				{
					if (position < rows || target.HasCell(ref builder, position, 0))
					{
						target.CopyCell(ref builder, position, 0, sink);
						return;
					}
				}
				else if (position < columns || target.HasCell(ref builder, 0, position))
				{
					target.CopyCell(ref builder, 0, position, sink);
					return;
				}
				// Reached when the position lies outside the result range and HasCell denies the
				// cell.
				sink.SetError(ref builder, ValueError.Value);
			}
		}
	}

	/// <summary>
	/// Evaluates its single argument and attaches builder.Source() to the resulting state before
	/// handing it on. Every entry point performs that evaluate-then-attach pair.
	/// </summary>
	internal sealed class CopyValueFunction : SingleArgFormula
	{
		internal CopyValueFunction(ArgumentContext.FunctionDef definition, ArgumentDescriptor argument)
			: base(definition, FunctionFlags.ReturnsText | FunctionFlags.Standard, argument)
		{
		}

		internal override int FunctionId()
		{
			return 112;
		}

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange result)
		{
			// The argument writes straight into result.State. Attach comes after evaluation and
			// before Commit, so the committed state carries the source.
			Argument.EvaluateReference(ref builder, ref result.State);
			result.State.Attach(builder.Source());
			result.Commit();
		}

		internal override void EvaluateWithTarget(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange range, ResultSink sink)
		{
			range.EvaluateSteps(ref builder);
			range.State.Attach(builder.Source());
			// The casts force a reference comparison. When range and sink are the same object the
			// state is already in place, so the copy onto itself is skipped.
			if ((object)range != (object)sink)
			{
				sink.CopyFrom(ref range.State);
			}
		}

		/// <summary>
		/// A temporary cell from a pushed frame holds the state while StoreState moves it into
		/// result. The frame is popped only after the store.
		/// </summary>
		internal override void GetValueHolder(ref FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			builder.PushFrame();
			ArgumentRange temp = builder.ResultCell();
			Argument.EvaluateReference(ref builder, ref temp.State);
			temp.State.Attach(builder.Source());
			builder.StoreState(ref result, ref temp.State);
			builder.PopFrame();
		}

		/// <summary>
		/// Same evaluate-then-attach pair as Evaluate, but it writes into the caller's state and
		/// commits no cell.
		/// </summary>
		internal override void EvaluateReference(ref FormulaDecoder.ReferenceBuilder builder, ref EvalState state)
		{
			Argument.EvaluateReference(ref builder, ref state);
			state.Attach(builder.Source());
		}

		internal override void Register(FormulaDecoder decoder)
		{
			this.RegisterChild(decoder, FunctionFlags.ReturnsText | FunctionFlags.Standard, Argument);
		}
	}

	/// <summary>
	/// Reduces its argument to one number. The top-left cell is taken and errors are left in place.
	/// An empty cell becomes blank in the cell paths and 0 in the slot path.
	/// </summary>
	internal sealed class ValueOfFunction : SingleArgFormula
	{
		internal ValueOfFunction(ArgumentContext.FunctionDef definition, ArgumentDescriptor argument)
			: base(definition, FunctionFlags.ReturnsNumber | FunctionFlags.Standard, argument)
		{
		}

		internal override int FunctionId()
		{
			return 131;
		}

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange result)
		{
			Argument.Evaluate(ref builder, result);
			// Copying cell (0, 0) onto result itself collapses a range argument to its top-left
			// cell before the type checks run.
			result.CopyCell(ref builder, 0, 0, result);
			// An error in the copied cell skips both branches, so the error itself stays as the
			// result.
			if (!result.HasError())
			{
				if (result.IsEmpty())
				{
					result.SetBlank();
					return;
				}
				((ResultSink)result).SetNumber(result.GetNumber(ref builder));
			}
		}

		internal override void EvaluateWithTarget(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange range, ResultSink sink)
		{
			// Unlike Evaluate, an empty argument yields the number 0 here rather than a blank.
			range.Resolve(ref builder);
			sink.SetNumber(range.IsEmpty() ? 0d : range.GetNumber(ref builder));
		}

		internal override void Compile(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange result)
		{
			Argument.Compile(ref builder, result);
			// When ApplyChildFlags returns true for the child, EmitArray emits the result as an
			// array and the single-cell reduction is skipped. Otherwise Compile finishes with the
			// same steps as Evaluate.
			if (this.ApplyChildFlags(ref builder, Argument, result, 0))
			{
				this.EmitArray(ref builder, result);
				return;
			}
			result.CopyCell(ref builder, 0, 0, result);
			if (!result.HasError())
			{
				if (result.IsEmpty())
				{
					result.SetBlank();
					return;
				}
				((ResultSink)result).SetNumber(result.GetNumber(ref builder));
			}
		}

		internal override void GetValueHolder(ref FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			// The holder is filled through SetNumber with GetDouble's value rather than through
			// the blank check used by Evaluate.
			result.SetNumber(ref builder, this.GetDouble(ref builder));
		}
	}

	/// <summary>
	/// Computes C(f+s-1, f) · p^s · (1-p)^f from failures f, successes s and probability p. Every
	/// entry point reads the first two arguments as integers and calls ComputeNegativeBinomial.
	/// </summary>
	internal sealed class NegativeBinomialFunction : TernaryFormula
	{
		internal NegativeBinomialFunction(ArgumentContext.FunctionDef definition, ArgumentDescriptor failures, ArgumentDescriptor successes, ArgumentDescriptor probability)
			: base(definition, FunctionFlags.ReturnsNumber | FunctionFlags.Standard, failures, successes, probability)
		{
		}

		internal override int FunctionId()
		{
			return 292;
		}

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange result)
		{
			((ResultSink)result).SetNumber(ComputeNegativeBinomial(ref builder, First.GetIntResult(ref builder), Second.GetIntResult(ref builder), this.Third.GetDouble(ref builder)));
		}

		internal override void EvaluateAt(ref FormulaDecoder.ReferenceBuilder builder, int index, ResultSink sink)
		{
			sink.SetNumber(ComputeNegativeBinomial(ref builder, builder.Values()[index].GetInt(ref builder), builder.Values()[index + 1].GetInt(ref builder), builder.Values()[index + 2].GetNumber(ref builder)));
		}

		internal override void GetValueHolder(ref FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			result.SetNumber(ref builder, ComputeNegativeBinomial(ref builder, First.GetIntResult(ref builder), Second.GetIntResult(ref builder), this.Third.GetDouble(ref builder)));
		}

		internal override double GetDouble(ref FormulaDecoder.ReferenceBuilder builder)
		{
			return ComputeNegativeBinomial(ref builder, First.GetIntResult(ref builder), Second.GetIntResult(ref builder), this.Third.GetDouble(ref builder));
		}

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder builder)
		{
			builder.Cursor.Push(ComputeNegativeBinomial(ref builder, First.GetIntResult(ref builder), Second.GetIntResult(ref builder), this.Third.GetDouble(ref builder)));
		}

		/// <summary>
		/// Valid input needs failures &gt;= 0, successes &gt;= 1 and 0 &lt;= probability &lt; 1.
		/// Anything else records a Num error and returns 0.
		/// </summary>
		internal static double ComputeNegativeBinomial(ref FormulaDecoder.ReferenceBuilder builder, int failures, int successes, double probability)
		{
			if (failures >= 0 && successes > 0 && probability >= 0d && probability < 1d)
			{
				double successTerm = DoubleBits.Power(probability, (double)successes);
				double complement = 1d - probability;
				double product = DoubleBits.Power(complement, (double)failures) * successTerm;
				// A zero product makes the whole result 0, so the coefficient is never computed
				// for it.
				if (product == 0d)
				{
					return 0d;
				}
				double result, magnitude;
				// 170! is the largest factorial a double can hold, so the factorial formula is
				// used only while its top factorial stays at 170 or below. Larger counts use the
				// running product instead.
				if (failures + successes - 1 < 171)
				{
					result = DoubleBits.Factorial(failures + successes - 1) / DoubleBits.Factorial(successes - 1) / DoubleBits.Factorial(failures) * product;
				}
				else
				{
					// Builds the coefficient step by step from p^s using factors
					// (i+s)/(i+1)·(1-p), which avoids huge factorials. For failures 2, successes 1
					// and p 0.5: 0.5, then 0.5·1/1·0.5 = 0.25, then 0.25·2/2·0.5 = 0.125.
					double term = successTerm;
					for (int i = 0; i < failures; i++)
					{
						term *= (double)(i + successes) / (double)(i + 1) * complement;
					}
					result = term;
				}
				// Same range check as ComputeLogNormInv: NaN or infinity records a Num error, and
				// subnormal magnitudes return 0.
				magnitude = Math.Abs(result);
				if (magnitude <= double.MaxValue)
				{
					if (magnitude >= 2.2250738585072014e-308)
					{
						return result;
					}
					return 0d;
				}
			}
			builder.Error(ValueError.Num);
			return 0d;
		}
	}

	/// <summary>
	/// Returns GammaDensity, or GammaCumulative when the fourth argument is true, with the shared
	/// magnitude check applied to the result.
	/// </summary>
	internal sealed class GammaFunction : QuaternaryFormula
	{
		internal GammaFunction(ArgumentContext.FunctionDef definition, ArgumentDescriptor value, ArgumentDescriptor alpha, ArgumentDescriptor beta, ArgumentDescriptor cumulative)
			: base(definition, FunctionFlags.ReturnsNumber | FunctionFlags.Standard, value, alpha, beta, cumulative)
		{
		}

		internal override int FunctionId()
		{
			return 293;
		}

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange result)
		{
			((ResultSink)result).SetNumber(ComputeGamma(ref builder, First.GetDouble(ref builder), this.Second.GetDouble(ref builder), this.Third.GetDouble(ref builder), this.Fourth.GetBool(ref builder)));
		}

		internal override void EvaluateAt(ref FormulaDecoder.ReferenceBuilder builder, int index, ResultSink sink)
		{
			sink.SetNumber(ComputeGamma(ref builder, builder.Values()[index].GetNumber(ref builder), builder.Values()[index + 1].GetNumber(ref builder), builder.Values()[index + 2].GetNumber(ref builder), builder.Values()[index + 3].GetBoolean(ref builder)));
		}

		internal override void GetValueHolder(ref FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			result.SetNumber(ref builder, ComputeGamma(ref builder, First.GetDouble(ref builder), this.Second.GetDouble(ref builder), this.Third.GetDouble(ref builder), this.Fourth.GetBool(ref builder)));
		}

		internal override double GetDouble(ref FormulaDecoder.ReferenceBuilder builder)
		{
			return ComputeGamma(ref builder, First.GetDouble(ref builder), this.Second.GetDouble(ref builder), this.Third.GetDouble(ref builder), this.Fourth.GetBool(ref builder));
		}

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder builder)
		{
			builder.Cursor.Push(ComputeGamma(ref builder, First.GetDouble(ref builder), this.Second.GetDouble(ref builder), this.Third.GetDouble(ref builder), this.Fourth.GetBool(ref builder)));
		}

		internal static double ComputeGamma(ref FormulaDecoder.ReferenceBuilder builder, double value, double alpha, double beta, bool cumulative)
		{
			// Only beta is validated here; value and alpha reach the helpers as given. Any NaN or
			// infinite result the helpers return becomes a Num error below.
			if (beta > 0d)
			{
				double result = cumulative ? BondFunctions.GammaCumulative(value, alpha, beta) : BondFunctions.GammaDensity(value, alpha, beta);
				double magnitude = Math.Abs(result);
				if (magnitude <= double.MaxValue)
				{
					if (magnitude >= 2.2250738585072014e-308)
					{
						return result;
					}
					return 0d;
				}
			}
			builder.Error(ValueError.Num);
			return 0d;
		}
	}

	/// <summary>
	/// Three-number function whose work is done by ThreeParameterDistribution. Only the third
	/// argument, scale, is validated here.
	/// </summary>
	internal sealed class BinomialFunction2 : TernaryFormula
	{
		internal BinomialFunction2(ArgumentContext.FunctionDef definition, ArgumentDescriptor first, ArgumentDescriptor second, ArgumentDescriptor third)
			: base(definition, FunctionFlags.ReturnsNumber | FunctionFlags.Standard, first, second, third)
		{
		}

		internal override int FunctionId()
		{
			return 295;
		}

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange result)
		{
			((ResultSink)result).SetNumber(ComputeBinomial(ref builder, First.GetDouble(ref builder), Second.GetDouble(ref builder), this.Third.GetDouble(ref builder)));
		}

		internal override void EvaluateAt(ref FormulaDecoder.ReferenceBuilder builder, int index, ResultSink sink)
		{
			sink.SetNumber(ComputeBinomial(ref builder, builder.Values()[index].GetNumber(ref builder), builder.Values()[index + 1].GetNumber(ref builder), builder.Values()[index + 2].GetNumber(ref builder)));
		}

		internal override void GetValueHolder(ref FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			result.SetNumber(ref builder, ComputeBinomial(ref builder, First.GetDouble(ref builder), Second.GetDouble(ref builder), this.Third.GetDouble(ref builder)));
		}

		internal override double GetDouble(ref FormulaDecoder.ReferenceBuilder builder)
		{
			return ComputeBinomial(ref builder, First.GetDouble(ref builder), Second.GetDouble(ref builder), this.Third.GetDouble(ref builder));
		}

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder builder)
		{
			builder.Cursor.Push(ComputeBinomial(ref builder, First.GetDouble(ref builder), Second.GetDouble(ref builder), this.Third.GetDouble(ref builder)));
		}

		internal static double ComputeBinomial(ref FormulaDecoder.ReferenceBuilder builder, double value, double location, double scale)
		{
			if (scale > 0d)
			{
				// CheckNumber is used here in place of the inline magnitude tests that the
				// neighbouring functions perform.
				return builder.CheckNumber(BondFunctions.ThreeParameterDistribution(value, location, scale));
			}
			builder.Error(ValueError.Num);
			return 0d;
		}
	}

	/// <summary>
	/// Single-argument wrapper around BondFunctions.Erf. The result-setting paths go through
	/// SetCheckedNumber or CheckNumber, while the stack path pushes the value as computed.
	/// </summary>
	internal sealed class ErfFunction : SingleArgFormula
	{
		internal ErfFunction(ArgumentContext.FunctionDef definition, ArgumentDescriptor argument)
			: base(definition, FunctionFlags.ReturnsNumber | FunctionFlags.Standard, argument)
		{
		}

		internal override int FunctionId()
		{
			return 294;
		}

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange result)
		{
			((ResultSink)result).SetCheckedNumber(ref builder, BondFunctions.Erf(Argument.GetDouble(ref builder)));
		}

		internal override void EvaluateWithTarget(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange range, ResultSink sink)
		{
			sink.SetCheckedNumber(ref builder, BondFunctions.Erf(range.GetNumber(ref builder)));
		}

		internal override void GetValueHolder(ref FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			result.SetCheckedNumber(ref builder, BondFunctions.Erf(Argument.GetDouble(ref builder)));
		}

		internal override double GetDouble(ref FormulaDecoder.ReferenceBuilder builder)
		{
			return builder.CheckNumber(BondFunctions.Erf(Argument.GetDouble(ref builder)));
		}

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder builder)
		{
			builder.Cursor.Push(BondFunctions.Erf(Argument.GetDouble(ref builder)));
		}
	}

	/// <summary>
	/// Same structure as ErfFunction, routed to BondFunctions.Erfc.
	/// </summary>
	internal sealed class ErfcFunction : SingleArgFormula
	{
		internal ErfcFunction(ArgumentContext.FunctionDef definition, ArgumentDescriptor argument)
			: base(definition, FunctionFlags.ReturnsNumber | FunctionFlags.Standard, argument)
		{
		}

		internal override int FunctionId()
		{
			return 296;
		}

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange result)
		{
			((ResultSink)result).SetCheckedNumber(ref builder, BondFunctions.Erfc(Argument.GetDouble(ref builder)));
		}

		internal override void EvaluateWithTarget(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange range, ResultSink sink)
		{
			sink.SetCheckedNumber(ref builder, BondFunctions.Erfc(range.GetNumber(ref builder)));
		}

		internal override void GetValueHolder(ref FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			result.SetCheckedNumber(ref builder, BondFunctions.Erfc(Argument.GetDouble(ref builder)));
		}

		internal override double GetDouble(ref FormulaDecoder.ReferenceBuilder builder)
		{
			return builder.CheckNumber(BondFunctions.Erfc(Argument.GetDouble(ref builder)));
		}

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder builder)
		{
			builder.Cursor.Push(BondFunctions.Erfc(Argument.GetDouble(ref builder)));
		}
	}

	/// <summary>
	/// Returns the 1-based position of the first argument within a one-dimensional second argument.
	/// The match type comes from an optional third argument and defaults to 1.
	/// </summary>
	internal sealed class CountIfFunction : FunctionBase2
	{
		internal CountIfFunction(ArgumentContext.FunctionDef definition, ArgumentDescriptor[] arguments)
			: base(definition, FunctionFlags.Standard, arguments, 64)
		{
		}

		/// <summary>
		/// The lookup range gets its own temporary cell from a pushed frame, so exactly one frame
		/// is popped after the match. The match type is read directly as a double.
		/// </summary>
		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange result)
		{
			Arguments[0].Evaluate(ref builder, result);
			builder.PushFrame();
			ArgumentRange lookup = builder.ResultCell();
			Arguments[1].Evaluate(ref builder, lookup);
			((ResultSink)result).SetNumber((double)this.CountMatches(ref builder, result, lookup, this.ArgumentCount() == 3 ? Arguments[2].GetDouble(ref builder) : 1d));
			builder.PopFrame();
		}

		internal override void EvaluateAt(ref FormulaDecoder.ReferenceBuilder builder, int index, ResultSink sink)
		{
			sink.SetNumber((double)this.CountMatches(ref builder, builder.Values()[index], builder.Values()[index + 1], this.ArgumentCount() == 3 ? builder.Values()[index + 2].GetNumber(ref builder) : 1d));
		}

		internal override ArgumentDescriptor.EvaluationResult GetReference(ref FormulaDecoder.ReferenceBuilder builder, int index, EvalContext context)
		{
			// Reference collection receives the caller's context combined with
			// EvalContext.Reference.
			return this.CollectReferences(ref builder, index, context, 1, BondFunctions.CombineContext(EvalContext.Reference, context));
		}

		internal override void Register(FormulaDecoder decoder)
		{
			this.RegisterChildren(decoder, FunctionFlags.Standard, Arguments);
		}

		internal override bool AllowsChild(int index)
		{
			return index != 1;
		}

		private int CountMatches(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange value, ArgumentRange lookup, double matchType)
		{
			// A scalar lookup is rejected with a Value error and -1.
			if (!lookup.IsScalar())
			{
				int rows = 1;
				int columns = 1;
				lookup.GetSize(ref rows, ref columns);
				// A single column, or a single cell, is searched by row and a single row by
				// column. A range with several rows and several columns gives NA.
				bool byRow = true;
				if (columns > 1)
				{
					byRow = false;
					if (rows > 1)
					{
						builder.Error(ValueError.NA);
						return -1;
					}
				}
				// The match type is reduced to its sign: 0.5 becomes 1, 0 stays 0 and -2 becomes
				// -1. Adding 1 turns FindMatch's 0-based position into a 1-based one, so a match
				// in the first cell returns 1.
				return builder.FindMatch(value, lookup, byRow, matchType > 0d ? 1 : matchType == 0d ? 0 : -1, 64) + 1;
			}
			builder.Error(ValueError.Value);
			return -1;
		}
	}

	/// <summary>
	/// Keeps a running maximum in builder.evaluatedValue.Number, with HasValue marking whether any
	/// value has been seen. The Accumulate methods are fed during argument evaluation, while
	/// ComputeMax and EvaluateByArity reset and restore that shared state around them.
	/// </summary>
	internal sealed class MaxFunction : ArrayFormula
	{
		internal MaxFunction(ArgumentContext.FunctionDef definition, ArgumentDescriptor[] arguments, int functionNumber)
			: base(definition, arguments, functionNumber)
		{
		}

		internal override void AccumulateArray(ref FormulaDecoder.ReferenceBuilder builder, double[] values, int start, int count)
		{
			double max = builder.evaluatedValue.Number;
			// The first value seen seeds the maximum in place of the 0 placeholder and is consumed
			// by start++ and count--. This path needs count >= 1. For -3 and -1 the result is -1,
			// whereas comparing against 0 would give 0.
			if (builder.evaluatedValue.HasValue == 0)
			{
				builder.evaluatedValue.HasValue = 1;
				max = values[start++];
				count--;
			}
			for (int i = 0; i < count; i++)
			{
				double value = values[start + i];
				if (value > max)
				{
					max = value;
				}
			}
			builder.evaluatedValue.Number = max;
		}

		/// <summary>
		/// Same as AccumulateArray, reading each cell through ToNumber.
		/// </summary>
		internal override void AccumulateRange(ref FormulaDecoder.ReferenceBuilder builder, BiffSheet.CellResult[] values, int start, int count)
		{
			double max = builder.evaluatedValue.Number;
			if (builder.evaluatedValue.HasValue == 0)
			{
				builder.evaluatedValue.HasValue = 1;
				max = values[start++].ToNumber();
				count--;
			}
			for (int i = 0; i < count; i++)
			{
				double value = values[start + i].ToNumber();
				if (value > max)
				{
					max = value;
				}
			}
			builder.evaluatedValue.Number = max;
		}

		/// <summary>
		/// On the first value it is stored outright; afterwards it replaces Number only when
		/// larger.
		/// </summary>
		internal override void AccumulateValue(ref FormulaDecoder.ReferenceBuilder builder, double value)
		{
			if (builder.evaluatedValue.HasValue != 0)
			{
				if (value > builder.evaluatedValue.Number)
				{
					builder.evaluatedValue.Number = value;
					return;
				}
			}
			else
			{
				builder.evaluatedValue.HasValue = 1;
				builder.evaluatedValue.Number = value;
			}
		}

		/// <summary>
		/// A zero entry counts as the value 0. On the first value only HasValue is set, which
		/// relies on Number having been reset to 0 by ComputeMax or EvaluateByArity.
		/// </summary>
		internal override void AccumulateZero(ref FormulaDecoder.ReferenceBuilder builder)
		{
			if (builder.evaluatedValue.HasValue != 0)
			{
				if (0d > builder.evaluatedValue.Number)
				{
					builder.evaluatedValue.Number = 0d;
					return;
				}
			}
			else
			{
				builder.evaluatedValue.HasValue = 1;
			}
		}

		/// <summary>
		/// Eager evaluation; the answer is read from builder.accumulator, where ComputeMax leaves
		/// it.
		/// </summary>
		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange result)
		{
			this.ComputeMax(ref builder, false);
			((ResultSink)result).SetNumber(builder.accumulator);
		}

		/// <summary>
		/// The deferred path evaluates the arguments through EvaluateChildren instead of one
		/// argument at a time.
		/// </summary>
		internal override void Compile(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange result)
		{
			this.ComputeMax(ref builder, true);
			((ResultSink)result).SetNumber(builder.accumulator);
		}

		internal override void GetValueHolder(ref FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			this.ComputeMax(ref builder, false);
			result.SetAccumulator(ref builder);
		}

		internal override double GetDouble(ref FormulaDecoder.ReferenceBuilder builder)
		{
			this.ComputeMax(ref builder, false);
			return builder.accumulator;
		}

		/// <summary>
		/// Per-iteration form. State is saved first, and only when BeginIteration returns true is
		/// it reset, filled by IterateChildren, written to a fresh result cell and restored.
		/// </summary>
		internal override void EvaluateByArity(ref FormulaDecoder.ReferenceBuilder builder)
		{
			ArgumentDescriptor owner = builder.evaluatedValue.Owner;
			FrameStack.FrameKind kind = builder.evaluatedValue.Kind;
			double number = builder.evaluatedValue.Number;
			int hasValue = builder.evaluatedValue.HasValue;
			if (this.BeginIteration(ref builder, true))
			{
				builder.evaluatedValue.Number = 0d;
				builder.evaluatedValue.HasValue = 0;
				builder.evaluatedValue.Kind = FunctionNumber == 362 ? FrameStack.FrameKind.IncludeText : FrameStack.FrameKind.Default;
				builder.evaluatedValue.Owner = this;
				this.IterateChildren(ref builder, 1);
				((ResultSink)builder.ResultCell()).SetNumber(builder.evaluatedValue.Number);
				builder.evaluatedValue.Number = number;
				builder.evaluatedValue.HasValue = hasValue;
				builder.evaluatedValue.Kind = kind;
				builder.evaluatedValue.Owner = owner;
			}
		}

		/// <summary>
		/// Saves the four evaluatedValue fields and starts a fresh maximum at 0 with no value seen.
		/// It then evaluates the arguments and restores the saved fields, so an enclosing aggregate
		/// resumes where it left off. If no value is accumulated, the result is 0.
		/// </summary>
		private void ComputeMax(ref FormulaDecoder.ReferenceBuilder builder, bool deferred)
		{
			ArgumentDescriptor owner = builder.evaluatedValue.Owner;
			FrameStack.FrameKind kind = builder.evaluatedValue.Kind;
			double number = builder.evaluatedValue.Number;
			int hasValue = builder.evaluatedValue.HasValue;
			builder.evaluatedValue.Number = 0d;
			builder.evaluatedValue.HasValue = 0;
			// Function number 362 switches the frame kind to IncludeText; every other number uses
			// Default.
			builder.evaluatedValue.Kind = FunctionNumber == 362 ? FrameStack.FrameKind.IncludeText : FrameStack.FrameKind.Default;
			builder.evaluatedValue.Owner = this;
			if (!deferred)
			{
				for (int i = 0; i < this.ArgumentCount(); i++)
				{
					Arguments[i].EvaluateAndStore(ref builder);
				}
			}
			else
			{
				this.EvaluateChildren(ref builder, true, 1, false);
			}
			// The result must be copied to accumulator before the restore, because restoring
			// overwrites Number.
			builder.accumulator = builder.evaluatedValue.Number;
			builder.evaluatedValue.Number = number;
			builder.evaluatedValue.HasValue = hasValue;
			builder.evaluatedValue.Kind = kind;
			builder.evaluatedValue.Owner = owner;
		}
	}

	/// <summary>
	/// Gathers every numeric value into builder.evaluatedValue's list and takes the median of the
	/// part appended by the current call.
	/// </summary>
	internal sealed class MedianFunction : ArrayFormula
	{
		internal MedianFunction(ArgumentContext.FunctionDef definition, ArgumentDescriptor[] arguments)
			: base(definition, arguments, 227)
		{
		}

		/// <summary>
		/// Values are appended rather than reduced, so the median can be selected once all
		/// arguments are in.
		/// </summary>
		internal override void AccumulateRange(ref FormulaDecoder.ReferenceBuilder builder, BiffSheet.CellResult[] values, int start, int count)
		{
			builder.evaluatedValue.AddRange(values, start, count);
		}

		internal override void AccumulateArray(ref FormulaDecoder.ReferenceBuilder builder, double[] values, int start, int count)
		{
			builder.evaluatedValue.AddRange(values, start, count);
		}

		internal override void AccumulateValue(ref FormulaDecoder.ReferenceBuilder builder, double value)
		{
			builder.evaluatedValue.Add(value);
		}

		internal override void AccumulateZero(ref FormulaDecoder.ReferenceBuilder builder)
		{
			builder.evaluatedValue.AddZero();
		}

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange result)
		{
			this.ComputeMedian(ref builder, false);
			((ResultSink)result).SetNumber(builder.accumulator);
		}

		internal override void Compile(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange result)
		{
			this.ComputeMedian(ref builder, true);
			((ResultSink)result).SetNumber(builder.accumulator);
		}

		internal override void GetValueHolder(ref FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			this.ComputeMedian(ref builder, false);
			result.SetAccumulator(ref builder);
		}

		internal override double GetDouble(ref FormulaDecoder.ReferenceBuilder builder)
		{
			this.ComputeMedian(ref builder, false);
			return builder.accumulator;
		}

		/// <summary>
		/// Works like MaxFunction's per-iteration form, but the values added by IterateChildren are
		/// removed with Truncate(start) after the median is written. PushScope and PopScope bracket
		/// the call whether or not BeginIteration succeeds.
		/// </summary>
		internal override void EvaluateByArity(ref FormulaDecoder.ReferenceBuilder builder)
		{
			builder.evaluatedValue.PushScope();
			ArgumentDescriptor owner = builder.evaluatedValue.Owner;
			FrameStack.FrameKind kind = builder.evaluatedValue.Kind;
			int start = builder.evaluatedValue.Count();
			if (this.BeginIteration(ref builder, true))
			{
				builder.evaluatedValue.Kind = FrameStack.FrameKind.Default;
				builder.evaluatedValue.Owner = this;
				this.IterateChildren(ref builder, 1);
				((ResultSink)builder.ResultCell()).SetNumber(this.MedianOfSorted(ref builder, start));
				builder.evaluatedValue.Truncate(start);
				builder.evaluatedValue.Kind = kind;
				builder.evaluatedValue.Owner = owner;
			}
			builder.evaluatedValue.PopScope();
		}

		/// <summary>
		/// start records how many values earlier callers already hold, so only this call's values
		/// are used and then removed. PushScope, evaluate, select, Truncate and PopScope stay in
		/// this order so nested aggregates keep their own values.
		/// </summary>
		private void ComputeMedian(ref FormulaDecoder.ReferenceBuilder builder, bool deferred)
		{
			builder.evaluatedValue.PushScope();
			ArgumentDescriptor owner = builder.evaluatedValue.Owner;
			FrameStack.FrameKind kind = builder.evaluatedValue.Kind;
			int start = builder.evaluatedValue.Count();
			builder.evaluatedValue.Kind = FrameStack.FrameKind.Default;
			builder.evaluatedValue.Owner = this;
			if (deferred)
			{
				this.EvaluateChildren(ref builder, true, 1, false);
			}
			else
			{
				for (int i = 0; i < this.ArgumentCount(); i++)
				{
					Arguments[i].EvaluateAndStore(ref builder);
				}
			}
			builder.accumulator = this.MedianOfSorted(ref builder, start);
			builder.evaluatedValue.Truncate(start);
			builder.evaluatedValue.Kind = kind;
			builder.evaluatedValue.Owner = owner;
			builder.evaluatedValue.PopScope();
		}

		/// <summary>
		/// Takes the median of items from start to Count()-1; when no values exist it records a Num
		/// error. middle = (count-1)&gt;&gt;1 is the lower middle rank: a count of 5 gives 2, a
		/// count of 4 gives 1.
		/// </summary>
		private double MedianOfSorted(ref FormulaDecoder.ReferenceBuilder builder, int start)
		{
			int count = builder.evaluatedValue.Count() - start;
			if (count != 0)
			{
				double[] items = builder.evaluatedValue.Items();
				int last = start + count - 1;
				int middle = count - 1 >> 1;
				double lower = DoubleBits.Select(items, start, middle, last);
				// An odd count has a single middle, which has already been found.
				if ((count & 1) != 0)
				{
					return lower;
				}
				// For an even count the upper middle is taken as the smallest value after the
				// lower middle's slot. That is correct only if Select leaves larger values after
				// its pick. For 7, 1, 5, 3 with Select picking by rank: lower is 3, upper is 5,
				// result is 4.
				start += middle + 1;
				double upper = DoubleBits.Select(items, start, 0, last);
				return builder.CheckNumber((lower + upper) / 2d);
			}
			builder.Error(ValueError.Num);
			return 0d;
		}
	}

	/// <summary>
	/// Extracts part of the first argument's evaluated text using a 1-based start and a length.
	/// FunctionId returns whatever code was given to the constructor, narrowed to short.
	/// </summary>
	internal sealed class MidFunction : TernaryFormula
	{
		private short functionCode;

		internal MidFunction(ArgumentContext.FunctionDef definition, ArgumentDescriptor text, ArgumentDescriptor start, ArgumentDescriptor length, int code)
			: base(definition, FunctionFlags.ReturnsText | FunctionFlags.Standard, text, start, length)
		{
			functionCode = (short)code;
		}

		internal override int FunctionId()
		{
			return functionCode;
		}

		/// <summary>
		/// The text is evaluated into result.State and committed, then ApplyMid slices that same
		/// state in place.
		/// </summary>
		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange result)
		{
			First.EvaluateReference(ref builder, ref result.State);
			result.Commit();
			ApplyMid(ref builder, ref result.State, Second.GetIntResult(ref builder), this.Third.GetIntResult(ref builder));
		}

		internal override void EvaluateAt(ref FormulaDecoder.ReferenceBuilder builder, int index, ResultSink sink)
		{
			ArgumentRange text = builder.Values()[index];
			ArgumentRange start = builder.Values()[index + 1];
			ArgumentRange length = builder.Values()[index + 2];
			text.EvaluateSteps(ref builder);
			// The reference comparison avoids copying the text state onto itself when sink is the
			// text slot.
			if ((object)sink != (object)text)
			{
				sink.CopyFrom(ref text.State);
			}
			ApplyMid(ref builder, ref sink.State, start.GetInt(ref builder), length.GetInt(ref builder));
			sink.Commit();
		}

		internal override void GetValueHolder(ref FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			builder.PushFrame();
			ArgumentRange temp = builder.ResultCell();
			this.EvaluateReference(ref builder, ref temp.State);
			builder.StoreState(ref result, ref temp.State);
			builder.PopFrame();
		}

		internal override void EvaluateReference(ref FormulaDecoder.ReferenceBuilder builder, ref EvalState state)
		{
			First.EvaluateReference(ref builder, ref state);
			ApplyMid(ref builder, ref state, Second.GetIntResult(ref builder), this.Third.GetIntResult(ref builder));
		}

		/// <summary>
		/// start arrives 1-based and is made 0-based. A start of 0 or below, or a negative length,
		/// gives a Value error. A start past the end yields empty text. Otherwise, for six
		/// characters, start 3 with length 10 keeps 4 characters from index 2.
		/// </summary>
		private static void ApplyMid(ref FormulaDecoder.ReferenceBuilder builder, ref EvalState state, int start, int length)
		{
			start--;
			if (start >= 0 && length >= 0)
			{
				if (start < state.Length())
				{
					if (length >= 0)
					{
						// Math.Min keeps the slice inside the text when the length runs past its
						// end.
						state.Slice(start, Math.Min(length, state.Length() - start));
						return;
					}
				}
				else
				{
					state.Truncate(0);
					return;
				}
			}
			else
			{
				builder.Error(ValueError.Value);
			}
		}
	}

	internal sealed partial class ArrayAggregateFunction : ArrayFormula
	{
		/// <summary>
		/// Passes definition, arguments and functionNumber straight to the ArrayFormula base.
		/// </summary>
		internal ArrayAggregateFunction(ArgumentContext.FunctionDef definition, ArgumentDescriptor[] arguments, int functionNumber)
			: base(definition, arguments, functionNumber)
		{
		}
	}
}
