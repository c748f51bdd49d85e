namespace SpreadsheetGear.Windows.Controls
{
	using SpreadsheetGear.Shapes;
	using System;

	/// <summary>
	/// Event args for the WorkbookView ShapeSelectionChanging event.
	/// </summary>
	/// <see cref="WorkbookView.ShapeSelectionChanging"/>
	public class ShapeSelectionChangingEventArgs : EventArgs
	{
		IShapeRange _shapeRange;
		/// <summary>
		/// Starts false; setting it to true keeps the current shape selection instead of the range
		/// given by ShapeSelection.
		/// </summary>
		bool _cancel;

		internal ShapeSelectionChangingEventArgs(IShapeRange shapeRange)
		{
			_shapeRange = shapeRange;
		}

		/// <summary>
        /// Gets or sets a value indicating whether the ShapeSelection will be changed.
		/// </summary>
		public bool Cancel
		{
			get { return _cancel; }
			set { _cancel = value; }
		}

		/// <summary>
		/// Gets the IShapeRange that the ShapeSelection will be changed to.
		/// </summary>
		public IShapeRange ShapeSelection
		{
			get { return _shapeRange; }
		}
	}
}
