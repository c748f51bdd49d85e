using System;

namespace SpreadsheetGear.Windows.Forms {
	///<summary>Specifies which SpreadsheetGear property tabs to include in the ChartExplorer. Default for the ChartExplorerControl is All.</summary>
	[Flags()]
	public enum ChartExplorerCategoryFlags {
		///<summary>No property tabs are displayed.</summary>
		None = 0x00,
		///<summary>Format Axes tab is displayed.</summary>
		Axes = 0x01,
		///<summary>Chart Data tab is displayed.</summary>
		ChartData = 0x02,
		///<summary>Format Legend tab is displayed.</summary>
		Legend = 0x04,
		///<summary>Select Series tab is displayed.</summary>
		SeriesCollection = 0x08,
 		///<summary>Format Chart Area tab is displayed.</summary>
		ChartArea = 0x10,
		///<summary>Format Chart Title tab is displayed.</summary>
		ChartTitle = 0x20,
		///<summary>Format Plot Area tab is displayed.</summary>
		PlotArea = 0x40,
		///<summary>Page Setup tab is displayed.</summary>
		PageSetup = 0x80,
		///<summary>All tabs are displayed.</summary>
		All = 0xff
	};
}
