/// <summary>
/// Sheet members the view's commands and the filter menu call under their own names.
/// </summary>
internal partial class Worksheet2
{
	/// <summary>
	/// Brings the sheet's pending drop-down and filter refreshes up to date before a list control's
	/// index is set (the validation drop-down gets the items and linked cell of the active cell).
	/// </summary>
	internal void ᜃ(bool refresh)
	{
		FlushPendingUpdates(refresh);
	}

	/// <summary>
	/// Applies the pending drop-down and filter refreshes once the filter menu has read its column.
	/// </summary>
	internal void ᜢ()
	{
		FlushPendingUpdates(false);
	}
}
