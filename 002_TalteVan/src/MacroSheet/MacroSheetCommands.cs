#region

using TalteVan.My.Resources.Languages;
using Microsoft.VisualBasic.CompilerServices;
using TalteVan.MacroSheet.IO;

#endregion

namespace TalteVan.MacroSheet;

internal sealed class MacroSheetCommands
{
    private MacroSheetCommands()
    {
    }

    /// <summary>
    /// method that executes all internal commands like rebuild, close-without-saving etc.
    /// </summary>
    /// <param name="data">a single row of the data sheet, [objectName] includes the command</param>
    internal static void ExecuteSwxCommand(MacroSheetDataRow data)
    {
        // convert the commands to uppercase to catch all variants of the command
        string cmdUpper = data.ObjectName.ToUpper();
        if (Operators.CompareString(cmdUpper, "REBUILD", false) == 0)
        {
            // execute the rebuild-command
            MacroSheetMain.GetInstance().GetActiveModelDoc().ForceRebuild3(false);
        }
        else
        {
            MacroSheetLog.WriteLogMessage(
                Language.Warning_SwCommandUnknown,
                NLog.LogLevel.Warn,
                data.RowNumber
            );
        }
    }
}
