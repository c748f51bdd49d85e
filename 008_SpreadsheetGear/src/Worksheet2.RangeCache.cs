/*
 * Keeps one worksheet window's view state: display flags packed into ViewFlags, split or freeze
 * positions in Split, the top row and left column, zoom, header width, the shape selection and up
 * to four panes created on demand. Public members call EnsureInitialized first, then change state,
 * then report the change through NotifyChange to the owning sheet. Split setters turn a row or
 * column count into a twip distance that includes the header size, and getters turn it back with
 * PointsToRowCount or PointsToColumnCount. Each Pane holds its own selection and scroll position.
 * The nested reader classes copy sheetView and pane attributes onto a target cache.
 */
using System;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Shapes;

internal partial class Worksheet2
{
	internal partial class RangeCache : IWorksheetWindowInfo, IPanes
	{
		/// <summary>
		/// When the split is not frozen, the getter rebuilds a row count from the stored twip
		/// distance. The setter only re-resolves the active pane, reseeds the bottom panes and
		/// notifies when SetSplitRows reports a change.
		/// </summary>
		public int SplitRows
		{
			get
			{
				EnsureInitialized();
				// In freeze mode YSplit already holds a row count, and zero means there is no
				// split, so either value is returned as it stands.
				if (IsFreezePanes() || Split.YSplit == 0)
					return Split.YSplit;

				int c1, c2;
				return PointsToRowCount(out c1, out c2);
			}
			set
			{
				EnsureInitialized();
				if (SetSplitRows(value))
				{
					ResolveActivePane();
					ApplyRowSplitPanes();
					NotifyChange(WorksheetWindowAction.Freeze);
				}
			}
		}

		/// <summary>
		/// Split height in points. For a plain split it is the twip distance minus the header
		/// height, floored at 20 twips. For a frozen split it is the summed height of the YSplit
		/// rows starting at the top row.
		/// </summary>
		public double SplitVertical
		{
			get
			{
				EnsureInitialized();
				if (Split.YSplit != 0)
				{
					TextMetrics metrics = GetPaneMetrics();
					if (!IsFreezePanes())
						return metrics.ToPointGap(Math.Max(Split.YSplit - ComputeFrozenColumnOffset(), 20));
					return metrics.ToPointGapFromTwips(sheet.GetRowsHeightPixels(metrics, GetTopRow(), GetTopRow() + Split.YSplit - 1));
				}
				return 0;
			}
			set
			{
				EnsureInitialized();
				// A nonzero distance gets the column-header height added, so the stored YSplit is
				// measured from the window's top edge, as SetSplitRows also stores it.
				int splitValue = GetPaneMetrics().ToTwipsFromHeight(value);
				if (splitValue > 0)
					splitValue += ComputeFrozenColumnOffset();
				if (Split.YSplit != splitValue || IsFreezePanes())
				{
					// A value fits only if it survives a round trip through ushort. For example,
					// 70000 becomes 4464 and -1 becomes 65535, so both throw.
					if (unchecked((ushort)splitValue) == splitValue)
					{
						// Setting the split by distance always leaves freeze mode.
						SetFreezePanes(false);
						SetSplitFrozen(false);
						Split.YSplit = (ushort)splitValue;
						if (Split.YSplit != 0)
						{
							int first, last;
							// The second output, the first row at or below the split line, becomes
							// the bottom panes' top row.
							PointsToRowCount(out first, out last);
							Split.SetTopLeftRow(last);
						}
						ResolveActivePane();
						ApplyRowSplitPanes();
						NotifyChange(WorksheetWindowAction.Freeze);
					}
					else
						throw new ArgumentOutOfRangeException();
				}
			}
		}

		/// <summary>
		/// Only a PageBreakPreview bit is stored, so any other WindowView value reads back as
		/// Normal.
		/// </summary>
		public WindowView View { get { return GetWindowView(); } set { EnsureInitialized(); if (GetWindowView() != value) { SetWindowView(value); NotifyChange(WorksheetWindowAction.Zoom); } } }

		IWorksheet IWorksheetWindowInfo.Worksheet { get { return sheet; } }

		internal Worksheet2 OwnerSheet() { return sheet; }

		/// <summary>
		/// A stored ZoomPercent of 0 reads as 100. The setter accepts 10 to 400 inclusive, and
		/// assigning the current value never throws.
		/// </summary>
		public int Zoom { get { return (ZoomPercent != 0 ? ZoomPercent : 100); } set { EnsureInitialized(); if (Zoom != value) { if (value >= 10 && value <= 400) { ZoomPercent = (ushort)value; NotifyChange(WorksheetWindowAction.ScrollTo); } else throw new System.ArgumentOutOfRangeException("Zoom must be between 10 and 400."); } } }

		/// <summary>
		/// The integer part sums the exact widths of columns 0 to c-1, and the fraction adds that
		/// share of column c. For example, 2.5 gives the widths of columns 0 and 1 plus half of
		/// column 2. Both use the zoom-dependent pane metrics.
		/// </summary>
		public double ColumnToPoints(double col)
		{
			EnsureInitialized();
			int c = (int)col;
			col -= c;
			double ret = 0;
			TextMetrics metrics = GetPaneMetrics();
			if (c != 0)
			{
				RangeUtil.ValidateColumn(c - 1);
				ret = sheet.GetColumnsWidthExact(metrics, 0, c - 1);
			}
			if (col != 0)
			{
				RangeUtil.ValidateColumn(c);
				ret += sheet.GetColumnWidthExact(metrics, c) * col;
			}
			return ret;
		}

		public double PointsToColumn(double x)
		{
			EnsureInitialized();
			return sheet.GetColumnAtOffsetExact(GetPaneMetrics(), x);
		}

		public double PointsToRow(double y)
		{
			EnsureInitialized();
			return sheet.GetRowAtPoints(y);
		}

		/// <summary>
		/// Works like ColumnToPoints, but row heights are read in points without pane metrics. For
		/// example, 3.25 gives rows 0 to 2 plus a quarter of row 3.
		/// </summary>
		public double RowToPoints(double row)
		{
			EnsureInitialized();
			int r = (int)row;
			row -= r;
			double ret = 0;
			if (r != 0)
			{
				RangeUtil.ValidateRow(r - 1);
				ret = sheet.GetRowsHeightPoints(0, r - 1);
			}
			if (row != 0)
			{
				RangeUtil.ValidateRow(r);
				ret += sheet.GetRowHeightPoints(r) * row;
			}
			return ret;
		}

		/// <summary>
		/// Public entry point. It always asks the pane to widen the selection to its merge area.
		/// </summary>
		public void SetSelection(IRange selection, IRange activeCell, int activeCellAreaIndex)
		{
			ApplySelection(selection, activeCell, activeCellAreaIndex, true);
		}

		/// <summary>
		/// Both ranges must be RangeImpl. The active cell must be a single cell inside the area
		/// picked by A_2. A_3 tells the pane whether to widen the selection to its merge area.
		/// </summary>
		internal void ApplySelection(IRange A_0, IRange A_1, int A_2, bool A_3)
		{
			EnsureInitialized();
			RangeImpl activeCellRange = (RangeImpl)A_1;
			activeCellRange.EnsureSingleCell();
			RangeImpl selectionRange = (RangeImpl)A_0;
			if (A_2 < 0 || A_2 >= selectionRange.AreaCount2())
				throw new ArgumentOutOfRangeException("Invalid activeCellAreaIndex.");
			if (!selectionRange.GetArea2(A_2).Contains(activeCellRange.Row, activeCellRange.Column))
				throw new ArgumentOutOfRangeException("Active cell must be contained by active area of selection.");

			ActivePane2.SetSelectionRange(activeCellRange, A_2, selectionRange, A_3);
			NotifyChange(WorksheetWindowAction.Show);
		}

		/// <summary>
		/// When replace is false and shapes are already selected, the new shapes are combined with
		/// the existing ones in a ShapeFilter. The result is cast to ShapeFilter, so other
		/// IShapeRange types are rejected. Notification happens only when the selected object
		/// actually changes.
		/// </summary>
		public void SetSelection(IShapeRange selection, bool replace)
		{
			EnsureInitialized();
			if (!replace && SelectedShapes != null)
				selection = new ShapeFilter((IShapeRange)SelectedShapes, selection);
			if ((object)selection != (object)SelectedShapes)
			{
				SelectedShapes = (ShapeFilter)selection;
				NotifyChange(WorksheetWindowAction.Show);
			}
		}

		/// <summary>
		/// A null or empty list clears the shape selection. No change notification is raised here,
		/// so callers notify.
		/// </summary>
		internal void SetShapeSelection(List<DrawingContainer.ShapeImpl> A_0)
		{
			if (A_0 != null && A_0.Count != 0)
				SelectedShapes = new ShapeFilter(sheet, A_0);
			else
				SelectedShapes = null;
		}

		/// <summary>
		/// Starts with default flags, an empty four-slot pane cache and the top-left pane active,
		/// then tells the sheet the active pane changed.
		/// </summary>
		internal RangeCache(Worksheet2 A_0)
		{
			sheet = A_0;
			ViewFlags = PaneFlags.Default;
			paneCache = new Pane[4];
			ActivePane2 = PaneFor(ChartFlagKind.TopLeft);
			A_0.OnActivePaneChanged();
		}

		/// <summary>
		/// Builds against the source's sheet, then CopyFrom brings over everything else, including
		/// the panes.
		/// </summary>
		internal RangeCache(RangeCache A_0) : this(A_0.sheet)
		{
			CopyFrom(A_0);
		}


		/// <summary>
		/// The slot index is the enum value (0 to 3, see IsValidPane). A pane is created on first
		/// request and reused afterwards.
		/// </summary>
		internal RangeCache.Pane PaneFor(RangeCache.ChartFlagKind A_0)
		{
			int A_1 = (int)A_0;
			Pane ret = paneCache[A_1];
			if (ret != null)
				return ret;
			return paneCache[A_1] = new RangeCache.Pane(this, A_0);
		}

		internal RangeImpl ActiveCellRange() { return ActivePane2.GetEffectiveRange(); }
		internal int ActiveAreaIndex() { return ActivePane2.GetActiveAreaIndex(); }
		/// <summary>
		/// Each Is/Set pair below tests, sets or clears one bit of ViewFlags.
		/// </summary>
		internal bool IsDefaultGridColor() { return (ViewFlags & PaneFlags.DefaultGridColor) != 0; }
		internal void SetDefaultGridColor(bool A_0) { if (A_0) ViewFlags |= PaneFlags.DefaultGridColor; else ViewFlags &= (PaneFlags)~PaneFlags.DefaultGridColor; }
		internal bool IsShowFormulas() { return (ViewFlags & PaneFlags.ShowFormulas) != 0; }
		internal void SetShowFormulas(bool A_0) { if (A_0) ViewFlags |= PaneFlags.ShowFormulas; else ViewFlags &= (PaneFlags)~PaneFlags.ShowFormulas; }
		internal bool IsShowGridLines() { return (ViewFlags & PaneFlags.ShowGridLines) != 0; }
		internal void SetShowGridLines(bool A_0) { if (A_0) ViewFlags |= PaneFlags.ShowGridLines; else ViewFlags &= (PaneFlags)~PaneFlags.ShowGridLines; }
		internal bool IsShowRowColHeaders() { return (ViewFlags & PaneFlags.ShowRowColHeaders) != 0; }
		internal void SetShowRowColHeaders(bool A_0) { if (A_0) ViewFlags |= PaneFlags.ShowRowColHeaders; else ViewFlags &= (PaneFlags)~PaneFlags.ShowRowColHeaders; }
		internal bool IsShowOutlineSymbols() { return (ViewFlags & PaneFlags.ShowOutlineSymbols) != 0; }
		internal void SetShowOutlineSymbols(bool A_0) { if (A_0) ViewFlags |= PaneFlags.ShowOutlineSymbols; else ViewFlags &= (PaneFlags)~PaneFlags.ShowOutlineSymbols; }
		internal bool IsRightToLeft() { return (ViewFlags & PaneFlags.RightToLeft) != 0; }
		internal void SetRightToLeft(bool A_0) { if (A_0) ViewFlags |= PaneFlags.RightToLeft; else ViewFlags &= (PaneFlags)~PaneFlags.RightToLeft; }
		internal bool IsShowZeros() { return (ViewFlags & PaneFlags.ShowZeros) != 0; }
		internal void SetShowZeros(bool A_0) { if (A_0) ViewFlags |= PaneFlags.ShowZeros; else ViewFlags &= (PaneFlags)~PaneFlags.ShowZeros; }
		internal bool IsFreezePanes() { return (ViewFlags & PaneFlags.FreezePanes) != 0; }
		internal void SetFreezePanes(bool A_0) { if (A_0) ViewFlags |= PaneFlags.FreezePanes; else ViewFlags &= (PaneFlags)~PaneFlags.FreezePanes; }
		internal bool IsSplitFrozen() { return (ViewFlags & PaneFlags.SplitFrozen) != 0; }
		internal void SetSplitFrozen(bool A_0) { if (A_0) ViewFlags |= PaneFlags.SplitFrozen; else ViewFlags &= (PaneFlags)~PaneFlags.SplitFrozen; }
		internal RangeImpl GetPaneRange() { return ActivePane2.GetMergedRange(); }
		internal WindowView GetWindowView() { return ((ViewFlags & PaneFlags.PageBreakPreview) != 0 ? WindowView.PageBreakPreview : WindowView.Normal); }
		internal void SetWindowView(WindowView A_0) { if (A_0 == WindowView.PageBreakPreview) ViewFlags |= PaneFlags.PageBreakPreview; else ViewFlags &= (PaneFlags)~PaneFlags.PageBreakPreview; }
		/// <summary>
		/// The left column is kept in freezeFlags as a short, and the top row is kept in
		/// scrollColumnCache.
		/// </summary>
		internal int GetLeftColumn() { return freezeFlags; }
		internal void SetLeftColumn(int A_0) { freezeFlags = (short)A_0; }
		internal int GetTopRow() { return scrollColumnCache; }
		internal void SetTopRow(int A_0) { scrollColumnCache = A_0; }

		/// <summary>
		/// Only values from 8 to 67 are stored. Any other value sets the DefaultGridColor flag and
		/// leaves HeaderWidth alone. For example, 70 sets the flag.
		/// </summary>
		internal void SetHeaderWidth(int A_0)
		{
			if (A_0 < 8 || A_0 >= 68)
				SetDefaultGridColor(true);
			else
				HeaderWidth = A_0;
		}

		/// <summary>
		/// In freeze mode the active pane is forced to the bottom-right-most pane that exists.
		/// Otherwise the current pane is kept unless its split is gone; for example, BottomRight
		/// with only a column split becomes TopRight.
		/// </summary>
		internal void ResolveActivePane()
		{
			ChartFlagKind pane = ActivePane2.GetPosition();
			if (IsFreezePanes())
			{
				if (Split.XSplit != 0)
				{
					if (Split.YSplit != 0)
						pane = ChartFlagKind.BottomRight;
					else
						pane = ChartFlagKind.TopRight;
				}
				else if (Split.YSplit != 0)
					pane = ChartFlagKind.BottomLeft;
				else
					pane = ChartFlagKind.TopLeft;
			}
			else
			{
				switch (ActivePane2.GetPosition())
				{
					case ChartFlagKind.BottomLeft: if (Split.YSplit == 0) pane = ChartFlagKind.TopLeft; break;
					case ChartFlagKind.TopRight: if (Split.XSplit == 0) pane = ChartFlagKind.TopLeft; break;
					case ChartFlagKind.BottomRight:
						switch (Split.YSplit)
						{
							case 0: pane = (Split.XSplit == 0 ? ChartFlagKind.TopLeft : ChartFlagKind.TopRight); break;
							default: if (Split.XSplit == 0) pane = ChartFlagKind.BottomLeft; break;
						}
						break;
				}
			}


			// The old pane's selection is read before switching, because after SetActivePane these
			// getters read the new pane.
			RangeImpl wa_tl = ActiveCellRange();
			int tli = ActiveAreaIndex();
			RangeImpl wa_act = GetPaneRange();
			SetActivePane(pane);
			ActivePane2.SetSelectionRange(wa_tl, tli, wa_act, true);

		}

		/// <summary>
		/// Every public member calls this first so that sheet calculation is up to date.
		/// </summary>
		internal void EnsureInitialized()
		{
			sheet.EnsureCalculated();
		}

		/// <summary>
		/// Acts only when the selection is locked or its lock state is mixed. It keeps only the
		/// unlocked shapes, and if none are unlocked SetShapeSelection clears the selection.
		/// </summary>
		internal void RemoveLockedShapes()
		{
			if (SelectedShapes != null)
			{
				if (SelectedShapes.Locked || !SelectedShapes.LockedDefined)
				{
					int cnt = SelectedShapes.Count;
					List<DrawingContainer.ShapeImpl> shapes = new List<DrawingContainer.ShapeImpl>();
					for (int i = 0; i < cnt; i++)
					{
						IShape s = SelectedShapes[i];
						if (!s.Locked)
							shapes.Add((DrawingContainer.ShapeImpl)s);
					}
					SetShapeSelection(shapes);
					NotifyChange(WorksheetWindowAction.Show);
				}
			}
		}

		/// <summary>
		/// Only the bits in ViewStateMask leave through A_0. Split is a struct, so the caller gets
		/// a copy.
		/// </summary>
		internal void GetViewState(out PaneFlags A_0, out SplitInfo A_1)
		{
			A_0 = ViewFlags & RangeCache.PaneFlags.ViewStateMask;
			A_1 = Split;
		}

		/// <summary>
		/// Replaces only the masked bits and keeps the others. Notifies once, and only if the flags
		/// or the split actually changed.
		/// </summary>
		internal void SetViewState(PaneFlags A_0, SplitInfo A_1)
		{
			bool A_2 = false;
			PaneFlags New = (((ViewFlags & ~(PaneFlags.ViewStateMask)) | A_0));
			if (New != ViewFlags)
			{
				ViewFlags = New;
				A_2 = true;
			}
			if (!Split.IsSameSplit(ref A_1))
			{
				Split = A_1;
				A_2 = true;
			}
			if (A_2)
				this.NotifyChange(WorksheetWindowAction.Select);
		}

		/// <summary>
		/// Copies only when some value differs. The ranges and shapes are compared by reference.
		/// </summary>
		internal void CopyFrom(RangeCache A_0)
		{
			if ((object)ActiveCellRange() != (object)A_0.ActiveCellRange() || ActiveAreaIndex() != A_0.ActiveAreaIndex()
				|| (object)GetPaneRange() != (object)A_0.GetPaneRange()
				|| (object)SelectedShapes != (object)A_0.SelectedShapes
				|| ActivePane2.GetPosition() != A_0.ActivePane2.GetPosition()
				|| ViewFlags != A_0.ViewFlags || HeaderWidth != A_0.HeaderWidth || TabColorIndex != A_0.TabColorIndex || !Split.IsSameSplit(ref A_0.Split)
				|| GetTopRow() != A_0.GetTopRow() || GetLeftColumn() != A_0.GetLeftColumn()
                || ZoomPercent != A_0.ZoomPercent)
			{
				ViewFlags = A_0.ViewFlags;
				HeaderWidth = A_0.HeaderWidth;
				TabColorIndex = A_0.TabColorIndex;
				Split = A_0.Split;
				SetTopRow(A_0.GetTopRow());
				SetLeftColumn(A_0.GetLeftColumn());
                ZoomPercent = A_0.ZoomPercent;

				// Mirrors which panes exist in the source. A slot that is empty in the source is
				// emptied here too.
				for (int i = 0; i < paneCache.Length; i++)
				{
					Pane right = A_0.paneCache[i];
					if (right != null)
					{
						if (paneCache[i] == null)
							paneCache[i] = new RangeCache.Pane(this, (RangeCache.ChartFlagKind)i);
						paneCache[i].CopyFrom(right);
					}
					else
						paneCache[i] = null;
				}
				// Must run after the pane loop, so that ActivePane2 points to this cache's own
				// pane, which may have been replaced or emptied above.
				SetActivePane(A_0.ActivePane2.GetPosition());

				// Shape selections are only shared within the same sheet. A different sheet gets
				// no shape selection.
				if (sheet == A_0.sheet)
					SelectedShapes = A_0.SelectedShapes;
				else
					SelectedShapes = null;

				NotifyChange(WorksheetWindowAction.Select);
			}
		}

		/// <summary>
		/// Metrics depend on ShowFormulas and the current zoom, so the pixel and twip conversions
		/// change when either one changes.
		/// </summary>
		internal TextMetrics GetPaneMetrics() { return sheet.GetMetrics(this.IsShowFormulas(), Zoom); }
		internal void NotifyChange(WorksheetWindowAction A_0) { sheet.OnWindowChanged(this, A_0); }

		/// <summary>
		/// If any removed shape is selected, the whole shape selection is dropped. Only when A_1 is
		/// true does it notify.
		/// </summary>
		internal void RemoveShapes(ISelectableShapeCollection A_0, bool A_1)
		{
			if (SelectedShapes != null)
			{
				for (int i = 0; i < A_0.Count; i++)
				{
					if (SelectedShapes.ContainsShape(A_0.Item2(i)))
					{
						SelectedShapes = null;
						if (!A_1)
							break;
						NotifyChange(WorksheetWindowAction.Show);
						return;
					}
				}
			}
		}

		/// <summary>
		/// Resets the bottom-left pane, and the bottom-right pane when there is also a column
		/// split, to a single cell at the split's top-left row.
		/// </summary>
		internal void ApplyRowSplitPanes()
		{
			if (Split.YSplit != 0)
			{
				RangeImpl tl = new RangeImpl(sheet, Split.GetTopLeftRow(), GetLeftColumn());
				PaneFor(ChartFlagKind.BottomLeft).SetSelectionRange(tl, 0, tl, true);
				if (Split.XSplit != 0)
				{
					tl = new RangeImpl(sheet, Split.GetTopLeftRow(), Split.GetTopLeftColumn());
					PaneFor(ChartFlagKind.BottomRight).SetSelectionRange(tl, 0, tl, true);
				}
			}
		}

		/// <summary>
		/// Column counterpart of ApplyRowSplitPanes. It reseeds TopRight, and BottomRight when
		/// there is also a row split.
		/// </summary>
		internal
			void ApplyColumnSplitPanes()
		{
			if (Split.XSplit != 0)
			{
				RangeImpl tl = new RangeImpl(sheet, GetTopRow(), Split.GetTopLeftColumn());
				PaneFor(ChartFlagKind.TopRight).SetSelectionRange(tl, 0, tl, true);
				if (Split.YSplit != 0)
				{
					tl = new RangeImpl(sheet, Split.GetTopLeftRow(), Split.GetTopLeftColumn());
					PaneFor(ChartFlagKind.BottomRight).SetSelectionRange(tl, 0, tl, true);
				}
			}
		}


		/// <summary>
		/// Turns XSplit (minus the row-header width, floored at 20 twips) into pixels and adds
		/// column widths from the left column until the total reaches it. A column overshot by half
		/// its width or more is not counted. For example, with a 100px target and 64px columns,
		/// 128px overshoots by 28, which is under 32, so the result is 2; A_0 is 2 and A_1 is 1.
		/// With an 80px target the overshoot is 48, so the result is 1. The loop stops at column
		/// 16383.
		/// </summary>
		internal int PointsToColumnCount(out int A_0, out int A_1)
		{
			A_0 = A_1 = GetLeftColumn();
			int index = GetLeftColumn();
			int twips = 0;
			int width;
			TextMetrics wa = GetPaneMetrics();
			int req = wa.TwipsToPixelsX(Math.Max(Split.XSplit - ComputeFrozenRowOffset(), 20));
			while (index < 16383)
			{
				twips += width = sheet.GetColumnWidthPixels(wa, index);
				int delta = twips - req;
				if (delta < 0)
					++index;
				else
				{
					A_0 = A_1 = index + 1;
					if (delta == 0)
						break;
					--A_1;
					if (delta >= width / 2)
						--index;
					break;
				}
			}
			return index - GetLeftColumn() + 1;
		}

		/// <summary>
		/// Row counterpart of PointsToColumnCount. It uses the column-header height offset and
		/// stops at row 1048575. When no rows are walked, both outputs stay at the top row.
		/// </summary>
		internal int PointsToRowCount(out int A_0, out int A_1)
		{
			A_0 = A_1 = GetTopRow();
			int index = GetTopRow();
			int twips = 0;
			int height;
			TextMetrics wa = GetPaneMetrics();
			int req = wa.TwipsToPixelsY(Math.Max(Split.YSplit - ComputeFrozenColumnOffset(), 20));
			while (index < 1048575)
			{
				twips += height = sheet.GetRowHeightPixels(wa, index);
				int delta = twips - req;
				if (delta < 0)
					++index;
				else
				{
					A_0 = A_1 = index + 1;
					if (delta == 0)
						break;
					--A_1;
					if (delta >= height / 2)
						--index;
					break;
				}
			}
			return index - GetTopRow() + 1;
		}

		/// <summary>
		/// Pane kinds are valid only in the range 0 to 3, which matches the four-slot pane cache.
		/// </summary>
		static internal bool IsValidPane(RangeCache.ChartFlagKind A_0) { return ((int)A_0 >= 0 && (int)A_0 <= 3); }

		internal void SetActivePane(RangeCache.ChartFlagKind A_0)
		{
			ActivePane2 = PaneFor(A_0);
			sheet.OnActivePaneChanged();
		}

		internal RangeCache.ChartFlagKind PaneFromSplitMode(int A_0)
		{
			return ResolvePaneKind(A_0, Split.XSplit, Split.YSplit);
		}

		/// <summary>
		/// Mode 0 is TopLeft. Mode 1 is BottomLeft when there is no column split and TopRight
		/// otherwise. Mode 2 is BottomLeft, and any other mode is BottomRight.
		/// </summary>
		static internal RangeCache.ChartFlagKind ResolvePaneKind(int A_0, int A_1, int A_2)
		{
			switch (A_0)
			{
				case 0: return RangeCache.ChartFlagKind.TopLeft;
				case 1: return A_1 == 0 ? RangeCache.ChartFlagKind.BottomLeft : RangeCache.ChartFlagKind.TopRight;
				case 2: return RangeCache.ChartFlagKind.BottomLeft;
				default: return RangeCache.ChartFlagKind.BottomRight;
			}
		}

		internal int GetPaneIndex(RangeCache.ChartFlagKind A_0)
		{
			return ComputePaneIndex(A_0, Split.XSplit, Split.YSplit);
		}

		/// <summary>
		/// BottomLeft gets index 2 only when there is a column split. With a row split alone it
		/// becomes index 1, right after TopLeft.
		/// </summary>
		static internal int ComputePaneIndex(RangeCache.ChartFlagKind A_0, int A_1, int A_2)
		{
			switch (A_0)
			{
				case RangeCache.ChartFlagKind.TopLeft: return 0;
				case RangeCache.ChartFlagKind.TopRight: return 1;
				case RangeCache.ChartFlagKind.BottomLeft: return A_1 != 0 ? 2 : 1;
				default: return 3;
			}
		}

		static readonly Color defaultGridlineColor = Color.FromArgb(192, 192, 192);

		/// <summary>
		/// Hands this window state to the sheet's CellGrid through its CopyFrom.
		/// </summary>
		internal void RegisterWindow()
		{
			sheet.CellGrid.CopyFrom(this);
		}

		internal int GetColumnSpanHint() { return columnSpanHint; }
		internal void SetColumnSpanHint(int A_0) { columnSpanHint = A_0; }

		/// <summary>
		/// Width in twips of the row-number header, sized from GetNumberWidth. It is zero when
		/// headers are hidden. It raises columnSpanHint to at least the top row first, so the
		/// header is wide enough for the numbers shown.
		/// </summary>
		int ComputeFrozenRowOffset()
		{
			if (!IsShowRowColHeaders())
				return 0;

			if (columnSpanHint < scrollColumnCache)
				columnSpanHint = scrollColumnCache;

			TextMetrics wa = GetPaneMetrics();
			return wa.ToTwips(wa.GetNumberWidth(columnSpanHint));
		}

		/// <summary>
		/// Height in twips of the column-header label when headers are shown, otherwise zero. It is
		/// the offset added to and removed from YSplit.
		/// </summary>
		int ComputeFrozenColumnOffset()
		{
			TextMetrics wa = GetPaneMetrics();
			return IsShowRowColHeaders() ? wa.ToTwipsHeight(wa.LabelWidth()) : 0;
		}

		/// <summary>
		/// A_0 arrives as a column count and becomes the first column right of the split, capped at
		/// 16383. A nonzero count is then turned into a twip distance: the pixel widths of the
		/// covered columns plus the row-header width. It returns true when the split was changed.
		/// The split's top-left column only moves forward here.
		/// </summary>
		bool SetSplitColumns(int A_0)
		{
			int twips = GetLeftColumn() + A_0;
			if (twips > 16383)
				twips = 16383;
			if (A_0 != 0)
			{
				TextMetrics wa = GetPaneMetrics();
				A_0 = wa.ToTwips(sheet.GetColumnsWidthPixels(wa, GetLeftColumn(), twips - 1)) + ComputeFrozenRowOffset();
			}
			// Freeze mode forces an update even when the distance is the same, so that freeze is
			// turned off.
			if (Split.XSplit != A_0 || twips > Split.GetTopLeftColumn() || IsFreezePanes())
			{
				if (unchecked((ushort)A_0) == A_0)
				{
					SetFreezePanes(false);
					SetSplitFrozen(false);
					Split.XSplit = (ushort)A_0;
					if (twips > Split.GetTopLeftColumn())
						Split.SetTopLeftColumn(twips);
					return true;
				}
				else
					throw new ArgumentOutOfRangeException();
			}
			return false;
		}

		/// <summary>
		/// Row counterpart of SetSplitColumns. The row index is capped at 1048575, and the
		/// column-header height is added to nonzero distances.
		/// </summary>
		bool SetSplitRows(int A_0)
		{
			int twips = GetTopRow() + A_0;
			if (twips > 1048575)
				twips = 1048575;
			if (A_0 != 0)
			{
				TextMetrics wa = GetPaneMetrics();
				A_0 = wa.ToTwipsHeight(sheet.GetRowsHeightPixels(wa, GetTopRow(), GetTopRow() + A_0 - 1)) + ComputeFrozenColumnOffset();
			}
			if (Split.YSplit != A_0 || twips > Split.GetTopLeftRow() || IsFreezePanes())
			{
				if (unchecked((ushort)A_0) == A_0)
				{
					SetFreezePanes(false);
					SetSplitFrozen(false);
					Split.YSplit = (ushort)A_0;
					if (twips > Split.GetTopLeftRow())
						Split.SetTopLeftRow(twips);
					return true;
				}
				else
					throw new ArgumentOutOfRangeException();
			}
			return false;
		}

		/// <summary>
		/// XSplit and YSplit are twip distances for a plain split and row or column counts in
		/// freeze mode. The top-left column is kept as a short.
		/// </summary>
		internal struct SplitInfo
		{
			int topLeftRow;
			short topLeftColumn;
			internal int XSplit;
			internal int YSplit;

			/// <summary>
			/// Two splits are the same only when all four fields match.
			/// </summary>
			internal bool IsSameSplit(ref SplitInfo A_0)
			{
				return GetTopLeftColumn() == A_0.GetTopLeftColumn() && GetTopLeftRow() == A_0.GetTopLeftRow() && XSplit == A_0.XSplit && YSplit == A_0.YSplit;
			}
			internal int GetTopLeftColumn() { return topLeftColumn; }
			internal void SetTopLeftColumn(int A_0) { topLeftColumn = (short)A_0; }
			internal int GetTopLeftRow() { return topLeftRow;	}
			internal void SetTopLeftRow(int A_0) { topLeftRow = A_0; }
		}

		/// <summary>
		/// currentRange is the active cell and activeRange is the selection. mergeCacheVersion
		/// records the sheet's rangeVersion from the last time activeRange was widened to its merge
		/// areas.
		/// </summary>
		internal class Pane : SpreadsheetGear.IPane
		{
			RangeImpl currentRange;
			ushort activeAreaIndex;
			private ChartFlagKind position;
			RangeImpl activeRange;
			RangeCache owner;
			int mergeCacheVersion;

			public int Index { get { EnsureWindowUpdated(); return owner.GetPaneIndex(position); } }

			/// <summary>
			/// Left panes scroll with the window's left column and right panes with the split's
			/// top-left column. On a left pane in freeze mode the value is ignored, but Unfreeze is
			/// still reported.
			/// </summary>
			public int ScrollColumn
			{
				get { EnsureWindowUpdated(); return IsLeftPane() ? owner.GetLeftColumn() : owner.Split.GetTopLeftColumn(); }
				set
				{
					EnsureWindowUpdated();
					if (value != ScrollColumn)
					{
						RangeUtil.ValidateColumn(value);
						if (IsLeftPane())
						{
							if (!owner.IsFreezePanes())
								owner.SetLeftColumn(value);
						}
						else
							owner.Split.SetTopLeftColumn(value);
						owner.NotifyChange(WorksheetWindowAction.Unfreeze);
					}
				}
			}

			/// <summary>
			/// Same rule for rows: top panes use the window's top row and bottom panes use the
			/// split's top-left row.
			/// </summary>
			public int ScrollRow
			{
				get { EnsureWindowUpdated(); return IsTopPane() ? owner.GetTopRow() : owner.Split.GetTopLeftRow(); }
				set
				{
					EnsureWindowUpdated();
					if (value != ScrollRow)
					{
						RangeUtil.ValidateRow(value);
						if (IsTopPane())
						{
							if (!owner.IsFreezePanes())
								owner.SetTopRow(value);
						}
						else
							owner.Split.SetTopLeftRow(value);
						owner.NotifyChange(WorksheetWindowAction.Unfreeze);
					}
				}
			}

			/// <summary>
			/// Does nothing in freeze mode. There the active pane is chosen only by
			/// ResolveActivePane.
			/// </summary>
			public void Activate()
			{
				EnsureWindowUpdated();
				if (owner.ActivePane2 != this)
				{
					if (!owner.IsFreezePanes())
					{
						owner.ActivePane2 = this;
						owner.sheet.OnActivePaneChanged();
						owner.NotifyChange(WorksheetWindowAction.Hide);
					}
				}
			}

			/// <summary>
			/// Both the active cell and the selection start at cell (0, 0).
			/// </summary>
			internal Pane(RangeCache A_0, RangeCache.ChartFlagKind A_1)
			{
				owner = A_0;
				position = A_1;
				SetCurrentRange(activeRange = new RangeImpl(A_0.sheet, 0, 0));
			}

			internal bool IsLeftPane() { return position == RangeCache.ChartFlagKind.TopLeft || position == RangeCache.ChartFlagKind.BottomLeft; }
			internal bool IsTopPane() { return position == RangeCache.ChartFlagKind.TopLeft || position == RangeCache.ChartFlagKind.TopRight; }
			/// <summary>
			/// Falls back to the merged selection when no active cell is set.
			/// </summary>
			internal RangeImpl GetEffectiveRange() { var A_0 = GetCurrentRange(); return (A_0 != null ? A_0 : GetMergedRange()); }
			internal int GetActiveAreaIndex() { return activeAreaIndex; }
			internal RangeCache.ChartFlagKind GetPosition() { return position; }

			/// <summary>
			/// Recreates a (0, 0) selection if it is null, then widens it to its merge areas again
			/// whenever the sheet's rangeVersion has moved on since the last widening.
			/// </summary>
			internal RangeImpl GetMergedRange()
			{
				if (activeRange == null)
					SetCurrentRange(activeRange = new RangeImpl(owner.sheet, 0, 0));
				if (mergeCacheVersion != owner.sheet.rangeVersion)
				{
					activeRange = (RangeImpl)activeRange.EntireMergeArea;
					mergeCacheVersion = owner.sheet.rangeVersion;
				}
				return activeRange;
			}

			internal void EnsureWindowUpdated()
			{
				owner.EnsureInitialized();
			}

			/// <summary>
			/// Panes on the same sheet share the range objects. For another sheet the ranges are
			/// cloned with CloneFor.
			/// </summary>
			internal void CopyFrom(Pane A_0)
			{
				if (owner.sheet == A_0.owner.sheet)
				{
					SetCurrentRange(A_0.GetCurrentRange());
					activeRange = A_0.activeRange;
				}
				else
				{
					SetCurrentRange(A_0.GetCurrentRange().CloneFor(owner.sheet));
					activeRange = A_0.activeRange.CloneFor(owner.sheet);
				}
				activeAreaIndex = A_0.activeAreaIndex;
			}

			/// <summary>
			/// The area index is stored as a ushort. Widening to the merge area is skipped for
			/// whole-row or whole-column selections. Setting a cell selection always clears the
			/// owner's shape selection.
			/// </summary>
			internal void SetSelectionRange(RangeImpl A_0, int A_1, RangeImpl A_2, bool A_3)
			{
				SetCurrentRange(A_0);
				activeAreaIndex = (ushort)A_1;
				if (A_3 && !A_2.IsEntireColumns && !A_2.IsEntireRows)
					A_2 = (RangeImpl)A_2.EntireMergeArea;
				activeRange = A_2;
				owner.SelectedShapes = null;
			}

			RangeImpl GetCurrentRange() { return currentRange; }
			/// <summary>
			/// Every change of the active cell reports a selection change to the sheet.
			/// </summary>
			void SetCurrentRange(RangeImpl A_0) { currentRange = A_0; owner.sheet.OnSelectionChanged(); }
		}
		/// <summary>
		/// Copies one sheetView attribute from Reader onto Target. Some attributes are skipped and
		/// names it does not recognize are reported.
		/// </summary>
		private sealed class SheetViewReader
		{
			public IAnchorValue Reader;
			public RangeCache Target;
			public SheetViewReader() { }

			internal void ReadSheetViewAttribute() {
				string text = Reader.GetAttributeName();
				switch (text) {
					case "windowProtection":
						Reader.SkipAttribute();
						break;
					case "showFormulas":
						Target.SetShowFormulas(Reader.ReadBoolean());
						break;
					case "showGridLines":
						Target.SetShowGridLines(Reader.ReadBoolean());
						break;
					case "showRowColHeaders":
						Target.SetShowRowColHeaders(Reader.ReadBoolean());
						break;
					case "showZeros":
						Target.SetShowZeros(Reader.ReadBoolean());
						break;
					case "rightToLeft":
						Target.SetRightToLeft(Reader.ReadBoolean());
						break;
					case "tabSelected":
						Reader.SkipAttribute();
						break;
					case "showRuler":
						Reader.SkipAttribute();
						break;
					case "showOutlineSymbols":
						Target.SetShowOutlineSymbols(Reader.ReadBoolean());
						break;
					case "defaultGridColor":
						Target.SetDefaultGridColor(Reader.ReadBoolean());
						break;
					case "showWhiteSpace":
						Reader.SkipAttribute();
						break;
					// Only "pageBreakPreview" changes flags. "normal" and any other value leave
					// ViewFlags as they are.
					case "view":
						text = Reader.ReadString();
						switch (text) {
							case "normal":
								break;
							case "pageBreakPreview":
								Target.ViewFlags |= PaneFlags.PageBreakPreview;
								break;
                            default: break;
						}
						break;
					case "topLeftCell":
						int row = 0;
						int column = 0;
						Reader.ReadCellReference(ref row, ref column);
						Target.SetTopRow(row);
						Target.SetLeftColumn(column);
						break;
					// The colorId value goes through SetHeaderWidth, so a value outside 8 to 67
					// sets DefaultGridColor instead.
					case "colorId":
						Target.SetHeaderWidth(Reader.ReadInt32());
						break;
					case "zoomScale":
						Target.ZoomPercent = Reader.ReadPercent();
						break;
					case "zoomScaleNormal":
						Reader.SkipAttribute();
						break;
					case "zoomScaleSheetLayoutView":
						Reader.SkipAttribute();
						break;
					case "zoomScalePageLayoutView":
						Reader.SkipAttribute();
						break;
					case "zoomToFit":
						Reader.SkipAttribute();
						break;
					case "workbookViewId":
						Reader.SkipAttribute();
						break;
					default: Reader.ReportUnknownAttribute(); break;
				}
			}

			/// <summary>
			/// Dispatches sheetView child elements. Pane and selection elements are passed back to
			/// Target, and some others are skipped.
			/// </summary>
			internal void ReadSheetViewChild() {
				string text = Reader.GetElementName();
				switch (text) {
					case "pane":
						Target.AttachSplitHandlers(Reader);
						break;
					case "selection":
						Target.ReadSelection(Reader, Target.sheet);
						break;
					case "pivotSelection":
						Reader.SkipElement();
						break;
					case "extLst":
						Reader.SkipElement();
						break;
					default: Reader.ReportUnknownElement(); break;
				}
			}
		}
		/// <summary>
		/// Copies one pane attribute onto Target.Split and the view flags. activePane is only saved
		/// in Position, for the caller to use.
		/// </summary>
		private sealed class PaneBindingContext
		{
			public IAnchorValue Reader;
			public RangeCache.ChartFlagKind Position;
			public RangeCache Target;
			public PaneBindingContext() { }

			internal void ReadSplitAttribute() {
				string text = Reader.GetAttributeName();
				switch (text) {
					// xSplit and ySplit are read as doubles and truncated toward zero. For
					// example, 1500.7 becomes 1500.
					case "xSplit":
						this.Target.Split.XSplit = (int)Reader.ReadDouble();
						break;
					case "ySplit":
						this.Target.Split.YSplit = (int)Reader.ReadDouble();
						break;
					case "topLeftCell":
						int value = 0;
						int num = 0;
						Reader.ReadCellReference(ref value, ref num);
						this.Target.Split.SetTopLeftRow(value);
						this.Target.Split.SetTopLeftColumn(num);
						break;
					case "activePane":
						this.Position = RangeCache.ParsePaneName(Reader.ReadString(), Reader);
						break;
					// "frozen" sets both FreezePanes and SplitFrozen, "frozenSplit" sets only
					// FreezePanes, and any other state leaves the flags unchanged.
					case "state":
						text = Reader.CurrentAttribute().Value;
						if (text == "frozen")
							this.Target.ViewFlags |= (PaneFlags.FreezePanes | PaneFlags.SplitFrozen);
						else if (text == "frozenSplit")
							this.Target.ViewFlags |= PaneFlags.FreezePanes;
						break;
					default:
						Reader.ReportUnknownAttribute();
						break;
				}
			}

        }
	}
}
