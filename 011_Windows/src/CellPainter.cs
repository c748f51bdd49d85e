/*
 * Paints the icon-set conditional format of each layout range, then commits icon-set cache changes
 * once, if formatting changed. For each range it reads base settings from the format's host and
 * starts the icon-set rendering context with them. It then draws the range fill and applies render
 * state and pixel alignment. If IsEqual is true, it renders units with settings merged from two
 * reads; otherwise the host renders itself. Refresh redraws through the format cache, read as a
 * sheet surface renderer.
 */
using System.Collections.Generic;

internal class CellPainter : CellRendererBase
{
	#region Constructor

	internal CellPainter(IRenderingHost rendering) : base(rendering)
	{
	}

	#endregion

	#region Methods

	internal override void PaintItems(ILayout.PaintContext context, List<ILayout> rangeList, bool render)
	{
		for (int i = 0; i < rangeList.Count; ++i)
		{
			ILayout range = rangeList[i];
			IIconSetBridge iis = range.GetConditionalFormat().GetHost();

			IconSetSettings iss;
			iss = default(IconSetSettings);
			// The first read, with both flags false, gives the base settings that Begin receives
			// and that the merge below copies from.
			iis.GetSettings(ref iss, false, false);
			LayoutContext irc = this.GetIRenderingContext();
			IIconSetRenderingContext iisrc = irc.GetIIconSetRenderingContext();
			ContextAlignment ca = ContextAlignment.Stretch;
			IconSetContext isc = IconSetContext.Cell;
			TextSettings ts = TextSettings.None;
			iisrc.Begin(iss);
			range.GetFill().RenderUnsafe(ca, isc, ts);
			irc.Apply(SurfaceFlags.RenderState);
			irc.Apply(PixelAlignmentMode.Enabled);
			if (iis.IsEqual())
			{
				bool isVertical = iis.IsVertical();
				iisrc.SetRenderDirection(isVertical ? RTLRenderDirection.TopToBottom : RTLRenderDirection.Opposite);
				IconSetSettings isru;
				isru = default(IconSetSettings);
				// A second read with the first flag true; when it returns false, nothing more is
				// drawn for this range.
				if (iis.GetSettings(ref isru, true, false))
				{
					// Vertical keeps the base Left and Top; horizontal keeps the base Width and
					// Height. Example: vertical with a height auto value of 0 copies the base
					// Width, so isru keeps only its own Height.
					if (isVertical)
					{
						isru.Left = iss.Left;
						isru.Top = iss.Top;
						if (iis.GetHeightAutoUnsafe().GetValue() > 0)
							isru.Height = iss.Height;
						else
							isru.Width = iss.Width;
					}
					else
					{
						isru.Width = iss.Width;
						isru.Height = iss.Height;
						if (iis.GetWidthAutoUnsafe().GetValue() > 0)
							isru.Top = iss.Top;
						else
							isru.Left = iss.Left;
					}

					iisrc.RenderUnits(isru);
				}
			}
			else
			{
				iisrc.OverrideCreateImages();
				iis.Render();
			}
		}

		// Runs once after the loop, and also when rangeList is empty.
		if (this.HasFormattingChanges)
			this.CommitCacheChanges(CacheChange.IconSets);
	}

	internal override void Refresh()
	{
		this.Surface.RenderToSurface();
	}

	private SheetSurfaceRenderer Surface
	{
		get
		{
			// The cast throws InvalidCastException if FormatCache holds another type.
			return (SheetSurfaceRenderer)base.FormatCache;
		}
	}

	#endregion
}
