namespace SpreadsheetGear.Themes {
	///<summary>IThemeFont</summary>
	public interface IThemeFont {
		///<summary>string Name</summary>
		string Name { get; }
	};
}
