internal partial class BondFunctions
{
	internal partial class PassThroughFunction : FunctionBase
	{
		/// <summary>
		/// Applies ᜄ to the value, then writes it into state through the builder.
		/// </summary>
		private void Store(ref global::FormulaDecoder.ReferenceBuilder builder, Complex value, ref EvalState state)
		{
			value.ᜄ(value);
			value.ᜀ(ref builder, ref state);
		}
	}
}
