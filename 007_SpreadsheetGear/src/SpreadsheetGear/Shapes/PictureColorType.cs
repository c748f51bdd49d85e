namespace SpreadsheetGear.Shapes {
	///<summary>Specifies how much color a picture should contain.</summary>
	public enum PictureColorType {
		///<summary>
		///<para>Automatic</para>
		///<para>Automatically adjust the picture's color.</para>
		///</summary>
		Automatic,
		///<summary>
		///<para>Black and White</para>
		///<para>Turn the picture's colors to Black and White.</para>
		///</summary>
		BlackAndWhite,
		///<summary>
		///<para>Greyscale</para>
		///<para>Turn the picture's colors to Greyscale.</para>
		///</summary>
		Grayscale,
		///<summary>
		///<para>Mixed</para>
		///<para>Excel sometimes has Mixed for hidden functionality. You may ignore.</para>
		///</summary>
		Mixed,
		///<summary>
		///<para>Watermark</para>
		///<para>Turn the picture into a Watermark.</para>
		///</summary>
		Watermark
	}
}
