using System;
using System.IO;
using System.Runtime.InteropServices;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

using TalteVan.MacroSheet;
using TalteVan.MacroSheet.IO;

namespace TalteVan.Selection
{
    /// <summary>
    ///     Realisiert das Selektieren der Komponenten aus dem Excel-Arbeitsblatt heraus.
    /// </summary>
    public sealed class SwxElemementSelector
    {
        #region Properties

        /// <summary>
        ///     Die einzige Instanz des Selektionscontrollers.
        /// </summary>
        private static SwxElemementSelector _instance;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Verhindert die Instanzierung des Controllers.
        /// </summary>
        private SwxElemementSelector()
        {
        }

        #endregion
              
        #region Other Methods

        /// <summary>
        ///     Liefert eine Instanz des Selektionscontrollers.
        /// </summary>
        /// <returns>Eine Instanz des Selektionscontrollers.</returns>
        public static SwxElemementSelector GetInstance()
        {
            //prüft, ob bereits eine Instanz des Controllers vorhanden ist und gibt ggf. diese zurück
            if (_instance == null)
            { //wenn die Instanz nicht vorhanden ist, wird sie erstellt und anschließend zurückgegeben.
                // Created lazily on first call without locking, so the single instance relies on
                // callers staying on one thread.
                _instance = new SwxElemementSelector();
            }
            return _instance;
        }

        /// <summary>
        ///     Selektiert das Element im SolidWorks in der aktiven Konfiguration.
        ///     Unterstützt unterdrückte Objekte.
        /// </summary>
        /// <param name="dataRow">Die Datenzeile, aus welcher die Elemente gelesen werden.</param>
        /// <returns>
        ///     Selektionsstatus, ob das Objekt im SolidWorks zu finden und 
        ///     somit seleetiert werden kann oder nicht. True falls ja, 
        ///     sonst false.
        /// </returns>
        public bool SelectInSwx(MacroSheetDataRow dataRow)
        {
            //Initialisiere die Hilfsvariablen
            var elementName = "";
            var componentName = "";
            var featureName = "";
            // The assembly's own name closes every dimension selection string built below.
            var activeModelDocDocumentName = Path.GetFileNameWithoutExtension(MacroSheetMain.GetInstance().GetActiveModelDoc().GetPathName());
            var selectSuccessful = false;
            //Only ryn selection logic if objecttype and objectname exist in data sheet.
            if (!string.IsNullOrEmpty(dataRow.ObjectName) &
                !string.IsNullOrEmpty(dataRow.ObjectType))
            {
                // The type match is case-insensitive; an unknown type falls through and the method
                // returns false without selecting anything.
                switch (dataRow.ObjectType.ToUpper())
                {
                    case "SWSELDIMENSIONS":
                    case "SWREADDIMENSIONS":
                        if (MacroSheetMain.GetInstance().ActiveDocumentType == swDocumentTypes_e.swDocASSEMBLY)
                        {
                            // Splits the sheet's object name into dimension, feature and component
                            // parts; without an "@" all three stay empty.
                            GetInstanceToHighlight(ref elementName, ref featureName, ref componentName,
                                dataRow.ObjectName);
                            var componentSelectionString = "";
                            // Replaces the bare component name with the full instance name of the
                            // first component whose name contains it, or with empty when none
                            // does.
                            componentName = GetMatchingComponentNameWithInstanceNumber(
                                MacroSheetMain.GetInstance().GetActiveModelDoc(), componentName, ref componentSelectionString);

                            //Improved algorithm for Dimension components READ/SELECT 
                            selectSuccessful =
                                MacroSheetMain.GetInstance()
                                    .GetActiveModelDoc()
                                    .Extension.SelectByID2(
                                        elementName + "@" + featureName + "@" + componentName + "@" + activeModelDocDocumentName,
                                        "DIMENSION", 0, 0, 0, false, 0, null, (int)swSelectOption_e.swSelectOptionDefault);

                            //In case the dimension is defined directly on the component
                            if (!selectSuccessful)
                            {
                                // Second try with "-1" appended, matching the first instance of a
                                // component named without its instance number.
                                selectSuccessful =
                                    MacroSheetMain.GetInstance()
                                        .GetActiveModelDoc()
                                        .Extension.SelectByID2(
                                            elementName + "@" + featureName + "@" + componentName + "-1@" + activeModelDocDocumentName,
                                            "DIMENSION", 0, 0, 0, false, 0, null, (int) swSelectOption_e.swSelectOptionDefault);
                            }
                        }
                        else if (MacroSheetMain.GetInstance().ActiveDocumentType == swDocumentTypes_e.swDocPART)
                        {
                            // In a part the sheet's object name is already a full selection string
                            // and is used as it is.
                            selectSuccessful =
                                MacroSheetMain.GetInstance()
                                    .GetActiveModelDoc()
                                    .Extension.SelectByID2(dataRow.ObjectName, "DIMENSION", 0, 0, 0, false, 0,
                                                            null, (int)swSelectOption_e.swSelectOptionDefault);
                        }
                        // Any other document type leaves the result false.
                        break;

                    case "SWSELCOMPONENTS":
                    case "SWSELCONFIGURATIONS":
                    case "SWHIDECOMPONENT":
                        // These three types differ only in what the caller does afterwards; the
                        // selection itself is the same component lookup.
                        selectSuccessful =
                            MacroSheetMain.GetInstance()
                                .GetActiveModelDoc()
                                .Extension.SelectByID2(dataRow.ObjectName, "COMPONENT", 0, 0, 0, false,
                                                        0, null, (int)swSelectOption_e.swSelectOptionDefault);                        
                        break;

                    case "SWSELPROPERTY":
                    case "SWREPLACE":
                        // Uses the row's stored component selection string instead of the object
                        // name, so an empty string there makes the selection fail even when the
                        // object name is set.
                        selectSuccessful =
                            MacroSheetMain.GetInstance()
                                .GetActiveModelDoc()
                                .Extension.SelectByID2(dataRow.ComponentSelectionString, "COMPONENT", 0, 0, 0, false,
                                                        0, null, (int)swSelectOption_e.swSelectOptionDefault);
                        break;

                    case "SWSELBODYFEATURE":
                    case "SWSELBODYFEATURES":
                        selectSuccessful = 
                            MacroSheetMain.GetInstance().GetActiveModelDoc().Extension.SelectByID2(
                                             dataRow.ObjectName, 
                                             "BODYFEATURE", 0, 0, 0, false,
                                             0, null, 
                                             (int)swSelectOption_e.swSelectOptionDefault);
                        break;

                    case "FTRFOLDER":
                    case "SWSELFTRFOLDER":
                        selectSuccessful = 
                            MacroSheetMain.GetInstance().GetActiveModelDoc().Extension.SelectByID2(
                                             dataRow.ObjectName, "FTRFOLDER", 0, 0, 0, 
                                             false, 0, null,
                                            (int)swSelectOption_e.swSelectOptionDefault);
                        break;

                    case "SWSELSKETCH":
                    case "SWSELSKETCHES":
                        selectSuccessful = 
                            MacroSheetMain.GetInstance().GetActiveModelDoc().Extension.SelectByID2
                                                     (dataRow.ObjectName, "SKETCH", 0, 0, 0, false, 0, null, 
                                                     (int)swSelectOption_e.swSelectOptionDefault);
                        break;

                    case "SWSELCOMPPATTERN":
                        selectSuccessful = 
                            MacroSheetMain.GetInstance().GetActiveModelDoc().Extension.SelectByID2(
                                                    dataRow.ObjectName, "COMPPATTERN", 0, 0, 0, false, 
                                                    0, null, (int)swSelectOption_e.swSelectOptionDefault);
                        break;

                    case "SWSELMATES":
                        selectSuccessful = 
                            MacroSheetMain.GetInstance().GetActiveModelDoc().Extension.SelectByID2(
                                                    dataRow.ObjectName, "MATE", 0, 0, 0, false, 
                                                    0, null, (int)swSelectOption_e.swSelectOptionDefault);
                        break;
                }
            }
            // Only the result of the last SelectByID2 call is returned; earlier failures are not
            // reported.
            return selectSuccessful;
        }

        internal static void GetInstanceToHighlight(ref string elementName, ref string featureName,
                                                                      ref string componentName, string selectionString)
        {
            // A dot marks a face selection; only the text before the first dot holds the name
            // parts.
            if (selectionString.Contains(".")) //Oberflächenauswahl
            {
                var strArray = selectionString.Split('.')[0].Split('@');

                elementName = strArray[0];
                // With only one "@" the feature and the element are the same entry, e.g. "D1@Part"
                // gives "D1" for both the element and the feature.
                featureName = strArray[strArray.Length - 2];
                componentName = strArray[strArray.Length - 1];
            }
            else if (selectionString.Contains("@"))
            {
                // Without a dot the parts are read the same way from the whole string.
                var strArray = selectionString.Split('@');

                elementName = strArray[0];
                featureName = strArray[strArray.Length - 2];
                componentName = strArray[strArray.Length - 1];
            }
        }


        /// <summary>
        ///     Determines the component name from the document's object string (not the
        ///     name of the file the opens for the component) and the component data that 
        ///     can be ontained from the active model document.
        /// </summary>
        /// <param name="activeModelDoc">The active modal document in which the component exists.</param>
        /// <param name="componentName">The name of the component.</param>
        /// <param name="componentSelectionString">Receives the selection string of the matching component.</param>
        /// <returns>
        ///     The name that is used to select the component inside
        ///     of the active model's document.
        /// </returns>
        internal static string GetMatchingComponentNameWithInstanceNumber(ModelDoc2 activeModelDoc, string componentName
             , [Optional, DefaultParameterValue("")] ref string componentSelectionString)
        {
            //Nutze den Namen aus der Arbeitsblatttabelle und ergänze die Instanznummerierung
            var swAssy = activeModelDoc as AssemblyDoc;
            // Only top-level components are fetched, so nested instances are never matched.
            var components = (object[]) swAssy.GetComponents(false);
            var retVal = "";

            foreach (Component2 component in components)
            {
                // Matches the full name or the name without its instance suffix: "Bolt" matches
                // "Bolt-1" but not "Bolt2-1", and the first hit in array order wins.
                var dashIndex = component.Name.LastIndexOf('-');
                if (component.Name == componentName ||
                    (dashIndex > 0 && component.Name.Substring(0, dashIndex) == componentName))
                {
                    // Name2 carries the instance suffix, e.g. "Bolt-1", which SelectByID2 needs.
                    retVal = component.Name2;
                    componentSelectionString = component.GetSelectByIDString();
                    break;
                }
            }
            // Empty when nothing matches; the selection string is then left unchanged.
            return retVal;
        }

        internal static string GetMatchingComponentNameWithInstanceNumberFromPositionSelString(ModelDoc2 activeModelDoc, string componentName)
        {
            var swAssy = activeModelDoc as AssemblyDoc;
            var swFeatMan = activeModelDoc.FeatureManager;
            var swFeat = swFeatMan.GetFeatureTreeRootItem();
            var component = swFeat.GetFirstChild();
            var tempComponentNames = new System.Collections.Generic.List<string>();
            
            //Check whether it is a positioned object based selection string
            if (componentName.StartsWith("*"))
            {
                swFeatMan = activeModelDoc.FeatureManager;
                swFeat = swFeatMan.GetFeatureTreeRootItem();
                // Walks only the direct children of the tree root, so components are counted in
                // feature tree order at the top level.
                component = swFeat.GetFirstChild();

                while (component != null)
                {
                    if (component.ObjectType == (int) swTreeControlItemType_e.swFeatureManagerItem_Component)
                    {
                        var comp = (Component2) component.Object;
                        tempComponentNames.Add(comp.Name2);
                    }
                    component = component.GetNext();
                }

                var strArray = componentName.Split('@')[0];
                //Next step is to convert this into int and decrease it by one
                //since selection indexing starts at 0
                var index = (int) Math.Round(Convert.ToDouble(strArray.Replace("*",string.Empty)));
                // The position is 1-based, e.g. "*1@Asm" becomes the first component's name
                // followed by "@Asm"; 0 or a value beyond the count throws.
                return componentName.Replace(strArray, tempComponentNames[index - 1]);
            }
            // Names without a leading "*" are returned unchanged.
            return componentName;
        }


        #endregion
    }
}
