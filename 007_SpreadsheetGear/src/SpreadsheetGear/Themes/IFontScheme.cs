namespace SpreadsheetGear.Themes {
	///<summary>IFontScheme</summary>
	public interface IFontScheme {
		///<summary>IThemeFonts MajorFont</summary>
		IThemeFonts MajorFont { get; }
		///<summary>IThemeFonts MinorFont</summary>
		IThemeFonts MinorFont { get; }
	};
}
