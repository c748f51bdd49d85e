using System;
using System.Globalization;
using SpreadsheetGear;

/// <summary>
/// A reading position in part of a CharBuffer, with the locale that the text is written in. It
/// scans formulas, number formats, references and typed entries. Positions are 0-based indexes
/// into the buffer; the part read runs from start to end (exclusive). Copies share the buffer.
/// </summary>
internal struct FormatCursor
{
	internal enum ParseResult
	{
		Invalid = 0,
		ᜌ = Invalid,
		Integer = 1,
		Number = 2
	}

	private CodeMap map;

	private CharBuffer text;

	private int start;

	private int position;

	private int end;

	internal FormatCursor(CodeMap map, CharBuffer text) : this(map, text, 0, text.ᜆ())
	{
	}

	internal FormatCursor(CodeMap map, CharBuffer text, int start, int end)
	{
		this.map = map;
		this.text = text;
		this.start = start;
		position = start;
		this.end = end;
	}

	internal FormatCursor(CodeMap map, int capacity) : this(map, new CharBuffer(capacity), 0, 0)
	{
	}

	internal FormatCursor(ref FormatCursor other, int start, int end) : this(other.map, other.text, start, end)
	{
	}

	internal CodeMap ᜄ()
	{
		return map;
	}

	internal CodeMap GetCodeMap()
	{
		return map;
	}

	internal int ᜈ()
	{
		return position;
	}

	internal int Position()
	{
		return position;
	}

	internal int GetPosition()
	{
		return position;
	}

	internal void ᜂ(int value)
	{
		position = value;
	}

	internal void Seek(int value)
	{
		position = value;
	}

	internal void SetPosition(int value)
	{
		position = value;
	}

	internal int Length()
	{
		return end - start;
	}

	/// <summary>The end of the part (exclusive), a position in the buffer as ᜈ is.</summary>
	internal int ᜇ()
	{
		return end;
	}

	internal int ᜉ()
	{
		return end - position;
	}

	internal int Remaining()
	{
		return end - position;
	}

	internal bool ᜅ()
	{
		return position >= end;
	}

	internal bool AtEnd()
	{
		return position >= end;
	}

	internal bool IsAtEnd()
	{
		return position >= end;
	}

	internal bool IsEOF()
	{
		return position >= end;
	}

	/// <summary>Takes the list separator that joins another area to an address (A1,B2).</summary>
	internal bool HasNext()
	{
		return TryConsume(map.ListSeparator());
	}

	/// <summary>The character at the position, or '\0' past the end.</summary>
	internal char ᜆ()
	{
		return position < end ? text.ᜄ(position) : '\0';
	}

	internal char Current()
	{
		return ᜆ();
	}

	internal char Peek()
	{
		return ᜆ();
	}

	internal char PeekChar(int offset)
	{
		return ᜀ(offset);
	}

	internal char ᜀ(int offset)
	{
		int index = position + offset;
		return index >= position && index < end ? text.ᜄ(index) : '\0';
	}

	internal void ghn()
	{
		position++;
	}

	internal void Advance()
	{
		position++;
	}

	internal void MoveNext()
	{
		position++;
	}

	internal void Advance(int count)
	{
		position += count;
	}

	internal void ᜃ(int count)
	{
		position += count;
	}

	/// <summary>Leaves the cursor empty.</summary>
	internal void ghp()
	{
		start = position = end = 0;
	}

	internal string Substring(int index, int count)
	{
		return text.Substring(index, count);
	}

	/// <summary>The text from the reading position to the end of the part.</summary>
	public override string ToString()
	{
		return position < end ? text.Substring(position, end - position) : string.Empty;
	}

	/// <summary>Skips spaces and returns how many there were.</summary>
	internal int SkipSpaces()
	{
		int skipped = 0;
		while (position < end && IsBlank(text.ᜄ(position)))
		{
			position++;
			skipped++;
		}
		return skipped;
	}

	private static bool IsBlank(char c)
	{
		return c == ' ' || c == '\u00a0' || c == '\t' || c == '\r' || c == '\n';
	}

	internal void ghm()
	{
		SkipSpaces();
	}

	internal void SkipWhitespace()
	{
		SkipSpaces();
	}

	internal void SkipWhiteSpace()
	{
		SkipSpaces();
	}

	internal void SkipBlanks()
	{
		SkipSpaces();
	}

	internal void TrimStart()
	{
		SkipSpaces();
		start = position;
	}

	internal void TrimEnd()
	{
		while (end > position && IsBlank(text.ᜄ(end - 1)))
		{
			end--;
		}
	}

	internal bool TryConsume(char c)
	{
		if (position < end && text.ᜄ(position) == c)
		{
			position++;
			return true;
		}
		return false;
	}

	internal void Skip(char c)
	{
		TryConsume(c);
	}

	internal void TrySkip(char c)
	{
		TryConsume(c);
	}

	/// <summary>Takes c when it is next, in either case.</summary>
	internal bool ᜁ(char c)
	{
		if (position < end && map.ᜏ(text.ᜄ(position)) == map.ᜏ(c))
		{
			position++;
			return true;
		}
		return false;
	}

	/// <summary>Takes the word when the text goes on with it, in either case.</summary>
	internal bool ᜂ(string word)
	{
		if (end - position < word.Length)
		{
			return false;
		}
		for (int i = 0; i < word.Length; i++)
		{
			if (map.ᜏ(text.ᜄ(position + i)) != map.ᜏ(word[i]))
			{
				return false;
			}
		}
		position += word.Length;
		return true;
	}

	/// <summary>Takes the word as ᜂ does; an empty word begins no name, so nothing matches it.</summary>
	internal bool Matches(string word)
	{
		return word.Length != 0 && ᜂ(word);
	}

	internal bool ᜁ(ref CharBuffer name)
	{
		int length = name.ᜆ();
		if (end - position < length)
		{
			return false;
		}
		for (int i = 0; i < length; i++)
		{
			if (map.ᜏ(text.ᜄ(position + i)) != map.ᜏ(name.ᜄ(i)))
			{
				return false;
			}
		}
		position += length;
		return true;
	}

	internal bool Matches(ref CharBuffer name)
	{
		return ᜁ(ref name);
	}

	/// <summary>A hash of the rest of the text that ignores case, equal to CharBuffer.ᜐ of the same name.</summary>
	internal int ᜃ()
	{
		return HashUtil.HashCharsWeighted(text.Chars(), position + 1, end - position);
	}

	/// <summary>Skips the prefix that files put before the names of newer functions.</summary>
	internal void ᜋ()
	{
		int mark = position;
		if (!ᜂ("_xlfn.") && !ᜂ("_xlws."))
		{
			position = mark;
		}
	}

	/// <summary>The offset of c from the position, or -1.</summary>
	internal int ᜃ(char c)
	{
		for (int i = position; i < end; i++)
		{
			if (text.ᜄ(i) == c)
			{
				return i - position;
			}
		}
		return -1;
	}

	/// <summary>The offset of the close that matches an open already taken, or -1.</summary>
	internal int ᜀ(char open, char close)
	{
		int depth = 0;
		for (int i = position; i < end; i++)
		{
			char c = text.ᜄ(i);
			if (c == open)
			{
				depth++;
			}
			else if (c == close && depth-- == 0)
			{
				return i - position;
			}
		}
		return -1;
	}

	internal bool TrySkipBracketed()
	{
		if (ᜆ() != '[')
		{
			return false;
		}
		position++;
		int close = ᜀ('[', ']');
		if (close < 0)
		{
			position--;
			return false;
		}
		position += close + 1;
		return true;
	}

	/// <summary>The part of count characters from offset, as a cursor of its own.</summary>
	internal void ᜀ(out FormatCursor part, int offset, int count)
	{
		part = new FormatCursor(map, text, position + offset, position + offset + count);
	}

	/// <summary>The rest of the text as a cursor of its own.</summary>
	/// <summary>The count characters from start (positions in the buffer) as a text of their own.</summary>
	internal void ᜁ(out CharBuffer target, int start, int count)
	{
		target = new CharBuffer(count);
		target.ᜀ(ref text, start, count);
	}

	internal void ᜃ(out FormatCursor part)
	{
		part = new FormatCursor(map, text, position, end);
	}

	internal void ᜂ(ref CharBuffer target)
	{
		target.ᜇ();
		ᜀ(ref target);
	}

	internal void CopyTo(ref CharBuffer target)
	{
		ᜂ(ref target);
	}

	internal void ᜀ(ref CharBuffer target)
	{
		if (end > position)
		{
			target.ᜀ(ref text, position, end - position);
		}
	}

	/// <summary>Reads a sheet or book name without quotes.</summary>
	internal bool ᜁ(out FormatCursor part)
	{
		int first = position;
		if (position < end && CodeMap.ᜄ(text.ᜄ(position)))
		{
			position++;
			while (position < end && CodeMap.ᜃ(text.ᜄ(position)))
			{
				position++;
			}
		}
		part = new FormatCursor(map, text, first, position);
		return position > first;
	}

	/// <summary>Reads a name in single quotes (a doubled quote stands for one) or without them.</summary>
	internal bool ᜂ(out FormatCursor part)
	{
		if (ᜆ() != '\'')
		{
			return ᜁ(out part);
		}
		int mark = position++;
		CharBuffer unquoted = new CharBuffer(end - position);
		while (position < end)
		{
			char c = text.ᜄ(position++);
			if (c == '\'')
			{
				if (ᜆ() != '\'')
				{
					part = new FormatCursor(map, unquoted);
					return true;
				}
				position++;
			}
			unquoted.ᜃ(c);
		}
		position = mark;
		part = default(FormatCursor);
		return false;
	}

	/// <summary>Reads a defined name or function name.</summary>
	internal bool ᜀ(out FormatCursor part)
	{
		int first = position;
		if (position < end && (CodeMap.ᜄ(text.ᜄ(position)) || text.ᜄ(position) == '_'))
		{
			position++;
			while (position < end && (CodeMap.ᜃ(text.ᜄ(position)) || text.ᜄ(position) == '?'))
			{
				position++;
			}
		}
		part = new FormatCursor(map, text, first, position);
		return position > first;
	}

	/// <summary>True when all the text is a name that a reference or number cannot be mistaken for.</summary>
	internal bool IsIdentifier()
	{
		int mark = position;
		FormatCursor part;
		bool result = ᜀ(out part) && position == end;
		position = mark;
		if (result)
		{
			Cell cell;
			FormatCursor copy = this;
			result = !copy.ᜀ(0, 0, out cell, ReferenceStyle.A1) && !(copy = this).ᜀ(0, 0, out cell, ReferenceStyle.R1C1);
		}
		return result;
	}

	internal bool IsValidName(CalcEngine book)
	{
		if (ᜉ() == 0 || ᜉ() > 255)
		{
			return false;
		}
		bool value;
		FormatCursor copy = this;
		if (copy.TryParseBoolean(out value) && copy.AtEnd())
		{
			return false;
		}
		return IsIdentifier();
	}

	internal bool SkipSeparator()
	{
		SkipSpaces();
		if (TryConsume(map.ListSeparator()))
		{
			SkipSpaces();
			return true;
		}
		return false;
	}

	private bool IsNameChar(int index)
	{
		return index < end && CodeMap.ᜃ(text.ᜄ(index));
	}

	/// <summary>TRUE or FALSE as a whole word.</summary>
	internal bool TryParseBoolean(out bool value)
	{
		int mark = position;
		string trueText = map.BooleanText(true);
		string falseText = map.BooleanText(false);
		if (ᜂ(trueText) && !IsNameChar(position))
		{
			value = true;
			return true;
		}
		position = mark;
		if (ᜂ(falseText) && !IsNameChar(position))
		{
			value = false;
			return true;
		}
		position = mark;
		value = false;
		return false;
	}

	internal bool ParseBoolean(out bool value)
	{
		return TryParseBoolean(out value);
	}

	internal bool TryReadError(out ValueError error)
	{
		for (ValueError candidate = ValueError.Null; candidate <= ValueError.NA; candidate++)
		{
			if (ᜂ(map.ErrorText(candidate)))
			{
				error = candidate;
				return true;
			}
		}
		error = ValueError.None;
		return false;
	}

	internal bool TryParseError(out ValueError error)
	{
		return TryReadError(out error);
	}

	internal bool ᜀ(out ValueError error)
	{
		return TryReadError(out error);
	}

	/// <summary>A comparison operator: &lt;, &lt;=, &lt;&gt;, =, &gt; or &gt;=.</summary>
	internal bool ᜀ(ref BondFunctions.Criteria.CriteriaOperator op)
	{
		switch (ᜆ())
		{
		case '<':
			position++;
			if (TryConsume('='))
			{
				op = BondFunctions.Criteria.CriteriaOperator.LessEqual;
			}
			else if (TryConsume('>'))
			{
				op = BondFunctions.Criteria.CriteriaOperator.NotEqual;
			}
			else
			{
				op = BondFunctions.Criteria.CriteriaOperator.Less;
			}
			return true;
		case '>':
			position++;
			op = TryConsume('=') ? BondFunctions.Criteria.CriteriaOperator.GreaterEqual : BondFunctions.Criteria.CriteriaOperator.GreaterThan;
			return true;
		case '=':
			position++;
			op = BondFunctions.Criteria.CriteriaOperator.Equal;
			return true;
		}
		return false;
	}

	/// <summary>A whole number in decimal digits.</summary>
	internal bool ᜀ(out int value)
	{
		value = 0;
		int first = position;
		while (position < end && CodeMap.ᜇ(text.ᜄ(position)) && value < 100000000)
		{
			value = value * 10 + (text.ᜄ(position++) - '0');
		}
		return position > first;
	}

	/// <summary>A whole number in hexadecimal digits.</summary>
	internal bool ᜁ(out int value)
	{
		value = 0;
		int first = position;
		while (position < end && Uri.IsHexDigit(text.ᜄ(position)) && position - first < 8)
		{
			value = value << 4 | Convert.ToInt32(text.ᜄ(position++).ToString(), 16);
		}
		return position > first;
	}

	/// <summary>
	/// Reads digits, the locale's decimal sign and an exponent into invariant text; false without
	/// a digit. The position is left after what was read.
	/// </summary>
	private bool ReadDigits(System.Text.StringBuilder number, bool groups, ref bool grouped, ref bool fraction, ref bool exponent)
	{
		bool digits = false;
		int groupLength = -1;
		while (position < end)
		{
			char c = text.ᜄ(position);
			if (CodeMap.ᜇ(c))
			{
				number.Append(c);
				digits = true;
				if (groupLength >= 0)
				{
					groupLength++;
				}
			}
			else if (groups && !fraction && digits && map.ᜈ(c) && position + 1 < end && CodeMap.ᜇ(text.ᜄ(position + 1)))
			{
				if (groupLength >= 0 && groupLength != 3)
				{
					return false;
				}
				groupLength = 0;
				grouped = true;
			}
			else if (c == map.ᜇ() && !fraction)
			{
				if (groupLength >= 0 && groupLength != 3)
				{
					return false;
				}
				groupLength = -1;
				number.Append('.');
				fraction = true;
			}
			else
			{
				break;
			}
			position++;
		}
		if (groupLength >= 0 && groupLength != 3)
		{
			return false;
		}
		if (digits && (ᜆ() == 'E' || ᜆ() == 'e'))
		{
			int mark = position++;
			System.Text.StringBuilder power = new System.Text.StringBuilder("E");
			if (ᜆ() == '+' || ᜆ() == '-')
			{
				power.Append(text.ᜄ(position++));
			}
			int first = position;
			while (position < end && CodeMap.ᜇ(text.ᜄ(position)))
			{
				power.Append(text.ᜄ(position++));
			}
			if (position > first)
			{
				number.Append(power.ToString());
				exponent = true;
			}
			else
			{
				position = mark;
			}
		}
		return digits;
	}

	private static bool ToDouble(System.Text.StringBuilder number, out double value)
	{
		return double.TryParse(number.ToString(), NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out value) && value <= double.MaxValue;
	}

	/// <summary>A number as a formula writes it: digits, decimal sign, exponent; no sign.</summary>
	internal bool TryReadNumber(ref double value)
	{
		int mark = position;
		System.Text.StringBuilder number = new System.Text.StringBuilder();
		bool grouped = false, fraction = false, exponent = false;
		double result;
		if (ReadDigits(number, false, ref grouped, ref fraction, ref exponent) && ToDouble(number, out result))
		{
			value = result;
			return true;
		}
		position = mark;
		return false;
	}

	/// <summary>
	/// A signed number, as a condition or a validation value holds it. With allowPercent a
	/// trailing % divides by 100; without partial nothing but spaces may follow.
	/// </summary>
	internal ParseResult ParseNumber(ref double value, bool allowPercent, bool partial)
	{
		int mark = position;
		SkipSpaces();
		bool negative = TryConsume('-');
		if (!negative)
		{
			TryConsume('+');
		}
		System.Text.StringBuilder number = new System.Text.StringBuilder();
		bool grouped = false, fraction = false, exponent = false;
		double result;
		if (ReadDigits(number, false, ref grouped, ref fraction, ref exponent) && ToDouble(number, out result))
		{
			if (allowPercent && TryConsume('%'))
			{
				result /= 100.0;
			}
			int after = position;
			SkipSpaces();
			if (partial || position >= end)
			{
				if (partial)
				{
					position = after;
				}
				value = negative ? -result : result;
				return fraction || exponent || result > int.MaxValue ? ParseResult.Number : ParseResult.Integer;
			}
		}
		position = mark;
		return ParseResult.Invalid;
	}

	internal ParseResult ᜀ(ref double value, bool allowPercent, bool partial)
	{
		return ParseNumber(ref value, allowPercent, partial);
	}

	/// <summary>
	/// A number as it is typed in a cell: sign or parentheses, currency symbol, thousands
	/// separators, decimal sign, exponent, percent, and a fraction after a whole part ("1 1/2", or
	/// "1/2" too with allowFraction). formatIndex becomes the built-in format the text implies.
	/// Without partial only spaces may follow.
	/// </summary>
	internal bool TryParseNumber(ref double value, ref int formatIndex, bool allowFraction, bool partial)
	{
		int mark = position;
		string currency = map.ᜅ();
		SkipSpaces();
		bool negative = false, parenthesis = false, hasCurrency = false, percent = false;
		if (TryConsume('('))
		{
			parenthesis = negative = true;
		}
		if (currency.Length != 0 && ᜂ(currency))
		{
			hasCurrency = true;
			SkipSpaces();
		}
		if (!parenthesis)
		{
			negative = TryConsume('-');
			if (!negative)
			{
				TryConsume('+');
			}
		}
		if (!hasCurrency && currency.Length != 0 && ᜂ(currency))
		{
			hasCurrency = true;
		}
		System.Text.StringBuilder number = new System.Text.StringBuilder();
		bool grouped = false, fraction = false, exponent = false;
		double result;
		if (!ReadDigits(number, true, ref grouped, ref fraction, ref exponent) || !ToDouble(number, out result))
		{
			position = mark;
			return false;
		}
		int implied = -1;
		int fractionMark = position;
		if (!fraction && !exponent && !grouped)
		{
			double whole = result;
			bool mixed = SkipSpaces() > 0;
			int numerator, denominator;
			FormatCursor copy = this;
			if ((mixed || allowFraction) && copy.ᜀ(out numerator) && copy.TryConsume('/') && copy.ᜀ(out denominator) && denominator != 0)
			{
				this = copy;
				result = mixed ? whole + (double)numerator / denominator : (double)numerator / denominator;
				implied = denominator < 10 ? 12 : 13;
			}
			else
			{
				position = fractionMark;
			}
		}
		if (!hasCurrency && currency.Length != 0)
		{
			SkipSpaces();
			hasCurrency = ᜂ(currency);
		}
		if (TryConsume('%'))
		{
			percent = true;
			result /= 100.0;
		}
		if (parenthesis)
		{
			SkipSpaces();
			if (!TryConsume(')'))
			{
				position = mark;
				return false;
			}
		}
		int after = position;
		SkipSpaces();
		if (!partial && position < end)
		{
			position = mark;
			return false;
		}
		if (partial)
		{
			position = after;
		}
		if (hasCurrency)
		{
			implied = fraction ? 7 : 5;
		}
		else if (percent)
		{
			implied = fraction ? 10 : 9;
		}
		else if (exponent)
		{
			implied = 11;
		}
		else if (grouped)
		{
			implied = fraction ? 4 : 3;
		}
		if (implied >= 0)
		{
			formatIndex = implied;
		}
		value = negative ? -result : result;
		return true;
	}

	/// <summary>
	/// A date, a time, or a date and a time, as they are typed: 1/2/2024 in the order of the
	/// locale's short date, 2024-1-2, 2-Jan-2024, Jan 2 2024, 2-Jan, Jan-24, 13:45, 1:45:30 PM. The
	/// value is the day count in the workbook's date system plus the fraction of the day;
	/// formatIndex becomes the built-in date or time format the text implies. A missing year is
	/// defaultYear, or this year when that is negative.
	/// </summary>
	internal bool ParseDateTime(ref double value, ref int formatIndex, bool date1904, int defaultYear, bool partial)
	{
		int mark = position;
		SkipSpaces();
		int day = 0, month = 0, year = -1, format = -1;
		bool hasDate = ReadDate(ref day, ref month, ref year, ref format);
		if (!hasDate)
		{
			position = mark;
			SkipSpaces();
		}
		double time = 0.0;
		int timeFormat = -1;
		int beforeTime = position;
		if (!hasDate || SkipSpaces() > 0)
		{
			if (!ReadTime(ref time, ref timeFormat))
			{
				position = beforeTime;
			}
		}
		if (!hasDate && timeFormat < 0)
		{
			position = mark;
			return false;
		}
		int after = position;
		SkipSpaces();
		if (!partial && position < end)
		{
			position = mark;
			return false;
		}
		if (partial)
		{
			position = after;
		}
		double serial = 0.0;
		if (hasDate)
		{
			if (year < 0)
			{
				year = defaultYear >= 0 ? defaultYear : DateTime.Now.Year;
			}
			int days = DateValue.ToDayCount(year, month, day, date1904);
			if (days < 0)
			{
				position = mark;
				return false;
			}
			serial = days;
		}
		value = serial + time;
		formatIndex = hasDate ? (timeFormat >= 0 ? 22 : format) : timeFormat;
		return true;
	}

	internal bool TryParseDate(ref double value, ref int formatIndex, bool date1904, int defaultYear, bool partial)
	{
		return ParseDateTime(ref value, ref formatIndex, date1904, defaultYear, partial);
	}

	private int ReadMonthName()
	{
		DateTimeFormatInfo dates = map.ᜄ().DateTimeFormat;
		for (int pass = 0; pass < 2; pass++)
		{
			string[] names = pass == 0 ? dates.MonthNames : dates.AbbreviatedMonthNames;
			for (int i = 0; i < 12; i++)
			{
				int mark = position;
				if (names[i].Length != 0 && ᜂ(names[i]) && !IsNameChar(position))
				{
					return i + 1;
				}
				position = mark;
			}
		}
		return 0;
	}

	private bool ReadSeparator(bool allowSpace)
	{
		char c = ᜆ();
		if (c == '/' || c == '-' || c == '.' || c == ',')
		{
			position++;
			if (c == ',' || c == '.')
			{
				SkipSpaces();
			}
			return true;
		}
		return allowSpace && SkipSpaces() > 0;
	}

	private bool ReadDate(ref int day, ref int month, ref int year, ref int format)
	{
		int first, second, third;
		int firstLength = position;
		int monthName = ReadMonthName();
		if (monthName != 0)
		{
			if (!ReadSeparator(true) || !ᜀ(out second))
			{
				return false;
			}
			int mark = position;
			if (ReadSeparator(true) && ᜀ(out third))
			{
				month = monthName;
				day = second;
				year = third;
				format = 15;
				return true;
			}
			position = mark;
			month = monthName;
			if (second > 31)
			{
				year = second;
				day = 1;
				format = 17;
			}
			else
			{
				day = second;
				format = 16;
			}
			return true;
		}
		if (!ᜀ(out first))
		{
			return false;
		}
		firstLength = position - firstLength;
		if (ᜆ() == ':')
		{
			return false;
		}
		char separator = ᜆ();
		if (!ReadSeparator(true))
		{
			return false;
		}
		monthName = ReadMonthName();
		if (monthName != 0)
		{
			int mark = position;
			if (ReadSeparator(true) && ᜀ(out third))
			{
				day = first;
				month = monthName;
				year = third;
				format = 15;
				return true;
			}
			position = mark;
			month = monthName;
			if (first > 31)
			{
				year = first;
				day = 1;
				format = 17;
			}
			else
			{
				day = first;
				format = 16;
			}
			return true;
		}
		if (separator == ' ' || !ᜀ(out second) || ᜆ() == ':')
		{
			return false;
		}
		format = 14;
		int beforeThird = position;
		if (ᜆ() == separator && ReadSeparator(false) && ᜀ(out third))
		{
			string pattern = map.ᜄ().DateTimeFormat.ShortDatePattern.ToUpperInvariant();
			if (firstLength > 2 || pattern.IndexOf('Y') < pattern.IndexOf('M') && pattern.IndexOf('Y') < pattern.IndexOf('D'))
			{
				year = first;
				month = second;
				day = third;
			}
			else if (pattern.IndexOf('D') < pattern.IndexOf('M'))
			{
				day = first;
				month = second;
				year = third;
			}
			else
			{
				month = first;
				day = second;
				year = third;
			}
			return true;
		}
		position = beforeThird;
		string order = map.ᜄ().DateTimeFormat.ShortDatePattern.ToUpperInvariant();
		if (second > 31 || firstLength > 2)
		{
			if (firstLength > 2)
			{
				year = first;
				month = second;
			}
			else
			{
				month = first;
				year = second;
			}
			day = 1;
			format = 17;
		}
		else if (order.IndexOf('D') < order.IndexOf('M'))
		{
			day = first;
			month = second;
		}
		else
		{
			month = first;
			day = second;
		}
		return true;
	}

	private bool ReadTime(ref double time, ref int format)
	{
		int mark = position;
		int hours, minutes = 0, seconds = 0;
		double fraction = 0.0;
		if (!ᜀ(out hours))
		{
			return false;
		}
		bool hasMinutes = false, hasSeconds = false;
		if (TryConsume(':'))
		{
			if (!ᜀ(out minutes))
			{
				position = mark;
				return false;
			}
			hasMinutes = true;
			if (TryConsume(':'))
			{
				if (!ᜀ(out seconds))
				{
					position = mark;
					return false;
				}
				hasSeconds = true;
				if (ᜆ() == map.ᜇ() && CodeMap.ᜇ(ᜀ(1)))
				{
					position++;
					double scale = 0.1;
					while (position < end && CodeMap.ᜇ(text.ᜄ(position)))
					{
						fraction += (text.ᜄ(position++) - '0') * scale;
						scale /= 10.0;
					}
				}
			}
		}
		int beforeMarker = position;
		SkipSpaces();
		int marker = 0;
		DateTimeFormatInfo dates = map.ᜄ().DateTimeFormat;
		if (ᜂ("AM") || dates.AMDesignator.Length != 0 && ᜂ(dates.AMDesignator) || ᜂ("A"))
		{
			marker = 1;
		}
		else if (ᜂ("PM") || dates.PMDesignator.Length != 0 && ᜂ(dates.PMDesignator) || ᜂ("P"))
		{
			marker = 2;
		}
		if (marker != 0 && IsNameChar(position))
		{
			marker = 0;
		}
		if (marker == 0)
		{
			position = beforeMarker;
			if (!hasMinutes)
			{
				position = mark;
				return false;
			}
		}
		else
		{
			if (hours > 12 || hours == 0)
			{
				position = mark;
				return false;
			}
			hours = hours % 12 + (marker == 2 ? 12 : 0);
		}
		if (minutes > 59 || seconds > 59 || hours > 9999)
		{
			position = mark;
			return false;
		}
		time = (hours * 3600 + minutes * 60 + seconds + fraction) / 86400.0;
		format = marker != 0 ? (hasSeconds ? 19 : 18) : (hasSeconds ? 21 : 20);
		return true;
	}

	/// <summary>
	/// A cell reference in the given style. Relative parts of R1C1 are offsets from row and
	/// column. The cell keeps which parts are relative: Hidden for the row, Locked for the column.
	/// </summary>
	internal bool ᜀ(int row, int column, out Cell cell, ReferenceStyle style)
	{
		int mark = position;
		int cellRow, cellColumn;
		bool rowRelative, columnRelative;
		if (ReadCell(row, column, style, out cellRow, out rowRelative, out cellColumn, out columnRelative, true, true) && !IsNameChar(position) && ᜆ() != '(')
		{
			cell = new Cell(cellRow, cellColumn);
			cell.Hidden(rowRelative);
			cell.Locked(columnRelative);
			return true;
		}
		position = mark;
		cell = default(Cell);
		return false;
	}

	/// <summary>
	/// A range reference: a cell, two cells around the range operator, whole columns (A:B, C1:C2
	/// in R1C1) or whole rows (1:2, R1:R2). A single cell stays a point unless forceRange.
	/// </summary>
	internal bool ᜀ(int row, int column, out Range2 range, ReferenceStyle style, bool allowSpaces, bool forceRange)
	{
		int mark = position;
		range = default(Range2);
		int firstRow, firstColumn, lastRow, lastColumn;
		bool firstRowRelative, firstColumnRelative, lastRowRelative, lastColumnRelative;
		if (allowSpaces)
		{
			SkipSpaces();
		}
		int afterSpaces = position;
		if (ReadCell(row, column, style, out firstRow, out firstRowRelative, out firstColumn, out firstColumnRelative, true, true))
		{
			int afterFirst = position;
			if (TryConsume(map.gay) && ReadCell(row, column, style, out lastRow, out lastRowRelative, out lastColumn, out lastColumnRelative, true, true) && EndsReference())
			{
				range = MakeRange(firstRow, firstColumn, lastRow, lastColumn, firstRowRelative, firstColumnRelative, lastRowRelative, lastColumnRelative);
				return true;
			}
			position = afterFirst;
			if (EndsReference())
			{
				range = new Range2(firstRow, firstColumn);
				range.start.Hidden(firstRowRelative);
				range.start.Locked(firstColumnRelative);
				range.end = range.start;
				if (forceRange)
				{
					range.SetFlag(true);
				}
				return true;
			}
		}
		position = afterSpaces;
		if (ReadCell(row, column, style, out firstRow, out firstRowRelative, out firstColumn, out firstColumnRelative, false, true))
		{
			int afterFirst = position;
			if (TryConsume(map.gay) && ReadCell(row, column, style, out lastRow, out lastRowRelative, out lastColumn, out lastColumnRelative, false, true) && EndsReference())
			{
				range = MakeRange(0, firstColumn, RangeUtil.LastRow, lastColumn, false, firstColumnRelative, false, lastColumnRelative);
				return true;
			}
			position = afterFirst;
			if (style == ReferenceStyle.R1C1 && EndsReference())
			{
				range = MakeRange(0, firstColumn, RangeUtil.LastRow, firstColumn, false, firstColumnRelative, false, firstColumnRelative);
				return true;
			}
		}
		position = afterSpaces;
		if (ReadCell(row, column, style, out firstRow, out firstRowRelative, out firstColumn, out firstColumnRelative, true, false))
		{
			int afterFirst = position;
			if (TryConsume(map.gay) && ReadCell(row, column, style, out lastRow, out lastRowRelative, out lastColumn, out lastColumnRelative, true, false) && EndsReference())
			{
				range = MakeRange(firstRow, 0, lastRow, RangeUtil.LastColumn, firstRowRelative, false, lastRowRelative, false);
				return true;
			}
			position = afterFirst;
			if (style == ReferenceStyle.R1C1 && EndsReference())
			{
				range = MakeRange(firstRow, 0, firstRow, RangeUtil.LastColumn, firstRowRelative, false, firstRowRelative, false);
				return true;
			}
		}
		position = mark;
		return false;
	}

	private static Range2 MakeRange(int firstRow, int firstColumn, int lastRow, int lastColumn, bool firstRowRelative, bool firstColumnRelative, bool lastRowRelative, bool lastColumnRelative)
	{
		Range2 range = new Range2(firstRow, firstColumn, lastRow, lastColumn);
		range.SetFlag(true);
		range.start.Hidden(firstRowRelative);
		range.start.Locked(firstColumnRelative);
		range.end.Hidden(lastRowRelative);
		range.end.Locked(lastColumnRelative);
		range.Normalize();
		return range;
	}

	private bool EndsReference()
	{
		return !IsNameChar(position) && ᜆ() != '(' && ᜆ() != '!';
	}

	internal bool GetNextRange(int row, int column, out Range2 range, ReferenceStyle style, bool allowSpaces, bool forceRange)
	{
		return ᜀ(row, column, out range, style, allowSpaces, forceRange);
	}

	internal bool TryParseRange(int row, int column, out Range2 range, ReferenceStyle style, bool allowSpaces, bool forceRange)
	{
		return ᜀ(row, column, out range, style, allowSpaces, forceRange);
	}

	/// <summary>
	/// Reads the row part, the column part or both of a cell reference. In A1 a part is relative
	/// unless $ comes before it; in R1C1 a part is relative when it is missing or in brackets.
	/// </summary>
	private bool ReadCell(int baseRow, int baseColumn, ReferenceStyle style, out int row, out bool rowRelative, out int column, out bool columnRelative, bool wantRow, bool wantColumn)
	{
		row = column = 0;
		rowRelative = columnRelative = false;
		int mark = position;
		if (style == ReferenceStyle.A1)
		{
			if (wantColumn)
			{
				columnRelative = !TryConsume(map.iae);
				int letters = 0;
				while (position < end && letters < 4)
				{
					char c = map.ᜏ(text.ᜄ(position));
					if (c < 'A' || c > 'Z')
					{
						break;
					}
					column = column * 26 + (c - 'A' + 1);
					position++;
					letters++;
				}
				if (letters == 0 || column > 16384)
				{
					position = mark;
					return false;
				}
				column--;
			}
			if (wantRow)
			{
				rowRelative = !TryConsume(map.iae);
				int digits = position;
				if (!ᜀ(out row) || row < 1 || row > 1048576 || text.ᜄ(digits) == '0')
				{
					position = mark;
					return false;
				}
				row--;
			}
			return true;
		}
		if (wantRow)
		{
			if (!ᜁ(map.iah) || !ReadR1C1Part(baseRow, 1048576, out row, out rowRelative))
			{
				position = mark;
				return false;
			}
		}
		if (wantColumn)
		{
			if (!ᜁ(map.iaf) || !ReadR1C1Part(baseColumn, 16384, out column, out columnRelative))
			{
				position = mark;
				return false;
			}
		}
		return true;
	}

	private bool ReadR1C1Part(int origin, int count, out int value, out bool relative)
	{
		int number;
		if (TryConsume('['))
		{
			bool negative = TryConsume('-');
			if (!ᜀ(out number) || !TryConsume(']') || number >= count)
			{
				value = 0;
				relative = false;
				return false;
			}
			value = ((origin + (negative ? -number : number)) % count + count) % count;
			relative = true;
			return true;
		}
		if (ᜀ(out number))
		{
			relative = false;
			value = number - 1;
			return number >= 1 && number <= count;
		}
		value = origin;
		relative = true;
		return true;
	}

	/// <summary>True where a character may begin a reference that a name check has to look at.</summary>
	internal static bool ᜀ(char c)
	{
		return c == 'R' || c == 'r' || c == 'C' || c == 'c';
	}

	/// <summary>Carries ᜀ(char) along a name: true while it holds only R, C and digits.</summary>
	internal static bool ᜀ(char c, char previous, bool mayBeReference)
	{
		return mayBeReference && (ᜀ(c) || c >= '0' && c <= '9');
	}
}
