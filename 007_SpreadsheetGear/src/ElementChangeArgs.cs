/// <summary>
/// Tells a window that one of its drawn elements changed: how far along the change is and the
/// renderer to redraw it with.
/// </summary>
internal sealed class ElementChangeArgs
{
	private readonly StepMode mode;
	private readonly ShapeRenderer renderer;

	internal ElementChangeArgs(StepMode mode, ShapeRenderer renderer)
	{
		this.mode = mode;
		this.renderer = renderer;
	}

	internal StepMode Mode()
	{
		return this.mode;
	}

	internal ShapeRenderer Renderer()
	{
		return this.renderer;
	}
}
