using System;

using SpreadsheetGear;

/// <summary>
/// Members of the evaluation state that the functions, the sheet and the file writers call under
/// their own names: frame pairs, the area the state reads, array constants in array formulas,
/// REPT, ROMAN, PERMUT, POWER, RADIANS, RAND, the MATCH and LOOKUP searches, and scopes.
/// </summary>
internal sealed partial class CalculationEngine : CalcBase
{
	internal partial class EvaluationContext
	{
		/// <summary>The state under the names the sheet's evaluations use (frames taken and given back around them).</summary>
		internal ref EvalState Stack
		{
			get { return ref this.Context; }
		}

		internal ref EvalState operands
		{
			get { return ref this.Context; }
		}

		internal ref EvalState AutoFitFonts
		{
			get { return ref this.Context; }
		}

		internal ref EvalState ᜀ
		{
			get { return ref this.Context; }
		}
	}

	internal partial struct EvalState
	{
		/// <summary>Index-aligned with romanValues, both in descending order.</summary>
		private static readonly char[] romanDigits = new char[] { 'M', 'D', 'C', 'L', 'X', 'V', 'I' };

		private static readonly short[] romanValues = new short[] { 1000, 500, 100, 50, 10, 5, 1 };

		private int maxRecursions;

		internal partial struct RangeAccumulator
		{
			internal void Accumulate(double value)
			{
				this.Add(value);
			}

			internal void SetNumber(double value)
			{
				this.Add(value);
			}
		}

		#region frames
		internal void PushFramePair()
		{
			this.PushFrames(2);
		}

		internal void PopFramePair()
		{
			this.PopFrames(2);
		}

		internal void fro()
		{
			this.PushFrames(2);
		}

		internal void frk()
		{
			this.PopFrames(2);
		}

		internal void Push()
		{
			this.PushFrame();
		}

		internal void Pop()
		{
			this.PopFrame();
		}

		internal BondFunctions.Operand GetBarTop()
		{
			return this.GetCurrentFrame();
		}

		internal BondFunctions.NumericResult ᜌ()
		{
			return this.GetCurrentFrame();
		}

		/// <summary>A frame for the caller's use until Release.</summary>
		internal BondFunctions.NumericResult Acquire()
		{
			this.PushFrame();
			return this.GetCurrentFrame();
		}

		internal void Release()
		{
			this.PopFrame();
		}

		/// <summary>Gives back every frame taken since the state was last at rest.</summary>
		internal void ReleaseAll()
		{
			if (this.frameIndex >= 0)
			{
				this.PopFrames(this.frameIndex + 1);
			}
		}

		/// <summary>A scope of its own for values read one by one (Scratch is its frame).</summary>
		internal void BeginScope()
		{
			this.PushFrame();
		}

		internal void EndScope()
		{
			this.PopFrame();
		}

		internal BondFunctions.Operand Scratch
		{
			get { return this.GetCurrentFrame(); }
		}

		/// <summary>A leaf has no operands to wait for: the waiting operation it stood for is done.</summary>
		internal void PrepareFrame()
		{
			this.FinishOperation();
		}

		/// <summary>Drops the waiting operation on top without counting it as done.</summary>
		internal void PopOperand()
		{
			if (this.operandCount > 0)
			{
				this.operandStack[--this.operandCount] = null;
			}
		}
		#endregion

		#region errors and results
		internal void Reset()
		{
			this.ClearError();
		}

		internal bool hpu()
		{
			return this.HasError();
		}

		internal ValueError Error()
		{
			return this.GetError();
		}

		internal void ResetResult()
		{
			this.FormulaResult = default(BondFunctions.FormulaValue);
		}

		internal void WriteBool(ref Worksheet2.ValueSink sink, bool value)
		{
			this.StoreValue(ref sink, value);
		}

		/// <summary>A number a function computed: NaN and infinities are #NUM!.</summary>
		internal double NormalizeResult(double value)
		{
			return this.ᜇ(value);
		}

		internal void CheckAccumulator()
		{
			this.Accumulator = this.ᜇ(this.Accumulator);
		}

		internal void ᜭ()
		{
			this.CheckAccumulator();
		}

		/// <summary>A constant pushed as the range result (PI() in a sum).</summary>
		/// <summary>A number for the function whose arguments are being folded (EvaluateAndStore).</summary>
		internal void ᜎ(double value)
		{
			this.FormulaResult.CurrentFunction.PushNumber(ref this, value);
		}

		/// <summary>A writer works on the book: no cell is being calculated while it runs.</summary>
		internal void Enter()
		{
			this.BeginPass();
		}

		internal void Leave()
		{
			this.EndPass();
		}

		/// <summary>How deep cells that read dirty cells may calculate them in turn (the book's MaxRecursions).</summary>
		internal int hoh
		{
			get { return this.maxRecursions == 0 ? MaxStackDepth : this.maxRecursions; }
			set { this.maxRecursions = value; }
		}

		/// <summary>The area the state reads: rows Row1..Row2, columns Column1..Column2 (see Operand.AssignReference).</summary>
		internal int Row1
		{
			get { return this.EvalDepth; }
			set { this.EvalDepth = value; }
		}

		internal int Row2
		{
			get { return this.RecursionLevel; }
			set { this.RecursionLevel = value; }
		}

		internal int Column1
		{
			get { return this.Counter; }
			set { this.Counter = value; }
		}

		internal int Column2
		{
			get { return this.FnNesting; }
			set { this.FnNesting = value; }
		}

		internal bool EnterArrayEvaluation()
		{
			return this.EnterArrayMode();
		}

		internal void RestoreArrayEvaluation(bool previous)
		{
			this.RestoreArrayMode(previous);
		}
		#endregion

		#region array constants
		/// <summary>
		/// The item of an array constant a cell reads: in an array formula the item at the cell's
		/// place in the formula's area (a one-row or one-column array repeats), else the first.
		/// Null when the place lies outside the array (#N/A).
		/// </summary>
		internal BondFunctions.NumericResult FindArrayResult(BondFunctions.ArrayResult array)
		{
			int row;
			int column;
			if (!this.FindArrayPosition(array.RowCount(), array.ColumnCount(), out row, out column))
			{
				return null;
			}
			return array.GetItem(row, column);
		}

		/// <summary>The number of an array of numbers found as above; #N/A when there is none.</summary>
		internal double FindArrayResult(RangeShape numbers)
		{
			int row;
			int column;
			if (!this.FindArrayPosition(numbers.RowCount(), numbers.ColumnCount(), out row, out column))
			{
				this.SetError(ValueError.NA);
				return 0.0;
			}
			return numbers.GetNumber(row, column);
		}

		private bool FindArrayPosition(int rows, int columns, out int row, out int column)
		{
			row = 0;
			column = 0;
			BondFunctions.MemAreaExpr area = this.Cursor.IsEmpty() ? null : this.Cursor.Holder() as BondFunctions.MemAreaExpr;
			if (area != null)
			{
				Range2 range = area.GetArea();
				row = this.GetBaseIndex() - range.FirstRow();
				column = this.GetCurrentRow() - range.FirstColumn();
			}
			if (rows == 1)
			{
				row = 0;
			}
			if (columns == 1)
			{
				column = 0;
			}
			return row >= 0 && column >= 0 && row < rows && column < columns;
		}

		/// <summary>The sum of count numbers into the running total; nothing when there are none.</summary>
		internal void AddTotals(double sum, int count)
		{
			if (count > 0)
			{
				this.RangeState.Add(sum);
			}
		}
		#endregion

		#region text functions
		/// <summary>REPT: text repeated times times (truncated); negative or past 32767 characters is #VALUE!.</summary>
		internal void RepeatText(ref CharBuffer text, double times)
		{
			if (this.HasError())
			{
				text.SetLength(0);
				return;
			}
			if (times < 0.0 || text.Length() * Math.Floor(times) > 32767.0)
			{
				this.SetError(ValueError.Value);
				text.SetLength(0);
				return;
			}
			int count = (int)times;
			int length = text.Length();
			if (count == 0 || length == 0)
			{
				text.SetLength(0);
				return;
			}
			for (int i = 1; i < count; i++)
			{
				text.AppendFrom(ref text, 0, length);
			}
		}

		/// <summary>
		/// ROMAN: number (0..3999) in Roman numerals. Form 0 writes the classic form (only IV, IX,
		/// XL, XC, CD and CM subtract); each higher form (up to 4) lets a numeral up to one step
		/// smaller stand before a larger one, so 499 is CDXCIX, LDVLIV, XDIX, VDIV and ID.
		/// </summary>
		internal void FormatRoman(ref CharBuffer text, double number, int form)
		{
			text.SetLength(0);
			if (this.HasError())
			{
				return;
			}
			if (form < 0 || form > 4)
			{
				this.SetError(ValueError.Value);
				return;
			}
			int value = (int)number;
			for (int index = 0; index < romanValues.Length; index += 2)
			{
				int digit = value / romanValues[index];
				if (digit % 5 == 4)
				{
					// 4 or 9 of this power of ten: a smaller numeral stands before a larger one.
					int larger = digit == 4 ? index - 1 : index - 2;
					int smaller = index;
					for (int step = 0; step < form && smaller < romanValues.Length - 1; step++)
					{
						if (romanValues[larger] - romanValues[smaller + 1] <= value)
						{
							smaller++;
						}
						else
						{
							break;
						}
					}
					text.Append(romanDigits[smaller]);
					text.Append(romanDigits[larger]);
					value += romanValues[smaller] - romanValues[larger];
				}
				else
				{
					if (digit > 4)
					{
						text.Append(romanDigits[index - 1]);
					}
					text.ᜀ(romanDigits[index], digit % 5);
					value %= romanValues[index];
				}
			}
		}
		#endregion

		#region TEXT
		/// <summary>The format TEXT parses its format text into (one for the state, used again).</summary>
		internal NumberFormat2 GetCellFormat()
		{
			if (this.textFormat == null)
			{
				this.textFormat = new NumberFormat2();
			}
			return this.textFormat;
		}

		internal CodeMap GetContext()
		{
			return this.GetBookContext();
		}

		internal CalcEngine FormatSettings
		{
			get { return this.Book; }
		}

		internal global::EvaluationContext GetCulture()
		{
			return this.GetSheetBook();
		}
		#endregion

		#region numeric functions
		/// <summary>PERMUT: n!/(n-k)! of the truncated arguments; n below 1, k below 0 or above n is #NUM!.</summary>
		internal double ᜈ(double number, double chosen)
		{
			number = Math.Floor(number);
			chosen = Math.Floor(chosen);
			if (number <= 0.0 || chosen < 0.0 || number < chosen)
			{
				this.SetError(ValueError.Num);
				return 0.0;
			}
			double result = 1.0;
			for (double i = number - chosen + 1.0; i <= number; i += 1.0)
			{
				result *= i;
			}
			return this.ᜇ(result);
		}

		/// <summary>POWER: as the ^ operator (0^0 is #NUM!, 0 to a negative power #DIV/0!).</summary>
		internal double ᜉ(double value, double power)
		{
			if (value == 0.0)
			{
				if (power == 0.0)
				{
					this.SetError(ValueError.Num);
					return 0.0;
				}
				if (power < 0.0)
				{
					this.SetError(ValueError.Div0);
					return 0.0;
				}
			}
			return this.ᜇ(Math.Pow(value, power));
		}

		/// <summary>RADIANS.</summary>
		internal double fqy(double degrees)
		{
			return degrees * Math.PI / 180.0;
		}

		/// <summary>RAND.</summary>
		internal double ᝂ()
		{
			return this.NextRandom();
		}

		/// <summary>A difference of two amounts that cancels to a residue of rounding is 0 (see DoubleMath.ᜂ).</summary>
		internal double ᜌ(double left, double right)
		{
			double difference = left - right;
			if (difference != 0.0 && Math.Abs(difference) < Math.Max(Math.Abs(left), Math.Abs(right)) * 1E-15)
			{
				return 0.0;
			}
			return difference;
		}
		#endregion

		#region lookups
		/// <summary>
		/// MATCH: the 0-based place of value in a one-row (vertical false) or one-column array, or
		/// -1 with #N/A. matchType 0 finds the first equal item; 1 the last item not above value
		/// in an ascending list; -1 the last item not below value in a descending list. Only
		/// items of value's kind are compared.
		/// </summary>
		internal int FindMatch(BondFunctions.Operand value, BondFunctions.Operand array, bool vertical, int matchType, int options)
		{
			int rows = 1;
			int columns = 1;
			array.GetDimensions(ref rows, ref columns);
			int count = vertical ? rows : columns;
			value.ᜑ(ref this);
			BondFunctions.RangeState kind = value.esm();
			if (kind == BondFunctions.RangeState.Error)
			{
				this.SetError(value.GetError());
				return -1;
			}
			int found = -1;
			this.PushFrame();
			BondFunctions.Operand item = this.GetCurrentFrame();
			for (int i = 0; i < count; i++)
			{
				array.GetElement(ref this, vertical ? i : 0, vertical ? 0 : i, item);
				item.ᜑ(ref this);
				if (item.esm() != kind)
				{
					continue;
				}
				int comparison = item.CompareTo(ref this, value);
				if (matchType == 0)
				{
					if (comparison == 0)
					{
						found = i;
						break;
					}
				}
				else if (comparison * matchType <= 0)
				{
					found = i;
				}
				else
				{
					break;
				}
			}
			this.PopFrame();
			this.ClearError();
			if (found < 0)
			{
				this.SetError(ValueError.NA);
			}
			return found;
		}

		/// <summary>LOOKUP's search of a vector by rows or by columns (see FindMatch).</summary>
		internal int FindLookupIndex(BondFunctions.Operand value, BondFunctions.Operand vector, bool byRows, int matchType, int options)
		{
			return this.FindMatch(value, vector, byRows, matchType, options);
		}
		#endregion

		#region columns a sheet does not store (their cells are empty)
		/// <summary>count numbers of absent cells into values from offset: 0 each.</summary>
		internal void ᜀ(double[] values, int offset, int count)
		{
			Array.Clear(values, offset, count);
		}

		/// <summary>count rows of result's column from rowOffset on read absent cells: empty.</summary>
		internal void ᜀ(BondFunctions.ArrayResult result, int rowOffset, int column, int count)
		{
			for (int i = 0; i < count; i++)
			{
				result.GetItem(rowOffset + i, column).SetEmpty();
			}
		}
		#endregion

		#region the workbook set's settings
		/// <summary>The workbook set's MaxChange: the change between two passes of iterative calculation still counted as none.</summary>
		internal double MaxChange;

		internal void ᜀ(double maxChange)
		{
			this.MaxChange = maxChange;
		}

		/// <summary>The set's handler runs over every formula cell of the engine (see ApplyUpdates).</summary>
		internal void ᜀ(CalculationEngine engine, UpdateHandler handler)
		{
			this.ApplyUpdates(engine, new ItemUpdateHandler(handler));
		}
		#endregion
	}
}
