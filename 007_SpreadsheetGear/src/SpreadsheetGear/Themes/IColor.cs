using System.Drawing;

namespace SpreadsheetGear.Themes {
	///<summary>IColor</summary>
	public interface IColor {
		///<summary>RGB</summary>
		Color RGB { get; }
		///<summary>ColorSchemeIndex</summary>
		ColorSchemeIndex ColorSchemeIndex { get; }
	};
}
