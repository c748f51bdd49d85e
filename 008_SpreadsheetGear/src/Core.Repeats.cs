using System;


internal class GridlineRenderer : UIElement.PrintElement
{
      private PaneBase pane;
      private PaneState drawer;
      private RangeSet selectedAreas;
      internal GridlineRenderer(PaneBase pane)
      {
            this.pane = pane;
            this.drawer = new PaneState(this);
            this.selectedAreas = new RangeSet(RangeUtil.LastColumn, RangeUtil.LastRow);
      }
      internal PaneState Drawer()
      {
            return this.drawer;
      }
      internal BorderStyle ExpandedRange()
      {
            BorderStyle bounds = this.Layout().GetBounds(this.VisibleRange());
            int value = bounds.Left();
            bounds.SetLeft(value + 1);
            value = bounds.Top();
            bounds.SetTop(value + 1);
            value = bounds.Right();
            bounds.SetRight(value - 1);
            value = bounds.Bottom();
            bounds.SetBottom(value - 1);
            return bounds;
      }
      internal CellVisibility ColorTable()
      {
            return this.Context().CellVisibility();
      }
      internal PaneBase Context()
      {
            return pane;
      }
      internal ContentRange Layout()
      {
            return this.Context().VisibleArea();
      }
      internal BorderStyle VisibleRange()
      {
            return this.Context().Selection();
      }
      internal HyperlinkContext Options()
      {
            return this.ViewSettings().GetOptions();
      }
      internal Chart2 ViewSettings()
      {
            return this.Context().Window();
      }
      /// <summary>
      /// Inflation by 5 pixels in each direction applies only when requested and the wide-outline
      /// option is on.
      /// </summary>
      internal BorderStyle GetCellRange(Range2 range, bool inflate)
      {
            BorderStyle bounds = this.Layout().GetBounds(range, false);
            if (inflate && this.Options().UseWideOutline())
            {
                  bounds.Inflate(5, 5);
            }
            return bounds;
      }
      internal override void Draw(ShapeStyle2 painter)
      {
            this.BeginDraw(painter, true);
            painter.Reset();
            this.Drawer().Prepare();
            ActiveSelection selection = this.ViewSettings().GetSelection();
            bool showSelection = this.ViewSettings().ShowSelection();
            bool highlight = showSelection && this.ViewSettings().HighlightSelection();
            if (showSelection)
            {
                  // ExpandedRange shrinks the visible bounds by one pixel on each side; this
                  // update happens before any selection or marquee drawing.
                  painter.Update(this.ExpandedRange());
                  if (highlight)
                  {
                        this.DrawSelection(painter, selection);
                        this.Drawer().Paint(painter);
                  }
                  this.DrawCopyMarquee(painter);
                  painter.Invalidate();
            }
            // The highlighted flag is set whether or not the selection was shown, and is true only
            // when both showing and highlighting are on.
            selection.SetHighlighted(highlight);
            painter.Show(this.VisibleRange());
            // Cell visibility paints after the selection layer, so it draws over the fill and
            // outlines.
            this.ColorTable().Paint(painter);
            painter.Invalidate();
            this.EndDraw(painter, true);
      }
      /// <summary>
      /// Solid mode outlines each area with the selection pen and may inflate it; otherwise each
      /// area gets the two-brush copy marquee border at its plain bounds.
      /// </summary>
      private void DrawSelectionOutlines(ShapeStyle2 painter, ActiveSelection selection, bool solid)
      {
            CursorState areaList = selection.Areas();
            // The loop bound comes from AreaCount while areas are read from Areas(); both describe
            // the same selection.
            for (int index = 0; index < selection.AreaCount(); index ++ )
            {
                  Range2 area = areaList.GetArea(index);
                  BorderStyle bounds = this.GetCellRange(area, solid);
                  if (solid)
                  {
                        painter.OutlineCell(bounds, painter.GetElementPen(BorderSide.SelectionOutline));
                  }
                  else
                  {
                        painter.DrawCellBorders(bounds, painter.GetElementBrush(ElementKind.MarqueeDark), painter.GetElementBrush(ElementKind.MarqueeLight));
                  }
            }
      }
      private void DrawCopyMarquee(ShapeStyle2 painter)
      {
            ActiveSelection copySelection = this.ViewSettings().GetCopySelection();
            this.DrawSelectionOutlines(painter, copySelection, false);
      }
      private void DrawSelection(ShapeStyle2 painter, ActiveSelection selection)
      {
            // With outline-only selection, no fill is drawn and every area is outlined.
            if (this.Options().OutlineSelectionOnly())
            {
                  this.DrawSelectionOutlines(painter, selection, true);
                  return;
            }
            CursorState areaList = selection.Areas();
            Range2 activeArea = selection.ActiveArea();
            bool paneActive = this.Context().IsPaneActiveOrShown();
            int count = areaList.Count();
            // The range set is a reused field, so it is cleared before each draw to drop areas
            // from the previous paint.
            this.selectedAreas.Clear();
            for (int index = 0; index < count; index ++ )
            {
                  this.selectedAreas.Add(areaList.GetArea(index));
            }
            if (paneActive)
            {
                  // When the pane is active, the active area is taken out of the fill set, so the
                  // area holding the cursor is left unfilled; when inactive, every area is filled.
                  this.selectedAreas.Subtract(activeArea);
            }
            FillSpec fill = painter.CreateFillSpec();
            try
            {
                  fill.Clear();
                  RangeSet.Enumerator enumerator = new RangeSet.Enumerator(this.selectedAreas);
                  while (enumerator.MoveNext())
                  {
                        Range2 area;
                        enumerator.GetCurrent(out area);
                        BorderStyle bounds = this.GetCellRange(area, false);
                        // Areas that map to an empty rectangle are skipped so they add nothing to
                        // the fill.
                        if (! bounds.IsEmpty())
                        {
                              // Widening right and bottom by one pixel makes adjacent filled
                              // rectangles meet without a one-pixel gap; an area of 10,10 to 40,30
                              // fills 10,10 to 41,31.
                              int value = bounds.Right();
                              bounds.SetRight(value + 1);
                              value = bounds.Bottom();
                              bounds.SetBottom(value + 1);
                              fill.Add(bounds);
                        }
                  }
                  Canvas brush = painter.GetElementBrush(ElementKind.SelectionFill);
                  painter.FillWithSpec(brush, fill);
            }
            finally
            {
                  // The fill spec is released even if filling throws, so each call to this method
                  // creates one spec and frees it.
                  fill.Release();
            }
            // A single area gets the full selection outline; with several areas only the active
            // area is marked, by a window-text rectangle drawn 2 pixels inside its bounds. With
            // zero areas no outline is drawn.
            if (count == 1)
            {
                  this.DrawSelectionOutlines(painter, selection, true);
            }
            else if (count > 1)
            {
                  BorderStyle activeBounds = this.GetCellRange(activeArea, false);
                  if (! activeBounds.IsEmpty())
                  {
                        activeBounds.Inflate(-2, -2);
                        painter.StrokeCellArea(painter.CreatePen(SpreadsheetGear.SystemColors.WindowText), activeBounds);
                  }
            }
      }
}

