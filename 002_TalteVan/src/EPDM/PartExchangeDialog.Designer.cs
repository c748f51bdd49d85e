namespace TalteVan.EPDM
{
    partial class PartExchangeDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows-Form-Designer generierter Code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PartExchangeDialog));
            this.ImageListTree = new System.Windows.Forms.ImageList(this.components);
            this.cmdHelp = new System.Windows.Forms.Button();
            this.cmdExecute = new System.Windows.Forms.Button();
            this.atPartExchanger = new DevComponents.AdvTree.AdvTree();
            this.colFilename = new DevComponents.AdvTree.ColumnHeader();
            this.colAction = new DevComponents.AdvTree.ColumnHeader();
            this.colEpdmComponent = new DevComponents.AdvTree.ColumnHeader();
            this.colEpdmPath = new DevComponents.AdvTree.ColumnHeader();
            this.colComponent = new DevComponents.AdvTree.ColumnHeader();
            this.colComponentPath = new DevComponents.AdvTree.ColumnHeader();
            this.colUiid = new DevComponents.AdvTree.ColumnHeader();
            this.colSelectionString = new DevComponents.AdvTree.ColumnHeader();
            this.colActionIndex = new DevComponents.AdvTree.ColumnHeader();
            this.ExchangeContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmNoChanges = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmExchange = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmSaveAsGenerateNumber = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmSaveAsName = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmSelectFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.ElementStyle2 = new DevComponents.DotNetBar.ElementStyle();
            this.ElementStyle1 = new DevComponents.DotNetBar.ElementStyle();
            this.ElementStyle3 = new DevComponents.DotNetBar.ElementStyle();
            ((System.ComponentModel.ISupportInitialize)(this.atPartExchanger)).BeginInit();
            this.ExchangeContextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // ImageListTree
            // 
            this.ImageListTree.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListTree.ImageStream")));
            this.ImageListTree.TransparentColor = System.Drawing.Color.Transparent;
            this.ImageListTree.Images.SetKeyName(0, "Assembly");
            this.ImageListTree.Images.SetKeyName(1, "Part");
            // 
            // cmdHelp
            // 
            this.cmdHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdHelp.Location = new System.Drawing.Point(1063, 362);
            this.cmdHelp.Name = "cmdHelp";
            this.cmdHelp.Size = new System.Drawing.Size(114, 30);
            this.cmdHelp.TabIndex = 9;
            this.cmdHelp.Text = "Hilfe";
            this.cmdHelp.UseVisualStyleBackColor = true;
            // 
            // cmdExecute
            // 
            this.cmdExecute.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdExecute.Location = new System.Drawing.Point(943, 362);
            this.cmdExecute.Name = "cmdExecute";
            this.cmdExecute.Size = new System.Drawing.Size(114, 30);
            this.cmdExecute.TabIndex = 11;
            this.cmdExecute.Text = "Ausführen";
            this.cmdExecute.UseVisualStyleBackColor = true;
            this.cmdExecute.Click += new System.EventHandler(this.cmdExecute_Click);
            // 
            // atPartExchanger
            // 
            this.atPartExchanger.AccessibleRole = System.Windows.Forms.AccessibleRole.Outline;
            this.atPartExchanger.AllowDrop = true;
            this.atPartExchanger.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.atPartExchanger.BackColor = System.Drawing.SystemColors.Window;
            // 
            // 
            // 
            this.atPartExchanger.BackgroundStyle.Class = "TreeBorderKey";
            this.atPartExchanger.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.atPartExchanger.CellEdit = true;
            this.atPartExchanger.Columns.Add(this.colFilename);
            this.atPartExchanger.Columns.Add(this.colAction);
            this.atPartExchanger.Columns.Add(this.colEpdmComponent);
            this.atPartExchanger.Columns.Add(this.colEpdmPath);
            this.atPartExchanger.Columns.Add(this.colComponent);
            this.atPartExchanger.Columns.Add(this.colComponentPath);
            this.atPartExchanger.Columns.Add(this.colUiid);
            this.atPartExchanger.Columns.Add(this.colSelectionString);
            this.atPartExchanger.Columns.Add(this.colActionIndex);
            this.atPartExchanger.ContextMenuStrip = this.ExchangeContextMenuStrip;
            this.atPartExchanger.DragDropEnabled = false;
            this.atPartExchanger.DragDropNodeCopyEnabled = false;
            this.atPartExchanger.ExpandButtonType = DevComponents.AdvTree.eExpandButtonType.Plus;
            this.atPartExchanger.GridColumnLines = false;
            this.atPartExchanger.ImageList = this.ImageListTree;
            this.atPartExchanger.LicenseKey = "<DOTNETBAR-LICENSE-KEY>";
            this.atPartExchanger.Location = new System.Drawing.Point(12, 12);
            this.atPartExchanger.MultiSelect = true;
            this.atPartExchanger.MultiSelectRule = DevComponents.AdvTree.eMultiSelectRule.NodeState;
            this.atPartExchanger.Name = "atPartExchanger";
            this.atPartExchanger.NodeStyle = this.ElementStyle2;
            this.atPartExchanger.ParentFieldNames = "Id, Parent";
            this.atPartExchanger.PathSeparator = ";";
            this.atPartExchanger.Size = new System.Drawing.Size(1165, 341);
            this.atPartExchanger.Styles.Add(this.ElementStyle2);
            this.atPartExchanger.Styles.Add(this.ElementStyle1);
            this.atPartExchanger.Styles.Add(this.ElementStyle3);
            this.atPartExchanger.TabIndex = 17;
            this.atPartExchanger.Text = "AdvTree1";
            // 
            // colFilename
            // 
            this.colFilename.ColumnName = "ComponentName";
            this.colFilename.DataFieldName = "ComponentName";
            this.colFilename.Editable = false;
            this.colFilename.Name = "colFilename";
            this.colFilename.SortingEnabled = false;
            this.colFilename.Text = "Dateiname";
            this.colFilename.Width.Absolute = 230;
            this.colFilename.Width.AutoSizeMinHeader = true;
            // 
            // colAction
            // 
            this.colAction.ColumnName = "Action";
            this.colAction.DataFieldName = "Action";
            this.colAction.Editable = false;
            this.colAction.Name = "colAction";
            this.colAction.SortingEnabled = false;
            this.colAction.Text = "Aktion";
            this.colAction.Width.Absolute = 300;
            this.colAction.Width.AutoSizeMinHeader = true;
            // 
            // colEpdmComponent
            // 
            this.colEpdmComponent.ColumnName = "ExchangeComponentName";
            this.colEpdmComponent.DataFieldName = "ExchangeComponentName";
            this.colEpdmComponent.Editable = false;
            this.colEpdmComponent.Name = "colEpdmComponent";
            this.colEpdmComponent.SortingEnabled = false;
            this.colEpdmComponent.Text = "EPDM Komponente";
            this.colEpdmComponent.Width.Absolute = 200;
            this.colEpdmComponent.Width.AutoSizeMinHeader = true;
            // 
            // colEpdmPath
            // 
            this.colEpdmPath.ColumnName = "ExchangeComponentDirectory";
            this.colEpdmPath.DataFieldName = "ExchangeComponentDirectory";
            this.colEpdmPath.Editable = false;
            this.colEpdmPath.Name = "colEpdmPath";
            this.colEpdmPath.SortingEnabled = false;
            this.colEpdmPath.Text = "EPDM Pfad ";
            this.colEpdmPath.Width.Absolute = 300;
            this.colEpdmPath.Width.AutoSizeMinHeader = true;
            // 
            // colComponent
            // 
            this.colComponent.ColumnName = "ComponentName";
            this.colComponent.DataFieldName = "ComponentName";
            this.colComponent.Editable = false;
            this.colComponent.Name = "colComponent";
            this.colComponent.Text = "Komponente";
            this.colComponent.Width.Absolute = 200;
            this.colComponent.Width.AutoSizeMinHeader = true;
            // 
            // colComponentPath
            // 
            this.colComponentPath.ColumnName = "ComponentDirectory";
            this.colComponentPath.DataFieldName = "ComponentDirectory";
            this.colComponentPath.Editable = false;
            this.colComponentPath.Name = "colComponentPath";
            this.colComponentPath.Text = "Pfad";
            this.colComponentPath.Width.Absolute = 300;
            this.colComponentPath.Width.AutoSizeMinHeader = true;
            // 
            // colUiid
            // 
            this.colUiid.ColumnName = "Uiid";
            this.colUiid.DataFieldName = "Uiid";
            this.colUiid.Editable = false;
            this.colUiid.Name = "colUiid";
            this.colUiid.Text = "UIID";
            this.colUiid.Width.Absolute = 230;
            this.colUiid.Width.AutoSizeMinHeader = true;
            // 
            // colSelectionString
            // 
            this.colSelectionString.ColumnName = "SelectionString";
            this.colSelectionString.DataFieldName = "SelectionString";
            this.colSelectionString.Editable = false;
            this.colSelectionString.Name = "colSelectionString";
            this.colSelectionString.Text = "Selektions String";
            this.colSelectionString.Visible = false;
            this.colSelectionString.Width.Absolute = 150;
            // 
            // colActionIndex
            // 
            this.colActionIndex.ColumnName = "ActionIndex";
            this.colActionIndex.DataFieldName = "ActionIndex";
            this.colActionIndex.Editable = false;
            this.colActionIndex.Name = "colActionIndex";
            this.colActionIndex.Text = "Aktion-Index";
            this.colActionIndex.Visible = false;
            this.colActionIndex.Width.Absolute = 150;
            // 
            // ExchangeContextMenuStrip
            // 
            this.ExchangeContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmNoChanges,
            this.tsmExchange,
            this.tsmSaveAsGenerateNumber,
            this.tsmSaveAsName,
            this.ToolStripMenuItem1,
            this.tsmSelectFolder});
            this.ExchangeContextMenuStrip.Name = "AssemblyContextMenuStrip";
            this.ExchangeContextMenuStrip.Size = new System.Drawing.Size(301, 120);
            this.ExchangeContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.ExchangeContextMenuStrip_Opening);
            this.ExchangeContextMenuStrip.Opened += new System.EventHandler(this.ExchangeContextMenuStrip_Opened);
            // 
            // tsmNoChanges
            // 
            this.tsmNoChanges.Name = "tsmNoChanges";
            this.tsmNoChanges.Size = new System.Drawing.Size(300, 22);
            this.tsmNoChanges.Text = "Keine Änderung";
            this.tsmNoChanges.Click += new System.EventHandler(this.tsm_Click);
            // 
            // tsmExchange
            // 
            this.tsmExchange.Name = "tsmExchange";
            this.tsmExchange.Size = new System.Drawing.Size(300, 22);
            this.tsmExchange.Text = "Austauschen";
            this.tsmExchange.Click += new System.EventHandler(this.tsm_Click);
            // 
            // tsmSaveAsGenerateNumber
            // 
            this.tsmSaveAsGenerateNumber.Name = "tsmSaveAsGenerateNumber";
            this.tsmSaveAsGenerateNumber.Size = new System.Drawing.Size(300, 22);
            this.tsmSaveAsGenerateNumber.Text = "Speichern unter... ( mit Nummergenerator)";
            this.tsmSaveAsGenerateNumber.Click += new System.EventHandler(this.tsm_Click);
            // 
            // tsmSaveAsName
            // 
            this.tsmSaveAsName.Name = "tsmSaveAsName";
            this.tsmSaveAsName.Size = new System.Drawing.Size(300, 22);
            this.tsmSaveAsName.Text = "Speichern unter...";
            this.tsmSaveAsName.Click += new System.EventHandler(this.tsm_Click);
            // 
            // ToolStripMenuItem1
            // 
            this.ToolStripMenuItem1.Name = "ToolStripMenuItem1";
            this.ToolStripMenuItem1.Size = new System.Drawing.Size(297, 6);
            // 
            // tsmSelectFolder
            // 
            this.tsmSelectFolder.Name = "tsmSelectFolder";
            this.tsmSelectFolder.Size = new System.Drawing.Size(300, 22);
            this.tsmSelectFolder.Text = "Speicherort wählen";
            this.tsmSelectFolder.Click += new System.EventHandler(this.tsm_Click);
            // 
            // ElementStyle2
            // 
            this.ElementStyle2.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ElementStyle2.Name = "ElementStyle2";
            this.ElementStyle2.TextColor = System.Drawing.SystemColors.ControlText;
            // 
            // ElementStyle1
            // 
            this.ElementStyle1.BackColor = System.Drawing.Color.FromArgb(221, 230, 247);
            this.ElementStyle1.BackColor2 = System.Drawing.Color.FromArgb(138, 168, 228);
            this.ElementStyle1.BackColorGradientAngle = 90;
            this.ElementStyle1.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.ElementStyle1.BorderBottomWidth = 1;
            this.ElementStyle1.BorderColor = System.Drawing.Color.DarkGray;
            this.ElementStyle1.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.ElementStyle1.BorderLeftWidth = 1;
            this.ElementStyle1.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.ElementStyle1.BorderRightWidth = 1;
            this.ElementStyle1.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.ElementStyle1.BorderTopWidth = 1;
            this.ElementStyle1.CornerDiameter = 4;
            this.ElementStyle1.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ElementStyle1.Description = "Blue";
            this.ElementStyle1.Name = "ElementStyle1";
            this.ElementStyle1.PaddingBottom = 1;
            this.ElementStyle1.PaddingLeft = 1;
            this.ElementStyle1.PaddingRight = 1;
            this.ElementStyle1.PaddingTop = 1;
            this.ElementStyle1.TextColor = System.Drawing.Color.Black;
            // 
            // ElementStyle3
            // 
            this.ElementStyle3.BackColor = System.Drawing.Color.FromArgb(77, 108, 152);
            this.ElementStyle3.BackColor2 = System.Drawing.Color.Navy;
            this.ElementStyle3.BackColorGradientAngle = 90;
            this.ElementStyle3.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.ElementStyle3.BorderBottomWidth = 1;
            this.ElementStyle3.BorderColor = System.Drawing.Color.Navy;
            this.ElementStyle3.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.ElementStyle3.BorderLeftWidth = 1;
            this.ElementStyle3.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.ElementStyle3.BorderRightWidth = 1;
            this.ElementStyle3.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.ElementStyle3.BorderTopWidth = 1;
            this.ElementStyle3.CornerDiameter = 4;
            this.ElementStyle3.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ElementStyle3.Description = "BlueNight";
            this.ElementStyle3.Name = "ElementStyle3";
            this.ElementStyle3.PaddingBottom = 1;
            this.ElementStyle3.PaddingLeft = 1;
            this.ElementStyle3.PaddingRight = 1;
            this.ElementStyle3.PaddingTop = 1;
            this.ElementStyle3.TextColor = System.Drawing.Color.White;
            // 
            // PartExchangeDialog
            // 
            this.AcceptButton = this.cmdExecute;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1189, 402);
            this.Controls.Add(this.atPartExchanger);
            this.Controls.Add(this.cmdExecute);
            this.Controls.Add(this.cmdHelp);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "PartExchangeDialog";
            this.Text = "Komponenten austauschen";
            ((System.ComponentModel.ISupportInitialize)(this.atPartExchanger)).EndInit();
            this.ExchangeContextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        internal System.Windows.Forms.ImageList ImageListTree;

        internal System.Windows.Forms.Button cmdExecute;

        private DevComponents.AdvTree.AdvTree atPartExchanger;
        private DevComponents.AdvTree.ColumnHeader colFilename;
        private DevComponents.AdvTree.ColumnHeader colAction;
        private DevComponents.AdvTree.ColumnHeader colEpdmComponent;
        private DevComponents.AdvTree.ColumnHeader colEpdmPath;
        internal DevComponents.DotNetBar.ElementStyle ElementStyle2;
        internal DevComponents.DotNetBar.ElementStyle ElementStyle1;
        internal DevComponents.DotNetBar.ElementStyle ElementStyle3;
        private DevComponents.AdvTree.ColumnHeader colComponent;
        private DevComponents.AdvTree.ColumnHeader colComponentPath;
        private DevComponents.AdvTree.ColumnHeader colUiid;
        private DevComponents.AdvTree.ColumnHeader colSelectionString;
        private DevComponents.AdvTree.ColumnHeader colActionIndex;
        private System.Windows.Forms.ToolStripMenuItem tsmNoChanges;
        internal System.Windows.Forms.ToolStripSeparator ToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem tsmSelectFolder;

        private System.Windows.Forms.ToolStripMenuItem tsmSaveAsGenerateNumber;
        private System.Windows.Forms.ToolStripMenuItem tsmSaveAsName;
        private System.Windows.Forms.ContextMenuStrip ExchangeContextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem tsmExchange;
        private System.Windows.Forms.Button cmdHelp;
    }
}
