using System;

namespace SpreadsheetGear.Windows.Forms {
	///<summary>RangeLocationFlags.</summary>
	[Flags()]
	public enum RangeLocationFlags {
		///<summary>None</summary>
		None = 0x00,
		///<summary>Pane1</summary>
		Pane1 = 0x00,
		///<summary>Pane2</summary>
		Pane2 = 0x01,
		///<summary>Pane3</summary>
		Pane3 = 0x02,
		///<summary>Pane4</summary>
		Pane4 = 0x03,
		///<summary>Headers</summary>
		Headers = 0x04,
		///<summary>Outlines</summary>
		Outlines = 0x08
	};
}
