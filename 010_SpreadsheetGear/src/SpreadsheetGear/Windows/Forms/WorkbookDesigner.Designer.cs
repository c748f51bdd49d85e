using System.Collections.Generic;

namespace SpreadsheetGear.Windows.Forms
{
	partial class WorkbookDesigner
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// The formula bar the active workbook window's view shows its active cell in.
		/// </summary>
		internal FormulaBar FormulaBar
		{
			get { return formulaBar; }
		}

		/// <summary>
		/// Whether the windows hold Windows Forms or WPF views.
		/// </summary>
		internal WorkbookControlType ControlType
		{
			get { return _controlType; }
			set { _controlType = value; }
		}

		private WorkbookControlType _controlType;
		private PanelContext _uiManager;
		private RecentFileList _recentFileList;
		private DesignerIntegration _integration;
		private WorkbookAdapter _dialogManagerDelegate;
		private List<string> _filenames;
		private IWorkbook _startUpWorkbook;
		private bool _initializedComponent;
		private bool _formLoaded;
		private bool _formShown;
		private int _menuOpenedCount;
		private bool _windowsInvalid;
		private bool _menuCommandsInvalid;
		private bool _toolbarCommandsInvalid;
		private bool _undoCommandInvalid;

		private System.Windows.Forms.MenuStrip menuStrip;
		private System.Windows.Forms.ToolStripMenuItem fileMenu;
		private System.Windows.Forms.ToolStripMenuItem fileNewMenuItem;
		private System.Windows.Forms.ToolStripMenuItem fileOpenMenuItem;
		private System.Windows.Forms.ToolStripMenuItem fileCloseMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripMenuItem fileSaveMenuItem;
		private System.Windows.Forms.ToolStripMenuItem fileSaveAsMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
		private System.Windows.Forms.ToolStripMenuItem filePageSetupMenuItem;
		private System.Windows.Forms.ToolStripMenuItem filePrintAreaMenu;
		private System.Windows.Forms.ToolStripMenuItem fileSetPrintAreaMenuItem;
		private System.Windows.Forms.ToolStripMenuItem fileClearPrintAreaMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
		private System.Windows.Forms.ToolStripMenuItem fileSetPrintTitleRowsMenuItem;
		private System.Windows.Forms.ToolStripMenuItem fileClearPrintTitleRowsMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator16;
		private System.Windows.Forms.ToolStripMenuItem fileSetPrintTitleColumnsMenuItem;
		private System.Windows.Forms.ToolStripMenuItem fileClearPrintTitleColumnsMenuItem;
		private System.Windows.Forms.ToolStripMenuItem filePrintPreviewMenu;
		private System.Windows.Forms.ToolStripMenuItem filePrintPreviewSheetMenuItem;
		private System.Windows.Forms.ToolStripMenuItem filePrintPreviewWorkbookMenuItem;
		private System.Windows.Forms.ToolStripMenuItem filePrintPreviewSelectionMenuItem;
		private System.Windows.Forms.ToolStripMenuItem filePrintMenu;
		private System.Windows.Forms.ToolStripMenuItem filePrintSheetMenuItem;
		private System.Windows.Forms.ToolStripMenuItem filePrintWorkbookMenuItem;
		private System.Windows.Forms.ToolStripMenuItem filePrintSelectionMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
		private System.Windows.Forms.ToolStripMenuItem fileExitMenuItem;
		private System.Windows.Forms.ToolStripMenuItem editMenu;
		private System.Windows.Forms.ToolStripMenuItem editUndoMenuItem;
		private System.Windows.Forms.ToolStripMenuItem editRedoMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
		private System.Windows.Forms.ToolStripMenuItem editCutMenuItem;
		private System.Windows.Forms.ToolStripMenuItem editCopyMenuItem;
		private System.Windows.Forms.ToolStripMenuItem editPasteMenuItem;
		private System.Windows.Forms.ToolStripMenuItem editPasteSpecialMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
		private System.Windows.Forms.ToolStripMenuItem editFillMenu;
		private System.Windows.Forms.ToolStripMenuItem editFillDownMenuItem;
		private System.Windows.Forms.ToolStripMenuItem editFillRightMenuItem;
		private System.Windows.Forms.ToolStripMenuItem editFillUpMenuItem;
		private System.Windows.Forms.ToolStripMenuItem editFillLeftMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator24;
		private System.Windows.Forms.ToolStripMenuItem editFillDataSeriesMenuItem;
		private System.Windows.Forms.ToolStripMenuItem editClearMenu;
		private System.Windows.Forms.ToolStripMenuItem editClearAllMenuItem;
		private System.Windows.Forms.ToolStripMenuItem editClearContentsMenuItem;
		private System.Windows.Forms.ToolStripMenuItem editClearFormatsMenuItem;
		private System.Windows.Forms.ToolStripMenuItem editClearCommentsMenuItem;
		private System.Windows.Forms.ToolStripMenuItem editCopySheetMenuItem;
		private System.Windows.Forms.ToolStripMenuItem editDeleteSheetMenuItem;
		private System.Windows.Forms.ToolStripMenuItem editDeleteMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
		private System.Windows.Forms.ToolStripMenuItem editFindMenuItem;
		private System.Windows.Forms.ToolStripMenuItem editReplaceMenuItem;
		private System.Windows.Forms.ToolStripMenuItem editGoToMenuItem;
		private System.Windows.Forms.ToolStripMenuItem viewMenu;
		private System.Windows.Forms.ToolStripMenuItem viewWorkbookExplorerMenuItem;
		private System.Windows.Forms.ToolStripMenuItem viewRangeExplorerMenuItem;
		private System.Windows.Forms.ToolStripMenuItem viewChartExplorerMenuItem;
		private System.Windows.Forms.ToolStripMenuItem viewShapeExplorerMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
		private System.Windows.Forms.ToolStripMenuItem viewToolbarsMenu;
		private System.Windows.Forms.ToolStripMenuItem viewToolbarStandardMenuItem;
		private System.Windows.Forms.ToolStripMenuItem viewToolbarFormatMenuItem;
		private System.Windows.Forms.ToolStripMenuItem viewFormulaBarMenuItem;
		private System.Windows.Forms.ToolStripMenuItem viewStatusBarMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem viewZoomMenuItem;
		private System.Windows.Forms.ToolStripMenuItem insertMenu;
		private System.Windows.Forms.ToolStripMenuItem insertCellsMenuItem;
		private System.Windows.Forms.ToolStripMenuItem insertRowsMenuItem;
		private System.Windows.Forms.ToolStripMenuItem insertColumnsMenuItem;
		private System.Windows.Forms.ToolStripMenuItem insertWorksheetMenuItem;
		private System.Windows.Forms.ToolStripMenuItem insertChartMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator17;
		private System.Windows.Forms.ToolStripMenuItem pageBreakMenuItem;
		private System.Windows.Forms.ToolStripMenuItem insertDefinedNameMenu;
		private System.Windows.Forms.ToolStripMenuItem insertDefinedNameSheetMenuItem;
		private System.Windows.Forms.ToolStripMenuItem insertDefinedNameWorkbookMenuItem;
		private System.Windows.Forms.ToolStripMenuItem insertCommentMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator19;
		private System.Windows.Forms.ToolStripMenuItem insertPictureMenuItem;
		private System.Windows.Forms.ToolStripMenuItem insertTextBoxMenuItem;
		private System.Windows.Forms.ToolStripMenuItem insertFormControlMenu;
		private System.Windows.Forms.ToolStripMenuItem insertFormControlButtonMenuItem;
		private System.Windows.Forms.ToolStripMenuItem insertFormControlCheckBoxMenuItem;
		private System.Windows.Forms.ToolStripMenuItem insertFormControlComboBoxMenuItem;
		private System.Windows.Forms.ToolStripMenuItem insertFormControlLabelMenuItem;
		private System.Windows.Forms.ToolStripMenuItem insertFormControlListBoxMenuItem;
		private System.Windows.Forms.ToolStripMenuItem insertFormControlScrollBarMenuItem;
		private System.Windows.Forms.ToolStripMenuItem insertFormControlSpinnerMenuItem;
		private System.Windows.Forms.ToolStripMenuItem insertShapeMenu;
		private System.Windows.Forms.ToolStripMenuItem insertLineMenuItem;
		private System.Windows.Forms.ToolStripMenuItem insertAutoShapeMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator20;
		private System.Windows.Forms.ToolStripMenuItem insertHyperlinkMenuItem;
		private System.Windows.Forms.ToolStripMenuItem formatMenu;
		private System.Windows.Forms.ToolStripMenuItem formatSelectionMenuItem;
		private System.Windows.Forms.ToolStripMenuItem formatRowMenu;
		private System.Windows.Forms.ToolStripMenuItem formatRowHeightMenuItem;
		private System.Windows.Forms.ToolStripMenuItem formatRowAutoFitMenuItem;
		private System.Windows.Forms.ToolStripMenuItem formatRowHideMenuItem;
		private System.Windows.Forms.ToolStripMenuItem formatRowUnhideMenuItem;
		private System.Windows.Forms.ToolStripMenuItem formatColumnMenu;
		private System.Windows.Forms.ToolStripMenuItem formatColumnWidthMenuItem;
		private System.Windows.Forms.ToolStripMenuItem formatColumnAutoFitMenuItem;
		private System.Windows.Forms.ToolStripMenuItem formatColumnHideMenuItem;
		private System.Windows.Forms.ToolStripMenuItem formatColumnUnhideMenuItem;
		private System.Windows.Forms.ToolStripMenuItem formatColumnStandardWidthMenuItem;
		private System.Windows.Forms.ToolStripMenuItem formatSheetMenu;
		private System.Windows.Forms.ToolStripMenuItem formatSheetRenameMenuItem;
		private System.Windows.Forms.ToolStripMenuItem formatSheetHideMenuItem;
		private System.Windows.Forms.ToolStripMenuItem formatSheetUnhideMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator23;
		private System.Windows.Forms.ToolStripMenuItem formatConditionalMenuItem;
		private System.Windows.Forms.ToolStripMenuItem toolsMenu;
		private System.Windows.Forms.ToolStripMenuItem toolsProtectionMenu;
		private System.Windows.Forms.ToolStripMenuItem toolsProtectSheetMenuItem;
		private System.Windows.Forms.ToolStripMenuItem toolsProtectWorkbookMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator15;
		private System.Windows.Forms.ToolStripMenuItem toolsCalcOptionsMenuItem;
		private System.Windows.Forms.ToolStripMenuItem toolsWorkbookOptionsMenuItem;
		private System.Windows.Forms.ToolStripMenuItem toolsSheetOptionsMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator18;
		private System.Windows.Forms.ToolStripMenuItem toolsOptionsMenuItem;
		private System.Windows.Forms.ToolStripMenuItem toolsResetSettingsMenuItem;
		private System.Windows.Forms.ToolStripMenuItem dataMenu;
		private System.Windows.Forms.ToolStripMenuItem dataSortMenuItem;
		private System.Windows.Forms.ToolStripMenuItem dataFilterMenu;
		private System.Windows.Forms.ToolStripMenuItem dataFilterMenuItem;
		private System.Windows.Forms.ToolStripMenuItem dataFilterClearMenuItem;
		private System.Windows.Forms.ToolStripMenuItem dataFilterApplyMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator25;
		private System.Windows.Forms.ToolStripMenuItem dataValidationMenuItem;
		private System.Windows.Forms.ToolStripMenuItem dataGoalSeekMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator21;
		private System.Windows.Forms.ToolStripMenuItem dataOutlineMenu;
		private System.Windows.Forms.ToolStripMenuItem dataOutlineGroupMenuItem;
		private System.Windows.Forms.ToolStripMenuItem dataOutlineUngroupMenuItem;
		private System.Windows.Forms.ToolStripMenuItem dataOutlineShowDetailMenuItem;
		private System.Windows.Forms.ToolStripMenuItem dataOutlineHideDetailMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator22;
		private System.Windows.Forms.ToolStripMenuItem dataOutlineClearMenuItem;
		private System.Windows.Forms.ToolStripMenuItem dataOutlineSettingsMenuItem;
		private System.Windows.Forms.ToolStripMenuItem windowsMenu;
		private System.Windows.Forms.ToolStripMenuItem windowsNewWindowMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
		private System.Windows.Forms.ToolStripMenuItem windowsCascadeMenuItem;
		private System.Windows.Forms.ToolStripMenuItem windowsTileVertMenuItem;
		private System.Windows.Forms.ToolStripMenuItem windowsTileHorzMenuItem;
		private System.Windows.Forms.ToolStripMenuItem windowsArrangeIconsMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
		private System.Windows.Forms.ToolStripMenuItem windowsSplitMenuItem;
		private System.Windows.Forms.ToolStripMenuItem windowsFreezePanesMenuItem;
		private System.Windows.Forms.ToolStripMenuItem helpMenu;
		private System.Windows.Forms.ToolStripMenuItem helpContentsMenuItem;
		private System.Windows.Forms.ToolStripMenuItem helpIndexMenuItem;
		private System.Windows.Forms.ToolStripMenuItem helpSearchMenuItem;
		private System.Windows.Forms.ToolStripMenuItem helpBuyNowMenuItem;
		private System.Windows.Forms.ToolStripMenuItem helpAboutMenuItem;
		private System.Windows.Forms.ToolStrip toolStripStandard;
		private System.Windows.Forms.ToolStripButton newToolStripButton;
		private System.Windows.Forms.ToolStripButton openToolStripButton;
		private System.Windows.Forms.ToolStripButton saveToolStripButton;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparatorPrint;
		private System.Windows.Forms.ToolStripButton printToolStripButton;
		private System.Windows.Forms.ToolStripButton printPreviewToolStripButton;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator13;
		private System.Windows.Forms.ToolStripButton cutToolStripButton;
		private System.Windows.Forms.ToolStripButton copyToolStripButton;
		private System.Windows.Forms.ToolStripButton pasteToolStripButton;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripButton undoToolStripButton;
		private System.Windows.Forms.ToolStripButton redoToolStripButton;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator14;
		private System.Windows.Forms.ToolStripButton helpToolStripButton;
		private System.Windows.Forms.StatusStrip statusStrip;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
		private System.Windows.Forms.ToolTip ToolTip;
		private System.Windows.Forms.ToolStrip toolStripFormat;
		private System.Windows.Forms.ToolStripButton boldToolStripButton;
		private System.Windows.Forms.ToolStripButton italicToolStripButton;
		private FormulaBar formulaBar;
		private System.Windows.Forms.ToolStripMenuItem fileSavePasswordMenuItem;
	}
}
