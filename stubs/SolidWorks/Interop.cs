// Stand-in for the CAD host's interop assemblies (sldworks, swconst, swpublished): only the
// members that the add-in calls, written from its callers. The host program in this folder
// implements them on a model loaded from a small XML file (see ModelFile.cs).
using System;

namespace SolidWorks.Interop.swconst
{
    public enum swDocumentTypes_e { swDocNONE = 0, swDocPART = 1, swDocASSEMBLY = 2, swDocDRAWING = 3 }

    /// <summary>
    /// Only the selection types that this model can hold are named; SolidWorks defines many more,
    /// such as faces, edges and vertices, which nothing here can select.
    /// </summary>
    public enum swSelectType_e
    {
        swSelNOTHING = 0,
        swSelDIMENSIONS = 14,
        swSelCOMPONENTS = 20,
        swSelBODYFEATURES = 22,
        swSelSKETCHES = 24,
        swSelMATES = 21,
        swSelCOMPPATTERN = 37,
        swSelCONFIGURATIONS = 47,
        swSelFTRFOLDER = 94,
    }

    public enum swDimensionParamType_e { swDimensionParamTypeUnknown = 0, swDimensionParamTypeDoubleLinear = 1, swDimensionParamTypeDoubleAngular = 2, swDimensionParamTypeInteger = 3 }
    public enum swSelectOption_e { swSelectOptionDefault = 0 }
    public enum swInConfigurationOpts_e { swThisConfiguration = 1, swAllConfiguration = 2 }
    public enum swSetValueInConfiguration_e { swSetValue_InThisConfiguration = 1 }
    public enum swFeatureSuppressionAction_e { swSuppressFeature = 0, swUnSuppressFeature = 1 }
    /// <summary>
    /// Value 1, the lightweight state in SolidWorks, has no name here, and CompConfigProperties4 in
    /// Model.cs treats every value but 0 as not suppressed.
    /// </summary>
    public enum swComponentSuppressionState_e { swComponentSuppressed = 0, swComponentFullyResolved = 2 }
    public enum swCustomInfoType_e { swCustomInfoText = 30 }
    public enum swTreeControlItemType_e { swFeatureManagerItem_Feature = 1, swFeatureManagerItem_Component = 2 }
}

namespace SolidWorks.Interop.swpublished
{
    /// <summary>What the host calls on an add-in when it connects and disconnects it.</summary>
    public interface ISwAddin
    {
        bool ConnectToSW(object ThisSW, int Cookie);
        bool DisconnectFromSW();
    }
}

namespace SolidWorks.Interop.sldworks
{
    public interface ISldWorks
    {
        object ActiveDoc { get; }
        bool CommandInProgress { get; set; }
        bool SetAddinCallbackInfo2(int ModuleHandle, object AddinCallbacks, int Cookie);
        /// <summary>Adds a menu item whose callback is a public method of the callback object.</summary>
        int AddMenuItem5(int DocumentType, int Cookie, string MenuItem, int Position, string CallbackFunction, string EnableMethod, string HintString, object BitmapFileName);
        bool RemoveMenu(int DocumentType, string MenuItemString, string CallbackFunction);
    }

    public interface SldWorks : ISldWorks { }

    public interface IModelDoc2
    {
        int GetType();
        string GetPathName();
        string GetTitle();
        SelectionMgr SelectionManager { get; }
        ModelDocExtension Extension { get; }
        ConfigurationManager ConfigurationManager { get; }
        FeatureManager FeatureManager { get; }
        void ClearSelection2(bool All);
        bool EditSuppress2();
        bool EditUnsuppress2();
        void HideComponent2();
        void ShowComponent2();
        bool ShowConfiguration2(string ConfigurationName);
        bool ForceRebuild3(bool TopOnly);
        object Parameter(string Name);
        void InsertLibraryFeature(string LibFeatPartNameIn);
        object IGet3rdPartyStorage(string StreamName, bool IsStoring);
        bool IRelease3rdPartyStorage(string StreamName);
        bool GetSaveFlag();
    }

    public interface ModelDoc2 : IModelDoc2 { }

    public interface IAssemblyDoc
    {
        object GetComponents(bool ToplevelOnly);
        void EditAssembly();
        int EditPart2(bool Silent, bool AllowReadOnly, ref int Information);
        bool ReplaceComponents(string FileName, string ConfigName, bool ReplaceAllInstance, bool ReAttachMates);
        bool CompConfigProperties4(int Suppression, int Solving, bool Visibility, bool UseNamedConfiguration, string ConfigurationName, bool ExcludeFromBOM);
    }

    public interface AssemblyDoc : IAssemblyDoc { }
    public interface IPartDoc { }
    public interface PartDoc : IPartDoc { }

    public interface IModelDocExtension
    {
        bool SelectByID2(string Name, string Type, double X, double Y, double Z, bool Append, int Mark, Callout Callout, int SelectOption);
        CustomPropertyManager get_CustomPropertyManager(string ConfigName);
        bool SaveAs(string Name, int Version, int Options, object ExportData, ref int Errors, ref int Warnings);
    }

    public interface ModelDocExtension : IModelDocExtension { }
    public interface Callout { }

    public interface ICustomPropertyManager
    {
        int Add2(string FieldName, int FieldType, string FieldValue);
        int Set(string FieldName, string FieldValue);
        int Delete(string FieldName);
        void Get4(string FieldName, bool UseCached, out string ValOut, out string ResolvedValOut);
        int GetAll(ref object PropNames, ref object PropTypes, ref object PropValues);
    }

    public interface CustomPropertyManager : ICustomPropertyManager { }

    public interface ISelectionMgr
    {
        int GetSelectedObjectCount2(int Mark);
        object GetSelectedObject6(int Index, int Mark);
        object GetSelectedObject5(int Index);
        int GetSelectedObjectType3(int Index, int Mark);
        int GetSelectedObjectMark(int Index);
        Component2 GetSelectedObjectsComponent3(int Index, int Mark);
        Loop2 GetSelectedObjectLoop2(int Index, int Mark);
        View GetSelectedObjectsDrawingView2(int Index, int Mark);
        Face2 GetSelectedObjectsFace(int Index, int Mark);
        object GetSelectionPoint2(int Index, int Mark);
        object GetSelectionPointInSketchSpace2(int Index, int Mark);
        bool IsInEditTarget2(int Index, int Mark);
    }

    public interface SelectionMgr : ISelectionMgr { }
    public interface Loop2 { }
    public interface View { }
    public interface Face2 { }

    public interface IConfigurationManager
    {
        Configuration ActiveConfiguration { get; }
    }

    public interface ConfigurationManager : IConfigurationManager { }

    public interface IConfiguration
    {
        string Name { get; }
        Component2 GetRootComponent3(bool Resolve);
    }

    public interface Configuration : IConfiguration { }

    public interface IComponent2
    {
        string Name { get; }
        string Name2 { get; }
        string ReferencedConfiguration { get; }
        object GetModelDoc2();
        object GetChildren();
        string GetSelectByIDString();
        string GetPathName();
        bool IsRoot();
        bool IsSuppressed();
        bool Visible { get; }
    }

    public interface Component2 : IComponent2 { }

    public interface IFeature
    {
        string Name { get; }
        string GetTypeName2();
        string GetNameForSelection(out string SelectType);
        object GetSpecificFeature2();
        bool Select2(bool Append, int Mark);
        bool SetSuppression2(int SuppressionState, int Config_opt, object Config_names);
        bool IsSuppressed();
    }

    public interface Feature : IFeature { }

    public interface IFeatureFolder
    {
        object GetFeatures();
    }

    public interface FeatureFolder : IFeatureFolder { }

    public interface IFeatureManager
    {
        TreeControlItem GetFeatureTreeRootItem();
    }

    public interface FeatureManager : IFeatureManager { }

    public interface ITreeControlItem
    {
        int ObjectType { get; }
        object Object { get; }
        string Text { get; }
        TreeControlItem GetFirstChild();
        TreeControlItem GetNext();
    }

    public interface TreeControlItem : ITreeControlItem { }

    public interface IDimension
    {
        string Name { get; }
        string FullName { get; }
        new int GetType();
        double GetSystemValue2(string Configuration);
        object GetSystemValue3(int WhichConfigurations, object Config_names);
        int SetSystemValue3(double NewValue, int WhichConfigurations, object Config_names);
    }

    public interface Dimension : IDimension { }

    public interface IDisplayDimension
    {
        Dimension GetDimension2(int Index);
    }

    public interface DisplayDimension : IDisplayDimension { }

    public interface ISketch
    {
        object GetSketchPoints2();
        object GetSketchSegments();
    }

    public interface Sketch : ISketch { }

    public interface ISketchPoint
    {
        bool Select2(bool Append, int Mark);
    }

    public interface SketchPoint : ISketchPoint { }

    public interface ISketchSegment
    {
        bool Select2(bool Append, int Mark);
    }

    public interface SketchSegment : ISketchSegment { }
}
