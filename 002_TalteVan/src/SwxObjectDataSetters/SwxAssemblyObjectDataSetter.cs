using System;
using TalteVan.MacroSheet.IO;
using TalteVan.MacroSheet;
using TalteVan.My.Resources.Languages;
using TalteVan.Selection;
using NLog;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace TalteVan.SwxObjectDataSetters
{
    /// <summary>
    /// Writes sheet rows back into the active assembly. The active document is read once, in the
    /// constructor, so a new instance is needed after the active document changes.
    /// </summary>
    public sealed class SwxAssemblyObjectDataSetter
        : ISwxObjectDataSetter
    {
        #region Private read only fields
        private readonly ModelDoc2 _swModel;
        
        private readonly AssemblyDoc _swAssembly;
        #endregion
        #region Private fields
        private bool _selected;
        #endregion

        #region Interface
        public SwxAssemblyObjectDataSetter()
        {
            _swModel = MacroSheetMain.GetInstance().GetActiveModelDoc();
            // This direct cast throws if the active document is not an assembly; because of that,
            // the null checks further down never succeed through this constructor.
            _swAssembly = (AssemblyDoc)_swModel;
        }

        /// <summary>
        /// Sets the model of the given data object with the given dimension data
        /// </summary>
        public void SetDimensionData(MacroSheetDataRow data)
        {
            SwxObjectDataSetterHelper.SetSwxDimensionData(data);
        }

        /// <summary>
        /// Sets the model of the given data object with the given read only dimension data
        /// </summary>
        public void SetReadOnlyDimensionData(MacroSheetDataRow data)
        {
            SwxObjectDataSetterHelper.SetSwxReadOnlyDimensionData(data);
        }

        /// <summary>
        /// Sets the model of the given data object with the given suppression data
        /// </summary>
        public void SetComponentSuppressionData(MacroSheetDataRow data)
        {
            SwxObjectDataSetterHelper.SetSwxComponentSuppressionData(data);
        }

        /// <summary>
        /// Sets the model of the given data object with the given property data
        /// </summary>
        public void SetPropertyData(MacroSheetDataRow data)
        {
            SwxObjectDataSetterHelper.SetSwxPropertyData(data);
        }

        /// <summary>
        /// Sets the model of the data object with the given feature data
        /// </summary>
        public void SetComponentPatternSuppressionData(MacroSheetDataRow data)
        {
            SwxObjectDataSetterHelper.SetSwxFeatureData(data);
        }

        public void SetLibraryFeatureData(MacroSheetDataRow data)
        {

        }

        /// <summary>
        /// Sets the model of the given data object with the given replace data
        /// </summary>
        public void ReplaceComponent(MacroSheetDataRow data)
        {
            // Replacement acts on the current selection, so the row has to be selected first; the
            // new file path is taken from the row value.
            _selected = SwxElemementSelector.GetInstance().SelectInSwx(data);
            // A non-short-circuit "and" is used, but the selection call has already run by this
            // point, so no side effect depends on that choice.
            if (_selected & (_swAssembly != null))
            {
                 _swAssembly.ReplaceComponents(data.ObjectValue, string.Empty, false, true);
            }
            else
            {
                 // The message has no placeholder, so the object name passed in never appears in
                 // the log.
                 MacroSheetLog.WriteLogMessage(string.Format("Fehler bei Replace: Komponente konnte nicht selektiert werden.", data.ObjectName), LogLevel.Error, data.RowNumber);
            }
        }

        /// <summary>
        /// Sets the model of the given data object with the given sketch suppression data
        /// </summary>
        public void SetSketchSuppressionData(MacroSheetDataRow data)
        {
            SwxObjectDataSetterHelper.SetSwxFeatureData(data);
        }

        /// <summary>
        /// Sets the model of the given data object with the given body suppression state data
        /// </summary>
        public void SetBodySuppressionData(MacroSheetDataRow data)
        {
            SwxObjectDataSetterHelper.SetSwxFeatureData(data);
        }

        /// <summary>
        /// Sets the model of the given data object with the given configuration data
        /// </summary>
        public void SetConfigurationData(MacroSheetDataRow data)
        {
            // The configuration name comes from the row value and is applied to the selected
            // component as fully resolved.
            _selected = SwxElemementSelector.GetInstance().SelectInSwx(data);
            if (_selected & (_swAssembly != null))
            {
                _swAssembly.CompConfigProperties4((int)swComponentSuppressionState_e.swComponentFullyResolved, 0, true, true, data.ObjectValue, false);
            }
            else
            {
                MacroSheetLog.WriteLogMessage(string.Format(Language.Error_ElementCouldNotBeSelected, data.ObjectName), LogLevel.Error, data.RowNumber);
            }
        }

        /// <summary>
        /// Sets the model of the data object with the given feature folder suppression data
        /// </summary>
        public void SetFeatureFolderSuppressionData(MacroSheetDataRow data)
        {
            // Edit mode must be switched before the folder suppression is set; afterwards editing
            // always returns to the assembly, even when part editing was entered.
            ActivateEditMode(data);

            SwxObjectDataSetterHelper.SetSwxFeatureData(data);

            _swAssembly.EditAssembly();
        }

        /// <summary>
        /// Sets the model of the data object with the given component visibility data
        /// </summary>
        public void SetComponentVisibiltyData(MacroSheetDataRow data)
        {
            _selected = SwxElemementSelector.GetInstance().SelectInSwx(data);
            if (_selected)
            {
                // A row value of 0 hides the component and any other number shows it. A value that
                // is not numeric makes the conversion throw.
                if (Convert.ToDouble(data.ObjectValue) == 0)
                {
                    _swModel.HideComponent2();
                }
                else
                {
                    _swModel.ShowComponent2();
                }
            }
            else
            {
                MacroSheetLog.WriteLogMessage(string.Format(Language.Error_ObjectCouldNotBeSelectedToChangeSuppression, data.ObjectName), LogLevel.Error, data.RowNumber);
            }
        }

        /// <summary>
        /// Sets the model of the data object with the given mate suppression data
        /// </summary>
        public void SetMateSuppressionData(MacroSheetDataRow data)
        {
            SwxObjectDataSetterHelper.SetSwxFeatureData(data);
        }
        #endregion

        #region Helper
        /// <summary>
        /// Enters assembly editing or in-context part editing depending on the active document
        /// type. For other document types nothing is done. A non-zero part edit status is logged,
        /// but the caller continues.
        /// </summary>
        private void ActivateEditMode(MacroSheetDataRow data)
        {
            int editPartStatus = 0;
            if (MacroSheetMain.GetInstance().ActiveDocumentType == swDocumentTypes_e.swDocASSEMBLY)
            {
                _swAssembly.EditAssembly();
            }
            else if (MacroSheetMain.GetInstance().ActiveDocumentType == swDocumentTypes_e.swDocPART)
            {
                _swAssembly.EditPart2(true, false, ref editPartStatus);
                if (editPartStatus != 0)
                {
                    MacroSheetLog.WriteLogMessage(Language.Error_CouldNotActivateEditMode, LogLevel.Error, data.RowNumber);
                }
            }
        }
        #endregion
    }
}
