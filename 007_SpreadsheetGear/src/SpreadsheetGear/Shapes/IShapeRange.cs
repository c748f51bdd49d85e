using SpreadsheetGear.Themes;

using System.Collections;
namespace SpreadsheetGear.Shapes {
	///<summary>IShapeRange</summary>
	public interface IShapeRange : IEnumerable {
		///<summary>Determines the shape type for the autoshape.</summary>
		AutoShapeType AutoShapeType { get; set; }
		///<summary>True if <EmWeb>AutoShapeType</EmWeb> has been explicitly set and <EmWeb>AutoShapeType</EmWeb> is in effect, false if it has not been set and may not be in effect.</summary>
		bool AutoShapeTypeDefined { get; }
		///<summary>Returns the number of shapes in a shape range.</summary>
		int Count { get; }
		///<summary>Returns the shape at the zero-based index in this range.</summary>
		IShape this[int index] { get; }
		///<summary>Determines how the object is filled.</summary>
		IFillFormat Fill { get; }
		///<summary>Specifies the height of the objects represented by this instance.</summary>
		double Height { get; set; }
		///<summary>True if <EmWeb>Height</EmWeb> has been explicitly set and <EmWeb>Height</EmWeb> is in effect, false if it has not been set and may not be in effect.</summary>
		bool HeightDefined { get; }
		///<summary>Specifies the horizontal position of the object represented by this instance with respect to cell A1.</summary>
		double Left { get; set; }
		///<summary>True if <EmWeb>Left</EmWeb> has been explicitly set and <EmWeb>Left</EmWeb> is in effect, false if it has not been set and may not be in effect.</summary>
		bool LeftDefined { get; }
		/// <summary>
		/// Returns the line (border) formatting for every shape in the range. When the shapes
		/// differ, the Defined flags on ILineFormat (VisibleDefined, WeightDefined,
		/// TransparencyDefined) report false, so check them before trusting the matching value.
		/// </summary>
		ILineFormat Line { get; }
		///<summary>Specifies if an object's height and width maintain the same aspect ratio.</summary>
		bool LockAspectRatio { get; set; }
		///<summary>True if <EmWeb>LockAspectRatio</EmWeb> has been explicitly set and <EmWeb>LockAspectRatio</EmWeb> is in effect, false if it has not been set and may not be in effect.</summary>
		bool LockAspectRatioDefined { get; }
		/// <summary>
		/// Specifies whether the shapes in the range are locked. Setting it applies to every shape
		/// in the range; when the shapes disagree, LockedDefined is false and the value read may
		/// not hold for all of them, so read LockedDefined before relying on it.
		/// </summary>
		bool Locked { get; set; }
		///<summary>True if <EmWeb>Locked</EmWeb> has been explicitly set and <EmWeb>Locked</EmWeb> is in effect, false if it has not been set and may not be in effect.</summary>
		bool LockedDefined { get; }
		///<summary>Determines whether an object moves and/or sizes with cells.</summary>
		Placement Placement { get; set; }
		///<summary>True if <EmWeb>Placement</EmWeb> has been explicitly set and <EmWeb>Placement</EmWeb> is in effect, false if it has not been set and may not be in effect.</summary>
		bool PlacementDefined { get; }
		///<summary>Determines whether a shape prints when the sheet is printed.</summary>
		bool PrintObject { get; set; }
		///<summary>True if <EmWeb>PrintObject</EmWeb> has been explicitly set and <EmWeb>PrintObject</EmWeb> is in effect, false if it has not been set and may not be in effect.</summary>
		bool PrintObjectDefined { get; }
		///<summary>Returns which Sheet instance this shape was created on</summary>
		ISheet Sheet { get; }
		///<summary>The TextFrame instance for this ShapeRange.</summary>
		ITextFrame TextFrame { get; }
		///<summary>Specifies the vertical position of the object represented by this instance with respect to cell A1.</summary>
		double Top { get; set; }
		///<summary>True if <EmWeb>Top</EmWeb> has been explicitly set and <EmWeb>Top</EmWeb> is in effect, false if it has not been set and may not be in effect.</summary>
		bool TopDefined { get; }
		///<summary>Specifies the width of the object represented by this instance.</summary>
		double Width { get; set; }
		///<summary>True if <EmWeb>Width</EmWeb> has been explicitly set and <EmWeb>Width</EmWeb> is in effect, false if it has not been set and may not be in effect.</summary>
		bool WidthDefined { get; }
		///<summary>Moves the objects represented by this instance forward one level in z-order.</summary>
		void BringForward();
		///<summary>Moves the objects represented by this instance to the front of the z-order.</summary>
		void BringToFront();
		///<summary>Deletes the shape or range of shapes.</summary>
		void Delete();
		///<summary>Changes the left position of the objects represented by this instance by the specified amount.</summary>
		void IncrementLeft(double increment);
		///<summary>Changes the vertical position of the objects represented by this instance by the specified amount.</summary>
		void IncrementTop(double increment);
		///<summary>Scales the height of the shape by the specified scale factor.</summary>
		void ScaleHeight(double factor, bool useOriginalSize, ScaleFrom position);
		///<summary>Scales the width of a shape by the specified scale factor.</summary>
		void ScaleWidth(double factor, bool useOriginalSize, ScaleFrom position);
		///<summary>Selects the shapes represented by this instance.</summary>
		///<param name="replace">Specifies whether the shape is added to the current selection if <Param>replace</Param> is false or replaces the current selection.</param>
		void Select(bool replace);
		///<summary>Moves the shape back one level in z-order.</summary>
		void SendBackward();
		///<summary>Moves the shape to the back of the z-order.</summary>
		void SendToBack();
	};
}
