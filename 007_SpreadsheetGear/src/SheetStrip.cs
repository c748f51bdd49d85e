/*
 * Draws a row of sheet tabs beside four scroll buttons, and handles input on them, in a horizontal
 * form or a vertical form with slanted tabs, chosen by the subclass. SheetStrip owns a CellExtent
 * for its own rectangle, a StripHandles set of arrow buttons placed at its left edge, and a
 * StripSelection that keeps the index of the first visible sheet and a list of StripCell tabs.
 * Arrange places the handles and gives the remaining width to the selection. Changes to bounds,
 * first index or active sheet set Layout or Position flags on the edit session's RefreshTracker,
 * and the next Draw runs Relayout to rebuild the tabs before painting them. Clicking a handle
 * moves the first index, and MoveSelection activates the sheet next to the active one.
 */
using FontStyle = System.Drawing.FontStyle;
internal abstract class SheetStrip : UIElement.RendererBase
{
	private readonly IWorkbookWindow workbookWindow;

	private SheetStrip.StripSelection selection;

	private SheetStrip.StripHandles handles;

	private CellExtent extent;

	private SheetToolBase hitTarget;

	private bool isDirty;

	private bool needsReset;

	private bool isActive;

	/// <summary>
	/// Created on first use by GetSheetWindows and kept for the strip's lifetime; each later call
	/// only refreshes it.
	/// </summary>
	private SheetWindowList sheetWindows;

	[System.Runtime.CompilerServices.SpecialName]
	internal abstract bool IsHorizontal();

	internal abstract SheetToolBase CreateHitTarget();

	internal abstract bool MatchesCell(SheetStrip.StripCell cell, TextMetrics metrics, int x, int y);

	/// <summary>
	/// CreateParts must run before CreateHitTarget, so that a subclass's hit target finds the
	/// selection, handles and extent already in place.
	/// </summary>
	internal SheetStrip(IWorkbookWindow window)
	{
		this.workbookWindow = window;
		this.CreateParts();
		this.hitTarget = this.CreateHitTarget();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal CellBounds Bounds()
	{
		return this.extent.GetRect();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Arrange(CellBounds bounds)
	{
		// Work is done only when the bounds really change, so repeated Arrange calls with the same
		// rectangle neither move the handles nor force a relayout of the tabs.
		if (CellBounds.AreDifferent(this.Bounds(), bounds))
		{
			this.extent.SetRect(bounds);
			int handleWidth;
			int handleHeight;
			int cellHeight;
			// Horizontal strips use square handles of the strip's height. Vertical strips shave
			// one pixel from the width and two from the height, because LayoutHandles also shifts
			// them one pixel right and down. For example, height 17 gives 17x17 handles in one
			// case and 16x15 in the other.
			if (this.IsHorizontal())
			{
				handleWidth = this.Height();
				handleHeight = this.Height();
				cellHeight = this.Height();
			}
			else
			{
				handleWidth = this.Height() - 1;
				handleHeight = this.Height() - 2;
				cellHeight = this.Height() - 1;
			}

			// The tabs start where the last handle ends and run to the strip's right edge.
			// SetLayoutBounds flags a layout only when this rectangle differs from the current
			// one.
			int cellsLeft = this.handles.LayoutHandles(this.Left(), this.Top(), handleWidth, handleHeight);
			int cellsWidth = this.Right() - cellsLeft;
			this.selection.SetLayoutBounds(new CellBounds(cellsLeft, this.Top(), cellsWidth, cellHeight));
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Left()
	{
		return this.extent.Left();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Top()
	{
		return this.extent.Top();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Width()
	{
		return this.extent.Width();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Height()
	{
		return this.extent.Height();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Right()
	{
		return this.extent.Right();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Bottom()
	{
		return this.extent.Bottom();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal WindowInteractionBase GetSheetView()
	{
		return this.Context().Interaction;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SheetStrip.StripHandles Handles()
	{
		return this.handles;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SheetStrip.StripSelection Selection()
	{
		return this.selection;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override ElementKind GetKind()
	{
		return ElementKind.Strip;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsActive()
	{
		return this.isActive;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetActive(bool active)
	{
		this.isActive = active;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal IWorkbookWindow Context()
	{
		return this.workbookWindow;
	}

	/// <summary>
	/// The window's sheets in tab order, brought up to date on each call.
	/// </summary>
	internal SheetWindowList GetSheetWindows()
	{
		// The list is built lazily from the workbook window, and Refresh runs on every call, so
		// callers always index into current sheet data rather than a snapshot taken at creation.
		if (this.sheetWindows == null)
		{
			this.sheetWindows = new SheetWindowList(this.workbookWindow);
		}
		return this.sheetWindows.Refresh();
	}

	internal void RebuildIfDirty()
	{
		// New parts discard the old tab list and handles. needsReset makes the next Draw release
		// the old drawing resources and flag a full relayout before anything is painted.
		if (this.isDirty)
		{
			this.CreateParts();
			this.needsReset = true;
			this.isDirty = false;
		}
	}

	internal SheetToolBase FindHitTarget(InputEventArgs args)
	{
		// No tool is returned while a layout is pending, because the tab positions that the hit
		// target would test against have not been rebuilt yet.
		if (!this.GetRefreshTracker().IsLayoutPending() && this.hitTarget.IsApplicable(args))
		{
			return this.hitTarget;
		}

		return null;
	}

	internal void MarkDirty()
	{
		this.isDirty = true;
	}

	internal void Refresh(UpdateFlags flags)
	{
		this.InvalidateRect(this.Bounds(), flags);
	}

	internal override void Draw(ShapeRenderer renderer)
	{
		// The reset must come before BeginRender: ResetCache sets both Layout and Position
		// pending, so the RebuildCells call below lays the tabs out again from scratch.
		if (this.needsReset)
		{
			this.ReleaseResources(renderer, LinePaintMode.Full);
			this.ResetCache();
			this.needsReset = false;
		}

		this.BeginRender(renderer);
		this.RenderBackground(renderer, true);
		if (this.IsActive())
		{
			// Tabs, outline and handles are painted only when renderer.IsClipped reports true for
			// the strip's bounds. Zoom is forced to 100 so the strip never scales with the sheet.
			if (renderer.IsClipped(this.Bounds()))
			{
				renderer.SetZoomPercent(100);
				renderer.ClipTo(this.Bounds());
				if (!this.IsHorizontal())
				{
					ChartItem background = renderer.GetRoleBrush(ValueKind.Option5);
					this.extent.DrawFrame(renderer, background, null);
				}

				// The order matters. RebuildCells relays out if needed and paints only
				// unhighlighted tabs, the vertical outline follows, and UpdateCells then paints
				// the highlighted tab last so it lies over its neighbours.
				this.selection.RebuildCells(renderer);
				if (!this.IsHorizontal())
				{
					LineFormat outline = renderer.GetEdgePen(BorderSide.Outline);
					renderer.DrawSegment(outline, this.Left(), this.Top(), this.Width() - 1, this.Height() - 1);
				}

				this.selection.UpdateCells(renderer);
				this.handles.PaintHandles(renderer);
				// In the vertical form, two lines are drawn along the top edge, split at the point
				// where the tabs begin after the handles.
				if (!this.IsHorizontal())
				{
					int cellsLeft = this.selection.LayoutBounds().Left();
					LineFormat outline = renderer.GetEdgePen(BorderSide.Outline);
					renderer.DrawArc(outline, this.Left(), this.Top(), cellsLeft, this.Top());
					renderer.DrawArc(outline, cellsLeft, this.Top(), cellsLeft, this.Right());
				}

				renderer.ResetClip();
			}
		}
		else
		{
			// An inactive strip removes its tab elements and still draws the handles.
			this.selection.ClearCells(renderer);
			this.handles.DrawHandles(renderer);
		}

		this.EndRender(renderer, true);
	}

	/// <summary>
	/// Opens the group the strip's parts draw in.
	/// </summary>
	private void RenderBackground(ShapeRenderer renderer, bool group)
	{
		this.BeginRender(renderer, group);
	}

	/// <summary>
	/// After the parts were made anew, the tabs are laid out again from the first sheet.
	/// </summary>
	private void ResetCache()
	{
		this.GetRefreshTracker().SetPending(RefreshFlags.Layout | RefreshFlags.Position);
	}

	internal void MoveSelection(bool forward)
	{
		if (this.IsActive())
		{
			// While a cell is being edited, an adjacent sheet that refuses activation stops the
			// move before any commit is tried. At the first or last sheet the target is null, so
			// that check is skipped.
			if (this.GetEditManager().IsEditing)
			{
				SheetWindowMap target = forward ? this.selection.GetNextItem() : this.selection.GetPreviousItem();
				if (target != null && !target.CanActivate())
				{
					WorkbookHelpers.Reserved();
					return;
				}
			}

			// A failed commit leaves the active sheet unchanged. Only after a successful commit is
			// the neighbouring sheet activated.
			if (!this.GetEditManager().TryCommit())
			{
				return;
			}

			if (forward)
			{
				this.selection.SelectNext();
				return;
			}

			this.selection.SelectPrevious();
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	private EditManager GetEditManager()
	{
		return this.GetPanelContext().GetEditManager();
	}

	[System.Runtime.CompilerServices.SpecialName]
	private RefreshTracker GetRefreshTracker()
	{
		return this.GetEditSession().GetRefreshTracker();
	}

	[System.Runtime.CompilerServices.SpecialName]
	private EditSession GetEditSession()
	{
		return this.Context().EditSession;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private PanelContext GetPanelContext()
	{
		return this.Context().PanelContext;
	}

	private void CreateParts()
	{
		this.selection = new SheetStrip.StripSelection(this);
		this.handles = new SheetStrip.StripHandles(this);
		this.extent = new CellExtent();
	}

	private void AcquireLock()
	{
		// Relayout takes this lock around every read of the window's sheets and releases it in a
		// finally block.
		this.Context().GetLock();
	}

	private void InvalidateRect(CellBounds bounds, UpdateFlags flags)
	{
		// Inactive strips never request repaints, so TrySetSelected and SetCurrentIndex can run
		// freely on a hidden strip.
		if (this.IsActive())
		{
			this.Context().InvalidateBounds(bounds, ViewUpdate.Strip, flags);
		}
	}

	private void ReleaseLock()
	{
		this.Context().ReleaseLock();
	}

	internal class StripSelection
	{
		private readonly SheetStrip owner;
		private readonly SheetStrip.StripCell.StripCellList cells;
		private CellBounds layoutBounds;
		/// <summary>
		/// When set, the next layout fills tabs backward from firstIndex, so that sheet ends the
		/// visible run. Relayout clears it once the fill stops.
		/// </summary>
		private bool scrollToEnd;
		/// <summary>
		/// Index into the window's sheet list of the first sheet laid out as a tab. During a
		/// backward fill, Relayout temporarily moves it one step before that sheet per tab added.
		/// </summary>
		private int firstIndex;

		internal StripSelection(SheetStrip owner)
		{
			this.owner = owner;
			this.cells = new SheetStrip.StripCell.StripCellList(this);
			this.firstIndex = 0;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsHorizontal()
		{
			return this.owner.IsHorizontal();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal CellBounds LayoutBounds()
		{
			return this.layoutBounds;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetLayoutBounds(CellBounds bounds)
		{
			if (CellBounds.AreDifferent(this.layoutBounds, bounds))
			{
				this.layoutBounds = bounds;
				this.GetSheetModel().SetPending(RefreshFlags.Layout);
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal RefreshTracker GetSheetModel()
		{
			return this.owner.GetRefreshTracker();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal SheetStrip.StripCell CurrentCell()
		{
			// Valid only while the list holds a tab at firstIndex. The index counts sheets, while
			// the list counts laid-out tabs.
			return this.cells[this.firstIndex];
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int CurrentIndex()
		{
			return this.firstIndex;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int GetBorderOffset()
		{
			// Vertical tabs have slanted sides that reach 8 pixels inward on each side. Layout
			// uses this for the corners and adds it twice to the tab's width. Horizontal tabs have
			// straight sides, so the offset is 0.
			if (!this.IsHorizontal())
			{
				return 8;
			}

			return 0;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal SheetStrip Owner()
		{
			return this.owner;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int CellCount()
		{
			return this.cells.Count;
		}

		internal void ClearCells(ShapeRenderer renderer)
		{
			this.cells.Clear(renderer, LinePaintMode.Immediate);
		}

		internal SheetWindowMap GetNextItem()
		{
			SheetWindowList windows = this.owner.GetSheetWindows();
			int activeIndex = windows.ActiveIndex();
			// The active sheet's neighbour in sheet order, or null when the active sheet is
			// already last (or first, in GetPreviousItem).
			if (activeIndex < windows.Count() - 1)
			{
				return windows.GetAt(activeIndex + 1);
			}

			return null;
		}

		internal SheetWindowMap GetPreviousItem()
		{
			SheetWindowList windows = this.owner.GetSheetWindows();
			int activeIndex = windows.ActiveIndex();
			if (activeIndex > 0)
			{
				return windows.GetAt(activeIndex - 1);
			}

			return null;
		}

		internal SheetStrip.StripCell GetOrAddCell(int x, int y)
		{
			// Only points inside the tab area are tested. The search itself is left to the
			// subclass's MatchesCell through FindCellAt.
			if (this.LayoutBounds().Contains(x, y))
			{
				TextMetrics metrics = this.owner.GetEditSession().GetTextMetrics();
				return this.cells.FindCellAt(metrics, x, y);
			}

			return null;
		}

		internal SheetStrip.StripCell GetCell(int index)
		{
			return this.cells[index];
		}

		internal SheetWindowMap GetItemAt(int x, int y)
		{
			SheetStrip.StripCell cell = this.GetOrAddCell(x, y);
			if (cell == null)
			{
				return null;
			}

			return cell.GetContent();
		}

		internal void RebuildCells(ShapeRenderer renderer)
		{
			this.Relayout(renderer);
			// false asks DrawCells for the unhighlighted tabs only. UpdateCells passes true for
			// the highlighted one.
			this.cells.DrawCells(renderer, false);
		}

		internal void UpdateCells(ShapeRenderer renderer)
		{
			this.cells.DrawCells(renderer, true);
		}

		internal void ResetCells()
		{
			this.cells.Reset(0);
		}

		internal bool MoveCurrent(bool forward, bool toEnd, UpdateFlags flags)
		{
			// Chooses the new first visible index for a handle click and clamps it to the sheet
			// range. With 5 sheets and firstIndex 2, a back step gives 1, jump-to-start gives 0, a
			// forward step gives 3, and jump-to-end gives 4 with scrollToEnd set. Forward moves do
			// nothing once the last sheet's tab fits completely.
			int first = 0;
			int last = this.owner.GetSheetWindows().Count() - 1;
			int index = this.firstIndex;
			if (forward)
			{
				if (!this.IsLastFullyVisible())
				{
					if (toEnd)
					{
						this.scrollToEnd = true;
					}

					index = toEnd ? last : this.firstIndex + 1;
				}
			}
			else
			{
				index = toEnd ? first : (this.firstIndex - 1);
			}

			// With no sheets, last is -1. The index is first raised to 0 and then lowered to -1,
			// which Relayout's clamp later treats as an empty strip.
			if (index < first)
			{
				index = first;
			}

			if (index > last)
			{
				index = last;
			}

			return this.SetCurrentIndex(index, flags);
		}

		internal void SelectNext()
		{
			SheetWindowMap item = this.GetNextItem();
			if (item != null)
			{
				item.Activate(true);
			}
		}

		internal void SelectPrevious()
		{
			SheetWindowMap item = this.GetPreviousItem();
			if (item != null)
			{
				item.Activate(true);
			}
		}

		internal bool SetCurrentIndex(int index, UpdateFlags flags)
		{
			// Returns whether anything changed. A change flags a relayout and asks the owner to
			// repaint the whole strip.
			if (this.firstIndex != index)
			{
				this.firstIndex = index;
				this.GetSheetModel().SetPending(RefreshFlags.Layout);
				this.owner.Refresh(flags);
				return true;
			}

			return false;
		}

		internal void SetCurrentSheet(SpreadsheetGear.ISheet sheet, UpdateFlags flags)
		{
			int index = this.owner.GetSheetWindows().IndexOf(sheet);
			if (index >= 0)
			{
				this.ScrollToIndex(index, flags);
			}
		}

		internal void ScrollToIndex(int index, UpdateFlags flags)
		{
			// A sheet before the first visible one becomes the first. A sheet at or past the last
			// laid-out tab (for example firstIndex 3 with 4 tabs and index 6, since 6-3+1 = 4 >=
			// 4) becomes the last tab through a backward fill. Any other index is already visible
			// and nothing happens.
			if (index < this.firstIndex)
			{
				this.SetCurrentIndex(index, flags);
				return;
			}

			if (index - this.firstIndex + 1 >= this.CellCount())
			{
				this.scrollToEnd = true;
				this.SetCurrentIndex(index, flags);
			}
		}

		internal bool ContainsCell(int x, int y)
		{
			return this.LayoutBounds().Contains(x, y) && this.cells.ContainsCell(x, y);
		}

		[System.Runtime.CompilerServices.SpecialName]
		private bool IsLastFullyVisible()
		{
			// True only when the last tab holds the last sheet and its right edge lies within the
			// tab area. An empty tab list counts as not visible.
			if (this.CellCount() != 0)
			{
				SheetStrip.StripCell lastCell = this.cells[this.CellCount() - 1];
				SheetWindowList windows = this.owner.GetSheetWindows();
				if (
					object.ReferenceEquals(lastCell.GetContent(), windows.GetAt(windows.Count() - 1)) &&
				    lastCell.Left() + lastCell.Width() <= this.layoutBounds.Left() + this.layoutBounds.Width())
				{
					return true;
				}
			}

			return false;
		}

		private void Relayout(ShapeRenderer renderer)
		{
			// Runs only when Layout or Position is pending. Position is settled first because it
			// may set Layout pending again.
			if (this.GetSheetModel().IsLayoutPending() | this.GetSheetModel().IsPositionPending())
			{
				this.owner.AcquireLock();
				try
				{
					IWorkbookWindow window = this.owner.Context();
					SheetWindowList windows = this.owner.GetSheetWindows();
					if (this.GetSheetModel().IsPositionPending())
					{
						// Keeps the active sheet visible. If it sits before the first tab, it
						// becomes the first. If it sits on or after the last tab that is not fully
						// shown, it becomes the last tab through scrollToEnd. If it is the
						// second-last tab but that tab plus the border offset passes the right
						// edge, the same backward fill is used.
						int activeIndex = windows.ActiveIndex();
						if (activeIndex < this.firstIndex)
						{
							this.firstIndex = activeIndex;
							this.GetSheetModel().SetPending(RefreshFlags.Layout);
						}
						else if (activeIndex - this.firstIndex + 1 >= this.CellCount())
						{
							if (!this.IsLastFullyVisible())
							{
								this.firstIndex = activeIndex;
								this.scrollToEnd = true;
								this.GetSheetModel().SetPending(RefreshFlags.Layout);
							}
						}
						else if (this.CellCount() > 1 && activeIndex - this.firstIndex + 2 == this.CellCount() && this.cells[this.CellCount() - 2].Left() + this.cells[this.CellCount() - 2].Width() + this.GetBorderOffset() > this.layoutBounds.Left() + this.layoutBounds.Width())
						{
							this.firstIndex = activeIndex;
							this.scrollToEnd = true;
							this.GetSheetModel().SetPending(RefreshFlags.Layout);
						}

						this.GetSheetModel().ClearPending(RefreshFlags.Position);
					}

					if (this.GetSheetModel().IsLayoutPending())
					{
						// The tab list is rebuilt from empty. Clamping keeps firstIndex inside the
						// sheet list after sheets are removed, and with no sheets it becomes -1,
						// so no tab is added.
						this.ResetCells();
						this.firstIndex = System.Math.Min(this.firstIndex, windows.Count() - 1);
						if (this.firstIndex >= 0)
						{
							int top = this.layoutBounds.Top();
							int height = this.layoutBounds.Height();
							int totalWidth = 0;
							string fontName = ColorIndexes.GetWorkbookSetKey(window.ActiveWorkbookSet);
							float fontSize;
							// The font size follows the tab height. For example, height 20 with
							// OriginX 96 gives 20*72/96-4 = 11 in the horizontal form and 12 in
							// the vertical form. The size is never allowed below 1.
							if (this.IsHorizontal())
							{
								fontSize = (float)(height * 72d / renderer.OriginX() - 4d);
							}
							else
							{
								fontSize = (float)(height * 72d / renderer.OriginX() - 3d);
							}

							fontSize = System.Math.Max(1f, fontSize);
							for (int offset = 0; offset + this.firstIndex < windows.Count(); offset++)
							{
								// In a backward fill, itemIndex is firstIndex each time and
								// firstIndex drops by one per tab. offset rises by one at the same
								// time, so the loop bound offset+firstIndex stays fixed.
								int itemIndex = this.firstIndex;
								if (!this.scrollToEnd)
								{
									itemIndex += offset;
								}

								SheetWindowMap item = windows.GetAt(itemIndex);
								SheetStrip.StripCell cell = this.cells.Add();
								int left = this.layoutBounds.Left() + totalWidth;
								int cellWidth = cell.Layout(renderer, item, fontName, fontSize, left, top, height);
								totalWidth += cellWidth;
								if (this.scrollToEnd)
								{
									int padding = this.GetBorderOffset() * 2;
									int previousIndex = this.firstIndex - 1;
									this.firstIndex = previousIndex;
									// The fill stops when it passes sheet 0 or the tabs plus
									// padding overflow. firstIndex is then stepped back to the
									// last sheet added. On overflow with more than one tab, that
									// farthest tab is dropped again: firstIndex moves on one more,
									// offset and totalWidth are undone, and Reposition removes it.
									if (previousIndex < 0 || totalWidth + padding > this.layoutBounds.Width())
									{
										this.firstIndex++;
										bool dropLast = false;
										if (totalWidth + padding >= this.layoutBounds.Width() && this.CellCount() > 1)
										{
											dropLast = true;
											this.firstIndex++;
											offset--;
											totalWidth -= cellWidth;
										}

										// Reposition puts the backward-built tabs in left-to-right
										// order. The loop then continues in forward mode from
										// firstIndex+offset, so any sheets after the target can
										// fill leftover space.
										this.cells.Reposition(this.layoutBounds.Left(), dropLast);
										this.scrollToEnd = false;
									}
								}
								else if (totalWidth >= this.layoutBounds.Width())
								{
									break;
								}
							}
						}

						this.cells.RemoveUIElements(renderer, LinePaintMode.Unused);
						// RemoveUIElements runs with LinePaintMode.Unused after the tabs are
						// rebuilt. Layout is cleared last so that FindHitTarget stays disabled
						// until the tabs are in place.
						this.GetSheetModel().ClearPending(RefreshFlags.Layout);
					}
				}
				finally
				{
					this.owner.ReleaseLock();
				}
			}
		}
	}

	internal class StripCell : CenterableCell
	{
		private readonly SheetStrip.StripCell.StripCellList list;
		private SheetWindowMap content;
		private IntPoint[] corners;

		internal StripCell(SheetStrip.StripCell.StripCellList list)
		{
			this.list = list;
			// Four corners describe the tab's outline, filled in by Layout. Offset shifts them
			// together with the bounds.
			this.corners = new IntPoint[4];
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int GetTotalWidth()
		{
			// The step to the next tab's left edge: the tab's own width plus the text layout's
			// spacing.
			return this.Width() + (int)this.GetTextLayout().Spacing();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal IntPoint[] Corners()
		{
			return this.corners;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal SheetStrip GetStrip()
		{
			return this.GetSelection().Owner();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal SheetStrip.StripSelection GetSelection()
		{
			return this.list.Owner();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override ElementKind GetKind()
		{
			return ElementKind.StripCell;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal SheetWindowMap GetContent()
		{
			return this.content;
		}

		internal bool HitTest(TextMetrics metrics, int x, int y)
		{
			return this.GetStrip().MatchesCell(this, metrics, x, y);
		}

		internal bool IsOnSheet(SpreadsheetGear.ISheet sheet)
		{
			// Matches by sheet Index, so the test depends only on position in the workbook, not on
			// object identity.
			return this.GetContent().GetSheet().Index == sheet.Index;
		}

		internal int Layout(global::ShapeRenderer renderer, SheetWindowMap item, string fontName, float fontSize, int left, int top, int height)
		{
			// Sets up the tab's text and style, measures it, and computes its shape. Width is text
			// width plus twice the border offset. For example, text 40 wide with offset 8 gives
			// width 56 and corner x values left, left+8, left+48 and left+56. The bottom corners
			// sit at top+height, while the bounds are one pixel shorter.
			this.content = item;
			this.SetHighlighted(item.IsSelected());
			this.SetWrap(false);
			this.SetClipped(false);
			this.SetVerticalAlignment(SpreadsheetGear.VAlign.Bottom);
			this.SetFont(fontName, fontSize, FontStyle.Regular, SpreadsheetGear.SystemColors.WindowText);
			this.SetText(item.GetName());
			int offset = this.GetSelection().GetBorderOffset();
			int padding = offset * 2;
			this.Measure(renderer);
			int width = (int)this.TextWidth() + padding;
			this.corners[0].SetX(left);
			this.corners[0].SetY(top);
			this.corners[1].SetX(left + offset);
			this.corners[1].SetY(top + height);
			this.corners[2].SetX(left + width - offset);
			this.corners[2].SetY(top + height);
			this.corners[3].SetX(left + width);
			this.corners[3].SetY(top);
			this.SetBounds(left, top, width, height - 1);
			return this.GetTotalWidth();
		}

		internal override void Draw(global::ShapeRenderer renderer)
		{
			this.SetTextColor(SpreadsheetGear.SystemColors.WindowText);
			ChartItem background;
			LineFormat border;
			if (this.IsHighlighted())
			{
				background = renderer.GetRoleBrush(ValueKind.Option15);
				border = renderer.GetEdgePen(BorderSide.Selected);
			}
			else
			{
				var tab = this.GetContent().GetTab();
				// A tab whose ColorIndex is -2 takes the theme brush. Any other tab is filled with
				// its own color, and the text turns black when R+G+B exceeds 384 (for example
				// 200,200,0 sums to 400) and white otherwise.
				if (tab.ColorIndex == -2)
				{
					background = renderer.GetRoleBrush(ValueKind.Option14);
				}
				else
				{
					var color = tab.Color;
					background = renderer.CreateSolidBrush(color);
					if (color.R + color.G + color.B > 384)
					{
						this.SetTextColor(SpreadsheetGear.Colors.Black);
					}
					else
					{
						this.SetTextColor(SpreadsheetGear.Colors.White);
					}
				}

				border = renderer.GetEdgePen(BorderSide.Normal);
			}

			this.DrawFrame(renderer, background, border);
		}

		internal void Offset(int delta)
		{
			// Corners are changed through a ref so that each IntPoint in the array is updated in
			// place.
			for (int index = 0; index < this.corners.Length; index++)
			{
				ref IntPoint corner = ref this.corners[index];
				corner.SetX(corner.X() + delta);
			}

			this.SetLeft(this.Left() + delta);
		}

		internal class StripCellList : UIElement.UIList<SheetStrip.StripCell>
		{
			private readonly SheetStrip.StripSelection owner;

			internal StripCellList(SheetStrip.StripSelection owner)
			{
				this.owner = owner;
			}

			[System.Runtime.CompilerServices.SpecialName]
			internal SheetStrip.StripSelection Owner()
			{
				return this.owner;
			}

			internal override UIElement CreateUIElement()
			{
				return new SheetStrip.StripCell(this);
			}

			internal bool ContainsCell(int x, int y)
			{
				for (int index = 0; index < this.Count; index++)
				{
					if (this[index].ContainsPoint(x, y))
					{
						return true;
					}
				}

				return false;
			}

			internal void Reposition(int left, bool dropLast)
			{
				if (dropLast)
				{
					// Lowering Count drops the tab added last, which in a backward fill is the one
					// farthest from the target sheet.
					this.Count--;
				}

				// After the reversal, tabs are packed from left to right: each is shifted so its
				// left edge lands on the running position, which then advances by GetTotalWidth.
				this.Reverse();
				for (int index = 0; index < this.Count; index++)
				{
					SheetStrip.StripCell cell = this[index];
					cell.Offset(left - cell.Left());
					left += cell.GetTotalWidth();
				}
			}

			internal SheetStrip.StripCell FindCellAt(TextMetrics metrics, int x, int y)
			{
				int index = this.Count;
				// Tabs are tested from the last to the first, and the first tab whose subclass
				// test matches is returned.
				while (index-- > 0)
				{
					SheetStrip.StripCell cell = this[index];
					if (cell.HitTest(metrics, x, y))
					{
						return cell;
					}
				}

				return null;
			}

			internal SheetStrip.StripCell FindCellOnSheet(SpreadsheetGear.ISheet sheet)
			{
				int index = this.Count;
				while (index-- > 0)
				{
					SheetStrip.StripCell cell = this[index];
					if (cell.IsOnSheet(sheet))
					{
						return cell;
					}
				}

				return null;
			}

			internal void DrawCells(global::ShapeRenderer renderer, bool highlighted)
			{
				int index = this.Count;
				// Tabs are painted from last to first, and only those whose highlight state
				// matches the argument are drawn.
				while (index-- > 0)
				{
					SheetStrip.StripCell cell = this[index];
					if (cell.IsHighlighted() == highlighted)
					{
						cell.Draw(renderer);
					}
				}
			}
		}
	}

	internal class StripHandles
	{
		private readonly SheetStrip owner;
		private SheetStrip.StripHandle[] handles;

		internal StripHandles(SheetStrip owner)
		{
			this.owner = owner;
			this.handles = new SheetStrip.StripHandle[4];
			// Handle order from left to right: index 0 is a start handle, 1 is neither, 2 is an
			// end handle, and 3 is both. TrySelectAt turns these into jump-to-first, step back,
			// step forward and jump-to-last.
			for (int index = 0; index < this.GetHandleCount(); index++)
			{
				PatternKind position;
				switch (index)
				{
					case 0: position = PatternKind.Option0; break;
					case 1: position = PatternKind.Option3; break;
					case 2: position = PatternKind.Option2; break;
					case 3: position = PatternKind.Option1; break;
					default: position = PatternKind.Option0; break;
				}

				this.handles[index] = new SheetStrip.StripHandle(this, position);
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int GetHandleCount()
		{
			return this.handles.Length;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsOwnerHorizontal()
		{
			return this.Owner().IsHorizontal();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal SheetStrip Owner()
		{
			return this.owner;
		}

		internal bool ContainsPoint(int x, int y)
		{
			for (int index = 0; index < this.GetHandleCount(); index++)
			{
				if (this.handles[index].ContainsPoint(x, y))
				{
					return true;
				}
			}

			return false;
		}

		internal void DrawHandles(ShapeRenderer renderer)
		{
			for (int index = 0; index < this.GetHandleCount(); index++)
			{
				this.handles[index].Draw(renderer);
			}
		}

		internal void PaintHandles(ShapeRenderer renderer)
		{
			for (int index = 0; index < this.GetHandleCount(); index++)
			{
				this.handles[index].Draw(renderer);
			}
		}

		internal bool HitHandle(int x, int y)
		{
			for (int index = 0; index < this.GetHandleCount(); index++)
			{
				// Only the first handle under the point acts on a click.
				if (this.handles[index].TrySelectAt(x, y))
				{
					return true;
				}
			}

			return false;
		}

		internal void UpdateHandles(int x, int y)
		{
			// Updates the hover highlight of every handle. TrySetSelected repaints only the
			// handles whose state changes.
			for (int index = 0; index < this.GetHandleCount(); index++)
			{
				this.handles[index].HitTest(x, y);
			}
		}

		internal void ClearHandleSelection()
		{
			for (int index = 0; index < this.GetHandleCount(); index++)
			{
				this.handles[index].TrySetSelected(false);
			}
		}

		internal int LayoutHandles(int left, int top, int width, int height)
		{
			// Returns the x where the tabs start. For a horizontal strip with left 0 and width 17,
			// handles sit at 0, 18, 36 and 54 with a one-pixel gap, and 72 is returned. Vertical
			// handles start one pixel in and down, with no gap.
			int x = left;
			int y = top;
			int gap = 1;
			if (!this.IsOwnerHorizontal())
			{
				x++;
				y++;
				gap = 0;
			}

			for (int index = 0; index < this.GetHandleCount(); index++)
			{
				this.handles[index].SetBounds(x, y, width, height);
				x += width + gap;
			}

			return x;
		}
	}

	internal class StripHandle : CellExtent
	{
		private readonly SheetStrip.StripHandles owner;
		private readonly PatternKind position;
		private readonly IntPoint[] points;
		private LineSegment label;

		internal StripHandle(SheetStrip.StripHandles owner, PatternKind position)
		{
			this.owner = owner;
			this.points = new IntPoint[3];
			this.position = position;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsOwnerHorizontal()
		{
			return this.owner.IsOwnerHorizontal();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsStartHandle()
		{
			return this.position == PatternKind.Option0 || this.position == PatternKind.Option1;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsEndHandle()
		{
			return this.position == PatternKind.Option2 || this.position == PatternKind.Option1;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal IntPoint[] Points()
		{
			return this.points;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal LineSegment Label()
		{
			return this.label;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal PatternKind Position()
		{
			return this.position;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override ElementKind GetKind()
		{
			return ElementKind.StripHandle;
		}

		internal bool HitTest(int x, int y)
		{
			return this.TrySetSelected(this.ContainsPoint(x, y));
		}

		internal override void Draw(global::ShapeRenderer renderer)
		{
			this.ReleaseResources(renderer, LinePaintMode.Immediate);
		}

		internal bool TrySetSelected(bool selected)
		{
			// Clears the pressed state on any change, so a handle the pointer leaves no longer
			// counts as pressed.
			if (this.IsHighlighted() != selected)
			{
				this.SetHighlighted(selected);
				this.SetPressed(false);
				this.owner.Owner().InvalidateRect(this.GetRect(), UpdateFlags.Repaint | UpdateFlags.Layout);
				return true;
			}

			return false;
		}

		internal bool TrySelectAt(int x, int y)
		{
			if (this.ContainsPoint(x, y))
			{
				CellBounds bounds = CellBounds.Empty;
				SheetStrip strip = this.owner.Owner();
				// End handles scroll forward and start handles jump to an end. If the first index
				// moved, the whole strip is repainted. Otherwise the handle's own rectangle is
				// repainted only on its first press, so holding a handle at a limit causes no
				// repaints.
				if (strip.Selection().MoveCurrent(this.IsEndHandle(), this.IsStartHandle(), UpdateFlags.None))
				{
					bounds = strip.Bounds();
				}

				if (!this.IsPressed())
				{
					this.SetPressed(true);
					if (bounds.IsEmpty())
					{
						bounds = this.GetRect();
					}
				}

				if (!bounds.IsEmpty())
				{
					strip.InvalidateRect(bounds, UpdateFlags.Repaint | UpdateFlags.Layout);
				}

				return true;
			}

			return false;
		}

		internal override void SetBounds(int left, int top, int width, int height)
		{
			base.SetBounds(left, top, width, height);
			// Builds an arrow triangle centred in the handle. For example, width 17 gives size 4
			// and inset 6, so the tip is at left+6 and the base at left+10, with the base 4 pixels
			// above and below the middle. End handles swap tip and base so the arrow points the
			// other way.
			int size = System.Math.Max(2, width * 25 / 100);
			int inset = (width - size) / 2;
			int tipX = left + inset;
			int baseX = tipX + size;
			int middleY = top + height / 2;
			int upperY = middleY - size;
			int lowerY = middleY + size;
			if (this.IsEndHandle())
			{
				int swap = tipX;
				tipX = baseX;
				baseX = swap;
			}

			this.points[0].SetX(tipX);
			this.points[0].SetY(middleY);
			this.points[1].SetX(baseX);
			this.points[1].SetY(upperY);
			this.points[2].SetX(baseX);
			this.points[2].SetY(lowerY);
			if (this.IsStartHandle())
			{
				// Start handles also get a short bar beside the arrow's tip: one pixel past it
				// when the handle is also an end handle, and two pixels before it otherwise.
				int barX = this.IsEndHandle() ? tipX + 1 : tipX - 2;
				this.label.Set(barX, upperY + 1, barX, lowerY - 1);
			}
		}
	}
}

internal class CellExtent : UIElement
{
	private CellBounds rect;

	private int fittedHeight;

	private bool highlighted;

	[System.Runtime.CompilerServices.SpecialName]
	internal int Right()
	{
		return this.rect.Right();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Height()
	{
		return this.rect.Height();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetRight(int value)
	{
		// Writes the rectangle's height, not its right edge. SetBounds stores its height argument
		// through this call.
		this.rect.SetHeight(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsEmpty()
	{
		return this.rect.IsEmpty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Extent()
	{
		return this.rect.Extent();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal CellBounds GetRect()
	{
		return this.rect;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Bottom()
	{
		return this.rect.Bottom();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Depth()
	{
		return this.rect.Depth();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override ElementKind GetKind()
	{
		return ElementKind.Extent;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Width()
	{
		return this.rect.Width();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetWidth(int value)
	{
		this.rect.SetWidth(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Left()
	{
		return this.rect.Left();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetLeft(int value)
	{
		this.rect.SetLeft(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Top()
	{
		return this.rect.Top();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetTop(int value)
	{
		this.rect.SetTop(value);
	}

	internal bool ContainsPoint(int x, int y)
	{
		return this.rect.Contains(x, y);
	}

	/// <summary>
	/// The element is shown selected (a tab of the active sheet, a pressed handle).
	/// </summary>
	internal bool IsHighlighted()
	{
		return this.highlighted;
	}

	internal void SetHighlighted(bool value)
	{
		this.highlighted = value;
	}

	internal virtual void Draw(global::ShapeRenderer renderer)
	{
		// By default the element is drawn with neither fill nor outline.
		this.DrawFrame(renderer, null, null);
	}

	/// <summary>
	/// The height the element's content was last fitted to, in whole pixels.
	/// </summary>
	internal void ᜇ(int value)
	{
		this.fittedHeight = value;
	}

	internal int FittedHeight()
	{
		return this.fittedHeight;
	}

	/// <summary>
	/// Draws the element: filled with the brush and outlined with the pen (either may be null).
	/// </summary>
	internal virtual void DrawFrame(global::ShapeRenderer renderer, ChartItem brush, LineFormat pen)
	{
		renderer.DrawOutline(this, brush, pen);
	}

	internal void Draw(global::ShapeRenderer renderer, ChartItem brush, LineFormat pen)
	{
		this.DrawFrame(renderer, brush, pen);
	}

	internal override void CopyFrom(UIElement source)
	{
		base.CopyFrom(source);
		// The source must be a CellExtent, whose rectangle is copied through SetBounds so that
		// overrides such as StripHandle's also rebuild their derived shapes.
		CellExtent other = source as CellExtent;
		this.SetBounds(other.Left(), other.Top(), other.Width(), other.Height());
	}

	internal override void ResetState()
	{
		base.ResetState();
		// ResetRect is virtual, so subclasses can clear their own geometry along with the empty
		// rectangle.
		this.ResetRect();
	}

	internal virtual void ResetRect()
	{
		this.rect = CellBounds.Empty;
	}

	internal override void OffsetBy(int dx, int dy)
	{
		base.OffsetBy(dx, dy);
		this.rect.Offset(dx, dy);
	}

	internal virtual void SetBounds(int left, int top, int width, int height)
	{
		this.SetLeft(left);
		this.SetTop(top);
		this.SetWidth(width);
		this.SetRight(height);
	}

	// ---- the bounds under the names the chart and print layouts use ----

	internal CellBounds GetBounds() { return this.GetRect(); }
	internal void SetBounds(CellBounds bounds) { this.SetBounds(bounds.Left(), bounds.Top(), bounds.Width(), bounds.Height()); }
	internal void SetBounds(RectF bounds) { this.SetBounds(CellBounds.FromRect(bounds)); }
	internal int GetLeft() { return this.Left(); }
	internal int GetTop() { return this.Top(); }
	internal int GetRight() { return this.Right(); }
	internal int GetBottom() { return this.Bottom(); }
	internal int GetWidth() { return this.Width(); }
	internal int GetHeight() { return this.Height(); }
	internal void SetHeight(int value) { this.rect.SetHeight(value); }
	internal bool Contains(int x, int y) { return this.ContainsPoint(x, y); }

	internal void SetRect(CellBounds bounds)
	{
		this.rect = bounds;
	}

	internal void SetRectFromSource(RectFModel source)
	{
		this.rect = CellBounds.FromRectF(source);
	}

	internal class RectangleList : UIElement.UIList<CellExtent>
	{
		internal override UIElement CreateUIElement()
		{
			return new CellExtent();
		}

		internal void AddRectangle(global::ShapeRenderer renderer, ChartItem brush, int left, int top, int width, int height)
		{
			// Each call takes a new element from the list, sizes it, and fills it with the brush
			// without an outline.
			CellExtent shape = this.Add();
			shape.SetBounds(left, top, width, height);
			shape.DrawFrame(renderer, brush, null);
		}

		internal void Fill(global::ShapeRenderer renderer, ChartItem brush, int left, int top, int width, int height)
		{
			this.AddRectangle(renderer, brush, left, top, width, height);
		}
	}
}
