/// <summary>
/// The state the border and number format bindings keep between refreshes.
/// </summary>
internal abstract partial class BindingBase
{
	internal partial class BorderCommandBinding
	{
		private BorderState borderState;
		private BorderStylePicker colorButton;
		private ColorPaletteList lineStyleControl;
		private BorderFormatting.BorderOptions borderFormat;
		private BorderEdges borderFlags;
	}

	internal partial class ListBinding
	{
		private partial class EnumListItem
		{
			private System.Collections.Generic.List<string> items;
		}
	}
}
