using System;

internal partial class BondFunctions
{
	internal sealed class RegressionStatFunction : BinaryFormula
	{
		private short kind;

		internal RegressionStatFunction(ArgumentContext.FunctionDef def, ArgumentDescriptor first, ArgumentDescriptor second, int id)
			: base(def, FunctionFlags.Numeric | FunctionFlags.Scalar, first, second)
		{
			kind = (short)id;
		}

		internal override int Id()
		{
			return kind;
		}

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange target)
		{
			// The first argument is evaluated into target, and the result later overwrites it. The
			// second argument needs its own slot, popped only after the statistic is computed from
			// both.
			left.Evaluate(ref builder, target);
			builder.PushSlot();
			ArgumentRange second = builder.ResultCell();
			right.Evaluate(ref builder, second);
			((ResultSink)target).SetNumber(this.ComputeRegressionStat(ref builder, target, second));
			builder.PopSlot();
		}

		internal override void EvaluateAlternate(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange target)
		{
			left.Compile(ref builder, target);
			builder.PushSlot();
			ArgumentRange second = builder.ResultCell();
			right.Compile(ref builder, second);
			((ResultSink)target).SetNumber(this.ComputeRegressionStat(ref builder, target, second));
			builder.PopSlot();
		}

		internal override void EvaluateBatch(ref FormulaDecoder.ReferenceBuilder builder)
		{
			if (this.PrepareArguments(ref builder, false))
			{
				// After PrepareArguments the first argument sits one slot below the second, and
				// the result is written over the first.
				ArgumentRange first = builder.Values()[builder.ResultIndex() - 1];
				((ResultSink)first).SetNumber(this.ComputeRegressionStat(ref builder, first, builder.Values()[builder.ResultIndex()]));
				builder.PopSlot();
			}
		}

		private double ComputeRegressionStat(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange first, ArgumentRange second)
		{
			int firstRows = 1;
			int firstColumns = 1;
			first.GetDimensions(ref firstRows, ref firstColumns);
			int secondRows = 1;
			int secondColumns = 1;
			second.GetDimensions(ref secondRows, ref secondColumns);
			// Only the cell counts must match, not the shapes. A mismatch gives the NA error
			// before any scratch slot is pushed.
			if (firstRows * firstColumns != secondRows * secondColumns)
			{
				((ResultSink)first).SetError(ref builder, global::SpreadsheetGear.ValueError.NA);
				return 0.0;
			}
			// Two scratch cells receive each cell in turn. They are popped before the count check
			// below, so every later return leaves the slot stack as it was found.
			builder.PushSlots();
			ArgumentRange firstCell = builder.Values()[builder.ResultIndex() - 1];
			ArgumentRange secondCell = builder.ResultCell();
			bool sameShape = firstRows == secondRows && firstColumns == secondColumns;
			double sumFirst = 0.0;
			double sumSecond = 0.0;
			int count = 0;
			for (int column = 0; column < firstColumns; column++)
			{
				for (int row = 0; row < firstRows; row++)
				{
					first.ReadCell(ref builder, row, column, ((ResultSink)firstCell));
					if (sameShape)
					{
						second.ReadCell(ref builder, row, column, ((ResultSink)secondCell));
					}
					else
					{
						// When the ranges differ in shape but hold the same number of cells, cells
						// are paired by row-major position. For a 2×3 first range and a 3×2 second
						// range, first (1,0) is position 3 and pairs with second (1,1).
						int position = row * firstColumns + column;
						second.ReadCell(ref builder, position / secondColumns, position % secondColumns, ((ResultSink)secondCell));
					}
					// A pair counts only when both cells are numbers. A pair with anything else in
					// either cell is left out of both sums. The second pass applies the same test,
					// so means and deviations cover exactly the same pairs.
					if (firstCell.IsNumber() && secondCell.IsNumber())
					{
						count++;
						sumFirst += firstCell.GetNumber();
						sumSecond += secondCell.GetNumber();
					}
				}
			}
			double meanFirst = sumFirst / (double)count;
			double meanSecond = sumSecond / (double)count;
			double squaresFirst = 0.0;
			double squaresSecond = 0.0;
			double crossProducts = 0.0;
			// Deviations are taken from the means found in the first pass rather than from raw
			// sums of squares. This avoids cancellation between large, nearly equal sums.
			for (int column = 0; column < firstColumns; column++)
			{
				for (int row = 0; row < firstRows; row++)
				{
					first.ReadCell(ref builder, row, column, ((ResultSink)firstCell));
					if (sameShape)
					{
						second.ReadCell(ref builder, row, column, ((ResultSink)secondCell));
					}
					else
					{
						int position = row * firstColumns + column;
						second.ReadCell(ref builder, position / secondColumns, position % secondColumns, ((ResultSink)secondCell));
					}
					if (firstCell.IsNumber() && secondCell.IsNumber())
					{
						double deviationFirst = firstCell.GetNumber() - meanFirst;
						double deviationSecond = secondCell.GetNumber() - meanSecond;
						crossProducts += deviationFirst * deviationSecond;
						squaresFirst += deviationFirst * deviationFirst;
						squaresSecond += deviationSecond * deviationSecond;
					}
				}
			}
			builder.PopSlots();
			// The minimum number of usable pairs depends on the statistic. Form 308 needs one,
			// form 314 needs three because it divides by count − 2, and every other form needs
			// two. Below that the result is the Div0 error, and the NaN means from a zero count
			// are never used.
			if (count <= ((kind == 308) ? 0 : ((kind == 314) ? 2 : 1)))
			{
				((ResultSink)first).SetError(ref builder, global::SpreadsheetGear.ValueError.Div0);
				return 0.0;
			}
			double result;
			switch (kind)
			{
			case 308:
				// Divides by count, not count − 1.
				result = crossProducts / (double)count;
				break;
			case 311:
				// Mean of first minus slope times mean of second, where slope = crossProducts /
				// squaresSecond, so the second range is the x side. An infinite or NaN
				// squaresSecond yields NaN, which the final check turns into the Num error.
				result = (squaresSecond <= double.MaxValue) ? (meanFirst - crossProducts / squaresSecond * meanSecond) : double.NaN;
				break;
			case 313:
				// Squared correlation, (crossProducts / sqrt(squaresFirst × squaresSecond))². A
				// zero product leaves an infinite or NaN quotient that ends as the Num error.
				result = Math.Sqrt(squaresFirst * squaresSecond);
				if (Math.Abs(result) <= double.MaxValue)
				{
					result = crossProducts / result;
					result *= result;
				}
				break;
			case 314:
				// Square root of (squaresFirst − crossProducts² / squaresSecond) / (count − 2).
				// The count check above guarantees count − 2 is at least 1.
				result = (squaresSecond <= double.MaxValue) ? Math.Sqrt(1.0 / (double)(count - 2) * (squaresFirst - crossProducts * crossProducts / squaresSecond)) : double.NaN;
				break;
			case 315:
				result = (squaresSecond <= double.MaxValue) ? (crossProducts / squaresSecond) : double.NaN;
				break;
			default:
				// Correlation, crossProducts / sqrt(squaresFirst × squaresSecond). The same
				// zero-product case ends as the Num error.
				result = Math.Sqrt(squaresFirst * squaresSecond);
				if (Math.Abs(result) <= double.MaxValue)
				{
					result = crossProducts / result;
				}
				break;
			}
			double magnitude = Math.Abs(result);
			if (magnitude <= double.MaxValue)
			{
				// Results below the smallest normal double, including zero and subnormals, are
				// returned as exactly 0. NaN and infinities fall through to the Num error.
				if (!(magnitude >= 2.2250738585072014E-308))
				{
					return 0.0;
				}
				return result;
			}
			((ResultSink)first).SetError(ref builder, global::SpreadsheetGear.ValueError.Num);
			return 0.0;
		}
	}

	internal sealed class UnaryValueFunction : SingleArgFormula
	{
		internal UnaryValueFunction(ArgumentContext.FunctionDef def, ArgumentDescriptor argument)
			: base(def, FunctionFlags.Numeric | FunctionFlags.Scalar, argument)
		{
		}

		internal override int Id()
		{
			return 16;
		}

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange target)
		{
			((ResultSink)target).SetNumber(builder.Cosine(operand.GetDouble(ref builder)));
		}

		internal override void EvaluateInto(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange source, ResultSink sink)
		{
			sink.SetNumber(builder.Cosine(source.ToNumber(ref builder)));
		}

		internal override void WriteResult(ref FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			result.SetNumber(ref builder, builder.Cosine(operand.GetDouble(ref builder)));
		}

		internal override double EvaluateNumber(ref FormulaDecoder.ReferenceBuilder builder)
		{
			return builder.Cosine(operand.GetDouble(ref builder));
		}

		internal override void PushResult(ref FormulaDecoder.ReferenceBuilder builder)
		{
			builder.Cursor.Push(builder.Cosine(operand.GetDouble(ref builder)));
		}
	}

	internal sealed class HyperbolicCosineFunction : SingleArgFormula
	{
		internal HyperbolicCosineFunction(ArgumentContext.FunctionDef def, ArgumentDescriptor argument)
			: base(def, FunctionFlags.Numeric | FunctionFlags.Scalar, argument)
		{
		}

		internal override int Id()
		{
			return 230;
		}

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange target)
		{
			((ResultSink)target).SetNumber(Math.Cosh(operand.GetDouble(ref builder)));
		}

		internal override void EvaluateInto(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange source, ResultSink sink)
		{
			sink.SetNumber(builder.HyperbolicCosine(source.ToNumber(ref builder)));
		}

		internal override void WriteResult(ref FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			result.SetNumber(ref builder, builder.HyperbolicCosine(operand.GetDouble(ref builder)));
		}

		internal override double EvaluateNumber(ref FormulaDecoder.ReferenceBuilder builder)
		{
			return builder.HyperbolicCosine(operand.GetDouble(ref builder));
		}

		internal override void PushResult(ref FormulaDecoder.ReferenceBuilder builder)
		{
			builder.Cursor.Push(builder.HyperbolicCosine(operand.GetDouble(ref builder)));
		}
	}

	internal sealed class CountFunction : ArrayFormula
	{
		internal CountFunction(ArgumentContext.FunctionDef def, ArgumentDescriptor[] arguments, int id)
			: base(def, arguments, id)
		{
		}

		internal override void AccumulateArray(ref FormulaDecoder.ReferenceBuilder builder, double[] values, int start, int count)
		{
			// The whole block length is added without inspecting its values.
			builder.evaluatedValue.Count += count;
		}

		internal override void AccumulateRefArray(ref FormulaDecoder.ReferenceBuilder builder, BiffSheet.CellResult[] cells, int start, int count)
		{
			builder.evaluatedValue.Count += count;
		}

		internal override void IncrementCountForValue(ref FormulaDecoder.ReferenceBuilder builder, double value)
		{
			builder.evaluatedValue.Count++;
		}

		internal override void IncrementCount(ref FormulaDecoder.ReferenceBuilder builder)
		{
			builder.evaluatedValue.Count++;
		}

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange target)
		{
			((ResultSink)target).SetNumber(this.CountMatches(ref builder, false));
		}

		internal override void EvaluateAlternate(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange target)
		{
			((ResultSink)target).SetNumber(this.CountMatches(ref builder, true));
		}

		internal override void WriteResult(ref FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			int count = this.CountMatches(ref builder, false);
			result.SetNumber(ref builder, count);
		}

		internal override double EvaluateNumber(ref FormulaDecoder.ReferenceBuilder builder)
		{
			return this.CountMatches(ref builder, false);
		}

		internal override void EvaluateBatch(ref FormulaDecoder.ReferenceBuilder builder)
		{
			// The shared counting state is saved and restored, so a count nested inside another
			// count's arguments does not disturb the outer tally.
			ArgumentDescriptor savedOwner = builder.evaluatedValue.Owner;
			FrameStack.FrameKind savedKind = builder.evaluatedValue.Kind;
			int savedCount = builder.evaluatedValue.Count;
			if (this.PrepareArguments(ref builder, true) && builder.IsOk())
			{
				builder.evaluatedValue.Count = 0;
				// Function 169 counts non-blank values, and any other id counts numbers only.
				builder.evaluatedValue.Kind = ((functionId == 169) ? FrameStack.FrameKind.NonBlank : FrameStack.FrameKind.Numbers);
				builder.evaluatedValue.Owner = this;
				this.VisitArguments(ref builder, 1);
				((ResultSink)builder.ResultCell()).SetNumber(builder.evaluatedValue.Count);
				builder.ReleaseResult();
				builder.evaluatedValue.Count = savedCount;
				builder.evaluatedValue.Kind = savedKind;
				builder.evaluatedValue.Owner = savedOwner;
			}
		}

		private int CountMatches(ref FormulaDecoder.ReferenceBuilder builder, bool deferred)
		{
			ArgumentDescriptor savedOwner = builder.evaluatedValue.Owner;
			FrameStack.FrameKind savedKind = builder.evaluatedValue.Kind;
			int savedCount = builder.evaluatedValue.Count;
			int result = 0;
			// When the builder already holds an error, nothing is evaluated and 0 is returned with
			// the counting state untouched.
			if (builder.IsOk())
			{
				builder.evaluatedValue.Count = 0;
				builder.evaluatedValue.Kind = ((functionId == 169) ? FrameStack.FrameKind.NonBlank : FrameStack.FrameKind.Numbers);
				builder.evaluatedValue.Owner = this;
				if (!deferred)
				{
					// Here result serves as the argument index, and it is replaced by the tally
					// afterwards.
					result = 0;
					while (result < this.ArgumentCount())
					{
						arguments[result].EvaluateAndStore(ref builder);
						builder.ReleaseResult();
						result++;
					}
				}
				else
				{
					this.VisitArguments(ref builder, true, 1, true);
				}
				result = builder.evaluatedValue.Count;
				builder.evaluatedValue.Count = savedCount;
				builder.evaluatedValue.Kind = savedKind;
				builder.evaluatedValue.Owner = savedOwner;
			}
			return result;
		}
	}

	internal sealed class SingleValueFunction : ArrayFormula
	{
		internal SingleValueFunction(ArgumentContext.FunctionDef def, ArgumentDescriptor[] arguments)
			: base(def, arguments, 347)
		{
		}

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange target)
		{
			((ResultSink)target).SetNumber(this.EvaluateFirstValue(ref builder, false));
		}

		internal override void EvaluateAlternate(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange target)
		{
			((ResultSink)target).SetNumber(this.EvaluateFirstValue(ref builder, true));
		}

		internal override void WriteResult(ref FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			result.SetNumber(ref builder, this.EvaluateFirstValue(ref builder, false));
		}

		internal override double EvaluateNumber(ref FormulaDecoder.ReferenceBuilder builder)
		{
			return this.EvaluateFirstValue(ref builder, false);
		}

		internal override void EvaluateBatch(ref FormulaDecoder.ReferenceBuilder builder)
		{
			if (this.PrepareArguments(ref builder, true) && builder.IsOk())
			{
				ArgumentRange cell = builder.ResultCell();
				((ResultSink)cell).SetNumber(cell.GetFirstNumber(ref builder));
			}
		}

		private double EvaluateFirstValue(ref FormulaDecoder.ReferenceBuilder builder, bool deferred)
		{
			builder.PushSlot();
			ArgumentRange cell = builder.ResultCell();
			if (!deferred)
			{
				arguments[0].Evaluate(ref builder, cell);
			}
			else
			{
				arguments[0].Compile(ref builder, cell);
			}
			// Only the first number of the first argument is used, and after an error the result
			// is 0.
			double result = (builder.IsOk() ? cell.GetFirstNumber(ref builder) : 0.0);
			builder.PopSlot();
			return result;
		}
	}

	internal sealed class SafeComputeFunction : TernaryFormula
	{
		internal SafeComputeFunction(ArgumentContext.FunctionDef def, ArgumentDescriptor first, ArgumentDescriptor second, ArgumentDescriptor third)
			: base(def, FunctionFlags.Numeric | FunctionFlags.Scalar, first, second, third)
		{
		}

		internal override int Id()
		{
			return 278;
		}

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange target)
		{
			((ResultSink)target).SetNumber(ComputeSafeResult(ref builder, first.GetIntResult(ref builder), second.GetDouble(ref builder), this.third.GetDouble(ref builder)));
		}

		internal override void EvaluateIndexed(ref FormulaDecoder.ReferenceBuilder builder, int index, ResultSink sink)
		{
			sink.SetNumber(ComputeSafeResult(ref builder, builder.Values()[index].ToInteger(ref builder), builder.Values()[index + 1].ToNumber(ref builder), builder.Values()[index + 2].ToNumber(ref builder)));
		}

		internal override void WriteResult(ref FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			result.SetNumber(ref builder, ComputeSafeResult(ref builder, first.GetIntResult(ref builder), second.GetDouble(ref builder), this.third.GetDouble(ref builder)));
		}

		internal override double EvaluateNumber(ref FormulaDecoder.ReferenceBuilder builder)
		{
			return ComputeSafeResult(ref builder, first.GetIntResult(ref builder), second.GetDouble(ref builder), this.third.GetDouble(ref builder));
		}

		internal override void PushResult(ref FormulaDecoder.ReferenceBuilder builder)
		{
			builder.Cursor.Push(ComputeSafeResult(ref builder, first.GetIntResult(ref builder), second.GetDouble(ref builder), this.third.GetDouble(ref builder)));
		}

		internal static double ComputeSafeResult(ref FormulaDecoder.ReferenceBuilder builder, int trials, double probability, double alpha)
		{
			// Same clamp as the regression statistics: results below the smallest normal double
			// return 0, and non-finite results are the Num error.
			double result = Visitor.CriticalBinomial(trials, probability, alpha);
			double magnitude = Math.Abs(result);
			if (magnitude <= double.MaxValue)
			{
				if (!(magnitude >= 2.2250738585072014E-308))
				{
					return 0.0;
				}
				return result;
			}
			builder.Error(global::SpreadsheetGear.ValueError.Num);
			return 0.0;
		}
	}

	internal abstract class ExtendedFormula : TernaryFormula
	{
		private readonly bool uses1904DateSystem;

		protected bool Uses1904DateSystem()
		{
			return uses1904DateSystem;
		}

		/// <summary>
		/// The 1904 date-system flag is part of equality and the hash, so formulas that differ only
		/// in date system are never treated as the same.
		/// </summary>
		internal override bool IsEqualTo(ArgumentDescriptor other)
		{
			if (base.IsEqualTo(other))
			{
				return this.Uses1904DateSystem() == ((ExtendedFormula)other).Uses1904DateSystem();
			}
			return false;
		}

		public override int GetHashCode()
		{
			return HashUtil.CombineTwo(base.GetHashCode(), this.Uses1904DateSystem() ? 1 : 3);
		}

		internal ExtendedFormula(ArgumentContext.FunctionDef def, FunctionFlags flags, ArgumentDescriptor first, ArgumentDescriptor second, ArgumentDescriptor third, bool uses1904)
			: base(def, flags, first, second, third)
		{
			uses1904DateSystem = uses1904;
		}
	}

	internal sealed class DateSerialFunction : ExtendedFormula
	{
		internal DateSerialFunction(ArgumentContext.FunctionDef def, ArgumentDescriptor year, ArgumentDescriptor month, ArgumentDescriptor day, bool uses1904)
			: base(def, FunctionFlags.Numeric | FunctionFlags.Scalar, year, month, day, uses1904)
		{
		}

		internal override int Id()
		{
			return 65;
		}

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange target)
		{
			((ResultSink)target).SetNumber(this.ComputeDate(ref builder, first.GetDouble(ref builder), second.GetDouble(ref builder), this.third.GetDouble(ref builder)));
		}

		internal override void EvaluateIndexed(ref FormulaDecoder.ReferenceBuilder builder, int index, ResultSink sink)
		{
			sink.SetNumber(this.ComputeDate(ref builder, builder.Values()[index].ToNumber(ref builder), builder.Values()[index + 1].ToNumber(ref builder), builder.Values()[index + 2].ToNumber(ref builder)));
		}

		internal override void WriteResult(ref FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			result.SetNumber(ref builder, this.ComputeDate(ref builder, first.GetDouble(ref builder), second.GetDouble(ref builder), this.third.GetDouble(ref builder)));
		}

		internal override double EvaluateNumber(ref FormulaDecoder.ReferenceBuilder builder)
		{
			return this.ComputeDate(ref builder, first.GetDouble(ref builder), second.GetDouble(ref builder), this.third.GetDouble(ref builder));
		}

		internal override void Serialize(FormulaDecoder decoder)
		{
			this.RegisterChildren(decoder, FunctionFlags.DateDependent | FunctionFlags.Serializable, first, second, this.third);
		}

		private double ComputeDate(ref FormulaDecoder.ReferenceBuilder builder, double year, double month, double day)
		{
			// Bounds keep each value inside what its int truncation can hold. Year and month must
			// lie strictly within ±32767, and day strictly within the int range. Anything outside,
			// or a negative serial from the conversion, is the Num error.
			if (year > -32768.0 && year < 32767.0 && month > -32768.0 && month < 32767.0 && day > -2147483648.0 && day < 2147483647.0)
			{
				int serial = DateConverter.ToSerial(builder.TruncateToInt(year), builder.TruncateToInt(month), builder.TruncateToInt(day), this.Uses1904DateSystem());
				if (serial >= 0)
				{
					return serial;
				}
			}
			builder.Error(global::SpreadsheetGear.ValueError.Num);
			return 0.0;
		}
	}

	internal sealed partial class YearFractionFunction : FunctionBase2
	{
		private readonly bool legacyBasis;

		private bool IsLegacyBasis()
		{
			return legacyBasis;
		}

		/// <summary>
		/// The legacy-basis flag takes part in equality and hashing, so formulas that differ only
		/// in it are kept apart.
		/// </summary>
		internal override bool IsEqualTo(ArgumentDescriptor other)
		{
			if (base.IsEqualTo(other))
			{
				return this.IsLegacyBasis() == ((YearFractionFunction)other).IsLegacyBasis();
			}
			return false;
		}

		public override int GetHashCode()
		{
			return HashUtil.CombineTwo(base.GetHashCode(), this.IsLegacyBasis() ? 1 : 3);
		}

		internal YearFractionFunction(ArgumentContext.FunctionDef def, ArgumentDescriptor[] arguments, bool legacy)
			: base(def, FunctionFlags.Numeric | FunctionFlags.Scalar, arguments, 220)
		{
			legacyBasis = legacy;
		}

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange target)
		{
			((ResultSink)target).SetNumber(ComputeYearFraction(ref builder, arguments[0].GetDouble(ref builder), arguments[1].GetDouble(ref builder), (this.ArgumentCount() != 2) ? arguments[2].GetBool(ref builder) : false, this.IsLegacyBasis()));
		}

		internal override void EvaluateIndexed(ref FormulaDecoder.ReferenceBuilder builder, int index, ResultSink sink)
		{
			sink.SetNumber(ComputeYearFraction(ref builder, builder.Values()[index].ToNumber(ref builder), builder.Values()[index + 1].ToNumber(ref builder), this.ArgumentCount() != 2 && builder.Values()[index + 2].ToBoolean(ref builder), this.IsLegacyBasis()));
		}

		internal override void WriteResult(ref FormulaDecoder.ReferenceBuilder builder, ref BiffSheet.CellResult result)
		{
			result.SetNumber(ref builder, ComputeYearFraction(ref builder, arguments[0].GetDouble(ref builder), arguments[1].GetDouble(ref builder), this.ArgumentCount() != 2 && arguments[2].GetBool(ref builder), this.IsLegacyBasis()));
		}

		internal override double EvaluateNumber(ref FormulaDecoder.ReferenceBuilder builder)
		{
			return ComputeYearFraction(ref builder, arguments[0].GetDouble(ref builder), arguments[1].GetDouble(ref builder), this.ArgumentCount() != 2 && arguments[2].GetBool(ref builder), this.IsLegacyBasis());
		}

		internal override void Serialize(FormulaDecoder decoder)
		{
			this.RegisterChildren(decoder, FunctionFlags.DateDependent | FunctionFlags.Serializable, arguments);
		}
	}
}
