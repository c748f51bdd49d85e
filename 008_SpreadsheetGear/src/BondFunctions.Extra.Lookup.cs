using System;
using SpreadsheetGear;

internal partial class BondFunctions
{
	/// <summary>
	/// How the lookup functions order values: numbers before text before truth values, text
	/// without regard to case; empty values and errors come after everything, so that they end a
	/// sorted search.
	/// </summary>
	internal static int CompareLookupValues(ref CalculationEngine.EvalState state, NumericResult item, NumericResult key)
	{
		int itemRank = BondFunctions.LookupRank(item);
		int keyRank = BondFunctions.LookupRank(key);
		if (itemRank != keyRank)
		{
			return itemRank < keyRank ? -1 : 1;
		}
		switch (itemRank)
		{
			case 1:
				return item.GetNumber() < key.GetNumber() ? -1 : (item.GetNumber() > key.GetNumber() ? 1 : 0);
			case 2:
				return state.GetFormulaContext().CompareText(ref item.elt, ref key.elt);
			case 3:
				return item.GetBoolean() == key.GetBoolean() ? 0 : (item.GetBoolean() ? 1 : -1);
			default:
				return 0;
		}
	}

	private static int LookupRank(NumericResult value)
	{
		if (value.IsNumber())
		{
			return 1;
		}
		if (value.IsText())
		{
			return 2;
		}
		if (value.IsBoolean())
		{
			return 3;
		}
		return 4;
	}

	/// <summary>
	/// Whether a value matches the lookup value exactly: text without regard to case, with * and
	/// ? as wildcards (~ makes them plain).
	/// </summary>
	internal static bool MatchesLookupValue(ref CalculationEngine.EvalState state, NumericResult item, NumericResult key, ref CharBuffer pattern, CodeMap.EvalOptions options)
	{
		if (key.IsText())
		{
			return item.IsText() && state.GetFormulaContext().Matches(ref pattern, ref item.elt, options);
		}
		return BondFunctions.LookupRank(item) == BondFunctions.LookupRank(key) && BondFunctions.CompareLookupValues(ref state, item, key) == 0;
	}

	/// <summary>
	/// The position of key in the first count values of vector (read with read): sorted, the last
	/// value not above key (a binary search, as the values are taken to be in ascending order);
	/// otherwise the first equal value. -1 when there is none.
	/// </summary>
	internal static int FindLookupPosition(ref CalculationEngine.EvalState state, Operand vector, bool byRows, int count, NumericResult key, bool sorted)
	{
		NumericResult item = new NumericResult();
		if (sorted)
		{
			int low = 0;
			int high = count - 1;
			int found = -1;
			while (low <= high)
			{
				int middle = (low + high) >> 1;
				vector.CopyElementTo(ref state, byRows ? middle : 0, byRows ? 0 : middle, item);
				if (BondFunctions.CompareLookupValues(ref state, item, key) <= 0)
				{
					found = middle;
					low = middle + 1;
				}
				else
				{
					high = middle - 1;
				}
			}
			if (found >= 0)
			{
				vector.CopyElementTo(ref state, byRows ? found : 0, byRows ? 0 : found, item);
				if (BondFunctions.LookupRank(item) != BondFunctions.LookupRank(key))
				{
					return -1;
				}
			}
			return found;
		}
		CharBuffer pattern = default(CharBuffer);
		CodeMap.EvalOptions options = CodeMap.EvalOptions.MatchCriteria;
		if (key.IsText())
		{
			pattern = new CharBuffer(ref key.elt);
			CodeMap.PrepareCriteria(ref pattern, ref options);
		}
		for (int i = 0; i < count; i++)
		{
			vector.CopyElementTo(ref state, byRows ? i : 0, byRows ? 0 : i, item);
			if (BondFunctions.MatchesLookupValue(ref state, item, key, ref pattern, options))
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Row (byRows) or column index of a table, read as values: a reference gives the values of
	/// that row or column only, an array stays as it is (then read at the table's index).
	/// </summary>
	internal static Operand LookupVector(ref CalculationEngine.EvalState state, Operand table, bool byRows, int index)
	{
		if (!table.IsReference())
		{
			return table;
		}
		Operand vector = new Operand();
		if (byRows)
		{
			vector.SetReference(table, table.erw, table.ers + index, table.erx, table.ers + index);
		}
		else
		{
			vector.SetReference(table, table.erw + index, table.ers, table.erw + index, table.ert);
		}
		vector.ConvertToValues(ref state);
		return vector;
	}

	/// <summary>
	/// INDEX(reference or array, row, [column], [area]) (code 29): the cell (a reference) or
	/// element at row and column, counted from 1. A row or column of 0 gives the whole column or
	/// row; a reference or array of one row takes a single number as the column. Out of range is
	/// #REF!, a negative number #VALUE!. area picks one of several areas of a reference.
	/// </summary>
	internal sealed class IndexFunction : ExpressionBase
	{
		internal IndexFunction(Criteria.CriteriaOperator op, Expression[] arguments)
			: base(op, FunctionFlags.Deferred, arguments, 29)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			this.PrepareOperand(ref state, result);
		}

		internal override bool IsArgumentLazy(int index)
		{
			return index != 0;
		}

		internal override bool TakesFirstArgumentWhole()
		{
			return true;
		}

		/// <summary>The reference or array picks its part itself (Operand.Index); a value result takes its first element.</summary>
		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			Operand[] frames = state.GetFrames();
			Operand source = frames[index];
			if (source.IsError())
			{
				result.SetError(ref state, source.GetError());
				return;
			}
			int count = this.epd.Length;
			double rowNumber = count > 1 ? frames[index + 1].ReadNumber(ref state) : 0.0;
			double columnNumber = count > 2 ? frames[index + 2].ReadNumber(ref state) : 0.0;
			double areaNumber = count > 3 && !frames[index + 3].IsEmpty() ? frames[index + 3].ReadNumber(ref state) : 1.0;
			if (state.HasError())
			{
				result.SetError(state.GetError());
				return;
			}
			source.Index(ref state, rowNumber, columnNumber, areaNumber, count);
			Operand target = result as Operand;
			if (target == null)
			{
				source.CopyTo(ref state, result);
			}
			else if (target != source)
			{
				target.CopyFrom(ref state, source, true);
			}
		}
	}

	/// <summary>
	/// OFFSET(reference, rows, columns, [height], [width]) (code 78): the area moved by rows and
	/// columns, of the given size (by default the size of reference; a negative size reaches up or
	/// left). A value that is no reference, or several areas, is #VALUE!; a size of 0 or an area
	/// that leaves the sheet is #REF!. It is evaluated again at every calculation.
	/// </summary>
	internal sealed class OffsetFunction : ExpressionBase
	{
		private readonly ItemState mode;

		internal OffsetFunction(Criteria.CriteriaOperator op, Expression[] arguments, ItemState mode)
			: base(op, OffsetFunction.GetFlags(mode), arguments, 78)
		{
			this.mode = mode;
		}

		/// <summary>Volatile in a cell; in a defined name the name is (as the reference nodes do).</summary>
		private static FunctionFlags GetFlags(ItemState mode)
		{
			return (mode == ItemState.Option2 ? FunctionFlags.HasExternalReference : FunctionFlags.Volatile) | FunctionFlags.Deferred;
		}

		internal override void Attach(CalculationEngine engine)
		{
			this.RegisterWith(engine, OffsetFunction.GetFlags(this.mode), this.epd);
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			this.PrepareOperand(ref state, result);
		}

		internal override bool IsArgumentLazy(int index)
		{
			return index != 0;
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			Operand[] frames = state.GetFrames();
			Operand source = frames[index];
			if (source.IsError())
			{
				result.SetError(ref state, source.GetError());
				return;
			}
			if (!source.IsReference() || source.GetAreaCount() > 1)
			{
				result.SetError(ref state, ValueError.Value);
				return;
			}
			int count = this.epd.Length;
			double rows = frames[index + 1].ReadNumber(ref state);
			double columns = frames[index + 2].ReadNumber(ref state);
			double height = count > 3 && !frames[index + 3].IsEmpty() ? frames[index + 3].ReadNumber(ref state) : (source.erx - source.erw + 1);
			double width = count > 4 && !frames[index + 4].IsEmpty() ? frames[index + 4].ReadNumber(ref state) : (source.ert - source.ers + 1);
			if (state.HasError())
			{
				result.SetError(state.GetError());
				return;
			}
			height = Math.Truncate(height);
			width = Math.Truncate(width);
			double top = source.erw + Math.Truncate(rows);
			double left = source.ers + Math.Truncate(columns);
			double bottom = top + (height > 0.0 ? height - 1.0 : height + 1.0);
			double right = left + (width > 0.0 ? width - 1.0 : width + 1.0);
			if (height == 0.0 || width == 0.0 || Math.Min(top, bottom) < 0.0 || Math.Max(top, bottom) > LastRowIndex || Math.Min(left, right) < 0.0 || Math.Max(left, right) > LastColumnIndex)
			{
				result.SetError(ref state, ValueError.Ref);
				return;
			}
			Operand target = result as Operand;
			if (target != null)
			{
				target.SetReference(source, (int)top, (int)left, (int)bottom, (int)right);
				return;
			}
			Operand moved = new Operand();
			moved.SetReference(source, (int)top, (int)left, (int)bottom, (int)right);
			moved.CopyElementTo(ref state, 0, 0, result);
		}
	}

	/// <summary>
	/// HLOOKUP (code 101) and VLOOKUP (code 102)(value, table, index, [sorted]): looks the value up
	/// in the first row (HLOOKUP) or column (VLOOKUP) of the table and gives the value index rows
	/// down or columns across. Sorted (the default) takes the last value not above it; otherwise
	/// the first equal value, text with wildcards. Not found is #N/A, an index below 1 #VALUE!,
	/// past the table #REF!.
	/// </summary>
	internal sealed class HVLookupFunction : ExpressionBase
	{
		internal HVLookupFunction(Criteria.CriteriaOperator op, Expression[] arguments, int code)
			: base(op, FunctionFlags.Deferred, arguments, code)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			this.PrepareOperand(ref state, result);
		}

		internal override bool IsArgumentLazy(int index)
		{
			return index != 1;
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			Operand[] frames = state.GetFrames();
			bool byRows = this.code == 102;
			NumericResult key = new NumericResult();
			frames[index].CopyTo(ref state, key);
			Operand table = frames[index + 1];
			double number = frames[index + 2].ReadNumber(ref state);
			bool sorted = this.epd.Length < 4 || frames[index + 3].IsEmpty() || frames[index + 3].GetLogical(ref state);
			if (key.IsError())
			{
				result.SetError(ref state, key.GetError());
				return;
			}
			if (table.IsError())
			{
				result.SetError(ref state, table.GetError());
				return;
			}
			if (state.HasError())
			{
				result.SetError(state.GetError());
				return;
			}
			if (key.IsEmpty())
			{
				key.SetNumber(0.0);
			}
			int rows = 1;
			int columns = 1;
			table.GetSize(ref rows, ref columns);
			if (number < 1.0)
			{
				result.SetError(ref state, ValueError.Value);
				return;
			}
			if (number > (byRows ? columns : rows))
			{
				result.SetError(ref state, ValueError.Ref);
				return;
			}
			Operand vector = BondFunctions.LookupVector(ref state, table, byRows, 0);
			int position = BondFunctions.FindLookupPosition(ref state, vector, byRows, byRows ? rows : columns, key, sorted);
			if (position < 0)
			{
				result.SetError(ref state, ValueError.NA);
				return;
			}
			int offset = (int)number - 1;
			table.CopyElementTo(ref state, byRows ? position : offset, byRows ? offset : position, result);
		}
	}

	/// <summary>
	/// COLUMN([reference]) (code 9): the column number of the reference, from 1 (in an array
	/// formula, one a column of the reference); without one, the column of the formula's cell.
	/// </summary>
	internal sealed class ColumnFunction : ExpressionBase
	{
		internal ColumnFunction(Criteria.CriteriaOperator op, Expression[] arguments)
			: base(op, (FunctionFlags)(16 | (int)((arguments.Length == 0) ? FunctionFlags.ᜈ : FunctionFlags.Dynamic) | 16384), arguments, 9)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			this.PrepareOperand(ref state, result);
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand result)
		{
			if (this.ArgumentCount() == 0)
			{
				result.SetNumber(state.GetCurrentRow() + 1);
				return;
			}
			this.Arguments[0].PrepareOperand(ref state, result);
			result.ConvertToPositions(ref state, false, this.IsBooleanResult());
		}

		internal override double EvaluateAsDoubleValue(ref CalculationEngine.EvalState state)
		{
			if (this.ArgumentCount() != 0 || this.IsBooleanResult())
			{
				return base.EvaluateAsDoubleValue(ref state);
			}
			return state.GetCurrentRow() + 1;
		}

		internal override void Attach(CalculationEngine engine)
		{
			this.EmitFunction(engine, (FunctionFlags)(16 | (int)((this.Arguments.Length == 0) ? FunctionFlags.ᜈ : FunctionFlags.Dynamic) | 16384), this.Arguments);
		}
	}

	/// <summary>
	/// ADDRESS(row, column, [kind], [A1], [sheet]) (code 219): the reference as text: kind 1
	/// $A$1, 2 A$1, 3 $A1, 4 A1; in R1C1 style a relative part is written in brackets. A row or
	/// column off the sheet, or another kind, is #VALUE!.
	/// </summary>
	internal sealed class AddressFunction : ExpressionBase
	{
		internal AddressFunction(Criteria.CriteriaOperator op, Expression[] arguments)
			: base(op, FunctionFlags.ReturnsText | FunctionFlags.Deferred, arguments, 219)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			this.PrepareOperand(ref state, result);
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			Operand[] frames = state.GetFrames();
			int count = this.epd.Length;
			double row = Math.Truncate(frames[index].ReadNumber(ref state));
			double column = Math.Truncate(frames[index + 1].ReadNumber(ref state));
			double kind = count > 2 && !frames[index + 2].IsEmpty() ? Math.Truncate(frames[index + 2].ReadNumber(ref state)) : 1.0;
			bool a1 = count < 4 || frames[index + 3].IsEmpty() || frames[index + 3].GetLogical(ref state);
			CharBuffer sheet = new CharBuffer(16);
			if (count > 4 && !frames[index + 4].IsEmpty())
			{
				frames[index + 4].ToText(ref state, ref sheet);
			}
			if (state.HasError())
			{
				result.SetError(state.GetError());
				return;
			}
			if (kind < 1.0 || kind > 4.0 || row < (a1 || kind < 3.0 ? 1.0 : -LastRowIndex) || row > LastRowIndex + 1 || column < (a1 || kind == 1.0 || kind == 3.0 ? 1.0 : -LastColumnIndex) || column > LastColumnIndex + 1)
			{
				result.SetError(ref state, ValueError.Value);
				return;
			}
			bool absoluteRow = kind == 1.0 || kind == 2.0;
			bool absoluteColumn = kind == 1.0 || kind == 3.0;
			System.Text.StringBuilder text = new System.Text.StringBuilder();
			if (sheet.Length() != 0)
			{
				text.Append(BondFunctions.QuoteSheetName(sheet.ToString())).Append('!');
			}
			if (a1)
			{
				if (absoluteColumn)
				{
					text.Append('$');
				}
				text.Append(BondFunctions.ColumnLetters((int)column - 1));
				if (absoluteRow)
				{
					text.Append('$');
				}
				text.Append((int)row);
			}
			else
			{
				text.Append('R');
				text.Append(absoluteRow ? ((int)row).ToString(System.Globalization.CultureInfo.InvariantCulture) : "[" + ((int)row).ToString(System.Globalization.CultureInfo.InvariantCulture) + "]");
				text.Append('C');
				text.Append(absoluteColumn ? ((int)column).ToString(System.Globalization.CultureInfo.InvariantCulture) : "[" + ((int)column).ToString(System.Globalization.CultureInfo.InvariantCulture) + "]");
			}
			result.SetText(text.ToString());
		}
	}

	/// <summary>The letters of a column from 0: A..Z, AA..XFD.</summary>
	internal static string ColumnLetters(int column)
	{
		string letters = string.Empty;
		column++;
		while (column > 0)
		{
			int digit = (column - 1) % 26;
			letters = (char)('A' + digit) + letters;
			column = (column - 1) / 26;
		}
		return letters;
	}

	/// <summary>A sheet name as a reference writes it: quoted when it holds anything but letters, digits, _ and .</summary>
	internal static string QuoteSheetName(string name)
	{
		bool plain = name.Length != 0 && !char.IsDigit(name[0]);
		for (int i = 0; i < name.Length && plain; i++)
		{
			char c = name[i];
			plain = char.IsLetterOrDigit(c) || c == '_' || c == '.';
		}
		return plain ? name : "'" + name.Replace("'", "''") + "'";
	}

	/// <summary>
	/// INDIRECT(text, [A1]) (code 148): the reference the text spells (A1 or R1C1 style, with an
	/// optional sheet name before !), on the formula's sheet unless it names another. Text that is
	/// no reference, or names an unknown sheet, is #REF!. It is evaluated again at every
	/// calculation.
	/// </summary>
	internal sealed class IndirectFunction : ExpressionBase
	{
		internal IndirectFunction(Criteria.CriteriaOperator op, Expression[] arguments)
			: base(op, FunctionFlags.Volatile | FunctionFlags.Deferred, arguments, 148)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			this.PrepareOperand(ref state, result);
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			Operand[] frames = state.GetFrames();
			CharBuffer text = new CharBuffer(16);
			frames[index].ToText(ref state, ref text);
			bool a1 = this.epd.Length < 2 || frames[index + 1].IsEmpty() || frames[index + 1].GetLogical(ref state);
			if (state.HasError())
			{
				result.SetError(state.GetError());
				return;
			}
			Worksheet2 sheet = state.GetSheet();
			string reference = text.ToString().Trim();
			int bang = reference.LastIndexOf('!');
			if (bang >= 0)
			{
				string name = reference.Substring(0, bang);
				if (name.Length > 1 && name[0] == '\'' && name[name.Length - 1] == '\'')
				{
					name = name.Substring(1, name.Length - 2).Replace("''", "'");
				}
				global::EvaluationContext book = state.GetSheetBook();
				sheet = book != null ? book.FindSheet(name) : null;
				reference = reference.Substring(bang + 1);
			}
			Range2 area;
			if (sheet == null || !BondFunctions.TryParseArea(sheet.GetLocale(), reference, state.GetBaseIndex(), state.GetCurrentRow(), a1 ? ReferenceStyle.A1 : ReferenceStyle.R1C1, out area))
			{
				result.SetError(ref state, ValueError.Ref);
				return;
			}
			Operand target = result as Operand;
			if (target != null)
			{
				target.SetReference(sheet, area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn());
				return;
			}
			Operand cell = new Operand();
			cell.SetReference(sheet, area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn());
			cell.CopyElementTo(ref state, 0, 0, result);
		}
	}

	/// <summary>A cell or area (A1, $A$1:B2, A:A, 1:3, R1C1, R[1]C) as the whole of text.</summary>
	internal static bool TryParseArea(CodeMap map, string text, int row, int column, ReferenceStyle style, out Range2 area)
	{
		FormatCursor cursor = new FormatCursor(map, new CharBuffer(text));
		if (cursor.TryParseRange(row, column, out area, style, true, false))
		{
			cursor.SkipWhitespace();
			return cursor.AtEnd();
		}
		return false;
	}

	/// <summary>
	/// TRANSPOSE(array) (code 83): the rows of the array (or of the values of a reference) as
	/// columns.
	/// </summary>
	internal sealed class TransposeFunction : UnaryFunction
	{
		internal TransposeFunction(Criteria.CriteriaOperator op, Expression argument)
			: base(op, FunctionFlags.Deferred, argument)
		{
			this.code = 83;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			this.PrepareOperand(ref state, result);
		}

		internal override void PrepareOperand(ref CalculationEngine.EvalState state, Operand result)
		{
			this.gmn.PrepareOperand(ref state, result);
			this.Transpose(ref state, result);
		}

		internal override bool IsArgumentLazy(int index)
		{
			return false;
		}

		internal override void EvaluateOperandInto(ref CalculationEngine.EvalState state, Operand operand, NumericResult result)
		{
			Operand target = result as Operand;
			if (target == null)
			{
				operand.CopyTo(ref state, result);
				return;
			}
			if (!object.ReferenceEquals(target, operand))
			{
				target.CopyFrom(ref state, operand, true);
			}
			this.Transpose(ref state, target);
		}

		private void Transpose(ref CalculationEngine.EvalState state, Operand result)
		{
			if (state.HasError() || result.IsError())
			{
				return;
			}
			int rows;
			int columns;
			Operand grid = BondFunctions.ReadGrid(ref state, result, out rows, out columns);
			if (state.HasError())
			{
				result.SetError(state.GetError());
				return;
			}
			ArrayResult transposed = new ArrayResult(columns, rows);
			for (int r = 0; r < rows; r++)
			{
				for (int c = 0; c < columns; c++)
				{
					grid.CopyElementTo(ref state, r, c, transposed.GetItem(c, r));
				}
			}
			result.SetArray(transposed);
		}
	}
}
