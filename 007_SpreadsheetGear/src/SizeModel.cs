/// <summary>
/// A whole-pixel width and height, as a picture's drawing size is given.
/// </summary>
internal struct SizeModel
{
    private int width;
    private int height;

    internal SizeModel(int width, int height)
    {
        this.width = width;
        this.height = height;
    }

    internal int GetWidth() { return width; }

    internal int GetHeight() { return height; }
}
