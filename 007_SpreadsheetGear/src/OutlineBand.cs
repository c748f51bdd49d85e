internal partial class OutlineBand : UIElement.RendererBase.ElementHost
{
  /// <summary>
  /// Source of the worksheet, cell layout, page layout and the state ᜅ() flags after layout.
  /// </summary>
  private readonly PaneModel pane;
  /// <summary>
  /// Row axis is laid out from width, column axis from height.
  /// </summary>
  private readonly OutlineBand.OutlineAxis rowAxis;
  private readonly OutlineBand.OutlineAxis columnAxis;
  /// <summary>
  /// Band rectangle stored by SetBounds; a size of 0 on one side turns its axis off.
  /// </summary>
  private int left;
  private int width;
  private int top;
  private int height;
  /// <summary>
  /// The four paint resources hold values only while Paint runs and are cleared at its end.
  /// </summary>
  private LineFormat borderLine;
  private ChartItem background;
  /// <summary>
  /// Set when PaintOutline runs a layout; Paint draws only in that case and clears it afterwards.
  /// </summary>
  private bool laidOut;
  private LineFormat markLine;
  private LineFormat linePen;

  internal OutlineBand(PaneModel A_0)
  {
    this.pane = A_0;
    this.rowAxis = new OutlineBand.OutlineAxis(this, true);
    this.columnAxis = new OutlineBand.OutlineAxis(this, false);
  }

  internal int Bottom()
  {
    return this.top + this.height;
  }

  /// <summary>
  /// Column-axis label strip, starting at the band's right edge with the page layout's TrailingSize
  /// as width.
  /// </summary>
  internal CellBounds FullRect()
  {
    return new CellBounds(this.GetRight(), this.GetTop(), this.GetPageLayout().TrailingSize(), this.GetHeight());
  }

  internal int GetHeight()
  {
    return this.height;
  }

  internal OutlineBand.OutlineAxis ColumnAxis()
  {
    return this.columnAxis;
  }

  /// <summary>
  /// Column-axis button strip from RowEnd to AxisSize; RowEnd 40 and AxisSize 300 give width 260.
  /// </summary>
  internal CellBounds GetTrailingRect()
  {
    return new CellBounds(this.GetPageLayout().RowEnd(), this.GetTop(), this.GetPageLayout().AxisSize() - this.GetPageLayout().RowEnd(), this.GetHeight());
  }

  internal bool HasHeight()
  {
    return this.height > 0;
  }

  internal int GetTop()
  {
    return this.top;
  }

  /// <summary>
  /// Row-axis label strip directly below the band.
  /// </summary>
  internal CellBounds GetSideRect()
  {
    return new CellBounds(this.GetLeft(), this.Bottom(), this.GetWidth(), this.GetPageLayout().SpanLength());
  }

  internal OutlineBand.OutlineAxis RowAxis()
  {
    return this.rowAxis;
  }

  /// <summary>
  /// Row-axis button strip from ColumnEnd to AxisLength along the band's width.
  /// </summary>
  internal CellBounds GetOtherSideRect()
  {
    return new CellBounds(this.GetLeft(), this.GetPageLayout().ColumnEnd(), this.GetWidth(), this.GetPageLayout().AxisLength() - this.GetPageLayout().ColumnEnd());
  }

  internal int GetRight()
  {
    return this.left + this.width;
  }

  internal bool HasWidth()
  {
    return this.width > 0;
  }

  internal int GetWidth()
  {
    return this.width;
  }

  internal int GetLeft()
  {
    return this.left;
  }

  internal CellBounds GetRect()
  {
    return new CellBounds(this.left, this.top, this.width, this.height);
  }

  internal bool HasOutline()
  {
    return this.HasWidth() && this.HasHeight();
  }

  /// <summary>
  /// Does nothing when the pane's ᜅ().SkipSpaces() is false; otherwise lays out each axis with room
  /// and resets the other, then passes DirtyFlags.ᜄ to ᜅ().ᜀ.
  /// </summary>
  internal void PaintOutline(ShapeRenderer A_0)
  {
    if (!this.pane.ᜅ().SkipSpaces())
      return;
    this.SetLaidOut(true);
    this.ᜂ(A_0, false);
    if (this.HasWidth())
      this.rowAxis.Layout(A_0);
    else
      this.rowAxis.ResetBounds(A_0);
    if (this.HasHeight())
      this.columnAxis.Layout(A_0);
    else
      this.columnAxis.ResetBounds(A_0);
    this.ᜁ(A_0, false);
    this.pane.ᜅ().ᜀ(DirtyFlags.ᜄ);
  }

  /// <summary>
  /// True when the point is in any of the four axis rectangles, row-axis rectangles tested first.
  /// </summary>
  internal bool HitTest(int A_0, int A_1)
  {
    if (!this.HitTestButtons(A_0, A_1))
      return this.HitTestAny(A_0, A_1);
    return true;
  }

  internal bool HitTestTrailing(int A_0, int A_1)
  {
    if (this.HasHeight())
      return this.GetTrailingRect().ᜀ(A_0, A_1);
    return false;
  }

  internal bool HitTestLeading(int A_0, int A_1)
  {
    if (this.HasHeight())
      return this.FullRect().ᜀ(A_0, A_1);
    return false;
  }

  internal bool HitTestAny(int A_0, int A_1)
  {
    if (!this.HitTestTrailing(A_0, A_1))
      return this.HitTestLeading(A_0, A_1);
    return true;
  }

  /// <summary>
  /// Picks the axis whose button strip holds the point; these are the rectangles Layout used as
  /// primary bounds.
  /// </summary>
  internal OutlineBand.OutlineLevel.OutlineButton FindButton(int A_0, int A_1)
  {
    if (this.HitTestOtherSide(A_0, A_1))
      return this.rowAxis.FindButton(A_0, A_1);
    if (this.HitTestTrailing(A_0, A_1))
      return this.columnAxis.FindButton(A_0, A_1);
    return null;
  }

  /// <summary>
  /// Picks the axis whose label strip holds the point.
  /// </summary>
  internal OutlineBand.OutlineLevel FindLevel(int A_0, int A_1)
  {
    if (this.HitTestSide(A_0, A_1))
      return this.rowAxis.FindLevel(A_0, A_1);
    if (this.HitTestLeading(A_0, A_1))
      return this.columnAxis.FindLevel(A_0, A_1);
    return null;
  }

  internal bool HitTestOtherSide(int A_0, int A_1)
  {
    if (this.HasWidth())
      return this.GetOtherSideRect().ᜀ(A_0, A_1);
    return false;
  }

  internal bool HitTestSide(int A_0, int A_1)
  {
    if (this.HasWidth())
      return this.GetSideRect().ᜀ(A_0, A_1);
    return false;
  }

  internal bool HitTestButtons(int A_0, int A_1)
  {
    if (!this.HitTestOtherSide(A_0, A_1))
      return this.HitTestSide(A_0, A_1);
    return true;
  }

  /// <summary>
  /// The corner rectangle counts only when both width and height are positive.
  /// </summary>
  internal bool HitTestSummary(int A_0, int A_1)
  {
    if (this.HasOutline())
      return this.GetRect().ᜀ(A_0, A_1);
    return false;
  }

  internal void SetBounds(int A_0, int A_1, int A_2, int A_3)
  {
    this.left = A_0;
    this.top = A_1;
    this.width = A_2;
    this.height = A_3;
  }

  /// <summary>
  /// Runs the layout, then draws both axes and, when both sizes are positive, the corner box using
  /// resources fetched for this call; the mark pen is the same as the line pen.
  /// </summary>
  internal override void Paint(ShapeRenderer A_0)
  {
    this.PaintOutline(A_0);
    if (!this.IsLaidOut())
      return;
    this.ᜂ(A_0, true);
    A_0.Flush();
    if (this.HasWidth() || this.HasHeight())
    {
      this.SetBackground(A_0.GetRoleBrush(ValueKind.Option5));
      this.SetBorderLine(A_0.GetEdgePen(BorderSide.ᜀ));
      this.SetLinePen(A_0.GetEdgePen(BorderSide.ᜃ));
      this.SetMarkLine(this.GetLinePen());
      this.rowAxis.PaintAxis(A_0);
      this.columnAxis.PaintAxis(A_0);
      if (this.HasOutline())
        A_0.FillOutlinedRect(this.GetBackground(), this.GetBorderLine(), this.GetRect());
      this.SetBackground(null);
      this.SetBorderLine(null);
      this.SetLinePen(null);
      this.SetMarkLine(null);
    }
    this.ᜁ(A_0, true);
    this.SetLaidOut(false);
  }

  private LineFormat GetBorderLine()
  {
    return this.borderLine;
  }

  private void SetBorderLine(LineFormat A_0)
  {
    this.borderLine = A_0;
  }

  private ChartItem GetBackground()
  {
    return this.background;
  }

  private void SetBackground(ChartItem A_0)
  {
    this.background = A_0;
  }

  private PageLayout GetPageLayout()
  {
    return this.pane.ᜄ();
  }

  private bool IsLaidOut()
  {
    return this.laidOut;
  }

  private void SetLaidOut(bool A_0)
  {
    this.laidOut = A_0;
  }

  private PaneModel GetPane()
  {
    return this.pane;
  }

  private LineFormat GetMarkLine()
  {
    return this.markLine;
  }

  private void SetMarkLine(LineFormat A_0)
  {
    this.markLine = A_0;
  }

  private LineFormat GetLinePen()
  {
    return this.linePen;
  }

  private void SetLinePen(LineFormat A_0)
  {
    this.linePen = A_0;
  }
}
