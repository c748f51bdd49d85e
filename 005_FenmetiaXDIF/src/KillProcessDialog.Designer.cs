using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace Fenmetia.XDIF
{
    [DesignerGenerated()]
    public partial class KillProcessDialog : Form
    {

        // The form overrides the dispose method to clean up the component list.
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components is object)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        // Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;

        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            MessageLabel = new Label();
            OKButton = new Button();
            OKButton.Click += new EventHandler(OKButton_Click);
            CancelDialogButton = new Button();
            SuspendLayout();
            // 
            // MessageLabel
            // 
            MessageLabel.Location = new Point(12, 12);
            MessageLabel.Name = "MessageLabel";
            MessageLabel.Size = new Size(376, 60);
            MessageLabel.TabIndex = 0;
            MessageLabel.Text = "Microsoft Excel is running and must be closed first. Close Excel now? Unsaved work in Excel will be lost.";
            // 
            // OKButton
            // 
            OKButton.Location = new Point(212, 80);
            OKButton.Name = "OKButton";
            OKButton.Size = new Size(85, 28);
            OKButton.TabIndex = 1;
            OKButton.Text = "Close Excel";
            OKButton.UseVisualStyleBackColor = true;
            // 
            // CancelDialogButton
            // 
            CancelDialogButton.DialogResult = DialogResult.Cancel;
            CancelDialogButton.Location = new Point(303, 80);
            CancelDialogButton.Name = "CancelDialogButton";
            CancelDialogButton.Size = new Size(85, 28);
            CancelDialogButton.TabIndex = 2;
            CancelDialogButton.Text = "Cancel";
            CancelDialogButton.UseVisualStyleBackColor = true;
            // 
            // KillProcessDialog
            // 
            AcceptButton = OKButton;
            CancelButton = CancelDialogButton;
            ClientSize = new Size(400, 120);
            Controls.Add(MessageLabel);
            Controls.Add(OKButton);
            Controls.Add(CancelDialogButton);
            Font = new Font("Segoe UI", 9f);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "KillProcessDialog";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Close Microsoft Excel";
            ResumeLayout(false);
        }

        internal virtual Label MessageLabel { get; set; }

        internal virtual Button OKButton { get; set; }

        internal virtual Button CancelDialogButton { get; set; }
    }
}
