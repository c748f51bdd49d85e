/// <summary>
/// A decoded picture the renderer holds for a shape or fill; the GDI+ form is ImageResource.
/// </summary>
internal abstract class IImageHandle
{
    internal abstract void DisposeImage();
}
