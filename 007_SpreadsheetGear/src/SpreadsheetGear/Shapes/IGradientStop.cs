using System.Drawing;
using SpreadsheetGear.Themes;

namespace SpreadsheetGear.Shapes {
	///<summary>IGradientStop.</summary>
	public interface IGradientStop {

		///<summary>Returns the gradient stop's color.</summary>
		IColorFormat Color { get; }

		///<summary>Specifies where the gradient stop's color will be.</summary>
		float Position { get; set; }

		///<summary>Specifies the transparency for the gradient stop's color.</summary>
		float Transparency { get; set; }
	};
}
