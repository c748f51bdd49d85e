/*
 * Holds the string keys shared across the macro sheet code: config and folder names, the custom
 * property names stored on the SolidWorks model, admin UI captions, the selection type codes found
 * in sheet rows, and the select-by-ID type names.
 */
namespace TalteVan.MacroSheet
{
  public sealed class MacroSheetConstants
  {
    public const string MacroSheetsDirectoryName = "MacroSheets\\";

    public const string ConfigFileNameAddin = "TalteVanAddin.dll.config";
    public const string ConfigFileNameMacroSheet = "TalteVan.dll.config";

    public const string PropertySolrotiaMsVal = "DPSMS_VAL_";
    /// <summary>
    /// Holds the sheet file name without its extension. The loader joins it with the work path and
    /// the Excel extension. An empty value leads the loader and creator to treat the model as
    /// having no sheet.
    /// </summary>
    public const string PropertySolrotiaMsType = "DPSMS_TYPE";
    /// <summary>
    /// The saver compares this property with the root component's name, and an empty value forces
    /// saving as a new master sheet.
    /// </summary>
    public const string PropertySolrotiaMsCompname = "DPSMS_COMPNAME";

    public const string UiAdminWorkbookDesigner = "Workbook Designer";
    public const string UiAdminWorkbookInfo = "Info";

    // Selection Types:
    public const string MsSelectionTypeDimension = "SWSELDIMENSIONS";
    public const string MsSelectionTypeReadOnlyDimension = "SWREADDIMENSIONS";
    public const string MsSelectionTypeProperty = "SWSELPROPERTY";
    public const string MsSelectionTypeComponent = "SWSELCOMPONENTS";
    public const string MsSelectionTypeSketch = "SWSELSKETCH";
    public const string MsSelectionTypeSketches = "SWSELSKETCHES";
    public const string MsSelectionTypeBodyFeature = "SWSELBODYFEATURE"; // should be called Feature (because Solidworks divides them in insert features like holes and volume features)
    public const string MsSelectionTypeBodyFeatures = "SWSELBODYFEATURES";
    public const string MsSelectionTypeConfiguration = "SWSELCONFIGURATIONS";
    /// <summary>
    /// Has the same text as SelectByIdFeatureFolder below.
    /// </summary>
    public const string MsSelectionTypeFeatureFolder = "FTRFOLDER";
    public const string MsSelectionTypeSelFeatureFolder = "SWSELFTRFOLDER";
    public const string MsSelectionTypeCommand = "SWCOMMAND";
    public const string MsSelectionTypeLibPosFolder = "SWLIBPOSFOLDER";
    public const string MsSelectionTypeHideComponent = "SWHIDECOMPONENT";
    public const string MsSelectionTypeCompPattern = "SWSELCOMPPATTERN";
    public const string MsSelectionTypeMates = "SWSELMATES";
    public const string MsSelectionReplace = "SWREPLACE";

    public const string SelectByIdFeatureFolder = "FTRFOLDER";
    public const string SelectByIdComponent = "COMPONENT";
    public const string SelectByIdSketch = "SKETCH";
    public const string SelectByIdBodyFeature = "BODYFEATURE"; // should be called Feature
    public const string SelectByIdDimension = "DIMENSION";
    public const string SelectByIdComponentPattern = "COMPPATTERN";
    public const string SelectByIdMate = "MATE";
    public const string PosSelectionLetter = "*";

    /// <summary>
    /// The private constructor prevents instances, because the class only holds constants.
    /// </summary>
    private MacroSheetConstants()
    {
    }
  }
}
