using TalteVan.MacroSheet;
using TalteVan.My.Resources.Languages;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using NLog;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using SpreadsheetGear;
using System;
using System.Collections;
using System.Linq;
using System.IO;

namespace TalteVan.SwxCommon
{
    /// <summary>
    /// Contains functions to encapsulate all operations with custom properties.
    /// </summary>
    sealed class SwxCustomProperties
    {
        #region Properties

        /// <summary>
        /// Contains SpreadsheetWidthInPixel.
        /// </summary>
        private static int _x;
        /// <summary>
        /// Set only while reading values back from the model; falls back to 900 by 600 when the
        /// stored size is unusable.
        /// </summary>
        internal static int X
        {
            get { return _x; }
            private set { _x = value; }
        }

        /// <summary>
        /// Contains SpreadsheetHeightInPixel.
        /// </summary>
        private static int _y;
        internal static int Y
        {
            get { return _y; }
            private set { _y = value; }
        }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Private constructor to disable creation of class.
        /// </summary>
        private SwxCustomProperties()
        {
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Reads all input cell properties from Swx into the workbook.
        /// </summary>
        /// <param name="theWorkbook">Instance of SpreadsheetGear Workbook.</param>
        internal static void WriteParameterTableValuesToModelDoc(IWorkbook theWorkbook)
        {
            // Row 1 of the fifth worksheet is skipped; input cell addresses start in row 2.
            int i = 2;

            // The workbook set lock must be held for every worksheet access and is released in the
            // finally block below.
            theWorkbook.WorkbookSet.GetLock();

            try
            {
                // Rows are read until the first empty cell in column A, so a gap ends the list early.
                while(Convert.ToBoolean(Operators.NotObject(Operators.CompareObjectEqual(theWorkbook.Worksheets[4].Cells["A" + i].Value, "", false))))
                {
                    string var = Convert.ToString(theWorkbook.Worksheets[4].Range["A" + i].Value);
                    string propName = "DPSMS_VAL_" + var;
                    string val = "";

                    // A missing property leaves the cell empty rather than keeping the old value.
                    MacroSheetMain.GetInstance().GetActiveCustomPropMan().Get4(propName, false, out _, out val);
                    // The column A entry is used as a cell address on the first worksheet, so it must
                    // be a valid range reference.
                    theWorkbook.Worksheets[0].Range[var].Value = val;

                    i++;
                }
            }
            catch
            {
                theWorkbook.WorkbookSet.ReleaseLock();
                throw;
            }

            try
            {
                // An empty or non-numeric size cell raises an exception caught below, which
                // applies the default size.
                X = System.Convert.ToInt32(theWorkbook.Worksheets[4].Cells["B2"].Value ?? "");
                Y = System.Convert.ToInt32(theWorkbook.Worksheets[4].Cells["C2"].Value ?? "");
            }
            catch (System.InvalidCastException InvalidCastEx)
            {
                X = 900;
                Y = 600;
            }
            catch (System.FormatException FormatEx)
            {
                X = 900;
                Y = 600;
            }
            finally
            {
                // This release covers the size block; an exception in the loop above releases the
                // lock in its own handler.
                theWorkbook.WorkbookSet.ReleaseLock();
            }
        }

        /// <summary>
        /// This function checks whether DPSMS_COMPNAME is the same as the root component name.
        /// </summary>
        /// <returns>True if both names are equal.</returns>
        internal static bool IsSolrotiaMsCompnameAndRootCompSame()
        {
            bool result = false;

            // Compared case-insensitively, so names differing only in case count as equal.
            string propertyValue = GetMacroSheetProperty("DPSMS_COMPNAME");

            ModelDoc2 swModel = MacroSheetMain.GetInstance().GetActiveModelDoc();
            // The root component is only resolved when an active model exists.
            Component2 rootComponent = swModel?.ConfigurationManager.ActiveConfiguration.GetRootComponent3(true);
            
            if (swModel != null && String.Compare(propertyValue, rootComponent.Name2, true) == 0)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Get Property of MacroSheet.
        /// </summary>
        /// <param name="propertyName">Property name which needs to be asked.</param>
        /// <returns>Resolved value of the property.</returns>
        internal static string GetMacroSheetProperty(string propertyName)
        {
            string propertyValue = "";

            // Without a property manager an empty string is returned instead of failing.
            CustomPropertyManager customPropManager = MacroSheetMain.GetInstance().GetActiveCustomPropMan();

            if (customPropManager != null)
            {
                customPropManager.Get4(propertyName, false, out _, out propertyValue);
            }

            return propertyValue;
        }

        /// <summary>
        /// Get property value from a model.
        /// </summary>
        /// <param name="swModel">Model from which property needs to be asked.</param>
        /// <param name="propertyName">Property name which needs to be asked.</param>
        /// <returns>Resolved value of the property.</returns>
        internal static string GetPropertyValueFromModel(ModelDoc2 swModel, string propertyName)
        {
            string propertyValue = "";

            // The empty configuration name selects the document-level custom properties.
            CustomPropertyManager customPropManager = swModel.Extension.get_CustomPropertyManager("");
            customPropManager.Get4(propertyName, false, out _, out propertyValue);

            return propertyValue;
        }

        /// <summary>
        /// Writes property to SW-Model.
        /// </summary>
        /// <param name="propName">Name of the Property that will be written.</param>
        /// <param name="propValue">Value of the Property that will be written.</param>
        internal static void WriteProperty(ModelDoc2 swModel, string propName, string propValue)
        {
            // Add2 is tried first; any result other than 1 is treated as an existing property and
            // overwritten with Set.
            int val = swModel.Extension.get_CustomPropertyManager("").Add2(propName, Convert.ToInt32(swCustomInfoType_e.swCustomInfoText), propValue);
            string check = GetPropertyValueFromModel(swModel, propName);
            if (val != 1)
            {
                val = swModel.Extension.get_CustomPropertyManager("").Set(propName, propValue);
            }
        }

        /// <summary>
        /// Writes all given input cell properties in Swx.
        /// </summary>
        /// <param name="aWorkbook">Instance of SpreadsheetGear Workbook.</param>
        internal static void WriteInputCellPropertiesToSwx(IWorkbook aWorkbook)
        {
            // Old value properties are removed first, so cells no longer listed leave no stale
            // property behind.
            DeleteInputCellPropertiesFromSwx();

            int i = 2;

            aWorkbook.WorkbookSet.GetLock();

            try
            {
                // Same row scan as the read path: starts at row 2 and stops at the first empty cell in
                // column A.
                while(Convert.ToBoolean(Operators.NotObject(Operators.CompareObjectEqual(aWorkbook.Worksheets[4].Range["A" + i].Value, "", false))))
                {
                    string sInputCellPropName;
                    string sInputCellPropValue;
                    string var = Convert.ToString(aWorkbook.Worksheets[4].Range["A" + i].Value);

                    sInputCellPropValue = Convert.ToString(aWorkbook.Worksheets[0].Range[var].Value);
                    sInputCellPropName = "DPSMS_VAL_" + var;

                    // Every value is written as a text property, whatever the cell type.
                    WriteProperty(MacroSheetMain.GetInstance().GetActiveModelDoc(), sInputCellPropName, sInputCellPropValue);

                    i++;
                }
            }
            finally
            {
                aWorkbook.WorkbookSet.ReleaseLock();
            }
        }

        /// <summary>
        /// Deletes all Input cell properties from Swx file.
        /// </summary>
        private static void DeleteInputCellPropertiesFromSwx()
        {
            object propNames = null;
            object propTypes = null;
            object propValues = null;

            MacroSheetMain.GetInstance().GetActiveCustomPropMan().GetAll(ref propNames, ref propTypes, ref propValues);
            // A model without custom properties returns null names, which would otherwise fail in
            // the loop.
            if (propNames == null)
            {
                return;
            }

            foreach (String propName in (IEnumerable)propNames)
            {
                string sSearchPattern = System.Convert.ToString(propName);
                // Only the first 10 characters are compared, which is exactly the length of the
                // "DPSMS_VAL_" prefix, case-insensitively.
                string sFoundProperty = Strings.Left(sSearchPattern, 10);

                if (Operators.CompareString(sFoundProperty.ToUpper(), "DPSMS_VAL_", false) == 0)
                {
                    MacroSheetMain.GetInstance().GetActiveCustomPropMan().Delete(sSearchPattern);
                }
            }
        }

        /// <summary>
        /// Writes the given value in DPSMS_COMPNAME in Swx file.
        /// </summary>
        internal static void WriteComponentNamesInSwxProperties()
        {
            // The root gets its component name, while children get their file name without
            // extension.
            Component2 swRootComponent = MacroSheetMain.GetInstance().GetActiveModelDoc().ConfigurationManager.ActiveConfiguration.GetRootComponent3(true);
            WriteProperty((ModelDoc2)swRootComponent.GetModelDoc2(), "DPSMS_COMPNAME", swRootComponent.Name2);

            WriteChildComponents(swRootComponent);
        }

        /// <summary>
        /// Write component names in DPSMS_COMPNAME.
        /// </summary>
        /// <param name="rootComponent">Component whose children are written.</param>
        private static void WriteChildComponents(Component2 rootComponent)
        {
            Component2 swSubComp;
            ModelDoc2 swSubCompModel;
            string sSubCompName;
            object childComponents = rootComponent.GetChildren();
            string componentName;

            if (childComponents == null)
            {
                return;
            }
            int lowerBound = 0;
            // UBound gives the last index, so the loop covers every element of a zero-based array.
            int upperBound = Information.UBound((Array)childComponents, 1);
            int i = lowerBound;
            while (i <= upperBound)
            {
                swSubComp = (Component2)NewLateBinding.LateIndexGet(childComponents, new object[1] { i }, null);
                componentName = Language.NameNotAvailable;

                if (swSubComp != null)
                {
                    componentName = swSubComp.Name2;
                }

                // Suppressed components are logged and skipped together with their subtree.
                if (swSubComp.IsSuppressed())
                {
                    MacroSheetLog.WriteLogMessage(string.Format(Language.Warning_ComponentIsSuppressedAndWillBeSkipped, componentName), LogLevel.Warn);
                }
                else
                {
                    swSubCompModel = (ModelDoc2)swSubComp.GetModelDoc2();
                    if (swSubCompModel == null)
                    {
                        // A child without a loaded model is logged and skipped with its subtree;
                        // later siblings are still written.
                        MacroSheetLog.WriteLogMessage(string.Format(Language.Warning_ComponentIsSuppressedOrControlledBySwxTable, componentName), LogLevel.Warn);
                        i = checked(i + 1);
                        continue;
                    }

                    sSubCompName = Path.GetFileNameWithoutExtension(swSubCompModel.GetPathName());
                    WriteProperty(swSubCompModel, "DPSMS_COMPNAME", sSubCompName);

                    // Recursion depth follows the assembly nesting depth.
                    WriteChildComponents(swSubComp);
                }

                i = checked(i + 1);
            }
        }
        #endregion Methods
    }
}
