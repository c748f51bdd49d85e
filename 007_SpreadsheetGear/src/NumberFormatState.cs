/// <summary>
/// The number format a number format command writes, kept until the command runs.
/// </summary>
internal static class NumberFormatState
{
	/// <summary>
	/// Only a format that was set is written; without one the cells keep theirs. A chart element
	/// may instead be linked to (or unlinked from) its source's format.
	/// </summary>
	internal class NumberFormatOptions
	{
		private string numberFormat;
		private bool linkedCellSet;
		private bool linkedCell;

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

		internal bool HasLinkedCell()
		{
			return linkedCellSet;
		}

		internal bool GetLinkedCell()
		{
			return linkedCell;
		}

		internal void SetLinkedCell(bool value)
		{
			linkedCell = value;
			linkedCellSet = true;
		}
	}
}
