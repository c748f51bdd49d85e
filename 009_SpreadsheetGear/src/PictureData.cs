/*
 * Holds a GDI+ image as a fill source; DisposeImage disposes that image.
 */
using System.Drawing;

class PictureData : FillFormatSource
{
	internal PictureData(System.Drawing.Image gdiImage)
	{
		this.gdiImage = gdiImage;
	}

	internal System.Drawing.Image Image
	{
		get { return this.gdiImage; }
	}

	override internal void DisposeImage()
	{
		Image.Dispose();
	}

	private readonly System.Drawing.Image gdiImage;
}
