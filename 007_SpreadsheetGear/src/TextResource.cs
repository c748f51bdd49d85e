using System;
using SpreadsheetGear.Charts;

/// <summary>
/// Fixed texts and tables of the drawing code: the names of chart elements shown for a chart's
/// selection, the marker symbols automatic series cycle through, and the check of a chart
/// element's position.
/// </summary>
internal static class TextResource
{
	private static readonly string[] ElementNames = new string[]
	{
		"Chart Area", "Plot Area", "Legend", "Chart Title", "Axis", "Axis Title", "Major Gridlines",
		"Minor Gridlines", "Series", "Trendline", "X Error Bars", "Y Error Bars", "Drop Lines",
		"High-Low Lines", "Up Bars", "Down Bars", "Radar Axis Labels"
	};

	/// <summary>
	/// The marker symbols of automatic series, by series colour index.
	/// </summary>
	internal static readonly MarkerStyle[] ស = new MarkerStyle[]
	{
		MarkerStyle.Diamond, MarkerStyle.Square, MarkerStyle.Triangle, MarkerStyle.X, MarkerStyle.Star,
		MarkerStyle.Circle, MarkerStyle.Plus
	};

	/// <summary>
	/// The name of a chart element (a ChartElementId); an unknown id gives an empty text.
	/// </summary>
	internal static string GetString(int id)
	{
		return id >= 0 && id < ElementNames.Length ? ElementNames[id] : "";
	}

	/// <summary>
	/// Only Automatic and Custom are positions an element can be given.
	/// </summary>
	internal static void ᜀ(ChartElementPosition value)
	{
		if (value != ChartElementPosition.Automatic && value != ChartElementPosition.Custom)
		{
			throw new ArgumentOutOfRangeException("value");
		}
	}
}
