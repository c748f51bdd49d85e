/// <summary>
/// The number format a number format command writes, kept until the command runs.
/// </summary>
internal static class NumberFormatState
{
	/// <summary>
	/// Only a format that was set is written; without one the cells keep theirs.
	/// </summary>
	internal class NumberFormatOptions
	{
		private string numberFormat;

		internal string CommandName()
		{
			return "Number Format";
		}

		internal bool HasNumberFormat()
		{
			return numberFormat != null;
		}

		internal string GetNumberFormat()
		{
			return numberFormat;
		}

		internal void SetNumberFormat(string value)
		{
			numberFormat = value;
		}
	}
}
