namespace SpreadsheetGear.Shapes {
	///<summary>Specifies the <EmWeb>Shape.FormControlType</EmWeb> enumeration.</summary>
	public enum FormControlType {
		///<summary>Not a form control.</summary>
		None,
		///<summary>Button control.</summary>
		ButtonControl,
		///<summary>Check-box control.</summary>
		CheckBox,
		///<summary>Combo-box control.</summary>
		DropDown,
		///<summary>Edit-box control.</summary>
		EditBox,
		///<summary>Group-box control.</summary>
		GroupBox,
		///<summary>Static text box.</summary>
		Label,
		///<summary>List box control.</summary>
		ListBox,
		///<summary>Option button control.</summary>
		OptionButton,
		///<summary>Scroll bar control.</summary>
		ScrollBar,
		///<summary>Spinner control.</summary>
		Spinner,
	};
}
