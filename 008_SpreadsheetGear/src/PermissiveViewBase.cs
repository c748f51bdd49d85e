/// <summary>
/// Tool base that reports itself applicable for every input event position.
/// </summary>
internal abstract class PermissiveViewBase : SheetToolBase
{
	internal PermissiveViewBase(WindowInteractionBase interaction)
		: base(interaction)
	{
	}

	internal override bool IsApplicable(InputEventArgs position)
	{
		return true;
	}
}
