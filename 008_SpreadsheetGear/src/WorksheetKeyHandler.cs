/*
 * Turns worksheet keystrokes into selection moves, paging, cell editing and formatting commands.
 * DispatchKey marks each key handled, picks a handler by key, then overwrites that mark with the
 * handler's result; unlisted keys end up unhandled. Most handlers first ask the editor to end an
 * edit in progress, and if it refuses they stop but still report the key as handled. Movement
 * handlers work out a target row and column from the active cell address and the current selection
 * area, adjust them through the view's Snap methods, and funnel into SelectCells, which adds
 * KeepAnchor while Shift is held and then finishes the selection.
 */
using System;
using SpreadsheetGear;
using SpreadsheetGear.Commands;

internal abstract class WorksheetKeyHandler : KeyHandlerBase
{
	/// <summary>
	/// Every property and helper below reads through this view: the active cell, selection areas,
	/// panes and snapping.
	/// </summary>
	private ShapeOwner view;
	
	internal WorksheetKeyHandler(SheetInteractionBase owner, ShapeOwner view) : base(owner)
	{
		this.view = view; 
	}

	internal override bool TryHandleEditKey(ViewState key)
	{
		// The base handler gets the first chance. These shortcuts run only when it declined, Alt
		// is up and the control allows edit commands.
		bool handled = base.TryHandleEditKey(key);
			
		if (!handled && !this.IsAltPressed() && WorkbookControl().AllowEditCommands)
		{
			switch (key.Key)
			{
				case Key.B:
				{
					// Ctrl+B sets bold on the whole selection, taking the new state from the
					// active cell alone. If the active cell is bold, every selected cell becomes
					// not bold, even cells that were not bold before.
					if (this.IsControlPressed() && !IsShiftPressed() && this.SheetState().CanFormatCells)
					{
						CellCommands.CellFormatCommand boldCommand = new CellCommands.CellFormatCommand(this.SelectedRange);
						boldCommand.GetFontState().SetBold(this.ActiveRange.Font.Bold == false);
						this.ExecuteCommand(boldCommand, true);
						handled = true;
					}
					break;
				}
				case Key.I:
				{
					if (this.IsControlPressed() && !IsShiftPressed() && this.SheetState().CanFormatCells)
					{
						CellCommands.CellFormatCommand italicCommand = new CellCommands.CellFormatCommand(this.SelectedRange);
						italicCommand.GetFontState().SetItalic(this.ActiveRange.Font.Italic == false);
						this.ExecuteCommand(italicCommand, true);
						handled = true;
					}
					break;
				}
				case Key.U:
				{
					if (this.IsControlPressed() && !IsShiftPressed() && this.SheetState().CanFormatCells)
					{
						CellCommands.CellFormatCommand underlineCommand = new CellCommands.CellFormatCommand(this.SelectedRange);

						// Underline toggles only between Single and None. An active cell with any
						// other underline style gets Single.
						if (this.ActiveRange.Font.Underline == UnderlineStyle.Single)
						{
							underlineCommand.GetFontState().SetUnderline(UnderlineStyle.None);
						}
						else
						{
							underlineCommand.GetFontState().SetUnderline(UnderlineStyle.Single);
						}
					
						this.ExecuteCommand(underlineCommand, true);
						handled = true;
					}
					break;
				}
				case Key.D:
				{
					// Ctrl+D fills down and Ctrl+R fills right over the selection; both are gated
					// by CanClearRange.
					if (this.IsControlPressed() && !IsShiftPressed() && this.SheetState().CanClearRange)
					{
						Command fillDownCommand = new CellCommands.FillDownCommand(this.SelectedRange);
						this.ExecuteCommand(fillDownCommand, true);
						handled = true;
					}
					break;
				}
				case Key.R:
				{
					if (this.IsControlPressed() && !IsShiftPressed() && this.SheetState().CanClearRange)
					{
						Command fillRight2Command = new CellCommands.FillRightCommand(this.SelectedRange);
						this.ExecuteCommand(fillRight2Command, true);
						handled = true;
					}
					break;
				}
				case Key.F:
				{
					if (this.IsControlPressed() && !IsShiftPressed() && this.SheetState().CanClearRange)
					{
						// Ctrl+F and Ctrl+H open the same find/replace dialog in find or replace
						// form. A null result from ShowDialog leaves the key unhandled.
						SpreadsheetGear.Windows.Forms.IDialogManagerFind formReplace = (SpreadsheetGear.Windows.Forms.IDialogManagerFind)this.ShowDialog("FindReplaceDialog");
						
						if (formReplace != null)
						{
							formReplace.FindDialog();
							handled = true;
						}
					}
					break;
				}
				case Key.H:
				{
					if (this.IsControlPressed() && !IsShiftPressed() && this.SheetState().CanClearRange)
					{
						SpreadsheetGear.Windows.Forms.IDialogManagerFind formReplace = (SpreadsheetGear.Windows.Forms.IDialogManagerFind)this.ShowDialog("FindReplaceDialog");

						if (formReplace != null)
						{
							formReplace.ReplaceDialog();
							handled = true;
						}
					}
					break;
				}
				case Key.Delete:
				{
					// Delete needs no Ctrl and is refused only with Shift held; it runs a
					// clear-contents command on the selection.
					if (!IsShiftPressed() && this.SheetState().CanClearRange)
					{
						Command deleteCommand = this.Commands().CreateCommandClearContents(this.SelectedRange);
						this.ExecuteCommand(deleteCommand, true);
						handled = true;
					}
					break;
				}
				case Key.S:
				{
					if (this.IsControlPressed() && IsShiftPressed())
					{
						// Ctrl+Shift+S acts only when the active cell's text equals one fixed
						// phrase. It then shows a tooltip whose text adds runtime details: the
						// calculation engine version, the .NET runtime version, a 64-bit note when
						// IntPtr.Size is 8, and managed memory measured after a forced collection.
						string text = this.ActiveRange.Text;
						if (text != null && text.Equals("SpreadsheetGear Easter Egg"))
						{
							WorkbookControl().ToolTipHost.Show(
								PriorityLevel.Value0,
								AnchorKind.Value1,
								"Performance Spreadsheet Components",
								"\nContributors to SpreadsheetGear® 2012 have included:\n" +
								"    Alex Brooks\n" + 
								"    Sam Porter\n" + 
								"    Drew Lane\n" + 
								"    Jordan Reyes\n" + 
								"    Alex Holloway\n" +
								"    Casey Marsh\n" + 
								"    Robin Holloway\n" +
								"    Devon Holloway\n" +
								"\nCopyright © 2003-2012 SpreadsheetGear LLC. All Rights Reserved.\n" + 
								"\nSpreadsheetGear® is a registered trademark of SpreadsheetGear LLC.\n" + 
								"\n" + CalcEngine.Version.ToString() +
								string.Format("\n.NET Framework: {0}", System.Environment.Version) + 
								((IntPtr.Size == 8) ? " 64 Bit" : "" ) +
								string.Format("\nMemory Used: {0}", GC.GetTotalMemory(true)),
								64, 32, 15000, true);

							handled = true;
						}
					}
					break;
				}
			}
		}

		return handled;
	}

	internal override bool TryHandleFunctionKey(ViewState key)
	{
		// Function keys also give the base handler the first chance.
		bool handled = base.TryHandleFunctionKey(key);

		if (!handled)
		{
			switch (key.Key)
			{
				case Key.F2:
				{
					// Plain F2 opens the cell editor in Edit mode as a keyboard action; any
					// modifier leaves the key unhandled here.
					if (this.IsAltPressed() == false && this.IsControlPressed() == false && IsShiftPressed() == false)
					{
						this.Editor().BeginEdit(StatusArea.Cell, EditMode.Edit, KeyFlags.Keyboard, null);
						handled = true;
					}
					break;
				}
				case Key.F5:
				{
					// Shift+F5 opens the find/replace dialog. ShowDialog sits last in the
					// condition, so short-circuiting lets it run only after every other check has
					// passed.
					if (this.IsAltPressed() == false && this.IsControlPressed() == false && IsShiftPressed() && WorkbookControl().AllowEditCommands && this.SheetState().CanClearRange && this.ShowDialog("FindReplaceDialog") != null)
					{
						handled = true;
					}
					break;
				}
				case Key.F6:
				{
					if (this.IsAltPressed() == false && this.IsControlPressed() == false && IsShiftPressed())
					{
						// Shift+F6 opens the range explorer, and only when the control allows it.
						if (WorkbookControl().AllowRangeExplorer)
						{
							if (this.ShowDialog("RangeExplorer") != null)
							{
								handled = true;
							}
						}
					}
					break;
				}
			}
		}

		return handled;
	}
	
	internal override void DispatchKey(ViewState key)
	{
		// The key is marked handled up front. Each branch then overwrites the mark with its
		// handler's result, and the default branch clears it.
		key.Handled(true);

		switch (key.Key)
		{
			// F3, F7, F9 and F12 are handled only if the base class handles them, since this
			// class's TryHandleFunctionKey acts on F2, F5 and F6 alone.
			case Key.F2:
			case Key.F3:
			case Key.F5:
			case Key.F6:
			case Key.F7:
			case Key.F9:
			case Key.F12:
			{	
				key.Handled(this.TryHandleFunctionKey(key));
				break;
			}
			case Key.PageUp:
			case Key.PageDown:
			{
				key.Handled(this.TryHandlePageKey(key));
				break;
			}		
			case Key.Left:
			case Key.Up:
			case Key.Right:
			case Key.Down:
			{
				key.Handled(this.IsArrowHandled(key));
				break;
			}
			case Key.End:
			case Key.Home:
			{
				key.Handled(this.IsHomeEndHandled(key));
				break;
			}
			case Key.Tab:
			case Key.Enter:
			{	
				key.Handled(this.IsTabEnterHandled(key));
				break;
			}
			case Key.Space:
			case Key.A:
			{
				key.Handled(this.IsSpaceAHandled(key));
				break;
			}
			case Key.Back:
			{
				key.Handled(this.IsBackspaceHandled(key));
				break;
			}
			case Key.Escape:
			{
				key.Handled(this.IsEscapeHandled(key));
				break;
			}
			// C, V, X, Y and Z are routed here, but TryHandleEditKey in this class leaves them to
			// the base handler.
			case Key.Delete:
			case Key.B:
			case Key.C:
			case Key.D:
			case Key.F:
			case Key.H:
			case Key.I:
			case Key.R:
			case Key.S:
			case Key.U:
			case Key.V:
			case Key.X:
			case Key.Y:
			case Key.Z:
			{
				key.Handled(this.TryHandleEditKey(key));
				break;
			}
			case Key.L:
			{
				key.Handled(this.IsAutoFilterHandled(key));
				break;
			}
			case Key.ProcessKey:
			{	
				key.Handled(this.HandleImeKey(key));
				break;
			}
			default:
			{
				key.Handled(false);
				break;
			}
		}
	}
	
	internal override void HandleShiftKey(ViewState key)
	{
		// Left, right or generic Shift calls FinishSelection on the view; any other key is
		// reported unhandled.
		key.Handled(true);

		switch(key.Key)
		{
			case Key.LeftShift:
			case Key.RightShift:
			case Key.ShiftKey:
			{
				this.View.FinishSelection();					
				break;
			}
			default:
				key.Handled(false);
				break;
		}
	}
	
	internal override bool TryHandlePageKey(ViewState key)
	{
		bool handled = base.TryHandlePageKey(key);
		
		if (handled == false)
		{		
			// Alt turns Page Up and Page Down into horizontal paging; without Alt, paging is
			// vertical.
			bool vertical = !this.IsAltPressed();
			bool down = key.Key == Key.PageDown;
			
			// If the editor will not end the edit, the key is still consumed so that nothing else
			// acts on it.
			if (!this.Editor().TryEndEdit())
				return true;

			// The scroll model's busy flag is cleared while paging and restored in finally, so the
			// early returns inside try also put back the caller's value.
			bool b = this.ScrollModel().IsBusy;
			this.ScrollModel().SetBusy(false);
			try
			{				
				Range2 activeRange = this.ActiveAddress;
				int firstRow = activeRange.FirstRow();
				int firstColumn = activeRange.FirstColumn();				
				Range2 selectedRange = this.Selection[this.View.GetSelectionRow()];				
				int selectedRow = selectedRange.FirstRow();
				int selectedColumn = selectedRange.FirstColumn();
				int selectedBottom = selectedRange.LastRow();
				int selectedRight = selectedRange.LastColumn();

				int newRow, newColumn;
				bool activeLocationSet;
				PasteOperationKind linkMode;
				bool selected;

				if (vertical)
				{
					// With Shift, paging starts from the selection edge away from the active cell.
					// Example: active row 10 and selection rows 5 to 10 give 5 < 10, so
					// Shift+PageDown starts from row 5; without Shift it starts from the active
					// row.
					bool usedFirst = selectedRow < firstRow;
					int fromRow = IsShiftPressed() ? (usedFirst ? selectedRow : selectedBottom) : firstRow;

					WorksheetPane pane = this.Panes().FindPaneForKind(fromRow, firstColumn, ListKind.Value1, true);
					CellLayout range = pane.GetVisibleRange();

					// The key is consumed without a move when the pane's row page size is zero or
					// less, or when paging down and the scroll end already reaches the row limit.
					if (pane.Viewport().RowPageSize() <= 0)
						return true; 
					if (down && range.ScrollEndRow() >= range.Extent().RowLimit())
						return true;

					// The top row is read before scrolling, so the start row's offset within the
					// page can be reapplied afterwards.
					int firstAxis = range.TopRow();

					// The scroll model scrolls in the chosen direction. Its boolean result later
					// decides whether Shift paging falls back to row 0 and whether an explicit
					// refresh follows.
					activeLocationSet = this.ScrollModel().Update(vertical, down ? ScrollHandler.ScrollDirection.Increment : ScrollHandler.ScrollDirection.Decrement, true, 1);

					// When the view's IsColumnVisible check passes for the start row, the target
					// is the old top row for Shift+PageUp; otherwise it is the top row reported by
					// the pane from GetPaneForState.
					if (this.View.IsColumnVisible(fromRow))
					{
						if (IsShiftPressed() && !down)
							newRow = firstAxis;
						else
							newRow = this.Panes().GetPaneForState(false, vertical).GetVisibleRange().TopRow();
					}
					else
					{
						int firstRowAxis = range.TopRow();
						int lastRowAxis = range.BottomRow();
						int lastMaxRowAxis = range.MaxVisibleRow();
						// The start row keeps its distance from the old top. Example: with
						// firstAxis 20 and firstRowAxis 40, start row 25 gives offset 5 and target
						// 45. A target inside the top-to-bottom span goes through
						// SnapColumnFromPrevious; any other target is clamped into that span.
						int offset = (fromRow - firstAxis);

						newRow = firstRowAxis + offset;

						if (newRow >= firstRowAxis && newRow <= lastRowAxis)
							newRow = this.View.SnapColumnFromPrevious(newRow);
						else
							newRow = WorkbookHelpers.Clamp(firstRowAxis, newRow, lastRowAxis);
					
						// Without Shift, a start row between the range's top and MaxVisibleRow
						// stays put. With Shift, a scroll that reported false while the old top
						// was row 0 sets the target to row 0.
						bool inRange = (fromRow >= firstRowAxis) && !(fromRow > lastMaxRowAxis);
						
						if (IsShiftPressed())
						{
							if (!activeLocationSet && firstAxis == 0)
								newRow = firstAxis;
						}
						else if (inRange)
							newRow = fromRow;
					}

					// On the cross axis, Shift extends to the selection's right edge when it lies
					// past the active column, otherwise to its left edge. Without Shift, the
					// active column is kept.
					if (IsShiftPressed())
						newColumn = selectedRight > firstColumn ? selectedRight : selectedColumn;
					else
						newColumn = firstColumn;
				}
				else
				{
					// Horizontal paging mirrors the vertical branch, with columns in place of rows
					// and IsRowVisible in place of IsColumnVisible.
					bool usedFirst = selectedColumn < firstColumn;
					int fromColumn = IsShiftPressed() ? (usedFirst ? selectedColumn : selectedRight) : firstColumn;

					WorksheetPane pane = this.Panes().FindPaneForKind(firstRow, fromColumn, ListKind.Value1, true);
					CellLayout range = pane.GetVisibleRange();

					if (pane.Viewport().ColumnPageSize() <= 0)
						return true;
					if (down && range.ScrollEndColumn() >= range.Extent().ColumnLimit())
						return true;

					int firstAxis = range.LeftColumn();

					activeLocationSet = this.ScrollModel().Update(vertical, down ? ScrollHandler.ScrollDirection.Increment : ScrollHandler.ScrollDirection.Decrement, true, 1);
					
					if (this.View.IsRowVisible(fromColumn))
					{
						if (IsShiftPressed() && !down)
							newColumn = firstAxis;
						else
							newColumn = this.Panes().GetPaneForState(false, vertical).GetVisibleRange().LeftColumn();
					}
					else
					{
						int firstColumnAxis = range.LeftColumn();
						int lastColumnAxis = range.RightColumn();						
						int lastMaxColumnAxis = range.MaxVisibleColumn();
						int offset = (fromColumn - firstAxis);

						newColumn = firstColumnAxis + offset;

						if (newColumn >= firstColumnAxis && newColumn <= lastColumnAxis)
							newColumn = this.View.SnapRowFromPrevious(newColumn);
						else
							newColumn = WorkbookHelpers.Clamp(firstColumnAxis, newColumn, lastColumnAxis);

						bool inColumnRange = (fromColumn >= firstColumnAxis) && !(fromColumn > lastMaxColumnAxis);
						
						if (IsShiftPressed())
						{
							if (!activeLocationSet && firstAxis == 0)
								newColumn = firstAxis;
						}
						else if (inColumnRange)
							newColumn = fromColumn;
					}

					if (IsShiftPressed())
						newRow = selectedBottom > firstRow ? selectedBottom : selectedRow;
					else
						newRow = firstRow;
				}

				// Shift selects with Value3 and plain paging with Value1; SelectCells also adds
				// KeepAnchor while Shift is held.
				if (IsShiftPressed())
					linkMode = PasteOperationKind.Value3;
				else
					linkMode = PasteOperationKind.Value1;

				selected = this.SelectCells(newRow, newColumn, linkMode, SelectionOptions.None);
		
				// When the scroll succeeded but SelectCells reported false, scroll and selection
				// are refreshed here explicitly.
				if (activeLocationSet && !selected)
					base.RefreshView(UpdateFlags.Scroll | UpdateFlags.Selection);
			}
			finally
			{
				this.ScrollModel().SetBusy(b);
			}

			handled = true;
		}
		
		return handled;
	}

	private SpreadsheetGear.IRange ActiveRange
	{
		get
		{
			return this.View.ActiveCell();
		}
	}

	private Range2 ActiveAddress
	{
		get
		{
			return this.View.ActiveCellAddress();
		}
	}

	/// <summary>
	/// This is the index of the current selection area. Tab and Enter cycling read it and write it
	/// back through the view.
	/// </summary>
	private int TabRangeProcessed
	{
		get
		{
			return this.View.GetSelectionRow();
		}

		set
		{
			this.View.SetSelectionRow(value);
		}
	}

	private CellSpanList Selection
	{
		get
		{
			return this.View.SelectionAddresses();
		}
	}

	private SpreadsheetGear.IRange SelectedRange
	{
		get
		{
			return this.View.SelectionRange();
		}
	}

	private SpreadsheetGear.IWorksheet Worksheet
	{
		get
		{
			return this.View.Worksheet();
		}
	}

	private ShapeOwner View
	{
		get
		{
			return view;
		}
	}

	private WorksheetPane.PaneList Panes()
	{
		return this.View.GetLayoutPanes();
	}

	private bool IsAutoFilterHandled(ViewState key)
	{
		bool handled = false;
		Key keyKey = key.Key;

		// Ctrl+Shift+L toggles AutoFilter on the selection and passes whether a filter already
		// exists. Ctrl+Alt+L reapplies an active filter over its range. Both checks run, but their
		// Alt conditions exclude each other.
		if (keyKey == Key.L && this.IsControlPressed())
		{
			if (IsShiftPressed() && !this.IsAltPressed())
			{
				if (this.SheetState().HasAutoFilter || this.SheetState().CanFilterRange)
				{
					CellCommands.AutoFilterToggleCommand toggleCommand = new CellCommands.AutoFilterToggleCommand(this.SelectedRange, this.SheetState().HasAutoFilter);
					this.ExecuteCommand(toggleCommand, true);
					handled = true;
				}
			}

			if (this.IsAltPressed() && !IsShiftPressed() && this.SheetState().IsAutoFilterActive)
			{
				CellCommands.AutoFilterApplyCommand applyCommand = new CellCommands.AutoFilterApplyCommand(this.SheetState().GetAutoFilterRange(), true);
				this.ExecuteCommand(applyCommand, true);
				handled = true;
			}
		}

		return handled;
	}
	
	private bool IsArrowHandled(ViewState key)
	{
		Key keyKey = key.Key;

		// With Alt, only Up and Down count, and only when the active pane's render target reports
		// that it handles vertical arrows.
		if (this.IsAltPressed())
		{
			return (keyKey == Key.Up || keyKey == Key.Down) && this.View.ActivePane().GetRenderTarget().HandlesVerticalArrow();
		}
		
		// Up/Down means vertical and right/down means incrementing.
		bool vertical = (keyKey == Key.Up || keyKey == Key.Down);
		bool incrementing = (keyKey == Key.Right || keyKey == Key.Down);

		// Under Scroll Lock, arrows scroll the view instead of moving the active cell. Shift is
		// refused, and Ctrl is passed on to Update.
		if (this.IsScrollLock())
		{
			if (IsShiftPressed())
				return false;

			this.ScrollModel().Update(vertical, incrementing ? ScrollHandler.ScrollDirection.Increment : ScrollHandler.ScrollDirection.Decrement, this.IsControlPressed(), 1);
		}
		else
		{
			if (!this.Editor().TryEndEdit())
				return true;

			Range2 location = this.ActiveAddress;
			int activeRow = location.FirstRow();
			int activeCol = location.FirstColumn();
			int activeBottom = location.LastRow();
			int activeRight = location.LastColumn();
			Range2 region = this.Selection[this.View.GetSelectionRow()];
			int selectedRow = region.FirstRow();
			int selectedCol = region.FirstColumn();
			int selectedBottom = region.LastRow();
			int selectedRight = region.LastColumn();

			int newRow;
			int newColumn;
			PasteOperationKind linkMode;

			if (vertical)
			{
				if (incrementing)
				{
					// For Down with Shift, the moving edge is the selection's top when it reaches
					// above the active row, otherwise its bottom. Without Shift, the move starts
					// from the active address's last row, so an address spanning several rows is
					// left from its bottom edge.
					bool topBeyondActive = selectedRow < activeRow;
					newRow = IsShiftPressed() ? (topBeyondActive ? selectedRow : selectedBottom) : activeBottom;

					// Ctrl jumps with the worksheet's EndDown from that cell in the active column;
					// otherwise SnapColumnForward picks the next row.
					if (this.IsControlPressed())
						newRow = this.Worksheet.Cells[newRow, activeCol].EndDown.Row;
					else
						newRow = this.View.SnapColumnForward(newRow);
				}
				else
				{
					// Up mirrors Down: the moving edge is the selection's bottom when it lies
					// below the active cell, and without Shift the move starts from the active
					// row.
					bool bottomBeyondActive = selectedBottom > activeBottom;
					newRow = IsShiftPressed() ? (bottomBeyondActive ? selectedBottom : selectedRow) : activeRow;

					if (this.IsControlPressed())
						newRow = this.Worksheet.Cells[newRow, activeCol].EndUp.Row;
					else
						newRow = this.View.SnapColumnBackward(newRow);
				}

				if (IsShiftPressed())
					newColumn = selectedRight > activeCol ? selectedRight : selectedCol;
				else
					newColumn = activeCol;
			}
			else
			{
				// Left and Right mirror Up and Down on columns, with EndRight and EndLeft for Ctrl
				// jumps.
				if (incrementing)
				{
					bool leftBeyondActive = selectedCol < activeCol;
					newColumn = IsShiftPressed() ? (leftBeyondActive ? selectedCol : selectedRight) : activeRight;

					if (this.IsControlPressed())
						newColumn = this.Worksheet.Cells[activeRow, newColumn].EndRight.Column;
					else
						newColumn = this.View.SnapRowForward(newColumn);
				}
				else
				{
					bool rightBeyondActive = selectedRight > activeRight;
					newColumn = IsShiftPressed() ? (rightBeyondActive ? selectedRight : selectedCol) : activeCol;

					if (this.IsControlPressed())
						newColumn = this.Worksheet.Cells[activeRow, newColumn].EndLeft.Column;
					else
						newColumn = this.View.SnapRowBackward(newColumn);
				}

				if (IsShiftPressed())
					newRow = selectedBottom > activeRow ? selectedBottom : selectedRow;
				else
					newRow = activeRow;
			}

			if (IsShiftPressed())
				linkMode = PasteOperationKind.Value3;
			else
				linkMode = PasteOperationKind.Value1;

			this.SelectCells(newRow, newColumn, linkMode, SelectionOptions.ScrollIntoView);
		}
							   
		// Past the Alt check, arrows are always reported handled, including when the editor
		// refused to end the edit.
		return true;
	}

	private bool IsBackspaceHandled(ViewState key)
	{
		if (this.IsAltPressed())
			return false;

		if (this.IsControlPressed() || IsShiftPressed())
		{
			this.View.ScrollToActiveCell(UpdateFlags.Scroll | UpdateFlags.Selection);
		}
		else
		{
			this.Editor().BeginEdit(StatusArea.Cell, EditMode.Enter, KeyFlags.Keyboard, "");
		}
		
		return true;
	}

	private bool IsTabEnterHandled(ViewState key)
	{			
		bool enter = key.Key == Key.Enter;

		if (enter)
		{
			// Alt+Enter is refused unless Shift or Ctrl is also held. Ctrl+Enter commits the edit,
			// using Value1 with Shift and Value2 without, and moves nothing. Tab with Ctrl or Alt
			// is refused.
			if (this.IsAltPressed())
			{
				if (!IsShiftPressed() && !this.IsControlPressed())
					return false;
			}
			else if (this.IsControlPressed())
			{
				this.Editor().CommitEdit(IsShiftPressed() ? PanelKind2.Value1 : PanelKind2.Value2, KeyFlags.None);
				return true;
			}
		}
		else if (this.IsControlPressed() || this.IsAltPressed())
		{
			return false;
		}
			
		// An entry the editor cannot end still consumes the key.
		if (!this.Editor().TryEndEditForEntry())
			return true;

		CellSpanList tabRangeX = this.Selection;
		Range2 region = this.ActiveAddress;

		// A single selection area that exactly matches the active address means a plain move; any
		// other selection makes the cursor cycle inside the selection areas.
		bool same = (tabRangeX.Count() == 1) && tabRangeX.First().MatchesExactly(region);

		int activeRow = region.FirstRow();
		int activeColumn = region.FirstColumn();
		int activeBottom = region.LastRow();
		int activeRight = region.LastColumn();
		int newRow = activeRow;
		int newColumn = activeColumn;
		Worksheet2 mergedRangeX = this.View.WorksheetView();
			
		// If the active cell cannot take a span, the key is consumed without a move.
		if (!mergedRangeX.CanSetSpan(newRow, newColumn))
			return true;
		
		PasteOperationKind linkMode;
		if (same)
		{
			if (enter)
			{
				// Plain move: Enter steps by row and Tab by column, and Shift reverses the
				// direction. Forward steps start from the active address's last row or column.
				newRow = IsShiftPressed() ? this.View.SnapColumnBackward(activeRow) : this.View.SnapColumnForward(activeBottom);
			}
			else
			{
				newColumn = IsShiftPressed() ? this.View.SnapRowBackward(activeColumn) : this.View.SnapRowForward(activeRight);
			}
		}
		else
		{
			int tabRangeProcessed = this.TabRangeProcessed;
			Range2 nextRange = tabRangeX[tabRangeProcessed];
			
			// This loop steps inside the current area, by row for Enter and by column for Tab. At
			// the area's edge it wraps onto the next line; past the area's last cell it moves to
			// the next area, and the area index wraps around the list. Example: for an area of
			// rows 1–2 and columns 1–2, Enter at (2,1) gives row 3 > 2, so the target becomes row
			// 1 of the next column.
			while (true)
			{
				if (enter)
				{
					if (IsShiftPressed())
					{
						newRow = this.View.SnapColumnBackward(newRow);
					
						if (newRow < nextRange.FirstRow())
						{
							newRow = nextRange.LastRow();
							newColumn = this.View.SnapRowBackward(newColumn);

							if (newColumn < nextRange.FirstColumn())
							{
								tabRangeProcessed--;

								if (tabRangeProcessed < 0)
									tabRangeProcessed = tabRangeX.Count() - 1;

								nextRange = tabRangeX[tabRangeProcessed];
								
								newRow = nextRange.LastRow();
								newColumn = nextRange.LastColumn();
							}
						}
					}
					else
					{
						newRow = this.View.SnapColumnForward(newRow);

						if (newRow > nextRange.LastRow())
						{
							newRow = nextRange.FirstRow();
							newColumn = this.View.SnapRowForward(newColumn);
						
							if (newColumn > nextRange.LastColumn())
							{
								tabRangeProcessed++;

								if (tabRangeProcessed >= tabRangeX.Count())
									tabRangeProcessed = 0;

								nextRange = tabRangeX[tabRangeProcessed];
								
								newRow = nextRange.FirstRow();
								newColumn = nextRange.FirstColumn();
							}
						}
					}
				}
				else if (IsShiftPressed())
				{
					newColumn = this.View.SnapRowBackward(newColumn);
					
					if (newColumn < nextRange.FirstColumn())
					{
						newColumn = nextRange.LastColumn();
						newRow = this.View.SnapColumnBackward(newRow);

						if (newRow < nextRange.FirstRow())
						{
							tabRangeProcessed--;

							if (tabRangeProcessed < 0)
								tabRangeProcessed = tabRangeX.Count() - 1;

							nextRange = tabRangeX[tabRangeProcessed];
							
							newRow = nextRange.LastRow();
							newColumn = nextRange.LastColumn();
						}
					}
				}
				else
				{
					newColumn = this.View.SnapRowForward(newColumn);
					
					if (newColumn > nextRange.LastColumn())
					{
						newColumn = nextRange.FirstColumn();
						newRow = this.View.SnapColumnForward(newRow);

						if (newRow > nextRange.LastRow())
						{
							tabRangeProcessed++;

							if (tabRangeProcessed >= tabRangeX.Count())
								tabRangeProcessed = 0;

							nextRange = tabRangeX[tabRangeProcessed];
							
							newRow = nextRange.FirstRow();
							newColumn = nextRange.FirstColumn();
						}
					}
				}

				// The loop ends only on a cell that CanSetSpan allows and that resolves to itself
				// or is the entry corner of its merged region for the current direction. Otherwise
				// the row or column moves to that region's far side and stepping continues.
				if (this.View.WorksheetView().CanSetSpan(newRow, newColumn))
				{
					Range2 mergedRegion2 = new Range2(newRow, newColumn);
					Range2 mergedRegion = this.View.ResolveCellAddress(mergedRegion2);
					
					if (mergedRegion2.MatchesExactly(mergedRegion))
						break;
					
					if (enter)
					{
						if (IsShiftPressed())
						{
							if (newRow == mergedRegion.LastRow() && newColumn == mergedRegion.FirstColumn())
								break;

							newRow = mergedRegion.FirstRow();
						}
						else
						{
							if (newRow == mergedRegion.FirstRow() && newColumn == mergedRegion.FirstColumn())
								break;

							newRow = mergedRegion.LastRow();
						}
					}
					else if (IsShiftPressed())
					{
						if (newRow == mergedRegion.FirstRow() && newColumn == mergedRegion.LastColumn())
							break;
						
						newColumn = mergedRegion.FirstColumn();
					}
					else
					{
						if (newRow == mergedRegion.FirstRow() && newColumn == mergedRegion.FirstColumn())
							break;
						
						newColumn = mergedRegion.LastColumn();
					}
				}
			}

			// The area index is stored back, so the next Tab or Enter continues in the same area.
			this.TabRangeProcessed = tabRangeProcessed;
		}		
		
		// A plain move selects with Value1; cycling inside the selection uses Value5.
		if (same)
		{
			linkMode = PasteOperationKind.Value1;
		}
		else
		{
			linkMode = PasteOperationKind.Value5;
		}
		
		this.SelectCells(newRow, newColumn, linkMode, SelectionOptions.ScrollIntoView);
		
		return true;
	}
	
	private bool IsEscapeHandled(ViewState key)
	{
		// Escape drops the pending cut source before cancelling any edit, and is always reported
		// handled.
		ClipboardFormats.CutSourceRange = null;
		this.Editor().CancelEdit();
		return true;
	}

	private bool IsHomeEndHandled(ViewState key)
	{
		bool end;
			
		if (this.IsAltPressed())
			return false;

		if (!this.Editor().TryEndEdit())
			return true;

		end = key.Key == Key.End;

		WorksheetPane buffer = this.View.ActivePane();
		Range2 location = this.ActiveAddress;
		int activeRow = location.FirstRow();

		int newRow, newColumn;
		PasteOperationKind mode;

		// Ctrl+End targets the view's SelectionLastRow and SelectionLastColumn, and Ctrl+Home the
		// active pane's first visible cell. Under Scroll Lock, Home and End go to the corners of
		// the pane's visible range. Plain End moves along the active row with EndRight, and plain
		// Home goes to the pane's first visible column.
		if (this.IsControlPressed())
		{
			if (end)
			{
				newRow = this.View.SelectionLastRow();
				newColumn = this.View.SelectionLastColumn();
			}
			else
			{
				newRow = buffer.GetFirstVisibleRow();
				newColumn = buffer.GetFirstVisibleColumn();
			}
		}
		else if (this.IsScrollLock())
		{
			CellLayout history = buffer.GetVisibleRange();
			if (end)
			{
				newRow = history.GetLastRow();
				newColumn = history.GetLastColumn();
			}
			else
			{
				newRow = history.GetFirstRow();
				newColumn = history.GetFirstColumn();
			}
		}
		else if (end)
		{
			newRow = activeRow;
			newColumn = this.ActiveRange.EndRight.Column;
		}
		else
		{
			newRow = activeRow;
			newColumn = buffer.GetFirstVisibleColumn();
		}

		// End adjusts both coordinates through the SnapFromNext methods and Home through the
		// SnapFromPrevious methods.
		if (end)
		{
			newRow = this.View.SnapColumnFromNext(newRow);
			newColumn = this.View.SnapRowFromNext(newColumn);
		}
		else
		{
			newRow = this.View.SnapColumnFromPrevious(newRow);
			newColumn = this.View.SnapRowFromPrevious(newColumn);
		}
		
		if (IsShiftPressed())
		{
			mode = PasteOperationKind.Value3;
		}
		else
		{
			mode = PasteOperationKind.Value1;
		}
		
		this.SelectCells(newRow, newColumn, mode, SelectionOptions.ScrollIntoView);

		return true;
	}
	
	private bool IsSpaceAHandled(ViewState key)
	{
		if (this.IsAltPressed())
		{
			return false;
		}

		if (!this.Editor().TryEndEdit())
		{
			return true;
		}
		
		SpreadsheetGear.IRange selectionRange = null;
		
		switch (key.Key)
		{
			case Key.Space:
				// Ctrl+Space widens the current area to entire columns and Shift+Space to entire
				// rows. With both held, the entire columns are then widened to entire rows, which
				// covers the whole sheet. Ctrl+A takes the worksheet's Range.
				if (this.IsControlPressed() || IsShiftPressed())
				{
					Range2 selectedRegion = this.Selection[this.View.GetSelectionRow()];
					selectionRange = RangeHelpers.GetRegionRange(this.Worksheet, selectedRegion);
					if (this.IsControlPressed())
						selectionRange = selectionRange.EntireColumn;
					if (IsShiftPressed())
						selectionRange = selectionRange.EntireRow;
				}
				break;
			case Key.A:
				if (this.IsControlPressed())
					selectionRange = this.Worksheet.Range;
				break;
		}
		
		if (selectionRange != null)
		{
			Range2 selectedCell = RangeHelpers.GetRegion(selectionRange);
			this.SelectCells(selectedCell, PasteOperationKind.Value3, SelectionOptions.ScrollIntoView);
			// The key press is suppressed so that it produces no character input after the
			// selection change.
			key.SuppressKeyPress(true);
			return true;
		}
		
		// Plain Space or A without Ctrl returns false, leaving the key to other input handling.
		return false;
	}

	private bool SelectCells(int Row, int Column, PasteOperationKind LinkMode, SelectionOptions SelectionMode)
	{
		// The single-cell form passes the same row and column as both corners of the region.
		return this.SelectCells(Row, Column, Row, Column, LinkMode, SelectionMode);
	}

	private bool SelectCells(int Row, int Column, int Bottom, int Right, PasteOperationKind LinkMode, SelectionOptions SelectionMode)
	{
		Range2 newRange = new Range2(Row, Column, Bottom, Right);
		return this.SelectCells(newRange, LinkMode, SelectionMode);
	}

	/// <summary>
	/// Every selection change ends here. Shift adds KeepAnchor, SelectAddress is asked for scroll
	/// and selection updates, and FinishSelection always runs afterwards, whatever SelectAddress
	/// returned.
	/// </summary>
	private bool SelectCells(Range2 Region, PasteOperationKind LinkMode, SelectionOptions SelectionMode)
	{
		if (IsShiftPressed())
			SelectionMode |= SelectionOptions.KeepAnchor;

		bool handled = this.View.SelectAddress(Region, LinkMode, SelectionMode, UpdateFlags.Scroll | UpdateFlags.Selection);
		this.View.FinishSelection();
		return handled;
	}
}
