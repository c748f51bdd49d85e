using TalteVan.Forms;
using TalteVan.MacroSheet;
using TalteVan.MacroSheet.IO;
using TalteVan.My.Resources.Languages;
using TalteVan.SwxCommon;
using TalteVan.SwxCommon.ComponentSelectionStrings;
using NLog;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System;
using System.Linq;
using TalteVan.Forms.DialogEnums;

namespace TalteVan.SwxObjectDataGetters
{
    public sealed class SwxAssemblyObjectDataGetter : ISwxObjectDataGetter
    {
        #region Functions

        /// <summary>
        /// Writes the DimensionType into the Excel Datarow.
        /// </summary>
        /// <param name="dataRow">Testdata for each row of objectdata.</param>
        /// <param name="stronglyTypedDimension">Stronglytyped Dimensionmodel from solidworks.</param>
        private static void SetDimensionTypeInExcelDataRow(MacroSheetDataRow dataRow, DisplayDimension stronglyTypedDimension)
        {
            double objectValue = 0;

            // Only the first value of the dimension is read, and the unit conversion depends on
            // its parameter type.
            switch ((swDimensionParamType_e)stronglyTypedDimension.GetDimension2(0).GetType())
            {
                case swDimensionParamType_e.swDimensionParamTypeUnknown:
                    {
                        objectValue = stronglyTypedDimension.GetDimension2(0).GetSystemValue2("");
                        dataRow.ObjectValueType = Language.ObjectValueTypeQuantity;
                        break;
                    }

                case swDimensionParamType_e.swDimensionParamTypeDoubleAngular:
                    {
                        // Multiplying by 180 / π converts radians to degrees, e.g. 1.5708 becomes
                        // 90.
                        objectValue = stronglyTypedDimension.GetDimension2(0).GetSystemValue2("") * 180 / Math.PI;
                        dataRow.ObjectValueType = Language.ObjectValueTypeDegree;
                        break;
                    }

                case swDimensionParamType_e.swDimensionParamTypeDoubleLinear:
                    {
                        // Multiplying by 1000 converts metres to millimetres, e.g. 0.025 becomes
                        // 25.
                        objectValue = stronglyTypedDimension.GetDimension2(0).GetSystemValue2("") * 1000;
                        dataRow.ObjectValueType = Language.ObjectValueTypeMillimeter;
                        break;
                    }

                default:
                    {
                        // Unsupported types are logged but still written, as the value 0.
                        MacroSheetLog.WriteLogMessage(Language.Info_UnitNotSupported, LogLevel.Info);
                        break;
                    }
            }

            // To mitigate rounding issues in general sheet
            // Round to 8 decimal places
            objectValue = Math.Round(objectValue, 8);

            dataRow.ObjectValue = Convert.ToString(objectValue);

            // Values of read dimensions are only kept as read-only values
            if (String.Compare(dataRow.ObjectType, "SWREADDIMENSIONS", true) == 0)
            {
                // A read dimension must not be driven from the sheet, so its value moves to the
                // read-only column.
                dataRow.ObjectValue = String.Empty;
                dataRow.ObjectReadOnlyValue = Convert.ToString(objectValue);
            }
        }

        /// <summary>
        /// Gets a DisplayDimension and returns MacroSheetDataRow.
        /// </summary>
        /// <param name="typeOfSelection">Object type written into the row.</param>
        /// <param name="dimension">Selected display dimension.</param>
        /// <returns>Contains data from one macrosheet-row item.</returns>
        internal static MacroSheetDataRow GetDimensionDataHelper(string typeOfSelection, object dimension)
        {
            MacroSheetDataRow dataRow = new MacroSheetDataRow();

            DisplayDimension stronglyTypedDimension = dimension as DisplayDimension;

            if (stronglyTypedDimension == null)
            {
                MacroSheetLog.WriteLogMessage(String.Format(Language.Error_ElementCouldNotBeSelected, typeOfSelection), LogLevel.Error);

                // An unusable selection returns an empty row rather than null, so callers always
                // get a row.
                return dataRow;
            }

            dataRow.ObjectType = typeOfSelection;

            dataRow.ObjectName = stronglyTypedDimension.GetDimension2(0).FullName;

            if (dataRow.ObjectName.EndsWith("Assembly"))
            {
                // replace "...Assembly" with "....sldasm"
                string[] parts = dataRow.ObjectName.Split('.');
                // The last segment becomes ".SLDASM"; the join uses no separator, so every dot in
                // the name is removed as well.
                parts[parts.Length - 1] = ".SLDASM";

                dataRow.ObjectName = String.Join("", parts);
            }

            SetDimensionTypeInExcelDataRow(dataRow, stronglyTypedDimension);

            return dataRow;
        }

        /// <summary>
        /// Gets the data of the body-feature.
        /// </summary>
        /// <returns>Contains data from one macrosheet-row item.</returns>
        public MacroSheetDataRow GetBodyFeatureData(object bodyFeature)
        {
            return SwxObjectDataGetterHelper.GetSwxFeatureData(bodyFeature, swSelectType_e.swSelBODYFEATURES, "SWSELBODYFEATURE");
        }

        /// <summary>
        /// Gets the data of the component.
        /// </summary>
        /// <returns>Contains data from one macrosheet-row item.</returns>
        public MacroSheetDataRow GetComponentData(object component, Tuple<AssemblyOptionsEnum, String> assemblyOptions)
        {
            Component2 comp = component as Component2;

            MacroSheetDataRow dataRow = new MacroSheetDataRow();

            if (comp == null)
            {
                MacroSheetLog.WriteLogMessage(String.Format(Language.Error_ElementCouldNotBeSelected, "Komponente"), LogLevel.Error);

                return dataRow;
            }

            // A root component gets the assembly file name instead of its select-by-ID string.
            dataRow.ObjectName = comp.GetSelectByIDString();

            if (comp.IsRoot())
            {
                dataRow.ObjectName = comp.Name2 + ".SLDASM";
            }

            switch (assemblyOptions.Item1)
            {
                case AssemblyOptionsEnum.None:
                    // Choosing no option clears the row so that nothing is added.
                    dataRow.ObjectName = "";
                    dataRow.ObjectType = "";
                    break;
                case AssemblyOptionsEnum.ControlReferencedConfig:
                    dataRow.ObjectType = Enum.GetName(typeof(swSelectType_e), (int)swSelectType_e.swSelCONFIGURATIONS);
                    break;
                case AssemblyOptionsEnum.ChangeComponentSuppression:
                    dataRow.ObjectType = Enum.GetName(typeof(swSelectType_e), (int)swSelectType_e.swSelCOMPONENTS);
                    break;
                case  AssemblyOptionsEnum.WriteUserDefinedProperty:
                    
                    dataRow.ObjectType = "SWSELPROPERTY";
                    // The property name is put in front of the component, separated by "@"; the
                    // resolver for other types takes the part after the first "@".
                    dataRow.ObjectName = assemblyOptions.Item2 + "@" + dataRow.ObjectName;
                    break;
                case AssemblyOptionsEnum.HideComponent:
                    dataRow.ObjectType = "SWHIDECOMPONENT";
                    break;
            }

            return dataRow;
        }

        /// <summary>
        /// Depending on the user choice, will select depending dimensions, orretrieve depending dimensions.
        /// </summary>
        /// <returns>Contains data from one macrosheet-row item.</returns>
        public MacroSheetDataRow GetDimensionData(object dimension, DimensionOptionsEnum dimensionOptions)
        {
            MacroSheetDataRow dataRow = new MacroSheetDataRow();

            switch (dimensionOptions)
            {
                case DimensionOptionsEnum.None:
                    break;
                case DimensionOptionsEnum.ControlDimension:
                    dataRow = GetDimensionDataHelper("SWSELDIMENSIONS", dimension);
                    break;
                case DimensionOptionsEnum.ReadDimension:
                    dataRow = GetDimensionDataHelper("SWREADDIMENSIONS", dimension);
                    break;
            }

            return dataRow;
        }

        /// <summary>
        /// Gets the data of the FeatureFolder-Object.
        /// </summary>
        /// <returns>Contains data from one macrosheet-row item.</returns>
        public MacroSheetDataRow GetFeatureFolderData(object featureFolder, FeatureFolderOptionsEnum featureFolderOptions)
        {
            // The folder option is not used; a feature folder always becomes a feature row.
            return SwxObjectDataGetterHelper.GetSwxFeatureData(featureFolder, swSelectType_e.swSelFTRFOLDER, "SWSELBODYFEATURE");
        }

        /// <summary>
        /// Gets the data of the ComponentPattern-Feature.
        /// </summary>
        /// <returns>Contains data from one macrosheet-row item.</returns>
        public MacroSheetDataRow GetComponentPatternData(object componentPattern)
        {
            return SwxObjectDataGetterHelper.GetSwxFeatureData(componentPattern, swSelectType_e.swSelCOMPPATTERN, "SWSELBODYFEATURE");
        }

        /// <summary>
        /// Gets the data of the Mate-Feature.
        /// </summary>
        /// <returns>Contains data from one macrosheet-row item.</returns>
        public MacroSheetDataRow GetMateData(object mate)
        {
            return SwxObjectDataGetterHelper.GetSwxFeatureData(mate, swSelectType_e.swSelMATES, "SWSELMATES");
        }

        /// <summary>
        /// Gets the data of the sketch-object.
        /// </summary>
        /// <returns>Contains data from one macrosheet-row item.</returns>
        public MacroSheetDataRow GetSketchData(object sketch)
        {
            return SwxObjectDataGetterHelper.GetSwxFeatureData(sketch, swSelectType_e.swSelSKETCHES, "SWSELSKETCH");
        }

        #endregion Functions
    }
}
