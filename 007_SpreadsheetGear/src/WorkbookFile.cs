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
    /// The binary format has 15 style formats of its own in front of the workbook's; the workbook's
    /// first (normal) format is the default cell format, 15, which the column records compare with.
    /// </summary>
    private const int FirstCellXf = 15;

    private const string WorksheetType = "application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml";
    private const string ChartsheetType = "application/vnd.openxmlformats-officedocument.spreadsheetml.chartsheet+xml";
    private const string StylesType = "application/vnd.openxmlformats-officedocument.spreadsheetml.styles+xml";
    private const string SharedStringsType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sharedStrings+xml";
    private const string RelationshipBase = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/";

    /// <summary>
    /// A defined name read from a file, added once every sheet exists: its formula may refer to
    /// any of them.
    /// </summary>
    private sealed class NameEntry
    {
        internal string Name;
        internal string Formula;
        internal int LocalSheet = -1;
        internal bool Hidden;
        internal string Comment;
        internal IName Source;
    }

    /// <summary>
    /// The names the files mark as built in (_xlnm. in the Open XML files, a one-character code
    /// in the binary files, which is the position in this list).
    /// </summary>
    private static readonly string[] BuiltInNames = { "Consolidate_Area", "Auto_Open", "Auto_Close", "Extract", "Database", "Criteria", "Print_Area", "Print_Titles", "Recorder", "Data_Form", "Auto_Activate", "Auto_Deactivate", "Sheet_Title", "_FilterDatabase" };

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
            SheetText.Write(range != null ? range : ((IWorksheet)sheet).UsedRange, stream, format);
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

    #region defined names

    /// <summary>
    /// Adds the names read from a file to the workbook, or to their sheet when they are local.
    /// The formulas are in A1 style, without their '='.
    /// </summary>
    private static void AddNames(EvaluationContext workbook, List<NameEntry> names)
    {
        for (int i = 0; i < names.Count; i++)
        {
            NameEntry entry = names[i];
            INames target = entry.LocalSheet >= 0 && entry.LocalSheet < workbook.GetSheetCount() ? ((IWorksheet)workbook.GetSheet(entry.LocalSheet)).Names : ((IWorkbook)workbook).Names;
            IName name = target.Add(entry.Name, "=" + entry.Formula, ReferenceStyle.A1);
            if (entry.Hidden)
            {
                name.Visible = false;
            }
            if (entry.Comment != null)
            {
                name.Comment = entry.Comment;
            }
        }
    }

    /// <summary>
    /// The names of the workbook to be written: those local to a sheet first, with the sheet's
    /// position, then the others.
    /// </summary>
    private static List<NameEntry> CollectNames(EvaluationContext workbook)
    {
        List<NameEntry> names = new List<NameEntry>();
        List<IName> local = new List<IName>();
        for (int i = 0; i < workbook.GetSheetCount(); i++)
        {
            foreach (IName name in ((IWorksheet)workbook.GetSheet(i)).Names)
            {
                local.Add(name);
                names.Add(NameEntryOf(name, i));
            }
        }
        foreach (IName name in ((IWorkbook)workbook).Names)
        {
            if (!local.Contains(name))
            {
                names.Add(NameEntryOf(name, -1));
            }
        }
        return names;
    }

    private static NameEntry NameEntryOf(IName name, int localSheet)
    {
        NameEntry entry = new NameEntry();
        entry.Name = name.Name;
        string formula = name.RefersTo;
        entry.Formula = formula.StartsWith("=", StringComparison.Ordinal) ? formula.Substring(1) : formula;
        entry.LocalSheet = localSheet;
        entry.Hidden = !name.Visible;
        entry.Comment = name.Comment;
        entry.Source = name;
        return entry;
    }

    private static void WriteNames(PartWriter writer, List<NameEntry> names)
    {
        if (names.Count == 0)
        {
            return;
        }
        writer.StartElement("definedNames");
        for (int i = 0; i < names.Count; i++)
        {
            NameEntry entry = names[i];
            writer.StartElement("definedName");
            writer.WriteEscapedAttribute("name", Array.IndexOf(BuiltInNames, entry.Name) >= 0 ? "_xlnm." + entry.Name : entry.Name);
            if (entry.Comment != null && entry.Comment.Length != 0)
            {
                writer.WriteEscapedAttribute("comment", entry.Comment);
            }
            if (entry.LocalSheet >= 0)
            {
                writer.WriteIntAttribute("localSheetId", entry.LocalSheet);
            }
            writer.WriteBoolAttributeIfTrue("hidden", entry.Hidden);
            writer.OutputWriter.WriteString(entry.Formula);
            writer.EndElement();
        }
        writer.EndElement();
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
        // Formulas refer to a name by its place among the NAME records (see ReadName).
        reader.etd.ᜃ = new RangeCollection<BondFunctions.NameReference, BondFunctions.NameReference.DefinedNameCollection>(workbook.dcb());
        reader.ReadRecord();
        if (reader.RecordType() != RecordWriterMode.Bof || reader.ReadUInt16() != BiffVersion || reader.ReadUInt16() != GlobalsSubstream)
        {
            reader.ThrowCorrupt();
        }
        List<SheetEntry> sheets = new List<SheetEntry>();
        List<NameEntry> names = new List<NameEntry>();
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
                    SheetEntry entry = ReadBoundSheet(reader);
                    workbook.InsertSheet(sheets.Count, entry.Type).Name = entry.Name;
                    sheets.Add(entry);
                    break;
                case RecordWriterMode.Name:
                    ReadName(reader, workbook, null);
                    break;
                case RecordWriterMode.Sst:
                    ReadSst(reader, workbook.SharedStrings());
                    break;
                case RecordWriterMode.SupBook:
                    BondFunctions.ResolvedRef.Read(reader);
                    break;
                case RecordWriterMode.ExternName:
                    reader.State.ᜅ.ᜀ(reader.State.ᜅ.Count - 1).GetDefinedNames().ReadEntry(reader);
                    break;
                case RecordWriterMode.ExternSheet:
                    workbook.GetAreaReferences().ReadAreas(reader);
                    break;
                case RecordWriterMode.MsoDrawingGroup:
                    reader.JoinContinues();
                    workbook.GetDrawingContainer(true).ReadGroup(reader);
                    break;
            }
        }
        if (reader.Context.Styles.Count == 0)
        {
            reader.ThrowCorrupt();
        }
        // A name's formula may use a name after it, so the formulas are read once all are known.
        reader.SeekStream(0);
        do
        {
            reader.ReadRecord();
            if (reader.RecordType() == RecordWriterMode.Name)
            {
                ReadName(reader, workbook, names);
            }
        }
        while (reader.RecordType() != RecordWriterMode.Eof);
        AddNames(workbook, names);
        reader.Prepared = true;
        for (int i = 0; i < sheets.Count; i++)
        {
            SheetEntry entry = sheets[i];
            Worksheet2 sheet = workbook.GetSheet(i);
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
            // A chart sheet's substream is its chart's records, read by the sheet's shapes.
            if (entry.Type == SheetType.Chart)
            {
                sheet.WriteBiff(reader);
            }
            else
            {
                sheet.ReadRecords(reader);
            }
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

    /// <summary>
    /// A NAME record: options, name length, formula length, the sheet a local name belongs to
    /// (1-based, 0 for the workbook), the name and its formula. A built-in name is a one-character
    /// code; names of macros are not kept.
    /// </summary>
    private static void ReadName(IFormulaReader reader, EvaluationContext workbook, List<NameEntry> names)
    {
        int options = reader.ReadUInt16();
        reader.ReadByte();
        int length = reader.ReadByte();
        int formulaLength = reader.ReadUInt16();
        reader.Skip(2);
        int sheetIndex = reader.ReadUInt16();
        reader.Skip(4);
        int highByte = reader.ReadByte();
        CharBuffer text = new CharBuffer(length + 1);
        reader.ᜀ(length, highByte & 1, ref text);
        NameEntry entry = new NameEntry();
        entry.Name = text.ToString();
        if ((options & 0x20) != 0 && entry.Name.Length == 1 && entry.Name[0] < BuiltInNames.Length)
        {
            entry.Name = BuiltInNames[entry.Name[0]];
        }
        entry.Hidden = (options & 1) != 0;
        entry.LocalSheet = sheetIndex - 1;
        Worksheet2 scope = entry.LocalSheet >= 0 && entry.LocalSheet < workbook.GetSheetCount() ? workbook.GetSheet(entry.LocalSheet) : null;
        // Without a list the name is only made known at its place (see ReadBiff).
        if (names == null)
        {
            reader.etd.ᜃ.Add(workbook.dcb().ReadInlineString(new CharBuffer(entry.Name), scope, !entry.Hidden));
            return;
        }
        if ((options & 0x0E) != 0 || formulaLength == 0)
        {
            return;
        }
        Worksheet2 sheet = scope ?? workbook.GetSheet(0);
        CalcEngine info = reader.GetBuildInfo();
        CalculationEngine engine = info.calcEngine;
        reader.SetBaseCell(0, 0);
        BondFunctions.Expression formula = engine.ReadFormula(formulaLength, reader, null, true, false, ItemState.Option1, sheet, false, false, false, false);
        info.formulaBuffer.SetLength(0);
        engine.FormatRangeReference(ref engine.Context.Current, sheet, 0, 0, formula, ReferenceStyle.A1, ref info.formulaBuffer);
        entry.Formula = info.formulaBuffer.ToString();
        engine.EndSession();
        names.Add(entry);
    }

    /// <summary>
    /// The NAME records of the names; their formulas refer to the EXTERNSHEET entries written
    /// before them.
    /// </summary>
    private static void WriteNameRecords(RecordWriter writer, EvaluationContext workbook, List<NameEntry> names)
    {
        for (int i = 0; i < names.Count; i++)
        {
            NameEntry entry = names[i];
            BondFunctions.Expression formula = ((BondFunctions.NameReference)entry.Source).GetExpression();
            // A name not yet defined is written without a formula.
            BondFunctions.Criteria.FormulaWriter tokens = new BondFunctions.Criteria.FormulaWriter();
            BondFunctions.Criteria.FormulaWriter extra = new BondFunctions.Criteria.FormulaWriter();
            if (formula != null)
            {
                workbook.GetSheet(0).GetCalculationEngine().ComputeStyles(formula, false, false, out tokens, out extra);
            }
            int builtIn = Array.IndexOf(BuiltInNames, entry.Name);
            CharBuffer text = new CharBuffer(builtIn >= 0 ? ((char)builtIn).ToString() : entry.Name);
            bool compressed = text.IsCompressible();
            writer.BeginRecord(RecordWriterMode.Name);
            writer.WriteUInt16((entry.Hidden ? 1 : 0) | (builtIn >= 0 ? 0x20 : 0));
            writer.WriteByte(0);
            writer.WriteByte(text.Length());
            writer.WriteUInt16(tokens.Position());
            writer.WriteUInt16(0);
            writer.WriteUInt16(entry.LocalSheet + 1);
            writer.WriteZeros(4);
            writer.WriteByte(compressed ? 0 : 1);
            char[] chars = text.Chars();
            for (int c = 1; c <= text.Length(); c++)
            {
                if (compressed)
                {
                    writer.WriteByte(chars[c]);
                }
                else
                {
                    writer.WriteUInt16(chars[c]);
                }
            }
            writer.WriteBytes(tokens.Buffer(), 0, tokens.Position());
            writer.WriteBytes(extra.Buffer(), 0, extra.Position());
            writer.EndRecord();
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
    /// A font of the binary format: height, italic and strikeout bits, colour, weight, underline,
    /// character set and name.
    /// </summary>
    private static FontSpec ReadFont(RecordWriter reader, EvaluationContext workbook)
    {
        reader.RequireLength(16);
        int height = reader.ReadUInt16();
        int options = reader.ReadUInt16();
        int color = reader.ReadUInt16();
        int weight = reader.ReadUInt16();
        reader.Skip(2);
        int underline = reader.ReadByte();
        reader.Skip(1);
        int charSet = reader.ReadByte();
        reader.Skip(1);
        string name = ReadShortString(reader);
        FontSpec.FontFlags flags = (weight >= 700 ? FontSpec.FontFlags.Bold : 0) | ((options & 2) != 0 ? FontSpec.FontFlags.Italic : 0) | ((options & 8) != 0 ? FontSpec.FontFlags.Strikeout : 0);
        return workbook.FontTable().FontFor(new FontSpec(name, height, flags, DifferentialFormat.FromBiffUnderline(underline), charSet, DifferentialFormat.FromPaletteEntry(color)));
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
        uint lines = (uint)reader.ReadInt32();
        uint lines2 = (uint)reader.ReadInt32();
        int colors = reader.ReadUInt16();
        CellRecord.CellReferenceKind table = workbook.GetFormatTable();
        CellRecord format = table.CreateDefault(font, numberFormat);
        bool styleFormat = (type & 4) != 0;
        SetEdge(format, SpreadsheetGear.BordersIndex.EdgeLeft, (int)(lines & 15), (int)(lines >> 16 & 127));
        SetEdge(format, SpreadsheetGear.BordersIndex.EdgeRight, (int)(lines >> 4 & 15), (int)(lines >> 23 & 127));
        SetEdge(format, SpreadsheetGear.BordersIndex.EdgeTop, (int)(lines >> 8 & 15), (int)(lines2 & 127));
        SetEdge(format, SpreadsheetGear.BordersIndex.EdgeBottom, (int)(lines >> 12 & 15), (int)(lines2 >> 7 & 127));
        int diagonalKind = (int)(lines2 >> 21 & 15);
        int diagonalColor = (int)(lines2 >> 14 & 127);
        SetEdge(format, SpreadsheetGear.BordersIndex.DiagonalDown, (lines & 1u << 30) != 0 ? diagonalKind : 0, diagonalColor);
        SetEdge(format, SpreadsheetGear.BordersIndex.DiagonalUp, (lines & 1u << 31) != 0 ? diagonalKind : 0, diagonalColor);
        SetFill(format, table, (SpreadsheetGear.Pattern)(lines2 >> 26 & 63), DifferentialFormat.FromPaletteEntry(colors & 127), DifferentialFormat.FromPaletteEntry(colors >> 7 & 127));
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
        format.SetModified(styleFormat || (used & 8) != 0);
        format.SetBordersChanged(styleFormat || (used & 32) != 0);
        format.SetFillChanged(styleFormat || (used & 64) != 0);
        format.SetStyle(workbook.GetStyleMapper().Normal());
        return table.Intern(format);
    }

    private static void SetEdge(CellRecord format, SpreadsheetGear.BordersIndex index, int kind, int icv)
    {
        if (kind != 0)
        {
            format.SetEdge(index, MakeEdge((BorderLineKind)kind, DifferentialFormat.FromPaletteEntry(icv)));
        }
    }

    private static BorderEdge MakeEdge(BorderLineKind kind, ColorValue color)
    {
        BorderEdge edge = BorderEdge.Empty;
        edge.SetLineKind(kind);
        edge.SetColor(color);
        return edge;
    }

    /// <summary>
    /// A fill as the files store it: a solid fill is drawn in its foreground colour; a pattern is
    /// drawn in the foreground colour over the background, which is the cell's colour.
    /// </summary>
    private static void SetFill(CellRecord format, CellRecord.CellReferenceKind table, SpreadsheetGear.Pattern pattern, ColorValue fore, ColorValue back)
    {
        if (pattern == SpreadsheetGear.Pattern.None)
        {
            return;
        }
        bool solid = pattern == SpreadsheetGear.Pattern.Solid;
        format.SetFill(table.Register(new PatternInfo(pattern, solid ? fore : back, solid ? back : fore)));
    }

    /// <summary>
    /// The two colours a fill is stored with, foreground first.
    /// </summary>
    private static void FillColors(PatternInfo fill, out ColorValue fore, out ColorValue back)
    {
        bool solid = fill.Pattern() == SpreadsheetGear.Pattern.Solid;
        fore = solid ? fill.ᜃ() : fill.ᜄ();
        back = solid ? fill.ᜄ() : fill.ᜃ();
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
        // Writing the EXTERNSHEET record numbers the sheet references the formulas of the sheets
        // and names are then written with.
        IFormulaReader links = new IFormulaReader(workbook.czp);
        links.SetWorkbook(workbook);
        workbook.GetAreaReferences().WriteAreas(links);
        // The other books the areas name (the add-in functions, linked books) go in front of it,
        // in the order of their numbers.
        SortedList<int, BondFunctions.ResolvedRef> books = new SortedList<int, BondFunctions.ResolvedRef>();
        workbook.GetAreaReferences().ᜀ(delegate(BondFunctions.AreaReference area)
        {
            books[area.GetRange().ede()] = area.GetRange();
        });
        books.Remove(0);
        IFormulaReader bookWriter = new IFormulaReader(workbook.czp);
        foreach (BondFunctions.ResolvedRef book in books.Values)
        {
            WriteSupBook(bookWriter, book);
        }
        bookWriter.EndRecord();
        links.EndRecord();
        // The formulas refer to a name by its place among the NAME records.
        List<NameEntry> names = CollectNames(workbook);
        // A name the formulas use before it is defined goes last, without a formula (see ReadName).
        foreach (BondFunctions.NameReference name in workbook.dcb().ValuesUnordered)
        {
            if (name.ᜍ())
            {
                names.Add(NameEntryOf(name, name.GetSheet() == null ? -1 : name.GetSheet().Index));
            }
        }
        for (int i = 0; i < names.Count; i++)
        {
            ((BondFunctions.NameReference)names[i].Source).ᜈ(i);
        }
        // The drawing group numbers the pictures the sheets' shapes then refer to.
        IFormulaReader drawings = new IFormulaReader(workbook.czp);
        drawings.SetWorkbook(workbook);
        DrawingContainer drawingGroup = workbook.GetDrawingContainer(false);
        if (drawingGroup != null)
        {
            drawingGroup.WriteGroup(drawings);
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
        IFormulaReader nameWriter = new IFormulaReader(workbook.czp);
        nameWriter.SetWorkbook(workbook);
        WriteNameRecords(nameWriter, workbook, names);
        byte[] linkBytes = links.GetBytes();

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
            WriteFont(writer, fonts[i], workbook);
            if (i == 0)
            {
                // Indexes 1 to 3 repeat the default font; index 4 is never written.
                WriteFont(writer, fonts[0], workbook);
                WriteFont(writer, fonts[0], workbook);
                WriteFont(writer, fonts[0], workbook);
            }
        }
        writer.EndRecord();
        byte[] formatBytes = formats.GetBytes();
        writer.AppendRecords(formatBytes);
        for (int i = 0; i < FirstCellXf; i++)
        {
            WriteDefaultXf(writer, true);
        }
        for (int i = 0; i < table.Count(); i++)
        {
            WriteXf(writer, table.GetAt(i), fonts, workbook);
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
        if (linkBytes.Length != 0)
        {
            // The workbook's own SUPBOOK: the sheet count and the self-reference marker.
            writer.BeginRecord(RecordWriterMode.SupBook);
            writer.WriteUInt16(positions.Length);
            writer.WriteUInt16(0x0401);
            writer.AppendRecords(bookWriter.GetBytes());
            writer.AppendRecords(linkBytes);
        }
        writer.AppendRecords(nameWriter.GetBytes());
        writer.AppendRecords(drawings.GetBytes());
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

    private static void WriteFont(RecordWriter writer, FontSpec font, EvaluationContext workbook)
    {
        writer.BeginRecord(RecordWriterMode.Font);
        writer.WriteUInt16(font.FontSizeTwips());
        writer.WriteUInt16((font.ᜑ() ? 2 : 0) | (font.hsj() ? 8 : 0));
        ColorValue color = font.hsh();
        writer.WriteUInt16(color.IsEmpty() || color.IsAutomatic() ? 0x7FFF : DifferentialFormat.PaletteEntry(color, workbook, true));
        writer.WriteUInt16(font.ᜍ() ? 700 : 400);
        writer.WriteUInt16(0);
        writer.WriteByte(DifferentialFormat.ToBiffUnderline(font.hsn()));
        writer.WriteByte(0);
        writer.WriteByte(font.ᜎ());
        writer.WriteByte(0);
        WriteShortString(writer, font.FontName());
    }

    /// <summary>
    /// The SUPBOOK record of another book the formulas use (see ResolvedRef.Read): the add-in
    /// functions' marker, or the book's name and its sheets; then an EXTERNNAME record for each of
    /// its names (see DefinedNameCollection.ReadEntry), which formulas refer to by their place.
    /// </summary>
    private static void WriteSupBook(RecordWriter writer, BondFunctions.ResolvedRef book)
    {
        writer.BeginRecord(RecordWriterMode.SupBook);
        if (book.ᜉ())
        {
            writer.WriteUInt16(1);
            writer.WriteUInt16(0x3A01);
        }
        else
        {
            writer.WriteUInt16(book.ᜌ());
            WriteString(writer, book.GetBookName());
            for (int i = 0; i < book.ᜌ(); i++)
            {
                WriteString(writer, book.GetPart(i).GetName());
            }
        }
        int index = 0;
        book.GetDefinedNames().ᜀ(delegate(BondFunctions.DefinedName name)
        {
            name.ᜈ(index++);
            writer.BeginRecord(RecordWriterMode.ExternName);
            writer.WriteUInt16((int)name.ᜏ());
            writer.WriteUInt16(name.ᜈ() + 1);
            writer.WriteUInt16(0);
            WriteShortString(writer, name.ᜇ().ToString());
            // The name's formula is kept as #REF!.
            writer.WriteUInt16(2);
            writer.WriteByte(0x1C);
            writer.WriteByte(0x17);
        });
    }

    /// <summary>A string of 16-bit length in two-byte characters (see RecordWriter.ReadString).</summary>
    private static void WriteString(RecordWriter writer, string value)
    {
        writer.WriteUInt16(value.Length);
        writer.WriteByte(1);
        for (int i = 0; i < value.Length; i++)
        {
            writer.WriteUInt16(value[i]);
        }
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
    /// One of the 15 formats in front of the workbook's: a style format (General, default font,
    /// locked, bottom aligned).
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

    private static void WriteXf(RecordWriter writer, CellRecord format, List<FontSpec> fonts, EvaluationContext workbook)
    {
        int font = IndexOfFont(fonts, format.GetFontSpec());
        CellBorders borders = format.GetBorders();
        PatternInfo fill = format.GetFill();
        writer.BeginRecord(RecordWriterMode.Xf);
        writer.WriteUInt16(font <= 0 ? 0 : font + 4);
        writer.WriteUInt16(format.GetNumberFormat().Id());
        writer.WriteUInt16((format.Locked() ? 1 : 0) | (format.FormulaHidden() ? 2 : 0) | (format.QuotePrefix() ? 8 : 0));
        writer.WriteByte((int)format.HorizontalAlignment() | (format.WrapText() ? 8 : 0) | (int)format.VerticalAlignment() << 4);
        writer.WriteByte(FromOrientation(format.Orientation()));
        writer.WriteByte(format.IndentLevel() & 15 | (format.ShrinkToFit() ? 16 : 0));
        bool hasBorders = borders.DefinedMask() != 0;
        bool hasFill = fill.Pattern() != SpreadsheetGear.Pattern.None;
        writer.WriteByte((format.NumberFormatDefined() ? 4 : 0) | 8 | (format.AlignmentDefined() ? 16 : 0) | (hasBorders ? 32 : 0) | (hasFill ? 64 : 0) | (format.ProtectionDefined() ? 128 : 0));
        BorderEdge down = borders.GetEdge(4);
        BorderEdge up = borders.GetEdge(5);
        BorderEdge diagonal = up.IsEmpty() ? down : up;
        uint lines = (uint)(EdgeKind(borders, 0) | EdgeKind(borders, 1) << 4 | EdgeKind(borders, 2) << 8 | EdgeKind(borders, 3) << 12 | EdgeColor(borders, 0, workbook) << 16 | EdgeColor(borders, 1, workbook) << 23);
        if (!down.IsEmpty())
        {
            lines |= 1u << 30;
        }
        if (!up.IsEmpty())
        {
            lines |= 1u << 31;
        }
        writer.WriteInt32((int)lines);
        uint lines2 = (uint)(EdgeColor(borders, 2, workbook) | EdgeColor(borders, 3, workbook) << 7);
        if (!diagonal.IsEmpty())
        {
            lines2 |= (uint)((DifferentialFormat.PaletteEntry(diagonal.GetColor(), workbook, true) & 127) << 14 | ((int)diagonal.GetLineKind() & 15) << 21);
        }
        lines2 |= (uint)((int)fill.Pattern() & 63) << 26;
        writer.WriteInt32((int)lines2);
        ColorValue fore;
        ColorValue back;
        FillColors(fill, out fore, out back);
        writer.WriteUInt16(hasFill ? (DifferentialFormat.PaletteEntry(fore, workbook, true) & 127) | (DifferentialFormat.PaletteEntry(back, workbook, false) & 127) << 7 : 0x20C0);
    }

    private static int EdgeKind(CellBorders borders, int slot)
    {
        return (int)borders.GetEdge(slot).GetLineKind() & 15;
    }

    private static int EdgeColor(CellBorders borders, int slot, EvaluationContext workbook)
    {
        BorderEdge edge = borders.GetEdge(slot);
        return edge.IsEmpty() ? 0 : DifferentialFormat.PaletteEntry(edge.GetColor(), workbook, true) & 127;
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
        List<NameEntry> names = new List<NameEntry>();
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
                        case "definedNames":
                            reader.ReadChildren(delegate
                            {
                                if (reader.ElementName() != "definedName")
                                {
                                    reader.SkipElement();
                                    return;
                                }
                                NameEntry name = new NameEntry();
                                reader.ReadAttributes(delegate
                                {
                                    switch (reader.AttributeName())
                                    {
                                        case "name":
                                            name.Name = reader.AttributeValue();
                                            break;
                                        case "localSheetId":
                                            name.LocalSheet = reader.ReadInt();
                                            break;
                                        case "hidden":
                                            name.Hidden = reader.ReadBool();
                                            break;
                                        case "comment":
                                            name.Comment = reader.AttributeValue();
                                            break;
                                    }
                                });
                                name.Formula = reader.ReadElementText();
                                if (name.Name == null)
                                {
                                    reader.ThrowInvalid();
                                }
                                if (name.Name.StartsWith("_xlnm.", StringComparison.Ordinal))
                                {
                                    name.Name = name.Name.Substring(6);
                                }
                                names.Add(name);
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
        string[] partNames = new string[sheets.Count];
        for (int i = 0; i < sheets.Count; i++)
        {
            SheetEntry entry = sheets[i];
            partNames[i] = package.RelatedPartName(workbookPart, entry.Target);
            if (partNames[i] == null)
            {
                Binding.ThrowInvalidPackage();
            }
            entry.Type = package.ContentTypeOf(partNames[i]) == ChartsheetType ? SheetType.Chart : SheetType.Worksheet;
            workbook.InsertSheet(i, entry.Type).Name = entry.Name;
        }
        AddNames(workbook, names);
        for (int i = 0; i < sheets.Count; i++)
        {
            XmlIntReader reader = package.OpenPart(partNames[i]);
            if (reader == null)
            {
                Binding.ThrowInvalidPackage();
            }
            using (reader)
            {
                Worksheet2 sheet = workbook.GetSheet(i);
                if (sheets[i].Type == SheetType.Chart)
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
    /// The number formats, fonts, fills, borders, cell formats (cellXfs) and differential formats
    /// (dxfs) of the styles part; the cell and differential formats go to the package's tables in
    /// file order, where the sheets find them by index.
    /// </summary>
    private static void ReadStyles(EvaluationContext workbook, Binding package, string partName)
    {
        List<FontSpec> fonts = new List<FontSpec>();
        List<PatternInfo> fills = new List<PatternInfo>();
        List<BorderEdge[]> borders = new List<BorderEdge[]>();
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
                        case "fills":
                            reader.ReadChildren(delegate
                            {
                                fills.Add(ReadFillElement(reader, workbook));
                            });
                            break;
                        case "borders":
                            reader.ReadChildren(delegate
                            {
                                borders.Add(ReadBorderElement(reader));
                            });
                            break;
                        case "cellXfs":
                            reader.ReadChildren(delegate
                            {
                                package.StyleSheet.CellFormats.ᜀ(ReadXfElement(reader, workbook, fonts, fills, borders));
                            });
                            break;
                        case "dxfs":
                            reader.ReadChildren(delegate
                            {
                                DifferentialFormat format = new DifferentialFormat();
                                format.ReadXml(reader);
                                package.StyleSheet.DifferentialFormats.ᜀ(format);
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
    /// A font element: name, size, bold, italic, strikeout, underline, colour and character set.
    /// </summary>
    private static FontSpec ReadFontElement(IAnchorValue reader, EvaluationContext workbook)
    {
        FontSpec defaultFont = workbook.FontTable().Default();
        string name = defaultFont.FontName();
        int height = defaultFont.FontSizeTwips();
        FontSpec.FontFlags flags = FontSpec.FontFlags.None;
        SpreadsheetGear.UnderlineStyle underline = SpreadsheetGear.UnderlineStyle.None;
        int charSet = defaultFont.ᜎ();
        ColorValue color = ColorValue.Automatic;
        reader.ReadChildren(delegate
        {
            XmlReader xml = reader.GetXmlReader();
            string value = xml.GetAttribute("val");
            bool on = value == null || value == "1" || value == "true";
            switch (reader.ElementName())
            {
                case "name":
                    name = value ?? name;
                    break;
                case "sz":
                    if (value != null)
                    {
                        height = (int)Math.Round(double.Parse(value, CultureInfo.InvariantCulture) * 20.0);
                    }
                    break;
                case "b":
                    flags = on ? flags | FontSpec.FontFlags.Bold : flags;
                    break;
                case "i":
                    flags = on ? flags | FontSpec.FontFlags.Italic : flags;
                    break;
                case "strike":
                    flags = on ? flags | FontSpec.FontFlags.Strikeout : flags;
                    break;
                case "u":
                    underline = DifferentialFormat.ParseUnderline(value);
                    break;
                case "charset":
                    if (value != null)
                    {
                        charSet = int.Parse(value, CultureInfo.InvariantCulture);
                    }
                    break;
                case "color":
                    color = reader.ReadCellAddress(true, true);
                    break;
            }
            reader.SkipElement();
        });
        return workbook.FontTable().FontFor(new FontSpec(name, height, flags, underline, charSet, color));
    }

    /// <summary>
    /// A fill element: a pattern and its colours, the cell's colour in fgColor for a solid fill
    /// and in bgColor under a pattern.
    /// </summary>
    private static PatternInfo ReadFillElement(IAnchorValue reader, EvaluationContext workbook)
    {
        SpreadsheetGear.Pattern pattern = SpreadsheetGear.Pattern.None;
        ColorValue fore = ColorValue.Automatic;
        ColorValue back = ColorValue.Window;
        reader.ReadChildren(delegate
        {
            if (reader.ElementName() != "patternFill")
            {
                reader.SkipElement();
                return;
            }
            string type = reader.GetXmlReader().GetAttribute("patternType");
            pattern = type == null ? SpreadsheetGear.Pattern.Solid : DifferentialFormat.ParsePattern(type);
            reader.ReadChildren(delegate
            {
                if (reader.ElementName() == "fgColor")
                {
                    fore = reader.ReadCellAddress(true, true);
                }
                else if (reader.ElementName() == "bgColor")
                {
                    back = reader.ReadCellAddress(true, true);
                }
                reader.SkipElement();
            });
        });
        if (pattern == SpreadsheetGear.Pattern.None)
        {
            return PatternInfo.None;
        }
        bool solid = pattern == SpreadsheetGear.Pattern.Solid;
        return workbook.GetFormatTable().Register(new PatternInfo(pattern, solid ? fore : back, solid ? back : fore));
    }

    private static readonly string[] BorderNames = { "left", "right", "top", "bottom" };

    /// <summary>
    /// A border element as the six edges of a format: left, right, top, bottom and the two
    /// diagonals, which share the diagonal element.
    /// </summary>
    private static BorderEdge[] ReadBorderElement(IAnchorValue reader)
    {
        BorderEdge[] edges = new BorderEdge[6];
        for (int i = 0; i < edges.Length; i++)
        {
            edges[i] = BorderEdge.Empty;
        }
        XmlReader xml = reader.GetXmlReader();
        bool down = xml.GetAttribute("diagonalDown") == "1" || xml.GetAttribute("diagonalDown") == "true";
        bool up = xml.GetAttribute("diagonalUp") == "1" || xml.GetAttribute("diagonalUp") == "true";
        reader.ReadChildren(delegate
        {
            string element = reader.ElementName();
            int slot = element == "start" ? 0 : element == "end" ? 1 : element == "diagonal" ? 4 : Array.IndexOf(BorderNames, element);
            string style = reader.GetXmlReader().GetAttribute("style");
            ColorValue color = ColorValue.Automatic;
            reader.ReadChildren(delegate
            {
                if (reader.ElementName() == "color")
                {
                    color = reader.ReadCellAddress(true, true);
                }
                reader.SkipElement();
            });
            if (slot < 0 || style == null || style == "none")
            {
                return;
            }
            BorderEdge edge = MakeEdge(DifferentialFormat.ParseLine(style), color);
            if (slot != 4)
            {
                edges[slot] = edge;
                return;
            }
            if (down)
            {
                edges[4] = edge;
            }
            if (up)
            {
                edges[5] = edge;
            }
        });
        return edges;
    }

    private static readonly SpreadsheetGear.BordersIndex[] EdgeIndexes = { SpreadsheetGear.BordersIndex.EdgeLeft, SpreadsheetGear.BordersIndex.EdgeRight, SpreadsheetGear.BordersIndex.EdgeTop, SpreadsheetGear.BordersIndex.EdgeBottom, SpreadsheetGear.BordersIndex.DiagonalDown, SpreadsheetGear.BordersIndex.DiagonalUp };

    private static CellRecord ReadXfElement(IAnchorValue reader, EvaluationContext workbook, List<FontSpec> fonts, List<PatternInfo> fills, List<BorderEdge[]> borders)
    {
        CellRecord.CellReferenceKind table = workbook.GetFormatTable();
        FontSpec font = workbook.FontTable().Default();
        NumberFormat2 numberFormat = workbook.NumberFormats().GeneralFormat();
        PatternInfo fill = PatternInfo.None;
        BorderEdge[] edges = null;
        bool applyNumberFormat = false;
        bool applyAlignment = false;
        bool applyProtection = false;
        bool applyFont = false;
        bool applyFill = false;
        bool applyBorder = false;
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
                case "fillId":
                    int fillIndex = reader.ReadInt();
                    if (fillIndex >= 0 && fillIndex < fills.Count)
                    {
                        fill = fills[fillIndex];
                    }
                    break;
                case "borderId":
                    int borderIndex = reader.ReadInt();
                    if (borderIndex >= 0 && borderIndex < borders.Count)
                    {
                        edges = borders[borderIndex];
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
                case "applyFont":
                    applyFont = reader.ReadBool();
                    break;
                case "applyFill":
                    applyFill = reader.ReadBool();
                    break;
                case "applyBorder":
                    applyBorder = reader.ReadBool();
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
        format.SetFill(fill);
        if (edges != null)
        {
            for (int slot = 0; slot < edges.Length; slot++)
            {
                if (!edges[slot].IsEmpty())
                {
                    format.SetEdge(EdgeIndexes[slot], edges[slot]);
                }
            }
        }
        format.SetNumberFormatDefined(applyNumberFormat);
        format.SetAlignmentDefined(applyAlignment);
        format.SetProtectionDefined(applyProtection);
        format.SetModified(applyFont);
        format.SetFillChanged(applyFill);
        format.SetBordersChanged(applyBorder);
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
        Binding package = new Binding(workbook.czp);
        package.Workbook = workbook;
        // The sheets refer to cell formats by their position in the format table.
        CellRecord.CellReferenceKind table = workbook.GetFormatTable();
        for (int i = 0; i < table.Count(); i++)
        {
            table.GetAt(i).SetIndex(i);
        }
        if (format == null || format.ContentType == null)
        {
            format = CalcStates.Xlsx;
        }
        package.ᜀ(null, "/xl/workbook.xml", format.ContentType, Binding.OfficeDocumentType, "rId1", new Action<PartWriter>(delegate(PartWriter writer)
        {
            WriteWorkbookPart(workbook, writer);
        }));
        if (password == null)
        {
            package.Save(stream);
            return;
        }
        // With a password the package goes encrypted into a compound document.
        MemoryStream plain = new MemoryStream();
        package.Save(plain);
        Binding.SaveEncrypted(plain.ToArray(), password.GetPassword(), stream);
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
        WriteNames(writer, CollectNames(workbook));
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
        // Fills 0 and 1 are the two every styles part starts with: none and gray125.
        List<PatternInfo> fills = new List<PatternInfo>();
        fills.Add(PatternInfo.None);
        fills.Add(new PatternInfo(SpreadsheetGear.Pattern.Gray16, ColorValue.Window, ColorValue.Automatic));
        List<CellBorders> borders = new List<CellBorders>();
        borders.Add(CellBorders.Empty);
        for (int i = 0; i < table.Count(); i++)
        {
            CellRecord format = table.GetAt(i);
            if (IndexOfFill(fills, format.GetFill()) < 0)
            {
                fills.Add(format.GetFill());
            }
            if (IndexOfBorders(borders, format.GetBorders()) < 0)
            {
                borders.Add(format.GetBorders());
            }
        }
        XmlWriter xml = writer.OutputWriter;
        xml.WriteStartElement("styleSheet", Binding.MainNamespace);
        workbook.NumberFormats().WriteFormats(writer);
        writer.StartElement("fonts");
        writer.WriteIntAttribute("count", fonts.Count);
        for (int i = 0; i < fonts.Count; i++)
        {
            WriteFontElement(writer, fonts[i]);
        }
        writer.EndElement();
        writer.StartElement("fills");
        writer.WriteIntAttribute("count", fills.Count);
        for (int i = 0; i < fills.Count; i++)
        {
            WriteFillElement(writer, fills[i]);
        }
        writer.EndElement();
        writer.StartElement("borders");
        writer.WriteIntAttribute("count", borders.Count);
        for (int i = 0; i < borders.Count; i++)
        {
            WriteBorderElement(writer, borders[i]);
        }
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
            CellRecord format = table.GetAt(i);
            WriteXfElement(writer, format, Math.Max(0, IndexOfFont(fonts, format.GetFontSpec())), IndexOfFill(fills, format.GetFill()), IndexOfBorders(borders, format.GetBorders()));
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
        // The differential formats the sheets' conditional formats took while they were written.
        RecordWriter.EntryList<DifferentialFormat> differential = writer.OwnerContext().StyleSheet.DifferentialFormats;
        writer.StartElement("dxfs");
        writer.WriteIntAttribute("count", differential.Count);
        for (int i = 0; i < differential.Count; i++)
        {
            differential.ᜀ(i).WriteXml(writer);
        }
        writer.EndElement();
        xml.WriteEndElement();
    }

    private static int IndexOfFill(List<PatternInfo> fills, PatternInfo fill)
    {
        for (int i = 0; i < fills.Count; i++)
        {
            if (fills[i].SameAs(fill))
            {
                return i;
            }
        }
        return -1;
    }

    private static int IndexOfBorders(List<CellBorders> borders, CellBorders value)
    {
        for (int i = 0; i < borders.Count; i++)
        {
            if (borders[i].SameAs(value))
            {
                return i;
            }
        }
        return -1;
    }

    private static void WriteFontElement(PartWriter writer, FontSpec font)
    {
        writer.StartElement("font");
        if (font.ᜍ())
        {
            writer.WriteBoolElement("b", true);
        }
        if (font.ᜑ())
        {
            writer.WriteBoolElement("i", true);
        }
        if (font.hsj())
        {
            writer.WriteBoolElement("strike", true);
        }
        if (font.hsn() != SpreadsheetGear.UnderlineStyle.None)
        {
            writer.WriteUnderline(font.hsn());
        }
        writer.WriteSize(font.FontSizeTwips() / 20.0);
        if (!font.hsh().IsEmpty())
        {
            writer.WriteColorElement("color", font.hsh(), true, false);
        }
        writer.WriteStringElement("name", font.FontName());
        if (font.ᜎ() != 1)
        {
            writer.WriteIntElement("charset", font.ᜎ());
        }
        writer.EndElement();
    }

    private static void WriteFillElement(PartWriter writer, PatternInfo fill)
    {
        writer.StartElement("fill");
        writer.StartElement("patternFill");
        writer.WriteStringAttribute("patternType", DifferentialFormat.PatternName(fill.Pattern()));
        if (fill.Pattern() != SpreadsheetGear.Pattern.None)
        {
            ColorValue fore;
            ColorValue back;
            FillColors(fill, out fore, out back);
            writer.WriteColorElement("fgColor", fore, true, false);
            writer.WriteColorElement("bgColor", back, true, false);
        }
        writer.EndElement();
        writer.EndElement();
    }

    private static void WriteBorderElement(PartWriter writer, CellBorders borders)
    {
        writer.StartElement("border");
        BorderEdge down = borders.GetEdge(4);
        BorderEdge up = borders.GetEdge(5);
        writer.WriteBoolAttributeIfTrue("diagonalUp", !up.IsEmpty());
        writer.WriteBoolAttributeIfTrue("diagonalDown", !down.IsEmpty());
        for (int slot = 0; slot < 4; slot++)
        {
            WriteEdgeElement(writer, BorderNames[slot], borders.GetEdge(slot));
        }
        WriteEdgeElement(writer, "diagonal", up.IsEmpty() ? down : up);
        writer.EndElement();
    }

    private static void WriteEdgeElement(PartWriter writer, string name, BorderEdge edge)
    {
        writer.StartElement(name);
        if (!edge.IsEmpty())
        {
            writer.WriteStringAttribute("style", DifferentialFormat.LineName(edge.GetLineKind()));
            writer.WriteColorElement("color", edge.GetColor(), true, false);
        }
        writer.EndElement();
    }

    private static void WriteXfElement(PartWriter writer, CellRecord format, int fontId, int fillId, int borderId)
    {
        writer.StartElement("xf");
        writer.WriteIntAttribute("numFmtId", format.GetNumberFormat().Id());
        writer.WriteIntAttribute("fontId", fontId);
        writer.WriteIntAttribute("fillId", Math.Max(0, fillId));
        writer.WriteIntAttribute("borderId", Math.Max(0, borderId));
        writer.WriteIntAttribute("xfId", 0);
        writer.WriteBoolAttributeIfTrue("applyNumberFormat", format.NumberFormatDefined());
        writer.WriteBoolAttributeIfTrue("applyFont", fontId != 0);
        writer.WriteBoolAttributeIfTrue("applyFill", fillId > 0);
        writer.WriteBoolAttributeIfTrue("applyBorder", borderId > 0);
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
