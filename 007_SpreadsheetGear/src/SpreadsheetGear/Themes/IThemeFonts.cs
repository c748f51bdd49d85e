namespace SpreadsheetGear.Themes {
	///<summary>IThemeFonts</summary>
	public interface IThemeFonts {
		///<summary>int Count</summary>
		int Count { get; }
	};
}
