/*
 * Drives queued recalculation and the writing of expressions for the calculation engine.
 * CalculatePending walks the cell chains in mainQueue and then in deferredQueue, guarded by
 * isCalculated, while FlushQueues, MergeQueues and ResetState act on the queues themselves. The
 * formatting methods load a cell or position into the caller's EvalState, set the reference style,
 * let the expression write into the buffer, then clear the state. The style methods prime the
 * shared Context.fnc writer with a position and flags before ComputeStylesCore runs, so these
 * calls share that writer's state.
 */
using System;

internal sealed partial class CalculationEngine : CalcBase
{
	internal void FlushQueues(global::EvaluationContext context)
	{
		// Passes the same context to each of the five queues, in this fixed order.
		mainQueue.ᜀ(context);
		deferredQueue.ᜀ(context);
		Primary.ᜀ(context);
		Lower.ᜀ(context);
		Upper.ᜀ(context);
	}

	internal void NotifySubscriber(BondFunctions.Expression expression)
	{
		// Only RefWrapNode expressions are refreshed; the as-cast turns any other expression, or
		// null, into null, which is skipped.
		BondFunctions.RefWrapNode target = expression as BondFunctions.RefWrapNode;
		if (target != null)
		{
			target.Refresh();
		}
	}

	internal void NotifyAllCells()
	{
		this.cellSubscribers.ForEachUnordered(new Action<BondFunctions.Expression>(this.NotifySubscriber));
	}

	internal void CalculatePending()
	{
		// Once isCalculated is set, later calls return at once without walking either queue.
		if (!isCalculated)
		{
			Calculation2.CellNode[] cells = Book.GetCellBlocks();
			int index = mainQueue.First();
			// Queue entries are indexes into the cell block array, chained through each cell's ᜊ,
			// and 0 ends the chain, so index 0 is never processed.
			while (index != 0)
			{
				cells[index].ᜆ();
				index = cells[index].ᜊ();
			}
			deferredQueue.ᜀ(false);
			// The deferred chain is walked only after the whole main chain has been processed.
			int deferredIndex = deferredQueue.First();
			while (deferredIndex != 0)
			{
				cells[deferredIndex].ᜆ();
				deferredIndex = cells[deferredIndex].ᜊ();
			}
			deferredQueue.ᜫ();
			isCalculated = true;
		}
	}

	internal void MergeQueues()
	{
		deferredQueue.ᜀ(mainQueue);
	}

	internal override void ResetState()
	{
		base.ResetState();
		Upper.ᜫ();
		this.ᜟ();
	}

	internal void MarkRefreshPending()
	{
		this.hasPendingRefresh = true;
	}

	internal void MarkInvalidated()
	{
		this.isInvalidated = true;
	}

	internal void MarkSuspended()
	{
		this.isSuspended = true;
	}

	internal void FormatReference(ref EvalState state, Calculation2.CellCalculation cell, BondFunctions.Expression expression, SpreadsheetGear.ReferenceStyle referenceStyle, ref CharBuffer buffer)
	{
		state.ᜂ(cell);
		state.fpn = referenceStyle;
		expression.Compare(ref state, null, ref buffer);
		state.ᜰ();
	}

	internal void FormatRangeReference(ref EvalState state, Worksheet2 sheet, int row, int column, BondFunctions.Expression expression, SpreadsheetGear.ReferenceStyle referenceStyle, ref CharBuffer buffer)
	{
		state.ᜀ(sheet);
		state.ᜂ(row);
		state.ᜄ(row);
		state.ᜁ(column);
		state.ᜃ(column);
		state.fpn = referenceStyle;
		expression.Compare(ref state, null, ref buffer);
		// Setting the sheet back to null means this sheet does not stay in the caller's state
		// after writing.
		state.ᜀ((Worksheet2)null);
	}

	internal void ComputeCellStyles(Calculation2.CellCalculation cell, bool secondaryFlag, out BondFunctions.Criteria.FormulaWriter criteria, out BondFunctions.Criteria.FormulaWriter alternate)
	{
		Context.fnc.ᜂ(cell);
		// The expression comes from cell.feg(), and the primary flag is always false on this path.
		this.ComputeStylesCore(cell.feg(), false, secondaryFlag, false, out criteria, out alternate);
		// Clearing the cell after the core call keeps the shared writer from holding this cell for
		// later calls.
		Context.fnc.ClearCell();
	}

	internal void ComputeRangeStyles(int row, int column, BondFunctions.Expression expression, bool primaryFlag, bool secondaryFlag, out BondFunctions.Criteria.FormulaWriter criteria, out BondFunctions.Criteria.FormulaWriter alternate)
	{
		// Unlike ComputeCellStyles, no cleanup follows, so this row and column stay set in
		// Context.fnc.
		Context.fnc.SetRow(row);
		Context.fnc.Matches(column);
		this.ComputeStylesCore(expression, primaryFlag, secondaryFlag, false, out criteria, out alternate);
	}

	internal void ComputeStyles(BondFunctions.Expression expression, bool primaryFlag, bool secondaryFlag, out BondFunctions.Criteria.FormulaWriter criteria, out BondFunctions.Criteria.FormulaWriter alternate)
	{
		// The position is fixed at row 0, column 0, and legacyLimits is true, so the fixed caps in
		// ComputeStylesCore apply.
		Context.fnc.Matches(0);
		Context.fnc.SetRow(0);
		this.ComputeStylesCore(expression, primaryFlag, secondaryFlag, true, out criteria, out alternate);
	}

	private void ComputeStylesCore(BondFunctions.Expression expression, bool primaryFlag, bool secondaryFlag, bool legacyLimits, out BondFunctions.Criteria.FormulaWriter criteria, out BondFunctions.Criteria.FormulaWriter alternate)
	{
		Context.fnc.HasPendingToken = secondaryFlag;
		Context.fnc.PreviousToken.Reset(primaryFlag);
		// When legacyLimits is false, RangeUtil's last row and column set the caps; when it is
		// true, the caps are 65535 and 255.
		if (!legacyLimits)
		{
			Context.fnc.PreviousToken.MaxRow = RangeUtil.LastRow;
			Context.fnc.PreviousToken.MaxColumn = RangeUtil.LastColumn;
		}
		else
		{
			Context.fnc.PreviousToken.MaxRow = 65535;
			Context.fnc.PreviousToken.MaxColumn = 255;
		}
		Context.fnc.TokenKind.Reset(false);
		Context.fnc.FormulaBuilder.ᜅ(0);
		// For a volatile leaf, PreviousToken is preset with ArrayResult, 1 and 2 before the
		// expression writes itself.
		if (expression.IsVolatileLeaf())
		{
			Context.fnc.PreviousToken.ᜀ(BondFunctions.Criteria.CriteriaOperator.ArrayResult);
			Context.fnc.PreviousToken.Attach(1);
			Context.fnc.PreviousToken.SetRow(2);
		}
		// WriteBinary fills the shared writer, and its PreviousToken and TokenKind become the two
		// outputs.
		expression.WriteBinary(ref Context.fnc);
		criteria = Context.fnc.PreviousToken;
		alternate = Context.fnc.TokenKind;
	}
}
