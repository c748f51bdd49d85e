/// <summary>
/// Wraps the radial gradient fill builder, passing its fill format, direction flag and shape format
/// straight through.
/// </summary>
internal class ShapeFormatFactory
{
	internal class FormatAdapter : RadialGradientFill.RadialGradientFillBuilder
	{
		#region Constructor

		internal FormatAdapter(SpreadsheetGear.Shapes.IFillFormat fillFormat, bool horiz, ShapeFormatting.ShapeFormat format)
		: base(fillFormat, horiz, format)
		{
		}

		#endregion
	}
}
