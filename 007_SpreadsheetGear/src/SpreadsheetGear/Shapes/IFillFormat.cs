using System;
using SpreadsheetGear.Themes;

namespace SpreadsheetGear.Shapes {
	///<summary>IFillFormat</summary>
	public interface IFillFormat {
		///<summary>The shape's background color.</summary>
		IColorFormat BackColor { get; }
		///<summary>The shape's foreground color.</summary>
		IColorFormat ForeColor { get; }
		///<summary>Returns the gradient's color type (how many colors, presets, etc). Read-only.</summary>
		GradientColorType GradientColorType { get; }
		///<summary>The current gradient angle expressed in degrees. Read-only.</summary>
		double GradientDegree { get; }
		///<summary>True if <EmWeb>GradientDegree</EmWeb> has been explicitly set and <EmWeb>GradientDegree</EmWeb> is in effect, false if it has not been set and may not be in effect.</summary>
		bool GradientDegreeDefined { get; }
		///<summary>Returns the <EmWeb>GradientStops</EmWeb> object that contains all of the information on the gradient stop of the shape's fill. Read-only.</summary>
		IGradientStops GradientStops { get; }
		///<summary>The style of the gradient (from center, vertical, horizontal, etc). Read-only.</summary>
		GradientStyle GradientStyle { get; }
		///<summary>Sets the fill's one-color gradient.</summary>
		///<param name="gradientStyle">Determines the direction of the gradient.</param>
		///<param name="degree">Determines the gradient's lightness.</param>
		void OneColorGradient(GradientStyle gradientStyle, double degree);
		///<summary>Sets the fill's <EmWeb>PresetGradient</EmWeb>.</summary>
		///<param name="gradientStyle">Determines the direction of the gradient.</param>
		///<param name="presetGradientType">Determines the preset colorization of the gradient.</param>
		void PresetGradient(GradientStyle gradientStyle, PresetGradientType presetGradientType);
		///<summary>Returns the shape's preset gradient type. Read-only.</summary>
		PresetGradientType PresetGradientType { get; }
		///<summary>Sets the fill's <EmWeb>SolidColor</EmWeb>.</summary>
		void Solid();
		///<summary>Determines how the object is filled (solid, gradient, etc). Read-only.</summary>
		FillType Type { get; }
		///<summary>True if the fill type has been defined and set. Read-only.</summary>
		bool TypeDefined { get; }
		///<summary>Specifies the degree of transparency of a fill as a value from 0 (opaque) to 1.0 (clear).</summary>
		double Transparency { get; set; }
		///<summary>True if the transparency has been defined and set. Read-only.</summary>
		bool TransparencyDefined { get; }
		///<summary>Sets the fill's <EmWeb>TwoColorGradient</EmWeb>.</summary>
		///<param name="gradientStyle">Determines the direction of the gradient.</param>
		void TwoColorGradient(GradientStyle gradientStyle);
		///<summary>True if the shape should be visible, false otherwise.</summary>
		bool Visible { get; set; }
		///<summary>True if <EmWeb>Visible</EmWeb> has been explicitly set and <EmWeb>Visible</EmWeb> is in effect, false if it has not been set and may not be in effect.</summary>
		bool VisibleDefined { get; }
	};
}
