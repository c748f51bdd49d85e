/*
 * Holds one outline level's layout on an axis: its strip, numbered label, tick lines and finished
 * buttons. During OutlineAxis.Layout, TryBeginButton opens a pending button when the walk steps
 * from an entry at this level to a deeper one, and closes it when the walk returns to this level
 * or shallower. The button is kept only if UpdateLines accepts it. ReserveLines adds short ticks
 * for items at this level. OutlineButton gets its box from Arrange and its bracket and mark lines
 * from UpdateLines; PaintButton draws them and HitTest checks the enlarged box or the line area.
 */
using System;
using System.Diagnostics;

internal partial class OutlineBand : UIElement.RendererBase.ElementHost
{
  internal class OutlineLevel
  {
    /// <summary>
    /// Buttons finished in the last layout; Reset2 empties it.
    /// </summary>
    private readonly OutlineBand.OutlineLevel.OutlineButton.OutlineButtonList buttons;
    /// <summary>
    /// Tick segments added by ReserveLines and drawn first in PaintLevel.
    /// </summary>
    private readonly LineSegment.LineSet lines;
    private readonly OutlineBand.OutlineAxis axis;
    private readonly CenterableCell label;
    /// <summary>
    /// Strip set by Layout; Arrange takes it by ref as the template for a button's size.
    /// </summary>
    private CellBounds bounds;
    /// <summary>
    /// One-based level number, also used as the label text.
    /// </summary>
    private int level;
    private const int MinimumSpacing = 2;
    /// <summary>
    /// Button opened but not yet closed, or null; a level never has more than one.
    /// </summary>
    private OutlineBand.OutlineLevel.OutlineButton pendingButton;

    internal OutlineLevel(OutlineBand.OutlineAxis A_0, int A_1)
    {
      this.axis = A_0;
      this.level = A_1;
      this.buttons = new OutlineBand.OutlineLevel.OutlineButton.OutlineButtonList();
      this.lines = new LineSegment.LineSet();
      this.label = new CenterableCell();
      this.label.ᜀ(7.25f);
      this.label.ᜁ(A_1.ToString());
    }

    internal int ButtonCount()
    {
      return this.buttons.Count;
    }

    internal CenterableCell Label()
    {
      return this.label;
    }

    internal bool HasBounds()
    {
      return this.axis.HasSecondaryBounds();
    }

    internal bool IsRowAxis()
    {
      return this.axis.IsRowAxis();
    }

    internal OutlineBand.OutlineLevel.OutlineButton.OutlineButtonList Buttons()
    {
      return this.buttons;
    }

    internal int Level()
    {
      return this.level;
    }

    internal CellBounds GetBounds()
    {
      return this.bounds;
    }

    internal void SetBounds(CellBounds A_0)
    {
      this.bounds = A_0;
    }

    internal int LineCount()
    {
      return this.lines.ᜀ();
    }

    /// <summary>
    /// ᜀ() plus a quarter of ᜂ(), at least 2; ᜀ() 34 and ᜂ() 16 give 38, while ᜂ() 4 gives 36.
    /// </summary>
    internal int EndCoordinate()
    {
      return this.bounds.ᜀ() + Math.Max(2, this.bounds.ᜂ() / 4);
    }

    internal int ExtentEnd()
    {
      return this.bounds.ᜁ() + Math.Max(2, this.bounds.ᜃ() / 4);
    }

    internal bool HasParentSummary()
    {
      return this.axis.HasPrimaryBounds();
    }

    [Conditional("DEBUG")]
    internal void DebugDump()
    {
      CellLayout cellLayout = this.axis.GetOwner().GetPane().knc();
      if (this.IsRowAxis())
        cellLayout.ᜉ();
      else
        cellLayout.ᜈ();
      for (int index = 0; index < this.ButtonCount(); ++index)
      {
      }
    }

    /// <summary>
    /// Opens a button only when the entry is deeper than this level, the previous entry is at
    /// exactly this level, A_8 is set and none is pending. Arrange receives A_7 as hasLine and A_6
    /// as isReversed. A shallower or equal entry closes the pending one. For level 2, entries at
    /// levels 2, 3, 2 open at the 3 and close at the second 2.
    /// </summary>
    internal bool TryBeginButton(int A_0, int A_1, int A_2, int A_3, int A_4, bool A_5, bool A_6, bool A_7, bool A_8)
    {
      if (A_0 > this.level)
      {
        if (A_8 && this.pendingButton == null && A_1 == this.level)
        {
          this.pendingButton = this.buttons.Make();
          this.pendingButton.Arrange(ref this.bounds, A_2, A_3, A_4, A_5, A_7, A_6);
        }
      }
      else if (this.pendingButton != null)
      {
        // A rejected button is dropped without joining the list.
        if (this.pendingButton.UpdateLines(A_2, A_4))
          this.buttons.Add(this.pendingButton);
        this.pendingButton = null;
      }
      return this.pendingButton != null;
    }

    /// <summary>
    /// Only levels above 1 with a matching level add a tick, 2 long, at the midpoint plus one of
    /// the two positions; positions 100 and 120 give 111. Rows get a horizontal tick from
    /// EndCoordinate, columns a vertical one from ExtentEnd.
    /// </summary>
    internal void ReserveLines(int A_0, int A_1, int A_2, bool A_3)
    {
      if (this.level <= 1 || A_0 != this.level)
        return;
      int num = (A_1 + A_2) / 2 + 1;
      int x1;
      int x2;
      int y1;
      int y2;
      if (A_3)
      {
        x1 = this.EndCoordinate();
        x2 = x1 + 2;
        y1 = num;
        y2 = num;
      }
      else
      {
        x1 = num;
        x2 = num;
        y1 = this.ExtentEnd();
        y2 = y1 + 2;
      }
      this.lines.ᜀ(x1, y1, x2, y2);
    }

    internal OutlineBand.OutlineLevel.OutlineButton FindButton(int A_0, int A_1)
    {
      int count = this.ButtonCount();
      for (int index = 0; index < count; ++index)
      {
        OutlineBand.OutlineLevel.OutlineButton button = this.buttons[index];
        if (button.HitTest(A_0, A_1))
          return button;
      }
      return null;
    }

    /// <summary>
    /// Tick lines and button bracket lines use A_3; A_4 goes to the mark inside each button.
    /// </summary>
    internal void PaintLevel(ShapeRenderer A_0, ChartItem A_1, LineFormat A_2, LineFormat A_3, LineFormat A_4)
    {
      this.lines.ᜀ(A_0, A_3);
      int count = this.ButtonCount();
      for (int index = 0; index < count; ++index)
        this.buttons[index].PaintButton(A_0, A_1, A_2, A_3, A_4);
    }

    internal void PaintLabel(ShapeRenderer A_0, ChartItem A_1, LineFormat A_2)
    {
      this.Label().cfa(false);
      this.Label().ᜁ(A_0);
      this.Label().ᦽ(A_0, A_1, A_2);
    }

    /// <summary>
    /// Clears buttons, ticks and the pending button so nothing from the previous layout carries
    /// into the next walk.
    /// </summary>
    internal void Reset2()
    {
      this.buttons.Reset(0);
      this.lines.ᜁ();
      this.pendingButton = null;
    }

    internal class OutlineButton : UIElement
    {
      private CellBounds bounds;
      private bool isRow;
      /// <summary>
      /// Set from the collapsed flag passed to Arrange; controls whether a bracket line is drawn
      /// and hit-tested.
      /// </summary>
      private bool hasLine;
      /// <summary>
      /// Set from summaryFirst; flips the direction of lineOffset, pivot and AnchorEdge.
      /// </summary>
      private bool isReversed;
      private int anchor;
      private int pivot;
      /// <summary>
      /// Midpoint of the two positions given to Arrange; the bracket line starts here.
      /// </summary>
      private int center;
      private int lineOffset;
      private const int LineLength = 5;

      /// <summary>
      /// The mark inside the box is drawn only when the box is at least 9 along the dimension isRow
      /// selects.
      /// </summary>
      internal bool HasWideExtent()
      {
        return this.isRow ? this.bounds.ᜃ() >= 9 : this.bounds.ᜂ() >= 9;
      }

      internal bool HasExtent()
      {
        return this.isRow ? this.bounds.ᜃ() > 0 : this.bounds.ᜂ() > 0;
      }

      internal int StartCoord()
      {
        return this.bounds.ᜀ() + Math.Max(2, this.bounds.ᜂ() / 4);
      }

      internal int EndCoord()
      {
        return this.bounds.ᜁ() + Math.Max(2, this.bounds.ᜃ() / 4);
      }

      internal bool HasLine()
      {
        return this.hasLine;
      }

      internal bool IsReversed()
      {
        return this.isReversed;
      }

      internal bool IsRowButton()
      {
        return this.isRow;
      }

      internal int LineCount1()
      {
        return this.lines.ᜀ();
      }

      internal int LineOffset()
      {
        return this.lineOffset;
      }

      internal int CenterY()
      {
        return this.center;
      }

      internal int Pivot()
      {
        return this.pivot;
      }

      internal int Anchor()
      {
        return this.anchor;
      }

      /// <summary>
      /// Index one past the anchor in walk direction: anchor + 1, or anchor - 1 when reversed.
      /// </summary>
      internal int AnchorEdge()
      {
        return !this.isReversed ? this.anchor + 1 : this.anchor - 1;
      }

      internal int SecondaryLineCount()
      {
        return this.secondaryLines.ᜀ();
      }

      internal override ElementKind GetKind()
      {
        return ElementKind.ᜄ;
      }

      [Conditional("DEBUG")]
      internal void DebugTrace()
      {
      }

      /// <summary>
      /// A_0 is the closing position, A_1 the closing index. Rejects a zero-length button and one
      /// with neither line nor box. Otherwise it sets lineOffset and pivot, adds the bracket line
      /// and a 5-long foot, then the mark.
      /// </summary>
      internal bool UpdateLines(int A_0, int A_1)
      {
        if (A_0 == this.center)
          return false;
        if (!this.hasLine && !this.HasExtent())
          return false;
        if (this.isReversed)
        {
          this.lineOffset = A_0 - 2;
          this.pivot = A_1 - 1;
        }
        else
        {
          // With StartCoord 38, center 50 and A_0 80 on a row, lineOffset is 83, the line runs
          // from (38,50) to (38,83) and the foot from (37,83) to (42,83).
          this.lineOffset = A_0 + 3;
          this.pivot = A_1 + 1;
        }
        if (this.hasLine)
        {
          if (this.isRow)
          {
            int start = this.StartCoord();
            int middle = this.CenterY();
            int offset = this.LineOffset();
            this.lines.ᜀ(start, middle, start, offset);
            --start;
            this.lines.ᜀ(start, offset, start + 5, offset);
          }
          else
          {
            int middle = this.CenterY();
            int offset = this.LineOffset();
            int end = this.EndCoord();
            this.lines.ᜀ(middle, end, offset, end);
            --end;
            this.lines.ᜀ(offset, end, offset, end + 5);
          }
        }
        // Draws a bar through the box's middle, inset 3 on the ᜀ/ᜁ side and 2 on the ᜅ/ᜇ side;
        // without a bracket line a crossing bar is added as well.
        if (this.HasWideExtent())
        {
          int num1 = this.bounds.ᜀ() + 3;
          int num2 = this.bounds.ᜁ() + 3;
          int num3 = this.bounds.ᜅ() - 2;
          int num4 = this.bounds.ᜇ() - 2;
          int num5 = (num2 + num4) / 2;
          this.secondaryLines.ᜀ(num1, num5, num3, num5);
          if (!this.hasLine)
          {
            int num6 = (num1 + num3) / 2;
            this.secondaryLines.ᜀ(num6, num2, num6, num4);
          }
        }
        return true;
      }

      /// <summary>
      /// Accepts a point inside the enlarged box or inside the bracket line's area.
      /// </summary>
      internal bool HitTest(int A_0, int A_1)
      {
        if (!this.GetHitBounds().ᜀ(A_0, A_1))
          return this.GetLineHitBounds().ᜀ(A_0, A_1);
        return true;
      }

      internal override void Clear()
      {
        this.bounds = CellBounds.kba;
      }

      /// <summary>
      /// The box's side comes from the level strip and is centred on the two positions' midpoint,
      /// clamped between them. Positions 100 and 140 with side 16 give 112 to 128; positions 100
      /// and 110 give 100 to 110, narrower than the side.
      /// </summary>
      internal void Arrange(ref CellBounds A_0, int A_1, int A_2, int A_3, bool A_4, bool A_5, bool A_6)
      {
        this.hasLine = A_5;
        this.isReversed = A_6;
        this.anchor = A_3;
        this.center = (A_1 + A_2) / 2;
        int num1 = Math.Min(A_1, A_2);
        int num2 = Math.Max(A_1, A_2);
        if (this.isRow = A_4)
        {
          int num3 = A_0.ᜂ();
          int num4 = A_0.ᜀ();
          int num5 = Math.Max(this.center - num3 / 2, num1);
          int num6 = num4 + num3;
          int num7 = Math.Min(num5 + num3, num2);
          this.bounds = CellBounds.ᜀ(num4, num5, num6, num7);
        }
        else
        {
          int num3 = A_0.ᜃ();
          int num4 = Math.Max(this.center - num3 / 2, num1);
          int num5 = A_0.ᜁ();
          int num6 = Math.Min(num4 + num3, num2);
          int num7 = num5 + num3;
          this.bounds = CellBounds.ᜀ(num4, num5, num6, num7);
        }
      }

      /// <summary>
      /// Bracket lines first, then the box when it has extent, then the mark over it.
      /// </summary>
      internal void PaintButton(ShapeRenderer A_0, ChartItem A_1, LineFormat A_2, LineFormat A_3, LineFormat A_4)
      {
        this.lines.ᜀ(A_0, A_3);
        if (this.HasExtent())
          A_0.FillOutlinedRect(A_1, A_2, this.bounds);
        this.secondaryLines.ᜀ(A_0, A_4);
      }

      /// <summary>
      /// Empties both line sets and the box, so HasExtent turns false.
      /// </summary>
      internal override void ResetLines()
      {
        this.lines.ᜁ(0);
        this.secondaryLines.ᜁ(0);
        this.bounds = CellBounds.kba;
      }

      /// <summary>
      /// Box grown by 1 at ᜀ/ᜁ, by 4 in ᜂ and by 3 in ᜃ; kba when there is no box.
      /// </summary>
      private CellBounds GetHitBounds()
      {
        if (!this.HasExtent())
          return CellBounds.kba;
        CellBounds hitBounds = this.bounds;
        hitBounds.ᜀ(hitBounds.ᜀ() - 1);
        hitBounds.ᜁ(hitBounds.ᜁ() - 1);
        hitBounds.ᜂ(hitBounds.ᜂ() + 4);
        hitBounds.ᜃ(hitBounds.ᜃ() + 3);
        return hitBounds;
      }

      /// <summary>
      /// Covers the line from 2 before the smaller of center and lineOffset to 2 past the larger, 5
      /// wide starting 2 before StartCoord or EndCoord; center 50 and lineOffset 83 span 48 to 85.
      /// </summary>
      private CellBounds GetLineHitBounds()
      {
        if (!this.hasLine)
          return CellBounds.kba;
        int num1 = Math.Min(this.center, this.lineOffset) - 2;
        int num2 = Math.Max(this.center, this.lineOffset) + 2;
        if (this.isRow)
        {
          int num3 = this.StartCoord() - 2;
          return CellBounds.ᜀ(num3, num1, num3 + 5, num2);
        }
        int num4 = this.EndCoord() - 2;
        return CellBounds.ᜀ(num1, num4, num2, num4 + 5);
      }

      private readonly LineSegment.LineSet lines = new LineSegment.LineSet();
      private readonly LineSegment.LineSet secondaryLines = new LineSegment.LineSet();

      /// <summary>
      /// Supplies new OutlineButton items and clears each button's lines and box before the base
      /// Reset.
      /// </summary>
      internal class OutlineButtonList : UIElement.UIList<OutlineBand.OutlineLevel.OutlineButton>
      {
        internal override UIElement CreateUIElement()
        {
          return new OutlineBand.OutlineLevel.OutlineButton();
        }

        internal override void Reset(int capacity)
        {
          for (int index = 0; index < this.Count; ++index)
            this[index].ResetLines();
          base.Reset(capacity);
        }
      }
    }
  }
}
