/*
 * Wraps a chart and, on each CreateElement call, builds a new ChartView initialized with the given
 * host context.
 */
using SpreadsheetGear.Charts;

#region ChartAdapter

internal class ChartAdapter : ChartElementBase
{
	internal ChartAdapter(IChart chart)
		: base(chart)
	{
	}

	internal override ChartElement CreateElement(ChartHostContext context)
	{
		var view = new ChartView();
		view.Initialize(context, false, false);
		return view;
	}
}

#endregion
