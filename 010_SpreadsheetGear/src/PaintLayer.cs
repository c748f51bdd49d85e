/*
 * Repaints a list of cells onto a canvas bitmap. When A_2 is true, it starts a new bitmap of the
 * same size and copies into it the areas of cells outside A_1, plus the spans of changed cells in
 * some states. Each changed cell that passes a state check then gets clip regions set and is
 * rendered with fixed quality modes, and an image area is copied when a new bitmap exists. Finally
 * the new bitmap, if any, is handed to the canvas, and the view may be invalidated.
 */
using System;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;
using SpreadsheetGear.Windows.Forms;

internal class PaintLayer : CellLayer
{
	internal PaintLayer(SheetContext A_0) : base(A_0) {}

	internal override void PaintCells(Cell.CellCollection A_0, List<Cell> A_1, bool A_2)
	{
		// The picture held by the canvas is the source for every copy below.
		System.Drawing.Bitmap imageOriginal = GetCanvas().ᜁ();
		System.Drawing.Bitmap newImage = null;
		System.Drawing.Graphics g = null;
		if (A_2)
		{
			// The new bitmap has the same size, so a pixel rectangle means the same area in both.
			newImage = new System.Drawing.Bitmap(imageOriginal.Width, imageOriginal.Height);
			g = System.Drawing.Graphics.FromImage(newImage);

			// Cells absent from A_1 are unchanged; each one's area is copied on its own, as a
			// rectangle around several would also take in the changed cells between them.
			for (int i = 0; i < A_0.Count; i++)
			{
				Cell shape = (Cell)A_0[i];

				if (!A_1.Contains(shape))
				{
					System.Drawing.Rectangle displayRect = DrawingHelpers.ᜀ(shape.ᜄ());
					// Source and destination rectangles shift by the same two values, so each
					// copied area lands where it was read from.
					displayRect.X -= base.ᜇ().ᜇ();
					displayRect.Y -= base.ᜇ().ᜈ();
					g.DrawImage(imageOriginal, displayRect, displayRect, System.Drawing.GraphicsUnit.Pixel);
				}
				else
				{
					CellState shapeRenderInfo = shape.ᜭ().__n72e339a6c48df2d7f70e5ceb();
					if (shapeRenderInfo.ᜈ())
					{
						if (shapeRenderInfo.ᜄ())
						{
							CellSpan bounds = shape.__nb90eea43b1018d208bd0d121();
							if (bounds.__n01485efd6a05ab365aec7ee8())
							{
								// One is added to the right and bottom values because FromLTRB
								// excludes those edges; for example, left 10 and right 19 give a
								// width of 10.
								System.Drawing.Rectangle fromBounds = System.Drawing.Rectangle.FromLTRB(bounds.__nf49f21b85715087a7275ff65(), bounds.__ndaa8f60f065c43639695d66b(), bounds.ᜑ() + 1, bounds.ᜊ() + 1);
								fromBounds.X -= base.ᜇ().ᜇ();
								fromBounds.Y -= base.ᜇ().ᜈ();
								g.DrawImage(imageOriginal, fromBounds, fromBounds, System.Drawing.GraphicsUnit.Pixel);
							}
						}
						else if (shapeRenderInfo.ᜅ())
						{
							CellSpan bounds = shape.__nb90eea43b1018d208bd0d121();
							if (bounds.__nb90eea43b1018d208bd0d121())
							{
								// This branch uses a different pair of right and bottom values
								// than the branch above, which are likewise made inclusive.
								System.Drawing.Rectangle fromBounds = System.Drawing.Rectangle.FromLTRB(bounds.__nf49f21b85715087a7275ff65(), bounds.__ndaa8f60f065c43639695d66b(), bounds.__ne22aa5195d3e052c35b9387e() + 1, bounds.__n6235e2d6b703075f237d6e78() + 1);
								fromBounds.X -= base.ᜇ().ᜇ();
								fromBounds.Y -= base.ᜇ().ᜈ();
								g.DrawImage(imageOriginal, fromBounds, fromBounds, System.Drawing.GraphicsUnit.Pixel);
							}
						}
					}
				}
			}
		}

		// When A_2 is false, g stays null and the cached picture is kept, so the image copy in this
		// loop is made only into a rebuilt bitmap.
		try
		{
			for (int i = 0; i < A_1.Count; i++)
			{
				Cell shape = (Cell)A_1[i];
				CellState shapeRenderInfo = shape.ᜭ().__n72e339a6c48df2d7f70e5ceb();
				if (shapeRenderInfo.ᜃ())
				{
					// This clip is built with both flags false and is always applied before the
					// cell renders.
					BorderSet shapeClipRect = new BorderSet();
					shapeRenderInfo.ᜀ(ref shapeClipRect, false, false);
					base.ᜄ().__ne22aa5195d3e052c35b9387e().ᜀ(shapeClipRect);
					RangeChange smoothingMode = RangeChange.Faster;
					RangeTarget fillQuality = RangeTarget.AssumeLinear;
					RangeMode drawingQuality = RangeMode.Faster;
					shape.__n31947bfb9e0da96472aaac41().ᜀ(smoothingMode, fillQuality, drawingQuality);

					if (shapeRenderInfo.ᜈ())
					{
						BorderSet imageClipRect = new BorderSet();
						// A second clip, built with both flags true, is applied only when its
						// build returns true and the check below it passes.
						if (shapeRenderInfo.ᜀ(ref imageClipRect, true, true))
						{
							if (shapeRenderInfo.ᜄ())
							{
								// This keeps two edges from the cell clip, and the sign of the
								// value below picks which third edge is kept.
								imageClipRect.ᜀ(shapeClipRect.ᜃ());
								imageClipRect.ᜁ(shapeClipRect.ᜄ());
								if (shapeRenderInfo.ᜆ().ᜃ() > 0)
								{
									imageClipRect.ᜃ(shapeClipRect.ᜌ());
								}
								else
								{
									imageClipRect.ᜂ(shapeClipRect.ᜋ());
								}
							}
							else
							{
								imageClipRect.ᜂ(shapeClipRect.ᜋ());
								imageClipRect.ᜃ(shapeClipRect.ᜌ());
								if (shapeRenderInfo.ᜇ().ᜃ() > 0)
								{
									imageClipRect.ᜁ(shapeClipRect.ᜄ());
								}
								else
								{
									imageClipRect.ᜀ(shapeClipRect.ᜃ());
								}
							}
							if (imageClipRect.__n01485efd6a05ab365aec7ee8())
							{
								base.ᜄ().__ne22aa5195d3e052c35b9387e().ᜁ(imageClipRect);
							}
						}
						System.Drawing.Rectangle imageRect = DrawingHelpers.ᜀ(shapeRenderInfo.ᜊ());
						System.Drawing.Rectangle imageSourceRect = DrawingHelpers.ᜀ(shapeRenderInfo.ᜉ());

						imageRect.X -= base.ᜇ().ᜇ();
						imageRect.Y -= base.ᜇ().ᜈ();
						imageSourceRect.X -= base.ᜇ().ᜇ();
						imageSourceRect.Y -= base.ᜇ().ᜈ();
						// When A_2 is false, only the clipping and render calls take effect.
						if (g != null)
							g.DrawImage(imageOriginal, imageRect, imageSourceRect, System.Drawing.GraphicsUnit.Pixel);
					}
				}
			}
		}
		finally
		{
			// Disposing in finally releases the Graphics even when a cell's render throws.
			if (g != null)
				g.Dispose();
		}

		if (A_2)
		{
			// The canvas receives the new bitmap only when one was built.
			GetCanvas().ᜀ(newImage);
		}

		GetCanvas().ᜃ();
		if (base.ᜈ())
		{
			A_0.ᜀ(true);
			base.ᜀ(ViewState.Invalidate);
		}

		base.ᜃ().ᜃ(true);
	}

	internal override void Redraw()
	{
		GetCanvas().ᜄ();
	}


	/// <summary>
	/// The cast throws InvalidCastException if base.ᜇ() is not a CellCanvas.
	/// </summary>
	private CellCanvas GetCanvas() { return (CellCanvas)base.ᜇ(); }
}
