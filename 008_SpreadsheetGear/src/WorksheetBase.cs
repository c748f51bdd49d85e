/*
 * Stores a sheet's cells column by column in Columns2, an array of Calculation2 objects that grows
 * on demand and can be trimmed of trailing columns. Reads past the end of the array return a
 * neutral result (EmptyColumn, null, default or false) or do nothing, while the Set methods for
 * numbers, styles, errors and booleans go through GetColumns so the column exists first. Range
 * methods take their span from an EvalState: EvalDepth..RecursionLevel are the rows and
 * Counter..FnNesting are the columns. They clamp that span to the array, and several of them
 * advance state.Counter as they go. Export scans rows in order and writes each value as binary
 * records or as XML. A static ErrorInstance sheet keeps errors in column 0 and the two booleans in
 * column 1, so they can be addressed by sheet, row and column.
 */
using System;
using System.Reflection;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

[DefaultMember("Item")]
internal class WorksheetBase : CellStoreBase
{
	/// <summary>
	/// The static constructor fills this shared sheet: error e sits at row (int)e - 1 of column 0,
	/// and false and true sit at rows 0 and 1 of column 1.
	/// </summary>
	internal readonly static WorksheetBase ErrorInstance;

	internal CalcEngine Workbook;

	internal ValueRecorder Recorder;

	internal EvaluationContext Context;

	internal Worksheet2 SheetHost;

	/// <summary>
	/// Every slot from 0 to Length - 1 holds a Calculation2, because Grow and CopyColumns fill new
	/// slots, so the code below checks only column &lt; Length before indexing. After Release this
	/// field is null.
	/// </summary>
	internal Calculation2[] Columns2;

	/// <summary>
	/// GetColumn returns this object for any column past Columns2, so such reads never grow the
	/// array. Each sheet builds its own instance with 16384 as the index argument.
	/// </summary>
	internal Calculation2 EmptyColumn;

	/// <summary>
	/// A zero-length array shared by every sheet that has no columns. Both constructors start from
	/// it, TrimEmpty returns to it, and Grow copies nothing when the length is 0.
	/// </summary>
	protected static Calculation2[] EmptyColumns;

	/// <summary>
	/// These four constants give the ErrorInstance layout used by the static constructor, ForBool
	/// and BoolColumn: errors in column 0, booleans in column 1, false at row 0 and true at row 1.
	/// </summary>
	private const int ErrorColumnIndex = 0;

	private const int BoolColumnIndex = 1;

	private const int FalseRowIndex = 0;

	private const int TrueRowIndex = 1;

	/// <summary>
	/// Drops trailing columns whose ᜉ() is 0, then calls ᜎ() on each column that remains. A zero
	/// column in the middle is kept: ᜉ() values 3, 0, 5, 0, 0 shrink the array from 5 entries to 3.
	/// </summary>
	internal void Compact()
	{
		int count = this.Columns2.Length;
		while (count != 0 && this.Columns2[count - 1].ᜉ() == 0)
		{
			count--;
		}
		if (count < this.Columns2.Length)
		{
			Array.Resize<Calculation2>(ref this.Columns2, count);
		}
		Calculation2[] columns = this.Columns2;
		for (int i = 0; i < columns.Length; i++)
		{
			columns[i].ᜎ();
		}
	}

	protected int MaxCapacity = 65536;

	/// <summary>
	/// Soft limit for GrowSize. Growth from below this value is capped at it, and growth from at or
	/// above it goes on by the 1.75 factor.
	/// </summary>
	protected int GrowthLimit = 256;

	/// <summary>
	/// Leaves Context, Recorder and SheetHost null and calls the base class's parameterless
	/// constructor. The static constructor builds ErrorInstance with it.
	/// </summary>
	protected WorksheetBase(CalcEngine workbook)
	{
		this.EmptyColumn = new Calculation2(this, 16384);
		this.Workbook = workbook;
		this.Columns2 = WorksheetBase.EmptyColumns;
	}

	internal WorksheetBase(EvaluationContext context, CalcBase owner) : base(context.czp, owner, CalcMode.ᜂ, CalcMode.ᜁ)
	{
		this.EmptyColumn = new Calculation2(this, 16384);
		this.Workbook = context.czp;
		this.Context = context;
		// SheetHost is this same object when it is a Worksheet2 and null otherwise. A Worksheet2
		// takes its recorder from the context, and any other sheet gets its own ValueRecorder over
		// the workbook.
		this.SheetHost = this as Worksheet2;
		if (this.SheetHost != null)
		{
			this.Recorder = context.ᜡ();
		}
		else
		{
			this.Recorder = new ValueRecorder(this.Workbook);
		}
		this.Columns2 = WorksheetBase.EmptyColumns;
	}

	internal Calculation2 GetColumn(int column)
	{
		Calculation2[] columns = this.Columns2;
		if (column >= columns.Length)
		{
			return this.EmptyColumn;
		}
		return columns[column];
	}

	/// <summary>
	/// Like the readers that follow, this checks only the column against Columns2 and passes the
	/// row to the column unchecked.
	/// </summary>
	internal Calculation2.CellCalculation GetInfo(int row, int column)
	{
		Calculation2[] columns = this.Columns2;
		if (column >= columns.Length)
		{
			return Calculation2.CellCalculation.ᜀ();
		}
		return columns[column].ᜋ(row);
	}

	internal bool TryGetCell(int row, int column, ref Calculation2.CellValueRef value)
	{
		Calculation2[] columns = this.Columns2;
		if (column >= columns.Length)
		{
			return false;
		}
		return columns[column].ᜀ(row, ref value);
	}

	internal BondFunctions.Expression GetFormula(int row, int column)
	{
		Calculation2[] columns = this.Columns2;
		if (column >= columns.Length)
		{
			return null;
		}
		return columns[column].GetFormula(row);
	}

	internal bool TryEvaluate(int row, int column, BondFunctions.NumericResult result, bool option)
	{
		if (column < this.Columns2.Length)
		{
			return this.Columns2[column].ᜀ(row, result, option);
		}
		result.ema();
		return false;
	}

	/// <summary>
	/// Does nothing for a column past the array; it never grows Columns2.
	/// </summary>
	internal void Evaluate(int row, int column, BondFunctions.NumericResult result)
	{
		if (column < this.Columns2.Length)
		{
			this.Columns2[column].SetResult(row, result);
		}
	}

	internal bool TryGetNumber(int row, int column, ref double value, bool option)
	{
		if (column >= this.Columns2.Length)
		{
			return false;
		}
		return this.Columns2[column].ᜀ(row, ref value, option);
	}

	/// <summary>
	/// Copies the rowCount by columnCount block that starts at (row, column) into target, starting
	/// at (targetRow, targetColumn). target may be null on entry and is enlarged only as far as the
	/// last column actually copied. With column 2, columnCount 3 and 4 columns, lastColumn is
	/// clamped from 4 to 3.
	/// </summary>
	internal void CopyColumns(int row, int column, ref Calculation2[] target, int targetRow, int targetColumn, int rowCount, int columnCount)
	{
		int lastColumn = column + columnCount - 1;
		int lastRow = row + rowCount - 1;
		if (lastColumn >= this.Columns2.Length)
		{
			lastColumn = this.Columns2.Length - 1;
		}
		// Only trailing columns that fail ᜂ(row, lastRow) are skipped; a failing column in the
		// middle is still copied.
		while (lastColumn >= column && !this.Columns2[lastColumn].ᜂ(row, lastRow))
		{
			lastColumn--;
		}
		if (column <= lastColumn)
		{
			int lastTarget = targetColumn + (lastColumn - column);
			int length = (target != null ? target.Length : 0);
			// Array.Resize keeps the existing entries. Each new slot gets a fresh Calculation2
			// owned by this sheet, with its position as the index, so no slot up to lastTarget is
			// null.
			if (lastTarget >= length)
			{
				Array.Resize<Calculation2>(ref target, lastTarget + 1);
				while (length <= lastTarget)
				{
					target[length] = new Calculation2(this, length);
					length++;
				}
			}
			do
			{
				target[targetColumn].ᜀ(this.Columns2[column], row, targetRow, rowCount, true);
				targetColumn++;
				column++;
			}
			while (column <= lastColumn);
		}
	}

	/// <summary>
	/// A formula whose fft is BlockKind.ᜄ returns at once when aimed past the array, so that write
	/// never grows Columns2. TryReadCell reports the same kind for such columns.
	/// </summary>
	internal void SetCell(ref Calculation2.CellFormula formula, int row, int column, bool first, bool second, bool third)
	{
		Calculation2[] columns = this.Columns2;
		if (column >= columns.Length)
		{
			if (formula.fft == Calculation2.BlockKind.ᜄ)
			{
				return;
			}
			columns = this.Grow(column);
		}
		columns[column].ᜀ(row, ref formula, first, second, third);
	}

	internal bool TryReadCell(ref Calculation2.CellFormula formula, int row, int column)
	{
		Calculation2[] columns = this.Columns2;
		if (column < columns.Length)
		{
			return columns[column].ᜀ(ref formula, row);
		}
		formula.fft = Calculation2.BlockKind.ᜄ;
		return false;
	}

	internal IValue GetValue(int row, int column)
	{
		Calculation2[] columns = this.Columns2;
		if (column >= columns.Length)
		{
			return null;
		}
		return columns[column].ᜐ(row);
	}

	/// <summary>
	/// Scans left from min(lastColumn, Length - 1) to the first column whose ᜂ(row, lastRow) holds
	/// and returns lastColumn minus that column. With lastColumn 10, 4 columns and column 3
	/// passing, the result is 7. If no column passes, the result is lastColumn - firstColumn + 1.
	/// </summary>
	internal int FindLastMatch(int row, int firstColumn, int lastRow, int lastColumn)
	{
		Calculation2[] columns = this.Columns2;
		int length = columns.Length;
		int column = lastColumn;
		if (column >= length)
		{
			column = length - 1;
		}
		while (column >= firstColumn && !columns[column].ᜂ(row, lastRow))
		{
			column--;
		}
		return lastColumn - column;
	}

	internal int Count2()
	{
		return this.Columns2.Length;
	}

	/// <summary>
	/// Calls the base ᜀ with CellChain.gej and 0 before dropping the references. Afterwards
	/// Columns2 is null, so any member that reads Columns2.Length throws NullReferenceException.
	/// </summary>
	internal void Release()
	{
		base.ᜀ(CellChain.gej, 0);
		this.Columns2 = null;
		this.Workbook = null;
		this.Recorder = null;
		this.Context = null;
		this.SheetHost = null;
	}

	/// <summary>
	/// Raises used to at least first + minimumCount - 1, returns limit once used reaches it, and
	/// otherwise returns the larger of first and used. With first 2, limit 10 and minimumCount 5,
	/// used 3 becomes 6 and used 12 gives 10. With minimumCount 0, used -1 gives 2.
	/// </summary>
	private static int ClampExtent(int first, int limit, int used, int minimumCount)
	{
		int minimum = first + minimumCount - 1;
		if (used < minimum)
		{
			used = minimum;
		}
		if (used >= limit)
		{
			return limit;
		}
		return Math.Max(first, used);
	}

	internal void GetUsedExtent(int firstRow, int firstColumn, ref int lastRow, ref int lastColumn, int minimumRows, int minimumColumns)
	{
		int column = lastColumn;
		if (column >= this.Columns2.Length)
		{
			column = this.Columns2.Length - 1;
		}
		// Steps left over columns whose ᜉ() is at most firstRow, but never below firstColumn. An
		// empty array makes column -1, and this loop and the row loop are both skipped.
		while (column > firstColumn)
		{
			if (firstRow >= this.Columns2[column].ᜉ())
			{
				column--;
			}
			else
			{
				break;
			}
		}
		lastColumn = WorksheetBase.ClampExtent(firstColumn, lastColumn, column, minimumColumns);
		int rowLimit = lastRow;
		// When lastRow <= firstRow, lastRow is left as given. Otherwise row becomes the largest
		// ᜉ() - 1 among the kept columns, never below firstRow, and reaching the incoming lastRow
		// returns early with lastRow unchanged. For example, ᜉ() values 4 and 9 with lastRow 100
		// give row 8.
		if (rowLimit > firstRow)
		{
			int row = firstRow;
			for (int i = firstColumn; i <= column; i++)
			{
				if (row < this.Columns2[i].ᜉ() - 1)
				{
					row = this.Columns2[i].ᜉ() - 1;
					if (row >= rowLimit)
					{
						return;
					}
				}
			}
			lastRow = WorksheetBase.ClampExtent(firstRow, lastRow, row, minimumRows);
		}
	}

	/// <summary>
	/// A column past the array reports the fixed value 1048576 without asking any column.
	/// </summary>
	internal int GetWidth(int row, int column)
	{
		if (column >= this.Columns2.Length)
		{
			return 1048576;
		}
		return this.Columns2[column].ᜇ(row);
	}

	internal bool IsHidden(int row, int column)
	{
		if (column >= this.Columns2.Length)
		{
			return false;
		}
		return this.Columns2[column].ᜈ(row);
	}

	/// <summary>
	/// Returns at once when the column exists and row is below its ᜉ(). Otherwise MarkChanged grows
	/// the array as needed and passes row + 1 to fcw.
	/// </summary>
	internal void EnsureSize(int row, int column)
	{
		if (column < this.Columns2.Length && row < this.Columns2[column].ᜉ())
		{
			return;
		}
		this.MarkChanged(row, column);
	}

	/// <summary>
	/// When record is set and SheetHost.ᜮ() holds, the entry Numbers.Items[ᜆ(row)] is handed by
	/// reference to SheetHost.ᜏ(row, column). The index is looked up after SetValue has run.
	/// </summary>
	internal void SetNumber(int row, int column, double value, bool record)
	{
		Calculation2 cells = this.GetColumns(column)[column];
		cells.SetValue(row, value, true);
		if (record && this.SheetHost.ᜮ())
		{
			this.SheetHost.ᜏ(row, column).ᜀ(ref cells.Numbers.Items[cells.ᜆ(row)]);
		}
	}

	/// <summary>
	/// NaN and both infinities fail the first test, since Math.Abs(NaN) &lt;= MaxValue is false,
	/// and store ValueError.Num. Magnitudes below the smallest normal double, including 0, -0.0 and
	/// 1e-310, store 0. Every other value is stored as given and may be recorded.
	/// </summary>
	internal void SetNumberChecked(int row, int column, double value, bool record)
	{
		Calculation2 cells = this.GetColumns(column)[column];
		double magnitude = Math.Abs(value);
		if (magnitude <= double.MaxValue)
		{
			if (magnitude >= 2.2250738585072014E-308)
			{
				cells.SetValue(row, value, true);
				if (record && this.SheetHost.ᜮ())
				{
					this.SheetHost.ᜏ(row, column).ᜀ(ref cells.Numbers.Items[cells.ᜆ(row)]);
				}
			}
			else
			{
				// A value zeroed here never reaches the recorder, even when record is set.
				cells.SetValue(row, 0d, true);
			}
		}
		else
		{
			cells.SetValue(row, ValueError.Num, true);
		}
	}

	internal void SetStyle(int row, int column, int style)
	{
		this.GetColumns(column)[column].ᜁ(row, style, true);
	}

	internal void SetLevel(int row, int column, int level)
	{
		this.GetColumns(column)[column].SetValue(row, level, true);
	}

	internal void SetIndexed(int row, int column, int index)
	{
		Calculation2 cells = this.GetColumns(column)[column];
		// The recorder is called with the index, the column and the row before ᜁ stores the index.
		this.Recorder.ᜀ(index, cells, row);
		cells.ᜁ(row, index, true);
	}

	internal void SetError(int row, int column, ValueError error)
	{
		this.GetColumns(column)[column].SetValue(row, error, true);
	}

	internal void SetBool(int row, int column, bool value)
	{
		this.GetColumns(column)[column].SetValue(row, value, true);
	}

	/// <summary>
	/// Totals the range one column at a time, and each cell in columns past the array adds 1. For
	/// rows 3..5, columns 2..9 and 6 columns, total starts at 3 * (9 - 6 + 1) = 12 and FnNesting
	/// drops to 5. Math.Max keeps the count right when Counter itself lies past the array.
	/// </summary>
	internal double SumRange(ref CalculationEngine.EvalState state)
	{
		double total = 0;
		if (state.FnNesting >= this.Columns2.Length)
		{
			total = (double)(state.RecursionLevel - state.EvalDepth + 1) * (double)(state.FnNesting - Math.Max(this.Columns2.Length, state.Counter) + 1);
			state.FnNesting = this.Columns2.Length - 1;
		}
		// A one-row range goes through CursorInfo and Matches, and a taller range through each
		// column's ᜁ. Both loops advance state.Counter.
		if (state.EvalDepth == state.RecursionLevel)
		{
			while (state.Counter <= state.FnNesting)
			{
				total += state.CursorInfo.ᜀ(this.Columns2[state.Counter], state.EvalDepth).Matches(ref state);
				state.Counter++;
			}
		}
		else
		{
			while (state.Counter <= state.FnNesting)
			{
				total += this.Columns2[state.Counter].ᜁ(ref state);
				state.Counter++;
			}
		}
		return total;
	}

	/// <summary>
	/// Uses the same clamping and the same one-row versus taller-range split as SumRange, but
	/// columns past the array are simply dropped. state.Counter and state.FnNesting are left
	/// changed.
	/// </summary>
	internal void ForEachCell(ref CalculationEngine.EvalState state)
	{
		if (state.FnNesting >= this.Columns2.Length)
		{
			state.FnNesting = this.Columns2.Length - 1;
		}
		if (state.EvalDepth == state.RecursionLevel)
		{
			while (state.Counter <= state.FnNesting)
			{
				state.CursorInfo.ᜀ(this.Columns2[state.Counter], state.EvalDepth).ᜂ(ref state);
				state.Counter++;
			}
		}
		else
		{
			while (state.Counter <= state.FnNesting)
			{
				this.Columns2[state.Counter].ᜄ(ref state);
				state.Counter++;
			}
		}
	}

	internal void ApplyToRange(ref CalculationEngine.EvalState state)
	{
		WorksheetBase.ApplyColumns(ref state, this.Columns2);
	}

	/// <summary>
	/// Applies the current frame and the evaluator cast from FormulaResult.egz to columns
	/// state.Counter through min(FnNesting, Length - 1). state.ᝀ() runs before the loop and
	/// state.frn() after it. The loop uses a local index, so state.Counter is unchanged.
	/// </summary>
	internal static void ApplyColumns(ref CalculationEngine.EvalState state, Calculation2[] columns)
	{
		int lastColumn = Math.Min(state.FnNesting, columns.Length - 1);
		state.ᝀ();
		BondFunctions.Operand operand = state.GetCurrentFrame();
		BondFunctions.ArgumentEvaluator evaluator = (BondFunctions.ArgumentEvaluator)(object)state.FormulaResult.egz;
		for (int i = state.Counter; i <= lastColumn; i++)
		{
			columns[i].SetValue(ref state, operand, evaluator);
		}
		state.frn();
	}

	internal void SetFormat(int row, int column, int format, bool option)
	{
		if (column < this.Columns2.Length)
		{
			this.Columns2[column].ᜂ(row, format, option);
		}
	}

	/// <summary>
	/// Ignores the range fields of state and calls fcw on every column.
	/// </summary>
	internal void Invalidate(ref CalculationEngine.EvalState state)
	{
		Calculation2[] columns = this.Columns2;
		for (int i = 0; i < columns.Length; i++)
		{
			columns[i].fcw(ref state);
		}
	}

	/// <summary>
	/// offset starts at areas.ᜇ() and moves by areas.ᜁ() for each column. For one row, the first
	/// missing column passes the count of remaining columns to state.ᜀ and returns. For taller
	/// ranges, each missing column passes the row count and the loop goes on.
	/// </summary>
	internal void WriteRange(ref CalculationEngine.EvalState state, RangeShape areas)
	{
		int offset = areas.ᜇ();
		if (state.EvalDepth == state.RecursionLevel)
		{
			while (state.Counter <= state.FnNesting)
			{
				if (state.Counter < this.Columns2.Length)
				{
					state.CursorInfo.ᜀ(this.Columns2[state.Counter], state.EvalDepth).ReadInlineString(ref state, areas.ᜆ(), offset);
				}
				else
				{
					state.ᜀ(areas.ᜆ(), offset, state.FnNesting - state.Counter + 1);
					return;
				}
				offset = offset + areas.ᜁ();
				state.Counter++;
			}
		}
		else
		{
			while (state.Counter <= state.FnNesting)
			{
				if (state.Counter < this.Columns2.Length)
				{
					this.Columns2[state.Counter].SetValue(ref state, areas.ᜆ(), offset);
				}
				else
				{
					state.ᜀ(areas.ᜆ(), offset, state.RecursionLevel - state.EvalDepth + 1);
				}
				offset = offset + areas.ᜁ();
				state.Counter++;
			}
		}
	}

	/// <summary>
	/// Sizes the operand to RecursionLevel - EvalDepth + 1 rows by FnNesting - Counter + 1 columns,
	/// for example 3 by 3 for rows 2..4 and columns 1..3, then fills it from offset (0, 0).
	/// </summary>
	internal void Calculate(ref CalculationEngine.EvalState state, BondFunctions.Operand operand)
	{
		operand.ᜁ(state.RecursionLevel - state.EvalDepth + 1, state.FnNesting - state.Counter + 1);
		this.FillRange(ref state, operand.ᜐ(), 0, 0);
	}

	/// <summary>
	/// With a Worksheet2 host the visitor first gets the sheet and the range, and useSheet hands
	/// evaluation to EvaluateVisible. With no host, or with useSheet false, Calculate fills the
	/// operand from the columns.
	/// </summary>
	internal void Render(ref CalculationEngine.EvalState state, BondFunctions.Operand operand, CellVisitor visitor, bool useSheet)
	{
		Worksheet2 sheet = this.SheetHost;
		if (sheet != null)
		{
			visitor.ᜀ(sheet, state.EvalDepth, state.Counter, state.RecursionLevel, state.FnNesting);
			if (useSheet)
			{
				sheet.EvaluateVisible(ref state, operand);
				return;
			}
		}
		this.Calculate(ref state, operand);
	}

	/// <summary>
	/// Column c goes to columnOffset + (c - Counter). Missing columns are handled first, from the
	/// right end, while FnNesting is lowered. With Counter 2, FnNesting 7 and 5 columns, offsets 5,
	/// 4 and 3 go to state.ᜀ, FnNesting stays at 4, and columns 2..4 fill offsets 0..2.
	/// </summary>
	internal void FillRange(ref CalculationEngine.EvalState state, BondFunctions.ArrayResult result, int rowOffset, int columnOffset)
	{
		while (state.FnNesting >= this.Columns2.Length && state.FnNesting >= state.Counter)
		{
			state.ᜀ(result, rowOffset, columnOffset + (state.FnNesting - state.Counter), state.RecursionLevel - state.EvalDepth + 1);
			state.FnNesting--;
		}
		for (int i = state.Counter; i <= state.FnNesting; i++)
		{
			this.Columns2[i].ᜀ(ref state, result, rowOffset, columnOffset + (i - state.Counter));
		}
	}

	internal object GetObject(int row, int column)
	{
		if (column < this.Columns2.Length)
		{
			return this.Columns2[column].ᜎ(row);
		}
		return null;
	}

	internal T GetCustom<T>(int row, int column, afw<T> accessor)
	{
		if (column < this.Columns2.Length)
		{
			return this.Columns2[column].ᜀ<T>(row, accessor);
		}
		return default(T);
	}

	/// <summary>
	/// Does nothing for a column past the array; unlike the Set methods it never grows Columns2.
	/// </summary>
	internal void SetCustom(int row, int column, ItemUpdateHandler handler)
	{
		if (column < this.Columns2.Length)
		{
			this.Columns2[column].ᜀ(row, handler);
		}
	}

	internal bool TryCalculate(ref CalculationEngine.EvalState state, BondFunctions.Operand operand)
	{
		return WorksheetBase.TryCalculateRange(ref state, this.Columns2, operand);
	}

	/// <summary>
	/// Visits columns operand.err through min(operand.ert, Length - 1). The first column starts at
	/// row operand.erv and each later column at operand.erw. When InvalidateRange fails, that
	/// column's index is stored in operand.err and false is returned, so a repeat call with the
	/// same operand starts at that column.
	/// </summary>
	internal static bool TryCalculateRange(ref CalculationEngine.EvalState state, Calculation2[] columns, BondFunctions.Operand operand)
	{
		state.EvalDepth = operand.erv;
		state.RecursionLevel = operand.erx;
		int lastColumn = Math.Min(operand.ert, columns.Length - 1);
		for (int i = operand.err; i <= lastColumn; i++)
		{
			if (!columns[i].InvalidateRange(ref state, operand))
			{
				operand.err = (short)i;
				return false;
			}
			state.EvalDepth = operand.erw;
		}
		return true;
	}

	/// <summary>
	/// Like Compact, but the kept columns are always copied into a new array before ᜌ() runs on
	/// each. If no column is kept, Columns2 becomes the shared EmptyColumns and ᜌ() is never
	/// called.
	/// </summary>
	internal void TrimEmpty()
	{
		Calculation2[] columns = this.Columns2;
		int last = columns.Length - 1;
		while (last >= 0 && columns[last].ᜉ() == 0)
		{
			last--;
		}
		if (last < 0)
		{
			this.Columns2 = WorksheetBase.EmptyColumns;
			return;
		}
		Calculation2[] trimmed = new Calculation2[last + 1];
		ArrayCopy.ᜀ(this.Columns2, trimmed, last + 1);
		this.Columns2 = trimmed;
		for (int i = 0; i < trimmed.Length; i++)
		{
			trimmed[i].ᜌ();
		}
	}

	/// <summary>
	/// Uses the same clamping and one-row versus taller-range split as ForEachCell, calling ᜌ
	/// through CursorInfo or ᜋ on each column.
	/// </summary>
	internal void ClearRange(ref CalculationEngine.EvalState state)
	{
		if (state.FnNesting >= this.Columns2.Length)
		{
			state.FnNesting = this.Columns2.Length - 1;
		}
		if (state.EvalDepth == state.RecursionLevel)
		{
			while (state.Counter <= state.FnNesting)
			{
				state.CursorInfo.ᜀ(this.Columns2[state.Counter], state.EvalDepth).ᜌ(ref state);
				state.Counter++;
			}
		}
		else
		{
			while (state.Counter <= state.FnNesting)
			{
				this.Columns2[state.Counter].ᜋ(ref state);
				state.Counter++;
			}
		}
	}

	/// <summary>
	/// Returns true only if every existing cell in the range passes IsValidValue, and an empty
	/// range also gives true. Columns past the array, and rows at or past a column's ᜉ(), give
	/// false unless IgnoreBlanks() holds, in which case they are skipped.
	/// </summary>
	internal bool CanVisit(Range2 range, Worksheet2.ColumnLinks.DataValidation validation)
	{
		int lastColumn = range.LastColumn();
		if (lastColumn >= this.Columns2.Length)
		{
			if (!validation.IgnoreBlanks())
			{
				return false;
			}
			lastColumn = this.Columns2.Length - 1;
		}
		for (int i = range.FirstColumn(); i <= lastColumn; i++)
		{
			Calculation2 cells = this.Columns2[i];
			int lastRow = range.LastRow();
			if (lastRow >= cells.ᜉ())
			{
				if (!validation.IgnoreBlanks())
				{
					return false;
				}
				lastRow = cells.ᜉ() - 1;
			}
			for (int j = range.FirstRow(); j <= lastRow; j++)
			{
				if (!validation.IsValidValue(cells, j))
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Returns the number of records written, scanning at most the first 256 columns and 65536
	/// rows. A record starts at a column whose ᜀ returns true and runs on through adjacent columns
	/// whose ᜈ(row) holds. It carries mode 90, the last column, the first column, the row and one
	/// tagged entry per column, and ᜊ() closes it.
	/// </summary>
	internal int WriteRecords(RecordWriter writer)
	{
		int count = 0;
		int rowLimit = 0;
		Calculation2[] columns = this.Columns2;
		int columnLimit = Math.Min(columns.Length, 256);
		for (int i = 0; i < columnLimit; i++)
		{
			if (columns[i].ᜉ() > rowLimit)
			{
				rowLimit = columns[i].ᜉ();
			}
		}
		if (rowLimit > 65536)
		{
			rowLimit = 65536;
		}
		int firstColumn = 0;
		for (int row = 0; row < rowLimit; row++)
		{
			// columnLimit only decreases, so a trailing column dropped here is never visited again
			// in later rows.
			while (columnLimit > 0 && columns[columnLimit - 1].ᜉ() <= row)
			{
				columnLimit--;
			}
			for (int column = firstColumn; column < columnLimit; column++)
			{
				BondFunctions.Operand operand = writer.etn;
				Calculation2 cells = columns[column];
				if (cells.ᜀ(row, (BondFunctions.NumericResult)operand, false))
				{
					int lastColumn = column;
					while (lastColumn + 1 < columnLimit && columns[lastColumn + 1].ᜈ(row))
					{
						lastColumn++;
					}
					count++;
					writer.ᜀ((RecordWriterMode)90);
					writer.eul(lastColumn);
					writer.eul(column);
					writer.euq(row);
					// Each column in the run writes one of four tags, chosen by the operand's
					// kind, followed by its payload; error and boolean entries also end with
					// eur(7).
					while (true)
					{
						switch (operand.GetKind())
						{
							case BondFunctions.OperandKind.Number2:
							{
								writer.eul(1);
								((IFormulaReader)writer).Attach(operand.ᜰ());
								break;
							}
							case BondFunctions.OperandKind.Text2:
							{
								writer.eul(2);
								writer.ᜁ(ref operand.elt);
								break;
							}
							case BondFunctions.OperandKind.Error2:
							{
								writer.eul(16);
								writer.eul((int)Worksheet2.ToErrorCode(operand.ᜦ()));
								writer.eur(7);
								break;
							}
							default:
							{
								writer.eul(4);
								writer.eul(operand.ᜯ() ? 1 : 0);
								writer.eur(7);
								break;
							}
						}
						column++;
						if (column > lastColumn)
						{
							break;
						}
						// The return value of this reload is not checked; a column joins the run
						// through ᜈ(row) alone.
						columns[column].ᜀ(row, (BondFunctions.NumericResult)operand, false);
					}
					writer.ᜊ();
					column = lastColumn;
				}
				else if (column == firstColumn && row >= cells.ᜉ())
				{
					// The leading column gave no value and row is at or past its ᜉ(), so
					// firstColumn moves right and later rows skip that column.
					firstColumn++;
				}
			}
		}
		return count;
	}

	/// <summary>
	/// Runs the same row-major scan as WriteRecords over all columns and rows, writing one cell
	/// element per value with no runs. Numbers get a raw v element, text gets t="str", errors get
	/// t="e" with the locale's error text, and any other kind gets t="b" with 1 or 0.
	/// </summary>
	internal void WriteXml(PartWriter writer)
	{
		BondFunctions.Operand operand = new BondFunctions.Operand();
		Range2 reference;
		int rowLimit = 0;
		Calculation2[] columns = this.Columns2;
		int columnLimit = columns.Length;
		for (int i = 0; i < columnLimit; i++)
		{
			int rowCount = columns[i].ᜉ();
			if (rowCount > rowLimit)
			{
				rowLimit = rowCount;
			}
		}
		int firstColumn = 0;
		for (int row = 0; row < rowLimit; row++)
		{
			while (columnLimit > 0 && columns[columnLimit - 1].ᜉ() <= row)
			{
				columnLimit--;
			}
			bool rowStarted = false;
			for (int column = firstColumn; column < columnLimit; column++)
			{
				if (columns[column].ᜀ(row, (BondFunctions.NumericResult)operand, false))
				{
					// The row element opens at the row's first value with r = row + 1. It is
					// closed below only if it was opened, so rows without values produce no
					// element.
					if (!rowStarted)
					{
						writer.StartElement("row");
						writer.WriteIntAttribute("r", row + 1);
						rowStarted = true;
					}
					writer.StartElement("cell");
					reference = new Range2(row, column);
					writer.WriteRangeAttribute("r", ref reference);
					switch (operand.GetKind())
					{
						case BondFunctions.OperandKind.Number2:
						{
							writer.WriteRawDoubleElement("v", operand.els);
							break;
						}
						case BondFunctions.OperandKind.Text2:
						{
							writer.WriteStringAttribute("t", "str");
							writer.WriteBufferElement("v", ref operand.elt);
							break;
						}
						case BondFunctions.OperandKind.Error2:
						{
							writer.WriteStringAttribute("t", "e");
							writer.WriteTextElement("v", this.Workbook.GetLocale().ᜀ(operand.emh()));
							break;
						}
						default:
						{
							writer.WriteStringAttribute("t", "b");
							writer.WriteTextElement("v", (operand.elr ? "1" : "0"));
							break;
						}
					}
					writer.EndElement();
				}
				else if (column == firstColumn && row >= columns[column].ᜉ())
				{
					firstColumn++;
				}
			}
			if (rowStarted)
			{
				writer.EndElement();
			}
		}
	}

	internal Calculation2.CellNode[] Styles()
	{
		return this.Workbook.GetCellBlocks();
	}

	internal CalculationEngine Ranges()
	{
		return this.Workbook.calcEngine;
	}

	/// <summary>
	/// Multiplies by 1.75, truncates and sets the low bit, caps at softLimit when growing from
	/// below it, then enforces minimum + 1 before hardLimit. From 0 with minimum 6 the result is 7;
	/// from 7, 12.25 becomes 13; from 200, 351 is capped to 256; from 256 the result is 449.
	/// </summary>
	protected static int GrowSize(int minimum, int current, int softLimit, int hardLimit)
	{
		int size = (int)((double)current * 1.75) | 1;
		if (size > softLimit && current < softLimit)
		{
			size = softLimit;
		}
		if (size < minimum + 1)
		{
			size = minimum + 1;
		}
		else if (size > hardLimit)
		{
			size = hardLimit;
		}
		return size;
	}

	protected Calculation2[] NewColumns(Calculation2[] current, int minimum)
	{
		return new Calculation2[WorksheetBase.GrowSize(minimum, current.Length, this.GrowthLimit, 16384)];
	}

	/// <summary>
	/// Returns the live Columns2 when the column exists; otherwise returns the grown array, which
	/// Grow has already stored in Columns2.
	/// </summary>
	internal Calculation2[] GetColumns(int column)
	{
		Calculation2[] columns = this.Columns2;
		if (column < columns.Length)
		{
			return columns;
		}
		return this.Grow(column);
	}

	/// <summary>
	/// Raising column to 6 makes the new array hold at least 7 columns. The array is published only
	/// after the old entries are copied and every new slot is filled, so Grow(3) on an empty sheet
	/// yields columns 0..6.
	/// </summary>
	protected Calculation2[] Grow(int column)
	{
		if (column < 6)
		{
			column = 6;
		}
		Calculation2[] columns = this.Columns2;
		Calculation2[] grown = this.NewColumns(columns, column);
		if (columns.Length != 0)
		{
			ArrayCopy.ᜀ(columns, grown, columns.Length);
		}
		for (int i = columns.Length; i < grown.Length; i++)
		{
			grown[i] = new Calculation2(this, i);
		}
		this.Columns2 = grown;
		return grown;
	}

	/// <summary>
	/// The sheet holds cells to calculate: the sheet, its workbook and the workbook set are marked
	/// so that the next calculation reaches it; with recalc its chains are flagged too.
	/// </summary>
	internal void MarkChanged(bool recalc)
	{
		SetFlagsUpward(recalc);
	}

	/// <summary>
	/// EnsureSize reaches this method when the column or row is missing.
	/// </summary>
	protected void MarkChanged(int row, int column)
	{
		Calculation2[] columns = this.Columns2;
		if (column >= columns.Length)
		{
			columns = this.Grow(column);
		}
		columns[column].fcw(row + 1);
	}

	/// <summary>
	/// Each column adds into the same ref counters. Nothing here resets them, so the caller sets
	/// their starting values.
	/// </summary>
	internal void Totals(ref long total0, ref long total1, ref long total2, ref long total3, ref long total4, ref long total5, ref long total6, ref long total7, ref long total8, ref long total9, ref long total10, ref double size0, ref double size1)
	{
		for (int i = 0; i < this.Columns2.Length; i++)
		{
			this.Columns2[i].ᜀ(ref total0, ref total1, ref total2, ref total3, ref total4, ref total5, ref total6, ref total7, ref total8, ref total9, ref total10, ref size0, ref size1);
		}
	}

	private static void RegisterError(ValueError error)
	{
		WorksheetBase.ErrorInstance.SetError((int)error - 1, 0, error);
	}

	/// <summary>
	/// Returns the same coordinates that RegisterError filled, row (int)error - 1 of column 0.
	/// </summary>
	internal static WorksheetBase ForError(ValueError error, out int row, out int column)
	{
		row = (int)error - 1;
		column = 0;
		return WorksheetBase.ErrorInstance;
	}

	/// <summary>
	/// Returns column 1 of ErrorInstance, row 0 for false and row 1 for true, as the static
	/// constructor set them.
	/// </summary>
	internal static WorksheetBase ForBool(bool value, out int row, out int column)
	{
		row = (value ? 1 : 0);
		column = 1;
		return WorksheetBase.ErrorInstance;
	}

	internal static Calculation2 ErrorColumn(ref CalculationEngine.EvalState state, ValueError error)
	{
		return state.CursorInfo.ᜀ(WorksheetBase.ErrorInstance, (int)error - 1, 0);
	}

	internal static Calculation2 BoolColumn(ref CalculationEngine.EvalState state, bool value)
	{
		return state.CursorInfo.ᜀ(WorksheetBase.ErrorInstance, (value ? 1 : 0), 1);
	}

	/// <summary>
	/// Before a sheet is read from a file: the sheet, its workbook and the set are marked for
	/// calculation (the tree's SetFlagsUpward).
	/// </summary>
	internal void ᜅ(bool value)
	{
		SetFlagsUpward(value);
	}

	/// <summary>
	/// EmptyColumns must be set first, because the ErrorInstance constructor copies it into
	/// Columns2 and Grow reads its Length on the first RegisterError.
	/// </summary>
	static WorksheetBase()
	{
		WorksheetBase.EmptyColumns = new Calculation2[0];
		WorksheetBase.ErrorInstance = new WorksheetBase(new CalcEngine());
		WorksheetBase.RegisterError(ValueError.Null);
		WorksheetBase.RegisterError(ValueError.Div0);
		WorksheetBase.RegisterError(ValueError.Value);
		WorksheetBase.RegisterError(ValueError.Ref);
		WorksheetBase.RegisterError(ValueError.Name);
		WorksheetBase.RegisterError(ValueError.Num);
		WorksheetBase.RegisterError(ValueError.NA);
		// The first SetError already grew the array to 7 columns, so these writes to column 1 do
		// not grow it again.
		WorksheetBase.ErrorInstance.SetBool(0, 1, false);
		WorksheetBase.ErrorInstance.SetBool(1, 1, true);
	}
}
