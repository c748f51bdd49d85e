using TalteVan.MacroSheet;
using TalteVan.MacroSheet.IO;
using TalteVan.My.Resources.Languages;
using NLog;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System;
using System.Linq;

namespace TalteVan.SwxObjectDataGetters
{
    /// <summary>
    /// Turns any selected object that is a Feature into a row named by its selection name, with the
    /// select type enum name as the object type.
    /// </summary>
    public sealed class SwxObjectDataGetterHelper
    {
        private SwxObjectDataGetterHelper()
        {
        }

        #region Functions

        /// <summary>
        /// Gets the data of a look-alike SWX-object.
        /// </summary>
        /// <param name="swxFeature">Input - Selected Object.</param>
        /// <param name="swxSelectionType">SWX Selection type.</param>
        /// <param name="msSelectionType">Selection type name used in the error message.</param>
        /// <returns>Contains data from one macrosheet-row item.</returns>
        public static MacroSheetDataRow GetSwxFeatureData(object swxFeature, swSelectType_e swxSelectionType, string msSelectionType)
        {
            MacroSheetDataRow dataRow = new MacroSheetDataRow();

            Feature feat = swxFeature as Feature;

            if (feat == null)
            {
                // msSelectionType only appears in this error message; the stored type comes from
                // swxSelectionType.
                MacroSheetLog.WriteLogMessage(String.Format(Language.Error_ElementCouldNotBeSelected, msSelectionType), LogLevel.Error);

                return dataRow;
            }

            string objectType = String.Empty;
            dataRow.ObjectName = feat.GetNameForSelection(out objectType);
            // The type is stored as the enum member name, e.g. "swSelMATES", which row consumers
            // compare case-insensitively.
            dataRow.ObjectType = Enum.GetName(typeof(swSelectType_e), (int)swxSelectionType);

            return dataRow;
        }
        #endregion Functions
    }
}
