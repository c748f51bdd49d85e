/*
 * Shows a chart's elements as a tree beside a panel of settings controls, and keeps both in step
 * with workbook changes. The constructor builds the root chart node and hands it to
 * SetPendingState. Workbook events arrive at OnUIStateChange, which only records change bits in
 * _flags. An event of kind ActionKind.Value4 then runs FinishInvalidateFlags, which clears the
 * bits, refreshes the flagged tree parts and the detail panel through CheckLayout, and loads any
 * pending view state. Context menu items are set from the selected node each time the menu opens.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace SpreadsheetGear.Windows.Forms
{
	/// <summary>
	/// The dialog box contains a nodes display on 
	/// the left and a panel with controls to configure the chart on the right.
	/// </summary>
	public class ChartExplorer : TreeNavigationForm
	{
		/// <summary>
		/// Set once by the constructor and exposed read-only through CategoryFlags; the
		/// one-argument constructor passes ChartExplorerCategoryFlags.All.
		/// </summary>
		private ChartExplorerCategoryFlags _categoryFlags;
		/// <summary>
		/// Root of the node tree, created once in the constructor; CheckLayout reaches it through
		/// ChartNode to refresh axes, series and trendlines.
		/// </summary>
		private ChartElementNode.ChartRootNode _chartNode;

		#region Constructor
		public ChartExplorer(IWorkbookSet workbookSet) 
			: this(workbookSet, ChartExplorerCategoryFlags.All)
		{}

		public ChartExplorer(IWorkbookSet workbookSet, ChartExplorerCategoryFlags categoryFlags) 
			: base(workbookSet)
		{
			// Runs before the root node is built, so the tree view and panels exist when
			// ChartRootNode receives this form.
			InitializeComponent();

			_categoryFlags = categoryFlags;

			// The finally block makes EndWait run even if building the root node or its edit
			// command throws.
			BeginWait();
			try
			{
				_chartNode = new ChartElementNode.ChartRootNode(this);
				SetPendingState(EditCommandFactory.CreateNode(_chartNode, null, true, false, false, false));
			}
			finally
			{
				EndWait();
			}
		}
		#endregion

		#region UI state change implementation

		/// <summary>
		/// Called in response to data changes.
		/// </summary>
		internal override void OnUIStateChange(WorkbookEventArgs e) 
		{ 
			// Ignore UI State Changes as needed when our controls are disabled
			if (!Enabled)
				return;

			// Every branch only sets bits in _flags. Because the bits accumulate with |=, several
			// changes before the next Value4 event lead to a single refresh pass.
			switch (e.Session()) 
			{
				case ActionKind.Value1:
					// A subkind not listed here reaches the outer return and changes nothing.
					switch (e.Validation()) 
					{
						case ChartFormatSpec.Value0:
						case ChartFormatSpec.Value1:
						case ChartFormatSpec.Value2:
						case ChartFormatSpec.Value3:
						case ChartFormatSpec.Value4:
						case ChartFormatSpec.Value5:
						case ChartFormatSpec.Value8:
						case ChartFormatSpec.Value9:
						case ChartFormatSpec.Value11:
						case ChartFormatSpec.Value14:
						case ChartFormatSpec.Value15:
						case ChartFormatSpec.Value16:
							InvalidateFlagCurrentPanel();
							return;

						case ChartFormatSpec.Value17:
							InvalidateFlagTrendlineNodes();
							return;

						// Sets both the series and trendline bits, and each of those also sets the
						// current-panel bit.
						case ChartFormatSpec.Value12:
							InvalidateFlagSeriesNodes();
							InvalidateFlagTrendlineNodes();
							return;

						case ChartFormatSpec.Value6:
							InvalidateFlagSeriesNodes();
							return;

						case ChartFormatSpec.Value13:
							InvalidateFlagAll();
							return;
					}
					return;

				case ActionKind.Value2:
					InvalidateFlagAll();
					return;

				// This is the point where all accumulated bits are applied.
				case ActionKind.Value4:
					FinishInvalidateFlags();
					return;

				case ActionKind.Value6:
					switch (e.Scroll()) 
					{
						case ShapeAction.Option0:
						case ShapeAction.Option1:
						case ShapeAction.Option3:
						case ShapeAction.Option4:
							InvalidateFlagCurrentPanel();
							return;
					}
					return;

				case ActionKind.Value7:
					if (e.Style() == SheetOperation.Option0)
						InvalidateFlagCurrentPanel();
					return;

				case ActionKind.Value10:
					if (e.Formatting() == WorkbookOperation.Option5)
						InvalidateFlagCurrentPanel();
					return;

				case ActionKind.Value15:
					if (e.Filter() == CheckState2.Value0)
						InvalidateFlagAll();
					return;

				case ActionKind.Extra22:
				case ActionKind.Extra23:
					InvalidateFlagCurrentPanel();
					return;

				// Marks the view state pending before flagging everything, so the next Value4
				// event reloads it through LoadPendingViewState.
				case ActionKind.Value17:
				case ActionKind.Extra19:
				case ActionKind.Extra28:
				case ActionKind.Value31:
					MarkViewStatePending();
					InvalidateFlagAll();		// Assume all the nodes are invalid
					return;
			}
		}
		#endregion

		#region Invalidation, layout and view implementation

		/// <summary>
		/// When this is false, FinishInvalidateFlags skips the layout pass but still loads pending
		/// view state.
		/// </summary>
		private bool IsLayoutFlags { get { return _flags != ChangeFlags.Value0; } }
		private bool IsLayoutFlagAxesNodes { get { return ((_flags & ChangeFlags.Value2) != 0); } }
		private bool IsLayoutFlagSeriesNodes { get { return ((_flags & ChangeFlags.Value4) != 0); } }
		
		private void InvalidateFlagAll()
		{
			_flags |= ChangeFlags.Value15;
		}
		
		private void InvalidateFlagCurrentPanel()
		{
			_flags |= ChangeFlags.Value1;
		}

		/// <summary>
		/// Each node-level invalidation also sets Value1, so the detail panel is reapplied after
		/// those nodes change.
		/// </summary>
		private void InvalidateFlagAxesNodes()
		{
			_flags |= (ChangeFlags.Value1 | ChangeFlags.Value2);
		}

		private void InvalidateFlagSeriesNodes()
		{
			_flags |= (ChangeFlags.Value1 | ChangeFlags.Value4);
		}

		private void InvalidateFlagTrendlineNodes()
		{
			_flags |= (ChangeFlags.Value1 | ChangeFlags.Value8);
		}

		/// <summary>
		/// Axes are refreshed first, then series are rebuilt, then trendlines are refreshed, and
		/// ApplyDetailToNode runs last so the panel reads the updated nodes. For example, flags
		/// Value1|Value4 call RebuildSeries and then ApplyDetailToNode.
		/// </summary>
		private void CheckLayout(ChangeFlags layoutFlags) 
		{
			if ((layoutFlags & ChangeFlags.Value2) != 0) 
			{
				ChartNode.RefreshAxes();
			}

			if ((layoutFlags & ChangeFlags.Value4) != 0) 
			{
				ChartNode.RebuildSeries();
			}

			if ((layoutFlags & ChangeFlags.Value8) != 0) 
			{
				ChartNode.RefreshSeriesTrendlines();
			}

			if ((layoutFlags & ChangeFlags.Value1) != 0) 
			{
				ApplyDetailToNode();
			}
		}

		private void FinishInvalidateFlags() 
		{
			if (IsLayoutFlags) 
			{
				// True only when the axes or series bits are set. Trendline-only or panel-only
				// changes pass false to SetUpdating.
				bool preserveState = ( IsLayoutFlagAxesNodes || IsLayoutFlagSeriesNodes );
				ChangeFlags oldFlags = _flags;

				// _flags is cleared before CheckLayout runs from the saved copy. Bits set by
				// events raised during the refresh are therefore kept for the next pass and are
				// not wiped out afterwards.
				_flags = ChangeFlags.Value0;

				SetUpdating(preserveState);
				CheckLayout(oldFlags);
				EndUpdating();
			}

			// This runs on every Value4 event, including those that set no bits.
			LoadPendingViewState();			
		}

		internal ChartExplorerCategoryFlags CategoryFlags 
		{
			get { return _categoryFlags;											}
		}

		/// <summary>
		/// The right-hand split panel holds the configuration controls, while the left-hand one
		/// holds the tree.
		/// </summary>
		internal override Panel MainPanel 
		{
			get { return splitContainerMain.Panel2;									}
		}

		/// <summary>
		/// This property and the splitter and tree-state properties below read and write
		/// Properties.Settings.Default. The form's location is bound to the settings separately in
		/// InitializeComponent.
		/// </summary>
		internal override Size SettingSize 
		{
			get { return Properties.Settings.Default.ChartExplorerSize;				}
			set { Properties.Settings.Default.ChartExplorerSize = value;			}
		}

		internal override int SettingSplitterDistance 
		{
			get { return Properties.Settings.Default.ChartExplorerSplitterDistance;	}
			set { Properties.Settings.Default.ChartExplorerSplitterDistance = value;}
		}

		internal override string SettingTreeViewState 
		{
			get { return Properties.Settings.Default.ChartExplorerTreeViewState;	}
			set { Properties.Settings.Default.ChartExplorerTreeViewState = value;	}
		}

		internal override SplitContainer SplitContainer 
		{
			get { return splitContainerMain;										}
		}

		internal override ToolStripStatusLabel StatusLabel 
		{
			get { return statusLabel;												}
		}

		internal override TreeView TreeView 
		{
			get { return treeViewMain;												}
		}
		#endregion

		#region Form events and event processing implementation

		private void StatusClose_Click(object sender, EventArgs e) 
		{
			Close();
		}

		private void ExpandAll_Click(object sender, EventArgs e) 
		{
			ExpandSelectedNode();
		}

		private void CollapseAll_Click(object sender, EventArgs e) 
		{
			CollapseSelectedNode();
		}

		private void AddSeries_Click(object sender, EventArgs e) 
		{
			SelectedChartExplorerNode.AddSeries();
		}

		private void AddTrendline_Click(object sender, EventArgs e) 
		{
			SelectedChartExplorerNode.AddTrendline();
		}

		private void Delete_Click(object sender, EventArgs e) 
		{
			SelectedNode().OnDeactivated();
		}

		/// <summary>
		/// Once the items are shown, trailing separators are hidden. For example, if New Series,
		/// New Trendline and Delete are all hidden, the separator would otherwise end the menu.
		/// </summary>
		private void Menu_Opened(object sender, EventArgs e) 
		{
			SpreadsheetUiHelpers.HideTrailingSeparators(((ContextMenuStrip)sender).Items);
		}

		/// <summary>
		/// Visibility and enabled state are recomputed from the selected node on every opening, so
		/// they follow the current chart rather than the state when the form was built.
		/// </summary>
		private void Menu_Opening(Object sender, CancelEventArgs e) 
		{
			BeginWait();
			try
			{
				ChartElementNode chartExplorerNode = SelectedChartExplorerNode;

				// Expand All is enabled only for a node with children, and Collapse All only for a
				// node that is already expanded.
				expandAllMenuItem.Enabled = chartExplorerNode.HasChildNodes();
				collapseAllMenuItem.Enabled = chartExplorerNode.IsNodeExpanded();

				addSeriesMenuItem.Visible = chartExplorerNode.SupportsAddSeries();
				addSeriesMenuItem.Enabled = chartExplorerNode.CanAddSeries();

				addTrendlineMenuItem.Visible = chartExplorerNode.SupportsAddTrendline();
				addTrendlineMenuItem.Enabled = chartExplorerNode.CanAddTrendline();

				deleteMenuItem.Visible = chartExplorerNode.CanPaste();
				deleteMenuItem.Enabled = chartExplorerNode.CanDelete();
			}
			finally
			{
				EndWait();
			}
		}
		#endregion

		#region Private implementation

		private ChartElementNode.ChartRootNode ChartNode	{ get { return _chartNode;										}}
		/// <summary>
		/// The tree's selected node is cast directly; the cast throws InvalidCastException for a
		/// node that is not a ChartElementNode.
		/// </summary>
		private ChartElementNode SelectedChartExplorerNode { get { return (ChartElementNode)TreeView.SelectedNode;	}}

		#region Windows Forms Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components is created in InitializeComponent and owns the context menu strip, so
			// disposing it also disposes the menu.
			if( disposing && (components != null) )
			{
				components.Dispose();
			}

			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.splitContainerMain = new System.Windows.Forms.SplitContainer();
			this.treeViewMain = new System.Windows.Forms.TreeView();
			this.statusStrip = new System.Windows.Forms.StatusStrip();
			this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
			this.statusButtonClose = new System.Windows.Forms.ToolStripDropDownButton();
			this.treeViewContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.expandAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.collapseAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.addSeriesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.addTrendlineMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.splitContainerMain.Panel1.SuspendLayout();
			this.splitContainerMain.SuspendLayout();
			this.statusStrip.SuspendLayout();
			this.treeViewContextMenuStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainerMain
			// 
			this.splitContainerMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainerMain.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.splitContainerMain.Location = new System.Drawing.Point(0, 0);
			this.splitContainerMain.Name = "splitContainerMain";
			// 
			// splitContainerMain.Panel1
			// 
			this.splitContainerMain.Panel1.Controls.Add(this.treeViewMain);
			// 
			// splitContainerMain.Panel2
			// 
			this.splitContainerMain.Panel2.Padding = new System.Windows.Forms.Padding(2);
			this.splitContainerMain.Panel2.Paint += new System.Windows.Forms.PaintEventHandler(this.SplitPanel_Paint);
			this.splitContainerMain.Size = new System.Drawing.Size(312, 188);
			this.splitContainerMain.TabIndex = 0;
			// 
			// treeViewMain
			// 
			this.treeViewMain.AllowDrop = true;
			this.treeViewMain.ContextMenuStrip = this.treeViewContextMenuStrip;
			this.treeViewMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeViewMain.HideSelection = false;
			this.treeViewMain.HotTracking = true;
			this.treeViewMain.Location = new System.Drawing.Point(0, 0);
			this.treeViewMain.Name = "treeViewMain";
			this.treeViewMain.Size = new System.Drawing.Size(180, 188);
			this.treeViewMain.TabIndex = 0;
			this.treeViewMain.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.TreeView_AfterCollapse);
			this.treeViewMain.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.TreeView_AfterExpand);
			this.treeViewMain.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TreeView_AfterSelect);
			this.treeViewMain.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TreeView_MouseUp);
			this.treeViewMain.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TreeView_MouseDown);
			// 
			// statusStrip
			// 
			this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusLabel,
            this.statusButtonClose});
			this.statusStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
			this.statusStrip.Location = new System.Drawing.Point(0, 188);
			this.statusStrip.Name = "statusStrip";
			this.statusStrip.Size = new System.Drawing.Size(312, 22);
			this.statusStrip.TabIndex = 1;
			this.statusStrip.Text = "statusStrip";
			// 
			// statusLabel
			// 
			this.statusLabel.Name = "statusLabel";
			this.statusLabel.Size = new System.Drawing.Size(43, 17);
			this.statusLabel.Text = "Ready";
			// 
			// statusButtonClose
			// 
			this.statusButtonClose.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.statusButtonClose.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.statusButtonClose.Margin = new System.Windows.Forms.Padding(0, 2, 10, 0);
			this.statusButtonClose.Name = "statusButtonClose";
			this.statusButtonClose.ShowDropDownArrow = false;
			this.statusButtonClose.Size = new System.Drawing.Size(42, 20);
			this.statusButtonClose.Text = "Close";
			this.statusButtonClose.Click += new System.EventHandler(this.StatusClose_Click);
			// 
			// treeViewContextMenuStrip
			// 
			this.treeViewContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.expandAllMenuItem,
            this.collapseAllMenuItem,
            this.toolStripSeparator1,
            this.addSeriesMenuItem,
            this.addTrendlineMenuItem,
            this.deleteMenuItem});
			this.treeViewContextMenuStrip.Name = "treeViewContextMenuStrip";
			this.treeViewContextMenuStrip.Size = new System.Drawing.Size(209, 120);
			this.treeViewContextMenuStrip.Opened += new System.EventHandler(this.Menu_Opened);
			this.treeViewContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.Menu_Opening);
			// 
			// expandAllMenuItem
			// 
			this.expandAllMenuItem.Name = "expandAllMenuItem";
			this.expandAllMenuItem.Size = new System.Drawing.Size(208, 22);
			this.expandAllMenuItem.Text = "E&xpand All";
			this.expandAllMenuItem.Click += new System.EventHandler(this.ExpandAll_Click);
			// 
			// collapseAllMenuItem
			// 
			this.collapseAllMenuItem.Name = "collapseAllMenuItem";
			this.collapseAllMenuItem.Size = new System.Drawing.Size(208, 22);
			this.collapseAllMenuItem.Text = "Co&llapse All";
			this.collapseAllMenuItem.Click += new System.EventHandler(this.CollapseAll_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(205, 6);
			// 
			// addSeriesMenuItem
			// 
			this.addSeriesMenuItem.Name = "addSeriesMenuItem";
			this.addSeriesMenuItem.Size = new System.Drawing.Size(208, 22);
			this.addSeriesMenuItem.Text = "&New Series";
			this.addSeriesMenuItem.Click += new System.EventHandler(this.AddSeries_Click);
			// 
			// addTrendlineMenuItem
			// 
			this.addTrendlineMenuItem.Name = "addTrendlineMenuItem";
			this.addTrendlineMenuItem.Size = new System.Drawing.Size(208, 22);
			this.addTrendlineMenuItem.Text = "&New Trendline";
			this.addTrendlineMenuItem.Click += new System.EventHandler(this.AddTrendline_Click);
			// 
			// deleteMenuItem
			// 
			this.deleteMenuItem.Name = "deleteMenuItem";
			this.deleteMenuItem.Size = new System.Drawing.Size(208, 22);
			this.deleteMenuItem.Text = "&Delete";
			this.deleteMenuItem.Click += new System.EventHandler(this.Delete_Click);
			// 
			// ChartExplorer
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(312, 210);
			this.Controls.Add(this.splitContainerMain);
			this.Controls.Add(this.statusStrip);
			this.DataBindings.Add(new System.Windows.Forms.Binding("Location", global::SpreadsheetGear.Windows.Forms.Properties.Settings.Default, "ChartExplorerLocation", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.Location = global::SpreadsheetGear.Windows.Forms.Properties.Settings.Default.ChartExplorerLocation;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(320, 239);
			this.Name = "ChartExplorer";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "SpreadsheetGear Chart Explorer";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form_Closed);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_Closing);
			this.Load += new System.EventHandler(this.Form_Load);
			this.Shown += new System.EventHandler(this.Form_Shown);
			this.splitContainerMain.Panel1.ResumeLayout(false);
			this.splitContainerMain.ResumeLayout(false);
			this.statusStrip.ResumeLayout(false);
			this.statusStrip.PerformLayout();
			this.treeViewContextMenuStrip.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.SplitContainer splitContainerMain;
		private System.Windows.Forms.TreeView treeViewMain;
		private System.Windows.Forms.StatusStrip statusStrip;
		private System.Windows.Forms.ToolStripStatusLabel statusLabel;
		private System.Windows.Forms.ToolStripDropDownButton statusButtonClose;
		private System.Windows.Forms.ContextMenuStrip treeViewContextMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem expandAllMenuItem;
		private System.Windows.Forms.ToolStripMenuItem collapseAllMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem addSeriesMenuItem;
		private System.Windows.Forms.ToolStripMenuItem addTrendlineMenuItem;
		private System.Windows.Forms.ToolStripMenuItem deleteMenuItem;
		/// <summary>
		/// Pending change bits set by the InvalidateFlag methods and consumed and reset by
		/// FinishInvalidateFlags.
		/// </summary>
		private ChangeFlags _flags;
		#endregion
	}
}
