/*
 * Holds one row of the variables worksheet, which MacroSheetReader fills from columns A to E and
 * MacroSheetWriter writes back to the same columns.
 */
namespace TalteVan.MacroSheet.IO;

public class MacroSheetDataRow
{
    public ushort RowNumber { get; set; }
    public string ObjectValueType { get; set; }
    public string ObjectValue { get; set; }
    public string ObjectType { get; set; }
    public string ObjectName { get; set; }

    public ExcelDataRowType DataRowType { get; set; }

    public string ObjectReadOnlyValue { get; set; }
    public string ComponentSelectionString { get; set; }

    public MacroSheetDataRow()
    {
    }

    public MacroSheetDataRow(
        ushort rowNumber,
        string objectName,
        string objectType,
        string objectValue = "",
        string objectValueType = "")
    {
        RowNumber = rowNumber;
        ObjectName = objectName;
        ObjectType = objectType;
        ObjectValue = objectValue;
        ObjectValueType = objectValueType;
    }


    /// <summary>
    /// Empty is the enum's default value, so a new row starts as Empty. The reader marks a row
    /// Header when it has a name but no type, and Complete when it has both.
    /// </summary>
    public enum ExcelDataRowType
    {
        Empty,
        Header,
        Complete
    }
}
