namespace SpreadsheetGear.Themes {
	///<summary>Font Language Index corresponding to an OOXML Theme Font</summary>
	public enum FontLanguageIndex {
		///<summary>Western character based fonts</summary>
		Latin = 1,
		///<summary>East Asian character based fonts</summary>
		EastAsian = 2,
		///<summary>Complex script character based fonts</summary>
		ComplexScript = 3
	};
}
