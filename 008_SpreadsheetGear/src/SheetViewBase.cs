/// <summary>
/// Tool base that hands viewport, selection and event transformation to a host context.
/// </summary>
internal abstract class SheetViewBase : SheetToolBase
{
	private HostContext context;

	internal SheetViewBase(WindowInteractionBase interaction, HostContext hostContext)
		: base(interaction)
	{
		context = hostContext;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal HostContext GetContext()
	{
		return context;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ISessionState GetViewport()
	{
		return GetContext().ᜃ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ChartRenderer GetSelection()
	{
		return GetContext().ᜄ();
	}

	internal override InputEventArgs TransformEvent(InputEventArgs position)
	{
		// Derived tools receive the position that the context returns, not the raw input.
		return GetContext().ᜀ(position);
	}
}
