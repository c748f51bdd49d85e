/*
 * Rewrites the object names stored in macro sheet rows so that assembly macros point at renamed
 * documents. RefreshSelectionString chooses a parsing rule from the row's upper-cased ObjectType,
 * writes the result back into the row's ObjectName and also returns it. Component-style names go
 * through RefreshComponentString and dimension names through RefreshDimensionString. Both helpers
 * compare names with the dictionary keys ignoring case and substitute the mapped value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TalteVan.SwxCommon;
using TalteVan.MacroSheet.IO;
using SpreadsheetGear;
using TalteVan;
using TalteVan.MacroSheet.Enums;
using Microsoft.VisualBasic;
using System.Windows.Forms;
using TalteVan.My.Resources.Languages;

namespace TalteVan.Selection.Refresher
{
    /// <summary>
    /// Dit hulpprogramma probeert interne SelectionStrings van bestaande macro's bij te werken zodat
    /// de macro's met hernoemde documenten kunnen worden gecallibreerd.
    /// </summary>
    internal sealed class AssemblySelectionStringRefresher : SelectionStringRefresherBase
    {
        /// <summary>
        /// Splits a '/'-separated path into name, suffix and owner tokens for each segment, renames
        /// whole tokens that equal a key, and joins the tokens again; a string without '@' is
        /// treated as a file name instead.
        /// </summary>
        protected override string RefreshComponentString(string oldSelectionString, Dictionary<string, string> changedNamesDictionary)
        {
            string selectionString = null;
            if (oldSelectionString.Contains("@"))
            {
                var components = new List<string>();
                var buildString = new List<string>();

                components.AddRange(oldSelectionString.Split('/'));

                for (int i = 0; i < components.Count; i++)
                {
                    // endlight is the position just past the last '@'. It is 0 for a segment
                    // without '@', which leaves selectionSubString empty, so that segment is
                    // skipped below.
                    int endlight = components[i].LastIndexOf("@", StringComparison.CurrentCultureIgnoreCase) + 1;
                    string selectionSubString = components[i].Substring(0, endlight);
                    // The last '-' before the '@' separates the document name from its instance
                    // suffix; in "Bracket-1@Assy1" it sits at 7.
                    int edmFixSuffixIndex = selectionSubString.LastIndexOf("-", StringComparison.CurrentCultureIgnoreCase);

                    string documentName;

                    // A segment starting with '*' keeps all its text up to and including the '@'
                    // as documentName, so edmFixValue becomes empty.
                    if (selectionSubString.StartsWith("*")) {
                        edmFixSuffixIndex = selectionSubString.Length;
                    } else if (edmFixSuffixIndex < 0) {
                        // Segments with neither a '-' nor a leading '*' are not added and do not
                        // appear in the rebuilt string.
                        continue;
                    }

                    documentName = selectionSubString.Substring(0, edmFixSuffixIndex);

                    string restOfTheString = components[i].Substring(endlight);
                    // Trace for "Bracket-1@Assy1": documentName "Bracket", edmFixValue =
                    // Substring(7, 3) = "-1@", restOfTheString "Assy1".
                    string edmFixValue = components[i].Substring(edmFixSuffixIndex, endlight - edmFixSuffixIndex);
                    if (i > 0)
                        buildString.Add("/");
                    buildString.Add(documentName);
                    buildString.Add(edmFixValue);
                    buildString.Add(restOfTheString);
                }

                // Only whole tokens equal to a key, ignoring case, are replaced. With
                // Bracket→Plate the trace becomes "Plate-1@Assy1", and an owner name after the '@'
                // can be renamed the same way. Entries are applied one after another, so a later
                // key can match a value written by an earlier entry.
                foreach (var entry in changedNamesDictionary)
                {
                    for (int i = 0; i < buildString.Count; i++)
                    {
                        if (string.Compare(buildString[i], entry.Key, true) == 0)
                            buildString[i] = entry.Value;
                    }
                }

                selectionString = String.Join("", buildString.ToArray());
            }
            else
            {
                // Without '@' the string is read as a file name. Only the bare name, without
                // folder or extension, is compared, and the first matching key wins: "Bolt.SLDPRT"
                // with Bolt→Screw becomes "Screw.SLDPRT".
                string selectionSubString = Path.GetFileNameWithoutExtension(oldSelectionString);
                string extension = Path.GetExtension(oldSelectionString);
                foreach (var pair in changedNamesDictionary)
                {
                    if (string.Compare(selectionSubString, pair.Key, true) == 0)
                    {
                        selectionSubString = pair.Value;
                        break;
                    }
                }

                selectionString = selectionSubString + extension;
            }

            return selectionString;
        }

        /// <summary>
        /// Keeps everything up to the last '@' unchanged and renames the part name after it. The
        /// part name is the text before the last '.', or the whole remainder if there is no '.'.
        /// </summary>
        protected override string RefreshDimensionString(string oldSelectionString, Dictionary<string, string> changedNamesDictionary)
        {
            int indexOfType = oldSelectionString.LastIndexOf("@", StringComparison.CurrentCultureIgnoreCase) + 1;
            string dimensionTypeString = oldSelectionString.Substring(0, indexOfType);
            string resString = oldSelectionString.Substring(indexOfType);

            int indexOfPoint = resString.LastIndexOf(".", StringComparison.CurrentCultureIgnoreCase) + 1;
            string partName = indexOfPoint > 0 ? resString.Substring(0, indexOfPoint - 1) : resString;
            string newName = partName;

            foreach (var entry in changedNamesDictionary)
            {
                // A part name that already equals some new name ends the search unchanged, so it
                // is not renamed again even if another entry has it as a key.
                if (string.Compare(entry.Value, partName, true) == 0) // also newName
                {
                    newName = entry.Value;
                    break;
                }
                else if (string.Compare(entry.Key, partName, true) == 0) // also old name
                {
                    newName = entry.Value;
                    break;
                }
            }

            // Replace is case-sensitive and replaces every occurrence in resString, including any
            // occurrence after the '.'.
            resString = resString.Replace(partName, newName);
            return (dimensionTypeString + resString);
        }

        /// <summary>
        /// Chooses the rewrite from the upper-cased ObjectType; types not listed leave ObjectName
        /// untouched. The row is modified in place as well as returned.
        /// </summary>
        protected override string RefreshSelectionString(MacroSheetDataRow oldMacroSheetDataRow, Dictionary<string, string> changedNamesDictionary)
        {
            string old = oldMacroSheetDataRow.ObjectName;
            switch (oldMacroSheetDataRow.ObjectType.ToUpper())
            {
                case "SWSELPROPERTY":
                case "SWSELSKETCH":
                case "SWSELSKETCHES":
                case "FTRFOLDER":
                case "SWLIBPOSFOLDER":
                case "SWSELFTRFOLDER":
                case "SWSELBODYFEATURE":
                case "SWSELBODYFEATURES":
                    {
                        // The text up to and including the first '@' ("Sketch1@" in
                        // "Sketch1@Bracket-1@Assy1") is kept as the prefix, and only the rest is
                        // rewritten. Without '@' the index is 0, the prefix is empty and the whole
                        // name is rewritten.
                        int edmFabricatorStartFromIndex = oldMacroSheetDataRow.ObjectName.IndexOf("@", StringComparison.CurrentCultureIgnoreCase) + 1;
                        string prefix = oldMacroSheetDataRow.ObjectName.Substring(0, edmFabricatorStartFromIndex);
                        string edmFixStr = oldMacroSheetDataRow.ObjectName.Substring(edmFabricatorStartFromIndex);
                        oldMacroSheetDataRow.ObjectName = RefreshComponentString(edmFixStr, changedNamesDictionary);
                        oldMacroSheetDataRow.ObjectName = prefix + oldMacroSheetDataRow.ObjectName;
                        break;
                    }
                case "SWSELCOMPONENTS":
                case "SWHIDECOMPONENT":
                case "SWSELCONFIGURATIONS":
                case "SWREPLACE":
                    {
                        oldMacroSheetDataRow.ObjectName = RefreshComponentString(oldMacroSheetDataRow.ObjectName, changedNamesDictionary);
                        break;
                    }
                case "SWSELDIMENSIONS":
                case "SWREADDIMENSIONS":
                    {
                        oldMacroSheetDataRow.ObjectName = RefreshDimensionString(oldMacroSheetDataRow.ObjectName, changedNamesDictionary);
                        break;
                    }
            }

            // Hands back the original string instance when the text did not change.
            if (string.CompareOrdinal(old, oldMacroSheetDataRow.ObjectName) == 0)
                return old;
            else
                return oldMacroSheetDataRow.ObjectName;
        }
    }
}
