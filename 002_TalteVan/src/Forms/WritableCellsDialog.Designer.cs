using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace TalteVan.Forms
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class WritableCellsDialog : Form
    {
        private System.ComponentModel.IContainer components;

        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
           if (disposing && components != null)
           {
               components.Dispose();
           }
           base.Dispose(disposing);
        }

       [DebuggerStepThrough()]
        private void InitializeComponent()
        {
           this.lbxCells = new ListBox();
           this.btnRemoveCell = new Button();
           this.btnAddCell = new Button();
            this.btnOK = new Button();
           this.SuspendLayout();
            // 
            // lbxCells
            // 
           this.lbxCells.FormattingEnabled = true;
            this.lbxCells.ItemHeight = 16;
            this.lbxCells.Location = new System.Drawing.Point(4, 49);
            this.lbxCells.Margin = new System.Windows.Forms.Padding(4);
            this.lbxCells.Name = "lbxCells";
            this.lbxCells.Size = new System.Drawing.Size(284, 324);
            this.lbxCells.TabIndex = 0;
            // 
            // btnRemoveCell
            // 
            this.btnRemoveCell.Location = new System.Drawing.Point(196, 2);
            this.btnRemoveCell.Margin = new System.Windows.Forms.Padding(4);
            this.btnRemoveCell.Name = "btnRemoveCell";
            this.btnRemoveCell.Size = new System.Drawing.Size(43, 39);
            this.btnRemoveCell.TabIndex = 1;
            this.btnRemoveCell.Text = "-";
            this.btnRemoveCell.UseVisualStyleBackColor = true;
            // 
            // btnAddCell
            // 
            this.btnAddCell.Location = new System.Drawing.Point(247, 2);
            this.btnAddCell.Margin = new System.Windows.Forms.Padding(4);
            this.btnAddCell.Name = "btnAddCell";
            this.btnAddCell.Size = new System.Drawing.Size(43, 39);
            this.btnAddCell.TabIndex = 2;
            this.btnAddCell.Text = "+";
            this.btnAddCell.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(77, 381);
            this.btnOK.Margin = new System.Windows.Forms.Padding(4);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(139, 38);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            //
            // WritableCellsDialog
            //
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8.0f, 16.0f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(298, 427);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnAddCell);
            this.Controls.Add(this.btnRemoveCell);
            this.Controls.Add(this.lbxCells);
           this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WritableCellsDialog";
            this.Text = "Beschreibbare Zellen auswählen...";
            this.TopMost = true;
            this.ResumeLayout(false);
        }

       internal virtual ListBox lbxCells
        {
        [DebuggerNonUserCode()]
        get
        {
           return this._lbxCells;
        }
        [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
            set
        {
            MouseEventHandler value2 = lbxCells_MouseClick;
            if (this._lbxCells != null)
            {
               this._lbxCells.MouseClick -= value2;
            }
            this._lbxCells = value;
            if (this._lbxCells != null)
            {
               this._lbxCells.MouseClick += value2;
            }
        }
    }
        [global::System.Runtime.CompilerServices.AccessedThroughProperty("lbxCells")]
        private ListBox _lbxCells;
        
        internal virtual Button btnRemoveCell
        {
        [DebuggerNonUserCode()]
        get
        {
           return this._btnRemoveCell;
        }
        [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
            set
        {
            EventHandler value2 = this.btnRemoveCell_Click;
            if (this._btnRemoveCell != null)
            {
               this._btnRemoveCell.Click -= value2;
            }
            this._btnRemoveCell = value;
            if (this._btnRemoveCell != null)
            {
               this._btnRemoveCell.Click += value2;
            }
        }
    }
        [global::System.Runtime.CompilerServices.AccessedThroughProperty("btnRemoveCell")]
        private Button _btnRemoveCell;
        
        internal virtual Button btnAddCell
        {
        [DebuggerNonUserCode()]
        get
        {
           return this._btnAddCell;
        }
        [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
            set
        {
            EventHandler value2 = btnAddCell_Click;
            if (this._btnAddCell != null)
            {
               this._btnAddCell.Click -= value2;
            }
            this._btnAddCell = value;
            if (this._btnAddCell != null)
            {
               this._btnAddCell.Click += value2;
            }
        }
    }
        [global::System.Runtime.CompilerServices.AccessedThroughProperty("btnAddCell")]
        private Button _btnAddCell;
        
        internal virtual Button btnOK
        {
        [DebuggerNonUserCode()]
        get
        {
           return this._btnOK;
        }
        [MethodImpl(MethodImplOptions.Synchronized), DebuggerNonUserCode()]
            set
        {
            EventHandler value2 = this.btnOK_Click;
            if (this._btnOK != null)
            {
               this._btnOK.Click -= value2;
            }
            this._btnOK = value;
            if (this._btnOK != null)
            {
               this._btnOK.Click += value2;
            }
        }
    }
        [global::System.Runtime.CompilerServices.AccessedThroughProperty("btnOK")]
        private Button _btnOK;

       private readonly SpreadsheetGear.Windows.Forms.WorkbookView _aWorkbookView;

       public WritableCellsDialog(SpreadsheetGear.Windows.Forms.WorkbookView workbookView)
       {
           Shown += FieldsToWrite_Shown;
           InitializeComponent();
           Text = My.Resources.Languages.Language.Dlg_WritableCellsDialog_Header;
           _aWorkbookView = workbookView;
       }

       private void FieldsToWrite_Shown(System.Object sender, System.EventArgs e)
       {
           int i = 2;
           SpreadsheetGear.IWorkbook workbook = _aWorkbookView.ActiveWorkbook;

           workbook.WorkbookSet.GetLock();
           while (Convert.ToString(workbook.Worksheets[4].Range["A" + i.ToString()].Value) != "")
           {
               lbxCells.Items.Add(workbook.Worksheets[4].Range["A" + i.ToString()].Value);
               i += 1;
           }
           workbook.WorkbookSet.ReleaseLock();
        }

       private void EditInputCells(bool addCell)
       {
           _aWorkbookView.ActiveWorkbookSet.GetLock();

           if (_aWorkbookView.ActiveSheet.Index == 0)
           {
               // Input sheet is active
               var cell = _aWorkbookView.ActiveCell.Address.Replace("$", "");
               if (addCell)
               {
                   lbxCells.Items.Add(cell);
                   _aWorkbookView.ActiveWorkbook.Worksheets[0].Cells[cell].Interior.Color = SpreadsheetGear.Colors.LawnGreen;
               }
               else
               {
                   lbxCells.Items.Remove(lbxCells.SelectedItem);
                   _aWorkbookView.ActiveWorkbook.Worksheets[0].Cells[cell].Interior.Color = SpreadsheetGear.Colors.Transparent;
               }
           }
           else
           {
               MessageBox.Show(My.Resources.Languages.Language.Info_SwitchToInputTable, My.Resources.Languages.Language.Info_SwitchToInputTable_Header, MessageBoxButtons.OK, MessageBoxIcon.Information);
           }

           _aWorkbookView.ActiveWorkbookSet.ReleaseLock();
       }

       private void btnRemoveCell_Click(Object sender, System.EventArgs e)
       {
           EditInputCells(false);
       }
   
       private void btnAddCell_Click(Object sender, System.EventArgs e)
       {
           EditInputCells(true);
       }


       private void lbxCells_MouseClick(Object sender, MouseEventArgs e)
       {
           if (lbxCells.SelectedItem == null)
           {
               return;
           }
           _aWorkbookView.ActiveWorkbook.WorkbookSet.GetLock();
           _aWorkbookView.ActiveWorkbook.Worksheets[0].Range[lbxCells.SelectedItem.ToString()].Select();
           _aWorkbookView.ActiveWorkbook.WorkbookSet.ReleaseLock();
       }

       private void btnOK_Click(Object sender, System.EventArgs e)
       {
           int i;
    
           SpreadsheetGear.IWorkbook workbook = _aWorkbookView.ActiveWorkbook;

           workbook.WorkbookSet.GetLock();

           // Delete everything
           i = 2;
    
           while (Convert.ToString(workbook.Worksheets[4].Range["A" + i.ToString()].Value) != "")
           {
               workbook.Worksheets[4].Range["A" + i.ToString()].Value = "";
               i =checked(i+1);
           }

           // Write new values
           checked
           {
               var loopTo = lbxCells.Items.Count - 1;
               for (i = 0; i <= loopTo; i++)
               {
                   workbook.Worksheets[4].Range["A" + (i + 2).ToString()].Value = lbxCells.Items[i];
               }
           }

           workbook.WorkbookSet.ReleaseLock();
    
           Close();
       }
   }
}
