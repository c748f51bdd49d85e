/// <summary>
/// Wraps a System.Drawing image so it can be used as an image handle; DisposeImage disposes the
/// wrapped image through the Image() accessor.
/// </summary>
internal class ImageResource : IImageHandle {
    private readonly System.Drawing.Image image;
    internal ImageResource(System.Drawing.Image image) {
        this.image = image;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal System.Drawing.Image Image() {
        return image;
    }
    internal override void DisposeImage() {
        this.Image().Dispose();
    }
}
