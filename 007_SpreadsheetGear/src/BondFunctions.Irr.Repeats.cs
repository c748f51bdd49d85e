using System;
using System.Data;
using SpreadsheetGear;

internal partial class BondFunctions
{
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

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			((ResultSink)A_1).ᜁ(ProportionalChange.ComputeRate(ref A_0, this.gms.GetDouble(ref A_0), this.ᜁ.GetDouble(ref A_0), this.ᜂ.GetDouble(ref A_0), this.ᜃ.GetDouble(ref A_0)));
		}

		internal override void EvaluateAt(ref FormulaDecoder.ReferenceBuilder A_0, int A_1, ResultSink A_2)
		{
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
		/// Returns A_4 * A_1 * (A_2 / A_3 - 1). Example: A_1 = 2, A_2 = 150, A_3 = 100, A_4 = 1
		/// gives 2 * 0.5 = 1.
		/// </summary>
		private static double ComputeRate(ref FormulaDecoder.ReferenceBuilder A_0, double A_1, double A_2, double A_3, double A_4)
		{
			double num = A_4 * A_1 * (A_2 / A_3 - 1.0);
			double num2 = Math.Abs(num);
			// This test catches both infinity and NaN. A zero A_3 reports #DIV/0! even when A_1 or
			// A_4 is 0, since 0 times infinity is NaN; any other overflow reports #NUM!.
			if (!(num2 <= double.MaxValue))
			{
				A_0.Error((A_3 != 0.0) ? ValueError.Num : ValueError.Div0);
				return 0.0;
			}
			// Magnitudes below the least normal double become 0.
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

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			if (A_0.IsOk())
			{
				this.gmn.ᢱ(ref A_0, A_1);
				// The error state is read before ᜮ() runs, so an error while evaluating the
				// argument makes the result false.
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

		internal override void EvaluateWithArgs(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1, ResultSink A_2)
		{
			A_2.ᜃ(A_1.ᜍ() && A_0.IsOk());
			A_0.ᜮ();
		}

		internal override void EvaluateInto(ref FormulaDecoder.ReferenceBuilder A_0, ref BiffSheet.CellResult A_1)
		{
			A_0.ᜀ(ref A_1, this.EvaluateBool(ref A_0));
		}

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
		/// This writes only when the test holds; nothing is written for false.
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

		internal override bool ToBoolean(int A_0)
		{
			return false;
		}
	}

	internal sealed class ErrorTypeTest : SingleArgFormula
	{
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
			RangeState value = A_1.ᜀ(ref A_0, out valueError, false);
			A_0.ᜮ();
			A_2.ᜃ(this.Matches(value, valueError));
		}

		internal override void EvaluateInto(ref FormulaDecoder.ReferenceBuilder A_0, ref BiffSheet.CellResult A_1)
		{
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

		/// <summary>
		/// This writes only when the test holds; nothing is written for false.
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
		/// Case 126 is case 3 with #N/A excluded, and case 190 is the negation of the default. Case
		/// 2 looks only at the error, not at the state.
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
			// Codes 115 and 208 cut with ᜋ, and all other codes cut with ᜌ.
			this.isDoubled = (A_2 == 115 || A_2 == 208);
		}

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			this.EvaluateList(ref A_0, ref A_1.gkc);
			A_1.gkm();
		}

		internal override void EvaluateAt(ref FormulaDecoder.ReferenceBuilder A_0, int A_1, ResultSink A_2)
		{
			ArgumentRange by = A_0.Values()[A_1];
			by.EvaluateSteps(ref A_0);
			// A_2 receives by's list unless both are the same object; truncation then acts on A_2.
			if ((object)by != (object)A_2)
			{
				A_2.ᜂ(ref by.gkc);
			}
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
			// The count defaults to 1 and is held to the range 0..int.MaxValue.
			int value = (this.ᜍ() == 2) ? this.gmk[1].GetIntRange(ref A_0, 0, int.MaxValue) : 1;
			this.Truncate(ref A_1, value);
		}

		internal override void RegisterFunction(FormulaDecoder A_0)
		{
			this.RegisterChildren(A_0, (FunctionFlags)16640, this.gmk);
		}

		private void Truncate(ref EvalState A_0, int A_1)
		{
			// Nothing is done when the count already covers the whole list.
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

		internal override void Evaluate(ref FormulaDecoder.ReferenceBuilder A_0, ArgumentRange A_1)
		{
			// The result is ᜆ() of the evaluated list, the same length that TruncateList compares
			// its count with.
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
			// One argument goes through hpr, as in UnaryMath; two arguments go through ᜆ.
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
		/// Requires 0 &lt; A_1 &lt; 1 and A_3 &gt; 0, otherwise #NUM!. Returns exp(z * A_3 + A_2),
		/// where z is the standard normal quantile of A_1. Example: A_1 = 0.5 gives z = 0, so the
		/// result is exp(A_2), and A_2 = 0 gives 1.
		/// </summary>
		internal static double ComputeExp(ref FormulaDecoder.ReferenceBuilder A_0, double A_1, double A_2, double A_3)
		{
			if (A_1 > 0.0 && A_1 < 1.0 && A_3 > 0.0)
			{
				double num = Math.Exp(NormalDistribution.NormalInverseCdf(A_1) * A_3 + A_2);
				double num2 = Math.Abs(num);
				// Overflow falls through to #NUM!, and results below the least normal double
				// become 0.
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
