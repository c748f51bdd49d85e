using System;
using System.Collections.Generic;
using TalteVan.SwxCommon;
using SpreadsheetGear;
using TalteVan.MacroSheet.IO;
using TalteVan.MacroSheet.IO.Reader;
using TalteVan;
using TalteVan.MacroSheet.Enums;
using Microsoft.VisualBasic;
using System.Windows.Forms;
using TalteVan.My.Resources.Languages;

namespace TalteVan.Selection.Refresher
{
    /// <summary>
    /// Dit hulpprogramma probeert interne SelectionStrings van bestaande macro's bij te werken zodat
    /// de macro's met hernoemde documenten kunnen worden gecallibreerd.
    /// </summary>
    internal abstract class SelectionStringRefresherBase
    {
        /// <summary>
        /// Wijzigt de aangegeven selectiestring van de MacroSheetDataRow instantie.
        /// Geldige ObjectTypen: SwSelComponents, SwSelConfigurations
        /// </summary>
        protected abstract string RefreshComponentString(string oldSelectionString, Dictionary<string, string> changedNamesDictionary);

        /// <summary>
        /// Wijzigt de aangegeven selectiestring van de MacroSheetDataRow instantie.
        /// Geldige ObjectTypen: SwSelDimensions, SwReadDimensions
        /// </summary>
        protected abstract string RefreshDimensionString(string oldSelectionString, Dictionary<string, string> changedNamesDictionary);

        /// <summary>
        /// Wijzigt de aangegeven selectiestring van de MacroSheetDataRow instantie.
        /// </summary>
        protected abstract string RefreshSelectionString(MacroSheetDataRow oldMacroSheetDataRow, Dictionary<string, string> changedNamesDictionary);

        /// <summary>
        /// Actualiseert alle Macro's in Excel met verouderde selectiestrings.
        /// </summary>
        /// <param name="excelWorkbook">De Excel Workbook met de macro's die ge-update moeten worden.</param>
        public bool Refresh(IWorkbook excelWorkbook)
        {
            // With no renamed components the workbook is not touched and the result is true.
            var changedNamesDictionary = ChangedComponentsGetter.GetChangedComponentNames();
            if (changedNamesDictionary.Count != 0)
            {
                // The workbook set stays locked while rows are read and written back. It is
                // released on both return paths shown here.
                excelWorkbook.WorkbookSet.GetLock();

                var variablesWorksheet = excelWorkbook.Worksheets[1];

                if (variablesWorksheet == null)
                {
                    MessageBox.Show(string.Format(Language.Warning_NoSheetWithThatNameFound, MacroSheetTables.Variables), string.Format(Language.Warning_NoSheetWithThatNameFound_Header, MacroSheetTables.Variables), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    excelWorkbook.WorkbookSet.ReleaseLock();
                    // False is returned only when the worksheet is missing.
                    return false;
                }

                var macroSheetReader = new MacroSheetReader(excelWorkbook);
                var rows = macroSheetReader.ReadExcelDataRows();

                foreach (var row in rows) {
                    // Every row read is written back to column A, changed or not.
                    variablesWorksheet.Range["A" + row.RowNumber].Value = RefreshSelectionString(row, changedNamesDictionary);
                }

                excelWorkbook.WorkbookSet.ReleaseLock();
            }
            return true;
        }
    }
}
