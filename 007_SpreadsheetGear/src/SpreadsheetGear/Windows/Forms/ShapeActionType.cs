namespace SpreadsheetGear.Windows.Forms {
	///<summary>Indicates the action which has been taken on the Shape object in the Workbook.</summary>
	public enum ShapeActionType {
		///<summary>Shape CheckBox.CheckState has changed.</summary>
		CheckStateChanged,
		///<summary>Shape object has been clicked.</summary>
		Click,
		///<summary>Shape object has been double clicked.</summary>
		DoubleClick,
		///<summary>Shape ListBox or DropDown has selected another item.</summary>
		SelectedIndexChanged,
		///<summary>Shape EditBox has changed.</summary>
		TextChanged,
		///<summary>Shape ScrollBar or Spinner has changed value.</summary>
		ValueChanged
	};
}
