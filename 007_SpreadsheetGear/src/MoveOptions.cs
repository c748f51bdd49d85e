/// <summary>
/// How a drag moves shapes: whether they are kept from going above or left of the sheet's first
/// row and column. The default moves them freely.
/// </summary>
internal struct MoveOptions
{
	internal static readonly MoveOptions None = new MoveOptions(false);

	private readonly bool clampToSheet;

	internal MoveOptions(bool clampToSheet)
	{
		this.clampToSheet = clampToSheet;
	}

	internal bool ClampToSheet()
	{
		return this.clampToSheet;
	}
}
