namespace SpreadsheetGear.Windows.Controls
{
	using SpreadsheetGear.Shapes;
	using System;

	/// <summary>
	/// Event args for the WorkbookView ShapeSelectionChanged event.
	/// </summary>
	/// <see cref="WorkbookView.ShapeSelectionChanged"/>
	public class ShapeSelectionChangedEventArgs : EventArgs
	{
		IShapeRange _shapeRange;

		/// <summary>
		/// Read-only: the shape range is fixed at construction, and only the library creates these
		/// args.
		/// </summary>
		internal ShapeSelectionChangedEventArgs(IShapeRange shapeRange)
		{
			_shapeRange = shapeRange;
		}

		/// <summary>
		/// Gets the IShapeRange ShapeSelection.
		/// </summary>
		public IShapeRange ShapeSelection
		{
			get { return _shapeRange; }
		}
	}
}
