using System;
using System.Collections.Generic;
using System.Linq;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System.Collections;
using Microsoft.VisualBasic.CompilerServices;

namespace TalteVan.Selection
{
    /// <summary>
    /// Vertegenwoordigt informatie over verschillende selectie informatie verkrijgbaar in SolidWorks.
    /// </summary>
	public sealed class SelectionInfo
	{
        /// <summary>
        /// Deze waarden kunnen worden gebruikt in overeenkomst met de GetSelectInfos, GetSpecificSelectedObjects,
        /// GetSpecificSelectedObjectsStronglyTyped, en GetFirstSelectedObjectStronglyTyped methoden.
        /// </summary>
        [FlagsAttribute]
        public enum GetPropertyFlag : uint
        {
            /// <summary>
            /// Vraagt niets.
            /// </summary>
            None = 0,

            /// <summary>
            /// Vraagt eigenschappen op van het type System.Int32.
            /// </summary>
            Mark = 1,

            /// <summary>
            /// Vraagt eigenschappen op van het type SolidWorks.Interop.swconst.swSelectType_e.
            /// </summary>
            SelectType = 2,

            /// <summary>
            /// Vraagt eigenschappen op van het type System.Object.
            /// </summary>
            Object = 4,

            /// <summary>
            /// Vraagt eigenschappen op van het type SolidWorks.Interop.sldworks.Loop2.
            /// </summary>
            Loop = 8,

            /// <summary>
            /// Vraagt eigenschappen op van het type SolidWorks.Interop.sldworks.Face2.
            /// </summary>
            Face = 16,

            /// <summary>
            /// Vraagt eigenschappen op van het type SolidWorks.Interop.sldworks.Component2.
            /// </summary>
            Component = 32,

            /// <summary>
            /// Vraagt eigenschappen op van het type SolidWorks.Interop.sldworks.View.
            /// </summary>
            DrawingView = 64,

            /// <summary>
            /// Vraagt eigenschappen op van het type System.Double().
            /// </summary>
            SelectionPoint = 128,

            /// <summary>
            /// Vraagt eigenschappen op van het type System.Double().
            /// </summary>
            SelectionPointInSketchSpace = 256,

            /// <summary>
            /// Vraagt eigenschappen op van het type System.Boolean.
            /// </summary>
            IsInEditTarget = 512,

            /// <summary>
            /// Vraagt alle eigenschappen op.
            /// </summary>
            All = 0xffffffff
        }

        /// <summary>
        /// Deze specifieke markeringswaarden worden gebruikt door SolidWorks interne methoden.
        /// Met behulp van deze specifieke waarden, kan de selectie SelectionMgr worden beperkt tot specifieke
        /// selecties. Algemeen, kan elke positieve integerwaarde worden gebruikt.
        /// </summary>
        public enum SpecialMarkValue
        {
            /// <summary>
            /// De Mark idntifies waarvan de selectie onder beschouwing wordt genomen.
            /// </summary>
            AllSelectionsRegardlessOfMarks = -1,

            /// <summary>
            /// De Mark idntifies waarvan de selectie onder beschouwing wordt genomen.
            /// </summary>
            OnlyTheSelectionsWithoutMarks = 0
        }

        /// <summary>
        /// Haalt de index van de huidige instantie op.
        /// </summary>
        /// <returns>De index.</returns>
        public int Index { get; private set; }

        /// <summary>
        /// Haalt uit of zet het object dat momenteel geselecteerd is.
        /// </summary>
        /// <returns>De geselecteerde instantie.</returns>
        public object SelectedObject { get; private set; }

        /// <summary>
        /// Haalt uit of zet een SolidWorks.Interop.sldworks.Loop2 instantie geassocieerd met
        /// de huidige selectie.
        /// </summary>
        /// <returns>De SolidWorks.Interop.sldworks.Loop2 instantie.</returns>
        public Loop2 SelectedLoop { get; private set; }

        /// <summary>
        /// Haalt uit of zet een mark voor de huidige instantie.
        /// </summary>
        /// <returns>De markeringswaarde.</returns>
        public int Mark { get; private set; }

        /// <summary>
        /// Haalt uit of zet de SolidWorks.Interop.sldworks.Component2 instantie geassocieerd met deze instantie.
        /// </summary>
        /// <returns>De SolidWorks.Interop.sldworks.Component2 instantie.</returns>
        public Component2 Component { get; private set; }

        /// <summary>
        /// Haalt uit of zet de SolidWorks.Interop.sldworks.View instantie geassocieerd met deze instantie.
        /// </summary>
        /// <returns>De SolidWorks.Interop.sldworks.View instantie.</returns>
        public View DrawingView { get; private set; }

        /// <summary>
        /// Haalt uit of zet de SolidWorks.Interop.sldworks.Face2 instantie geassocieerd met deze instantie.
        /// </summary>
        /// <returns>De SolidWorks.Interop.sldworks.Face2 instantie.</returns>
        public Face2 Face { get; private set; }

        /// <summary>
        /// Haalt het SolidWorks.Interop.swconst.swSelectType_e dat opgemerkt is zijn voor deze instantie.
        /// </summary>
        /// <returns>Het SolidWorks.Interop.swconst.swSelectType_e.</returns>
        public swSelectType_e TypeOfSelectedObject { get; private set; }

        /// <summary>
        /// Haalt de punten op die door de selectie zijn vastgelegd.
        /// </summary>
        /// <returns>Een reeks waarden die de punten voorstellen.</returns>
        public double[] SelectionPoint { get; private set; }

        /// <summary>
        /// Haalt de punten op die door de selectie zijn vastgelegd.
        /// </summary>
        /// <returns>Een reeks waarden die de punten voorstellen.</returns>
        public double[] SelectionPointInSketchSpace { get; private set; }

        /// <summary>
        /// Haalt uit of het huidig geselecteerde onderdeel het bewerkingsdoel is of niet.
        /// </summary>
        /// <returns>Waar indien het geselecteerde onderdeel het bewerkingsdoel is; anders False.</returns>
        public bool IsInEditTarget { get; private set; }

        /// <summary>
        /// Haalt de typenaam op van het geselecteerde object.
        /// </summary>
        public string TypeNameOfSelectedObject { get; set; }
        /// <summary>
        /// Instances are only created by GetSelectionInfos.
        /// </summary>
        private SelectionInfo()
        {
        }

        /// <summary>
        /// Keert de string representatie van de huidige instantie terug.
        /// </summary>
        /// <returns>De string.</returns>
        public override string ToString()
        {
            // The select type is shown as its number, not its name.
            return "Index: " + Conversions.ToString(Index) + ", SelectType: " + Convert.ToString((int)TypeOfSelectedObject);
        }

        /// <summary>
        /// Haalt de informatie voor alle huidige selecties in het meegeleverde documentvenster op.
        /// </summary>
        /// <param name="modelDoc">Het huidige documentvenster.</param>
        /// <param name="flags">
        /// De waarden die beslissen die eigenschappen van elke selectie wordt terugkeerd als het genummerde
        /// lid van SolidWorks.Interop.swconst.swSelectType_e.
        /// </param>
        /// <returns>
        /// Een lijstinterface van SelectionInfo met de eigenschappen die u hebt gekozen.
        /// Het kan worden gebruikt met LINQ in overeenkomst.
        /// </returns>
        public static IList<SelectionInfo> GetSelectionInfos(IModelDoc2 modelDoc, SelectionInfo.GetPropertyFlag flags)
        {
            // The selection manager of the document is used for every mark.
            if (modelDoc == null)
                throw new ArgumentNullException("modelDoc");

            return GetSelectionInfos(modelDoc.SelectionManager, flags);
        }

        /// <summary>
        /// Haalt de informatie voor alle huidige selecties in het meegeleverde selectie beheerder instantie op.
        /// </summary>
        /// <param name="selectionMgr">De huidige selectie beheerder instantie.</param>
        /// <param name="flags">
        /// De waarden die beslissen die eigenschappen van elke selectie wordt terugkeerd als het genummerde
        /// lid van SolidWorks.Interop.swconst.swSelectType_e.
        /// </param>
        /// <returns>
        /// Een lijstinterface van SelectionInfo met de eigenschappen die u hebt gekozen.
        /// Het kan worden gebruikt met LINQ in overeenkomst.
        /// </returns>
        public static IList<SelectionInfo> GetSelectionInfos(SelectionMgr selectionMgr, SelectionInfo.GetPropertyFlag flags)
        {
            // The default mark -1 counts every selection, whatever its mark.
            return GetSelectionInfos(selectionMgr, SelectionInfo.SpecialMarkValue.AllSelectionsRegardlessOfMarks, flags);
        }

        /// <summary>
        /// Haalt de informatie voor alle huidige selecties in het meegeleverde selectie beheerder instantie op.
        /// </summary>
        /// <param name="selectionMgr">De huidige selectie beheerder instantie.</param>
        /// <param name="specialMarkValue">
        /// De SpecialMarkValue enumeratiewaarde die de zaken met de mark control in SolidWorks werkt
        /// beslist wat selecties in het SelectionMgr moeten worden berkening tegen.
        /// </param>
        /// <param name="flags">
        /// De waarden die beslissen die eigenschappen van elke selectie wordt terugkeerd als het genummerde
        /// lid van SolidWorks.Interop.swconst.swSelectType_e.
        /// </param>
        /// <returns>
        /// Een lijstinterface van SelectionInfo met de eigenschappen die u hebt gekozen.
        /// Het kan worden gebruikt met LINQ in overeenkomst.
        /// </returns>
        public static IList<SelectionInfo> GetSelectionInfos(SelectionMgr selectionMgr, SelectionInfo.SpecialMarkValue specialMarkValue, SelectionInfo.GetPropertyFlag flags)
        {
            return GetSelectionInfos(selectionMgr, (int)specialMarkValue, flags);
        }

        /// <summary>
        /// Haalt de informatie voor alle huidige selecties in het meegeleverde selectie beheerder instantie op.
        /// </summary>
        /// <param name="selectionMgr">De huidige selectie beheerder instantie.</param>
        /// <param name="mark">
        /// De markering met welke de resultaten moeten worden beperkt. A mark is een opgemerkt geheel
        /// getal die gebruikt wordt om meerdere of aangepaste selecties te onderscheiden.
        /// </param>
        /// <param name="flags">
        /// De waarden die beslissen die eigenschappen van elke selectie wordt terugkeerd als het genummerde
        /// lid van SolidWorks.Interop.swconst.swSelectType_e.
        /// </param>
        /// <returns>
        /// Een lijstinterface van SelectionInfo met de eigenschappen die u hebt gekozen.
        /// Het kan worden gebruikt met LINQ in overeenkomst.
        /// </returns>
        public static IList<SelectionInfo> GetSelectionInfos(SelectionMgr selectionMgr, int mark, SelectionInfo.GetPropertyFlag flags)
        {
            int num;
            if (selectionMgr == null)
                throw new ArgumentNullException("selectionMgr");

            var selectionInfos = new List<SelectionInfo>();
            // The count and all lookups below use the same mark, so the indexes refer to the same
            // filtered set.
            num = selectionMgr.GetSelectedObjectCount2(mark);

            // Selection indexes are 1-based, running from 1 to num inclusive. When num is 0 the
            // result is an empty list.
            for (int i = 1, loopTo = num; i <= loopTo; i++)
            {
                var inst = new SelectionInfo();
                inst.Index = i;
                var info = inst;
                // The object must be read before the component, because the component falls back
                // to it.
                if (FlagIsOn(flags, GetPropertyFlag.Object))
                    info.SelectedObject = selectionMgr.GetSelectedObject6(i, mark);
                if (FlagIsOn(flags, GetPropertyFlag.Loop))
                    info.SelectedLoop = selectionMgr.GetSelectedObjectLoop2(i, mark);
                if (FlagIsOn(flags, GetPropertyFlag.Mark))
                    info.Mark = selectionMgr.GetSelectedObjectMark(i);
                if (FlagIsOn(flags, GetPropertyFlag.Component))
                {
                    // If no component is returned, the selected object itself is used when it is a
                    // Component2. This only works if the Object flag was also set.
                    info.Component = selectionMgr.GetSelectedObjectsComponent3(i, mark);
                    if (info.Component == null)
                        info.Component = info.SelectedObject as Component2;
                }
                if (FlagIsOn(flags, GetPropertyFlag.DrawingView))
                    info.DrawingView = selectionMgr.GetSelectedObjectsDrawingView2(i, mark);
                if (FlagIsOn(flags, GetPropertyFlag.Face))
                    info.Face = selectionMgr.GetSelectedObjectsFace(i, mark);
                if (FlagIsOn(flags, GetPropertyFlag.SelectType))
                {
                    info.TypeOfSelectedObject = (swSelectType_e)selectionMgr.GetSelectedObjectType3(i, mark);
                    // The name is null when the value is not a named member of swSelectType_e.
                    info.TypeNameOfSelectedObject = Enum.GetName(typeof(swSelectType_e), info.TypeOfSelectedObject);
                }
                if (FlagIsOn(flags, GetPropertyFlag.SelectionPoint))
                    info.SelectionPoint = (double[])selectionMgr.GetSelectionPoint2(i, mark);
                if (FlagIsOn(flags, GetPropertyFlag.SelectionPointInSketchSpace))
                    info.SelectionPointInSketchSpace = (double[])selectionMgr.GetSelectionPointInSketchSpace2(i, mark);
                if (FlagIsOn(flags, GetPropertyFlag.IsInEditTarget))
                    info.IsInEditTarget = selectionMgr.IsInEditTarget2(i, mark);
                // Properties whose flags were not requested keep their default values: null, 0 or
                // false.
                selectionInfos.Add(info);
            }

            // Callers get a read-only view and cannot add or remove entries.
            return selectionInfos.AsReadOnly();
        }

        private static bool FlagIsOn(GetPropertyFlag flags, GetPropertyFlag flag)
        {
            // This is true when any bit of flag is set in flags. For a single-bit flag that is the
            // same as the bit being set.
            return (flags & flag) == 0 ? false : true;
        }

        /// <summary>
        /// Returns only the selections whose object is a T. flags must include Object, or the list
        /// is always empty.
        /// </summary>
        internal static List<T> GetSpecificSelectedObjectsStronglyTyped<T>(IModelDoc2 modelDoc, GetPropertyFlag flags) where T : class
        {
            IList<SelectionInfo> infosModelDoc = SelectionInfo.GetSelectionInfos(modelDoc, flags);
            return infosModelDoc.Where(info => info.SelectedObject as T != null).Select(info => (T)info.SelectedObject).ToList();
        }
       
       
        internal static T GetFirstSelectedObjectStronglyTyped<T>(IModelDoc2 modelDoc, GetPropertyFlag flags) where T : class
        {
            IList<SelectionInfo> infosModelDoc = SelectionInfo.GetSelectionInfos(modelDoc, flags);
            // This throws when nothing is selected. It returns null when the first object is not a
            // T or Object was not requested.
            T tempInfo = infosModelDoc[0].SelectedObject as T;
            return tempInfo;
        }
    }
}
