using System;
using System.IO;
using System.Collections.Generic;

using SolidWorks.Interop.sldworks;

using Microsoft.VisualBasic;

using NLog;

using TalteVan.MacroSheet;

using TalteVan.My.Resources.Languages;

namespace TalteVan.SwxCommon
{
    /// <summary>
    /// Ermittelt, ob für ein Komponentendokument ein anderer Dateiname gesetzt wurde, als
    /// der in der das Dokument öffnenden Komponente angegebenem.
    /// </summary>
    public abstract class ChangedComponentsGetter
    {
        #region Properties

        /// <summary>
        ///     Das Dictionary mit den geänderten Komponentennamen.
        /// </summary>
        private static readonly Dictionary<string, string> ChangedNamesDictionary = new Dictionary<string, string>();

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Schützt den Konstruktor vor direkter Instanzierung.
        /// </summary>
        protected ChangedComponentsGetter()
        {
        }

        #endregion

        #region Other Methods

        /// <summary>
        ///     Liefert ein Dictionary mit den Komponentenkomponenten, wo der Dateiname der einen 
        ///     Komponente vom Dateinamen aus der Komponente, welche das Dokument öffnet, differiert.
        ///     
        ///     Key: Dateiname aus dem Datei- und Ordnerbaum.
        ///     Value: Dateiname im CustomProperty vom Dokument.
        ///     
        ///    Damit das funktioniert muss das Blatt auch im spez. Reiter per Schreiberlaubnis im CustomProperty 
        ///    eingetragen worden sein.
        /// </summary>
        /// <returns>Das Dictionary mit den geänderten Komponentennamen.</returns>
        internal static Dictionary<string, string> GetChangedComponentNames()
        {
            //Setze das vorherige Dictionary zurück.
            ChangedNamesDictionary.Clear();

            //Beginne an der obersten Ebene
            string configName;
            string changedName;
            string docName;
            // The root component represents the open document itself, and its Name2 is compared
            // with the stored name.
            var swTopLevelComp = MacroSheetMain.GetInstance().GetActiveModelDoc().ConfigurationManager.ActiveConfiguration.GetRootComponent3(true);
            configName = "";
            changedName = "";
            docName = swTopLevelComp.Name2;

            //Prüfe zuerst dei TLC Komponente
            MacroSheetMain.GetInstance().GetActiveCustomPropMan().Get4("DPSMS_COMPNAME", false, out configName, out changedName);

            // Case-sensitive comparison; a missing property read as empty also counts as
            // differing, which gives an empty key, while a null read adds nothing.
            if (changedName != null && string.Compare(docName, changedName, false) != 0)
            {
                // Key is the stored name and value the actual name, the reverse of the variable
                // order.
                ChangedNamesDictionary.Add(changedName, docName);
            }
            //Suche dann rest der Komponenten
            return GetChangendChildComponentNames(swTopLevelComp);
        }

        /// <summary>
        ///     Liefert rekursiv ein Dictionary mit den Komponenten aus der Baugruppe, bei welchen die Namen
        ///     differieren.
        /// </summary>
        /// <param name="swComp">Die aktuelle Baugruppenkomponente</param>
        /// <returns>
        ///     Plausibilisiertes Dictionary:
        ///     
        ///     Key: Dateiname aus dem Datei- und Ordnerbaum.
        ///     Value: Dateiname im CustomProperty vom Dokument.
        ///     
        ///    Damit das funktioniert muss das Blatt auch im spez. Reiter per Schreiberlaubnis im CustomProperty 
        ///    eingetragen worden sein.
        /// </returns>
        private static Dictionary<string, string> GetChangendChildComponentNames(Component2 swComp)
        {
            //Initialisiere Hilfsvariablen
            string configName;
            string changedName;
            Component2 swChildComp;
            //Bestimme ggf. die Kind-Komponenten
            var swChildrenComponents = (object[]) swComp.GetChildren();
            if (swChildrenComponents == null)
            { //Dann ist die Baugruppe am untersten Level, fertig!
                // The shared static dictionary is returned, so every recursion level fills the
                // same instance.
                return ChangedNamesDictionary;
            }
            configName = "";
            changedName = "";
            //Iteriere über die Kindkomponenten und prüfe die CustomProperty der Komponenten des Schlüsselblattes.
            for (var i = 0; i <= Information.UBound(swChildrenComponents, 1); i ++)
            {
                swChildComp = (Component2) swChildrenComponents[i];
                //Kompo nicht verwandt oder unterdrückt, dann gilt: Weiter geht's
                var swDoc = (ModelDoc2) swChildComp.GetModelDoc2();
                // Suppressed or unloaded components have no model document and are skipped
                // together with their subtree.
                if (swDoc == null)
                {
                    continue;
                }
                var filNam = Path.GetFileNameWithoutExtension(swDoc.GetPathName());
                //Schlüsselblatt ermitteln
                var swCustPropMgr = swDoc.Extension.get_CustomPropertyManager("");
                // The empty configuration name reads the document-wide custom property, not a
                // per-configuration one.
                swCustPropMgr.Get4("DPSMS_COMPNAME", false, out configName, out changedName);
                changedName = Strings.Trim(changedName) ;
                if (changedName.Length == 0)
                {
                    //keine Informationen gefunden, dann war die Komponente nicht vorher bearbeitet worden.
                    MacroSheetLog.WriteLogMessage(string .Format( Language.Error_ComponentDoesntContainProperty, filNam, "DPSMS_COMPNAME"), LogLevel.Error, 0, null);
                    // A component without the property is logged and its children are not
                    // searched.
                    continue;
                }                
                // The ContainsKey check keeps repeated instances of the same part from throwing on
                // a duplicate key; the first occurrence wins.
                if ((string.Compare(filNam, changedName, false) != 0)
                && !ChangedNamesDictionary.ContainsKey(changedName))
                { //gültiger Fall. Zum plausibilisierten Dictionary hinzufügen
                    ChangedNamesDictionary.Add(changedName, filNam);
                }
                //Suche dann rest der Komponenten
                GetChangendChildComponentNames(swChildComp);
            }
            return ChangedNamesDictionary;
        }
        #endregion
    }
}
