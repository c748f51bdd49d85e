namespace SpreadsheetGear.Shapes {
	///<summary>Specifies the gradient style</summary>
	public enum GradientStyle {
		///<summary>Diagonal down gradient from the upper right</summary>
		DiagonalDownFromUpperRight = 1,
		///<summary>Diagonal down gradient from the lower left</summary>
		DiagonalDownFromLowerLeft = 257,
		///<summary>Diagonal down gradient from the corners</summary>
		DiagonalDownFromCorners = 513,
		///<summary>Diagonal down gradient from the middle</summary>
		DiagonalDownFromMiddle = 769,
		///<summary>Diagonal up gradient from the upper left</summary>
		DiagonalUpFromUpperLeft = 2,
		///<summary>Diagonal up gradient from the lower right</summary>
		DiagonalUpFromLowerRight = 258,
		///<summary>Diagonal up gradient from the corners</summary>
		DiagonalUpFromCorners = 514,
		///<summary>Diagonal up gradient from the middle</summary>
		DiagonalUpFromMiddle = 770,
		///<summary>Gradient from the center out</summary>
		FromCenter = 3,
		///<summary>Gradient from the center out, inverted</summary>
		FromCenterInverted = 259,
		///<summary>Gradient from the upper left corner</summary>
		FromCornerUpperLeft = 36,
		///<summary>Gradient from the upper right corner</summary>
		FromCornerUpperRight = 68,
		///<summary>Gradient from the lower left corner</summary>
		FromCornerLowerLeft = 100,
		///<summary>Gradient from the lower right corner</summary>
		FromCornerLowerRight = 132,
		///<summary>Horizontal gradient from the top</summary>
		HorizontalFromTop = 5,
		///<summary>Horizontal gradient from the bottom</summary>
		HorizontalFromBottom = 261,
		///<summary>Horizontal gradient from the edges</summary>
		HorizontalFromEdges = 517,
		///<summary>Horizontal gradient from the middle</summary>
		HorizontalFromMiddle = 773,
		///<summary>Vertical gradient from the left</summary>
		VerticalFromLeft = 6,
		///<summary>Vertical gradient from the right</summary>
		VerticalFromRight = 262,
		///<summary>Vertical gradient from the edges</summary>
		VerticalFromEdges = 518,
		///<summary>Vertical gradient from the middle</summary>
		VerticalFromMiddle = 774,
		///<summary>Indicates that more than one gradient style is applied</summary>
		Mixed = -2,
	};
}
