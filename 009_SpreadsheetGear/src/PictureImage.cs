/*
 * Holds a GDI+ Image as a BorderSource and disposes it on request.
 */
using System.Drawing;

using SpreadsheetGear.Shapes;

internal partial class PictureImage : BorderSource
{
	internal PictureImage(Image A_0)
	{
		image = A_0;
	}

	internal Image GetImage()
	{
		return image;
	}

	internal override void DisposeImage()
	{
		GetImage().Dispose();
	}
}
