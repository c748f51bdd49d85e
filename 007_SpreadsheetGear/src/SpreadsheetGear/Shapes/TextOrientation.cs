namespace SpreadsheetGear.Shapes {
	///<summary>Specifies the orientation of text in a shape.</summary>
	public enum TextOrientation {
		///<summary>More than one orientation is applied.</summary>
		Mixed = -1,
		///<summary>Horizontal text.</summary>
		Horizontal = 0,
		///<summary>Vertical text for East Asian languages.</summary>
		VerticalFarEast = 1,
		///<summary>Text rotated upward.</summary>
		Upward = 2,
		///<summary>Text rotated downward.</summary>
		Downward = 3,
		///<summary>Horizontal text rotated for East Asian languages.</summary>
		HorizontalRotatedFarEast = 4,
		///<summary>Vertical text.</summary>
		Vertical = 5,
	};
}
