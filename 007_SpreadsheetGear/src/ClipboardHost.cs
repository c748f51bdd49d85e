/// <summary>
/// Connects the IPrintCommands operations to Windows Forms. The two Build methods wrap their
/// arguments in SpreadsheetGear CommandPrint objects. The read and write methods go straight to the
/// system clipboard: they read data by format or as text, and write one DataObject holding binary
/// data, optional text and an integer. IsPrintEnabled returns true unconditionally.
/// </summary>
internal class ClipboardHost : IPrintCommands
{
	bool IPrintCommands.IsPrintEnabled()
	{
		return true;
	}

	SpreadsheetGear.Commands.Command IPrintCommands.BuildSheetPrintCommand(SpreadsheetGear.ISheet sheet, SpreadsheetGear.Printing.PrintWhat printWhat, bool printExactSheetScale, bool suppressAutoPageBreaks)
	{
		return new SpreadsheetGear.Windows.Forms.CommandPrint(sheet, printWhat, printExactSheetScale, suppressAutoPageBreaks);
	}

	SpreadsheetGear.Commands.Command IPrintCommands.BuildPrintCommand(System.Collections.Generic.ICollection<SpreadsheetGear.IPrintable> printables, bool printExactScale, bool suppressAutoPageBreaks)
	{
		return new SpreadsheetGear.Windows.Forms.CommandPrint(printables, printExactScale, suppressAutoPageBreaks);
	}

	object IPrintCommands.ReadPrintSetting(string format)
	{
		// The format name picks which clipboard entry is returned.
		return System.Windows.Forms.Clipboard.GetData(format);
	}

	bool IPrintCommands.TryReadPrintTitle(out string text)
	{
        // Only plain clipboard text counts; when there is none, the out value is set to null and
        // false is returned.
        if (System.Windows.Forms.Clipboard.ContainsText())
        {
            text = System.Windows.Forms.Clipboard.GetText();
            return true;
        }
        else
        {
            text = null;
            return false;
        }
    }

	void IPrintCommands.WritePrintSetting(object data, string plainText, int rowCount)
	{
        System.Windows.Forms.DataObject clipholder = new System.Windows.Forms.DataObject();
        clipholder.SetData(ClipboardFormats.Biff8Format, data);
        // plainText must be non-null because its Length is read. An empty string leaves the text
        // format out, so only the binary and integer entries are set.
        if (plainText.Length != 0)
        {
            clipholder.SetText(plainText);
        }
        // The id of the copying process is stored under its own format next to the data, and the
        // DataObject replaces the whole clipboard content.
        clipholder.SetData(ClipboardFormats.ClipboardIdKey, rowCount);
        System.Windows.Forms.Clipboard.SetDataObject(clipholder);
	}
}
