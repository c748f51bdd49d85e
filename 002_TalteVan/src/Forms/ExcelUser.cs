/*
 * Hosts a spreadsheet view above a collapsible log box and a refresh button, and ties the loaded
 * sheet to the active document. On load, MacroSheetLoader decides whether a sheet can be shown. If
 * it loads, the form is resized, the spreadsheet chrome is hidden, a selection-string refresher is
 * chosen for assembly or part documents, and a first refresh runs. Each button click clears and
 * collapses the log and refreshes again. Only a successful refresh pushes values to the selected
 * objects and writes input-cell properties back through SwxCustomProperties. The refresher and the
 * selection handler are created during Load and shared with the click handler.
 */
using SOLROTIA.FrameWork.SolidWorks;
using TalteVan.MacroSheet;
using TalteVan.MacroSheet.Enums;
using TalteVan.MacroSheet.IO;
using TalteVan.SwxCommon;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using TalteVan.Selection;
using TalteVan.Selection.Refresher;
using SpreadsheetGear;
using SpreadsheetGear.Windows.Forms;

namespace TalteVan.Forms
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public class ExcelUser : System.Windows.Forms.Form
    {
        //Form overrides dispose to clean up the component list.
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Each backing field is reached through the matching property below, which is where event
        /// wiring lives.
        /// </summary>
        [AccessedThroughProperty("scTableLog")]
        private System.Windows.Forms.SplitContainer _scTableLog;

        [AccessedThroughProperty("btnRefresh")]
        private System.Windows.Forms.Button _btnRefresh;

        [AccessedThroughProperty("userWorkbook")]
        private WorkbookView _userWorkbook;

        [AccessedThroughProperty("rtbLog")]
        private RichTextBox _rtbLog;

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExcelUser));
            this.scTableLog = new System.Windows.Forms.SplitContainer();
            this.userWorkbook = new SpreadsheetGear.Windows.Forms.WorkbookView();
            this.rtbLog = new System.Windows.Forms.RichTextBox();
            this.btnRefresh = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.scTableLog)).BeginInit();
            this.scTableLog.Panel1.SuspendLayout();
            this.scTableLog.Panel2.SuspendLayout();
            this.scTableLog.SuspendLayout();
            this.SuspendLayout();
            //
            //scTableLog
            //
            this.scTableLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scTableLog.Location = new System.Drawing.Point(0, 0);
            this.scTableLog.Margin = new System.Windows.Forms.Padding(4);
            this.scTableLog.Name = "scTableLog";
            this.scTableLog.Orientation = System.Windows.Forms.Orientation.Horizontal;
            //
            //scTableLog.Panel1
            //
            this.scTableLog.Panel1.Controls.Add(this.userWorkbook);
            //
            //scTableLog.Panel2
            //
            this.scTableLog.Panel2.Controls.Add(this.rtbLog);
            this.scTableLog.Size = new System.Drawing.Size(753, 500);
            this.scTableLog.SplitterDistance = 358;
            this.scTableLog.SplitterWidth = 5;
            this.scTableLog.TabIndex = 5;
            //
            //userWorkbook
            //
            this.userWorkbook.AllowChartExplorer = false;
            this.userWorkbook.Dock = System.Windows.Forms.DockStyle.Fill;
            this.userWorkbook.FormulaBar = null;
            this.userWorkbook.Location = new System.Drawing.Point(0, 0);
            this.userWorkbook.Margin = new System.Windows.Forms.Padding(4);
            this.userWorkbook.Name = "userWorkbook";
            this.userWorkbook.Size = new System.Drawing.Size(753, 358);
            this.userWorkbook.TabIndex = 5;
            this.userWorkbook.WorkbookSetState = resources.GetString("userWorkbook.WorkbookSetState");
            //
            //rtbLog
            //
            this.rtbLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rtbLog.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.rtbLog.Location = new System.Drawing.Point(0, 0);
            this.rtbLog.Name = "rtbLog";
            this.rtbLog.Size = new System.Drawing.Size(753, 137);
            this.rtbLog.TabIndex = 0;
            this.rtbLog.Text = "";
            //
            //btnRefresh
            //
            this.btnRefresh.AutoSize = true;
            this.btnRefresh.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.btnRefresh.Location = new System.Drawing.Point(0, 471);
            this.btnRefresh.Margin = new System.Windows.Forms.Padding(4);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(753, 29);
            this.btnRefresh.TabIndex = 3;
            this.btnRefresh.Text = "&Aktualisieren";
            this.btnRefresh.UseVisualStyleBackColor = true;
            //
            //ExcelUser
            //
            this.AcceptButton = this.btnRefresh;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8.0f, 16.0f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(753, 500);
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.scTableLog);
            this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(420, 320);
            this.Name = "ExcelUser";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "MacroSheet";
            this.TopMost = true;
            this.scTableLog.Panel1.ResumeLayout(false);
            this.scTableLog.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.scTableLog)).EndInit();
            this.scTableLog.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        internal virtual System.Windows.Forms.SplitContainer scTableLog
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get { return _scTableLog; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            [System.Diagnostics.DebuggerNonUserCode()]
            set { _scTableLog = value; }
        }

        internal virtual System.Windows.Forms.Button btnRefresh
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get { return _btnRefresh; }
            // Synchronized makes the setter lock on the form instance while it swaps the control.
            [MethodImpl(MethodImplOptions.Synchronized)]
            [System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                // A fresh delegate is created on each call. Unsubscribing with it still works
                // because delegates compare equal by target and method, so replacing the button
                // moves the Click handler without doubling it.
                System.EventHandler withEventsField__btnRefresh_Click = new EventHandler(btnRefresh_Click);
                if (_btnRefresh != null)
                {
                    _btnRefresh.Click -= withEventsField__btnRefresh_Click;
                }
                _btnRefresh = value;
                if (_btnRefresh != null)
                {
                    _btnRefresh.Click += withEventsField__btnRefresh_Click;
                }
            }
        }

        private WorkbookView userWorkbook
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get { return _userWorkbook; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            [System.Diagnostics.DebuggerNonUserCode()]
            set { _userWorkbook = value; }
        }

        internal virtual RichTextBox rtbLog
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get { return _rtbLog; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            [System.Diagnostics.DebuggerNonUserCode()]
            set { _rtbLog = value; }
        }

        public ExcelUser()
        {
            // The Load handler is attached before the controls exist, and the load state starts as
            // NotLoaded until LoadSheet reports otherwise.
            Load += new EventHandler(ExcelUser_Load);
            _sheetLoadState = MacroSheetLoadState.NotLoaded;
            InitializeComponent();
            // Replaces the designer's fixed caption with the localized resource text.
            btnRefresh.Text = My.Resources.Languages.Language.Dlg_ExcelUser_btnRefresh;
        }

        private SwxSelectionHandler _selectionHandler;

        private SelectionStringRefresherBase _selectionStringRefresher;

        #region Form events

        private void ExcelUser_Load(object sender, EventArgs e)
        {
            LoadSheet();
            // Created after LoadSheet, so it wraps whatever workbook the view holds once loading
            // has finished.
            _selectionHandler = new SwxSelectionHandler(userWorkbook.ActiveWorkbook);
            MacroSheetLog.InitializeRichTextBoxLogger("UserRichTextBox", "ExcelUser", "rtbLog");
        }

        private void btnRefresh_Click(System.Object sender, System.EventArgs e)
        {
            // The log panel is collapsed on every refresh; CollapseLogControl is the way to show
            // it again.
            rtbLog.Clear();
            scTableLog.Panel2Collapsed = true;

            // The refresher is set only when LoadSheet reached the loaded branch with an assembly
            // or part document; otherwise the click only clears the log.
            if (_selectionStringRefresher == null)
                return;

            bool refreshResult = _selectionStringRefresher.Refresh(userWorkbook.ActiveWorkbook);
            // Values are written to the selected objects and properties only when the refresh
            // reports success, so a failed refresh leaves the model untouched.
            if (refreshResult)
            {
                _selectionHandler.SetValuesOfSelectedSwxObjects();
                SwxCustomProperties.WriteInputCellPropertiesToSwx(userWorkbook.ActiveWorkbook);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Holds the result of MacroSheetLoader.LoadSheet. NotLoaded is the initial value and the
        /// only state treated as failure.
        /// </summary>
        private MacroSheetLoadState _sheetLoadState;
        public MacroSheetLoadState SheetLoadState
        {
            get { return _sheetLoadState; }
            private set { _sheetLoadState = value; }
        }

        private void LoadSheet()
        {
            // The load info selects one of five outcomes. Only CanLoadMacroSheet populates the
            // view; the others show a message box.
            var loadInfo = MacroSheetLoader.GetMacroSheetLoadInfo(userWorkbook);

            switch (loadInfo)
            {
                case MacroSheetLoadInfo.CanLoadMacroSheet:
                    SheetLoadState = MacroSheetLoader.LoadSheet(userWorkbook);

                    if (SheetLoadState != MacroSheetLoadState.NotLoaded)
                    {
                        // The client area takes the stored X and Y dimensions from
                        // SwxCustomProperties, replacing the designer size of 753 by 500.
                        ClientSize = new System.Drawing.Size(SwxCustomProperties.X, SwxCustomProperties.Y);
                        HideAdminUi();

                        if (MacroSheetMain.GetInstance().ActiveDocumentType == swDocumentTypes_e.swDocASSEMBLY)
                            _selectionStringRefresher = new AssemblySelectionStringRefresher();
                        else if (MacroSheetMain.GetInstance().ActiveDocumentType == swDocumentTypes_e.swDocPART)
                            _selectionStringRefresher = new PartSelectionStringRefresher();

                        // The workbook name is read while holding the view's lock, which is
                        // released before the refresh call.
                        userWorkbook.GetLock();
                        this.Text = "MacroSheet - " + userWorkbook.ActiveWorkbook.Name;
                        userWorkbook.ReleaseLock();
                        // Runs an initial refresh right after loading. Its return value is ignored
                        // here, so nothing is written back at load time.
                        _selectionStringRefresher.Refresh(userWorkbook.ActiveWorkbook);
                    }
                    break;
                // Shows the same text as NoMatchingMacroSheetFound, but this case also closes the
                // form.
                case MacroSheetLoadInfo.HasToCreateNewMacroSheet:
                    System.Windows.Forms.MessageBox.Show(My.Resources.Languages.Language.Info_NoMatchingMacroSheetForThisFile,
                        My.Resources.Languages.Language.Info_NoMatchingMacroSheetForThisFile_Header, MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                    Close();
                    break;
                case MacroSheetLoadInfo.NoMatchingMacroSheetFound:
                    System.Windows.Forms.MessageBox.Show(My.Resources.Languages.Language.Info_NoMatchingMacroSheetForThisFile,
                        My.Resources.Languages.Language.Info_NoMatchingMacroSheetForThisFile_Header, MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                    break;
                case MacroSheetLoadInfo.MacroSheetDoesntExist:
                    System.Windows.Forms.MessageBox.Show(My.Resources.Languages.Language.TextMacroSheetNotExisting,
                        My.Resources.Languages.Language.TextMacroSheetNotExisting_Header, MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    break;
                case MacroSheetLoadInfo.NoSwxFileOpen:
                    System.Windows.Forms.MessageBox.Show(My.Resources.Languages.Language.Warning_NoUsableSwxFileOpen,
                        My.Resources.Languages.Language.Warning_NoUsableSwxFileOpen_Header, MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    break;
            }
        }

        /// <summary>
        /// Hide UI elements like headings, sheet tabs and scrollbars.
        /// </summary>
        private void HideAdminUi()
        {
            // All window settings are changed under a single workbook-set lock, released after the
            // last one.
            userWorkbook.ActiveWorkbookSet.GetLock();
            // Makes the first sheet active before its window settings are changed, so
            // DisplayHeadings applies to that sheet.
            userWorkbook.ActiveSheet = userWorkbook.ActiveWorkbook.Sheets[0];
            userWorkbook.ActiveWorkbookWindowInfo.DisplayHorizontalScrollBar = false;
            userWorkbook.ActiveWorkbookWindowInfo.DisplayVerticalScrollBar = false;
            userWorkbook.ActiveWorkbookWindowInfo.DisplayWorkbookTabs = false;
            userWorkbook.ActiveWorksheetWindowInfo.DisplayHeadings = false;

            userWorkbook.ActiveWorkbookSet.ReleaseLock();
        }

        /// <summary>
        /// Decide if the log is to be shown or hidden.
        /// </summary>
        /// <param name="collapse">Defines if the log is to be shown or hidden.</param>
        internal void CollapseLogControl(bool collapse)
        {
            // Passing true hides the log pane and passing false shows it again.
            scTableLog.Panel2Collapsed = collapse;
        }

        #endregion
    }
}
