/*
 * Carries the shape range reported by the shape selection changed event; the internal constructor
 * sets it once, and ShapeSelection only reads it.
 */
using System;

namespace SpreadsheetGear.Windows.Forms
{
	/// <summary>Event arguments for the <see cref="WorkbookView.ShapeSelectionChanged"/> event.</summary>
	public class ShapeSelectionChangedEventArgs : EventArgs
	{
		private SpreadsheetGear.Shapes.IShapeRange _shapeRange;
		internal ShapeSelectionChangedEventArgs(SpreadsheetGear.Shapes.IShapeRange shapeRange)
			{ _shapeRange = shapeRange; }
		public SpreadsheetGear.Shapes.IShapeRange ShapeSelection
			      { get { return _shapeRange; } }
	}
}
