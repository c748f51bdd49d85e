/// <summary>
/// The two reads goal seek makes on its target cell.
/// </summary>
internal partial class Worksheet2
{
	internal partial class RangeImpl
	{
		/// <summary>
		/// The value as a number; 0 when the cell holds no number (text, an error, nothing).
		/// </summary>
		internal double GetValueAsDouble()
		{
			object value = Value;
			return value is double ? (double)value : 0.0;
		}

		/// <summary>
		/// True when the cell holds a formula whose result is a number.
		/// </summary>
		internal bool IsValidNumber()
		{
			return HasFormula && Value is double;
		}
	}
}
