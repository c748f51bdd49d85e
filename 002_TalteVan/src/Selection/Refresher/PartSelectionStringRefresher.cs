/*
 * Rewrites object names in macro sheet rows after documents were renamed, for part macros, using
 * the same token parsing as AssemblySelectionStringRefresher but for fewer object types.
 * RefreshSelectionString chooses a rule from the upper-cased ObjectType, stores the result in the
 * row's ObjectName and returns it. Unlike the assembly class, segments starting with '*' get no
 * special handling. Dimension names without a '.' are returned unchanged. Prefixed names without
 * '@' are restored to their old value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TalteVan.SwxCommon;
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
    internal sealed class PartSelectionStringRefresher : SelectionStringRefresherBase
    {
        /// <summary>
        /// Breaks a '/'-separated name into name, suffix and owner tokens for each segment, swaps
        /// whole tokens that match a key ignoring case, then concatenates the tokens again; strings
        /// without '@' go to the file-name branch.
        /// </summary>
        protected override string RefreshComponentString(string oldSelectionString, Dictionary<string, string> changedNamesDictionary)
        {
            string selectionString = null;
            if (oldSelectionString.Contains("@"))
            {
                var components = new List<string>();
                var buildString = new List<string>();
                components.AddRange(oldSelectionString.Split('/'));
                for (int i = 0, loopTo = components.Count - 1; i <= loopTo; i++)
                {
                    // One past the last '@'. For a segment without '@' it is 0, leaving an empty
                    // selectionSubString that has no '-' and is dropped.
                    int endlight = components[i].LastIndexOf("@", StringComparison.CurrentCultureIgnoreCase) + 1;
                    string selectionSubString = components[i].Substring(0, endlight);
                    int edmFixSuffixIndex = selectionSubString.LastIndexOf("-", StringComparison.CurrentCultureIgnoreCase);

                    // Each kept segment must have a '-' before its last '@'. Other segments,
                    // including names starting with '*', are left out of the result.
                    if (edmFixSuffixIndex < 0)
                        continue;

                    string documentName = selectionSubString.Substring(0, edmFixSuffixIndex);
                    string restOfTheString = components[i].Substring(endlight);
                    // For "Pin-2@Hinge": documentName "Pin", edmFixValue "-2@" (from index 3,
                    // length 3), restOfTheString "Hinge".
                    string edmFixValue = components[i].Substring(edmFixSuffixIndex, endlight - edmFixSuffixIndex);
                    if (i > 0)
                        buildString.Add("/");
                    buildString.Add(documentName);
                    buildString.Add(edmFixValue);
                    buildString.Add(restOfTheString);
                }

                // Matching is on whole tokens, so Pin→Rod yields "Rod-2@Hinge", while a key that
                // is only part of a token, such as "Pi", changes nothing.
                foreach (var entry in changedNamesDictionary)
                {
                    for (int i = 0, loopTo1 = buildString.Count - 1; i <= loopTo1; i++)
                    {
                        if (string.Compare(buildString[i], entry.Key, true) == 0)
                            buildString[i] = entry.Value;
                    }
                }

                selectionString = string.Join("", buildString.ToArray());
            }
            else
            {
                // GetFileNameWithoutExtension discards folder parts. The first key equal to the
                // bare name replaces it, and the original extension is appended.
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
        /// Renames the part name that follows the last '@' and keeps the dimension and feature
        /// names before it.
        /// </summary>
        protected override string RefreshDimensionString(string oldSelectionString, Dictionary<string, string> changedNamesDictionary)
        {
            int indexOfType = oldSelectionString.LastIndexOf("@", StringComparison.CurrentCultureIgnoreCase) + 1;
            string dimensionTypeString = oldSelectionString.Substring(0, indexOfType);
            string resString = oldSelectionString.Substring(indexOfType);

            int indexOfPoint = resString.LastIndexOf(".", StringComparison.CurrentCultureIgnoreCase) + 1;
            // Without a '.' after the last '@' there is no part name to isolate, so the input is
            // returned as is.
            if (indexOfPoint == 0)
                return oldSelectionString;
            string partName = resString.Substring(0, indexOfPoint - 1);
            string newName = partName;

            foreach (var entry in changedNamesDictionary)
            {
                // Values are checked first, so the search stops at a name that is already a new
                // name and no later key maps it again.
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

            resString = resString.Replace(partName, newName);
            return (dimensionTypeString + resString);
        }

        /// <summary>
        /// The upper-cased ObjectType decides the rewrite; unlisted types keep their ObjectName.
        /// The row's ObjectName is overwritten as a side effect.
        /// </summary>
        protected override string RefreshSelectionString(MacroSheet.IO.MacroSheetDataRow oldMacroSheetDataRow, Dictionary<string, string> changedNamesDictionary)
        {
            string old = oldMacroSheetDataRow.ObjectName;
            switch (oldMacroSheetDataRow.ObjectType.ToUpper()) {
                case "SWSELPROPERTY":
                case "SWSELSKETCH":
                case "SWSELBODYFEATURE":
                case "FTRFOLDER":
                    {

                        // Only the text after the first '@' is passed on, such as
                        // "Bracket-1@Assy1" from "Sketch1@Bracket-1@Assy1".
                        int edmFabricatorStartFromIndex = oldMacroSheetDataRow.ObjectName.IndexOf("@", StringComparison.CurrentCultureIgnoreCase) + 1;
                        string edmFixStr = oldMacroSheetDataRow.ObjectName.Substring(edmFabricatorStartFromIndex);
                        oldMacroSheetDataRow.ObjectName = RefreshComponentString(edmFixStr, changedNamesDictionary);

                        // old.Split('@')[0] is the text before the first '@', so the rebuilt name
                        // keeps the original feature prefix.
                        if (old.Contains("@"))
                        {
                            oldMacroSheetDataRow.ObjectName = old.Split('@')[0] + "@" + oldMacroSheetDataRow.ObjectName;

                        }
                        else
                        {
                            // Without '@' the index above was 0 and the whole name was rewritten.
                            // That result is discarded here and the old name restored.
                            oldMacroSheetDataRow.ObjectName = old;
                        }
                        break;
                    }
                case "SWSELCOMPONENTS":
                case "SWSELCONFIGURATIONS":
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

            // Returns the old instance when the text is unchanged, otherwise the rewritten name.
            if (string.CompareOrdinal(old, oldMacroSheetDataRow.ObjectName) == 0)
                return old;
            else
                return oldMacroSheetDataRow.ObjectName;
        }
    }
}
