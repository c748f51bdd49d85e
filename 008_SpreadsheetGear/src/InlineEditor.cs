using System;
using System.Text;
using System.Text.RegularExpressions;
using SpreadsheetGear;

/// <summary>
/// The references of a formula being typed. While it is attached to a sheet (its IWorksheetSink),
/// the sheet keeps the cells pointed at apart from its own selection and hands them over through
/// SetSelection; they are written into the formula in place of the token pointed at. F4 cycles the
/// token between its absolute and relative forms. Every new text goes to the target editor.
/// </summary>
internal class InlineEditor : IWindowOwner
{
    /// <summary>
    /// The editor whose text the references are written into: the text and the selection after it.
    /// </summary>
    internal interface ISelectionTarget
    {
        void ᜀ(string text, int selectionStart, int selectionLength);
    }

    private static readonly Regex A1Reference = new Regex(
        @"^(?<sheet>(?:'(?:[^']|'')+'|[^'!]+)!)?(?<c1>\$?)(?<col1>[A-Za-z]{1,3})(?<r1>\$?)(?<row1>[0-9]+)(?::(?<c2>\$?)(?<col2>[A-Za-z]{1,3})(?<r2>\$?)(?<row2>[0-9]+))?$");

    private readonly ISelectionTarget target;
    private IWindowOwner.IWorksheetSink source;
    private IWorksheet homeSheet;
    private string text;
    private int start;
    private int length;
    private bool inside;
    private bool inactive;
    private bool highlighted;
    private bool rowHeadersInactive;
    private bool columnHeadersInactive;

    internal InlineEditor(ISelectionTarget target)
    {
        this.target = target;
        text = "";
    }

    /// <summary>
    /// Takes the formula text and the token (start, length) the next reference replaces. inside is
    /// false when the caret stood at the end of the text. With point the editor attaches to the
    /// sheet, whose cells then point; the sheet's own worksheet is where the formula is typed.
    /// </summary>
    internal void ᜀ(IWindowOwner.IWorksheetSink source, string text, int start, int length, bool inside, bool point)
    {
        ᜏ();
        this.text = text == null ? "" : text;
        this.start = Math.Max(0, Math.Min(start, this.text.Length));
        this.length = Math.Max(0, Math.Min(length, this.text.Length - this.start));
        this.inside = inside;
        homeSheet = source == null ? null : source.Worksheet();
        if (point && source != null)
            ᜀ(source);
    }

    /// <summary>
    /// Points at the cells of the given sheet from now on (the user may have turned to another
    /// sheet while pointing).
    /// </summary>
    internal void ᜀ(IWindowOwner.IWorksheetSink source)
    {
        if (object.ReferenceEquals(this.source, source) || source == null)
            return;
        if (this.source != null)
            this.source.Detach();
        this.source = source;
        source.Attach(this);
    }

    /// <summary>
    /// Cycles the token between $A$1, A$1, $A1 and A1 (both corners of a range alike). False when
    /// the token is not an A1 reference.
    /// </summary>
    internal bool ᜐ()
    {
        if (length == 0)
            return false;
        Match match = A1Reference.Match(text.Substring(start, length));
        if (!match.Success)
            return false;
        bool columnAbsolute = match.Groups["c1"].Length > 0;
        bool rowAbsolute = match.Groups["r1"].Length > 0;
        // A1 -> $A$1 -> A$1 -> $A1 -> A1
        bool newColumn = columnAbsolute == rowAbsolute ? !columnAbsolute : rowAbsolute;
        bool newRow = columnAbsolute == rowAbsolute;
        StringBuilder token = new StringBuilder();
        token.Append(match.Groups["sheet"].Value);
        AppendCell(token, match.Groups["col1"].Value, match.Groups["row1"].Value, newColumn, newRow);
        if (match.Groups["col2"].Success)
        {
            token.Append(':');
            AppendCell(token, match.Groups["col2"].Value, match.Groups["row2"].Value, newColumn, newRow);
        }
        Replace(token.ToString(), inside);
        return true;
    }

    /// <summary>
    /// Ends pointing: the sheet lets go of this editor and its selection is its own again.
    /// </summary>
    internal void ᜏ()
    {
        IWindowOwner.IWorksheetSink attached = source;
        source = null;
        if (attached != null)
            attached.Detach();
    }

    /// <summary>
    /// How the sheet shows the cells pointed at: dimmed while its window is inactive, highlighted
    /// while the window is active but another control has the focus, with or without the headers.
    /// </summary>
    internal override void SetInactive(bool value)
    {
        inactive = value;
    }

    internal override void SetHighlighted(bool value)
    {
        highlighted = value;
    }

    internal override void SetRowHeadersInactive(bool value)
    {
        rowHeadersInactive = value;
    }

    internal override void SetColumnHeadersInactive(bool value)
    {
        columnHeadersInactive = value;
    }

    /// <summary>
    /// The cells pointed at: their reference (relative, with the sheet's name when it is not the
    /// sheet the formula is typed on, areas joined by the list separator) replaces the token, and
    /// the caret goes after it.
    /// </summary>
    internal override void SetSelection(CellSpanList areas)
    {
        if (source == null || areas == null || areas.Count() == 0)
            return;
        IWorksheet sheet = source.Worksheet();
        if (sheet == null)
            return;
        string separator = ((CalcEngine)sheet.Workbook.WorkbookSet).GetLocale().ListSeparator().ToString();
        string prefix = homeSheet == null || object.ReferenceEquals(homeSheet, sheet) ? "" : SheetPrefix(sheet.Name);
        StringBuilder reference = new StringBuilder();
        for (int i = 0; i < areas.Count(); i++)
        {
            Range2 area = areas[i];
            if (i > 0)
                reference.Append(separator);
            IRange range = sheet.Cells[area.FirstRow(), area.FirstColumn(), area.LastRow(), area.LastColumn()];
            reference.Append(prefix);
            reference.Append(range.GetAddress(false, false, sheet.Workbook.WorkbookSet.ReferenceStyle, false, null));
        }
        Replace(reference.ToString(), false);
    }

    private void Replace(string token, bool select)
    {
        text = text.Substring(0, start) + token + text.Substring(start + length);
        length = token.Length;
        if (select)
            target.ᜀ(text, start, length);
        else
            target.ᜀ(text, start + length, 0);
    }

    private static void AppendCell(StringBuilder token, string column, string row, bool columnAbsolute, bool rowAbsolute)
    {
        if (columnAbsolute)
            token.Append('$');
        token.Append(column);
        if (rowAbsolute)
            token.Append('$');
        token.Append(row);
    }

    /// <summary>
    /// A sheet name as a reference prefix; names other than letters, digits, '_' and '.' (or
    /// starting with a digit) are quoted, with their quotes doubled.
    /// </summary>
    private static string SheetPrefix(string name)
    {
        bool plain = name.Length > 0 && !char.IsDigit(name[0]);
        for (int i = 0; plain && i < name.Length; i++)
        {
            char c = name[i];
            plain = char.IsLetterOrDigit(c) || c == '_' || c == '.';
        }
        if (plain)
            return name + "!";
        return "'" + name.Replace("'", "''") + "'!";
    }
}
