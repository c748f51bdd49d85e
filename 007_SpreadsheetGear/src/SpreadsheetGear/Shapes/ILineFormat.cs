using SpreadsheetGear.Themes;

namespace SpreadsheetGear.Shapes {
	///<summary>ILineFormat.</summary>
	public interface ILineFormat {

		///<summary>Returns the color of the background area of the dashed lines for a line.</summary>
		IColorFormat BackColor { get; }

		///<summary>Determines the dash style of the line.</summary>
		LineDashStyle DashStyle { get; set; }

		///<summary>Returns the foreground color of the dashed lines for a line.</summary>
		IColorFormat ForeColor { get; }

		///<summary>Returns or sets the degree of transparency in the fill as a value from 0.0 (opaque) through 1.0 (clear).</summary>
		double Transparency { get; set; }

		///<summary>True if <EmWeb>Transparency</EmWeb> has been explicitly set and <EmWeb>Transparency</EmWeb> is in effect, false if it has not been set and may not be in effect.</summary>
		bool TransparencyDefined { get; }

		///<summary>True if the border should be visible, false otherwise.</summary>
		bool Visible { get; set; }
		
		///<summary>True if <EmWeb>Visible</EmWeb> has been explicitly set and <EmWeb>Visible</EmWeb> is in effect, false if it has not been set and may not be in effect.</summary>
		bool VisibleDefined { get; }

		///<summary>The line's weight.</summary>
		double Weight { get; set; }
		
		///<summary>True if <EmWeb>Weight</EmWeb> has been explicitly set and <EmWeb>Weight</EmWeb> is in effect, false if it has not been set and may not be in effect.</summary>
		bool WeightDefined { get; }
	};
}
