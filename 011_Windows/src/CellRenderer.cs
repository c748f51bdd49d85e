/*
 * For each cell item, reads the state from the item's format, writes it through the sheet's cell
 * writer, and updates the item's layout as a cell-scoped content change. It then invalidates all
 * five pane layers and the sheet's cells. When the format has a span, a second state is fetched
 * for the span, its cross-axis edges are copied from the cell state, and it is written as a span;
 * otherwise any span is cleared. Refresh repaints the first layer of the owning pane.
 */
using System.Collections.Generic;

internal class CellRenderer : RendererBase
{
	internal CellRenderer(RenderContext renderContext) : base(renderContext)
	{
	}

	internal override void ProcessItems(CellItem.Context context, List<CellItem> items, bool force)
	{
		for (int index = 0; index < items.Count; index++)
		{
			CellItem cellItem = items[index];
			CellFormat format = cellItem.GetFormat();
			FormatInfo formatInfo = format.GetFormatInfo();
			CellState state;
			state = default(CellState);
			// The two false flags fetch the cell's own state; the span lookup below passes true as
			// the first argument instead.
			bool found = formatInfo.TryGetState(ref state, false, false);
			SheetContext sheetContext = base.GetSheetContext();
			CellWriter writer = sheetContext.GetCellWriter();
			CellUpdateKind updateKind = CellUpdateKind.Content;
			CellUpdateScope updateScope = CellUpdateScope.Cell;
			CellUpdateOptions updateOptions = CellUpdateOptions.None;
			writer.WriteState(state);
			cellItem.GetLayout().Update(updateKind, updateScope, updateOptions);
			sheetContext.Invalidate(PaneLayerFlags.Layer1 | PaneLayerFlags.Layer2 | PaneLayerFlags.Layer3 | PaneLayerFlags.Layer4 | PaneLayerFlags.Layer5);
			sheetContext.Invalidate(SheetRefresh.Cells);
			if (formatInfo.HasSpan())
			{
				bool horizontal = formatInfo.IsHorizontalSpan();
				writer.SetOrientation(horizontal ? SpanOrientation.Horizontal : SpanOrientation.Vertical);
				CellState spanState;
				spanState = default(CellState);
				found = formatInfo.TryGetState(ref spanState, true, false);
				if (found)
				{
					// Horizontal span: top and bottom always come from the cell, but only one side
					// edge does. It is the right edge when there is column overflow, otherwise the
					// left, and the other edge keeps the span state's value.
					if (horizontal)
					{
						spanState.SetTop(state.GetTop());
						spanState.SetBottom(state.GetBottom());
						if (formatInfo.GetColumnOverflow().GetCount() > 0)
						{
							spanState.SetRight(state.GetRight());
						}
						else
						{
							spanState.SetLeft(state.GetLeft());
						}
					}
					else
					{
						// Vertical span mirrors the horizontal case: left and right come from the
						// cell, then bottom when there is row overflow, otherwise top.
						spanState.SetLeft(state.GetLeft());
						spanState.SetRight(state.GetRight());
						if (formatInfo.GetRowOverflow().GetCount() > 0)
						{
							spanState.SetBottom(state.GetBottom());
						}
						else
						{
							spanState.SetTop(state.GetTop());
						}
					}
					writer.WriteSpan(spanState);
				}
			}
			else
			{
				// With no span, both the writer's span and the format's span data are cleared, so
				// a span from an earlier pass is not kept.
				writer.ClearSpan();
				formatInfo.ResetSpan();
			}
		}
		// Flush runs once after all items, and only when the base reports pending work; an empty
		// list flushes only work left from earlier.
		if (base.HasPendingWork())
		{
			base.Flush(RenderPhase.Complete);
		}
	}

	internal override void Refresh()
	{
		GetPane().UpdateSheetPresenter();
	}

	private WorkbookSheetPane GetPane()
	{
		// The owner is cast to WorkbookSheetPane, so any other owner type throws
		// InvalidCastException here.
		return (WorkbookSheetPane)base.GetOwner();
	}
}
