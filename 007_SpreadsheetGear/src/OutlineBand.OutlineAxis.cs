/*
 * Lays out, paints and hit-tests the grouping controls for one axis, rows or columns, of an
 * OutlineBand. The axis keeps one OutlineLevel per outline level of the sheet. Layout resizes and
 * resets that list, gives each level a strip inside the primary rectangle and a label inside the
 * secondary one. It then walks the layout's metrics items and the sheet indexes around them,
 * offering each step to every level through TryBeginButtons and ReserveLines. PaintAxis draws from
 * the state the last Layout left, and FindButton and FindLevel hit-test against that state.
 */
using System.Collections.Generic;
using System.Diagnostics;

internal partial class OutlineBand : UIElement.RendererBase.ElementHost
{
  internal class OutlineAxis
  {
    /// <summary>
    /// Band that supplies the pane, the rectangles used by Layout and the brushes and pens read
    /// while painting.
    /// </summary>
    private readonly OutlineBand owner;
    /// <summary>
    /// Entry i holds level number i + 1; EnsureLevels keeps the count equal to the sheet's level
    /// count on each Layout.
    /// </summary>
    private readonly List<OutlineBand.OutlineLevel> levels;
    /// <summary>
    /// Strip for buttons and lines: GetOtherSideRect on the row axis, GetTrailingRect on the column
    /// axis; ResetBounds sets it to kba.
    /// </summary>
    private CellBounds primaryBounds;
    /// <summary>
    /// Strip for the numbered labels: GetSideRect on the row axis, FullRect on the column axis.
    /// </summary>
    private CellBounds secondaryBounds;
    private bool isRowAxis;

    internal OutlineAxis(OutlineBand A_0, bool A_1)
    {
      this.owner = A_0;
      this.levels = new List<OutlineBand.OutlineLevel>();
      this.isRowAxis = A_1;
    }

    /// <summary>
    /// True only when both ᜂ() and ᜃ() are positive; Layout places labels and PaintAxis draws them
    /// only in that case.
    /// </summary>
    internal bool HasSecondaryBounds()
    {
      if (this.secondaryBounds.ᜂ() > 0)
        return this.secondaryBounds.ᜃ() > 0;
      return false;
    }

    internal bool IsRowAxis()
    {
      return this.isRowAxis;
    }

    internal List<OutlineBand.OutlineLevel> GetLevels()
    {
      return this.levels;
    }

    internal int LevelCount()
    {
      return this.levels.Count;
    }

    internal OutlineBand GetOwner()
    {
      return this.owner;
    }

    internal bool HasPrimaryBounds()
    {
      if (this.primaryBounds.ᜂ() > 0)
        return this.primaryBounds.ᜃ() > 0;
      return false;
    }

    /// <summary>
    /// Conditional("DEBUG") removes calls to this method from builds without DEBUG defined.
    /// </summary>
    [Conditional("DEBUG")]
    internal void DebugDump()
    {
      int num = this.LevelCount();
      if (this.IsRowAxis())
        this.GetOwner().HasWidth();
      else
        this.GetOwner().HasHeight();
      for (int index = 0; index < num; ++index)
      {
      }
    }

    /// <summary>
    /// Clears both strips so the Has*Bounds checks fail and PaintAxis draws nothing, then drops
    /// every level; PaintOutline calls this when the band has no room on this axis.
    /// </summary>
    internal void ResetBounds(ShapeRenderer A_0)
    {
      this.primaryBounds = CellBounds.kba;
      this.secondaryBounds = CellBounds.kba;
      this.levels.Clear();
      this.levels.TrimExcess();
    }

    /// <summary>
    /// Asks the levels in order and returns the first button whose HitTest accepts the point, or
    /// null.
    /// </summary>
    internal OutlineBand.OutlineLevel.OutlineButton FindButton(int A_0, int A_1)
    {
      int num = this.LevelCount();
      for (int index = 0; index < num; ++index)
      {
        OutlineBand.OutlineLevel.OutlineButton button = this.levels[index].FindButton(A_0, A_1);
        if (button != null)
          return button;
      }
      return null;
    }

    /// <summary>
    /// Returns the first level whose label's ᜂ(A_0, A_1) is true, or null.
    /// </summary>
    internal OutlineBand.OutlineLevel FindLevel(int A_0, int A_1)
    {
      int num = this.LevelCount();
      for (int index = 0; index < num; ++index)
      {
        OutlineBand.OutlineLevel level = this.levels[index];
        if (level.Label().ᜂ(A_0, A_1))
          return level;
      }
      return null;
    }

    /// <summary>
    /// Builds the levels' strips, labels, buttons and tick lines for the current pane, in that
    /// order; the walk needs EnsureLevels to have reset every level first.
    /// </summary>
    internal void Layout(ShapeRenderer A_0)
    {
      PaneModel pane = this.GetOwner().GetPane();
      CellLayout cellLayout = pane.knc();
      Worksheet2 sheet = pane.knh();
      int levelCount;
      ListMetrics.Bounds2 metrics;
      bool summaryFirst;
      if (this.isRowAxis)
      {
        levelCount = sheet.ᝄ();
        summaryFirst = sheet.Outline.SummaryRow == SpreadsheetGear.SummaryRow.Above;
        metrics = cellLayout.ᜉ();
      }
      else
      {
        levelCount = sheet.ᝃ();
        summaryFirst = sheet.Outline.SummaryColumn == SpreadsheetGear.SummaryColumn.Left;
        metrics = cellLayout.ᜈ();
      }
      // After this call the list holds exactly levelCount levels, each with no buttons, lines or
      // pending button.
      this.EnsureLevels(A_0, levelCount);
      TextMetrics relativeZoom = A_0.GetOwner();
      int num1 = ColorIndexes.GetSpacingOne(relativeZoom);
      // num2 serves as the strip size per level and as the label's side.
      int num2 = ColorIndexes.GetSpacingTen(relativeZoom);
      if (this.isRowAxis)
      {
        this.primaryBounds = this.GetOwner().GetOtherSideRect();
        this.secondaryBounds = this.GetOwner().GetSideRect();
        for (int index = 0; index < levelCount; ++index)
        {
          OutlineBand.OutlineLevel level = this.levels[index];
          CellBounds bounds = CellBounds.kba;
          // Each level is offset by num1 plus num2 per level above the first; with primary ᜀ() 0,
          // num1 2 and num2 16, level 3 gets 0 + 2 + 32 = 34.
          int num3 = this.primaryBounds.ᜀ() + num1 + num2 * (level.Level() - 1);
          bounds.ᜀ(num3);
          bounds.ᜁ(this.primaryBounds.ᜁ());
          bounds.ᜂ(num2);
          bounds.ᜃ(this.primaryBounds.ᜃ());
          level.SetBounds(bounds);
          if (this.HasSecondaryBounds())
          {
            CenterableCell label = level.Label();
            // Centres the label across the secondary strip; ᜁ() 100, ᜃ() 20 and num2 16 give 100 +
            // (20 - 16) / 2 = 102.
            int num4 = this.secondaryBounds.ᜁ() + (this.secondaryBounds.ᜃ() - num2) / 2;
            label.czs(num3, num4, num2, num2);
            label.ᜀ(ColorIndexes.DefaultFontColor);
          }
        }
      }
      else
      {
        this.primaryBounds = this.GetOwner().GetTrailingRect();
        this.secondaryBounds = this.GetOwner().FullRect();
        for (int index = 0; index < levelCount; ++index)
        {
          OutlineBand.OutlineLevel level = this.levels[index];
          CellBounds bounds = CellBounds.kba;
          int num3 = this.primaryBounds.ᜁ() + num1 + num2 * (level.Level() - 1);
          bounds.ᜀ(this.primaryBounds.ᜀ());
          bounds.ᜁ(num3);
          bounds.ᜂ(this.primaryBounds.ᜂ());
          bounds.ᜃ(num2);
          level.SetBounds(bounds);
          if (this.HasSecondaryBounds())
          {
            CenterableCell label = level.Label();
            int num4 = this.secondaryBounds.ᜀ() + (this.secondaryBounds.ᜂ() - num2) / 2;
            label.czs(num4, num3, num2, num2);
            label.ᜀ(ColorIndexes.DefaultFontColor);
          }
        }
      }
      // Strips and labels stay placed, but no buttons or tick lines are built when ᜊ() is true.
      if (metrics.ᜊ())
        return;
      // previous == -1 marks that no metrics item has been handled yet; previousLevel starts at 1.
      int previous = -1;
      int previousLevel = 1;
      int position;
      // When summaryFirst, position starts from cellLayout's ᜃ()/ᜂ() and grows; otherwise from
      // ᜆ()/ᜇ() and shrinks.
      if (summaryFirst)
        position = this.isRowAxis ? cellLayout.ᜃ() : cellLayout.ᜂ();
      else
        position = this.isRowAxis ? cellLayout.ᜆ() : cellLayout.ᜇ();
      int previousPosition = position;
      for (int count = metrics.ᜃ(), index1 = 0; index1 < count; ++index1)
      {
        // Items go forward when summaryFirst and backward otherwise; with count 4 the order is 3,
        // 2, 1, 0.
        int itemIndex = summaryFirst ? index1 : count - index1 - 1;
        ListMetrics item = metrics.ᜃ(itemIndex);
        int start = item.ᜀ();
        int startLevel = GetOutlineLevel(sheet, start, this.isRowAxis);
        int current = start;
        // For the first item at a level above 1, the sheet is asked with level 1 for an index
        // toward the axis end behind it; a -1 answer starts the walk at that end with
        // previousLevel set to startLevel.
        if (previous == -1)
        {
          if (startLevel > 1)
          {
            int limit;
            if (summaryFirst)
            {
              limit = 0;
              current = sheet.ᜁ(start, limit, 1, true, this.isRowAxis);
            }
            else
            {
              // Fixed upper index for the axis, used as the search bound.
              limit = this.isRowAxis ? 1048575 : 16383;
              current = sheet.ᜀ(start, limit, 1, true, this.isRowAxis);
            }
            if (current == -1)
            {
              current = limit;
              previousLevel = startLevel;
            }
          }
        }
        else
          current = summaryFirst ? previous + 1 : previous - 1;
        // Visits sheet indexes between the previous item and this one; previousPosition equals
        // position, so these indexes take no room.
        while (summaryFirst ? current >= 0 && current < start : current > start)
        {
          int currentLevel = GetOutlineLevel(sheet, current, this.isRowAxis);
          bool collapsed = IsCollapsed(sheet, current, this.isRowAxis);
          this.TryBeginButtons(currentLevel, previousLevel, position, previousPosition, current, this.isRowAxis, summaryFirst, collapsed, true);
          previousLevel = currentLevel;
          // The sheet's ᜀ/ᜁ picks the next index, bounded just short of start and keyed by the
          // current level.
          if (summaryFirst)
            current = sheet.ᜀ(current, start - 1, currentLevel, false, this.isRowAxis);
          else
            current = sheet.ᜁ(current, start + 1, currentLevel, false, this.isRowAxis);
          previousPosition = position;
        }
        // The item itself is offered with the collapsed and isFirst flags set to true.
        this.TryBeginButtons(startLevel, previousLevel, position, previousPosition, start, this.isRowAxis, summaryFirst, true, true);
        previous = start;
        previousLevel = startLevel;
        previousPosition = position;
        // The item's ᜁ() moves position in walk direction; the span from previousPosition to the
        // new position is where ReserveLines places tick marks.
        if (summaryFirst)
          position += item.ᜁ();
        else
          position -= item.ᜁ();
        this.ReserveLines(startLevel, position, previousPosition, this.isRowAxis);
      }
      // After the last item the walk continues toward the axis end so groups still open can be
      // closed; end is one past the upper index, or -1.
      int end;
      int first;
      if (summaryFirst)
      {
        end = this.isRowAxis ? 1048576 : 16384;
        first = previous + 1;
      }
      else
      {
        end = -1;
        first = previous - 1;
      }
      int next = first;
      while (summaryFirst ? next <= end : next >= end)
      {
        int nextLevel;
        bool collapsed;
        bool isFirst;
        // At the end sentinel the level is 1, which no level number is below, so every level
        // closes its pending button.
        if (next == end)
        {
          nextLevel = 1;
          collapsed = false;
          isFirst = false;
        }
        else
        {
          nextLevel = GetOutlineLevel(sheet, next, this.isRowAxis);
          collapsed = IsCollapsed(sheet, next, this.isRowAxis);
          isFirst = next == first;
        }
        // Collapsed indexes move position by 10, others by 0.
        int step = collapsed ? 10 : 0;
        // Stops once no level has a pending button; after the end sentinel closes them all, this
        // always ends the loop.
        if (!this.TryBeginButtons(nextLevel, previousLevel, position, previousPosition, next, this.isRowAxis, summaryFirst, collapsed, isFirst))
          break;
        previousLevel = nextLevel;
        previousPosition = position;
        if (summaryFirst)
        {
          int limit = this.isRowAxis ? 1048575 : 16383;
          next = sheet.ᜀ(next, limit, nextLevel, false, this.isRowAxis);
          position += step;
        }
        else
        {
          int limit = 0;
          next = sheet.ᜁ(next, limit, nextLevel, false, this.isRowAxis);
          position -= step;
        }
        // A -1 from the sheet means no further index, so the next pass uses the end sentinel.
        if (next == -1)
          next = end;
      }
    }

    /// <summary>
    /// Row axis reads the sheet's ᜊ, column axis reads ᜈ.
    /// </summary>
    private static int GetOutlineLevel(Worksheet2 A_0, int A_1, bool A_2)
    {
      if (!A_2)
        return A_0.ᜈ(A_1);
      return A_0.ᜊ(A_1);
    }

    /// <summary>
    /// Row axis reads buk, column axis reads ᜑ.
    /// </summary>
    private static bool IsCollapsed(Worksheet2 A_0, int A_1, bool A_2)
    {
      if (!A_2)
        return A_0.ᜑ(A_1);
      return A_0.buk(A_1);
    }

    /// <summary>
    /// Draws the primary strip with each level's lines and buttons, then the secondary strip with
    /// each label, each filled, clipped and unclipped in turn; either part is skipped when its
    /// strip is empty.
    /// </summary>
    internal void PaintAxis(ShapeRenderer A_0)
    {
      if (this.HasPrimaryBounds())
      {
        ChartItem background = this.GetOwner().GetBackground();
        LineFormat borderLine = this.GetOwner().GetBorderLine();
        LineFormat linePen = this.GetOwner().GetLinePen();
        LineFormat markLine = this.GetOwner().GetMarkLine();
        A_0.FillOutlinedRect(background, borderLine, this.primaryBounds);
        A_0.ClipTo(this.primaryBounds);
        int count = this.LevelCount();
        for (int index = 0; index < count; ++index)
          this.levels[index].PaintLevel(A_0, background, borderLine, linePen, markLine);
        A_0.ResetClip();
      }
      if (!this.HasSecondaryBounds())
        return;
      ChartItem background1 = this.GetOwner().GetBackground();
      LineFormat borderLine1 = this.GetOwner().GetBorderLine();
      A_0.FillOutlinedRect(background1, borderLine1, this.secondaryBounds);
      A_0.ClipTo(this.secondaryBounds);
      int count1 = this.LevelCount();
      for (int index = 0; index < count1; ++index)
        this.levels[index].PaintLabel(A_0, background1, borderLine1);
      A_0.ResetClip();
    }

    /// <summary>
    /// |= calls every level without short-circuiting; returns true when any level still has a
    /// pending button.
    /// </summary>
    private bool TryBeginButtons(int A_0, int A_1, int A_2, int A_3, int A_4, bool A_5, bool A_6, bool A_7, bool A_8)
    {
      bool flag = false;
      int num = this.LevelCount();
      for (int index = 0; index < num; ++index)
        flag |= this.levels[index].TryBeginButton(A_0, A_1, A_2, A_3, A_4, A_5, A_6, A_7, A_8);
      return flag;
    }

    private void ReserveLines(int A_0, int A_1, int A_2, bool A_3)
    {
      int num = this.LevelCount();
      for (int index = 0; index < num; ++index)
        this.levels[index].ReserveLines(A_0, A_1, A_2, A_3);
    }

    /// <summary>
    /// Grows by adding levels numbered index + 1 or shrinks from the end; two levels and A_1 of 4
    /// adds levels 3 and 4. Every kept level is reset so no earlier layout's buttons remain.
    /// </summary>
    private void EnsureLevels(ShapeRenderer A_0, int A_1)
    {
      int num = this.LevelCount();
      if (A_1 > num)
      {
        for (int index = num; index < A_1; ++index)
          this.levels.Add(new OutlineBand.OutlineLevel(this, index + 1));
      }
      else if (A_1 < num)
      {
        this.levels.RemoveRange(A_1, num - A_1);
        this.levels.TrimExcess();
      }
      for (int index = 0; index < A_1; ++index)
        this.levels[index].Reset2();
    }
  }
}
