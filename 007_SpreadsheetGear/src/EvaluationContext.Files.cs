using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using SpreadsheetGear;

/// <summary>
/// The workbook's files: saving and opening. The text formats (CSV and Unicode text) are read and
/// written here from the cells' displayed text; the binary and Open XML formats go through the
/// file package's workbook reader and writer.
/// </summary>
internal partial class EvaluationContext
{
    /// <summary>
    /// Options of a sheet reader: what parts of a sheet element to read.
    /// </summary>
    [Flags]
    internal enum ParseOptions
    {
        None = 0,
        ᜁ = 1,
        ᜂ = 2,
    }

    public FileFormat FileFormat
    {
        get
        {
            workbookSet.RequireLock();
            return fileFormat;
        }
    }

    /// <summary>
    /// The format the next Save writes; null until the workbook is saved or read from a file.
    /// </summary>
    internal CalcStates ActualSaveFormat
    {
        get { return actualSaveFormat; }
        set { actualSaveFormat = value; }
    }

    internal void SetActualSaveFormatAndDirty(CalcStates format, bool dirty)
    {
        actualSaveFormat = format;
        isDirty = dirty;
    }

    /// <summary>
    /// The format a save without one writes: the one the workbook came in or was last saved in.
    /// </summary>
    internal FileFormat IssuedFileFormatConversion
    {
        get { return actualSaveFormat != null ? actualSaveFormat.Format : fileFormat; }
    }

    public void Save()
    {
        workbookSet.RequireLock();
        if (!fromFile)
            throw new InvalidOperationException("The workbook has not been saved to a file yet; use SaveAs.");
        SaveAs(fullName, fileFormat);
    }

    public void SaveAs(string filename, FileFormat fileFormat)
    {
        SaveAs(filename, fileFormat, null);
    }

    public void SaveAs(string filename, FileFormat fileFormat, string password)
    {
        workbookSet.RequireLock();
        using (FileStream stream = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.None))
            SaveToStream(stream, fileFormat, password);
        this.fileFormat = fileFormat;
        fromFile = true;
        SetFullNameNoError(Path.GetFullPath(filename));
    }

    public byte[] SaveToMemory(FileFormat fileFormat)
    {
        return SaveToMemory(fileFormat, null);
    }

    public byte[] SaveToMemory(FileFormat fileFormat, string password)
    {
        workbookSet.RequireLock();
        using (MemoryStream stream = new MemoryStream())
        {
            SaveToStream(stream, fileFormat, password);
            return stream.ToArray();
        }
    }

    public Stream SaveToStream(FileFormat fileFormat)
    {
        workbookSet.RequireLock();
        MemoryStream stream = new MemoryStream();
        SaveToStream(stream, fileFormat, null);
        stream.Seek(0, SeekOrigin.Begin);
        return stream;
    }

    public void SaveToStream(Stream stream, FileFormat fileFormat)
    {
        SaveToStream(stream, fileFormat, null);
    }

    public void SaveToStream(Stream stream, FileFormat fileFormat, string password)
    {
        workbookSet.RequireLock();
        EnsureValid();
        if (stream == null)
            throw new ArgumentNullException("stream");
        if (workbookSet.CalculateBeforeSave && workbookSet.GetCalculationMode() != Calculation.Automatic)
            workbookSet.Calculate();
        CalcState protection = password != null ? CalcState.ᜀ(ref password) : fdp;
        switch (fileFormat)
        {
            case FileFormat.CSV:
            case FileFormat.UnicodeText:
                SheetText.Write(ActiveWorksheet, stream, fileFormat);
                break;
            case FileFormat.Excel8:
                WorkbookFile.WriteBiff(this, stream, protection);
                break;
            case FileFormat.OpenXMLWorkbook:
            case FileFormat.OpenXMLWorkbookMacroEnabled:
                WorkbookFile.WriteOpenXml(this, stream, actualSaveFormat ?? CalcStates.ForFormat(fileFormat), protection);
                break;
            default:
                throw new ArgumentException("Unknown file format.", "fileFormat");
        }
        if (fileFormat != FileFormat.CSV && fileFormat != FileFormat.UnicodeText)
            isDirty = false;
    }

    /// <summary>
    /// Fills this workbook from the binary workbook stream of a compound file.
    /// </summary>
    private void ReadWorkbookStream(CompoundFile compoundFile, StorageEntry workbookStream)
    {
        WorkbookFile.ReadBiff(this, compoundFile, workbookStream);
        actualSaveFormat = CalcStates.Xls;
        isDirty = false;
    }

    /// <summary>
    /// Reads files that are neither compound files nor packages: text, as CSV or as Unicode text.
    /// </summary>
    internal static class WorkbookLoader
    {
        internal static EvaluationContext ᜀ(CalcEngine workbookSet, string name, bool fromFile, Stream stream)
        {
            EvaluationContext workbook = new EvaluationContext(workbookSet, name, fromFile, false);
            workbook.InsertSheet(0, SheetType.Worksheet);
            Worksheet2 sheet = workbook.sheets[0];
            FileFormat format = SheetText.Read(sheet, stream);
            string sheetName = Path.GetFileNameWithoutExtension(name);
            if (sheetName.Length != 0 && sheetName.Length <= RangeUtil.MaxSheetNameLength)
            {
                try
                {
                    sheet.Name = sheetName;
                }
                catch (ArgumentException)
                {
                }
            }
            workbook.fileFormat = format;
            workbook.isDirty = false;
            return workbook;
        }
    }
}

/// <summary>
/// A worksheet as text: CSV (comma separated, the system code page) or Unicode text (tab
/// separated, UTF-16). Cells are written as they display; fields are read as if typed.
/// </summary>
internal static class SheetText
{
    internal static void Write(IWorksheet sheet, Stream stream, FileFormat format)
    {
        if (sheet == null)
            throw new InvalidOperationException("There is no active worksheet to save as text.");
        Write(sheet.UsedRange, stream, format);
    }

    internal static void Write(IRange used, Stream stream, FileFormat format)
    {
        char separator = format == FileFormat.CSV ? ',' : '\t';
        Encoding encoding = format == FileFormat.CSV ? Encoding.Default : Encoding.Unicode;
        StreamWriter writer = new StreamWriter(stream, encoding);
        for (int row = 0; row < used.RowCount; row++)
        {
            StringBuilder line = new StringBuilder();
            for (int column = 0; column < used.ColumnCount; column++)
            {
                if (column != 0)
                    line.Append(separator);
                string text = used[row, column].Text ?? "";
                if (text.IndexOf(separator) >= 0 || text.IndexOf('"') >= 0 || text.IndexOf('\n') >= 0)
                    text = "\"" + text.Replace("\"", "\"\"") + "\"";
                line.Append(text);
            }
            writer.Write(line.ToString());
            writer.Write("\r\n");
        }
        writer.Flush();
    }

    /// <summary>
    /// Reads the text into sheet, starting at A1; a byte order mark makes it Unicode text.
    /// </summary>
    internal static FileFormat Read(Worksheet2 sheet, Stream stream)
    {
        byte[] start = new byte[2];
        int count = stream.Read(start, 0, 2);
        stream.Seek(0, SeekOrigin.Begin);
        bool unicode = count == 2 && ((start[0] == 0xFF && start[1] == 0xFE) || (start[0] == 0xFE && start[1] == 0xFF));
        char separator = unicode ? '\t' : ',';
        StreamReader reader = new StreamReader(stream, unicode ? Encoding.Unicode : Encoding.Default, true);
        IRange cells = sheet.Cells;
        int row = 0;
        string line;
        while ((line = reader.ReadLine()) != null)
        {
            if (row > RangeUtil.LastRow)
                throw new IOException("The file has more rows than a worksheet holds.");
            int column = 0;
            int position = 0;
            while (position <= line.Length)
            {
                string field = NextField(reader, ref line, ref position, separator);
                if (column > RangeUtil.LastColumn)
                    throw new IOException("The file has more columns than a worksheet holds.");
                if (field.Length != 0)
                    cells[row, column].Formula = field;
                column++;
            }
            row++;
        }
        return unicode ? FileFormat.UnicodeText : FileFormat.CSV;
    }

    /// <summary>
    /// The field at position; a quoted field may run over several lines and doubles its quotes.
    /// </summary>
    private static string NextField(StreamReader reader, ref string line, ref int position, char separator)
    {
        StringBuilder field = new StringBuilder();
        if (position < line.Length && line[position] == '"')
        {
            position++;
            while (true)
            {
                if (position >= line.Length)
                {
                    string next = reader.ReadLine();
                    if (next == null)
                        break;
                    field.Append('\n');
                    line = next;
                    position = 0;
                    continue;
                }
                char c = line[position++];
                if (c == '"')
                {
                    if (position < line.Length && line[position] == '"')
                    {
                        field.Append('"');
                        position++;
                        continue;
                    }
                    break;
                }
                field.Append(c);
            }
            while (position < line.Length && line[position] != separator)
                field.Append(line[position++]);
        }
        else
        {
            while (position < line.Length && line[position] != separator)
                field.Append(line[position++]);
        }
        position++;
        return field.ToString();
    }
}

/// <summary>
/// A range of cells as a data table: the first row names the columns unless NoColumnHeaders is
/// given; values are typed by the first data row unless NoColumnTypes is given, and are the
/// displayed text with FormattedText.
/// </summary>
internal static class SheetData
{
    internal static DataTable ToTable(string name, IRange range, SpreadsheetGear.Data.GetDataFlags flags)
    {
        bool headers = (flags & SpreadsheetGear.Data.GetDataFlags.NoColumnHeaders) == 0;
        bool typed = (flags & SpreadsheetGear.Data.GetDataFlags.NoColumnTypes) == 0 && (flags & SpreadsheetGear.Data.GetDataFlags.FormattedText) == 0;
        bool formatted = (flags & SpreadsheetGear.Data.GetDataFlags.FormattedText) != 0;
        DataTable table = new DataTable(name);
        int firstData = headers ? 1 : 0;
        for (int column = 0; column < range.ColumnCount; column++)
        {
            string columnName = headers ? Convert.ToString(range[0, column].Value, CultureInfo.CurrentCulture) : null;
            if (string.IsNullOrEmpty(columnName) || table.Columns.Contains(columnName))
                columnName = "Column" + (column + 1).ToString(CultureInfo.InvariantCulture);
            Type type = typeof(object);
            if (typed && range.RowCount > firstData)
            {
                object sample = range[firstData, column].Value;
                if (sample != null)
                    type = sample.GetType();
            }
            else if (!typed)
                type = typeof(string);
            table.Columns.Add(columnName, type);
        }
        for (int row = firstData; row < range.RowCount; row++)
        {
            DataRow dataRow = table.NewRow();
            for (int column = 0; column < range.ColumnCount; column++)
            {
                object value = formatted ? range[row, column].Text : range[row, column].Value;
                if (value == null)
                    dataRow[column] = DBNull.Value;
                else if (table.Columns[column].DataType == typeof(object) || table.Columns[column].DataType.IsInstanceOfType(value))
                    dataRow[column] = value;
                else if (table.Columns[column].DataType == typeof(string))
                    dataRow[column] = Convert.ToString(value, CultureInfo.CurrentCulture);
                else
                    dataRow[column] = DBNull.Value;
            }
            table.Rows.Add(dataRow);
        }
        return table;
    }
}
