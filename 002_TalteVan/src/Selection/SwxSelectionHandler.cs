/*
 * Moves data between the active SolidWorks document and a macro sheet in a SpreadsheetGear
 * workbook, in both directions. GetSelectedObject reads the first selected object, picks a part or
 * assembly getter by the active document type, and writes one row built from it to the sheet. The
 * SetValuesOfSelectedSwxObjects overloads read the sheet rows and hand a range of them to a shared
 * loop, which sends each row by its object type to a part or assembly setter or to the command
 * runner. Rows whose component is suppressed are skipped, and a read-only dimension row ends the
 * pass, edits the sheet and restarts on freshly read rows. Progress is raised as a percentage
 * through the Progress event.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using TalteVan.Forms;
using TalteVan.MacroSheet;
using TalteVan.MacroSheet.IO;
using TalteVan.MacroSheet.IO.Reader;
using TalteVan.MacroSheet.IO.Writer;
using TalteVan.My.Resources.Languages;
using TalteVan.SwxObjectDataGetters;
using TalteVan.SwxObjectDataSetters;

using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

using SpreadsheetGear;
using DialogEnums = TalteVan.Forms.DialogEnums;

namespace TalteVan.Selection
{
    public class SwxSelectionHandler
    {
        /// <summary>
        /// The writer and reader are both bound to the same admin workbook, so an edit made by the
        /// writer during a pass is seen by the next read.
        /// </summary>
        private readonly IMacroSheetWriter _macroSheetWriter;
        private readonly IMacroSheetReader _macroSheetReader;

        public SwxSelectionHandler(IWorkbook adminWorkbook)
        {
            _macroSheetWriter = new MacroSheetWriter(adminWorkbook);
            _macroSheetReader = new MacroSheetReader(adminWorkbook);
        }

        public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);

        public event ProgressEventHandler Progress;

        /// <summary>
        /// Only the first entry of the selection is used; any further selected objects are ignored.
        /// Nothing is written when the selection is empty or its type has no case below.
        /// </summary>
        internal void GetSelectedObject()
        {
            MacroSheetDataRow swxAssemblyObjectDataSheetRow;
            IList<SelectionInfo> selectionList;
            ISwxObjectDataGetter swxDocumentObjectDataGetter;

            // Any document type other than an assembly, drawings included, gets the part getter.
            if (MacroSheetMain.GetInstance().ActiveDocumentType ==
                swDocumentTypes_e.swDocASSEMBLY)
            {
                swxDocumentObjectDataGetter = new SwxAssemblyObjectDataGetter();
            }
            else
            {
                swxDocumentObjectDataGetter = new SwxPartObjectDataGetter();
            }

            selectionList = SelectionInfo.GetSelectionInfos(MacroSheetMain.GetInstance().GetActiveModelDoc(), SelectionInfo.GetPropertyFlag.SelectType | SelectionInfo.GetPropertyFlag.Object);

            if (selectionList.Count == 0)
            {
                MacroSheetLog.WriteLogMessage(
                   Language.Info_SelectionNotSupported, NLog.LogLevel.Info);

                return;
            }

            switch (selectionList[0].TypeOfSelectedObject)
            {
                case swSelectType_e.swSelSKETCHES:
                    swxAssemblyObjectDataSheetRow = swxDocumentObjectDataGetter.GetSketchData(selectionList[0].SelectedObject);
                    break;

                // Dimensions and components ask the user through a dialog before reading, and the
                // chosen option is passed on to the getter.
                case swSelectType_e.swSelDIMENSIONS:
                    DialogEnums.DimensionOptionsEnum dimensionChoice =
                        SwxObjectDataGetterDialogs.ShowDimensionDialogAndGetChoice();

                    swxAssemblyObjectDataSheetRow = swxDocumentObjectDataGetter.GetDimensionData(selectionList[0].SelectedObject, dimensionChoice);

                    break;

                case swSelectType_e.swSelCOMPONENTS:
                    Tuple<DialogEnums.AssemblyOptionsEnum, string> assemblyChoice =
                        SwxObjectDataGetterDialogs.ShowComponentDialogAndGetChoice();

                    swxAssemblyObjectDataSheetRow = swxDocumentObjectDataGetter.GetComponentData(selectionList[0].SelectedObject, assemblyChoice);

                    break;

                case swSelectType_e.swSelBODYFEATURES:
                    swxAssemblyObjectDataSheetRow = swxDocumentObjectDataGetter.GetBodyFeatureData(selectionList[0].SelectedObject);

                    break;

                case swSelectType_e.swSelFTRFOLDER:
                    // Feature folders use a fixed option without a dialog, so folder rows are
                    // always read for suppression control.
                    DialogEnums.FeatureFolderOptionsEnum folderChoice = DialogEnums.FeatureFolderOptionsEnum.ControlFeatureFolderSuppression;

                    swxAssemblyObjectDataSheetRow = swxDocumentObjectDataGetter.GetFeatureFolderData(selectionList[0].SelectedObject, folderChoice);

                    break;

                default:
                    MacroSheetLog.WriteLogMessage(
                        Language.Info_SelectionNotSupported, NLog.LogLevel.Info);

                    return;
            }

            // Reached only from a handled case, so the row variable is always assigned here.
            _macroSheetWriter.WriteDataRowToExcelSheet(swxAssemblyObjectDataSheetRow);
        }

        /// <summary>
        /// Runs every row of the sheet; an empty sheet does nothing and starts no command.
        /// </summary>
        internal void SetValuesOfSelectedSwxObjects()
        {
            List<MacroSheetDataRow> dataRows = (List<MacroSheetDataRow>)_macroSheetReader.ReadExcelDataRows();

            if (dataRows.Count > 0)
            {
                SetValuesOfSelectedSwxObjectsLoop(0, dataRows.Count - 1, dataRows);
            }
        }

        /// <summary>
        /// Maps sheet row numbers to list positions and returns the sheet row number at which a
        /// following call could resume, or 0 when the range cannot be found.
        /// </summary>
        internal int SetValuesOfSelectedSwxObjects(int startRow, int endRow)
        {
            int returnValue = 0;
            List<MacroSheetDataRow> dataRows = (List<MacroSheetDataRow>)_macroSheetReader.ReadExcelDataRows();

            int startIndex = -1;
            int endIndex = -1;

            // A start row of 0 means start at the first list entry, whatever its row number.
            if (startRow == 0)
            {
                startIndex = 0;
            }

            foreach (MacroSheetDataRow dataRow in dataRows)
            {
                if (startIndex == -1 && dataRow.RowNumber == startRow)
                {
                    startIndex = dataRows.IndexOf(dataRow);
                }

                if (endIndex == -1)
                {
                    if (dataRow.RowNumber == endRow)
                    {
                        endIndex = dataRows.IndexOf(dataRow);
                    }

                    // When the end row has no exact match, the entry just before the first row
                    // past it ends the range. Example: rows numbered 3, 5, 8 with startRow 3 and
                    // endRow 6 give startIndex 0 and endIndex 1. This does not apply when start
                    // and end rows are equal, so a single missing row matches nothing.
                    if (dataRow.RowNumber > endRow && startRow != endRow)
                    {
                        endIndex = dataRows.IndexOf(dataRow) - 1;
                    }
                }

                if (startIndex > -1 && endIndex > -1)
                {
                    break;
                }
            }

            // If either bound stays unfound, for instance an end row above every listed row,
            // nothing is set and 0 is returned.
            if (startIndex > -1 && endIndex > -1)
            {
                returnValue = SetValuesOfSelectedSwxObjectsLoop(startIndex, endIndex, dataRows);
            }

            return returnValue;
        }

        /// <summary>
        /// A null row list makes the loop read the sheet again; the restart after a configuration
        /// change relies on this.
        /// </summary>
        private int SetValuesOfSelectedSwxObjectsLoop(int startIndex, int endIndex, List<MacroSheetDataRow> dataRows = null)
        {
            ISwxObjectDataSetter swxObjectDataSetter;

            if (MacroSheetMain.GetInstance().ActiveDocumentType ==
                swDocumentTypes_e.swDocASSEMBLY)
            {
                swxObjectDataSetter = new SwxAssemblyObjectDataSetter();
            }
            else
            {
                swxObjectDataSetter = new SwxPartObjectDataSetter();
            }

            // The command flag is raised once before the loop, while the finally block lowers it
            // after each row.
            MacroSheetMain.GetInstance().SwApp.CommandInProgress = true;
            MacroSheetMain.GetInstance().GetActiveModelDoc().ClearSelection2(true);

            if (dataRows == null)
            {
                dataRows = (List<MacroSheetDataRow>)_macroSheetReader.ReadExcelDataRows();
            }

            bool configurationChanged = false;

            // The loop stops early once configurationChanged is set, ending the pass after the row
            // that set it.
            for (int i = startIndex; i <= endIndex && !configurationChanged; i++)
            {
                // The percentage is measured against the whole list, not the range. Example: with
                // 4 rows, i = 1 reports round(100 / 4 * 2) = 50.
                Progress?.Invoke(this,
                    new ProgressEventArgs(
                        (int)Math.Round(100.0 / dataRows.Count * (i + 1)), null));

                MacroSheetDataRow dataRow = dataRows[i];

                try
                {
                    if (CheckComponentSuppression(dataRow))
                    {
                        MacroSheetLog.WriteLogMessage(
                            string.Format(Language.Info_ComponentIsSuppressedAndWillBeSkipped,
                            dataRow.ObjectName), NLog.LogLevel.Info);

                        // The finally block still runs for a skipped row, so the flag and
                        // selection are reset here too.
                        continue;
                    }

                    // Types are compared upper-cased, so the sheet may use any letter case;
                    // several cases accept two spellings of the same type.
                    switch (dataRow.ObjectType.ToUpper())
                    {
                        case "SWSELDIMENSIONS":
                            swxObjectDataSetter.SetDimensionData(dataRow);

                            break;

                        case "SWREADDIMENSIONS":
                            swxObjectDataSetter.SetReadOnlyDimensionData(dataRow);

                            // The replacement row copies only these fields and carries the
                            // read-only value the setter produced, and is written back in place of
                            // the original sheet row.
                            MacroSheetDataRow dataRowUpdated = new MacroSheetDataRow()
                            {
                                ObjectName = dataRow.ObjectName,
                                ObjectType = dataRow.ObjectType,
                                ObjectValueType = dataRow.ObjectValueType,
                                RowNumber = dataRow.RowNumber,
                                ObjectReadOnlyValue = dataRow.ObjectReadOnlyValue
                            };

                            _macroSheetWriter.EditExcelDataRow(dataRow, dataRowUpdated);

                            configurationChanged = true;

                            // Moving startIndex past this row makes the restart below resume at
                            // the next row against a freshly read list.
                            startIndex = i + 1;

                            break;

                        case "SWSELPROPERTY":
                            swxObjectDataSetter.SetPropertyData(dataRow);

                            break;

                        case "SWSELCOMPONENTS":
                            swxObjectDataSetter.SetComponentSuppressionData(dataRow);

                            break;

                        case "SWSELSKETCH":
                        case "SWSELSKETCHES":
                            swxObjectDataSetter.SetSketchSuppressionData(dataRow);

                            break;

                        case "SWSELBODYFEATURE":
                        case "SWSELBODYFEATURES":
                            swxObjectDataSetter.SetBodySuppressionData(dataRow);

                            break;

                        case"SWSELCONFIGURATIONS":
                            swxObjectDataSetter.SetConfigurationData(dataRow);

                            break;

                        case "FTRFOLDER":
                        case "SWSELFTRFOLDER":
                            swxObjectDataSetter.SetFeatureFolderSuppressionData(dataRow);

                            break;

                        case "SWHIDECOMPONENT":
                            swxObjectDataSetter.SetComponentVisibiltyData(dataRow);

                            break;

                        case "SWCOMMAND":
                            MacroSheetCommands.ExecuteSwxCommand(dataRow);

                            break;

                        case "SWLIBPOSFOLDER":
                            swxObjectDataSetter.SetLibraryFeatureData(dataRow);

                            break;

                        case "SWREPLACE":
                            swxObjectDataSetter.ReplaceComponent(dataRow);

                            break;

                        default:
                            MacroSheetLog.WriteLogMessage(
                                string.Format(Language.Warning_UnsupportedObjectType, dataRow.ObjectType), NLog.LogLevel.Warn);

                            break;
                    }
                }
                catch (Exception ex)
                {
                    // Any failure on a row is logged with a fixed message and the pass continues
                    // with the next row; the exception details are not logged.
                    MacroSheetLog.WriteLogMessage(
                        Language.Error_SettingSwxValuesFailed, NLog.LogLevel.Error);
                }
                finally
                {
                    MacroSheetMain.GetInstance().SwApp.CommandInProgress = false;

                    // Clearing the selection after each row keeps one row's selection from
                    // carrying into the next row's call.
                    MacroSheetMain.GetInstance().GetActiveModelDoc().ClearSelection2(true);
                }
            }

            if (configurationChanged)
            {
                // The restart passes no list, so rows are read again from the sheet after the
                // edit; its return value is discarded and this call's own list is used below.
                SetValuesOfSelectedSwxObjectsLoop(startIndex, endIndex);
            }

            // Returns the row number after the range: one past the last row when the range reaches
            // the list end, else the next entry's row number. Example: rows 3, 5, 8 with endIndex
            // 1 return 8.
            return endIndex < 0 ? 0 : (endIndex == dataRows.Count - 1) ? dataRows[endIndex].RowNumber + 1 : dataRows[endIndex + 1].RowNumber;
        }

        /// <summary>
        /// Returns true only when the row's component selection string selects a component and that
        /// component reports itself suppressed.
        /// </summary>
        private static bool CheckComponentSuppression(MacroSheetDataRow dataRow)
        {
            bool returnValue = false;

            ModelDoc2 swModel = MacroSheetMain.GetInstance().GetActiveModelDoc();
            ModelDocExtension swModelDocExtension = swModel.Extension;

            switch (dataRow.ObjectType.ToUpper())
            {
                // Component, body feature and sketch rows are never checked and always count as
                // not suppressed.
                case "SWSELCOMPONENTS":
                case "SWSELBODYFEATURE":
                case "SWSELSKETCH":
                case "SWSELSKETCHES":
                    break;

                default:
                    // The selection is not appended, so it replaces any earlier one; it stays in
                    // place until the loop's finally block clears it.
                    if (swModelDocExtension.SelectByID2(dataRow.ComponentSelectionString, "COMPONENT", 0, 0, 0, false, 0, null, 0))
                    {
                        IList<SelectionInfo> selectionList = SelectionInfo.GetSelectionInfos(swModel, SelectionInfo.GetPropertyFlag.SelectType | SelectionInfo.GetPropertyFlag.Object | SelectionInfo.GetPropertyFlag.Component);

                        if (selectionList.Count > 0)
                        {
                            IComponent2 swComponent = selectionList[0].Component;

                            if (swComponent != null && swComponent.IsSuppressed())
                            {
                                returnValue = true;
                            }
                        }
                    }

                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// The loop always passes a null Tag, so handlers can rely only on ProgressPercentage.
        /// </summary>
        public class ProgressEventArgs : EventArgs
        {
            public readonly int ProgressPercentage;
            public object Tag;

            public ProgressEventArgs(int progressPercentage, object tag)
            {
                ProgressPercentage = progressPercentage;
                Tag = tag;
            }
        }
    }
}
