/// <summary>
/// Pairs a SpreadsheetGear workbook with a dirty flag, and setting Workbook leaves IsDirty
/// unchanged.
/// </summary>
internal class WorkbookHolder
{
    private bool isDirty;
    private SpreadsheetGear.IWorkbook workbook;

    internal bool IsDirty
    {
        get => this.isDirty;
        set => this.isDirty = value;
    }

    internal SpreadsheetGear.IWorkbook Workbook
    {
        get => this.workbook;
        set => this.workbook = value;
    }
}
