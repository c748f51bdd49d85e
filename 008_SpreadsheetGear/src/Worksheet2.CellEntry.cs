/*
 * Turns entered values into cell contents and keeps related row and column state in step. Text
 * typed into a cell goes through ParseAndSetText or SetCharacter into SetFormulaCell, which stores
 * it as shared text, a parsed formula, a number or date, a boolean, an error, or clears the cell,
 * then adjusts the cell's format record and marks the column dirty. SetObjectValue sends typed
 * .NET values to the same setters. Hiding rows or columns rewrites a FlagArray and moves pane
 * scroll positions through FindHiddenBoundary, and ExpandHiddenRuns recomputes hidden bits from
 * outline levels.
 */
using System;
using SpreadsheetGear;
using SpreadsheetGear.Advanced.Cells;

internal partial class Worksheet2 : WorksheetBase, IWorksheet, ISheet, IPrintable, IValues, IWorksheetExtras, ITab, IEqualityKey<Worksheet2>
{
	internal void SetFormulaArray(int row, int column, ref CharBuffer text, CharBuffer.NumberSection[] sections, int count)
	{
		int index;
		// A count of 0 stores the text with no sections, and any other count shorter than the
		// array copies just the first count entries. Callers must keep count within
		// sections.Length.
		if (count == 0)
			sections = null;
		else if (count != sections.Length)
		{
			CharBuffer.NumberSection[] trimmed = new CharBuffer.NumberSection[count];
			ArrayCopy.Copy(sections, trimmed, count);
			sections = trimmed;
		}
		index = WorkbookContext2.TextTable().AddString(ref text, sections);
		this.SetIndexed(row, column, index);
	}

	internal void SetColumnsHidden(int colBegin, int colEnd, bool hidden)
	{
		// Both scroll positions are computed before any flag changes, because FindHiddenBoundary
		// reads the current hidden bit to decide whether to move them.
		int firstColumn = this.FindHiddenBoundary(ref this.flags, colBegin, colEnd, hidden, this.CellGrid.GetUnfrozenScrollColumn());
		int secondColumn = this.FindHiddenBoundary(ref this.flags, colBegin, colEnd, hidden, this.CellGrid.GetSecondPaneScrollColumn());
		// A second-pane position that falls left of the split edge is pushed to that edge.
		if (secondColumn >= 0 && secondColumn < this.CellGrid.GetSplitColumnEdge())
			secondColumn = this.CellGrid.GetSplitColumnEdge();
		// -41 is ~40, so bits 8 and 32 are cleared and then rewritten: 40 sets both when hiding,
		// and 32 sets only bit 32 when showing.
		int mask = -41, value = hidden ? 40 : 32;
		// When the call covers every column index (0 through 16383), the default value for columns
		// outside stored runs is updated too, with Hidden3 toggled and bit 32 set.
		if (colBegin == 0 && colEnd == 16383)
		{
			ColumnFlags extra = (ColumnFlags)(ushort)this.flags.DefaultValue();
			if (hidden)
				extra |= ColumnFlags.Hidden3;
			else
				extra &= ~ColumnFlags.Hidden3;
			this.flags.SetDefaultValue((ushort)extra | 32);
		}
		this.flags.Apply(colBegin, colEnd, mask, value);
		this.CellGrid.SetUnfrozenScrollColumn(firstColumn);
		this.CellGrid.SetSecondPaneScrollColumn(secondColumn);
	}

	internal static bool IsNumericEntryChar(char character)
	{
		switch (character)
		{
			// Space, apostrophe and the ten digits return true, and every other character returns
			// false.
			case ' ':
			case '\'':
			case '0':
			case '1':
			case '2':
			case '3':
			case '4':
			case '5':
			case '6':
			case '7':
			case '8':
			case '9':
				return true;
		}
		return false;
	}

	internal void SetCharacter(int row, int column, char character)
	{
		// These characters are stored with a leading apostrophe so that SetFormulaCell takes its
		// apostrophe branch. That branch strips the apostrophe and keeps the character as text, so
		// '5' becomes the text "5" and not the number 5.
		if (IsNumericEntryChar(character))
		{
			this.Workbook.ParserBuffer.SetChar('\'');
			this.Workbook.ParserBuffer.Append(character);
			bool isIllegal;
			this.SetFormulaCell(row, column, this.Workbook.ParserBuffer, ReferenceStyle.A1, false, false, out isIllegal, false);
			return;
		}
		else if (character == '\0')
		{
			base.SetFormat(row, column, 1, true);
			return;
		}
		this.Workbook.ParserBuffer.SetChar(character);
		this.StoreText(row, column, ref this.Workbook.ParserBuffer);
	}

	internal bool ParseAndSetText(int row, int column, string text, ReferenceStyle refStyle, out bool isIllegal, bool createUndo)
	{
		RangeUtil.CheckTextLength(text.Length);
		bool keepAsText = false, mayBeNumber = false;
		// Load fills the shared parser buffer and reports whether the text must stay text and
		// whether it may be a number. Both flags steer SetFormulaCell.
		this.Workbook.ParserBuffer.Load(text, ref keepAsText, ref mayBeNumber);
		return this.SetFormulaCell(row, column, this.Workbook.ParserBuffer, refStyle, keepAsText, mayBeNumber, out isIllegal, createUndo);
	}

	internal void ApplyFormatRange(int rowBegin, int rowEnd, int column, NumberFormat2 numberFormat)
	{
		// Walks the column in runs that share one format: GetFormatForSpan returns the last row of
		// the run in rowAfter, and the loop continues from the row after it.
		while (rowBegin <= rowEnd)
		{
			int rowAfter;
			CellRecord spanFormat = this.GetFormatForSpan(rowBegin, rowEnd, column, out rowAfter);
			if (spanFormat.GetNumberFormat() != numberFormat)
			{
				CellRecord cellFormat = this.GetCellFormat(rowBegin, column);
				CellRecord newFormat = null;
				// If the first row's own format already has the wanted number format, newFormat
				// stays null. It is also reset to null when the interned result equals that row's
				// current format.
				if (cellFormat.GetNumberFormat() != numberFormat)
				{
					CellRecord changed = WorkbookContext2.Formats().Clone(spanFormat);
					changed.SetNumberFormat(numberFormat);
					newFormat = WorkbookContext2.Formats().Intern(changed);
					if (newFormat == cellFormat)
						newFormat = null;
				}
				this.SetColumnFormatRange(rowBegin, column, rowAfter, newFormat);
			}
			rowBegin = rowAfter + 1;
		}
	}

	internal void ApplyFormatToCell(int row, int column, CellRecord cellFormat, NumberFormat2 numberFormat)
	{
		// The number format is swapped on an interned clone, so the passed record is never
		// modified in place.
		if (cellFormat.GetNumberFormat() != numberFormat)
		{
			CellRecord changed = WorkbookContext2.Formats().Clone(cellFormat);
			changed.SetNumberFormat(numberFormat);
			cellFormat = WorkbookContext2.Formats().Intern(changed);
		}
		// A result equal to the cell's current format is passed on as null.
		if (cellFormat == this.GetCellFormat(row, column))
			cellFormat = null;
		this.SetCellFormat(row, column, cellFormat);
	}

	internal void SetCellFlag(int row, int column, bool value)
	{
		CellRecord cellFormat = this.GetCell(row, column);
		// Does nothing when the prefix-character flag already equals value. Otherwise it stores an
		// interned clone with the flag changed.
		if (cellFormat.HasPrefixCharacter() != value)
		{
			CellRecord newFormat = WorkbookContext2.Formats().Clone(cellFormat);
			newFormat.SetPrefixCharacter(value);
			this.SetCellFormat(row, column, WorkbookContext2.Formats().Intern(newFormat));
		}
	}

	internal bool SetFormulaCell(int row, int column, CharBuffer text, ReferenceStyle refStyle, bool keepAsText, bool mayBeNumber, out bool isIllegal, bool createUndo)
	{
		isIllegal = false;
		CellRecord cellFormat = this.GetCell(row, column);
		int numberFormatIndex = cellFormat.GetNumberFormat().GetFormatIndex();
		bool wantsApostrophe = false, hasFormula = false;
		FormatCursor cursor = new FormatCursor(this.GetLocale(), text);
		if (createUndo && this.IsSpanAnchor(row, column))
			return true;
		try
		{
			bool hasApostrophe = cursor.TryConsume('\'');
			NumberFormat2 numberFormat = cellFormat.GetNumberFormat();
			NumberFormat2.FormatFlags numberFormatCategory = numberFormat.FirstFlags();
			// An apostrophe prefix, or a cell whose number format has the Text flags, stores the
			// input verbatim with any apostrophe removed, so "'=A1" is stored as the text "=A1".
			if (hasApostrophe || numberFormatCategory == NumberFormat2.FormatFlags.Text)
			{
				if (hasApostrophe)
					text.RemoveAt(0);
				this.SetIndexed(row, column, WorkbookContext2.TextTable().AddString(ref text));
				wantsApostrophe = keepAsText;
			}
			else if (cursor.Length() > 1 && cursor.TryConsume('='))
			{
				BondFunctions.Expression expression = this.Ranges().ParseFormula(ref cursor, this, row, column, refStyle, this, true, false);
				if (expression == null)
					return false;
				this.SetFormula(row, column, expression);
				hasFormula = true;
			}
			else if (cursor.AtEnd())
				base.SetFormat(row, column, 1, true);
			else
			{
				bool done = false, tryBoolean = true;
				if (mayBeNumber)
				{
					double val = 0d;
					// When the loader flagged a possible number, a number and then a date are
					// tried. Either parser may change numberFormatIndex, and that change is
					// examined further down.
					if (cursor.TryParseNumber(ref val, ref numberFormatIndex, !numberFormat.FirstHasDigitOrText() && numberFormatCategory != NumberFormat2.FormatFlags.General, false)
						|| cursor.TryParseDate(ref val, ref numberFormatIndex, WorkbookContext2.Date1904, -1, false))
					{
						base.SetNumber(row, column, val, true);
						done = true;
					}
					// When mayBeNumber is set, the boolean test is skipped even if no number or
					// date was found, so such input can only become an error or text.
					tryBoolean = false;
				}
				bool booleanValue;
				if (!done && tryBoolean && cursor.TryParseBoolean(out booleanValue))
				{
					// A boolean or error literal counts only when nothing but white space follows
					// it. Otherwise the input falls through to text.
					cursor.SkipWhiteSpace();
					if (cursor.AtEnd())
					{
						this.SetBool(row, column, booleanValue);
						done = true;
					}
				}
				ValueError errorValue;
				if (!done && cursor.TryParseError(out errorValue))
				{
					cursor.SkipWhiteSpace();
					if (cursor.AtEnd())
					{
						base.SetError(row, column, errorValue);
						done = true;
					}
				}
				if (!done)
				{
					this.SetIndexed(row, column, WorkbookContext2.TextTable().AddString(ref text));
					wantsApostrophe = keepAsText;
				}
			}
			CellRecord newFormat = null;
			// A clone is made when the apostrophe state differs from the stored prefix flag, or
			// when text must be forced and the format is not yet marked that way.
			if (hasApostrophe != cellFormat.HasPrefixCharacter() || (wantsApostrophe && !cellFormat.IsForcedText()))
			{
				newFormat = WorkbookContext2.Formats().Clone(cellFormat);
				newFormat.SetPrefixCharacter(hasApostrophe);
				if (wantsApostrophe)
					newFormat.SetForcedText(true);
			}

			if (numberFormatIndex != numberFormat.Id())
			{
				NumberFormat2 f = WorkbookContext2.NumberFormats().GetByIndex(numberFormatIndex);
				NumberFormat2.FormatFlags nfc = f.FirstFlags();
				// A digit category and a digit-with-suffix category are treated as equal here.
				// Swapping one for the other does not by itself replace the cell's number format.
				switch (nfc)
				{
					case NumberFormat2.FormatFlags.DigitFlag:
						if (numberFormatCategory == (NumberFormat2.FormatFlags.DigitFlag | NumberFormat2.FormatFlags.SuffixFlag))
							numberFormatCategory = nfc;
						break;
					case NumberFormat2.FormatFlags.DigitFlag | NumberFormat2.FormatFlags.SuffixFlag:
						if (numberFormatCategory == NumberFormat2.FormatFlags.DigitFlag)
							numberFormatCategory = nfc;
						break;
				}
				// The detected format replaces the existing one only when their flag categories
				// differ under mask 507 and the current category is not Numeric. A category of 0
				// also needs the current format to have no condition.
				if ((((ushort)nfc & 507) != ((ushort)numberFormatCategory & 507)) && (numberFormatCategory != NumberFormat2.FormatFlags.Numeric))
				{
					if ((numberFormatCategory != 0) || !numberFormat.HasCondition())
					{
						if (newFormat == null)
							newFormat = WorkbookContext2.Formats().Clone(cellFormat);
						newFormat.SetNumberFormat(f);
					}
				}
			}
			if (newFormat != null)
			{
				this.SetCellFormat(row, column, WorkbookContext2.Formats().Intern(newFormat));
				// isIllegal is set whenever the cell's format record was replaced, whatever value
				// kind was stored.
				isIllegal = true;
			}
			// The column is marked dirty, and a formula entry also asks for dependency
			// recalculation.
			this.SetColumnFlag(column, hasFormula);
		}
		finally
		{
			// The shared parser is released on every exit from the try block, including the false
			// return after a failed parse.
			this.Ranges().ReleaseParser();
		}
		return true;
	}

	internal bool SetFormulaRange(int rowBegin, int colBegin, int rowEnd, int colEnd, string formulaText)
	{
		// A leading "=" parses one formula relative to the whole range, sets it at the top-left
		// cell and then fills it down each column. Any other text, including the empty string, is
		// entered in the top-left cell and copied across the range.
		if ((formulaText.Length != 0) && (formulaText[0] == '='))
		{
			this.GetCell(rowBegin, colBegin);
			CharBuffer buffer = new CharBuffer(formulaText);
			FormatCursor cursor = new FormatCursor(this.GetLocale(), buffer);
			cursor.TryConsume('=');
			try
			{
				BondFunctions.Expression expression = this.Ranges().ParseFormula(ref cursor, this, new Range2(rowBegin, colBegin, rowEnd, colEnd), this.Workbook.GetReferenceStyle());
				if (expression == null)
					return false;
				this.GetColumns(colBegin)[colBegin].SetFormula(rowBegin, expression, true);
				for (int i = colBegin; i <= colEnd; i++)
					this.GetColumns(i)[i].FillRange(expression, rowBegin, colBegin, true, rowBegin, rowEnd);
				this.SetRangeFlag(colBegin, colEnd, true);
			}
			finally
			{
				this.Ranges().ReleaseParser();
			}
		}
		else
		{
			bool isIllegal;
			if (!this.ParseAndSetText(rowBegin, colBegin, formulaText, this.Workbook.GetReferenceStyle(), out isIllegal, true))
				return false;
			// A single-cell range needs no copy. Larger ranges copy inside BeginUpdate/EndUpdate
			// so that EndUpdate runs even if the copy throws.
			if ((rowBegin != rowEnd) || (colBegin != colEnd))
			{
				WorkbookContext2.BeginUpdate();
				try
				{
					PageState kind = PageState.Value1;
					this.CopyCells(this, rowBegin, colBegin, rowBegin, colBegin, rowBegin, colBegin, rowEnd, colEnd, false, isIllegal, false, true, true, false, false, PasteOperation.None, false, ref kind, false, false, false, false, false);
					this.SetRangeFlag(colBegin, colEnd, false);
				}
				finally
				{
					WorkbookContext2.EndUpdate();
				}
			}
		}

		return true;
	}

	internal void SetViewOffset(int index)
	{
		this.lastFormulaIndex = index;
	}

	internal void ResetFormatting()
	{
		// 1048575 and 16383 are the last row and column indexes, so the whole sheet is cleared.
		this.ApplyRowStyles(0, 0, 1048575, 16383);
	}

	internal void ApplyRowStyles(int rowBegin, int colBegin, int rowEnd, int colEnd)
	{
		this.EnsureLock();
		Calculation2[] columns = this.Columns2;
		// colEnd is clamped to the allocated columns, but colBegin is not checked.
		if (colEnd > columns.Length - 1)
			colEnd = columns.Length - 1;
		for (int col = colBegin; col <= colEnd; col++)
			columns[col].ClearRows(rowBegin, rowEnd);
		this.SetRangeFlag(colBegin, colEnd, false);
	}

	internal void ResetColumnFlag(int col)
	{
		CellChain[] sequences = this.GetSequences();
		// Columns beyond the sequence array are skipped without error. The sequence cache is
		// cleared either way.
		if (col < sequences.Length)
			sequences[col].SetCustom(false);
		this.ClearSequenceCache();
	}

	internal void SetColumnFlag(int col, bool mustRecalcDependencies)
	{
		CellChain[] sequences = this.GetSequences();
		if (col < sequences.Length)
			sequences[col].SetDirty(mustRecalcDependencies);
		base.MarkChanged(mustRecalcDependencies);
	}

	internal void SetRangeFlag(int colBegin, int colEnd, bool mustRecalcDependencies)
	{
		CellChain[] sequences = this.GetSequences();
		// Clamps colEnd to the existing sequences, then marks each column from colBegin onward and
		// notifies the base class once.
		if (colEnd >= sequences.Length)
			colEnd = sequences.Length - 1;
		for (int col = colBegin; col <= colEnd; col++)
			sequences[col].SetDirty(mustRecalcDependencies);
		base.MarkChanged(mustRecalcDependencies);
	}

	internal void SetRowsHidden(int rowBegin, int rowEnd, bool hidden)
	{
		int firstRow = this.FindHiddenBoundary(ref this.CellFlags, rowBegin, rowEnd, hidden, this.CellGrid.GetUnfrozenScrollRow());
		int lastRow = this.FindHiddenBoundary(ref this.CellFlags, rowBegin, rowEnd, hidden, this.CellGrid.GetLastPaneScrollRow());
		// As with columns, a last-pane position above the split edge is raised to that edge.
		if ((lastRow >= 0) && (lastRow < this.CellGrid.GetSplitRowEdge()))
			lastRow = this.CellGrid.GetSplitRowEdge();
		if ((rowBegin == 0) && (rowEnd == 1048575))
		{
			RowFlags extra = (RowFlags)(ushort)this.CellFlags.DefaultValue();
			if (hidden)
				extra |= RowFlags.ZeroHeight;
			else
				extra &= ~RowFlags.ZeroHeight;
			this.CellFlags.SetDefaultValue((ushort)extra);
		}
		// Only bit 8 is written for the range. Whole-sheet calls above also toggle ZeroHeight in
		// the default value.
		this.CellFlags.SetBits(rowBegin, rowEnd, 8, hidden);
		this.CellGrid.SetUnfrozenScrollRow(firstRow);
		this.CellGrid.SetLastPaneScrollRow(lastRow);
	}

	/// <summary>
	/// Returns a scroll position adjusted for a hide or unhide over [begin, end]; bit 8 marks
	/// hidden entries. Hiding when position is inside the range and not yet hidden moves it to
	/// end+1 and then past any hidden runs, stopping at MaxIndex. Unhiding when the entry just
	/// before position is hidden walks back over hidden runs, but never before begin. In every
	/// other case position comes back unchanged.
	/// </summary>
	private int FindHiddenBoundary(ref FlagArray array, int begin, int end, bool hidden, int position)
	{
		int runBegin, runEnd, value;
		if (hidden)
		{
			if (begin <= position && position <= end)
			{
				array.GetRun(position, out runBegin, out runEnd, out value);
				if ((value & 8) == 0)
				{
					position = end + 1;
					while (true)
					{
						if (position >= array.MaxIndex())
						{
							position = array.MaxIndex();
							break;
						}
						array.GetRun(position, out runBegin, out runEnd, out value);
						if ((value & 8) == 0)
							break;
						position = runEnd + 1;
					}
				}
			}
		}
		else if (begin < position && position <= end + 1)
		{
			array.GetRun(position - 1, out runBegin, out runEnd, out value);
			if ((value & 8) != 0)
			{
				position = runBegin;
				while (true)
				{
					if (position <= begin)
					{
						position = begin;
						break;
					}
					array.GetRun(position - 1, out runBegin, out runEnd, out value);
					if ((value & 8) == 0)
						break;
					position = runBegin;
				}
			}
		}
		return position;
	}

	internal void SetText(int row, int column, string text)
	{
		// The text is stored verbatim, with no apostrophe, formula or number detection.
		this.Workbook.ParserBuffer.SetText(text);
		this.SetIndexed(row, column, WorkbookContext2.TextTable().AddString(ref this.Workbook.ParserBuffer));
		this.SetColumnFlag(column, false);
	}

	internal void SetObjectValue(int row, int col, object value, out bool isIllegal, RangeImpl range)
	{
		isIllegal = false;
		// A span anchor cell ignores the value and leaves isIllegal false.
		if (this.IsSpanAnchor(row, col))
			return;

		if (value is double)
			base.SetNumberChecked(row, col, (double)value, true);
		else if (value is string)
		{
			string s = (string)value;
			// An empty string clears the cell unless the cell's number format is a text format, in
			// which case it is parsed and stored like any other string.
			if ((s.Length != 0) || this.GetCell(row, col).GetNumberFormat().IsTextFormat())
			{
				this.ParseAndSetText(row, col, s, this.Workbook.GetReferenceStyle(), out isIllegal, false);
				return;
			}
			this.ClearCell(row, col);
			return;
		}
		else if (value is int)
			base.SetNumber(row, col, (double)(int)value, true);
		else if (value is bool)
			this.SetBool(row, col, (bool)value);
		else if (value is DateTime)
		{
			double tempDouble = DateValue.FromTicks(((DateTime)value).Ticks, WorkbookContext2.Date1904);
			base.SetNumber(row, col, tempDouble, true);
			if (DateValue.IsInDateRange(tempDouble, WorkbookContext2.Date1904) && !this.GetCell(row, col).GetNumberFormat().HasDateFormat())
			{
				// The number format is chosen from the serial value: 45000 gives index 14, 45000.5
				// gives 22, and 0.25 (below 1) gives 21.
				bool isGreaterThanOrEqualToOne = tempDouble >= 1.0d, hasFractionalPart = (Math.Floor(tempDouble) != tempDouble);
				int numFormatIndex = 14;
				if (isGreaterThanOrEqualToOne)
				{
					if (hasFractionalPart)
						numFormatIndex = 22;
				}
				else
					numFormatIndex = 21;
				this.ApplyFormatRange(row, row, col, WorkbookContext2.NumberFormats().GetByIndex(numFormatIndex));
			}
		}
		else if ((value == null) || (value == DBNull.Value))
		{
			// Null and DBNull change the cell only when IsHidden reports true for it. Otherwise
			// the method returns with the cell untouched.
			if (this.IsHidden(row, col))
			{
				base.SetFormat(row, col, 1, true);
				range.RefreshAreas();
				this.SetColumnFlag(col, false);
			}
			return;
		}
		else if (value is ValueError)
			base.SetError(row, col, (ValueError)value);
		else if (value is decimal)
			base.SetNumberChecked(row, col, (double)(decimal)value, true);
		else if (value is long)
			base.SetNumber(row, col, (double)(long)value, true);
		else if (value is short)
			base.SetNumber(row, col, (double)(short)value, true);
		else if (value is float)
			base.SetNumberChecked(row, col, (double)(float)value, true);
		else if (value is char)
			this.SetCharacter(row, col, (char)value);
		else if (value is byte)
			base.SetNumber(row, col, (double)(byte)value, true);
		else if (value is BondFunctions.NumericResult)
		{
			BondFunctions.NumericResult v = (BondFunctions.NumericResult)value;
			switch (v.Kind())
			{
				case BondFunctions.OperandKind.Number2:
					base.SetNumber(row, col, v.Number, true);
					break;
				case BondFunctions.OperandKind.Text2:
					this.StoreText(row, col, ref v.Text);
					break;
				// An Invalid kind is stored as the result's boolean value, and every kind not
				// listed is stored as an error.
				case BondFunctions.OperandKind.Invalid:
					this.SetBool(row, col, v.GetBoolean());
					break;
				default:
					base.SetError(row, col, v.GetError());
					break;
			}
		}
		else if (value is object[,])
		{
			// Only element [0,0] of a two-dimensional array is used. The recursive call handles
			// column marking, hence the early return.
			this.SetObjectValue(row, col, ((object[,])value)[0, 0], out isIllegal, range);
			return;
		}
		else
			throw new ArgumentException(this.GetLocale().InvalidValueTypeMessage);
		this.SetColumnFlag(col, false);
	}

	/// <summary>
	/// Recomputes hidden state from outline levels, scanning runs forward from 0 or backward from
	/// MaxIndex. Returns true if any run changed, and returns false at once for level 0 or less.
	/// </summary>
	internal bool ExpandHiddenRuns(ref FlagArray array, int level, bool searchDown)
	{
		int previousLevel = 0;
		bool changed = false;
		if (level > 0)
		{
			this.InvalidateOutline();
			int position = 0;
			if (!searchDown)
				position = array.MaxIndex();
			while (true)
			{
				int runBegin, runEnd, value;
				array.GetRun(position, out runBegin, out runEnd, out value);
				// The low three bits hold the outline level minus one, so a stored 2 means level
				// 3. With level 2 requested, that run gets bit 8 set.
				int runLevel = (value & 7) + 1;
				int newValue = value;
				if (runLevel > 1)
				{
					if (runLevel > level)
						newValue |= 8;
					else
						newValue &= ~8;
				}
				// Where a run at or below the requested level follows a deeper run, bit 16 is set
				// when the level equals the request and cleared when it is lower. Only the single
				// boundary entry is changed, and the next step resumes beside it.
				if ((runLevel <= level) && (runLevel < previousLevel))
				{
					if (runLevel < level)
						newValue &= ~16;
					else
						newValue |= 16;
					runBegin = runEnd = position;
				}
				if (newValue != value)
				{
					// Mask ~24 limits the write to bits 8 and 16, so level bits and other flags
					// are kept.
					array.Apply(runBegin, runEnd, ~24, newValue & 24);
					changed = true;
				}
				if (searchDown)
				{
					position = runEnd + 1;
					if (position > array.MaxIndex())
						break;
				}
				else
				{
					position = runBegin - 1;
					if (position < 0)
						break;
				}
				previousLevel = runLevel;
			}
		}
		return changed;
	}
}
