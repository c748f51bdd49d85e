/*
 * Builds a MacroSheetDataRow for an object selected in a part document, naming the object and
 * tagging the action to apply to it. Dimension, sketch, body feature, component pattern and mate
 * rows come from shared helpers, each given a fixed type tag. Component and feature folder rows
 * are built here: the selection name is read first, a default type is set, and the chosen option
 * then overrides the type, extends the name or clears both. An object of the wrong kind gives an
 * empty row and a logged error rather than an exception.
 */
using System;
using TalteVan.MacroSheet.IO;
using TalteVan.MacroSheet;
using TalteVan.Forms.DialogEnums;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using TalteVan.My.Resources.Languages;
using NLog;

namespace TalteVan.SwxObjectDataGetters
{
    public class SwxPartObjectDataGetter : ISwxObjectDataGetter
    {
        public MacroSheetDataRow GetDimensionData(object dimension, DimensionOptionsEnum dimensionOptions)
        {
            // Stays an empty row for DimensionOptionsEnum.None, so the caller always gets a
            // non-null result.
            MacroSheetDataRow data = new MacroSheetDataRow();
            switch (dimensionOptions)
            {
                case DimensionOptionsEnum.None:
                    break;
                case DimensionOptionsEnum.ControlDimension:
                    // The part getter reuses the assembly getter's static helper, so both document
                    // types tag dimensions the same way.
                    data = SwxAssemblyObjectDataGetter.GetDimensionDataHelper("SWSELDIMENSIONS", dimension);
                    break;
                case DimensionOptionsEnum.ReadDimension:

                    data = SwxAssemblyObjectDataGetter.GetDimensionDataHelper("SWREADDIMENSIONS", dimension);
                    break;
            }
            return data;
        }

        public MacroSheetDataRow GetSketchData(object sketch)
        {
            return SwxObjectDataGetterHelper.GetSwxFeatureData(sketch, swSelectType_e.swSelSKETCHES, "SWSELSKETCH");
        }

        public MacroSheetDataRow GetComponentData(object component, Tuple<AssemblyOptionsEnum,string> assemblyOptions)
        {
            MacroSheetDataRow data;
            Component2 swxComponent = component as Component2;
            data = new MacroSheetDataRow();
            // A non-component selection is only logged and the empty row is returned.
            if (swxComponent == null)
            {
                MacroSheetLog.WriteLogMessage(string.Format(Language.Error_ElementCouldNotBeSelected, "COMPONENT"), LogLevel.Error);
            }
            else
            {
                data.ObjectName = swxComponent.GetSelectByIDString();
                // If no select-by-ID string comes back, the name falls back to the component's
                // Name2 plus the part extension, e.g. "Bolt-1" becomes "Bolt-1.SLDPRT".
                if (string.IsNullOrEmpty(data.ObjectName))
                {
                    data.ObjectName = swxComponent.Name2 + ".SLDPRT";
                }
                switch (assemblyOptions.Item1)
                {
                    // None clears the name as well, so the row carries no target.
                    case AssemblyOptionsEnum.None:
                        data.ObjectName = "";
                        data.ObjectType = "";
                        break;
                    case AssemblyOptionsEnum.ControlReferencedConfig:
                        data.ObjectType = Enum.GetName(typeof(swSelectType_e), swSelectType_e.swSelCONFIGURATIONS);
                        break;
                    case AssemblyOptionsEnum.ChangeComponentSuppression:
                        data.ObjectType = Enum.GetName(typeof(swSelectType_e), swSelectType_e.swSelCOMPONENTS);
                        break;
                    case AssemblyOptionsEnum.WriteUserDefinedProperty:
                        data.ObjectType = "SWSELPROPERTY";
                        // The property name is put in front of the component name, e.g. property
                        // "Mass" on "Bolt-1.SLDPRT" gives "Mass@Bolt-1.SLDPRT".
                        data.ObjectName = assemblyOptions.Item2 + "@" + data.ObjectName;
                        break;
                    case AssemblyOptionsEnum.HideComponent:
                        data.ObjectType = "SWHIDECOMPONENT";
                        break;
                    // Unlisted options keep the resolved name but leave ObjectType as the
                    // constructor set it.
                    default:
                        break;
                }
            }
            return data;
            
        }

        public MacroSheetDataRow GetBodyFeatureData(object bodyFeature)
        {
            return SwxObjectDataGetterHelper.GetSwxFeatureData(bodyFeature, swSelectType_e.swSelBODYFEATURES, "SWSELBODYFEATURE");
        }

        public MacroSheetDataRow GetFeatureFolderData(object featureFolder, FeatureFolderOptionsEnum featureFolderOptions)
        {
            MacroSheetDataRow data = new MacroSheetDataRow();
            Feature folderFeature = featureFolder as Feature;
            if (folderFeature == null)
            {
                MacroSheetLog.WriteLogMessage(string.Format(Language.Error_ElementCouldNotBeSelected, "FTRFOLDER"), LogLevel.Error);
            }
            else
            {
                // The default type is the swSelectType_e member name, which the option switch
                // below may replace or clear.
                data.ObjectType = Enum.GetName(typeof(swSelectType_e), swSelectType_e.swSelFTRFOLDER);
                string selectType;
                data.ObjectName = folderFeature.GetNameForSelection(out selectType);
                switch(featureFolderOptions)
                {
                    // None wipes both fields, even though the name was already read.
                    case FeatureFolderOptionsEnum.None:
                        data.ObjectType = "";
                        data.ObjectName = "";
                        break;
                    case FeatureFolderOptionsEnum.ControlFeatureFolderSuppression:
                        break;
                    // A folder used as a library feature position keeps its selection name but
                    // gets its own tag in place of the FTRFOLDER type.
                    case FeatureFolderOptionsEnum.SetAsLibraryFeaturePosition:
                        data.ObjectType = "SWLIBPOSFOLDER";
                        break;
                }
            }
            return data;
        }

        public MacroSheetDataRow GetComponentPatternData(object componentPattern)
        {
            return SwxObjectDataGetterHelper.GetSwxFeatureData(componentPattern, swSelectType_e.swSelCOMPPATTERN, "SWSELCOMPPATTERN");
        }

        public MacroSheetDataRow GetMateData(object mate)
        {
            return SwxObjectDataGetterHelper.GetSwxFeatureData(mate, swSelectType_e.swSelMATES, "SWSELMATES");
        }
    }
}
