#region

using System.Diagnostics.CodeAnalysis;
using SpreadsheetGear.Windows.Forms;

#endregion

namespace TalteVan.MacroSheet;

internal sealed class MacroSheetBasics
{
    private MacroSheetBasics()
    {
    }

    /// <summary>
    /// Closes the active Excel sheet
    /// </summary>
    /// <param name="activeWorkbookView">the active workbook view</param>
    internal static void CloseActiveSheet(WorkbookView activeWorkbookView)
    {
        // Nothing open means nothing to close, so a fresh view can be passed in.
        if (activeWorkbookView.ActiveWorkbook == null) return;
        
        activeWorkbookView.GetLock();
        activeWorkbookView.ActiveWorkbook.Close();
        activeWorkbookView.ReleaseLock();
    }
}
