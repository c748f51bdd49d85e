/*
 * Declares the writes that push one sheet data row back into the SolidWorks model, one per target
 * kind. The targets are dimensions, properties, suppression of several object kinds,
 * configuration, visibility, library features and component replacement. Each write takes the row
 * and returns nothing.
 */
using TalteVan.MacroSheet.IO;

namespace TalteVan.SwxObjectDataSetters
{
    public interface ISwxObjectDataSetter
    {
        void SetDimensionData(MacroSheetDataRow data);
        void SetReadOnlyDimensionData(MacroSheetDataRow data);
        void SetPropertyData(MacroSheetDataRow data);
        void SetComponentSuppressionData(MacroSheetDataRow data);
        void SetSketchSuppressionData(MacroSheetDataRow data);
        void SetBodySuppressionData(MacroSheetDataRow data);
        void SetConfigurationData(MacroSheetDataRow data);
        void SetFeatureFolderSuppressionData(MacroSheetDataRow data);
        void SetComponentVisibiltyData(MacroSheetDataRow data);
        void SetComponentPatternSuppressionData(MacroSheetDataRow data);
        void SetMateSuppressionData(MacroSheetDataRow data);
        void SetLibraryFeatureData(MacroSheetDataRow data);
        void ReplaceComponent(MacroSheetDataRow data);
    }
}
