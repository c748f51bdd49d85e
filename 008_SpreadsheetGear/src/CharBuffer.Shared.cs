using System;

/// <summary>
/// A text cell's value (a slot of a column's Shared run) as the column store compares it: text
/// sorts after numbers and before booleans.
/// </summary>
internal partial struct CharBuffer
{
	/// <summary>0 for empty text (which an empty lookup target matches), else 1.</summary>
	internal int Compare()
	{
		return this.Length() == 0 ? 0 : 1;
	}

	internal bool Matches(CalcEngine owner, ref CalculationEngine.EvalState state, ref CalculationEngine.CriteriaMatcher criteria)
	{
		return criteria.MatchesValue(ref state, ref this);
	}

	internal int EvaluateCriteriaDouble(ref CalculationEngine.EvalState state)
	{
		return BondFunctions.Operand.KeyOf(ref this);
	}

	internal int CompareTo(ref CalculationEngine.EvalState state, bool value)
	{
		return -1;
	}

	internal int CompareDouble(ref CalculationEngine.EvalState state, ref double value)
	{
		return 1;
	}
}
