/*
 * Runs the administration window for a MacroSheet: a SpreadsheetGear workbook view whose rows
 * describe SolidWorks objects. Menu items and toolbar buttons save the sheet, take over the
 * current SolidWorks selection, define input cells, run the sheet against the model and open a
 * workbook designer. On Load the form asks MacroSheetLoader what can be loaded, then loads the
 * sheet, offers to create a new one, or only reports why nothing was loaded. Only after
 * InitializeMacroSheet has built the selection string refresher and the SwxSelectionHandler does
 * _formLoaded become true; the select, test and range-selection handlers do nothing before that.
 * Each control property rewires its event handlers when the designer assigns it, and several menu
 * items and buttons share one handler that tells them apart by sender.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SpreadsheetGear;
using SpreadsheetGear.Windows.Forms;
using SOLROTIA.FrameWork.Common;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using SolidWorks.Interop.swconst;
using TalteVan.My.Resources.Languages;
using TalteVan.MacroSheet.Enums;
using TalteVan.MacroSheet.IO;
using TalteVan.Selection;
using TalteVan.Selection.Refresher;
using TalteVan.SwxCommon;
using TalteVan.MacroSheet;

namespace TalteVan.Forms
{
	/// <summary>
	/// Das MacroSheet
	/// </summary>
	/// <remarks></remarks>
	[DesignerGenerated()]
	public class ExcelAdmin : Form
	{

		//Die Form überschreibt den Löschvorgang, um die Komponentenliste zu bereinigen.
		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			// Only managed disposal releases the designer's component container; the base call
			// runs in both cases so the form's handle and child controls are freed.
			if (disposing)
			{
				if ((components != null))
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		//Für den Windows Form-Designer ist die folgende Prozedur erforderlich
		//Sie kann mit dem Windows Form-Designer modifiziert werden.
		//Das Bearbeiten der Prozedur ist mit dem Code-Editor nicht möglich.
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExcelAdmin));
            this.tstTools = new System.Windows.Forms.ToolStrip();
            this.tsbSave = new System.Windows.Forms.ToolStripButton();
            this.ToolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbSelect = new System.Windows.Forms.ToolStripButton();
            this.tsbDefineCells = new System.Windows.Forms.ToolStripButton();
            this.ToolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbShowHideLog = new System.Windows.Forms.ToolStripButton();
            this.ToolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbTest = new System.Windows.Forms.ToolStripButton();
            this.tsbTestToLine = new System.Windows.Forms.ToolStripButton();
            this.tsbTestLine = new System.Windows.Forms.ToolStripButton();
            this.ToolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbWbDesigner = new System.Windows.Forms.ToolStripButton();
            this.tsbHelp = new System.Windows.Forms.ToolStripButton();
            this.StatusStrip1 = new System.Windows.Forms.StatusStrip();
            this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.infoLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.tspbProgress = new System.Windows.Forms.ToolStripProgressBar();
            this.adminWorkbook = new SpreadsheetGear.Windows.Forms.WorkbookView();
            this.adminFormulaBar = new SpreadsheetGear.Windows.Forms.FormulaBar();
            this.scExcelAndLogAndToolstrip = new System.Windows.Forms.SplitContainer();
            this.scTreeviewExcel = new System.Windows.Forms.SplitContainer();
            this.tvMacroSheets = new System.Windows.Forms.TreeView();
            this.scWorkbookAndFormulaBar = new System.Windows.Forms.SplitContainer();
            this.rtbLog = new System.Windows.Forms.RichTextBox();
            this.MenuStrip1 = new System.Windows.Forms.MenuStrip();
            this.miFile = new System.Windows.Forms.ToolStripMenuItem();
            this.miSave = new System.Windows.Forms.ToolStripMenuItem();
            this.miCopyMasterAssembly = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.miEnd = new System.Windows.Forms.ToolStripMenuItem();
            this.miEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.miSelect = new System.Windows.Forms.ToolStripMenuItem();
            this.miDefineCells = new System.Windows.Forms.ToolStripMenuItem();
            this.miView = new System.Windows.Forms.ToolStripMenuItem();
            this.miShowHideLog = new System.Windows.Forms.ToolStripMenuItem();
            this.miExtras = new System.Windows.Forms.ToolStripMenuItem();
            this.miTest = new System.Windows.Forms.ToolStripMenuItem();
            this.miTestToLine = new System.Windows.Forms.ToolStripMenuItem();
            this.miTestLine = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.miWorkbookDesigner = new System.Windows.Forms.ToolStripMenuItem();
            this.miHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.miShowHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.miInfo = new System.Windows.Forms.ToolStripMenuItem();
            this.tstTools.SuspendLayout();
            this.StatusStrip1.SuspendLayout();
            this.scExcelAndLogAndToolstrip.Panel1.SuspendLayout();
            this.scExcelAndLogAndToolstrip.Panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.scExcelAndLogAndToolstrip)).BeginInit();
            this.scExcelAndLogAndToolstrip.SuspendLayout();
            this.scTreeviewExcel.Panel1.SuspendLayout();
            this.scTreeviewExcel.Panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.scTreeviewExcel)).BeginInit();
            this.scTreeviewExcel.SuspendLayout();
            this.scWorkbookAndFormulaBar.Panel1.SuspendLayout();
            this.scWorkbookAndFormulaBar.Panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.scWorkbookAndFormulaBar)).BeginInit();
            this.scWorkbookAndFormulaBar.SuspendLayout();
            this.MenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tstTools
            // 
            this.tstTools.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbSave,
            this.ToolStripSeparator1,
            this.tsbSelect,
            this.tsbDefineCells,
            this.ToolStripSeparator2,
            this.tsbShowHideLog,
            this.ToolStripSeparator3,
            this.tsbTest,
            this.tsbTestToLine,
            this.tsbTestLine,
            this.ToolStripSeparator5,
            this.tsbWbDesigner,
            this.tsbHelp});
            this.tstTools.Location = new System.Drawing.Point(0, 0);
            this.tstTools.Name = "tstTools";
            this.tstTools.Size = new System.Drawing.Size(736, 25);
            this.tstTools.TabIndex = 11;
            this.tstTools.Text = "ToolStrip1";
            // 
            // tsbSave
            // 
            this.tsbSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbSave.Image = global::TalteVan.My.Resources.Resources.Speichern;
            this.tsbSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbSave.Name = "tsbSave";
            this.tsbSave.Size = new System.Drawing.Size(23, 22);
            this.tsbSave.Text = "Speichern";
            // 
            // ToolStripSeparator1
            // 
            this.ToolStripSeparator1.Name = "ToolStripSeparator1";
            this.ToolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbSelect
            // 
            this.tsbSelect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbSelect.Image = global::TalteVan.My.Resources.Resources.SelektionÜbernehmen;
            this.tsbSelect.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbSelect.Name = "tsbSelect";
            this.tsbSelect.Size = new System.Drawing.Size(23, 22);
            this.tsbSelect.Text = "Selektion übernehmen";
            // 
            // tsbDefineCells
            // 
            this.tsbDefineCells.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbDefineCells.Image = global::TalteVan.My.Resources.Resources.EingabezellenDefinieren;
            this.tsbDefineCells.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbDefineCells.Name = "tsbDefineCells";
            this.tsbDefineCells.Size = new System.Drawing.Size(23, 22);
            this.tsbDefineCells.Text = "Eingabezellen definieren";
            // 
            // ToolStripSeparator2
            // 
            this.ToolStripSeparator2.Name = "ToolStripSeparator2";
            this.ToolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbShowHideLog
            // 
            this.tsbShowHideLog.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbShowHideLog.Image = global::TalteVan.My.Resources.Resources.Log;
            this.tsbShowHideLog.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbShowHideLog.Name = "tsbShowHideLog";
            this.tsbShowHideLog.Size = new System.Drawing.Size(23, 22);
            this.tsbShowHideLog.Text = "Log anzeigen / ausblenden";
            // 
            // ToolStripSeparator3
            // 
            this.ToolStripSeparator3.Name = "ToolStripSeparator3";
            this.ToolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbTest
            // 
            this.tsbTest.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbTest.Image = global::TalteVan.My.Resources.Resources.Testen;
            this.tsbTest.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbTest.Name = "tsbTest";
            this.tsbTest.Size = new System.Drawing.Size(23, 22);
            this.tsbTest.Text = "Testen";
            // 
            // tsbTestToLine
            // 
            this.tsbTestToLine.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbTestToLine.Image = global::TalteVan.My.Resources.Resources.StepOver;
            this.tsbTestToLine.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbTestToLine.Name = "tsbTestToLine";
            this.tsbTestToLine.Size = new System.Drawing.Size(23, 22);
            this.tsbTestToLine.Text = "Testen bis aktuelle Zeile";
            // 
            // tsbTestLine
            // 
            this.tsbTestLine.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbTestLine.Image = global::TalteVan.My.Resources.Resources.StepIn;
            this.tsbTestLine.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbTestLine.Name = "tsbTestLine";
            this.tsbTestLine.Size = new System.Drawing.Size(23, 22);
            this.tsbTestLine.Text = "Testen aktive Zeile";
            // 
            // ToolStripSeparator5
            // 
            this.ToolStripSeparator5.Name = "ToolStripSeparator5";
            this.ToolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbWbDesigner
            // 
            this.tsbWbDesigner.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbWbDesigner.Image = global::TalteVan.My.Resources.Resources.WorkbookDesigner;
            this.tsbWbDesigner.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbWbDesigner.Name = "tsbWbDesigner";
            this.tsbWbDesigner.Size = new System.Drawing.Size(23, 22);
            this.tsbWbDesigner.Text = "Workbook Designer";
            // 
            // tsbHelp
            // 
            this.tsbHelp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbHelp.Image = global::TalteVan.My.Resources.Resources.Hilfe;
            this.tsbHelp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbHelp.Name = "tsbHelp";
            this.tsbHelp.Size = new System.Drawing.Size(23, 22);
            this.tsbHelp.Text = "Hilfe anzeigen";
            // 
            // StatusStrip1
            // 
            this.StatusStrip1.Font = new System.Drawing.Font("Segoe UI", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.StatusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusLabel,
            this.infoLabel,
            this.tspbProgress});
            this.StatusStrip1.Location = new System.Drawing.Point(0, 589);
            this.StatusStrip1.Name = "StatusStrip1";
            this.StatusStrip1.Size = new System.Drawing.Size(736, 22);
            this.StatusStrip1.TabIndex = 12;
            this.StatusStrip1.Text = "StatusStrip1";
            // 
            // statusLabel
            // 
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(0, 17);
            // 
            // infoLabel
            // 
            this.infoLabel.Name = "infoLabel";
            this.infoLabel.Size = new System.Drawing.Size(0, 17);
            // 
            // tspbProgress
            // 
            this.tspbProgress.Name = "tspbProgress";
            this.tspbProgress.Size = new System.Drawing.Size(200, 16);
            this.tspbProgress.Visible = false;
            // 
            // adminWorkbook
            // 
            this.adminWorkbook.AllowChartExplorer = false;
            this.adminWorkbook.Dock = System.Windows.Forms.DockStyle.Fill;
            this.adminWorkbook.FormulaBar = this.adminFormulaBar;
            this.adminWorkbook.Location = new System.Drawing.Point(0, 0);
            this.adminWorkbook.Name = "adminWorkbook";
            this.adminWorkbook.Size = new System.Drawing.Size(736, 391);
            this.adminWorkbook.TabIndex = 10;
            this.adminWorkbook.WorkbookSetState = resources.GetString("adminWorkbook.WorkbookSetState");
            // 
            // adminFormulaBar
            // 
            this.adminFormulaBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.adminFormulaBar.Location = new System.Drawing.Point(0, 0);
            this.adminFormulaBar.Margin = new System.Windows.Forms.Padding(2);
            this.adminFormulaBar.Name = "adminFormulaBar";
            this.adminFormulaBar.Size = new System.Drawing.Size(736, 27);
            this.adminFormulaBar.TabIndex = 11;
            this.adminFormulaBar.TabStop = false;
            // 
            // scExcelAndLogAndToolstrip
            // 
            this.scExcelAndLogAndToolstrip.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scExcelAndLogAndToolstrip.Location = new System.Drawing.Point(0, 24);
            this.scExcelAndLogAndToolstrip.Margin = new System.Windows.Forms.Padding(2, 2, 2, 18);
            this.scExcelAndLogAndToolstrip.Name = "scExcelAndLogAndToolstrip";
            this.scExcelAndLogAndToolstrip.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // scExcelAndLogAndToolstrip.Panel1
            // 
            this.scExcelAndLogAndToolstrip.Panel1.Controls.Add(this.scTreeviewExcel);
            this.scExcelAndLogAndToolstrip.Panel1.Controls.Add(this.tstTools);
            // 
            // scExcelAndLogAndToolstrip.Panel2
            // 
            this.scExcelAndLogAndToolstrip.Panel2.Controls.Add(this.rtbLog);
            this.scExcelAndLogAndToolstrip.Size = new System.Drawing.Size(736, 565);
            this.scExcelAndLogAndToolstrip.SplitterDistance = 452;
            this.scExcelAndLogAndToolstrip.SplitterWidth = 3;
            this.scExcelAndLogAndToolstrip.TabIndex = 14;
            // 
            // scTreeviewExcel
            // 
            this.scTreeviewExcel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scTreeviewExcel.Location = new System.Drawing.Point(0, 25);
            this.scTreeviewExcel.Margin = new System.Windows.Forms.Padding(2);
            this.scTreeviewExcel.Name = "scTreeviewExcel";
            // 
            // scTreeviewExcel.Panel1
            // 
            this.scTreeviewExcel.Panel1.Controls.Add(this.tvMacroSheets);
            this.scTreeviewExcel.Panel1Collapsed = true;
            // 
            // scTreeviewExcel.Panel2
            // 
            this.scTreeviewExcel.Panel2.Controls.Add(this.scWorkbookAndFormulaBar);
            this.scTreeviewExcel.Size = new System.Drawing.Size(736, 427);
            this.scTreeviewExcel.SplitterDistance = 260;
            this.scTreeviewExcel.SplitterWidth = 3;
            this.scTreeviewExcel.TabIndex = 11;
            // 
            // tvMacroSheets
            // 
            this.tvMacroSheets.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvMacroSheets.Location = new System.Drawing.Point(0, 0);
            this.tvMacroSheets.Margin = new System.Windows.Forms.Padding(2);
            this.tvMacroSheets.Name = "tvMacroSheets";
            this.tvMacroSheets.Size = new System.Drawing.Size(260, 100);
            this.tvMacroSheets.TabIndex = 0;
            // 
            // scWorkbookAndFormulaBar
            // 
            this.scWorkbookAndFormulaBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scWorkbookAndFormulaBar.Location = new System.Drawing.Point(0, 0);
            this.scWorkbookAndFormulaBar.Margin = new System.Windows.Forms.Padding(2);
            this.scWorkbookAndFormulaBar.Name = "scWorkbookAndFormulaBar";
            this.scWorkbookAndFormulaBar.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // scWorkbookAndFormulaBar.Panel1
            // 
            this.scWorkbookAndFormulaBar.Panel1.Controls.Add(this.adminFormulaBar);
            this.scWorkbookAndFormulaBar.Panel1MinSize = 33;
            // 
            // scWorkbookAndFormulaBar.Panel2
            // 
            this.scWorkbookAndFormulaBar.Panel2.Controls.Add(this.adminWorkbook);
            this.scWorkbookAndFormulaBar.Size = new System.Drawing.Size(736, 427);
            this.scWorkbookAndFormulaBar.SplitterDistance = 33;
            this.scWorkbookAndFormulaBar.SplitterWidth = 3;
            this.scWorkbookAndFormulaBar.TabIndex = 12;
            // 
            // rtbLog
            // 
            this.rtbLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rtbLog.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.rtbLog.Location = new System.Drawing.Point(0, 0);
            this.rtbLog.Margin = new System.Windows.Forms.Padding(2);
            this.rtbLog.Name = "rtbLog";
            this.rtbLog.Size = new System.Drawing.Size(736, 110);
            this.rtbLog.TabIndex = 0;
            this.rtbLog.Text = "";
            // 
            // MenuStrip1
            // 
            this.MenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miFile,
            this.miEdit,
            this.miView,
            this.miExtras,
            this.miHelp});
            this.MenuStrip1.Location = new System.Drawing.Point(0, 0);
            this.MenuStrip1.Name = "MenuStrip1";
            this.MenuStrip1.Padding = new System.Windows.Forms.Padding(4, 2, 0, 2);
            this.MenuStrip1.Size = new System.Drawing.Size(736, 24);
            this.MenuStrip1.TabIndex = 15;
            this.MenuStrip1.Text = "MenuStrip1";
            // 
            // miFile
            // 
            this.miFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miSave,
            this.miCopyMasterAssembly,
            this.ToolStripSeparator4,
            this.miEnd});
            this.miFile.Name = "miFile";
            this.miFile.Size = new System.Drawing.Size(46, 20);
            this.miFile.Text = "Datei";
            // 
            // miSave
            // 
            this.miSave.Image = global::TalteVan.My.Resources.Resources.Speichern;
            this.miSave.Name = "miSave";
            this.miSave.Size = new System.Drawing.Size(217, 22);
            this.miSave.Text = "Speichern";
            // 
            // miCopyMasterAssembly
            // 
            this.miCopyMasterAssembly.Image = global::TalteVan.My.Resources.Resources.copy;
            this.miCopyMasterAssembly.Name = "miCopyMasterAssembly";
            this.miCopyMasterAssembly.Size = new System.Drawing.Size(217, 22);
            this.miCopyMasterAssembly.Text = "Masterbaugruppe kopieren";
            this.miCopyMasterAssembly.ToolTipText = "Masterbaugruppe kopieren";
            // 
            // ToolStripSeparator4
            // 
            this.ToolStripSeparator4.Name = "ToolStripSeparator4";
            this.ToolStripSeparator4.Size = new System.Drawing.Size(214, 6);
            // 
            // miEnd
            // 
            this.miEnd.Image = global::TalteVan.My.Resources.Resources.cross;
            this.miEnd.Name = "miEnd";
            this.miEnd.Size = new System.Drawing.Size(217, 22);
            this.miEnd.Text = "Beenden";
            // 
            // miEdit
            // 
            this.miEdit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miSelect,
            this.miDefineCells});
            this.miEdit.Name = "miEdit";
            this.miEdit.Size = new System.Drawing.Size(75, 20);
            this.miEdit.Text = "Bearbeiten";
            // 
            // miSelect
            // 
            this.miSelect.Image = global::TalteVan.My.Resources.Resources.SelektionÜbernehmen;
            this.miSelect.Name = "miSelect";
            this.miSelect.Size = new System.Drawing.Size(202, 22);
            this.miSelect.Text = "Selektion übernehmen";
            // 
            // miDefineCells
            // 
            this.miDefineCells.Image = global::TalteVan.My.Resources.Resources.EingabezellenDefinieren;
            this.miDefineCells.Name = "miDefineCells";
            this.miDefineCells.Size = new System.Drawing.Size(202, 22);
            this.miDefineCells.Text = "Eingabezellen definieren";
            // 
            // miView
            // 
            this.miView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miShowHideLog});
            this.miView.Name = "miView";
            this.miView.Size = new System.Drawing.Size(59, 20);
            this.miView.Text = "Ansicht";
            // 
            // miShowHideLog
            // 
            this.miShowHideLog.CheckOnClick = true;
            this.miShowHideLog.Image = global::TalteVan.My.Resources.Resources.Log;
            this.miShowHideLog.Name = "miShowHideLog";
            this.miShowHideLog.Size = new System.Drawing.Size(216, 22);
            this.miShowHideLog.Text = "Log anzeigen / ausblenden";
            // 
            // miExtras
            // 
            this.miExtras.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miTest,
            this.miTestToLine,
            this.miTestLine,
            this.ToolStripMenuItem1,
            this.miWorkbookDesigner});
            this.miExtras.Name = "miExtras";
            this.miExtras.Size = new System.Drawing.Size(49, 20);
            this.miExtras.Text = "Extras";
            // 
            // miTest
            // 
            this.miTest.Image = global::TalteVan.My.Resources.Resources.Testen;
            this.miTest.Name = "miTest";
            this.miTest.ShortcutKeys = System.Windows.Forms.Keys.F5;
            this.miTest.Size = new System.Drawing.Size(307, 22);
            this.miTest.Text = "Testen";
            // 
            // miTestToLine
            // 
            this.miTestToLine.Image = global::TalteVan.My.Resources.Resources.StepOver;
            this.miTestToLine.Name = "miTestToLine";
            this.miTestToLine.ShortcutKeys = (System.Windows.Forms.Keys.F11 | System.Windows.Forms.Keys.Shift);
            this.miTestToLine.Size = new System.Drawing.Size(307, 22);
            this.miTestToLine.Text = "Testen bis aktuelle Zeile";
            // 
            // miTestLine
            // 
            this.miTestLine.Image = global::TalteVan.My.Resources.Resources.StepIn;
            this.miTestLine.Name = "miTestLine";
            this.miTestLine.ShortcutKeys = System.Windows.Forms.Keys.F11;
            this.miTestLine.Size = new System.Drawing.Size(307, 22);
            this.miTestLine.Text = "Testen aktive Zeile";
            // 
            // ToolStripMenuItem1
            // 
            this.ToolStripMenuItem1.Name = "ToolStripMenuItem1";
            this.ToolStripMenuItem1.Size = new System.Drawing.Size(304, 6);
            // 
            // miWorkbookDesigner
            // 
            this.miWorkbookDesigner.Image = global::TalteVan.My.Resources.Resources.WorkbookDesigner;
            this.miWorkbookDesigner.Name = "miWorkbookDesigner";
            this.miWorkbookDesigner.Size = new System.Drawing.Size(307, 22);
            this.miWorkbookDesigner.Text = "Workbook Designer";
            // 
            // miHelp
            // 
            this.miHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miShowHelp,
            this.miInfo});
            this.miHelp.Name = "miHelp";
            this.miHelp.Size = new System.Drawing.Size(44, 20);
            this.miHelp.Text = "Hilfe";
            // 
            // miShowHelp
            // 
            this.miShowHelp.Image = global::TalteVan.My.Resources.Resources.Hilfe;
            this.miShowHelp.Name = "miShowHelp";
            this.miShowHelp.Size = new System.Drawing.Size(149, 22);
            this.miShowHelp.Text = "Hilfe anzeigen";
            // 
            // miInfo
            // 
            this.miInfo.Image = global::TalteVan.My.Resources.Resources.info;
            this.miInfo.Name = "miInfo";
            this.miInfo.Size = new System.Drawing.Size(149, 22);
            this.miInfo.Text = "Info";
            // 
            // ExcelAdmin
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(736, 611);
            this.Controls.Add(this.scExcelAndLogAndToolstrip);
            this.Controls.Add(this.StatusStrip1);
            this.Controls.Add(this.MenuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MainMenuStrip = this.MenuStrip1;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(319, 267);
            this.Name = "ExcelAdmin";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "MacroSheet Administration";
            this.tstTools.ResumeLayout(false);
            this.tstTools.PerformLayout();
            this.StatusStrip1.ResumeLayout(false);
            this.StatusStrip1.PerformLayout();
            this.scExcelAndLogAndToolstrip.Panel1.ResumeLayout(false);
            this.scExcelAndLogAndToolstrip.Panel1.PerformLayout();
            this.scExcelAndLogAndToolstrip.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.scExcelAndLogAndToolstrip)).EndInit();
            this.scExcelAndLogAndToolstrip.ResumeLayout(false);
            this.scTreeviewExcel.Panel1.ResumeLayout(false);
            this.scTreeviewExcel.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.scTreeviewExcel)).EndInit();
            this.scTreeviewExcel.ResumeLayout(false);
            this.scWorkbookAndFormulaBar.Panel1.ResumeLayout(false);
            this.scWorkbookAndFormulaBar.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.scWorkbookAndFormulaBar)).EndInit();
            this.scWorkbookAndFormulaBar.ResumeLayout(false);
            this.MenuStrip1.ResumeLayout(false);
            this.MenuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		/// <summary>
		/// Backing field for the toolbar holding the save, select, define-cells, log, test,
		/// designer and help buttons; it is assigned in InitializeComponent.
		/// </summary>
		private ToolStrip _tstTools;
		
		internal virtual ToolStrip tstTools
		{
			// Like every control property of this form, both accessors carry
			// MethodImplOptions.Synchronized, so each get or set locks on the form instance while
			// it runs.
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _tstTools;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_tstTools = value;
			}
		}
		
		private ToolStripButton _tsbSave;
		
		internal virtual ToolStripButton tsbSave
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _tsbSave;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// Every wired control below uses the same setter pattern: build delegates for its
				// handlers, detach them from the control currently stored, store the new value and
				// attach them to it. Delegates for the same method on the same instance compare
				// equal, so the -= calls remove the subscriptions made by the previous assignment,
				// and reassigning a control never leaves handlers on both the old and the new one.
				var boundHandlers = new EventHandler(this.uiButton_MouseLeave);
				var boundHandlers1 = new EventHandler(this.uiButton_MouseHover);
				// Shares tsbSave_Click with miSave, so the toolbar button and the File menu entry
				// save the same way.
				var boundHandlers2 = new EventHandler(this.tsbSave_Click);
				if (_tsbSave != null)
				{
					_tsbSave.MouseLeave -= boundHandlers;
					_tsbSave.MouseHover -= boundHandlers1;
					_tsbSave.Click -= boundHandlers2;
				}

				_tsbSave = value;
				if (_tsbSave != null)
				{
					_tsbSave.MouseLeave += boundHandlers;
					_tsbSave.MouseHover += boundHandlers1;
					_tsbSave.Click += boundHandlers2;
				}
			}
		}
		
		private ToolStripButton _tsbSelect;
		
		internal virtual ToolStripButton tsbSelect
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _tsbSelect;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				var boundHandlers = new EventHandler(this.uiButton_MouseLeave);
				var boundHandlers1 = new EventHandler(this.uiButton_MouseHover);
				// tsbSelect and miSelect both end up in tsbSelect_Click.
				var boundHandlers2 = new EventHandler(this.tsbSelect_Click);
				if (_tsbSelect != null)
				{
					_tsbSelect.MouseLeave -= boundHandlers;
					_tsbSelect.MouseHover -= boundHandlers1;
					_tsbSelect.Click -= boundHandlers2;
				}

				_tsbSelect = value;
				if (_tsbSelect != null)
				{
					_tsbSelect.MouseLeave += boundHandlers;
					_tsbSelect.MouseHover += boundHandlers1;
					_tsbSelect.Click += boundHandlers2;
				}
			}
		}
		
		private ToolStripButton _tsbDefineCells;
		
		internal virtual ToolStripButton tsbDefineCells
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _tsbDefineCells;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				var boundHandlers = new EventHandler(this.uiButton_MouseLeave);
				// Routes to tsbInputCells_Click, as miDefineCells does; the handlers are listed in
				// another order here, which does not change which event fires which handler.
				var boundHandlers1 = new EventHandler(this.tsbInputCells_Click);
				var boundHandlers2 = new EventHandler(this.uiButton_MouseHover);
				if (_tsbDefineCells != null)
				{
					_tsbDefineCells.MouseLeave -= boundHandlers;
					_tsbDefineCells.Click -= boundHandlers1;
					_tsbDefineCells.MouseHover -= boundHandlers2;
				}

				_tsbDefineCells = value;
				if (_tsbDefineCells != null)
				{
					_tsbDefineCells.MouseLeave += boundHandlers;
					_tsbDefineCells.Click += boundHandlers1;
					_tsbDefineCells.MouseHover += boundHandlers2;
				}
			}
		}

		private ToolStripButton _tsbTest;
		
		internal virtual ToolStripButton tsbTest
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _tsbTest;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				var boundHandlers = new EventHandler(this.uiButton_MouseLeave);
				var boundHandlers1 = new EventHandler(this.uiButton_MouseHover);
				// tsbTest, tsbTestToLine, tsbTestLine and the three matching menu items all
				// subscribe this one handler; tsbTest_Click decides from the sender whether to run
				// all rows, the rows up to the active one, or a single row.
				var boundHandlers2 = new EventHandler(this.tsbTest_Click);
				if (_tsbTest != null)
				{
					_tsbTest.MouseLeave -= boundHandlers;
					_tsbTest.MouseHover -= boundHandlers1;
					_tsbTest.Click -= boundHandlers2;
				}

				_tsbTest = value;
				if (_tsbTest != null)
				{
					_tsbTest.MouseLeave += boundHandlers;
					_tsbTest.MouseHover += boundHandlers1;
					_tsbTest.Click += boundHandlers2;
				}
			}
		}
		
		private ToolStripButton _tsbWbDesigner;
		
		internal virtual ToolStripButton tsbWbDesigner
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _tsbWbDesigner;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				var boundHandlers = new EventHandler(this.uiButton_MouseLeave);
				var boundHandlers1 = new EventHandler(this.uiButton_MouseHover);
				// Shared with miWorkbookDesigner; both open a WorkbookDesigner on the current
				// workbook set.
				var boundHandlers2 = new EventHandler(this.tsbWbDesigner_Click);
				if (_tsbWbDesigner != null)
				{
					_tsbWbDesigner.MouseLeave -= boundHandlers;
					_tsbWbDesigner.MouseHover -= boundHandlers1;
					_tsbWbDesigner.Click -= boundHandlers2;
				}

				_tsbWbDesigner = value;
				if (_tsbWbDesigner != null)
				{
					_tsbWbDesigner.MouseLeave += boundHandlers;
					_tsbWbDesigner.MouseHover += boundHandlers1;
					_tsbWbDesigner.Click += boundHandlers2;
				}
			}
		}
		
		/// <summary>
		/// Separators are stored without any event wiring; they only structure the toolbar and
		/// menus.
		/// </summary>
		private ToolStripSeparator _ToolStripSeparator1;
		
		internal virtual ToolStripSeparator ToolStripSeparator1
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _ToolStripSeparator1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_ToolStripSeparator1 = value;
			}
		}
		
		private ToolStripSeparator _ToolStripSeparator2;
		
		internal virtual ToolStripSeparator ToolStripSeparator2
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _ToolStripSeparator2;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_ToolStripSeparator2 = value;
			}
		}
		
		private StatusStrip _StatusStrip1;
		
		internal virtual StatusStrip StatusStrip1
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _StatusStrip1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_StatusStrip1 = value;
			}
		}
		
		private ToolStripButton _tsbHelp;
		
		internal virtual ToolStripButton tsbHelp
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _tsbHelp;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				var boundHandlers = new EventHandler(this.uiButton_MouseLeave);
				var boundHandlers1 = new EventHandler(this.uiButton_MouseHover);
				var boundHandlers2 = new EventHandler(this.tsbHelp_Click);
				if (_tsbHelp != null)
				{
					_tsbHelp.MouseLeave -= boundHandlers;
					_tsbHelp.MouseHover -= boundHandlers1;
					_tsbHelp.Click -= boundHandlers2;
				}

				_tsbHelp = value;
				if (_tsbHelp != null)
				{
					_tsbHelp.MouseLeave += boundHandlers;
					_tsbHelp.MouseHover += boundHandlers1;
					_tsbHelp.Click += boundHandlers2;
				}
			}
		}
		
		/// <summary>
		/// The SpreadsheetGear view that shows the MacroSheet; AdminWb exposes it to other code.
		/// </summary>
		private WorkbookView _adminWorkbook;

		private WorkbookView adminWorkbook
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _adminWorkbook;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// Each time the cell selection moves, excelSheetAdmin_RangeSelectionChanged tries
				// to select the matching object in SolidWorks.
				var boundHandlers = new RangeSelectionChangedEventHandler(this.excelSheetAdmin_RangeSelectionChanged);
				if (_adminWorkbook != null)
				{
					_adminWorkbook.RangeSelectionChanged -= boundHandlers;
				}

				_adminWorkbook = value;
				if (_adminWorkbook != null)
				{
					_adminWorkbook.RangeSelectionChanged += boundHandlers;
				}
			}
		}
		
		/// <summary>
		/// First item of StatusStrip1; tvMacroSheets_AfterSelect writes to it through
		/// StatusStrip1.Items[0] rather than through this field.
		/// </summary>
		private ToolStripStatusLabel _statusLabel;
		
		internal virtual ToolStripStatusLabel statusLabel
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _statusLabel;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_statusLabel = value;
			}
		}
		
		private ToolStripButton _tsbShowHideLog;
		
		internal virtual ToolStripButton tsbShowHideLog
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _tsbShowHideLog;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				var boundHandlers = new EventHandler(this.uiButton_MouseLeave);
				var boundHandlers1 = new EventHandler(this.uiButton_MouseHover);
				// The toolbar button and miShowHideLog both toggle the log pane through
				// tsbLog_Click.
				var boundHandlers2 = new EventHandler(this.tsbLog_Click);
				if (_tsbShowHideLog != null)
				{
					_tsbShowHideLog.MouseLeave -= boundHandlers;
					_tsbShowHideLog.MouseHover -= boundHandlers1;
					_tsbShowHideLog.Click -= boundHandlers2;
				}

				_tsbShowHideLog = value;
				if (_tsbShowHideLog != null)
				{
					_tsbShowHideLog.MouseLeave += boundHandlers;
					_tsbShowHideLog.MouseHover += boundHandlers1;
					_tsbShowHideLog.Click += boundHandlers2;
				}
			}
		}
		
		private SplitContainer _scExcelAndLogAndToolstrip;
		
		internal virtual SplitContainer scExcelAndLogAndToolstrip
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _scExcelAndLogAndToolstrip;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_scExcelAndLogAndToolstrip = value;
			}
		}
		
		private SplitContainer _scTreeviewExcel;
		
		internal virtual SplitContainer scTreeviewExcel
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _scTreeviewExcel;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_scTreeviewExcel = value;
			}
		}
		
		private TreeView _tvMacroSheets;
		
		internal virtual TreeView tvMacroSheets
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _tvMacroSheets;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// The tree sits in Panel1 of scTreeviewExcel, which InitializeComponent collapses;
				// selecting a node shows the sheet name stored in its Tag in the status bar.
				var boundHandlers = new TreeViewEventHandler(this.tvMacroSheets_AfterSelect);
				if (_tvMacroSheets != null)
				{
					_tvMacroSheets.AfterSelect -= boundHandlers;
				}

				_tvMacroSheets = value;
				if (_tvMacroSheets != null)
				{
					_tvMacroSheets.AfterSelect += boundHandlers;
				}
			}
		}
		
		private MenuStrip _MenuStrip1;
		
		internal virtual MenuStrip MenuStrip1
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _MenuStrip1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_MenuStrip1 = value;
			}
		}
		
		private ToolStripMenuItem _miFile;
		
		internal virtual ToolStripMenuItem miFile
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _miFile;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_miFile = value;
			}
		}
		
		private ToolStripMenuItem _miSave;
		
		internal virtual ToolStripMenuItem miSave
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _miSave;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				var boundHandlers = new EventHandler(this.uiButton_MouseLeave);
				var boundHandlers1 = new EventHandler(this.uiButton_MouseHover);
				var boundHandlers2 = new EventHandler(this.tsbSave_Click);
				if (_miSave != null)
				{
					_miSave.MouseLeave -= boundHandlers;
					_miSave.MouseHover -= boundHandlers1;
					_miSave.Click -= boundHandlers2;
				}

				_miSave = value;
				if (_miSave != null)
				{
					_miSave.MouseLeave += boundHandlers;
					_miSave.MouseHover += boundHandlers1;
					_miSave.Click += boundHandlers2;
				}
			}
		}
		
		private ToolStripMenuItem _miEnd;
		
		internal virtual ToolStripMenuItem miEnd
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _miEnd;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				var boundHandlers = new EventHandler(this.uiButton_MouseLeave);
				var boundHandlers1 = new EventHandler(this.uiButton_MouseHover);
				// miEnd_Click calls Close, so ending from the menu still passes through
				// ExcelAdmin_FormClosing and its save prompt.
				var boundHandlers2 = new EventHandler(this.miEnd_Click);
				if (_miEnd != null)
				{
					_miEnd.MouseLeave -= boundHandlers;
					_miEnd.MouseHover -= boundHandlers1;
					_miEnd.Click -= boundHandlers2;
				}

				_miEnd = value;
				if (_miEnd != null)
				{
					_miEnd.MouseLeave += boundHandlers;
					_miEnd.MouseHover += boundHandlers1;
					_miEnd.Click += boundHandlers2;
				}
			}
		}
		
		private ToolStripMenuItem _miEdit;
		
		internal virtual ToolStripMenuItem miEdit
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _miEdit;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_miEdit = value;
			}
		}
		
		private ToolStripMenuItem _miSelect;
		
		internal virtual ToolStripMenuItem miSelect
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _miSelect;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				var boundHandlers = new EventHandler(this.uiButton_MouseLeave);
				var boundHandlers1 = new EventHandler(this.uiButton_MouseHover);
				var boundHandlers2 = new EventHandler(this.tsbSelect_Click);
				if (_miSelect != null)
				{
					_miSelect.MouseLeave -= boundHandlers;
					_miSelect.MouseHover -= boundHandlers1;
					_miSelect.Click -= boundHandlers2;
				}

				_miSelect = value;
				if (_miSelect != null)
				{
					_miSelect.MouseLeave += boundHandlers;
					_miSelect.MouseHover += boundHandlers1;
					_miSelect.Click += boundHandlers2;
				}
			}
		}
		
		private ToolStripMenuItem _miDefineCells;
		
		internal virtual ToolStripMenuItem miDefineCells
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _miDefineCells;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				var boundHandlers = new EventHandler(this.uiButton_MouseLeave);
				var boundHandlers1 = new EventHandler(this.tsbInputCells_Click);
				var boundHandlers2 = new EventHandler(this.uiButton_MouseHover);
				if (_miDefineCells != null)
				{
					_miDefineCells.MouseLeave -= boundHandlers;
					_miDefineCells.Click -= boundHandlers1;
					_miDefineCells.MouseHover -= boundHandlers2;
				}

				_miDefineCells = value;
				if (_miDefineCells != null)
				{
					_miDefineCells.MouseLeave += boundHandlers;
					_miDefineCells.Click += boundHandlers1;
					_miDefineCells.MouseHover += boundHandlers2;
				}
			}
		}
		
		private ToolStripMenuItem _miView;
		
		internal virtual ToolStripMenuItem miView
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _miView;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_miView = value;
			}
		}
		
		private ToolStripMenuItem _miShowHideLog;
		
		internal virtual ToolStripMenuItem miShowHideLog
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _miShowHideLog;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				var boundHandlers = new EventHandler(this.uiButton_MouseLeave);
				var boundHandlers1 = new EventHandler(this.uiButton_MouseHover);
				var boundHandlers2 = new EventHandler(this.tsbLog_Click);
				if (_miShowHideLog != null)
				{
					_miShowHideLog.MouseLeave -= boundHandlers;
					_miShowHideLog.MouseHover -= boundHandlers1;
					_miShowHideLog.Click -= boundHandlers2;
				}

				_miShowHideLog = value;
				if (_miShowHideLog != null)
				{
					_miShowHideLog.MouseLeave += boundHandlers;
					_miShowHideLog.MouseHover += boundHandlers1;
					_miShowHideLog.Click += boundHandlers2;
				}
			}
		}
		
		private ToolStripMenuItem _miExtras;
		
		internal virtual ToolStripMenuItem miExtras
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _miExtras;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_miExtras = value;
			}
		}
		
		private ToolStripMenuItem _miTest;
		
		internal virtual ToolStripMenuItem miTest
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _miTest;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				var boundHandlers = new EventHandler(this.uiButton_MouseLeave);
				var boundHandlers1 = new EventHandler(this.uiButton_MouseHover);
				// miTest carries the F5 shortcut, miTestLine F11 and miTestToLine Shift+F11;
				// ExcelAdmin_KeyUp checks these values so the keys are not handled twice.
				var boundHandlers2 = new EventHandler(this.tsbTest_Click);
				if (_miTest != null)
				{
					_miTest.MouseLeave -= boundHandlers;
					_miTest.MouseHover -= boundHandlers1;
					_miTest.Click -= boundHandlers2;
				}

				_miTest = value;
				if (_miTest != null)
				{
					_miTest.MouseLeave += boundHandlers;
					_miTest.MouseHover += boundHandlers1;
					_miTest.Click += boundHandlers2;
				}
			}
		}
		
		private ToolStripMenuItem _miWorkbookDesigner;
		
		internal virtual ToolStripMenuItem miWorkbookDesigner
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _miWorkbookDesigner;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				var boundHandlers = new EventHandler(this.uiButton_MouseLeave);
				var boundHandlers1 = new EventHandler(this.uiButton_MouseHover);
				var boundHandlers2 = new EventHandler(this.tsbWbDesigner_Click);
				if (_miWorkbookDesigner != null)
				{
					_miWorkbookDesigner.MouseLeave -= boundHandlers;
					_miWorkbookDesigner.MouseHover -= boundHandlers1;
					_miWorkbookDesigner.Click -= boundHandlers2;
				}

				_miWorkbookDesigner = value;
				if (_miWorkbookDesigner != null)
				{
					_miWorkbookDesigner.MouseLeave += boundHandlers;
					_miWorkbookDesigner.MouseHover += boundHandlers1;
					_miWorkbookDesigner.Click += boundHandlers2;
				}
			}
		}
		
		private ToolStripMenuItem _miHelp;
		
		internal virtual ToolStripMenuItem miHelp
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _miHelp;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_miHelp = value;
			}
		}
		
		private ToolStripMenuItem _miShowHelp;
		
		internal virtual ToolStripMenuItem miShowHelp
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _miShowHelp;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				var boundHandlers = new EventHandler(this.uiButton_MouseLeave);
				var boundHandlers1 = new EventHandler(this.uiButton_MouseHover);
				var boundHandlers2 = new EventHandler(this.tsbHelp_Click);
				if (_miShowHelp != null)
				{
					_miShowHelp.MouseLeave -= boundHandlers;
					_miShowHelp.MouseHover -= boundHandlers1;
					_miShowHelp.Click -= boundHandlers2;
				}

				_miShowHelp = value;
				if (_miShowHelp != null)
				{
					_miShowHelp.MouseLeave += boundHandlers;
					_miShowHelp.MouseHover += boundHandlers1;
					_miShowHelp.Click += boundHandlers2;
				}
			}
		}
		
		private ToolStripMenuItem _miInfo;
		
		internal virtual ToolStripMenuItem miInfo
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _miInfo;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				var boundHandlers = new EventHandler(this.uiButton_MouseLeave);
				var boundHandlers1 = new EventHandler(this.uiButton_MouseHover);
				// miInfo has no toolbar twin; its hint is chosen separately in
				// uiButton_MouseHover.
				var boundHandlers2 = new EventHandler(this.miInfo_Click);
				if (_miInfo != null)
				{
					_miInfo.MouseLeave -= boundHandlers;
					_miInfo.MouseHover -= boundHandlers1;
					_miInfo.Click -= boundHandlers2;
				}

				_miInfo = value;
				if (_miInfo != null)
				{
					_miInfo.MouseLeave += boundHandlers;
					_miInfo.MouseHover += boundHandlers1;
					_miInfo.Click += boundHandlers2;
				}
			}
		}
		
		private ToolStripSeparator _ToolStripSeparator3;
		
		internal virtual ToolStripSeparator ToolStripSeparator3
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _ToolStripSeparator3;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_ToolStripSeparator3 = value;
			}
		}
		
		private ToolStripSeparator _ToolStripSeparator4;
		
		internal virtual ToolStripSeparator ToolStripSeparator4
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _ToolStripSeparator4;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_ToolStripSeparator4 = value;
			}
		}
		
		/// <summary>
		/// Shows the hint of the menu item or button under the mouse and is emptied again on
		/// MouseLeave.
		/// </summary>
		private ToolStripStatusLabel _infoLabel;
		
		internal virtual ToolStripStatusLabel infoLabel
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _infoLabel;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_infoLabel = value;
			}
		}
		
		/// <summary>
		/// Log pane text box, cleared at the start of each test run;
		/// MacroSheetLog.InitializeRichTextBoxLogger receives the control name "rtbLog" together
		/// with the form name.
		/// </summary>
		private RichTextBox _rtbLog;
		
		internal virtual RichTextBox rtbLog
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _rtbLog;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_rtbLog = value;
			}
		}
		
		private ToolStripMenuItem _miCopyMasterAssembly;
		
		internal virtual ToolStripMenuItem miCopyMasterAssembly
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _miCopyMasterAssembly;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				var boundHandlers = new EventHandler(this.uiButton_MouseLeave);
				var boundHandlers1 = new EventHandler(this.uiButton_MouseHover);
				// tsbCopyMacroSheet_Click is static, so this delegate has no target instance; it
				// still compares equal across assignments, so the -= works as it does for the
				// other items.
				var boundHandlers2 = new EventHandler(tsbCopyMacroSheet_Click);
				if (_miCopyMasterAssembly != null)
				{
					_miCopyMasterAssembly.MouseLeave -= boundHandlers;
					_miCopyMasterAssembly.MouseHover -= boundHandlers1;
					_miCopyMasterAssembly.Click -= boundHandlers2;
				}

				_miCopyMasterAssembly = value;
				if (_miCopyMasterAssembly != null)
				{
					_miCopyMasterAssembly.MouseLeave += boundHandlers;
					_miCopyMasterAssembly.MouseHover += boundHandlers1;
					_miCopyMasterAssembly.Click += boundHandlers2;
				}
			}
		}
		
		private SplitContainer _scWorkbookAndFormulaBar;
		
		internal virtual SplitContainer scWorkbookAndFormulaBar
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _scWorkbookAndFormulaBar;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_scWorkbookAndFormulaBar = value;
			}
		}
		
		private ToolStripButton _tsbTestToLine;
		
		internal virtual ToolStripButton tsbTestToLine
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _tsbTestToLine;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				var boundHandlers = new EventHandler(this.uiButton_MouseLeave);
				var boundHandlers1 = new EventHandler(this.uiButton_MouseHover);
				// Test-to-line uses the shared test handler; the sender is what makes it stop at
				// the active row.
				var boundHandlers2 = new EventHandler(this.tsbTest_Click);
				if (_tsbTestToLine != null)
				{
					_tsbTestToLine.MouseLeave -= boundHandlers;
					_tsbTestToLine.MouseHover -= boundHandlers1;
					_tsbTestToLine.Click -= boundHandlers2;
				}

				_tsbTestToLine = value;
				if (_tsbTestToLine != null)
				{
					_tsbTestToLine.MouseLeave += boundHandlers;
					_tsbTestToLine.MouseHover += boundHandlers1;
					_tsbTestToLine.Click += boundHandlers2;
				}
			}
		}
		
		private ToolStripButton _tsbTestLine;
		
		internal virtual ToolStripButton tsbTestLine
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _tsbTestLine;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				var boundHandlers = new EventHandler(this.uiButton_MouseLeave);
				var boundHandlers1 = new EventHandler(this.uiButton_MouseHover);
				var boundHandlers2 = new EventHandler(this.tsbTest_Click);
				if (_tsbTestLine != null)
				{
					_tsbTestLine.MouseLeave -= boundHandlers;
					_tsbTestLine.MouseHover -= boundHandlers1;
					_tsbTestLine.Click -= boundHandlers2;
				}

				_tsbTestLine = value;
				if (_tsbTestLine != null)
				{
					_tsbTestLine.MouseLeave += boundHandlers;
					_tsbTestLine.MouseHover += boundHandlers1;
					_tsbTestLine.Click += boundHandlers2;
				}
			}
		}
		
		private FormulaBar _adminFormulaBar;
		
		private FormulaBar adminFormulaBar
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _adminFormulaBar;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_adminFormulaBar = value;
			}
		}
		
		private ToolStripSeparator _ToolStripSeparator5;
		
		internal virtual ToolStripSeparator ToolStripSeparator5
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _ToolStripSeparator5;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_ToolStripSeparator5 = value;
			}
		}
		
		private ToolStripMenuItem _miTestToLine;
		
		internal virtual ToolStripMenuItem miTestToLine
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _miTestToLine;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				var boundHandlers = new EventHandler(this.uiButton_MouseLeave);
				var boundHandlers1 = new EventHandler(this.uiButton_MouseHover);
				var boundHandlers2 = new EventHandler(this.tsbTest_Click);
				if (_miTestToLine != null)
				{
					_miTestToLine.MouseLeave -= boundHandlers;
					_miTestToLine.MouseHover -= boundHandlers1;
					_miTestToLine.Click -= boundHandlers2;
				}

				_miTestToLine = value;
				if (_miTestToLine != null)
				{
					_miTestToLine.MouseLeave += boundHandlers;
					_miTestToLine.MouseHover += boundHandlers1;
					_miTestToLine.Click += boundHandlers2;
				}
			}
		}
		
		private ToolStripMenuItem _miTestLine;
		
		internal virtual ToolStripMenuItem miTestLine
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _miTestLine;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				var boundHandlers = new EventHandler(this.uiButton_MouseLeave);
				var boundHandlers1 = new EventHandler(this.uiButton_MouseHover);
				var boundHandlers2 = new EventHandler(this.tsbTest_Click);
				if (_miTestLine != null)
				{
					_miTestLine.MouseLeave -= boundHandlers;
					_miTestLine.MouseHover -= boundHandlers1;
					_miTestLine.Click -= boundHandlers2;
				}

				_miTestLine = value;
				if (_miTestLine != null)
				{
					_miTestLine.MouseLeave += boundHandlers;
					_miTestLine.MouseHover += boundHandlers1;
					_miTestLine.Click += boundHandlers2;
				}
			}
		}
		
		private ToolStripSeparator _ToolStripMenuItem1;
		
		internal virtual ToolStripSeparator ToolStripMenuItem1
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _ToolStripMenuItem1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_ToolStripMenuItem1 = value;
			}
		}
		
		private ToolStripProgressBar _tspbProgress;

		/// <summary>
		/// The progress bar starts hidden, is shown only while a test run is in progress and is
		/// advanced by _selectionHandler_Progress.
		/// </summary>
		private ToolStripProgressBar tspbProgress
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _tspbProgress;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_tspbProgress = value;
			}
		}

		/// <summary>
		/// Container for designer components, released in Dispose.
		/// </summary>
		private IContainer components;

		/// <summary>
		/// Chosen in InitializeMacroSheet from the active document type. Refresh is called on the
		/// active workbook when the sheet is set up and at the start of each test run, where its
		/// bool result decides whether the run happens at all.
		/// </summary>
		private SelectionStringRefresherBase _selectionStringRefresher;
		
		private SwxSelectionHandler __selectionHandler;

		private SwxSelectionHandler _selectionHandler
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return __selectionHandler;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// Assigning a new handler moves the Progress subscription to it, so progress from
				// the handler currently stored drives tspbProgress.
				var boundHandlers = new SwxSelectionHandler.ProgressEventHandler(this._selectionHandler_Progress);
				if (__selectionHandler != null)
				{
					__selectionHandler.Progress -= boundHandlers;
				}

				__selectionHandler = value;
				if (__selectionHandler != null)
				{
					__selectionHandler.Progress += boundHandlers;
				}
			}
		}

		/// <summary>
		/// Speichert, ob die <see cref="Form"/>/Anwendung durch den Benutzer beim Start geschlossen wird, diese ist nötig um auf den Abbruch des Erstellens einer Masterbaugruppe zu prüfen.
		/// </summary>
		/// <remarks></remarks>
		private bool _userClosesApplicationOnStartUp;

		/// <summary>
		/// Speichert ob die <see cref="Form"/>/Anwendung vollständig geladen wurde
		/// </summary>
		/// <remarks></remarks>
		private bool _formLoaded;

		/// <summary>
		/// Starts as NotLoaded; in this form it changes only in AskUserToCreateNewMacroSheet, which
		/// sets LoadedLocalMasterSheet after a new sheet was created.
		/// </summary>
		private MacroSheetLoadState _sheetLoadState = MacroSheetLoadState.NotLoaded;
		
		private WorkbookDesigner __workbookDesigner;

		private WorkbookDesigner _workbookDesigner
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return __workbookDesigner;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// Storing a designer here attaches _workbookDesigner_FormClosed; setting the field
				// back to null in that handler detaches it again.
				var boundHandlers = new FormClosedEventHandler(this._workbookDesigner_FormClosed);
				if (__workbookDesigner != null)
				{
					__workbookDesigner.FormClosed -= boundHandlers;
				}

				__workbookDesigner = value;
				if (__workbookDesigner != null)
				{
					__workbookDesigner.FormClosed += boundHandlers;
				}
			}
		}

		/// <summary>
		/// Gibt den Zustand der Inhalte des MacroSheets an
		/// </summary>
		/// <value></value>
		/// <returns></returns>
		/// <remarks></remarks>
		public MacroSheetLoadState SheetLoadState
		{
			// Readable by any caller, but only this form can change the state through the private
			// setter.
			get
			{
				return _sheetLoadState;
			}
			private set
			{
				_sheetLoadState = value;
			}
		}

		/// <summary>
		/// Diese Eigenschaft gibt Zugriff auf das <see cref="WorkbookView"/> welches in dieser Form angezeigt wird.
		/// </summary>
		/// <value></value>
		/// <returns></returns>
		/// <remarks></remarks>
		public WorkbookView AdminWb
		{
			// Returns the same WorkbookView instance the form displays, so callers work on the
			// live sheet rather than a copy.
			get
			{
				return adminWorkbook;
			}
		}

		/// <summary>
		/// Backing field for ApiCall; false unless a caller sets it.
		/// </summary>
		private bool _apiCall;

		/// <summary>
		/// Bestimmt ob die <see cref="ExcelAdmin"/>-Form durch die API-Schnittstelle angezeigt wird
		/// </summary>
		/// <value></value>
		/// <returns></returns>
		/// <remarks></remarks>
		public bool ApiCall
		{
			get
			{
				return _apiCall;
			}
			// When true, ExcelAdmin_FormClosing returns right after computing the save info, so
			// closing shows no save prompt and saves nothing, even for a modified sheet.
			set
			{
				_apiCall = value;
			}
		}
		
		/// <summary>
		/// Read by InitializeMacroSheet: when true, the sheet is saved with MacroSheetSaver.Save
		/// right after it has been set up.
		/// </summary>
		private readonly bool _saveAfterWindowIsLoaded;

		internal ExcelAdmin(bool saveAfterWindowIsLoaded = false)
		{
			// Form events are attached first; the controls receive their handlers when
			// InitializeComponent assigns them through the properties above. InitializeUiLanguage
			// must follow InitializeComponent because it overwrites texts of controls that exist
			// only after that call. Storing saveAfterWindowIsLoaded last is still early enough,
			// since the flag is read only on the Load path.
			FormClosing += new FormClosingEventHandler(this.ExcelAdmin_FormClosing);
			KeyUp += new KeyEventHandler(this.ExcelAdmin_KeyUp);
			Load += new EventHandler(this.ExcelAdmin_Load);
			InitializeComponent();
			InitializeUiLanguage();
			_saveAfterWindowIsLoaded = saveAfterWindowIsLoaded;
		}

		private void InitializeUiLanguage()
		{
			// Replaces the German designer texts with localized resource strings; the Workbook
			// Designer and Info entries keep fixed texts.
			this.Text = Language.Dlg_ExcelAdmin_Title;
			miFile.Text = Language.Dlg_ExcelAdmin_miFile;
			miSave.Text = Language.Dlg_ExcelAdmin_miSave;
			miCopyMasterAssembly.Text = Language.Dlg_ExcelAdmin_miCopyMasterAssembly;
			miEnd.Text = Language.Dlg_ExcelAdmin_miEnd;
			miEdit.Text = Language.Dlg_ExcelAdmin_miEdit;
			miSelect.Text = Language.Dlg_ExcelAdmin_miSelect;
			miDefineCells.Text = Language.Dlg_ExcelAdmin_miDefineCells;
			miView.Text = Language.Dlg_ExcelAdmin_miView;
			miShowHideLog.Text = Language.Dlg_ExcelAdmin_ShowHideLog;
			miExtras.Text = Language.Dlg_ExcelAdmin_miExtras;
			miTest.Text = Language.Dlg_ExcelAdmin_miTest;
			miTestLine.Text = Language.Dlg_ExcelAdmin_miTestLine;
			miTestToLine.Text = Language.Dlg_ExcelAdmin_miTestToLine;
			miWorkbookDesigner.Text = "Workbook Designer";
			miHelp.Text = Language.Dlg_ExcelAdmin_miHelp;
			miShowHelp.Text = Language.Dlg_ExcelAdmin_miShowHelp;
			miInfo.Text = "Info";
			tsbSave.Text = Language.Dlg_ExcelAdmin_miSave;
			tsbSelect.Text = Language.Dlg_ExcelAdmin_miSelect;
			tsbDefineCells.Text = Language.Dlg_ExcelAdmin_miDefineCells;
			tsbShowHideLog.Text = Language.Dlg_ExcelAdmin_ShowHideLog;
			tsbTest.Text = Language.Dlg_ExcelAdmin_miTest;
			tsbTestLine.Text = Language.Dlg_ExcelAdmin_miTestLine;
			tsbTestToLine.Text = Language.Dlg_ExcelAdmin_miTestToLine;
			tsbWbDesigner.Text = "Workbook Designer";
			tsbHelp.Text = Language.Dlg_ExcelAdmin_miHelp;
		}

		private void ExcelAdmin_KeyUp(object sender, KeyEventArgs e)
		{
			// Shortcuts combined with Ctrl or Alt are left alone. KeyPreview lets the form see
			// these keys before the focused control. Keys that are menu shortcuts have already
			// run their command on key down.
			if (e.Control || e.Alt || e.KeyData == miTest.ShortcutKeys || e.KeyData == miTestLine.ShortcutKeys || e.KeyData == miTestToLine.ShortcutKeys)
			{
				return;
			}

			// F11 with Shift maps to test-to-line, F11 alone to test-line and F5 without Shift to
			// the full test. PerformClick raises the button's Click event, so the same
			// tsbTest_Click path and its sender checks apply.
			switch (e.KeyCode)
			{
				case Keys.F11:
					if (e.Shift)
					{
						tsbTestToLine.PerformClick();
					}
					else
					{
						tsbTestLine.PerformClick();
					}
					break;
				case Keys.F5:
					if (!e.Shift)
					{
						tsbTest.PerformClick();
					}
					break;
			}
		}

		private void ExcelAdmin_Load(object sender, EventArgs e)
		{
			// Only CanLoadMacroSheet actually loads a sheet. The other outcomes either ask whether
			// to create one (HasToCreateNewMacroSheet) or just show a message, leaving _formLoaded
			// false so the selection and test handlers stay inactive.
			switch (MacroSheetLoader.GetMacroSheetLoadInfo(adminWorkbook))
			{
				case MacroSheetLoadInfo.CanLoadMacroSheet:
					// A derived sheet is set up like a master sheet, but the user is first told
					// that it is not a master. Load states without a case here leave the form
					// uninitialized.
					switch (MacroSheetLoader.LoadSheet(adminWorkbook))
					{
						case MacroSheetLoadState.LoadedCentralMasterSheet:
							InitializeMacroSheet();
							break;
						case MacroSheetLoadState.LoadedLocalMasterSheet:
							InitializeMacroSheet();
							break;
						case MacroSheetLoadState.LoadedDerivedSheet:
							MessageBox.Show(Language.ExcelAdmin_Load_LoadedSheetIsNotMaster, Language.Warning_NotAnMacroSheetAssembly_Header, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
							InitializeMacroSheet();
							break;
					}
					break;
				case MacroSheetLoadInfo.HasToCreateNewMacroSheet:
					AskUserToCreateNewMacroSheet();
					break;
				case MacroSheetLoadInfo.NoMatchingMacroSheetFound:
					MessageBox.Show(Language.Info_NoMatchingMacroSheetForThisFile, Language.Info_NoMatchingMacroSheetForThisFile_Header, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					break;
				case MacroSheetLoadInfo.MacroSheetDoesntExist:
					MessageBox.Show(Language.TextMacroSheetNotExisting, Language.TextMacroSheetNotExisting_Header, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					break;
				case MacroSheetLoadInfo.NoSwxFileOpen:
					MessageBox.Show(Language.Warning_NoUsableSwxFileOpen, Language.Warning_NoUsableSwxFileOpen_Header, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					break;
			}
		}

		private void InitializeMacroSheet()
		{
			// The lock is held only while the active workbook's name is read and appended to the
			// localized title with " - " between them.
			adminWorkbook.GetLock();
			this.Text = Language.Dlg_ExcelAdmin_Title + " - " + adminWorkbook.ActiveWorkbook.Name;
			adminWorkbook.ReleaseLock();
			// Assemblies and parts get different refresher types; the same Refresh call is then
			// used for both.
			if (MacroSheetMain.GetInstance().ActiveDocumentType == swDocumentTypes_e.swDocASSEMBLY)
			{
				_selectionStringRefresher = new AssemblySelectionStringRefresher();
			}
			else if (MacroSheetMain.GetInstance().ActiveDocumentType == swDocumentTypes_e.swDocPART)
			{
				_selectionStringRefresher = new PartSelectionStringRefresher();
			}

			// Refresh runs first, then the SwxSelectionHandler is created on the same active
			// workbook; assigning it wires the Progress event.
			_selectionStringRefresher.Refresh(adminWorkbook.ActiveWorkbook);
			_selectionHandler = new SwxSelectionHandler(adminWorkbook.ActiveWorkbook);
			// _formLoaded becomes true only after both the refresher and the selection handler are
			// assigned, so the handlers that check it find both fields set.
			_formLoaded = true;
			// The logger is tied to this form's log pane by the names passed here.
			MacroSheetLog.InitializeRichTextBoxLogger("AdminRichTextBox", "ExcelAdmin", "rtbLog");
			if (_saveAfterWindowIsLoaded)
			{
				MacroSheetSaver.Save(adminWorkbook);
			}
		}

		private void AskUserToCreateNewMacroSheet()
		{
			// Yes with a successful CreateNewSheet sets up the new sheet as a local master; Yes
			// with a failed creation leaves the form open but uninitialized. No sets
			// _userClosesApplicationOnStartUp and closes the form, and ExcelAdmin_FormClosing
			// passes that flag on to GetSaveInfoForClosingMacroSheet.
			DialogResult answer = MessageBox.Show(Language.TextNotMacroSheetAssembly, Language.Warning_NotAnMacroSheetAssembly_Header, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
			if (answer == DialogResult.Yes)
			{
				if (MacroSheetCreator.CreateNewSheet(adminWorkbook))
				{
					SheetLoadState = MacroSheetLoadState.LoadedLocalMasterSheet;
					InitializeMacroSheet();
					_userClosesApplicationOnStartUp = false;
				}
			}
			else
			{
				_userClosesApplicationOnStartUp = true;
				Close();
			}
		}

		private void tsbSave_Click(object sender, EventArgs e)
		{
			// HasToSaveAsNewMasterSheet goes through SaveAsNewMaster and SaveMacroSheetCentral
			// through Save; any other save info leaves the sheet unsaved.
			switch (MacroSheetSaver.GetMacroSheetSaveInfo(adminWorkbook))
			{
				case MacroSheetSaveInfo.HasToSaveAsNewMasterSheet:
					MacroSheetSaver.SaveAsNewMaster(adminWorkbook);
					break;
				case MacroSheetSaveInfo.SaveMacroSheetCentral:
					MacroSheetSaver.Save(adminWorkbook);
					break;
			}
		}

		private void tsbSelect_Click(object sender, EventArgs e)
		{
			if (!_formLoaded)
			{
				return;
			}

			// Calls GetSelectedObject on the handler created in InitializeMacroSheet, which works
			// on the active workbook it was built with.
			_selectionHandler.GetSelectedObject();
		}

		private void tsbInputCells_Click(object sender, EventArgs e)
		{
			// The dialog is shown modeless and not disposed here; each click opens another
			// instance on the same view.
			WritableCellsDialog dialog = new WritableCellsDialog(adminWorkbook);
			dialog.Show();
		}

		private void tsbTest_Click(object sender, EventArgs e)
		{
			if (!_formLoaded)
			{
				return;
			}

			// Clearing and collapsing the log comes first, so each run starts with an empty,
			// hidden log pane.
			rtbLog.Clear();
			scExcelAndLogAndToolstrip.Panel2Collapsed = true;
			// When Refresh returns false, nothing is run and only the progress bar is hidden at
			// the end.
			if (_selectionStringRefresher.Refresh(adminWorkbook.ActiveWorkbook))
			{
				tspbProgress.Visible = true;
				int startRow = -1;
				int endRow = -1;
				int lastRow = -1;
				// The test mode depends only on the sender, so a toolbar button and its menu item
				// act alike.
				bool testToLine = sender == tsbTestToLine || sender == miTestToLine;
				bool testLine = sender == tsbTestLine || sender == miTestLine;

				if (testToLine || testLine)
				{
					// If reading the active cell throws, the exception is swallowed and both
					// bounds stay -1, so the run below covers all rows; the finally block releases
					// the workbook set lock on every path.
					try
					{
						adminWorkbook.ActiveWorkbookSet.GetLock();
						IWorksheet sheet = adminWorkbook.ActiveWorkbook.Worksheets[1];
						// ActiveCell.Row is zero-based, so activeRow is one higher. With the
						// cursor on row index 4, activeRow is 5: test-to-line uses startRow 0 and
						// endRow 4, test-line uses 5 to 5.
						int activeRow = sheet.WindowInfo.ActiveCell.Row + 1;
						if (testToLine)
						{
							startRow = 0;
							endRow = activeRow - 1;
						}
						else
						{
							startRow = activeRow;
							endRow = startRow;
						}
					}
					catch (Exception)
					{
					}
					finally
					{
						adminWorkbook.ActiveWorkbookSet.ReleaseLock();
					}
				}

				// Both bounds must be set for a partial run. The ranged overload's result minus
				// one becomes lastRow, which only test-line uses.
				if (startRow > -1 & endRow > -1)
				{
					lastRow = _selectionHandler.SetValuesOfSelectedSwxObjects(startRow, endRow) - 1;
				}
				else
				{
					_selectionHandler.SetValuesOfSelectedSwxObjects();
				}

				// Called with the active workbook after both partial and full runs.
				SwxCustomProperties.WriteInputCellPropertiesToSwx(adminWorkbook.ActiveWorkbook);

				// For test-line the entire row at index lastRow is selected afterwards; a lastRow
				// of 0 or less, including -1 after a failed read, leaves the selection unchanged.
				if (testLine && lastRow > 0)
				{
					try
					{
						adminWorkbook.ActiveWorkbookSet.GetLock();
						IWorksheet sheet = adminWorkbook.ActiveWorkbook.Worksheets[1];
						sheet.Cells[lastRow, 0].EntireRow.Select();
					}
					catch (Exception)
					{
					}
					finally
					{
						adminWorkbook.ActiveWorkbookSet.ReleaseLock();
					}
				}
			}

			// Hidden on every path, including when Refresh returned false and the bar was never
			// shown.
			tspbProgress.Visible = false;
		}

		private void tsbWbDesigner_Click(object sender, EventArgs e)
		{
			// The designer works on the whole workbook set and is shown modeless with the view as
			// owner, so Show returns at once and the lock covers only the setup. Storing it in
			// _workbookDesigner attaches the FormClosed handler.
			adminWorkbook.GetLock();
			WorkbookDesigner designer = new WorkbookDesigner(adminWorkbook.ActiveWorkbookSet);
			_workbookDesigner = designer;
			designer.Show(adminWorkbook);
			adminWorkbook.ReleaseLock();
		}

		private void _workbookDesigner_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Clearing the field first detaches the FormClosed handler. If every workbook was
			// closed inside the designer, the admin form has nothing left to show and closes as
			// well.
			_workbookDesigner = null;
			adminWorkbook.ActiveWorkbookSet.GetLock();
			int workbookCount = adminWorkbook.ActiveWorkbookSet.Workbooks.Count;
			adminWorkbook.ActiveWorkbookSet.ReleaseLock();
			if (workbookCount == 0)
			{
				Close();
			}
		}

		private void excelSheetAdmin_RangeSelectionChanged(object sender, RangeSelectionChangedEventArgs e)
		{
			// Selection changes while loading, or on a form whose sheet was never initialized, are
			// ignored.
			if (!_formLoaded)
			{
				return;
			}

			try
			{
				// Only selection changes on the worksheet at index 1 are forwarded; other sheets
				// are ignored.
				IWorksheet sheet = adminWorkbook.ActiveWorkbook.Worksheets[1];
				if ((object)adminWorkbook.ActiveSheet != sheet)
				{
					return;
				}

				adminWorkbook.GetLock();
				// Columns 0 to 4 of the active row fill name, type, value, read-only value and
				// value type of a MacroSheetDataRow. The lock is released before
				// SwxElemementSelector selects the element, so the SolidWorks call runs without
				// holding the workbook lock.
				int row = adminWorkbook.ActiveCell.Row;
				MacroSheetDataRow dataRow = new MacroSheetDataRow();
				dataRow.ObjectName = Conversions.ToString(sheet.Cells[row, 0].Value);
				dataRow.ObjectType = Conversions.ToString(sheet.Cells[row, 1].Value);
				dataRow.ObjectValue = Conversions.ToString(sheet.Cells[row, 2].Value);
				dataRow.ObjectReadOnlyValue = Conversions.ToString(sheet.Cells[row, 3].Value);
				dataRow.ObjectValueType = Conversions.ToString(sheet.Cells[row, 4].Value);
				adminWorkbook.ReleaseLock();
				SwxElemementSelector.GetInstance().SelectInSwx(dataRow);
			}
			catch (IndexOutOfRangeException)
			{
				// An IndexOutOfRangeException is only logged at Info level as a selection error;
				// other exception types are not caught here.
				MacroSheetLog.WriteLogMessage("Selection Error", NLog.LogLevel.Info, 0, null);
			}
		}

		private void ExcelAdmin_FormClosing(object sender, FormClosingEventArgs e)
		{
			// The save info is computed before the ApiCall check, using
			// _userClosesApplicationOnStartUp so that a creation declined at startup is passed to
			// the saver.
			MacroSheetSaveInfo saveInfo = MacroSheetSaver.GetSaveInfoForClosingMacroSheet(adminWorkbook, _userClosesApplicationOnStartUp);
			if (ApiCall)
			{
				return;
			}

			// MacroSheetWasModified asks Yes/No/Cancel: Yes saves and closes, No closes without
			// saving, and Cancel sets e.Cancel and keeps the form open. HasToSaveAsNewMasterSheet
			// saves as a new master without asking; other values close without saving.
			switch (saveInfo)
			{
				case MacroSheetSaveInfo.MacroSheetWasModified:
					DialogResult answer = MessageBox.Show(Language.Warning_SaveFileBeforeClosing, Language.Warning_SaveFileBeforeClosing_Header, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
					if (answer == DialogResult.Yes)
					{
						MacroSheetSaver.Save(adminWorkbook);
					}
					else if (answer == DialogResult.Cancel)
					{
						e.Cancel = true;
					}
					break;
				case MacroSheetSaveInfo.HasToSaveAsNewMasterSheet:
					MacroSheetSaver.SaveAsNewMaster(adminWorkbook);
					break;
			}
		}

		private void tsbHelp_Click(object sender, EventArgs e)
		{
			// The manual is looked up in the application directory. Process.Start opens it with
			// the program the shell associates with the file type, and a missing file makes the
			// click do nothing.
			FileInfo manual = new FileInfo(Path.Combine(My.MyProject.Application.Info.DirectoryPath, "Manual.pdf"));
			if (manual.Exists)
			{
				Process.Start(manual.FullName);
			}
		}

		private void tsbLog_Click(object sender, EventArgs e)
		{
			// Flips the collapsed state of the log pane below the workbook.
			scExcelAndLogAndToolstrip.Panel2Collapsed = !scExcelAndLogAndToolstrip.Panel2Collapsed;
		}

		private void tvMacroSheets_AfterSelect(object sender, TreeViewEventArgs e)
		{
			TreeView treeView = sender as TreeView;
			if (treeView != null && treeView.SelectedNode.Tag != null)
			{
				// The Tag is indexed late-bound at 1 and turned into text. An empty name shows the
				// not-existing message in the first status item; otherwise the name is shown with
				// a German prefix.
				string sheetName = NewLateBinding.LateIndexGet(treeView.SelectedNode.Tag, new object[] { 1 }, null).ToString();
				if (sheetName.Length == 0)
				{
					StatusStrip1.Items[0].Text = Language.TextMacroSheetNotExisting;
				}
				else
				{
					StatusStrip1.Items[0].Text = "MacroSheet heißt: " + sheetName;
				}
			}
		}

		private void miEnd_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void miInfo_Click(object sender, EventArgs e)
		{
			About.Show(My.MyProject.Application.Info.Title,
				Language.MenuHint,
				My.MyProject.Application.Info.Version.ToString(),
				My.MyProject.Application.Info.Copyright,
				My.MyProject.Application.Info.ProductName,
				My.MyProject.Application.Info.Trademark,
				"",
				MacroSheetMain.GetInstance().License,
				null);
		}

		private void uiButton_MouseHover(object sender, EventArgs e)
		{
			// Picks the hint by comparing the sender with the menu item and the toolbar button of
			// each command; an unmatched sender leaves the text unchanged. miCopyMasterAssembly
			// reuses its menu caption as hint.
			if (sender == miSave || sender == tsbSave)
			{
				infoLabel.Text = Language.Hint_ButtonSave;
			}
			else if (sender == miSelect || sender == tsbSelect)
			{
				infoLabel.Text = Language.Hint_ButtonSelect;
			}
			else if (sender == miDefineCells || sender == tsbDefineCells)
			{
				infoLabel.Text = Language.Hint_ButtonDefineCells;
			}
			else if (sender == miShowHideLog || sender == tsbShowHideLog)
			{
				infoLabel.Text = Language.Hint_ButtonShowHideLog;
			}
			else if (sender == miTest || sender == tsbTest)
			{
				infoLabel.Text = Language.Hint_ButtonTest;
			}
			else if (sender == miTestLine || sender == tsbTestLine)
			{
				infoLabel.Text = Language.Hint_ButtonTestLine;
			}
			else if (sender == miTestToLine || sender == tsbTestToLine)
			{
				infoLabel.Text = Language.Hint_ButtonTestToLine;
			}
			else if (sender == miWorkbookDesigner || sender == tsbWbDesigner)
			{
				infoLabel.Text = Language.Hint_ButtonWorkbookDesigner;
			}
			else if (sender == miShowHelp || sender == tsbHelp)
			{
				infoLabel.Text = Language.Hint_ButtonShowHelp;
			}
			else if (sender == miInfo)
			{
				infoLabel.Text = Language.Hint_ButtonInfo;
			}
			else if (sender == miCopyMasterAssembly)
			{
				infoLabel.Text = Language.Dlg_ExcelAdmin_miCopyMasterAssembly;
			}
		}

		private void uiButton_MouseLeave(object sender, EventArgs e)
		{
			// Any wired item leaving clears the hint, whichever one set it.
			infoLabel.Text = "";
		}

		internal void CollapseLogControl(bool collapse)
		{
			// Lets other code show or hide the log pane directly; true hides it.
			scExcelAndLogAndToolstrip.Panel2Collapsed = collapse;
		}

		private static void tsbCopyMacroSheet_Click(object sender, EventArgs e)
		{
			// Modal and disposed by the using block; only OK asks MacroSheetMain to restart the
			// admin UI, any other result leaves everything as it is. The method is static and uses
			// no form state.
			using (CopyMasterAssemblyDialog dialog = new CopyMasterAssemblyDialog())
			{
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					MacroSheetMain.GetInstance().RestartAdminUi();
				}
			}
		}

		private void _selectionHandler_Progress(object sender, SwxSelectionHandler.ProgressEventArgs e)
		{
			// Each update writes two values and ends on e.ProgressPercentage: at 40 the bar goes
			// to 41 then 40, at 100 it goes to 99 then 100. The intermediate step makes the final
			// write a real change of Value. With the default range of 0 to 100, both writes stay
			// in bounds for percentages from 0 to 100.
			if (e.ProgressPercentage <= 99)
			{
				tspbProgress.Value = e.ProgressPercentage + 1;
				tspbProgress.Value = e.ProgressPercentage;
			}
			else
			{
				tspbProgress.Value = 99;
				tspbProgress.Value = e.ProgressPercentage;
			}
		}
	}
}
