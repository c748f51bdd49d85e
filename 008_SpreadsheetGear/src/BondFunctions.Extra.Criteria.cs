using System;
using SpreadsheetGear;

internal partial class BondFunctions
{
	/// <summary>
	/// Readies a criterion (a number, text such as "&gt;5" or "a*", a truth value, an error) for
	/// matching values against it.
	/// </summary>
	internal static CalculationEngine.CriteriaMatcher PrepareCriteria(ref CalculationEngine.EvalState state, Operand criteria)
	{
		Operand value = new Operand();
		criteria.CopyTo(ref state, value);
		CalculationEngine.CriteriaMatcher matcher = default(CalculationEngine.CriteriaMatcher);
		matcher.Initialize(ref state, value, false, CodeMap.EvalOptions.MatchCriteria);
		return matcher;
	}

	/// <summary>Whether a value meets a criterion (PrepareCriteria).</summary>
	internal static bool MeetsCriteria(ref CalculationEngine.EvalState state, ref CalculationEngine.CriteriaMatcher matcher, NumericResult value)
	{
		if (value.IsNumber())
		{
			return matcher.MatchesNumber(ref state, value.GetNumber());
		}
		if (value.IsText())
		{
			return matcher.MatchesValue(ref state, ref value.elt);
		}
		if (value.IsBoolean())
		{
			return matcher.MatchesBoolean(ref state, value.GetBoolean());
		}
		if (value.IsError())
		{
			return matcher.MatchesError(ref state, value.GetError());
		}
		return matcher.MatchesEmpty;
	}

	/// <summary>
	/// SUMIF(range, criterion, [sum range]) (code 345) and COUNTIF(range, criterion) (code 346):
	/// the sum of the numbers (of the cells at the same places of sum range, which takes the size
	/// of range from its first cell) and the count of the cells of range that meet the criterion.
	/// </summary>
	internal sealed class CountIfSumIfFunction : ExpressionBase
	{
		internal CountIfSumIfFunction(Criteria.CriteriaOperator op, Expression[] arguments, int code)
			: base(op, FunctionFlags.ValueOnly | FunctionFlags.Deferred, arguments, code)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			this.PrepareOperand(ref state, result);
		}

		internal override bool IsArgumentLazy(int index)
		{
			return index == 1;
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			Operand[] frames = state.GetFrames();
			Operand range = frames[index];
			if (range.IsError())
			{
				result.SetError(ref state, range.GetError());
				return;
			}
			CalculationEngine.CriteriaMatcher matcher = BondFunctions.PrepareCriteria(ref state, frames[index + 1]);
			Operand sumRange = this.epd.Length > 2 ? frames[index + 2] : null;
			state.ClearError();
			int rows;
			int columns;
			Operand cells = BondFunctions.ReadGrid(ref state, range, out rows, out columns);
			Operand addends = null;
			if (this.code == 345 && sumRange != null)
			{
				Operand sized = sumRange;
				if (sumRange.IsReference())
				{
					sized = new Operand();
					sized.SetReference(sumRange, sumRange.erw, sumRange.ers, Math.Min(sumRange.erw + rows - 1, LastRowIndex), Math.Min(sumRange.ers + columns - 1, LastColumnIndex));
				}
				int sumRows;
				int sumColumns;
				addends = BondFunctions.ReadGrid(ref state, sized, out sumRows, out sumColumns);
			}
			if (state.HasError())
			{
				result.SetError(state.GetError());
				return;
			}
			NumericResult cell = new NumericResult();
			NumericResult addend = new NumericResult();
			double count = 0.0;
			double sum = 0.0;
			for (int r = 0; r < rows; r++)
			{
				for (int c = 0; c < columns; c++)
				{
					cells.CopyElementTo(ref state, r, c, cell);
					if (!BondFunctions.MeetsCriteria(ref state, ref matcher, cell))
					{
						continue;
					}
					count++;
					if (this.code == 345)
					{
						if (addends != null)
						{
							addends.CopyElementTo(ref state, r, c, addend);
						}
						else
						{
							cell.CopyValueTo(addend);
						}
						if (addend.IsNumber())
						{
							sum += addend.GetNumber();
						}
						else if (addend.IsError())
						{
							result.SetError(ref state, addend.GetError());
							return;
						}
					}
				}
			}
			result.SetCheckedNumber(ref state, this.code == 345 ? sum : count);
		}
	}

	/// <summary>COUNTBLANK(range) (code 347): how many cells of the range are empty or hold empty text.</summary>
	internal sealed class CountBlankFunction : ExpressionBase
	{
		internal CountBlankFunction(Criteria.CriteriaOperator op, Expression[] arguments)
			: base(op, FunctionFlags.ValueOnly | FunctionFlags.Deferred, arguments, 347)
		{
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			this.PrepareOperand(ref state, result);
		}

		internal override bool IsArgumentLazy(int index)
		{
			return false;
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			Operand range = state.GetFrames()[index];
			if (range.IsError())
			{
				result.SetError(ref state, range.GetError());
				return;
			}
			if (!range.IsReference())
			{
				result.SetError(ref state, ValueError.Value);
				return;
			}
			int rows;
			int columns;
			Operand cells = BondFunctions.ReadGrid(ref state, range, out rows, out columns);
			if (state.HasError())
			{
				result.SetError(state.GetError());
				return;
			}
			NumericResult cell = new NumericResult();
			double count = 0.0;
			for (int r = 0; r < rows; r++)
			{
				for (int c = 0; c < columns; c++)
				{
					cells.CopyElementTo(ref state, r, c, cell);
					if (cell.IsEmpty() || (cell.IsText() && cell.elt.Length() == 0))
					{
						count++;
					}
				}
			}
			result.SetNumber(count);
		}
	}

	/// <summary>
	/// The database functions (database, field, criteria): DCOUNT (40), DSUM (41), DAVERAGE (42),
	/// DMIN (43), DMAX (44), DSTDEV (45), DVAR (47), DPRODUCT (189), DSTDEVP (195), DVARP (196),
	/// DCOUNTA (199) and DGET (235). The first row of the database and of the criteria holds the
	/// labels; a record is taken when it meets every criterion of some criteria row (an empty
	/// criteria cell takes everything). field is a label or a column number from 1; an unknown
	/// field is #VALUE!. DGET wants exactly one record (none is #VALUE!, more #NUM!).
	/// </summary>
	internal sealed class DatabaseFunction : TernaryFunction
	{
		internal DatabaseFunction(Criteria.CriteriaOperator op, Expression database, Expression field, Expression criteria, int code)
			: base(op, FunctionFlags.ValueOnly | FunctionFlags.Deferred, database, field, criteria)
		{
			this.code = (short)code;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			this.PrepareOperand(ref state, result);
		}

		internal override bool IsArgumentLazy(int index)
		{
			return index == 1;
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			Operand[] frames = state.GetFrames();
			int rows;
			int columns;
			int criteriaRows;
			int criteriaColumns;
			Operand database = BondFunctions.ReadGrid(ref state, frames[index], out rows, out columns);
			Operand criteria = BondFunctions.ReadGrid(ref state, frames[index + 2], out criteriaRows, out criteriaColumns);
			if (state.HasError())
			{
				result.SetError(state.GetError());
				return;
			}
			NumericResult label = new NumericResult();
			NumericResult value = new NumericResult();
			int field = -1;
			if (!this.gmv.gld())
			{
				frames[index + 1].CopyTo(ref state, value);
				field = DatabaseFunction.FindField(ref state, database, columns, value, label);
				if (field < 0)
				{
					result.SetError(ref state, ValueError.Value);
					return;
				}
			}
			else if (this.code != 40 && this.code != 199)
			{
				result.SetError(ref state, ValueError.Value);
				return;
			}
			// The criteria columns, each with the database column it tests, and a matcher a cell.
			int[] tested = new int[criteriaColumns];
			for (int c = 0; c < criteriaColumns; c++)
			{
				criteria.CopyElementTo(ref state, 0, c, label);
				tested[c] = label.IsEmpty() ? -1 : DatabaseFunction.FindField(ref state, database, columns, label, value);
			}
			CalculationEngine.CriteriaMatcher[] matchers = new CalculationEngine.CriteriaMatcher[Math.Max(criteriaRows - 1, 0) * criteriaColumns];
			bool[] active = new bool[matchers.Length];
			Operand criterion = new Operand();
			for (int r = 1; r < criteriaRows; r++)
			{
				for (int c = 0; c < criteriaColumns; c++)
				{
					criteria.CopyElementTo(ref state, r, c, criterion);
					int slot = (r - 1) * criteriaColumns + c;
					active[slot] = tested[c] >= 0 && !criterion.IsEmpty();
					if (active[slot])
					{
						matchers[slot] = BondFunctions.PrepareCriteria(ref state, criterion);
					}
				}
			}
			state.ClearError();
			int start = state.FormulaResult.ValueCount();
			int records = 0;
			int filled = 0;
			NumericResult found = new NumericResult();
			for (int record = 1; record < rows; record++)
			{
				if (!DatabaseFunction.Matches(ref state, database, record, criteriaRows, criteriaColumns, tested, matchers, active, value))
				{
					continue;
				}
				records++;
				if (field < 0)
				{
					continue;
				}
				database.CopyElementTo(ref state, record, field, value);
				if (!value.IsEmpty())
				{
					filled++;
					value.CopyValueTo(found);
				}
				if (value.IsNumber())
				{
					state.FormulaResult.AddValue(value.GetNumber());
				}
			}
			int count = state.FormulaResult.ValueCount() - start;
			double[] numbers = state.FormulaResult.GetValues();
			double answer = 0.0;
			ValueError error = ValueError.None;
			switch (this.code)
			{
				case 40:
					answer = field < 0 ? records : count;
					break;
				case 199:
					answer = field < 0 ? records : filled;
					break;
				case 41:
				case 42:
					for (int i = 0; i < count; i++)
					{
						answer += numbers[start + i];
					}
					if (this.code == 42)
					{
						if (count == 0)
						{
							error = ValueError.Div0;
						}
						else
						{
							answer /= count;
						}
					}
					break;
				case 43:
				case 44:
					for (int i = 0; i < count; i++)
					{
						double number = numbers[start + i];
						if (i == 0 || (this.code == 43 ? number < answer : number > answer))
						{
							answer = number;
						}
					}
					break;
				case 189:
					answer = count == 0 ? 0.0 : 1.0;
					for (int i = 0; i < count; i++)
					{
						answer *= numbers[start + i];
					}
					break;
				case 235:
					if (records == 0)
					{
						error = ValueError.Value;
					}
					else if (records > 1)
					{
						error = ValueError.Num;
					}
					break;
				default:
				{
					bool sample = this.code == 45 || this.code == 47;
					if (count < (sample ? 2 : 1))
					{
						error = ValueError.Div0;
						break;
					}
					double mean = NumberListFunction.Mean(numbers, start, count);
					double variance = NumberListFunction.SquaredDeviations(numbers, start, count, mean) / (sample ? count - 1 : count);
					answer = (this.code == 45 || this.code == 195) ? Math.Sqrt(variance) : variance;
					break;
				}
			}
			state.FormulaResult.SetValueCount(start);
			if (error != ValueError.None)
			{
				result.SetError(ref state, error);
				return;
			}
			if (this.code == 235)
			{
				found.CopyValueTo(result);
				return;
			}
			result.SetCheckedNumber(ref state, answer);
		}

		/// <summary>The database column a field names: a label (without regard to case) or a number from 1.</summary>
		private static int FindField(ref CalculationEngine.EvalState state, Operand database, int columns, NumericResult field, NumericResult label)
		{
			if (field.IsNumber())
			{
				double number = Math.Truncate(field.GetNumber());
				return number >= 1.0 && number <= columns ? (int)number - 1 : -1;
			}
			if (!field.IsText())
			{
				return -1;
			}
			for (int c = 0; c < columns; c++)
			{
				database.CopyElementTo(ref state, 0, c, label);
				if (label.IsText() && state.GetFormulaContext().CompareText(ref label.elt, ref field.elt) == 0)
				{
					return c;
				}
			}
			return -1;
		}

		/// <summary>A record meets the criteria when some criteria row has all its criteria met.</summary>
		private static bool Matches(ref CalculationEngine.EvalState state, Operand database, int record, int criteriaRows, int criteriaColumns, int[] tested, CalculationEngine.CriteriaMatcher[] matchers, bool[] active, NumericResult cell)
		{
			for (int r = 1; r < criteriaRows; r++)
			{
				bool all = true;
				for (int c = 0; c < criteriaColumns && all; c++)
				{
					int slot = (r - 1) * criteriaColumns + c;
					if (!active[slot])
					{
						continue;
					}
					database.CopyElementTo(ref state, record, tested[c], cell);
					all = BondFunctions.MeetsCriteria(ref state, ref matchers[slot], cell);
				}
				if (all)
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// SUBTOTAL(function, reference1, ...) (code 344): function 1 to 11 of the cells of the
	/// references, leaving out cells whose formulas hold SUBTOTAL or AGGREGATE themselves; 101 to
	/// 111 also leave out hidden rows. 1 AVERAGE, 2 COUNT, 3 COUNTA, 4 MAX, 5 MIN, 6 PRODUCT, 7
	/// STDEV, 8 STDEVP, 9 SUM, 10 VAR, 11 VARP. Another function number is #VALUE!, a value that
	/// is no reference too.
	/// </summary>
	internal sealed class RangeVisitor : ExpressionBase
	{
		/// <summary>
		/// What a walk over the cells gathers (Worksheet2.VisitCells): the numbers (functions 1, 2
		/// and 4 to 11) or every cell that is not empty (3, COUNTA).
		/// </summary>
		internal enum VisitorMode
		{
			Numbers,
			NonEmpty
		}

		private readonly CalcEngine book;

		internal RangeVisitor(CalcEngine book, Criteria.CriteriaOperator op, Expression[] arguments)
			: base(op, FunctionFlags.ValueOnly | FunctionFlags.Deferred, arguments, 344)
		{
			this.book = book;
		}

		internal CalcEngine GetBook()
		{
			return this.book;
		}

		internal override void Evaluate(ref CalculationEngine.EvalState state, Operand result)
		{
			this.PrepareOperand(ref state, result);
		}

		internal override bool IsArgumentLazy(int index)
		{
			return index == 0;
		}

		/// <summary>A formula that calls SUBTOTAL or AGGREGATE somewhere.</summary>
		internal static bool HoldsSubtotal(Expression formula)
		{
			if (formula == null)
			{
				return false;
			}
			if (formula is RangeVisitor || formula is AggregateFunction)
			{
				return true;
			}
			for (int i = 0; i < formula.ChildCount(); i++)
			{
				if (RangeVisitor.HoldsSubtotal(formula.GetChild(i)))
				{
					return true;
				}
			}
			return false;
		}

		internal override void EvaluateAt(ref CalculationEngine.EvalState state, int index, NumericResult result)
		{
			Operand[] frames = state.GetFrames();
			double number = Math.Truncate(frames[index].ReadNumber(ref state));
			if (state.HasError())
			{
				result.SetError(state.GetError());
				return;
			}
			bool skipHidden = number > 100.0;
			int function = (int)(skipHidden ? number - 100.0 : number);
			if (function < 1 || function > 11)
			{
				result.SetError(ref state, ValueError.Value);
				return;
			}
			int start = state.FormulaResult.ValueCount();
			int filled = 0;
			NumericResult cell = new NumericResult();
			for (int i = 1; i < this.epd.Length; i++)
			{
				Operand reference = frames[index + i];
				if (!reference.IsReference())
				{
					state.FormulaResult.SetValueCount(start);
					result.SetError(ref state, reference.IsError() ? reference.GetError() : ValueError.Value);
					return;
				}
				Worksheet2 sheet = reference.GetSheet() as Worksheet2;
				for (int a = 0; a < reference.GetAreaCount(); a++)
				{
					Range2 area;
					reference.GetArea(out area, a);
					Operand part = new Operand();
					part.SetReference(reference, area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn());
					int rows;
					int columns;
					Operand cells = BondFunctions.ReadGrid(ref state, part, out rows, out columns);
					for (int r = 0; r < rows && !state.HasError(); r++)
					{
						int row = area.FirstRow() + r;
						if (skipHidden && sheet != null && !sheet.IsRowVisible(row))
						{
							continue;
						}
						for (int c = 0; c < columns; c++)
						{
							if (sheet != null && RangeVisitor.HoldsSubtotal(sheet.GetFormula(row, area.FirstColumn() + c)))
							{
								continue;
							}
							cells.CopyElementTo(ref state, r, c, cell);
							if (cell.IsError() && function != 2 && function != 3)
							{
								state.SetError(cell.GetError());
								break;
							}
							if (!cell.IsEmpty())
							{
								filled++;
							}
							if (cell.IsNumber())
							{
								state.FormulaResult.AddValue(cell.GetNumber());
							}
						}
					}
				}
			}
			int count = state.FormulaResult.ValueCount() - start;
			double[] values = state.FormulaResult.GetValues();
			double answer = 0.0;
			ValueError error = state.GetError();
			if (error == ValueError.None)
			{
				switch (function)
				{
					case 1:
					case 9:
						for (int i = 0; i < count; i++)
						{
							answer += values[start + i];
						}
						if (function == 1)
						{
							if (count == 0)
							{
								error = ValueError.Div0;
							}
							else
							{
								answer /= count;
							}
						}
						break;
					case 2:
						answer = count;
						break;
					case 3:
						answer = filled;
						break;
					case 4:
					case 5:
						for (int i = 0; i < count; i++)
						{
							double value = values[start + i];
							if (i == 0 || (function == 5 ? value < answer : value > answer))
							{
								answer = value;
							}
						}
						break;
					case 6:
						answer = count == 0 ? 0.0 : 1.0;
						for (int i = 0; i < count; i++)
						{
							answer *= values[start + i];
						}
						break;
					default:
					{
						bool sample = function == 7 || function == 10;
						if (count < (sample ? 2 : 1))
						{
							error = ValueError.Div0;
							break;
						}
						double mean = NumberListFunction.Mean(values, start, count);
						double variance = NumberListFunction.SquaredDeviations(values, start, count, mean) / (sample ? count - 1 : count);
						answer = function <= 8 ? Math.Sqrt(variance) : variance;
						break;
					}
				}
			}
			state.FormulaResult.SetValueCount(start);
			if (error != ValueError.None)
			{
				result.SetError(ref state, error);
				return;
			}
			result.SetCheckedNumber(ref state, answer);
		}
	}
}
