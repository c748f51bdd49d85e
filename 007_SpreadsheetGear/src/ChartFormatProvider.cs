using SpreadsheetGear.Charts;

/// <summary>
/// A chart element as the format panels and the chart explorer name it (ChartElementId and, for the
/// elements of an axis, a series or a trendline, that item): the chart part IChartObjectTarget finds
/// again in whichever chart it is given.
/// </summary>
internal class ChartFormatProvider : IChartObjectTarget
{
	/// <summary>
	/// An element the chart has once: its area, plot area, legend or title.
	/// </summary>
	internal static ChartFormatProvider Create(ChartElementId element)
	{
		ChartFormatProvider provider = new ChartFormatProvider();
		provider.ResetTo(ToItemKind(element));
		return provider;
	}

	/// <summary>
	/// An element of the given axis (IAxis), series (ISeries) or trendline (ITrendline).
	/// </summary>
	internal static ChartFormatProvider Create(ChartElementId element, object item)
	{
		ChartFormatProvider provider = new ChartFormatProvider();
		ItemKind kind = ToItemKind(element);
		if (item is IAxis)
			provider.InitializeForAxis(kind, (IAxis)item);
		else if (item is ISeries)
			provider.InitializeForSeries(kind, (ISeries)item);
		else if (item is ITrendline)
			provider.InitializeForTrendline(kind, (ITrendline)item);
		else
			provider.ResetTo(kind);
		return provider;
	}

	private static ItemKind ToItemKind(ChartElementId element)
	{
		switch (element)
		{
			case ChartElementId.Axis: return ItemKind.Item1;
			case ChartElementId.AxisTitle: return ItemKind.Item2;
			case ChartElementId.ChartArea: return ItemKind.Item3;
			case ChartElementId.ChartTitle: return ItemKind.Item4;
			case ChartElementId.DownBars: return ItemKind.Item7;
			case ChartElementId.DropLines: return ItemKind.Item8;
			case ChartElementId.ErrorBarsX: return ItemKind.Item9;
			case ChartElementId.ErrorBarsY: return ItemKind.Item10;
			case ChartElementId.MajorGridlines: return ItemKind.Item12;
			case ChartElementId.MinorGridlines: return ItemKind.Item13;
			case ChartElementId.HighLowLines: return ItemKind.Item14;
			case ChartElementId.Legend: return ItemKind.Item16;
			case ChartElementId.PlotArea: return ItemKind.Item19;
			case ChartElementId.RadarAxisLabels: return ItemKind.Item21;
			case ChartElementId.Series: return ItemKind.Item22;
			case ChartElementId.Trendline: return ItemKind.Item24;
			case ChartElementId.UpBars: return ItemKind.Item26;
		}
		return ItemKind.Item0;
	}
}
