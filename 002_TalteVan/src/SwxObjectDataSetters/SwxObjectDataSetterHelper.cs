/*
 * Writes and reads SolidWorks model values for macro-sheet rows: dimensions, custom properties and
 * the suppression of components, features and folders. Each public static method takes one
 * MacroSheetDataRow and reads its ObjectName, ObjectType, ObjectValueType and ObjectValue. It acts
 * on the active model document from MacroSheetMain, and when something fails it logs a message
 * tagged with the row number rather than throwing. Dimension rows are first looked up as a
 * parameter by name; if that fails, the object is selected and the first selected display
 * dimension is used. Suppression and property rows read the selection list or selection manager
 * after SwxElemementSelector has selected the target.
 */
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using TalteVan.MacroSheet;
using TalteVan.My.Resources.Languages;
using TalteVan.Selection;
using TalteVan.MacroSheet.IO;

namespace TalteVan.SwxObjectDataSetters
{
    /// <summary>
    /// Has only static members, and the private constructor below keeps it from being instantiated,
    /// so callers use the class name directly.
    /// </summary>
    public sealed class SwxObjectDataSetterHelper
    {
        private SwxObjectDataSetterHelper()
        {
        }

        /// <summary>
        /// Converts the row value into system units according to its value type, then writes it to
        /// the dimension in the active configuration only.
        /// </summary>
        public static void SetSwxDimensionData(MacroSheetDataRow data)
        {
            string strValue;
            var dim = GetStronglyTypedDimensionFromSwxSelection(data);

            strValue = "";

            // The value type is upper-cased and compared with the upper-cased resource names. A
            // type that matches no branch leaves strValue empty, which is logged below.
            var dataObjectValueType = data.ObjectValueType.ToUpper();
            if (dataObjectValueType == Language.ObjectValueTypeDegree.ToUpper())
            {
                // Degrees become radians, since 4 * Atan(1) is pi: 90 gives 90 * pi / 180 =
                // 1.5707963267948966. The "R" format keeps the full double for the parse that
                // happens before writing.
                strValue = (double.Parse(data.ObjectValue) * ((4 * System.Math.Atan(1)) / 180)).ToString("R");
            }
            else if (dataObjectValueType == Language.ObjectValueTypeQuantity.ToUpper())
            {
                // Quantities carry no unit and pass through unchanged.
                strValue = data.ObjectValue;
            }
            else if (dataObjectValueType == Language.ObjectValueTypeMillimeter)
            {
                // Millimeters become meters, the system length unit: 25 gives 0.025.
                strValue = (double.Parse(data.ObjectValue) / 1000).ToString("R");
            }

            // When no dimension is found or no value was converted, the row is logged and nothing is written.
            if (dim == null || strValue.Length == 0)
            {
                MacroSheetLog.WriteLogMessage(Language.Error_DrivenDimensionCouldNotBeWritten, NLog.LogLevel.Error, data.RowNumber);
                return;
            }

            // GetSystemValue3 returns an array of values. Only the first entry is checked, and the
            // new value is written only if that entry's text is non-empty.
            object valueInMeter = dim.GetSystemValue3((int)swInConfigurationOpts_e.swThisConfiguration, null);
            var arrInfo = ((System.Array)valueInMeter).GetValue(0).ToString();
            if (arrInfo.Length > 0)
            {
                // strValue holds the converted value in system units.
                dim.SetSystemValue3(double.Parse(strValue), (int)swSetValueInConfiguration_e.swSetValue_InThisConfiguration, null);
            }
        }

        /// <summary>
        /// Reads the dimension's current value in the active configuration, converts it back to the
        /// row's unit and stores it as text in ObjectReadOnlyValue. The model itself is not
        /// changed.
        /// </summary>
        public static void SetSwxReadOnlyDimensionData(MacroSheetDataRow data)
        {
            var dim = (Dimension)GetStronglyTypedDimensionFromSwxSelection(data);

            if (dim == null)
            {
                MacroSheetLog.WriteLogMessage(Language.Error_CantGetReadOnlyDimensionValue,
                                              NLog.LogLevel.Error, data.RowNumber);
                return;
            }

            double valueInMeter;
            object tempRet = dim.GetSystemValue3((int)swInConfigurationOpts_e.swThisConfiguration, null);
            // Only the first array entry is used.
            valueInMeter = System.Convert.ToDouble(((System.Array)tempRet).GetValue(0));
            // Stays 0 when the value type matches no branch, so such rows report "0".
            var dblValue = 0d;

            var dataObjectValueType = data.ObjectValueType.ToUpper();
            if (dataObjectValueType == Language.ObjectValueTypeDegree.ToUpper())
            {
                // Radians become degrees: 1.5707963267948966 * 180 / pi gives 90.
                dblValue = valueInMeter * 180 / System.Math.PI;
            }
            else if (dataObjectValueType == Language.ObjectValueTypeQuantity.ToUpper())
            {
                dblValue = valueInMeter;
            }
            else if (dataObjectValueType == Language.ObjectValueTypeMillimeter)
            {
                // Meters become millimeters: 0.025 gives 25.
                dblValue = valueInMeter * 1000;
            }

            // Rounded to four decimals, so 12.345678 becomes 12.3457. ToString uses the current
            // culture's decimal separator.
            data.ObjectReadOnlyValue = System.Math.Round(dblValue, 4).ToString();
        }

        /// <summary>
        /// there were problems with the COM-object parameter(string) (search problem!)
        /// methods = isketchparameter IGetParamCount IGetParamName IGetParamValue
        /// take a look to the api-help topics
        /// solution : select dimension to read drivenn value
        /// </summary>
        /// <param name="data">struct with object name and type</param>
        private static IDimension GetStronglyTypedDimensionFromSwxSelection(MacroSheetDataRow data)
        {
            IDimension swxDimension;
            // The name is first looked up as a model parameter. Only if that gives no dimension is
            // the object selected and the first selected item read instead. Null comes back when
            // neither path yields a dimension.
            var swxModel = MacroSheetMain.GetInstance().GetActiveModelDoc();
            swxDimension = (IDimension)swxModel.Parameter(data.ObjectName);
            //=========================================================
            // Select in SolidWorks
            if (swxDimension == null)
            {
                bool booSelected = SwxElemementSelector.GetInstance().SelectInSwx(data);
                var lstInfo = SelectionInfo.GetSelectionInfos(MacroSheetMain.GetInstance().GetActiveModelDoc(), SelectionInfo.GetPropertyFlag.SelectType | SelectionInfo.GetPropertyFlag.Object);
                if (lstInfo.Count > 0)
                {
                    // Only a display dimension gives a result; any other selected object type
                    // leaves the dimension null.
                    var disp = lstInfo[0].SelectedObject as IDisplayDimension;
                    if (disp != null)
                    {
                        // GetDimension2(0) returns the dimension behind the display dimension, and
                        // that dimension carries the system-value get and set calls used above.
                        swxDimension = disp.GetDimension2(0);
                    }
                }
            }

            return swxDimension;
        }

        /// <summary>
        /// Writes the row value as a text custom property on the model of the first selected
        /// component.
        /// </summary>
        public static void SetSwxPropertyData(MacroSheetDataRow data)
        {
            // The property name is the leading part of the object name, cut at the position InStr
            // reports for "@" minus one.
            string propertyName = data.ObjectName.Left(data.ObjectName.InStr("@") - 1);
            bool booSelected = SwxElemementSelector.GetInstance().SelectInSwx(data);
            //========================================================
            if (booSelected)
            {
                // Index 1 is the first selected item, and mark -1 takes it whatever its selection
                // mark. The cast yields null when that item is not a component.
                var swxComponent = MacroSheetMain.GetInstance().GetActiveSelectionMan().GetSelectedObject6(1, -1) as Component2;
                var swxModel = (ModelDoc2)swxComponent.GetModelDoc2();
                // An empty configuration name addresses the file-wide custom properties rather
                // than those of one configuration.
                var swCustMgr = swxModel.Extension.get_CustomPropertyManager("");
                // Add2 creates the property as text with an empty value, and Set then writes the
                // row value. A property that already exists therefore still has its value set.
                int s = swCustMgr.Add2(propertyName,
                                       (int)swCustomInfoType_e.swCustomInfoText, "");
                int s2 = swCustMgr.Set(propertyName, data.ObjectValue);
            }
            else
            {
                // The failed selection and the unwritten property are both logged against the same
                // row.
                MacroSheetLog.WriteLogMessage(string.Format(Language.Error_FeatureFolderCouldNotBeSelected,
                                              data.ObjectName), NLog.LogLevel.Error, data.RowNumber);
                MacroSheetLog.WriteLogMessage(string.Format(Language.Error_PropertyCouldNotBeWritten, propertyName),
                                              NLog.LogLevel.Error, data.RowNumber);
            }
        }

        /// <summary>
        /// Suppresses or unsuppresses whatever the selector selected, using the model's edit
        /// commands, which act on the current selection.
        /// </summary>
        public static void SetSwxComponentSuppressionData(MacroSheetDataRow data)
        {
            var swModel = MacroSheetMain.GetInstance().GetActiveModelDoc();
            //========================================================
            bool booSelected = SwxElemementSelector.GetInstance().SelectInSwx(data);
            var lstInfo = SelectionInfo.GetSelectionInfos(MacroSheetMain.GetInstance().GetActiveModelDoc(), SelectionInfo.GetPropertyFlag.SelectType | SelectionInfo.GetPropertyFlag.Object);
            if (lstInfo.Count > 0)
            {
                //Select Component is the first step
                string dataObjectValue = data.ObjectValue.ToUpper();
                // After upper-casing, the German words or "1" unsuppress and "0" suppresses. Any
                // other value is only logged at Info level.
                if (dataObjectValue == "UNTERDRÜCKUNG AUFHEBEN" /*FEATUREFLAG_UNSUPPRESS*/ || dataObjectValue == "1")
                {
                    swModel.EditUnsuppress2();
                }
                else if (dataObjectValue == "UNTERDRÜCKEN" /*FEATUREFLAG_SUPPRESS*/ || dataObjectValue == "0")
                {
                    swModel.EditSuppress2();
                }
                else
                {
                    MacroSheetLog.WriteLogMessage(Language.Info_SupressValueWrong, NLog.LogLevel.Info, data.RowNumber);
                }
            }
            else
            {
                MacroSheetLog.WriteLogMessage(string.Format(Language.Error_ObjectCouldNotBeSelectedToChangeSuppression,
                                                            data.ObjectName), NLog.LogLevel.Error, data.RowNumber);
            }
        }

        /// <summary>
        /// Sets the suppression of the first selected item, whether a feature, feature folder,
        /// sketch, body or mate.
        /// </summary>
        public static void SetSwxFeatureData(MacroSheetDataRow data)
        {
            //========================================================
            bool booSelected = SwxElemementSelector.GetInstance().SelectInSwx(data);
            var lstInfo = SelectionInfo.GetSelectionInfos(MacroSheetMain.GetInstance().GetActiveModelDoc(), SelectionInfo.GetPropertyFlag.SelectType | SelectionInfo.GetPropertyFlag.Object);
            if (lstInfo.Count > 0)
            {
                var swxFeature = lstInfo[0].SelectedObject as Feature;
                var sTypeName = data.ObjectType;
                var swModel = MacroSheetMain.GetInstance().GetActiveModelDoc();
                var status = false;
                string dataObjectValue = data.ObjectValue.ToUpper();
                if (dataObjectValue == "UNTERDRÜCKUNG AUFHEBEN" /*FEATUREFLAG_UNSUPPRESS*/ || dataObjectValue == "1")
                {
                    // Feature folders (type FTRFOLDER or SWSELFTRFOLDER, compared ignoring case)
                    // go through the model's edit commands on the selection. Every other type is
                    // cast to Feature and changed in this configuration only.
                    if (string.Compare(sTypeName, "FTRFOLDER", true) == 0 | string.Compare(sTypeName, "SWSELFTRFOLDER", true) == 0)
                    {
                        status = swModel.EditUnsuppress2();
                    }
                    else
                    {
                        status = swxFeature.SetSuppression2((int)swFeatureSuppressionAction_e.swUnSuppressFeature,
                                                         (int)swInConfigurationOpts_e.swThisConfiguration,
                                                         null);
                    }
                }
                else if (dataObjectValue == "UNTERDRÜCKEN" /*FEATUREFLAG_SUPPRESS*/ || dataObjectValue == "0")
                {
                    if (string.Compare(sTypeName, "FTRFOLDER", true) == 0 | string.Compare(sTypeName, "SWSELFTRFOLDER", true) == 0)
                    {
                        status = swModel.EditSuppress2();
                    }
                    else
                    {
                        // Suppression applies to the active configuration only, as in the
                        // unsuppress branch.
                        swxFeature.SetSuppression2((int)swFeatureSuppressionAction_e.swSuppressFeature, (int)swInConfigurationOpts_e.swThisConfiguration, null);
                    }
                }
                else
                {
                    MacroSheetLog.WriteLogMessage(Language.Info_SupressValueWrong, NLog.LogLevel.Info, data.RowNumber);
                }
            }
            else
            {
                MacroSheetLog.WriteLogMessage(string.Format(Language.Error_ObjectCouldNotBeSelectedToChangeSuppression, data.ObjectName), NLog.LogLevel.Error, data.RowNumber);
            }
        }
    }
}
