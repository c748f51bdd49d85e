using System;
using SpreadsheetGear;

/// <summary>
/// A differential format (DXF): the parts of a cell format a conditional format sets over the
/// cell's own format: font style and colour, fill, and the four outer borders. A part counts only
/// when its bit is defined. Rules share a format and count their users (AddRef, Release); a rule
/// about to change a shared format takes its own copy first.
/// </summary>
internal sealed class DifferentialFormat
{
	[Flags]
	internal enum Parts
	{
		None = 0,
		Bold = 1,
		Italic = 2,
		Strikeout = 4,
		Underline = 8,
		FontColor = 16,
		Pattern = 32,
		FillColor = 64,
		PatternColor = 128,
		Left = 256,
		Right = 512,
		Top = 1024,
		Bottom = 2048,
		Font = Bold | Italic | Strikeout | Underline | FontColor,
		Fill = Pattern | FillColor | PatternColor,
		Borders = Left | Right | Top | Bottom,
	}

	/// <summary>
	/// The border slots, in the order of CellBorders: left, right, top, bottom.
	/// </summary>
	internal const int Left = 0;
	internal const int Right = 1;
	internal const int Top = 2;
	internal const int Bottom = 3;

	private static readonly string[] edgeNames = { "left", "right", "top", "bottom" };

	private static readonly string[] patternNames = { "none", "solid", "mediumGray", "darkGray", "lightGray", "darkHorizontal", "darkVertical", "darkDown", "darkUp", "darkGrid", "darkTrellis", "lightHorizontal", "lightVertical", "lightDown", "lightUp", "lightGrid", "lightTrellis", "gray125", "gray0625" };

	private static readonly string[] lineNames = { "none", "thin", "medium", "dashed", "dotted", "thick", "double", "hair", "mediumDashed", "dashDot", "mediumDashDot", "dashDotDot", "mediumDashDotDot", "slantDashDot" };

	private Parts defined;
	private bool bold;
	private bool italic;
	private bool strikeout;
	private UnderlineStyle underline;
	private ColorValue fontColor;
	private Pattern pattern;
	private ColorValue fillColor;
	private ColorValue patternColor;
	private BorderLineKind[] lines = new BorderLineKind[4];
	private ColorValue[] lineColors = new ColorValue[4];
	private int references;

	internal DifferentialFormat Copy()
	{
		DifferentialFormat copy = (DifferentialFormat)MemberwiseClone();
		copy.lines = (BorderLineKind[])lines.Clone();
		copy.lineColors = (ColorValue[])lineColors.Clone();
		copy.references = 0;
		return copy;
	}

	internal void AddRef()
	{
		references++;
	}

	internal void Release()
	{
		if (references > 0)
			references--;
	}

	/// <summary>
	/// True when another user holds this format too, so a change must go to a copy.
	/// </summary>
	internal bool IsShared()
	{
		return references > 1;
	}

	internal Parts DefinedParts()
	{
		return defined;
	}

	internal bool IsDefined(Parts part)
	{
		return (defined & part) == part;
	}

	private void Define(Parts part)
	{
		defined |= part;
	}

	#region parts
	internal bool Bold()
	{
		return bold;
	}

	internal void SetBold(bool value)
	{
		bold = value;
		Define(Parts.Bold);
	}

	internal bool Italic()
	{
		return italic;
	}

	internal void SetItalic(bool value)
	{
		italic = value;
		Define(Parts.Italic);
	}

	internal bool Strikeout()
	{
		return strikeout;
	}

	internal void SetStrikeout(bool value)
	{
		strikeout = value;
		Define(Parts.Strikeout);
	}

	internal UnderlineStyle Underline()
	{
		return underline;
	}

	internal void SetUnderline(UnderlineStyle value)
	{
		underline = value;
		Define(Parts.Underline);
	}

	internal ColorValue FontColor()
	{
		return fontColor;
	}

	internal void SetFontColor(ColorValue value)
	{
		fontColor = value;
		Define(Parts.FontColor);
	}

	internal Pattern Pattern()
	{
		return pattern;
	}

	internal void SetPattern(Pattern value)
	{
		pattern = value;
		Define(Parts.Pattern);
	}

	internal ColorValue FillColor()
	{
		return fillColor;
	}

	/// <summary>
	/// Sets the fill colour; without a pattern of its own the fill becomes solid so it shows.
	/// </summary>
	internal void SetFillColor(ColorValue value)
	{
		fillColor = value;
		Define(Parts.FillColor);
		if (!IsDefined(Parts.Pattern))
			SetPattern(SpreadsheetGear.Pattern.Solid);
	}

	internal ColorValue PatternColor()
	{
		return patternColor;
	}

	internal void SetPatternColor(ColorValue value)
	{
		patternColor = value;
		Define(Parts.PatternColor);
	}

	private static Parts EdgePart(int slot)
	{
		return (Parts)((int)Parts.Left << slot);
	}

	internal bool IsEdgeDefined(int slot)
	{
		return IsDefined(EdgePart(slot));
	}

	internal BorderLineKind LineKind(int slot)
	{
		return lines[slot];
	}

	internal void SetLineKind(int slot, BorderLineKind value)
	{
		lines[slot] = value;
		if (!IsEdgeDefined(slot))
			lineColors[slot] = ColorValue.Automatic;
		Define(EdgePart(slot));
	}

	internal ColorValue LineColor(int slot)
	{
		return lineColors[slot];
	}

	internal void SetLineColor(int slot, ColorValue value)
	{
		lineColors[slot] = value;
		if (!IsEdgeDefined(slot))
			lines[slot] = BorderLineKind.Thin;
		Define(EdgePart(slot));
	}
	#endregion

	internal bool SameAs(DifferentialFormat other)
	{
		if ((object)other == (object)this)
			return true;
		if (other == null || defined != other.defined || bold != other.bold || italic != other.italic || strikeout != other.strikeout || underline != other.underline || pattern != other.pattern)
			return false;
		if (ColorValue.Differ(fontColor, other.fontColor) || ColorValue.Differ(fillColor, other.fillColor) || ColorValue.Differ(patternColor, other.patternColor))
			return false;
		for (int slot = 0; slot < 4; slot++)
		{
			if (lines[slot] != other.lines[slot] || ColorValue.Differ(lineColors[slot], other.lineColors[slot]))
				return false;
		}
		return true;
	}

	#region colours of the files
	/// <summary>
	/// The palette entry (icv) a colour is stored as in the binary format: automatic is the system
	/// text colour (64) for text and lines and the system window colour (65) for fills; RGB and
	/// theme colours take the nearest palette entry.
	/// </summary>
	internal static int PaletteEntry(ColorValue color, EvaluationContext book, bool foreground)
	{
		switch (color.GetKind())
		{
			case ColorValue.ColorKind.None:
			case ColorValue.ColorKind.ᜀ:
				return foreground ? ColorIndexTable.SystemText : ColorIndexTable.SystemBackground;
			case ColorValue.ColorKind.ᜁ:
				return color.ᜍ();
			default:
				return book.ᜀ(color.ToColor(book, foreground));
		}
	}

	/// <summary>
	/// The colour of a palette entry of the binary format, where the system text colour stands
	/// for automatic.
	/// </summary>
	internal static ColorValue FromPaletteEntry(int icv)
	{
		return icv == ColorIndexTable.SystemText || icv == 0x7FFF ? ColorValue.Automatic : ColorValue.FromIndex(icv);
	}

	internal static string PatternName(Pattern pattern)
	{
		int index = (int)pattern;
		return index >= 0 && index < patternNames.Length ? patternNames[index] : "none";
	}

	internal static Pattern ParsePattern(string name)
	{
		int index = Array.IndexOf(patternNames, name);
		return index < 0 ? SpreadsheetGear.Pattern.None : (Pattern)index;
	}

	internal static string LineName(BorderLineKind kind)
	{
		int index = (int)kind;
		return index >= 0 && index < lineNames.Length ? lineNames[index] : "none";
	}

	internal static BorderLineKind ParseLine(string name)
	{
		int index = Array.IndexOf(lineNames, name);
		return index < 0 ? BorderLineKind.None : (BorderLineKind)index;
	}

	internal static string EdgeName(int slot)
	{
		return edgeNames[slot];
	}
	#endregion

	#region binary
	/// <summary>
	/// Reads a DXFN structure: a flags word saying which parts are left unchanged and which
	/// blocks follow (number format, font, alignment, borders, pattern, protection). The number
	/// format, alignment and protection blocks are passed over.
	/// </summary>
	internal void ReadBiff(RecordWriter reader)
	{
		uint flags = (uint)reader.ReadInt32();
		int flags2 = reader.ReadUInt16();
		if ((flags & 1u << 25) != 0)
		{
			if ((flags2 & 1) != 0)
				reader.Skip(reader.ReadUInt16() - 2);
			else
				reader.Skip(2);
		}
		if ((flags & 1u << 26) != 0)
			ReadFontBlock(reader);
		if ((flags & 1u << 27) != 0)
			reader.Skip(8);
		if ((flags & 1u << 28) != 0)
		{
			uint first = (uint)reader.ReadInt32();
			uint second = (uint)reader.ReadInt32();
			int[] kinds = { (int)(first & 15), (int)(first >> 4 & 15), (int)(first >> 8 & 15), (int)(first >> 12 & 15) };
			int[] colors = { (int)(first >> 16 & 127), (int)(first >> 23 & 127), (int)(second & 127), (int)(second >> 7 & 127) };
			for (int slot = 0; slot < 4; slot++)
			{
				if ((flags & 1u << (10 + slot)) == 0)
				{
					SetLineKind(slot, (BorderLineKind)kinds[slot]);
					SetLineColor(slot, FromPaletteEntry(colors[slot]));
				}
			}
		}
		if ((flags & 1u << 29) != 0)
		{
			int first = reader.ReadUInt16();
			int second = reader.ReadUInt16();
			Pattern fls = (Pattern)(first >> 10 & 63);
			ColorValue fore = FromPaletteEntry(second & 127);
			ColorValue back = FromPaletteEntry(second >> 7 & 127);
			if ((flags & 1u << 16) == 0)
				SetPattern(fls);
			// The background colour is the cell's colour; a pattern is drawn in the foreground
			// colour over it, and a solid fill without a background colour shows the foreground.
			if ((flags & 1u << 18) == 0)
				SetFillColor(back);
			if ((flags & 1u << 17) == 0)
			{
				if (pattern == SpreadsheetGear.Pattern.Solid && !IsDefined(Parts.FillColor))
					SetFillColor(fore);
				else
					SetPatternColor(fore);
			}
		}
		if ((flags & 1u << 30) != 0)
			reader.Skip(2);
	}

	/// <summary>
	/// The font block (DXFFntD, 118 bytes): name and height are not part of a differential format
	/// here and are passed over.
	/// </summary>
	private void ReadFontBlock(RecordWriter reader)
	{
		reader.Skip(64);
		reader.Skip(4);
		int ts = reader.ReadInt32();
		int weight = reader.ReadUInt16();
		reader.Skip(2);
		int uls = reader.ReadByte();
		reader.Skip(3);
		int icv = reader.ReadInt32();
		reader.Skip(4);
		int tsNinch = reader.ReadInt32();
		reader.Skip(4);
		int ulsNinch = reader.ReadInt32();
		int blsNinch = reader.ReadInt32();
		reader.Skip(14);
		if ((tsNinch & 2) == 0)
			SetItalic((ts & 2) != 0);
		if ((tsNinch & 0x80) == 0)
			SetStrikeout((ts & 0x80) != 0);
		if (blsNinch == 0)
			SetBold(weight >= 700);
		if (ulsNinch == 0)
			SetUnderline(FromBiffUnderline(uls));
		if (icv != -1)
			SetFontColor(FromPaletteEntry(icv));
	}

	internal static UnderlineStyle FromBiffUnderline(int uls)
	{
		switch (uls)
		{
			case 1:
				return UnderlineStyle.Single;
			case 2:
				return UnderlineStyle.Double;
			case 0x21:
				return UnderlineStyle.SingleAccounting;
			case 0x22:
				return UnderlineStyle.DoubleAccounting;
			default:
				return UnderlineStyle.None;
		}
	}

	internal static int ToBiffUnderline(UnderlineStyle style)
	{
		switch (style)
		{
			case UnderlineStyle.Single:
				return 1;
			case UnderlineStyle.Double:
				return 2;
			case UnderlineStyle.SingleAccounting:
				return 0x21;
			case UnderlineStyle.DoubleAccounting:
				return 0x22;
			default:
				return 0;
		}
	}

	/// <summary>
	/// Writes the DXFN structure: the parts not defined are marked unchanged, and a block is
	/// written for the font, the borders and the fill when any of their parts is defined.
	/// </summary>
	internal void WriteBiff(RecordWriter writer, EvaluationContext book)
	{
		bool font = (defined & Parts.Font) != 0;
		bool borders = (defined & Parts.Borders) != 0;
		bool fill = (defined & Parts.Fill) != 0;
		// Alignment, protection, diagonals, number format, font name and reading order are
		// always unchanged.
		uint flags = 0x3FF | 3u << 14 | 1u << 19 | 1u << 20 | 1u << 31;
		for (int slot = 0; slot < 4; slot++)
		{
			if (!IsEdgeDefined(slot))
				flags |= 1u << (10 + slot);
		}
		if (!IsDefined(Parts.Pattern))
			flags |= 1u << 16;
		bool solid = pattern == SpreadsheetGear.Pattern.Solid;
		bool foreDefined = solid ? false : IsDefined(Parts.PatternColor);
		bool backDefined = IsDefined(Parts.FillColor);
		if (!foreDefined)
			flags |= 1u << 17;
		if (!backDefined)
			flags |= 1u << 18;
		if (font)
			flags |= 1u << 26;
		if (borders)
			flags |= 1u << 28;
		if (fill)
			flags |= 1u << 29;
		writer.WriteInt32((int)flags);
		writer.WriteUInt16(0x8002);
		if (font)
		{
			writer.WriteZeros(64);
			writer.WriteInt32(-1);
			writer.WriteInt32((italic ? 2 : 0) | (strikeout ? 0x80 : 0));
			writer.WriteUInt16(bold ? 700 : 400);
			writer.WriteUInt16(0);
			writer.WriteByte(ToBiffUnderline(underline));
			writer.WriteZeros(3);
			writer.WriteInt32(IsDefined(Parts.FontColor) ? PaletteEntry(fontColor, book, true) : -1);
			writer.WriteInt32(0);
			writer.WriteInt32((IsDefined(Parts.Italic) ? 0 : 2) | (IsDefined(Parts.Strikeout) ? 0 : 0x80));
			writer.WriteInt32(1);
			writer.WriteInt32(IsDefined(Parts.Underline) ? 0 : 1);
			writer.WriteInt32(IsDefined(Parts.Bold) ? 0 : 1);
			writer.WriteInt32(0);
			// The run the font applies to: from the first character, of any length.
			writer.WriteInt32(0);
			writer.WriteInt32(0x7FFFFFFF);
			writer.WriteUInt16(1);
		}
		if (borders)
		{
			int[] icv = new int[4];
			int[] kinds = new int[4];
			for (int slot = 0; slot < 4; slot++)
			{
				if (IsEdgeDefined(slot))
				{
					kinds[slot] = (int)lines[slot] & 15;
					icv[slot] = PaletteEntry(lineColors[slot], book, true) & 127;
				}
			}
			writer.WriteInt32(kinds[Left] | kinds[Right] << 4 | kinds[Top] << 8 | kinds[Bottom] << 12 | icv[Left] << 16 | icv[Right] << 23);
			writer.WriteInt32(icv[Top] | icv[Bottom] << 7);
		}
		if (fill)
		{
			int fore = foreDefined ? PaletteEntry(patternColor, book, true) : ColorIndexTable.SystemText;
			int back = backDefined ? PaletteEntry(fillColor, book, false) : ColorIndexTable.SystemBackground;
			writer.WriteUInt16(((int)pattern & 63) << 10);
			writer.WriteUInt16((fore & 127) | (back & 127) << 7);
		}
	}
	#endregion

	#region Open XML
	/// <summary>
	/// Reads a dxf element of the styles part: its font, fill and border children.
	/// </summary>
	internal void ReadXml(IAnchorValue reader)
	{
		reader.ReadChildren(delegate
		{
			switch (reader.ElementName())
			{
				case "font":
					ReadFontXml(reader);
					break;
				case "fill":
					ReadFillXml(reader);
					break;
				case "border":
					ReadBorderXml(reader);
					break;
				default:
					reader.SkipElement();
					break;
			}
		});
	}

	private static bool ValueOrTrue(IAnchorValue reader)
	{
		string value = reader.GetXmlReader().GetAttribute("val");
		return value == null || value == "1" || value == "true";
	}

	private void ReadFontXml(IAnchorValue reader)
	{
		reader.ReadChildren(delegate
		{
			switch (reader.ElementName())
			{
				case "b":
					SetBold(ValueOrTrue(reader));
					break;
				case "i":
					SetItalic(ValueOrTrue(reader));
					break;
				case "strike":
					SetStrikeout(ValueOrTrue(reader));
					break;
				case "u":
					SetUnderline(ParseUnderline(reader.GetXmlReader().GetAttribute("val")));
					break;
				case "color":
					SetFontColor(reader.ReadCellAddress(true, true));
					break;
			}
			reader.SkipElement();
		});
	}

	internal static UnderlineStyle ParseUnderline(string value)
	{
		switch (value)
		{
			case null:
			case "single":
				return UnderlineStyle.Single;
			case "double":
				return UnderlineStyle.Double;
			case "singleAccounting":
				return UnderlineStyle.SingleAccounting;
			case "doubleAccounting":
				return UnderlineStyle.DoubleAccounting;
			default:
				return UnderlineStyle.None;
		}
	}

	/// <summary>
	/// A solid fill of a differential format keeps its colour in bgColor; a pattern is drawn in
	/// fgColor over bgColor.
	/// </summary>
	private void ReadFillXml(IAnchorValue reader)
	{
		reader.ReadChildren(delegate
		{
			if (reader.ElementName() != "patternFill")
			{
				reader.SkipElement();
				return;
			}
			string type = reader.GetXmlReader().GetAttribute("patternType");
			if (type != null)
				SetPattern(ParsePattern(type));
			ColorValue fore = ColorValue.Empty;
			ColorValue back = ColorValue.Empty;
			reader.ReadChildren(delegate
			{
				if (reader.ElementName() == "fgColor")
					fore = reader.ReadCellAddress(true, true);
				else if (reader.ElementName() == "bgColor")
					back = reader.ReadCellAddress(true, true);
				reader.SkipElement();
			});
			bool solid = type == null || pattern == SpreadsheetGear.Pattern.Solid;
			if (!back.IsEmpty())
				SetFillColor(back);
			if (!fore.IsEmpty())
			{
				if (!solid)
					SetPatternColor(fore);
				else if (back.IsEmpty())
					SetFillColor(fore);
			}
		});
	}

	private void ReadBorderXml(IAnchorValue reader)
	{
		reader.ReadChildren(delegate
		{
			int slot = Array.IndexOf(edgeNames, reader.ElementName());
			if (slot < 0)
			{
				reader.SkipElement();
				return;
			}
			string style = reader.GetXmlReader().GetAttribute("style");
			ColorValue color = ColorValue.Automatic;
			reader.ReadChildren(delegate
			{
				if (reader.ElementName() == "color")
					color = reader.ReadCellAddress(true, true);
				reader.SkipElement();
			});
			if (style != null)
			{
				SetLineKind(slot, ParseLine(style));
				SetLineColor(slot, color);
			}
		});
	}

	internal void WriteXml(PartWriter writer)
	{
		writer.StartElement("dxf");
		if ((defined & Parts.Font) != 0)
		{
			writer.StartElement("font");
			if (IsDefined(Parts.Bold))
				writer.WriteBoolElement("b", bold);
			if (IsDefined(Parts.Italic))
				writer.WriteBoolElement("i", italic);
			if (IsDefined(Parts.Strikeout))
				writer.WriteBoolElement("strike", strikeout);
			if (IsDefined(Parts.Underline))
				writer.WriteUnderline(underline);
			if (IsDefined(Parts.FontColor))
				writer.WriteColorElement("color", fontColor, true, false);
			writer.EndElement();
		}
		if ((defined & Parts.Fill) != 0)
		{
			writer.StartElement("fill");
			writer.StartElement("patternFill");
			if (IsDefined(Parts.Pattern) && pattern != SpreadsheetGear.Pattern.Solid)
				writer.WriteStringAttribute("patternType", PatternName(pattern));
			if (IsDefined(Parts.PatternColor))
				writer.WriteColorElement("fgColor", patternColor, true, false);
			if (IsDefined(Parts.FillColor))
				writer.WriteColorElement("bgColor", fillColor, true, false);
			writer.EndElement();
			writer.EndElement();
		}
		if ((defined & Parts.Borders) != 0)
		{
			writer.StartElement("border");
			for (int slot = 0; slot < 4; slot++)
			{
				if (!IsEdgeDefined(slot))
					continue;
				writer.StartElement(edgeNames[slot]);
				writer.WriteStringAttribute("style", LineName(lines[slot]));
				writer.WriteColorElement("color", lineColors[slot], true, false);
				writer.EndElement();
			}
			writer.EndElement();
		}
		writer.EndElement();
	}
	#endregion
}
