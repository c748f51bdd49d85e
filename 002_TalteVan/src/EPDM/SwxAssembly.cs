/*
 * Builds a flat, parent-linked list of exchange entries for the components of the active
 * SolidWorks assembly, then carries out the chosen actions. GetDialogData walks the component tree
 * depth-first from the root and gives each distinct file name one entry. That entry's identifier
 * is read from a custom property or computed as a fingerprint, then looked up in the vault to
 * choose no change, exchange with the vault file, or save-as under a new name. The list is exposed
 * for binding, UpdateExchangeDataDirectories can retarget directories, and ProcessExchanges then
 * saves or replaces components in list order.
 */
namespace TalteVan.EPDM
{
    using SOLROTIA.FrameWork.SolidWorks;
    using TalteVan.EPDM.Forms.InformationViewer;
    using TalteVan.Forms;
    using TalteVan.MacroSheet;
    using TalteVan.My.Resources.Languages;
    using TalteVan.SwxCommon;
    using EdmLib;
    using Microsoft.VisualBasic;
    using Microsoft.VisualBasic.CompilerServices;
    using SolidWorks.Interop.sldworks;
    using SolidWorks.Interop.swconst;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    internal class SwxAssembly
    {
        /// <summary>
        /// Supplies proposed save-as names and the serial generator name that SaveComponent passes
        /// to the vault.
        /// </summary>
        private readonly EpdmFilenames _epdmFilenames;
        /// <summary>
        /// Taken from the vault object, so the vault must implement the serial number interface;
        /// used only when a proposed name contains "Generator&lt;".
        /// </summary>
        private readonly IEdmSerNoGen6 _serialGenerator;
        /// <summary>
        /// Holds the component tree as a flat list in pre-order: each entry points to its parent
        /// through the parent's Id, and the root entry has no parent.
        /// </summary>
        private readonly BindingList<EpdmExchangeData> _exchangeDataList;
        /// <summary>
        /// Shared traversal state: TraverseComponents points it at the child being examined before
        /// SetSaveAsData reads its path and passes it to the filename helpers.
        /// </summary>
        private ModelDoc2 _activeChildModelDoc;
        private readonly bool _debugMode;

        [field: AccessedThroughProperty("_frmProgress")]
        private FormProgress _frmProgress { get; set; }

        public bool DebugMode
        {
            get
            {
                return _debugMode;
            }
        }

        public BindingList<EpdmExchangeData> ExchangeDataList
        {
            get
            {
                return _exchangeDataList;
            }
        }

        internal SwxAssembly(bool debugMode)
        {
            _epdmFilenames = new EpdmFilenames();
            _serialGenerator = EpdmPartExchanger.EpdmVault;
            // Starts empty, so GetDialogData fills it; calling GetDialogData again appends a
            // second tree to the same list.
            _exchangeDataList = new BindingList<EpdmExchangeData>();
            _debugMode = debugMode;
        }

        internal void GetDialogData()
        {
            FileInfo fileInfo2;
            EpdmExchangeData data;
            // The progress form lives only for the duration of this method; SetProgressText does
            // nothing outside it.
            _frmProgress = new FormProgress();
            _frmProgress.Show();
            SetProgressText("Start");
            _activeChildModelDoc = MacroSheetMain.GetInstance().GetActiveModelDoc();
            // The root component of the active configuration is the starting point of the
            // recursive walk.
            Component2 rootComponent = _activeChildModelDoc.ConfigurationManager.ActiveConfiguration.GetRootComponent3(true);
            var processedAssemblyComponents = new List<string>();
            fileInfo2 = new FileInfo(_activeChildModelDoc.GetPathName());
            data = new EpdmExchangeData();
            data.FileExtension = fileInfo2.Extension;
            data.ComponentName = fileInfo2.Name;
            data.ComponentDirectory = fileInfo2.DirectoryName;
            data.Uiid = SwxCustomProperties.GetPropertyValueFromModel(_activeChildModelDoc, MacroSheetMain.GetInstance().Settings.GlobalSettings.UiidPropName);
            data.Action = "keine Aktion <- Wurzelkomponente";
            data.ActionIndex = ExchangeAction.NoChanges;
            data.ActionPossible = ExchangeAction.NoChanges;
            // The root is added first with a null parent so that its Id exists before any child
            // entry refers to it.
            AddExchangeData(data, null);
            // Seeding the seen-names list with the root file name makes a child with the same file
            // name as the root be skipped.
            processedAssemblyComponents.Add(fileInfo2.Name);
            TraverseComponents(rootComponent, processedAssemblyComponents, data, ExchangeAction.NoChanges);
            _frmProgress.Close();
            _frmProgress.Dispose();
        }

        /// <summary>
        /// Refresh forces a redraw because the traversal runs in one go without returning to the
        /// message loop.
        /// </summary>
        private void SetProgressText(string text)
        {
            if (_frmProgress != null)
            {
                _frmProgress.InfoText = text;
                _frmProgress.Refresh();
            }
        }

        /// <summary>
        /// Depth-first walk that adds one entry per not-yet-seen file name and then recurses into
        /// that component's children with the new entry as parent.
        /// </summary>
        private void TraverseComponents(Component2 swComponent, List<string> assemblyComponents, EpdmExchangeData parent, ExchangeAction parentAction)
        {
            object expression = swComponent.GetChildren();
            // UBound gives the last index, so an empty child array (upper bound -1) skips the
            // loop.
            int num2 = Information.UBound((Array)expression, 1);
            int i = 0;
            while (i <= num2)
            {
                Component2 objectValue = (Component2)RuntimeHelpers.GetObjectValue(NewLateBinding.LateIndexGet(RuntimeHelpers.GetObjectValue(expression), new object[] { i }, null));
                _activeChildModelDoc = (ModelDoc2)objectValue.GetModelDoc2();
                checked { ++i; }
                // Components without a loaded model document are skipped, and their children are
                // not visited either.
                if (_activeChildModelDoc == null)
                {
                    continue;
                }
                FileInfo fileInfo2 = new FileInfo(_activeChildModelDoc.GetPathName());
                SetProgressText(fileInfo2.Name);
                EpdmExchangeData data = new EpdmExchangeData
                {
                    FileExtension = fileInfo2.Extension,
                    ComponentName = fileInfo2.Name,
                    ComponentDirectory = fileInfo2.DirectoryName
                };
                bool flag = false;
                // Duplicates are detected by file name alone, not full path; a repeated name is
                // skipped together with its whole subtree, so each file appears once in the list.
                if (assemblyComponents.Contains(fileInfo2.Name))
                {
                    flag = true;
                }
                else
                {
                    assemblyComponents.Add(fileInfo2.Name);
                }
                if (flag)
                {
                    continue;
                }
                data.SelectionString = objectValue.GetSelectByIDString();
                // With fingerprinting on, only part documents get an identifier, which is also
                // written back into the model's identifier property; with it off, the stored
                // property value is used for every document type.
                if (MacroSheetMain.GetInstance().Settings.GlobalSettings.UseFingerprint)
                {
                    if (_activeChildModelDoc.GetType() == (int)swDocumentTypes_e.swDocPART)
                    {
                        data.Uiid = GetFingerprint(_activeChildModelDoc);
                        SwxCustomProperties.WriteProperty(_activeChildModelDoc, MacroSheetMain.GetInstance().Settings.GlobalSettings.UiidPropName, data.Uiid);
                    }
                }
                else
                {
                    data.Uiid = SwxCustomProperties.GetPropertyValueFromModel(_activeChildModelDoc, MacroSheetMain.GetInstance().Settings.GlobalSettings.UiidPropName);
                }
                // An empty identifier means no vault search; such entries are marked as having no
                // identifier but their children are still walked.
                if (data.Uiid.Length > 0)
                {
                    IEdmSearchResult5 epdmData = EpdmPartExchanger.SearchInVault(data.Uiid, MacroSheetMain.GetInstance().Settings.GlobalSettings.UiidEpdmName);
                    if (epdmData != null)
                    {
                        // The vault hit decides between no change and exchange; a miss proposes a
                        // save-as under a newly generated name.
                        EpdmResultFound(data, fileInfo2, epdmData, (int)parentAction);
                    }
                    else
                    {
                        SetSaveAsData(data);
                    }
                }
                else
                {
                    data.Action = Language.Action_FileHasNoUiid;
                    data.ActionIndex = ExchangeAction.NoUiid;
                }
                // The entry is added before recursing so children can reference its Id, and its
                // ActionIndex is handed down as the children's parentAction.
                AddExchangeData(data, parent);
                TraverseComponents(objectValue, assemblyComponents, data, data.ActionIndex);
            }
        }

        private void AddExchangeData(EpdmExchangeData data, EpdmExchangeData parent)
        {
            // A fresh GUID is used as Id, so entries stay distinct even when file names repeat
            // across separate GetDialogData calls.
            data.Id = Guid.NewGuid().ToString();
            if (parent != null)
            {
                data.Parent = parent.Id;
            }
            ExchangeDataList.Add(data);
        }

        /// <summary>
        /// Ermittelt den Fingerprint-Wert der STEP-Datei
        /// Da die swCommon-Assemblies mit der Version 4.0 kompiliert wurden, liegt bei einem Einsatz
        /// in Solidworks2018 und neuer eine Inkompatibilität vor.
        /// Um das Problem zu umgehen wird die GetFingerprintFrameworkCall zwischen dem An- und Abmelden des AssemblyResolve-Events gekapselt
        /// </summary>
        /// <param name="swModel"></param>
        /// <returns>Fingerprint</returns>
        private string GetFingerprint(ModelDoc2 swModel)
        {
            string fingerprint;
            // The resolve handler is attached only around the fingerprint call so that it affects
            // only assembly loads triggered by that call.
            AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
            fingerprint = GetFingerprintFrameworkCall(swModel);
            AppDomain.CurrentDomain.AssemblyResolve -= OnAssemblyResolve;
            return fingerprint;
        }

        /// <summary>
        /// Berechnet den Fingerprint über den FingerprintCalculator
        /// AppDomain.CurrentDomain.AssemblyResolve nötigt zudem die Solidworks-Kompatible Version der Assemblies zu laden 
        /// </summary>
        /// <param name="swModel"></param>
        /// <returns>Fingerprint</returns>
        private string GetFingerprintFrameworkCall(ModelDoc2 swModel)
        {
            // Kept in its own method so that the types it uses are resolved when this method is
            // entered, which happens after GetFingerprint has attached the handler.
            FingerprintCalculator fpCalculator = new FingerprintCalculator(MacroSheetMain.GetInstance().SwApp, swModel);
            return fpCalculator.Fingerprint;
        }

        private Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly result = null;
            // If the requested name is a full name with version or key, the assembly is loaded by
            // its simple name alone, letting any available version satisfy the request. A request
            // that already is a simple name returns null, which also stops the handler from
            // recursing when that load raises the event again.
            AssemblyName assemblyName = new AssemblyName(args.Name);
            if (string.CompareOrdinal(assemblyName.Name, args.Name) != 0)
            {
                result = ((AppDomain)sender).Load(assemblyName.Name);
            }
            return result;
        }

        /// <summary>
        /// Compares the local component with the vault file found for its identifier; parentState
        /// does not influence the result.
        /// </summary>
        private void EpdmResultFound(EpdmExchangeData exchangeData, FileInfo activeChildCompInfo, IEdmSearchResult5 searchResult, int parentState)
        {
            FileInfo fileInfo = new FileInfo(searchResult.Path);
            // Both extensions are upper-cased, so the comparison ignores case: for example,
            // .SLDPRT and .sldprt count as the same type.
            if (Operators.CompareString(activeChildCompInfo.Extension.ToUpper(), fileInfo.Extension.ToUpper(), false) == 0)
            {
                // Same full path ignoring case means the component already is the vault file, so
                // nothing changes; otherwise, for example C:\a\x.sldprt vs D:\v\y.sldprt, the
                // entry is set to exchange with y.sldprt in D:\v.
                if (string.Compare(activeChildCompInfo.FullName, fileInfo.FullName, true) == 0)
                {
                    exchangeData.Action = Language.Action_FileHasSameUiid;
                    exchangeData.ActionIndex = ExchangeAction.NoChanges;
                    exchangeData.FileExtension = activeChildCompInfo.Extension;
                }
                else
                {
                    SetExchangeData(exchangeData, fileInfo);
                }
            }
            else
            {
                // Only the action text is set here; ActionIndex keeps the value it had when the
                // entry was created.
                exchangeData.Action = Language.Action_DifferentFiletypes;
            }
        }

        /// <summary>
        /// Maps the parent's action code to the child's action when the identifier was not found:
        /// codes 1 and 8 propose save-as, 0 and 4 keep the component, and any other code leaves the
        /// entry untouched.
        /// </summary>
        private void NoEpdmResultFound(EpdmExchangeData exchangeData, int parentState)
        {
            switch (parentState)
            {
                case 0:
                    {
                        exchangeData.Action = "Keine Aktion <- Fehler! Parent: keine Änderung; Child: speichern unter <- UIID nicht gefunden";
                        exchangeData.ActionIndex = ExchangeAction.NoChanges;
                        return;
                    }
                case 1:
                    {
                        SetSaveAsData(exchangeData);
                        return;
                    }
                case 4:
                    {
                        exchangeData.Action = "keine Aktion <- UIID nicht gefunden aber Eltern Komponente wird ausgetauscht";
                        exchangeData.ActionIndex = ExchangeAction.NoChanges;
                        return;
                    }
                case 8:
                    {
                        SetSaveAsData(exchangeData);
                        return;
                    }
            }
        }

        private void SetExchangeData(EpdmExchangeData exchangeData, FileInfo replacementComponentInfo)
        {
            exchangeData.Action = Language.Action_Exchange;
            exchangeData.ActionIndex = ExchangeAction.Exchange;
            exchangeData.ActionPossible = ExchangeAction.Exchange;
            exchangeData.ExchangeComponentName = replacementComponentInfo.Name;
            exchangeData.ExchangeComponentDirectory = replacementComponentInfo.DirectoryName;
            exchangeData.FileExtension = replacementComponentInfo.Extension;
        }

        private void SetSaveAsData(EpdmExchangeData exchangeData)
        {
            // Reads the path of the current child through the shared field, so this must run while
            // that field still refers to the component of exchangeData.
            FileInfo fileInfo = new FileInfo(_activeChildModelDoc.GetPathName());
            exchangeData.Action = Language.Action_SaveAs;
            exchangeData.ActionIndex = ExchangeAction.SaveAsGenerateNumber;
            // Both save-as variants are offered as possible choices, while generating a number is
            // the default.
            exchangeData.ActionPossible = ExchangeAction.SaveAsGenerateNumber | ExchangeAction.SaveAsName;
            exchangeData.FileExtension = fileInfo.Extension;
            exchangeData.ExchangeComponentName = _epdmFilenames.GetNewFilename(fileInfo, _activeChildModelDoc);
            // The filename helper may override the name just set, according to its own priority
            // rules.
            _epdmFilenames.SetNewNameByPriority(exchangeData, _activeChildModelDoc);
        }

        internal void ProcessExchanges()
        {
            // Entries are processed in list order, which is pre-order, so parents are handled
            // before their children; entries with other actions are ignored.
            var tmpList = _exchangeDataList.Where(a => a.ActionIndex == ExchangeAction.SaveAsGenerateNumber | a.ActionIndex == ExchangeAction.SaveAsName | a.ActionIndex == ExchangeAction.Exchange).Select(data => data);
            foreach (var tmpData in tmpList)
            {
                switch (tmpData.ActionIndex)
                {
                    case ExchangeAction.SaveAsGenerateNumber:
                    case ExchangeAction.SaveAsName:
                        var exported = SaveComponent(tmpData);
                        break;
                    case ExchangeAction.Exchange:
                        bool replaced = ReplaceComponent(tmpData);
                        break;
                }
            }
        }

        /// <summary>
        /// Selects the component by its stored selection string in the active assembly and replaces
        /// it with the file at the exchange directory and name; it returns false when the selection
        /// fails.
        /// </summary>
        private static bool ReplaceComponent(EpdmExchangeData exchangeData)
        {
            AssemblyDoc assemblyDoc;
            bool result;
            string sPath = Path.Combine(exchangeData.ExchangeComponentDirectory, exchangeData.ExchangeComponentName);
            assemblyDoc = (AssemblyDoc)MacroSheetMain.GetInstance().GetActiveModelDoc();
            result = false;
            // Clearing first ensures the replace call acts only on the component just selected.
            MacroSheetMain.GetInstance().GetActiveModelDoc().ClearSelection2(true);
            bool status = MacroSheetMain.GetInstance().GetActiveModelDoc().Extension.SelectByID2(exchangeData.SelectionString, "COMPONENT", 0, 0, 0, false, 0, null, 0);
            if (status)
            {
                result = assemblyDoc.ReplaceComponents(sPath, "", true, true);
            }
            return result;
        }

        private bool SaveComponent(EpdmExchangeData exchangeData)
        {
            // The target directory is created if needed, since UpdateExchangeDataDirectories may
            // point it at a new location.
            if (!Directory.Exists(exchangeData.ExchangeComponentDirectory))
            {
                Directory.CreateDirectory(exchangeData.ExchangeComponentDirectory);
            }
            int errors = 0;
            int warnings = 0;

            try
            {
                // A proposed name containing "Generator<" is replaced by a serial number from the
                // vault generator plus the original extension; if generation throws, a message is
                // shown and the save continues with the name as it is.
                if (exchangeData.ExchangeComponentName.Contains("Generator<"))
                {
                    exchangeData.ExchangeComponentName = _serialGenerator.GenerateSerNo(_epdmFilenames.SerialGeneratorName, 0, "0", 0, 0, 0, 0) + exchangeData.FileExtension;
                }
            }
            catch (Exception exception1)
            {
                ProjectData.SetProjectError(exception1);
                MessageBox.Show("Es gab einen Fehler beim ziehen einer Seriennummer für das Teil: " + exchangeData.ExchangeComponentName + "\r\n" + exception1.Message);
                ProjectData.ClearProjectError();
            }
            // GetModelDoc2BySelectionString returns null when the selection fails, in which case
            // the component is not saved.
            var changedModel = GetModelDoc2BySelectionString(exchangeData.SelectionString);
            if (changedModel == null)
            {
                return false;
            }
            var changedComponent = changedModel.Extension;

            // The target path is rebuilt after the serial number step so that it uses the final
            // name.
            FileInfo fInfo = new FileInfo(Path.Combine(exchangeData.ExchangeComponentDirectory, exchangeData.ExchangeComponentName));
            // Saving goes through the component's own model document, found via the selection
            // string, not through the active assembly.
            bool flag = changedComponent.SaveAs(fInfo.FullName, 0, 1, null, ref errors, ref warnings);

            if (!flag)
            {
                MessageBox.Show(
                      String.Format(Language.Error_CouldNotSaveComponentToPath, exchangeData.ExchangeComponentName, exchangeData.ExchangeComponentDirectory),
                      Language.Error_CouldNotSaveComponentToPath_Header, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            
            return flag;
        }

        /// <summary>
        /// Ermittelt das Komponenten ModelDoc2-Objekt zu einem gegebene Selektions-String ( Ex.: Selection.SelectByID2(swSelectionString)
        /// </summary>
        /// <param name="selectionString"></param>
        /// <returns></returns>
        private static ModelDoc2 GetModelDoc2BySelectionString(string selectionString)
        {
            bool status;
            ModelDoc2 childModel = null;
            status = MacroSheetMain.GetInstance().GetActiveModelDoc().Extension.SelectByID2(selectionString, "COMPONENT", 0, 0, 0, false, 0, null, 0);
            if (status)
            {
                Component2 component;
                SelectionMgr selectionMgr = MacroSheetMain.GetInstance().GetActiveSelectionMan();
                // Takes the component of the first selected object, with any selection mark, right
                // after SelectByID2 has made it the only selection.
                component = selectionMgr.GetSelectedObjectsComponent3(1,-1);
                if (component != null)
                    childModel = (ModelDoc2)component.GetModelDoc2();
            }
            return childModel;
        }

        /// <summary>
        /// Every entry whose selection string matches exactly, with case sensitivity, gets the new
        /// directory; it only affects saves if called before ProcessExchanges.
        /// </summary>
        public void UpdateExchangeDataDirectories(string selectionStringOfCompToChange, string newDirectoryPath)
        {
            foreach (var exchangeData in _exchangeDataList)
            {
                if (string.Compare(exchangeData.SelectionString, selectionStringOfCompToChange) == 0)
                {
                    exchangeData.ExchangeComponentDirectory = newDirectoryPath;
                }
            }
        }
    }
}
