using System;
using System.Globalization;
using System.IO;
using System.Xml;
using SpreadsheetGear;
using SpreadsheetGear.Themes;

/// <summary>
/// Reads one XML part of a package for the parts' readers: ReadRoot checks the root element,
/// ReadAttributes calls a handler for each attribute of the current element and ReadChildren for
/// each child element; in a handler AttributeName or ElementName tells which, the typed reads take
/// the attribute's value (or, on an element, its text), and a child the handler leaves unread is
/// skipped. The readers of the different parts know several members under more than one name; each
/// name forwards to one implementation. Values that are not valid are noted in HasInvalidContent
/// by the Report... members, or thrown by ThrowInvalid.
/// </summary>
internal abstract class IAnchorValue : IDisposable
{
	private const double EmuPerPoint = 12700.0;

	private readonly Binding context;

	private readonly XmlReader reader;

	private readonly string partName;

	/// <summary>
	/// Set when the element the handler was called for has been read to its end.
	/// </summary>
	private bool consumed;

	/// <summary>
	/// Set by the Report... members when the part holds something that was not understood.
	/// </summary>
	internal bool HasInvalidContent;

	internal IAnchorValue(Binding context, string partName, XmlReader reader)
	{
		this.context = context;
		this.partName = partName;
		this.reader = reader;
	}

	/// <summary>
	/// Closes the part.
	/// </summary>
	public void Dispose()
	{
		((IDisposable)reader).Dispose();
	}

	#region context

	internal Binding GetContext()
	{
		return context;
	}

	internal EvaluationContext GetWorkbook()
	{
		return context.Workbook;
	}

	/// <summary>
	/// The locale the formulas and references of the files are written in.
	/// </summary>
	internal CodeMap FormulaContext()
	{
		return CodeMap.ᝠ;
	}

	internal CodeMap GetFormulaContext()
	{
		return CodeMap.ᝠ;
	}

	internal CodeMap GetReferenceContext()
	{
		return CodeMap.ᝠ;
	}

	internal XmlReader GetXmlReader()
	{
		return reader;
	}

	internal XmlReader InnerReader()
	{
		return reader;
	}

	internal XmlReader Current()
	{
		return reader;
	}

	internal XmlReader CurrentAttribute()
	{
		return reader;
	}

	/// <summary>
	/// A reader of the part that a relationship of this part points to; null when there is none.
	/// </summary>
	internal IAnchorValue OpenRelationship(string relationshipId)
	{
		return context.OpenRelatedPart(partName, relationshipId);
	}

	internal IAnchorValue ReadElements(string relationshipId)
	{
		return OpenRelationship(relationshipId);
	}

	/// <summary>
	/// The part a relationship of this part points to; null when there is none.
	/// </summary>
	internal Uri ResolveRelationshipUri(string relationshipId)
	{
		string target = context.RelatedPartName(partName, relationshipId);
		return target != null ? new Uri(target, UriKind.Relative) : null;
	}

	/// <summary>
	/// The target of an external relationship of this part (a hyperlink's address); null when
	/// there is none.
	/// </summary>
	internal string ExternalTarget(string relationshipId)
	{
		SpreadsheetGear.IO.Packaging.IPackagePart part = context.GetPart(partName);
		return part != null ? part.GetExternalTarget(relationshipId) : null;
	}

	#endregion

	#region structure

	/// <summary>
	/// Moves to the root element, which must have that name and namespace, and calls the handler
	/// on it.
	/// </summary>
	internal void ReadRoot(string localName, string ns, ActionHandler handler)
	{
		reader.MoveToContent();
		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != localName || reader.NamespaceURI != ns)
		{
			ThrowInvalid();
		}
		handler();
	}

	/// <summary>
	/// As ReadRoot, calling the handler for each child element of the root.
	/// </summary>
	internal void ᜀ(string localName, string ns, ActionHandler handler)
	{
		ReadRoot(localName, ns, delegate { ReadChildren(handler); });
	}

	/// <summary>
	/// Calls the handler for each attribute of the current element except namespace declarations.
	/// </summary>
	internal void ReadAttributes(ActionHandler handler)
	{
		if (reader.MoveToFirstAttribute())
		{
			do
			{
				if (reader.NamespaceURI != "http://www.w3.org/2000/xmlns/")
				{
					handler();
				}
			}
			while (reader.MoveToNextAttribute());
			reader.MoveToElement();
		}
	}

	internal void ForEachAttribute(ActionHandler handler)
	{
		ReadAttributes(handler);
	}

	internal void SetAttributeHandler(ActionHandler handler)
	{
		ReadAttributes(handler);
	}

	internal void bit(ActionHandler handler)
	{
		ReadAttributes(handler);
	}

	/// <summary>
	/// Calls the handler for each child element and reads the current element to its end. A child
	/// the handler does not read is skipped.
	/// </summary>
	internal void ReadChildren(ActionHandler handler)
	{
		ReadChildren(null, handler);
	}

	/// <summary>
	/// As ReadChildren, for the children in that namespace only; the others are skipped.
	/// </summary>
	internal void ReadContent(string ns, ActionHandler handler)
	{
		ReadChildren(ns, handler);
	}

	internal void ReadContent(ActionHandler handler)
	{
		ReadChildren(null, handler);
	}

	private void ReadChildren(string ns, ActionHandler handler)
	{
		reader.MoveToElement();
		if (reader.IsEmptyElement)
		{
			reader.Read();
			consumed = true;
			return;
		}
		int depth = reader.Depth + 1;
		reader.Read();
		while (true)
		{
			while (reader.NodeType != XmlNodeType.Element && reader.NodeType != XmlNodeType.EndElement && !reader.EOF)
			{
				reader.Read();
			}
			if (reader.EOF || reader.Depth < depth || reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth - 1)
			{
				break;
			}
			if (reader.NodeType == XmlNodeType.EndElement)
			{
				// The end tag of a child whose handler read it up to there.
				reader.Read();
				continue;
			}
			consumed = false;
			if (ns == null || reader.NamespaceURI == ns)
			{
				handler();
			}
			reader.MoveToElement();
			if (!consumed && reader.NodeType == XmlNodeType.Element && reader.Depth == depth)
			{
				reader.Skip();
			}
			consumed = false;
		}
		if (reader.NodeType == XmlNodeType.EndElement)
		{
			reader.Read();
		}
		consumed = true;
	}

	internal void ReadElements(ActionHandler handler)
	{
		ReadChildren(handler);
	}

	internal void ReadChildElements(ActionHandler handler)
	{
		ReadChildren(handler);
	}

	internal void ForEachChild(ActionHandler handler)
	{
		ReadChildren(handler);
	}

	internal void ForEachChildElement(ActionHandler handler)
	{
		ReadChildren(handler);
	}

	internal void SetElementHandler(ActionHandler handler)
	{
		ReadChildren(handler);
	}

	internal void ᜂ(ActionHandler handler)
	{
		ReadChildren(handler);
	}

	internal void ᜃ(ActionHandler handler)
	{
		ReadChildren(handler);
	}

	/// <summary>
	/// Reads the current element to its end without looking at its content.
	/// </summary>
	internal void SkipElement()
	{
		reader.MoveToElement();
		if (reader.NodeType == XmlNodeType.Element)
		{
			reader.Skip();
		}
		consumed = true;
	}

	internal void Skip()
	{
		SkipElement();
	}

	internal void SkipContent()
	{
		SkipElement();
	}

	internal void FinishElement()
	{
		SkipElement();
	}

	internal void EndElement()
	{
		SkipElement();
	}

	internal void ᜱ()
	{
		SkipElement();
	}

	internal void ᜣ()
	{
		SkipElement();
	}

	internal void ᜢ()
	{
		SkipElement();
	}

	/// <summary>
	/// Skips an element the reader does not know, noting it.
	/// </summary>
	internal void UnknownElement()
	{
		HasInvalidContent = true;
		SkipElement();
	}

	internal void SkipUnknownElement()
	{
		UnknownElement();
	}

	internal void ReportUnknownElement()
	{
		UnknownElement();
	}

	internal void UnexpectedElement()
	{
		UnknownElement();
	}

	internal void ᜰ()
	{
		UnknownElement();
	}

	internal void ᜬ()
	{
		UnknownElement();
	}

	/// <summary>
	/// An attribute is left by going on to the next one, which ReadAttributes does.
	/// </summary>
	internal void SkipAttribute()
	{
	}

	internal void IgnoreAttribute()
	{
	}

	internal void ifv()
	{
	}

	/// <summary>
	/// Notes an attribute the reader does not know; ReadAttributes goes on with the next one.
	/// </summary>
	internal void UnknownAttribute()
	{
		HasInvalidContent = true;
	}

	internal void SkipUnknownAttribute()
	{
		UnknownAttribute();
	}

	internal void ReportUnknownAttribute()
	{
		UnknownAttribute();
	}

	internal void ReadUnknownAttribute()
	{
		UnknownAttribute();
	}

	internal void UnexpectedAttributes()
	{
		UnknownAttribute();
	}

	internal void ᡎ()
	{
		UnknownAttribute();
	}

	internal void ᜭ()
	{
		UnknownAttribute();
	}

	/// <summary>
	/// Notes a value that is not valid where it stands; the caller goes on with a default.
	/// </summary>
	internal void ReportInvalid()
	{
		HasInvalidContent = true;
	}

	internal void InvalidAttributeValue()
	{
		ReportInvalid();
	}

	internal void MarkInvalid()
	{
		ReportInvalid();
	}

	internal void ThrowInvalid()
	{
		IXmlLineInfo info = reader as IXmlLineInfo;
		string where = info != null && info.HasLineInfo() ? " (line " + info.LineNumber + ", position " + info.LinePosition + ")" : "";
		throw new IOException("Invalid content in " + partName + " at " + reader.LocalName + where + ".");
	}

	/// <summary>
	/// Moves to the next element start or end tag.
	/// </summary>
	internal void MoveToNextElement()
	{
		reader.MoveToElement();
		do
		{
			reader.Read();
		}
		while (!reader.EOF && reader.NodeType != XmlNodeType.Element && reader.NodeType != XmlNodeType.EndElement);
	}

	/// <summary>
	/// Moves from the current element into its text; false when it has none.
	/// </summary>
	internal bool MoveToContent()
	{
		reader.MoveToElement();
		if (reader.NodeType == XmlNodeType.Element)
		{
			if (reader.IsEmptyElement)
			{
				return false;
			}
			reader.Read();
		}
		return reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.CDATA || reader.NodeType == XmlNodeType.SignificantWhitespace || reader.NodeType == XmlNodeType.Whitespace;
	}

	/// <summary>
	/// Moves to the end tag of the element whose text was read.
	/// </summary>
	internal void ReadEndElement()
	{
		while (reader.NodeType != XmlNodeType.EndElement && !reader.EOF)
		{
			reader.Read();
		}
	}

	#endregion

	#region names

	internal string AttributeName()
	{
		return reader.NodeType == XmlNodeType.Attribute ? reader.LocalName : null;
	}

	internal string GetAttributeName()
	{
		return AttributeName();
	}

	internal string ElementName()
	{
		return reader.LocalName;
	}

	internal string GetElementName()
	{
		return reader.LocalName;
	}

	internal string GetLocalName()
	{
		return reader.LocalName;
	}

	internal string LocalName()
	{
		return reader.LocalName;
	}

	internal string bio()
	{
		return reader.LocalName;
	}

	#endregion

	#region values

	/// <summary>
	/// The value of the current attribute, or the text of the current element (read to its end),
	/// or the text the reader stands on.
	/// </summary>
	internal string ReadString()
	{
		switch (reader.NodeType)
		{
		case XmlNodeType.Attribute:
			return reader.Value;
		case XmlNodeType.Element:
			// An empty element of the drawing and chart markup holds its value in val.
			string value = reader.IsEmptyElement ? reader.GetAttribute("val") : null;
			if (value != null)
			{
				SkipElement();
				return value;
			}
			string text = reader.ReadElementContentAsString();
			consumed = true;
			return text;
		default:
			return reader.ReadContentAsString();
		}
	}

	internal string AttributeValue()
	{
		return ReadString();
	}

	internal string ReportInvalidValue()
	{
		return ReadString();
	}

	internal string bbv()
	{
		return ReadString();
	}

	internal string ifz()
	{
		return ReadString();
	}

	internal string bin()
	{
		return ReadString();
	}

	internal string bjd()
	{
		return ReadString();
	}

	internal string bjh()
	{
		return ReadString();
	}

	internal string ReadElementText()
	{
		return ReadString();
	}

	internal void ReadElementText(ref CharBuffer buffer)
	{
		buffer.Assign(ReadString());
	}

	/// <summary>
	/// Reads the text of the current element or attribute into the buffer.
	/// </summary>
	internal void ReadAttributes(ref CharBuffer buffer)
	{
		buffer.Assign(ReadString());
	}

	/// <summary>
	/// The value of the named attribute of the current element; null when it is absent.
	/// </summary>
	internal string ᜍ(string name)
	{
		return reader.GetAttribute(name);
	}

	private long ReadLong(long min, long max)
	{
		long value;
		if (!long.TryParse(ReadString().Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) || value < min || value > max)
		{
			ThrowInvalid();
		}
		return value;
	}

	internal int ReadInt()
	{
		return (int)ReadLong(int.MinValue, int.MaxValue);
	}

	internal int ReadInt(int min, int max)
	{
		return (int)ReadLong(min, max);
	}

	/// <summary>
	/// The named attribute of the current element as a number; false when it is absent.
	/// </summary>
	internal bool ReadInt(string name, out int value)
	{
		string text = reader.GetAttribute(name);
		value = 0;
		if (text == null)
		{
			return false;
		}
		if (!int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
		{
			ThrowInvalid();
		}
		return true;
	}

	internal int ᜀ(int min, int max, int defaultValue)
	{
		string text = ReadString();
		int value;
		if (!int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) || value < min || value > max)
		{
			ReportInvalid();
			return defaultValue;
		}
		return value;
	}

	internal int ReadInt32()
	{
		return ReadInt();
	}

	internal int AttributeInt()
	{
		return ReadInt();
	}

	internal int ᜎ()
	{
		return ReadInt();
	}

	internal long AttributeLong()
	{
		return ReadLong(long.MinValue, long.MaxValue);
	}

	internal uint bbt()
	{
		return (uint)ReadLong(0, uint.MaxValue);
	}

	internal ushort ReadUInt16()
	{
		return (ushort)ReadLong(0, ushort.MaxValue);
	}

	/// <summary>
	/// A zoom or scale percentage, 0 to 65535.
	/// </summary>
	internal ushort ReadPercent()
	{
		return ReadUInt16();
	}

	internal bool TryAttributeUShort(out ushort value)
	{
		long number;
		bool valid = long.TryParse(ReadString().Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out number) && number >= 0 && number <= ushort.MaxValue;
		value = valid ? (ushort)number : (ushort)0;
		return valid;
	}

	/// <summary>
	/// A static parse of an unsigned 16-bit number, 0 when the text is not one.
	/// </summary>
	internal static ushort ReadAttributes(string text)
	{
		ushort value;
		return ushort.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : (ushort)0;
	}

	/// <summary>
	/// A row number of the file, 1 to 1048576, as a row index.
	/// </summary>
	internal int ReadRowNumber()
	{
		return ReadInt(1, 1048576) - 1;
	}

	internal double ReadDouble()
	{
		double value = 0;
		try
		{
			value = XmlConvert.ToDouble(ReadString().Trim());
		}
		catch (FormatException)
		{
			ThrowInvalid();
		}
		catch (OverflowException)
		{
			ThrowInvalid();
		}
		return value;
	}

	internal double ᜍ()
	{
		return ReadDouble();
	}

	internal double ᜑ()
	{
		return ReadDouble();
	}

	internal double ReadContentDouble()
	{
		return ReadDouble();
	}

	internal bool ReadBoolean()
	{
		string text = ReadString().Trim();
		switch (text)
		{
		case "1":
		case "true":
			return true;
		case "0":
		case "false":
			return false;
		}
		ThrowInvalid();
		return false;
	}

	internal bool ReadBool()
	{
		return ReadBoolean();
	}

	internal bool BoolValue()
	{
		return ReadBoolean();
	}

	internal bool AttributeBool()
	{
		return ReadBoolean();
	}

	internal bool bbo()
	{
		return ReadBoolean();
	}

	internal bool ᜌ()
	{
		return ReadBoolean();
	}

	/// <summary>
	/// A percentage of the drawing markup as a fraction: "50%" or 50000 give 0.5.
	/// </summary>
	internal float ReadPercentValue()
	{
		string text = ReadString().Trim();
		double value;
		if (text.EndsWith("%", StringComparison.Ordinal))
		{
			if (!double.TryParse(text.Substring(0, text.Length - 1), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
			{
				ThrowInvalid();
			}
			return (float)(value / 100.0);
		}
		if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
		{
			ThrowInvalid();
		}
		return (float)(value / 100000.0);
	}

	/// <summary>
	/// The l, t, r and b percentages of the current element (fillToRect, tileRect); 0 where absent.
	/// </summary>
	internal GradientRect ReadRect()
	{
		return new GradientRect(GetPercentAttribute("l"), GetPercentAttribute("t"), GetPercentAttribute("r"), GetPercentAttribute("b"));
	}

	internal float GetPercentAttribute(string name)
	{
		if (!MoveToAttribute(name))
		{
			return 0f;
		}
		float value = ReadPercentValue();
		reader.MoveToElement();
		return value;
	}

	/// <summary>
	/// An angle of the drawing markup, in 60000ths of a degree, in degrees.
	/// </summary>
	internal double ReadAngleValue()
	{
		return ReadLong(int.MinValue, int.MaxValue) / 60000.0;
	}

	internal double ReadAngle()
	{
		return ReadAngleValue();
	}

	internal double GetAngleAttribute(string name)
	{
		if (!MoveToAttribute(name))
		{
			return 0.0;
		}
		double value = ReadAngleValue();
		reader.MoveToElement();
		return value;
	}

	private bool MoveToAttribute(string name)
	{
		reader.MoveToElement();
		return reader.MoveToAttribute(name);
	}

	/// <summary>
	/// The x and y attributes of the current element (cx and cy for a size), in EMU when raw and
	/// in points otherwise.
	/// </summary>
	internal void ReadPoint(out double x, out double y, bool raw)
	{
		ReadPair("x", "y", out x, out y, raw);
	}

	internal void ReadSize(out double x, out double y, bool raw)
	{
		ReadPair("cx", "cy", out x, out y, raw);
	}

	internal void ᜀ(out double x, out double y, bool raw)
	{
		ReadPoint(out x, out y, raw);
	}

	internal void ᜁ(out double x, out double y, bool raw)
	{
		ReadSize(out x, out y, raw);
	}

	private void ReadPair(string first, string second, out double x, out double y, bool raw)
	{
		x = PairValue(first, raw);
		y = PairValue(second, raw);
		reader.MoveToElement();
	}

	private double PairValue(string name, bool raw)
	{
		if (!MoveToAttribute(name))
		{
			return 0.0;
		}
		long emu = ReadLong(long.MinValue, long.MaxValue);
		return raw ? emu : emu / EmuPerPoint;
	}

	#endregion

	#region cells and colours

	/// <summary>
	/// Parses a cell reference of the A1 style, absolute marks allowed, from the text at start;
	/// returns the index after it or -1.
	/// </summary>
	private static int ParseCell(string text, int start, out int row, out int column)
	{
		int i = start;
		row = column = -1;
		if (i < text.Length && text[i] == '$')
		{
			i++;
		}
		int col = 0;
		int letters = 0;
		while (i < text.Length && letters < 4)
		{
			char c = char.ToUpperInvariant(text[i]);
			if (c < 'A' || c > 'Z')
			{
				break;
			}
			col = col * 26 + (c - 'A' + 1);
			letters++;
			i++;
		}
		if (i < text.Length && text[i] == '$')
		{
			i++;
		}
		int number = 0;
		int digits = 0;
		while (i < text.Length && text[i] >= '0' && text[i] <= '9' && digits < 8)
		{
			number = number * 10 + (text[i] - '0');
			digits++;
			i++;
		}
		if (letters == 0 || digits == 0 || col > 16384 || number < 1 || number > 1048576)
		{
			return -1;
		}
		row = number - 1;
		column = col - 1;
		return i;
	}

	/// <summary>
	/// Reads a cell reference such as B3 into row and column.
	/// </summary>
	internal void ReadCellAddress(ref int row, ref int column)
	{
		string text = ReadString().Trim();
		int r;
		int c;
		if (ParseCell(text, 0, out r, out c) != text.Length)
		{
			ThrowInvalid();
		}
		row = r;
		column = c;
	}

	internal void ReadCellReference(ref int row, ref int column)
	{
		ReadCellAddress(ref row, ref column);
	}

	internal void ReadRange(out Cell cell)
	{
		int row = 0;
		int column = 0;
		ReadCellAddress(ref row, ref column);
		cell = new Cell(row, column);
	}

	/// <summary>
	/// Reads a range such as A1:C3, or a single cell.
	/// </summary>
	internal void ReadRange(out Range2 range)
	{
		string text = ReadString().Trim();
		int firstRow;
		int firstColumn;
		int lastRow;
		int lastColumn;
		int end = ParseCell(text, 0, out firstRow, out firstColumn);
		lastRow = firstRow;
		lastColumn = firstColumn;
		if (end > 0 && end < text.Length && text[end] == ':')
		{
			end = ParseCell(text, end + 1, out lastRow, out lastColumn);
		}
		if (end != text.Length || lastRow < firstRow || lastColumn < firstColumn)
		{
			ThrowInvalid();
		}
		range = new Range2(firstRow, firstColumn, lastRow, lastColumn);
	}

	/// <summary>
	/// Reads the text into the formula cursor.
	/// </summary>
	internal void ReadRange(ref FormatCursor cursor)
	{
		cursor = new FormatCursor(cursor.GetCodeMap(), new CharBuffer(ReadString()));
	}

	/// <summary>
	/// Reads the text of the current attribute or element into the reader's text value, trimmed of
	/// white space when trim.
	/// </summary>
	internal void ReadRange(bool trim)
	{
		string text = ReadString();
		LoadValue(trim ? text.Trim() : text);
	}

	protected abstract void LoadValue(string text);

	/// <summary>
	/// The text-table index of the shared string at that position of the shared string part.
	/// </summary>
	internal int ReadRange(int sharedStringIndex)
	{
		return context.ResolveSharedString(sharedStringIndex);
	}

	/// <summary>
	/// A colour of the spreadsheet markup from the attributes of the current element: auto,
	/// indexed, rgb or theme with tint. An element with none of them is empty, or automatic when
	/// automaticWhenEmpty.
	/// </summary>
	internal ColorValue ReadCellAddress(bool automaticWhenEmpty, bool opaque)
	{
		ColorValue color = automaticWhenEmpty ? ColorValue.Automatic : ColorValue.Empty;
		double tint = 0.0;
		int theme = -1;
		string auto = reader.GetAttribute("auto");
		string indexed = reader.GetAttribute("indexed");
		string rgb = reader.GetAttribute("rgb");
		string themeText = reader.GetAttribute("theme");
		string tintText = reader.GetAttribute("tint");
		if (tintText != null)
		{
			tint = XmlConvert.ToDouble(tintText);
		}
		if (auto == "1" || auto == "true")
		{
			color = ColorValue.Automatic;
		}
		else if (indexed != null)
		{
			color = ColorValue.FromIndex(int.Parse(indexed, CultureInfo.InvariantCulture));
		}
		else if (rgb != null)
		{
			uint argb;
			if (!uint.TryParse(rgb, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out argb))
			{
				ThrowInvalid();
			}
			color = ColorValue.FromColor(Color.FromArgb(argb), opaque);
		}
		else if (themeText != null && int.TryParse(themeText, NumberStyles.Integer, CultureInfo.InvariantCulture, out theme))
		{
			color = ColorValue.FromTheme((ColorSchemeIndex)theme, tint);
		}
		return color;
	}

	#endregion
}

/// <summary>
/// The reader the parts are read with: IAnchorValue with the text value that ReadRange(bool)
/// fills for its fast paths.
/// </summary>
internal class XmlIntReader : IAnchorValue
{
	internal CharBuffer Value = new CharBuffer(16);

	internal XmlIntReader(Binding context, string partName, XmlReader reader)
		: base(context, partName, reader)
	{
	}

	protected override void LoadValue(string text)
	{
		Value.Assign(text);
	}

	internal int ᜀ(int min, int max)
	{
		return ReadInt(min, max);
	}

	/// <summary>
	/// True for the characters XML counts as white space.
	/// </summary>
	internal static bool bbk(char c)
	{
		return c == ' ' || c == '\t' || c == '\r' || c == '\n';
	}
}
