namespace SpreadsheetGear.Themes {
	///<summary>IColorScheme</summary>
	public interface IColorScheme {
		///<summary>Returns the color at the specified color scheme index.</summary>
		IColor this[ColorSchemeIndex index] { get; }
		///<summary>int Count</summary>
		int Count { get; }
	};
}
