namespace SpreadsheetGear.Windows.Controls
{
	using SpreadsheetGear.Shapes;
	using System;
	using System.Windows;

	/// <summary>
	/// Event args for the WorkbookView ShapeAction event.
	/// </summary>
	/// <see cref="WorkbookView.ShapeAction"/>
	public class ShapeActionEventArgs : EventArgs
	{
		IShape _shape;
		ShapeActionType _shapeActionType;
		UIElement _uiElement;

		/// <summary>
		/// All three values are fixed at construction, and there is no Cancel, so handlers can
		/// observe the action but not stop it.
		/// </summary>
		internal ShapeActionEventArgs(IShape shape, ShapeActionType shapeActionType, UIElement uiElement)
		{
			_shape = shape;
			_shapeActionType = shapeActionType;
			_uiElement = uiElement;
		}

		/// <summary>
		/// Returns the element passed at construction unchanged.
		/// </summary>
		public UIElement UIElement
		{
			get { return _uiElement; }
		}

		/// <summary>
		/// Gets the IShape that begin, ended, or is being actively manipulated.
		/// </summary>
		public IShape Shape
		{
			get { return _shape; }
		}

		/// <summary>
		/// Gets the ShapeActionType.
		/// </summary>
		public ShapeActionType ShapeActionType
		{
			get { return _shapeActionType; }
		}
	}
}
