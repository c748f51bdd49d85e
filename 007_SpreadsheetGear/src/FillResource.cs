	/// <summary>
	/// Holds one image fill; ReleaseFill frees the image and clears it so a second call does
	/// nothing.
	/// </summary>
	internal class FillResource : CellExtent
	{
        /// <summary>
        /// Gets a value indicating whether Image is set.
        /// </summary>
        internal bool HasFill() { return this.GetFill() != null; }

        /// <summary>
        /// Image.
        /// </summary>
        internal IImageHandle GetFill() { return imageSource; }

        /// <summary>
        /// Image.
        /// </summary>
        internal void SetFill(IImageHandle image) { imageSource = image; }
        IImageHandle imageSource;

        /// <summary>
        /// Releases Image renderer resources.
        /// </summary>
        internal void ReleaseFill()
        {
            if (imageSource != null)
            {
                imageSource.DisposeImage();
                imageSource = null;
            }
        }

        internal override ElementKind GetKind() { return ElementKind.Picture; }
	}
