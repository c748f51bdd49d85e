/// <summary>
/// Chooses the concrete painter, host, shape, group and list objects for a control view, passing
/// itself as owner and handing on the window, palette, context menu or picture elements that the
/// base supplies.
/// </summary>
internal class ControlElementFactory : ControlKind
{
	internal ControlElementFactory(ItemOwner A_0) : base(A_0)
	{
	}

	internal override ItemView CreatePaletteFactory()
	{
		return new FormatPainter(base.GetPalette(), this);
	}

	/// <summary>
	/// Each of the five PaneKind values shown maps to one class built on the picture sheet window.
	/// Any other kind returns null, so callers must handle a null pane.
	/// </summary>
	internal override ItemNode CreatePane(PaneKind A_0)
	{
		switch (A_0)
		{
		case PaneKind.OverallBackground:
			return new ControlPainter(base.PictureSheetWindow(), this);
		case PaneKind.OverallForeground:
			return new ControlHost(base.PictureSheetWindow(), this);
		case PaneKind.CornerOverlay:
			return new WorkbookViewControl(base.PictureSheetWindow(), this);
		case PaneKind.FilterButton:
			return new WorkbookViewPanel(base.PictureSheetWindow(), this);
		case PaneKind.CornerOverlayLink:
			return new ItemPainter(base.PictureSheetWindow(), this);
		}
		return null;
	}

	internal override ShapeFactoryBase CreateShapeFactory()
	{
		return new ShapeLabelFactory(this);
	}

	internal override ItemGroupFactoryBase CreateItemGroupFactory()
	{
		return new ItemGroupFactory(base.GetContextMenu());
	}

	internal override ItemListFactoryBase CreateItemListFactory()
	{
		return new ItemListFactory(base.GetPictureElements(), this);
	}
}
