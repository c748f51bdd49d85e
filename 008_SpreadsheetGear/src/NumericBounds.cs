/// <summary>
/// Groups three integer constants; ByteMaxValue equals the largest byte value.
/// </summary>
internal class NumericBounds
{
	internal const int ShortLimit = 164;
	internal const int LargeLimit = 2340;
	internal const int ByteMaxValue = 255;
}
