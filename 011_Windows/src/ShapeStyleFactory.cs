/*
 * Supplies shape styles by passing a workbook-derived value, the format kind, the shape and
 * base.ᜫ() to ShapeStyleBuilder, and reports auto fill as unsupported.
 */
using SpreadsheetGear.Shapes;

internal class ShapeStyleFactory : StyleFactoryBase
{
	internal ShapeStyleFactory(WorkbookContext A_0)
		: base(A_0)
	{
	}

	internal override bool SupportsAutoFill()
	{
		return false;
	}

	internal override ShapeResult CreateShapeStyle(ShapeFormatOptions.ShapeFormatKind A_0, IShape A_1)
	{
		return ShapeStyleBuilder.ᜁ(base.__nd1d331877692f8f41256dc49().__n353581f5e56762bc03effb33(), A_0, A_1, base.ᜫ());
	}

	/// <summary>
	/// Takes the same arguments as CreateShapeStyle but is routed to ShapeStyleBuilder.ᜀ instead of
	/// ᜁ.
	/// </summary>
	internal override ShapeResult CreateShapeStyleVariant(ShapeFormatOptions.ShapeFormatKind A_0, IShape A_1)
	{
		return ShapeStyleBuilder.ᜀ(base.__nd1d331877692f8f41256dc49().__n353581f5e56762bc03effb33(), A_0, A_1, base.ᜫ());
	}
}
