using System.Drawing;
using SpreadsheetGear.Themes;

namespace SpreadsheetGear.Shapes {
	///<summary>IColorFormat</summary>
	public interface IColorFormat {
		///<summary>The RGB value of the color specified.</summary>
		Color RGB { get; set; }
		///<summary>True if the color has been explicitly specified via RGB, false if RGB should be ignored.</summary>
		bool RGBDefined { get; }
		///<summary>Specifies color to use in OOXML (Excel 2007 and later) format.</summary>
		///<remarks>
		///<para>This value may be specified as either a scheme index or a palette index in OOXML format.</para>
		///<para>Scheme index values do not exist in older formats and specifying a shape in this color may
		///produce undesired results.</para>
		///</remarks> 
		int SchemeColor { get; set; }
		///<summary>True if the <EmWeb>SchemeColor</EmWeb> property has been explicitly defined and as such is in effect.</summary>
		bool SchemeColorDefined { get; }
		///<summary>
		///<para>Use this property to specify lighter or darker colors for autoshapes.</para>
		///<para>The value must be from -1 through 1, where -1 is the darkest shade and 1 is the lightest tint.</para>
		///</summary>
		double TintAndShade { get; set; }
		///<summary>The theme color for a shape associated with a theme.</summary>
		ColorSchemeIndex ThemeColor { get; set; }
	};
}
