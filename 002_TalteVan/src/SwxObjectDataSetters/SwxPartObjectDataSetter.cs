/*
 * Applies macro-sheet rows to a part document through the ISwxObjectDataSetter interface.
 * Dimension, property, suppression and mate rows are handed to the static
 * SwxObjectDataSetterHelper, and library features go to SwxLibraryFeature. The component
 * visibility, pattern and replace calls do nothing here. Only configuration rows use the model and
 * selection manager captured at construction, so for those rows an instance works on the document
 * that was active when it was created.
 */
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using TalteVan.MacroSheet;
using TalteVan.MacroSheet.IO;
using TalteVan.My.Resources.Languages;
using TalteVan.Selection;

namespace TalteVan.SwxObjectDataSetters
{
    public class SwxPartObjectDataSetter : ISwxObjectDataSetter
    {
        private readonly ModelDoc2 _swModel;
        private readonly SelectionMgr _swSelectionMan;
        private bool _selected;

        public SwxPartObjectDataSetter()
        {
            // Captured once here and used only by SetConfigurationData; the helper methods look up
            // the active document on every call.
            _swModel = MacroSheetMain.GetInstance().GetActiveModelDoc();
            _swSelectionMan = _swModel.SelectionManager;
        }

        #region ISwxObjectDataSetter Member

        public void SetDimensionData(MacroSheetDataRow data)
        {
            SwxObjectDataSetterHelper.SetSwxDimensionData(data);
        }

        public void SetReadOnlyDimensionData(MacroSheetDataRow data)
        {
            SwxObjectDataSetterHelper.SetSwxReadOnlyDimensionData(data);
        }

        public void SetComponentSuppressionData(MacroSheetDataRow data)
        {
            SwxObjectDataSetterHelper.SetSwxComponentSuppressionData(data);
        }

        public void SetPropertyData(MacroSheetDataRow data)
        {
            SwxObjectDataSetterHelper.SetSwxPropertyData(data);
        }

        /// <summary>
        /// Sketch, body, feature-folder and mate rows all share the feature suppression routine,
        /// which tells folders apart by ObjectType.
        /// </summary>
        public void SetSketchSuppressionData(MacroSheetDataRow data)
        {
            SwxObjectDataSetterHelper.SetSwxFeatureData(data);
        }

        public void SetBodySuppressionData(MacroSheetDataRow data)
        {
            SwxObjectDataSetterHelper.SetSwxFeatureData(data);
        }

        public void SetConfigurationData(MacroSheetDataRow data)
        {
            // _selected keeps the result of the last selection across calls, and it is reassigned
            // here before being read.
            _selected = SwxElemementSelector.GetInstance().SelectInSwx(data);
            //--------------------------------------------------------
            if (_selected)
            {
                // Shows the named configuration on the component's own model, or on the part itself.
                var swxComponent = _swSelectionMan.GetSelectedObject5(1) as Component2;
                // GetSelectedObject5(1) reads the first selected item. A non-component gives null
                // from the cast, and then _swModel is used.
                var swxModel = swxComponent != null ? (ModelDoc2)swxComponent.GetModelDoc2() : _swModel;
                swxModel.ShowConfiguration2(data.ObjectValue);
            }
            else
            {
                MacroSheetLog.WriteLogMessage(string.Format(Language.Error_ObjectCouldNotBeSelectedToChangeSuppression,
                                              data.ObjectName), NLog.LogLevel.Error, data.RowNumber);
            }
        }

        public void SetFeatureFolderSuppressionData(MacroSheetDataRow data)
        {
            SwxObjectDataSetterHelper.SetSwxFeatureData(data);
        }

        public void SetComponentVisibiltyData(MacroSheetDataRow data)
        {
            //Implements in derivered assembly object data setter class
        }

        public void SetComponentPatternSuppressionData(MacroSheetDataRow data)
        {
            //Implements in derivered assembly object data setter class
        }

        public void SetLibraryFeatureData(MacroSheetDataRow data)
        {
            // Insertion is left entirely to SwxLibraryFeature, which receives the whole row.
            SwxLibraryFeature.InsertLibraryFeature(data);
        }

        public void ReplaceComponent(MacroSheetDataRow data)
        {
        }

        public void SetMateSuppressionData(MacroSheetDataRow data)
        {
            SwxObjectDataSetterHelper.SetSwxFeatureData(data);
        }
        #endregion
    }
}
