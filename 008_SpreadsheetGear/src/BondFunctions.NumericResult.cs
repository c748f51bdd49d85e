using System;
using SpreadsheetGear;

internal partial class BondFunctions
{
	/// <summary>
	/// What a value holder currently holds: one of the five scalar kinds, a reference (a cell, an
	/// area, an area on a sheet not yet resolved, several areas) or an array (an owned array of
	/// values or numbers, or a borrowed one). The array kinds are the high category, from
	/// References on.
	/// </summary>
	internal enum RangeState
	{
		Empty = 0, ᜀ = Empty, Empty2 = Empty,
		Logical = 1, ᜁ = Logical, Boolean = Logical, BooleanArray = Logical,
		Text = 2, ᜂ = Text,
		Number = 3, ᜃ = Number, Number2 = Number,
		Error = 4, ᜄ = Error,
		Cell = 5,
		UnresolvedCell = 6,
		Area = 7,
		UnresolvedArea = 8,
		MultiArea = 9,
		AreaList = 10,
		References = 11,
		Cells = 12,
		Ranges = 13,
		Grid = 14
	}

	/// <summary>
	/// The same kinds as RangeState, under the names the readers of an operand's kind use.
	/// </summary>
	internal enum OperandKind
	{
		Empty2 = RangeState.Empty, Empty = Empty2,
		Invalid = RangeState.Logical,
		Text2 = RangeState.Text,
		Number2 = RangeState.Number, Boolean = Number2,
		Error2 = RangeState.Error, Error = Error2,
		CellReference = RangeState.Cell,
		ExternalCellReference = RangeState.UnresolvedCell,
		Area = RangeState.Area, Empty3 = Area,
		Matrix = RangeState.UnresolvedArea, Blank = Matrix,
		Reference = RangeState.MultiArea,
		AreaList = RangeState.AreaList, Date2 = AreaList,
		Text3 = RangeState.References,
		Time2 = RangeState.Cells,
		Number3 = RangeState.Ranges,
		Any = RangeState.Grid
	}

	/// <summary>
	/// One formula value: empty, a truth value, text, a number or an error. Every result a formula
	/// node produces, every array element and every cell value read for a calculation goes through
	/// one of these. Operand adds the reference and array kinds.
	/// </summary>
	internal class NumericResult
	{
		/// <summary>How text is turned into a number: ᜄ converts text that reads as a number.</summary>
		internal enum WriteMode
		{
			ᜀ,
			ᜄ = 4
		}

		/// <summary>How Convert treats text: as a criteria value, as a cell value, or forced.</summary>
		internal enum CoercionMode
		{
			Value,
			Criteria,
			Coerce
		}

		private RangeState kind;
		internal double els;
		internal CharBuffer elt;
		private bool logical;
		private ValueError error;
		/// <summary>Set for a holder that lives in an array, so its text buffer is its own.</summary>
		private readonly bool isElement;

		internal NumericResult()
		{
		}

		internal NumericResult(bool isElement)
		{
			this.isElement = isElement;
		}

		internal ref double Number
		{
			get { return ref this.els; }
		}

		internal ref double number
		{
			get { return ref this.els; }
		}

		internal ref CharBuffer Text
		{
			get { return ref this.elt; }
		}

		internal ref CharBuffer gkc
		{
			get { return ref this.elt; }
		}

		internal ref CharBuffer State
		{
			get { return ref this.elt; }
		}

		internal ref CharBuffer Buffer
		{
			get { return ref this.elt; }
		}

		internal ref CharBuffer text
		{
			get { return ref this.elt; }
		}

		internal bool IsElement
		{
			get { return this.isElement; }
		}

		internal RangeState esm()
		{
			return this.kind;
		}

		internal RangeState elw()
		{
			return this.kind;
		}

		internal OperandKind GetKind()
		{
			return (OperandKind)this.kind;
		}

		internal OperandKind Kind()
		{
			return (OperandKind)this.kind;
		}

		internal OperandKind GetDisplayKind()
		{
			return (OperandKind)this.kind;
		}

		protected void SetState(RangeState state)
		{
			this.kind = state;
		}

		internal void SetState(ref CharBuffer value)
		{
			this.SetText(ref value);
		}

		internal bool ᜨ()
		{
			return this.kind == RangeState.Empty;
		}

		/// <summary>A value, no reference or array (which only an Operand holds).</summary>
		internal bool IsDereferenced()
		{
			return this.esm() <= RangeState.Error;
		}

		internal bool IsEmpty()
		{
			return this.kind == RangeState.Empty;
		}

		internal bool IsMissing()
		{
			return this.kind == RangeState.Empty;
		}

		internal bool ᜫ()
		{
			return this.kind == RangeState.Logical;
		}

		internal bool IsBoolean()
		{
			return this.kind == RangeState.Logical;
		}

		internal bool ᜮ()
		{
			return this.kind == RangeState.Text;
		}

		internal bool IsText()
		{
			return this.kind == RangeState.Text;
		}

		internal bool ᜪ()
		{
			return this.kind == RangeState.Number;
		}

		internal bool IsNumber()
		{
			return this.kind == RangeState.Number;
		}

		internal bool ᜩ()
		{
			return this.kind == RangeState.Error;
		}

		internal bool IsError()
		{
			return this.kind == RangeState.Error;
		}

		internal bool HasErrorValue()
		{
			return this.kind == RangeState.Error;
		}

		internal double ᜰ()
		{
			return this.els;
		}

		internal double GetNumber()
		{
			return this.els;
		}

		internal double NumberValue()
		{
			return this.els;
		}

		internal bool ᜯ()
		{
			return this.logical;
		}

		internal bool GetBoolean()
		{
			return this.logical;
		}

		internal bool elr
		{
			get { return this.logical; }
		}

		internal ValueError ᜦ()
		{
			return this.error;
		}

		internal ValueError emh()
		{
			return this.error;
		}

		internal ValueError GetError()
		{
			return this.error;
		}

		internal ValueError GetErrorValue()
		{
			return this.error;
		}

		internal ValueError Error()
		{
			return this.error;
		}

		internal ValueError ErrorValue()
		{
			return this.error;
		}

		internal void SetEmpty()
		{
			this.kind = RangeState.Empty;
		}

		internal void Reset()
		{
			this.kind = RangeState.Empty;
			this.els = 0.0;
			this.elt.Clear();
		}

		/// <summary>
		/// A popped frame keeps its value: callers read it after the pop (LEN's length, the text
		/// functions' scratch); PushFrame resets the frame when it is taken again.
		/// </summary>
		internal void Release()
		{
		}

		internal void SetZero()
		{
			this.ᜁ(0.0);
		}

		internal void ᜁ(double value)
		{
			this.els = value;
			this.kind = RangeState.Number;
		}

		internal void SetNumber(double value)
		{
			this.ᜁ(value);
		}

		internal void SetValue(double value)
		{
			this.ᜁ(value);
		}

		/// <summary>Marks the number already written into Number as the value.</summary>
		internal void MarkNumber()
		{
			this.kind = RangeState.Number;
		}

		internal void SetBool(bool value)
		{
			this.logical = value;
			this.kind = RangeState.Logical;
		}

		internal void SetBoolean(bool value)
		{
			this.SetBool(value);
		}

		internal void SetValue(bool value)
		{
			this.SetBool(value);
		}

		internal void Set(bool value)
		{
			this.SetBool(value);
		}

		internal void ᜃ(bool value)
		{
			this.SetBool(value);
		}

		internal void ᜃ(ValueError value)
		{
			this.error = value;
			this.kind = RangeState.Error;
		}

		internal void SetError(ValueError value)
		{
			this.ᜃ(value);
		}

		internal void SetValue(ValueError value)
		{
			this.ᜃ(value);
		}

		internal void Set(ValueError value)
		{
			this.ᜃ(value);
		}

		/// <summary>
		/// Records the error both here and in the evaluation, so the calculation in progress stops
		/// with it.
		/// </summary>
		internal void ᜁ(ref CalculationEngine.EvalState state, ValueError value)
		{
			state.SetError(value);
			this.ᜃ(value);
		}

		internal void SetError(ref CalculationEngine.EvalState state, ValueError value)
		{
			this.ᜁ(ref state, value);
		}

		internal void SetErrorValue(ref CalculationEngine.EvalState state, ValueError value)
		{
			this.ᜁ(ref state, value);
		}

		internal void SetErrorResult(ref CalculationEngine.EvalState state, ValueError value)
		{
			this.ᜁ(ref state, value);
		}

		/// <summary>
		/// Takes a computed number. NaN and the infinities are not worksheet numbers and become
		/// #NUM!, and an error already raised by the computation is kept instead of the number.
		/// </summary>
		internal void ᜀ(ref CalculationEngine.EvalState state, double value)
		{
			if (state.HasError())
			{
				this.ᜃ(state.GetError());
				return;
			}
			if (double.IsNaN(value) || double.IsInfinity(value))
			{
				this.ᜁ(ref state, ValueError.Num);
				return;
			}
			this.ᜁ(value);
		}

		internal void SetNumberChecked(ref CalculationEngine.EvalState state, double value)
		{
			this.ᜀ(ref state, value);
		}

		internal void SetCheckedNumber(ref CalculationEngine.EvalState state, double value)
		{
			this.ᜀ(ref state, value);
		}

		internal void SetText(string value)
		{
			this.elt = new CharBuffer(value ?? string.Empty);
			this.kind = RangeState.Text;
		}

		internal void Assign(string value)
		{
			this.SetText(value);
		}

		internal void SetText(ref CharBuffer value)
		{
			this.elt = new CharBuffer(ref value);
			this.kind = RangeState.Text;
		}

		internal void CopyText(ref CharBuffer value)
		{
			this.SetText(ref value);
		}

		internal void SetEmptyText()
		{
			this.elt = new CharBuffer(0);
			this.kind = RangeState.Text;
		}

		/// <summary>Marks the text already written into Text as the value.</summary>
		internal void emb()
		{
			this.kind = RangeState.Text;
		}

		internal void gkk()
		{
			this.emb();
		}

		internal void MarkText()
		{
			this.emb();
		}

		internal void MarkAsText()
		{
			this.emb();
		}

		internal void SetTextKind()
		{
			this.emb();
		}

		internal void CommitText()
		{
			this.emb();
		}

		/// <summary>Clears the text buffer and marks the holder as text, ready to be written.</summary>
		internal void emd()
		{
			this.elt.Clear();
			this.kind = RangeState.Text;
		}

		internal void ema()
		{
			this.emd();
		}

		/// <summary>An empty value shown as text is the empty string.</summary>
		internal void emg()
		{
			this.SetEmptyText();
		}

		internal void CopyTo(ref CalculationEngine.EvalState state, NumericResult target)
		{
			this.CopyValueTo(target);
		}

		internal void CopyValueTo(NumericResult target)
		{
			switch (this.kind)
			{
				case RangeState.Number:
					target.ᜁ(this.els);
					return;
				case RangeState.Text:
					target.SetText(ref this.elt);
					return;
				case RangeState.Logical:
					target.SetBool(this.logical);
					return;
				case RangeState.Error:
					target.ᜃ(this.error);
					return;
				default:
					target.SetEmpty();
					return;
			}
		}

		/// <summary>
		/// Text that reads as a number becomes that number; any other text stays as it is. ᜀ is the
		/// conversion the number readers ask for before they look at the kind again.
		/// </summary>
		internal void ᜀ(ref CalculationEngine.EvalState state, WriteMode mode)
		{
			if (this.kind != RangeState.Text)
			{
				return;
			}
			double value;
			if (NumericResult.TryParseNumber(state.GetFormulaContext(), ref this.elt, state.IsDate1904(), out value))
			{
				this.ᜁ(value);
			}
		}

		/// <summary>
		/// Criteria and cell values are compared by kind, so text that reads as a number is turned
		/// into the number, and for criteria TRUE and FALSE become truth values.
		/// </summary>
		internal void Convert(ref CalculationEngine.EvalState state, CoercionMode mode)
		{
			if (this.kind != RangeState.Text)
			{
				return;
			}
			double value;
			CodeMap map = state.GetFormulaContext();
			if (NumericResult.TryParseNumber(map, ref this.elt, state.IsDate1904(), out value))
			{
				this.ᜁ(value);
				return;
			}
			if (mode != CoercionMode.Value)
			{
				bool truth;
				FormatCursor cursor = new FormatCursor(map, this.elt);
				if (cursor.TryParseBoolean(out truth) && cursor.AtEnd())
				{
					this.SetBool(truth);
				}
			}
		}

		/// <summary>
		/// Reads the whole text as a number, a percentage, a date or a time. Leading and trailing
		/// blanks are allowed; anything else left over means the text is not a number.
		/// </summary>
		internal static bool TryParseNumber(CodeMap map, ref CharBuffer text, bool date1904, out double value)
		{
			value = 0.0;
			if (map == null || text.IsEmpty())
			{
				return false;
			}
			int format = 0;
			FormatCursor cursor = new FormatCursor(map, text);
			cursor.SkipWhitespace();
			int start = cursor.Position();
			if (cursor.TryParseNumber(ref value, ref format, true, false))
			{
				cursor.SkipWhitespace();
				if (cursor.AtEnd())
				{
					return true;
				}
			}
			cursor.Seek(start);
			format = 0;
			if (cursor.ParseDateTime(ref value, ref format, date1904, DateTime.Today.Year, false))
			{
				cursor.SkipWhitespace();
				return cursor.AtEnd();
			}
			return false;
		}

		/// <summary>
		/// The value as a number: text that reads as a number is taken, empty is 0, TRUE is 1.
		/// Other text gives #VALUE! and an error is passed on; both then read as 0.
		/// </summary>
		internal double ToNumber(ref CalculationEngine.EvalState state)
		{
			switch (this.kind)
			{
				case RangeState.Number:
					return this.els;
				case RangeState.Empty:
					return 0.0;
				case RangeState.Logical:
					return this.logical ? 1.0 : 0.0;
				case RangeState.Text:
				{
					double value;
					if (NumericResult.TryParseNumber(state.GetFormulaContext(), ref this.elt, state.IsDate1904(), out value))
					{
						return value;
					}
					state.SetError(ValueError.Value);
					return 0.0;
				}
				case RangeState.Error:
					state.SetError(this.error);
					return 0.0;
				default:
					state.SetError(ValueError.Value);
					return 0.0;
			}
		}

		/// <summary>
		/// The value as a truth value: a number is TRUE unless 0, TRUE and FALSE as text are read,
		/// empty is the given default. Anything else gives #VALUE!.
		/// </summary>
		internal bool ToBoolean(ref CalculationEngine.EvalState state, bool emptyValue)
		{
			switch (this.kind)
			{
				case RangeState.Logical:
					return this.logical;
				case RangeState.Number:
					return this.els != 0.0;
				case RangeState.Empty:
					return emptyValue;
				case RangeState.Text:
				{
					bool truth;
					FormatCursor cursor = new FormatCursor(state.GetFormulaContext(), this.elt);
					if (cursor.TryParseBoolean(out truth) && cursor.AtEnd())
					{
						return truth;
					}
					state.SetError(ValueError.Value);
					return false;
				}
				case RangeState.Error:
					state.SetError(this.error);
					return false;
				default:
					state.SetError(ValueError.Value);
					return false;
			}
		}

		/// <summary>
		/// Writes the value as a cell shows it in a formula result: numbers to 15 significant
		/// digits, truth values and errors by their names. An error is also raised in the
		/// evaluation.
		/// </summary>
		internal void ToText(ref CalculationEngine.EvalState state, ref CharBuffer target)
		{
			CodeMap map = state.GetFormulaContext();
			switch (this.kind)
			{
				case RangeState.Text:
					target.Append(ref this.elt);
					return;
				case RangeState.Number:
					target.AppendNumber(this.els, 15, map);
					return;
				case RangeState.Logical:
					target.Append(map.BooleanText(this.logical));
					return;
				case RangeState.Error:
					state.SetError(this.error);
					return;
				case RangeState.Empty:
					return;
				default:
					state.SetError(ValueError.Value);
					return;
			}
		}

		internal void AppendText(ref CalculationEngine.EvalState state, ref CharBuffer target)
		{
			this.ToText(ref state, ref target);
		}

		internal void ᜂ(ref CalculationEngine.EvalState state, ref CharBuffer target)
		{
			this.ToText(ref state, ref target);
		}

		/// <summary>Like ToText, but an error is written by its name instead of being raised.</summary>
		/// <summary>The value into the running sum (RangeState): a number is added, an error recorded, the rest skipped.</summary>
		internal void Accumulate(ref CalculationEngine.EvalState state)
		{
			if (this.IsNumber())
			{
				state.RangeState.Add(this.GetNumber());
			}
			else if (this.IsError())
			{
				state.SetError(this.GetError());
			}
		}

		/// <summary>The value counts among the numbers a sum is divided by (a number).</summary>
		internal bool Matches(ref CalculationEngine.EvalState state)
		{
			return this.IsNumber();
		}

		internal void FormatTo(ref CodeMap map, ref CharBuffer target)
		{
			switch (this.kind)
			{
				case RangeState.Text:
					target.Append(ref this.elt);
					return;
				case RangeState.Number:
					target.AppendNumber(this.els, 15, map);
					return;
				case RangeState.Logical:
					target.Append(map.BooleanText(this.logical));
					return;
				case RangeState.Error:
					target.Append(map.ErrorText(this.error));
					return;
			}
		}

		/// <summary>
		/// Stores the value into a cell's value record. An error value is raised in the evaluation
		/// and stored from there, as the evaluators do; an empty result is stored as 0.
		/// </summary>
		internal void WriteRecord(ref CalculationEngine.EvalState state, ref Worksheet2.ValueSink sink)
		{
			switch (this.kind)
			{
				case RangeState.Number:
					sink.ᜀ(ref state, this.els);
					return;
				case RangeState.Text:
					state.ᜀ(ref sink, ref this.elt);
					return;
				case RangeState.Logical:
					sink.SetDirtyFlag(state.Book, this.logical);
					return;
				case RangeState.Error:
					state.SetError(this.error);
					state.ᜃ(ref sink);
					return;
				default:
					sink.ᜀ(ref state, 0.0);
					return;
			}
		}

		/// <summary>
		/// A formula record of the workbook file holds its cached number in eight bytes at
		/// offset; the value becomes that number.
		/// </summary>
		internal void ReadNumber(RecordWriter reader, int offset)
		{
			long low = (uint)reader.ReadInt32At(offset);
			long high = reader.ReadInt32At(offset + 4);
			this.ᜁ(BitConverter.Int64BitsToDouble((high << 32) | low));
		}

		/// <summary>Two values hash alike when they have the same kind and the same value.</summary>
		internal int GetValueHash()
		{
			switch (this.kind)
			{
				case RangeState.Number:
					return this.els.GetHashCode();
				case RangeState.Text:
					return this.elt.ToString().ToUpperInvariant().GetHashCode();
				case RangeState.Logical:
					return this.logical ? 1 : 2;
				case RangeState.Error:
					return 16 + (int)this.error;
				default:
					return 0;
			}
		}

		internal bool ValueEquals(NumericResult other)
		{
			if (this.kind != other.kind)
			{
				return false;
			}
			switch (this.kind)
			{
				case RangeState.Number:
					return this.els == other.els;
				case RangeState.Text:
					return string.Equals(this.elt.ToString(), other.elt.ToString(), StringComparison.OrdinalIgnoreCase);
				case RangeState.Logical:
					return this.logical == other.logical;
				case RangeState.Error:
					return this.error == other.error;
				default:
					return true;
			}
		}
	}
}
