using System;

namespace SpreadsheetGear.Windows.Forms {
	///<summary>Specifies which SpreadsheetGear property tabs to include in the RangeExplorer. Default for the RangeExplorerControl is All.</summary>
	[Flags()]
	public enum RangeExplorerCategoryFlags {
		///<summary>No property tabs are displayed.</summary>
		None = 0x00,
		///<summary>Alignment tab is displayed.</summary>
		Alignment = 0x01,
		///<summary>Borders tab is displayed.</summary>
		Borders = 0x02,
		///<summary>Font tab is displayed.</summary>
		Font = 0x04,
		///<summary>Interior tab is displayed.</summary>
		Interior = 0x08,
		///<summary>Number Format tab is displayed.</summary>
		NumberFormat = 0x10,
		///<summary>Protection tab is displayed.</summary>
		Protection = 0x20,
		///<summary>Hyperlink tab is displayed.</summary>
		Hyperlink = 0x40,
		///<summary>Validation tab is displayed.</summary>
		Validation = 0x80,
		///<summary>Format Conditions tab is displayed.</summary>
		FormatConditions = 0x100,
		///<summary>All tabs are displayed.</summary>
		All = 0x1ff
	};
}
