namespace SpreadsheetGear.Shapes {
	///<summary>GradientColorType</summary>
	public enum GradientColorType {
		///<summary>Returned when the <EmWeb>ColorType</EmWeb> property value is inconsistent; that is, the object consists of more than one color type.</summary>
		Mixed = -2,
		///<summary>One color is used in the gradient.</summary>
		OneColor = 1,
		///<summary>Two colors are used in the gradient.</summary>
		TwoColors = 2,
		///<summary>User may select one of several preset colors.</summary>
		PresetColors = 3,
		///<summary>More than two colors are used in the gradient.</summary>
		MultiColor = 4,
	};
}
