using System;
using System.Collections.Generic;
using SpreadsheetGear;
using SpreadsheetGear.Charts;

/// <summary>
/// The formulas of a chart (a series' name, values, categories and bubble sizes) as the engine
/// reads and writes them: parsed from and formatted to A1 text on the chart's sheet, written to and
/// read from the tokens of a BIFF record, and moved with the cells they refer to.
/// </summary>
internal static class ChartFormula
{
	internal static BondFunctions.Expression Parse(Worksheet2 sheet, string text)
	{
		if (text == null || text.Length < 2 || text[0] != '=')
		{
			return null;
		}
		CalcEngine engine = sheet.flm;
		engine.formulaBuffer.ᜅ(text);
		FormatCursor parser = new FormatCursor(engine.GetLocale(), engine.formulaBuffer);
		parser.TrySkip('=');
		return engine.calcEngine.ParseTokens(ref parser, sheet, 0, 0, ItemState.Option1, ReferenceStyle.A1, null, 0, true, false, false, false);
	}

	internal static string Format(Worksheet2 sheet, BondFunctions.Expression formula)
	{
		CalcEngine engine = sheet.flm;
		engine.refBuffer.ᜅ(0);
		engine.calcEngine.FormatRangeReference(ref engine.calcEngine.Context.evalContext, sheet, 0, 0, formula, ReferenceStyle.A1, ref engine.refBuffer);
		return "=" + engine.refBuffer.ToString();
	}

	/// <summary>
	/// The formula's tokens after their length (a length of zero for no formula), followed by the
	/// data of its array constants.
	/// </summary>
	internal static void Write(RecordWriter writer, BondFunctions.Expression formula)
	{
		if (formula == null)
		{
			writer.WriteUInt16(0);
			return;
		}
		BondFunctions.Criteria.FormulaWriter tokens;
		BondFunctions.Criteria.FormulaWriter extra;
		writer.GetBuildInfo().calcEngine.ComputeStyles(formula, false, false, out tokens, out extra);
		writer.WriteUInt16(tokens.Position());
		writer.WriteBytes(tokens.Buffer(), 0, tokens.Position());
		if (extra.Position() > 0)
		{
			writer.WriteBytes(extra.Buffer(), 0, extra.Position());
		}
	}

	/// <summary>
	/// Reads tokens of the given length into formula text; null for no tokens.
	/// </summary>
	internal static string Read(RecordWriter reader, int length)
	{
		if (length == 0)
		{
			return null;
		}
		Worksheet2 sheet = reader.Worksheet();
		BondFunctions.Expression formula = reader.GetBuildInfo().calcEngine.ReadFormula(length, reader, null, false, false, ItemState.Option1, sheet, true, false, false, false);
		formula.Prepare();
		return Format(sheet, formula);
	}

	/// <summary>
	/// The formula with its references moved as the visitor moves cells; the same text when
	/// nothing it refers to moved, and a text that is no formula is kept.
	/// </summary>
	internal static string Rebind(Worksheet2 sheet, string text, BondFunctions.NodeVisitor visitor)
	{
		if (text == null || text.Length < 2 || text[0] != '=' || text[1] == '{')
		{
			return text;
		}
		BondFunctions.Expression formula = Parse(sheet, text);
		if (formula == null)
		{
			return text;
		}
		BondFunctions.Expression moved = visitor.RewriteAfterMove(sheet, 0, 0, 1, false, ItemState.Option1, formula);
		if (moved == null || object.ReferenceEquals(moved, formula))
		{
			return text;
		}
		return Format(sheet, moved);
	}
}

/// <summary>
/// The records of a chart part's line and fill (BIFF LineFormat and AreaFormat) and its shape
/// properties in the drawing markup (c:spPr: a solid or no fill and the outline).
/// </summary>
internal partial class CellFormat2
{
	internal const int LineFormatRecord = 0x1007;
	internal const int AreaFormatRecord = 0x100A;

	/// <summary>
	/// Writes the line: colour, pattern, weight, whether automatic and the palette index.
	/// </summary>
	internal void ᜆ(RecordWriter writer)
	{
		SpreadsheetGear.Color color = SpreadsheetGear.SystemColors.WindowText;
		int index = 77;
		DirectionKind pattern = DirectionKind.Value0;
		OffsetKind weight = OffsetKind.Value0;
		this.ᜀ(ref color, ref index, ref pattern, ref weight);
		writer.ᜀ((RecordWriterMode)LineFormatRecord);
		WriteRgb(writer, color);
		writer.WriteUInt16((int)pattern);
		writer.WriteInt16((int)weight);
		writer.WriteUInt16(this.automaticLine ? 0x9 : 0x4);
		writer.WriteUInt16(index);
		writer.ᜊ();
	}

	/// <summary>
	/// Writes the fill when the part has one; true when written.
	/// </summary>
	internal bool ᜄ(RecordWriter writer)
	{
		if ((this.observer.ᜁ() & Options.Flag0) == Options.None)
		{
			return false;
		}
		this.ᜅ(writer);
		return true;
	}

	/// <summary>
	/// Writes the fill: colours, pattern (none or solid), whether automatic and the palette indexes.
	/// </summary>
	internal void ᜅ(RecordWriter writer)
	{
		SpreadsheetGear.Color color = SpreadsheetGear.SystemColors.Window;
		int index = 78;
		bool noFill;
		this.ᜀ(ref color, ref index, out noFill);
		writer.ᜀ((RecordWriterMode)AreaFormatRecord);
		WriteRgb(writer, color);
		WriteRgb(writer, SpreadsheetGear.SystemColors.WindowText);
		writer.WriteUInt16(noFill ? 0 : 1);
		writer.WriteUInt16(this.automaticFill ? 1 : 0);
		writer.WriteUInt16(index);
		writer.WriteUInt16(77);
		writer.ᜊ();
	}

	/// <summary>
	/// The line and fill of a frame.
	/// </summary>
	internal void ᜇ(RecordWriter writer)
	{
		this.ᜆ(writer);
		this.ᜅ(writer);
	}

	internal void ReadLineFormat(RecordWriter reader)
	{
		SpreadsheetGear.Color color = ReadRgb(reader);
		DirectionKind pattern = (DirectionKind)Math.Min((int)reader.ReadUInt16(), 8);
		int weight = reader.ReadInt16();
		int flags = reader.ReadUInt16();
		if ((flags & 1) != 0)
		{
			this.SetAutomaticLine(true);
			return;
		}
		this.ᜀ(color, pattern, (OffsetKind)Math.Max(-1, Math.Min(2, weight)));
	}

	internal void ReadAreaFormat(RecordWriter reader)
	{
		SpreadsheetGear.Color color = ReadRgb(reader);
		ReadRgb(reader);
		int pattern = reader.ReadUInt16();
		int flags = reader.ReadUInt16();
		if ((flags & 1) != 0)
		{
			this.SetAutomaticFill(true);
			return;
		}
		this.ᜀ(color, pattern == 0 ? Switch.Off : Switch.On);
	}

	private static void WriteRgb(RecordWriter writer, SpreadsheetGear.Color color)
	{
		writer.WriteByte(color.R);
		writer.WriteByte(color.G);
		writer.WriteByte(color.B);
		writer.WriteByte(0);
	}

	private static SpreadsheetGear.Color ReadRgb(RecordWriter reader)
	{
		byte r = reader.ReadByte();
		byte g = reader.ReadByte();
		byte b = reader.ReadByte();
		reader.ReadByte();
		return SpreadsheetGear.Color.FromArgb(r, g, b);
	}

	/// <summary>
	/// Reads c:spPr: a solid fill or no fill, and the outline's weight, colour or absence.
	/// </summary>
	internal void ᜂ(IAnchorValue reader)
	{
		reader.ReadContent(delegate()
		{
			switch (reader.ElementName())
			{
			case "noFill":
				this.ᜀ(this.ᜋ(), Switch.Off);
				break;
			case "solidFill":
				SpreadsheetGear.Color fillColor;
				if (ReadColor(reader, out fillColor))
				{
					this.ᜀ(fillColor, Switch.On);
				}
				break;
			case "ln":
				string width = reader.ᜍ("w");
				if (width != null)
				{
					this.ᜀ(double.Parse(width, System.Globalization.CultureInfo.InvariantCulture) / DrawingContainer.EmuPerPoint);
				}
				reader.ReadContent(delegate()
				{
					switch (reader.ElementName())
					{
					case "noFill":
						this.lpe();
						break;
					case "solidFill":
						SpreadsheetGear.Color lineColor;
						if (ReadColor(reader, out lineColor))
						{
							this.ᜁ(lineColor);
						}
						break;
					}
				});
				break;
			}
		});
	}

	/// <summary>
	/// The colour of a fill element: an RGB colour, or a scheme colour of the workbook's theme.
	/// </summary>
	private bool ReadColor(IAnchorValue reader, out SpreadsheetGear.Color color)
	{
		SpreadsheetGear.Color found = SpreadsheetGear.Colors.Empty;
		bool any = false;
		reader.ReadContent(delegate()
		{
			string value = reader.ᜍ("val");
			if (value == null)
			{
				return;
			}
			switch (reader.ElementName())
			{
			case "srgbClr":
				int rgb = int.Parse(value, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
				found = SpreadsheetGear.Color.FromArgb((rgb >> 16) & 0xFF, (rgb >> 8) & 0xFF, rgb & 0xFF);
				any = true;
				break;
			case "schemeClr":
				SpreadsheetGear.Themes.ColorSchemeIndex scheme;
				if (SchemeIndex(value, out scheme))
				{
					found = new ThemeColor2.ThemeColorBuilder(scheme).ToValue().ToColor(this.Scheme);
					any = true;
				}
				break;
			}
		});
		color = found;
		return any;
	}

	private static bool SchemeIndex(string value, out SpreadsheetGear.Themes.ColorSchemeIndex scheme)
	{
		switch (value)
		{
		case "accent1": scheme = SpreadsheetGear.Themes.ColorSchemeIndex.Accent1; return true;
		case "accent2": scheme = SpreadsheetGear.Themes.ColorSchemeIndex.Accent2; return true;
		case "accent3": scheme = SpreadsheetGear.Themes.ColorSchemeIndex.Accent3; return true;
		case "accent4": scheme = SpreadsheetGear.Themes.ColorSchemeIndex.Accent4; return true;
		case "accent5": scheme = SpreadsheetGear.Themes.ColorSchemeIndex.Accent5; return true;
		case "accent6": scheme = SpreadsheetGear.Themes.ColorSchemeIndex.Accent6; return true;
		case "tx1":
		case "dk1": scheme = SpreadsheetGear.Themes.ColorSchemeIndex.Dark1; return true;
		case "bg1":
		case "lt1": scheme = SpreadsheetGear.Themes.ColorSchemeIndex.Light1; return true;
		case "tx2":
		case "dk2": scheme = SpreadsheetGear.Themes.ColorSchemeIndex.Dark2; return true;
		case "bg2":
		case "lt2": scheme = SpreadsheetGear.Themes.ColorSchemeIndex.Light2; return true;
		}
		scheme = SpreadsheetGear.Themes.ColorSchemeIndex.Accent1;
		return false;
	}

	/// <summary>
	/// Writes c:spPr for what is not automatic: the fill and the outline.
	/// </summary>
	internal void ᜂ(PartWriter writer)
	{
		if (!this.ᜄ(false))
		{
			return;
		}
		writer.StartElement("c", "spPr");
		if (!this.automaticFill)
		{
			if (this.IsFillVisible())
			{
				writer.StartElement("a", "solidFill");
				WriteRgbElement(writer, this.ᜋ());
				writer.EndElement();
			}
			else
			{
				writer.StartElement("a", "noFill");
				writer.EndElement();
			}
		}
		if (!this.automaticLine)
		{
			writer.StartElement("a", "ln");
			writer.WriteAttribute("w", (int)Math.Round(this.lineWeight * DrawingContainer.EmuPerPoint));
			if (this.lineVisible)
			{
				writer.StartElement("a", "solidFill");
				WriteRgbElement(writer, this.ᜌ());
				writer.EndElement();
			}
			else
			{
				writer.StartElement("a", "noFill");
				writer.EndElement();
			}
			writer.EndElement();
		}
		writer.EndElement();
	}

	private static void WriteRgbElement(PartWriter writer, SpreadsheetGear.Color color)
	{
		writer.WriteStringElement("a", "srgbClr", ((color.R << 16) | (color.G << 8) | color.B).ToString("X6", System.Globalization.CultureInfo.InvariantCulture));
	}
}

/// <summary>
/// An axis in the files: its BIFF records (the axis with its range, tick marks and lines; its
/// title as an attached label) and its element of the chart markup.
/// </summary>
internal abstract partial class AxisAdapter
{
	private int xmlId;

	/// <summary>
	/// The id the axis has in the chart markup.
	/// </summary>
	internal int XmlId
	{
		get { return this.xmlId != 0 ? this.xmlId : 500000 + this.group.Index() * 10 + (int)this.type; }
		set { this.xmlId = value; }
	}

	/// <summary>
	/// Moves the title's formula with the cells it refers to.
	/// </summary>
	internal void ᜀ(BondFunctions.NodeVisitor visitor)
	{
		string text = this.title.TextPart.GetText();
		string moved = ChartFormula.Rebind(this.GetChart().GetWorksheet(), text, visitor);
		if (!object.ReferenceEquals(text, moved))
		{
			this.title.TextPart.SetText(moved);
		}
	}

	/// <summary>
	/// Takes another axis' settings, its title formula moved by the visitor.
	/// </summary>
	internal void ᜀ(AxisAdapter source, BondFunctions.NodeVisitor context)
	{
		this.CopyFrom(source);
		if (context != null)
		{
			this.ᜀ(context);
		}
	}

	/// <summary>
	/// Brings the axis up to date: its format's table and a title layout read from a file.
	/// </summary>
	internal void ᜑ()
	{
		this.format.ᜟ();
		this.title.Layout.ApplyLayoutCache();
	}

	/// <summary>
	/// Drops the layout of the title read from a file, so it is placed automatically.
	/// </summary>
	internal void ᜐ()
	{
		this.title.Layout.ClearLayoutCaches();
	}

	/// <summary>
	/// Marks the axis as one that holds values (a value axis read from the markup).
	/// </summary>
	internal void jsl(bool value)
	{
		this.ᜀ(AxisState.ᜁ, value && this.type == AxisType.Category);
	}

	/// <summary>
	/// The axis' tick marks, which a reader sets before it reads the axis.
	/// </summary>
	internal AxisAdapter ᜍ()
	{
		return this;
	}

	internal void ᜀ(TickMark major)
	{
		this.majorTickMark = major;
	}

	/// <summary>
	/// Writes the axis block: the axis, its range, its tick marks and labels, its line and
	/// gridlines.
	/// </summary>
	internal void ᜀ(RecordWriter writer)
	{
		writer.ᜀ((RecordWriterMode)0x101D);
		writer.WriteUInt16((int)this.type);
		writer.WriteZeros(16);
		writer.ᜊ();
		writer.WriteChartBegin();
		if (this.type == AxisType.Value || this.IsValueAxis())
		{
			writer.ᜀ((RecordWriterMode)0x101F);
			writer.WriteDouble(this.scaling.Minimum);
			writer.WriteDouble(this.scaling.Maximum);
			writer.WriteDouble(this.scaling.MajorUnit);
			writer.WriteDouble(this.scaling.MinorUnit);
			writer.WriteDouble(this.scaling.CrossesAt);
			int flags = (this.scaling.MinimumIsAuto ? 1 : 0) | (this.scaling.MaximumIsAuto ? 2 : 0) | (this.scaling.MajorUnitIsAuto ? 4 : 0) | (this.scaling.MinorUnitIsAuto ? 8 : 0);
			flags |= (this.scaling.Crosses == AxisCrosses.Automatic ? 16 : 0) | (this.scaling.ScaleType == ScaleType.Logarithmic ? 32 : 0);
			flags |= (this.scaling.ReversePlotOrder ? 64 : 0) | (this.scaling.Crosses == AxisCrosses.Maximum ? 128 : 0);
			writer.WriteUInt16(flags);
			writer.ᜊ();
		}
		else
		{
			writer.ᜀ((RecordWriterMode)0x1020);
			writer.WriteUInt16(Math.Max(1, (int)this.scaling.CrossesAt));
			writer.WriteUInt16(Math.Max(1, this.scaling.TickLabelSpacing));
			writer.WriteUInt16(Math.Max(1, this.scaling.TickMarkSpacing));
			writer.WriteUInt16((this.scaling.AxisBetweenCategories ? 1 : 0) | (this.scaling.Crosses == AxisCrosses.Maximum ? 2 : 0) | (this.scaling.ReversePlotOrder ? 4 : 0));
			writer.ᜊ();
		}
		writer.ᜀ((RecordWriterMode)0x101E);
		writer.WriteByte((int)this.majorTickMark);
		writer.WriteByte((int)this.minorTickMark);
		writer.WriteByte((int)this.tickLabelPosition);
		writer.WriteByte(1);
		writer.WriteZeros(20);
		writer.WriteUInt16(0x23);
		writer.WriteUInt16(77);
		writer.WriteUInt16(this.tickLabels.Orientation);
		writer.ᜊ();
		writer.ᜀ((RecordWriterMode)0x1021);
		writer.WriteUInt16(0);
		writer.ᜊ();
		this.format.ᜆ(writer);
		if (this.hasMajorGridlines)
		{
			writer.ᜀ((RecordWriterMode)0x1021);
			writer.WriteUInt16(1);
			writer.ᜊ();
			this.majorGridlines.Formatting.ᜆ(writer);
		}
		if (this.hasMinorGridlines)
		{
			writer.ᜀ((RecordWriterMode)0x1021);
			writer.WriteUInt16(2);
			writer.ᜊ();
			this.minorGridlines.Formatting.ᜆ(writer);
		}
		writer.WriteChartEnd();
	}

	/// <summary>
	/// Writes the title, when the axis has one, as a label attached to the axis.
	/// </summary>
	internal void ᜁ(RecordWriter writer)
	{
		if (this.hasTitle)
		{
			int link = this.type == AxisType.Value ? 2 : (this.type == AxisType.Category ? 3 : 7);
			AxisSettings.WriteLabel(writer, this.title.Text, link, this.title.Orientation);
		}
	}

	/// <summary>
	/// Reads a record of the axis block.
	/// </summary>
	internal void ReadRecord(RecordWriter reader, int type)
	{
		switch (type)
		{
		case 0x101F:
			this.scaling.Minimum = reader.ReadDoubleValue();
			this.scaling.Maximum = reader.ReadDoubleValue();
			this.scaling.MajorUnit = reader.ReadDoubleValue();
			this.scaling.MinorUnit = reader.ReadDoubleValue();
			this.scaling.CrossesAt = reader.ReadDoubleValue();
			int flags = reader.ReadUInt16();
			this.scaling.MinimumIsAuto = (flags & 1) != 0;
			this.scaling.MaximumIsAuto = (flags & 2) != 0;
			this.scaling.MajorUnitIsAuto = (flags & 4) != 0;
			this.scaling.MinorUnitIsAuto = (flags & 8) != 0;
			this.scaling.Crosses = (flags & 128) != 0 ? AxisCrosses.Maximum : ((flags & 16) != 0 ? AxisCrosses.Automatic : AxisCrosses.Custom);
			this.scaling.ScaleType = (flags & 32) != 0 ? ScaleType.Logarithmic : ScaleType.Linear;
			this.scaling.ReversePlotOrder = (flags & 64) != 0;
			break;
		case 0x1020:
			this.scaling.CrossesAt = reader.ReadUInt16();
			this.scaling.TickLabelSpacing = Math.Max(1, (int)reader.ReadUInt16());
			this.scaling.TickMarkSpacing = Math.Max(1, (int)reader.ReadUInt16());
			int range = reader.ReadUInt16();
			this.scaling.AxisBetweenCategories = (range & 1) != 0;
			this.scaling.Crosses = (range & 2) != 0 ? AxisCrosses.Maximum : AxisCrosses.Automatic;
			this.scaling.ReversePlotOrder = (range & 4) != 0;
			break;
		case 0x101E:
			this.majorTickMark = (TickMark)Math.Min((int)reader.ReadByte(), 3);
			this.minorTickMark = (TickMark)Math.Min((int)reader.ReadByte(), 3);
			this.tickLabelPosition = (TickLabelPosition)Math.Min((int)reader.ReadByte(), 3);
			break;
		}
	}

	/// <summary>
	/// The line an AxisLine record (0 the axis, 1 major and 2 minor gridlines) says the next
	/// LineFormat is for.
	/// </summary>
	internal CellFormat2 LineOf(int id)
	{
		switch (id)
		{
		case 1:
			this.hasMajorGridlines = true;
			return this.majorGridlines.Formatting;
		case 2:
			this.hasMinorGridlines = true;
			return this.minorGridlines.Formatting;
		case 0:
			return this.format;
		}
		return null;
	}

	internal void SetTitle(string text)
	{
		this.hasTitle = text != null;
		if (text != null)
		{
			this.title.SetText(text);
		}
	}

	/// <summary>
	/// Reads a child of the axis' element of the chart markup.
	/// </summary>
	internal void ᜀ(IAnchorValue reader, AxisGroup2.AxisGroupCollection.axa kind)
	{
		string value = reader.ᜍ("val");
		switch (reader.ElementName())
		{
		case "scaling":
			reader.ReadContent(delegate()
			{
				string setting = reader.ᜍ("val");
				switch (reader.ElementName())
				{
				case "orientation":
					this.scaling.ReversePlotOrder = setting == "maxMin";
					break;
				case "max":
					this.scaling.Maximum = Number(setting);
					this.scaling.MaximumIsAuto = false;
					break;
				case "min":
					this.scaling.Minimum = Number(setting);
					this.scaling.MinimumIsAuto = false;
					break;
				case "logBase":
					this.scaling.LogBase = Number(setting);
					this.scaling.ScaleType = ScaleType.Logarithmic;
					break;
				}
			});
			break;
		case "delete":
			this.hasAxis = !IsTrue(value);
			break;
		case "majorGridlines":
			this.hasMajorGridlines = true;
			ReadShape(reader, this.majorGridlines.Formatting);
			break;
		case "minorGridlines":
			this.hasMinorGridlines = true;
			ReadShape(reader, this.minorGridlines.Formatting);
			break;
		case "title":
			this.hasTitle = true;
			string text = AxisSettings.ReadTitleText(reader);
			if (text != null)
			{
				this.title.SetText(text);
			}
			break;
		case "numFmt":
			string code = reader.ᜍ("formatCode");
			if (code != null)
			{
				this.tickLabels.NumberFormat = code;
			}
			this.tickLabels.NumberFormatLinked = IsTrue(reader.ᜍ("sourceLinked"));
			break;
		case "majorTickMark":
			this.majorTickMark = TickMarkOf(value);
			break;
		case "minorTickMark":
			this.minorTickMark = TickMarkOf(value);
			break;
		case "tickLblPos":
			this.tickLabelPosition = value == "none" ? TickLabelPosition.None : (value == "low" ? TickLabelPosition.Low : (value == "high" ? TickLabelPosition.High : TickLabelPosition.NextToAxis));
			break;
		case "spPr":
			this.format.ᜂ(reader);
			break;
		case "crosses":
			this.GetCrossingAxis(false).scaling.Crosses = value == "max" ? AxisCrosses.Maximum : (value == "min" ? AxisCrosses.Minimum : AxisCrosses.Automatic);
			break;
		case "crossesAt":
			AxisAdapter crossed = this.GetCrossingAxis(false);
			crossed.scaling.Crosses = AxisCrosses.Custom;
			crossed.scaling.CrossesAt = Number(value);
			break;
		case "crossBetween":
			this.GetCrossingAxis(false).scaling.AxisBetweenCategories = value != "midCat";
			break;
		case "majorUnit":
			this.scaling.MajorUnit = Number(value);
			this.scaling.MajorUnitIsAuto = false;
			break;
		case "minorUnit":
			this.scaling.MinorUnit = Number(value);
			this.scaling.MinorUnitIsAuto = false;
			break;
		case "tickLblSkip":
			this.scaling.TickLabelSpacing = Math.Max(1, (int)Number(value));
			this.scaling.TickLabelSpacingIsAuto = false;
			break;
		case "tickMarkSkip":
			this.scaling.TickMarkSpacing = Math.Max(1, (int)Number(value));
			break;
		}
	}

	private static void ReadShape(IAnchorValue reader, CellFormat2 format)
	{
		reader.ReadContent(delegate()
		{
			if (reader.ElementName() == "spPr")
			{
				format.ᜂ(reader);
			}
		});
	}

	/// <summary>
	/// Writes the axis' element of the chart markup.
	/// </summary>
	internal void ᜁ(PartWriter writer)
	{
		string element = this.type == AxisType.Series ? "serAx" : (this.IsCategory() ? "catAx" : "valAx");
		writer.StartElement("c", element);
		writer.WriteIntElement("c", "axId", this.XmlId);
		writer.StartElement("c", "scaling");
		if (this.scaling.ScaleType == ScaleType.Logarithmic)
		{
			writer.WriteDoubleElement("c", "logBase", this.scaling.LogBase);
		}
		writer.WriteStringElement("c", "orientation", this.scaling.ReversePlotOrder ? "maxMin" : "minMax");
		if (!this.scaling.MaximumIsAuto)
		{
			writer.WriteDoubleElement("c", "max", this.scaling.Maximum);
		}
		if (!this.scaling.MinimumIsAuto)
		{
			writer.WriteDoubleElement("c", "min", this.scaling.Minimum);
		}
		writer.EndElement();
		writer.WriteBoolElement2("c", "delete", !this.hasAxis);
		bool horizontal = (this.type == AxisType.Value) == (this.GetChartGroup() != null && this.GetChartGroup().IsHorizontal);
		writer.WriteStringElement("c", "axPos", horizontal ? (this.group.Index() == 0 ? "b" : "t") : (this.group.Index() == 0 ? "l" : "r"));
		if (this.hasMajorGridlines)
		{
			WriteLines(writer, "majorGridlines", this.majorGridlines.Formatting);
		}
		if (this.hasMinorGridlines)
		{
			WriteLines(writer, "minorGridlines", this.minorGridlines.Formatting);
		}
		if (this.hasTitle)
		{
			AxisSettings.WriteTitleElement(writer, this.title.Text);
		}
		writer.StartElement("c", "numFmt");
		writer.WriteAttribute("formatCode", this.tickLabels.NumberFormat);
		writer.WriteAttribute("sourceLinked", this.tickLabels.NumberFormatLinked ? "1" : "0");
		writer.EndElement();
		writer.WriteStringElement("c", "majorTickMark", TickMarkText(this.majorTickMark));
		writer.WriteStringElement("c", "minorTickMark", TickMarkText(this.minorTickMark));
		writer.WriteStringElement("c", "tickLblPos", this.tickLabelPosition == TickLabelPosition.None ? "none" : (this.tickLabelPosition == TickLabelPosition.Low ? "low" : (this.tickLabelPosition == TickLabelPosition.High ? "high" : "nextTo")));
		this.format.ᜂ(writer);
		AxisAdapter crossing = this.GetCrossingAxis(false);
		writer.WriteIntElement("c", "crossAx", crossing.XmlId);
		AxisScaling crossed = crossing.scaling;
		if (crossed.Crosses == AxisCrosses.Custom)
		{
			writer.WriteDoubleElement("c", "crossesAt", crossed.CrossesAt);
		}
		else
		{
			writer.WriteStringElement("c", "crosses", crossed.Crosses == AxisCrosses.Maximum ? "max" : (crossed.Crosses == AxisCrosses.Minimum ? "min" : "autoZero"));
		}
		if (this.type == AxisType.Value)
		{
			writer.WriteStringElement("c", "crossBetween", crossed.AxisBetweenCategories ? "between" : "midCat");
		}
		if (!this.scaling.MajorUnitIsAuto && !this.IsCategory())
		{
			writer.WriteDoubleElement("c", "majorUnit", this.scaling.MajorUnit);
		}
		writer.EndElement();
	}

	private static void WriteLines(PartWriter writer, string element, CellFormat2 format)
	{
		writer.StartElement("c", element);
		format.ᜂ(writer);
		writer.EndElement();
	}

	private static TickMark TickMarkOf(string value)
	{
		switch (value)
		{
		case "none":
			return TickMark.None;
		case "in":
			return TickMark.Inside;
		case "cross":
			return TickMark.Cross;
		default:
			return TickMark.Outside;
		}
	}

	private static string TickMarkText(TickMark mark)
	{
		switch (mark)
		{
		case TickMark.None:
			return "none";
		case TickMark.Inside:
			return "in";
		case TickMark.Cross:
			return "cross";
		default:
			return "out";
		}
	}

	internal static double Number(string value)
	{
		double number;
		return value != null && double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number) ? number : 0.0;
	}

	internal static bool IsTrue(string value)
	{
		return value == null || value == "1" || value == "true";
	}
}
