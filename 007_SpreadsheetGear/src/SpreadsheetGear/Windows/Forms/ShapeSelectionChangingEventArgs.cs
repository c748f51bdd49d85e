/*
 * Carries the shape range for a pending shape selection change, fixed by the internal constructor.
 * Its Cancel flag starts false and is the only writable member.
 */
using System;

namespace SpreadsheetGear.Windows.Forms
{
	/// <summary>Event arguments for the <see cref="WorkbookView.ShapeSelectionChanging"/> event.</summary>
	public class ShapeSelectionChangingEventArgs : EventArgs
	{
		private bool _cancel;
		private SpreadsheetGear.Shapes.IShapeRange _shapeRange;
		internal ShapeSelectionChangingEventArgs(SpreadsheetGear.Shapes.IShapeRange shapeRange)
			{ _shapeRange = shapeRange; }
		public bool Cancel
			      { get { return _cancel; } set { _cancel = value; } }
		public SpreadsheetGear.Shapes.IShapeRange ShapeSelection
			      { get { return _shapeRange; } }
	}
}
