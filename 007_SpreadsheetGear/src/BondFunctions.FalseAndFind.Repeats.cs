using System;

internal partial class BondFunctions {
	internal sealed partial class NumericCoercion : BondFunctions.SingleArgFormula {
		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder context, BondFunctions.ArgumentRange target) {
			if (context.IsOk()) {
				gmn.Evaluate(ref context, target);
				((BondFunctions.ResultSink)target).ᜁ(ReadNumber(ref context));
				return;
			}
			// When the context is not OK, the existing error is written to the target unchanged.
			target.ᜃ(context.Error());
		}

		internal override void EvaluateDeferred(ref FormulaDecoder.ReferenceBuilder context, BondFunctions.ArgumentRange target) {
			if (context.IsOk()) {
				this.CompileCondition(ref context, target, gmn);
				return;
			}
			target.ᜃ(context.Error());
		}

		internal override void EvaluateInto(ref FormulaDecoder.ReferenceBuilder context, BondFunctions.ArgumentRange target, BondFunctions.ResultSink sink) {
			sink.ᜁ(ReadNumber(ref context));
		}

		internal override void WriteTo(ref FormulaDecoder.ReferenceBuilder context, ref BiffSheet.CellResult result) {
			result.ᜀ(ref context, this.EvaluateNumber(ref context));
		}

		internal override double EvaluateNumber(ref FormulaDecoder.ReferenceBuilder context) {
			if (context.IsOk()) {
				context.hql();
				gmn.Evaluate(ref context, context.ResultCell());
				context.hqh();
				return ReadNumber(ref context);
			}
			return 0;
		}

		/// <summary>
		/// An incoming error is returned as its numeric code. Any other input sets #N/A and returns
		/// 0.
		/// </summary>
		private static double ReadNumber(ref FormulaDecoder.ReferenceBuilder context) {
			if (context.HasError()) {
				double value = (int)context.Error();
				context.ᜮ();
				return value;
			}
			context.Error(SpreadsheetGear.ValueError.NA);
			return 0;
		}
	}

	internal sealed class ElementwiseFunctionOne : BondFunctions.SingleArgFormula {
		internal ElementwiseFunctionOne(BondFunctions.ArgumentContext.FunctionDef definition, BondFunctions.ArgumentDescriptor argument) : base(definition, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.ᜏ, argument) {
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override int OpCode() {
			return 279;
		}

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder context, BondFunctions.ArgumentRange target) {
			((BondFunctions.ResultSink)target).ᜁ(context.ᜐ(gmn.GetDouble(ref context)));
		}

		internal override void EvaluateInto(ref FormulaDecoder.ReferenceBuilder context, BondFunctions.ArgumentRange target, BondFunctions.ResultSink sink) {
			sink.ᜁ(context.ᜐ(target.ᜎ(ref context)));
		}

		internal override void WriteTo(ref FormulaDecoder.ReferenceBuilder context, ref BiffSheet.CellResult result) {
			result.ᜀ(ref context, context.ᜐ(gmn.GetDouble(ref context)));
		}

		internal override double EvaluateNumber(ref FormulaDecoder.ReferenceBuilder context) {
			return context.ᜐ(gmn.GetDouble(ref context));
		}

		internal override void StoreNumber(ref FormulaDecoder.ReferenceBuilder context) {
			context.Cursor.ᜀ(context.ᜐ(gmn.GetDouble(ref context)));
		}
	}

	internal sealed class EqualityOperator : BondFunctions.BinaryFormula {
		internal EqualityOperator(BondFunctions.ArgumentContext.FunctionDef definition, BondFunctions.ArgumentDescriptor left, BondFunctions.ArgumentDescriptor right) : base(definition, BondFunctions.FunctionFlags.ᜊ | BondFunctions.FunctionFlags.ᜏ, left, right) {
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override int OpCode() {
			return 117;
		}

		/// <summary>
		/// The left operand goes into the target and the right into a fresh result cell, so the two
		/// don't overwrite each other before they are compared.
		/// </summary>
		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder context, BondFunctions.ArgumentRange target) {
			gmq.EvaluateReference(ref context, ref target.gkc);
			context.hql();
			BondFunctions.ArgumentRange other = context.ResultCell();
			gmr.EvaluateReference(ref context, ref other.gkc);
			target.ᜃ(target.gkc.ᜆ(ref other.gkc));
			context.hqh();
		}

		internal override void EvaluatePair(ref FormulaDecoder.ReferenceBuilder context, BondFunctions.ArgumentRange left, BondFunctions.ArgumentRange right, BondFunctions.ResultSink sink) {
			left.EvaluateSteps(ref context);
			right.EvaluateSteps(ref context);
			sink.ᜃ(left.gkc.ᜆ(ref right.gkc));
		}

		internal override void WriteTo(ref FormulaDecoder.ReferenceBuilder context, ref BiffSheet.CellResult result) {
			context.ᜀ(ref result, this.IsEqual(ref context));
		}

		/// <summary>
		/// The operands use the last two value slots, left at ResultIndex() - 1 and right at
		/// ResultIndex().
		/// </summary>
		internal override bool IsEqual(ref FormulaDecoder.ReferenceBuilder context) {
			context.hqi();
			BondFunctions.ArgumentRange left = context.Values()[context.ResultIndex() - 1];
			BondFunctions.ArgumentRange right = context.Values()[context.ResultIndex()];
			gmq.EvaluateReference(ref context, ref left.gkc);
			gmr.EvaluateReference(ref context, ref right.gkc);
			context.hqe();
			return left.gkc.ᜆ(ref right.gkc);
		}

		internal override void Register(FormulaDecoder decoder) {
			this.RegisterChildren(decoder, (BondFunctions.FunctionFlags)16896, gmq, gmr);
		}
	}

	internal sealed class ElementwiseFunctionTwo : BondFunctions.SingleArgFormula {
		internal ElementwiseFunctionTwo(BondFunctions.ArgumentContext.FunctionDef definition, BondFunctions.ArgumentDescriptor argument) : base(definition, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.ᜏ, argument) {
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override int OpCode() {
			return 21;
		}

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder context, BondFunctions.ArgumentRange target) {
			((BondFunctions.ResultSink)target).ᜁ(context.ᜑ(gmn.GetDouble(ref context)));
		}

		internal override void EvaluateInto(ref FormulaDecoder.ReferenceBuilder context, BondFunctions.ArgumentRange target, BondFunctions.ResultSink sink) {
			sink.ᜁ(context.ᜑ(target.ᜎ(ref context)));
		}

		internal override void WriteTo(ref FormulaDecoder.ReferenceBuilder context, ref BiffSheet.CellResult result) {
			result.ᜀ(ref context, context.ᜑ(gmn.GetDouble(ref context)));
		}

		internal override double EvaluateNumber(ref FormulaDecoder.ReferenceBuilder context) {
			return context.ᜑ(gmn.GetDouble(ref context));
		}

		internal override void StoreNumber(ref FormulaDecoder.ReferenceBuilder context) {
			context.Cursor.ᜀ(context.ᜑ(gmn.GetDouble(ref context)));
		}
	}

	internal sealed class PoissonFunction : BondFunctions.TernaryFormula {
		internal PoissonFunction(BondFunctions.ArgumentContext.FunctionDef definition, BondFunctions.ArgumentDescriptor first, BondFunctions.ArgumentDescriptor second, BondFunctions.ArgumentDescriptor third) : base(definition, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.ᜏ, first, second, third) {
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override int OpCode() {
			return 280;
		}

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder context, BondFunctions.ArgumentRange target) {
			((BondFunctions.ResultSink)target).ᜁ(ComputeDistribution(ref context, gmu.GetDouble(ref context), gmv.GetDouble(ref context), this.ᜂ.GetBool(ref context)));
		}

		internal override void EvaluateAt(ref FormulaDecoder.ReferenceBuilder context, int index, BondFunctions.ResultSink sink) {
			sink.ᜁ(ComputeDistribution(ref context, context.Values()[index].ᜎ(ref context), context.Values()[index + 1].ᜎ(ref context), context.Values()[index + 2].ᜋ(ref context)));
		}

		internal override void WriteTo(ref FormulaDecoder.ReferenceBuilder context, ref BiffSheet.CellResult result) {
			result.ᜀ(ref context, ComputeDistribution(ref context, gmu.GetDouble(ref context), gmv.GetDouble(ref context), this.ᜂ.GetBool(ref context)));
		}

		internal override double EvaluateNumber(ref FormulaDecoder.ReferenceBuilder context) {
			return ComputeDistribution(ref context, gmu.GetDouble(ref context), gmv.GetDouble(ref context), this.ᜂ.GetBool(ref context));
		}

		internal override void StoreNumber(ref FormulaDecoder.ReferenceBuilder context) {
			context.Cursor.ᜀ(ComputeDistribution(ref context, gmu.GetDouble(ref context), gmv.GetDouble(ref context), this.ᜂ.GetBool(ref context)));
		}

		/// <summary>
		/// Exponential distribution. Cumulative gives 1 - e^(-lambda*x) and otherwise
		/// lambda*e^(-lambda*x). lambda = 2 and x = 0.5 give about 0.632 and 0.736.
		/// </summary>
		internal static double ComputeDistribution(ref FormulaDecoder.ReferenceBuilder context, double x, double lambda, bool cumulative) {
			// A negative x or a lambda of zero or less gives #NUM!.
			if (x >= 0 && lambda > 0) {
				double value = cumulative ? 1 - Math.Exp(-lambda * x) : Math.Exp(-lambda * x) * lambda, magnitude = Math.Abs(value);
				// NaN and infinity fail this test and fall through to #NUM!. Values below the
				// least normal double become 0.
				if (magnitude <= 1.7976931348623157E+308) {
					if (magnitude >= 2.2250738585072014E-308) {
						return value;
					}
					return 0;
				}
			}
			context.Error(SpreadsheetGear.ValueError.Num);
			return 0;
		}
	}

	internal sealed class ElementwiseFunctionThree : BondFunctions.SingleArgFormula {
		internal ElementwiseFunctionThree(BondFunctions.ArgumentContext.FunctionDef definition, BondFunctions.ArgumentDescriptor argument) : base(definition, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.ᜏ, argument) {
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override int OpCode() {
			return 184;
		}

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder context, BondFunctions.ArgumentRange target) {
			((BondFunctions.ResultSink)target).ᜁ(context.hpl(gmn.GetDouble(ref context)));
		}

		internal override void EvaluateInto(ref FormulaDecoder.ReferenceBuilder context, BondFunctions.ArgumentRange target, BondFunctions.ResultSink sink) {
			sink.ᜁ(context.hpl(target.ᜎ(ref context)));
		}

		internal override void WriteTo(ref FormulaDecoder.ReferenceBuilder context, ref BiffSheet.CellResult result) {
			result.ᜀ(ref context, context.hpl(gmn.GetDouble(ref context)));
		}

		internal override double EvaluateNumber(ref FormulaDecoder.ReferenceBuilder context) {
			return context.hpl(gmn.GetDouble(ref context));
		}

		internal override void StoreNumber(ref FormulaDecoder.ReferenceBuilder context) {
			context.Cursor.ᜀ(context.hpl(gmn.GetDouble(ref context)));
		}
	}

	[global::System.Reflection.DefaultMember("Item")]
	internal abstract class ScalarFunctionBase : BondFunctions.ឦ {
		internal ScalarFunctionBase(BondFunctions.ArgumentContext.FunctionDef definition, BondFunctions.FunctionFlags flags) : base(definition, flags, 0) {
		}

		/// <summary>
		/// This kind takes no operands, so every index gives null.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal override BondFunctions.ArgumentDescriptor Operand(int index) {
			return null;
		}

		/// <summary>
		/// When binder.ᜃ() is false the node is kept as it is.
		/// </summary>
		internal override BondFunctions.ArgumentDescriptor Simplify(BondFunctions.FormulaBinder binder) {
			if (!binder.ᜃ()) {
				return this;
			}
			return binder.ᜁ(binder.ᜁ().ᜀ(glc(), OpCode(), 0, 0, binder.ᜂ()));
		}

		internal override void Register(FormulaDecoder decoder) {
			this.SetFlags(decoder, (BondFunctions.FunctionFlags)192);
		}
	}

	internal sealed class InverseDistributionFunction : BondFunctions.TernaryFormula {
		private short variant;

		internal InverseDistributionFunction(BondFunctions.ArgumentContext.FunctionDef definition, BondFunctions.ArgumentDescriptor first, BondFunctions.ArgumentDescriptor second, BondFunctions.ArgumentDescriptor third, int code) : base(definition, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.ᜏ, first, second, third) {
			variant = (short)code;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override int OpCode() {
			return variant;
		}

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder context, BondFunctions.ArgumentRange target) {
			((BondFunctions.ResultSink)target).ᜁ(this.ComputeInverse(ref context, gmu.GetDouble(ref context), gmv.GetIntResult(ref context), this.ᜂ.GetIntResult(ref context)));
		}

		internal override void EvaluateAt(ref FormulaDecoder.ReferenceBuilder context, int index, BondFunctions.ResultSink sink) {
			sink.ᜁ(this.ComputeInverse(ref context, context.Values()[index].ᜎ(ref context), context.Values()[index + 1].cgs(ref context), context.Values()[index + 2].cgs(ref context)));
		}

		internal override void WriteTo(ref FormulaDecoder.ReferenceBuilder context, ref BiffSheet.CellResult result) {
			result.ᜀ(ref context, this.ComputeInverse(ref context, gmu.GetDouble(ref context), gmv.GetIntResult(ref context), this.ᜂ.GetIntResult(ref context)));
		}

		internal override double EvaluateNumber(ref FormulaDecoder.ReferenceBuilder context) {
			return this.ComputeInverse(ref context, gmu.GetDouble(ref context), gmv.GetIntResult(ref context), this.ᜂ.GetIntResult(ref context));
		}

		internal override void StoreNumber(ref FormulaDecoder.ReferenceBuilder context) {
			context.Cursor.ᜀ(this.ComputeInverse(ref context, gmu.GetDouble(ref context), gmv.GetIntResult(ref context), this.ᜂ.GetIntResult(ref context)));
		}

		/// <summary>
		/// Both degree counts must be positive, otherwise #NUM!. The halves are passed on: n = 2
		/// and d = 4 give 2 and 1.
		/// </summary>
		internal double ComputeInverse(ref FormulaDecoder.ReferenceBuilder context, double probability, int numeratorDegrees, int denominatorDegrees) {
			if (numeratorDegrees > 0 && denominatorDegrees > 0) {
				double value;
				// For variant 281 the first argument is d / (d + n * p). With n = 2, d = 4 and p =
				// 0.5 that is 4 / 5 = 0.8.
				if (variant == 281) {
					value = Distributions.ᜄ(denominatorDegrees / (denominatorDegrees + numeratorDegrees * probability), denominatorDegrees * 0.5, numeratorDegrees * 0.5);
				} else if (probability != 1) {
					value = Distributions.ᜂ(probability, denominatorDegrees * 0.5, numeratorDegrees * 0.5);
					value = (denominatorDegrees - denominatorDegrees * value) / (numeratorDegrees * value);
				} else {
					return 0;
				}
				// The same range rule applies: non-finite results give #NUM!, and results below
				// the least normal double give 0.
				double magnitude = Math.Abs(value);
				if (magnitude <= 1.7976931348623157E+308) {
					if (magnitude >= 2.2250738585072014E-308) {
						return value;
					}
					return 0;
				}
			}
			context.Error(SpreadsheetGear.ValueError.Num);
			return 0;
		}
	}

	internal sealed class ElementwiseFunctionFour : BondFunctions.SingleArgFormula {
		internal ElementwiseFunctionFour(BondFunctions.ArgumentContext.FunctionDef definition, BondFunctions.ArgumentDescriptor argument) : base(definition, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.ᜏ, argument) {
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override int OpCode() {
			return 283;
		}

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder context, BondFunctions.ArgumentRange target) {
			((BondFunctions.ResultSink)target).ᜁ(context.hpm(gmn.GetDouble(ref context)));
		}

		internal override void EvaluateInto(ref FormulaDecoder.ReferenceBuilder context, BondFunctions.ArgumentRange target, BondFunctions.ResultSink sink) {
			sink.ᜁ(context.hpm(target.ᜎ(ref context)));
		}

		internal override void WriteTo(ref FormulaDecoder.ReferenceBuilder context, ref BiffSheet.CellResult result) {
			result.ᜀ(ref context, context.hpm(gmn.GetDouble(ref context)));
		}

		internal override double EvaluateNumber(ref FormulaDecoder.ReferenceBuilder context) {
			return context.hpm(gmn.GetDouble(ref context));
		}

		internal override void StoreNumber(ref FormulaDecoder.ReferenceBuilder context) {
			context.Cursor.ᜀ(context.hpm(gmn.GetDouble(ref context)));
		}
	}

	internal sealed class ElementwiseFunctionFive : BondFunctions.SingleArgFormula {
		internal ElementwiseFunctionFive(BondFunctions.ArgumentContext.FunctionDef definition, BondFunctions.ArgumentDescriptor argument) : base(definition, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.ᜏ, argument) {
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override int OpCode() {
			return 284;
		}

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder context, BondFunctions.ArgumentRange target) {
			((BondFunctions.ResultSink)target).ᜁ(context.hpn(gmn.GetDouble(ref context)));
		}

		internal override void EvaluateInto(ref FormulaDecoder.ReferenceBuilder context, BondFunctions.ArgumentRange target, BondFunctions.ResultSink sink) {
			sink.ᜁ(context.hpn(target.ᜎ(ref context)));
		}

		internal override void WriteTo(ref FormulaDecoder.ReferenceBuilder context, ref BiffSheet.CellResult result) {
			result.ᜀ(ref context, context.hpn(gmn.GetDouble(ref context)));
		}

		internal override double EvaluateNumber(ref FormulaDecoder.ReferenceBuilder context) {
			return context.hpn(gmn.GetDouble(ref context));
		}

		internal override void StoreNumber(ref FormulaDecoder.ReferenceBuilder context) {
			context.Cursor.ᜀ(context.hpn(gmn.GetDouble(ref context)));
		}
	}

	internal sealed class BinaryElementwiseFunction : BondFunctions.BinaryFormula {
		internal BinaryElementwiseFunction(BondFunctions.ArgumentContext.FunctionDef definition, BondFunctions.ArgumentDescriptor left, BondFunctions.ArgumentDescriptor right) : base(definition, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.ᜏ, left, right) {
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override int OpCode() {
			return 285;
		}

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder context, BondFunctions.ArgumentRange target) {
			((BondFunctions.ResultSink)target).ᜁ(context.ᜅ(gmq.GetDouble(ref context), gmr.GetDouble(ref context)));
		}

		internal override void EvaluatePair(ref FormulaDecoder.ReferenceBuilder context, BondFunctions.ArgumentRange left, BondFunctions.ArgumentRange right, BondFunctions.ResultSink sink) {
			sink.ᜁ(context.ᜅ(left.ᜎ(ref context), right.ᜎ(ref context)));
		}

		internal override void WriteTo(ref FormulaDecoder.ReferenceBuilder context, ref BiffSheet.CellResult result) {
			result.ᜀ(ref context, context.ᜅ(gmq.GetDouble(ref context), gmr.GetDouble(ref context)));
		}

		internal override double EvaluateNumber(ref FormulaDecoder.ReferenceBuilder context) {
			return context.ᜅ(gmq.GetDouble(ref context), gmr.GetDouble(ref context));
		}

		internal override void StoreNumber(ref FormulaDecoder.ReferenceBuilder context) {
			context.Cursor.ᜀ(context.ᜅ(gmq.GetDouble(ref context), gmr.GetDouble(ref context)));
		}
	}

	internal sealed class ForecastFunction : BondFunctions.TernaryFormula {
		internal ForecastFunction(BondFunctions.ArgumentContext.FunctionDef definition, BondFunctions.ArgumentDescriptor first, BondFunctions.ArgumentDescriptor second, BondFunctions.ArgumentDescriptor third) : base(definition, BondFunctions.FunctionFlags.ᜈ | BondFunctions.FunctionFlags.ᜏ, first, second, third) {
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override int OpCode() {
			return 309;
		}

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder context, BondFunctions.ArgumentRange target) {
			gmu.Evaluate(ref context, target);
			context.hql();
			BondFunctions.ArgumentRange knownY = context.ResultCell();
			gmv.Evaluate(ref context, knownY);
			context.hql();
			BondFunctions.ArgumentRange knownX = context.ResultCell();
			this.ᜂ.Evaluate(ref context, knownX);
			((BondFunctions.ResultSink)target).ᜁ(this.ComputeForecast(ref context, target, knownY, knownX));
			context.ᜆ(2);
		}

		internal override void EvaluateAt(ref FormulaDecoder.ReferenceBuilder context, int index, BondFunctions.ResultSink sink) {
			sink.ᜁ(this.ComputeForecast(ref context, context.Values()[index], context.Values()[index + 1], context.Values()[index + 2]));
		}

		/// <summary>
		/// Only the x argument is taken as a single value; the known arrays are used whole.
		/// </summary>
		internal override bool IsScalar(int index) {
			return index == 0;
		}

		/// <summary>
		/// Linear forecast by least squares. Known y {2,4,6} and x {1,2,3} give means 4 and 2, a
		/// product sum of 4 and a square sum of 2. So slope = 2, intercept = 0, and x = 4 forecasts
		/// 8.
		/// </summary>
		private double ComputeForecast(ref FormulaDecoder.ReferenceBuilder context, BondFunctions.ArgumentRange xArgument, BondFunctions.ArgumentRange knownY, BondFunctions.ArgumentRange knownX) {
			double x = xArgument.ᜎ(ref context);
			int yRows = 1, yColumns = 1;
			knownY.ᜀ(ref yRows, ref yColumns);
			int xRows = 1, xColumns = 1;
			knownX.ᜀ(ref xRows, ref xColumns);
			// Only the element counts must match; otherwise #N/A.
			if (yRows * yColumns == xRows * xColumns) {
				context.hqi();
				BondFunctions.ArgumentRange yCell = context.Values()[context.ResultIndex() - 1];
				BondFunctions.ArgumentRange xCell = context.ResultCell();
				bool sameShape = yRows == xRows && yColumns == xColumns;
				double sumY = 0, sumX = 0;
				int count = 0;
				for (int column = 0; column < yColumns; column++) {
					for (int row = 0; row < yRows; row++) {
						knownY.ᜀ(ref context, row, column, (BondFunctions.ResultSink)yCell);
						if (sameShape) {
							knownX.ᜀ(ref context, row, column, (BondFunctions.ResultSink)xCell);
						} else {
							// Arrays of different shapes are paired by row-major offset. With y
							// 2x3 and x 3x2, y at row 1, column 2 has offset 5 and pairs with x at
							// row 2, column 1.
							int offset = row * yColumns + column;
							knownX.ᜀ(ref context, offset / xColumns, offset % xColumns, (BondFunctions.ResultSink)xCell);
						}
						// A pair counts only when both cells pass ᜪ(). The second pass applies the
						// same test, so both passes use the same pairs.
						if (yCell.ᜪ() && xCell.ᜪ()) {
							count++;
							sumY += yCell.ᜰ();
							sumX += xCell.ᜰ();
						}
					}
				}
				// With count 0 these means are NaN. That is harmless because the count check below
				// returns #DIV/0! before they are used.
				double meanY = sumY / count, meanX = sumX / count, sumSquaresX = 0, sumProducts = 0;
				for (int column = 0; column < yColumns; column++) {
					for (int row = 0; row < yRows; row++) {
						knownY.ᜀ(ref context, row, column, (BondFunctions.ResultSink)yCell);
						if (sameShape) {
							knownX.ᜀ(ref context, row, column, (BondFunctions.ResultSink)xCell);
						} else {
							int offset = row * yColumns + column;
							knownX.ᜀ(ref context, offset / xColumns, offset % xColumns, (BondFunctions.ResultSink)xCell);
						}
						if (yCell.ᜪ() && xCell.ᜪ()) {
							double deltaY = yCell.ᜰ() - meanY, deltaX = xCell.ᜰ() - meanX;
							sumProducts += deltaY * deltaX;
							sumSquaresX += deltaX * deltaX;
						}
					}
				}
				context.hqe();
				// Fewer than two usable pairs gives #DIV/0!.
				if (count > 1) {
					// An infinite square sum fails this test and gives #NUM!.
					if (sumSquaresX <= 1.7976931348623157E+308) {
						// A zero square sum makes the slope infinite or NaN. The range check below
						// then fails and gives #NUM!. Results smaller than the least normal double
						// are returned as 0.
						double slope = sumProducts / sumSquaresX, intercept = meanY - slope * meanX, value = x * slope + intercept, magnitude = Math.Abs(value);
						if (magnitude <= 1.7976931348623157E+308) {
							if (magnitude >= 2.2250738585072014E-308) {
								return value;
							}
							return 0;
						}
					}
					((BondFunctions.ResultSink)xArgument).ᜁ(ref context, SpreadsheetGear.ValueError.Num);
					return 0;
				}
				((BondFunctions.ResultSink)xArgument).ᜁ(ref context, SpreadsheetGear.ValueError.Div0);
				return 0;
			}
			((BondFunctions.ResultSink)xArgument).ᜁ(ref context, SpreadsheetGear.ValueError.NA);
			return 0;
		}
	}

	internal sealed class FrequencyDistribution : BondFunctions.ArrayFormula {
		internal FrequencyDistribution(BondFunctions.ArgumentContext.FunctionDef definition, BondFunctions.ArgumentDescriptor[] arguments) : base(definition, (BondFunctions.FunctionFlags)16384, arguments, 252) {
		}

		/// <summary>
		/// Each call handles one value, and ᜐ picks the mode. While ᜐ is zero or more, the value is
		/// a bin bound and is inserted in sorted order. While it is negative, the value is a sample
		/// and the count of the bin it falls in goes up.
		/// </summary>
		internal override void AddSample(ref FormulaDecoder.ReferenceBuilder context, double value) {
			int high = context.evaluatedValue.ᜍ() - 1;
			int low = high - context.evaluatedValue.ᜏ + 1;
			int middle = (low + high) / 2;
			double[] bins = context.evaluatedValue.ᜌ();
			// Binary search over the ᜏ bounds that end at ᜍ() - 1. It finds the lowest bound that
			// is greater than or equal to the value. Bounds {1, 3, +inf}: 2 and 3 land on 3, and 4
			// lands on +inf. The +inf bound pushed by Tabulate means a match is always found.
			while (true) {
				if (low == high) {
					break;
				} else if (value > bins[middle]) {
					low = middle + 1;
				} else {
					if (middle == low || value > bins[middle - 1]) {
						break;
					}
					high = middle - 1;
				}
				middle = (low + high) / 2;
			}
			// A bin's count sits as far from the end of the count stack as its bound sits from the
			// end of the value stack. So a bound two from the end has its count at ᜊ() - 2.
			int tail = context.evaluatedValue.ᜍ() - middle;
			int countIndex = context.evaluatedValue.ᜊ() - tail;
			// Tabulate sets ᜐ to -1 before feeding the samples, so this branch only counts and
			// never changes the bounds.
			if (context.evaluatedValue.ᜐ < 0) {
				context.evaluatedValue.ᜉ()[countIndex]++;
				return;
			}
			// A value equal to an existing bound is not inserted, so duplicate bounds keep one
			// slot. ᜐ still advances below, so positions stay aligned with the order the bounds
			// were given.
			if (value < bins[middle]) {
				context.evaluatedValue.ᜆ();
				context.evaluatedValue.ᜅ(0);
				bins = context.evaluatedValue.ᜌ();
				ArrayHelper.CopyDoubleRange(bins, middle, bins, middle + 1, tail);
				bins[middle] = value;
				int[] counts = context.evaluatedValue.ᜉ();
				ArrayHelper.CopyIntRange(counts, countIndex, counts, countIndex + 1, tail);
				// In the bound phase the count slot holds the bound's original position, not a
				// count. Tabulate later uses it as the output row.
				counts[countIndex] = context.evaluatedValue.ᜐ;
				context.evaluatedValue.ᜏ++;
			}
			context.evaluatedValue.ᜐ++;
		}

		internal override void Flush(ref FormulaDecoder.ReferenceBuilder context) {
			this.AddSample(ref context, 0);
		}

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder context, BondFunctions.ArgumentRange target) {
			this.EvaluateOperands(ref context, target, false);
		}

		internal override void EvaluateDeferred(ref FormulaDecoder.ReferenceBuilder context, BondFunctions.ArgumentRange target) {
			this.EvaluateOperands(ref context, target, true);
		}

		internal override void Finish(ref FormulaDecoder.ReferenceBuilder context) {
			if (this.ᜂ(ref context, false)) {
				this.Tabulate(ref context, context.Values()[context.ResultIndex() - 1], context.Values()[context.ResultIndex()], this.gld());
				context.hqh();
			}
		}

		internal override void Register(FormulaDecoder decoder) {
			this.RegisterChildren(decoder, (BondFunctions.FunctionFlags)16384, this.gmk);
		}

		private void EvaluateOperands(ref FormulaDecoder.ReferenceBuilder context, BondFunctions.ArgumentRange target, bool asArray) {
			if (asArray) {
				gmk[0].Compile(ref context, target);
			} else {
				gmk[0].Evaluate(ref context, target);
			}
			context.hql();
			BondFunctions.ArgumentRange bins = context.ResultCell();
			if (asArray) {
				gmk[1].Compile(ref context, bins);
			} else {
				gmk[1].Evaluate(ref context, bins);
			}
			this.Tabulate(ref context, target, bins, asArray);
			context.hqh();
		}

		/// <summary>
		/// Every change made to the shared evaluatedValue frame is undone at the end. A failed
		/// operand returns before anything is saved, so there is nothing to restore on that path.
		/// </summary>
		private void Tabulate(ref FormulaDecoder.ReferenceBuilder context, BondFunctions.ArgumentRange target, BondFunctions.ArgumentRange bins, bool asArray) {
			if (context.HasError()) {
				target.ᜃ(context.Error());
				return;
			}
			context.evaluatedValue.ᜇ();
			// These six values are restored at the end, so an enclosing evaluation that uses the
			// same frame sees its state unchanged.
			BondFunctions.ArgumentDescriptor savedOwner = context.evaluatedValue.gey;
			BondFunctions.FrameStack.FrameKind savedKind = context.evaluatedValue.gfb;
			int savedValueEnd = context.evaluatedValue.ᜍ();
			int savedCountEnd = context.evaluatedValue.ᜊ();
			int savedBinCount = context.evaluatedValue.ᜏ;
			int savedSampleCount = context.evaluatedValue.ᜐ;
			context.evaluatedValue.gfb = BondFunctions.FrameStack.FrameKind.ᜀ;
			context.evaluatedValue.ᜏ = 1;
			context.evaluatedValue.ᜐ = 0;
			context.evaluatedValue.gey = this;
			// The +inf bound with a zero slot catches every value above the last given bound. Its
			// slot becomes the final output row further down.
			double infinity = double.PositiveInfinity;
			context.evaluatedValue.ᜁ(infinity);
			context.evaluatedValue.ᜅ(0);
			int rowCount = 0, columnCount = 0;
			bins.ᜀ(ref rowCount, ref columnCount);
			// A range with more than one row and more than one column is read cell by cell, row by
			// row, through a scratch cell. A single row or column goes through bins.ᜇ.
			if (rowCount > 1 && columnCount > 1) {
				context.hql();
				BondFunctions.ArgumentRange cell = context.ResultCell();
				for (int row = 0; row < rowCount; row++) {
					for (int column = 0; column < columnCount; column++) {
						bins.ᜀ(ref context, row, column, (BondFunctions.ResultSink)cell);
						cell.cga(ref context);
					}
				}
				context.hqh();
			} else {
				bins.ᜇ(ref context);
			}
			// With no bounds read, only +inf is present, so a bound of 0 is added. The result then
			// has two rows: values <= 0 and values > 0.
			if (context.evaluatedValue.ᜏ == 1) {
				this.Flush(ref context);
			}
			int sampleCount = context.evaluatedValue.ᜐ;
			int binCount = context.evaluatedValue.ᜏ;
			// One zero count is pushed per distinct bin, above the original-position slots. Slot i
			// + binCount holds the count for bin i.
			context.evaluatedValue.ᜃ(binCount);
			for (int i = 0; i < binCount; i++) {
				context.evaluatedValue.ᜅ(0);
			}
			// Switches AddSample into counting mode before the data values are fed in.
			context.evaluatedValue.ᜐ = -1;
			target.ᜇ(ref context);
			int[] indexes = context.evaluatedValue.ᜉ();
			// The +inf bin is written to the row after all given bounds, so the array has
			// sampleCount + 1 rows.
			indexes[savedCountEnd + binCount - 1] = sampleCount;
			if (asArray) {
				// Each distinct bin writes its count at the row of its first occurrence.
				RangeShape shape = target.GetCells(sampleCount + 1, 1);
				shape.ᜏ();
				for (int i = 0; i < binCount; i++) {
					shape.ᜀ(indexes[savedCountEnd + i], 0, (double)indexes[savedCountEnd + binCount + i]);
				}
			} else {
				// A single-value result is the count of the bin at original position 0, the first
				// bound given.
				for (int i = 0; i < binCount; i++) {
					if (indexes[savedCountEnd + i] == 0) {
						((BondFunctions.ResultSink)target).ᜁ((double)indexes[savedCountEnd + binCount + i]);
						break;
					}
				}
			}
			// The stacks are cut back to their saved ends, dropping the bounds and counts pushed
			// above.
			context.evaluatedValue.ᜈ(savedValueEnd);
			context.evaluatedValue.ᜇ(savedCountEnd);
			context.evaluatedValue.ᜏ = savedBinCount;
			context.evaluatedValue.ᜐ = savedSampleCount;
			context.evaluatedValue.gfb = savedKind;
			context.evaluatedValue.gey = savedOwner;
			context.evaluatedValue.ᜈ();
		}
	}

	internal sealed partial class FrequencyArrayFunction : BondFunctions.ArrayFormula {
		internal FrequencyArrayFunction(BondFunctions.ArgumentContext.FunctionDef definition, BondFunctions.ArgumentDescriptor[] arguments) : base(definition, arguments, 310) {
		}
	}
}
