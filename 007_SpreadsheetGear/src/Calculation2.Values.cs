using System;

using SpreadsheetGear;

/// <summary>
/// A column read as one cell by a formula: the evaluation's cursor (EvalState.CursorInfo) is put
/// on the row first (Cursor2.GetCell), and the readers below take the value there. A formula cell
/// is calculated before it is read when it is dirty.
/// </summary>
internal partial class Calculation2
{
	internal partial struct Cursor2
	{
		/// <summary>Puts the cursor on row of column; the column, for reading the cell there.</summary>
		internal Calculation2 GetCell(Calculation2 column, int row)
		{
			this.Row = row;
			column.LocateCursor(ref this);
			return column;
		}

		internal Calculation2 ᜀ(Calculation2 column, int row)
		{
			return this.GetCell(column, row);
		}

		/// <summary>The cell at row, column of sheet.</summary>
		internal Calculation2 ᜀ(WorksheetBase sheet, int row, int column)
		{
			return this.GetCell(sheet.GetColumn(column), row);
		}
	}

	/// <summary>The value of the cell at the state's cursor into result.</summary>
	internal void PushValue(ref CalculationEngine.EvalState state, BondFunctions.NumericResult result)
	{
		int code;
		switch (this.LocateCursor(ref state.CursorInfo))
		{
			case BlockKind.Number:
				result.SetNumber(this.doubles.values[state.CursorInfo.Offset]);
				return;
			case BlockKind.Shared:
				result.SetText(ref this.GetSharedValues()[this.ints.values[state.CursorInfo.Offset]]);
				return;
			case BlockKind.Code:
				code = this.ints.values[state.CursorInfo.Offset];
				if (Calculation2.IsBooleanCode(code))
				{
					result.SetBoolean(Calculation2.ToBoolean(code));
				}
				else
				{
					result.SetError(Calculation2.ToError(code));
				}
				return;
			case BlockKind.Cell:
				this.cells.values[state.CursorInfo.Offset].Dispatch(ref state, result);
				return;
			default:
				result.SetEmpty();
				return;
		}
	}

	/// <summary>The cell's value pushed as the result of an operator (a frame of its own).</summary>
	internal void EvaluateValue(ref CalculationEngine.EvalState state)
	{
		state.PrepareResultSlot();
		state.PushFrame();
		this.PushValue(ref state, state.GetCurrentFrame());
	}

	/// <summary>Reads the cell into a frame of its own, which the caller converts and pops.</summary>
	private BondFunctions.Operand ReadCell(ref CalculationEngine.EvalState state)
	{
		Cursor2 cursor = state.CursorInfo;
		state.PushFrame();
		BondFunctions.Operand operand = state.GetCurrentFrame();
		state.CursorInfo = cursor;
		this.PushValue(ref state, operand);
		return operand;
	}

	internal int ᜎ(ref CalculationEngine.EvalState state)
	{
		int result = this.ReadCell(ref state).GetIntResult(ref state);
		state.PopFrame();
		return result;
	}

	internal int ToBoolean(ref CalculationEngine.EvalState state, bool value)
	{
		int result = this.ReadCell(ref state).GetBooleanResult(ref state, value);
		state.PopFrame();
		return result;
	}

	internal int ToDouble(ref CalculationEngine.EvalState state, ref double value)
	{
		int result = this.ReadCell(ref state).GetDoubleResult(ref state, ref value);
		state.PopFrame();
		return result;
	}

	internal int ToText(ref CalculationEngine.EvalState state, ref CharBuffer text)
	{
		int result = this.ReadCell(ref state).GetTextResult(ref state, ref text);
		state.PopFrame();
		return result;
	}

	internal int ToNode(ref CalculationEngine.EvalState state, BondFunctions.Expression node)
	{
		int result = this.ReadCell(ref state).GetNodeResult(ref state, node);
		state.PopFrame();
		return result;
	}

	internal int ToOperand(ref CalculationEngine.EvalState state, BondFunctions.Operand operand)
	{
		int result = this.ReadCell(ref state).GetOperandResult(ref state, operand);
		state.PopFrame();
		return result;
	}

	internal int ᜏ(ref CalculationEngine.EvalState state)
	{
		int result = this.ReadCell(ref state).GetErrorCode(ref state);
		state.PopFrame();
		return result;
	}

	/// <summary>The cell's value as the result of the formula cell sink.</summary>
	internal void ToRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
	{
		this.ReadCell(ref state).StoreValue(ref state, ref sink);
		state.PopFrame();
	}

	internal bool ᜐ(ref CalculationEngine.EvalState state)
	{
		bool result = this.ReadCell(ref state).GetLogical(ref state);
		state.PopFrame();
		return result;
	}

	internal double ᜑ(ref CalculationEngine.EvalState state)
	{
		double result = this.ReadCell(ref state).GetNumber(ref state);
		state.PopFrame();
		return result;
	}

	/// <summary>The cell's value as text.</summary>
	internal void ᜂ(ref CalculationEngine.EvalState state, ref CharBuffer text)
	{
		this.ReadCell(ref state).ApplyReference(ref state, ref text);
		state.PopFrame();
	}
}
