using System;
using System.Globalization;
using System.Text;
using System.Xml;
using SpreadsheetGear;

/// <summary>
/// The text buffer used by the formula engine, number formats and files. Characters are 1-based:
/// index 0 of the array holds '\0' and the text fills positions 1 through Length, so a position
/// one before the start reads as '\0'. Copies of the struct share the array until one grows it.
/// </summary>
internal partial struct CharBuffer
{
	internal struct NumberSection
	{
		private int position;

		private FontSpec font;

		internal NumberSection(int position, FontSpec font)
		{
			this.position = position;
			this.font = font;
		}

		internal int Position()
		{
			return position;
		}

		internal FontSpec Font()
		{
			return font;
		}

		internal int ᜁ()
		{
			return position;
		}

		internal int GetPosition()
		{
			return position;
		}

		internal FontSpec GetFontSpec()
		{
			return font;
		}

		internal FontSpec Target()
		{
			return font;
		}

		internal static class SectionComparer
		{
			internal static int GetHash(NumberSection[] sections)
			{
				int hash = sections.Length;
				for (int i = 0; i < sections.Length; i++)
				{
					hash = HashUtil.CombineThree(hash, sections[i].position, (object)sections[i].font == null ? 0 : sections[i].font.GetHashCode());
				}
				return hash;
			}

			internal static bool AreEqual(NumberSection[] a, NumberSection[] b)
			{
				if (a == b)
				{
					return true;
				}
				if (a == null || b == null || a.Length != b.Length)
				{
					return false;
				}
				for (int i = 0; i < a.Length; i++)
				{
					if (a[i].position != b[i].position || (object)a[i].font != (object)b[i].font)
					{
						return false;
					}
				}
				return true;
			}
		}
	}

	/// <summary>
	/// Positions saved in a buffer so that text appended after them can be dropped again.
	/// </summary>
	internal struct BufferMark
	{
		private int[] marks;

		private int count;

		internal void ᜁ(int capacity)
		{
			marks = new int[capacity];
			count = 0;
		}
	}

	internal static CharBuffer EmptyText = new CharBuffer(0);

	private char[] chars;

	private int length;

	internal CharBuffer(int capacity)
	{
		chars = new char[capacity + 1];
		length = 0;
	}

	internal CharBuffer(string text)
	{
		chars = new char[text.Length + 1];
		text.CopyTo(0, chars, 1, text.Length);
		length = text.Length;
	}

	internal CharBuffer(ref CharBuffer other)
	{
		chars = new char[other.length + 1];
		Array.Copy(other.chars, 1, chars, 1, other.length);
		length = other.length;
	}

	/// <summary>The first count characters of other.</summary>
	internal CharBuffer(ref CharBuffer other, int count)
	{
		chars = new char[count + 1];
		Array.Copy(other.chars, 1, chars, 1, count);
		length = count;
	}

	internal static CharBuffer ggh
	{
		get { return new CharBuffer(16); }
	}

	internal static CharBuffer Empty
	{
		get { return new CharBuffer(0); }
	}

	internal bool IsValid()
	{
		return chars != null;
	}

	internal int ᜆ()
	{
		return length;
	}

	internal int Length()
	{
		return length;
	}

	internal int GetLength()
	{
		return length;
	}

	internal bool ᜄ()
	{
		return length == 0;
	}

	internal bool IsEmpty()
	{
		return length == 0;
	}

	internal char[] Chars()
	{
		return chars;
	}

	internal char[] ᜂ()
	{
		return chars;
	}

	private void Reserve(int size)
	{
		if (chars == null)
		{
			chars = new char[Math.Max(size, 15) + 1];
		}
		else if (size + 1 > chars.Length)
		{
			char[] grown = new char[Math.Max(size + 1, chars.Length * 2)];
			Array.Copy(chars, grown, length + 1);
			chars = grown;
		}
	}

	/// <summary>Sets the length; characters past the old length keep what the array held.</summary>
	internal void ᜅ(int newLength)
	{
		Reserve(newLength);
		length = newLength;
	}

	internal void SetLength(int newLength)
	{
		ᜅ(newLength);
	}

	internal void KeepLeft(int count)
	{
		ᜅ(count);
	}

	internal void SetText(int newLength)
	{
		ᜅ(newLength);
	}

	internal void ᜇ()
	{
		length = 0;
	}

	internal void Clear()
	{
		length = 0;
	}

	internal void ᜊ(int count)
	{
		for (int i = 1; i <= count; i++)
		{
			chars[i] = '0';
		}
	}

	internal char ᜄ(int index)
	{
		return chars[index + 1];
	}

	internal char CharAt(int index)
	{
		return chars[index + 1];
	}

	internal char GetChar(int index)
	{
		return chars[index + 1];
	}

	internal void ᜀ(int index, char c)
	{
		chars[index + 1] = c;
	}

	internal void SetChar(int index, char c)
	{
		chars[index + 1] = c;
	}

	internal void ᜃ(char c)
	{
		Reserve(length + 1);
		chars[++length] = c;
	}

	internal void ᜄ(char c)
	{
		ᜃ(c);
	}

	internal void Append(char c)
	{
		ᜃ(c);
	}

	internal void AppendChar(char c)
	{
		ᜃ(c);
	}

	internal void ᜀ(char c, int count)
	{
		if (count <= 0)
		{
			return;
		}
		Reserve(length + count);
		for (int i = 0; i < count; i++)
		{
			chars[++length] = c;
		}
	}

	internal void ᜄ(string text)
	{
		ᜁ(text, 0, text.Length);
	}

	internal void Append(string text)
	{
		ᜁ(text, 0, text.Length);
	}

	internal void AppendString(string text)
	{
		ᜁ(text, 0, text.Length);
	}

	internal void ᜁ(string text, int start, int count)
	{
		Reserve(length + count);
		text.CopyTo(start, chars, length + 1, count);
		length += count;
	}

	internal void ᜁ(ref CharBuffer other)
	{
		ᜀ(ref other, 0, other.length);
	}

	internal void Append(ref CharBuffer other)
	{
		ᜀ(ref other, 0, other.length);
	}

	internal void AppendBuffer(ref CharBuffer other)
	{
		ᜀ(ref other, 0, other.length);
	}

	internal void ᜀ(ref CharBuffer other, int start, int count)
	{
		Reserve(length + count);
		Array.Copy(other.chars, start + 1, chars, length + 1, count);
		length += count;
	}

	internal void AppendFrom(ref CharBuffer other, int start, int count)
	{
		ᜀ(ref other, start, count);
	}

	/// <summary>Appends text as a formula shows a text constant: in double quotes, a quote inside doubled.</summary>
	internal void ᜀ(ref CharBuffer text)
	{
		int start = length;
		ᜀ(ref text, 0, text.length);
		ᜀ(start, text.length, '"');
	}

	/// <summary>Appends the decimal digits of a whole number.</summary>
	internal void ᜆ(int value)
	{
		ᜀ((long)value);
	}

	internal void Append(int value)
	{
		ᜀ((long)value);
	}

	internal void AppendNumber(int value)
	{
		ᜀ((long)value);
	}

	internal void ᜀ(long value)
	{
		ᜄ(value.ToString(CultureInfo.InvariantCulture));
	}

	/// <summary>Appends a number that holds no fraction, with all its integer digits.</summary>
	internal void ᜁ(double value)
	{
		ᜄ(Math.Floor(value).ToString("0", CultureInfo.InvariantCulture));
	}

	/// <summary>Appends a number as it is written to a file: invariant and round-trip exact.</summary>
	internal void ᜀ(double value)
	{
		ᜄ(value.ToString("R", CultureInfo.InvariantCulture));
	}

	/// <summary>Appends a number as formula text: up to 15 significant digits, the map's decimal sign.</summary>
	internal void ᜀ(double value, CodeMap map)
	{
		AppendNumber(value, 15, map);
	}

	internal void AppendNumber(double value, CodeMap map)
	{
		AppendNumber(value, 15, map);
	}

	internal void AppendNumber(double value, int digits, CodeMap map)
	{
		string text = value.ToString("G" + digits, CultureInfo.InvariantCulture);
		int e = text.IndexOf('E');
		if (e >= 0)
		{
			string exponent = text.Substring(e + 2).TrimStart('0');
			text = text.Substring(0, e + 2) + (exponent.Length < 2 ? exponent.PadLeft(2, '0') : exponent);
		}
		AppendWithDecimal(text, map);
	}

	/// <summary>
	/// Appends a number in the General format of a cell that shows at most width characters: as
	/// many significant digits as fit (at most 15), else scientific notation.
	/// </summary>
	internal void ᜁ(double value, int width, CodeMap map)
	{
		if (value == 0.0)
		{
			ᜃ('0');
			return;
		}
		double magnitude = Math.Abs(value);
		int room = Math.Max(width, 6) - (value < 0.0 ? 1 : 0);
		int exponent = (int)Math.Floor(Math.Log10(magnitude));
		string text = null;
		if (exponent >= 0 ? exponent < room : exponent >= -4 && room + exponent >= 2)
		{
			int decimals = Math.Max(0, Math.Min(room - Math.Max(exponent, 0) - 2, 14 - exponent));
			text = Math.Round(magnitude, Math.Min(decimals, 15)).ToString("F" + Math.Min(decimals, 15), CultureInfo.InvariantCulture);
			if (text.IndexOf('.') >= 0)
			{
				text = text.TrimEnd('0').TrimEnd('.');
			}
			if (text.Length > room || text == "0")
			{
				text = null;
			}
		}
		if (text == null)
		{
			int digits = Math.Max(1, Math.Min(room - 5 - (Math.Abs(exponent) >= 100 ? 1 : 0), 15));
			text = magnitude.ToString((digits > 1 ? "0." + new string('#', digits - 1) : "0") + "E+00", CultureInfo.InvariantCulture);
		}
		if (value < 0.0)
		{
			ᜃ('-');
		}
		AppendWithDecimal(text, map);
	}

	private void AppendWithDecimal(string text, CodeMap map)
	{
		for (int i = 0; i < text.Length; i++)
		{
			ᜃ(text[i] == '.' ? map.ᜇ() : text[i]);
		}
	}

	/// <summary>Appends a number as upper case hexadecimal digits.</summary>
	internal void ᜇ(int value)
	{
		ᜄ(value.ToString("X", CultureInfo.InvariantCulture));
	}

	/// <summary>Inserts count copies of c at index.</summary>
	internal void ᜀ(int index, char c, int count)
	{
		if (count <= 0)
		{
			return;
		}
		Reserve(length + count);
		Array.Copy(chars, index + 1, chars, index + 1 + count, length - index);
		for (int i = 1; i <= count; i++)
		{
			chars[index + i] = c;
		}
		length += count;
	}

	internal void ᜁ(int index, char c)
	{
		ᜀ(index, c, 1);
	}

	internal void Insert(int index, char c)
	{
		ᜀ(index, c, 1);
	}

	internal void ᜀ(int index, string text)
	{
		Reserve(length + text.Length);
		Array.Copy(chars, index + 1, chars, index + 1 + text.Length, length - index);
		text.CopyTo(0, chars, index + 1, text.Length);
		length += text.Length;
	}

	/// <summary>
	/// Puts the count characters from index between quote characters, doubling each quote inside.
	/// </summary>
	internal void ᜀ(int index, int count, char quote)
	{
		int end = index + count;
		for (int i = end - 1; i >= index; i--)
		{
			if (chars[i + 1] == quote)
			{
				ᜀ(i, quote, 1);
				end++;
			}
		}
		ᜀ(end, quote, 1);
		ᜀ(index, quote, 1);
	}

	internal void Remove(int index, int count)
	{
		Array.Copy(chars, index + 1 + count, chars, index + 1, length - index - count);
		length -= count;
	}

	internal void ᜉ(int index)
	{
		Remove(index, 1);
	}

	internal void RemoveAt(int index)
	{
		Remove(index, 1);
	}

	internal void Replace(int index, int count, ref CharBuffer replacement)
	{
		int change = replacement.length - count;
		Reserve(length + Math.Max(change, 0));
		Array.Copy(chars, index + 1 + count, chars, index + 1 + replacement.length, length - index - count);
		Array.Copy(replacement.chars, 1, chars, index + 1, replacement.length);
		length += change;
	}

	internal void Replace(char oldChar, char newChar)
	{
		for (int i = 1; i <= length; i++)
		{
			if (chars[i] == oldChar)
			{
				chars[i] = newChar;
			}
		}
	}

	/// <summary>Keeps the last count characters.</summary>
	internal void ᜌ(int count)
	{
		Slice(length - count, count);
	}

	internal void KeepRight(int count)
	{
		Slice(length - count, count);
	}

	/// <summary>Keeps count characters from start.</summary>
	internal void Slice(int start, int count)
	{
		Array.Copy(chars, start + 1, chars, 1, count);
		length = count;
	}

	/// <summary>Drops trailing white space.</summary>
	internal void ifs()
	{
		while (length > 0 && char.IsWhiteSpace(chars[length]))
		{
			length--;
		}
	}

	internal void ᜅ(string text)
	{
		length = 0;
		ᜄ(text);
	}

	internal void Assign(string text)
	{
		ᜅ(text);
	}

	internal void SetText(string text)
	{
		ᜅ(text);
	}

	internal void SetChars(string text)
	{
		ᜅ(text);
	}

	internal void Assign(StringBuilder text)
	{
		length = 0;
		ᜄ(text.ToString());
	}

	internal void ᜅ(ref CharBuffer other)
	{
		AssignFrom(ref other, 0, other.length);
	}

	internal void Assign(ref CharBuffer other)
	{
		AssignFrom(ref other, 0, other.length);
	}

	internal void Assign(CharBuffer other)
	{
		AssignFrom(ref other, 0, other.length);
	}

	internal void ᜀ(CharBuffer other)
	{
		AssignFrom(ref other, 0, other.length);
	}

	internal void SetText(ref CharBuffer other)
	{
		AssignFrom(ref other, 0, other.length);
	}

	internal void CopyFrom(ref CharBuffer other)
	{
		AssignFrom(ref other, 0, other.length);
	}

	internal void AssignFrom(ref CharBuffer other, int start, int count)
	{
		if (chars == other.chars)
		{
			Slice(start, count);
			return;
		}
		length = 0;
		ᜀ(ref other, start, count);
	}

	internal void AssignRange(string text, int start, int count)
	{
		Assign(text.Substring(start, count));
	}

	internal void SetSpan(ref CharBuffer other, int start, int count)
	{
		AssignFrom(ref other, start, count);
	}

	/// <summary>The text as an error value (#N/A, #DIV/0!, ... as a file writes them).</summary>
	internal bool ᜀ(out SpreadsheetGear.ValueError error)
	{
		FormatCursor cursor = new FormatCursor(CodeMap.ᝠ, this);
		return cursor.TryReadError(out error) && cursor.AtEnd();
	}

	internal void AssignChar(char c)
	{
		length = 0;
		ᜃ(c);
	}

	internal void SetChar(char c)
	{
		AssignChar(c);
	}

	internal void Matches(char c)
	{
		AssignChar(c);
	}

	/// <summary>Takes text as typed: notes whether it holds a line break and whether it may be a number.</summary>
	internal void Load(string text, ref bool hasLineBreak, ref bool mayBeNumber)
	{
		length = 0;
		Reserve(text.Length);
		for (int i = 0; i < text.Length; i++)
		{
			ClassifyChar(text[i], ref hasLineBreak, ref mayBeNumber);
			chars[++length] = text[i];
		}
	}

	internal static void ClassifyChar(char c, ref bool hasLineBreak, ref bool mayBeNumber)
	{
		if (c == '\n')
		{
			hasLineBreak = true;
		}
		else if (c >= '0' && c <= '9')
		{
			mayBeNumber = true;
		}
	}

	internal void SetCompressed(byte[] bytes, int offset, int count)
	{
		ᜅ(count);
		for (int i = 0; i < count; i++)
		{
			chars[i + 1] = (char)bytes[offset + i];
		}
	}

	internal void SetUnicode(byte[] bytes, int offset, int count)
	{
		ᜅ(count);
		for (int i = 0; i < count; i++)
		{
			chars[i + 1] = (char)(bytes[offset + i * 2] | (bytes[offset + i * 2 + 1] << 8));
		}
	}

	/// <summary>True when every character fits in one byte.</summary>
	internal bool IsCompressible()
	{
		for (int i = 1; i <= length; i++)
		{
			if (chars[i] > 'ÿ')
			{
				return false;
			}
		}
		return true;
	}

	internal int ᜁ(char c, int start)
	{
		return IndexOf(c, start);
	}

	internal int IndexOf(char c, int start)
	{
		for (int i = start; i < length; i++)
		{
			if (chars[i + 1] == c)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>Where text first stands at or after start (the case counts), or -1.</summary>
	internal int IndexOf(ref CharBuffer text, int start)
	{
		for (int i = Math.Max(start, 0); i + text.length <= length; i++)
		{
			int matched = 0;
			while (matched < text.length && chars[i + 1 + matched] == text.chars[matched + 1])
			{
				matched++;
			}
			if (matched == text.length)
			{
				return i;
			}
		}
		return -1;
	}

	internal bool ᜆ(ref CharBuffer other)
	{
		if (length != other.length)
		{
			return false;
		}
		for (int i = 1; i <= length; i++)
		{
			if (chars[i] != other.chars[i])
			{
				return false;
			}
		}
		return true;
	}

	internal bool EqualsText(string text)
	{
		if (length != text.Length)
		{
			return false;
		}
		for (int i = 0; i < length; i++)
		{
			if (chars[i + 1] != text[i])
			{
				return false;
			}
		}
		return true;
	}

	internal int CompareTo(ref CharBuffer other)
	{
		int count = Math.Min(length, other.length);
		for (int i = 1; i <= count; i++)
		{
			if (chars[i] != other.chars[i])
			{
				return chars[i] < other.chars[i] ? -1 : 1;
			}
		}
		return length.CompareTo(other.length);
	}

	/// <summary>A hash that ignores case, as names are matched.</summary>
	internal int ᜐ()
	{
		return HashUtil.HashCharsWeighted(chars, 1, length);
	}

	internal int HashKey()
	{
		return HashUtil.HashCharsRange(chars, 1, length);
	}

	public override int GetHashCode()
	{
		return HashKey();
	}

	internal void ToLower(CodeMap map)
	{
		TextInfo info = map.ᜄ().TextInfo;
		for (int i = 1; i <= length; i++)
		{
			chars[i] = info.ToLower(chars[i]);
		}
	}

	/// <summary>Upper case for the first letter of each word, lower case for the rest.</summary>
	internal void ᜁ(CodeMap map)
	{
		TextInfo info = map.ᜄ().TextInfo;
		bool inWord = false;
		for (int i = 1; i <= length; i++)
		{
			char c = chars[i];
			chars[i] = inWord ? info.ToLower(c) : info.ToUpper(c);
			inWord = char.IsLetter(c);
		}
	}

	internal void Attach(CodeMap map)
	{
		ᜁ(map);
	}

	public override string ToString()
	{
		return length == 0 ? string.Empty : new string(chars, 1, length);
	}

	internal string GetText(int start, int count)
	{
		return new string(chars, start + 1, count);
	}

	internal string Substring(int start, int count)
	{
		return new string(chars, start + 1, count);
	}

	internal void CopyTo(StringBuilder builder)
	{
		builder.Append(chars, 1, length);
	}

	internal void ᜀ(StringBuilder builder)
	{
		CopyTo(builder);
	}

	internal void ᜀ(XmlWriter writer)
	{
		ᜀ(writer, 0, length);
	}

	internal void ᜀ(XmlWriter writer, int start, int count)
	{
		writer.WriteString(ᜂ(new string(chars, start + 1, count)));
	}

	internal void ᜁ(XmlWriter writer, int start, int count)
	{
		writer.WriteChars(chars, start + 1, count);
	}

	/// <summary>
	/// Escapes text for an Open XML part: a character XML cannot hold is written _xHHHH_, and an
	/// underscore that would read as the start of such an escape is written _x005F_.
	/// </summary>
	internal static string ᜂ(string text)
	{
		StringBuilder escaped = null;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			bool invalid = c < ' ' && c != '\t' && c != '\n' && c != '\r' || c == '\ufffe' || c == '\uffff';
			if (invalid || c == '_' && IsEscapeAt(text, i))
			{
				if (escaped == null)
				{
					escaped = new StringBuilder(text, 0, i, text.Length + 16);
				}
				escaped.Append("_x").Append(((int)c).ToString("X4", CultureInfo.InvariantCulture)).Append('_');
			}
			else if (escaped != null)
			{
				escaped.Append(c);
			}
		}
		return escaped == null ? text : escaped.ToString();
	}

	private static bool IsEscapeAt(string text, int index)
	{
		if (index + 6 >= text.Length || text[index + 1] != 'x' || text[index + 6] != '_')
		{
			return false;
		}
		for (int i = index + 2; i < index + 6; i++)
		{
			if (!Uri.IsHexDigit(text[i]))
			{
				return false;
			}
		}
		return true;
	}
}
