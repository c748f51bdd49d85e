namespace SpreadsheetGear.Themes {
	///<summary>Specifies how to change a run of text to use a specific Theme font</summary>
	public enum ThemeFont {
		///<summary>No Theme Font to be applied</summary>	
		None,
		///<summary>Change the text to use the Theme's major font for the specified FontLanguageIndex</summary>
		Major,
		///<summary>Change the text to use the Theme's minor font for the specified FontLanguageIndex</summary>
		Minor
	}
}
