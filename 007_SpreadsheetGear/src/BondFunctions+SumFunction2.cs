internal partial class BondFunctions
{
	/// <summary>
	/// Applies one argument in stages: Begin evaluates it into the range and calls ᜐ and gkh, Step
	/// re-evaluates and folds it in, and Finish folds into builder.ᜌ() when ᜂ allows.
	/// </summary>
	internal sealed class SumFunction2 : SingleArgFormula
	{
		internal SumFunction2(ArgumentContext.FunctionDef function, ArgumentDescriptor argument)
			: base(function, FunctionFlags.ᜏ, argument)
		{
		}

		internal override int FunctionCode()
		{
			return 83;
		}

		internal override void Begin(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange result)
		{
			gmn.ᢱ(ref builder, result);
			result.ᜐ(ref builder);
			result.gkh();
		}

		internal override void Step(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange result)
		{
			gmn.ᢴ(ref builder, result);
			this.AccumulateOne(ref builder, result);
			// gkh() runs again after a step only when ᜡ() is true.
			if (this.ᜡ())
			{
				result.gkh();
			}
		}

		internal override void Finish(ref FormulaDecoder.ReferenceBuilder builder)
		{
			if (this.ᜂ(ref builder, false))
			{
				this.AccumulateOne(ref builder, builder.ᜌ());
			}
		}

		internal override void Prepare(FormulaDecoder decoder)
		{
			this.ᜀ(decoder, (FunctionFlags)(ushort)16384, gmn);
		}

		private void AccumulateOne(ref FormulaDecoder.ReferenceBuilder builder, ArgumentRange result)
		{
			// Nothing happens unless builder.hpv() is true; hql() runs before builder.ᜌ() is read
			// and hqh() after ApplyTarget returns.
			if (builder.hpv())
			{
				builder.hql();
				result.ApplyTarget(ref builder, builder.ᜌ());
				builder.hqh();
			}
		}
	}
}
