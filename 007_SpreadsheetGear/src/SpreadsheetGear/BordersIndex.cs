namespace SpreadsheetGear
{
	/// <summary>
	/// The edges of a range's borders; IBorders holds one border for each of the eight values.
	/// </summary>
	public enum BordersIndex
	{
		DiagonalDown = 0,
		DiagonalUp = 1,
		EdgeBottom = 2,
		EdgeLeft = 3,
		EdgeRight = 4,
		EdgeTop = 5,
		InsideHorizontal = 6,
		InsideVertical = 7
	}
}
