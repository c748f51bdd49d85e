/*
 * Carries a shape, a ShapeActionType and a Control to handlers of a shape action. Its only
 * constructor is internal, so only this assembly creates instances, and each value is read-only
 * once set.
 */
using System;
using System.Windows.Forms;
using SpreadsheetGear.Shapes;

namespace SpreadsheetGear.Windows.Forms
{
	/// <summary>
	/// ShapeActionEventArgs.
	/// </summary>
	public class ShapeActionEventArgs : EventArgs
	{
		#region Public properties

		/// <summary>
		/// Get shape.
		/// </summary>
		public IShape Shape									{ get { return _shape;										}}

		/// <summary>
		/// Returns shape action type.
		/// </summary>
		public ShapeActionType ShapeActionType				{ get { return _shapeActionType;							}}

		
		/// <summary>
		/// Returns the control.
		/// </summary>
		public Control Control								{ get { return _control;									}}

		#endregion

		#region Internal constructor

		/// <summary>
		/// Stores each argument exactly as passed, without checking for null.
		/// </summary>
		internal ShapeActionEventArgs(IShape shape, ShapeActionType shapeActionType, Control control)
		{
			_shape = shape;
			_shapeActionType = shapeActionType;
			_control = control;
		}
		#endregion

		#region Private implementation

		IShape _shape;
		ShapeActionType _shapeActionType;
		Control _control;
		#endregion
	}
}
