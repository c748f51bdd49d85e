/*
 * Rewrites formula references when cells on a sheet are shifted or when a block of cells moves,
 * and reads and writes the byte form of formula tokens. ReferenceShifter turns relative offsets
 * into absolute positions using AdjustedStart and ColumnOffset. It moves positions that fall in
 * DeletedArea by RowOffset and ShiftColumns, converts them back, and substitutes an error node
 * when a shift fails. RangeRelocator redirects references from sourceArea to targetArea,
 * processing runs of cells via ApplyStep. Both visitors lower the shared RepeatCount so that a run
 * of repeated formulas only spans rows where the rewrite gives the same answer.
 * RefCountedReference prepares and releases an expression on its first and last use, and
 * FormulaReader and FormulaWriter move a position through a byte buffer one value at a time.
 */
using System;

internal partial class BondFunctions
{
	internal partial class ReferenceShifter : NodeVisitor
	{
		/// <summary>
		/// Only formulas read while visiting TargetSheetRef are touched. The stored row and column
		/// go through TryShiftCell with bounds checking on. A replacement node is built only when a
		/// coordinate changed, so an unchanged reference returns the same node instance. A failed
		/// shift yields a RefErr error node that keeps the original value type.
		/// </summary>
		internal override Expression VisitRowReference(NameNode node)
		{
			if (this.CurrentSheet == this.TargetSheetRef)
			{
				int row = node.Row();
				int column = node.Column();
				if (this.TryShiftCell(ref row, ref column, node.RowRelative, node.ColumnRelative, true))
				{
					// Relative offsets can come back identical after re-basing, and in that case
					// no new node is allocated.
					if (row != node.Row() || column != node.Column())
					{
						return this.RewriteNode(this.Engine().CreateReferenceNode(node.GetNodeKind(), this.TargetSheetRef,
							row, node.RowRelative, column, node.ColumnRelative, IsDeferred));
					}
				}
				else
				{
					return this.RewriteNode(new RefErrorExpr(Expression.ToValueKind(Criteria.CriteriaOperator.RefErr, node.GetValueType())));
				}
			}
			return node;
		}

		/// <summary>
		/// Variant for references that carry an area. They are handled when the formula is on the
		/// target sheet or when both ends of the area point at it. Bounds checking, and so the
		/// DeletedArea movement, runs only when the area itself is on the target sheet. A formula
		/// on the target sheet that refers elsewhere therefore only gets its relative offsets
		/// re-based.
		/// </summary>
		internal override Expression VisitColumnReference(RangeToken node)
		{
			bool onTargetSheet = this.IsOnTargetSheet(node.GetArea());
			if (this.CurrentSheet == this.TargetSheetRef | onTargetSheet)
			{
				int row = node.Row();
				int column = node.Column();
				if (this.TryShiftCell(ref row, ref column, node.RowRelative, node.ColumnRelative, onTargetSheet))
				{
					if (row != node.Row() || column != node.Column())
					{
						return this.RewriteNode(this.Engine().CreateAreaNode(node.GetNodeKind(), node.GetArea(),
							row, node.RowRelative, column, node.ColumnRelative, IsDeferred));
					}
				}
				else
				{
					// The failure node keeps the original area, unlike VisitRowReference, which
					// has none to keep.
					return this.RewriteNode(new AreaErrorExpr(Expression.ToValueKind(Criteria.CriteriaOperator.RefErr3d, node.GetValueType()), node.GetArea()));
				}
			}
			return node;
		}

		/// <summary>
		/// When the token's bounds start exactly at (AdjustedStart, ColumnOffset), the token is
		/// rebuilt with shifted bounds and adjusted end cells. Otherwise the formula stored at the
		/// corresponding offset position on the target sheet is returned in its place. If that
		/// formula is this very node, a calculation step for the span start cell is queued as well.
		/// </summary>
		internal override Expression VisitTableReference(Area3DToken node)
		{
			if (this.CurrentSheet == this.TargetSheetRef)
			{
				Range2 bounds = node.GetBounds();
				// Example: SpanStartColumn 10 and AdjustedStart 4 give rowDelta 6, so a token
				// whose bounds start at row 2 is looked up at row 8.
				int rowDelta = this.SpanStartColumn - this.AdjustedStart;
				int columnDelta = this.SpanStartRow - this.ColumnOffset;
				if (bounds.start.IsAt(this.AdjustedStart, this.ColumnOffset))
				{
					int firstRow = bounds.FirstRow();
					int firstColumn = bounds.FirstColumn();
					int lastRow = bounds.LastRow();
					int lastColumn = bounds.LastColumn();
					// All four corners are passed as absolute, so only the DeletedArea movement
					// applies and no relative re-basing happens.
					this.TryShiftArea(ref firstRow, ref firstColumn, ref lastRow, ref lastColumn, false, false, false, false, true);
					bool firstInvalid = node.FirstCellInvalid;
					bool secondInvalid = node.SecondCellInvalid;
					Cell firstCell = node.FirstCell();
					Cell secondCell = node.SecondCell();
					// A cell that cannot be shifted is marked through its invalid flag rather than
					// failing the whole token.
					this.AdjustPoint(ref firstCell, ref firstInvalid);
					if (node.HasSecondCell())
					{
						this.AdjustPoint(ref secondCell, ref secondInvalid);
					}
					return new Area3DToken(this.TargetSheetRef, firstRow, firstColumn, lastRow, lastColumn,
						firstCell, secondCell, node.ItemSpecifier(), node.ColumnSpecifier(), firstInvalid, secondInvalid);
				}
				Expression formula = this.TargetSheetRef.GetFormula(bounds.FirstRow() + rowDelta, bounds.FirstColumn() + columnDelta);
				if (formula == node)
				{
					this.AddPendingStep(new Calculation2.CellCalculation(this.TargetSheetRef.Columns2[this.SpanStartRow], this.SpanStartColumn));
				}
				return formula;
			}
			return node;
		}

		/// <summary>
		/// On success the cell is replaced by the shifted position. On failure the cell is left as
		/// it was and invalid is set. An invalid flag that was already true is never cleared.
		/// </summary>
		internal void AdjustPoint(ref Cell cell, ref bool invalid)
		{
			int row = cell.Row();
			int column = cell.Column();
			if (this.TryShiftCell(ref row, ref column, false, false, true))
			{
				cell = new Cell(row, column);
				return;
			}
			invalid = true;
		}

		/// <summary>
		/// Areas on any sheet other than TargetSheetRef report true and are left untouched. On the
		/// target sheet the area is written back only when TryShiftArea succeeds, so on failure the
		/// caller still holds the old area.
		/// </summary>
		internal override bool CanShift(Worksheet2 sheet, ref Range2 area)
		{
			int firstRow = area.FirstRow();
			int firstColumn = area.FirstColumn();
			int lastRow = area.LastRow();
			int lastColumn = area.LastColumn();
			bool result = true;
			if (sheet == this.TargetSheetRef)
			{
				result = this.TryShiftArea(ref firstRow, ref firstColumn, ref lastRow, ref lastColumn, false, false, false, false, true);
				if (result)
				{
					area = new Range2(firstRow, firstColumn, lastRow, lastColumn);
				}
			}
			return result;
		}

		/// <summary>
		/// Two paths. The main path runs unless the visitor is inside a reference and at least one
		/// part is relative. It makes relative parts absolute, moves positions inside DeletedArea,
		/// then turns relative parts back into offsets from the span start. The other path leaves
		/// relative parts alone and only moves absolute parts that lie in a full-row or full-column
		/// DeletedArea. The return value says whether the result is still a valid position.
		/// </summary>
		private bool TryShiftCell(ref int row, ref int column, bool rowRelative, bool columnRelative, bool checkBounds)
		{
			int newRow = row;
			int newColumn = column;
			if (!(IsInsideReference & (rowRelative | columnRelative)))
			{
				if (rowRelative)
				{
					// The mask wraps the sum into 0..1048575, so a large stored offset acts as a
					// negative one. For example, offset 1048575 plus AdjustedStart 10 gives 9.
					newRow = newRow + this.AdjustedStart & 1048575;
				}
				if (columnRelative)
				{
					newColumn = newColumn + this.ColumnOffset & 16383;
				}
				// The deleted-area logic applies only when the column passes
				// DeletedArea.ContainsRow and the row is not past DeletedArea.LastRow(). Rows
				// above the block stay in place, and only the cap on RepeatCount changes for them.
				if (checkBounds && this.DeletedArea.ContainsRow(newColumn) && newRow <= this.DeletedArea.LastRow())
				{
					// Example: newRow 7 with SpanEndRow 9 limits RepeatCount to 3 rows.
					if (rowRelative && newRow <= this.SpanEndRow && RepeatCount > this.SpanEndRow - newRow + 1)
					{
						RepeatCount = this.SpanEndRow - newRow + 1;
					}
					// Above the block the run must stop before entering it. For example, newRow 5
					// with FirstRow 8 limits RepeatCount to 3.
					if (newRow < this.DeletedArea.FirstRow())
					{
						if (rowRelative && RepeatCount > this.DeletedArea.FirstRow() - newRow)
						{
							RepeatCount = this.DeletedArea.FirstRow() - newRow;
						}
					}
					else
					{
						// Inside the block the run is capped at the rows left in the block, and
						// the position is then moved by RowOffset and ShiftColumns.
						if (rowRelative && RepeatCount > this.DeletedArea.LastRow() - newRow + 1)
						{
							RepeatCount = this.DeletedArea.LastRow() - newRow + 1;
						}
						newRow += this.RowOffset;
						newColumn += this.ShiftColumns;
						// With IsSpanReversed set, a move that lands before the block's first row
						// or first column fails.
						if (this.IsSpanReversed)
						{
							if (newRow < this.DeletedArea.FirstRow() || newColumn < this.DeletedArea.FirstColumn())
							{
								return false;
							}
						}
					}
				}
				// Relative parts are re-based against SpanStartColumn and SpanStartRow with the
				// same wrapping masks. Absolute parts keep the shifted absolute value.
				row = rowRelative ? newRow - this.SpanStartColumn & 1048575 : newRow;
				column = columnRelative ? newColumn - this.SpanStartRow & 16383 : newColumn;
				// Validity is judged on the absolute position, not on the offsets handed back.
				return MetricsProvider.IsValidCell(newRow, newColumn);
			}
			// Reached only inside a reference with a relative part. Relative parts are returned
			// unchanged here.
			if (checkBounds)
			{
				if (!rowRelative && this.DeletedArea.IsFullRow() && this.DeletedArea.ContainsColumn(newRow))
				{
					newRow += this.RowOffset;
					// The && binds tighter than ||, so an invalid row fails whether or not
					// IsSpanReversed is set.
					if (this.IsSpanReversed && newRow < this.DeletedArea.FirstRow() || !MetricsProvider.IsValidRow(newRow))
					{
						return false;
					}
					row = newRow;
				}
				if (!columnRelative && this.DeletedArea.IsFullColumn() && this.DeletedArea.ContainsRow(newColumn))
				{
					newColumn += this.ShiftColumns;
					if (this.IsSpanReversed && newColumn < this.DeletedArea.FirstColumn() || !MetricsProvider.IsValidColumn(newColumn))
					{
						return false;
					}
					column = newColumn;
				}
			}
			return true;
		}

		/// <summary>
		/// Area counterpart of TryShiftCell. Inside a reference, relative ends are first widened or
		/// collapsed. Outside, they are made absolute and RepeatCount is capped at each DeletedArea
		/// and SpanEndRow boundary they cross. With bounds checking, the area is moved whole,
		/// trimmed at one edge, or stretched at one edge, depending on which ends the DeletedArea
		/// tests accept. Ends are written back at the end.
		/// </summary>
		private bool TryShiftArea(ref int firstRow, ref int firstColumn, ref int lastRow, ref int lastColumn,
			bool firstRowRelative, bool firstColumnRelative, bool lastRowRelative, bool lastColumnRelative, bool checkBounds)
		{
			int top = firstRow;
			int bottom = lastRow;
			int left = firstColumn;
			int right = lastColumn;
			// Example: with both row ends relative the rows become 0..1048575. With only the first
			// row relative, top takes bottom's value.
			if (IsInsideReference)
			{
				if (firstRowRelative)
				{
					if (lastRowRelative)
					{
						top = 0;
						bottom = 1048575;
					}
					else
					{
						top = bottom;
					}
				}
				else if (lastRowRelative)
				{
					bottom = top;
				}
				if (firstColumnRelative)
				{
					if (lastColumnRelative)
					{
						left = 0;
						right = 16383;
					}
					else
					{
						left = right;
					}
				}
				else if (lastColumnRelative)
				{
					right = left;
				}
			}
			else
			{
				if (firstRowRelative)
				{
					// Each relative end gets the same wrap and RepeatCount caps as TryShiftCell,
					// so the run stops where either end crosses the block or SpanEndRow.
					top = top + this.AdjustedStart & 1048575;
					if (top <= this.DeletedArea.LastRow())
					{
						if (top < this.DeletedArea.FirstRow())
						{
							if (RepeatCount > this.DeletedArea.FirstRow() - top)
							{
								RepeatCount = this.DeletedArea.FirstRow() - top;
							}
						}
						else if (RepeatCount > this.DeletedArea.LastRow() - top + 1)
						{
							RepeatCount = this.DeletedArea.LastRow() - top + 1;
						}
						if (top <= this.SpanEndRow && RepeatCount > this.SpanEndRow - top + 1)
						{
							RepeatCount = this.SpanEndRow - top + 1;
						}
					}
				}
				if (lastRowRelative)
				{
					bottom = bottom + this.AdjustedStart & 1048575;
					if (bottom <= this.DeletedArea.LastRow())
					{
						if (bottom < this.DeletedArea.FirstRow())
						{
							if (RepeatCount > this.DeletedArea.FirstRow() - bottom)
							{
								RepeatCount = this.DeletedArea.FirstRow() - bottom;
							}
						}
						else if (RepeatCount > this.DeletedArea.LastRow() - bottom + 1)
						{
							RepeatCount = this.DeletedArea.LastRow() - bottom + 1;
						}
						if (bottom <= this.SpanEndRow && RepeatCount > this.SpanEndRow - bottom + 1)
						{
							RepeatCount = this.SpanEndRow - bottom + 1;
						}
					}
				}
				if (firstColumnRelative)
				{
					left = left + this.ColumnOffset & 16383;
				}
				if (lastColumnRelative)
				{
					right = right + this.ColumnOffset & 16383;
				}
			}
			// These flags protect areas that span every column or every row from being moved along
			// that axis.
			bool allColumns = left == 0 && right == 16383;
			bool allRows = top == 0 && bottom == 1048575;
			bool result = true;
			if (checkBounds)
			{
				if (this.DeletedArea.ContainsColumnRange(top, bottom))
				{
					if (this.DeletedArea.ContainsRow(left))
					{
						if (this.DeletedArea.ContainsRow(right))
						{
							// A full-row-span area is moved only when RowOffset has magnitude
							// 1048576. A bottom of 1048575 is never moved, so an area open at the
							// bottom keeps that bottom.
							if (!allRows || ArrayCopy.Abs(this.RowOffset) == 1048576)
							{
								top += this.RowOffset;
								if (bottom != 1048575)
								{
									bottom += this.RowOffset;
								}
							}
							if (!allColumns || ArrayCopy.Abs(this.ShiftColumns) == 16384)
							{
								left += this.ShiftColumns;
								if (right != 16383)
								{
									right += this.ShiftColumns;
								}
							}
							// With IsSpanReversed, top and left are clamped to the block's first
							// row and column instead of failing.
							if (this.IsSpanReversed)
							{
								if (top < this.DeletedArea.FirstRow())
								{
									top = this.DeletedArea.FirstRow();
								}
								if (left < this.DeletedArea.FirstColumn())
								{
									left = this.DeletedArea.FirstColumn();
								}
							}
							result = MetricsProvider.IsValidArea(top, left, bottom, right);
						}
						else if (this.SpanEndRow >= bottom && !allColumns)
						{
							left = this.DeletedArea.LastColumn() + 1;
						}
					}
					else if (this.DeletedArea.ContainsRow(right) && !allColumns && right != 16383)
					{
						// Only the right end passed the test. A nonzero ShiftColumns moves it but
						// never below FirstColumn() - 1. OrderPair is then applied, because the
						// move can carry right to the left of left.
						if (this.ShiftColumns != 0)
						{
							right += this.ShiftColumns;
							if (right < this.DeletedArea.FirstColumn() - 1)
							{
								right = this.DeletedArea.FirstColumn() - 1;
							}
							Range2.OrderPair(ref left, ref right);
							result = MetricsProvider.IsValidArea(top, left, bottom, right);
						}
						else if (this.SpanEndRow >= bottom)
						{
							right = this.DeletedArea.FirstColumn() - 1;
						}
					}
				}
				else if (this.DeletedArea.ContainsRowRange(left, right) && !allRows)
				{
					if (this.DeletedArea.ContainsColumn(top))
					{
						if (this.SpanEndColumn >= right)
						{
							top = this.DeletedArea.LastRow() + 1;
						}
					}
					else if (this.DeletedArea.ContainsColumn(bottom) && bottom != 1048575)
					{
						if (this.RowOffset != 0)
						{
							bottom += this.RowOffset;
							if (bottom < this.DeletedArea.FirstRow() - 1)
							{
								bottom = this.DeletedArea.FirstRow() - 1;
							}
							Range2.OrderPair(ref top, ref bottom);
							result = MetricsProvider.IsValidArea(top, left, bottom, right);
						}
						else if (this.SpanEndColumn >= right)
						{
							bottom = this.DeletedArea.FirstRow() - 1;
						}
					}
				}
			}
			// Inside a reference, only absolute ends are written back, and relative ends keep
			// their stored values. Outside, relative ends are turned back into offsets from the
			// span start.
			if (IsInsideReference)
			{
				if (!firstRowRelative)
				{
					firstRow = top;
				}
				if (!lastRowRelative)
				{
					lastRow = bottom;
				}
				if (!firstColumnRelative)
				{
					firstColumn = left;
				}
				if (!lastColumnRelative)
				{
					lastColumn = right;
				}
			}
			else
			{
				firstRow = firstRowRelative ? top - this.SpanStartColumn & 1048575 : top;
				lastRow = lastRowRelative ? bottom - this.SpanStartColumn & 1048575 : bottom;
				firstColumn = firstColumnRelative ? left - this.SpanStartRow & 16383 : left;
				lastColumn = lastColumnRelative ? right - this.SpanStartRow & 16383 : right;
			}
			return result;
		}

		/// <summary>
		/// True only when both ends of the area name TargetSheetRef.
		/// </summary>
		private bool IsOnTargetSheet(AreaReference area)
		{
			return area.GetFirstLocation() == this.TargetSheetRef && area.GetLastLocation() == this.TargetSheetRef;
		}
	}

	/// <summary>
	/// Rewrites formulas after the cells of sourceArea on sourceSheet move to targetArea on
	/// targetSheet. References into the source block are redirected to the target by rowShift and
	/// columnShift. Single-cell references that land in targetArea without coming from the source
	/// block become error nodes, as do ranges accepted by targetArea.IsWithin. A formula whose own
	/// cell lies in targetArea is evaluated from its pre-move position.
	/// </summary>
	internal class RangeRelocator : NodeVisitor
	{
		private int columnShift;
		private int rowShift;
		/// <summary>
		/// Sheet of the formula being visited, set by ApplyStep or RewriteAfterMove before each
		/// visit.
		/// </summary>
		private Worksheet2 currentSheet;
		private Worksheet2 sourceSheet;
		private Range2 sourceArea;
		/// <summary>
		/// Position used to make relative references absolute. It equals the origin unless the
		/// formula's cell is in targetArea and counts as moved, in which case it is the pre-move
		/// position.
		/// </summary>
		private int currentColumn;
		private int currentRow;
		private Worksheet2 targetSheet;
		private Range2 targetArea;
		/// <summary>
		/// Actual position of the formula cell, used to turn absolute results back into relative
		/// offsets.
		/// </summary>
		private int originColumn;
		private int originRow;
		/// <summary>
		/// Set by ApplyStep while visiting a formula that sits in targetArea and reset at the end
		/// of each step. RewriteAfterMove leaves it as it is.
		/// </summary>
		private bool movedWithinTarget;

		internal RangeRelocator(Worksheet2 sourceSheet, int sourceFirstRow, int sourceFirstColumn, int sourceLastRow, int sourceLastColumn,
			Worksheet2 targetSheet, int targetFirstRow, int targetFirstColumn, int targetLastRow, int targetLastColumn)
			: base(sourceSheet.Ranges(), sourceSheet.Context)
		{
			this.sourceSheet = sourceSheet;
			this.sourceArea = new Range2(sourceFirstRow, sourceFirstColumn, sourceLastRow, sourceLastColumn);
			this.targetSheet = targetSheet;
			this.targetArea = new Range2(targetFirstRow, targetFirstColumn, targetLastRow, targetLastColumn);
			// Shifts come from the first corners only. For example, moving rows 3..5 to 10..12
			// gives rowShift 7.
			this.rowShift = targetFirstRow - sourceFirstRow;
			this.columnShift = targetFirstColumn - sourceFirstColumn;
		}

		/// <summary>
		/// Adds this visitor to the book and, after MergeQueues, to the deferred queue. For a move
		/// within one sheet, it visits that sheet's chains at once and then registers on the sheet.
		/// For a move between sheets, it registers with the engine.
		/// </summary>
		internal void Register()
		{
			CalculationEngine engine = this.Engine();
			engine.Book.AddVisitor(this);
			engine.MergeQueues();
			engine.deferredQueue.AddVisitor(this);
			if (this.targetSheet == this.sourceSheet)
			{
				int index = 0;
				CellChain[] sequences;
				do
				{
					sequences = this.sourceSheet.GetSequences();
					for (; index < sequences.Length; index++)
					{
						sequences[index].Accept(this);
					}
				}
				while (sequences != this.sourceSheet.GetSequences());
				this.sourceSheet.AddRelocator(this);
				return;
			}
			this.Engine().AddRelocator(this);
		}

		/// <summary>
		/// Handles one run of cells that share a formula. The run starts as all rows from the cell
		/// to the format's EndRow and is cut wherever the target block or the visited references
		/// change the outcome. The expression is rewritten once for the whole run. If it changed,
		/// the new formula is filled over RepeatCount rows, the sequence is updated, and the format
		/// is marked dirty. The cell then advances past the run.
		/// </summary>
		internal override void ApplyStep(ref Calculation2.CellCalculation cell)
		{
			Worksheet2.ValueSink[] values = cell.Values();
			int index = cell.Index();
			this.originRow = this.currentRow = cell.Row();
			this.originColumn = this.currentColumn = cell.Column();
			this.currentSheet = cell.Sheet();
			Calculation2.CellNode[] formats = this.currentSheet.Styles();
			int formatIndex = values[index].Index2();
			// Example: originRow 4 with EndRow 9 gives RepeatCount 6.
			RepeatCount = formats[formatIndex].EndRow - this.originRow + 1;
			Calculation2.CellCalculation next = cell;
			// The target-area checks apply only on targetSheet, when the column passes
			// targetArea.ContainsRow and the row is not past targetArea.LastRow().
			if (this.currentSheet == this.targetSheet && this.targetArea.ContainsRow(this.originColumn) && this.originRow <= this.targetArea.LastRow())
			{
				// Inside the block, the run is capped at the block's last row and the formula is
				// treated as moved, so its references resolve from the pre-move position.
				if (this.targetArea.ContainsColumn(this.originRow))
				{
					if (RepeatCount > this.targetArea.LastRow() - this.originRow + 1)
					{
						RepeatCount = this.targetArea.LastRow() - this.originRow + 1;
					}
					this.currentRow -= this.rowShift;
					this.currentColumn -= this.columnShift;
					this.movedWithinTarget = true;
				}
				else if (RepeatCount > this.targetArea.FirstRow() - this.originRow)
				{
					RepeatCount = this.targetArea.FirstRow() - this.originRow;
				}
			}
			Expression original = formats[formatIndex].GetExpression();
			// ContextFormat and IsDeferred are set before the visit because the node factories
			// used during the visit read them.
			ContextFormat = Worksheet2.ValueSink.GetBooleanResult(original, out IsDeferred);
			Expression rewritten = original.Visit(this);
			// The length is set after the visit because visiting may lower RepeatCount. next
			// covers the RepeatCount - 1 rows after this one.
			next.SetLength(RepeatCount - 1);
			next.SetFormatIndex(formatIndex);
			if (rewritten != original)
			{
				// A formula that itself moved into the target does not trigger NotifyMoved.
				if (!this.movedWithinTarget)
				{
					this.currentSheet.Workbook.NotifyMoved(this.currentSheet, this.currentRow, this.currentColumn, RepeatCount, original);
				}
				values[index].FillRange(this.currentSheet.Workbook, values, index, this.originRow, RepeatCount, rewritten);
				// FillRange can change the styles array and the format index, so both are read
				// again.
				formats = this.currentSheet.Styles();
				formatIndex = values[index].Index2();
				CellChain sequence = formats[formatIndex].GetSequence();
				// When the sequence is shared, each cell in the run has dkp called on it before
				// the sequence is updated.
				if (sequence.IsShared())
				{
					for (int offset = 0; offset < RepeatCount; offset++)
					{
						values[index + offset].dkp();
					}
				}
				sequence.Update(cell, RepeatCount);
				// The index is read once more after Update so that MarkDirty gets the current one.
				formatIndex = values[index].Index2();
				this.Engine().MarkDirty(formatIndex);
			}
			this.movedWithinTarget = false;
			cell.AdvancePast(ref next);
		}

		/// <summary>
		/// Sets up the same position state as ApplyStep for one expression supplied by the caller.
		/// The pre-move adjustment applies only when moved is true and the cell is inside
		/// targetArea on targetSheet.
		/// </summary>
		internal override Expression RewriteAfterMove(Worksheet2 sheet, int row, int column, int count, bool moved, ItemState mode, Expression expression)
		{
			this.currentSheet = sheet;
			this.originRow = this.currentRow = row;
			this.originColumn = this.currentColumn = column;
			RepeatCount = count;
			ContextFormat = mode;
			if ((sheet == this.targetSheet && this.targetArea.Contains(row, column)) & moved)
			{
				this.currentRow -= this.rowShift;
				this.currentColumn -= this.columnShift;
			}
			return expression.Visit(this);
		}

		/// <summary>
		/// A range without its own area is judged against the formula's sheet.
		/// </summary>
		internal override Expression VisitAreaReference(ArrayNode2 node)
		{
			return this.ShiftSingleRef(node, this.currentSheet, null);
		}

		/// <summary>
		/// A range with an area is judged by the area's first location.
		/// </summary>
		internal override Expression VisitCellRange(SheetRef node)
		{
			AreaReference area = node.GetArea();
			return this.ShiftSingleRef(node, area.GetFirstLocation(), area);
		}

		/// <summary>
		/// Runs only when Mode differs from WorkbookMode and the node contains the origin cell. The
		/// child is rewritten, the new child is prepared before the old one is released, and Mode
		/// is then set so this branch is not entered again for the same mode.
		/// </summary>
		internal override Expression VisitFormulaResult(MemAreaExpr node)
		{
			if (node.Mode != WorkbookMode && node.Contains(this.originRow, this.originColumn))
			{
				Expression child = node.GetChild(0);
				Expression rewritten = child.Visit(this);
				rewritten.Prepare();
				child.Release(this.GetSourceSheet());
				node.SetChild(0, rewritten);
				node.Mode = WorkbookMode;
			}
			return node;
		}

		internal override Expression VisitRowReference(NameNode node)
		{
			return this.ShiftReference(node, this.currentSheet, null);
		}

		internal override Expression VisitColumnReference(RangeToken node)
		{
			AreaReference area = node.GetArea();
			return this.ShiftReference(node, area.GetFirstLocation(), area);
		}

		/// <summary>
		/// Also runs for any sheet while movedWithinTarget is set. In that case a reference with no
		/// area resolves on sourceSheet. The example below assumes columns that pass both column
		/// tests and no change of sheet. With source rows 3..5, target rows 10..12, a formula at
		/// row 1 and a relative offset 3, the absolute row is 4. That row is in the source block,
		/// so it moves to 11 and is stored as offset 10.
		/// </summary>
		private Expression ShiftReference(NameNode node, Worksheet2 sheet, AreaReference area)
		{
			if (sheet == this.sourceSheet || sheet == this.targetSheet || this.movedWithinTarget)
			{
				Worksheet2 resolvedSheet = sheet;
				if (area == null && this.movedWithinTarget)
				{
					resolvedSheet = this.sourceSheet;
				}
				int row = node.Row();
				bool rowRelative = node.RowRelative;
				if (rowRelative)
				{
					row = row + this.currentRow & 1048575;
				}
				int column = node.Column();
				bool columnRelative = node.ColumnRelative;
				if (columnRelative)
				{
					column = column + this.currentColumn & 16383;
				}
				bool moved = false;
				// The source check comes first. A hit sets moved, retargets to targetSheet, and
				// applies both shifts. A row above the block only caps RepeatCount.
				if (resolvedSheet == this.sourceSheet && this.sourceArea.ContainsRow(column) && row <= this.sourceArea.LastRow())
				{
					if (row >= this.sourceArea.FirstRow())
					{
						moved = true;
						if (rowRelative && RepeatCount > this.sourceArea.LastRow() - row + 1)
						{
							RepeatCount = this.sourceArea.LastRow() - row + 1;
						}
						resolvedSheet = this.targetSheet;
						row += this.rowShift;
						column += this.columnShift;
					}
					else if (rowRelative && RepeatCount > this.sourceArea.FirstRow() - row)
					{
						RepeatCount = this.sourceArea.FirstRow() - row;
					}
				}
				// A reference that did not come from the source block but lands in targetArea
				// becomes an error node. It is RefErr3d with the area when one exists, and RefErr
				// otherwise.
				if (!moved && resolvedSheet == this.targetSheet && this.targetArea.ContainsRow(column) && row <= this.targetArea.LastRow())
				{
					if (row >= this.targetArea.FirstRow())
					{
						if (rowRelative && RepeatCount > this.targetArea.LastRow() - row + 1)
						{
							RepeatCount = this.targetArea.LastRow() - row + 1;
						}
						if (area != null)
						{
							return this.RewriteNode(new AreaErrorExpr(Expression.ToValueKind(Criteria.CriteriaOperator.RefErr3d, node.GetValueType()), area));
						}
						return this.RewriteNode(new RefErrorExpr(Expression.ToValueKind(Criteria.CriteriaOperator.RefErr, node.GetValueType())));
					}
					if (rowRelative && RepeatCount > this.targetArea.FirstRow() - row)
					{
						RepeatCount = this.targetArea.FirstRow() - row;
					}
				}
				if (rowRelative)
				{
					row = row - this.originRow & 1048575;
				}
				if (columnRelative)
				{
					column = column - this.originColumn & 16383;
				}
				Criteria.CriteriaOperator kind = node.GetNodeKind();
				AreaReference newArea = area;
				// When the reference ends up on a different sheet than it was read from, it needs
				// an explicit area. A reference without one gets an area for resolvedSheet and its
				// node kind raised by 22. A reference with one gets an area for targetSheet.
				if (sheet != resolvedSheet)
				{
					if (area == null)
					{
						newArea = this.targetSheet.Context.GetAreaReferences().CreateFromRef(resolvedSheet);
						kind = kind + 22;
					}
					else
					{
						newArea = this.targetSheet.Context.GetAreaReferences().CreateFromRef(this.targetSheet);
					}
				}
				if (row != node.Row() || column != node.Column() || newArea != area)
				{
					if (newArea == null)
					{
						// With no area, the rebuilt reference node is tied to targetSheet.
						return this.RewriteNode(this.Engine().CreateReferenceNode(kind, this.targetSheet, row, rowRelative, column, columnRelative, IsDeferred));
					}
					return this.RewriteNode(this.Engine().CreateAreaNode(kind, newArea, row, rowRelative, column, columnRelative, IsDeferred));
				}
			}
			return node;
		}

		/// <summary>
		/// Range counterpart of ShiftReference. Unlike it, this method does not run for other
		/// sheets when movedWithinTarget is set. Relative ends are made absolute, and RepeatCount
		/// is capped against the source rows and then against the target rows. A range fully
		/// covered by the source tests is moved whole. A partly covered one may have one edge
		/// shifted, and one accepted by targetArea.IsWithin becomes an error node.
		/// </summary>
		private Expression ShiftSingleRef(ArrayNode2 node, Worksheet2 sheet, AreaReference area)
		{
			if (sheet == this.sourceSheet || sheet == this.targetSheet)
			{
				Worksheet2 resolvedSheet = sheet;
				if (area == null && this.movedWithinTarget)
				{
					resolvedSheet = this.sourceSheet;
				}
				int firstRow = node.FirstRow();
				bool firstRowRelative = node.FirstRowRelative();
				if (firstRowRelative)
				{
					firstRow = firstRow + this.currentRow & 1048575;
					if (resolvedSheet == this.sourceSheet && firstRow <= this.sourceArea.LastRow())
					{
						if (firstRow >= this.sourceArea.FirstRow())
						{
							if (RepeatCount > this.sourceArea.LastRow() - firstRow + 1)
							{
								RepeatCount = this.sourceArea.LastRow() - firstRow + 1;
							}
						}
						else if (RepeatCount > this.sourceArea.FirstRow() - firstRow)
						{
							RepeatCount = this.sourceArea.FirstRow() - firstRow;
						}
					}
				}
				int lastRow = node.LastRow();
				bool lastRowRelative = node.LastRowRelative();
				if (lastRowRelative)
				{
					lastRow = lastRow + this.currentRow & 1048575;
					if (resolvedSheet == this.sourceSheet && lastRow <= this.sourceArea.LastRow())
					{
						if (lastRow >= this.sourceArea.FirstRow())
						{
							if (RepeatCount > this.sourceArea.LastRow() - lastRow + 1)
							{
								RepeatCount = this.sourceArea.LastRow() - lastRow + 1;
							}
						}
						else if (RepeatCount > this.sourceArea.FirstRow() - lastRow)
						{
							RepeatCount = this.sourceArea.FirstRow() - lastRow;
						}
					}
				}
				int firstColumn = node.FirstColumn();
				bool firstColumnRelative = node.FirstColumnRelative();
				if (firstColumnRelative)
				{
					firstColumn = firstColumn + this.currentColumn & 16383;
				}
				int lastColumn = node.LastColumn();
				bool lastColumnRelative = node.LastColumnRelative();
				if (lastColumnRelative)
				{
					lastColumn = lastColumn + this.currentColumn & 16383;
				}
				// Within this branch resolvedSheet is sourceSheet. The partial-edge cases that
				// also require targetSheet therefore apply only when source and target are the
				// same sheet.
				if (resolvedSheet == this.sourceSheet && this.sourceArea.OverlapsBox(firstRow, firstColumn, lastRow, lastColumn))
				{
					if (this.sourceArea.ContainsColumnRange(firstRow, lastRow))
					{
						if (this.sourceArea.ContainsRow(firstColumn))
						{
							if (this.sourceArea.ContainsRow(lastColumn))
							{
								resolvedSheet = this.targetSheet;
								firstRow += this.rowShift;
								lastRow += this.rowShift;
								firstColumn += this.columnShift;
								lastColumn += this.columnShift;
							}
							else if (resolvedSheet == this.targetSheet && this.rowShift == 0 && firstColumn + this.columnShift <= lastColumn)
							{
								firstColumn += this.columnShift;
							}
						}
						else if (resolvedSheet == this.targetSheet && this.sourceArea.ContainsRow(lastColumn) && this.rowShift == 0 && lastColumn + this.columnShift >= firstColumn)
						{
							lastColumn += this.columnShift;
						}
					}
					else if (resolvedSheet == this.targetSheet && this.sourceArea.ContainsRowRange(firstColumn, lastColumn))
					{
						if (this.sourceArea.ContainsColumn(firstRow))
						{
							if (this.columnShift == 0 && firstRow + this.rowShift <= lastRow)
							{
								firstRow += this.rowShift;
							}
						}
						else if (this.sourceArea.ContainsColumn(lastRow) && this.columnShift == 0 && lastRow + this.rowShift >= firstRow)
						{
							lastRow += this.rowShift;
						}
					}
				}
				else if (resolvedSheet == this.targetSheet && this.targetArea.IsWithin(firstRow, firstColumn, lastRow, lastColumn))
				{
					if (area != null)
					{
						return this.RewriteNode(new RefErrorSeedExpr(Expression.ToValueKind(Criteria.CriteriaOperator.AreaErr3d, node.GetValueType()), area));
					}
					return this.RewriteNode(new RefErrorOperand(Expression.ToValueKind(Criteria.CriteriaOperator.AreaErr, node.GetValueType())));
				}
				if (firstRowRelative)
				{
					if (resolvedSheet == this.targetSheet && firstRow <= this.targetArea.LastRow())
					{
						if (firstRow >= this.targetArea.FirstRow())
						{
							if (RepeatCount > this.targetArea.LastRow() - firstRow + 1)
							{
								RepeatCount = this.targetArea.LastRow() - firstRow + 1;
							}
						}
						else if (RepeatCount > this.targetArea.FirstRow() - firstRow)
						{
							RepeatCount = this.targetArea.FirstRow() - firstRow;
						}
					}
					firstRow = firstRow - this.originRow & 1048575;
				}
				if (lastRowRelative)
				{
					if (resolvedSheet == this.targetSheet && lastRow <= this.targetArea.LastRow())
					{
						if (lastRow >= this.targetArea.FirstRow())
						{
							if (RepeatCount > this.targetArea.LastRow() - lastRow + 1)
							{
								RepeatCount = this.targetArea.LastRow() - lastRow + 1;
							}
						}
						else if (RepeatCount > this.targetArea.FirstRow() - lastRow)
						{
							RepeatCount = this.targetArea.FirstRow() - lastRow;
						}
					}
					lastRow = lastRow - this.originRow & 1048575;
				}
				if (firstColumnRelative)
				{
					firstColumn = firstColumn - this.originColumn & 16383;
				}
				if (lastColumnRelative)
				{
					lastColumn = lastColumn - this.originColumn & 16383;
				}
				// Sheet change and rebuild follow ShiftReference, except that range nodes are
				// built with ContextFormat.
				Criteria.CriteriaOperator kind = node.GetNodeKind();
				AreaReference newArea = area;
				if (sheet != resolvedSheet)
				{
					if (area == null)
					{
						newArea = this.targetSheet.Context.GetAreaReferences().CreateFromRef(resolvedSheet);
						kind = kind + 22;
					}
					else
					{
						newArea = this.targetSheet.Context.GetAreaReferences().CreateFromRef(this.targetSheet);
					}
				}
				if (firstRow != node.FirstRow() || firstColumn != node.FirstColumn() || lastRow != node.LastRow() ||
					lastColumn != node.LastColumn() || newArea != area)
				{
					if (newArea == null)
					{
						return this.RewriteNode(this.Engine().CreateAreaRangeNode(kind, this.targetSheet, firstRow, firstRowRelative,
							firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, ContextFormat));
					}
					return this.RewriteNode(this.Engine().CreateAreaRangeNode(kind, newArea, firstRow, firstRowRelative,
						firstColumn, firstColumnRelative, lastRow, lastRowRelative, lastColumn, lastColumnRelative, ContextFormat));
				}
			}
			return node;
		}

		private bool IsFullyOnMovedSheet(AreaReference area)
		{
			return area.GetFirstLocation() == this.sourceSheet && area.GetLastLocation() == this.sourceSheet
				|| area.GetFirstLocation() == this.targetSheet && area.GetLastLocation() == this.targetSheet;
		}
	}

	/// <summary>
	/// Pairs a sheet with an expression and counts its users. The expression is prepared on the
	/// first AddRef and released when the count drops back to zero. Equality is reference identity
	/// of both the sheet and the expression, and the hash combines their base hash codes.
	/// </summary>
	internal sealed class RefCountedReference : ObjectBase, IEqualityKey<RefCountedReference>
	{
		internal CharBuffer Label;
		private uint count;
		private Expression expression;
		private Worksheet2 sheet;

		public override int GetHashCode()
		{
			return HashUtil.CombineTwo(this.sheet.GetBaseHashCode(), this.expression.GetBaseHashCode());
		}

		internal RefCountedReference(Worksheet2 sheet, Expression expression)
		{
			this.sheet = sheet;
			this.expression = expression;
		}

		internal uint GetCount()
		{
			return this.count;
		}

		internal Expression GetExpression()
		{
			return this.expression;
		}

		/// <summary>
		/// While the reference is in use, the new expression is prepared before the old one is
		/// released. With a count of zero the value is just stored, and AddRef prepares it later.
		/// </summary>
		internal void SetExpression(Expression value)
		{
			if (this.count != 0u)
			{
				value.Prepare();
				this.expression.Release(this.sheet.Ranges());
			}
			this.expression = value;
		}

		internal Worksheet2 GetSheet()
		{
			return this.sheet;
		}

		/// <summary>
		/// The post-increment means Prepare runs only on the change from 0 to 1.
		/// </summary>
		internal void AddRef()
		{
			if (this.count++ == 0u)
			{
				this.expression.Prepare();
			}
		}

		internal uint GetCountSnapshot()
		{
			return this.count;
		}

		/// <summary>
		/// At zero, the expression is released first. The entry is then removed from the sheet's
		/// Ranges() unless keepRegistered is true.
		/// </summary>
		internal void Release(bool keepRegistered)
		{
			uint remaining = this.count - 1u;
			this.count = remaining;
			if (remaining == 0u)
			{
				this.expression.Release(this.sheet.Ranges());
				if (!keepRegistered)
				{
					this.sheet.Ranges().RemoveReference(this);
				}
			}
		}

		internal bool IsSameAs(RefCountedReference other)
		{
			return object.ReferenceEquals(this.expression, other.expression)
				&& object.ReferenceEquals(this.sheet, other.sheet);
		}

		bool IEqualityKey<RefCountedReference>.KeyEquals(RefCountedReference other)
		{
			return this.IsSameAs(other);
		}
	}

	internal sealed partial class Criteria
	{
		/// <summary>
		/// The private constructor keeps code outside the class from creating instances.
		/// </summary>
		private Criteria()
		{
		}

		/// <summary>
		/// Reads values from bytes[start .. start + length) in little-endian order, advancing
		/// position with each read. Remaining() reports the bytes left before end2. Because this is
		/// a struct, a copy has its own position, and reading from a copy does not advance the
		/// original.
		/// </summary>
		internal struct FormulaReader
		{
			private readonly byte[] bytes;
			private readonly DefinedName resolver;
			private readonly int end2;
			private int position;

			internal FormulaReader(byte[] bytes, int length, int start, DefinedName resolver)
			{
				this.bytes = bytes;
				this.end2 = start + length;
				this.position = start;
				this.resolver = resolver;
			}

			internal int Remaining()
			{
				return this.end2 - this.position;
			}

			/// <summary>
			/// Without a resolver, this reads one 16-bit value and passes it to
			/// writer.State.Areas.ᜤ, consuming 2 bytes. With a resolver, it reads two indexes,
			/// consuming 4 bytes.
			/// </summary>
			internal AreaReference ReadRef(RecordWriter writer)
			{
				if (this.resolver == null)
				{
					return writer.State.Areas.ᜤ(this.ReadUInt16());
				}
				int first = this.ReadIndex();
				int last = this.ReadIndex();
				return this.resolver.ResolveArea(writer.GetWorkbook(), first, last);
			}

			internal byte ReadByte()
			{
				return this.bytes[this.position++];
			}

			internal int ReadIndex()
			{
				return ResolvedRef.ResolvedRefPart.DecodeIndex(this.ReadUInt16());
			}

			/// <summary>
			/// Consumes 8 bytes in the machine byte order that BitConverter uses. A finite value of
			/// at least the smallest normal double in magnitude becomes a NumberExpr. Zero and
			/// subnormals such as 1e-310 become the engine's zero node. NaN and infinities fail the
			/// first test and become a Num error.
			/// </summary>
			internal Expression ReadNumber(CalculationEngine engine)
			{
				double value = BitConverter.ToDouble(this.bytes, this.position);
				this.position += 8;
				double magnitude = Math.Abs(value);

				if (magnitude <= double.MaxValue)
				{
					if (magnitude >= 2.2250738585072014E-308)
					{
						return new NumberExpr(value);
					}

					return engine.ZeroNodeInstance;
				}

				return engine.GetErrorNode(SpreadsheetGear.ValueError.Num);
			}

			internal short ReadInt16()
			{
				// The low byte comes first, and the cast to short gives the sign. For example,
				// bytes FF FF read as -1.
				short value = (short)(this.bytes[this.position] | this.bytes[this.position + 1] << 8);
				this.position += 2;
				return value;
			}

			/// <summary>
			/// The first byte is the character count and the second is a flag. A flag of 0 means
			/// one byte per character, and any other value means two. For example, 5 characters in
			/// two-byte form advance position by 12.
			/// </summary>
			internal void ReadString(CalcEngine info, ref CharBuffer text)
			{
				int length = this.bytes[this.position];

				if (this.bytes[this.position + 1] == 0)
				{
					text.SetCompressed(this.bytes, this.position + 2, length);
					this.position += length + 2;
					return;
				}

				text.SetUnicode(this.bytes, this.position + 2, length);
				this.position += length * 2 + 2;
			}

			internal Criteria.CriteriaOperator ReadTokenKind()
			{
				return (Criteria.CriteriaOperator)this.bytes[this.position++];
			}

			internal ushort ReadUInt16()
			{
				ushort value = (ushort)(this.bytes[this.position] | this.bytes[this.position + 1] << 8);
				this.position += 2;
				return value;
			}

			/// <summary>
			/// Moves position forward by count without reading anything.
			/// </summary>
			internal void Skip(int count)
			{
				this.position += count;
			}
		}

		internal partial struct FormulaWriter
		{
			/// <summary>
			/// Allocated on the first Reset and reused after that. Struct copies share this array
			/// but each has its own position.
			/// </summary>
			private byte[] buffer;
			/// <summary>
			/// Selects the WriteRef layout: one index word when false, two bound words when true.
			/// </summary>
			private bool useWide;
			private int position;
			internal int Tag;
			internal short Code;

			internal byte[] Buffer()
			{
				return this.buffer;
			}

			internal int Position()
			{
				return this.position;
			}

			/// <summary>
			/// Rewinds to the start without clearing the old bytes, so Position() alone marks how
			/// much is valid.
			/// </summary>
			internal void Reset(bool wide)
			{
				if (this.buffer == null)
				{
					this.buffer = new byte[128];
				}
				this.useWide = wide;
				this.position = 0;
				this.rootClass = CriteriaOperator.ᜀ;
				this.attached = 0;
				this.row = 0;
			}

			internal void WriteByte(int value)
			{
				// EnsureCapacity is called with the number of bytes about to be stored, before the
				// store happens.
				this.EnsureCapacity(1);
				this.buffer[this.position++] = (byte)value;
			}

			/// <summary>
			/// The narrow form writes the area's index as a single word. The wide form writes the
			/// two bounds from GetBounds, first then last.
			/// </summary>
			internal void WriteRef(AreaReference area)
			{
				if (!this.useWide)
				{
					this.WriteWord(area.GetIndex());
					return;
				}

				ushort first, last;
				area.GetBounds(out first, out last);
				this.WriteWord(first);
				this.WriteWord(last);
			}

			internal void WriteShort(int value)
			{
				this.EnsureCapacity(2);
				this.buffer[this.position] = (byte)value;
				this.buffer[this.position + 1] = (byte)(value >> 8);
				this.position += 2;
			}

			internal void WriteDouble(ref double value)
			{
				// The 64-bit pattern is written low half first, so the eight bytes come out least
				// significant first.
				ulong bits = (ulong)DoubleMath.ToBits(value);

				this.WriteUInt32((uint)bits);
				this.WriteUInt32((uint)(bits >> 32));
			}

			internal void WriteWord(int value)
			{
				this.EnsureCapacity(2);
				this.buffer[this.position] = (byte)value;
				this.buffer[this.position + 1] = (byte)(value >> 8);
				this.position += 2;
			}

			/// <summary>
			/// Writes at an earlier offset without moving position or calling EnsureCapacity, so
			/// offset + 1 must already lie inside the buffer.
			/// </summary>
			internal void PatchShort(int value, int offset)
			{
				this.buffer[offset] = (byte)value;
				this.buffer[offset + 1] = (byte)(value >> 8);
			}

			internal void WriteUInt32(uint value)
			{
				this.EnsureCapacity(4);
				this.buffer[this.position] = (byte)value;
				this.buffer[this.position + 1] = (byte)(value >> 8);
				this.buffer[this.position + 2] = (byte)(value >> 16);
				this.buffer[this.position + 3] = (byte)(value >> 24);
				this.position += 4;
			}

			/// <summary>
			/// Writes the length, then an encoding byte (0 for compressible text, 1 otherwise),
			/// then the characters. The (byte) cast keeps only the low 8 bits of the length, so the
			/// shortLength form fits lengths up to 255. For example, 300 would be stored as 44.
			/// </summary>
			internal void WriteString(ref CharBuffer text, bool shortLength)
			{
				int length = text.Length();
				int encoding = text.IsCompressible() ? 0 : 1;

				if (shortLength)
				{
					// Two bytes are reserved to cover the one-byte length and the encoding byte
					// written just after it.
					this.EnsureCapacity(2);
					this.buffer[this.position++] = (byte)length;
				}
				else
				{
					// Three bytes are reserved to cover the two-byte length and the encoding byte.
					this.EnsureCapacity(3);
					this.buffer[this.position++] = (byte)length;
					this.buffer[this.position++] = (byte)(length >> 8);
				}

				this.buffer[this.position++] = (byte)encoding;

				// The compressed form stores only the low byte of each character.
				if (encoding == 0)
				{
					this.EnsureCapacity(length);

					for (int i = 0; i < length; i++)
					{
						this.buffer[this.position + i] = (byte)text.CharAt(i);
					}

					this.position += length;
					return;
				}

				// The two-byte form writes each character low byte first.
				this.EnsureCapacity(length * 2);

				for (int i = 0; i < length; i++)
				{
					char character = text.CharAt(i);
					this.buffer[this.position] = (byte)character;
					this.buffer[this.position + 1] = (byte)(character >> 8);
					this.position += 2;
				}
			}
		}
	}
}
