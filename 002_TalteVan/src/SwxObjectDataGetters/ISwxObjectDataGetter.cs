/*
 * Declares one read per SolidWorks object kind, each turning an untyped object into a sheet data
 * row. Dimension, component and feature folder reads also take a dialog option, and components
 * take an extra string with it.
 */
using System;
using TalteVan.Forms.DialogEnums;
using TalteVan.MacroSheet.IO;

namespace TalteVan.SwxObjectDataGetters
{
    public interface ISwxObjectDataGetter
    {
        MacroSheetDataRow GetDimensionData(object dimension, DimensionOptionsEnum dimensionOptions);
        MacroSheetDataRow GetSketchData(object sketch);
        MacroSheetDataRow GetComponentData(object component, Tuple<AssemblyOptionsEnum, string> assemblyOptions);
        MacroSheetDataRow GetBodyFeatureData(object bodyFeature);
        MacroSheetDataRow GetFeatureFolderData(object featureFolder, FeatureFolderOptionsEnum featureFolderOptions);
        MacroSheetDataRow GetComponentPatternData(object componentPattern);
        MacroSheetDataRow GetMateData(object mate);
    }
}
