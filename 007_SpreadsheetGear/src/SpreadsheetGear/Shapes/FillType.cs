namespace SpreadsheetGear.Shapes {
	///<summary>Specifies the fill type.</summary>
	public enum FillType {
		///<summary>Blends two or more colors together.</summary>
		Gradient,
		///<summary>The object has multiple fill types.</summary>
		Mixed,
		///<summary>Fills with a pattern (such as stripes, hatch marks, or some other geometric, textured or organized pattern).</summary>
		Patterned,
		///<summary>Displays a picture as the fill for the specified object.</summary>
		Picture,
		///<summary>Display the fill as a solid color.</summary>
		Solid,
		///<summary>The fill is a graphic similar to a texture.</summary>
		Textured,
	};
}
