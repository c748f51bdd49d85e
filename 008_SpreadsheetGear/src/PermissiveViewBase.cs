/// <summary>
/// Base for trackers that allow editing on every cell.
/// </summary>
internal abstract class PermissiveViewBase : SelectionTracker
{
	internal PermissiveViewBase(MouseInteractionBase interaction)
		: base(interaction)
	{
	}

	/// <summary>
	/// Returns true for any position, with no check on the cell.
	/// </summary>
	internal override bool CanEditCell(CellPosition position)
	{
		return true;
	}
}
