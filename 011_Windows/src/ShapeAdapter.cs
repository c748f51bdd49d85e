using System.Windows.Media.Imaging;

/// <summary>
/// The WPF form of a decoded picture the renderer holds for a shape or fill (IImageHandle; the
/// GDI+ form is ImageResource).
/// </summary>
internal class ShapeAdapter : IImageHandle
{
	private readonly BitmapSource source;

	internal ShapeAdapter(BitmapSource source)
	{
		this.source = source;
	}

	internal BitmapSource Source()
	{
		return source;
	}

	/// <summary>
	/// A WPF bitmap holds no handle to release, so nothing is freed; the bitmap stays usable.
	/// </summary>
	internal override void DisposeImage()
	{
	}
}
