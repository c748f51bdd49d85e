using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using SpreadsheetGear;
using SpreadsheetGear.IO.Packaging;

/// <summary>
/// The workbook part of the binary (xls) and Open XML (xlsx) files: the tables the sheets refer
/// to by index (fonts, number formats, cell formats, shared strings), the list of sheets and the
/// workbook settings. The sheets read and write their own records and parts
/// (Worksheet2.ReadRecords, SerializeImpl, ReadWorksheet, WriteWorksheet).
/// </summary>
internal static class WorkbookFile
{
    private const int BiffVersion = 0x0600;
    private const int GlobalsSubstream = 0x0005;
    private const int WorksheetSubstream = 0x0010;
    private const int ChartSubstream = 0x0020;

    /// <summary>
    /// The binary format has 16 cell formats of its own in front of the workbook's: 15 style
    /// formats and the default cell format, 15, which cells without a format of their own take.
    /// </summary>
    private const int FirstCellXf = 16;

    private const string WorksheetType = "application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml";
    private const string ChartsheetType = "application/vnd.openxmlformats-officedocument.spreadsheetml.chartsheet+xml";
    private const string StylesType = "application/vnd.openxmlformats-officedocument.spreadsheetml.styles+xml";
    private const string SharedStringsType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sharedStrings+xml";
    private const string RelationshipBase = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/";

    private sealed class SheetEntry
    {
        internal string Name;
        internal string Target;
        internal int Position;
        internal SheetType Type;
        internal SheetVisibility Visibility;
    }

    #region one sheet

    /// <summary>
    /// Saves a sheet (or a range of it, for the text formats) on its own: as text, or as a
    /// workbook holding a copy of the sheet only.
    /// </summary>
    internal static void SaveSheet(Worksheet2 sheet, Worksheet2.RangeImpl range, Stream stream, FileFormat format)
    {
        if (format == FileFormat.CSV || format == FileFormat.UnicodeText)
        {
            SheetText.Write(range != null ? (IRange)range : ((IWorksheet)sheet).UsedRange, stream, format);
            return;
        }
        IWorkbook book = ((IWorksheet)sheet).WorkbookSet.Workbooks.Add();
        try
        {
            sheet.CopyBefore(book.Sheets[0]);
            while (book.Sheets.Count > 1)
            {
                book.Sheets[1].Delete();
            }
            book.SaveToStream(stream, format);
        }
        finally
        {
            book.Close();
        }
    }

    internal static void SaveSheet(Worksheet2 sheet, Worksheet2.RangeImpl range, string path, FileFormat format)
    {
        using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
        {
            SaveSheet(sheet, range, stream, format);
        }
    }

    internal static byte[] SaveSheet(Worksheet2 sheet, Worksheet2.RangeImpl range, FileFormat format)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            SaveSheet(sheet, range, stream, format);
            return stream.ToArray();
        }
    }

    #endregion

    #region binary

    /// <summary>
    /// Fills the workbook from the Workbook stream of a compound file: the workbook records
    /// first, then each sheet from the offset its BoundSheet record gives.
    /// </summary>
    internal static void ReadBiff(EvaluationContext workbook, CompoundFile file, StorageEntry workbookStream)
    {
        IFormulaReader reader = new IFormulaReader(workbook.czp, workbookStream.GetData());
        reader.SetWorkbook(workbook);
        reader.ReadRecord();
        if (reader.RecordType() != RecordWriterMode.Bof || reader.ReadUInt16() != BiffVersion || reader.ReadUInt16() != GlobalsSubstream)
        {
            reader.ThrowCorrupt();
        }
        List<SheetEntry> sheets = new List<SheetEntry>();
        int activeSheet = 0;
        bool done = false;
        while (!done)
        {
            reader.ReadRecord();
            switch (reader.RecordType())
            {
                case RecordWriterMode.Eof:
                    done = true;
                    break;
                case RecordWriterMode.DateMode:
                    workbook.SetDate1904(reader.ReadUInt16() != 0);
                    break;
                case RecordWriterMode.Precision:
                    workbook.PrecisionAsDisplayed = reader.ReadUInt16() == 0;
                    break;
                case RecordWriterMode.Window1:
                    reader.RequireLength(12);
                    activeSheet = reader.ReadUInt16At(10);
                    break;
                case RecordWriterMode.Font:
                    reader.Context.Fonts.Add(ReadFont(reader, workbook));
                    break;
                case RecordWriterMode.Format:
                    workbook.NumberFormats().ReadFormatBinary(reader);
                    break;
                case RecordWriterMode.Xf:
                    reader.Context.Styles.Add(ReadXf(reader, workbook));
                    break;
                case RecordWriterMode.BoundSheet:
                    sheets.Add(ReadBoundSheet(reader));
                    break;
                case RecordWriterMode.Sst:
                    ReadSst(reader, workbook.SharedStrings());
                    break;
                case RecordWriterMode.SupBook:
                    BondFunctions.ResolvedRef.Read(reader);
                    break;
                case RecordWriterMode.ExternSheet:
                    workbook.GetAreaReferences().ReadAreas(reader, null);
                    break;
            }
        }
        if (reader.Context.Styles.Count == 0)
        {
            reader.ThrowCorrupt();
        }
        reader.Prepared = true;
        for (int i = 0; i < sheets.Count; i++)
        {
            SheetEntry entry = sheets[i];
            Worksheet2 sheet = workbook.InsertSheet(i, entry.Type);
            sheet.Name = entry.Name;
            reader.SeekStream(entry.Position);
            reader.ReadRecord();
            if (reader.RecordType() != RecordWriterMode.Bof || reader.ReadUInt16() != BiffVersion)
            {
                reader.ThrowCorrupt();
            }
            int substream = reader.ReadUInt16();
            if (substream != (entry.Type == SheetType.Chart ? ChartSubstream : WorksheetSubstream))
            {
                reader.ThrowCorrupt();
            }
            sheet.ReadRecords(reader);
        }
        FinishSheets(workbook, sheets, activeSheet);
    }

    /// <summary>
    /// Sets what could not be set while sheets were still being added: which sheets are hidden
    /// (at least one stays visible) and which one is active.
    /// </summary>
    private static void FinishSheets(EvaluationContext workbook, List<SheetEntry> sheets, int activeSheet)
    {
        if (sheets.Count == 0)
        {
            throw new IOException("The workbook has no sheets.");
        }
        for (int i = 0; i < sheets.Count; i++)
        {
            if (sheets[i].Visibility != SheetVisibility.Visible)
            {
                workbook.GetSheet(i).Visible = sheets[i].Visibility;
            }
        }
        if (activeSheet >= 0 && activeSheet < sheets.Count && workbook.GetSheet(activeSheet).Visible == SheetVisibility.Visible)
        {
            workbook.Activate(workbook.GetSheet(activeSheet));
        }
    }

    private static SheetEntry ReadBoundSheet(IFormulaReader reader)
    {
        SheetEntry entry = new SheetEntry();
        entry.Position = reader.ReadInt32();
        switch (reader.ReadByte() & 3)
        {
            case 0:
                entry.Visibility = SheetVisibility.Visible;
                break;
            case 1:
                entry.Visibility = SheetVisibility.Hidden;
                break;
            default:
                entry.Visibility = SheetVisibility.VeryHidden;
                break;
        }
        switch (reader.ReadByte())
        {
            case 0:
                entry.Type = SheetType.Worksheet;
                break;
            case 2:
                entry.Type = SheetType.Chart;
                break;
            default:
                throw new IOException("Unable to open workbooks with macro or dialog sheets.");
        }
        entry.Name = ReadShortString(reader);
        return entry;
    }

    /// <summary>
    /// A string of 8-bit length with its option byte (ShortXLUnicodeString).
    /// </summary>
    private static string ReadShortString(RecordWriter reader)
    {
        int length = reader.ReadByte();
        int options = reader.ReadByte();
        CharBuffer text = new CharBuffer(length + 1);
        reader.ᜀ(length, options & 1, ref text);
        return text.ToString();
    }

    /// <summary>
    /// A font of the binary format. Only the name and the height are kept: a FontSpec is built
    /// from those two.
    /// </summary>
    private static FontSpec ReadFont(RecordWriter reader, EvaluationContext workbook)
    {
        reader.RequireLength(16);
        int height = reader.ReadUInt16At(0);
        reader.Skip(14);
        string name = ReadShortString(reader);
        return workbook.FontTable().FontFor(new FontSpec(name, height));
    }

    /// <summary>
    /// The font of a font index of the binary format, in which index 4 does not exist.
    /// </summary>
    private static FontSpec FontAt(RecordWriter reader, EvaluationContext workbook, int index)
    {
        if (index > 4)
        {
            index--;
        }
        else if (index == 4)
        {
            index = 0;
        }
        return index < reader.Context.Fonts.Count ? reader.Context.Fonts[index] : workbook.FontTable().Default();
    }

    /// <summary>
    /// A cell format (XF): font, number format, alignment and protection, as one of the
    /// workbook's formats.
    /// </summary>
    private static CellRecord ReadXf(RecordWriter reader, EvaluationContext workbook)
    {
        reader.RequireLength(20);
        FontSpec font = FontAt(reader, workbook, reader.ReadUInt16());
        NumberFormat2 numberFormat = workbook.NumberFormats().ReadFormatRef(reader);
        int type = reader.ReadUInt16();
        int alignment = reader.ReadByte();
        int rotation = reader.ReadByte();
        int indent = reader.ReadByte();
        int used = reader.ReadByte();
        reader.Skip(10);
        CellRecord.CellReferenceKind table = workbook.GetFormatTable();
        CellRecord format = table.CreateDefault(font, numberFormat);
        bool styleFormat = (type & 4) != 0;
        format.SetLocked((type & 1) != 0);
        format.SetFormulaHidden((type & 2) != 0);
        format.SetPrefix((type & 8) != 0);
        format.SetHorizontalAlignment((HAlign)(alignment & 7));
        format.SetWrapText((alignment & 8) != 0);
        format.SetVerticalAlignment((VAlign)((alignment >> 4) & 7));
        format.SetOrientation(ToOrientation(rotation));
        format.SetIndentLevel(indent & 15);
        format.SetShrinkToFit((indent & 16) != 0);
        // A cell format says which groups it sets itself; a style format sets all of them.
        format.SetNumberFormatDefined(styleFormat || (used & 4) != 0);
        format.SetAlignmentDefined(styleFormat || (used & 16) != 0);
        format.SetProtectionDefined(styleFormat || (used & 128) != 0);
        format.SetStyle(workbook.GetStyleMapper().Normal());
        return table.Intern(format);
    }

    /// <summary>
    /// The rotation of the files (0 to 90 up, 91 to 180 down, 255 stacked) as degrees from -90
    /// to 90, or 255: 135 gives -45.
    /// </summary>
    private static int ToOrientation(int rotation)
    {
        return rotation > 90 && rotation <= 180 ? 90 - rotation : rotation;
    }

    private static int FromOrientation(int orientation)
    {
        return orientation < 0 ? 90 - orientation : orientation;
    }

    /// <summary>
    /// The shared strings, added to the workbook's text table in file order. A string may go on
    /// in a Continue record, which repeats the option byte; formatting runs and phonetic data are
    /// skipped.
    /// </summary>
    private static void ReadSst(RecordWriter reader, ValueRecorder recorder)
    {
        reader.RequireLength(8);
        reader.ReadInt32();
        int count = reader.ReadInt32();
        CharBuffer text = new CharBuffer(32);
        for (int i = 0; i < count; i++)
        {
            NextContinue(reader);
            int length = reader.ReadUInt16();
            int options = reader.ReadByte();
            int runs = (options & 8) != 0 ? reader.ReadUInt16() : 0;
            int extra = (options & 4) != 0 ? reader.ReadInt32() : 0;
            text.SetLength(0);
            for (int c = 0; c < length; c++)
            {
                if (reader.Remaining() == 0)
                {
                    NextContinue(reader);
                    options = (options & ~1) | (reader.ReadByte() & 1);
                }
                text.Append((options & 1) != 0 ? (char)reader.ReadUInt16() : (char)reader.ReadByte());
            }
            int skip = runs * 4 + extra;
            while (skip > 0)
            {
                NextContinue(reader);
                int part = Math.Min(skip, reader.Remaining());
                reader.Skip(part);
                skip -= part;
            }
            reader.Context.SharedStrings.Add(recorder.AddString(ref text));
        }
    }

    /// <summary>
    /// Goes on to the Continue record after the current one when the current one is used up.
    /// </summary>
    private static void NextContinue(RecordWriter reader)
    {
        if (reader.Remaining() == 0)
        {
            reader.ReadRecord();
            if (reader.RecordType() != RecordWriterMode.Continue)
            {
                reader.ThrowCorrupt();
            }
        }
    }

    /// <summary>
    /// Writes the workbook as a compound file holding a Workbook stream. The sheets are written
    /// first, so the shared strings they use are known when the workbook records are written in
    /// front of them.
    /// </summary>
    internal static void WriteBiff(EvaluationContext workbook, Stream stream, CalcState password)
    {
        if (password != null)
        {
            throw new NotSupportedException("Saving password protected workbooks is not supported.");
        }
        CellRecord.CellReferenceKind table = workbook.GetFormatTable();
        List<FontSpec> fonts = CollectFonts(workbook);
        // Custom number formats are renumbered by SaveBinary, so it runs before anything refers
        // to them.
        IFormulaReader formats = new IFormulaReader(workbook.czp);
        workbook.NumberFormats().SaveBinary(formats);
        formats.EndRecord();
        for (int i = 0; i < table.Count(); i++)
        {
            table.GetAt(i).SetIndex(FirstCellXf + i);
        }
        IFormulaReader sheetWriter = new IFormulaReader(workbook.czp);
        sheetWriter.SetWorkbook(workbook);
        int[] positions = new int[workbook.GetSheetCount()];
        try
        {
            for (int i = 0; i < positions.Length; i++)
            {
                Worksheet2 sheet = workbook.GetSheet(i);
                positions[i] = (int)sheetWriter.ᜄ();
                WriteBof(sheetWriter, sheet.Type == SheetType.Chart ? ChartSubstream : WorksheetSubstream);
                sheetWriter.Attach(sheet);
                sheet.SerializeImpl(sheetWriter);
                sheetWriter.BeginRecord(RecordWriterMode.Eof);
                sheetWriter.EndRecord();
            }
        }
        finally
        {
            for (int i = 0; i < table.Count(); i++)
            {
                table.GetAt(i).SetIndex(i);
            }
        }
        byte[] sheetBytes = sheetWriter.GetBytes();

        IFormulaReader writer = new IFormulaReader(workbook.czp);
        writer.SetWorkbook(workbook);
        WriteBof(writer, GlobalsSubstream);
        writer.BeginRecord(RecordWriterMode.CodePage);
        writer.WriteUInt16(1200);
        writer.BeginRecord(RecordWriterMode.Window1);
        writer.WriteZeros(8);
        writer.WriteUInt16(0x38);
        writer.WriteUInt16(workbook.GetActiveSheetIndex());
        writer.WriteUInt16(0);
        writer.WriteUInt16(1);
        writer.WriteUInt16(600);
        writer.BeginRecord(RecordWriterMode.DateMode);
        writer.WriteUInt16(workbook.Date1904 ? 1 : 0);
        writer.BeginRecord(RecordWriterMode.Precision);
        writer.WriteUInt16(workbook.PrecisionAsDisplayed ? 0 : 1);
        for (int i = 0; i < fonts.Count; i++)
        {
            WriteFont(writer, fonts[i]);
            if (i == 0)
            {
                // Indexes 1 to 3 repeat the default font; index 4 is never written.
                WriteFont(writer, fonts[0]);
                WriteFont(writer, fonts[0]);
                WriteFont(writer, fonts[0]);
            }
        }
        writer.EndRecord();
        byte[] formatBytes = formats.GetBytes();
        writer.AppendRecords(formatBytes);
        for (int i = 0; i < FirstCellXf; i++)
        {
            WriteDefaultXf(writer, i < FirstCellXf - 1);
        }
        for (int i = 0; i < table.Count(); i++)
        {
            WriteXf(writer, table.GetAt(i), fonts);
        }
        writer.BeginRecord(RecordWriterMode.Style);
        writer.WriteUInt16(0x8000);
        writer.WriteByte(0);
        writer.WriteByte(255);
        RecordWriter.StreamPosition[] offsets = new RecordWriter.StreamPosition[positions.Length];
        for (int i = 0; i < positions.Length; i++)
        {
            Worksheet2 sheet = workbook.GetSheet(i);
            writer.BeginRecord(RecordWriterMode.BoundSheet);
            writer.ᜀ(ref offsets[i]);
            writer.WriteInt32(0);
            writer.WriteByte(sheet.Visible == SheetVisibility.Visible ? 0 : sheet.Visible == SheetVisibility.Hidden ? 1 : 2);
            writer.WriteByte(sheet.Type == SheetType.Chart ? 2 : 0);
            WriteShortString(writer, sheet.Name);
        }
        WriteSst(writer, workbook.SharedStrings(), sheetWriter.Context.SharedStrings);
        writer.BeginRecord(RecordWriterMode.Eof);
        writer.EndRecord();
        uint globalsLength = writer.ᜄ();
        for (int i = 0; i < positions.Length; i++)
        {
            writer.ᜀ(ref offsets[i], 0, globalsLength + (uint)positions[i]);
        }
        writer.AppendRecords(sheetBytes);

        byte[] bytes = writer.GetBytes();
        CompoundFile file = new CompoundFile();
        using (CompoundStream workbookStream = file.Root().CreateStream("Workbook", bytes.Length))
        {
            workbookStream.Write(bytes, 0, bytes.Length);
        }
        file.Save(stream);
    }

    private static void WriteBof(RecordWriter writer, int substream)
    {
        writer.BeginRecord(RecordWriterMode.Bof);
        writer.WriteUInt16(BiffVersion);
        writer.WriteUInt16(substream);
        writer.WriteUInt16(0x0DBB);
        writer.WriteUInt16(0x07CC);
        writer.WriteInt32(0);
        writer.WriteInt32(BiffVersion);
        writer.EndRecord();
    }

    /// <summary>
    /// The workbook's default font first, then each other font of the formats once.
    /// </summary>
    private static List<FontSpec> CollectFonts(EvaluationContext workbook)
    {
        List<FontSpec> fonts = new List<FontSpec>();
        fonts.Add(workbook.FontTable().Default());
        CellRecord.CellReferenceKind table = workbook.GetFormatTable();
        for (int i = 0; i < table.Count(); i++)
        {
            FontSpec font = table.GetAt(i).GetFontSpec();
            if (font != null && IndexOfFont(fonts, font) < 0)
            {
                fonts.Add(font);
            }
        }
        return fonts;
    }

    private static int IndexOfFont(List<FontSpec> fonts, FontSpec font)
    {
        for (int i = 0; i < fonts.Count; i++)
        {
            if ((object)fonts[i] == (object)font || fonts[i].Equals(font))
            {
                return i;
            }
        }
        return -1;
    }

    private static void WriteFont(RecordWriter writer, FontSpec font)
    {
        writer.BeginRecord(RecordWriterMode.Font);
        writer.WriteUInt16((int)font.FontSizeTwips());
        writer.WriteUInt16((font.ᜑ() ? 2 : 0) | (font.hsj() ? 8 : 0));
        writer.WriteUInt16(0x7FFF);
        writer.WriteUInt16(font.ᜍ() ? 700 : 400);
        writer.WriteUInt16(0);
        writer.WriteByte(0);
        writer.WriteByte(0);
        writer.WriteByte(font.ᜎ());
        writer.WriteByte(0);
        WriteShortString(writer, font.FontName());
    }

    private static void WriteShortString(RecordWriter writer, string value)
    {
        CharBuffer text = new CharBuffer(value);
        bool compressed = text.IsCompressible();
        char[] chars = text.Chars();
        writer.WriteByte(text.Length());
        writer.WriteByte(compressed ? 0 : 1);
        for (int i = 1; i <= text.Length(); i++)
        {
            if (compressed)
            {
                writer.WriteByte(chars[i]);
            }
            else
            {
                writer.WriteUInt16(chars[i]);
            }
        }
    }

    /// <summary>
    /// One of the 16 formats in front of the workbook's: a style format, or the default cell
    /// format (General, default font, locked, bottom aligned).
    /// </summary>
    private static void WriteDefaultXf(RecordWriter writer, bool style)
    {
        writer.BeginRecord(RecordWriterMode.Xf);
        writer.WriteUInt16(0);
        writer.WriteUInt16(0);
        writer.WriteUInt16(style ? 0xFFF5 : 0x0001);
        writer.WriteByte(0x20);
        writer.WriteByte(0);
        writer.WriteByte(0);
        writer.WriteByte(0);
        writer.WriteZeros(8);
        writer.WriteUInt16(0x20C0);
    }

    private static void WriteXf(RecordWriter writer, CellRecord format, List<FontSpec> fonts)
    {
        int font = IndexOfFont(fonts, format.GetFontSpec());
        writer.BeginRecord(RecordWriterMode.Xf);
        writer.WriteUInt16(font <= 0 ? 0 : font + 4);
        writer.WriteUInt16(format.GetNumberFormat().Id());
        writer.WriteUInt16((format.Locked() ? 1 : 0) | (format.FormulaHidden() ? 2 : 0) | (format.QuotePrefix() ? 8 : 0));
        writer.WriteByte((int)format.HorizontalAlignment() | (format.WrapText() ? 8 : 0) | (int)format.VerticalAlignment() << 4);
        writer.WriteByte(FromOrientation(format.Orientation()));
        writer.WriteByte(format.IndentLevel() & 15 | (format.ShrinkToFit() ? 16 : 0));
        writer.WriteByte((format.NumberFormatDefined() ? 4 : 0) | 8 | (format.AlignmentDefined() ? 16 : 0) | (format.ProtectionDefined() ? 128 : 0));
        writer.WriteZeros(8);
        writer.WriteUInt16(0x20C0);
    }

    /// <summary>
    /// The shared strings the sheets used, in the order of their indexes. A string's header is
    /// never split from its first characters by a Continue record.
    /// </summary>
    private static void WriteSst(RecordWriter writer, ValueRecorder recorder, List<int> strings)
    {
        writer.BeginRecord(RecordWriterMode.Sst);
        writer.WriteInt32(strings.Count);
        writer.WriteInt32(strings.Count);
        CharBuffer text = new CharBuffer(32);
        for (int i = 0; i < strings.Count; i++)
        {
            text.Assign(recorder.Entries()[strings[i]].GetString(recorder));
            writer.Reserve(8);
            writer.WriteString(ref text);
        }
        writer.EndRecord();
    }

    #endregion

    #region Open XML

    /// <summary>
    /// Fills the workbook from the workbook part of a package, its styles and shared strings
    /// parts, and the sheet parts it lists.
    /// </summary>
    internal static void ReadOpenXml(EvaluationContext workbook, Binding package)
    {
        package.Workbook = workbook;
        string workbookPart = package.MainPartName();
        if (workbookPart == null)
        {
            Binding.ThrowInvalidPackage();
        }
        List<SheetEntry> sheets = new List<SheetEntry>();
        int activeSheet = 0;
        using (XmlIntReader reader = package.OpenPart(workbookPart))
        {
            if (reader == null)
            {
                Binding.ThrowInvalidPackage();
            }
            reader.ReadRoot("workbook", Binding.MainNamespace, delegate
            {
                reader.ReadChildren(delegate
                {
                    switch (reader.ElementName())
                    {
                        case "workbookPr":
                            reader.ReadAttributes(delegate
                            {
                                if (reader.AttributeName() == "date1904")
                                {
                                    workbook.SetDate1904(reader.ReadBool());
                                }
                            });
                            break;
                        case "bookViews":
                            reader.ReadChildren(delegate
                            {
                                reader.ReadAttributes(delegate
                                {
                                    if (reader.AttributeName() == "activeTab")
                                    {
                                        activeSheet = reader.ReadInt();
                                    }
                                });
                            });
                            break;
                        case "sheets":
                            reader.ReadChildren(delegate
                            {
                                if (reader.ElementName() != "sheet")
                                {
                                    reader.SkipElement();
                                    return;
                                }
                                SheetEntry entry = new SheetEntry();
                                reader.ReadAttributes(delegate
                                {
                                    switch (reader.AttributeName())
                                    {
                                        case "name":
                                            entry.Name = reader.AttributeValue();
                                            break;
                                        case "state":
                                            string state = reader.AttributeValue();
                                            entry.Visibility = state == "hidden" ? SheetVisibility.Hidden : state == "veryHidden" ? SheetVisibility.VeryHidden : SheetVisibility.Visible;
                                            break;
                                        case "id":
                                            if (reader.GetXmlReader().NamespaceURI == Binding.RelationshipNamespace)
                                            {
                                                entry.Target = reader.AttributeValue();
                                            }
                                            break;
                                    }
                                });
                                if (entry.Name == null || entry.Target == null)
                                {
                                    reader.ThrowInvalid();
                                }
                                sheets.Add(entry);
                            });
                            break;
                        case "calcPr":
                            reader.ReadAttributes(delegate
                            {
                                if (reader.AttributeName() == "fullPrecision")
                                {
                                    workbook.PrecisionAsDisplayed = !reader.ReadBool();
                                }
                                else if (reader.AttributeName() == "refMode")
                                {
                                    workbook.SetUsesR1C1(reader.AttributeValue() == "R1C1");
                                }
                            });
                            break;
                        default:
                            reader.SkipElement();
                            break;
                    }
                });
            });
        }
        string stylesPart = package.RelatedPartNameByType(workbookPart, RelationshipBase + "styles");
        if (stylesPart != null)
        {
            ReadStyles(workbook, package, stylesPart);
        }
        if (package.StyleSheet.CellFormats.Count == 0)
        {
            package.StyleSheet.CellFormats.ᜀ(workbook.GetNormalFormat());
        }
        string stringsPart = package.RelatedPartNameByType(workbookPart, RelationshipBase + "sharedStrings");
        if (stringsPart != null)
        {
            ReadSharedStrings(workbook, package, stringsPart);
        }
        for (int i = 0; i < sheets.Count; i++)
        {
            SheetEntry entry = sheets[i];
            string partName = package.RelatedPartName(workbookPart, entry.Target);
            XmlIntReader reader = partName != null ? package.OpenPart(partName) : null;
            if (reader == null)
            {
                Binding.ThrowInvalidPackage();
            }
            using (reader)
            {
                entry.Type = package.ContentTypeOf(partName) == ChartsheetType ? SheetType.Chart : SheetType.Worksheet;
                Worksheet2 sheet = workbook.InsertSheet(i, entry.Type);
                sheet.Name = entry.Name;
                if (entry.Type == SheetType.Chart)
                {
                    sheet.ReadChartsheet(reader);
                }
                else
                {
                    sheet.ReadWorksheet(reader, false, EvaluationContext.ParseOptions.None);
                }
            }
        }
        FinishSheets(workbook, sheets, activeSheet);
    }

    /// <summary>
    /// The number formats, the fonts and the cell formats (cellXfs) of the styles part; the cell
    /// formats go to the package's table in file order, where the sheets find them by index.
    /// </summary>
    private static void ReadStyles(EvaluationContext workbook, Binding package, string partName)
    {
        List<FontSpec> fonts = new List<FontSpec>();
        using (XmlIntReader reader = package.OpenPart(partName))
        {
            if (reader == null)
            {
                Binding.ThrowInvalidPackage();
            }
            reader.ReadRoot("styleSheet", Binding.MainNamespace, delegate
            {
                reader.ReadChildren(delegate
                {
                    switch (reader.ElementName())
                    {
                        case "numFmts":
                            workbook.NumberFormats().ReadFormats(reader);
                            break;
                        case "fonts":
                            reader.ReadChildren(delegate
                            {
                                fonts.Add(ReadFontElement(reader, workbook));
                            });
                            break;
                        case "cellXfs":
                            reader.ReadChildren(delegate
                            {
                                package.StyleSheet.CellFormats.ᜀ(ReadXfElement(reader, workbook, fonts));
                            });
                            break;
                        default:
                            reader.SkipElement();
                            break;
                    }
                });
            });
        }
    }

    /// <summary>
    /// A font element; as in the binary format, only the name and the size are kept.
    /// </summary>
    private static FontSpec ReadFontElement(IAnchorValue reader, EvaluationContext workbook)
    {
        FontSpec defaultFont = workbook.FontTable().Default();
        string name = defaultFont.FontName();
        int height = (int)defaultFont.FontSizeTwips();
        reader.ReadChildren(delegate
        {
            switch (reader.ElementName())
            {
                case "name":
                    name = reader.GetXmlReader().GetAttribute("val") ?? name;
                    reader.SkipElement();
                    break;
                case "sz":
                    string size = reader.GetXmlReader().GetAttribute("val");
                    if (size != null)
                    {
                        height = (int)Math.Round(double.Parse(size, CultureInfo.InvariantCulture) * 20.0);
                    }
                    reader.SkipElement();
                    break;
                default:
                    reader.SkipElement();
                    break;
            }
        });
        return workbook.FontTable().FontFor(new FontSpec(name, height));
    }

    private static CellRecord ReadXfElement(IAnchorValue reader, EvaluationContext workbook, List<FontSpec> fonts)
    {
        CellRecord.CellReferenceKind table = workbook.GetFormatTable();
        FontSpec font = workbook.FontTable().Default();
        NumberFormat2 numberFormat = workbook.NumberFormats().GeneralFormat();
        bool applyNumberFormat = false;
        bool applyAlignment = false;
        bool applyProtection = false;
        reader.ReadAttributes(delegate
        {
            switch (reader.AttributeName())
            {
                case "numFmtId":
                    numberFormat = workbook.NumberFormats().GetOrLoad(reader.ReadInt(0, 65535));
                    break;
                case "fontId":
                    int index = reader.ReadInt();
                    if (index >= 0 && index < fonts.Count)
                    {
                        font = fonts[index];
                    }
                    break;
                case "applyNumberFormat":
                    applyNumberFormat = reader.ReadBool();
                    break;
                case "applyAlignment":
                    applyAlignment = reader.ReadBool();
                    break;
                case "applyProtection":
                    applyProtection = reader.ReadBool();
                    break;
            }
        });
        CellRecord format = table.CreateDefault(font, numberFormat);
        reader.ReadChildren(delegate
        {
            switch (reader.ElementName())
            {
                case "alignment":
                    reader.ReadAttributes(delegate
                    {
                        switch (reader.AttributeName())
                        {
                            case "horizontal":
                                format.SetHorizontalAlignment(ParseHorizontal(reader.AttributeValue()));
                                break;
                            case "vertical":
                                format.SetVerticalAlignment(ParseVertical(reader.AttributeValue()));
                                break;
                            case "wrapText":
                                format.SetWrapText(reader.ReadBool());
                                break;
                            case "shrinkToFit":
                                format.SetShrinkToFit(reader.ReadBool());
                                break;
                            case "indent":
                                format.SetIndentLevel(reader.ReadInt(0, 250));
                                break;
                            case "textRotation":
                                format.SetOrientation(ToOrientation(reader.ReadInt(0, 255)));
                                break;
                        }
                    });
                    break;
                case "protection":
                    reader.ReadAttributes(delegate
                    {
                        switch (reader.AttributeName())
                        {
                            case "locked":
                                format.SetLocked(reader.ReadBool());
                                break;
                            case "hidden":
                                format.SetFormulaHidden(reader.ReadBool());
                                break;
                        }
                    });
                    break;
                default:
                    reader.SkipElement();
                    break;
            }
        });
        format.SetNumberFormatDefined(applyNumberFormat);
        format.SetAlignmentDefined(applyAlignment);
        format.SetProtectionDefined(applyProtection);
        format.SetStyle(workbook.GetStyleMapper().Normal());
        return table.Intern(format);
    }

    private static readonly string[] HorizontalNames = { "general", "left", "center", "right", "fill", "justify", "centerContinuous", "distributed" };
    private static readonly string[] VerticalNames = { "top", "center", "bottom", "justify", "distributed" };

    private static HAlign ParseHorizontal(string value)
    {
        int index = Array.IndexOf(HorizontalNames, value);
        return index < 0 ? HAlign.General : (HAlign)index;
    }

    private static VAlign ParseVertical(string value)
    {
        int index = Array.IndexOf(VerticalNames, value);
        return index < 0 ? VAlign.Bottom : (VAlign)index;
    }

    /// <summary>
    /// The si elements of the shared strings part, added to the workbook's text table; the
    /// package maps their positions to the table's indexes.
    /// </summary>
    private static void ReadSharedStrings(EvaluationContext workbook, Binding package, string partName)
    {
        using (XmlIntReader reader = package.OpenPart(partName))
        {
            if (reader == null)
            {
                Binding.ThrowInvalidPackage();
            }
            CharBuffer text = new CharBuffer(32);
            reader.ReadRoot("sst", Binding.MainNamespace, delegate
            {
                reader.ReadChildren(delegate
                {
                    if (reader.ElementName() != "si")
                    {
                        reader.SkipElement();
                        return;
                    }
                    CharBuffer.NumberSection[] runs;
                    package.ReadInlineString(reader, ref text, out runs);
                    package.AddSharedString(workbook.SharedStrings().AddString(ref text, runs));
                });
            });
        }
    }

    /// <summary>
    /// Writes the workbook as a package: the workbook part, a part for each sheet, the styles
    /// and the shared strings the sheets used.
    /// </summary>
    internal static void WriteOpenXml(EvaluationContext workbook, Stream stream, CalcStates format, CalcState password)
    {
        if (password != null)
        {
            throw new NotSupportedException("Saving password protected workbooks is not supported.");
        }
        Binding package = new Binding(workbook.czp);
        package.Workbook = workbook;
        // The sheets refer to cell formats by their position in the format table.
        CellRecord.CellReferenceKind table = workbook.GetFormatTable();
        for (int i = 0; i < table.Count(); i++)
        {
            table.GetAt(i).SetIndex(i);
        }
        package.ᜀ((IPackagePart)null, "/xl/workbook.xml", (format ?? CalcStates.Xlsx).ContentType, Binding.OfficeDocumentType, "rId1", new Action<PartWriter>(delegate(PartWriter writer)
        {
            WriteWorkbookPart(workbook, writer);
        }));
        package.Save(stream);
    }

    private static void WriteWorkbookPart(EvaluationContext workbook, PartWriter writer)
    {
        XmlWriter xml = writer.OutputWriter;
        xml.WriteStartElement("workbook", Binding.MainNamespace);
        xml.WriteAttributeString("xmlns", "r", null, Binding.RelationshipNamespace);
        if (workbook.Date1904)
        {
            writer.StartElement("workbookPr");
            writer.WriteBoolAttribute("date1904", true);
            writer.EndElement();
        }
        writer.StartElement("bookViews");
        writer.StartElement("workbookView");
        writer.WriteIntAttribute("activeTab", workbook.GetActiveSheetIndex());
        writer.EndElement();
        writer.EndElement();
        writer.StartElement("sheets");
        int worksheets = 0;
        int chartsheets = 0;
        for (int i = 0; i < workbook.GetSheetCount(); i++)
        {
            Worksheet2 sheet = workbook.GetSheet(i);
            string id = writer.NextRelationshipId();
            if (sheet.Type == SheetType.Chart)
            {
                writer.AddRelatedPart("/xl/chartsheets/sheet" + (++chartsheets).ToString(CultureInfo.InvariantCulture) + ".xml", ChartsheetType, RelationshipBase + "chartsheet", id, new Action<PartWriter>(sheet.WriteChartsheet));
            }
            else
            {
                writer.AddRelatedPart("/xl/worksheets/sheet" + (++worksheets).ToString(CultureInfo.InvariantCulture) + ".xml", WorksheetType, RelationshipBase + "worksheet", id, new Action<PartWriter>(sheet.WriteWorksheet));
            }
            writer.StartElement("sheet");
            writer.WriteStringAttribute("name", sheet.Name);
            writer.WriteIntAttribute("sheetId", i + 1);
            if (sheet.Visible != SheetVisibility.Visible)
            {
                writer.WriteStringAttribute("state", sheet.Visible == SheetVisibility.Hidden ? "hidden" : "veryHidden");
            }
            xml.WriteAttributeString("r", "id", Binding.RelationshipNamespace, id);
            writer.EndElement();
        }
        writer.EndElement();
        writer.StartElement("calcPr");
        if (workbook.ffx())
        {
            writer.WriteStringAttribute("refMode", "R1C1");
        }
        if (workbook.PrecisionAsDisplayed)
        {
            writer.WriteBoolAttribute("fullPrecision", false);
        }
        writer.EndElement();
        xml.WriteEndElement();
        writer.AddRelatedPart("/xl/styles.xml", StylesType, RelationshipBase + "styles", writer.NextRelationshipId(), new Action<PartWriter>(delegate(PartWriter styles)
        {
            WriteStyles(workbook, styles);
        }));
        writer.AddRelatedPart("/xl/sharedStrings.xml", SharedStringsType, RelationshipBase + "sharedStrings", writer.NextRelationshipId(), new Action<PartWriter>(delegate(PartWriter strings)
        {
            WriteSharedStrings(workbook, strings);
        }));
    }

    private static void WriteStyles(EvaluationContext workbook, PartWriter writer)
    {
        CellRecord.CellReferenceKind table = workbook.GetFormatTable();
        List<FontSpec> fonts = CollectFonts(workbook);
        XmlWriter xml = writer.OutputWriter;
        xml.WriteStartElement("styleSheet", Binding.MainNamespace);
        workbook.NumberFormats().WriteFormats(writer);
        writer.StartElement("fonts");
        writer.WriteIntAttribute("count", fonts.Count);
        for (int i = 0; i < fonts.Count; i++)
        {
            FontSpec font = fonts[i];
            writer.StartElement("font");
            if (font.ᜍ())
            {
                writer.StartElement("b");
                writer.EndElement();
            }
            if (font.ᜑ())
            {
                writer.StartElement("i");
                writer.EndElement();
            }
            if (font.hsj())
            {
                writer.StartElement("strike");
                writer.EndElement();
            }
            writer.StartElement("sz");
            writer.WriteDoubleAttribute("val", font.FontSizeTwips() / 20.0);
            writer.EndElement();
            writer.StartElement("name");
            writer.WriteStringAttribute("val", font.FontName());
            writer.EndElement();
            writer.EndElement();
        }
        writer.EndElement();
        writer.StartElement("fills");
        writer.WriteIntAttribute("count", 2);
        WritePatternFill(writer, "none");
        WritePatternFill(writer, "gray125");
        writer.EndElement();
        writer.StartElement("borders");
        writer.WriteIntAttribute("count", 1);
        writer.StartElement("border");
        foreach (string edge in new string[] { "left", "right", "top", "bottom", "diagonal" })
        {
            writer.StartElement(edge);
            writer.EndElement();
        }
        writer.EndElement();
        writer.EndElement();
        writer.StartElement("cellStyleXfs");
        writer.WriteIntAttribute("count", 1);
        writer.StartElement("xf");
        writer.WriteIntAttribute("numFmtId", 0);
        writer.WriteIntAttribute("fontId", 0);
        writer.WriteIntAttribute("fillId", 0);
        writer.WriteIntAttribute("borderId", 0);
        writer.EndElement();
        writer.EndElement();
        writer.StartElement("cellXfs");
        writer.WriteIntAttribute("count", table.Count());
        for (int i = 0; i < table.Count(); i++)
        {
            WriteXfElement(writer, table.GetAt(i), fonts);
        }
        writer.EndElement();
        writer.StartElement("cellStyles");
        writer.WriteIntAttribute("count", 1);
        writer.StartElement("cellStyle");
        writer.WriteStringAttribute("name", "Normal");
        writer.WriteIntAttribute("xfId", 0);
        writer.WriteIntAttribute("builtinId", 0);
        writer.EndElement();
        writer.EndElement();
        xml.WriteEndElement();
    }

    private static void WritePatternFill(PartWriter writer, string pattern)
    {
        writer.StartElement("fill");
        writer.StartElement("patternFill");
        writer.WriteStringAttribute("patternType", pattern);
        writer.EndElement();
        writer.EndElement();
    }

    private static void WriteXfElement(PartWriter writer, CellRecord format, List<FontSpec> fonts)
    {
        writer.StartElement("xf");
        writer.WriteIntAttribute("numFmtId", format.GetNumberFormat().Id());
        writer.WriteIntAttribute("fontId", Math.Max(0, IndexOfFont(fonts, format.GetFontSpec())));
        writer.WriteIntAttribute("fillId", 0);
        writer.WriteIntAttribute("borderId", 0);
        writer.WriteIntAttribute("xfId", 0);
        writer.WriteBoolAttributeIfTrue("applyNumberFormat", format.NumberFormatDefined());
        writer.WriteBoolAttributeIfTrue("applyAlignment", format.AlignmentDefined());
        writer.WriteBoolAttributeIfTrue("applyProtection", format.ProtectionDefined());
        bool aligned = format.HorizontalAlignment() != HAlign.General || format.VerticalAlignment() != VAlign.Bottom || format.WrapText() || format.ShrinkToFit() || format.IndentLevel() != 0 || format.Orientation() != 0;
        if (aligned)
        {
            writer.StartElement("alignment");
            if (format.HorizontalAlignment() != HAlign.General)
            {
                writer.WriteStringAttribute("horizontal", HorizontalNames[(int)format.HorizontalAlignment() & 7]);
            }
            if (format.VerticalAlignment() != VAlign.Bottom)
            {
                writer.WriteStringAttribute("vertical", VerticalNames[Math.Min((int)format.VerticalAlignment(), 4)]);
            }
            writer.WriteBoolAttributeIfTrue("wrapText", format.WrapText());
            writer.WriteBoolAttributeIfTrue("shrinkToFit", format.ShrinkToFit());
            if (format.IndentLevel() != 0)
            {
                writer.WriteIntAttribute("indent", format.IndentLevel());
            }
            if (format.Orientation() != 0)
            {
                writer.WriteIntAttribute("textRotation", FromOrientation(format.Orientation()));
            }
            writer.EndElement();
        }
        if (!format.Locked() || format.FormulaHidden())
        {
            writer.StartElement("protection");
            writer.WriteBoolAttributeIfFalse("locked", format.Locked());
            writer.WriteBoolAttributeIfTrue("hidden", format.FormulaHidden());
            writer.EndElement();
        }
        writer.EndElement();
    }

    /// <summary>
    /// The strings the sheets' writers entered into the package's table, in that order.
    /// </summary>
    private static void WriteSharedStrings(EvaluationContext workbook, PartWriter writer)
    {
        ValueRecorder recorder = workbook.SharedStrings();
        List<int> strings = writer.OwnerContext().SharedStrings();
        XmlWriter xml = writer.OutputWriter;
        xml.WriteStartElement("sst", Binding.MainNamespace);
        writer.WriteIntAttribute("count", strings.Count);
        writer.WriteIntAttribute("uniqueCount", strings.Count);
        for (int i = 0; i < strings.Count; i++)
        {
            string text = recorder.Entries()[strings[i]].GetString(recorder);
            writer.StartElement("si");
            writer.StartElement("t");
            if (text.Length != 0 && (char.IsWhiteSpace(text[0]) || char.IsWhiteSpace(text[text.Length - 1])))
            {
                xml.WriteAttributeString("xml", "space", null, "preserve");
            }
            xml.WriteString(text);
            writer.EndElement();
            writer.EndElement();
        }
        xml.WriteEndElement();
    }

    #endregion
}
