/// <summary>
/// What a chart format command writes to a chart element: the format whose line and fill the
/// element takes; without one the element keeps its own.
/// </summary>
internal class BorderFormats
{
	internal class BorderFormatOptions
	{
		private SpreadsheetGear.Charts.IChartFormat format;

		internal string DisplayName
		{
			get { return "Format"; }
		}

		internal bool HasChanges
		{
			get { return format != null; }
		}

		internal SpreadsheetGear.Charts.IChartFormat Format
		{
			get { return format; }
			set { format = value; }
		}
	}
}
