using System.Collections;
using SpreadsheetGear.Charts;

namespace SpreadsheetGear.Shapes {
	///<summary>IShapes instance which can be obtained via the <EmWeb>ISheet.Shapes</EmWeb> property which allows you to see information about a collection of shapes on a sheet and also allows you to add new shapes.</summary>
	public interface IShapes : IEnumerable {
		///<summary>Returns the number of objects in the object container.</summary>
		int Count { get; }
		///<summary>Returns the shape at the zero-based index in this collection.</summary>
		IShape this[int index] { get; }
		///<summary>Returns an IShapes instance for an ISheet.</summary>
		ISheet Sheet { get; }
		///<summary>Create a chart embedded in the sheet.</summary>
		///<param name="left">The shape's left offset from cell A1 in ‘virtual point’ units.</param>
		///<param name="top">The shape's top offset from cell A1 in ‘virtual point’ units.</param>
		///<param name="width">The shape’s width.</param>
		///<param name="height">The shape’s height.</param>
		IShape AddChart(double left, double top, double width, double height);
		///<summary>Adds a form control shape to the shape collection.</summary>
		///<param name="type">The form control type to create.</param>
		///<param name="left">The shape's left offset from cell A1 in ‘virtual point’ units.</param>
		///<param name="top">The shape's top offset from cell A1 in ‘virtual point’ units.</param>
		///<param name="width">The shape’s width.</param>
		///<param name="height">The shape’s height.</param>
		IShape AddFormControl(FormControlType type, double left, double top, double width, double height);
		///<summary>Adds a line shape to the shape collection using the specified virtual point values.</summary>
		///<param name="beginX">The line's starting horizontal position on the sheet.</param>
		///<param name="beginY">The line's starting vertical position on the sheet.</param>
		///<param name="endX">The line's ending horizontal position on the sheet.</param>
		///<param name="endY">The line's ending vertical position on the sheet.</param>
		IShape AddLine(double beginX, double beginY, double endX, double endY);
		///<summary>Adds a picture to the shapes collection at the specified location from a chosen file in the proper format.</summary>
		///<param name="filename">A string containing the fully qualified path of the graphics file. For example, "C:\Pictures\Pretty.jpg".</param>
		///<param name="left">The shape's left offset from cell A1 in ‘virtual point’ units.</param>
		///<param name="top">The shape's top offset from cell A1 in ‘virtual point’ units.</param>
		///<param name="width">The shape’s width.</param>
		///<param name="height">The shape’s height.</param>
		IShape AddPicture(string filename, double left, double top, double width, double height);
		///<summary>Adds a picture to the shapes collection at the specified location.</summary>
		///<param name="pictureData">A byte array containing the supported picture data.</param>
		///<param name="left">The shape's left offset from cell A1.</param>
		///<param name="top">The shape's top offset from cell A1.</param>
		///<param name="width">The shape’s width.</param>
		///<param name="height">The shape’s height.</param>
		IShape AddPicture(byte[] pictureData, double left, double top, double width, double height);
		///<summary>Adds an autoshape to a worksheet or dialog sheet.</summary>
		///<param name="type">The AutoShapeType type.</param>
		///<param name="left">The shape's left offset from cell A1 in ‘virtual point’ units.</param>
		///<param name="top">The shape's top offset from cell A1 in ‘virtual point’ units.</param>
		///<param name="width">The shape’s width.</param>
		///<param name="height">The shape’s height.</param>
		IShape AddShape(AutoShapeType type, double left, double top, double width, double height);
		///<summary>Adds a text box to a worksheet or dialog sheet.</summary>
		///<param name="left">The shape's left offset from cell A1 in ‘virtual point’ units.</param>
		///<param name="top">The shape's top offset from cell A1 in ‘virtual point’ units.</param>
		///<param name="width">The shape’s width.</param>
		///<param name="height">The shape’s height.</param>
		IShape AddTextBox(double left, double top, double width, double height);
		///<summary>Returns a IShapeRange instance representing one or more shapes.</summary>
		///<param name="shapes">An array of one or more shapes.</param>
		IShapeRange GetShapeRange(IShape[] shapes);
	};
}
