/*
 * Paints a worksheet pane's selection and its page layout. The selection is drawn clipped to the
 * pane range's pixel bounds shrunk by one pixel on each side. Selected areas are gathered into a
 * reusable area set, and the current area is cut out when the pane has a selection pane. The set
 * is filled as one path and outlined, and marked ranges are bordered on top. The page layout then
 * renders clipped to the full pane range.
 */
using System;
using System.Windows.Forms;

internal class CellRenderer : UIElement.RendererBase
{
	/// <summary>
	/// The area set spans the whole grid, so later adds never need resizing; it is built once and
	/// reused by every paint.
	/// </summary>
	internal CellRenderer(WorksheetPane pane)
	{
		this.pane = pane;
		this.cache = new RenderCache(this);
		// The grid spans columns 0..16383 and rows 0..1048575, so every selectable range fits in
		// the area set.
		this.regions = new AreaSet2(RangeUtil.LastColumn, RangeUtil.LastRow);
	}

	internal RenderCache GetCache()
	{
		return this.cache;
	}

	/// <summary>
	/// Shrinks the pane range's pixel bounds by one pixel on every side. For example, left 10, top
	/// 20, right 110 and bottom 220 become 11, 21, 109 and 219. Paint uses the result as the clip
	/// for all selection drawing.
	/// </summary>
	internal CellBounds GetVisibleRange()
	{
		CellBounds bounds = this.GetSheetInfo().GetPixelBounds(this.GetActiveCell());
		int value = bounds.GetLeft();
		bounds.SetLeft(value + 1);
		value = bounds.GetTop();
		bounds.SetTop(value + 1);
		value = bounds.GetRight();
		bounds.SetRight(value - 1);
		value = bounds.GetBottom();
		bounds.SetBottom(value - 1);
		return bounds;
	}

	internal PageLayout GetPageLayout()
	{
		return this.GetWorksheet().GetScrollInfo();
	}

	internal WorksheetPane GetWorksheet()
	{
		return pane;
	}

	internal CellLayout GetSheetInfo()
	{
		return this.GetWorksheet().GetVisibleRange();
	}

	internal CellBounds GetActiveCell()
	{
		return this.GetWorksheet().GetPaneRange();
	}

	internal IWorkbookWindow GetSettings()
	{
		return this.GetSheetContext().GetWorkbookWindow();
	}

	internal ShapeOwner GetSheetContext()
	{
		return this.GetWorksheet().GetWindow();
	}

	/// <summary>
	/// Inflation by 5 pixels each way happens only when expand is set and the window uses wide
	/// selection. DrawRangeBorders passes its outline flag here, so outlines get the margin and
	/// marked-range borders never do.
	/// </summary>
	internal CellBounds GetCellRange(Range2 range, bool expand)
	{
		CellBounds bounds = this.GetSheetInfo().GetPixelBounds(range, false);
		if (expand && this.GetSheetContext().UsesWideSelection())
		{
			bounds.Inflate(5, 5);
		}
		return bounds;
	}

	/// <summary>
	/// The cache is prepared before anything draws and is drawn right after the selection fill, so
	/// it sits above the fill but below marked ranges. The selection group is told whether it was
	/// highlighted even when the selection is hidden.
	/// </summary>
	internal override void Paint(ShapeRenderer renderer)
	{
		this.BeginRender(renderer, true);
		renderer.Flush();
		this.GetCache().Prepare();
		RangeGroup selectionRanges = this.GetSheetContext().GetSelectionRanges();
		bool visible = this.GetSheetContext().IsSelectionVisible();
		bool highlighted = visible && this.GetSheetContext().IsSelectionHighlighted();
		if (visible)
		{
			renderer.SetClip(this.GetVisibleRange());
			if (highlighted)
			{
				this.DrawSelection(renderer, selectionRanges);
				this.GetCache().Draw(renderer);
			}
			this.DrawMarkedRanges(renderer);
			renderer.ResetClip();
		}
		selectionRanges.IsDirty(highlighted);
		renderer.ClipTo(this.GetActiveCell());
		this.GetPageLayout().Render(renderer);
		renderer.ResetClip();
		this.EndRender(renderer, true);
	}

	/// <summary>
	/// The index runs to the group's area count and reads the same position from its span list.
	/// Outline mode draws one edge per area; otherwise each area gets two-brush cell borders.
	/// </summary>
	private void DrawRangeBorders(ShapeRenderer renderer, RangeGroup ranges, bool outline)
	{
		CellSpanList spans = ranges.Selection();
		for (int index = 0; index < ranges.AreaCount(); index++)
		{
			Range2 range = spans[index];
			CellBounds bounds = this.GetCellRange(range, outline);
			if (outline)
			{
				renderer.DrawBoundedEdge(bounds, renderer.GetEdgePen(BorderSide.Value4));
				continue;
			}
			renderer.DrawCellBorders(bounds, renderer.GetRoleBrush(ValueKind.Option9), renderer.GetRoleBrush(ValueKind.Option10));
		}
	}

	private void DrawMarkedRanges(ShapeRenderer renderer)
	{
		RangeGroup ranges = this.GetSheetContext().GetMarkedRanges();
		this.DrawRangeBorders(renderer, ranges, false);
	}

	/// <summary>
	/// Outline selection draws borders only and skips the fill. Otherwise the area set is emptied
	/// by removing itself from itself, and every span is added. The current area's box is
	/// subtracted when a selection pane exists, so that area stays unfilled.
	/// </summary>
	private void DrawSelection(ShapeRenderer renderer, RangeGroup ranges)
	{
		if (this.GetSheetContext().UsesOutlineSelection())
		{
			this.DrawRangeBorders(renderer, ranges, true);
			return;
		}
		CellSpanList spans = ranges.Selection();
		Range2 activeRange = ranges.CurrentArea();
		bool hasSelectionPane = this.GetWorksheet().HasSelectionPane();
		int count = spans.Count();
		this.regions.RemoveAreas(this.regions);
		GeometryHandle geometry;
		for (int index = 0; index < count; index++)
		{
			this.regions.Add(spans[index]);
		}
		if (hasSelectionPane)
		{
			this.regions.RemoveBox(activeRange.FirstColumn(), activeRange.FirstRow(), activeRange.LastColumn(), activeRange.LastRow());
		}
		geometry = renderer.CreateDefaultStyle();
		try
		{
			geometry.ResetFill();
			AreaSet2.AreaSetEnumerator enumerator = new AreaSet2.AreaSetEnumerator(this.regions);
			ChartItem brush;
			while (enumerator.MoveNext())
			{
				Range2 range;
				enumerator.GetCurrent(out range);
				CellBounds bounds = this.GetCellRange(range, false);
				// Empty bounds are skipped. Right and bottom each grow by one pixel, so a
				// rectangle ending at 109 is added ending at 110.
				if (!bounds.IsEmpty())
				{
					int value = bounds.GetRight();
					bounds.SetRight(value + 1);
					value = bounds.GetBottom();
					bounds.SetBottom(value + 1);
					geometry.AddRectangle2(bounds);
				}
			}
			brush = renderer.GetRoleBrush(ValueKind.Option8);
			renderer.FillShape(brush, geometry);
		}
		finally
		{
			geometry.DisposePath();
		}
		// A single area is outlined through DrawRangeBorders. With several areas, only the current
		// area is bordered, 2 pixels inside its bounds, in the window-text colour. With none,
		// nothing more is drawn.
		if (count == 1)
		{
			this.DrawRangeBorders(renderer, ranges, true);
			return;
		}
		if (count > 1)
		{
			CellBounds activeBounds = this.GetCellRange(activeRange, false);
			if (!activeBounds.IsEmpty())
			{
				activeBounds.Inflate(-2, -2);
				renderer.DrawBounds(renderer.CreatePen(SpreadsheetGear.SystemColors.WindowText), activeBounds);
			}
		}
	}

	private WorksheetPane pane;

	private RenderCache cache;

	private AreaSet2 regions;
}
