/*
 * Derives the name of the component that a macro sheet row refers to in the active assembly. The
 * method is chosen by the row's object type, compared without regard to case. Dimension rows go
 * through GetInstanceToHighlight and then a lookup by instance number. Component, hide,
 * configuration and replace rows resolve a position selection string. Command rows give an empty
 * string, and any other type takes the text after the first @ in the object name.
 */
using TalteVan.MacroSheet;
using TalteVan.MacroSheet.IO;
using TalteVan.My.Resources;
using TalteVan.Selection;
using SolidWorks.Interop.sldworks;
using System;

namespace TalteVan.SwxCommon.ComponentSelectionStrings
{
    public class AssemblyComponentSelectionString : IComponentSelectionString
    {
        public string GetComponentSelectionStringFromDataRow(MacroSheetDataRow data)
        {
            string componentName = String.Empty;
            string swTemplatePath = "";
            string configurationName = "";
            string instanceNumberString = "";

            // The type is uppercased before matching, so swSelDimensions and SWSELDIMENSIONS take
            // the same branch.
            switch (data.ObjectType.ToUpper())
            {
                case "SWSELDIMENSIONS":
                case "SWREADDIMENSIONS":
                    {
                        SwxElemementSelector.GetInstanceToHighlight(ref swTemplatePath, ref configurationName, ref instanceNumberString, data.ObjectName);
                        SwxElemementSelector.GetMatchingComponentNameWithInstanceNumber(MacroSheetMain.GetInstance().GetActiveModelDoc(), instanceNumberString, ref componentName);

                        break;
                    }

                case "SWSELCOMPONENTS":
                case "SWHIDECOMPONENT":
                case "SWSELCONFIGURATIONS":
                case "SWREPLACE":
                    {
                        componentName = SwxElemementSelector.GetMatchingComponentNameWithInstanceNumberFromPositionSelString(MacroSheetMain.GetInstance().GetActiveModelDoc(), data.ObjectName);
                        break;
                    }
                case "SWCOMMAND":
                    {
                        break;
                    }
                default:
                    {
                        // When no @ is present, IndexOf gives -1, so index is 0 and the whole
                        // object name is returned; for Length@Part-1 the result is Part-1.
                        int index = data.ObjectName.IndexOf("@", System.StringComparison.InvariantCultureIgnoreCase) + 1;
                        componentName = data.ObjectName.Substring(index);

                        break;
                    }
            }

            return componentName;
        }
    }
}
