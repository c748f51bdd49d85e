using System;

internal partial class DrawingContainer
{
	internal partial class ShapeImpl
	{
		/// <summary>
		/// A shape's own anchor as it was before a range change moved it (see the sheet's range
		/// changes, Worksheet2.21): Apply puts it back when the change is undone, Release drops it.
		/// </summary>
		internal sealed class PendingAnchor
		{
			private readonly ShapeImpl shape;
			private ClientAnchor saved;

			internal PendingAnchor(ShapeImpl shape)
			{
				this.shape = shape;
				this.saved = shape._clientAnchor != null ? shape._clientAnchor.Clone(shape) : null;
			}

			internal ShapeImpl Shape()
			{
				return shape;
			}

			internal void Apply()
			{
				if (saved != null)
				{
					shape._clientAnchor = saved;
					saved = null;
				}
			}

			internal void Release()
			{
				saved = null;
			}
		}
	}
}
