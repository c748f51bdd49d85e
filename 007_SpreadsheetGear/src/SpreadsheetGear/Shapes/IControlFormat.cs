namespace SpreadsheetGear.Shapes {
	///<summary>IControlFormat</summary>
	public interface IControlFormat {
		///<summary>Returns or sets the number of lines in the drop-down list area of the spreadsheet.</summary>
		int DropDownLines { get; set; }
		///<summary>Returns or sets the amount by which the <EmWeb>Value</EmWeb> property is incremented or decremented when a large change is made to the control by clicking on either side of the scroll box with the mouse button.</summary>
		double LargeChange { get; set; }
		///<summary>Returns or sets the sheet cell linked to a check box, an option button, a drop-down box, a list box, a scroll bar, or a spinner.</summary>
		string LinkedCell { get; set; }
		///<summary>Returns an array of strings containing the items in the list box or combo box list.</summary>
		string[] List { get; }
		///<summary>Returns or sets the index of the selected item in a list box or combo box.</summary>
		int ListIndex { get; set; }
		///<summary>Returns the number of items in the list portion of a list box or combo box control.</summary>
		int ListCount { get; }
		///<summary>Returns or sets the range of cells displayed in the list portion of a list box or combo box control.</summary>
		string ListFillRange { get; set; }
		///<summary>Returns or sets the maximum value for a scroll bar, a spinner or a scroll box.</summary>
		double Max { get; set; }
		///<summary>Returns or sets the minimum value for a scroll bar, a spinner or a scroll box.</summary>
		double Min { get; set; }
		///<summary>Returns or sets the amount by which the <EmWeb>Value</EmWeb> property is incremented or decremented when a small change is made to the value by clicking one of the arrow buttons, or by pressing Up Arrow , Down Arrow , Page Up , Page Down, Left Arrow or Right Arrow .</summary>
		double SmallChange { get; set; }
		///<summary>Returns or sets the current value for a spinner, a scroll box, a check box, or an option button.</summary>
		double Value { get; set; }
		///<summary>Adds an item to the end of the list portion of a list box or combo box.</summary>
		///<param name="text">The text of the item to add.</param>
		void AddItem(string text);
		///<summary>Adds an item at the specified location of the list portion of a list box or combo box.</summary>
		///<param name="text">The text of the item to add.</param>
		///<param name="index">The zero-based index of the item to add.</param>
		void AddItem(string text, int index);
		///<summary>Removes all items from the list portion of a list box or combo box.</summary>
		void RemoveAllItems();
		///<summary>Removes a specified number of items from the list portion of a list box or combo box.</summary>
		///<param name="index">The zero-based index of the item to remove.</param>
		///<param name="count">The number of items to remove starting at <Param>index</Param>.</param>
		void RemoveItem(int index, int count);
	};
}
