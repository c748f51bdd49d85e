using System;
using SpreadsheetGear.Charts;

namespace SpreadsheetGear.Shapes {
	///<summary>IShape</summary>
	public interface IShape {
		///<summary>Determines the shape type for the autoshape.</summary>
		AutoShapeType AutoShapeType { get; set; }
		///<summary>The last cell that the shape occupies (read-only).</summary>
		IRange BottomRightCell { get; }
		///<summary>Returns an IChart instance for a chart shape, null for all other shapes.</summary>
		IChart Chart { get; }
		///<summary>Returns an IControlFormat instance for a form control, null for all other shapes.</summary>
		IControlFormat ControlFormat { get; }
		///<summary>Determines how the object is filled.</summary>
		IFillFormat Fill { get; }
		///<summary>Returns a type value indicating the shape's form control type.</summary>
		FormControlType FormControlType { get; }
		///<summary>Determines the individual IShape objects in a group (read-only).</summary>
		IGroupShapes GroupItems { get; }
		///<summary>Returns true if this shape has an associated chart.</summary>
		bool HasChart { get; }
		///<summary>Specifies the height of the shape.</summary>
		double Height { get; set; }
		///<summary>Returns true if the shape has been flipped horizontally about its horizontal center.</summary>
		bool HorizontalFlip { get; set; }
		///<summary>Returns the shape’s identifying number.</summary>
		int ID { get; }
		///<summary>Specifies the horizontal position of the requested shape relative to cell A1.</summary>
		double Left { get; set; }
		/// <summary>
		/// Returns the line (border) formatting of this shape, through the same ILineFormat used by
		/// IShapeRange.Line, so colour, dash style, transparency, visibility and weight are all
		/// read and written through it.
		/// </summary>
		ILineFormat Line { get; }
		///<summary>Specifies if an object's height and width maintain the same aspect ratio.</summary>
		bool LockAspectRatio { get; set; }
		/// <summary>
		/// Specifies whether the shape is locked. Unlike IShapeRange, which pairs Locked with
		/// LockedDefined for a range whose shapes disagree, a single shape has no Defined flag
		/// here, so the value read is always the shape's own setting.
		/// </summary>
		bool Locked { get; set; }
		///<summary>Returns or sets the shape name.</summary>
		string Name { get; set; }
		///<summary>Returns the group that this shape belongs to. Null if the shape doesn't belong to one</summary>
		IShape ParentGroup { get; }
		///<summary>Returns the IPictureFormat instance for the IShape; null for all other shapes</summary>
		IPictureFormat PictureFormat { get; }
		///<summary>Determines whether an object moves and/or sizes with cells.</summary>
		Placement Placement { get; set; }
		///<summary>Determines whether a shape prints when the sheet is printed.</summary>
		bool PrintObject { get; set; }
		///<summary>Returns which ISheet instance this shape was created on</summary>
		ISheet Sheet { get; }
		///<summary>The TextFrame instance for this shape.</summary>
		ITextFrame TextFrame { get; }
		///<summary>Specifies the vertical position of the shape relative to cell A1.</summary>
		double Top { get; set; }
		///<summary>Returns the first cell occupied by the shape.</summary>
		IRange TopLeftCell { get; }
		///<summary>Returns the type of shape this is (OLE object, autoshape, picture, etc). Read-only.</summary>
		ShapeType Type { get; }
		///<summary>Returns true if the shape has been flipped vertically about its vertical center.</summary>
		bool VerticalFlip { get; set; }
		///<summary>True if the object is to be visible, false otherwise.</summary>
		bool Visible { get; set; }
		///<summary>Specifies the width of the shape.</summary>
		double Width { get; set; }
		///<summary>Returns the shape's position in the z-order.</summary>
		int ZOrderPosition { get; }
		///<summary>Moves the shape forward one level in z-order.</summary>
		void BringForward();
		///<summary>Moves the shape to the front of the z-order.</summary>
		void BringToFront();
		///<summary>Deletes this shape.</summary>
		void Delete();
		///<summary>Changes the left position of the shape by the specified amount.</summary>
		void IncrementLeft(double increment);
		///<summary>Changes the top position of the shape by the specified amount.</summary>
		void IncrementTop(double increment);
		///<summary>Scales the height of the shape by the specified scale factor.</summary>
		void ScaleHeight(double factor, bool useOriginalSize, ScaleFrom position);
		///<summary>Scales the width of a shape by the specified scale factor.</summary>
		void ScaleWidth(double factor, bool useOriginalSize, ScaleFrom position);
		///<summary>Selects the shape.</summary>
		///<param name="replace">Specifies whether the shape is added to the current selection if <Param>replace</Param> is false or replaces the current selection.</param>
		void Select(bool replace);
		///<summary>Moves the shape back one level in z-order.</summary>
		void SendBackward();
		///<summary>Moves the shape to the back of the z-order.</summary>
		void SendToBack();
	};
}
