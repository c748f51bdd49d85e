namespace SpreadsheetGear.Shapes
{
	/// <summary>
	/// Values for Ctrl.Value on form controls.
	/// </summary>
	public sealed class ControlFormatValues
	{
		/// <summary>
		///     Constant value associated with <see cref="Ctrl.Value" /> (= 0),
		///     which specifies that box is unchecked.
		///     Applies to <see cref="SpreadsheetGear.Shapes.CheckBox" />
		/// </summary>
		public const int CheckBoxFalse = 0;

		/// <summary>
		///     Constant value associated with <see cref="Ctrl.Value" /> (= 1),
		///     which specifies that box is checked.
		///     Applies to <see cref="SpreadsheetGear.Shapes.CheckBox" />
		/// </summary>
		public const int CheckBoxTrue = 1;

		/// <summary>
		///     Constant value associated with <see cref="Ctrl.Value" /> (= 2),
		///     which specifies that box is indeterminate (which really means neither checked nor unchecked).
		///     Applies to <see cref="SpreadsheetGear.Shapes.CheckBox" />
		/// </summary>
		public const int CheckBoxNA = 2;

		/// <summary>
		///     Constant value associated with <see cref="Ctrl.Value" /> (= -1),
		///     which indicates that list does not have a selected index.
		///     Applies to <see cref="SpreadsheetGear.Shapes.ComboBox" />, 
		///     <see cref="SpreadsheetGear.Shapes.ListBox" />,
		///     and <see cref="SpreadsheetGear.Shapes.OptionButton" />
		/// </summary>
		public const int ListIndexNone = -1;
	}
}
