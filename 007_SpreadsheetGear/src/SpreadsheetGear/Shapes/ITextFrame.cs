using System;
using SpreadsheetGear.Themes;

namespace SpreadsheetGear.Shapes {
	///<summary>ITextFrame</summary>
	public interface ITextFrame {
		///<summary>Should properly size the TextFrame margins to the shape so that the text doesn't overflow the shape.</summary>
		[Obsolete]
		bool AutoMargins { get; set; }
		///<summary>True if <EmWeb>AutoMargins</EmWeb> has been explicitly set and <EmWeb>AutoMargins</EmWeb> is in effect, false if it has not been set and may not be in effect.</summary>
		bool AutoMarginsDefined { get; }
		///<summary>Set or retrieve true to have the shape resized to fit the text.</summary>
		bool AutoSize { get; set; }
		///<summary>True if <EmWeb>AutoSize</EmWeb> has been explicitly set and <EmWeb>AutoSize</EmWeb> is in effect, false if it has not been set and may not be in effect.</summary>
		bool AutoSizeDefined { get; }
		///<summary>Retrieves the characters within the TextFrame as an ICharacters instance for the whole document.</summary>
		ICharacters Characters { get; }
		///<summary>Specifies the top margin of the text frame.</summary>
		double MarginTop { get; set; }
		///<summary>True if <EmWeb>MarginTop</EmWeb> has been explicitly set and <EmWeb>MarginTop</EmWeb> is in effect, false if it has not been set and may not be in effect.</summary>
		bool MarginTopDefined { get; }
		///<summary>Specifies the left margin of the text frame.</summary>
		double MarginLeft { get; set; }
		///<summary>True if <EmWeb>MarginLeft</EmWeb> has been explicitly set and <EmWeb>MarginLeft</EmWeb> is in effect, false if it has not been set and may not be in effect.</summary>
		bool MarginLeftDefined { get; }
		///<summary>Specifies the bottom margin of the text frame.</summary>
		double MarginBottom { get; set; }
		///<summary>True if <EmWeb>MarginBottom</EmWeb> has been explicitly set and <EmWeb>MarginBottom</EmWeb> is in effect, false if it has not been set and may not be in effect.</summary>
		bool MarginBottomDefined { get; }
		///<summary>Specifies the right margin of the text frame.</summary>
		double MarginRight { get; set; }
		///<summary>True if <EmWeb>MarginRight</EmWeb> has been explicitly set and <EmWeb>MarginRight</EmWeb> is in effect, false if it has not been set and may not be in effect.</summary>
		bool MarginRightDefined { get; }
		///<summary>Returns or sets a HAlign value for the shape.</summary>
		HAlign HorizontalAlignment { get; set; }
		///<summary>True if <EmWeb>HorizontalAlignment</EmWeb> has been explicitly set and <EmWeb>HorizontalAlignment</EmWeb> is in effect, false if it has not been set and may not be in effect.</summary>
		bool HorizontalAlignmentDefined { get; }
		///<summary>Specifies whether the text of the shape is locked.</summary>
		bool LockText { get; set; }
		///<summary>True if <EmWeb>LockText</EmWeb> has been explicitly set and <EmWeb>LockText</EmWeb> is in effect, false if it has not been set and may not be in effect.</summary>
		bool LockTextDefined { get; }
		///<summary>The vertical orientation of the shape's text.</summary>
		TextOrientation Orientation { get; set; }
		///<summary>True if Orientation has been explicitly set and Orientation is in effect, false if it has not been set and may not be in effect.</summary>
		bool OrientationDefined { get; }
		///<summary>Returns or sets a VAlign value for the shape.</summary>
		VAlign VerticalAlignment { get; set; }
		///<summary>True if <EmWeb>VerticalAlignment</EmWeb> has been explicitly set and <EmWeb>VerticalAlignment</EmWeb> is in effect, false if it has not been set and may not be in effect.</summary>
		bool VerticalAlignmentDefined { get; }
		///<summary>Returns an ICharacters instance that retrieves the starting point to the ending length of a label.</summary>
		///<param name="start">The starting point of the text to be returned.</param>
		///<param name="length">The number of characters to be returned.</param>
		ICharacters GetCharacters(int start, int length);
	};
}
