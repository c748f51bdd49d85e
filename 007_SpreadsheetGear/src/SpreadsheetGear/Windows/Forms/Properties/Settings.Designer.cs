namespace SpreadsheetGear.Windows.Forms.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0" +
        ".0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {

        public Settings() {
        }

        internal static string DontRemoveProperties(Settings settings, string str) {
            settings.AltStartupPath = str;
            settings.CalculateOnDemand = false;
            settings.ChartExplorerLocation = new global::System.Drawing.Point();
            settings.ChartExplorerSize = new global::System.Drawing.Size();
            settings.ChartExplorerSplitterDistance = 0;
            settings.ChartExplorerTreeViewState = "";
            settings.ColWidthDialogLocation = new global::System.Drawing.Point();
            settings.DataSeriesDialogLocation = new global::System.Drawing.Point();
            settings.DefaultFontName = str;
            settings.DefaultFontSize = str;
            settings.DeleteCellsDialogLocation = new global::System.Drawing.Point();
            settings.DisplayFormulaStrip = false;
            settings.DisplayStatusStrip = false;
            settings.DisplayToolStripFormat = false;
            settings.DisplayToolStripStandard = false;
            settings.FindList = null;
            settings.FindReplaceDialogLocation = new global::System.Drawing.Point();
            settings.FindReplaceDialogSize = new global::System.Drawing.Size();
            settings.FindWithin = 0;
            settings.FindLookIn = 0;
            settings.FindSearchOrder = 0;
            settings.FindCaseSensitive = false;
            settings.FindWholeCells = false;
            settings.GoalSeekDialogLocation = new global::System.Drawing.Point();
            settings.GotoDialogLocation = new global::System.Drawing.Point();
            settings.GotoDialogSize = new global::System.Drawing.Size();
            settings.GroupDialogLocation = new global::System.Drawing.Point();
            settings.InsertCellsDialogLocation = new global::System.Drawing.Point();
            settings.OptionsDialogLocation = new global::System.Drawing.Point();
            settings.PasteSpecialDialogLocation = new global::System.Drawing.Point();
            settings.PrintPreviewLocation = new global::System.Drawing.Point();
            settings.PrintPreviewSize = new global::System.Drawing.Size();
            settings.PrintPreviewWindowState = new global::System.Windows.Forms.FormWindowState();
            settings.RangeExplorerLocation = new global::System.Drawing.Point();
            settings.RangeExplorerSize = new global::System.Drawing.Size();
            settings.RangeExplorerSplitterDistance = 0;
            settings.RangeExplorerTreeViewState = "";
            settings.RecentFileList = null;
            settings.RecentFileListMaxEntries = 0;
            settings.ReplaceList = null;
            settings.RowHeightDialogLocation = new global::System.Drawing.Point();
            settings.ShapeExplorerLocation = new global::System.Drawing.Point();
            settings.ShapeExplorerSize = new global::System.Drawing.Size();
            settings.ShapeExplorerSplitterDistance = 0;
            settings.ShapeExplorerTreeViewState = "";
            settings.SheetsInNewWorkbook = 0;
            settings.SortExplorerLocation = new global::System.Drawing.Point();
            settings.SortExplorerSize = new global::System.Drawing.Size();
            settings.SortExplorerSplitterDistance = 0;
            settings.SortExplorerTreeViewState = "";
            settings.StandardWidthDialogLocation = new global::System.Drawing.Point();
            settings.UndoLimit = 0;
            settings.UngroupDialogLocation = new global::System.Drawing.Point();
            settings.WorkbookDesignerForms = null;
            settings.WorkbookDesignerLocation = new global::System.Drawing.Point();
            settings.WorkbookDesignerSize = new global::System.Drawing.Size();
            settings.WorkbookDesignerWindowState = new global::System.Windows.Forms.FormWindowState();
            settings.WorkbookExplorerLocation = new global::System.Drawing.Point();
            settings.WorkbookExplorerSize = new global::System.Drawing.Size();
            settings.WorkbookExplorerSplitterDistance = 0;
            settings.WorkbookExplorerTreeViewState = "";
            settings.WorkbookWindowWindowState = new global::System.Windows.Forms.FormWindowState();

            {
                return
                    settings.AltStartupPath +
                    settings.CalculateOnDemand.ToString() +
                    settings.ChartExplorerLocation +
                    settings.ChartExplorerSize +
                    settings.ChartExplorerSplitterDistance +
                    settings.ChartExplorerTreeViewState +
                    settings.ColWidthDialogLocation +
                    settings.DataSeriesDialogLocation +
                    settings.DefaultFontName +
                    settings.DefaultFontSize +
                    settings.DeleteCellsDialogLocation +
                    settings.DisplayFormulaStrip.ToString() +
                    settings.DisplayStatusStrip.ToString() +
                    settings.DisplayToolStripFormat.ToString() +
                    settings.DisplayToolStripStandard.ToString() +
                    settings.FindList +
                    settings.FindReplaceDialogLocation +
                    settings.FindReplaceDialogSize +
                    settings.FindWithin +
                    settings.FindLookIn +
                    settings.FindSearchOrder +
                    settings.FindCaseSensitive.ToString() +
                    settings.FindWholeCells.ToString() +
                    settings.GoalSeekDialogLocation +
                    settings.GotoDialogLocation +
                    settings.GotoDialogSize +
                    settings.GroupDialogLocation +
                    settings.InsertCellsDialogLocation +
                    settings.OptionsDialogLocation +
                    settings.PasteSpecialDialogLocation +
                    settings.PrintPreviewLocation +
                    settings.PrintPreviewSize +
                    settings.PrintPreviewWindowState +
                    settings.RangeExplorerLocation +
                    settings.RangeExplorerSize +
                    settings.RangeExplorerSplitterDistance +
                    settings.RangeExplorerTreeViewState +
                    settings.RecentFileList +
                    settings.RecentFileListMaxEntries +
                    settings.ReplaceList +
                    settings.RowHeightDialogLocation +
                    settings.ShapeExplorerLocation +
                    settings.ShapeExplorerSize +
                    settings.ShapeExplorerSplitterDistance +
                    settings.ShapeExplorerTreeViewState +
                    settings.SheetsInNewWorkbook +
                    settings.SortExplorerLocation +
                    settings.SortExplorerSize +
                    settings.SortExplorerSplitterDistance +
                    settings.SortExplorerTreeViewState +
                    settings.StandardWidthDialogLocation +
                    settings.UndoLimit +
                    settings.UngroupDialogLocation +
                    settings.WorkbookDesignerForms +
                    settings.WorkbookDesignerLocation +
                    settings.WorkbookDesignerSize +
                    settings.WorkbookDesignerWindowState +
                    settings.WorkbookExplorerLocation +
                    settings.WorkbookExplorerSize +
                    settings.WorkbookExplorerSplitterDistance +
                    settings.WorkbookExplorerTreeViewState +
                    settings.WorkbookWindowWindowState;
            }
        }

        private void SettingChangingEventHandler(object sender, global::System.Configuration.SettingChangingEventArgs e) {
        }

        private void SettingsSavingEventHandler(object sender, global::System.ComponentModel.CancelEventArgs e) {
        }

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100, 100")]
        public global::System.Drawing.Point WorkbookDesignerLocation {
            get {
                return ((global::System.Drawing.Point)(this["WorkbookDesignerLocation"]));
            }
            set {
                this["WorkbookDesignerLocation"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1, -1")]
        public global::System.Drawing.Size WorkbookDesignerSize {
            get {
                return ((global::System.Drawing.Size)(this["WorkbookDesignerSize"]));
            }
            set {
                this["WorkbookDesignerSize"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Normal")]
        public global::System.Windows.Forms.FormWindowState WorkbookDesignerWindowState {
            get {
                return ((global::System.Windows.Forms.FormWindowState)(this["WorkbookDesignerWindowState"]));
            }
            set {
                this["WorkbookDesignerWindowState"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Maximized")]
        public global::System.Windows.Forms.FormWindowState WorkbookWindowWindowState {
            get {
                return ((global::System.Windows.Forms.FormWindowState)(this["WorkbookWindowWindowState"]));
            }
            set {
                this["WorkbookWindowWindowState"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::System.Collections.Specialized.StringCollection RecentFileList {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["RecentFileList"]));
            }
            set {
                this["RecentFileList"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool DisplayFormulaStrip {
            get {
                return ((bool)(this["DisplayFormulaStrip"]));
            }
            set {
                this["DisplayFormulaStrip"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool DisplayStatusStrip {
            get {
                return ((bool)(this["DisplayStatusStrip"]));
            }
            set {
                this["DisplayStatusStrip"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool DisplayToolStripStandard {
            get {
                return ((bool)(this["DisplayToolStripStandard"]));
            }
            set {
                this["DisplayToolStripStandard"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool DisplayToolStripFormat {
            get {
                return ((bool)(this["DisplayToolStripFormat"]));
            }
            set {
                this["DisplayToolStripFormat"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1, -1")]
        public global::System.Drawing.Point InsertCellsDialogLocation {
            get {
                return ((global::System.Drawing.Point)(this["InsertCellsDialogLocation"]));
            }
            set {
                this["InsertCellsDialogLocation"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::System.Collections.Specialized.StringCollection WorkbookDesignerForms {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["WorkbookDesignerForms"]));
            }
            set {
                this["WorkbookDesignerForms"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1, -1")]
        public global::System.Drawing.Point DeleteCellsDialogLocation {
            get {
                return ((global::System.Drawing.Point)(this["DeleteCellsDialogLocation"]));
            }
            set {
                this["DeleteCellsDialogLocation"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1, -1")]
        public global::System.Drawing.Point WorkbookExplorerLocation {
            get {
                return ((global::System.Drawing.Point)(this["WorkbookExplorerLocation"]));
            }
            set {
                this["WorkbookExplorerLocation"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1, -1")]
        public global::System.Drawing.Size WorkbookExplorerSize {
            get {
                return ((global::System.Drawing.Size)(this["WorkbookExplorerSize"]));
            }
            set {
                this["WorkbookExplorerSize"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("180")]
        public int WorkbookExplorerSplitterDistance {
            get {
                return ((int)(this["WorkbookExplorerSplitterDistance"]));
            }
            set {
                this["WorkbookExplorerSplitterDistance"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1, -1")]
        public global::System.Drawing.Point RangeExplorerLocation {
            get {
                return ((global::System.Drawing.Point)(this["RangeExplorerLocation"]));
            }
            set {
                this["RangeExplorerLocation"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1, -1")]
        public global::System.Drawing.Size RangeExplorerSize {
            get {
                return ((global::System.Drawing.Size)(this["RangeExplorerSize"]));
            }
            set {
                this["RangeExplorerSize"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("180")]
        public int RangeExplorerSplitterDistance {
            get {
                return ((int)(this["RangeExplorerSplitterDistance"]));
            }
            set {
                this["RangeExplorerSplitterDistance"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1, -1")]
        public global::System.Drawing.Point GotoDialogLocation {
            get {
                return ((global::System.Drawing.Point)(this["GotoDialogLocation"]));
            }
            set {
                this["GotoDialogLocation"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1, -1")]
        public global::System.Drawing.Size GotoDialogSize {
            get {
                return ((global::System.Drawing.Size)(this["GotoDialogSize"]));
            }
            set {
                this["GotoDialogSize"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1, -1")]
        public global::System.Drawing.Point RowHeightDialogLocation {
            get {
                return ((global::System.Drawing.Point)(this["RowHeightDialogLocation"]));
            }
            set {
                this["RowHeightDialogLocation"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1, -1")]
        public global::System.Drawing.Point ColWidthDialogLocation {
            get {
                return ((global::System.Drawing.Point)(this["ColWidthDialogLocation"]));
            }
            set {
                this["ColWidthDialogLocation"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1, -1")]
        public global::System.Drawing.Point StandardWidthDialogLocation {
            get {
                return ((global::System.Drawing.Point)(this["StandardWidthDialogLocation"]));
            }
            set {
                this["StandardWidthDialogLocation"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1, -1")]
        public global::System.Drawing.Point OptionsDialogLocation {
            get {
                return ((global::System.Drawing.Point)(this["OptionsDialogLocation"]));
            }
            set {
                this["OptionsDialogLocation"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        public int SheetsInNewWorkbook {
            get {
                return ((int)(this["SheetsInNewWorkbook"]));
            }
            set {
                this["SheetsInNewWorkbook"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8")]
        public int RecentFileListMaxEntries {
            get {
                return ((int)(this["RecentFileListMaxEntries"]));
            }
            set {
                this["RecentFileListMaxEntries"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AltStartupPath {
            get {
                return ((string)(this["AltStartupPath"]));
            }
            set {
                this["AltStartupPath"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool CalculateOnDemand {
            get {
                return ((bool)(this["CalculateOnDemand"]));
            }
            set {
                this["CalculateOnDemand"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("16")]
        public int UndoLimit {
            get {
                return ((int)(this["UndoLimit"]));
            }
            set {
                this["UndoLimit"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1, -1")]
        public global::System.Drawing.Point PasteSpecialDialogLocation {
            get {
                return ((global::System.Drawing.Point)(this["PasteSpecialDialogLocation"]));
            }
            set {
                this["PasteSpecialDialogLocation"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1, -1")]
        public global::System.Drawing.Point ShapeExplorerLocation {
            get {
                return ((global::System.Drawing.Point)(this["ShapeExplorerLocation"]));
            }
            set {
                this["ShapeExplorerLocation"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1, -1")]
        public global::System.Drawing.Size ShapeExplorerSize {
            get {
                return ((global::System.Drawing.Size)(this["ShapeExplorerSize"]));
            }
            set {
                this["ShapeExplorerSize"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("180")]
        public int ShapeExplorerSplitterDistance {
            get {
                return ((int)(this["ShapeExplorerSplitterDistance"]));
            }
            set {
                this["ShapeExplorerSplitterDistance"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1, -1")]
        public global::System.Drawing.Point GroupDialogLocation {
            get {
                return ((global::System.Drawing.Point)(this["GroupDialogLocation"]));
            }
            set {
                this["GroupDialogLocation"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1, -1")]
        public global::System.Drawing.Point UngroupDialogLocation {
            get {
                return ((global::System.Drawing.Point)(this["UngroupDialogLocation"]));
            }
            set {
                this["UngroupDialogLocation"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Default")]
        public string DefaultFontName {
            get {
                return ((string)(this["DefaultFontName"]));
            }
            set {
                this["DefaultFontName"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1, -1")]
        public global::System.Drawing.Point FindReplaceDialogLocation {
            get {
                return ((global::System.Drawing.Point)(this["FindReplaceDialogLocation"]));
            }
            set {
                this["FindReplaceDialogLocation"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RangeExplorerTreeViewState {
            get {
                return ((string)(this["RangeExplorerTreeViewState"]));
            }
            set {
                this["RangeExplorerTreeViewState"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ShapeExplorerTreeViewState {
            get {
                return ((string)(this["ShapeExplorerTreeViewState"]));
            }
            set {
                this["ShapeExplorerTreeViewState"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string WorkbookExplorerTreeViewState {
            get {
                return ((string)(this["WorkbookExplorerTreeViewState"]));
            }
            set {
                this["WorkbookExplorerTreeViewState"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1, -1")]
        public global::System.Drawing.Point SortExplorerLocation {
            get {
                return ((global::System.Drawing.Point)(this["SortExplorerLocation"]));
            }
            set {
                this["SortExplorerLocation"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1, -1")]
        public global::System.Drawing.Size SortExplorerSize {
            get {
                return ((global::System.Drawing.Size)(this["SortExplorerSize"]));
            }
            set {
                this["SortExplorerSize"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("150")]
        public int SortExplorerSplitterDistance {
            get {
                return ((int)(this["SortExplorerSplitterDistance"]));
            }
            set {
                this["SortExplorerSplitterDistance"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SortExplorerTreeViewState {
            get {
                return ((string)(this["SortExplorerTreeViewState"]));
            }
            set {
                this["SortExplorerTreeViewState"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1, -1")]
        public global::System.Drawing.Size FindReplaceDialogSize {
            get {
                return ((global::System.Drawing.Size)(this["FindReplaceDialogSize"]));
            }
            set {
                this["FindReplaceDialogSize"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::System.Collections.Specialized.StringCollection FindList {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["FindList"]));
            }
            set {
                this["FindList"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::System.Collections.Specialized.StringCollection ReplaceList {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["ReplaceList"]));
            }
            set {
                this["ReplaceList"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int FindWithin {
            get {
                return ((int)(this["FindWithin"]));
            }
            set {
                this["FindWithin"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int FindLookIn {
            get {
                return ((int)(this["FindLookIn"]));
            }
            set {
                this["FindLookIn"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int FindSearchOrder {
            get {
                return ((int)(this["FindSearchOrder"]));
            }
            set {
                this["FindSearchOrder"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool FindCaseSensitive {
            get {
                return ((bool)(this["FindCaseSensitive"]));
            }
            set {
                this["FindCaseSensitive"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool FindWholeCells {
            get {
                return ((bool)(this["FindWholeCells"]));
            }
            set {
                this["FindWholeCells"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Default")]
        public string DefaultFontSize {
            get {
                return ((string)(this["DefaultFontSize"]));
            }
            set {
                this["DefaultFontSize"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1, -1")]
        public global::System.Drawing.Point ChartExplorerLocation {
            get {
                return ((global::System.Drawing.Point)(this["ChartExplorerLocation"]));
            }
            set {
                this["ChartExplorerLocation"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1, -1")]
        public global::System.Drawing.Size ChartExplorerSize {
            get {
                return ((global::System.Drawing.Size)(this["ChartExplorerSize"]));
            }
            set {
                this["ChartExplorerSize"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("180")]
        public int ChartExplorerSplitterDistance {
            get {
                return ((int)(this["ChartExplorerSplitterDistance"]));
            }
            set {
                this["ChartExplorerSplitterDistance"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ChartExplorerTreeViewState {
            get {
                return ((string)(this["ChartExplorerTreeViewState"]));
            }
            set {
                this["ChartExplorerTreeViewState"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1, -1")]
        public global::System.Drawing.Point DataSeriesDialogLocation {
            get {
                return ((global::System.Drawing.Point)(this["DataSeriesDialogLocation"]));
            }
            set {
                this["DataSeriesDialogLocation"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1, -1")]
        public global::System.Drawing.Point GoalSeekDialogLocation {
            get {
                return ((global::System.Drawing.Point)(this["GoalSeekDialogLocation"]));
            }
            set {
                this["GoalSeekDialogLocation"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100, 100")]
        public global::System.Drawing.Point PrintPreviewLocation {
            get {
                return ((global::System.Drawing.Point)(this["PrintPreviewLocation"]));
            }
            set {
                this["PrintPreviewLocation"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1, -1")]
        public global::System.Drawing.Size PrintPreviewSize {
            get {
                return ((global::System.Drawing.Size)(this["PrintPreviewSize"]));
            }
            set {
                this["PrintPreviewSize"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Normal")]
        public global::System.Windows.Forms.FormWindowState PrintPreviewWindowState {
            get {
                return ((global::System.Windows.Forms.FormWindowState)(this["PrintPreviewWindowState"]));
            }
            set {
                this["PrintPreviewWindowState"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1, -1")]
        public global::System.Drawing.Point AutoFilterCustomDialogLocation {
            get {
                return ((global::System.Drawing.Point)(this["AutoFilterCustomDialogLocation"]));
            }
            set {
                this["AutoFilterCustomDialogLocation"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1, -1")]
        public global::System.Drawing.Size AutoFilterCustomDialogSize {
            get {
                return ((global::System.Drawing.Size)(this["AutoFilterCustomDialogSize"]));
            }
            set {
                this["AutoFilterCustomDialogSize"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1, -1")]
        public global::System.Drawing.Point AutoFilterTop10DialogLocation {
            get {
                return ((global::System.Drawing.Point)(this["AutoFilterTop10DialogLocation"]));
            }
            set {
                this["AutoFilterTop10DialogLocation"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int WorkbookDesignerControlType {
            get {
                return ((int)(this["WorkbookDesignerControlType"]));
            }
            set {
                this["WorkbookDesignerControlType"] = value;
            }
        }
    }
}
