using System;
using System.Globalization;
using SpreadsheetGear;

/// <summary>
/// The locale of a workbook set as formulas and number formats see it: separators, reference
/// markers, error and boolean names, month and day names, case mapping and text comparison.
/// </summary>
internal sealed class CodeMap
{
	[Flags]
	internal enum EvalOptions
	{
		None = 0,
		MatchEmpty = 1,
		MatchCriteria = 2,
		HasWildcards = 4
	}

	private static readonly string[] ErrorNames = new string[] { "#NULL!", "#DIV/0!", "#VALUE!", "#REF!", "#NAME?", "#NUM!", "#N/A" };

	private static readonly string[] BuiltinFormats = new string[]
	{
		"General", "0", "0.00", "#,##0", "#,##0.00",
		"$#,##0_);($#,##0)", "$#,##0_);[Red]($#,##0)", "$#,##0.00_);($#,##0.00)", "$#,##0.00_);[Red]($#,##0.00)",
		"0%", "0.00%", "0.00E+00", "# ?/?", "# ??/??", null, "d-mmm-yy", "d-mmm", "mmm-yy",
		"h:mm AM/PM", "h:mm:ss AM/PM", "h:mm", "h:mm:ss", null,
		null, null, null, null, null, null, null, null, null, null, null, null, null, null,
		"#,##0_);(#,##0)", "#,##0_);[Red](#,##0)", "#,##0.00_);(#,##0.00)", "#,##0.00_);[Red](#,##0.00)",
		"_(* #,##0_);_(* (#,##0);_(* \"-\"_);_(@_)", "_($* #,##0_);_($* (#,##0);_($* \"-\"_);_(@_)",
		"_(* #,##0.00_);_(* (#,##0.00);_(* \"-\"??_);_(@_)", "_($* #,##0.00_);_($* (#,##0.00);_($* \"-\"??_);_(@_)",
		"mm:ss", "[h]:mm:ss", "mm:ss.0", "##0.0E+0", "@"
	};

	private static CodeMap invariantMap;

	private readonly CultureInfo culture;

	private readonly CompareInfo compare;

	private readonly TextInfo text;

	private readonly char decimalSeparator;

	private readonly char groupSeparator;

	private readonly char listSeparator;

	private readonly char arrayColumnSeparator;

	private readonly string currencySymbol;

	internal readonly char iae = '$';

	internal readonly char iah = 'R';

	internal readonly char iaf = 'C';

	internal readonly char iag = ':';

	internal readonly char iai = '!';

	internal readonly char gay = ':';

	internal readonly char gba = '!';

	internal CodeMap(int localeId) : this(CultureInfo.GetCultureInfo(localeId), false)
	{
	}

	private CodeMap(CultureInfo culture, bool invariant)
	{
		this.culture = culture;
		compare = culture.CompareInfo;
		text = culture.TextInfo;
		NumberFormatInfo numbers = culture.NumberFormat;
		if (invariant)
		{
			decimalSeparator = '.';
			groupSeparator = ',';
			listSeparator = ',';
			currencySymbol = "$";
		}
		else
		{
			decimalSeparator = numbers.NumberDecimalSeparator.Length == 1 ? numbers.NumberDecimalSeparator[0] : '.';
			groupSeparator = numbers.NumberGroupSeparator.Length == 1 ? numbers.NumberGroupSeparator[0] : ',';
			listSeparator = culture.TextInfo.ListSeparator.Length == 1 ? culture.TextInfo.ListSeparator[0] : ',';
			if (listSeparator == decimalSeparator || listSeparator == groupSeparator)
			{
				listSeparator = decimalSeparator == ',' ? ';' : ',';
			}
			currencySymbol = numbers.CurrencySymbol;
		}
		arrayColumnSeparator = listSeparator == ',' ? ',' : '.';
	}

	/// <summary>The map of the current culture, which a workbook set takes when none is given.</summary>
	internal static CodeMap hzx
	{
		get { return new CodeMap(CultureInfo.CurrentCulture, false); }
	}

	/// <summary>The culture-independent map that files and hashes use.</summary>
	internal static CodeMap ᝠ
	{
		get
		{
			if (invariantMap == null)
			{
				invariantMap = new CodeMap(CultureInfo.InvariantCulture, true);
			}
			return invariantMap;
		}
	}

	internal static CodeMap WriteFormatCode(CultureInfo culture)
	{
		return new CodeMap(culture, false);
	}

	internal CultureInfo ᜄ()
	{
		return culture;
	}

	internal int ᜈ()
	{
		return culture.LCID;
	}

	internal char ᜇ()
	{
		return decimalSeparator;
	}

	internal char ᜊ()
	{
		return groupSeparator;
	}

	internal char UpperCase()
	{
		return groupSeparator;
	}

	/// <summary>True for the thousands separator, and for a plain space where that is a no-break space.</summary>
	internal bool ᜈ(char c)
	{
		return c == groupSeparator || groupSeparator == '\u00a0' && c == ' ';
	}

	internal string ᜅ()
	{
		return currencySymbol;
	}

	internal char ListSeparator()
	{
		return listSeparator;
	}

	internal string ᜌ()
	{
		return listSeparator.ToString();
	}

	internal char ColumnSeparator()
	{
		return arrayColumnSeparator;
	}

	internal char ArrayColumnSeparator()
	{
		return arrayColumnSeparator;
	}

	internal char RowSeparator()
	{
		return ';';
	}

	internal char ArrayRowSeparator()
	{
		return ';';
	}

	internal char SecondarySeparator()
	{
		return ';';
	}

	internal char ᜏ(char c)
	{
		return text.ToUpper(c);
	}

	internal char ToUpper(char c)
	{
		return text.ToUpper(c);
	}

	internal char ᜐ(char c)
	{
		return text.ToLower(c);
	}

	/// <summary>True where an unquoted sheet or book name may begin.</summary>
	internal static bool ᜄ(char c)
	{
		return char.IsLetter(c) || c == '_' || c == '\\';
	}

	internal static bool ᜇ(char c)
	{
		return c >= '0' && c <= '9';
	}

	/// <summary>True where an unquoted sheet or book name may go on.</summary>
	internal static bool ᜃ(char c)
	{
		return char.IsLetterOrDigit(c) || c == '_' || c == '.' || c == '\\';
	}

	/// <summary>The name of month 1 to 12.</summary>
	internal string ᜃ(int month)
	{
		return culture.DateTimeFormat.MonthNames[month - 1];
	}

	internal string ᜅ(int month)
	{
		return culture.DateTimeFormat.AbbreviatedMonthNames[month - 1];
	}

	/// <summary>The name of day 1 (Sunday) to 7.</summary>
	internal string ᜂ(int day)
	{
		return culture.DateTimeFormat.DayNames[day - 1];
	}

	internal string ᜄ(int day)
	{
		return culture.DateTimeFormat.AbbreviatedDayNames[day - 1];
	}

	internal string WriteFormatCode(ValueError error)
	{
		return ErrorNames[(int)error - 1];
	}

	internal string ᜀ(ValueError error)
	{
		return ErrorNames[(int)error - 1];
	}

	internal string ErrorText(ValueError error)
	{
		return ErrorNames[(int)error - 1];
	}

	internal string GetErrorName(ValueError error)
	{
		return ErrorNames[(int)error - 1];
	}

	internal string ᜀ(bool value)
	{
		return value ? "TRUE" : "FALSE";
	}

	internal string BooleanText(bool value)
	{
		return value ? "TRUE" : "FALSE";
	}

	internal string InvalidReference
	{
		get { return "Invalid reference."; }
	}

	internal string InvalidValueTypeMessage
	{
		get { return "Invalid value type."; }
	}

	internal string NeitherRowNorColumn
	{
		get { return "The range is neither a whole row nor a whole column."; }
	}

	internal string SheetProtectedMessage
	{
		get { return "The sheet is protected."; }
	}

	internal string InvalidCellRange
	{
		get { return "The cell is outside the sheet."; }
	}

	/// <summary>The built-in name of a sheet's autofilter range.</summary>
	internal string FilterDatabaseName
	{
		get { return "_FilterDatabase"; }
	}

	internal string ProtectedCellMessage
	{
		get { return "The cell is on a protected sheet and cannot be changed."; }
	}

	internal string GetErrorText(ValueError error)
	{
		return ErrorText(error);
	}

	/// <summary>The built-in name of a sheet's print area.</summary>
	internal string PrintAreaName
	{
		get { return "Print_Area"; }
	}

	/// <summary>The built-in name of a sheet's print titles.</summary>
	internal string PrintTitlesName
	{
		get { return "Print_Titles"; }
	}

	/// <summary>A code letter of a page header or footer (after '&amp;') as the layout matches it: in capitals.</summary>
	internal char MapCode(char code)
	{
		return this.text.ToUpper(code);
	}

	/// <summary>Number format texts are the same when they differ in case only.</summary>
	internal static bool ᜀ(string a, string b)
	{
		return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
	}

	/// <summary>Adds the day and month names as the lists a fill series runs through.</summary>
	internal void WriteFormatCode(CalcEngine engine)
	{
		DateTimeFormatInfo dates = culture.DateTimeFormat;
		engine.AddCustomListItems(new object[]
		{
			dates.AbbreviatedDayNames, dates.DayNames,
			Array.FindAll(dates.AbbreviatedMonthNames, name => name.Length != 0),
			Array.FindAll(dates.MonthNames, name => name.Length != 0)
		});
	}

	internal bool WriteFormatCode(ref CharBuffer text, string name)
	{
		return text.ᜆ() == name.Length && compare.Compare(text.ToString(), name, CompareOptions.IgnoreCase) == 0;
	}

	/// <summary>Writes built-in number format index in this locale's separators, currency and dates.</summary>
	internal void WriteFormatCode(ref CharBuffer text, int index)
	{
		string format;
		DateTimeFormatInfo dates = culture.DateTimeFormat;
		if (index == 14)
		{
			format = DateFormat(dates.ShortDatePattern);
		}
		else if (index == 22)
		{
			format = DateFormat(dates.ShortDatePattern) + " h:mm";
		}
		else if (Attach(index))
		{
			format = BuiltinFormats[index];
		}
		else
		{
			format = "General";
		}
		text.ᜇ();
		for (int i = 0; i < format.Length; i++)
		{
			char c = format[i];
			bool number = index < 14 || index >= 37 && index <= 44 || index == 48;
			if (c == '.' && number)
			{
				text.ᜃ(decimalSeparator);
			}
			else if (c == ',' && number)
			{
				text.ᜃ(groupSeparator);
			}
			else if (c == '$' && number)
			{
				if (currencySymbol.Length == 1)
				{
					text.ᜃ(currencySymbol[0]);
				}
				else
				{
					text.ᜃ('"');
					text.ᜄ(currencySymbol);
					text.ᜃ('"');
				}
			}
			else
			{
				text.ᜃ(c);
			}
		}
	}

	private static string DateFormat(string pattern)
	{
		char[] converted = pattern.ToLowerInvariant().ToCharArray();
		return new string(converted).Replace("'", "\"");
	}

	/// <summary>True for the ids of the built-in number formats.</summary>
	internal bool Attach(int index)
	{
		return index >= 0 && index < BuiltinFormats.Length && (BuiltinFormats[index] != null || index == 14 || index == 22);
	}

	/// <summary>Writes the name of the General format.</summary>
	internal void ᜀ(ref CharBuffer text)
	{
		text.ᜄ("General");
	}

	/// <summary>True for a character that a number format shows as it is, without quotes.</summary>
	internal bool ᜉ(char c)
	{
		return "$-+/():!^&'~{}<>= ".IndexOf(c) >= 0 || currencySymbol.Length == 1 && c == currencySymbol[0];
	}

	internal void SetDefaultNumberFormat(ref CharBuffer text)
	{
		WriteFormatCode(ref text, 0);
	}

	private string Text(ref CharBuffer buffer)
	{
		return buffer.ToString();
	}

	internal int Compare(ref CharBuffer a, ref CharBuffer b)
	{
		return Math.Sign(compare.Compare(Text(ref a), Text(ref b), CompareOptions.IgnoreCase));
	}

	/// <summary>Texts in the language's order, capitals and small letters told apart.</summary>
	internal int CompareCaseSensitive(ref CharBuffer a, ref CharBuffer b)
	{
		return Math.Sign(compare.Compare(Text(ref a), Text(ref b), CompareOptions.None));
	}

	internal int CompareIgnoreCase(ref CharBuffer a, ref CharBuffer b)
	{
		return Compare(ref a, ref b);
	}

	internal bool TextEquals(ref CharBuffer a, string b)
	{
		return compare.Compare(Text(ref a), b, CompareOptions.IgnoreCase) == 0;
	}

	/// <summary>
	/// Where pattern (from patternStart) is first found in text at or after start: its first
	/// index, or -1. * stands for any run of characters (as long as it can be), ? for one, ~
	/// takes the next as it is. end is where the match stops.
	/// </summary>
	internal int IndexOf(ref CharBuffer text, int start, out int end, ref CharBuffer pattern, int patternStart, bool caseSensitive)
	{
		for (int i = Math.Max(start, 0); i <= text.Length(); i++)
		{
			end = MatchAt(ref text, i, ref pattern, patternStart, caseSensitive);
			if (end >= 0)
			{
				return i;
			}
		}
		end = -1;
		return -1;
	}

	private int MatchAt(ref CharBuffer text, int v, ref CharBuffer pattern, int p, bool caseSensitive)
	{
		while (p < pattern.Length())
		{
			char wanted = pattern.CharAt(p);
			if (wanted == '*')
			{
				for (int last = text.Length(); last >= v; last--)
				{
					int end = MatchAt(ref text, last, ref pattern, p + 1, caseSensitive);
					if (end >= 0)
					{
						return end;
					}
				}
				return -1;
			}
			if (v >= text.Length())
			{
				return -1;
			}
			if (wanted == '~' && p + 1 < pattern.Length())
			{
				wanted = pattern.CharAt(++p);
			}
			else if (wanted == '?')
			{
				p++;
				v++;
				continue;
			}
			char c = text.CharAt(v);
			if (c != wanted && (caseSensitive || !SameLetter(c, wanted)))
			{
				return -1;
			}
			p++;
			v++;
		}
		return v;
	}

	internal int CompareText(ref CharBuffer a, ref CharBuffer b)
	{
		return Compare(ref a, ref b);
	}

	internal int CompareNames(ref CharBuffer a, ref CharBuffer b)
	{
		return Compare(ref a, ref b);
	}

	internal bool NamesEqual(ref CharBuffer a, ref CharBuffer b)
	{
		return a.ᜆ() == b.ᜆ() && Compare(ref a, ref b) == 0;
	}

	internal bool EqualsCompact(ref CharBuffer text, byte[] bytes, int offset)
	{
		int length = text.ᜆ();
		for (int i = 0; i < length; i++)
		{
			if (!SameLetter(text.ᜄ(i), (char)bytes[offset + i]))
			{
				return false;
			}
		}
		return true;
	}

	internal bool EqualsWide(ref CharBuffer text, byte[] bytes, int offset)
	{
		int length = text.ᜆ();
		for (int i = 0; i < length; i++)
		{
			if (!SameLetter(text.ᜄ(i), (char)(bytes[offset + i * 2] | (bytes[offset + i * 2 + 1] << 8))))
			{
				return false;
			}
		}
		return true;
	}

	private bool SameLetter(char a, char b)
	{
		return a == b || text.ToUpper(a) == text.ToUpper(b);
	}

	/// <summary>
	/// Marks criteria text that holds * or ? as a pattern; text without them loses the ~ that
	/// escapes them, so that it is compared as it reads.
	/// </summary>
	internal static void PrepareCriteria(ref CharBuffer criteria, ref EvalOptions options)
	{
		if ((options & EvalOptions.MatchCriteria) == 0)
		{
			return;
		}
		int length = criteria.ᜆ();
		for (int i = 0; i < length; i++)
		{
			char c = criteria.ᜄ(i);
			if (c == '~')
			{
				i++;
			}
			else if (c == '*' || c == '?')
			{
				options |= EvalOptions.HasWildcards;
				return;
			}
		}
		for (int i = 0; i < criteria.ᜆ() - 1; i++)
		{
			char next = criteria.ᜄ(i + 1);
			if (criteria.ᜄ(i) == '~' && (next == '*' || next == '?' || next == '~'))
			{
				criteria.ᜉ(i);
			}
		}
	}

	internal bool Matches(ref CharBuffer pattern, ref CharBuffer value, EvalOptions options)
	{
		if ((options & EvalOptions.HasWildcards) == 0)
		{
			return NamesEqual(ref pattern, ref value);
		}
		char[] chars = value.Chars();
		return Match(pattern.Chars(), 1, pattern.ᜆ() + 1, null, chars, 1, 1, value.ᜆ() + 1, false);
	}

	internal bool MatchText(ref CharBuffer pattern, ref CharBuffer value, EvalOptions options)
	{
		return Matches(ref pattern, ref value, options);
	}

	internal bool Matches(ValueRecorder recorder, ref CharBuffer pattern, ref Worksheet2.TextSegment segment, EvalOptions options)
	{
		return MatchesPattern(pattern.Chars(), 1, pattern.ᜆ() + 1, recorder.Bytes(), segment.offset, 0, segment.Length(), options, segment.isCompact);
	}

	/// <summary>
	/// Matches pattern[patternStart, patternEnd) against the text stored in bytes from offset,
	/// characters valueStart to valueEnd, one byte or two a character. With HasWildcards, *
	/// stands for any run, ? for any character, and ~ makes the next character plain.
	/// </summary>
	internal bool MatchesPattern(char[] pattern, int patternStart, int patternEnd, byte[] bytes, int offset, int valueStart, int valueEnd, EvalOptions options, bool compact)
	{
		if ((options & EvalOptions.HasWildcards) == 0)
		{
			if (patternEnd - patternStart != valueEnd - valueStart)
			{
				return false;
			}
			for (int i = 0; i < valueEnd - valueStart; i++)
			{
				if (!SameLetter(pattern[patternStart + i], StoredChar(bytes, offset, valueStart + i, compact)))
				{
					return false;
				}
			}
			return true;
		}
		return Match(pattern, patternStart, patternEnd, bytes, null, offset, valueStart, valueEnd, compact);
	}

	private static char StoredChar(byte[] bytes, int offset, int index, bool compact)
	{
		if (compact)
		{
			return (char)bytes[offset + index];
		}
		return (char)(bytes[offset + index * 2] | (bytes[offset + index * 2 + 1] << 8));
	}

	private bool Match(char[] pattern, int p, int patternEnd, byte[] bytes, char[] chars, int offset, int v, int valueEnd, bool compact)
	{
		int starPattern = -1;
		int starValue = 0;
		while (v < valueEnd)
		{
			char c = chars != null ? chars[v] : StoredChar(bytes, offset, v, compact);
			if (p < patternEnd && pattern[p] == '*')
			{
				starPattern = ++p;
				starValue = v;
				continue;
			}
			if (p < patternEnd)
			{
				char wanted = pattern[p];
				int width = 1;
				if (wanted == '~' && p + 1 < patternEnd)
				{
					wanted = pattern[p + 1];
					width = 2;
				}
				else if (wanted == '?')
				{
					p++;
					v++;
					continue;
				}
				if (SameLetter(wanted, c))
				{
					p += width;
					v++;
					continue;
				}
			}
			if (starPattern < 0)
			{
				return false;
			}
			p = starPattern;
			v = ++starValue;
		}
		while (p < patternEnd && pattern[p] == '*')
		{
			p++;
		}
		return p == patternEnd;
	}
}
