/// <summary>
/// Keeps one process-wide clipboard state for worksheet ranges in static fields, so every caller
/// shares it. A cut or copy first drops any earlier state, then copies the source cells into a
/// scratch workbook that never recalculates, hands the host an optional binary stream, the source
/// address text and this process's id, and keeps the scratch range for later pastes. A paste first
/// checks whether the host still holds this process's data, dropping the state if not. It then
/// pastes from the kept range, or else from the host's binary stream or tab- and line-separated
/// text. A pending cut source is used by the first paste that goes through the special paste path,
/// then forgotten.
/// </summary>
internal class ClipboardFormats {
    /// <summary>
    /// Lives in the scratch workbook set that this class owns; ClearClipboardState disposes that
    /// set.
    /// </summary>
    private static SpreadsheetGear.IRange copiedRange;
    /// <summary>
    /// Set by a cut and passed to the first special paste, which then clears it.
    /// </summary>
    private static SpreadsheetGear.IRange cutSourceRange;
    /// <summary>
    /// Stored only when the host is not print-enabled, so CanPasteRange can tell whether the host's
    /// text is still the text written here.
    /// </summary>
    private static string clipboardText;
    /// <summary>
    /// Filled lazily by ProcessId; zero means not yet computed.
    /// </summary>
    private static int processId;
    internal static string Biff8Format = "Biff8";
    internal static string ClipboardIdKey = "SpreadsheetGearClipboardID";

    internal static SpreadsheetGear.IRange CopiedRange {
        get {
            return copiedRange;
        }
    }

    internal static SpreadsheetGear.IRange CutSourceRange {
        get {
            return cutSourceRange;
        }
        set {
            cutSourceRange = value;
        }
    }

    internal static bool CanCut(SpreadsheetGear.Shapes.IShapeRange shapes) {
        return false;
    }

    internal static bool CanCopy(SpreadsheetGear.Shapes.IShapeRange shapes) {
        return false;
    }

    internal static bool CanPaste(SpreadsheetGear.Shapes.IShapeRange shapes) {
        return false;
    }

    internal static void Cut(SpreadsheetGear.Shapes.IShapeRange shapes) {
        if (!CanCut(shapes)) {
            throw new System.InvalidOperationException("Unable to cut.");
        }
    }

    internal static void Copy(SpreadsheetGear.Shapes.IShapeRange shapes) {
        if (!CanCopy(shapes)) {
            throw new System.InvalidOperationException("Unable to copy.");
        }
    }

    internal static void Paste(SpreadsheetGear.Shapes.IShapeRange shapes) {
        if (!CanPaste(shapes)) {
            throw new System.InvalidOperationException("Unable to paste.");
        }
    }

    internal static bool CanCutRange(IPrintCommands host, SpreadsheetGear.IRange range) {
        return host != null && range != null;
    }

    internal static bool CanCopyRange(IPrintCommands host, SpreadsheetGear.IRange range) {
        return host != null && range != null;
    }

    /// <summary>
    /// Besides answering, this drops stale state as a side effect. The result depends only on host
    /// and range, so a paste can still go ahead from the host's own data after the kept copy is
    /// dropped.
    /// </summary>
    internal static bool CanPasteRange(IPrintCommands host, SpreadsheetGear.IRange range) {
        if (host == null) {
            return false;
        }

        if (copiedRange != null) {
            // When print-enabled, ownership is proven by the id written next to the data, which
            // must be an int equal to this process's id.
            if (host.IsPrintEnabled()) {
                object clipboardId = host.ReadPrintSetting(ClipboardIdKey);
                if (clipboardId == null || !(clipboardId is int) || (int)clipboardId != ProcessId) {
                    ClearClipboardState();
                }
            }
            else {
                // Otherwise ownership is proven by the host title text matching the remembered
                // address text exactly.
                string text;
                if (!host.TryReadPrintTitle(out text) || !string.Equals(clipboardText, text)) {
                    ClearClipboardState();
                }
            }
        }
        return range != null;
    }

    internal static void CutRange(IPrintCommands host, SpreadsheetGear.IRange range) {
        if (!CanCutRange(host, range)) {
            throw new System.InvalidOperationException("Unable to cut.");
        }

        ((Worksheet2.RangeImpl)range).CheckSingleArea();
        // Cut and copy share one routine; the flag makes it clear the source and record it as the
        // cut source.
        CopyToClipboard(host, range, true);
    }

    internal static void CopyRange(IPrintCommands host, SpreadsheetGear.IRange range) {
        if (!CanCopyRange(host, range)) {
            throw new System.InvalidOperationException("Unable to copy.");
        }

        ((Worksheet2.RangeImpl)range).CheckSingleArea();
        CopyToClipboard(host, range, false);
    }

    internal static void PasteRange(IPrintCommands host, SpreadsheetGear.IRange destination, SpreadsheetGear.PasteType pasteType, SpreadsheetGear.PasteOperation pasteOperation, bool skipBlanks, bool transpose) {
        if (!CanPasteRange(host, destination)) {
            throw new System.InvalidOperationException("Unable to paste.");
        }

        // The kept scratch range takes priority over anything the host holds.
        if (copiedRange != null) {
            PasteFrom(copiedRange, destination, pasteType, pasteOperation, skipBlanks, transpose);
            return;
        }
        // With no kept range, a binary stream stored under the Biff8 key is opened as a temporary
        // workbook.
        System.IO.MemoryStream stream = host.ReadPrintSetting(Biff8Format) as System.IO.MemoryStream;
        string text;
        if (stream != null) {
            SpreadsheetGear.IWorkbookSet workbookSet = SpreadsheetGear.Factory.GetWorkbookSet(destination.WorkbookSet.Culture);
            workbookSet.NeverRecalc = true;
            SpreadsheetGear.IWorkbook workbook = workbookSet.Workbooks.OpenFromStream(stream);
            workbook.FullName = "__biff8";
            // Disposing the temporary set after the paste releases the opened workbook.
            using(workbook.WorkbookSet) {
                Worksheet2 sheet = (Worksheet2)workbook.Worksheets[0];
                // CopyToClipboard selects the copied cells before saving, so this selection
                // normally marks what was copied; the used bounds serve as the other possible
                // source.
                SpreadsheetGear.IRange selection = ((SpreadsheetGear.IWorksheet)sheet).WindowInfo.RangeSelection;
                sheet.RefreshBounds();
                Range2 dataRange = sheet.GetUsedBounds();
                Range2 selectionRange = new Range2(selection.Row, selection.Column, selection.Row + selection.RowCount - 1, selection.Column + selection.ColumnCount - 1);
                PasteFrom(selectionRange.ᜀ(dataRange) ? selection : sheet.Cells[dataRange.ᜋ(), dataRange.FirstColumn(), dataRange.ᜌ(), dataRange.LastColumn()], destination, pasteType,
                    pasteOperation, skipBlanks, transpose);
            }
        }
        else if (host.TryReadPrintTitle(out text)) {
            Worksheet2.RangeImpl selection = (Worksheet2.RangeImpl)destination.Worksheet.WindowInfo.RangeSelection;
            selection.CheckSingleArea();
            Worksheet2 sheet = selection.GetWorksheet();
            int firstRow = selection.Row;
            int lastRow = firstRow;
            int firstColumn = selection.Column;
            int lastColumn = firstColumn;
            Worksheet2.RangeImpl target = null;
            int row = firstRow;
            int column = firstColumn;
            int cellStart = 0;
            int position = 0;
            // Runs two passes over the text. The first only measures the block, widening lastRow
            // and lastColumn. At the end of the text it builds the target, clears it and restarts,
            // and the second pass writes each cell. For example, "a\tb\r\nc" pasted at row r,
            // column c measures a block of rows r..r+1 and columns c..c+1.
            while (true) {
                char current = position < text.Length ? text[position] : '\0';
                // A cell also breaks when it reaches 32767 characters, so no cell text is longer
                // than that.
                bool isBreak = current == '\0' || current == '\t' || current == '\n' || current == '\r' || position - cellStart == 32767;
                if (!isBreak) {
                    position++;
                    continue;
                }
                if (cellStart < position) {
                    if (row > lastRow) {
                        lastRow = row;
                    }

                    if (target != null) {
                        bool changed;
                        sheet.ParseAndSetText(row, column, text.Substring(cellStart, position - cellStart), SpreadsheetGear.ReferenceStyle.A1, out changed, false);
                    }
                }
                else if (current != 0 && row > lastRow) {
                    lastRow = row;
                }
                if (current == '\t') {
                    position++;
                    column++;
                    if (column > lastColumn) {
                        lastColumn = column;
                    }
                }
                else if (current == '\r' || current == '\n') {
                    position++;
                    row++;
                    column = firstColumn;
                    if (current == '\r' && position < text.Length && text[position] == '\n') {
                        position++;
                    }
                }
                else if (current != 0) {
                    row++;
                    column = firstColumn;
                }
                else if (target == null) {
                    // Throws before any cell is changed if the measured rectangle fails the
                    // MetricsProvider check.
                    if (!MetricsProvider.ᜀ(firstRow, firstColumn, lastRow, lastColumn)) {
                        throw new System.InvalidOperationException("Pasting would extend beyond worksheet bounds.");
                    }
                    target = (Worksheet2.RangeImpl)sheet.Cells[firstRow, firstColumn, lastRow, lastColumn];
                    SaveStateForPaste(target);
                    target.ClearValues();
                    target.Select();
                    // Restarts the scan at the top-left corner for the writing pass.
                    cellStart = position = 0;
                    row = firstRow;
                    column = firstColumn;
                }
                else {
                    // The second end of text means every cell has been written.
                    target.RaiseChange(PageState.Value1);
                    return;
                }
                cellStart = position;
            }
        }
    }

    /// <summary>
    /// Pastes into each destination area and then selects the union of what was filled.
    /// </summary>
    private static void PasteFrom(SpreadsheetGear.IRange source, SpreadsheetGear.IRange destination, SpreadsheetGear.PasteType pasteType, SpreadsheetGear.PasteOperation pasteOperation, bool skipBlanks, bool transpose) {
        string address = null;
        for (int areaIndex = 0; areaIndex < destination.AreaCount; areaIndex++) {
            SpreadsheetGear.IRange area = destination.GetArea(areaIndex);
            // The block size comes from the source, with rows and columns swapped when
            // transposing. It grows to the area's size only when the area is a larger exact
            // multiple. A 2-row source fills a 6-row area as 6 rows, but fills a 5-row area as 2
            // rows.
            int rowCount = transpose ? source.ColumnCount : source.RowCount;
            if (area.RowCount > rowCount && area.RowCount % rowCount == 0) {
                rowCount = area.RowCount;
            }
            int columnCount = transpose ? source.RowCount : source.ColumnCount;
            if (area.ColumnCount > columnCount && area.ColumnCount % columnCount == 0) {
                columnCount = area.ColumnCount;
            }
            // Resizes the area from its top-left cell, which can also enlarge a smaller area to
            // the source size.
            area = area[0, 0, rowCount - 1, columnCount - 1];
            SaveStateForPaste(area);
            if (address == null) {
                address = area.Address;
            }
            else {
                // Joining the addresses with the locale's list separator lets the worksheet's cell
                // lookup re-read them as one multi-area range.
                address += ((CalcEngine)area.WorkbookSet).GetLocale().ListSeparator().ToString() + area.Address;
            }
            // Any option other than a plain paste, or a pending cut, goes through the special
            // paste. That path also receives the cut source, which is cleared so only one paste
            // consumes it.
            if (pasteType != SpreadsheetGear.PasteType.All || pasteOperation != SpreadsheetGear.PasteOperation.None || skipBlanks || transpose || cutSourceRange != null) {
                ((Worksheet2.RangeImpl)source).PasteFrom(area, pasteType, pasteOperation, skipBlanks, transpose, (Worksheet2.RangeImpl)cutSourceRange);
                cutSourceRange = null;
            }
            else {
                source.Copy(area);
            }
        }
        SpreadsheetGear.IRange pastedRange = destination.Worksheet.Cells[address];
        SpreadsheetGear.IRange activeCell = pastedRange[0, 0];
        destination.Worksheet.WindowInfo.SetSelection(pastedRange, activeCell, 0);
    }

    /// <summary>
    /// Records the range only while a PasteSpecial command is executing; other pastes record
    /// nothing.
    /// </summary>
    private static void SaveStateForPaste(SpreadsheetGear.IRange range) {
        SpreadsheetGear.Commands.CommandRange.PasteSpecial pasteSpecial = PanelContext.GetUIManager(range.WorkbookSet).GetCommandManager().ExecutingCommand as SpreadsheetGear.Commands.CommandRange.PasteSpecial;
        if (pasteSpecial != null) {
            pasteSpecial.SaveRangeStateForPaste(range, copiedRange, cutSourceRange);
        }
    }

    private static void CopyToClipboard(IPrintCommands host, SpreadsheetGear.IRange source, bool cut) {
        Worksheet2.RangeImpl sourceTarget = (Worksheet2.RangeImpl)source;
        SpreadsheetGear.IWorkbookSet workbookSet = SpreadsheetGear.Factory.GetWorkbookSet(source.WorkbookSet.Culture);
        workbookSet.NeverRecalc = true;
        SpreadsheetGear.IWorkbook workbook = workbookSet.Workbooks.Add();
        workbook.FullName = "__clipboard";
        SpreadsheetGear.IWorksheet worksheet = workbook.Worksheets[0];
        // The copy sits at the same row and column as the source inside the scratch sheet.
        int firstRow = source.Row;
        int lastRow = firstRow + source.RowCount - 1;
        int firstColumn = source.Column;
        int lastColumn = firstColumn + source.ColumnCount - 1;
        // On a filtering sheet the row span is narrowed to its visible rows, from the first visible one.
        if (sourceTarget.GetWorksheet().FilterMode) {
            // With no visible rows the full span is kept; otherwise it becomes a block of as many
            // rows as are visible. For example, three visible rows in 10..20, the first being 12,
            // give rows 12..14.
            int rowCount = sourceTarget.GetWorksheet().CountVisibleRows(firstRow, lastRow);
            if (rowCount != 0) {
                firstRow = sourceTarget.GetWorksheet().NextVisibleRow(firstRow - 1, lastRow);
                lastRow = firstRow + rowCount - 1;
            }
        }
        SpreadsheetGear.IRange copy = worksheet.Cells[firstRow, firstColumn, lastRow, lastColumn];
        // The scratch set never calculates, so dirty cells are calculated before they are copied.
        if (source.WorkbookSet.Calculation == SpreadsheetGear.Calculation.Automatic)
            ((CalcEngine)source.WorkbookSet).RecalculateDirty();
        CopyAll(source, copy);
        // Column widths are copied separately, and not for whole-column sources.
        if (!source.IsEntireColumns) {
            source.Copy(copy, SpreadsheetGear.PasteType.ColumnWidths, SpreadsheetGear.PasteOperation.None, false, false);
        }
        // The selection is saved with the workbook, so a binary paste can find the copied cells.
        copy.Select();
        bool binary = host.IsPrintEnabled();
        System.IO.MemoryStream stream;
        if (binary) {
            stream = new System.IO.MemoryStream();
            EvaluationContext workbookImpl = (EvaluationContext)workbook;
            // The flag is reset in finally so later saves of this workbook are not affected when
            // saving throws.
            workbookImpl.WriteBiffInClipboard = true;
            try {
                workbook.SaveToStream(stream, SpreadsheetGear.FileFormat.Excel8);
            }
            finally {
                workbookImpl.WriteBiffInClipboard = false;
            }
        }
        else {
            stream = null;
        }
        string text = ((Worksheet2.RangeImpl)source).GetAddress2();
        // The source is cleared right away. ClearClipboardState runs before cutSourceRange is set,
        // because it nulls that field.
        if (cut) {
            source.Clear();
            ((Worksheet2.RangeImpl)source).UnprotectCells();
            // Disposes the previous scratch set before copiedRange is replaced.
            ClearClipboardState();
            cutSourceRange = source;
        }
        else {
            ClearClipboardState();
        }
        host.WritePrintSetting(stream, text, ProcessId);
        copiedRange = copy;
        // The text is stored only in text mode, matching the check in CanPasteRange.
        if (!binary) {
            clipboardText = text;
        }
    }

    /// <summary>
    /// Does nothing when no copy is kept, so a pending cut source outlives the call only if no copy
    /// exists.
    /// </summary>
    private static void ClearClipboardState() {
        if (copiedRange != null) {
            copiedRange.WorkbookSet.Dispose();
            cutSourceRange = null;
            copiedRange = null;
            clipboardText = null;
        }
    }

    /// <summary>
    /// Computed once per process; if reading the process id throws, the tick count is cached
    /// instead.
    /// </summary>
    private static int ProcessId {
        get {
            if (processId == 0) {
                try {
                    processId = System.Diagnostics.Process.GetCurrentProcess().Id;
                } catch {
                    processId = System.Environment.TickCount;
                }
            }
            return processId;
        }
    }

    /// <summary>
    /// Copies everything with no operation, no blank skipping and no transpose.
    /// </summary>
    private static void CopyAll(SpreadsheetGear.IRange source, SpreadsheetGear.IRange destination) {
        source.Copy(destination, SpreadsheetGear.PasteType.All, SpreadsheetGear.PasteOperation.None, false, false);
    }
}
