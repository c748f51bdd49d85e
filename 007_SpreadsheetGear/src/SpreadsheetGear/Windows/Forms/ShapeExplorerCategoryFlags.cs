using System;

namespace SpreadsheetGear.Windows.Forms {
	///<summary>Specifies which SpreadsheetGear property tabs to include in the ShapeExplorer.</summary>
	[Flags()]
	public enum ShapeExplorerCategoryFlags {
		///<summary>No property tabs are displayed.</summary>
		None = 0x00,
		///<summary>Shape Alignment tab is displayed.</summary>
		Alignment = 0x01,
		///<summary>AutoShape Type tab is displayed.</summary>
		AutoShape = 0x02,
		///<summary>Control tab is displayed.</summary>
		Control = 0x04,
		///<summary>Shape Fill tab is displayed.</summary>
		Fill = 0x08,
		///<summary>Shape Font tab is displayed.</summary>
		Font = 0x10,
		///<summary>Line tab is displayed.</summary>
		Line = 0x20,
		///<summary>Shape Protection tab is displayed.</summary>
		Protection = 0x40,
		///<summary>All tabs are displayed.</summary>
		All = 0x7f
	};
}
