/// <summary>
/// Builds the binders, hit tester and focus handler for one sheet pane, passing each the base-class
/// context for its stage (measure, arrange, render or focus). Most of them also receive this
/// factory.
/// </summary>
internal class PaneViewFactory : ViewFactoryBase
{
	internal PaneViewFactory(SheetPaneBase pane) : base(pane)
	{
	}

	internal override IMeasurePass CreateSpanBinder()
	{
		return new SpanBinder(GetMeasureContext(), this);
	}

	internal override IArrangePass CreateKeyBinder(BindingKey key)
	{
		BindingKey bindingKey = key;
		// Any key other than First to Fifth yields null, so callers must check the result.
		switch (bindingKey)
		{
		case BindingKey.First:
			return new FirstKeyBinder(GetArrangeContext(), this);
		case BindingKey.Second:
			return new SecondKeyBinder(GetArrangeContext(), this);
		case BindingKey.Third:
			return new ThirdKeyBinder(GetArrangeContext(), this);
		case BindingKey.Fourth:
			return new FourthKeyBinder(GetArrangeContext(), this);
		case BindingKey.Fifth:
			return new FifthKeyBinder(GetArrangeContext(), this);
		default:
			return null;
		}
	}

	internal override CellItem CreateCommandBinder()
	{
		return new CommandBinder(this);
	}

	internal override ILayoutPass CreateHitTester()
	{
		// Unlike the binders, the hit tester receives only the render context, not this factory.
		return new CellRenderer(GetRenderContext());
	}

	internal override IFocusHandler CreateFocusBinder()
	{
		return new FocusBinder(GetFocusContext(), this);
	}
}
