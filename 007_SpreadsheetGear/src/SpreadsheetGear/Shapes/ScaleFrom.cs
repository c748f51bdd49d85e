namespace SpreadsheetGear.Shapes {
	///<summary>Specifies how the shape scales.</summary>
	public enum ScaleFrom {
		///<summary>The shape is resized from the top left corner.</summary>
		TopLeft,
		///<summary>The shape is resized from its middle.</summary>
		Middle,
		///<summary>The shape is resized from the bottom right corner.</summary>
		BottomRight,
	};
}
