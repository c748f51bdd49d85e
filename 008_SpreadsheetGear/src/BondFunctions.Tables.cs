using System;

using SpreadsheetGear;

/// <summary>
/// A data table (Area3DToken, =TABLE(row input, column input)), the formula over a range of
/// what-if results, and the root a cell formula gets while a workbook shows precision as
/// displayed (ui).
/// </summary>
internal partial class BondFunctions
{
	/// <summary>
	/// A data table: the results area of a what-if table, every cell of it holding this node. For
	/// a table of two inputs the formula stands in the corner above and left of the area, the
	/// first (row) input cell takes the values of the row above, the second (column) input cell
	/// those of the column to the left. A table of one row input reads its formulas in the column
	/// to the left and its values in the row above; one of a column input the other way round.
	/// A cell is calculated after the pass (CalculationEngine.CalculatePendingItems): the input
	/// cells take the cell's values, the book is calculated for the formula, and the inputs are
	/// put back.
	/// </summary>
	internal sealed class Area3DToken : Expression
	{
		/// <summary>An input cell of the table being calculated, while it holds a what-if value.</summary>
		internal struct RangeCursor
		{
			private Worksheet2 sheet;
			private Cell cell;

			internal void Set(Worksheet2 sheet, Cell cell)
			{
				this.sheet = sheet;
				this.cell = cell;
			}

			internal void Clear()
			{
				this.sheet = null;
			}

			internal bool Contains(Worksheet2 sheet, int row, int column)
			{
				return this.sheet != null && object.ReferenceEquals(this.sheet, sheet) && this.cell.IsAt(row, column);
			}
		}

		private readonly Worksheet2 sheet;
		private readonly Range2 area;
		private readonly Cell firstCell;
		private readonly Cell secondCell;
		private readonly bool rowInput;
		private readonly bool columnInput;
		internal readonly bool erj;
		internal readonly bool erk;

		internal Area3DToken(Worksheet2 sheet, int firstRow, int firstColumn, int lastRow, int lastColumn, Cell firstCell, Cell secondCell, bool rowInput, bool columnInput, bool firstDeleted, bool secondDeleted)
			: base(Criteria.CriteriaOperator.Table, FunctionFlags.None, 0)
		{
			this.sheet = sheet;
			this.area = new Range2(firstRow, firstColumn, lastRow, lastColumn);
			this.firstCell = firstCell;
			this.secondCell = secondCell;
			this.rowInput = rowInput;
			this.columnInput = columnInput;
			this.erj = firstDeleted;
			this.erk = secondDeleted;
		}

		internal Range2 GetRange() { return this.area; }
		internal Range2 GetBounds() { return this.area; }
		internal Range2 ᜆ() { return this.area; }
		internal Cell FirstCell() { return this.firstCell; }
		internal Cell GetFirstInputCell() { return this.firstCell; }
		internal Cell ᜁ() { return this.firstCell; }
		internal Cell SecondCell() { return this.secondCell; }
		internal Cell GetSecondInputCell() { return this.secondCell; }
		internal Cell ᜂ() { return this.secondCell; }
		/// <summary>The input values stand in the row above the area (the first input is a row input).</summary>
		internal bool IsRowTable() { return this.rowInput; }
		internal bool ItemSpecifier() { return this.rowInput; }
		internal bool ᜄ() { return this.rowInput; }
		/// <summary>The input values stand in the column left of the area (with IsRowTable, a table of two inputs).</summary>
		internal bool IsTwoInput() { return this.columnInput; }
		internal bool ColumnSpecifier() { return this.columnInput; }
		internal bool ᜃ() { return this.columnInput; }

		internal bool HasSecondCell()
		{
			return this.rowInput && this.columnInput;
		}

		internal bool DeleteFirst { get { return this.erj; } }
		internal bool FirstCellInvalid { get { return this.erj; } }
		internal bool DeleteSecond { get { return this.erk; } }
		internal bool SecondCellInvalid { get { return this.erk; } }

		internal override bool IsTable()
		{
			return true;
		}

		/// <summary>A table of two inputs (a row and a column input cell).</summary>
		internal override bool IsSpanning()
		{
			return this.HasSecondCell();
		}

		/// <summary>The formula stands over a range (as an array formula does): its cells change only together.</summary>
		internal override bool IsConstantLeaf()
		{
			return true;
		}

		/// <summary>The table with its row and column of inputs (the file's record takes the results from one past its start).</summary>
		internal override Range2 Range()
		{
			return new Range2(this.area.FirstRow() - 1, this.area.FirstColumn() - 1, this.area.LastRow(), this.area.LastColumn());
		}

		/// <summary>The cells the table fills (a part of them cannot be changed alone).</summary>
		internal override Range2 GetArrayRange()
		{
			return this.area;
		}

		/// <summary>The cell's stored value (what the table calculation put there).</summary>
		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			state.CursorInfo.GetCell(this.sheet.GetColumn(state.LastIndex), state.FirstIndex).PushValue(ref state, operand);
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand operand)
		{
			this.Evaluate(ref state, operand);
		}

		/// <summary>
		/// In a calculation pass the cell waits on the engine's change list; while tables are
		/// calculated (and in the pass after) it keeps the value it has.
		/// </summary>
		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			if (state.Engine.Phase == ArrayCache.None && !state.Cursor.IsEmpty())
			{
				state.Engine.AddChange(state.Cursor);
			}
		}

		/// <summary>Calculates the table's value in cell; true when calculation was interrupted first.</summary>
		internal bool Recalculate(ref CalculationEngine.EvalState state, Calculation2.CellCalculation cell)
		{
			CalculationEngine engine = state.Engine;
			if (engine.IsDone)
			{
				return true;
			}
			if (cell.IsEmpty())
			{
				return false;
			}
			int row = cell.Row();
			int column = cell.Column();
			int top = this.area.FirstRow() - 1;
			int left = this.area.FirstColumn() - 1;
			int formulaRow = top;
			int formulaColumn = left;
			int valueRow = top;
			int valueColumn = column;
			if (!this.columnInput)
			{
				formulaRow = row;
			}
			else if (!this.rowInput)
			{
				formulaColumn = column;
				valueRow = row;
				valueColumn = left;
			}
			bool two = this.HasSecondCell();
			ValueError error = ValueError.None;
			Calculation2.HeldCell firstHeld = default(Calculation2.HeldCell);
			Calculation2.HeldCell secondHeld = default(Calculation2.HeldCell);
			Calculation2.HeldCell firstValue = default(Calculation2.HeldCell);
			Calculation2.HeldCell secondValue = default(Calculation2.HeldCell);
			if (top < 0 || left < 0 || !this.area.Contains(row, column) || this.erj || (two && this.erk))
			{
				error = ValueError.Ref;
			}
			else if (!this.sheet.dix(this.firstCell.Column()).HoldCell(this.firstCell.Row(), out firstHeld)
				|| (two && !this.sheet.dix(this.secondCell.Column()).HoldCell(this.secondCell.Row(), out secondHeld))
				|| !Area3DToken.ReadValue(this.sheet, valueRow, valueColumn, out firstValue)
				|| (two && !Area3DToken.ReadValue(this.sheet, row, left, out secondValue)))
			{
				error = ValueError.Value;
			}
			if (error != ValueError.None)
			{
				state.StoreValue(ref cell.GetValues()[cell.GetValueIndex()], error);
				return false;
			}
			CalculationEngine.EvalState saved = state;
			this.sheet.dix(this.firstCell.Column()).PutCell(this.firstCell.Row(), ref firstValue);
			engine.LocalResolver.Set(this.sheet, this.firstCell);
			if (two)
			{
				this.sheet.dix(this.secondCell.Column()).PutCell(this.secondCell.Row(), ref secondValue);
				engine.ExternalResolver.Set(this.sheet, this.secondCell);
			}
			try
			{
				engine.ddn();
				Calculation2 formulaCells = this.sheet.GetColumn(formulaColumn);
				state.EvaluateCell(formulaCells, formulaRow);
				state.CursorInfo.GetCell(formulaCells, formulaRow).ToRecord(ref state, ref cell.GetValues()[cell.GetValueIndex()]);
			}
			finally
			{
				this.sheet.dix(this.firstCell.Column()).PutCell(this.firstCell.Row(), ref firstHeld);
				engine.LocalResolver.Clear();
				if (two)
				{
					this.sheet.dix(this.secondCell.Column()).PutCell(this.secondCell.Row(), ref secondHeld);
					engine.ExternalResolver.Clear();
				}
				engine.ddn();
				state = saved;
			}
			return false;
		}

		/// <summary>A value of the table's row or column of inputs, as a cell keeps it (a formula gives its result).</summary>
		private static bool ReadValue(Worksheet2 sheet, int row, int column, out Calculation2.HeldCell value)
		{
			Calculation2 cells = sheet.GetColumn(column);
			if (cells.HoldCell(row, out value))
			{
				return true;
			}
			int offset = cells.CellOffset(row);
			if (offset < 0)
			{
				return false;
			}
			return cells.cells.values[offset].HoldResult(out value);
		}

		internal override Expression Visit(NodeVisitor visitor)
		{
			return visitor.VisitTableReference(this);
		}

		internal override bool KeyEquals(Expression other)
		{
			return object.ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return HashUtil.CombineTwo(this.area.FirstRow() * 16384 + this.area.FirstColumn(), (int)Criteria.CriteriaOperator.Table);
		}

		/// <summary>TABLE(row input, column input); the input a table lacks is left empty.</summary>
		internal override void Compare(ref CalculationEngine.EvalState state, Expression parent, ref CharBuffer text)
		{
			text.Append("TABLE(");
			if (this.rowInput)
			{
				this.AppendInput(ref state, this.firstCell, this.erj, ref text);
			}
			text.Append(state.Book.GetLocale().ListSeparator());
			if (this.columnInput)
			{
				if (this.rowInput)
				{
					this.AppendInput(ref state, this.secondCell, this.erk, ref text);
				}
				else
				{
					this.AppendInput(ref state, this.firstCell, this.erj, ref text);
				}
			}
			text.Append(')');
		}

		private void AppendInput(ref CalculationEngine.EvalState state, Cell cell, bool deleted, ref CharBuffer text)
		{
			if (deleted)
			{
				text.Append("#REF!");
				return;
			}
			state.Book.AppendCellReference(cell.Row(), cell.Column(), state.GetBaseIndex(), state.GetCurrentRow(), false, false, false, false, state.RefStyle, ref text);
		}

		/// <summary>The file's table token: the row and column of the table's first cell.</summary>
		internal override void WriteBinary(ref CalculationEngine.EvalState state)
		{
			state.PreviousToken.WriteToken(Criteria.CriteriaOperator.Table);
			state.PreviousToken.WriteWord(this.area.FirstRow());
			state.PreviousToken.WriteWord(this.area.FirstColumn());
		}
	}

	/// <summary>
	/// The root of a cell's formula while the workbook shows precision as displayed: a number the
	/// formula gives is rounded as the cell's number format shows it (a cell of the General format
	/// keeps it whole).
	/// </summary>
	internal sealed class ui : UnaryNode
	{
		internal ui(Expression inner)
			: base(inner.GetNodeKind(), inner)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand operand)
		{
			this.inner.Evaluate(ref state, operand);
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand operand)
		{
			this.inner.PrepareOperand(ref state, operand);
		}

		internal override void EvaluateAsRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			this.inner.EvaluateAsRecord(ref state, ref sink);
			Worksheet2 sheet = state.GetSheet();
			if (sheet != null && sheet.dir.PrecisionAsDisplayed && sink.ValueKind() == Worksheet2.CalcResult.Kind1)
			{
				sheet.GetCell(state.FirstIndex, state.LastIndex).SetNumber(ref sink.NumberValue);
			}
		}

		internal override bool KeyEquals(Expression other)
		{
			ui node = other as ui;
			return node != null && object.ReferenceEquals(node.inner, this.inner);
		}

		public override int GetHashCode()
		{
			return HashUtil.CombineTwo(this.inner.GetHashCode(), 41);
		}

		internal override Expression Visit(NodeVisitor visitor)
		{
			Expression rewritten = this.inner.Visit(visitor);
			if (object.ReferenceEquals(rewritten, this.inner))
			{
				return this;
			}
			return visitor.RewriteNode(new ui(rewritten));
		}

		internal override void Compare(ref CalculationEngine.EvalState state, Expression parent, ref CharBuffer text)
		{
			this.inner.Compare(ref state, parent, ref text);
		}

		internal override void WriteBinary(ref CalculationEngine.EvalState state)
		{
			this.inner.WriteBinary(ref state);
		}
	}
}
